/*
 * Holds the settings for a criticality analysis run in one bindable object. It covers distance and
 * pipe-size thresholds, a simulation window, pressure and velocity limits, run mode, three themes,
 * task check states and timestamps, chosen isolation areas and column display switches. Every
 * property setter stores the incoming value and then calls OnPropertyChanged, which raises
 * PropertyChanged with the property's own name. Anything bound to this object is told of each
 * assignment and can re-read the value. The class does no validation, parsing or cross-checking
 * between properties, so callers own the meaning and range of every value.
 */
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Models
{
    /// <summary>
    /// Plain state holder with change notification. No setter compares the old and new values, so
    /// assigning the same value twice raises PropertyChanged twice.
    /// </summary>
    public class CriticalityConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// The numeric thresholds are nullable, so null stays distinct from zero. A value of 0 is
        /// stored and reported as 0, and a null is passed on as null.
        /// </summary>
        private double? _valveToPipeDistance;
        private double? _valveToNodeDistance;
        private double? _customerToPipeDistance;
        private double? _maxPipeSize;
        private double? _restrictAllocatePipeSelection;
        private DateTime? _startTime;
        private int? _duration;
        private double? _lowPressure;
        private double? _highPressure;
        private double? _highVelocity;
        /// <summary>
        /// RunMode is free text. No allowed set of values is checked here.
        /// </summary>
        private string _runMode;
        private CriticalityTheme _valveTheme;
        private CriticalityTheme _pipeSegmentTheme;
        private CriticalityTheme _isolationAreaTheme;
        /// <summary>
        /// The task check states are bool?, giving three states. A consumer can tell null (never
        /// set) apart from an explicit false.
        /// </summary>
        private bool? _isSystemValveGeospatialReviewChecked;
        private bool? _isSystemValvePipeSplitChecked;
        private bool? _isCustomerPointGeospatialReviewChecked;
        private bool? _isExtendedNetworkCreationChecked;
        private bool? _isIsolationAreaTracingChecked;
        /// <summary>
        /// Starts as an empty list, so the getter returns an empty list rather than null before any
        /// assignment.
        /// </summary>
        private List<string> _selectedIsolationAreas = new List<string>();
        private bool _isShowInputColumns;
        private bool _isShowSpatialColumns;
        private bool _isShowSimulationColumns;
        /// <summary>
        /// Task timestamps are kept as strings exactly as assigned. Nothing here parses or formats
        /// them, so their format is set by whoever writes them.
        /// </summary>
        private string _systemValveGeospatialReviewTaskTimestamp;
        private string _systemValvePipeSplitTaskTimestamp;
        private string _customerPointGeospatialReviewTaskTimestamp;
        private string _extendedNetworkCreationTaskTimestamp;
        private string _isolationAreaTracingTaskTimestamp;
        private string _selectedThemeType;

        public double? ValveToPipeDistance 
        { 
            get => _valveToPipeDistance;
            set 
            { 
                _valveToPipeDistance = value;
                // Raising the notification after the field is written means a handler that reads
                // ValveToPipeDistance sees the new value.
                OnPropertyChanged();
            }
        }

        public double? ValveToNodeDistance 
        { 
            get => _valveToNodeDistance;
            set 
            { 
                _valveToNodeDistance = value;
                OnPropertyChanged();
            }
        }

        public double? CustomerToPipeDistance 
        { 
            get => _customerToPipeDistance;
            set 
            { 
                _customerToPipeDistance = value;
                OnPropertyChanged();
            }
        }

        public double? MaxPipeSize 
        { 
            get => _maxPipeSize;
            set 
            { 
                _maxPipeSize = value;
                OnPropertyChanged();
            }
        }

        public double? RestrictAllocatePipeSelection 
        { 
            get => _restrictAllocatePipeSelection;
            set 
            { 
                _restrictAllocatePipeSelection = value;
                OnPropertyChanged();
            }
        }

        public DateTime? StartTime 
        { 
            get => _startTime;
            set 
            { 
                _startTime = value;
                // The DateTime is stored as given, with no conversion of its Kind and no check
                // against Duration.
                OnPropertyChanged();
            }
        }

        public int? Duration 
        { 
            get => _duration;
            set 
            { 
                // Duration is not range-checked, so zero or negative numbers are kept as they are.
                _duration = value;
                OnPropertyChanged();
            }
        }

        public double? LowPressure 
        { 
            get => _lowPressure;
            set 
            { 
                _lowPressure = value;
                OnPropertyChanged();
            }
        }

        public double? HighPressure 
        { 
            get => _highPressure;
            set 
            { 
                _highPressure = value;
                OnPropertyChanged();
            }
        }

        public double? HighVelocity 
        { 
            get => _highVelocity;
            set 
            { 
                _highVelocity = value;
                OnPropertyChanged();
            }
        }

        public string RunMode 
        { 
            get => _runMode;
            set 
            { 
                _runMode = value;
                OnPropertyChanged();
            }
        }

        public CriticalityTheme ValveTheme 
        { 
            get => _valveTheme;
            set 
            { 
                // Only replacing the whole theme object raises a notification here. Changes made
                // inside an existing CriticalityTheme raise nothing on this class.
                _valveTheme = value;
                OnPropertyChanged();
            }
        }

        public CriticalityTheme PipeSegmentTheme 
        { 
            get => _pipeSegmentTheme;
            set 
            { 
                _pipeSegmentTheme = value;
                OnPropertyChanged();
            }
        }

        public CriticalityTheme IsolationAreaTheme 
        { 
            get => _isolationAreaTheme;
            set 
            { 
                _isolationAreaTheme = value;
                OnPropertyChanged();
            }
        }

        public bool? IsSystemValveGeospatialReviewChecked 
        { 
            get => _isSystemValveGeospatialReviewChecked;
            set 
            { 
                _isSystemValveGeospatialReviewChecked = value;
                OnPropertyChanged();
            }
        }

        public bool? IsSystemValvePipeSplitChecked 
        { 
            get => _isSystemValvePipeSplitChecked; 
            set 
            { 
                _isSystemValvePipeSplitChecked = value;
                OnPropertyChanged();
            }
        }
        public bool? IsCustomerPointGeospatialReviewChecked 
        { 
            get => _isCustomerPointGeospatialReviewChecked; 
            set 
            { 
                _isCustomerPointGeospatialReviewChecked = value;
                OnPropertyChanged();
            }
        }

        public bool? IsExtendedNetworkCreationChecked 
        { 
            get => _isExtendedNetworkCreationChecked; 
            set 
            { 
                _isExtendedNetworkCreationChecked = value;
                OnPropertyChanged();
            }
        }

        public bool? IsIsolationAreaTracingChecked 
        { 
            get => _isIsolationAreaTracingChecked; 
            set 
            { 
                _isIsolationAreaTracingChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These column switches are plain bool, not nullable, so they default to false until set.
        /// </summary>
        public bool IsShowInputColumns 
        { 
            get => _isShowInputColumns; 
            set 
            { 
                _isShowInputColumns = value;
                OnPropertyChanged();
            }
        }

        public bool IsShowSpatialColumns
        {
            get => _isShowSpatialColumns;
            set 
            { 
                _isShowSpatialColumns = value;
                OnPropertyChanged();
            }
        }

        public bool IsShowSimulationColumns 
        { 
            get => _isShowSimulationColumns; 
            set 
            { 
                _isShowSimulationColumns = value;
                OnPropertyChanged();
            }
        }

        public List<string> SelectedIsolationAreas 
        { 
            get => _selectedIsolationAreas;
            set 
            { 
                // A null assignment is replaced with a new empty list, so this property never
                // returns null. Adding to or removing from the returned list raises no
                // notification; only assigning a list does.
                _selectedIsolationAreas = value ?? new List<string>();
                OnPropertyChanged();
            }
        }

        public string SystemValveGeospatialReviewTaskTimestamp 
        { 
            get => _systemValveGeospatialReviewTaskTimestamp; 
            set 
            { 
                _systemValveGeospatialReviewTaskTimestamp = value;
                OnPropertyChanged();
            }
        }

        public string SystemValvePipeSplitTaskTimestamp 
        { 
            get => _systemValvePipeSplitTaskTimestamp; 
            set 
            { 
                _systemValvePipeSplitTaskTimestamp = value;
                OnPropertyChanged();
            }
        }

        public string CustomerPointGeospatialReviewTaskTimestamp 
        { 
            get => _customerPointGeospatialReviewTaskTimestamp; 
            set 
            { 
                _customerPointGeospatialReviewTaskTimestamp = value;
                OnPropertyChanged();
            }
        }

        public string ExtendedNetworkCreationTaskTimestamp 
        { 
            get => _extendedNetworkCreationTaskTimestamp; 
            set 
            { 
                _extendedNetworkCreationTaskTimestamp = value;
                OnPropertyChanged();
            }
        }

        public string IsolationAreaTracingTaskTimestamp 
        { 
            get => _isolationAreaTracingTaskTimestamp; 
            set 
            { 
                _isolationAreaTracingTaskTimestamp = value;
                OnPropertyChanged();
            }
        }

        public string SelectedThemeType 
        { 
            get => _selectedThemeType; 
            set 
            { 
                _selectedThemeType = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setting MaxPipeSize raises
        /// PropertyChanged with "MaxPipeSize". With no subscribers, the null-conditional call does
        /// nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
