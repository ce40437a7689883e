using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.PluginDatastore;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

using DuckDB.NET.Data;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using static Obvebex.HaSrvReg.CHaBase;
using Obvebex.HaTools;

using ZentaRio.Common;
using ZentaRio.HaMapSrv.Data;
using ZentaRio.HaMapSrv.MapDisplay.Strategies;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
using ZentaRio.HaMapSrv.MapDisplay.UI.ViewModels;
using ZentaRio.HaMapSrv.MapDisplay.UI.Views;
using ZentaRio.HaServices;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;


using Drawing = System.Drawing;

using MsgBoxStyle = Microsoft.VisualBasic.MsgBoxStyle;


namespace ZentaRio.HaMapSrv.Services
{
    /// <summary>
    /// Provides services and utilities for managing map display within the ZentaRio HaMapSrv environment.
    /// Handles operations such as map theme creation, modification, retrieval, validation, and symbol management.
    /// Encapsulates the singleton instance for centralized access to map display services.
    /// </summary>
    public class CHaSrvMapDisplay
    {
        #region Fields

        /// <summary>
        /// Represents the path that identifies the in-memory database used by the plugin data source.
        /// </summary>
        public const string INMEMORY_DATABASE_PATH = @"D:\:memory:";

        /// <summary>
        /// Identifier passed with INMEMORY_DATABASE_PATH to PluginDatasourceConnectionPath in
        /// GenerateAGPSubThemeTempLayer to open the plugin datastore whose tables are joined to the
        /// element display layers.
        /// </summary>
        public const string PLUGIN_DATASOURCE_DUCKDB_IDENTIFIER = "ZentaRio_PluginDatasource";

        /// <summary>
        /// Represents the singleton instance of the <see cref="CHaSrvMapDisplay"/> class.
        /// </summary>
        /// <remarks>
        /// This field ensures that only one instance of <see cref="CHaSrvMapDisplay"/> exists throughout the application lifecycle.
        /// It is used internally by <see cref="CHaSrvMapDisplay.Instance"/> to provide a globally accessible point for managing map display logic and resources.
        /// </remarks>
        private static CHaSrvMapDisplay _singleton = null;

        /// <summary>
        /// Watches for changes in input model data files (DBF) within the project directory to detect updates in network model elemenets or their properties in real-time.
        /// </summary>
        protected FileSystemWatcher _inputWatcher;

        /// <summary>
        /// Monitors file changes in the project output (scenario results) directory to detect modifications in the project output (scenario results) files.
        /// </summary>
        protected FileSystemWatcher _outputWatcher;

        /// <summary>
        /// Represents the singleton instance of the <see cref="CHaSrvMapDisplay"/> class.
        /// </summary>
        /// <remarks>
        /// The <see cref="Instance"/> property provides global access to the single instance of <see cref="CHaSrvMapDisplay"/>, ensuring that only one instance is created and used throughout the application. 
        /// This pattern helps manage shared resources, such as map displays, and enforces consistent behavior across different parts of the application.
        /// </remarks>
        public static CHaSrvMapDisplay Instance
        {
            get
            {
                // The instance is created on first access. Because the constructor also assigns
                // _singleton, any later explicit construction replaces the object that Instance
                // returns from then on.
                if (_singleton == null)
                {
                    _singleton = new CHaSrvMapDisplay();
                }
                return _singleton;
            }
        }

        /// <summary>
        /// Represents the upper-case DBF paths of the input model tables that are watched for changes.
        /// </summary>
        protected IList<string> _inputFileList = new List<string>();

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CHaSrvMapDisplay"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the singleton instance for the <see cref="CHaSrvMapDisplay"/>.
        /// It is used internally and ensures that the static singleton field <c>_singleton</c> is set to the current instance.
        /// </remarks>
        public CHaSrvMapDisplay()
        {
            // Every construction overwrites the shared static, so the most recently created object
            // becomes the one that Instance hands out.
            _singleton = this;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the list of watched input DBF paths and creates the output and input
        /// FileSystemWatchers. It returns at once unless the map display workflow is
        /// PluginDataSource. Existing watchers are disposed first, so the method can be called
        /// again, for example after the project changes, without stacking watchers.
        /// </summary>
        public void InitModelDataWatchers()
        {
            if (CHaMapSrv.Instance.GetMapDisplayWorkflow() != MapDisplayWorkflowType.PluginDataSource)
            {
                return;
            }

            // The list is cleared so that repeated calls do not collect duplicate paths from
            // earlier runs.
            _inputFileList?.Clear();
            // Element types 0 through 5 times join table indexes 0 and 1 give 6 × 2 = 12 watched
            // paths; the results table (index 2) is not part of this list.
            for (int type = 0; type <= 5; type++)
            {
                for (int joinTableIndex = 0; joinTableIndex <= 1; joinTableIndex++)
                {
                    // The (join index, element type) pair is mapped to a table id and then to a
                    // path. The extension is forced to .DBF and the path is upper-cased because
                    // OnInputDataChanged compares against e.FullPath.Trim().ToUpper().
                    int joinedTableId = CHaXDBSrv.Instance.GetJoinTableInfo(joinTableIndex, type);
                    _inputFileList?.Add(Path.ChangeExtension(CHaXDBSrv.Instance.GetTablePath(joinedTableId), ".DBF").ToUpper());
                }
            }

            // Old watchers are disposed and cleared before new ones are created, so events from a
            // previous project or call stop arriving.
            _outputWatcher?.Dispose();
            _outputWatcher = null;

            _inputWatcher?.Dispose();
            _inputWatcher = null;

            // Result folder built from the project key, for example key "Net" gives
            // "Net.OUT\SCENARIO\". The scenario subfolders under it hold the .OUT result files.
            var path = $@"{CHaPrjSrv.GetPrjKey()}.OUT\SCENARIO\";
            // The output watcher is created only when the folder already exists. Otherwise
            // _outputWatcher stays null until the next call finds the folder.
            if (Directory.Exists(path))
            {
                _outputWatcher = new FileSystemWatcher(path);
                // With the *.OUT filter and IncludeSubdirectories, a result file created in any
                // scenario subfolder is reported. OnOutputWatcherCreated then keeps only files in
                // the active scenario's folder.
                _outputWatcher.Filter = "*.OUT";
                _outputWatcher.IncludeSubdirectories = true;
                _outputWatcher.NotifyFilter = NotifyFilters.FileName
                                            | NotifyFilters.DirectoryName
                                            | NotifyFilters.Attributes
                                            | NotifyFilters.Size
                                            | NotifyFilters.LastWrite
                                            | NotifyFilters.LastAccess
                                            | NotifyFilters.CreationTime
                                            | NotifyFilters.Security;
                // Only Created is subscribed, so an existing .OUT file that is rewritten in place
                // raises no handler here.
                _outputWatcher.Created += OnOutputWatcherCreated;
                _outputWatcher.EnableRaisingEvents = true;
            }

            var dbPath = CHaPrjSrv.GetPrjDBPath();
            // The input watcher is created without an existence check and is not recursive, so it
            // reports only DBF files directly inside the project database folder.
            _inputWatcher = new FileSystemWatcher(dbPath);
            _inputWatcher.Filter = "*.DBF";
            _inputWatcher.NotifyFilter = NotifyFilters.FileName
                                         | NotifyFilters.DirectoryName
                                         | NotifyFilters.Attributes
                                         | NotifyFilters.Size
                                         | NotifyFilters.LastWrite
                                         | NotifyFilters.LastAccess
                                         | NotifyFilters.CreationTime
                                         | NotifyFilters.Security;
            // Changed events go to OnInputDataChanged, which compares the path against
            // _inputFileList built above.
            _inputWatcher.Changed += OnInputDataChanged;
            _inputWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Resets all map data watchers to their initial state by disabling monitoring and releasing associated resources.
        /// </summary>
        public void ResetModelDataWatchers()
        {
            // Events are switched off and handlers detached before disposal, so no handler call
            // arrives while teardown is under way. Null watchers are skipped, so the method can be
            // called at any time.
            if (_outputWatcher != null)
            {
                _outputWatcher.EnableRaisingEvents = false;
                _outputWatcher.Created -= OnOutputWatcherCreated;
            }

            if (_inputWatcher != null)
            {
                _inputWatcher.EnableRaisingEvents = false;
                _inputWatcher.Changed -= OnInputDataChanged;
            }

            _outputWatcher?.Dispose();
            _outputWatcher = null;

            _inputWatcher?.Dispose();
            _inputWatcher = null;
        }

        /// <summary>
        /// Updates the map display by applying the specified map theme and its associated sub-themes.
        /// </summary>
        /// <param name="mapTheme">The map theme to be applied to the map display.</param>
        /// <param name="subThemes">A list of sub-themes that define current active layer rendereres in the map display.</param>
        public async Task UpdateMapDisplayWithMapTheme(MapTheme mapTheme, IList<SubTheme> subThemes)
        {
            // A null or empty list leaves the map untouched, so a theme with no active sub-themes
            // never reaches any strategy.
            if (subThemes == null || subThemes.Count == 0)
            {
                return;
            }

            var workflowType = CHaMapSrv.Instance.GetMapDisplayWorkflow();
            // In the plugin workflow nothing is drawn until the map project reports ready. The
            // standard workflow has no such gate.
            if (workflowType == MapDisplayWorkflowType.PluginDataSource && !CHaMapSrv.Instance.IsMapPrjReady)
            {
                return;
            }

            // Sub-themes are split by runtime type. Standard ones go to the first strategy and
            // ArcGIS Pro ones to the second, and the calls run one after the other. For example,
            // [std A, agp B, std C] gives [A, C] to the first strategy and [B] to the second.
            if (subThemes.Where(t => t is StandardSubTheme).Count() > 0)
            {
                IMapDisplayStrategy strategy = null;

                // The filtered list and the parent theme are handed to the strategy constructor
                // under the keys "subThemes" and "mapTheme".
                var parameters = new Dictionary<string, object>
                {
                    { "subThemes", subThemes.Where(t => t is StandardSubTheme).ToList() },
                    { "mapTheme", mapTheme }
                };

                // The workflow type picks the variant: PluginDataSource uses the DuckDB-backed
                // strategy, and every other workflow uses the plain one.
                if (workflowType == MapDisplayWorkflowType.PluginDataSource)
                {
                    strategy = new StandardMapDisplayPluginDataSource(parameters);
                }
                else
                {
                    strategy = new StandardMapDisplay(parameters);
                }

                // The context is awaited before the ArcGIS Pro batch starts, so the two batches
                // never update the map at the same time.
                var context = new MapDisplayContext(strategy);
                await context.UpdateMap();
            }

            if (subThemes.Where(t => t is ArcGISProSubTheme).Count() > 0)
            {
                IMapDisplayStrategy strategy = null;

                var parameters = new Dictionary<string, object>
                {
                    { "subThemes", subThemes.Where(t => t is ArcGISProSubTheme).ToList() },
                    { "mapTheme", mapTheme }
                };

                if (workflowType == MapDisplayWorkflowType.PluginDataSource)
                {
                    strategy = new AGPMapDisplayPluginDataSource(parameters);
                }
                else
                {
                    strategy = new AGPMapDisplay(parameters);
                }

                var context = new MapDisplayContext(strategy);
                await context.UpdateMap();
            }
        }

        /// <summary>
        /// Loads all map themes from the project's map display database.
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing the loaded <see cref="MapTheme"/> objects. Returns null if the database is not found or encounters an error during loading.</returns>
        public IList<MapTheme> LoadAllMapThemes()
        {
            // Map theme names come from maptheme.json in the MapDisp folder. A missing file gives
            // null, not an empty list.
            var mapThemePath = $@"{CHaPrjSrv.GetPrjDBPath()}\MapDisp\maptheme.json";
            if (!File.Exists(mapThemePath))
            {
                return null;
            }

            IList<MapTheme> themeList = new List<MapTheme>();

            using (var sr = File.OpenText(mapThemePath))
            using (var reader = new JsonTextReader(sr))
            {
                // JToken.ReadFrom reads the whole document; a root that is not a JSON object
                // becomes null through the "as" cast.
                var jsonObj = JToken.ReadFrom(reader) as JObject;

                // A root without a "mapThemes" array also gives null. An empty array gives an
                // empty list, so callers must tell null (no usable file) apart from empty (no
                // themes).
                if (jsonObj == null || jsonObj["mapThemes"] is not JArray)
                {
                    return null;
                }

                var themes = jsonObj["mapThemes"] as JArray;
                if (themes == null)
                {
                    return null;
                }

                // Each entry is resolved again by name through ReadMapThemeByName, which reopens
                // the same file, so a list of n themes opens maptheme.json n + 1 times.
                for (int i = 0; i < themes.Count; ++i)
                {
                    // Entries that are not JSON objects give a null name and are skipped.
                    var name = (themes[i] as JObject)?["name"].ToString();
                    if (name == null)
                    {
                        continue;
                    }

                    var mapTheme = ReadMapThemeByName(name);
                    if (mapTheme != null)
                    {
                        themeList.Add(mapTheme);
                    }
                }

                return themeList;
            }
        }

        /// <summary>
        /// Loads all standard sub-themes from the project's map display directory.
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing the loaded <see cref="StandardSubTheme"/> objects. Returns an empty list if no files are found or an error occurs.</returns>
        public IList<StandardSubTheme> LoadAllStandardSubThemes()
        {
            // Standard sub-themes are found by scanning every .json file under MapDisp, including
            // subfolders.
            var prjDir = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            IList<StandardSubTheme> subthemeList = new List<StandardSubTheme>();

            var dir = new DirectoryInfo(prjDir);
            // Files ending in _agpsubtheme.json (ArcGIS Pro sub-themes) and _advtextsymbol.json
            // (saved text symbols) are filtered out here; maptheme.json is dropped inside the
            // loop.
            var files = dir.GetFiles("*.json", SearchOption.AllDirectories).Where(f => !f.Name.EndsWith("_agpsubtheme.json") && !f.Name.EndsWith("_advtextsymbol.json")).ToArray();

            // An empty folder gives an empty list, never null.
            if (files == null || files.Length == 0)
            {
                return subthemeList;
            }

            try
            {
                for (int i = 0; i < files.Length; ++i)
                {
                    var file = files[i];
                    // maptheme.json matches the *.json filter but holds the theme list, not a
                    // sub-theme, so it is skipped.
                    if (file.Name == "maptheme.json")
                    {
                        continue;
                    }

                    // file.Name keeps its ".json" ending; GetSubThemeFilePath leaves such a name
                    // unchanged and builds the path in the MapDisp folder itself.
                    var subTheme = ReadStandardSubThemeByName(file.Name);
                    if (subTheme != null)
                    {
                        subthemeList.Add(subTheme);
                    }
                }

                return subthemeList;
            }
            catch (Exception ex)
            {
                // Any failure is reported to developers only, and the sub-themes read before the
                // failure are still returned.
                CMsgSrv.SysMsg("Load sub-theme error: " + ex.ToString(), CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation);
                return subthemeList;
            }
        }

        /// <summary>
        /// Loads all ArcGIS Pro sub-themes from the project's map display directory.
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing the loaded <see cref="ArcGISProSubTheme"/> objects. Returns an empty list if no files are found or an error occurs.</returns>
        public IList<ArcGISProSubTheme> LoadAllArcGISProSubThemes()
        {
            var dir = new DirectoryInfo(CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp");
            IList<ArcGISProSubTheme> subthemeList = new List<ArcGISProSubTheme>();

            // Only the ArcGIS Pro sub-theme files are picked up, which is the set the standard
            // loader filters out.
            var files = dir.GetFiles("*.json", SearchOption.AllDirectories).Where(f => f.Name.EndsWith("_agpsubtheme.json")).ToArray();
            
            if (files == null || files.Length == 0)
            {
                return subthemeList;
            }

            try
            {
                for (int i = 0; i < files.Length; ++i)
                {
                    var file = files[i];
                    if (file.Name == "maptheme.json")
                    {
                        continue;
                    }

                    // GetFileNameWithoutExtension yields "<name>_agpsubtheme";
                    // ReadArcGISSubThemeByName does not append the suffix again because the name
                    // already ends with it.
                    var subTheme = ReadArcGISSubThemeByName(Path.GetFileNameWithoutExtension(file.FullName));
                    if (subTheme != null)
                    {
                        subthemeList.Add(subTheme);
                    }
                }

                return subthemeList;
            }
            catch (Exception ex)
            {
                // As with the standard loader, sub-themes read before a failure are kept and
                // returned.
                CMsgSrv.SysMsg("Load sub-theme error: " + ex.ToString(), CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation);
                return subthemeList;
            }
        }

        /// <summary>
        /// Deletes the specified map theme from the project's map display database.
        /// </summary>
        /// <param name="mapTheme">The <see cref="MapTheme"/> object to be deleted.</param>
        /// <returns><c>true</c> if the map theme was successfully found and deleted; otherwise, <c>false</c>.</returns>
        public bool DeleteMapTheme(MapTheme mapTheme)
        {
            // Removes a theme entry from maptheme.json; the sub-theme files it names are left on
            // disk.
            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = $"{mapThemeDirPath}\\maptheme.json";
            JObject jsonObj = null;

            try
            {
                if (!File.Exists(mapThemePath))
                {
                    return false;
                }

                jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
                // If the root is not an object, jsonObj is null and the indexer throws; the catch
                // below turns that into false.
                var themes = jsonObj["mapThemes"] as JArray;
                if (themes == null)
                {
                    return false;
                }

                bool isFound = false;

                for (int i = 0; i < themes.Count; ++i)
                {
                    var theme = themes[i] as JObject;
                    if (theme == null || !theme.ContainsKey("name"))
                    {
                        continue;
                    }

                    // Names are compared case-insensitively, so "Night" deletes an entry stored as
                    // "NIGHT".
                    if (theme["name"].ToString().ToLower() == mapTheme.Name.ToLower())
                    {
                        isFound = true;
                        // Only the first matching entry is removed; the break also keeps the index
                        // loop from running over the shortened array.
                        themes.RemoveAt(i);
                        break;
                    }
                }

                if (isFound)
                {
                    // The file is rewritten only when something was removed, so a miss leaves the
                    // file's timestamp and content as they were.
                    File.WriteAllText(mapThemePath, jsonObj.ToString());
                }

                return isFound;
            }
            catch (Exception)
            {
                // Any exception, from I/O or parsing, is reported as false without a message.
                return false;
            }
        }

        /// <summary>
        /// Updates an existing map theme in the map display database, or creates a new one if it doesn't exist.
        /// </summary>
        /// <param name="mapTheme">The <see cref="MapTheme"/> object to be updated or created.</param>
        /// <returns><c>true</c> if the operation was successful; otherwise, <c>false</c>.</returns>
        public bool UpdateMapTheme(MapTheme mapTheme)
        {
            // Updates visibilities, sub-theme names and domain settings of an existing entry in
            // place, or adds a new entry when no name matches.
            if (mapTheme == null)
            {
                return false;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = $"{mapThemeDirPath}\\maptheme.json";
            JObject jsonObj = null;

            try
            {
                if (File.Exists(mapThemePath))
                {
                    jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
                }
                else
                {
                    jsonObj = new JObject();
                    jsonObj.Add("mapThemes", new JArray());
                }

                var themes = jsonObj["mapThemes"] as JArray;

                bool isFound = false;

                for (int i = 0; i < themes.Count; ++i)
                {
                    var theme = themes[i] as JObject;
                    if (theme == null || !theme.ContainsKey("name"))
                    {
                        continue;
                    }

                    // Case-insensitive match, the same rule DeleteMapTheme and CreateMapTheme use.
                    if (theme["name"].ToString().ToLower() == mapTheme.Name.ToLower())
                    {
                        isFound = true;
                        var visibilities = mapTheme.Visibilities;
                        // Exactly six flags are stored, one per element type 0..5; a list of any
                        // other length, for example five flags, is replaced by six false values.
                        if (visibilities == null || visibilities.Count() != 6)
                        {
                            visibilities = Enumerable.Repeat(false, 6).ToList();
                        }

                        theme["visibilities"] = JToken.FromObject(visibilities);

                        if (mapTheme.ActiveSubThemes != null)
                        {
                            // Only the sub-theme names are stored; the settings live in each
                            // sub-theme's own file and are resolved again on read.
                            theme["subThemes"] = JToken.FromObject(mapTheme.ActiveSubThemes.Select(s => s.Name).ToList());
                        }
                        else
                        {
                            // With no active sub-themes an empty JSON array is written, so readers
                            // always find an array under "subThemes".
                            theme["subThemes"] = JToken.FromObject(new List<StandardSubTheme>());
                        }

                        // Name and description are left as stored; RenameMapTheme is the method
                        // that changes those.
                        theme["isApplyDomainOnly"] = mapTheme.IsApplyDomainOnly;
                        theme["domainDisplayMode"] = (int)mapTheme.DomainDisplayMode;

                        break;
                    }
                }

                if (isFound)
                {
                    File.WriteAllText(mapThemePath, jsonObj.ToString());
                }
                else
                {
                    // A theme not yet in the file is added through CreateMapTheme, which applies
                    // its own checks and defaults.
                    CreateMapTheme(mapTheme);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged for developers and reported as false.
                CMsgSrv.SysMsg("Edit map theme error: " + ex.ToString(), CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation);
                return false;
            }
        }

        /// <summary>
        /// Renames an existing map theme in the map display database.
        /// </summary>
        /// <param name="mapTheme">The <see cref="MapTheme"/> object to be renamed.</param>
        /// <param name="newName">The new name for the map theme.</param>
        /// <param name="newDescription">The new description for the map theme.</param>
        /// <returns><c>true</c> once the map theme file has been written.</returns>
        public bool RenameMapTheme(MapTheme mapTheme, string newName, string newDescription)
        {
            // Sets a new name and description on the first case-insensitive match. The file is
            // written back whether or not a match was found, so a missing maptheme.json is created
            // with an empty "mapThemes" array. Read and parse exceptions are not caught here.
            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = $"{mapThemeDirPath}\\maptheme.json";
            JObject jsonObj = null;

            if (File.Exists(mapThemePath))
            {
                jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
            }
            else
            {
                jsonObj = new JObject();
                jsonObj.Add("mapThemes", new JArray());
            }

            var themes = jsonObj["mapThemes"] as JArray;

            for (int i = 0; i < themes.Count; ++i)
            {
                var theme = themes[i] as JObject;
                if (theme == null || !theme.ContainsKey("name"))
                {
                    continue;
                }

                if (theme["name"].ToString().ToLower() == mapTheme.Name.ToLower())
                {
                    // Only the first matching entry is renamed; the sub-theme names it lists are
                    // kept unchanged.
                    theme["name"] = newName;
                    theme["description"] = newDescription;
                    break;
                }
            }

            jsonObj["mapThemes"] = themes;

            File.WriteAllText(mapThemePath, jsonObj.ToString());
            return true;
        }

        /// <summary>
        /// Parses legacy map display files for all legacy element types and loads them into the project's map display directory.
        /// </summary>
        public void ParseAllLegacyLayerFile()
        {
            // Converts each legacy .mds map display file under MapDisp into a map theme with one
            // standard sub-theme per element type that has renderer settings, then marks the
            // matching database record so the file is not converted again.
            var dir = new DirectoryInfo(CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp");
            var files = dir.GetFiles("*.mds", SearchOption.AllDirectories); // Get all legacy mds files

            if (files == null || files.Length == 0)
            {
                return;
            }

            XDBTable table = null;

            try
            {
                int tableId = 216;  // Get the table ID of the map_display database table.
                table = CHaXDBSrv.Instance.OpenTableEx(tableId, -999, -999);

                if (table == null)
                {
                    return;
                }

                table.FindField("ID");
                int descriptField = table.FindField("DESCRIPT");

                for (int i = 0; i < files.Length; ++i)
                {
                    IList<SubTheme> subthemeList = new List<SubTheme>();

                    var rec = new HnRecord();
                    var mapThemeName = Path.GetFileNameWithoutExtension(files[i].FullName);

                    // The theme name is the .mds file name without its extension and must exist as
                    // a record in the table; files without a record are skipped.
                    if (!table.SeekRecord(mapThemeName, rec, DBConst.XDBRecAccept.XDB_ACCEPT, true))
                        continue;

                    var descript = CHaStrHandle.StrTrim(rec.Item(descriptField));
                    if (descript.EndsWith("*")) // Asterisk sign at the end of the descript field means the file has been migrated already.
                        continue;

                    // Converted themes start with all six element types visible and the Entire
                    // domain mode, whereas CreateMapTheme on its own falls back to six false flags
                    // when visibilities are invalid.
                    var mapTheme = new MapTheme()
                    {
                        Name = mapThemeName,
                        Description = descript,
                        Visibilities = Enumerable.Repeat(true, 6).ToList(),
                        DomainDisplayMode = DomainDisplayMode.Entire
                    };

                    // Six bags and six render settings, one slot per element type 0..5.
                    // OpenMapDisplay fills them from the .mds file, and slots it leaves null
                    // produce no sub-theme.
                    var dataBags = new CHaDataBag[6];

                    for (int j = 0; j <= dataBags.GetUpperBound(0); j++)
                    {
                        dataBags[j] = new CHaDataBag();
                    }

                    var renderSettings = new CHaRenderSetting[6];
                    CHaMapSrv.Instance.SrvRenderer.OpenMapDisplay(files[i].FullName, renderSettings, dataBags);

                    for (int j = 0; j < 6; ++j)
                    {
                        var subTheme = ParseLegacyRendererInfo(renderSettings[j], dataBags[j]);
                        if (subTheme != null)
                        {
                            subthemeList.Add(subTheme);
                        }
                    }

                    mapTheme.ActiveSubThemes = subthemeList;
                    // Adds the theme entry, listing the generated sub-theme names, to
                    // maptheme.json.
                    CreateMapTheme(mapTheme);

                    // The camel-case resolver writes property names such as "fromColor" and
                    // "breaksCount", which are the keys ReadStandardSubThemeByName looks up.
                    var serializer = new JsonSerializer();
                    serializer.ContractResolver = new CamelCasePropertyNamesContractResolver();

                    foreach (var subTheme in subthemeList)
                    {
                        // Each sub-theme goes to MapDisp\<name>.json, where the name is the legacy
                        // field plus "_" and four random characters, for example a field FLOW
                        // becomes something like "FLOW_K3Z9".
                        var destPath = GetSubThemeFilePath(subTheme.Name);
                        JToken token = JToken.FromObject(subTheme, serializer);
                        File.WriteAllText(destPath, token.ToString());
                    }

                    rec.Item(descriptField).Value = descript + "*"; // Add an asterisk sign at the end of the descript field to indicate the file has been migrated.
                    table.UpdateRecord(rec, true, false, false); // Save data to the table
                }

                return;
            }
            catch (Exception ex)
            {
                // Failures are logged for developers as information. Files converted before the
                // failure keep their asterisk marker and are skipped on the next run.
                CMsgSrv.SysMsg("Transform legacy map display files error: " + ex.ToString(), CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Information);
                return;
            }
            finally
            {
                // The table handle is reset in finally so it is released on success, early return
                // and error alike.
                if (table != null) table.Reset();
                table = null;
            }
        }

        /// <summary>
        /// Creates a new map theme in the project's map display database.
        /// </summary>
        /// <param name="mapTheme">The <see cref="MapTheme"/> object to be created.</param>
        /// <returns>The result of the creation operation.</returns>
        public bool CreateMapTheme(MapTheme mapTheme)
        {
            // Appends a new entry to maptheme.json. A null theme or an empty name is rejected with
            // a developer message.
            if (mapTheme == null || string.IsNullOrEmpty(mapTheme.Name))
            {
                CMsgSrv.SysMsg("Invalid map theme configuration.", CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Information);
                return false;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = $"{mapThemeDirPath}\\maptheme.json";
            JObject jsonObj = null;

            // A missing file is treated as an empty theme list and is created on write.
            if (File.Exists(mapThemePath))
            {
                jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
            }
            else
            {
                jsonObj = new JObject();
                jsonObj.Add("mapThemes", new JArray());
            }

            var visibilities = mapTheme.Visibilities;
            // Visibilities are normalized to six flags, one per element type; any other length
            // becomes six false values.
            if (visibilities == null || visibilities.Count() != 6)
            {
                visibilities = Enumerable.Repeat(false, 6).ToList();
            }

            var themes = jsonObj["mapThemes"] as JArray;
            // The duplicate check is case-insensitive and skips entries without a usable name, so
            // "Night" is refused when "NIGHT" exists, and the method returns false after telling
            // the user.
            if (themes.Where(m => m is JObject && ((JObject)m).ContainsKey("name") && ((JObject)m)["name"] != null && ((JObject)m)["name"].ToString().ToLower() == mapTheme.Name.ToLower()).Count() > 0)
            {
                CMsgSrv.SysMsg("Map theme " + mapTheme.Name + " already exists! Please use another name.", CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                return false;
            }

            // Precondition: ActiveSubThemes must be non-null here, and only the names are stored.
            // The sub-theme files themselves are written elsewhere.
            IList<string> subthemeName = mapTheme.ActiveSubThemes.Select(m => m.Name).ToList();
            // The new entry goes at the end of the array, so LoadAllMapThemes returns themes in
            // creation order. I/O errors from the write below are not caught.
            themes.Add(new JObject()
            {
                { "name", mapTheme?.Name },
                { "description", mapTheme?.Description },
                { "visibilities", JToken.FromObject(visibilities) },
                { "subThemes", JToken.FromObject(subthemeName) },
                { "isApplyDomainOnly", mapTheme?.IsApplyDomainOnly },
                { "domainDisplayMode", (int)mapTheme?.DomainDisplayMode }
            });

            jsonObj["mapThemes"] = themes;
            File.WriteAllText(mapThemePath, jsonObj.ToString());
            return true;
        }

        /// <summary>
        /// Clones an existing map theme with a new name and description, including all its properties and sub-themes.
        /// </summary>
        /// <param name="oldThemeName">The name of the existing map theme to clone.</param>
        /// <param name="newThemeName">The name of the new map theme.</param>
        /// <param name="newDescript">The description of the new map theme.</param>
        /// <returns><c>true</c> if the cloning operation was successful and the new map theme was saved; otherwise, <c>false</c> if the original map theme was not found or saving failed.</returns>
        public bool CloneMapTheme(string oldThemeName, string newThemeName, string newDescript)
        {
            // Copies an entry in maptheme.json under a new name and description. The copy keeps
            // the original's sub-theme names, so both themes refer to the same sub-theme files.
            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = mapThemeDirPath + @"\maptheme.json";
            JObject jsonObj = null;

            if (!File.Exists(mapThemePath))
            {
                return false;
            }
            else
            {
                jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
            }

            // A file without a "mapThemes" key cannot hold the source theme, so cloning fails with
            // false.
            if (!jsonObj.ContainsKey("mapThemes") || jsonObj["mapThemes"] == null)
            {
                return false;
            }

            var themes = jsonObj["mapThemes"] as JArray;

            // The source name is matched case-insensitively through ToUpper, and the first match
            // wins.
            var theme = themes.Where(t => t["name"].ToString().ToUpper() == oldThemeName.ToUpper()).FirstOrDefault();
            if (theme == null)
            {
                return false;
            }

            var mapTheme = theme as JObject;
            if (mapTheme == null)
            {
                return false;
            }

            // Missing keys on the source get defaults: six visible flags, an empty sub-theme list
            // and false for isApplyDomainOnly.
            themes.Add(new JObject
            {
                { "name", newThemeName },
                { "description", newDescript },
                { "visibilities", mapTheme.ContainsKey("visibilities") ? mapTheme["visibilities"] : JToken.FromObject(Enumerable.Repeat(true, 6).ToList()) },
                { "subThemes", mapTheme.ContainsKey("subThemes") ? mapTheme["subThemes"] : JToken.FromObject(new List<string>()) },
                { "isApplyDomainOnly", mapTheme.ContainsKey("isApplyDomainOnly") ? mapTheme["isApplyDomainOnly"] : false },
            });

            File.WriteAllText(mapThemePath, jsonObj.ToString());
            return true;
        }

        /// <summary>
        /// Validates whether a given name meets the specified naming rules.
        /// </summary>
        /// <param name="name">The name to be validated.</param>
        /// <param name="nameType">The type of name being validated (e.g., "Map Theme", "Sub Theme") for error messages.</param>
        /// <returns><c>true</c> if the name is valid; otherwise, <c>false</c>.</returns>
        public bool IsNameValid(string name, string nameType)
        {
            // Names longer than 255 characters are refused with a user warning.
            if (name.Length > 255)
            {
                CMsgSrv.SysMsg("Name should have 255 or less than 255 characters.", CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.User, MsgBoxStyle.ApplicationModal, false, true, "GarsaLor Pro");
                return false;
            }

            // Walks the name one character at a time (1-based index into Substring) and refuses it
            // at the first of 17 listed characters, space included. For example, "Max Flow" fails
            // on the space while "Max_Flow" passes.
            for (int i = 1; i <= name.Length; i++)
            {
                string text = name.Substring(i - 1, 1);
                switch (text)
                {
                    case " ":
                    case "!":
                    case "(":
                    case ")":
                    case "*":
                    case "/":
                    // Rejecting ';' also keeps a name from splitting an entry in the
                    // semicolon-separated "Active Display Sets" string.
                    case ";":
                    case "<":
                    case "=":
                    case ">":
                    case "?":
                    case "[":
                    case "\\":
                    case "]":
                    case "^":
                    case "|":
                    case "~":
                        CMsgSrv.SysMsg("Invalid " + nameType + " Name!", CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.User, MsgBoxStyle.ApplicationModal, false, true, "GarsaLor Pro");
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if a map theme with the specified name already exists in the project's map display database.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns><c>true</c> if a map theme with the given name exists; otherwise, <c>false</c>.</returns>
        public bool IsMapThemeNameExists(string name)
        {
            // An empty name never counts as existing.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath() + @"\" + "MapDisp";
            var mapThemePath = $"{mapThemeDirPath}\\maptheme.json";
            JObject jsonObj = null;

            // A missing file is read as an empty list, so every name is then reported as free.
            if (File.Exists(mapThemePath))
            {
                jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(mapThemePath)) as JObject;
            }
            else
            {
                jsonObj = new JObject();
                jsonObj.Add("mapThemes", new JArray());
            }

            var themes = jsonObj["mapThemes"] as JArray;

            // Same case-insensitive rule as CreateMapTheme, so this check predicts whether
            // creation would be refused as a duplicate.
            if (themes.Where(m => m is JObject && ((JObject)m).ContainsKey("name") && ((JObject)m)["name"] != null && ((JObject)m)["name"].ToString().ToLower() == name.ToLower()).Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if a sub-theme with the specified name already exists as a file in the project's map display directory.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns><c>true</c> if a sub-theme with the given name exists; otherwise, <c>false</c>.</returns>
        public bool IsSubThemeNameExists(string name)
        {
            // A sub-theme name is taken if either the standard file <name>.json or the ArcGIS Pro
            // file <name>_agpsubtheme.json exists, so both kinds share one name space.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
            var standardPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{name}.json";
            var agpPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{name}_agpsubtheme.json";

            if (File.Exists(standardPath) || File.Exists(agpPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a new standard sub-theme in the project's map display directory.
        /// </summary>
        /// <param name="displaySet">The <see cref="StandardSubTheme"/> object to be created.</param>
        /// <returns><c>true</c> if the sub-theme was successfully created; otherwise, <c>false</c>.</returns>
        public bool CreateStandardSubTheme(StandardSubTheme displaySet)
        {
            // Names ending in "_agpsubtheme" are refused because "X_agpsubtheme" would be written
            // as X_agpsubtheme.json, which the loaders treat as an ArcGIS Pro sub-theme.
            if (displaySet == null || string.IsNullOrEmpty(displaySet.Name) || displaySet.Name.EndsWith("_agpsubtheme"))
            {
                return false;
            }

            try
            {
                var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
                var legacyPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{displaySet.Name}.json";
                // Any earlier file of the same name is deleted and then written anew, so saving
                // under an existing name overwrites it.
                if (File.Exists(legacyPath))
                {
                    File.Delete(legacyPath);
                }

                var serializer = new JsonSerializer();
                serializer.ContractResolver = new CamelCasePropertyNamesContractResolver();
                // Null properties are left out of the JSON, so on read those keys fall back to the
                // defaults in ReadStandardSubThemeByName.
                serializer.NullValueHandling = NullValueHandling.Ignore;
                JObject jsonObj = JObject.FromObject(displaySet, serializer);

                var destPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{displaySet.Name}.json";
                File.WriteAllText(destPath, jsonObj.ToString());
                return true;
            }
            catch (Exception ex)
            {
                // Write failures are logged for developers and reported as false.
                CMsgSrv.SysMsg("Load sub-theme error: " + ex.ToString(), CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation);
                return false;
            }
        }

        /// <summary>
        /// Creates a new ArcGIS Pro sub-theme in the project's map display directory.
        /// </summary>
        /// <param name="subTheme">The <see cref="ArcGISProSubTheme"/> object to be created.</param>
        /// <returns><c>true</c> if the ArcGIS Pro sub-theme was successfully created; otherwise, <c>false</c>.</returns>
        public bool CreateArcGISProSubTheme(ArcGISProSubTheme subTheme)
        {
            // Besides a name, the element type must be in 0..5, the range used for element types
            // throughout this class.
            if (subTheme == null || string.IsNullOrEmpty(subTheme.Name) || subTheme.ElementType < 0 || subTheme.ElementType > 5)
            {
                return false;
            }

            try
            {
                var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
                // ArcGIS Pro sub-themes carry the _agpsubtheme suffix; the old file is deleted
                // first so the new content fully replaces it.
                var destPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{subTheme.Name}_agpsubtheme.json";
                if (File.Exists(destPath))
                {
                    File.Delete(destPath);
                }

                var serializer = new JsonSerializer();
                serializer.ContractResolver = new CamelCasePropertyNamesContractResolver();
                serializer.NullValueHandling = NullValueHandling.Ignore;
                JObject jsonObj = JObject.FromObject(subTheme, serializer);

                File.WriteAllText(destPath, jsonObj.ToString());
                return true;
            }
            catch
            {
                // Any exception is reported as false without a message.
                return false;
            }
        }

        /// <summary>
        /// Generates temporary layers for an ArcGIS Pro sub-theme in the map display.
        /// </summary>
        /// <param name="subTheme">The <see cref="ArcGISProSubTheme"/> object for which to generate layers.</param>
        /// <returns><c>true</c> if the layers were successfully generated; otherwise, <c>false</c>.</returns>
        public async Task<bool> GenerateAGPSubThemeTempLayer(ArcGISProSubTheme subTheme)
        {
            // Builds an "<element type> Display" feature layer in the "Map Theme" group for the
            // sub-theme's element type and joins the sub-theme's tables to it. In the standard
            // workflow the tables come from the scenario geodatabase; in the plugin workflow they
            // come from DuckDB.
            if (subTheme == null || subTheme.JoinedTables == null)
            {
                return false;
            }

            GroupLayer displayGroupLayer = null;
            // Map and layer calls run inside QueuedTask.Run, as the ArcGIS Pro SDK requires for
            // such work.
            await QueuedTask.Run(() =>
            {
                displayGroupLayer = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0, default(GroupLayer), true);
                displayGroupLayer?.SetExpanded(true);
            });

            try
            {
                FeatureLayer layer = null;
                // With no active model-input scenario there is no geodatabase path to join
                // against, so the method stops with false.
                var scenario = ZentaRio.Common.HxDll.ScnGetActiveDataSet((int)OutputType.jOModelInput);
                if (string.IsNullOrEmpty(scenario))
                {
                    return false;
                }

                // Scenario geodatabase path, for example project "Net" and scenario "S1" give
                // "Net.OUT\SCENARIO\S1\S1.gdb".
                string outputPath = $@"{CHaPrjSrv.GetPrjKey()}.OUT\SCENARIO\{scenario}\{scenario}.gdb";

                layer = null;
                await QueuedTask.Run(() =>
                {
                    // The element type's feature class is taken from the map and unwrapped to its
                    // original feature class, and the new layer is built from that class's path.
                    using (var orgFeatureClass = CHaModelSrv.Instance.GetFeatureClass(MapView.Active.Map, subTheme.ElementType))
                    {
                        using (var featureClass = CHaLayerSrv.GetOriginalFeatureClass2(orgFeatureClass))
                        {
                            if (featureClass != null && featureClass.GetPath() != null)
                            {
                                var title = CHaModelBaseSrv.Instance.GetStringElmType(subTheme.ElementType) + " Display";
                                // Any existing layer with the same title is removed first, so the
                                // group holds one display layer per element type. Type 5 is looked
                                // up as a polyline layer and the others as point layers.
                                CHaLayerSrv.DeleteLayerFromMap(MapView.Active.Map, displayGroupLayer, title, subTheme.ElementType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                                var layerPath = featureClass?.GetPath().LocalPath;
                                layer = LayerFactory.Instance.CreateLayer(new Uri(layerPath), displayGroupLayer, subTheme.ElementType, title) as FeatureLayer;
                            }
                        }
                    }
                });

                // If no layer could be built, for example because the feature class has no path,
                // the method returns false.
                if (layer == null)
                {
                    return false;
                }

                bool bSync = false;
                MapDisplayWorkflowType workflowType = CHaMapSrv.Instance.GetMapDisplayWorkflow();
                // The standard workflow makes two passes. The first finds joined tables missing
                // from the scenario geodatabase and synchronizes them all in one call, and the
                // second joins every table to the layer.
                if (workflowType == MapDisplayWorkflowType.StandardModelDataset)
                {
                    IList<int> outputElmTypes = new List<int>();
                    IDictionary<int, IList<int>> inputElmTypes = new Dictionary<int, IList<int>>();
                    foreach (var joinedTable in subTheme.JoinedTables)
                    {
                        // 0: _h.DBF, 1: base.DBF and 2: _outTimeStep.DBF
                        var index = joinedTable.TableIndex;

                        // Define the name of joined table.
                        string joinedTableName = GetJoinedTableName(subTheme.ElementType, index);
                        // GetJoinedTableName returns empty for an invalid element type, and for
                        // index 2 when no output or time step is active; such entries are skipped.
                        if (string.IsNullOrEmpty(joinedTableName) || String.IsNullOrEmpty(joinedTableName))
                        {
                            continue;
                        }

                        // Index 2 (results) missing tables are collected as output element types;
                        // indexes 0 and 1 are collected per element type with their table indexes.
                        if (index == 2) // Mark if one joined table is the results table and the corresponding GeoDatabase table is not existed in the scenario's GeoDatabase.
                        {
                            if (!await CHaProGeoDBSrv.IsTableExists(outputPath, joinedTableName))
                            {
                                outputElmTypes.Add(subTheme.ElementType);
                                bSync = true;
                            }
                        }
                        else // Mark if one joined table is an input table and the corresponding GeoDatabase table is not existed in the scenario's GeoDatabase.
                        {
                            if (!await CHaProGeoDBSrv.IsTableExists(outputPath, joinedTableName))
                            {
                                if (inputElmTypes.ContainsKey(subTheme.ElementType))
                                {
                                    inputElmTypes[subTheme.ElementType].Add(index);
                                }
                                else
                                {
                                    inputElmTypes.Add(subTheme.ElementType, new List<int> { index });
                                }

                                bSync = true;
                            }
                        }
                    }

                    // SynchronizeDataParallel runs only when at least one table was missing.
                    if (bSync)
                    {
                        await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(outputElmTypes, inputElmTypes);
                    }

                    foreach (var joinedTable in subTheme.JoinedTables)
                    {
                        // 0: _h.DBF, 1: base.DBF and 2: _outTimeStep.DBF
                        var index = joinedTable.TableIndex;

                        // Define the name of joined table.
                        string joinedTableName = GetJoinedTableName(subTheme.ElementType, index);

                        // Each table is joined on layer field MOID to table field ID, and the
                        // layer is addressed as "Map Theme\<layer name>".
                        await CHaFeatureTblSrv.JoinATable(@"Map Theme\" + layer.Name, "MOID", outputPath + @"\" + joinedTableName, "ID", true);
                    }
                }
                else if (workflowType == MapDisplayWorkflowType.PluginDataSource)
                {
                    // In the plugin workflow the sub-theme's table indexes are loaded into DuckDB
                    // before any table is opened, so the datastore can find them.
                    IDictionary<int, IList<int>> tableDict = new Dictionary<int, IList<int>>();
                    IList<int> currentDict = new List<int>();
                    foreach (var table in subTheme.JoinedTables)
                    {
                        currentDict.Add(table.TableIndex);
                    }

                    tableDict[subTheme.ElementType] = currentDict;
                    SynchronizeInMemoryTable(tableDict);

                    await QueuedTask.Run(async () =>
                    {
                        // The plugin datastore is opened with the fixed identifier and the
                        // in-memory database path declared at the top of the class.
                        using (var duckDbDataStore = new PluginDatastore(new PluginDatasourceConnectionPath(PLUGIN_DATASOURCE_DUCKDB_IDENTIFIER, new Uri(INMEMORY_DATABASE_PATH, UriKind.Absolute))))
                        {
                            foreach (var table in subTheme.JoinedTables)
                            {
                                // The table name follows the same rule as SynchronizeInMemoryTable
                                // (TableName(index + 1), plus "_h" for index 0), so it names the
                                // table just created. Index 2 gets no time suffix here.
                                string inMemoryTableName = CHaModelBaseSrv.Instance.ElmProperties[subTheme.ElementType].TableName(table.TableIndex + 1);
                                if (table.TableIndex == 0)
                                {
                                    inMemoryTableName += "_h";
                                }

                                using (var tableInDuckDb = duckDbDataStore.OpenTable(inMemoryTableName))
                                {
                                    // The DuckDB table is added as a standalone table in the group
                                    // so the join can address it by "<group>\<table>", and it is
                                    // removed from the group after the join call.
                                    var fileTable = StandaloneTableFactory.Instance.CreateStandaloneTable(new StandaloneTableCreationParams(tableInDuckDb), displayGroupLayer);
                                    await CHaProGeoDBSrv.JoinTable(displayGroupLayer.Name + @"\" + layer?.Name, "MOID", displayGroupLayer.Name + @"\" + tableInDuckDb.GetName(), "ID", true);
                                    displayGroupLayer.RemoveStandaloneTable(fileTable);
                                }
                            }
                        }
                    });
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure gives false, but layers already removed or added to the group before
                // the failure stay as they are.
                return false;
            }
        }

        /// <summary>
        /// Checks if the lyrx file of an ArcGIS Pro sub-theme exists in the project's map display directory.
        /// </summary>
        /// <param name="subTheme">The <see cref="ArcGISProSubTheme"/> object to check.</param>
        /// <returns><c>true</c> if the sub-theme is ready (i.e., its file has been saved the lyrx file); otherwise, <c>false</c>.</returns>
        public bool IsArcGISSubThemeReady(ArcGISProSubTheme subTheme)
        {
            // Ready means a file MapDisp\<name>.lyrx exists; the sub-theme's LyrxFile property is
            // not consulted.
            if (subTheme == null || string.IsNullOrEmpty(subTheme.Name))
            {
                return false;
            }

            try
            {
                var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
                if (File.Exists($"{mapThemeDirPath}\\" + "MapDisp" + $"\\{subTheme.Name}.lyrx"))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new standard sub-theme with the given name and description. With no source it
        /// gets fixed defaults for element type 0 (yellow-to-green colours, four breaks, size 4).
        /// Otherwise it copies the source's settings field by field. In both cases the flow arrow
        /// size comes from the renderer's current value when that is positive, else 10.
        /// </summary>
        public StandardSubTheme CloneStandardSubTheme(StandardSubTheme srcDisplaySet, string newName, string newDescription)
        {
            if (srcDisplaySet == null)
            {
                // The decimal placement default comes from the system setting, the same fallback
                // ReadStandardSubThemeByName uses.
                return new StandardSubTheme
                {
                    Name = newName,
                    Description = newDescription,
                    ElementType = 0,
                    IsSizeEnabled = false,
                    FromSize = 4,
                    ToSize = 4,
                    IsColorEnabled = true,
                    ColorOption = 0,
                    FromColor = "#ffffff00",
                    ToColor = "#ff008000",
                    BreaksCount = 4,
                    IsShowSymbol = true,
                    IsShowLabel = false,
                    UseAdvancedTextSymbol = false,
                    Prefix = "",
                    Surfix = "",
                    Heading = "",
                    DecimalPlacement = SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace),
                    FlowArrowSize = CHaSrvRendererBase.Instance.m_rSymSizeArrow > 0 ? CHaSrvRendererBase.Instance.m_rSymSizeArrow : 10
                };
            }

            return new StandardSubTheme
            {
                Name = newName,
                Description = newDescription,
                Breakers = srcDisplaySet.Breakers,
                BreaksCount = srcDisplaySet.BreaksCount,
                Category = srcDisplaySet.Category,
                DataFormat = srcDisplaySet.DataFormat,
                ElementType = srcDisplaySet.ElementType,
                Field = srcDisplaySet.Field,
                ColorOption = srcDisplaySet.ColorOption,
                IsColorEnabled = srcDisplaySet.IsColorEnabled,
                IsSizeEnabled = srcDisplaySet.IsSizeEnabled,
                FromColor = srcDisplaySet.FromColor,
                FromSize = srcDisplaySet.FromSize,
                Heading = srcDisplaySet.Heading,
                IsShowFlowDirection = srcDisplaySet.IsShowFlowDirection,
                IsShowLabel = srcDisplaySet.IsShowLabel,
                IsShowSymbol = srcDisplaySet.IsShowSymbol,
                UseAdvancedTextSymbol = srcDisplaySet.UseAdvancedTextSymbol,
                LabelSetting = srcDisplaySet.LabelSetting,
                LinePlaceOption = srcDisplaySet.LinePlaceOption,
                PointPlaceOption = srcDisplaySet.PointPlaceOption,
                Prefix = srcDisplaySet.Prefix,
                RendererMethod = srcDisplaySet.RendererMethod,
                SrcType = srcDisplaySet.SrcType,
                Surfix = srcDisplaySet.Surfix,
                ToColor = srcDisplaySet.ToColor,
                ToSize = srcDisplaySet.ToSize,
                YOffset = srcDisplaySet.YOffset,
                DecimalPlacement = srcDisplaySet.DecimalPlacement,
                FlowArrowSize = CHaSrvRendererBase.Instance.m_rSymSizeArrow > 0 ? CHaSrvRendererBase.Instance.m_rSymSizeArrow : 10
            };
        }

        /// <summary>
        /// Deletes a sub-theme from the project's map display database and its corresponding file.
        /// </summary>
        /// <param name="subTheme">The <see cref="SubTheme"/> object to be deleted.</param>
        /// <returns><c>true</c> if the sub-theme was successfully deleted; otherwise, <c>false</c>.</returns>
        public bool DeleteSubTheme(SubTheme subTheme)
        {
            // Removes the sub-theme's name from every map theme's "subThemes" array
            // (case-insensitive), then deletes its own file and, for ArcGIS Pro sub-themes, its
            // saved .lyrx file.
            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
            var mapThemePath = mapThemeDirPath + "\\MapDisp\\maptheme.json";

            try
            {
                if (File.Exists(mapThemePath))
                {
                    JObject jsonObj = null;
                    bool isFound = false;

                    // The JSON is read inside these using blocks, and the write below happens
                    // after they close, so the file is no longer held open by the reader when it
                    // is overwritten.
                    using (StreamReader sr = File.OpenText(mapThemePath))
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        jsonObj = JToken.ReadFrom(reader) as JObject;

                        if (jsonObj != null && jsonObj["mapThemes"] is JArray)
                        {
                            var themes = jsonObj["mapThemes"] as JArray;
                            for (int i = 0; i < themes.Count; ++i)
                            {
                                var theme = themes[i];
                                if (theme["subThemes"] != null && theme["subThemes"] is JArray)
                                {
                                    var displaySets = theme["subThemes"] as JArray;
                                    for (int j = 0; j < displaySets?.Count; ++j)
                                    {
                                        // Each theme is searched, so a sub-theme used by several
                                        // map themes is removed from all of them.
                                        if (displaySets[j].ToString().ToLower() == subTheme.Name.ToLower())
                                        {
                                            isFound = true;
                                            displaySets[j].Remove();
                                        }
                                    }

                                    theme["subThemes"] = displaySets;
                                }
                            }
                        }
                    }

                    // maptheme.json is rewritten only when at least one reference was removed.
                    if (isFound)
                    {
                        File.WriteAllText(mapThemePath, jsonObj.ToString());
                    }
                }

                var path = string.Empty;
                // The file to delete depends on the runtime type: <name>.json for standard and
                // <name>_agpsubtheme.json for ArcGIS Pro.
                if (subTheme is StandardSubTheme)
                {
                    path = GetSubThemeFilePath(subTheme.Name);
                }
                else if (subTheme is ArcGISProSubTheme)
                {
                    // The path is still empty at this point, so appending gives the same result as
                    // assigning.
                    path += GetSubThemeFilePath($"{subTheme.Name}_agpsubtheme");

                    var lyrxPath = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{subTheme.Name}.lyrx"; // Delete the file of saved layer in the ArcGIS Pro context.
                    if (File.Exists(lyrxPath))
                    {
                        File.Delete(lyrxPath);
                    }
                }

                // If the sub-theme is neither type, the path stays empty, File.Exists returns
                // false, and only maptheme.json is changed.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged for developers and reported as false; deletions done
                // before it stay done.
                CMsgSrv.SysMsg("Delete sub-theme error: " + ex.ToString(), CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a standard sub-theme from its corresponding JSON file in the project's map display directory by its name.
        /// </summary>
        /// <param name="name">The name of the sub-theme to read.</param>
        /// <returns>A <see cref="StandardSubTheme"/> object if the file is found and successfully parsed; otherwise, <c>null</c>.</returns>
        public StandardSubTheme ReadStandardSubThemeByName(string name)
        {
            // The name may be given with or without ".json"; both resolve to the same MapDisp
            // path.
            var path = GetSubThemeFilePath(name);
            if (!File.Exists(path))
            {
                return null;
            }

            using (StreamReader sr = File.OpenText(path))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                try
                {
                    // Each property falls back to a default when its key is missing, for example
                    // no "breaksCount" gives 4 and no "name" gives "MTH_" plus four random
                    // characters.
                    JObject jsonObj = JToken.ReadFrom(reader) as JObject;
                    if (jsonObj == null)
                    {
                        return null;
                    }

                    var subTheme = new StandardSubTheme()
                    {
                        Name = jsonObj.ContainsKey("name") ? jsonObj["name"]?.ToString() : "MTH_" + RandomString(4),
                        ElementType = jsonObj.ContainsKey("elementType") ? jsonObj["elementType"].ToObject<int>() : 0,
                        SrcType = jsonObj.ContainsKey("srcType") ? jsonObj["srcType"].ToObject<int>() : 0,
                        RendererMethod = jsonObj.ContainsKey("rendererMethod") ? jsonObj["rendererMethod"].ToObject<int>() : 0,
                        DataFormat = (DBConst.XDBFieldType)jsonObj["dataFormat"].ToObject<int>(),
                        IsColorEnabled = jsonObj.ContainsKey("isColorEnabled") ? jsonObj["isColorEnabled"]?.ToObject<bool>() : true,
                        ColorOption = jsonObj.ContainsKey("colorOption") ? jsonObj["colorOption"]?.ToObject<int>() : 0,
                        FromColor = jsonObj.ContainsKey("fromColor") ? jsonObj["fromColor"]?.ToString() : "#ff000000",
                        ToColor = jsonObj.ContainsKey("toColor") ? jsonObj["toColor"]?.ToString() : "#ff000000",
                        IsSizeEnabled = jsonObj.ContainsKey("isSizeEnabled") ? jsonObj["isSizeEnabled"]?.ToObject<bool>() : false,
                        FromSize = jsonObj.ContainsKey("fromSize") ? jsonObj["fromSize"].ToObject<double>() : 4,
                        ToSize = jsonObj.ContainsKey("toSize") ? jsonObj["toSize"].ToObject<double>() : 4,
                        BreaksCount = jsonObj.ContainsKey("breaksCount") ? jsonObj["breaksCount"].ToObject<int>() : 4,
                        Prefix = jsonObj.ContainsKey("prefix") ? jsonObj["prefix"]?.ToString() : "",
                        Surfix = jsonObj.ContainsKey("surfix") ? jsonObj["surfix"]?.ToString() : "",
                        Heading = jsonObj.ContainsKey("heading") ? jsonObj["heading"]?.ToString() : "",
                        Field = jsonObj.ContainsKey("field") ? jsonObj["field"]?.ToString() : "",
                        IsShowLabel = jsonObj.ContainsKey("isShowLabel") ? jsonObj["isShowLabel"].ToObject<bool>() : false,
                        IsShowSymbol = jsonObj.ContainsKey("isShowSymbol") ? jsonObj["isShowSymbol"].ToObject<bool>() : true,
                        UseAdvancedTextSymbol = jsonObj.ContainsKey("useAdvancedTextSymbol") ? jsonObj["useAdvancedTextSymbol"]?.ToObject<bool>() : false,
                        LabelSetting = new LabelSetting
                        {
                            Color = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("color") ? jsonObj["labelSetting"]["color"]?.ToString() : "#ff000000",
                            Style = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("style") ? (TextStyle)jsonObj["labelSetting"]["style"]?.ToObject<int>() : TextStyle.Regular,
                            Size = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("size") ? jsonObj["labelSetting"]["size"].ToObject<double>() : 12,
                            FontName = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("fontName") ? jsonObj["labelSetting"]["fontName"]?.ToString() : "Arial",
                            LinePlaceOption = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("linePlaceOption") ? jsonObj["labelSetting"]["linePlaceOption"].ToObject<int>() : 1,
                            PointPlaceOption = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("pointPlaceOption") ? jsonObj["labelSetting"]["pointPlaceOption"].ToObject<int>() : 0,
                            YOffset = jsonObj.ContainsKey("labelSetting") && jsonObj["labelSetting"].HasValues && (jsonObj["labelSetting"] as JObject).ContainsKey("yOffset") ? jsonObj["labelSetting"]["yOffset"].ToObject<double>() : 0
                        },
                        DecimalPlacement = jsonObj.ContainsKey("decimalPlacement") ? jsonObj["decimalPlacement"].ToObject<int>() : SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace),
                        IsShowFlowDirection = jsonObj.ContainsKey("isShowFlowDirection") ? jsonObj["isShowFlowDirection"].ToObject<bool>() : false,
                        FlowArrowSize = jsonObj.ContainsKey("flowArrowSize") ? jsonObj["flowArrowSize"].ToObject<double>() > 0 ? jsonObj["flowArrowSize"].ToObject<double>() : 10 : CHaSrvRendererBase.Instance.m_rSymSizeArrow > 0 ? CHaSrvRendererBase.Instance.m_rSymSizeArrow : 10
                    };

                    // Setup data breakers collection.
                    var breakersArray = jsonObj["breakers"] != null ? jsonObj["breakers"].ToObject<JArray>() : null;
                    // Breakers are set only when the file has a "breakers" array; null elements
                    // are dropped, and a file without the key leaves whatever Breakers the new
                    // object starts with.
                    if (breakersArray != null)
                    {
                        var breakers = new System.Collections.ObjectModel.ObservableCollection<DisplayDataBreaker>();

                        if (breakersArray != null)
                        {
                            for (int i = 0; i < breakersArray.Count; ++i)
                            {
                                var breaker = breakersArray[i].ToObject<DisplayDataBreaker>();
                                if (breaker != null)
                                {
                                    breakers.Add(breaker);
                                }
                            }
                        }

                        subTheme.Breakers = breakers;
                    }


                    return subTheme;
                }
                catch (Exception ex)
                {
                    // Parse errors, including a file without "dataFormat" (the one key read
                    // without a fallback), are logged for developers and give null, so the loaders
                    // skip that sub-theme.
                    CMsgSrv.SysMsg("Read displayset information error! " + ex.Message, CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads an ArcGIS Pro sub-theme from its corresponding JSON file in the project's map display directory by its name.
        /// </summary>
        /// <param name="name">The name of the sub-theme to read.</param>
        /// <returns>An <see cref="ArcGISProSubTheme"/> object if the file is found and successfully parsed; otherwise, <c>null</c>.</returns>
        public ArcGISProSubTheme ReadArcGISSubThemeByName(string name)
        {
            // The suffix is appended only when missing, so "Flow" and "Flow_agpsubtheme" both read
            // Flow_agpsubtheme.json.
            if (!name.EndsWith("_agpsubtheme"))
            {
                name += "_agpsubtheme";
            }

            var path = GetSubThemeFilePath(name);
            if (!File.Exists(path))
            {
                return null;
            }

            using (StreamReader sr = File.OpenText(path))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                try
                {
                    JObject jsonObj = JToken.ReadFrom(reader) as JObject;
                    if (jsonObj == null)
                    {
                        return null;
                    }

                    // Missing keys give empty strings, element type 0, or for the name "AGPTH_"
                    // plus four random characters.
                    var subTheme = new ArcGISProSubTheme()
                    {
                        Name = jsonObj.ContainsKey("name") ? jsonObj["name"]?.ToString() : "AGPTH_" + RandomString(4),
                        Description = jsonObj.ContainsKey("description") ? jsonObj["description"].ToString() : "",
                        ElementType = jsonObj.ContainsKey("elementType") ? jsonObj["elementType"].ToObject<int>() : 0,
                        LyrxFile = jsonObj.ContainsKey("lyrxFile") ? jsonObj["lyrxFile"].ToString() : "",
                        DataSource = jsonObj.ContainsKey("dataSource") ? jsonObj["dataSource"].ToString() : "",
                        LastLoadedStr = jsonObj.ContainsKey("lastLoadedStr") ? jsonObj["lastLoadedStr"].ToString() : "",
                    };

                    // A malformed "joinedTables" value gives an empty collection rather than
                    // failing the whole read.
                    try
                    {
                        if (jsonObj.ContainsKey("joinedTables") && jsonObj["joinedTables"] != null)
                        {
                            subTheme.JoinedTables = new System.Collections.ObjectModel.ObservableCollection<JoinedTableInfo>(JsonConvert.DeserializeObject<List<JoinedTableInfo>>(jsonObj["joinedTables"].ToString()));
                        }
                    }
                    catch (Exception)
                    {
                        subTheme.JoinedTables = new System.Collections.ObjectModel.ObservableCollection<JoinedTableInfo>();
                    }

                    return subTheme;
                }
                catch (Exception ex)
                {
                    // Other parse errors are logged for developers and give null.
                    CMsgSrv.SysMsg("Read displayset information error! " + ex.Message, CHaMsgInfo.MsgType.Errors, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads a map theme from the project's map display database by its name.
        /// </summary>
        /// <param name="name">The name of the map theme to read.</param>
        /// <returns>A <see cref="MapTheme"/> object if found; otherwise, <c>null</c>.</returns>
        public MapTheme ReadMapThemeByName(string name)
        {
            // Builds a MapTheme from its maptheme.json entry and resolves each listed sub-theme
            // name to its standard or ArcGIS Pro file.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            using (StreamReader sr = File.OpenText(CHaPrjSrv.GetPrjDBPath() + "\\MapDisp\\maptheme.json"))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                var jsonObj = JToken.ReadFrom(reader) as JObject;
                if (jsonObj == null || jsonObj["mapThemes"] == null)
                {
                    return null;
                }

                var themes = jsonObj["mapThemes"] as JArray;
                if (themes == null)
                {
                    return null;
                }

                // Here the name must match exactly, including case, unlike the case-insensitive
                // matching in the write methods.
                var theme = themes.Where(ta => ta["name"].ToString() == name).FirstOrDefault() as JObject;
                if (theme == null)
                {
                    return null;
                }

                // Visibilities are null when the key is missing; missing domain keys give false
                // and DomainDisplayMode.Entire.
                var mapTheme = new MapTheme()
                {
                    Name = name,
                    Description = theme["description"]?.ToString(),
                    Visibilities = theme["visibilities"]?.ToObject<List<bool>>(),
                    IsApplyDomainOnly = theme.ContainsKey("isApplyDomainOnly") && theme["isApplyDomainOnly"] != null ? theme["isApplyDomainOnly"].ToObject<bool>() : false,
                    DomainDisplayMode = theme.ContainsKey("domainDisplayMode") && theme["domainDisplayMode"] != null ? (DomainDisplayMode)theme["domainDisplayMode"].ToObject<int>() : DomainDisplayMode.Entire,
                    ActiveSubThemes = new List<SubTheme>(),
                };

                try
                {
                    if (theme.ContainsKey("subThemes") && theme["subThemes"] != null)
                    {
                        var subThemeNames = theme["subThemes"]?.ToObject<List<string>>();
                        // Each stored name is tried as both a standard and an ArcGIS Pro
                        // sub-theme, and names with no file are dropped. Standard results are
                        // added first, so stored ["A", "B"] with A ArcGIS Pro and B standard
                        // become [B, A].
                        var subThemes1 = subThemeNames?.Select(name => ReadStandardSubThemeByName(name)).Where(theme => theme != null).ToList();
                        var subThemes2 = subThemeNames?.Select(name => ReadArcGISSubThemeByName(name + "_agpsubtheme")).Where(theme => theme != null).ToList();

                        subThemes1.ForEach(theme => mapTheme.ActiveSubThemes.Add(theme));
                        subThemes2.ForEach(theme => mapTheme.ActiveSubThemes.Add(theme));
                    }
                }
                catch { }

                // Errors while resolving sub-theme names are swallowed, so the theme is still
                // returned, possibly with fewer sub-themes than listed.
                return mapTheme;
            }
        }

        /// <summary>
        /// Retrieves the full file path for a given sub-theme, appending the standard file extension if it is missing.
        /// </summary>
        /// <param name="name">The name of the sub-theme file.</param>
        /// <returns>The fully qualified file path.</returns>
        public string GetSubThemeFilePath(string name)
        {
            // An empty name gives a null path, which File.Exists then treats as not found.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();

            // ".json" is appended only when missing, for example "Pressure" becomes <db
            // path>\MapDisp\Pressure.json and "X_agpsubtheme" becomes X_agpsubtheme.json.
            if (!name.EndsWith(".json"))
            {
                name += ".json";
            }

            return $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{name}";
        }

        /// <summary>
        /// Sets the basic text symbol properties for a given standard sub-theme by displaying a label symbol dialog.
        /// </summary>
        /// <param name="subTheme">The <see cref="StandardSubTheme"/> to update.</param>
        /// <param name="owner">The owner window of the dialog. If <c>null</c>, the <see cref="Application.Current.MainWindow"/> is used.</param>
        public void SetTextSymbol(StandardSubTheme subTheme, Window owner = null)
        {
            // Without an owner the dialog is parented to the application's main window.
            if (owner == null)
            {
                owner = Application.Current.MainWindow;
            }

            var window = new MapDisplayLabelSymbolView(subTheme)
            {
                Owner = owner
            };

            // Label settings and the advanced-symbol flag are copied from the view model only when
            // the dialog returns true; cancel leaves the sub-theme unchanged.
            if (window.ShowDialog().Value)
            {
                subTheme.LabelSetting = (window.DataContext as MapDisplayLabelSymbolViewModel).LabelSetting;
                subTheme.UseAdvancedTextSymbol = (window.DataContext as MapDisplayLabelSymbolViewModel).UseAdvancedTextSymbol;
            }
        }

        /// <summary>
        /// Sets the text symbol placement properties for a label setting by displaying a label placement dialog.
        /// </summary>
        /// <param name="elmType">The type of the element.</param>
        /// <param name="labelSetting">The <see cref="LabelSetting"/> to update.</param>
        /// <param name="owner">The owner window of the dialog. If <c>null</c>, the <see cref="Application.Current.MainWindow"/> is used.</param>
        /// <returns>The updated <see cref="LabelSetting"/>, or the original one if the dialog was cancelled.</returns>
        public LabelSetting SetTextPlacement(int elmType, LabelSetting labelSetting, Window owner = null)
        {
            if (owner == null)
            {
                owner = Application.Current.MainWindow;
            }

            // Element type 5 gets the line placement dialog and all others the point placement
            // dialog, matching the polyline/point split used for the display layers.
            if (elmType == 5)
            {
                var window = new MapDisplayLabelLinePlacementView(labelSetting)
                {
                    Owner = owner
                };

                if (window.ShowDialog().Value)
                {
                    labelSetting = (window.DataContext as MapDisplayLabelLinePlacementViewModel).LabelSetting;
                }

                // On cancel the same object that came in is returned.
                return labelSetting;
            }
            else
            {
                var window = new MapDisplayPointPlacementView(labelSetting)
                {
                    Owner = owner
                };

                if (window.ShowDialog().Value)
                {
                    labelSetting = (window.DataContext as MapDisplayLabelPointPlacementViewModel).LabelSetting;
                }

                return labelSetting;
            }
        }

        /// <summary>
        /// Creates and returns a CIM text symbol based on the specified label setting.
        /// </summary>
        /// <param name="labelSetting">The <see cref="LabelSetting"/> detailing how the text symbol should be constructed. If <c>null</c>, a default CIM text symbol is returned.</param>
        /// <returns>A <see cref="CIMTextSymbol"/> configured according to the provided label setting.</returns>
        public CIMTextSymbol GetTextSymbol(LabelSetting labelSetting)
        {
            CIMTextSymbol txtSym = null;
            CIMColor colSym = null;

            // With no settings the SDK's default text symbol is returned.
            if (labelSetting == null)
            {
                txtSym = SymbolFactory.Instance.ConstructTextSymbol();
                return txtSym;
            }
            
            try
            {
                // The hex colour is converted to an OLE colour and then to a CIM colour at full
                // opacity; any conversion failure falls back to black.
                colSym = CHaRenderer.GetCIMColor2(MapDisplayUtil.HexToOleColor(labelSetting.Color), 255);
            }
            catch
            {
                colSym = ColorFactory.Instance.BlackRGB;
            }

            // Style flags build the font style name: Bold and Italic give "Bold Italic", Bold
            // alone gives "Bold " which is trimmed to "Bold", and neither gives "Regular".
            string fontStyle = string.Empty;
            if ((labelSetting.Style & TextStyle.Bold) == TextStyle.Bold)
            {
                fontStyle += "Bold ";
            }
            if ((labelSetting.Style & TextStyle.Italic) == TextStyle.Italic)
            {
                fontStyle += "Italic";
            }

            if (string.IsNullOrEmpty(fontStyle))
            {
                fontStyle += "Regular";
            }

            // A null or non-positive size falls back to 12 points.
            txtSym = SymbolFactory.Instance.ConstructTextSymbol(colSym, labelSetting.Size != null && labelSetting.Size > 0 ? labelSetting.Size.Value : 12, labelSetting.FontName);
            txtSym.FontStyleName = fontStyle.Trim();
            // Strikethrough and underline are CIM symbol properties, not part of the font style
            // name.
            if ((labelSetting.Style & TextStyle.Strikethrough) == TextStyle.Strikethrough)
            {
                txtSym.Strikethrough = true;
            }
            
            if ((labelSetting.Style & TextStyle.Underline) == TextStyle.Underline)
            {
                txtSym.Underline = true;
            }

            return txtSym;
        }

        /// <summary>
        /// Retrieves an automatically suggested ID for a given ID type.
        /// </summary>
        /// <param name="idType">The type of ID for which to get a suggestion.</param>
        /// <returns>An automatically generated and suggested ID string for the ID type.</returns>
        public string GetAutoAssignedID(int idType)
        {
            // The native call returns a pointer to an ANSI string, which is converted and
            // upper-cased.
            return Marshal.PtrToStringAnsi(SysCallSrv.Hx_IDSuggest(idType)).ToUpper();
        }

        /// <summary>
        /// Loads the actively loaded sub-themes from the global data bag.
        /// </summary>
        /// <returns>A list of <see cref="SubTheme"/> instances representing the active sub-themes. Returns an empty list if no active sub-themes are found.</returns>
        public IList<SubTheme> LoadActiveSubThemes()
        {
            // Reads the "Active Display Sets" string, entries separated by ';' in the form
            // "type:name" or "type:name%kind". For example "0:Pressure%standard;5:Flow%agp" loads
            // standard Pressure for type 0 and ArcGIS Pro Flow for type 5.
            List<SubTheme> activeSubThemes = new List<SubTheme>();

            string activeDisplaySets = ZentaRio.Common.HxDll.DataBagGetString(1, "General", "Active Display Sets", "");
            if (string.IsNullOrEmpty(activeDisplaySets))
            {
                return activeSubThemes;
            }

            foreach (var pair in activeDisplaySets.Split(';'))
            {
                var array = pair.Split(':');
                // Entries without exactly one ':' or with a non-numeric type are ignored, as are
                // types outside 0..5.
                if (array.Length == 2 && int.TryParse(array[0], out int elementType))
                {
                    if (elementType < 0 || elementType > 5)
                    {
                        continue;
                    }

                    SubTheme subTheme = null;
                    string subThemeName = array[1];
                    // Without '%' the name is read as a standard sub-theme; a kind other than
                    // "standard" or "agp" leaves the sub-theme null, and it is skipped.
                    if (subThemeName.IndexOf('%') != -1)
                    {
                        string[] strArray = subThemeName.Split('%');
                        if (strArray[1].ToLower() == "standard")
                        {
                            subTheme = ReadStandardSubThemeByName(strArray[0]);
                        }
                        else if (strArray[1].ToLower() == "agp")
                        {
                            subTheme = ReadArcGISSubThemeByName(strArray[0]);
                        }
                    }
                    else
                    {
                        subTheme = ReadStandardSubThemeByName(subThemeName);
                    }

                    // A sub-theme is kept only if its own element type equals the type in the
                    // entry, so an entry pointing at another element type's sub-theme is dropped.
                    if (subTheme != null && subTheme.ElementType == elementType)
                    {
                        activeSubThemes.Add(subTheme);
                    }
                }
            }

            return activeSubThemes;
        }

        /// <summary>
        /// Sets the specified subtheme as the active one for its element type in the global data bag.
        /// </summary>
        /// <param name="subTheme">The <see cref="SubTheme"/> instance representing the active sub-theme.</param>
        public void SetActiveSubTheme(SubTheme subTheme)
        {
            // Rewrites "Active Display Sets" so the given sub-theme is the only entry for its
            // element type. The kind suffix is always written, "%agp" or "%standard", and
            // malformed or out-of-range entries are dropped on the way.
            if (subTheme == null)
            {
                return;
            }

            string activeDisplaySets = ZentaRio.Common.HxDll.DataBagGetString(1, "General", "Active Display Sets", "");

            string newDisplaySets = string.Empty;
            StringBuilder sbNewDisplaySets = new StringBuilder();
            bool isStandard = false;
            foreach (var pair in activeDisplaySets.Split(';'))
            {
                var array = pair.Split(':');
                if (array.Length == 2 && int.TryParse(array[0], out int elementType))
                {
                    if (elementType < 0 || elementType > 5)
                    {
                        continue;
                    }

                    // The flag records whether an entry for this element type was replaced. For
                    // example, "0:A%standard;5:B%agp" with standard C of type 0 becomes
                    // "0:C%standard;5:B%agp".
                    if (elementType == subTheme.ElementType)
                    {
                        isStandard = true;
                        sbNewDisplaySets.Append($"{elementType}:{subTheme.Name}{(subTheme is ArcGISProSubTheme ? "%agp" : "%standard")};");
                    }
                    else
                    {
                        sbNewDisplaySets.Append($"{pair};");
                    }
                }
            }

            // With no existing entry for the element type, the new entry is appended at the end.
            if (!isStandard)
            {
                sbNewDisplaySets.Append($"{subTheme.ElementType}:{subTheme.Name}{(subTheme is ArcGISProSubTheme ? "%agp" : "%standard")};");
            }

            if (sbNewDisplaySets.Length > 0)
            {
                // Every entry is written with a trailing ';', so the last character is cut off
                // before saving.
                newDisplaySets = sbNewDisplaySets.ToString(0, sbNewDisplaySets.Length - 1);
                ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "General", "Active Display Sets", newDisplaySets);
            }
        }

        /// <summary>
        /// Removes the specified StandardSubTheme from the active display sets in the global data bag.
        /// </summary>
        /// <param name="subTheme">The <see cref="SubTheme"/> instance representing the sub-theme to be removed.</param>
        public void RemoveActiveDisplaySet(StandardSubTheme subTheme)
        {
            // Removes every entry whose sub-theme name matches case-insensitively, whatever its
            // element type; other entries are written back with their original name and kind.
            if (subTheme == null)
            {
                return;
            }

            string activeDisplaySets = ZentaRio.Common.HxDll.DataBagGetString(1, "General", "Active Display Sets", "");

            string newDisplaySets = string.Empty;
            StringBuilder sbNewDisplaySets = new StringBuilder();

            foreach (var pair in activeDisplaySets.Split(';'))
            {
                var array = pair.Split(':');
                if (array.Length == 2 && int.TryParse(array[0], out int elementType))
                {
                    if (elementType < 0 || elementType > 5)
                    {
                        continue;
                    }

                    if (array[1].IndexOf('%') != -1)
                    {
                        var strArray = array[1].Split('%');
                        if (strArray[0].ToUpper() != subTheme.Name.ToUpper())
                        {
                            sbNewDisplaySets.Append($"{elementType}:{strArray[0]}%{strArray[1]};");
                        }
                    }
                    else if (array[1].ToUpper() != subTheme.Name.ToUpper())
                    {
                        sbNewDisplaySets.Append($"{elementType}:{array[1]};");
                    }
                }
            }

            if (sbNewDisplaySets.Length > 0)
            {
                newDisplaySets = sbNewDisplaySets.ToString(0, sbNewDisplaySets.Length - 1);
                ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "General", "Active Display Sets", newDisplaySets);
            }
        }

        /// <summary>
        /// Asynchronously saves the lyrx file associated with the specified ArcGIS Pro sub-theme and sets the data source path from the project's output GDB.
        /// </summary>
        /// <param name="subTheme">The <see cref="ArcGISProSubTheme"/> instance representing the sub-theme to save.</param>
        /// <param name="layer">The <see cref="FeatureLayer"/> instance associated with the sub-theme.</param>
        /// <returns><c>true</c> if the lyrx file was successfully saved and <see cref="ArcGISProSubTheme"/> was created; otherwise, <c>false</c>.</returns>
        public async Task<bool> SaveLyrxFile(ArcGISProSubTheme subTheme, FeatureLayer layer)
        {
            if (layer == null || subTheme == null)
            {
                return false;
            }

            // Without a stored path the layer file goes to MapDisp\<name>.lyrx, the same place
            // IsArcGISSubThemeReady and DeleteSubTheme look.
            if (string.IsNullOrEmpty(subTheme.LyrxFile))
            {
                subTheme.LyrxFile = $"{CHaPrjSrv.GetPrjDBPath()}\\" + "MapDisp" + $"\\{subTheme.Name}.lyrx";
            }

            try
            {
                // The old layer file is deleted before anything else. If a later step fails, the
                // sub-theme is left without a .lyrx file.
                if (File.Exists(subTheme.LyrxFile))
                {
                    File.Delete(subTheme.LyrxFile);
                }

                // The output geodatabase path is stored as the data source only when one is
                // returned; otherwise the previous value stays.
                var dataSource = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(false);
                if (!string.IsNullOrEmpty(dataSource))
                {
                    subTheme.DataSource = dataSource;
                }

                // The JSON file is written before the layer file, so a failed JSON write stops the
                // method before the .lyrx is saved.
                if (!CreateArcGISProSubTheme(subTheme))
                {
                    return false;
                }

                // The layer document is built and saved on the QueuedTask thread, as the ArcGIS
                // Pro SDK requires for layer access.
                await QueuedTask.Run(() =>
                {
                    LayerDocument layerDoc = new LayerDocument(layer);
                    layerDoc.Save(subTheme.LyrxFile);
                });

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves the join table name associated with a specific element type and table index.
        /// </summary>
        /// <param name="elemType">The element type.</param>
        /// <param name="tableIdx">The index of table for which to retrieve the joined table name.</param>
        /// <returns>The name of the joined table or <c>empty</c> if the element type is invalid.</returns>
        public string GetJoinedTableName(int elemType, int tableIdx)
        {
            // Table index 0 gives TableName(1) + "_h" and index 1 gives TableName(2). Index 2
            // gives TableName(3)_<output>_<time>, for example active output 2 and time step 5 give
            // "<name>_2_5". Any other index, or index 2 with no active output or time, gives an
            // empty string.
            string joinedTableName = string.Empty;
            if (elemType < 0 || elemType > 5)
            {
                return joinedTableName;
            }

            // Define the name of joined table.
            switch (tableIdx)
            {
                case 0:
                    joinedTableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(1) + "_h";
                    break;
                case 1:
                    joinedTableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(2);
                    break;
                case 2:
                    if (CHaOutputControl.Instance.GetActiveOutputIndex() < 0 || CHaOutputControl.Instance.GetActiveTimeIndex() < 0)
                    {
                        return joinedTableName;
                    }

                    joinedTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(3)}_{CHaOutputControl.Instance.GetActiveOutputIndex()}_{CHaOutputControl.Instance.GetActiveTimeIndex()}";
                    break;
            }

            return joinedTableName;
        }

        /// <summary>
        /// Loads the advanced text symbol used for a standard sub-theme.
        /// </summary>
        /// <param name="subTheme">The saved <see cref="StandardSubTheme"/> instance representing the selected sub-theme.</param>
        /// <returns>A <see cref="Task{TResult}"/> by converting the JSON string to a <see cref="CIMTextSymbol"/>.</returns>
        public Task<CIMTextSymbol> LoadAdvancedTextSymbol(StandardSubTheme subTheme)
        {
            // Runs on the QueuedTask thread because CIM symbols are built there. It falls back to
            // the basic symbol from LabelSetting when the advanced flag is off, when
            // MapDisp\<name>_advtextsymbol.json is missing, or when its JSON cannot be parsed.
            if (subTheme == null)
            {
                return null;
            }

            return QueuedTask.Run(() =>
            {
                if (!subTheme.UseAdvancedTextSymbol.GetValueOrDefault())
                {
                    return GetTextSymbol(subTheme.LabelSetting);
                }

                var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
                var txtSymJsonFile = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{subTheme.Name}_advtextsymbol.json";
                if (!File.Exists(txtSymJsonFile))
                {
                    return GetTextSymbol(subTheme.LabelSetting);
                }

                try
                {
                    var jsonString = File.ReadAllText(txtSymJsonFile);
                    return CIMTextSymbol.FromJson(jsonString);
                }
                catch
                {
                    return GetTextSymbol(subTheme.LabelSetting);
                }
            });
        }

        /// <summary>
        /// Saves the advanced text symbol used for a standard sub-theme.
        /// </summary>
        /// <param name="subTheme">The saved <see cref="StandardSubTheme"/> instance representing the selected sub-theme.</param>
        /// <param name="txtSym">The <see cref="CIMTextSymbol"/> instance representing the advanced text for labeling.</param>
        /// <returns><c>true</c> if the text symbol was successfully saved by converting to a JSON file; otherwise, <c>false</c>.</returns>
        public bool SaveAdvancedTextSymbol(StandardSubTheme subTheme, CIMTextSymbol txtSym)
        {
            // The symbol is written as JSON to MapDisp\<name>_advtextsymbol.json, a suffix
            // LoadAllStandardSubThemes excludes so the file is never mistaken for a sub-theme.
            if (subTheme == null || txtSym == null)
            {
                return false;
            }

            var mapThemeDirPath = CHaPrjSrv.GetPrjDBPath();
            var txtSymJsonFile = $"{mapThemeDirPath}\\" + "MapDisp" + $"\\{subTheme.Name}_advtextsymbol.json";

            try
            {
                if (File.Exists(txtSymJsonFile))
                {
                    File.Delete(txtSymJsonFile);
                }

                File.WriteAllText(txtSymJsonFile, txtSym.ToJson());
                return true;
            }
            catch
            {
                // Delete or write failures give false without a message.
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parses a legacy renderer information from a CHaRenderSetting and CHaDataBag object into a StandardSubTheme.
        /// </summary>
        /// <param name="renderSetting">The object representing rendering settings of given model element type.</param>
        /// <param name="dataBag">The object containing data breakers for the display.</param>
        /// <returns>A <see cref="StandardSubTheme"/> object populated with information from the legacy renderer, or <c>null</c> if renderSetting is null.</returns>
        private StandardSubTheme ParseLegacyRendererInfo(CHaRenderSetting renderSetting, CHaDataBag dataBag)
        {
            // Turns one legacy renderer slot into a standard sub-theme. The data breaker is looked
            // up in the bag by the renderer's field name, and its breaks become DisplayDataBreaker
            // entries.
            if (renderSetting == null)
            {
                return null;
            }

            var dataBreaker = dataBag.Item(renderSetting.m_sField) as CHaDataBreaker;

            var subTheme = new StandardSubTheme()
            {
                Name = renderSetting.m_sField + "_" + RandomString(4),
                ElementType = renderSetting.m_nElmType,
                SrcType = renderSetting.m_nSrcType,
                RendererMethod = renderSetting.m_nRendererMethod,
                IsColorEnabled = true,
                ColorOption = 0,
                FromColor = MapDisplayUtil.OleToHexColor(renderSetting.m_nFromColor),
                ToColor = MapDisplayUtil.OleToHexColor(renderSetting.m_nToColor),
                IsSizeEnabled = false,
                FromSize = renderSetting.m_rFromSymSize,
                ToSize = renderSetting.m_rToSymSize,
                BreaksCount = renderSetting.m_nClass,
                DataFormat = (DBConst.XDBFieldType)dataBreaker.DataType,
                Prefix = CHaStrHandle.StrTrim(dataBreaker?.Prefix),
                Surfix = CHaStrHandle.StrTrim(dataBreaker?.Surfix),
                Heading = dataBreaker?.Heading,
                IsShowLabel = renderSetting.m_bShowLabel,
                IsShowSymbol = true,
                Field = renderSetting.m_sField,
                UseAdvancedTextSymbol = false,
                LabelSetting = new LabelSetting()
                {
                    LinePlaceOption = renderSetting.m_nLinePlaceOption,
                    PointPlaceOption = renderSetting.m_nPointPlaceOption,
                    YOffset = renderSetting.m_nYOffSet,
                    FontName = "Arial",
                    Color = "#ff000000",
                    Size = 12,
                    Style = TextStyle.Regular
                },
                DecimalPlacement = SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace),
                IsShowFlowDirection = false,
                FlowArrowSize = CHaSrvRendererBase.Instance != null && CHaSrvRendererBase.Instance.m_rSymSizeArrow > 0 ? CHaSrvRendererBase.Instance.m_rSymSizeArrow : 10
            };

            var breakers = new System.Collections.ObjectModel.ObservableCollection<DisplayDataBreaker>();

            // The loop is bounded by the breaker's break count; a null breaker makes the bound
            // null, so the loop body does not run.
            for (int i = 0; i < dataBreaker?.GetBreakCount(); ++i)
            {
                // No matter of which element type, first one is always Domain and second one is always Active and third one is always Inactive.
                if (dataBreaker.BreakLabel[i] == "Domain" || dataBreaker.BreakLabel[i] == "Active" || dataBreaker.BreakLabel[i] == "Inactive")
                {
                    continue;
                }

                var color = string.Empty;
                try
                {
                    // OLE colours are converted to "#AARRGGBB"; for example OLE 255 becomes red
                    // with full alpha, "#FFFF0000".
                    var drawingColor = Drawing.ColorTranslator.FromOle(dataBreaker.Color[i]);
                    color = $"#{drawingColor.A:X2}{drawingColor.R:X2}{drawingColor.G:X2}{drawingColor.B:X2}";
                }
                catch (Exception)
                {
                    color = "#ff000000"; // Set default color as black.
                }

                var breaker = new DisplayDataBreaker()
                {
                    Break = ((object[])dataBreaker.Break)[i], // Convert from Array to object type since the class is serialized to JSON.
                    Label = dataBreaker.BreakLabel[i],
                    Size = dataBreaker.Size[i],
                    Color = color
                };

                breakers.Add(breaker);
            }

            subTheme.Breakers = breakers;
            return subTheme;
        }

        /// <summary>
        /// Generates a random alphanumeric string of the specified length.
        /// </summary>
        /// <param name="length">The number of characters in the random string.</param>
        /// <returns>A randomly generated alphanumeric string.</returns>
        private string RandomString(int length)
        {
            // Picks each character from 36 letters and digits, so a length of 4 allows 36^4 =
            // 1,679,616 strings.
            var random = new Random();
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Quotes a table name so that it can be used as an identifier in a database statement.
        /// </summary>
        /// <param name="name">The table name.</param>
        /// <returns>The quoted identifier.</returns>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any embedded quote, for example a"b
            // becomes "a""b"; null becomes the empty identifier "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Synchronizes model data into an in-memory database table.
        /// </summary>
        /// <param name="tableDict">The dictionary contains the map model element types (outer key) and the corresponding list of joined table data (inner list).</param>
        public void SynchronizeInMemoryTable(IDictionary<int, IList<int>> tableDict)
        {
            // Recreates in DuckDB the tables listed per element type: index 0 as
            // "<TableName(1)>_h", 1 as TableName(2), 2 as the active time step of the active
            // results. Each table has its own try, so one failure is logged and the rest still
            // load.
            if (tableDict == null || tableDict.Count == 0)
            {
                return;
            }

            using (var duckDbDataStore = new CHaDuckDatabase())
            {
                foreach (int elmType in tableDict.Keys)
                {
                    if (elmType < 0 || elmType > 5)
                    {
                        continue;
                    }

                    foreach (int tableIdx in tableDict[elmType])
                    {
                        // Only table indexes 0..2 have a naming rule; other values are skipped.
                        if (tableIdx < 0 || tableIdx > 2)
                        {
                            continue;
                        }

                        // Define the name of joined table.
                        var tableName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(tableIdx + 1);
                        if (tableIdx == 0)  // In the INP model database, the DBF-based table name of the hydraulic table always has the extra "_h" characters at suffix.
                        {
                            tableName += "_h";
                        }

                        try
                        {
                            // Results tables need an active output; the native output handle and
                            // the active time index are passed to CreateTable.
                            if (tableIdx == 2)
                            {
                                int scenarioId = CHaOutputControl.Instance.GetActiveOutputIndex();
                                if (scenarioId < 0)
                                {
                                    continue;
                                }

                                IntPtr scenarioIdPtr = ZentaRio.Common.HxDll.Hx_OutputGetHandle(scenarioId);
                                var timeIdx = CHaOutputControl.Instance.GetActiveTimeIndex(); // Get the active time index.
                                duckDbDataStore.CreateTable(scenarioIdPtr, tableName, elmType, timeIdx, true);
                            }
                            else
                            {
                                using (var command = duckDbDataStore.CreateCommand())
                                {
                                    command.Parameters.Clear();
                                    StringBuilder sb = new StringBuilder();
                                    // Input tables are rebuilt from their DBF files with CREATE OR
                                    // REPLACE. The path is bound as the $table parameter, and the
                                    // DBF is read with ISO-8859-1 encoding through ST_Read.
                                    int iTable = CHaXDBSrv.Instance.GetJoinTableInfo(tableIdx, elmType);
                                    sb.Append($"CREATE OR REPLACE TABLE {QuoteIdentifier(tableName)} AS ");
                                    command.Parameters.Add(new DuckDBParameter("table", Path.ChangeExtension(CHaXDBSrv.Instance.GetTablePath(iTable), ".DBF")));
                                    sb.Append("SELECT * FROM ST_Read($table, open_options=['ENCODING=ISO-8859-1']);");

                                    if (sb.Length > 0)
                                    {
                                        command.CommandText = sb.ToString();
                                        command.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            CMsgSrv.SysMsg("Failed to synchronize memory tables: " + ex.ToString(), CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.DeveloperOnly, (MsgBoxStyle)(-1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Synchronizes model data into an in-memory database table.
        /// </summary>
        /// <param name="tablePathList">The table path list to be synchronized.</param>
        public void SynchronizeInMemoryTable(IList<string> tablePathList)
        {
            // Overload for explicit file paths: each existing file becomes a table named after its
            // file name without extension, for example X.DBF becomes "X". Missing paths are
            // skipped.
            if (tablePathList == null || tablePathList.Count == 0)
            {
                return;
            }

            // One try surrounds the whole loop, so the first failing file stops the remaining
            // ones.
            try
            {
                using (var duckDbDataStore = new CHaDuckDatabase())
                {
                    foreach (string tablePath in tablePathList)
                    {
                        if (!File.Exists(tablePath))
                        {
                            continue;
                        }

                        using (var command = duckDbDataStore.CreateCommand())
                        {
                            command.Parameters.Clear();
                            StringBuilder sb = new StringBuilder();
                            sb.Append($"CREATE OR REPLACE TABLE {QuoteIdentifier(Path.GetFileNameWithoutExtension(tablePath))} AS ");
                            command.Parameters.Add(new DuckDBParameter("table", Path.ChangeExtension(tablePath, ".DBF")));
                            sb.Append("SELECT * FROM ST_Read($table, open_options=['ENCODING=ISO-8859-1']);");
                            command.CommandText = sb.ToString();
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Failed to synchronize memory tables: " + ex.ToString(), CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.DeveloperOnly, (MsgBoxStyle)(-1));
            }
        }

        /// <summary>
        /// Asynchronously persists the current map theme data to the project's OUT folder.
        /// </summary>
        /// <param name="isSyncData">Indicates whether to synchronize the data. Set <c>true</c> to synchronize and move data to the local .db file in the project folder, otherwise <c>false</c>.</param>
        public async Task PersistMapThemeData(bool isSyncData)
        {
            // Copies the in-memory tables into temp_display.db under the project's OUT\SCENARIO
            // folder and points the layers at that file. It does nothing when there is no map or
            // the "Map Theme" group is missing or empty.
            Map map = CHaMapSrv.Instance.GetAoFocusMap();
            if (map == null)
            {
                return;
            }

            GroupLayer displayGroupLayer = null;
            await QueuedTask.Run(() =>
            {
                displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, default(GroupLayer), true);
            });

            if (displayGroupLayer == null || displayGroupLayer.Layers.Count == 0)
            {
                return;
            }

            // The OUT and OUT\SCENARIO folders are created if needed, so the database file always
            // has a folder.
            var path = CHaPrjSrv.GetPrjKey() + ".OUT";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (!Directory.Exists(path + "\\SCENARIO"))
            {
                Directory.CreateDirectory(path + "\\SCENARIO");
            }

            string localDBPath = path + $"\\SCENARIO\\temp_display.db";

            try
            {
                if (isSyncData)
                {
                    // Copying happens only when isSyncData is true; otherwise an existing
                    // temp_display.db is reused as it is.
                    using (var inMemoryDB = new CHaDuckDatabase())
                    {
                        using (var command = inMemoryDB.CreateCommand())
                        {
                            try
                            {
                                if (File.Exists(localDBPath))
                                {
                                    File.Delete(localDBPath);
                                }
                            }
                            catch (Exception)
                            {
                                // If the old file cannot be deleted, for example because it is
                                // still open, its display tables are dropped instead so the copy
                                // can rewrite them.
                                ClearDatabaseTables(localDBPath);
                            }

                            // ATTACH opens the file under an alias equal to its file name without
                            // extension (temp_display), COPY moves every table from the memory
                            // database into it, and DETACH releases it. Single quotes in the path
                            // are doubled for the SQL string literal.
                            command.CommandText = $"ATTACH '{localDBPath.Replace("'", "''")}'; " +
                                                  $"COPY FROM DATABASE memory TO {Path.GetFileNameWithoutExtension(localDBPath)}; " +
                                                  $"DETACH {Path.GetFileNameWithoutExtension(localDBPath)};";
                            command.ExecuteNonQuery();
                        }
                    }
                }

                try
                {
                    using (var progressSrc = new ProgressorSource("Updating Connections...", false))
                    {
                        await QueuedTask.Run(() =>
                        {
                            // Rewrites every layer connection in the map whose DATABASE value
                            // equals the in-memory path so it points at the local file.
                            UpdateConnections(INMEMORY_DATABASE_PATH, localDBPath, map);
                            return;
                        }, progressSrc.Progressor);
                        // Returning here means the geoprocessing fallback below runs only when the
                        // block above throws.
                        return;
                    }
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.ApplicationModal);
                }

                // The fallback makes the same find-and-replace through the Python toolbox tool.
                if (await UpdateConnectionProperties(INMEMORY_DATABASE_PATH, localDBPath)) // Update connection based on local duckDB file and remove connection of String Memory.
                {
                    return; // Successfully update data source path.
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Failed to persist map display data. " + ex.Message, CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Critical);
            }
        }

        /// <summary>
        /// Restores the persisted map theme data from a temporary file and reconnects the map layers to it.
        /// </summary>
        public async Task UnpersistMapThemeData()
        {
            // Reverses PersistMapThemeData: layers pointing at temp_display.db are moved back to
            // the in-memory path after the tables are reloaded into DuckDB.
            Map map = CHaMapSrv.Instance.GetAoFocusMap();
            if (map == null)
            {
                return;
            }

            string path = System.IO.Path.Combine(CHaPrjSrv.GetPrjKey() + ".OUT", "SCENARIO", "temp_display.db");

            try
            {
                using (var progressSrc = new ProgressorSource("Updating Connections...", false))
                {
                    await QueuedTask.Run(() =>
                    {
                        var hashSet = new HashSet<string>();
                        // FindConnections fills hashSet with the dataset names of layers that
                        // pointed at the file or already point at the in-memory path; those names
                        // decide which tables to reload.
                        var connections = FindConnections(path, INMEMORY_DATABASE_PATH, map, hashSet);
                        var dict = new Dictionary<int, IList<int>>();

                        // Every element type gets an entry, even an empty list, and a table index
                        // is added only when its name was seen in a layer connection.
                        for (int elemType = 0; elemType <= 5; elemType++)
                        {
                            List<int> currentDict = new List<int>();
                            for (int tableIdx = 0; tableIdx <= 2; tableIdx++)
                            {
                                var tableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(tableIdx + 1);
                                if (tableIdx == 0)  // In the INP model database, the DBF-based table name of the hydraulic table always has the extra "_h" characters at suffix.
                                {
                                    tableName += "_h";
                                }

                                if (hashSet.Contains(tableName))
                                {
                                    currentDict.Add(tableIdx);
                                }
                            }

                            dict.Add(elemType, currentDict);
                        }

                        // Tables are reloaded before the connections are swapped, so the layers
                        // find them in DuckDB.
                        SynchronizeInMemoryTable(dict);
                        ReplaceConnections(connections);
                        return;
                    }, progressSrc.Progressor);
                    // Returning here means the join-based reconnection below runs only when the
                    // first block throws.
                    return;
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.ApplicationModal);
            }

            // Reconnect the joined tables of the map theme layers to the in-memory database.
            GroupLayer displayGroupLayer = null;
            await QueuedTask.Run(async () =>
            {
                // Fallback: the tables are found from the joins on each element display layer
                // instead of from layer connections.
                displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, default(GroupLayer), true);
                if (displayGroupLayer == null || displayGroupLayer.Layers.Count == 0)
                {
                    return;
                }

                IList<string> tableList = new List<string>();
                IDictionary<int, IList<int>> dict = new Dictionary<int, IList<int>>();
                for (int elemType = 0; elemType <= 5; elemType++)
                {
                    var title = CHaModelBaseSrv.Instance.GetStringElmType(elemType) + " Display";
                    var layer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, title, displayGroupLayer, elemType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                    if (layer == null)
                    {
                        continue;
                    }

                    var featureClass = layer?.GetFeatureClass();
                    // Walks the join chain from the outermost join inward, recording each
                    // destination table name, until a class is not joined or a join has no
                    // destination.
                    for (var current = featureClass; current?.IsJoinedTable() == true; current = featureClass)
                    {
                        featureClass = current.GetJoin().GetOriginTable() as FeatureClass;
                        var destinationTable = current?.GetJoin().GetDestinationTable();
                        if (destinationTable == null)
                        {
                            break;
                        }

                        tableList.Add(destinationTable?.GetName());
                    }

                    IList<int> currentDict = new List<int>();
                    for (int tableIdx = 0; tableIdx <= 2; tableIdx++)
                    {
                        var tableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(tableIdx + 1);
                        if (tableIdx == 0)
                        {
                            tableName += "_h";
                        }

                        if (tableList.Contains(tableName))
                        {
                            currentDict.Add(tableIdx);
                        }
                    }

                    dict.Add(elemType, currentDict);
                }

                SynchronizeInMemoryTable(dict);
                // The geoprocessing tool then replaces the file path with the in-memory path in
                // the layer connections.
                await UpdateConnectionProperties(path, INMEMORY_DATABASE_PATH);
            });
        }



        /// <summary>
        /// Drops the 18 display tables (6 element types × 3 table indexes) from DuckDB if they
        /// exist. The returned count is the sum of ExecuteNonQuery results and is still returned
        /// after an exception.
        /// </summary>
        public int ClearInMemoryDatabaseTables()
        {
            int count = 0;
            try
            {
                using (var inMemoryDB = new CHaDuckDatabase())
                {
                    for (int elemType = 0; elemType <= 5; elemType++)
                    {
                        for (int tableIdx = 0; tableIdx <= 2; tableIdx++)
                        {
                            var tableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(tableIdx + 1);
                            if (tableIdx == 0)  // In the INP model database, the DBF-based table name of the hydraulic table always has the extra "_h" characters at suffix.
                            {
                                tableName += "_h";
                            }

                            using (var command = inMemoryDB.CreateCommand())
                            {
                                command.CommandText = $"DROP TABLE IF EXISTS {QuoteIdentifier(tableName)}; ";
                                count += command.ExecuteNonQuery();
                            }
                        }
                    }

                    return count;
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Failed to clear in-memory data table. " + ex.Message, CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Critical);
                return count;
            }
        }

        /// <summary>
        /// Asynchronously updates the connection properties of a map layer.
        /// </summary>
        /// <param name="find">The expected <c>DB</c> search string.</param>
        /// <param name="replace">The new replace string for database path.</param>
        /// <returns>A <see cref="Task{TResult}"/> that represents the asynchronous operation.</returns>
        protected virtual async Task<bool> UpdateConnectionProperties(string find, string replace)
        {
            // Runs the tool at <system home>\Bin\Python\Toolbox.pyt\Tool with (find, replace) as
            // its two inputs and adds the run to the geoprocessing history.
            var pytPath = System.IO.Path.Combine(HxDll.GetSysStr((int)CHaOSenum.CSYSTEM_SysStrItems.iSSTR_System_HomePath), "Bin", "Python", "Toolbox.pyt", "Tool");
            var inputs = ArcGIS.Desktop.Core.Geoprocessing.Geoprocessing.MakeValueArray(find, replace);

            using (var progressDialog = new ProgressDialog("Updating connection properties...", false))
            using (var source = new CancelableProgressorSource(progressDialog))
            {
                var result = await Geoprocessing.ExecuteToolAsync(pytPath, inputs, null, source.Progressor, GPExecuteToolFlags.AddToHistory);

                // Success means the tool neither failed nor was cancelled.
                return result.IsFailed == false && result.IsCanceled == false;
            }
        }

        /// <summary>
        /// Drops the display tables from a DuckDB file, but only for element types that have a
        /// display layer in the "Map Theme" group. All DROP statements run as one command.
        /// </summary>
        private void ClearDatabaseTables(string dbPath)
        {
            var connStrBuilder = new DuckDBConnectionStringBuilder
            {
                DataSource = dbPath
            };
            using (var conn = new DuckDBConnection(connStrBuilder.ConnectionString))
            {
                Map map = CHaMapSrv.Instance.GetAoFocusMap();
                GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, default(GroupLayer), true);

                try
                {
                    conn.Open();
                    var connString = new System.Text.StringBuilder();
                    for (int elemType = 0; elemType <= 5; elemType++)
                    {
                        var title = CHaModelBaseSrv.Instance.GetStringElmType(elemType) + " Display";
                        var layer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, title, displayGroupLayer, elemType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                        if (layer == null)
                        {
                            continue;
                        }

                        for (int tableIdx = 0; tableIdx <= 2; tableIdx++)
                        {
                            var tableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(tableIdx + 1);
                            if (tableIdx == 0)  // In the INP model database, the DBF-based table name of the hydraulic table always has the extra "_h" characters at suffix.
                            {
                                tableName += "_h";
                            }

                            connString.Append($"DROP TABLE IF EXISTS {QuoteIdentifier(tableName)}; ");
                        }
                    }

                    // With no display layers, no command is sent and the file stays as it was.
                    if (connString.Length > 0)
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.CommandText = connString.ToString();
                            command.ExecuteNonQuery();
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg("Fail to clear table from " + dbPath + ". " + ex.Message, CHaMsgInfo.MsgType.Warnings, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.Critical);
                    return;
                }
                finally
                {
                    // The connection is closed on every path, including after an error.
                    if (conn != null)
                        conn.Close();
                }
            }
        }

        /// <summary>
        /// Walks every layer of the container (the focus map when none is given) and collects the
        /// layers whose connection needs to change, paired with the new connection. The optional
        /// set collects dataset names along the way.
        /// </summary>
        protected virtual List<(Layer, CIMDataConnection)> FindConnections(string find, string replace, ILayerContainer container = null, HashSet<string> set = null)
        {
            if (container == null)
            {
                container = CHaMapSrv.Instance.GetAoFocusMap();
            }

            var list = new List<(Layer, CIMDataConnection)>();
            foreach (var layer in container.GetLayersAsFlattenedList())
            {
                var connection = FindConnection(find, replace, layer.GetDataConnection(), set);
                if (connection != null)
                {
                    list.Add((layer, connection));
                }
            }
            return list;
        }

        protected virtual CIMDataConnection FindConnection(string find, string replace, CIMDataConnection connection, HashSet<string> set = null)
        {
            //https://github.com/Esri/arcgis-pro-sdk/wiki/ProSDK-SDE-Connection-String
            if (connection == null)
                return null;
            //Join (clone)
            if (connection is CIMRelQueryTableDataConnection join)
            {
                //Only modify tables with the changed connection string plus if set is present only tables that were or are equal to replace
                var originTable = FindConnection(find, replace, join.SourceTable, set);
                var destTable = FindConnection(find, replace, join.DestinationTable, set);
                if (originTable == null && destTable == null)
                    return null;
                // The join is cloned so the layer's current CIM object is not changed until
                // SetDataConnection applies the copy.
                join = join.Clone() as CIMRelQueryTableDataConnection;
                if (originTable != null)
                {
                    join.SourceTable = originTable;
                }

                if (destTable != null)
                {
                    join.DestinationTable = destTable;
                }

                return join;
            }
            // Other connection kinds are left alone.
            if (!(connection is CIMStandardDataConnection) && !(connection is CIMFeatureDatasetDataConnection))
                return null;
            // The workspace connection string is parsed into key/value pairs so only the DATABASE
            // entry changes and the other keys are kept.
            var builder = new DbConnectionStringBuilder(true)
            {
                ConnectionString = connection is CIMStandardDataConnection standardDataConnection ?
                    standardDataConnection.WorkspaceConnectionString :
                    connection is CIMFeatureDatasetDataConnection datasetDataConnection ?
                    datasetDataConnection.WorkspaceConnectionString : null
            };
            CIMDataConnection newConnection = null;
            if (builder.TryGetValue("DATABASE", out object keyValue))
            {
                //Only modify tables with the changed connection string plus if set is present only tables that were or are equal to replace
                if (keyValue is string database)
                {
                    if (database.Equals(find, StringComparison.OrdinalIgnoreCase))
                    {
                        builder["DATABASE"] = replace;
                        //Create new connection
                        if (connection is CIMStandardDataConnection standardConnection)
                        {
                            // The connection is cloned before the new string is set, keeping the
                            // original CIM definition intact.
                            standardConnection = standardConnection.Clone() as CIMStandardDataConnection;
                            standardConnection.WorkspaceConnectionString = builder.ConnectionString;
                            newConnection = standardConnection;
                        }
                        else if (connection is CIMFeatureDatasetDataConnection datasetConnection)
                        {
                            datasetConnection = datasetConnection.Clone() as CIMFeatureDatasetDataConnection;
                            datasetConnection.WorkspaceConnectionString = builder.ConnectionString;
                            newConnection = datasetConnection;
                        }
                    }
                    // The dataset name is recorded both for replaced connections and for ones
                    // already pointing at replace, so callers learn every table at either
                    // location.
                    if (set != null && (newConnection != null || database.Equals(replace, StringComparison.OrdinalIgnoreCase)))
                    {
                        if (connection is CIMStandardDataConnection standardConnection)
                        {
                            set.Add(standardConnection.Dataset);
                        }
                        else if (connection is CIMFeatureDatasetDataConnection datasetConnection)
                        {
                            set.Add(datasetConnection.Dataset);
                        }
                    }
                }
            }

            return newConnection;
        }

        /// <summary>
        /// Applies each prepared connection to its layer; a failure on one layer is logged and the
        /// rest still proceed.
        /// </summary>
        protected virtual void ReplaceConnections(IEnumerable<(Layer, CIMDataConnection)> list)
        {
            foreach (var tuple in list)
            {
                var layer = tuple.Item1;
                var connection = tuple.Item2;
                try
                {
                    layer.SetDataConnection(connection, false);
                }
                catch (Exception exception)
                {
                    CMsgSrv.SysMsg(string.Concat(layer.Name, ":", exception.Message), Obvebex.Common.CHaMsgInfo.MsgType.PureInformation, Obvebex.Common.CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.ApplicationModal);
                }
            }
        }

        /// <summary>
        /// Single-layer version of UpdateConnections: the layer's connection is rewritten only when
        /// FindConnection returns a change.
        /// </summary>
        protected virtual void UpdateConnection(string find, string replace, Layer layer)
        {
            if (layer == null)
                return;
            var connection = FindConnection(find, replace, layer.GetDataConnection(), null);
            if (connection == null)
                return;
            try
            {
                layer.SetDataConnection(connection, false);
            }
            catch (Exception exception)
            {
                CMsgSrv.SysMsg(string.Concat(layer.Name, ":", exception.Message), Obvebex.Common.CHaMsgInfo.MsgType.PureInformation, Obvebex.Common.CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.ApplicationModal);
            }
        }

        /// <summary>
        /// Find and replace over a whole container, without collecting dataset names.
        /// </summary>
        protected virtual void UpdateConnections(string find, string replace, ILayerContainer container = null)
        {
            var list = FindConnections(find, replace, container, null);
            ReplaceConnections(list);
        }

        /// <summary>
        /// Runs for each new .OUT file. When it belongs to the active scenario, the tables joined
        /// to the display layers are reloaded into DuckDB and their connections are reset. As an
        /// async void event handler it starts on the watcher's thread.
        /// </summary>
        private async void OnOutputWatcherCreated(object sender, FileSystemEventArgs e)
        {
            // No work is done until the map project is ready or when there is no focus map.
            if (!CHaMapSrv.Instance.IsMapPrjReady)
            {
                return;
            }

            Map map = CHaMapSrv.Instance.GetFocusMap();
            if (map == null)
            {
                return;
            }

            // Ensure the current active scenario equals to this created file.
            if (new FileInfo(e.FullPath)?.Directory?.FullName?.ToUpper() != GetScenarioFolder().ToUpper())
            {
                return;
            }

            using (var progressSrc = new ProgressorSource("Synchronize data...", false))
            {
                await QueuedTask.Run(async () =>
                {
                    GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, default(GroupLayer), true);
                    if (displayGroupLayer == null)
                    {
                        return;
                    }

                    // Only the tables currently joined on display layers are reloaded, so new
                    // results reach exactly what the map shows.
                    IDictionary<int, IList<int>> dictionary = await GetJoinedDataOnMapDisplay();
                    SynchronizeInMemoryTable(dictionary);
                    try
                    {
                        progressSrc.Message = "Updating Connections...";
                        // Find and replace are the same path, so each matching connection is
                        // cloned and set again on its layer after its tables were recreated.
                        UpdateConnections(INMEMORY_DATABASE_PATH, INMEMORY_DATABASE_PATH, displayGroupLayer);
                    }
                    catch (Exception ex)
                    {
                        CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.PureInformation, CHaMsgInfo.MsgPlace.DeveloperOnly, MsgBoxStyle.ApplicationModal);
                    }
                }, progressSrc.Progressor);
            }
        }

        private void OnInputDataChanged(object sender, FileSystemEventArgs e)
        {
            // The changed path is trimmed and upper-cased to match the entries built in
            // InitModelDataWatchers.
            if (!_inputFileList.Contains(e.FullPath.Trim().ToUpper()))
            {
                return;
            }
        }

        /// <summary>
        /// For each element display layer in "Map Theme", works out which of table indexes 0..2 are
        /// joined to it, by walking its join chain and comparing destination table names with
        /// "&lt;TableName(1)&gt;_h", TableName(2) and TableName(3). For example, joins to the first
        /// two give [0, 1].
        /// </summary>
        private async Task<IDictionary<int, IList<int>>> GetJoinedDataOnMapDisplay()
        {
            IDictionary<int, IList<int>> dictionary = new Dictionary<int, IList<int>>();
            Map map = CHaMapSrv.Instance.GetFocusMap();
            if (map == null)
            {
                return dictionary;
            }


            GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, default(GroupLayer), true);
            if (displayGroupLayer == null)
            {
                return dictionary;
            }


            for (int elemType = 0; elemType <= 5; elemType++)
            {
                var title = CHaModelBaseSrv.Instance.GetStringElmType(elemType) + " Display";

                var layer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, title, displayGroupLayer, elemType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                if (layer == null)
                {
                    continue;
                }

                IList<int> list = new List<int>();
                var tableList = new List<string>();
                var featureClass = layer?.GetFeatureClass();

                // Each join's destination is recorded and its origin becomes the next class, so
                // nested joins are read from the outside in.
                while (featureClass != null && featureClass.IsJoinedTable())
                {
                    Join join = featureClass.GetJoin();
                    tableList.Add(join.GetDestinationTable()?.GetName());
                    featureClass = join.GetOriginTable() as FeatureClass;
                }

                // The innermost origin class is disposed once its name list is done.
                featureClass?.Dispose();
                featureClass = null;

                // Element types whose layer exists get an entry even when nothing is joined, which
                // gives an empty list.
                for (int tableIdx = 0; tableIdx <= 2; tableIdx++) // From _h.DBF to _outTimeStep.DBF
                {
                    var tableName = CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName(tableIdx + 1);
                    if (tableIdx == 0)
                    {
                        tableName += "_h";
                    }

                    if (tableList.Contains(tableName))
                    {
                        list.Add(tableIdx);
                    }
                }

                dictionary.Add(elemType, list);
            }

            return dictionary;
        }

        /// <summary>
        /// Folder of the active model-input scenario, for example project "Net" and scenario "S1"
        /// give "Net.OUT\SCENARIO\S1". With no active scenario it returns an empty string, which
        /// the output handler's folder comparison does not match.
        /// </summary>
        private string GetScenarioFolder()
        {
            var folder = string.Empty;
            var project = CHaPrjSrv.GetPrjKey();
            var scenario = HxDll.ScnGetActiveDataSet((int)OutputType.jOModelInput);
            if (string.IsNullOrEmpty(scenario))
            {
                return folder;
            }

            folder = project + ".OUT\\SCENARIO\\" + scenario;
            return folder;
        }

        #endregion
    }
}
