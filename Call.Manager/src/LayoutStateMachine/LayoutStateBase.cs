using Contracts;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.State_Machine;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Call.Manager.Call_Repository;

namespace Call.Manager.LayoutStateMachine
{
    /// <summary>
    /// Default handling for layout states: call-flow events are reported as unhandled transitions
    /// unless a state overrides them, while secondary, waiting and handled call events update the
    /// screen regions and return null.
    /// </summary>
    internal abstract class LayoutStateBase : ILayoutState
    {
        protected ILogger Logger { get; }
        protected ILayoutStateParameters StateParams { get; }

        private string StateName => GetType().Name;
     

        protected LayoutStateBase(ILogger logger, ILayoutStateParameters stateParams)
        {
            Logger = logger;
            StateParams = stateParams;
        }

        public virtual ILayoutState OnTimer(ITimerContext context)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnTimer));
        }

        public virtual ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnPrimaryCall));
        }

        public virtual ILayoutState OnPrimaryCallRemoved(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnPrimaryCallRemoved));
        }

        public virtual ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnRelatedCall));
        }

        public virtual ILayoutState OnRelatedCallActive(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnRelatedCallActive));
        }

        public virtual ILayoutState OnRelatedCallRemoved(ISkypeCall skypeCall)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnRelatedCallRemoved));
        }

        public virtual ILayoutState OnDetailedContactSelected(IDetailedContact skypeContact, IMenuBuilder menuBuilder)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnDetailedContactSelected));
        }

        public virtual ILayoutState OnDetailedContactChanged(IDetailedContact skypeContact)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnDetailedContactChanged));
        }

        public virtual ILayoutState OnDetailedContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnDetailedContactEndpointSelected));
        }

        /// <summary>
        /// Returning null here, as in the region handlers, means no new state is produced.
        /// </summary>
        public virtual ILayoutState OnRemoveDetailedContact(  IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, string.Empty, nameof(OnRemoveDetailedContact));
            return null;
        }

        public virtual ILayoutState OnSecondaryConnectingCall(ISkypeCall skypeCall)
        {
            // Both the select and the main action of a connecting call map to ringback.
            StateParams.ActiveRegionEventBroker.RaiseSecondaryCallAdded(skypeCall,  SecondaryCallType.Ringback,
                () => StateParams.CallManager.ActionRingbackSelected(skypeCall.CallReference),
                () => StateParams.CallManager.ActionRingbackSelected(skypeCall.CallReference), string.Empty);
            return null;
        }

        public virtual ILayoutState OnSecondaryConnectingCallRemoved(ISkypeCall skypeCall)
        {
            StateParams.ActiveRegionEventBroker.RaiseSecondaryCallRemoved(skypeCall);
            return null;
        }

        public virtual ILayoutState OnSecondaryNotifiedCall(ISkypeCall skypeCall)
        {
            StateParams.WaitingRegionEventBroker.RaiseWaitingCallAdded(skypeCall,
                () => StateParams.CallManager.ActionOfferingSelected(skypeCall.CallReference), () => StateParams.CallManager.ActionAnswerCall(skypeCall.CallReference));
            return null;
        }

        public virtual ILayoutState OnSecondaryNotifiedCallRemoved(ISkypeCall skypeCall)
        {
            StateParams.WaitingRegionEventBroker.RaiseWaitingCallRemoved(skypeCall);
            return null;
        }

        public virtual ILayoutState OnSecondaryHeldCall(ISkypeCall skypeCall, SecondaryCallType type)
        {
            StateParams.ActiveRegionEventBroker.RaiseSecondaryCallAdded(skypeCall,  type,
                () => StateParams.CallManager.ActionHeldSelected(skypeCall.CallReference),
                () => StateParams.CallManager.ActionUnHoldCall(skypeCall.CallReference), 
                  string.Empty);
            return null;
        }
        
        public virtual ILayoutState OnSecondaryHeldCallDueToFailedTransfer(ISkypeCall skypeCall)
        {
            StateParams.ActiveRegionEventBroker.RaiseSecondaryCallAdded(skypeCall, SecondaryCallType.FailedTransfer,
                () => StateParams.CallManager.ActionHeldSelected(skypeCall.CallReference),
                () => StateParams.CallManager.ActionUnHoldCall(skypeCall.CallReference),
            string.Empty);
            return null;
        }

        public virtual ILayoutState OnSecondaryHeldCallRemoved(ISkypeCall skypeCall)
        {
            StateParams.ActiveRegionEventBroker.RaiseSecondaryCallRemoved(skypeCall);
            return null;
        }

        public virtual ILayoutState OnHandledCallRemoved(ISkypeCall skypeCall)
        {
            StateParams.HandledRegionEventBroker.RaiseHandledCallRemoved(skypeCall);
            return null;
        }

        public virtual ILayoutState OnHandledCallTransferring(ISkypeCall skypeCall, ISkypeContact contact)
        {
            // The transferring entry has no second action, so its secondary button does nothing.
            HandledCallType type = HandledCallType.Transferring;
            StateParams.LayoutStateMachine.LogStateEvent(this, $"<{skypeCall}> --> CallType:<{@type}> Contact:<{contact}>");

            StateParams.HandledRegionEventBroker.RaiseHandledCallAdded(skypeCall, new UIHandledCallContact(skypeCall, contact, type, string.Empty), type,                  
                () => StateParams.CallManager.ActionRingbackSelected(skypeCall.CallReference),
                () => { });
            return null;
        }

        public virtual ILayoutState OnHandledCallParked(ISkypeCall skypeCall)
        {
            ISkypeContact toContact = skypeCall.GetCallData(CallDataContactType.ParkForContact);
            string parkedOrbit = skypeCall.GetCallData(CallDataStringType.ParkFriendlyOrbit);
            string retrieveFromUri = skypeCall.GetCallData(CallDataStringType.ParkSafeRetrieveUri);

            // No parked-for contact means a plain park in an orbit; with a contact the call is
            // parked for that contact.
            HandledCallType callType = toContact == null ? HandledCallType.Parked : HandledCallType.ParkedFor;

            StateParams.LayoutStateMachine.LogStateEvent(this, $"<{skypeCall}> --> CallType:<{@callType}> ParkFor:<{toContact}> ParkOrbit:<{parkedOrbit}> UriToRetrieveCall:<{retrieveFromUri}>");

            StateParams.HandledRegionEventBroker.RaiseHandledCallAdded(skypeCall, new UIHandledCallContact(skypeCall, toContact, callType, parkedOrbit), callType,                  
                () => StateParams.CallManager.ActionParkedSelected(skypeCall.CallReference),
                () => StateParams.CallManager.ActionUnPark(skypeCall.CallReference));
            return null;
        }

        public bool DoesStateEqual(object state)
        {
            // Reference equality, so two states of the same type with the same data count as
            // different.
            return (this == state);          
        }


        public  virtual ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            return StateParams.UnHandled.UnHandledStateTransition<ILayoutState>(StateName, nameof(OnCallParticipantContactChanged));
        }
    }
}
