/*
 * Builds the menu of call actions offered for a call. Each Add method wraps the given state,
 * subtitle and callback in a MenuAction, tags it with a fixed ActionId and priority, and appends
 * it to one list. When asked, it also records that ActionId as the default. The list and
 * DefaultAction are the only shared state, and callers read them back through Actions and
 * DefaultAction after adding. The order of Add calls matters in two ways: entries stay in
 * insertion order, and among calls that pass defaultAction true, the last one decides
 * DefaultAction.
 */
using System;
using Contracts;
using Contracts.Menus;

namespace Call.Manager.Actions
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// No Add method checks for duplicates, so calling the same one twice yields two entries with
    /// the same ActionId. MenuAction equality ignores priority and callback, so such entries
    /// compare equal when their state and subtitle match.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "For an action collection, the amount of classes coupled is not an issue")]
    internal class ActionCollection : IActionCollection
    {
        /// <summary>
        /// Backing list, created once per instance and only ever appended to; nothing in this class
        /// removes or reorders entries.
        /// </summary>
        private readonly IList<IAction> m_actions;

        /// <summary>
        /// Returns the live list rather than a snapshot, so entries added after a caller takes this
        /// sequence show up when it is enumerated again.
        /// </summary>
        public IEnumerable<IAction> Actions => m_actions;

        /// <summary>
        /// Stays null until some Add call passes defaultAction true. A later call with false leaves
        /// it unchanged, so once set, nothing in this class clears it.
        /// </summary>
        public ActionId? DefaultAction { get; private set; }

        public ActionCollection()
        {
            m_actions = new List<IAction>();
        }

        /// <summary>
        /// Copies the given actions into a new list with ToList, so adds on the copy do not touch
        /// the source; a null actionToCopy makes ToList throw ArgumentNullException. The default is
        /// taken as given and is not checked against the copied actions.
        /// </summary>
        public ActionCollection(IEnumerable<IAction> actionToCopy, ActionId? defaultToCopy)
        {
            m_actions = actionToCopy.ToList();
            DefaultAction = defaultToCopy;
        }

        /// <summary>
        /// Pattern shared by every Add method below: set DefaultAction first if requested, then
        /// append. Example: AddAnswerAction(s, "x", a, true) followed by AddDropCallAction(s, "y",
        /// b, true) leaves two entries, Answer then Hangup, with DefaultAction = Hangup.
        /// </summary>
        public void AddAnswerAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.Answer;
            }

            m_actions.Add(new MenuAction(ActionId.Answer, actionState, subtitle, action, CallActionPriority.Answer));
        }

        /// <summary>
        /// The pick-up menu entry is registered under ActionId.PickUp with
        /// CallActionPriority.PickupCall, so DefaultAction reports PickUp for it.
        /// </summary>
        public void AddPickUpAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.PickUp;
            }

            m_actions.Add(new MenuAction(ActionId.PickUp, actionState, subtitle, action, CallActionPriority.PickupCall));
        }

        public void AddDropCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.Hangup;
            }

            m_actions.Add(new MenuAction(ActionId.Hangup, actionState, subtitle, action, CallActionPriority.Hangup));
        }

        public void AddHoldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.Hold;
            }

            m_actions.Add(new MenuAction(ActionId.Hold, actionState, subtitle, action, CallActionPriority.Hold));
        }

        public void AddJoinCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.JoinCall;
            }

            m_actions.Add(new MenuAction(ActionId.JoinCall, actionState, subtitle, action, CallActionPriority.Join));
        }

        public void AddBlindTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.BlindTransfer;
            }

            // Priority follows the default flag here: true gives PriorityTransfer and false gives
            // LowPriorityTransfer. The same entry therefore carries a different priority depending
            // on whether it is the default.
            m_actions.Add(new MenuAction(ActionId.BlindTransfer, actionState, subtitle, action, defaultAction ? CallActionPriority.PriorityTransfer : CallActionPriority.LowPriorityTransfer));
        }

        public void AddSupervisedTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.SupervisedTransfer;
            }

            // Uses the same rule as blind transfer, so a default blind transfer and a non-default
            // supervised transfer in one collection carry different priorities.
            m_actions.Add(new MenuAction(ActionId.SupervisedTransfer, actionState, subtitle, action, defaultAction ? CallActionPriority.PriorityTransfer : CallActionPriority.LowPriorityTransfer));
        }

        public void AddCompleteTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.CompleteTransfer;
            }

            m_actions.Add(new MenuAction(ActionId.CompleteTransfer, actionState, subtitle, action, CallActionPriority.CompleteTransfer));
        }

        public void AddSwapHeldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.SwapHeld;
            }

            m_actions.Add(new MenuAction(ActionId.SwapHeld, actionState, subtitle, action, CallActionPriority.SwapHeld));
        }

        public void AddDestinationCancelCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.DestinationCancel;
            }

            m_actions.Add(new MenuAction(ActionId.DestinationCancel, actionState, subtitle, action, CallActionPriority.DestinationCancel));
        }

        public void AddTransferToVoicemailCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.TransferVoicemail;
            }

            m_actions.Add(new MenuAction(ActionId.TransferVoicemail, actionState, subtitle, action, CallActionPriority.TransferToVoicemail));
        }

        public void AddMakeCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.MakeACall;
            }

            m_actions.Add(new MenuAction(ActionId.MakeACall, actionState, subtitle, action, CallActionPriority.MakeCall));
        }

        public void AddSendImAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.SendIM;
            }

            m_actions.Add(new MenuAction(ActionId.SendIM, actionState, subtitle, action, CallActionPriority.SendIM));
        }

        public void AddNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.NotifyMe;
            }

            m_actions.Add(new MenuAction(ActionId.NotifyMe, actionState, subtitle, action, CallActionPriority.NotifyMe));
        }

        public void AddCancelNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.CancelNotifyMe;
            }

            m_actions.Add(new MenuAction(ActionId.CancelNotifyMe, actionState, subtitle, action, CallActionPriority.CancelNotifyMe));
        }

        public void AddSendEmailAction(ActionState actionState, string subtitle, System.Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.SendEmail;
            }

            // The third and last method whose priority depends on the flag: SendEmailHigh when
            // default, SendEmail otherwise.
            m_actions.Add(new MenuAction(ActionId.SendEmail, actionState, subtitle, action, defaultAction ? CallActionPriority.SendEmailHigh : CallActionPriority.SendEmail));
        }

        public void AddPresenceAvailabilityAction(ActionState actionState, string subtitle, System.Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.ChangeMyAvailability;
            }

            m_actions.Add(new MenuAction(ActionId.ChangeMyAvailability, actionState, subtitle, action, CallActionPriority.ChangeAvailablity));
        }

        public void AddParkAction(ActionState actionState, string subtitle, System.Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.Park;
            }

            m_actions.Add(new MenuAction(ActionId.Park, actionState, subtitle, action, CallActionPriority.Park));
        }

        public void AddParkForAction(ActionState actionState, string subtitle, System.Action action, bool defaultAction)
        {
            if (defaultAction)
            {
                DefaultAction = ActionId.ParkFor;
            }

            m_actions.Add(new MenuAction(ActionId.ParkFor, actionState, subtitle, action, CallActionPriority.ParkFor));
        }
    }
}
