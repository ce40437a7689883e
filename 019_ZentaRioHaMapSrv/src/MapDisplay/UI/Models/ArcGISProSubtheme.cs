using System.Collections.ObjectModel;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models;

/// <summary>
/// Represents an ArcGIS Pro subtheme.
/// </summary>
public class ArcGISProSubTheme : SubTheme
{
    /// <summary>
    /// Gets or sets the data source.
    /// </summary>
    /// <value>
    /// The data source.
    /// </value>
    public string DataSource { get; set; }

    /// <summary>
    /// Gets or sets the last loaded string.
    /// </summary>
    /// <value>
    /// The last loaded string.
    /// </value>
    public string LastLoadedStr { get; set; }

    /// <summary>
    /// Gets or sets the LYRX file.
    /// </summary>
    /// <value>
    /// The LYRX file.
    /// </value>
    public string LyrxFile { get; set; }

    /// <summary>
    /// The joined tables.
    /// </summary>
    private ObservableCollection<JoinedTableInfo> _joinedTables;

    /// <summary>
    /// Gets or sets the joined tables.
    /// </summary>
    /// <value>
    /// The joined tables.
    /// </value>
    public ObservableCollection<JoinedTableInfo> JoinedTables
    {
        get => _joinedTables;
        set
        {
            // Replacing the collection raises change notification, but adding or removing items in
            // place does not raise it for this property.
            _joinedTables = value;
            OnPropertyChanged(nameof(JoinedTables));
        }
    }
}
