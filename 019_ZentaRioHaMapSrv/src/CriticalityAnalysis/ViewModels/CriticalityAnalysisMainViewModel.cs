using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;


using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Obvebex.Common.Core;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.ViewModels
{
    /// <summary>
    /// Parent view model that owns the three tab view models and counts how often each tab is
    /// switched to.
    /// </summary>
    public class CriticalityAnalysisMainViewModel : ViewModelBase
    {
        public CriticalityAnalysisDataImportViewModel DataImportViewModel { get; private set; }
        public CriticalityAnalysisIsolationViewModel IsolationViewModel { get; private set; }
        public CriticalityAnalysisConfigureViewModel ConfigureViewModel { get; private set; }

        // Add public properties to expose the indexes
        public int DataTabIndex
        {
            // Tab indexes are plain numbers fixed in the constructor; they must match the order of
            // the tabs in the view.
            get { return GetProperty(() => DataTabIndex); }
            set { SetProperty(() => DataTabIndex, value); }
        }

        public int IsolationImpactTabIndex
        {
            get { return GetProperty(() => IsolationImpactTabIndex); }
            set { SetProperty(() => IsolationImpactTabIndex, value); }
        }

        public int ConfigurationTabIndex
        {
            get { return GetProperty(() => ConfigurationTabIndex); }
            set { SetProperty(() => ConfigurationTabIndex, value); }
        }

        // Track actual user clicks on tabs with a private counter
        private int _dataTabClickCount = 0;
        private int _isolationImpactTabClickCount = 0;
        private int _configurationTabClickCount = 0;
        /// <summary>
        /// -1 means no tab has been counted yet, so the first switch to any tab counts.
        /// </summary>
        private int _previousTabIndex = -1; // Store the previous tab ID


        // Add a constructor to initialize tab indexes
        public CriticalityAnalysisMainViewModel(IDictionary<string, object> viewModels)
        {

            // Set the initial tab indexes based on the TabControl structure
            ActiveTabIndex = 0;  // Default selected tab
            // Set before ActiveTabIndex is read elsewhere; ActiveTabIndex = 0 above counts nothing
            // because the old value is already 0.
            DataTabIndex = 0;    // Data tab index
            IsolationImpactTabIndex = 1; // Isolation Impact tab index
            ConfigurationTabIndex = 2;   // Configuration tab index
            // The indexer throws KeyNotFoundException if a key is absent; a value of the wrong
            // type gives null and is skipped below.
            DataImportViewModel = viewModels["DataImportViewModel"] as CriticalityAnalysisDataImportViewModel;
            if (DataImportViewModel != null)
            {
                ((ISupportParentViewModel)DataImportViewModel).ParentViewModel = this;
                // The same "MainWindow" entry is shared by the data import and configure view
                // models.
                DataImportViewModel.ParentWindow = viewModels["MainWindow"] as Window;
            }

            // The isolation view model gets no ParentWindow, unlike the other two.
            IsolationViewModel = viewModels["IsolationViewModel"] as CriticalityAnalysisIsolationViewModel;
            if (IsolationViewModel != null)
            {
                ((ISupportParentViewModel)IsolationViewModel).ParentViewModel = this;
            }

            ConfigureViewModel = viewModels["ConfigureViewModel"] as CriticalityAnalysisConfigureViewModel;
            if (ConfigureViewModel != null)
            {
                ((ISupportParentViewModel)ConfigureViewModel).ParentViewModel = this;
                ConfigureViewModel.ParentWindow = viewModels["MainWindow"] as Window;
            }
        }

        public int ActiveTabIndex
        {
            get { return GetProperty(() => ActiveTabIndex); }
            set
            {
                // The old value is read before SetProperty so the comparison below sees the value
                // being replaced.
                int oldIndex = GetProperty(() => ActiveTabIndex);
                // SetProperty raises change notification only when the value actually differs.
                SetProperty(() => ActiveTabIndex, value);

                // Count as a click only if this is a different tab than before
                // and it differs from the previously counted tab
                if (oldIndex != value && _previousTabIndex != value)
                {
                    // Track clicks for different tabs
                    switch (value)
                    {
                        case 0: // Data tab
                            _dataTabClickCount++;
                            break;
                        case 1: // Isolation Impact tab
                            _isolationImpactTabClickCount++;
                            break;
                        case 2: // Configuration tab
                            _configurationTabClickCount++;
                            break;
                    }

                    // Only indexes 0 to 2 increment a counter, but any other value is still stored
                    // here.
                    _previousTabIndex = value;
                }
            }
        }

        // Public properties to access the click counts
        public int DataTabClickCount { get { return _dataTabClickCount; } }
        public int IsolationImpactTabClickCount { get { return _isolationImpactTabClickCount; } }
        public int ConfigurationTabClickCount { get { return _configurationTabClickCount; } }

        // Property to get all click count statistics
        public IDictionary<string, int> TabClickCounts
        {
            get
            {
                // A new dictionary is built on each read, so it is a snapshot that later clicks do
                // not change.
                return new Dictionary<string, int>
                {
                    { "DataTab", _dataTabClickCount },
                    { "IsolationImpactTab", _isolationImpactTabClickCount },
                    { "ConfigurationTab", _configurationTabClickCount }
                };
            }
        }

        /// <summary>
        /// The handler has an empty body, so window load triggers nothing here.
        /// </summary>
        [Command]
        public async void WindowLoaded(RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Grid settings are saved only for the isolation view model; the call is skipped when it
        /// is null.
        /// </summary>
        [Command]
        public void WindowClosing(CancelEventArgs e)
        {
            // Save grid settings if needed
            IsolationViewModel?.SaveIsolationTableSettings();

        }

        // 添加方法切换隔离区域表格
        public async Task SwitchIsolationTable(string tag)
        {
            // 先切换到隔离影响标签页
            ActiveTabIndex = IsolationImpactTabIndex;

            // 然后设置ViewModel表格类型
            if (IsolationViewModel != null)
            {
                // The tab is switched before the table, so the switch counts as a click even if
                // SwitchTable fails.
                await IsolationViewModel.SwitchTable(tag);
            }
        }
    }
}
