using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowSCADAEventUpdate.xaml
    /// </summary>
    public partial class CHaWindowSCADAEventUpdate : Window
    {
        /// <summary>
        /// The event and mode are passed straight to the view model, which decides how to present
        /// them.
        /// </summary>
        public CHaWindowSCADAEventUpdate(CHaSCADAEventItem eventItem, string mode)
        {
            InitializeComponent();

            // Inject the view model and start it up
            var viewModel = new CHaWindowSCADAEventUpdateViewModel(eventItem, mode);
            this.DataContext = viewModel;
        }
    }
}
