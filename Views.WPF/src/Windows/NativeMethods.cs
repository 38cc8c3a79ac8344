/*
 * Declares the user32 functions and constants the window code calls. WindowInterop reads a
 * window's extended style with GetWindowLong, ORs in WS_EX_TOOLWINDOW or WS_EX_TRANSPARENT, and
 * writes it back with SetWindowLong.
 */
using System;
using System.Runtime.InteropServices;

namespace Views.WPF.Windows
{
    /// <summary>
    /// The user32 calls the window code makes. They need Windows; elsewhere a call throws
    /// DllNotFoundException or EntryPointNotFoundException.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// These are the special insert-after values of SetWindowPos: the top of the Z order, above
        /// every non-topmost window, and back behind the topmost windows.
        /// </summary>
        public static readonly IntPtr HWND_TOP = new IntPtr(0);
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        /// <summary>
        /// GWL_EXSTYLE is the index of the extended style. Because that style is a 32-bit value,
        /// the int forms of GetWindowLong and SetWindowLong also work in 64-bit processes.
        /// </summary>
        public const int GWL_EXSTYLE = -20;
        public const int WS_EX_TRANSPARENT = 0x00000020;
        public const int WS_EX_TOOLWINDOW = 0x00000080;

        /// <summary>
        /// The flags combine. For example, SWP_NOSIZE | SWP_NOMOVE changes only the Z order or
        /// visibility, and the x, y, cx and cy arguments are then ignored.
        /// </summary>
        [Flags]
        public enum SetWindowPosFlags : uint
        {
            SWP_NOSIZE = 0x0001,
            SWP_NOMOVE = 0x0002,
            SWP_SHOWWINDOW = 0x0040,
            SWP_HIDEWINDOW = 0x0080,
        }

        public enum ShowCommands
        {
            SW_RESTORE = 9,
        }

        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error gives the cause when the call returns
        /// false.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);

        /// <summary>
        /// Takes the insert-after handle as a number, so a literal 0 (HWND_TOP) can be passed.
        /// </summary>
        public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags)
        {
            return SetWindowPos(hWnd, new IntPtr(hWndInsertAfter), x, y, cx, cy, uFlags);
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, ShowCommands nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
