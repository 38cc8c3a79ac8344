using Autofac;
using Call.Manager.SkypeClientStateMachine.Contexts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    /// <summary>
    /// State entered after the client reports it is not loaded or the user logs out; only a fresh
    /// login or the client going away moves it on.
    /// </summary>
    internal class SkypeClientLoggedOut : SkypeClientStateBase
    {
        private readonly SkypeClientNotConnectedContext m_context;

        public SkypeClientLoggedOut(
            ISkypeClientStateParameters stateParams,
            SkypeClientNotConnectedContext context,
            ISkypeClientStateFactory stateFactory,
            ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// Consultative transfers are only possible in Skype clients logged out as a result of an incoming call intiated by
        /// the Consultative TransferUserAgent.
        /// 
        /// The Skype client will log back in after the owner of the consultative transfer has ended the call.
        /// 
        /// If the UserAgent does not end the call fast enough Skype will log back in before the call has ended.
        /// </summary>
        public override ISkypeClientState OnUserLoggedIn(ISkypeContact self)
        {
            // Same login sequence as the other not-connected states: publish self, report health,
            // then ask for authorisation.
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnUserLoggedIn");

            StateParams.ApplicationEventBroker.RaiseSelfChanged(StateParams.ContactFactory.CreateSelfContact(self));

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.UserLoggedIn);

            // The call manager's own callbacks are passed in, so the authorisation result comes
            // back as ActionAuthorized or ActionAuthorizationFailed on whichever state is current.
            StateParams.ApplicationEventBroker.RaiseVerifyAuthorization(
                StateParams.ContactFactory.CreateSelfContact(self),
                StateParams.CallManager.ActionAuthorized,
                StateParams.CallManager.ActionAuthorizationFailed);

            // Self is carried forward so the authorised state can record the user name once
            // authorisation succeeds.
            return StateFactory.CreateSkypeClientWaitForAuthorization(
                new SkypeClientAuthorizedContext(self));
        }

        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");

            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientShutdown);

            // The shutdown state starts its own retry timer, so the client keeps being reloaded
            // from there.
            return StateFactory.CreateSkypeClientShutdown(m_context);
        }

        /// <summary>
        /// Events listed below are logged and ignored; returning null keeps the machine in this
        /// state.
        /// </summary>
        public override ISkypeClientState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelectedSearchContactChanged");

            return null;
        }

        public override ISkypeClientState OnUserNotLoggedOn()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnUserNotLoggedOn");

            return null;
        }

        public override ISkypeClientState OnSelfChanged(ISkypeContact self)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelfChanged");

            return null;
        }

        public override ISkypeClientState OnSearchCancelled(int queryId)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSearchCancelled");

            return null;
        }
    }
}
