/*
 * Groups six preference sections behind read-only properties, and adds a version string, a save
 * method and a Changed event.
 */
using System;

namespace Contracts.Preference
{
    public interface IPreferenceManager
    {
        IApplicationPreferences ApplicationPreferences { get; }
        INotificationPreferences NotificationPreferences { get; }
        IAdvancedPreferences AdvancedPreferences { get; }
        ICallManagerPreferences CallManagerPreferences { get; }
        ISkypePreferences SkypePreferences { get; }
        IWpfPreferences WpfPreferences { get; }
        string VersionString { get; }

        void SavePreferences();
        /// <summary>
        /// Uses a plain EventHandler, so subscribers learn that something changed but not which
        /// section changed.
        /// </summary>
        event EventHandler Changed;
    }

}
