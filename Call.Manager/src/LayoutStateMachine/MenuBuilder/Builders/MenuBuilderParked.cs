/*
 * Builds menus for a parked call, where pick-up unparks the call and is always named as the menu
 * default. With a contact it adds an IM entry and, depending on tracking and callability, a notify
 * or cancel-notify entry. There is no sip: check here, unlike the connected builder. Related-call
 * requests fall back to the single-call menu, and contact-only requests return the shared empty
 * menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.ContactNotification;
using Contracts.Menus;
using Utilities;
using System.Linq;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderParked : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;
        private readonly IContactTrackingService m_contactTrackingService;

        public MenuBuilderParked(Func<IActionCollection> actionFactory, ICallManagerInternal callManager, IContactTrackingService contactTrackingService)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
            m_contactTrackingService = contactTrackingService;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            var actions = m_actionFactory.Invoke();
            actions.AddPickUpAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionUnPark(activeCall.CallReference); }, true);
            return new Menu(actions.Actions, ActionId.PickUp);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            var actions = m_actionFactory.Invoke();
            actions.AddPickUpAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionUnPark(activeCall.CallReference); }, true);
            // The label is the first display name, or null if the contact has none; the IM itself
            // is sent to the contact Id.
            actions.AddSendImAction(ActionState.Enabled, contact.Contact.DisplayNames.FirstOrDefault(), () => { m_callManager.ActionSendIM(contact.Contact.Id); });
            // Tracked contacts get cancel, untracked non-callable ones get notify, and callable
            // untracked ones get nothing.
            if (m_contactTrackingService.IsTracked(contact.Contact))
            {
                actions.AddCancelNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionCancelNotifyMe(contact); });
            }
            else if (!contact.Contact.IsCallable)
            {
                actions.AddNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionNotifyMe(contact); });
            }
            // PickUp stays the named default even though other entries were added.
            return new Menu(actions.Actions, ActionId.PickUp);
        }

        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall)
        {
            return BuildCallActions(activeCall);
        }
    }
}
