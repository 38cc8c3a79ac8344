/*
 * Creates each concrete active-call state from the context it needs, so states move on by calling
 * StateParams.StateFactory rather than constructing successors themselves. The context type
 * records what a state knows: a single call, a call plus a held call, a contact, several connected
 * calls, or transfer data.
 */
using Contracts;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
    using ActiveCallStates;

    using Contexts;

    internal interface IActiveCallStateFactory
    {
        IActiveCallState CreateActiveCallNoActiveCalls();

        IActiveCallState CreateActiveCallOffering(ActiveCallSingleContext context);

        IActiveCallState CreateActiveCallConnected(ActiveCallSingleContext context);

        IActiveCallState CreateActiveCallHeld(ActiveCallSingleContext context);

        IActiveCallState CreateActiveCallParked(ActiveCallSingleContext context);

        IActiveCallState CreateActiveCallParkedFor(ActiveCallWithContactContext context);

        IActiveCallState CreateActiveCallConnectedWithHeld(ActiveCallWithHeldContext context);

        IActiveCallState CreateActiveCallConnectedWithContact(ActiveCallWithContactContext context);

        IActiveCallState CreateActiveCallNoActiveCallsWithContact(ActiveCallContactContext context);

        IActiveCallState CreateActiveCallRingback(ActiveCallSingleContext context);

        /// <summary>
        /// The two states built from the initial transfer context have a primary call and a
        /// destination but no consultative call. The wait-for-ringback state moves to
        /// CreateActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative by building a full
        /// transfer context once a call is connecting.
        /// </summary>
        IActiveCallState CreateActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative(ActiveCallWithSupervisedTransferInitialContext context);

        IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative(ActiveCallWithSupervisedTransferInitialContext context);

        /// <summary>
        /// These four take the full transfer context, which pairs the primary with the consultative
        /// call and the destination.
        /// </summary>
        IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative(ActiveCallWithSupervisedTransferContext context);

        IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative(ActiveCallWithSupervisedTransferContext context);

        IActiveCallState CreateActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative(ActiveCallWithSupervisedTransferContext context);

        IActiveCallState CreateActiveCallSupervisedTransferOnSwapHeld(ActiveCallWithSupervisedTransferContext context);

        IActiveCallState CreateActiveCallMultipleConnected(ActiveCallWithMultipleConnectedContext context);

        IActiveCallState CreateActiveCallOfferingWithContact(ActiveCallWithContactContext context);
    }
}
