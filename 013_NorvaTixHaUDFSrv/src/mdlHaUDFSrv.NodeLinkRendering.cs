/*
 * Shows stepwise UDF results on the map by filtering the node and link output layers under the
 * project's .OUT\UDF path to one zone and sequence. It then sets their renderers and labels,
 * highlights critical elements and draws flow arrows. DrawUDFNodeElements2 and
 * DrawUDFLinkElements2 are the entry points. Each finds its layer or adds its shapefile, applies a
 * definition query, and then calls the renderer, label and highlight helpers in that order. Symbol
 * sizes, colors and display options come from the object returned by GetUDFInfo. CIM reads and
 * writes run inside QueuedTask.Run. Flow arrows go in a map layer found by the name "Graphics
 * Layer", which is cleared before each redraw.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        #region UDF Node Drawing

        /// <summary>
        /// Draws hydrant (node) results for one zone and sequence. The call ends early when
        /// GetUDFInfo returns null or when the layer can neither be found nor added. If the layer
        /// already exists, its current label settings are captured into a dictionary and passed to
        /// AddHydrantLabel. If the layer is newly added, labelSettings stays null, the renderer is
        /// applied from scratch and the table of contents is refreshed at the end.
        /// </summary>
        private static async Task<bool> DrawUDFNodeElements2(Map pMap, string sZone, int nCurrentSeq, string sUnit, bool bForceResetSymbol)
        {
            bool returnValue = false;
            returnValue = false;
            CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
            if (oUDFInfo == null)
            {
                return returnValue;
            }
            string sPrjKey = "";

            sPrjKey = CHaPrjSrv.GetPrjKey();

            System.Collections.Generic.IDictionary<string, object> labelSettings = null;
            bool bUpdateToc = false;
            bUpdateToc = false;
            int g = 0;
            {
                // A negative index means no point layer for UDFNODE under the project output path
                // is in the map, so the shapefile is added and the TOC is flagged for an update.
                g = await GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "UDFNODE", ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint, "");
                if (g < 0)
                {
                    if (!await AddShapeFile(pMap, sPrjKey + ".OUT\\UDF", "UDFNODE", 5, "Flushing Hydrant"))
                        return returnValue;
                    bUpdateToc = true;
                }
                else
                {
                    labelSettings = new System.Collections.Generic.Dictionary<string, object>();
                    // The existing layer's label settings are read here, before the definition
                    // query, renderer or labels below change anything.
                    await GetLabelSettings((FeatureLayer)pMap.Layers[g], labelSettings);
                }
            }
            // The index is looked up again so a freshly added layer also gets its index; if the
            // layer still isn't found, the call ends here.
            g = await GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "UDFNODE", ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint, "");
            if (g < 0)
                return returnValue;
            var pFeatureLayer = (FeatureLayer)pMap.Layers[g];
            // Only rows of this zone and sequence are drawn, and the zone is quote-escaped: zone
            // A'B with sequence 7 gives ZONE='A''B' and SEQ=7.
            await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, "ZONE='" + EscapeSqlText(sZone) + "' and SEQ=" + nCurrentSeq.ToString());
            // The hydrant renderer is rebuilt only for a newly added layer or when the caller
            // forces it, so an existing layer's symbology is otherwise left as it is.
            if (bUpdateToc || bForceResetSymbol) //applied general rendere
            {
                await AddHydrantRender(oUDFInfo, pFeatureLayer);
            }
            // Labels are refreshed on every call, and their reset flag follows the same rule as
            // the renderer.
            await AddHydrantLabel(oUDFInfo, pFeatureLayer, nCurrentSeq, sUnit, bUpdateToc || bForceResetSymbol, labelSettings);

            // Critical junctions are highlighted for the same zone and sequence, using the feature
            // class behind the filtered layer.
            await HighLightCriticalJunctions(await CHaLayerSrv.GetFeatureClass(pFeatureLayer), sZone, nCurrentSeq);

            if (bUpdateToc)
            {
                CHaAppSrv.Instance.UpdateTOC();
            }

            return returnValue;
        }

        /// <summary>
        /// Marks junctions or pipes of the focus map whose MOID appears in sIDs, using the display
        /// value nColor. sIDs is a ';'-separated list. Each entry contributes only what
        /// GetFirstToken returns for the ',' delimiter.
        /// </summary>
        private static async Task SelectCriticalElments(bool bISJunction, string sIDs, int nColor)
        {
            // An empty list returns at once, before any map or layer lookup.
            if (sIDs.Length < 1)
            {
                return;
            }
            // Without a focus map there is no layer to search, so nothing is marked.
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }
            FeatureLayer pFL = null;
            if (bISJunction)
            {
                // The layer is chosen by element type: the base junction layer when bISJunction is
                // set, otherwise the base pipe layer. If no layer is found, nothing is marked.
                pFL = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm, "");
            }
            else
            {
                pFL = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "");
            }
            if (pFL == null)
            {
                return;
            }

            ArcGIS.Core.Data.FeatureClass pFeatureClass = pFL.GetFeatureClass();
            string[] arrIDs = sIDs.Split(';');
            CHaStrHandle oStrTool = new CHaStrHandle();
            string sWhere = "MOID IN (";
            System.Text.StringBuilder sbNames = new System.Text.StringBuilder();
            // Blank entries, such as the one after a trailing ';', are skipped so they never add
            // an empty '' to the IN list.
            foreach (string id in arrIDs)
            {
                if (!string.IsNullOrWhiteSpace(id))
                {
                    sbNames.Append("'" + EscapeSqlText(oStrTool.GetFirstToken(id, ",")) + "', ");
                }
            }
            // The last two characters are the trailing ", " separator and are cut off, so entries
            // J1;J2 give MOID IN ('J1', 'J2'). If every entry was blank, the filter stays empty
            // and no search runs.
            if (sbNames.Length > 0)
                sWhere = sWhere + sbNames.ToString(0, sbNames.Length - 2) + ")";
            else
                sWhere = "";

            ArcGIS.Core.Data.RowCursor pRowCursor = null;
            if (sWhere.Length > 0)
            {
                pRowCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sWhere);
            }
            if (pRowCursor == null)
            {
                return;
            }
            // The matched rows are given the display value nColor through UpdateDspValues, and the
            // cursor is then disposed.
            CHaMapSelection.UpdateDspValues(pRowCursor, nColor, false, null);
            pRowCursor?.Dispose();
            pRowCursor = null;
        }

        #endregion UDF Node Drawing

        #region UDF Link Drawing

        /// <summary>
        /// Draws pipe (link) results for a zone over sequences nStartStep to nEndStep, treating
        /// nEndStep as the current one. As with nodes, the UDFLINK layer is added when absent and
        /// the TOC is refreshed at the end. The definition query, value renderer, labels,
        /// critical-pipe highlight and flow arrows are then applied in that order, all keyed to
        /// nEndStep. It returns true once every step has run.
        /// </summary>
        private static async Task<bool> DrawUDFLinkElements2(Map pMap, string sZone, int nStartStep, int nEndStep, bool bHightLightCurrent,
    string sUnit, bool bForceResetSymbol, bool bHighlightFlushedPipeOnly)
        {
            bool returnValue = false;

            returnValue = false;

            CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
            if (oUDFInfo == null)
            {
                return returnValue;
            }
            string sPrjKey = "";
            sPrjKey = CHaPrjSrv.GetPrjKey();
            bool bUpdateToc = false;
            bUpdateToc = false;
            int g = 0;
            {
                // A negative index means the UDFLINK polyline layer isn't in the map, so its
                // shapefile is added and the TOC is flagged for an update.
                g = await GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "UDFLINK", ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline, "");
                if (g < 0)
                {
                    if (!await AddShapeFile(pMap, sPrjKey + ".OUT\\UDF", "UDFLINK", 5, "Flushing Pipe"))
                        return returnValue;
                    bUpdateToc = true;
                }
            }
            // The index is looked up again so a newly added layer also gets its index; a layer
            // that still can't be found ends the call.
            g = await GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "UDFLINK", ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline, "");
            if (g < 0)
                return returnValue;
            var pFeatureLayer = (FeatureLayer)pMap.Layers[g];
            // The range is inclusive: zone A with steps 3 to 5 gives ZONE='A' and SEQ>=3 and
            // SEQ<=5. With bHighlightFlushedPipeOnly set, the clause and FLUSH=1 is appended so
            // only rows with FLUSH 1 are shown.
            if (bHighlightFlushedPipeOnly)
            {
                await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, "ZONE='" + EscapeSqlText(sZone) + "' and SEQ>=" + nStartStep.ToString() + " and SEQ<=" + nEndStep.ToString() + " and FLUSH=1");
            }
            else
            {
                await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, "ZONE='" + EscapeSqlText(sZone) + "' and SEQ>=" + nStartStep.ToString() + " and SEQ<=" + nEndStep.ToString());
            }
            // Both the renderer and the labels get the reset flag for a new layer or a forced
            // reset, and both take nEndStep as the current sequence.
            await AddValueRender(oUDFInfo, pFeatureLayer, nEndStep, bUpdateToc || bForceResetSymbol);
            await AddLabel(oUDFInfo, pFeatureLayer, nEndStep, sUnit, bUpdateToc || bForceResetSymbol);
            await HighLightCriticalPipes(await CHaLayerSrv.GetFeatureClass(pFeatureLayer), sZone, nEndStep);
            await DrawUDFLinkFlowDirection2(await CHaLayerSrv.GetFeatureClass(pFeatureLayer), sZone, nEndStep);
            if (bUpdateToc)
            {
                CHaAppSrv.Instance.UpdateTOC();
            }
            returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// Finds the pipes of one zone and sequence that fall below the run's thresholds and passes
        /// their IDs to SelectCriticalElments as pipes. The thresholds come from the UDF run table
        /// record sought by zone: MIN_VELOC for velocity and STRESS for stress. Any exception is
        /// swallowed, and the cursor and table are released in finally.
        /// </summary>
        private static async Task HighLightCriticalPipes(ArcGIS.Core.Data.FeatureClass pFeatureClass, string sZone, int nSeq)
        {
            XDBTable oTable = null;
            ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
            string sIDs = "";
            try
            {
                if (pFeatureClass == null)
                {
                    return;
                }
                string sFltStr = "";
                sFltStr = "ZONE='" + EscapeSqlText(sZone) + "' and SEQ=" + nSeq.ToString();

                pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFltStr);
                if (pFeatureCursor == null)
                {
                    return;
                }
                // The features and the run table are read on the queued task. The first MoveNext
                // positions the cursor on the first row, and if there is no row the work ends.
                await QueuedTask.Run(() =>
                {
                    ArcGIS.Core.Data.Feature pFeature;

                    pFeatureCursor.MoveNext();
                    pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;

                    if (pFeature == null)
                        return; // No features returned

                    double dMinVel = 0;
                    double dMaxStress = 0;
                    int nIdx = 0;

                    // If the table can't be opened, the work stops. If no record matches the zone,
                    // both thresholds stay 0, so only rows with negative values would be listed.
                    oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);
                    if (oTable == null)
                        return;
                    var oRec = new HnRecord();
                    if (oTable.SeekRecord(sZone, oRec))
                    {
                        // A field index of 0 or less counts as not found and leaves that threshold
                        // at 0.
                        nIdx = oRec.FindField("MIN_VELOC");
                        if (nIdx > 0)
                            dMinVel = oRec.Item(nIdx).ToDouble;
                        nIdx = oRec.FindField("STRESS");
                        if (nIdx > 0)
                            dMaxStress = oRec.Item(nIdx).ToDouble;
                    }

                    while (pFeature != null)
                    {
                        string sID = "";
                        // Field 9 is compared with the minimum velocity first. Field 11 is checked
                        // against the stress threshold only when the velocity is not below the
                        // minimum and the row has more than ten fields, so either test alone marks
                        // the pipe. With MIN_VELOC 0.5, a velocity of 0.3 selects the pipe
                        // whatever its stress. The ID is read from field 2 and trimmed.
                        if (CHaStrHandle.Obj2Dbl(pFeature[9]) < dMinVel)  //VELOCITY
                            sID = CHaStrHandle.StrTrim(pFeature[2]);
                        else if (pFeature.GetFields().Count > 10)
                        {
                            if (CHaStrHandle.Obj2Dbl(pFeature[11]) < dMaxStress)
                                sID = CHaStrHandle.StrTrim(pFeature[2]);
                        }
                        // IDs are joined with ';', the separator that SelectCriticalElments splits
                        // on, for example P1;P7.
                        if (sID.Length > 0)
                        {
                            if (sIDs.Length > 0)
                                sIDs = sIDs + ";" + sID;
                            else
                                sIDs = sID;
                        }
                        pFeatureCursor.MoveNext();
                        pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
                    }

                    pFeatureCursor?.Dispose();

                    // The selection call is started without being awaited, so this method can
                    // finish before the pipes are marked.
                    if (sIDs.Length > 0)
                        SelectCriticalElments(false, sIDs, 65535);
                }, TaskCreationOptions.None);
                
            }
            catch (Exception)
            {
            }
            finally
            {
                // Disposing here covers the paths that returned early or threw before the task
                // disposed the cursor itself.
                pFeatureCursor?.Dispose();
                pFeatureCursor = null;
                oTable?.Reset();
                oTable = null;
            }
        }

        /// <summary>
        /// Draws arrows along the pipes of one zone and sequence to show flow direction, as
        /// graphics in the map layer named "Graphics Layer". Nothing is drawn when the UDF info is
        /// missing or m_bShowFlowArrow is off. The cursor is disposed in finally on every path,
        /// including these early returns.
        /// </summary>
        private static async Task<bool> DrawUDFLinkFlowDirection2(ArcGIS.Core.Data.FeatureClass pFeatureClass, string sZone, int nStep)
        {
            bool returnValue = false;

            returnValue = false;
            if (pFeatureClass == null)
            {
                return returnValue;
            }
            ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
            try
            {
                string sWherestr = "";
                sWherestr = "ZONE='" + EscapeSqlText(sZone) + "' and SEQ=" + nStep.ToString();

                pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sWherestr);
                if (pFeatureCursor == null)
                    return returnValue;


                CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
                if (oUDFInfo == null)
                    return returnValue;

                if (!oUDFInfo.m_bShowFlowArrow)
                    return returnValue;

                // All map and graphics work runs on the queued task. With no active map view, it
                // stops before touching any layer.
                returnValue = await QueuedTask.Run<bool>(async () =>
                {
                    if (MapView.Active == null) return false;
                    // Earlier arrows are removed before the first row is read, so a sequence with
                    // no features leaves no arrows behind.
                    ClearUDFGraphics();

                    pFeatureCursor.MoveNext();
                    var pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;

                    if (pFeature == null)
                        return false; // No features returned

                    int nFlow;

                    ArcGIS.Desktop.Mapping.GraphicsLayer pGraphicsLayer = null;
                    ArcGIS.Core.Geometry.Polyline pPolyline = null;
                    ArcGIS.Core.CIM.CIMLineSymbol pLineSymbol = null;

                    // try to get the first valid active map view
                    if (MapView.Active == null) return false;

                    // The graphics layer is found by its exact name and created on the active map
                    // if missing, so later calls reuse the same layer.
                    pGraphicsLayer = Enumerable.FirstOrDefault(
                        Enumerable.Where(Enumerable.OfType<GraphicsLayer>(MapView.Active.Map.GetLayersAsFlattenedList()), l => l.Name == "Graphics Layer"));

                    if (pGraphicsLayer == null)
                    {
                        var parms = new GraphicsLayerCreationParams { Name = "Graphics Layer" };
                        pGraphicsLayer = LayerFactory.Instance.CreateLayer<GraphicsLayer>(parms, MapView.Active.Map);
                    }

                    while (pFeature != null)
                    {
                        // Field 8 holds the flow flag. A value of 0 draws nothing, 1 uses the
                        // normal arrow, and any other nonzero value, such as -1, uses the reversed
                        // arrow.
                        nFlow = CHaStrHandle.Obj2Int(pFeature[8]);
                        if (nFlow != 0)
                        {
                            // Rows whose shape isn't a polyline are skipped.
                            pPolyline = pFeature.GetShape() as Polyline;
                            if (pPolyline != null)
                            {
                                pLineSymbol = CreateUDFFlowDirectionSymbol(nFlow == 1 ? false : true);

                                var pLineGraphic = new CIMLineGraphic
                                {
                                    Symbol = pLineSymbol.MakeSymbolReference(),
                                    Line = pPolyline
                                };

                                // Each arrow becomes its own line graphic over the pipe's full
                                // geometry.
                                pGraphicsLayer.AddElement(pLineGraphic);
                            }
                        }

                        pFeatureCursor.MoveNext();
                        pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
                    }

                    pGraphicsLayer.ClearSelection();

                    return true;
                }, TaskCreationOptions.None);
            }
            finally
            {
                pFeatureCursor?.Dispose();
            }

            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Builds a line symbol whose drawn part is an arrowhead glyph placed along the line. The
        /// glyph comes from the ESRI Arrowhead font at size 28, in RGB 255,165,0 with alpha 100.
        /// One character index is used for the normal direction and another when isReverse is true.
        /// </summary>
        static ArcGIS.Core.CIM.CIMLineSymbol CreateUDFFlowDirectionSymbol(bool isReverse)
        {
            var pCharMarker = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructMarker(isReverse ? 167 : 39,
                        "ESRI Arrowhead",
                        "Regular",
                        28,
                        ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateRGBColor(255, 165, 0, 100)) as CIMCharacterMarker;

            ((pCharMarker.Symbol as CIMMultiLayerSymbol).SymbolLayers[0] as CIMSolidStroke).Width = 0;

            // The blue 2-point solid line symbol serves as a container: its first symbol layer is
            // replaced by the arrow marker before it is returned.
            var pLineSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructLineSymbol(
                ArcGIS.Desktop.Mapping.ColorFactory.Instance.BlueRGB, 2.0, ArcGIS.Desktop.Mapping.SimpleLineStyle.Solid);
            // AngleToLine turns each arrow to follow the line's direction, and placement is
            // measured from the line's start with an offset of 5.
            var markerPlacement = new CIMMarkerPlacementOnLine
            {
                AngleToLine = true,
                RelativeTo = PlacementOnLineRelativeTo.LineBeginning,
                StartPointOffset = 5.0
            };

            pCharMarker.MarkerPlacement = markerPlacement;
            (pLineSymbol.SymbolLayers as CIMSymbolLayer[])[0] = pCharMarker;

            return pLineSymbol;
        }

        /// <summary>
        /// Removes every element from the map layer named "Graphics Layer", if one exists.
        /// MapView.Active is read without a null check, so callers must ensure a map view is
        /// active, as DrawUDFLinkFlowDirection2 does.
        /// </summary>
        static void ClearUDFGraphics()
        {
            GraphicsLayer pGraphicsLayer = Enumerable.FirstOrDefault(Enumerable.Where(Enumerable.OfType<GraphicsLayer>(MapView.Active.Map.GetLayersAsFlattenedList()),
                                           l => l.Name == "Graphics Layer"));
            if (pGraphicsLayer != null)
            {
                pGraphicsLayer.RemoveElements(pGraphicsLayer.GetElementsAsFlattenedList());
            }
        }
        #endregion

        #region UDF Utils

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: A'B becomes
        /// A''B. A null input returns null.
        /// </summary>
        private static string EscapeSqlText(string sText)
        {
            return sText?.Replace("'", "''");
        }

        /// <summary>
        /// Applies the hydrant point symbol built from the UDF info to the node layer's current
        /// renderer, according to the renderer's type. A simple renderer gets the symbol directly,
        /// and a class-breaks renderer uses it as its default. A unique-value renderer is handled
        /// by its first field, as described below. The renderer is written back and true is
        /// returned; any exception leaves false.
        /// </summary>
        private static async Task<bool> AddHydrantRender(CHaUDFInfo oUDFInfo, FeatureLayer pGeoFeatureLayer)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;
                
                await QueuedTask.Run(() =>
                {
                    // The symbol is built once from the UDF info's hydrant color, size and symbol
                    // number, each converted to int.
                    ArcGIS.Core.CIM.CIMSymbol pSimpleSym = PointSymbol(Convert.ToInt32(oUDFInfo.m_nHydrantColor),
                        Convert.ToInt32(oUDFInfo.m_rHydrantSize),
                        Convert.ToInt32(oUDFInfo.m_nHydrantSym));

                    ArcGIS.Core.CIM.CIMRenderer pRenderer = pGeoFeatureLayer.GetRenderer();
                    var pSimpleRenderer = pRenderer as ArcGIS.Core.CIM.CIMSimpleRenderer;
                    if (pSimpleRenderer != null)
                        pSimpleRenderer.Symbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pSimpleSym };

                    else if (pRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer pClassBreaksRenderer)
                    {
                        pClassBreaksRenderer.UseDefaultSymbol = true;
                        pClassBreaksRenderer.DefaultSymbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pSimpleSym };
                    }

                    else if (pRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer pUniqueValueRenderer)
                    {
                        // For unique values, the hydrant symbol becomes the default, labelled "Not
                        // Flushed", which applies to every value without its own class.
                        int n = CHaStrHandle.Obj2Int(oUDFInfo.m_nHydrantColor);
                        var sDefaultHydrantLabel = "Not Flushed";

                        pUniqueValueRenderer.UseDefaultSymbol = true;
                        pUniqueValueRenderer.DefaultLabel = sDefaultHydrantLabel;
                        pUniqueValueRenderer.DefaultSymbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pSimpleSym };

                        // A renderer without fields gets NODETYPE as its field. A renderer already
                        // on NODETYPE only has the class labelled Not Flushed re-symbolized,
                        // stopping at the first match.
                        if (pUniqueValueRenderer.Fields.Length == 0)
                        {
                            pUniqueValueRenderer.Fields = new string[] { "NODETYPE" };
                        }
                        else if (pUniqueValueRenderer.Fields[0] == "NODETYPE")
                        {
                            // Update color
                            var pClasses = pUniqueValueRenderer.Groups[0].Classes;
                            // GetUpperBound(0) + 1 is the class count of the first group, which is
                            // the only group searched.
                            int nCnt = pClasses.GetUpperBound(0) + 1;
                            var pClass = pClasses[0];
                            CHaStrHandle strTool = new CHaStrHandle();
                            for (int i = 0; i < nCnt; i++)
                            {
                                pClass = pClasses[i];
                                if (pClass.Label == sDefaultHydrantLabel)
                                {
                                    pClass.Symbol.Symbol = PointSymbol(n,
                                        Convert.ToInt32(oUDFInfo.m_rHydrantSize),
                                        Convert.ToInt32(oUDFInfo.m_nHydrantSym));
                                    break;
                                }
                            }
                        }
                        else
                        { // Update Default label
                            // Any other first field, such as SEQ, leads to a new SEQ renderer. Not
                            // Flushed stays the default, and a single Previous Sequence class
                            // keeps the symbol of the old renderer's first class; no values are
                            // set on that class here.
                            var p = pUniqueValueRenderer;
                            pUniqueValueRenderer = new ArcGIS.Core.CIM.CIMUniqueValueRenderer
                            {
                                DefaultLabel = sDefaultHydrantLabel,
                                UseDefaultSymbol = true,
                                DefaultSymbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pSimpleSym }
                            };
                            var pClass1 = new ArcGIS.Core.CIM.CIMUniqueValueClass
                            {
                                Editable = true,
                                Label = "Previous Sequence",
                                Patch = ArcGIS.Core.CIM.PatchShape.Default,
                                Symbol = p.Groups[0].Classes[0].Symbol,
                                Visible = true
                            };
                            pUniqueValueRenderer.Fields = new string[] { "SEQ" };
                            pUniqueValueRenderer.Groups = new ArcGIS.Core.CIM.CIMUniqueValueGroup[]
                            {
                            new ArcGIS.Core.CIM.CIMUniqueValueGroup { Classes = new ArcGIS.Core.CIM.CIMUniqueValueClass[] { pClass1 } }
                            };
                            pRenderer = pUniqueValueRenderer;
                        }
                    }

                    // The renderer read at the start, or the one built to replace it, is saved back.
                    pGeoFeatureLayer.SetRenderer(pRenderer);
                }, TaskCreationOptions.None);

                returnValue = true;
            }
            catch
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Sets a unique-value renderer on SEQ for the pipe layer so the current sequence stands
        /// out. CHaRenderer.SetSymbol derives two symbols from one blue 2-point line. The flushed
        /// width and color go to the default class, Previous Sequence, and the flushing width and
        /// color go to the Current Sequence class. With nSeq 4, rows with SEQ 4 get the flushing
        /// symbol and every other row in the definition query gets the default one.
        /// </summary>
        private static async Task<bool> AddValueRender(CHaUDFInfo oUDFInfo, FeatureLayer pGeoFeatureLayer, int nSeq, bool bResetSymbol)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;

                await QueuedTask.Run(async () =>
                {
                    var lineSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructLineSymbol(
                        ArcGIS.Desktop.Mapping.ColorFactory.Instance.BlueRGB, 2.0, ArcGIS.Desktop.Mapping.SimpleLineStyle.Solid);

                    var pSimpleLineSym = await CHaRenderer.SetSymbol(lineSymbol,
                        oUDFInfo.m_rFlushedWidth,
                        oUDFInfo.m_nFlushedColor);

                    var pFlushedLineSym = await CHaRenderer.SetSymbol(lineSymbol,
                        oUDFInfo.m_rFlushingWidth,
                        oUDFInfo.m_nFlushingColor);

                    ArcGIS.Core.CIM.CIMUniqueValueRenderer pUniqueValueRenderer;
                    ArcGIS.Core.CIM.CIMRenderer pRenderer;
                    bool bApply = false;
                    bApply = bResetSymbol;
                    if (!bResetSymbol)
                    {
                        pRenderer = pGeoFeatureLayer.GetRenderer();
                        bApply = true;
                        if (pRenderer != null && pRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer)
                        {
                            pUniqueValueRenderer = (ArcGIS.Core.CIM.CIMUniqueValueRenderer)pRenderer;
                            // A renderer on the single field SEQ has the values of its first class
                            // set to nSeq.
                            if (pUniqueValueRenderer.Fields.GetUpperBound(0) + 1 == 1 && pUniqueValueRenderer.Fields[0] == "SEQ")
                            {
                                // Update unique value as filter
                                System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValue> listValues =
                                    new System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValue>();
                                listValues.Add(new ArcGIS.Core.CIM.CIMUniqueValue { FieldValues = new string[] { nSeq.ToString() } });
                                pUniqueValueRenderer.Groups[0].Classes[0].Values = listValues.ToArray();
                            }
                        }
                    }

                    // bApply is true on both paths, so this block builds and sets a new renderer
                    // on every call.
                    if (bApply)
                    {
                        pUniqueValueRenderer = new ArcGIS.Core.CIM.CIMUniqueValueRenderer();
                        pUniqueValueRenderer.Fields = new string[] { "SEQ" };
                        pUniqueValueRenderer.UseDefaultSymbol = true;
                        pUniqueValueRenderer.DefaultLabel = "Previous Sequence";
                        pUniqueValueRenderer.DefaultSymbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pSimpleLineSym };

                        System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValueClass> listClasses =
                            new System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValueClass>();
                        System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValue> listValues2 =
                            new System.Collections.Generic.List<ArcGIS.Core.CIM.CIMUniqueValue>();
                        // The current class matches SEQ by its text form, for example "4" when
                        // nSeq is 4.
                        listValues2.Add(new ArcGIS.Core.CIM.CIMUniqueValue { FieldValues = new string[] { nSeq.ToString() } });
                        listClasses.Add(new ArcGIS.Core.CIM.CIMUniqueValueClass
                        {
                            Values = listValues2.ToArray(),
                            Label = "Current Sequence",
                            Visible = true,
                            Editable = true,
                            Symbol = new ArcGIS.Core.CIM.CIMSymbolReference { Symbol = pFlushedLineSym }
                        });
                        pUniqueValueRenderer.Groups = new ArcGIS.Core.CIM.CIMUniqueValueGroup[]
                        {
                        new ArcGIS.Core.CIM.CIMUniqueValueGroup { Classes = listClasses.ToArray() }
                        };
                        pGeoFeatureLayer.SetRenderer(pUniqueValueRenderer);
                    }
                    return;
                }, TaskCreationOptions.None);
                returnValue = true;
            }
            catch
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Sets the pipe layer's first label class from the UDF info, then shows or hides the
        /// labels according to m_bPipeLabel. With m_nPipeSeqLabelOpt set to 1, the label is
        /// VELOCITY with one decimal and the unit; otherwise it is the plain ID. Exceptions are
        /// caught and leave false.
        /// </summary>
        private static async Task<bool> AddLabel(CHaUDFInfo oUDFInfo, FeatureLayer oGeoFeatureLayer, int nSeq, string sUnit, bool bResetSymbol)
        {
            bool returnValue = false;

            try
            {
                await QueuedTask.Run(() =>
                {
                    returnValue = false;
                    string sLabelFld = "";
                    var temp_strTool = new CHaStrHandle();
                    if (oUDFInfo.m_nPipeSeqLabelOpt == 1)
                        sLabelFld = "VELOCITY";
                    else
                        sLabelFld = "ID";
                    // The layer's CIM definition is edited and written back whole, but only its
                    // first label class is changed.
                    ArcGIS.Core.CIM.CIMFeatureLayer pGeoFeatureLayerDef = (ArcGIS.Core.CIM.CIMFeatureLayer)oGeoFeatureLayer.GetDefinition();
                    System.Collections.Generic.List<ArcGIS.Core.CIM.CIMLabelClass> labelClasses = pGeoFeatureLayerDef.LabelClasses.ToList();
                    ArcGIS.Core.CIM.CIMLabelClass pLabelClass = labelClasses.FirstOrDefault();
                    if (oUDFInfo.m_pPipeTextSymbol != null)
                    { pLabelClass.TextSymbol.Symbol = oUDFInfo.m_pPipeTextSymbol; }
                    int nDigit = 0;
                    nDigit = 1;
                    string sUnitStr = "";
                    string sPrefix = "";
                    sUnitStr = " " + sUnit;
                    sPrefix = "";
                    string sVBScript = "";
                    pLabelClass.ExpressionEngine = ArcGIS.Core.CIM.LabelExpressionEngine.VBScript;
                    // The VBScript label is blank for null values and for any row whose SEQ isn't
                    // nSeq, so only the current sequence is labelled. With nSeq 3 and unit ft/s, a
                    // velocity of 2.36 reads 2.4 ft/s.
                    if (oUDFInfo.m_nPipeSeqLabelOpt == 1)
                    {
                        sVBScript = "Function FindLabel ([" + sLabelFld + "],[SEQ])" + "\r\n";
                        sVBScript = sVBScript + "If IsNull([" + sLabelFld + "]) then Exit Function" + "\r\n";
                        sVBScript = sVBScript + "If [SEQ]<>" + nSeq.ToString() + " then Exit Function" + "\r\n";
                        sVBScript = sVBScript + "FindLabel =\"" + sPrefix + "\" &  FormatNumber([" + sLabelFld + "]," + nDigit.ToString() + ") & \"" + sUnitStr + "\"" + "\r\n" + "End Function";
                    }
                    else
                        sVBScript = "[" + sLabelFld + "]";
                    // In the ID option, the expression is just the bracketed field, so every drawn
                    // row is labelled.
                    pLabelClass.Expression = sVBScript;
                    var lineLabelPosition = new ArcGIS.Core.CIM.CIMStandardLineLabelPosition();
                    lineLabelPosition.Above = false;
                    lineLabelPosition.Parallel = true;
                    // Above is set to false and then true, so labels end up parallel to and above
                    // the line.
                    lineLabelPosition.Above = true;
                    pLabelClass.StandardLabelPlacementProperties.LineLabelPosition = lineLabelPosition;
                    // Standard placement uses offset 3 and one label per part. The Maplex settings
                    // below match this for when that engine places the labels.
                    pLabelClass.StandardLabelPlacementProperties.LineOffset = 3;
                    pLabelClass.StandardLabelPlacementProperties.NumLabelsOption = ArcGIS.Core.CIM.StandardNumLabelsOption.OneLabelPerPart;
                    pLabelClass.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;
                    pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = ArcGIS.Core.CIM.MaplexLinePlacementMethod.CenteredStraightOnLine;
                    pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = ArcGIS.Core.CIM.MaplexConstrainOffset.AboveLine;
                    pLabelClass.MaplexLabelPlacementProperties.PrimaryOffset = 3;
                    pGeoFeatureLayerDef.LabelClasses = labelClasses.ToArray();
                    oGeoFeatureLayer.SetDefinition(pGeoFeatureLayerDef);
                    // Visibility follows m_bPipeLabel, whatever expression was set above.
                    oGeoFeatureLayer.SetLabelVisibility(oUDFInfo.m_bPipeLabel);
                    returnValue = true;
                    return returnValue;
                }, TaskCreationOptions.None);
            }
            catch
            {

            }
            finally
            {
                // Err is the Visual Basic error object. When its number is nonzero, its
                // description is passed to CMsgSrv.SysMsg with an "Add Label: " prefix.
                if (Information.Err().Number != 0)
                {
                    CMsgSrv.SysMsg("Add Label: " + Information.Err().Description, CHaMsgInfo.MsgType.mtError, CHaMsgInfo.MsgPlace.mpScreen, MsgBoxStyle.ApplicationModal, false, true);
                }
            }
            return returnValue;
        }
        #endregion
    }
}
