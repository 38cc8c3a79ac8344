/*
 * Offers the related call the way the primary call view model offers its call, but without an
 * information text: the call as a settable property and an observable, its contact, and the timer
 * prefix, time and text.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The related call's contact and running timer text.
    /// </summary>
    public interface IRelatedCallViewModel
    {
        IContactViewModel ContactViewModel { get; }
        ReactiveProperty<IUICall> RelatedCall { get; }
        IObservable<IUICall> RelatedCallObservable { get; }
        IObservable<string> TimerStringPrefixObservable { get; }
        IObservable<TimeSpan> TimerTimeObservable { get; }
        ReactiveProperty<string> TimerString { get; }
    }
}
