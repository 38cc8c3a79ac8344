using System.Windows;
using Autofac.Extras.AttributeMetadata;
using Contracts.ViewModel.Dialogs;
using Contracts.Views.WPF.Dialogs;

namespace Views.WPF.Dialogs
{
    public partial class AvailabilityDialog : Window, IDialog
    {
        /// <summary>
        /// WithKey makes Autofac inject the view model registered under the AvailabilityDialog key.
        /// </summary>
        public AvailabilityDialog([WithKey(DialogBoxViewModelType.AvailabilityDialog)] IDialogBoxViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
