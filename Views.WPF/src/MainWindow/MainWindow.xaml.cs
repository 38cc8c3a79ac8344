using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Contracts.ExitApp;
using ViewModels.MainWindow;
using ViewModels.MainWindow.CallsHandled;

namespace Views.WPF.MainWindow
{
    /// <summary>
    /// The console window. It takes its view model before InitializeComponent runs, so the
    /// statistics control inside it finds the locator already initialised.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IExitManager m_exitManager;

        public MainWindow(IMainViewModel mainViewModel, IExitManager exitManager)
        {
            m_exitManager = exitManager;

            InitializeComponent();
            DataContext = mainViewModel;

            mainViewModel.ActiveRegionViewModel.ContactRegionViewModel.RequestSearchFocus += OnRequestSearchFocus;
        }

        /// <summary>
        /// The title-bar close, Alt+F4 and a system close all come here. Until the exit manager is
        /// shutting down, the close is cancelled and handed to it, so the exit actions run first; its
        /// own CloseMainWindow then closes the window.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!m_exitManager.IsShuttingDown)
            {
                e.Cancel = true;
                m_exitManager.InitiateExit();
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// The request may come from any thread; the focus moves on the window's own.
        /// </summary>
        private void OnRequestSearchFocus(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => SearchTextBox.Focus()));
        }

        /// <summary>
        /// Raised by a click on a parked or transferred call, also on the one already selected, so
        /// selecting it again runs its action again.
        /// </summary>
        private void OnHandledCallUpdateSelection(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox) sender;
            var callsHandledViewModel = listBox.DataContext as CallsHandledViewModel;
            if (callsHandledViewModel != null)
            {
                callsHandledViewModel.SelectedCall = listBox.SelectedItem as ICallBaseViewModel;
            }
        }
    }
}
