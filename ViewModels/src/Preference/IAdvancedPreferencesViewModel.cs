namespace ViewModels.Preference
{
    using Contracts.Preference;

    /// <summary>
    /// The preference window's page for the advanced page: logging, call statistics, telemetry and animation.
    /// </summary>
    public interface IAdvancedPreferencesViewModel : IPreferenceViewModel
    {
    }
}
