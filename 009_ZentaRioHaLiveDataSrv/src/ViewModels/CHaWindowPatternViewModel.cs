/*
 * Fetches Info360 patterns asynchronously behind a progress dialog, then builds the view model,
 * fills the two bindable pattern lists (GarsaLor patterns are read synchronously from the pattern
 * service) and takes in the mapping to edit together with a detached copy of it. UpdateMapping
 * checks the selection and uniqueness, saves the Info360 pattern info first and the mapping
 * second, records that a change was made and closes the window. CloseWindow hands the result back
 * to the owner window: it refreshes the owner's Info360 connection state when logged in, puts back
 * the copy if nothing was saved, and reports through the ParsePatternInfo callback. InitData must
 * run before InitControl, and the tables are created if missing before any pattern is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Microsoft.VisualBasic;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.Services.Pattern;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    /// <summary>
    /// View model for the window that links an Info360 pattern to an GarsaLor pattern. It is built
    /// only through CreateViewModel, because loading needs an await that a constructor cannot do.
    /// </summary>
    public class CHaWindowPatternViewModel : CHaViewModelBase
    {
        /// <summary>
        /// Detached copy made by DeepCopyMappingInfo; it stays null when no mapping was passed in
        /// or either of its patterns is null, and in that case CloseWindow has nothing to restore.
        /// </summary>
        private CHaPatternMapping _originMapping = null;

        /// <summary>
        /// Set to true only after UpdateMapping has saved both the pattern info and the mapping;
        /// Cancel sets it back to false.
        /// </summary>
        private bool _makeChange = false;

        /// <summary>
        /// Set by the caller and invoked from CloseWindow with the owner window, the final mapping
        /// and the mode; when it is left null, nothing is reported back.
        /// </summary>
        public Action<Window, CHaPatternMapping, string> ParsePatternInfo;

        /// <summary>
        /// Returns null after showing the error if loading or setup throws, so callers must check
        /// for null. The finally block hides and disposes the progress dialog on both the success
        /// path and the failure path.
        /// </summary>
        public static async Task<CHaWindowPatternViewModel> CreateViewModel(CHaPatternMapping mapping, string mode)
        {
            ProgressDialog progDlg = new ProgressDialog("Loading data...", false);
            progDlg.Show();

            try
            {
                CHaPatternSrv patternSrv = new CHaPatternSrv();
                // Awaited before the view model exists, so the object is never handed out half
                // loaded.
                IList<CHaInfo360Pattern> patterns = await patternSrv.GetInfo360Patterns();


                CHaWindowPatternViewModel viewModel = new CHaWindowPatternViewModel();
                // InitData runs first because it creates missing tables and fills the lists;
                // InitControl then takes the mapping and wires the commands.
                viewModel.InitData(patterns);
                viewModel.InitControl(mapping, mode);

                return viewModel;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Error when loading patterns: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return null;
            }
            finally
            {
                progDlg.Hide();
                progDlg.Dispose();
            }
        }

        /// <summary>
        /// After InitControl this holds the same object the caller passed, so edits made through
        /// bindings reach the caller directly; this is why CloseWindow can swap in the detached
        /// copy.
        /// </summary>
        public CHaPatternMapping Mapping { get; set; } = new CHaPatternMapping();

        private ObservableCollection<CHaInfo360Pattern> _info360Patterns = new ObservableCollection<CHaInfo360Pattern>();

        private ObservableCollection<CHaGarsaLorPattern> _garsalorPatterns = new ObservableCollection<CHaGarsaLorPattern>();

        /// <summary>
        /// Full lists as loaded; the bound collections are rebuilt from them only when they hold at
        /// least one item.
        /// </summary>
        private IList<CHaInfo360Pattern> _allInfo360Patterns = new List<CHaInfo360Pattern>();

        private IList<CHaGarsaLorPattern> _allGarsaLorPatterns = new List<CHaGarsaLorPattern>();

        /// <summary>
        /// Private, so instances can only be made through CreateViewModel.
        /// </summary>
        private CHaWindowPatternViewModel()
        {
            
        }

        public ObservableCollection<CHaInfo360Pattern> Info360Patterns
        {
            get { return _info360Patterns; }
            set
            {
                _info360Patterns = value;
                this.RaisePropertyChanged("Info360Patterns");
            }
        }

        public ObservableCollection<CHaGarsaLorPattern> GarsaLorPatterns
        {
            get { return _garsalorPatterns; }
            set
            {
                _garsalorPatterns = value;
                this.RaisePropertyChanged("GarsaLorPatterns");
            }
        }

        public string Mode { get; set; }

        #region "Command"
        public RelayCommand LoadPatternCommand { get; set; }

        public RelayCommand UpdateMappingCommand { get; set; }

        public RelayCommand CloseWindowCommand { get; set; }

        public RelayCommand CancelCommand { get; set; }
        #endregion

        #region "Event Handlers"
        /// <summary>
        /// The parameter must be the Window itself, because it is cast and closed on success.
        /// </summary>
        public void UpdateMapping(object parameter)
        {
            if (Mapping == null || Mapping.Info360Pattern == null || Mapping.GarsaLorPattern == null || 
                string.IsNullOrEmpty(Mapping.Info360Pattern.Id) || string.IsNullOrEmpty(Mapping.GarsaLorPattern.Id))
            {
                CMsgSrv.SysMsg("Please select Info360 or GarsaLor Pattern.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }
            CHaPatternSrv patternSrv = new CHaPatternSrv();
            // A false result is reported as a duplicate and nothing is saved.
            if (!patternSrv.ValidatePatternMapping(Mapping))
            {
                CMsgSrv.SysMsg("Pattern already exists.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }
            string newId = string.Empty;
            // The Info360 pattern info is saved first; an empty newId counts as failure, and then
            // the mapping itself is never written.
            patternSrv.UpdateInfo360PatternInfo(Mapping.Info360Pattern, out newId);
            if (!string.IsNullOrEmpty(newId))
            {
                string mappingId = string.Empty;
                // The id returned by the service is stored on Mapping, so the caller receives it
                // through ParsePatternInfo.
                patternSrv.UpdatePatternMapping(Mapping, out mappingId);
                Mapping.Id = mappingId;
                // Marks the save so CloseWindow keeps the edited mapping instead of restoring the
                // copy.
                _makeChange = true;
                CMsgSrv.SysMsg("Successfully update pattern mapping.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                ((Window)parameter).Close();
            }
            else
            {
                CMsgSrv.SysMsg("Failed to add pattern mapping.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        public void CloseWindow(object parameter)
        {
            // When the service is not registered the method returns here, so neither the restore
            // nor the callback runs.
            CHaLiveDataSrv srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (srv == null)
            {
                return;
            }
            // Only when logged in is the owner's DataContext cast to the sensor list view model
            // and its mode and connection info refreshed.
            if (srv.CheckLogin(false) == Utils.Info360LoginStatus.LoggedIn)
            {
                CHaWindowSensorListViewModel parentVM = (CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext;
                parentVM.ConnMode = Utils.LiveDataConnectionMode.Info360;
                parentVM.CurrentConnectionInfo = srv.GetLoginSrv().ConnInfo;
            }
            ((Window)parameter).Owner.Activate();
            // Without a save, edits made through bindings are discarded by putting the copy back
            // before it is reported.
            if (!_makeChange && _originMapping != null)
            {
                Mapping = _originMapping;
            }
            if (ParsePatternInfo != null)
            {
                ParsePatternInfo(((Window)parameter).Owner, this.Mapping, Mode);
            }
        }

        public void Cancel(object parameter)
        {
            _makeChange = false;
            ((Window)parameter).Close();
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// A null mapping keeps the default empty Mapping and leaves _originMapping null.
        /// </summary>
        private void InitControl(CHaPatternMapping mapping, string mode)
        {
            if (mapping != null)
            {
                this.Mapping = mapping;
                DeepCopyMappingInfo(mapping);
            }

            this.Mode = mode;

            UpdateMappingCommand = new RelayCommand(UpdateMapping);
            CloseWindowCommand = new RelayCommand(CloseWindow);
            CancelCommand = new RelayCommand(Cancel);
        }

        private void InitData(IList<CHaInfo360Pattern> info360Patterns)
        {
            ValidateTables();
            LoadInfo360Patterns(info360Patterns);

            LoadGarsaLorPatterns();
        }

        /// <summary>
        /// Each table is created only when its .dbf file is missing from the Module\LiveData folder
        /// under the project database path.
        /// </summary>
        private void ValidateTables()
        {
            CHaPatternSrv srv = new CHaPatternSrv();
            if (!System.IO.File.Exists(CHaPrjSrv.GetPrjDBPath() + "\\Module\\LiveData\\PATNMAPPINGS.dbf"))
            {
                srv.CreatePatternMappingTable();
            }
            if (!System.IO.File.Exists(CHaPrjSrv.GetPrjDBPath() + "\\Module\\LiveData\\INFO360PATNS.dbf"))
            {
                srv.CreateInfo360PatternTable();
            }
        }

        private void LoadInfo360Patterns(IList<CHaInfo360Pattern> info360Patterns)
        {
            // The list is then replaced by the argument; a null or empty argument leaves
            // Info360Patterns as the initial empty collection.
            _allInfo360Patterns.Clear();
            CHaPatternSrv srv = new CHaPatternSrv();
            _allInfo360Patterns = info360Patterns;
            if (_allInfo360Patterns != null && _allInfo360Patterns.Count() > 0)
            {
                // A new collection is assigned rather than filled, so the setter raises the change
                // notice for the view.
                this.Info360Patterns = new ObservableCollection<CHaInfo360Pattern>(_allInfo360Patterns);
            }
        }

        private void LoadGarsaLorPatterns()
        {
            _allGarsaLorPatterns.Clear();
            CHaPatternSrv srv = new CHaPatternSrv();
            // Unlike the Info360 patterns, these are read synchronously here during InitData.
            _allGarsaLorPatterns = srv.GetGarsaLorPatterns();
            if (_allGarsaLorPatterns != null && _allGarsaLorPatterns.Count() > 0)
            {
                this.GarsaLorPatterns = new ObservableCollection<CHaGarsaLorPattern>(_allGarsaLorPatterns);
            }
        }

        /// <summary>
        /// Copies only the listed fields into new objects, so later edits to the original do not
        /// reach the copy. It returns without a copy when the mapping or either of its patterns is
        /// null.
        /// </summary>
        private void DeepCopyMappingInfo(CHaPatternMapping mapping)
        {
            if (mapping == null)
            {
                return;
            }
            if (mapping.Info360Pattern == null)
            {
                return;
            }
            if (mapping.GarsaLorPattern == null)
            {
                return;
            }
            CHaInfo360Pattern info360 = new CHaInfo360Pattern()
            {
                Id = mapping.Info360Pattern.Id,
                Duration = mapping.Info360Pattern.Duration,
                Name = mapping.Info360Pattern.Name,
                Unit = mapping.Info360Pattern.Unit,
                IsNormalized = mapping.Info360Pattern.IsNormalized,
                UseSensorAsPattern = mapping.Info360Pattern.UseSensorAsPattern
            };
            CHaGarsaLorPattern garsalor = new CHaGarsaLorPattern()
            {
                Id = mapping.GarsaLorPattern.Id,
                Description = mapping.GarsaLorPattern.Description
            };
            _originMapping = new CHaPatternMapping()
            {
                Id = mapping.Id,
                Info360Pattern = info360,
                GarsaLorPattern = garsalor
            };
        }
        #endregion
    }
}
