/*
 * Declares loading and saving of preferences, with no arguments or results.
 */
namespace Contracts.Preference
{
    public interface IPersistablePreferences
    {
        void LoadPreferences();
        void SavePreferences();
    }
}
