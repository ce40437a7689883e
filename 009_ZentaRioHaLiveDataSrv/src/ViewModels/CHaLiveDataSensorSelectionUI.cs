/*
 * Wraps one sensor's info with a selection flag for a checkbox row. Each setter raises
 * PropertyChanged so bound views refresh.
 */
using ZentaRio.HaLiveDataSrv.Models;
using System.ComponentModel;

namespace ZentaRio.HaLiveDataSrv.ViewModels;

public class CHaLiveDataSensorSelectionUI : INotifyPropertyChanged
{
    private bool _isSelected;
    public bool IsSelected 
    {
        get
        {
            return _isSelected;
        }
        set 
        {
            _isSelected = value;
            // Raised on every assignment, even if the value is unchanged.
            RaisePropertyChanged("IsSelected");
        }
    }

    private CHaLiveDataSensorInfo _sensorInfo;

    public CHaLiveDataSensorInfo SensorInfo
    {
        get { return _sensorInfo; }
        set
        { _sensorInfo = value;
            RaisePropertyChanged("SensorInfo");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Copies nothing first: it checks the event field for subscribers, then invokes it.
    /// </summary>
    public void RaisePropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
