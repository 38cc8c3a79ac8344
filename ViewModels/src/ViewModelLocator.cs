/*
 * Static access point to the statistics view model. Each construction overwrites Instance, so it
 * points at the container's single instance. Instance stays null until that is created, and
 * StatisticsViewModel stays null until Initialize runs.
 */
using Contracts;
using ViewModels.MainWindow.Statistics;

namespace ViewModels
{
    public sealed class ViewModelLocator : IViewModelLocator
    {
        private static ViewModelLocator m_instance;

        /// <summary>
        /// Singleton access to IViewModelLocator interface
        /// </summary>
        public static IViewModelLocator Instance
        {
            get
            {
                return m_instance;
            }
        }

        public ViewModelLocator()
        {
            m_instance = this;
        }

        public void Initialize(IStatisticsViewModel statisticsViewModel)
        {
            StatisticsViewModel = statisticsViewModel;
        }

        public IStatisticsViewModel StatisticsViewModel { get; private set; }
    }
}
