/*
 * Code-behind for a sensor window that builds its view model from a sensor and a mode, or from the
 * mode alone when the sensor is null.
 */
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowInfo360Sensor.xaml
    /// </summary>
    public partial class CHaWindowInfo360Sensor : Window
    {
        public CHaWindowInfo360Sensor(CHaLiveDataSensorInfo sensor, string mode)
        {
            InitializeComponent();

            if (sensor is not null)
            {
                DataContext = new CHaWindowInfo360SensorViewModel(sensor, mode);
            }
            else
            {
                DataContext = new CHaWindowInfo360SensorViewModel(mode);
            }
        }

        /// <summary>
        /// Passes a null sensor to the main constructor, so the mode-only view model is used.
        /// </summary>
        public CHaWindowInfo360Sensor(string mode)
        : this(null, mode)
        {
        }
    }
}
