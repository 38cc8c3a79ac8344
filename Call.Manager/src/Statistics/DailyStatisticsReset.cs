namespace Call.Manager.Statistics
{
    using Contracts;

    /// <summary>
    /// Scheduled action for a daily statistics recalculation
    /// </summary>
    internal class DailyStatisticsReset : IScheduledAction, INamedAction
    {
        /// <summary>
        /// Tracker whose statistics are recomputed from the call store at each daily run.
        /// </summary>
        private readonly IStatisticsTracker m_statisticsTracker;

        //---------------------------------------------------------------------
        public DailyStatisticsReset(IStatisticsTracker statisticsTracker)
        //---------------------------------------------------------------------
        {
            m_statisticsTracker = statisticsTracker;
        }

        /// <summary>
        /// refreshes the statistics
        /// </summary>
        public void Execute()
        {
            // Reloads the counters from the history store, which drops the in-memory counts.
            m_statisticsTracker.RefreshStatistics();
        }

        /// <summary>
        /// action name id
        /// </summary>
        public string ActionName => "DailyStatisticsReset";

        /// <summary>
        /// cron spec string
        /// </summary>
        public string CronSpec => "0 0 * * *"; // Every midnight
    }
}
