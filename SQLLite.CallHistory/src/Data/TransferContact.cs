/*
 * Immutable record of one call transfer, stamped with UTC time when constructed; the provider
 * writes it as a Transferred row matched by conversation, caller and destination. ToString labels
 * TransferDestination as ContactId, the same name that RecentTransfer gives a destination.
 */
using System;

using Contracts.CallHistory.Data;

namespace SQLLite.CallHistory.Data
{
    public class TransferContact : ITransferContact
    {
        public DateTime DateTime { get; }
        public string ConversationId { get; }
        public string WhoCalling { get; }
        public string TransferDestination { get; }
        public string Queue { get; }

        public TransferContact(string conversationId, string whoCalling, string transferDestination, string queue)
        {
            DateTime = DateTime.UtcNow;
            ConversationId = conversationId;
            WhoCalling = whoCalling;
            TransferDestination = transferDestination;
            Queue = queue;
        }

        public override string ToString()
        {
            return string.Format("DateTime={0} ConvId={1} WhoCalling={2} ContactId={3} Queue={4}",
                DateTime, ConversationId, WhoCalling, TransferDestination, Queue);
        }
    }
}
