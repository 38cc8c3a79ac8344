/*
 * Starts a supervised transfer by waiting for the primary call's hold event before dialling the
 * transfer destination. Once the hold arrives, the destination is dialled and control passes, with
 * the same initial context, to the state that waits for that call's ringback. If a disconnect
 * arrives first, the transfer is abandoned. The machine then moves either to the next offering
 * call or to the no-active-calls state.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    sealed class ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative : ActiveCallStateBase
    {
        /// <summary>
        /// Holds the call being transferred as ActiveCall, together with the Destination that is
        /// dialled once the hold arrives.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferInitialContext m_context;

        public ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferInitialContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        #region ActiveCallStateBase overrides

        /// <summary>
        /// The reported call is not checked against ActiveCall, so any hold event dials the
        /// destination. The call is placed before the layout moves the held call from the primary
        /// slot to a related slot that keeps its own menu.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");

            StateParams.Connector.MakeAudioVideoCall(m_context.Destination);

            // remove the primary call from group and place in call...
            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative(m_context);
        }

        /// <summary>
        /// The reported call is not checked here either. Because dialling happens only in OnHold, a
        /// disconnect in this state ends the transfer before any destination call exists.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            // are there any other offering calls?
            ISkypeCall nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            // should never be the same call no need to remove
            if (nextOffering != null)
            {
                // If an offering call is found, it becomes the primary call with its own menu, is
                // passed to DoRecents, and becomes the sole call of the new offering state.
                StateParams.LayoutStateMachine.TransitionState(l =>
                    l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            // no more calls in collection, so clear and show contact groups
            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();

            // The search is cleared only in this branch; the offering branch above leaves it
            // unchanged.
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();

            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            return null;
        }

        /// <summary>
        /// Actions are refused here just as in the later transfer states, but some of the log texts
        /// in this state also carry the call reference.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("[{0}] HeldSlected cannot be performed in this state", callReference), "ActionHeldSelected");

            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("[{0}] UnholdCall cannot be performed in this state", callReference), "ActionUnHoldCall");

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
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("[{0}] OfferingSelected cannot be performed in this state", callReference), "ActionOfferingSelected");

            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("[{0}] RingbackSelected cannot be performed in this state", callReference), "ActionRingbackSelected");

            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("[{0}] AnswerCall cannot be performed in this state", callReference), "ActionAnswerCall");

            return null;
        }

        #endregion

        #region Methods and properties that report information about the current state

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// Only the call being transferred is recognised, for every HandleTypes value.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return (m_context.ActiveCall.CallReference == call.CallReference);
        }

        /// <summary>
        /// Reports true even before the destination has been dialled.
        /// </summary>
        public override bool IsInSupervisedTransfer
        {
            get { return true; }
        }

        #endregion
    }
}
