using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models;

/// <summary>
/// Represents a label setting.
/// </summary>
public class LabelSetting :INotifyPropertyChanged
{
    /// <summary>
    /// The font name
    /// </summary>
    private string _fontName;

    /// <summary>
    /// The color
    /// </summary>
    private string _color;

    /// <summary>
    /// The size
    /// </summary>
    private double? _size;

    /// <summary>
    /// The style
    /// </summary>
    private TextStyle _style;

    /// <summary>
    /// The point place option
    /// </summary>
    private int _pointPlaceOption;

    /// <summary>
    /// The line place option
    /// </summary>
    private int _linePlaceOption;

    /// <summary>
    /// The y off set
    /// </summary>
    private double _yOffset;

    /// <summary>
    /// Gets or sets the name of the font.
    /// </summary>
    /// <value>
    /// The name of the font.
    /// </value>
    public string FontName
    {
        get => _fontName;
        set
        {
            _fontName = value;
            OnPropertyChanged(nameof(FontName));
        }
    }

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    /// <value>
    /// The color.
    /// </value>
    public string Color
    {
        get => _color;
        set
        {
            _color = value;
            OnPropertyChanged(nameof(Color));
        }
    }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>
    /// The size.
    /// </value>
    public double? Size
    {
        // Null means no size was chosen, which is distinct from 0.
        get => _size;
        set
        {
            _size = value;
            OnPropertyChanged(nameof(Size));
        }
    }

    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    /// <value>
    /// The style.
    /// </value>
    public TextStyle Style
    {
        get => _style;
        set
        {
            _style = value;
            OnPropertyChanged(nameof(Style));
        }
    }

    /// <summary>
    /// Gets or sets the point place option.
    /// </summary>
    /// <value>
    /// The point place option.
    /// </value>
    public int PointPlaceOption
    {
        // The point and line placement options are plain integer codes. Nothing here checks their
        // range, so callers must keep them to the codes the placement logic understands.
        get => _pointPlaceOption;
        set
        {
            _pointPlaceOption = value;
            OnPropertyChanged(nameof(PointPlaceOption));
        }
    }

    /// <summary>
    /// Gets or sets the line place option.
    /// </summary>
    /// <value>
    /// The line place option.
    /// </value>
    public int LinePlaceOption
    {
        get => _linePlaceOption;
        set
        {
            _linePlaceOption = value;
            OnPropertyChanged(nameof(LinePlaceOption));
        }
    }

    /// <summary>
    /// Gets or sets the offsetY, default as 0
    /// </summary>
    /// <value>
    /// The Y offset.
    /// </value>
    public double YOffset
    {
        get => _yOffset;
        set
        {
            _yOffset = value;
            OnPropertyChanged(nameof(YOffset));
        }
    }
    
    /// <summary>
    /// Represents a property change event.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the <see cref="PropertyChanged" /> event.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // Setters raise the event unconditionally, even when the new value equals the old one.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
