/*
 * Contact for a search result. Its lines match the detail card: the formatted first display name,
 * activity merged with meeting subject, and title merged with department or company.
 * DefaultAddress is worked out once in the constructor from the participant's default endpoint
 * rather than its first endpoint. Equality and hashing use only Id.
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
    internal class UISkypeSearchContact : IUIContact, IEquatable<IUIContact>
    {
        private readonly ISkypeContact m_participant;

        public UISkypeSearchContact(ISkypeContact participant)
        {
            m_participant = participant;
            // Computed once here, so later changes to the default endpoint or display names do not
            // update it. It must run after m_participant is assigned, because GetDefaultAddress
            // reads the participant directly and through Line1.
            DefaultAddress = GetDefaultAddress();
        }

        #region Implementation of IUIContact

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

        public string Company
        {
            get { return m_participant.Company; }
        }

        public string Line2
        {
            get
            {
                // Example: activity "In a meeting" with meeting subject "Planning" gives "In a
                // meeting, Planning". A blank subject gives the activity alone.
                return Append(m_participant.Activity, m_participant.MeetingSubject);
            }
        }

        public string Line3
        {
            // Department takes precedence over Company, and the chosen value is appended to Title
            // through Append.
            get { return Append(m_participant.Title, string.IsNullOrWhiteSpace(m_participant.Department) ? m_participant.Company : m_participant.Department); }
        }

        public string DefaultAddress { get; private set; }

        /// <summary>
        /// Follows the same rules as UISkypeCallContact.GetDisplayNumber, but uses DefaultEndpoint.
        /// No endpoint gives an empty string, a Lync endpoint gives a fixed string, and a number
        /// equal to the name gives an empty string.
        /// </summary>
        private string GetDefaultAddress()
        {
            ISkypeContactEndpoint endpoint = m_participant.DefaultEndpoint;
            if (endpoint == null)
            {
                return string.Empty;
            }

            if (endpoint.Type == SkypeContactEndpointType.Lync)
            {
                return "PhoneNumberType_Skype";
            }

            string displayNumber = endpoint.DisplayName.GetFormattedAddress();
            // The comparison ignores case, so "JOHN" and "john" count as the same and leave the
            // address empty.
            if (string.Equals(displayNumber, Line1, StringComparison.OrdinalIgnoreCase))
            {
                //Addresses the case were we dont have a display name and the skype ID is used instead
                return string.Empty;
            }

            return displayNumber;
        }
        #endregion

        #region Implementation of IEquatable<IUIContact>

        /// <summary>
        /// Compares Id against any IUIContact implementation. Equals(object) below matches only
        /// another UISkypeSearchContact.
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
            // The hash comes from Id alone, matching both Equals overloads.
            return Id.GetHashCode();
        }

        public override bool Equals(object obj) 
        {
            UISkypeSearchContact searchContact = obj as UISkypeSearchContact;
            return searchContact != null && Equals(searchContact);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id:<{0}> Availability:<{1}> Line1:<{2}> Line2:<{3}> Line3:<{4}>", Id, Availability, Line1, Line2, Line3);
        }

        #endregion

        /// <summary>
        /// Same merge as the detail card: ", " appears only when both parts are non-blank.
        /// Otherwise the non-blank part is returned, or str1 when str2 is blank.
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
