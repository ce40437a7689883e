/*
 * Shows a sensor type by its alias, looked up in the live data service's sensor mappings.
 */
using ZentaRio.HaLiveDataSrv.Models.Sensor;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ZentaRio.HaLiveDataSrv.Utils;

public class SensorTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        string sensorType = (string)value;
        // Matches Name or Alias case-insensitively through ToUpper. Example: "flow" against Name
        // "FLOW" returns that mapping's Alias. With no match the input comes back unchanged.
        var mapping = CHaLiveDataSrv.Instance.LiveDataInfo.SensorMappings.Where(m => m.Name.ToUpper() == sensorType?.ToUpper() || m.Alias.ToUpper() == sensorType?.ToUpper()).FirstOrDefault();
        if (mapping != null)
        {
            return mapping.Alias;
        }
        else
            return sensorType;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
