/*
 * Handles the supervised-transfer phase that mirrors the primary-held variant with the roles
 * reversed. Commands are accepted only when they name the consultative call, and swap and cancel
 * act on the primary call. Each handler logs through the state machine, may send connector
 * commands and layout transitions, and returns a factory-built next state or null. On completion
 * or a transferring event, the consultative call becomes the layout's primary tile and the first
 * call of the connected-with-held context. When the consultative call disconnects, the held
 * primary is looked up through the inactive call inspector so the held state can wrap that
 * instance if one is found.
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
    internal sealed class ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative : ActiveCallStateBase
    {
        /// <summary>
        /// The two calls this state tracks. Every membership test compares call references against
        /// its PrimaryCall and ConsultativeCall, and swap passes this same instance to the next
        /// state.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferContext m_context;

        public ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferContext context) : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Runs only when the request names the consultative call. The connector still receives
        /// primary first and consultative second. The layout and the new context put the
        /// consultative call first, using its menu builder for both tiles.
        /// </summary>
        public override IActiveCallState ActionCompleteTransfer(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionCompleteTransfer));

            if (m_context.ConsultativeCall.CallReference == callReference)
            {
                StateParams.Connector.CompleteTransfer(m_context.PrimaryCall.CallReference, m_context.ConsultativeCall.CallReference);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ConsultativeCall, m_context.ConsultativeCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.PrimaryCall, m_context.ConsultativeCall.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ConsultativeCall, m_context.PrimaryCall));
            }

            // For any other call nothing is sent to the connector and null is returned.
            Logger.Warning(string.Format("Call:<{0}> is not consultative:<{1}> call, ignoring Complete Transfer command", callReference, m_context.ConsultativeCall.CallReference));
            return null;
        }

        /// <summary>
        /// Unholds the primary call and hands this same context to the swap-held state at once,
        /// without waiting for a confirming call event.
        /// </summary>
        public override IActiveCallState ActionSwapHeld(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionSwapHeld));

            if (m_context.ConsultativeCall.CallReference == callReference)
            {
                StateParams.Connector.UnHoldCall(m_context.PrimaryCall.CallReference);
                return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnSwapHeld(m_context);
            }

            Logger.Warning(string.Format("Call:<{0}> is not consultative:<{1}> call, ignoring Swap Held command", callReference, m_context.ConsultativeCall.CallReference));
            return null;
        }

        /// <summary>
        /// For the consultative call this drops the consultative call and then unholds the primary.
        /// Null is returned in both branches, so no next state is built here.
        /// </summary>
        public override IActiveCallState ActionDestinationCancel(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionDestinationCancel));

            if (m_context.ConsultativeCall.CallReference == callReference)
            {
                StateParams.Connector.DropCall(m_context.ConsultativeCall.CallReference);
                StateParams.Connector.UnHoldCall(m_context.PrimaryCall.CallReference);
            }
            else
            {
                Logger.Warning(string.Format("Call:<{0}> is not consultative:<{1}> call, ignoring Cancel command", callReference, m_context.ConsultativeCall.CallReference));
            }
            return null;
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            // Only the event is logged before the branch; each branch below adjusts the layout for
            // whichever call remains.
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnDisconnected));

            if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                // When the consultative call ends, its primary tile is removed using the
                // disconnected call's own menu builder. The remaining primary call is then shown
                // as the related tile.
                Logger.Warning(string.Format("Destination has hung up or Destination Cancel <{0}>", m_context.ConsultativeCall.CallReference));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));

                // Looks up the primary among held calls by its reference. A found instance is
                // preferred both for the related tile, with its own menu builder, and for the held
                // context.
                ISkypeCall primaryHeld = StateParams.InactiveCallInspector.FindHeldCall(m_context.PrimaryCall.CallReference);
                if (primaryHeld != null)
                {
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(primaryHeld, primaryHeld.MenuBuilder));
                    StateParams.Groups.ShowContactGroup();
                    return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(primaryHeld));
                }
                else
                {
                    // If the lookup returns null, the context's own primary call object is used
                    // instead, with the same layout steps and held state.
                    Logger.Warning(string.Format("Cannot find the primary held call <{0}> from held call collection, so show the primary call anyway", m_context.PrimaryCall.CallReference));
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.PrimaryCall, m_context.PrimaryCall.MenuBuilder));
                    StateParams.Groups.ShowContactGroup();
                    return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.PrimaryCall));
                }
            }
            else if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                // When the primary call ends, the consultative call is recorded through DoRecents,
                // the related tile is removed, and the consultative call is shown as the primary
                // tile with the Connected menu. The state becomes connected on the consultative
                // call alone, and this branch does not call ShowContactGroup.
                Logger.Warning(string.Format("Caller has hung up the primary call <{0}>", m_context.PrimaryCall.CallReference));
                StateParams.Groups.DoRecents(m_context.ConsultativeCall);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ConsultativeCall, StateParams.MenuBuilders.Connected));
                return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context.ConsultativeCall));
            }
            else
            {
                // An unrecognised call is logged as an error and the method returns null.
                Logger.Error(string.Format("Unable to handle an unknown disconnected call <{0}> in this state <{1}>", skypeCall.CallReference, GetType().Name));
            }

            return null;
        }

        /// <summary>
        /// A transferring event on either tracked call applies the same consultative-first layout
        /// and connected-with-held state as ActionCompleteTransfer, but sends no connector command.
        /// </summary>
        public override IActiveCallState OnTransferring(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnTransferring));

            IActiveCallState nextState = null;
            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference || skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                Logger.Trace(string.Format("The Complete Transfer should have been performed via SfB and is progressing ... <{0}>", GetType().Name));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ConsultativeCall, m_context.ConsultativeCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.PrimaryCall, m_context.ConsultativeCall.MenuBuilder));
                nextState = StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ConsultativeCall, m_context.PrimaryCall));
            }
            else
            {
                Logger.Warning(string.Format("Call:<{0}> is neither primary:<{1}> nor consultative:<{2}>, so ignore this transferring event", skypeCall.CallReference, m_context.PrimaryCall.CallReference, m_context.ConsultativeCall.CallReference));
            }
            return nextState;
        }

        /// <summary>
        /// A hold on the consultative call tells the inactive call manager the supervised transfer
        /// stopped and removes its tile with the Transferring menu builder. It then re-adds the
        /// call as related with the Held menu and builds a held state on it. Hold events on the
        /// primary call are only logged.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnHold));

            if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                StateParams.InactiveCallManager.OnSupervisedTransferStopped(skypeCall);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.Transferring));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, StateParams.MenuBuilders.Held));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
            }

            Logger.Warning(string.Format("Call:<{0}> on hold is not consultative call:<{1}>, so ignore the OnHold event in this state <{2}>", skypeCall.CallReference, m_context.ConsultativeCall.CallReference, GetType().Name));

            return null;
        }

        /// <summary>
        /// This and the parked, unpark, offering, ringback and answer actions below are refused
        /// here: each logs a fixed text and returns null.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "HeldSelected cannot be performed in this state", nameof(ActionHeldSelected));
            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionUnHoldCall));
            // Forwards any given reference to the connector without checking it against the
            // context.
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
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnParkCall cannot be performed in this state", nameof(ActionUnPark));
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
            // A contact search is only logged and produces no next state.
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), nameof(OnSearchContactSelected));
            return null;
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            // Because CanHandle ignores the type, this is simply a test that the call is primary
            // or consultative.
            return CanHandle(call, HandleTypes.All);
        }

        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            // Matches on call reference alone; the HandleTypes argument plays no part.
            return m_context.PrimaryCall.CallReference == call.CallReference || m_context.ConsultativeCall.CallReference == call.CallReference;
        }

        /// <summary>
        /// Fixed true for every instance of this state.
        /// </summary>
        public override bool IsInSupervisedTransfer { get { return true; } }
    }
}
