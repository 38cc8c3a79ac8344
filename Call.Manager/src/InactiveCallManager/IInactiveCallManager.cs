/*
 * Event sink for state changes of inactive calls, with one method per transition, each taking the
 * affected ISkypeCall. The connecting and hold events also carry a visible flag, and the transfer
 * events carry the destination contact or the pair of calls involved.
 */
using Call.Manager.Call_Repository;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.InactiveCallManager
{
    internal interface IInactiveCallManager
    {
        void OnDisconnected(ISkypeCall call);
        void OnConnecting(ISkypeCall call, bool visible);
        void OnNotified(ISkypeCall call);
        void OnConnected(ISkypeCall call);
        void OnHold(ISkypeCall call, bool visible);
        void OnTransferring(ISkypeCall call, ISkypeContact transferDestination);
        /// <summary>
        /// Takes both calls of a supervised transfer, while OnSupervisedTransferStopped takes just
        /// one call.
        /// </summary>
        void OnSupervisedTransferStarted(ISkypeCall primaryCall, ISkypeCall consultativeCall);
        void OnSupervisedTransferStopped(ISkypeCall call);
        void OnParkOrbit(ISkypeCall call);
        void OffParkOrbit(ISkypeCall call);
    }
}
