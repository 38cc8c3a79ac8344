/*
 * Central in-process event hub: each notification has a Raise method that writes a trace and fires
 * a plain .NET event, plus a matching property that exposes that event as a Reactive Extensions
 * observable. Producers call the Raise methods, and consumers subscribe to the observables. The
 * self-changed and authorization observables are built once, cached in fields, and replay their
 * last value once connected. Every other observable is rebuilt on each property read and sees only
 * events raised while it is subscribed. RaiseApplicationFocus is the only Raise method that can
 * drop a notification, depending on the notification preference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Menus;
using Contracts.Preference;
using Utilities;

namespace Call.Manager.EventBroker
{
    internal class ApplicationEventBroker : IApplicationEventBrokerInternal, IApplicationEventBroker
    {
        #region private declarations

        private readonly ILogger m_logger;
        
        /// <summary>
        /// Built lazily on the first read of SelfChanged and reused after that, so every caller
        /// shares one replay buffer.
        /// </summary>
        private System.Reactive.Subjects.IConnectableObservable<SelfChangedArgs> m_selfChangedObservable;
        /// <summary>
        /// Taken from the preference manager at construction; its pop behaviour is read again on
        /// every RaiseApplicationFocus call.
        /// </summary>
        private INotificationPreferences m_notificationPreferences;

        /// <summary>
        /// Built and shared lazily in the same way as the self-changed observable, but for
        /// authorization requests.
        /// </summary>
        private System.Reactive.Subjects.IConnectableObservable<AuthorizationArgs> m_verifyAuthorizationObservable;

        #endregion
        #region ctor

        /// <summary>
        /// Only the NotificationPreferences object is kept from the preference manager; the manager
        /// itself is not stored.
        /// </summary>
        public ApplicationEventBroker(IPreferenceManager preferenceManager, ILogger logger)
        {
            m_logger = logger;
            m_notificationPreferences = preferenceManager.NotificationPreferences;
        }

        #endregion
        #region SelfChanged - Internal

        #region implementation of IApplicationEventBrokerInternal

        /// <summary>
        /// Raised by RaiseSelfChanged; SelfChanged attaches to this event through FromEventPattern.
        /// </summary>
        public event System.EventHandler<SelfChangedArgs> SelfChangedInternal;

        #endregion

        #region implementation of RaiseSelfChanged

        public void RaiseSelfChanged(IUIContact self)
        {
            m_logger.Trace("RaiseSelfChanged - " + self);
            SelfChangedInternal.Raise(this, new SelfChangedArgs(self));
        }

        #endregion

        #region implementation of IApplicationEventBroker

        public System.Reactive.Subjects.IConnectableObservable<SelfChangedArgs> SelfChanged
        {
            get
            {
                // Replay(1) returns a connectable observable. No handler is attached to
                // SelfChangedInternal until Connect is called, so changes raised before that are
                // lost. After Connect, each new subscriber first receives the latest
                // SelfChangedArgs. For example, if the self contact changes twice after
                // connecting, a subscriber that arrives later receives only the second change.
                if (m_selfChangedObservable == null)
                {
                    m_selfChangedObservable =
                        Observable.FromEventPattern<SelfChangedArgs>(
                            h => SelfChangedInternal += h,
                            h => SelfChangedInternal -= h)
                            .Select(x => x.EventArgs)
                            .Replay(1);
                }

                return m_selfChangedObservable;
            }
        }

        #endregion 
        #endregion
        #region VerifyAuthorization - Internal

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<AuthorizationArgs> VerifyAuthorizationInternal;

        #endregion

        #region implementation of RaiseVerifyAuthorization

        /// <summary>
        /// The broker never calls either callback itself; they travel in AuthorizationArgs together
        /// with the user, for subscribers to use.
        /// </summary>
        public void RaiseVerifyAuthorization(IUIContact loggedinUser, System.Action<AuthorizationState> actionAuthorized, System.Action actionAuthorizationFailed)
        {
            m_logger.Trace("RaiseVerifyAuthorization - " + loggedinUser);
            VerifyAuthorizationInternal.Raise(this, new AuthorizationArgs(loggedinUser, actionAuthorized, actionAuthorizationFailed));
        }

        #endregion

        #region implementation of IApplicationEventBroker

        public System.Reactive.Subjects.IConnectableObservable<AuthorizationArgs> VerifyAuthorization
        {
            get
            {
                // Cached like SelfChanged: because the last request is replayed, a subscriber that
                // arrives after Connect still receives the most recent authorization request and
                // its callbacks.
                if (m_verifyAuthorizationObservable == null)
                {
                    m_verifyAuthorizationObservable = Observable.FromEventPattern<AuthorizationArgs>(
                        h => VerifyAuthorizationInternal += h,
                        h => VerifyAuthorizationInternal -= h)
                            .Select(x => x.EventArgs)
                            .Replay(1);
                }

                return m_verifyAuthorizationObservable;
            }
        }

        #endregion 
        #endregion
        #region RaiseStatisticsChanged - Internal

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<StatisticsChangedArgs> StatisticsChangedInternal;

        #endregion

        #region Implementation of RaiseStatisticsChanged

        public void RaiseStatisticsChanged(CallStatistics callStatistics)
        {
            m_logger.Trace("RaiseStatisticsChanged:" + callStatistics);
            StatisticsChangedInternal.Raise(this, new StatisticsChangedArgs(callStatistics));
        }

        #endregion

        #region implementation of IApplicationEventBroker

        public System.IObservable<StatisticsChangedArgs> StatisticsChanged
        {
            get
            {
                // A new observable on every read: each subscription adds its own handler to
                // StatisticsChangedInternal and removes it on dispose, and statistics raised
                // before subscribing are not delivered.
                return Observable.FromEventPattern<StatisticsChangedArgs>(
                    h => StatisticsChangedInternal += h,
                    h => StatisticsChangedInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }

        #endregion 
        #endregion
        #region RaiseStatisticsDisplayStateChanged - Internal

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<StatisticsDisplayStateChangedArgs> StatisticsDisplayStateChangedInternal;

        #endregion

        #region Implementation of RaiseStatisticsDisplayStateChanged
        
        public void RaiseStatisticsDisplayStateChanged(StatisticsDisplayState statisticsDisplayState)
        {
            m_logger.Trace("RaiseStatisticsDisplayStateChanged:<" + statisticsDisplayState + ">");
            StatisticsDisplayStateChangedInternal.Raise(this, new StatisticsDisplayStateChangedArgs(statisticsDisplayState));
        }

        #endregion

        #region implementation of IApplicationEventBroker

        /// <summary>
        /// Follows the same per-read pattern as StatisticsChanged, so a late subscriber receives
        /// nothing until the next display-state change is raised.
        /// </summary>
        public System.IObservable<StatisticsDisplayStateChangedArgs> StatisticsDisplayStateChanged
        {
            get
            {
                return Observable.FromEventPattern<StatisticsDisplayStateChangedArgs>(
                    h => StatisticsDisplayStateChangedInternal += h,
                    h => StatisticsDisplayStateChangedInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }
        
        #endregion 
        #endregion
        #region RaiseApplicationFocus - Internal

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<System.EventArgs> RequestApplicationFocusInternal;

        #endregion

        #region Implementation of RaiseApplicationFocus

        public void RaiseApplicationFocus()
        {
            // When the attendant pop preference is NoPop, the request is dropped before anything
            // is traced, so RequestApplicationFocus subscribers never see it; any other setting
            // lets it through.
            if (m_notificationPreferences.AttendantPopBehavior == AttendantPopBehavior.NoPop)
            {
                return;
            }
            m_logger.Trace("RaiseApplicationFocus");
            RequestApplicationFocusInternal.Raise(this, new System.EventArgs());
        }

        #endregion

        #region implementation of IApplicationEventBroker

        /// <summary>
        /// Rebuilt on each read; while the preference suppresses focus requests, this sequence
        /// emits nothing.
        /// </summary>
        public System.IObservable<System.EventArgs> RequestApplicationFocus
        {
            get
            {
                return Observable.FromEventPattern<System.EventArgs>(
                    h => RequestApplicationFocusInternal += h,
                    h => RequestApplicationFocusInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }

        #endregion 
        #endregion
        #region RaiseSearchFocus - Internal

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<System.EventArgs> RequestSearchFocusInternal;

        #endregion

        #region Implementation of RaiseSearchFocus
        
        public void RaiseSearchFocus()
        {
            // Unlike RaiseApplicationFocus, a search-focus request is not checked against the pop
            // preference.
            m_logger.Trace("RaiseSearchFocus");
            RequestSearchFocusInternal.Raise(this, new System.EventArgs());
        }

        #endregion

        #region implementation of IApplicationEventBroker

        public System.IObservable<System.EventArgs> RequestSearchFocus
        {
            get
            {
                return Observable.FromEventPattern<System.EventArgs>(
                    h => RequestSearchFocusInternal += h,
                    h => RequestSearchFocusInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }

        #endregion 
        #endregion
        #region ApplicationMenuChanged - Internal

        #region implementation of IApplicationEventBroker

        public System.IObservable<ApplicationMenuEventArgs> ApplicationMenuChanged
        {
            get
            {
                // Subscribers receive a new ApplicationMenuEventArgs that holds the same menu, not
                // the instance that was raised.
                return Observable.FromEventPattern<ApplicationMenuEventArgs>(
                    h => ApplicationMenuChangedInternal += h,
                    h => ApplicationMenuChangedInternal -= h)
                    .Select(x => new ApplicationMenuEventArgs(x.EventArgs.ApplicationMenu));
            }
        }

        #endregion

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<ApplicationMenuEventArgs> ApplicationMenuChangedInternal;

        #endregion

        #region Implementation of RaiseApplicationMenuChanged

        public void RaiseApplicationMenuChanged(IMenu menu)
        {
            m_logger.Trace("RaiseApplicationMenuChanged Menu:<" + menu + ">");
            ApplicationMenuChangedInternal.Raise(this, new ApplicationMenuEventArgs(menu));
        }

        #endregion
        #endregion
        #region RequestChangePresenceInteraction - Internal

        #region implementation of IApplicationEventBroker

        public System.IObservable<PresenceArgs> RequestChangePresenceInteraction
        {
            get
            {
                // Each notification is wrapped again in a new PresenceArgs carrying the same items
                // and the same note callback.
                return
                    Observable.FromEventPattern<PresenceArgs>(
                        h => ChangePresenceInteractionRequestedInternal += h,
                        h => ChangePresenceInteractionRequestedInternal -= h).
                        Select(x => new PresenceArgs(x.EventArgs.PresenceItems, x.EventArgs.ChangePresenceNoteAction));
            }
        }

        #endregion

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<PresenceArgs> ChangePresenceInteractionRequestedInternal;

        #endregion

        #region implementation of RaiseRequestChangePresenceInteraction

        public void RaiseRequestChangePresenceInteraction(IEnumerable<PresenceItem> presenceItems, System.Action<string> changePresenceNoteAction)
        {
            // presenceItems is enumerated here to build the trace, so it must not be null, and a
            // deferred sequence may be enumerated again by any subscriber that reads it.
            m_logger.Trace("RaiseRequestChangePresenceInteraction Items:<" + string.Join(", ", presenceItems.Select(p => p.ItemLabel)) + ">");
            // The change-presence-note callback is passed on untouched; the broker never calls it.
            ChangePresenceInteractionRequestedInternal.Raise(this, new PresenceArgs(presenceItems, changePresenceNoteAction));
        }

        #endregion
        #endregion
        #region RequestScreenPop - Internal

        #region implementation of IApplicationEventBroker

        public System.IObservable<ScreenPopArgs> RequestScreenPop
        {
            get
            {
                // Forwards each ScreenPopArgs exactly as raised, without the copy that the menu
                // and presence observables make.
                return Observable.FromEventPattern<ScreenPopArgs>(
                    h => ScreenPopInternal += h,
                    h => ScreenPopInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }

        #endregion

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<ScreenPopArgs> ScreenPopInternal;

        #endregion

        #region implementation of RaiseScreenPop

        public void RaiseScreenPop(string name, string address)
        {
            // A null name or address appears as empty text in the trace and is passed on unchanged
            // in the new ScreenPopArgs.
            m_logger.Trace("RaiseScreenPop Name:<" + name + "> Address:<" + address + ">");
            ScreenPopInternal.Raise(this, new ScreenPopArgs(name, address));
        }

        #endregion
        #endregion
        #region RaiseClearUI - Internal
        #region implementation of IApplicationEventBroker

        public System.IObservable<System.EventArgs> ClearUI
        {
            get
            {
                // Uses the same per-read, non-replaying pattern as the other plain observables.
                return Observable.FromEventPattern<System.EventArgs>(
                    h => ClearUIInternal += h,
                    h => ClearUIInternal -= h)
                    .Select(x => x.EventArgs);
            }
        }

        #endregion

        #region implementation of IApplicationEventBrokerInternal

        public event System.EventHandler<System.EventArgs> ClearUIInternal;

        #endregion

        #region implementation of RaiseClearUI

        public void RaiseClearUI()
        {
            m_logger.Trace("RaiseClearUI");
            // Fires with a new empty EventArgs, so subscribers get no payload.
            ClearUIInternal.Raise(this, new System.EventArgs());
        }

        #endregion 
        #endregion
    }
}
