using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The id of a contact group to remove.
    /// </summary>
    public class ContactGroupRemovedArg : EventArgs
    {
        public ContactGroupRemovedArg(string groupId)
        {
            GroupId = groupId;
        }

        public string GroupId { get; }
    }
}
