/*
 * Turns each statistics update into the bars of an inbound-calls chart plus a total. Each
 * CallStatistics value from the observable is reduced to its queue statistics and rebuilt into a
 * fresh list of QueueCallCount items. That list replaces the previous one under a lock. Named
 * queues get colour indices 2 to 9, which stay tied to the queue's title across updates; the
 * combined other bar uses 1 and direct inbound calls use 0. Readers get a copied snapshot, so they
 * never see a half-replaced list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Contracts.EventBroker;
using JetBrains.Annotations;
using Localisation.Globalisation;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.Statistics
{
    public class InboundCallsStats : Observable
                                   , IInboundCallsStats
    {
        public delegate IInboundCallsStats Factory(IObservable<CallStatistics> callStatisticsObservable);

        private readonly IResourceLookup m_resourceLookup;
        private readonly ObservableBag<QueueCallCount> m_perQueueItems = new ObservableBag<QueueCallCount>();
        private int m_totalInboundCalls;

        public InboundCallsStats(IObservable<CallStatistics> callStatisticsObservable, 
                                 IResourceLookup resourceLookup)
        {
            m_resourceLookup = resourceLookup;
            callStatisticsObservable.Select(x => x.QueueStatistics)
                                    .Do(UpdatePerQueueStatistics)
                                    .Subscribe();
        }

        private int GetColorIndex(string queueName, uint usedColors)
        {
            // This searches the list from the previous update before it is replaced, so a queue
            // that was already shown keeps its colour.
            lock (m_perQueueItems)
            {
                QueueCallCount existingBar =
                    m_perQueueItems.FirstOrDefault(
                        q => string.Equals(q.Title, queueName));

                if (null != existingBar)
                {
                    return existingBar.ColorIndex;
                }

                // A colour is free when neither this update nor a kept bar of the previous list
                // uses it.
                for (int ci = 2; ci < 10; ++ci)
                {
                    // For example, with Sales holding 2 and Support 3 in the previous list, an
                    // update of Sales then Billing gives Sales 2 (mask 4). Billing then skips 2
                    // because of the mask and 3 because of Support's bar, and gets 4.
                    int thisCi = ci;
                    // usedColors is a bitmask of colours already handed out in this update; bit n
                    // set means index n is taken.
                    if (0 == ((1 << ci) & usedColors))
                    {
                        if (m_perQueueItems.All(q => q.ColorIndex != thisCi))
                        {
                            return ci;
                        }
                    }
                }

                // When all of 2 to 9 are taken, colour 2 is reused, so two bars can share it.
                return 2;
            }
        }

        private void UpdatePerQueueStatistics(IEnumerable<QueueStatistics> queueStatistics)
        {
            // Blank-titled entries are direct inbound calls. They and zero-count queues are
            // dropped before the rest are ranked by count, highest first.
            List<QueueStatistics> namedQueues = queueStatistics
                                            .Where(qs => !string.IsNullOrWhiteSpace(qs.Title)
                                                      && 0 < qs.QueueCallCount)
                                            .OrderByDescending(qs => qs.QueueCallCount)
                                            .ToList();

            // With five or more named queues, only the top three are shown and the rest collapse
            // into one bar; with four or fewer, all are shown. For example, counts 9, 7, 5, 2 and
            // 1 show 9, 7 and 5 plus an other bar of 3.
            bool hasOtherQueues = 4 < namedQueues.Count;

            List<QueueStatistics> shownQueues = hasOtherQueues
                                             ? namedQueues.Take(3).ToList()
                                             : namedQueues.ToList();
            int sumOfOthers = hasOtherQueues
                                ? namedQueues.Skip(3).Sum(x => x.QueueCallCount)
                                : 0;

            // The total uses the unfiltered input, so it includes direct inbound calls.
            TotalInboundCalls = queueStatistics.Sum(i => i.QueueCallCount);
            
            // Weights are raw counts up to a total of 10 and percentages of the total above that,
            // truncated by the int casts below. For a total of 40, a queue with 10 calls gets 100
            // / 40 × 10 = 25. The threshold also avoids dividing by a zero total.
            double weightMultiplier = TotalInboundCalls <= 10
                                            ? 1.0
                                            : (100.0 / TotalInboundCalls);

            List<QueueCallCount> itemSource = new List<QueueCallCount>();

            string subtitle = m_resourceLookup.Lookup("Stats_HandledCalls");
            int availableColor = 2;
            uint usedColors = 0U;

            foreach (QueueStatistics queue in shownQueues)
            {
                int colorIndex = GetColorIndex(queue.Title, usedColors);
                usedColors |= (1U << colorIndex);
                if (colorIndex == availableColor)
                {
                    ++availableColor;
                }
                itemSource.Add(new QueueCallCount(queue.Title, 
                                                  subtitle, 
                                                  queue.QueueCallCount, 
                                                  (int)(queue.QueueCallCount * weightMultiplier), colorIndex));
            }

            if (0 < sumOfOthers)
            {
                itemSource.Add(new QueueCallCount(m_resourceLookup.Lookup("Stats_OtherQueues"), subtitle, sumOfOthers, 
                                                  (int)(sumOfOthers * weightMultiplier), 1));
            }

            // Only the first blank-titled entry is used, and it is added even when its count is
            // zero.
            QueueStatistics inboundCallQueueStats = queueStatistics.FirstOrDefault(qs => string.IsNullOrWhiteSpace(qs.Title));
            if (null != inboundCallQueueStats)
            {
                itemSource.Add(new QueueCallCount(m_resourceLookup.Lookup("Stats_DirectInbound"), subtitle, inboundCallQueueStats.QueueCallCount,
                                                  (int) (inboundCallQueueStats.QueueCallCount * weightMultiplier), 0));
            }

            lock (m_perQueueItems)
            {
                m_perQueueItems.Clear();
                m_perQueueItems.AddRange(itemSource);
            }
            
            // The bag's contents change but the property's reference does not, so the change is
            // raised by name.
            OnPropertyChanged("PerQueueItems");
        }

        [UsedImplicitly]
        public IEnumerable<QueueCallCount> PerQueueItems
        {
            get
            {
                lock (m_perQueueItems)
                {
                    // ToList inside the lock returns a copy, so callers can enumerate it while an
                    // update replaces the list.
                    return m_perQueueItems.ToList();
                }
            }
        }

        [UsedImplicitly]
        public int TotalInboundCalls
        {
            get { return m_totalInboundCalls; }
            private set { SetAndRaiseIfChanged(ref m_totalInboundCalls, value); }
        }
    }
}
