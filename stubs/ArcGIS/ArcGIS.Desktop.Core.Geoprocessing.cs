// A stand-in of the GIS host's geoprocessing tools (ArcGIS.Desktop.Core.Geoprocessing) for building and running Program: the schema tools run on the JSON tables, other tools report that this host lacks them.
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Desktop.Framework.Threading.Tasks;

namespace ArcGIS.Desktop.Core.Geoprocessing
{
    [Flags]
    public enum GPExecuteToolFlags { None = 0, AddOutputsToMap = 1, AddToHistory = 2, RefreshProjectItems = 4, GPThread = 8, Default = 7 }
    public enum GPMessageBoxStyle { Default, Error }
    public delegate void GPToolExecuteEventHandler(string eventName, object o);

    public interface IGPMessage
    {
        string Text { get; }
        int ErrorCode { get; }
    }
    public interface IGPResult
    {
        bool IsFailed { get; }
        bool IsCanceled { get; }
        string ReturnValue { get; }
        IEnumerable<IGPMessage> Messages { get; }
        IEnumerable<IGPMessage> ErrorMessages { get; }
        long ErrorCode { get; }
    }

    class GPMessage : IGPMessage { public string Text { get; set; } public int ErrorCode { get; set; } }
    class GPResult : IGPResult
    {
        public bool IsFailed { get; set; }
        public bool IsCanceled => false;
        public string ReturnValue { get; set; } = "";
        public IEnumerable<IGPMessage> Messages => ErrorMessages;
        public IEnumerable<IGPMessage> ErrorMessages { get; set; } = new List<IGPMessage>();
        public long ErrorCode => IsFailed ? 1 : 0;
    }

    public static class Geoprocessing
    {
        public static IReadOnlyList<string> MakeValueArray(params object[] args) => args.Select(a => a is ArcGIS.Core.Geometry.SpatialReference sr ? sr.ToJson() : a is System.Collections.IEnumerable e && !(a is string) ? string.Join(";", e.Cast<object>()) : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)).ToList();
        public static IReadOnlyList<KeyValuePair<string, string>> MakeEnvironmentArray(object workspace = null, object overwriteoutput = null, object outputCoordinateSystem = null, object scratchWorkspace = null)
        {
            var l = new List<KeyValuePair<string, string>>();
            if (workspace != null) l.Add(new KeyValuePair<string, string>("workspace", workspace.ToString()));
            if (overwriteoutput != null) l.Add(new KeyValuePair<string, string>("overwriteoutput", overwriteoutput.ToString()));
            return l;
        }
        public static void ShowMessageBox(IEnumerable<IGPMessage> messages, string title, GPMessageBoxStyle style = GPMessageBoxStyle.Default, string mainText = null, string detailText = null)
            => Console.WriteLine("[GP] " + title + ": " + string.Join(" / ", (messages ?? Enumerable.Empty<IGPMessage>()).Select(m => m.Text)));

        public static Task<IGPResult> ExecuteToolAsync(string toolPath, IReadOnlyList<string> values, IEnumerable<KeyValuePair<string, string>> environments = null, CancellationToken? cancellationToken = null, GPToolExecuteEventHandler callback = null, GPExecuteToolFlags flags = GPExecuteToolFlags.Default)
            => Task.FromResult(Run(toolPath, values, environments));
        public static Task<IGPResult> ExecuteToolAsync(string toolPath, IReadOnlyList<string> values, IEnumerable<KeyValuePair<string, string>> environments, Progressor progressor, GPExecuteToolFlags flags = GPExecuteToolFlags.Default)
            => Task.FromResult(Run(toolPath, values, environments));

        /// <summary>"x.gdb/Table" (or a table name under the workspace) as the folder of its geodatabase and the table name.</summary>
        static (Geodatabase gdb, string table) Split(string path, IEnumerable<KeyValuePair<string, string>> env)
        {
            path = path.Replace('\\', '/');
            var i = path.IndexOf(".gdb/", StringComparison.OrdinalIgnoreCase);
            if (i < 0)
            {
                var ws = env?.FirstOrDefault(e => e.Key == "workspace").Value;
                // A shapefile "folder/name[.shp]" (kept by this host as folder/name.json).
                if (ws == null && System.IO.File.Exists(System.IO.Path.ChangeExtension(path, ".json")))
                    return (new FileSystemDatastore(new FileSystemConnectionPath(new Uri(System.IO.Path.GetDirectoryName(path)), FileSystemDatastoreType.Shapefile)), System.IO.Path.GetFileNameWithoutExtension(path));
                // A layer of the active map, by its name.
                if (ws == null && ArcGIS.Desktop.Mapping.MapView.Active?.Map.FindLayers(path).OfType<ArcGIS.Desktop.Mapping.FeatureLayer>().FirstOrDefault()?.GetFeatureClass() is FeatureClass fc)
                    return ((Geodatabase)fc.GetDatastore(), fc.GetName());
                if (ws == null) throw new ArgumentException("Not a geodatabase table: " + path);
                return (new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(ws))), path);
            }
            return (new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(path.Substring(0, i + 4)))), path.Substring(i + 5));
        }
        static readonly Dictionary<string, FieldType> Types = new Dictionary<string, FieldType>(StringComparer.OrdinalIgnoreCase)
        {
            ["TEXT"] = FieldType.String, ["FLOAT"] = FieldType.Single, ["DOUBLE"] = FieldType.Double, ["SHORT"] = FieldType.SmallInteger,
            ["LONG"] = FieldType.Integer, ["DATE"] = FieldType.Date, ["GUID"] = FieldType.GUID, ["BLOB"] = FieldType.Blob,
        };

        static IGPResult Run(string tool, IReadOnlyList<string> v, IEnumerable<KeyValuePair<string, string>> env)
        {
            string V(int i) => i < v.Count ? v[i] : "";
            try
            {
                switch (tool.ToLowerInvariant().Replace("_management", "").Replace("management.", ""))
                {
                    case "createfilegdb":
                        var folder = System.IO.Path.Combine(V(0), V(1).EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? V(1) : V(1) + ".gdb");
                        SchemaBuilder.CreateGeodatabase(new FileGeodatabaseConnectionPath(new Uri(folder)));
                        return new GPResult { ReturnValue = folder };
                    case "delete":
                        foreach (var p in V(0).Split(';'))
                        {
                            if (p.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)) { SchemaBuilder.DeleteGeodatabase(new FileGeodatabaseConnectionPath(new Uri(p))); continue; }
                            var (g, t) = Split(p, env);
                            var sb = new SchemaBuilder(g);
                            sb.Delete(new TableDescription(g.GetDefinition<TableDefinition>(t)));
                            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
                        }
                        return new GPResult { ReturnValue = "true" };
                    case "addfield":
                    case "deletefield":
                        {
                            var (g, t) = Split(V(0), env);
                            var def = g.GetDefinition<TableDefinition>(t);
                            var fields = def.GetFields().Select(f => new FieldDescription(f)).ToList();
                            if (tool.IndexOf("add", StringComparison.OrdinalIgnoreCase) >= 0)
                                fields.Add(new FieldDescription(V(1), Types.TryGetValue(V(2), out var ft) ? ft : FieldType.String) { Length = int.TryParse(V(5), out var len) && len > 0 ? len : 255, AliasName = V(6) == "" ? V(1) : V(6) });
                            else { var drop = V(1).Split(';'); fields.RemoveAll(f => drop.Contains(f.Name, StringComparer.OrdinalIgnoreCase)); }
                            var sb = new SchemaBuilder(g);
                            sb.Modify(new TableDescription(t, fields));
                            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
                            return new GPResult { ReturnValue = V(0) };
                        }
                    case "createfeatureclass":
                        {
                            // out_path (a *.gdb, or a folder that keeps shapefiles), out_name, geometry_type, template, has_m, has_z, spatial_reference
                            var path = V(0).Replace('\\', '/').TrimEnd('/');
                            var g = path.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(path)))
                                : new FileSystemDatastore(new FileSystemConnectionPath(new Uri(path), FileSystemDatastoreType.Shapefile));
                            var name = System.IO.Path.GetFileNameWithoutExtension(V(1));
                            var type = V(2).ToUpperInvariant() == "POINT" ? ArcGIS.Core.Geometry.GeometryType.Point : V(2).ToUpperInvariant() == "MULTIPOINT" ? ArcGIS.Core.Geometry.GeometryType.Multipoint
                                : V(2).ToUpperInvariant() == "POLYLINE" ? ArcGIS.Core.Geometry.GeometryType.Polyline : ArcGIS.Core.Geometry.GeometryType.Polygon;
                            var fields = new List<FieldDescription>();
                            if (V(3) != "") { var (tg, tt) = Split(V(3), env); fields.AddRange(tg.GetDefinition<TableDefinition>(tt).GetFields().Select(f => new FieldDescription(f))); }
                            var sr = V(6).StartsWith("{") ? ArcGIS.Core.Geometry.SpatialReferenceBuilder.FromJson(V(6)) : null;
                            var sb = new SchemaBuilder(g);
                            sb.Create(new FeatureClassDescription(name, fields, new ShapeDescription(type, sr) { HasZ = V(5) == "ENABLED" }));
                            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
                            return new GPResult { ReturnValue = path + "/" + name };
                        }
                    case "analysis.near":
                        {
                            // in_features, near_features, search_radius, location, angle, method, field_names ("NEAR_FID name;NEAR_DIST name"):
                            // each input row gets the id of and distance to the nearest near feature within the radius, -1 when there is none.
                            var (g, t) = Split(V(0), env);
                            var names = V(6).Split(';').Select(p => p.Trim().Split(' ')).Where(p => p[0] != "").ToDictionary(p => p[0].ToUpperInvariant(), p => p[p.Length - 1]);
                            string fid = names.TryGetValue("NEAR_FID", out var f1) ? f1 : "NEAR_FID", dist = names.TryGetValue("NEAR_DIST", out var f2) ? f2 : "NEAR_DIST";
                            var def = g.GetDefinition<TableDefinition>(t);
                            var fields = def.GetFields().Select(f => new FieldDescription(f)).ToList();
                            if (def.FindField(fid) < 0) fields.Add(new FieldDescription(fid, FieldType.Integer));
                            if (def.FindField(dist) < 0) fields.Add(new FieldDescription(dist, FieldType.Double));
                            var sb = new SchemaBuilder(g);
                            sb.Modify(new TableDescription(t, fields));
                            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
                            double radius = double.TryParse(V(2).Split(' ')[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) && r > 0 ? r : double.MaxValue;
                            var near = new List<(long id, ArcGIS.Core.Geometry.Geometry shape)>();
                            foreach (var p in V(1).Split(';'))
                            {
                                var (ng, nt) = Split(p, env);
                                using (var c = ng.OpenDataset<Table>(nt).Search(null, false))
                                    while (c.MoveNext()) near.Add((c.Current.GetObjectID(), ((Feature)c.Current).GetShape()));
                            }
                            using (var c = g.OpenDataset<Table>(t).Search(null, false))
                                while (c.MoveNext())
                                {
                                    var row = (Feature)c.Current;
                                    var best = near.Select(n => (n.id, d: ArcGIS.Core.Geometry.GeometryEngine.Instance.Distance(row.GetShape(), n.shape))).Where(n => n.d <= radius)
                                        .OrderBy(n => n.d).DefaultIfEmpty((id: -1L, d: -1.0)).First();
                                    row[fid] = best.id;
                                    row[dist] = best.d;
                                    row.Store();
                                }
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                    case "deleterows":
                        {
                            var (g, t) = Split(V(0), env);
                            g.OpenDataset<Table>(t).DeleteRows(null);
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                }
                throw new NotSupportedException("The tool " + tool + " is not available in this host.");
            }
            catch (Exception e)
            {
                return new GPResult { IsFailed = true, ErrorMessages = new List<IGPMessage> { new GPMessage { Text = e.Message, ErrorCode = 1 } } };
            }
        }
    }
}
