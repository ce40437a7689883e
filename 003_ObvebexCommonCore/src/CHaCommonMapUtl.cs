/*
 * Static helpers for an ArcGIS Pro map add-in: they refresh the active map view, measure and
 * buffer geometry, open tables from several kinds of data stores, fill WinForms combo boxes from
 * map layers, and handle project paths, flow units, file dialogs and element IDs. Map work is sent
 * to QueuedTask, and callers await the returned tasks. Layer filtering compares each feature
 * layer's file path with the project's upper-cased DBPath\Map\Map.gdb, and that path is rebuilt
 * from CHaPrjSrv.Instance on each call. PopulateBackLyrCombo walks the map's top-level layers and
 * passes group layers to PopulateComboFromGroupLayer, which recurses through nested groups. Path,
 * unit and system values come from the CHaPrjSrv, SysCallSrv and CHaXDBSrv singletons rather than
 * from fields of this class.
 */
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;

namespace Obvebex.Common.Core
{
    using ArcGIS.Core.CIM;
    using ArcGIS.Core.Data;
    using ArcGIS.Core.Geometry;
    using ArcGIS.Desktop.Core;
    using ArcGIS.Desktop.Editing;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using Microsoft.VisualBasic;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// All members are static and the class keeps no state of its own; it inherits from CHaBase so
    /// that SysCallSrv and MapSrv can be used without qualification.
    /// </summary>
    public class CHaCommonMapUtl : Obvebex.HaSrvReg.CHaBase
    {
        /// <summary>
        /// Does nothing when there is no active view or map. nPhase, pData and pEnvelop have
        /// defaults, so callers may omit them.
        /// </summary>
        public static async Task RefreshMap(int nPhase = 0, ArcGIS.Desktop.Mapping.Layer pData = null, ArcGIS.Core.Geometry.Envelope pEnvelop = null, bool bForceZoom = true)
        {
            if (ArcGIS.Desktop.Mapping.MapView.Active == null)
                return;
            if (ArcGIS.Desktop.Mapping.MapView.Active.Map == null)
                return;

            // Both branches run on the QueuedTask thread because PanTo and RedrawAsync act on the
            // active MapView; the view is read again inside the lambda.
            await QueuedTask.Run(async () =>
            {
                if (bForceZoom)
                {
                    // Expand with asRatio true scales the current extent to 90% of its width and
                    // height around the same centre, and the view is panned to that envelope.
                    ArcGIS.Desktop.Mapping.MapView.Active.PanTo(ArcGIS.Desktop.Mapping.MapView.Active.Extent.Expand(0.9, 0.9, true)); ;
                }
                else
                {
                    // Passing true to RedrawAsync clears the display cache, so layers are drawn
                    // again from their data.
                    await ArcGIS.Desktop.Mapping.MapView.Active.RedrawAsync(true);
                }
            });
        }

        /// <summary>
        /// Unlike RefreshMap, the active view and map are checked inside the QueuedTask, so they
        /// are read on the thread that performs the redraw.
        /// </summary>
        public static async Task RefreshMapEx(bool isRedraw = false)
        {
            await QueuedTask.Run(() =>
            {
                if (ArcGIS.Desktop.Mapping.MapView.Active == null)
                    return;
                if (ArcGIS.Desktop.Mapping.MapView.Active.Map == null)
                    return;

                // isRedraw is passed as Redraw's clear-cache flag; false redraws from the cache.
                ArcGIS.Desktop.Mapping.MapView.Active.Redraw(isRedraw);
            });
        }

        /// <summary>
        /// Redraws only the features of featLyr whose MOID field matches one of idList. It returns
        /// early when there is no active view or map, when the layer is null, or when the list is
        /// null or empty.
        /// </summary>
        public static async Task PartialRefreshMap(ArcGIS.Desktop.Mapping.FeatureLayer featLyr, IList<string> idList)
        {
            if (ArcGIS.Desktop.Mapping.MapView.Active == null)
                return;
            if (ArcGIS.Desktop.Mapping.MapView.Active.Map == null)
                return;
            if (featLyr == null)
                return;
            if (idList == null || idList.Count == 0)
                return;

            // The feature class is resolved before the QueuedTask block, and a null result ends
            // the method without redrawing anything.
            FeatureClass featCls = await CHaLayerSrv.GetFeatureClass(featLyr);
            if (featCls == null)
                return;

            // Builds a SQL IN list from the IDs. For instance ["A1", "B'2"] becomes ('A1','B''2').
            var sb = new StringBuilder();
            sb.Append("(");
            foreach (var id in idList)
            {
                // Embedded single quotes are doubled so that each ID stays a single SQL string
                // literal. A null ID gives an empty literal ''.
                sb.Append("'" + id?.Replace("'", "''") + "',");
            }
            // idList has at least one entry at this point, so a trailing comma always exists and
            // is removed here.
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");

            await QueuedTask.Run(() =>
            {
                // The filter matches the layer's MOID field against the ID literals; the cursor is
                // opened non-recycling (false).
                string where = "MOID IN " + sb.ToString();
                QueryFilter qf = new QueryFilter
                {
                    WhereClause = where
                };

                // Collects the ObjectIDs of matching rows. Each Row is disposed inside the loop,
                // so only the IDs outlive the cursor.
                IList<long> objectIdList = new List<long>();
                using (RowCursor rowCursor = featCls.Search(qf, false))
                {
                    while (rowCursor.MoveNext())
                    {
                        using (Row row = rowCursor.Current)
                        {
                            objectIdList.Add(row.GetObjectID());
                        }
                    }
                }
                // Wraps the ObjectIDs in a one-layer selection set so that Invalidate can target
                // only those features.
                SelectionSet ss = SelectionSet.FromDictionary(new Dictionary<MapMember, IList<long>>() { { featLyr, objectIdList } });

                // An empty set means no row matched, and then nothing is invalidated.
                if (ss != null && ss.Count > 0)
                {
                    ArcGIS.Desktop.Mapping.MapView.Active.Invalidate(ss);
                }
            });
        }

        /// <summary>nPixel screen pixels as a map distance in the active view (0 without one).</summary>
        public static double PixelToRealWorld(int nPixel)
        {
            if (MapView.Active == null) return 0;
            // Converts client pixel (0,0) and (nPixel,0) to map points and takes the absolute X
            // difference; at 2 map units per pixel, nPixel 10 gives 20.
            return Math.Abs(MapView.Active.ClientToMap(new System.Windows.Point(nPixel, 0)).X - MapView.Active.ClientToMap(new System.Windows.Point(0, 0)).X);
        }

        /// <summary>
        /// Runs GeometryEngine.Buffer on the QueuedTask thread and returns its task; rDistance is
        /// in the units of pGeo's spatial reference.
        /// </summary>
        public static Task<ArcGIS.Core.Geometry.Geometry> GetBuffer(ArcGIS.Core.Geometry.Geometry pGeo, double rDistance)
        {
            return QueuedTask.Run(() =>
            {
                return GeometryEngine.Instance.Buffer(pGeo, rDistance);
            });
        }

        /// <summary>
        /// Returns 0 when either geometry is null. Otherwise it projects both geometries into one
        /// spatial reference, measures the distance, and can scale the result by the system length
        /// scale.
        /// </summary>
        public static double GetDistance(ArcGIS.Core.Geometry.Geometry pGeometry1, ArcGIS.Core.Geometry.Geometry pGeometry2, bool bAutoLen = false)
        {
            double GetDistanceRet = default;
            double DistRetVal = 0.0;
            var Distance1 = default(double);
            var dx = default(double);
            var dy = default(double);

            if (pGeometry1 is null)
                return GetDistanceRet;
            if (pGeometry2 is null)
                return GetDistanceRet;

            // The second geometry is brought into the first one's spatial reference; only when the
            // first has none is the first projected into the second's.
            if (pGeometry1.SpatialReference != null)
            {
                pGeometry2 = CHaGeometry.Project(pGeometry2, pGeometry1.SpatialReference);
            }
            else
            {
                pGeometry1 = CHaGeometry.Project(pGeometry1, pGeometry2.SpatialReference);
            }

            // Two points use the plain Euclidean formula. For (0,0) and (3,4): dx 3, dy 4, 9 + 16
            // = 25, sqrt gives 5.
            if (pGeometry1 is ArcGIS.Core.Geometry.MapPoint && pGeometry2 is ArcGIS.Core.Geometry.MapPoint)
            {
                ArcGIS.Core.Geometry.MapPoint Point1 = (ArcGIS.Core.Geometry.MapPoint)pGeometry1;
                ArcGIS.Core.Geometry.MapPoint Point2 = (ArcGIS.Core.Geometry.MapPoint)pGeometry2;
                dx = (Point2.X - Point1.X);
                dy = (Point2.Y - Point1.Y);
                Distance1 = Math.Pow(dx, 2) + Math.Pow(dy, 2);
                DistRetVal = Math.Sqrt(Distance1);
            }
            else if (pGeometry1 is ArcGIS.Core.Geometry.Polyline || pGeometry1 is ArcGIS.Core.Geometry.Multipoint)
            {
                // Lines and multipoints use GeometryEngine's distance, which returns the shortest
                // distance between the two shapes.
                DistRetVal = GeometryEngine.Instance.Distance(pGeometry1, pGeometry2);
            }
            else
            {
                // Every other geometry pairing also goes through GeometryEngine.Distance.
                DistRetVal = GeometryEngine.Instance.Distance(pGeometry1, pGeometry2);
            }


            // With bAutoLen the raw distance is multiplied by the kSVLengthScale system double,
            // e.g. 100 with a scale of 0.3048 gives 30.48.
            if (bAutoLen)
            {
                DistRetVal *= SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.kSVLengthScale);
            }

            GetDistanceRet = DistRetVal;
            return GetDistanceRet;
        }

        public static void FlashShape(ArcGIS.Core.Geometry.Geometry pShape, ArcGIS.Desktop.Mapping.MapView pActiveView)
        {
        }

        private static void FlashLine(ArcGIS.Desktop.Mapping.MapView pDisplay, ArcGIS.Core.Geometry.Geometry pGeometry)
        {
        }

        private static void FlashPolygon(ArcGIS.Desktop.Mapping.MapView pDisplay, ArcGIS.Core.Geometry.Geometry pGeometry)
        {
        }

        private static void FlashPoint(ArcGIS.Desktop.Mapping.MapView pDisplay, ArcGIS.Core.Geometry.Geometry pGeometry)
        {
        }

        public static ArcGIS.Core.Data.Dataset GetRasterDataset(string sDir, string sFile)
        {
            ArcGIS.Core.Data.Dataset dataset = null;
            return dataset;
        }

        /// <summary>
        /// Opens a table or feature class on the QueuedTask thread. It picks the connection type
        /// from the sCategory text and returns null for empty sDatabase, for unhandled categories
        /// or after an error.
        /// </summary>
        public static Task<ArcGIS.Core.Data.Table> GetITable(string sDatabase, string sDataset, string sCategory, bool bMessage = true)
        {
            return QueuedTask.Run(() =>
            {
                Table retTable = null;

                // Only an empty string is caught here. sDataset is used before the try block, so a
                // failure at that point is not handled by the catch below.
                if (sDatabase.Length < 1) return retTable;

                // 移除尾巴下層
                string sExtDir = sDatabase;
                // When the path ends with the dataset name, it is cut off together with its
                // separator, e.g. "C:\a.gdb\Pipes" with "Pipes" becomes "C:\a.gdb".
                if (sDatabase.EndsWith(sDataset))
                {
                    sExtDir = sDatabase.Substring(0, ((sDatabase.Length - sDataset.Length) - 1));
                }

                Obvebex.HaTools.CHaStrHandle sFDataset = new Obvebex.HaTools.CHaStrHandle();
                try
                {
                    // Any category that mentions Personal Geodatabase or Shapefile is reduced to
                    // the matching Feature Class name, so that the switch has one case for it.
                    if (sCategory.Contains("Personal Geodatabase"))
                    {
                        sCategory = "Personal Geodatabase Feature Class";
                    }
                    else if (sCategory.Contains("Shapefile"))
                    {
                        sCategory = "Shapefile Feature Class";
                    }

                    // Every category whose text contains Table opens a plain Table; all others
                    // open a FeatureClass, which is returned through the Table type.
                    bool isTable = sCategory.Contains("Table");
                    // Portuguese category names are listed beside the English ones and lead to the
                    // same branches.
                    switch (sCategory)
                    {
                        case "File Geodatabase Feature Class":
                        case "File Geodatabase Table":
                        case "Classe de Feição do Arquivo de Geodatabase":
                            {
                                // When the path continues past the .gdb folder (for example
                                // C:\x\net.gdb\FDS), it is cut just after .gdb so that the
                                // connection points at the geodatabase itself.
                                if (!sExtDir.ToUpper().EndsWith(".GDB"))
                                {
                                    sExtDir = sExtDir.Substring(0, sExtDir.ToUpper().IndexOf(".GDB") + 4);
                                }

                                // The Geodatabase opened here is not wrapped in a using block,
                                // unlike the file-system datastores below.
                                var connectionPath = new FileGeodatabaseConnectionPath(new Uri(sExtDir));
                                var geodatabase = new Geodatabase(connectionPath);

                                if (isTable)
                                    retTable = geodatabase.OpenDataset<Table>(sDataset);
                                else
                                    retTable = geodatabase.OpenDataset<FeatureClass>(sDataset);

                                break;
                            }

                        case "Shapefile Feature Class":
                        case "Shapefile Table":
                        case "dBASE Table":
                        case "Classe de Feição Shapefile":
                            {
                                // Shapefile and dBASE datasets are opened from the folder held in
                                // sExtDir through a file-system datastore.
                                var connectionPath = new FileSystemConnectionPath(new Uri(sExtDir), FileSystemDatastoreType.Shapefile);
                                // The datastore is disposed at the end of the using block, right
                                // after OpenDataset returns.
                                using (var fileSystemDatastore = new FileSystemDatastore(connectionPath))
                                {
                                    if (isTable)
                                        retTable = fileSystemDatastore.OpenDataset<Table>(sDataset);
                                    else
                                        retTable = fileSystemDatastore.OpenDataset<FeatureClass>(sDataset);
                                };
                                break;
                            }

                        case "Enterprise Geodatabase Feature Class":
                        case "Enterprise Geodatabase Table":
                        case "SDE Feature Class":
                        case "SDE Table":
                            {
                                // Same trimming as the .gdb case, but at the .sde connection file,
                                // so a path such as C:\conn\db.sde\Owner.Lines becomes
                                // C:\conn\db.sde.
                                if (!sExtDir.ToUpper().EndsWith(".SDE"))
                                {
                                    sExtDir = sExtDir.Substring(0, sExtDir.ToUpper().IndexOf(".SDE") + 4);
                                }
                                var connectionPath = new DatabaseConnectionFile(new Uri(sExtDir));
                                var geodatabase = new Geodatabase(connectionPath);

                                if (isTable)
                                    retTable = geodatabase.OpenDataset<Table>(sDataset);
                                else
                                    retTable = geodatabase.OpenDataset<FeatureClass>(sDataset);

                                break;
                            }

                        case "CAD Point Feature Class":
                        case "CAD Polyline Feature Class":
                        case "CAD Annotation Feature Class":
                        case "CAD Polygon Feature Class":
                            {
                                // CAD layers are read through a file-system datastore of type Cad,
                                // built on the same folder path.
                                var connectionPath = new FileSystemConnectionPath(new Uri(sExtDir), FileSystemDatastoreType.Cad);
                                using (var fileSystemDatastore = new FileSystemDatastore(connectionPath))
                                {
                                    if (isTable)
                                        retTable = fileSystemDatastore.OpenDataset<Table>(sDataset);
                                    else
                                        retTable = fileSystemDatastore.OpenDataset<FeatureClass>(sDataset);
                                }

                                break;
                            }

                        default:
                            {
                                // Any category not listed is treated as a feature service. The
                                // untrimmed sDatabase is used as the service URL.
                                var connectionProperties = new ServiceConnectionProperties(new Uri(sDatabase));
                                var geodatabase = new Geodatabase(connectionProperties);

                                if (isTable)
                                    retTable = geodatabase.OpenDataset<Table>(sDataset);
                                else
                                    retTable = geodatabase.OpenDataset<FeatureClass>(sDataset);

                                break;
                            }

                        // These coverage and Jet categories open nothing, so the method returns
                        // null for them.
                        case "Tic Feature Class":
                        case "Arc Feature Class":
                        case "Node Feature Class":
                        case "Point Feature Class":
                        case "Polygon Feature Class":
                        case "MS Jet Table":
                            {
                                break;
                            }

                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from opening are swallowed. With bMessage the path, dataset,
                    // category and exception text are reported, and the method still returns the
                    // current retTable.
                    if (bMessage)
                    {
                        CMsgSrv.SysMsg(
                                Obvebex.Common.Core.Properties.Resources.STR_Make_sure_the_database_path_is_correct
                                + sDatabase + ": " + sDataset + ": " + sCategory + ex.Message,
                                CHaMsgInfo.MsgType.kEMMsgProcess, CHaMsgInfo.MsgPlace.kEMMsgToUpLink, MsgBoxStyle.Information);
                    }
                }

                // Callers must check for null, because every failure path ends here with retTable
                // unset.
                return retTable;
            });

        }

        /// <summary>
        /// Recursive helper for PopulateBackLyrCombo. It adds the entries of one group layer and
        /// descends into nested group layers at any depth.
        /// </summary>
        private static async Task PopulateComboFromGroupLayer(ArcGIS.Desktop.Mapping.CompositeLayer pCompositLayer, ComboBox oCmbo,
                ArcGIS.Core.CIM.esriGeometryType nShapeType, bool bOnlyLayerName = false, bool bFeatureLayerOnly = true)
        {

            // An empty DBPath stops this level before any layer is examined.
            string sMapPath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath;
            if (sMapPath.Length < 1) return;
            // The suffix is upper-cased so that the comparisons below, which upper-case the layer
            // paths, ignore case.
            sMapPath = Strings.UCase(sMapPath + "\\Map\\Map.gdb");

            for (int j = 0; j <= pCompositLayer.Layers.Count - 1; j++)
            {
                var oTmpLayer = pCompositLayer.Layers[j];
                if (oTmpLayer != null)
                {
                    // Nested groups are handled by a recursive call that passes all filter options
                    // through unchanged.
                    if (oTmpLayer is ArcGIS.Desktop.Mapping.GroupLayer)
                    {
                        //回圈遞上去到Group的下層
                        await PopulateComboFromGroupLayer((ArcGIS.Desktop.Mapping.CompositeLayer)oTmpLayer, oCmbo, nShapeType, bOnlyLayerName, bFeatureLayerOnly);
                    }
                    else
                    {
                        // isOk decides whether the layer is treated as a feature layer below.
                        bool isOk = true;
                        // With bFeatureLayerOnly set, only FeatureLayer instances pass. Otherwise
                        // a raster layer adds its name at once and then skips the feature-layer
                        // logic.
                        if (bFeatureLayerOnly) isOk = oTmpLayer is ArcGIS.Desktop.Mapping.FeatureLayer;
                        else if (oTmpLayer is ArcGIS.Desktop.Mapping.RasterLayer)
                        {
                            oCmbo.Items.Add(oTmpLayer.Name);
                            isOk = false;
                        }

                        if (isOk)
                        {
                            ArcGIS.Desktop.Mapping.FeatureLayer oFtrLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)oTmpLayer;
                            // A positive shape type other than esriGeometryAny filters by
                            // geometry. Layers stored in the project's Map.gdb are always left
                            // out.
                            if (nShapeType > 0 && nShapeType != ArcGIS.Core.CIM.esriGeometryType.esriGeometryAny)
                            {
                                // sMapPath here is the upper-cased Map\Map.gdb path, the same
                                // as in the caller.
                                if (oFtrLayer.ShapeType == nShapeType && sMapPath != CHaModelBaseSrv.Instance.GetFeatureLayerFilePath(oFtrLayer).ToUpper())
                                {
                                    string strName;
                                    if (bOnlyLayerName)
                                        strName = oFtrLayer.Name;
                                    else
                                        strName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(oFtrLayer);

                                    // Empty or null names are not added, so a layer whose file
                                    // name cannot be resolved leaves no blank entry.
                                    if (string.IsNullOrEmpty(strName) == false)
                                    {
                                        oCmbo.Items.Add(strName);
                                    }
                                }
                            }
                            else  // NodeType
                            {
                                // Without a shape filter, every feature layer outside the
                                // project's Map.gdb is listed.
                                if (sMapPath != CHaModelBaseSrv.Instance.GetFeatureLayerFilePath(oFtrLayer).ToUpper())
                                {
                                    string strName;
                                    if (bOnlyLayerName)
                                        strName = oFtrLayer.Name;
                                    else
                                        strName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(oFtrLayer);

                                    if (string.IsNullOrEmpty(strName) == false)
                                    {
                                        oCmbo.Items.Add(strName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //'bOnlyLayerName: control layer file path or layer name
        public static async Task PopulateBackLyrCombo(ComboBox oCmbo, ArcGIS.Core.CIM.esriGeometryType nShapeType,
                                bool bOnlyLayerName = false, bool bResetCombo = true)
        {
            // With bResetCombo false, new names are appended after the combo's current items.
            if (bResetCombo)
                oCmbo.Items.Clear();

            // The early returns below leave the selection untouched, so SelectedIndex is set only
            // after a full scan.
            ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null)
                return;

            // Only the map's top-level layers are indexed here; the contents of group layers are
            // added through the recursive helper.
            int nLyrCount = pMap.Layers.Count;
            if (nLyrCount < 1) return;

            // Without a project DBPath there is nothing to compare layer paths against, so no
            // layer is added.
            string sMapPath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath;
            if (sMapPath.Length < 1) return;

            var oWinApi = new Obvebex.HaTools.CHaWinAPI();
            sMapPath = Strings.UCase(sMapPath + "\\Map\\Map.gdb");
            for (int i = 0; i <= nLyrCount - 1; i++)
            {
                var oTmpLayer = pMap.Layers[i];
                if (oTmpLayer != null)
                {
                    // Group layers are passed on with bFeatureLayerOnly left at its default of
                    // true.
                    if (oTmpLayer is ArcGIS.Desktop.Mapping.GroupLayer)
                        await PopulateComboFromGroupLayer((ArcGIS.Desktop.Mapping.CompositeLayer)oTmpLayer, oCmbo, nShapeType, bOnlyLayerName);
                    else if (oTmpLayer is ArcGIS.Desktop.Mapping.FeatureLayer)
                    {
                        ArcGIS.Desktop.Mapping.FeatureLayer pFeatLyr = (ArcGIS.Desktop.Mapping.FeatureLayer)oTmpLayer;
                        // Same filtering as in PopulateComboFromGroupLayer: the shape type must
                        // match, and layers in the project's Map.gdb are skipped.
                        if (nShapeType > 0 && nShapeType != ArcGIS.Core.CIM.esriGeometryType.esriGeometryAny)  // See arcengine.interop.10.3  Esri...tagesriGeometryType (03-Oct-2013)
                        {
                            if (pFeatLyr.ShapeType == nShapeType && sMapPath != CHaModelBaseSrv.Instance.GetFeatureLayerFilePath(pFeatLyr).ToUpper())
                            {
                                string strName = "";
                                if (bOnlyLayerName)
                                    strName = pFeatLyr.Name;
                                else
                                    strName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pFeatLyr);

                                // Here the name is checked with Length rather than IsNullOrEmpty,
                                // so only empty strings are skipped.
                                if (strName.Length > 0)
                                {
                                    oCmbo.Items.Add(strName);
                                }
                            }
                        }
                        else  // NodeType
                        {
                            if (sMapPath != CHaModelBaseSrv.Instance.GetFeatureLayerFilePath(pFeatLyr).ToUpper())
                            {
                                string strName = "";
                                if (bOnlyLayerName)
                                    strName = pFeatLyr.Name;
                                else
                                    strName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pFeatLyr);

                                if (strName.Length > 0)
                                {
                                    oCmbo.Items.Add(strName);
                                }
                            }
                        }
                    }
                }
            }

            // Selects the first entry whenever any name was added, including entries kept from
            // before when bResetCombo is false.
            if (oCmbo.Items.Count > 0)
                oCmbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Always clears the combo, then lists the names of raster layers in the focus map.
        /// </summary>
        public static void PopulateRasterLyrCombo(ComboBox oCmbo)
        {
            oCmbo.Items.Clear();

            ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null)
                return;

            // Only the map's direct layers are scanned; raster layers inside group layers are not
            // visited here.
            foreach (var pLayer in pMap.Layers)
            {
                if (pLayer is ArcGIS.Desktop.Mapping.RasterLayer || pLayer is ArcGIS.Desktop.Mapping.BasicRasterLayer)
                {
                    oCmbo.Items.Add(pLayer.Name);
                }
            }

            if (oCmbo.Items.Count > 0)
                oCmbo.SelectedIndex = 0;
        }

        public static void PopulateFeatureFieldCombo(FeatureClass pFeatureClass, ComboBox oCmbo, FieldType nFldType, bool bFirstItemBlank)
        {
            // Casts the FieldType enum to int and forwards to the integer overload.
            PopulateFeatureFieldCombo(pFeatureClass, oCmbo, (int)nFldType, bFirstItemBlank);
        }

        public static void PopulateFeatureFieldCombo(FeatureClass pFeatureClass, ComboBox oCmbo, int nFldType = -1, bool bFirstItemBlank = false)
        {
        }

        public static Table GetITableByTableName(string sTable, string sDBPath, bool bUseShapefileDriver = false)
        {
            return null;
        }

        public static void ClearMapGraphics(ArcGIS.Desktop.Mapping.Map pMap, bool bRefresh)
        {
        }

        //'This function determines whether a specified layer is stored
        //'in the project's system map folder.
        public static bool IsSystemLayer(ArcGIS.Desktop.Mapping.Layer layer)
        {
            if (layer is null)
                return false;
            if (CHaPrjSrv.Instance is null)
                return false;
            var sMapPath = CHaPrjSrv.Instance.DBPath;
            if (sMapPath.Length < 1)
                return false;

            var oWinApi = new Obvebex.HaTools.CHaWinAPI();
            // The prefix is DBPath\Map upper-cased, e.g. C:\PRJ\MAP. Any feature layer whose
            // upper-cased file path starts with it counts as a system layer.
            sMapPath = Strings.UCase(sMapPath + "\\Map");

            // Only feature layers are tested; every other layer type returns false.
            if ((layer is ArcGIS.Desktop.Mapping.FeatureLayer)
                            && CHaModelBaseSrv.Instance.GetFeatureLayerFilePath((ArcGIS.Desktop.Mapping.FeatureLayer)layer).ToUpper().StartsWith(sMapPath))
                return true;

            return false;
        }

        //'This function determines what flow units are being used for the current project
        public static bool IsUSUnit()
        {
            // Reads the project's flow unit from the run-option table and reports whether it is a
            // US unit.
            var rRetVal = false;
            Obvebex.DataAccess.XDBTable sCtbl = null;
            try
            {
                // rRetVal is set to true before the table is read, so an exception or a missing
                // record makes the method return true.
                rRetVal = true;
                // The record is looked up by the current run-option-set key taken from the system
                // variables.
                sCtbl = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRunOpt);
                var sRunOptionSet = SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVRunOptionSet);
                var tmpRecord = new Obvebex.DataAccess.HnRecord();
                if (sCtbl.SeekRecord(sRunOptionSet,
                    tmpRecord, Obvebex.DataAccess.DBConst.XDBRecAccept.XDBRecAcceptNormal, true))
                {
                    var lOpt = 0;
                    GlobalEnum.FlowUnitType iFlowUnit = GlobalEnum.FlowUnitType.kCFS;
                    // FLOW_UNIT is read only when FindField returns a positive index. Otherwise
                    // kCFS is kept, which counts as US.
                    lOpt = tmpRecord.FindField("FLOW_UNIT", 1);
                    // The field value is cast straight to FlowUnitType. The comparison that
                    // follows treats every enum value below kLPS as a US unit and kLPS or above as
                    // SI.
                    if (lOpt > 0)
                        iFlowUnit = (GlobalEnum.FlowUnitType)tmpRecord.Item(lOpt).Value;

                    //Pick US unit or SI unit
                    rRetVal = iFlowUnit < GlobalEnum.FlowUnitType.kLPS;
                }
            }
            catch
            {
            }

            // The table is reset whether or not the lookup succeeded, so this also runs after a
            // caught exception.
            if (sCtbl is object)
                sCtbl.Reset();
            sCtbl = null;

            return rRetVal;
        }

        /// <summary>
        /// Maps a FlowUnitType integer to its lower-case abbreviation; a value with no case returns
        /// an empty string.
        /// </summary>
        public static string GetFlowUnit(int nFlowUnit)
        {
            var sRetVal = "";
            switch ((GlobalEnum.FlowUnitType)nFlowUnit)
            {
                case GlobalEnum.FlowUnitType.kCFS:
                    sRetVal = "cfs";
                    break;

                case GlobalEnum.FlowUnitType.kGPM:
                    sRetVal = "gpm";
                    break;

                case GlobalEnum.FlowUnitType.kMGD:
                    sRetVal = "mgd";
                    break;

                case GlobalEnum.FlowUnitType.kIMGD:
                    sRetVal = "imgd";
                    break;

                case GlobalEnum.FlowUnitType.kAFD:
                    sRetVal = "afd";
                    break;

                case GlobalEnum.FlowUnitType.kLPS:
                    sRetVal = "lps";
                    break;

                case GlobalEnum.FlowUnitType.kLPM:
                    sRetVal = "lpm";
                    break;

                case GlobalEnum.FlowUnitType.kMLD:
                    sRetVal = "mld";
                    break;

                case GlobalEnum.FlowUnitType.kCMH:
                    sRetVal = "cmh";
                    break;

                case GlobalEnum.FlowUnitType.kCMD:
                    sRetVal = "cmd";
                    break;
            }
            return sRetVal;
        }

        //'To support mobile geodatabase
        public static string GetRelativePath(string sPath)
        {
            // Turns a path under the project's original location into a path relative to it. Any
            // other path is returned unchanged, and empty or null input returns "".
            var sRetVal = "";


            try
            {
                // A null sPath throws here; the catch logs it and "" is returned.
                if (sPath.Length < 1)
                    return sRetVal;

                sRetVal = sPath;
                var sOriPath = "";
                if (Obvebex.Common.Core.CHaPrjSrv.Instance is object)
                    sOriPath = Obvebex.Common.Core.CHaPrjSrv.Instance.m_sOriLocation;
                int nLen = sOriPath.Length;

                // The prefix is compared case-insensitively, and the path must be longer than the
                // origin so that a separator follows it.
                if (nLen > 0 && sPath.Length > nLen && sPath.Substring(0, nLen).ToUpper() == sOriPath.ToUpper())
                {
                    // Skips the origin plus one separator. For origin C:\Prj and path
                    // C:\prj\Data\a.gdb, the result is Data\a.gdb.
                    sRetVal = sPath.Substring(nLen + 1, sPath.Length - nLen - 1);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return sRetVal;
        }

        //'To support mobile geodatabase
        public static string GetAbsolutePath(string sPath)
        {
            // Reverses GetRelativePath: a relative path is joined onto the project's original
            // location, and any other path is returned as given.
            var sRetVal = "";

            try
            {
                if (sPath.Length < 1)
                    return sRetVal;

                sRetVal = sPath;
                var sOriPath = "";
                if (Obvebex.Common.Core.CHaPrjSrv.Instance is object)
                    sOriPath = Obvebex.Common.Core.CHaPrjSrv.Instance.m_sOriLocation;
                // A path counts as relative only when it has no colon and no double backslash, so
                // drive paths and UNC paths are left alone.
                if (sOriPath.Length > 0 && sPath.IndexOf(@":") + 1 < 1 && sPath.IndexOf(@"\\") + 1 < 1)
                {
                    // For origin C:\Prj, Data\a.gdb becomes C:\Prj\Data\a.gdb.
                    sRetVal = sOriPath + @"\" + sPath;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return sRetVal;
        }

        //'Add 12.00.05
        //'Function to return the current scenario path (ScenarioPath)
        public static string GetPrjScnOutputPath()
        {
            // Without a project instance the result is an empty string, although the active
            // scenario name has already been fetched.
            var sRetVal = "";

            var sActScenName = Obvebex.HaSrvReg.CHaBase.SysCallSrv.ScnGetActiveDataSet(Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetScenDataSetEnum());
            if (Obvebex.Common.Core.CHaPrjSrv.Instance is object)
            {
                // For a Key of C:\Prj\Net and an active scenario named Base, the path is
                // C:\Prj\Net.Out\Scenario\Base.
                sRetVal = Obvebex.Common.Core.CHaPrjSrv.Instance.Key + ".Out\\Scenario\\" + sActScenName;
            }

            return sRetVal;
        }

        /// <summary>
        /// Asks user for the name of a file to open or save.
        /// </summary>
        /// <param name="FileName">Project file name.</param>
        /// <param name="nDlgType">Type of dialog box to display (eOpen or eSave). </param>
        /// <param name="sExt">Primary file Extensions to use for Display Filter. e.g. "H2O"|"MDX".</param>
        /// <param name="sDescript">First file Extensions to use for Display Filter. e.g. "Network"|"TagView" </param>
        /// <param name="sForceTitle">force the Title of the file Browse dialog. Use with the listview </param>
        /// <param name="hWndParent">The handle of the owner window, or zero if the dialog is non-modal.</param>
        /// <returns>True if a file is selected; else false.</returns>
        /// 
        public static bool GetFileName(ref string FileName, Obvebex.HaTools.CHaWinAPI.DlgOpenType nDlgType, string sExt, string sDescript, string sForceTitle, IntPtr hWndParent)
        {
            // Builds the dialog filter and title from the pipe-separated inputs, calls the native
            // file prompt, and writes the chosen name back through FileName.
            var sDfltTitle = "";
            string sFilter = "";
            int sFlag = 0;
            string sTitle;

            //Read Input String
            string[] sAryExt = sExt.Split('|');
            // Descriptions pair with extensions by position, so the second description labels the
            // second extension.
            string[] sAryDes = sDescript.Split('|');

            // The first extension becomes the default one passed to the dialog.
            if (sExt.Length > 0)
            {
                sExt = sAryExt[0];
                
                //Description matches the extension order and must exist.
                for (int i = 0; i < sAryExt.Length; i++)
                {
                    // An extension is added to the filter only when a non-empty description sits
                    // at the same index.
                    if (sAryExt[i].Length > 0 && i < sAryDes.Length && sAryDes[i].Length > 0)
                    {
                        if (sAryDes.Length > 0)
                            sDfltTitle = sAryDes[i] + " File";
                        else
                            sDfltTitle = "";

                        // For sExt "H2O|MDX" and sDescript "Network|TagView", the filter grows to
                        // Network (*.H2O)|*.H2O|TagView (*.MDX)|*.MDX|.
                        sFilter = sFilter + sAryDes[i] + " (*." + sAryExt[i] + ")|*." + sAryExt[i] + "|";
                    }
                }
                // An All Files entry always ends the filter, after a closing double pipe.
                sFilter = sFilter + "All Files (*.*)|*.*||";

                // This assignment follows the loop, so the default title is External Project File
                // whenever extensions are given.
                sDfltTitle = "External Project File";
            }
            else
            {
                // With no extensions, the application's own H2O project files are offered.
                sDfltTitle = GlobalConst.APP_TITLE + " Project File";

                sExt = "H2O";
                sFilter = GlobalConst.APP_TITLE + " File (*.H2O)|*.H2O|All Files (*.*)|*.*||";
            }
            // A non-empty sForceTitle only turns the generated title on; the title text is built
            // from a fixed prefix and sDfltTitle.
            bool hasTitle = (sForceTitle.Length > 0);

            // Flag 0x1 asks for an existing file to open, and flag 0x2 asks for a new file name to
            // save.
            if (nDlgType == Obvebex.HaTools.CHaWinAPI.DlgOpenType.eOpen)
            {
                sFlag = 0x1;
                if (hasTitle)
                    sTitle = Obvebex.Common.Core.Properties.Resources.STR_Specify_an_Existing + sDfltTitle;
                else
                    sTitle = "";
            }
            else if (nDlgType == Obvebex.HaTools.CHaWinAPI.DlgOpenType.eSave)
            {
                sFlag = 0x2;
                if (hasTitle)
                    sTitle = "Specify a New " + sDfltTitle;
                else
                    sTitle = "";
            }
            else
            {
                // Any other dialog type returns false without showing a dialog and without
                // changing FileName.
                return false;
            }

            var ioFileName = FileName;
            // The native prompt edits ioFileName in place. Only on success is that value copied
            // back to FileName.
            if (SysCallSrv.Hx_UtilAskFilename(sFlag, ref ioFileName, sTitle, sExt, sFilter, 0x1, hWndParent))
            {
                FileName = ioFileName.ToString();
                return true;
            }
            // A cancelled or failed prompt clears FileName, so callers can test the string as well
            // as the return value.
            FileName = "";
            return false;
        }

        //'Add virtual unit tag support
        //'Return virtual units tag
        public static string GetUnitTag(int nUnitCat, int nUnitIndex, bool bLongForm)
        {
            // Returns the unit tag text for a unit category and index; bLongForm is passed
            // straight to the native call.
            var sRetVal = "";
            try
            {
                // The native call returns a pointer to an ANSI string, which is copied into a
                // managed string here.
                sRetVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(SysCallSrv.Hx_UnitCatGetUnitTag(nUnitCat, nUnitIndex, bLongForm));
                return sRetVal;
            }
            catch (Exception ex)
            {
                // Errors are reported through CMsgSrv, and the method then returns an empty
                // string.
                CMsgSrv.SysMsg("Get Unit Tag: " + ex.ToString(), CHaMsgInfo.MsgType.kEMMsgProcess, CHaMsgInfo.MsgPlace.kEMMsgToUpLink, MsgBoxStyle.Information);
            }
            return sRetVal;
        }

        //'Add 12.05.000
        //'Flash the selected nodes or links
        public static async void FlashElm(bool bIsNode, string sID)
        {
            // Chooses the node or link network type, then selects the element by ID with no
            // explicit map.
            int lElemType = (bIsNode) ? Obvebex.HaSrvReg.CHaBase.NetworkType.NetworkTypeNode : Obvebex.HaSrvReg.CHaBase.NetworkType.NetworkTypeLink;
            // FlashElm is async void, so callers cannot await it and control returns to them
            // before the selection finishes.
            await CHaMapSelection.SelectElementByID(null, lElemType, sID, true, false, false);
        }

        ///-****************************************************
        ///-' Functions: CheckID()
        ///-'
        ///-' Description: Return a copy of ID with uppcase and no trailing whitespaces.
        ///-'
        ///-' Arguments: Id - (IO) Input string variable
        ///-'            bReportError - (I) Report error if not pass checking.
        ///-'
        ///-' Returns: Whether that the id passes the checking.
        ///-***************************************************/

        public static bool CheckID(ref string Id, bool bReportError = false)
        {
            // Only trailing whitespace is trimmed. A leading space still counts as a bad character
            // and fails the check.
            string sId = Id.TrimEnd();

            // Characters rejected anywhere in an ID, including space and tab.
            var sBadChars = " \t,;'\"`[]=<>?|~!^()/*";

            // Up to 32 characters are accepted after trimming; 33 or more fail.
            if (sId.Length > 32)
            {
                if (bReportError)
                    MessageBox.Show("ID could not exceeds 32 characters.", "Stop", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            else if (sId.IndexOfAny(sBadChars.ToCharArray()) > -1)
            {
                if (bReportError)
                    MessageBox.Show("Invalid ID!", "Stop", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Id is rewritten only on success. For "ab1  " it becomes "AB1" and the method returns
            // true, while a rejected Id keeps its original text.
            Id = sId.ToUpper();
            return true;
        }
    }
}
