/*
 * Code-behind for a sensor list window whose data context is a CHaWindowSensorListViewModel built
 * for a connection mode, which is Database when none is given. Double-clicking a row in one of the
 * data grids sends the window, that grid's selected item and a category string to the view model's
 * DataRowDoubleClickCommand. F1 opens help for this window's handle.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;
using ZentaRio.Common;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for Window_SensorList.xaml
    /// </summary>
    public partial class CHaWindowSensorList : Window
    {

        public CHaWindowSensorList(LiveDataConnectionMode mode)
        {
            InitializeComponent();
            CHaWindowSensorListViewModel viewModel = new CHaWindowSensorListViewModel(mode);
            base.DataContext = viewModel;
        }

        /// <summary>
        /// Delegates to the mode constructor with Database, so a view model is created on this path
        /// too.
        /// </summary>
        public CHaWindowSensorList() : this(LiveDataConnectionMode.Database)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing the window on load lets PreviewKeyDown, and with it F1, reach this window
            // before the user clicks anything.
            base.Focus();
        }

        private void ButtonEditConn_Click(object sender, RoutedEventArgs e)
        {
        }



        private void ButtonSensorEdit_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonAddSensor_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonSensorDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ContainerFromElement walks up from the clicked visual to its DataGridRow. Clicks on
        /// headers or on empty grid space find no row and are ignored.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Get the required row information
            if (ItemsControl.ContainerFromElement((DataGrid)sender, e.OriginalSource as DependencyObject) is DataGridRow row)
            {
                // Check whether the click is on the inline button
                if (e.MouseDevice.DirectlyOver is Button button)
                {
                    // A click directly over a button inside the row is left to that button, so the
                    // row command does not also fire.
                    return;
                }
                CHaWindowSensorListViewModel viewModel = this.DataContext as CHaWindowSensorListViewModel;
                // The grid's XAML Name selects the category. The command always receives object[]
                // { window, selected item, category }, and an unknown grid sends nulls for the
                // last two.
                switch (((DataGrid)sender).Name)
                {
                    case "DataGridSensors":
                        viewModel.DataRowDoubleClickCommand.Execute(new object[] { this, DataGridSensors.SelectedItem, "Sensors" });
                        break;
                    case "DataGridPatterns":
                        viewModel.DataRowDoubleClickCommand.Execute(new object[] { this, DataGridPatterns.SelectedItem, "Patterns" });
                        break;
                    case "DataGridModelMapping":
                        viewModel.DataRowDoubleClickCommand.Execute(new object[] { this, DataGridModelMapping.SelectedItem, "ModelMappings" });
                        break;
                    default:
                        viewModel.DataRowDoubleClickCommand.Execute(new object[] { this, null, null });
                        break;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 如果用户在该窗口按下F1，弹出帮助
            if (e.Key == Key.F1)
            {
                HxDll.Hx_RunHelp(new WindowInteropHelper(this).Handle, 15, 5200);
            }
            // The key is left unhandled, so the event keeps routing to the focused controls even
            // after F1 opens help.
            e.Handled = false;
        }
    }
}
