/*
 * Wraps a parameterless action and its enablement check as a WPF ICommand, and reports each run to
 * the CommandTracker base before calling the action. The public methods and the explicit ICommand
 * methods both check the condition again, so a call made while it is false does nothing. Each
 * CanExecuteChanged subscriber is attached to two events: the base's InternalCanExecuteChanged and
 * CommandManager.RequerySuggested. This means it hears explicit raises and also WPF's global
 * requery passes.
 */
namespace Utilities.Windows
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Input;

    [DebuggerStepThrough]
    public class DelegateCommand : CommandTracker, ICommand
    {
        private readonly Func<bool> m_canExecute;
        private readonly Action m_execute;
        
        /// <summary>
        /// The default condition always returns true, so this command is always enabled.
        /// </summary>
        public DelegateCommand(Action execute, [Localizable(false)] string trackingName, [Localizable(false)]string telemetryTag)
            : this(execute, () => true, trackingName, telemetryTag)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute, [Localizable(false)]string trackingName, [Localizable(false)]string telemetryTag)
            : base(trackingName, telemetryTag)
        {
            // Null delegates are rejected here, so later calls need no null checks.
            if (canExecute == null)
            {
                throw new ArgumentNullException("canExecute", "CanExecute method of a DelegateCommand cannot be null");
            }
            if (execute == null)
            {
                throw new ArgumentNullException("execute", "Execute method of a DelegateCommand cannot be null");
            }
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return m_canExecute();
        }

        public void Execute()
        {
            if (m_canExecute())
            {
                // OnExecuted runs before the action, so the run is recorded even if the action
                // then throws.
                OnExecuted(null);
                m_execute();
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return m_canExecute();
        }

        void ICommand.Execute(object parameter)
        {
            if (m_canExecute())
            {
                // The WPF-supplied parameter is passed only to tracking; the action takes none.
                OnExecuted(parameter);
                m_execute();
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                InternalCanExecuteChanged += value;
                // RequerySuggested holds handlers only weakly, so a subscriber has to keep its own
                // reference to the delegate or it may stop being called.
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
