/*
 * Accepts user call-control commands, Skype connector events and internal contact/group
 * notifications, and turns each into a work item on a task sequencer that forwards the call to the
 * Skype client class state machine. Start registers this instance as the connector's event sink,
 * starts the Skype client and layout state machines, then schedules a startup state check. Each
 * Action/On method hands its lambda to one of three ExecuteOnTaskSequencerWithStartLogging
 * overloads, which wrap it in Start/End log entries and schedule it. Call-scoped work also gets a
 * "[callRef]" prefix from BuildPrefix. The calling thread only schedules; the state machine call
 * runs later inside the sequenced item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

using Call.Manager.SkypeClientStateMachine;
using Call.Manager.State_Machine;


namespace Call.Manager
{
    /// <summary>
    /// Acts as the command API, the connector's event sink and the internal notification target at
    /// once; it keeps only its dependencies, while call and client state live in the state machines
    /// it drives.
    /// </summary>
    internal class CallManager : Contracts.Call_Manager.Interfaces.ICallManager, ISkypeClientConnectorEvents, ICallManagerInternal
    {
        /// <summary>
        /// Used by the logging wrappers to write the Start/End entries around each scheduled
        /// action.
        /// </summary>
        private readonly ILogger m_logger;
        private readonly IApplicationEventBrokerInternal m_applicationEventBroker;
        private readonly IContactFactory m_contactFactory;
        /// <summary>
        /// Receives every forwarded call: through CallState for most user and internal actions, and
        /// through TransitionState for connector events, authorization results and group/search
        /// notifications.
        /// </summary>
        private IClassStateMachine<ISkypeClientState> SkypeClientClassStateMachine { get; set; }
        /// <summary>
        /// Only started in Start; this class sends it no other calls.
        /// </summary>
        private IClassStateMachine<LayoutStateMachine.ILayoutState> LayoutClassStateMachine { get; set; }
        /// <summary>
        /// Every state-machine call in this class is scheduled through this sequencer rather than
        /// run on the caller's thread.
        /// </summary>
        private ITaskSequencer TaskSequencer { get; set; }
        /// <summary>
        /// Used only in Start, to register this instance as the receiver of connector events.
        /// </summary>
        private ISkypeClientConnector Connector { get; set; }

        /// <summary>
        /// Only stores dependencies; registering with the connector and starting the state machines
        /// are left to Start, so constructing the object has no side effects on them.
        /// </summary>
        public CallManager(ILogger logger,
                           ITaskSequencer taskSequencer,
                           IStateMachines stateMachines,
                           ISkypeClientConnector connector,
                           IApplicationEventBrokerInternal applicationEventBroker,
                           IContactFactory contactFactory)
        {
            m_logger = logger;
            m_applicationEventBroker = applicationEventBroker;
            m_contactFactory = contactFactory;

            TaskSequencer = taskSequencer;

            // Both state machines come from the shared stateMachines container rather than being
            // passed separately.
            LayoutClassStateMachine = stateMachines.LayoutClassStateMachine;
            SkypeClientClassStateMachine = stateMachines.SkypeClientClassStateMachine;
            Connector = connector;
        }

        /// <summary>
        /// Must be called once after construction before commands or events can reach the state
        /// machines; until then no event sink is set and no machine has been started.
        /// </summary>
        public void Start()
        {
            // The sink is set before the machines start, but connector callbacks only enqueue work
            // on the sequencer, so an early event does not call into a machine directly from here.
            Connector.SetEventSink(this);
            SkypeClientClassStateMachine.Start();
            LayoutClassStateMachine.Start();
            // The startup check is scheduled rather than run inline, so it runs on the sequencer
            // like every other state-machine call.
            TaskSequencer.Schedule(0, () =>
            {
                SkypeClientClassStateMachine.TransitionState(s => s.CheckStateAtStartup());
            });
        }

        #region Task Sequencing

        /// <summary>
        /// Logs Start and End under the caller's member name (for example "ActionDropCall") and
        /// passes info as an argument to a "{0}" format, so braces inside info are printed
        /// literally. End is written only after the action returns.
        /// </summary>
        void ExecuteOnTaskSequencerWithStartLogging(CallRef callReference, Action action, string info = "", [CallerMemberName]string eventName = "")
        {
            Action full = () =>
            {
                m_logger.Start(eventName, "{0}", info);
                action();
                m_logger.End(eventName, "{0}", info);
            };

            // The prefix is evaluated here on the calling thread; for example a call reference
            // whose string form is X gives "[X]".
            TaskSequencer.Schedule(0, BuildPrefix(callReference), full);
        }

        /// <summary>
        /// Unlike the other overloads, info is passed to Start/End directly, as the format string
        /// itself, and the work is scheduled with no prefix; callers such as ActionMakeCall pass
        /// the dialled address here.
        /// </summary>
        void ExecuteOnTaskSequencerWithStartLogging(Action action, string info = "", [CallerMemberName]string eventName = "")
        {
            Action full = () =>
            {
                m_logger.Start(eventName, info);
                action();
                m_logger.End(eventName, info);
            };

            TaskSequencer.Schedule(0, full);
        }

        /// <summary>
        /// The conversation's string form is the logged detail, and the prefix comes from its
        /// CallReference. That prefix is computed before scheduling, so a null conversation fails
        /// on the calling thread rather than inside the sequenced action.
        /// </summary>
        void ExecuteOnTaskSequencerWithStartLogging(ISkypeConversation conversation, Action action, [CallerMemberName]string eventName = "")
        {
            Action full = () =>
            {
                m_logger.Start(eventName, String.Format("{0}", conversation));
                action();
                m_logger.End(eventName, String.Format("{0}", conversation));
            };

            TaskSequencer.Schedule(0, BuildPrefix(conversation), full);
        }

        #endregion

        #region Call control commands sent by the user

        /// <summary>
        /// The authorization result changes the client's state, so it goes through TransitionState
        /// rather than CallState, unlike the other user commands.
        /// </summary>
        public void ActionAuthorized(AuthorizationState authorisation)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.ActionAuthorized(authorisation)); 
            });
        }

        public void ActionAuthorizationFailed()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.ActionAuthorizationFailed()); 
            });
        }

        /// <summary>
        /// Pattern shared by the call commands below: the call reference is captured by the lambda,
        /// logged as the prefix and passed unchanged to the matching handler of the current call
        /// state when the sequenced item runs.
        /// </summary>
        public void ActionAnswerCall(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionAnswerCall(callReference)); 
            });
        }

        public void ActionDropCall(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionDropCall(callReference)); 
            });
        }

        public void ActionHoldCall(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionHoldCall(callReference)); 
            });
        }

        public void ActionUnHoldCall(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionUnHoldCall(callReference)); 
            });
        }

        /// <summary>
        /// Only the active call's reference forms the prefix; the info string records both
        /// references, e.g. "Active:&lt;A&gt; Held:&lt;H&gt;".
        /// </summary>
        public void ActionJoinCalls(CallRef activeCallRef, CallRef heldCallRef)
        {
            ExecuteOnTaskSequencerWithStartLogging(activeCallRef, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionJoinCalls(activeCallRef, heldCallRef)); 
            }, String.Format("Active:<{0}> Held:<{1}>", activeCallRef, heldCallRef));
        }

        public void ActionHeldSelected(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionHeldSelected(callReference)); 
            });
        }

        public void ActionOfferingSelected(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionOfferingSelected(callReference)); 
            });
        }

        public void ActionRingbackSelected(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionRingbackSelected(callReference)); 
            });
        }

        /// <summary>
        /// No call exists yet, so the call-less overload is used and the dialled address is the
        /// only logged detail.
        /// </summary>
        public void ActionMakeCall(string address)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionMakeCall(address)); 
            }, address);
        }

        /// <summary>
        /// The target address is passed to the state machine but is not included in the log
        /// entries.
        /// </summary>
        public void ActionBlindTransfer(CallRef callReference, string address)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionBlindTransfer(callReference, address)); 
            });
        }

        /// <summary>
        /// The contactId reaches the state machine but does not appear in the log entries.
        /// </summary>
        public void ActionTransferToVoicemail(CallRef callReference, string contactId)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionTransferToVoicemail(callReference, contactId)); 
            });
        }

        public void ActionSupervisedTransfer(CallRef callReference, string address)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionSupervisedTransfer(callReference, address)); 
            });
        }

        public void ActionCompleteTransfer(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionCompleteTransfer(callReference)); 
            });
        }

        public void ActionSwapHeld(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionSwapHeld(callReference)); 
            });
        }

        public void ActionDestinationCancel(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionDestinationCancel(callReference)); 
            });
        }

        /// <summary>
        /// There is no call for an IM, so default(CallRef) is formatted as the prefix instead of a
        /// real reference.
        /// </summary>
        public void ActionSendIM(string address)
        {
            ExecuteOnTaskSequencerWithStartLogging(default(CallRef), () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionSendIm(address)); 
            });
        }

        /// <summary>
        /// Like ActionSendIM, uses default(CallRef) as the prefix; the template info goes only to
        /// the state machine.
        /// </summary>
        public void ActionSendEmail(string address, IEmailTemplateInfo info)
        {
            ExecuteOnTaskSequencerWithStartLogging(default(CallRef), () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionSendEmail(address, info)); 
            });
        }

        public void ActionPark(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionPark(callReference)); 
            });
        }

        /// <summary>
        /// The target contact goes only to the state machine; the log prefix comes from the call
        /// reference alone.
        /// </summary>
        public void ActionParkFor(CallRef callReference, ISkypeContact contact)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionParkFor(callReference, contact)); 
            });
        }

        public void ActionUnPark(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionUnPark(callReference)); 
            });
        }

        public void ActionParkedSelected(CallRef callReference)
        {
            ExecuteOnTaskSequencerWithStartLogging(callReference, () => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionParkedSelected(callReference)); 
            });
        }

        /// <summary>
        /// Not tied to a call, so it is scheduled without a prefix.
        /// </summary>
        public void ActionBackgroundClick()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionBackgroundClick()); 
            });
        }

        public void ActionStartSkypeClient()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionStartSkypeClient()); 
            });
        }

        #endregion

        #region ISkypeClientConnectorEvents impl.

        /// <summary>
        /// Connector events below are mapped to TransitionState; some handler names differ from the
        /// event names, e.g. OnSkypeLoadFailure maps to OnSkypeAssemblyLoadFailure and
        /// OnUserLoggedOff to OnUserNotLoggedOn.
        /// </summary>
        public void OnSkypeNotLoaded()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSkypeNotLoaded()); 
            });
        }

        public void OnSkypeLoadFailure()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSkypeAssemblyLoadFailure()); 
            });
        }

        public void OnSkypeVersionNotSupported()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSkypeVersionNotSupported()); 
            });
        }

        public void OnSkypeLoaded()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSkypeLoaded()); 
            });
        }

        /// <summary>
        /// The logged-in user's contact is passed through to the state transition unchanged.
        /// </summary>
        public void OnUserLoggedIn(ISkypeContact self)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnUserLoggedIn(self)); 
            });
        }

        public void OnUserLoggedOff()
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnUserNotLoggedOn()); 
            });
        }

        /// <summary>
        /// Only the updated self contact is forwarded; the list of changed information types is not
        /// passed on.
        /// </summary>
        public void OnSelfChanged(IEnumerable<SkypeContactInformationType> changed, ISkypeContact self)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSelfChanged(self)); 
            });
        }

        /// <summary>
        /// Conversation events from here on use the conversation overload, so their log entries
        /// carry the conversation and the "[callRef]" prefix.
        /// </summary>
        public void OnTerminated(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnTerminated(skypeConversation)); 
            });
        }

        public void OnDisconnected(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnDisconnected(skypeConversation)); 
            });
        }

        public void OnConnecting(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnConnecting(skypeConversation)); 
            });
        }

        public void OnNotified(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnNotified(skypeConversation)); 
            });
        }

        public void OnConnected(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnConnected(skypeConversation)); 
            });
        }

        public void OnHold(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnHold(skypeConversation)); 
            });
        }

        /// <summary>
        /// Both the conversation and the transfer target contact are forwarded; only the
        /// conversation shows up in the log and prefix.
        /// </summary>
        public void OnPreparingToTransfer(ISkypeConversation skypeConversation, ISkypeContact contact)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnPreparingToTransfer(skypeConversation, contact)); 
            });
        }

        public void OnTransferring(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnTransferring(skypeConversation)); 
            });
        }

        /// <summary>
        /// OnParkOrbit and OffParkOrbit map one-to-one to the state handlers of the same names.
        /// </summary>
        public void OnParkOrbit(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnParkOrbit(skypeConversation)); 
            });
        }

        public void OffParkOrbit(ISkypeConversation skypeConversation)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OffParkOrbit(skypeConversation)); 
            });
        }

        /// <summary>
        /// As with OnSelfChanged, the changed information types are dropped; the state machine
        /// receives only the conversation.
        /// </summary>
        public void OnCallParticipantContactChanged(ISkypeConversation skypeConversation, IEnumerable<SkypeContactInformationType> changed)
        {
            ExecuteOnTaskSequencerWithStartLogging(skypeConversation, () => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnCallParticipantContactChanged(skypeConversation)); 
            });
        }

        /// <summary>
        /// Search selections are not tied to a conversation, so they are scheduled without a prefix
        /// or logged detail.
        /// </summary>
        public void OnSearchContactSelected(IDetailedContact skypeContact)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSearchContactSelected(skypeContact)); 
            });
        }

        public void OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSelectedSearchContactChanged(skypeContact)); 
            });
        }

        /// <summary>
        /// The chosen endpoint address goes to the state machine but is not logged.
        /// </summary>
        public void OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSearchContactEndpointSelected(skypeContact, address)); 
            });
        }

        #endregion

        #region ICallManagerInternal impl.

        /// <summary>
        /// Notify-me requests go through CallState, like the user commands, rather than
        /// TransitionState.
        /// </summary>
        public void ActionNotifyMe(IDetailedContact contact)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionNotifyMe(contact)); 
            });
        }

        public void ActionCancelNotifyMe(IDetailedContact contact)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.CallState(s => s.ActionCancelNotifyMe(contact)); 
            });
        }

        /// <summary>
        /// The query id is logged as "QueryId:&lt;n&gt;", e.g. "QueryId:&lt;7&gt;" for queryId 7,
        /// and forwarded to OnSearchCancelled.
        /// </summary>
        public void SearchCancelled(int queryId)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnSearchCancelled(queryId)); 
            }, String.Format("QueryId:<{0}>", queryId));
        }

        /// <summary>
        /// Type and priority reach the state machine but only the id and name are logged.
        /// </summary>
        public void OnGroupAdded(string id, string name, ContactGroupType type, int priority)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnGroupAdded(id, name, type, priority)); 
            }, String.Format("Group:<{0}> Name:<{1}>", id, name));
        }

        /// <summary>
        /// Only the group id is known at removal, so it is the whole logged detail.
        /// </summary>
        public void OnGroupRemoved(string id)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnGroupRemoved(id)); 
            }, String.Format("Group:<{0}>", id));
        }

        public void OnGroupNameChanged(string id, string name)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnGroupNameChanged(id, name)); 
            }, String.Format("Group:<{0}> Name:<{1}>", id, name));
        }

        /// <summary>
        /// Although a conversation is passed, the call-less overload is used, so no call prefix is
        /// added and only the queue name is logged.
        /// </summary>
        public void OnUpdateQueue(ISkypeConversation conversation, string name)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnUpdateQueue(conversation, name)); 
            }, String.Format("QueueName:<{0}>", name));
        }

        /// <summary>
        /// Logs all three values, e.g. "Id:&lt;g1&gt; Name:&lt;Team&gt; Type:&lt;t&gt;" where t is
        /// the enum's string form.
        /// </summary>
        public void OnContactGroupSelected(string id, string name, ContactGroupType type)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnContactGroupSelected(id, name, type)); 
            }, String.Format("Id:<{0}> Name:<{1}> Type:<{2}>", id, name, type));
        }

        /// <summary>
        /// The selected call record is forwarded without any logged detail.
        /// </summary>
        public void OnRecentGroupSelected(Call_Repository.ISkypeCall skypeCall)
        {
            ExecuteOnTaskSequencerWithStartLogging(() => 
            { 
                SkypeClientClassStateMachine.TransitionState(s => s.OnRecentGroupSelected(skypeCall)); 
            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads the conversation's CallReference and formats it the same way as a direct call
        /// reference.
        /// </summary>
        static string BuildPrefix(ISkypeConversation conversation)
        {
            return BuildPrefix(conversation.CallReference);
        }

        /// <summary>
        /// Wraps the reference's string form in square brackets; default(CallRef) is formatted the
        /// same way.
        /// </summary>
        static string BuildPrefix(CallRef callReference)
        {
            return String.Format("[{0}]", callReference);
        }
        #endregion
    }
}
