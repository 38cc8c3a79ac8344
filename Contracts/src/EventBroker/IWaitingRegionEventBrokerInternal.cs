/*
 * Declares the events and Raise methods for waiting-region calls that are added, removed or
 * changed.
 */
using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    public interface IWaitingRegionEventBrokerInternal
    {
        event EventHandler<WaitingCallAddedEventArgs> WaitingCallAddedInternal;
        /// <summary>
        /// Only an add takes callbacks. Unlike a handled-region add, it carries no destination
        /// contact or call type.
        /// </summary>
        void RaiseWaitingCallAdded(IUICall waitingCall, Action callAction, Action defaultAction);

        event EventHandler<WaitingCallRemovedEventArgs> WaitingCallRemovedInternal;
        void RaiseWaitingCallRemoved(IUICall waitingCall);

        event EventHandler<WaitingCallChangedEventArgs> WaitingCallChangedInternal;
        void RaiseWaitingCallChanged(IUICall waitingCall);
    }
}
