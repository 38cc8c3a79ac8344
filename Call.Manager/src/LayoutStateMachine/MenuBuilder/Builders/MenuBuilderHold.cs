/*
 * Builds the menu for a held call: a single pick-up entry whose callback asks the call manager to
 * unhold the call, named as the menu default. The contact and related-call overloads ignore their
 * extra arguments and return that same menu. Contact-only requests get the shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderHold : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderHold(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
        }
        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            IActionCollection actions = m_actionFactory.Invoke();
            actions.AddPickUpAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionUnHoldCall(activeCall.CallReference); }, true);
            // PickUp is passed explicitly as the default id, not read back from the collection's
            // DefaultAction.
            return new Menu(actions.Actions, ActionId.PickUp);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            return BuildCallActions(activeCall);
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
