/*
 * Holds the data for one requested timer: its id, its delay, the state that asked for it, and the
 * end time worked out when it is created.
 */
using System;

namespace Call.Manager.State_Machine
{
    using Contracts;

    internal class TimerContext<TStateInterface> : ITimerContextWithState<TStateInterface>, ITimerContext
        where TStateInterface : class, IState<TStateInterface>
    {
        public ulong ContextId { get; }

        /// <summary>
        /// This holds the requested delay as passed in, not a time measured as the timer runs.
        /// </summary>
        public uint ElapsedTime { get; }

        public DateTime EndTime { get; }

        /// <summary>
        /// Settable, so the state the timer is matched against can be changed after creation.
        /// </summary>
        public IState<TStateInterface> HandlingState { get; set; }

        internal TimerContext(ulong contextId,
                            IRunTimeAccessor runtimeAccessor, 
                            uint timeToWaitInMilliseconds,
                            IState<TStateInterface> handlingState)
        {
            ContextId = contextId;
            ElapsedTime = timeToWaitInMilliseconds;
            HandlingState = handlingState;
            // The end time is computed once from the runtime accessor's clock; for example,
            // 10:00:00.000 plus 1500 ms gives 10:00:01.500.
            EndTime = runtimeAccessor.GetCurrentTime().AddMilliseconds(timeToWaitInMilliseconds);
        }
    }
}
