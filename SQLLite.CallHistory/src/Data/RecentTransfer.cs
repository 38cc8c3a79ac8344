/*
 * Holds one transfer destination and the number of transfers to it.
 */
using Contracts.CallHistory.Data;

namespace SQLLite.CallHistory.Data
{
    public class RecentTransfer  :IRecentTransfer
    {
        public string ContactId { get; set; }
        public long Count { get; set; }
    }
}
