/*
 * State for a Skype client that is not running or not loaded. It requests a timer on entry and on
 * each OnSkypeNotLoaded; each matching timer event asks the connector to load the client again
 * while staying in this state. A load moves on to the started-state-unknown state. Version and
 * assembly failures raise their health states and move to their own states.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientNotStarted : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;
        /// <summary>
        /// The latest timer request. Its ContextId identifies the only timer event this state acts
        /// on.
        /// </summary>
        private ITimerContextWithState<ISkypeClientState> m_retryTimer;

        public SkypeClientNotStarted(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
            // Requests the first timer as soon as the state is created, passing 5000u to
            // RequestTimerEvent.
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
        /// A failed load re-arms the timer and stays here, so load attempts repeat for as long as
        /// loads keep failing.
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
        /// Timer events whose ContextId differs from the latest request, such as one replaced by a
        /// re-arm, are ignored.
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
