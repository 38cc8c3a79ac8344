/*
 * State for a client whose version is not supported. It keeps retrying the load on a timer and
 * re-arms when the version is reported unsupported again. A successful load goes to
 * started-state-unknown, an unload to not-started, and an assembly failure to its own state.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientVersionNotSupported : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;
        private ITimerContextWithState<ISkypeClientState> m_retryTimer;

        public SkypeClientVersionNotSupported(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
            // Requests the first timer on entry.
            m_retryTimer = StateParams.SkypeClientMachine.RequestTimerEvent(
                this,
                StateParams.Accessor,
                5000u);
        }

        public override ISkypeClientState OnSkypeLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeLoaded");

            return StateFactory.CreateSkypeClientStartedStateUnknown(m_context);
        }

        /// <summary>
        /// An unloaded client is reported as ClientNotStarted rather than ClientShutdown and moves
        /// to the not-started state.
        /// </summary>
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientNotStarted);

            return StateFactory.CreateSkypeClientNotStarted(m_context);
        }

        /// <summary>
        /// A repeated unsupported report re-arms the timer and stays here without raising the
        /// health state again.
        /// </summary>
        public override ISkypeClientState OnSkypeVersionNotSupported()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeVersionNotSupported");

            // drop through

            m_retryTimer = StateParams.SkypeClientMachine.RequestTimerEvent(
                this,
                StateParams.Accessor,
                5000u);

            // drop through 

            return null;
        }

        public override ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeAssemblyLoadFailure");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeAssemblyLoadFailure);

            return StateFactory.CreateSkypeAssemblyLoadFailure(m_context);
        }

        /// <summary>
        /// Only the latest timer request triggers a load; older timer events are ignored.
        /// </summary>
        public override ISkypeClientState OnTimer(ITimerContext context)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnTimer");

            if (context.ContextId != m_retryTimer.ContextId)
            { // its an old timer
                return null;
            }

            // drop through

            StateParams.Connector.LoadSkypeClient();

            // staying in this state

            return null;
        }
    }
}
