/*
 * Stores the settings of one standard sub-theme, extending SubTheme. These cover source and
 * renderer codes, a color range between two color strings, and a size range. They also cover a
 * break count and a collection of DisplayDataBreaker entries, value formatting, label and symbol
 * switches, and flow-arrow options. Most properties write a private field and then call the
 * inherited OnPropertyChanged with their own name, but a few are auto-properties that make no such
 * call. No property validates its value or reads another, so keeping values consistent is left to
 * callers.
 */
using Obvebex.DataAccess;
using System.Collections.ObjectModel;

#nullable disable
namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models
{
    public class StandardSubTheme : SubTheme
    {
        /// <summary>
        /// Only the matching setter writes each backing field, so the OnPropertyChanged call
        /// happens only when a value goes through its property.
        /// </summary>
        private int _srcType;
        private bool? _isColorEnabled;
        private string _fromColor;
        private string _toColor;
        private int? _colorOption;
        private bool? _isSizeEnabled;
        private double _fromSize;
        private double _toSize;
        private int _breaksCount;
        private DBConst.XDBFieldType _dataFormat;
        private int? _decimalPlacement;
        private string _field;
        private bool _isShowSymbol;
        private bool _isShowLabel;
        private bool? _useAdvancedTextSymbol;
        private LabelSetting _labelSetting;
        private ObservableCollection<DisplayDataBreaker> _breakers;
        private bool _isShowFlowDirection;
        private double _flowArrowSize;

        public int SrcType
        {
            get => this._srcType;
            // Each notifying setter here assigns and calls OnPropertyChanged with no equality
            // check, so setting the current value again still makes the call.
            set
            {
                this._srcType = value;
                this.OnPropertyChanged(nameof(SrcType));
            }
        }

        /// <summary>
        /// Category and RendererMethod are auto-properties, so changing them makes no
        /// OnPropertyChanged call, unlike SrcType.
        /// </summary>
        public int Category { get; set; }

        public int RendererMethod { get; set; }

        /// <summary>
        /// A null value is kept as null, separate from false, and the setter notifies as for any
        /// other value.
        /// </summary>
        public bool? IsColorEnabled
        {
            get => this._isColorEnabled;
            set
            {
                this._isColorEnabled = value;
                this.OnPropertyChanged(nameof(IsColorEnabled));
            }
        }

        public string FromColor
        {
            get => this._fromColor;
            set
            {
                this._fromColor = value;
                this.OnPropertyChanged(nameof(FromColor));
            }
        }

        public string ToColor
        {
            get => this._toColor;
            set
            {
                this._toColor = value;
                this.OnPropertyChanged(nameof(ToColor));
            }
        }

        public int? ColorOption
        {
            get => this._colorOption;
            set
            {
                this._colorOption = value;
                this.OnPropertyChanged(nameof(ColorOption));
            }
        }

        public bool? IsSizeEnabled
        {
            get => this._isSizeEnabled;
            set
            {
                this._isSizeEnabled = value;
                this.OnPropertyChanged(nameof(IsSizeEnabled));
            }
        }

        /// <summary>
        /// FromSize and ToSize are stored as given, with no check that FromSize is at most ToSize
        /// and no rejection of negative or NaN values.
        /// </summary>
        public double FromSize
        {
            get => this._fromSize;
            set
            {
                this._fromSize = value;
                this.OnPropertyChanged(nameof(FromSize));
            }
        }

        public double ToSize
        {
            get => this._toSize;
            set
            {
                this._toSize = value;
                this.OnPropertyChanged(nameof(ToSize));
            }
        }

        /// <summary>
        /// BreaksCount is independent of Breakers, so setting it leaves the collection unchanged,
        /// and changing the collection does not update it.
        /// </summary>
        public int BreaksCount
        {
            get => this._breaksCount;
            set
            {
                this._breaksCount = value;
                this.OnPropertyChanged(nameof(BreaksCount));
            }
        }

        public DBConst.XDBFieldType DataFormat
        {
            get => this._dataFormat;
            set
            {
                this._dataFormat = value;
                this.OnPropertyChanged(nameof(DataFormat));
            }
        }

        /// <summary>
        /// Prefix, Surfix and Heading are auto-properties and make no OnPropertyChanged call when
        /// set.
        /// </summary>
        public string Prefix { get; set; }

        public string Surfix { get; set; }

        /// <summary>
        /// Null is kept separate from zero, and no range check is applied, so a negative count is
        /// stored as is.
        /// </summary>
        public int? DecimalPlacement
        {
            get => this._decimalPlacement;
            set
            {
                this._decimalPlacement = value;
                this.OnPropertyChanged(nameof(DecimalPlacement));
            }
        }

        public string Heading { get; set; }

        public string Field
        {
            get => this._field;
            set
            {
                this._field = value;
                this.OnPropertyChanged(nameof(Field));
            }
        }

        public bool IsShowSymbol
        {
            get => this._isShowSymbol;
            set
            {
                this._isShowSymbol = value;
                this.OnPropertyChanged(nameof(IsShowSymbol));
            }
        }

        public bool IsShowLabel
        {
            get => this._isShowLabel;
            set
            {
                this._isShowLabel = value;
                this.OnPropertyChanged(nameof(IsShowLabel));
            }
        }

        public bool? UseAdvancedTextSymbol
        {
            get => this._useAdvancedTextSymbol;
            set
            {
                this._useAdvancedTextSymbol = value;
                this.OnPropertyChanged(nameof(UseAdvancedTextSymbol));
            }
        }

        /// <summary>
        /// Only replacing the LabelSetting reference calls OnPropertyChanged here, because changes
        /// to members of the held object do not pass through this setter.
        /// </summary>
        public LabelSetting LabelSetting
        {
            get => this._labelSetting;
            set
            {
                this._labelSetting = value;
                this.OnPropertyChanged(nameof(LabelSetting));
            }
        }

        /// <summary>
        /// LinePlaceOption, PointPlaceOption and YOffset also skip OnPropertyChanged.
        /// </summary>
        public int LinePlaceOption { get; set; }

        public int PointPlaceOption { get; set; }

        public double YOffset { get; set; }

        /// <summary>
        /// Assigning a new collection, or null, calls OnPropertyChanged for Breakers. Adding or
        /// removing items raises the collection's own CollectionChanged event instead and does not
        /// reach this setter.
        /// </summary>
        public ObservableCollection<DisplayDataBreaker> Breakers
        {
            get => this._breakers;
            set
            {
                this._breakers = value;
                this.OnPropertyChanged(nameof(Breakers));
            }
        }

        public bool IsShowFlowDirection
        {
            get => this._isShowFlowDirection;
            set
            {
                this._isShowFlowDirection = value;
                this.OnPropertyChanged(nameof(IsShowFlowDirection));
            }
        }

        /// <summary>
        /// FlowArrowSize is stored whatever IsShowFlowDirection holds, since neither setter reads
        /// the other.
        /// </summary>
        public double FlowArrowSize
        {
            get => this._flowArrowSize;
            set
            {
                this._flowArrowSize = value;
                this.OnPropertyChanged(nameof(FlowArrowSize));
            }
        }
    }
}
