// Stand-in for the Lync client SDK (Microsoft.Lync.Model), written from the calls of SkypeClient.Connector.
// Contacts, their information and endpoints, subscriptions and the directory that BeginSearch searches.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Group;
using LyncGroup = Microsoft.Lync.Model.Group.Group;

namespace Microsoft.Lync.Model
{
    /// <summary>
    /// The numbers are those the connector's SkypeContactInformationType (Contracts) casts to, name for
    /// name; SortedAvailablePhoneUris, which Contracts does not name, takes the one number Contracts leaves out.
    /// </summary>
    public enum ContactInformationType
    {
        Availability = 0,
        Location = 2,
        TimeZone = 3,
        MeetingSubject = 5,
        MeetingLocation = 6,
        Activity = 7,
        DisplayName = 10,
        EmailAddress = 12,
        Title = 14,
        Company = 15,
        Department = 16,
        Office = 17,
        Photo = 19,
        PersonalNote = 22,
        OOFNote = 23,
        ContactEndpoints = 27,
        ContactType = 34,
        SortedAvailablePhoneUris = 44
    }

    /// <summary>
    /// The numbers are those of the connector's SkypeContactEndpointType (Contracts), which it casts to.
    /// </summary>
    public enum ContactEndpointType
    {
        WorkPhone = 0,
        MobilePhone = 1,
        HomePhone = 2,
        OtherPhone = 3,
        Lync = 4,
        VoiceMail = 5
    }

    public enum ContactType
    {
        Unknown,
        Person,
        RoutingGroup
    }

    public enum UnifiedCommunicationType
    {
        Enabled,
        NotEnabled
    }

    public enum ContactSubscriptionRefreshRate
    {
        Low,
        High
    }

    public enum SearchProviders
    {
        Default,
        GlobalAddressList,
        ExchangeService,
        Custom,
        SkypeDirectory,
        Expert,
        WindowsSearch,
        OtherContacts
    }

    public enum SearchProviderStatusType
    {
        SyncSucceeded,
        SyncSucceededForInternalOnly,
        SyncSucceededForExternalOnly
    }

    public enum SearchFields
    {
        AllFields
    }

    public enum SearchOptions
    {
        Default
    }

    public enum PublishableContactInformationType
    {
        Availability,
        PersonalNote
    }

    public enum RepresentationType
    {
        Application
    }

    public class Contact
    {
        private readonly LyncClient m_client;
        private readonly Dictionary<ContactInformationType, object> m_information = new Dictionary<ContactInformationType, object>();
        private readonly List<ContactEndpoint> m_endpoints = new List<ContactEndpoint>();

        /// <summary>
        /// A contact the client knows nothing more about: no presence, its address as its name.
        /// </summary>
        internal Contact(LyncClient client, string uri)
        {
            m_client = client;
            Uri = uri;
            m_information[ContactInformationType.DisplayName] = uri.Substring(uri.IndexOf(':') + 1);
            m_information[ContactInformationType.Availability] = 0;
            m_information[ContactInformationType.ContactType] = ContactType.Unknown;
            if (IsSip)
            {
                m_endpoints.Add(new ContactEndpoint(uri, ContactEndpointType.Lync, uri));
            }
        }

        public string Uri { get; }

        public UnifiedCommunicationType UnifiedCommunicationType => IsSip ? UnifiedCommunicationType.Enabled : UnifiedCommunicationType.NotEnabled;

        public IDictionary<string, object> Settings { get; } = new Dictionary<string, object>();

        public event EventHandler<ContactInformationChangedEventArgs> ContactInformationChanged;

        /// <summary>
        /// Availability is a number (see SkypeContactAvailability), the endpoint lists are new
        /// List&lt;object&gt; of ContactEndpoint, ContactType is never null.
        /// </summary>
        public object GetContactInformation(ContactInformationType type)
        {
            lock (m_client.Sync)
            {
                switch (type)
                {
                    // Both lists hold every endpoint, the Skype one first: the console reads the Skype,
                    // phone and voicemail endpoints (and the default) from SortedAvailablePhoneUris.
                    case ContactInformationType.ContactEndpoints:
                    case ContactInformationType.SortedAvailablePhoneUris:
                        return new List<object>(m_endpoints);
                    default:
                        object value;
                        m_information.TryGetValue(type, out value);
                        return value;
                }
            }
        }

        public IDictionary<ContactInformationType, object> GetContactInformation(IEnumerable<ContactInformationType> types)
        {
            return types.Distinct().ToDictionary(t => t, GetContactInformation);
        }

        private bool IsSip => Uri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase);

        internal bool HasEndpoint(string uri)
        {
            lock (m_client.Sync)
            {
                return m_endpoints.Any(e => string.Equals(e.Uri, uri, StringComparison.OrdinalIgnoreCase));
            }
        }

        internal void Update(IDictionary<ContactInformationType, object> values)
        {
            lock (m_client.Sync)
            {
                foreach (var value in values)
                {
                    m_information[value.Key] = value.Value;
                }
            }
            Changed(values.Keys.ToList());
        }

        internal void AddEndpoint(ContactEndpoint endpoint)
        {
            lock (m_client.Sync)
            {
                m_endpoints.Add(endpoint);
            }
            Changed(new List<ContactInformationType> { ContactInformationType.ContactEndpoints, ContactInformationType.SortedAvailablePhoneUris });
        }

        /// <summary>
        /// A change is reported for the user's own contact, for contacts in a conversation and for
        /// contacts a subscription covers for one of the changed types.
        /// </summary>
        private void Changed(IList<ContactInformationType> types)
        {
            if (this == m_client.Self?.Contact
                || m_client.ContactManager.IsSubscribed(this, types)
                || m_client.AllConversations.Any(c => c.Participants.Any(p => p.Contact == this)))
            {
                ContactInformationChanged?.Invoke(this, new ContactInformationChangedEventArgs(types));
            }
        }
    }

    public class ContactEndpoint
    {
        internal ContactEndpoint(string uri, ContactEndpointType type, string displayName)
        {
            Uri = uri;
            Type = type;
            DisplayName = displayName;
        }

        public string Uri { get; }

        public string DisplayName { get; }

        public ContactEndpointType Type { get; }
    }

    public class ContactInformationChangedEventArgs : EventArgs
    {
        internal ContactInformationChangedEventArgs(IEnumerable<ContactInformationType> changed)
        {
            ChangedContactInformation = changed;
        }

        public IEnumerable<ContactInformationType> ChangedContactInformation { get; }
    }

    /// <summary>
    /// Who a call is for, beside the caller: a call queue delivers its calls as an application.
    /// </summary>
    public class RepresentationInfo
    {
        internal RepresentationInfo(string uri, RepresentationType type, object innerObject)
        {
            Uri = uri;
            Type = type;
            InnerObject = innerObject;
        }

        public string Uri { get; }

        public RepresentationType Type { get; }

        public object InnerObject { get; }
    }

    public class ContactManager
    {
        private readonly LyncClient m_client;
        private readonly Dictionary<string, Contact> m_contacts = new Dictionary<string, Contact>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Contact> m_directory = new List<Contact>();
        private readonly List<ContactSubscription> m_subscriptions = new List<ContactSubscription>();
        private int m_lastGroupId;

        internal ContactManager(LyncClient client)
        {
            m_client = client;
            Groups = new GroupCollection(client.Sync);
        }

        public GroupCollection Groups { get; }

        public event EventHandler<GroupCollectionChangedEventArgs> GroupAdded;

        public event EventHandler<GroupCollectionChangedEventArgs> GroupRemoved;

        /// <summary>
        /// The same contact object for the same address every time. An address that is one of a
        /// known contact's endpoints (e.g. its phone number) gives that contact.
        /// </summary>
        public Contact GetContactByUri(string contactUri)
        {
            if (string.IsNullOrWhiteSpace(contactUri))
            {
                throw new ArgumentException("A contact address is needed.", nameof(contactUri));
            }

            lock (m_client.Sync)
            {
                Contact contact;
                if (!m_contacts.TryGetValue(contactUri, out contact))
                {
                    contact = m_contacts.Values.FirstOrDefault(c => c.HasEndpoint(contactUri));
                    if (contact == null)
                    {
                        contact = new Contact(m_client, contactUri);
                        m_contacts[contactUri] = contact;
                    }
                }
                return contact;
            }
        }

        public ContactSubscription CreateSubscription()
        {
            var subscription = new ContactSubscription(m_client.Sync);
            lock (m_client.Sync)
            {
                m_subscriptions.Add(subscription);
            }
            return subscription;
        }

        /// <summary>
        /// The status the driver set for every source, else synced for where the user signed in from.
        /// </summary>
        internal SearchProviderStatusType? SyncStatus { get; set; }

        public SearchProviderStatusType GetSearchProviderStatus(SearchProviders provider)
        {
            return SyncStatus ?? (m_client.SignInConfiguration.SignedInFromIntranet
                ? SearchProviderStatusType.SyncSucceededForInternalOnly
                : SearchProviderStatusType.SyncSucceededForExternalOnly);
        }

        /// <summary>
        /// The global address list holds the directory (every contact the driver added); the other
        /// sources hold nothing here. Every field is matched, ignoring case.
        /// </summary>
        public IAsyncResult BeginSearch(string searchString, SearchProviders provider, SearchFields searchFields, SearchOptions searchOptions,
            uint maxResults, AsyncCallback callback, object state)
        {
            m_client.CheckSignedIn();
            // This stub ignores searchFields and searchOptions, and only the global address list
            // returns contacts. The Lync SDK instead runs the client's search against whichever
            // provider is chosen.
            return AsyncOperation.Start(() =>
            {
                var found = new List<Contact>();
                if (provider == SearchProviders.GlobalAddressList)
                {
                    lock (m_client.Sync)
                    {
                        found.AddRange(m_directory.Where(c => Matches(c, searchString.Trim())).Take((int)maxResults));
                    }
                }
                return new SearchResults(found);
            }, callback, state);
        }

        public SearchResults EndSearch(IAsyncResult asyncResult)
        {
            return (SearchResults)AsyncOperation.End(asyncResult);
        }

        private static bool Matches(Contact contact, string text)
        {
            var fields = new[] { ContactInformationType.DisplayName, ContactInformationType.EmailAddress, ContactInformationType.Title,
                                 ContactInformationType.Company, ContactInformationType.Department, ContactInformationType.Office }
                .Select(t => contact.GetContactInformation(t) as string)
                .Concat(((List<object>)contact.GetContactInformation(ContactInformationType.ContactEndpoints)).Cast<ContactEndpoint>().Select(e => e.Uri))
                .Concat(new[] { contact.Uri });
            return text.Length > 0 && fields.Any(f => f != null && f.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        #region Stand-in internals

        internal Contact AddToDirectory(string uri, string displayName, int availability)
        {
            var contact = GetContactByUri(uri);
            contact.Update(new Dictionary<ContactInformationType, object>
            {
                { ContactInformationType.DisplayName, displayName },
                { ContactInformationType.Availability, availability },
                { ContactInformationType.ContactType, ContactType.Person }
            });
            lock (m_client.Sync)
            {
                if (!m_directory.Contains(contact))
                {
                    m_directory.Add(contact);
                }
            }
            return contact;
        }

        internal bool IsSubscribed(Contact contact, IEnumerable<ContactInformationType> types)
        {
            lock (m_client.Sync)
            {
                return m_subscriptions.Any(s => s.Covers(contact, types));
            }
        }

        internal LyncGroup AddGroup(string name, GroupType type, IEnumerable<Contact> contacts)
        {
            LyncGroup group;
            lock (m_client.Sync)
            {
                group = new LyncGroup((++m_lastGroupId).ToString(), name, type, contacts, m_client.Sync);
                Groups.Items.Add(group);
            }
            GroupAdded?.Invoke(this, new GroupCollectionChangedEventArgs(group));
            return group;
        }

        internal void RemoveGroup(LyncGroup group)
        {
            lock (m_client.Sync)
            {
                Groups.Items.Remove(group);
            }
            GroupRemoved?.Invoke(this, new GroupCollectionChangedEventArgs(group));
        }

        #endregion
    }

    /// <summary>
    /// Contacts stay in the subscription until it is dropped; Unsubscribe only pauses it until the
    /// next Subscribe.
    /// </summary>
    public class ContactSubscription
    {
        private readonly object m_sync;
        private readonly HashSet<Contact> m_contacts = new HashSet<Contact>();
        private HashSet<ContactInformationType> m_types;

        internal ContactSubscription(object sync)
        {
            m_sync = sync;
        }

        public void AddContact(Contact contact)
        {
            AddContacts(new[] { contact });
        }

        public void AddContacts(IEnumerable<Contact> contacts)
        {
            lock (m_sync)
            {
                m_contacts.UnionWith(contacts);
            }
        }

        /// <summary>
        /// This stub ignores refreshRate and only records the types. In the Lync SDK, the rate sets
        /// how often the subscribed presence is refreshed.
        /// </summary>
        public void Subscribe(ContactSubscriptionRefreshRate refreshRate, IEnumerable<ContactInformationType> types)
        {
            lock (m_sync)
            {
                m_types = new HashSet<ContactInformationType>(types);
            }
        }

        public void Unsubscribe()
        {
            lock (m_sync)
            {
                m_types = null;
            }
        }

        internal bool Covers(Contact contact, IEnumerable<ContactInformationType> types)
        {
            return m_types != null && m_contacts.Contains(contact) && types.Any(m_types.Contains);
        }
    }

    public class SearchResults
    {
        internal SearchResults(IList<Contact> contacts)
        {
            Contacts = contacts;
        }

        public IList<Contact> Contacts { get; }
    }
}
