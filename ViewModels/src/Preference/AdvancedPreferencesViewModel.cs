/*
 * Presents the advanced preferences as four bindable booleans. The constructor copies the stored
 * values in, and each setter writes back to the IAdvancedPreferences object only when
 * SetAndRaiseIfChanged reports a real change. Saving to storage is left to whoever calls
 * SavePreferences, which PreferenceWindowViewModel does on close.
 */
using Contracts.Preference;
using Utilities;

namespace ViewModels.Preference
{
    public class AdvancedPreferencesViewModel : Observable, IAdvancedPreferencesViewModel
    {
        private readonly IAdvancedPreferences m_preferences;

        public AdvancedPreferencesViewModel(IPreferenceManager preferenceManager)
        {
            m_preferences = preferenceManager.AdvancedPreferences;
            // These go through the setters, so a stored true differs from the field's default
            // false and is written back unchanged. ExcessLogging is true only for
            // LoggingLevel.Excess, and every other level reads as false.
            ExcessLogging = m_preferences.LoggingLevel == LoggingLevel.Excess;
            ShowCallStats = m_preferences.ShowCallStats;
            EnableTelemetry = m_preferences.EnableTelemetry;
            DisableAnimation = m_preferences.DisableAnimation;
        }
 
        /// <summary>
        /// Always valid, so this page never disables the preference window's close command.
        /// </summary>
        public bool IsValid { get { return true; } }


        /// <summary>
        /// Among the four registered pages (10, 20, 30, 40), this one is listed last.
        /// </summary>
        public int Order { get { return 40; } }

        private bool m_excessLogging;
        public bool ExcessLogging 
        {
            get
            {
                return m_excessLogging;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref m_excessLogging, value))
                {
                    // Turning the option off always writes Trace, not the level stored before. For
                    // example, Excess → off → Trace.
                    m_preferences.LoggingLevel = m_excessLogging ? LoggingLevel.Excess : LoggingLevel.Trace;
                }
            }
        }

        private bool m_showCallStats;
        public bool ShowCallStats
        {
            get
            {
                return m_showCallStats;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref m_showCallStats, value))
                {
                    m_preferences.ShowCallStats = m_showCallStats;
                }
            }
        }

        private bool m_enableTelemetry;
        public bool EnableTelemetry
        {
            get
            {
                return m_enableTelemetry;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref m_enableTelemetry, value))
                {
                    m_preferences.EnableTelemetry = value;
                }
            }
        }

        private bool m_disableAnimation;
        public bool DisableAnimation
        {
            get
            {
                return m_disableAnimation;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref m_disableAnimation, value))
                {
                    m_preferences.DisableAnimation = value;
                }
            }
        }

    }
}
