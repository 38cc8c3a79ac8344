/*
 * Tests the call history store and query on a CoreHost's database. Each test writes rows the way
 * the call handling code does and then reads counts or recent transfers back. The last test
 * restarts on the same folder to see retention applied.
 */
using System;
using System.Linq;
using AttendantConsole.Tests.Helpers;
using Contracts;
using Contracts.CallHistory.Data;
using Contracts.CallHistory.Interface;
using SQLLite.CallHistory.Data;
using Xunit;

namespace AttendantConsole.Tests.CallHistory
{
    public class CallHistoryTests : IDisposable
    {
        private readonly CoreHost m_host = new CoreHost();

        public void Dispose()
        {
            m_host.Dispose();
        }

        [Fact]
        public void HandledIncomingDialledAndTransferredCalls_ShowInTodaysCounts()
        {
            var store = m_host.Resolve<ICallHistoryStore>();

            // As Call.Manager's StatisticsTracker writes them: an offering and a handled row for the same call count once.
            store.WriteOfferingCall(new SQLLite.CallHistory.Data.CallHistory("conv-1", "sip:ann@example.com", "Sales", CallDirection.Incoming));
            // The offering and handled rows share the conversation id "conv-1", which is why the
            // inbound count below is 1 and not 2.
            store.WriteHandledCall(new SQLLite.CallHistory.Data.CallHistory("conv-1", "sip:ann@example.com", "Sales", CallDirection.Incoming));
            // An outgoing call with no queue adds to the outbound count but to no queue's count.
            store.WriteHandledCall(new SQLLite.CallHistory.Data.CallHistory("conv-2", "sip:bob@example.com", null, CallDirection.Outgoing));
            store.WriteTransferContact(new CallRef(1), new TransferContact("conv-1", "sip:ann@example.com", "sip:carl@example.com", "Sales"));

            Assert.Equal(1, store.CalculateInboundCallCount());
            Assert.Equal(1, store.CalculateOutboundCallCount());
            Assert.Equal(1, store.CalculateTransferredCallCount());
            Assert.Equal(1, store.CalculateQueueCallCounts()["Sales"]);
        }

        [Fact]
        public void RecentTransferDestinationsOfACaller_ComeBackMostFrequentFirst()
        {
            var store = m_host.Resolve<ICallHistoryStore>();
            var destinations = new[] { "sip:dora@example.com", "sip:carl@example.com", "sip:carl@example.com" };
            // Each pass writes a handled call and its transfer under the same conversation id. The
            // caller ends with two transfers to carl and one to dora.
            for (var i = 0; i < destinations.Length; i++)
            {
                store.WriteHandledCall(new SQLLite.CallHistory.Data.CallHistory("conv-" + i, "sip:ann@example.com", "Sales", CallDirection.Incoming));
                store.WriteTransferContact(new CallRef(i + 1), new TransferContact("conv-" + i, "sip:ann@example.com", destinations[i], "Sales"));
            }
            // A transfer from a different caller, which the query for ann must leave out.
            store.WriteTransferContact(new CallRef(9), new TransferContact("conv-9", "sip:eve@example.com", "sip:eve-boss@example.com", "Sales"));

            var recent = m_host.Resolve<ICallHistoryQuery>().QueryRecentTransferByCaller("sip:ann@example.com", "Sales").ToList();

            // carl, transferred to twice, comes before dora, transferred to once, and eve's
            // destination is absent.
            Assert.Equal(new[] { "sip:carl@example.com", "sip:dora@example.com" }, recent.Select(r => r.ContactId));
        }

        /// <summary>
        /// Lets the test set the row's time, which the TransferContact constructor gives no way to
        /// do.
        /// </summary>
        private class OldTransfer : ITransferContact
        {
            public DateTime DateTime { get; set; }
            public string ConversationId { get; set; }
            public string WhoCalling { get; set; }
            public string TransferDestination { get; set; }
            public string Queue { get; set; }
        }

        [Fact]
        public void HistoryOlderThanTheRetentionPreference_IsPurgedOnTheNextStart()
        {
            var store = m_host.Resolve<ICallHistoryStore>();
            // Forty days old, past the 30-day retention that holds when no preference is saved.
            store.WriteTransferContact(new CallRef(1), new OldTransfer { DateTime = DateTime.UtcNow.AddDays(-40), ConversationId = "conv-old",
                WhoCalling = "sip:ann@example.com", TransferDestination = "sip:dora@example.com", Queue = "Sales" });
            store.WriteTransferContact(new CallRef(2), new TransferContact("conv-new", "sip:ann@example.com", "sip:carl@example.com", "Sales"));
            // The console ends before its next start, and its connection with it: a statement its start leaves open keeps a read
            // lock on the file, which would refuse another connection's purge.
            store = null;
            m_host.Container.Dispose();
            // Collecting and waiting for finalisers lets unreachable objects that still hold the
            // database release it before the next host opens the same file.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            using (var next = new CoreHost(m_host.Folder))
            {
                var recent = next.Resolve<ICallHistoryQuery>().QueryRecentTransferByCaller("sip:ann@example.com", "Sales");

                // Only the recent transfer is left, so the 40-day-old row was purged.
                Assert.Equal(new[] { "sip:carl@example.com" }, recent.Select(r => r.ContactId));
            }
        }
    }
}
