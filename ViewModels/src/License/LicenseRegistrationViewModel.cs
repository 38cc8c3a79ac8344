/*
 * Drives the licence registration dialog. Authorization status events fill the trial, grace,
 * expired and unknown flags. In grace, with a company name and product key known, a licence
 * request starts without user input. A licence arrives either by a download keyed on product key,
 * hardware id and company name, or by loading a file that is validated and copied to the
 * per-machine and per-user locations. Either success saves the registration data, closes the
 * dialog and re-evaluates authorization. In the expired or unknown state, closing the dialog ends
 * the application.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using ApplicationCore.Authorization;
using Contracts;
using Contracts.ExitApp;
using Contracts.Preference;
using Contracts.ViewModel.ActiveRegion;
using Contracts.ViewModel.Dialogs;
using FeatureToggle;
using FeatureToggles;
using Localisation.Globalisation;
using Microsoft.Win32;
using Utilities;
using Utilities.AppData;
using Utilities.Windows;
using ViewModels.Preference;
using Brisalix.Licensing;

namespace ViewModels.License
{
    public class LicenseRegistrationViewModel : ViewModelBase, IDialogBoxViewModel
    {
        private string m_productKey;
        /// <summary>
        /// Set by the last download or file load and saved with the registration data; empty when
        /// the hardware id could not be read.
        /// </summary>
        private string m_hardwareId;
        private readonly IRunTimeAccessor m_runTimeAccessor;
        private readonly ILogger m_logger;
        private readonly IResourceLookup m_resourceLookup;
        private readonly IAuthorizationMonitor m_authorizationMonitor;
        private readonly IExitManager m_exitManager;
        private readonly ILicenseEvaluatorPredicate m_licenseEvaluatorPredicate;
        private readonly IApplicationPreferences m_applicationPreferences;
        private readonly ILicenseRetrievalService m_licenseRetrievalService;
        private readonly IApplicationDataAccessor m_applicationDataAccessor;
        private readonly IApplicationData m_applicationData;
        private bool m_hasErrors;
        private string m_errorMessage;
        private string m_trialDaysLeft;
        private string m_companyName;
        private bool m_isDownloading;
        private bool m_isInGrace;
        private bool m_isInTrial;
        private bool m_hasExpired;
        private bool m_isUnknown;

        public event EventHandler RequestCloseEvent;

        public LicenseRegistrationViewModel(
            IRunTimeAccessor runTimeAccessor,
            ILogger logger,
            IResourceLookup resourceLookup,
            IAuthorizationMonitor authorizationMonitor,
            IExitManager exitManager,
            IOperatorStatusViewModel operatorStatusViewModel,
            IApplicationData applicationData,
            ILicenseEvaluatorPredicate licenseEvaluatorPredicate,
            IApplicationPreferences applicationPreferences,
            ILicenseRetrievalService licenseRetrievalService,
            IApplicationDataAccessor applicationDataAccessor)
        {
            m_runTimeAccessor = runTimeAccessor;
            m_logger = logger;
            m_resourceLookup = resourceLookup;
            m_authorizationMonitor = authorizationMonitor;
            m_exitManager = exitManager;
            m_licenseEvaluatorPredicate = licenseEvaluatorPredicate;
            m_applicationPreferences = applicationPreferences;
            m_licenseRetrievalService = licenseRetrievalService;
            m_applicationDataAccessor = applicationDataAccessor;
            m_applicationData = applicationData;

            // Stored registration values prefill the form, so a later grace-period status can
            // request a licence without input.
            m_companyName = applicationData.LicenseCompanyName;
            m_productKey = applicationData.LicenseProductKey;

            // Only when no company name is stored does the form follow the operator status company
            // name; changes there then overwrite CompanyName.
            if (string.IsNullOrWhiteSpace(m_companyName))
                operatorStatusViewModel.CompanyName.PropertyChanged += OnCompanyNameChanged;

            authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;

            // Both licence commands are gated on IsDownloading; requesting also needs a product
            // key and a company name.
            RequestLicenseFileCommand = new DelegateCommand(OnRequestLicenseFile, CanRequestLicenseFile, "Request License", "Request License");
            LoadLicenseFileCommand = new DelegateCommand(OnLoadLicenseFile, CanLoadLicenseFile, "Locate License", "Locate License");
            BuyNowCommand= new DelegateCommand(OnBuyNow, "Buy Now", "Buy Now");
        }

        private void OnCompanyNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies the current value of the operator status company name property into the form.
            CompanyName = ((Reactive.Bindings.ReactiveProperty<string>)sender).Value;
        }

        private void OnBuyNow()
        {
            // The target comes from the BuyNowUrl app setting and is opened through the shell.
            Process.Start(ConfigurationManager.AppSettings["BuyNowUrl"]);
        }
        
        public ICommand RequestLicenseFileCommand { get; private set; }
        public ICommand LoadLicenseFileCommand { get; private set; }
        public ICommand BuyNowCommand { get; private set; }
        
        public void OnClosing(out bool canClose)
        {
            // During application shutdown, closing is always allowed.
            if (m_exitManager.IsShuttingDown)
            {
                canClose = true;
                return;
            }

            // From here the window never closes through canClose; it closes only through
            // RequestCloseEvent or application exit.
            canClose = false;

            if (IsDownloading)
            {
                m_logger.Always("Attempt to close window while downloading the license. Blocked.");
                return;
            }

            // With a status that is neither unknown nor expired the dialog simply closes;
            // otherwise, as the log below states, the application exits.
            if (!(IsUnknown || HasExpired))
            {
                RequestCloseEvent.Raise(this);
                return;
            }

            m_logger.Always("Trial/Grace period has expired and license is not provided. Closing the application.");
            m_exitManager.InitiateExit();
        }
        
        public string CompanyName
        {
            get { return m_companyName; }
            set
            {
                // Editing either field clears any shown error, and with it HasErrors.
                if (SetAndRaiseIfChanged(ref m_companyName, value))
                    ErrorMessage = "";
            }
        }

        public string ProductKey
        {
            get { return m_productKey; }
            set
            {
                if (SetAndRaiseIfChanged(ref m_productKey, value))
                    ErrorMessage = "";
            }
        }

        public string TrialDaysLeft
        {
            get { return m_trialDaysLeft; }
            private set { SetAndRaiseIfChanged(ref m_trialDaysLeft, value); }
        }

        public bool IsInGrace
        {
            get { return m_isInGrace; }
            private set { SetAndRaiseIfChanged(ref m_isInGrace, value); }
        }

        public bool IsInTrial
        {
            get { return m_isInTrial; }
            private set { SetAndRaiseIfChanged(ref m_isInTrial, value); }
        }

        public bool HasExpired
        {
            get { return m_hasExpired; }
            private set { SetAndRaiseIfChanged(ref m_hasExpired, value); }
        }

        public bool IsUnknown
        {
            get { return m_isUnknown; }
            private set { SetAndRaiseIfChanged(ref m_isUnknown, value); }
        }

        public bool HasErrors
        {
            get { return m_hasErrors; }
            private set { SetAndRaiseIfChanged(ref m_hasErrors, value); }
        }

        public bool IsDownloading
        {
            get { return m_isDownloading; }
            private set { SetAndRaiseIfChanged(ref m_isDownloading, value); }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            private set
            {
                // HasErrors follows the message: true for any non-blank text, false for empty or
                // whitespace.
                if (SetAndRaiseIfChanged(ref m_errorMessage, value))
                    HasErrors = !string.IsNullOrWhiteSpace(m_errorMessage);
            }
        }

        public bool ShowBuyNowButton
        {
            // A new toggle is read on every get, so the value reflects the toggle at the time of
            // reading.
            get { return new ShowBuyNowButton().FeatureEnabled; }
        }

        #region Private Methods

        /// <summary>
        /// Keeps the product key out of logs while still showing whether one was present: null and
        /// empty stay as they are, and anything else becomes ***.
        /// </summary>
        private static string MaskSecret(string value)
        {
            return string.IsNullOrEmpty(value) ? value : "***";
        }

        private bool CanLoadLicenseFile()
        {
            return !IsDownloading;
        }

        private bool CanRequestLicenseFile()
        {
            // A whitespace-only key or company name counts as missing.
            return !IsDownloading
                 && !string.IsNullOrWhiteSpace(ProductKey)
                 && !string.IsNullOrWhiteSpace(CompanyName);
        }

        /// <summary>
        /// async void: an exception from the retrieval is shown as a failed download; any other
        /// is not observed by a caller.
        /// </summary>
        private async void OnRequestLicenseFile()
        {
            // Set before the request so both commands disable and closing is blocked until it
            // finishes.
            IsDownloading = true;

            // The buffer's capacity is passed as its size limit; a false return leaves the
            // hardware id empty.
            var sb = new StringBuilder(23);
            m_hardwareId = BrisalixInterop.GetHwId(sb, sb.Capacity) ? sb.ToString() : string.Empty;

            m_logger.Trace("OnRequestLicenseFile: Hardware Id <{0}>, Product Key <{1}>, Company <{2}>.",
                            m_hardwareId, MaskSecret(ProductKey), CompanyName);

            GetLicenseResult licenseRetrievalResult;
            try
            {
                // The product key is trimmed so surrounding spaces in the form do not reach the
                // service; the company name is sent as entered.
                licenseRetrievalResult = await m_licenseRetrievalService.GetLicenseAsync(ProductKey.Trim(), m_hardwareId, CompanyName);
            }
            catch (Exception exception)
            {
                // A request that throws is a failed download: its message is shown as any other
                // failure is, and the dialog's commands come back.
                licenseRetrievalResult = new GetLicenseResult(false, exception.Message);
            }

            // Cleared on both success and failure, since the catch turns a thrown request into a
            // result.
            IsDownloading = false;

            if (licenseRetrievalResult.IsSuccessful)
            {
                m_logger.Trace("OnRequestLicenseFile: Successful!");
                RecordSuccessfulLicenseAndHideDialog();
            }
            else
            {
                m_logger.Trace("OnRequestLicenseFile: Failed => {0}.", licenseRetrievalResult.ErrorMessage);
                // A non-blank message also sets HasErrors.
                ErrorMessage = licenseRetrievalResult.ErrorMessage;
            }
        }

        /// <summary>
        /// Requires m_applicationData to be the concrete ApplicationData type, since the cast
        /// throws otherwise; the data is saved as encrypted content.
        /// </summary>
        private void SaveApplicationData()
        {
            m_applicationData.LicenseCompanyName = CompanyName;
            m_applicationData.LicenseProductKey = ProductKey;
            m_applicationData.HardwareId = m_hardwareId;
            m_applicationDataAccessor.SaveApplicationData((ApplicationData)m_applicationData, ContentType.EncryptedContent);

            m_logger.Trace("Application data after registration: Hardware Id <{0}>, Product Key <{1}>, Company <{2}>.",
                            m_applicationData.HardwareId, MaskSecret(m_applicationData.LicenseProductKey), m_applicationData.LicenseCompanyName);
        }

        private void OnLoadLicenseFile()
        {
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                Filter = m_resourceLookup.Lookup("LicenseFileMask"),
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            bool? dialogResult = openFileDialog.ShowDialog();

            // A cancelled dialog (false or null) leaves everything unchanged.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The chosen file is checked before anything is copied, so an invalid file leaves
                // existing licence files in place.
                IAuthorizationStatus authorizationStatus = m_licenseEvaluatorPredicate.IsAuthorized(openFileDialog.FileName);
                if (!authorizationStatus.IsLicensed)
                {
                    ErrorMessage = authorizationStatus.Explanation;
                    m_logger.Error("Attempted to load invalid license file: <{0}>, Explanation=<{1}>", openFileDialog.FileName, authorizationStatus.Explanation);
                    return;
                }

                string sourceLicenseFile = openFileDialog.FileName;
                // Copied to the per-machine and the per-user licence path, as a downloaded licence is.
                WriteLicenseFile(m_runTimeAccessor.PerMachineLicenseFile, sourceLicenseFile);
                WriteLicenseFile(m_runTimeAccessor.PerUserLicenseFile, sourceLicenseFile);

                RecordSuccessfulLicenseAndHideDialog();
            }
        }

        /// <summary>
        /// Creates the target folder when it is missing, overwrites any existing licence, then
        /// reads the hardware id from the copy. It is called per-machine first and per-user second,
        /// so m_hardwareId ends with the per-user copy's value.
        /// </summary>
        private void WriteLicenseFile(string licenseFile, string sourceLicenseFile)
        {
            var directoryName = Path.GetDirectoryName(licenseFile);
            if (!string.IsNullOrWhiteSpace(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            File.Copy(sourceLicenseFile, licenseFile, overwrite: true);

            // Cleared first so that failing to open the copy does not leave the id from an earlier
            // file.
            m_hardwareId = string.Empty;
            using (var licenseFileOwner = new LicenseFileOwner(licenseFile))
            {
                var sb = new StringBuilder(23);
                m_hardwareId = BrisalixInterop.GetLicenseHwId(licenseFileOwner.Handle, sb, sb.Capacity)
                                   ? sb.ToString()
                                   : string.Empty;
            }
        }

        /// <summary>
        /// The order matters: the expiry warning is re-enabled, the data is saved, and the dialog
        /// closes. Only then is authorization re-evaluated, so listeners see the new status with
        /// the dialog already gone.
        /// </summary>
        private void RecordSuccessfulLicenseAndHideDialog()
        {
            m_applicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed = false;

            SaveApplicationData();

            RequestCloseEvent.Raise(this);

            m_authorizationMonitor.EvaluateAuthorizationStatus();
        }

        private void InitLicensing(IAuthorizationStatus status)
        {
            // DaysLeft is passed as the first format argument of the localised message.
            TrialDaysLeft = string.Format(m_resourceLookup.Lookup("TrialPeriodMessage_DaysLeftFmt"), status.DaysLeft);
            IsInGrace = status.IsInGrace;
            IsInTrial = status.IsInTrial;
            HasExpired = status.IsExpired;
            IsUnknown = status.IsUnknown;

            m_logger.Trace(string.Format("LicenseStatus => IsInGrace:<{0}> IsInTrial:<{1}> HasExpired:<{2}> IsUnknown:<{3}> CompanyName:<{4}> ProductKey:<{5}> CanRequestLicense:<{6}>",
                IsInGrace, IsInTrial, HasExpired, IsUnknown, CompanyName, MaskSecret(ProductKey), CanRequestLicenseFile()));

            // In grace, with both company name and product key known and no download running, the
            // request starts on a thread-pool thread without user action.
            if (IsInGrace && CanRequestLicenseFile())
            {
                Task.Run(() =>
                {
                    m_logger.Trace("LicenseStatus => Grace period with Company Name and Product Key known, so go to request license file.");
                    OnRequestLicenseFile();
                });
            }
        }

        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            InitLicensing(e.AuthorizationStatus);
        }

        #endregion
    }
}
