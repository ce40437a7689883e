/*
 * Backs a dialog that adds or edits a mapping between an Info360 sensor and a model element and
 * its result type. The constructor picks Add or Edit mode; in Edit it snapshots the incoming
 * mapping, fills the result types for its element type and loads the sensors of its type. Commands
 * then refresh those lists, pick an element on the main window, or save through CHaModelResultSrv.
 * On close, an unsaved edit is rolled back to the snapshot and the mapping is handed to
 * ParseModelMappingInfo with the owner window and mode.
 */
using Obvebex.HaSrvReg;
using ZentaRio.HaLiveDataSrv.Consumers;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.ModelResult;
using ZentaRio.HaLiveDataSrv.Services.ModelResult;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Obvebex.Common.Core;
using Obvebex.Common;
using System.Linq;
using ZentaRio.HaLiveDataSrv.Services.Datastore;
using Microsoft.VisualBasic;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public class CHaWindowInfo360ModelMappingViewModel : CHaViewModelBase
    {
        private ObservableCollection<string> _resultTypes;
        private ObservableCollection<string> _sensorNames;
        private bool _makeChange;
        /// <summary>
        /// Set by the opener; called from CloseWindow with the owner window, the final mapping and
        /// "Add" or "Edit".
        /// </summary>
        public Action<Window, CHaModelMapping, string> ParseModelMappingInfo;
        private ObservableCollection<int> _objectTypes = new ObservableCollection<int>{0, 1, 2, 3, 4, 5};
        private IList<string> _allSensorNames = new List<string>();
        private IList<CHaInfo360SensorInfo> _allSensorInfo = new List<CHaInfo360SensorInfo>();

        public CHaWindowInfo360ModelMappingViewModel(string mode) : this(null, mode)
        {
        }

        /// <summary>
        /// With a mapping the dialog edits that same object in place, so DeepCopySensorInfo must
        /// run before any binding changes it; LoadSensors is async void and returns at its first
        /// await, so the constructor finishes before the sensor names arrive.
        /// </summary>
        public CHaWindowInfo360ModelMappingViewModel(CHaModelMapping mapping, string mode)
        {
            if (mapping != null)
            {
                Mode = "Edit";
                ModelMapping = mapping;
                Sensor = ModelMapping.Sensor;
                DeepCopySensorInfo(mapping);
                ChangeObjectType(mapping.ElmType);
                LoadSensors(mapping.Sensor.SensorType);
            }
            else
            {
                Mode = "Add";
                ChangeObjectType(0);
            }

            AddMappingCommand = new RelayCommand(AddMapping);
            ChangeSensorTypeCommand = new RelayCommand(ChangeSensorType);
            ChangeObjectTypeCommand = new RelayCommand(ChangeObjectType);
            SelectElementCommand = new RelayCommand(SelectElement);
            CloseWindowCommand = new RelayCommand(CloseWindow);
        }

        public CHaModelMapping ModelMapping { get; set; } = new CHaModelMapping();

        public CHaInfo360SensorInfo Sensor { get; set; } = new CHaInfo360SensorInfo();

        public ObservableCollection<int> ObjectTypes
        {
            get => _objectTypes;
            set
            {
                _objectTypes = value;
                RaisePropertyChanged(@"ObjectTypes");
            }
        }


        public ObservableCollection<string> ResultTypes
        {
            get => _resultTypes;
            set
            {
                _resultTypes = value;
                RaisePropertyChanged(@"ResultTypes");
            }
        }

        public ObservableCollection<string> SensorNames
        {
            get => _sensorNames;
            set
            {
                _sensorNames = value;
                RaisePropertyChanged(@"SensorNames");
            }
        }

        public string Mode { get; set; }

        public RelayCommand AddMappingCommand { get; set; }
        public RelayCommand CloseWindowCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand SelectElementCommand { get; set; }
        public RelayCommand ChangeSensorTypeCommand { get; set; }
        public RelayCommand ChangeSensorCommand { get; set; }
        public RelayCommand ChangeObjectTypeCommand { get; set; }

        /// <summary>
        /// Saves only when the service registered as "Live Data Service" is available; otherwise it
        /// returns without any message.
        /// </summary>
        private void AddMapping(object parameter)
        {
            if ((CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv(@"Live Data Service") == null)
            {
                return;
            }
            var resultSrv = new CHaModelResultSrv();
            var landxmlGuid = string.Empty;
            // Swaps the bound sensor for the loaded one with the same name; if no loaded sensor
            // matches, the mapping keeps the sensor it already has.
            if (Sensor != null)
            {
                var foundSensors = _allSensorInfo.Where(s => s.SensorName.Equals(Sensor.SensorName));
                if (foundSensors.Count() > 0)
                {
                    ModelMapping.Sensor = foundSensors.First();
                }
            }
            // Success needs both a true result and a non-empty id; the id becomes the mapping's
            // Id, and _makeChange stops CloseWindow from rolling the edit back.
            if (resultSrv.UpdateModelResultMapping(ModelMapping, out landxmlGuid) && !string.IsNullOrEmpty(landxmlGuid))
            {
                ModelMapping.Id = landxmlGuid;
                CMsgSrv.SysMsg("Successfully update result feed mapping.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                _makeChange = true;
                ((Window)parameter).Close();
            }
            else
            {
                CMsgSrv.SysMsg("Failed to update result feed mapping.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        /// <summary>
        /// The parameter must be a boxed int; it indexes SENSOR_MODEL_ALIAS_MAPPING, and that
        /// entry's keys become the result types offered.
        /// </summary>
        private void ChangeObjectType(object parameter)
        {
            var elmType = (int)parameter;
            ResultTypes =
                new ObservableCollection<string>(LiveDataConsts.SENSOR_MODEL_ALIAS_MAPPING[elmType].Keys);
        }

        private void ChangeSensorType(object parameter)
        {
            var sensorType = (string)parameter;
            LoadSensors(sensorType);
        }

        /// <summary>
        /// ElmType -1 counts as no element type chosen, so no map selection is started.
        /// </summary>
        public void SelectElement(object parameter)
        {
            if (ModelMapping == null || ModelMapping.ElmType == -1)
            {
                CMsgSrv.SysMsg("Please specify an element type!", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }

            Application.Current.MainWindow.Activate();

            // Hides the dialog and each owner above it, stopping at the main window, so the user
            // can pick on the main window.
            var window = (Window)parameter;
            while (window != null && Application.Current.MainWindow != window)
            {
                window.Hide();
                window = window.Owner;
            }

            // An empty id leaves ElmName unchanged, so a cancelled pick keeps the previous
            // element.
            var eID = CHaMapSelection.GetHotSelectID(CHaModelSrv.Instance.ElmType2NetworkType(ModelMapping.ElmType), IntPtr.Zero, true);

            if (!string.IsNullOrEmpty(eID))
            {
                ModelMapping.ElmName = eID;
            }

            // Rebuilds the owner chain with the dialog at the bottom of the stack. For dialog D
            // owned by C owned by the main window, C is shown first and then D is reopened with
            // ShowDialog, which blocks until D closes.
            var windows = new Stack<Window>();
            window = (Window)parameter;
            while (window != null && Application.Current.MainWindow != window)
            {
                windows.Push(window);
                window = window.Owner;
            }
            while (windows.Count > 1)
            {
                windows.Pop().Show();
            }

            if (windows.Count == 1)
            {
                windows.Pop().ShowDialog();
            }
        }

        private CHaModelMapping _originModelMapping;
        private string _originSensorName;

        /// <summary>
        /// The parameter must be a Window that has an Owner.
        /// </summary>
        private void CloseWindow(object parameter)
        {
            ((Window)parameter).Owner.Activate();
            // Only Edit mode sets _originModelMapping, so in Add mode the mapping is passed on as
            // edited. The snapshot shares the Sensor object, so its name is written back onto it.
            if (!_makeChange && _originModelMapping != null)
            {
                ModelMapping = _originModelMapping;
                if (ModelMapping.Sensor != null)
                {
                    ModelMapping.Sensor.SensorName = _originSensorName;
                }
            }

            ParseModelMappingInfo?.Invoke(((Window)parameter).Owner, ModelMapping, Mode);
        }

        /// <summary>
        /// Clears the cached sensors before awaiting the service, so during the call _allSensorInfo
        /// is empty and AddMapping cannot match a sensor name.
        /// </summary>
        private async void LoadSensors(string sensorType = "")
        {
            _allSensorInfo.Clear();
            _allSensorNames.Clear();
            var resultSrv = new CHaModelResultSrv();
            _allSensorInfo = await resultSrv.GetInfo360Sensors(sensorType);
            _allSensorNames = _allSensorInfo.Select(s => s.SensorName).ToList();
            // An empty result leaves SensorNames showing the previous list even though
            // _allSensorInfo is now empty.
            if (_allSensorNames != null && _allSensorNames.Count() > 0)
            {
                SensorNames = new ObservableCollection<string>(_allSensorNames);
            }
        }

        /// <summary>
        /// Helper method to make sure that when the edit canceled, the origin sensor
        /// info in the modelMapping object didn't changed.This object must be deep copy, 
        /// otherwise, anything changed in ModelMapping will affect the value of _originModelMapping.
        /// </summary>
        private void DeepCopySensorInfo(CHaModelMapping mapping)
        {
            if (mapping == null) return;
            _originModelMapping = new CHaModelMapping();
            _originModelMapping.Id = mapping.Id;
            _originModelMapping.ResultType = mapping.ResultType;
            _originModelMapping.ElmType = mapping.ElmType;
            _originModelMapping.ElmName = mapping.ElmName;
            // Sensor is copied by reference; its name is kept separately so a cancel can put it
            // back on that sensor object.
            _originModelMapping.Sensor = mapping.Sensor;
            _originSensorName = mapping.Sensor?.SensorName;
        }

        public class ObjectTypeItem
        {
            public string DisplayText { get; set; }
            public string ValueText { get; set; }
        }
    }
}
