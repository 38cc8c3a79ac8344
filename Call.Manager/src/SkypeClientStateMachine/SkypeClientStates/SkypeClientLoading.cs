/*
 * Handles the Skype client state in which the client is being loaded. The startup check asks the
 * connector to load the client, and the load outcome selects the next state. A successful load
 * goes to the started-state-unknown state with no health event. A not-loaded result, an assembly
 * load failure or an unsupported version each raise the matching application state on the health
 * broker before the next state is created, and the same not-connected context is passed to
 * whichever state follows.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.EventBroker;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientLoading : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;
        public SkypeClientLoading(ISkypeClientStateParameters stateParams, SkypeClientNotConnectedContext context, ISkypeClientStateFactory stateFactory, ILogger logger) : base(logger, stateFactory, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Only starts the load and returns null, so no new state is built before one of the
        /// outcome handlers below runs.
        /// </summary>
        public override ISkypeClientState CheckStateAtStartup()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(CheckStateAtStartup));
            StateParams.Connector.LoadSkypeClient();
            return null;
        }
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeNotLoaded));
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientNotStarted);
            return StateFactory.CreateSkypeClientNotStarted(m_context);
        }
        /// <summary>
        /// Unlike the other outcomes, no application state is raised on the health broker here.
        /// </summary>
        public override ISkypeClientState OnSkypeLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeLoaded));
            return StateFactory.CreateSkypeClientStartedStateUnknown(m_context);
        }

        public override ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeAssemblyLoadFailure));
            // SkypeAssemblyLoadFailure is raised here, on first failure; the failure state does not
            // raise it again on its own retries.
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeAssemblyLoadFailure);
            return StateFactory.CreateSkypeAssemblyLoadFailure(m_context);
        }

        public override ISkypeClientState OnSkypeVersionNotSupported()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeVersionNotSupported));
            // SkypeClientVersionNotSupported is raised before the version-not-supported state takes
            // over.
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeClientVersionNotSupported);
            return StateFactory.CreateSkypeClientVersionNotSupported(m_context);
        }
    }
}
