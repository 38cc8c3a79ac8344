/*
 * Connects the running Lync client to the rest of the application through an
 * ISkypeClientConnectorEvents sink. It finds the client and attaches to it, turns client,
 * self-contact and contact-group events into sink calls, and keeps a lock-guarded map from CallRef
 * to SkypeConversation wrappers that each call-control method looks up. SetEventSink has to run
 * before LoadSkypeClient, and LoadSkypeClient has to attach a client before InitializeResources or
 * the call, IM, group and presence methods use it. After a load, a repeating check plus the
 * client's disconnect and state events close conversations and detach once the client goes away.
 * Presence changes go out as a menu action; it asks the event broker for an interaction, and the
 * interaction's callbacks publish availability or notes back to the client.
 */
namespace SkypeClient.Connector
{
    using System;
    using System.Collections.Generic;
    using Contracts.Call_Manager.Interfaces;
    using Common.Interface;
    using Contacts;
    using Contracts;
    using Contracts.EventBroker;
    using Contracts.Menus;
    using Contracts.Skype_Connector.Enums;
    using Contracts.Skype_Connector.Interfaces;
    using Delegator;
    using Localisation;
    using Microsoft.Lync.Model;
    using Microsoft.Lync.Model.Conversation;
    using Microsoft.Lync.Model.Group;
    using Microsoft.Lync.Model.Extensibility;
    using Queue;
    using Search;
    using System.Linq;
    using System.Threading.Tasks;
    using Group = Microsoft.Lync.Model.Group.Group;

    internal class SkypeClientConnector : ISkypeClientConnector
    {
        #region Fields

        private readonly IContactFactory m_contactFactory;

        private readonly IApplicationEventBrokerInternal m_applicationEventBroker;

        private readonly Func<IActionCollection> m_actionFactory;

        /// <summary>
        /// Turns an action list and an optional default action id into a menu;
        /// BuildPresenceApplicationMenu is the code here that feeds it, passing the presence action
        /// collection.
        /// </summary>
        private readonly Func<IEnumerable<IAction>, ActionId?, IMenu> m_menuFactory;

        /// <summary>
        /// Builds a SkypeConversation wrapper from the Lync conversation, the currently attached
        /// client, the queue detector, the event sink and a delegator client. AddConversation is
        /// its caller, and it passes null as the delegator for conversations on the user's own
        /// client.
        /// </summary>
        private readonly Func<Conversation, LyncClient, ISkypeQueueDetector, ISkypeClientConnectorEvents, SkypeDelegatorClient, SkypeConversation> m_conversationFactory;

        private readonly ISkypeQueueDetector m_skypeQueueDetector;

        private readonly ISkypeCommon m_skypeCommon;

        private readonly ISkypeDelegatorManager m_skypeDelegatorManager;

        private readonly ISkypeClientValidation m_skypeClientValidation;

        #endregion

        #region Properties

        private ILogger Logger { get; set; }

        private ITaskSequencer TaskSequencer { get; set; }

        /// <summary>
        /// Read at the moment of each notification, so SetEventSink must come before
        /// LoadSkypeClient, which calls the sink on each of its outcomes. It must also come before
        /// any conversation is wrapped, because AddConversation hands the current sink to the
        /// conversation factory.
        /// </summary>
        private ISkypeClientConnectorEvents EventSink { get; set; }

        /// <summary>
        /// The attached client, or null when none is attached. It is assigned only after
        /// AttachToSkypeClient has subscribed to the client's events, and DetachFromSkype clears
        /// it. InitializeResources, UnParkCall and the other conversation-creating methods
        /// dereference it without a null check, so they expect a loaded client.
        /// </summary>
        private LyncClient SkypeClient { get; set; }

        /// <summary>
        /// Maps each call reference to its wrapper. Every read and write locks on the dictionary
        /// itself, because it is reached from Lync event callbacks, thread-pool tasks and public
        /// callers. Entries are added by AddConversation and removed only when a wrapper raises
        /// ConversationTerminated.
        /// </summary>
        private IDictionary<CallRef, SkypeConversation> Conversations { get; set; }

        #endregion

        public SkypeClientConnector(
            ILogger logger,
            ISkypeClientValidation skypeClientValidation,
            ITaskSequencer taskSequencer,
            IContactFactory contactFactory,
            IApplicationEventBrokerInternal applicationEventBroker,
            ISkypeQueueDetector skypeQueueDetector,
            ISkypeCommon skypeCommon,
            ISkypeDelegatorManager skypeDelegatorManager,
            Func<IActionCollection> actionFactory,
            Func<IEnumerable<IAction>, ActionId?, IMenu> menuFactory,
            Func<Conversation, LyncClient, ISkypeQueueDetector, ISkypeClientConnectorEvents, SkypeDelegatorClient, SkypeConversation> conversationFactory)
        {
            Logger = logger;
            m_skypeClientValidation = skypeClientValidation;
            TaskSequencer = taskSequencer;
            m_contactFactory = contactFactory;
            m_applicationEventBroker = applicationEventBroker;
            m_actionFactory = actionFactory;
            m_menuFactory = menuFactory;
            m_conversationFactory = conversationFactory;
            m_skypeQueueDetector = skypeQueueDetector;
            m_skypeCommon = skypeCommon;
            m_skypeDelegatorManager = skypeDelegatorManager;

            // The map is created once here and its setter is private, so the object locked on
            // never changes.
            Conversations = new Dictionary<CallRef, SkypeConversation>();
        }

        #region Public methods

        public void SetEventSink(ISkypeClientConnectorEvents eventSink)
        {
            EventSink = eventSink;
        }

        /// <summary>
        /// Finds the running client and reports the result to the sink: OnSkypeVersionNotSupported,
        /// OnSkypeNotLoaded, or OnSkypeLoaded followed by the client's current state.
        /// OnSkypeLoadFailure is reported for the caught exceptions. Nothing is rethrown, so
        /// callers learn the result only through the sink.
        /// </summary>
        public void LoadSkypeClient()
        {
            try
            {
                var validationResult = m_skypeClientValidation.VersionCheck();
                
                Logger.Trace($"Attempting to load skype client [Validation:<{validationResult}>]");

                // Only VersionIncompatible stops the load; any other validation result continues to
                // attach to the client.
                if (validationResult == SkypeClientValidationResult.VersionIncompatible)
                {
                    EventSink.OnSkypeVersionNotSupported();
                    return;
                }

                // A null result is reported as not loaded, and no periodic check is scheduled in
                // that case, so a later load attempt has to come from the caller.
                var skypeClient = LyncClient.GetClient(false);
                if (skypeClient == null)
                {
                    Logger.Trace("No skype client loaded");
                    EventSink.OnSkypeNotLoaded();
                }
                else
                {
                    Logger.Trace("Found a skype client");
                    EventSink.OnSkypeLoaded();

                    // Detaching first removes handlers from any previously attached client, so a
                    // reload does not leave the old instance raising events here and does not
                    // subscribe the handlers twice to the same instance.
                    DetachFromSkype();
                    AttachToSkypeClient(skypeClient);

                    // Get the current client state, and notify
                    NotifySkypeClientState(skypeClient.State);
                    // StateChanged fires only on later transitions, so the state is pushed once
                    // just above. From here the scheduled check keeps polling until it sees the
                    // attached client in the Invalid state.
                    ScheduleSkypeClientCheck();
                }
            }
            catch (InvalidCastException invalidCastException)
            {
                Logger.Error("Error occurred loading Microsoft Office assembly. Problem may be caused by multiple versions of skype/lync installed.");
                Logger.Error(invalidCastException, "Uninstall old versions of skype/lync and clean registry.");
                EventSink.OnSkypeLoadFailure();
            }
            catch (LyncClientException exception)
            {
                Logger.Error(exception, "Error loading skype client");
                EventSink.OnSkypeLoadFailure();
            }
            catch (Exception exception)
            {
                // Any exception not caught by the two handlers above is treated as a load failure
                // too, so the sink still gets an outcome instead of the exception escaping.
                Logger.Error(exception, "Error loading skype client, assume it is not running");
                EventSink.OnSkypeLoadFailure();                
            }
        }

        #endregion

        #region Private methods

        #region Attach/Detach

        /// <summary>
        /// Subscribes to the client's state, capability, disconnect and conversation-added events,
        /// registers the application, and only then stores the client. If a step throws, the error
        /// is logged and SkypeClient keeps its previous value, which is null when called from
        /// LoadSkypeClient after DetachFromSkype. The self-contact handler is not attached here but
        /// on SignedIn.
        /// </summary>
        private void AttachToSkypeClient(LyncClient skypeClient)
        {
            if (skypeClient == null)
            {
                return;
            }

            Logger.Trace("Attaching to new instance of Skype client");

            try
            {
                // Attach to client state changes
                skypeClient.StateChanged += SkypeClientStateChanged;

                // Attach to skype capabilities changed event                
                skypeClient.CapabilitiesChanged += SkypeClientCapabilitiesChanged;

                // client disconnect
                skypeClient.ClientDisconnected += SkypeClientDisconnected;
              
                // Attach to conversation added, so we can monitor any new conversations
                skypeClient.ConversationManager.ConversationAdded += SkypeConversationAdded;

                // Register Application
                RegisterApplication(skypeClient);

                // RegisterApplication catches its own errors, so a failed registration still lets
                // the client be stored.
                this.SkypeClient = skypeClient;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "AttachToSkypeClient");
            }
        }

        /// <summary>
        /// Mirrors AttachToSkypeClient and also drops the self-contact handler added on SignedIn.
        /// If any unsubscription throws, the error is logged and SkypeClient keeps its old value
        /// instead of becoming null.
        /// </summary>
        private void DetachFromSkype()
        {
            if (this.SkypeClient == null)
            {
                return;
            }

            Logger.Trace("Detaching from old instance of Skype client");

            try
            {
                // Detach from client state changes
                this.SkypeClient.StateChanged -= SkypeClientStateChanged;

                // Detach from skype capabilities changed event
                this.SkypeClient.CapabilitiesChanged -= SkypeClientCapabilitiesChanged;
                
                // client disconnected
                this.SkypeClient.ClientDisconnected -= SkypeClientDisconnected;

                // Detach from conversation added
                this.SkypeClient.ConversationManager.ConversationAdded -= SkypeConversationAdded;

                // self contact information changed
                if (this.SkypeClient.Self != null && this.SkypeClient.Self.Contact != null)
                {
                    // Self or its contact may be null, so the handler added in
                    // NotifySkypeClientState is removed only when both exist.
                    this.SkypeClient.Self.Contact.ContactInformationChanged -= SkypeSelfChanged;
                }

                this.SkypeClient = null;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "DetachFromSkype");
            }
        }

        #endregion

        #region Conversation

        /// <summary>
        /// A conversation can reach AddConversation both from this event and from the methods that
        /// create conversations themselves. The lookup there returns the existing wrapper rather
        /// than building a second one.
        /// </summary>
        private void SkypeConversationAdded(object sender, ConversationManagerEventArgs e)
        {
            AddConversation(e.Conversation);
        }

        internal SkypeConversation AddConversation(Conversation conversation)
        {
            return AddConversation(conversation, delegatorClient: null);
        }

        /// <summary>
        /// Returns the wrapper for a Lync conversation, creating and registering one on first
        /// sight. The search by conversation reference and the insert happen inside one lock, so
        /// two threads seeing the same conversation get a single wrapper. When a wrapper already
        /// exists, the delegatorClient argument is only logged, not applied.
        /// </summary>
        internal SkypeConversation AddConversation(Conversation conversation, SkypeDelegatorClient delegatorClient)
        {
            bool wasAdded = false;

            SkypeConversation skypeConversation;
            lock (Conversations)
            {
                skypeConversation = Conversations.FirstOrDefault(c => c.Value.Conversation == conversation).Value;
                if (skypeConversation == null)
                {
                    wasAdded = true;

                    skypeConversation = m_conversationFactory.Invoke(conversation, this.SkypeClient, m_skypeQueueDetector, EventSink, delegatorClient);
                    // The handler is attached before the entry is stored, and
                    // ConversationTerminated is the only path that later removes this entry from
                    // the map.
                    skypeConversation.ConversationTerminated += ConversationTerminated;
                    // Keyed by the wrapper's own CallReference; the indexer overwrites an existing
                    // entry with the same key rather than throwing.
                    Conversations[skypeConversation.CallReference] = skypeConversation;
                }
            }

            // Logged after the lock is released, so the participant lookup does not run while
            // other threads wait on Conversations.
            Logger.Trace($"[{skypeConversation.CallReference}]Conversation {(wasAdded ? "Added" : "Existed")}: State:<{skypeConversation.State}> (remote) participants:<{string.Join(",", skypeConversation.GetParticipants().Select(p => p.Contact.Uri))}> [Delegator:<{delegatorClient}>]");

            return skypeConversation;
        }

        /// <summary>
        /// Unhooks from the wrapper that raised the event and removes its entry using the call
        /// reference in the event arguments. The remaining count is logged only when an entry was
        /// actually removed, so a repeated termination for the same reference leaves no removal
        /// trace.
        /// </summary>
        private void ConversationTerminated(object sender, ConversationTerminatedArgs e)
        {
            Logger.Trace($"[{e.CallReference}]ConversationTerminated");

            var conversation = sender as SkypeConversation;
            if (conversation != null)
            {
                conversation.ConversationTerminated -= ConversationTerminated;
            }

            lock (Conversations)
            {
                if (Conversations.Remove(e.CallReference))
                {
                    Logger.Trace($"[{e.CallReference}]Conversations Removed: Remaining:<{Conversations.Count}>");
                }
            }
        }

        #endregion

        #region Contact changes

        /// <summary>
        /// Forwards self-contact changes to the sink together with a new SkypeContact built around
        /// the current self contact.
        /// </summary>
        private void SkypeSelfChanged(object sender, ContactInformationChangedEventArgs e)
        {
            if (this.SkypeClient?.Self.Contact == null)
            {
                return;
            }

            // Each Lync ContactInformationType is cast to SkypeContactInformationType by numeric
            // value, so the two enums need matching values. The Select is lazy, and the casts run
            // only when the sink enumerates the sequence.
            var changedEvents = e.ChangedContactInformation.Select(i => (SkypeContactInformationType)i);
            EventSink.OnSelfChanged(changedEvents, new SkypeContact(this.SkypeClient.Self.Contact));
        }

        #endregion

        #region Lync Client Checking

        /// <summary>
        /// Queues CheckSkypeClientState through the task sequencer, with 5000 as the delay
        /// argument. Each check that finds nothing to do queues the next one, which forms a polling
        /// loop.
        /// </summary>
        private void ScheduleSkypeClientCheck()
        {
            TaskSequencer.Schedule(5000, CheckSkypeClientState);
        }

        /// <summary>
        /// Keeps polling while there is no client or while its state is anything other than
        /// Invalid, so with no client attached the loop continues. Only an Invalid state ends the
        /// loop: conversations are closed, handlers are detached and the sink hears
        /// OnSkypeNotLoaded. No further check is queued until LoadSkypeClient schedules one again.
        /// </summary>
        private void CheckSkypeClientState()
        {
            // Read once into a local, so the null test and the state test see the same instance
            // even if another thread detaches in the meantime.
            var skypeClient = this.SkypeClient;

            // If no client, or invalid state, then schedule skype client check
            if ((skypeClient == null) || 
                (skypeClient.State != ClientState.Invalid))
            {
                ScheduleSkypeClientCheck();
                return;
            }

            Logger.Trace("CheckSkypeClientState, Skype client state is Invalid, looks like it has been shutdown");
            CloseAllExistingConversations();
            DetachFromSkype();
            EventSink.OnSkypeNotLoaded();
        }

        #endregion

        #region Skype event handling

        #region Registration

        /// <summary>
        /// Registers under a new GUID in braces-wrapped hyphenated form ("B" format) on every
        /// attach, so each attach uses a distinct registration id. Errors are logged and not
        /// rethrown.
        /// </summary>
        private void RegisterApplication(LyncClient skypeClient)
        {
            try
            {
                skypeClient.CreateApplicationRegistration(Guid.NewGuid().ToString("B"), "TouchPointAttendant");
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Error registering application");
            }
        }

        #endregion

        #region Client disconnection
        /// <summary>
        /// Same teardown as the Invalid branch of CheckSkypeClientState: the wrappers are told to
        /// remove themselves, the handlers are detached, and then the sink hears OnSkypeNotLoaded.
        /// </summary>
        private void SkypeClientDisconnected(object sender, EventArgs e)
        {
            Logger.Trace("SkypeClientDisconnected");
            
            CloseAllExistingConversations();
            DetachFromSkype();
            EventSink.OnSkypeNotLoaded();
        }

        #endregion

        #region Capabilities
        /// <summary>
        /// Only logs; a capability change alters no state here.
        /// </summary>
        private void SkypeClientCapabilitiesChanged(object sender, PreferredCapabilitiesChangedEventArgs e)
        {
            Logger.Trace($"SkypeClientCapabilitiesChanged Capabilities:<{e.PreferredCapabilities}>");
        }

        #endregion

        #region Client state
        
        private void SkypeClientStateChanged(object sender, ClientStateChangedEventArgs e)
        {
            Logger.Trace($"SkypeClientStateChanged Old State:<{e.OldState}> New State:<{e.NewState}> Code:<{e.StatusCode}>");
            NotifySkypeClientState(e.NewState);
        }

        /// <summary>
        /// Maps a client state to sink notifications. Invalid and ShuttingDown report the client as
        /// gone but leave the conversation wrappers in place. The sign-out and start-up states
        /// close all conversations and report a log-off. SignedIn hooks the self contact and
        /// reports a log-in, and any other state does nothing.
        /// </summary>
        private void NotifySkypeClientState(ClientState state)
        {
            switch (state)
            {
                // Delegator monitoring and group handlers are dropped in both non-signed-in
                // branches. Within this class, only InitializeResources starts them again.
                case ClientState.Invalid:
                case ClientState.ShuttingDown:
                    m_skypeDelegatorManager.UnMonitorDelegator();
                    EventSink.OnSkypeNotLoaded();

                    UnmonitorGroups();

                    break;
                case ClientState.Uninitialized:
                case ClientState.SignedOut:
                case ClientState.SigningIn:
                case ClientState.SigningOut:
                case ClientState.Initializing:
                    m_skypeDelegatorManager.UnMonitorDelegator();
                    CloseAllExistingConversations();
                    EventSink.OnUserLoggedOff();

                    UnmonitorGroups();

                    break;
                case ClientState.SignedIn:
                    // DetachFromSkype is where this handler is removed. Self.Contact is
                    // dereferenced directly here, so a SignedIn state is expected to come with a
                    // self contact.
                    this.SkypeClient.Self.Contact.ContactInformationChanged += SkypeSelfChanged;

                    EventSink.OnUserLoggedIn(new SkypeContact(this.SkypeClient.Self.Contact));
                    break;
            }
        }

        #endregion

        #endregion

        #endregion

        #region ISkypeClientConnector

        /// <summary>
        /// On a thread-pool task, starts delegator monitoring, wraps conversations that already
        /// exist in the client, raises the presence menu and starts group monitoring, in that
        /// order. It returns before any of this finishes. It uses SkypeClient as it stands when the
        /// task runs, so a client must already be attached.
        /// </summary>
        public void InitializeResources()
        {
            Task.Run(() =>
            {
                m_skypeDelegatorManager.MonitorDelegator(this.SkypeClient, this);

                EnumerateExistingConversation();

                RaisePresenceApplicationMenu();

                MonitorGroups();
            });
        }

        #region Private methods

        /// <summary>
        /// Reverses MonitorGroups. NameChanged is removed only from groups that currently have
        /// contacts, the same filter MonitorGroups used. ToList fixes the set of groups before the
        /// loop runs.
        /// </summary>
        private void UnmonitorGroups()
        {
            try
            {
                this.SkypeClient.ContactManager.GroupAdded -= ContactGroupAdded;
                this.SkypeClient.ContactManager.GroupRemoved -= ContactGroupRemoved;
                foreach (
                    var group in this.SkypeClient.ContactManager.Groups.Where(grp => grp.Count > 0).ToList())
                {
                    group.NameChanged -= GroupNameChanged;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "UnmonitorGroups");
            }
        }

        /// <summary>
        /// Snapshots the non-empty groups first, then subscribes to group additions and removals,
        /// then reports each group in the snapshot. Groups arriving later through GroupAdded are
        /// reported whatever their count. An exception stops the reporting loop and is logged.
        /// </summary>
        private void MonitorGroups()
        {
            try
            {
                var groups = this.SkypeClient.ContactManager.Groups.Where(grp => grp.Count > 0).ToList();

                this.SkypeClient.ContactManager.GroupAdded += ContactGroupAdded;
                this.SkypeClient.ContactManager.GroupRemoved += ContactGroupRemoved;

                foreach (var group in groups)
                {
                    NotifyGroupAdded(group);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "MonitorGroups");
            }
        }

        /// <summary>
        /// The sender is expected to be the group. If the cast fails, the change is logged with an
        /// empty id and not forwarded to the sink.
        /// </summary>
        private void GroupNameChanged(object sender, GroupNameChangedEventArgs e)
        {
            var group = sender as Group;
            Logger.Trace($"GroupNameChanged: Id<{group?.Id}> Name<{e.NewName}>");

            if (group != null)
            {
                EventSink.OnGroupNameChanged(group.Id, e.NewName);
            }
        }

        /// <summary>
        /// Hooks name changes, then reports the group's id, display name, mapped type and priority.
        /// A Favorites group is reported under the fixed name "ContactGroup_Favorites" with
        /// priority 3. A custom group keeps its own name and gets priority 5.
        /// </summary>
        private void NotifyGroupAdded(Group group)
        {
            group.NameChanged += GroupNameChanged;

            EventSink.OnGroupAdded(group.Id,
                group.Type == GroupType.Favorites ? "ContactGroup_Favorites" : group.Name,
                ConvertFromSkypeGroupType(group.Type), GetPriority(group.Type));
        }

        /// <summary>
        /// Unhooks the name handler before reporting the removal, so a removed group stops
        /// forwarding renames.
        /// </summary>
        private void ContactGroupRemoved(object sender, GroupCollectionChangedEventArgs e)
        {
            Logger.Trace($"ContactGroupRemoved: Id<{e.Group.Id}> Name<{e.Group.Name}> Type<{e.Group.Type}>");
            e.Group.NameChanged -= GroupNameChanged;
            EventSink.OnGroupRemoved(e.Group.Id);
        }

        private void ContactGroupAdded(object sender, GroupCollectionChangedEventArgs e)
        {
            Logger.Trace($"ContactGroupAdded: Id<{e.Group.Id}> Name<{e.Group.Name}> Type<{e.Group.Type}>");
            NotifyGroupAdded(e.Group);
        }

        /// <summary>
        /// Copies the map under the lock and calls RemoveConversation outside it. The dictionary
        /// can then change, for example when ConversationTerminated removes entries under the same
        /// lock, without breaking the loop. The lock is also not held while calling into each
        /// wrapper. An exception from one wrapper stops the loop and is logged.
        /// </summary>
        private void CloseAllExistingConversations()
        {
            Logger.Trace("Closing all existing conversations");
            try
            {
                List<KeyValuePair<CallRef, SkypeConversation>> conversations;
                lock (Conversations)
                {
                    conversations = Conversations.ToList();
                }

                foreach (var conversation in conversations)
                {
                    conversation.Value.RemoveConversation();
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "CloseAllExistingConversations");
            }
        }

        /// <summary>
        /// Runs from InitializeResources to wrap conversations the client already holds. An
        /// exception part way stops the enumeration and is logged, and conversations already added
        /// stay in the map.
        /// </summary>
        private void EnumerateExistingConversation()
        {
            try
            {
                foreach (Conversation conversation in this.SkypeClient.ConversationManager.Conversations)
                {
                    AddConversation(conversation);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "EnumerateExistingConversation");
            }
        }

        /// <summary>
        /// Returns null for an unknown reference, because TryGetValue sets the out value to default
        /// on a miss. The call-control methods below rely on that null to log and return.
        /// </summary>
        private SkypeConversation FindConversation(CallRef callReference)
        {
            SkypeConversation skypeConversation;

            lock (Conversations)
            {
                Conversations.TryGetValue(callReference, out skypeConversation);
            }

            return skypeConversation;
        }

        #endregion

        #region Call manager methods

        /// <summary>
        /// Like the other single-call methods here, an unknown reference only produces a warning
        /// and nothing is thrown, so callers get no failure signal.
        /// </summary>
        public void AnswerCall(CallRef callReference)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning("No conversation exists for call reference:[{0}]", callReference);
                return;
            }

            conversation.AnswerCall();
        }

        public void DropCall(CallRef callReference)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning("No conversation exists for call reference:[{0}]", callReference);
                return;
            }

            conversation.DropCall();
        }

        public void ParkCall(CallRef callReference)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning($"ParkCall => No conversation exists for park call:<{callReference}>");
                return;
            }

            conversation.ParkCall();
        }

        public void ParkFor(CallRef callReference, ISkypeContact contact)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning($"ParkFor => No conversation exists for park call:<{callReference}>");
                return;
            }

            conversation.ParkFor(contact);
        }

        public void HoldCall(CallRef callReference)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning("No conversation exists for call reference:[{0}]", callReference);
                return;
            }

            conversation.HoldCall();
        }

        public void UnHoldCall(CallRef callReference)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning("No conversation exists for call reference:[{0}]", callReference);
                return;
            }

            conversation.UnHoldCall();
        }

        /// <summary>
        /// Retrieves a parked call by starting a new conversation on the user's client and handing
        /// its wrapper the parked wrapper and the retrieve URI. A blank URI stops the method before
        /// anything is created. The parked wrapper is null when the reference is unknown; it is
        /// still passed on, and the null-conditional close then does nothing.
        /// </summary>
        public void UnParkCall(CallRef callReference, string safeRetrieveUri)
        {
            if (string.IsNullOrWhiteSpace(safeRetrieveUri))
            {
                Logger.Error($"[{callReference}]UnParkCall - no retrieve uri provided, so can't unpark the call");
                return;
            }

            try
            {
                // create new conversation
                SkypeConversation parkedConversation;

                lock (Conversations)
                {
                    Conversations.TryGetValue(callReference, out parkedConversation);
                }
                var conversation = this.SkypeClient.ConversationManager.AddConversation();

                AddConversation(conversation).UnParkCall(parkedConversation, safeRetrieveUri);

                // The parked conversation is closed on a separate task with 0 passed in, so
                // UnParkCall returns without waiting for the close.
                Task.Run(() => parkedConversation?.CloseConversation(0));
            }
            catch (Exception exception)
            {
                Logger.Error($"UnParkCall - got exception: {exception}");
            }
        }

        /// <summary>
        /// Both references must resolve, and the active one is checked first. The held wrapper is
        /// passed to the active one, so the argument order decides which conversation carries out
        /// the join.
        /// </summary>
        public void JoinCalls(CallRef activeCallRef, CallRef heldCallRef)
        {
            var activeConversation = FindConversation(activeCallRef);
            if (activeConversation == null)
            {
                Logger.Warning("No conversation exists for active call reference:[{0}]", activeCallRef);
                return;
            }

            var heldConversation = FindConversation(heldCallRef);
            if (heldConversation == null)
            {
                Logger.Warning("No conversation exists for held call reference:[{0}]", heldCallRef);
                return;
            }

            activeConversation.JoinCalls(heldConversation);
        }

        /// <summary>
        /// Creates an empty conversation on the user's client, wraps it and asks the wrapper to
        /// call the address. If the ConversationAdded handler already wrapped it, that wrapper is
        /// reused. Any exception, including one from a missing client, is logged and swallowed.
        /// </summary>
        public void MakeAudioVideoCall(string address)
        {
            try
            {
                Logger.Trace($"MakeAudioVideoCall - Adding a new conversation for remote party <{address}>");
                var conversation = this.SkypeClient.ConversationManager.AddConversation();

                AddConversation(conversation).MakeAudioVideoCall(address);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, $"MakeAudioVideoCall for <{address}>");
            }
        }

        /// <summary>
        /// Places the call from the delegator's client when the manager returns one for
        /// delegatorUri, and passes that client to the new wrapper. With no delegator client, or on
        /// any exception, it falls back to MakeAudioVideoCall on the user's own client.
        /// </summary>
        public void MakeAudioVideoCallForDelegator(string address, string delegatorUri, string delegatorName)
        {
            try
            {
                var delegatorClient = m_skypeDelegatorManager.GetDelegatorClient(delegatorUri);
                if (delegatorClient == null)
                {
                    MakeAudioVideoCall(address);
                    return;
                }

                // create new conversation
                var conversation = delegatorClient.DelegatorClient.ConversationManager.AddConversation();
                AddConversation(conversation, delegatorClient).MakeAudioVideoCall(address);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, $"MakeConsultativeAudioVideoCall for <{address}>");
                MakeAudioVideoCall(address);
            }
        }

        /// <summary>
        /// Needs both wrappers; the primary one receives the consultative one and performs the
        /// transfer.
        /// </summary>
        public void CompleteTransfer(CallRef primarycallReference, CallRef consultativecallReference)
        {
            var primary = FindConversation(primarycallReference);
            if (primary == null)
            {
                Logger.Warning($"Cannot find the primary conversation with call ref <{primarycallReference}>, so cannot perform Complete Transfer");
                return;
            }

            var consultative = FindConversation(consultativecallReference);
            if (consultative == null)
            {
                Logger.Warning($"Cannot find the consultative conversation with call ref <{consultativecallReference}>, so cannot perform Complete Transfer");
                return;
            }

            primary.CompleteTransfer(consultative);
        }

        /// <summary>
        /// Returns the wrapper's result, or an empty string when the reference is unknown.
        /// </summary>
        public string BlindTransfer(CallRef callReference, string address)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning("BlindTransfer - No conversation exists for call reference:[{0}]", callReference);
                return string.Empty;
            }

            return conversation.BlindTransfer(address);
        }

        /// <summary>
        /// Uses the same lookup as BlindTransfer and returns an empty string on a miss.
        /// </summary>
        public string TransferToVoicemail(CallRef callReference, string contactId)
        {
            var conversation = FindConversation(callReference);
            if (conversation == null)
            {
                Logger.Warning($"TransferToVoicemail - No conversation exists for call reference:[{callReference}]");
                return string.Empty;
            }

            return conversation.TransferToVoicemail(contactId);
        }
        #endregion

        #region ISearch

        /// <summary>
        /// Returns null instead of a search when no client is attached or the client is not signed
        /// in, so callers must handle a null handle. Otherwise the new SkypeSearch is returned as
        /// the IDisposable.
        /// </summary>
        public IDisposable DoSearch(int queryId, ISearchQuery searchQuery, IObserver<SearchResultsArgs> observer)
        {
            if (this.SkypeClient == null)
            {
                return null;
            }

            if (this.SkypeClient.State != ClientState.SignedIn)
            {
                return null;
            }

            return new SkypeSearch(this.SkypeClient, m_skypeCommon, queryId, searchQuery, observer, Logger, EventSink, m_contactFactory);
        }

        #endregion

        #region Contacts

        /// <summary>
        /// Returns null when there is no client, when the client is not signed in, or when its
        /// contact manager is null; only the last case is logged. Otherwise it builds a
        /// subscription over the given URIs.
        /// </summary>
        public ISkypeContactSubscription CreateSubscriptionToContacts(IEnumerable<string> contactUris, Action<ISkypeContact> contactInformationChanged)
        {
            if (this.SkypeClient == null)
            {
                return null;
            }

            if (this.SkypeClient.State != ClientState.SignedIn)
            {
                return null;
            }

            var contactManager = this.SkypeClient.ContactManager;
            if (contactManager == null)
            {
                Logger.Error("CreateSubscriptionToContacts - Contact manager is null");
                return null;
            }

            return new SkypeContactSubscription(contactManager, contactUris, contactInformationChanged, Logger);
        }

        #endregion

        #region Im

        /// <summary>
        /// Starts the IM through the automation API rather than ConversationManager, so no wrapper
        /// is created here directly. Failures that only surface when the asynchronous start
        /// completes are caught inside the callback, because the outer try has already returned by
        /// then.
        /// </summary>
        public void MakeImCall(string address)
        {
            try
            {
                Logger.Trace($"MakeImCall - <{address}>");

                var contact = new List<string> {address};

                // create new conversation
                LyncClient.GetAutomation().BeginStartConversation(AutomationModalities.InstantMessage, contact, null,
                    ar =>
                    {
                        try
                        {
                            LyncClient.GetAutomation().EndStartConversation(ar);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error($"MakeImCall - StartConversation: {exception}");
                        }
                    },
                    null);
            }
            catch (Exception exception)
            {
                Logger.Error($"MakeImCall - got exception: {exception}");
            }
        }

        /// <summary>
        /// Sends an IM notice only for calls flagged CallIsParkedFor; other parked calls are
        /// ignored.
        /// </summary>
        public void ImNotifyOnParkOrbit(ISkypeConversation parkedConversation)
        {
            if (parkedConversation.CheckCallFlag(CallFlag.CallIsParkedFor))
            {
                DoImNotifyParkFor(parkedConversation, true);
            }
        }

        /// <summary>
        /// Also skips calls already flagged Terminated, so a call that ended while parked does not
        /// produce an off-orbit notice.
        /// </summary>
        public void ImNotifyOffParkOrbit(ISkypeConversation parkedConversation)
        {
            if (parkedConversation.CheckCallFlag(CallFlag.CallIsParkedFor) && !parkedConversation.CheckCallFlag(CallFlag.Terminated))
            {
                DoImNotifyParkFor(parkedConversation, false);
            }
        }

        /// <summary>
        /// Opens a new conversation on the user's client and lets its wrapper send the on-orbit or
        /// off-orbit message about parkedConversation. Exceptions are logged at Trace level, unlike
        /// the Error level used by the other handlers here.
        /// </summary>
        private void DoImNotifyParkFor(ISkypeConversation parkedConversation, bool onParkOrbit)
        {
            try
            {
                Logger.Trace($"DoImNotifyParkFor - [OnParkOrbit:<{onParkOrbit}>] Adding a im conversation for parkForContact:<{parkedConversation.GetCallData(CallDataContactType.ParkForContact)}>");

                // create new conversation
                var conversation = this.SkypeClient.ConversationManager.AddConversation();

                AddConversation(conversation).ImNotifyParkFor(parkedConversation, onParkOrbit);
            }
            catch (Exception exception)
            {
                Logger.Trace($"DoImNotifyParkFor - got exception: {exception}");
            }
        }

        #endregion

        #region Groups

        /// <summary>
        /// The four known Lync group types map one to one, and any other group type becomes
        /// ContactGroupType.Unknown.
        /// </summary>
        private ContactGroupType ConvertFromSkypeGroupType(GroupType type)
        {
            switch (type)
            {
                case GroupType.Favorites:
                    return ContactGroupType.Favorites;
                case GroupType.Unfiled:
                    return ContactGroupType.Unfiled;
                case GroupType.CustomGroup:
                    return ContactGroupType.CustomGroup;
                case GroupType.SearchResults:
                    return ContactGroupType.SearchResults;
                default:
                    return ContactGroupType.Unknown;
            }
        }

        /// <summary>
        /// Inverse of ConvertFromSkypeGroupType for the same four types; anything else becomes
        /// GroupType.Unknown.
        /// </summary>
        private GroupType ConvertToSkypeGroupType(ContactGroupType type)
        {
            switch (type)
            {
                case ContactGroupType.Favorites:
                    return GroupType.Favorites;
                case ContactGroupType.Unfiled:
                    return GroupType.Unfiled;
                case ContactGroupType.CustomGroup:
                    return GroupType.CustomGroup;
                case ContactGroupType.SearchResults:
                    return GroupType.SearchResults;
                default:
                    return GroupType.Unknown;
            }
        }

        /// <summary>
        /// Routes through ConvertToSkypeGroupType so both overloads share one table. For example,
        /// ContactGroupType.CustomGroup becomes GroupType.CustomGroup and yields 5, while Unknown
        /// falls to the default 7.
        /// </summary>
        public int GetPriority(ContactGroupType type)
        {
            return GetPriority(ConvertToSkypeGroupType(type));
        }

        /// <summary>
        /// Fixed values 3 to 7 for Favorites, Unfiled, CustomGroup, SearchResults and everything
        /// else. FindSkypeContactGroupToShow tries group types in this same order.
        /// </summary>
        private int GetPriority(GroupType type)
        {
            switch (type)
            {
                case GroupType.Favorites:
                    return 3;
                case GroupType.Unfiled:
                    return 4;
                case GroupType.CustomGroup:
                    return 5;
                case GroupType.SearchResults:
                    return 6;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Finds the group whose mapped type and id both match and builds a subscription over it.
        /// If nothing matches, the null group is still passed to the constructor. Any exception,
        /// such as a null id throwing inside the match, yields a subscription over an empty contact
        /// list instead.
        /// </summary>
        public ISkypeContactSubscription EnumerateSkypeGroupContacts(string id, string name, ContactGroupType type, Action<ISkypeContact> contactInformationChanged)
        {
            try
            {
                var group = this.SkypeClient.ContactManager.Groups.FirstOrDefault(g => ConvertFromSkypeGroupType(g.Type) == type && 
                                                                                       id.Equals(g.Id));

                return new SkypeContactSubscription(this.SkypeClient.ContactManager, group, contactInformationChanged, Logger);
            }
            catch (Exception)
            {
                return new SkypeContactSubscription(this.SkypeClient.ContactManager, Enumerable.Empty<Contact>(), contactInformationChanged, Logger);
            }
        }

        /// <summary>
        /// Picks the first non-empty group, trying Favorites, then Unfiled, then custom groups,
        /// then search results. For example, with an empty Favorites group and a non-empty Unfiled
        /// group, the Unfiled one is returned. Returns null when no group qualifies or when any
        /// exception occurs, since the catch swallows it.
        /// </summary>
        public ContactGroupAddedArg FindSkypeContactGroupToShow()
        {
            try
            {
                // favourites
                var favArg = GetGroupWithTypeSpecific(GroupType.Favorites);
                if (favArg != null)
                {
                    return favArg;
                }

                // unfiled
                var unfiledArg = GetGroupWithTypeSpecific(GroupType.Unfiled);
                if (unfiledArg != null)
                {
                    return unfiledArg;
                }

                // custom
                var customArg = GetGroupWithTypeSpecific(GroupType.CustomGroup);
                if (customArg != null)
                {
                    return customArg;
                }

                // search results
                var searchArg = GetGroupWithTypeSpecific(GroupType.SearchResults);
                if (searchArg != null)
                {
                    return searchArg;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        #endregion

        #region Presence

        /// <summary>
        /// Raises the application menu on a thread-pool task. The menu's presence action is wired
        /// to RaiseRequestChangePresenceInteraction.
        /// </summary>
        private void RaisePresenceApplicationMenu()
        {
            Task.Run(() =>
            {
                m_applicationEventBroker.RaiseApplicationMenuChanged(BuildPresenceApplicationMenu("ApplicationMenu_ChangeMyAvailability"));
                Logger.Trace("Presence Application Menu has been raised");
            });
        }

        /// <summary>
        /// Builds a new action collection, adds an enabled presence-availability action whose
        /// callback raises the presence interaction, and passes the resulting actions and default
        /// action to the menu factory.
        /// </summary>
        private IMenu BuildPresenceApplicationMenu(string menuTitle)
        {
            var actionCollection = m_actionFactory();
            actionCollection.AddPresenceAvailabilityAction(ActionState.Enabled, string.Empty, RaiseRequestChangePresenceInteraction, false);
            return m_menuFactory(actionCollection.Actions, actionCollection.DefaultAction);
        }

        /// <summary>
        /// Asks the event broker for a presence-change interaction on a thread-pool task. It offers
        /// the five items from GetPresenceItemList, with PublishPresenceNotes as the callback for
        /// notes.
        /// </summary>
        private void RaiseRequestChangePresenceInteraction()
        {
            Task.Run(() =>
            {
                m_applicationEventBroker.RaiseRequestChangePresenceInteraction(GetPresenceItemList(), PublishPresenceNotes);
            });
        }

        /// <summary>
        /// Publishes only the Availability field of the user's own contact information, using the
        /// chosen SkypeContactAvailability value. BeginPublishContactInformation runs on a
        /// thread-pool task and the method returns at once, so the result is known only from the
        /// log written in the callback.
        /// </summary>
        private void PublishPresenceAvailability(SkypeContactAvailability availability)
        {
            Task.Run(() => this.SkypeClient.Self.BeginPublishContactInformation(
                new Dictionary<PublishableContactInformationType, object>() { { PublishableContactInformationType.Availability, availability } }, 
                ar =>
                {
                    // EndPublishContactInformation rethrows publish errors inside the callback,
                    // outside the surrounding task, so they are caught and logged here.
                    try
                    {
                        this.SkypeClient.Self.EndPublishContactInformation(ar);
                        Logger.Trace($"PublishPresenceAvailability => Availablity:<{availability}> has been published");
                    }
                    catch (Exception exception)
                    {
                        Logger.Error($"PublishPresenceAvailability => {exception}");
                    }
                }, 
                null));
        }

        /// <summary>
        /// Same pattern for the personal note. Here an ItemNotFoundException thrown while starting
        /// the publish is also caught and logged.
        /// </summary>
        private void PublishPresenceNotes(string notes)
        {
            Task.Run(() =>
            {
                try
                {
                    var values = new Dictionary<PublishableContactInformationType, object>() { { PublishableContactInformationType.PersonalNote, notes } };
                    this.SkypeClient.Self.BeginPublishContactInformation(values, ar =>
                    {
                        try
                        {
                            this.SkypeClient.Self.EndPublishContactInformation(ar);
                            Logger.Trace($"PublishPresenceNotes => Notes:<{notes}> has been published");
                        }
                        catch (Exception exception)
                        {
                            Logger.Error($"PublishPresenceNotes => {exception}");
                        }
                    }, null);
                }
                catch (ItemNotFoundException itemNotFound)
                {
                    Logger.Error($"PublishPresenceNotes => {itemNotFound}");
                }
            });
        }

        /// <summary>
        /// Returns the first non-empty group of the given type as a ContactGroupAddedArg with no
        /// action, using the same name rule and priority as NotifyGroupAdded. Returns null when
        /// there is no such group.
        /// </summary>
        private ContactGroupAddedArg GetGroupWithTypeSpecific(GroupType type)
        {
            var group = this.SkypeClient.ContactManager.Groups.FirstOrDefault(g => g.Count > 0 && g.Type == type);
            if (group != null)
            {
                return new ContactGroupAddedArg(name: type == GroupType.Favorites ? "ContactGroup_Favorites" : group.Name,
                    action: null,
                    id: group.Id,
                    type: ConvertFromSkypeGroupType(group.Type),
                    priority: GetPriority(type));
            }

            return null;
        }

        /// <summary>
        /// Five choices in fixed order: Free, Busy, DoNotDisturb, Away and None. GetLabel also
        /// handles values such as FreeIdle and Offline, which are not offered here.
        /// </summary>
        private IEnumerable<PresenceItem> GetPresenceItemList()
        {
            return new List<PresenceItem>
            {
                BuildPresenceItem(SkypeContactAvailability.Free),
                BuildPresenceItem(SkypeContactAvailability.Busy),
                BuildPresenceItem(SkypeContactAvailability.DoNotDisturb),
                BuildPresenceItem(SkypeContactAvailability.Away),
                BuildPresenceItem(SkypeContactAvailability.None)
            };
        }

        /// <summary>
        /// Each item's closure captures its own availability value, so choosing an item publishes
        /// exactly that value. For example, the Busy item carries the label
        /// "LyncPresenceState_Busy" and publishes Busy.
        /// </summary>
        private PresenceItem BuildPresenceItem(SkypeContactAvailability availability)
        {
            return new PresenceItem(availability, GetLabel(availability), () => PublishPresenceAvailability(availability));
        }

        /// <summary>
        /// Maps availability to a fixed label key. None maps to "LyncPresenceState_ResetStatus",
        /// and any value not listed maps to "LyncPresenceState_Undefined".
        /// </summary>
        private string GetLabel(SkypeContactAvailability availability)
        {
            switch (availability)
            {
                case SkypeContactAvailability.Free: return "LyncPresenceState_Available";
                case SkypeContactAvailability.FreeIdle: return "LyncPresenceState_AvailableIdle";
                case SkypeContactAvailability.Busy: return "LyncPresenceState_Busy";
                case SkypeContactAvailability.BusyIdle: return "LyncPresenceState_BusyIdle";
                case SkypeContactAvailability.DoNotDisturb: return "LyncPresenceState_DoNotDisturb";
                case SkypeContactAvailability.TemporarilyAway: return "LyncPresenceState_BeRightBack";
                case SkypeContactAvailability.Away: return "LyncPresenceState_Away";
                case SkypeContactAvailability.Offline: return "LyncPresenceState_Offline";
                case SkypeContactAvailability.None: return "LyncPresenceState_ResetStatus";
                default: return "LyncPresenceState_Undefined";
            }
        }

        #endregion

        #endregion
    }
}
