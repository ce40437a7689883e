/*
 * Drives a sensor selection dialog for one network element. SensorSelection must be set before
 * LoadWindowCommand runs. LoadWindow fetches that element's sensors from the registered live data
 * service and wraps each in a row with a checkbox. Row checks feed CheckChanged, which keeps the
 * tri-state SelectAll in step. Setting SelectAll to true or false pushes that value to every row.
 * ApplySelection writes the checked sensor ids back into SensorSelection and closes the dialog
 * with a true result.
 */
using Obvebex.HaSrvReg;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.ViewModels;

public class CHaWindowSensorSelectionViewModel : CHaViewModelBase
{
    public CHaWindowSensorSelectionViewModel()
    {
        // Instantiate the command
        LoadWindowCommand = new RelayCommand(LoadWindow);
        ApplySelectionCommand = new RelayCommand(ApplySelection);
        CheckChangedCommand = new RelayCommand(CheckChanged);
    }

    #region Public Properties

    /// <summary>
    /// Input and output of the dialog. ElementName and ElementType pick the sensors. Sensors holds
    /// the chosen ids, and null means every sensor is chosen.
    /// </summary>
    private CHaSensorSelectionInfo _sensorSelection;

    public CHaSensorSelectionInfo SensorSelection
    {
        get { return _sensorSelection; }
        set
        {
            _sensorSelection = value;
            RaisePropertyChanged("SensorSelection");
        }
    }

    private ObservableCollection<CHaLiveDataSensorInfo> _sensors;

    public ObservableCollection<CHaLiveDataSensorInfo> Sensors
    {
        get { return _sensors; }
        set
        {
            _sensors = value;
            RaisePropertyChanged("Sensors");
        }
    }

    private ObservableCollection<CHaLiveDataSensorSelectionUI> _sensorSelectionUIList;

    public ObservableCollection<CHaLiveDataSensorSelectionUI> SensorSelectionUIList
    {
        get { return _sensorSelectionUIList; }
        set
        {
            _sensorSelectionUIList = value;
            RaisePropertyChanged("SensorSelectionUIList");
        }
    }

    /// <summary>
    /// null means some but not all rows are checked.
    /// </summary>
    private bool? _selectAll;

    public bool? SelectAll
    {
        get { return _selectAll; }
        set
        {
            _selectAll = value;
            // Only true or false fan out to the rows, so CheckChanged setting null leaves the
            // user's individual choices intact. The list must already be loaded.
            if (value.HasValue)
            {
                foreach (var sensorSelection in _sensorSelectionUIList)
                {
                    sensorSelection.IsSelected = value.Value;
                }
            }
            RaisePropertyChanged("SelectAll");
        }
    }


    #endregion Public Properties

    #region Public Commands

    public RelayCommand LoadWindowCommand { get; set; }
    public RelayCommand ApplySelectionCommand { get; set; }
    public RelayCommand CheckChangedCommand { get; set; }

    #endregion Public Commands

    #region Private Actions

    private void LoadWindow(object parameter)
    {
        // If the service is not registered, the method returns early and both lists stay null.
        var srv = (CHaLiveDataSrv)(object)CHaSrvMgr.Instance.GetSrv("Live Data Service");
        if (srv == null) return;
        Sensors = new ObservableCollection<CHaLiveDataSensorInfo>(srv.LoadSensorsByNetworkElement(_sensorSelection.ElementName, _sensorSelection.ElementType));
        SensorSelectionUIList = new ObservableCollection<CHaLiveDataSensorSelectionUI>();
        foreach (var sensor in Sensors)
        {
            var item = new CHaLiveDataSensorSelectionUI();
            item.SensorInfo = sensor;
            // Example: a saved list ["A"] with sensors A and B loaded leaves A checked and B
            // unchecked.
            if (SensorSelection.Sensors != null)
                item.IsSelected = SensorSelection.Sensors.Contains(sensor.Id);
            else
                item.IsSelected = true;

            SensorSelectionUIList.Add(item);
        }
    }


    /// <summary>
    /// parameter must be the dialog Window. Setting DialogResult true closes it when it was shown
    /// with ShowDialog.
    /// </summary>
    private void ApplySelection(object parameter)
    {
        // Rebuilt from scratch in row order, so unchecked sensors drop out.
        SensorSelection.Sensors = new List<string>();
        foreach (var item in SensorSelectionUIList)
        {
            if (item.IsSelected)
            {
                SensorSelection.Sensors.Add(item.SensorInfo.Id);
            }
        }
        ((Window)parameter).DialogResult = true;
    }

    private void CheckChanged(object parameter)
    {
        // Guards against checkbox events arriving before LoadWindow has filled the lists.
        if (Sensors == null) return;
        // Example with 3 sensors: 0 checked gives false, 3 checked gives true, and 1 checked gives
        // null.
        if (SensorSelectionUIList.Where(u => u.IsSelected).Count() == 0)
        {
            SelectAll = false;
        }
        else if (SensorSelectionUIList.Where(u => u.IsSelected).Count() == Sensors.Count())
        {
            SelectAll = true;
        }
        else
        {
            SelectAll = null;
        }
    }

    #endregion Private Actions
} 
