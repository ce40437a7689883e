/*
 * Builds ArcGIS Pro feature layers for map subthemes inside a "Map Theme" group layer of the map.
 * The settings dictionary given to the constructor is the shared state: ShowDisplayDialog reads
 * "status" and "elementType" and writes "addedSubTheme", while UpdateMap reads "subThemes" and an
 * optional "mapTheme". UpdateMap first works out which joined tables are missing from the output
 * geodatabase and has the sync service produce them. It then, for each subtheme, removes the old
 * display layer, rewrites the connection paths in the subtheme's .lyrx JSON and creates a new
 * layer with a definition query for the domain display mode. The private helpers walk the nested
 * dataConnection chain of that JSON by following sourceTable links.
 */
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.MapDisplay.UI.Views;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaServices;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Windows;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    /// <summary>
    /// ArcGIS Pro Map Display Strategy
    /// </summary>
    public class AGPMapDisplay : IMapDisplayStrategy
    {
        #region Members
        /// <summary>
        /// The caller's dictionary is stored by reference, so entries that ShowDisplayDialog adds
        /// are seen by whoever passed it in, and GetSettingInfo returns this same instance.
        /// </summary>
        protected IDictionary<string, object> _settingDict;
        #endregion

        #region Constructor
        public AGPMapDisplay(IDictionary<string, object> settingDict)
        {
            _settingDict = settingDict;
        }
        #endregion

        #region Strategy Implementations
        public Task<StandardSubTheme> ApplyColorScheme()
        {
            throw new NotImplementedException();
        }

        public Task<double[]> GetClassBreakArray(int elemType, int category, string field, int breakCount)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, object> GetSettingInfo()
        {
            return _settingDict;
        }

        public object[] GetUniqueValueArray(int elemType, int category, string field, Obvebex.DataAccess.DBConst.XDBFieldType dataType)
        {
            throw new NotImplementedException();
        }

        public Task RemoveAllDisplay()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false when there is no active map, no "Map Theme" group layer, or an exception
        /// occurs. It returns true even when no display layer is registered for the element type.
        /// The map check runs before the thread check, so a call off the worker thread reads
        /// MapView.Active twice.
        /// </summary>
        public async Task<bool> RemoveDisplay(int elmType)
        {
            var Map = MapView.Active?.Map;
            if (Map == null) return false;
            // Off the ArcGIS worker thread the method calls itself again through QueuedTask.Run,
            // so the group lookup and layer removal run only on the worker.
            if (!QueuedTask.OnWorker)
                return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(
                    () => RemoveDisplay(elmType));
            try
            {
                // The group layer serves only as a gate here; the display layer is removed through
                // the map itself.
                var GLayer = Obvebex.Common.Core.CHaLayerSrv.GetGroupLayer(Map, "Map Theme");
                if (GLayer == null) return false;

                FeatureLayer flayer = CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(elmType);

                if (flayer != null) { Map.RemoveLayer(flayer); flayer = null; }
                return true;
            }
            catch (Exception e)
            { return false; }
        }

        /// <summary>
        /// Opens a dialog only when "status" is exactly "create" (case-sensitive); a missing or
        /// different status returns false. "elementType" must then hold a value that int.Parse
        /// accepts.
        /// </summary>
        public async Task<bool> ShowDisplayDialog(Window owner)
        {
            if (this._settingDict == null) return false;

            if (ArcGIS.Desktop.Mapping.MapView.Active == null) return false;

            var status = string.Empty;
            MapDisplayArcGISSubThemeView ddui = null;

            if (this._settingDict.ContainsKey("status"))
            { status = this._settingDict["status"].ToString(); }
            if (status.Equals("create"))
            {
                ddui = new MapDisplayArcGISSubThemeView(int.Parse(this._settingDict["elementType"].ToString()));
            }            
            if (ddui == null) return false;
            ddui.Owner = owner;
            var rv = ddui.ShowDialog();
            // CurrentTheme is stored whatever the dialog returned, so a closed or cancelled dialog
            // still records it and overwrites any earlier "addedSubTheme".
            if (((UI.ViewModels.MapDisplayArcGISSubThemeViewModel)ddui.DataContext).CurrentTheme != null)
            {                
                if (!this._settingDict.ContainsKey("addedSubTheme"))
                {
                    this._settingDict.Add("addedSubTheme", ((UI.ViewModels.MapDisplayArcGISSubThemeViewModel)ddui.DataContext).CurrentTheme);
                }
                else
                {
                    this._settingDict["addedSubTheme"] = ((UI.ViewModels.MapDisplayArcGISSubThemeViewModel)ddui.DataContext).CurrentTheme;
                }
            }

            return rv.Value;
        }

        /// <summary>
        /// "subThemes" is read with the indexer, so the dictionary must contain that key.
        /// "mapTheme" is optional; without it no definition query is applied.
        /// </summary>
        public virtual async Task<bool> UpdateMap()
        {
            var subThemes = _settingDict["subThemes"] as IList<SubTheme>;
            var mapTheme = _settingDict.ContainsKey("mapTheme") ? _settingDict["mapTheme"] as MapTheme : null;
            Map Map = CHaMapSrv.Instance.GetAoFocusMap();
            if (Map == null)
                return false;

            // outputs collects element types whose output table (index 2) is missing. inputs maps
            // an element type to the indices of its missing input tables. Both are passed to
            // SynchronizeDataParallel.
            var outputs = new List<int>();
            var inputs = new Dictionary<int, IList<int>>();
            string joinedTableName = string.Empty;

            string gdbPath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(true);
            var prjPath = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath();
            // Without an output geodatabase, a scenario path is built and created. For example,
            // project key "P1" with active scenario "S1" gives "P1.OUT\SCENARIO\S1\S1.gdb".
            if (string.IsNullOrEmpty(gdbPath))
            {
                var _sce = Common.HxDll.ScnGetActiveDataSet((int)Common.DataSetClasses.SCENARIO);
                gdbPath = $"{Obvebex.Common.Core.CHaPrjSrv.GetPrjKey()}.OUT\\SCENARIO\\{_sce}\\{_sce}.gdb";
                CHaOutputSource.CreateDatabase(gdbPath);
            }
            // First worker pass: this only checks which tables exist, so no layer changes happen
            // before synchronisation.
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                foreach (var sub in subThemes)
                {
                    if (sub is ArcGISProSubTheme subTheme && subTheme.JoinedTables != null)
                    {
                        var _elmType = subTheme.ElementType;
                        foreach (var j in subTheme.JoinedTables)
                        {
                            joinedTableName = CHaSrvMapDisplay.Instance.GetJoinedTableName(subTheme.ElementType, j.TableIndex);
                            if (string.IsNullOrEmpty(joinedTableName)) continue;
                            // Table index 2 is the output table; every other index is treated as
                            // an input table.
                            if (j.TableIndex == 2)
                            {
                                if (!await Obvebex.Common.Core.CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                                {
                                    outputs.Add(_elmType);
                                }
                            }
                            else if (!await Obvebex.Common.Core.CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                            {
                                if (inputs.ContainsKey(_elmType))
                                { inputs[_elmType].Add(j.TableIndex); }
                                else
                                { inputs.Add(_elmType, new List<int>() { j.TableIndex }); }

                            }
                        }

                        // Joins found in the subtheme's layer file are checked as well, so a join
                        // referenced only there still triggers synchronisation of its table.
                        IList<int> table3 = GetJoinedTableCategory(subTheme);
                        foreach (int idx in table3)
                        {
                            joinedTableName = CHaSrvMapDisplay.Instance.GetJoinedTableName(subTheme.ElementType, idx);
                            if (!await Obvebex.Common.Core.CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                            {
                                if (idx == 2 && !outputs.Contains(_elmType))
                                {
                                    outputs.Add(_elmType);
                                }
                                else if (inputs.ContainsKey(_elmType))
                                {
                                    inputs[_elmType].Add(idx);
                                }
                                else
                                {
                                    inputs.Add(_elmType, new List<int>() { idx });

                                }
                            }
                        }
                    }
                }

            });

            // Synchronisation is awaited before the layers are rebuilt, so the new layers point at
            // tables that now exist.
            await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(outputs, inputs);
            
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                GroupLayer GLayer = Obvebex.Common.Core.CHaLayerSrv.GetGroupLayer(Map, "Map Theme");
                // With no "Map Theme" group layer, UpdateMap returns false without creating any
                // layer.
                if (GLayer == null) return false;

                if (GLayer != null) GLayer.SetExpanded(true);

                try
                {
                    foreach (SubTheme sub in subThemes)
                    {
                        if (sub != null && sub is ArcGISProSubTheme && ((ArcGISProSubTheme)sub).JoinedTables != null)
                        {
                            var subTheme = (ArcGISProSubTheme)sub;
                            var _elmType = subTheme.ElementType;
                            // This already runs on the worker thread, so RemoveDisplay goes
                            // straight to the removal without queuing again.
                            bool rv = await RemoveDisplay(_elmType);

                            var cimJson = GetLyrxFile(subTheme);
                            // GetLyrxFile returns null when neither candidate path exists, and
                            // File.Exists(null) is false, so such subthemes are skipped.
                            if (!File.Exists(cimJson))
                                continue;
                            var myLayerDoc = new LayerDocument(cimJson);
                            var originJson = myLayerDoc.AsJson(); 

                            //Replace datasource
                            var newJsonStr = await ReplaceDataSource(sub as ArcGISProSubTheme, originJson);
                            // When the subtheme joins the output table, the stored output table
                            // name in the JSON is renamed to the current one. The three
                            // replacements cover qualified field names, JSON string values and
                            // quoted SQL literals. For example, with old "T_A" and new "T_B",
                            // "T_A.VALUE" becomes "T_B.VALUE".
                            if (subTheme.JoinedTables.Where(t => t.TableIndex == 2).Count() > 0)
                            {
                                var oldOutTable = GetOldOutputTable(subTheme.ElementType, newJsonStr);
                                var newOutTable = CHaSrvMapDisplay.Instance.GetJoinedTableName(subTheme.ElementType, 2);
                                if (!string.IsNullOrEmpty(oldOutTable))
                                {
                                    newJsonStr = newJsonStr.Replace(oldOutTable + ".", newOutTable + ".");
                                    newJsonStr = newJsonStr.Replace($"\"{oldOutTable}\"", $"\"{newOutTable}\"");
                                    newJsonStr = newJsonStr.Replace($"'{oldOutTable}'", $"'{newOutTable}'");
                                }

                            }

                            // The rewritten JSON is loaded back into the same layer document, so
                            // the CIM definition used below carries the new paths and names.
                            myLayerDoc.Load(newJsonStr);

                            // The layer is named from the element type string plus " Display" and
                            // is created inside the group layer.
                            var lyrCreationParams = new LayerCreationParams(myLayerDoc.GetCIMLayerDocument())
                            {
                                Name = $"{Obvebex.Common.Core.CHaModelBaseSrv.Instance.GetStringElmType(_elmType)} Display"
                            };
                            var newLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(lyrCreationParams, GLayer);
                            rv = await CHaSrvMapDisplay.Instance.SaveLyrxFile(subTheme, newLayer);

                            //apply level of detail\domain value mode
                            if (mapTheme != null)
                            {
                                string theDefinationQuery = newLayer.DefinitionQuery;
                                string addQuery;
                                // The MOTYPE condition is ANDed onto any query already in the
                                // layer file. For example, DomainOnly with existing "A > 1" on
                                // layer L gives "A > 1 AND L.MOTYPE = <domain type>". Other modes
                                // leave the query as it was, but it is still written back below.
                                switch (mapTheme.DomainDisplayMode)
                                {
                                    case UI.Utils.DomainDisplayMode.SymbologyWithDomain:
                                        {
                                            addQuery = $"{HaServices.CHaModelSrv.Instance.ElmType2LayerName(sub.ElementType)}.MOTYPE <> {Obvebex.Common.GlobalConst.TYPE_DOMAIN()}";
                                            if (!string.IsNullOrEmpty(theDefinationQuery))
                                            {
                                                theDefinationQuery = $"{theDefinationQuery} AND {addQuery}";
                                            }
                                            else
                                            {
                                                theDefinationQuery = addQuery;
                                            }
                                            break;
                                        }
                                    case UI.Utils.DomainDisplayMode.DomainOnly:
                                        {
                                            addQuery = $"{HaServices.CHaModelSrv.Instance.ElmType2LayerName(sub.ElementType)}.MOTYPE = {Obvebex.Common.GlobalConst.TYPE_DOMAIN()}";
                                            if (!string.IsNullOrEmpty(theDefinationQuery))
                                            {
                                                theDefinationQuery = $"{theDefinationQuery} AND {addQuery}";
                                            }
                                            else
                                            {
                                                theDefinationQuery = addQuery;
                                            }

                                            break;
                                        }
                                    default:
                                        break;
                                }
                                await Obvebex.Common.Core.CHaLayerSrv.SetDefinitionExpression(newLayer, theDefinationQuery);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // An exception stops the loop; layers already created for earlier subthemes
                    // stay in the map.
                    return false;
                }
                return true;
            }, System.Threading.Tasks.TaskCreationOptions.None);
        }

        /// <summary>
        /// Points every join in the dataConnection chain at the current data: destination tables go
        /// to the output geodatabase as FileGDB, and source tables that have a connection string go
        /// to the project's Map\Map.gdb. Returns null for null input or when no dataConnection
        /// object is found, and returns the unchanged string if parsing or editing throws.
        /// </summary>
        async Task<string> ReplaceDataSource(ArcGISProSubTheme subTheme, string originJsonStr)
        {
            if (subTheme == null || string.IsNullOrEmpty(originJsonStr)) return null;
            
            try
            {
                var gdbpath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(false);
                var mapgdbpath = $"{Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath()}\\Map\\Map.gdb";
                JObject json = JObject.Parse(originJsonStr);
                // ".." searches at any depth. Newtonsoft's SelectToken throws when the path
                // matches more than one token, which the catch below turns into the original
                // string.
                JToken toc = json.SelectToken($"..dataConnection");
                if (toc == null || !(toc is JObject)) return null;
                if (toc != null && toc is JObject)
                {
                    JObject joson = toc as JObject;

                    // Each join's sourceTable may itself be a join with its own sourceTable. The
                    // innermost source has no sourceTable key, so the loop ends after updating it.
                    while (joson != null && joson.ContainsKey("sourceTable"))
                    {                        
                        if (joson["destinationTable"] is JObject destTable && joson.ContainsKey("destinationTable"))
                        {
                            destTable["workspaceConnectionString"] = "DATABASE=" + gdbpath;
                            destTable["workspaceFactory"] = ArcGIS.Core.CIM.WorkspaceFactory.FileGDB.ToString();
                            // The custom workspace factory CLSID is dropped so that the FileGDB
                            // factory set above applies.
                            destTable.Remove("customWorkspaceFactoryCLSID");
                        }
                        if (joson["sourceTable"] is JObject sourceTable && sourceTable.ContainsKey("workspaceConnectionString"))
                        {
                            sourceTable["workspaceConnectionString"] = "DATABASE=" + mapgdbpath;
                        }
                        joson = joson["sourceTable"] as JObject;
                    }
                }
                return json.ToString();

            }
            catch (Exception e)
            {
                return originJsonStr;
            }
         
        }

        /// <summary>
        /// Returns which of the element's three table categories (0, 1, 2) appear as destination
        /// datasets anywhere in the layer file's join chain. Returns an empty list for a null
        /// subtheme or a missing layer file. A parse error or a multi-match SelectToken is not
        /// caught here.
        /// </summary>
        IList<int> GetJoinedTableCategory(ArcGISProSubTheme subTheme)
        {
            IList<int> rv = new List<int>();
            if (subTheme == null) return rv;
            string cimJson = GetLyrxFile(subTheme);
            if (!File.Exists(cimJson)) return rv;
            var myLayerDoc = new LayerDocument(cimJson);

            JObject json = JObject.Parse(myLayerDoc.AsJson());

            JToken toc = json.SelectToken($"..dataConnection");
            if (toc != null && toc is JObject)
            {
                JObject joson = toc as JObject;
                while (joson != null && joson.ContainsKey("sourceTable"))
                {
                    var destTable = joson?["destinationTable"];
                    string _destTableName = joson?["destinationTable"]?["dataset"]?.ToString();
                    for (int idx = 0; idx <= 2; idx++)
                    {
                        // Categories are 0-based here but TableName is 1-based. Category 0 is
                        // compared against its table name with "_h" appended.
                        string _tableName = Obvebex.Common.Core.CHaModelBaseSrv.Instance.ElmProperties[subTheme.ElementType].TableName(idx + 1);
                        if (idx == 0)
                            _tableName += "_h";
                        // For the output category, the destination name is cut at its first
                        // underscore before comparing, e.g. "OUT_2" becomes "OUT". Index 2 is the
                        // last pass, so the shortened name is not reused.
                        if (idx == 2 && _destTableName.IndexOf('_') > 0)
                            _destTableName = _destTableName.Substring(0, _destTableName.IndexOf('_'));

                        // The comparison is case-insensitive, and a chain can add the same
                        // category more than once.
                        if (_destTableName?.ToLower() == _tableName.ToLower())
                        {
                            rv.Add(idx);
                        }
                    }
                    joson = joson?["sourceTable"] as JObject;
                }
            }
            return rv;
        }

        /// <summary>
        /// Returns the full dataset name of the first destination table whose name contains the
        /// element's output table name (TableName(3)), ignoring case, so any suffix is kept for the
        /// replacement in UpdateMap. Returns null when none matches or on any error.
        /// </summary>
        private string GetOldOutputTable(int elemType, string originJsonStr)
        {
            try
            {
                string out_table_name = Obvebex.Common.Core.CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(3);

                JObject json = JObject.Parse(originJsonStr);

                JToken toc = json.SelectToken($"..dataConnection");
                if (toc != null && toc is JObject)
                {
                    JObject joson = toc as JObject;

                    while (joson != null && joson.ContainsKey("sourceTable"))
                    {
                        if (joson.ContainsKey("sourceTable"))
                        {

                            if (joson.ContainsKey("destinationTable"))
                            {
                                var destTable = joson["destinationTable"] as JObject;
                                if (destTable.ContainsKey("dataset") && destTable["dataset"] != null && destTable["dataset"].ToString().ToUpper().Contains(out_table_name.ToUpper()))
                                {
                                    return destTable["dataset"].ToString();
                                }
                            }
                        }
                        joson = joson["sourceTable"] as JObject;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Prefers the subtheme's own LyrxFile. If that file does not exist, it falls back to
        /// MapDisp\&lt;Name&gt;.lyrx under the project database path, and returns null if that is
        /// also absent.
        /// </summary>
        private string GetLyrxFile(ArcGISProSubTheme subTheme)
        {
            var lyrxFile = subTheme.LyrxFile;
            if (!File.Exists(subTheme.LyrxFile))
            {                
                lyrxFile = $"{Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath()}\\MapDisp\\{subTheme.Name}.lyrx";
                if (!File.Exists(lyrxFile)) return null;
            }  
            return lyrxFile;
        }

        #endregion
    }

}
