/*
 * Gathers call and contact actions through one Add method per kind of action. Each Add method
 * takes a state, a subtitle, the delegate to run and a flag that marks it as the default. The
 * gathered actions are exposed as a sequence, together with a nullable id for the default action,
 * and the same two members appear on IMenu.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Menus
{
    public interface IActionCollection
    {
        IEnumerable<IAction> Actions { get; }

        /// <summary>
        /// Nullable, so a collection can report that it has no default action.
        /// </summary>
        ActionId? DefaultAction { get; }

        /// <summary>
        /// Answer, pickup, blind transfer, supervised transfer and presence availability give
        /// defaultAction no default value, so callers must state it. All the other Add methods
        /// default it to false. Optional values are filled in from the type that the caller calls
        /// through, so calls made through this interface get false from here, whatever an
        /// implementation declares.
        /// </summary>
        void AddAnswerAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddPickUpAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddDropCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddHoldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddJoinCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        /// <summary>
        /// Blind and supervised transfer are added separately, so each can have its own state,
        /// subtitle and delegate.
        /// </summary>
        void AddBlindTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddSupervisedTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddCompleteTransferCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddSwapHeldCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddDestinationCancelCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddTransferToVoicemailCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);

        /// <summary>
        /// The Add methods from here down cover contact actions such as calling, IM, email and
        /// notification, plus presence, park and park-for.
        /// </summary>
        void AddMakeCallAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddSendImAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddCancelNotifyMeAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddSendEmailAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddPresenceAvailabilityAction(ActionState actionState, string subtitle, Action action, bool defaultAction);
        void AddParkAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
        void AddParkForAction(ActionState actionState, string subtitle, Action action, bool defaultAction = false);
    }

}
