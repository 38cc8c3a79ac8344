/*
 * Tracks the call related to the active region. Each RelatedCallChanged event hands that call's
 * contact to the shared contact view model and stores the call in RelatedCall. A one-second ticker
 * is combined with the call's localized timer prefix to produce TimerString. RelatedCallCleared
 * sets RelatedCall to null.
 */
using System;
using System.Reactive.Linq;
using System.Text;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector;
using Contracts.ViewModel.ActiveRegion;
using Localisation.Globalisation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Utilities;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
	public class RelatedCallViewModel : IRelatedCallViewModel
	{
		public IContactViewModel ContactViewModel { get; set; }

		public RelatedCallViewModel(IContactViewModel contactViewModel,
									IActiveRegionEventBroker activeRegionEvents,
									IResourceLookup lookup)
		{
			m_lookup = lookup;
			ContactViewModel = contactViewModel;
			RelatedCallObservable = activeRegionEvents.RelatedCallChanged.ObserveOnUIDispatcher()
				.Select(x => x.UICall);

			// This subscription is not stored; it pushes every new call's contact into the contact
			// view model.
			RelatedCallObservable.ObserveOnUIDispatcher()
				.Subscribe(c =>
				{
					// ReSharper disable once UnusedVariable // No need to dispose - serves no purpose.
					ContactViewModel.SetContact(c.Contact);
				});

			RelatedCall = RelatedCallObservable.ToReactiveProperty();

			// Subtraction binds tighter than ??, so elapsed time falls back to zero when there is
			// no call. Example: a tick stamped 12:00:30 with a start of 12:00:00 gives 30 seconds.
			TimerTimeObservable = System.Reactive.Linq.Observable.Interval(TimeSpan.FromSeconds(1)).Timestamp()
				.Select(x => x.Timestamp - RelatedCall?.Value?.CurrentStartTime ?? TimeSpan.Zero);

			TimerStringPrefixObservable = RelatedCallObservable
				.Select(c => m_lookup.Lookup(c.TimerResourceString)); 

			// CombineLatest stays silent until a call has supplied a prefix, then emits every
			// second. After a clear, the old prefix is kept and the time reads zero.
			TimerString = TimerStringPrefixObservable.CombineLatest(TimerTimeObservable, ToTimeSpanString)
				.ToReactiveProperty();

			activeRegionEvents.RelatedCallCleared
				.ObserveOnUIDispatcher()
				.Subscribe(x => { RelatedCall.Value = null; });
		}

		/// <summary>
		/// If formatPart is a malformed format string or null, AppendFormat throws, and the prefix
		/// and time are joined with a space instead. A prefix without a placeholder shows no time
		/// at all.
		/// </summary>
		private static string ToTimeSpanString(string formatPart, TimeSpan timeSpan)
		{
			var timeString = TimeStringFormatter.GetTimeAsHoursMinutesSeconds(timeSpan);
			var builder = new StringBuilder();
			try
			{
				builder.AppendFormat(formatPart, timeString);
			}
			catch
			{
				//ReSharper disable once CatchAllClause
				builder.Append(formatPart + " " + timeString);
			}
			return builder.ToString();
		}

		public IObservable<string> TimerStringPrefixObservable { get; set; }
		public IObservable<IUICall> RelatedCallObservable { get; set; }
		public ReactiveProperty<string> TimerString { get; set; }
		public IObservable<TimeSpan> TimerTimeObservable { get; set; }
		public ReactiveProperty<IUICall> RelatedCall { get; set; }

		private readonly IResourceLookup m_lookup;
	}
}
