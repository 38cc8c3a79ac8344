/*
 * Turns handled-call notifications into Rx observables. RaiseHandledCallAdded and
 * RaiseHandledCallRemoved trace the call and fire an Internal event, and the two observable
 * properties wrap those events with Observable.FromEventPattern. A handler is attached per
 * subscription and removed on dispose. Both streams copy the delivered args into a new args object
 * before emitting.
 */
using System;
using System.Reactive.Linq;
using Contracts;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Utilities;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.EventBroker
{
    class HandledRegionEventBroker : IHandledRegionEventBroker, IHandledRegionEventBrokerInternal
    {
        private readonly ILogger m_logger;

        public HandledRegionEventBroker(ILogger logger)
        {
            m_logger = logger;
        }

        #region IHandledRegionEventBroker implementation
        public IObservable<HandledCallAddedEventArgs> HandledCallAdded
        {
            get
            {
                // The copy lists all five fields: call, destination contact, call type, call
                // action and default action. Any value on HandledCallAddedEventArgs that is not
                // passed to this constructor will not reach observers.
                return Observable.FromEventPattern<HandledCallAddedEventArgs>(
                    h => HandledCallAddedInternal +=
                       h, h => HandledCallAddedInternal -= h).Select(x => new HandledCallAddedEventArgs(x.EventArgs.UICall, x.EventArgs.DestinationContact, x.EventArgs.CallType, x.EventArgs.CallAction, x.EventArgs.DefaultAction));
            }
        }
        #endregion // IHandledRegionEventBroker

        #region IHandledRegionEventBrokerInternal implementation
        public event EventHandler<HandledCallAddedEventArgs> HandledCallAddedInternal;

        /// <summary>
        /// callAction and defaultAction are only stored in the args for observers to use; raising
        /// never invokes them.
        /// </summary>
        public void RaiseHandledCallAdded(IUICall handledCall, IUIContact destinationContact, HandledCallType callType, Action callAction, Action defaultAction)
        {
            // string.Format renders a null handledCall as empty text, so the trace line does not
            // throw on null.
            m_logger.Trace(string.Format("RaiseHandledCallAdded - CallType:<{0}> HandledCall:<{1}>",callType, handledCall));
            HandledCallAddedInternal.Raise(this, new HandledCallAddedEventArgs(handledCall, destinationContact, callType, callAction, defaultAction));
        }
        #endregion // IHandledRegionEventBrokerInternal

        #region IHandledRegionEventBroker implementation
        public IObservable<HandledCallRemovedEventArgs> HandledCallRemoved
        {
            get
            {
                // Only UICall is copied into the emitted HandledCallRemovedEventArgs.
                return Observable.FromEventPattern<HandledCallRemovedEventArgs>(
                    h => HandledCallRemovedInternal +=
                       h, h => HandledCallRemovedInternal -= h).Select(x => new HandledCallRemovedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion // IHandledRegionEventBroker

        #region IHandledRegionEventBrokerInternal implementation
        public event EventHandler<HandledCallRemovedEventArgs> HandledCallRemovedInternal;

        public void RaiseHandledCallRemoved(IUICall handledCall)
        {
            m_logger.Trace(string.Format("RaiseHandledCallRemoved - <{0}>", handledCall));
            HandledCallRemovedInternal.Raise(this, new HandledCallRemovedEventArgs(handledCall));
        }
        #endregion // IHandledRegionEventBrokerInternal
    }
}
