namespace ViewModels.MainWindow.CallsHandled
{
    /// <summary>
    /// Represents one transferred call from the Transferred Calls control on the main window.
    /// </summary>
    public interface ITransferredCallViewModel : ICallBaseViewModel
    {
        /// <summary>
        /// Three display lines for one transferred call in the Transferred Calls control.
        /// </summary>
        string Line1 { get; }

        string Line2 { get; }

        string Line3 { get; }
    }
}
