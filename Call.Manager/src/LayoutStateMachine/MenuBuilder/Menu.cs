/*
 * Holds a menu as a sequence of actions plus an optional default action, and compares menus by
 * value. Two menus are equal when their default actions match and their actions are equal pairwise
 * in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Contracts;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder
{      
    internal class Menu : IMenu
    {
        public IEnumerable<IAction> Actions { get; }
        public ActionId? DefaultAction { get; }

        public Menu(IEnumerable<IAction> actions, ActionId? defaultAction = null)
        {
            // The sequence reference is stored as given, so a lazy sequence is enumerated again on
            // every equality or hash call.
            Actions = actions;
            DefaultAction = defaultAction;
        }

        public bool Equals(IMenu other)
        {
            if (other == null)
                return false;

            if (DefaultAction != other.DefaultAction)
                return false;

            // Order matters: the same actions in a different order compare unequal.
            if (!Actions.SequenceEqual(other.Actions))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (IAction action in Actions)
            {
                // With no default and one action whose hash is h, the result is 17 * 23 + h = 391
                // + h. Large values wrap in the default unchecked context.
                hash = hash * 23 + action.GetHashCode();
            }
            if (DefaultAction.HasValue)
            {
                hash = hash * 23 + (int)DefaultAction.GetValueOrDefault();
            }
            return hash;
        }

        public override bool Equals(object obj)
        {
            // Only a Menu passes this check. Any other IMenu is unequal here, even though
            // Equals(IMenu) would compare it by contents.
            Menu menu = obj as Menu;
            return menu != null && Equals(menu);
        }
    }
}
