/*
 * Declares the application-wide streams that consumers subscribe to, together with the display
 * states for call statistics. Every stream's argument type is the same as that of the matching
 * event in IApplicationEventBrokerInternal, so the two interfaces describe one set of
 * notifications from two sides.
 */
using System;
using System.Reactive.Subjects;

namespace Contracts.EventBroker
{
    /// <summary>
    /// Visibility states for call statistics, passed to RaiseStatisticsDisplayStateChanged; Hidden
    /// is 0 and so the default value.
    /// </summary>
    public enum StatisticsDisplayState
    {
        Hidden,
        Shown,
        Dimmed,
        /// <summary>
        /// The statistics were reset and new figures follow.
        /// </summary>
        New
    }

    public interface IApplicationEventBroker
    {
        /// <summary>
        /// Connectable, like VerifyAuthorization: subscribers receive nothing until Connect is
        /// called, and they then share one underlying subscription.
        /// </summary>
        IConnectableObservable<SelfChangedArgs> SelfChanged { get; }
        IConnectableObservable<AuthorizationArgs> VerifyAuthorization { get; }
        IObservable<StatisticsChangedArgs> StatisticsChanged { get; }
        IObservable<StatisticsDisplayStateChangedArgs> StatisticsDisplayStateChanged { get; }
        IObservable<EventArgs> RequestApplicationFocus { get; }
        IObservable<EventArgs> RequestSearchFocus { get; }
        IObservable<ApplicationMenuEventArgs> ApplicationMenuChanged { get; }
        IObservable<PresenceArgs> RequestChangePresenceInteraction { get; }
        IObservable<ScreenPopArgs> RequestScreenPop { get; }
        IObservable<EventArgs> ClearUI { get; }

    }
}
