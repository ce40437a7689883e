/*
 * Static helpers for ArcGIS Pro data work: creating, deleting, projecting, joining, exporting and
 * editing tables and feature classes. Most methods either fill a positional parameter array for
 * one geoprocessing tool, or open a geodatabase and describe a schema change for SchemaBuilder.
 * Geodatabases are reached through GetGeodatabase, which hands off to the file, mobile or memory
 * variant, and each variant opens the geodatabase or creates it. CreateTable, CreateFeatureClass2
 * and DeleteTable use that path, and CreateTable and CreateFeatureClass2 check existence with
 * IsTableExists or IsFeatureClassExists before building. Task<bool> methods report success as a
 * value, while the Hn wrappers return nothing and report failure through CheckGPResult.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Obvebex.Common.Core {
    /// <summary>
    /// The class has no fields, so calls share no state except the geodatabases, maps and project
    /// items they act on; the caller decides the order of calls.
    /// </summary>
    public class CHaProGeoDBSrv {
        /// <summary>
        /// Win32 import that adds lpFileName as a second directory entry for the existing file
        /// lpExistingFileName, returning false when the link can't be made, for example when
        /// lpFileName already exists or the paths are on different volumes. The managed overload
        /// further down passes IntPtr.Zero for the security attributes.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool CreateHardLink(
            string lpFileName,
            string lpExistingFileName,
            IntPtr lpSecurityAttributes);

        /// <summary>
        /// Runs the management.Delete tool on the given dataset path inside QueuedTask.Run and
        /// returns true unless the tool reports failure. Nothing is caught here, so an exception
        /// from the tool call reaches the caller through the returned task rather than becoming
        /// false.
        /// </summary>
        public static async Task<bool> DeleteFeatureClass(string file) {
            return await QueuedTask.Run(async () => {
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(file);

                // The token source is local and nothing cancels it, and the empty callback ignores
                // every progress event, so the tool simply runs until it finishes.
                var cancelTokenSource = new CancellationTokenSource();

                IGPResult result = await Geoprocessing.ExecuteToolAsync("management.Delete", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => { }, GPExecuteToolFlags.None);

                // IsFailed alone decides the answer; a run that only produced warnings still
                // counts as success.
                return !result.IsFailed;
            });
        }

        /// <summary>
        /// tableName is the full path of a table inside a geodatabase: its folder part names the
        /// geodatabase and its last part the table. For C:\data\Map.gdb\Valves, fi.DirectoryName is
        /// C:\data\Map.gdb, which GetGeodatabase splits again into C:\data and Map.gdb, and fi.Name
        /// is Valves. For the file type, a geodatabase folder that doesn't exist yet is created by
        /// GetFileGeodatabase before the lookup.
        /// </summary>
        public static async Task<bool> DeleteTable(string tableName, GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase) {
            bool returnValue = false;

            FileInfo fi = new FileInfo(tableName);

            return await QueuedTask.Run(async () => {
                try {
                    // The using block disposes the connection on every return path, including the
                    // early return for a missing table.
                    using (Geodatabase geodatabase = await GetGeodatabase(fi.DirectoryName, gdbType)) {
                        Table table = geodatabase.OpenDataset<Table>(fi.Name);
                        // A null table here and any exception caught below both end the call with
                        // false, so false doesn't tell the caller which one happened.
                        if (table == null) {
                            return returnValue;
                        }

                        // The delete is described by a TableDescription taken from the table's
                        // current definition; nothing is removed until Build runs, and Build's
                        // result becomes the method's result.
                        TableDescription tableDescription = new TableDescription(table.GetDefinition());

                        SchemaBuilder schemaBuilder = new SchemaBuilder(geodatabase);

                        schemaBuilder.Delete(tableDescription);

                        returnValue = schemaBuilder.Build();

                        return returnValue;
                    }

                }
                catch (Exception) {
                    return returnValue;
                }
            });
        }

        /// <summary>
        /// Creates a table named by the last part of tableName in the geodatabase at sLocation,
        /// with an ObjectID field followed by one field for each usable fieldsDict entry. An
        /// existing table is left alone and reported as true unless isOverwritten is set, in which
        /// case it is dropped first. There is no try block, so exceptions, such as a size value
        /// that int.Parse can't read, reach the caller.
        /// </summary>
        public static async Task<bool> CreateTable(string sLocation
                , string tableName
                , IDictionary<string, IDictionary<string, string>> fieldsDict
                , bool isOverwritten = false
                , GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase) {

            bool returnValue = false;

            // Only fi.Name is read from this FileInfo, so a path-like tableName is reduced to its
            // final part for the new table, while the existence check below uses tableName exactly
            // as passed.
            FileInfo fi = new FileInfo(tableName);

            return await QueuedTask.Run(async () => {
                // sLocation is the geodatabase path itself, for example C:\data\Map.gdb, which
                // GetGeodatabase splits into folder and name.
                using (Geodatabase geodatabase = await GetGeodatabase(sLocation, gdbType)) {
                    //-----------------------------------------------------
                    // clean environmnet --  buid geodatase forcely
                    //-----------------------------------------------------
                    if (await IsTableExists(geodatabase, tableName)) {
                        // With overwrite requested the old table is removed first. Because the
                        // drop and the create use separate builders, a failed drop stops the
                        // method before the create.
                        if (isOverwritten) {
                            // The table is deleted through this same geodatabase connection, and
                            // the create is built only when the delete succeeds.
                            using (TableDefinition oldDefinition = geodatabase.GetDefinition<TableDefinition>(tableName)) {
                                SchemaBuilder dropBuilder = new SchemaBuilder(geodatabase);
                                dropBuilder.Delete(new TableDescription(oldDefinition));
                                // A failed drop returns false at once, so no create is attempted
                                // while the old table is still there.
                                if (!dropBuilder.Build()) {
                                    return false;
                                }
                            }
                        }
                        else {
                            // Without isOverwritten an existing table counts as success, even if
                            // its fields differ from fieldsDict; the caller gets true either way.
                            return true;
                        }
                    }

                    //-----------------------------------------------------
                    // dataset description 
                    //-----------------------------------------------------
                    FieldDescription objectIdDescription = FieldDescription.CreateObjectIDField();

                    // The ObjectID field is always first, so the table gets one even when
                    // fieldsDict is empty or none of its entries maps to a known type.
                    IList<FieldDescription> fieldDescriptions = new List<FieldDescription> { objectIdDescription };

                    // Each outer key becomes a field name. An entry is used only when its inner
                    // dictionary has a "name" key, whose value isn't read; the "type" value then
                    // picks the field type, and a missing "type" key throws KeyNotFoundException
                    // here.
                    foreach (var item in fieldsDict.Keys) {
                        FieldDescription fieldDescription = null;

                        IDictionary<string, string> fieldDict = fieldsDict[item];
                        if (fieldDict.ContainsKey("name")) {
                            // Types compare in lower case: integer, int and long give a standard
                            // Integer field, short gives SmallInteger, string gives a String
                            // field, and date, double and float give Date, Double and Single. For
                            // example {"DIAM": {"name":"DIAM","type":"Double","alias":"Diameter"}}
                            // becomes a Double field DIAM with alias Diameter.
                            switch (fieldDict["type"].ToLower()) {
                                case "integer":
                                case "int":
                                case "long":
                                    fieldDescription = FieldDescription.CreateIntegerField(item);
                                    break;
                                case "short":
                                    fieldDescription = new FieldDescription(item, FieldType.SmallInteger);
                                    break;
                                case "string":
                                    // String length comes from "size" when present, otherwise 255;
                                    // a size of "80" gives an 80-character field, and text such as
                                    // "8a" makes int.Parse throw out of the method.
                                    int size = fieldDict.ContainsKey("size") ? int.Parse(fieldDict["size"].ToString()) : 255;
                                    fieldDescription = FieldDescription.CreateStringField(item, size);
                                    break;
                                case "date":
                                    fieldDescription = new FieldDescription(item, FieldType.Date);
                                    break;
                                case "double":
                                    fieldDescription = new FieldDescription(item, FieldType.Double);
                                    break;
                                case "float":
                                    fieldDescription = new FieldDescription(item, FieldType.Single);
                                    break;
                                // Unknown type strings leave fieldDescription null, so the entry
                                // is skipped quietly rather than failing the whole table.
                                default:
                                    break;
                            }

                            if (fieldDescription != null) {
                                // A missing "alias" entry sets the alias to an empty string.
                                fieldDescription.AliasName = fieldDict.ContainsKey("alias") ? fieldDict["alias"] : "";

                                fieldDescriptions.Add(fieldDescription);
                            }
                        }
                    }

                    //----------------------------------
                    TableDescription tableDescription = new TableDescription(fi.Name
                            , fieldDescriptions);

                    //-----------------------------------------------------
                    // schema builder
                    //-----------------------------------------------------

                    SchemaBuilder schema = new SchemaBuilder(geodatabase);
                    // Create only queues the new table in the builder; nothing is written to the
                    // geodatabase until Build below, and Build's boolean is the method's result.
                    schema.Create(tableDescription);

                    //-----------------------------------------------------
                    // build schema
                    //-----------------------------------------------------
                    returnValue = schema.Build();
                    return returnValue;
                    //-----------------------------------------------------
                }
            });
        }

        /// <summary>
        /// Makes a feature class through the management.CreateFeatureclass tool rather than through
        /// SchemaBuilder. Parameters go by position: output location, name, geometry type keyword,
        /// template dataset, M and Z both disabled, and the spatial reference as whatever object
        /// the caller passes. Any exception, including one from parameter conversion, becomes
        /// false.
        /// </summary>
        public static async Task<bool> CreateFeatureClass(string sLocation
                , string sFeatureClassname
                , string sGeometryType
                , string sTemplate
                , object pSpatialRef
                ) {
            return await QueuedTask.Run(async () => {
                try {
                    // The tool reads these values by position, so the order must stay as it is;
                    // the trailing comments give each slot's tool parameter and index.
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(new object[] {
                        sLocation                           // out_path             0
                        , sFeatureClassname                 // out_name             1
                        , sGeometryType                     // geometry_type        2
                        , sTemplate                         // template             3
                        , "DISABLED"                        // has_m                4
                        , "DISABLED"                        // has_z                5
                        , pSpatialRef                       // spatial reference    6
                    });

                    var cancelTokenSource = new CancellationTokenSource();

                    // The tool result is negated straight into the return value; warnings alone
                    // don't make the call fail.
                    return !((await Geoprocessing.ExecuteToolAsync("management.CreateFeatureclass", toolParams, null, cancelTokenSource.Token,
                        (eventName, o) => {
                        }, GPExecuteToolFlags.None)).IsFailed);
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Builds a feature class with SchemaBuilder: an ObjectID field, then fields from
        /// fieldsDict under the same type rules as CreateTable, then a shape of geometryType in
        /// pSpatialRef. An existing class is kept and reported as true unless isOverwritten, in
        /// which case it is deleted first. Every exception, including those from GetGeodatabase and
        /// the field parsing, becomes false.
        /// </summary>
        public static async Task<bool> CreateFeatureClass2(string sLocation
            , string sFeatureClassName
            , IDictionary<string, IDictionary<string, string>> fieldsDict
            , SpatialReference pSpatialRef
            , GeometryType geometryType = GeometryType.Unknown
            , bool isOverwritten = false
            , GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase) {

            // The whole body runs on the MCT, so the helpers it awaits, such as GetGeodatabase and
            // IsFeatureClassExists, also run there.
            return await QueuedTask.Run(async () => {
                try {
                    bool returnValue = false;
                    // sLocation is the geodatabase path, split by GetGeodatabase into folder and
                    // name.
                    using (Geodatabase geodatabase = await GetGeodatabase(sLocation, gdbType)) {
                        //-----------------------------------------------------
                        // before create schema builder dataset first
                        //-----------------------------------------------------
                        SchemaBuilder schemaBuilder = new SchemaBuilder(geodatabase);

                        if (await IsFeatureClassExists(geodatabase, sFeatureClassName)) {
                            if (isOverwritten) {
                                // Errors while reading or deleting the old class fall into the
                                // empty catch, and the create below still runs; its Build, or the
                                // exception it raises, then decides the result.
                                try {
                                    FeatureClassDefinition fcDefinition = geodatabase.GetDefinition<FeatureClassDefinition>(sFeatureClassName);
                                    if (isOverwritten) {
                                        FeatureClassDescription fcDescriptionRemove = new FeatureClassDescription(fcDefinition);
                                        schemaBuilder.Delete(fcDescriptionRemove);
                                        // This value is replaced by the create's Build further
                                        // down, so only the create's outcome reaches the caller.
                                        returnValue = schemaBuilder.Build();
                                    }
                                    else {
                                        return true;
                                    }
                                }
                                catch {
                                }
                            }
                            else {
                                return true;
                            }
                        }

                        //-----------------------------------------------------
                        // field description
                        //-----------------------------------------------------
                        FieldDescription fieldDescriptionOirginal = FieldDescription.CreateObjectIDField();

                        // ObjectID goes first; the other fields follow in the order fieldsDict
                        // enumerates its keys.
                        IList<FieldDescription> fieldDescriptions = new List<FieldDescription> { fieldDescriptionOirginal };

                        foreach (var item in fieldsDict.Keys) {
                            FieldDescription fieldDescription = null;

                            IDictionary<string, string> fieldDict = fieldsDict[item];
                            if (fieldDict.ContainsKey("name")) {
                                // Same mapping as CreateTable: an unknown type string skips the
                                // entry, and a present "name" key with no "type" key throws, which
                                // the outer catch turns into false.
                                switch (fieldDict["type"].ToLower()) {
                                    case "integer":
                                    case "int":
                                    case "long":
                                        fieldDescription = FieldDescription.CreateIntegerField(item);
                                        break;
                                    case "short":
                                        fieldDescription = new FieldDescription(item, FieldType.SmallInteger);
                                        break;
                                    case "string":
                                        // Size defaults to 255 when "size" is absent; a value like
                                        // "40" gives a 40-character field.
                                        int size = fieldDict.ContainsKey("size") ? int.Parse(fieldDict["size"].ToString()) : 255;
                                        fieldDescription = FieldDescription.CreateStringField(item, size);
                                        break;
                                    case "date":
                                        fieldDescription = new FieldDescription(item, FieldType.Date);
                                        break;
                                    case "double":
                                        fieldDescription = new FieldDescription(item, FieldType.Double);
                                        break;
                                    case "float":
                                        fieldDescription = new FieldDescription(item, FieldType.Single);
                                        break;
                                    default:
                                        break;
                                }

                                if (fieldDescription != null) {
                                    // A missing "alias" entry sets the alias to an empty string.
                                    fieldDescription.AliasName = fieldDict.ContainsKey("alias") ? fieldDict["alias"] : "";

                                    fieldDescriptions.Add(fieldDescription);
                                }
                            }
                        }

                        //----------------------------------
                        // shape description
                        //----------------------------------
                        ShapeDescription shapeDescription = new ShapeDescription(
                                geometryType, pSpatialRef);

                        // geometryType defaults to GeometryType.Unknown, so a caller wanting
                        // points, lines or polygons must pass the type explicitly.
                        FeatureClassDescription fcDescription = new FeatureClassDescription(sFeatureClassName
                                , fieldDescriptions, shapeDescription);


                        //-----------------------------------------------------
                        // schema builder
                        //-----------------------------------------------------

                        schemaBuilder.Create(fcDescription);

                        //-----------------------------------------------------
                        // build schema
                        //-----------------------------------------------------
                        returnValue = schemaBuilder.Build();
                    }
                    // The early returns above give true for a class kept as it is; this point is
                    // reached only after the create's Build.
                    return returnValue;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Existence is judged by asking for the definition: success means true, and any exception
        /// means false, whatever caused it. The method has no await, so it runs to completion on
        /// the calling thread; the callers in this class call it from inside QueuedTask.Run.
        /// </summary>
        public static async Task<bool> IsFeatureClassExists(Geodatabase geodatabase, string sFeatureClassName) {
            bool bReturn = false;
            try {
                FeatureClassDefinition featureClassDefinition = geodatabase.GetDefinition<FeatureClassDefinition>(sFeatureClassName);

                bReturn = true;
                // The definition is released right away because only the fact that it could be
                // read matters.
                featureClassDefinition.Dispose();
                return bReturn;
            }
            catch {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Same test for plain tables: true when the table definition can be read, false on any
        /// exception. Like the feature-class check it contains no await and finishes on the calling
        /// thread.
        /// </summary>
        public static async Task<bool> IsTableExists(Geodatabase geodatabase, string sTableName) {
            bool bReturn = false;
            try {
                TableDefinition tableDefinition = geodatabase.GetDefinition<TableDefinition>(sTableName);

                bReturn = true;
                tableDefinition.Dispose();
                return bReturn;
            }
            catch {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Unlike the overload above, this opens the file geodatabase at sGDBPath directly instead
        /// of through GetGeodatabase, so a missing geodatabase gives false rather than being
        /// created. Any failure, from a malformed Uri to a missing table, returns false, and the
        /// connection is disposed before returning.
        /// </summary>
        public static async Task<bool> IsTableExists(string sGDBPath, string sTableName) {
            return await QueuedTask.Run(() => {
                try {
                    using (Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sGDBPath)))) {
                        TableDefinition tableDefinition = geodatabase.GetDefinition<TableDefinition>(sTableName);

                        tableDefinition.Dispose();
                        return true;
                    }
                }
                catch {
                    return false;
                }

            });
        }

        /// <summary>
        /// Two tool steps in order: create Map.gdb inside sOutputLoc, then a feature dataset named
        /// Network inside it, with the dataset path sLocation\Network\Pipe passed in the spatial
        /// reference slot. For sOutputLoc C:\out the new dataset is C:\out\Map.gdb\Network. If the
        /// first step fails, the second isn't run.
        /// </summary>
        public static async Task<bool> CreateGarsaLorFileDB(string sLocation, string sOutputLoc) {
            return await QueuedTask.Run(async () => {
                try {
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(new object[]{
                    sOutputLoc
                    , "Map.gdb"
                });

                    // RefreshProjectItems makes the new items appear in the project, and GPThread
                    // runs the tool on the geoprocessing thread.
                    if ((await Geoprocessing.ExecuteToolAsync("management.CreateFileGDB", toolParams, null, null, null,
                        GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread)).IsFailed) {
                        return false;
                    }

                    toolParams = Geoprocessing.MakeValueArray(new object[]{
                    sOutputLoc + "\\Map.gdb"
                    , "Network"
                    , sLocation + "\\Network\\Pipe"
                });

                    // The method's result is the second tool's outcome; the geodatabase made by
                    // the first step stays even if the feature dataset can't be created.
                    return !((await Geoprocessing.ExecuteToolAsync("management.CreateFeatureDataset", toolParams, null, null, null,
                        GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread)).IsFailed);
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Removes network feature layers named JUNCTION, TANK, RESERVOIR, PUMP, VALVE or PIPE,
        /// matched case-insensitively. A layer is removed when its source path isn't under sMapPath
        /// but contains Map\Map.mdb or Map\Map.gdb, or when its source path is 11 characters or
        /// shorter. Only top-level entries of pMap.Layers are visited, and an empty map returns
        /// false before any work.
        /// </summary>
        public static async Task<bool> UnloadDuplcatedLayers(Map pMap, string sMapPath) {
            bool bReturn = false;
            // The count is taken before any removal, and the loop below runs from the last index
            // down, so removing a layer shifts only positions that have already been visited.
            int nMapCount = pMap.Layers.Count;
            if (nMapCount < 1) {
                return false;
            }
            await QueuedTask.Run(async () => {
                for (int i = nMapCount - 1; i >= 0; i--) {
                    Layer pLayer = pMap.Layers[i];

                    // Group layers and non-feature layers are passed over, so feature layers
                    // nested inside groups aren't examined.
                    if (pLayer != null && pLayer is FeatureLayer) {
                        switch (Strings.UCase(pLayer.Name)) {
                            case "JUNCTION":
                            case "TANK":
                            case "RESERVOIR":
                            case "PUMP":
                            case "VALVE":
                            case "PIPE":
                                // The layer's source file name comes from CHaModelBaseSrv; the
                                // checks below compare it in upper case with sMapPath and the two
                                // Map\Map names.
                                var sFullPath = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false);
                                // Paths of 11 characters or fewer, including an empty one, skip
                                // the location test and are removed in the else branch.
                                if (sFullPath.Length > 11) {
                                    // Example: with sMapPath C:\proj\ModelA, a PIPE layer whose
                                    // source is C:\proj\ModelB\Map\Map.gdb\Pipe doesn't contain
                                    // the map path but does contain MAP\MAP.GDB, so it is removed;
                                    // one whose source is C:\proj\ModelA\Map\Map.gdb\Pipe stays.
                                    if ((sFullPath.ToUpper().Contains(sMapPath.ToUpper()) == false)
                                        && (Strings.UCase(sFullPath).Contains("Map\\Map.mdb".ToUpper())
                                        || Strings.UCase(sFullPath).Contains(Strings.UCase("Map\\Map.gdb")))
                                        ) {
                                        pMap.RemoveLayer(pLayer);
                                    }
                                }
                                else {
                                    pMap.RemoveLayer(pLayer);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            });

            return bReturn;
        }

        /// <summary>
        /// Projects sInputLayer into pSpatialReference with Project_management. Without bOverwrite
        /// the output is sOutputLayer, changed to input_project only when it equals the input. With
        /// bOverwrite the output is always input_project, after which the input is deleted and the
        /// projection is renamed back, replacing the dataset in place. Returns false if the input's
        /// folder is missing, a step fails, or any exception occurs.
        /// </summary>
        public static async Task<bool> ProjectLayer(string sInputLayer, string sOutputLayer, SpatialReference pSpatialReference, bool bOverwrite = false) {
            return await QueuedTask.Run(async () => {
                bool returnValue = false;
                try {
                    // Only the containing folder is checked here; a missing dataset inside an
                    // existing geodatabase shows up as a tool failure instead.
                    if (!Directory.Exists(Path.GetDirectoryName(sInputLayer))) {
                        return returnValue;
                    }

                    //---------------------------------------
                    if (!bOverwrite) {
                        if (sInputLayer.Equals(sOutputLayer)) {
                            sOutputLayer = sInputLayer + "_project";
                        }
                    }
                    else {
                        // Example: with bOverwrite, input C:\a\Map.gdb\Pipe is projected to
                        // C:\a\Map.gdb\Pipe_project whatever sOutputLayer held.
                        sOutputLayer = sInputLayer + "_project";
                    }
                    //---------------------------------------
                    var path = Path.GetDirectoryName(sInputLayer);
                    // These environments set the workspace to the input's folder so the bare names
                    // given to Delete and Rename resolve there; the Project call itself is run
                    // with no environments and uses full paths.
                    var environments = Geoprocessing.MakeEnvironmentArray(workspace: path, overwriteoutput: true);
                    IReadOnlyList<string> pParameters = Geoprocessing.MakeValueArray(sInputLayer, sOutputLayer, pSpatialReference);
                    var result = await Geoprocessing.ExecuteToolAsync("Project_management", pParameters, null, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                    if (bOverwrite) {
                        if (!result.IsFailed) {
                            // Delete runs only after a successful projection, so a failed Project
                            // leaves the input untouched.
                            pParameters = Geoprocessing.MakeValueArray(new object[] {
                            Path.GetFileName(sInputLayer)
                        });
                            result = await Geoprocessing.ExecuteToolAsync("Delete_management", pParameters, environments, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                        }
                        // Rename runs only if Delete succeeded. If Delete worked but Rename
                        // failed, the data exists only under the _project name, and the message
                        // box below reports the failure.
                        if (!result.IsFailed) {
                            pParameters = Geoprocessing.MakeValueArray(new object[] {
                            Path.GetFileName(sInputLayer) + "_project"
                            , Path.GetFileName(sInputLayer)
                        });
                            // Renames Pipe_project back to Pipe in the example above, so later
                            // code can keep using the original path.
                            result = await Geoprocessing.ExecuteToolAsync("Rename_management", pParameters, environments, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                        }
                    }
                    if (result.IsFailed) {
                        // Inside this branch IsFailed is true, so the box always uses the Error
                        // style and shows the messages of the step that failed.
                        Geoprocessing.ShowMessageBox(result.Messages, "GP Messages", result.IsFailed ? GPMessageBoxStyle.Error : GPMessageBoxStyle.Default);
                        return returnValue;
                    }

                    returnValue = true;
                    return returnValue;
                }
                catch (Exception) {
                    return returnValue;
                }
            });

        }

        /// <summary>
        /// For six element types, indexes 5 down to 0 turned into layer names by
        /// CHaModelBaseSrv.ElmType2LayerName, projects sLocation\name to sLocation\name_P, deletes
        /// the original and renames name_P back to name. The first failing step shows its messages
        /// and returns false, leaving the layers already handled in the new projection and the rest
        /// unchanged.
        /// </summary>
        public static async Task<bool> ProjectGeoDB(string sLocation, string sOutputLoc, SpatialReference pSpatialReference) {
            return await QueuedTask.Run(async () => {
                try {
                    // The workspace environment lets Delete and Rename take bare layer names, and
                    // overwriteoutput is set for those two steps.
                    var environments = Geoprocessing.MakeEnvironmentArray(workspace: sLocation, overwriteoutput: true);
                    for (int i = 5; i >= 0; i--) {
                        string sLayerName = CHaModelBaseSrv.Instance.ElmType2LayerName(i);
                        string sInputUri = sLocation + "\\" + sLayerName;
                        // Example: for a layer named Pipe in C:\m\Map.gdb, the output is
                        // C:\m\Map.gdb\Pipe_P; Pipe is then deleted and Pipe_P renamed to Pipe.
                        string sOutputLayer = sLocation + "\\" + sLayerName + "_P";
                        IReadOnlyList<string> pParameters = Geoprocessing.MakeValueArray(sInputUri, sOutputLayer, pSpatialReference);
                        var result = await Geoprocessing.ExecuteToolAsync("Project_management", pParameters, null, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                        if (!result.IsFailed) {
                            pParameters = Geoprocessing.MakeValueArray(new object[] {
                            sLayerName
                        });
                            // The delete is skipped when the projection failed, so the original
                            // layer survives a failed Project step.
                            result = await Geoprocessing.ExecuteToolAsync("Delete_management", pParameters, environments, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);

                        }
                        if (!result.IsFailed) {
                            pParameters = Geoprocessing.MakeValueArray(new object[] {
                            sLayerName + "_P"
                            , sLayerName
                        });
                            result = await Geoprocessing.ExecuteToolAsync("Rename_management", pParameters, environments, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                        }
                        // The same result object carries the last attempted step, so this check
                        // catches a failure in Project, Delete or Rename alike.
                        if (result.IsFailed) {
                            Geoprocessing.ShowMessageBox(result.Messages, "GP Messages", result.IsFailed ? GPMessageBoxStyle.Error : GPMessageBoxStyle.Default);
                            return false;
                        }
                    }
                    return true;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Copies the Junction feature class from Map.mdb under sLocation into Map.gdb under
        /// sOutputLoc with FeatureClassToGeodatabase. The workspace environment points at Map.mdb
        /// so the bare name Junction resolves there; the target Map.gdb is the one
        /// CreateGarsaLorFileDB makes in the same output folder.
        /// </summary>
        public static async Task<bool> ConvertFileGeoDB(string sLocation, string sOutputLoc) {
            return await QueuedTask.Run(async () => {
                try {
                    var envs = Geoprocessing.MakeEnvironmentArray(workspace: sLocation + "\\Map.mdb");
                    // The input names go in as an array, which MakeValueArray passes as the tool's
                    // multivalue input; only Junction is listed.
                    string[] sName = { "Junction" };
                    IReadOnlyList<string> pParameters = Geoprocessing.MakeValueArray(new object[]
                    {
                        sName
                        ,sOutputLoc + "\\Map.gdb"
                    });
                    // Failure of the tool and any exception both give false, with no message
                    // shown.
                    var result = await Geoprocessing.ExecuteToolAsync("conversion.FeatureClassToGeodatabase", pParameters, envs, null, null, GPExecuteToolFlags.RefreshProjectItems | GPExecuteToolFlags.GPThread);
                    if (result.IsFailed) {
                        return false;
                    }
                    return true;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Adds a field with management.AddField, sending type, precision, scale and length by
        /// position. sLength defaults to "10"; null or empty sends 0, "50" sends 50, and text
        /// int.Parse can't read throws and ends as false.
        /// </summary>
        public static async Task<bool> AddField(string sLayerName, string sFieldName, string sFieldType, string sPrecision = "", string sScale = "", string sLength = "10") {
            return await QueuedTask.Run(async () => {
                try {
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(
                        sLayerName
                        , sFieldName
                        , sFieldType
                        , sPrecision
                        , sScale
                        , string.IsNullOrEmpty(sLength) ? 0 : int.Parse(sLength));

                    var cancelTokenSource = new CancellationTokenSource();

                    var result = await Geoprocessing.ExecuteToolAsync("management.AddField", toolParams, null,
                        cancelTokenSource.Token,
                        (eventName, o) => {
                        }, GPExecuteToolFlags.None);

                    return !result.IsFailed;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Removes sFieldName from sLayerName with management.DeleteField, run inside
        /// QueuedTask.Run.
        /// </summary>
        public static async Task<bool> DeleteField(string sLayerName, string sFieldName) {
            return await QueuedTask.Run(async () => {
                try {
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sLayerName
                        , sFieldName);

                    var cancelTokenSource = new CancellationTokenSource();

                    // This returns false when DeleteField fails or an exception is raised.
                    IGPResult result = await Geoprocessing.ExecuteToolAsync("management.DeleteField", toolParams, null,
                        cancelTokenSource.Token,
                        (eventName, o) => { }, GPExecuteToolFlags.None);

                    return !result.IsFailed;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Adds an attribute index named IDX on sField, marked UNIQUE and NON_ASCENDING. This
        /// method isn't wrapped in QueuedTask.Run and uses AddOutputsToMap. Every call uses the
        /// same index name, which is the name RemoveAttributeIndex looks for.
        /// </summary>
        public static async Task<bool> AddAttributeIndex(string sTable, string sField) {
            try {
                string sIndexName = "IDX";
                string sUnique = "UNIQUE";
                string sAscending = "NON_ASCENDING";
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sTable
                    , sField
                    , sIndexName
                    , sUnique
                    , sAscending);

                var cancelTokenSource = new CancellationTokenSource();

                IGPResult result = await Geoprocessing.ExecuteToolAsync("management.AddIndex", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => {
                    }, GPExecuteToolFlags.AddOutputsToMap);

                // A failed tool and an exception both give false without any message to the user.
                return !result.IsFailed;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Removes the index from sTable by the fixed name IDX that AddAttributeIndex uses; the
        /// tool receives only the table and that name.
        /// </summary>
        public static async Task<bool> RemoveAttributeIndex(string sTable, string sField) {
            try {
                string sIndexName = "IDX";
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sTable
                    , sIndexName);

                var cancelTokenSource = new CancellationTokenSource();

                IGPResult result = await Geoprocessing.ExecuteToolAsync("management.RemoveIndex", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => {
                    }, GPExecuteToolFlags.AddOutputsToMap);

                return !result.IsFailed;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Makes a hard link beside sTable, named after it with _h.dbf, so the same file data is
        /// reachable under a second name: C:\data\pipe.dbf gives C:\data\pipe_h.dbf. A missing
        /// folder returns false with an empty sHardLinkPath; otherwise sHardLinkPath is set to the
        /// link path once the Win32 call returns, whether or not that call succeeded.
        /// </summary>
        public static bool CreateHardLink(string sTable, out string sHardLinkPath) {
            bool bReturn = false;
            var sPath = Path.GetDirectoryName(sTable);
            sHardLinkPath = string.Empty;
            if (!Directory.Exists(sPath)) {
                sHardLinkPath = string.Empty;
                return bReturn;
            }

            try {
                // The suffix replaces whatever extension sTable had, so pipe.shp would also give
                // pipe_h.dbf.
                var sName = Path.GetFileNameWithoutExtension(sTable) + "_h.dbf";
                var linkName = sPath + "\\" + sName;
                // CreateHardLink won't replace an existing name, so an earlier link is deleted
                // first; deleting a hard link removes only that name, not the data the other name
                // still points at.
                if (File.Exists(linkName)) {
                    File.Delete(linkName);
                }
                // The link is placed in the target's own folder, which keeps both names on one
                // volume as hard links require.
                bReturn = CreateHardLink(linkName, sTable, IntPtr.Zero);
                sHardLinkPath = linkName;
                return bReturn;
            }
            catch (Exception) {
                return bReturn;
            }
        }

        /// <summary>
        /// Adds a join from sLayerName on sInField to sJoinTable on sJoinField with AddJoin.
        /// bKeepAll sends KEEP_ALL, which keeps unmatched rows of the layer; otherwise KEEP_COMMON
        /// keeps only matches. A tool failure returns false quietly, while an exception also shows
        /// a message box with the exception text.
        /// </summary>
        public static async Task<bool> JoinTable(string sLayerName, string sInField, string sJoinTable, string sJoinField, bool bKeepAll) {
            try {
                var sKeepAll = "KEEP_COMMON";
                if (bKeepAll) {
                    sKeepAll = "KEEP_ALL";
                }
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sLayerName
                    , sInField
                    , sJoinTable
                    , sJoinField
                    , sKeepAll
                    );

                var cancelTokenSource = new CancellationTokenSource();

                // AddOutputsToMap is set, so the joined layer is handled as a map output by the
                // tool framework.
                IGPResult result = await Geoprocessing.ExecuteToolAsync("management.AddJoin", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => {
                    }, GPExecuteToolFlags.AddOutputsToMap);

                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg("Remove join error!\r\n" + exc.ToString(), CHaMsgInfo.MsgType.Notice, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                return false;
            }

        }

        /// <summary>
        /// Removes the join to sJoinTable from sLayerName; with the default empty join name the
        /// tool receives an empty second parameter. Runs without QueuedTask.Run, and exceptions
        /// show a message box before returning false.
        /// </summary>
        public static async Task<bool> RemoveJoin(string sLayerName, string sJoinTable = "") {
            try {
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sLayerName, sJoinTable);

                var cancelTokenSource = new CancellationTokenSource();

                IGPResult result = await Geoprocessing.ExecuteToolAsync("management.RemoveJoin", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => {
                    }, GPExecuteToolFlags.None);

                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg("Remove joins error!\r\n" + exc.ToString(), CHaMsgInfo.MsgType.Notice, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                return false;
            }
        }

        /// <summary>
        /// Sends only the layer to RemoveJoin, leaving out the join name, and runs inside
        /// QueuedTask.Run; exceptions give false without a message.
        /// </summary>
        public static async Task<bool> RemoveAllJoin(string sLayerName) {
            return await QueuedTask.Run(async () => {
                try {
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sLayerName);

                    var cancelTokenSource = new CancellationTokenSource();

                    IGPResult result = await Geoprocessing.ExecuteToolAsync("management.RemoveJoin", toolParams, null,
                        cancelTokenSource.Token,
                        (eventName, o) => {
                        }, GPExecuteToolFlags.None);

                    return !result.IsFailed;
                }
                catch (Exception) {
                    return false;
                }
            });
        }

        /// <summary>
        /// Copies features to sOutPath\sOutName with the conversion tool, filtered by sWhere and
        /// with fields mapped by sFieldMapping; the empty last value fills the config keyword slot.
        /// The first argument is a FeatureLayer object rather than a path. Exceptions show their
        /// message in a modal box and return false.
        /// </summary>
        public static async Task<bool> FeatureClassToFeatureClass(FeatureLayer sLayerName, string sOutPath, string sOutName, string sWhere, string sFieldMapping) {
            try {
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sLayerName
                    , sOutPath
                    , sOutName
                    , sWhere
                    , sFieldMapping
                    , ""
                );

                var cancelTokenSource = new CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("conversion.FeatureClassToFeatureClass", toolParams, null,
                    cancelTokenSource.Token,
                    (eventName, o) => {
                    }, GPExecuteToolFlags.None);

                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }

        }

        /// <summary>
        /// Copies originFullPath into outPath as outName. An exception shows its message in a modal
        /// box and returns false, while a plain tool failure returns false without a message.
        /// </summary>
        public static async Task<bool> TableToTable(string originFullPath, string outPath, string outName) {
            try {
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(originFullPath, outPath, outName);

                var cancelTokenSource = new System.Threading.CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("conversion.TableToTable", toolParams, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.None);

                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        /// <summary>
        /// Exports sInputTable to sOutputTable with an optional filter, field map and sort field,
        /// never using alias names. AddToHistory records the run in the project's geoprocessing
        /// history, and AddOutputsToMap lets the output be added to the map.
        /// </summary>
        public static async Task<bool> ExportTable(string sInputTable, string sOutputTable, string sExpression = "", string sFieldMap = "", string sSortField = "") {
            try {
                var sAlias = "NOT_USE_ALIAS";
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sInputTable, sOutputTable, sExpression, sAlias, sFieldMap, sSortField);

                var cancelTokenSource = new System.Threading.CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("conversion.ExportTable", toolParams, null, cancelTokenSource.Token,
                    (eventName, o) => {

                    }, GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.AddToHistory);

                // When ReturnValue is empty, the text is the first error message, which is blank
                // when the result carries no errors; the text is shown only on failure.
                var sReturn = string.IsNullOrEmpty(result.ReturnValue) ? $"Error in gp tool: {result.ErrorMessages.FirstOrDefault()?.Text}" : $"Ok: {result.ReturnValue}";

                if (result.IsFailed) {
                    CMsgSrv.SysMsg(sReturn, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                }
                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        /// <summary>
        /// Same pattern as ExportTable, for features through ExportFeatures, but without a try
        /// block: exceptions from building the parameters or running the tool reach the caller
        /// instead of becoming false.
        /// </summary>
        public static async Task<bool> ExportFeature(string sInputFeatureClass, string sOutputFeatureClass, string sExpression = "", string sFieldMap = "", string sSortField = "") {
            var sAlias = "NOT_USE_ALIAS";
            IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sInputFeatureClass, sOutputFeatureClass, sExpression, sAlias, sFieldMap, sSortField);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            var result = await Geoprocessing.ExecuteToolAsync("conversion.ExportFeatures", toolParams, null, cancelTokenSource.Token,
                (eventName, o) => { }, GPExecuteToolFlags.AddOutputsToMap);

            var sReturn = string.IsNullOrEmpty(result.ReturnValue) ? $"Error in gp tool: {result.ErrorMessages.FirstOrDefault()?.Text}" : $"Ok: {result.ReturnValue}";

            if (result.IsFailed) {
                CMsgSrv.SysMsg(sReturn, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
            }
            return !result.IsFailed;
        }

        /// <summary>
        /// Connects to the folder sShapeFilePath as a shapefile datastore on the MCT and opens
        /// sShapeFileName from it as a FeatureClass. Nothing is caught, so a failed open reaches
        /// the caller as an exception.
        /// </summary>
        public static async Task<ArcGIS.Core.Data.FeatureClass> OpenShapefile(string sShapeFilePath, string sShapeFileName) {
            return await QueuedTask.Run(() => {
                return new FileSystemDatastore(new FileSystemConnectionPath(new Uri(sShapeFilePath), FileSystemDatastoreType.Shapefile)).OpenDataset<ArcGIS.Core.Data.FeatureClass>(sShapeFileName);
            });
        }

        /// <summary>
        /// Splits a full geodatabase path into folder and name and passes them to the opener for
        /// gdbType; the memory type ignores the path. C:\data\Map.gdb as a file geodatabase gives
        /// C:\data and Map.gdb, while C:\data\Net as a mobile geodatabase opens or creates
        /// C:\data\Net.geodatabase. Callers here dispose the returned geodatabase with a using
        /// block.
        /// </summary>
        public static async Task<Geodatabase> GetGeodatabase(string sGeodatabaseFile, GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase) {
            ArcGIS.Core.Data.Geodatabase geodatabase = null;
            var sDirectory = Path.GetDirectoryName(sGeodatabaseFile);
            var sFileName = Path.GetFileName(sGeodatabaseFile);
            switch (gdbType) {
                case GeodatabaseType.MemoryGeodatabase:
                    geodatabase = await GetMemoryGeodatabase();
                    break;
                case GeodatabaseType.MobileGeodatabase:
                    geodatabase = await GetMobileGeodatabase(sDirectory, sFileName);
                    break;
                case GeodatabaseType.FileGeodatabase:
                    geodatabase = await GetFileGeodatabase(sDirectory, sFileName);
                    break;
                // Any other GeodatabaseType falls through and the method returns null.
                default:
                    break;
            }

            return geodatabase;
        }

        /// <summary>
        /// This function gets an instance of a MobileGeodatabase either by creating it or by connecting to it.
        /// </summary>
        /// <param name="sLocation"></param>
        /// <param name="sGeodatabaseName"></param>
        /// <returns></returns>
        public static async Task<ArcGIS.Core.Data.Geodatabase> GetMobileGeodatabase(string sLocation, string sGeodatabaseName) {
            ArcGIS.Core.Data.Geodatabase geodatabase = null;
            ArcGIS.Core.Data.MobileGeodatabaseConnectionPath mobileGeodbConnPath = null;

            //Get file path
            if (!Directory.Exists(sLocation)) {
                // The folder is created first so the geodatabase file can be made inside it;
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(sLocation);
            }
            try {
                //Attempt to create the file before connecting to it.
                mobileGeodbConnPath = new MobileGeodatabaseConnectionPath(new Uri(sLocation + "\\" + sGeodatabaseName + ".geodatabase"));
                // Creation is tried first. A GeodatabaseWorkspaceException from this call is taken
                // by the catch below to mean the file exists, and the file is opened instead.
                geodatabase = ArcGIS.Core.Data.DDL.SchemaBuilder.CreateGeodatabase(mobileGeodbConnPath);

                return geodatabase;
            }
            // Already exists, so just open the geodatabase.
            catch (ArcGIS.Core.Data.Exceptions.GeodatabaseWorkspaceException) {
                // The open runs on the MCT through QueuedTask.Run, while the create attempt above
                // runs on whatever thread called this method.
                return await QueuedTask.Run(() => {
                    geodatabase = new ArcGIS.Core.Data.Geodatabase(mobileGeodbConnPath);

                    return geodatabase;
                });
            }
            catch (Exception) {
                // Any other failure, such as a malformed path, returns null, which callers then
                // receive as the geodatabase.
                return null;
            }
        }

        /// <summary>
        /// This function gets an instance of a FileGeodatabase either by creating it or by connecting to it.
        /// </summary>
        /// <param name="sLocation"></param>
        /// <param name="sGeodatabaseName"></param>
        /// <returns></returns>
        public static async Task<ArcGIS.Core.Data.Geodatabase> GetFileGeodatabase(string sLocation, string sGeodatabaseName) {
            ArcGIS.Core.Data.Geodatabase geodatabase = null;
            ArcGIS.Core.Data.FileGeodatabaseConnectionPath fileGeodbConnPath = null;

            //Get file path
            if (!Directory.Exists(sLocation)) {
                // As in the mobile version, the parent folder is created when missing, even if the
                // open below then succeeds without it being needed.
                Directory.CreateDirectory(sLocation);
            }

            return await QueuedTask.Run(() => {
                try {
                    // .gdb is appended only when missing, compared case-insensitively: Map becomes
                    // Map.gdb, and MAP.GDB is kept as it is.
                    if (!sGeodatabaseName.ToLower().EndsWith(".gdb")) {
                        sGeodatabaseName = sGeodatabaseName + ".gdb";
                    }
                    //Attempt to connect to the existing geodatabase.
                    fileGeodbConnPath = new FileGeodatabaseConnectionPath(new Uri(sLocation + "\\" + sGeodatabaseName));
                    // Opening is tried before creating, the reverse of the mobile and memory
                    // versions.
                    geodatabase = new ArcGIS.Core.Data.Geodatabase(fileGeodbConnPath);

                    return geodatabase;
                }
                // Cannot be opened. An existing folder is left untouched and null is returned;
                // otherwise the geodatabase is created.
                catch (ArcGIS.Core.Data.Exceptions.GeodatabaseException) {
                    if (Directory.Exists(sLocation + "\\" + sGeodatabaseName)) {
                        return null;
                    }
                    // The create uses the same connection path the failed open used.
                    geodatabase = ArcGIS.Core.Data.DDL.SchemaBuilder.CreateGeodatabase(fileGeodbConnPath);
                    return geodatabase;
                }
                catch (Exception) {
                    // Any other exception returns null.
                    return null;
                }
            });
        }

        /// <summary>
        /// This function gets a memory geodatabase either by creating it or by connecting to it.
        /// </summary>
        /// <returns></returns>
        public static async Task<ArcGIS.Core.Data.Geodatabase> GetMemoryGeodatabase() {
            ArcGIS.Core.Data.Geodatabase geodatabase = null;
            // The connection names the memory workspace; as in the mobile version, creation is
            // tried first and an existing workspace is opened in the catch.
            ArcGIS.Core.Data.MemoryConnectionProperties memoryConnectionProperties = new ArcGIS.Core.Data.MemoryConnectionProperties("memory");

            try {
                geodatabase = ArcGIS.Core.Data.DDL.SchemaBuilder.CreateGeodatabase(memoryConnectionProperties);

                return geodatabase;
            } catch (ArcGIS.Core.Data.Exceptions.GeodatabaseWorkspaceException) {
                // The open is queued on the MCT, while the create attempt above ran on the calling
                // thread.
                return await QueuedTask.Run(delegate {
                    return geodatabase = new Geodatabase(memoryConnectionProperties); 
                });
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Appends sInputDataset into sTargetDataset with NO_TEST, so differing schemas are allowed
        /// and sFieldMap decides how fields line up, and with UPDATE_GEOMETRY. A tool failure shows
        /// the first error text in a modal box and returns false; an exception shows its message
        /// and returns false.
        /// </summary>
        public static async Task<bool> Append(string sInputDataset, string sTargetDataset, string sFieldMap, string sInputMatchField, string sTargetMatchField, string sExpression) {
            try {
                var sNoTest = "NO_TEST";
                var sSubType = "";
                var sMatchFields = string.Empty;
                // Match fields are sent only when both names are given, as the target field then
                // the input field separated by a space: target MOID and input ID give "MOID ID".
                // Otherwise the slot is an empty string.
                if (!string.IsNullOrEmpty(sInputMatchField) && !string.IsNullOrEmpty(sTargetMatchField)) {
                    sMatchFields = sTargetMatchField + " " + sInputMatchField;
                }

                var sUpdateGeometry = "UPDATE_GEOMETRY";

                // The empty subtype string keeps the later expression and match-field values in
                // their positional slots.
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sInputDataset, sTargetDataset, sNoTest, sFieldMap, sSubType, sExpression, sMatchFields, sUpdateGeometry);

                var cancelTokenSource = new System.Threading.CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("management.Append", toolParams, null, cancelTokenSource.Token,
                (eventName, o) => { }, GPExecuteToolFlags.AddOutputsToMap);

                // The message is built from the first error only; later errors in the result
                // aren't shown.
                var sReturn = result.IsFailed ? $"Error in gp tool: {result.ErrorMessages.FirstOrDefault()?.Text}" : $"Ok: {result.ReturnValue}";

                if (result.IsFailed) {
                    CMsgSrv.SysMsg(sReturn, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                }
                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        /// <summary>
        /// Deletes rows of sInputDataset that share values in all listed fields. The field names
        /// are joined with spaces, so ["ID","Status"] becomes "ID Status", and an empty list sends
        /// an empty string. Failures and exceptions show a modal message and return false.
        /// </summary>
        public static async Task<bool> DeleteIdentical(string sInputDataset, IList<string> fields) {
            try {
                var sField = string.Join(" ", fields);
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sInputDataset, sField);

                var cancelTokenSource = new System.Threading.CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("management.DeleteIdentical", toolParams, null, cancelTokenSource.Token,
                (eventName, o) => { }, GPExecuteToolFlags.None);

                var sReturn = result.IsFailed ? $"Error in gp tool: {result.ErrorMessages.FirstOrDefault()?.Text}" : $"Ok: {result.ReturnValue}";

                if (result.IsFailed) {
                    CMsgSrv.SysMsg(sReturn, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                }
                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        /// <summary>
        /// Calculates sFieldName from sExpression of type sExpressionType with an optional code
        /// block; sFieldType, TEXT by default, is the type used if the tool has to add the field,
        /// and domains aren't enforced. Failures and exceptions show a modal message and return
        /// false.
        /// </summary>
        public static async Task<bool> CalculateField(string sInputDataset, string sFieldName, string sExpression, string sExpressionType, string sCodeBlock = null, string sFieldType = "TEXT") {
            try {
                var sNoEnforceDomains = "NO_ENFORCE_DOMAINS";
                IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(sInputDataset, sFieldName, sExpression, sExpressionType, sCodeBlock, sFieldType, sNoEnforceDomains);

                var cancelTokenSource = new System.Threading.CancellationTokenSource();

                var result = await Geoprocessing.ExecuteToolAsync("management.CalculateField", toolParams, null, cancelTokenSource.Token,
                (eventName, o) => { }, GPExecuteToolFlags.AddOutputsToMap);

                var sReturn = result.IsFailed ? $"Error in gp tool: {result.ErrorMessages.FirstOrDefault()?.Text}" : $"Ok: {result.ReturnValue}";

                if (result.IsFailed) {
                    CMsgSrv.SysMsg(sReturn, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                }
                return !result.IsFailed;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        #region Modify field

        /// <summary>
        ///  Modifies a feature class field by replacing its description 
        /// with the given one. All other non-geometry fields keep 
        /// their current descriptions.
        /// </summary>
        public static bool ModifyField(Geodatabase geodatabase, FeatureClass featureClass, FieldDescription fieldDescription, string fieldName) {
            // Rebuilds the whole feature class description and applies it with Modify and Build.
            // Each non-geometry field is kept as it is, except the one whose name matches
            // fieldName case-insensitively, which is replaced by fieldDescription. Example: fields
            // OBJECTID, Shape and DIAM with fieldName diam give OBJECTID then fieldDescription,
            // and Shape is covered by the shape description. If no field matches, fieldDescription
            // isn't added and the description repeats the current fields.
            try {
                bool bReturn = false;
                var schemaBuilder = new SchemaBuilder(geodatabase);

                // The definition is read as a TableDefinition only to list the fields, and the
                // using block disposes it.
                using (var fcDef = geodatabase.GetDefinition<TableDefinition>(featureClass.GetName())) {
                    var pFields = fcDef.GetFields();

                    List<FieldDescription> fields = new List<FieldDescription>();

                    for (int i = 0; i < pFields.Count; i++) {
                        // Geometry fields are left out because the ShapeDescription built below
                        // supplies the shape.
                        if (pFields[i].FieldType == FieldType.Geometry) {
                            continue;
                        }
                        // Field order is kept, so the replacement sits where the old field was.
                        if (pFields[i].Name.ToUpper().Equals(fieldName.ToUpper())) {
                            fields.Add(fieldDescription);
                        }
                        else {
                            fields.Add(new FieldDescription(pFields[i]));
                        }
                    }
                    // The rebuilt description uses the name, the non-geometry fields and the
                    // current shape description, so it describes the class as a feature class.
                    var shapeDescription = new ShapeDescription(featureClass.GetDefinition());
                    var featureClassDescription = new FeatureClassDescription(featureClass.GetName(), fields, shapeDescription);

                    schemaBuilder.Modify(featureClassDescription);

                    // Build's result is the method's result; an exception thrown here goes to the
                    // catch, which shows the message and returns false.
                    bReturn = schemaBuilder.Build();
                }

                return bReturn;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
        }

        #endregion

        #region GetField
        /// <summary>
        ///  Gets a Field object for the Field specified
        /// </summary>
        ///<param name="gdbPath">the path to the file geodatabase</param>
        ///<param name="tableName">the name of the Table containing the 
        /// Field <see cref="Field"/></param>
        ///<param name="fieldName">The name of the Field to return the 
        /// Field object for.</param>
        public static Field GetField(string gdbPath, string tableName, string fieldName) {
            // Opens the file geodatabase directly from gdbPath, so nothing is created when it is
            // missing. Returns the first field whose name matches case-insensitively, or null when
            // none does. If any step throws, it shows a modal message and returns null.
            try {
                using (Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(gdbPath)))) {
                    var tableDefinition = geodatabase.GetDefinition<TableDefinition>(tableName);

                    var field = tableDefinition.GetFields().FirstOrDefault(f => f.Name.ToUpper().Equals(fieldName.ToUpper()));
                    return field;
                }
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return null;
            }
        }

        /// <summary>
        ///  Gets a Field object for the Field specified
        /// </summary>
        ///<param name="geodatabase">the geodatabase holding the feature class</param>
        ///<param name="featureClassName">the name of the feature class containing the 
        /// Field <see cref="Field"/></param>
        ///<param name="fieldName">The name of the Field to return the 
        /// Field object for.</param>
        public static Field GetField(Geodatabase geodatabase, string featureClassName, string fieldName) {
            // Same lookup on an already open geodatabase, with the definition read as a feature
            // class; if that read throws, a message is shown and null is returned.
            try {
                var tableDefinition = geodatabase.GetDefinition<FeatureClassDefinition>(featureClassName);

                var field = tableDefinition.GetFields().FirstOrDefault(f => f.Name.ToUpper().Equals(fieldName.ToUpper()));

                return field;
            }
            catch (Exception exc) {
                CMsgSrv.SysMsg(exc.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
                return null;
            }
        }

        #endregion
        /// <summary>
        /// Makes a file geodatabase sGDBName in sGDBPath with two point feature classes,
        /// CustomerPoint and SystemValve, each holding an ObjectID and four String fields, with no
        /// M or Z, in spatialReference. An existing geodatabase folder is deleted recursively first
        /// when bRemoveExistingGDB is set; otherwise the method returns without changing anything.
        /// </summary>
        public static async Task CreateReferenceGDB(string sGDBPath, string sGDBName, bool bRemoveExistingGDB, SpatialReference spatialReference) {
            //does gdb already exist?
            if (Directory.Exists(sGDBPath + "\\" + sGDBName)) {
                // Directory.Delete with true removes the folder and everything in it, so any data
                // in the old geodatabase is lost.
                if (bRemoveExistingGDB) {
                    //remove the old gdb
                    Directory.Delete(sGDBPath + "\\" + sGDBName, true);
                }
                else {
                    //database already exists and not supposed to remove it
                    return;
                }
            }

            //delegate creation of geodatabase and feature classes to MCT (background thread)
            await QueuedTask.Run(async () => {
                // The existence check above uses sGDBName as given, while GetFileGeodatabase
                // appends .gdb when missing: a name Ref is checked as Ref but opened or created as
                // Ref.gdb.
                using (Geodatabase geodatabase = await GetFileGeodatabase(sGDBPath, sGDBName)) {
                    //define fields for the customer point feature class
                    List<FieldDescription> fieldDescriptions = new List<FieldDescription> {
                        new FieldDescription("ObjectID", FieldType.OID),
                        new FieldDescription("ID", FieldType.String) {Length = 255, AliasName = "Customer ID"},
                        new FieldDescription("CustomerName", FieldType.String) {Length = 255, AliasName = "Customer Name"},
                        new FieldDescription("KeyCustomer", FieldType.String) {Length = 32, AliasName = "Is Key Customer"},            
                        new FieldDescription("PipeMOID", FieldType.String) {Length = 32, AliasName = "Pipe Model ID"}            
                    };

                    //define the geometry type and spatial reference
                    ShapeDescription shapeDescription = new ShapeDescription(GeometryType.Point, spatialReference) {
                        HasM = false,
                        HasZ = false
                    };

                    // One ShapeDescription serves both classes, so both are points in the same
                    // spatial reference.
                    FeatureClassDescription fcDescription = null;

                    //create the customer point feature class
                    fcDescription = new FeatureClassDescription("CustomerPoint", fieldDescriptions, shapeDescription);
                    // Each class gets its own builder and its own Build, so SystemValve is
                    // attempted after CustomerPoint however that first Build ends.
                    SchemaBuilder schemaBuilder = new SchemaBuilder(geodatabase);
                    schemaBuilder.Create(fcDescription);
                    schemaBuilder.Build();

                    //define fields for the system valve point feature class
                    fieldDescriptions = new List<FieldDescription> {
                        new FieldDescription("ObjectID", FieldType.OID),
                        new FieldDescription("ID", FieldType.String) {Length = 255, AliasName = "Valve ID"},
                        new FieldDescription("LifeCycleStatus", FieldType.String) {Length = 32, AliasName = "Lifecycle Status"},
                        new FieldDescription("Status", FieldType.String) {Length = 32, AliasName = "Status"},            
                        new FieldDescription("PipeMOID", FieldType.String) {Length = 32, AliasName = "Pipe Model ID"}            
                    };

                    fcDescription = new FeatureClassDescription("SystemValve", fieldDescriptions, shapeDescription);
                    SchemaBuilder schemaBuilder1 = new SchemaBuilder(geodatabase);
                    schemaBuilder1.Create(fcDescription);
                    schemaBuilder1.Build();
                }
            });

        }

        /// <summary>
        /// Opens the file geodatabase at geodatabasePath on the MCT and returns the named feature
        /// class's spatial reference, or null when the open returns no feature class. Exceptions
        /// from the opens reach the caller. The value is stored in the outer variable because this
        /// QueuedTask.Run call returns nothing.
        /// </summary>
        public static async Task<SpatialReference> GetFeatureClassSpatialReference(string geodatabasePath, string featureClassName) {
            SpatialReference spatialReference = null;


            await QueuedTask.Run(() => {
                using (Geodatabase geodatabase =
                    new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(geodatabasePath)))) {
                    using (FeatureClass featureClass = geodatabase.OpenDataset<FeatureClass>(featureClassName)) {
                        if (null != featureClass) {
                            // Use the FeatureClassDefinition to get the spatial reference of the 
                            // FeatureClass.
                            spatialReference = featureClass.GetDefinition().GetSpatialReference();
                        }
                    }
                }
            });
            return spatialReference;
        }
        #region GP tools for Model Export
        /// <summary>
        /// GP tool WrapperGenerated GP tool for: management.FindIdentical
        /// Finds and determines whether there are identical values in a specific attribute field or fields 
        /// by identifying and grouping the features according to their duplicate values. 
        /// Determines if there are duplicate features by comparing their shapes.
        /// </summary>
        /// <param name="sInputDataset">Input Features</param>
        /// <param name="sOutputDataset">Output Feature Class</param>
        /// <param name="sFields">Fields (Require "Length" field)</param>
        /// <param name="sXYTolerance">XY Tolerance (Require ".Text" field)</param>
        public static async Task HnFindIdentical(string sInputDataset, string sOutputDataset, string sFields, string sXYTolerance) {
            // Fixed values: 0 Feet in the Z tolerance slot and ONLY_DUPLICATES, so the output
            // lists only records that have a duplicate. Like the other Hn wrappers, this returns
            // nothing: a failure is reported only through CheckGPResult's message box, and
            // exceptions reach the caller.
            string sOutputRecord = "0 Feet";
            string sDuplCalc = "ONLY_DUPLICATES";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Features
            sInputDataset,
            // Output Feature Class
            sOutputDataset,
            // Fields (Require "Length" field)
            sFields,
            // XY Tolerance (Require ".Text" field)
            sXYTolerance,
            // Z Tolerance
            sOutputRecord,
            // Output Only Duplicated Records
            sDuplCalc
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.FindIdentical",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("FindIdentical", result);
        }

        /// <summary>
        /// Computes the geometry properties named in sGeometryProperty with no length or area unit,
        /// coordinate system None and coordinates in the input's format, reporting failure through
        /// CheckGPResult.
        /// </summary>
        public static async Task HnCalculateGeometryAttributes(string sInputDataset, string sGeometryProperty) {
            string sLengthUnit = "";
            string sAreaUnit = "";
            string sCoordinateSystem = "None";
            string sCoordinateFormat = "SAME_AS_INPUT";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Features
            sInputDataset,
            // Geometry Property
            sGeometryProperty,
            // Length Unit
            sLengthUnit,
            // Area Unit
            sAreaUnit,
            // Coordinate System
            sCoordinateSystem,
            // Coordinate Format
            sCoordinateFormat
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.CalculateGeometryAttributes",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("CalculateGeometryAttributes", result);
        }

        /// <summary>
        /// Writes the input lines split at their vertices to sOutputDataset; failures are reported
        /// through CheckGPResult.
        /// </summary>
        public static async Task HnSplitLine(string sInputDataset, string sOutputDataset) {
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Features
            sInputDataset,
            // Output Feature Class
            sOutputDataset
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.SplitLine",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("SplitLine", result);
        }

        /// <summary>
        /// Deletes the rows of sInputDataset; a failure shows a message through CheckGPResult and
        /// nothing is returned to the caller.
        /// </summary>
        public static async Task HnDeleteRows(string sInputDataset) {
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Rows
            sInputDataset
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.DeleteRows",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("DeleteRows", result);
        }
        /// <summary>
        /// Like Append above, but the caller passes match fields and the update-geometry keyword as
        /// ready strings, domains aren't enforced, and nothing is caught: a failure shows a message
        /// through CheckGPResult and exceptions reach the caller.
        /// </summary>
        public static async Task HnAppend(string sInputDataset, string sTargetDataset, string sFieldMapping, string sExpression, string sMatchFields, string sUpdateGeometry) {
            string sSchemaType = "NO_TEST";
            string sSubtype = "";
            string sEnforceDomains = "NO_ENFORCE_DOMAINS";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Datasets
            sInputDataset,
            // Target Dataset
            sTargetDataset,
            // Schema Type
            sSchemaType,
            // Field Mapping (optional)
            sFieldMapping,
            // Subtype (optional)
            sSubtype,
            // Expression (optional)
            sExpression,
            // Match Fields (optional)
            sMatchFields,
            // Update Geometry
            sUpdateGeometry,
            // Enforce Domains
            sEnforceDomains
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.Append",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Append", result);
        }

        /// <summary>
        /// sInputDatasets carries all inputs in one string. ADD_SOURCE_INFO adds a field recording
        /// which input each output row came from, and sFieldMatchMode is passed as given.
        /// </summary>
        public static async Task HnMerge(string sInputDatasets, string sOutputDataset, string sFieldMapping, string sFieldMatchMode) {
            string sAddSource = "ADD_SOURCE_INFO";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Datasets
            sInputDatasets,
            // Output Dataset
            sOutputDataset,
            // Field Mapping (optional)
            sFieldMapping,
            // Add Source Information? (optional)
            sAddSource,
            // Field Match Mode (optional)
            sFieldMatchMode
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.Merge",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Merge", result);
        }

        /// <summary>
        /// ALL carries every attribute of the inputs into the output, the empty cluster tolerance
        /// leaves that slot unset, and INPUT is sent as the output type.
        /// </summary>
        public static async Task HnIntersect(string sInputDatasets, string sOutputDataset) {
            string sJoinAttributes = "ALL";
            string sClusterTolerance = "";
            string sOutputType = "INPUT";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Features
            sInputDatasets,
            // Output Feature Class
            sOutputDataset,
            // Join Attributes (optional)
            sJoinAttributes,
            // Cluster Tolerance (optional)
            sClusterTolerance,
            // Output Type (optional)
            sOutputType
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("analysis.Intersect",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Intersect", result);
        }

        /// <summary>
        /// Lines are dissolved with DISSOLVE_LINES and statistics use a comma as delimiter; the
        /// caller supplies the dissolve and statistics fields and the multipart keyword.
        /// </summary>
        public static async Task HnDissolve(string sInputDataset, string sOutputDataset, string sDissolveField, string sStatisticsFields, string sMultiPart) {
            string sLines = "DISSOLVE_LINES";
            string sDelimiter = ",";

            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Features
                sInputDataset,
                // Output Feature Class
                sOutputDataset,
                // Dissolve Field(s)
                sDissolveField,
                // Statistics Field(s) (optional)
                sStatisticsFields,
                // Create multipart feature (optional)
                sMultiPart,
                // Dissolve Lines (optional)
                sLines,
                // Statistics Delimiter (optional)
                sDelimiter);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.Dissolve",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Dissolve", result);
        }

        /// <summary>
        /// Runs FeatureVerticesToPoints, with sLocation choosing which vertices become points; on
        /// failure the message label is GetVertexFromLine rather than the tool's name.
        /// </summary>
        public static async Task HnGetVertexFromLine(string sInputDataset, string sOutputDataset, string sLocation) {
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Features
                sInputDataset,
                // Output Feature Class
                sOutputDataset,
                // Point Location
                sLocation);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.FeatureVerticesToPoints",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("GetVertexFromLine", result);

        }

        /// <summary>
        /// Same as HnCalculateField but with the caller's code block; the field type is fixed at
        /// TEXT and domains aren't enforced.
        /// </summary>
        public static async Task HnCalculateField2(string sInputTable, string sField, string sExpression, string sExpressionType, string sCodeBlock) {
            string sFieldType = "TEXT";
            string sEnforceDomains = "NO_ENFORCE_DOMAINS";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputTable,
                // Field
                sField,
                // Expression
                sExpression,
                // Expression Type
                sExpressionType,
                // Code Block (optional)
                sCodeBlock,
                // Field Type (optional)
                sFieldType,
                // Enforce Domains (optional)
                sEnforceDomains
                );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.CalculateField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("CalculateField2", result);

        }
        /// <summary>
        /// For each input feature, finds the nearest near feature within sRadius, using planar
        /// distance with feet as the distance unit and recording location but not angle;
        /// sFieldNames sets the names of the output fields.
        /// </summary>
        public static async Task HnNear(string sInputDataset, string sNearDataset, string sRadius, string sFieldNames) {
            string sLocation = "LOCATION";
            string sAngle = "NO_ANGLE";
            string sMethod = "PLANAR";
            string sRadiusUnit = "Feet";

            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Features
                sInputDataset,
                // Near Features
                sNearDataset,
                // Search Radius (optional)
                sRadius,
                // Location (optional)
                sLocation,
                // Angle (optional)
                sAngle,
                // Method (optional)
                sMethod,
                // Field Names
                sFieldNames,
                // Distance Unit (optional)
                sRadiusUnit);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("analysis.Near",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Near", result);
        }

        /// <summary>
        /// Builds points from sXField and sYField, with no Z field, reading the coordinates in
        /// spatialReference.
        /// </summary>
        public static async Task HnXYTableToPoint(string sInputTable, string sOutputFeatureClass, string sXField, string sYField, SpatialReference spatialReference) {
            string sZField = "";

            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputTable,
                // Output Feature Class
                sOutputFeatureClass,
                // X Field
                sXField,
                // Y Field
                sYField,
                // Z Field (optional)
                sZField,
                // Coordinate System (optional)
                spatialReference);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.XYTableToPoint",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("XYTableToPoint", result);
        }
        /// <summary>
        /// Splits the lines of sInputLineDataset at the points of sInputPointDataset found within
        /// sSearchRadius, writing the result to sOutputLineDataset.
        /// </summary>
        public static async Task HnSplitLineAtPoint(string sInputLineDataset, string sInputPointDataset, string sOutputLineDataset, string sSearchRadius) {
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Features
                sInputLineDataset,
                // Point Features
                sInputPointDataset,
                // Output Features
                sOutputLineDataset,
                // Search Radius
                sSearchRadius);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.SplitLineAtPoint",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("SplitLineAtPoint", result);
        }

        /// <summary>
        /// Alias names are off and the sort field slot gets an empty string; the filter and field
        /// mapping come from the caller.
        /// </summary>
        public static async Task HnExportTable(string sInputDataset, string sOutputDataset, string sWhereClause, string sFieldMapping) {
            string sNotUseAlias = "NOT_USE_ALIAS";
            string sAddSource = "";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Table
            sInputDataset,
            // Output Table
            sOutputDataset,
            // Filter (optional)
            sWhereClause,
            // Use alias names
            sNotUseAlias,
            // Field Mapping (optional)
            sFieldMapping,
            // Sort Field (optional)
            sAddSource
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("conversion.ExportTable",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("ExportTable", result);
        }

        /// <summary>
        /// Precision and scale are sent as the text None and the length as the given number. The
        /// alias and domain slots get empty strings, and the field is NULLABLE and NON_REQUIRED.
        /// </summary>
        public static async Task HnAddField(string sInputTable, string sFieldName, string sFieldType, long nFieldLenth) {
            string sFieldPrecision = "None";
            string sFieldScale = "None";
            string sFiledDomain = "";
            string sNullable = "NULLABLE";
            string sRequired = "NON_REQUIRED";
            string sExpression = "";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputTable,
                // Field Name
                sFieldName,
                // Field Type
                sFieldType,
                // Field Precision (optional)
                sFieldPrecision,
                // Field Scale (optional)
                sFieldScale,
                // Field Length (optional)
                nFieldLenth,
                // Field Alias (optional)
                sFiledDomain,
                // Field Is Nullable (optional)
                sNullable,
                // Field Is Required (optional)
                sRequired,
                // Field Domain (optional)
                sExpression);


            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.AddField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("AddField", result);

        }

        /// <summary>
        /// Code block empty, field type TEXT and domains not enforced; the caller supplies field,
        /// expression and expression type.
        /// </summary>
        public static async Task HnCalculateField(string sInputTable, string sField, string sExpression, string sExpressionType) {
            string sCodeBlock = "";
            string sFieldType = "TEXT";
            string sEnforceDomains = "NO_ENFORCE_DOMAINS";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Table
            sInputTable,
            // Field
            sField,
            // Expression
            sExpression,
            // Expression Type
            sExpressionType,
            // Code Block (optional)
            sCodeBlock,
            // Field Type (optional)
            sFieldType,
            // Enforce Domains (optional)
            sEnforceDomains
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.CalculateField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("CalculateField", result);
        }

        /// <summary>
        /// Same as HnExportTable for feature classes through ExportFeatures, with alias names off
        /// and an empty sort field.
        /// </summary>
        public static async Task HnExportFeatures(string sInputDataset, string sOutputDataset, string sWhereClause, string sFieldMapping) {
            string sNotUseAlias = "NOT_USE_ALIAS";
            string sAddSource = "";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
            // Input Features
            sInputDataset,
            // Output Features
            sOutputDataset,
            // Filter (optional)
            sWhereClause,
            // Use alias names
            sNotUseAlias,
            // Field Mapping (optional)
            sFieldMapping,
            // Sort Field (optional)
            sAddSource
            );

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("conversion.ExportFeatures",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("ExportFeatures", result);
        }

        /// <summary>
        /// The empty dataset type leaves that slot unset, so only the path identifies what gets
        /// deleted.
        /// </summary>
        public static async Task HnDeleteDataset(string sInputDataset) {
            string sDataSetType = "";

            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Data
                sInputDataset,
                // Dataset Type (optional)
                sDataSetType);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.Delete",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("Delete", result);
        }

        /// <summary>
        /// sMethod takes one of the three keywords listed below; the default DELETE_FIELDS removes
        /// the fields named in sDropFields.
        /// </summary>
        public static async Task HnDropField(string sInputDataset, string sDropFields, string sMethod = "DELETE_FIELDS") {
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputDataset,
                // Drop Fields
                sDropFields,
                // DELETE_FIELDS,DELETE_KEEP_FIELDS,DELETE_ADVANCED_FIELDS
                sMethod);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.DeleteField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("DeleteField", result);
        }

        /// <summary>
        /// Joins fields from sJoinTable into sInputDataset on sInField and sJoinField. The fields
        /// slot is empty and USE_FM is sent, so the transferred fields come from sFieldMapping;
        /// NO_INDEXES follows.
        /// </summary>
        public static async Task HnJoinField(string sInputDataset, string sInField, string sJoinTable, string sJoinField, string sFieldMapping) {
            string sFMOption = "";
            string sIndexesOption = "USE_FM";
            string sNoIndexes = "NO_INDEXES";
            IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputDataset,
                // Input Join Field
                sInField,
                // Join Table
                sJoinTable,
                // Join Field (optional)
                sJoinField,
                // Fields (optional)
                sFMOption, sIndexesOption, sFieldMapping, sNoIndexes);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.JoinField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("JoinField", result);
        }

        /// <summary>
        /// Here the caller chooses the field list and the transfer option, so the same tool can
        /// copy a list of fields or follow a field mapping.
        /// </summary>
        public static async Task HnJoinField2(string sInputDataset, string sInField, string sJoinTable, string sJoinField, string sFields, string sFMOption, string sFieldMapping) {
            string sNoIndexes = "NO_INDEXES";
            IReadOnlyList<string> parameters;

            parameters = Geoprocessing.MakeValueArray(
                // Input Table
                sInputDataset,
                // Input Join Field
                sInField,
                // Join Table
                sJoinTable,
                // Join Field (optional)
                sJoinField,
                // Fields (optional)
                sFields,
                // FIELDS,ALL,ADD_FIELDS,SHAPECODE,USE_FM,USE_INPUT_INDEX,USE_JOIN_INDEX,USE_ALL_INDEXES
                sFMOption, sFieldMapping, sNoIndexes);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("management.JoinField",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);

            CheckGPResult("JoinField2", result);
        }

        /// <summary>
        /// JOIN_ONE_TO_ONE gives one output row per target feature, and KEEP_ALL keeps targets that
        /// have no match; the match option, radius and distance field come from the caller.
        /// </summary>
        public static async Task HnSpatialJoin(string sInputDataset, string sJoinDataset, string sOutputDataset, string sFieldMapping, string sMatchOption, string sRadius, string sDistanceField) {
            string sOptionJointOneToOne = "JOIN_ONE_TO_ONE";
            string sKeepAll = "KEEP_ALL";
            IReadOnlyList<string> parameters;

            parameters = Geoprocessing.MakeValueArray(
                // Target Features
                sInputDataset,
                // Join Features
                sJoinDataset,
                // Output Feature Class
                sOutputDataset,
                // Output JoinType JOIN_ONE_TO_ONE, JOIN_ONE_TO_MANY
                sOptionJointOneToOne,
                // KEEP_ALL,KEEP_COMMON
                sKeepAll,
                // Field Map (optional) 
                sFieldMapping,
                // MatchOption (optional) WITHIN, CONTAINS, INTERSECT, COMPLETE_WITHIN, BOUNDARY_TOUCHES, WITHIN_A_DISTANCE,WITHIN_A_DISTANCE_GEODESIC, CLOSEST,CLOSEST_GEODESIC,HAVE_THEIR_CENTER_IN
                sMatchOption,
                // Radius (optional)
                sRadius,
                // Distance Field Name (optional) 
                sDistanceField);

            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            IGPResult result = await Geoprocessing.ExecuteToolAsync("analysis.SpatialJoin",
            parameters, null, cancelTokenSource.Token,
                (eventName, o) => {
                }, GPExecuteToolFlags.AddOutputsToMap);


            CheckGPResult("SpatialJoin", result);
        }



        #endregion
        /// <summary>
        /// Shared failure reporter for the Hn wrappers. A null result is ignored, and success shows
        /// nothing. A failed result shows GP, the tool label and the first error text in a modal
        /// box. It never throws, so callers get no sign of failure beyond the box.
        /// </summary>
        public static void CheckGPResult(string sGPTool, IGPResult gpResult) {
            if (null == gpResult) {
                return;
            }
            if (gpResult.IsFailed) {
                CMsgSrv.SysMsg($"GP {sGPTool} Error: {gpResult.ErrorMessages.FirstOrDefault()?.Text}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "");
            }
        }
    }
}
