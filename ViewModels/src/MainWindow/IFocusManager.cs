/*
 * Events asking the view to focus search or the application.
 */
namespace ViewModels.MainWindow
{
    using System;

    public interface IFocusManager
    {
        event EventHandler RequestSearchFocus;
        event EventHandler RequestApplicationFocus;
    }
}
