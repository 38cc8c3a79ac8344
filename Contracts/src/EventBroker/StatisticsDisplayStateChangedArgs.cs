using System;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The new display state of the statistics panel.
    /// </summary>
    public class StatisticsDisplayStateChangedArgs : EventArgs
    {
        public StatisticsDisplayStateChangedArgs(StatisticsDisplayState statisticsDisplayState)
        {
            StatisticsDisplayState = statisticsDisplayState;
        }

        public StatisticsDisplayState StatisticsDisplayState { get; }
    }
}
