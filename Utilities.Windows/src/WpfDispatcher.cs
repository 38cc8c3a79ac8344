/*
 * Marshals work onto the current WPF application's dispatcher. Each member first checks that
 * Application.Current and its Dispatcher exist. If they don't, CheckAccess returns false, Invoke
 * and BeginInvoke drop the action silently, and InvokeAsync returns an already completed task with
 * a default result without running the action.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Utilities.Windows
{
    public class WpfDispatcher : IDispatcher
    {
        public bool CheckAccess()
        {
            return IsValid() && Application.Current.Dispatcher.CheckAccess();
        }

        public void Invoke(Action action)
        {
            if (!IsValid())
                return;

            Dispatcher dispatcher = Application.Current.Dispatcher;
            // On the UI thread the action runs inline. From any other thread, Dispatcher.Invoke
            // blocks the caller until the UI thread has run it.
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action);
        }

        public void BeginInvoke(Action action)
        {
            if (IsValid())
                Application.Current.Dispatcher.BeginInvoke(action);
        }

        public Task InvokeAsync(Action action)
        {
            // Task.FromResult((object)null) serves as an already completed, non-generic Task.
            return IsValid() ? Application.Current.Dispatcher.InvokeAsync(action).Task : Task.FromResult((object)null);
        }

        public Task<TResult> InvokeAsync<TResult>(Func<TResult> action)
        {
            return IsValid() ? Application.Current.Dispatcher.InvokeAsync(action).Task : Task.FromResult(default(TResult));
        }

        private static bool IsValid()
        {
            return Application.Current != null && Application.Current.Dispatcher != null;
        }
    }
}
