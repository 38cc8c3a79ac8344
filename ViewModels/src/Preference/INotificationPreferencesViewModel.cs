/*
 * A preference view model that exposes whether to pop on call waiting.
 */
namespace ViewModels.Preference
{
    using Contracts.Preference;

    public interface INotificationPreferencesViewModel : IPreferenceViewModel
    {
        bool PopOnCallWaiting { get; }
    }
}
