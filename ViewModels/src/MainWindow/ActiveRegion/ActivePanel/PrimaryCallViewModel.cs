/*
 * Presents the current primary call. Each PrimaryCallChanged event, on the UI dispatcher, sets the
 * contact, PrimaryCall, the looked-up call information and the timer prefix. TimerString combines
 * that prefix with a once-a-second elapsed time since the call's CurrentStartTime. A
 * PrimaryCallCleared event sets PrimaryCall to null, after which the elapsed time reads zero.
 */
using System;
using System.Reactive.Linq;
using System.Text;
using Contracts.Call_Manager.Interfaces;
using Contracts.ViewModel.ActiveRegion;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Contracts.EventBroker;
using Localisation.Globalisation;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
    public class PrimaryCallViewModel : IPrimaryCallViewModel
    {
        public IContactViewModel ContactViewModel { get; set; }

        public PrimaryCallViewModel(
            IContactViewModel contactViewModel,
            IActiveRegionEventBroker activeRegionEvents,
            IResourceLookup lookup)
        {
            ContactViewModel = contactViewModel;
            PrimaryCallObservable = activeRegionEvents.PrimaryCallChanged
                .ObserveOnUIDispatcher()
                .Select(x => x.UICall);

           PrimaryCallObservable.ObserveOnUIDispatcher().Subscribe(
                c =>
                {
                    ContactViewModel.SetContact(c.Contact, null);
                });

            PrimaryCall = PrimaryCallObservable.ToReactiveProperty();

            // Interval is cold, so each subscriber gets its own one-second ticks. Each tick
            // compares its timestamp with the call's start, or gives TimeSpan.Zero when there is
            // no call or no start time.
            TimerTimeObservable = System.Reactive.Linq.Observable
                .Interval(TimeSpan.FromSeconds(1))
                .Timestamp()
                .Select(x =>
                {
                    if (PrimaryCall?.Value?.CurrentStartTime != null)
                    {
                        return x.Timestamp - PrimaryCall.Value.CurrentStartTime;
                    }
                    return TimeSpan.Zero;
                });

            CallInformationObservable = PrimaryCallObservable
               .Select(c => lookup.Lookup(c.CallInformation?.Information, c.CallInformation?.Parameter)  )
               .ToReadOnlyReactiveProperty();

            TimerStringPrefixObservable = PrimaryCallObservable
               .Select(c => lookup.Lookup(c.TimerResourceString));

            // CombineLatest emits nothing until a primary call has supplied a prefix. After a
            // clear, the last prefix remains and is paired with zero time.
            TimerString = System.Reactive.Linq.Observable
                .CombineLatest(TimerStringPrefixObservable, TimerTimeObservable, ToTimeSpanString).ToReactiveProperty();


            activeRegionEvents.PrimaryCallCleared
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    // Clearing the value directly is what makes the timer fall back to
                    // TimeSpan.Zero.
                    PrimaryCall.Value = null;
                });
        }

        private static string ToTimeSpanString(string formatPart, TimeSpan timeSpan)
        {
            var timeString = Utilities.TimeStringFormatter.GetTimeAsHoursMinutesSeconds(timeSpan);

            var sb = new StringBuilder();
            // formatPart is used as a composite format with the time as argument 0, so "Held {0}"
            // gives "Held " followed by the time. A malformed or null format throws, and the catch
            // joins the prefix and the time with a space instead.
            try
            {
                sb.AppendFormat(formatPart, timeString);
            }
            catch
            {
                sb.Append(formatPart + " " + timeString);
            }

            return sb.ToString();
        }

        public ReadOnlyReactiveProperty<string> CallInformationObservable { get; set; }

        public IObservable<string> TimerStringPrefixObservable { get; set; }

        public IObservable<IUICall> PrimaryCallObservable { get; set; }

        public ReactiveProperty<string> TimerString { get; set; }

        public IObservable<TimeSpan> TimerTimeObservable { get; set; }

        public ReactiveProperty<IUICall> PrimaryCall { get; set; }
    }
}
