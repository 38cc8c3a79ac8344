/*
 * Builds menus for the transferring state, where only a contact request yields actions. That
 * request gets a single make-call entry for the selected endpoint, or for the contact's default
 * endpoint when the selection is blank. All other requests return the shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;
using Utilities;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderTransferring : IMenuBuilder
    {
        private readonly ICallManagerInternal m_callManager;
        private readonly Func<IActionCollection> m_actionFactory;

        /// <summary>
        /// This constructor takes the call manager before the action factory, the reverse of the
        /// other builders, so positional callers must follow this order.
        /// </summary>
        public MenuBuilderTransferring(ICallManagerInternal callManager, Func<IActionCollection> actionFactory)
        {
            m_callManager = callManager;
            m_actionFactory = actionFactory;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            // The call argument is not used, and the make-call closure captures the endpoint after
            // any fallback.
            if (string.IsNullOrWhiteSpace(selectedEndpoint))
            {
                selectedEndpoint = contact.Contact.DefaultEndpoint.Uri;
            }

            string address = AddressFormatter.GetDisplayAddress(selectedEndpoint, contact);

            IActionCollection actions = m_actionFactory.Invoke();
            // This action is flagged default, and the menu names it as its default.
            actions.AddMakeCallAction(ActionState.Enabled, address, () => m_callManager.ActionMakeCall(selectedEndpoint), true);
            return new Menu(actions.Actions, actions.DefaultAction);
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
