/*
 * Exposes an authorization status evaluation and an event that subscribers use to receive status
 * updates.
 */
namespace ApplicationCore.Authorization
{
    using System;

    public interface IAuthorizationMonitor
    {
        event EventHandler<AuthorizationStatusEventArgs> AuthorizationStatusEvent;

        IAuthorizationStatus EvaluateAuthorizationStatus();
    }
}
