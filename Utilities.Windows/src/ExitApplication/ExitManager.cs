/*
 * Shuts the application down once. The first InitiateExit sets IsShuttingDown and runs each
 * IExitAction's teardown on a thread-pool thread. It then closes the process's main window and
 * calls Application.Shutdown. Any later call returns at once.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Contracts.ExitApp;

namespace Utilities.Windows.ExitApplication
{
    public class ExitManager : IExitManager
    {
        private readonly IEnumerable<IExitAction> m_exitActions;

        public ExitManager(IEnumerable<IExitAction> exitActions)
        {
            m_exitActions = exitActions;
        }

        public bool IsShuttingDown { get; private set; }

        /// <summary>
        /// Being async void, callers cannot await completion. The await resumes on the caller's
        /// synchronization context, which Application.Shutdown needs when this is called from the
        /// UI thread.
        /// </summary>
        public async void InitiateExit()
        {
            if (IsShuttingDown)
                return;

            IsShuttingDown = true;

            await Task.Run(() =>
            {
                foreach (var exitAction in m_exitActions)
                {
                    exitAction.PerformTearDown();
                }
            });

            using (var currentProcess = Process.GetCurrentProcess())
            {
                currentProcess.CloseMainWindow();
                currentProcess.Close();
            }

            if (Application.Current != null)
                Application.Current.Shutdown();
        }
    }
}
