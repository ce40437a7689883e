/*
 * Turns a connection mode and a panel's type tag into a Visibility, so only the panel matching the
 * current mode is shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class ConnectionTypeConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // values[0] must be the enum and values[1] a string. Any bad cast or short array lands
            // in the catch and hides the panel.
            LiveDataConnectionMode mode = (LiveDataConnectionMode)values[0];
            string type = (string)values[1];
            // Stays Visible only for mode values the switch does not list.
            System.Windows.Visibility vis = System.Windows.Visibility.Visible;//default
            // Example: mode Info360 with type "Database" gives Collapsed, and with "Info360" gives
            // Visible.
            switch (mode)
            {
                case LiveDataConnectionMode.Database:
                    vis = type == "Database" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;
                case LiveDataConnectionMode.Info360:
                    vis = type == "Info360" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;
                case LiveDataConnectionMode.None:
                    vis = type == "None" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;
            }
            return vis;
        }
        catch (Exception)
        {
            return System.Windows.Visibility.Collapsed;
        }
        
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
