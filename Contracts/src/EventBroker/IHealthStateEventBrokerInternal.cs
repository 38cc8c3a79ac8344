/*
 * Declares the application state change event and its Raise method, which takes an
 * ApplicationState value.
 */
using System;

namespace Contracts.EventBroker
{
    public interface IHealthStateEventBrokerInternal
    {
        event EventHandler<ApplicationStateChangedArgs> ApplicationStateChangedInternal;
        void RaiseApplicationStateChanged(ApplicationState applicationState);
    }
}
