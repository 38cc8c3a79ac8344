/*
 * Waits, during a supervised transfer, for one of its two legs to report connected, and lets that
 * leg decide the layout and the next state. A connected consultative leg leads to the held-primary
 * state, a connected primary leads to the held-consultative state, and an unrelated connected call
 * abandons the transfer for a plain connected state. When either leg disconnects, the survivor is
 * unheld and the machine moves to a single held state. Hold events only rearrange the layout.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    sealed class ActiveCallSupervisedTransferOnSwapHeld : ActiveCallStateBase
    {
        /// <summary>
        /// This same object is passed to whichever transfer state follows, so both legs carry over
        /// unchanged.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferContext m_context;

        public ActiveCallSupervisedTransferOnSwapHeld(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            // When the consultative leg connects, the primary is shown in the primary slot with no
            // menu and the consultative call is shown as the active related call with the
            // supervised-transfer menu.
            if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnPrimaryCall(m_context.PrimaryCall, StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnRelatedCallActive(m_context.ConsultativeCall, StateParams.MenuBuilders.SupervisedTransfer));

                return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative(m_context);
            }
            else if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                // This is the mirror layout: the consultative call becomes the related call with
                // no menu, and the primary takes the primary slot with the swapped-transfer menu.
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnRelatedCall(m_context.ConsultativeCall, StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnPrimaryCall(m_context.PrimaryCall, StateParams.MenuBuilders.SupervisedTransferSwapped));

                return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative(m_context);
            }

            // A connected call matching neither leg replaces the transfer: it takes the primary
            // slot with the ordinary connected menu and gets a fresh single-call context, and the
            // transfer context is not carried forward.
            Logger.Warning("Got a new connected Call:<{0}> on <{1}>, which is likely answered via SfB", 
                skypeCall.CallReference,
                GetType().Name);

            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnPrimaryCall(skypeCall, StateParams.MenuBuilders.Connected));
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");

            // When either leg goes on hold, it is removed from the primary slot, with the
            // transferring menu passed for the removal, and then shown as a related call with the
            // held menu. No state change follows, and holds on other calls are ignored.
            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference ||
                skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.Transferring));
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnRelatedCall(skypeCall, StateParams.MenuBuilders.Held));
            }

            return null;
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            // When the primary leg ends, the consultative call becomes the only call: it is shown
            // as a related call with the held menu, and an unhold is requested for it before
            // entering the single held state.
            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.ConsultativeCall, StateParams.MenuBuilders.Held));

                StateParams.Connector.UnHoldCall(m_context.ConsultativeCall.CallReference);
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.ConsultativeCall));
            }
            else if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                // This mirrors the primary case for the consultative leg: the primary leaves the
                // primary slot, is shown as a held related call and is unheld.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.PrimaryCall, StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.PrimaryCall, StateParams.MenuBuilders.Held));

                StateParams.Connector.UnHoldCall(m_context.PrimaryCall.CallReference);
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.PrimaryCall));
            }

            // A disconnect for any other call is neither logged nor acted on here.
            return null;
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            return null;
        }

        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "HeldSelected cannot be performed in this state", "ActionHeldSelected");

            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnHoldCall cannot be performed in this state", "ActionUnHoldCall");

            // Unlike the other refused actions, this one still forwards the unhold to the
            // connector for whatever reference is given, whether or not it belongs to either leg.
            StateParams.Connector.UnHoldCall(callReference);

            // stay in this state, exit will handle
            return null;
        }

        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "ParkedSelected cannot be performed in this state", "ActionParkedSelected");

            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnParkCall cannot be performed in this state", "ActionUnPark");

            return null;
        }

        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "OfferingSelected cannot be performed in this state", "ActionOfferingSelected");

            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "RingbackSelected cannot be performed in this state", "ActionRingbackSelected");

            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "AnswerCall cannot be performed in this state", "ActionAnswerCall");

            return null;
        }

        #region Methods and properties that report information about the current state

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// Matches either leg by reference, whatever the HandleTypes value.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return (call.CallReference == m_context.PrimaryCall.CallReference ||
                call.CallReference == m_context.ConsultativeCall.CallReference);
        }

        public override bool IsInSupervisedTransfer
        {
            get { return true; }
        }

        #endregion

    }
}
