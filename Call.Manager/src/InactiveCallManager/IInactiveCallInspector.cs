/*
 * Lookups over calls that are not active. Each method returns one ISkypeCall: either the next
 * offering or held call other than the one passed in, or the call matching a CallRef in a single
 * state.
 */
using Call.Manager.Call_Repository;
using Contracts;

namespace Call.Manager.InactiveCallManager
{
    internal interface IInactiveCallInspector
    {
        ISkypeCall NextOffering(ISkypeCall excludeCall);
        ISkypeCall NextHeld(ISkypeCall excludeCall);
        ISkypeCall FindOfferingCall(CallRef callReference);
        ISkypeCall FindHeldCall(CallRef callReference);
        ISkypeCall FindRingbackCall(CallRef callReference);
        ISkypeCall FindParkedCall(CallRef callReference);
    }
}
