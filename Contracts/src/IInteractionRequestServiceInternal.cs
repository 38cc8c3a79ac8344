using System;
using System.Collections.Generic;
using Contracts.EventBroker;

namespace Contracts
{
    /// <summary>
    /// The request side: each method raises the matching event of IInteractionRequestService.
    /// </summary>
    public interface IInteractionRequestServiceInternal
    {
        void RequestChangeAvailability(IEnumerable<PresenceItem> presenceItems, Action<string> changePresenceNoteAction);
        void RequestChangePreferences();
        void RequestLocateMissingLicense();
        void RequestImminentLicenseExpiryWarning(int daysRemaining);
    }
}
