using System;
using System.Windows;
using Autofac.Extras.AttributeMetadata;
using Contracts.Views.WPF.Dialogs;
using Contracts.ViewModel.Dialogs;

namespace Views.WPF.Preference
{
    public partial class PreferenceWindow : Window, IDialog
    {
        /// <summary>
        /// WithKey makes Autofac inject the view model registered under the PreferenceWindow key,
        /// rather than any IDialogBoxViewModel.
        /// </summary>
        public PreferenceWindow([WithKey(DialogBoxViewModelType.PreferenceWindow)] IDialogBoxViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void PreferenceWindow_OnActivated(object sender, EventArgs e)
        {
            // This runs on every activation. If DataContext has been replaced by another type, the
            // call is skipped.
            IDialogBoxViewModel dialogViewModel = DataContext as IDialogBoxViewModel;
            if (dialogViewModel != null)
            {
                dialogViewModel.OnActivated();
            }
        }
    }
}
