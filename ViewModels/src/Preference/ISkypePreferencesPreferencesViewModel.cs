namespace ViewModels.Preference
{
    using Contracts.Preference;

    /// <summary>
    /// The preference window's page for the page of the blind transfer mode.
    /// </summary>
    public interface ISkypePreferencesPreferencesViewModel : IPreferenceViewModel
    {
    }
}
