/*
 * Writes trace lines for state transitions and state events, tagged with the machine name given at
 * construction. States are named by their runtime type name, or "null" if absent. A null logger
 * turns both methods into no-ops.
 */
namespace Call.Manager.State_Machine
{
    using Contracts;

    internal class StateMachineLogger : IStateMachineLogger
    {
        private ILogger Logger { get; }
        private string SmName { get; }

        public StateMachineLogger(ILogger logger, string smName)
        {
            Logger = logger;
            SmName = smName;
        }

        public void StateTransition(object stateFrom, object stateTo, string format, params object[] args)
        {
            // The format and args are merged with string.Format before logging, so an empty format
            // leaves an empty tail after the "==" marker.
            Logger?.Trace(" -{2}- State Transition:<{0}> --> <{1}> == {3}", stateFrom?.GetType().Name ?? "null", stateTo?.GetType().Name ?? "null", SmName, string.Format(format, args));
        }

        public void StateEvent(object state, string format, string stateEvent = "")
        {
            // Unlike StateTransition, the format text here is logged as given and is not combined
            // with any arguments.
            Logger?.Trace(" -{1}- State Event:<{2}> State:<{0}> == {3}", state?.GetType().Name ?? "null", SmName, stateEvent, format);
        }
    }
}
