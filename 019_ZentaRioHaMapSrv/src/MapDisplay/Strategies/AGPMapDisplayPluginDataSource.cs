/*
 * Rebuilds the map theme display on the focus map, with one feature layer per sub theme that reads
 * from a plugin datastore. UpdateMap first collects, for each ArcGIS Pro sub theme, the model
 * table indexes it joins, taken both from its configured joins and from the tables already named
 * in its lyrx file. It passes that map to the in-memory table sync. It then replaces each element
 * type's display layer with one built from the lyrx JSON after the data connection has been
 * redirected. ReplaceDataSource, GetJoinedTableCategory and GetOldOutputTable each walk the same
 * chain of dataConnection objects linked through "sourceTable".
 */
namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    using ArcGIS.Core.CIM;
    using ArcGIS.Core.Data;
    using ArcGIS.Core.Data.PluginDatastore;
    using ArcGIS.Desktop.Catalog;
    using ArcGIS.Desktop.Core.Events;
    using ArcGIS.Desktop.Editing;
    using ArcGIS.Desktop.Editing.Attributes;
    using ArcGIS.Desktop.Editing.Templates;
    using ArcGIS.Desktop.Extensions;
    using ArcGIS.Desktop.Framework;
    using ArcGIS.Desktop.Framework.Contracts;
    using ArcGIS.Desktop.Framework.Events;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using ArcGIS.Desktop.Mapping.Events;
    using Obvebex.Common;
    using Obvebex.Common.Core;
    using Obvebex.Common.Interfaces;
    using Obvebex.DataAccess;
    using ZentaRio.HaLiveDataSrv;
    using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
    using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
    using ZentaRio.HaMapSrv.Services;
    using ZentaRio.HaServices;
    using Microsoft.VisualBasic;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;

    /// <summary>
    /// Map display strategy that reads its inputs from the settings dictionary held by the base
    /// class: "subThemes" is expected to be present, while "mapTheme" is optional.
    /// </summary>
    public class AGPMapDisplayPluginDataSource : MapDisplay.Strategies.AGPMapDisplay
    {
        public AGPMapDisplayPluginDataSource(IDictionary<string, object> settingDict) : base(settingDict)
        {
        }

        /// <summary>
        /// Returns false when there is no focus map or when any step throws. Otherwise it returns
        /// true, even when the "Map Theme" group layer is missing and no layer gets built.
        /// </summary>
        public override async Task<bool> UpdateMap()
        {
            //Map generate from Scratch

            IList<SubTheme> subThemes = _settingDict["subThemes"] as IList<SubTheme>;
            // When no map theme is supplied, the domain-based definition query further down is
            // never applied.
            MapTheme mapTheme = _settingDict.ContainsKey("mapTheme") ? _settingDict["mapTheme"] as MapTheme : null;
            string projectFile = CHaPrjSrv.GetPrjDBPath();
            Map map = CHaMapSrv.Instance.GetAoFocusMap();
            if (map == null) return false;

            // construct connection
            try
            {
                // All layer, datastore and JSON work happens in one awaited QueuedTask, so true is
                // returned only after every sub theme has been processed.
                await QueuedTask.Run(async () =>
                {

                    // New display layers are created inside this group layer; if it cannot be
                    // found, the whole rebuild is skipped.
                    GroupLayer subgroup = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, null);
                    if (subgroup != null)
                    {
                        subgroup?.SetExpanded(true);
                        // Keyed by element type. Each value holds table indexes 0 to 2, where
                        // index i names TableName(i + 1) and index 0 also gets the "_h" suffix;
                        // for example, index 0 names TableName(1) + "_h".
                        var joinedTablesDict = new Dictionary<int, IList<int>>();
                        IList<string> tables = new List<string>();
                        foreach (var subTheme in subThemes)
                        {
                            if (subTheme == null) continue;
                            if (subTheme is ArcGISProSubTheme arcSubTheme && arcSubTheme.JoinedTables != null)
                            {
                                int elmType = arcSubTheme.ElementType;
                                IList<int> indexList = new List<int>();
                                foreach (JoinedTableInfo joined_table_info in arcSubTheme.JoinedTables)
                                {
                                    string jointName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(joined_table_info.TableIndex + 1);
                                    if (joined_table_info.TableIndex == 0) jointName += "_h";
                                    tables.Add(jointName);
                                    indexList.Add(joined_table_info.TableIndex);
                                }
                                // Adds the indexes found in the existing lyrx file without
                                // duplicating any. Configured joins stay first, so configured [1]
                                // and file [0, 1] give [1, 0].
                                foreach (var oldTableIndex in GetJoinedTableCategory(arcSubTheme))
                                {
                                    if (!indexList.Contains(oldTableIndex)) indexList.Add(oldTableIndex);
                                }
                                // If two sub themes share an element type, the later one
                                // overwrites the earlier entry.
                                joinedTablesDict[subTheme.ElementType] = indexList;
                            }
                        }
                        // The sync runs before any table is opened from the plugin datastore
                        // below.
                        CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(joinedTablesDict);

                        using PluginDatastore datastore = new(new PluginDatasourceConnectionPath(
                             "ZentaRio_PluginDatasource", new("D:\\:memory:", UriKind.Absolute)));

                        foreach (SubTheme subTheme in subThemes)
                        {
                            ArcGISProSubTheme arcSubTheme = (ArcGISProSubTheme)subTheme;

                            int eleType = arcSubTheme.ElementType;
                            string layerName = $"{CHaModelBaseSrv.Instance.GetStringElmType(eleType)} Display";

                            // The previous display layer for this element type is removed before
                            // any skip check. A sub theme that is skipped afterwards therefore
                            // leaves its element type with no display layer.
                            FeatureLayer featureLayer = CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(eleType);
                            if (featureLayer != null)
                            {
                                map.RemoveLayer(featureLayer);
                                featureLayer = null;
                            }

                            string adminLayerFile = GetLyrxFile(arcSubTheme);

                            // GetLyrxFile returns null when no file is found, and
                            // File.Exists(null) is false, so such sub themes are skipped here.
                            if (!File.Exists(adminLayerFile)) continue;
                            if (!joinedTablesDict.ContainsKey(subTheme.ElementType)
                                || joinedTablesDict[subTheme.ElementType]?.Count == 0) continue;

                            LayerDocument layerDocument = new(adminLayerFile);
                            string layerInfoJson = layerDocument.AsJson();

                            // The count check above guarantees at least one index. The first index
                            // picks the table that is opened only to read the data connection's
                            // workspace factory CLSID.
                            int fitstTableIndex = joinedTablesDict[subTheme.ElementType].FirstOrDefault();
                            string newTableName = CHaModelBaseSrv.Instance.ElmProperties[subTheme.ElementType].TableName(fitstTableIndex + 1);
                            if (fitstTableIndex == 0) newTableName += "_h";
                            using Table table = datastore.OpenTable(newTableName);
                            // Uses the opened table's CLSID when its connection is a
                            // CIMStandardDataConnection, and otherwise uses the fixed CLSID
                            // literal.
                            string clsId =  ArcGIS.Core.Data.CoreDataExtensions.GetDataConnection(
                                table)is CIMStandardDataConnection db? db?.CustomWorkspaceFactoryCLSID: "{6AB30075-A4A7-4CEE-A188-20DBB70E74BE}";
                            // Returns null for empty JSON or when no dataConnection object exists.
                            // On a parse error it returns the JSON unchanged.
                            layerInfoJson = ReplaceDataSource(layerInfoJson, clsId);

                            //Old version table will converted to OUT_TABLE
                            if(joinedTablesDict[subTheme.ElementType].Contains(2))
                            {
                                // When output table index 2 is joined, any older output table name
                                // found in the connection is renamed to TableName(3). The rename
                                // covers three forms: the field prefix "name.", the double-quoted
                                // name and the single-quoted name.
                                string oldTableName = GetOldOutputTable( arcSubTheme.ElementType, layerInfoJson);
                                string outTableName = CHaModelBaseSrv.Instance.ElmProperties[arcSubTheme.ElementType].TableName(3);

                                if (!string.IsNullOrEmpty(oldTableName))
                                {
                                    layerInfoJson = layerInfoJson.Replace($"{oldTableName}.", $"{outTableName}.")
                                        .Replace($"\"{oldTableName}\"", $"\"{outTableName}\"")
                                        .Replace($"'{oldTableName}'", $"'{outTableName}'");
                                }
                            }

                            // The edited JSON is loaded back into the document, so the CIM
                            // document used for layer creation carries the redirected connection.
                            layerDocument.Load(layerInfoJson);
                            var layerCreationParams = new LayerCreationParams(layerDocument.GetCIMLayerDocument());
                            layerCreationParams.Name = layerName;
                            FeatureLayer featLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(
                                layerCreationParams, // creation params
                                subgroup);
                            
                            // The lyrx is saved as soon as the layer is created, before any
                            // definition query is added below.
                            await CHaSrvMapDisplay.Instance.SaveLyrxFile(arcSubTheme, featLayer);

                            if (mapTheme != null)
                            {
                                // DomainOnly keeps only features whose MOTYPE equals the domain
                                // type, and SymbologyWithDomain excludes them. Either condition is
                                // ANDed onto the existing query, so "A > 1" becomes "A > 1 AND
                                // <layer>.MOTYPE = <domain>".
                                var defExpr = featLayer.DefinitionQuery;
                                switch (mapTheme.DomainDisplayMode)
                                {
                                    case DomainDisplayMode.DomainOnly:
                                        string strYesDomain = $"{CHaModelSrv.Instance.ElmType2LayerName(subTheme.ElementType)}.MOTYPE = {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.MappingMode)}";
                                        defExpr = string.IsNullOrEmpty(defExpr) ? strYesDomain : $"{defExpr} AND {strYesDomain}";
                                        break;
                                    case DomainDisplayMode.SymbologyWithDomain:
                                        string strNoDomain = $"{CHaModelSrv.Instance.ElmType2LayerName(subTheme.ElementType)}.MOTYPE <> {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.MappingMode)}";
                                        defExpr = string.IsNullOrEmpty(defExpr) ? strNoDomain : $"{defExpr} AND {strNoDomain}";
                                        break;
                                    case DomainDisplayMode.SymbologyAndDomain:
                                    default:
                                        break;
                                }
                                await CHaLayerSrv.SetDefinitionExpression(featLayer, defExpr);
                            }
                        }
                    }

                });
                return true;
            }
            catch (Exception e)
            {
                // The full exception text goes into the system message before false is returned.
                CMsgSrv.SysMsg("Update Map Theme error: " + e.ToString(), CHaMsgInfo.MsgType.Error);
                return false;
            }
        }

        /// <summary>
        /// Starts from the first dataConnection found anywhere in the document and follows
        /// "sourceTable" links. At each node the destination table is pointed at the plugin
        /// datastore through the custom workspace factory with the given CLSID, and the source
        /// table at the project's Map.gdb. The walk stops at the first node without "sourceTable".
        /// </summary>
        private string ReplaceDataSource(string originJsonStr, string clsid)
        {
            if(string.IsNullOrEmpty(originJsonStr)) return null;
            try
            {
                // This path and identifier match the connection path and identifier UpdateMap uses
                // to open the datastore, so the two must be changed together.
                string memoryPath = "D:\\:memory:;IDENTIFIER=ZentaRio_PluginDatasource";
                string projectGDB = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb";

                JObject json = JObject.Parse(originJsonStr);
                JToken connectionToken = json.SelectToken("..dataConnection");
                if (connectionToken is null || !(connectionToken is JObject)) return null;

                for (JObject node = connectionToken as JObject;
                    node != null && node.ContainsKey("sourceTable"); node = node["sourceTable"] as JObject)
                {
                    var dest = node["destinationTable"] as JObject;
                    if (dest != null && dest.ContainsKey("workspaceConnectionString"))
                    {
                        string workspaceConnection = $"DATABASE={memoryPath}";
                        dest["workspaceConnectionString"] = workspaceConnection;
                        dest["workspaceFactory"] = WorkspaceFactory.Custom.ToString();
                        dest["customWorkspaceFactoryCLSID"] = clsid;
                    }

                    var src = node["sourceTable"] as JObject;
                    if (src != null && src.ContainsKey("workspaceConnectionString"))
                    {
                        src["workspaceConnectionString"] = $"DATABASE={projectGDB}";
                    }
                }

                return json.ToString();
            }
            catch(Exception)
            {
                return originJsonStr;
            }
        }

        /// <summary>
        /// Prefers the sub theme's own LyrxFile. Failing that, it falls back to "&lt;project DB
        /// path&gt;\MapDisp\&lt;sub theme name&gt;.lyrx", and returns null if neither file exists.
        /// </summary>
        private string GetLyrxFile(ArcGISProSubTheme subTheme)
        {
            string lyrFile = subTheme.LyrxFile;
            if (!File.Exists(subTheme.LyrxFile))
            {
                lyrFile = $"{CHaPrjSrv.GetPrjDBPath()}\\MapDisp\\{subTheme.Name}.lyrx";
                if (!File.Exists(lyrFile)) return null;
            }

            return lyrFile;
        }

        /// <summary>
        /// Read the lyrx file of the sub theme and find the model tables its data connection joins
        /// </summary>
        /// <param name="subTheme"></param>
        /// <returns></returns>
        private IList<int> GetJoinedTableCategory(ArcGISProSubTheme subTheme)
        {
            // Returns an empty list for a null sub theme or a missing lyrx file, so UpdateMap then
            // relies on the configured joins alone.
            IList<int> oldTableCategories = new List<int>();
            if (subTheme == null) return oldTableCategories;

            string lyrFile = GetLyrxFile(subTheme);
            if (!File.Exists(lyrFile)) return oldTableCategories;

            var layerDocument = new LayerDocument(lyrFile);
            string json = layerDocument.AsJson();

            JObject layerJson = JObject.Parse(json);
            // Search the document: find the first dataConnection anywhere
            JToken dataConnToken = layerJson.SelectToken("..dataConnection");

            if (dataConnToken is null || !(dataConnToken is JObject)) return oldTableCategories;

            for (JObject node = dataConnToken as JObject;
                node != null && node.ContainsKey("sourceTable"); node = node["sourceTable"] as JObject)
            {
                // Each node's destination dataset is compared, ignoring case, with the three model
                // table names. Several nodes matching the same table add that index more than
                // once.
                string dbName = node?["destinationTable"]?["dataset"]?.ToString();
                for (int tableIndex = 0; tableIndex <= 2; ++tableIndex)
                {
                    string tableName = CHaModelBaseSrv.Instance.ElmProperties[subTheme.ElementType].TableName(tableIndex + 1);
                    if (tableIndex == 0) tableName += "_h";
                    // For index 2 only, the dataset name is cut at its first underscore, provided
                    // the underscore is not the first character. So a dataset named "abc_1"
                    // matches a TableName(3) of "ABC" and yields index 2.
                    if (tableIndex == 2 && dbName?.IndexOf('_') > 0)
                    {
                        dbName = dbName.Substring(0, dbName.IndexOf('_'));
                    }
                    if (dbName?.ToLower() == tableName.ToLower()) oldTableCategories.Add(tableIndex);
                }
            }

            return oldTableCategories;
        }

        /// <summary>
        /// Returns the first destination dataset whose upper-cased name contains TableName(3). It
        /// returns null when nothing matches or the JSON fails to parse; only the dataset name is
        /// upper-cased before the comparison.
        /// </summary>
        private string GetOldOutputTable(int elemType, string originJsonStr)
        {
            try
            {
                string newOutPutTable = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(3);
                JObject json = JObject.Parse(originJsonStr);
                JToken connectionToken = json.SelectToken("..dataConnection");
                if (connectionToken is JObject dbOne) 
                {
                    for (JObject node = dbOne;
                        node != null && node.ContainsKey("sourceTable"); node = node["sourceTable"] as JObject)
                    {
                        string outputTableName = node["destinationTable"]?["dataset"]?.ToString();
                        if (!string.IsNullOrEmpty(outputTableName) && outputTableName.ToUpper().Contains(newOutPutTable)) return outputTableName;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
