/*
 * Shows the valves listed in the close-valve UDF table as dedicated map layers. DrawCloseValves
 * and DrawCloseValves2 each read tag values from column 1 of that table and join them into an OR
 * filter on the UDF valve field. Each then finds, or creates through AddUDFValve, a layer over the
 * UDF valve layer's feature class and sets that filter as the layer's definition expression.
 * DrawCloseValves maintains the "Closing" layer and can keep only rows whose column 2 equals 1.
 * DrawCloseValves2 maintains the "Closed" layer and also symbolizes it through AddValveRender and
 * GetValveHighlightSymbol and labels it through AddValveLabel. AddHydrantLabel uses the same
 * labeling pattern for hydrants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;

using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Layouts;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;

using Obvebex.HaSrvReg;
using Obvebex.HaTools;

using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFPublisher;




namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Rewrites the first label class of the given layer so it labels hydrants, then stores the
        /// definition and sets label visibility from m_bHydrantLabel. Entries in labelSettings
        /// replace the default placement settings. The CIM work runs inside QueuedTask.Run. Returns
        /// true only when that work completes; any exception is reported through CMsgSrv and gives
        /// false.
        /// </summary>
        static private async Task<bool> AddHydrantLabel(CHaUDFInfo oUDFInfo, FeatureLayer oGeoFeatureLayer, int nSeq, string sUnit, bool bResetSymbol, IDictionary<string, object> labelSettings = null)
        {

            bool returnValue = false;

            try
            {
                await QueuedTask.Run(() =>
                {
                    returnValue = false;
                    string sField = "";

                    CHaStrHandle oStr = new CHaStrHandle();

                    // Option 1 labels the residual pressure value and limits labels to one SEQ
                    // value. Any other option labels the ID field as it is.
                    if (oUDFInfo.m_nHydrantSeqLabelOpt == 1)
                    {
                        sField = "RES_PRESS";
                    }
                    else
                    {
                        sField = "ID";
                    }

                    // The layer must already have at least one label class, because oLC is used
                    // without a null check.
                    CIMFeatureLayer oLyrDef = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer; // Get CIMLayerDocument
                    List<CIMLabelClass> oLCs = oLyrDef.LabelClasses.ToList();
                    CIMLabelClass oLC = oLCs.FirstOrDefault(); // Get first label class

                    // A configured hydrant text symbol replaces the symbol of the label class.
                    // When none is configured, the existing symbol stays.
                    if (oUDFInfo.m_pHydrantTextSymbol != null)
                    {
                        oLC.TextSymbol.Symbol = oUDFInfo.m_pHydrantTextSymbol;
                    }

                    int nPrecision = 0;

                    nPrecision = 1;
                    string sDelimiter = "";
                    string Findlabel = "";
                    sDelimiter = " " + sUnit;
                    Findlabel = "";

                    string sExp = "";
                    oLC.ExpressionEngine = LabelExpressionEngine.VBScript;

                    // With nSeq 3 and sUnit "psi", the VBScript returns nothing when RES_PRESS is
                    // null or SEQ is not 3. Otherwise it returns the pressure formatted to 1
                    // decimal followed by " psi", so 45.27 becomes "45.3 psi".
                    if (oUDFInfo.m_nHydrantSeqLabelOpt == 1)
                    {
                        sExp = "Function FindLabel ([" + sField + "],[SEQ])\r\n";
                        sExp = sExp + "If IsNull([" + sField + "]) then Exit Function\r\n";
                        sExp = sExp + "If [SEQ]<>" + nSeq.ToString() + " then Exit Function\r\n";
                        sExp = sExp + "FindLabel =\"" + Findlabel + "\" &  FormatNumber([" + sField + "]," + nPrecision.ToString() + ") & \"" + sDelimiter + "\"\r\n";

                        sExp += "End Function";
                    }
                    else
                    {
                        // Plain field reference, so every feature is labeled with its raw ID.
                        sExp = "[" + sField + "]";
                    }

                    oLC.Expression = sExp;

                    // apply label settings
                    if (labelSettings != null && labelSettings.ContainsKey("StandardLabelPlacementProperties")
                        && labelSettings["StandardLabelPlacementProperties"] is CIMStandardLabelPlacementProperties)
                    {
                        // Placement properties captured earlier from a layer are reused as a
                        // whole, so the label position the user chose survives relabeling.
                        oLC.StandardLabelPlacementProperties = (CIMStandardLabelPlacementProperties)labelSettings["StandardLabelPlacementProperties"];
                    }
                    else
                    {
                        //---------------------------------------------------------------
                        // Set placement priority and placement method for Standard labels
                        //---------------------------------------------------------------
                        CIMStandardPointPlacementPriorities oPointPlacementPriorities = new CIMStandardPointPlacementPriorities();
                        // Lower numbers are tried first, so AboveRight (1) is preferred, then
                        // AboveCenter and AboveLeft (2), then the remaining positions (3).
                        oPointPlacementPriorities.AboveCenter = 2; // Default = 5
                        oPointPlacementPriorities.AboveLeft = 2; // Default = 5
                        oPointPlacementPriorities.AboveRight = 1; // Default = 5
                        oPointPlacementPriorities.BelowCenter = 3; // Default = 5
                        oPointPlacementPriorities.BelowLeft = 3; // Default = 5
                        oPointPlacementPriorities.BelowRight = 3; // Default = 5
                        oPointPlacementPriorities.CenterLeft = 3; // Default = 5
                        oPointPlacementPriorities.CenterRight = 3; // Default = 5
                        // The priorities are set on the existing placement properties of the label
                        // class instead of replacing the whole object.
                        oLC.StandardLabelPlacementProperties.PointPlacementPriorities = oPointPlacementPriorities;
                        oLC.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint; // Set to Arround Point
                    }

                    // Set properties for Maplex labels
                    if (labelSettings != null && labelSettings.ContainsKey("MaplexLabelPlacementProperties") && labelSettings["MaplexLabelPlacementProperties"] is CIMMaplexLabelPlacementProperties)
                    {
                        oLC.MaplexLabelPlacementProperties = (CIMMaplexLabelPlacementProperties)labelSettings["MaplexLabelPlacementProperties"];
                    }
                    else
                    {
                        oLC.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;
                        oLC.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.PriorityOfPositions; // Set to Priority Of Positions
                        oLC.MaplexLabelPlacementProperties.PrimaryOffset = 3.0; // Set to 3 points
                    }
                    // GetDefinition hands back a definition that the layer does not use until it
                    // is set back, so the label edits take effect only after these two lines.
                    oLyrDef.LabelClasses = oLCs.ToArray(); // Set the labelclasses back into the feature layer definition.
                    oGeoFeatureLayer.SetDefinition(oLyrDef);
                    oGeoFeatureLayer.SetLabelVisibility(oUDFInfo.m_bHydrantLabel);

                    returnValue = true;
                    return returnValue;
                });
            }
            catch (System.Exception ex)
            {
                // Errors are reported but not rethrown, so the caller only sees false.
                CMsgSrv.SysMsg("Add Label: " + ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.All);
            }

            return returnValue;
        }

        /// <summary>
        /// Shows the "Closing" valve layer filtered to the tags in the close-valve table and gives
        /// it a single highlight renderer. With bHighlightClosingValve, only rows whose column 2
        /// equals 1 are kept, and the closing-valve color is used instead of the general highlight
        /// color. Returns false when no UDF valve field, UDF layer or table is found, or when the
        /// table has no first record.
        /// </summary>
        static public async Task<bool> DrawCloseValves(Map pMap, bool bResetMap = false, bool bHighlightClosingValve = false)
        {
            bool returnValue = false;

            returnValue = false;

            if (bResetMap)
            {
                // Clears event geometry from the map before redrawing, but only when the caller
                // asks for a reset.
                CHaMapBaseSrv.Instance.ClearEventGeometry();
            }

            string sField = "";
            sField = mdlHaUDFSrv.GetUDFFieldName(mdlHaUDFSrv.UDFElmType.UDFTypeValve, false);

            // An empty field name means no UDF valve field is configured, so no filter can be
            // built.
            if (sField.Length < 1)
            {
                // no UDF Value valid
                return returnValue;
            }

            FeatureLayer oFeatLayer = (FeatureLayer)await GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);

            if (oFeatLayer == null) return returnValue;

            FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(oFeatLayer);

            XDBTable oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv, -999, -999);

            if (oTable == null) return returnValue;

            // RecTop positions the table on its first record. The do/while then visits each record
            // until RecSkip fails. If there is no first record, nothing is drawn and the method
            // returns false.
            if (oTable.RecTop(1))
            {
                string sFilter = "";
                string sTag = "";
                HnField oFld = new HnField();

                do
                {
                    if (oTable.FetchField(1, oFld))
                    {
                        sTag = CHaStrHandle.StrTrim(oFld.Value);

                        if (bHighlightClosingValve)
                        {
                            // Column 2 marks whether the row is a closing valve. Any value other
                            // than 1 clears the tag, so that row adds nothing to the filter.
                            oTable.FetchField(2, oFld);

                            if (oFld.ToInt32 != 1)
                            {
                                sTag = "";
                            }
                        }

                        if (!string.IsNullOrEmpty(sTag))
                        {
                            if (sFilter.Length > 0)
                            {
                                // Single quotes in a tag are doubled for the SQL literal. With
                                // tags V1 and O'K and field VID, the filter becomes "VID='V1' or
                                // VID='O''K'".
                                sFilter = sFilter + " or " + sField + "='" + sTag.Replace("'", "''") + "'";
                            }
                            else
                            {
                                sFilter = sField + "='" + sTag.Replace("'", "''") + "'";
                            }
                        }
                    }
                } while (oTable.RecSkip(1, 1));

                if (sFilter.Length < 1)
                {
                    // When no tag qualified, the filter compares the field to one fixed literal
                    // instead of staying empty, so the definition expression is never blank.
                    sFilter = sField + "='UDFC7923-04B0-40E5-ADF6-573A6703127F'";
                }

                CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
                string sPath = CHaPrjSrv.GetPrjDBPath();
                string sFile = "";
                CHaWinAPI oWin = new CHaWinAPI();

                // A Map.mdb in the project's Map folder selects the personal geodatabase path, and
                // otherwise Map.gdb is used. m_nValveOption 1 takes the Junction class, 2 takes
                // Valve, and any other value uses the configured valve layer path as it is.
                if (oWin.FileExists(sPath + "\\Map\\Map.mdb"))
                {
                    if (oUDFInfo.m_nValveOption == 1)
                    {
                        sFile = sPath + "\\Map\\Map.mdb\\Junction";
                    }
                    else if (oUDFInfo.m_nValveOption == 2)
                    {
                        sFile = sPath + "\\Map\\Map.mdb\\Valve";
                    }
                    else
                    {
                        sFile = oUDFInfo.m_sValveLayer;
                    }
                }
                else
                {
                    if (oUDFInfo.m_nValveOption == 1)
                    {
                        sFile = sPath + "\\Map\\Map.gdb\\Junction";
                    }
                    else if (oUDFInfo.m_nValveOption == 2)
                    {
                        sFile = sPath + "\\Map\\Map.gdb\\Valve";
                    }
                    else
                    {
                        sFile = oUDFInfo.m_sValveLayer;
                    }
                }

                await QueuedTask.Run(async () =>
                {
                    // Finds the "Closing" layer by data path and title. A negative index means it
                    // is not in the map yet.
                    int index = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Closing)");

                    if (index < 0)
                    {
                        // add the closing valve layer in front of the closed valve layer
                        var existingValveLayer = pMap.Layers.Where(l => l.Name.Equals("UDF Operation Valve (Closed)")).FirstOrDefault();
                        // The new layer is inserted at the index of the "Closed" layer, which
                        // pushes that layer down one place. Without a Closed layer it goes to
                        // index 4 when the map has more than 4 layers, else to index 0. For
                        // example, 7 layers and no Closed layer give index 4, while 3 layers give
                        // index 0.
                        index = existingValveLayer != null ? pMap.Layers.IndexOf(existingValveLayer) : pMap.Layers.Count > 4 ? 4 : 0;
                        
                        if (!await AddUDFValve(pMap, index, "UDF Operation Valve (Closing)"))
                        {
                            return;
                        }

                        // The index is looked up again because inserting the layer shifts the
                        // positions in the list.
                        index = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Closing)");

                        if (index < 0)
                        {
                            return;
                        }
                    }

                    FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[index];

                    // The filter is applied before the renderer so only the listed valves get the
                    // highlight symbol.
                    await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, sFilter);
                    await AddValveRender(oUDFInfo, (FeatureLayer)pFeatureLayer, bHighlightClosingValve ? oUDFInfo.m_nClosingValveColor : oUDFInfo.m_nValveHighlightColor);
                });

                // Set after the queued work, so the early returns inside it, when the layer cannot
                // be added or found, do not turn this into false.
                returnValue = true;
            }

            if (oTable != null)
            {
                // The table is reset whether or not any record was read.
                oTable.Reset();
            }

            return returnValue;
        }

        /// <summary>
        /// Builds a point symbol from a character in the ESRI Default Marker font. The character
        /// code depends on m_nValveHighlightSymbol, and values that match no case keep the initial
        /// code. The symbol is recolored to the given color and resized to m_rValveHighLightSize.
        /// </summary>
        static private CIMPointSymbol GetValveHighlightSymbol(CHaUDFInfo oUDFInfo, int color)
        {
            int nSymbol = 63;

            switch (oUDFInfo.m_nValveHighlightSymbol)
            {
                case (int)mdlHaUDFSrv.UDFHighlightSymbol.StarCIMCharacterMarker:
                    nSymbol = 63;

                    break;

                case (int)mdlHaUDFSrv.UDFHighlightSymbol.CircleCharacterMarker:
                    nSymbol = 40;
                    break;

                case (int)mdlHaUDFSrv.UDFHighlightSymbol.X_CharacterMarker:
                    nSymbol = 41;

                    break;

                case (int)mdlHaUDFSrv.UDFHighlightSymbol.SquareCharacterMarker:
                    nSymbol = 42;

                    break;

                default:
                    break;
            }

            // Green is only the starting color; SetSymbolColor below overrides it with the color
            // passed in.
            CIMColor valveColor = ColorFactory.Instance.GreenRGB;

            // Set color
            CIMCharacterMarker characterMarker = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructMarker(unicodeCharacterCode: nSymbol, fontFamilyName: "ESRI Default Marker",
                    fontStyleName: "Regular", size: 10, color: valveColor) as CIMCharacterMarker;
            // Index 0 is used as the stroke and index 1 as the fill below, so the marker's polygon
            // symbol must have at least these two layers in that order.
            CIMPolygonSymbol polySymbol = characterMarker.Symbol;


            // Modify the existing stroke to have 0 size
            CIMSolidStroke aSolidStroke1 = polySymbol.SymbolLayers[0] as CIMSolidStroke;
            // A zero-width outline leaves only the filled character visible.
            aSolidStroke1.Width = 0;

            polySymbol.SymbolLayers[0] = aSolidStroke1;

            // Modify the existing SolidFill to use the marker color
            CIMSolidFill aSolidFill = polySymbol.SymbolLayers[1] as CIMSolidFill;
            aSolidFill.Color = valveColor;

            polySymbol.SymbolLayers[1] = aSolidFill;

            // Construct the symbol
            CIMPointSymbol pointSymbol = (CIMPointSymbol)ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPointSymbol(characterMarker);

            // Color is applied after construction, so the caller's color replaces the green on the
            // whole point symbol.
            pointSymbol = (CIMPointSymbol)CHaRenderer.SetSymbolColor((CIMSymbol)pointSymbol, color);
            pointSymbol.SetSize(oUDFInfo.m_rValveHighLightSize);

            return pointSymbol;
        }

        /// <summary>
        /// Replaces the layer's renderer with a simple renderer that draws every feature with the
        /// valve highlight symbol in the given color. Any exception is swallowed and yields false.
        /// True means the queued work completed.
        /// </summary>
        static private async Task<bool> AddValveRender(CHaUDFInfo oUDFInfo, FeatureLayer pGeoFeatureLayer, int color)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;

                await QueuedTask.Run(() =>
                {
                    // Create the valve highlight point symbol.
                    CIMPointSymbol pSFS;
                    pSFS = GetValveHighlightSymbol(oUDFInfo, color);

                    CIMSimpleRenderer simpleRenderer = new CIMSimpleRenderer();
                    simpleRenderer.Symbol = pSFS.MakeSymbolReference();

                    // Runs inside QueuedTask.Run because renderer changes on a layer must happen
                    // on the CIM thread.
                    pGeoFeatureLayer.SetRenderer(simpleRenderer);
                });
                returnValue = true;
            }
            catch
            {
            }
            return returnValue;
        }


        /// <summary>
        /// Labels valves with the given field through the first label class of the layer, following
        /// the same steps as AddHydrantLabel but without a SEQ filter or number formatting.
        /// Visibility follows m_bVavleLabel. Exceptions are swallowed, and only an error on the
        /// Visual Basic Err object is reported.
        /// </summary>
        static private async Task<bool> AddValveLabel(CHaUDFInfo oUDFInfo, FeatureLayer oGeoFeatureLayer, string sLabelField, bool bResetSymbol, IDictionary<string, object> labelSettings = null)
        {

            bool returnValue = false;

            try
            {
                await QueuedTask.Run(() =>
                {
                    returnValue = false;
                    string sField = "";

                    CHaStrHandle oStr = new CHaStrHandle();

                    sField = sLabelField;

                    CIMFeatureLayer oLyrDef = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer; // Get CIMLayerDocument
                    List<CIMLabelClass> oLCs = oLyrDef.LabelClasses.ToList();
                    CIMLabelClass oLC = oLCs.FirstOrDefault(); // Get first label class

                    if (oUDFInfo.m_pValveTextSymbol != null)
                    {
                        oLC.TextSymbol.Symbol = oUDFInfo.m_pValveTextSymbol;
                    }

                    oLC.ExpressionEngine = LabelExpressionEngine.VBScript;

                    // The expression is the bare field, so each valve shows the field value
                    // exactly as stored.
                    string sExp = "[" + sField + "]";
                    oLC.Expression = sExp;

                    // apply label settings
                    if (labelSettings != null && labelSettings.ContainsKey("StandardLabelPlacementProperties")
                        && labelSettings["StandardLabelPlacementProperties"] is CIMStandardLabelPlacementProperties)
                    {
                        oLC.StandardLabelPlacementProperties = (CIMStandardLabelPlacementProperties)labelSettings["StandardLabelPlacementProperties"];
                    }
                    else
                    {
                        //---------------------------------------------------------------
                        // Set placement priority and placement method for Standard labels
                        //---------------------------------------------------------------
                        CIMStandardPointPlacementPriorities oPointPlacementPriorities = new CIMStandardPointPlacementPriorities();
                        oPointPlacementPriorities.AboveCenter = 2; // Default = 5
                        oPointPlacementPriorities.AboveLeft = 2; // Default = 5
                        oPointPlacementPriorities.AboveRight = 1; // Default = 5
                        oPointPlacementPriorities.BelowCenter = 3; // Default = 5
                        oPointPlacementPriorities.BelowLeft = 3; // Default = 5
                        oPointPlacementPriorities.BelowRight = 3; // Default = 5
                        oPointPlacementPriorities.CenterLeft = 3; // Default = 5
                        oPointPlacementPriorities.CenterRight = 3; // Default = 5
                        oLC.StandardLabelPlacementProperties.PointPlacementPriorities = oPointPlacementPriorities;
                        oLC.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint; // Set to Arround Point
                    }

                    // Set properties for Maplex labels
                    if (labelSettings != null && labelSettings.ContainsKey("MaplexLabelPlacementProperties") && labelSettings["MaplexLabelPlacementProperties"] is CIMMaplexLabelPlacementProperties)
                    {
                        oLC.MaplexLabelPlacementProperties = (CIMMaplexLabelPlacementProperties)labelSettings["MaplexLabelPlacementProperties"];
                    }
                    else
                    {
                        oLC.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;
                        oLC.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.PriorityOfPositions; // Set to Priority Of Positions
                        oLC.MaplexLabelPlacementProperties.PrimaryOffset = 3.0; // Set to 3 points
                                                                                // see the interface of CIMLabelPlacementProperties  for more method
                    }

                    // Writing the label classes back and calling SetDefinition is what makes the
                    // placement and expression changes take effect on the layer.
                    oLyrDef.LabelClasses = oLCs.ToArray(); // Set the labelclasses back into the feature layer definition.
                    oGeoFeatureLayer.SetDefinition(oLyrDef);
                    oGeoFeatureLayer.SetLabelVisibility(oUDFInfo.m_bVavleLabel);

                    returnValue = true;
                    return returnValue;
                });
            }
            catch
            {

            }
            
            // Checks the Visual Basic Err object rather than the caught exception, so only errors
            // recorded there reach the message service.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Add Label: " + Information.Err().Description, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.All);
            }

            return returnValue;
        }

        /// <summary>
        /// Creates a new feature layer over the same feature class as the UDF valve layer, placed
        /// at nMapIndex and renamed to sLayerTitle. Returns false only when the UDF valve layer is
        /// not found. Filter, renderer and labels are left to the callers.
        /// </summary>
        async static private Task<bool> AddUDFValve(Map pMap, int nMapIndex, string sLayerTitle)
        {
            bool returnValue = false;

            returnValue = false;

            FeatureLayer oFeatLayer = (FeatureLayer)await GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);

            if (oFeatLayer == null) return returnValue;

            FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(oFeatLayer);

            await QueuedTask.Run(() =>
            {
                // MapMemberPosition.Index makes the layer factory honor MapMemberIndex, so callers
                // control the drawing order.
                FeatureLayerCreationParams pFLCreationParam = new FeatureLayerCreationParams(pFeatureClass);
                pFLCreationParam.MapMemberPosition = MapMemberPosition.Index;
                pFLCreationParam.MapMemberIndex = nMapIndex;
                FeatureLayer oLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(pFLCreationParam, pMap);

                oLayer.SetName(sLayerTitle);
            });

            returnValue = true;

            return returnValue;
        }

        // 03.03.2020, update the valve in close status layer with "closed" type
        static public async Task<bool> DrawCloseValves2(Map pMap, bool bResetMap, bool bForceResetSymbol)
        {
            // Updates the "Closed" valve layer so it shows every tag in column 1 of the
            // close-valve table. Column 2 is not read here, so no rows are filtered out by it.
            // When the layer is missing, it is created at index 5 and gets a renderer, and the TOC
            // is refreshed. An existing layer keeps its renderer unless bForceResetSymbol is set.
            // Labels are always reapplied. Returns false when UDF info, field, table or layer is
            // missing.
            bool returnValue = false;

            returnValue = false;
            XDBTable oTable = null;
            HnField oFld = new HnField();
            string sFile = string.Empty;

            try
            {
                // Collect udf info
                CHaUDFInfo oUDFInfo = HaUDFSrv.mdlHaUDFSrv.GetUDFInfo();

                // Without UDF info there is no option, color or label setting to work with.
                if (oUDFInfo == null)
                {
                    return returnValue;
                }

                // Get udf field
                string sField = GetUDFFieldName(mdlHaUDFSrv.UDFElmType.UDFTypeValve, false);

                if (sField.Length < 1)
                {
                    // no UDF Value valid
                    return returnValue;
                }

                // Open cv udf table
                oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv, -999, -999);

                // The table is released in finally, including on these early returns.
                if (oTable == null)
                {
                    return returnValue;
                }

                // Read out udf valves and construct filter expression
                string sFilter = "";
                string sTag = "";

                // Unlike DrawCloseValves, an empty table does not stop here: the fixed filter
                // below is still applied.
                if (oTable.RecTop(1))
                {
                    do
                    {
                        if (oTable.FetchField(1, oFld))
                        {
                            sTag = CHaStrHandle.StrTrim(oFld.Value);

                            if (sTag.Length > 0)
                            {
                                if (sFilter.Length > 0)
                                {
                                    // The OR chain grows by one equality per non-empty tag. Each
                                    // tag is trimmed and its quotes are doubled, the same way as
                                    // in DrawCloseValves.
                                    sFilter = sFilter + " or " + sField + "='" + sTag.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    sFilter = sField + "='" + sTag.Replace("'", "''") + "'";
                                }
                            }
                        }
                    } while (oTable.RecSkip(1, 1));
                }

                if (sFilter.Length < 1)
                {
                    // Keeps the definition expression non-empty when the table had no usable tag,
                    // matching DrawCloseValves.
                    sFilter = sField + "='UDFC7923-04B0-40E5-ADF6-573A6703127F'";
                }

                // Get valve layer path
                string sPath = CHaPrjSrv.GetPrjDBPath();

                CHaWinAPI oWin = new CHaWinAPI();

                // Same path selection as DrawCloseValves: Map.mdb or Map.gdb, then Junction, Valve
                // or the configured valve layer, depending on m_nValveOption.
                if (oWin.FileExists(sPath + "\\Map\\Map.mdb"))
                {
                    if (oUDFInfo.m_nValveOption == 1)
                    {
                        sFile = sPath + "\\Map\\Map.mdb\\Junction";
                    }
                    else if (oUDFInfo.m_nValveOption == 2)
                    {
                        sFile = sPath + "\\Map\\Map.mdb\\Valve";
                    }
                    else
                    {
                        sFile = oUDFInfo.m_sValveLayer;
                    }
                }
                else
                {
                    if (oUDFInfo.m_nValveOption == 1)
                    {
                        sFile = sPath + "\\Map\\Map.gdb\\Junction";
                    }
                    else if (oUDFInfo.m_nValveOption == 2)
                    {
                        sFile = sPath + "\\Map\\Map.gdb\\Valve";
                    }
                    else
                    {
                        sFile = oUDFInfo.m_sValveLayer;
                    }
                }

                if (sFile.Length < 0)
                {
                    return returnValue;
                }

                // bUpdateToc records that the layer was created in this call. It forces the
                // renderer to be applied and the TOC to be refreshed.
                bool bUpdateToc = false;
                // Stays null for a new layer, so AddValveLabel falls back to its default placement
                // settings.
                IDictionary<string, object> labelSettings = null;

                int nIndex = 0;
                // Looks up the "Closed" layer by data path and title. A negative index means it
                // must be created.
                nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Closed)");

                if (nIndex < 0)
                {
                    // remove any stale layer with the same name
                    await RemoveDuplicateUDFLayer(pMap, "UDF Operation Valve (Closed)");

                    // Add the closed valve layer
                    if (!await AddUDFValve(pMap, 5, "UDF Operation Valve (Closed)"))
                    {
                        return returnValue;
                    }

                    // Any stale layer with this name has already been removed, so the new one is
                    // the only match for the lookup below.
                    bUpdateToc = true;
                }
                else
                {
                    // get label expression, and custom label settings used
                    labelSettings = new Dictionary<string, object>();
                    // Captures the placement settings of the existing layer so that AddValveLabel
                    // reapplies them instead of resetting them to the defaults.
                    await GetLabelSettings((FeatureLayer)pMap.Layers[nIndex], labelSettings);
                }

                // Looked up again because a newly inserted layer changes the indices.
                nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Closed)");

                if (nIndex < 0)
                {
                    return returnValue;
                }

                // The index found by path and title is assumed to point at a feature layer.
                FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[nIndex];

                // The definition expression limits the layer to the valves named in the table.
                await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, sFilter);

                string sLabelField = "";
                // A configured ID labeling field takes priority. When none is set, valves are
                // labeled with the UDF field used in the filter.
                if (oUDFInfo.m_sValveIDLabelingFld.Length > 0)
                {
                    sLabelField = oUDFInfo.m_sValveIDLabelingFld;
                }
                else
                {
                    sLabelField = sField;
                }

                // Non-short-circuit OR of two bools; the renderer is applied when the layer is new
                // or a reset was requested.
                if (bUpdateToc | bForceResetSymbol)
                {
                    await AddValveRender(oUDFInfo, (FeatureLayer)pFeatureLayer, oUDFInfo.m_nValveHighlightColor);
                }

                // Labels are applied on every call, so a changed label field or text symbol shows
                // up without recreating the layer.
                await AddValveLabel(oUDFInfo, (FeatureLayer)pFeatureLayer, sLabelField, (bUpdateToc | bForceResetSymbol), labelSettings);

                // The table of contents is refreshed only when a layer was added, not on plain
                // filter updates.
                if (bUpdateToc)
                {
                    CHaAppSrv.Instance.UpdateTOC();
                }
                returnValue = true;

                return returnValue;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and exception paths. It reports an error only when one is
                // recorded on the Visual Basic Err object.
                if (Information.Err().Number != 0)
                {
                    CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.All);
                }

                // Releases the field buffer and the table whatever path the method took, including
                // the early returns.
                if (oFld != null)
                {
                    oFld.Reset();
                }

                oFld = null;

                if (oTable != null)
                {
                    oTable.Reset();
                }

                oTable = null;
            }
        }
    }
}
