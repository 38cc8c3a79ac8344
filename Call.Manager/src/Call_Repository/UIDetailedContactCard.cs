/*
 * Presents a contact as a detail card whose lines are read from the participant on every access,
 * so they follow later changes to it. Line2 and Line3 each merge two optional fields through
 * Append. DefaultAddress shows the first endpoint that is not an e-mail, unless that endpoint is
 * Lync. Equality and hashing use only Id.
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
    public class UIDetailedContactCard : IUIContact, IEquatable<IUIContact>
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
            // FirstOrDefault yields null when there are no display names, and that null goes
            // straight to GetFormattedAddress.
            get { return m_participant.DisplayNames.FirstOrDefault().GetFormattedAddress(); }
        }

        public string Company
        {
            get { return m_participant.Company; }
        }

        public string Line2
        {
            get { return Append(m_participant.Activity, m_participant.MeetingSubject); }
        }

        public string Line3
        {
            // Department takes precedence over Company. Example: title "Manager" with a blank
            // department and company "Acme" gives "Manager, Acme".
            get { return Append(m_participant.Title, string.IsNullOrWhiteSpace(m_participant.Department) ? m_participant.Company : m_participant.Department); }
        }

        public string DefaultAddress
        {
            get
            {
                // Picks the first endpoint of any type other than Email. Later endpoints are never
                // considered.
                ISkypeContactEndpoint endpoint = m_participant.ContactEndpoints.FirstOrDefault(delegate(ISkypeContactEndpoint candidate)
                {
                    if (candidate.Type != SkypeContactEndpointType.Email)
                    {
                        return true;
                    }
                    return false;
                });

                // Example: endpoints [Email, Lync, Phone] select Lync and return an empty string,
                // and the Phone endpoint is not shown. Endpoints [Email, Phone] return the
                // formatted phone display name.
                if (endpoint != null && endpoint.Type != SkypeContactEndpointType.Lync)
                {
                    return endpoint.DisplayName.GetFormattedAddress();
                }

                return string.Empty;
            }
        }

        public UIDetailedContactCard(ISkypeContact participant)
        {
            m_participant = participant;
        }

        /// <summary>
        /// Accepts any IUIContact, so this card equals a UISkypeCallContact with the same Id even
        /// though Equals(object) below requires the same concrete type.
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
            // Hashing on Id matches Equals, so cards for the same participant collapse in a set or
            // dictionary.
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            UIDetailedContactCard card = obj as UIDetailedContactCard;
            return card != null && Equals(card);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id:<{0}> Availability:<{1}> Line1:<{2}> Line2:<{3}> Line3:<{4}>", Id, Availability, Line1, Line2, Line3);
        }

        /// <summary>
        /// Joins with ", " only when both parts are non-blank. Examples: ("Busy", "Standup") gives
        /// "Busy, Standup", ("Busy", " ") gives "Busy", ("", "Standup") gives "Standup", and (null,
        /// null) gives null.
        /// </summary>
        private string Append(string str1, string str2)
        {
            if (string.IsNullOrWhiteSpace(str2))
            {
                return str1;
            }

            if (!string.IsNullOrWhiteSpace(str1))
            {
                return string.Join(", ", str1, str2);
            }

            return str2;
        }
    }
}
