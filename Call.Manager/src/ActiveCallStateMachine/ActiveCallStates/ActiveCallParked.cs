using System.Linq;
using Call.Manager.Call_Repository;
using Call.Manager.Call_Repository.Enum;
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.LayoutStateMachine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
	//This state occurs after:
	//The user directly dial a new call leaving the last call parked
	//The user searches for a contact and selects the call action, leaving the last call parked. We then go to ActiveCallNoActiveCallWithContact machine with the new call
	//The user searches for a contact and transfers leaving the last call parked. We then go to ActiveCallNoActiveCallWithContact machine with the new call
	internal class ActiveCallParked : ActiveCallStateBase
	{
        private readonly ActiveCallSingleContext m_context;

        public ActiveCallParked(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallSingleContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Respond to the "on disconnected" event received from Skype.
        ///
        /// If we have an offering call then move to the "offering" state with the new offering call
        /// else if we have held calls then move to the held call state with the oldest held call
        /// else we have not offering and no held calls, so move to the call state of no active calls
        /// </summary>
        /// <param name="skypeCall">The call that has just been disconnected</param>
        /// <returns>The new state to change to.</returns>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));

            // Offering calls come before held calls, so a ringing call takes the screen ahead of
            // any call already on hold.
            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            // The contact group is shown on both the held and the no-calls path, but not on the
            // offering path, which shows recents instead.
            StateParams.Groups.ShowContactGroup();
            // Null asks for the first held call, not one after a given call, which gives the
            // oldest held call.
            var oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            // The search is cleared only when no offering or held call is left to show.
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }


        /// <summary>
        /// Respond to the on connected event received from Skype
        ///
        /// This means the specified call has gone connected, so we move to the connected state with that call
        /// </summary>
        /// <param name="skypeCall">The call that has just gone connected</param>
        /// <returns>The new state to change to.</returns>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            // The connected call can differ from the parked one; this is only traced, and the
            // connected call still becomes the new state's call.
            if (m_context.ActiveCall.CallReference != skypeCall.CallReference)
            {
                Logger.Trace("A different call has gone connected, so keep <{0}> parked and show <{1}> as connected", m_context.ActiveCall.CallReference, skypeCall.CallReference);
            }

            // The connected call is first removed from the related calls, so it does not show both
            // as a related call and as the primary call.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall)); 
        }

        /// <summary>
        /// Respond to the "on offering" event received from Skype.
        ///
        /// This means the specified call has a new offer, so we move to the offering state with that call
        /// </summary>
        /// <param name="skypeCall">The call that has just got a new offer</param>
        /// <returns>The new state to change to.</returns>
        public override IActiveCallState OnNotified(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnNotified");

            // Unlike OnConnected, this removes the parked call from the related calls, not the
            // notified call, before the new offer becomes primary.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);
            return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Respond to the user selecting the "held" call action
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "Held" action was selected</param>
        /// <returns>The new state to change to, this will just be the "held" state of the new selected call</returns>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            // Null means no change of state; the selection is ignored when the reference is not a
            // held call.
            return null;
        }

        /// <summary>
        /// Respond to the user selecting the "unhold" call action
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "unhold" action was selected</param>
        /// <returns>The new state to change to, this will just be the "held" state of the new selected call</returns>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");
            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                // The layout is updated before the connector is asked to unhold, and the state
                // moves to held, not connected; the connected event is expected to move it on from
                // there.
                StateParams.Connector.UnHoldCall(callReference); 
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }
            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user selecting the "Offering" call action
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "Offering" action was selected</param>
        /// <returns>The new state to change to, this will just be the "offering" state of the new selected call</returns>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");

            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }
            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user selecting the "Ringback" call action
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "Ringback" action was selected</param>
        /// <returns>The new state to change to, this will just be the "ringback" state of the new selected call</returns>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");

            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));
                // Ringback does not update the recents list, unlike the offering and connected
                // paths.
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }
            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user selecting to answer new call whilst in this state
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "Offering" action was selected</param>
        /// <returns>The new state to change to, this will just be the "offering" state of the new selected call</returns>
        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");

            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                // The parked call leaves the related calls before the answered call becomes
                // primary, so both never show as related at once.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                // Answering still moves to the offering state; the move to connected is left to
                // the connected event from Skype.
                StateParams.Connector.AnswerCall(callReference);
                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is a neither offering nor parked call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user selecting to switch the current call to a specific call
        /// </summary>
        /// <param name="callReference">The reference of the call on whom that was selected to switch active call to</param>
        /// <returns>The new state to change to, this will just be the state either "parked" or "parkedfor"</returns>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionParkedSelected");

            // Selecting the call that is already the parked call in this state changes nothing, so
            // no layout work is done and no new state is made.
            if (m_context.ActiveCall.CallReference == callReference)
            {
                return null;
            }

            var parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (parkedCall != null)
            {
                var skypeContact = parkedCall.GetCallData(CallDataContactType.ParkForContact);
                // A parked call with a partner contact moves to the "parked for" state with that
                // contact shown; without one it stays a plain parked call and keeps the state
                // type.
                if (skypeContact != null)
                {
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(m_context.ActiveCall));
                    // The first display name is taken, or null when the contact has no names.
                    parkedCall.AttachCallInformation(CallInformationType.ParkedFor, skypeContact.DisplayNames.FirstOrDefault());

                    // The address callback is empty, so choosing an address from this detailed
                    // contact does nothing here.
                    var detailedContact = StateParams.ContactFactory.CreateDetailedContact(skypeContact, address => { });
                    // The primary call must be set before the detailed contact is selected, so the
                    // contact's view shows over the newly chosen parked call.
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(parkedCall, parkedCall.MenuBuilder));
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(detailedContact, parkedCall.MenuBuilder));
                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(parkedCall, detailedContact));
                }
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(parkedCall, parkedCall.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(parkedCall));
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user selecting the unpark action on this call
        /// </summary>
        /// <param name="callReference">The reference of the call on whom the "unpark" action was selected</param>
        /// <returns>We return back the same state because we do not currently receive any messages telling use t
        /// that the call has been unparked, so we can get lots of un park events.
        /// For example, if we are currently in the "unparked with contact" state and the other parked call is not related to
        /// that call then we need to send an "unpark" event but we cannot move to any other state to recieve that
        /// event. Even if we did move to the "no active calls" we would still need to remain in this state because of the
        /// action being selected from the other party, unless Skype tell us otherwise.</returns>
        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnPark");

            var parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (parkedCall != null)
            {
                var safeRetrieveUri = parkedCall.GetCallData(CallDataStringType.ParkSafeRetrieveUri);
                // Unparking does not change state, because no event confirms the unpark; returning
                // null leaves this state in place to take later unpark actions.
                StateParams.Connector.UnParkCall(callReference, safeRetrieveUri);

                return null;
            }
            Logger.Warning("Call:<{0}> is not a parked call, ignoring unpark the call", callReference);
            return null;
        }

        /// <summary>
        /// Respond to the user searching for a contact and selecting that contact for dialling
        /// </summary>
        /// <param name="skypeContact">The contact that was selected</param>
        /// <returns>The new state to change to, this will just be the "no active calls with contact" state</returns>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// Is the specified call referenced by this state ?
        /// </summary>
        /// <param name="call">The call to check</param>
        /// <returns>True if yes, else false</returns>
        public override bool IsActiveCall(ISkypeCall call)
        {
            // Any call accepted in full by CanHandle counts as this state's call, which here is
            // only the parked call itself.
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// Can this state handle the call change and how
        /// </summary>
        /// <param name="call">The call to check</param>
        /// <param name="type">How it wants to handle the specified call, either in full or or in the notification part</param>
        /// <returns>True if this state can handle the call, else false</returns> 
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            // The parked call is always handled in full, whatever the handle type asks for.
            if (m_context.ActiveCall.CallReference == call.CallReference)
            {
                return true;    
            }

            // Any other call is accepted only for the notification part, so a new offer on another
            // call still reaches OnNotified while this call stays parked.
            if (type == HandleTypes.Notified)
            {
                return true;
            }
            return false;
        }
	}
}
