/*
 * Holds one availability the user can pick as an immutable value: the availability, its label key
 * and the action that publishes it, stored as given with no null checks. CreateAvailabilityType
 * wraps a bare availability in a private IAvailabilityType implementation, so callers get the
 * interface without a public concrete type.
 */
using System;
using Contracts.Skype_Connector.Enums;

namespace Contracts.EventBroker
{
    /// <summary>
    /// One availability the user can choose. ItemLabel is the resource key of its label, and
    /// ChangePresenceAction publishes the availability.
    /// </summary>
    public class PresenceItem
    {
        public PresenceItem(SkypeContactAvailability availability, string itemLabel, Action changePresenceAction)
        {
            Availability = availability;
            ItemLabel = itemLabel;
            ChangePresenceAction = changePresenceAction;
        }

        public SkypeContactAvailability Availability { get; }
        public string ItemLabel { get; }
        public Action ChangePresenceAction { get; }

        /// <summary>
        /// Each call returns a new wrapper, and AvailabilityType does not override Equals, so two
        /// wrappers of the same availability compare unequal.
        /// </summary>
        public static IAvailabilityType CreateAvailabilityType(SkypeContactAvailability availability)
        {
            return new AvailabilityType(availability);
        }

        private class AvailabilityType : IAvailabilityType
        {
            public AvailabilityType(SkypeContactAvailability value)
            {
                Value = value;
            }

            public SkypeContactAvailability Value { get; }
        }
    }
}
