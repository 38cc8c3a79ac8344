/*
 * Loads the control's XAML, then sets its DataContext to the StatisticsViewModel from
 * ViewModelLocator.Instance.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;
using ViewModels;

namespace Views.WPF.MainWindow.ActiveRegion
{
    public partial class StatisticsUserControl : UserControl
    {
        public StatisticsUserControl()
        {
            InitializeComponent();

            DataContext = ViewModelLocator.Instance.StatisticsViewModel;
        }
    }
}
