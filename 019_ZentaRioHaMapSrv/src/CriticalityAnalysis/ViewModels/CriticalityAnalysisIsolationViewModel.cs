using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Obvebex.Common;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Models;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Utils;
using ZentaRio.HaMapSrv.Data;
using ZentaRio.HaMapSrv.MapDisplay.Strategies;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json.Serialization;
using DefaultBoolean = DevExpress.Utils.DefaultBoolean;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.ViewModels
{
    /// <summary>
    /// Derives from DevExpress ViewModelBase, so every GetProperty/SetProperty pair below stores
    /// its value in the base class and raises property change notifications for the bindings.
    /// </summary>
    public class CriticalityAnalysisIsolationViewModel : ViewModelBase
    {
        /// <summary>
        /// Job type of the criticality run. Comparing a job's Type with this value separates the
        /// criticality job from other simulation jobs, which decides Running... versus Waiting...
        /// and Load versus Run on the button, and whether LoadResults acts at all.
        /// </summary>
        private const Hx_EMOutputType CriticalityOutputType = Hx_EMOutputType.kRunExtCriticality;
        /// <summary>
        /// System variable id passed to Hx_GetSysLong to get the number of decimal places used in
        /// the F display format of double columns.
        /// </summary>
        private const int UnitDecimalsSysLongId = (int)EMSystemVarType.kSVDecimalPlace;

        /// <summary>
        /// Kept in a field so UnloadedControl can detach the very delegate instance LoadedControl
        /// attached to mdlHaCallBack.RunStatusAction; a newly built lambda would not match on
        /// removal.
        /// </summary>
        private Action RunStatusAction;

        // Track click count for each table
        private Dictionary<string, int> _tableClickCounts = new Dictionary<string, int>();

        /// <summary>
        /// Seeds a zero count for the four table keys that SwitchTable increments; any other tag
        /// never gets a count. Category checkboxes start checked, while the four table flags stay
        /// false, which LoadedControl reads as no table having been loaded yet.
        /// </summary>
        public CriticalityAnalysisIsolationViewModel()
        {
            // Initialize all tables with count 0
            _tableClickCounts["CustomerPoint"] = 0;
            _tableClickCounts["IsolationArea"] = 0;
            _tableClickCounts["SystemValve"] = 0;
            _tableClickCounts["PipeSegment"] = 0;

            // Initialize all category checkboxes to checked by default
            IsInputChecked = true;
            IsSpatialChecked = true;
            IsSimulationChecked = true;
            IsExternalChecked = true;
        }


        #region Observable Properties

        /// <summary>
        /// Rows for the customer point grid, replaced as a whole by LoadCustomerPointData after the
        /// columns are built, so the grid first shows empty columns and then the data.
        /// </summary>
        public DataTable CustomerPointItems
        {
            get => GetProperty(() => CustomerPointItems);
            set => SetProperty(() => CustomerPointItems, value);
        }

        /// <summary>
        /// Its DefaultView rows are the objects SelectedIsolationAreaItems holds, so
        /// LoadIsolationData rebuilds the selection each time this table is replaced.
        /// </summary>
        public DataTable IsolationItems
        {
            get => GetProperty(() => IsolationItems);
            set => SetProperty(() => IsolationItems, value);
        }

        public DataTable ValveItems
        {
            get => GetProperty(() => ValveItems);
            set => SetProperty(() => ValveItems, value);
        }

        public DataTable PipeSegmentItems
        {
            get => GetProperty(() => PipeSegmentItems);
            set => SetProperty(() => PipeSegmentItems, value);
        }

        /// <summary>
        /// Cell template for the unbound LocateOnMap column that each load method puts first;
        /// columns take the reference when they are built, so it has to be set before a table
        /// loads.
        /// </summary>
        public DataTemplate LocateOnMapCellTemplate
        {
            get => GetProperty(() => LocateOnMapCellTemplate);
            set => SetProperty(() => LocateOnMapCellTemplate, value);
        }

        public DataTemplate IsolationAreaCheckTemplate
        {
            get => GetProperty(() => IsolationAreaCheckTemplate);
            set => SetProperty(() => IsolationAreaCheckTemplate, value);
        }

        public DataTemplate IsolationAreaHeaderTemplate
        {
            get => GetProperty(() => IsolationAreaHeaderTemplate);
            set => SetProperty(() => IsolationAreaHeaderTemplate, value);
        }

        /// <summary>
        /// After SwitchTable handles a valid tag, exactly one of these four table flags is true.
        /// GetActiveColumns and GenerateMapTheme read them in fixed orders, and all four being
        /// false means no table has been loaded yet.
        /// </summary>
        public bool IsCustomerPointChecked
        {
            get => GetProperty(() => IsCustomerPointChecked);
            set => SetProperty(() => IsCustomerPointChecked, value);
        }

        public bool IsIsolationChecked
        {
            get => GetProperty(() => IsIsolationChecked);
            set => SetProperty(() => IsIsolationChecked, value);
        }

        public bool IsValveChecked
        {
            get => GetProperty(() => IsValveChecked);
            set => SetProperty(() => IsValveChecked, value);
        }

        public bool IsPipeSegmentChecked
        {
            get => GetProperty(() => IsPipeSegmentChecked);
            set => SetProperty(() => IsPipeSegmentChecked, value);
        }

        /// <summary>
        /// Columns are built in code, not XAML; each load method first assigns an empty collection
        /// and then a full one, so bindings see two replacements per load.
        /// </summary>
        public ObservableCollection<GridColumn> CustomerPointColumns
        {
            get => GetProperty(() => CustomerPointColumns);
            set => SetProperty(() => CustomerPointColumns, value);
        }

        public ObservableCollection<GridColumn> IsolationColumns
        {
            get => GetProperty(() => IsolationColumns);
            set => SetProperty(() => IsolationColumns, value);
        }

        public ObservableCollection<GridColumn> ValveColumns
        {
            get => GetProperty(() => ValveColumns);
            set => SetProperty(() => ValveColumns, value);
        }

        public ObservableCollection<GridColumn> PipeSegmentColumns
        {
            get => GetProperty(() => PipeSegmentColumns);
            set => SetProperty(() => PipeSegmentColumns, value);
        }

        /// <summary>
        /// Selected rows of the isolation grid. RunSimulation and SaveIsolationTableSettings read
        /// column 0 of each row as the isolation area id, and LoadIsolationData restores the
        /// selection from the saved ids.
        /// </summary>
        public ObservableCollection<DataRowView> SelectedIsolationAreaItems
        {
            get => GetProperty(() => SelectedIsolationAreaItems);
            set => SetProperty(() => SelectedIsolationAreaItems, value);
        }
        /// <summary>
        /// Assigned as CellStyle to every schema column when it is built; changing it later does
        /// not reach columns that already exist.
        /// </summary>
        public Style GridCellStyle
        {
            get => GetProperty(() => GridCellStyle);
            set => SetProperty(() => GridCellStyle, value);
        }

        /// <summary>
        /// Set only by UpdateRunButtonText, to one of Run, Load, Running... or Waiting....
        /// </summary>
        public string RunButtonText
        {
            get => GetProperty(() => RunButtonText);
            set => SetProperty(() => RunButtonText, value);
        }

        /// <summary>
        /// Per-table map from field name to visible flag, read from
        /// criticality_column_settings.json when the table loads and written back by
        /// SaveTableColumnVisibility.
        /// </summary>
        public GridColumnVisibilitySettings CustomerPointColumnVisibility
        {
            get => GetProperty(() => CustomerPointColumnVisibility);
            set => SetProperty(() => CustomerPointColumnVisibility, value);
        }

        public GridColumnVisibilitySettings IsolationColumnVisibility
        {
            get => GetProperty(() => IsolationColumnVisibility);
            set => SetProperty(() => IsolationColumnVisibility, value);
        }

        public GridColumnVisibilitySettings ValveColumnVisibility
        {
            get => GetProperty(() => ValveColumnVisibility);
            set => SetProperty(() => ValveColumnVisibility, value);
        }

        public GridColumnVisibilitySettings PipeSegmentColumnVisibility
        {
            get => GetProperty(() => PipeSegmentColumnVisibility);
            set => SetProperty(() => PipeSegmentColumnVisibility, value);
        }

        /// <summary>
        /// Returns a new copy on every read, so callers get a snapshot they cannot use to change
        /// the counts.
        /// </summary>
        public IDictionary<string, int> TableClickCounts
        {
            get => new Dictionary<string, int>(_tableClickCounts);
        }

        /// <summary>
        /// Category checkbox flags. CategoryCheckedChanged reads them to show or hide tagged
        /// columns, and SyncCategoryCheckboxWithColumnVisibility writes them back from the columns'
        /// actual state.
        /// </summary>
        public bool IsInputChecked
        {
            get => GetProperty(() => IsInputChecked);
            set => SetProperty(() => IsInputChecked, value);
        }

        public bool IsSpatialChecked
        {
            get => GetProperty(() => IsSpatialChecked);
            set => SetProperty(() => IsSpatialChecked, value);
        }

        public bool IsSimulationChecked
        {
            get => GetProperty(() => IsSimulationChecked);
            set => SetProperty(() => IsSimulationChecked, value);
        }

        public bool IsExternalChecked
        {
            get => GetProperty(() => IsExternalChecked);
            set => SetProperty(() => IsExternalChecked, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs when the view loads. The window handle, or zero when no window is passed, goes into
        /// the native status requests so replies can be addressed to this window. The status action
        /// runs once right away so the button text is correct before any callback arrives, and is
        /// then attached so later status changes refresh it.
        /// </summary>
        [Command]
        public async void LoadedControl(Window window)
        {
            var hWnd = window != null ? new WindowInteropHelper(window).Handle : IntPtr.Zero;

            RunStatusAction = () => UpdateRunButtonText(RunStatus(hWnd));
            RunStatusAction();
            mdlHaCallBack.RunStatusAction += RunStatusAction;
            // With no table flag set, the four tables load in turn: valve, pipe segment, customer
            // point, then isolation area. Each schema file and column set is created, each click
            // count rises by one, and the isolation table is the one left showing.
            if (!(IsCustomerPointChecked || IsValveChecked || IsPipeSegmentChecked || IsIsolationChecked))
            {
                await SwitchTable(CriticalityElementType.SystemValve.ToString());
                await SwitchTable(CriticalityElementType.PipeSegment.ToString());
                await SwitchTable(CriticalityElementType.CustomerPoint.ToString());
                await SwitchTable(CriticalityElementType.IsolationArea.ToString());
            }

            // Synchronize category checkboxes with loaded column visibility
            SyncAllCategoryCheckboxesWithColumnVisibility();
        }

        /// <summary>
        /// The null check means an unload without a prior load, or a second unload, detaches
        /// nothing; clearing the field lets a later LoadedControl attach again.
        /// </summary>
        [Command]
        public void UnloadedControl()
        {
            if (RunStatusAction == null) return;

            mdlHaCallBack.RunStatusAction -= RunStatusAction;
            RunStatusAction = null;
        }

        /// <summary>
        /// Handles button clicks whose Tag holds a CriticalityElementType name; sources that are
        /// not a SimpleButton, or buttons without a Tag, are ignored. Visibility for every loaded
        /// table is saved first, because the load path re-reads settings from disk and would
        /// otherwise drop changes made in the grid.
        /// </summary>
        [Command]
        public async void SwitchTable(RoutedEventArgs e)
        {
            if (e.Source is not SimpleButton button || button.Tag == null) return;
            var selectedTag = button.Tag.ToString();

            // Save current table column visibility
            SaveTableColumnVisibility();

            await SwitchTable(selectedTag);
        }

        [Command]
        public void ExportData()
        {
        }

        /// <summary>
        /// Picks one theme from the table flags in the order valve, customer point, pipe segment,
        /// isolation area, taking theme values from the saved configuration. Customer points use
        /// the simple renderer with an add action and return early; the other cases pass a theme
        /// entry to CriticalityMapDisplay. With no flag set, the action dictionary stays empty and
        /// is still passed to CriticalityMapDisplay.
        /// </summary>
        [Command]
        public async void GenerateMapTheme()
        {
            var config = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();
            IDictionary<string, object> action = new Dictionary<string, object>();
            if (IsValveChecked)
            {
                action.Add("theme", config.ValveTheme);
            }
            else if (IsCustomerPointChecked)
            {
                action.Add("CustomerPoint", "add");
                var displayContext = new MapDisplayContext(new CriticalityMapDisplaySimpleRenderer(action));
                await displayContext.UpdateMap();
                return;
            }
            else if (IsPipeSegmentChecked)
            {
                action.Add("theme", config.PipeSegmentTheme);
            }
            else if (IsIsolationChecked)
            {
                action.Add("theme", config.IsolationAreaTheme);
            }

            var context = new MapDisplayContext(new CriticalityMapDisplay(action));
            await context.UpdateMap();
        }

        /// <summary>
        /// Asks the Output Service for the current job status by sending native message 5002. The
        /// request JSON carries type -1, the window handle and the address of a pointer-sized slot,
        /// into which the service may write a pointer to an ANSI JSON reply that is parsed into a
        /// CHnSimJob. A zero send result or an empty slot gives null; if the reply fails to parse,
        /// the exception propagates after the finally block has freed both buffers.
        /// </summary>
        public CHnSimJob RunStatus(IntPtr hWnd)
        {
            IntPtr ptr = IntPtr.Zero;
            IntPtr lpStr = IntPtr.Zero;
            try
            {
                // The slot is allocated with CoTaskMem so its address can be passed as a plain
                // number inside the JSON request.
                ptr = Marshal.AllocCoTaskMem(IntPtr.Size);
                // Zeroed first, so if the service never writes the slot, ReadIntPtr yields zero.
                // PtrToStringAnsi then returns null, and the free in the finally block is a no-op.
                Marshal.WriteIntPtr(ptr, IntPtr.Zero);
                // The request string is also allocated with CoTaskMem and freed in the finally
                // block whatever the send returns.
                lpStr = Marshal.StringToCoTaskMemAnsi(
                    JsonSerializer.Serialize(new { type = -1, handle = hWnd.ToInt64(), ptr = ptr.ToInt64() }));
                if (HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)5002, lpStr) != 0)
                {
                    var json = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(ptr));
                    if (json != null)
                        return JsonSerializer.Deserialize<CHnSimJob>(json);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(lpStr);
                // The reply string found in the slot is released with FreeCoTaskMem, so the
                // service has to allocate it with that same allocator. The slot itself is freed
                // last because the reply pointer is read out of it.
                if (IntPtr.Zero != ptr)
                {
                    Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(ptr));
                    Marshal.FreeCoTaskMem(ptr);
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a job to button text. For the criticality job type, running or loading gives
        /// Running..., and terminated, finished or failed gives Load. For any other job type, the
        /// same groups give Waiting... and Run. A null job, a null status or any other status falls
        /// through to Run, so callers pass null to force Run.
        /// </summary>
        public void UpdateRunButtonText(CHnSimJob job)
        {
            if (job?.Status != null)
            {
                switch (job.Status)
                {
                    case SimPkgRunStatus.SimRunning:
                    case SimPkgRunStatus.SimLoading:
                        RunButtonText = CriticalityOutputType == job.Type ? "Running..." : "Waiting...";
                        return;
                    case SimPkgRunStatus.SimTerminated:
                    case SimPkgRunStatus.SimFinished:
                    case SimPkgRunStatus.SimFailed:
                        RunButtonText = CriticalityOutputType == job.Type ? "Load" : "Run";
                        return;
                }
            }

            RunButtonText = "Run";
        }

        /// <summary>
        /// Sends message 5003 to the Output Service with the job type and window handle, then acts
        /// on the returned code. For the criticality job, codes 3 and 4 fill the reference layer
        /// fields and then load the NDJSON results, in that order, while code 0 posts a failure
        /// message. Both of these paths return true, meaning the job was handled. Any other code,
        /// or another job type, returns false.
        /// </summary>
        public async Task<bool> LoadResults(CHnSimJob job, IntPtr hWnd)
        {
            IntPtr paramPtr = IntPtr.Zero;
            try
            {
                // The parameter string is freed in the finally block even when loading the results
                // throws.
                paramPtr = Marshal.StringToCoTaskMemAnsi(
                    JsonSerializer.Serialize(new { type = job.Type, handle = hWnd.ToInt64() }));
                switch (HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)5003, paramPtr))
                {
                    case 3:
                    case 4:
                        if (CriticalityOutputType == job.Type)
                        {
                            CHaSrvCriticalityAnalysis.PopulateReferenceLayerFields();
                            await CHaSrvCriticalityAnalysis.Instance.LoadSimulationResultsNDJSON();
                            return true;
                        }

                        break;
                    case 0:
                        if (CriticalityOutputType == job.Type)
                        {
                            CMsgSrv.SysMsg("Criticality Analysis simulation failed.", CHaMsgInfo.MsgType.ERROR);
                            return true;
                        }

                        break;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(paramPtr);
            }

            return false;
        }

        /// <summary>
        /// Handles one press of the run button, starting from a freshly read job status. A running
        /// or loading job only causes message 3005 with argument 1 to be sent to the simulation
        /// package service, and nothing new is started. A finished, terminated or failed job is
        /// first offered to LoadResults. If that returns false, a new run starts, but only when the
        /// active output is valid and at least one isolation area is selected.
        /// </summary>
        [Command]
        public async Task RunSimulation(Window window)
        {
            var hWnd = window != null
                ? new WindowInteropHelper(window).Handle
                : IntPtr.Zero;

            // Always get fresh job status
            var job = RunStatus(hWnd);

            UpdateRunButtonText(job);

            switch (job?.Status)
            {
                case SimPkgRunStatus.SimRunning:
                case SimPkgRunStatus.SimLoading:
                    // Returns straight after the message, so a press while a job is active never
                    // starts a second run.
                    HxDll.Hx_UtilSendSrvMsg("TelneNor H2O Simulation Package", (IntPtr)3005, (IntPtr)1);
                    return;
                case SimPkgRunStatus.SimTerminated:
                case SimPkgRunStatus.SimFinished:
                case SimPkgRunStatus.SimFailed:
                    // When the results are handled, settings are saved before the isolation table
                    // reloads so the reload restores the same selection and column visibility, and
                    // the button is reset to Run.
                    if (await LoadResults(job, hWnd))
                    {
                        // Save column visibility settings before refreshing
                        SaveIsolationTableSettings();
                        
                        await SwitchTable(CriticalityElementType.IsolationArea.ToString());
                        UpdateRunButtonText(null);
                        return;
                    }

                    break;
            }

            // A negative index, a zero output handle or an output the native check reports as
            // invalid all leave hasOutput false and stop the run with a warning.
            int outputIndex = CHaOutputControl.Instance.GetActiveOutputIndex();
            bool hasOutput = false;
            if (outputIndex >= 0)
            {
                IntPtr h = HxDll.Hx_OutputGetHandle(outputIndex);
                if (h != IntPtr.Zero)
                    hasOutput = HxDll.IsHxfBool(HxDll.Hx_OutputIsValid(h));
            }

            if (!hasOutput)
            {
                CMsgSrv.SysMsg(
                    "The current scenario does not have a valid output source. Please run a standard simulation first.",
                    CHaMsgInfo.MsgType.WARNING);
                return;
            }

            if (SelectedIsolationAreaItems == null || SelectedIsolationAreaItems.Count == 0)
            {
                CMsgSrv.SysMsg(
                    "Please select at least one isolation area before running the simulation.",
                    CHaMsgInfo.MsgType.INFORMATION);
                return;
            }

            // Selected ids are taken from column 0 of each selected row, with blank ids dropped,
            // and saved to the configuration before the run starts.
            var config = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();
            // Update selected isolation areas
            config.SelectedIsolationAreas = SelectedIsolationAreaItems?
                .Select(item => item.Row[0]?.ToString())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .ToList() ?? new List<string>();
            CHaSrvCriticalityAnalysis.Instance.SaveConfigurations(config);

            // If the focus map has the Hydraulic Reference group but no Isolation Area layer
            // inside it, the isolation area theme is applied through CriticalityMapDisplay before
            // the run. With no map or no group, this step does nothing. The layer lookups run
            // inside QueuedTask because ArcGIS Pro map objects are read on its queued thread.
            var map = CHaMapSrv.Instance.GetFocusMap();
            if (map != null)
            {
                // Ensure hydraulic reference layer already exists and is visible
                var hydraulicDisplayGroupLayer =
                    await QueuedTask.Run(() => CHaLayerSrv.GetGroupLayer(map, "Hydraulic Reference"));
                if (hydraulicDisplayGroupLayer != null)
                {
                    var hydraulicDisplayLayer = await QueuedTask.Run(() => hydraulicDisplayGroupLayer
                        .GetLayersAsFlattenedList()
                        .FirstOrDefault(l => string.Equals(l.Name, "Isolation Area",
                            StringComparison.OrdinalIgnoreCase)) as FeatureLayer);
                    if (hydraulicDisplayLayer == null)
                    {
                        // get criticality configuration from config file
                        config = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();
                        var action = new Dictionary<string, object>();
                        action.Add("theme", config.IsolationAreaTheme);
                        var context = new MapDisplayContext(new CriticalityMapDisplay(action));
                        await context.UpdateMap();
                    }
                }
            }

            // Declared outside the try so the finally block can hide and dispose the dialog
            // whatever happens; exceptions are reported as an error message and not rethrown.
            ProgressDialog pDialog = null;
            try
            {
                pDialog = new("Running criticality simulation...", false);
                var progSrc = new ProgressorSource(pDialog);
                var loaded = false;

                // Everything in this lambda runs on the ArcGIS queued thread and reports to the
                // dialog's progressor. An early return after an initialization or request failure
                // leaves loaded false and job unchanged, so the button text is worked out again
                // from the status read at the start.
                await QueuedTask.Run(async () =>
                {                         
                    if (!await CHaSrvCriticalityAnalysis.Instance.InitializeGeospatialAnalysis())
                    {
                        // Handle initialization failure
                        CMsgSrv.SysMsg("Failed to initialize geospatial analysis.", CHaMsgInfo.MsgType.ERROR);
                        return;
                    }

                    progSrc.Progressor.Status = "Creating criticality request JSON...";
                    // The request file CA.JSON is written in the criticality folder, and its path
                    // is handed to the native run as JSON with a single logPath property.
                    var logPath = Path.Combine(CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder(),
                        "CA.JSON");
                    if (!await CHaSrvCriticalityAnalysis.Instance.CreateCriticalityRequestJSON(logPath))
                    {
                        // Handle creation failure
                        CMsgSrv.SysMsg("Failed to create criticality run request JSON.",
                            CHaMsgInfo.MsgType.ERROR);
                        return;
                    }

                    progSrc.Progressor.Status = "Running simulation...";
                    // Hx_RunSimulation returns a status code that is cast to SimPkgRunStatus.
                    // Results are loaded here only when that status is terminal; a running status
                    // leaves the load to a later press, when the button shows Load.
                    job = new CHnSimJob { Type = CriticalityOutputType };
                    job.Status = (SimPkgRunStatus)HxDll.Hx_RunSimulation((int)job.Type, IntPtr.Zero, hWnd,
                        JsonSerializer.Serialize(new { logPath }));
                    if (job.Status is SimPkgRunStatus.SimFinished or SimPkgRunStatus.SimTerminated or SimPkgRunStatus.SimFailed)
                    {
                        progSrc.Progressor.Status = "Loading simulation results...";
                        loaded = await LoadResults(job, hWnd);
                    }
                }, progSrc.Progressor);

                // After a successful load, job is cleared so the button shows Run; otherwise the
                // button reflects the new job's status, for example Running... while the native
                // run is still going.
                if (loaded)
                {
                    job = null;
                    // Save column settings before refreshing
                    SaveIsolationTableSettings();
                    
                    await SwitchTable(CriticalityElementType.IsolationArea.ToString());
                }

                UpdateRunButtonText(job);
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Error running simulation: {e.Message}", CHaMsgInfo.MsgType.ERROR);
            }
            finally
            {
                pDialog?.Hide();
                pDialog?.Dispose();
            }
        }

        /// <summary>
        /// Resets criticality symbology through the simple renderer: system valves and customer
        /// points get overwrite, while pipe segments and isolation areas get remove. The keys are
        /// the enum names, the same strings used as table tags.
        /// </summary>
        [Command]
        public async void ClearMapTheme()
        {
            IDictionary<string, object> action = new Dictionary<string, object>();
            action[CriticalityElementType.SystemValve.ToString()] = "overwrite";
            action[CriticalityElementType.CustomerPoint.ToString()] = "overwrite";
            action[CriticalityElementType.PipeSegment.ToString()] = "remove";
            action[CriticalityElementType.IsolationArea.ToString()] = "remove";
            var context = new MapDisplayContext(new CriticalityMapDisplaySimpleRenderer(action));
            await context.UpdateMap();
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Get the currently active columns and their corresponding GridColumnVisibilitySettings.
        /// Returns null if no column collection is available.
        /// </summary>
        private (ObservableCollection<GridColumn> columns, GridColumnVisibilitySettings visibilitySettings)? GetActiveColumns()
        {
            // Checks the table flags in the order customer point, isolation, valve, pipe segment
            // and returns the first table whose columns exist. SwitchTable leaves only one flag
            // set, so the order only matters if flags are set from elsewhere.
            if (IsCustomerPointChecked && CustomerPointColumns != null)
            {
                return (CustomerPointColumns, CustomerPointColumnVisibility);
            }
            if (IsIsolationChecked && IsolationColumns != null)
            {
                return (IsolationColumns, IsolationColumnVisibility);
            }
            if (IsValveChecked && ValveColumns != null)
            {
                return (ValveColumns, ValveColumnVisibility);
            }
            if (IsPipeSegmentChecked && PipeSegmentColumns != null)
            {
                return (PipeSegmentColumns, PipeSegmentColumnVisibility);
            }
            return null;
        }
        /// <summary>
        /// For the active table, sets Visible on each column whose Tag equals the category,
        /// ignoring case. Columns with a saved visibility entry follow isChecked; columns without
        /// one, and all matching columns when the table has no map, are forced visible. Example:
        /// unchecking spatial hides a spatial column listed in the map but shows a spatial column
        /// missing from it. Only the column objects change; the map is updated later by
        /// SaveTableColumnVisibility.
        /// </summary>
        private void UpdateColumnVisibilityByCategory(string category, bool isChecked)
        {
            if (string.IsNullOrEmpty(category)) return;

            // Ensure category is lowercase for comparison
            category = category.ToLower();

            // Determine current table type based on which table is active
            var activeColumnsAndSettings = GetActiveColumns();
            if (activeColumnsAndSettings is not { } tuple) return;
            var (currentColumns, visibilitySettings) = tuple;

            // Update visibility of all columns with matching tag
            foreach (var column in currentColumns)
            {
                if (column?.Tag == null) continue;
                var columnTag = column.Tag.ToString()?.ToLower();
                if (string.Equals(columnTag, category, StringComparison.OrdinalIgnoreCase))
                {
                    // If column visibility tracking exists and this column is tracked, update it
                    if (visibilitySettings?.ColumnVisibility != null &&
                        column.FieldName != null)
                    {
                        var existingKey = visibilitySettings.ColumnVisibility.Keys
                            .FirstOrDefault(k => string.Equals(k, column.FieldName, StringComparison.OrdinalIgnoreCase));
                        if (existingKey != null)
                        {
                            column.Visible = isChecked;
                        }
                        else
                        {
                            column.Visible = true; // Untracked columns stay visible
                        }
                    }
                    else
                    {
                        // No visibility tracking, set to visible
                        column.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Receives the category name after a checkbox toggles and uses the matching flag as the
        /// new state. An unrecognized name maps to false, which hides any tracked columns tagged
        /// with that name.
        /// </summary>
        [Command]
        public void CategoryCheckedChanged(string category)
        {
            if (string.IsNullOrWhiteSpace(category)) return;

            // Map category name to checkbox property
            bool isChecked = category.ToLower() switch
            {
                "input" => IsInputChecked,
                "spatial" => IsSpatialChecked,
                "simulation" => IsSimulationChecked,
                "external" => IsExternalChecked,
                _ => false
            };

            UpdateColumnVisibilityByCategory(category, isChecked);
        }

        /// <summary>
        /// Drops the isolation, valve and pipe segment rows; column collections, the selection and
        /// the visibility maps are left as they are.
        /// </summary>
        public void ClearTable()
        {
            IsolationItems = null;
            ValveItems = null;
            PipeSegmentItems = null;
        }

        /// <summary>
        /// Saves the current isolation selection (column 0 of each selected row, blanks dropped, no
        /// selection saved as an empty list) and then the visibility maps of all tables. Callers
        /// run this before the isolation table reloads, so LoadIsolationData can restore both from
        /// disk.
        /// </summary>
        public void SaveIsolationTableSettings()
        {
            // Update selected isolation areas before saving
            var config = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();
            config.SelectedIsolationAreas = SelectedIsolationAreaItems?
                .Select(item => item.Row[0]?.ToString())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .ToList() ?? new List<string>();
            CHaSrvCriticalityAnalysis.Instance.SaveConfigurations(config);
            
            // Save column visibility settings
            SaveTableColumnVisibility();
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here, so a tag must match a CriticalityElementType name
        /// exactly, though a numeric string also parses. Flags are set before the load starts, so
        /// GetActiveColumns already points at the new table while it loads, and the checkboxes are
        /// synced afterwards from the new columns.
        /// </summary>
        public async Task SwitchTable(string tag)
        {
            if (!Enum.TryParse<CriticalityElementType>(tag, out var tableType)) return;

            // Increment click count for the current table
            if (_tableClickCounts.ContainsKey(tag))
            {
                _tableClickCounts[tag]++;
            }

            switch (tableType)
            {
                case CriticalityElementType.CustomerPoint:
                    IsCustomerPointChecked = true;
                    IsIsolationChecked = false;
                    IsValveChecked = false;
                    IsPipeSegmentChecked = false;
                    await LoadCustomerPointData();
                    break;

                case CriticalityElementType.IsolationArea:
                    IsCustomerPointChecked = false;
                    IsIsolationChecked = true;
                    IsValveChecked = false;
                    IsPipeSegmentChecked = false;
                    await LoadIsolationData();
                    break;

                case CriticalityElementType.SystemValve:
                    IsCustomerPointChecked = false;
                    IsIsolationChecked = false;
                    IsValveChecked = true;
                    IsPipeSegmentChecked = false;
                    await LoadSystemValveData();
                    break;

                case CriticalityElementType.PipeSegment:
                    IsCustomerPointChecked = false;
                    IsIsolationChecked = false;
                    IsValveChecked = false;
                    IsPipeSegmentChecked = true;
                    await LoadPipeSegmentData();
                    break;
            }

            // Synchronize category checkboxes with the new table's column visibility
            SyncAllCategoryCheckboxesWithColumnVisibility();
        }

        /// <summary>
        /// Makes sure the schema file exists, writing the default schema in camelCase only when it
        /// is missing, so an existing file is never overwritten. Columns come from the schema's
        /// fields array: a fixed Locate column first, then one column per field. If the file does
        /// not parse to a JSON object, the grid keeps an empty column set and its previous rows.
        /// </summary>
        private async Task LoadCustomerPointData()
        {
            var schemaPath = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() + @"\customerpoint_settings.json";
            if (!File.Exists(schemaPath))
            {
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                var jsonContent = JsonConvert.SerializeObject(CriticalityAnalysisConsts.CustomerPointSchema, settings);
                File.WriteAllText(schemaPath, jsonContent);
            }

            // Saved visibility is read before any column is built because it sets each column's
            // initial Visible value.
            CustomerPointColumnVisibility = LoadColumnVisibilitySettings("CustomerPoint");

            // Initialize empty collection immediately so grid shows columns area while data is loading
            CustomerPointColumns = [];

            if (JsonConvert.DeserializeObject(File.ReadAllText(schemaPath)) is not JObject schemaObject) return;

            // First, build columns without data to show skeleton
            var columnList = new List<GridColumn>();
            // The unbound Locate column is tagged input, so the Input checkbox treats it like any
            // other input column.
            var locateOnMapColumn = new GridColumn
            {
                FieldName = "LocateOnMap",
                Header = "Locate",
                Visible = true,
                AllowEditing = DefaultBoolean.False,
                UnboundType = UnboundColumnType.Object,
                Width = 60,
                Tag = "input",
                HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                CellTemplate = LocateOnMapCellTemplate,
                Fixed = FixedStyle.Left
            };
            columnList.Add(locateOnMapColumn);
            // Read once per load; a value of 2 gives the format F2, which shows 3.14159 as 3.14.
            var decimalDigits = CHaBase.SysCallSrv.Hx_GetSysLong(UnitDecimalsSysLongId);
            var fieldsArray = schemaObject?["fields"] as JArray;
            // A missing or non-array fields entry makes the count null, the comparison is then
            // false, and no schema columns are added.
            for (var i = 0; i < fieldsArray?.Count; i++)
            {
                var fieldDef = fieldsArray[i] as JObject;

                var fieldName = fieldDef?["name"]?.ToString();

                // Determine visibility: check user settings first, then schema
                bool isVisible = true;
                // Visibility comes first from a saved map entry (name matched ignoring case), then
                // from the schema's visible flag, then defaults to true. Example: a saved entry
                // flow=false with schema visible=true hides flow. An empty saved map behaves like
                // no map, so the schema decides.
                if (CustomerPointColumnVisibility?.ColumnVisibility != null && fieldName != null)
                {
                    // Column visibility settings exist, check if this column has saved visibility
                    var existingKey = CustomerPointColumnVisibility.ColumnVisibility.Keys
                        .FirstOrDefault(k => string.Equals(k, fieldName, StringComparison.OrdinalIgnoreCase));
                    if (existingKey != null)
                    {
                        // Use user setting
                        isVisible = CustomerPointColumnVisibility.ColumnVisibility[existingKey];
                    }
                    else if (fieldDef?["visible"] != null)
                    {
                        // Column has no saved visibility, use schema
                        isVisible = fieldDef["visible"].Value<bool>();
                    }
                    // else: Column doesn't exist in user settings and has no visibility in schema, default to visible
                }
                else if (fieldDef?["visible"] != null)
                {
                    // No user settings file, use schema visibility
                    isVisible = fieldDef["visible"].Value<bool>();
                }

                // Type names are lowercased before matching; integer and long both map to int, and
                // unknown or missing types become string. Only double columns get a numeric
                // display format.
                var dataType = fieldDef?["type"]?.ToString()?.ToLower() switch
                {
                    "string" => typeof(string),
                    "integer" or "long" => typeof(int),
                    "double" => typeof(double),
                    "short" => typeof(short),
                    _ => typeof(string)
                };

                // Tag holds the lowercased schema category, which links the column to a category
                // checkbox, and the first schema field is pinned left next to the Locate column.
                // SortMode Custom makes the grid sort this column through its custom sort event.
                var column = new GridColumn
                {
                    FieldName = fieldName,
                    Header = fieldDef?["header"]?.ToString(),
                    Visible = isVisible,
                    AllowEditing = DefaultBoolean.False,
                    UnboundDataType = dataType,
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    Tag = fieldDef?["category"]?.ToString()?.ToLower(),
                    SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom,
                    CellStyle = GridCellStyle,
                    Fixed = i == 0 ? FixedStyle.Left :FixedStyle.None,
                };

                if (dataType == typeof(double))
                {
                    column.EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings()
                    {
                        DisplayFormat = $"F{decimalDigits}",
                        MaskUseAsDisplayFormat = true
                    };
                }

                columnList.Add(column);
            }

            // Update UI with skeleton columns
            CustomerPointColumns = new ObservableCollection<GridColumn>(columnList);

            // Now load data asynchronously
            var dataTable = await CHaSrvCriticalityAnalysis.Instance.LoadData(schemaPath, "CustomerPoint");

            // Update data table after loading
            CustomerPointItems = dataTable;

            // Apply visibility to columns after data loading
            ApplyColumnVisibility(CustomerPointColumns, CustomerPointColumnVisibility);
        }

        /// <summary>
        /// Builds the isolation grid from isolationarea_settings.json with the same steps as the
        /// customer point grid, then restores the row selection from the saved configuration. The
        /// selection is rebuilt only after the rows load, because it holds DataRowView objects from
        /// the new table.
        /// </summary>
        private async Task LoadIsolationData()
        {
            var schemaPath = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() + @"\isolationarea_settings.json";
            if (!File.Exists(schemaPath))
            {
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                var jsonContent = JsonConvert.SerializeObject(CriticalityAnalysisConsts.IsolationAreaSchema, settings);
                File.WriteAllText(schemaPath, jsonContent);
            }

            IsolationColumnVisibility = LoadColumnVisibilitySettings("IsolationArea");

            // Initialize empty collection immediately so grid shows columns area while data is loading
            IsolationColumns = [];

            if (JsonConvert.DeserializeObject(File.ReadAllText(schemaPath)) is not JObject schemaObject) return;

            // First, build columns without data to show skeleton
            var columnList = new List<GridColumn>();
            var locateOnMapColumn = new GridColumn
            {
                FieldName = "LocateOnMap",
                Header = "Locate",
                Visible = true,
                AllowEditing = DefaultBoolean.False,
                UnboundType = UnboundColumnType.Object,
                Width = 60,
                Tag = "input",
                HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                CellTemplate = LocateOnMapCellTemplate,
                Fixed = FixedStyle.Left
            };
            columnList.Add(locateOnMapColumn);
            var decimalDigits = CHaBase.SysCallSrv.Hx_GetSysLong(UnitDecimalsSysLongId);
            var fieldsArray = schemaObject?["fields"] as JArray;
            for (var i = 0; i < fieldsArray?.Count; i++)
            {
                var fieldDef = fieldsArray[i] as JObject;

                var fieldName = fieldDef?["name"]?.ToString();

                // Determine visibility: check user settings first, then schema
                bool isVisible = true;
                if (IsolationColumnVisibility?.ColumnVisibility != null && fieldName != null)
                {
                    // Column visibility settings exist, check if this column has saved visibility
                    var existingKey = IsolationColumnVisibility.ColumnVisibility.Keys
                        .FirstOrDefault(k => string.Equals(k, fieldName, StringComparison.OrdinalIgnoreCase));
                    if (existingKey != null)
                    {
                        // Use user setting
                        isVisible = IsolationColumnVisibility.ColumnVisibility[existingKey];
                    }
                    else if (fieldDef?["visible"] != null)
                    {
                        // Column has no saved visibility, use schema
                        isVisible = fieldDef["visible"].Value<bool>();
                    }
                    // else: Column doesn't exist in user settings and has no visibility in schema, default to visible
                }
                else if (fieldDef?["visible"] != null)
                {
                    // No user settings file, use schema visibility
                    isVisible = fieldDef["visible"].Value<bool>();
                }

                var dataType = fieldDef?["type"]?.ToString()?.ToLower() switch
                {
                    "string" => typeof(string),
                    "integer" or "long" => typeof(int),
                    "double" => typeof(double),
                    "short" => typeof(short),
                    _ => typeof(string)
                };

                var column = new GridColumn
                {
                    FieldName = fieldName,
                    Header = fieldDef?["header"]?.ToString(),
                    Visible = isVisible,
                    AllowEditing = DefaultBoolean.False,
                    UnboundDataType = dataType,
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    Tag = fieldDef?["category"]?.ToString()?.ToLower(),
                    SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom,
                    CellStyle = GridCellStyle,
                    Fixed = i == 0 ? FixedStyle.Left : FixedStyle.None,
                };

                if (dataType == typeof(double))
                {
                    column.EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings()
                    {
                        DisplayFormat = $"F{decimalDigits}",
                        MaskUseAsDisplayFormat = true
                    };
                }

                columnList.Add(column);
            }

            // Update UI with skeleton columns
            IsolationColumns = new ObservableCollection<GridColumn>(columnList);

            // Now load data asynchronously
            var dataTable = await CHaSrvCriticalityAnalysis.Instance.LoadData(schemaPath, "IsolationArea");

            // Update data table after loading
            IsolationItems = dataTable;

            // Apply visibility to columns after data loading
            ApplyColumnVisibility(IsolationColumns, IsolationColumnVisibility);

            // Initialize SelectedIsolationAreaItems based on saved selected isolation areas
            // Read selected IDs directly from settings file (which was just saved), not from currently open dialog
            var savedConfig = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();

            // With no saved ids the selection becomes an empty collection rather than null.
            if (savedConfig?.SelectedIsolationAreas == null || savedConfig.SelectedIsolationAreas.Count == 0)
            {
                SelectedIsolationAreaItems = new ObservableCollection<DataRowView>();
            }
            else
            {
                // Saved ids are trimmed and compared, ignoring case, with the string form of each
                // row's first column. Example: a saved id of ' IA-7 ' selects a row whose first
                // column is 'ia-7'. Ids with no matching row are left out of the selection, and
                // the configuration keeps them until the next save.
                var selectedIds = new HashSet<string>(
                    savedConfig.SelectedIsolationAreas
                        .Where(id => !string.IsNullOrWhiteSpace(id))
                        .Select(id => id.Trim()),
                    StringComparer.OrdinalIgnoreCase);
                var newSelectedItems = new ObservableCollection<DataRowView>();
                var dataView = IsolationItems?.DefaultView;
                if (dataView != null)
                {
                    foreach (var item in dataView)
                    {
                        if (item is not DataRowView drv) continue;
                        var idValue = drv.Row?[0]?.ToString();
                        if (string.IsNullOrWhiteSpace(idValue) || !selectedIds.Contains(idValue)) continue;
                        newSelectedItems.Add(drv);
                    }
                }

                SelectedIsolationAreaItems = newSelectedItems;
            }
        }

        /// <summary>
        /// Builds the valve grid from systemvalve_settings.json with the same precedence and type
        /// rules. Visibility is applied both before and after the rows load, so the saved state
        /// shows while loading and again once the rows arrive.
        /// </summary>
        private async Task LoadSystemValveData()
        {
            var schemaPath = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() + @"\systemvalve_settings.json";
            if (!File.Exists(schemaPath))
            {
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                var jsonContent = JsonConvert.SerializeObject(CriticalityAnalysisConsts.SystemValveSchema, settings);
                File.WriteAllText(schemaPath, jsonContent);
            }

            ValveColumnVisibility = LoadColumnVisibilitySettings("SystemValve");

            // Initialize empty collection immediately so grid shows columns area while data is loading
            ValveColumns = [];

            if (JsonConvert.DeserializeObject(File.ReadAllText(schemaPath)) is not JObject schemaObject) return;

            // First, build columns without data to show skeleton
            var columnList = new List<GridColumn>();
            var locateOnMapColumn = new GridColumn
            {
                FieldName = "LocateOnMap",
                Header = "Locate",
                Visible = true,
                AllowEditing = DefaultBoolean.False,
                UnboundType = UnboundColumnType.Object,
                Width = 60,
                Tag = "input",
                HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                CellTemplate = LocateOnMapCellTemplate,
                Fixed = FixedStyle.Left
            };
            columnList.Add(locateOnMapColumn);
            var decimalDigits = CHaBase.SysCallSrv.Hx_GetSysLong(UnitDecimalsSysLongId);
            var fieldsArray = schemaObject?["fields"] as JArray;
            for (var i = 0; i < fieldsArray?.Count; i++)
            {
                var fieldDef = fieldsArray[i] as JObject;

                var fieldName = fieldDef?["name"]?.ToString();

                // Determine visibility: check user settings first, then schema
                bool isVisible = true;
                if (ValveColumnVisibility?.ColumnVisibility != null && fieldName != null)
                {
                    // Column visibility settings exist, check if this column has saved visibility
                    var existingKey = ValveColumnVisibility.ColumnVisibility.Keys
                        .FirstOrDefault(k => string.Equals(k, fieldName, StringComparison.OrdinalIgnoreCase));
                    if (existingKey != null)
                    {
                        // Use user setting
                        isVisible = ValveColumnVisibility.ColumnVisibility[existingKey];
                    }
                    else if (fieldDef?["visible"] != null)
                    {
                        // Column has no saved visibility, use schema
                        isVisible = fieldDef["visible"].Value<bool>();
                    }
                    // else: Column doesn't exist in user settings and has no visibility in schema, default to visible
                }
                else if (fieldDef?["visible"] != null)
                {
                    // No user settings file, use schema visibility
                    isVisible = fieldDef["visible"].Value<bool>();
                }

                var dataType = fieldDef?["type"]?.ToString()?.ToLower() switch
                {
                    "string" => typeof(string),
                    "integer" or "long" => typeof(int),
                    "double" => typeof(double),
                    "short" => typeof(short),
                    _ => typeof(string)
                };

                var column = new GridColumn
                {
                    FieldName = fieldName,
                    Header = fieldDef?["header"]?.ToString(),
                    Visible = isVisible,
                    AllowEditing = DefaultBoolean.False,
                    UnboundDataType = dataType,
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    Tag = fieldDef?["category"]?.ToString()?.ToLower(),
                    CellStyle = GridCellStyle,
                    Fixed = i == 0 ? FixedStyle.Left : FixedStyle.None,
                };

                if (dataType == typeof(double))
                {
                    column.EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings()
                    {
                        DisplayFormat = $"F{decimalDigits}",
                        MaskUseAsDisplayFormat = true
                    };
                }

                columnList.Add(column);
            }

            // Update UI with skeleton columns
            ValveColumns = new ObservableCollection<GridColumn>(columnList);

            // Apply visibility immediately after building columns, before loading data
            ApplyColumnVisibility(ValveColumns, ValveColumnVisibility);

            // Now load data asynchronously
            var dataTable = await CHaSrvCriticalityAnalysis.Instance.LoadData(schemaPath, "SystemValve");

            // Update data table after loading
            ValveItems = dataTable;

            // Apply visibility again to ensure it's correctly set after data loading
            ApplyColumnVisibility(ValveColumns, ValveColumnVisibility);
        }

        /// <summary>
        /// Builds the pipe segment grid from pipesegment_settings.json with the same precedence and
        /// type rules, applying saved visibility once the rows have loaded.
        /// </summary>
        private async Task LoadPipeSegmentData()
        {
            var schemaPath = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() + @"\pipesegment_settings.json";
            if (!File.Exists(schemaPath))
            {
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                var jsonContent = JsonConvert.SerializeObject(CriticalityAnalysisConsts.PipeSegmentSchema, settings);
                File.WriteAllText(schemaPath, jsonContent);
            }

            PipeSegmentColumnVisibility = LoadColumnVisibilitySettings("PipeSegment");

            // Initialize empty collection immediately so grid shows columns area while data is loading
            PipeSegmentColumns = [];

            if (JsonConvert.DeserializeObject(File.ReadAllText(schemaPath)) is not JObject schemaObject) return;

            var decimalDigits = CHaBase.SysCallSrv.Hx_GetSysLong(UnitDecimalsSysLongId);

            // First, build columns without data to show skeleton
            var columnList = new List<GridColumn>();
            var locateOnMapColumn = new GridColumn
            {
                FieldName = "LocateOnMap",
                Header = "Locate",
                Visible = true,
                AllowEditing = DefaultBoolean.False,
                UnboundType = UnboundColumnType.Object,
                Width = 60,
                Tag = "input",
                HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                CellTemplate = LocateOnMapCellTemplate,
                Fixed = FixedStyle.Left
            };
            columnList.Add(locateOnMapColumn);

            var fieldsArray = schemaObject?["fields"] as JArray;
            for (var i = 0; i < fieldsArray?.Count; i++)
            {
                var fieldDef = fieldsArray[i] as JObject;

                var fieldName = fieldDef?["name"]?.ToString();

                // Determine visibility: check user settings first, then schema
                bool isVisible = true;
                if (PipeSegmentColumnVisibility?.ColumnVisibility != null && fieldName != null)
                {
                    // Column visibility settings exist, check if this column has saved visibility
                    var existingKey = PipeSegmentColumnVisibility.ColumnVisibility.Keys
                        .FirstOrDefault(k => string.Equals(k, fieldName, StringComparison.OrdinalIgnoreCase));
                    if (existingKey != null)
                    {
                        // Use user setting
                        isVisible = PipeSegmentColumnVisibility.ColumnVisibility[existingKey];
                    }
                    else if (fieldDef?["visible"] != null)
                    {
                        // Column has no saved visibility, use schema
                        isVisible = fieldDef["visible"].Value<bool>();
                    }
                    // else: Column doesn't exist in user settings and has no visibility in schema, default to visible
                }
                else if (fieldDef?["visible"] != null)
                {
                    // No user settings file, use schema visibility
                    isVisible = fieldDef["visible"].Value<bool>();
                }

                var dataType = fieldDef?["type"]?.ToString()?.ToLower() switch
                {
                    "string" => typeof(string),
                    "integer" or "long" => typeof(int),
                    "double" => typeof(double),
                    "short" => typeof(short),
                    _ => typeof(string)
                };

                var column = new GridColumn
                {
                    FieldName = fieldName,
                    Header = fieldDef?["header"]?.ToString(),
                    Visible = isVisible,
                    AllowEditing = DefaultBoolean.False,
                    UnboundDataType = dataType,
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    Tag = fieldDef?["category"]?.ToString()?.ToLower(),
                    CellStyle = GridCellStyle,
                    Fixed = i == 0 ? FixedStyle.Left : FixedStyle.None,
                };

                if (dataType == typeof(double))
                {
                    column.EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings()
                    {
                        DisplayFormat = $"F{decimalDigits}",
                        MaskUseAsDisplayFormat = true
                    };
                }

                columnList.Add(column);
            }

            // Update UI with skeleton columns
            PipeSegmentColumns = new ObservableCollection<GridColumn>(columnList);

            // Now load data asynchronously
            var dataTable = await CHaSrvCriticalityAnalysis.Instance.LoadData(schemaPath, "PipeSegments");

            // Update data table after loading
            PipeSegmentItems = dataTable;

            // Apply visibility to columns after data loading
            ApplyColumnVisibility(PipeSegmentColumns, PipeSegmentColumnVisibility);
        }

        #region Column Visibility Management

        /// <summary>
        /// Copies each built table's current column Visible states into its map and writes them to
        /// criticality_column_settings.json. Tables not yet loaded have null columns or settings
        /// and are skipped. Each table written reloads and rewrites the whole file, so one call can
        /// write it up to four times.
        /// </summary>
        public void SaveTableColumnVisibility()
        {
            // Save current visibility settings for all active tables
            if (CustomerPointColumns != null && CustomerPointColumnVisibility != null)
            {
                UpdateColumnVisibilityFromColumns(CustomerPointColumns, CustomerPointColumnVisibility);
                SaveColumnVisibilitySettings("CustomerPoint", CustomerPointColumnVisibility);
            }

            if (IsolationColumns != null && IsolationColumnVisibility != null)
            {
                UpdateColumnVisibilityFromColumns(IsolationColumns, IsolationColumnVisibility);
                SaveColumnVisibilitySettings("IsolationArea", IsolationColumnVisibility);
            }

            if (ValveColumns != null && ValveColumnVisibility != null)
            {
                UpdateColumnVisibilityFromColumns(ValveColumns, ValveColumnVisibility);
                SaveColumnVisibilitySettings("SystemValve", ValveColumnVisibility);
            }

            if (PipeSegmentColumns != null && PipeSegmentColumnVisibility != null)
            {
                UpdateColumnVisibilityFromColumns(PipeSegmentColumns, PipeSegmentColumnVisibility);
                SaveColumnVisibilitySettings("PipeSegment", PipeSegmentColumnVisibility);
            }
        }

        /// <summary>
        /// Records every named column, Locate included, under its current FieldName spelling; a key
        /// that differs only in case is removed first so the map holds one entry per column. Keys
        /// for columns no longer in the grid are kept. A newly created map uses a case-insensitive
        /// comparer, but an existing map keeps its own comparer, which is why the key search
        /// ignores case by hand.
        /// </summary>
        private void UpdateColumnVisibilityFromColumns(ObservableCollection<GridColumn> columns,
            GridColumnVisibilitySettings visibilitySettings)
        {
            if (columns == null || visibilitySettings == null) return;

            // Only process columns that actually exist in the UI, don't add schema columns not in UI
            if (visibilitySettings.ColumnVisibility == null)
            {
                visibilitySettings.ColumnVisibility = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            }

            foreach (var column in columns)
            {
                if (column?.FieldName == null) continue;

                // Find matching key in dictionary (case-insensitive)
                var existingKey = visibilitySettings.ColumnVisibility.Keys
                    .FirstOrDefault(k => string.Equals(k, column.FieldName, StringComparison.OrdinalIgnoreCase));
                if (existingKey != null && existingKey != column.FieldName)
                {
                    // Remove old key if case differs
                    visibilitySettings.ColumnVisibility.Remove(existingKey);
                }

                // Update dictionary with current key
                visibilitySettings.ColumnVisibility[column.FieldName] = column.Visible;
            }
        }

        /// <summary>
        /// Reloads the file's root so other tables' entries survive, then replaces this table's
        /// fields array as a whole with one name/visible object per map entry. The file holds a
        /// types array of objects with name and fields, the name normalized by
        /// GetOrCreateVisibilityType; for example, CustomerPoint is stored as customer_point.
        /// </summary>
        private void SaveColumnVisibilitySettings(string gridType, GridColumnVisibilitySettings visibilitySettings)
        {
            if (visibilitySettings == null || visibilitySettings.ColumnVisibility == null) return;

            try
            {
                var root = LoadColumnVisibilityRoot();
                var typeObj = GetOrCreateVisibilityType(root, gridType);
                var fieldsArray = new JArray();
                typeObj["fields"] = fieldsArray;
                foreach (var kvp in visibilitySettings.ColumnVisibility)
                {
                    var fieldObj = new JObject
                    {
                        ["name"] = kvp.Key,
                        ["visible"] = kvp.Value
                    };
                    fieldsArray.Add(fieldObj);
                }

                // Must name the same file LoadColumnVisibilityRoot reads, or saved visibility
                // would never be loaded back.
                var filePath =
                    CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() +
                    @"\criticality_column_settings.json";
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                File.WriteAllText(filePath, JsonConvert.SerializeObject(root, settings));
            }
            catch (Exception)
            {
                // Silently fail to avoid affecting main functionality
            }
        }

        /// <summary>
        /// Always returns an object with a types array. A missing file, content that is not a JSON
        /// object, or any read or parse error gives a fresh empty root, and a types value that is
        /// not an array is replaced. Nothing is written to disk here.
        /// </summary>
        private JObject LoadColumnVisibilityRoot()
        {
            try
            {
                var filePath =
                    CHaSrvCriticalityAnalysis.Instance.GetCriticalityFolder() +
                    @"\criticality_column_settings.json";
                if (!File.Exists(filePath))
                {
                    return new JObject
                    {
                        ["types"] = new JArray()
                    };
                }

                var json = File.ReadAllText(filePath);
                if (JsonConvert.DeserializeObject(json) is not JObject root)
                {
                    return new JObject
                    {
                        ["types"] = new JArray()
                    };
                }

                if (root["types"] is not JArray) root["types"] = new JArray();

                return root;
            }
            catch
            {
                return new JObject
                {
                    ["types"] = new JArray()
                };
            }
        }

        /// <summary>
        /// Maps table names to snake_case type names, so CustomerPoint and customer_point both
        /// become customer_point; other names are lowercased, and null becomes an empty name. The
        /// entry is found by name ignoring case or appended to the in-memory root, and a fields
        /// value that is not an array is reset, so callers can cast fields to JArray. The root
        /// reaches disk only when SaveColumnVisibilitySettings writes it.
        /// </summary>
        private JObject GetOrCreateVisibilityType(JObject root, string gridType)
        {
            var typesArray = root["types"] as JArray ?? [];
            root["types"] = typesArray;

            var typeName = (gridType?.ToLower()) switch
            {
                "customerpoint" or "customer_point" => "customer_point",
                "isolationarea" or "isolation_area" => "isolation_area",
                "systemvalve" or "system_valve" => "system_valve",
                "pipesegment" or "pipe_segment" => "pipe_segment",
                _ => gridType?.ToLower() ?? string.Empty
            };

            var typeObj = typesArray.OfType<JObject>()
                .FirstOrDefault(o => string.Equals(o["name"]?.ToString(), typeName, StringComparison.OrdinalIgnoreCase));
            if (typeObj == null)
            {
                typeObj = new JObject
                {
                    ["name"] = typeName,
                    ["fields"] = new JArray()
                };
                typesArray.Add(typeObj);
            }
            else if (typeObj["fields"] is not JArray)
            {
                typeObj["fields"] = new JArray();
            }

            root["types"] = typesArray;
            return typeObj;
        }

        /// <summary>
        /// Builds a map from the table's saved fields. Entries without a name are skipped, a
        /// missing or null visible flag counts as true, and a repeated name keeps its last value.
        /// Any error returns empty settings, so callers never get null.
        /// </summary>
        private GridColumnVisibilitySettings LoadColumnVisibilitySettings(string gridType)
        {
            try
            {
                var root = LoadColumnVisibilityRoot();
                var typeObj = GetOrCreateVisibilityType(root, gridType);
                var fieldsArray = typeObj["fields"] as JArray;
                var visibilitySettings = new GridColumnVisibilitySettings();

                if (fieldsArray != null && fieldsArray.Count > 0)
                {
                    foreach (var item in fieldsArray)
                    {
                        if (item is not JObject fieldObj) continue;
                        var name = fieldObj["name"]?.ToString();
                        if (string.IsNullOrWhiteSpace(name)) continue;
                        var visible = fieldObj["visible"]?.ToObject<bool?>() ?? true;
                        visibilitySettings.ColumnVisibility[name] = visible;
                    }
                }

                return visibilitySettings;
            }
            catch
            {
                return new GridColumnVisibilitySettings();
            }
        }

        /// <summary>
        /// Sets Visible only on columns that have a saved entry, matched ignoring case; other
        /// columns keep the visibility they were built with.
        /// </summary>
        private void ApplyColumnVisibility(ObservableCollection<GridColumn> columns,
            GridColumnVisibilitySettings visibilitySettings)
        {
            if (columns == null || visibilitySettings == null || visibilitySettings.ColumnVisibility == null) return;

            foreach (var column in columns)
            {
                if (column?.FieldName == null) continue;
                var existingKey = visibilitySettings.ColumnVisibility.Keys
                    .FirstOrDefault(k => string.Equals(k, column.FieldName, StringComparison.OrdinalIgnoreCase));
                if (existingKey != null)
                {
                    column.Visible = visibilitySettings.ColumnVisibility[existingKey];
                }
            }
        }

        /// <summary>
        /// Synchronize a single category checkbox with the current column visibility state.
        /// </summary>
        public void SyncCategoryCheckboxWithColumnVisibility(string category)
        {
            // A checkbox becomes checked when any column tagged with its category is visible, and
            // unchecked when all such columns are hidden. A category with no columns in the active
            // table leaves its checkbox alone, and with no active table nothing changes. Example:
            // spatial columns A hidden and B visible leave Spatial checked. Unknown categories set
            // no flag.
            if (string.IsNullOrWhiteSpace(category)) return;

            // Normalize category to lowercase
            category = category.Trim().ToLower();

            // Get currently active columns
            var activeColumnsAndSettings = GetActiveColumns();
            if (activeColumnsAndSettings is not { } tuple) return;
            var (columns, _) = tuple;
            if (columns == null) return;

            // Find all columns belonging to this category
            var categoryColumns = columns
                .Where(c => c?.Tag != null && 
                           string.Equals(c.Tag.ToString()?.Trim().ToLower(), category, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // If no columns found in this category, don't change checkbox state
            if (categoryColumns.Count == 0) return;

            // Check if any column in this category is visible
            bool shouldBeChecked = categoryColumns.Any(c => c.Visible);

            switch (category)
            {
                case "input":
                    IsInputChecked = shouldBeChecked;
                    break;
                case "spatial":
                    IsSpatialChecked = shouldBeChecked;
                    break;
                case "simulation":
                    IsSimulationChecked = shouldBeChecked;
                    break;
                case "external":
                    IsExternalChecked = shouldBeChecked;
                    break;
            }
        }

        /// <summary>
        /// Synchronize all category checkboxes with the current column visibility state.
        /// Useful after loading a table or switching tables.
        /// </summary>
        private void SyncAllCategoryCheckboxesWithColumnVisibility()
        {
            // Each call looks only at the active table, so the four checkboxes end up reflecting
            // the table now shown, not the one shown before.
            SyncCategoryCheckboxWithColumnVisibility("input");
            SyncCategoryCheckboxWithColumnVisibility("spatial");
            SyncCategoryCheckboxWithColumnVisibility("simulation");
            SyncCategoryCheckboxWithColumnVisibility("external");
        }

        #endregion

        #endregion
    }
}
