/*
 * Finds network elements on the active ArcGIS Pro map, highlights them, and moves their IDs
 * between map selections and the project's CB and Mapss tables. Most searches build a QueryFilter
 * or SpatialQueryFilter and run the search inside QueuedTask.Run; GetSpatialQueryFilter turns a
 * clicked point into a buffer a few pixels wide. Element lookups walk the model's element
 * properties in SearchOrder and keep those matching the requested network type. They stop at the
 * first visible layer that returns a row. IDs read from field index 2 of each feature are written
 * to the CB node and link tables, which the hot-select paths empty with ZapCBTable before filling
 * and later read back as comma lists. Highlights go back to the map either as layer selections or
 * as coloured event geometry held by CHaMapBaseSrv.Instance, which several methods clear before
 * drawing again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Microsoft.VisualBasic;

using Obvebex;
using Obvebex.DataAccess;
using Obvebex.HaTools;

using Obvebex.HaSrvReg;
using Obvebex.Common.Core.Classes;

using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Extensions;

namespace Obvebex.Common.Core
{
    /// <summary>
    /// Every member is static, so callers use the class without an instance. The state it works on
    /// lives in shared services such as CHaBase.ModelSrv, CHaMapBaseSrv.Instance,
    /// CHaXDBSrv.Instance and CHaSrvRendererBase.Instance.
    /// </summary>
    public class CHaMapSelection : CHaBase
    {
        // The search part a caller names as the spatial search's tolerance: the owner part searches at the default 3.
        public enum SearchPart { OwnerPart = 3 }

        #region by GarsaLor Pro UI
        /// <summary>
        /// True when Pro's selection environment is set to the Contains method. For window searches
        /// where the caller names no relationship, GetSpatialQueryFilter and
        /// SpatialSearchFeaturesEx use it to choose Contains instead of Intersects.
        /// </summary>
        static public bool IsWindowSelect()
        {
            return SelectionEnvironment.SelectionMethod == SelectionMethod.Contains;
        }

        /// <summary>
        /// Returns the first feature under pGeometry, trying element layers in SearchOrder and
        /// stopping at the first visible layer with a hit. It returns null when nothing is found,
        /// when the network type is NetworkNone, or when any exception occurs. With bFlash the hit
        /// is flashed in the active view; with bActivateElm it becomes the shared active element
        /// and the select message is sent. Example: a clicked point is buffered by 3 pixels
        /// (tolerance 1 times 3) and intersected with each layer in turn.
        /// </summary>
        static public Task<Feature> SelectElement(int nNetworkType, Geometry pGeometry, bool bFlash = false, bool bActivateElm = false)
        {
            // The whole search runs on the QueuedTask thread because layer searches, FlashFeature
            // and GetShape need it. The lambda is async so the awaited layer search and activation
            // stay inside that task.
            return QueuedTask.Run(async () =>
            {
                MapView pMapView = MapView.Active;

                try
                {
                    Map pMap = pMapView.Map;

                    Layer pLayer;

                    CHaModelBaseSrv pModelSrv = (CHaModelBaseSrv)CHaBase.ModelSrv;

                    // NetworkNone asks for no element type, so the search ends before any layer is
                    // touched.
                    if (nNetworkType == CHaBase.NetworkType.NetworkNone) return null;                       //2.13 none

                    int nIDType = -1;

                    Feature pReturnFeature = null;

                    string strFilter = "";
                    // When the renderer hides inactive elements, rows with MOTYPE 2 are left out
                    // of the search; otherwise the clause stays empty and every row under the
                    // shape counts.
                    if (CHaSrvRendererBase.Instance.m_bShowInactive == false)
                    {
                        strFilter = "MOTYPE<>2";
                    }

                    // Intersects and tolerance 1 are fixed here, so a window drawn in Contains
                    // mode still picks features that only touch it. A point becomes a 3-pixel
                    // buffer.
                    SpatialQueryFilter pQueryFilter = GetSpatialQueryFilter(pGeometry, strFilter, SpatialRelationship.Intersects, 1);

                    if (pQueryFilter == null)
                    {
                        return null;
                    }

                    // Sorting by SearchOrder decides which element type wins when features of
                    // several types overlap the click, since the loop returns on the first hit.
                    List<CHaElmProperty> SortedElmProperties = pModelSrv.ElmProperties.OrderBy(p => p.SearchOrder).ToList();

                    // foreach elements (from search order) in the network
                    foreach (CHaElmProperty oElmProp in SortedElmProperties)
                    {
                        // An element property takes part when the caller asks for all networks, or
                        // when the requested type equals its network type or any of its four
                        // subtypes.
                        if (nNetworkType == CHaBase.NetworkType.NetworkTypeAll
                            || nNetworkType == oElmProp.NetworkType
                            || nNetworkType == oElmProp.NetworkSubType1
                            || nNetworkType == oElmProp.NetworkSubType2
                            || nNetworkType == oElmProp.NetworkSubType3
                            || nNetworkType == oElmProp.NetworkSubType4)
                        {
                            pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, oElmProp.LayerIndex);
                            if (pLayer != null)
                            {
                                bool bLayerVisible = pLayer.IsVisible;
                                // Hidden layers are skipped, so a feature on a layer that is
                                // switched off cannot be picked even when it lies under the shape.
                                if (bLayerVisible)
                                {
                                    BasicFeatureLayer pBasicFLayer = (BasicFeatureLayer)pLayer;
                                    // CHaLayerSrv.Search is awaited inside the queued task, and
                                    // only the first row of the cursor it returns is used.
                                    RowCursor pFeatureCursor = await CHaLayerSrv.Search((FeatureLayer)pBasicFLayer, pQueryFilter);

                                    // When several features of one layer lie under the shape, the
                                    // pick is whichever row the search yields first.
                                    if (pFeatureCursor != null && pFeatureCursor.MoveNext())
                                    {
                                        pReturnFeature = (Feature)pFeatureCursor.Current;

                                        if (pReturnFeature != null)
                                        {
                                            // The active element records the matched property's
                                            // DataIDType as its type, not the network type the
                                            // caller asked for.
                                            nIDType = oElmProp.DataIDType;

                                            if (bFlash)
                                            {
                                                MapView.Active.FlashFeature(pBasicFLayer, pReturnFeature.GetObjectID());
                                            }
                                            if (bActivateElm)
                                            {
                                                await ActivateSelectedElement(nIDType, pReturnFeature);
                                            }
                                        }
                                        // Returning here ends the search as soon as a layer's
                                        // cursor has a row, so later layers in SearchOrder are not
                                        // tried.
                                        return pReturnFeature;
                                    }
                                }//if visible
                            }
                        }//if search type
                    }//loop layer

                    // Reached when no matching visible layer returned a row.
                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Grows the extent of pGeometry by bufferFactor on each axis and picks with the resulting
        /// envelope. Because Expand gets false for its ratio flag, bufferFactor is a distance in
        /// map units, not a scale. Example: a point at (100, 200) with bufferFactor 5 becomes about
        /// the envelope 95..105 by 195..205, which the other overload treats as a window rather
        /// than a point.
        /// </summary>
        static public Task<Feature> SelectElement(int nNetworkType, Geometry pGeometry, bool bFlash, double bufferFactor, bool bActivateElm = false)
        { 

            Envelope envelope = pGeometry.Extent;
            envelope = envelope.Expand(bufferFactor, bufferFactor, false);

            Geometry stGeometry = null;
            EnvelopeBuilderEx eb = new EnvelopeBuilderEx(envelope);
            // EnvelopeBuilderEx turns the expanded extent into an Envelope geometry. Because it is
            // not a MapPoint, GetSpatialQueryFilter takes its window branch instead of buffering a
            // point again.
            stGeometry = eb.ToGeometry();

            return SelectElement(nNetworkType, stGeometry, bFlash, bActivateElm);
        }

        /// <summary>
        /// Fills the shared active element held by CHaMapBaseSrv.Instance from the picked feature,
        /// then announces the selection. It returns false only for a null feature. A null or empty
        /// shape is reported on the status bar and in the event log, but the element is still
        /// activated and announced.
        /// </summary>
        static private async Task<bool> ActivateSelectedElement(int nIDType, Feature pFeature)
        {
            if (pFeature == null) return false;

            CHaActElm pActElm = CHaMapBaseSrv.Instance.ActiveElement;                 //2.13       

            int nFldIndex = pFeature.FindField("MOID");                    //2.13

            // The ID is read from field index 2, the same position the other ID readers in this
            // class use.
            pActElm.m_sID = Convert.ToString(pFeature[2]);              //2.13
            pActElm.m_nType = nIDType;
            pActElm.m_oShape = pFeature.GetShape();                          //2.13

            if (pActElm.m_oShape == null)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_Geometry_of + pActElm.m_sID + Properties.Resources.STR_is_empty,
                              CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                              MsgBoxStyle.Information);
            }
            else if (pActElm.m_oShape.IsEmpty)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_Geometry_of + pActElm.m_sID + Properties.Resources.STR_is_empty,
                               CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                               MsgBoxStyle.Information);
            }

            // The message is sent only after the ID, type and shape are set, so handlers of
            // CmdMsgOnSelectElement find the new element already in place. The message itself
            // carries type 0 and an empty ID.
            await CHaActElm.SendElmentMsg(0, "", CmdMsg.CmdMsgOnSelectElement);          //2.13

            return true;
        }
        /// <summary>
        /// Looks up one feature of pLayer by OBJECTID and returns it, or null when no row matches.
        /// Search gets false for recycling, so the returned Feature stays a separate object after
        /// the using blocks dispose the cursor and the feature class.
        /// </summary>
        static public async Task<Feature> GetFeature(BasicFeatureLayer pLayer,long nObjectID)
        {
            QueryFilter pSpatialQueryFilter = new SpatialQueryFilter()
            {
                WhereClause = "OBJECTID=" + nObjectID.ToString()           //2.13
            };

            using (FeatureClass pFC = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pLayer))
            {
                using (RowCursor pFeatureCursor = pFC.Search(pSpatialQueryFilter, false))     //20-09-16
                {
                    if (pFeatureCursor == null) return null;      //2.13         

                    if (pFeatureCursor.MoveNext() == false) return null;

                    return (Feature)pFeatureCursor.Current;
                }

            }
        }

        /// <summary>
        /// Returns the first feature that SpatialSearchFeatures finds under pSearchEnvelop on
        /// pLayer, flashing it when a map view is given. It returns null when the search fails or
        /// finds nothing. The search uses tolerance 1 for a point; for other shapes it uses the
        /// relationship chosen by the selection environment.
        /// </summary>
        static public async Task<Feature> GetIdentifyFeature(BasicFeatureLayer pLayer, Geometry pSearchEnvelop,MapView pMapView,bool bCheckActive=false)
        {
            Feature pReturnFeature = null;

            RowCursor pFeatureCursor = await SpatialSearchFeatures(pLayer, pSearchEnvelop);         //2.13

            if (pFeatureCursor == null) return null;            //2.13

            if (pFeatureCursor.MoveNext() == false) return null;

            Feature pFeature = (Feature)pFeatureCursor.Current;

            // FlashFeature runs on the QueuedTask thread. The feature has already been read from
            // the cursor, so the flash does not affect what is returned.
            await QueuedTask.Run(() =>
            {
                if(pMapView != null)
                {
                    pMapView.FlashFeature(pLayer, pFeature.GetObjectID());    //2.13

                } });


            return pFeature;

         }

        /// <summary>
        /// Returns a cursor over the layer's features whose MOID is not an empty string. The search
        /// runs on the QueuedTask thread, and the cursor is handed back through the captured
        /// variable once the task ends.
        /// </summary>
        static public async Task<RowCursor> SearchFeatures(BasicFeatureLayer pLayer, Geometry pSearchEnvelop)
        {
            RowCursor pCursor = null;

            await QueuedTask.Run(() =>
            {
                ArcGIS.Core.Data.QueryFilter qf = new ArcGIS.Core.Data.SpatialQueryFilter()    //by garsalor
                {
                    WhereClause = "MOID<>''"
                };

                pCursor = pLayer.Search(qf, null, null, null);
                if (pCursor == null) return null;
                return pCursor;
            });

            return pCursor;
        }

        /// <summary>
        /// Runs an attribute-only search on the layer with sWhereClause and returns its cursor. A
        /// null layer gives null. If the search throws, for example on an invalid clause, the error
        /// is reported on the status bar and in the event log and null is returned.
        /// </summary>
        static public async Task<RowCursor> SearchFeatures(BasicFeatureLayer pLayer, string sWhereClause, string sOrderby = "")
        {
            return await QueuedTask.Run(() =>
            {
                RowCursor pFeatureCursor = null;

                try
                {
                    if (pLayer == null) return pFeatureCursor;

                    ArcGIS.Core.Data.QueryFilter pFilter = new ArcGIS.Core.Data.QueryFilter
                    {
                        WhereClause = sWhereClause
                    };

                    pFeatureCursor = pLayer.Search(pFilter, null, null, null);
                    return pFeatureCursor;

                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_Search_Features + ex.ToString(),
                                CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);
                }

                return pFeatureCursor;
            });
        }

        /// <summary>
        /// Attribute search on a feature class. recycling defaults to true, so the cursor reuses
        /// one row object on each MoveNext; callers that keep rows beyond the next move must pass
        /// false. Errors are reported with the clause text and give null.
        /// </summary>
        static public Task<RowCursor> SearchFeatures(FeatureClass pFeatureClass, string sWhereClause, string sOrderby = "",bool recycling=true)          //sOrderby ignored
        {
            return QueuedTask.Run(() =>
            {
                RowCursor pFeatureCursor = null;

                try
                {
                    if (pFeatureClass == null) return pFeatureCursor;

                    QueryFilter pFilter = new QueryFilter
                    {
                        WhereClause = sWhereClause
                    };
                    pFeatureCursor = pFeatureClass.Search(pFilter, recycling);
                    return pFeatureCursor;

                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_Search_Features + " " + sWhereClause + " " + ex.ToString(),
                                CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);
                }

                return pFeatureCursor;
            });
        }
        /// <summary>
        /// Returns a cursor over every row of the feature class, since a null filter sets no
        /// conditions. It gives null for a null class or when the search throws.
        /// </summary>
        static public Task<RowCursor> SearchFeatures(FeatureClass pFeatureClass,bool recycling= true)         
        {
            return QueuedTask.Run(() =>
            {
                RowCursor pFeatureCursor = null;

                try
                {
                    if (pFeatureClass == null) return pFeatureCursor;

                    pFeatureCursor = pFeatureClass.Search(null, recycling);
                    return pFeatureCursor;

                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_Search_Features + ex.ToString(),
                                CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);
                }

                return pFeatureCursor;
            });
        }

        static public int SearchFeaturesCount(FeatureClass pFeatureClass, string sWhereClause)
        {
            int nCount = 0;

            return nCount;
        }
        /// <summary>
        /// Synchronous attribute search on any table. Table.Search runs on the caller's thread, so
        /// the caller supplies any QueuedTask context the search needs. A null table gives null.
        /// </summary>
        static public RowCursor SearchRows(Table pTable, string sWhereClause, bool bRecycling, bool bUpdatable = false)
        {
            RowCursor pCursor = null;

            if (pTable == null) return pCursor;       //Set pCursor = Nothing 2.13
            QueryFilter pFilter = new QueryFilter
            {
                WhereClause = sWhereClause
            };

            pCursor = pTable.Search(pFilter, bRecycling);           //2.14

            return pCursor;
        }

        static public int GetRowCount(Table pTable, string sWhereClause)
        {
            int nCount = 0;

            return nCount;
        }
        /// <summary>
        /// Converts a pixel count into a map distance at the active view's current scale. It maps
        /// two screen points that lie nPixel apart horizontally and measures the difference of
        /// their X values. Example: if points 3 pixels apart land 1.5 map units apart, it returns
        /// 1.5. With no active view it returns 0, which is then used as the buffer distance.
        /// </summary>
        static private double GetExpendDisctance(int nPixel)
        {
            if (MapView.Active == null) return 0;

            Point ptScreen = new Point(nPixel, 0);
            Point ptScreen0 = new Point(0, 0);

            MapPoint ptMap = MapView.Active.ClientToMap(ptScreen);
            MapPoint ptMap0 = MapView.Active.ClientToMap(ptScreen0);

            // Math.Abs keeps the distance positive whatever the direction of the screen-to-map
            // transform.
            return Math.Abs(ptMap.X - ptMap0.X);
        }

        /// <summary>
        /// Builds the filter shared by the layer searches. A MapPoint is buffered by nSearchTolence
        /// times 3 pixels, converted to map units, and matched with Intersects so clicks near a
        /// thin line still hit it. Any other geometry is used as drawn: a relationship above zero
        /// is taken as given, otherwise Contains mode gives Contains and anything else gives
        /// Intersects. Example: tolerance 1 gives a 3-pixel buffer and tolerance 2 a 6-pixel one.
        /// The where clause is copied in every case, empty or not.
        /// </summary>
        static public SpatialQueryFilter GetSpatialQueryFilter(Geometry pGeometry, string sWhereClause = "", SpatialRelationship nSpatialRel = SpatialRelationship.Undefined, int nSearchTolence = 1)
        {
            SpatialQueryFilter pSpatialQueryFilter = new SpatialQueryFilter();


            // Only a single MapPoint is buffered; a Multipoint, polyline or polygon goes to the
            // window branch unchanged.
            if (pGeometry is MapPoint)        //point
            {
                Geometry strGeometry = GeometryEngine.Instance.Buffer(pGeometry, GetExpendDisctance(nSearchTolence * 3));

                pSpatialQueryFilter.FilterGeometry = strGeometry;
                pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Intersects;
            }
            else                               //window selection
            {
                pSpatialQueryFilter.FilterGeometry = pGeometry;

                // SpatialRelationship.Undefined, the default, fails this test, so a caller that
                // names no relationship gets the selection environment's choice.
                if (nSpatialRel > 0)
                {

                    pSpatialQueryFilter.SpatialRelationship = nSpatialRel;  //2.11 garsalor
                }
                else
                {
                    if (IsWindowSelect())
                    {
                        pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Contains;       //2.11
                    }
                    else
                    {
                        pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Intersects;                 //2.11
                    }

                }
            }
            pSpatialQueryFilter.WhereClause = sWhereClause;

            return pSpatialQueryFilter;
        }


        /// <summary>
        /// Adds the features of pLayer that match pGeometry and the clause to the layer's current
        /// map selection, and reports true once the task completes. Exceptions thrown by the select
        /// surface when the returned task is awaited. The filter is built with tolerance 1, so a
        /// point pick uses a 3-pixel buffer.
        /// </summary>
        static public Task<bool> SelectionFeaturesToMap(BasicFeatureLayer pLayer, Geometry pGeometry, string sWhereClause = "", SpatialRelationship nSpatialRel = SpatialRelationship.Undefined, int nSearchTolence = 1)
        {
            return QueuedTask.Run(() =>
            {
                SpatialQueryFilter pSpatialQueryFilter = GetSpatialQueryFilter(pGeometry, sWhereClause, nSpatialRel, 1);

                // SelectionCombinationMethod.Add keeps what the layer already had selected, which
                // is why repeated hot selections build up on the layer.
                pLayer.Select(pSpatialQueryFilter, SelectionCombinationMethod.Add);      //2.13

                return true;
            });
        }

        /// <summary>
        /// Attribute-only variant: adds the rows matching sWhereClause to the layer's selection. An
        /// empty clause sets no condition, so every row of the layer is added.
        /// </summary>
        static public Task<bool> SelectionFeaturesToMap(BasicFeatureLayer pLayer, string sWhereClause = "")
        {
            return QueuedTask.Run(() =>
            {
                QueryFilter pSpatialQueryFilter = new QueryFilter
                {
                    WhereClause = sWhereClause
                };

                pLayer.Select(pSpatialQueryFilter, SelectionCombinationMethod.Add);      //2.13

                return true;
            });
        }

        /// <summary>
        /// Returns a cursor of the features on pLayer that match the spatial filter, and can first
        /// add the same features to the layer's selection. It gives null for a null layer or on any
        /// exception. The filter always uses tolerance 1, which is 3 pixels around a point.
        /// </summary>
        static public Task<RowCursor> SpatialSearchFeatures(BasicFeatureLayer pLayer, Geometry pGeometry, string sWhereClause = "", SpatialRelationship nSpatialRel = SpatialRelationship.Undefined, int nSearchTolence = 1, bool bAddToSelection = false)
        {
            return QueuedTask.Run(() =>
            {
                try
                {
                    if (pLayer == null) return null;

                    SpatialQueryFilter pSpatialQueryFilter = GetSpatialQueryFilter(pGeometry, sWhereClause, nSpatialRel, 1);
                    // Select and Search use the same filter object, so the selection made here and
                    // the rows of the returned cursor are the same set of features.
                    if (bAddToSelection)
                    {
                        pLayer.Select(pSpatialQueryFilter, SelectionCombinationMethod.Add);
                    }
                    return pLayer.Search(pSpatialQueryFilter);
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }


        /// <summary>
        /// Spatial search on a feature class that needs no layer or view. A MapPoint is grown into
        /// an envelope by nSearchTolence times 3 map units on each axis, not pixels, so the default
        /// tolerance 3 reaches 9 units beyond the point. Other geometries follow the same
        /// relationship rules as GetSpatialQueryFilter. It returns null when the class is null or
        /// the search throws; the exception is dropped without a message.
        /// </summary>
        static public Task<RowCursor> SpatialSearchFeaturesEx(FeatureClass pFeatureClass, Geometry pGeometry, SpatialRelationship nSpatialRel
                                                                        ,bool bRecycling= false, string sWhereClause = "", bool bUpdatable = false, int nSearchTolence = 3)
        {
            return QueuedTask.Run(() =>
            {
                RowCursor pFeatureCursor = null;

                try
                {
                    if (pFeatureClass == null) return pFeatureCursor;

                    SpatialQueryFilter pSpatialQueryFilter = new SpatialQueryFilter();

                    if (pGeometry is MapPoint)        //point
                    {
                        Envelope pEnv = pGeometry.Extent;
                        pEnv = pEnv.Expand(nSearchTolence * 3, nSearchTolence * 3, false);

                        pSpatialQueryFilter.FilterGeometry = pEnv;
                        pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Intersects;
                    }
                    else                               //window selection
                    {
                        pSpatialQueryFilter.FilterGeometry = pGeometry;

                        if (nSpatialRel > 0)
                        {
                            pSpatialQueryFilter.SpatialRelationship = nSpatialRel;  //2.11 garsalor
                        }
                        else
                        {
                            if (IsWindowSelect())
                            {
                                pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Contains;       //2.11
                            }
                            else
                            {
                                pSpatialQueryFilter.SpatialRelationship = SpatialRelationship.Intersects;                 //2.11
                            }
                        }
                    }

                    // The clause is set only when it is non-empty; a null clause throws on Length,
                    // and the method then returns null.
                    if (sWhereClause.Length > 0)
                    {
                        pSpatialQueryFilter.WhereClause = sWhereClause;
                    }
                    // bRecycling is passed straight to Search; WithinDistanceFeatures passes false
                    // so callers can keep the rows.
                    pFeatureCursor = pFeatureClass.Search(pSpatialQueryFilter, bRecycling);               //2.13 garsalor

                    return pFeatureCursor;

                }
                catch (Exception)
                {
                }

                return pFeatureCursor;
            });
        }

        /// <summary>
        /// Same behaviour as SpatialSearchFeatures, except that the QueuedTask is awaited inside an
        /// async method instead of being returned directly.
        /// </summary>
        static public async Task<RowCursor> SpatialSearchFeatures2(BasicFeatureLayer pLayer, Geometry pGeometry, string sWhereClause = "", SpatialRelationship nSpatialRel = SpatialRelationship.Undefined, int nSearchTolence = 1, bool bAddToSelection = false)
        {
            return await  QueuedTask.Run(() =>
            {
                try
                {
                    if (pLayer == null) return null;

                    SpatialQueryFilter pSpatialQueryFilter = GetSpatialQueryFilter(pGeometry, sWhereClause, nSpatialRel, 1);
                    if (bAddToSelection)
                    {
                        pLayer.Select(pSpatialQueryFilter, SelectionCombinationMethod.Add);
                    }

                    return pLayer.Search(pSpatialQueryFilter);
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Counts the features of the class that match the geometry, relationship and clause
        /// without opening a cursor. A relationship below zero is replaced by Contains, and
        /// GetCount's long result is cast to int. Exceptions, such as those from a null class or a
        /// null clause, are reported and give 0.
        /// </summary>
        static public Task<int> SpatialSearchFeaturesCount(FeatureClass pFeatureClass, Geometry pGeometry, SpatialRelationship nSpatialRel, string sWhereClause)
        {
            return QueuedTask.Run(() =>
            {
                int nCount = 0;

                try
                {
                    nCount = 0;

                    SpatialQueryFilter pFilter = new SpatialQueryFilter
                    {
                        FilterGeometry = pGeometry
                    };

                    if (nSpatialRel < 0) nSpatialRel = SpatialRelationship.Contains;

                    pFilter.SpatialRelationship = nSpatialRel;

                    // An empty clause leaves the filter purely spatial.
                    if (sWhereClause.Length > 0)
                    {
                        pFilter.WhereClause = sWhereClause;
                    }

                    nCount = (int)pFeatureClass.GetCount(pFilter);           //2.14

                    return nCount;

                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg("SpatialSearchFeatures " + ex.ToString(),
                                CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);
                }

                return nCount;
            });
        }
  
        static public RowCursor SelectBackFeatures(Map pMap, FeatureClass pFeatureClass, Geometry pGeometry, SpatialRelationship nSpatialRel,
                                                    bool bRecycling, string sWhereClause, bool bUpdatable, bool bHighlight, bool bRefresh)
        {
            return null; 
        }

        static public RowCursor SelectBackFeatures2(Map pMap, FeatureClass pFeatureClass, Geometry pGeometry, SpatialRelationship nSpatialRel, bool bRecycling, string sWhereClause, bool bUpdatable,
                                                    bool bHighlight, bool bRefresh, bool bReturnFeatureCursor)
        {
            return null;
        }

        //by infoworks
         static public async Task<Feature> SelectElementByID(Map pMap,
                                      int nNetworkType, string sID, 
                                      bool bFlash, bool bActivateElm,bool bDelete=false)
        {     //2.13

            // Finds a feature by MOID in the visible element layers, trying them in SearchOrder,
            // and returns the first match or null. On the match it can flash the feature, make it
            // the active element, and delete it through an EditOperation. A null pMap means the
            // active view's map, and nothing is searched when no view is active or ready. The
            // Feature comes from a non-recycling cursor and is returned even after it has been
            // deleted.
            return await QueuedTask.Run(async () =>
            {
                // Single quotes in the ID are doubled so the literal stays valid: O'Neil becomes
                // MOID='O''Neil'. A null ID gives MOID='' because concatenating null adds nothing.
                ArcGIS.Core.Data.QueryFilter qf = new ArcGIS.Core.Data.SpatialQueryFilter()     
                {
                    WhereClause = "MOID='" + sID?.Replace("'", "''") + "'"
                };

                if (MapView.Active == null || MapView.Active.IsReady == false)
                    return null;

                // This fallback is what lets GetShapeByID pass a null map.
                if (pMap == null) pMap = MapView.Active.Map;

                CHaModelBaseSrv pModelSrv = (CHaModelBaseSrv)CHaBase.ModelSrv;

                if (nNetworkType == CHaBase.NetworkType.NetworkNone)
                {
                    return null;
                }

                Feature pReturnFeature = null;

                List<CHaElmProperty> SortedElmProperties = pModelSrv.ElmProperties.OrderBy(p => p.SearchOrder).ToList();

                foreach (CHaElmProperty oElmProp in SortedElmProperties)
                {
                    if (nNetworkType == CHaBase.NetworkType.NetworkTypeAll
                        || nNetworkType == oElmProp.NetworkType
                        || nNetworkType == oElmProp.NetworkSubType1
                        || nNetworkType == oElmProp.NetworkSubType2
                        || nNetworkType == oElmProp.NetworkSubType3
                        || nNetworkType == oElmProp.NetworkSubType4)
                    {
                        Layer pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, oElmProp.LayerIndex);
                        if (pLayer != null)
                        {
                            bool bLayerVisible = pLayer.IsVisible;
                            if (bLayerVisible)
                            {
                                BasicFeatureLayer pBasicFLayer = (BasicFeatureLayer)pLayer;

                                FeatureClass pFC = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pLayer);

                                // The filter object is a SpatialQueryFilter but carries only a
                                // where clause, so this is an attribute search. false asks for a
                                // non-recycling cursor, so the returned Feature stays valid after
                                // the cursor is disposed.
                                RowCursor pFeatureCursor = pFC.Search(qf, false);

                                if (pFeatureCursor != null && pFeatureCursor.MoveNext())
                                {
                                    pReturnFeature = (Feature)pFeatureCursor.Current;

                                    if (pReturnFeature != null)
                                    {
                                        if (bFlash)
                                        {
                                            MapView.Active.FlashFeature(pBasicFLayer, pReturnFeature.GetObjectID());
                                        }
                                        if (bActivateElm)
                                        {
                                            await ActivateSelectedElement(oElmProp.DataIDType, pReturnFeature);
                                        }

                                        // The delete is made as a separate edit operation named
                                        // Delete Features, on the layer where the feature was
                                        // found.
                                        if (bDelete)
                                        {
                                            EditOperation op = new EditOperation() { Name = "Delete Features" };
                                            op.Delete(pBasicFLayer, pReturnFeature.GetObjectID());
                                            op.Execute();
                                        }

                                    }

                                    // The cursor is disposed before returning; the Feature object
                                    // survives because the cursor does not recycle rows.
                                    pFeatureCursor.Dispose();

                                    return pReturnFeature;
                                }

                            }//if visible
                        }//if layer <>null
                    }//search type
                }//search next search order

                return null;
            });
        }

        /// <summary>
        /// Database-only lookup that touches no map or layer. It returns the DataIDType of the
        /// first matching element property, in SearchOrder, whose info table IsDuplicatedIDEx
        /// reports as already holding sID. It returns -1 when no table holds the ID, or when the
        /// network type is NetworkNone or lower.
        /// </summary>
        public static int SelectDBElementByID(int nNetworkType,ref string sID)
        {

            int nIDType = -1;

            CHaModelBaseSrv pModelSrv = (CHaModelBaseSrv)CHaBase.ModelSrv;

            if (nNetworkType <= CHaBase.NetworkType.NetworkNone)
            {
                return -1;
            }


            List<CHaElmProperty> SortedElmProperties = pModelSrv.ElmProperties.OrderBy(p => p.SearchOrder).ToList();
            foreach (CHaElmProperty oElmProp in SortedElmProperties)
            {
                if (nNetworkType == CHaBase.NetworkType.NetworkTypeAll
                    || nNetworkType == oElmProp.NetworkType
                    || nNetworkType == oElmProp.NetworkSubType1
                    || nNetworkType == oElmProp.NetworkSubType2
                    || nNetworkType == oElmProp.NetworkSubType3
                    || nNetworkType == oElmProp.NetworkSubType4)
                {
                    if (CHaMapIDSuggest.IsDuplicatedIDEx(sID, oElmProp.InfoTableInfo, false, DBConst.XDBRecAccept.XDBRecAcceptNormal))
                    {
                        nIDType = oElmProp.DataIDType;
                        return nIDType;
                    }
                }//if search type
            }//search next search order

            return nIDType;

        }

        // used by add element
        static public async Task<Feature> SelectElementByIDEx(FeatureClass pFeatureClass, string sID, bool bUpdatable)
        {
            Feature returnValue = null;

            // Fetches the feature whose MOID equals sID from the given class, quoting the ID the
            // same way as SelectElementByID. The search goes through the recycling overload. A
            // null cursor gives null; otherwise the result is the cursor's Current after one
            // MoveNext, cast with as, so a non-Feature row gives null.
            RowCursor pFeatureCursor = await SearchFeatures(pFeatureClass, "MOID='" + sID?.Replace("'", "''") + "'", "", true);

            if (pFeatureCursor == null)
            {
                return returnValue;  //2.13
            }

            pFeatureCursor.MoveNext();

            returnValue = pFeatureCursor.Current as Feature;         // 2.13

            return returnValue;
        }

        static public bool FeatureExisting(FeatureClass pFeatureClass, string sFilter)
        {
            return false;
        }

        /// <summary>
        /// Looks up an element's feature by ID on the focus map from MapSrv, without flashing,
        /// activating or deleting it. It returns null when there is no focus map or when no visible
        /// layer holds the ID.
        /// </summary>
        static public async Task<Feature> GetFeatureByID(int nNetworkType, string sID)
        {
            Feature pFeature = null;
            Map pMap = CHaBase.MapSrv.GetAoFocusMap();

            if (pMap == null)
                return pFeature;   

            RowCursor pFeatureCursor = null;
            pFeature = await SelectElementByID(pMap, nNetworkType, sID, false, false, false);
            if (pFeatureCursor != null)
                pFeatureCursor.Dispose();

            return pFeature;
        }

        /// <summary>
        /// Tells whether any feature of element types 0 to 5 lies under pSearchEnvelop on pMap. It
        /// stops at the first type whose search returns a row. Types without a layer get a null
        /// cursor from SpatialSearchFeatures and are skipped. The last cursor opened is disposed in
        /// the finally block.
        /// </summary>
        static public async Task<bool> HaveElementSelected(Map pMap, Geometry pSearchEnvelop, int nSearchTolence)
        {
            bool returnValue = false;

            returnValue = false;
            RowCursor pFeatureCursor = null;
            try
            {
                await QueuedTask.Run(async () =>
                {
                    FeatureLayer pFeatureLayer;

                    for (int i = 0; i <= 5; i++)          //2.13
                    {
                        pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);

                        // Undefined lets the selection environment choose between Contains and
                        // Intersects when the search shape is not a point.
                        pFeatureCursor = await SpatialSearchFeatures(pFeatureLayer, pSearchEnvelop,"", SpatialRelationship.Undefined, nSearchTolence);

                        if (pFeatureCursor != null)
                        {
                            if (pFeatureCursor.MoveNext())
                            {
                                returnValue = true;
                                break; //for

                            }//if feature exist

                        }//if featurecurore is exist

                    }//loop 

                    return;
                });
            }
            finally
            {
                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();
            }
            pFeatureCursor = null;

            return returnValue;

        }
        ///----------------------------------------------

        static public bool HaveElements(Map pMap, string sFilter)
        {
            return false;
        }

        // Return false if no feature was selected on Map

        static public  bool ExcuteHotSelect(System.IntPtr hWnd , int nTargetType, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            // Runs the map service's SelectAction for the target type and mode and returns whether
            // it reported a selection; it gives false when CHaMapBaseSrv.Instance is null.
            bool returnValue = false;

            if (CHaMapBaseSrv.Instance != null)           //2.13
            {
                if (CHaMapBaseSrv.Instance.SelectAction(hWnd, nTargetType, nSelMode, bEnforced))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same pattern for background layers: nLayerIndex and the mode go to
        /// SelectBacklayerFeatures, whose result is passed back; it gives false without a map
        /// service instance.
        /// </summary>
        static public bool ExcuteBackHotSelect(System.IntPtr hWnd, int nLayerIndex, GlobalEnum.HotSelMode nSelMode, bool bEnforced = false)
        {
            bool returnValue = false;

            if (CHaMapBaseSrv.Instance != null)           //2.13
            {
                if (CHaMapBaseSrv.Instance.SelectBacklayerFeatures(hWnd, nLayerIndex, nSelMode, bEnforced))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Runs a single-element pick and returns the picked element's ID from SelectGetElmID. It
        /// returns an empty string when there is no map service or the pick selects nothing.
        /// </summary>
        static public string GetHotSelectID(int nNetworkType, System.IntPtr nHwnd, bool bEnforced = false)
        {
            string sReturn = "";

            if (CHaMapBaseSrv.Instance != null)
            {
                if (CHaMapBaseSrv.Instance.SelectAction(nHwnd, nNetworkType, GlobalEnum.HotSelMode.HotSelModeSingle, bEnforced))
                {
                    sReturn = CHaMapBaseSrv.Instance.SelectGetElmID();
                }
            }

            return sReturn;
        }

        /// <summary>
        /// Like GetHotSelectID, but uses SelectAction2, which also writes the picked element's type
        /// into nReturnType. When no map service exists, nReturnType keeps the value the caller
        /// passed.
        /// </summary>
        static public string GetHotSelectID2(int nNetworkType, ref int nReturnType, System.IntPtr nHwnd, bool bEnforced)
        {
            string sReturn = "";

            if (CHaMapBaseSrv.Instance != null)
            {
                if (CHaMapBaseSrv.Instance.SelectAction2(nHwnd, ref nReturnType, nNetworkType, GlobalEnum.HotSelMode.HotSelModeSingle, bEnforced))
                {
                    sReturn = CHaMapBaseSrv.Instance.SelectGetElmID();
                }
            }

            return sReturn;
        }

        /// <summary>
        /// Runs a pick with NetworkNone as the target type and returns the geometry from
        /// SelectGetObject2. It returns null when nothing is picked; exceptions are reported and
        /// also give null.
        /// </summary>
        static public Geometry GetHotSelectObject(GlobalEnum.HotSelMode nSelMode, System.IntPtr nHwnd)
        {
            Geometry returnValue = null;

            try
            {
                if (CHaMapBaseSrv.Instance != null)
                {
                    if (CHaMapBaseSrv.Instance.SelectAction(nHwnd, CHaBase.NetworkType.NetworkNone, nSelMode, false))
                    {
                        returnValue = CHaMapBaseSrv.Instance.SelectGetObject2();
                    }
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Get Selected Object: " + ex.ToString(),
                             CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                             MsgBoxStyle.Information);

            }
            return returnValue;

        }

        /// <summary>
        /// Multi-element pick that returns the picked node and link IDs as one comma-separated
        /// string. The CB tables are emptied first so only this pick's IDs are read back. The map
        /// selection is cleared afterwards whether or not anything was picked.
        /// </summary>
        static public string GetHotSelectIDs(int nNetworkType, System.IntPtr nHwnd)
        {
            string returnValue = "";

            try
            {
                ZapCBTable();
                if (ExcuteHotSelect(nHwnd, nNetworkType, GlobalEnum.HotSelMode.HotSelModeMulti, false))
                {
                    returnValue = GetSelectedIDs();
                }
                // The map selection is cleared only after the IDs have been read from the CB
                // tables, so clearing it does not affect the returned list.
                ResetSelection(true);

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("GetHotSelectIDs: " + ex.ToString(),
                             CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                             MsgBoxStyle.Information);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads field 1 of every record in sTable, in the order of sSortField, and joins the
        /// trimmed values with commas. Example: records B then A sorted by ID give "A,B". It
        /// returns an empty string when the relate service or the table cannot be opened, or when
        /// the table has no rows.
        /// </summary>
        static private string GetSortedIDsFromTable(string sTable, string sSortField)
        {
            string sIDs = "";

            XDBRelate oRelate = CHaXDBSrv.Instance.GetDBRelate();

            if (oRelate == null)
            {
                return sIDs;
            }
            if (oRelate.AddFile(sTable, -999, -999, -999, "", "", "") == false)
            {
                return sIDs;
            }

            HnField oFld = new HnField();

            if (oRelate.SetSort(sSortField))
            {
                if (oRelate.Top())
                {
                    // The do-while reads the record at Top first and stops when Skip(1) can no
                    // longer move.
                    do
                    {
                        if (oRelate.FetchField(1, 1, oFld, false))
                        {
                            if (sIDs.Length > 0)
                            {
                                sIDs = sIDs + "," + CHaStrHandle.StrTrim(oFld.Value);
                            }
                            else
                            {
                                sIDs = CHaStrHandle.StrTrim(oFld.Value);
                            }
                        }

                    } while (oRelate.Skip(1));

                }
            }

            oRelate.Reset();

            return sIDs;
        }

        /// <summary>
        /// Returns the node IDs and then the link IDs from the CB tables, each list sorted by ID.
        /// The joining comma is added only when the node list is non-empty, so with no nodes the
        /// result is just the link list.
        /// </summary>
        static private string GetSelectedIDs()
        {

            string returnValue = "";

            returnValue = GetSortedIDsFromTable(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBNode), "ID");

            if (returnValue.Length > 0)
            {
                returnValue = returnValue + "," + GetSortedIDsFromTable(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBLink), "ID");
            }
            else
            {
                returnValue = GetSortedIDsFromTable(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBLink), "ID");
            }

            return returnValue;
        }

        /// <summary>
        /// Clears the selection on the active map. The QueuedTask is not awaited, so the clear can
        /// finish after this method returns, and callers cannot count on it being done at once.
        /// </summary>
        static public void ResetSelection(bool bRefresh = true)
        {
            QueuedTask.Run(() => {
                if (MapView.Active.Map != null)
                {
                    MapView.Active.Map.SetSelection(null);
                }
            });
        }

        /// <summary>
        /// Returns the comma-separated IDs of the rows marked SELECTED=1 in the Mapss node or link
        /// table. It returns an empty string when the table cannot be opened, when no row is
        /// marked, or when an exception is reported.
        /// </summary>
        static private string GetSelectedIDsEx(bool bIsNode)
        {
            string returnValue = "";

            try
            {
                int nType;
                if (bIsNode)
                {
                    nType = GlobalEnum.TableInfo.TableInfoMapssNd;
                }
                else
                {
                    nType = GlobalEnum.TableInfo.TableInfoMapssLk;
                }

                XDBTable oTable = null;
                HnRecSet oSet = new HnRecSet();
                int nRecords;
                int I;

                string sIDs = "";

                oTable = CHaXDBSrv.Instance.OpenTableEx(nType, -999, -999);             //2.13

                if (oTable == null)
                {
                    return returnValue;
                }
                // Query fills oSet with the matching rows. Records and their fields are numbered
                // from 1, and field 1 of each record is the value collected below.
                nRecords = oTable.Query("SELECTED=1", "", oSet, 1, true);

                if (nRecords < 1)
                {
                    return returnValue;
                }

                // The first ID starts the list and every later one is added after a comma, e.g.
                // rows A, B, C give "A,B,C".
                for (I = 1; I <= nRecords; I++)
                {
                    if (sIDs.Length > 0)
                    {
                        sIDs = sIDs + "," + CHaStrHandle.StrTrim(oSet.Item(I).Item(1).Value);
                    }
                    else
                    {
                        sIDs = CHaStrHandle.StrTrim(oSet.Item(I).Item(1).Value);     //2.13
                    }
                }

                returnValue = sIDs;

                return returnValue;

            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("GetSelectedIDsEx: " + ex.ToString(),
                             CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                             MsgBoxStyle.Information);

            }
            return returnValue;
        }
        /// <summary>
        /// Shows a saved selection set on the map. Node highlights are drawn first; link highlights
        /// follow with reset off, so the nodes drawn in the first pass stay. It returns true only
        /// when both passes succeed, and links are not drawn when the node pass fails.
        /// </summary>
        static public async Task<bool> SS2Selection(string sSelSet, int nColor, bool Reset=true)
        {
            bool returnValue = false;
            returnValue = false;

            // Reset applies only to the node pass, so one call clears the earlier event graphics
            // at most once.
            if(await SS2SelectionEx(true, sSelSet, nColor, Reset))
            {
                if (await SS2SelectionEx(false, sSelSet, nColor, false))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Draws the features listed in a saved selection set as coloured event geometry. The set
        /// lives under DBPath\Select\&lt;sSelSet&gt;, in ANODE for nodes and ALINK for links. Every
        /// layer of the requested kind is scanned in full, and a feature is drawn when its ID is
        /// found in the set's table. It returns false when the map, file or table is missing, true
        /// for an empty table (nothing is cleared or drawn), and false after reporting an
        /// exception.
        /// </summary>
        static public async Task<bool> SS2SelectionEx(bool bIsNode, string sSelSet, int nColor,bool bReset=true)
        {
            bool returnValue = false;

            XDBTable oTable = null;
            HnField oFld = new HnField();
            RowCursor pFeatureCursor = null;

            try
            {
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();

                if (pMap == null)
                {
                    return returnValue;
                }

                string sFPath;

                // Example: sSelSet "Set1" for nodes gives <DBPath>\Select\Set1\ANODE. The
                // existence check adds .dbf, while OpenTable is given the path without it.
                sFPath = CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSet + (bIsNode ? "\\ANODE" : "\\ALINK");

                if (!File.Exists(sFPath + ".dbf"))
                {                                                                      //Cannot found
                    return returnValue;
                }

                oTable = CHaXDBSrv.Instance.OpenTable(sFPath, -999, -999);

                if (oTable == null)
                {                                                                      //Open table 
                    return returnValue;
                }

                if (oTable.RecCount() < 1)
                {
                    return true;
                }

                // Earlier event graphics are cleared only when bReset is set; SS2Selection passes
                // false for its link pass so both kinds stay on the map.
                if (bReset)
                {
                    CHaMapBaseSrv.Instance.ClearEventGeometry();            //2.13
                }

                await QueuedTask.Run(async () =>
                {
                    string sID;

                    FeatureLayer pFeatureLayer;
                    Feature pFeature=null;

                    // IsNodeElm filters element types 0 to 5 so that one call handles only node
                    // layers or only link layers.
                    for (int i = 0; i <= 5; i++)  //2.13 
                    {
                        if (bIsNode == CHaBase.ModelSrv.IsNodeElm(i))
                        {
                            pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                            if (pFeatureLayer == null) continue;

                            // The layer's map selection is cleared, so after this call only the
                            // event graphics mark the set's features on that layer.
                            pFeatureLayer.ClearSelection();

                            FeatureClass pFeatureClass = pFeatureLayer.GetTable() as FeatureClass;

                            if (pFeatureClass != null)
                            {
                                // ...Get the symbol with the highlight colour
                                CIMSymbol pSym = await CHaRenderer.CopySymbol(CHaSrvRendererBase.Instance.DefaultSymbol(i));
                                // Each layer gets its own copy of the element type's default
                                // symbol, recoloured with nColor through GetCIMColor2.
                                pSym.SetColor(CHaRenderer.GetCIMColor2(nColor));

                                // This is a full, non-recycling scan. It assigns the outer cursor
                                // variable, which the finally block disposes if an exception
                                // leaves it open.
                                using (pFeatureCursor = pFeatureClass.Search(null, false))
                                {
                                    while (pFeatureCursor.MoveNext())
                                    {
                                        using (pFeature = pFeatureCursor.Current as Feature)
                                        {
                                            sID = Convert.ToString(pFeature[2]);         //ID
                                            // RecSeek looks up the feature's ID in the set's
                                            // table; features whose ID is absent are not drawn.
                                            if (oTable.RecSeek(sID, 1))
                                            {
                                                await CHaMapBaseSrv.Instance.AddEventGeometry(pFeature.GetShape(), pSym);
                                            }
                                        }
                                    }
                                }

                                pFeatureClass.Dispose();
                            }
                        }//next index
                    } //loop
                });
                returnValue = true;

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(),
                              CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                              MsgBoxStyle.Information);
            }
            finally
            {
                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();
                pFeatureCursor = null;

                if (oTable != null)
                { oTable.Reset(); }
                oTable = null;
            }
            return returnValue;

        }

        /// <summary>
        /// Marks the listed IDs in the Mapss node or link table: each row found gets SELECTED = 1
        /// and COLOR = nColor. Tokens are taken one at a time with GetFirstToken and
        /// AfterFirstToken. Tokens that are empty, not found, or whose fields cannot be fetched are
        /// skipped. It returns false for an empty list, a missing table or missing fields, and true
        /// after the loop even when no ID matched.
        /// </summary>
        static public bool IDs2Selection(bool bIsNode, string sIDs, int nColor)                       //1.38
        {
            bool returnValue = false;

            XDBTable oTable = null;

            try
            {
                returnValue = false;

                if (sIDs.Length < 1) { return returnValue; }

                int nType;
                if (bIsNode)
                {
                    nType = GlobalEnum.TableInfo.TableInfoMapssNd;
                }
                else
                {
                    nType = GlobalEnum.TableInfo.TableInfoMapssLk;
                }

                oTable = CHaXDBSrv.Instance.OpenTableEx(nType, -999, -999);                          //nTableOpen

                if (oTable == null)
                {
                    return false;
                }

                int nFldSELECTED, nFldCOLOR;
                // Positions below 1 mean the field is missing, so field positions here start at 1.
                nFldSELECTED = oTable.FindField("SELECTED");
                nFldCOLOR = oTable.FindField("COLOR");

                // The single | evaluates both comparisons; if either field is missing, the method
                // returns false.
                if (nFldSELECTED < 1 | nFldCOLOR < 1)
                {
                    return false;
                }

                HnField oFldSELECTED = new HnField();
                HnField oFldCOLOR = new HnField();

                HnField oFld = new HnField();

                string sIID;
                bool bOk;

                string pIDs;
                CHaStrHandle pH = new CHaStrHandle();
                pIDs = sIDs;

                while (pIDs.Length > 0)
                {

                    // Each pass handles the first token and then cuts it off, so the loop runs
                    // once per token until the remaining text is empty.
                    sIID = pH.GetFirstToken(pIDs);
                    bOk = sIID.Length > 0;
                    if (bOk)
                    { bOk = oTable.RecSeek(sIID, 1); }
                    if (bOk)
                    { bOk = oTable.FetchField(nFldSELECTED, oFldSELECTED, false); }
                    if (bOk)
                    { bOk = oTable.FetchField(nFldCOLOR, oFldCOLOR, false); }
                    if (bOk)
                    {
                        oFldSELECTED.Value = 1;
                        oTable.UpdateField(nFldSELECTED, oFldSELECTED);
                        oFldCOLOR.Value = nColor;
                        oTable.UpdateField(nFldCOLOR, oFldCOLOR);
                    }

                    pIDs = pH.AfterFirstToken(pIDs);
                }

                returnValue = true;

                return returnValue;

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
            return returnValue;
        }

         /// <summary>
         /// Returns a cursor over the current map selection of the layer for nElmType. A null
         /// filter on GetSelection returns every selected row, and bRecycling decides whether row
         /// objects are reused between moves.
         /// </summary>
         static public Task<RowCursor> GetSelectedFeatureCursor(Map pMap, int nElmType, bool bRecycling, bool bUpdatable)
        {
            return QueuedTask.Run(() =>
            {
                return ((BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType)).GetSelection().Search(null,bRecycling);
            });
        }
        /// <summary>
        /// Returns a cursor of the layer's features with MOTYPE 1. When the feature class is a
        /// join, the field is qualified by the layer name, e.g. a layer named Nodes gives
        /// Nodes.MOTYPE=1; otherwise the clause is plain MOTYPE=1.
        /// </summary>
        static public async Task<RowCursor> GetDomainFeatureCursor(Map pMap, int nElmType, bool bRecycling = false, bool bUpdatable = false)
        {
            return await QueuedTask.Run(async () =>
            {
                FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType);

                string sFilter;
                sFilter = (pFeatureLayer.GetFeatureClass().IsJoinedTable() ? pFeatureLayer.Name + "." : "") + "MOTYPE=1";
                return await GetSearchedFeatureCursorEx(pMap, nElmType, sFilter, bRecycling, bUpdatable);
            });
        }
        /// <summary>
        /// Attribute search on the feature class behind the layer for nElmType; it returns null
        /// when that layer does not exist in pMap.
        /// </summary>
        static public async Task<RowCursor> GetSearchedFeatureCursorEx(Map pMap, int nElmType, string sFilter, bool bRecycling, bool bUpdatable)
        {
            RowCursor pFeatureCursor = null;

            BasicFeatureLayer pBasicFLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType);

            if (pBasicFLayer == null)
            {
                return pFeatureCursor;
            }
            FeatureClass pFC = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pBasicFLayer);             //20-09-16

            pFeatureCursor = await SearchFeatures(pFC, sFilter, "", bRecycling);

            return pFeatureCursor;
        }

        /// <summary>
        /// Hot-selects every element type of the network under pGeometry. It adds the hits to each
        /// layer's map selection and records their IDs in the CB node or link table, by element
        /// kind. Both CB tables are opened first and reset in finally. It returns true when any
        /// element type's step reports true. The tolerance passed is the application's
        /// SearchTolerance doubled, e.g. 5 becomes 10.
        /// </summary>
        static public async Task<bool> ExcuteHotSelection(int nNetworkType, Geometry pGeometry)
        {
            bool returnValue = false;

            XDBTable oTableCBNode = null;
            XDBTable oTableCBLink = null;

            try
            {
                Map pMap;

                pMap = CHaBase.MapSrv.AoApp.FocusMap;

                // The highlight colour is read here but is used only as a pass-through argument to
                // ExcuteHotSelectionEx.
                int nHighColor = CHaSrvRendererBase.Instance.m_nHighlightColor;

                oTableCBNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBNode, -999, -999);  //2.13

                if (oTableCBNode == null)
                {
                    return false;
                }

                oTableCBLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBLink, -999, -999);  //2.13

                if (oTableCBLink == null)
                {
                    return false;
                }

                CHaModelBaseSrv pModelSrv = (CHaModelBaseSrv)CHaBase.ModelSrv;

                if (nNetworkType == CHaBase.NetworkType.NetworkNone) return false;                       //2.13 none

                List<CHaElmProperty> SortedElmProperties = pModelSrv.ElmProperties.OrderBy(p => p.SearchOrder).ToList();
                foreach (CHaElmProperty oElmProp in SortedElmProperties)
                {
                    if (nNetworkType == CHaBase.NetworkType.NetworkTypeAll
                        || nNetworkType == oElmProp.NetworkType
                        || nNetworkType == oElmProp.NetworkSubType1
                        || nNetworkType == oElmProp.NetworkSubType2
                        || nNetworkType == oElmProp.NetworkSubType3
                        || nNetworkType == oElmProp.NetworkSubType4)
                    {
                        // oElmProp.IsNode decides which CB table receives the IDs, so node and
                        // link hits are kept apart. Every matching element type is processed;
                        // unlike SelectElement, the loop does not stop at the first hit.
                        if (await ExcuteHotSelectionEx(pMap, oElmProp.DataIDType, pGeometry, (int)CHaBase.MapSrv.AoApp.SearchTolerance * 2,
                                                        nHighColor, oElmProp.IsNode ? oTableCBNode : oTableCBLink))
                        {
                            returnValue = true;
                        }
                    }//if search type

                }//loop

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("ExcuteHotSelection: " + ex.ToString(),
                            CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                            MsgBoxStyle.Information);
            }
            finally
            {
                if (oTableCBNode != null)
                    oTableCBNode.Reset();
                if (oTableCBLink != null)
                    oTableCBLink.Reset();

            }
            return returnValue;
        }

        //by infoworks
        private static async Task<bool> ExcuteHotSelectionEx(Map pMap, int nIDType, Geometry pGeometry, int nSearchTolence, int nHighlightColor, XDBTable oCBTable)
        {
            // Adds the features of the layer for nIDType that lie under pGeometry to its map
            // selection, leaving out MOTYPE 2 when inactive elements are hidden. It then writes
            // the IDs of the layer's whole selection into oCBTable. It returns false when the
            // layer is missing and true once that write has run, whatever the number of rows;
            // exceptions are reported and give false.
            bool returnValue = false;

            BasicFeatureLayer pFeatureLayer;

            try
            {
                returnValue = false;
                pFeatureLayer = null;

                // GetLayer is given the data ID type here, while most other lookups in this class
                // call GetLayerByElmType with an element index.
                pFeatureLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayer(pMap, nIDType);        //2.13

                if (pFeatureLayer == null)
                {
                    return returnValue;
                }

                string strFilter = "";
                if (CHaSrvRendererBase.Instance.m_bShowInactive == false)
                {
                    strFilter = "MOTYPE<>2";
                }

                if (await SelectionFeaturesToMap(pFeatureLayer, pGeometry, strFilter))                    //2.13 
                {
                    await QueuedTask.Run(() =>
                    {
                        // GetSelection returns every selected row, including those added by
                        // earlier selections on this layer. UpdateDspValues skips IDs already in
                        // the table, so those rows are not recorded twice.
                        using (RowCursor pFeatureCursor = pFeatureLayer.GetSelection().Search(null, false))
                        {
                        UpdateDspValues(pFeatureCursor, nHighlightColor, false, oCBTable);           //2.13

                            returnValue = true;
                            pFeatureCursor.Dispose();
                        }
                    });
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("ExcuteHotSelectionEx: " + ex.ToString(),
                                CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);
            }
            return returnValue;
        }
        /// <summary>
        /// Hot-selects several elements, copies the picked node and link IDs from the CB tables
        /// into sNodeTable and sLinkTable, and can clear the map selection afterwards. The CB
        /// tables are emptied first so only this pick is copied. bResetTable empties the target
        /// tables before copying. It returns whether the pick selected anything.
        /// </summary>
        static public bool SelectToTables(int nNetworkType, string sNodeTable, string sLinkTable, System.IntPtr nHwnd, bool bResetTable, bool bResetSelection)
        {
            bool returnValue = false;

            ZapCBTable();



            if (ExcuteHotSelect(nHwnd, nNetworkType, GlobalEnum.HotSelMode.HotSelModeMulti, false))
            {
                // Nodes are copied before links; each call opens and resets its own tables.
                CopySelectedElmToTables(true, sNodeTable, bResetTable);
                CopySelectedElmToTables(false, sLinkTable, bResetTable);
                returnValue = true;
            }
            if (bResetSelection)
            {
                ResetSelection(true);
            }
            return returnValue;
        }

        /// <summary>
        /// Appends field 1 of every CB node or link record, trimmed, into sTable as field 1 of a
        /// blank record. Nothing is done without a focus map or when sTable cannot be opened. IDs
        /// already present in sTable are not checked, so repeated copies without bResetTable add
        /// the same IDs again.
        /// </summary>
        static private void CopySelectedElmToTables(bool bIsNode, string sTable, bool bResetTable)
        {
            XDBTable pCBTable = null;
            XDBTable pSelTable = null;
            HnRecord pRec = new HnRecord();

            try
            {
                if ((CHaBase.MapSrv.GetAoFocusMap() == null))
                {
                    return;
                }

                pSelTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);

                if (pSelTable == null)
                {
                    return;
                }
                if (bResetTable)
                {
                    pSelTable.Zap(1, 0);
                }
                // BlankRecord fills pRec as an empty record of sTable; the same record is appended
                // for every ID with only field 1 changed.
                if (pSelTable.BlankRecord(pRec) == false)
                {
                    return;
                }

                if (bIsNode)
                {
                    pCBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBNode, -999, -999);

                }
                else
                {
                    pCBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBLink, -999, -999);
                }

                string sID;
                HnField oFld = new HnField();

                // RecTop(1) and RecSkip(1, 1) walk the CB table from its first record; the loop
                // ends when RecSkip can no longer move.
                if (pCBTable.RecTop(1))
                {
                    do
                    {
                        if (pCBTable.FetchField(1, oFld, false))
                        {
                            sID = CHaStrHandle.StrTrim(oFld.Value);
                            pRec.Item(1).Value = sID;
                            pSelTable.AppendRecord(pRec);
                        }

                    } while (pCBTable.RecSkip(1, 1));
                }
                return;

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                pRec = null;

                if (pCBTable != null)
                    pCBTable.Reset();
                pCBTable = null;

                if (pSelTable != null)
                    pSelTable.Reset();
                pSelTable = null;
            }
        }

        /// <summary>
        /// Buffers pGeometry by rDistance with GetBuffer and returns a non-recycling cursor of the
        /// features that intersect the buffer and match sFilter. Exceptions are traced and give
        /// null.
        /// </summary>
        static public async Task<RowCursor> WithinDistanceFeatures(FeatureClass pFeatureClass,
                                                             Geometry pGeometry, double rDistance,
                                                             bool bUpdatable, string sFilter)
        {
            RowCursor returnValue = null;

            try
            {
                Geometry pBuffer = await CHaCommonMapUtl.GetBuffer(pGeometry, rDistance);

                // When the buffer is not a MapPoint, SpatialSearchFeaturesEx uses it unchanged
                // with Intersects; the tolerance 3 matters only for a point.
                returnValue = await SpatialSearchFeaturesEx(pFeatureClass, pBuffer,
                                                      SpatialRelationship.Intersects, false, sFilter,
                                                      bUpdatable, 3);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
             return returnValue;
        }

        /// <summary>
        /// Counts the features WithinDistanceFeatures would return, using GetCount on the buffered
        /// shape. Exceptions from GetBuffer reach the caller; those thrown during the count are
        /// reported and give 0.
        /// </summary>
        static public async Task<int> WithinDistanceFeaturesCount(FeatureClass pFeatureClass,
                                                            Geometry pGeometry, double rDistance,
                                                            string sFilter)
        {
            Geometry pBuffer = await CHaCommonMapUtl.GetBuffer(pGeometry, rDistance);

            return await SpatialSearchFeaturesCount(pFeatureClass, pBuffer,
                                                  SpatialRelationship.Intersects, sFilter);
        }

        static public RowCursor GetClosestFeatureCursor(FeatureClass pFeatureClass,
                                                      double rTolence, Geometry pProximityShape, bool bUpdatable)
        {
            return null;
        }

        /// <summary>
        /// Convenience overload that discards the distance.
        /// </summary>
        static public Feature GetClosestFeature(RowCursor pFeatureCursor, Geometry pProximityShape)
        {
            double rDist = -1;  //Unused
            return GetClosestFeature(pFeatureCursor, pProximityShape, out rDist);

        }

        /// <summary>
        /// Reads the rest of the cursor and returns the feature nearest pProximityShape, with its
        /// distance in rDist. It returns null with rDist -1 when the proximity shape is null or the
        /// first row is missing. Each shape is projected into the proximity shape's spatial
        /// reference before Distance is measured. Because the best row is held while the cursor
        /// moves on, the cursor should be non-recycling. Example: distances 5, 3, 3 return the
        /// second feature with rDist 3, since only a strictly smaller distance replaces the best.
        /// </summary>
        static public Feature GetClosestFeature(RowCursor pFeatureCursor,
                                                 Geometry pProximityShape, out double rDist)
        {
            Feature returnValue = null;

            Geometry pShape = null;
            rDist = -1;

            try
            {
                Feature pCurrBestFeature = null;
                Feature pFeature = null;


                if (pProximityShape == null)
                {
                    return returnValue;
                }

                pFeatureCursor.MoveNext();

                pFeature = (Feature)pFeatureCursor.Current;

                if (pFeature != null)
                {
                    pShape = pFeature.GetShape();
                    // A null or empty first shape ends the search with null, and rDist stays -1.
                    if ((pShape == null || pShape.IsEmpty))                   //empty?
                    {
                        return null;
                    }                   
                    // Projecting first makes Distance compare both shapes in one coordinate
                    // system, so the result is in the proximity shape's units.
                    pShape = CHaGeometry.Project(pShape, pProximityShape.SpatialReference);

                    rDist = GeometryEngine.Instance.Distance(pProximityShape, pShape);

                    pCurrBestFeature = pFeature;

                    pFeatureCursor.MoveNext();
                    pFeature = (Feature)pFeatureCursor.Current;

                    while (pFeature != null)
                    {
                        pShape = null;
                        pShape = pFeature.GetShape();
                        // Empty later shapes are skipped; the cursor is advanced before continue,
                        // otherwise the loop would test the same row again.
                        if ((pShape == null || pShape.IsEmpty))
                        {
                            pFeatureCursor.MoveNext();
                            pFeature = (Feature)pFeatureCursor.Current;
                            continue;             //ignore empty 
                        }

                        pShape = CHaGeometry.Project(pShape, pProximityShape.SpatialReference);

                        double rTmpDist = GeometryEngine.Instance.Distance(pProximityShape, pShape);

                        // Strict less-than keeps the earliest feature when distances tie.
                        if (rTmpDist < rDist)
                        {
                            rDist = rTmpDist;
                            pCurrBestFeature = pFeature;
                        }
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;

                    }
                }

                returnValue = pCurrBestFeature;

                return returnValue;

            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Get Closest Feature: " + ex.ToString(),
                           CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                           MsgBoxStyle.Information);
            }
            finally
            {
                pShape = null;
            }
            return returnValue;

        }

        static public int GetClosestFeatureIndex(RowCursor pFeatureCursor,
                                                       Geometry pProximityShape)
        {
            return 0;
        }

        static public RowCursor GetClosest3Objects(Geometry pGeometry, RowCursor pFeatureCursor, FeatureClass pFeatureClass, double rDist)
        {

            RowCursor returnValue = null;

            return returnValue;
        }

        /// <summary>
        /// Copies the current map selection into the CB tables: element types 0 to 4 go to the CB
        /// node table and type 5 to the CB link table. Types without a cursor are passed over. It
        /// returns true once all types are processed and false when there is no focus map.
        /// </summary>
        static public  async Task<bool> PopulateSelectedCBTables()
        {
            bool returnValue = false;

            returnValue = false;

            Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null)
            {
                return returnValue;
            }

            int nTable;

            for (int I = 0; I <= 5; I++)
            {
                RowCursor pFeatureCursor = await GetSelectedFeatureCursor(pMap, I, false, false);

                if (I == 5)
                {
                    nTable = GlobalEnum.TableInfo.TableInfoCBLink;
                }
                else
                {
                    nTable = GlobalEnum.TableInfo.TableInfoCBNode;
                }

                // The node table is emptied only for type 0 and the link table only for type 5.
                // Node types 1 to 4 therefore merge into what type 0 wrote instead of replacing
                // it.
                bool bResetFile = I == 0 | I == 5;
                if (pFeatureCursor != null)
                {
                    await FCursor2CBTable(pFeatureCursor, CHaXDBSrv.Instance.GetTablePath(nTable), bResetFile,
                                       false, 0, -1);
                    pFeatureCursor.Dispose();
                }
            } //loop

            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Writes the value at field index nShapeIndex of each cursor row into field 1 of sTable,
        /// and nType into field 2 when bFillType is set. With bResetFile the table is emptied first
        /// and every ID is appended. Without it, an ID already in the table has its record updated
        /// and a new ID is appended, so repeated IDs are not added twice. Rows whose value converts
        /// to an empty string are skipped. It returns false when the table, the blank record or the
        /// cursor is missing.
        /// </summary>
        static public async Task<bool> FCursor2CBTable(RowCursor pFeatureCursor, string sTable, bool bResetFile, bool bFillType, int nType, int nShapeIndex)
        {
            bool returnValue = false;

            XDBTable oTable = null;

            HnRecord oRec = new HnRecord();

            try
            {
                returnValue = false;

                oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);

                bool bOk = oTable != null;

                // The single & evaluates both operands; the table is emptied only when it opened
                // and bResetFile is set.
                if (bOk & bResetFile)
                {
                    oTable.Zap(1, 0);
                }

                if (bOk)
                {
                    bOk = oTable.BlankRecord(oRec);
                }

                if (bOk == false)
                {
                    return false;
                }

                if (pFeatureCursor == null)
                {
                    return false;
                }

                // A negative index means the default field index 2, the position this class reads
                // IDs from elsewhere; PopulateSelectedCBTables and CleanTable pass -1.
                if (nShapeIndex < 0)
                {
                    nShapeIndex = 2;
                }

                // The cursor is read on the QueuedTask thread; the table is opened before the task
                // starts and written to from inside it.
                await QueuedTask.Run(() =>
                {
                    string sID;
                    Feature pFeature;

                    while (pFeatureCursor.MoveNext())
                    {
                        using (pFeature = (Feature)pFeatureCursor.Current)
                        {
                            // Convert.ToString turns a null or DBNull field into an empty string,
                            // which the length check then skips.
                            sID = Convert.ToString(pFeature[nShapeIndex]);
                            if (sID.Length > 0)
                            {

                                oRec.Item(1).Value = sID;
                                if (bFillType)
                                {
                                    oRec.Item(2).Value =  nType;
                                }

                                // Without a reset, RecSeek decides between updating the existing
                                // record and appending, which keeps the merged node types free of
                                // duplicate IDs.
                                if (bResetFile == false)
                                {
                                    if (oTable.RecSeek(sID, 1))
                                    {
                                        oTable.UpdateRecord(oRec, true, false, false);
                                    }
                                    else
                                    {
                                        oTable.AppendRecord(oRec);
                                    }
                                }
                                else
                                {
                                    oTable.AppendRecord(oRec);
                                }
                            }
                        }
                    }  //end while 

                    returnValue = bOk;
                } );

                return returnValue;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                oRec = null;
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
            return returnValue;
        }

        //by infoworks
         public static string GetSelectionIDString(bool bIsNode)
        {
            // Builds a where clause matching every row marked SELECTED=1 in the Mapss node or link
            // table. Example: IDs A and B'C give MOID='A' or MOID='B''C'. It returns an empty
            // string when no row is marked, the table cannot be opened, or an exception is traced.
            string returnValue = "";

            int nTableType;

            if (bIsNode)
            {
                nTableType = GlobalEnum.TableInfo.TableInfoMapssNd;
            }
            else
            {
                nTableType = GlobalEnum.TableInfo.TableInfoMapssLk;
            }

            XDBTable pTable = null;

            try
            {
                HnRecSet oSet = new HnRecSet();
                int nRecords;
                int I;
                string sFilter = "";

                pTable = CHaXDBSrv.Instance.OpenTableEx(nTableType, -999, -999);

                if (pTable == null)
                {
                    return "";
                }

                nRecords = pTable.Query("SELECTED=1", "", oSet, 1, true);

                if (nRecords > 0)
                {
                    for (I = 1; I <= nRecords; I++)
                    {
                        if (I == 1)
                        {
                            sFilter = "MOID='" + CHaStrHandle.StrTrim(oSet.Item(I).Item(1).Value)?.Replace("'", "''") + "'";
                        }
                        else
                        {
                            sFilter = sFilter + " or MOID='" + CHaStrHandle.StrTrim(oSet.Item(I).Item(1).Value)?.Replace("'", "''") + "'";
                        }
                    }
                    returnValue = sFilter;
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                pTable = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the same kind of OR-joined MOID clause from every record of the ANode or ALink
        /// table, reading field 1 of each and doubling quotes. It returns an empty string when the
        /// table is missing or has no first record.
        /// </summary>
        static public string GetDomainIDString(bool bIsNode)
        {
            string returnValue = "";

            int nTableType;

            if (bIsNode)
            {
                nTableType = GlobalEnum.TableInfo.TableInfoANode;
            }
            else
            {
                nTableType = GlobalEnum.TableInfo.TableInfoALink;
            }

            XDBTable pTable = null;

            try
            {
                string sFilter = "";

                pTable = CHaXDBSrv.Instance.OpenTableEx(nTableType, -999, -999);

                if (pTable == null)
                {
                    return "";
                }

                if (pTable.RecTop(1))
                {
                    string strID;
                    HnField oFld = new HnField();
                    do
                    {
                        if (pTable.FetchField(1, oFld, false))
                        {
                            strID = CHaStrHandle.StrTrim(oFld.Value)?.Replace("'", "''");
                            if (sFilter.Length < 1)
                            { sFilter = "MOID='" + strID + "'"; }
                            else
                            { sFilter = sFilter + " or MOID='" + strID + "'"; }
                        }
                    } while (pTable.RecSkip(1, 1));
                    returnValue = sFilter;   
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (pTable != null)
                    pTable.Reset();
                pTable = null;
            }
            return returnValue;
        }

         public static bool HasSelection()
        {
            return false;
        }
        /// <summary>
        /// Clears the active map's selection and the event graphics, and redraws the active view
        /// when bRefresh is set. The work is queued without being awaited, and ResetSelection
        /// queues a task of its own, so the method returns before any of it is done.
        /// </summary>
        public static void ClearMap(bool bRefresh)
        {
            QueuedTask.Run(() =>
            {
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();

                ResetSelection(false);

                CHaMapBaseSrv.Instance.ClearEventGeometry();

                if (bRefresh)
                {
                    MapView.Active.Redraw(true);
                }
                return;
            });
        }

        //refine the old B4_UpdateToIcons
         static public bool UpdateDspValues(RowCursor pFeatureCursor, int nHighlightColor, bool bForceStore, XDBTable oCBTable)
        {
            // Walks the cursor from its first row and appends each row's ID (field index 2) to
            // oCBTable when RecSeek does not find it there, so the table gains no duplicates. It
            // returns false for a null or empty cursor and true after the walk. With a null table,
            // or one whose blank record fails, the rows are walked but nothing is written.
            // Exceptions are traced and give false.
            bool returnValue = false;

            try
            {
                returnValue = false;

                if (pFeatureCursor == null)
                {
                    return returnValue;
                }

                // This first MoveNext positions the cursor on its first row; an empty cursor
                // returns false before any table work.
                if(pFeatureCursor.MoveNext()==false)
                {
                return returnValue;
                }
                bool bOk = false;
                HnRecord oRec = new HnRecord();

                if (oCBTable != null)
                {
                    bOk = oCBTable.BlankRecord(oRec);
                }

                string sID;
                Row pFeature = pFeatureCursor.Current;

                while (pFeature != null)
                {
                    if (bOk)
                    {
                        sID = Convert.ToString(pFeature[2]);        //2.13

                        if (oCBTable.RecSeek(sID, 1) == false)
                        {
                            oRec.Item(1).Value = sID;
                            oCBTable.AppendRecord(oRec);
                        }
                    }

                    // The loop moves on with MoveNext and re-reads Current, ending when Current is
                    // null.
                    pFeatureCursor.MoveNext();
                    pFeature = pFeatureCursor.Current;
                }  //end while 

                returnValue = true;

                return returnValue;

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return returnValue;
        }

        static public FeatureClass GetSelectionFeatureClass(string sLayer)
        {
            return null;
        }

        /// <summary>
        /// Empties both CB tables, nodes first; the hot-select methods call this before a pick so
        /// the tables hold only that pick's IDs.
        /// </summary>
        static public void ZapCBTable()
        {
            CHaXDBSrv.Instance.ZapTable(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBNode));
            CHaXDBSrv.Instance.ZapTable(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBLink));
        }
        /// <summary>
        /// Returns the shape of the node or link with the given ID from a visible layer of the
        /// active map. It returns null when none is found or when an exception occurs. bIsNode
        /// chooses NetworkTypeNode or NetworkTypeLink as the search type.
        /// </summary>
        static public async Task<Geometry> GetShapeByID(bool bIsNode, string sID)
        {
            Geometry returnValue = null;

            try
            {
                RowCursor pFeatureCursor = null;

                int nType;

                if (bIsNode)
                {
                    nType = CHaBase.NetworkType.NetworkTypeNode;
                }
                else
                {
                    nType = CHaBase.NetworkType.NetworkTypeLink;
                }
                // Passing null as the map makes SelectElementByID use the active view's map.
                Feature pFeature = await SelectElementByID(null, nType, sID,false,false,false);

                if (pFeature != null)
                {
                    returnValue = await CHaLayerSrv.GetShape(pFeature);
                }

                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();

            }
            catch (Exception)
            {
            }

            return returnValue;
        }
        /// <summary>
        /// Switches Pro's current tool to the tool registered under this ID.
        /// </summary>
        static public void ActivateSelect()
        {
            FrameworkApplication.CurrentTool = "NorvaTix_HaGUI_ToolsEdit_SelectElement";
        }

        /// <summary>
        /// Asks the map service to run an element pick. The message data is "hWnd|" with an empty
        /// ID, and the picked ID is read from the service's reply (vaOut); it is empty when the
        /// service gives none.
        /// </summary>
        static public async Task<string> SelectElement2(int nNetworkType, int hWnd)
        {
            string sID = "";

            if (CHaSrvMgr.Instance != null)
            {
                object vaData = hWnd + "|" + sID;
                Refer<object> vaOut = new Refer<object>();
                if (await CHaSrvMgr.Instance.SendCmdMsg((int)CmdMsg.CmdMsgOnSelectElement, "Map Service", vaData, nNetworkType, vaOut))
                    sID = Convert.ToString(vaOut.Value);
            }
            return sID;
        }

        /// <summary>
        /// Draws the features listed in sTable as event graphics, each coloured from its record;
        /// with bReset it clears event graphics and layer selections instead. Layers of the
        /// requested kind are scanned in full. A feature whose ID is in the table is drawn in the
        /// colour from the record's field 2, or UInt16.MaxValue (65535) when that field is blank.
        /// It returns true for an empty table without drawing, and false when the map or table is
        /// missing or an exception is reported.
        /// </summary>
        static public async Task<bool> CBTable2Selection(bool bIsNode, string sTable, bool bReset = false)
        {
            bool returnValue = false;

            XDBTable oTable = null;
            HnField oFld = new HnField();
            RowCursor pFeatureCursor=null;
            try
            {
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();

                if (pMap == null)
                {
                    return returnValue;
                }

                oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
                if (oTable == null)
                {
                    return returnValue;
                }

                // An empty table counts as success and leaves the map untouched, even when bReset
                // is set.
                if (oTable.RecCount() < 1)
                {
                    return true;
                }

                await QueuedTask.Run(async () =>
                {
                    FeatureLayer pFeatureLayer;

                    string sID;
                    Feature pFeature=null;

                    for (int i = 0; i <= 5; i++)   //2.13
                    {
                        if (bIsNode == CHaBase.ModelSrv.IsNodeElm(i))
                        {
                            pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                            if (pFeatureLayer == null) continue;

                            // With bReset nothing is drawn; for each layer of the kind the event
                            // graphics and that layer's selection are cleared.
                            if (bReset)
                            {
                                CHaMapBaseSrv.Instance.ClearEventGeometry();
                                pFeatureLayer.ClearSelection();
                            }
                            else
                            {
                                FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                                if (pFeatureClass != null)
                                {
                                    // One symbol copy per layer is recoloured before each feature
                                    // is drawn, so each drawing takes the colour of the record
                                    // matched for that feature.
                                    CIMSymbol pSym = await CHaRenderer.CopySymbol(CHaSrvRendererBase.Instance.DefaultSymbol(i));
                                    using (pFeatureCursor = pFeatureClass.Search(null, false))
                                    {
                                        while (pFeatureCursor.MoveNext())
                                        {
                                            using (pFeature = pFeatureCursor.Current as Feature)
                                            {
                                                sID = Convert.ToString(pFeature[2]);
                                                if (oTable.RecSeek(sID, 1))
                                                {
                                                    //..Get Colour of current record 
                                                    if (oTable.FetchField(2, oFld, false))
                                                    {
                                                        // A blank colour field falls back to 65535,
                                                        // converted to an int before GetCIMColor2.
                                                        if (oFld.m_bBlank == true)
                                                        {
                                                            pSym.SetColor(CHaRenderer.GetCIMColor2(Convert.ToInt32(UInt16.MaxValue)));
                                                        }
                                                        else
                                                        {
                                                            pSym.SetColor(CHaRenderer.GetCIMColor2(Convert.ToInt32(oFld.Value)));
                                                        }
                                                        await CHaMapBaseSrv.Instance.AddEventGeometry(pFeature.GetShape(), pSym);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    pFeatureClass.Dispose();
                                }
                            }
                        }//next index
                    } //loop
                });
                returnValue = true;

                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(),
                              CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                              MsgBoxStyle.Information);
            }
            finally
            {
                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();
                pFeatureCursor = null;

                if (oTable != null)
                { oTable.Reset(); }
                oTable = null;
            }
            return returnValue;
        }
        /// <summary>
        /// Writes selection marks into the features themselves. For each record of sTable, the ID
        /// in field 1 is looked up with GetFeatureByID; field index 4 is set to 1, field index 5 to
        /// the record's colour or 65535 when blank, and the feature is stored. A progress bar steps
        /// once per record, skipped records included. It returns true for an empty table or after
        /// the walk; exceptions are dropped, and the Visual Basic Err object is checked afterwards
        /// for a message.
        /// </summary>
        static public async Task<bool> CBTable2Selection2(bool bIsNode, string sTable)
        {
            bool returnValue = false;
            XDBTable oTable = null;
            HnField oFld = new HnField();
            string sID = "";
            try
            {
                oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
                if (oTable == null)
                {
                    return returnValue;
                }

                // RecCount(0) is the total for the progress bar; below 1 no bar is shown and the
                // walk is skipped.
                int nTotal = oTable.RecCount(0);
                if (nTotal < 1)
                {
                    returnValue = true;
                }
                else
                {
                    if (nTotal > 0)
                    {
                        //2.13 
                        if (bIsNode)
                            CHaProgressBarSrv.Instance.InitProBar("Updating nodes...", 0, nTotal);
                        else
                            CHaProgressBarSrv.Instance.InitProBar("Updating links...", 0, nTotal);
                    }

                    HnField oField1 = new HnField();
                    HnField oField2 = new HnField();
                    Feature pFeature=null;

                    bool bOk;

                    int nCount = 0;

                    if (oTable.RecTop(1))
                    {
                        do
                        {
                            bOk = oTable.FetchField(1, oFld, false);
                            if (bOk)
                            {
                                sID = CHaStrHandle.StrTrim(oFld.Value);
                                bOk = sID.Length > 0;
                            }
                            if (bOk)
                            {
                                // GetFeatureByID searches only the visible layers of the focus
                                // map, so features on hidden layers are not marked.
                                pFeature = await GetFeatureByID(bIsNode ? CHaBase.NetworkType.NetworkTypeNode : CHaBase.NetworkType.NetworkTypeLink, sID);
                                bOk = pFeature != null;
                            }
                            if (bOk)
                            {
                                pFeature[4] = 1;

                                if (oTable.FetchField(2, oFld, false))
                                {
                                    if (oFld.m_bBlank)
                                    {
                                        pFeature[5] = (int)UInt16.MaxValue;
                                    }
                                    else
                                    {
                                        pFeature[5] = oFld.Value;
                                    }
                                }
                                pFeature.Store();
                            }
                            // The step count moves on even for skipped records, so the bar stays
                            // in line with the record total.
                            nCount = nCount + 1;
                            CHaProgressBarSrv.Instance.StepProBar(nCount);
                        } while (oTable.RecSkip(1, 1));
                    }
                    if (nTotal > 0)
                    { CHaProgressBarSrv.Instance.ResetProBar(); }
                    returnValue = true;
                }
            }
            catch
            {
            }
            if (oTable != null) { oTable.Reset(); }
            if (Information.Err().Number != 0)
            {

                CMsgSrv.SysMsg(Information.Err().Description,
            CHaMsgInfo.MsgType.msgINFO,CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                MsgBoxStyle.Information);

            }
            return returnValue;
        }

        /// <summary>
        /// Rebuilds the CB node or link table from every feature of the element layers. It then
        /// walks a relate of the matching Mapss table with the CB table and deletes the Mapss
        /// records whose related CB field comes back blank. The work runs on the QueuedTask thread.
        /// It returns false when there is no focus map, when a layer is missing, or when a copy
        /// fails, and true after the delete pass; exceptions are reported and the relate is reset
        /// in finally.
        /// </summary>
        static public async Task<bool> CleanTable(bool bIsNode)
        {
            bool returnValue = false;
            XDBRelate oRelate = null;
            HnField oFld = null;
            RowCursor pFeatureCursor = null;

            return await QueuedTask.Run(async () =>
            {
                try
                {
                    returnValue = false;

                    Map pMap = CHaBase.MapSrv.GetAoFocusMap();

                    if (pMap == null)
                    {
                        return returnValue;
                    }

                    //Set main form cursor to hour glass
                    CHaBase.MapSrv.AoApp.SetMouseCursor(2);

                    oFld = new HnField();

                    int nCBTab, nGeoTab;

                    if (bIsNode)
                    {
                        nCBTab = GlobalEnum.TableInfo.TableInfoCBNode;
                        nGeoTab = GlobalEnum.TableInfo.TableInfoMapssNd;
                    }
                    else
                    {
                        nCBTab = GlobalEnum.TableInfo.TableInfoCBLink;
                        nGeoTab = GlobalEnum.TableInfo.TableInfoMapssLk;
                    }

                    // Node kinds are element types 0 to 4 and links are type 5. The node table is
                    // emptied only before type 0, so types 1 to 4 merge into it.
                    if (bIsNode)        //2.14  'CB for nodes ... and links 
                    {
                        for (int i = 0; i <= 4; i++)      //2.13
                        {
                            FeatureLayer pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, i);

                            // A missing layer returns false at once, leaving the CB table rebuilt
                            // only from the types already copied.
                            if (pFeatureLayer == null)
                            {
                                return returnValue;
                            }
                            FeatureClass pFeatureClass = pFeatureLayer.GetFeatureClass();
                            pFeatureCursor = pFeatureClass.Search(null, false);

                            if (await FCursor2CBTable(pFeatureCursor, CHaXDBSrv.Instance.GetTablePath(nCBTab), i == 0, false, 0, -1) == false)
                            {
                                return returnValue;
                            }

                            if (pFeatureCursor != null)
                                pFeatureCursor.Dispose();
                        }
                    }
                    else               //2.14  'CB for nodes ... and links
                    {
                        for (int i = 5; i <= 5; i++)
                        {
                            FeatureLayer pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, i);

                            if (pFeatureLayer == null)                                                                      //no records for Table 
                            {
                                return returnValue;
                            }
                            FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                            pFeatureCursor = pFeatureClass.Search(null, false);

                            // true empties the CB link table before type 5 is copied in, so it
                            // holds only the current link IDs.
                            if (await FCursor2CBTable(pFeatureCursor, CHaXDBSrv.Instance.GetTablePath(nCBTab), true, false, 0, -1) == false)
                            {     //Convert a Cursor to table
                                return returnValue;
                            }

                            if (pFeatureCursor != null)
                                pFeatureCursor.Dispose();
                        }
                    }

                    // The Mapss table is file 1 of the relate and the CB table is file 2. For each
                    // file 1 record, the walk reads field 1 of file 2.
                    oRelate = CHaXDBSrv.Instance.GetDBRelate();

                    bool bOk = oRelate != null;

                    if (bOk)
                    { bOk = oRelate.AddFile(CHaXDBSrv.Instance.GetTablePath(nGeoTab), -999, -999, -999, "", "", ""); }

                    if (bOk)
                    { bOk = oRelate.AddFile(CHaXDBSrv.Instance.GetTablePath(nCBTab), 105, -999, -999, "", "", ""); }


                        if (bOk)
                    {
                        bOk = oRelate.Top();
                    }

                    if (bOk)
                    {
                        do
                        {
                            bOk = oRelate.FetchField(2, 1, oFld, false);
                            if (bOk && oFld.m_bBlank == true)
                            {
                                // A blank related field deletes the current file 1 record, with
                                // the pack mode set to always.
                                oRelate.DeleteRec(1, DBConst.XDBTablePack.XDBTablePackAlways);
                            }
                        } while (oRelate.Skip(1));
                    }
                    //2.14 
                    returnValue = true;
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_Clean_Table + ex.ToString(),
                                   CHaMsgInfo.MsgType.msgINFO, CHaMsgInfo.MsgPlace.msgSTATUSBAR | CHaMsgInfo.MsgPlace.mgsEVENTLOG,
                                   MsgBoxStyle.Information);
                }
                finally
                {
                    if (oRelate != null)
                        oRelate.Reset();
                    oRelate = null;
                    oFld = null;

                    if (pFeatureCursor != null)
                        pFeatureCursor.Dispose();
                }
                return returnValue;

            });


        }
       
        #endregion


    }

}
