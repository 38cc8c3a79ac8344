using System;
using System.Collections.Generic;

namespace Contracts.Menus
{
    /// <summary>
    /// Menu builder. Each Add method appends one action, and passing defaultAction true marks that
    /// action as the DefaultAction.
    /// </summary>
    public interface IActionCollection
    {
        IEnumerable<IAction> Actions { get; }

        /// <summary>
        /// Null when no action was added as the default.
        /// </summary>
        ActionId? DefaultAction { get; }

        /// <summary>
        /// Every Add method takes the same parameters, and defaultAction decides which entry runs
        /// on a double click.
        /// </summary>
        void AddAnswerAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddPickUpAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddDropCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddHoldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddJoinCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        /// <summary>
        /// Whether blind transfer or supervised transfer becomes the default follows
        /// PrimaryTransferType.
        /// </summary>
        void AddBlindTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddSupervisedTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddCompleteTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddSwapHeldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddDestinationCancelCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddTransferToVoicemailCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);

        void AddMakeCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddSendImAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddCancelNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddSendEmailAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddPresenceAvailabilityAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddParkAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddParkForAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
    }

}
