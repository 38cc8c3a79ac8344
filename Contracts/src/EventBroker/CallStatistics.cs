using System.Collections.Generic;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call counts since the statistics were last reset, with the offered calls of each
    /// queue.
    /// </summary>
    public class CallStatistics
    {
        public CallStatistics(int inboundCallCount, int outboundCallCount, int transferredCallCount, int totalCallCount,
            IEnumerable<QueueStatistics> queueStatistics)
        {
            InboundCallCount = inboundCallCount;
            OutboundCallCount = outboundCallCount;
            TransferredCallCount = transferredCallCount;
            TotalCallCount = totalCallCount;
            QueueStatistics = queueStatistics;
        }

        public int InboundCallCount { get; }
        public int OutboundCallCount { get; }
        public int TransferredCallCount { get; }
        public int TotalCallCount { get; }
        public IEnumerable<QueueStatistics> QueueStatistics { get; }
    }
}
