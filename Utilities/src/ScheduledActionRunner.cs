/*
 * Start turns each action's cron spec into a one-shot timer. The timer's callback runs the action
 * once its due time has passed, works out the next due time and re-arms itself through Arm. Arm
 * and Dispose both lock m_timers and share the m_disposed flag, so no timer is armed again once
 * Dispose has run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Contracts;
using NCrontab;

namespace Utilities
{
    /// <summary>
    /// Runs each scheduled action whenever its 5-field cron spec comes due, in local time, on a
    /// thread-pool thread. A run that overlaps later due times skips them. Dispose stops all.
    /// </summary>
    public class ScheduledActionRunner : IDisposable
    {
        /// <summary>
        /// A timer waits at most this long and then checks again, so specs due months ahead stay
        /// within the timer's range.
        /// </summary>
        private static readonly TimeSpan m_maxWait = TimeSpan.FromHours(1);

        private readonly IEnumerable<IScheduledAction> m_actions;
        private readonly ILogger m_logger;
        private readonly List<Timer> m_timers = new List<Timer>();
        private bool m_disposed;

        public ScheduledActionRunner(IEnumerable<IScheduledAction> actions, ILogger logger)
        {
            m_actions = actions;
            m_logger = logger;
        }

        public void Start()
        {
            foreach (IScheduledAction action in m_actions)
            {
                string name = (action as INamedAction)?.ActionName ?? action.GetType().Name;
                // Parse throws on a malformed spec, which ends Start at that action; the actions
                // already handled keep their armed timers.
                CrontabSchedule schedule = CrontabSchedule.Parse(action.CronSpec);
                DateTime due = schedule.GetNextOccurrence(DateTime.Now);
                // Declared first so the callback can capture and re-arm its own timer; a Timer
                // built without a due time stays idle until Arm is called.
                Timer timer = null;

                timer = new Timer(state =>
                {
                    // Waits are capped at m_maxWait, so the timer can wake before the due time and
                    // then only re-arms: an action due in 150 minutes wakes at 60 and 120 and runs
                    // at 150.
                    if (DateTime.Now >= due)
                    {
                        Execute(action, name);
                        due = schedule.GetNextOccurrence(DateTime.Now);
                    }
                    Arm(timer, due);
                });

                m_logger.Trace("Scheduled action <{0}> with <{1}>, first due at <{2}>", name, action.CronSpec, due);
                lock (m_timers)
                {
                    m_timers.Add(timer);
                }
                Arm(timer, due);
            }
        }

        public void Dispose()
        {
            lock (m_timers)
            {
                m_disposed = true;
                m_timers.ForEach(t => t.Dispose());
                m_timers.Clear();
            }
        }

        private void Arm(Timer timer, DateTime due)
        {
            TimeSpan wait = due - DateTime.Now;
            // A due time already past gives a zero wait, so the callback fires at once.
            wait = wait < TimeSpan.Zero ? TimeSpan.Zero : (wait > m_maxWait ? m_maxWait : wait);

            lock (m_timers)
            {
                if (!m_disposed)
                {
                    timer.Change(wait, Timeout.InfiniteTimeSpan);
                }
            }
        }

        private void Execute(IScheduledAction action, string name)
        {
            try
            {
                m_logger.Trace("Running scheduled action <{0}>", name);
                action.Execute();
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "Scheduled action <{0}> failed", name);
            }
        }
    }
}
