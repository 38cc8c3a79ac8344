/*
 * Tracks every live command instance, periodically raises each one's InternalCanExecuteChanged on
 * a UI dispatcher, and publishes a static execution event for telemetry. Each constructor call
 * adds a weak reference to a shared static list. After Start supplies the dispatcher, a 500 ms
 * timer schedules Refresh on that dispatcher at background priority. Refresh raises the event on
 * each surviving command and prunes the ones that were collected. The lock and the stored task
 * allow at most one refresh to be pending at a time. Stop sets a shutdown flag that halts new
 * scheduling and any sweep in progress, then waits for the last refresh.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;



namespace Utilities
{
    public class CommandTracker
    {
        private readonly string                 m_trackingName;
        private readonly string                 m_telemetryTag;

        /// <summary>
        /// Weak references keep registration from holding commands alive; entries whose target was
        /// collected are removed during Refresh.
        /// </summary>
        private static readonly List<WeakReference>     m_commands;
        private static readonly System.Timers.Timer     m_refreshTimer;
        private static          bool                    m_isRepeatRefreshQueued;
        /// <summary>
        /// Set by Start; while it is null, RaiseCanExecuteChanged does nothing and Stop returns
        /// right after stopping the timer.
        /// </summary>
        private static          Dispatcher              m_dispatcher;
        private static          Task                    m_currentRefreshTask;
        private static readonly object                  m_refreshSync;
        private static          bool                    m_isShuttingDown;
        private static readonly TaskCompletionSource<object> m_shutdownSource;



        public static event EventHandler<CommandEventArgs> CommandExecuted;
        protected event EventHandler InternalCanExecuteChanged;



        protected CommandTracker(string trackingName, string telemetryTag)
        {
            // The tracking name is required because it goes into every CommandEventArgs; the
            // telemetry tag is not checked and may be null.
            if (string.IsNullOrWhiteSpace(trackingName))
            {
                throw new ArgumentException("Commands must have a valid tracking name to enable generation of telemetry data", "trackingName");
            }

            m_trackingName = trackingName;
            m_telemetryTag = telemetryTag;
            // Registering here puts every derived command into the periodic refresh with no
            // further call.
            m_commands.Add(new WeakReference(this));
        }



        static CommandTracker()
        {
            m_commands              = new List<WeakReference>();
            m_refreshTimer          = new System.Timers.Timer(500);
            m_refreshSync           = new object();
            // Starts as an already completed task so that the first timer tick may schedule a
            // refresh.
            m_currentRefreshTask    = Task.FromResult<object>(null);
            m_shutdownSource        = new TaskCompletionSource<object>();
        }



        internal static void Start(Dispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
            // Checking Enabled stops a repeated Start from subscribing the handler twice, though a
            // repeated call still replaces the dispatcher.
            if (!m_refreshTimer.Enabled)
            {
                m_refreshTimer.Elapsed += OnTimerElapsed;
                m_refreshTimer.Start();
            }
        }



        internal static async void Stop(int timeout)
        {
            // The flag is set first so that it stops both new scheduling in OnTimerElapsed and the
            // loop of a refresh that is already running.
            m_isShuttingDown = true;
            m_refreshTimer.Elapsed -= OnTimerElapsed;
            m_refreshTimer.Stop();
            m_shutdownSource.TrySetResult(null);

            if (m_dispatcher == null)
            {
                return;
            }

            try
            {
                // On the dispatcher thread a blocking Wait could never finish, because the refresh
                // is queued on that same thread, so the task is awaited instead. Other threads
                // block for at most timeout milliseconds.
                if (m_dispatcher.CheckAccess())
                {
                    if (m_currentRefreshTask == null)
                    {
                        return;
                    }
                    if (m_currentRefreshTask.IsCompleted == false)
                    {
                        await m_currentRefreshTask;
                    }
                }
                else
                {
                    m_currentRefreshTask.Wait(timeout);
                }
            }
            catch
            {

            }
        }



        private static void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (m_refreshSync)
            {
                // Skips this tick if the previous refresh is still queued or running, so slow
                // refreshes never pile up on the dispatcher.
                if(m_isShuttingDown == false && m_currentRefreshTask.IsCompleted == true && m_isRepeatRefreshQueued == false)
                {
                    // Background priority lets input and rendering run before the sweep does.
                    m_currentRefreshTask = m_dispatcher.InvokeAsync(Refresh, DispatcherPriority.Background).Task;
                }
            }
        }



        private static void Refresh()
        {
            try
            {
                // Walking backwards lets RemoveAt drop a dead entry without shifting any entry not
                // yet visited.
                for(int i = m_commands.Count - 1; i >= 0; i--)
                {
                    if(m_isShuttingDown == true)
                    {
                        break;
                    }

                    var command     = m_commands[i]?.Target as CommandTracker;
                    if(command != null)
                    {
                        command.InternalCanExecuteChanged.Raise(command);
                    }
                    else
                    {
                        m_commands.RemoveAt(i);
                    }
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch
            {

            }
        }



        public void RaiseCanExecuteChanged()
        {
            if(m_dispatcher == null)
            {
                return;
            }

            // On the dispatcher thread the handlers run synchronously and their exceptions reach
            // the caller. From any other thread the raise is posted to the dispatcher, and
            // exceptions are swallowed inside Invoke.
            if (m_dispatcher.CheckAccess() == true)
            {
                InternalCanExecuteChanged.Raise(this);
            }
            else
            {
                m_dispatcher.InvokeAsync(Invoke);
            }

            void Invoke()
            {
                try
                {
                    InternalCanExecuteChanged.Raise(this);
                }
                catch
                {

                }
            }
        }



        protected void OnExecuted(object parameter = null)
        {
            // Goes through the static event, so one subscriber sees executions from every command,
            // each identified by its tracking name and tag.
            CommandExecuted?.Invoke(this, new CommandEventArgs(m_trackingName, m_telemetryTag, parameter));
        }
    }
}
