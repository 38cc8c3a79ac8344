using Contracts.Skype_Connector.Interfaces;

namespace Contracts.ContactNotification
{
    /// <summary>
    /// Tracks contacts the user asked to be notified about.
    /// </summary>
    public interface IContactTrackingService
    {
        void EnableTracking(ISkypeContact contact);
        bool IsTracked(ISkypeContact contact);
        void CancelTracking(string contactId);
    }
}
