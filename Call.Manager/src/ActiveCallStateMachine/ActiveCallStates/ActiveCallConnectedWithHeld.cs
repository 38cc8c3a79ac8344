/*
 * Handles events while one call is connected and another call is held, using the pair stored in an
 * ActiveCallWithHeldContext. Each call event compares the incoming call's reference with the
 * active and the held call, then routes to a helper for that case. Helpers first update the
 * display through the layout state machine, and sometimes contact groups or the connector. They
 * then return the next state built by the state factory. Null is returned where an event is only
 * logged or warned about and no new state is produced.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Contracts;
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates {
    internal sealed class ActiveCallConnectedWithHeld : ActiveCallStateBase
    {
        /// <summary>
        /// Holds the connected call (ActiveCall) and the held call (HeldCall); every handler below
        /// dereferences both without a null check.
        /// </summary>
        private readonly ActiveCallWithHeldContext m_context;

        public ActiveCallConnectedWithHeld(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithHeldContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// A reference matching neither tracked call is warned about and yields null instead of a
        /// new state.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeCall.ToString(),
                "OnDisconnected");

            if (skypeCall.CallReference == m_context.ActiveCall.CallReference)
            {
                return ActiveCallDisconnected();
            }

            if (skypeCall.CallReference == m_context.HeldCall.CallReference)
            {
                return HeldCallDisconnected();
            }
        
            Logger.Warning("Call:<{0}> is neither active:<{1}> or held:<{2}>", 
                skypeCall.CallReference, 
                m_context.ActiveCall.CallReference, 
                m_context.HeldCall.CallReference);

            return null;
        }

        /// <summary>
        /// Drops the held call from the related-call area, then builds a single-call connected
        /// state from this context with Join.KeepActive so the surviving connected call carries on.
        /// </summary>
        private IActiveCallState HeldCallDisconnected()
        {
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.HeldCall));

            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context,
                ActiveCallSingleContext.Join.KeepActive));
        }

        /// <summary>
        /// Picks the next state in priority order: an offering call, then the oldest held call
        /// other than the current held one, then the current held call itself.
        /// </summary>
        private IActiveCallState ActiveCallDisconnected()
        {
            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            // When another call is offering, the held call is cleared from the layout and the
            // offering call becomes primary, so the held call is not shown in the offering state.
            if(nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.HeldCall));

                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));

                StateParams.Groups.DoRecents(nextOffering);
                
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            // Reached only when nothing is offering; the departed call is removed as primary and
            // the contact groups take its place.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));

            StateParams.Groups.ShowContactGroup();

            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            // Comparing against HeldCall means a different, older held call takes the related
            // slot; if the oldest is the current held call, control falls through to reuse this
            // context.
            if (oldestHeld != null && oldestHeld != m_context.HeldCall)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            // Fallback: the current held call is shown as related and becomes the subject of the
            // held state via Join.KeepHeld.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.HeldCall, m_context.HeldCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context,
                ActiveCallSingleContext.Join.KeepHeld));
        }

        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeCall.ToString(),
                "OnHold");

            // Same dispatch as OnDisconnected: putting the connected call on hold and getting a
            // hold report for the already held call are handled separately.
            if (skypeCall.CallReference == m_context.ActiveCall.CallReference)
            {
                return ActiveCallHeld(skypeCall);
            }

            if (skypeCall.CallReference == m_context.HeldCall.CallReference)
            {
                return HeldCallHeld(skypeCall);
            }
        
            Logger.Warning("Call:<{0}> is neither active:<{1}> or held:<{2}>", 
                skypeCall.CallReference, 
                m_context.ActiveCall.CallReference, 
                m_context.HeldCall.CallReference);

            return null;
        }

        /// <summary>
        /// The held call reporting held again changes nothing, so only a warning is logged.
        /// </summary>
        private IActiveCallState HeldCallHeld(ISkypeCall skypeCall)
        {
            Logger.Warning("Call:<{0}> is already held", skypeCall.CallReference);
            return null;
        }

        /// <summary>
        /// A connecting report has no effect in this state beyond the log entry.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeCall.ToString(),
                "OnConnecting");
            
            return null;
        }

        /// <summary>
        /// Follows the same offering, then oldest held, then fallback order as
        /// ActiveCallDisconnected. Here the layout removal and fallback use the reported call
        /// rather than the context. The oldest-held check also does not exclude the context's held
        /// call.
        /// </summary>
        private IActiveCallState ActiveCallHeld(ISkypeCall skypeCall)
        {
            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if(nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.HeldCall));

                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));

                StateParams.Groups.DoRecents(nextOffering);
                
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }
            
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));

            StateParams.Groups.ShowContactGroup();

            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            // When no held call is found, the call that was just held goes into the related area,
            // and the held state keeps it via Join.KeepActive.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context,
                ActiveCallSingleContext.Join.KeepActive));
        }

        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeCall.ToString(),
                "OnConnected");

            if (skypeCall.CallReference == m_context.ActiveCall.CallReference)
            {
                return ActiveCallConnected();
            }

            if (skypeCall.CallReference == m_context.HeldCall.CallReference)
            {
                return HeldCallConnected(skypeCall);
            }
        
            // A third call has connected, so the state moves to one that tracks several connected
            // calls.
            Logger.Trace("A different call has gone connected, wait for it return to one");

            // Immediately discard the held call as we do not want to hold 2 calls
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.HeldCall));

            // The active call stays primary but with MenuBuilders.None instead of its own menu
            // builder.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ActiveCall, StateParams.MenuBuilders.None));

            // The new call is listed first, then the previously active call.
            return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(new[] { skypeCall, m_context.ActiveCall }));
        }

        /// <summary>
        /// The held call is made primary before it is removed from the related area, and the new
        /// single-call state keeps it via Join.KeepHeld.
        /// </summary>
        private IActiveCallState HeldCallConnected(ISkypeCall skypeCall)
        {
            Logger.Trace("Held call has gone connected, let us discard the old and replace it with this");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
            
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context, ActiveCallSingleContext.Join.KeepHeld));
        }

        /// <summary>
        /// A repeat connected report for the call already connected is warned about and ignored.
        /// </summary>
        private IActiveCallState ActiveCallConnected()
        {
            Logger.Warning("Active Call is already connected");
            return null;
        }

        /// <summary>
        /// Selecting the connected call does nothing. Any other reference is looked up among all
        /// held calls, not just the tracked one. A match is shown with the active call's menu
        /// builder and becomes the held call in a fresh state of this same type.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                callReference.ToString(),
                "ActionHeldSelected");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, m_context.ActiveCall.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ActiveCall, newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Works like ActionHeldSelected, but also asks the connector to unhold the call after the
        /// layout has shown it. The returned state still records it as the held call alongside the
        /// same active call.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                callReference.ToString(),
                "ActionUnHoldCall");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, m_context.ActiveCall.MenuBuilder));

                StateParams.Connector.UnHoldCall(callReference);

                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ActiveCall, newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Park-related actions are rejected in this state; only the log records the attempt.
        /// </summary>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                "ParkedSelected cannot be performed in this state",
                "ActionParkedSelected");
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                "UnParkCall cannot be performed in this state",
                "ActionUnPark");
            return null;
        }

        /// <summary>
        /// Offering, ringback and answer selections are logged and ignored while a held call is
        /// being tracked.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                callReference.ToString(),
                "ActionOfferingSelected");
            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                callReference.ToString(),
                "ActionRingbackSelected");
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                callReference.ToString(),
                "ActionAnswerCall");
            return null;
        }

        /// <summary>
        /// The contact is shown with the active call's menu builder. The next state's context
        /// carries only the active call and the contact, so the held call is not tracked there.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeContact.ToString(),
                "OnSearchContactSelected");
            
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, m_context.ActiveCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallConnectedWithContact(new ActiveCallWithContactContext(m_context.ActiveCall, skypeContact));
        }

        /// <summary>
        /// Transfer reports are logged only.
        /// </summary>
        public override IActiveCallState OnTransferring(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                skypeCall.ToString(),
                "OnTransferring");
            return null;
        }

        /// <summary>
        /// Counts both the connected and the held call as active, because it defers to CanHandle
        /// with HandleTypes.All.
        /// </summary>
        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// The type argument is not consulted: a call matches when its reference equals either
        /// tracked call, whatever type is requested.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;
            }
            if (m_context.HeldCall.CallReference == call.CallReference)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cancelling a search restores the recents view for the active call and keeps the current
        /// state.
        /// </summary>
        public override IActiveCallState OnSearchCancelled(int queryId)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this,
                string.Format("QueryId:<{0}>", queryId),
                "OnSearchCancelled");
            
            StateParams.Groups.DoRecents(m_context.ActiveCall);
            
            return null;
        }
    }
}
