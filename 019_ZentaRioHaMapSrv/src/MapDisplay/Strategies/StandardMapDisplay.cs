/*
 * Builds thematic map displays for model element layers inside a "Map Theme" group layer, using
 * settings held in a shared dictionary. UpdateMap first finds which joined result or input tables
 * are missing from the output geodatabase and synchronizes them in one call. It then goes through
 * each standard subtheme: it replaces the display layer, joins it by MOID to ID, and passes it to
 * AddRenderNew and AddLabelNew; pipes also get a flow-direction arrow layer. ApplyColorScheme
 * classifies one subtheme through a color ramp and writes the resulting classes back onto it,
 * while GetClassBreakArray and GetUniqueValueArray compute equal-interval breaks or distinct
 * values from table data. Map and layer work runs inside QueuedTask.Run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
using ZentaRio.HaMapSrv.MapDisplay.UI.Views;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    /// <summary>
    /// Strategy whose operations mostly read the dictionary passed to the constructor. The keys
    /// used are "mapTheme", "subThemes", "colorRamp" and "classificationMethod", and each method
    /// expects the type it casts to: MapTheme, IList&lt;SubTheme&gt; or a single StandardSubTheme,
    /// CIMColorRamp, and any object for the method name.
    /// </summary>
    public class StandardMapDisplay : IMapDisplayStrategy
    {
        /// <summary>
        /// Settings shared by reference with the caller: the constructor stores the dictionary as
        /// given and GetSettingInfo hands back the same instance. Only ShowDisplayDialog checks it
        /// for null; the other methods index it directly.
        /// </summary>
        protected IDictionary<string, object> _settingDict;

        public StandardMapDisplay(IDictionary<string, object> setting) { _settingDict = setting; }

        /// <summary>
        /// The method contains no await, so it runs synchronously. It returns false without showing
        /// anything when no MapTheme is stored under "mapTheme"; otherwise it opens
        /// MapDisplayMainView modally over owner and returns the dialog result once the window
        /// closes.
        /// </summary>
        public async Task<bool> ShowDisplayDialog(Window owner)
        {
            if(_settingDict == null || !_settingDict.ContainsKey("mapTheme") || !(_settingDict["mapTheme"] is MapTheme)) { return false; }
            MapDisplayMainView viewModel = new MapDisplayMainView(_settingDict["mapTheme"] as MapTheme);

            viewModel.Owner = owner;
            return viewModel.ShowDialog().Value;
        }

        /// <summary>
        /// Runs in two phases. Outside the queued task it collects the element types whose joined
        /// tables are absent and synchronizes them; on the queued task it rebuilds each subtheme's
        /// display layer. Returns false when there is no focus map, no "Map Theme" group layer, or
        /// an exception occurs. Otherwise it returns the bOK of the last step reached: bOK is
        /// reassigned for each subtheme, and a skipped subtheme leaves it unchanged.
        /// </summary>
        public virtual async Task<bool> UpdateMap()
        {
            // Started here and stopped in the finally block of the queued work, so it spans both
            // the synchronization and the layer rebuild.
            var watch = Stopwatch.StartNew();

            // "subThemes" is indexed directly and enumerated by both loops, so it must be present
            // and hold an IList<SubTheme>. "mapTheme" is optional and becomes null when missing;
            // AddRenderNew and UpdateFlowDiretionLayer then add no domain filter.
            IList<SubTheme> subThemes = _settingDict["subThemes"] as IList<SubTheme>;
            MapTheme mapTheme = _settingDict.ContainsKey("mapTheme") ? _settingDict["mapTheme"] as MapTheme : null;

            Map map = CHaMapSrv.Instance.GetAoFocusMap();
            if(map == null) { return false; }

            // Element types whose output tables must be synchronized. The dictionary below lists,
            // per element type, the input data categories to synchronize; both are passed to
            // SynchronizeDataParallel after the loop.
            IList<int> outputElmTypes = new List<int>();
            IDictionary<int, IList<int>> inputElmTypes = new Dictionary<int, IList<int>>();
            bool bOK = true;

            // Determine required output/input classes
            string joinedTableName = string.Empty;
            // Geodatabase that holds the joined tables for the whole run; the existence checks,
            // field lookups and join paths below all use this same value.
            string gdbPath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(true);

            // If the output is not available, check the scenario directory
            if(string.IsNullOrEmpty(gdbPath))
            {
                // Fallback under the project's output folder for the active scenario: with project
                // key "P" and scenario "Base" the path is "P.OUT\SCENARIO\Base\Base.gdb".
                string activeScenarioName = HxDll.ScnGetActiveDataSet(16);
                // CreateDatabase is called so that the table checks and synchronization below have
                // a target geodatabase.
                gdbPath = $"{CHaPrjSrv.GetPrjKey()}.OUT\\SCENARIO\\{activeScenarioName}\\{activeScenarioName}.gdb";
                // If the scenario output directory is not exist, create it
                CHaOutputSource.CreateDatabase(gdbPath);
            }

            // This first pass only decides what to synchronize; nothing on the map changes here.
            // Null entries and subthemes that are not StandardSubTheme are skipped in both passes.
            foreach(SubTheme subTheme in subThemes)
            {
                if(subTheme == null) continue;
                if(!(subTheme is StandardSubTheme)) continue;

                StandardSubTheme stdSubTheme = (StandardSubTheme)subTheme;
                int elmType = stdSubTheme.ElementType;

                // A subtheme is skipped before any existence check when no table name can be
                // resolved. That happens for an empty field, an element type outside 0 to 5, or an
                // output field with no active output or time index.
                joinedTableName = GetJoinedTableName(stdSubTheme);
                if(string.IsNullOrEmpty(joinedTableName)) continue;

                // Check if result table exists; if not, add this element type to sync list
                if(stdSubTheme.SrcType == 1) // output field
                {
                    // SrcType 1 marks output fields: a missing result table queues the element
                    // type for output synchronization. Every other SrcType value is treated as an
                    // input field.
                    if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                    {
                        outputElmTypes.Add(elmType);
                    }
                }
                else // input field
                {
                    // IndexOf returns -1 when the text is absent, so adding 1 and testing for more
                    // than zero means the text occurs anywhere. The test is case-sensitive.
                    // "X.DEMAND1" gives index 2, hence 3 > 0, and selects the hydraulic category,
                    // while "demand" in lower case would not match.
                    if(stdSubTheme.Field.IndexOf("HYD") + 1 > 0 || stdSubTheme.Field.IndexOf("DEMAND") + 1 > 0)
                    {
                        if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                        {
                            // Categories are gathered per element type. Two input subthemes on the
                            // same element type therefore add two entries to its list, and the
                            // same category can appear twice.
                            if(inputElmTypes.ContainsKey(elmType))
                            {
                                inputElmTypes[elmType].Add((int)Obvebex.Common.GlobalEnum.InputDataCategory.HYDRAULIC_INPUT_QUE);
                            }
                            else
                            {
                                inputElmTypes.Add(elmType, new List<int> { (int)Obvebex.Common.GlobalEnum.InputDataCategory.HYDRAULIC_INPUT_QUE });
                            }
                        }
                    }
                    else
                    {
                        // Fields without either marker map to the survey input category, under the
                        // same missing-table rule.
                        if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                        {
                            if(inputElmTypes.ContainsKey(elmType))
                            {
                                inputElmTypes[elmType].Add((int)Obvebex.Common.GlobalEnum.InputDataCategory.SURVEY_INPUT);
                            }
                            else
                            {
                                inputElmTypes.Add(elmType, new List<int> { (int)Obvebex.Common.GlobalEnum.InputDataCategory.SURVEY_INPUT });
                            }
                        }
                    }
                }

                // For flow direction, also ensure pipe output is synced
                if(elmType == (int)Obvebex.Common.GlobalEnum.ElementType.pipe && stdSubTheme.IsShowFlowDirection)
                {
                    // Flow arrows read the pipe's current output table, so a pipe subtheme that
                    // shows flow direction always requests pipe output synchronization. The
                    // Contains check keeps the type from being listed twice when the output-field
                    // branch already added it.
                    if(!outputElmTypes.Contains(elmType)) { outputElmTypes.Add(elmType); }
                }
            }

            // One synchronization call covers all collected types, and it is made even when both
            // collections are empty. Its result is stored in bOK, but the second phase runs either
            // way and reassigns bOK once a subtheme reaches layer creation.
            bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(outputElmTypes, inputElmTypes);

            // Layer creation, joins and renderer changes run on the queued task, because the
            // ArcGIS Pro API requires that thread for map and layer objects.
            return await QueuedTask.Run(async () =>
            {
                try
                {
                    // Without the "Map Theme" group layer there is nowhere to place display
                    // layers, so the whole update reports false.
                    GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0);
                    if(displayGroupLayer == null) return false;

                    displayGroupLayer.SetExpanded(true);

                    HxDll.ScnGetActiveDataSet(16);

                    foreach(SubTheme subTheme in subThemes)
                    {
                        if(subTheme == null || !(subTheme is StandardSubTheme)) continue;

                        StandardSubTheme displaySet = (StandardSubTheme)subTheme;
                        int elmType = displaySet.ElementType;
                        // Only element types 0 to 5 are handled. This is the same range
                        // GetJoinedTableName accepts and RemoveAllDisplay clears.
                        if(elmType < 0 || elmType > 5) continue;

                        // Update the flow direction layer for pipes
                        if(displaySet.ElementType == (int)Obvebex.Common.GlobalEnum.ElementType.pipe)
                        {
                            // Pipe subthemes refresh the flow-direction layer before the field
                            // check. The arrows are therefore added or removed even when the
                            // subtheme has no field or no breakers.
                            await UpdateFlowDiretionLayer(mapTheme, displaySet);
                        }

                        string fieldName = displaySet?.Field;
                        // A subtheme with no field or no breakers leaves any existing display
                        // layer for its element type on the map, because removal comes after this
                        // check.
                        if(string.IsNullOrEmpty(fieldName) || displaySet?.Breakers == null)
                        {
                            continue;
                        }

                        // This title is how the layer is found and removed later; an element
                        // string "X" gives "X Display". RemoveDisplay, RemoveAllDisplay and
                        // ApplyColorScheme build the same title.
                        string layerName = $"{CHaModelBaseSrv.Instance.GetStringElmType(elmType)} Display";

                        // remove previous display layer
                        FeatureLayer geoFeatureLayer = CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(elmType);
                        // The old display layer is removed first, so repeated updates replace it
                        // instead of adding a second layer with the same title. Removal happens
                        // before the field check, so a missing field leaves the element type with
                        // no display layer at all.
                        if(geoFeatureLayer != null)
                        {
                            map.RemoveLayer(geoFeatureLayer);
                            geoFeatureLayer = null;
                        }

                        // Resolved again for each subtheme, because the variable still holds the
                        // last value from the first pass.
                        joinedTableName = GetJoinedTableName(displaySet);

                        // Input fields (SrcType 0) are passed through AfterFirstToken with "."
                        // before the lookup in the joined table; output fields are looked up as
                        // stored.
                        string checkFieldName = displaySet.SrcType == 0
                            ? new Obvebex.HaTools.CHaStrHandle().AfterFirstToken(fieldName, ".")
                            : fieldName;

                        // ensure field exists
                        var joinedField = CHaProGeoDBSrv.GetField(gdbPath, joinedTableName, checkFieldName);
                        // When the joined table lacks the field, no layer is created for this
                        // subtheme and the loop moves on to the next one.
                        if(joinedField == null) continue;

                        // Create the display feature layer
                        FeatureClass fc = ZentaRio.HaServices.CHaModelSrv.Instance.GetFeatureClass(map, elmType);
                        // The new layer is created from the original feature class's path, not
                        // from fc itself, so fc is needed only to reach that path.
                        FeatureClass originalFc = null;
                        try
                        {
                            originalFc = CHaLayerSrv.GetOriginalFeatureClass2(fc);
                            // bOK requires both an original feature class and a non-null path. A
                            // failure skips layer creation and every later step for this subtheme.
                            bOK = originalFc != null && originalFc.GetPath() != null;

                            if(bOK)
                            {
                                string basePath = originalFc?.GetPath().LocalPath;
                                // CreateLayer takes the element type as the insertion index inside
                                // the group layer and the display title as the layer name. A
                                // result that is not a FeatureLayer sets bOK to false.
                                geoFeatureLayer = LayerFactory.Instance.CreateLayer(new Uri(basePath), displayGroupLayer, displaySet.ElementType, layerName) as FeatureLayer;
                                bOK = geoFeatureLayer != null;
                            }
                        }
                        finally
                        {
                            // Both feature classes are disposed whether or not creation succeeded;
                            // the new layer was built from the path, not from these handles.
                            if(originalFc != null) originalFc.Dispose();
                            if(fc != null) fc.Dispose();
                        }

                        // Full path of the joined table inside the output geodatabase, such as
                        // "P.OUT\SCENARIO\Base\Base.gdb\T_2_7" for table "T_2_7".
                        string fullJoinedTableName = $"{gdbPath}\\{joinedTableName}";

                        // join the feature layer to the joined table
                        if(bOK)
                        {
                            // Joins the layer's MOID field to the table's ID field, addressing the
                            // layer as "group name\layer name". After the join the table's fields
                            // are exposed under table-qualified names, which AddRenderNew and
                            // AddLabelNew build.
                            bOK = await CHaProGeoDBSrv.JoinTable($"{displayGroupLayer.Name}\\{geoFeatureLayer.Name}", "MOID", fullJoinedTableName, "ID", true);
                        }

                        // Apply renderer
                        if(bOK)
                        {
                            // The renderer and label steps run only while bOK holds, so a failed
                            // join skips both for this subtheme.
                            bOK = await AddRenderNew(mapTheme, displaySet, geoFeatureLayer);
                        }

                        // Apply label if requested
                        if(bOK && displaySet.IsShowLabel)
                        {
                            // Labels are added only when the subtheme asks for them. A false
                            // result here becomes the method's return value unless a later
                            // subtheme reassigns bOK.
                            bOK = AddLabelNew(displaySet, geoFeatureLayer);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Any exception in the layer phase is reported through the message service and
                    // makes the result false. Layers already rebuilt for earlier subthemes stay on
                    // the map.
                    CMsgSrv.SysMsg($"Update Map Theme error: {ex.ToString()}", Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.DEFAULT_WINDOW, MsgBoxStyle.Information, false, true, "");
                    return false;
                }
                finally
                {
                    watch.Stop();
                }

                return bOK;
            }
            );
        }

        /// <summary>
        /// Classifies one subtheme with the stored color ramp and classification method, and writes
        /// the resulting classes into its Breakers. Here "subThemes" must hold a single
        /// StandardSubTheme, not a list. The method returns that same object, changed in place when
        /// classification succeeds, or null when the "Map Theme" group layer is missing.
        /// </summary>
        public virtual async Task<StandardSubTheme> ApplyColorScheme()
        {
            StandardSubTheme displaySet = _settingDict["subThemes"] as StandardSubTheme;
            CIMColorRamp colorRamp = _settingDict["colorRamp"] as CIMColorRamp;
            // "classificationMethod" must be present and non-null, because ToString is called on
            // it directly.
            string classifyMethod = _settingDict["classificationMethod"].ToString();

            return await QueuedTask.Run(async () =>
            {
                // Path of the project's map geodatabase; it is used only when the display layer
                // has to be added.
                string joinedGDBFeatureClassPath = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb";
                string originFeatureClassName = CHaModelBaseSrv.Instance.ElmType2LayerName(displaySet.ElementType);

                // Find the parent group layer in the map
                GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0);
                if(displayGroupLayer == null) { return null; }
                string layerName = CHaModelBaseSrv.Instance.GetStringElmType(displaySet.ElementType) + " Display";
                displayGroupLayer.SetExpanded(true);

                // Check if the display feature layer already exists in the group layer
                FeatureLayer displayFeatureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(MapView.Active.Map, layerName, displayGroupLayer, displaySet.ElementType == (int)GlobalEnum.ElementType.pipe ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                if(displayFeatureLayer == null)
                {
                    // When no display layer exists, one is added from the map geodatabase into the
                    // group and then looked up again by title and geometry.
                    await CHaLayerSrv.AddGeoDBLayer(MapView.Active.Map, joinedGDBFeatureClassPath, originFeatureClassName, 0, 3, 0, displayGroupLayer, layerName);
                    displayFeatureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(MapView.Active.Map, layerName, displayGroupLayer, displaySet.ElementType == (int)GlobalEnum.ElementType.pipe ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                }

                //Update Join table
                bool bOK = true;
                IList<int> outputElmTypes = new List<int>();
                IDictionary<int, IList<int>> inputElmTypes = new Dictionary<int, IList<int>>();
                string joinedTableName = string.Empty;
                // Same output geodatabase resolution as in UpdateMap. Here, though, the result of
                // CreateDatabase decides whether synchronization is attempted.
                string gdbPath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(true);

                // If the output is not avaibable, check the scenario directory
                if(string.IsNullOrEmpty(gdbPath))
                {
                    string activeScenarioName = HxDll.ScnGetActiveDataSet(16);
                    gdbPath = $"{CHaPrjSrv.GetPrjKey()}.OUT\\SCENARIO\\{activeScenarioName}\\{activeScenarioName}.gdb";

                    bOK = CHaOutputSource.CreateDatabase(gdbPath);
                }
                if(bOK)
                {
                    // These checks mirror UpdateMap's first pass for the single subtheme. Output
                    // fields test the result table; input fields choose the hydraulic or survey
                    // category by whether the field contains "HYD" or "DEMAND".
                    if(displaySet.SrcType == 1)
                    {
                        if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                        {
                            outputElmTypes.Add(displaySet.ElementType);
                        }
                    }
                    else
                    {
                        if(displaySet.Field.IndexOf("HYD") + 1 > 0 || displaySet.Field.IndexOf("DEMAND") + 1 > 0)    //slected field category is Hyd or Demand
                        {
                            if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                            {
                                inputElmTypes.Add(displaySet.ElementType, new List<int> { (int)GlobalEnum.InputDataCategory.HYDRAULIC_INPUT_QUE });
                            }
                        }
                        else
                        {
                            if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                            {
                                inputElmTypes.Add(displaySet.ElementType, new List<int> { (int)GlobalEnum.InputDataCategory.SURVEY_INPUT });
                            }
                        }
                    }
                    // The subtheme's element type is always passed in the output list here, while
                    // the input categories come from the checks above.
                    bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel((new List<int>() { displaySet.ElementType }), inputElmTypes);
                }

                if(bOK)
                {
                    // The table name is resolved only after synchronization, then joined to the
                    // display layer by MOID to ID, as in UpdateMap.
                    joinedTableName = GetJoinedTableName(displaySet);
                    string joinedTablePath = gdbPath + "\\" + joinedTableName;
                    bOK = await CHaProGeoDBSrv.JoinTable($"{displayGroupLayer.Name}\\{displayFeatureLayer.Name}", "MOID", joinedTablePath, "ID", true);
                }

                if(bOK)
                {
                    // Natural breaks is the default. The lower-cased method text selects one of
                    // the listed cases, and any text matching no case keeps the default.
                    ClassificationMethod classifyMethodEnum = ClassificationMethod.NaturalBreaks;  //esriNaturalBreaksClassification
                    switch(classifyMethod.ToLower())
                    {
                        case "equal interval":
                            classifyMethodEnum = ClassificationMethod.EqualInterval;
                            break;
                        case "natual breaks":
                            classifyMethodEnum = ClassificationMethod.NaturalBreaks;
                            break;
                        case "quantile":
                            classifyMethodEnum = ClassificationMethod.Quantile;
                            break;
                        case "standard deviation":
                            classifyMethodEnum = ClassificationMethod.StandardDeviation;
                            break;
                    }

                    // Output fields are qualified with the joined table name, so table "T" and
                    // field "F" give "T.F"; input fields are passed as stored.
                    IList<CIMClassBreak> cimClassBreaks = MapDisplayUtil.GetGraduateColorsByRamp(colorRamp, displaySet.ElementType, displaySet.SrcType == 1 ? joinedTableName + "." + displaySet.Field : displaySet.Field, displaySet.BreaksCount, classifyMethodEnum);
                    // Breakers are replaced only when the classification returns exactly
                    // BreaksCount classes. Any other count, or null, leaves the subtheme's
                    // existing breakers untouched.
                    if(cimClassBreaks != null && cimClassBreaks.Count == displaySet.BreaksCount)
                    {
                        List<DisplayDataBreaker> breakers = new List<DisplayDataBreaker>();
                        for(int i = 0; i < cimClassBreaks.Count; i++)
                        {
                            // Color of each class symbol. A color that is not already RGB is
                            // converted, so the red, green and blue channels can be read below.
                            CIMColor cimColor = cimClassBreaks[i].Symbol.Symbol.GetColor();
                            CIMRGBColor rgbColor = null;
                            if(!(cimColor is CIMRGBColor))
                            {
                                rgbColor = ColorFactory.Instance.ConvertToRGB(cimColor);
                            }
                            else
                            {
                                rgbColor = cimColor as CIMRGBColor;
                            }

                            // ToOle packs the channels as red + green*256 + blue*65536. Pure red
                            // (255,0,0) gives 255 and pure blue gives 16711680; OleToHexColor
                            // turns that number into the hex text stored on the breaker.
                            int colorVal = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb((int)rgbColor.R, (int)rgbColor.G, (int)rgbColor.B));
                            // Each breaker gets the class upper bound as its break, a Float data
                            // format, and the class label and symbol size. CBManualBreaksNew reads
                            // these same fields back when rendering.
                            DisplayDataBreaker breaker = new DisplayDataBreaker
                            {
                                Break = cimClassBreaks[i].UpperBound,
                                Color = MapDisplayUtil.OleToHexColor(colorVal),
                                DataFormat = Obvebex.DataAccess.DBConst.XDBFieldType.Float,
                                Label = cimClassBreaks[i].Label,
                                Size = cimClassBreaks[i].Symbol.Symbol.GetSize()
                            };
                            breakers.Add(breaker);
                        }
                        // A new collection replaces the old one instead of being edited item by
                        // item.
                        displaySet.Breakers = new ObservableCollection<DisplayDataBreaker>(breakers);
                    }
                }

                return displaySet;
            }
            );
        }

        /// <summary>
        /// Applies the subtheme's breakers to a display layer. It first qualifies the field name
        /// for a joined layer and sets a definition expression filtering on MOTYPE. It then builds
        /// a class-breaks renderer for Float data, or a unique-value renderer for any other format.
        /// Returns false for missing breakers, a null layer, no default symbol, a missing feature
        /// class, or an exception while rendering.
        /// </summary>
        protected async Task<bool> AddRenderNew(MapTheme mapTheme, StandardSubTheme subTheme, FeatureLayer geoFeatureLayer)
        {
            int nElemType = subTheme.ElementType;

            if(subTheme.Breakers == null || subTheme.Breakers.Count() == 0) { return false; }

            if(geoFeatureLayer == null) { return false; }

            Obvebex.DataAccess.DBConst.XDBFieldType fieldType = subTheme.DataFormat;

            // Default symbol for the element type; each class copies it with its own size and
            // color.
            CIMSymbol pSym = CHaSrvRendererBase.Instance.DefaultSymbol(nElemType);
            if(pSym == null) { return false; }

            CHaStrHandle strHnd = new CHaStrHandle();
            string fieldName = subTheme.Field;

            using(var featureClass = geoFeatureLayer.GetFeatureClass())
            {
                if(featureClass == null)
                    return false;

                // A layer joined to a table exposes that table's fields as "table.field". For
                // input fields AfterFirstToken with "." is applied before the destination table
                // name is prefixed; output fields are prefixed whole. An unjoined layer keeps the
                // field name as stored.
                if(featureClass.IsJoinedTable())
                {
                    using(var joinInfo = featureClass?.GetJoin())
                    using(var table = joinInfo?.GetDestinationTable())
                    {
                        if(subTheme.SrcType == 0)
                        {
                            string joinTableName = table?.GetName();
                            fieldName = joinTableName + "." + strHnd.AfterFirstToken(fieldName, ".");
                        }
                        else
                        {
                            string joinTableName = table?.GetName();
                            fieldName = joinTableName + "." + fieldName;
                        }
                    }
                }
            }

            string baseSql = string.Empty;
            string table1 = CHaModelBaseSrv.Instance.ElmType2LayerName(subTheme.ElementType);
            // When inactive elements are hidden, the base filter excludes the inactive MOTYPE
            // value on the element's own table.
            if(!CHaMapSrv.Instance.SrvRenderer.m_bShowInactive)
            {
                baseSql = $"{table1}.MOTYPE <> {GlobalConst.TYPE_INACTIVE(GlobalEnum.ApplicationType.INFOWORKS)}";
            }

            if(mapTheme != null)
            {
                // Domain modes may add one more MOTYPE condition, joined with AND when the
                // inactive filter is present. SymbologyWithDomain excludes the domain type and
                // DomainOnly keeps only that type, giving for example "T.MOTYPE <> a AND T.MOTYPE
                // = b", where a and b are the two type constants. Other modes add nothing.
                switch(mapTheme.DomainDisplayMode)
                {
                    case DomainDisplayMode.SymbologyWithDomain:
                        string domainStr = $"{table1}.MOTYPE <> {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.INFOWORKS)}";
                        baseSql = !string.IsNullOrEmpty(baseSql) ? baseSql + " AND " + domainStr : domainStr;
                        break;
                    case DomainDisplayMode.DomainOnly:
                        string domainStrOnly = $"{table1}.MOTYPE = {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.INFOWORKS)}";
                        baseSql = !string.IsNullOrEmpty(baseSql) ? baseSql + " AND " + domainStrOnly : domainStrOnly;
                        break;
                    case DomainDisplayMode.SymbologyWithoutDomain:
                    default:
                        break;
                }
            }
            // The expression is passed even when no condition applies, in which case it is an
            // empty string.
            await CHaLayerSrv.SetDefinitionExpression(geoFeatureLayer, baseSql);

            try
            {
                // The subtheme's data format picks the renderer: Float data gets graduated class
                // breaks, and any other format gets one class per listed value.
                if(fieldType == Obvebex.DataAccess.DBConst.XDBFieldType.Float)
                {
                    await CBManualBreaksNew(geoFeatureLayer, subTheme, fieldName, pSym);
                }
                else
                {
                    await CBManualUniqeValueRendererNew(geoFeatureLayer, subTheme, fieldName, pSym);
                }
            }
            catch(Exception ex)
            {
                CMsgSrv.SysMsg($"AddRenderer: {ex.ToString()}", Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.DEFAULT_WINDOW, MsgBoxStyle.Information, false, true, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Configures the layer's first label class from the subtheme's label settings. That covers
        /// the text symbol, a Python label expression with prefix, suffix and decimals, and
        /// placement for both the standard and Maplex engines. Returns false when the subtheme or
        /// layer is null, the feature class is missing, or the layer has no label class. Otherwise
        /// it writes the definition back and turns labels on.
        /// </summary>
        protected bool AddLabelNew(StandardSubTheme subTheme, FeatureLayer geoFeatureLayer)
        {
            bool bResult = false;

            if(subTheme == null || geoFeatureLayer == null) { return bResult; }

            CHaStrHandle strHand = new CHaStrHandle();
            // Qualified the same way as in AddRenderNew, so the label expression refers to the
            // joined field.
            string fieldNname = subTheme.Field;
            using(var featureClass = geoFeatureLayer.GetFeatureClass())
            {
                if(featureClass == null)
                    return false;
                if(featureClass.IsJoinedTable())
                {
                    {
                        using(var joinInfo = featureClass?.GetJoin())
                        using(var table = joinInfo?.GetDestinationTable())
                        {
                            if(subTheme.SrcType == 0)
                            {
                                string joinTableName = table?.GetName();
                                fieldNname = joinTableName + "." + strHand.AfterFirstToken(fieldNname, ".");
                            }
                            else
                            {
                                string joinTableName = table?.GetName();
                                fieldNname = joinTableName + "." + fieldNname;
                            }
                        }
                    }
                }
            }

            // Changes to this definition take effect only when SetDefinition is called at the end;
            // only the first label class is edited.
            CIMFeatureLayer featureLayerDef = geoFeatureLayer.GetDefinition() as CIMFeatureLayer;
            List<CIMLabelClass> labelFieldClasses = featureLayerDef.LabelClasses.ToList<CIMLabelClass>();
            CIMLabelClass labelFieldClass = labelFieldClasses.FirstOrDefault<CIMLabelClass>();
            if(labelFieldClass == null) { return bResult; }

            // Missing label settings are filled with defaults and stored on the subtheme, so the
            // placement switches below always have a setting to read.
            if(subTheme.LabelSetting == null)
            {
                subTheme.LabelSetting = new LabelSetting
                {
                    PointPlaceOption = 0,
                    LinePlaceOption = 0,
                    YOffset = 0.0,
                    FontName = "Arial",
                    Color = "#ff000000",
                    Size = 12,
                    Style = TextStyle.Regular
                };
            }
            // A null or false UseAdvancedTextSymbol uses the simple text symbol built from
            // LabelSetting. Only true loads the advanced symbol, and that call blocks on its task
            // through Result.
            if(subTheme?.UseAdvancedTextSymbol != true)
            {
                CIMTextSymbol symbol = CHaSrvMapDisplay.Instance.GetTextSymbol(subTheme.LabelSetting);
                labelFieldClass.TextSymbol = symbol.MakeSymbolReference();
            }
            else
            {
                CIMTextSymbol advancedTextSymbol = CHaSrvMapDisplay.Instance.LoadAdvancedTextSymbol(subTheme).Result;
                labelFieldClass.TextSymbol = advancedTextSymbol.MakeSymbolReference();
            }

            // Decimal places come from the subtheme when it holds zero or more. A negative or
            // missing value falls back to the system decimal setting, and a null result becomes 0.
            int nDecimals = (subTheme.DecimalPlacement >= 0 ? subTheme.DecimalPlacement : Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace)).GetValueOrDefault();
            string surfix = subTheme.Surfix;
            string prefix = subTheme.Prefix;

            string expression = string.Empty;
            if(subTheme.DataFormat == Obvebex.DataAccess.DBConst.XDBFieldType.Float)
            {
                // Python label function for numeric data: a None value gives an empty label,
                // otherwise the number is formatted with the chosen decimals. The doubled braces
                // become single braces in the text. With 2 decimals, prefix "Q=" and suffix " m",
                // a value of 3.14159 is shown as "Q=3.14 m".
                expression = $@"def FindLabel([{fieldNname}]):
  if [{fieldNname}] is None:
    return ''
  else:
    num = '{{:.{nDecimals.ToString()}f}}'.format(float([{fieldNname}]))
    return '{prefix}' + num +  '{surfix}'";
            }
            else
            {
                // Non-numeric values are joined to the prefix and suffix without formatting, and
                // this branch has no None check.
                expression = $"def FindLabel([{fieldNname}]):\r\n" + $"  return '{prefix}' + [{fieldNname}] + '{surfix}'";
            }

            labelFieldClass.Expression = expression;
            // The Python engine matches the def FindLabel syntax written above.
            labelFieldClass.ExpressionEngine = LabelExpressionEngine.Python;

            CIMGeneralPlacementProperties setting = MapView.Active.Map.GetDefinition().GeneralPlacementProperties;
            // Element types of 5 or more get line placement; lower types are placed as points.
            if(subTheme.ElementType >= 5)
            {
                // All positions start false except Parallel. LinePlaceOption then sets one of
                // them: 0 on top, 1 above, 2 below; any other value leaves only Parallel set.
                CIMStandardLineLabelPosition lineLabelPosition = new CIMStandardLineLabelPosition
                {
                    Above = false,
                    Below = false,
                    OnTop = false,
                    Parallel = true
                };
                switch(subTheme.LabelSetting?.LinePlaceOption)
                {
                    case 0:
                        lineLabelPosition.OnTop = true;
                        break;
                    case 1:
                        lineLabelPosition.Above = true;
                        break;
                    case 2:
                        lineLabelPosition.Below = true;
                        break;
                }

                labelFieldClass.StandardLabelPlacementProperties.LineLabelPosition = lineLabelPosition;

                if(subTheme.LabelSetting != null)
                {
                    // The label Y offset serves as the line offset for the standard engine and,
                    // further down, as the primary offset for Maplex.
                    labelFieldClass.StandardLabelPlacementProperties.LineOffset = subTheme.LabelSetting.YOffset;
                }
            }
            else
            {
                // All eight priorities start at 0, and PointPlaceOption raises exactly one to 1.
                // The options run clockwise from 0 above-left through 7 center-left; a value
                // outside 0 to 7 leaves every priority at 0.
                CIMStandardPointPlacementPriorities placementPriorities = new CIMStandardPointPlacementPriorities
                {
                    AboveCenter = 0,
                    AboveLeft = 0,
                    AboveRight = 0,
                    BelowCenter = 0,
                    BelowLeft = 0,
                    BelowRight = 0,
                    CenterLeft = 0,
                    CenterRight = 0
                };
                switch(subTheme.LabelSetting?.PointPlaceOption)
                {
                    case 0:
                        placementPriorities.AboveLeft = 1;
                        break;
                    case 1:
                        placementPriorities.AboveCenter = 1;
                        break;
                    case 2:
                        placementPriorities.AboveRight = 1;
                        break;
                    case 3:
                        placementPriorities.CenterRight = 1;
                        break;
                    case 4:
                        placementPriorities.BelowRight = 1;
                        break;
                    case 5:
                        placementPriorities.BelowCenter = 1;
                        break;
                    case 6:
                        placementPriorities.BelowLeft = 1;
                        break;
                    case 7:
                        placementPriorities.CenterLeft = 1;
                        break;
                }

                labelFieldClass.StandardLabelPlacementProperties.PointPlacementPriorities = placementPriorities;
                labelFieldClass.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint;
            }

            labelFieldClass.StandardLabelPlacementProperties.NumLabelsOption = StandardNumLabelsOption.OneLabelPerName;
            labelFieldClass.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;

            if(subTheme.ElementType >= 5)
            {
                // Maplex line settings use the same option codes but map them differently. 0 is
                // horizontal in line, constrained above; 1 is sloppy in line, below; 2 is sloppy
                // in line, centered. Other values leave the Maplex line settings unchanged.
                switch(subTheme.LabelSetting?.LinePlaceOption)
                {
                    case 0:
                        labelFieldClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.HorizontalInLine;
                        labelFieldClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.AboveLine;
                        break;
                    case 1:
                        labelFieldClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.SloppyInLine;
                        labelFieldClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.BelowLine;
                        break;
                    case 2:
                        labelFieldClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.SloppyInLine;
                        labelFieldClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.CenterOfLine;
                        break;
                }

                if(subTheme.LabelSetting != null)
                {
                    labelFieldClass.MaplexLabelPlacementProperties.PrimaryOffset = subTheme.LabelSetting.YOffset;
                }
            }
            else
            {
                // Point options follow the same clockwise order as the standard priorities, except
                // that 0 maps to AroundPoint; unknown values also fall back to AroundPoint.
                switch(subTheme.LabelSetting?.PointPlaceOption)
                {
                    case 0:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.AroundPoint;
                        break;
                    case 1:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.AbovePoint;
                        break;
                    case 2:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.AboveRight;
                        break;
                    case 3:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.CenteredOnRightOfPoint;
                        break;
                    case 4:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.BelowRight;
                        break;
                    case 5:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.BelowPoint;
                        break;
                    case 6:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.BelowLeft;
                        break;
                    case 7:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.CenteredOnLeftOfPoint;
                        break;
                    default:
                        labelFieldClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.AroundPoint;
                        break;
                }
            }

            // The edited label class list is assigned back as an array before SetDefinition, since
            // the list was built from the definition's array.
            featureLayerDef.LabelClasses = labelFieldClasses.ToArray();
            geoFeatureLayer.SetDefinition(featureLayerDef);
            geoFeatureLayer.SetLabelVisibility(true);

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Builds the name of the table a subtheme's layer is joined to. Returns an empty string
        /// for a null subtheme, an empty field, an element type outside 0 to 5, or an output field
        /// when there is no active output or time index.
        /// </summary>
        private string GetJoinedTableName(StandardSubTheme displaySet)
        {
            string joinedTableName = string.Empty;
            if(displaySet == null || string.IsNullOrEmpty(displaySet.Field)) return joinedTableName;
            if(displaySet.ElementType < 0 || displaySet.ElementType > 5) return joinedTableName;

            if(displaySet.SrcType == 1)
            {
                if(CHaOutputControl.Instance.GetActiveOutputIndex() < 0 || CHaOutputControl.Instance.GetActiveTimeIndex() < 0)
                    return joinedTableName;
                // Output tables are the element's current-output table name followed by the active
                // output and time indices. With table name "T", output index 2 and time index 7,
                // the result is "T_2_7".
                joinedTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[displaySet.ElementType].TableName((int)Obvebex.Common.GlobalEnum.ListRecType.REC_OUT_CUR)}_{CHaOutputControl.Instance.GetActiveOutputIndex()}_{CHaOutputControl.Instance.GetActiveTimeIndex()}";
            }
            else
            {
                // Input fields containing "HYD" or "DEMAND" (case-sensitive) use the element table
                // from TableName(2). All other input fields use TableName(1) with "_h" appended.
                if(displaySet.Field.IndexOf("HYD") + 1 > 0 || displaySet.Field.IndexOf("DEMAND") + 1 > 0)
                {
                    joinedTableName = CHaModelBaseSrv.Instance.ElmProperties[displaySet.ElementType].TableName(2);
                }
                else
                {
                    joinedTableName = CHaModelBaseSrv.Instance.ElmProperties[displaySet.ElementType].TableName(1) + "_h";
                }
            }
            return joinedTableName;
        }

        /// <summary>
        /// Builds a manual graduated-color class-breaks renderer from the subtheme's breakers and
        /// sets it on the layer inside a queued task. Nothing is set when the subtheme or its
        /// breakers are null or BreaksCount is 0. When IsShowSymbol is false, the renderer gets an
        /// empty break list.
        /// </summary>
        private async Task CBManualBreaksNew(FeatureLayer featureLayer, StandardSubTheme displaySet, string sField, CIMSymbol pSym)
        {
            await QueuedTask.Run(async () =>
            {
                List<CIMClassBreak> listClassBreaks = new List<CIMClassBreak>();
                if(displaySet == null || displaySet.Breakers == null || displaySet.BreaksCount == 0) { return; }

                if(displaySet.IsShowSymbol)
                {
                    // The loop runs to BreaksCount, so Breakers must hold at least that many
                    // items. A breaker whose Break is null or does not parse as a double is
                    // skipped, leaving the renderer with fewer classes.
                    for(int i = 0; i < displaySet.BreaksCount; i++)
                    {
                        CIMClassBreak pCIMClassBreak = new CIMClassBreak();
                        if(displaySet.Breakers[i].Break != null)
                        {
                            if(double.TryParse(displaySet?.Breakers[i]?.Break?.ToString(), out var d))
                            {
                                // The last class's upper bound is double.MaxValue, so values above
                                // the final break still fall into it: breaks 10, 20, 30 become
                                // bounds 10, 20 and MaxValue. Together with MinimumBreak at
                                // double.MinValue, every numeric value lands in some class.
                                pCIMClassBreak.UpperBound = i == displaySet.BreaksCount - 1 ? double.MaxValue : Convert.ToDouble(d);

                                double size = displaySet.Breakers[i].Size;
                                // Breaker colors are strings parsed by the WPF color converter,
                                // such as "#ff000000" with alpha first. They are then turned into
                                // an OLE value for SetSymbol, and ToOle drops the alpha channel.
                                var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(displaySet.Breakers[i].Color);
                                var drawColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                                CIMSymbol pSymB = await CHaRenderer.SetSymbol(pSym, size, System.Drawing.ColorTranslator.ToOle(drawColor));
                                pCIMClassBreak.Symbol = pSymB.MakeSymbolReference();
                                pCIMClassBreak.Label = displaySet.Breakers[i].Label;

                                listClassBreaks.Add(pCIMClassBreak);
                            }
                        }
                    }

                    // Arcade expression reading the field by name; for a joined layer sField is
                    // the "table.field" form built in AddRenderNew.
                    string sExpression = "$feature['" + sField + "']";

                    CIMExpressionInfo expressionInfo = new CIMExpressionInfo()
                    {
                        Expression = sExpression,
                        Title = sField,
                        ReturnType = ExpressionReturnType.Numeric
                    };

                    // Manual classification keeps the breaks exactly as listed. The heading falls
                    // back to the field name when the subtheme has none.
                    CIMClassBreaksRenderer cimClassBreaksRenderer = new CIMClassBreaksRenderer()
                    {
                        ClassBreakType = ClassBreakType.GraduatedColor,
                        ClassificationMethod = ClassificationMethod.Manual,
                        Heading = string.IsNullOrEmpty(displaySet.Heading) ? sField : displaySet.Heading,
                        MinimumBreak = Convert.ToDouble(double.MinValue),
                        Breaks = listClassBreaks.ToArray(),
                        ValueExpressionInfo = expressionInfo
                    };
                    featureLayer.SetRenderer(cimClassBreaksRenderer);
                }
                else
                {
                    // Without symbols, the renderer carries an empty break list but the same
                    // heading and value expression.
                    CIMClassBreaksRenderer cimClassBreaksRenderer = new CIMClassBreaksRenderer()
                    {
                        ClassBreakType = ClassBreakType.GraduatedColor,
                        ClassificationMethod = ClassificationMethod.Manual,
                        Heading = string.IsNullOrEmpty(displaySet.Heading) ? sField : displaySet.Heading,
                        MinimumBreak = Convert.ToDouble(double.MinValue),
                        Breaks = listClassBreaks.ToArray()
                    };

                    string sExpression = "$feature['" + sField + "']";

                    CIMExpressionInfo expressionInfo = new CIMExpressionInfo()
                    {
                        Expression = sExpression,
                        Title = sField,
                        ReturnType = ExpressionReturnType.Numeric
                    };
                    cimClassBreaksRenderer.ValueExpressionInfo = expressionInfo;

                    featureLayer.SetRenderer(cimClassBreaksRenderer);
                }
            }
            );
        }

        /// <summary>
        /// Builds a unique-value renderer with one class per breaker, each matching the breaker's
        /// Break text, and sets it on the layer inside a queued task. Features matching no class
        /// draw with the unchanged template symbol, labelled "All other values". When IsShowSymbol
        /// is false, the renderer has one empty group and no default symbol.
        /// </summary>
        private async Task CBManualUniqeValueRendererNew(FeatureLayer featureLayer, StandardSubTheme displaySet, string sField, CIMSymbol pSym)
        {
            await QueuedTask.Run(async () =>
            {
                List<CIMUniqueValueClass> classes = new List<CIMUniqueValueClass>();
                if(displaySet.IsShowSymbol)
                {
                    int nC = displaySet.BreaksCount;
                    for(int i = 0; i <= nC - 1; i++)
                    {
                        double size = pSym.GetSize();
                        // The template's size is read and then replaced, so each class uses its
                        // breaker's size.
                        size = displaySet.Breakers[i].Size;
                        var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(displaySet.Breakers[i].Color);
                        var drawColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                        CIMSymbol pSymB = await CHaRenderer.SetSymbol(pSym, size, System.Drawing.ColorTranslator.ToOle(drawColor));

                        List<CIMUniqueValue> values = new List<CIMUniqueValue>
                        {
                            new CIMUniqueValue()
                            {
                                // The class value is the breaker's Break passed through StrTrim,
                                // the same routine GetUniqueValueArray applies to the values it
                                // returns.
                                FieldValues = new string[]{ Obvebex.HaTools.CHaStrHandle.StrTrim(displaySet.Breakers[i].Break) }
                            }
                        };
                        CIMUniqueValueClass cIMUniqueValueClass = new CIMUniqueValueClass
                        {
                            Values = values.ToArray(),
                            Label = displaySet.Breakers[i].Label,
                            Visible = true,
                            Editable = true,
                            Symbol = new CIMSymbolReference
                            {
                                Symbol = pSymB
                            }
                        };
                        classes.Add(cIMUniqueValueClass);
                    }

                    // Fields names the unqualified subtheme field, while the value expression uses
                    // sField, which carries the joined table prefix when the layer is joined.
                    CIMUniqueValueRenderer cimUniqueValueRenderer = new CIMUniqueValueRenderer
                    {
                        Fields = new string[] { displaySet.Field }
                    };
                    CIMUniqueValueGroup cIMUniqueValueGroup = new CIMUniqueValueGroup
                    {
                        Heading = string.IsNullOrEmpty(displaySet.Heading) ? displaySet.Field : displaySet.Heading,
                        Classes = classes.ToArray()
                    };
                    cimUniqueValueRenderer.Groups = new CIMUniqueValueGroup[] { cIMUniqueValueGroup };
                    cimUniqueValueRenderer.UseDefaultSymbol = true;
                    cimUniqueValueRenderer.DefaultLabel = "All other values";
                    cimUniqueValueRenderer.DefaultSymbol = new CIMSymbolReference { Symbol = pSym };

                    string sExpression1 = "$feature['" + sField + "']";

                    CIMExpressionInfo expressionInfo1 = new CIMExpressionInfo()
                    {
                        Expression = sExpression1,
                        Title = sField
                    };
                    cimUniqueValueRenderer.ValueExpressionInfo = expressionInfo1;
                    featureLayer?.SetRenderer(cimUniqueValueRenderer);
                }
                else
                {
                    CIMUniqueValueRenderer cimUniqueValueRenderer = new CIMUniqueValueRenderer
                    {
                    };
                    CIMUniqueValueGroup cIMUniqueValueGroup = new CIMUniqueValueGroup
                    {
                        Heading = string.IsNullOrEmpty(displaySet.Heading) ? displaySet.Field : displaySet.Heading,
                        Classes = classes.ToArray()
                    };
                    cimUniqueValueRenderer.Groups = new CIMUniqueValueGroup[] { cIMUniqueValueGroup };
                    cimUniqueValueRenderer.UseDefaultSymbol = false;

                    string sExpression = "$feature['" + sField + "']";

                    CIMExpressionInfo expressionInfo = new CIMExpressionInfo()
                    {
                        Expression = sExpression,
                        Title = sField
                    };
                    cimUniqueValueRenderer.ValueExpressionInfo = expressionInfo;

                    featureLayer?.SetRenderer(cimUniqueValueRenderer);
                }
            }
            );


        }

        /// <summary>
        /// Returns breakCount equal-interval upper bounds between a field's minimum and maximum,
        /// rounded to the system decimal setting. Calculated fields are measured in the active
        /// scenario's output geodatabase. Other categories are scanned record by record from the
        /// join table mapped to that category and element type. Returns null when breakCount is
        /// below 1, a table or the data cannot be opened, or an error occurs.
        /// </summary>
        public virtual Task<double[]> GetClassBreakArray(int elemType, int category, string field, int breakCount)
        {
            double[] breaks = null;
            if(breakCount < 1)
                return Task.FromResult(breaks);

            // Calculated fields are calculated on the output data, not the input data.
            if(category == (int)GlobalEnum.InputDataCategory.CALCULATED_FIELD)
            {
                string activeScenarioName = HxDll.ScnGetActiveDataSet(16);
                // Folder of the active scenario's output. The geodatabase itself is
                // "<folder>\<scenario>.gdb", as the existence check below builds it.
                string gdbLocation = CHaPrjSrv.GetPrjKey() + ".OUT\\SCENARIO\\" + activeScenarioName;

                int nTIndex = CHaOutputControl.Instance.GetActiveOutputIndex();
                int nTTimeIndex = CHaOutputControl.Instance.GetActiveTimeIndex();

                // Same current-output table naming as GetJoinedTableName, giving for example
                // "T_2_7"; the indices are read before the queued task starts.
                string joinTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[elemType].TableName((int)GlobalEnum.ListRecType.REC_OUT_CUR)}_{nTIndex}_{nTTimeIndex}";

                bool bOK = true;

                return QueuedTask.Run(async () =>
                {
                    // The geodatabase is opened first; when it cannot be opened, the task returns
                    // null without synchronizing.
                    using(Geodatabase gdb = await Obvebex.Common.Core.CHaProGeoDBSrv.GetFileGeodatabase(gdbLocation, activeScenarioName))
                    {
                        if(gdb == null)
                            return breaks;

                        // A missing output table is synchronized for this element type only. If
                        // that fails, no statistics are read and null is returned.
                        if(!await CHaProGeoDBSrv.IsTableExists(gdbLocation + "\\" + activeScenarioName + ".gdb", joinTableName))
                        {
                            CHaGeoDBSyncSrv createGeoDB = new CHaGeoDBSyncSrv();
                            bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(new List<int>() { elemType }, null);
                        }

                        double minValue = 0;
                        double maxValue = 0;

                        if(bOK)
                        {
                            try
                            {
                                using(Table outputTable = gdb.OpenDataset<Table>(joinTableName))
                                using(TableDefinition outputDef = outputTable.GetDefinition())
                                {
                                    IReadOnlyList<Field> fields = outputDef.GetFields();

                                    // Get field definition used for statistics calculation.
                                    var statisticsFieldDef = new StatisticsDescription(fields.First(f => f.Name.ToUpper() == field.ToUpper()),
                                        new List<StatisticsFunction>()
                                        {
                                    StatisticsFunction.Max,
                                    StatisticsFunction.Min,
                                        });

                                    // Create calculate statistics parameter.
                                    var statDesc = new TableStatisticsDescription(new List<StatisticsDescription>() { statisticsFieldDef });

                                    // Get statistics result.
                                    TableStatisticsResult statistics = outputTable.CalculateStatistics(statDesc).First();

                                    // Min and max start at 0, so a null statistics result yields
                                    // breaks that are all 0.
                                    if(statistics != null)
                                    {
                                        minValue = statistics.StatisticsResults.First().Min;
                                        maxValue = statistics.StatisticsResults.First().Max;
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                return breaks;
                            }
                        } //end of if condition on bOK

                        if(!bOK)
                            return breaks;

                        //calculate breaks
                        int nDot = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                        breaks = new double[breakCount];
                        for(int n = 0; n < breakCount; n++)
                        {
                            // Each break is the upper end of an equal slice. With min 10, max 30,
                            // 4 breaks and 1 decimal, the breaks are 15, 20, 25 and 30; the last
                            // equals the maximum before rounding.
                            breaks[n] = Math.Round(minValue + (n + 1) * (maxValue - minValue) / breakCount, nDot);
                        }
                    }
                    return breaks;
                }
                );
            }

            // Maps the category and element type to a join table index; a negative result means
            // there is no table, and null is returned.
            int nRtn = CHaXDBSrv.Instance.GetJoinTableInfo(category, elemType);
            if(nRtn < 0)
                return Task.FromResult(breaks);

            // The table file is taken from the project database folder, under the name registered
            // for that index.
            string pathFileName = CHaPrjSrv.GetPrjDBPath() + "\\" + CHaXDBSrv.Instance.GetTableNameByTableInfo(nRtn);

            XDBTable table = null;
            try
            {
                table = CHaXDBSrv.Instance.OpenTable(pathFileName, -999, -999);
                if(table == null)
                    return Task.FromResult(breaks);

                // Min and max start at opposite extremes, so the first fetched value replaces
                // both.
                double dblMin = double.MaxValue;
                double dblMax = double.MinValue;

                int nFieldNo;
                HnField hnField = new HnField();

                // Scans from the first record, with the deleted-records accept flag, through every
                // record RecSkip reaches. Records whose field cannot be fetched are ignored.
                if(table.RecTop(Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_REC_ACPT_DELETED))
                {
                    do
                    {
                        nFieldNo = table.FindField(field);

                        if(table.FetchField(nFieldNo, hnField, false))
                        {
                            double value = hnField.ToDouble;
                            if(value < dblMin)
                            {
                                dblMin = value;
                            }
                            if(value > dblMax)
                            {
                                dblMax = value;
                            }
                        }
                    }
                    while(table.RecSkip(1, 1));
                }

                int nDot = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                breaks = new double[breakCount];
                for(int n = 0; n < breakCount; n++)
                {
                    // Rounded to the system decimal count with banker's rounding. Example: min 0,
                    // max 10, 4 breaks, 0 decimals give 2, 5, 8, 10.
                    breaks[n] = Math.Round((dblMin + ((n + 1) * (dblMax - dblMin) / breakCount)), nDot);
                }
            }
            catch(Exception e)
            {
                // Any failure while opening or reading yields null; the finally block below still
                // runs.
                return Task.FromResult<double[]>(null);
            }
            finally
            {
                if(table != null)
                {
                    // Once a table was opened, it is reset and the reference dropped on every exit
                    // path, including early returns and errors.
                    table.Reset();
                    table = null;
                }
            }

            return Task.FromResult(breaks);
        }

        /// <summary>
        /// Returns the distinct non-blank values of a field as strings, in the order they are first
        /// met while scanning the category's join table. Boolean fields return "No" and "Yes"
        /// without opening a table. Returns null when no join table, table, field or record is
        /// found, or when an error occurs; errors are also reported through the message service.
        /// </summary>
        public virtual object[] GetUniqueValueArray(int elemType, int category, string field, Obvebex.DataAccess.DBConst.XDBFieldType dataType)
        {
            XDBTable table = null;
            try
            {
                int joinTableType = -1;

                int fieldNo = -1;

                HnField hnField = new HnField();
                CHaStrHandle sHandle = new CHaStrHandle();

                if(dataType == Obvebex.DataAccess.DBConst.XDBFieldType.Boolean)
                {
                    object[] yesNo = new object[2];
                    yesNo[0] = "No";
                    yesNo[1] = "Yes";
                    return yesNo;
                }

                //get join table number
                joinTableType = CHaXDBSrv.Instance.GetJoinTableInfo(category, elemType);
                if(joinTableType < 0)
                    return null;

                //open table
                table = CHaXDBSrv.Instance.OpenTableEx(joinTableType, -999, -999);
                if(table == null)
                    return null;

                //get field number
                fieldNo = table.FindField(field);
                // Field numbers below 1 are treated as not found.
                if(fieldNo < 1)
                    return null;

                //get record number
                if(table.RecCount(1) < 1)
                    return null;

                //fetch top record first
                if(!table.RecTop(1))
                    return null;

                //fetch record
                IList<string> uniqueValuesList = new List<string>();
                // In a do-while loop, continue jumps to the while condition, so skipping a blank
                // or repeated value still advances the cursor through RecSkip.
                do
                {
                    if(table.FetchField(fieldNo, hnField, false))
                    {
                        string val = CHaStrHandle.StrTrim(hnField.Value);
                        if(string.IsNullOrWhiteSpace(val))
                            continue;
                        // Duplicates are detected on the trimmed text with List.Contains, which
                        // compares strings exactly, so values differing only in case are kept as
                        // separate entries.
                        if(uniqueValuesList.Contains(val))
                            continue;
                        uniqueValuesList.Add(val);
                    }
                }
                while(table.RecSkip(1, 1));

                // Copied element by element into an object array; the first-seen order is kept.
                object[] uniqueValuesArray = new object[uniqueValuesList.Count];
                for(int i = 0; i < uniqueValuesList.Count; i++)
                {
                    uniqueValuesArray[i] = uniqueValuesList[i];
                }
                return uniqueValuesArray;
            }
            catch(Exception e)
            {
                CMsgSrv.SysMsg($"Get Unique Values error: {e.ToString()}", Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.DEFAULT_WINDOW, MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                return null;
            }
            finally
            {
                if(table != null)
                {
                    table.Reset();
                    table = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the "Flow Direction" layer in the "Map Theme" group. Any existing one is
        /// removed first, and a new one is added only when the subtheme shows flow direction. The
        /// new layer sits on the pipe feature class, is joined by MOID to the pipe's current output
        /// table, and draws arrows according to the table's DIRECTION value. Returns false without
        /// changes when there is no active map or no active output or time index.
        /// </summary>
        protected virtual async Task<bool> UpdateFlowDiretionLayer(MapTheme theme, StandardSubTheme subTheme)
        {
            Map map = MapView.Active?.Map;
            if(map == null) return false;

            if(CHaOutputControl.Instance.GetActiveOutputIndex() < 0 || CHaOutputControl.Instance.GetActiveTimeIndex() < 0) return false;

            return await QueuedTask.Run(async () =>
            {
                bool bOK = true;
                FeatureClass pWaterPipeFeatureClass = CHaModelSrv.Instance.GetFeatureClass(map, (int)Obvebex.Common.GlobalEnum.ElementType.pipe);
                // A pipe feature class that is already joined is swapped for its original, so the
                // new layer is built on the unjoined data before its own join is added.
                if(pWaterPipeFeatureClass.IsJoinedTable())
                {
                    pWaterPipeFeatureClass = await CHaLayerSrv.GetOriginalFeatureClass(pWaterPipeFeatureClass);
                }

                // Find the parent group layer in the map
                GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0);
                if(displayGroupLayer == null) return false;
                displayGroupLayer.SetExpanded(true);

                FeatureLayer flowDirectionLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, "Flow Direction", displayGroupLayer, esriGeometryType.esriGeometryPolyline);
                // Removal happens before the IsShowFlowDirection check, so turning the option off
                // deletes the arrows and returns true.
                if(flowDirectionLayer != null)
                {
                    map.RemoveLayer(flowDirectionLayer);
                    flowDirectionLayer = null;
                }

                if(!subTheme.IsShowFlowDirection) return true;

                //Update Join table
                string activeScenarioName = HxDll.ScnGetActiveDataSet(16);
                // Built from the active scenario directly, without the GetOutputGdbPath lookup
                // used by UpdateMap. Project key "P" and scenario "Base" give
                // "P.OUT\SCENARIO\Base\Base.gdb".
                string gdbPath = CHaPrjSrv.GetPrjKey() + ".OUT\\SCENARIO" + "\\" + activeScenarioName + "\\" + activeScenarioName + ".gdb";

                string WaterPipeJoinedTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[(int)Obvebex.Common.GlobalEnum.ElementType.pipe].TableName((int)GlobalEnum.ListRecType.REC_OUT_CUR)}_{CHaOutputControl.Instance.GetActiveOutputIndex()}_{CHaOutputControl.Instance.GetActiveTimeIndex()}";
                string WaterPipejoinedTableNamePathFileName = gdbPath + "\\" + WaterPipeJoinedTableName;
                if(!await CHaProGeoDBSrv.IsTableExists(gdbPath, WaterPipeJoinedTableName))
                {
                    bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(new List<int>() { (int)Obvebex.Common.GlobalEnum.ElementType.pipe }, null);
                }
                // The DIRECTION field is required; without it no layer is created and false is
                // returned.
                if(bOK && CHaProGeoDBSrv.GetField(gdbPath, WaterPipeJoinedTableName, "DIRECTION") == null) { return false; }

                if(bOK)
                {
                    FeatureLayerCreationParams parmas = new FeatureLayerCreationParams(pWaterPipeFeatureClass);
                    // MapMemberIndex 0 places the new layer at the top of the group.
                    parmas.MapMemberIndex = 0;
                    flowDirectionLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(parmas, displayGroupLayer);
                    flowDirectionLayer.SetName("Flow Direction");
                }
                if(bOK)
                {
                    // The ID index is dropped and rebuilt before joining. The rebuild result is
                    // stored in bOK but not read again: the join and renderer below depend only on
                    // the layer existing.
                    await CHaProGeoDBSrv.RemoveAttributeIndex(WaterPipejoinedTableNamePathFileName, "ID");
                    bOK = await CHaProGeoDBSrv.AddAttributeIndex(WaterPipejoinedTableNamePathFileName, "ID");
                }

                if(flowDirectionLayer == null) return false;

                await CHaProGeoDBSrv.JoinTable($"{displayGroupLayer.Name}\\{flowDirectionLayer.Name}", "MOID", WaterPipejoinedTableNamePathFileName, "ID", true);

                // A positive FlowArrowSize from the subtheme wins; otherwise the renderer's
                // default arrow size is used. Either value goes through Convert.ToInt32.
                int nArrowSize = subTheme.FlowArrowSize > 0 ? Convert.ToInt32(subTheme.FlowArrowSize) : Convert.ToInt32(CHaSrvRendererBase.Instance.m_rSymSizeArrow);

                CIMSymbol normalArrowSym = CreateFlowArrowLineSymbol(false, nArrowSize);
                CIMSymbol reverseArrowSym = CreateFlowArrowLineSymbol(true, nArrowSize);

                // Renders on the joined, table-qualified DIRECTION field. Value "1" gets the
                // forward arrow and "-1" the reversed one; with no default symbol, any other
                // value, such as 0, draws no symbol.
                CIMUniqueValueRenderer cimUniqueValueRenderer = new CIMUniqueValueRenderer
                {
                    Fields = new string[] { WaterPipeJoinedTableName + ".DIRECTION" }
                };

                //Normal direction
                List<CIMUniqueValueClass> classes = new List<CIMUniqueValueClass>();
                List<CIMUniqueValue> valuesUp = new List<CIMUniqueValue>();
                CIMUniqueValue valueUp = new CIMUniqueValue
                {
                    FieldValues = new string[] { "1" }
                };
                valuesUp.Add(valueUp);
                CIMUniqueValueClass normalArrowClass = new CIMUniqueValueClass
                {
                    Values = valuesUp.ToArray(),
                    Label = "",
                    Visible = true,
                    Editable = true,
                    Symbol = new CIMSymbolReference
                    {
                        Symbol = normalArrowSym
                    }
                };
                classes.Add(normalArrowClass);

                //Reversed direction
                List<CIMUniqueValue> valuesDown = new List<CIMUniqueValue>();
                CIMUniqueValue valueDown = new CIMUniqueValue
                {
                    FieldValues = new string[] { "-1" }
                };
                valuesDown.Add(valueDown);
                CIMUniqueValueClass reverseArrowClass = new CIMUniqueValueClass
                {
                    Values = valuesDown.ToArray(),
                    Label = "",
                    Visible = true,
                    Editable = true,
                    Symbol = new CIMSymbolReference
                    {
                        Symbol = reverseArrowSym
                    }
                };
                classes.Add(reverseArrowClass);

                CIMUniqueValueGroup cIMUniqueValueGroup = new CIMUniqueValueGroup
                {
                    Heading = "DIRECTION",
                    Classes = classes.ToArray()
                };
                cimUniqueValueRenderer.Groups = new CIMUniqueValueGroup[] { cIMUniqueValueGroup };
                cimUniqueValueRenderer.UseDefaultSymbol = false;

                flowDirectionLayer.SetRenderer(cimUniqueValueRenderer);

                //flowDirectionActiveSetting
                string activeSetting = ZentaRio.HaServices.CHaModelSrv.Instance.ElmType2LayerName((int)Obvebex.Common.GlobalEnum.ElementType.pipe);
                string flowDirectionActiveSetting = string.Empty;
                if(theme != null)
                {
                    switch(theme.DomainDisplayMode)
                    {
                        case DomainDisplayMode.SymbologyWithDomain:
                            string domainStr = $"{activeSetting}.MOTYPE <> {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.INFOWORKS)}";
                            flowDirectionActiveSetting = !string.IsNullOrEmpty(flowDirectionActiveSetting) ? flowDirectionActiveSetting + " AND " + domainStr : domainStr;
                            break;
                        case DomainDisplayMode.DomainOnly:
                            string domainStrOnly = $"{activeSetting}.MOTYPE = {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.INFOWORKS)}";
                            flowDirectionActiveSetting = !string.IsNullOrEmpty(flowDirectionActiveSetting) ? flowDirectionActiveSetting + " AND " + domainStrOnly : domainStrOnly;
                            break;
                        case DomainDisplayMode.SymbologyWithoutDomain:
                        default:
                            break;
                    }
                }
                await CHaLayerSrv.SetDefinitionExpression(flowDirectionLayer, flowDirectionActiveSetting);

                displayGroupLayer.SetExpanded(true);

                pWaterPipeFeatureClass?.Dispose();
                return true;
            }
            );
        }

        /// <summary>
        /// Makes a black line symbol whose drawn layer is a single arrowhead character at the
        /// middle of the line, turned to follow the line's direction. bReverse selects the other
        /// glyph code, and nSymSize sets the marker size.
        /// </summary>
        protected static CIMLineSymbol CreateFlowArrowLineSymbol(bool bReverse, int nSymSize)
        {
            CIMCharacterMarker characterMarker = SymbolFactory.Instance.ConstructMarker(bReverse ? 166 : 38, "ESRI Arrowhead", "Regular", nSymSize, ColorFactory.Instance.BlackRGB) as CIMCharacterMarker;

            // The marker's first symbol layer is taken as a solid stroke, and the glyph outline
            // width is set to 0.3.
            CIMSolidStroke solidStroke = ((CIMMultiLayerSymbol)characterMarker.Symbol).SymbolLayers[0] as CIMSolidStroke;
            solidStroke.Width = 0.3;

            CIMLineSymbol cimLineSymbol = SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.BlackRGB, 2.0, SimpleLineStyle.Solid);

            CIMMarkerPlacementOnLine cimMarkerPlacement = new CIMMarkerPlacementOnLine()
            {
                AngleToLine = true,
                RelativeTo = PlacementOnLineRelativeTo.LineMiddle
            };

            characterMarker.MarkerPlacement = cimMarkerPlacement;
            // Overwriting symbol layer 0 replaces the solid stroke created above with the marker,
            // so each pipe is drawn only as its arrow.
            cimLineSymbol.SymbolLayers[0] = characterMarker;

            return cimLineSymbol;
        }

        /// <summary>
        /// Removes one element type's display layer from the "Map Theme" group, finding it by the
        /// title UpdateMap gives it and by geometry: polyline for pipes, point otherwise. Returns
        /// false only when there is no active map or no group layer; a missing display layer still
        /// counts as success.
        /// </summary>
        public virtual async Task<bool> RemoveDisplay(int elmType)
        {
            Map map = MapView.Active?.Map;
            if(map == null) { return false; }

            return await QueuedTask.Run(() =>
            {
                GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0);
                if(displayGroupLayer == null) { return false; }

                string layerName = $"{CHaModelBaseSrv.Instance.GetStringElmType(elmType)} Display";
                FeatureLayer existedLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, layerName, displayGroupLayer, elmType == (int)GlobalEnum.ElementType.pipe ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                if(existedLayer != null)
                {
                    map.RemoveLayer(existedLayer);
                    existedLayer = null;
                }

                return true;
            }
            );
        }

        /// <summary>
        /// Clears the display layers of element types 0 to 5, plus the "Flow Direction" layer, from
        /// the "Map Theme" group. Does nothing when there is no active map or group layer.
        /// </summary>
        public virtual async Task RemoveAllDisplay()
        {
            Map map = MapView.Active?.Map;
            if(map == null) { return; }

            await QueuedTask.Run(() =>
            {
                GroupLayer displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0);
                if(displayGroupLayer == null) { return; }

                // Covers the same 0 to 5 range UpdateMap renders, using the same title and the
                // same pipe-versus-point geometry rule.
                for(int i = 0; i <= 5; i++)
                {
                    string layerName = $"{CHaModelBaseSrv.Instance.GetStringElmType(i)} Display";
                    FeatureLayer existedLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, layerName, displayGroupLayer, i == (int)GlobalEnum.ElementType.pipe ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                    if(existedLayer != null)
                    {
                        map.RemoveLayer(existedLayer);
                        existedLayer = null;
                    }
                }

                FeatureLayer flowDirectionLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, "Flow Direction", displayGroupLayer, esriGeometryType.esriGeometryPolyline);
                if(flowDirectionLayer != null)
                {
                    map.RemoveLayer(flowDirectionLayer);
                    flowDirectionLayer = null;
                }
            }
            );
        }

        /// <summary>
        /// Returns the stored dictionary itself, so callers read and change the live settings used
        /// by every method here.
        /// </summary>
        public IDictionary<string, object> GetSettingInfo() { return _settingDict; }
    }
}
