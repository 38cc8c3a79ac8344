using System;
using System.Windows;
using System.Windows.Interop;

namespace Views.WPF.Windows
{
    /// <summary>
    /// Win32 window operations that WPF does not expose.
    /// </summary>
    public static class WindowInterop
    {
        /// <summary>
        /// Returns the handle of the first top-level window with the class and title given (null
        /// matches any), or IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            return NativeMethods.FindWindow(className, windowName);
        }

        /// <summary>
        /// A tool window stays out of the taskbar and the Alt+Tab list.
        /// </summary>
        public static void MakeToolWindow(Window window)
        {
            AddExtendedStyle(window, NativeMethods.WS_EX_TOOLWINDOW);
        }

        /// <summary>
        /// Mouse input passes through the window to whatever lies beneath it.
        /// </summary>
        public static void MakeHitTestTransparent(Window window)
        {
            AddExtendedStyle(window, NativeMethods.WS_EX_TRANSPARENT);
        }

        /// <summary>
        /// The handle is created here if the window has not been shown yet, so the style holds from
        /// the first show.
        /// </summary>
        private static void AddExtendedStyle(Window window, int style)
        {
            var handle = new WindowInteropHelper(window).EnsureHandle();
            var current = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_EXSTYLE, current | style);
        }
    }
}
