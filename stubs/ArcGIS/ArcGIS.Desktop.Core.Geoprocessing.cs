// A stand-in of the GIS host's geoprocessing tools (ArcGIS.Desktop.Core.Geoprocessing) for building and running Program: the schema, copy, append, join, near and field-calculation tools run on the JSON tables (Python expressions through python3), other tools report that this host lacks them.
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.Geometry;
using Newtonsoft.Json.Linq;
using ArcGIS.Desktop.Framework.Threading.Tasks;

namespace ArcGIS.Desktop.Core.Geoprocessing
{
    /// <summary>
    /// Every tool call runs synchronously through Run: the tool name picks a case, Split and Folder
    /// turn paths (or the workspace environment) into a datastore and table name, the case edits
    /// that datastore and flushes its store, and any exception comes back as a failed result
    /// instead of being thrown.
    /// </summary>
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
        /// <summary>
        /// Always false here, because nothing can be cancelled; the host sets it when a run is
        /// cancelled.
        /// </summary>
        public bool IsCanceled => false;
        public string ReturnValue { get; set; } = "";
        /// <summary>
        /// The host also lists informational and warning messages, but here only the error messages
        /// are given, so a run that succeeds has none.
        /// </summary>
        public IEnumerable<IGPMessage> Messages => ErrorMessages;
        public IEnumerable<IGPMessage> ErrorMessages { get; set; } = new List<IGPMessage>();
        public long ErrorCode => IsFailed ? 1 : 0;
    }

    public static class Geoprocessing
    {
        public static IReadOnlyList<string> MakeValueArray(params object[] args) => args.Select(a => a is ArcGIS.Core.Geometry.SpatialReference sr ? sr.ToJson() : a is System.Collections.IEnumerable e && !(a is string) ? string.Join(";", e.Cast<object>()) : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)).ToList();
        /// <summary>
        /// Only the workspace and overwrite settings are kept. The output coordinate system and
        /// scratch workspace are dropped, whereas the host passes them to the tool.
        /// </summary>
        public static IReadOnlyList<KeyValuePair<string, string>> MakeEnvironmentArray(object workspace = null, object overwriteoutput = null, object outputCoordinateSystem = null, object scratchWorkspace = null)
        {
            var l = new List<KeyValuePair<string, string>>();
            if (workspace != null) l.Add(new KeyValuePair<string, string>("workspace", workspace.ToString()));
            if (overwriteoutput != null) l.Add(new KeyValuePair<string, string>("overwriteoutput", overwriteoutput.ToString()));
            return l;
        }
        /// <summary>
        /// The host shows a dialog. Here one console line is written with the message texts, and
        /// the style, mainText and detailText arguments are ignored.
        /// </summary>
        public static void ShowMessageBox(IEnumerable<IGPMessage> messages, string title, GPMessageBoxStyle style = GPMessageBoxStyle.Default, string mainText = null, string detailText = null)
            => Console.WriteLine("[GP] " + title + ": " + string.Join(" / ", (messages ?? Enumerable.Empty<IGPMessage>()).Select(m => m.Text)));

        /// <summary>
        /// The tool runs to completion on the calling thread, and only then is the finished task
        /// returned. The cancellation token, callback and flags are ignored, so nothing is added to
        /// the map or to the history as the host does by default.
        /// </summary>
        public static Task<IGPResult> ExecuteToolAsync(string toolPath, IReadOnlyList<string> values, IEnumerable<KeyValuePair<string, string>> environments = null, CancellationToken? cancellationToken = null, GPToolExecuteEventHandler callback = null, GPExecuteToolFlags flags = GPExecuteToolFlags.Default)
            => Task.FromResult(Run(toolPath, values, environments));
        /// <summary>
        /// The progressor is ignored as well, and the tool again runs on the calling thread.
        /// </summary>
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
                // A shapefile "folder/name[.shp]" (with its attribute table folder/name.dbf), or a dBASE table "folder/name.dbf".
                if (ws == null && (System.IO.File.Exists(System.IO.Path.ChangeExtension(path, ".dbf")) || path.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase)))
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

        /// <summary>A datastore folder: a *.gdb, or a folder that keeps shapefiles.</summary>
        static Geodatabase Folder(string path) => path.TrimEnd('/', '\\').EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(path)))
            : new FileSystemDatastore(new FileSystemConnectionPath(new Uri(path), FileSystemDatastoreType.Shapefile));

        /// <summary>Field maps "NAME "alias" editable nullable required length type precision scale,rule,delimiter,source,FIELD,start,end;...": each output field and its source field.</summary>
        static List<(FieldDescription field, string source)> FieldMap(string map) => map.Split(';').Where(m => m.Trim() != "").Select(m =>
        {
            var parts = m.Split(',');
            var head = parts[0].Trim().Split(' ');
            var field = new FieldDescription(head[0], Types.TryGetValue(head[head.Length - 3], out var ft) ? ft : FieldType.String) { Length = int.TryParse(head[head.Length - 4], out var len) ? len : 0 };
            return (field, parts[parts.Length - 3].Split('.').Last());
        }).ToList();

        /// <summary>The fields of a table other than its object ID and shape, each copied from itself.</summary>
        static List<(FieldDescription field, string source)> Own(TableDefinition def) =>
            def.GetFields().Where(f => f.FieldType != FieldType.OID && f.FieldType != FieldType.Geometry).Select(f => (field: new FieldDescription(f), source: f.Name)).ToList();

        /// <summary>A new feature class (replacing one of the same name, as the host overwrites outputs) with the shape of like and the fields.</summary>
        static FeatureClass Create(Geodatabase g, string name, FeatureClassDefinition like, IEnumerable<FieldDescription> fields, ArcGIS.Core.Geometry.SpatialReference sr = null)
        {
            var sb = new SchemaBuilder(g);
            if (g.Store.Get(name) != null) sb.Delete(new TableDescription(g.GetDefinition<TableDefinition>(name)));
            sb.Create(new FeatureClassDescription(name, fields, new ShapeDescription(like.GetShapeType(), sr ?? like.GetSpatialReference()) { HasZ = like.HasZ() }));
            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
            return g.OpenDataset<FeatureClass>(name);
        }

        /// <summary>The table's fields with the new ones added (fields it has already are kept as they are).</summary>
        static void AddFields(Geodatabase g, string t, IEnumerable<FieldDescription> add)
        {
            var def = g.GetDefinition<TableDefinition>(t);
            var fields = def.GetFields().Select(f => new FieldDescription(f)).ToList();
            fields.AddRange(add.Where(f => def.FindField(f.Name) < 0).GroupBy(f => f.Name.ToUpperInvariant()).Select(x => x.First()));
            var sb = new SchemaBuilder(g);
            sb.Modify(new TableDescription(t, fields));
            if (!sb.Build()) throw new Exception(string.Join("; ", sb.ErrorMessages));
        }

        /// <summary>
        /// The input's features that the where clause passes, written to a new feature class with the mapped fields (all the input's
        /// without a field mapping); split writes each segment of a line as a feature of its own, numbered ORIG_SEQ from 1, with ORIG_FID.
        /// </summary>
        static void Export(string input, Geodatabase og, string name, string where, string fieldMapping, IEnumerable<KeyValuePair<string, string>> env, bool split = false, ArcGIS.Core.Geometry.SpatialReference sr = null)
        {
            var (g, t) = Split(input, env);
            var src = g.OpenDataset<FeatureClass>(t);
            var map = fieldMapping.Trim() == "" ? Own(src.GetDefinition()) : FieldMap(fieldMapping);
            var fields = map.Select(m => m.field).ToList();
            if (split) fields.AddRange(new[] { new FieldDescription("ORIG_FID", FieldType.Integer), new FieldDescription("ORIG_SEQ", FieldType.Integer) });
            var dst = Create(og, name, src.GetDefinition(), fields, sr);
            var shapeField = dst.GetDefinition().GetShapeField();
            using (var c = src.Search(new QueryFilter { WhereClause = where }, false))
                while (c.MoveNext())
                {
                    var row = (Feature)c.Current;
                    var shape = row.GetShape();
                    var pieces = split && shape is Polyline line ? line.Parts.SelectMany(p => p).Select(s => (ArcGIS.Core.Geometry.Geometry)PolylineBuilderEx.CreatePolyline(s, line.SpatialReference)).ToList() : new List<ArcGIS.Core.Geometry.Geometry> { shape };
                    for (int seq = 1; seq <= pieces.Count; seq++)
                        using (var buf = dst.CreateRowBuffer())
                        {
                            buf[shapeField] = sr == null ? pieces[seq - 1] : GeometryEngine.Instance.Project(pieces[seq - 1], sr);
                            foreach (var (field, source) in map) buf[field.Name] = row[source];
                            if (split) { buf["ORIG_FID"] = row.GetObjectID(); buf["ORIG_SEQ"] = seq; }
                            dst.CreateRow(buf);
                        }
                }
            og.Store.Flush();
        }

        static string Key(object v) => v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Trim();

        /// <summary>Values of a Python 3 expression (fields as !NAME!) for each row, with the code block defined first: one python3 process for all rows.</summary>
        static List<object> Python(string expression, string codeBlock, JArray rows)
        {
            const string script = "import json,re,sys\nd=json.load(sys.stdin)\nexec(d['code'],globals())\n" +
                "e=re.sub(r'!([^!]+)!',lambda m:'_r[%r]'%m.group(1),d['expr'])\nprint(json.dumps([eval(e,globals(),{'_r':r}) for r in d['rows']]))";
            var psi = new System.Diagnostics.ProcessStartInfo("python3") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.Arguments = "-c \"" + script + "\"";
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                p.StandardInput.Write(new JObject { ["code"] = codeBlock ?? "", ["expr"] = expression, ["rows"] = rows }.ToString());
                p.StandardInput.Close();
                var output = p.StandardOutput.ReadToEnd();
                var error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("The expression failed: " + error.Trim().Split('\n').Last());
                return JArray.Parse(output).Select(v => (v as JValue)?.Value).ToList();
            }
        }

        static IGPResult Run(string tool, IReadOnlyList<string> v, IEnumerable<KeyValuePair<string, string>> env)
        {
            string V(int i) => i < v.Count ? v[i] : "";
            try
            {
                // Only the "_management" suffix and the "management." prefix are stripped, so
                // analysis and conversion tools must be named in the "analysis.Near" or
                // "conversion.ExportFeatures" form. The host also accepts names such as
                // "Near_analysis", which here fail as unavailable.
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
                            // An unknown field type becomes a text field here, whereas the host
                            // rejects it.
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
                            var g = Folder(path);
                            var name = System.IO.Path.GetFileNameWithoutExtension(V(1));
                            // An unrecognised geometry type becomes a polygon here, where the host
                            // fails. has_m (V(4)) is never read, although the host honours it.
                            var type = V(2).ToUpperInvariant() == "POINT" ? ArcGIS.Core.Geometry.GeometryType.Point : V(2).ToUpperInvariant() == "MULTIPOINT" ? ArcGIS.Core.Geometry.GeometryType.Multipoint
                                : V(2).ToUpperInvariant() == "POLYLINE" ? ArcGIS.Core.Geometry.GeometryType.Polyline : ArcGIS.Core.Geometry.GeometryType.Polygon;
                            var fields = new List<FieldDescription>();
                            if (V(3) != "") { var (tg, tt) = Split(V(3), env); fields.AddRange(tg.GetDefinition<TableDefinition>(tt).GetFields().Select(f => new FieldDescription(f))); }
                            // Only a JSON spatial reference is understood. Any other form, such as
                            // a WKID, leaves it null here, though the host accepts such forms.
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
                            AddFields(g, t, new[] { new FieldDescription(fid, FieldType.Integer), new FieldDescription(dist, FieldType.Double) });
                            // Only the number is read, so a unit such as "500 Meters" is ignored
                            // and the value is taken in the data's own units, whereas the host
                            // converts linear units.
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
                    case "merge":
                        {
                            // inputs "a;b", output, field mapping (none: fields matched by name), ADD_SOURCE_INFO (MERGE_SRC), field match mode
                            var ins = V(0).Split(';').Select(p => (path: p, fc: Split(p, env))).Select(i => (i.path, fc: i.fc.gdb.OpenDataset<FeatureClass>(i.fc.table))).ToList();
                            // The field mapping argument V(2) is never read. Fields are always
                            // matched by name, and on a name clash the first input's definition
                            // wins, whereas the host applies the given mapping.
                            var fields = ins.SelectMany(i => Own(i.fc.GetDefinition())).Select(m => m.field).GroupBy(f => f.Name.ToUpperInvariant()).Select(x => x.First()).ToList();
                            if (V(3) == "ADD_SOURCE_INFO") fields.Add(new FieldDescription("MERGE_SRC", FieldType.String));
                            var (og, name) = Split(V(1), env);
                            var dst = Create(og, name, ins[0].fc.GetDefinition(), fields);
                            var shapeField = dst.GetDefinition().GetShapeField();
                            foreach (var (path, fc) in ins)
                            {
                                var own = Own(fc.GetDefinition());
                                using (var c = fc.Search(null, false))
                                    while (c.MoveNext())
                                        using (var buf = dst.CreateRowBuffer())
                                        {
                                            buf[shapeField] = ((Feature)c.Current).GetShape();
                                            foreach (var (field, source) in own) buf[field.Name] = c.Current[source];
                                            if (V(3) == "ADD_SOURCE_INFO") buf["MERGE_SRC"] = path;
                                            dst.CreateRow(buf);
                                        }
                            }
                            og.Store.Flush();
                            return new GPResult { ReturnValue = V(1) };
                        }
                    case "append":
                        {
                            // inputs "a;b", target, schema type, field mapping (none: fields matched by name), subtype, expression, match fields
                            // ("TARGET INPUT;..."), UPDATE_GEOMETRY: each input row that the expression passes updates the target rows whose match
                            // fields equal its own (their shape too with UPDATE_GEOMETRY), and is appended when none does (or no match fields are given).
                            var (g, t) = Split(V(1), env);
                            var target = g.OpenDataset<Table>(t);
                            var match = V(6).Split(';').Select(p => p.Trim().Split(' ')).Where(p => p.Length == 2).ToList();
                            var rows = new Dictionary<string, List<Row>>();
                            if (match.Count > 0)
                                using (var c = target.Search(null, false))
                                    while (c.MoveNext())
                                    {
                                        var k = string.Join("\n", match.Select(m => Key(c.Current[m[0]])));
                                        if (!rows.TryGetValue(k, out var l)) rows[k] = l = new List<Row>();
                                        l.Add(c.Current);
                                    }
                            foreach (var p in V(0).Split(';'))
                            {
                                var (ig, it) = Split(p, env);
                                var input = ig.OpenDataset<Table>(it);
                                var idef = input.GetDefinition();
                                var map = (V(3).Trim() == "" ? Own(target.GetDefinition()) : FieldMap(V(3))).Where(m => idef.FindField(m.source) >= 0).ToList();
                                using (var c = input.Search(new QueryFilter { WhereClause = V(5) }, false))
                                    while (c.MoveNext())
                                    {
                                        var shape = (c.Current as Feature)?.GetShape();
                                        if (match.Count > 0 && rows.TryGetValue(string.Join("\n", match.Select(m => Key(c.Current[m[1]]))), out var found))
                                            foreach (var row in found)
                                            {
                                                foreach (var (field, source) in map) row[field.Name] = c.Current[source];
                                                if (V(7) == "UPDATE_GEOMETRY" && row is Feature f && shape != null) f.SetShape(shape);
                                                row.Store();
                                            }
                                        else
                                            using (var buf = target.CreateRowBuffer())
                                            {
                                                if (target is FeatureClass fc && shape != null) buf[fc.GetDefinition().GetShapeField()] = shape;
                                                foreach (var (field, source) in map) buf[field.Name] = c.Current[source];
                                                target.CreateRow(buf);
                                            }
                                    }
                            }
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(1) };
                        }
                    case "deleteidentical":
                        {
                            // in_dataset, fields ("A B"): each row whose fields equal those of a row before it is deleted
                            var (g, t) = Split(V(0), env);
                            var fields = V(1).Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
                            var seen = new HashSet<string>();
                            var twins = new List<Row>();
                            using (var c = g.OpenDataset<Table>(t).Search(null, false))
                                while (c.MoveNext()) if (!seen.Add(string.Join("\n", fields.Select(f => Key(c.Current[f]))))) twins.Add(c.Current);
                            twins.ForEach(r => r.Delete());
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                    case "joinfield":
                        {
                            // in_data, in_field, join_table, join_field, fields ("" = all), USE_FM with a field mapping (else the fields):
                            // each input row gets the fields' values of the first join row whose join field equals its in_field.
                            var (g, t) = Split(V(0), env);
                            var (jg, jt) = Split(V(2), env);
                            var join = jg.OpenDataset<Table>(jt);
                            var jdef = join.GetDefinition();
                            var map = V(5) == "USE_FM" ? FieldMap(V(6)) : V(4).Trim() == "" ? Own(jdef)
                                : V(4).Split(';').Select(n => jdef.GetFields()[jdef.FindField(n)]).Select(f => (field: new FieldDescription(f), source: f.Name)).ToList();
                            var rows = new Dictionary<string, Row>();
                            using (var c = join.Search(null, false))
                                while (c.MoveNext()) if (Key(c.Current[V(3)]) is string k && !rows.ContainsKey(k)) rows[k] = c.Current;
                            AddFields(g, t, map.Select(m => m.field));
                            using (var c = g.OpenDataset<Table>(t).Search(null, false))
                                while (c.MoveNext())
                                {
                                    if (!(Key(c.Current[V(1)]) is string k) || !rows.TryGetValue(k, out var j)) continue;
                                    foreach (var (field, source) in map) c.Current[field.Name] = j[source];
                                    c.Current.Store();
                                }
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                    case "conversion.exportfeatures":
                        {
                            // in_features, out_features, where_clause, use_field_alias_as_name, field_mapping, sort_field
                            var (og, name) = Split(V(1), env);
                            // use_field_alias_as_name and sort_field are not read, so output
                            // fields keep their names and rows keep search order, unlike the host.
                            Export(V(0), og, name, V(2), V(4), env);
                            return new GPResult { ReturnValue = V(1) };
                        }
                    case "conversion.featureclasstofeatureclass":
                        {
                            // in_features, out_path, out_name, where_clause, field_mapping, config_keyword
                            Export(V(0), Folder(V(1).Replace('\\', '/')), System.IO.Path.GetFileNameWithoutExtension(V(2)), V(3), V(4), env);
                            return new GPResult { ReturnValue = V(1) + "/" + V(2) };
                        }
                    case "project":
                        {
                            // in_dataset, out_dataset, out_coor_system: the features in a new feature class of that spatial reference
                            var (og, name) = Split(V(1), env);
                            // Only a JSON coordinate system is accepted, and any geographic
                            // transformation argument is ignored, whereas the host applies a given
                            // transformation.
                            Export(V(0), og, name, "", "", env, sr: ArcGIS.Core.Geometry.SpatialReferenceBuilder.FromJson(V(2)));
                            return new GPResult { ReturnValue = V(1) };
                        }
                    case "splitline":
                        {
                            // in_features, out_feature_class: one line feature per segment
                            var (og, name) = Split(V(1), env);
                            Export(V(0), og, name, "", "", env, split: true);
                            return new GPResult { ReturnValue = V(1) };
                        }
                    case "calculategeometryattributes":
                        {
                            // in_features, "FIELD PROPERTY;..." (a missing field is added as a double), length unit, area unit, coordinate system, format
                            var (g, t) = Split(V(0), env);
                            // The length unit, area unit and coordinate system arguments are not
                            // read, so coordinates come out in the data's own spatial reference
                            // rather than being converted as the host does.
                            var props = V(1).Split(';').Select(p => p.Trim().Split(' ')).Where(p => p.Length == 2).ToList();
                            AddFields(g, t, props.Select(p => new FieldDescription(p[0], FieldType.Double)));
                            using (var c = g.OpenDataset<Table>(t).Search(null, false))
                                while (c.MoveNext())
                                {
                                    var pts = ((Multipart)((Feature)c.Current).GetShape()).Points;
                                    foreach (var p in props)
                                        switch (p[1].ToUpperInvariant())
                                        {
                                            case "LINE_START_X": c.Current[p[0]] = pts[0].X; break;
                                            case "LINE_START_Y": c.Current[p[0]] = pts[0].Y; break;
                                            case "LINE_END_X": c.Current[p[0]] = pts[pts.Count - 1].X; break;
                                            case "LINE_END_Y": c.Current[p[0]] = pts[pts.Count - 1].Y; break;
                                            default: throw new NotSupportedException("The geometry property " + p[1] + " is not available in this host.");
                                        }
                                    c.Current.Store();
                                }
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                    case "calculatefield":
                        {
                            // in_table, field (added with field_type when missing), expression, expression_type, code_block, field_type
                            if (!V(3).Equals("PYTHON3", StringComparison.OrdinalIgnoreCase)) throw new NotSupportedException("The expression type " + V(3) + " is not available in this host.");
                            var (g, t) = Split(V(0), env);
                            AddFields(g, t, new[] { new FieldDescription(V(1), Types.TryGetValue(V(5), out var ft) ? ft : FieldType.String) });
                            var names = System.Text.RegularExpressions.Regex.Matches(V(2), "!([^!]+)!").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
                            var rows = new List<Row>();
                            var values = new JArray();
                            using (var c = g.OpenDataset<Table>(t).Search(null, false))
                                while (c.MoveNext())
                                {
                                    rows.Add(c.Current);
                                    values.Add(new JObject(names.Select(n => new JProperty(n, c.Current[n] == null ? JValue.CreateNull() : JToken.FromObject(c.Current[n])))));
                                }
                            if (rows.Count > 0)
                            {
                                var results = Python(V(2), V(4), values);
                                for (int i = 0; i < rows.Count; i++) { rows[i][V(1)] = results[i]; rows[i].Store(); }
                            }
                            g.Store.Flush();
                            return new GPResult { ReturnValue = V(0) };
                        }
                }
                throw new NotSupportedException("The tool " + tool + " is not available in this host.");
            }
            catch (Exception e)
            {
                // Every failure yields a single message with code 1 and the exception's text,
                // whereas the host reports the tool's own numbered messages.
                return new GPResult { IsFailed = true, ErrorMessages = new List<IGPMessage> { new GPMessage { Text = e.Message, ErrorCode = 1 } } };
            }
        }
    }
}
