namespace ViewModels.MainWindow
{
    /// <summary>
    /// Marks the screen-pop manager, which the main view model takes so that it exists and
    /// listens from the start.
    /// </summary>
    public interface IScreenpopManager
    {
    }
}
