using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// A request to authorise the signed-in user. The handler answers through exactly one of the
    /// two callbacks: ActionAuthorized with the resulting state, or ActionAuthorizationFailed.
    /// </summary>
    public class AuthorizationArgs : EventArgs
    {
        public AuthorizationArgs(IUIContact loggedInUser, Action<AuthorizationState> actionAuthorized, Action actionAuthorizationFailed)
        {
            LoggedInUser = loggedInUser;
            ActionAuthorized = actionAuthorized;
            ActionAuthorizationFailed = actionAuthorizationFailed;
        }

        public IUIContact LoggedInUser { get; }
        public Action<AuthorizationState> ActionAuthorized { get; }
        public Action ActionAuthorizationFailed { get; }
    }
}
