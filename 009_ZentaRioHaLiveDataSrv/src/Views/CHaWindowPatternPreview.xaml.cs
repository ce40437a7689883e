/*
 * Code-behind for a pattern preview window that creates its view model from the stored mapping
 * after loading and stays disabled until it is ready.
 */
using System.Windows;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.ViewModels;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowPatternPreview.xaml
    /// </summary>
    public partial class CHaWindowPatternPreview : Window
    {
        private CHaPatternMapping _mapping;

        public CHaWindowPatternPreview()
        {
            InitializeComponent();
        }

        public CHaWindowPatternPreview(CHaPatternMapping mapping) : this()
        {
            // Calls the parameterless constructor first, so the markup is loaded before the
            // mapping is stored.
            _mapping = mapping;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            var viewModel = await CHaWindowPatternPreviewViewModel.CreateViewModel(_mapping);
            DataContext = viewModel;
            IsEnabled = true;
        }
    }
}
