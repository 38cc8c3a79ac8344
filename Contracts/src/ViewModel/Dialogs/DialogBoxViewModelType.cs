/*
 * Names four dialog view model kinds. DialogType has the same four kinds in another order, so map
 * between the two explicitly rather than by cast.
 */
namespace Contracts.ViewModel.Dialogs
{
    public enum DialogBoxViewModelType
    {
        ImminentLicenseExpiry,
        AvailabilityDialog,
        LicenseRegistrationDialog,
        PreferenceWindow
    }
}
