namespace ViewModels.MainWindow.CallsWaiting
{
    /// <summary>
    /// A waiting call; its header is highlighted when the call information is a warning.
    /// </summary>
    public interface IWaitingCallViewModel : ICallBaseViewModel
    {
        bool HeaderHighlighted { get; }
    }
}
