/*
 * Declares the Win32 entry points, each with the one enum value it needs: a system metric that is
 * nonzero in a remote session, and a session query for the client name along with the call that
 * frees its buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Utilities.Windows
{
    /// <summary>
    /// The Win32 calls RunTimeAccessor makes to find a remote desktop client's name.
    /// </summary>
    internal static class NativeMethods
    {
        internal enum SystemMetric
        {
            SM_REMOTESESSION = 0x1000
        }

        internal enum WtsInfoClass
        {
            WTSClientName = 10
        }

        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(SystemMetric metric);

        /// <summary>
        /// CharSet.Ansi binds the ANSI form of the call, so the returned buffer holds ANSI text.
        /// </summary>
        [DllImport("wtsapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool WTSQuerySessionInformation(IntPtr serverHandle, int sessionId, WtsInfoClass infoClass,
                                                               out IntPtr buffer, out uint bytesReturned);

        [DllImport("wtsapi32.dll")]
        internal static extern void WTSFreeMemory(IntPtr memory);
    }
}
