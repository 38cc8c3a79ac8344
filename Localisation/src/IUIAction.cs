/*
 * Read-only UI view of an action: optional hot key, title, emphasis, priority, state, subtitle and
 * the delegate to invoke.
 */
using System;
using System.Windows.Input;
using Contracts;

namespace Localisation
{
    public interface IUIAction
    {
        Key? HotKey { get; }
        string TitleResourceId { get; }
        ActionEmphasis Emphasis { get; }
        int Priority { get; }
        ActionId ActionId { get; }
        ActionState ActionState { get; }
        string Subtitle { get; }
        Action CallAction { get; }
    }
}
