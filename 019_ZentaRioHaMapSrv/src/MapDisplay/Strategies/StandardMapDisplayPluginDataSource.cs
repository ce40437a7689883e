/*
 * Builds the "Map Theme" group layer of the focus map from the configured standard sub-themes. For
 * each one it joins the element's feature class (ID) to a result table in the plugin datastore
 * (MOID) and applies a renderer and labels. UpdateMap first groups each element type into table
 * categories and has CHaSrvMapDisplay synchronize those in-memory tables. It then does the layer
 * work inside QueuedTask.Run, calling UpdateFlowDiretionLayer for the pipe element type and the
 * base-class AddRenderNew and AddLabelNew. GetClassBreakArray independently turns the min/max of a
 * field in that table into equal-width class breaks.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.PluginDatastore;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv.Data;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.Services;
using FeatureClass = ArcGIS.Core.Data.FeatureClass;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using MapTheme = ZentaRio.HaMapSrv.MapDisplay.UI.Models.MapTheme;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    /// <summary>
    /// Generates a standard map theme
    /// </summary>
    /// <seealso cref="StandardMapDisplay" />
    /// <seealso cref="IMapDisplayStrategy" />
    public class StandardMapDisplayPluginDataSource : StandardMapDisplay
    {
        private const int PipeElementType = 5;

        public StandardMapDisplayPluginDataSource(IDictionary<string, object> settings) : base(settings)
        {
        }

        public override async Task<bool> UpdateMap()
        {
            // "subThemes" must hold an IList<SubTheme>. Any other value ends the update with false
            // before the map is touched.
            if (!(_settingDict["subThemes"] is IList<SubTheme> subThemes))
            {
                return false;
            }

            // Optional: mapTheme stays null when the key is absent or holds another type, and the
            // render and flow-direction steps receive that null.
            MapTheme? mapTheme = null;
            if (_settingDict.ContainsKey("mapTheme"))
            {
                mapTheme = _settingDict["mapTheme"] as MapTheme;
            }

            // Get the active map
            var map = CHaMapSrv.Instance.GetFocusMap();
            if (map == null)
            {
                return false;
            }

            var sw = Stopwatch.StartNew();
            try
            {
                // Keyed by element type, each list starts with the one category this sub-theme
                // uses. Dictionary.Add throws on a second standard sub-theme with the same
                // ElementType, and the catch below turns that into a logged false.
                Dictionary<int, IList<int>> typeCates = new Dictionary<int, IList<int>>();
                foreach (var subTheme in subThemes)
                {
                    if (subTheme is StandardSubTheme standardSubTheme)
                    {
                        // Category and table are chosen by the same three-way test in the layer
                        // loop below. SrcType 1 gives category 2 with TableName(3). A field
                        // containing "HYD" or "DEMAND" gives category 1 with TableName(2).
                        // Anything else gives category 0 with TableName(1) plus "_h".
                        int classCate = 0;
                        if (standardSubTheme.SrcType == 1)
                        {
                            classCate = 2;
                        }
                        else if (standardSubTheme?.Field?.IndexOf("HYD") >= 0 ||
                                 standardSubTheme?.Field?.IndexOf("DEMAND") >= 0)
                        {
                            classCate = 1;
                        }

                        typeCates.Add(subTheme.ElementType, new List<int> { classCate });
                        // Category 2 pairs with TableName(3) in the loop below, which is also the
                        // table UpdateFlowDiretionLayer joins. Adding it here keeps the
                        // flow-direction source synchronized when the pipe sub-theme itself
                        // renders from another category.
                        if (subTheme.ElementType == PipeElementType &&
                            standardSubTheme.IsShowFlowDirection && classCate != 2)
                        {
                            typeCates[subTheme.ElementType].Add(2);
                        }
                    }
                }

                // Must run before the layers are built, since the plugin tables opened below are
                // read from this synchronized in-memory data.
                CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(typeCates);
                // Layer and map edits run on the queued task. Exceptions thrown inside it surface
                // at this await and reach the catch below.
                return await QueuedTask.Run(async () =>
                {
                    // Get the layers in the map
                    GroupLayer? mapThemeLayer =
                        Obvebex.Common.Core.CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0,
                            createNew: true);
                    if (mapThemeLayer == null)
                    {
                        return false;
                    }

                    // The group is fetched or created at index 0 of the map, and expanded so the
                    // rebuilt layers are visible in the contents pane.
                    mapThemeLayer.SetExpanded(true);

                    // Sub-themes that are not StandardSubTheme are skipped here, as they were when
                    // collecting categories.
                    foreach (var subTheme in subThemes)
                    {
                        if (subTheme is StandardSubTheme themeWithProperties)
                        {
                            var standardSubTheme = (StandardSubTheme)subTheme;

                            // Create the layer name
                            int layeridx = subTheme.ElementType;
                            string tableName = string.Empty;
                            if (standardSubTheme.SrcType == 1)
                            {
                                tableName = Obvebex.Common.Core.CHaModelBaseSrv.Instance
                                    .ElmProperties[layeridx].TableName(3);
                            }
                            else if (standardSubTheme?.Field?.IndexOf("HYD") >= 0 ||
                                     standardSubTheme?.Field?.IndexOf("DEMAND") >= 0)
                            {
                                tableName = Obvebex.Common.Core.CHaModelBaseSrv.Instance
                                    .ElmProperties[layeridx].TableName(2);
                            }
                            else
                            {
                                tableName =
                                    $"{Obvebex.Common.Core.CHaModelBaseSrv.Instance.ElmProperties[layeridx].TableName(1)}_h";
                            }

                            // The third branch always appends "_h", so only an empty TableName(3)
                            // or TableName(2) result can cause this skip.
                            if (string.IsNullOrEmpty(tableName))
                            {
                                continue;
                            }

                            // The pipe's flow-direction layer is refreshed before the field and
                            // breaks check, so arrows update even when the pipe has no classed
                            // display. The returned flag is not checked.
                            if (standardSubTheme?.ElementType == PipeElementType)
                            {
                                await UpdateFlowDiretionLayer(mapTheme, standardSubTheme);
                            }

                            // Without a field or breaks nothing is rebuilt. Because the removal
                            // below has not run yet, any existing display layer for this type
                            // stays on the map.
                            if (string.IsNullOrEmpty(standardSubTheme.Field) || standardSubTheme.Breakers == null)
                            {
                                continue;
                            }

                            // These using declarations are scoped to the loop body, so the
                            // datastore, table and feature classes are disposed at the end of each
                            // iteration, including on continue.
                            using var database = new PluginDatastore(new PluginDatasourceConnectionPath("ZentaRio_PluginDatasource",
                                new Uri("D:\\:memory:", UriKind.Absolute)));

                            using var joinTable = database.OpenTable(tableName);

                            if (joinTable == null)
                            {
                                continue;
                            }

                            // The old display layer for this element type is removed before its
                            // replacement is created, so each type keeps one display layer.
                            var fLayer = CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(themeWithProperties.ElementType);
                            if (fLayer != null)
                            {
                                map.RemoveLayer(fLayer);
                                fLayer = null;
                            }

                            using var featureClass = ((Obvebex.Common.Core.CHaModelBaseSrv)ZentaRio.HaServices.CHaModelSrv.Instance).GetFeatureClass(map, subTheme.ElementType);
                            using var originalFeatureClass = Obvebex.Common.Core.CHaLayerSrv.GetOriginalFeatureClass2(featureClass);

                            // A feature class with no resolvable original source or path cannot be
                            // joined, so this sub-theme is skipped after its old layer was already
                            // removed.
                            if (originalFeatureClass == null ||
                                originalFeatureClass.GetPath() == null)
                            {
                                continue;
                            }

                            var dataSourcePath = originalFeatureClass?.GetPath().LocalPath;
                            // The join links the original feature class's ID to the result table's
                            // MOID, one to one. The result table's fields therefore appear
                            // qualified by table name on the new layer.
                            var joinLayerCreationParams = new LayerCreationParams(
                                new CIMRelQueryTableDataConnection()
                                {
                                    SourceTable = originalFeatureClass.GetDataConnection(),
                                    DestinationTable = joinTable.GetDataConnection(),
                                    PrimaryKey = "ID",
                                    ForeignKey = "MOID",
                                    Name = "GPAddJoin",
                                    Cardinality = esriRelCardinality.esriRelCardinalityOneToOne,
                                    JoinType = esriJoinType.esriLeftInnerJoin,
                                    JoinForward = false
                                })
                            {
                                // The layer is named from the element type's display string plus "
                                // Display". The element type number also serves as its insertion
                                // index inside the group.
                                Name = $"{Obvebex.Common.Core.CHaModelBaseSrv.Instance.GetStringElmType(subTheme.ElementType)} Display",
                                MapMemberIndex = standardSubTheme.ElementType,
                            };

                            fLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(
                                joinLayerCreationParams, mapThemeLayer);
                            if (fLayer == null)
                            {
                                continue;
                            }

                            // Labels are added only when AddRenderNew reports success, so a failed
                            // render leaves the new layer unlabelled.
                            if (await AddRenderNew(mapTheme, standardSubTheme, fLayer))
                            {
                                // Label
                                if (standardSubTheme.IsShowLabel)
                                {
                                    AddLabelNew(standardSubTheme, fLayer);
                                }
                            }
                        }
                    }

                    // Display layers were inserted at their element-type index, so the flow arrows
                    // are moved to index 0 to draw above them.
                    var fLayerFlowDirectionNew = Obvebex.Common.Core.CHaLayerSrv.GetFeatureLayerByLayerTitle(map, "Flow Direction", mapThemeLayer);
                    if (fLayerFlowDirectionNew != null)
                    {
                        // Move the new layer to the top of the list
                        mapThemeLayer.MoveLayer(fLayerFlowDirectionNew, 0);
                    }

                    // Only feature layers are checked. The first layer with a given name is kept
                    // and every later one with that name is removed.
                    var featureLayerNames = new List<string>();
                    // 判断 Map Theme 组是否有重复图层,有则移除重复
                    foreach (var layer in mapThemeLayer.Layers)
                    {
                        if (layer as FeatureLayer == null)
                        {
                            continue;
                        }

                        if (featureLayerNames.Contains(layer.Name))
                        {
                            mapThemeLayer.RemoveLayer(layer);
                        }
                        else
                        {
                            featureLayerNames.Add(layer.Name);
                        }
                    }

                    return true;
                });
            }
            catch (Exception ex)
            {
                // Any failure, including a duplicate element type or an error inside the queued
                // task, is reported with the full exception text and yields false.
                CMsgSrv.SysMsg("Update Map Theme error: " + ex.ToString());
                return false;
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Rebuilds the "Flow Direction" layer for the pipe element type. It joins the pipe feature
        /// class to the TableName(3) result table and draws arrows by the joined DIRECTION value.
        /// It returns false when there is no active map, output or time index, group layer or join
        /// table. Other early exits return true.
        /// </summary>
        protected override async Task<bool> UpdateFlowDiretionLayer(MapTheme theme, StandardSubTheme subTheme)
        {
            // This uses the active map view's map, not the focus map that UpdateMap uses.
            var map = MapView.Active?.Map;
            if (map == null)
            {
                return false;
            }

            var activeOutputIndex = CHaOutputControl.Instance.GetActiveOutputIndex();
            var activeTimeIndex = CHaOutputControl.Instance.GetActiveTimeIndex();

            // Both the output index and the time index must be non-negative, otherwise nothing is
            // changed, not even the old arrow layer.
            if (activeOutputIndex < 0 || activeTimeIndex < 0)
            {
                return false;
            }

            // Get the layers in the map
            GroupLayer? mapThemeLayer =
                Obvebex.Common.Core.CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0,
                    createNew: true);
            if (mapThemeLayer == null)
            {
                return false;
            }

            mapThemeLayer.SetExpanded(true);

            // The old arrow layer is removed before the visibility check. Turning
            // IsShowFlowDirection off therefore clears the arrows and returns true.
            var fLayer = Obvebex.Common.Core.CHaLayerSrv.GetFeatureLayerByLayerTitle(map, "Flow Direction", mapThemeLayer);
            if (fLayer != null)
            {
                map.RemoveLayer(fLayer);
                fLayer = null;
            }

            if (!subTheme.IsShowFlowDirection)
            {
                return true;
            }

            string tableName = Obvebex.Common.Core.CHaModelBaseSrv.Instance
                .ElmProperties[PipeElementType].TableName(3);
            using var database = new PluginDatastore(new PluginDatasourceConnectionPath("ZentaRio_PluginDatasource",
                new Uri("D:\\:memory:", UriKind.Absolute)));

            using var joinTable = database.OpenTable(tableName);

            if (joinTable == null)
            {
                return false;
            }

            using var featureClass = ((Obvebex.Common.Core.CHaModelBaseSrv)ZentaRio.HaServices.CHaModelSrv.Instance).GetFeatureClass(map, PipeElementType);
            using var originalFeatureClass = Obvebex.Common.Core.CHaLayerSrv.GetOriginalFeatureClass2(featureClass);

            if (originalFeatureClass == null ||
                originalFeatureClass.GetPath() == null)
            {
                return true;
            }

            var dataSourcePath = originalFeatureClass?.GetPath().LocalPath;
            var joinLayerCreationParams = new LayerCreationParams(
                new CIMRelQueryTableDataConnection()
                {
                    SourceTable = originalFeatureClass.GetDataConnection(),
                    DestinationTable = joinTable.GetDataConnection(),
                    PrimaryKey = "ID",
                    ForeignKey = "MOID",
                    Name = "GPAddJoin",
                    Cardinality = esriRelCardinality.esriRelCardinalityOneToOne,
                    JoinType = esriJoinType.esriLeftInnerJoin,
                    JoinForward = false
                })
            {
                Name = "Flow Direction",
                MapMemberIndex = 0,
            };

            fLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(
                joinLayerCreationParams, mapThemeLayer);
            if (fLayer == null)
            {
                return true;
            }

            // A positive FlowArrowSize wins. Zero or negative falls back to the renderer's default
            // arrow size, and either value is converted with Convert.ToInt32.
            int size = subTheme.FlowArrowSize > 0 ? Convert.ToInt32(subTheme.FlowArrowSize) : Convert.ToInt32(Obvebex.Common.Core.CHaSrvRendererBase.Instance.m_rSymSizeArrow);
            // The false flag builds the symbol for DIRECTION "1" and the true flag builds the one
            // for "-1". Each flag is passed to CreateFlowArrowLineSymbol, so the two directions
            // get separate arrow symbols.
            CIMSymbol lineSymbol = CreateFlowArrowLineSymbol(false, size);
            CIMSymbol lineSymbol1 = CreateFlowArrowLineSymbol(true, size);
            var rendererUnique = new CIMUniqueValueRenderer();
            // The field is qualified with the join table name because the joined layer exposes the
            // table's DIRECTION field under that prefix.
            rendererUnique.Fields = new string[] { $"{tableName}.DIRECTION" };
            List<CIMUniqueValueClass> classes = new List<CIMUniqueValueClass>();
            {
                List<CIMUniqueValue> values = new List<CIMUniqueValue>();
                CIMUniqueValue value1 = new CIMUniqueValue();
                value1.FieldValues = new string[] { "1" };
                values.Add(value1);
                CIMUniqueValueClass UVC1 = new CIMUniqueValueClass
                {
                    Values = values.ToArray(),
                    Label = "",
                    Visible = true,
                    Editable = true,
                    Symbol = new CIMSymbolReference() { Symbol = lineSymbol }
                };
                classes.Add(UVC1);
            }
            {
                List<CIMUniqueValue> values2 = new List<CIMUniqueValue>();
                CIMUniqueValue value2 = new CIMUniqueValue();
                value2.FieldValues = new string[] { "-1" };
                values2.Add(value2);
                CIMUniqueValueClass UVC2 = new CIMUniqueValueClass
                {
                    Values = values2.ToArray(),
                    Label = "",
                    Visible = true,
                    Editable = true,
                    Symbol = new CIMSymbolReference() { Symbol = lineSymbol1 },
                };
                classes.Add(UVC2);
            }
            {
                // create a new CIMUniqueValueGroup using the array of unique value classes
                CIMUniqueValueGroup uvd = new CIMUniqueValueGroup()
                {
                    Heading = "DIRECTION",
                    Classes = classes.ToArray()
                };

                // pass the unique value group to the renderer
                rendererUnique.Groups = new CIMUniqueValueGroup[] { uvd };
                // With the default symbol off, pipes whose DIRECTION is neither "1" nor "-1", such
                // as 0 or a missing join row, draw no arrow.
                rendererUnique.UseDefaultSymbol = false;
                fLayer?.SetRenderer(rendererUnique);
            }

            var pipeLayerName = ((Obvebex.Common.Core.CHaModelBaseSrv)ZentaRio.HaServices.CHaModelSrv.Instance).ElmType2LayerName(PipeElementType);
            var dispLayer = string.Empty;
            // The domain display mode filters pipes on MOTYPE. SymbologyWithDomain keeps pipes
            // whose type differs from the domain type. DomainOnly keeps only domain pipes. A null
            // theme or any other mode leaves dispLayer unset.
            if (theme != null)
            {
                switch (theme.DomainDisplayMode)
                {
                    case ZentaRio.HaMapSrv.MapDisplay.UI.Utils.DomainDisplayMode.SymbologyWithDomain:
                        dispLayer =
                            $"{pipeLayerName}.MOTYPE <> {Obvebex.Common.GlobalConst.TYPE_DOMAIN(Obvebex.Common.GlobalEnum.ApplicationType.VIEW_OutputDisplay)}";
                        break;
                    case ZentaRio.HaMapSrv.MapDisplay.UI.Utils.DomainDisplayMode.DomainOnly:
                        dispLayer =
                            $"{pipeLayerName}.MOTYPE = {Obvebex.Common.GlobalConst.TYPE_DOMAIN(Obvebex.Common.GlobalEnum.ApplicationType.VIEW_OutputDisplay)}";
                        break;
                }
            }

            await Obvebex.Common.Core.CHaLayerSrv.SetDefinitionExpression(fLayer, dispLayer);

            return true;
        }

        /// <summary>
        /// Returns breakCount equal-width upper bounds for a field read from the DuckDB copy of the
        /// join table. It returns null when breakCount is below 1, there is no focus map, no row is
        /// read, or any step throws.
        /// </summary>
        public override async Task<double[]?> GetClassBreakArray(int elemType, int category, string field,
            int breakCount)
        {
            double[]? breakArr = null;
            if (breakCount < 1)
            {
                return breakArr;
            }

            var map = CHaMapSrv.Instance.GetFocusMap();
            if (map == null)
            {
                return breakArr;
            }

            // The table name is derived from the category and element type. Category 0 gets the
            // "_h" suffix, matching the name UpdateMap builds for its category-0 sub-themes.
            int tabInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableInfo(category, elemType);
            string tabNameDesi = Obvebex.Common.Core.CHaXDBSrv.Instance.GetTableNameByTableInfo(tabInfo);
            if (category == 0)
            {
                tabNameDesi += "_h";
            }

            var pd = new ProgressDialog("Loading class break...", true);
            try
            {
                using var db = new CHaDuckDatabase();
                // A missing table is synchronized on demand for just this element type and
                // category before it is queried.
                if (!db.TableExists(tabNameDesi))
                {
                    Dictionary<int, IList<int>> typeCates = new Dictionary<int, IList<int>>();
                    typeCates.Add(elemType, new List<int>() { category });
                    CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(typeCates);
                }
                using var comm = db.CreateCommand();
                comm.CommandText = $"SELECT MIN({QuoteIdentifier(field)}), MAX({QuoteIdentifier(field)}) FROM {QuoteIdentifier(tabNameDesi)}";
                using var reader = comm.ExecuteReader();
                double dataMin = 0, dataMax = 0;
                if (reader.Read())
                {
                    dataMin = Convert.ToDouble(reader.GetValue(0));
                    dataMax = Convert.ToDouble(reader.GetValue(1));
                }
                else
                {
                    return breakArr;
                }

                var baseline = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                breakArr = new double[breakCount];
                // A constant field fills only the first slot. For example, 3 breaks over values
                // all equal to 7 give 7, 0, 0.
                if (dataMax == dataMin)
                {
                    breakArr[0] = dataMax;
                    return breakArr;
                }

                for (int i = 0; i < breakCount; i++)
                {
                    // Each break is the upper bound of one equal-width class, so the minimum
                    // itself is never a break and the last break equals the maximum. For example,
                    // min 10, max 50 and 4 breaks give a step of 10 and breaks 20, 30, 40, 50. The
                    // rounding digits come from the decimal place system setting. Math.Round throws for a digit
                    // count outside 0 to 15, and the catch below then returns the array as filled
                    // so far.
                    breakArr[i] = Math.Round(dataMin + (i + 1) * (dataMax - dataMin) / breakCount, baseline);
                }

                return breakArr;
            }
            catch (Exception ex)
            {
                return breakArr;
            }
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any embedded quote, so a"b becomes "a""b". A
        /// null name yields a pair of quotes with nothing between them.
        /// </summary>
        private static string QuoteIdentifier(string? name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
