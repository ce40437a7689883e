/*
 * View model for a gap-analysis quality dialog that edits a fair-range minimum and maximum and
 * closes the dialog with a positive result on save.
 */
using ZentaRio.HaLiveDataSrv.MVVMBase;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public class CHaWindowGapAnalysisQualityViewModel : CHaViewModelBase
    {
        private double _originFairMin;
        private double _originFairMax;
        private double _fairMin;
        private double _fairMax;
        public CHaWindowGapAnalysisQualityViewModel()
        {
            // Records the backing values as they stand at construction, before any binding sets
            // FairMin or FairMax.
            _originFairMax = FairMax;
            _originFairMin = FairMin;
            SaveSettingCommand = new RelayCommand(SaveSetting);
        }
        public double FairMin
        {
            get
            {
                return _fairMin;
            }
            set
            {
                _fairMin = value;
                RaisePropertyChanged("FairMin");
            }
        }
        public double FairMax
        {
            get
            {
                return _fairMax;
            }
            set
            {
                _fairMax = value;
                RaisePropertyChanged("FairMax");
            }
        }
        public RelayCommand SaveSettingCommand { get; set; }
        /// <summary>
        /// The parameter must be the dialog Window. Setting DialogResult to true reports success to
        /// the caller that showed it modally, and Close then ends the dialog.
        /// </summary>
        public void SaveSetting(object parameter)
        {
            ((Window)parameter).DialogResult = true;
            ((Window)parameter).Close();
        }
    }
}
