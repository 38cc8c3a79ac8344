/*
 * Dialog view model for the preferences window. It gathers the preference pages in Order, shows
 * version and licence text, and closes through CloseCommand. That command saves preferences and is
 * enabled only while every page reports IsValid. OnClosing lets the window close without saving,
 * and both paths raise RequestCloseEvent.
 */
using Contracts;
using Contracts.Preference;
using Contracts.ViewModel.Dialogs;
using Localisation.Globalisation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Utilities;
using Utilities.Windows;

namespace ViewModels.Preference
{
    public class PreferenceWindowViewModel : ViewModelBase, IDialogBoxViewModel
    {
        //members
        private readonly IPreferenceManager m_preferenceManager;
        private readonly IResourceLookup m_resourceLookup;
        private readonly IApplicationData m_applicationData;
        private readonly ObservableBag<IPreferenceViewModel> m_preferences = new ObservableBag<IPreferenceViewModel>();

        //constructor
        public PreferenceWindowViewModel(IPreferenceManager preferenceManager,
            IEnumerable<IPreferenceViewModel> preferenceViewModels,
            IResourceLookup resourceLookup,
            IApplicationData applicationData)
        {
            m_preferenceManager = preferenceManager;
            m_resourceLookup = resourceLookup;
            m_applicationData = applicationData;
            
            CloseCommand = new DelegateCommand(OnCloseCommand, CanClosePredicate, "Closing preference window.", "Closing preference window.");
            // Ascending Order gives the registered pages in the sequence transfer mode (10), Skype
            // (20), notification (30), advanced (40).
            m_preferences.AddRange(preferenceViewModels.OrderBy(m => m.Order));
            // Builds text such as "<ApplicationName> v<VersionString>" from the localised name and
            // the manager's version.
            ApplicationVersion = resourceLookup.Lookup("ApplicationName") + " v" + m_preferenceManager.VersionString;
        }

        #region DialogBoxViewModel
        /// <summary>
        /// Closing the window always succeeds. Unlike CloseCommand, this path does not call
        /// SavePreferences.
        /// </summary>
        public void OnClosing(out bool canClose)
        {
            canClose = true;
            RequestCloseEvent.Raise(this);
        }
        #endregion DialogBoxViewModel

        #region close
        private bool CanClosePredicate()
        {
            // The bag's Sync lock is held while enumerating. An empty page list counts as valid,
            // so closing is allowed.
            lock (m_preferences.Sync)
            {
                return (from p in Preferences
                        where p.IsValid == false
                        select p).Count() == 0;
            }
        }
        public ICommand CloseCommand { get; private set; }
        private void OnCloseCommand()
        {
            // Saving happens before the close event, so handlers of RequestCloseEvent run after
            // SavePreferences has returned.
            m_preferenceManager.SavePreferences();
            RequestCloseEvent.Raise(this);
        }
        public event EventHandler RequestCloseEvent;
        #endregion close

        #region activate
        public override void OnActivated()
        {
            // Both licence properties are computed from DateTime.Now and never raise changes
            // themselves, so activation prompts bindings to re-read them.
            OnPropertyChanged("LicenseExpiryString", "ShowLicenseExpiry");
        }
        #endregion activate

        #region Content Properties

        public IEnumerable<IPreferenceViewModel> Preferences { get { return m_preferences; } }

        public string ApplicationVersion { get; private set; }

        public bool ShowLicenseExpiry
        {
            get
            {
                // True only for a timed licence whose expiry is still in the future. A licence
                // that expired yesterday, or a permanent one, hides the expiry text.
                return m_applicationData.IsTimedLicensed && m_applicationData.LicenseExpiryDate > DateTime.Now;
            }
        }

        public string LicenseExpiryString
        {
            get
            {
                // Returns empty for permanent or expired licences. Otherwise it fills the
                // localised LicenseExpiryMessage with the expiry's short date.
                if (!m_applicationData.IsTimedLicensed || m_applicationData.LicenseExpiryDate < DateTime.Now)
                {
                    return string.Empty;
                }

                return string.Format(m_resourceLookup.Lookup("LicenseExpiryMessage"), m_applicationData.LicenseExpiryDate.ToShortDateString());
            }
        }

        public string ProductKeyString
        {
            get
            {
                // Shows the localised watermark label, a colon, then the stored product key.
                return string.Format("{0}: {1}", m_resourceLookup.Lookup("ProductKeyWatermark"), m_applicationData.LicenseProductKey);            
            }
        }
        #endregion
    }
}
