// Stand-in for the Lync client SDK (Microsoft.Lync.Model), written from the calls of SkypeClient.Connector.
// The client itself: at most one runs in the process, started and driven by StandIn.LyncClientDriver.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Conversation.AudioVideo;
using Microsoft.Lync.Model.Extensibility;
using LyncConversation = Microsoft.Lync.Model.Conversation.Conversation;

namespace Microsoft.Lync.Model
{
    public enum ClientState
    {
        Invalid,
        Uninitialized,
        Initializing,
        SignedOut,
        SigningIn,
        SignedIn,
        SigningOut,
        ShuttingDown
    }

    public class LyncClient
    {
        private static LyncClient s_running;

        private readonly List<DelegatorClient> m_delegators = new List<DelegatorClient>();
        private readonly List<CallParkOrbit> m_orbits = new List<CallParkOrbit>();
        private readonly List<KeyValuePair<string, string>> m_messages = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> m_transfers = new List<KeyValuePair<string, string>>();
        private int m_lastOrbit = 7000;

        /// <summary>
        /// The one lock of the client. It is never held while an event or callback runs.
        /// </summary>
        internal readonly object Sync = new object();

        internal LyncClient(string selfUri, string selfDisplayName)
        {
            ContactManager = new ContactManager(this);
            ConversationManager = new ConversationManager(this);
            SignInConfiguration = new SignInConfiguration();
            Automation = new Automation(this);
            Self = new Self(this, ContactManager.AddToDirectory(selfUri, selfDisplayName, 3500));
            State = ClientState.SignedOut;
        }

        /// <summary>
        /// The running client, or null when none runs.
        /// </summary>
        public static LyncClient GetClient(bool sideBySide)
        {
            // Here the sideBySide argument is ignored and, when no client runs, the result is
            // null, whereas the Lync SDK's GetClient throws ClientNotFoundException.
            return s_running;
        }

        public static Automation GetAutomation()
        {
            var client = s_running;
            if (client == null)
            {
                throw new LyncClientException("No client is running.");
            }
            return client.Automation;
        }

        public ClientState State { get; private set; }

        public ContactManager ContactManager { get; }

        public ConversationManager ConversationManager { get; }

        public Self Self { get; }

        public SignInConfiguration SignInConfiguration { get; }

        public IEnumerable<DelegatorClient> DelegatorClients
        {
            get { lock (Sync) { return m_delegators.ToList(); } }
        }

        internal Automation Automation { get; }

        public event EventHandler<ClientStateChangedEventArgs> StateChanged;

        public event EventHandler<PreferredCapabilitiesChangedEventArgs> CapabilitiesChanged;

        public event EventHandler ClientDisconnected;

        public event EventHandler<DelegatorClientCollectionEventArgs> DelegatorClientAdded;

        public event EventHandler<DelegatorClientCollectionEventArgs> DelegatorClientRemoved;

        public ApplicationRegistration CreateApplicationRegistration(string applicationId, string applicationName)
        {
            return new ApplicationRegistration();
        }

        #region Stand-in internals

        internal static void Run(LyncClient client)
        {
            s_running = client;
        }

        internal void SetState(ClientState state)
        {
            ClientState old;
            lock (Sync)
            {
                old = State;
                State = state;
            }
            if (old != state)
            {
                StateChanged?.Invoke(this, new ClientStateChangedEventArgs(old, state));
            }
        }

        internal void CheckSignedIn()
        {
            if (State != ClientState.SignedIn)
            {
                throw new LyncClientException("The client is not signed in.");
            }
        }

        /// <summary>
        /// The client goes away: its calls end, it stops answering and says so.
        /// </summary>
        internal void Shutdown()
        {
            SetState(ClientState.ShuttingDown);
            EndAllConversations();
            lock (Sync)
            {
                State = ClientState.Invalid;
                if (s_running == this)
                {
                    s_running = null;
                }
            }
            ClientDisconnected?.Invoke(this, EventArgs.Empty);
        }

        internal void EndAllConversations()
        {
            foreach (var conversation in AllConversations)
            {
                conversation.End();
            }
        }

        /// <summary>
        /// Conversations of the user and of every delegator.
        /// </summary>
        internal IEnumerable<LyncConversation> AllConversations
        {
            get
            {
                return ConversationManager.Conversations
                    .Concat(DelegatorClients.SelectMany(d => d.ConversationManager.Conversations)).ToList();
            }
        }

        /// <summary>
        /// Only one call is connected at a time: connecting one holds the others.
        /// </summary>
        internal void HoldOtherCalls(Modality connecting)
        {
            foreach (var conversation in AllConversations)
            {
                var audioVideo = conversation.Modalities[ModalityTypes.AudioVideo];
                if (audioVideo != connecting && audioVideo.State == ModalityState.Connected)
                {
                    audioVideo.SetState(ModalityState.OnHold);
                }
            }
        }

        internal bool InCall => AllConversations.Any(c => c.Modalities[ModalityTypes.AudioVideo].InCall);

        internal CallParkOrbit AllocateOrbit(LyncConversation conversation)
        {
            lock (Sync)
            {
                var number = ++m_lastOrbit;
                var self = Self.Contact.Uri;
                var orbit = new CallParkOrbit("*" + number, "sip:*" + number + self.Substring(self.IndexOf('@')), conversation);
                m_orbits.Add(orbit);
                return orbit;
            }
        }

        /// <summary>
        /// The orbit with that friendly number or retrieve URI, also once its call has left it.
        /// </summary>
        internal CallParkOrbit FindOrbit(string orbit)
        {
            lock (Sync)
            {
                return m_orbits.LastOrDefault(o => string.Equals(o.FriendlyOrbit, orbit, StringComparison.OrdinalIgnoreCase)
                                                   || string.Equals(o.SafeRetrieveUri, orbit, StringComparison.OrdinalIgnoreCase));
            }
        }

        internal void Record(List<KeyValuePair<string, string>> log, string key, string value)
        {
            lock (Sync)
            {
                log.Add(new KeyValuePair<string, string>(key, value));
            }
        }

        internal IList<string> Lookup(List<KeyValuePair<string, string>> log, string key)
        {
            lock (Sync)
            {
                return log.Where(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)).Select(e => e.Value).ToList();
            }
        }

        /// <summary>
        /// Instant messages sent, by recipient URI.
        /// </summary>
        internal List<KeyValuePair<string, string>> Messages => m_messages;

        /// <summary>
        /// Transfers made, by the transferred party's URI.
        /// </summary>
        internal List<KeyValuePair<string, string>> Transfers => m_transfers;

        internal DelegatorClient AddDelegator(string uri)
        {
            var delegator = new DelegatorClient(uri, new ConversationManager(this));
            lock (Sync)
            {
                m_delegators.Add(delegator);
            }
            DelegatorClientAdded?.Invoke(this, new DelegatorClientCollectionEventArgs(delegator));
            return delegator;
        }

        internal void RemoveDelegator(DelegatorClient delegator)
        {
            lock (Sync)
            {
                m_delegators.Remove(delegator);
            }
            DelegatorClientRemoved?.Invoke(this, new DelegatorClientCollectionEventArgs(delegator));
        }

        #endregion
    }

    public class Self
    {
        private readonly LyncClient m_client;

        internal Self(LyncClient client, Contact contact)
        {
            m_client = client;
            Contact = contact;
        }

        public Contact Contact { get; }

        /// <summary>
        /// Publishes the user's own availability (a number as the contacts report it; 0 gives the
        /// choice back to the client) and personal note.
        /// </summary>
        public IAsyncResult BeginPublishContactInformation(IDictionary<PublishableContactInformationType, object> values, AsyncCallback callback, object state)
        {
            if (m_client.State != ClientState.SignedIn)
            {
                throw new ItemNotFoundException("The user's presence cannot be found while signed out.");
            }

            var changes = new Dictionary<ContactInformationType, object>();
            foreach (var value in values)
            {
                if (value.Key == PublishableContactInformationType.Availability)
                {
                    var availability = Convert.ToInt32(value.Value);
                    // Left to the client, the availability follows the user's calls.
                    changes[ContactInformationType.Availability] = availability != 0 ? availability : m_client.InCall ? 6500 : 3500;
                }
                else
                {
                    changes[ContactInformationType.PersonalNote] = value.Value as string;
                }
            }
            return AsyncOperation.Start(() => Contact.Update(changes), callback, state);
        }

        public void EndPublishContactInformation(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }
    }

    public class SignInConfiguration
    {
        public bool SignedInFromIntranet { get; internal set; }
    }

    /// <summary>
    /// The connector registers itself and keeps nothing of the answer.
    /// </summary>
    public class ApplicationRegistration
    {
        internal ApplicationRegistration()
        {
        }
    }

    /// <summary>
    /// A boss whose calls the user, as a delegate, sees in a conversation manager of its own.
    /// </summary>
    public class DelegatorClient
    {
        internal DelegatorClient(string uri, ConversationManager conversationManager)
        {
            Uri = uri;
            ConversationManager = conversationManager;
        }

        public string Uri { get; }

        public ConversationManager ConversationManager { get; }
    }

    public class DelegatorClientCollectionEventArgs : EventArgs
    {
        internal DelegatorClientCollectionEventArgs(DelegatorClient delegatorClient)
        {
            DelegatorClient = delegatorClient;
        }

        public DelegatorClient DelegatorClient { get; }
    }

    public class ClientStateChangedEventArgs : EventArgs
    {
        internal ClientStateChangedEventArgs(ClientState oldState, ClientState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ClientState OldState { get; }

        public ClientState NewState { get; }

        /// <summary>
        /// Here this is always 0, whereas the SDK reports the status code that came with the state
        /// change, such as the reason a sign-in failed.
        /// </summary>
        public int StatusCode => 0;
    }

    public class PreferredCapabilitiesChangedEventArgs : EventArgs
    {
        public ModalityTypes PreferredCapabilities { get; internal set; }
    }

    public class LyncClientException : Exception
    {
        public LyncClientException(string message) : base(message)
        {
        }
    }

    public class ItemNotFoundException : LyncClientException
    {
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }
}
