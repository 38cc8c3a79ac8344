/*
 * Each preference view model reports whether it is valid and gives an integer Order.
 */
namespace Contracts.Preference
{
    public interface IPreferenceViewModel
    {
        bool IsValid { get; }
        int Order { get; }
    }
}
