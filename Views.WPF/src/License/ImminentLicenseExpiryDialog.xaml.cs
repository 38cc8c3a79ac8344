using System.Windows;
using Autofac.Extras.AttributeMetadata;
using Contracts.ViewModel.Dialogs;
using Contracts.Views.WPF.Dialogs;

namespace Views.WPF.License
{
    public partial class ImminentLicenseExpiryDialog : Window, IDialog
    {
        /// <summary>
        /// WithKey makes Autofac inject the view model registered under the ImminentLicenseExpiry key.
        /// </summary>
        public ImminentLicenseExpiryDialog([WithKey(DialogBoxViewModelType.ImminentLicenseExpiry)] IDialogBoxViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// Goes the way of the title-bar close, so the view model decides and the dialog is hidden.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
