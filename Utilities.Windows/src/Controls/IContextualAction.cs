namespace Utilities.Windows.Controls
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A contextual item that runs something: a label, a primary and an optional advanced command,
    /// and a shortcut key.
    /// </summary>
    public interface IContextualAction : IContextualItem, IDisposable
    {
        event EventHandler RequestPlacingUpdate;
        event EventHandler ActionExecuted;
        event EventHandler AdvancedActionExecuted;

        string Label { get; }

        string Details { get; }

        bool IsSupported { get; }

        bool IsExecutable { get; }

        bool IsAdvancedExecutable { get; }

        bool IsDefault { get; }

        KeyGesture ShortCutKey { get; set; }

        ICommand ExecuteCommand { get; }

        ICommand ExecuteAdvancedCommand { get; }

        bool HasAdvancedAction { get; }

        string AdvancedAutomationId { get; }

        void UpdateIsPlaced();
    }
}
