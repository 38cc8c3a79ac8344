/*
 * Builds menus whose flagged default entry answers the call through the call manager. With a
 * contact, it also offers send-email or make-call for the selected endpoint, falling back to the
 * contact's default endpoint when none is selected. The related-call overload ignores the second
 * call, and contact-only requests return the shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;
using Utilities;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderOffering : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderOffering(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            IActionCollection actions = m_actionFactory.Invoke();
            actions.AddAnswerAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionAnswerCall(activeCall.CallReference); }, true);
            return new Menu(actions.Actions, actions.DefaultAction);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            // isEmail is decided on the caller's selection before the fallback. For example,
            // selectedEndpoint "" gives hasEndpoint false and isEmail false, so make-call then
            // targets DefaultEndpoint.Uri.
            bool hasEndpoint = !string.IsNullOrWhiteSpace(selectedEndpoint);
            bool isEmail = hasEndpoint && string.CompareOrdinal(selectedEndpoint, contact.Contact.EMailAddress) == 0;
            if (!hasEndpoint)
            {
                selectedEndpoint = contact.Contact.DefaultEndpoint.Uri;
            }
            string address = AddressFormatter.GetDisplayAddress(selectedEndpoint, contact);
            
            IActionCollection actions = m_actionFactory.Invoke();

            actions.AddAnswerAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionAnswerCall(activeCall.CallReference); }, true);
            if (isEmail)
            {
                // Neither the e-mail entry nor the make-call entry is flagged, so answer stays the
                // default.
                actions.AddSendEmailAction(ActionState.Enabled, address, () => m_callManager.ActionSendEmail(selectedEndpoint));
            }
            else
            {
                actions.AddMakeCallAction(ActionState.Enabled, address, () => m_callManager.ActionMakeCall(selectedEndpoint));
            }

            return new Menu(actions.Actions, actions.DefaultAction);
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall)
        {
            return BuildCallActions(activeCall);
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
