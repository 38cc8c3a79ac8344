namespace Call.Manager.TaskSequencer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Contracts;

    /// <summary>
    /// our managed thread
    /// Functions that interface with the "Call.Manager" (CLIENT Thread)
    /// need to be called on this thread.
    /// NOTE: Use the schedule() function with a delay of 0
    /// common task sequencer base class
    /// </summary>
	public class TaskSequencer : ITaskSequencer, IAxisExecutionContext
        {
            /// <summary>
            /// Holds one queued call together with the UTC time it becomes due and the log prefix
            /// to apply while it runs.
            /// </summary>
            protected class TaskWrapper
            {
                private readonly object[] m_parameters;
                private readonly ILogger m_log;
                private readonly Action m_action;

                public TaskWrapper(ILogger logger, DateTime time, Action action, object[] parameters, string prefix)
                {
                    m_log = logger;
                    Time = time;
                    m_action = action;
                    m_parameters = parameters;
                    Prefix = prefix;
                }

                public DateTime Time { get; }
                public string   Prefix { get; }

                public void Execute()
                {
                    try
                    {
                        // Action takes no arguments, so DynamicInvoke is called without the stored
                        // parameters; an exception thrown inside the action arrives wrapped in a
                        // TargetInvocationException.
                        m_action.DynamicInvoke();
                    }
                    catch (Exception ex)
                    {
                        // Logs the inner exception when there is one, so the log shows the
                        // action's own failure rather than the reflection wrapper; the worker
                        // thread keeps running.
                        m_log.Error(ex.InnerException ?? ex, "Caught exception while executing '{0}.{1}'", m_action.Target, m_action.Method.Name);
                    }
                }
            }

            private readonly Thread m_thread;
            private readonly List<TaskWrapper> m_functionQueue = new List<TaskWrapper>();
            private readonly AutoResetEvent m_functionAddedEvent = new AutoResetEvent(false);
            /// <summary>
            /// Only the worker thread sets and clears this; the task is run after the queue lock is
            /// released, so AddTask can be called from inside a running task without blocking.
            /// </summary>
            private TaskWrapper m_taskToExecute;
            /// <summary>
            /// A task due within 100 ms is run at once rather than waited for, so it may start up
            /// to 100 ms early.
            /// </summary>
            private const int m_minimumWaitTime = 100;
            /// <summary>
            /// The wait is capped at 2 s, so the loop re-checks the queue at least that often even
            /// when no task is added.
            /// </summary>
            private const int m_maximumWaitTime = 2000;
            private readonly ILogger m_log;
            /// <summary>
            /// Start the background thread
            /// </summary>
            public TaskSequencer(Contracts.ILogger logger, string threadName ="TSKS")
            {
                m_log = logger;
                // A background thread does not keep the process alive on exit, and nothing ever
                // stops the loop.
                m_thread = new Thread(Run) { Name = threadName, IsBackground = true };
                m_thread.Start();
            }

            /// <summary>
            /// Execute the task on the worker thread.
            /// </summary>
            /// <param name="task">The task to execute on the worker thread</param>
            public void Execute(Action task)
            {
                // An empty parameter array is stored, as Action takes no arguments.
                AddTask(null, task, new object[] { }, DateTime.UtcNow);
            }

            /// <summary>
            /// The background thread that manages function execution
            /// </summary>
            private void Run()
            {
                int waitTime;
                while (true)
                {
                    // Schedule any tasks queued for execution
                    var tryCount = 0;
                    // The lock is retried in 1 s attempts forever, with each failed attempt
                    // logged, instead of giving up.
                    while (!Monitor.TryEnter(m_functionQueue, 1000))
                        m_log.Excess("Cannot execute task - Failed to lock function queue on attempt #: {0}", ++tryCount);
                    try
                    {
                        if (m_functionQueue.Any())
                        {
                            // The queue is kept sorted by due time, so the first entry is always
                            // the earliest task.
                            var task = m_functionQueue.First();
                            // The prefix is set before the due-time check, so it changes even when
                            // the task is not yet due.
                            m_log.SetThreadPrefix(task.Prefix);
                            // A negative value means the task is overdue; it falls under the
                            // threshold and runs straight away.
                            var timeToExecuteTask = (task.Time - DateTime.UtcNow).TotalMilliseconds;
                            if (timeToExecuteTask < m_minimumWaitTime)// Within threshold for execution
                            {
                                m_taskToExecute = task;
                                m_functionQueue.RemoveAt(0);
                                waitTime = 0;
                            }
                            else
                                waitTime = timeToExecuteTask < m_maximumWaitTime ? (int)timeToExecuteTask : m_maximumWaitTime;
                        }
                        else
                            waitTime = m_maximumWaitTime;
                    }
                    finally
                    {
                        Monitor.Exit(m_functionQueue);
                    }

                    if (m_taskToExecute != null)
                    {
                        ExecuteTask(m_taskToExecute);
                        m_taskToExecute = null;
                    }

                    // Any AddTask sets this event and ends the wait early, so a newly added task
                    // that is due sooner is not kept waiting behind the old timeout.
                    m_functionAddedEvent.WaitOne(waitTime);
                }
            }

            /// <summary>
            /// Subclasses can override this to wrap how each task is run; it is always called on
            /// the worker thread.
            /// </summary>
            protected virtual void ExecuteTask(TaskWrapper task)
            {
                task.Execute();
            }

            /// <summary>
            /// Checks whether the caller is running on the worker thread
            /// </summary>
            public bool CheckAccess()
            {
                return m_thread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId;
            }

            /// <summary>
            /// Execute the task on the worker thread
            /// </summary>
            /// <param name="delay">The time to wait till the task is scheduled, in ms</param>
            /// <param name="task">The task to execute on the worker thread</param>
            /// <param name="parameters">Parameters for the task</param>
            public void Schedule(double delay, Action task, params object[] parameters)
            {
                AddTask(null, task, parameters, DateTime.UtcNow.AddMilliseconds(delay));
            }

            /// <summary>
            /// Execute the task on the worker thread after the given delay and pass the given parameters to the task
            /// </summary>
            /// <param name="delay">The time to wait until the task is scheduled</param>
            /// <param name="prefix">log line prefix to use</param>
            /// <param name="task">The task to execute on the worker thread</param>
            /// <param name="parameters">Parameters for the task</param>
            public void Schedule(double delay, string prefix, Action task, params object[] parameters)
            {
                AddTask(prefix, task, parameters, DateTime.UtcNow.AddMilliseconds(delay));
            }

            /// <summary>
            /// Read without taking the queue lock, so the count is only a snapshot.
            /// </summary>
            protected int OutstandingTaskCount => m_functionQueue.Count;

            /// <summary>
            /// Add a task to the queue for processing and signal background thread that task has been added
            /// </summary>
            private void AddTask(string prefix, Action task, object[] parameters, DateTime timeToExecute)
            {
                var tryCount = 0;
                while (!Monitor.TryEnter(m_functionQueue, 1000))
                    m_log.Excess("Cannot add task - Failed to lock function queue on attempt #: {0}", ++tryCount);
                try
                {
                    var position = m_functionQueue.Count;
                    // Walks back from the end past later tasks only, so tasks with equal due times
                    // keep the order they were added in (FIFO).
                    while ((position > 0) && (m_functionQueue[position - 1].Time > timeToExecute))
                        --position;
                    m_functionQueue.Insert(position, new TaskWrapper(m_log, timeToExecute, task, parameters, prefix));

                    // Set inside the lock so the worker wakes and recomputes its wait for the new
                    // head of the queue.
                    m_functionAddedEvent.Set();
                }
                finally
                {
                    Monitor.Exit(m_functionQueue);
                }
            }
        }
}
