using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Contracts.Menus;

namespace Contracts.EventBroker
{
    /// <summary>
    /// Raise side of the active region. Each RaiseX method pairs with the XInternal event declared
    /// just above it, which feeds the matching observable of IActiveRegionEventBroker.
    /// </summary>
    public interface IActiveRegionEventBrokerInternal
    {
        event EventHandler<PrimaryCallClearedEventArgs> PrimaryCallClearedInternal;
        void RaisePrimaryCallCleared(IUICall primaryCall);

        event EventHandler<PrimaryCallChangedEventArgs> PrimaryCallChangedInternal;
        void RaisePrimaryCallChanged(IUICall primaryCall);

        event EventHandler<ActiveRegionMenuEventArgs> ActiveRegionMenuChangedInternal;
        void RaiseActiveRegionMenuChanged(IMenu menu);

        event EventHandler<ActiveCallEventArgs> ActiveRegionActiveCallChangedInternal;
        void RaiseActiveRegionActiveContentChanged(ActiveContent activeContent, RelatedContent relatedContent,
            AlertLevel alertLevel);

        event EventHandler<RelatedCallChangedEventArgs> RelatedCallChangedInternal;
        void RaiseRelatedCallChanged(IUICall relatedCall);

        event EventHandler<RelatedCallClearedEventArgs> RelatedCallClearedInternal;
        void RaiseRelatedCallCleared(IUICall relatedCall);

        event EventHandler<SecondaryCallAddedEventArgs> SecondaryCallAddedInternal;
        /// <summary>
        /// recalledFrom names where a recalled call came back from; it may be left out.
        /// </summary>
        void RaiseSecondaryCallAdded(IUICall secondaryCall, SecondaryCallType type, Action callAction,
            Action defaultAction, string recalledFrom = "");

        event EventHandler<SecondaryCallRemovedEventArgs> SecondaryCallRemovedInternal;
        void RaiseSecondaryCallRemoved(IUICall secondaryCall);
    }
}
