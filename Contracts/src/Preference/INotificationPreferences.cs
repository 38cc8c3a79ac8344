/*
 * Holds the AttendantPopBehavior choice as a single read-write setting.
 */
namespace Contracts.Preference
{
    public interface INotificationPreferences
    {
        AttendantPopBehavior AttendantPopBehavior { get; set; }
    }
}
