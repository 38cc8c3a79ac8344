/*
 * State for a client that has loaded but whose login status is not yet known. The first report
 * decides the next state: a login publishes the user and starts authorization, and a logged-out
 * report goes to not-logged-in. An unload, an unsupported version or an assembly failure each go
 * to their own state. Each transition raises the matching application state on the health broker
 * before the new state is created.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using SkypeClientVisibility = Contracts.EventBroker.SkypeClientVisibility;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientStartedStateUnknown : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;

        public SkypeClientStartedStateUnknown(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Publishes the self contact, reports UserLoggedIn and requests verification with the call
        /// manager's result callbacks. It then waits for authorization, carrying the self contact.
        /// </summary>
        public override ISkypeClientState OnUserLoggedIn(ISkypeContact self)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnUserLoggedIn");

            StateParams.ApplicationEventBroker.RaiseSelfChanged(StateParams.ContactFactory.CreateSelfContact(self));

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.UserLoggedIn);

            StateParams.ApplicationEventBroker.RaiseVerifyAuthorization(
                StateParams.ContactFactory.CreateSelfContact(self),
                StateParams.CallManager.ActionAuthorized,
                StateParams.CallManager.ActionAuthorizationFailed);

            return StateFactory.CreateSkypeClientWaitForAuthorization(
                new SkypeClientAuthorizedContext(self));
        }
        
        /// <summary>
        /// Reports UserLoggedOut and moves to not-logged-in with the same context; that state then
        /// waits for OnUserLoggedIn.
        /// </summary>
        public override ISkypeClientState OnUserNotLoggedOn()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnUserNotLoggedOn");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.UserLoggedOut);

            return StateFactory.CreateSkypeClientNotLoggedIn(m_context);
        }

        /// <summary>
        /// Goes to the shutdown state, which retries loading on its timer.
        /// </summary>
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientShutdown);

            return StateFactory.CreateSkypeClientShutdown(m_context);
        }

        /// <summary>
        /// Goes to the version-not-supported state, which keeps retrying the load.
        /// </summary>
        public override ISkypeClientState OnSkypeVersionNotSupported()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeVersionNotSupported");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeClientVersionNotSupported);

            return StateFactory.CreateSkypeClientVersionNotSupported(m_context);
        }

        /// <summary>
        /// Reports the failure before moving, so health listeners see it first.
        /// </summary>
        public override ISkypeClientState OnSkypeAssemblyLoadFailure()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeAssemblyLoadFailure");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.SkypeAssemblyLoadFailure);

            return StateFactory.CreateSkypeAssemblyLoadFailure(m_context);
        }
    }
}
