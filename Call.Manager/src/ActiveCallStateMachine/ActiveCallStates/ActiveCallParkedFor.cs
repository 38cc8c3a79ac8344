/*
 * Handles call and user events for the active-call state machine while the focused call is a
 * parked call that has a contact attached, kept in an ActiveCallWithContactContext. Each handler
 * logs the event and drives the layout state machine through an ordered series of transitions,
 * usually removing the parked call's detailed contact before showing another call. It then returns
 * the next state from the state factory, or returns null. Calls are looked up through the inactive
 * call inspector. Only ActionUnHoldCall, ActionUnPark and ActionAnswerCall also send a command to
 * the connector.
 */
using System;
using System.Linq;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using Call_Repository;

    using Contracts;
    using Contracts.Skype_Connector.Enums;

    using Contexts;

    internal class ActiveCallParkedFor : ActiveCallStateBase
    {
        /// <summary>
        /// Holds the parked call as ActiveCall, along with its detailed contact. ActiveCall's
        /// CallReference is what CanHandle compares against, and its MenuBuilder is passed to the
        /// layout when the contact or primary call is removed.
        /// </summary>
        private readonly ActiveCallWithContactContext m_context;

        public ActiveCallParkedFor(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithContactContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Picks the next focus in priority order: the next offering call first, then a held call,
        /// and otherwise the no-active-calls state.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(skypeCall.MenuBuilder));
            // NextOffering is given the parked call. An offering call found here becomes primary
            // straight away, so the contact group is not shown on this path.
            var offeringCall = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (offeringCall != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(offeringCall, offeringCall.MenuBuilder));
                StateParams.Groups.DoRecents(offeringCall);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(offeringCall));
            }
            // Reached only when no offering call exists. The disconnected call is removed as
            // primary before the contact group is shown.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();

            // The held call returned here becomes the related call, and the new state is Held
            // rather than Offering.
            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }
            // With neither an offering call nor a held call left, the contact search is cleared
            // before moving to the idle state.
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// Whichever call connected, even one that differs from the parked call, becomes the
        /// primary call in a Connected state. A mismatch is only traced, not rejected.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");
            // The parked call's detailed contact is removed first so that the layout can show the
            // connected call as primary.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
            if (m_context.ActiveCall.CallReference != skypeCall.CallReference)
            {
                Logger.Trace("A different call has gone connected, so keep <{0}> parked and show <{1}> as connected", m_context.ActiveCall.CallReference, skypeCall.CallReference);
            }

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Any notified call takes over as primary in an Offering state. CanHandle returns true for
        /// Notified events whatever the call, so this state accepts them all.
        /// </summary>
        public override IActiveCallState OnNotified(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnNotified");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);
            return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// The parked call's contact is removed first and the parked call is then dropped as
        /// primary, before the held call is shown as related. An unknown reference only logs a
        /// warning and returns null.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Uses the same layout sequence as selecting a held call, then asks the connector to
        /// unhold it. The returned state is Held, the same as for a plain selection.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");
            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                StateParams.Connector.UnHoldCall(callReference);
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Reselecting the parked call already in focus returns null at once. Any other parked call
        /// either re-enters ParkedFor or becomes a plain Parked state, depending on whether it
        /// carries a park-for contact.
        /// </summary>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionParkedSelected");

            if (m_context.ActiveCall.CallReference == callReference)
            {
                return null;
            }
            var newParked = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (newParked != null)
            {
                // The presence of a ParkForContact entry decides between the two branches below.
                var contact = newParked.GetCallData(CallDataContactType.ParkForContact);
                if (contact != null)
                {
                    // Attaches the contact's first display name, or the default value when the
                    // contact has no display names.
                    newParked.AttachCallInformation(Call_Repository.Enum.CallInformationType.ParkedFor, contact.DisplayNames.FirstOrDefault());
                    // The address callback given to the factory does nothing.
                    var detailedContact = StateParams.ContactFactory.CreateDetailedContact(contact, address => { });
                    // In this branch the new parked call is shown as primary and its contact as
                    // detailed, without first removing the previous call's detailed contact.
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newParked, newParked.MenuBuilder));
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(detailedContact, newParked.MenuBuilder));
                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(newParked, detailedContact));
                }

                // A parked call without a contact is shown as a related call rather than a primary
                // one, mirroring held-call selection.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newParked, newParked.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(newParked));
            }
            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Sends the unpark with the retrieve URI stored on the call. Both branches return null, so
        /// this handler never changes the state itself.
        /// </summary>
        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnPark");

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

        /// <summary>
        /// Follows the same layout steps as OnNotified, but only after confirming the reference is
        /// an offering call.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }
            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Like offering selection, except that recents are not updated for a ringback call.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");
            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }
            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// The layout is switched to the offering call before the connector answers it, and recents
        /// are updated afterwards. The returned state is Offering, not Connected.
        /// </summary>
        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");
            
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.Connector.AnswerCall(callReference);
                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }
            Logger.Warning("Call:<{0}> is a neither offering nor parked call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Unlike the other handlers, this one drops the parked call as primary without first
        /// removing its detailed contact, then shows the chosen contact with the None menu.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(Contracts.Call_Manager.Interfaces.IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// Relies on the default HandleTypes.All, so only the parked call itself counts as active.
        /// </summary>
        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call);
        }

        /// <summary>
        /// Returns true for the parked call's reference with any handle type. For any other call it
        /// returns true only when the type is Notified. For example, a different call checked with
        /// All returns false, while the same call checked with Notified returns true.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type=HandleTypes.All)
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
