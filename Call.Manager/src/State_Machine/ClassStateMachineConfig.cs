/*
 * An immutable bundle of the logger, task sequencer, state machine logger and start factory handed
 * to ClassStateMachine, which reads them through its own properties. Values are stored as given,
 * with no null checks.
 */
using System;

namespace Call.Manager.State_Machine
{
    using Contracts;

    internal class ClassStateMachineConfig<TStateInterface>
    {
        public ILogger Logger { get; }

        public ITaskSequencer TaskSequencer { get; }

        public IStateMachineLogger StateMachineLogger { get; }

        public Func<TStateInterface> StartFactory { get; }

        public ClassStateMachineConfig(ILogger logger, ITaskSequencer taskSequencer, IStateMachineLogger stateMachineLogger, Func<TStateInterface> startFactory)
        {
            Logger = logger;
            TaskSequencer = taskSequencer;
            StateMachineLogger = stateMachineLogger;
            StartFactory = startFactory;
        }
    }
}
