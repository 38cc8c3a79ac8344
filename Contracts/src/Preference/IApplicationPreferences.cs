/*
 * Holds a data retention period as an int number of days, and a flag that suppresses the imminent
 * license expiry dialog.
 */
namespace Contracts.Preference
{
    public interface IApplicationPreferences
    {
        int HistoricalDataRetentionDays { get; set; }
        bool IsImminentLicenseExpiryCheckDialogSuppressed { get; set; }
    }
}
