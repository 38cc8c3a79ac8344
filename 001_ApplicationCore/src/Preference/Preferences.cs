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
        public bool IsImminentLicenseExpiryCheckDialogSuppressed { get; set; }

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
