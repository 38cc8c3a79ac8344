/*
 * Installs process-wide handlers for unhandled exceptions and sends every one of them down a
 * single fatal path. The sources are the app domain, the WPF dispatcher (hooked both through the
 * Dispatcher and through Application) and unobserved task faults. That path passes the exception
 * and its formatted details to each injected IExceptionAction, shows a modal ExceptionForm, and
 * then ends the process with exit code 1. Autofac calls Start on IStartable components, and Start
 * is what registers the handlers. Application.Current must already exist at that point, because
 * registration dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Contracts;

namespace Utilities.Windows.Exception
{
    using Environment = System.Environment; // not the namespace Utilities.Environment
    public class ExceptionHandler : IStartable
    {
        private readonly IEnumerable<IExceptionAction> m_exceptionActions;

        public ExceptionHandler(IEnumerable<IExceptionAction> exceptionActions)
        {
            m_exceptionActions = exceptionActions;
        }

        public void RegisterHandlers()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            Application.Current.Dispatcher.UnhandledException += DispatcherUnhandledException;
            Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerUnobservedTaskException;
        }

        /// <summary>
        /// The actions run before the dialog, so the details are handed on even while the dialog
        /// waits for the user. ShowDialog blocks until the form closes. After that,
        /// Environment.Exit ends the process without the normal WPF shutdown sequence.
        /// </summary>
        private void LogExceptionAndExit(System.Exception exception)
        {
            var exceptionInfo = new ExceptionInfo(exception, "");

            foreach (var exceptionAction in m_exceptionActions)
            {
                exceptionAction.ProcessException(exception, exceptionInfo.FullExceptionDetails);
            }

            var exceptionForm = new ExceptionForm();
            exceptionForm.SetException(exceptionInfo);
            exceptionForm.ShowDialog();

            Environment.ExitCode = 1;
            Environment.Exit(Environment.ExitCode);
        }

        private void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogExceptionAndExit(e.Exception);
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object. A thrown value that is not a System.Exception is
            // ignored here, so it gets no logging, no dialog and no exit from this handler.
            var exception = e.ExceptionObject as System.Exception;
            if (exception != null)
            {
                LogExceptionAndExit(exception);
            }
        }

        private void DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogExceptionAndExit(e.Exception);
        }

        /// <summary>
        /// e.Exception is an AggregateException wrapping the faulted task's errors. This event is
        /// raised only once the task's unobserved exception is detected, so it can fire well after
        /// the original failure.
        /// </summary>
        private void TaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogExceptionAndExit(e.Exception);
        }

        public void Start()
        {
            RegisterHandlers();
        }
    }
}
