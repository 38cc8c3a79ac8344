/*
 * Runs one contact search for a query across every search provider, streams the results to an
 * observer, and keeps the found contacts subscribed for presence updates until it is disposed. The
 * constructor starts a BeginSearch per provider and records each provider that started.
 * OnSearchResults turns each answer into UI contacts, records them by URI and rebuilds the
 * subscription. When the last provider answers and exactly one distinct contact was found, that
 * contact is selected. Selection callbacks carried by each result raise connector events. Locking
 * m_subscription guards the contact map and the disposed checks, and m_outstandingSearchQueries is
 * locked on itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model;
using SkypeClient.Connector.Common.Interface;
using SkypeClient.Connector.Contacts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace SkypeClient.Connector.Search
{
    public class SkypeSearch : IDisposable
    {
        private readonly int m_queryId;
        private readonly ISearchQuery m_searchQuery;
        private readonly IObserver<SearchResultsArgs> m_observer;
        private readonly ILogger m_logger;
        private readonly ISkypeClientConnectorEvents m_connectorEvents;
        private readonly IContactFactory m_contactFactory;

        private readonly ContactManager m_contactManager;
        private readonly ContactSubscription m_subscription;
        /// <summary>
        /// Every contact found by any provider, keyed by URI, so the same contact returned twice is
        /// stored once; later results replace earlier ones.
        /// </summary>
        private readonly IDictionary<string, Contact> m_contactSubscriptions;
        private readonly IEnumerable<ContactInformationType> m_types;
        /// <summary>
        /// Providers that started a search and have not yet called back; the last removal marks the
        /// search as finished.
        /// </summary>
        private readonly List<SearchProviders> m_outstandingSearchQueries;

        /// <summary>
        /// Set once by Dispose; the callbacks check it so they stop sending results and events.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Id of the most recently selected contact; presence changes for that contact also raise
        /// OnSelectedSearchContactChanged.
        /// </summary>
        private string m_selectedContactId;

        public SkypeSearch(LyncClient skypeClient, ISkypeCommon skypeCommon, int queryId, ISearchQuery searchQuery, IObserver<SearchResultsArgs> observer, ILogger logger,
            ISkypeClientConnectorEvents connectorEvents, IContactFactory contactFactory)
        {
            m_queryId = queryId;
            m_searchQuery = searchQuery;
            m_observer = observer;
            m_logger = logger;
            m_connectorEvents = connectorEvents;
            m_contactFactory = contactFactory;

            m_contactManager = skypeClient.ContactManager;
            m_disposed = false;
            m_outstandingSearchQueries = new List<SearchProviders>();

            m_logger.Trace(string.Format("SkypeSearch:[{0}] - Starting Skype Search for <{1}> with maximum <{2}> results", queryId, searchQuery.QueryText, searchQuery.MaxResults));

            m_contactSubscriptions = new Dictionary<string, Contact>();
            m_types = SkypeContact.GetContactInformationTypes();

            // Subscribed with no contacts yet; BuildSearchResults resubscribes each time contacts
            // are added.
            m_subscription = m_contactManager.CreateSubscription();
            m_subscription.Subscribe(ContactSubscriptionRefreshRate.High, m_types);

            // One BeginSearch per provider; the search counts as finished only when every provider
            // that started has called back.
            // Held over the whole loop, so no answer finds the list empty before the last provider is in.
            lock (m_outstandingSearchQueries)
            foreach (SearchProviders searchProvider in skypeCommon.LoadSearchProviders(skypeClient))
            {
                try
                {
                    // This inner lock is taken by the same thread that already holds the outer
                    // one, so it never blocks here.
                    lock (m_outstandingSearchQueries)
                    {
                        // The provider is passed as async state, so OnSearchResults knows which
                        // entry to remove.
                        m_contactManager.BeginSearch(searchQuery.QueryText, searchProvider,
                            skypeCommon.LoadSearchFields(),
                            SearchOptions.Default,
                            m_searchQuery.MaxResults, OnSearchResults, searchProvider);
                        // Added only after BeginSearch returns, so a provider whose BeginSearch
                        // throws is never waited for.
                        m_outstandingSearchQueries.Add(searchProvider);
                    }
                }
                catch
                {
                    // A failing provider is only logged, and the loop goes on to the next one.
                    m_logger.Trace("Exception in BeginSearch when using provider <{0}> to search for <{1}>", searchProvider, searchQuery.QueryText); 
                }
              
            }
        }

        // Handle the search results
        private void OnSearchResults(IAsyncResult ar)
        {
            try
            {
                // EndSearch runs before the disposed check, so a late answer still ends its search
                // operation.
                SearchResults results = m_contactManager.EndSearch(ar);

                m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search Results with <{1}> contacts. Provider = [{2}]",
                    m_queryId, results.Contacts.Count, (SearchProviders) ar.AsyncState));

                // After disposal the provider is not removed from the outstanding list, and no
                // further results or selections are sent.
                if (m_disposed)
                {
                    return;
                }

                // Taken in before this provider counts as answered, so the last answer sees every
                // contact found when it decides on the auto-selection.
                var found = BuildSearchResults(results);
                bool sendStop = false;
                lock (m_outstandingSearchQueries)
                {
                    m_outstandingSearchQueries.Remove((SearchProviders)ar.AsyncState);
                    if (m_outstandingSearchQueries.Count == 0)
                    {
                        sendStop = true;
                    }
                }

                // An empty answer is dropped unless it is the last one. For example, with two
                // providers, an empty first answer sends nothing, and a second answer of 3
                // contacts sends those 3 and then checks for auto-selection.
                if (results.Contacts.Count == 0 && sendStop == false)
                {
                    return;
                }

                // Only this answer's contacts are sent; the observer gets one batch per provider.
                m_observer.OnNext(new SearchResultsArgs(found, m_queryId));

                if (!sendStop)
                {
                    return;
                }

                Contact autoSelect = null;
                lock (m_subscription)
                {
                    // The count covers all providers' contacts by URI, so one contact found by two
                    // providers still counts as one and is auto-selected.
                    if (m_contactSubscriptions.Count == 1)
                    {
                        autoSelect = m_contactSubscriptions.First().Value;
                    }
                }

                if (autoSelect != null)
                {
                    // Set before the event, so presence updates for this contact are also reported
                    // as selected-contact changes.
                    m_selectedContactId = autoSelect.Uri;
                    m_connectorEvents.OnSearchContactSelected(m_contactFactory.CreateDetailedContact(new SkypeContact(autoSelect),
                        address => SelectEndpointInSearchContact(autoSelect.Uri, address)));
                }
            }
            catch (Exception ex)
            {
                m_logger.Error(string.Format("SkypeSearch:[{0}] - Search failed Query:<{1}> Error:<{2}>", m_queryId, m_searchQuery.QueryText, ex));
            }
        }

        /// <summary>
        /// Hooks each contact's change event, records it, and wraps it as a UI contact whose action
        /// selects it. The subscription is then rebuilt to cover this answer's contacts. If
        /// disposal happens part-way through, an empty list is returned and the subscription is not
        /// rebuilt.
        /// </summary>
        private IEnumerable<IUIActionableContact> BuildSearchResults(SearchResults results)
        {
            var uiResults=new List<IUIActionableContact>();
            lock (m_subscription)
            {
                foreach (Contact contact in results.Contacts)
                {
                    if (m_disposed)
                    {
                        m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search has been disposed, ending enumeration", m_queryId));
                        return Enumerable.Empty<IUIActionableContact>();
                    }
                    contact.ContactInformationChanged += ContactInformationChanged;

                    var skypeContact = new SkypeContact(contact);
                    m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search contact found:<{1}>", m_queryId, FormattedSkypeContact(skypeContact)));

                    m_contactSubscriptions[contact.Uri] = contact;
                   uiResults.Add(m_contactFactory.CreateActionableContact( m_contactFactory.CreateSearchContact(skypeContact),() => SelectSearchContact(skypeContact.Id)));
                }

                m_subscription.Unsubscribe();
                m_subscription.AddContacts(results.Contacts);
                // Resubscribes with the same information types used when the subscription was
                // created.
                m_subscription.Subscribe(ContactSubscriptionRefreshRate.High, m_types);
            }
            return uiResults;
        }

        /// <summary>
        /// Each presence or information change goes to the observer as a one-contact result batch
        /// under the same query id.
        /// </summary>
        private void ContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
        {
            lock (m_subscription)
            {
                if (m_disposed)
                {
                    m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search has been disposed, ignoring update", m_queryId));
                    return;
                }
                var contact = (Contact)sender;
                var skypeContact = new SkypeContact(contact);
                m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search contact updated:<{1}>", m_queryId, FormattedSkypeContact(skypeContact)));

                IUIActionableContact[] contactToSend = { m_contactFactory.CreateActionableContact(m_contactFactory.CreateSearchContact(skypeContact), () => SelectSearchContact(skypeContact.Id)) };
                m_observer.OnNext(new SearchResultsArgs(contactToSend, m_queryId));

                if (skypeContact.Id.Equals(m_selectedContactId))
                {
                    m_connectorEvents.OnSelectedSearchContactChanged(m_contactFactory.CreateDetailedContact(skypeContact,
                        address => SelectEndpointInSearchContact(skypeContact.Id, address)));
                }
            }
        }

        /// <summary>
        /// The lookup and the disposed check happen under the lock, and the event is raised after
        /// the lock is released. An id not in the map is ignored.
        /// </summary>
        private void SelectSearchContact(string id)
        {
            Contact sdkContact;
            lock (m_subscription)
            {
                if (m_disposed)
                {
                    m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search has been disposed, ignoring contact selection", m_queryId));
                    return;
                }

                if (!m_contactSubscriptions.TryGetValue(id, out sdkContact))
                {
                    return;
                }
            }
            m_logger.Trace(string.Format("SkypeSearch:[{0}] - new selected contact id:<{1}>", m_queryId, id));
            m_selectedContactId = id;
            // The detailed contact carries an endpoint callback, so the user can pick an address
            // for this contact next.
            m_connectorEvents.OnSearchContactSelected(m_contactFactory.CreateDetailedContact(new SkypeContact(sdkContact), address => SelectEndpointInSearchContact(id, address)));
        }

        /// <summary>
        /// Gives the chosen address together with a fresh detailed contact that carries the same
        /// callback, so an endpoint can be chosen again.
        /// </summary>
        private void SelectEndpointInSearchContact(string id, string address)
        {
            Contact sdkContact;
            lock (m_subscription)
            {
                if (m_disposed)
                {
                    m_logger.Trace(string.Format("SkypeSearch:[{0}] - Search has been disposed, ignoring endpoint selection", m_queryId));
                    return;
                }

                if (!m_contactSubscriptions.TryGetValue(id, out sdkContact))
                {
                    return;
                }
            }

            m_connectorEvents.OnSearchContactEndpointSelected(m_contactFactory.CreateDetailedContact(new SkypeContact(sdkContact), addr => SelectEndpointInSearchContact(id, addr)), address);
        }

        /// <summary>
        /// Calling Dispose twice does nothing the second time. The flag is set first so callbacks
        /// that run at the same time stop. An Unsubscribe failure is logged, and change handlers
        /// are still removed and the map cleared.
        /// </summary>
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            if (m_subscription == null)
            {
                return;
            }
            m_logger.Trace(string.Format("SkypeSearch:[{0}] - Disposing of old search", m_queryId));
            try
            {
                m_subscription.Unsubscribe();
            }
            catch (Exception e)
            {
                m_logger.Error(e, "Caught exception while Unsubscribing from contact");
            }
            lock (m_subscription)
            {
                foreach (var contact in m_contactSubscriptions.Values)
                {
                    contact.ContactInformationChanged -= ContactInformationChanged;
                }
            }
            m_contactSubscriptions.Clear();
        }

        /// <summary>
        /// Builds a one-line log text with id, availability, activity and the first display name;
        /// the photo is shown as its length, or "empty" when it is null.
        /// </summary>
        private string FormattedSkypeContact(ISkypeContact contact)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(" Id:<");
            sb.Append(contact.Id);
            sb.Append(">");
            sb.Append(" Availability:<");
            sb.Append(contact.Availability);
            sb.Append(">");
            sb.Append(" Activity:<");
            sb.Append(contact.Activity);
            sb.Append(">");
            sb.Append(" Name:<");
            sb.Append(contact.DisplayNames.FirstOrDefault());
            sb.Append(">");
            sb.Append(" Photo:<");
            sb.Append(contact.Photo == null ? "empty" : contact.Photo.Length.ToString());
            sb.Append(">");
            return sb.ToString();
        }
    }
}
