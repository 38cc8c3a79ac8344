/*
 * Publishes changes to the active call region (the primary call being changed or cleared, the
 * related call being changed or cleared, secondary calls being added or removed, the region menu
 * changing and the active content changing) through paired members. Producers call a Raise method,
 * which writes a trace line and fires a public internal event. Consumers subscribe to the matching
 * IObservable property, which adapts that same event into a stream. The only shared state is the
 * event delegates, so an observer sees only raises that happen while its subscription is alive;
 * nothing is buffered or replayed.
 */
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Menus;
using Contracts;
using Localisation;
using System;
using System.Linq;
using System.Reactive.Linq;
using Utilities;

namespace Call.Manager.EventBroker
{
    /// <summary>
    /// Each notification has an internal event, a Raise method that fires it, and an observable
    /// property that wraps the event.
    /// </summary>
    internal class ActiveRegionEventBroker : IActiveRegionEventBroker, IActiveRegionEventBrokerInternal
    {
        /// <summary>
        /// Used only to write a trace line before each event is raised.
        /// </summary>
        private readonly ILogger m_logger;

        public ActiveRegionEventBroker(ILogger logger)
        {
            m_logger = logger;
        }

        #region IActiveRegionEventBroker

        /// <summary>
        /// Each read of this property builds a new observable, and nothing is attached to the event
        /// until that observable is subscribed.
        /// </summary>
        public IObservable<PrimaryCallClearedEventArgs> PrimaryCallCleared
        {
            get
            {
                // Subscribing adds a handler to PrimaryCallClearedInternal and disposing the
                // subscription removes it. The Select wraps the call in a fresh
                // PrimaryCallClearedEventArgs, so observers do not receive the instance that was
                // raised.
                return Observable.FromEventPattern<PrimaryCallClearedEventArgs>(
                    h => PrimaryCallClearedInternal += h,
                    h => PrimaryCallClearedInternal -= h)
                    .Select(x => new PrimaryCallClearedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        /// <summary>
        /// Backing event shared by RaisePrimaryCallCleared and every live subscription to
        /// PrimaryCallCleared.
        /// </summary>
        public event EventHandler<PrimaryCallClearedEventArgs> PrimaryCallClearedInternal;

        /// <summary>
        /// Writes the trace line first and then raises the event, so the log line comes before any
        /// handler runs. The call is formatted with its ToString.
        /// </summary>
        public void RaisePrimaryCallCleared(IUICall primaryCall)
        {
            m_logger.Trace(string.Format("RaisePrimaryCallCleared - <{0}>", primaryCall));
            PrimaryCallClearedInternal.Raise(this, 
                new PrimaryCallClearedEventArgs(primaryCall));
        }

        #endregion

        #region IActiveRegionEventBroker

        public IObservable<PrimaryCallChangedEventArgs> PrimaryCallChanged
        {
            get
            {
                // Uses the same add/remove wrapping as PrimaryCallCleared: each subscription
                // attaches its own handler, and each event is turned into a new args object that
                // carries only UICall.
                return Observable.FromEventPattern<PrimaryCallChangedEventArgs>(
                    h => PrimaryCallChangedInternal += h,
                    h => PrimaryCallChangedInternal -= h)
                    .Select(x => new PrimaryCallChangedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<PrimaryCallChangedEventArgs> PrimaryCallChangedInternal;

        public void RaisePrimaryCallChanged(IUICall primaryCall)
        {
            m_logger.Trace(string.Format("RaisePrimaryCallChanged - <{0}>", primaryCall));
            PrimaryCallChangedInternal.Raise(this, 
                new PrimaryCallChangedEventArgs(primaryCall));
        }

        #endregion

        #region IActiveRegionEventBroker

        public IObservable<ActiveRegionMenuEventArgs> ActiveRegionMenuChanged
        {
            get
            {
                // Each event is passed on as a new ActiveRegionMenuEventArgs built from the raised
                // Menu.
                return Observable.FromEventPattern<ActiveRegionMenuEventArgs>(
                    h => ActiveRegionMenuChangedInternal += h,
                    h => ActiveRegionMenuChangedInternal -= h)
                    .Select(x => new ActiveRegionMenuEventArgs(x.EventArgs.Menu));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<ActiveRegionMenuEventArgs> ActiveRegionMenuChangedInternal;

        /// <summary>
        /// The trace lists the menu's actions as "ActionId(ActionState)" joined by commas. For two
        /// actions A and B in states s1 and s2, it logs &lt;A(s1),B(s2)&gt;. A null menu throws at
        /// menu.Actions before the event is raised.
        /// </summary>
        public void RaiseActiveRegionMenuChanged(IMenu menu)
        {
            m_logger.Trace(string.Format("RaiseActiveRegionMenuChanged - <{0}>",
                string.Join(",",menu.Actions.Select(a=>string.Format("{0}({1})",a.ActionId, a.ActionState)))));
            ActiveRegionMenuChangedInternal.Raise(this, 
                new ActiveRegionMenuEventArgs(menu));
        }

        #endregion

        #region IActiveRegionEventBroker

        public IObservable<ActiveCallEventArgs> ActiveRegionActiveCallChanged
        {
            get
            {
                // The new ActiveCallEventArgs copies all three values: active content, related
                // content and alert level.
                return Observable.FromEventPattern<ActiveCallEventArgs>(
                    h => ActiveRegionActiveCallChangedInternal += h,
                    h => ActiveRegionActiveCallChangedInternal -= h)
                    .Select(x => new ActiveCallEventArgs(x.EventArgs.ActiveContent, x.EventArgs.RelatedContent,
                        x.EventArgs.AlertLevel));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<ActiveCallEventArgs> ActiveRegionActiveCallChangedInternal;

        /// <summary>
        /// This is the only Raise method that takes several values. All three go into the trace
        /// line and into the event args.
        /// </summary>
        public void RaiseActiveRegionActiveContentChanged(ActiveContent activeContent, RelatedContent relatedContent,
            AlertLevel alertLevel)
        {
            // The trace text reads RaiseActiveRegionActiveCallChanged rather than this method's
            // name, so search the logs for that string.
            m_logger.Trace(string.Format("RaiseActiveRegionActiveCallChanged - <{0}>,<{1}>,<{2}>", activeContent,
                relatedContent, alertLevel));
            ActiveRegionActiveCallChangedInternal.Raise(this,
                new ActiveCallEventArgs(activeContent, relatedContent, alertLevel));
        }

        #endregion



        #region IActiveRegionEventBroker

        public IObservable<RelatedCallChangedEventArgs> RelatedCallChanged
        {
            get
            {
                // Each RelatedCallChangedInternal event is turned into a new args object that
                // carries only UICall.
                return Observable.FromEventPattern<RelatedCallChangedEventArgs>(
                    h => RelatedCallChangedInternal += h,
                    h => RelatedCallChangedInternal -= h)
                    .Select(x => new RelatedCallChangedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<RelatedCallChangedEventArgs> RelatedCallChangedInternal;

        public void RaiseRelatedCallChanged(IUICall relatedCall)
        {
            m_logger.Trace(string.Format("RaiseRelatedCallChanged - <{0}>", relatedCall));
            RelatedCallChangedInternal.Raise(this, 
                new RelatedCallChangedEventArgs(relatedCall));
        }

        #endregion

        #region IActiveRegionEventBroker

        public IObservable<RelatedCallClearedEventArgs> RelatedCallCleared
        {
            get
            {
                // Each RelatedCallClearedInternal event is turned into a new args object that
                // carries only UICall.
                return Observable.FromEventPattern<RelatedCallClearedEventArgs>(
                    h => RelatedCallClearedInternal += h,
                    h => RelatedCallClearedInternal -= h)
                    .Select(x => new RelatedCallClearedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<RelatedCallClearedEventArgs> RelatedCallClearedInternal;

        public void RaiseRelatedCallCleared(IUICall relatedCall)
        {
            m_logger.Trace(string.Format("RaiseRelatedCallCleared - <{0}>", relatedCall));
            RelatedCallClearedInternal.Raise(this, 
                new RelatedCallClearedEventArgs(relatedCall));
        }

        #endregion


        #region IActiveRegionEventBroker

        public IObservable<SecondaryCallAddedEventArgs> SecondaryCallAdded
        {
            get
            {
                // The new args copies the call, its type and both action delegates, so observers
                // can invoke CallAction or DefaultAction themselves.
                return Observable.FromEventPattern<SecondaryCallAddedEventArgs>(
                    h => SecondaryCallAddedInternal += h,
                    h => SecondaryCallAddedInternal -= h)
                    .Select(x => new SecondaryCallAddedEventArgs(x.EventArgs.UICall, x.EventArgs.Type,
                        x.EventArgs.CallAction, x.EventArgs.DefaultAction));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<SecondaryCallAddedEventArgs> SecondaryCallAddedInternal;

        /// <summary>
        /// Only the call and its type go into the trace line; the two delegates are passed through
        /// in the args.
        /// </summary>
        public void RaiseSecondaryCallAdded(IUICall secondaryCall, SecondaryCallType type, Action callAction,
            Action defaultAction, string recalledFrom = "")
        {
            m_logger.Trace(string.Format("RaiseSecondaryCallAdded - <{0}>,<{1}>", secondaryCall, type));
            SecondaryCallAddedInternal.Raise(this,
                new SecondaryCallAddedEventArgs(secondaryCall, type, callAction, defaultAction));
        }

        #endregion

        #region IActiveRegionEventBroker

        public IObservable<SecondaryCallRemovedEventArgs> SecondaryCallRemoved
        {
            get
            {
                // Each SecondaryCallRemovedInternal event is turned into a new args object that
                // carries only UICall.
                return Observable.FromEventPattern<SecondaryCallRemovedEventArgs>(
                    h => SecondaryCallRemovedInternal += h,
                    h => SecondaryCallRemovedInternal -= h)
                    .Select(x => new SecondaryCallRemovedEventArgs(x.EventArgs.UICall));
            }
        }
        #endregion

        #region IActiveRegionEventBrokerInternal

        public event EventHandler<SecondaryCallRemovedEventArgs> SecondaryCallRemovedInternal;

        public void RaiseSecondaryCallRemoved(IUICall secondaryCall)
        {
            m_logger.Trace(string.Format("RaiseSecondaryCallRemoved - <{0}>", secondaryCall));
            SecondaryCallRemovedInternal.Raise(this, 
                new SecondaryCallRemovedEventArgs(secondaryCall));
        }

        #endregion
    }
}
