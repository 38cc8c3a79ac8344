/*
 * State entered when the client is reported as not loaded while running or logged in. Like the
 * not-started state, it retries loading on a timer: a timer is requested on entry and after each
 * further OnSkypeNotLoaded, and only the latest one triggers LoadSkypeClient. A successful load
 * goes to the started-state-unknown state. Version and assembly failures raise their health states
 * and move on. Changes to the selected search contact are logged and ignored.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientShutdown : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;
        /// <summary>
        /// The latest timer request. OnTimer compares incoming events against its ContextId.
        /// </summary>
        private ITimerContextWithState<ISkypeClientState> m_retryTimer;

        public SkypeClientShutdown(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
            // Requests the first timer on entry, passing 5000u.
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
        /// Another failed load re-arms the timer and returns null, so no new state is created.
        /// </summary>
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");

            // drop through

            m_retryTimer = StateParams.SkypeClientMachine.RequestTimerEvent(
                this,
                StateParams.Accessor,
                5000u);

            // drop through

            return null;
        }

        public override ISkypeClientState OnSkypeVersionNotSupported()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeVersionNotSupported");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeClientVersionNotSupported);

            return StateFactory.CreateSkypeClientVersionNotSupported(m_context);
        }

        public override ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeAssemblyLoadFailure");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeAssemblyLoadFailure);

            return StateFactory.CreateSkypeAssemblyLoadFailure(m_context);
        }

        /// <summary>
        /// Logged only; returns null without forwarding the contact anywhere.
        /// </summary>
        public override ISkypeClientState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelectedSearchContactChanged");

            return null;
        }

        /// <summary>
        /// Only the latest timer request triggers a load. Events from replaced requests are
        /// ignored.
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

        /// <summary>
        /// Only starts the client; the state is unchanged.
        /// </summary>
        public override void ActionStartSkypeClient()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionStartSkypeClient");

            StateParams.Starter.StartClient();
        }
    }
}
