/*
 * Handles events while the call in m_context is on hold and shown in the layout's related slot,
 * with nothing connected in the primary slot. Each handler logs the event, updates the layout
 * state machine, and returns a new state from StateFactory, or null when the request does not
 * apply. Most handlers that make another call primary first remove the held call from the related
 * slot with OnRelatedCallRemoved. Unlike the connected state, this one accepts parked, offering,
 * ringback and answer actions. Its CanHandle also accepts notifications for any call, so an
 * incoming call can replace the held one.
 */
namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using System.Linq;

    using Call.Manager.ActiveCallStateMachine.Contexts;
    using Call.Manager.Call_Repository;
    using Call.Manager.Call_Repository.Enum;
    using Call.Manager.LayoutStateMachine;

    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.Skype_Connector.Enums;

    using Localisation;


    internal class ActiveCallHeld : ActiveCallStateBase
    {
        /// <summary>
        /// The held call; it is compared by CallReference and passed on when the call reconnects or
        /// another call connects.
        /// </summary>
        private readonly ActiveCallSingleContext m_context;

        public ActiveCallHeld(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallSingleContext context)
            :
                base(logger, stateParams)
        {
            m_context = context;
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");
            // The disconnected call is removed from the related slot. Unlike the connected state,
            // no other held call is looked for afterwards, only an offering call.
            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(skypeCall));

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);

            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            // When the held call itself reconnects, it moves from the related slot to the primary
            // slot, the recents view is refreshed for it, and it becomes the Connected state with
            // the same context.
            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(skypeCall));
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

                StateParams.Groups.DoRecents(skypeCall);

                return StateParams.StateFactory.CreateActiveCallConnected(m_context);
            }

            // When a different call connects, it takes the primary slot while the held call stays
            // related; the context lists the connected call first and the held call second.
            Logger.Trace("A different call has gone connected, so keep <{0}> held and show <{1}> as connected", m_context.ActiveCall.CallReference, skypeCall.CallReference);

            StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallConnectedWithHeld(new ActiveCallWithHeldContext(skypeCall, m_context.ActiveCall));
        }

        /// <summary>
        /// Any notified call replaces the held call in the layout and becomes the Offering context.
        /// The held call is dropped from this context, though it is not put back on hold or ended
        /// here.
        /// </summary>
        public override IActiveCallState OnNotified(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnNotified");

            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(m_context.ActiveCall));
            StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            StateParams.Groups.DoRecents(skypeCall);

            return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Switches the displayed held call. The newly selected held call is shown as related with
        /// its own menu and becomes the context, and OnRelatedCallRemoved is not called for the
        /// previous one.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);

            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }
            
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");

            // For the held call itself, only the connector is asked to unhold and the state stays
            // as it is; if the connector then reports that call connected, OnConnected's same-call
            // branch moves it to Connected.
            if (callReference == m_context.ActiveCall.CallReference)
            {
                StateParams.Connector.UnHoldCall(callReference);
                return null;
            }

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);

            if (newHeld != null)
            {
                // Another held call becomes the related call and the new context before the
                // connector is asked to unhold it.
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                StateParams.Connector.UnHoldCall(callReference);
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// A parked call with ParkForContact data becomes the primary call with that contact
        /// displayed, giving the ParkedFor state. Without that data it is only shown as related and
        /// the state becomes Parked. An unknown reference gives null.
        /// </summary>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionParkedSelected");

            var newParked = StateParams.InactiveCallInspector.FindParkedCall(callReference);

            if (newParked != null)
            {
                var contact = newParked.GetCallData(CallDataContactType.ParkForContact);

                if (contact != null)
                {
                    // FirstOrDefault yields null when the contact has no display names, and that
                    // null is what gets attached as ParkedFor.
                    newParked.AttachCallInformation(CallInformationType.ParkedFor, contact.DisplayNames.FirstOrDefault());

                    // The callback passed for addresses does nothing.
                    var detailedContact = StateParams.ContactFactory.CreateDetailedContact(contact, address => { });
                    StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(m_context.ActiveCall));
                    StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(newParked, newParked.MenuBuilder));

                    // The contact is shown after the parked call is made primary, using the parked
                    // call's menu builder.
                    StateParams.LayoutStateMachine.TransitionState(state => state.OnDetailedContactSelected(detailedContact, newParked.MenuBuilder));

                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(newParked, detailedContact));
                }

                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(newParked, newParked.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(newParked));
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnPark");

            // Unparking passes the call's ParkSafeRetrieveUri data to the connector and leaves the
            // state and layout unchanged here.
            var newParked = StateParams.InactiveCallInspector.FindParkedCall(callReference);

            if (newParked != null)
            {
                var safeRetrieveUri = newParked.GetCallData(CallDataStringType.ParkSafeRetrieveUri);
                StateParams.Connector.UnParkCall(callReference, safeRetrieveUri);

                return null;
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring unpark the call", callReference);
            return null;
        }

        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");

            // Selecting the held call's own reference is ignored, even though it is not an
            // offering call.
            if (callReference == m_context.ActiveCall.CallReference)
            {
                return null;
            }

            // An offering call replaces the held call in the layout, the recents view follows it,
            // and it becomes the Offering context.
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);

            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Like offering selection, except there is no check against the held call's reference and
        /// the recents view is not refreshed.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");

            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);

            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(newRingback, newRingback.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }

            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");

            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);

            if (newOffer != null)
            {
                // The layout changes before the connector answers, and the state becomes Offering
                // rather than Connected.
                StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.Connector.AnswerCall(callReference);
                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            // The held call is not carried into the new contact-only context, and the contact is
            // shown with no menu.
            StateParams.LayoutStateMachine.TransitionState(state => state.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));

            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// Whichever call was reported held is shown as related and becomes the new context.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");

            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Handled like OnDisconnected: the call leaves the related slot, and the next offering
        /// call is used if there is one; otherwise the state becomes no active calls.
        /// </summary>
        public override IActiveCallState OnTransferring(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnTransferring");

            StateParams.LayoutStateMachine.TransitionState(state => state.OnRelatedCallRemoved(skypeCall));

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);

            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(state => state.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// True for the held call's reference, whatever the type. For any other call it is true
        /// only when the type is Notified: a different call checked with HandleTypes.All gives
        /// false, and the same call checked with Notified gives true.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;
            }

            if (type == HandleTypes.Notified)
            {
                return true;
            }

            return false;
        }
    }
}
