/*
 * Lets derived classes supply only the action logic, in Execute and optionally ExecuteAdvanced.
 * The constructor wraps that logic in two DelegateCommand instances, a primary one and an advanced
 * one, which views bind to through ExecuteCommand and ExecuteAdvancedCommand. When a command runs,
 * a private wrapper calls the override and then raises ActionExecuted or AdvancedActionExecuted.
 * Each command's can-execute test reads the IsExecutable or IsAdvancedExecutable flag, and setting
 * that flag hands the matching RaiseCanExecuteChanged to SetAndExecuteIfChanged. Emphasis, group,
 * order, glyph, visibility and placement come from ContextualItemBase.
 */
namespace ViewModels.ContextualAction
{
    using System;
    using System.Windows.Input;

    using Contracts;

    using Utilities;
    using Utilities.Windows;
    using Utilities.Windows.Controls;

    /// <summary>
    /// Abstract <see cref="IContextualAction"/> that allows derived classes to instantiate and use an <see cref="DelegateCommand"/>
    /// to implement <see cref="IContextualAction"/>.
    /// </summary>
    public abstract class ContextualAction : ContextualItemBase, IContextualAction, IDisposable
    {
        private string m_label;
        private string m_details;
        private string m_advancedAutomationId;
        /// <summary>
        /// Created once in the constructor and exposed as ExecuteCommand, so bindings always see
        /// the same instance.
        /// </summary>
        private readonly DelegateCommand m_executeCommand;
        private readonly DelegateCommand m_executeAdvancedCommand;
        /// <summary>
        /// Starts as true, so both commands can run until a caller sets a flag to false.
        /// </summary>
        private bool m_isExecutable = true;
        private bool m_isAdvancedExecutable = true;
        private bool m_isDefault;
        private KeyGesture m_shortCutKey;

        protected ContextualAction(string label = "",
                                   string details = "",
                                   ActionEmphasis emphasis = ActionEmphasis.Normal, 
                                   ActionGroup group = ActionGroup.CallActions,
                                   int order = 0,
                                   string automationId = null,
                                   string advancedAutomationId = null,
                                   string glyphKey = null,
                                   string trackingName = null,
                                   string advancedTrackingName = null,
                                   bool isVisible = true,
                                   bool isPlaced = true)
            : base(emphasis, group, order, automationId, glyphKey, isVisible, isPlaced)
        {
            m_label = label;
            m_details = details;
            // A null advanced id is stored as an empty string, matching how the base class stores
            // automationId.
            m_advancedAutomationId = advancedAutomationId ?? string.Empty;

            // GetType() in a base constructor returns the runtime derived type, so a subclass Foo
            // in namespace N without a tracking name gets "Contextual action (N.Foo)".
            string fullTrackingName = string.IsNullOrEmpty(trackingName)
                                          ? string.Format("Contextual action ({0})", GetType())
                                          : trackingName;

            // CanExecute is virtual, so a derived override becomes the command's predicate; the
            // tracking name is passed to both name parameters.
            m_executeCommand = new DelegateCommand(ExecuteAction, CanExecute, fullTrackingName, fullTrackingName);

            // An empty string is treated the same as null here, so both fall back to the
            // type-based name.
            fullTrackingName = string.IsNullOrEmpty(advancedTrackingName)
                                   ? string.Format("Advanced contextual action ({0})", GetType())
                                   : advancedTrackingName;

            m_executeAdvancedCommand = new DelegateCommand(
                ExecuteAdvancedAction, CanExecuteAdvanced, fullTrackingName, fullTrackingName);
        }

        /// <summary>
        /// Raised only through RaiseRequestPlacingUpdate, which derived classes call.
        /// </summary>
        public event EventHandler RequestPlacingUpdate;
        public event EventHandler ActionExecuted;
        public event EventHandler AdvancedActionExecuted;

        public virtual string Label
        {
            get { return m_label; }
            set { SetAndRaiseIfChanged(ref m_label, value); }
        }

        public virtual string Details
        {
            get { return m_details; }
            set { SetAndRaiseIfChanged(ref m_details, value); }
        }

        /// <summary>
        /// Derived classes override this; the base class reports every action as supported.
        /// </summary>
        public virtual bool IsSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsExecutable
        {
            get { return m_isExecutable; }
            // CanExecute reads this flag, so the change is handed on through
            // RaiseCanExecuteChanged to the primary command.
            set { SetAndExecuteIfChanged(ref m_isExecutable, value, RaiseCanExecuteChanged); }
        }

        public bool IsAdvancedExecutable
        {
            get { return m_isAdvancedExecutable; }
            set { SetAndExecuteIfChanged(ref m_isAdvancedExecutable, value, RaiseCanExecuteAdvancedChanged); }
        }

        public ICommand ExecuteCommand
        {
            get { return m_executeCommand; }
        }

        public virtual KeyGesture ShortCutKey
        {
            get { return m_shortCutKey; }
            set { SetAndRaiseIfChanged(ref m_shortCutKey, value); }
        }

        /// <summary>
        /// False by default, but the advanced command's predicate reads only IsAdvancedExecutable
        /// and never this property.
        /// </summary>
        public virtual bool HasAdvancedAction
        {
            get
            {
                return false;
            }
        }

        public ICommand ExecuteAdvancedCommand
        {
            get { return m_executeAdvancedCommand; }
        }

        public string AdvancedAutomationId
        {
            get { return m_advancedAutomationId; }
            set { SetAndRaiseIfChanged(ref m_advancedAutomationId, value); }
        }

        public virtual bool IsDefault
        {
            get { return m_isDefault; }
            set { SetAndRaiseIfChanged(ref m_isDefault, value); }
        }

        /// <summary>
        /// The override runs first; if Execute throws, ActionExecuted is not raised.
        /// </summary>
        private void ExecuteAction()
        {
            Execute();
            ActionExecuted.Raise(this);
        }

        protected abstract void Execute();

        /// <summary>
        /// An override that depends on other state should call RaiseCanExecuteChanged when that
        /// state changes, as the IsExecutable setter does.
        /// </summary>
        protected virtual bool CanExecute()
        {
            return IsExecutable;
        }

        private void ExecuteAdvancedAction()
        {
            ExecuteAdvanced();
            AdvancedActionExecuted.Raise(this);
        }

        /// <summary>
        /// Does nothing by default, yet ExecuteAdvancedAction still raises AdvancedActionExecuted
        /// after it.
        /// </summary>
        protected virtual void ExecuteAdvanced()
        {
        }

        protected virtual bool CanExecuteAdvanced()
        {
            return IsAdvancedExecutable;
        }

        protected void RaiseRequestPlacingUpdate()
        {
            RequestPlacingUpdate.Raise(this);
        }

        /// <summary>
        /// Does nothing here; derived classes override it to recompute IsPlaced.
        /// </summary>
        public virtual void UpdateIsPlaced()
        {
        }

        public void RaiseCanExecuteChanged()
        {
            m_executeCommand.RaiseCanExecuteChanged();
        }

        public void RaiseCanExecuteAdvancedChanged()
        {
            m_executeAdvancedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only suppresses finalization; no state is released here.
        /// </summary>
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Raises change notifications for Label and Details even when the fields did not change,
        /// for overrides of those virtual getters whose values come from other state.
        /// </summary>
        protected void RefreshBindings()
        {
            OnPropertyChanged("Label");
            OnPropertyChanged("Details");
        }
    }
}
