/*
 * Runs a criticality analysis of a water network model in ArcGIS Pro through one shared instance.
 * Setup methods write JSON schemas to the project's criticality folder, create the Reference
 * classes from them and fill static field lists by category. InitializeGeospatialAnalysis must run
 * before the geoprocessing chain, which reads the radii and paths it sets. The chain builds Node
 * and Link, reviews system valves and splits pipes at them, associates customers, extends the
 * network, traces isolation areas and writes them to Reference. EvaluateTaskCondition gates later
 * steps on the Work.gdb classes earlier steps leave behind. Results leave as a JSON request file
 * and return from an NDJSON file.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using DuckDB.NET.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Utils;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Models;
using ZentaRio.HaMapSrv.Data;
using Microsoft.VisualBasic;
using CHaSysMsg = Microsoft.VisualBasic.MsgBoxResult;

namespace ZentaRio.HaMapSrv.Services
{
    public class CHaSrvCriticalityAnalysis
    {
        /// <summary>
        /// Created by the first read of Instance and reused after that, so the radii and paths set
        /// on it carry over from one caller to the next.
        /// </summary>
        private static CHaSrvCriticalityAnalysis _singleton;

        /// <summary>
        /// The project, model map and Reference paths stay null until InitializeGeospatialAnalysis
        /// sets them. Every chain step builds its dataset paths from these fields, so the steps
        /// depend on that call having run first.
        /// </summary>
        private string sProjectPath;
        private string sProjMapPath;
        private string sReferenceGDBPath;
        private string sWorkGDBPath;

        /// <summary>
        /// Search radii in feet, since the geoprocessing strings append ' Feet'. The valve-to-pipe
        /// radius serves the valve joins and the split, the valve-to-node radius serves end-to-node
        /// matching and the node proximity rules, and the customer-to-pipe radius serves customer
        /// association. These are only starting values; InitializeGeospatialAnalysis overwrites
        /// each one that the saved configuration sets.
        /// </summary>
        protected double radiusSystemValveToPipe = 5.0;
        protected double radiusSystemValveToNode = 1.0;
        protected double radiusCustomerPointToPipe = 500.0;

        /// <summary>
        /// Tolerance in feet for matching links to the snapped valve points and for splitting at
        /// them. Formatted with three decimals it becomes '0.001 Feet'.
        /// </summary>
        protected double distanceTolerance = 0.001;

        protected IDictionary<string, object> dictTaskCondition = new Dictionary<string, object>();

        /// <summary>
        /// Filled by PopulateReferenceLayerFields from the constant schemas. The input maps link a
        /// field name to its position in the schema's Fields list, the spatial lists name the
        /// fields ResetGeospatialResults clears, and the simulation list names the isolation-area
        /// fields LoadSimulationResultsNDJSON copies. Being static, they are shared by every
        /// instance and stay empty until that call.
        /// </summary>
        public static Dictionary<string, int> dictInputFieldsCP = new Dictionary<string, int>();
        public static Dictionary<string, int> dictInputFieldsSV = new Dictionary<string, int>();
        public static List<string> lstSpatialFieldsCP = new List<string>();
        public static List<string> lstSpatialFieldsSV = new List<string>();
        public static List<string> lstSimulationFieldsIA = new List<string>();

        /// <summary>
        /// Returns the shared instance, creating it on first use. The public constructor can still
        /// make separate instances, which would not share the radii or paths held on this one.
        /// </summary>
        public static CHaSrvCriticalityAnalysis Instance
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new CHaSrvCriticalityAnalysis();
                }
                return _singleton;
            }
        }

        public CHaSrvCriticalityAnalysis()
        {

        }

        /// <summary>
        /// Writes default schema files when missing and creates the four reference classes from
        /// them, stopping at the first failure; returns true once all four are created.
        /// </summary>
        public async Task<bool> InitializeReferenceGDB(string gdbPath, string gdbName, bool isOverWritten, SpatialReference spatialRef)
        {
            // An empty path or name falls back to Reference.gdb under the project's Map folder.
            // Otherwise gdbName is appended to gdbPath with a backslash.
            string sPath = string.Empty;
            if (string.IsNullOrEmpty(gdbPath) || string.IsNullOrEmpty(gdbName))
            {
                sPath = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Reference.gdb";
            }
            else
            {
                sPath = gdbPath + "\\" + gdbName;
            }
            // Without a given spatial reference, the active map's is used, or WGS84 when the map
            // has none. This runs before the try, so it needs an active map view.
            if (spatialRef == null)
            {
                spatialRef = MapView.Active.Map.SpatialReference ?? SpatialReferences.WGS84;
            }
            try
            {
                // The four blocks below follow one pattern. The schema constant is written to its
                // settings file only when the file is absent, so an edited file is kept. The class
                // name is then read from the file's 'name' key and the class is created. An empty
                // name or any failure returns false at once, so the classes after the failing one
                // are never attempted.
                string isolationAreaSettingsFile = Path.Combine(GetCriticalityFolder(), "isolationarea_settings.json");
                if (!File.Exists(isolationAreaSettingsFile))
                {
                    JsonSerializerSettings caSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        Formatting = Formatting.Indented
                    };
                    // Written with camel-case names, the schema's Fields property appears as the
                    // 'fields' key that InitializeFeatureClass reads back.
                    string caJson = JsonConvert.SerializeObject(CriticalityAnalysisConsts.IsolationAreaSchema, caSettings);
                    File.WriteAllText(isolationAreaSettingsFile, caJson);
                }
                IDictionary<string, IDictionary<string, string>> fieldList;
                fieldList = new Dictionary<string, IDictionary<string, string>>();
                string sIsolationAreaName = "";
                try
                {
                    JObject jo = JsonConvert.DeserializeObject(File.ReadAllText(isolationAreaSettingsFile)) as JObject;
                    sIsolationAreaName = jo?["name"]?.ToString();
                    if (string.IsNullOrEmpty(sIsolationAreaName))
                        return false;
                    // Isolation areas are created as polygons, customer points and system valves
                    // as points, and pipe segments as polylines, as passed in the four calls.
                    if (!await InitializeFeatureClass(isolationAreaSettingsFile, sPath, sIsolationAreaName, GeometryType.Polygon, spatialRef, isOverWritten))
                        return false;
                }
                catch
                {
                    return false;
                }
                string customerPointSettingsFile = Path.Combine(GetCriticalityFolder(), "customerpoint_settings.json");
                if (!File.Exists(customerPointSettingsFile))
                {
                    JsonSerializerSettings caSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        Formatting = Formatting.Indented
                    };
                    string caJson = JsonConvert.SerializeObject(CriticalityAnalysisConsts.CustomerPointSchema, caSettings);
                    File.WriteAllText(customerPointSettingsFile, caJson);
                }
                fieldList = new Dictionary<string, IDictionary<string, string>>();
                string sCustomerPointName = "";
                try
                {
                    JObject jo = JsonConvert.DeserializeObject(File.ReadAllText(customerPointSettingsFile)) as JObject;
                    sCustomerPointName = jo?["name"]?.ToString();
                    if (string.IsNullOrEmpty(sCustomerPointName))
                        return false;
                    if (!await InitializeFeatureClass(customerPointSettingsFile, sPath, sCustomerPointName, GeometryType.Point, spatialRef, isOverWritten))
                        return false;
                }
                catch
                {
                    return false;
                }
                string pipeSegmentSettingsFile = Path.Combine(GetCriticalityFolder(), "pipesegment_settings.json");
                if (!File.Exists(pipeSegmentSettingsFile))
                {
                    JsonSerializerSettings caSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        Formatting = Formatting.Indented
                    };
                    string caJson = JsonConvert.SerializeObject(CriticalityAnalysisConsts.PipeSegmentSchema, caSettings);
                    File.WriteAllText(pipeSegmentSettingsFile, caJson);
                }
                fieldList = new Dictionary<string, IDictionary<string, string>>();
                string sPipeSegmentName = "";
                try
                {
                    JObject jo = JsonConvert.DeserializeObject(File.ReadAllText(pipeSegmentSettingsFile)) as JObject;
                    sPipeSegmentName = jo?["name"]?.ToString();
                    if (string.IsNullOrEmpty(sPipeSegmentName))
                        return false;
                    if (!await InitializeFeatureClass(pipeSegmentSettingsFile, sPath, sPipeSegmentName, GeometryType.Polyline, spatialRef, isOverWritten))
                        return false;
                }
                catch
                {
                    return false;
                }
                string systemValveSettingsFile = Path.Combine(GetCriticalityFolder(), "systemvalve_settings.json");
                if (!File.Exists(systemValveSettingsFile))
                {
                    JsonSerializerSettings caSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        Formatting = Formatting.Indented
                    };
                    string caJson = JsonConvert.SerializeObject(CriticalityAnalysisConsts.SystemValveSchema, caSettings);
                    File.WriteAllText(systemValveSettingsFile, caJson);
                }
                fieldList = new Dictionary<string, IDictionary<string, string>>();
                string sSystemValveName = "";
                try
                {
                    JObject jo = JsonConvert.DeserializeObject(File.ReadAllText(systemValveSettingsFile)) as JObject;
                    sSystemValveName = jo?["name"]?.ToString();
                    if (string.IsNullOrEmpty(sSystemValveName))
                        return false;
                    if (!await InitializeFeatureClass(systemValveSettingsFile, sPath, sSystemValveName, GeometryType.Point, spatialRef, isOverWritten))
                        return false;
                }
                catch
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a name-to-schema map from the 'fields' array of a settings file and creates the
        /// class through CHaProGeoDBSrv. It creates a table when geomType is Unknown and a feature
        /// class otherwise. Returns false for a missing file or any exception, otherwise the
        /// creator's own result.
        /// </summary>
        private async Task<bool> InitializeFeatureClass(string jsonFile, string gdbPath, string featClsName, GeometryType geomType, SpatialReference spatialRef, bool isOverwritten = false)
        {
            if (!File.Exists(jsonFile))
                return false;
            // Defaults to WGS84 here as well, so a null from the caller never reaches the feature
            // class creator.
            if (spatialRef == null)
            {
                spatialRef = SpatialReferences.WGS84;
            }
            IDictionary<string, IDictionary<string, string>> fieldList = new Dictionary<string, IDictionary<string, string>>();
            try
            {
                JArray fieldContainerList = (JsonConvert.DeserializeObject(File.ReadAllText(jsonFile)) as JObject)?["fields"] as JArray;

                // The null-conditional Count makes the comparison false when 'fields' is absent or
                // is not an array. The loop then never runs, and a class with no declared fields
                // is requested.
                for (int i = 0; i < fieldContainerList?.Count; i++)
                {
                    JObject field = fieldContainerList[i] as JObject;
                    if (field?["name"] != null)
                    {
                        if (!string.IsNullOrEmpty(field?["name"]?.ToString()))
                        {
                            // Fields whose category is 'external', in any letter case, are left
                            // out of the created class.
                            if (field?["category"] != null && field?["category"]?.ToString()?.ToLower() == "external")
                            {
                                continue;
                            }
                            // Each entry keeps the name, the lower-cased type, the alias (empty
                            // when absent) and the size. A field with name "ID", type "String" and
                            // size 32 becomes name ID, type string, alias empty and size 32.
                            IDictionary<string, string> fieldSchema = new Dictionary<string, string>
                            {
                                ["name"] = field?["name"]?.ToString(),
                                ["type"] = field?["type"]?.ToString()?.ToLower(),
                                ["alias"] = field?["alias"]?.ToString() ?? ""
                            };
                            try
                            {
                                // The size defaults to 255 when the key is absent. A value
                                // Convert.ToInt32 rejects is swallowed by the empty catch, and the
                                // entry is then left without a size key.
                                int size = field.ContainsKey("size") ? Convert.ToInt32(field["size"]) : 255;
                                fieldSchema["size"] = size.ToString();
                            }
                            catch { }
                            // Entries are keyed by field name, so a later field with the same name
                            // replaces the earlier one.
                            fieldList[field?["name"]?.ToString()] = fieldSchema;
                        }
                    }
                }

                bool res = false;
                if (geomType == GeometryType.Unknown)
                {
                    res = await CHaProGeoDBSrv.CreateTable(gdbPath, featClsName, fieldList, isOverwritten);
                }
                else
                {
                    res = await CHaProGeoDBSrv.CreateFeatureClass2(gdbPath, featClsName, fieldList, spatialRef, geomType, isOverwritten);
                }
                return res;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the static field lists from the constant schemas, sorting fields by their
        /// category compared case-insensitively. Input fields are stored with their position in the
        /// schema's Fields list, so FormulateFieldMapping can read alias, type and size back. A
        /// repeated input name within one schema makes Dictionary.Add throw.
        /// </summary>
        public static void PopulateReferenceLayerFields()
        {
            // Clearing first lets the method run again without Add failing on names that are
            // already present.
            dictInputFieldsCP.Clear();
            lstSpatialFieldsCP.Clear();
            for (int i = 0; i < CriticalityAnalysisConsts.CustomerPointSchema.Fields.Count; i++)
            {
                if (CriticalityAnalysisConsts.CustomerPointSchema.Fields[i]["category"].ToString().ToLower() == "input")
                {
                    dictInputFieldsCP.Add(CriticalityAnalysisConsts.CustomerPointSchema.Fields[i]["name"].ToString(), i);
                }
                if (CriticalityAnalysisConsts.CustomerPointSchema.Fields[i]["category"].ToString().ToLower() == "spatial")
                {
                    lstSpatialFieldsCP.Add(CriticalityAnalysisConsts.CustomerPointSchema.Fields[i]["name"].ToString());
                }
            }

            dictInputFieldsSV.Clear();
            lstSpatialFieldsSV.Clear();
            for (int i = 0; i < CriticalityAnalysisConsts.SystemValveSchema.Fields.Count; i++)
            {
                if (CriticalityAnalysisConsts.SystemValveSchema.Fields[i]["category"].ToString().ToLower() == "input")
                {
                    dictInputFieldsSV.Add(CriticalityAnalysisConsts.SystemValveSchema.Fields[i]["name"].ToString(), i);
                }
                if (CriticalityAnalysisConsts.SystemValveSchema.Fields[i]["category"].ToString().ToLower() == "spatial")
                {
                    lstSpatialFieldsSV.Add(CriticalityAnalysisConsts.SystemValveSchema.Fields[i]["name"].ToString());
                }
            }

            // Only isolation-area fields in the 'simulation' category are kept. These are the
            // columns later filled from the NDJSON results.
            lstSimulationFieldsIA.Clear();
            for (int i = 0; i < CriticalityAnalysisConsts.IsolationAreaSchema.Fields.Count; i++)
            {
                if (CriticalityAnalysisConsts.IsolationAreaSchema.Fields[i]["category"].ToString().ToLower() == "simulation")
                {
                    lstSimulationFieldsIA.Add(CriticalityAnalysisConsts.IsolationAreaSchema.Fields[i]["name"].ToString());
                }
            }
        }

        /// <summary>
        /// Builds one geoprocessing field-map entry that feeds an input field of the CustomerPoint
        /// or SystemValve schema from a field of another dataset. Any other layer name, a blank
        /// target, or a type other than string, double, long or short gives an empty string. A
        /// target missing from the layer's input map throws KeyNotFoundException, and both maps
        /// stay empty until PopulateReferenceLayerFields runs.
        /// </summary>
        public static string FormulateFieldMapping(string sLayerName, string sTargetField, string sSourcePath, Field sourceField)
        {
            string sAlias;
            string sType;
            string sTypeDef;

            // '-1,-1' is the source range kept for non-text fields. Text fields replace it with a
            // character range from 0 to one less than the size.
            string sSourceTypeVls = "-1,-1";

            Dictionary<string, int> dictInputFields;
            if (sLayerName == "CustomerPoint")
            {
                dictInputFields = dictInputFieldsCP;
            }
            else if (sLayerName == "SystemValve")
            {
                dictInputFields = dictInputFieldsSV;
            }
            else
            {
                return "";
            }

            if (dictInputFields == null || string.IsNullOrWhiteSpace(sTargetField))
            {
                return "";
            }
            var schema = sLayerName == "SystemValve" ? CriticalityAnalysisConsts.SystemValveSchema : CriticalityAnalysisConsts.CustomerPointSchema;
            // Alias and type are read from the schema entry at the position stored for the target
            // field.
            sAlias = schema.Fields[dictInputFields[sTargetField]]["alias"].ToString();
            sType = schema.Fields[dictInputFields[sTargetField]]["type"].ToString().ToLower();
            if (sType == "string")
            {
                // The size is parsed as a double and truncated, and defaults to 255 when it does
                // not parse. A size of 32 gives the type definition '32 Text' and the source range
                // '0,31'.
                int iSize = (double.TryParse(schema.Fields[dictInputFields[sTargetField]]["size"].ToString(), out double width) ? (int)width : 255);
                sTypeDef = iSize.ToString() + " Text";
                sSourceTypeVls = "0," + (iSize - 1).ToString();
            }
            else
            if (sType == "double")
            {
                sTypeDef = "8 Double";
            }
            else
            if (sType == "long")
            {
                sTypeDef = "4 Long";
            }
            else
            if (sType == "short")
            {
                sTypeDef = "2 Short";
            }
            else
            {
                return "";
            }
            // Take a CustomerPoint string target ID with alias ID and size 32, source path S and
            // source field ACCT. The result is ID "ID" true true false 32 Text 0
            // 0,First,#,S,ACCT,0,31. A double target reads 8 Double instead and ends with -1,-1.
            return $"{sTargetField} \"{sAlias}\" true true false {sTypeDef} 0 0,First,#,{sSourcePath},{sourceField.Name},{sSourceTypeVls}";
        }

        /// <summary>
        /// Reads a schema settings file and returns a DataTable named by its 'name' key, with one
        /// column per schema field, filled from the Reference table of that name. Returns null for
        /// a missing file, for a root that is not a JSON object, or for unreadable JSON, which also
        /// shows an error on the console.
        /// </summary>
        public async Task<DataTable> LoadData(string jsonFile, string featClsName)
        {
            if (!File.Exists(jsonFile))
                return null;
            JObject jsonTokenObject = null;
            try
            {
                jsonTokenObject = JsonConvert.DeserializeObject(File.ReadAllText(jsonFile)) as JObject;
            }
            catch (Exception ex)
            {
                CHaSysMsg box = CMsgSrv.SysMsg("Error reading JSON file " + jsonFile + ": " + ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Critical, false, true);
                return null;
            }
            if (jsonTokenObject == null)
                return null;
            string tableName = jsonTokenObject?["name"]?.ToString();
            string dataType = jsonTokenObject?["dataType"]?.ToString();
            JArray fieldContainerList = jsonTokenObject?["fields"] as JArray;
            DataTable dt = new DataTable(tableName);
            // The type 'string' and any unknown type become string columns. 'integer' and 'long'
            // become Int32, 'short' becomes Int16 and 'double' becomes Double.
            for (int i = 0; i < fieldContainerList?.Count; i++)
            {
                JObject field = fieldContainerList[i] as JObject;
                string type = field?["type"]?.ToString()?.ToLower();
                System.Type columnType;
                switch (type)
                {
                    case "string":
                        columnType = typeof(string);
                        break;
                    case "integer":
                    case "long":
                        columnType = typeof(int);
                        break;
                    case "short":
                        columnType = typeof(short);
                        break;
                    case "double":
                        columnType = typeof(double);
                        break;
                    default:
                        columnType = typeof(string);
                        break;
                }
                dt.Columns.Add(field?["name"]?.ToString(), columnType);
            }
            // Each DataTable column name is mapped to its own position (sourceIndex) and to the
            // table field's position (targetIndex). A column with no field of that name is not
            // mapped and holds DBNull in every row.
            IDictionary<string, (int sourceIndex, int targetIndex)> indexMap = new Dictionary<string, (int sourceIndex, int targetIndex)>();

            // Geodatabase access runs on the ArcGIS Pro worker thread through QueuedTask.Run. The
            // Reference geodatabase is always opened from the project's Map folder, wherever the
            // JSON file lies.
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                using (Geodatabase geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference"))
                using (Table table = geodatabase.OpenDataset<Table>(tableName))
                using (var definition = table.GetDefinition())
                {
                    for (int idx = 0; idx < dt.Columns.Count; idx++)
                    {
                        string colName = dt.Columns[idx].ColumnName;
                        int fieldIndex = definition.FindField(colName);
                        if (fieldIndex >= 0)
                        {
                            indexMap[colName] = (sourceIndex: idx, targetIndex: fieldIndex);
                        }
                    }
                    using (RowCursor rowCursor = table.Search(null, false))
                    {
                        while (rowCursor.MoveNext())
                        {
                            using (Row row = rowCursor.Current)
                            {
                                DataRow dataRow = dt.NewRow();
                                foreach (string colName in indexMap.Keys)
                                {
                                    var indices = indexMap[colName];
                                    // The tuple names are read crosswise here: targetIndex
                                    // receives the DataTable position and sourceIndex the table
                                    // field position. Each DataTable cell therefore gets the row
                                    // value of the field with the same name, and a null is stored
                                    // as DBNull.
                                    int targetIndex = indices.sourceIndex;
                                    int sourceIndex = indices.targetIndex;
                                    dataRow[targetIndex] = row[sourceIndex] ?? DBNull.Value;
                                }
                                dt.Rows.Add(dataRow);
                            }
                        }
                    }
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);
            return dt;
        }

        /// <summary>
        /// Lists the fields of a Reference feature class whose type is Integer, Single, Double or
        /// String. Other types, SmallInteger included, are left out. A failure before the fields
        /// are read, such as a missing class, returns the empty list.
        /// </summary>
        public async Task<IList<Field>> LoadFields(string featClsName)
        {
            IList<Field> results = new List<Field>();

            try
            {
                return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
                {
                    using (Geodatabase geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference"))
                    using (FeatureClass featCls = geodatabase.OpenDataset<FeatureClass>(featClsName))
                    using (FeatureClassDefinition defn = featCls.GetDefinition())
                    {
                        results = defn.GetFields().Where(f => f.FieldType == FieldType.Integer || f.FieldType == FieldType.Single || f.FieldType == FieldType.Double || f.FieldType == FieldType.String).ToList();
                    }
                    return results;
                }, System.Threading.Tasks.TaskCreationOptions.None);
            }
            catch (Exception ex)
            {
                return results;
            }
        }

        /// <summary>
        /// Counts features into a dictionary with fixed keys. From Reference it counts customer
        /// points and valves, those with a PipeID, and those with a warning. From the Map
        /// geodatabase it counts Junction, Tank, Reservoir, Pump, Valve, Pipe and short pipes. A
        /// key is present only when its class or field exists. Any exception shows a console error
        /// and returns what was collected so far.
        /// </summary>
        public async Task<IDictionary<string, object>> GetStatisticInformation()
        {
            IDictionary<string, object> dictFeatureCount = new Dictionary<string, object>();
            try
            {
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
                {
                    using (var geodatabaseReference = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference"))
                    using (var systemValveFC = geodatabaseReference.OpenDataset<FeatureClass>("SystemValve"))
                    using (var customerPointFC = geodatabaseReference.OpenDataset<FeatureClass>("CustomerPoint"))
                    using (var customerPointFC_definition = customerPointFC.GetDefinition())
                    using (var systemValveFC_definition = systemValveFC.GetDefinition())
                    {
                        dictFeatureCount["CustomerPointCount"] = customerPointFC.GetCount();
                        dictFeatureCount["SystemValveCount"] = systemValveFC.GetCount();

                        // A valve or customer counts as associated as soon as its PipeID holds any
                        // value.
                        var qAssociate = new QueryFilter { WhereClause = "PipeID IS NOT NULL" };
                        dictFeatureCount["SystemValvePipeAssociateCount"] = systemValveFC.GetCount(qAssociate);

                        var qAssociate2 = new QueryFilter { WhereClause = "PipeID IS NOT NULL" };
                        dictFeatureCount["CustomerPointPipeAssociateCount"] = customerPointFC.GetCount(qAssociate2);

                        // Warnings are counted only when an AssociationStatus field exists. A
                        // warning is a non-empty status other than 'Active', such as the 'Too far
                        // from pipes;' text the review steps write.
                        if (systemValveFC_definition.FindField("AssociationStatus") >= 0)
                        {
                            var qWarning = new QueryFilter { WhereClause = "AssociationStatus IS NOT NULL AND AssociationStatus <> '' AND AssociationStatus <> 'Active'" };
                            dictFeatureCount["SystemValveWarningsCount"] = systemValveFC.GetCount(qWarning);
                        }
                        if (customerPointFC_definition.FindField("AssociationStatus") >= 0)
                        {
                            var qWarning2 = new QueryFilter { WhereClause = "AssociationStatus IS NOT NULL AND AssociationStatus <> '' AND AssociationStatus <> 'Active'" };
                            dictFeatureCount["CustomerPointWarningsCount"] = customerPointFC.GetCount(qWarning2);
                        }
                    }
                    // The model network sits in the Map geodatabase beside Reference. Each class
                    // is counted only if it exists, so a missing class leaves its key out instead
                    // of failing.
                    using (var geodatabaseMap = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Map"))
                    {
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Junction"))
                        {
                            using (var junctionFC = geodatabaseMap.OpenDataset<FeatureClass>("Junction"))
                            {
                                dictFeatureCount["NetworkJunctionCount"] = junctionFC.GetCount();
                            }
                        }
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Tank"))
                        {
                            using (var tankFC = geodatabaseMap.OpenDataset<FeatureClass>("Tank"))
                            {
                                dictFeatureCount["NetworkTankCount"] = tankFC.GetCount();
                            }
                        }
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Reservoir"))
                        {
                            using (var reservoirFC = geodatabaseMap.OpenDataset<FeatureClass>("Reservoir"))
                            {
                                dictFeatureCount["NetworkReservoirCount"] = reservoirFC.GetCount();
                            }
                        }
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Pump"))
                        {
                            using (var pumpFC = geodatabaseMap.OpenDataset<FeatureClass>("Pump"))
                            {
                                dictFeatureCount["NetworkPumpCount"] = pumpFC.GetCount();
                            }
                        }
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Valve"))
                        {
                            using (var valveFC = geodatabaseMap.OpenDataset<FeatureClass>("Valve"))
                            {
                                dictFeatureCount["NetworkValveCount"] = valveFC.GetCount();
                            }
                        }
                        if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabaseMap, "Pipe"))
                        {
                            using (var pipeFC = geodatabaseMap.OpenDataset<FeatureClass>("Pipe"))
                            {
                                dictFeatureCount["NetworkPipeCount"] = pipeFC.GetCount();
                                // Short pipes are those no longer than twice the valve-to-node
                                // radius. With the default 1.0 the filter reads Shape_Length <= 2.
                                // The radius is the one InitializeGeospatialAnalysis last loaded,
                                // or the default before that call.
                                double dLROneHalf = radiusSystemValveToNode * 2;
                                var qShortPipe = new QueryFilter { WhereClause = $"Shape_Length <= {dLROneHalf}" };
                                dictFeatureCount["NetworkShortPipeCount"] = pipeFC.GetCount(qShortPipe);
                            }
                        }
                    }
                }, System.Threading.Tasks.TaskCreationOptions.None);
                return dictFeatureCount;
            }
            catch (Exception ex)
            {
                CHaSysMsg box = CMsgSrv.SysMsg("Error loading statistics information: " + ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Critical, false, true);
                return dictFeatureCount;
            }
        }

        /// <summary>
        /// Returns the Module\Criticality folder under the project database path and creates it
        /// when absent, so callers can write settings files there without checking first.
        /// </summary>
        public string GetCriticalityFolder()
        {
            string sFolderPath = string.Empty;
            sFolderPath = CHaPrjSrv.GetPrjDBPath() + "\\Module\\Criticality";
            if (!Directory.Exists(sFolderPath))
            {
                Directory.CreateDirectory(sFolderPath);
            }
            return sFolderPath;
        }

        /// <summary>
        /// Finds the Reference feature whose ID equals id in the class named by type, zooms to it
        /// and flashes it in the matching layer of the 'Hydraulic Reference' group. Points are
        /// zoomed to directly, while pipe segments and isolation areas are zoomed to their widened
        /// extent. Returns false when there is no active map or group layer, for an unknown type or
        /// missing class, when no row matches or the geometry is unexpected, and on any exception.
        /// </summary>
        public async Task<bool> ZoomFeature(string id, string type)
        {
            Map map = MapView.Active?.Map;
            if (map == null)
                return false;
            GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Hydraulic Reference", 0, null, true);
            if (displayGroupLayer == null)
                return false;

            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {

                // flash and zoom to the corresponding feature
                try
                {
                    using (var geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference"))
                    using (var featClass = geodatabase.OpenDataset<FeatureClass>(type))
                    {
                        string sLayerName = string.Empty;
                        // Translates the class name, in any case, to the display layer name used
                        // to find the layer to flash. An unmatched type leaves an empty name and
                        // later returns false in the geometry switch.
                        switch (type.ToLower())
                        {
                            case "systemvalve":
                                sLayerName = "System Valve";
                                break;
                            case "customerpoint":
                                sLayerName = "Customer Point";
                                break;
                            case "pipesegment":
                                sLayerName = "Pipe Segment";
                                break;
                            case "isolationarea":
                                sLayerName = "Isolation Area";
                                break;
                            default:
                                sLayerName = "";
                                break;
                        }
                        string sPath = CHaPrjSrv.GetPrjDBPath() + "\\Map" + "\\" + "Reference" + ".gdb" + "\\" + type;
                        if (!(CHaFeatureTblSrv.FeatureClassExists(sPath)))
                            return false;

                        // The ID is compared as text, and only the first row the cursor returns is
                        // used.
                        var queryFilter = new QueryFilter
                        {
                            WhereClause = $"ID = '{id}'"
                        };
                        using (var rowCursor = featClass.Search(queryFilter))
                        {
                            // No row with that ID returns false before any zoom happens.
                            if (!rowCursor.MoveNext())
                                return false;
                            using (var feature = (Feature)rowCursor.Current)
                            {
                                switch (type.ToLower())
                                {
                                    case "systemvalve":
                                        MapPoint geom1 = feature.GetShape() as MapPoint;
                                        if (geom1 == null)
                                            return false;
                                        await CHaZoom.ZoomToPoint(geom1, true);
                                        break;
                                    case "customerpoint":
                                        MapPoint geom4 = feature.GetShape() as MapPoint;
                                        if (geom4 == null)
                                            return false;
                                        await CHaZoom.ZoomToPoint(geom4, true);
                                        break;
                                    case "pipesegment":
                                        Polyline geom2 = feature.GetShape() as Polyline;
                                        if (geom2 == null)
                                            return false;
                                        Envelope extent2 = geom2.Extent;
                                        // The extent is widened by a tenth of its own width and
                                        // height, so the whole line or polygon stays in view. A
                                        // 200 by 80 extent is expanded by 20 and 8.
                                        extent2 = extent2.Expand(extent2.Width / 10, extent2.Height / 10, false);
                                        await CHaZoom.ZoomToExtent(extent2, true);
                                        break;
                                    case "isolationarea":
                                        Polygon geom3 = feature.GetShape() as Polygon;
                                        if (geom3 == null)
                                            return false;
                                        Envelope extent3 = geom3.Extent;
                                        extent3 = extent3.Expand(extent3.Width / 10, extent3.Height / 10, false);
                                        await CHaZoom.ZoomToExtent(extent3, true);
                                        break;
                                    default:
                                        return false;
                                }
                                // The layer is matched by name, case-insensitively, within the
                                // flattened group. If no layer matches, the zoom still counts as a
                                // success but nothing flashes.
                                Layer layerEx = displayGroupLayer.GetLayersAsFlattenedList().Where(l => l.Name.ToUpper() == sLayerName.ToUpper()).FirstOrDefault<Layer>();
                                if (layerEx != null && feature != null)
                                {
                                    FeatureLayer featureLayerEx = (FeatureLayer)layerEx;
                                    MapView.Active.FlashFeature(featureLayerEx, feature.GetObjectID());
                                }
                                return true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return false;
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);
        }

        /// <summary>
        /// Reads criticality_settings.json from the criticality folder and takes each setting from
        /// its camel-case key. Each key falls back on its own to
        /// CriticalityAnalysisConsts.DefaultConfiguration, so a file missing some keys still yields
        /// a full configuration. A missing file returns DefaultConfiguration.
        /// </summary>
        public CriticalityConfiguration ReadConfigurations()
        {
            string configFile = Path.Combine(GetCriticalityFolder(), "criticality_settings.json");
            if (!File.Exists(configFile))
                return CriticalityAnalysisConsts.DefaultConfiguration;

            // The read starts from a new configuration. On a read or conversion failure the catch
            // returns it as far as it was filled, with the remaining properties at their
            // construction values.
            var config = new CriticalityConfiguration();

            try
            {
                string json = File.ReadAllText(configFile);
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                };
                JObject jsonObj = JsonConvert.DeserializeObject(json, settings) as JObject;

                // ToObject<double?> turns a JSON null into null, which ?? then replaces with the
                // default, so an explicit null and a missing key behave the same. A value of the
                // wrong type throws and ends the read.
                config.ValveToPipeDistance = jsonObj?["valveToPipeDistance"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.ValveToPipeDistance;
                config.ValveToNodeDistance = jsonObj?["valveToNodeDistance"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.ValveToNodeDistance;
                config.CustomerToPipeDistance = jsonObj?["customerToPipeDistance"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.CustomerToPipeDistance;
                config.MaxPipeSize = jsonObj?["maxPipeSize"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.MaxPipeSize;
                config.RestrictAllocatePipeSelection = jsonObj?["restrictAllocatePipeSelection"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.RestrictAllocatePipeSelection;
                // StartTime is read as a full DateTime, but CreateCriticalityRequestJSON later
                // sends only its time of day.
                config.StartTime = jsonObj?["startTime"]?.ToObject<DateTime?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.StartTime;
                config.Duration = jsonObj?["duration"]?.ToObject<int?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.Duration;
                config.LowPressure = jsonObj?["lowPressure"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.LowPressure;
                config.HighPressure = jsonObj?["highPressure"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.HighPressure;
                config.HighVelocity = jsonObj?["highVelocity"]?.ToObject<double?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.HighVelocity;
                config.RunMode = jsonObj?["runMode"]?.ToObject<string>() ?? CriticalityAnalysisConsts.DefaultConfiguration.RunMode;

                // Themes are converted by ToObject with its own default serializer. The settings
                // passed to DeserializeObject above do not reach this conversion.
                config.ValveTheme = jsonObj?["valveTheme"]?.ToObject<CriticalityTheme>() ?? CriticalityAnalysisConsts.DefaultConfiguration.ValveTheme;
                config.PipeSegmentTheme = jsonObj?["pipeSegmentTheme"]?.ToObject<CriticalityTheme>() ?? CriticalityAnalysisConsts.DefaultConfiguration.PipeSegmentTheme;
                config.IsolationAreaTheme = jsonObj?["isolationAreaTheme"]?.ToObject<CriticalityTheme>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsolationAreaTheme;

                config.IsSystemValveGeospatialReviewChecked = jsonObj?["isSystemValveGeospatialReviewChecked"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsSystemValveGeospatialReviewChecked;
                config.IsSystemValvePipeSplitChecked = jsonObj?["isSystemValvePipeSplitChecked"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsSystemValvePipeSplitChecked;
                config.IsCustomerPointGeospatialReviewChecked = jsonObj?["isCustomerPointGeospatialReviewChecked"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsCustomerPointGeospatialReviewChecked;
                config.IsExtendedNetworkCreationChecked = jsonObj?["isExtendedNetworkCreationChecked"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsExtendedNetworkCreationChecked;
                config.IsIsolationAreaTracingChecked = jsonObj?["isIsolationAreaTracingChecked"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsIsolationAreaTracingChecked;
                config.IsShowInputColumns = jsonObj?["isShowInputColumns"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsShowInputColumns;
                config.IsShowSpatialColumns = jsonObj?["isShowSpatialColumns"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsShowSpatialColumns;
                config.IsShowSimulationColumns = jsonObj?["isShowSimulationColumns"]?.ToObject<bool?>() ?? CriticalityAnalysisConsts.DefaultConfiguration.IsShowSimulationColumns;

                config.SelectedIsolationAreas = jsonObj?["selectedIsolationAreas"]?.ToObject<List<string>>() ?? CriticalityAnalysisConsts.DefaultConfiguration.SelectedIsolationAreas;
                // The five task timestamps have no fallback, so any timestamp the file lacks stays
                // null.
                config.SystemValveGeospatialReviewTaskTimestamp = jsonObj?["systemValveGeospatialReviewTaskTimestamp"]?.ToObject<string>();
                config.SystemValvePipeSplitTaskTimestamp = jsonObj?["systemValvePipeSplitTaskTimestamp"]?.ToObject<string>();
                config.CustomerPointGeospatialReviewTaskTimestamp = jsonObj?["customerPointGeospatialReviewTaskTimestamp"]?.ToObject<string>();
                config.ExtendedNetworkCreationTaskTimestamp = jsonObj?["extendedNetworkCreationTaskTimestamp"]?.ToObject<string>();
                config.IsolationAreaTracingTaskTimestamp = jsonObj?["isolationAreaTracingTaskTimestamp"]?.ToObject<string>();
                config.SelectedThemeType = jsonObj?["selectedThemeType"]?.ToObject<string>() ?? CriticalityAnalysisConsts.DefaultConfiguration.SelectedThemeType;

                return config;
            }
            catch
            {
                return config;
            }
        }

        /// <summary>
        /// Writes the whole configuration over criticality_settings.json as indented JSON. The
        /// camel-case resolver turns names such as ValveToPipeDistance into the valveToPipeDistance
        /// keys ReadConfigurations looks up, so both methods must keep that resolver. When writing
        /// fails it shows an error on the console and returns false.
        /// </summary>
        public bool SaveConfigurations(CriticalityConfiguration config)
        {
            string configFile = Path.Combine(GetCriticalityFolder(), "criticality_settings.json");

            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented
                };
                string json = JsonConvert.SerializeObject(config, settings);
                File.WriteAllText(configFile, json);
                return true;
            }
            catch (Exception ex)
            {
                CHaSysMsg box = CMsgSrv.SysMsg("Error saving criticality analysis settings: " + ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Critical, false, true);
                return false;
            }
        }

        /// <summary>
        /// Maps an element type code to its Reference class name: 2 gives SystemValve, 3
        /// PipeSegment and 0 IsolationArea. Any other code, 1 included, falls back to SystemValve.
        /// </summary>
        public string GetCriticalityFeatureClassName(int elementType)
        {
            string featureClassName = elementType switch
            {
                2 => "SystemValve",
                3 => "PipeSegment",
                0 => "IsolationArea",
                _ => "SystemValve"
            };
            return featureClassName;
        }

        /// <summary>
        /// Prepares the instance for the chain. It copies each configured radius that has a value
        /// over the current one and leaves the others unchanged. It stores the project, map and
        /// Reference paths and the Work.gdb path under the criticality folder. It opens Work.gdb
        /// through GetFileGeodatabase and returns true once that handle is disposed; a failure
        /// there propagates as an exception rather than false.
        /// </summary>
        public async Task<bool> InitializeGeospatialAnalysis()
        {
            var config = ReadConfigurations();
            if (config.ValveToPipeDistance.HasValue)
            {
                this.radiusSystemValveToPipe = config.ValveToPipeDistance.Value;
            }
            if (config.ValveToNodeDistance.HasValue)
            {
                this.radiusSystemValveToNode = config.ValveToNodeDistance.Value;
            }
            if (config.CustomerToPipeDistance.HasValue)
            {
                this.radiusCustomerPointToPipe = config.CustomerToPipeDistance.Value;
            }

            sProjectPath = CHaPrjSrv.GetPrjDBPath();
            sProjMapPath = CHaPrjSrv.GetPrjMapPath();
            sReferenceGDBPath = CHaPrjSrv.GetPrjReferencePath();

            // sWorkGDBPath is built by hand and must name the same geodatabase that the
            // GetFileGeodatabase call below opens, because EvaluateTaskCondition and later steps
            // open Work.gdb from this string.
            sWorkGDBPath = sProjectPath + "\\Module\\Criticality" + "\\" + "Work.gdb";
            using (var geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(sProjectPath + "\\Module\\Criticality", "Work.gdb"))
            {
                return true;
            }
        }

        /// <summary>
        /// Reports which intermediate classes of the chain exist in Work.gdb. It returns a new
        /// dictionary holding true under each present name and no key for an absent one, so callers
        /// test with ContainsKey. It opens the geodatabase from sWorkGDBPath, so it throws when
        /// InitializeGeospatialAnalysis has not run.
        /// </summary>
        public async Task<IDictionary<string, object>> EvaluateTaskCondition()
        {
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                IDictionary<string, object> dictTaskCondition = new Dictionary<string, object>();
                using (Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sWorkGDBPath))))
                {
                    // Node and Link come from CreateNodeLink and SystemValve_QAQC from the valve
                    // review. The PointAtLink and PipeSegment_PostSplit classes come from the
                    // split, NodeEx and LinkEx from CreateExtendedNetwork, and IsolationArea from
                    // CreateIsolationArea.
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "Node"))
                    {
                        dictTaskCondition.Add("Node", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "Link"))
                    {
                        dictTaskCondition.Add("Link", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "SystemValve_QAQC"))
                    {
                        dictTaskCondition.Add("SystemValve_QAQC", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "SystemValve_QAQC_PointAtLink"))
                    {
                        dictTaskCondition.Add("SystemValve_QAQC_PointAtLink", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "PipeSegment_PostSplit"))
                    {
                        dictTaskCondition.Add("PipeSegment_PostSplit", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "NodeEx"))
                    {
                        dictTaskCondition.Add("NodeEx", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "LinkEx"))
                    {
                        dictTaskCondition.Add("LinkEx", true);
                    }
                    if (await CHaProGeoDBSrv.IsFeatureClassExists(geodatabase, "IsolationArea"))
                    {
                        dictTaskCondition.Add("IsolationArea", true);
                    }
                }
                return dictTaskCondition;
            }, System.Threading.Tasks.TaskCreationOptions.None);
        }

        /// <summary>
        /// Empties the Reference PipeSegment and IsolationArea classes and sets every spatial field
        /// of CustomerPoint and SystemValve to null through a Python None expression. It reads the
        /// Reference path from the project rather than from the field, so it also works before
        /// InitializeGeospatialAnalysis. The field names come from PopulateReferenceLayerFields,
        /// and an empty list resets no fields.
        /// </summary>
        public async Task ResetGeospatialResults()
        {
            string sReferenceGDBPath = CHaPrjSrv.GetPrjReferencePath();
            if (string.IsNullOrEmpty(sReferenceGDBPath))
            {
                return;
            }
            await CHaProGeoDBSrv.HnDeleteRows(sReferenceGDBPath + "\\PipeSegment");
            await CHaProGeoDBSrv.HnDeleteRows(sReferenceGDBPath + "\\IsolationArea");

            for (var i = 0; i < lstSpatialFieldsCP.Count; i++)
            {
                await CHaProGeoDBSrv.HnCalculateField2(sReferenceGDBPath + "\\CustomerPoint", lstSpatialFieldsCP[i].ToString(), $"None", "PYTHON3", "");
            }
            for (var i = 0; i < lstSpatialFieldsSV.Count; i++)
            {
                await CHaProGeoDBSrv.HnCalculateField2(sReferenceGDBPath + "\\SystemValve", lstSpatialFieldsSV[i].ToString(), $"None", "PYTHON3", "");
            }
        }

        /// <summary>
        /// Builds the Work.gdb Node and Link classes from the model map and its DBF tables. Each
        /// node layer is copied and given an elevation, and the copies merge into Node with a
        /// NodeType, a base demand and a link count. Pipes become Link with end-node IDs, types and
        /// elevations, start coordinates, a count of pump or valve ends and hydraulic attributes.
        /// Intermediate datasets are deleted as soon as they are consumed, and no return value
        /// reports a failure.
        /// </summary>
        public async Task CreateNodeLink()
        {
            string sInputDataset = sProjMapPath + "\\Junction";
            // Junctions are exported as Junction_h while the other node layers keep their names.
            // The NodeType step below strips the suffix again.
            string sOutputDataset = sWorkGDBPath + "\\Junction_h";
            string sSelection;
            string sFieldMapping;
            string sInputTable;
            string sField;
            string sTemplateDataset;
            string sExpression;
            string sExpressionType;
            string sJoinOperation;
            string sInputDatasets;
            string sSearchRadius;
            string sDistanceField;
            string sFeatureSubtype;
            string sConfigKeyword;
            string sInField;
            string sJoinField;

            sSelection = "";
            sFieldMapping = "";
            // An empty selection and an empty field mapping copy every feature and every field.
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputTable = sOutputDataset;
            sField = "MOID";
            // Each DBF table is read from the project database folder and matched by its ID
            // against the MOID of the feature copy, adding the ELEVATION column as it is.
            string sJoinTable = sProjectPath + $"\\JUNCTION.dbf";
            sInField = "ID";
            sJoinField = "ELEVATION";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            sInputDataset = sProjMapPath + "\\Tank";
            sOutputDataset = sWorkGDBPath + "\\Tank";
            sSelection = "";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputTable = sOutputDataset;
            sField = "MOID";
            sJoinTable = sProjectPath + $"\\TANKHYD.dbf";
            sInField = "ID";
            sJoinField = "ELEVATION";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            sInputDataset = sProjMapPath + "\\Reservoir";
            sOutputDataset = sWorkGDBPath + "\\Reservoir";
            sSelection = "";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputTable = sOutputDataset;
            sField = "MOID";
            sJoinTable = sProjectPath + $"\\RESHYD.dbf";
            sInField = "ID";
            sJoinField = "";
            sFieldMapping = "USE_FM";
            // Reservoirs take their ELEVATION from the HEAD column of RESHYD.dbf through an
            // explicit field map, unlike the other node tables, whose ELEVATION column is joined
            // directly.
            sJoinOperation = "ELEVATION \"ELEVATION\" true true false 8 Double 0 0,First,#," + sJoinTable + ",HEAD,-1,-1";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            sInputDataset = sProjMapPath + "\\Pump";
            sOutputDataset = sWorkGDBPath + "\\Pump";
            sSelection = "";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputTable = sOutputDataset;
            sField = "MOID";
            sJoinTable = sProjectPath + $"\\PUMPHYD.dbf";
            sInField = "ID";
            sJoinField = "ELEVATION";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            sInputDataset = sProjMapPath + "\\Valve";
            sOutputDataset = sWorkGDBPath + "\\Valve";
            sSelection = "";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputTable = sOutputDataset;
            sField = "MOID";
            sJoinTable = sProjectPath + $"\\VALVEHYD.dbf";
            sInField = "ID";
            sJoinField = "ELEVATION";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            sInputDatasets = sWorkGDBPath + "\\Junction_h";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\Tank";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\Reservoir";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\Pump";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\Valve";
            sOutputDataset = sWorkGDBPath + "\\Node_Merge";
            sFieldMapping = "";
            sJoinOperation = "AUTOMATIC";
            // The five node copies merge into Node_Merge. Its MERGE_SRC field, read below, holds
            // the source dataset path of each feature.
            await CHaProGeoDBSrv.HnMerge(sInputDatasets, sOutputDataset, sFieldMapping, sJoinOperation);
            // The same semicolon-separated list is passed for deletion, which removes all five
            // copies.
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDatasets);

            sInputTable = sOutputDataset;
            sField = "NodeType";
            // NodeType is derived from MERGE_SRC. The quoted Work.gdb folder prefix, with its
            // backslashes doubled for the Arcade string literal, is removed first, then '_h' is
            // removed. A source path ending in Junction_h gives Junction_h and then Junction, and
            // one ending in Tank gives Tank.
            sTemplateDataset = "'" + sWorkGDBPath + "\\'";
            sTemplateDataset = sTemplateDataset.Replace("\\", "\\\\");
            sExpression = "Replace($feature.MERGE_SRC," + sTemplateDataset + ",'')";
            sExpressionType = "ARCADE";
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 32);
            await CHaProGeoDBSrv.HnCalculateField(sInputTable, sField, sExpression, sExpressionType);
            sExpression = "Replace($feature.NodeType,'_h','')";
            await CHaProGeoDBSrv.HnCalculateField(sInputTable, sField, sExpression, sExpressionType);
            sField = "MERGE_SRC";
            // MERGE_SRC is dropped once NodeType holds the short name.
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");

            sInputDataset = sInputTable;
            sOutputDataset = sWorkGDBPath + "\\Node";
            sSelection = "";
            // Node keeps only NodeID (taken from MOID), MOTYPE, NodeType and ELEVATION. The 0,31
            // range truncates text to 32 characters.
            sFieldMapping = "NodeID \"NodeID\" true true false 32 Text 0 0,First,#," + sInputTable + ",MOID,0,31";
            sFieldMapping = sFieldMapping + ";MOTYPE \"MOTYPE\" true true false 4 Long 0 0,First,#," + sInputTable + ",MOTYPE,-1,-1";
            sFieldMapping = sFieldMapping + ";NodeType \"NodeType\" true true false 32 Text 0 0,First,#," + sInputTable + ",NodeType,0,31";
            sFieldMapping = sFieldMapping + ";ELEVATION \"ELEVATION\" true true false 8 Double 0 0,First,#," + sInputTable + ",ELEVATION,-1,-1";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sProjectPath + $"\\DEMAND.dbf";
            sOutputDataset = sWorkGDBPath + "\\Demand";
            sSelection = "";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportTable(sInputDataset, sOutputDataset, sSelection, sFieldMapping);
            // BaseDemand is the sum of the ten demand columns of DEMAND.dbf. For example, 2.5 in
            // DEMAND1 and 1.5 in DEMAND3 with the rest 0 gives 4.0. The result is joined to Node
            // by NodeID and ID, and the Demand copy is then deleted.
            sField = "BaseDemand";
            sInputTable = sOutputDataset;
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "Double", 8);
            sExpression = "GetBaseDemand(!DEMAND1!,!DEMAND2!,!DEMAND3!,!DEMAND4!,!DEMAND5!,!DEMAND6!,!DEMAND7!,!DEMAND8!,!DEMAND9!,!DEMAND10!)";
            sExpressionType = "PYTHON3";
            string sCodeBlock =
                $@"def GetBaseDemand(DEMAND1,DEMAND2,DEMAND3,DEMAND4,DEMAND5,DEMAND6,DEMAND7,DEMAND8,DEMAND9,DEMAND10):
                                          num = DEMAND1+DEMAND2+DEMAND3+DEMAND4+DEMAND5+DEMAND6+DEMAND7+DEMAND8+DEMAND9+DEMAND10
                                          return num";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sInputTable = sWorkGDBPath + "\\Node";
            sField = "NodeID";
            sJoinTable = sWorkGDBPath + "\\Demand";
            sInField = "ID";
            sJoinField = "BaseDemand";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputDataset = CHaPrjSrv.GetPrjMapPath() + "\\Pipe";
            sOutputDataset = sWorkGDBPath + "\\Link";
            sSelection = "";
            // Link takes LinkID from MOID and keeps the pipe's original SHAPE_Length as
            // OrigShapeLength. SystemValveSplitPipe later divides by it to scale LENGTH and
            // MINORLOSS on the split pieces.
            sFieldMapping = "LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",MOID,0,31";
            sFieldMapping = sFieldMapping + ";MOTYPE \"MOTYPE\" true true false 4 Long 0 0,First,#," + sInputDataset + ",MOTYPE,-1,-1";
            sFieldMapping = sFieldMapping + ";OrigShapeLength \"OrigShapeLength\" true true false 8 Double 0 0,First,#," + sInputDataset + ",SHAPE_Length,-1,-1";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sWorkGDBPath + "\\Link";
            // Start and end vertices become separate point classes whose ORIG_FID holds the
            // OBJECTID of their link. That is the key used to join the node attributes found below
            // back onto Link.
            sOutputDataset = sWorkGDBPath + "\\Link_Start";
            sExpressionType = "START";
            await CHaProGeoDBSrv.HnGetVertexFromLine(sInputDataset, sOutputDataset, sExpressionType);

            sInputDataset = sWorkGDBPath + "\\Link";
            sOutputDataset = sWorkGDBPath + "\\Link_End";
            sExpressionType = "END";
            await CHaProGeoDBSrv.HnGetVertexFromLine(sInputDataset, sOutputDataset, sExpressionType);

            sInputDataset = sWorkGDBPath + "\\Link_Start";
            sJoinTable = sWorkGDBPath + "\\Node";
            sOutputDataset = sWorkGDBPath + "\\Link_Start_NodeID";
            sFieldMapping = "FID_Link \"FID_Link\" true true false 4 Long 0 0,First,#," + sInputDataset + ",ORIG_FID,-1,-1";
            sFieldMapping = sFieldMapping + ";FromNodeID \"FromNodeID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";FromNodeType \"FromNodeType\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeType,0,31";
            sFieldMapping = sFieldMapping + ";FromNodeElev \"FromNodeElev\" true true false 8 Double 0 0,First,#," + sJoinTable + ",ELEVATION,-1,-1";
            sJoinOperation = "CLOSEST";
            // Each end takes the closest Node within the valve-to-node radius, which is '1.000
            // Feet' by default. An end with no node that near gets no node attributes.
            sSearchRadius = radiusSystemValveToNode.ToString("0.000") + " Feet";
            sDistanceField = "Dist_To_Node";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinTable, sOutputDataset, sFieldMapping, sJoinOperation, sSearchRadius, sDistanceField);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sWorkGDBPath + "\\Link_End";
            sJoinTable = sWorkGDBPath + "\\Node";
            sOutputDataset = sWorkGDBPath + "\\Link_End_NodeID";
            sFieldMapping = "FID_Link \"FID_Link\" true true false 4 Long 0 0,First,#," + sInputDataset + ",ORIG_FID,-1,-1";
            sFieldMapping = sFieldMapping + ";ToNodeID \"ToNodeID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";ToNodeType \"ToNodeType\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeType,0,31";
            sFieldMapping = sFieldMapping + ";ToNodeElev \"ToNodeElev\" true true false 8 Double 0 0,First,#," + sJoinTable + ",ELEVATION,-1,-1";
            sJoinOperation = "CLOSEST";
            sSearchRadius = radiusSystemValveToNode.ToString("0.000") + " Feet";
            sDistanceField = "Dist_To_Node";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinTable, sOutputDataset, sFieldMapping, sJoinOperation, sSearchRadius, sDistanceField);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputTable = sWorkGDBPath + "\\Link_Start_NodeID";
            sExpressionType = "PYTHON3";
            sCodeBlock = "";
            sField = "StartX";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "Double", 8);
            // StartX and StartY hold the coordinates of the start vertex, since a point's centroid
            // is the point itself. SystemValveSplitPipe measures distances along a pipe from them.
            // Each field is dropped before being added again, so a rerun starts clean.
            sExpression = "!Shape!.Centroid.X";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            sField = "StartY";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "Double", 8);
            sExpression = "!Shape!.Centroid.Y";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sInputTable = sWorkGDBPath + "\\Link";
            sJoinTable = sWorkGDBPath + "\\Link_Start_NodeID";
            string jF =
                $"FromNodeID \"FromNodeID\" true true false 32 Text 0 0,First,#,{sJoinTable},FromNodeID,0,31"+
                $";FromNodeType \"FromNodeType\" true true false 32 Text 0 0,First,#,{sJoinTable},FromNodeType,0,31"+
                $";FromNodeElev \"FromNodeElev\" true true false 8 Double 0 0,First,#,{sJoinTable},FromNodeElev,-1,-1"+
                $";StartX \"StartX\" true true false 8 Double 0 0,First,#,{sJoinTable},StartX,-1,-1"+
                $";StartY \"StartY\" true true false 8 Double 0 0,First,#,{sJoinTable},StartY,-1,-1";

            // Link is joined by its OBJECTID to FID_Link, which is the ORIG_FID of the vertex.
            // This relies on Link's OBJECTIDs staying unchanged since the vertices were extracted.
            await CHaProGeoDBSrv.HnJoinField(sInputTable, "OBJECTID", sJoinTable, "FID_Link", jF);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputTable = sWorkGDBPath + "\\Link";
            sJoinTable = sWorkGDBPath + "\\Link_End_NodeID";
            string jF2 =
                $"ToNodeID \"ToNodeID\" true true false 32 Text 0 0,First,#,{sJoinTable},ToNodeID,0,31"+
                $";ToNodeType \"ToNodeType\" true true false 32 Text 0 0,First,#,{sJoinTable},ToNodeType,0,31"+
                $";ToNodeElev \"ToNodeElev\" true true false 8 Double 0 0,First,#,{sJoinTable},ToNodeElev,-1,-1";

            await CHaProGeoDBSrv.HnJoinField(sInputTable, "OBJECTID", sJoinTable, "FID_Link", jF2);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            // DeviceCount is 0, 1 or 2, one for each end whose node is a Pump or a Valve. A pipe
            // from a Pump to a Junction scores 1, and one from a Valve to a Pump scores 2. The
            // valve review reads it to flag valves on such pipes, and the two end types are
            // dropped afterwards.
            sField = "DeviceCount";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "LONG", 4);
            sExpression = "GetDevice(!FromNodeType!, !ToNodeType!)";
            sExpressionType = "PYTHON3";
            sCodeBlock =
                $@"def GetDevice(FromNodeType, ToNodeType):
                                          count = 0
                                          if FromNodeType == '{"Pump"}' or FromNodeType == '{"Valve"}':
                                              count = 1
                                          else:
                                              count = 0
                                          if ToNodeType == '{"Pump"}' or ToNodeType == '{"Valve"}':
                                             count = count + 1 
                                          return count";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            sFieldMapping = $"{"FromNodeType"};{"ToNodeType"}";

            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMapping, "DELETE_FIELDS");

            sInputTable = sWorkGDBPath + "\\Link";
            sField = "LinkID";
            sJoinTable = sProjectPath + $"\\PIPEHYD.dbf";
            sInField = "ID";
            sJoinField = "LENGTH;DIAMETER;ROUGHNESS;MINORLOSS;CHK_VALVE";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            // LENGTH, DIAMETER, ROUGHNESS, MINORLOSS and CHK_VALVE come from PIPEHYD.dbf, and ZONE
            // comes from PIPE.dbf, both matched by LinkID. These attributes travel through the
            // split into LinkEx and the request JSON.
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);
                
            sInputTable = sWorkGDBPath + "\\Link";
            sField = "LinkID";
            sJoinTable = sProjectPath + $"\\PIPE.dbf";
            sInField = "ID";
            sJoinField = "ZONE";
            sFieldMapping = "NOT_USE_FM";
            sJoinOperation = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable, sField, sJoinTable, sInField, sJoinField, sFieldMapping, sJoinOperation);

            // Intersecting nodes with links yields a point for each node-link contact. Dissolving
            // those points by FID_Node with COUNT gives the number of links at each node, which is
            // joined to Node as LinkCount. A junction where three pipes meet gets 3.
            sInputDatasets = $"'{sWorkGDBPath}\\Node'" + " #; " + $"'{sWorkGDBPath}\\Link'" + " #";
            sOutputDataset = sWorkGDBPath + "\\Node_Link_Intersect";
            await CHaProGeoDBSrv.HnIntersect(sInputDatasets, sOutputDataset);

            sInputDataset = sOutputDataset;
            sOutputDataset = sWorkGDBPath + "\\Node_Connection";
            sFeatureSubtype = "FID_Node";
            sFieldMapping = "FID_Node COUNT";
            sConfigKeyword = "SINGLE_PART";
            await CHaProGeoDBSrv.HnDissolve(sInputDataset, sOutputDataset, sFeatureSubtype, sFieldMapping, sConfigKeyword);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputTable = sWorkGDBPath + "\\Node";
            sJoinTable = sOutputDataset;
            sFieldMapping = "LinkCount \"LinkCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",COUNT_FID_Node,-1,-1";
            sInField = "OBJECTID";
            sJoinField = "FID_Node";
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);
        }

        /// <summary>
        /// Associates each Reference system valve with its closest link and node, classifies it,
        /// and writes the result back to Reference SystemValve. The results build up on the
        /// SystemValve_QAQC copy, which the split, extended-network and isolation-area steps reuse.
        /// It needs Node and Link from CreateNodeLink but checks for neither.
        /// </summary>
        public async Task SystemValveReviewConnectivity()
        {
            string sInputDataset = sReferenceGDBPath + "\\SystemValve";
            string sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC";
            string sSelection = "";
            string sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            string sJoinDataset = sWorkGDBPath + "\\Link";
            sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC_JoinLink";

            // The first join keeps only the ID plus the LinkID and DeviceCount of the closest link
            // within the valve-to-pipe radius, '5.000 Feet' by default, with the distance in
            // Dist_To_Pipe. A valve with no link that near gets no LinkID.
            sFieldMapping = "ID \"ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            sFieldMapping = sFieldMapping + ";LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sJoinDataset + ",LinkID,0,31";
            sFieldMapping = sFieldMapping + ";DeviceCount \"DeviceCount\" true true false 4 Long 0 0,First,#," + sJoinDataset + ",DeviceCount,-1,-1";
            string sJoinType = "CLOSEST";
            string sSearchDistance = radiusSystemValveToPipe.ToString("0.000") + " Feet";
            string sJoinDistanceField = "Dist_To_Pipe";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchDistance, sJoinDistanceField);

            sInputDataset = sOutputDataset;
            sJoinDataset = sWorkGDBPath + "\\Node";
            sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC_JoinLinkNode";

            // An empty field map carries over the fields of both inputs, so the node's NodeID,
            // NodeType and LinkCount sit beside the link fields for the join back.
            sFieldMapping = "";
            sJoinType = "CLOSEST";
            sSearchDistance = radiusSystemValveToPipe.ToString("0.000") + " Feet";
            sJoinDistanceField = "Dist_To_Node";
            // The node search also uses the valve-to-pipe radius, not the node radius, so nodes
            // are found as far out as pipes are. A node beyond the node radius only stops a split
            // too close to it; otherwise the valve lies on its pipe.
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchDistance, sJoinDistanceField);
            // The link-join output is deleted once the node join has read it.
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            string sInputTable = sWorkGDBPath + "\\SystemValve_QAQC";
            string sJoinTable = sOutputDataset;
            sFieldMapping = "LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",LinkID,0,31";
            sJoinDistanceField = "Dist_To_Pipe";
            sFieldMapping += $";{sJoinDistanceField} \"{sJoinDistanceField}\" true true false 8 Double 0 0,First,#,{sJoinTable},{sJoinDistanceField},-1,-1";
            // All the fields about to be joined are dropped first, so a rerun replaces them
            // instead of adding duplicates.
            string sFieldMappingToDrop = "LinkID" + ";" + sJoinDistanceField;
            sFieldMapping = sFieldMapping + ";DeviceCount \"DeviceCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",DeviceCount,-1,-1";
            sFieldMapping = sFieldMapping + ";ModelNodeID \"ModelNodeID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";NodeType \"NodeType\" true true false 32 Text 0 0,First,#," + sJoinTable + ",NodeType,0,31";
            sJoinDistanceField = "Dist_To_Node";
            sFieldMapping += $";{sJoinDistanceField} \"{sJoinDistanceField}\" true true false 8 Double 0 0,First,#,{sJoinTable},{sJoinDistanceField},-1,-1";
            sFieldMapping = sFieldMapping + ";LinkCount \"LinkCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",LinkCount,-1,-1";
            sFieldMappingToDrop = sFieldMappingToDrop + ";ModelNodeID;NodeType;" + sJoinDistanceField + ";LinkCount;DeviceCount";
            string sInField = "ID";
            string sJoinField = "ID";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMappingToDrop, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            // The join back matches valves by ID and takes the first match, then the joined output
            // is deleted.
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputTable = sWorkGDBPath + $"\\SystemValve_QAQC";
            string sField = "NodeOffset";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "Double", 8);
            // NodeOffset is the distance along the pipe from the valve's foot point to the node,
            // found by Pythagoras. A Dist_To_Node of 5 and a Dist_To_Pipe of 3 give 4. A node
            // distance below zero leaves the offset as None.
            string sExpression = "GetOffset(!Dist_To_Node!, !Dist_To_Pipe!)";
            string sExpressionType = "PYTHON3";
            string sCodeBlock =
                $@"def GetOffset(Dist_To_Node, Dist_To_Pipe):
                                          if (Dist_To_Node >= 0):
                                              return math.sqrt(Dist_To_Node*Dist_To_Node - Dist_To_Pipe*Dist_To_Pipe)
                                          else:
                                              return None";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "AssociationStatus";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 255);
            // The rules run in order and the first match wins. A node farther than the node radius
            // whose offset is also at least that radius is ignored. With radius 1.0, a node at 3
            // with offset 2.8 on a pipe with no pump or valve end gives Active. A node at 1.5 with
            // offset 0.5 gives 'Cannot split the associated pipe;', and a Tank at 0.4 gives 'On
            // top of a tank;'.
            sExpression = $"GetWarning(!LinkID!, !DeviceCount!, !NodeType!, !Dist_To_Node!, !NodeOffset!, !LinkCount!)";
            sExpressionType = "PYTHON3";
            string sSystemValveToNodeDistance = radiusSystemValveToNode.ToString("0.000");
            sCodeBlock =
                $@"def GetWarning(LinkID, DeviceCount, NodeType, Dist_To_Node, NodeOffset, LinkCount):
                                          if (NodeType is not None and Dist_To_Node > {sSystemValveToNodeDistance} and NodeOffset >= {sSystemValveToNodeDistance}):
                                              NodeType = None
                                          if (LinkID is None):
                                              return 'Too far from pipes;'
                                          elif (DeviceCount > 0 and NodeType is None):
                                              return 'On a pipe connecting to pump or valve;'
                                          elif (NodeType is None):
                                              return 'Active'
                                          elif (Dist_To_Node > {sSystemValveToNodeDistance} and NodeOffset < {sSystemValveToNodeDistance}):
                                              return 'Cannot split the associated pipe;'
                                          elif (NodeType == 'Tank'):
                                              return 'On top of a tank;'
                                          elif (NodeType == 'Reservoir'):
                                              return 'On top of a reservoir;'
                                          elif (NodeType == 'Pump'):
                                              return 'On top of a pump;'
                                          elif (LinkCount != 2):
                                              return 'On top of a junction or valve not having 2 connecting pipes;'
                                          else: 
                                              return 'Active'";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "AssociationType";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 32);
            sExpression = $"GetAssociation(!AssociationStatus!, !NodeType!, !Dist_To_Node!)";
            sExpressionType = "PYTHON3";
            // Only Active valves get an association; it is Pipe when the valve lies on a pipe away
            // from nodes (none within the node radius), otherwise the type of the node it sits on.
            sCodeBlock =
                $@"def GetAssociation(AssociationStatus, NodeType, Dist_To_Node):
                                          if (AssociationStatus != 'Active'):
                                              return ''
                                          elif (NodeType is None or Dist_To_Node > {sSystemValveToNodeDistance}): 
                                              return 'Pipe'
                                          else:
                                              return NodeType";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            // PipeID, NodeID and Distance are the names Reference uses. PipeID takes LinkID,
            // NodeID takes the joined ModelNodeID, and Distance takes the distance to the node,
            // not to the pipe.
            sInputTable = sWorkGDBPath + $"\\SystemValve_QAQC";
            sField = "PipeID";
            sExpression = $"!LinkID!";
            sExpressionType = "PYTHON3";
            sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "NodeID";
            sExpression = $"!ModelNodeID!";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "Distance";
            sExpression = $"!Dist_To_Node!";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sInputDataset = sWorkGDBPath + $"\\SystemValve_QAQC";
            sJoinDataset = sReferenceGDBPath + "\\SystemValve";
            sFieldMapping = "";
            sField = "";
            sExpression = "ID ID";
            sExpressionType = $"NOT_UPDATE_GEOMETRY";
            // Copies the reviewed values to Reference SystemValve. It passes 'ID ID' so that rows
            // pair on ID, and NOT_UPDATE_GEOMETRY so that reference shapes stay as they are.
            await CHaProGeoDBSrv.HnAppend(sInputDataset, sJoinDataset, sFieldMapping, sField, sExpression, sExpressionType);
        }

        /// <summary>
        /// Splits links at the valves classed as lying on a pipe. Each such valve is snapped to the
        /// nearest point on its link and given an elevation interpolated along the link. The links
        /// are then cut at those points into PipeSegment_PostSplit pieces, whose IDs, check valves,
        /// lengths and minor losses are adjusted. Returns false when Link or SystemValve_QAQC is
        /// missing, and true once every step has been issued.
        /// </summary>
        public async Task<bool> SystemValveSplitPipe()
        {
            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("Link") || !dictTaskCondition.ContainsKey("SystemValve_QAQC"))
            {
                return false;
            }
            // The snapped points take the spatial reference of the model Junction class, so they
            // line up with the network.
            SpatialReference spatialRef = await CHaProGeoDBSrv.GetFeatureClassSpatialReference(CHaPrjSrv.GetPrjMapPath(), "Junction");

            string sInputDataset = sWorkGDBPath + $"\\SystemValve_QAQC";
            string sOutputDataset = sWorkGDBPath + $"\\SystemValve_QAQC_AssociatePipe";
            // Only valves with AssociationType 'Pipe' become split points. Valves on a junction or
            // valve node become boundaries in CreateExtendedNetwork instead.
            string sSelection = "AssociationType = 'Pipe'";
            string sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            string sJoinFeatures = sWorkGDBPath + $"\\Link";
            string sSearchRadius = radiusSystemValveToPipe.ToString("0.000") + " Feet";
            string sLocation = $"NEAR_FID NEAR_FID;NEAR_DIST NEAR_DIST;NEAR_X NEAR_X;NEAR_Y NEAR_Y";
            // Near adds NEAR_FID (the link's OBJECTID), NEAR_DIST, and NEAR_X and NEAR_Y, the
            // coordinates of the closest point on the link within the valve-to-pipe radius. Those
            // coordinates become the split points.
            await CHaProGeoDBSrv.HnNear(sInputDataset, sJoinFeatures, sSearchRadius, sLocation);

            string sInputTable = sInputDataset;
            string sOutputFeatureClass = sWorkGDBPath + "\\SystemValve_QAQC_PointAtLink";
            string sXField = "NEAR_X";
            string sYField = "NEAR_Y";
            // Points are built from NEAR_X and NEAR_Y, and the Near table is deleted once they
            // exist.
            await CHaProGeoDBSrv.HnXYTableToPoint(sInputTable, sOutputFeatureClass, sXField, sYField, spatialRef);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputTable);

            sInputTable = sOutputFeatureClass;
            string sJoinTable = sWorkGDBPath + "\\Link";
            sFieldMapping = "FromNodeElev \"FromNodeElev\" true true false 8 Double 0 0,First,#," + sJoinTable + ",FromNodeElev,-1,-1";
            sFieldMapping = sFieldMapping + ";ToNodeElev \"ToNodeElev\" true true false 8 Double 0 0,First,#," + sJoinTable + ",ToNodeElev,-1,-1";
            sFieldMapping = sFieldMapping + ";PipeLength \"PipeLength\" true true false 8 Double 0 0,First,#," + sJoinTable + ",Shape_Length,-1,-1";
            sFieldMapping = sFieldMapping + ";StartX \"StartX\" true true false 8 Double 0 0,First,#," + sJoinTable + ",StartX,-1,-1";
            sFieldMapping = sFieldMapping + ";StartY \"StartY\" true true false 8 Double 0 0,First,#," + sJoinTable + ",StartY,-1,-1";
            string sInField = "NEAR_FID";
            string sJoinField = "OBJECTID";
            string sFieldMappingToDrop = "FromNodeElev" + ";ToNodeElev" + ";PipeLength" + ";StartX" + ";StartY";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMappingToDrop, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);

            string sField = "ELEVATION";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "Double", 8);
            // Elevation is interpolated between the end-node elevations using the straight-line
            // distance from the link start divided by the pipe length, capped at the far end. From
            // 100 to 110 over 200, a point 50 from the start gives 102.5. A zero length keeps the
            // start elevation.
            string sExpression = "GetElevation(!FromNodeElev!,!ToNodeElev!,!PipeLength!,!NEAR_X!,!NEAR_Y!,!StartX!,!StartY!)";
            string sExpressionType = "PYTHON3";
            string sCodeBlock =
                @"def GetElevation(FromNodeElev,ToNodeElev,PipeLength,NEAR_X,NEAR_Y,StartX,StartY):
                               elev = FromNodeElev
                               if (PipeLength > 0):
                                   ratio = math.sqrt((NEAR_X-StartX)*(NEAR_X-StartX)+(NEAR_Y-StartY)*(NEAR_Y-StartY))/PipeLength
                                   elev = FromNodeElev+(ToNodeElev-FromNodeElev)*min(ratio,1)
                               return elev";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sInputDataset = sInputTable;
            sFieldMapping = "ID" + ";ELEVATION";
            sFieldMappingToDrop = "KEEP_FIELDS";
            // Only ID and ELEVATION stay on the split points. CreateExtendedNetwork turns them
            // into new nodes that take the valve ID as their node ID.
            await CHaProGeoDBSrv.HnDropField(sInputDataset, sFieldMapping, sFieldMappingToDrop);

            // These helper fields from CreateNodeLink are removed from Link. The join above needs
            // them, so running this step again requires Link to be rebuilt by CreateNodeLink
            // first.
            sInputTable = sWorkGDBPath + $"\\Link";
            sFieldMapping = "FromNodeElev" + ";ToNodeElev" + ";StartX" + ";StartY";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMapping, "DELETE_FIELDS");

            sInputDataset = sWorkGDBPath + $"\\Link";
            string sJoinDataset = sWorkGDBPath + $"\\SystemValve_QAQC_PointAtLink";
            sOutputDataset = sWorkGDBPath + $"\\Link_JoinPipeSplitSystemValve";
            sFieldMapping = "";
            string sJoinType = "CLOSEST";
            // Each link takes the ID of a valve point within 0.001 feet, and Join_Count tells
            // whether one matched. The split pieces inherit that ID, which later becomes SysVlvID
            // in LinkEx.
            sSearchRadius = distanceTolerance.ToString("0.000") + " Feet";
            string sJoinDistanceField = "";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchRadius, sJoinDistanceField);

            string sInputLineDataset = sOutputDataset;
            string sSplitPointFeatures = sWorkGDBPath + $"\\SystemValve_QAQC_PointAtLink";
            string sOutputLineDataset = sWorkGDBPath + "\\PipeSegment_PostSplit";
            sSearchRadius = distanceTolerance.ToString("0.000") + " Feet";
            // Splitting keeps every attribute on each piece and numbers the pieces of a link in
            // ORIG_SEQ. The unsplit join output is deleted afterwards.
            await CHaProGeoDBSrv.HnSplitLineAtPoint(sInputLineDataset, sSplitPointFeatures, sOutputLineDataset, sSearchRadius);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputLineDataset);

            sInputTable = sOutputLineDataset;
            sField = "NewLinkID";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 32);
            // Pieces of a link that had a valve get the LinkID plus '_$' plus their sequence
            // number, such as P12_$1 and P12_$2. Links without a valve keep their LinkID. Customer
            // points and LinkEx refer to the pieces by this NewLinkID.
            sExpression = "GetNewID(!Join_Count!,!LinkID!,!ORIG_SEQ!)";
            sExpressionType = "PYTHON3";
            sCodeBlock =
                $@"def GetNewID(Join_Count, LinkID, ORIG_SEQ):
                                   if (Join_Count > 0):
                                       return LinkID + '_$' + str(ORIG_SEQ)
                                   else:
                                       return LinkID";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "CHK_VALVE";
            // Only the first piece keeps the check valve. Pieces with an ORIG_SEQ above 1 get 0,
            // so a split pipe keeps at most one check valve.
            sExpression = "AdjustCV(!ORIG_SEQ!, !CHK_VALVE!)";
            sCodeBlock =
                $@"def AdjustCV(ORIG_SEQ, CHK_VALVE):
                                   if (ORIG_SEQ > 1):
                                       return 0
                                   else:
                                       return CHK_VALVE";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "LENGTH";
            // LENGTH and MINORLOSS are scaled by the piece's share of the original geometry. A
            // LENGTH of 100 on a 200-unit pipe gives 25 for a 50-unit piece. OrigShapeLength from
            // CreateNodeLink is the divisor.
            sExpression = "!LENGTH!*!Shape_Length!/!OrigShapeLength!";
            sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "MINORLOSS";
            sExpression = "!MINORLOSS!*!Shape_Length!/!OrigShapeLength!";
            sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);

            return true;
        }

        /// <summary>
        /// Associates each Reference customer point with the closest split pipe segment within the
        /// customer-to-pipe radius and writes PipeID, Distance and AssociationStatus back to
        /// Reference. It also adds per-segment customer and key-customer totals to
        /// PipeSegment_PostSplit. Returns false when the split has not yet produced
        /// PipeSegment_PostSplit.
        /// </summary>
        public async Task<bool> CustomerPointReviewConnectivity()
        {
            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("PipeSegment_PostSplit"))
            {
                return false;
            }
            string sInputDataset = sReferenceGDBPath + "\\CustomerPoint";
            string sOutputDataset = sWorkGDBPath + "\\CustomerPoint_Select";
            string sSelection = "";
            string sFieldMapping = "ID \"ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            // Only ID is exported, so the join output holds just the ID, the segment's NewLinkID
            // as LinkID, and Dist_To_Pipe.
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            string sJoinDataset = sWorkGDBPath + "\\PipeSegment_PostSplit";
            sOutputDataset = sWorkGDBPath + "\\CustomerPoint_QAQC";

            // Customers are matched to NewLinkID, so their PipeID names a split piece such as
            // P12_$2 rather than the model pipe.
            sFieldMapping = "ID \"ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            sFieldMapping = sFieldMapping + ";LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sJoinDataset + ",NewLinkID,0,31";

            string sJoinType = "CLOSEST";
            string sSearchDistance = radiusCustomerPointToPipe.ToString("0.000") + " Feet";
            string sJoinDistanceField = "Dist_To_Pipe";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchDistance, sJoinDistanceField);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            // The association fields are joined onto Reference CustomerPoint by ID after any old
            // copies are dropped. They are copied into PipeID, Distance and AssociationStatus and
            // then dropped again, so Reference keeps only its own fields.
            string sInputTable = sReferenceGDBPath + "\\CustomerPoint";
            string sJoinTable = sWorkGDBPath + "\\CustomerPoint_QAQC";
            sFieldMapping = "LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",LinkID,0,31";
            sJoinDistanceField = "Dist_To_Pipe";
            sFieldMapping += $";{sJoinDistanceField} \"{sJoinDistanceField}\" true true false 8 Double 0 0,First,#,{sJoinTable},{sJoinDistanceField},-1,-1";
            string sInField = "ID";
            string sJoinField = "ID";
            string sFieldMappingToDrop = "LinkID" + ";" + sJoinDistanceField;
            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMappingToDrop, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputTable = sReferenceGDBPath + "\\CustomerPoint";
            string sField = "PipeID";
            string sExpression = "!LinkID!";
            string sExpressionType = "PYTHON3";
            string sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            sField = "Distance";
            sExpression = "!Dist_To_Pipe!";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            sField = "AssociationStatus";
            // A customer with no segment within the radius is marked 'Too far from pipes;'; every
            // other customer is marked 'Active'.
            sExpression = "GetWarning(!LinkID!)";
            sCodeBlock =
                $@"def GetWarning(LinkID):
                                          if (LinkID is None):
                                              return 'Too far from pipes;'
                                          else: 
                                              return 'Active'";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            string sFieldMappingToDrop2 = "LinkID" + ";" + sJoinDistanceField;
            await CHaProGeoDBSrv.HnDropField(sInputTable, sFieldMappingToDrop2, "DELETE_FIELDS");

            sInputDataset = sReferenceGDBPath + "\\CustomerPoint";
            sOutputDataset = sWorkGDBPath + "\\CustomerPoint_AssociatePipe";
            string sStringField = "PipeID";
            // Only customers with a PipeID are dissolved. Grouping them by PipeID counts the IDs
            // and sums KeyCustomer per segment, and the totals are joined to PipeSegment_PostSplit
            // by NewLinkID.
            sSelection = $"{sStringField} IS NOT NULL AND {sStringField} <> ''";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            sOutputDataset = sWorkGDBPath + "\\CustomerPoint_DissolveByPipeID";
            string sFeatureSubtype = sStringField;
            sFieldMapping = "ID COUNT;KeyCustomer SUM";
            string sDissolveConfig = "MULTI_PART";

            await CHaProGeoDBSrv.HnDissolve(sInputDataset, sOutputDataset, sFeatureSubtype, sFieldMapping, sDissolveConfig);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputTable = sWorkGDBPath + "\\PipeSegment_PostSplit";
            sJoinTable = sOutputDataset;
            sFieldMapping = "CustomerCount \"CustomerCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",COUNT_ID,-1,-1";
            sFieldMapping = sFieldMapping + ";KeyCustomerCount \"KeyCustomerCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",SUM_KeyCustomer,-1,-1";
            sInField = "NewLinkID";
            sJoinField = "PipeID";
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);

            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            return true;
        }

        /// <summary>
        /// Builds NodeEx and LinkEx, the graph the trace runs on. NodeEx holds the model nodes plus
        /// one new node per split point, with Boundary '1' for split points and for nodes a valve
        /// sits on. LinkEx holds the split segments with their valve ID, customer totals, hydraulic
        /// attributes and end nodes found in NodeEx. It needs Node, SystemValve_QAQC and the split
        /// points, and it reads the totals CustomerPointReviewConnectivity adds.
        /// </summary>
        public async Task<bool> CreateExtendedNetwork()
        {
            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("Node") || !dictTaskCondition.ContainsKey("SystemValve_QAQC") ||
                !dictTaskCondition.ContainsKey("SystemValve_QAQC_PointAtLink"))
            {
                return false;
            }
            string sInputDataset = sWorkGDBPath + "\\Node";
            string sOutputDataset = sWorkGDBPath + "\\Node_FromModel";
            string sSelection = "";
            // Model nodes keep their ID twice. ExNodeID is the graph ID the trace uses. NodeID
            // stays null for split points, which marks them apart after the merge.
            string sFieldMapping = "ExNodeID \"ExNodeID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";NodeID \"NodeID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";NodeType \"NodeType\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeType,0,31";
            sFieldMapping = sFieldMapping + ";Elevation \"Elevation\" true true false 8 Double 0 0,First,#," + sInputDataset + ",ELEVATION,-1,-1";
            sFieldMapping = sFieldMapping + ";BaseDemand \"BaseDemand\" true true false 8 Double 0 0,First,#," + sInputDataset + ",BaseDemand,-1,-1";
            sFieldMapping = sFieldMapping + ";LinkCount \"LinkCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",LinkCount,-1,-1";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sWorkGDBPath + "\\SystemValve_QAQC";
            sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC_TopOfNode";
            // Valves classed as sitting on a Junction or Valve node are joined onto that node by
            // NodeID as AlternateID. That mark makes the node a boundary.
            sSelection = "AssociationType = 'Junction' OR AssociationType = 'Valve'";
            sFieldMapping = "ID \"ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            sFieldMapping = sFieldMapping + ";NodeID \"NodeID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";NodeType \"NodeType\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeType,0,31";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            string sInputTable = sWorkGDBPath + "\\Node_FromModel";
            string sJoinTable = sWorkGDBPath + "\\SystemValve_QAQC_TopOfNode";
            sFieldMapping = "AlternateID \"AlternateID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",ID,0,31";
            string sField = "AlternateID";
            string sInField = "NodeID";
            string sJoinField = "NodeID";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputDataset = sWorkGDBPath + "\\SystemValve_QAQC_PointAtLink";
            sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC_PipeSplit";
            sSelection = "";
            // Split points become nodes whose ExNodeID is the valve ID and whose Elevation is the
            // interpolated value.
            sFieldMapping = "ExNodeID \"ExNodeID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            sFieldMapping = sFieldMapping + ";Elevation \"Elevation\" true true false 8 Double 0 0,First,#," + sInputDataset + ",ELEVATION,-1,-1";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            string sInputDatasets = sWorkGDBPath + "\\Node_FromModel";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\SystemValve_QAQC_PipeSplit";
            sOutputDataset = sWorkGDBPath + "\\NodeEx";
            sFieldMapping = "";
            string sJoinOperation = "AUTOMATIC";
            // Merging the model nodes and the split points gives NodeEx. The source field and both
            // inputs are removed afterwards.
            await CHaProGeoDBSrv.HnMerge(sInputDatasets, sOutputDataset, sFieldMapping, sJoinOperation);

            sField = "MERGE_SRC";
            await CHaProGeoDBSrv.HnDropField(sOutputDataset, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDatasets);

            sInputDataset = sOutputDataset;
            // IsolationAreaID starts empty on every node, ready for the trace to fill.
            sField = "IsolationAreaID";
            await CHaProGeoDBSrv.HnDropField(sInputDataset, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputDataset, sField, "TEXT", 32);

            sField = "Boundary";
            await CHaProGeoDBSrv.HnDropField(sInputDataset, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputDataset, sField, "TEXT", 32);

            string sExpression = "SetBoundary(!NodeID!, !AlternateID!)";
            string sExpressionType = "PYTHON3";
            // Boundary is '1' for split points (no NodeID) and for model nodes that carry a valve
            // ID, and '0' otherwise. The trace treats '1' nodes as the edges of isolation areas.
            string sCodeBlock = @"def SetBoundary(NodeID, AlternateID):
                                          if (NodeID is None):
                                              return '1'
                                          elif (AlternateID is None): 
                                              return '0'
                                          else:
                                              return '1'";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);
            
            // LinkEx copies the split segments. ExLinkID is the NewLinkID, LinkID is the model
            // pipe, and SysVlvID is the valve ID from the split join; customer totals and
            // hydraulic fields come along.
            sInputDataset = sWorkGDBPath + "\\PipeSegment_PostSplit";
            sOutputDataset = sWorkGDBPath + "\\LinkEx";
            sSelection = "";
            sFieldMapping = "ExLinkID \"ExLinkID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NewLinkID,0,31";
            sFieldMapping = sFieldMapping + ";LinkID \"LinkID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",LinkID,0,31";
            sFieldMapping = sFieldMapping + ";SysVlvID \"SysVlvID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ID,0,31";
            sFieldMapping = sFieldMapping + ";CustomerCount \"CustomerCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",CustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";KeyCustomerCount \"KeyCustomerCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",KeyCustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";LENGTH \"LENGTH\" true true false 8 Double 0 0,First,#," + sInputDataset + ",LENGTH,-1,-1";
            sFieldMapping = sFieldMapping + ";DIAMETER \"DIAMETER\" true true false 8 Double 0 0,First,#," + sInputDataset + ",DIAMETER,-1,-1";
            sFieldMapping = sFieldMapping + ";ROUGHNESS \"ROUGHNESS\" true true false 8 Double 0 0,First,#," + sInputDataset + ",ROUGHNESS,-1,-1";
            sFieldMapping = sFieldMapping + ";MINORLOSS \"MINORLOSS\" true true false 8 Double 0 0,First,#," + sInputDataset + ",MINORLOSS,-1,-1";
            sFieldMapping = sFieldMapping + ";CHK_VALVE \"CHK_VALVE\" true true false 2 Short 0 0,First,#," + sInputDataset + ",CHK_VALVE,-1,-1";
            sFieldMapping = sFieldMapping + ";ZONE \"ZONE\" true true false 32 Text 0 0,First,#," + sInputDataset + ",ZONE,0,31";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sWorkGDBPath + "\\LinkEx";
            sOutputDataset = sWorkGDBPath + "\\LinkEx_Start";
            string sLocation = "START";
            await CHaProGeoDBSrv.HnGetVertexFromLine(sInputDataset, sOutputDataset, sLocation);

            sInputDataset = sWorkGDBPath + "\\LinkEx";
            sOutputDataset = sWorkGDBPath + "\\LinkEx_End";
            sLocation = "END";
            await CHaProGeoDBSrv.HnGetVertexFromLine(sInputDataset, sOutputDataset, sLocation);

            sInputDataset = sWorkGDBPath + "\\LinkEx_Start";
            string sJoinDataset = sWorkGDBPath + "\\NodeEx";
            sOutputDataset = sWorkGDBPath + "\\LinkEx_Start_NodeID";
            sFieldMapping = "FID_LinkEx \"FID_LinkEx\" true true false 4 Long 0 0,First,#," + sInputDataset + ",ORIG_FID,-1,-1";
            // Each segment end takes the ExNodeID of the closest NodeEx node. That covers the
            // model nodes and also the split points that now end the pieces.
            sFieldMapping = sFieldMapping + ";FromNodeID \"FromNodeID\" true true false 32 Text 0 0,First,#," + sJoinDataset + ",ExNodeID,0,31";
            string sJoinType = "CLOSEST";
            // Ends are matched to nodes within the node radius; an end with no node nearby leaves
            // its ID empty and the trace skips that link.
            string sSearchRadius = radiusSystemValveToNode.ToString("0.000") + " Feet";
            string sJoinDistanceField = "Dist_To_Node";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchRadius, sJoinDistanceField);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sWorkGDBPath + "\\LinkEx_End";
            sJoinDataset = sWorkGDBPath + "\\NodeEx";
            sOutputDataset = sWorkGDBPath + "\\LinkEx_End_NodeID";
            sFieldMapping = "FID_LinkEx \"FID_LinkEx\" true true false 4 Long 0 0,First,#," + sInputDataset + ",ORIG_FID,-1,-1";
            sFieldMapping = sFieldMapping + ";ToNodeID \"ToNodeID\" true true false 32 Text 0 0,First,#," + sJoinDataset + ",ExNodeID,0,31";
            sJoinType = "CLOSEST";
            sSearchRadius = radiusSystemValveToNode.ToString("0.000") + " Feet";
            sJoinDistanceField = "Dist_To_Node";
            await CHaProGeoDBSrv.HnSpatialJoin(sInputDataset, sJoinDataset, sOutputDataset, sFieldMapping, sJoinType, sSearchRadius, sJoinDistanceField);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputTable = sWorkGDBPath + "\\LinkEx";
            sJoinTable = sWorkGDBPath + "\\LinkEx_Start_NodeID";
            sFieldMapping = "FromNodeID \"FromNodeID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",FromNodeID,0,31";
            sInField = "OBJECTID";
            sJoinField = "FID_LinkEx";
            // End-node IDs are joined onto LinkEx by OBJECTID, matched to the ORIG_FID of each
            // vertex.
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputTable = sWorkGDBPath + "\\LinkEx";
            sJoinTable = sWorkGDBPath + "\\LinkEx_End_NodeID";
            sFieldMapping = "ToNodeID \"ToNodeID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",ToNodeID,0,31";
            sInField = "OBJECTID";
            sJoinField = "FID_LinkEx";
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sField = "IsolationAreaID";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 32);
            sField = "Boundary";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(sInputTable, sField, "TEXT", 32);
            // A link is marked as a provisional boundary when it carries a valve ID from the
            // split. TraceIsolationArea later rewrites Boundary on every link it loads.
            sExpression = "SetBoundary(!SysVlvID!)";
            sExpressionType = "PYTHON3";
            sCodeBlock = @"def SetBoundary(SysVlvID):
                                          if (SysVlvID is None):
                                              return '0'
                                          else:
                                              return '1'";
            await CHaProGeoDBSrv.HnCalculateField2(sInputTable, sField, sExpression, sExpressionType, sCodeBlock);
            return true;
        }

        /// <summary>
        /// Groups the extended network into isolation areas by breadth-first search, with boundary
        /// nodes acting as walls. It loads nodes and links, builds an adjacency list, marks
        /// boundary links and assigns group numbers. It then writes 'IA-' plus the group to
        /// IsolationAreaID on nodes and links, and writes the boundary flag to links. Returns false
        /// when Work.gdb lacks NodeEx or LinkEx, or when no node or no link loads.
        /// </summary>
        public async Task<bool> TraceIsolationArea(string sPathGDB, string sNode, string sLink)
        {
            string sNodeIDField = "ExNodeID";
            string sLinkIDField = "ExLinkID";
            string sBoundaryField = "Boundary";
            string sFromNodeIDField = "FromNodeID";
            string sToNodeIDField = "ToNodeID";
            string sGroupField = "IsolationAreaID";
            string sPrefix = "IA-";

            List<NodeInfo> nodes = new List<NodeInfo>();
            List<LinkInfo> links = new List<LinkInfo>();
            Dictionary<string, int> dictNodes = new Dictionary<string, int>();

            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("NodeEx") || !dictTaskCondition.ContainsKey("LinkEx"))
            {
                return false;
            }
            // Reading uses recycling cursors on the worker thread, which is enough because each
            // row's values are copied out before the next MoveNext.
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                FileGeodatabaseConnectionPath fileGDBConnectionPath = new FileGeodatabaseConnectionPath(new Uri(sPathGDB));
                using (ArcGIS.Core.Data.Geodatabase geodatabase = new ArcGIS.Core.Data.Geodatabase(fileGDBConnectionPath))
                {
                    using (FeatureClass fc = geodatabase.OpenDataset<FeatureClass>(sNode))
                    {
                        QueryFilter queryFilter = new QueryFilter() { WhereClause = "" };
                        using (RowCursor cursor = fc.Search(queryFilter, true))
                        {
                            int iInd = 0;
                            while (cursor.MoveNext())
                            {
                                using (Row row = cursor.Current)
                                {
                                    string sID = Convert.ToString(row[sNodeIDField]);
                                    if (!string.IsNullOrWhiteSpace(sID))
                                    {
                                        // Nodes are indexed in read order, and dictNodes maps each
                                        // ExNodeID to that index; a repeated ID makes Add throw
                                        // and ends the trace. Boundary is stored as the text '1'
                                        // or '0' and is converted to 1 or 0 here.
                                        nodes.Add(new NodeInfo(sID, false, Convert.ToInt32(row[sBoundaryField]) == 1));
                                        dictNodes.Add(sID, iInd);
                                        iInd++;
                                    }
                                }
                            }
                        }
                    }
                    using (FeatureClass fc = geodatabase.OpenDataset<FeatureClass>(sLink))
                    {
                        QueryFilter queryFilter = new QueryFilter() { WhereClause = "" };
                        using (RowCursor cursor = fc.Search(queryFilter, true))
                        {
                            while (cursor.MoveNext())
                            {
                                using (Row row = cursor.Current)
                                {
                                    // Every link endpoint must exist in dictNodes; a link whose
                                    // FromNodeID or ToNodeID has no matching NodeEx row is skipped,
                                    // so LinkEx must be built from the same NodeEx that is read here.
                                    string sFrom = Convert.ToString(row[sFromNodeIDField]);
                                    string sTo = Convert.ToString(row[sToNodeIDField]);
                                    if (dictNodes.TryGetValue(sFrom, out int iFrom) && dictNodes.TryGetValue(sTo, out int iTo))
                                        links.Add(new LinkInfo(Convert.ToString(row[sLinkIDField]), iFrom, iTo));
                                }
                            }
                        }
                    }
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);
            int iNodes = nodes.Count();
            int iLinks = links.Count();

            // The non-short-circuit | evaluates both counts and gives the same result as ||: no
            // nodes or no links ends the trace.
            if (iNodes <= 0 | iLinks <= 0)
            {
                return false;
            }

            // Each link is added to the lists of both end nodes, and each entry pairs the link
            // with the node at its other end, so the graph is undirected.
            List<AdjLinkNode>[] lstAdjLinkNode = Enumerable.Range(0, iNodes).Select(x => new List<AdjLinkNode>()).ToArray();
            for (int i = 0; i < iNodes; i++)
            {
                nodes[i].listAdjLinkNode = lstAdjLinkNode[i];
            }
            for (int i = 0; i < iLinks; i++)
            {
                int a = links[i].from;
                int b = links[i].to;
                lstAdjLinkNode[a].Add(new AdjLinkNode()
                {
                    link = links[i],
                    node = nodes[b]
                });
                lstAdjLinkNode[b].Add(new AdjLinkNode()
                {
                    link = links[i],
                    node = nodes[a]
                });
            }
            // A boundary node with exactly two links, such as a valve splitting a pipe, marks both
            // of them as boundary links. A boundary node with one or three links marks none.
            for (int i = 0; i < iNodes; i++)
            {
                if (nodes[i].bIsBoundary && nodes[i].listAdjLinkNode.Count == 2)
                {
                    foreach (AdjLinkNode adj in nodes[i].listAdjLinkNode)
                    {
                        adj.link.bIsBoundary = true;
                    }
                }
            }
            // setNotVisitedNodes keeps read order, so seeds are taken in the order the nodes were
            // loaded, and group numbers follow that order.
            Queue<NodeInfo> queue = new Queue<NodeInfo>();
            List<NodeInfo> setNotVisitedNodes = new List<NodeInfo>();
            for (int i = 0; i < iNodes; i++)
            {
                setNotVisitedNodes.Add(nodes[i]);
            }
            // Groups start at 1, and 0 remains for anything no search reached. Boundary nodes are
            // skipped as seeds and never receive a group.
            int iCurGroup = 0;
            while (setNotVisitedNodes.Count != 0)
            {
                NodeInfo node = setNotVisitedNodes[0];
                if (node.bIsBoundary)
                {
                    setNotVisitedNodes.Remove(node);
                    continue;
                }
                iCurGroup++;
                queue.Enqueue(node);
                setNotVisitedNodes.Remove(node);
                // The search spreads only through non-boundary nodes. Each link of a reached node
                // takes the current group when first touched. Take the chain A-B-V-C, where V is a
                // boundary node. A and B form group 1, so the links A-B and B-V are in group 1. C
                // is then seeded as group 2, and the link V-C is in group 2.
                while (queue.Count != 0)
                {
                    NodeInfo u = queue.Dequeue();
                    if (u.bIsBoundary)
                    {
                        continue;
                    }
                    u.group = iCurGroup;
                    foreach (AdjLinkNode adj in u.listAdjLinkNode)
                    {
                        if (!adj.link.bVisited)
                        {
                            adj.link.group = iCurGroup;
                            adj.link.bVisited = true;
                        }
                        if ((!adj.node.bIsBoundary) && (!adj.node.bVisited))
                        {
                            queue.Enqueue(adj.node);
                            setNotVisitedNodes.Remove(adj.node);
                        }
                        if (!adj.node.bIsBoundary)
                        {
                            adj.node.group = iCurGroup;
                        }
                    }
                    u.bVisited = true;
                }
            }
            // Links between two boundary nodes are never reached by the search, so each gets a
            // fresh group of its own. With three groups found, the first such link becomes group
            // 4.
            for (int i = 0; i < iLinks; i++)
            {
                int a = links[i].from;
                int b = links[i].to;
                if (nodes[b].bIsBoundary && nodes[a].bIsBoundary)
                {
                    iCurGroup++;
                    links[i].group = iCurGroup;
                }
            }
            // Both passes read the same classes, so every non-empty ExNodeID met during the write
            // has an entry in nodeDict.
            Dictionary<string, NodeInfo> nodeDict = nodes.ToDictionary(x => x.id, x => x);
            Dictionary<string, LinkInfo> linkDict = links.ToDictionary(x => x.id, x => x);

            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                using (ArcGIS.Core.Data.Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sPathGDB))))
                using (FeatureClass featureClass = geodatabase.OpenDataset<FeatureClass>(sNode))
                {
                    FeatureClassDefinition defn = featureClass.GetDefinition();
                    int idIndex = defn.FindField(sNodeIDField);
                    int groupIndex = defn.FindField(sGroupField);
                    // Rows are changed inside an EditOperation callback. SaveEditsAsync then saves
                    // the project's edits, so the groups persist in the geodatabase.
                    ArcGIS.Desktop.Editing.EditOperation editOperation = new ArcGIS.Desktop.Editing.EditOperation();
                    editOperation.Callback(context =>
                    {
                        using (RowCursor cursor = featureClass.Search(null, false))
                        {
                            while (cursor.MoveNext())
                            {
                                using (Feature feature = (Feature)cursor.Current)
                                {
                                    // Rows with a null or empty ExNodeID were not loaded, so they
                                    // are skipped here as well.
                                    if (feature[idIndex] == null)
                                        continue;
                                    string sID = feature[idIndex] as string;
                                    if (sID.Length == 0)
                                        continue;
                                    context.Invalidate(feature);
                                    // Only nodes with a group above 0 get an ID; group 2 is
                                    // written as IA-2. Boundary nodes keep the empty
                                    // IsolationAreaID that CreateExtendedNetwork added.
                                    if (nodeDict[sID].group > 0)
                                        feature[groupIndex] = sPrefix + nodeDict[sID].group.ToString();
                                    feature.Store();
                                    context.Invalidate(feature);
                                }
                            }
                        }
                    }, featureClass);
                    editOperation.Execute();
                    await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                using (ArcGIS.Core.Data.Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sPathGDB))))
                using (FeatureClass featureClass = geodatabase.OpenDataset<FeatureClass>(sLink))
                {
                    FeatureClassDefinition defn = featureClass.GetDefinition();
                    int idIndex = defn.FindField(sLinkIDField);
                    int groupIndex = defn.FindField(sGroupField);
                    int boundaryIndex = defn.FindField(sBoundaryField);
                    ArcGIS.Desktop.Editing.EditOperation editOperation = new ArcGIS.Desktop.Editing.EditOperation();
                    editOperation.Callback(context =>
                    {
                        using (RowCursor cursor = featureClass.Search(null, false))
                        {
                            while (cursor.MoveNext())
                            {
                                using (Feature feature = (Feature)cursor.Current)
                                {
                                    if (feature[idIndex] == null)
                                        continue;
                                    string sID = feature[idIndex] as string;
                                    if (sID.Length == 0)
                                        continue;
                                    // A link that was not loaded, because an end was missing from
                                    // the node map, is skipped and keeps its earlier values.
                                    if (!linkDict.ContainsKey(sID))
                                        continue;
                                    context.Invalidate(feature);
                                    // Every loaded link is written, including untraced ones whose group
                                    // is 0, which stores "IA-0"; links are looked up by ExLinkID
                                    // and a duplicate ID would already have failed in
                                    // ToDictionary.
                                    feature[groupIndex] = sPrefix + linkDict[sID].group.ToString();
                                    // Boundary is rewritten from the trace, so only links at
                                    // two-link boundary nodes stay '1'. This replaces the
                                    // valve-based flag set in CreateExtendedNetwork.
                                    feature[boundaryIndex] = (linkDict[sID].bIsBoundary) ? "1" : "0";
                                    feature.Store();
                                    context.Invalidate(feature);
                                }
                            }
                        }
                    }, featureClass);
                    editOperation.Execute();
                    await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);

            return true;
        }

        /// <summary>
        /// Turns the traced groups into isolation-area records. Nodes are dissolved by
        /// IsolationAreaID for node counts and demand, and links for pipe, valve and customer
        /// totals, a length-weighted diameter and a zone. The combined class replaces the rows of
        /// Reference IsolationArea. Split segments are then tagged with their area for Reference
        /// PipeSegment, and each system valve gets totals for the areas it touches plus
        /// IsolationAreaUS and IsolationAreaDS. Returns false when any needed Work.gdb class is
        /// missing.
        /// </summary>
        public async Task<bool> CreateIsolationArea()
        {
            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("NodeEx") || !dictTaskCondition.ContainsKey("LinkEx") || !dictTaskCondition.ContainsKey("SystemValve_QAQC_PointAtLink")
                || !dictTaskCondition.ContainsKey("SystemValve_QAQC") || !dictTaskCondition.ContainsKey("PipeSegment_PostSplit"))
            {
                return false;
            }
            string sInputDataset = sWorkGDBPath + "\\NodeEx";
            string sOutputDataset = sWorkGDBPath + "\\NodeEx_IsolationArea";
            string sField = $"IsolationAreaID";
            // Nodes without an area, including boundary nodes whose ID stayed empty, are left out,
            // and the value '-1' is excluded as well.
            string sSelection = $"{sField} IS NOT NULL AND {sField} <> '' AND {sField} <> '-1'";
            string sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            sOutputDataset = sWorkGDBPath + "\\NodeEx_DissolveByIsolationArea";
            string sFeatureSubtype = sField;
            sFieldMapping = "ExNodeID COUNT;BaseDemand SUM";
            string sDissolveConfig = "MULTI_PART";

            await CHaProGeoDBSrv.HnDissolve(sInputDataset, sOutputDataset, sFeatureSubtype, sFieldMapping, sDissolveConfig);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sWorkGDBPath + "\\LinkEx";
            sOutputDataset = sWorkGDBPath + "\\LinkEx_IsolationArea";
            sField = $"IsolationAreaID";
            sSelection = $"{sField} IS NOT NULL AND {sField} <> ''";
            sFieldMapping = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            sInputDataset = sOutputDataset;
            // LengthDiameter is length times diameter. Summed per area and divided by the area's
            // total length, it gives a length-weighted mean diameter. For example, 100 of diameter
            // 6 and 300 of diameter 8 give 3000 over 400, which is 7.5.
            sField = $"LengthDiameter";
            await CHaProGeoDBSrv.HnAddField(sInputDataset, sField, "DOUBLE", 8);
            string sExpression = "!Shape_Length!*!DIAMETER!";
            string sExpressionType = "PYTHON3";
            string sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);
            sOutputDataset = sWorkGDBPath + $"\\LinkEx_DissolveByIsolationArea";
            sFeatureSubtype = "IsolationAreaID";
            // Per area, the ExLinkID count becomes PipeCount and the SysVlvID count, which counts
            // only links carrying a valve ID, becomes ValveCount. The customer and key-customer
            // sums, the LengthDiameter sum and the first ZONE seen are kept too.
            sFieldMapping = "ExLinkID COUNT;SysVlvID COUNT;CustomerCount SUM;KeyCustomerCount SUM;LengthDiameter SUM;ZONE FIRST";
            sDissolveConfig = "MULTI_PART";

            await CHaProGeoDBSrv.HnDissolve(sInputDataset, sOutputDataset, sFeatureSubtype, sFieldMapping, sDissolveConfig);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sOutputDataset;
            sField = $"AverageDiameter";
            await CHaProGeoDBSrv.HnAddField(sInputDataset, sField, "DOUBLE", 8);
            sExpression = "!SUM_LengthDiameter!/!Shape_Length!";
            sCodeBlock = "";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);

            // Node counts and base demand are joined on by IsolationAreaID, and the node dissolve
            // is then deleted.
            string sInputTable = sOutputDataset;
            string sJoinTable = sWorkGDBPath + $"\\NodeEx_DissolveByIsolationArea";
            sFieldMapping = "NodeCount \"NodeCount\" true true false 4 Long 0 0,First,#," + sJoinTable + ",COUNT_ExNodeID,-1,-1";
            sFieldMapping = sFieldMapping + ";BaseDemand \"BaseDemand\" true true false 8 Double 0 0,First,#," + sJoinTable + ",SUM_BaseDemand,-1,-1";
            string sInField = "IsolationAreaID";
            string sJoinField = "IsolationAreaID";
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);

            sInputDataset = sInputTable;
            // The joined dissolve is copied into Work.gdb IsolationArea with its final field
            // names. TotalPipeLength is the length of the dissolved shape.
            sOutputDataset = sWorkGDBPath + "\\IsolationArea";
            sSelection = "";
            sFieldMapping = "IsolationAreaID \"IsolationAreaID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",IsolationAreaID,0,31";
            sFieldMapping = sFieldMapping + ";CustomerCount \"CustomerCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",SUM_CustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";KeyCustomerCount \"KeyCustomerCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",SUM_KeyCustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";ValveCount \"ValveCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",COUNT_SysVlvID,-1,-1";
            sFieldMapping = sFieldMapping + ";PipeCount \"PipeCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",COUNT_ExLinkID,-1,-1";
            sFieldMapping = sFieldMapping + ";AverageDiameter \"AverageDiameter\" true true false 8 Double 0 0,First,#," + sInputDataset + ",AverageDiameter,-1,-1";
            sFieldMapping = sFieldMapping + ";TotalPipeLength \"TotalPipeLength\" true true false 8 Double 0 0,First,#," + sInputDataset + ",Shape_Length,-1,-1";
            sFieldMapping = sFieldMapping + ";NodeCount \"NodeCount\" true true false 4 Long 0 0,First,#," + sInputDataset + ",NodeCount,-1,-1";
            sFieldMapping = sFieldMapping + ";BaseDemand \"BaseDemand\" true true false 8 Double 0 0,First,#," + sInputDataset + ",BaseDemand,-1,-1";
            sFieldMapping = sFieldMapping + ";ZONE \"ZONE\" true true false 32 Text 0 0,First,#," + sInputDataset + ",FIRST_ZONE,0,31";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputDataset = sWorkGDBPath + "\\IsolationArea";
            string sTargetDataset = sReferenceGDBPath + "\\IsolationArea";
            // Reference IsolationArea is emptied before the append, so it holds only this run's
            // areas. The field map renames fields to the reference schema, for example
            // AverageDiameter to AveragePipeDiameter and ZONE to PressureZone.
            await CHaProGeoDBSrv.HnDeleteRows(sTargetDataset);
            sFieldMapping = "ID \"Isolation Area ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",IsolationAreaID,0,31";
            sFieldMapping = sFieldMapping + ";CustomerCount \"Customer Count\" true true false 4 Long 0 0,First,#," + sInputDataset + ",CustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";KeyCustomerCount \"Key Customer Count\" true true false 4 Long 0 0,First,#," + sInputDataset + ",KeyCustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";ValveCount \"Valve Count\" true true false 4 Long 0 0,First,#," + sInputDataset + ",ValveCount,-1,-1";
            sFieldMapping = sFieldMapping + ";PipeCount \"Pipe Count\" true true false 4 Long 0 0,First,#," + sInputDataset + ",PipeCount,-1,-1";
            sFieldMapping = sFieldMapping + ";AveragePipeDiameter \"Average Pipe Diameter\" true true false 8 Double 0 0,First,#," + sInputDataset + ",AverageDiameter,-1,-1";
            sFieldMapping = sFieldMapping + ";TotalPipeLength \"Total Pipe Length\" true true false 8 Double 0 0,First,#," + sInputDataset + ",TotalPipeLength,-1,-1";
            sFieldMapping = sFieldMapping + ";NodeCount \"Node Count\" true true false 4 Long 0 0,First,#," + sInputDataset + ",NodeCount,-1,-1";
            sFieldMapping = sFieldMapping + ";BaseDemand \"Isolated Base Demand\" true true false 8 Double 0 0,First,#," + sInputDataset + ",BaseDemand,-1,-1";
            sFieldMapping = sFieldMapping + ";PressureZone \"Pressure Zone\" true true false 64 Text 0 0,First,#," + sInputDataset + ",ZONE,0,31";
            sField = "";
            sExpression = "";
            sExpressionType = "NOT_UPDATE_GEOMETRY";
            await CHaProGeoDBSrv.HnAppend(sInputDataset, sTargetDataset, sFieldMapping, sField, sExpression, sExpressionType);

            // Split segments take their area from LinkEx by matching NewLinkID to ExLinkID. They
            // then replace every row of Reference PipeSegment with the segment geometry, ID, model
            // pipe ID and area.
            sInputTable = sWorkGDBPath + "\\PipeSegment_PostSplit";
            sJoinTable = sWorkGDBPath + "\\LinkEx";
            sFieldMapping = "IsolationAreaID \"IsolationAreaID\" true true false 32 Text 0 0,First,#," + sJoinTable + ",IsolationAreaID,0,31";
            sInField = "NewLinkID";
            sJoinField = "ExLinkID";
            string sTargetField = "IsolationAreaID";
            await CHaProGeoDBSrv.HnDropField(sInputTable, sTargetField, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);

            sInputDataset = sInputTable;
            sTargetDataset = sReferenceGDBPath + "\\PipeSegment";
            await CHaProGeoDBSrv.HnDeleteRows(sTargetDataset);
            sFieldMapping = "ID \"Pipe Segment ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NewLinkID,0,31";
            sFieldMapping = sFieldMapping + ";PipeID \"Model Pipe ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",LinkID,0,31";
            sFieldMapping = sFieldMapping + ";IsolationAreaID \"Isolation Area ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",IsolationAreaID,0,31";
            sField = "";
            sExpression = "";
            sExpressionType = "UPDATE_GEOMETRY";
            await CHaProGeoDBSrv.HnAppend(sInputDataset, sTargetDataset, sFieldMapping, sField, sExpression, sExpressionType);

            sInputDataset = sWorkGDBPath + "\\NodeEx";
            // A valve that sits on a node is represented by that node, with AlternateID as the
            // valve ID. These are merged with the split points, so every valve has a point to
            // intersect with the areas.
            sOutputDataset = sWorkGDBPath + "\\SystemValve_TopOfNode";
            sField = "AlternateID";
            sSelection = $"{sField} IS NOT NULL AND {sField} <> ''";
            sFieldMapping = "ID \"Valve ID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",AlternateID,0,31";
            sFieldMapping = sFieldMapping + ";NodeID \"NodeID\" true true false 32 Text 0 0,First,#," + sInputDataset + ",NodeID,0,31";
            sFieldMapping = sFieldMapping + ";Elevation \"Elevation\" true true false 8 Double 0 0,First,#," + sInputDataset + ",ELEVATION,-1,-1";
            await CHaProGeoDBSrv.HnExportFeatures(sInputDataset, sOutputDataset, sSelection, sFieldMapping);

            string sInputDatasets = sWorkGDBPath + "\\SystemValve_TopOfNode";
            sInputDatasets = sInputDatasets + ";" + sWorkGDBPath + "\\SystemValve_QAQC_PointAtLink";
            sOutputDataset = sWorkGDBPath + "\\SystemValve_QAQC_Boundary";
            sFieldMapping = "";
            string sJoinOperation = "AUTOMATIC";
            await CHaProGeoDBSrv.HnMerge(sInputDatasets, sOutputDataset, sFieldMapping, sJoinOperation);

            sField = "MERGE_SRC";
            await CHaProGeoDBSrv.HnDropField(sOutputDataset, sField, "DELETE_FIELDS");

            sInputDataset = sWorkGDBPath + "\\SystemValve_TopOfNode";
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            // Intersecting the valve points with the areas and dissolving by valve ID sums the
            // totals of every area a valve touches and concatenates their IDs. The result is
            // joined onto SystemValve_QAQC by ID.
            sInputDatasets = $"'{sWorkGDBPath}\\SystemValve_QAQC_Boundary'" + " #; " + $"'{sWorkGDBPath}\\IsolationArea'" + " #";
            sOutputDataset = sWorkGDBPath + $"\\SystemValve_IsolationArea_Intersect";
            await CHaProGeoDBSrv.HnIntersect(sInputDatasets, sOutputDataset);

            sInputDataset = sOutputDataset;
            sOutputDataset = sWorkGDBPath + $"\\IsolationArea_DissolveBySysVlv";
            sFeatureSubtype = "ID";
            sFieldMapping = "CustomerCount SUM;KeyCustomerCount SUM;PipeCount SUM;NodeCount SUM;BaseDemand SUM;IsolationAreaID CONCATENATE";
            sDissolveConfig = "MULTI_PART";

            await CHaProGeoDBSrv.HnDissolve(sInputDataset, sOutputDataset, sFeatureSubtype, sFieldMapping, sDissolveConfig);
            await CHaProGeoDBSrv.HnDeleteDataset(sInputDataset);

            sInputTable = sWorkGDBPath + $"\\SystemValve_QAQC";
            sField = "CustomerCount;KeyCustomerCount;NodeCount;PipeCount;BaseDemand";
            // Earlier totals are dropped first, so a rerun replaces them.
            await CHaProGeoDBSrv.HnDropField(sInputTable, sField, "DELETE_FIELDS");
            sJoinTable = sOutputDataset;
            sFieldMapping = "CustomerCount \"Combined Customer Count\" true true false 4 Long 0 0,First,#," + sJoinTable + ",SUM_CustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";KeyCustomerCount \"Combined Key Customer Count\" true true false 4 Long 0 0,First,#," + sJoinTable + ",SUM_KeyCustomerCount,-1,-1";
            sFieldMapping = sFieldMapping + ";NodeCount \"Combined Valve Count\" true true false 4 Long 0 0,First,#," + sJoinTable + ",SUM_NodeCount,-1,-1";
            sFieldMapping = sFieldMapping + ";PipeCount \"Combined Pipe Count\" true true false 4 Long 0 0,First,#," + sJoinTable + ",SUM_PipeCount,-1,-1";
            sFieldMapping = sFieldMapping + ";BaseDemand \"Combined Isolated Base Demand\" true true false 8 Double 0 0,First,#," + sJoinTable + ",SUM_BaseDemand,-1,-1";
            sFieldMapping = sFieldMapping + ";IsolationAreas \"IsolationAreas\" true true false 255 Text 0 0,First,#," + sJoinTable + ",CONCATENATE_IsolationAreaID,0,254";
            sInField = "ID";
            sJoinField = "ID";
            await CHaProGeoDBSrv.HnJoinField(sInputTable, sInField, sJoinTable, sJoinField, sFieldMapping);

            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable);
            sInputDataset = sInputTable;
            sField = "IsolationAreaUS";
            sExpression = "SetIsolationAreaUS(!IsolationAreas!)";
            sExpressionType = "PYTHON3";
            // IsolationAreaUS takes the first ID of the comma-separated list, and IsolationAreaDS
            // takes the second, or '' when there is only one. 'IA-3,IA-7' gives IA-3 and IA-7,
            // while 'IA-3' gives IA-3 and ''. Any third ID is not kept.
            sCodeBlock =
                $@"def SetIsolationAreaUS(IsolationAreas):
                                          if (IsolationAreas is not None and ',' in IsolationAreas):
                                              return IsolationAreas.split(',')[0]
                                          else:
                                              return IsolationAreas";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "IsolationAreaDS";
            sExpression = "SetIsolationAreaDS(!IsolationAreas!)";
            sExpressionType = "PYTHON3";
            sCodeBlock =
                @"def SetIsolationAreaDS(IsolationAreas):
                                          if (IsolationAreas is not None and ',' in IsolationAreas):
                                              return IsolationAreas.split(',')[1]
                                          else:
                                              return ''";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);

            sField = "IsolationAreas";
            await CHaProGeoDBSrv.HnDropField(sInputDataset, sField, "DELETE_FIELDS");

            // PipeID, Distance and AssociationStatus are recalculated from the QAQC fields, with
            // Distance taken from Dist_To_Pipe here. The QAQC copy is then appended to Reference
            // SystemValve, paired on ID, so the new area fields reach Reference.
            sField = "PipeID";
            sExpression = $"!LinkID!";
            sExpressionType = "PYTHON3";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);
            sField = "Distance";
            sExpression = $"!Dist_To_Pipe!";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);
            sField = "AssociationStatus";
            sExpression = $"!AssociationStatus!";
            await CHaProGeoDBSrv.HnCalculateField2(sInputDataset, sField, sExpression, sExpressionType, sCodeBlock);

            sInputDataset = sWorkGDBPath + $"\\SystemValve_QAQC";
            sTargetDataset = sReferenceGDBPath + "\\SystemValve";
            sFieldMapping = "";
            sField = "";
            sExpression = "ID ID";
            sExpressionType = $"NOT_UPDATE_GEOMETRY";
            await CHaProGeoDBSrv.HnAppend(sInputDataset, sTargetDataset, sFieldMapping, sField, sExpression, sExpressionType);
            return true;
        }

        /// <summary>
        /// Writes the analysis request file from the saved configuration and the Work.gdb classes;
        /// by default it is CA.JSON beside Work.gdb. Table-like sections are stored by column: each
        /// dictionary maps a column name to a list, and entry i of every list belongs to the same
        /// row. Returns false without a Work.gdb path, when NodeEx or LinkEx is missing, or when
        /// writing fails. A class that cannot be read leaves its lists empty.
        /// </summary>
        public async Task<bool> CreateCriticalityRequestJSON(string outputFilePath = null)
        {
            if (string.IsNullOrEmpty(sWorkGDBPath))
            {
                return false;
            }
            IDictionary<string, object> dictTaskCondition = await EvaluateTaskCondition();
            if (dictTaskCondition == null || !dictTaskCondition.ContainsKey("NodeEx") || !dictTaskCondition.ContainsKey("LinkEx"))
            {
                return false;
            }
            if (string.IsNullOrEmpty(outputFilePath))
            {
                // The directory of the Work.gdb path is the criticality folder, so the file lands
                // next to Work.gdb.
                string workDir = Path.GetDirectoryName(sWorkGDBPath);
                outputFilePath = Path.Combine(workDir, "CA.JSON");
            }
            try
            {
                var config = ReadConfigurations();
                List<string> selectedIsolationAreas = null;
                string analysisTime = null;
                int? analysisDuration = null;
                double? lowPressure = null;
                double? highPressure = null;
                double? highVelocity = null;
                string runMode = null;

                if (config != null)
                {
                    if (config.SelectedIsolationAreas != null && config.SelectedIsolationAreas.Count > 0)
                    {
                        // Empty IDs are dropped from the selected areas. When none were chosen,
                        // the property stays null and is left out of the file.
                        selectedIsolationAreas = config.SelectedIsolationAreas
                            .Where(s => !string.IsNullOrEmpty(s))
                            .Select(s => s)
                            .ToList();
                    }
                    // Only the time of day of StartTime is sent, for example 06:30:00. A missing
                    // StartTime leaves AnalysisTime null, and it is left out.
                    analysisTime = config.StartTime?.ToString("HH:mm:ss");
                    analysisDuration = config.Duration;
                    lowPressure = config.LowPressure;
                    highPressure = config.HighPressure;
                    highVelocity = config.HighVelocity;
                    runMode = config.RunMode;
                }

                var isolationAreas = new Dictionary<string, List<object>>
                {
                    ["ID"] = new List<object>()
                };

                var newJunctions = new Dictionary<string, List<object>>
                {
                    ["ID"] = new List<object>(),
                    ["Elevation"] = new List<object>()
                };

                var newPipes = new Dictionary<string, List<object>>
                {
                    ["ID"] = new List<object>(),
                    ["LinkID"] = new List<object>(),
                    ["SysVlvID"] = new List<object>(),
                    ["FromNodeID"] = new List<object>(),
                    ["ToNodeID"] = new List<object>(),
                    ["LENGTH"] = new List<object>(),
                    ["DIAMETER"] = new List<object>(),
                    ["ROUGHNESS"] = new List<object>(),
                    ["MINORLOSS"] = new List<object>(),
                    ["CHK_VALVE"] = new List<object>()
                };

                var nodesIsolationArea = new Dictionary<string, List<object>>
                {
                    ["ID"] = new List<object>(),
                    ["IsolationAreaID"] = new List<object>(),
                    ["Boundary"] = new List<object>()
                };

                var linksIsolationArea = new Dictionary<string, List<object>>
                {
                    ["ID"] = new List<object>(),
                    ["IsolationAreaID"] = new List<object>(),
                    ["Boundary"] = new List<object>()
                };

                // All three classes are read in one worker-thread task. Each read has its own try,
                // so a failure in one does not stop the others.
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                {
                    using (Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sWorkGDBPath))))
                    {
                        try
                        {
                            using (FeatureClass fc = geodatabase.OpenDataset<FeatureClass>("IsolationArea"))
                            {
                                int idIndex = fc.GetDefinition().FindField("IsolationAreaID");
                                QueryFilter queryFilter = new QueryFilter() { WhereClause = "" };
                                using (RowCursor cursor = fc.Search(queryFilter, true))
                                {
                                    while (cursor.MoveNext())
                                    {
                                        using (Feature feature = (Feature)cursor.Current)
                                        {
                                            if (idIndex >= 0 && feature[idIndex] != null)
                                            {
                                                isolationAreas["ID"].Add(Convert.ToString(feature[idIndex]));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                        try
                        {
                            using (FeatureClass fc = geodatabase.OpenDataset<FeatureClass>("NodeEx"))
                            {
                                FeatureClassDefinition defn = fc.GetDefinition();
                                int idIndex = defn.FindField("ExNodeID");
                                int nodeIDIndex = defn.FindField("NodeID");
                                int elevIndex = defn.FindField("Elevation");
                                int isaIndex = defn.FindField("IsolationAreaID");
                                int boundaryIndex = defn.FindField("Boundary");
                                QueryFilter queryFilter = new QueryFilter() { WhereClause = "" };
                                using (RowCursor cursor = fc.Search(queryFilter, true))
                                {
                                    while (cursor.MoveNext())
                                    {
                                        using (Feature feature = (Feature)cursor.Current)
                                        {
                                            // New junctions are the NodeEx rows without a model
                                            // NodeID, which are the split points. A null ID or
                                            // elevation is still added, as null, so the two lists
                                            // stay the same length.
                                            if (nodeIDIndex >= 0 && feature[nodeIDIndex] == null)
                                            {
                                                if (idIndex >= 0 && feature[idIndex] != null)
                                                {
                                                    newJunctions["ID"].Add(Convert.ToString(feature[idIndex]));
                                                }
                                                else
                                                {
                                                    newJunctions["ID"].Add(null);
                                                }
                                                if (elevIndex >= 0 && feature[elevIndex] != null)
                                                {
                                                    newJunctions["Elevation"].Add(Convert.ToDouble(feature[elevIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newJunctions["Elevation"].Add(null);
                                                }
                                            }
                                            // Every NodeEx row, model or new, adds one entry to
                                            // each of the three node lists, with null where a
                                            // value is absent, so the columns stay aligned.
                                            if (idIndex >= 0 && feature[idIndex] != null)
                                            {
                                                nodesIsolationArea["ID"].Add(Convert.ToString(feature[idIndex]));
                                            }
                                            else
                                            {
                                                nodesIsolationArea["ID"].Add(null);
                                            }
                                            if (isaIndex >= 0 && feature[isaIndex] != null)
                                            {
                                                nodesIsolationArea["IsolationAreaID"].Add(Convert.ToString(feature[isaIndex]));
                                            }
                                            else
                                            {
                                                nodesIsolationArea["IsolationAreaID"].Add(null);
                                            }
                                            if (boundaryIndex >= 0 && feature[boundaryIndex] != null)
                                            {
                                                nodesIsolationArea["Boundary"].Add(Convert.ToString(feature[boundaryIndex]));
                                            }
                                            else
                                            {
                                                nodesIsolationArea["Boundary"].Add(null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                        try
                        {
                            using (FeatureClass fc = geodatabase.OpenDataset<FeatureClass>("LinkEx"))
                            {
                                FeatureClassDefinition defn = fc.GetDefinition();
                                int idIndex = defn.FindField("ExLinkID");
                                int linkIDIndex = defn.FindField("LinkID");
                                int sysVlvIDIndex = defn.FindField("SysVlvID");
                                int lengthIndex = defn.FindField("LENGTH");
                                int diameterIndex = defn.FindField("DIAMETER");
                                int roughnessIndex = defn.FindField("ROUGHNESS");
                                int minorLossIndex = defn.FindField("MINORLOSS");
                                int chkValveIndex = defn.FindField("CHK_VALVE");
                                int fromNodeIDIndex = defn.FindField("FromNodeID");
                                int toNodeIDIndex = defn.FindField("ToNodeID");
                                int isaIndex = defn.FindField("IsolationAreaID");
                                int boundaryIndex = defn.FindField("Boundary");
                                QueryFilter queryFilter = new QueryFilter() { WhereClause = "" };
                                using (RowCursor cursor = fc.Search(queryFilter, true))
                                {
                                    while (cursor.MoveNext())
                                    {
                                        using (Feature feature = (Feature)cursor.Current)
                                        {
                                            // New pipes are the LinkEx rows that carry a valve ID,
                                            // which are the pieces of split pipes. Each of their
                                            // ten columns gets exactly one value or null per row.
                                            if (sysVlvIDIndex >= 0 && feature[sysVlvIDIndex] != null)
                                            {
                                                if (idIndex >= 0 && feature[idIndex] != null)
                                                {
                                                    newPipes["ID"].Add(Convert.ToString(feature[idIndex]));
                                                }
                                                else
                                                {
                                                    newPipes["ID"].Add(null);
                                                }
                                                if (linkIDIndex >= 0 && feature[linkIDIndex] != null)
                                                {
                                                    newPipes["LinkID"].Add(Convert.ToString(feature[linkIDIndex]));
                                                }
                                                else
                                                {
                                                    newPipes["LinkID"].Add(null);
                                                }
                                                if (sysVlvIDIndex >= 0 && feature[sysVlvIDIndex] != null)
                                                {
                                                    newPipes["SysVlvID"].Add(Convert.ToString(feature[sysVlvIDIndex]));
                                                }
                                                else
                                                {
                                                    newPipes["SysVlvID"].Add(null);
                                                }
                                                if (fromNodeIDIndex >= 0 && feature[fromNodeIDIndex] != null)
                                                {
                                                    newPipes["FromNodeID"].Add(Convert.ToString(feature[fromNodeIDIndex]));
                                                }
                                                else
                                                {
                                                    newPipes["FromNodeID"].Add(null);
                                                }
                                                if (toNodeIDIndex >= 0 && feature[toNodeIDIndex] != null)
                                                {
                                                    newPipes["ToNodeID"].Add(Convert.ToString(feature[toNodeIDIndex]));
                                                }
                                                else
                                                {
                                                    newPipes["ToNodeID"].Add(null);
                                                }
                                                if (lengthIndex >= 0 && feature[lengthIndex] != null)
                                                {
                                                    newPipes["LENGTH"].Add(Convert.ToDouble(feature[lengthIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newPipes["LENGTH"].Add(null);
                                                }
                                                if (diameterIndex >= 0 && feature[diameterIndex] != null)
                                                {
                                                    newPipes["DIAMETER"].Add(Convert.ToDouble(feature[diameterIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newPipes["DIAMETER"].Add(null);
                                                }
                                                if (roughnessIndex >= 0 && feature[roughnessIndex] != null)
                                                {
                                                    newPipes["ROUGHNESS"].Add(Convert.ToDouble(feature[roughnessIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newPipes["ROUGHNESS"].Add(null);
                                                }
                                                if (minorLossIndex >= 0 && feature[minorLossIndex] != null)
                                                {
                                                    newPipes["MINORLOSS"].Add(Convert.ToDouble(feature[minorLossIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newPipes["MINORLOSS"].Add(null);
                                                }
                                                if (chkValveIndex >= 0 && feature[chkValveIndex] != null)
                                                {
                                                    // CHK_VALVE is sent as a 16-bit integer, matching
                                                    // the Short type LinkEx stores it as.
                                                    newPipes["CHK_VALVE"].Add(Convert.ToInt16(feature[chkValveIndex] ?? 0));
                                                }
                                                else
                                                {
                                                    newPipes["CHK_VALVE"].Add(null);
                                                }
                                            }
                                            if (idIndex >= 0 && feature[idIndex] != null)
                                            {
                                                linksIsolationArea["ID"].Add(Convert.ToString(feature[idIndex]));
                                            }
                                            else
                                            {
                                                linksIsolationArea["ID"].Add(null);
                                            }
                                            if (isaIndex >= 0 && feature[isaIndex] != null)
                                            {
                                                linksIsolationArea["IsolationAreaID"].Add(Convert.ToString(feature[isaIndex]));
                                            }
                                            else
                                            {
                                                linksIsolationArea["IsolationAreaID"].Add(null);
                                            }
                                            if (boundaryIndex >= 0 && feature[boundaryIndex] != null)
                                            {
                                                linksIsolationArea["Boundary"].Add(Convert.ToString(feature[boundaryIndex]));
                                            }
                                            else
                                            {
                                                linksIsolationArea["Boundary"].Add(null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                }, System.Threading.Tasks.TaskCreationOptions.None);

                // The resolver camel-cases the property names, and NullValueHandling.Ignore leaves
                // out null properties such as an unset RunMode. TimeStamp is the current UTC time
                // with milliseconds and a trailing Z.
                var rootObject = new
                {
                    AnalysisTime = analysisTime,
                    AnalysisDuration = analysisDuration,
                    LowPressure = lowPressure,
                    HighPressure = highPressure,
                    HighVelocity = highVelocity,
                    RunMode = runMode,
                    SelectedIsolationAreas = selectedIsolationAreas,
                    NewJunctions = newJunctions,
                    NewPipes = newPipes,
                    NodesIsolationArea = nodesIsolationArea,
                    LinksIsolationArea = linksIsolationArea,
                    TimeStamp = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ")
                };

                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };
                string json = JsonConvert.SerializeObject(rootObject, settings);
                // The whole file is overwritten on each call.
                File.WriteAllText(outputFilePath, json);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads CAOUT.NDJSON into a DuckDB table named hydraulic_results. The file is read from
        /// the project's .OUT folder, or from its SCENARIO subfolder for the active data set when
        /// one is set. Each simulation field is then copied into the Isolation Area layer through a
        /// temporary join on ID and IsolationAreaID. A missing folder or file shows a console
        /// warning and returns. Fields come from the static list, so PopulateReferenceLayerFields
        /// must have run or nothing is copied.
        /// </summary>
        public async Task LoadSimulationResultsNDJSON()
        {
            try
            {
                string sFullDir = CHaPrjSrv.GetPrjKey() + ".OUT";
                string sFlgScn = HxDll.ScnGetActiveDataSet((int)DSIdx.IN_CURRENT_SCENARIO);
                if (!string.IsNullOrEmpty(sFlgScn))
                {
                    sFullDir = Path.Combine(sFullDir, "SCENARIO", sFlgScn);
                    if (!Directory.Exists(sFullDir))
                    {
                        CHaSysMsg sysMsg = CMsgSrv.SysMsg("Criticality result folder is not available.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Exclamation, false, true);
                        return;
                    }
                }
                string ndjsonPath = Path.Combine(sFullDir, "CAOUT.NDJSON");
                if (!File.Exists(ndjsonPath))
                {
                    CHaSysMsg sysMsg = CMsgSrv.SysMsg($"NDJSON file not found: {ndjsonPath}", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Exclamation, false, true);
                    return;
                }
                using var progressor = new ProgressorSource("Loading simulation results from NDJSON...", false);
                await QueuedTask.Run(() =>
                {
                    using var db = new CHaDuckDatabase();
                    using var cmd = db.CreateCommand();
                    cmd.Parameters.Clear();
                    // The path is passed as a DuckDB parameter, and read_ndjson_auto infers the
                    // columns from the file. CREATE OR REPLACE means a rerun replaces the earlier
                    // results.
                    cmd.Parameters.Add(new DuckDBParameter("ndjsonPath", ndjsonPath));
                    cmd.CommandText = @"
                        CREATE OR REPLACE TABLE hydraulic_results AS
                        SELECT * FROM read_ndjson_auto($ndjsonPath);
                    ";
                    cmd.ExecuteNonQuery();
                }, progressor.Progressor);

                await QueuedTask.Run(async () =>
                {
                    // With no focus map or no 'Hydraulic Reference' group, the task returns
                    // without copying anything.
                    var map = CHaMapSrv.Instance.GetAoFocusMap();
                    if (map == null)
                        return;
                    GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Hydraulic Reference", 0, null, true);
                    if (displayGroupLayer == null)
                        return;
                    // The hydraulic_results table is opened through an ArcGIS plugin datastore
                    // using the fixed name and path given here. It is added to the group as a
                    // standalone table, so the calls below can address it by its group-qualified
                    // path.
                    using var pluginDs = new ArcGIS.Core.Data.PluginDatastore.PluginDatastore(
                        new ArcGIS.Core.Data.PluginDatastore.PluginDatasourceConnectionPath(
                            "ZentaRio_PluginDatasource",
                            new Uri("D:\\:memory:", UriKind.Absolute)));
                    using var table = pluginDs.OpenTable("hydraulic_results");
                    if (table == null) return;
                    var createParams = new StandaloneTableCreationParams(table);
                    var standAloneTable = StandaloneTableFactory.Instance.CreateStandaloneTable(createParams, displayGroupLayer);
                    FeatureLayer lyrIA = displayGroupLayer.GetLayersAsFlattenedList().Where(l => l.Name.Equals("Isolation Area", StringComparison.OrdinalIgnoreCase)).FirstOrDefault<Layer>() as FeatureLayer;
                    if (lyrIA != null)
                    {
                        string sIALayerPath = displayGroupLayer.Name + "\\" + lyrIA.Name;
                        string sAttachementPath = displayGroupLayer.Name + "\\" + table.GetName();
                        await CHaProGeoDBSrv.JoinTable(sIALayerPath, "ID", sAttachementPath, $"IsolationAreaID", true);
                        for (int i = 0; i < lstSimulationFieldsIA.Count; i++)
                        {
                            // Each field is calculated while the join is active, so
                            // IsolationArea.<field> is the layer's own column and
                            // hydraulic_results.<field> is the joined result column of the same
                            // name.
                            string sJoinField = "IsolationArea." + lstSimulationFieldsIA[i];
                            string sSourceField = $"!hydraulic_results.{lstSimulationFieldsIA[i]}!";
                            await CHaProGeoDBSrv.HnCalculateField(sIALayerPath, sJoinField, sSourceField, "PYTHON3");
                        }
                        // The join and the standalone table are removed afterwards, leaving only
                        // the copied values on the layer. Without an Isolation Area layer, the
                        // table is removed without being used.
                        await CHaProGeoDBSrv.RemoveJoin(sIALayerPath, "");
                        displayGroupLayer.RemoveStandaloneTable(standAloneTable);
                    }
                    else
                    {
                        displayGroupLayer.RemoveStandaloneTable(standAloneTable);
                    }
                }, System.Threading.Tasks.TaskCreationOptions.None);
                CMsgSrv.SysMsg("Simulation results loaded from NDJSON and registered as Plugin DataSource.", CHaMsgInfo.MsgType.Msg, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            catch (Exception ex)
            {
                string errorMsg = $"Error loading simulation results from NDJSON: {ex.Message}";
                if (ex.InnerException != null)
                    errorMsg += $"\nInner Exception: {ex.InnerException.Message}";
                CHaSysMsg sysMsg = CMsgSrv.SysMsg(errorMsg, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Exclamation, false, true);
                return;
            }
        }
    }
}
