/*
 * Main window view model. It holds the child region view models, exposes the window title and a
 * set of maintenance commands, and tracks licence state. Authorization status arrives through the
 * monitor's event and is copied into the bindable licence properties. That status then rebuilds
 * the title suffix, which in turn raises WindowTitle. A health-state subscription keeps the latest
 * background-click action so the background command runs whatever the current state supplies. The
 * constructor only wires things up; the call manager starts only when Start is called.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using ApplicationCore.Authorization;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.ViewModel.ActiveRegion;
using Localisation.Globalisation;
using Utilities;
using Utilities.AppData;
using Utilities.Windows;
using ViewModels.MainWindow.CallsHandled;
using ViewModels.MainWindow.CallsWaiting;
using ViewModels.MainWindow.Statistics;

namespace ViewModels.MainWindow
{
    public class MainViewModel : Observable
                               , IMainViewModel
    {
        private readonly ICallManager m_callManager;
        private readonly IRunTimeAccessor m_runTimeAccessor;
        private readonly IViewModelLocator m_viewModelLocator;
        private readonly IAuthorizationMonitorAction m_authorizationMonitorAction;
        private readonly IResourceLookup m_lookup;
        private readonly IApplicationDataAccessor m_applicationDataAccessor;
        private readonly INonLicensedParameterAccessor m_nonLicensedParameterAccessor;
        private readonly ILicenseRetrievalService m_licenseRetrievalService;
        private readonly IApplicationData m_applicationData;

        private readonly ILogger m_logger;
        /// <summary>
        /// The licence fields are written only from OnAuthorizationStatusEvent; until the first
        /// event they keep their defaults of false and 0.
        /// </summary>
        private bool m_isLicensed;
        private bool m_hasExpired;
        private bool m_isInTrial;
        private bool m_isInGrace;
        private int m_daysLeft;
        /// <summary>
        /// Null until the first authorization event, so WindowTitle is then just the base title,
        /// because string.Format renders a null argument as empty.
        /// </summary>
        private string m_augmentedTitle;
        /// <summary>
        /// Each health-state notification replaces this; it may be null, and BackgroundClicked
        /// allows for that.
        /// </summary>
        private Action m_clickOnBackgroundAction;

        public MainViewModel(ICallManager callManager,
                             IActiveRegionViewModel activeRegionViewModel,
                             ICallsWaitingViewModel callsWaitingViewModel,
                             ICallsHandledViewModel callsHandledViewModel,
                             IRunTimeAccessor runTimeAccessor,
                             IStatisticsViewModel statisticsViewModel,
                             IScreenpopManager screenpopManager,
                             IViewModelLocator viewModelLocator,
                             IAuthorizationMonitor authorizationMonitor,
                             IAuthorizationMonitorAction authorizationMonitorAction,
                             IResourceLookup lookup,
                             IApplicationDataAccessor applicationDataAccessor,
                             INonLicensedParameterAccessor nonLicensedParameterAccessor,
                             IHealthStateEventBroker healthStateEventBroker,
                             ILicenseRetrievalService licenseRetrievalService,
                             IApplicationData applicationData,
                             ILogger logger
        )
        {
            m_callManager = callManager;
            m_runTimeAccessor = runTimeAccessor;
            m_viewModelLocator = viewModelLocator;
            m_authorizationMonitorAction = authorizationMonitorAction;
            authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;
            m_lookup = lookup;
            m_applicationDataAccessor = applicationDataAccessor;
            m_nonLicensedParameterAccessor = nonLicensedParameterAccessor;
            m_licenseRetrievalService = licenseRetrievalService;
            m_applicationData = applicationData;
            m_logger = logger;

            // Only the most recent state's action is kept; an earlier action is dropped as soon as
            // a new state arrives.
            healthStateEventBroker.ApplicationStateChanged
                                  .Subscribe(x => m_clickOnBackgroundAction = x.ClickOnBackgroundAction);

            // The locator receives the statistics view model here; this class does not expose it
            // as a property.
            InitializeViewModelLocator(statisticsViewModel);

            ActiveRegionViewModel = activeRegionViewModel;
            CallsWaitingViewModel = callsWaitingViewModel;
            CallsHandledViewModel = callsHandledViewModel;

            // These commands back the maintenance actions below: opening folders, forcing licence
            // retrieval or validation, and rewriting stored data as plain content.
            ShowLogFolderCommand = new DelegateCommand(ShowLogFolder, "Open log file folder", "Open log file folder");
            ShowLicenseFolderCommand = new DelegateCommand(ShowLicenseFolder, "Open license file folder", "Open license file folder");
            RetrieveLicenseCommand = new DelegateCommand(RetrieveLicense, "Manually retrieve license", "Manually retrieve license");
            ValidateLicenseCommand = new DelegateCommand(ValidateLicense, "Manually validate license", "Manually validate license");
            DecryptAppFilesCommand = new DelegateCommand(DecryptAppFiles, "Decrypt app files", "Decrypt app files");
            BackgroundClickedCommand = new DelegateCommand(BackgroundClicked, "Handle background click", "Handle background click");
        }

        /// <summary>
        /// All five properties are set before the title is rebuilt, because UpdateAugmentedTitle
        /// reads them. Each setter raises its own change notification only when its value differs.
        /// </summary>
        private void OnAuthorizationStatusEvent(object sender,
                                                AuthorizationStatusEventArgs e)
        {
            IAuthorizationStatus authorizationStatus = e.AuthorizationStatus;

            IsLicensed = authorizationStatus.IsLicensed;
            HasExpired = authorizationStatus.IsExpired;
            IsInTrial = authorizationStatus.IsInTrial;
            IsInGrace = authorizationStatus.IsInGrace;
            DaysLeft = authorizationStatus.DaysLeft;

            UpdateAugmentedTitle();
        }

        public bool IsLicensed
        {
            get { return m_isLicensed; }
            set { SetAndRaiseIfChanged(ref m_isLicensed, value); }
        }

        public bool HasExpired
        {
            get { return m_hasExpired; }
            set { SetAndRaiseIfChanged(ref m_hasExpired, value); }
        }

        public bool IsInTrial
        {
            get { return m_isInTrial; }
            set { SetAndRaiseIfChanged(ref m_isInTrial, value); }
        }

        public bool IsInGrace
        {
            get { return m_isInGrace; }
            set { SetAndRaiseIfChanged(ref m_isInGrace, value); }
        }

        public int DaysLeft
        {
            get { return m_daysLeft; }
            set { SetAndRaiseIfChanged(ref m_daysLeft, value); }
        }

        /// <summary>
        /// Chooses the title suffix by precedence: licensed beats trial, trial beats grace, and
        /// anything else is shown as expired. For example, an unlicensed trial with DaysLeft 5
        /// gives " - " followed by the left text, the days format applied to 5 and the right text,
        /// with spaces between them.
        /// </summary>
        private void UpdateAugmentedTitle()
        {
            if (IsLicensed)
            {
                AugmentedTitle = string.Empty;
            }
            else
            {
                if (IsInTrial)
                {
                    AugmentedTitle = string.Format(" - {0} {1} {2}", 
                        m_lookup.Lookup("TrialPeriodMessage_Left"), 
                        string.Format(m_lookup.Lookup("TrialPeriodMessage_DaysLeftFmt"), 
                        DaysLeft), 
                        m_lookup.Lookup("TrialPeriodMessage_Right"));
                }
                else if (IsInGrace)
                {
                    // The grace branch has its own left and right texts but shares the trial
                    // days-left format string.
                    AugmentedTitle = string.Format(" - {0} {1} {2}",
                        m_lookup.Lookup("GracePeriodMessage_Left"),
                        string.Format(m_lookup.Lookup("TrialPeriodMessage_DaysLeftFmt"),
                        DaysLeft),
                        m_lookup.Lookup("GracePeriodMessage_Right"));
                }
                else
                {
                    AugmentedTitle = string.Format(" - {0}", m_lookup.Lookup("VersionExpiredMessage"));
                }
            }
        }

        public string BaseTitle
        {
            get { return m_lookup.Lookup("MainWindowTitle"); }
        }

        public string AugmentedTitle
        {
            get { return m_augmentedTitle; }
            set
            {
                // WindowTitle has no backing field, so its change must be raised here whenever the
                // suffix actually changes.
                if (SetAndRaiseIfChanged(ref m_augmentedTitle, value))
                {
                    OnPropertyChanged("WindowTitle");
                }
            }
        }

        public string WindowTitle
        {
            // The two parts are joined with no separator; the suffix supplies its own leading " -
            // ".
            get { return string.Format("{0}{1}", BaseTitle, AugmentedTitle);}
        }

        private void InitializeViewModelLocator(IStatisticsViewModel statisticsViewModel)
        {
            m_viewModelLocator.Initialize(statisticsViewModel);
        }

        public ICallsWaitingViewModel CallsWaitingViewModel { get; }
        public ICommand ShowLogFolderCommand { get; }

        public ICommand ShowLicenseFolderCommand { get; }

        public ICommand RetrieveLicenseCommand { get; }

        public ICommand ValidateLicenseCommand { get; }

        public ICommand DecryptAppFilesCommand { get; }

        public ICommand BackgroundClickedCommand { get; }

        public IActiveRegionViewModel ActiveRegionViewModel { get; }
        public ICallsHandledViewModel CallsHandledViewModel { get; }

        /// <summary>
        /// Starts the call manager. The constructor does not do this, so the owner must call it
        /// after construction.
        /// </summary>
        public void Start()
        {
            m_callManager.Start();
        }

        private void ShowLogFolder()
        {
            try
            {
                // Opens the log folder in Windows Explorer. Any exception from starting the
                // process is caught and discarded, so the command reports nothing.
                Process.Start("explorer.exe", m_runTimeAccessor.LogFolder);
            }
            catch (Exception)
            {
            }
        }

        private void ShowLicenseFolder()
        {
            try
            {
                // Explorer is pointed at the folder that contains the per-machine licence file,
                // not at the file itself.
                Process.Start("explorer.exe", Path.GetDirectoryName(m_runTimeAccessor.PerMachineLicenseFile));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the monitor action directly; this method reads no result from it.
        /// </summary>
        private void ValidateLicense()
        {
            m_authorizationMonitorAction.Execute();
        }

        private void RetrieveLicense()
        {
            // Product key and company name must both be non-blank. If either is blank, an error is
            // logged and no request is made. HardwareId is passed on without being checked.
            if (string.IsNullOrWhiteSpace(m_applicationData.LicenseProductKey))
            {
                m_logger.Error("Unable to retrieve license file because the product key is unknown.");
                return;
            }

            if (string.IsNullOrWhiteSpace(m_applicationData.LicenseCompanyName))
            {
                m_logger.Error("Unable to retrieve license file because the company name is unknown.");
                return;
            }

            // The result of this call is not awaited or inspected here.
            m_licenseRetrievalService.GetLicenseAsync(m_applicationData.LicenseProductKey, 
                                                      m_applicationData.HardwareId, 
                                                      m_applicationData.LicenseCompanyName);
        }

        private void DecryptAppFiles()
        {
            // Each store is loaded and saved straight back as plain content, application data
            // first and then the non-licensed tracking parameters. If the first pair throws, the
            // second store is left as it was.
            ApplicationData applicationData = m_applicationDataAccessor.LoadApplicationData();
            m_applicationDataAccessor.SaveApplicationData(applicationData, ContentType.PlainContent);

            NonLicensedTracking nonLicensedTracking = m_nonLicensedParameterAccessor.LoadNonLicensedParameters();
            m_nonLicensedParameterAccessor.SaveNonLicensedParameters(nonLicensedTracking, ContentType.PlainContent);
        }

        private void BackgroundClicked()
        {
            // Does nothing when no health state has supplied an action yet.
            m_clickOnBackgroundAction?.Invoke();
        }
    }
}
