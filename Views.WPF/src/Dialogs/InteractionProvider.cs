using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Autofac.Features.Indexed;
using Contracts;
using Contracts.EventBroker;
using Contracts.ViewModel.Dialogs;
using Contracts.Views.WPF.Dialogs;
using Utilities;
using ViewModels.License;
using ViewModels.Preference;

namespace Views.WPF.Dialogs
{
    /// <summary>
    /// Answers the interaction requests by showing the dialog registered under the request's
    /// DialogType key, owned by the main window. The dialogs are single instances and a closed WPF
    /// window cannot be shown again, so a dialog is hidden rather than closed: when its view model
    /// asks to close, and when the user closes it and the view model allows it.
    /// </summary>
    public class InteractionProvider : IInteractionProvider
    {
        private readonly IInteractionRequestService m_interactionRequestService;
        private readonly IIndex<DialogType, IDialog> m_dialogs;
        private readonly IDispatcher m_dispatcher;
        private readonly HashSet<Window> m_hookedDialogs = new HashSet<Window>();
        private Window m_mainWindow;

        public InteractionProvider(IInteractionRequestService interactionRequestService,
            IIndex<DialogType, IDialog> dialogs,
            IDispatcher dispatcher)
        {
            m_interactionRequestService = interactionRequestService;
            m_dialogs = dialogs;
            m_dispatcher = dispatcher;
        }

        /// <summary>
        /// Nothing is shown until this is called, because it subscribes to the requests. The
        /// availability and licence registration view models take what opens their dialog (the
        /// presence request, the authorisation status) from their own subscriptions, so those two
        /// dialogs and their view models are created here, before the first request. The start
        /// calls it after its batch actions, once the application data is loaded.
        /// </summary>
        public void Initialize(Window mainWindow)
        {
            m_mainWindow = mainWindow;
            HookDialog((Window) m_dialogs[DialogType.AvailabilityDialog]);
            HookDialog((Window) m_dialogs[DialogType.LicenseRegistrationDialog]);

            m_interactionRequestService.RequestChangeAvailabilityEvent += OnRequestChangeAvailability;
            m_interactionRequestService.RequestChangePreferencesEvent += OnRequestChangePreferences;
            m_interactionRequestService.RequestLocateMissingLicenseEvent += OnRequestLocateMissingLicense;
            m_interactionRequestService.RequestImminentLicenseExpiryWarningEvent += OnRequestImminentLicenseExpiryWarning;
        }

        /// <summary>
        /// The availability view model, created in Initialize, takes the items and the note action
        /// from the same request on its own subscription, so only the dialog is shown here.
        /// </summary>
        private void OnRequestChangeAvailability(object sender, PresenceArgs e)
        {
            ShowDialog(DialogType.AvailabilityDialog, null);
        }

        private void OnRequestChangePreferences(object sender, EventArgs e)
        {
            ShowDialog(DialogType.PreferenceWindow, null);
        }

        private void OnRequestLocateMissingLicense(object sender, EventArgs e)
        {
            ShowDialog(DialogType.LicenseRegistrationDialog, null);
        }

        private void OnRequestImminentLicenseExpiryWarning(object sender, ImminentLicenseExpiryWarningArgs e)
        {
            var daysRemaining = e.DaysRemaining;
            ShowDialog(DialogType.ImminentLicenseExpiryDialog, dialog =>
            {
                // The view model is created with the dialog, after the status events that carry the
                // days, so the count of the request is handed on.
                var viewModel = dialog.DataContext as ImminentLicenseExpiryViewModel;
                if (viewModel != null)
                {
                    viewModel.DaysLeft = daysRemaining;
                }
            });
        }

        /// <summary>
        /// Requests may come from any thread, so the window is resolved and shown on the UI thread.
        /// A dialog that is already open is brought to the front.
        /// </summary>
        private void ShowDialog(DialogType dialogType, Action<Window> prepare)
        {
            m_dispatcher.BeginInvoke(() =>
            {
                var dialog = (Window) m_dialogs[dialogType];
                HookDialog(dialog);
                prepare?.Invoke(dialog);

                if (dialog.IsVisible)
                {
                    dialog.Activate();
                    return;
                }

                // The owner keeps the dialog above the main window; it cannot own itself.
                if (dialog.Owner == null && m_mainWindow != null && m_mainWindow != dialog && m_mainWindow.IsLoaded)
                {
                    dialog.Owner = m_mainWindow;
                }

                dialog.Show();
                dialog.Activate();
            });
        }

        private void HookDialog(Window dialog)
        {
            if (!m_hookedDialogs.Add(dialog))
            {
                return;
            }

            dialog.Closing += OnDialogClosing;

            var dialogViewModel = dialog.DataContext as IDialogBoxViewModel;
            if (dialogViewModel != null)
            {
                dialogViewModel.RequestCloseEvent += (s, e) => HideDialog(dialog);
            }

            // The view models' RequestClose (the preference window's Close command, a cleared UI)
            // raises CloseRequested, which closes the dialog the same way.
            var viewModelBase = dialog.DataContext as ViewModelBase;
            if (viewModelBase != null)
            {
                viewModelBase.CloseRequested += (s, e) => HideDialog(dialog);
            }
        }

        /// <summary>
        /// The close is always cancelled and the dialog hidden instead, once its view model allows
        /// it. The view model may also ask to close from OnClosing itself, which hides it the same
        /// way. When the application shuts down, WPF closes the windows whatever is set here.
        /// </summary>
        private void OnDialogClosing(object sender, CancelEventArgs e)
        {
            var dialog = (Window) sender;
            e.Cancel = true;

            var dialogViewModel = dialog.DataContext as IDialogBoxViewModel;
            var canClose = true;
            if (dialogViewModel != null)
            {
                dialogViewModel.OnClosing(out canClose);
            }

            if (canClose)
            {
                dialog.Hide();
            }
        }

        private void HideDialog(Window dialog)
        {
            m_dispatcher.BeginInvoke(dialog.Hide);
        }
    }
}
