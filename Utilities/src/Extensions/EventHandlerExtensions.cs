using System;

namespace Utilities
{
    /// <summary>
    /// Raises an event through a copy of its delegate, so a handler detached on another thread
    /// between the check and the call cannot cause a null invocation. With no handler attached
    /// nothing happens.
    /// </summary>
    public static class EventHandlerExtensions
    {
        public static void Raise(this EventHandler handler, object sender = null)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void Raise<T>(this EventHandler<T> handler, object sender, T args)
        {
            handler?.Invoke(sender, args);
        }
    }
}
