/*
 * A fluent builder that collects a logger, a task sequencer, a state machine logger and a start
 * factory, then packs them into a ClassStateMachineConfig for a new ClassStateMachine. Each With
 * method overwrites its value and returns the same builder, so calls can be chained in any order
 * before Build. Any value that is never set stays null. StartNowWith makes Build call Start at
 * once, while StartWith leaves starting to the caller.
 */
using System;

namespace Call.Manager.State_Machine
{
    using Contracts;

    internal class ClassStateMachineBuilder<TStateInterface> where TStateInterface : class, IState<TStateInterface>
    {
        private ILogger Logger { get; set; }
        private ITaskSequencer TaskSequencer { get; set; }
        private IStateMachineLogger StateMachineLogger { get; set; }
        private Func<TStateInterface> StartFactory { get; set; }

        private bool StartNow { get; set; }

        public ClassStateMachineBuilder()
        {
            StartNow = false;
        }

        public ClassStateMachineBuilder<TStateInterface> WithTaskSequencer(ITaskSequencer taskSequencer)
        {
            TaskSequencer = taskSequencer;
            return this;
        }

        public ClassStateMachineBuilder<TStateInterface> WithLogger(ILogger logger)
        {
            Logger = logger;
            return this;
        }

        public ClassStateMachineBuilder<TStateInterface> WithStateMachineLogger(IStateMachineLogger stateMachineLogger)
        {
            StateMachineLogger = stateMachineLogger;
            return this;
        }

        public ClassStateMachineBuilder<TStateInterface> StartWith(Func<TStateInterface> func)
        {
            StartFactory = func;
            return this;
        }

        /// <summary>
        /// Sets the same factory as StartWith but also flags an immediate start; a later StartWith
        /// call changes the factory yet leaves this flag set.
        /// </summary>
        public ClassStateMachineBuilder<TStateInterface> StartNowWith(Func<TStateInterface> func)
        {
            StartFactory = func;
            StartNow = true;
            return this;
        }

        public ClassStateMachine<TStateInterface> Build()
        {
            var instance = new ClassStateMachine<TStateInterface>(new ClassStateMachineConfig<TStateInterface>(Logger, TaskSequencer, StateMachineLogger, StartFactory));
            // Starting here runs the start factory before the machine is returned, so the machine
            // already has a current state.
            if (StartNow)
            {
                instance.Start();
            }
            return instance;
        }
    }
}
