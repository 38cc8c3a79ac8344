using System;

namespace Contracts.EventBroker
{
    /// <summary>
    /// Read side of the active region: the primary and related call, the secondary calls, the
    /// call actions on offer and what the region shows. Raising happens only through
    /// IActiveRegionEventBrokerInternal.
    /// </summary>
    public interface IActiveRegionEventBroker
    {
        IObservable<PrimaryCallClearedEventArgs> PrimaryCallCleared { get; }
        IObservable<PrimaryCallChangedEventArgs> PrimaryCallChanged { get; }
        IObservable<ActiveRegionMenuEventArgs> ActiveRegionMenuChanged { get; }
        IObservable<ActiveCallEventArgs> ActiveRegionActiveCallChanged { get; }
        IObservable<RelatedCallChangedEventArgs> RelatedCallChanged { get; }
        IObservable<RelatedCallClearedEventArgs> RelatedCallCleared { get; }
        IObservable<SecondaryCallAddedEventArgs> SecondaryCallAdded { get; }
        IObservable<SecondaryCallRemovedEventArgs> SecondaryCallRemoved { get; }
    }
}
