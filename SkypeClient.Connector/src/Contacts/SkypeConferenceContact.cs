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
    /*! This class is used solely to simulate a Skype contact in the case where the conversation being distributed is
     *  a conference call. Conference calls are represented by a ConferenceConversation. In the code of this plugin, a
     *  ConferenceConversation is treated just like any other Conversation. It is the ISkypeContact methods that need to
     *  takes this into account.
     */

    internal class SkypeConferenceContact : ISkypeContact
    {
        /// <summary>
        /// The contacts argument is ignored, so every conference, whatever its participants, yields
        /// the same pseudo-contact with the same values.
        /// </summary>
        public SkypeConferenceContact(IEnumerable<Contact> contacts)
        {
            // If in the future information is needed about the contacts involved in a conference call, this is the place to
            // hook in the Skype contacts.
        }

        // Observable properties
        public string Id => "conference";

        /// <summary>
        /// Every property returns a fixed neutral value (Unknown, empty string or null), so callers
        /// treat a conference like a contact with no presence or card details.
        /// </summary>
        public SkypeContactAvailability Availability => SkypeContactAvailability.Invalid;
        public string           Location          => string.Empty;
        public string           Timezone          => string.Empty;
        public string           MeetingSubject    => string.Empty;
        public string           MeetingLocation   => string.Empty;
        public string           Activity          => string.Empty;
        /// <summary>
        /// A single fixed display name, so code that takes the first display name always has
        /// something to show for a conference.
        /// </summary>
        public IEnumerable<string> DisplayNames => new[] { "Conference Call" };
        public string           Title             => string.Empty;
        public string           Company           => string.Empty;
        public string           Department        => string.Empty;
        public string           Office            => string.Empty;
        public Stream           Photo             => null;

        public string EMailAddress => string.Empty;
        public string PersonalNote => string.Empty;
        public string OutOfficeNote => string.Empty;
        
        // Non UI properties
        public bool IsCallable => true;

        /// <summary>
        /// Returns an empty sequence rather than null, so callers can enumerate endpoints without a
        /// null check; DefaultEndpoint below is null for the same reason.
        /// </summary>
        public IEnumerable<ISkypeContactEndpoint> ContactEndpoints => Enumerable.Empty<ISkypeContactEndpoint>();

        // Helper methods
        public StringBuilder DumpAllProperties()
        {
            return new StringBuilder();
        }

        public ISkypeContactEndpoint DefaultEndpoint => null;
    }
}
