namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
    using System;
    using System.Windows.Input;

    using Contracts.EventBroker;

    using Reactive.Bindings;

    /// <summary>
    /// The application's health: the latest state, its texts, and the commands that run its link
    /// and background actions.
    /// </summary>
    public interface IHealthStateViewModel
    {
        ReadOnlyReactiveProperty<ApplicationState> ApplicationState { get; }

        ReadOnlyReactiveProperty<string> ApplicationStateTitle { get; }

        ReadOnlyReactiveProperty<string> ApplicationStateDetail { get; }

        ReadOnlyReactiveProperty<string> ApplicationStateLinkText { get; }

        ReadOnlyReactiveProperty<Action> ApplicationStateLinkAction { get; }

        ReadOnlyReactiveProperty<Action> ClickOnBackgroundAction { get; }

        ICommand ApplicationStateCommand { get; }

        ICommand ClickOnBackgroundCommand { get; }
    }
}
