/*
 * Contract for a component that is set up with the main Window through Initialize.
 */
using System.Windows;

namespace Views.WPF.Dialogs
{
    public interface IInteractionProvider
    {
        void Initialize(Window mainWindow);
    }
}
