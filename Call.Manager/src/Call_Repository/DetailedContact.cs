/*
 * Holds a Skype contact for the detail view: the three notes are copied once, at construction,
 * from the personal note, the location and the out-of-office note, and the endpoint callback is
 * kept for later use.
 */
using System;
using System.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    internal class DetailedContact : IDetailedContact
    {
        #region Implementation of IDetailedContact
        public ISkypeContact Contact { get; }
        public string Note1 { get; }
        public string Note2 { get; }
        public string Note3 { get; }
        public Action<string> ContactEndpointAction { get; }

        /// <summary>
        /// Read from the stored contact on every access, so it follows the current endpoints; it
        /// returns the first voicemail endpoint's URI as text, or null when there is none.
        /// </summary>
        public string VoicemailUrl
        {
            get
            {
                return
                    Contact.ContactEndpoints.Where(n => UIActionableEndpoint.IsVoicemail(n.Type))
                           .Select(e => e.Uri.ToString())
                           .FirstOrDefault();
            }
        }

        #endregion
        public DetailedContact(ISkypeContact contact, Action<string> contactEndpointAction)
        {
            Contact = contact;
            Note1 = contact.PersonalNote;
            Note2 = contact.Location;
            Note3 = contact.OutOfficeNote;
            ContactEndpointAction = contactEndpointAction;
        }
    }
}
