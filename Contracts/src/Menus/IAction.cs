/*
 * Describes one menu action: its id, state, subtitle, delegate to run and priority. Actions can be
 * compared for equality with other actions.
 */
using System;

namespace Contracts.Menus
{
    public interface IAction : IEquatable<IAction>
    {
        ActionId ActionId { get; }

        ActionState ActionState { get; }

        string Subtitle { get; }

        Action CallAction { get; }

        CallActionPriority Priority { get; }

    }
}
