/*
 * Contact for the participant of a live call, the type that SkypeCall's contact factory returns.
 * Every value is read from the participant on each access. Line2 and DefaultAddress both come from
 * GetDisplayNumber, which inspects only the first endpoint and hides a number that merely repeats
 * the name. Equality and hashing use only Id.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Utilities;

namespace Call.Manager.Call_Repository
{
    public class UISkypeCallContact : IUIContact, IEquatable<IUIContact>
    {
        private readonly ISkypeContact m_participant;

        public string Id
        {
            get { return m_participant.Id; }
        }

        public SkypeContactAvailability Availability
        {
            get { return m_participant.Availability; }
        }

        public Stream Photo
        {
            get { return m_participant.Photo; }
        }

        public string Line1
        {
            get { return m_participant.DisplayNames.FirstOrDefault().GetFormattedAddress(); }
        }

        public string Line2
        {
            get { return GetDisplayNumber(); }
        }

        public string Line3
        {
            // Shows the participant's Location unchanged, which may be null or empty.
            get { return m_participant.Location; }
        }

        public string Company
        {
            get { return m_participant.Company; }
        }

        public UISkypeCallContact(ISkypeContact participant)
        {
            m_participant = participant;
        }

        /// <summary>
        /// Example: if the first endpoint is Lync, the result is "PhoneNumberType_Skype". If it is
        /// a phone whose formatted display name equals Line1 ignoring case, the result is empty.
        /// Otherwise the result is that formatted display name. With no endpoints the result is
        /// empty, and later endpoints are never consulted.
        /// </summary>
        private string GetDisplayNumber()
        {
            ISkypeContactEndpoint endpoint = m_participant.ContactEndpoints.FirstOrDefault();
            if (endpoint == null)
            {
                return string.Empty;
            }

            if (endpoint.Type == SkypeContactEndpointType.Lync)
            {
                return "PhoneNumberType_Skype";
            }
            
            string displayNumber = endpoint.DisplayName.GetFormattedAddress();
            // The comparison uses the formatted forms of both values, so a difference in
            // formatting alone still counts as equal.
            if (string.Equals(displayNumber, Line1, StringComparison.OrdinalIgnoreCase))
            {
                //Addresses the case were we dont have a display name and the skype ID is used instead
                return string.Empty;
            }
            
            return displayNumber;
        }

        public string DefaultAddress
        {
            // Recomputed on every read, unlike UISkypeSearchContact, which stores its default
            // address once.
            get { return GetDisplayNumber(); }
        }

        /// <summary>
        /// Accepts any IUIContact with the same Id, while Equals(object) requires another
        /// UISkypeCallContact.
        /// </summary>
        public bool Equals(IUIContact other)
        {
            if (other == null)
            {
                return false;
            }

            return Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            // Hashing on Id keeps the hash consistent with both Equals overloads.
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            UISkypeCallContact uiSkypeCallContact = obj as UISkypeCallContact;
            return uiSkypeCallContact != null && Equals(uiSkypeCallContact);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id:<{0}> Availability:<{1}> Line1:<{2}> Line2:<{3}> Line3:<{4}>", Id, Availability, Line1, Line2, Line3);
        }
    }
}
