using System.Windows;
using Autofac.Extras.AttributeMetadata;
using Contracts.ViewModel.Dialogs;
using Contracts.Views.WPF.Dialogs;

namespace Views.WPF.License
{
    public partial class LicenseRegistrationDialog : Window, IDialog
    {
        /// <summary>
        /// WithKey makes Autofac inject the view model registered under the LicenseRegistrationDialog
        /// key.
        /// </summary>
        public LicenseRegistrationDialog([WithKey(DialogBoxViewModelType.LicenseRegistrationDialog)] IDialogBoxViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
