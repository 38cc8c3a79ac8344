/*
 * Immutable menu entry holding an action's id, state, subtitle, callback and priority. Equality
 * and hashing use only the id, state and subtitle, so two entries that differ just in callback or
 * priority compare equal.
 */
using System;
using Contracts;
using Contracts.Menus;

namespace Call.Manager.Actions
{
    internal class MenuAction : IAction, IEquatable<IAction>
    {
        public ActionId ActionId { get; }

        public Contracts.ActionState ActionState { get; }

        public string Subtitle { get; }

        public Action CallAction { get; }

        public CallActionPriority Priority { get; }

        public MenuAction(ActionId actionId, ActionState actionState, string subtitle, Action callAction, CallActionPriority priority)
        {
            ActionId = actionId;
            ActionState = actionState;
            Subtitle = subtitle;
            CallAction = callAction;
            Priority = priority;
        }

        public bool Equals(IAction other)
        {
            return ActionId == other.ActionId && ActionState == other.ActionState && string.Equals(Subtitle, other.Subtitle);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Requires the exact same runtime type, so another IAction implementation is never
            // equal through this overload, even where Equals(IAction) would match.
            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals((IAction)other);
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal entries get equal
            // hashes; a null subtitle contributes 0.
            return (((int)ActionId * 397) ^ (int)ActionState) * 397 ^ (Subtitle?.GetHashCode() ?? 0);
        }
    }
}
