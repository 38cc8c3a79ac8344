using System.IO;
using Contracts.Skype_Connector.Enums;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// A contact as the UI shows it: three display lines, the company, the default address and the
    /// presence. Photo is null when the contact has none.
    /// </summary>
    public interface IUIContact
    {
        string Id { get; }
        SkypeContactAvailability Availability { get; }
        Stream Photo { get; }
        string Line1 { get; }
        string Line2 { get; }
        string Line3 { get; }
        string Company { get; }
        string DefaultAddress { get; }
    }
}
