/*
 * Backs a window that lists live-data sensor mappings, pattern mappings and result feed (model)
 * mappings for one connection mode. The constructor gets the live data service from the service
 * manager, picks the current connection for that mode, loads the three lists, wires the commands,
 * and then works out authorization. Command handlers get their owner window and selected grid rows
 * from the view, either as a bare Window or as an object array. They open dialogs through the live
 * data service, or delete, import or export rows and then swap in new collections. Each swapped
 * collection raises PropertyChanged, so the bound grids rebind.
 */
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.ModelResult;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.Services.ModelResult;
using ZentaRio.HaLiveDataSrv.Services.Pattern;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.Views;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using static Obvebex.Common.CHaMsgInfo;

namespace ZentaRio.HaLiveDataSrv.ViewModels {
	/// <summary>
	/// Shared state: the current connection drives permission and sensor import, and the three
	/// ObservableCollections are edited in place on delete but replaced wholesale on reload.
	/// </summary>
	public class CHaWindowSensorListViewModel : CHaViewModelBase {
		private CHaLiveDataConnectionInfo _curConnInfo;
		private ObservableCollection<CHaLiveDataConnectionInfo> _connsList;
		private ObservableCollection<CHaLiveDataSensorInfo> _sensors;
		private ObservableCollection<CHaPatternMapping> _patternss;
		private ObservableCollection<CHaModelMapping> _modelMappings;
		/// <summary>
		/// Chosen once in the constructor; it decides how connections are loaded and is passed to
		/// the sensor and pattern dialogs.
		/// </summary>
		private LiveDataConnectionMode _connMode;
		/// <summary>
		/// Written only by CheckPermission.
		/// </summary>
		private bool _isAuthorized;

		/// <summary>
		/// If the live data service is not registered, this returns at once, so ConnMode keeps its
		/// default and every collection and command stays null.
		/// </summary>
		public CHaWindowSensorListViewModel(LiveDataConnectionMode mode) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			CHaPatternSrv patternSrv = new CHaPatternSrv();
			CHaModelResultSrv modelSrv = new CHaModelResultSrv();

			ConnMode = mode;
			switch (ConnMode) {
				case LiveDataConnectionMode.Database:
					// Database mode loads every stored connection and makes the last one current;
					// with three connections, index 2 is chosen. That assignment already reloads
					// the lists through the property setter.
					ConnectionsList = new ObservableCollection<CHaLiveDataConnectionInfo>(liveDataSrv.GetAllConnectionInfo());
					if (ConnectionsList.Count > 0) {
						CurrentConnectionInfo = ConnectionsList[(ConnectionsList.Count - 1)];
					}
					break;
				case LiveDataConnectionMode.Info360:
					// Info360 mode uses the single logged-in connection; if it is null,
					// ConnectionsList stays null.
					CurrentConnectionInfo = liveDataSrv.GetLoginSrv().ConnInfo;
					if (CurrentConnectionInfo != null) {
						ConnectionsList = new ObservableCollection<CHaLiveDataConnectionInfo>(new List<CHaLiveDataConnectionInfo> { CurrentConnectionInfo });
					}
					break;
				default:
					break;
			}

			// Loaded with a null argument, unlike BatchImport, which passes the current
			// connection.
			Sensors = new ObservableCollection<CHaLiveDataSensorInfo>(liveDataSrv.GetSensors(null));
			Patterns = new ObservableCollection<CHaPatternMapping>(patternSrv.GetPatternMappings());
			ModelMappings = new ObservableCollection<CHaModelMapping>(modelSrv.GetModelMappings());

			EditConnectionCommand = new RelayCommand(EditConnection);
			AddSensorCommand = new RelayCommand(AddSensor);
			EditSensorCommand = new RelayCommand(EditSensor);
			DeleteSensorCommand = new RelayCommand(DeleteSensor);
			SensorSelectionCommand = new RelayCommand(SensorSelection);
			ZoomToElementCommand = new RelayCommand(ZoomToElement);
			DataRowDoubleClickCommand = new RelayCommand(DataRowDoubleClick);
			CloseWindowCommand = new RelayCommand(CloseWindow);
			ChangeConnectionCommand = new RelayCommand(ChangeConnection);
			GapAnalysisCommand = new RelayCommand(GapAnalysis);
			BatchImportCommand = new RelayCommand(BatchImport);
			BatchExportCommand = new RelayCommand(BatchExport);

			AddPatternCommand = new RelayCommand(AddPattern);
			EditPatternCommand = new RelayCommand(EditPattern);
			DeletePatternCommand = new RelayCommand(DeletePattern);
			PatternPreviewCommand = new RelayCommand(PatternPreview);
			SCADAEventCommand = new RelayCommand(SCADAEvent);

			AddModelMappingCommand = new RelayCommand(AddModelMapping);
			DeleteModelResultCommand = new RelayCommand(DeleteModelResult);
			UploadModelResultCommand = new RelayCommand(UploadModelResult);
			BatchModelMappingExportCommand = new RelayCommand(BatchModelMappingExport);
			BatchModelMappingImportCommand = new RelayCommand(BatchModelMappingImport);

			// Must run after CurrentConnectionInfo is set, because the check reads that
			// connection's products.
			CheckPermission();
		}

		#region Proporties

		public CHaLiveDataConnectionInfo CurrentConnectionInfo {
			get { return _curConnInfo; }
			// Every assignment, even of the same value, raises the change and then replaces all
			// three lists. If the service is missing, the old lists stay.
			set {
				_curConnInfo = value;
				RaisePropertyChanged("CurrentConnectionInfo");
				//Refresh sensors
				CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
				CHaPatternSrv patternSrv = new CHaPatternSrv();
				CHaModelResultSrv modelSrv = new CHaModelResultSrv();

				if (liveDataSrv == null) { return; }

				Sensors = new ObservableCollection<CHaLiveDataSensorInfo>(liveDataSrv.GetSensors(null));
				Patterns = new ObservableCollection<CHaPatternMapping>(patternSrv.GetPatternMappings());
				ModelMappings = new ObservableCollection<CHaModelMapping>(modelSrv.GetModelMappings());
			}
		}

		public ObservableCollection<CHaLiveDataConnectionInfo> ConnectionsList {
			get { return _connsList; }
			set {
				_connsList = value;
				RaisePropertyChanged("ConnectionsList");
			}
		}

		public ObservableCollection<CHaLiveDataSensorInfo> Sensors {
			get { return _sensors; }
			set {
				_sensors = value;
				RaisePropertyChanged("Sensors");
			}
		}

		public ObservableCollection<CHaPatternMapping> Patterns {
			get { return _patternss; }
			set {
				_patternss = value;
				RaisePropertyChanged("Patterns");
			}
		}

		public ObservableCollection<CHaModelMapping> ModelMappings {
			get { return _modelMappings; }
			set {
				_modelMappings = value;
				RaisePropertyChanged("ModelMappings");
			}
		}

		public LiveDataConnectionMode ConnMode {
			get { return _connMode; }
			set {
				_connMode = value;
				RaisePropertyChanged("ConnMode");
			}
		}

		/// <summary>
		/// True only after CheckPermission finds a qualifying Info360 product on the current
		/// connection.
		/// </summary>
		public bool IsAuthorized {
			get { return _isAuthorized; }
			set {
				_isAuthorized = value;
				RaisePropertyChanged("IsAuthorized");
			}
		}

		#endregion

		#region Command

		public RelayCommand EditConnectionCommand { get; set; }
		public RelayCommand AddSensorCommand { get; set; }
		public RelayCommand EditSensorCommand { get; set; }
		public RelayCommand DeleteSensorCommand { get; set; }
		public RelayCommand SensorSelectionCommand { get; set; }
		public RelayCommand ZoomToElementCommand { get; set; }
		public RelayCommand DataRowDoubleClickCommand { get; set; }
		public RelayCommand CloseWindowCommand { get; set; }
		public RelayCommand ChangeConnectionCommand { get; set; }
		public RelayCommand GapAnalysisCommand { get; set; }
		public RelayCommand BatchImportCommand { get; set; }
		public RelayCommand BatchExportCommand { get; set; }
		public RelayCommand AddPatternCommand { get; set; }
		public RelayCommand EditPatternCommand { get; set; }
		public RelayCommand DeletePatternCommand { get; set; }
		public RelayCommand PatternPreviewCommand { get; set; }
		public RelayCommand SCADAEventCommand { get; set; }
		public RelayCommand AddModelMappingCommand { get; set; }
		public RelayCommand EditModelMappingCommand { get; set; }
		public RelayCommand UploadModelResultCommand { get; set; }
		public RelayCommand DeleteModelResultCommand { get; set; }
		public RelayCommand BatchModelMappingImportCommand { get; set; }
		public RelayCommand BatchModelMappingExportCommand { get; set; }

		#endregion

		#region Command Handler

		/// <summary>
		/// The parameter is cast straight to Window; a wrong type throws and ends in the error box
		/// below. ShowDialog blocks until the connection dialog closes. Sensors and patterns are
		/// then reloaded and permission is checked again, since the user may have changed the
		/// connection.
		/// </summary>
		private void EditConnection(object parameter) {
			try {
				CHaWindowConnection cw = new CHaWindowConnection(_connMode);
				cw.Owner = (Window)parameter;
				cw.ShowDialog();

				CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
				CHaPatternSrv patternSrv = new CHaPatternSrv();
				if (liveDataSrv == null) { return; }

				Sensors = new ObservableCollection<CHaLiveDataSensorInfo>(liveDataSrv.GetSensors(null));
				Patterns = new ObservableCollection<CHaPatternMapping>(patternSrv.GetPatternMappings());

				//Refresh user permission.
				CheckPermission();
			} catch (Exception e) {
				// Any exception from the dialog or the reload is shown to the user instead of
				// propagating.
				CMsgSrv.SysMsg(e.Message, MsgType.MsgError, MsgPlace.MsgBoxType, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
			}
		}

		/// <summary>
		/// Passes null as the sensor, so the dialog starts empty; EditSensor passes the selected
		/// row instead. The list is not reloaded here.
		/// </summary>
		private void AddSensor(object parameter) {
			Window w = (Window)parameter;
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }
			liveDataSrv.LaunchAddSensor(ConnMode, w, null);
		}

		private void EditSensor(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			// Expects exactly [owner Window, sensor]; any other shape is ignored without a
			// message.
			object[] p = parameter as object[];
			if ((p == null) || (p.Length != 2)) { return; }
			if (!(p[0] is Window) || !(p[1] is CHaLiveDataSensorInfo)) { return; }

			CHaLiveDataSensorInfo cs = (CHaLiveDataSensorInfo)p[1];
			liveDataSrv.LaunchAddSensor(ConnMode, p[0] as Window, cs);
		}

		/// <summary>
		/// p[0] is the grid's selected rows as an IList. Only a selection of two or more asks for
		/// confirmation; a single row is deleted without a prompt.
		/// </summary>
		private void DeleteSensor(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			if (p[0] != null) {
				IList items = p[0] as IList;
				bool ret = true;
				if (items != null) {
					//from DevExpress
					var selectedSensors = items.Cast<CHaLiveDataSensorInfo>();
					if ((selectedSensors.Count() > 1)) {
						ret = (CMsgSrv.SysMsg("Do you want to delete selected sensor mappings?", MsgType.MsgQuestion, MsgPlace.MsgBoxType, MsgBoxStyle.YesNo, false, true, "") == Microsoft.VisualBasic.MsgBoxResult.Yes);
					}
					if (ret) {
						// Walks backward so that Remove never shifts rows not yet visited. For
						// example, with five sensors and rows 1 and 3 selected, r runs from 4 to
						// 0, removing 3 and then 1. Each match is deleted in the service before it
						// leaves the local list.
						for (int r = Sensors.Count - 1; r >= 0; r--) {
							var item = Sensors[r];
							if (selectedSensors.Contains(item)) {
								liveDataSrv.DeleteSensor(item);
								Sensors.Remove(item);
							}
						}
					}
				}
			}
		}

		private void SensorSelection(object parameter) {

		}

		private void ChangeConnection(object parameter) {

		}

		/// <summary>
		/// Expects [owner Window, row, grid name]. The name picks the editor, and the first two
		/// items are passed on as the two-item array those editors check for. An unknown name or a
		/// non-string does nothing.
		/// </summary>
		private void DataRowDoubleClick(object parameter) {
			object[] ps = parameter as object[];
			if ((ps == null) || (ps.Length != 3)) { return; }

			object[] p = new object[2];
			p[0] = ps[0];
			p[1] = ps[1];
			string type = ps[2] as string;
			switch (type) { 
				case "Sensors":
					EditSensor(p);
					break;
				case "Patterns":
					EditPattern(p);
					break;
				case "ModelMappings":
					EditModelMapping(p);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Needs a sensor that has mapping info. The element type is converted to a network type,
		/// and the element is selected by name in the active map.
		/// </summary>
		private async void ZoomToElement(object parameter) {
			if ((parameter == null) || !(parameter is CHaLiveDataSensorInfo)) { return; }
			CHaLiveDataSensorInfo csi = parameter as CHaLiveDataSensorInfo;
			if (csi.MappingInfo == null) { return; }

			//Select the current model element.
			await CHaMapSelection.SelectElementByID(MapView.Active.Map, CHaModelSrv.Instance.ElmType2NetworkType(csi.MappingInfo.ElmType), csi.MappingInfo.ElmName, true, true, false);

			//Zoom to active assets.
			CHaZoom.ZoomToActiveElm(false, false);
		}


		/// <summary>
		/// Expects [owner Window, selected rows]. A null second item shows "Invalid parameters", an
		/// empty selection asks the user to pick sensors, and a non-list second item does nothing.
		/// </summary>
		private void GapAnalysis(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			Window w = (Window)p[0];
			if (p[1] != null) {
				IList items = p[1] as IList;
				if (items != null) {
					//from DevExpress, SelectedItems
					var oks = items.Cast<CHaLiveDataSensorInfo>();
					if ((oks.Count() > 0)) {
						liveDataSrv.LaunchGapAnalysis(w, oks.ToList(), _connMode);
					}else {
						CMsgSrv.SysMsg("Please select one or more sensor(s)!", MsgType.MsgError, MsgPlace.MsgBoxType, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
					}
				}
			}else {
				CMsgSrv.SysMsg("Invalid parameters!", MsgType.MsgError, MsgPlace.MsgBoxType, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
			}
		}

		/// <summary>
		/// Null mapping opens the pattern dialog for a new entry.
		/// </summary>
		private void AddPattern(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			Window w = (Window)parameter;
			liveDataSrv.LaunchPattern(ConnMode, w, null);
		}

		/// <summary>
		/// Same [Window, item] shape check as EditSensor, but for a pattern mapping.
		/// </summary>
		private void EditPattern(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			if ((p == null) || (p.Length != 2)) { return; }
			if (!(p[0] is Window) || !(p[1] is CHaPatternMapping)) { return; }

			CHaPatternMapping pm = (CHaPatternMapping)p[1];
			liveDataSrv.LaunchPattern(ConnMode, p[0] as Window, pm);
		}

		/// <summary>
		/// Same selection rules and backward removal as DeleteSensor, deleting each matched row
		/// through the pattern service.
		/// </summary>
		private void DeletePattern(object parameter) {
			CHaPatternSrv patternSrv = new CHaPatternSrv();

			object[] p = parameter as object[];
			if (p[0] != null) {
				IList items = p[0] as IList;
				bool ret = true;
				if (items != null) {
					//from DevExpress
					var selectedPatterns = items.Cast<CHaPatternMapping>();
					if ((selectedPatterns.Count() > 1)) {
						ret = (CMsgSrv.SysMsg("Do you want to delete selected pattern mappings?", MsgType.MsgQuestion, MsgPlace.MsgBoxType, MsgBoxStyle.YesNo, false, true, "") == Microsoft.VisualBasic.MsgBoxResult.Yes);
					}
					if (ret) {
						for (int r = Patterns.Count - 1; r >= 0; r--) {
							var item = Patterns[r];
							if (selectedPatterns.Contains(item)) {
								patternSrv.DeletePatternMapping(item);
								Patterns.Remove(item);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same [Window, pattern] check as EditPattern, but opens a preview.
		/// </summary>
		private void PatternPreview(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			if ((p == null) || (p.Length != 2)) { return; }
			if (!(p[0] is Window) || !(p[1] is CHaPatternMapping)) { return; }

			CHaPatternMapping pm = (CHaPatternMapping)p[1];
			liveDataSrv.LaunchPatternPreview(ConnMode, p[0] as Window, pm);
		}

		/// <summary>
		/// Expects a one-item array holding the owner Window.
		/// </summary>
		private void SCADAEvent(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			if ((p == null) || (p.Length != 1)) { return; }
			if (!(p[0] is Window)) { return; }
			liveDataSrv.LaunchSCADAEventManager(p[0] as Window);
		}

		/// <summary>
		/// Only brings the application's main window to the front.
		/// </summary>
		private void CloseWindow(object parameter) {
			System.Windows.Application.Current.MainWindow.Activate();
		}

		/// <summary>
		/// Needs a current connection, because both the import and the reload are scoped to it.
		/// Afterwards Sensors holds only that connection's sensors.
		/// </summary>
		private void BatchImport(object parameter) {
			//Only works for certain connections
			if (CurrentConnectionInfo == null) { return; }

			//Can only import one connection at a time.
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			liveDataSrv.BatchImportFromCsv(CurrentConnectionInfo);
			Sensors = new ObservableCollection<CHaLiveDataSensorInfo>(liveDataSrv.GetSensors(CurrentConnectionInfo));
		}

		/// <summary>
		/// Exports the rows as currently held in Sensors.
		/// </summary>
		private void BatchExport(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }
			liveDataSrv.BatchExportToCsv(Sensors.ToList());
		}

		/// <summary>
		/// No connection mode is passed, unlike the sensor and pattern dialogs.
		/// </summary>
		private void AddModelMapping(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			Window w = (Window)parameter;
			liveDataSrv.LaunchModelResult(w, null);
		}

		/// <summary>
		/// Reached from a double-click on the model mappings grid; same [Window, mapping] check.
		/// </summary>
		private void EditModelMapping(object parameter) {
			CHaLiveDataSrv liveDataSrv = CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
			if (liveDataSrv == null) { return; }

			object[] p = parameter as object[];
			if ((p == null) || (p.Length != 2)) { return; }
			if (!(p[0] is Window) || !(p[1] is CHaModelMapping)) { return; }

			CHaModelMapping pm = (CHaModelMapping)p[1];
			liveDataSrv.LaunchModelResult(p[0] as Window, pm);
		}

		/// <summary>
		/// Same selection rules and backward removal as DeleteSensor, applied to result feed
		/// mappings through the model result service.
		/// </summary>
		private void DeleteModelResult(object parameter) {
			CHaModelResultSrv modelSrv = new CHaModelResultSrv();

			object[] p = parameter as object[];
			if (p[0] != null) {
				IList items = p[0] as IList;
				bool ret = true;
				if (items != null) {
					//from DevExpress
					var selectedPatterns = items.Cast<CHaModelMapping>();
					if ((selectedPatterns.Count() > 1)) {
						ret = (CMsgSrv.SysMsg("Do you want to delete selected result feed mappings?", MsgType.MsgQuestion, MsgPlace.MsgBoxType, MsgBoxStyle.YesNo, false, true, "") == Microsoft.VisualBasic.MsgBoxResult.Yes);
					}
					if (ret) {
						for (int r = ModelMappings.Count - 1; r >= 0; r--) {
							var item = ModelMappings[r];
							if (selectedPatterns.Contains(item)) {
								modelSrv.DeleteModelResultMapping(item);
								ModelMappings.Remove(item);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// async void, so the command returns at once. The boolean from the awaited upload decides
		/// between the success box and the error box.
		/// </summary>
		private async void UploadModelResult(object parameter) {
			CHaModelResultSrv modelSrv = new CHaModelResultSrv();
			if ((await modelSrv.UploadModelResults())) {
				CMsgSrv.SysMsg("Successfully upload result feed mappings to Info360.", MsgType.MsgInformation, MsgPlace.MsgBoxType, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
			} else {
				CMsgSrv.SysMsg("Upload result feed mappings to Info360 failed.", MsgType.MsgError, MsgPlace.MsgBoxType, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
			}
		}

		/// <summary>
		/// After the import, the whole mapping list is reloaded from the service.
		/// </summary>
		private void BatchModelMappingImport(object parameter) {
			CHaModelResultSrv modelSrv = new CHaModelResultSrv();
			modelSrv.BatchImportFromCsv();
			ModelMappings = new ObservableCollection<CHaModelMapping>(modelSrv.GetModelMappings());
		}

		/// <summary>
		/// Exports the rows as currently held in ModelMappings.
		/// </summary>
		private void BatchModelMappingExport(object parameter) {
			CHaModelResultSrv modelSrv = new CHaModelResultSrv();
			modelSrv.BatchExportToCsv(ModelMappings.ToList());
		}

		/// <summary>
		/// Resets to false first, so moving to a non-Info360 connection, or one with no products,
		/// revokes access.
		/// </summary>
		private void CheckPermission() {
			IsAuthorized = false;

			if ((CurrentConnectionInfo is CHaLiveDataInfo360ConnectionInfo) && 
				((CHaLiveDataInfo360ConnectionInfo)CurrentConnectionInfo).UserProducts != null) {
				foreach (var prod in ((CHaLiveDataInfo360ConnectionInfo)CurrentConnectionInfo).UserProducts) {
					// The name is compared with spaces removed and in upper case, so "Info360
					// Insight" becomes "INFO360INSIGHT" and matches. A null name gives null and
					// fails the test. The access level must also be something other than None, and
					// the first match ends the loop.
					if ((prod.Name?.Replace(" ", "").ToUpper() == "INFO360INSIGHT") && (prod.AccessLevel != Models.CPA.CPAAccessLevel.None)) {
						IsAuthorized = true;
						break;
					}
				}
			}
		}
		#endregion
	}
}
