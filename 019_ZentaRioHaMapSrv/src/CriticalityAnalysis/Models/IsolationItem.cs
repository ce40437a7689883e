/*
 * Holds the summary figures for one isolation area as a bindable row: its name, customer and
 * key-customer counts, total demand, valve count and main length. Each setter stores the value and
 * raises PropertyChanged for that property, so a grid bound to a list of these items updates one
 * cell at a time. None of the values is validated or derived from another.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Models
{
    public class IsolationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The figures are nullable, so a missing figure stays null rather than becoming 0.
        /// </summary>
        private string _name;
        private int? _customerCount;
        private int? _keyCustomerCount;
        private double? _totalDemand;
        private int? _valveCount;
        private double? _mainLength;

        public string Name 
        { 
            get => _name; 
            set 
            { 
                _name = value;
                OnPropertyChanged();
            }
        }
        public int? CustomerCount 
        { 
            get => _customerCount;
            set 
            { 
                // Counts are not checked, so negative numbers are stored as given.
                _customerCount = value;
                OnPropertyChanged();
            }
        }
        public int? KeyCustomerCount 
        { 
            get => _keyCustomerCount; 
            set 
            { 
                _keyCustomerCount = value;
                OnPropertyChanged();
            }
        }
        public double? TotalDemand 
        { 
            get => _totalDemand;
            set 
            { 
                // TotalDemand and MainLength are kept as double with no unit conversion or
                // rounding.
                _totalDemand = value;
                OnPropertyChanged();
            }
        }
        public int? ValveCount  
        { 
            get => _valveCount; 
            set 
            { 
                _valveCount = value;
                OnPropertyChanged();
            }
        }
        public double? MainLength 
        { 
            get => _mainLength; 
            set 
            { 
                _mainLength = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name, so setting ValveCount raises
        /// PropertyChanged with "ValveCount". With no handlers attached, the call does nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
