/*
 * Handles events while exactly one call, held in m_context, is connected and shown as the primary
 * call. Each handler logs the event through the state machine. It then either returns null without
 * touching the layout, or drives the layout state machine and contact groups and returns a new
 * state built by StateFactory around a fresh context. When the connected call ends or is put on
 * hold, the next state is chosen in a fixed order: an offering call first, then a held call, and
 * only then the no-active-calls state.
 */
namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using Call.Manager.ActiveCallStateMachine.Contexts;
    using Call.Manager.Call_Repository;
    using Call.Manager.Call_Repository.Enum;
    using Call.Manager.LayoutStateMachine;

    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.Skype_Connector.Enums;

    using Localisation;


    internal sealed class ActiveCallConnected : ActiveCallStateBase
    {
        /// <summary>
        /// The single connected call for this state; handlers match incoming calls and references
        /// against its CallReference and pass it into the contexts of the states that follow.
        /// </summary>
        private readonly ActiveCallSingleContext m_context;

        public ActiveCallConnected(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallSingleContext context)
                    : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Picks a successor in this order: the offering call NextOffering returns for the ended
        /// call, then the held call NextHeld(null) returns, otherwise the no-active-calls state.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);

            if (nextOffering != null)
            {
                // The offering call takes the primary slot directly, so the contact group is not
                // shown on this path.
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            // The ended call is removed from the primary slot using its own menu builder, whereas
            // OnHold passes MenuBuilders.None here.
            StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();

            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            // The search is cleared only when neither an offering call nor a held call remains.
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// Follows the same order as OnDisconnected, but with one more fallback. If no other held
        /// call exists, the call just put on hold is shown as related and the state becomes Held
        /// with this same context, so that call is still tracked.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);

            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
            StateParams.Groups.ShowContactGroup();

            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallHeld(m_context);
        }

        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            //Previous should already be connected as this came from a ringing position not from one call to another
            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                return null;
            }

            Logger.Trace("A different call has gone connected, wait for it return to one");

            // The existing call keeps the primary slot but with no menu, while the second
            // connected call is tracked in a multiple-connected context.
            StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(m_context.ActiveCall, StateParams.MenuBuilders.None));
            StateParams.ApplicationEventBroker.RaiseApplicationFocus();

            // The context array lists the newly connected call first and the existing call second.
            return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(new[] { skypeCall, m_context.ActiveCall }));
        }

        /// <summary>
        /// Connecting events are only logged in this state.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnecting");

            return null;
        }

        /// <summary>
        /// Selecting an offering call, selecting a ringback call or answering a call is only logged
        /// here, and returns null.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");
            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");
            return null;
        }

        /// <summary>
        /// Selecting the connected call itself, or a reference that FindHeldCall does not return,
        /// gives null. Otherwise the held call is shown as related, using the connected call's menu
        /// builder, and both calls go into a connected-with-held context.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);

            if (newHeld == null)
            {
                Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
                return null;
            }

            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(newHeld, m_context.ActiveCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ActiveCall, newHeld));
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");

            // Unholding the connected call is a no-op.
            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);

            if (newHeld != null)
            {
                // The layout is updated before the connector is asked to unhold; the resulting
                // context keeps the connected call first and the unheld call second.
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(newHeld, m_context.ActiveCall.MenuBuilder));
                StateParams.Connector.UnHoldCall(callReference);

                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ActiveCall, newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Parked actions are rejected here, and the log text is fixed instead of the call
        /// reference.
        /// </summary>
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

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            // The contact is shown with the connected call's menu, and the new context wraps the
            // whole current context together with the contact.
            StateParams.LayoutStateMachine.TransitionState(state => state.OnDetailedContactSelected(skypeContact, m_context.ActiveCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallConnectedWithContact(new ActiveCallWithContactContext(m_context, skypeContact));
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// The type argument is ignored: only the connected call's reference matches, so
        /// IsActiveCall and CanHandle always agree in this state.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;
            }

            return false;
        }

        public override IActiveCallState OnSearchCancelled(int queryId)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("QueryId:<{0}>", queryId), "OnSearchCancelled");

            // Cancelling a search puts the recents view back for the connected call and keeps the
            // current state.
            StateParams.Groups.DoRecents(m_context.ActiveCall);

            return null;
        }
    }
}
