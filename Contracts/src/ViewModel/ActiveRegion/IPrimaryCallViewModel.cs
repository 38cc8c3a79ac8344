/*
 * Exposes the primary call both as a settable ReactiveProperty and as an IObservable, together
 * with its contact, its information text and the timer parts the view binds to.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The primary call's contact, information text and running timer text.
    /// </summary>
    public interface IPrimaryCallViewModel
    {
        IContactViewModel ContactViewModel { get; }
        ReactiveProperty<IUICall> PrimaryCall { get; }
        IObservable<IUICall> PrimaryCallObservable { get; }
        ReadOnlyReactiveProperty<string> CallInformationObservable { get; }
        /// <summary>
        /// The timer comes as a prefix stream and an elapsed TimeSpan stream, next to the writable
        /// TimerString.
        /// </summary>
        IObservable<string> TimerStringPrefixObservable { get; }
        IObservable<TimeSpan> TimerTimeObservable { get; }
        ReactiveProperty<string> TimerString { get; }
    }
}
