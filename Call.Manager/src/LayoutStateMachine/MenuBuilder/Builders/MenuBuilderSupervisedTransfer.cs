/*
 * Builds menus for a supervised transfer involving a primary call and a consultative call.
 * Single-call and contact requests get only a destination-cancel entry for that call. The
 * related-call overload adds complete-transfer, swap-held and destination-cancel entries whose
 * callbacks all act on the consultative call's reference. No default is passed to any Menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;
using Contracts.Skype_Connector.Enums;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderSupervisedTransfer : IMenuBuilder
    {
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;

        public MenuBuilderSupervisedTransfer(Func<IActionCollection> actionFactory, ICallManagerInternal callManager)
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
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall primaryCall, ISkypeCall consultative)
        {
            var actions = m_actionFactory.Invoke();
            // Complete-transfer is gated by the primary call's CompleteTransfer feature, listed as
            // Selected when that feature is unavailable, and labelled with the consultative call's
            // subtitle.
            actions.AddCompleteTransferCallAction(
                primaryCall.CanInvokeFeature(CallFeature.CompleteTransfer) ? ActionState.Enabled : ActionState.Selected,
                consultative.GetSubTitleFromCall(),
                () => { m_callManager.ActionCompleteTransfer(consultative.CallReference); });
            // The swap entry shows the primary call's subtitle, while its callback passes the
            // consultative reference.
            actions.AddSwapHeldCallAction(ActionState.Enabled, primaryCall.GetSubTitleFromCall(), () => { m_callManager.ActionSwapHeld(consultative.CallReference); });
            actions.AddDestinationCancelCallAction(ActionState.Enabled, consultative.GetSubTitleFromCall(), () => { m_callManager.ActionDestinationCancel(consultative.CallReference); });
            return new Menu(actions.Actions);
        }
        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }
    }
}
