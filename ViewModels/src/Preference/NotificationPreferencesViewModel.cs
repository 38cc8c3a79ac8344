/*
 * Maps the stored attendant pop behaviour to one checkbox: PopOnOffering reads as true, and any
 * other value reads as false.
 */
using Contracts.Preference;
using Utilities;

namespace ViewModels.Preference
{
    public class NotificationPreferencesViewModel : Observable, INotificationPreferencesViewModel
    {
        private readonly INotificationPreferences m_preferences;

        public NotificationPreferencesViewModel(IPreferenceManager preferenceManager)
        {
            m_preferences = preferenceManager.NotificationPreferences;
            // Sets the field directly, so construction neither writes back nor raises a change.
            m_popOnCallWaiting = m_preferences.AttendantPopBehavior == AttendantPopBehavior.PopOnOffering;
        }

        private bool m_popOnCallWaiting;
        public bool PopOnCallWaiting
        {
            get
            {
                return m_popOnCallWaiting;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref m_popOnCallWaiting, value))
                {
                    // Unchecking always stores NoPop, whatever non-PopOnOffering value was there
                    // before.
                    m_preferences.AttendantPopBehavior = m_popOnCallWaiting ? AttendantPopBehavior.PopOnOffering : AttendantPopBehavior.NoPop;
                }
            }
        }
        public bool IsValid { get { return true; } }

        public int Order { get { return 30; } }
    }
}
