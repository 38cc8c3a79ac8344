/*
 * Builds the recent-transfer contact group for a call. StartSearchRecents removes any previous
 * group, picks a GroupId and returns it at once, while FindRecents runs on the thread pool.
 * FindRecents queries call history, registers the group with the contact event broker and
 * subscribes to its contacts through the Skype connector. When no history is found, the Skype
 * client contact groups are shown instead and no group is registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contracts;
using Contracts.CallHistory.Data;
using Contracts.CallHistory.Interface;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using Call.Manager.Call_Repository;

namespace Call.Manager.Search
{
    internal sealed class RecentGroups : GroupsBase, IRecentGroups
    {
        private readonly IGroupService m_groupService;
        private readonly ICallHistoryQuery m_callHistoryQuery;
        private readonly ISkypeClientConnector m_connector;

        public RecentGroups(IGroupService groupService, ICallHistoryQuery callHistoryQuery, ISkypeClientConnector connector, ILogger logger, ICallManagerInternal callManager, IContactFactory contactFactory, IContactEventBrokerInternal contactEventBrokerInternal) : base(logger, callManager, contactFactory, contactEventBrokerInternal)
        {
            m_groupService = groupService;
            m_callHistoryQuery = callHistoryQuery;
            m_connector = connector;
        }
        
        /// <summary>
        /// The GroupId is returned before the search finishes. An empty participant id falls back
        /// to a new GUID, so the returned id is never blank.
        /// </summary>
        public string StartSearchRecents(ISkypeCall skypeCall, IObservable<GroupContactsArgs> observable)
        {
            Observable = observable;

            // Removes the previous call's group before GroupId is overwritten.
            if (!string.IsNullOrWhiteSpace(GroupId))
            {
                ContactEventBrokerInternal.RaiseContactGroupRemoved(new ContactGroupRemovedArg(GroupId));
            }
            
            GroupId = skypeCall.Participant.Id;
            if (string.IsNullOrWhiteSpace(GroupId))
            {
                GroupId = Guid.NewGuid().ToString();
            }

            Task.Run(()=> FindRecents(skypeCall, observable));

            return GroupId;
        }

        /// <summary>
        /// Internal calls first try this caller's transfers in the queue and fall back to the whole
        /// queue, switching the header key when they do; other calls query the queue directly. For
        /// example, an internal caller with no history of their own gets the NewCallHeader key and
        /// the queue's transfers. The method runs synchronously and returns a completed task.
        /// </summary>
        private Task FindRecents(ISkypeCall skypeCall, IObservable<GroupContactsArgs> observable)
        {
            Logger.Trace($"FindRecents:[{QueryId}] - Start recent search for GroupId:<{GroupId}> SkypeCall:<{skypeCall}>");

            GroupName = "RecentTransferDestinationsListHeader";
            IEnumerable<IRecentTransfer> recentTransfers = null;
            
            if (skypeCall.CheckCallFlag(Contracts.Skype_Connector.Enums.CallFlag.Internal))
            {
                recentTransfers = m_callHistoryQuery.QueryRecentTransferByCaller(skypeCall.Participant.Id, skypeCall.QueueName, 20);
                if (recentTransfers == null || !recentTransfers.Any())
                {
                    GroupName = "RecentTransferDestinationsListNewCallHeader";
                    recentTransfers = m_callHistoryQuery.QueryRecentTransferByQueue(skypeCall.QueueName, 20);
                }
            }
            else
            {
                GroupName = "RecentTransferDestinationsListNewCallHeader";
                recentTransfers = m_callHistoryQuery.QueryRecentTransferByQueue(skypeCall.QueueName, 20);
            }

            if (recentTransfers == null || !recentTransfers.Any())
            {
                Logger.Trace($"FindRecents:[{QueryId}] - No results found, so go to show skype client groups");
                m_groupService.ShowContactGroup();

                return Task.FromResult(new object());
            }

            // The group is announced and made current before its contacts are subscribed.
            // ContactInformationChanged is the change callback for each listed ContactId.
            ContactEventBrokerInternal.RaiseContactGroupAdded(new ContactGroupAddedArg(observable, GroupId, GroupName, () => CallManager.OnRecentGroupSelected(skypeCall), ContactGroupType.RecentTransfer, 2));
            ContactEventBrokerInternal.RaiseCurrentContactGroupChanged(new CurrentContactGroupChangedArg(GroupId));

            ContactCollection = m_connector.CreateSubscriptionToContacts(recentTransfers.Select(c => c.ContactId), ContactInformationChanged);

            // If the UI subscribed first, send now; otherwise UIHasSubscribed sends when it is
            // called.
            if (CanSendOnObservable)
            {
                SendContactsToObservable(ContactCollection);
            }

            return Task.FromResult(new object());
        }
    }
}
