namespace ZentaRio.HaMapSrv.MapDisplay.UI.Models;

/// <summary>
/// Represents a joined table information.
/// </summary>
public class JoinedTableInfo
{
    /// <summary>
    /// Gets or sets the name of the table.
    /// </summary>
    /// <value>
    /// The name of the table.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the table index.
    /// </summary>
    /// <value>
    /// The table index.
    /// </value>
    public int TableIndex { get; set; }
}
