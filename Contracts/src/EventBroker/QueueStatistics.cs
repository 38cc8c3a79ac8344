namespace Contracts.EventBroker
{
    /// <summary>
    /// The calls offered through one queue. Title is the queue name; a blank title counts the
    /// calls that came in directly, through no queue.
    /// </summary>
    public class QueueStatistics
    {
        /// <summary>
        /// Nothing reads the detail, so it is not kept.
        /// </summary>
        public QueueStatistics(int queueCallCount, string title, string detail)
        {
            QueueCallCount = queueCallCount;
            Title = title;
        }

        public int QueueCallCount { get; }
        public string Title { get; }
    }
}
