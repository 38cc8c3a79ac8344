/*
 * Logs an error when a state receives an event or transition it does not handle, using the
 * caller's member name as the event name. UnHandledStateTransition returns default(T), which is
 * null for a reference type; if that null reaches ClassStateMachine.ChangeState, it is treated as
 * no change.
 */
using System.Runtime.CompilerServices;

namespace Call.Manager.State_Machine
{
    using Contracts;

    internal class HandleUnHandled : IHandleUnHandled
    {
        private readonly ILogger m_logger;

        public HandleUnHandled(ILogger logger)
        {
            m_logger = logger;
        }

        public void UnHandledStateEvent(string stateName, [CallerMemberName]string eventName = "")
        {
            m_logger.Error(" -{0}- State Unhandled Event - <{1}>", stateName, eventName);
        }

        public T UnHandledStateTransition<T>(string stateName, [CallerMemberName]string eventName = "")
        {
            m_logger.Error(" -{0}- State Unhandled Transition - <{1}>", stateName, eventName);
            return default(T);
        }
    }
}
