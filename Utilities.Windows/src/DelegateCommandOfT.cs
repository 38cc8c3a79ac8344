/*
 * Generic form of the delegate command: a typed parameter is passed to both the condition and the
 * action, and each run is reported to the CommandTracker base first. The explicit ICommand members
 * cast WPF's untyped parameter to T. A parameter of another type therefore throws
 * InvalidCastException, and a null parameter throws when T is a value type. CanExecuteChanged
 * subscribers are wired to the base's internal event and to CommandManager.RequerySuggested.
 */
namespace Utilities.Windows
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Input;

    [DebuggerStepThrough]
    public class DelegateCommand<T> : CommandTracker, ICommand
    {
        private readonly Func<T, bool> m_canExecute;
        private readonly Action<T> m_execute;

        /// <summary>
        /// The default condition ignores its parameter and always allows execution.
        /// </summary>
        public DelegateCommand(Action<T> execute, [Localizable(false)]string trackingName, [Localizable(false)]string telemetryTag)
            : this(execute, parameter => true, trackingName, telemetryTag)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute, [Localizable(false)]string trackingName, [Localizable(false)]string telemetryTag)
            : base(trackingName, telemetryTag)
        {
            if (canExecute == null)
            {
                throw new ArgumentNullException("canExecute", "CanExecute method of a DelegateCommand<T> cannot be null");
            }
            if (execute == null)
            {
                throw new ArgumentNullException("execute", "Execute method of a DelegateCommand<T> cannot be null");
            }
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public bool CanExecute(T parameter)
        {
            return m_canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            // Execute re-checks the condition itself, so calling it directly while disabled is a
            // no-op.
            if (CanExecute(parameter))
            {
                // Tracking is recorded before the action runs, so a throwing action is still
                // counted.
                OnExecuted(parameter);
                m_execute(parameter);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return m_canExecute((T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            // The parameter is cast separately for the check and for the action; both casts see
            // the same object.
            if (m_canExecute((T)parameter))
            {
                OnExecuted(parameter);
                m_execute((T)parameter);
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                InternalCanExecuteChanged += value;
                // RequerySuggested keeps handlers weakly, so subscribers must hold their own
                // reference to the delegate.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                InternalCanExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
