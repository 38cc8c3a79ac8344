/*
 * Handles events and user actions for an active-call state in which one unanswered offering call
 * is the primary call and a contact chosen from search is also on screen. Each handler logs the
 * event and drives the layout state machine through a series of TransitionState lambdas. It then
 * returns the next state built by StateFactory, or null when no new state is created. m_context is
 * the only state the handlers share: its ActiveCall is compared by CallReference, and its Contact
 * is compared by Contact.Id. Whenever the search contact has to be dropped, the next state is
 * built from a single-call context or from a contact-only context, so the call/contact pairing is
 * lost.
 */
using System;
using System.Linq;

using Contracts;
using Contracts.CallHistory.Data;
using Contracts.Call_Manager.Interfaces;


using Call.Manager.Call_Repository;
using Call.Manager.Call_Repository.Enum;
using Call.Manager.LayoutStateMachine;
using Call.Manager.ActiveCallStateMachine.Contexts;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    /// <summary>
    /// State that pairs an offering call with a selected search contact, built by the factory from
    /// an ActiveCallWithContactContext, and also recreated by OnDisconnected when a further
    /// offering call is waiting.
    /// </summary>
    sealed class ActiveCallOfferingWithContact : ActiveCallStateBase
    {
        /// <summary>
        /// Holds both the primary call and the contact shown beside it; every call-reference and
        /// contact-id check in this class is made against it.
        /// </summary>
        private readonly ActiveCallWithContactContext m_context;

        public ActiveCallOfferingWithContact(Contracts.ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithContactContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Choosing another contact from search drops the offering call from the primary panel and
        /// moves to a contact-only state. Choosing the same contact, compared ordinally by id,
        /// creates no new state.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            //if it is the same just ignore, no need to do anything but not select
            if(skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id, StringComparison.Ordinal) == true) 
                return null;

            //remove the call from holding, then 
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, StateParams.MenuBuilders.None));
            // Runs after the call has been removed, so the new contact is the one left shown; both
            // transitions pass MenuBuilders.None instead of the call's menu.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None)); 
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// Only a change to the contact already held in m_context is re-applied, using the offering
        /// call's menu builder; any other contact is ignored. It always returns null.
        /// </summary>
        public override IActiveCallState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSelectedSearchContactChanged");

            //just select again
            if(skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id) == true)
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, m_context.ActiveCall.MenuBuilder));

            return null;
        }

        /// <summary>
        /// Forwards the chosen endpoint address to the layout only when it belongs to the contact
        /// in m_context; an endpoint of any other contact is dropped.
        /// </summary>
        public override IActiveCallState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactEndpointSelected");

            if(skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id) == true)
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactEndpointSelected(skypeContact, address));

            return null;
        }

        /// <summary>
        /// Cancelling the search removes the contact panel, shows recents for the call and falls
        /// back to the plain offering state without a contact. queryId is only written to the log.
        /// </summary>
        public override IActiveCallState OnSearchCancelled(int queryId) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("QueryId:<{0}>", queryId), "OnSearchCancelled");
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(m_context.ActiveCall.MenuBuilder));
            StateParams.Groups.DoRecents(m_context.ActiveCall);

            return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(m_context.ActiveCall));
        }

        /// <summary>
        /// The layout is reset to show the connected call as primary, the application is focused,
        /// the call is counted as incoming and a screen pop is raised. All of this happens before
        /// deciding which call the Connected state keeps.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));                    
            StateParams.ApplicationEventBroker.RaiseApplicationFocus();               
            StateParams.Statistics.HandledCall(skypeCall, CallDirection.Incoming);
            // FirstOrDefault passes null as the name when the participant has no display names.
            StateParams.ApplicationEventBroker.RaiseScreenPop(skypeCall.Participant.DisplayNames.FirstOrDefault(), skypeCall.Participant.Id);

            // If the connected call is the one held in m_context, its existing object is kept. For
            // example, with m_context holding ref A, a connected event for ref B builds the
            // Connected state around B instead. In both branches the search contact is not carried
            // forward.
            if(m_context.ActiveCall.CallReference == skypeCall.CallReference)
                return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(m_context.ActiveCall));

            Logger.Trace("A different call has gone connected, so move <{0}> to secondary call list, and replace it with:<{1}>", m_context.ActiveCall.CallReference, skypeCall.CallReference);
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// The next offering is looked up relative to m_context.ActiveCall, not the call passed in.
        /// If one exists, it becomes primary and the state stays "offering with contact", keeping
        /// the same contact. Otherwise the disconnected call is removed and the contact group is
        /// shown.
        /// </summary>
        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            var nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if(nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));
                StateParams.Groups.DoRecents(nextOffering);
                return StateParams.StateFactory.CreateActiveCallOfferingWithContact(new ActiveCallWithContactContext(nextOffering, m_context.Contact));
            }

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(m_context.Contact));
        }

        /// <summary>
        /// A held call leaves the primary panel and the contact panel, and reappears as a related
        /// call card. The contact is not kept in the Held state.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");                       

            //this state will remain as a small "call card" in the call list, but completely replace
            //the main call panel
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None)); 
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));                                                 

            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Connecting is only logged; no layout change or new state.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnecting");
            return null;
        }

        /// <summary>
        /// Selecting the current call does nothing. Selecting another offering call clears the
        /// contact and makes that call primary through OnPrimaryCall, with no OnPrimaryCallRemoved
        /// for the current call. The result is a plain offering state for the newly selected call.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");

            if(callReference == m_context.ActiveCall.CallReference)
                return null;
               
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if(newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None)); 
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));                         
                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Unlike the offering and held selections, there is no check against the current call
        /// reference here; any call the inspector reports as ringback is made primary.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");

            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if(newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None)); 
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));
                                                                                                                                                
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }

            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Answering the current call only asks the connector to answer and creates no new state.
        /// The layout switch for it is done by OnConnected when that event reaches this state.
        /// </summary>
        public override IActiveCallState ActionAnswerCall(CallRef callReference) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");

            //can only answer the first/single call, because we also need to move the search contact
            //to the contact card for the new call

            if(callReference == m_context.ActiveCall.CallReference)
            {
               
                StateParams.Connector.AnswerCall(callReference);
                return null;
            }

            // For a different offering call, the layout is switched before AnswerCall is issued.
            // The state returned is a plain offering state (not Connected), so that call's own
            // connected event finishes the transition.
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if(newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.Connector.AnswerCall(callReference);

                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// The current call is removed from the primary panel using the held call's menu builder,
        /// and the held call is then shown as a related call. Selecting the current call's own
        /// reference creates no new state.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            if(callReference == m_context.ActiveCall.CallReference)
                return null;

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if(newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, newHeld.MenuBuilder));                                          
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None)); 
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder)); 

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Same layout steps as ActionHeldSelected, followed by the connector's unhold request. The
        /// returned state is still Held; there is no same-reference check here.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");

            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if(newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, newHeld.MenuBuilder));                                          
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));    
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));                

                StateParams.Connector.UnHoldCall(callReference);
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Two outcomes depend on whether the parked call carries a ParkForContact entry. If it
        /// does, the call is shown as primary next to that contact in a ParkedFor state. If it does
        /// not, the current call and contact are cleared and the parked call is shown as a related
        /// card in a Parked state.
        /// </summary>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionParkedSelected");

            var parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if(parkedCall != null)
            {
                //When the call is parked, if it connects it will spring to the front again, we need the state
                //machine to remove us once we have actually answered the call.

                //if we have parked to a contact, move the search contact to that and hide the message
                var parkedTo = parkedCall.GetCallData(Contracts.Skype_Connector.Enums.CallDataContactType.ParkForContact);
                if(parkedTo != null)
                {
                    // Tags the call with the first display name of the park target, which is null
                    // if the contact has none.
                    parkedCall.AttachCallInformation(CallInformationType.ParkedFor, parkedTo.DisplayNames.FirstOrDefault());

                    //update the search panel
                    var contact = StateParams.ContactFactory.CreateDetailedContact(parkedTo, address => { });
                    // No OnRemoveDetailedContact is issued on this path; the contact for the
                    // parked call is selected directly after the call is made primary.
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(parkedCall, parkedCall.MenuBuilder));                 
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(contact, parkedCall.MenuBuilder)); 
                                                                                                                                                     
                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(parkedCall, contact));
                }

                //remove ourselves, and display a parked call
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, StateParams.MenuBuilders.None));     
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));    
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(parkedCall, parkedCall.MenuBuilder));                

                return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(parkedCall));
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference) 
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnPark");

            var parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if(parkedCall != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, StateParams.MenuBuilders.None));     
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));                 

                // The retrieve address stored on the parked call is passed back so the connector
                // can retrieve that call from park.
                var safeRetrieveUri = parkedCall.GetCallData(Contracts.Skype_Connector.Enums.CallDataStringType.ParkSafeRetrieveUri);
                StateParams.Connector.UnParkCall(callReference, safeRetrieveUri);
                // No new state is created, so this state stays current even though its call and
                // contact have already been removed from the layout, until a later event replaces
                // it.
                return null;
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring unpark the call", callReference);
            return null;
        }

        /// <summary>
        /// Delegates to CanHandle with HandleTypes.All; since CanHandle ignores the type, this is a
        /// plain call-reference match.
        /// </summary>
        public override bool IsActiveCall(Call_Repository.ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// The type argument is not consulted; only the call reference matters. With m_context
        /// holding ref A, a call with ref A returns true and any other reference returns false.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            if(m_context.ActiveCall.CallReference == call.CallReference)
                return true;

            return false;
        }
    }
}
