/*
 * A read-only view of a Skype contact. It holds availability, location, meeting, organisation and
 * note text, several display names, a photo stream and an email address. It also holds endpoints
 * with a default one, a callable flag, and a StringBuilder dump of all properties.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Contracts.Skype_Connector.Enums;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeContact
    {
        string Id { get; }
        SkypeContactAvailability Availability { get; }
        string Location { get; }
        string Timezone { get; }
        string MeetingSubject { get; }
        string MeetingLocation { get; }
        string Activity { get; }
        /// <summary>
        /// A sequence, so a contact may carry more than one name.
        /// </summary>
        IEnumerable<string> DisplayNames { get; }
        string Title { get; }
        string Company { get; }
        string Department { get; }
        string Office { get; }
        Stream Photo { get; }
        string EMailAddress { get; }
        IEnumerable<ISkypeContactEndpoint> ContactEndpoints { get; }
        StringBuilder DumpAllProperties();
        ISkypeContactEndpoint DefaultEndpoint { get; }
        string PersonalNote { get; }
        string OutOfficeNote { get; }
        bool IsCallable { get; }
        
    }
}
