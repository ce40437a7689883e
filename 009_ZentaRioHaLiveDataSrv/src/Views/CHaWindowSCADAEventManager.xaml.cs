/*
 * Code-behind for the SCADA event manager window: it sets a new view model as the data context and
 * turns a double click on a grid row into that view model's edit command.
 */
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowSCADAEventManager.xaml
    /// </summary>
    public partial class CHaWindowSCADAEventManager : Window
    {
        public CHaWindowSCADAEventManager()
        {
            InitializeComponent();

            // Inject the view model and start it up
            var viewModel = new CHaWindowSCADAEventManagerViewModel();
            this.DataContext = viewModel;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var mouseElem = e.OriginalSource as DependencyObject;
            var container = System.Windows.Controls.ItemsControl.ContainerFromElement((System.Windows.Controls.DataGrid)sender, mouseElem);
            // Double clicks on headers or empty grid space have no row container, so they are
            // ignored.
            if (container is not System.Windows.Controls.DataGridRow)
            {
                return;
            }

            var viewModel = this.DataContext as CHaWindowSCADAEventManagerViewModel;
            // The command gets a two-item array: this window, then the grid's selected item.
            viewModel.EditEventCommand.Execute(new object[2] { this, DataGridSCADAEvents.SelectedItem });
        }
    }
}
