/*
 * Drives the dialog warning that the licence is about to run out. Each authorization status event
 * either closes the dialog, when the status is unlicensed, or updates the remaining days. A change
 * in days also refreshes the singular or plural label. The don't-show-again flag is read from the
 * application preferences at construction and written back on change.
 */
using System;
using ApplicationCore.Authorization;
using Contracts.Preference;
using Contracts.ViewModel.Dialogs;
using Localisation.Globalisation;
using Utilities;
using ViewModels.Preference;

namespace ViewModels.License
{
    public class ImminentLicenseExpiryViewModel : ViewModelBase, IDialogBoxViewModel
    {
        private readonly IApplicationPreferences m_applicationPreferences;
        private readonly IResourceLookup m_resourceLookup;
        private int m_daysLeft;
        private bool m_isDialogSuppressed;
        
        public event EventHandler RequestCloseEvent;

        public ImminentLicenseExpiryViewModel(IApplicationPreferences applicationPreferences, IAuthorizationMonitor authorizationMonitor, IResourceLookup resourceLookup)
        {
            m_applicationPreferences = applicationPreferences;
            m_resourceLookup = resourceLookup;

            authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;
            m_isDialogSuppressed = applicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed;
        }

        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            var authorizationStatus = e.AuthorizationStatus;

            // An unlicensed status closes the dialog and leaves DaysLeft at its last value.
            if (!authorizationStatus.IsLicensed)
            {
                RequestCloseEvent.Raise(this);
                return;
            }

            DaysLeft = authorizationStatus.DaysLeft;
        }

        public string DaysLabel
        {
            get
            {
                // Anything at or below 1, including 0 and negative counts, uses the singular
                // label; 2 or more uses the plural one.
                if (m_daysLeft <= 1)
                    return m_resourceLookup.Lookup("Licensing_DaySingleLabel");

                return m_resourceLookup.Lookup("Licensing_DaysPluralLabel");
            }
        }

        public int DaysLeft
        {
            get { return m_daysLeft; }
            set
            {
                // DaysLabel is computed from the day count, so its change is raised alongside.
                if (SetAndRaiseIfChanged(ref m_daysLeft, value))
                    OnPropertyChanged("DaysLabel");
            }
        }

        public bool IsDialogSuppressed
        {
            get { return m_isDialogSuppressed; }
            set
            {
                // The preference is written only on a real change, so rebinding the same value
                // does not touch preferences.
                if (SetAndRaiseIfChanged(ref m_isDialogSuppressed, value))
                    m_applicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed = value;
            }
        }

        public void OnClosing(out bool canClose)
        {
            canClose = true;
            RequestCloseEvent.Raise(this);
        }
    }
}
