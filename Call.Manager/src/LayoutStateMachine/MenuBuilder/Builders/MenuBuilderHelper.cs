/*
 * Builds e-mail template data from the calling party's line, company and address plus the
 * recipient's first display name; a null call leaves the three caller fields null.
 */
using Call.Manager.Call_Repository;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;
using System.Linq;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderHelper : IMenuBuilderHelper
    {
        public IEmailTemplateInfo BuildEMailTemplate(ISkypeContact contact, ISkypeCall caller)
        {
            return new EmailTemplateInfo(caller?.Contact.Line1, caller?.Contact.Company, caller?.Contact.DefaultAddress, contact.DisplayNames.FirstOrDefault());
        }
    }
}
