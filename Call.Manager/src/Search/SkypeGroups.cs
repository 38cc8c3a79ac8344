/*
 * Loads the contacts of one client contact group and publishes that group to the UI.
 * EnumerateGroupContacts stores the observable, id and name in GroupsBase state, starts the
 * connector enumeration on a background task, and at once raises group-added and
 * current-group-changed. Those events can therefore arrive before any contacts. The background
 * task stores the collection and sends it only when CanSendOnObservable is true; otherwise nothing
 * is sent from here.
 */
using System;
using System.Threading.Tasks;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Search
{
    internal sealed class SkypeGroups : GroupsBase, ISkypeGroups
    {
        private readonly ISkypeClientConnector m_connector;

        public SkypeGroups(ISkypeClientConnector connector, ILogger logger, ICallManagerInternal callManager,
            IContactFactory contactFactory, IContactEventBrokerInternal contactEventBrokerInternal)
            : base(logger, callManager, contactFactory, contactEventBrokerInternal)
        {
            m_connector = connector;
        }

        public  void EnumerateGroupContacts(string id, string name, ContactGroupType type, IObservable<GroupContactsArgs> observable)
        {
            Logger.Trace($"EnumerateGroupContacts - Type:<{@type}> Name:<{(name)}> Id:<{id}>");
            Observable = observable;
            GroupId = id;
            GroupName = name;

            // Runs on the thread pool so the events below are raised without waiting for the
            // connector.
            Task.Run(() => DoEnumerateGroupContacts(id, GroupName, type));
       
            // The callback reads GroupId and GroupName when invoked, so it sees the values from
            // this instance's latest enumeration.
            ContactEventBrokerInternal.RaiseContactGroupAdded(new ContactGroupAddedArg(observable, GroupId, GroupName, () => CallManager.OnContactGroupSelected(GroupId, GroupName, type), type, m_connector.GetPriority(type)));
            ContactEventBrokerInternal.RaiseCurrentContactGroupChanged(new CurrentContactGroupChangedArg(GroupId));
        }

        private void DoEnumerateGroupContacts(string id, string name, ContactGroupType type)
        {
            // The base class's ContactInformationChanged is passed to the connector as the change
            // callback for this collection.
            ContactCollection = m_connector.EnumerateSkypeGroupContacts(id, name, type, ContactInformationChanged);

            // Checked after ContactCollection is stored, so the collection is in place even when
            // nothing is sent.
            if (CanSendOnObservable)
            {
                Logger.Trace($"EnumerateGroupContacts - Can send on observable for Type:<{@type}> Name:<{name}>");
                SendContactsToObservable(ContactCollection);
            }
        }
    }
}
