/*
 * Code-behind for a window that creates a CHaWindowCacheSettingViewModel and sets it as the data
 * context right after loading its markup.
 */
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowSCADAEventSetting.xaml
    /// </summary>
    public partial class CHaWindowCacheSetting : Window
    {
        public CHaWindowCacheSetting()
        {
            InitializeComponent();
            var viewModel = new CHaWindowCacheSettingViewModel();
            DataContext = viewModel;
        }
    }
}
