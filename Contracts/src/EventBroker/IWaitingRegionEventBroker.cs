/*
 * Declares the observables for calls added to, removed from or changed in the waiting region.
 */
using System;

namespace Contracts.EventBroker
{
    public interface IWaitingRegionEventBroker
    {
        IObservable<WaitingCallAddedEventArgs> WaitingCallAdded { get; }
        IObservable<WaitingCallRemovedEventArgs> WaitingCallRemoved { get; }
        IObservable<WaitingCallChangedEventArgs> WaitingCallChanged { get; }
    }
}
