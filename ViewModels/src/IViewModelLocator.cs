/*
 * Exposes the statistics view model that Initialize receives.
 */
namespace ViewModels
{
    using MainWindow.Statistics;

    public interface IViewModelLocator
    {
        void Initialize(IStatisticsViewModel statisticsViewModel);

        IStatisticsViewModel StatisticsViewModel { get; }
    }
}
