/*
 * Compares measured sensor series with modeled series for a set of sensors and feeds the gap
 * analysis window. RefreshGapSummary loads one summary per sensor, either by querying a date range
 * on demand or from the selected SCADA event, and caches it in _allSummaryList; the category
 * filter then copies a subset into CurrentSummaryList for the grid. Grid selections reach
 * _selectedSummaryList through ChangeGapDetailCommand, and the detail, comparison, gap,
 * correlation and statistics builders read that selection. Toggling a pane rebuilds its data and
 * works out the pane's tab index from the panes that are visible. A date or event change reloads
 * the summary and then rebuilds every open pane; InitSettings binds the commands and loads the
 * event list and the timezone label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.GapAnalysis;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Services.GapAnalysis;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.Views;
using Microsoft.VisualBasic;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    /// <summary>
    /// View model for the gap analysis window. The parameterless constructor binds the commands and
    /// loads the event list. The two-argument constructor chains to it and then stores the sensors
    /// and the connection mode that the summary loads need.
    /// </summary>
    public class CHaWindowGapAnalysisViewModel : CHaViewModelBase
    {
        /// <summary>
        /// Sensors whose summaries are loaded. They are passed unchanged to the gap analysis
        /// service in both the on-demand and the event mode.
        /// </summary>
        private IList<CHaLiveDataSensorInfo> _sensors;
        /// <summary>
        /// Passed to the service only by the on-demand summary query; the event path does not use
        /// it.
        /// </summary>
        private LiveDataConnectionMode _connMode;

        // window UI control
        private int _activeTab; // 0: summary; 1: detail; 2: comparison graph; 3: gap graph; 4: correlation; 5: gap statistics;
        /// <summary>
        /// Filter for the summary grid: either "All" or one of the sensor types in
        /// SensorCategoryList. RefreshGapSummary replaces a null or whitespace value with "All" and
        /// otherwise keeps the user's choice across reloads.
        /// </summary>
        private string _curCategory;
        /// <summary>
        /// Selected event. The on-demand sentinel entry unlocks the date input; any other event
        /// supplies the start date and is handed to the summary service in event mode.
        /// </summary>
        private CHaSCADAEventItem _curScadaEvent;
        /// <summary>
        /// True only while the on-demand sentinel event is selected. StartDateChanged does nothing
        /// while it is false, and RefreshCache uses it to pick between the date reload and the
        /// event reload.
        /// </summary>
        private bool _isDateEnabled;

        // pane UI control
        private bool _isGapSummaryShow = true;
        /// <summary>
        /// The optional pane flags follow the tab order: detail, comparison, gap graph,
        /// correlation, statistics. SetPanelVisibility counts the hidden flags that come before a
        /// pane to get that pane's tab index. The summary pane starts shown and is never toggled
        /// here.
        /// </summary>
        private bool _isGapDetailShow;
        private bool _isComparisonGraphShow;
        private bool _isGapGraphShow;
        private bool _isComparisonCorrelationShow;
        private bool _isGapStatisticsShow;

        // pane panel data source
        private ObservableCollection<CHaGapSummaryInfo> _currentSummaryList;
        /// <summary>
        /// Rebuilt on each summary load from the distinct sensor types, with "All" inserted at
        /// index 0.
        /// </summary>
        private ObservableCollection<string> _sensorCategoryList;
        /// <summary>
        /// Configured events with the on-demand sentinel always at index 0; built once in
        /// InitSettings.
        /// </summary>
        private ObservableCollection<CHaSCADAEventItem> _scadaEventList;
        /// <summary>
        /// Rows of the current detail page only, not the whole series; rebuilt on every page
        /// change.
        /// </summary>
        private ObservableCollection<CHaGapDetailInfo> _gapDetailList;

        // input date
        private DateTime _startDate;

        /// <summary>
        /// Quality threshold settings handed to the quality dialog; InitSettings sets their
        /// starting FairMin and FairMax values.
        /// </summary>
        private CHaWindowGapAnalysisQualityViewModel _qualityViewModel;

        // cached summary list
        private IList<CHaGapSummaryInfo> _allSummaryList;
        /// <summary>
        /// Last non-empty grid selection. It survives reloads because RefreshGapSummary maps it
        /// onto the new summary objects by sensor Id. SetPanelVisibility falls back to it when its
        /// command parameter carries no selection.
        /// </summary>
        private IList<CHaGapSummaryInfo> _selectedSummaryList;


        #region gap detail parameters

        /// <summary>
        /// One-based detail page. Page p with limit n shows the series points whose zero-based
        /// index lies in [(p-1)*n, p*n); for example, page 2 with limit 200 shows points 200 to
        /// 399.
        /// </summary>
        private int _gapDetailPage = 1;
        /// <summary>
        /// Before the first page is built, only forward paging is allowed. GotoPage recomputes both
        /// flags after every page change.
        /// </summary>
        private bool _canPagePrev;
        private bool _canPageNext = true;
        /// <summary>
        /// Rows per detail page. The default matches the first entry of the page size options.
        /// </summary>
        private int _pagelimit = 200;
        /// <summary>
        /// Set only by the sensor constructor, so an instance built with the parameterless
        /// constructor has no page size options.
        /// </summary>
        private ObservableCollection<int> _pageLimitList;
        /// <summary>
        /// Label text filled in by InitSettings from the tenant info; it stays empty if the live
        /// data service is missing.
        /// </summary>
        private string _timezone = "";

        #endregion

        /// <summary>
        /// Plain list rather than an observable collection. It is always replaced as a whole, so
        /// the UI is updated through the property setter's notification.
        /// </summary>
        private IList<CHaComparisonGraphSeries> _comparisonGraphSeries;
        /// <summary>
        /// These series collections are recreated on each refresh, so bindings see a new instance
        /// rather than in-place edits.
        /// </summary>
        private ObservableCollection<CHaGapGraphSeries> _gapGraphSeries;
        private ObservableCollection<CHaComparasionCorrelationSeries> _comparisonCorrelationSeries;
        private ObservableCollection<CHaGapStatisticsSeries> _gapStatisticsValueSeries;
        private ObservableCollection<CHaGapStatisticsSeries> _gapStatisticsPercentageSeries;

        public CHaWindowGapAnalysisViewModel() : base()
        {
            InitSettings();
        }

        public CHaWindowGapAnalysisViewModel(IList<CHaLiveDataSensorInfo> sensors,
            LiveDataConnectionMode connMode) : this()
        {
            _sensors = sensors;
            _connMode = connMode;
            _pageLimitList = new ObservableCollection<int>() { 200, 500, 1000 };
        }

        #region Properties

        // window UI control
        public int ActiveTab
        {
            // Like every setter in this region, the setter stores the value and raises the
            // notification without an equality check, so assigning the same value still notifies
            // the bindings.
            get => this._activeTab;
            set
            {
                this._activeTab = value;
                base.RaisePropertyChanged("ActiveTab");
            }
        }

        public string CurrentCategory
        {
            get => this._curCategory;
            set
            {
                this._curCategory = value;
                base.RaisePropertyChanged("CurrentCategory");
            }
        }

        public CHaSCADAEventItem CurrentSCADAEvent
        {
            get => this._curScadaEvent;
            set
            {
                this._curScadaEvent = value;
                base.RaisePropertyChanged("CurrentSCADAEvent");
            }
        }

        public bool IsDateEnabled
        {
            get => this._isDateEnabled;
            set
            {
                this._isDateEnabled = value;
                base.RaisePropertyChanged("IsDateEnabled");
            }
        }

        // pane UI control
        public bool IsGapSummaryShow
        {
            get => this._isGapSummaryShow;
            set
            {
                this._isGapSummaryShow = value;
                base.RaisePropertyChanged("IsGapSummaryShow");
            }
        }

        public bool IsGapDetailShow
        {
            get => this._isGapDetailShow;
            set
            {
                this._isGapDetailShow = value;
                base.RaisePropertyChanged("IsGapDetailShow");
            }
        }

        public bool IsComparisonGraphShow
        {
            get => this._isComparisonGraphShow;
            set
            {
                this._isComparisonGraphShow = value;
                base.RaisePropertyChanged("IsComparisonGraphShow");
            }
        }

        public bool IsGapGraphShow
        {
            get => this._isGapGraphShow;
            set
            {
                this._isGapGraphShow = value;
                base.RaisePropertyChanged("IsGapGraphShow");
            }
        }

        public bool IsComparisonCorrelationShow
        {
            get => this._isComparisonCorrelationShow;
            set
            {
                this._isComparisonCorrelationShow = value;
                base.RaisePropertyChanged("IsComparisonCorrelationShow");
            }
        }

        public bool IsGapStatisticsShow
        {
            get => this._isGapStatisticsShow;
            set
            {
                this._isGapStatisticsShow = value;
                base.RaisePropertyChanged("IsGapStatisticsShow");
            }
        }

        // pane panel data source
        public ObservableCollection<CHaGapSummaryInfo> CurrentSummaryList
        {
            get => _currentSummaryList;
            set
            {
                _currentSummaryList = value;
                base.RaisePropertyChanged("CurrentSummaryList");
            }
        }

        public ObservableCollection<string> SensorCategoryList
        {
            get => this._sensorCategoryList;
            set
            {
                this._sensorCategoryList = value;
                base.RaisePropertyChanged("SensorCategoryList");
            }
        }

        public ObservableCollection<CHaSCADAEventItem> SCADAEventList
        {
            get => this._scadaEventList;
            set
            {
                this._scadaEventList = value;
                base.RaisePropertyChanged("SCADAEventList");
            }
        }

        public ObservableCollection<CHaGapDetailInfo> GapDetailList
        {
            get => this._gapDetailList;
            set
            {
                this._gapDetailList = value;
                base.RaisePropertyChanged("GapDetailList");
            }
        }

        public DateTime StartDate
        {
            get => this._startDate;
            set
            {
                this._startDate = value;
                base.RaisePropertyChanged("StartDate");
            }
        }

        public CHaWindowGapAnalysisQualityViewModel QualityViewModel
        {
            get => this._qualityViewModel;
            set
            {
                this._qualityViewModel = value;
                base.RaisePropertyChanged("QualityViewModel");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, unlike the other bound properties.
        /// </summary>
        public object SelectedItems { get; set; }

        /// <summary>
        /// Changed by GotoPage through relative offsets, not set directly by the view code shown
        /// here.
        /// </summary>
        public int GapDetailPage
        {
            get => this._gapDetailPage;
            set
            {
                this._gapDetailPage = value;
                base.RaisePropertyChanged("GapDetailPage");
            }
        }

        public bool CanPagePrev
        {
            get => this._canPagePrev;
            set
            {
                this._canPagePrev = value;
                base.RaisePropertyChanged("CanPagePrev");
            }
        }

        public bool CanPageNext
        {
            get => this._canPageNext;
            set
            {
                this._canPageNext = value;
                base.RaisePropertyChanged("CanPageNext");
            }
        }

        /// <summary>
        /// A new value alone does not rebuild the rows; PageLimitChangedCommand runs GotoPage(0),
        /// which reloads the current page with the new limit.
        /// </summary>
        public int PageLimit
        {
            get => _pagelimit;
            set
            {
                _pagelimit = value;
                base.RaisePropertyChanged("PageLimit");
            }
        }

        public ObservableCollection<int> PageLimitList
        {
            get => _pageLimitList;
            set
            {
                _pageLimitList = value;
                base.RaisePropertyChanged("PageLimitList");
            }
        }

        public string Timezone
        {
            get => _timezone;
            set
            {
                _timezone = value;
                base.RaisePropertyChanged("Timezone");
            }
        }

        /// <summary>
        /// Holds exactly two series, modeled first and measured second, for the first selected
        /// sensor.
        /// </summary>
        public IList<CHaComparisonGraphSeries> ComparisonGraphSeries
        {
            get => this._comparisonGraphSeries;
            set
            {
                this._comparisonGraphSeries = value;
                base.RaisePropertyChanged("ComparisonGraphSeries");
            }
        }

        public ObservableCollection<CHaGapGraphSeries> GapGraphSeries
        {
            get => this._gapGraphSeries;
            set
            {
                this._gapGraphSeries = value;
                base.RaisePropertyChanged("GapGraphSeries");
            }
        }

        public ObservableCollection<CHaComparasionCorrelationSeries> ComparisonCorrelationSeries
        {
            get => this._comparisonCorrelationSeries;
            set
            {
                this._comparisonCorrelationSeries = value;
                base.RaisePropertyChanged("ComparisonCorrelationSeries");
            }
        }

        /// <summary>
        /// Value statistics and percentage statistics are kept apart so each can go on its own
        /// chart axis; RefreshGapStatistics fills both in one pass.
        /// </summary>
        public ObservableCollection<CHaGapStatisticsSeries> GapStatisticsValueSeries
        {
            get => this._gapStatisticsValueSeries;
            set
            {
                this._gapStatisticsValueSeries = value;
                base.RaisePropertyChanged("GapStatisticsValueSeries");
            }
        }

        public ObservableCollection<CHaGapStatisticsSeries> GapStatisticsPercentageSeries
        {
            get => this._gapStatisticsPercentageSeries;
            set
            {
                this._gapStatisticsPercentageSeries = value;
                base.RaisePropertyChanged("GapStatisticsPercentageSeries");
            }
        }

        /// <summary>
        /// The axis titles are shared by the comparison, gap, correlation and statistics panes.
        /// Whichever pane was refreshed last leaves its titles in place.
        /// </summary>
        private string _aixsTitleX;
        private string _aixsTitleY;
        public double _maxY;

        public string AxisTitleX
        {
            get => _aixsTitleX;
            set
            {
                _aixsTitleX = value;
                RaisePropertyChanged("AxisTitleX");
            }
        }

        public string AxisTitleY
        {
            get => _aixsTitleY;
            set
            {
                _aixsTitleY = value;
                RaisePropertyChanged("AxisTitleY");
            }
        }

        public double MaxY
        {
            get => _maxY;
            set
            {
                _maxY = value;
                RaisePropertyChanged("MaxY");
            }
        }

        #endregion

        #region Commands

        // window UI control
        public RelayCommand SetPanelVisibilityCommand { get; set; }
        /// <summary>
        /// Each command is created in InitSettings and passes its raw parameter on to the matching
        /// private handler below.
        /// </summary>
        public RelayCommand ChangeCategoryCommand { get; set; }
        public RelayCommand ChangeGapDetailCommand { get; set; }
        public RelayCommand ChangeStartDateCommand { get; set; }
        public RelayCommand OpenQualityCategoryCommand { get; set; }
        public RelayCommand OpenCacheSettingsCommand { get; set; }
        public RelayCommand RefreshCacheCommand { get; set; }
        public RelayCommand GotoPageCommand { get; set; }
        public RelayCommand SCADAEventChangedCommand { get; set; }
        public RelayCommand PageLimitChangedCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Toggles one optional pane. It expects an object[] holding the pane name and the grid's
        /// selected items. Opening a pane builds its data and then selects its tab; closing only
        /// clears the flag. An unknown pane name falls through every branch and changes nothing.
        /// </summary>
        private void SetPanelVisibility(object parameter)
        {
            object[] objs = parameter as object[];

            // A wrong-shaped parameter is ignored silently, with no message.
            if (objs is null || objs.Length != 2)
                return;

            if (objs[1] is null)
                return;

            if (!(objs[0] is string))
                return;

            string paneName = (string)objs[0];

            bool isSensorSelected = true;
            // methods that requires 1 or more selected sensors
            IList<CHaGapSummaryInfo> selectedItems;
            // A missing, non-list or empty selection falls back to the cached selection. A
            // non-empty one is used only for this call and is not written back to
            // _selectedSummaryList, which the detail and comparison builders read.
            if (!(objs[1] is System.Collections.IList sourceList) || sourceList.Count == 0)
                selectedItems = _selectedSummaryList;
            else
                selectedItems = sourceList.Cast<CHaGapSummaryInfo>().ToList();

            if (selectedItems is null || selectedItems.Count == 0)
                isSensorSelected = false;

            // show panel operations
            if (paneName.Equals("GapDetail"))
            {
                // With nothing selected, the error is shown only when the pane was closed, that is
                // when the user tried to open it. A pane that was open is closed silently.
                if (!isSensorSelected)
                {
                    if (IsGapDetailShow == false)
                    {
                        CMsgSrv.SysMsg("Select 1 sensor!", CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.ShowWin);
                    }

                    IsGapDetailShow = false;
                    return;
                }

                IsGapDetailShow = !IsGapDetailShow;

                if (IsGapDetailShow)
                {
                    // If the build fails, the method returns with the pane flag still set and
                    // without switching the tab; RefreshGapDetail has already shown its own error.
                    bool success = RefreshGapDetail();
                    if (!success)
                        return;
                    ActiveTab = 1;
                }
            }
            else if (paneName.Equals("ComparisonGraph"))
            {
                if (!isSensorSelected)
                {
                    if (IsComparisonGraphShow == false)
                    {
                        CMsgSrv.SysMsg("Select 1 sensor!", CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.ShowWin);
                    }

                    IsComparisonGraphShow = false;
                    return;
                }

                IsComparisonGraphShow = !IsComparisonGraphShow;

                if (IsComparisonGraphShow)
                {
                    bool success = RefreshComparisonGraph();
                    if (!success)
                        return;
                    // Hidden panes have no tab, so each hidden pane ahead of this one lowers the
                    // index by one. For example, comparison is tab 2 when detail is open and tab 1
                    // when detail is hidden.
                    int activeTab = 2;
                    if (IsGapDetailShow is false)
                        activeTab--;                    
                    ActiveTab = activeTab;
                }
            }
            else if (paneName.Equals("GapGraph"))
            {
                if (!isSensorSelected)
                {
                    if (this.IsGapGraphShow == false)
                    {
                        CMsgSrv.SysMsg("Select 1 or more sensor!", CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.ShowWin);
                    }

                    IsGapGraphShow = false;
                    return;
                }

                IsGapGraphShow = !IsGapGraphShow;

                if (IsGapGraphShow)
                {
                    // Unlike the detail and comparison panes, this one builds a series for every
                    // sensor in selectedItems, not only the first.
                    bool success = RefreshGapGraph(selectedItems);
                    if (!success)
                        return;
                    // Worked case: with detail hidden and comparison open, the gap graph index is
                    // 3 - 1 = 2.
                    int activeTab = 3;
                    if (IsGapDetailShow is false)
                        activeTab--;
                    if (IsComparisonGraphShow is false)
                        activeTab--;
                    
                    ActiveTab = activeTab;
                }
            }
            else if (paneName.Equals("ComparisonCorrelation"))
            {
                if (!isSensorSelected)
                {
                    if (this.IsComparisonCorrelationShow == false)
                    {
                        CMsgSrv.SysMsg("Select 1 or more sensor!", CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.ShowWin);
                    }

                    IsComparisonCorrelationShow = false;
                    return;
                }

                IsComparisonCorrelationShow = !IsComparisonCorrelationShow;

                if (IsComparisonCorrelationShow)
                {
                    bool success = RefreshComparisonCorrelation(selectedItems.ToList());
                    if (!success)
                        return;
                    // Worked case: with detail open, comparison hidden and gap graph open, the
                    // correlation index is 4 - 1 = 3.
                    int activeTab = 4;
                    if (IsGapGraphShow is false)
                        activeTab--;
                    if (IsComparisonGraphShow is false)
                        activeTab--;
                    if (IsGapDetailShow is false)
                        activeTab--;

                    ActiveTab = activeTab;
                }
            }
            else if (paneName.Equals("GapStatistics"))
            {
                if (!isSensorSelected)
                {
                    if (this.IsGapStatisticsShow == false)
                    {
                        CMsgSrv.SysMsg("Select 1 or more sensor!", CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.ShowWin);
                    }

                    IsGapStatisticsShow = false;
                    return;
                }

                IsGapStatisticsShow = !IsGapStatisticsShow;

                if (IsGapStatisticsShow)
                {
                    bool success = RefreshGapStatistics(selectedItems.ToList());
                    if (!success)
                        return;
                    // With only the statistics pane open, all four decrements apply and the index
                    // is 5 - 4 = 1, the first tab after the summary.
                    int activeTab = 5;
                    if (IsComparisonCorrelationShow is false)
                        activeTab--;
                    if (IsGapGraphShow is false)
                        activeTab--;
                    if (IsComparisonGraphShow is false)
                        activeTab--;
                    if (IsGapDetailShow is false)
                        activeTab--;
                    ActiveTab = activeTab;
                }
            }
        }

        /// <summary>
        /// Filters the cached summaries by SensorInfo.Type without reloading. It needs a prior
        /// summary load, because it builds the grid list from _allSummaryList. "All" shows a copy
        /// of the whole cached list.
        /// </summary>
        private void CategoryChanged(object parameter)
        {
            CurrentCategory = (string)parameter;

            if (CurrentCategory == "All")
            {
                CurrentSummaryList = new ObservableCollection<CHaGapSummaryInfo>(_allSummaryList);
                return;
            }

            CurrentSummaryList = new ObservableCollection<CHaGapSummaryInfo>(_allSummaryList.Where(s =>
                s.SensorInfo.Type == CurrentCategory));
        }

        /// <summary>
        /// Handles a change of event. The parameter is either a Window or a one-element array
        /// holding a Window; the window is disabled while the data reloads. RefreshCache passes its
        /// raw parameter here, so both shapes are accepted. Any other shape returns before the
        /// event is looked at.
        /// </summary>
        private async void SCADAEventChanged(object parameter)
        {
            Window progressDlgOwner;
            if (parameter is object[] objs)
            {
                if (objs.Length == 1 && objs[0] is Window)
                {
                    progressDlgOwner = (Window)objs[0];
                }
                else
                {
                    return;
                }
            }
            else if (parameter is Window)
            {
                progressDlgOwner = (Window)parameter;
            }
            else
            {
                return;
            }

            // set start date control state
            // if ondemond, set enabled = true, update start date with the local setting
            // if scadaevent, update start date with the selected event, and set enabled = false
            if (_curScadaEvent == null)
                return;

            // Selecting the on-demand sentinel only unlocks the date and restores the default
            // start date; no data is reloaded here. The load happens when the date command runs
            // StartDateChanged.
            if (_curScadaEvent.Name == "[On-Demand Query from Info360]")
            {
                IsDateEnabled = true;
                SetDefaultStartDate();
                return;
            }
            else
            {
                // Shows the event's start time in the locked date field; the summary service
                // itself receives the event object, not this date.
                StartDate = _curScadaEvent.StartTime;
                IsDateEnabled = false;
            }

            // open progress dialog
            ProgressDialog progDlg = new ProgressDialog("Loading data...", false)
            {
            };
            progDlg.Show();

            // Disabling the owner keeps the user from firing other commands while the awaited load
            // runs on the UI context.
            progressDlgOwner.IsEnabled = false;

            // the input date (in the UI) will be ignored, and use the one in the command parameter instead.
            await RefreshGapSummary("scadaevent");

            // based on show pane status, update panel
            if (IsGapDetailShow)
                RefreshGapDetail();

            // Panes are rebuilt in tab order from the cached selection, which RefreshGapSummary
            // has just remapped to the new summary objects. The return values are ignored, because
            // each builder reports its own errors.
            if (IsComparisonGraphShow)
                RefreshComparisonGraph();

            if (IsGapGraphShow)
                RefreshGapGraph(_selectedSummaryList);

            if (IsComparisonCorrelationShow)
                RefreshComparisonCorrelation(_selectedSummaryList);

            if (IsGapStatisticsShow)
                RefreshGapStatistics(_selectedSummaryList);

            // close progress dialog
            progDlg.Hide();
            // RefreshGapSummary and the pane builders catch their exceptions and show a message
            // instead of throwing, so control normally reaches the dialog cleanup and the
            // re-enabling of the owner.
            progDlg.Dispose();

            progressDlgOwner.IsEnabled = true;
        }

        /// <summary>
        /// An offset of 0 keeps the page number and rebuilds the rows with the new limit. For
        /// example, staying on page 3 after switching to 500 rows shows points 1000 to 1499.
        /// </summary>
        private void PageLimitChanged(object parameter)
        {
            GotoPage(0);
        }

        /// <summary>
        /// Stores the grid selection for the later pane refreshes. A null, non-list or empty
        /// selection returns early, so clearing the grid selection keeps the previous cache.
        /// </summary>
        private void GapDetailChanged(object parameter)
        {
            if (parameter is null)
                return;

            if (!(parameter is System.Collections.IList sourceList) || sourceList.Count == 0)
                return;

            _selectedSummaryList = sourceList.Cast<CHaGapSummaryInfo>().ToList();
        }

        /// <summary>
        /// Reloads the data for the chosen date. It expects a one-element array holding the owner
        /// Window and does nothing while the date is locked in event mode.
        /// </summary>
        private async void StartDateChanged(object parameter)
        {
            object[] paramArr = parameter as object[];
            if (paramArr is null || paramArr.Length != 1)
                return;

            Window progressDlgOwner = paramArr[0] as Window;
            if (progressDlgOwner == null)
                return;

            if (!IsDateEnabled)
                return;

            // open progress dialog
            ProgressDialog progDlg = new ProgressDialog("Loading data...", false)
            {
            };
            progDlg.Show();

            // save settings in data bag
            HxDll.Hx_DataBagSaveString(1, "LDA Options", "Gap Analysis Start Date",
                _startDate.ToString("yyyy-MM-dd"));

            // The date was just saved to the data bag under LDA Options as yyyy-MM-dd.
            // SetDefaultStartDate reads that entry first, so the choice is restored the next time
            // the on-demand event is picked.
            progressDlgOwner.IsEnabled = false;
            // The "ondemand" mode queries the data range derived from _startDate instead of using
            // the current event.
            await RefreshGapSummary("ondemand");

            // based on show pane status, update panel
            if (IsGapDetailShow)
                RefreshGapDetail();

            if (IsComparisonGraphShow)
                RefreshComparisonGraph();

            if (IsGapGraphShow)
                RefreshGapGraph(_selectedSummaryList);

            if (IsComparisonCorrelationShow)
                RefreshComparisonCorrelation(_selectedSummaryList);

            if (IsGapStatisticsShow)
                RefreshGapStatistics(_selectedSummaryList);

            // close progress dialog
            progDlg.Hide();
            progDlg.Dispose();

            progressDlgOwner.IsEnabled = true;
        }

        /// <summary>
        /// The parameter must be the owning gap analysis window. It is cast to Window here and to
        /// CHaWindowGapAnalysis after the dialog is accepted, and an owner of another type fails
        /// those casts.
        /// </summary>
        private void OpenQualityCategory(object parameter)
        {
            Window owner = (Window)parameter;

            CHaWindowGapAnalysisQuality windowQuality =
                new CHaWindowGapAnalysisQuality(QualityViewModel)
                {
                    Owner = owner
                };
            // The dialog receives the same QualityViewModel instance, so after an accepted dialog
            // the summary grid's items are refreshed to redraw its quality column.
            if (windowQuality.ShowDialog() == true)
            {
                // refresh quality column in summary table.
                ((CHaWindowGapAnalysis)owner).DataGridGapSummary.Items.Refresh();
            }
        }

        /// <summary>
        /// Opens the cache settings dialog and, when that dialog's view model reports NeedRefresh
        /// and the user agrees, reloads through the date path. That path returns at once while an
        /// event is selected, because the date is then locked.
        /// </summary>
        private void OpenCacheSettings(object parameter)
        {
            Window owner = (Window)parameter;

            CHaWindowCacheSetting windowCacheSetting = new CHaWindowCacheSetting()
            {
                Owner = owner
            };
            windowCacheSetting.ShowDialog();

            if (((CHaWindowCacheSettingViewModel)windowCacheSetting.DataContext).NeedRefresh)
            {
                if (CMsgSrv.SysMsg(
                        "Cache has been cleared. Do you want to refresh the dialog? \r\n(That will both update sensor datafrom Info360.com and simulation data)",
                        CHaMsgInfo.MsgType.Question,
                        CHaMsgInfo.MsgPlace.ShowWin, MsgBoxStyle.YesNo) == MsgBoxResult.Yes)
                {
                    // The owner is wrapped in a one-element array, the shape StartDateChanged
                    // requires.
                    StartDateChanged(new object[] { parameter });
                }
            }
        }

        /// <summary>
        /// After confirmation, reloads through whichever path matches the current mode. The event
        /// path gets the raw parameter, which SCADAEventChanged accepts as a bare Window.
        /// </summary>
        private void RefreshCache(object parameter)
        {
            // model cache only, sensor data cache doesn't have chance to be out of date.
            if (CMsgSrv.SysMsg(
                    "Do you want to refresh the model result? \r\n(That will update simulation data)",
                    CHaMsgInfo.MsgType.Question,
                    CHaMsgInfo.MsgPlace.ShowWin, MsgBoxStyle.YesNo) == MsgBoxResult.Yes)
            {
                if (IsDateEnabled)
                {
                    StartDateChanged(new object[] { parameter });
                }
                else
                {
                    SCADAEventChanged(parameter);
                }
            }
        }

        /// <summary>
        /// Loads the per-sensor summaries, caches them and rebuilds the category list, the filtered
        /// grid list and the cached selection. The "ondemand" mode queries a range derived from
        /// _startDate; any other string uses the current event. Any exception is shown as a
        /// message, and the lists assigned before the failure keep their new values.
        /// </summary>
        public async Task RefreshGapSummary(string mode = "ondemand")
        {
            try
            {
                CHaGapAnalysisSrv gapAnalysisSrv = new CHaGapAnalysisSrv();

                if(mode=="ondemand")
                {
                    // basic gap analysis chart procedures:
                    // 1. get user input
                    // 2. get data from info360
                    // 3. feed into model. if caching, pull model output from cache.
                    // 4. get gap summary

                    var endDates = gapAnalysisSrv.GetDataTime(_startDate, false);
                    // GetDataTime yields a pair of times used as the query range's two bounds. A
                    // null pair is turned into an exception so that it reaches the shared error
                    // message below.
                    if (endDates is null)
                        throw new Exception("Get output time error"); 
                    _allSummaryList =
                        await gapAnalysisSrv.GetGapAnalysisSummary(_sensors, endDates.Item1, endDates.Item2, _connMode);

                }
                else
                {
                    // The event path is synchronous and passes the whole current event to the
                    // service.
                    _allSummaryList = gapAnalysisSrv.GapAnalysisSummary(_sensors, _curScadaEvent);
                }

                // One entry per distinct sensor type in the new data, with "All" added at index 0.
                // A previously chosen category that no longer exists stays selected and then
                // filters to an empty list.
                SensorCategoryList = new ObservableCollection<string>(_allSummaryList
                    .Select(s => s.SensorInfo.Type).Distinct());
                SensorCategoryList.Insert(0, "All");

                // not to change the current category, refresh the summary list based on the
                // existing category
                if (string.IsNullOrWhiteSpace(CurrentCategory))
                {
                    CurrentCategory = "All";
                }

                // Reapplies the current category to the fresh data, the same filtering
                // CategoryChanged does.
                if (CurrentCategory == "All")
                {
                    CurrentSummaryList = new ObservableCollection<CHaGapSummaryInfo>(_allSummaryList);
                }
                else
                {
                    CurrentSummaryList = new ObservableCollection<CHaGapSummaryInfo>(_allSummaryList
                        .Where(s => s.SensorInfo.Type == CurrentCategory));
                }

                // show no sensor info
                if (CurrentSummaryList.Count == 0)
                {
                    // An empty filtered list ends the load here, before the selection is remapped,
                    // so _selectedSummaryList still refers to the previous load's objects.
                    CMsgSrv.SysMsg("No sensor data.", CHaMsgInfo.MsgType.Info,
                        CHaMsgInfo.MsgPlace.SysMsgWin, MsgBoxStyle.Information, false, true, "");
                    return;
                }

                // update selected items with the equivalent ones in the new list
                if (_selectedSummaryList != null)
                {
                    // Swaps each cached selection entry for its new summary object by matching
                    // SensorInfo.Id against the filtered list. For example, selected Ids {5, 9}
                    // with only 5 in the current category leave a one-item selection holding
                    // sensor 5's new summary.
                    _selectedSummaryList = CurrentSummaryList.Where(c => _selectedSummaryList.
                        Select(s => s.SensorInfo.Id).Contains(c.SensorInfo.Id)).ToList();
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
            }
        }

        /// <summary>
        /// Starting to load panel data. Cancelling from latter steps will not change the current UI status or data in the panel.
        /// </summary>
        /// <returns></returns>
        private bool RefreshGapDetail()
        {
            // this is repeatable, if not loading the changed values before refresh(the current sensor, startDate)
            try
            {
                // Only the first selected sensor is paged; without a selection the method returns
                // false without a message.
                if (_selectedSummaryList == null || _selectedSummaryList.Count == 0)
                    return false;

                CHaGapSummaryInfo gapSummaryInfo = _selectedSummaryList[0];

                IList<CHaGapDetailInfo> detailList = new List<CHaGapDetailInfo>();

                // i counts every measured point, including skipped ones, so the page window is
                // measured over the sensor's whole series.
                int i = 0;
                int n = PageLimit;

                foreach (CHaDateTimeValue sensorData in gapSummaryInfo.SensorData.Data)
                {
                    // Worked case: with limit 200 on page 2, points 0 to 199 are skipped, 200 to
                    // 399 become rows, and every later point is skipped but still walked.
                    if (i < (GapDetailPage - 1) * n || i >= GapDetailPage * n)
                    {
                        i++;
                        continue;
                    }

                    CHaGapDetailInfo gapDetailInfo = new CHaGapDetailInfo();

                    gapDetailInfo.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapDetailInfo.MeasuredValue = sensorData.Value;

                    // Looks for a modeled point with exactly the same timestamp, scanning the
                    // whole modeled series for each row. When none exists the modeled value is 0,
                    // so the difference becomes the negated measured value.
                    var matchingModelValue = gapSummaryInfo.ModelData.Data.Where(
                        md => md.DateTime == sensorData.DateTime).FirstOrDefault();
                    if (matchingModelValue != null)
                    {
                        gapDetailInfo.ModeledValue = matchingModelValue.Value;
                    }
                    else
                    {
                        gapDetailInfo.ModeledValue = 0;
                    }

                    // Difference is modeled minus measured; for example, modeled 12.5 and measured
                    // 10 give 2.5.
                    gapDetailInfo.Difference = gapDetailInfo.ModeledValue
                                               - gapDetailInfo.MeasuredValue;
                    gapDetailInfo.Time = sensorData.DateTime;

                    detailList.Add(gapDetailInfo);
                    i++;
                }

                // Because this method also sets the detail flag and tab 1, every call to it,
                // including those from GotoPage and the reload handlers, brings the detail pane
                // forward.
                GapDetailList = new ObservableCollection<CHaGapDetailInfo>(detailList);
                IsGapDetailShow = true;
                ActiveTab = 1;

                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
                return false;
            }
        }

        /// <summary>
        /// Builds the two-line comparison chart, modeled then measured, for the first selected
        /// sensor. It returns false without a message when nothing is selected.
        /// </summary>
        private bool RefreshComparisonGraph()
        {
            try
            {
                // this is repeatable, if not loading the changed values before refresh(the current sensor, startDate)
                if (_selectedSummaryList == null || _selectedSummaryList.Count == 0)
                    return false;

                CHaGapSummaryInfo gapSummaryInfo = _selectedSummaryList[0];

                // The Y title takes the form "Type (Unit)" for the plotted sensor.
                AxisTitleY = gapSummaryInfo.SensorInfo.Type + " (" + gapSummaryInfo.SensorInfo.Unit + ")";

                ComparisonGraphSeries = new List<CHaComparisonGraphSeries>()
                {
                    new CHaComparisonGraphSeries()
                    {
                        LineType = "Modeled",
                        Data = gapSummaryInfo.ModelData.Data
                    },
                    new CHaComparisonGraphSeries()
                    {
                        LineType = "Measured",
                        Data = gapSummaryInfo.SensorData.Data
                    }
                };

                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
                return false;
            }
        }

        /// <summary>
        /// Builds one difference series per sensor, modeled minus measured, using only the
        /// timestamps present in both series. Measured points without a modeled point at the same
        /// time are dropped. For example, modeled 8 and measured 5 at the same time give 3.
        /// </summary>
        private bool RefreshGapGraph(IList<CHaGapSummaryInfo> gapSummaryList)
        {
            if (gapSummaryList == null || gapSummaryList.Count == 0)
                return false;

            try
            {
                // The axis title is taken from the first sensor even when several sensors of other
                // types are plotted.
                AxisTitleY = gapSummaryList[0].SensorInfo.Type + " (" + gapSummaryList[0].SensorInfo.Unit + ")";

                GapGraphSeries = new ObservableCollection<CHaGapGraphSeries>();

                foreach (CHaGapSummaryInfo gapSummaryInfo in gapSummaryList)
                {
                    CHaGapGraphSeries gapGraphSeries = new CHaGapGraphSeries();

                    gapGraphSeries.SensorInfo = gapSummaryInfo.SensorInfo;

                    // calculate difference series
                    List<CHaDateTimeValue> diffSeriesData = new List<CHaDateTimeValue>();

                    // The walk follows the modeled series, so the difference series keeps the
                    // modeled timestamps' order.
                    foreach (CHaDateTimeValue modelData in gapSummaryInfo.ModelData.Data)
                    {
                        var matchingSensorValue = gapSummaryInfo.SensorData.Data.Where(
                            sd => sd.DateTime == modelData.DateTime).FirstOrDefault();

                        if (matchingSensorValue != null)
                        {
                            diffSeriesData.Add(new CHaDateTimeValue()
                            {
                                DateTime = modelData.DateTime,
                                Value = modelData.Value - matchingSensorValue.Value
                            });
                        }
                    }

                    gapGraphSeries.DifferenceData = diffSeriesData.ToArray();

                    GapGraphSeries.Add(gapGraphSeries);
                }

                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
                return false;
            }
        }

        /// <summary>
        /// Moves the detail page by a signed offset taken from the command parameter, for example
        /// -1, +1, or 0 to reload the same page. Prev is enabled past page 1; Next is enabled
        /// exactly when the rebuilt page came back full.
        /// </summary>
        private void GotoPage(object parameter)
        {
            var v = Convert.ToInt32(parameter);
            GapDetailPage += v;
            RefreshGapDetail();
            CanPagePrev = GapDetailPage > 1;
            CanPageNext = GapDetailList != null && GapDetailList.Count() == PageLimit;
        }

        /// <summary>
        /// Builds the scatter data for measured against modeled values. The first series is a
        /// reference line from (0,0) to (max,max), where max is the largest modeled value of the
        /// first sensor. Each sensor then adds the value pairs that share a timestamp. An empty
        /// modeled series makes Max throw, which the catch below reports.
        /// </summary>
        private bool RefreshComparisonCorrelation(IList<CHaGapSummaryInfo> gapSummaryList)
        {
            if (gapSummaryList == null || gapSummaryList.Count == 0)
                return false;

            try
            {
                AxisTitleX = "Measured (" + gapSummaryList[0].SensorInfo.Unit + ")";
                AxisTitleY = "Modeled (" + gapSummaryList[0].SensorInfo.Unit + ")";

                // The reference line is added before the sensor series, so it always sits at index
                // 0 of the collection.
                ComparisonCorrelationSeries = new ObservableCollection<CHaComparasionCorrelationSeries>();

                // Output slope line
                double maxValue = gapSummaryList[0].ModelData.Data.Max(md => md.Value);
                CHaComparasionCorrelationSeries slopelineSeries = new CHaComparasionCorrelationSeries();
                slopelineSeries.IsLine = true;
                // to avoid diagonal line parallel to base 2d line; xy range both 0; xy range both max point
                List<CHaComparasionSeriesData> slopelineSeriesData = new List<CHaComparasionSeriesData>()
                {
                    new CHaComparasionSeriesData()
                    {
                        // Both ends have equal coordinates, so the reference line is the diagonal
                        // where modeled equals measured; for example, a max of 40 gives the
                        // segment (0,0) to (40,40).
                        ModelValue = 0, SensorValue = 0
                    },
                    new CHaComparasionSeriesData()
                    {
                        ModelValue = maxValue, SensorValue = maxValue
                    }
                };
                slopelineSeries.SeriesData = slopelineSeriesData.ToArray();
                this.ComparisonCorrelationSeries.Add(slopelineSeries);

                // Output data spots
                foreach (CHaGapSummaryInfo gapSummaryInfo in gapSummaryList)
                {
                    CHaComparasionCorrelationSeries correlationSeries =
                        new CHaComparasionCorrelationSeries();

                    correlationSeries.SensorInfo = gapSummaryInfo.SensorInfo;

                    List<CHaComparasionSeriesData> seriesData = new List<CHaComparasionSeriesData>();

                    // A pair is kept only when a measured point has exactly the modeled point's
                    // timestamp. For example, modeled 12 and measured 10 at the same time give a
                    // point plotted at measured 10 and modeled 12.
                    foreach (CHaDateTimeValue modelData in gapSummaryInfo.ModelData.Data)
                    {
                        CHaComparasionSeriesData correlationSeriesEach =
                            new CHaComparasionSeriesData();

                        // try to find the sensor value with the same date
                        var matchingSensorValue = gapSummaryInfo.SensorData.Data.Where(
                            sd => sd.DateTime == modelData.DateTime).FirstOrDefault();

                        if (matchingSensorValue != null)
                        {
                            correlationSeriesEach.DateTime = modelData.DateTime;
                            correlationSeriesEach.ModelValue = modelData.Value;
                            correlationSeriesEach.SensorValue = matchingSensorValue.Value;
                            seriesData.Add(correlationSeriesEach);
                        }
                    }

                    correlationSeries.SeriesData = seriesData.ToArray();

                    ComparisonCorrelationSeries.Add(correlationSeries);
                }


                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
                return false;
            }
        }

        /// <summary>
        /// Copies the precomputed statistics of each sensor into chart rows. Each sensor adds 5
        /// value rows (Min, Max, Avg, Std Dev, RMSD) and 6 percentage rows (Min, Max, Avg, Std Dev,
        /// NRMSD, RSR), so 3 sensors give 15 and 18 rows.
        /// </summary>
        private bool RefreshGapStatistics(IList<CHaGapSummaryInfo> gapSummaryList)
        {
            try
            {
                if (gapSummaryList == null || gapSummaryList.Count == 0)
                    return false;

                AxisTitleY = gapSummaryList[0].SensorInfo.Type + " (" + gapSummaryList[0].SensorInfo.Unit + ")";

                GapStatisticsValueSeries = new ObservableCollection<CHaGapStatisticsSeries>();
                GapStatisticsPercentageSeries = new ObservableCollection<CHaGapStatisticsSeries>();

                foreach (CHaGapSummaryInfo gapSummaryInfo in gapSummaryList)
                {
                    CHaGapStatisticsSeries gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    // The unit in every sensor's labels comes from the first sensor in the list,
                    // so all sensors share the same Index labels.
                    gapStatisticsSeries.Index = "Min (" + gapSummaryList[0].SensorInfo.Unit + ")";
                    gapStatisticsSeries.Value = gapSummaryInfo.Min;
                    gapStatisticsSeries.IsPercentage = false;
                    GapStatisticsValueSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Max (" + gapSummaryList[0].SensorInfo.Unit + ")";
                    gapStatisticsSeries.Value = gapSummaryInfo.Max;
                    gapStatisticsSeries.IsPercentage = false;
                    GapStatisticsValueSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Avg (" + gapSummaryList[0].SensorInfo.Unit + ")";
                    gapStatisticsSeries.Value = gapSummaryInfo.Avg;
                    gapStatisticsSeries.IsPercentage = false;
                    GapStatisticsValueSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Std Dev";
                    gapStatisticsSeries.Value = gapSummaryInfo.StdDev;
                    gapStatisticsSeries.IsPercentage = false;
                    GapStatisticsValueSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "RMSD";
                    gapStatisticsSeries.Value = gapSummaryInfo.RMSD;
                    gapStatisticsSeries.IsPercentage = false;
                    GapStatisticsValueSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Min (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.PercentMin;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Max (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.PercentMax;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Avg (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.PercentAvg;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "Std Dev (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.PercentStdDev;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "NRMSD (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.NRMSD;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);

                    gapStatisticsSeries = new CHaGapStatisticsSeries();
                    gapStatisticsSeries.SensorName = gapSummaryInfo.SensorInfo.Name;
                    gapStatisticsSeries.Index = "RSR (%)";
                    gapStatisticsSeries.Value = gapSummaryInfo.RSR;
                    gapStatisticsSeries.IsPercentage = true;
                    GapStatisticsPercentageSeries.Add(gapStatisticsSeries);
                }


                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Loading gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.ShowWin);
                return false;
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Binds every command, sets the quality defaults, reads the timezone label and loads the
        /// event list. If the live data service is not registered it returns after the quality
        /// defaults, leaving the timezone label, the event list and the current event unset.
        /// </summary>
        private void InitSettings()
        {
            // window UI control
            SetPanelVisibilityCommand = new RelayCommand(SetPanelVisibility);
            ChangeCategoryCommand = new RelayCommand(CategoryChanged);
            ChangeGapDetailCommand = new RelayCommand(GapDetailChanged);
            ChangeStartDateCommand = new RelayCommand(StartDateChanged);
            OpenQualityCategoryCommand = new RelayCommand(OpenQualityCategory);
            OpenCacheSettingsCommand = new RelayCommand(OpenCacheSettings);
            RefreshCacheCommand = new RelayCommand(RefreshCache);
            GotoPageCommand = new RelayCommand(GotoPage);
            SCADAEventChangedCommand = new RelayCommand(SCADAEventChanged);
            PageLimitChangedCommand = new RelayCommand(PageLimitChanged);

            //InitCategorySelection
            _qualityViewModel = new CHaWindowGapAnalysisQualityViewModel();
            // These are the default thresholds handed to the quality dialog through
            // QualityViewModel.
            _qualityViewModel.FairMax = 30;
            _qualityViewModel.FairMin = 10;

            // this is determined by login tenant. If it's from PI, show timezone; otherwise, show local time
            CHaLiveDataSrv liveDataSrv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (liveDataSrv == null)
                return;
            IDictionary<string, string> tenantInfo = liveDataSrv.GetTenantInfo();
            // A "timezone" entry in the tenant info is shown as given; without it the label
            // reports local time.
            if (tenantInfo.ContainsKey("timezone"))
            {
                _timezone = "Current Timezone: " + tenantInfo["timezone"];
            }
            else
            {
                _timezone = "Current Timezone: Local Time";
            }

            // at this stage, it just load available events from config file. It have to be
            // stored separately for each org, so after the login page, the initial config should be
            // the defualt config, and storing/loading should be done when user changes/opens
            CHaSCADAEventSrv scadaEventSrv = new CHaSCADAEventSrv();
            IList<CHaSCADAEventItem> eventItems = scadaEventSrv.LoadEventItems();

            // A null result from the event service is treated as an empty list, so the on-demand
            // sentinel is always available.
            if (eventItems == null)
                eventItems = new List<CHaSCADAEventItem>();

            CHaSCADAEventItem onDemandEvent = new CHaSCADAEventItem()
            {
                Name = "[On-Demand Query from Info360]"
            };

            // The sentinel goes to index 0, ahead of any configured events, and SCADAEventChanged
            // recognises it by its exact Name.
            eventItems.Insert(0, onDemandEvent);

            SCADAEventList = new ObservableCollection<CHaSCADAEventItem>(eventItems);

            // With real events present, the one whose name matches the service's active event is
            // selected; with no active event or no match, CurrentSCADAEvent stays null. With only
            // the sentinel, the sentinel is selected. Setting the property here does not run
            // SCADAEventChanged, so no data is loaded yet.
            if (eventItems.Count > 1)
            {
                // set active event, or ondemand event
                var activeEvent = scadaEventSrv.GetActiveEvent();
                if (activeEvent != null)
                    CurrentSCADAEvent = eventItems.Where(e => e.Name.Equals(activeEvent.Name)).FirstOrDefault();
            }
            else
            {
                CurrentSCADAEvent = eventItems[0];
            }
        }

        /// <summary>
        /// Picks the start date from three sources in order: the date saved by StartDateChanged,
        /// then the model start date under SCADA Options, then today. A stored string that
        /// Convert.ToDateTime cannot parse throws a FormatException.
        /// </summary>
        private void SetDefaultStartDate()
        {
            // first try to get LDA grid start date, and then try to get model startdate in the SCADA options,
            // and last get the today
            string startDateString = HxDll.DataBagGetString(1, "LDA Options", "Gap Analysis Start Date", "");

            if (!string.IsNullOrEmpty(startDateString))
            {
                StartDate = Convert.ToDateTime(startDateString);
                return;
            }

            startDateString = HxDll.DataBagGetString(1, "SCADA Options", "LDA Model Start Date", "");

            if (!string.IsNullOrEmpty(startDateString))
            {
                StartDate = Convert.ToDateTime(startDateString);
                return;
            }

            // DateTime.Today has a midnight time part, matching the date-only strings read from
            // the data bag.
            StartDate = DateTime.Today;
        }

        #endregion
    }
}
