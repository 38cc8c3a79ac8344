/*
 * Describes a call that has been transferred or parked. The identity and first line come from the
 * call's participant. Availability, photo, company and, for some types, Line3 come from a second
 * contact that may be null. The handled call type chosen at construction decides Line2 and Line3.
 * Equality and hashing use only the participant's Id.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Utilities;

namespace Call.Manager.Call_Repository
{
    internal class UIHandledCallContact : IUIContact, IEquatable<IUIContact>
    {
        private readonly ISkypeCall m_skypeCall;
        private readonly ISkypeContact m_contact;
        /// <summary>
        /// Fixed at construction, so the lines never change kind even if the call's state changes
        /// later.
        /// </summary>
        private readonly HandledCallType m_callType;
        private readonly string m_optionalInfo;

        public UIHandledCallContact(ISkypeCall skypeCall, ISkypeContact contact, HandledCallType callType, string optionalInfo)
        {
            m_skypeCall = skypeCall;
            m_contact = contact;
            m_callType = callType;
            m_optionalInfo = optionalInfo;
        }

        public string Id
        {
            // Read through the call on each access. If the call's conversation is swapped, Id
            // changes, and with it equality and the hash code.
            get { return m_skypeCall.Participant.Id; }
        }

        public SkypeContactAvailability Availability
        {
            // Without a second contact, the card shows Offline, no photo and a null company.
            get { return m_contact == null ? SkypeContactAvailability.Offline : m_contact.Availability; }
        }

        public Stream Photo
        {
            get { return m_contact == null ? null : m_contact.Photo; }
        }

        public string Line1
        {
            get { return m_skypeCall.Participant.DisplayNames.FirstOrDefault().GetFormattedAddress(); }
        }

        public string Line2
        {
            get
            {
                // Returns a fixed string per handled type. Any other type falls back to
                // "CallState_Unknown".
                switch (m_callType)
                {
                    case HandledCallType.Transferring:
                        return "CallStateTextTransferred";
                    case HandledCallType.Parked:
                        return "CallStateTextPark";
                    case HandledCallType.ParkedFor:
                        return "CallStateTextParkFor";
                    default:
                        return "CallState_Unknown";
                }
            }
        }

        public string Line3
        {
            get
            {
                // Parked shows the optionalInfo passed to the constructor. Transferring and
                // ParkedFor show the second contact's first display name. Any other type shows the
                // fallback string.
                switch (m_callType)
                {
                    case HandledCallType.Parked:
                        return m_optionalInfo;
                    case HandledCallType.Transferring:
                    case HandledCallType.ParkedFor:
                        // When there is no second contact, or it has no display names, null is
                        // passed to GetFormattedAddress.
                        return (m_contact == null ? null : m_contact.DisplayNames.FirstOrDefault()).GetFormattedAddress();
                    default:
                        return "CallState_Unknown";
                }
            }
        }

        public string DefaultAddress
        {
            // The default address is the participant's formatted name, not an endpoint.
            get { return Line1; }
        }

        public string Company
        {
            get { return m_contact == null ? null : m_contact.Company; }
        }

        /// <summary>
        /// Compares Id with any IUIContact implementation. Equals(object) below matches only
        /// another UIHandledCallContact.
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
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            UIHandledCallContact uiHandledCallContact = obj as UIHandledCallContact;
            return uiHandledCallContact != null && Equals(uiHandledCallContact);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id:<{0}> Availability:<{1}> Line1:<{2}> Line2:<{3}> Line3:<{4}>", Id, Availability, Line1, Line2, Line3);
        }
    }
}
