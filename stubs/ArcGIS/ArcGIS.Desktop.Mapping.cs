// A stand-in of the GIS host's mapping API (ArcGIS.Desktop.Mapping) for building and running Program: maps, layers on geodatabase tables, selections, a map view whose client coordinates are map coordinates, map tools.
using System.Collections.ObjectModel;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace ArcGIS.Desktop.Mapping
{
    using Geometry = ArcGIS.Core.Geometry.Geometry;

    public enum SketchGeometryType { Point, Multipoint, Line, Polygon, Rectangle, Circle, Ellipse, Lasso, Triangle, Hexagon, Square, RegularPolygon, AngledEllipse, BezierLine, Trace, Text }
    public enum SketchOutputMode { Map, Screen }
    public enum SelectionCombinationMethod { New, Add, Subtract, And, XOR }
    public class TimeRange { }
    public class RangeExtent { }

    public abstract class MapMember : PropertyChangedBase
    {
        public string Name { get; internal set; }
        public string URI { get; internal set; } = "CIMPATH=" + Guid.NewGuid().ToString("N");
        public Map Map { get; internal set; }
        public void SetName(string name) => Name = name;
        public override string ToString() => Name;
    }

    /// <summary>Maps and layers hold their children here.</summary>
    public interface ILayerContainer
    {
        ReadOnlyObservableCollection<Layer> Layers { get; }
        IReadOnlyList<Layer> GetLayersAsFlattenedList();
        IReadOnlyList<Layer> FindLayers(string name, bool recursive = true);
        Layer FindLayer(string uri, bool recursive = true);
    }
    public interface ILayerContainerEdit : ILayerContainer { }

    internal static class Containers
    {
        internal static IReadOnlyList<Layer> Flatten(IEnumerable<Layer> l) => l.SelectMany(x => new[] { x }.Concat(x is CompositeLayer c ? Flatten(c.Children) : Enumerable.Empty<Layer>())).ToList();
    }

    public class Map : PropertyChangedBase, ILayerContainerEdit
    {
        internal readonly ObservableCollection<Layer> Children = new ObservableCollection<Layer>();
        internal Map(string name) { Name = name; }
        public string Name { get; private set; }
        public string URI { get; } = "CIMPATH=map/" + Guid.NewGuid().ToString("N") + ".xml";
        /// <summary>
        /// The map type is fixed at Map in this stub, so a scene never appears here, unlike the
        /// host, whose maps can also be scenes.
        /// </summary>
        public MapType MapType => MapType.Map;
        public SpatialReference SpatialReference { get; private set; }
        public ReadOnlyObservableCollection<Layer> Layers => new ReadOnlyObservableCollection<Layer>(Children);
        /// <summary>
        /// This stub always gives an empty collection, so no standalone table is ever listed,
        /// unlike the host, which lists the map's tables.
        /// </summary>
        public ReadOnlyObservableCollection<StandaloneTable> StandaloneTables { get; } = new ReadOnlyObservableCollection<StandaloneTable>(new ObservableCollection<StandaloneTable>());
        public IReadOnlyList<Layer> GetLayersAsFlattenedList() => Containers.Flatten(Children);
        public IReadOnlyList<Layer> FindLayers(string name, bool recursive = true) => (recursive ? GetLayersAsFlattenedList() : Children).Where(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        /// <summary>
        /// This stub ignores recursive and always searches nested layers too, unlike the host,
        /// where false limits the search to the top level.
        /// </summary>
        public Layer FindLayer(string uri, bool recursive = true) => GetLayersAsFlattenedList().FirstOrDefault(l => l.URI == uri);
        /// <summary>The feature layers whose data source is at the given path.</summary>
        public IReadOnlyList<Layer> FindLayers(Uri dataUri, bool recursive = true) => (recursive ? GetLayersAsFlattenedList() : Children)
            .Where(l => l is FeatureLayer f && f.GetFeatureClass() is { } fc && string.Equals(fc.GetPath().LocalPath, dataUri.LocalPath, StringComparison.OrdinalIgnoreCase)).ToList();
        public void SetName(string name) => Name = name;
        public void SetSpatialReference(SpatialReference sr) => SpatialReference = sr;
        public void RemoveLayer(Layer layer) { if (layer.Parent is CompositeLayer c) c.Children.Remove(layer); else Children.Remove(layer); }
        public void RemoveLayers(IEnumerable<Layer> layers) { foreach (var l in layers.ToList()) RemoveLayer(l); }
        public void MoveLayer(Layer layer, int index) { var list = layer.Parent is CompositeLayer c ? c.Children : Children; list.Remove(layer); list.Insert(Math.Min(index, list.Count), layer); }
        /// <summary>
        /// The body is empty here, so the table stays in the map, unlike the host, which removes
        /// it.
        /// </summary>
        public void RemoveStandaloneTable(StandaloneTable table) { }
        /// <summary>Points the layers whose tables lie under the old path at the same tables under the new one.</summary>
        public void FindAndReplaceWorkspacePath(string findWorkspacePath, string replaceWorkspacePath, bool validate = true)
        {
            foreach (var l in GetLayersAsFlattenedList().OfType<BasicFeatureLayer>().Where(l => l.FeatureClass != null))
            {
                var path = l.FeatureClass.GetPath().LocalPath;
                var find = findWorkspacePath.Replace('\\', '/'); var p = path.Replace('\\', '/');
                var i = p.IndexOf(find, StringComparison.OrdinalIgnoreCase);
                if (i >= 0) l.FeatureClass = (FeatureClass)LayerFactory.Open(new Uri(p.Substring(0, i) + replaceWorkspacePath.Replace('\\', '/') + p.Substring(i + find.Length)));
            }
        }
        public Envelope CalculateFullExtent()
        {
            Envelope e = null;
            foreach (var l in GetLayersAsFlattenedList().OfType<FeatureLayer>()) { var x = l.FeatureClass?.GetExtent(); if (x != null && !x.IsEmpty) e = e == null ? x : e.Union(x); }
            return e;
        }
        public CIMMap GetDefinition() => new CIMMap { Name = Name };
        public void SetDefinition(CIMMap def) => Name = def.Name ?? Name;

        /// <summary>The selected features of every feature layer of the map.</summary>
        public SelectionSet GetSelection() => new SelectionSet(GetLayersAsFlattenedList().OfType<BasicFeatureLayer>().Where(l => l.SelectedIds.Count > 0).ToDictionary(l => (MapMember)l, l => (IList<long>)l.SelectedIds.ToList()));
        public void SetSelection(SelectionSet set, SelectionCombinationMethod method = SelectionCombinationMethod.New)
        {
            if (method == SelectionCombinationMethod.New) ClearSelection();
            foreach (var kv in set?.ToDictionary() ?? new Dictionary<MapMember, List<long>>())
                if (kv.Key is BasicFeatureLayer l) l.Combine(kv.Value, method);
        }
        public void ClearSelection() { foreach (var l in GetLayersAsFlattenedList().OfType<BasicFeatureLayer>()) l.SelectedIds.Clear(); }
    }

    public class SelectionSet
    {
        readonly Dictionary<MapMember, List<long>> _sel;
        internal SelectionSet(IDictionary<MapMember, IList<long>> sel) { _sel = sel.ToDictionary(k => k.Key, k => k.Value.ToList()); }
        public static SelectionSet FromDictionary(Dictionary<MapMember, IList<long>> sel) => new SelectionSet(sel);
        public Dictionary<MapMember, List<long>> ToDictionary() => _sel.ToDictionary(k => k.Key, k => k.Value.ToList());
        public Dictionary<T, List<long>> ToDictionary<T>() where T : MapMember => _sel.Where(k => k.Key is T).ToDictionary(k => (T)k.Key, k => k.Value.ToList());
        public int Count => _sel.Count;
        public IEnumerable<MapMember> MapMembers => _sel.Keys;
        public bool Contains(MapMember m) => _sel.ContainsKey(m);
        public IList<long> this[MapMember m] => _sel[m];
    }

    public abstract class Layer : MapMember
    {
        public ILayerContainer Parent { get; internal set; }
        public bool IsVisible { get; private set; } = true;
        public void SetVisibility(bool visible) => IsVisible = visible;
        public bool IsExpanded { get; private set; }
        public void SetExpanded(bool expand) => IsExpanded = expand;
        public double MinScale { get; private set; }
        public double MaxScale { get; private set; }
        public void SetMinScale(double s) => MinScale = s;
        public void SetMaxScale(double s) => MaxScale = s;
        public double Transparency { get; private set; }
        public void SetTransparency(double t) => Transparency = t;
        internal CIMBaseLayer Definition;
        public CIMBaseLayer GetDefinition() => Definition ??= NewDefinition();
        public void SetDefinition(CIMBaseLayer def) { Definition = def; if (def?.Name != null) Name = def.Name; }
        internal virtual CIMBaseLayer NewDefinition() => new CIMBaseLayer { Name = Name };
        public virtual SpatialReference GetSpatialReference() => Map?.SpatialReference;
        public virtual Envelope QueryExtent(bool bSelectionOnly = false) => null;
        /// <summary>
        /// The body is empty in this stub, since nothing is drawn or cached; the host drops the
        /// layer's cached display.
        /// </summary>
        public void ClearDisplayCache() { }
        public virtual CIMDataConnection GetDataConnection() => null;
        public virtual void SetDataConnection(CIMDataConnection connection, bool validate = false) { }
    }

    public abstract class CompositeLayer : Layer, ILayerContainerEdit
    {
        internal readonly ObservableCollection<Layer> Children = new ObservableCollection<Layer>();
        public ReadOnlyObservableCollection<Layer> Layers => new ReadOnlyObservableCollection<Layer>(Children);
        public IReadOnlyList<Layer> GetLayersAsFlattenedList() => Containers.Flatten(Children);
        public IReadOnlyList<Layer> FindLayers(string name, bool recursive = true) => (recursive ? GetLayersAsFlattenedList() : Children).Where(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        public Layer FindLayer(string uri, bool recursive = true) => GetLayersAsFlattenedList().FirstOrDefault(l => l.URI == uri);
        public void MoveLayer(Layer layer, int index) { Children.Remove(layer); Children.Insert(Math.Min(index, Children.Count), layer); }
        public void RemoveLayer(Layer layer) => Children.Remove(layer);
        public void RemoveStandaloneTable(StandaloneTable table) { }
    }

    public class GroupLayer : CompositeLayer
    {
        internal override CIMBaseLayer NewDefinition() => new CIMGroupLayer { Name = Name };
    }

    /// <summary>A layer drawing a feature class of a geodatabase; keeps its own selection and definition query.</summary>
    public abstract class BasicFeatureLayer : Layer
    {
        internal FeatureClass FeatureClass;
        internal readonly List<long> SelectedIds = new List<long>();
        public string DefinitionQuery { get; private set; } = "";
        public void SetDefinitionQuery(string query) => DefinitionQuery = query ?? "";
        public bool IsEditable { get; private set; } = true;
        public void SetEditable(bool editable) => IsEditable = editable;
        public bool IsSelectable { get; private set; } = true;
        public void SetSelectable(bool selectable) => IsSelectable = selectable;
        public esriGeometryType ShapeType => FeatureClass == null ? esriGeometryType.esriGeometryNull : FeatureClass.GetDefinition().GetShapeType() switch
        {
            GeometryType.Point => esriGeometryType.esriGeometryPoint,
            GeometryType.Multipoint => esriGeometryType.esriGeometryMultipoint,
            GeometryType.Polyline => esriGeometryType.esriGeometryPolyline,
            GeometryType.Polygon => esriGeometryType.esriGeometryPolygon,
            _ => esriGeometryType.esriGeometryNull,
        };
        public Table GetTable() => FeatureClass;
        public override SpatialReference GetSpatialReference() => FeatureClass?.GetDefinition().GetSpatialReference();
        public override Envelope QueryExtent(bool bSelectionOnly = false)
        {
            Envelope e = null;
            using var c = bSelectionOnly ? GetSelection().Search() : Search();
            while (c.MoveNext()) { var g = ((Feature)c.Current).GetShape(); if (g != null && !g.IsEmpty) e = e == null ? g.Extent : e.Union(g.Extent); }
            return e;
        }
        /// <summary>The table as a workspace connection string (the *.gdb folder) and a dataset name.</summary>
        public override CIMDataConnection GetDataConnection() => FeatureClass == null ? null : new CIMStandardDataConnection
        {
            WorkspaceConnectionString = "DATABASE=" + FeatureClass.Data.Store.Folder, WorkspaceFactory = WorkspaceFactory.FileGDB,
            Dataset = FeatureClass.GetName(), DatasetType = esriDatasetType.esriDTFeatureClass,
        };
        public override void SetDataConnection(CIMDataConnection connection, bool validate = false)
        {
            if (connection is CIMStandardDataConnection c)
                FeatureClass = (FeatureClass)LayerFactory.Open(new Uri(System.IO.Path.Combine(c.WorkspaceConnectionString.Substring(c.WorkspaceConnectionString.IndexOf('=') + 1), c.Dataset)));
        }
        readonly List<DefinitionQuery> _queries = new List<DefinitionQuery>();
        public IReadOnlyList<DefinitionQuery> DefinitionQueries => _queries.ToList();
        public void InsertDefinitionQuery(DefinitionQuery query, bool makeItActive = false) { _queries.Add(query); if (makeItActive) SetDefinitionQuery(query.WhereClause); }
        public void RemoveActiveDefinitionQuery() { _queries.RemoveAll(q => q.WhereClause == DefinitionQuery); SetDefinitionQuery(""); }
        public void RemoveDefinitionQueries(IEnumerable<string> names) { var n = names.ToList(); if (_queries.Any(q => n.Contains(q.Name) && q.WhereClause == DefinitionQuery)) SetDefinitionQuery(""); _queries.RemoveAll(q => n.Contains(q.Name)); }
        /// <summary>A field of a layer as the layer shows it.</summary>
        public class FieldDescription
        {
            internal FieldDescription(Field f) { Name = f.Name; Alias = f.AliasName; Type = f.FieldType; }
            public string Name { get; set; }
            public string Alias { get; set; }
            public FieldType Type { get; }
            public bool IsVisible { get; set; } = true;
        }
        public IReadOnlyList<FieldDescription> GetFieldDescriptions() => FeatureClass.GetDefinition().GetFields().Select(f => new FieldDescription(f)).ToList();

        QueryFilter Limit(QueryFilter f)
        {
            if (string.IsNullOrWhiteSpace(DefinitionQuery)) return f;
            var w = string.IsNullOrWhiteSpace(f?.WhereClause) ? DefinitionQuery : "(" + DefinitionQuery + ") AND (" + f.WhereClause + ")";
            if (f is SpatialQueryFilter s) return new SpatialQueryFilter { WhereClause = w, ObjectIDs = s.ObjectIDs, FilterGeometry = s.FilterGeometry, SpatialRelationship = s.SpatialRelationship, PostfixClause = s.PostfixClause };
            return new QueryFilter { WhereClause = w, ObjectIDs = f?.ObjectIDs ?? new List<long>(), PostfixClause = f?.PostfixClause ?? "" };
        }
        /// <summary>
        /// This stub runs on any thread, unlike the host, which throws when Search, Select or the
        /// Set methods are called outside its main CIM thread (QueuedTask.Run). Code that passes
        /// here may still fail in the host.
        /// </summary>
        public RowCursor Search(QueryFilter filter = null) => FeatureClass.Search(Limit(filter), false);
        /// <summary>
        /// The time range, range extent and progressor are ignored here, unlike the host, which
        /// limits the search by time and range.
        /// </summary>
        public RowCursor Search(QueryFilter filter, TimeRange timeRange, RangeExtent rangeExtent = null, ArcGIS.Desktop.Framework.Threading.Tasks.CancelableProgressor cancelableProgressor = null) => Search(filter);
        public long GetFeatureCount() => FeatureClass.GetCount(Limit(null));
        public Selection GetSelection() => new Selection(FeatureClass, SelectedIds.ToList());
        public void ClearSelection() => SelectedIds.Clear();
        public void SetSelection(Selection selection) { SelectedIds.Clear(); SelectedIds.AddRange(selection.GetObjectIDs()); }
        public Selection Select(QueryFilter filter = null, SelectionCombinationMethod method = SelectionCombinationMethod.New)
        {
            var ids = FeatureClass.Select(Limit(filter)).GetObjectIDs().ToList();
            if (!IsSelectable) ids.Clear();
            Combine(ids, method);
            return new Selection(FeatureClass, ids);
        }
        internal void Combine(IEnumerable<long> ids, SelectionCombinationMethod method)
        {
            var set = new List<long>(ids);
            switch (method)
            {
                case SelectionCombinationMethod.New: SelectedIds.Clear(); SelectedIds.AddRange(set); break;
                case SelectionCombinationMethod.Add: SelectedIds.AddRange(set.Except(SelectedIds).ToList()); break;
                case SelectionCombinationMethod.Subtract: SelectedIds.RemoveAll(set.Contains); break;
                case SelectionCombinationMethod.And: SelectedIds.RemoveAll(i => !set.Contains(i)); break;
                case SelectionCombinationMethod.XOR: var both = SelectedIds.Intersect(set).ToList(); SelectedIds.AddRange(set.Except(SelectedIds).ToList()); SelectedIds.RemoveAll(both.Contains); break;
            }
        }
    }

    public class FeatureLayer : BasicFeatureLayer
    {
        public FeatureClass GetFeatureClass() => FeatureClass;
        internal CIMRenderer Renderer;
        public CIMRenderer GetRenderer() => Renderer;
        public void SetRenderer(CIMRenderer renderer) => Renderer = renderer;
        /// <summary>
        /// This stub always answers true, unlike the host, which checks that the renderer suits the
        /// layer.
        /// </summary>
        public bool CanSetRenderer(CIMRenderer renderer) => true;
        public bool CanCreateRenderer(RendererDefinition def) => def != null;
        /// <summary>A renderer made from the definition; unique values come from the rows of the layer's table.</summary>
        public CIMRenderer CreateRenderer(RendererDefinition def)
        {
            var sym = def switch { SimpleRendererDefinition s => s.SymbolTemplate, UniqueValueRendererDefinition u => u.SymbolTemplate, GraduatedColorsRendererDefinition g => g.SymbolTemplate, _ => null }
                ?? (ShapeType == esriGeometryType.esriGeometryPoint ? SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.BlackRGB) : ShapeType == esriGeometryType.esriGeometryPolygon
                    ? SymbolFactory.Instance.ConstructPolygonSymbol(ColorFactory.Instance.GreyRGB) : (CIMSymbol)SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.BlackRGB)).MakeSymbolReference();
            switch (def)
            {
                case UniqueValueRendererDefinition u:
                    var values = new SortedSet<string>();
                    using (var c = Search()) while (c.MoveNext()) values.Add(string.Join(",", u.ValueFields.Select(f => Convert.ToString(c.Current[f], System.Globalization.CultureInfo.InvariantCulture))));
                    return new CIMUniqueValueRenderer
                    {
                        Fields = u.ValueFields.ToArray(), DefaultSymbol = sym,
                        Groups = new[] { new CIMUniqueValueGroup { Heading = string.Join(",", u.ValueFields), Classes = values.Select(v => new CIMUniqueValueClass { Label = v, Symbol = (CIMSymbolReference)sym.Clone(), Values = new[] { new CIMUniqueValue { FieldValues = v.Split(',') } } }).ToArray() } },
                    };
                case GraduatedColorsRendererDefinition g:
                    var nums = new List<double>();
                    using (var c = Search()) while (c.MoveNext()) if (c.Current[g.ClassificationField] is IConvertible v) nums.Add(Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture));
                    nums.Sort();
                    double lo = nums.FirstOrDefault(), hi = nums.LastOrDefault();
                    return new CIMClassBreaksRenderer
                    {
                        Field = g.ClassificationField, ClassificationMethod = g.ClassificationMethod, ClassBreakType = ClassBreakType.GraduatedColor, MinimumBreak = lo, DefaultSymbol = sym,
                        Breaks = Enumerable.Range(1, Math.Max(1, g.BreakCount)).Select(i => new CIMClassBreak { UpperBound = lo + (hi - lo) * i / Math.Max(1, g.BreakCount), Symbol = (CIMSymbolReference)sym.Clone() }).ToArray(),
                    };
                default: return new CIMSimpleRenderer { Symbol = sym };
            }
        }
        public bool IsLabelVisible { get; private set; }
        public void SetLabelVisibility(bool visible) => IsLabelVisible = visible;
        /// <summary>A new feature layer has the host's one default label class, its labels off.</summary>
        internal override CIMBaseLayer NewDefinition() => new CIMFeatureLayer { Name = Name, Renderer = Renderer, FeatureTable = new CIMFeatureTable { DataConnection = GetDataConnection(), DefinitionExpression = DefinitionQuery },
            LabelClasses = new[] { new CIMLabelClass { Name = "Class 1", TextSymbol = SymbolFactory.Instance.ConstructTextSymbol(ColorFactory.Instance.BlackRGB, 10).MakeSymbolReference() } } };
    }

    public class BasicRasterLayer : Layer { }
    public class RasterLayer : BasicRasterLayer
    {
        internal ArcGIS.Core.Data.Raster.Raster Raster;
        public ArcGIS.Core.Data.Raster.Raster GetRaster() => Raster;
    }

    public class GraphicsLayer : Layer
    {
        readonly List<Layouts.GraphicElement> _elements = new List<Layouts.GraphicElement>();
        /// <summary>
        /// The select argument is ignored in this stub, so nothing is selected, unlike the host,
        /// which can select the new element.
        /// </summary>
        public Layouts.GraphicElement AddElement(CIMGraphic graphic, string name = null, bool select = true) { var e = new Layouts.GraphicElement(graphic, name); _elements.Add(e); return e; }
        public IReadOnlyList<Layouts.GraphicElement> GetElementsAsFlattenedList() => _elements.ToList();
        public void RemoveElements(IEnumerable<Layouts.Element> elements) { var l = elements.ToList(); _elements.RemoveAll(l.Contains); }
        /// <summary>
        /// The body is empty, so element selection is not tracked, unlike the host.
        /// </summary>
        public void ClearSelection() { }
    }


    public class StandaloneTable : MapMember
    {
        internal Table Table;
        public Table GetTable() => Table;
    }

    public interface IMapPane
    {
        MapView MapView { get; }
        string Caption { get; }
    }
    public interface ITablePane { }

    internal class MapPane : Pane, IMapPane
    {
        internal MapPane(MapView view) { MapView = view; Caption = view.Map.Name; }
        public MapView MapView { get; }
    }

    public class Camera
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Scale { get; set; }
        public double Heading { get; set; }
        public double Pitch { get; set; } = -90;
    }

    /// <summary>The view of a map: a square window whose client coordinates are map coordinates.</summary>
    public class MapView
    {
        internal MapView(Map map) { Map = map; Extent = map.CalculateFullExtent()?.Expand(1.1, 1.1, true) ?? EnvelopeBuilderEx.CreateEnvelope(0, 0, 1000, 1000, map.SpatialReference); }
        public static MapView Active => (FrameworkApplication.Panes.ActivePane as IMapPane)?.MapView;
        public Map Map { get; }
        public Envelope Extent { get; private set; }
        /// <summary>
        /// The viewing mode is always Map in this stub; the host also has scene modes.
        /// </summary>
        public MapViewingMode ViewingMode => MapViewingMode.Map;
        /// <summary>
        /// The view is always ready in this stub, unlike the host, where it can be false while the
        /// view is still initialising.
        /// </summary>
        public bool IsReady => true;
        /// <summary>
        /// Setting this has no effect here, since the stub draws nothing; the host pauses drawing.
        /// </summary>
        public bool DrawingPaused { get; set; }
        /// <summary>
        /// Scale here is the extent's width in map units, unlike the host, where Camera.Scale is a
        /// map scale denominator. Heading stays 0 and X/Y is the extent's centre. For example, an
        /// extent from 0 to 1000 gives Scale 1000 and X 500.
        /// </summary>
        public Camera Camera => new Camera { X = Extent.Center.X, Y = Extent.Center.Y, Scale = Extent.Width };
        internal Geometry Sketch;

        /// <summary>
        /// There is no pixel transform here, unlike the host, which converts client pixels through
        /// the view's current extent and size. A point (12, 34) gives the map point (12, 34)
        /// whatever the zoom.
        /// </summary>
        public MapPoint ClientToMap(System.Windows.Point p) => MapPointBuilderEx.CreateMapPoint(p.X, p.Y, Map.SpatialReference);
        public System.Windows.Point MapToClient(MapPoint p) => new System.Windows.Point(p.X, p.Y);
        /// <summary>The view sits at the screen's origin, so screen and client points are the same.</summary>
        public MapPoint ScreenToMap(System.Windows.Point p) => ClientToMap(p);
        public System.Windows.Point MapToScreen(MapPoint p) => MapToClient(p);
        public System.Windows.Size GetViewSize() => new System.Windows.Size(Extent.Width, Extent.Height);

        public bool ZoomTo(Geometry g, TimeSpan? duration = null, bool maintainViewDirection = false)
        {
            if (g == null || g.IsEmpty) return false;
            var e = g.Extent;
            Extent = e.Width == 0 && e.Height == 0 ? EnvelopeBuilderEx.CreateEnvelope(e.XMin - 50, e.YMin - 50, e.XMax + 50, e.YMax + 50, e.SpatialReference) : e;
            return true;
        }
        public Task<bool> ZoomToAsync(Geometry g, TimeSpan? duration = null, bool maintainViewDirection = false) => Task.FromResult(ZoomTo(g, duration, maintainViewDirection));
        public bool ZoomTo(Camera camera, TimeSpan? duration = null)
        {
            Extent = EnvelopeBuilderEx.CreateEnvelope(camera.X - camera.Scale / 2, camera.Y - camera.Scale / 2, camera.X + camera.Scale / 2, camera.Y + camera.Scale / 2, Extent.SpatialReference);
            return true;
        }
        public Task<bool> ZoomToAsync(Camera camera, TimeSpan? duration = null) => Task.FromResult(ZoomTo(camera, duration));
        public Task<bool> ZoomToFullExtentAsync(TimeSpan? duration = null) => Task.FromResult(ZoomTo(Map.CalculateFullExtent(), duration));
        /// <summary>Writes a blank image of the format's size: this host draws nothing.</summary>
        public void Export(ExportFormat format)
        {
            int w = Math.Max(1, (int)(format.Width > 0 ? format.Width : GetViewSize().Width)), h = Math.Max(1, (int)(format.Height > 0 ? format.Height : GetViewSize().Height));
            using var bmp = new System.Drawing.Bitmap(w, h);
            using (var gr = System.Drawing.Graphics.FromImage(bmp)) gr.Clear(System.Drawing.Color.White);
            // Through a stream, so the file goes where the run's paths lead (the native image library takes the name as it is).
            using (var file = System.IO.File.Create(format.OutputFileName)) bmp.Save(file, format.Format);
        }
        public Task<bool> ZoomToAsync(Layer layer, bool selectedOnly = false, TimeSpan? duration = null, bool maintainViewDirection = false) => Task.FromResult(layer is FeatureLayer f && f.FeatureClass != null && ZoomTo(f.FeatureClass.GetExtent(), duration));
        public bool PanTo(Geometry g, TimeSpan? duration = null)
        {
            if (g == null || g.IsEmpty) return false;
            var c = g.Extent.Center;
            Extent = EnvelopeBuilderEx.CreateEnvelope(c.X - Extent.Width / 2, c.Y - Extent.Height / 2, c.X + Extent.Width / 2, c.Y + Extent.Height / 2, Extent.SpatialReference);
            return true;
        }
        /// <summary>
        /// The FlashFeature bodies are empty in this stub, so nothing flashes, unlike the host.
        /// </summary>
        public void FlashFeature(BasicFeatureLayer layer, long oid) { }
        public void FlashFeature(SelectionSet set) { }
        public void FlashFeature(IReadOnlyDictionary<BasicFeatureLayer, List<long>> features) { }
        /// <summary>
        /// The Invalidate and Redraw bodies are empty here, since this stub keeps no display; the
        /// host redraws the view.
        /// </summary>
        public void Invalidate(Layer layer = null, Envelope extent = null) { }
        public void Invalidate(SelectionSet set) { }
        public void Redraw(bool clearCache) { }
        // The host draws after the call returns: the task completes later, from the caller's context.
        public async Task RedrawAsync(bool clearCache) => await Task.Yield();
        public Task<bool> ClearSketchAsync() { Sketch = null; return Task.FromResult(true); }
        public Task<bool> SetCurrentSketchAsync(Geometry g) { Sketch = g; return Task.FromResult(true); }
        public Task<Geometry> GetCurrentSketchAsync() => Task.FromResult(Sketch);
        readonly List<Layer> _tocSelection = new List<Layer>();
        public IReadOnlyList<Layer> GetSelectedLayers() => _tocSelection.ToList();
        public void SelectLayers(IReadOnlyCollection<Layer> layers) { _tocSelection.Clear(); _tocSelection.AddRange(layers); }
        public void ClearTOCSelection() => _tocSelection.Clear();
    }

    public class SnapResult
    {
        public Layer Layer { get; internal set; }
        public long ObjectID { get; internal set; }
        public MapPoint SnapLocation { get; internal set; }
    }

    public class MapViewMouseEventArgs : EventArgs
    {
        public MapViewMouseEventArgs(MapView view, System.Windows.Point clientPoint) { MapView = view; ClientPoint = clientPoint; }
        public MapView MapView { get; }
        public System.Windows.Point ClientPoint { get; }
        public bool Handled { get; set; }
    }

    public class MapViewMouseButtonEventArgs : MapViewMouseEventArgs
    {
        // A left click; no WPF type in the constructor, so a host without WPF (Mono) can make one.
        internal MapViewMouseButtonEventArgs(MapView view, System.Windows.Point clientPoint) : base(view, clientPoint) { }
        readonly int _button;
        public System.Windows.Input.MouseButton ChangedButton => (System.Windows.Input.MouseButton)_button;
    }

    public class MapViewKeyEventArgs : EventArgs
    {
        public MapViewKeyEventArgs(System.Windows.Input.Key key) { Key = key; }
        public System.Windows.Input.Key Key { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A tool on the map view: sketches geometry and hands it to OnSketchCompleteAsync.</summary>
    public abstract class MapTool : Tool
    {
        public bool IsSketchTool { get; set; }
        public SketchGeometryType SketchType { get; set; }
        public SketchOutputMode SketchOutputMode { get; set; }
        public bool UseSnapping { get; set; }
        public bool CompleteSketchOnMouseUp { get; set; }
        public bool FireSketchEvents { get; set; }
        public CIMSymbolReference SketchSymbol { get; set; }
        public MapView ActiveMapView => MapView.Active;
        protected internal virtual Task<bool> OnSketchCompleteAsync(Geometry geometry) => Task.FromResult(true);
        protected internal virtual Task<bool> OnSketchModifiedAsync() => Task.FromResult(true);
        protected internal virtual void OnToolMouseDown(MapViewMouseButtonEventArgs e) { }
        protected internal virtual void OnToolMouseUp(MapViewMouseButtonEventArgs e) { }
        protected internal virtual void OnToolMouseMove(MapViewMouseEventArgs e) { }
        protected internal virtual void OnToolDoubleClick(MapViewMouseButtonEventArgs e) { }
        protected internal virtual void OnToolKeyDown(MapViewKeyEventArgs k) { }
        protected internal virtual void OnToolKeyUp(MapViewKeyEventArgs k) { }
        protected internal virtual Task HandleMouseDownAsync(MapViewMouseButtonEventArgs e) => Task.CompletedTask;
        protected internal virtual Task HandleMouseUpAsync(MapViewMouseButtonEventArgs e) => Task.CompletedTask;
        protected internal virtual Task HandleKeyDownAsync(MapViewKeyEventArgs k) => Task.CompletedTask;
        protected internal virtual Task HandleKeyUpAsync(MapViewKeyEventArgs k) => Task.CompletedTask;
        protected Task<bool> ClearSketchAsync() => MapView.Active?.ClearSketchAsync() ?? Task.FromResult(false);
        protected Task<bool> SetCurrentSketchAsync(Geometry g) => MapView.Active?.SetCurrentSketchAsync(g) ?? Task.FromResult(false);
        protected Task<Geometry> GetCurrentSketchAsync() => MapView.Active?.GetCurrentSketchAsync() ?? Task.FromResult<Geometry>(null);
        /// <summary>Completes the current sketch, which then ends; the host waits for the completion (Completing).</summary>
        protected Task<bool> FinishSketchAsync() { var g = MapView.Active?.Sketch; MapView.Active?.ClearSketchAsync(); return Completing = OnSketchCompleteAsync(g); }
        internal Task<bool> Completing = Task.FromResult(true);
        protected Task StartSketchAsync() => ClearSketchAsync();
        /// <summary>
        /// This stub returns true without moving or restyling the overlay, unlike the host, which
        /// updates the graphic on the view.
        /// </summary>
        protected bool UpdateOverlay(IDisposable overlay, Geometry g, CIMSymbolReference symbol, double referenceScale = -1, double opacity = 100) => true;
        protected Task<bool> UpdateOverlayAsync(IDisposable overlay, Geometry g, CIMSymbolReference symbol, double referenceScale = -1, double opacity = 100) => Task.FromResult(true);
        /// <summary>What the sketch snapped to; this host does not snap.</summary>
        protected IReadOnlyList<SnapResult> SnappingResults { get; } = new List<SnapResult>();
        protected Task<IDisposable> AddOverlayAsync(Geometry g, CIMSymbolReference symbol, double referenceScale = -1, double opacity = 100) => MappingExtensions.AddOverlayAsync(ActiveMapView, g, symbol, referenceScale, opacity);
        protected IDisposable AddOverlay(Geometry g, CIMSymbolReference symbol, double referenceScale = -1, double opacity = 100) => MappingExtensions.AddOverlay(ActiveMapView, g, symbol, referenceScale, opacity);
    }
}

// Namespaces the add-ins import without using a type of them.
namespace ArcGIS.Desktop.Extensions { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.Controls { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.GeoprocessingUI { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.Hyperlinks { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.LabelEngine { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.Location { internal static class Imported { } }
namespace ArcGIS.Desktop.Mapping.Syncronize { internal static class Imported { } }
