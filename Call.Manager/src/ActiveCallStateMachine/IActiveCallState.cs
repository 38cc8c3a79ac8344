/*
 * Defines what every active-call state must answer: call events (On...), user actions (Action...)
 * and search events each return an IActiveCallState. The implementation shown returns either a
 * factory-built successor or null.
 */
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
    using Call_Repository;

    using State_Machine;

    /// <summary>
    /// Kinds of handling a state may be asked about through CanHandle; the supervised transfer
    /// state shown ignores the value.
    /// </summary>
    internal enum HandleTypes
    {
        All,

        Notified,

        Connecting,

        Hold
    }

    internal interface IActiveCallState : IState<IActiveCallState>
    {
        IActiveCallState OnDisconnected(ISkypeCall skypeCall);

        IActiveCallState OnConnecting(ISkypeCall skypeCall);

        IActiveCallState OnNotified(ISkypeCall skypeCall);

        IActiveCallState OnConnected(ISkypeCall skypeCall);

        IActiveCallState OnHold(ISkypeCall skypeCall);

        IActiveCallState OnTransferring(ISkypeCall call);

        bool IsActiveCall(ISkypeCall call);

        /// <summary>
        /// Tells whether this state takes the given call for a kind of handling; the supervised
        /// transfer state decides only by whether the call differs from its primary.
        /// </summary>
        bool CanHandle(ISkypeCall call, HandleTypes type);

        IActiveCallState ActionHeldSelected(CallRef callReference);

        IActiveCallState ActionUnHoldCall(CallRef callReference);

        IActiveCallState ActionParkedSelected(CallRef callReference);
        
        IActiveCallState ActionUnPark(CallRef callReference);
        
        IActiveCallState ActionOfferingSelected(CallRef callReference);
        
        IActiveCallState ActionRingbackSelected(CallRef callReference);
        
        IActiveCallState ActionAnswerCall(CallRef callReference);
        
        IActiveCallState ActionSupervisedTransfer(CallRef callReference, string address);

        IActiveCallState ActionCompleteTransfer(CallRef callReference);
        
        IActiveCallState ActionSwapHeld(CallRef callReference);

        IActiveCallState ActionDestinationCancel(CallRef callReference);

        IActiveCallState ActionBackgroundClick();
        
        IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact);
        
        IActiveCallState OnSelectedSearchContactChanged(IDetailedContact skypeContact);
        
        IActiveCallState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address);
        
        IActiveCallState OnSearchCancelled(int queryId);

        /// <summary>
        /// Reported true by the supervised transfer state shown.
        /// </summary>
        bool IsInSupervisedTransfer { get; }
    }
}
