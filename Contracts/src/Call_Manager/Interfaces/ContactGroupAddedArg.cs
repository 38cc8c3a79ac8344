using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// A contact group to show. GroupAction runs when the user selects the group, and
    /// GroupContactsObservable delivers its contacts. GroupName may be replaced by its localised
    /// text. Groups are sorted by Priority, lowest first.
    /// </summary>
    public class ContactGroupAddedArg : EventArgs
    {
        public ContactGroupAddedArg(IObservable<GroupContactsArgs> groupContactsObservable, string id, string name, Action action, ContactGroupType type, int priority)
        {
            GroupContactsObservable = groupContactsObservable;
            GroupId = id;
            GroupName = name;
            GroupAction = action;
            GroupType = type;
            Priority = priority;
        }

        /// <summary>
        /// A group without a contacts stream, as the connector reports the group to show.
        /// </summary>
        public ContactGroupAddedArg(string id, string name, Action action, ContactGroupType type, int priority)
            : this(null, id, name, action, type, priority)
        {
        }

        public IObservable<GroupContactsArgs> GroupContactsObservable { get; }
        public string GroupId { get; }
        public string GroupName { get; set; }
        public Action GroupAction { get; }
        public ContactGroupType GroupType { get; }
        public int Priority { get; }
    }
}
