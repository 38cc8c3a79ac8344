namespace ViewModels.MainWindow.Actions
{
    /// <summary>
    /// Marks the actions of the application menu (exit, help, preferences, register); the active
    /// panel lists every one of them.
    /// </summary>
    public interface IMainMenuAction
    {
    }
}
