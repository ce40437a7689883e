/*
 * Builds thematic "Display" layers in the map's "Map Theme" group from a settings dictionary keyed
 * by layer name. UpdateMap makes two passes over the same settings: the first finds element types
 * whose joined attribute tables are missing from the output geodatabase and asks the geodatabase
 * sync service to create them. The second pass, on the ArcGIS Pro main thread, replaces each
 * display layer, joins it to its table and then calls AddRenderNew and AddLabelNew.
 * GetJoinedTableName gives both passes the same table name for a render setting, so the tables the
 * sync creates are the ones the join and field lookups expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using ZentaRio.Common;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    public class LegacyMapDisplayGDAL : LegacyMapDisplay
    {
        /// <summary>
        /// Same dictionary handed to the base constructor. Each key is a layer name, and each value
        /// is itself a dictionary read for "renderSetting", "dataBag" and, optionally,
        /// "textSymbol".
        /// </summary>
        IDictionary<string, object> _settingDict = null;

        public LegacyMapDisplayGDAL(IDictionary<string, object> setting) : base(setting)
        {
            _settingDict = setting;
        }

        /// <summary>
        /// Returns false when there is no application or focus map, when the sync fails, or when
        /// the "Map Theme" group is missing. Otherwise it returns bOK as left after the last layer
        /// that reached the join, render or label steps. It returns true when no layer qualifies.
        /// </summary>
        public override async Task<bool> UpdateMap()
        {
            var app = CHaMapBaseSrv.Instance.AoApp;
            if (app == null) return false;

            var map = app.FocusMap;
            if (map == null) return false;

            // Element types whose output-source joined table is missing. An element type appears
            // once for each qualifying layer, so it can be listed more than once.
            var outTypes = new List<int>();
            // Maps an input-source element type to one flag per qualifying layer: 1 for HYD/DEMAND
            // fields, whose table is GetJoinedTableName's DBHEAD table, and 0 for the "_h" system
            // table.
            var inTypes = new Dictionary<int, IList<int>>();
            var bOK = true;

            var joinedTableName = string.Empty;
            var gdbPath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(true);
            // With no output path from the sync service, a path is built under the project key and
            // the database is created there. For example, key P and scenario S give
            // P.OUT\SCENARIO\S\S.gdb.
            if (string.IsNullOrEmpty(gdbPath))
            {
                var activeScenarioName = HxDll.ScnGetActiveDataSet((int)HxDll.HxScnDataID.HX_SCEN_ACTIVE_SCEN);
                gdbPath = $@"{CHaPrjSrv.GetPrjKey()}.OUT\SCENARIO\{activeScenarioName}\{activeScenarioName}.gdb";
                CHaOutputSource.CreateDatabase(gdbPath);
            }

            foreach (var layerName in _settingDict.Keys)
            {
                var elmType = CHaModelSrv.Instance.GetElmTypeFromLayerName(layerName);
                var layerSettingDict = (IDictionary<string, object>)_settingDict[layerName];
                if (layerSettingDict.ContainsKey("renderSetting") && layerSettingDict.ContainsKey("dataBag"))
                {
                    var renderSetting = layerSettingDict["renderSetting"] as CHaRenderSetting;
                    var dataBag = layerSettingDict["dataBag"] as CHaDataBag;
                    // A layer qualifies only if its element type is 0 to 5, matches the render
                    // setting's type, and its data bag holds a CHaDataBreaker for the render
                    // field. The second pass applies the same filter, so only these layers are
                    // redrawn.
                    if ((renderSetting != null) && (dataBag != null) && (elmType >= 0) && (elmType <= 5) && (elmType == renderSetting.m_nElmType) && (dataBag.Item(renderSetting.m_sField) is CHaDataBreaker))
                    {
                        joinedTableName = GetJoinedTableName(renderSetting);
                        // Source type 1 marks output results. Every other value is handled as
                        // input, which matches how GetJoinedTableName chooses the table.
                        if (renderSetting.m_nSrcType == 1) // output
                        {
                            if (!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                            {
                                outTypes.Add(elmType);
                            }
                        }
                        else // input
                        {
                            // IndexOf returns -1 when the text is absent, so adding 1 and testing
                            // > 0 is a containment test. "HYD.X" gives 0 + 1 = 1 and qualifies,
                            // while a field without HYD or DEMAND gives -1 + 1 = 0.
                            if ((renderSetting.m_sField.IndexOf("HYD") + 1 > 0) || (renderSetting.m_sField.IndexOf("DEMAND") + 1 > 0))
                            {
                                if (!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                                {
                                    if (inTypes.ContainsKey(elmType))
                                    {
                                        inTypes[elmType].Add(1);
                                    }
                                    else
                                    {
                                        inTypes.Add(elmType, new List<int>() { 1 });
                                    }
                                }
                            }
                            else
                            {
                                if (!await CHaProGeoDBSrv.IsTableExists(gdbPath, joinedTableName))
                                {
                                    if (inTypes.ContainsKey(elmType))
                                    {
                                        inTypes[elmType].Add(0);
                                    }
                                    else
                                    {
                                        inTypes.Add(elmType, new List<int>() { 0 });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // One sync call covers all collected types. It runs even when both collections are
            // empty, and a false result stops the update before any layer is touched.
            bOK = await CHaMapSrv.Instance.SrvGeodatabaseSync.SynchronizeDataParallel(outTypes, inTypes);
            if (!bOK)
            {
                CMsgSrv.SysMsg("Transfer data error!", CHaMsgInfo.MsgType.MB_ICONERROR, CHaMsgInfo.MsgPlace.MP_MODEL_SEARCH, MsgBoxStyle.Information);
                return false;
            }

            // Layer removal, creation, joins and CIM changes must run on the ArcGIS Pro main
            // thread, which is why the whole rebuild is queued. The lambda's bool becomes ret.
            var ret = await QueuedTask.Run(async () =>
            {
                var displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme");
                if (displayGroupLayer == null) return false;
                // Expands the group so the newly added display layers are visible in the contents
                // pane.
                displayGroupLayer.SetExpanded(true);

                try
                {
                    var activeScenarioName = HxDll.ScnGetActiveDataSet((int)HxDll.HxScnDataID.HX_SCEN_ACTIVE_SCEN);

                    foreach (string layerName in _settingDict.Keys)
                    {
                        var elmType = CHaModelSrv.Instance.GetElmTypeFromLayerName(layerName);
                        var layerSettingDict = (IDictionary<string, object>)_settingDict[layerName];

                        if (layerSettingDict.ContainsKey("renderSetting") && layerSettingDict.ContainsKey("dataBag"))
                        {
                            var renderSetting = layerSettingDict["renderSetting"] as CHaRenderSetting;
                            var dataBag = layerSettingDict["dataBag"] as CHaDataBag;

                            if ((renderSetting != null) && (dataBag != null))
                            {
                                var dataBreaker = dataBag.Item(renderSetting.m_sField) as CHaDataBreaker;

                                if ((dataBreaker != null) && (elmType >= 0) && (elmType <= 5) && (elmType == renderSetting.m_nElmType))
                                {
                                    var field = renderSetting.m_sField;
                                    if (!string.IsNullOrEmpty(field))
                                    {
                                        // The layer title is the element type's string plus "
                                        // Display". It is searched as a polyline layer for element
                                        // type 5 and as a point layer for types 0 to 4, and the
                                        // new layer created below gets the same title.
                                        var theme_name = CHaModelBaseSrv.Instance.GetStringElmType(elmType) + " Display";

                                        // Delete old layer, if one exists
                                        var displayFeatureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, theme_name, displayGroupLayer, (elmType == 5) ? ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline : ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint);
                                        if (displayFeatureLayer != null)
                                        {
                                            map.RemoveLayer(displayFeatureLayer);
                                            displayFeatureLayer = null;
                                        }

                                        // Recomputed from this layer's render setting.
                                        // joinedTableName is shared with the first pass, so it
                                        // must not be taken from that pass's last layer.
                                        joinedTableName = GetJoinedTableName(renderSetting);
                                        var strHandle = new CHaStrHandle();

                                        // The field must exist in the joined table before a layer
                                        // is built. Input-source fields are looked up after
                                        // CHaStrHandle.AfterFirstToken with ".", and output fields
                                        // are looked up as stored. If the field is absent, the old
                                        // layer stays removed and no new one is added.
                                        if (CHaProGeoDBSrv.GetField(gdbPath, joinedTableName, (renderSetting.m_nSrcType == 0) ? strHandle.AfterFirstToken(field, ".") : field) != null)
                                        {
                                            // The feature class is disposed at the end of the
                                            // using block. Only its local path is kept, and a new
                                            // layer is created from that path inside the display
                                            // group.
                                            using (FeatureClass displayFeatureClass = CHaModelSrv.Instance.GetFeatureClass(map, elmType))
                                            {
                                                bOK = (displayFeatureClass != null) && (displayFeatureClass.GetPath() != null);
                                                if (bOK)
                                                {
                                                    var displayFeatureClassPath = displayFeatureClass.GetPath().LocalPath;
                                                    displayFeatureLayer = LayerFactory.Instance.CreateLayer(new Uri(displayFeatureClassPath), displayGroupLayer, elmType, theme_name) as FeatureLayer;
                                                    bOK = (displayFeatureLayer != null);
                                                }
                                            }

                                            if (bOK)
                                            {
                                                var joinedTableFullPath = $@"{gdbPath}\{joinedTableName}";

                                                // The layer is addressed as "group\layer". Its MOID
                                                // field is joined to the table's ID field, which is
                                                // what lets the renderer and labels refer to joined
                                                // fields.
                                                bOK = await CHaProGeoDBSrv.JoinTable(displayGroupLayer.Name + @"\" + displayFeatureLayer.Name, "MOID", joinedTableFullPath, "ID", true);
                                            }

                                            if (bOK) 
                                            {
                                                bOK = await AddRenderNew(renderSetting, displayFeatureLayer, dataBreaker, joinedTableName);
                                            }

                                            // Labels are only added when rendering succeeded and
                                            // labels are enabled. A CIMTextSymbol stored under
                                            // "textSymbol" is used, and a default text symbol is
                                            // built when the entry is missing or of another type.
                                            if (bOK && renderSetting.m_bShowLabel)
                                            {
                                                var textSymbol = layerSettingDict.ContainsKey("textSymbol") ? layerSettingDict["textSymbol"] as CIMTextSymbol : null;
                                                if (textSymbol == null) textSymbol = SymbolFactory.Instance.ConstructTextSymbol();
                                                bOK = await AddLabelNew(renderSetting, displayFeatureLayer, dataBreaker, textSymbol, joinedTableName);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return bOK;
                }
                catch (Exception ex)
                {
                    // Any exception in the rebuild is reported with its full text and makes the
                    // whole update return false. Layers finished before the exception stay in the
                    // map.
                    CMsgSrv.SysMsg($"Update Map Theme error: {ex.ToString()}", CHaMsgInfo.MsgType.MB_ICONERROR, CHaMsgInfo.MsgPlace.MP_MODEL_SEARCH, MsgBoxStyle.Information);
                    return false;
                }
            });

            return ret;
        }

        /// <summary>
        /// Applies the definition filter and then a renderer chosen by the breaker's data type.
        /// Float fields get class breaks and every other type gets unique values. A failure
        /// building class breaks returns false silently, while other exceptions are reported by the
        /// outer catch.
        /// </summary>
        protected async Task<bool> AddRenderNew(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, string sJoinTableName = "")
        {
            try
            {
                var eleType = oSetting.m_nElmType;
                if ((oDataBreaker == null) || (oGeoFeatureLayer == null))
                    return false;

                var dataType = (Obvebex.DataAccess.DBConst.XDBFieldType)oDataBreaker.DataType;

                // Set default synbol
                var pSym = CHaMapSrv.Instance.SrvRenderer.DefaultSymbol(eleType);
                if (pSym == null)
                    return false;

                var strHandle = new CHaStrHandle();
                var field = oDataBreaker.name;
                using (var displayFeatureClass = oGeoFeatureLayer.GetFeatureClass())
                {
                    if (displayFeatureClass == null)
                        return false;

                    // On a joined layer, field names must be qualified by the destination table
                    // name. With table T, a type 0 source field "A.B" becomes "T.B" after
                    // AfterFirstToken, and an output field "B" becomes "T.B". Unjoined layers keep
                    // the breaker's name unchanged.
                    if (displayFeatureClass.IsJoinedTable())
                    {
                        using (var displayJoin = displayFeatureClass?.GetJoin())
                        using (var displayTable = displayJoin?.GetDestinationTable())
                        {
                            if (oSetting.m_nSrcType == 0)
                                field = $"{displayTable?.GetName()}.{strHandle.AfterFirstToken(field, ".")}";
                            else
                                field = $"{displayTable?.GetName()}.{field}";
                        }
                    }
                }

                await QueuedTask.Run(async () =>
                {
                    var layerType = CHaModelSrv.Instance.ElmType2LayerName(eleType);
                    string definition = "";

                    // The filter is assembled on MOTYPE of the element's layer. Hiding inactive
                    // elements adds a <> test, and domain-only rendering adds an = test, joined
                    // with AND when both apply. With neither flag set, an empty expression is
                    // passed.
                    if (!CHaMapSrv.Instance.SrvRenderer.m_bShowInactive)
                    {
                        definition = $"{layerType}.MOTYPE <> {GlobalConst.TYPE_INACTIVE(GlobalEnum.ApplicationType.HYDRA)}";
                    }

                    if (CHaMapSrv.Instance.SrvRenderer.m_bRenderDomainOnly)
                    {
                        if (!string.IsNullOrEmpty(definition))
                        {
                            definition += $" AND {layerType}.MOTYPE = {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.HYDRA)}";
                        }
                        else
                        {
                            definition = $"{layerType}.MOTYPE = {GlobalConst.TYPE_DOMAIN(GlobalEnum.ApplicationType.HYDRA)}";
                        }
                    }

                    await CHaLayerSrv.SetDefinitionExpression(oGeoFeatureLayer, definition);
                });

                if (dataType == Obvebex.DataAccess.DBConst.XDBFieldType.XFT_Float)
                {
                    try
                    {
                        await CBManualBreaksNew(oGeoFeatureLayer, oDataBreaker, field, pSym, sJoinTableName);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    await CBManualUniqeValueRendererNew(oGeoFeatureLayer, oDataBreaker, field, pSym, sJoinTableName);
                }

                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("AddRenderer: " + ex.ToString(), CHaMsgInfo.MsgType.MB_ICONERROR, CHaMsgInfo.MsgPlace.MP_MODEL_SEARCH, MsgBoxStyle.Information);
                return false;
            }
        }

        /// <summary>
        /// The layer's renderer is replaced with manual graduated-colour class breaks. Each class
        /// takes its size, colour and label from the breaker's parallel arrays at the same index.
        /// </summary>
        protected async Task CBManualBreaksNew(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
        {
            await QueuedTask.Run(async () =>
            {
                var listClassBreaks = new List<CIMClassBreak>();
                int nRealCount = 0;

                // Breakers can carry extra entries labelled ACTIVE, DOMAIN or INACTIVE, compared
                // case-insensitively. When any is present, the loop drops 2 trailing breaks if
                // inactive elements are shown and 1 otherwise. For example, 6 breaks with inactive
                // shown give 4 classes.
                var inactiveLabelCount = oDataBreaker.BreakLabel.Where((l) => {return ((l.ToUpper() == "ACTIVE") || (l.ToUpper() == "DOMAIN") || (l.ToUpper() == "INACTIVE"));}).Count();
                if (inactiveLabelCount > 0)
                    nRealCount = CHaMapSrv.Instance.SrvRenderer.m_bShowInactive ? oDataBreaker.GetBreakCount() - 2 : oDataBreaker.GetBreakCount() - 1;
                else
                    nRealCount = oDataBreaker.GetBreakCount();
                var breakCount = oDataBreaker.GetBreakCount();

                // Every class uses its own Break value except the last, which is capped at
                // DOMAIN_BREAK - 1. With 4 classes the bounds are Break[0], Break[1], Break[2] and
                // DOMAIN_BREAK - 1. When there is exactly one class, the i == 0 branch wins and
                // Break[0] is used.
                for (int i = 0; i < nRealCount; i++)
                {
                    var pCIMClassBreak = new CIMClassBreak();

                    if (i == 0)
                        pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i];
                    else if (i == nRealCount - 1)
                        pCIMClassBreak.UpperBound = DOMAIN_BREAK - 1;
                    else
                        pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i];

                    var pSize = oDataBreaker.Size[i];
                    // The base symbol is combined with this class's size and colour, and each
                    // class gets its own result.
                    var newSym = await CHaRenderer.SetSymbol(pSym, pSize, oDataBreaker.Color[i]);
                    pCIMClassBreak.Symbol = newSym.MakeSymbolReference();

                    pCIMClassBreak.Label = oDataBreaker.BreakLabel[i];
                    listClassBreaks.Add(pCIMClassBreak);
                }

                // The class value is read through an Arcade expression on the qualified field,
                // e.g. $feature['T.B'], so the joined column drives the breaks.
                var FieldName = "$feature['" + sField + "']";

                var FieldInfo = new CIMExpressionInfo()
                {
                    Expression = FieldName,
                    Title = sField,
                    ReturnType = ExpressionReturnType.Numeric
                };

                var renderer = new CIMClassBreaksRenderer()
                {
                    ClassBreakType = ClassBreakType.GraduatedColor,
                    ClassificationMethod = ClassificationMethod.Manual,
                    Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? sField : oDataBreaker.Heading,
                    ValueExpressionInfo = FieldInfo,
                    MinimumBreak = MIN_BREAK,
                    Breaks = listClassBreaks.ToArray()
                };
                featureLayer.SetRenderer(renderer);

                return;
            });
        }

        /// <summary>
        /// The layer's renderer is replaced with one unique-value class per break. The class value
        /// comes from the trimmed Break2 entry, with size, colour and label taken at the same
        /// index.
        /// </summary>
        protected async Task CBManualUniqeValueRendererNew(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
        {

            await QueuedTask.Run(async () =>
            {
                var classes = new List<CIMUniqueValueClass>();
                int num_breaks = oDataBreaker.GetBreakCount();
                for (int i = 0; i < num_breaks; i++)
                {
                    var pSize = pSym.GetSize();
                    // The size from the breaker replaces the base symbol's size before the class
                    // symbol is built.
                    pSize = oDataBreaker.Size[i];

                    var uniqueSym =  await CHaRenderer.SetSymbol(pSym, pSize, oDataBreaker.Color[i]);
                    var values = new List<CIMUniqueValue>();
                    var oneValue = new CIMUniqueValue()
                    {
                        FieldValues = new string[] { ((object[])oDataBreaker.Break2)[i].StrTrim() }
                    };
                    values.Add(oneValue);

                    classes.Add(new CIMUniqueValueClass
                    {
                        Values = values.ToArray(),
                        Label = oDataBreaker.BreakLabel[i + 1 - 1],
                        Visible = true,
                        Editable = true,
                        Symbol = new CIMSymbolReference
                        {
                            Symbol = uniqueSym
                        }
                    });
                }

                // A single group holds all classes. Its heading falls back to the breaker name
                // when the breaker has none.
                CIMUniqueValueRenderer renderer = new CIMUniqueValueRenderer();
                renderer.Fields = new string[] { oDataBreaker.name };
                var group = new CIMUniqueValueGroup();
                group.Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? oDataBreaker.name : oDataBreaker.Heading;
                group.Classes = classes.ToArray();
                renderer.Groups = new CIMUniqueValueGroup[] { group };
                // Features whose value matches no class are drawn with the unmodified base symbol
                // under the label "All other values".
                renderer.UseDefaultSymbol = true;
                renderer.DefaultLabel = "All other values";
                renderer.DefaultSymbol = new CIMSymbolReference
                {
                   Symbol = pSym
                };
                // Values are read through the qualified field in an Arcade expression, the same
                // way as in the class-breaks renderer.
                var FieldName = "$feature['" + sField + "']";

                var FieldInfo = new CIMExpressionInfo()
                {
                    Expression = FieldName,
                    Title = sField
                };
                renderer.ValueExpressionInfo = FieldInfo;
                featureLayer?.SetRenderer(renderer);
            });
        }

        /// <summary>
        /// Configures the layer's first label class: its symbol, a Python label expression and
        /// placement options for both the standard and Maplex engines. It then writes the
        /// definition back and turns labels on. Returns false on a null layer or symbol, or on any
        /// reported exception.
        /// </summary>
        protected async Task<bool> AddLabelNew(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, CIMSymbol pTxtSym, string joinedTableName)
        {
            if ((oGeoFeatureLayer ==null) || (pTxtSym == null)) return false;

            return await QueuedTask.Run(async () =>
            {
                try
                {
                    var labelField = oDataBreaker.name;

                    // Output-source labels are qualified as "table.name". For input sources, the
                    // text up to and including the first '.' is replaced by the table name only
                    // when the table ends in "_H", case-insensitively, which matches
                    // GetJoinedTableName's "_h" system table. For example, name "A.B" with table
                    // "T_h" becomes "T_h.B", while other tables keep "A.B".
                    if (oSetting.m_nSrcType == 1)
                    {
                        labelField = $@"{joinedTableName}.{oDataBreaker.name}";
                    }
                    else
                    {
                        var prefix = labelField.Substring(0, labelField.IndexOf('.') + 1);
                        if (joinedTableName.ToUpper().EndsWith("_H"))
                        {
                            labelField = oDataBreaker.name.Replace(prefix, joinedTableName + ".");
                        }
                    }

                    var fl_def = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer;

                    var labelClasses = fl_def.LabelClasses.ToList();
                    // Only the first label class of the layer's definition is changed. Any other
                    // label classes are written back unchanged.
                    var lc = labelClasses.FirstOrDefault();
                    if (pTxtSym != null)
                        lc.TextSymbol = pTxtSym.MakeSymbolReference();

                    // The decimal place system setting supplies the number of decimals shown in float labels.
                    var dataPrecision = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                    string surfix = oDataBreaker.Surfix;
                    string prefix2 = oDataBreaker.Prefix;
                    string sInSym = String.Empty;
                    string label = string.Empty;
                    // Float labels use a Python FindLabel function that returns '' for a null
                    // value and otherwise formats to the system decimal place count. With 2
                    // decimals, prefix "P" and suffix "S", a value of 3.14159 shows as "P3.14S".
                    // Other types show the field as it is.
                    if (oDataBreaker.DataType == (int)Obvebex.DataAccess.DBConst.XDBFieldType.XFT_Float)
                    {
                        label =
                        @"def FindLabel(" + $"[{labelField}]" + "):" + "\r\n" +
                        @"  if " + $"[{labelField}]" + @" is None:" + "\r\n" +
                        @"    return ''" + "\r\n" +
                        @"  else:" + "\r\n" +
                        @"    num = '{:." + dataPrecision.ToString() + @"f}'.format(float(" + $"[{labelField}]" + "))" + "\r\n" +
                        "    return '" + prefix2 + @"' + num +  '" + surfix + @"'";
                    }
                    else
                    {
                        label = "[" + $"{labelField}" + "]";
                    }

                    lc.Expression = label;
                    lc.ExpressionEngine = LabelExpressionEngine.Python;

                    // Element types 5 and above use line placement. Parallel placement is the
                    // base, and option 0 puts the label on the line, 1 above it and 2 below it.
                    // Other option values leave all three flags false.
                    if (oSetting.m_nElmType >= 5)
                    {
                        CIMStandardLineLabelPosition ap = new CIMStandardLineLabelPosition();
                        ap.Above = false;
                        ap.Parallel = true;
                        switch (oSetting.m_nLinePlaceOption)
                        {
                            case 0:
                                ap.OnTop = true;
                                break;
                            case 1:
                                ap.Above = true;
                                break;
                            case 2:
                                ap.Below = true;
                                break;
                            default:
                                break;
                        }

                        lc.StandardLabelPlacementProperties.LineLabelPosition = ap;
                        lc.StandardLabelPlacementProperties.LineOffset = oSetting.m_nYOffSet;
                    }
                    else
                    {
                        // All eight point positions start at priority 0, and one option then sets
                        // a single position to 1. Going clockwise from above-left, options 0 to 7
                        // are above-left, above-center, above-right, center-right, below-right,
                        // below-center, below-left and center-left.
                        CIMStandardPointPlacementPriorities sp = new CIMStandardPointPlacementPriorities();
                        sp.AboveCenter = 0;
                        sp.AboveLeft = 0;
                        sp.AboveRight = 0;
                        sp.BelowCenter = 0;
                        sp.BelowLeft = 0;
                        sp.BelowRight = 0;
                        sp.CenterLeft = 0;
                        sp.CenterRight = 0;
                        switch (oSetting.m_nPointPlaceOption)
                        {
                            case 0:
                                sp.AboveLeft = 1;
                                break;
                            case 1:
                                sp.AboveCenter = 1;
                                break;
                            case 2:
                                sp.AboveRight = 1;
                                break;
                            case 3:
                                sp.CenterRight = 1;
                                break;
                            case 4:
                                sp.BelowRight = 1;
                                break;
                            case 5:
                                sp.BelowCenter = 1;
                                break;
                            case 6:
                                sp.BelowLeft = 1;
                                break;
                            case 7:
                                sp.CenterLeft = 1;
                                break;
                            default:
                                break;
                        }
                        lc.StandardLabelPlacementProperties.PointPlacementPriorities = sp;
                        lc.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint;
                    }
                    lc.StandardLabelPlacementProperties.NumLabelsOption = StandardNumLabelsOption.OneLabelPerPart;

                    lc.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;
                    // The Maplex settings use the same option codes as the standard engine. For
                    // lines, option 0 centres a curved label on the line and options 1 and 2
                    // offset it above or below. For points, options 0 to 7 go clockwise from
                    // north-west. The line's vertical offset becomes the primary offset.
                    if (oSetting.m_nElmType >= 5)
                    {
                        switch (oSetting.m_nLinePlaceOption)
                        {
                            case 0:
                                lc.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredCurvedOnLine;
                                lc.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.NoRestriction;
                                break;
                            case 1:
                                lc.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetCurvedFromLine;
                                lc.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.AboveLine;
                                break;
                            case 2:
                                lc.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetCurvedFromLine;
                                lc.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.BelowLine;
                                break;
                            default:
                                break;
                        }
                        lc.MaplexLabelPlacementProperties.PrimaryOffset = oSetting.m_nYOffSet;
                    }
                    else
                    {
                        switch (oSetting.m_nPointPlaceOption)
                        {
                            case 0:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthWestOfPoint;
                                break;
                            case 1:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthOfPoint;
                                break;
                            case 2:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthEastOfPoint;
                                break;
                            case 3:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.EastOfPoint;
                                break;
                            case 4:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthEastOfPoint;
                                break;
                            case 5:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthOfPoint;
                                break;
                            case 6:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthWestOfPoint;
                                break;
                            case 7:
                                lc.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.WestOfPoint;
                                break;
                            default:
                                break;
                        }
                    }
                    // Changes to lc take effect only after the label class array is put back and
                    // the definition is set on the layer.
                    fl_def.LabelClasses = labelClasses.ToArray();
                    oGeoFeatureLayer.SetDefinition(fl_def);
                    oGeoFeatureLayer.SetLabelVisibility(true);
                    return true;
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg("AddLabel: " + ex.ToString(), CHaMsgInfo.MsgType.MB_ICONERROR, CHaMsgInfo.MsgPlace.MP_MODEL_SEARCH, MsgBoxStyle.Information);
                    return false;
                }
            });
        }

        /// <summary>
        /// Returns an empty string for a null setting or an element type outside 0 to 5. For output
        /// sources, the element's output table name is suffixed with the active output index and
        /// time index; table T with output 2 and time 3 gives "T_2_3". For input sources,
        /// HYD/DEMAND fields use the DBHEAD table, and all other fields use the system table plus
        /// "_h".
        /// </summary>
        private string GetJoinedTableName(CHaRenderSetting renderSetting)
        {
            var theTable = string.Empty;
            if (renderSetting == null) return theTable;

            var elmType = renderSetting.m_nElmType;
            if ((elmType < 0) || (elmType > 5)) return theTable;

            if (renderSetting.m_nSrcType == 1)
            {
                theTable = $"{CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName((int)HxDll.HxTableType.HT_OUPUT_TAB) }_{CHaOutputControl.Instance.GetActiveOutputIndex()}_{CHaOutputControl.Instance.GetActiveTimeIndex()}";
            }
            else
            {
                if ((renderSetting.m_sField.IndexOf("HYD") + 1 > 0) || (renderSetting.m_sField.IndexOf("DEMAND") + 1 > 0))
                {
                    // From DBHead, CHaElmPro
                    theTable = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName((int)HxDll.HxTableType.HT_DBHEAD_TAB);
                }
                else
                {
                    theTable = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName((int)HxDll.HxTableType.HT_SYSTEM_TAB) + "_h";
                }
            }

            return theTable;
        }
    }
}
