/*
 * State between login and authorization. It holds the user's own contact and republishes the self
 * contact if it changes while waiting. On authorization it starts the active call machinery and
 * moves to the logged-in state with a new conversation manager; a failed authorization leaves it
 * waiting.
 */
using Call.Manager.SkypeClientStateMachine.Contexts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using SkypeClientVisibility = Contracts.EventBroker.SkypeClientVisibility;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    internal class SkypeClientWaitForAuthorization : SkypeClientStateBase
    {
        /// <summary>
        /// The self contact from login, used as the telemetry username once authorized.
        /// </summary>
        private readonly SkypeClientAuthorizedContext m_context;

        public SkypeClientWaitForAuthorization(
            ISkypeClientStateParameters stateParams,
            SkypeClientAuthorizedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
        }

        public override ISkypeClientState ActionAuthorized(AuthorizationState authorisation)
        {
            // Runs in order: report UserLoggedIn, start the active call state machine, initialise
            // connector resources, then set the telemetry username before writing the startup
            // record with the authorization level.
            StateParams.SkypeClientMachine.LogStateEvent(this, $"Authorisation:<{authorisation}>", "ActionAuthorized");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.UserLoggedIn);

            // start the active call state machine, will initialise the facades used by the call state machine

            StateParams.ActiveCallStateMachine.Start();

            // got an authorisation level, so get the user state

            StateParams.Connector.InitializeResources();

            // record the success

            StateParams.Telemetry.Username = m_context.Self;

            StateParams.Telemetry.WriteStartUp(authorisation);

            // drop through

            // state based authorisation level

            return StateFactory.CreateSkypeClientLoggedIn(
                new SkypeClientLoggedInContext(StateParams.CreateNewConversationManager()));
        }

        /// <summary>
        /// Returns null, so no new state is created and the machine keeps waiting for another
        /// result.
        /// </summary>
        public override ISkypeClientState ActionAuthorizationFailed()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionAuthorizationFailed");

            // staying in this state

            return null;
        }

        /// <summary>
        /// Keeps the published self contact current while waiting. The stored context is not
        /// updated, so telemetry still uses the contact from login.
        /// </summary>
        public override ISkypeClientState OnSelfChanged(ISkypeContact self)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelfChanged");

            StateParams.ApplicationEventBroker.RaiseSelfChanged(StateParams.ContactFactory.CreateSelfContact(self));

            // staying in this state

            return null;
        }
    }
}
