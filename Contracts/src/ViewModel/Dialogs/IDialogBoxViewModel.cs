using System;

namespace Contracts.ViewModel.Dialogs
{

    /// <summary>
    /// Interface to be implemented by viewmodels used as DataContext in a DialogBoxView.
    /// </summary>
    public interface IDialogBoxViewModel
    {
        /// <summary>
        /// See documentation on the DialogBoxView.CanClose attached property.
        /// </summary>
        /// <param name="canClose">
        /// Output parameter: Whether the DialogBox containing this view model as DataContext can be closed.
        /// </param>
        void OnClosing(out bool canClose);

        /// <summary>
        /// Method called after the DialogBox containing this view model as DataContext is activated.
        /// </summary>
        void OnActivated();

        /// <summary>
        /// Event triggered when the DialogBox containing this view model as DataContext should be closed.
        /// </summary>
        event EventHandler RequestCloseEvent;
    }
}
