/*
 * Window that loads its XAML and sets a new CHaWindowSensorSelectionViewModel as its data context
 * for its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using ZentaRio.HaLiveDataSrv.ViewModels;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// CHaWindow_SensorSelection.xaml 的交互逻辑
    /// </summary>
    public partial class CHaWindowSensorSelection : Window
    {
        public CHaWindowSensorSelection()
        {
            InitializeComponent();
            this.DataContext = new CHaWindowSensorSelectionViewModel();
        }
    }
}
