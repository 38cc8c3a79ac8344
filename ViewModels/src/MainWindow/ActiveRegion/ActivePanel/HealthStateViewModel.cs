/*
 * Turns ApplicationStateChanged events from the health-state broker into UI-thread properties for
 * a status display. It exposes the state value, localized title, detail and link texts, and the
 * two actions to run. The two commands do not hold actions of their own. When executed, each
 * invokes whichever action the latest event supplied.
 */
using Localisation.Globalisation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Utilities;
using Contracts.EventBroker;
using Utilities.Windows;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
	public class HealthStateViewModel : IHealthStateViewModel
	{
		public ReadOnlyReactiveProperty<Action> ClickOnBackgroundAction { get; set; }
		public ReadOnlyReactiveProperty<Action> ApplicationStateLinkAction { get; set; }
		public ReadOnlyReactiveProperty<string> ApplicationStateLinkText { get; set; }
		public ReadOnlyReactiveProperty<string> ApplicationStateDetail { get; set; }
		public ReadOnlyReactiveProperty<string> ApplicationStateTitle { get; set; }
		public ReadOnlyReactiveProperty<ApplicationState> ApplicationState { get; set; }
		public ICommand ApplicationStateCommand { get; private set; }
		public ICommand ClickOnBackgroundCommand { get; private set; }

		public HealthStateViewModel(IHealthStateEventBroker healthStateEventBroker,
			IResourceLookup resourceLookup)
		{
			m_resourceLookup = resourceLookup;
			ApplicationStateCommand =
				new DelegateCommand(PerformApplicationStateCommand, "ApplicationStateCommand", "ApplicationStateCommand");
			ClickOnBackgroundCommand =
				new DelegateCommand(PerformClickOnBackgroundCommand, "ClickOnBackgroundCommand", "ClickOnBackgroundCommand");

			// Each property subscribes to this observable separately; all of them follow the same
			// event, but each gets its own dispatcher hop.
			var uiObservable = healthStateEventBroker.ApplicationStateChanged.ObserveOnUIDispatcher();

			ApplicationState = uiObservable
				.Select(x => x.ApplicationState)
				.ToReadOnlyReactiveProperty();
			// The incoming text is passed to Lookup as both arguments, so the raw state string
			// serves as the key and as the second value.
			ApplicationStateTitle = uiObservable
				.Select(x => m_resourceLookup.Lookup(x.ApplicationStateTitle, x.ApplicationStateTitle))
				.ToReadOnlyReactiveProperty();
			ApplicationStateDetail = uiObservable
				.Select(x => m_resourceLookup.Lookup(x.ApplicationStateDetail, x.ApplicationStateDetail))
				.ToReadOnlyReactiveProperty();
			ApplicationStateLinkText = uiObservable
				.Select(x => m_resourceLookup.Lookup(x.ApplicationStateLinkText, x.ApplicationStateLinkText))
				.ToReadOnlyReactiveProperty();
			ApplicationStateLinkAction = uiObservable
				.Select(x => x.ApplicationStateLinkAction)
				.ToReadOnlyReactiveProperty();
			ClickOnBackgroundAction = uiObservable
				.Select(x => x.ClickOnBackgroundAction)
				.ToReadOnlyReactiveProperty();
		}

		private readonly IResourceLookup m_resourceLookup;

		/// <summary>
		/// Before the first event the property holds its default value, null, so both commands do
		/// nothing until an action has been published.
		/// </summary>
		private void PerformApplicationStateCommand()
		{
			ApplicationStateLinkAction.Value?.Invoke();
		}

		private void PerformClickOnBackgroundCommand()
		{
			ClickOnBackgroundAction.Value?.Invoke();
		}
	}
}
