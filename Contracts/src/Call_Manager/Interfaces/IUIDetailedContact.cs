using System.Collections.Generic;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The UI form of a detailed contact, with the endpoints the user can pick.
    /// </summary>
    public interface IUIDetailedContact
    {
        IUIContact Contact { get; }
        string Note1 { get; }
        string Note2 { get; }
        string Note3 { get; }
        IEnumerable<IUIActionableEndpoint> EndPoints { get; }
    }
}
