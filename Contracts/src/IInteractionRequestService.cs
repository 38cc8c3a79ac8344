using System;
using Contracts.EventBroker;

namespace Contracts
{
    /// <summary>
    /// The requests for user interaction that the UI answers, usually by showing a dialog.
    /// Requests are made through IInteractionRequestServiceInternal.
    /// </summary>
    public interface IInteractionRequestService
    {
        event EventHandler<PresenceArgs> RequestChangeAvailabilityEvent;
        event EventHandler RequestChangePreferencesEvent;
        event EventHandler<EventArgs> RequestLocateMissingLicenseEvent;
        event EventHandler<ImminentLicenseExpiryWarningArgs> RequestImminentLicenseExpiryWarningEvent;
    }
}
