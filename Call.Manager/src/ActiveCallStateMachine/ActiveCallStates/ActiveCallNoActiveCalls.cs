/*
 * Handles events and user actions while no call is the primary call. Each handler records the
 * event through the active call state machine, moves the layout state machine to show the new call
 * or contact, and returns the next state built by the state factory around a fresh context.
 * Selection and answer actions first look the call up through the inactive call inspector. When
 * that lookup fails, a warning is logged and null is returned without any layout change.
 */
namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    using Call.Manager.ActiveCallStateMachine.Contexts;
    using Call.Manager.Call_Repository;
    using Call.Manager.LayoutStateMachine;
    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.CallHistory.Data;
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    internal sealed class ActiveCallNoActiveCalls : ActiveCallNoActiveCallsBase
    {
        public ActiveCallNoActiveCalls(ILogger logger, IActiveCallStateParameters stateParams)
            : base(logger, stateParams)
        {
        }

        /// <summary>
        /// A contact picked from search becomes the focus with no call menu (MenuBuilders.None),
        /// and the next state carries only that contact.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString());
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));
            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(contact: skypeContact));
        }

        /// <summary>
        /// An incoming call that is notified becomes the primary call in the layout, the recents
        /// group is filled for it, and the state becomes offering.
        /// </summary>
        public override IActiveCallState OnNotified(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);

            return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// An outgoing call that is connecting is shown as primary with its own menu; unlike
        /// OnNotified, recents are not refreshed here.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// A call that connects here is recorded in statistics as outgoing, while incoming calls
        /// are recorded as incoming by the offering state's OnConnected.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString());

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Groups.DoRecents(skypeCall);

            // Log the call
            StateParams.Statistics.HandledCall(
                                        skypeCall,
                                        CallDirection.Outgoing);

            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// Lets the user bring an offering call to the front; the reference must match an offering
        /// call known to the inactive call inspector.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());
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
        /// Uses the same lookup pattern as ActionOfferingSelected but for ringback calls, and
        /// recents are not refreshed for them.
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

        /// <summary>
        /// Answering returns an offering state rather than a connected one: the connector is only
        /// asked to answer, and the move to connected happens when OnConnected later arrives in the
        /// offering state.
        /// </summary>
        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString());

            // Is it offering ?
            ISkypeCall newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));

                StateParams.Connector.AnswerCall(callReference);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering or ringback call, ignoring selection", callReference);
            return null;
        }
    }
}
