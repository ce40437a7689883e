// A stand-in of the GIS host's project API (ArcGIS.Desktop.Core) for building and running Program: a project is a folder (or an .aprx file in it) with its
// geodatabases and maps, which its .aprx keeps.
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json.Linq;

namespace ArcGIS.Desktop.Core
{
    /// <summary>The open project; opening it opens its maps (or creates one), shows the first in a map pane and raises the opened event.</summary>
    public class Project
    {
        public static Project Current { get; private set; }
        public string URI { get; private set; }
        public string Name => System.IO.Path.GetFileNameWithoutExtension(URI);
        public string HomeFolderPath => System.IO.Path.GetDirectoryName(URI);
        public string DefaultGeodatabasePath => System.IO.Directory.GetDirectories(HomeFolderPath, "*.gdb").FirstOrDefault() ?? System.IO.Path.Combine(HomeFolderPath, Name + ".gdb");
        public bool IsDirty { get; private set; }
        public bool HasEdits => false;
        internal Map Map;
        Project() { foreach (var s in new[] { "ArcGIS 2D", "ArcGIS Colors" }) AddStyle(s); }

        public static async Task<Project> OpenAsync(string path)
        {
            path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (System.IO.Directory.Exists(path)) path = System.IO.Directory.GetFiles(path, "*.aprx").FirstOrDefault() ?? System.IO.Path.Combine(path, System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar)) + ".aprx");
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)))) throw new System.IO.FileNotFoundException("The project was not found.", path);
            if (Current != null) await Events.ProjectClosedEvent.PublishAsync(new Events.ProjectEventArgs(Current));
            Current = new Project { URI = System.IO.Path.GetFullPath(path) };
            Current.Map = Current.OpenMaps() ?? MapFactory.Instance.CreateMap("Map");
            foreach (var p in FrameworkApplication.Panes.ToList()) p.Close();
            Console.WriteLine("[host] project " + Current.URI + " opened");
            await FrameworkApplication.Panes.CreateMapPaneAsync(Current.Map);
            await Events.ProjectOpenedEvent.PublishAsync(new Events.ProjectEventArgs(Current));
            return Current;
        }

        public Task<bool> SaveEditsAsync() { ArcGIS.Core.Data.GdbStore.FlushAll(); return Task.FromResult(true); }
        public Task<bool> DiscardEditsAsync() => Task.FromResult(true);
        public async Task<bool> SaveAsync()
        {
            await Events.ProjectSavingEvent.PublishAsync(new Events.ProjectEventArgs(this));
            ArcGIS.Core.Data.GdbStore.FlushAll();
            SaveMaps();
            IsDirty = false;
            await Events.ProjectSavedEvent.PublishAsync(new Events.ProjectEventArgs(this));
            return true;
        }
        public void SetDirty(bool dirty = true) => IsDirty = dirty;

        /// <summary>
        /// The project file keeps the maps and their feature and group layers as JSON: each map's name, spatial reference and layers,
        /// each layer's definition, visibility and its table's folder (relative to the project's folder where it lies in it).
        /// </summary>
        internal void SaveMaps()
        {
            string Rel(string f) => f.StartsWith(HomeFolderPath + System.IO.Path.DirectorySeparatorChar) ? f.Substring(HomeFolderPath.Length + 1) : f;
            bool Kept(Layer l) => l is FeatureLayer f && f.FeatureClass != null || l is GroupLayer;
            JObject Of(Layer l) => new JObject
            {
                ["visible"] = l.IsVisible,
                ["definition"] = JObject.Parse(new CIMLayerDocument { LayerDefinitions = new[] { l.NewDefinition() } }.ToJson()),
                ["folder"] = l is FeatureLayer f ? Rel(System.IO.Path.GetFullPath(f.FeatureClass.Data.Store.Folder)) : null,
                ["layers"] = l is GroupLayer g ? new JArray(g.Children.Where(Kept).Select(Of)) : null,
            };
            System.IO.File.WriteAllText(URI, new JObject { ["maps"] = new JArray(Maps.Select(m => new JObject
            {
                ["name"] = m.Name, ["spatialReference"] = m.SpatialReference == null ? null : JObject.Parse(m.SpatialReference.ToJson()), ["layers"] = new JArray(m.Children.Where(Kept).Select(Of)),
            })) }.ToString());
        }

        /// <summary>The maps the project file keeps (see SaveMaps), with their layers; the first of them, or null when it keeps none.</summary>
        Map OpenMaps()
        {
            JObject doc;
            try { doc = JObject.Parse(System.IO.File.ReadAllText(URI)); } catch (Exception) { return null; }
            foreach (JObject m in doc["maps"] ?? new JArray())
            {
                var map = MapFactory.Instance.CreateMap((string)m["name"]);
                if (m["spatialReference"] is JObject sr) map.SetSpatialReference(ArcGIS.Core.Geometry.SpatialReferenceBuilder.FromJson(sr.ToString()));
                OpenLayers(map, m["layers"]);
            }
            return Maps.FirstOrDefault();
        }

        /// <summary>The layers kept for the map or group layer, added in order; a layer whose table is gone is left out.</summary>
        void OpenLayers(ILayerContainerEdit container, JToken layers)
        {
            foreach (JObject l in layers ?? new JArray())
            {
                var doc = CIMObject.Read<CIMLayerDocument>(l["definition"].ToString());
                var def = doc.LayerDefinitions[0];
                Layer layer;
                try
                {
                    if (def is CIMGroupLayer) layer = LayerFactory.Instance.CreateGroupLayer(container, container is Map m ? m.Children.Count : ((CompositeLayer)container).Children.Count, def.Name);
                    else
                    {
                        var folder = System.IO.Path.Combine(HomeFolderPath, (string)l["folder"]);
                        var table = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(folder))).OpenDataset<FeatureClass>(((CIMStandardDataConnection)((CIMBasicFeatureLayer)def).FeatureTable.DataConnection).Dataset);
                        layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(new LayerCreationParams(doc) { Dataset = table, MapMemberPosition = MapMemberPosition.AddToBottom }, container);
                    }
                }
                catch (Exception e) { Console.WriteLine("[host] layer " + def.Name + " not opened: " + e.Message); continue; }
                layer.SetVisibility((bool?)l["visible"] ?? true);
                if (layer is GroupLayer g) OpenLayers(g, l["layers"]);
            }
        }

        internal readonly List<Map> Maps = new List<Map>();
        readonly List<Item> _styles = new List<Item>();
        internal void AddStyle(string name) { if (!_styles.Any(s => s.Name == name)) _styles.Add(new StyleProjectItem(name, name)); }
        /// <summary>The project's maps and styles; this host's styles hold no items.</summary>
        public IEnumerable<T> GetItems<T>() where T : Item => Maps.Select(m => (Item)new MapProjectItem(m)).Concat(_styles).OfType<T>().ToList();
        /// <summary>Imports another application's document; this host reads none, so no items are added.</summary>
        public IEnumerable<Item> ImportItem(IProjectMultiItem item, bool addToCurrentMap = true, bool selectNewItem = false) => new Item[0];
        public static Task<Project> CreateAsync(CreateProjectSettings settings) => OpenAsync(settings.LocationPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), settings.Name ?? "Untitled"));
    }

    public enum TemplateType { Untitled, Catalog, Map, GlobalScene, LocalScene }
    public class CreateProjectSettings
    {
        public string Name { get; set; }
        public string LocationPath { get; set; }
        public TemplateType TemplateType { get; set; }
    }

    /// <summary>A project or catalog item: a name and a path.</summary>
    public class Item
    {
        internal Item(string name, string path) { Name = name; Path = path; }
        public string Name { get; }
        public string Path { get; }
        public string TypeID => GetType().Name;
        /// <summary>The catalog's type name: a table in a *.gdb folder is a "File Geodatabase Feature Class" or "File Geodatabase Table", a .dbf file a "dBASE Table".</summary>
        public string Type => System.IO.Directory.Exists(Path) ? (Path.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? "File Geodatabase" : "Folder")
            : (System.IO.Path.GetDirectoryName(Path ?? "") ?? "").EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)
                ? (ArcGIS.Core.Data.GdbStore.Open(System.IO.Path.GetDirectoryName(Path), false).Get(System.IO.Path.GetFileName(Path))?.ShapeType != null ? "File Geodatabase Feature Class" : "File Geodatabase Table")
            : string.Equals(System.IO.Path.GetExtension(Path ?? ""), ".dbf", StringComparison.OrdinalIgnoreCase) ? "dBASE Table"
            : System.IO.Path.GetExtension(Path ?? "").TrimStart('.').ToUpperInvariant() + " File";
    }
    public interface IProjectMultiItem { }

    public class ItemFactory
    {
        public enum ItemType { DefaultItem, PathItem }
        public static ItemFactory Instance { get; } = new ItemFactory();
        public Item Create(string path, ItemType type = ItemType.DefaultItem) => new FileItem(System.IO.Path.GetFileName(path), path);
        class FileItem : Item, IProjectMultiItem { internal FileItem(string n, string p) : base(n, p) { } }
    }

    public static class FrameworkExtender
    {
        public static Task<IMapPane> CreateMapPaneAsync(this Framework.PaneCollection panes, Map map, ArcGIS.Core.CIM.MapViewingMode mode = ArcGIS.Core.CIM.MapViewingMode.Map) => panes.CreateMapPaneAsync(map, mode);
    }
}

namespace ArcGIS.Desktop.Core.Events
{
    using ArcGIS.Desktop.Framework.Events;

    public class ProjectEventArgs : EventArgs
    {
        internal ProjectEventArgs(Project p) { Project = p; }
        public Project Project { get; }
        public bool Cancel { get; set; }
        public string ProjectPath => Project.URI;
    }
    public class ProjectOpenedEvent : HostEvent<ProjectOpenedEvent, ProjectEventArgs> { }
    public class ProjectClosedEvent : HostEvent<ProjectClosedEvent, ProjectEventArgs> { }
    public class ProjectSavingEvent : HostEvent<ProjectSavingEvent, ProjectEventArgs> { }
    public class ProjectSavedEvent : HostEvent<ProjectSavedEvent, ProjectEventArgs> { }
}

// Namespaces the add-ins import without using a type of them.
namespace ArcGIS.Desktop.Core.Portal { internal static class Imported { } }
