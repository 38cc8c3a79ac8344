/*
 * Exposes waiting-call added, removed and changed notifications as Rx observables. Each Raise
 * method traces the call through the logger and then fires its Internal event. The matching
 * property wraps that event with Observable.FromEventPattern, so a handler is attached per
 * subscription and removed when the subscription is disposed, and only raises made while
 * subscribed reach an observer. Every stream rebuilds its args object before emitting.
 */
using System;
using System.Reactive.Linq;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Utilities;

namespace Call.Manager.EventBroker
{
    class WaitingRegionEventBroker : IWaitingRegionEventBroker, IWaitingRegionEventBrokerInternal
    {
        private readonly ILogger m_logger;

        public WaitingRegionEventBroker(ILogger logger)
        {
            m_logger = logger;
        }

        #region IWaitingRegionEventBroker implementation
        public IObservable<WaitingCallAddedEventArgs> WaitingCallAdded
        {
            get
            {
                // UICall, CallAction and DefaultAction are copied into a fresh
                // WaitingCallAddedEventArgs. Unlike the handled-call version, there is no
                // destination contact or call type to carry.
                return Observable.FromEventPattern<WaitingCallAddedEventArgs>(
                    h => WaitingCallAddedInternal +=
                       h, h => WaitingCallAddedInternal -= h).Select(x => new WaitingCallAddedEventArgs(x.EventArgs.UICall, x.EventArgs.CallAction, x.EventArgs.DefaultAction));
            }
        }
        #endregion // IWaitingRegionEventBroker

        #region IWaitingRegionEventBrokerInternal implementation
        public event EventHandler<WaitingCallAddedEventArgs> WaitingCallAddedInternal;

        /// <summary>
        /// The two Action delegates are only carried in the args for observers to run; raising does
        /// not call them.
        /// </summary>
        public void RaiseWaitingCallAdded(IUICall waitingCall, Action callAction, Action defaultAction)
        {
            m_logger.Trace(string.Format("RaiseWaitingCallAdded - <{0}>", waitingCall));
            WaitingCallAddedInternal.Raise(this, new WaitingCallAddedEventArgs(waitingCall, callAction, defaultAction));
        }
        #endregion // IWaitingRegionEventBrokerInternal

        #region IWaitingRegionEventBroker implementation
        public IObservable<WaitingCallRemovedEventArgs> WaitingCallRemoved
        {
            get
            {
                // The args are rebuilt from UICall alone.
                return Observable.FromEventPattern<WaitingCallRemovedEventArgs>(
                    h => WaitingCallRemovedInternal +=
                       h, h => WaitingCallRemovedInternal -= h).Select(x => new WaitingCallRemovedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion // IWaitingRegionEventBroker

        #region IWaitingRegionEventBrokerInternal implementation
        public event EventHandler<WaitingCallRemovedEventArgs> WaitingCallRemovedInternal;

        public void RaiseWaitingCallRemoved(IUICall waitingCall)
        {
            m_logger.Trace(string.Format("RaiseWaitingCallRemoved - <{0}>", waitingCall));
            WaitingCallRemovedInternal.Raise(this, new WaitingCallRemovedEventArgs(waitingCall));
        }
        #endregion // IWaitingRegionEventBrokerInternal

        #region IWaitingRegionEventBroker implementation
        public IObservable<WaitingCallChangedEventArgs> WaitingCallChanged
        {
            get
            {
                // Observers receive only the IUICall that was passed to RaiseWaitingCallChanged,
                // wrapped in a new args object. The stream says which call changed, not what
                // changed about it.
                return Observable.FromEventPattern<WaitingCallChangedEventArgs>(
                    h => WaitingCallChangedInternal +=
                       h, h => WaitingCallChangedInternal -= h).Select(x => new WaitingCallChangedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion // IWaitingRegionEventBroker

        #region IWaitingRegionEventBrokerInternal implementation
        public event EventHandler<WaitingCallChangedEventArgs> WaitingCallChangedInternal;

        public void RaiseWaitingCallChanged(IUICall waitingCall)
        {
            // string.Format renders a null waitingCall as empty text, so tracing does not throw
            // before the event is raised.
            m_logger.Trace(string.Format("RaiseWaitingCallChanged - <{0}>", waitingCall));
            WaitingCallChangedInternal.Raise(this, new WaitingCallChangedEventArgs(waitingCall));
        }
        #endregion // IWaitingRegionEventBrokerInternal
    }
}
