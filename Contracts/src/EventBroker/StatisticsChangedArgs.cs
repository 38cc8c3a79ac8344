using System;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call statistics as they are now.
    /// </summary>
    public class StatisticsChangedArgs : EventArgs
    {
        public StatisticsChangedArgs(CallStatistics callStatistics)
        {
            CallStatistics = callStatistics;
        }

        public CallStatistics CallStatistics { get; }
    }
}
