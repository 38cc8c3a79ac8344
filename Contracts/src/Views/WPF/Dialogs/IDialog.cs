namespace Contracts.Views.WPF.Dialogs
{
    /// <summary>
    /// A dialog window, registered under its DialogType key.
    /// </summary>
    public interface IDialog
    {
    }
}
