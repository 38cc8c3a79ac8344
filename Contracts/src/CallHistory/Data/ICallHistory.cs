using System;

namespace Contracts.CallHistory.Data
{
    /// <summary>
    /// One call event written to the history. DateTime is in UTC.
    /// </summary>
    public interface ICallHistory
    {
        DateTime DateTime { get; }
        string ConversationId { get; }
        string WhoCalling { get; }
        string Queue { get; }
        CallDirection Direction { get; }
    }
}
