/*
 * An abstract map service for an ArcGIS Pro add-in that fronts several helper objects: hot
 * selection, link digitizing, the active element and the renderer. Its wrapper properties and
 * methods return a fixed default, or do nothing, while the matching helper field is null. It keeps
 * temporary overlay graphics in a locked list of disposables, which ClearEventGeometry disposes
 * and empties. It also loads, reorders and re-points element layers from the project's Map
 * geodatabase, and builds new geodatabases and feature classes through geoprocessing tools. Most
 * map and layer work is wrapped in QueuedTask.Run, and the "Ex" overlay helpers expect their
 * caller to be on that thread already.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Core.Geoprocessing;


using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;

using Microsoft.VisualBasic;

using Obvebex.Common.Interfaces;
using Obvebex.Common.Core.Classes;

using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.Common.Core.Forms;
using Obvebex.DataAccess;
using Obvebex.Common.Core.Properties;


namespace Obvebex.Common.Core
{
    public abstract partial class CHaMapBaseSrv : CHaSrv
    {

        /// <summary>
        /// Application object that ResetDisplay reads, through Instance, to get the focus map;
        /// assigned through AoApp.
        /// </summary>
        protected IHaApplication m_pAoApp=null;
        /// <summary>
        /// Kinds of 2D model features; Get2DLayerName turns each into a feature class name inside
        /// 2D.gdb, and TDTypeCeiling gets no name there.
        /// </summary>
        private enum TDType
        {
            // 2D type
            TDTypeSimulationPolygon,
            TDTypeRoughnessPolygon,
            TDTypeMeshPolygon,
            TDTypePorousPolygon,
            TDTypeVoidPolygon,
            TDTypeICPolygon,
            TDTypeInfilICPolygon,
            TDTypeInfiltrationPolygon,
            TDTypeBoundaryPolyline,
            TDTypeBreakPolyline,
            TDTypePorousWallPolyline,
            TDTypeSourcePoint,
            TDTypeResultPolygon,
            TDTypeResultLine,
            TDTypeResultPoint,
            TDTypeInfilSurfacePolygon,
            TDTypeSubcatchmentPolygon,
            TDTypeCeiling
        }
        protected System.IDisposable m_pOverlayObject = null;
        /// <summary>
        /// Backing store for SelectShape; while it is null the getter returns 0 and the setter
        /// drops the value.
        /// </summary>
        protected CHaMapSettings m_oMapSettings;
        /// <summary>
        /// Hot-select helper behind all the Select* methods; when null they do nothing and return
        /// false, "" or null.
        /// </summary>
        protected CHaSrvHotSelect m_oSrvHotSelect = null;

        public string ConnectionDriver { get; protected set; }
        /// <summary>
        /// Read by IsMapPrjReady; nothing in this class sets it, so it stays false unless a derived
        /// class changes it.
        /// </summary>
        protected bool m_bMapPrjReady = false;

        /// <summary>
        /// Active element record whose fields back the ActElm* properties; a null value makes them
        /// return their defaults.
        /// </summary>
        protected CHaActElm m_oActElm = null;
        /// <summary>
        /// Link digitizing state behind the DigiLink* properties and methods.
        /// </summary>
        protected CHaDigitizeLink m_oDigitizeLink = null;
        /// <summary>
        /// Renderer helper that supplies highlight colour, arrow size, point highlighting and the
        /// show-inactive flag.
        /// </summary>
        protected CHaSrvRendererBase m_oSrvRenderer = null;
        protected CHaGeoDBSyncBaseSrv m_oSrvGeodatabaseSync = null;
        protected bool m_bSewerInterface = false;
        protected int m_nMapDBVersion = 0;

        public bool SuspendCallBack { get; set; }


        #region Public properties
        /// <summary>
        /// Returns the registered map service cast to this type; it is null when CHaBase.MapSrv is
        /// null.
        /// </summary>
        public static CHaMapBaseSrv Instance
        {
            get { return (CHaMapBaseSrv)CHaBase.MapSrv; }
        }
        public IHaApplication AoApp
        {
            get { return m_pAoApp; }
            set { m_pAoApp = value; }
        }

        public override string SrvName
        {
            get
            {
                return "Map Service";
            }
            // Assignments are ignored, so the name always reads "Map Service".
            set { }
        }
        public override int SrvType
        {
            get { return 0; }
            // The setter discards the value, so SrvType always reads 0.
            set
            {

            }
        }

        public int SelectShape
        {
            get {
                if (m_oMapSettings != null)
                {
                    return m_oMapSettings.m_nSelectShape;
                }
                return 0;
            }
            set {
                if (m_oMapSettings != null)
                {
                    m_oMapSettings.m_nSelectShape= value;
                }
            }
        }

        public bool IsMapPrjReady
        {
            get { return m_bMapPrjReady; }
        }

        public CHaActElm ActiveElement
        {
            // Gives back the shared m_oActElm object itself, so changes made through the result
            // show up in the ActElm* properties.
            get {CHaActElm oActElm = null; if (m_oActElm != null){ oActElm = m_oActElm;} return oActElm; }
        }
        public bool DigiLinkWaitingFirstPoint
        {
            // Reads true when there is no digitize link, so callers treat a missing link as
            // waiting for the first point.
            get { bool bWaitingForFirstPoint = false; bWaitingForFirstPoint = true; if (m_oDigitizeLink != null) { bWaitingForFirstPoint = m_oDigitizeLink.m_bWaitingForFirstPoint; } return bWaitingForFirstPoint; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_bWaitingForFirstPoint = value; } }
        }
        public int DigiLinkFromNodeType
        {
            // Each DigiLink* property forwards to the same field of m_oDigitizeLink; with no link
            // the getters return 0, "", -1 or false, and the setters drop the value.
            get { int nFromNodeType = 0; if (m_oDigitizeLink != null) { nFromNodeType = m_oDigitizeLink.m_nFromNodeType; } return nFromNodeType; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_nFromNodeType = value; } }
        }
        public string DigiLinkFromNodeID
        {
            get { string sFromNodeID=""; if (m_oDigitizeLink != null) { sFromNodeID = m_oDigitizeLink.m_sFromID; } return sFromNodeID; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_sFromID = value; } }
        }
        public string DigiLinkToNodeID
        {
            get { string sToNodeID = ""; if (m_oDigitizeLink != null) { sToNodeID = m_oDigitizeLink.m_sToID; } return sToNodeID; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_sToID = value; } }
        }
        public int DigiLinkNextNodeIDType
        {
            // -1 is the value returned when there is no link, which is distinct from any type
            // number the link may store.
            get { int nNextNodeIDType= -1; if (m_oDigitizeLink != null) { nNextNodeIDType = m_oDigitizeLink.m_nNextNodeIDType; } return nNextNodeIDType; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_nNextNodeIDType = value; } }
        }
        public bool DigiLinkDigitizing
        {
            get { bool bDigitizing = false; if (m_oDigitizeLink != null) { bDigitizing = m_oDigitizeLink.m_bDigitizing; } return bDigitizing; }
            set { if (m_oDigitizeLink != null) { m_oDigitizeLink.m_bDigitizing = value; } }
        }
        public string ActElmID
        {
            // The ActElm* properties read and write fields of m_oActElm; with no active element
            // the ID reads "", the type -1 and the shape null.
            get { string sID = ""; if (m_oActElm != null) { sID = m_oActElm.m_sID; } return sID; }
            set { if (m_oActElm != null) { m_oActElm.m_sID = value; } }
        }
        public int ActElmType
        {
            get { int nType = -1; if (m_oActElm != null) { nType = m_oActElm.m_nType; } return nType; }
            set { if (m_oActElm != null) { m_oActElm.m_nType = value; } }
        }
        public Geometry ActElmShape
        {
            get { Geometry oShape = null; if (m_oActElm != null) { oShape = m_oActElm.m_oShape; } return oShape; }
            set { if (m_oActElm != null) { m_oActElm.m_oShape = value; } }
        }
        public int ActElmSelectFilter
        {
            // Without an active element the filter reads NetworkTypeAll, so selection is not
            // narrowed to any one network type.
            get { int nActSelectFilter = CHaBase.NetworkType.NetworkNone; nActSelectFilter = CHaBase.NetworkType.NetworkTypeAll; if (m_oActElm != null) { nActSelectFilter = m_oActElm.m_nActSelectFilter; } return nActSelectFilter; }
            set { if (m_oActElm != null) { m_oActElm.m_nActSelectFilter = value; } }
        }
        public int PointHighlightingSymbol
        {
            // The three point-highlighting properties forward to m_oSrvRenderer and read 0 when no
            // renderer is set.
            get { int nPointHighlightingSymbol = 0; if (m_oSrvRenderer != null) { nPointHighlightingSymbol = m_oSrvRenderer.m_nPointHighlightingSymbol; } return nPointHighlightingSymbol; }
            set { if (m_oSrvRenderer != null) { m_oSrvRenderer.m_nPointHighlightingSymbol = value; } }
        }
        public int PointHighlightingColor
        {
            get { int nPointHighlightingSymbol = 0; if (m_oSrvRenderer != null) { nPointHighlightingSymbol = m_oSrvRenderer.m_nPointHighlightingColor; } return nPointHighlightingSymbol; }
            set { if (m_oSrvRenderer != null) { m_oSrvRenderer.m_nPointHighlightingColor = value; } }
        }
        public double PointHighlightingSize
        {
            get { double nPointHighlightingSize = 0; if (m_oSrvRenderer != null) { nPointHighlightingSize = m_oSrvRenderer.m_rPointHighlightingSize; } return nPointHighlightingSize; }
            set { if (m_oSrvRenderer != null) { m_oSrvRenderer.m_rPointHighlightingSize = value; } }
        }

        public CHaMapSettings MapSettings
        {
            get { return m_oMapSettings; }
        }
        public bool ShowInactiveElmements
        {
            // False when there is no renderer, so inactive elements count as hidden by default.
            get { bool bShowInhative = false; if (m_oSrvRenderer != null) { bShowInhative = m_oSrvRenderer.m_bShowInactive; } return bShowInhative; }
        }
        public bool IsSewerInterface
        {
            get { return m_bSewerInterface; }
            set { m_bSewerInterface = value; }
        }
        public override bool IsValid()
        {
            bool bReturn = false;
            try
            {
                if (this == null)
                {
                    return bReturn;
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return bReturn;
        }
        #endregion



        #region Public Functions


        /// <summary>
        /// Returns null when no map view is active, so callers must check before using the map.
        /// </summary>
        public ArcGIS.Desktop.Mapping.Map GetAoFocusMap()
        {
            ArcGIS.Desktop.Mapping.Map pFocusMap = null;
            if (ArcGIS.Desktop.Mapping.MapView.Active != null)
            {
                pFocusMap = ArcGIS.Desktop.Mapping.MapView.Active.Map;
            }
            return pFocusMap;
        }

        /// <summary>
        /// Handles returned by AddOverlay; each live overlay stays on screen until its handle is
        /// disposed, which ClearEventGeometry does for all of them. Every access is locked because
        /// adds and clears can come from different threads.
        /// </summary>
        protected IList<System.IDisposable> m_lstOverlayObjs = new List<System.IDisposable>();

        /// <summary>
        /// Adds a point overlay to mapView; with no symbol it builds a red star of size 10. A given
        /// symbol must be a CIMPointSymbol, because the as-cast yields null for other symbol types
        /// and MakeSymbolReference then fails.
        /// </summary>
        private async Task AddPointToMapOverlay(ArcGIS.Core.Geometry.MapPoint point, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym=null)
        {

            ArcGIS.Core.CIM.CIMPointSymbol pointSymbol = null;
            if (pSym == null)
            {
                // The default symbol is built on the MCT, since SymbolFactory calls need that
                // thread; the method awaits it before the reference is made.
                await QueuedTask.Run(() => {
                    // Create the point symbol...
                    pointSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPointSymbol(
                        ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, 10, ArcGIS.Desktop.Mapping.SimpleMarkerStyle.Star);
                });
            }
            else
            {
                pointSymbol = pSym as ArcGIS.Core.CIM.CIMPointSymbol;
            };

            // Get the default point symbol reference...
 
            ArcGIS.Core.CIM.CIMSymbolReference pointSymbolReference = pointSymbol.MakeSymbolReference();
            // The overlay is added on the MCT as well, and the handle is stored under the list
            // lock so ClearEventGeometry can remove it later.
            await QueuedTask.Run(() =>
            {
                lock (m_lstOverlayObjs)
                {
                    m_lstOverlayObjs.Add(ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, point, pointSymbolReference));
                }
            });
        }
        /// <summary>
        /// Same result as AddPointToMapOverlay without any QueuedTask hops, so it must be called
        /// from code already running on the MCT, as AddEventGeometryEx is meant to be.
        /// </summary>
        private void AddPointToMapOverlayEx(ArcGIS.Core.Geometry.MapPoint point, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {

            ArcGIS.Core.CIM.CIMPointSymbol pointSymbol = null;
            if (pSym == null)
            {
                // Create the point symbol...
                pointSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPointSymbol(
                    ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, 10, ArcGIS.Desktop.Mapping.SimpleMarkerStyle.Star);
            }
            else
            {
                pointSymbol = pSym as ArcGIS.Core.CIM.CIMPointSymbol;
            };

            // Get the default point symbol reference...

            ArcGIS.Core.CIM.CIMSymbolReference pointSymbolReference = pointSymbol.MakeSymbolReference();
            lock (m_lstOverlayObjs)
            {
                m_lstOverlayObjs.Add(ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, point, pointSymbolReference));
            }
        }

        private async Task AddPolylineToMapOverlay(ArcGIS.Core.Geometry.Polyline pLine, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            ArcGIS.Core.CIM.CIMLineSymbol pLineSymbol = null;
            if (pSym == null)
            {
                await QueuedTask.Run(() =>
                {
                    pLineSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructLineSymbol(ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, 2.0, ArcGIS.Desktop.Mapping.SimpleLineStyle.Solid);
                });
            }
            else
            {
                pLineSymbol = pSym as ArcGIS.Core.CIM.CIMLineSymbol;
            };
            ArcGIS.Core.CIM.CIMSymbolReference pLineSymRef = pLineSymbol.MakeSymbolReference();
            await QueuedTask.Run(() =>
            {
                lock (m_lstOverlayObjs)
                {
                    var ioOverlayObject = ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, pLine, pLineSymRef);
                    m_lstOverlayObjs.Add(ioOverlayObject);
                }
            });
        }
        /// <summary>
        /// Synchronous polyline version; the caller must already be on the MCT for the symbol and
        /// overlay calls.
        /// </summary>
        private void AddPolylineToMapOverlayEx(ArcGIS.Core.Geometry.Polyline pLine, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            ArcGIS.Core.CIM.CIMLineSymbol pLineSymbol = null;
            if (pSym == null)
            {
                    pLineSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructLineSymbol(ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, 2.0, ArcGIS.Desktop.Mapping.SimpleLineStyle.Solid);
            }
            else
            {
                pLineSymbol = pSym as ArcGIS.Core.CIM.CIMLineSymbol;
            };
            ArcGIS.Core.CIM.CIMSymbolReference pLineSymRef = pLineSymbol.MakeSymbolReference();
            lock (m_lstOverlayObjs)
            {
                var ioOverlayObject = ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, pLine, pLineSymRef);
                m_lstOverlayObjs.Add(ioOverlayObject);
            }
        }



        /// <summary>
        /// Polygon version: default red diagonal-cross fill built on the MCT; a passed symbol must
        /// be a CIMPolygonSymbol for the reference to be made.
        /// </summary>
        private async Task AddPolygonToMapOverlay(ArcGIS.Core.Geometry.Polygon pPolygon, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            ArcGIS.Core.CIM.CIMPolygonSymbol pPolygonSymbol=null;
            if (pSym == null)
            {
                await QueuedTask.Run(() =>
                {
                    pPolygonSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPolygonSymbol(ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, ArcGIS.Desktop.Mapping.SimpleFillStyle.DiagonalCross);
                });
            }
            else
            {
                pPolygonSymbol= pSym as ArcGIS.Core.CIM.CIMPolygonSymbol;
            }
            ArcGIS.Core.CIM.CIMSymbolReference pLineSymRef = pPolygonSymbol.MakeSymbolReference();
            await QueuedTask.Run(() =>
            {
                lock (m_lstOverlayObjs)
                {
                    var ioOverlayObject = ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, pPolygon, pLineSymRef);
                    m_lstOverlayObjs.Add(ioOverlayObject);
                }
            });
        }
        /// <summary>
        /// Synchronous polygon version for callers already on the MCT.
        /// </summary>
        private void AddPolygonToMapOverlayEx(ArcGIS.Core.Geometry.Polygon pPolygon, ArcGIS.Desktop.Mapping.MapView mapView, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            ArcGIS.Core.CIM.CIMPolygonSymbol pPolygonSymbol = null;
            if (pSym == null)
            {
                pPolygonSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPolygonSymbol(ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB, ArcGIS.Desktop.Mapping.SimpleFillStyle.DiagonalCross);
            }
            else
            {
                pPolygonSymbol = pSym as ArcGIS.Core.CIM.CIMPolygonSymbol;
            }
            ArcGIS.Core.CIM.CIMSymbolReference pLineSymRef = pPolygonSymbol.MakeSymbolReference();
            lock (m_lstOverlayObjs)
            {
                var ioOverlayObject = ArcGIS.Desktop.Mapping.MappingExtensions.AddOverlay(mapView, pPolygon, pLineSymRef);
                m_lstOverlayObjs.Add(ioOverlayObject);
            }
        }
        /// <summary>
        /// Draws pGeometry as a temporary overlay on the active map view and returns the same
        /// geometry, or null when the input is null or any step throws. Exceptions are swallowed,
        /// so a null result is the only sign of failure.
        /// </summary>
        public async Task<ArcGIS.Core.Geometry.Geometry> AddEventGeometry(ArcGIS.Core.Geometry.Geometry pGeometry, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            if (pGeometry == null)
                return null;
            ArcGIS.Core.Geometry.Geometry returnValue = null;
            try
            {
                // Only Point, Polyline and Polygon get an overlay; any other geometry type, such
                // as a multipoint or envelope, draws nothing but is still returned as success.
                if(pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Point)
                {
                    await AddPointToMapOverlay((ArcGIS.Core.Geometry.MapPoint)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                else if(pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Polyline)
                {
                    await AddPolylineToMapOverlay((ArcGIS.Core.Geometry.Polyline)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                else if(pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Polygon)
                {
                    await AddPolygonToMapOverlay((ArcGIS.Core.Geometry.Polygon)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                // Reached only when the chosen helper finished without throwing.
                returnValue = pGeometry;
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        /// <summary>
        /// Synchronous twin of AddEventGeometry that calls the Ex helpers; it has the same null and
        /// exception rules and must run on the MCT.
        /// </summary>
        public ArcGIS.Core.Geometry.Geometry AddEventGeometryEx(ArcGIS.Core.Geometry.Geometry pGeometry, ArcGIS.Core.CIM.CIMSymbol pSym = null)
        {
            if (pGeometry == null)
                return null;
            ArcGIS.Core.Geometry.Geometry returnValue = null;
            try
            {
                if (pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Point)
                {
                    AddPointToMapOverlayEx((ArcGIS.Core.Geometry.MapPoint)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                else if (pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Polyline)
                {
                    AddPolylineToMapOverlayEx((ArcGIS.Core.Geometry.Polyline)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                else if (pGeometry.GeometryType == ArcGIS.Core.Geometry.GeometryType.Polygon)
                {
                    AddPolygonToMapOverlayEx((ArcGIS.Core.Geometry.Polygon)pGeometry, ArcGIS.Desktop.Mapping.MapView.Active, pSym);
                }
                returnValue = pGeometry;
 
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        /// <summary>
        /// The feature layer of the map whose feature class is the named table (case ignored), with
        /// that class; null when none. Only visible layers when bVisibleOnly; nGeoType > 0 also
        /// matches the shape type. Runs on the MCT.
        /// </summary>
        public Layer GetLayerByTable(Map pMap, string sTable, bool bVisibleOnly, int nGeoType, out Table aoTable)
        {
            aoTable = null;
            foreach (var pLayer in pMap.GetLayersAsFlattenedList().OfType<FeatureLayer>())
            {
                // Layers are tried in flattened order, group contents included, and the first one
                // that passes all filters wins.
                if (bVisibleOnly && !pLayer.IsVisible) continue;
                // nGeoType is compared with the integer value of the layer's ShapeType enum; 0 or
                // a negative value turns this filter off.
                if (nGeoType > 0 && nGeoType != (int)pLayer.ShapeType) continue;
                var pClass = pLayer.GetFeatureClass();
                // Only the last path part of sTable is compared, so "D:\P\Map\Map.gdb\Junction"
                // matches a class named "junction".
                if (pClass != null && string.Equals(pClass.GetName(), System.IO.Path.GetFileName(sTable), StringComparison.OrdinalIgnoreCase))
                {
                    aoTable = pClass;
                    return pLayer;
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes every stored overlay handle, which takes its graphic off the map, and then
        /// empties the list so later adds start fresh.
        /// </summary>
        public void ClearEventGeometry()
        {
            lock (m_lstOverlayObjs)
            {
                if (m_lstOverlayObjs != null)
                {
                    for (int i = 0; i < m_lstOverlayObjs.Count; ++i)
                    {
                        // Null entries are skipped, but they are still removed by the Clear below.
                        if (m_lstOverlayObjs[i] != null)
                        {
                            m_lstOverlayObjs[i].Dispose(); ;
                        }
                    }
                    m_lstOverlayObjs.Clear();
                }
            }
        }


        /// <summary>
        /// False when there is no hot-select helper, and otherwise whatever the helper reports.
        /// </summary>
        public bool SelectSrvActive()
        {
            bool bReturn = false;
            if (m_oSrvHotSelect != null)
            {
                bReturn = m_oSrvHotSelect.IsActive();
            }
            return bReturn;
        }

        /// <summary>
        /// Passes the hit geometry and Shift state to the helper only while it is active; otherwise
        /// the click is ignored.
        /// </summary>
        public void SelectMapHitTest(ArcGIS.Core.Geometry.Geometry pGeometry, int Shift)
        {
            if (m_oSrvHotSelect != null)
            {
                if (m_oSrvHotSelect.IsActive())
                {
                    m_oSrvHotSelect.HitTest(pGeometry, Shift);
                }
            }
        }

        /// <summary>
        /// Starts a hot-select action for the given target type; the result is false when no helper
        /// exists.
        /// </summary>
        public bool SelectAction(IntPtr hWnd, int nTargetType, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            bool bReturn = false;
            if (nTargetType == 31) nTargetType = CHaBase.NetworkType.NetworkTypeNode;   // for Local valve and pump station
            if (m_oSrvHotSelect != null)
            {
                bReturn = m_oSrvHotSelect.HideAndExcuteAction(hWnd, nTargetType, nSelMode, bEnforced);
            }
            return bReturn;
        }

        /// <summary>
        /// Like SelectAction, but also copies the helper's m_nReturnType into nReturnType after the
        /// action runs. With no helper, nReturnType keeps whatever value the caller passed in.
        /// </summary>
        public bool SelectAction2(System.IntPtr hWnd, ref int nReturnType, int nTargetType, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            bool bReturn = false;
            if (nTargetType == 31) nTargetType = CHaBase.NetworkType.NetworkTypeNode;
            if (m_oSrvHotSelect != null)
            {
                bReturn = m_oSrvHotSelect.HideAndExcuteAction(hWnd, nTargetType, nSelMode, bEnforced);
                nReturnType = m_oSrvHotSelect.m_nReturnType;
            }
            return bReturn;
        }


        /// <summary>
        /// Selects features on a background layer: the layer index is stored on the helper first,
        /// because the action that follows reads it; the target type is always NetworkTypeNode
        /// here.
        /// </summary>
        public bool SelectBacklayerFeatures(IntPtr hWnd, int nLayerIndex, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            bool bReturn = false;
            if (m_oSrvHotSelect != null)
            {
                m_oSrvHotSelect.BackLayerIndex = nLayerIndex;
                bReturn = m_oSrvHotSelect.HideAndExcuteAction(hWnd, CHaBase.NetworkType.NetworkTypeNode, nSelMode, bEnforced);
            }
            return bReturn;
        }

        /// <summary>
        /// ID of the element picked by the last hot selection, or "" without a helper.
        /// </summary>
        public string SelectGetElmID()
        {
            string sReturn = "";
            if (m_oSrvHotSelect != null)
            {
                sReturn = m_oSrvHotSelect.GetID();
            }
            return sReturn;
        }
        /// <summary>
        /// Object picked by the last hot selection, or null without a helper.
        /// </summary>
        public object SelectGetObject()
        {
            object returnValue = null;
            if (m_oSrvHotSelect != null)
            {
                returnValue = m_oSrvHotSelect.GetObject();
            }
            return returnValue;
        }

        /// <summary>
        /// Same helper call as SelectGetObject, but typed as a Geometry for callers that need the
        /// shape.
        /// </summary>
        public Geometry SelectGetObject2()
        {
            Geometry pReturn = null;
            if (m_oSrvHotSelect != null)
            {
                pReturn = m_oSrvHotSelect.GetObject();
            }
            return pReturn;
        }

        /// <summary>
        /// Asks the helper to return from the selection; there is no active check here, unlike
        /// SelectCancel.
        /// </summary>
        public void SelectReturn()
        {
            if (m_oSrvHotSelect != null)
            {
                m_oSrvHotSelect.ReturnBack();
            }
        }
        /// <summary>
        /// Cancels only when a selection is running, so calling it while idle does nothing.
        /// </summary>
        public void SelectCancel()
        {
            if (m_oSrvHotSelect != null)
            {
                if (m_oSrvHotSelect.IsActive())
                {
                    m_oSrvHotSelect.Cancel();
                }
            }
        }
        /// <summary>
        /// Re-enables and focuses the given window through the Win32 wrappers; a zero handle is
        /// ignored.
        /// </summary>
        public void EnableApplication(IntPtr hWnd)
        {
            if (hWnd != IntPtr.Zero)
            {
                CHaWinAPI.EnableWindow(hWnd, true);
                CHaWinAPI.SetFocusA(hWnd);
            }
        }

        /// <summary>
        /// Resets the default renderers on the focus map inside one QueuedTask. It returns false
        /// only when there is no map service instance or no application, and true otherwise, even
        /// when the reset itself reports false.
        /// </summary>
        public async Task<bool> ResetDisplay()
        {
           return await QueuedTask.Run(async () =>
            {
                if (Instance == null)
                {
                    return false;
                }

                IHaApplication pGIS = Instance.AoApp;

                if (pGIS == null)
                {
                    return false;
                }

                ArcGIS.Desktop.Mapping.Map pMap = pGIS.FocusMap;

                // The active view is redrawn only when the renderer reset reports a change; false
                // skips the redraw.
                if (await RendResetDefaultRender(pMap, true))
                {
                    ArcGIS.Desktop.Mapping.MapView.Active.Redraw(false);
                }

                return true;
            });
           
        }

        // AoUtility functions


        public void DrawMapGraph(ArcGIS.Core.Geometry.Geometry pGeometry, ArcGIS.Core.CIM.CIMSymbol pSymbol, ArcGIS.Desktop.Mapping.Map pMap)
        {
        }

        public void DrawMapGraph(ArcGIS.Core.Geometry.Geometry pGeometry, ArcGIS.Core.CIM.CIMSymbol pSymbol, ArcGIS.Desktop.Mapping.MapView pDisplay)
        {
        }
        public void DrawMapGraph2(ArcGIS.Core.Geometry.Geometry pGeometry, ArcGIS.Core.CIM.CIMSymbol pSymbol, ArcGIS.Desktop.Mapping.Map pMap)
        {
        }
        /// <summary>
        /// Highlight colour from the renderer, or 65535 when no renderer is set.
        /// </summary>
        public int GetHighlightColor()
        {
            int nColor = 0;
            nColor = 65535;
            if (m_oSrvRenderer != null)
            {
                nColor = m_oSrvRenderer.m_nHighlightColor;
            }
            return nColor;
        }
        /// <summary>
        /// Arrow size from the renderer, cut to an int; for example 4.7 becomes 4. Without a
        /// renderer it returns 4.
        /// </summary>
        public int GetSymArrowSize()
        {
            int returnValue = 0;
            returnValue = 4;
            if (m_oSrvRenderer != null)
            {
                returnValue = (int)m_oSrvRenderer.m_rSymSizeArrow;
            }
            return returnValue;
        }

        /// <summary>
        /// Clears the digitizing state through the link's ResetClass; with no link nothing happens.
        /// </summary>
        public void DigiLinkReset()
        {
            if (m_oDigitizeLink != null)
            {
                m_oDigitizeLink.ResetClass();
            }
        }
        /// <summary>
        /// Drops the last digitized vertex through the link, if there is one.
        /// </summary>
        public void DigiLinkRemoveLastPoint()
        {
            if (m_oDigitizeLink != null)
            {
                m_oDigitizeLink.RemoveLastPoint();
            }
        }
        /// <summary>
        /// Returns the line built so far by the digitize link, or null when there is no link.
        /// </summary>
        public object DigiLinkGetLine()
        {
            object returnValue = null;
            if (m_oDigitizeLink != null)
            {
                returnValue = m_oDigitizeLink.GetLine();
            }
            return returnValue;
        }

        /// <summary>
        /// Passes the new vertex and its node details to the link; bReplaceLastPt lets the link
        /// overwrite the last vertex instead of adding one.
        /// </summary>
        public void DigiLinkAddPoint(ArcGIS.Core.Geometry.MapPoint pPt, int nIDType, string sNodeID, bool bReplaceLastPt, int nPointMoType)
        {

            if (m_oDigitizeLink != null)
            {
                m_oDigitizeLink.AddPoint(pPt, nIDType, sNodeID, bReplaceLastPt, nPointMoType);
            }
        }
        /// <summary>
        /// Next node ID from the link, or "" without a link.
        /// </summary>
        public string DigiLinkNextNodeID()
        {
            string sNodeID = "";
            if (m_oDigitizeLink != null)
            {
                sNodeID = m_oDigitizeLink.NextNodeID();
            }
            return sNodeID;
        }
        /// <summary>
        /// Next link ID from the link, or "" without a link.
        /// </summary>
        public string DigiLinkNextLinkID()
        {
            string sLinkID = "";
            if (m_oDigitizeLink != null)
            {
                sLinkID = m_oDigitizeLink.NextLinkID();
            }
            return sLinkID;
        }
        /// <summary>
        /// Last digitized vertex, or null without a link.
        /// </summary>
        public ArcGIS.Core.Geometry.MapPoint DigiLinkGetLastPoint()
        {
            MapPoint returnValue = null;
            if (m_oDigitizeLink != null)
            {
                returnValue = m_oDigitizeLink.GetLastPoint();
            }
            return returnValue;
        }


        /// <summary>
        /// Marks the hot selection as succeeded when the facility domain service reports a map
        /// selection. A false result leaves Succeeded as it was, and no helper means nothing is
        /// checked.
        /// </summary>
        public async Task SelectAddSelection()
        {
            if (m_oSrvHotSelect != null)
            {

                if (await CHaFacilityDomainSrv.Instance.ArcMapSelection())
                {
                    m_oSrvHotSelect.Succeeded = true;
                }
            }
        }

        #endregion
        private Feature Select2DElement(TDType nTDType, ArcGIS.Core.Geometry.Envelope pSearchEnvelop = null, bool bFlash = true)
        {
            return null;   

        }

        /// <summary>
        /// Maps the hot-select mode to a 2D result type and searches within the extent of pGeometry
        /// with flashing on. Line and polygon result modes pick their own types; every other mode
        /// searches result points. pGeometry must not be null, since its Extent is read.
        /// </summary>
        public virtual Feature GetHotSelModeSDResult(GlobalEnum.HotSelMode selmode, ArcGIS.Core.Geometry.Geometry pGeometry)
        {
            TDType nSearchType = TDType.TDTypeResultPoint;
            if (selmode == GlobalEnum.HotSelMode.HotSelModeSDResultLine)
            {
                nSearchType = TDType.TDTypeResultLine;
            }
            else
            if (selmode == GlobalEnum.HotSelMode.HotSelModeSDResultPolygon)
            {
                nSearchType = TDType.TDTypeResultPolygon;
            }
            return Select2DElement(nSearchType, pGeometry.Extent, true);
        }

        /// <summary>Puts the default renderers back on the map's network layers (the map service does it).</summary>
        public abstract Task<bool> RendResetDefaultRender(ArcGIS.Desktop.Mapping.Map pMap, bool isForceRefresh = false);

        /// <summary>
        /// Points the map's layers back at the project database, searching for the workspace path
        /// made of the project key, a dot and the project folder extension.
        /// </summary>
        public virtual async Task EnsureMapIntegrity(ArcGIS.Desktop.Mapping.Map pMap)
        {

            await SetMapSourceDataEx(pMap, CHaPrjSrv.GetPrjDBPath(), true, CHaPrjSrv.GetPrjKey() + "." + GlobalConst.PRJ_FOLDEREXT(GlobalEnum.ApplicationType.GarsaLor));

        }


        #region 2Dm map
        /// <summary>
        /// Runs one find-and-replace of workspace paths over the map of every open map pane, all
        /// inside one QueuedTask. An empty sOriginalDBPath is replaced by the project database path
        /// before searching, and the result is always true once the loop ends.
        /// </summary>
        public async Task<bool> SetMapSourceDataEx(string sDBPath, string sOriginalDBPath)
        {
            return await QueuedTask.Run(() =>
            {
                string sSearchDataSourceFile = sOriginalDBPath;
                if (string.IsNullOrEmpty(sSearchDataSourceFile))
                {
                    sSearchDataSourceFile = CHaPrjSrv.GetPrjDBPath();
                }

                // Panes whose map view or map is null are skipped, so pane types without a map do
                // not stop the loop.
                foreach (var mapPane in FrameworkApplication.Panes.OfType<IMapPane>())
                {
                    var mapView = mapPane.MapView;
                    if (mapView != null)
                    {
                        ArcGIS.Desktop.Mapping.Map pMap = mapView.Map;
                        if (pMap != null)
                        {
                            pMap.FindAndReplaceWorkspacePath(sSearchDataSourceFile, sDBPath, true);
                        }
                    }
                }

                return true;

            });
        }

        /// <summary>
        /// Single-map version of the path swap; bResetJoin is not read here. pMap must be non-null,
        /// since it is used without a check.
        /// </summary>
        private async Task<bool> SetMapSourceDataEx(ArcGIS.Desktop.Mapping.Map pMap, string sDBPath, bool bResetJoin, string sOriginalDBPath)
        {
            return await QueuedTask.Run(() =>
            {
                string sSearchDataSourceFile = sOriginalDBPath;
                if (string.IsNullOrEmpty(sSearchDataSourceFile))
                {
                    sSearchDataSourceFile = CHaPrjSrv.GetPrjDBPath();
                }

                pMap.FindAndReplaceWorkspacePath(sSearchDataSourceFile, sDBPath, true);

                return true;
            });
        }


        /// <summary>
        /// Finds the feature layer for a 2D type by its data source path. A null map falls back to
        /// the focus map, and an empty path falls back to the project database; if either is still
        /// missing the result is null.
        /// </summary>
        private async Task<FeatureLayer> Get2DLayer(ArcGIS.Desktop.Mapping.Map pMap, TDType nTDType, string sDBPath = "")
        {
            if (pMap == null)
            {
                pMap = Instance.GetAoFocusMap();
            }

            if (pMap == null)
            {
                return null;
            }



            if (String.IsNullOrEmpty(sDBPath))
            {
                sDBPath = CHaPrjSrv.GetPrjDBPath();
            }
            if (String.IsNullOrEmpty(sDBPath))
            {
                return null;
            }
            string sLayer;
            CHaWinAPI winapi = new CHaWinAPI();
            // Subcatchments live in the Map workspace rather than 2D.gdb. A Map.gdb is used when
            // FileExists finds one, and otherwise the Map.mdb path is built, with the layer always
            // named Subcatch.
            if (nTDType == TDType.TDTypeSubcatchmentPolygon)
            {
                if (winapi.FileExists(sDBPath + "\\Map\\Map.gdb"))
                {
                    sLayer = sDBPath + "\\Map\\Map.gdb\\Subcatch";
                }
                else
                {
                    sLayer = sDBPath + "\\Map\\Map.mdb\\Subcatch";
                }
            }
            else
            {
                // Example: sDBPath "D:\P" and TDTypeBreakPolyline give "D:\P\2D.gdb\BRKLINE". A
                // type with no name, such as TDTypeCeiling, gives a path ending in "2D.gdb\".
                sLayer = sDBPath + "\\2D.gdb\\" + Get2DLayerName(nTDType);
            }

            // The lookup compares this full path with each layer's data source, so the workspace
            // and the name must both match.
            return await CHaModelBaseSrv.Instance.GetFeatueLayerByFileName(pMap, sLayer);

        }

        /// <summary>
        /// Fixed name of the 2D feature class for each type; any type without a case returns "".
        /// </summary>
        private string Get2DLayerName(TDType n2DType)
        {
            string returnValue = "";
            switch (n2DType)
            {
                case TDType.TDTypeSimulationPolygon:
                    returnValue = "SIMPOLY";
                    break;
                case TDType.TDTypeRoughnessPolygon:
                    returnValue = "RGHPOLY";
                    break;
                case TDType.TDTypeMeshPolygon:
                    returnValue = "MESHPOLY";
                    break;
                case TDType.TDTypePorousPolygon:
                    returnValue = "PORPOLY";
                    break;
                case TDType.TDTypeVoidPolygon:
                    returnValue = "VOIDPOLY";
                    break;
                case TDType.TDTypeICPolygon:
                    returnValue = "ICPOLY";
                    break;
                case TDType.TDTypeInfilICPolygon:
                    returnValue = "INFICPOLY";
                    break;
                case TDType.TDTypeInfiltrationPolygon:
                    returnValue = "INFPOLY";
                    break;
                case TDType.TDTypeInfilSurfacePolygon:
                    returnValue = "INFSURF";
                    break;
                case TDType.TDTypeBoundaryPolyline:
                    returnValue = "BNDLINE";
                    break;
                case TDType.TDTypeBreakPolyline:
                    returnValue = "BRKLINE";
                    break;
                case TDType.TDTypePorousWallPolyline:
                    returnValue = "PORLINE";
                    break;
                case TDType.TDTypeSourcePoint:
                    returnValue = "SOURCEPT";
                    break;
                case TDType.TDTypeResultPolygon:
                    returnValue = "RESPOLY";
                    break;
                case TDType.TDTypeResultLine:
                    returnValue = "RESLINE";
                    break;
                case TDType.TDTypeResultPoint:
                    returnValue = "RESPOINT";
                    break;
                case TDType.TDTypeSubcatchmentPolygon:
                    returnValue = "SUBCATCH";
                    break;
                default:
                    break;
            }
            return returnValue;
        }

        private bool Set2DMapSourceData(ArcGIS.Desktop.Mapping.Map pMap, string sDBPath, bool bResetJoin, string sOriginalDBPath)
        {
            return false;
        }
        #endregion


        /// <summary>
        /// Base behaviour is the all-panes path swap in SetMapSourceDataEx; isSyncData is not used
        /// here.
        /// </summary>
        public virtual async Task<bool> SetMapSourceData(string sDBPath, string sOriginalDBPath, bool isSyncData = false)
        {
            return await SetMapSourceDataEx(sDBPath, sOriginalDBPath);
        }

        protected bool IsDefaultRenderer(ArcGIS.Desktop.Mapping.FeatureLayer pGeoFeatureLayer)
        {
            return false;
        }

        #region Map loading
        /// <summary>
        /// Makes sure the layer for one element type is in the map at its set index. If the layer
        /// is missing it is added from sMapPath at that index; if it sits elsewhere it is moved
        /// there. The result is true on success, or false when adding fails or anything throws.
        /// </summary>
        public async Task<bool> LoadMapEx(ArcGIS.Desktop.Mapping.Map pMap, string sMapPath, int nElmType)
        {
            bool returnValue = false;
            string sLayer;
            try
            {
                returnValue = false;
                sLayer = CHaBase.ModelSrv.ElmType2LayerName(nElmType);
                // A negative index means no layer in pMap reads from sMapPath with that layer
                // name.
                int nIndex = await CHaLayerSrv.GetLayerPathMapIndex(pMap, sMapPath, sLayer);
                int idx2 = CHaBase.ModelSrv.ElmType2LayerIndex(nElmType);
                // Example: a layer found at index 5 with a target index of 2 is moved to 2; one
                // already at 2 is left in place.
                if (nIndex < 0)
                {

                    if (!await CHaLayerSrv.AddGeoDBLayer(pMap, sMapPath, sLayer, idx2, -1))
                    {
                        return returnValue;
                    }
                }
                else if (nIndex != idx2)
                {
                    // The found index is used on pMap.Layers, the top-level list, and the layer
                    // there is cast to FeatureLayer.
                    FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[nIndex];
                    pMap.MoveLayer(pFeatureLayer, idx2);
                }
                returnValue = true;
            }
            catch (Exception e)
            {
                // Errors are shown as a modal message and the method falls through to return
                // false.
                CMsgSrv.SysMsg(Obvebex.Common.Core.Properties.Resources.STR_Load_Map + e.ToString(), CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgBoth, MsgBoxStyle.ApplicationModal, false, true);
            }
            return returnValue;
        }
        /// <summary>
        /// Reloads one element layer into the focus map from the project's Map.gdb, or from Map.mdb
        /// when no Map.gdb is found. nLayerIndex is passed on as the element type. The table join
        /// for that type is reset only after the load succeeds.
        /// </summary>
        public async Task<bool> ReLoadMap(int nLayerIndex)
        {
            bool bReturn = false;
            bReturn = false;

            ArcGIS.Desktop.Mapping.Map pFocusMap = Instance.GetAoFocusMap();
            if (pFocusMap == null)
            {
                return bReturn;
            }
            CHaWinAPI winapi = new CHaWinAPI();
            if (winapi.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb"))
            {
                if (await LoadMapEx(pFocusMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb", nLayerIndex))
                {
                    CHaFeatureTblSrv.ResetTableJoinEx(nLayerIndex, false);
                    bReturn = true;
                }
            }
            else if (await LoadMapEx(pFocusMap, CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.mdb", nLayerIndex))
            {
                CHaFeatureTblSrv.ResetTableJoinEx(nLayerIndex, false);
                bReturn = true;
            }
            return bReturn;
        }


        /// <summary>
        /// Makes sure every element type for the current application has a layer in pMap that reads
        /// from sMapPath. It runs all work inside one QueuedTask and returns false on the first
        /// exception, keeping any layers already created.
        /// </summary>
        public Task<bool> LoadMaps(ArcGIS.Desktop.Mapping.Map pMap, string sMapPath)
        {
            return QueuedTask.Run(async () =>
            {
                string sLayer = "";
                try
                {
                    // Types are walked from last down to first. Each new layer goes in at index 0,
                    // so earlier types end up above later ones: for types 1 to 3 the stack from
                    // top to bottom is 1, 2, 3.
                    int nElmType = GlobalEnum.GetLastElmType(CHaBase.AppType);
                    while (nElmType >= GlobalEnum.GetStartElmType(CHaBase.AppType))
                    {
                        sLayer = CHaBase.ModelSrv.ElmType2LayerName(nElmType);
                        string sDataSource = sMapPath +"\\"+ sLayer;

                        // Layers are matched by name after trimming and upper-casing both sides,
                        // so " junction" matches "JUNCTION".
                        IEnumerable<Layer> layers = pMap.GetLayersAsFlattenedList().Where(l => l.Name.Trim().ToUpper() == sLayer.Trim().ToUpper());

                        // No layer of that name exists yet, so the feature class is opened from
                        // the geodatabase at sMapPath and a layer is created for it.
                        if (layers == null || layers.Count()<1)
                        {
                            using (var geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sMapPath)))) 
                            {
                                using (var featureClass = geodatabase.OpenDataset<FeatureClass>(sLayer))
                                {
                                    var layerParams = new FeatureLayerCreationParams(featureClass) { MapMemberIndex = 0 };
                                    // The layer goes into the active view's map when a view is
                                    // active; only without one is pMap used, so the two can
                                    // differ.
                                    if (MapView.Active == null)
                                    {
                                        var layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(layerParams, pMap);
                                        layer.SetName(sLayer);
                                    }
                                    else
                                    {
                                        var layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(layerParams, MapView.Active.Map);
                                        layer.SetName(sLayer);
                                    }
                                        
                                }
                            }
                            // The counter must be stepped down before continue, or the loop would
                            // handle the same type forever.
                            nElmType--;
                            continue;
                        }

                        bool bLayerFound = false;
                        foreach (Layer layer in layers)
                        {
                            FeatureLayer pFeatureLayer = layer as FeatureLayer;

                            if (pFeatureLayer != null)
                            {
                                // A same-named layer counts only if its source path equals
                                // sMapPath\layer, ignoring case and the way its separators lean. A
                                // match has its definition query cleared, so all features show.
                                if ((await CHaModelBaseSrv.Instance.GetFeatureLayerFileName((FeatureLayer)layer)).Replace('/', '\\').ToUpper() == sDataSource.Replace('/', '\\').ToUpper())
                                {
                                    bLayerFound = true;
                                    await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer,string.Empty);
                                    break;
                                }
                            }
                        }
                        // Same-named layers exist, but none reads from sMapPath, so a second layer
                        // with that name is created for the right source.
                        if (!bLayerFound)
                        {
                            using (var geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sMapPath))))
                            {
                                using (var featureClass = geodatabase.OpenDataset<FeatureClass>(sLayer))
                                {
                                    var layerParams = new FeatureLayerCreationParams(featureClass) { MapMemberIndex = 0 };

                                    if (MapView.Active == null)
                                    {
                                        var layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(layerParams, pMap);
                                        layer.SetName(sLayer);
                                    }
                                    else
                                    {
                                        var layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(layerParams, MapView.Active.Map);
                                        layer.SetName(sLayer);
                                    }
                                        
                                }
                            }
                        }
                        // Steps to the next lower element type; the loop stops below the start
                        // type of the application.
                        nElmType--;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // The error text is shown and false is returned; layers created before the
                    // failure stay in the map.
                    CMsgSrv.SysMsg(Obvebex.Common.Core.Properties.Resources.STR_Load_Maps + e.ToString(), CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgBoth, MsgBoxStyle.Information, false, true);
                    return false;
                }
            });
        }
        /// <summary>
        /// Creates a file geodatabase named fileGdbName in the folder fileGdbPath with the
        /// "Current" version. Any exception is shown in a message box and gives false.
        /// </summary>
        public async Task<bool> ExecuteAddFileGDB(string fileGdbPath, string fileGdbName)
        {
            try
            {
                // The tool is awaited, and true is returned only when it reports success.
                return await QueuedTask.Run(async () =>
                {
                    // the parameters to the tool are in an array
                    IReadOnlyList<string> toolParams = Geoprocessing.MakeValueArray(fileGdbPath, fileGdbName, "Current");

                    // Execute the tool. The name of the tool is <toolbox>.<tool name>
                    var cts = new CancellationTokenSource();
                    // The progress callback ignores all events, and the token is never cancelled,
                    // so the tool runs to its end. The flags add the output to the map and refresh
                    // project items.
                    var gpResult = await Geoprocessing.ExecuteToolAsync("management.CreateFileGDB", toolParams, null, cts.Token, (eventName, o) =>
                    {
                    }, GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.RefreshProjectItems);

                    return !gpResult.IsFailed;
                });
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates a feature class through the CreateFeatureclass tool from a location, name,
        /// geometry type keyword, template path and spatial reference. The two "DISABLED" values
        /// turn off M and Z values. An exception is shown in a message box and gives false.
        /// </summary>
        public async Task<bool> CreateFeatureClass2(string sLocation, string sFeatureClassname, string sGeometryType, string sTemplate,object pSpatialRef)
        {
            try
            {

                // the parameters to the tool are in an array
                var toolParams = await QueuedTask.Run(() => Geoprocessing.MakeValueArray(sLocation, sFeatureClassname, sGeometryType, sTemplate, "DISABLED", "DISABLED", pSpatialRef));

                var cts = new CancellationTokenSource();

                // The value array is made on the MCT above, but the tool itself is started from
                // the calling thread without a QueuedTask wrapper.
                var gpResult = await Geoprocessing.ExecuteToolAsync("management.CreateFeatureclass", toolParams, null, cts.Token, (eventName, o) =>
                {
                }, GPExecuteToolFlags.None);

                return !gpResult.IsFailed;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds a new map geodatabase named sName in sLocation and fills it with one feature
        /// class per element type, all from the Junction template. The result reflects only the
        /// geodatabase step; the feature class results are not checked.
        /// </summary>
        public async Task<bool> CreateMaps(ArcGIS.Desktop.Mapping.Map pMap, string sLocation
            , string sName
            , string sDatasetName
            , ArcGIS.Core.Geometry.Envelope pExtent
            , ArcGIS.Core.Geometry.SpatialReference pSpatialReference
            , string sEPAFile
            , bool bAskSpatialRef = true
            )
        {
            try
            {

                // When asked, a spatial reference dialog seeded with the map's reference runs
                // first. A failed Init or a cancel returns false before anything is created.
                if (bAskSpatialRef)
                {
                    frmSpatialReference formSpatial = new frmSpatialReference();
                    if (!formSpatial.Init(pMap.SpatialReference))
                    {
                        return false;
                    }
                    // The Pro main window handle is wrapped so the WinForms dialog opens modally
                    // over it.
                    IntPtr pHwnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
  
                    formSpatial.ShowDialog(new Obvebex.Common.Win32.WindowWrapper(pHwnd));                                        

                    if (formSpatial.m_bOk == false)
                    {
                        return false;
                    }
                    // The dialog's choice replaces the spatial reference passed in by the caller.
                    pSpatialReference = formSpatial.m_pSpatialRef;
                }
                // The feature classes below are created even when this step reports failure.
                bool bReturn = await ExecuteAddFileGDB(sLocation, sName);
                // Template path built from a system folder string, the template Map.gdb and its
                // Junction class; every new class copies this template's fields.
                string sSubCatchShp = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr(GlobalConst.STR_SYS_Shp_Template_Folder_Point) + "\\Map.gdb" + "\\Junction";
                // Covers element types from Aquifer through Subcatch inclusive. All are built from
                // the Junction template. Subcatch gets POLYGON and every other type gets POINT.
                for (int i = GlobalEnum.InfoSWMMElmType.ElmTypeStart; i <= GlobalEnum.InfoSWMMElmType.ElmTypeSubcatch; i++)
                {
                    string layerName = Obvebex.HaSrvReg.CHaBase.ModelSrv.ElmType2LayerName(i);
                    string geometryType = "POINT";
                    if (i == GlobalEnum.InfoSWMMElmType.ElmTypeSubcatch)
                    {
                        geometryType = "POLYGON";
                    }
                    // The target workspace is sLocation\sName, the geodatabase created above.
                    await CHaProGeoDBSrv.CreateFeatureClass(sLocation + "\\" + sName, layerName, geometryType, sSubCatchShp, pSpatialReference);
                }

                return bReturn;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }

        }

     

    /// <summary>
    /// Points pFeatureLayer at the feature class for nElmType inside the project's Map.gdb by
    /// setting a new file geodatabase data connection on the layer. Failures are reported as a
    /// warning and the layer is left unchanged.
    /// </summary>
    public void ResetElmLayerDataSource(ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer, int nElmType)
        {
            try
            {
                // The Uri is absolute, so the project database path must be a full path, or the
                // constructor throws and the catch below handles it.
                using (Geodatabase geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb", UriKind.Absolute))))
                {

                    // Only the connection string is kept; the geodatabase object is disposed when
                    // the using block ends.
                    string sConnectionString = geodatabase.GetConnectionString();


                    // The dataset name comes from the same element-type lookup that LoadMaps uses
                    // for layer names.
                    string sLayer = CHaModelBaseSrv.Instance.ElmType2LayerName(nElmType);

                    CIMStandardDataConnection cimDataConnection = new CIMStandardDataConnection()
                    {
                        WorkspaceConnectionString = sConnectionString,
                        WorkspaceFactory = WorkspaceFactory.FileGDB,
                        Dataset = sLayer,
                        DatasetType = esriDatasetType.esriDTFeatureClass
                    };
                    pFeatureLayer.SetDataConnection(cimDataConnection, true);
                }

            }
            catch (Exception e)
            {
                // The error is logged as a warning rather than an error, and the method returns
                // with no result for the caller to check.
                CMsgSrv.SysMsg("Reset layer datasoure error: " + e.ToString(), CHaMsgInfo.MsgType.MsgWarning, CHaMsgInfo.MsgPlace.MsgBoth, MsgBoxStyle.Information, false, true);
                return;
            }


        }

        #endregion
    }

}
