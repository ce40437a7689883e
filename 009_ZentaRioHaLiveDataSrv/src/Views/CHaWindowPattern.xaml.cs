/*
 * Code-behind for a pattern window that stores the mapping and mode from its constructor and
 * builds the view model asynchronously once the window has loaded.
 */
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowPattern.xaml
    /// </summary>
    public partial class CHaWindowPattern : Window
    {
        private CHaPatternMapping _mapping;
        private string _mode;
        public CHaWindowPattern(CHaPatternMapping mapping, string mode)
        {
            InitializeComponent();

            _mapping = mapping;
            _mode = mode;
        }

        public CHaWindowPattern(string mode) : this(null, mode)
        {
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is disabled while the view model loads; if creation returns null,
            // DataContext stays unset but the window is still enabled again.
            IsEnabled = false;
            var viewModel = await CHaWindowPatternViewModel.CreateViewModel(_mapping, _mode);
            if (viewModel != null)
            {
                DataContext = viewModel;
                viewModel.ParsePatternInfo += CHaLiveDataSrv.Instance.ParsePatternInfo;
            }

            IsEnabled = true;
        }
    }
}
