using System.ComponentModel;
using System.Runtime.CompilerServices;
using Obvebex.DataAccess;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models;

/// <summary>
/// Represents a class break of a display data set.
/// </summary>
public class DisplayDataBreaker :INotifyPropertyChanged
{
    /// <summary>
    /// Gets or sets the data format.
    /// </summary>
    /// <value>
    /// The data format.
    /// </value>
    public DBConst.XDBFieldType DataFormat { get; set; }

    /// <summary>
    /// The break
    /// </summary>
    private object _break;

    /// <summary>
    /// The label
    /// </summary>
    private string _label;

    /// <summary>
    /// The color
    /// </summary>
    private string _color;

    /// <summary>
    /// The size
    /// </summary>
    private double _size;

    /// <summary>
    /// Gets or sets the break.
    /// </summary>
    /// <value>
    /// The break.
    /// </value>
    public object Break
    {
        // The break value is held as object because its type depends on DataFormat: a number for
        // FLOAT and INT, 0 or 1 for BOOLEAN.
        get => _break;
        set
        {
            _break = value;
            OnPropertyChanged(nameof(Break));
        }
    }


    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    /// <value>
    /// The label.
    /// </value>
    public string Label
    {
        get => _label;
        set
        {
            _label = value;
            OnPropertyChanged(nameof(Label));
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
        // The colour is kept as a hex string. Use MapDisplayUtil.HexToOleColor or OleToHexColor to
        // convert it to or from an OLE number.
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
    public double Size
    {
        get => _size;
        set
        {
            _size = value;
            OnPropertyChanged(nameof(Size));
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
        // Every setter passes its own name explicitly and raises the event even when the value has
        // not changed, so bindings refresh on every assignment.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
