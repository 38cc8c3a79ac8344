using System.Collections.Generic;
using Contracts.CallHistory.Data;

namespace Contracts.CallHistory.Interface
{
    /// <summary>
    /// Writes call events to the history and counts today's calls from it.
    /// </summary>
    public interface ICallHistoryStore
    {
        void WriteTransferContact(CallRef callRef, ITransferContact transferContact);
        void WriteHandledCall(ICallHistory callHistory);
        void WriteOfferingCall(ICallHistory callHistory);
        void UpdateQueue(CallRef callReference, ICallHistory callHistory);
        int CalculateInboundCallCount();
        int CalculateOutboundCallCount();
        int CalculateTransferredCallCount();
        /// <summary>
        /// Inbound calls per queue name.
        /// </summary>
        IDictionary<string, int> CalculateQueueCallCounts();
        int CalculateOfferingCallCount(string whoCalling);
        int CalculateConnectedCallCount(string whoCalling);
    }
}
