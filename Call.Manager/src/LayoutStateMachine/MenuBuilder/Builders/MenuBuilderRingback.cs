/*
 * Builds a one-entry menu whose drop action hangs up the call through the call manager, flagged
 * and named as the default through ActionId.Hangup. The contact and related-call overloads discard
 * their extra arguments and return the same menu. Contact-only requests return the shared empty
 * menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderRingback : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderRingback(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            IActionCollection actions = m_actionFactory.Invoke();

            actions.AddDropCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDropCall(activeCall.CallReference); }, true);
            // The default id is fixed to Hangup, not taken from the collection's DefaultAction.
            return new Menu(actions.Actions, ActionId.Hangup);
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
