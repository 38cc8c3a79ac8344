/*
 * Builds menus for the swapped form of a supervised transfer. It follows
 * MenuBuilderSupervisedTransfer with the two call references exchanged. Single-call and contact
 * requests get a destination-cancel entry for that call. In the related-call overload every
 * callback acts on the primary call's reference, and the swap entry is labelled with the
 * consultative call's subtitle.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;
using Contracts.Skype_Connector.Enums;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderSupervisedTransferSwapped : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderSupervisedTransferSwapped(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
        }

        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            var actions = m_actionFactory.Invoke();
            actions.AddDestinationCancelCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDestinationCancel(activeCall.CallReference); });
            return new Menu(actions.Actions);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            return BuildCallActions(activeCall);
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall primaryCall, ISkypeCall consultativeCall)
        {
            var actions = m_actionFactory.Invoke();
            // Gated by the primary call's CompleteTransfer feature and listed as Selected when
            // that feature is unavailable.
            actions.AddCompleteTransferCallAction(
                primaryCall.CanInvokeFeature(CallFeature.CompleteTransfer) ? ActionState.Enabled : ActionState.Selected,
                primaryCall.GetSubTitleFromCall(),
                () => { m_callManager.ActionCompleteTransfer(primaryCall.CallReference); });
            actions.AddSwapHeldCallAction(ActionState.Enabled, consultativeCall.GetSubTitleFromCall(), () => { m_callManager.ActionSwapHeld(primaryCall.CallReference); });
            // This entry is added through the drop-call helper, but its callback invokes
            // ActionDestinationCancel on the primary call.
            actions.AddDropCallAction(ActionState.Enabled, primaryCall.GetSubTitleFromCall(), () => { m_callManager.ActionDestinationCancel(primaryCall.CallReference); });
            return new Menu(actions.Actions);
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
