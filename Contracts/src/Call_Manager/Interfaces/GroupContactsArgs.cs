using System;
using System.Collections.Generic;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Contacts of one group: the whole group, or only the contacts that changed.
    /// </summary>
    public class GroupContactsArgs : EventArgs
    {
        public GroupContactsArgs(IEnumerable<IUIActionableContact> contacts, string groupId)
        {
            Contacts = contacts;
            GroupId = groupId;
        }

        public IEnumerable<IUIActionableContact> Contacts { get; }
        public string GroupId { get; }
    }
}
