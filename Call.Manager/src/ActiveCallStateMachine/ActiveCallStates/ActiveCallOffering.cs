/*
 * Handles events and user actions while an offering call is the primary call. The primary call is
 * kept in a single-call context set at construction, and most handlers compare a call reference
 * with it to decide whether the action concerns the current call or another one. Actions on the
 * current call either do nothing or forward a request to the connector and return null. Actions on
 * other calls look them up through the inactive call inspector, update the layout state machine
 * and return a new state from the state factory. When the primary call disconnects, the next
 * primary comes from further offering calls first, then held calls, and otherwise the state drops
 * to no active calls.
 */
namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using Call.Manager.ActiveCallStateMachine.Contexts;
    using Call.Manager.Call_Repository;
    using Call.Manager.LayoutStateMachine;
    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.CallHistory.Data;
    using Contracts.Skype_Connector.Enums;
    using Contracts.Skype_Connector.Interfaces;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    [ExcludeFromCodeCoverage]
    internal sealed class ActiveCallOffering : ActiveCallStateBase
    {
        /// <summary>
        /// The offering call this state was created for; its CallReference is the identity the
        /// handlers compare against.
        /// </summary>
        private readonly ActiveCallSingleContext m_context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCallOffering"/> class.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="stateParams">
        /// The state Params.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        public ActiveCallOffering(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallSingleContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString());
            // The offering call leaves the primary slot first, and only then is the contact shown,
            // both with no call menu.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// Connecting while a call is offering is treated as an incoming call being handled: the
        /// call becomes primary, the application takes focus, statistics record it as incoming and
        /// a screen pop is raised.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            // Change the application focus to this call
            StateParams.ApplicationEventBroker.RaiseApplicationFocus();

            // Log the call
            StateParams.Statistics.HandledCall(
                                        skypeCall,
                                        CallDirection.Incoming);

            // The screen pop gets the participant's first display name, which FirstOrDefault makes
            // null when the participant has no names, plus the participant id.
            StateParams.ApplicationEventBroker.RaiseScreenPop(skypeCall.Participant.DisplayNames.FirstOrDefault(),skypeCall.Participant.Id);

            // When the connected call is the one offering here, the existing context is reused;
            // otherwise a new context is built for the connected call and the stored offering call
            // is not carried forward.
            if (m_context.ActiveCall.CallReference == skypeCall.CallReference)
            {
                return StateParams.StateFactory.CreateActiveCallConnected(m_context);
            }
            Logger.Trace("A different call has gone connected, so move <{0}> to secondary call list, and replace it with:<{1}>", 
                            m_context.ActiveCall.CallReference, 
                            skypeCall.CallReference);

            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            // The next offering is looked up relative to the stored primary call, not the
            // disconnected call passed in. If another call is still offering, it becomes primary
            // and recents are filled for it, without an OnPrimaryCallRemoved for the disconnected
            // call.
            ISkypeCall nextOffering = StateParams.InactiveCallInspector.NextOffering(m_context.ActiveCall);
            if (nextOffering != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(nextOffering, nextOffering.MenuBuilder));

                StateParams.Groups.DoRecents(nextOffering);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(nextOffering));
            }

            // With no offering call left, the disconnected call is removed from the layout and the
            // contact group is shown.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.ShowContactGroup();

            // NextHeld is passed null rather than a current call; a held call found this way is
            // shown as a related call, not as primary, and the state becomes held.
            ISkypeCall oldestHeld = StateParams.InactiveCallInspector.NextHeld(null);
            if (oldestHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(oldestHeld, oldestHeld.MenuBuilder));
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(oldestHeld));
            }

            // With no offering or held calls left, any contact search is cleared before the state
            // drops to no active calls.
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();
            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        /// <summary>
        /// Putting the call on hold moves it from the primary slot to the related call area with
        /// its own menu.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// A connecting event while a call is offering is only logged; null is returned and no
        /// state is built.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());
            return null;
        }

        /// <summary>
        /// Switching to another offering call makes it primary and refreshes recents for it; the
        /// current offering call is not removed from the layout first.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            if (callReference == m_context.ActiveCall.CallReference)
            {
                // Already primary, so just ignore.
                return null;
            }

            // Is it offering ?
            ISkypeCall newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Any ringback call found by reference becomes primary, with no check against the current
        /// offering call.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            // Is it Ringback ?
            ISkypeCall newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }

            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            // Answering the call already offering here only asks the connector to answer and
            // returns null; the state changes later when OnConnected arrives for it.
            if (callReference == m_context.ActiveCall.CallReference)
            {
                StateParams.Connector.AnswerCall(callReference);
                return null;
            }
           
            // Is it offering ?
            ISkypeCall newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            // Answering another offering call first makes it primary, then asks the connector to
            // answer, and returns an offering state for it, so it also waits for OnConnected.
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.Connector.AnswerCall(callReference);

                StateParams.Groups.DoRecents(newOffer);
                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// A held call selected while another call is offering takes the related call slot: the
        /// offering call is removed from primary using the held call's menu, and the state becomes
        /// held.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            if (callReference == m_context.ActiveCall.CallReference)
            {
                // Already primary, so just ignore.
                return null;
            }
            
            // Is it held ?
            ISkypeCall newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, newHeld.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Unholding the current call sends UnHoldCall directly. For another held call, the layout
        /// changes exactly as in ActionHeldSelected before UnHoldCall is sent, and a held state is
        /// returned for it.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            if (callReference == m_context.ActiveCall.CallReference)
            {
                StateParams.Connector.UnHoldCall(callReference);
                return null;
            }

            // Is it held ?
            ISkypeCall newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, newHeld.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));

                StateParams.Connector.UnHoldCall(callReference);

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            // Is it PARKED ?
            ISkypeCall parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (parkedCall != null)
            {
                // A parked call that carries a park-for contact is shown as primary together with
                // that contact. The contact's first display name is attached to the call as
                // ParkedFor information, and a detailed contact is built with a callback that does
                // nothing.
                ISkypeContact contact = parkedCall.GetCallData(CallDataContactType.ParkForContact);
                if (contact != null)
                {
                    parkedCall.AttachCallInformation(
                                            Call.Manager.Call_Repository.Enum.CallInformationType.ParkedFor,
                                            contact.DisplayNames.FirstOrDefault());

                    IDetailedContact detailedContact = StateParams.ContactFactory.CreateDetailedContact(contact, address => { });

                    StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(parkedCall, parkedCall.MenuBuilder));
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(detailedContact, parkedCall.MenuBuilder));

                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(parkedCall, detailedContact));
                }

                // Without a park-for contact, the offering call leaves the primary slot and the
                // parked call is shown only as a related call.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, m_context.ActiveCall.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(parkedCall, parkedCall.MenuBuilder));

                return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(parkedCall));
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
            // Is it PARKED ?
            ISkypeCall parkedCall = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (parkedCall != null)
            {
                // Unparking removes the offering call from the primary slot and hands the
                // connector the retrieve URI stored on the parked call; null is returned, so no
                // new state is built here.
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(m_context.ActiveCall, StateParams.MenuBuilders.None));

                string safeRetrieveUri = parkedCall.GetCallData(CallDataStringType.ParkSafeRetrieveUri);

                StateParams.Connector.UnParkCall(callReference, safeRetrieveUri);

                return null;
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring unpark the call", callReference);
            return null;
        }

        /// <summary>
        /// Cancelling a search restores the recents group for the offering call.
        /// </summary>
        public override IActiveCallState OnSearchCancelled(int queryId)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("QueryId:<{0}>", queryId));
            StateParams.Groups.DoRecents(m_context.ActiveCall);
            return null;
        }

        /// <summary>
        /// A call counts as active only when it is the offering call stored in this state.
        /// </summary>
        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// Returns true only when the call's reference matches the offering call's; the result is
        /// the same for every HandleTypes value.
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
