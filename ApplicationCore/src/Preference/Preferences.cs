using System;
using System.Collections.Generic;
using Contracts.Preference;

namespace ApplicationCore.Preference
{
    /// <summary>
    /// Every preference group in one object, which is what the preference file holds as JSON. A new
    /// object carries the defaults used when there is no file.
    /// </summary>
    public class Preferences : IApplicationPreferences, INotificationPreferences, IAdvancedPreferences,
        ICallManagerPreferences, ISkypePreferences, IWpfPreferences
    {
        public int HistoricalDataRetentionDays { get; set; } = 30;
        private bool m_isImminentLicenseExpiryCheckDialogSuppressed;

        /// <summary>
        /// Set outside the preference window (the expiry warning's "do not show again", a new
        /// licence, an unlicensed status), so a change raises ImminentLicenseExpiryCheckChanged.
        /// </summary>
        public bool IsImminentLicenseExpiryCheckDialogSuppressed
        {
            get { return m_isImminentLicenseExpiryCheckDialogSuppressed; }
            set
            {
                if (m_isImminentLicenseExpiryCheckDialogSuppressed == value)
                {
                    return;
                }
                m_isImminentLicenseExpiryCheckDialogSuppressed = value;
                ImminentLicenseExpiryCheckChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ImminentLicenseExpiryCheckChanged;

        public AttendantPopBehavior AttendantPopBehavior { get; set; } = AttendantPopBehavior.PopOnOffering;

        public LoggingLevel LoggingLevel { get; set; } = LoggingLevel.Trace;
        public bool ShowCallStats { get; set; } = true;
        public bool EnableTelemetry { get; set; }
        public bool DisableAnimation { get; set; }

        public PrimaryTransferType PrimaryTransferType { get; set; } = PrimaryTransferType.Blind;

        public BlindTransferMode BlindTransferMode { get; set; } = BlindTransferMode.Safe;

        public IDictionary<string, BoundsRect> WindowsBounds { get; } = new Dictionary<string, BoundsRect>();
    }
}
