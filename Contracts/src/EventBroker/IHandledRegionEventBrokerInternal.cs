/*
 * Declares the events and Raise methods for calls added to or removed from the handled region.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    public interface IHandledRegionEventBrokerInternal
    {
        event EventHandler<HandledCallAddedEventArgs> HandledCallAddedInternal;
        /// <summary>
        /// An add needs the call, a destination contact, a HandledCallType and two callbacks, while
        /// a removal needs only the call.
        /// </summary>
        void RaiseHandledCallAdded(IUICall handledCall, IUIContact destinationContact, HandledCallType callType,
            Action callAction, Action defaultAction);

        event EventHandler<HandledCallRemovedEventArgs> HandledCallRemovedInternal;
        void RaiseHandledCallRemoved(IUICall handledCall);
    }
}
