/*
 * Builds a fixed table from each known ActionId to a LibraryAction holding its shortcut key, a
 * string key and an emphasis, then answers lookups against it. FindAction matches an incoming
 * action by its ActionId and returns a fresh UIAction that joins the fixed settings with the
 * caller's per-call state, or null for an id not in the table.
 */
using Localisation.Actions;
using System.Collections.Generic;
using System.Windows.Input;
using Contracts;
using Contracts.Menus;

namespace Localisation
{
    internal class ActionProvider : IActionProvider
    {
        public ActionProvider()
        {
            // Several ids share one shortcut key: F6 for Hold and PickUp, F4 for MakeACall and
            // both transfers, F3 for Hangup and CompleteTransfer, and F5 for Park and ParkFor.
            // Key.None marks actions given no shortcut.
            m_actions = new Dictionary<ActionId, ILibraryAction>
            {
                { ActionId.Answer, new LibraryAction(ActionId.Answer, Key.F2, "Action_Answer", ActionEmphasis.Primary) },
                { ActionId.Hangup, new LibraryAction(ActionId.Hangup, Key.F3, "Action_Hangup", ActionEmphasis.Warning) },

                { ActionId.Hold, new LibraryAction(ActionId.Hold, Key.F6, "Action_Hold", ActionEmphasis.Secondary) },
                { ActionId.PickUp, new LibraryAction(ActionId.PickUp, Key.F6, "Action_Pickup", ActionEmphasis.Secondary) },

                { ActionId.JoinCall, new LibraryAction(ActionId.JoinCall, Key.None, "Action_Join", ActionEmphasis.Warning) },

                { ActionId.MakeACall, new LibraryAction(ActionId.MakeACall, Key.F4, "Action_MakeACall", ActionEmphasis.Warning) },
                { ActionId.BlindTransfer, new LibraryAction(ActionId.BlindTransfer, Key.F4, "Action_BlindTransfer", ActionEmphasis.Warning) },
                { ActionId.SupervisedTransfer, new LibraryAction(ActionId.SupervisedTransfer, Key.F4, "Action_SupervisedTransfer", ActionEmphasis.Warning) },
                { ActionId.CompleteTransfer, new LibraryAction(ActionId.CompleteTransfer, Key.F3, "Action_CompleteTransfer", ActionEmphasis.Warning) },

                { ActionId.SwapHeld, new LibraryAction(ActionId.SwapHeld, Key.None, "Action_SwapTo", ActionEmphasis.Warning) },
                { ActionId.DestinationCancel, new LibraryAction(ActionId.DestinationCancel, Key.None, "Action_CancelTransfer", ActionEmphasis.Warning) },
                { ActionId.TransferVoicemail, new LibraryAction(ActionId.TransferVoicemail, Key.None, "ContactAction_TransferVoiceMail", ActionEmphasis.Warning) },

                { ActionId.SendIM, new LibraryAction(ActionId.SendIM, Key.None, "ContactAction_SendIM", ActionEmphasis.Warning) },

                { ActionId.SendEmail, new LibraryAction(ActionId.SendEmail, Key.None, "Action_SendEmail", ActionEmphasis.Warning) },

                { ActionId.Park, new LibraryAction(ActionId.Park, Key.F5, "Action_Park", ActionEmphasis.Warning) },
                { ActionId.ParkFor, new LibraryAction(ActionId.ParkFor, Key.F5, "Action_ParkFor", ActionEmphasis.Secondary) },

                { ActionId.NotifyMe, new LibraryAction(ActionId.NotifyMe, Key.None, "Action_NotifyMe", ActionEmphasis.Warning) },
                { ActionId.CancelNotifyMe, new LibraryAction(ActionId.CancelNotifyMe, Key.None, "Action_CancelNotifyMe", ActionEmphasis.Warning) },

                { ActionId.ChangeMyAvailability, new LibraryAction(ActionId.ChangeMyAvailability, Key.None, "ApplicationMenu_ChangeMyAvailability", ActionEmphasis.Secondary) },
            };
        }

        /// <summary>
        /// Builds a new UIAction on every call, so callers never share one instance. ActionState,
        /// Subtitle and CallAction are copied from the argument, and Priority is cast to int. A
        /// null argument throws when ActionId is read.
        /// </summary>
        public IUIAction FindAction(IAction action)
        {
            ILibraryAction source;
            return !m_actions.TryGetValue(action.ActionId, out source)
                ? null
                : new UIAction(source)
                {
                    ActionState = action.ActionState,
                    Subtitle = action.Subtitle,
                    CallAction = action.CallAction,
                    Priority = (int)action.Priority,
                };
        }

        /// <summary>
        /// Filled once in the constructor and only read after that. The module in
        /// AutofacRegistration registers this provider as a single instance, so one table serves
        /// the whole container.
        /// </summary>
        private Dictionary<ActionId, ILibraryAction> m_actions;
    }
}
