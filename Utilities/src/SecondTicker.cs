using System;
using System.Timers;

namespace Utilities
{
    /// <summary>
    /// Raises OnTick once per second on a thread-pool thread, from its creation until the
    /// container that owns it is disposed. The call view models refresh their timers on it.
    /// </summary>
    public class SecondTicker : ISecondTicker, IDisposable
    {
        private readonly Timer m_timer = new Timer(1000);

        public SecondTicker()
        {
            m_timer.Elapsed += OnElapsed;
            m_timer.Start();
        }

        public event EventHandler OnTick;

        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            OnTick.Raise(this);
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }
}
