using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Contacts
{
    //! Represents general information about a Skype contact.
    /*! All strings are 'en-US'.
     */

    internal class SkypeContact : ISkypeContact
    {
        /// <summary>
        /// Can be null; only Id guards against it. The other getters catch the resulting exception
        /// and return their fallback value, except DefaultEndpoint.
        /// </summary>
        private readonly Contact m_contact;

        /// <summary>
        /// Initializes a new instance of the <see cref="SkypeContact"/> class.
        /// </summary>
        /// <param name="contact">The Skype contact.</param>
        public SkypeContact(Contact contact)
        {
            m_contact = contact;
        }

        // Observable properties
        public string Id => FormatUri(m_contact?.Uri);

        private string FormatUri(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                return string.Empty;
            }

            try
            {
                // Drops everything from the first ';' on so Id matches the bare URI; a URI
                // starting with ';' is kept whole because the index is 0.
                var indexOfSemi = uri.IndexOf(";", StringComparison.Ordinal);
                if (indexOfSemi > 0)
                {
                    uri = uri.Substring(0, indexOfSemi);
                }
            }
            catch (Exception)
            {
            }

            return uri;
        }

        /// <summary>
        /// Gets a <see cref="SkypeContactAvailability"/> indicating the availability of this Skype contact.
        /// </summary>
        /// <value>
        ///  The <see cref="SkypeContactAvailability"/> for this contact.
        /// </value>
        public SkypeContactAvailability Availability
        {
            // The SDK availability value is cast straight to SkypeContactAvailability, which
            // relies on the two having matching numeric values.
            get { try { return (SkypeContactAvailability)m_contact.GetContactInformation(ContactInformationType.Availability); } catch (Exception) { return SkypeContactAvailability.Invalid; } }
        }

        /// <summary>
        /// Gets a string value representing the Skype contact's self reported location. The string can be partially
        /// translated.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Location); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the time zone of this Skype contact. The time zone formatted as in Outlook clients. For
        /// example, "(UTC-10:00) Hawaii" is in an English locale.
        /// </summary>
        /// <value>
        ///  The timezone.
        /// </value>
        public string Timezone
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.TimeZone); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the meeting subject of this Skype contact indicating the meeting the Skype contact is in.
        /// </summary>
        /// <value>
        /// The subject of the meeting.
        /// </value>
        public string MeetingSubject
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.MeetingSubject); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the location at which a meeting associated with this Skype contact is taking place,
        /// </summary>
        /// <value>
        /// The meeting location.
        /// </value>
        public string MeetingLocation
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.MeetingLocation); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets a string value indicating the activity this Skype contact is associated with.
        /// </summary>
        /// <value>
        ///  The activity.
        /// </value>
        public string Activity
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Activity); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        ///  Gets the display name(s) of this Skype contact. May return multiple strings for different alphabets ("Chinese).
        /// </summary>
        /// <value>
        /// The display names.
        /// </value>
        public IEnumerable<string> DisplayNames
        {
            // A null display name yields a one-element array holding null, not an empty sequence.
            get { try { return new[] { (string)m_contact.GetContactInformation(ContactInformationType.DisplayName) }; } catch (Exception) { return Enumerable.Empty<string>(); } }
        }

        /// <summary>
        /// Gets the job title of this Skype contact.
        /// </summary>
        /// <value>
        /// The job title.
        /// </value>
        public string Title
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Title); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the company of this Skype contact.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        public string Company
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Company); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the department of this Skype contact.
        /// </summary>
        /// <value>
        /// The department.
        /// </value>
        public string Department
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Department); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the office of this Skype contact.
        /// </summary>
        /// <value>
        /// The office.
        /// </value>
        public string Office
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.Office); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the photo of this Skype contact.
        /// </summary>
        /// <value>
        /// The photo.
        /// </value>
        public Stream Photo
        {
            get { try { return m_contact.GetContactInformation(ContactInformationType.Photo) as Stream; } catch (Exception) { return null; } }
        }
        
        // Other information

        /// <summary>
        /// Gets the e-mail address of this Skype contact. 
        /// </summary>
        /// <value>
        /// The e-mail address.
        /// </value>
        public string EMailAddress
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.EmailAddress); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the end points of this SKype contact.
        /// </summary>
        /// <value>
        /// The contact endpoints.
        /// </value>
        public IEnumerable<ISkypeContactEndpoint> ContactEndpoints
        {
            // The Select runs lazily, so a failing cast on an element throws when the caller
            // enumerates, outside this try/catch.
            get { try { return ((List<object>)m_contact.GetContactInformation(ContactInformationType.SortedAvailablePhoneUris)).Select(e => new SkypeContactEndpoint((ContactEndpoint)e)); } catch (Exception) { return Enumerable.Empty<ISkypeContactEndpoint>(); } }
        }

        /// <summary>
        /// Gets the first available endpoint
        /// </summary>
        /// <value>
        /// The default endpoint
        /// </value>
        public ISkypeContactEndpoint DefaultEndpoint
        {
            get
            {
                // Unlike the other getters this has no try/catch, so an SDK error or a null
                // m_contact propagates to the caller.
                var list = (List<object>)m_contact.GetContactInformation(ContactInformationType.SortedAvailablePhoneUris);
                var item = list?.FirstOrDefault();
                return item != null ? new SkypeContactEndpoint((ContactEndpoint)item) : null;
            }
        }
        /// <summary>
        /// Gets the personal note of this Skype contact.
        /// </summary>
        /// <value>
        /// The personal note.
        /// </value>
        public string PersonalNote
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.PersonalNote); } catch (Exception) { return string.Empty; } }
        }

        /// <summary>
        /// Gets the out of office note of this Skype contact.
        /// </summary>
        /// <value>
        /// The out of office note.
        /// </value>
        public string OutOfficeNote
        {
            get { try { return (string)m_contact.GetContactInformation(ContactInformationType.OOFNote); } catch (Exception) { return string.Empty; } }
        }


        // Other exposed interface properties
        public bool IsCallable
        {
            // Defaults to true when availability cannot be read, so an unreadable contact is still
            // offered as callable.
            get { try { return (SkypeContactAvailability)m_contact.GetContactInformation(ContactInformationType.Availability) == SkypeContactAvailability.Free; } catch (Exception) { return true; } }   // If the Skype contact is Available
        }

        // Help methods
        public StringBuilder DumpAllProperties()
        {
            var sb = new StringBuilder();
            // Requests every enum value, including types the contact may not support, and is not
            // wrapped in a try/catch.
            var contactInformation = m_contact.GetContactInformation(GetAllInformationTypes());
            foreach (var key in contactInformation.Keys)
            {
                var value = ModelHelpers.GetObjectAsString(contactInformation[key]);
                sb.AppendLine($@"[{key}]:[{value}]");
            }
            return sb;
        }

        /// <summary>
        /// Gets the information required to show a typical contact card outlook style.
        /// </summary>
        /// <returns>
        /// The contact information types.
        /// </returns>
        public static IEnumerable<ContactInformationType> GetContactInformationTypes()
        {
            // The same list is used for the subscription in SkypeContactSubscription; a field
            // added to a getter here also needs adding to this list to be refreshed.
            return new List<ContactInformationType>()
            {
                ContactInformationType.Activity,
                ContactInformationType.Availability,
                ContactInformationType.Company,
                ContactInformationType.SortedAvailablePhoneUris,
                ContactInformationType.Department,
                ContactInformationType.DisplayName,
                ContactInformationType.Location,
                ContactInformationType.MeetingSubject,
                ContactInformationType.MeetingLocation,
                ContactInformationType.Office,
                ContactInformationType.OOFNote,
                ContactInformationType.PersonalNote,
                ContactInformationType.Photo,
                ContactInformationType.EmailAddress,
                ContactInformationType.TimeZone,
                ContactInformationType.Title
            };
        }


        /// <summary>
        /// Gets all contact information types.
        /// </summary>
        /// <returns>
        /// The contact information types.
        /// </returns>
        public static IEnumerable<ContactInformationType> GetAllInformationTypes()
        {
            return (IEnumerable<ContactInformationType>)Enum.GetValues(typeof(ContactInformationType));
        }

        public override string ToString()
        {
            // Reads ContactEndpoints twice and so queries the SDK twice.
            var endpointName = ContactEndpoints.Any() ? ContactEndpoints.First().DisplayName : "<empty>";
            var displayName = DisplayNames.Any() ? DisplayNames.FirstOrDefault() : "<empty>";

            return $@"Id:<{Id}> Display:<{displayName}> Endpoint:<{endpointName}>";
        }
    }
}
