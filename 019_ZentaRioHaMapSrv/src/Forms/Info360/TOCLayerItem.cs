/*
 * Plain data holders with settable properties and no behavior: a layer entry with name, path,
 * index and geometry type, a name paired with a layer file, and a checkable upload layer
 * selection.
 */
using ArcGIS.Core.CIM;

namespace ZentaRio.HaMapSrv.Forms.Info360;

public class TOCLayerItem
{
    public string Name { get; set; }
    public string FullPath { get; set; }
    public int Index { get; set; }
    /// <summary>
    /// Uses the geometry type enum from the ArcGIS CIM namespace imported above.
    /// </summary>
    public esriGeometryType ShapeType { get; set; }
    public UploadLayerType Type { get; set; }
}

public class IDField
{
    public string Name { get; set; }
    public string LayerFile { get; set; }
}

public class UploadLayer
{
    public bool IsChecked { get; set; }
    public string Name { get; set; }
    public string Layer { get; set; }
    /// <summary>
    /// This is a plain string, not the IDField class declared above.
    /// </summary>
    public string IDField { get; set; }
    public string CustomIDField { get; set; }
    public string ExportFile { get; set; }
    public UploadLayerType Type { get; set; }
    public string AdditionalInformation { get; set; }
}
