/*
 * Declares the observables for calls added to and removed from the handled region.
 */
using System;

namespace Contracts.EventBroker
{
    public interface IHandledRegionEventBroker
    {
        IObservable<HandledCallAddedEventArgs> HandledCallAdded { get; }
        IObservable<HandledCallRemovedEventArgs> HandledCallRemoved { get; }

    }
}
