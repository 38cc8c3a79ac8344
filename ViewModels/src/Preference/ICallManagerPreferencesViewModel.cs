namespace ViewModels.Preference
{
    using Contracts.Preference;

    /// <summary>
    /// The preference window's page for the page of the primary transfer mode.
    /// </summary>
    public interface ICallManagerPreferencesViewModel : IPreferenceViewModel
    {
    }
}
