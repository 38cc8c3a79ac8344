/*
 * Keeps running call counters and a per-queue count of incoming calls, seeds them from the call
 * history store, and publishes them as CallStatistics through the application event broker after
 * each change. Handled and transferred calls update the counters and write a history record.
 * Offering calls and handled calls also start a background task that asks the store how often the
 * participant has called; if that count is above two, it is attached to the call and a change
 * event is raised on the task sequencer. Only calls flagged as managed voice are counted as
 * handled or offering. RefreshStatistics runs at construction and on request, and replaces every
 * counter with totals from the store.
 */
namespace Call.Manager.Statistics
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Call_Repository;
    using Call_Repository.Enum;

    using Contracts;
    using Contracts.CallHistory.Data;
    using Contracts.CallHistory.Interface;
    using Contracts.EventBroker;
    using Contracts.Skype_Connector.Enums;

    using SQLLite.CallHistory.Data;

    internal class StatisticsTracker : IStatisticsTracker
    {
        private readonly ITaskSequencer m_taskSequencer;
        private readonly ICallHistoryStore m_historyStore;
        private readonly IApplicationEventBrokerInternal m_appBroker;
        private readonly IWaitingRegionEventBrokerInternal m_waitingBroker;
        private readonly IActiveRegionEventBrokerInternal m_activeBroker;
        private int m_inboundCallCount;
        private int m_outboundCallCount;
        private int m_transferredCallCount;
        /// <summary>
        /// On refresh the total is inbound plus outbound, and transferred calls are never added to
        /// it.
        /// </summary>
        private int m_totalCallCount;
        /// <summary>
        /// Maps each queue name to its count of incoming handled calls; a null queue name is stored
        /// under the empty-string key.
        /// </summary>
        private IDictionary<string, int> m_queueStatistics;

        public StatisticsTracker(ITaskSequencer taskSequencer, ICallHistoryStore historyStore,
            IApplicationEventBrokerInternal appBroker,
            IWaitingRegionEventBrokerInternal waitingBroker,
            IActiveRegionEventBrokerInternal activeBroker)
        {
            m_taskSequencer = taskSequencer;
            m_historyStore = historyStore;
            m_appBroker = appBroker;
            m_waitingBroker = waitingBroker;
            m_activeBroker = activeBroker;

            RefreshStatistics();
        }

        public void TransferredCall(ISkypeCall call, string transferDestination)
        {
            // Transfers are counted and written regardless of the managed-voice flag.
            m_transferredCallCount++;

            m_historyStore.WriteTransferContact(call.CallReference, new TransferContact(call.SkypeConversationId, call.Participant.Id, transferDestination, call.QueueName));

            SendStats();
        }

        public void HandledCall(ISkypeCall call, CallDirection direction)
        {
            //internal call, do not track.
            if (!call.CheckCallFlag(CallFlag.ManagedVoice))
                return;

            // The total rises for every direction, while only Incoming and Outgoing have their own
            // counters.
            m_totalCallCount++;
            switch (direction)
            {
                case CallDirection.Incoming:
                    m_inboundCallCount++;
                    break;

                case CallDirection.Outgoing:
                    m_outboundCallCount++;
                    break;
            }

            if (direction == CallDirection.Incoming)
            {
                var val = 0;
                // For example, two incoming calls with a null queue and one on queue "A" give the
                // entries "" to 2 and "A" to 1.
                var queueName = call.QueueName ?? "";
                if (m_queueStatistics.ContainsKey(queueName))
                {
                    val = m_queueStatistics[queueName];
                }
                m_queueStatistics[queueName] = ++val;
            }

            // The history record keeps the raw queue name, which may be null, unlike the in-memory
            // dictionary key.
            m_historyStore.WriteHandledCall(new CallHistory(call.SkypeConversationId, call.Participant.Id, call.QueueName, direction));

            SendStats();
            //only do these things when the call is being handled
            if (call.CallInfoType == CallInformationType.None)
            {
                // The store query runs off the calling thread through Task.Run, and only the
                // broker event is sent back to the task sequencer.
                Task.Run(() =>
                    {
                        SendConnectedCount(call);
                    }
                );
            }
        }

        private void SendConnectedCount(ISkypeCall call)
        {
            var callCount = m_historyStore.CalculateConnectedCallCount(call.Participant.Id);
            // Counts of 0, 1 or 2 attach nothing; a count of 3 or more is attached to the call and
            // announced as a primary-call change.
            if (callCount > 2)
            {
                call.AttachCallInformation(CallInformationType.CallCount, callCount);

                m_taskSequencer.Execute(() =>
                 {
                     m_activeBroker.RaisePrimaryCallChanged(call);
                 });
            }
        }

        public void OfferingCall(ISkypeCall call)
        {
            //internal call, do not track.
            if (!call.CheckCallFlag(CallFlag.ManagedVoice))
                return;

            // An offering call writes history but changes no counter and sends no statistics.
            m_historyStore.WriteOfferingCall(new CallHistory(call.SkypeConversationId, call.Participant.Id, call.QueueName, CallDirection.Incoming));

            Task.Run(() =>
                {
                    SendOfferingCallCount(call);
                }
            );
        }

        public void UpdateQueue(CallRef callReference, CallHistory callHistory)
        {
            m_historyStore.UpdateQueue(callReference, callHistory);
        }

        private void SendOfferingCallCount(ISkypeCall call)
        {
            var callCount = m_historyStore.CalculateOfferingCallCount(call.Participant.Id);
            if (callCount > 2)
            {
                call.AttachCallInformation(CallInformationType.CallCount, callCount);
                m_taskSequencer.Execute(() =>
                 {
                     m_waitingBroker.RaiseWaitingCallChanged(call);
                 });
            }
        }

        private void SendStats()
        {
            // Each queue entry becomes a QueueStatistics with its count, its name and an empty
            // third value; because Select is lazy, the dictionary is read only when the consumer
            // enumerates the result.
            m_appBroker.RaiseStatisticsChanged(new CallStatistics(m_inboundCallCount, m_outboundCallCount, m_transferredCallCount, m_totalCallCount, m_queueStatistics.Select((q) => new QueueStatistics(q.Value, q.Key, ""))));
        }

        /// <summary>
        ///  Refreshes the statistical values by querying the call store.
        /// </summary>
        public void RefreshStatisticsInternal()
        {
            m_inboundCallCount = m_historyStore.CalculateInboundCallCount();
            // Every counter, including this dictionary, is overwritten from store totals, so any
            // count held only in memory is dropped.
            m_queueStatistics = m_historyStore.CalculateQueueCallCounts();
            m_outboundCallCount = m_historyStore.CalculateOutboundCallCount();
            m_transferredCallCount = m_historyStore.CalculateTransferredCallCount();
            // The total is derived rather than queried; for example, 5 inbound and 3 outbound give
            // 8.
            m_totalCallCount = m_inboundCallCount + m_outboundCallCount;
        }

        public void RefreshStatistics()
        {
            RefreshStatisticsInternal();
            // The display-state event is raised before the refreshed figures are sent.
            m_appBroker.RaiseStatisticsDisplayStateChanged(StatisticsDisplayState.New);
            SendStats();
        }
    }
}
