/*
 * Contact for the local user's own account. Every line is read raw from the participant on each
 * access: the first display name, the activity and the personal note, with no formatting or
 * merging. DefaultAddress is the first endpoint's display name of any type. Equality and hashing
 * use only Id.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    internal class UISkypeSelfContact : IUIContact, IEquatable<IUIContact>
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
            // Unlike the other contacts, the name is not passed through GetFormattedAddress. It is
            // null when there are no display names.
            get { return m_participant.DisplayNames.FirstOrDefault(); }
        }

        public string Line2
        {
            get { return m_participant.Activity; }
        }

        public string Line3
        {
            get { return m_participant.PersonalNote; }
        }

        public UISkypeSelfContact(ISkypeContact participant)
        {
            m_participant = participant;
        }

        public string DefaultAddress
        {
            get
            {
                // Takes the first endpoint whatever its type, including e-mail or Lync, and
                // returns its display name unformatted. Without endpoints, the result is an empty
                // string.
                ISkypeContactEndpoint endpoint = m_participant.ContactEndpoints.FirstOrDefault();
                if (endpoint != null)
                {
                    return endpoint.DisplayName;
                }

                return string.Empty;
            }
        }

        public string Company
        {
            get
            {
                return m_participant.Company;
            }
        }

        /// <summary>
        /// Accepts any IUIContact with the same Id, while Equals(object) below requires another
        /// UISkypeSelfContact.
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
            // Hashing on Id agrees with both Equals overloads, so two self contacts for one
            // account share a hash.
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            UISkypeSelfContact selfContact = obj as UISkypeSelfContact;
            return selfContact != null && Equals(selfContact);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id:<{0}> Availability:<{1}> Line1:<{2}> Line2:<{3}> Line3:<{4}>", Id, Availability, Line1, Line2, Line3);
        }
    }
}
