namespace ViewModels.MainWindow.Statistics
{
    using System.Collections.Generic;

    using Contracts.EventBroker;

    using Reactive.Bindings;

    /// <summary>
    /// The statistics strip: its items, whether it is shown, and the preference to show it.
    /// </summary>
    public interface IStatisticsViewModel
    {
        IEnumerable<object> StatisticsItems { get; }

        ReadOnlyReactiveProperty<StatisticsDisplayState> StatisticsDisplayState { get; }

        bool ShowCallStats { get; }
    }
}
