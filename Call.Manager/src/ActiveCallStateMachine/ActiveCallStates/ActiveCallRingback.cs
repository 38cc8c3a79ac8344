using Contracts;
using Contracts.Call_Manager.Interfaces;

using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    /// <summary>
    /// 	Provides the default implementation of a ringback expectation.
    /// </summary>
    internal sealed class ActiveCallRingback : ActiveCallStateBase
    {
        #region Data

        /// <summary>
        /// The outgoing call being waited on; events and selections are compared against its
        /// CallReference.
        /// </summary>
        private readonly ActiveCallSingleContext m_context;

        #endregion

        #region Construction

        public ActiveCallRingback(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallSingleContext context) : base(logger, stateParams)
        {
            m_context = context;
        }

        #endregion

        #region Methods

        #region IActiveCallState (Overridden methods)

        #region User Actions

        /// <summary>
        /// Contact selection is ignored while a ringback is in progress.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");
            return null;
        }

        #region Skype Events

        /// <summary>
        /// The layout takes the connected call as primary whether or not it matches the awaited
        /// one.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            // The awaited call connecting keeps the same context, so the context object is passed
            // through unchanged.
            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                // This path records the call as Outgoing, while the mismatched path below records
                // Incoming.
                StateParams.Statistics.HandledCall(skypeCall, Contracts.CallHistory.Data.CallDirection.Outgoing);
                StateParams.Groups.DoRecents(skypeCall);

                return StateParams.StateFactory.CreateActiveCallConnected(m_context);
            }

            // weird situation... the ringback has been replaced with a different call...
            Logger.Trace("A different call has gone connected, so move <{0}> to secondary call list, and replace it with:<{1}>",
                        m_context.ActiveCall.CallReference,
                        skypeCall.CallReference);

            // The replaced ringback is handed to the inactive call list as connecting so it is
            // still tracked.
            StateParams.InactiveCallManager.OnConnecting(m_context.ActiveCall, true);
            StateParams.Statistics.HandledCall(skypeCall, Contracts.CallHistory.Data.CallDirection.Incoming);

            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            // When the ringback ends, the next offering call, if any, becomes the focus instead of
            // returning to idle.
            var next = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (next != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(next, next.MenuBuilder));
                StateParams.Groups.DoRecents(next);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(next));
            }

            // With nothing offering, the call is removed from layout before the search is cleared;
            // the clear leads to a transition.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));

            // Order is important as this layout event leads to a state transition
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();

            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        #endregion

        #endregion

        #region User Actions

        /// <summary>
        /// Reselecting the current ringback is a no-op; selecting another offering moves the
        /// current one to the inactive list first.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            // find the offering call, then we may be at it
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                // Layout changes before the current call is handed over, so the primary slot never
                // shows the outgoing call after it leaves.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.InactiveCallManager.OnConnecting(m_context.ActiveCall, true);
                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }
            
            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Switching to another ringback hands the current one to the inactive list as still
        /// connecting.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            // find the ringback call, then we are at it
            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));

                StateParams.InactiveCallManager.OnConnecting(m_context.ActiveCall, true);
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }

            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");

            // nothing to do, as you can only answer the active call, or the hint was to warn about the
            // active call going away
            return null;
        }

        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            // nothing to do, as you can only unhold the active call, or the hint was to warn about the
            // active call going away
            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");

            // nothing to do, as you can only unhold the active call, or the hint was to warn about the
            // active call going away
            return null;
        }

        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "ParkedSelected cannot be performed in this state", "ActionParkedSelected");

            // nothing to do, as you can only unhold the active call, or the hint was to warn about the
            // active call going away
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnParkCall cannot be performed in this state", "ActionUnPark");

            // nothing to do, as you can only unhold the active call, or the hint was to warn about the
            // active call going away
            return null;
        }

        /// <summary>
        /// A call is active here exactly when it is the awaited ringback call; the handle type is
        /// not considered.
        /// </summary>
        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #endregion
    }
}
