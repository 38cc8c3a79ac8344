using System;
using System.Reactive.Linq;

namespace Utilities
{
    /// <summary>
    /// One shared tick stream, ten times a second, for the colour transitions of the waiting and
    /// handled calls. It runs while anyone is subscribed; subscribers move to the UI themselves.
    /// </summary>
    public class UITransitionTicker : IUITransitionTicker
    {
        private readonly IObservable<long> m_ticker = System.Reactive.Linq.Observable.Interval(TimeSpan.FromMilliseconds(100))
                                                                                      .Publish()
                                                                                      .RefCount();

        public IObservable<long> GetTicker()
        {
            return m_ticker;
        }
    }
}
