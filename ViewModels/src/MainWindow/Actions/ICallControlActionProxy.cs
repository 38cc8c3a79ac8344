namespace ViewModels.MainWindow.Actions
{
    using Utilities.Windows.Controls;

    /// <summary>
    /// A call-manager action shown as a contextual action; its shortcut key can be taken away when
    /// an action before it has the same one.
    /// </summary>
    public interface ICallControlActionProxy : IContextualAction
    {
    }
}
