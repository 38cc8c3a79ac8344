/*
 * Builds menus with a single destination-cancel entry whose callback hands a call's reference to
 * ActionDestinationCancel. The related-call overload builds that entry on the consultative call,
 * so the cancel targets the second call's reference. Contact requests ignore the contact, and
 * contact-only requests return the shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderStartingSupervisedTransfer : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderStartingSupervisedTransfer(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            var actions = m_actionFactory.Invoke();
            actions.AddDestinationCancelCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDestinationCancel(activeCall.CallReference); });
            // No default is given to this Menu.
            return new Menu(actions.Actions);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            return BuildCallActions(activeCall);
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall primaryCall, ISkypeCall consultativeCall)
        {
            // The primary call is not used at all in this overload.
            return BuildCallActions(consultativeCall);
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
