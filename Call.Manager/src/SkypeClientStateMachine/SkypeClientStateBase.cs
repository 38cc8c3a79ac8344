/*
 * Supplies default behaviour for every Skype client state: each action or event handler reports
 * itself to StateParams.UnHandled as not handled in the current state. Concrete states override
 * only the handlers that matter to them. There are two kinds of handler. The void Action methods
 * report through UnHandledStateEvent. The handlers that return ISkypeClientState report through
 * UnHandledStateTransition and return whatever it yields. Logger, StateFactory and StateParams are
 * set once in the constructor and shared with derived states, which build the next state with
 * StateFactory and reach the connector, event brokers and state machines through StateParams.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using ContactGroupType = Contracts.Call_Manager.Interfaces.ContactGroupType;

namespace Call.Manager.SkypeClientStateMachine
{
    /// <summary>
    /// Abstract, so only concrete states are built. A derived state that overrides nothing still
    /// satisfies ISkypeClientState, and every call on it falls through to the unhandled reporter
    /// with that state's name.
    /// </summary>
    internal abstract class SkypeClientStateBase : ISkypeClientState 
    {
        /// <summary>
        /// Exposed for derived states; none of the default handlers in this class write to it.
        /// </summary>
        protected ILogger Logger { get; }
        /// <summary>
        /// Used by derived states to create the next state, which they return from their overrides;
        /// the base class itself never calls it.
        /// </summary>
        protected ISkypeClientStateFactory StateFactory { get; }
        /// <summary>
        /// Holds the unhandled reporter that every default here calls, plus the connector, event
        /// brokers and state machines that derived states drive.
        /// </summary>
        protected ISkypeClientStateParameters StateParams { get; }
        /// <summary>
        /// Runtime type name of the concrete state, not of this base class. A default reached from
        /// SkypeClientLoading is reported as "SkypeClientLoading", and nameof supplies the handler
        /// name beside it.
        /// </summary>
        private string StateName => GetType().Name;

        /// <summary>
        /// Protected and called only by derived constructors; the three values are stored as given,
        /// with no null check here.
        /// </summary>
        protected SkypeClientStateBase(ILogger logger, 
            ISkypeClientStateFactory stateFactory, 
            ISkypeClientStateParameters stateParams)
        {
            Logger = logger;
            StateFactory = stateFactory;
            StateParams = stateParams;
        }

        /// <summary>
        /// The argument is typed object, so == here compares object identity. Two separate
        /// instances of the same state class compare unequal, and a null argument gives false.
        /// </summary>
        public bool DoesStateEqual(object state)
        {
            return this == state;
        }
        /// <summary>
        /// Default for every void Action method in this class. No call is touched; the request is
        /// only reported as an event this state does not handle, and since nothing is returned no
        /// transition can come from it.
        /// </summary>
        public virtual void ActionDropCall(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionDropCall));
        }

        public virtual void ActionHoldCall(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionHoldCall));
        }

        public virtual void ActionMakeCall(string address)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionMakeCall));
        }

        public virtual void ActionJoinCalls(CallRef activeCallRef, CallRef heldCallRef)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionJoinCalls));
        }

        public virtual void ActionSupervisedTransfer(CallRef callReference, string address)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionSupervisedTransfer));
        }

        public virtual void ActionBlindTransfer(CallRef callReference, string address)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionBlindTransfer));
        }

        public virtual void ActionTransferToVoicemail(CallRef callReference, string contactId)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionTransferToVoicemail));
        }

        public virtual void ActionCompleteTransfer(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionCompleteTransfer));
        }

        public virtual void ActionSwapHeld(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionSwapHeld));
        }

        public virtual void ActionDestinationCancel(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionDestinationCancel));
        }

        public virtual void ActionHeldSelected(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionHeldSelected));
        }

        public virtual void ActionUnHoldCall(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionUnHoldCall));
        }

        public virtual void ActionOfferingSelected(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionOfferingSelected));
        }

        public virtual void ActionRingbackSelected(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionRingbackSelected));
        }

        public virtual void ActionAnswerCall(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionAnswerCall));
        }

        /// <summary>
        /// Default for every handler that returns ISkypeClientState: the result of
        /// UnHandledStateTransition is handed back unchanged, so the IHandleUnHandled
        /// implementation decides the outcome. For example, SkypeClientLoading does not override
        /// OnConnected, so there OnConnected returns whatever
        /// UnHandledStateTransition("SkypeClientLoading", "OnConnected") gives.
        /// </summary>
        public virtual ISkypeClientState CheckStateAtStartup()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(CheckStateAtStartup));
        }

        public virtual ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSkypeAssemblyLoadFailure));
        }

        public virtual ISkypeClientState OnSkypeLoaded()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSkypeLoaded));
        }

        /// <summary>
        /// Arguments such as self are not passed to the reporter; only the state name and the
        /// handler name reach it. The same holds for every default below.
        /// </summary>
        public virtual ISkypeClientState OnUserLoggedIn(ISkypeContact self)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnUserLoggedIn));
        }

        public virtual ISkypeClientState OnUserNotLoggedOn()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnUserNotLoggedOn));
        }

        public virtual ISkypeClientState ActionAuthorized(AuthorizationState authorisation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(ActionAuthorized));
        }

        public virtual ISkypeClientState ActionAuthorizationFailed()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(ActionAuthorizationFailed));
        }

        public virtual ISkypeClientState OnSelfChanged(ISkypeContact self)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSelfChanged));
        }

        public virtual ISkypeClientState OnTerminated(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnTerminated));
        }

        public virtual ISkypeClientState OnDisconnected(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnDisconnected));
        }

        public virtual ISkypeClientState OnConnecting(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnConnecting));
        }

        public virtual ISkypeClientState OnNotified(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnNotified));
        }

        public virtual ISkypeClientState OnConnected(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnConnected));
        }

        public virtual ISkypeClientState OnHold(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnHold));
        }

        public virtual ISkypeClientState OnPreparingToTransfer(ISkypeConversation skypeConversation, ISkypeContact contact)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnPreparingToTransfer));
        }

        public virtual ISkypeClientState OnTransferring(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnTransferring));
        }

        public virtual ISkypeClientState OnParkOrbit(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnParkOrbit));
        }

        public virtual ISkypeClientState OffParkOrbit(ISkypeConversation skypeConversation)
        {
            return
                StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName,
                    nameof(OffParkOrbit));
        }

        public virtual ISkypeClientState OnCallParticipantContactChanged(ISkypeConversation skypeConversation)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName,
                    nameof(OnCallParticipantContactChanged));
        }

        public virtual ISkypeClientState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnSearchContactSelected));
        }

        public virtual ISkypeClientState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSelectedSearchContactChanged));
        }

        public virtual ISkypeClientState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSearchContactEndpointSelected));
        }

        /// <summary>
        /// queryId is ignored by this default; an overriding state has to match it against its own
        /// search if it needs to.
        /// </summary>
        public virtual ISkypeClientState OnSearchCancelled(int queryId)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(StateName, nameof(OnSearchCancelled));
        }
        public virtual void ActionSendIm(string address)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionSendIm));
        }

        public virtual void ActionSendEmail(string address, IEmailTemplateInfo info)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionSendEmail));
        }
        public virtual void ActionPark(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionPark));
        }

        public virtual void ActionParkFor(CallRef callReference, ISkypeContact contact)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionParkFor));
        }

        public virtual void ActionUnPark(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionUnPark));
        }

        public virtual void ActionParkedSelected(CallRef callReference)
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionParkedSelected));
        }
        public virtual void ActionBackgroundClick()
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionBackgroundClick));
        }

        public virtual void ActionStartSkypeClient()
        {
            StateParams.UnHandled.UnHandledStateEvent(StateName, nameof(ActionStartSkypeClient));
        }
        /// <summary>
        /// The group, recent-call and queue handlers below follow the same pattern, and their ids,
        /// names, types and priorities go unused until a state overrides them.
        /// </summary>
        public virtual ISkypeClientState OnContactGroupSelected(string id, string name, ContactGroupType type)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnContactGroupSelected));
        }

        public virtual ISkypeClientState OnRecentGroupSelected(Call_Repository.ISkypeCall skypeCall)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnRecentGroupSelected));
        }

        public virtual ISkypeClientState OnGroupAdded(string id, string name, ContactGroupType type, int priority)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnGroupAdded));
        }

        public virtual ISkypeClientState OnGroupRemoved(string id)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnGroupRemoved));
        }

        public virtual ISkypeClientState OnGroupNameChanged(string id, string name)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnGroupNameChanged));
        }

        public virtual ISkypeClientState OnUpdateQueue(ISkypeConversation conversation, string name)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                    StateName, nameof(OnUpdateQueue));
        }

        public virtual void ActionNotifyMe(IDetailedContact contact)
        {
            StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(ActionNotifyMe));
        }

        public virtual void ActionCancelNotifyMe(IDetailedContact contact)
        {
            StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(ActionCancelNotifyMe));
        }

        #region Not Connected States
        /// <summary>
        /// These are outcomes of a client load attempt. In this document they are overridden by
        /// SkypeClientLoading and SkypeAssemblyLoadFailure, which move to the not-started or
        /// version-not-supported states.
        /// </summary>
        public virtual ISkypeClientState OnSkypeNotLoaded()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnSkypeNotLoaded));
        }

        public virtual ISkypeClientState OnSkypeVersionNotSupported()
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnSkypeVersionNotSupported));
        }
        #endregion Not Connected States

        /// <summary>
        /// One handler receives every timer this state requested. An overriding state tells them
        /// apart by context.ContextId, as SkypeAssemblyLoadFailure does by comparing it with its
        /// latest request.
        /// </summary>
        public virtual ISkypeClientState OnTimer(ITimerContext context)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ISkypeClientState>(
                StateName, nameof(OnTimer));
        }
    }
}
