/*
 * Builds the SkypeClient, ActiveCall and Layout class state machines in its constructor, each from
 * the same task sequencer and logger, with its own named state-machine logger and its own
 * start-state factory. Being registered as a single instance, these three machines are shared by
 * every consumer.
 */
using Call.Manager.State_Machine;
using Contracts;
using Call.Manager.SkypeClientStateMachine;
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.LayoutStateMachine;

namespace Call.Manager
{
    internal class StateMachines : IStateMachines
    {
        public IClassStateMachine<ISkypeClientState> SkypeClientClassStateMachine { get; }
        public IClassStateMachine<IActiveCallState> ActiveCallClassStateMachine { get; }
        public IClassStateMachine<ILayoutState> LayoutClassStateMachine { get; }

        /// <summary>
        /// stateMachineLoggerFactory comes from Autofac's Func&lt;string, T&gt; support: each call
        /// resolves a new StateMachineLogger, with the string supplied as a typed parameter.
        /// </summary>
        public StateMachines(
            ILogger logger,
            ITaskSequencer taskSequencer,
            System.Func<string, IStateMachineLogger> stateMachineLoggerFactory,
            ISkypeClientStateFactory skypeClientStateFactory,
            IActiveCallStateFactory activeCallStateFactory,
            ILayoutStateFactory layoutStateFactory)
        {
            // The start state is given as a delegate, so this constructor creates no state; each
            // call of it builds a fresh not-connected context for the loading state.
            SkypeClientClassStateMachine = new ClassStateMachineBuilder<ISkypeClientState>()
                .WithTaskSequencer(taskSequencer)
                .WithLogger(logger)
                .WithStateMachineLogger(stateMachineLoggerFactory("SkypeClient"))
                .StartWith(() => skypeClientStateFactory.CreateSkypeClientLoading(new SkypeClientStateMachine.Contexts.SkypeClientNotConnectedContext()))
                .Build();

            ActiveCallClassStateMachine = new ClassStateMachineBuilder<IActiveCallState>()
                .WithTaskSequencer(taskSequencer)
                .WithLogger(logger)
                .WithStateMachineLogger(stateMachineLoggerFactory("ActiveCall"))
                .StartWith(activeCallStateFactory.CreateActiveCallNoActiveCalls)
                .Build();

            LayoutClassStateMachine = new ClassStateMachineBuilder<ILayoutState>()
                .WithTaskSequencer(taskSequencer)
                .WithLogger(logger)
                .WithStateMachineLogger(stateMachineLoggerFactory("Layout"))
                .StartWith(layoutStateFactory.CreateNoActiveCalls)
                .Build();
        }
    }
}
