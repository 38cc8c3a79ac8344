/*
 * Exposes a menu's actions and its optional default action id, and compares menus for equality.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Menus
{
    public interface IMenu : IEquatable<IMenu>
    {
        IEnumerable<IAction> Actions { get; }

        ActionId? DefaultAction { get; }
    }
}
