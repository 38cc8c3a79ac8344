/*
 * A generic state machine that holds one current state object and lets callers query it, call it,
 * or ask it for a successor state. It switches to whatever state is returned, as long as that
 * state is non-null and different from the current one. A timer request creates a numbered
 * TimerContext and schedules its callback on the configured task sequencer. When the timer fires,
 * OnTimer runs only if the current state still matches the state that asked for the timer. Start
 * must run first, because the current state stays null until the start factory fills it.
 */
namespace Call.Manager.State_Machine
{
    using System;
    using System.Runtime.CompilerServices;
    using Contracts;

    internal sealed class ClassStateMachine<TStateInterface> : IClassStateMachine<TStateInterface> where TStateInterface : class, IState<TStateInterface>
    {
        private TStateInterface m_currentState;
        private readonly ClassStateMachineConfig<TStateInterface> m_stateMachineConfig;
        /// <summary>
        /// Counter for timer ids; it is pre-incremented, so the first id is 1.
        /// </summary>
        private ulong m_timerContextId;

        private ITaskSequencer TaskSequencer => m_stateMachineConfig.TaskSequencer;
        private IStateMachineLogger StateMachineLogger => m_stateMachineConfig.StateMachineLogger;
        private ILogger Logger => m_stateMachineConfig.Logger;

        public ClassStateMachine(ClassStateMachineConfig<TStateInterface> stateMachineConfig)
        {
            m_stateMachineConfig = stateMachineConfig;
        }

        private void ChangeState(TStateInterface newState)
        {
            // A null result means stay in the current state; returning the same instance is also
            // not logged as a transition.
            if (newState == null || newState == m_currentState)//no change or state does not change...
                return;

            StateMachineLogger.StateTransition(m_currentState, newState, "");

            m_currentState = newState;
        }

        public ITimerContextWithState<TStateInterface> RequestTimerEvent(IState<TStateInterface> currentState, IRunTimeAccessor runtimeAccessor, uint timeDelayInMilliseconds)
        {
            // The context records the id, the delay and the requesting state; RaiseTimerEvent
            // later compares that state with the current one.
            var context = new TimerContext<TStateInterface>(++m_timerContextId, runtimeAccessor, timeDelayInMilliseconds, currentState);

            TaskSequencer.Schedule(timeDelayInMilliseconds, () => RaiseTimerEvent(context));
            Logger.Trace($"ClassStateMachine RequestTimerEvent - State:<{currentState}> Created a timer Id:<{context.ContextId}>");

            return context;
        }

        public void LogStateEvent(object state, string format, [CallerMemberName]string stateEvent = "")
        {
            StateMachineLogger.StateEvent(state, format, stateEvent);
        }

        public TResult QueryState<TResult>(Func<TStateInterface, TResult> func)
        {
            return func.Invoke(m_currentState);
        }

        private void RaiseTimerEvent(ITimerContextWithState<TStateInterface> context)
        {
            try
            {
                Logger.Start("RaiseTimerEvent", "timer: Id<{0}", context.ContextId);
                // If the machine has moved from state A to state B before A's timer fires and
                // DoesStateEqual reports a mismatch, the timer is ignored and no transition
                // happens.
                if (m_currentState != null && m_currentState.DoesStateEqual(context.HandlingState))
                {
                    ChangeState(m_currentState.OnTimer(context));
                }
                Logger.End("RaiseTimerEvent", "timer Id:<{0}", context.ContextId);
            }
            catch (Exception exception)
            {
                // Exceptions are logged and swallowed here, so they never propagate out of the
                // scheduled callback.
                Logger.Error(exception, "HandlerStateMachine RaiseTimerEvent: Unhandled exception");
            }
        }

        public void CallState(Action<TStateInterface> func)
        {
            func.Invoke(m_currentState);
        }

        public void TransitionState(Func<TStateInterface, TStateInterface> func)
        {
            ChangeState(func.Invoke(m_currentState));
        }

        public void Start()
        {
            // Sets the current state directly, without logging a transition and without the null
            // and same-state checks in ChangeState.
            m_currentState = m_stateMachineConfig.StartFactory.Invoke();
        }
    }
}
