/*
 * State for a running Skype client with no user logged in. A login publishes the user and requests
 * authorization before moving to the wait-for-authorization state. If the client goes away, it
 * moves to the shutdown state.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using SkypeClientVisibility = Contracts.EventBroker.SkypeClientVisibility;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientNotLoggedIn : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;

        public SkypeClientNotLoggedIn(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Publishes the self contact, reports UserLoggedIn, then requests verification with the
        /// call manager's ActionAuthorized and ActionAuthorizationFailed as result callbacks. Last,
        /// it switches to the wait state with the self contact carried along.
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
        /// The client is already in this state, so nothing is logged or raised and null is
        /// returned.
        /// </summary>
        public override ISkypeClientState OnUserNotLoggedOn()
        {
            return null;
        }

        /// <summary>
        /// Reports ClientShutdown and hands the same context to the shutdown state.
        /// </summary>
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientShutdown);

            return StateFactory.CreateSkypeClientShutdown(m_context);
        }
    }
}
