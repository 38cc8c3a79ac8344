/*
 * When the focus manager requests application focus, hides a toast window found by its window
 * class name. It then repeatedly forces the window given to Initialize to the front for two
 * seconds. A new request is ignored while an earlier run is still going, so only one loop runs at
 * a time. The work is started through the dispatcher and the event handler does not await it.
 * Dispose removes the focus-request subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Utilities;
using ViewModels.MainWindow;

namespace Views.WPF.Windows
{
    public class SkypeToastWindowSuppressor : ISkypeToastWindowSuppressor, IDisposable
    {
        private readonly IDispatcher m_dispatcher;
        private readonly IFocusManager m_focusManager;
        private Window m_window;

        public SkypeToastWindowSuppressor(IDispatcher dispatcher, IFocusManager focusManager)
        {
            m_dispatcher = dispatcher;
            m_focusManager = focusManager;
        }

        /// <summary>
        /// Stores the window to raise and starts listening for focus requests, which Dispose
        /// undoes.
        /// </summary>
        public void Initialize(Window window)
        {
            m_window = window;
            m_focusManager.RequestApplicationFocus += OnRequestApplicationFocus;
        }

        private void OnRequestApplicationFocus(object sender, System.EventArgs e)
        {
            // IsCompleted is also true for canceled and faulted tasks, so any finished run, or no
            // run yet, lets a new one begin.
            if (m_currentTask == null || m_currentTask.IsCompleted || m_currentTask.IsCanceled || m_currentTask.IsFaulted)
            {
                m_currentTask = m_dispatcher.InvokeAsync(ForceConsoleOverSkypeToaster).Result; // just grab the task and let it run in the background
            }
        }

        private IntPtr FindSkypeToasterWindow()
        {
            // Looks up a window by class name only; the caller treats IntPtr.Zero as not found.
            return WindowInterop.FindWindow("LyncToastWindowClass", null);
        }

        private Task m_currentTask;

        private async Task ForceConsoleOverSkypeToaster()
        {
            IntPtr toasterWindowHandle = FindSkypeToasterWindow();
            // With no toast window present, nothing is done, not even to the console window.
            if (toasterWindowHandle == IntPtr.Zero)
            {
                return;
            }

            // Hide the Skype toaster window
            NativeMethods.SetWindowPos(toasterWindowHandle, NativeMethods.HWND_TOP, 0, 0, 0, 0, 
                NativeMethods.SetWindowPosFlags.SWP_NOSIZE | 
                NativeMethods.SetWindowPosFlags.SWP_NOMOVE |
                NativeMethods.SetWindowPosFlags.SWP_HIDEWINDOW);
            
            if (m_window == null)
            {
                return;
            }

            // Move the console window in front of the Skype window and activate it
            IntPtr consoleHandle = new WindowInteropHelper(m_window).Handle;
            // A minimized window is restored first, because the z-order calls below do not restore
            // it.
            if (m_window.WindowState == WindowState.Minimized)
            {
                NativeMethods.ShowWindow(consoleHandle, NativeMethods.ShowCommands.SW_RESTORE);
            }

            // Repeats every 100 ms until 2 s have passed, which gives about 20 attempts.
            await RepeatActionEveryUntil(() => ForceWindowToFront(consoleHandle), TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(2000));
        }

        /// <summary>
        /// Setting topmost, then top, then clearing topmost lifts the window above other windows
        /// and leaves it an ordinary non-topmost window.
        /// </summary>
        private static void ForceWindowToFront(IntPtr handle)
        {
            NativeMethods.SetWindowPos(handle, 
                NativeMethods.HWND_TOPMOST, 0, 0, 0, 0, 
                NativeMethods.SetWindowPosFlags.SWP_NOMOVE |
                NativeMethods.SetWindowPosFlags.SWP_NOSIZE |
                NativeMethods.SetWindowPosFlags.SWP_SHOWWINDOW);
            NativeMethods.SetWindowPos(handle, 
                NativeMethods.HWND_TOP, 0, 0, 0, 0, 
                NativeMethods.SetWindowPosFlags.SWP_NOMOVE |
                NativeMethods.SetWindowPosFlags.SWP_NOSIZE |
                NativeMethods.SetWindowPosFlags.SWP_SHOWWINDOW);
            NativeMethods.SetWindowPos(handle, 
                NativeMethods.HWND_NOTOPMOST, 0, 0, 0, 0, 
                NativeMethods.SetWindowPosFlags.SWP_NOMOVE |
                NativeMethods.SetWindowPosFlags.SWP_NOSIZE |
                NativeMethods.SetWindowPosFlags.SWP_SHOWWINDOW);
        }

        public static async Task RepeatActionEveryUntil(Action action, TimeSpan repeatInterval, TimeSpan totalDuration)
        {
            // The token source cancels itself once totalDuration has elapsed.
            await RepeatActionEvery(action, repeatInterval, new CancellationTokenSource(totalDuration).Token);
        }

        /// <summary>
        /// The token is checked only before each action, so the action runs at least once unless
        /// already cancelled. Task.Delay does not get the token, so the last delay can end after
        /// the deadline.
        /// </summary>
        public static async Task RepeatActionEvery(Action action, TimeSpan interval, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                action();
                await Task.Delay(interval);
            }
        }

        public void Dispose()
        {
            m_focusManager.RequestApplicationFocus -= OnRequestApplicationFocus;
        }
    }
}
