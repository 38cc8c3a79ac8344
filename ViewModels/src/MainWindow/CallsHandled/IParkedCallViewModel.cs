namespace ViewModels.MainWindow.CallsHandled
{
    /// <summary>
    /// Represents one parked call from the Parked Calls control on the main window.
    /// </summary>
    public interface IParkedCallViewModel : ICallBaseViewModel
    {
        /// <summary>
        /// Three display lines for one parked call in the Parked Calls control.
        /// </summary>
        string Line1 { get; }

        string Line2 { get; }

        string Line3 { get; }
    }
}
