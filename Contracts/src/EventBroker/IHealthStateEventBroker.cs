/*
 * Declares one observable that reports application state changes as ApplicationStateChangedArgs.
 */
using System;

namespace Contracts.EventBroker
{
    public interface IHealthStateEventBroker
    {
        IObservable<ApplicationStateChangedArgs> ApplicationStateChanged { get; }
    }
}
