using System;
using Contracts;
using Contracts.Preference;
using Utilities;
using Utilities.AppData;

namespace ApplicationCore.Preference
{
    /// <summary>
    /// Loads the preferences of the current user from IRunTimeAccessor.PreferenceFile once, when it is
    /// built (defaults when there is no file), and writes them back on SavePreferences, which then
    /// raises Changed, and when the imminent licence expiry warning is suppressed or no longer is.
    /// Every group is the same loaded object, so a change made through one group is seen by every
    /// reader at once.
    /// </summary>
    public class PreferenceManager : IPreferenceManager
    {
        private readonly IJsonRepository<Preferences> m_repository;
        private readonly IRunTimeAccessor m_runTimeAccessor;
        private readonly Preferences m_preferences;

        public PreferenceManager(Func<string, IJsonRepository<Preferences>> repositoryFactory, IRunTimeAccessor runTimeAccessor)
        {
            m_runTimeAccessor = runTimeAccessor;
            m_repository = repositoryFactory(runTimeAccessor.PreferenceFile);
            m_preferences = m_repository.LoadJson();
            // No window saves this one, so it is written when it changes.
            m_preferences.ImminentLicenseExpiryCheckChanged += (sender, e) => SavePreferences();
        }

        public IApplicationPreferences ApplicationPreferences => m_preferences;
        public INotificationPreferences NotificationPreferences => m_preferences;
        public IAdvancedPreferences AdvancedPreferences => m_preferences;
        public ICallManagerPreferences CallManagerPreferences => m_preferences;
        public ISkypePreferences SkypePreferences => m_preferences;
        public IWpfPreferences WpfPreferences => m_preferences;
        public string VersionString => m_runTimeAccessor.ProductVersion;

        public void SavePreferences()
        {
            m_repository.SaveJson(m_preferences);
            Changed.Raise(this);
        }

        public event EventHandler Changed;
    }
}
