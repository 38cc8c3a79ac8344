/*
 * Handles call events and user actions while one call is connected and a detailed contact from
 * search is shown beside it. The shared context holds the connected call (ActiveCall) and the
 * shown contact (Contact). Each handler logs the event, sends layout changes to the layout state
 * machine as lambdas, and returns either a new state from the state factory or null. Events that
 * end or park the call pick the next primary call in a fixed order: an offering call first, then
 * the oldest held call where that is checked, otherwise the no-active-calls state.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    internal sealed class ActiveCallConnectedWithContact : ActiveCallStateBase
    {
        /// <summary>
        /// Read by every handler and never changed; a different call or contact produces a new
        /// state with a new context instead.
        /// </summary>
        private readonly ActiveCallWithContactContext m_context;

        public ActiveCallConnectedWithContact(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithContactContext context) : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// The detailed contact is removed from the layout before any branch runs, so every outcome
        /// of a disconnect drops the contact panel.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(skypeCall.MenuBuilder));
            // NextOffering receives the current active call; if it finds an offering call, that
            // call becomes primary and the recents list is refreshed for it.
            ISkypeCall next = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (next != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(next, next.MenuBuilder));
                StateParams.Groups.DoRecents(next);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(next));
            }
            // Reached only when no offering call was found; the oldest held call becomes the
            // related call and the state moves to Held for it.
            ISkypeCall oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                StateParams.Groups.ShowContactGroup();
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }
            // Nothing left to show: the primary is removed, the contact group is shown, and the
            // search is cleared, which happens only in this branch.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// Unlike OnDisconnected, the detailed contact is removed only when an offering call takes
        /// over; in the other branches the primary is removed with MenuBuilders.None rather than
        /// the call's own menu.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");
            ISkypeCall next = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (next != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(skypeCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(next, next.MenuBuilder));
                StateParams.Groups.DoRecents(next);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(next));
            }
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
            ISkypeCall oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            // Runs in both remaining branches, whether or not a held call was found.
            StateParams.Groups.ShowContactGroup();
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }
            // With no older held call, the call just put on hold is shown as the related call and
            // the Held state is built from the active call in the context.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.ActiveCall));
        }

        /// <summary>
        /// Primary and detailed contact are both removed before the search for a next call; unlike
        /// OnDisconnected, held calls are not considered, so with no offering call the state goes
        /// straight to no active calls.
        /// </summary>
        public override IActiveCallState OnTransferring(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnTransferring");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(skypeCall.MenuBuilder));

            ISkypeCall next = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (next != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(next, next.MenuBuilder));
                StateParams.Groups.DoRecents(next);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(next));
            }
            StateParams.Groups.ShowContactGroup();
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// A repeat event for the active call itself returns null. A different call connecting
        /// moves both calls into the multiple-connected state, with the new call first in the
        /// array; the contact panel is removed and the active call stays primary with no menu.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");
            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                return null;
            }
            Logger.Trace("A different call has gone connected, wait for it return to one");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(m_context.ActiveCall, StateParams.MenuBuilders.None));
            return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(new[] { skypeCall, m_context.ActiveCall }));
        }

        /// <summary>
        /// Connecting events are logged only; no new state is produced.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnecting");
            return null;
        }

        /// <summary>
        /// Offering, ringback and answer actions are logged and return null in this state.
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
        /// The hold is requested for callReference, which the code does not check against the
        /// active call, while the new context is built from the active call and the transfer
        /// address. The contact panel is removed first, using the active call's menu.
        /// </summary>
        public override IActiveCallState ActionSupervisedTransfer(CallRef callReference, string address)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, $"[{callReference}] Supervised Transfer to {address}", "ActionSupervisedTransfer");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
            StateParams.Connector.HoldCall(callReference);
            return StateParams.StateFactory.CreateActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative(new ActiveCallWithSupervisedTransferInitialContext(m_context.ActiveCall, address));
        }

        /// <summary>
        /// Selecting the active call itself is ignored. A known held call becomes the related call
        /// and the state moves to connected-with-held, which does not carry the contact forward; an
        /// unknown reference only logs a warning.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");
            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }
            ISkypeCall newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, m_context.ActiveCall.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(m_context.ActiveCall, newHeld));
            }
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Same path as ActionHeldSelected, but the connector is also asked to unhold the call,
        /// after the layout has been updated.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");
            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }
            ISkypeCall newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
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
        /// Parking actions are refused in this state; the message is logged in place of the call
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

        /// <summary>
        /// Selecting the contact already shown does nothing. A different contact is shown with the
        /// active call's menu, and a new state of this same type is built from the current context
        /// plus the new contact.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");
            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                return null;
            }
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, m_context.ActiveCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallConnectedWithContact(new ActiveCallWithContactContext(m_context, skypeContact));
        }

        /// <summary>
        /// Changes are forwarded to the layout only for the contact currently shown; updates for
        /// any other contact are dropped, and null is returned either way.
        /// </summary>
        public override IActiveCallState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSelectedSearchContactChanged");
            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactChanged(skypeContact));
            }
            return null;
        }

        /// <summary>
        /// Endpoint choices are passed on only when they belong to the shown contact.
        /// </summary>
        public override IActiveCallState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactEndpointSelected");
            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactEndpointSelected(skypeContact, address));
            }
            return null;
        }

        /// <summary>
        /// queryId is only logged. Cancelling removes the contact panel, refreshes recents for the
        /// active call and returns to the single connected state.
        /// </summary>
        public override IActiveCallState OnSearchCancelled(int queryId)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, $"QueryId:<{queryId}>", "OnSearchCancelled");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
            StateParams.Groups.DoRecents(m_context.ActiveCall);
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context.ActiveCall));
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// type is not checked: true only when the call has the same reference as the active call,
        /// so held or offering calls give false.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;
            }
            return false;
        }
    }
}
