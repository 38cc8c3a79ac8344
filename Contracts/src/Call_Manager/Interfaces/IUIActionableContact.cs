using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// A UI contact paired with the action to run when it is chosen.
    /// </summary>
    public interface IUIActionableContact
    {
        IUIContact Contact { get; }
        Action ContactAction { get; }
    }
}
