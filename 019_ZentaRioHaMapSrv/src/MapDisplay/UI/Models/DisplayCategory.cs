using System.Collections.ObjectModel;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models;

/// <summary>
/// Represents a display category used in the ZentaRio.HaMapSrv.MapDisplay.UI.Models namespace.
/// </summary>
public class DisplayCategory
{
    /// <summary>
    /// Gets or sets the name of the display category.
    /// </summary>
    /// <value>
    /// The name of the display category.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the element type.
    /// </summary>
    /// <value>
    /// The element type.
    /// </value>
    public int ElementType { get; set; }

    /// <summary>
    /// Gets or sets the display sets.
    /// </summary>
    /// <value>
    /// The display sets.
    /// </value>
    public ObservableCollection<StandardSubTheme> DisplaySets { get; set; }
}
