/*
 * Provides an observable sequence of long tick values.
 */
using System;

namespace Utilities
{
    public interface IUITransitionTicker
    {
        IObservable<long> GetTicker();
    }
}
