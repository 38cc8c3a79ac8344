/*
 * Adapts an IUIAction to the contextual action shape. The title resource, subtitle, priority,
 * emphasis and optional hot key are copied once at construction, and ExecuteCommand calls the
 * action. Placing, advanced actions and the three events are inert: the events drop their
 * handlers, the advanced members stay false or null, and UpdateIsPlaced and Dispose do nothing.
 */
using System;
using System.Windows.Input;
using Autofac.Features.OwnedInstances;
using Contracts;
using Localisation;
using Localisation.Globalisation;
using Utilities.Windows;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;

namespace ViewModels.MainWindow.Actions
{
    /// <summary>
    /// This is a proxy object to enable legacy use of 'IContextualAction' so that the Carousel view can continue to exist.
    /// </summary>
    public class CallControlActionProxy : ContextualItemBase, ICallControlActionProxy
    {
        private readonly IUIAction m_action;
        private readonly DelegateCommand m_executeCommand;

        private bool m_isDefault;
        private string m_details;
        private string m_label;
        private KeyGesture m_shortCutKey;
        /// <summary>
        /// Not changed after construction, so IsExecutable stays true; whether the action can run
        /// is decided by the command.
        /// </summary>
        private bool m_isExecutable = true;

        public CallControlActionProxy(IUIAction action, bool isDefault, IResourceLookup resourceLookup)
            : base(action.Emphasis, ActionGroup.Primary, action.Priority, null, null, true, true)
        {
            m_action = action;
            Label = resourceLookup.Lookup(action.TitleResourceId);
            Details = action.Subtitle;
            IsDefault = isDefault;

            // ShortCutKey stays null when the action has no hot key.
            if (action.HotKey.HasValue)
                ShortCutKey = new KeyGesture(action.HotKey.Value);

            // The command is enabled only while the action's state reads Enabled at query time.
            // The action id names the command, e.g. id 7 yields Action_7 for both names.
            m_executeCommand = new DelegateCommand(
                m_action.CallAction,
                () => m_action.ActionState == ActionState.Enabled,
                string.Format("Action_{0}", m_action.ActionId),
                string.Format("Action_{0}", m_action.ActionId));
        }

        /// <summary>
        /// Handlers added here are discarded, so this event and the two below are never raised.
        /// </summary>
        public event EventHandler ActionExecuted
        {
            add { }
            remove { }
        }

        public event EventHandler AdvancedActionExecuted
        {
            add { }
            remove { }
        }

        public event EventHandler RequestPlacingUpdate
        {
            add { }
            remove { }
        }


        public string Label
        {
            get { return m_label; }
            private set { SetAndRaiseIfChanged(ref m_label, value); }
        }

        public string Details
        {
            get { return m_details; }
            private set { SetAndRaiseIfChanged(ref m_details, value); }
        }

        public bool IsDefault
        {
            get { return m_isDefault; }
            private set { SetAndRaiseIfChanged(ref m_isDefault, value); }
        }

        public bool IsSupported
        {
            get { return true; }
        }

        public KeyGesture ShortCutKey
        {
            get { return m_shortCutKey; }
            set { SetAndRaiseIfChanged(ref m_shortCutKey, value); }
        }

        public bool IsExecutable
        {
            get { return m_isExecutable; }
            private set { SetAndRaiseIfChanged(ref m_isExecutable, value); }
        }

        public ICommand ExecuteCommand
        {
            get { return m_executeCommand; }
        }

        public bool HasAdvancedAction { get; private set; }

        public bool IsAdvancedExecutable
        {
            get { return false; }
        }

        public ICommand ExecuteAdvancedCommand { get; private set; }

        public string AdvancedAutomationId { get; private set; }

        public void UpdateIsPlaced()
        {
        }

        public void Dispose()
        {
        }

        #region Internal classes 

        /// <summary>
        /// Returns the proxy wrapped in Owned, so the caller holds the instance's lifetime and ends
        /// it by disposing the wrapper.
        /// </summary>
        public delegate Owned<ICallControlActionProxy> CallControlActionProxyFactory(IUIAction action, bool isDefault);

        #endregion
    }
}
