/*
 * Builds email template data for a contact in the context of a call. The result is the
 * IEmailTemplateInfo type that ISkypeClientState.ActionSendEmail takes.
 */
using Call.Manager.Call_Repository;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal interface IMenuBuilderHelper
    {
        IEmailTemplateInfo BuildEMailTemplate(ISkypeContact contact, ISkypeCall caller);
    }
}
