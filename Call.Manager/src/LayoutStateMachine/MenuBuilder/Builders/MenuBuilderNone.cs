/*
 * Builds menus when no call is involved, so only contact-driven requests produce actions. A
 * contact request, with or without a call, goes through BuildCallActionsContactOnly. It offers
 * send-email or make-call for the chosen endpoint and a send-email for the contact's address. For
 * sip: contacts it adds an IM entry plus a notify or cancel-notify entry. Requests that carry only
 * calls return the shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.ContactNotification;
using Contracts.Menus;
using Utilities;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderNone : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;
        private readonly IContactTrackingService m_contactTrackingService;

        public MenuBuilderNone(Func<IActionCollection> actionFactory, ICallManagerInternal callManager, IContactTrackingService contactTrackingService)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
            m_contactTrackingService = contactTrackingService;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            // The call argument is dropped; the menu depends only on the contact and the endpoint.
            return BuildCallActionsContactOnly(contact, selectedEndpoint);
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            // The blank-endpoint fallback runs before the e-mail test below. A default endpoint
            // whose Uri equals the contact's e-mail address therefore yields send-email rather
            // than make-call.
            if (string.IsNullOrWhiteSpace(selectedEndpoint))
            {
                selectedEndpoint = contact.Contact.DefaultEndpoint.Uri;
            }
            string address = AddressFormatter.GetDisplayAddress(selectedEndpoint, contact);

            IActionCollection actions = m_actionFactory.Invoke();
            if (!string.IsNullOrWhiteSpace(selectedEndpoint) && string.CompareOrdinal(selectedEndpoint, contact.Contact.EMailAddress) == 0)
            {
                actions.AddSendEmailAction(ActionState.Enabled, address, () => m_callManager.ActionSendEmail(selectedEndpoint), true);
            }
            else
            {
                // Make-call is flagged default, while the extra e-mail entry below is not, so only
                // one entry in this branch carries the flag.
                actions.AddMakeCallAction(ActionState.Enabled, address, () => m_callManager.ActionMakeCall(selectedEndpoint), true);
                var email = contact.Contact.EMailAddress;
                if (!string.IsNullOrWhiteSpace(email))
                {
                    actions.AddSendEmailAction(ActionState.Enabled, email.GetDisplayAddress(contact), () => m_callManager.ActionSendEmail(email));

                }
            }

            if (contact.Contact.Id.StartsWith("sip:", StringComparison.OrdinalIgnoreCase))
            {
                actions.AddSendImAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionSendIM(contact.Contact.Id); });

                // Tracked contacts get cancel, untracked non-callable contacts get notify, and
                // callable untracked ones get neither.
                if (m_contactTrackingService.IsTracked(contact.Contact))
                {
                    actions.AddCancelNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionCancelNotifyMe(contact); });
                }
                else if (!contact.Contact.IsCallable)
                {
                    actions.AddNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionNotifyMe(contact); });
                }
            }

            return new Menu(actions.Actions, actions.DefaultAction);
        }

        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
