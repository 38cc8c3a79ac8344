/*
 * Handles events and user actions for one phase of a supervised transfer, tracking a primary call
 * and a consultative call through a shared context. Complete transfer, swap and destination cancel
 * are accepted only when they name the primary call; any other reference is logged and ignored.
 * Each handler logs through the state machine and may send connector commands and layout
 * transitions. It then returns the next state built by the state factory, or null when it builds
 * none. Swap passes the same context to the swap-held state, while completion, disconnection and
 * hold build new held or single-call contexts.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    /// <summary>
    /// The state enables the user to go to the Swap Held state which is an intermediate temporary state
    /// and cannot wait for the messages from SkypeForBusinessCall.RemoteEvent.
    /// So another state has to be created.
    /// </summary>
    internal sealed class ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative : ActiveCallStateBase
    {
        /// <summary>
        /// The two calls this state tracks. Every membership test below compares call references
        /// against its PrimaryCall and ConsultativeCall, and the swap path passes this same
        /// instance on.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferContext m_context;

        public ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferContext context) : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Runs only when the request names the primary call. The connector joins primary and
        /// consultative, and the layout shows primary as the primary tile and consultative as the
        /// related tile, both with the primary call's menu builder. The next state is
        /// connected-with-held with the primary call first.
        /// </summary>
        public override IActiveCallState ActionCompleteTransfer(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionCompleteTransfer));

            if (m_context.PrimaryCall.CallReference == callReference)
            {
                StateParams.Connector.CompleteTransfer(m_context.PrimaryCall.CallReference, m_context.ConsultativeCall.CallReference);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.PrimaryCall, m_context.PrimaryCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.ConsultativeCall, m_context.PrimaryCall.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.PrimaryCall, m_context.ConsultativeCall));
            }

            // For any other call nothing is sent to the connector, and null is returned instead of
            // a next state.
            Logger.Warning(string.Format("Call:<{0}> is not primary:<{1}> call, ignoring Complete Transfer command", callReference, m_context.PrimaryCall.CallReference));
            return null;
        }

        /// <summary>
        /// Unholds the consultative call and moves straight to the swap-held state with the same
        /// context, without waiting for a call event to confirm the unhold.
        /// </summary>
        public override IActiveCallState ActionSwapHeld(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionSwapHeld));

            if (m_context.PrimaryCall.CallReference == callReference)
            {
                StateParams.Connector.UnHoldCall(m_context.ConsultativeCall.CallReference);
                return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnSwapHeld(m_context);
            }

            Logger.Warning(string.Format("Call:<{0}> is not primary:<{1}> call, ignoring Swap Held command", callReference, m_context.PrimaryCall.CallReference));
            return null;
        }

        /// <summary>
        /// For the primary call this drops the primary call and then unholds the consultative call.
        /// No next state is returned in either branch, even after the connector commands.
        /// </summary>
        public override IActiveCallState ActionDestinationCancel(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionDestinationCancel));

            if (m_context.PrimaryCall.CallReference == callReference)
            {
                StateParams.Connector.DropCall(m_context.PrimaryCall.CallReference);
                StateParams.Connector.UnHoldCall(m_context.ConsultativeCall.CallReference);
            }
            else
            {
                Logger.Warning(string.Format("Call:<{0}> is not primary:<{1}> call, ignoring Cancel command", callReference, m_context.PrimaryCall.CallReference));
            }

            return null;
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnDisconnected));
            // The detailed contact of the disconnected call is removed from the layout before the
            // call is identified, so this also happens for a call that is neither primary nor
            // consultative.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(skypeCall.MenuBuilder));

            if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                // When the consultative call ends, its related tile is removed and primary keeps
                // the Connected menu. The contact group is shown, and the state becomes connected
                // on the primary call alone.
                Logger.Warning(string.Format("Destination has hung up or Destination Cancel <{0}>", m_context.ConsultativeCall.CallReference));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.PrimaryCall, StateParams.MenuBuilders.Connected));
                StateParams.Groups.ShowContactGroup();
                return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context.PrimaryCall));
            }
            else if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                // When the primary call ends, its tile is removed and the consultative call
                // becomes the related tile with the Held menu. The state becomes held on the
                // consultative call alone.
                Logger.Warning(string.Format("Caller has hung up <{0}>", m_context.PrimaryCall.CallReference));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.ConsultativeCall, StateParams.MenuBuilders.Held));
                StateParams.Groups.ShowContactGroup();
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.ConsultativeCall));
            }
            else
            {
                // An unrecognised call is logged as an error and the method falls through to
                // return null.
                Logger.Error(string.Format("Unable to handle an unknown disconnected call <{0}> in this state <{1}>", skypeCall.CallReference, GetType().Name));
            }

            return null;
        }

        /// <summary>
        /// A transferring event on either tracked call gets the same layout and connected-with-held
        /// state as ActionCompleteTransfer, but no connector command is sent here.
        /// </summary>
        public override IActiveCallState OnTransferring(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnTransferring));

            IActiveCallState nextState = null;
            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference || skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                Logger.Trace(string.Format("The Complete Transfer should have been performed via SfB and is progressing ... <{0}>", GetType().Name));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.PrimaryCall, m_context.PrimaryCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.ConsultativeCall, m_context.PrimaryCall.MenuBuilder));
                nextState = StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.PrimaryCall, m_context.ConsultativeCall));
            }
            else
            {
                Logger.Warning(string.Format("Call:<{0}> is neither primary:<{1}> nor consultative:<{2}>, so ignore this transferring event", skypeCall.CallReference, m_context.PrimaryCall.CallReference, m_context.ConsultativeCall.CallReference));
            }
            return nextState;
        }

        /// <summary>
        /// A hold on the primary call tells the inactive call manager the supervised transfer
        /// stopped and removes the primary tile with no menu. It then shows that call as related
        /// with the Held menu and builds a held state on it. Hold events on the consultative call
        /// are only logged.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnHold));

            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                StateParams.InactiveCallManager.OnSupervisedTransferStopped(skypeCall);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, StateParams.MenuBuilders.Held));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
            }

            Logger.Warning(string.Format("Call:<{0}> on hold is not primary call:<{1}>, so ignore the OnHold event in this state <{2}>", skypeCall.CallReference, m_context.PrimaryCall.CallReference, GetType().Name));
            return null;
        }

        /// <summary>
        /// This and the parked, unpark, offering, ringback and answer actions below are refused in
        /// this state: each only logs a fixed message and returns null.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "HeldSelected cannot be performed in this state", nameof(ActionHeldSelected));
            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionUnHoldCall));
            // Forwards whatever reference it is given to the connector, without checking it
            // against the context.
            StateParams.Connector.UnHoldCall(callReference);
            return null;
        }

        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "ParkedSelected cannot be performed in this state", nameof(ActionParkedSelected));
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnPark cannot be performed in this state", nameof(ActionUnPark));
            return null;
        }

        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "OfferingSelected cannot be performed in this state", nameof(ActionOfferingSelected));
            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "RingbackSelected cannot be performed in this state", nameof(ActionRingbackSelected));
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "AnswerCall cannot be performed in this state", nameof(ActionAnswerCall));
            return null;
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            // A contact search is only logged; no state change is returned.
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), nameof(OnSearchContactSelected));
            return null;
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            // CanHandle ignores its type argument, so this is true exactly when the call is the
            // primary or the consultative one.
            return CanHandle(call, HandleTypes.All);
        }

        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            // Membership is decided by call reference alone; the HandleTypes argument is not
            // consulted.
            return m_context.PrimaryCall.CallReference == call.CallReference || m_context.ConsultativeCall.CallReference == call.CallReference;
        }

        /// <summary>
        /// Fixed true for every instance of this state.
        /// </summary>
        public override bool IsInSupervisedTransfer { get { return true; } }
    }
}
