using System;

namespace Contracts.CallHistory.Data
{
    /// <summary>
    /// One transfer written to the history. DateTime is in UTC.
    /// </summary>
    public interface ITransferContact
    {
        DateTime DateTime { get; }
        string ConversationId { get; }
        string WhoCalling { get; }
        string TransferDestination { get; }
        string Queue { get; }
    }
}
