/*
 * Wraps the authorization service so that every evaluation also notifies listeners.
 * EvaluateAuthorizationStatus asks the service for the combined status, raises
 * AuthorizationStatusEvent with it, and returns that same status object to the caller.
 */
using System;
using Utilities;

namespace ApplicationCore.Authorization
{
    public class AuthorizationMonitor : IAuthorizationMonitor
    {
        private readonly IAuthorizationService m_authorizationService;

        public AuthorizationMonitor(IAuthorizationService authorizationService)
        {
            m_authorizationService = authorizationService;
        }

        public event EventHandler<AuthorizationStatusEventArgs> AuthorizationStatusEvent;

        public IAuthorizationStatus EvaluateAuthorizationStatus()
        {
            IAuthorizationStatus authorizationStatus = m_authorizationService.EvaluateAuthorizationPredicates();
            AuthorizationStatusEvent.Raise(this, new AuthorizationStatusEventArgs(authorizationStatus));
            return authorizationStatus;
        }
    }
}
