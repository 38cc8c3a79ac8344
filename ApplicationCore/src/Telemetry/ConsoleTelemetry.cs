/*
 * Sends usage, start-up, exception and license-change events to Application Insights and keeps the
 * stored license state in step with authorization results. Whether anything is sent is decided
 * once, in the constructor, from feature toggles and the telemetry preference. Each send builds a
 * common property set from application data and tags the event with the hashed user ID set through
 * Username. The authorization monitor's event drives license conversion tracking and the save of
 * the new state, and PerformTearDown flushes buffered events at exit.
 */
using ApplicationCore.Authorization;
using Contracts;
using Contracts.ExitApp;
using Contracts.Preference;
using FeatureToggle.Toggles;
using FeatureToggles;
using System;
using System.Collections.Generic;
using Microsoft.ApplicationInsights;
using Contracts.EventBroker;
using Utilities.AppData;

namespace ApplicationCore.Telemetry
{
    internal class ConsoleTelemetry : IConsoleTelemetry, IExitAction
    {
        private readonly IApplicationData m_applicationData;
        private readonly IRunTimeAccessor m_runTime;
        private readonly ILogger m_logger;

        /// <summary>
        /// Both flags are set only by UpdatePreferences, which runs once in the constructor.
        /// </summary>
        private bool m_appInsightEnabled;
        private bool m_appInsightActionsEnabled;
        private readonly TelemetryClient m_telemetry;
        private readonly IAdvancedPreferences m_preferences;
        private readonly IApplicationDataAccessor m_applicationDataAccessor;

        /// <summary>
        /// Hex form of the contact ID's hash; it is null until Username is set and is applied as
        /// the user ID on each event.
        /// </summary>
        private string EncodedUserName { get; set; }

        public ConsoleTelemetry(IApplicationData applicationData, IRunTimeAccessor runTime,
                                ILogger logger, IPreferenceManager preferenceManager,
                                IAuthorizationMonitor authorizationMonitor, IApplicationDataAccessor applicationDataAccessor)
        {
            m_applicationData = applicationData;
            m_runTime = runTime;
            m_logger = logger;
            m_applicationDataAccessor = applicationDataAccessor;

            m_preferences = preferenceManager.AdvancedPreferences;

            // A new session GUID per instance, which means one per container because the class is
            // registered as a singleton.
            Guid id = Guid.NewGuid();

            authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;

            UpdatePreferences();

            m_telemetry = new TelemetryClient();

            // An instrumentation key is assigned, on both the client and its context, only when
            // this toggle is on.
            if (new RunningOnPrivatiaDomains().FeatureEnabled)
            {
                m_telemetry.InstrumentationKey = "YOUR_INSTRUMENTATION_KEY";
                m_telemetry.Context.InstrumentationKey = "YOUR_INSTRUMENTATION_KEY";
            }

            m_telemetry.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            m_telemetry.Context.Session.Id = id.ToString();
            m_logger.Trace(string.Format("CompanyName=<{0}>, InstallGUID=<{1}>, ProductKey=<{2}>, Version=<{3}>, SessionGUID=<{4}>",
                                        m_applicationData.LicenseCompanyName,
                                        m_applicationData.InstallGuid,
                                        m_applicationData.LicenseProductKey,
                                        m_runTime.ProductVersion, id));
        }

        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            // The stored state is a string, so the enum is compared by name. For example, stored
            // "Unknown" and a new Expired state differ, which produces a conversion event with
            // State Expired and OldState Unknown.
            if (e.AuthorizationStatus.State.ToString().Equals(m_applicationData.LicenseState))
            {
                return;
            }

            WriteLicenseConversion(e.AuthorizationStatus.State, m_applicationData.LicenseState);
            // The state is updated and saved even when telemetry is off. The cast requires the
            // injected data to be the concrete ApplicationData; otherwise an InvalidCastException
            // is thrown.
            m_applicationData.LicenseState = e.AuthorizationStatus.State.ToString();
            m_applicationDataAccessor.SaveApplicationData((ApplicationData)m_applicationData, ContentType.EncryptedContent);
        }
        private void WriteLicenseConversion(AuthorizationState state, string licenseState)
        {
            if (!m_appInsightEnabled) { return; }

            // BuildProperties returns a fresh dictionary on each call, so State and OldState stay
            // local to this event; their keys differ from the built ones, so Add does not throw.
            IDictionary<string, string> logDetails = BuildProperties();
            logDetails.Add("State", state.ToString());
            logDetails.Add("OldState", licenseState);

            m_telemetry.Context.User.Id = EncodedUserName;
            m_telemetry.TrackEvent("License Conversion", logDetails);
        }

        public void WriteStartUp(AuthorizationState authorisation)
        {

            if (!m_appInsightEnabled) { return; }

            IDictionary<string, string> logDetails = BuildProperties();
            logDetails.Add("State", authorisation.ToString());

            m_telemetry.Context.User.Id = EncodedUserName;

            m_telemetry.TrackEvent("Started", logDetails);

        }

        public void WriteCommand(string trackingName)
        {
            // Command tracking needs its own actions toggle in addition to the general flag.
            if (!m_appInsightActionsEnabled) { return; }
            IDictionary<string, string> logDetails = BuildProperties();

            m_telemetry.Context.User.Id = EncodedUserName;

            m_telemetry.TrackEvent(trackingName, logDetails);
        }

        public void WriteException(Exception ex)
        {
            if (!m_appInsightEnabled) { return; }

            IDictionary<string, string> logDetails = BuildProperties();
            m_telemetry.Context.User.Id = EncodedUserName;
            m_telemetry.TrackException(ex, logDetails);

            // Flushed immediately rather than waiting for PerformTearDown.
            m_telemetry.Flush();

        }
        private IDictionary<string, string> BuildProperties()
        {
            IDictionary<string, string> logDetails = new Dictionary<string, string>();
            // The company name is left out when blank, while ProductKey is added even if null,
            // because dictionary values may be null.
            if (!string.IsNullOrWhiteSpace(m_applicationData.LicenseCompanyName))
                logDetails.Add("CompanyName", m_applicationData.LicenseCompanyName);
            logDetails.Add("InstallGUID", m_applicationData.InstallGuid.ToString());
            logDetails.Add("ProductKey", m_applicationData.LicenseProductKey);
            logDetails.Add("Version", m_runTime.ProductVersion);
            return logDetails;
        }

        public void PerformTearDown()
        {
            if (!m_appInsightEnabled) { return; }

            m_logger.Trace("ConsoleTelemetry: PerformTearDown, start");
            m_telemetry.Flush();
            m_logger.Trace("ConsoleTelemetry: PerformTearDown, end");
        }

        private void UpdatePreferences()
        {
            IAdvancedPreferences preferences = m_preferences;
            m_appInsightEnabled = new ApplicationInsights().FeatureEnabled && preferences.EnableTelemetry;
            m_appInsightActionsEnabled = m_appInsightEnabled &&
                                         new ApplicationInsightsActionTracking().FeatureEnabled && preferences.EnableTelemetry;
        }


        public Contracts.Skype_Connector.Interfaces.ISkypeContact Username
        {
            set
            {
                // Stores the ID's hash as uppercase hex, not the ID itself: a hash of 255 gives
                // "FF" and -1 gives "FFFFFFFF", while a null ID gives null.
                EncodedUserName = value.Id?.GetHashCode().ToString("X");
            }
        }
    }
}
