/*
 * Batch action that verifies authorization when the application event broker emits a
 * VerifyAuthorization request. The constructor subscribes to the connectable observable, but
 * nothing flows until Execute connects it. Each request stores the caller's success and failure
 * callbacks and then triggers an evaluation. The resulting status event invokes one of those
 * callbacks.
 */
namespace ApplicationCore.Authorization
{
    using Contracts;
    using System;
    using System.Reactive.Subjects;
    using Contracts.EventBroker;

    public class StartupAuthorizationService : IBatchAction, INamedAction
    {
        private readonly IAuthorizationMonitor m_authorizationMonitor;
        private readonly ILogger m_logger;
        private readonly IConnectableObservable<AuthorizationArgs> m_authorizationObservable;

        private Action<AuthorizationState> m_actionAuthorized;
        private Action m_actionAuthorizationFailed;

        public StartupAuthorizationService(IApplicationEventBroker applicationEventBroker, IAuthorizationMonitor authorizationMonitor, ILogger logger)
        {
            m_authorizationMonitor = authorizationMonitor;
            m_logger = logger;

            m_authorizationObservable = applicationEventBroker.VerifyAuthorization;
            m_authorizationObservable.Subscribe(VerifyAuthorizationInternal);
        }

        private void VerifyAuthorizationInternal(AuthorizationArgs authorizationArgs)
        {
            // Removing the handler before adding it keeps exactly one handler attached, however
            // many requests arrive.
            m_authorizationMonitor.AuthorizationStatusEvent -= OnAuthorizationStatusEvent;
            m_authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;

            // Each request overwrites the callbacks stored by the previous request.
            m_actionAuthorized = authorizationArgs.ActionAuthorized;
            m_actionAuthorizationFailed = authorizationArgs.ActionAuthorizationFailed;

            m_authorizationMonitor.EvaluateAuthorizationStatus();
        }

        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            var authStatus = e.AuthorizationStatus;
            // Only expired or unknown statuses fail. Every other status passes its state to the
            // success callback.
            if (authStatus.IsExpired || authStatus.IsUnknown)
            {
                m_actionAuthorizationFailed?.Invoke();
            }
            else
            {
                m_actionAuthorized?.Invoke(authStatus.State);
            }

            m_logger.Trace($"Licensing: State=<{authStatus.State}>, Days left=<{authStatus.DaysLeft}>, Explanation=<{authStatus.Explanation}>");
        }

        public void Execute()
        {
            // Connect starts delivery from the broker to the subscription made in the constructor.
            m_authorizationObservable.Connect();
        }

        public string ActionName => @"StartupAuthorizationService";
        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.VerifyAuthorisation;
    }
}
