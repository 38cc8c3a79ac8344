/*
 * Names four dialogs. Their numeric values differ from DialogBoxViewModelType, so casting between
 * the two enums picks the wrong member.
 */
namespace Contracts.Views.WPF.Dialogs
{
    public enum DialogType
    {
        AvailabilityDialog,
        PreferenceWindow,
        LicenseRegistrationDialog,
        ImminentLicenseExpiryDialog
    }
}
