/*
 * Window for choosing and running up to five geospatial processing steps of the criticality
 * analysis, all through the shared CHaSrvCriticalityAnalysis instance. On load it initializes the
 * analysis and restores each checkbox state and last-run timestamp from the stored configuration;
 * on closing it writes them back and then sends a usage event. Apply first checks network
 * statistics and, only if they pass, runs the checked steps in a fixed order on a QueuedTask
 * worker, recording timestamps and whole-second durations. Those durations accumulate in per-step
 * lists for as long as the window exists and are averaged into the event sent at closing.
 */
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.CriticalityAnalysis.ViewModels;
using ZentaRio.HaMapSrv.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Diagnostics;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Views
{
    /// <summary>
    ///     Interaction logic for GeospatialProcessView.xaml
    /// </summary>
    public partial class GeospatialProcessView : Window
    {
        /// <summary>
        /// Last completion time of each step, shown in brackets on its checkbox label. Loaded from
        /// configuration when the window opens, replaced when the step finishes in
        /// RunGeospatialAnalysis, and written back in Window_Closing. A null or empty value adds no
        /// bracket at load time.
        /// </summary>
        private string _systemValveGeospatialReviewTaskTimestamp;
        private string _systemValvePipeSplitTaskTimestamp;
        private string _customerPointGeospatialReviewTaskTimestamp;
        private string _extendedNetworkCreationTaskTimestamp;
        private string _isolationAreaTracingTaskTimestamp;
        /// <summary>
        /// Whole-second durations of every run of each step while this window is open. They are
        /// never saved to configuration; LogGeospatialAnalysisEventADP averages them when the
        /// window closes, and an empty list leaves that step out of the event.
        /// </summary>
        private List<int> _systemValveGeospatialReviewExecutionTime = new List<int>();
        private List<int> _systemValvePipeSplitExecutionTime = new List<int>();
        private List<int> _customerPointGeospatialReviewExecutionTime = new List<int>();
        private List<int> _extendedNetworkCreationExecutionTime = new List<int>();
        private List<int> _isolationAreaTracingExecutionTime = new List<int>();

        /// <summary>
        /// Seeds the message log with a heading; every later method appends lines with +=, so this
        /// heading stays on top of the log.
        /// </summary>
        public GeospatialProcessView()
        {
            InitializeComponent();
            MessagesTextBox.Text = "Geospatial Analysis:";
        }

        /// <summary>
        /// Initialization is awaited before configuration is read. If either call throws, the catch
        /// reports the error and the checkboxes and labels keep whatever state they already had.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await CHaSrvCriticalityAnalysis.Instance.InitializeGeospatialAnalysis();

                // restore configuration values
                var configuration = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();

                // With no stored configuration, the checkboxes and labels stay as they were.
                if (configuration != null)
                {
                    // Stored flags are nullable, so a setting that was never saved comes back as
                    // unchecked.
                    IsSystemValveGeospatialReviewChecked = configuration.IsSystemValveGeospatialReviewChecked ?? false;
                    IsSystemValvePipeSplitChecked = configuration.IsSystemValvePipeSplitChecked ?? false;
                    IsCustomerPointGeospatialReviewChecked = configuration.IsCustomerPointGeospatialReviewChecked ?? false;
                    IsExtendedNetworkCreationChecked = configuration.IsExtendedNetworkCreationChecked ?? false;
                    IsIsolationAreaTracingChecked = configuration.IsIsolationAreaTracingChecked ?? false;

                    _systemValveGeospatialReviewTaskTimestamp = configuration.SystemValveGeospatialReviewTaskTimestamp;
                    _systemValvePipeSplitTaskTimestamp = configuration.SystemValvePipeSplitTaskTimestamp;
                    _customerPointGeospatialReviewTaskTimestamp = configuration.CustomerPointGeospatialReviewTaskTimestamp;
                    _extendedNetworkCreationTaskTimestamp = configuration.ExtendedNetworkCreationTaskTimestamp;
                    _isolationAreaTracingTaskTimestamp = configuration.IsolationAreaTracingTaskTimestamp;

                    // Only a non-empty timestamp changes the label, so a step that has never run
                    // keeps its plain caption.
                    if (!string.IsNullOrEmpty(_systemValveGeospatialReviewTaskTimestamp))
                    {
                        SystemValveGeospatialReviewCheckBox.Content = $"System Valve Geospatial Review [{_systemValveGeospatialReviewTaskTimestamp}]";
                    }

                    if (!string.IsNullOrEmpty(_systemValvePipeSplitTaskTimestamp))
                    {
                        SystemValvePipeSplitCheckBox.Content = $"System Valve Pipe Split [{_systemValvePipeSplitTaskTimestamp}]";
                    }

                    if (!string.IsNullOrEmpty(_customerPointGeospatialReviewTaskTimestamp))
                    {
                        CustomerPointGeospatialReviewCheckBox.Content = $"Customer Point Geospatial Review [{_customerPointGeospatialReviewTaskTimestamp}]";
                    }

                    if (!string.IsNullOrEmpty(_extendedNetworkCreationTaskTimestamp))
                    {
                        ExtendedNetworkCreationCheckBox.Content = $"Extended Network Creation [{_extendedNetworkCreationTaskTimestamp}]";
                    }

                    if (!string.IsNullOrEmpty(_isolationAreaTracingTaskTimestamp))
                    {
                        IsolationAreaTracingCheckBox.Content = $"Isolation Area Tracing [{_isolationAreaTracingTaskTimestamp}]";
                    }
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Geospatial analysis initialization error: {ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                      MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
            }
        }

        /// <summary>
        /// Reads the configuration again, overwrites the five checkbox flags and five timestamps,
        /// and saves it, so the next opening restores exactly what the user left. A save error is
        /// reported but is caught, so the usage event below is still sent; closing itself is never
        /// cancelled here.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // save configuration values
                var configuration = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();

                if (configuration != null)
                {
                    // The properties read the live checkbox state, so whatever the user toggled
                    // after the last run is what gets stored.
                    configuration.IsSystemValveGeospatialReviewChecked = IsSystemValveGeospatialReviewChecked;
                    configuration.IsSystemValvePipeSplitChecked = IsSystemValvePipeSplitChecked;
                    configuration.IsCustomerPointGeospatialReviewChecked = IsCustomerPointGeospatialReviewChecked;
                    configuration.IsExtendedNetworkCreationChecked = IsExtendedNetworkCreationChecked;
                    configuration.IsIsolationAreaTracingChecked = IsIsolationAreaTracingChecked;
                    
                    // A timestamp is only different from the loaded one if its step ran while the
                    // window was open.
                    configuration.SystemValveGeospatialReviewTaskTimestamp = _systemValveGeospatialReviewTaskTimestamp;
                    configuration.SystemValvePipeSplitTaskTimestamp = _systemValvePipeSplitTaskTimestamp;
                    configuration.CustomerPointGeospatialReviewTaskTimestamp = _customerPointGeospatialReviewTaskTimestamp;
                    configuration.ExtendedNetworkCreationTaskTimestamp = _extendedNetworkCreationTaskTimestamp;
                    configuration.IsolationAreaTracingTaskTimestamp = _isolationAreaTracingTaskTimestamp;
                    
                    CHaSrvCriticalityAnalysis.Instance.SaveConfigurations(configuration);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Error saving geospatial process settings: {ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                    MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
            }

            // send log event to ADP
            await LogGeospatialAnalysisEventADP();
        }

        /// <summary>
        /// Wraps the checkbox's nullable IsChecked; an indeterminate (null) state reads as false.
        /// The setter is what Window_Loaded uses to restore saved choices. The four properties
        /// below follow the same pattern.
        /// </summary>
        public bool IsSystemValveGeospatialReviewChecked 
        { 
            get => SystemValveGeospatialReviewCheckBox.IsChecked ?? false;
            set => SystemValveGeospatialReviewCheckBox.IsChecked = value;
        }

        public bool IsSystemValvePipeSplitChecked 
        { 
            get => SystemValvePipeSplitCheckBox.IsChecked ?? false;
            set => SystemValvePipeSplitCheckBox.IsChecked = value;
        }

        public bool IsCustomerPointGeospatialReviewChecked 
        { 
            get => CustomerPointGeospatialReviewCheckBox.IsChecked ?? false;
            set => CustomerPointGeospatialReviewCheckBox.IsChecked = value;
        }

        public bool IsExtendedNetworkCreationChecked 
        { 
            get => ExtendedNetworkCreationCheckBox.IsChecked ?? false;
            set => ExtendedNetworkCreationCheckBox.IsChecked = value;
        }

        public bool IsIsolationAreaTracingChecked 
        { 
            get => IsolationAreaTracingCheckBox.IsChecked ?? false;
            set => IsolationAreaTracingCheckBox.IsChecked = value;
        }

        /// <summary>
        /// The analysis runs only when validation returns true; the yes/no close prompt follows in
        /// either case, and choosing No keeps the window open for another run.
        /// </summary>
        private async void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            // Validate network requirements before running analysis
            bool networkValid = await ValidateNetworkRequirements();
            
            if (networkValid)
            {
                await RunGeospatialAnalysis();
            }

            // The message box is owned by this window so it stays in front of it.
            if (MessageBox.Show(this, "Geospatial analysis has completed. Do you want to close the window?", "GarsaLor Pro", 
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Validates that required layers exist and contain the minimum required features before running geospatial analysis
        /// </summary>
        private async Task<bool> ValidateNetworkRequirements()
        {
            // Returns false, after showing an error and appending it to the log, when statistics
            // are missing, when the system valve or pipe count is not positive, or when anything
            // throws. All eight counts are printed before the checks, so the log shows them even
            // when validation fails.
            try
            {
                // Get network statistics
                var statistics = await CHaSrvCriticalityAnalysis.Instance.GetStatisticInformation();
                // Without a statistics dictionary nothing can be checked, so validation stops
                // here.
                if (statistics == null)
                {
                    CMsgSrv.SysMsg("Unable to retrieve network statistics. Please check your network data.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                              MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                    MessagesTextBox.Text += "\r\nError: Unable to retrieve network statistics.";
                    return false;
                }

                // Missing key, null value or a value Convert.ToInt32 rejects all give the default.
                // For example "12" gives 12, "abc" throws FormatException and gives 0, and a
                // double 2.5 gives 2 because Convert rounds halves to even.
                int GetIntFromStatistics(string key, int defaultValue = 0)
                {
                    if (statistics.ContainsKey(key) && statistics[key] != null)
                    {
                        try
                        {
                            return Convert.ToInt32(statistics[key]);
                        }
                        catch
                        {
                            return defaultValue;
                        }
                    }

                    return defaultValue;
                }

                // Check for required layers and features
                int systemValveCount = GetIntFromStatistics("SystemValveCount", 0);
                // Customer point and the individual network feature counts are only displayed;
                // only the system valve and pipe counts decide the result.
                int customerPointCount = GetIntFromStatistics("CustomerPointCount", 0);
                
                // Check individual network feature type counts
                int networkJunctionCount = GetIntFromStatistics("NetworkJunctionCount", 0);
                int networkTankCount = GetIntFromStatistics("NetworkTankCount", 0);
                int networkReservoirCount = GetIntFromStatistics("NetworkReservoirCount", 0);
                int networkPumpCount = GetIntFromStatistics("NetworkPumpCount", 0);
                int networkValveCount = GetIntFromStatistics("NetworkValveCount", 0);
                int networkPipeCount = GetIntFromStatistics("NetworkPipeCount", 0);

                // Display individual network feature counts
                MessagesTextBox.Text += "\r\n\r\nNetwork Statistics:";
                MessagesTextBox.Text += $"\r\n  System Valve Count: {systemValveCount}";
                MessagesTextBox.Text += $"\r\n  Customer Point Count: {customerPointCount}";
                MessagesTextBox.Text += $"\r\n  Network Junction Count: {networkJunctionCount}";
                MessagesTextBox.Text += $"\r\n  Network Tank Count: {networkTankCount}";
                MessagesTextBox.Text += $"\r\n  Network Reservoir Count: {networkReservoirCount}";
                MessagesTextBox.Text += $"\r\n  Network Pump Count: {networkPumpCount}";
                MessagesTextBox.Text += $"\r\n  Network Valve Count: {networkValveCount}";
                MessagesTextBox.Text += $"\r\n  Network Pipe Count: {networkPipeCount}";
                MessagesTextBox.Text += "\r\n";

                // Critical validation: SystemValve must exist
                if (systemValveCount <= 0)
                {
                    // A missing SystemValveCount key also ends up here, because the helper turns
                    // it into 0.
                    CMsgSrv.SysMsg("System Valve count must be greater than zero to run geospatial analysis.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                              MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                    MessagesTextBox.Text += "\r\n\r\nError: System Valve count is zero or not found. Please ensure System Valves exist in your network.";
                    
                    return false;
                }

                // Check for essential network features  
                if (networkPipeCount <= 0)
                {
                    // The valve check comes first, so when both counts are zero only the valve
                    // error is reported.
                    CMsgSrv.SysMsg("Pipe count must be greater than zero to run geospatial analysis.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                              MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                    MessagesTextBox.Text += "\r\n\r\nError: Pipe count is zero or not found. Please ensure Pipes exist in your network.";

                    return false;
                }

                // All validations passed
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from fetching or reading statistics counts as a failed validation,
                // so no analysis step runs.
                CMsgSrv.SysMsg($"Error validating network requirements: {ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                          MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                MessagesTextBox.Text += $"\r\nError validating network requirements: {ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes returns without changing
        /// anything. The bracketed timestamps on the checkboxes are not touched by a reset.
        /// </summary>
        private async void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            // Confirm reset operation
            var result = CMsgSrv.SysMsg("Are you sure you want to reset all geospatial analysis results? This action cannot be undone.", 
                       CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Global, MsgBoxStyle.YesNo, false, true, "GarsaLor Pro");
            
            if (result != MsgBoxResult.Yes)
                return;

            try
            {
            // The static field population runs before the instance reset, and both finish before
            // the data table is switched.
            CHaSrvCriticalityAnalysis.PopulateReferenceLayerFields();

            await CHaSrvCriticalityAnalysis.Instance.ResetGeospatialResults();

            // With no owner window, or an owner whose DataContext is not the main view model, the
            // table switch is skipped and only the log line is added.
            if (Owner != null)
            {
                if (Owner.DataContext is CriticalityAnalysisMainViewModel mainViewModel)
                { 
                    // ensure the data area is visible
                    mainViewModel.ActiveTabIndex = 1;
                    // Tab index 1 is selected even when there is no isolation view model to switch
                    // tables on.
                    if (mainViewModel.IsolationViewModel != null)
                    { 
                        await mainViewModel.IsolationViewModel.SwitchTable("IsolationArea");
                    }
                }
            }

            // Appended only after every call above succeeded; on an exception the catch shows the
            // error and the log gets no reset line.
            MessagesTextBox.Text += "\r\nGeospatial analysis results were reset.";
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Error resetting geospatial analysis results: {ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                    MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
            }
        }

        /// <summary>
        /// Runs the checked steps in a fixed order: valve connectivity review, pipe split, customer
        /// point review, extended network creation, isolation area tracing. A step that returns
        /// false is reported as skipped, but later steps still run. An exception in any step stops
        /// all remaining steps and jumps to the catch, while steps that already finished keep their
        /// new timestamps and durations.
        /// </summary>
        private async Task RunGeospatialAnalysis()
        {
            // The progressor source is tied to this dialog, so the Status strings set in each step
            // appear in it while the worker runs.
            var progressDialog = new ProgressDialog("Running geospatial analysis ...", false);
            var progSrc = new ProgressorSource(progressDialog);

            // Checkbox states are read here on the UI thread, because the lambda below runs on the
            // QueuedTask worker, where WPF controls must not be touched.
            var bSystemValveGeospatialReview = this.IsSystemValveGeospatialReviewChecked;
            var bSystemValvePipeSplit = this.IsSystemValvePipeSplitChecked;
            var bCustomerPointGeospatialReview = this.IsCustomerPointGeospatialReviewChecked;
            var bExtendedNetworkCreation = this.IsExtendedNetworkCreationChecked;
            var bIsolationAreaTracing = this.IsIsolationAreaTracingChecked;

            try
            {
                // Everything inside runs on the QueuedTask worker; the progressor passed as the
                // last argument is the one whose Status each step sets.
                await QueuedTask.Run(async () =>
                {
                    if (bSystemValveGeospatialReview)
                    {
                        // Each step times itself only, from before its first message to after its
                        // last service call.
                        var taskStopwatch = Stopwatch.StartNew();

                        CMsgSrv.SysMsg("Reviewing system valve connectivity ...", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        progSrc.Progressor.Status = "Reviewing system valve connectivity ...";

                        // Node and link creation is awaited before the connectivity review, and
                        // this step has no status result, so it always reports done.
                        await CHaSrvCriticalityAnalysis.Instance.CreateNodeLink();
                        await CHaSrvCriticalityAnalysis.Instance.SystemValveReviewConnectivity();

                        CMsgSrv.SysMsg("Reviewing system valve connectivity ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        taskStopwatch.Stop();

                        // Invoke is synchronous, so the worker waits until the UI thread has
                        // stored the time and updated the label before starting the next step.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The cast truncates, so 12.9 seconds is stored as 12 for the average,
                            // while the log line below shows "12.9s".
                            this._systemValveGeospatialReviewExecutionTime.Add((int)taskStopwatch.Elapsed.TotalSeconds);

                            // Local time at completion; this string is what later appears in
                            // brackets and is saved in the configuration.
                            this._systemValveGeospatialReviewTaskTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            var elapsed = $"{taskStopwatch.Elapsed.TotalSeconds:F1}s";

                            this.SystemValveGeospatialReviewCheckBox.Content = $"System Valve Geospatial Review [{this._systemValveGeospatialReviewTaskTimestamp}]";
                            this.MessagesTextBox.Text += $"\r\nReviewing system valve connectivity ... took {elapsed}.";
                        });

                    }

                    if (bSystemValvePipeSplit)
                    {
                        var taskStopwatch = Stopwatch.StartNew();

                        CMsgSrv.SysMsg("Splitting pipes with system valves ...", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        progSrc.Progressor.Status = "Splitting pipes with system valves ...";

                        // A false result only changes the message to skipped; the timestamp and
                        // duration below are still recorded for this step.
                        var bTaskStatus = await CHaSrvCriticalityAnalysis.Instance.SystemValveSplitPipe();

                        if (bTaskStatus)
                        {
                            CMsgSrv.SysMsg("Splitting pipes with system valves ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);

                        }
                        else
                        {
                            CMsgSrv.SysMsg("Splitting pipes with system valves ... skipped!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);

                        }

                        taskStopwatch.Stop();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this._systemValvePipeSplitExecutionTime.Add((int)taskStopwatch.Elapsed.TotalSeconds);

                            this._systemValvePipeSplitTaskTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            var elapsed = $"{taskStopwatch.Elapsed.TotalSeconds:F1}s";

                            this.SystemValvePipeSplitCheckBox.Content = $"System Valve Pipe Split [{this._systemValvePipeSplitTaskTimestamp}]";
                            this.MessagesTextBox.Text += $"\r\nSplitting pipes with system valves ... took {elapsed}.";
                        });
                    }

                    if (bCustomerPointGeospatialReview)
                    {
                        var taskStopwatch = Stopwatch.StartNew();

                        CMsgSrv.SysMsg("Reviewing customer point connectivity ...", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        progSrc.Progressor.Status = "Reviewing customer point connectivity ...";

                        // Same pattern as the pipe split: false means skipped, but timing and
                        // timestamp are still updated.
                        var bTaskStatus = await CHaSrvCriticalityAnalysis.Instance.CustomerPointReviewConnectivity();

                        if (bTaskStatus)
                        {
                            CMsgSrv.SysMsg("Reviewing customer point connectivity ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);
                        }
                        else
                        {
                            CMsgSrv.SysMsg("Reviewing customer point connectivity ... skipped!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);
                        }

                        taskStopwatch.Stop();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this._customerPointGeospatialReviewExecutionTime.Add((int)taskStopwatch.Elapsed.TotalSeconds);

                            this._customerPointGeospatialReviewTaskTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            var elapsed = $"{taskStopwatch.Elapsed.TotalSeconds:F1}s";

                            this.CustomerPointGeospatialReviewCheckBox.Content = $"Customer Point Geospatial Review [{this._customerPointGeospatialReviewTaskTimestamp}]";
                            this.MessagesTextBox.Text += $"\r\nReviewing customer point connectivity ... took {elapsed}.";
                        });
                    }

                    if (bExtendedNetworkCreation)
                    {
                        var taskStopwatch = Stopwatch.StartNew();

                        CMsgSrv.SysMsg("Creating extended network ...", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        progSrc.Progressor.Status = "Creating extended network ...";

                        // A false result marks the step skipped; the isolation tracing step below
                        // still runs if it was checked.
                        var bTaskStatus = await CHaSrvCriticalityAnalysis.Instance.CreateExtendedNetwork();

                        if (bTaskStatus)
                        {
                            CMsgSrv.SysMsg("Creating extended network ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);

                        }
                        else
                        {
                            CMsgSrv.SysMsg("Creating extended network ... skipped!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);

                        }

                        taskStopwatch.Stop();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this._extendedNetworkCreationExecutionTime.Add((int)taskStopwatch.Elapsed.TotalSeconds);

                            this._extendedNetworkCreationTaskTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            var elapsed = $"{taskStopwatch.Elapsed.TotalSeconds:F1}s";

                            this.ExtendedNetworkCreationCheckBox.Content = $"Extended Network Creation [{this._extendedNetworkCreationTaskTimestamp}]";
                            this.MessagesTextBox.Text += $"\r\nCreating extended network ... took {elapsed}.";
                        });
                    }

                    if (bIsolationAreaTracing)
                    {
                        var taskStopwatch = Stopwatch.StartNew();

                        CMsgSrv.SysMsg("Tracing extended network to create isolation areas ...", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                            MsgBoxStyle.ApplicationModal, false, true);

                        progSrc.Progressor.Status = "Tracing extended network to create isolation areas ...";

                        // The work geodatabase path is built from the project database path plus a
                        // fixed relative folder; tracing is given this path and the two table
                        // names.
                        var gdbPath = CHaPrjSrv.GetPrjDBPath() + $@"\Module\Criticality\Work.gdb";
                        var bTaskStatus = await CHaSrvCriticalityAnalysis.Instance.TraceIsolationArea(gdbPath, "NodeEx", "LinkEx");

                        // Isolation areas are created only after a successful trace; if either
                        // call returns false, the step is reported as skipped.
                        if (bTaskStatus)
                        {
                            bTaskStatus = await CHaSrvCriticalityAnalysis.Instance.CreateIsolationArea();
                        }

                        if (bTaskStatus)
                        {
                            CMsgSrv.SysMsg("Tracing extended network to create isolation areas ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);

                        }
                        else
                        {
                            CMsgSrv.SysMsg("Tracing extended network to create isolation areas ... skipped!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                                MsgBoxStyle.ApplicationModal, false, true);
                        }

                        taskStopwatch.Stop();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this._isolationAreaTracingExecutionTime.Add((int)taskStopwatch.Elapsed.TotalSeconds);

                            this._isolationAreaTracingTaskTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            var elapsed = $"{taskStopwatch.Elapsed.TotalSeconds:F1}s";

                            this.IsolationAreaTracingCheckBox.Content = $"Isolation Area Tracing [{this._isolationAreaTracingTaskTimestamp}]";
                            this.MessagesTextBox.Text += $"\r\nTracing extended network to create isolation areas ... took {elapsed}.";
                        });
                    }
                },
                progSrc.Progressor);

                // switch to corresponding tab and data table
                if (Owner != null)
                {
                    // The table shown is chosen by the latest checked step in run order: isolation
                    // tracing beats extended network, which beats customer point, which beats pipe
                    // split. For example, pipe split plus customer point shows CustomerPoint, and
                    // a run with nothing checked shows SystemValve.
                    if (Owner.DataContext is CriticalityAnalysisMainViewModel mainViewModel)
                    {
                        // ensure the data area is visible
                        mainViewModel.ActiveTabIndex = 1;

                        if (bIsolationAreaTracing)
                        {
                            // switch to the isolation area table
                            await mainViewModel.IsolationViewModel.SwitchTable("IsolationArea");
                        }
                        else if (bExtendedNetworkCreation)
                        {
                            await mainViewModel.IsolationViewModel.SwitchTable("PipeSegment");
                        }
                        else if (bCustomerPointGeospatialReview)
                        {
                            await mainViewModel.IsolationViewModel.SwitchTable("CustomerPoint");
                        }
                        else if (bSystemValvePipeSplit)
                        {
                            await mainViewModel.IsolationViewModel.SwitchTable("PipeSegment");
                        }
                        else
                        {
                            await mainViewModel.IsolationViewModel.SwitchTable("SystemValve");
                        }
                    }
                }

                // Sent only after the table switch; an exception from SwitchTable also lands in
                // the catch, so this message is not shown then.
                CMsgSrv.SysMsg($"Running geospatial analysis ... done!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Local,
                    MsgBoxStyle.ApplicationModal, false, true);
            }
            catch (Exception ex)
            {
                // Catches all exceptions thrown from the worker processes.
                CMsgSrv.SysMsg($"Running geospatial analysis error! {ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Local,
                      MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
            }
            finally
            {
                // The dialog is hidden before it is disposed, both after success and after an
                // error.
                progressDialog?.Hide();
                progressDialog?.Dispose(); // In finally so the dialog gets disposed even if an exception is thrown.
            }
        }

        /// <summary>
        /// Logs geospatial analysis event to ADP
        /// </summary>
        private async Task LogGeospatialAnalysisEventADP()
        {
            // convert local logs to dictionary with averaged values
            IDictionary<string, object> kvp = new Dictionary<string, object>();

            // avg the execution times
            if (this._systemValveGeospatialReviewExecutionTime.Count > 0)
            {
                // Integer division truncates the average: runs of 3 and 4 seconds give 7 / 2 = 3.
                kvp.Add("SystemValveGeospatialReviewTask", this._systemValveGeospatialReviewExecutionTime.Sum() / this._systemValveGeospatialReviewExecutionTime.Count);
            }
            // Each step gets an entry only if it ran at least once while the window was open; a
            // skipped run still counts, since it recorded a duration.
            if (this._systemValvePipeSplitExecutionTime.Count > 0)
            {
                kvp.Add("SystemValvePipeSplitTask", this._systemValvePipeSplitExecutionTime.Sum() / this._systemValvePipeSplitExecutionTime.Count);
            }
            if (this._customerPointGeospatialReviewExecutionTime.Count > 0)
            {
                kvp.Add("CustomerPointGeospatialReviewTask", this._customerPointGeospatialReviewExecutionTime.Sum() / this._customerPointGeospatialReviewExecutionTime.Count);
            }
            if (this._extendedNetworkCreationExecutionTime.Count > 0)
            {
                kvp.Add("ExtendedNetworkCreationTask", this._extendedNetworkCreationExecutionTime.Sum() / this._extendedNetworkCreationExecutionTime.Count);
            }
            if (this._isolationAreaTracingExecutionTime.Count > 0)
            {
                kvp.Add("IsolationAreaTracingTask", this._isolationAreaTracingExecutionTime.Sum() / this._isolationAreaTracingExecutionTime.Count);
            }

            // get additional network statistics for analysis context
            try
            {
                // Statistics are fetched again here, independent of validation, so the counts
                // reflect the data after any steps that ran.
                var statistics = await CHaSrvCriticalityAnalysis.Instance.GetStatisticInformation();
                if (statistics != null)
                {
                    // Same conversion rules as in validation: missing, null or unconvertible
                    // values give the default.
                    int GetIntFromStatistics(string key, int defaultValue = 0)
                    {
                        if (statistics.ContainsKey(key) && statistics[key] != null)
                        {
                            try
                            {
                                return Convert.ToInt32(statistics[key]);
                            }
                            catch
                            {
                                return defaultValue;
                            }
                        }

                        return defaultValue;
                    }

                    // Get network counts for context
                    int systemValveCount = GetIntFromStatistics("SystemValveCount", 0);
                    int customerPointCount = GetIntFromStatistics("CustomerPointCount", 0);
                    int pipeSegmentCount = GetIntFromStatistics("NetworkPipeCount", 0);

                    // Only positive counts are added, so zero or missing counts never appear in
                    // the event.
                    if (systemValveCount > 0) kvp.Add("SystemValveCount", systemValveCount);
                    if (customerPointCount > 0) kvp.Add("CustomerPointCount", customerPointCount);
                    if (pipeSegmentCount > 0) kvp.Add("NetworkPipeCount", pipeSegmentCount);
                }
            }
            catch
            {
                // Silently ignore if we can't get statistics
            }

            // No event is sent when no step ran and no positive counts were available, for example
            // when the window is opened and closed without running anything and the statistics are
            // empty.
            if (kvp.Count() > 0)
            { 
                // Durations and counts go out together under the component name
                // "GeospatialAnalysis".
                CHaADPDesktop.TrackComponentEvent("GeospatialAnalysis", kvp);
            }
        }
    }
}
