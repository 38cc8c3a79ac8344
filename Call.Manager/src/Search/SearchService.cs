/*
 * Runs contact searches and manages which contact group the UI shows, turning connector results
 * and group notifications into contact event broker raises. Each search gets a fresh id and a
 * deferred observable that starts the connector search on subscription. Group display goes through
 * ShowContactGroup: it removes any recents group, asks the connector which group to show, and
 * rebuilds m_skypeGroupSearch for it. Calls that carry a queue name build a recents group through
 * m_recentGroupSearch instead. Each helper disposes the previous search of its kind before
 * creating the next one.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Interfaces;
using Call.Manager.Call_Repository;

namespace Call.Manager.Search
{
    internal class SearchService : ISearchService, IGroupService
    {
        /// <summary>
        /// Also serves as the lock object guarding the query id counter.
        /// </summary>
        private readonly ISkypeClientConnector m_connector;
        private readonly IContactEventBrokerInternal m_contactEventBroker;
        private readonly ICallManagerInternal m_callManager;
        private readonly Func<int, IObservable<SearchResultsArgs>, ISearchResultsProvider> m_searchResultFactory;
        private readonly Func<IRecentGroups> m_recentGroupsFactory;
        private readonly Func<ISkypeGroups> m_skypeGroupsFactory;
        private readonly ISkypeClientConnectorEvents m_connectorEvents;

        public SearchService(ISkypeClientConnector connector, IContactEventBrokerInternal contactEventBroker,
            Func<int, IObservable<SearchResultsArgs>, ISearchResultsProvider> searchResultFactory,
            Func<IRecentGroups> recentGroupsFactory, Func<ISkypeGroups> skypeGroupsFactory, ISkypeClientConnectorEvents connectorEvents,
            ICallManagerInternal callManager)
        {
            m_connector = connector;
            m_contactEventBroker = contactEventBroker;
            m_searchResultFactory = searchResultFactory;
            m_recentGroupsFactory = recentGroupsFactory;
            m_skypeGroupsFactory = skypeGroupsFactory;
            m_connectorEvents = connectorEvents;
            m_callManager = callManager;
        }


        /// <summary>
        /// Static, so it is shared by every instance. Ids start at 1, which leaves 0 free to mean
        /// no query.
        /// </summary>
        private static int m_nextQueryId;
        private IRecentGroups m_recentGroupSearch;
        private ISkypeGroups m_skypeGroupSearch;
        /// <summary>
        /// Null or empty while no recents group is shown; RemoveRecents treats whitespace the same
        /// way.
        /// </summary>
        private string m_groupIdForRecentTransfer;
        /// <summary>
        /// The type of each group the client reported, so a renamed group can be added again.
        /// </summary>
        private readonly Dictionary<string, ContactGroupType> m_groupTypes = new Dictionary<string, ContactGroupType>();

        public ISearchResultsProvider DoSearch(ISearchQuery searchQuery)
        {
            int id;
            lock (m_connector)
            {
                // Pre-increment, so the first search gets id 1.
                id = ++m_nextQueryId;
            }
            // Raised before any subscription, so the UI switches to the search list before results
            // arrive.
            m_contactEventBroker.RaiseDisplayedContactListChanged(DisplayedContactList.SearchContacts);

            // Observable.Create defers the work: the connector search runs once per subscription,
            // and every subscription reuses the same id.
            return m_searchResultFactory.Invoke(id, Observable.Create<SearchResultsArgs>(observer => m_connector.DoSearch(id, searchQuery, observer)));
        }

        public void OnSearchCleared(int queryId)
        {
            // Zero is skipped because no search uses it. Cancellation runs on the thread pool, so
            // the caller does not wait for it.
            if (queryId != 0)
                 Task.Run(() => m_connectorEvents.SearchCancelled(queryId));
        }

        public void DoRecents(ISkypeCall skypeCall)
        {
            // A null call or a blank queue name takes the ordinary group path. Only a call with a
            // queue name shows recents.
            if (string.IsNullOrWhiteSpace(skypeCall?.QueueName))
            {
                ShowContactGroup();
            }
            else
            {
                // Removes the previous recents group first, so the UI never holds two of them.
                RemoveRecents();
                // The participant id goes to the old recents search's RemoveSelectedGroup before
                // that search is disposed.
                var groupContactsArgs = PrepareRecentGroupContacts(skypeCall.Participant.Id);
                // Stored so the next RemoveRecents can raise the removal of this group.
                m_groupIdForRecentTransfer = m_recentGroupSearch.StartSearchRecents(skypeCall, groupContactsArgs);
            }
        }

        private void RemoveRecents()
        {
            if (!string.IsNullOrWhiteSpace(m_groupIdForRecentTransfer))
            {
                m_contactEventBroker.RaiseContactGroupRemoved(new ContactGroupRemovedArg(m_groupIdForRecentTransfer));
                // Cleared so that a repeated call raises no second removal.
                m_groupIdForRecentTransfer = string.Empty;
            }
        }

        public void ShowContactGroup()
        {
            RemoveRecents();

            // When the connector offers no group, the UI falls back to the search contacts list.
            var group = m_connector.FindSkypeContactGroupToShow();
            if (group != null)
            {
                SetCurrentContactGroup(group.GroupId, group.GroupName, group.GroupType);
            }
            else
            {
                m_contactEventBroker.RaiseDisplayedContactListChanged(DisplayedContactList.SearchContacts);
            }
        }

        public void OnGroupAdded(string id, string name, ContactGroupType type, int priority)
        {
            // Stored before the add is raised, so a rename can find the type. A duplicate id
            // simply overwrites the entry.
            m_groupTypes[id] = type;
            var observable = PrepareSkypeGroupContacts(id);
            // The selection callback captures id, name and type as they are at add time.
            m_contactEventBroker.RaiseContactGroupAdded(new ContactGroupAddedArg(observable, id, name, () => m_callManager.OnContactGroupSelected(id, name, type), type, priority));
            // PrepareSkypeGroupContacts has just replaced m_skypeGroupSearch, and this call
            // replaces it again with the group the connector picks.
            ShowContactGroup();
        }

        public void OnGroupRemoved(string id)
        {
            // The id stays in m_groupTypes, so a later rename of this id still re-adds the group.
            m_contactEventBroker.RaiseContactGroupRemoved(new ContactGroupRemovedArg(id));
            ShowContactGroup();
        }

        /// <summary>
        /// The UI keeps a group under the name it was added with, so a renamed group is removed and
        /// added again under its new name.
        /// </summary>
        public void OnGroupNameChanged(string id, string name)
        {
            ContactGroupType type;
            // Names for unknown ids are ignored.
            if (m_groupTypes.TryGetValue(id, out type))
            {
                m_contactEventBroker.RaiseContactGroupRemoved(new ContactGroupRemovedArg(id));
                // Priority is recomputed from the stored type. OnGroupAdded then runs
                // ShowContactGroup as well.
                OnGroupAdded(id, name, type, m_connector.GetPriority(type));
            }
        }

        private IObservable<GroupContactsArgs> PrepareRecentGroupContacts(string selectedGroupId)
        {
            // Null on the first call, when the null-conditional skips both steps.
            m_recentGroupSearch?.RemoveSelectedGroup(selectedGroupId);
            m_recentGroupSearch?.Dispose();

            m_contactEventBroker.RaiseDisplayedContactListChanged(DisplayedContactList.GroupContacts);

            m_recentGroupSearch = m_recentGroupsFactory.Invoke();

            // The lambda reads m_recentGroupSearch when a subscriber arrives, so it uses whichever
            // instance is current at that moment.
            return Observable.Create<GroupContactsArgs>(observer => m_recentGroupSearch.UIHasSubscribed(observer));
        }

        public IObservable<GroupContactsArgs> PrepareSkypeGroupContacts(string selectedGroupId)
        {
            m_skypeGroupSearch?.RemoveSelectedGroup(selectedGroupId);
            m_skypeGroupSearch?.Dispose();

            m_contactEventBroker.RaiseDisplayedContactListChanged(DisplayedContactList.GroupContacts);

            m_skypeGroupSearch = m_skypeGroupsFactory.Invoke();

            // The field is read at subscription time, not creation time, so a group added earlier
            // subscribes to whatever search replaced this one.
            return Observable.Create<GroupContactsArgs>(observer => m_skypeGroupSearch.UIHasSubscribed(observer));
        }

        public void SetCurrentContactGroup(string id, string name, ContactGroupType type)
        {
            // This replaces m_skypeGroupSearch, so enumeration must use the new instance on the
            // next line.
            IObservable<GroupContactsArgs> observable = PrepareSkypeGroupContacts(id);
            m_skypeGroupSearch.EnumerateGroupContacts(id, name, type, observable);
        }


        public void SetRecentContactGroup(ISkypeCall skypeCall)
        {
            // Fire-and-forget on the thread pool, so the caller returns before the recents or
            // group change is applied.
            Task.Run(() => DoRecents(skypeCall));
        }
    }

}
