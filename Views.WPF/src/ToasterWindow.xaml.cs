/*
 * Toaster window whose view, once loaded, takes the injected notification service as its data
 * context, so the view's bindings read from that service.
 */
using System.Windows;
using Contracts.ViewModel;

namespace Views.WPF
{
    public partial class ToasterWindow
    {
        private readonly INotificationService m_notificationService;

        public ToasterWindow(INotificationService notificationService)
        {
            this.m_notificationService = notificationService;
            InitializeComponent();
        }

        private void ToasterView_OnLoaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).DataContext = m_notificationService;
        }
    }
}
