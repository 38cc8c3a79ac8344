using System;

namespace Utilities
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Disposes the object when it implements IDisposable; anything else, null included, is
        /// left alone.
        /// </summary>
        public static void DisposeIfDisposable(this object item)
        {
            (item as IDisposable)?.Dispose();
        }
    }
}
