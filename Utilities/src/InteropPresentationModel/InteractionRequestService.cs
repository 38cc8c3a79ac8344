/*
 * Turns requests from any part of the program into events: each Request method wraps its arguments
 * in an event-args object and raises the matching event with this service as sender, so
 * subscribers decide how to carry out the interaction.
 */
using System;
using Contracts;
using Contracts.EventBroker;
using System.Collections.Generic;

namespace Utilities.InteropPresentationModel
{
    public class InteractionRequestService : IInteractionRequestService, IInteractionRequestServiceInternal
    {
        public event EventHandler<PresenceArgs> RequestChangeAvailabilityEvent;
        public void RequestChangeAvailability(IEnumerable<PresenceItem> presenceItems, Action<string> changePresenceNoteAction)
        {
            // The presence items and the note callback reach handlers inside PresenceArgs, so a
            // handler can call the callback to apply a changed note.
            RequestChangeAvailabilityEvent.Raise(this, new PresenceArgs(presenceItems, changePresenceNoteAction));
        }

        public event EventHandler RequestChangePreferencesEvent;
        public void RequestChangePreferences()
        {
            RequestChangePreferencesEvent.Raise(this);
        }

        public event EventHandler<EventArgs> RequestLocateMissingLicenseEvent;
        public void RequestLocateMissingLicense()
        {
            RequestLocateMissingLicenseEvent.Raise(this, new EventArgs());
        }

        public event EventHandler<ImminentLicenseExpiryWarningArgs> RequestImminentLicenseExpiryWarningEvent;
        public void RequestImminentLicenseExpiryWarning(int daysRemaining)
        {
            // Days remaining is passed on as given; no range check happens here.
            RequestImminentLicenseExpiryWarningEvent.Raise(this, new ImminentLicenseExpiryWarningArgs(daysRemaining));
        }
    }
}
