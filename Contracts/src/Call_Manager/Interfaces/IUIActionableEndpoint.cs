using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// One address of a contact. NameResourceId is the resource key of the address kind, and a
    /// lower Priority sorts first.
    /// </summary>
    public interface IUIActionableEndpoint
    {
        string NameResourceId { get; }
        string Address { get; }
        Action EndpointAction { get; }
        uint Priority { get; }
    }
}
