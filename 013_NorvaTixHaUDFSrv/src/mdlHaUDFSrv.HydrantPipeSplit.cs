/*
 * Links point features to nearby model elements and reshapes pipes and symbols around hydrants.
 * AddNearModelElementMappings takes each point that has an ID, buffers it and searches element
 * types 0 to 4 for the closest feature with a MOID. It records that MOID in the caller's list.
 * SplitLineWithHydrant and SplitPipeWithHydrant pass pipe polylines and hydrant points to
 * CHaGeometry split helpers and report success through ref flags. ChangeModelElemFeature builds a
 * single character-marker point symbol from the hydrant settings in CHaUDFInfo and sets it as the
 * layer's only renderer.
 */
using NorvaTix.HaGUI;
using ZentaRio.HaServiceController;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common.Core;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        static private async Task<Boolean> AddNearModelElementMappings(FeatureClass pPntFeatCls, string sIDField,
            QueryFilter pQryFilter, List<NearElemMapping> nearMappings)
        {
            // The search radius comes from CHaCommonMapUtl.PixelToRealWorld(9), so it depends on
            // what that helper returns for the current map and not on a fixed ground distance.
            double rMinConnDist = CHaCommonMapUtl.PixelToRealWorld(9);
            SpatialReference pSP = ((FeatureClassDefinition)pPntFeatCls.GetDefinition()).GetSpatialReference();

            using (RowCursor pCurrent = pPntFeatCls.Search(pQryFilter, false))
            {
                while (pCurrent.MoveNext())
                {
                    Feature pFeat = pCurrent.Current as Feature;           
                    // Points with a null ID produce no mapping and no search.
                    if (pFeat[sIDField] == null) continue;

                    string sElemID = pFeat[sIDField].ToString();
                    Geometry pInputGeo = pFeat.GetShape();
                    if (pSP != null) pInputGeo = CHaGeometry.Project(pInputGeo, pSP);

                    Geometry pSearchGeo = await CHaCommonMapUtl.GetBuffer(pInputGeo, rMinConnDist);
                    double rMinDistance = double.MaxValue;
                    string sMinMOID = string.Empty;

                    // Element types 0 through 4 are all searched, and the single closest hit
                    // across them wins.
                    for (int nStartElmType = 0; nStartElmType <= 4; nStartElmType++)
                    {
                        var layer = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, nStartElmType, "") as FeatureLayer;
                        // A missing layer for any type returns false at once and skips the
                        // remaining points, but mappings already added to nearMappings stay in the
                        // caller's list.
                        if (layer == null) return false;

                        FeatureClass pFeatCls = await CHaLayerSrv.GetFeatureClass(layer);

                        RowCursor pFeatureCursor =
                            await CHaMapSelection.SpatialSearchFeaturesEx(pFeatCls,
                                pSearchGeo, SpatialRelationship.Contains, false, "", false, 3);
                        if (pFeatureCursor != null)
                        {
                            double distanceOut = 0;
                            Feature closestFeat =
                                CHaMapSelection.GetClosestFeature(pFeatureCursor, pInputGeo, out distanceOut);

                            // Negative distances are ignored. The strict less-than keeps the first
                            // hit on a tie, so if type 1 and type 3 are both at 2.5, the type 1
                            // MOID is kept.
                            if (closestFeat != null && distanceOut >= 0 && distanceOut < rMinDistance)
                            {
                                rMinDistance = distanceOut;
                                sMinMOID = closestFeat["MOID"].ToString();
                            }

                            // The cursor and feature class are disposed on every pass because a
                            // new class is fetched for each element type.
                            pFeatureCursor.Dispose();
                            pFeatureCursor = null;
                            pFeatCls.Dispose();
                            pFeatCls = null;
                        }
                        pFeatCls = null;
                    }

                    // Only points that found a feature with a non-empty MOID are added, so
                    // nearMappings can be shorter than the number of points read.
                    if (rMinDistance < double.MaxValue && !string.IsNullOrEmpty(sMinMOID))
                    {
                        nearMappings.Add(new NearElemMapping
                        {
                            UDFElemID = sElemID,
                            Distance = rMinDistance,
                            ModelElemInfo = new ModelElementInfo
                            {
                                MOID = sMinMOID
                            }
                        });
                    }

                    pFeat = null;
                    pSearchGeo = null;
                    pInputGeo = null;
                }
            }
            return true;
        }

        /// <summary>
        /// The split pieces come back through the ref segments, and bSplitOK reflects the last
        /// split attempted.
        /// </summary>
        private static void SplitLineWithHydrant(Geometry pPipeLine, Geometry pPipeLine2, MapPoint pHydrant1Geo, Geometry pHydrant2Geo, string sPipeID, string sPipe2, ref Polyline pSeg1, ref Polyline pSeg2, ref Polyline pSeg3, ref Polyline pSeg4, ref bool bSplitOK)
        {
            // With one hydrant, only pPipeLine is split, into pSeg1 and pSeg2, and pPipeLine2 and
            // sPipe2 are ignored.
            if (pHydrant2Geo == null)
            {
                bSplitOK = Obvebex.Common.Core.CHaGeometry.SplitLineWithPoint((ArcGIS.Core.Geometry.Polyline)pPipeLine, pHydrant1Geo, ref pSeg1, ref pSeg2, true);
            }
            else if (sPipeID == sPipe2)
            {
                // Use the same search to split the other end
                bSplitOK = Obvebex.Common.Core.CHaGeometry.SplitLineWithPoint2((ArcGIS.Core.Geometry.Polyline)pPipeLine2, pHydrant1Geo, (MapPoint)pHydrant2Geo, ref pSeg1, ref pSeg2, ref pSeg3, true);
            }
            else
            {
                // When the hydrants sit on different pipes, each pipe is split on its own. The
                // second split runs only if the first one worked, and pSeg4 is set only on this
                // path.
                bSplitOK = Obvebex.Common.Core.CHaGeometry.SplitLineWithPoint((ArcGIS.Core.Geometry.Polyline)pPipeLine, pHydrant1Geo, ref pSeg1, ref pSeg2, true);
                if (bSplitOK)
                {
                    bSplitOK = Obvebex.Common.Core.CHaGeometry.SplitLineWithPoint((ArcGIS.Core.Geometry.Polyline)pPipeLine2, pHydrant2Geo, ref pSeg3, ref pSeg4, true);
                }
            }
        }

        private static void SplitPipeWithHydrant(Geometry pPipeLine, Geometry pHydrantGeo, ref Polyline pPipe1, ref Polyline pPipe2, ref bool bSplitOK)
        {
            // Unlike SplitLineWithHydrant, the geometry is passed to the helper without a Polyline
            // cast.
            bSplitOK = Obvebex.Common.Core.CHaGeometry.SplitLineWithPoint(pPipeLine, pHydrantGeo, ref pPipe1, ref pPipe2, true);
        }

        public static void ChangeModelElemFeature
            (CHaUDFInfo oUDFInfo, int nStartElmType, FeatureLayer pGeoFeatureLayer, int nSymbolStyle)
        {
            // The highlight setting picks a glyph index: 0 gives 215, 1 gives 40, 2 gives 41 and 3
            // gives 42. Any other value, for example 5, keeps the default of 215.
            int nSymbolIndex = 215;
            switch (oUDFInfo.m_nValveHighlightSymbol)
            {
                case 0:
                    nSymbolIndex = 215;
                    break;
                case 1:
                    nSymbolIndex = 40;
                    break;
                case 2:
                    nSymbolIndex = 41;
                    break;
                case 3:
                    nSymbolIndex = 42;
                    break;
            }

            // The green set here is the starting colour; it is passed through
            // CHaRenderer.SetSymbolColor with m_nHydrantColor near the end.
            CIMColor pColor = ColorFactory.Instance.GreenRGB;
            // create a new character marker symbol
            CIMCharacterMarker marker = SymbolFactory.Instance.ConstructMarker(nSymbolIndex,
                                        "ESRI Default Marker", "Regular", 10, pColor) as CIMCharacterMarker;
            // remove the outline of the character marker
            var markerPolygonSymbol = marker.Symbol;
            // The constructed marker's first layer is treated as a solid stroke. Setting its width
            // to 0 draws the glyph without an outline.
            var mapMarkerStroke = markerPolygonSymbol.SymbolLayers[0] as CIMSolidStroke;
            mapMarkerStroke.Width = 0;

            // The changed layers are written back into SymbolLayers so the marker carries the new
            // stroke and fill.
            markerPolygonSymbol.SymbolLayers[0] = mapMarkerStroke;

            // update the fill color of the character marker
            var mapMarkerFill = markerPolygonSymbol.SymbolLayers[1] as CIMSolidFill;
            mapMarkerFill.Color = pColor;
            markerPolygonSymbol.SymbolLayers[1] = mapMarkerFill;

            // create a simple point symbol using the character marker symbol
            CIMPointSymbol simplePointSymbol = SymbolFactory.Instance.ConstructPointSymbol(marker);

            // Set the size of point symbol
            simplePointSymbol.SetSize(oUDFInfo.m_rHydrantSize);
            // Size is applied before colour, and the result of SetSymbolColor replaces the symbol.
            simplePointSymbol = (CIMPointSymbol)CHaRenderer.SetSymbolColor(simplePointSymbol, oUDFInfo.m_nHydrantColor);
            CIMSimpleRenderer pSimpleRenderer = new CIMSimpleRenderer();
            pSimpleRenderer.Symbol = simplePointSymbol.MakeSymbolReference();
            // A simple renderer draws every feature in the layer with this one symbol and replaces
            // whatever renderer the layer had.
            pGeoFeatureLayer.SetRenderer(pSimpleRenderer);
        }
    }
}
