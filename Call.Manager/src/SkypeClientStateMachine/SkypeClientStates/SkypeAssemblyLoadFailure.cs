/*
 * Represents the Skype client state entered after the client assembly fails to load, and retries
 * the load on a timer. Construction requests a timer. When that timer fires, the connector is
 * asked to load the client again. A further load failure requests a fresh timer and returns null
 * instead of a new state, while a successful load, a not-loaded result or an unsupported version
 * each lead to a new state built from the same context.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.EventBroker;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeAssemblyLoadFailure : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;
        /// <summary>
        /// Not readonly: it is replaced on each further load failure, so OnTimer honours only the
        /// most recent timer request.
        /// </summary>
        private ITimerContextWithState<ISkypeClientState> m_retryTimer;
        
        public SkypeAssemblyLoadFailure(ISkypeClientStateParameters stateParams,  SkypeClientNotConnectedContext context, ISkypeClientStateFactory stateFactory, ILogger logger) : base(logger, stateFactory, stateParams)
        {
            m_context = context;
            // Requested during construction, so the first retry is scheduled as soon as the state
            // is built, with no separate entry call.
            m_retryTimer = StateParams.SkypeClientMachine.RequestTimerEvent(this, StateParams.Accessor, 5000);
        }

        public override ISkypeClientState OnSkypeLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeLoaded));
            return StateFactory.CreateSkypeClientStartedStateUnknown(m_context);
        }
        
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeNotLoaded));
            // ClientNotStarted is raised before handing over to the not-started state.
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientNotStarted);
            return StateFactory.CreateSkypeClientNotStarted(m_context);
        }

        public override ISkypeClientState OnSkypeVersionNotSupported()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeVersionNotSupported));
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeClientVersionNotSupported);
            return StateFactory.CreateSkypeClientVersionNotSupported(m_context);
        }
        public override ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnSkypeAssemblyLoadFailure));
            m_retryTimer = StateParams.SkypeClientMachine.RequestTimerEvent(this, StateParams.Accessor, 5000);
            return null;
        }

        public override ISkypeClientState OnTimer(ITimerContext context)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Empty, nameof(OnTimer));
            // Example: construction requests timer A, then a later failure requests B and
            // overwrites m_retryTimer. When A fires, its ContextId differs from B's, so nothing is
            // loaded, and only B firing starts a retry.
            if (context.ContextId != m_retryTimer.ContextId)
            {
                return null;
            }
            // Starts another load attempt and returns null, building no new state here.
            StateParams.Connector.LoadSkypeClient();
            return null;
        }
    }
}
