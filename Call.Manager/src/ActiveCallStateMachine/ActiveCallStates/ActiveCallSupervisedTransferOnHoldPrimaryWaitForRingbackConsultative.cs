/*
 * Handles the primary call while it is held for a supervised transfer and the consultative call to
 * the destination has not yet begun ringing back. Each call event logs itself, drives the layout
 * state machine and returns a successor built by the state factory from the stored context. Most
 * user actions are refused by logging and returning null. A connecting call advances the transfer
 * with a context that now includes that call as the consultative leg. The primary reconnecting
 * abandons the transfer, and a disconnect falls back to a pending offering or to no active calls.
 */
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using Call_Repository;

    using Contexts;

    internal sealed class ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative : ActiveCallStateBase
    {
        /// <summary>
        /// Holds the primary call and the transfer destination but no consultative call yet;
        /// OnConnecting supplies that call when it builds the next context.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferInitialContext m_context;

        public ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferInitialContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        public override bool IsInSupervisedTransfer => true;

        /// <summary>
        /// The layout steps run in order: drop the primary from the related calls, show it as
        /// primary with an empty menu, then show the connecting call as related with the
        /// starting-supervised-transfer menu. The transfer is counted and reported to the inactive
        /// call manager before the state moves on.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnConnecting));

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ActiveCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallActive(skypeCall, StateParams.MenuBuilders.StartingSupervisedTransfer));

            StateParams.Statistics.TransferredCall(m_context.ActiveCall, m_context.Destination);
            StateParams.InactiveCallManager.OnSupervisedTransferStarted(m_context.ActiveCall, skypeCall);

            return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative(new ActiveCallWithSupervisedTransferContext(m_context.ActiveCall, skypeCall, m_context.Destination));
        }

        /// <summary>
        /// Does not check which call disconnected. If the inspector returns an offering for the
        /// primary, that offering becomes the new primary and is added to recents. Otherwise, the
        /// disconnected call is removed from the layout and any search is cleared.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnDisconnected));

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// Compares calls by CallReference. If the primary itself connected, the transfer is
        /// dropped and that call becomes a single connected call. Any other call that connects is
        /// shown as primary while the original stays held, giving ConnectedWithHeld.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), nameof(OnConnected));

            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
                StateParams.Groups.DoRecents(skypeCall);
                return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
            }

            Logger.Trace("A different call has gone connected, so keep <{0}> held and show <{1}> as connected", m_context.ActiveCall.CallReference, skypeCall.CallReference);
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(skypeCall, m_context.ActiveCall));
        }

        /// <summary>
        /// Contact selection is only logged here; returning null, as the refused actions below also
        /// do, creates no state.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), nameof(OnSearchContactSelected));
            return null;
        }

        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "HeldSelected cannot be performed in this state", nameof(ActionHeldSelected));
            return null;
        }

        /// <summary>
        /// Asks the connector to unhold only when the reference is the primary call, and returns
        /// null either way, so no state is created here.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), nameof(ActionUnHoldCall));

            if (m_context.ActiveCall.CallReference == callReference)
            {
                StateParams.Connector.UnHoldCall(callReference);
            }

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

        public override bool IsActiveCall(ISkypeCall call)
        {
            return m_context.ActiveCall.CallReference == call.CallReference;
        }

        /// <summary>
        /// Ignores type: any call except the primary can be handled, and the primary never can.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return m_context.ActiveCall.CallReference != call.CallReference;
        }
    }
}
