using System.Collections.Generic;
using Contracts.CallHistory.Data;

namespace Contracts.CallHistory.Interface
{
    /// <summary>
    /// Finds the destinations a caller's or a queue's calls were most often transferred to.
    /// </summary>
    public interface ICallHistoryQuery
    {
        IEnumerable<IRecentTransfer> QueryRecentTransferByCaller(string whoCalling, string queueCalled, uint maxCount = 20);
        IEnumerable<IRecentTransfer> QueryRecentTransferByQueue(string queue, uint maxCount);
    }
}
