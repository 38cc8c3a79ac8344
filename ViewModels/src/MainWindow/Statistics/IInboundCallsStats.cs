namespace ViewModels.MainWindow.Statistics
{
    using System.Collections.Generic;

    /// <summary>
    /// Inbound calls as one bar per queue, and their total.
    /// </summary>
    public interface IInboundCallsStats
    {
        IEnumerable<QueueCallCount> PerQueueItems { get; }

        int TotalInboundCalls { get; }
    }
}
