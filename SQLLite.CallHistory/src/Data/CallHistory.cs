/*
 * CallResolution holds the three Resolution strings the provider writes. Its count and transfer
 * queries repeat 'Handled' and 'Transferred' as literals, so these values must stay in step.
 * CallHistory is an immutable call record stamped with UTC time at construction; the provider
 * stores it with the "u" format and reads it back converted to local time.
 */
using System;
using Contracts;
using Contracts.CallHistory.Data;

namespace SQLLite.CallHistory.Data
{
    public class CallResolution
    {
        public static readonly string Offering = "Offering";
        public static readonly string Handled = "Handled";
        public static readonly string Transferred = "Transferred";
    }

    public class CallHistory : ICallHistory
    {
        public DateTime DateTime { get; }
        public string ConversationId { get; }
        public string WhoCalling { get; }
        public string Queue { get; }
        public CallDirection Direction { get; }

        public CallHistory(string conversationId, string whoCalling, string queue, CallDirection direction)
        {
            DateTime = DateTime.UtcNow;
            ConversationId = conversationId;
            WhoCalling = whoCalling;
            Queue = queue;
            Direction = direction;
        }

        public override string ToString()
        {
            return string.Format("DateTime={0} ConvId={1} WhoCalling={2} Direction={3} Queue={4}",
                DateTime, ConversationId, WhoCalling, Direction, Queue);
        }
    }
}
