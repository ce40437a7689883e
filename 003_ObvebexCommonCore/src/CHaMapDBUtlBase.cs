/*
 * Keeps the database tables of a node-and-link network model in step with its ArcGIS map layers,
 * and runs the interactive network tools that work on both. Vertex and coordinate rows are written
 * from map geometry (UpdateVertexEx, UpdateNodeGeoEx), and geometry is rebuilt from those rows
 * (GetDBLine, GetEndPointFromDB). Tables are opened through CHaXDBSrv.Instance.OpenTableEx,
 * records are shaped by BlankRecord or SeekRecord, and field positions are looked up with
 * FindField. Geometry work and feature edits run inside QueuedTask.Run. The bulk tools (proximity
 * nodes, pipe split candidates, crossing pipes) find candidates with an in-memory R-tree and then
 * edit features inside one EditOperation callback. The proximity and split tools share a temporary
 * node-to-link table from CreateAuxLinkTable and delete it in their finally blocks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using RTree; 
using Microsoft.VisualBasic;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Extensions;
using ArcGIS.Core.CIM;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Forms;
using Obvebex.Common.Interfaces;
using Obvebex.Common.Core.Properties;
using static Obvebex.HaSrvReg.CHaBase;

namespace Obvebex.Common.Core
{
    /// <summary>
    /// Service object whose constructor publishes itself through the static Instance property. The
    /// network tools are instance methods. The nested SplittedLink and CrossingPipe classes hold
    /// the working state of the split and crossing-pipe edits.
    /// </summary>
    public class CHaMapDBUtlBase : CHaSrv
    {
        /// <summary>
        /// Shared by all instances. Every construction overwrites it, so Instance returns the last
        /// object built and is null until one has been constructed.
        /// </summary>
        protected static CHaMapDBUtlBase m_instance;
        public static CHaMapDBUtlBase Instance { get { return m_instance; } }
        //==================================================================
        //***********   Class Constructors and Destructors   ***********
        //==================================================================
        public CHaMapDBUtlBase()
        {
            // Registers this object as the shared Instance; any instance constructed later,
            // including a derived one, replaces this registration.
            m_instance = this;
        }
        //==================================================================
        //***********  General Functions and Procedures   ***********
        //==================================================================
        private static string EscapeSql(object oValue)
        {
            // Doubles each single quote so the value can sit inside a '...' literal in the MOID
            // filters built below; for example, O'B becomes O''B. A null object gives an empty
            // string through Convert.ToString.
            return Convert.ToString(oValue).Replace("'", "''");
        }
        /// <summary>
        /// Writes the vertex rows for one link from pLine. A caller that already holds the vertex
        /// table can pass it in to avoid reopening it; otherwise the table is opened here and Reset
        /// at the end. Field positions for SEQ, X and Y come from a blank record and are handed to
        /// UpdateVertexEx by reference. Any exception is swallowed by the catch and leaves the
        /// result false.
        /// </summary>
        public bool UpdateSingleLinkVertex(string sID, Polyline pLine, XDBTable oTabVertex = null)
        {
            bool bRet = false;
            // Records whether the table belongs to the caller, which decides whether it is Reset
            // before returning.
            bool bAssign = (oTabVertex != null);
            HnRecord oRec = new HnRecord();
            int nFldSeq = 0;
            int nFldX = 0;
            int nFldY = 0;
            try
            {
                bRet = false;
                if (!bAssign) oTabVertex = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoVertex, -999, -999);
                bool bOk = oTabVertex != null;
                if (bOk) bOk = oTabVertex.BlankRecord(oRec);
                if (bOk)
                {
                    // Indexes are resolved from the blank record so UpdateVertexEx can skip its
                    // own lookup; it only looks up an index that is still negative.
                    nFldSeq = oRec.FindField("SEQ", 1);
                    nFldX = oRec.FindField("X", 1);
                    nFldY = oRec.FindField("Y", 1);
                }
                if (pLine != null)
                {
                    if (bOk) bOk = UpdateVertexEx(sID, oTabVertex, pLine, oRec, ref nFldSeq, ref nFldX, ref nFldY, true);
                }
                bRet = bOk;
            }
            catch { }

            // Only a table opened here is Reset. A caller-supplied table is left open and
            // positioned for the caller's further use.
            if (!bAssign && oTabVertex != null) oTabVertex.Reset();
            oTabVertex = null;
            oRec = null;
            return bRet;
        }
        /// <summary>
        /// Rewrites the ordered vertex rows stored under sID, reusing existing rows in place before
        /// appending or deleting any. RecSeek puts the table on the first row for sID, and
        /// RecSeekNext steps through the following rows with that ID. Each point overwrites the
        /// current row until no row is left; after that, the remaining points are appended.
        /// Example: 5 old rows and 3 new points overwrite rows 1 to 3 with SEQ 0, 1, 2, and the
        /// final loop deletes rows 4 and 5. With 2 old rows and 4 points, 2 rows are overwritten
        /// and 2 appended. Returns the last write's result.
        /// </summary>
        public  bool UpdateVertexEx(string sID, XDBTable oTable, Polyline pLine, HnRecord oRec, ref int nFldSeq, ref int nFldX, ref int nFldY, bool bIncludeLastPoint = true)
        {
            bool bRet = false;
            if (pLine == null) return false;
            try
            {
                // Indexes come in by reference, so a caller looping over many links resolves them
                // once; only a negative index is looked up again.
                if (nFldSeq < 0) nFldSeq = oRec.FindField("SEQ", 1);
                if (nFldX < 0) nFldX = oRec.FindField("X", 1);
                if (nFldY < 0) nFldY = oRec.FindField("Y", 1);
                // bIncludeLastPoint is passed straight to SegCol2Points. A null point collection
                // is treated as zero points, which gives false below.
                var pPointCol = CHaGeometry.SegCol2Points(pLine, bIncludeLastPoint); // 加入頭尾兩端點, 
                int nCount = 0;
                if (pPointCol != null) nCount = pPointCol.Count;
                // Field 1 is the record's ID field. It is set to sID on every pass because the
                // same record object is reused for every vertex.
                HnField oFld1 = oRec.Item(1);
                // When sID has no rows yet, the loop appends every point. Otherwise RecSeek leaves
                // the table on the first existing row, and the first point overwrites it.
                bool bAppend = oTable.RecSeek(sID, 0) == false; // 不存在, 建立新記錄
                bool bUpdated = false;
                if (nCount > 0)
                {
                    for (int i = 1; i <= nCount; i++)
                    {
                        HnRecord r1 = oRec;
                        oFld1.Value = sID;
                        // SEQ is zero-based. The loop index i runs from 1 to nCount, so the first
                        // point gets SEQ 0 and the last gets nCount - 1.
                        r1.Item(nFldSeq).Value = i - 1;  // 增加 "起點" 序號
                        r1.Item(nFldX).Value = pPointCol[i - 1].X;
                        r1.Item(nFldY).Value = pPointCol[i - 1].Y;
                        if (bAppend == false)
                        {
                            // From the second point on, the table moves to the next row with this
                            // ID. Once none is left, bAppend becomes true and stays true, so every
                            // later point is appended.
                            if (i > 1) bAppend = oTable.RecSeekNext(sID, 0) == false;  // 定位下一筆
                            if (bAppend == false)
                            {
                                // A row carrying a deletion mark is recalled before it is
                                // overwritten, so the reused row is live again.
                                if (oTable.IsRecDeleted()) oTable.RecallRec();
                                bUpdated = oTable.UpdateRecord(oRec, false, false, false);
                            }
                        }
                        if (bAppend) bUpdated = oTable.AppendRecord(oRec, false, true);
                    } // 依序更新每一Vertex, 如果原有 Vertex 記錄點數比較多 , 則刪除多餘的
                }
                // Needed only while rows are still being updated in place; reaching append mode
                // means the old rows were all used. Rows left after the last overwritten one
                // belonged to a longer old line and are deleted one by one.
                if (!bAppend)
                {
                    while (oTable.RecSeekNext(sID, 1)) { oTable.DeleteRec(1); } // 刪除剩餘 Old Vertex 記錄段
                }
                bRet = bUpdated;
            }
            catch (Exception ex) { CMsgSrv.SysMsg(Resources.STR_Could_not_update_vertices_for_pipe  + sID + "': " + ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox); }
            return bRet;
        }
        /// <summary>
        /// Writes one node's X and Y into the node table from pPt. The table is opened here, and
        /// the X and Y positions come from a blank record. UpdateNodeGeoEx does the write, updating
        /// an existing row or appending a new one. A null point or an exception gives false.
        /// </summary>
        public bool UpdateSingleNodeGeo(string sID, MapPoint pPt)
        {
            bool bRet = false;
            bool bOk;
            XDBTable oTable = null;
            HnRecord oRec = new HnRecord();
            int nFldX = 0;
            int nFldY = 0;
            bRet = false;
            try
            {
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
                bOk = oTable != null;
                if (bOk) bOk = oTable.BlankRecord(oRec);
                if (bOk)
                {
                    nFldX = oRec.FindField("X", 1);
                    nFldY = oRec.FindField("Y", 1);
                    bOk = (nFldX > 0) && (nFldY > 0);
                }
                if (pPt != null)
                {
                    bRet = UpdateNodeGeoEx(sID, oTable, pPt, oRec, nFldX, nFldY);
                }
            }
            catch { }

            // The Reset comes after the try block, so the table is released whether or not the
            // write threw.
            if (oTable != null) oTable.Reset();
            oTable = null;
            oRec = null;
            return bRet;
        }
        /// <summary>
        /// Writes the coordinates for sID, updating its row if it exists and appending one if not.
        /// An existing row is positioned on and recalled if it is marked deleted; otherwise bAppend
        /// is set. oRec supplies the values written: field 1 is set to sID, and nFldX and nFldY are
        /// set from pPt. The caller must therefore pass an open table, valid field positions and a
        /// non-null point. The write itself, in either mode, is handed to CHaXDBSrv.UpdateRec along
        /// with the append flag.
        /// </summary>
        public bool UpdateNodeGeoEx(string sID, XDBTable oTable, MapPoint pPt, HnRecord oRec, int nFldX, int nFldY)
        {
            var bAppend = false;
            if (oTable.RecSeek(sID, 0))
            {
                if (oTable.IsRecDeleted()) oTable.RecallRec();
            }
            else
            {
                bAppend = true;
            }
            oRec.Item(1).Value = sID;
            oRec.Item(nFldX).Value = (pPt.X);
            oRec.Item(nFldY).Value = (pPt.Y);
            return CHaXDBSrv.Instance.UpdateRec(oTable, oRec, bAppend);
        }
        /// <summary>
        /// Does the same vertex rewrite as for links, but against the polygon vertex table. Field
        /// positions are taken from a blank record and passed to UpdateVertexEx. A null pSegCol
        /// gives false without writing.
        /// </summary>
        public bool UpdateSingleSubcatchVertex(string sID, Polyline pSegCol)
        {
            XDBTable oTab = null;
            HnRecord oRec = new HnRecord();
            int nFldSeq = -1;
            int nFldX = -1;
            int nFldY = -1;
            // The polygon vertex table is opened on every call; unlike the link variant, there is
            // no parameter for passing one in.
            oTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPolygon, -999, -999);
            bool bRet = oTab != null;
            if (bRet) bRet = oTab.BlankRecord(oRec);
            if (bRet)
            {
                nFldSeq = oRec.FindField("SEQ", 1);
                nFldX = oRec.FindField("X", 1);
                nFldY = oRec.FindField("Y", 1);
            }
            if (pSegCol != null)
            {
                if (bRet) bRet = UpdateVertexEx(sID, oTab, pSegCol, oRec, ref nFldSeq, ref nFldX, ref nFldY, true);
                return bRet;
            }

            oTab = null;
            oRec = null;
            return false;
        }
        /// <summary>
        /// Writes a raingage's coordinates through UpdateNodeGeoEx. Unlike the node version, it
        /// first tries to load the existing record, so the record written back carries that row's
        /// other field values. It starts from a blank record only when sID isn't found. With a
        /// non-null point, the return value is whatever UpdateNodeGeoEx reports.
        /// </summary>
        public bool UpdateSingleRaingageGeo(string sID, MapPoint pPt)
        {
            bool bRet;
            XDBTable oTable;
            HnRecord oRec = new HnRecord();
            int nFldX = -1;
            int nFldY = -1;
            oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRaingage, -999, -999);
            bRet = oTable != null;
            // The order of the || operands matters: BlankRecord runs only when SeekRecord didn't
            // find sID.
            if (bRet) bRet = oTable.SeekRecord(sID, oRec) || oTable.BlankRecord(oRec);
            if (bRet)
            {
                nFldX = oRec.FindField("X", 1);
                nFldY = oRec.FindField("Y", 1);
                bRet = (nFldX > 0) && (nFldY > 0);
            }
            // A null point skips the write and leaves bRet with the outcome of the field checks.
            if (pPt != null) bRet = UpdateNodeGeoEx(sID, oTable, pPt, oRec, nFldX, nFldY);

            oTable = null;
            oRec = null;
            return bRet;
        }
        /// <summary>
        /// Reads one stored point for sID and returns null when no row is found. Field positions
        /// are cached through the ref parameters: values below 1 are looked up, and the positions
        /// used by GetDBPointEx are copied back. It waits on the task's Result synchronously
        /// instead of awaiting it.
        /// </summary>
        private MapPoint GetDBPoint(string sID, XDBTable oTable, ref int nFldX, ref int nFldY)
        {
            HnRecord oRec = new HnRecord();
            if(!oTable.SeekRecord( sID, oRec)) return null;
            if (nFldX < 1) nFldX = oRec.FindField("X", 1);
            if (nFldY < 1) nFldY = oRec.FindField("Y", 1);
            var pointAndFields = GetDBPointEx(oRec, nFldX, nFldY).Result;
            nFldX = pointAndFields.Item2;
            nFldY = pointAndFields.Item3;
            return pointAndFields.Item1;
        }
        /// <summary>
        /// Builds a MapPoint from a record's X and Y on the worker thread through QueuedTask.Run.
        /// Field positions below 1 are resolved inside the task. The tuple returns them with the
        /// point so callers can reuse them for the next record.
        /// </summary>
        public Task<Tuple<MapPoint,int,int>> GetDBPointEx(HnRecord oRec, int nFldX, int nFldY)
        {
            return QueuedTask.Run(() =>
            {
                if (nFldX < 1) nFldX = oRec.FindField("X", 1);
                if (nFldY < 1) nFldY = oRec.FindField("Y", 1);
                HnRecord r1 = oRec;
                return new Tuple<MapPoint,int,int>(ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(r1.Item(nFldX).ToDouble, r1.Item(nFldY).ToDouble), nFldX, nFldY);
            });
        }
        /// <summary>
        /// Rebuilds a link's polyline from its vertex rows. SeekRecSet collects every row for sID,
        /// the set is sorted by SEQ, and each consecutive pair of distinct points becomes a line
        /// segment. With bSnapToNode, the first and last vertices are replaced by the FROM and TO
        /// node coordinates, read through oLinkRec and oNodeTable; the stored vertex is used when a
        /// node can't be found. The tuple holds a null polyline when fewer than two rows exist or
        /// every segment collapsed. A null tuple comes back when X or Y is missing or an exception
        /// occurs.
        /// </summary>
        public async Task<Tuple<Polyline, int, int>> GetDBLine(string sID, XDBTable oVertexTable, int nFldX, int nFldY, bool bSnapToNode, HnRecord oLinkRec,  XDBTable oNodeTable)
        {
            return await QueuedTask.Run(async() => {
                int nCount;
                int i;
                HnRecSet oHnRcs = new HnRecSet();
                HnRecord oRec;
                Segment pSeg;
                Polyline pPolyline = null;
                var segs = new List<Segment>();
                try
                {
                    // The returned count decides what follows: a single row can't form a segment,
                    // so only counts above 1 build geometry.
                    nCount = oVertexTable.SeekRecSet(sID, oHnRcs, 1, true);
                    if (nCount > 1)
                    {
                        if (nFldX < 1) nFldX = oVertexTable.FindField("X");
                        if (nFldY < 1) nFldY = oVertexTable.FindField("Y");
                        if (nFldX < 1 || nFldY < 1 ) return null;
                        // Sorting by SEQ restores the point order that UpdateVertexEx wrote (0, 1,
                        // 2, ...), whatever order the seek returned the rows in.
                        oHnRcs.OrderBy("SEQ");
                        MapPoint lastPoint = null;
                        MapPoint pPt = null;
                        for (i = 1; i <= nCount; i++)
                        {
                            oRec = oHnRcs.Item(i);
                            // Snapping applies only to the first and last rows; every interior
                            // vertex keeps its stored coordinates.
                            if (bSnapToNode && i == 1)
                            {
                                // Passing true reads the FROM node. The stored first vertex is the
                                // fallback when that node can't be resolved.
                                pPt = await GetEndPointFromDB(true, oLinkRec, oNodeTable);
                                if (pPt == null) pPt = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(oRec.Item(nFldX).ToDouble, oRec.Item(nFldY).ToDouble); // 沿用原鉤子尺度
                            }
                            else if (bSnapToNode && i == nCount)
                            {
                                pPt = await GetEndPointFromDB(false, oLinkRec, oNodeTable);
                                if (pPt == null) pPt = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(oRec.Item(nFldX).ToDouble, oRec.Item(nFldY).ToDouble); // 沿用原鉤子尺度
                            }
                            else
                            {
                                pPt = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(oRec.Item(nFldX).ToDouble, oRec.Item(nFldY).ToDouble);
                            }
                            if (lastPoint != null)
                            {
                                // Example: rows (0,0), (0,0), (5,0) give one segment from (0,0) to
                                // (5,0). The repeated point adds no segment but still becomes
                                // lastPoint, so the next segment starts from it.
                                if (!GeometryEngine.Instance.Equals(lastPoint, pPt))
                                {
                                    // Make sure that all the vertices are distint, otherwise esri will throw error. 
                                    pSeg = ArcGIS.Core.Geometry.LineBuilderEx.CreateLineSegment(lastPoint, pPt);
                                    segs.Add(pSeg);
                                }
                            }
                            lastPoint = pPt;
                        }
                    }
                    // With no segments there is no polyline. Item1 of the tuple stays null, which
                    // callers must check separately from a null tuple.
                    if (segs.Count > 0)
                    {
                        pPolyline = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(segs);
                    }
                    return new Tuple<Polyline, int, int>(pPolyline, nFldX, nFldY);
                }
                catch 
                { 
                    // Any exception during the build is reported with the link ID and turned into
                    // a null result.
                    CMsgSrv.SysMsg("Pipe '" + sID + Resources.STR_is_invalid, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                    return null;
                }
            });
        }
        /// <summary>
        /// Builds a straight two-point line from the link's FROM node to its TO node, ignoring any
        /// stored interior vertices. Returns null if either end node can't be resolved.
        /// </summary>
        public async Task<Polyline> GetDBLine2(HnRecord oLinkRec,XDBTable oTable)
        {
            Polyline returnValue = null;
            var pPt = await GetEndPointFromDB(true, oLinkRec, oTable);
            if (pPt != null)
            { 
                Segment pSeg;
                // The TO node is looked up only after the FROM node resolved.
                var pPt2 = await GetEndPointFromDB(false, oLinkRec, oTable);
                if (pPt2 != null)
                {
                    pSeg = ArcGIS.Core.Geometry.LineBuilderEx.CreateLineSegment(pPt, pPt2);
                    returnValue = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(pSeg);
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Looks up one end of a link in the node table; bFirstPoint selects the FROM field,
        /// otherwise TO is used. The node ID is trimmed, and the node's X and Y become a MapPoint
        /// created on the worker thread. Null is returned when the link record lacks that field,
        /// the ID is empty, the node isn't in oTable, or the node record lacks X or Y.
        /// </summary>
        private async Task<MapPoint> GetEndPointFromDB(bool bFirstPoint, HnRecord oLinkRec, XDBTable oTable)
        {
            return await QueuedTask.Run(() => {
                MapPoint pPt = null;
                string sNodeId = "";
                HnRecord oRec = new HnRecord();
                int nFldX = 0;
                int nFldY = 0;
                int nFld = oLinkRec.FindField(bFirstPoint ? "FROM" : "TO", 1);
                if (nFld > 0)
                    sNodeId = CHaStrHandle.StrTrim(oLinkRec.Item(nFld).Value);
                // An empty ID stops the lookup before SeekRecord is called.
                bool bRet = sNodeId.Length > 0;
                if (bRet) bRet = oTable.SeekRecord(sNodeId, oRec);
                if (bRet)
                {
                    nFldX = oRec.FindField("X", 1);
                    nFldY = oRec.FindField("Y", 1);
                    bRet = nFldX > 0 && nFldY > 0;
                }
                if (bRet) pPt = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(oRec.Item(nFldX).ToDouble, oRec.Item(nFldY).ToDouble); //  沿用原鉤子尺度, 留待 UI 對應Z 水平
                return pPt;
            });
        }

        /// <summary>
        /// Deletes every feature in the layer chosen by nLayerIndex. The work is queued with
        /// QueuedTask.Run and not awaited, so this method does not wait for the deletions to
        /// finish. Features are deleted one by one through a Search cursor over the layer's feature
        /// class.
        /// </summary>
        public void DeleteAllMapElements(Map pMap, int nLayerIndex)
        {
            QueuedTask.Run(async() =>
            {
                FeatureLayer pFeatureLayer;
                FeatureClass pFeatureClass;
                RowCursor pFeatureCursor = null;
                Feature pFeature;
                // The layer is looked up by nLayerIndex through ModelSrv and cast to FeatureLayer;
                // its feature class supplies the cursor.
                pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, nLayerIndex, "");
                pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                pFeatureCursor = pFeatureClass.Search();
                // MoveNext must come before Current. The loop stops when Current, cast with as, is
                // no longer a Feature.
                pFeatureCursor.MoveNext();
                pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
                while (pFeature != null)
                {
                    pFeature.Delete();
                    pFeatureCursor.MoveNext();
                    pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
                }
                if (pFeature != null) pFeature.Dispose();
                pFeature = null;
                // The cursor and the feature class are disposed once all rows have been visited.
                if (pFeatureCursor != null) pFeatureCursor.Dispose();
                pFeatureCursor = null;
                if (pFeatureClass != null) pFeatureClass.Dispose();
                pFeatureClass = null;
            });
        }
        /// <summary>
        /// Asks for an element ID and recalls it as a node or a link. The dialog's m_bOk and m_sID
        /// carry the user's choice. The ID must pass the existence check made with the
        /// deleted-record option; otherwise a warning names it. A successful Hx_RecallElm call
        /// opens the element's properties and reports success, and a failed one reports that the
        /// recall didn't happen. Outcomes reach the user through these messages.
        /// </summary>
        public bool RecallElement(bool bIsNode)
        {
            bool result = false;
            frmGetID oFrmGetID;
            string sID;
            // The dialog title shows whether a node or a link is being recalled, and ShowDialog
            // keeps the form modal.
            oFrmGetID = new frmGetID();
            oFrmGetID.Text = bIsNode ? "Recall - Node" : "Recall - Link";
            oFrmGetID.ShowDialog();
            if (oFrmGetID.m_bOk == true)
            {
                sID = oFrmGetID.m_sID;
                // The existence check runs with XDBRecAcceptDeleted. A false result stops with a
                // warning naming the ID.
                if (CHaMapIDSuggest.IsIDExisting(oFrmGetID.m_sID, bIsNode, false, DBConst.XDBRecAccept.XDBRecAcceptDeleted) == false)
                {
                    CMsgSrv.SysMsg($"{Resources.STR_Could_not_find_deleted}{(bIsNode ? "Node '" : "Link '")}{ oFrmGetID.m_sID }'.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal);
                    return result;
                }
                else
                {
                    var ab = CHaBase.SysCallSrv.Hx_RecallElm(bIsNode ? NetworkType.NetworkTypeNode : NetworkType.NetworkTypeLink, sID, true);
                    if (ab)
                    {
                        CHaBase.MapSrv.ActivateElmIDProp(bIsNode, sID);
                        CMsgSrv.SysMsg($"{(bIsNode ? "Node '" : "Link '")}{sID}{Resources.STR_has_been_recalled}", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Recall");
                        return result;
                    }
                    else
                    {
                        CMsgSrv.SysMsg($"{Resources.STR_Could_not_recall}{(bIsNode ? "Node '" : "Link '")}{sID}'.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Recall");
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Stores a new LENGTH for link sID and passes the same value to MapSrv.UpdatePipeLen.
        /// Nothing happens if the table has no LENGTH field or sID isn't found. The field is
        /// fetched into oFld and its Value replaced. The map service is then notified, and
        /// UpdateField writes the value back.
        /// </summary>
        public void UpdateLengthEx(XDBTable oTab, string sID, double rLength)
        {
            int nFldLen;
            HnField oFld = new HnField();
            nFldLen = oTab.FindField("LENGTH");
            // A LENGTH position below 1 means the field is absent, and nothing is changed.
            if (nFldLen < 1) return;

            if (!oTab.RecSeek(sID, 1)) return;

            if (oTab.FetchField(nFldLen, oFld) == true)
            {
                oFld.Value = rLength;
                CHaBase.MapSrv.UpdatePipeLen(sID, rLength);
                oTab.UpdateField(nFldLen, oFld);
            }
        }
        /// <summary>
        /// Sets junction sID's ELEVATION to a length-weighted average of the elevations at the far
        /// ends of its first two connected links. For each link, the end that isn't sID is looked
        /// up in the junction table. Lengths come from the matching pipe features on the map, and
        /// each neighbour's elevation is weighted by the length of its own link. Example: a
        /// neighbour at 10 over a 30-unit link and one at 20 over a 10-unit link give (10*30 +
        /// 20*10) / 40 = 12.5.
        /// </summary>
        public async Task<bool> UpdateJunctionElevation(string sID)
        {
            XDBTable oJunctionTable;
            XDBTable oLinkTable;
            int nEleFld;
            HnField oFld = new HnField();
            string sWhere;
            HnRecSet oRecSet = new HnRecSet();
            int nRec;
            double rElevation;
            double rElevation1;
            double rElevation2;
            string sLinkID1;
            string sLinkID2;
            double rLen1 = 0;
            double rLen2 = 0;
            string sJunctionID1;
            string sJunctionID2;
            oJunctionTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction, -999, -999);
            if (oJunctionTable == null) return false;
            // Without an ELEVATION field there is nothing to update, so the method returns false
            // before the link table is opened.
            nEleFld = oJunctionTable.FindField("ELEVATION");
            if (nEleFld < 1) return false;
            oLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
            // The filter uses the table's own query syntax, with .or. joining the FROM and TO
            // tests. Query fills oRecSet and returns how many links matched.
            sWhere = "FROM= '" + sID + " ' .or. TO= '" + sID + " '";
            nRec = oLinkTable.Query(sWhere, "ID", oRecSet, 1, true);
            // A junction with no links has no neighbours to average, so the method returns false
            // and leaves the elevation unchanged.
            if (nRec < 1) return false;

            // Record-set columns 1 to 3 are read as the link ID and its two end nodes. Only the
            // first two matches are used; any others are ignored.
            sLinkID1 = CHaStrHandle.StrTrim(oRecSet.Item(1).Item(1).Value);
            sJunctionID1 = CHaStrHandle.StrTrim(oRecSet.Item(1).Item(2).Value);
            sJunctionID2 = CHaStrHandle.StrTrim(oRecSet.Item(1).Item(3).Value);
            string sJunctionID;
            // Picks the opposite end: if the link's first end node equals sID, the second is the
            // neighbour; otherwise the first is.
            if (sJunctionID1 == sID) sJunctionID = sJunctionID2; else sJunctionID = sJunctionID1;
            // If the first neighbour is missing from the junction table, the method returns false.
            if (oJunctionTable.RecSeek(sJunctionID, 1) == false) return false;

            oJunctionTable.FetchField(nEleFld, oFld);
            rElevation1 = oFld.ToDouble;
            rElevation = rElevation1;
            // With one connected link, this block is skipped and true is returned without writing
            // anything, because the average needs a second neighbour.
            if (nRec > 1)
            {
                sLinkID2 = CHaStrHandle.StrTrim(oRecSet.Item(2).Item(1).Value);
                sJunctionID1 = CHaStrHandle.StrTrim(oRecSet.Item(2).Item(2).Value);
                sJunctionID2 = CHaStrHandle.StrTrim(oRecSet.Item(2).Item(3).Value);
                string sJunctionID0;
                if (sJunctionID1 == sID) sJunctionID0 = sJunctionID2; else sJunctionID0 = sJunctionID1;
                // A missing second neighbour takes the first neighbour's elevation, so the average
                // then equals rElevation1.
                if (oJunctionTable.RecSeek(sJunctionID0, 1) == false)
                    rElevation2 = rElevation1;
                else
                {
                    oJunctionTable.FetchField(nEleFld, oFld);
                    rElevation2 = oFld.ToDouble;
                }
                // A pipe feature that can't be found keeps its length at 0 and so gets no weight.
                var pFeature1 = await CHaMapSelection.GetFeatureByID(NetworkType.NetworkTypePipe, sLinkID1);
                if(pFeature1!=null) rLen1 = CHaGeometry.GetLineLen((Polyline)pFeature1.GetShape());

                var pFeature2 = await CHaMapSelection.GetFeatureByID(NetworkType.NetworkTypePipe, sLinkID2);
                if(pFeature2 != null) rLen2 = CHaGeometry.GetLineLen((Polyline)pFeature2.GetShape());
                // Both weights are link lengths. The sum test avoids dividing by zero, and when
                // both lengths are 0 the first neighbour's elevation is kept.
                if(rLen1+rLen2>0) rElevation = (rElevation1 * rLen1 + rElevation2 * rLen2) / (rLen1 + rLen2);
                // The average is written only if sID itself exists in the junction table.
                // FetchField loads the field object that UpdateField then writes back.
                if (oJunctionTable.RecSeek(sID, 1))
                {
                    oJunctionTable.FetchField(nEleFld, oFld);
                    oFld.Value=(rElevation);
                    oJunctionTable.UpdateField(nEleFld, oFld);
                }
            }
            return true;
        }
        /// <summary>
        /// Draws a temporary straight line, as event geometry, from the FROM node to the TO node of
        /// each link the user selects. After the hot-select step, PopulateSelectedCBTables fills
        /// the CBLink table, which is walked from the top with RecTop and RecSkip. Each record runs
        /// a chain of checks held in bOk. A link with a missing record, empty end IDs, an unknown
        /// node or no X/Y field is skipped without stopping the walk. Exceptions are swallowed, and
        /// the tables and map selection are reset after the try block.
        /// </summary>
        public async void DisplayConnectivity()
        {
            bool bOk;
            XDBTable oNodeTable = null;
            XDBTable oLinkTable = null;
            XDBTable oCBLinkTable = null;
            HnRecord oRec = new HnRecord();
            HnRecord oRecCBLink = new HnRecord();
            int nFld = 0;
            int nFromFld = 0;
            string sFrom = "";
            int nToFld = 0;
            string sTo = "";
            double nX = 0;
            double nY = 0;
            Polyline pLine = null;
            Segment pSeg = null;
            MapPoint pPt1 = null;
            MapPoint pPt2 = null;
            string sLinkId = "";

            CMsgSrv.SysMsg("Display Connectivity > Select the desired pipes...", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            // A cancelled or failed selection ends the command before any table is opened.
            if (CHaMapSelection.ExcuteHotSelect(IntPtr.Zero, NetworkType.NetworkTypeLink, GlobalEnum.HotSelMode.HotSelModeMulti, false) == false)
            {
                return;
            }
            // PopulateSelectedCBTables must succeed before the CBLink table is read; a false
            // result ends the command.
            if (await CHaMapSelection.PopulateSelectedCBTables() == false) return;
            try
            {
                oLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                bOk = oLinkTable != null;
                if (bOk)
                {
                    nFromFld = oLinkTable.FindField("FROM");
                    nToFld = oLinkTable.FindField("TO");
                    bOk = (nFromFld > 0 && nToFld > 0);
                }
                if (bOk)
                {
                    oNodeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
                    bOk = oNodeTable != null;
                }
                if (bOk)
                {
                    oCBLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBLink, -999, -999);
                    bOk = oCBLinkTable != null;

                }
                // RecTop fails on an empty CBLink table, which skips the loop.
                if (bOk) bOk = oCBLinkTable.RecTop(1);
                if (bOk)
                {
                    pSeg = null;
                    pPt1 = null;
                    pPt2 = null;
                    do
                    {
                        // bOk is reassigned from FetchRecord at the start of every record, so a
                        // failed check on one link doesn't carry over to the next.
                        bOk = oCBLinkTable.FetchRecord(oRecCBLink);
                        if (bOk) sLinkId = CHaStrHandle.StrTrim(oRecCBLink.Item(1).Value);
                        if (bOk)
                        {
                            // oRec is shared between the link and node lookups, so it is reset
                            // before each seek to drop the previous record's fields.
                            oRec.Reset();
                            bOk = oLinkTable.SeekRecord(sLinkId, oRec);
                        }
                        if (bOk)
                        {
                            sFrom = CHaStrHandle.StrTrim(oRec.Item(nFromFld).Value);
                            sTo = CHaStrHandle.StrTrim(oRec.Item(nToFld).Value);
                            // A link missing either end ID can't be drawn and is skipped.
                            bOk = sFrom.Length > 0 && sTo.Length > 0;
                        }
                        if (bOk)
                        {
                            oRec.Reset();
                            bOk = oNodeTable.SeekRecord(sFrom, oRec);
                        }
                        if (bOk)
                        {
                            // X and Y positions are looked up each time because oRec has just been
                            // refilled by a node seek.
                            nFld = oRec.FindField("X", 1);
                            if (nFld < 1) bOk = false;
                            if (bOk) nX = oRec.Item(nFld).ToDouble;
                        }
                        if (bOk)
                        {
                            nFld = oRec.FindField("Y", 1);
                            if (nFld < 1) bOk = false;
                            if (bOk) nY = oRec.Item(nFld).ToDouble;
                        }
                        if (bOk)
                        {
                            pPt1 = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(nX, nY);
                        }
                        if (bOk)
                        {
                            oRec.Reset();
                            bOk = oNodeTable.SeekRecord(sTo, oRec);
                        }
                        if (bOk)
                        {
                            nFld = oRec.FindField("X", 1);
                            if (nFld < 1) bOk = false;
                            if (bOk) nX = oRec.Item(nFld).ToDouble;
                        }
                        if (bOk)
                        {
                            nFld = oRec.FindField("Y", 1);
                            if (nFld < 1) bOk = false;
                            if (bOk) nY = oRec.Item(nFld).ToDouble;
                        }
                        // The segment is built and added inside QueuedTask.Run. The lambda reads
                        // this iteration's bOk, pPt1, nX and nY because the task is awaited before
                        // the loop moves on.
                        await QueuedTask.Run(async () =>
                        {
                            if (bOk)
                            {
                                pPt2 = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(nX, nY);
                                pSeg = ArcGIS.Core.Geometry.LineBuilderEx.CreateLineSegment(pPt1, pPt2);
                            }
                            if (bOk)
                            {
                                pLine = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(pSeg);
                                await CHaMapBaseSrv.Instance.AddEventGeometry(pLine);
                            }
                        });

                    } while (oCBLinkTable.RecSkip(1, 1));

                }
            }
            catch (Exception)
            {
            }

            // These resets run after the try block whether the walk finished or threw, and the map
            // selection is cleared last.
            if (oLinkTable != null) oLinkTable.Reset();
            if (oNodeTable != null) oNodeTable.Reset();
            if (oCBLinkTable != null) oCBLinkTable.Reset();
            CHaMapSelection.ResetSelection(true);
        }
        /// <summary>
        /// Lets the user pick one node and lists the links attached to it through Hx_ListNodeLinks.
        /// </summary>
        public void ShowConnectedLinks()
        {
            CMsgSrv.SysMsg(Resources.STR_Show_Connected_Links_pick_the_desired, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            // Only a non-empty ID from the pick goes on to the listing and the selection reset.
            string sID = CHaMapSelection.GetHotSelectID(NetworkType.NetworkTypeNode, IntPtr.Zero, true);
            if (sID.Length > 0)
            {
                CMsgSrv.SysMsg(Resources.STR_The_following_links_connects_to_Node + sID + "':", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                CHaBase.SysCallSrv.Hx_ListNodeLinks(sID);
                CHaMapSelection.ResetSelection(true);
            }
        }
        /// <summary>
        /// Updates link geometry for the pipes the user selects. Features marked by the selection
        /// are fetched from the layer for element type 5 with the SELCODE filter and passed as a
        /// cursor to UpdateLinksGeo; on success, a message names the layer. The selection is
        /// cleared at the end, including when the layer is missing or the update fails.
        /// </summary>
        public async void UpdateLinks()
        {
            string sFilter;
            CMsgSrv.SysMsg(Resources.STR_Update_Pipes_Select_the_desired_pipes, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            if (CHaMapSelection.ExcuteHotSelect(IntPtr.Zero, NetworkType.NetworkTypePipe, GlobalEnum.HotSelMode.HotSelModeMulti, false) == false)
            {
                return;
            }
            Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null) return;
            sFilter = "SELCODE=1"; // selected pipes only
            RowCursor pFeatureCursor;
            if (sFilter.Length >= 1)
            {
                // The loop covers only i = 5, so it runs once, and the i == 5 argument to
                // UpdateLinksGeo is true.
                for (int i = 5; i <= 5; i++)
                {
                    FeatureLayer pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, i, "");
                    if (pFeatureLayer != null)
                    {
                        // SearchFeatures applies the SELCODE filter to the layer, so only marked
                        // pipes reach UpdateLinksGeo.
                        pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer, sFilter);
                        if (CHaDataExchangeBase.Instance.UpdateLinksGeo(pFeatureCursor, i == 5))
                        {
                            CMsgSrv.SysMsg($"geometry of selected {pFeatureLayer.Name}{Resources.STR_has_been_updated}", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                        }
                    }
                }
            }

            CHaMapSelection.ResetSelection(true);
        }
        protected bool ChkDirection(RowCursor pFeatureCursor, double rTol, bool bDomain, bool bToFix, string sType = "pipe")
        {
            return false;
        }
        public void VerifyLinkDirect(bool bToFix)
        {
        }
        /// <summary>
        /// Changes the FROM node, the TO node or both for link sID. Each flag decides whether its
        /// end is overwritten, so one end can be moved while the other keeps its stored value. The
        /// link must already exist and both fields must be present; otherwise nothing is written.
        /// Exceptions are swallowed and give false, and the link table opened here is Reset before
        /// returning.
        /// </summary>
        public bool UpdateLinkFromTo(string sID, string sFrom, string sTo, bool bUpdateFrom, bool bUpdateTo)
        {
            bool bRet = false;
            XDBTable oLinkTableM = null;
            bool bOk;
            int nFldFrom = 0;
            int nFldTo = 0;
            HnRecord oRecLink = new HnRecord();
            try
            {
                bRet = false;
                oLinkTableM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                bOk = oLinkTableM != null;
                if (bOk) bOk = oLinkTableM.SeekRecord(sID, oRecLink);
                if (bOk)
                {
                    nFldFrom = oRecLink.FindField("FROM", 1);
                    nFldTo = oRecLink.FindField("TO", 1);
                    bOk = ((nFldFrom > 0) && (nFldTo > 0));
                }
                if (bOk)
                {
                    // Only the flagged ends get new values before the whole record is written
                    // back.
                    if (bUpdateFrom) oRecLink.Item(nFldFrom).Value = (sFrom);
                    if (bUpdateTo) oRecLink.Item(nFldTo).Value = (sTo);
                    bOk = oLinkTableM.UpdateRecord(oRecLink, true, false, false);
                }
                bRet = bOk;
            }
            catch { }

            if (oLinkTableM != null) oLinkTableM.Reset();
            oLinkTableM = null;
            return bRet;
        }
        /// <summary>
        /// Copies an existing pipe to a new ID through a chain of CloneRecord calls, stopping at
        /// the first one that fails. The call passing 40 also takes the new from and to nodes, the
        /// call passing 63 takes sDecript, and the call passing 66 has no overrides. When
        /// CHaFacilityDomainSrv reports that the network is not full, InsertDefault is called with
        /// 3 for sNewID.
        /// </summary>
        public void CloneAPipe(string sOldID, string sNewID, string sFrom, string sTo, string sDecript)
        {
            bool bOk = CHaXDBSrv.Instance.CloneRecord(sOldID, sNewID, 40, "", sFrom, sTo);
            if (bOk) bOk = CHaXDBSrv.Instance.CloneRecord(sOldID, sNewID, 63, sDecript, "", "");
            if (bOk) bOk = CHaXDBSrv.Instance.CloneRecord(sOldID, sNewID, 66, "", "", "");
            if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
            {
                bOk = CHaXDBSrv.Instance.InsertDefault(sNewID, 3, "", "", "");
            }
        }
        /// <summary>
        /// Asks the user for a start node and runs a network trace from it. The three flags become
        /// bytes 0 or 1 for the system call (Convert.ToByte(true) is 1). When upstream or
        /// downstream tracing is requested, Hx_UtilTraceNetworkEx receives both direction flags;
        /// otherwise Hx_UtilTraceNetwork runs with only the node-only flag. An empty ID from the
        /// pick ends the command without a trace.
        /// </summary>
        public void TraceNetwork(bool bNodeOnly, bool bUpstreamNetwork, bool bDownstramNetwork)
        {
            string sID;
            byte nNodeOnly;
            byte nUpstreamNetwork;
            byte nDownstramNetwork;
            CMsgSrv.SysMsg(Resources.STR_Select_desired_starting_node, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            sID = CHaMapSelection.GetHotSelectID(31, IntPtr.Zero, true);
            nNodeOnly = Convert.ToByte(bNodeOnly);
            nUpstreamNetwork = Convert.ToByte(bUpstreamNetwork);
            nDownstramNetwork = Convert.ToByte(bDownstramNetwork);
            if (sID.Length > 0)
            {
                CMsgSrv.SysMsg($"{Resources.STR_node}{sID}{Resources.STR_selected}", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.Information, false, false);
                CHaMapSelection.ResetSelection(false);
                if (bUpstreamNetwork || bDownstramNetwork)
                {
                    CHaBase.SysCallSrv.Hx_UtilTraceNetworkEx(sID, nNodeOnly, nUpstreamNetwork, nDownstramNetwork);
                }
                else
                {
                    CHaBase.SysCallSrv.Hx_UtilTraceNetwork(sID, nNodeOnly);
                }
            }

        }
        /// <summary>
        /// Reports whether sID already appears in the first nTotal crossing pairs, as either pipe.
        /// The comparison ignores case by upper-casing both sides. SelectCorssingPipes uses it so
        /// each pipe is entered in at most one pair. With nTotal 0 the loop doesn't run, and the
        /// result is false.
        /// </summary>
        protected bool FindCrossingPipe(int nTotal, string sID, CrossingPipe[] oCrossingPipes)
        {
            bool bRet = false;
            bRet = false;
            for (int i = 0; i <= nTotal - 1; i++)
            {
                if (sID.ToUpper() == Strings.UCase(oCrossingPipes[i].oPipe2.sID))
                {
                    bRet = true;
                    return bRet;
                }
                else if (sID.ToUpper() == Strings.UCase(oCrossingPipes[i].oPipe1.sID))
                {
                    bRet = true;
                    return bRet;
                }
            }

            return bRet;
        }
        /// <summary>
        /// Finds pairs of nodes that lie within the search distance of each other but share no
        /// link, reports them, and can merge them or add them to the facility domain. After the
        /// settings dialog, node extents (all nodes, or the domain's) go into an R-tree keyed by
        /// the ID in field 2, and a second cursor walks the same nodes. For each node, the first
        /// nearby node not reached through an existing link becomes its partner. Accepted pairs are
        /// kept in the parallel lists oStrSource and oStrDest, which then drive MergeNodeEx and the
        /// batched domain updates.
        /// </summary>
        public async void SelectProximityNodes(CHaMapSettings oMapSettings)
        {
                Feature pFeature;
                string sCloseID;
                string sNodeID;
                string sFilter;
                bool bOk;
                RowCursor pCloseFeatureCursor;

			// oMapSettings is handed to the dialog, and the distance and option flags read later
			// come from it.
			frmJoinDisconnected oForm = new frmJoinDisconnected();
			if (oForm.Init(oMapSettings, Resources.STR_Locate_Nodes_in_Close_Proximity, "Add to Domain", Resources.STR_Join_Nodes_in_Close_Proximity) == false) return;
			oForm.ShowDialog();
			if (oForm.m_bOk == false) return;

			XDBTable oTableLink = null;
			RowCursor pFeatureCursor=null;
			
			XDBTable oTableAuxLink = null;
			string sAuxLinkTable="";
			try
			{
                CHaBase.MapSrv.AoApp.SetMouseCursor(2); // set busy mouse!!
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null) return ;
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                if (oTableLink == null) return;
                // The auxiliary table is required here; without it the command stops.
                sAuxLinkTable = CreateAuxLinkTable(oTableLink);
                if (sAuxLinkTable == "") return;
                oTableAuxLink = CHaXDBSrv.Instance.OpenTable(sAuxLinkTable, -999, -999);

                FeatureLayer pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, 0, "");
                FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);

                int nTotal = await CHaLayerSrv.GetCount(pFeatureClass);
                // An empty node layer ends the command. pFeatureClass is also reused later for the
                // batched MOID searches.
                if (nTotal < 1) return;

                pFeature = null;
                RTree<string> spatialTree = null;
				// The loop runs twice. The first cursor is used up building the tree and then
				// disposed; the second pass only fetches a fresh cursor, which stays in
				// pFeatureCursor for the proximity scan.
				for (int x =0; x<=1; x++)
				{
					if (oMapSettings.m_bSearchNodesInDomain == true)
					{ 
						pFeatureCursor = await CHaMapSelection.GetDomainFeatureCursor(pMap, 0, false);
					}
					else
					{
						pFeatureCursor = await CHaLayerSrv.TableSearch(pFeatureClass);
					}
					if (spatialTree == null)
					{
						spatialTree = new RTree<string>();
						await QueuedTask.Run(() => {
							pFeatureCursor.MoveNext();
							pFeature = (Feature)pFeatureCursor.Current;

							while (pFeature != null)
							{
								var geom = pFeature.GetShape();
								if (geom != null)
								{
									// A point's extent has equal minimum and maximum, so each node
									// goes in as a degenerate rectangle with z fixed at 0,
									// matching the z of the search point.
									var rec = new RTree.Rectangle(geom.Extent.XMin, geom.Extent.YMin, geom.Extent.XMax, geom.Extent.YMax, 0d, 0d);
									// Field 2 is read as the node ID here and in the scan, so tree
									// entries and scanned nodes compare by the same value.
									spatialTree.Add(rec, Convert.ToString(pFeature[2]));
								}
								pFeatureCursor.MoveNext();
								pFeature = (Feature)pFeatureCursor.Current;
							}
						});
						pFeatureCursor.Dispose();
					}
				}
				// 設幾個 初始變數
				await QueuedTask.Run(() =>
				{
                    // Positions the second cursor on its first node before the scan starts.
                    pFeatureCursor.MoveNext();
                    pFeature = (Feature)pFeatureCursor.Current;
                });
                // The link table must have FROM and TO fields; a negative position ends the
                // command.
                if (oTableLink.FindField("FROM") < 0) return;
                if (oTableLink.FindField("TO") < 0) return;
                HnRecSet oHnRcs = new HnRecSet();
                int nCounter = 0;
                HnStrList oStrSource = new HnStrList();
                HnStrList oStrDest = new HnStrList();
                ProgressorSource pProgressSource = new ProgressorSource(Resources.STR_Searching_nodes_in_close_proximity, false);
                pProgressSource.Progressor.Max = (uint)nTotal;
                // The scan runs on the worker thread with the progressor attached and advances it
                // one step per node visited.
                await QueuedTask.Run(() =>
                {
                    double rSearchingDist = oMapSettings.m_rPipeSearchingDist;
                    MapPoint pPt;
                    while (pFeature != null)
                    {
                        sCloseID = "";
                        sNodeID = "";
                        sFilter = "";
                        bool bFound = false;
                        List<string> closeNodes = null;
                        if (pFeature[2] != null)
                        {
                            sNodeID = Convert.ToString(pFeature[2]);
                        }
                        bFound = false;
                        // A node already chosen as some pair's partner isn't used as a source. A
                        // Find result below 1 is treated as not found.
                        bOk = oStrDest.Find(sNodeID, 1) < 1;
                        if (bOk)
                        {
                            pPt = (MapPoint)pFeature.GetShape();
                            if (pPt != null)
                            {
                                // WithinDistance returns the IDs within m_rPipeSearchingDist of
                                // the node, which include the node itself when it is in the tree.
                                // The test passes unless the list holds exactly one ID and that ID
                                // is a different node.
                                closeNodes = spatialTree.WithinDistance(new RTree.Point(pPt.X, pPt.Y, 0), rSearchingDist);
                                bOk = ((closeNodes != null) && ((closeNodes.Count != 1) || ((closeNodes[0]) == (sNodeID))));
                            }
                            else bOk = false;

                        }
                        if (bOk)
                        {
                            // The auxiliary table holds one row per link end, keyed by node, with
                            // the opposite node in field 3, so this returns every link touching
                            // sNodeID.
                            int nLinkCount = oTableAuxLink.SeekRecSet(sNodeID, oHnRcs, 1);
                            if (nLinkCount > 0)
                            {
                                string sCloseID2 = "";
                                bFound = false;
                                // Each nearby node other than this one is checked against the
                                // opposite ends of those links, and the scan stops at the first
                                // node not already linked. If every nearby node is linked, bFound
                                // ends true and no partner is set. Example: node A linked to B and
                                // C, with nearby nodes {A, B, D}: A is skipped, B is found linked,
                                // and D is not, so D becomes A's partner.
                                for (int i = 0; i < closeNodes.Count; i++)
                                {
                                    if (closeNodes[i] == sNodeID) continue;
                                    sCloseID2 = closeNodes[i];
                                    bFound = false;
                                    for (int j = 1; j <= nLinkCount; j++)
                                    {
                                        if (sCloseID2.ToUpper() == CHaStrHandle.StrTrim(oHnRcs.Item(j).Item(3).Value).ToUpper())
                                        {
                                            bFound = true;
                                            break; // found
                                        }
                                    }
                                    if (!bFound) break;
                                }
                                // sCloseID becomes the first candidate that is not a linked
                                // neighbour, if there is one.
                                if (!bFound) sCloseID = sCloseID2;
                            }
                            else if (closeNodes[0] != null) sCloseID = closeNodes[0];

                            // A node with no links takes the first nearby ID, which can be itself.
                            // That case is rejected here, along with an empty partner.
                            bOk = sCloseID.Length > 0;
                            if (bOk) bOk = sCloseID != sNodeID;
                        }
                        if (bOk)
                        {
                            // A partner already used as a source or as a partner is refused;
                            // together with the check above, no node takes part in more than one
                            // pair.
                            bOk = oStrSource.Find(sCloseID, 1) < 1;
                            if (bOk) bOk = oStrDest.Find(sCloseID, 1) < 1;
                        }
                        if (bOk)
                        {
                            // Both lists grow together, so position k in oStrSource pairs with
                            // position k in oStrDest when read back 1-based through ItemData.
                            oStrSource.Add(sNodeID);
                            oStrDest.Add(sCloseID);
                        }

                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                        nCounter++;
                        pProgressSource.Progressor.Value = (uint)nCounter;
                    }
                }, pProgressSource.Progressor);
                if (pFeature != null) pFeature.Dispose();
                pFeature = null;
                if (pFeatureCursor != null) pFeatureCursor.Dispose();
                pFeatureCursor = null;
                if (oTableLink != null) oTableLink.Reset();
                oTableLink = null;
                int nCloseNodeCount = oStrSource.Count;
                // Each pair involves two nodes, so the reported count is twice the pair count; for
                // example, 3 pairs report 6 nodes.
                if (nCloseNodeCount > 0)
                    CMsgSrv.SysMsg(nCloseNodeCount * 2 + Resources.STR_close_node_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                else
                    CMsgSrv.SysMsg(Resources.STR_based_on_search_distance + oMapSettings.m_rPipeSearchingDist + Resources.STR_there_is_no_proximity_node_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                // When m_bFixDisconnectedNetwork is on, the pair lists go straight to MergeNodeEx,
                // and UpdateAll2DB(1) is then called on the worker thread.
                if (oMapSettings.m_bFixDisconnectedNetwork && nCloseNodeCount > 0) {
                    await ((IHaMapEditNetwork)CHaMapEditBase.Instance).MergeNodeEx(oStrSource, oStrDest, true, true);
                    await QueuedTask.Run(() =>
                    {
                        ((IHaDataExchange)CHaDataExchangeBase.Instance).UpdateAll2DB(1);
                    });
                }
                // This one service object, flagged IsDomain, receives every batch of features
                // through Add below.
                CHaSrvCBAo oSrvDomian = new CHaSrvCBAo();
                oSrvDomian.IsDomain= true;
                if ((oMapSettings.m_bAddDisconnectedNode && !oMapSettings.m_bSearchNodesInDomain) || oMapSettings.m_bFixDisconnectedNetwork) {
                    if (nCloseNodeCount > 0) {
                        int nBreak =0;
                        // Filters are built in batches of about 100 IDs. nBreak is the index of
                        // the last batch, which takes everything left. Example: 250 pairs give
                        // nBreak 1, with batch 0 covering items 1 to 100 and batch 1 covering 101
                        // to 250. 150 pairs give nBreak 0, so one batch holds all 150.
                        if (nCloseNodeCount > 100) nBreak = nCloseNodeCount / 100 - 1;
                        if (nBreak == -1) nBreak = 0;
                        
                        for(int k = 0; k <= nBreak; k ++)
                        {
                            // Each batch starts with its item at 100 * k + 1 and adds the rest
                            // with or. sFilter selects the partner nodes and sFilter2 the source
                            // nodes, both escaped with EscapeSql.
                            sFilter = "MOID='" + EscapeSql(oStrDest.ItemData(100 * k + 1)) + "'";
                            string sFilter2 = "MOID='" + EscapeSql(oStrSource.ItemData(100 * k + 1)) + "'";
                            if (k == nBreak) {
                                for (int j = 100 * k + 2; j <= nCloseNodeCount; j++)
                                {
                                    sFilter = sFilter + " or MOID='" + EscapeSql(oStrDest.ItemData(j)) + "'";
                                    sFilter2 = sFilter2 + " or MOID='" + EscapeSql(oStrSource.ItemData(j)) + "'";
                                }
                            }
                            else {
                                // Batches other than the last stop at 100 * (k + 1), and the j <=
                                // nCloseNodeCount test keeps the index inside the lists.
                                for (int j = 100 * k + 2; j <= 100 * (k + 1); j++)
                                {
                                    if (j <= nCloseNodeCount)
                                    {
                                        sFilter = sFilter + " or MOID='" + EscapeSql(oStrDest.ItemData(j)) + "'";
                                        sFilter2 = sFilter2 + " or MOID='" + EscapeSql(oStrSource.ItemData(j)) + "'";
                                    }
                                }
                            }
                            // When nodes are to be added to the domain, the partners and then the
                            // sources are searched in the feature class and passed to Add, and
                            // each cursor is disposed after use.
                            if(sFilter.Length>0 && oMapSettings.m_bAddDisconnectedNode){
                                pCloseFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFilter, "" , true);
                                await oSrvDomian.Add(true, pFeatureLayer, pCloseFeatureCursor, true);
                                if (pCloseFeatureCursor != null) pCloseFeatureCursor.Dispose();

                                pCloseFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFilter2,"", true);
                                await oSrvDomian.Add(true, pFeatureLayer, pCloseFeatureCursor, true);
                                if (pCloseFeatureCursor != null) pCloseFeatureCursor.Dispose();
                            }
                            if (sFilter2.Length > 0)
                            {
                                pCloseFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFilter2, "", true);
                                // When m_bFixDisconnectedNetwork is off, the source nodes are
                                // added to the domain. When it is on, the source node features are
                                // deleted through DeleteElementsInCursor after the merge above.
                                if (!oMapSettings.m_bFixDisconnectedNetwork)
                                    await oSrvDomian.Add(true, pFeatureLayer, pCloseFeatureCursor, true); // mergeNodes 本身會引致 prior to this cursor updates
                                else
                                    await CHaMapEditBase.Instance.DeleteElementsInCursor(pFeatureClass, pCloseFeatureCursor);
                                if (pCloseFeatureCursor != null) pCloseFeatureCursor.Dispose();
                            }
                            
                        }
                    }
                }
                // Activates the GarsaLor_Project_HasDomain application state when a domain exists
                // and the state isn't already active.
                if (CHaFacilityDomainSrv.Instance.HasDomain() && !FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain")) FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
                return;
            }
			
			catch (Exception ex)
			{
                CMsgSrv.SysMsg(Resources.STR_Locate_Disconnected_Network + ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            }
			finally {
			   
				// The finally block runs on every exit, including the early returns. It disposes
				// the cursor, resets the auxiliary table, removes the file at its path if present,
				// clears the progress bar and resets the link table.
				if (pFeatureCursor != null) pFeatureCursor.Dispose();
				
				if (oTableAuxLink != null) oTableAuxLink.Reset();
				if (sAuxLinkTable != "" && File.Exists(sAuxLinkTable)) File.Delete(sAuxLinkTable);
				CHaProgressBarSrv.Instance.ResetProBar();
				if (oTableLink != null) oTableLink.Reset();
				oTableLink = null;
			}
        }
        /// <summary>
        /// Finds pipes that pass within the search distance of a node not connected to them.
        /// Depending on the dialog settings, it lists them in the domain tables, splits each pipe
        /// at those nodes, or both. Node features of the chosen type go into a spatial tree. Each
        /// pipe's envelope, grown by the search distance, picks candidate nodes; nodes at either
        /// end of the pipe, or one link away from an end, are ignored. All map edits of a run are
        /// made in one EditOperation callback and saved if it succeeds. Returns true only when
        /// m_bFixDisconnectedNetwork is on and at least one pipe qualified.
        /// </summary>
        public async Task<bool> LocatePipeSplitCandidates(CHaMapSettings oMapSettings)
        {
            int nResultPipeCount = 0;
            Feature pFeature;
            bool bOk;
            Polyline pLink;
            Polyline pLink1;
            Polyline pLink2;
            RowCursor pPipeFeatureCursor = null;
            RowCursor pLinkFeatureCursor = null;
            RowCursor pNodeFeatureCursor;
            FeatureClass pFeatureClass = null;
            CHaSpatialTree spatialTree;
            XDBTable oTableLink = null;
            XDBTable oTablePipe = null;
            XDBTable oTablePipeHyd = null;
            XDBTable oTableDMNode = null;
            XDBTable oTableDMLink = null;
            XDBTable oTableALink = null;
            MapPoint pPt;
            RowBuffer pSplitFeature;
            string sNewLinkID;
            string sLinkId = "";

            HnRecord oRecLink;

            string sFromNodeID;
            int nFromFld;
            string sToNodeID;
            int nToFld;
            string sJntID;
            bool bFullNetwork;
            var nCounter = 0;
            var nTotal = 0;

            SplittedLink[] oSplittedPipe;
            double rDistance = 0;
            int nNodeCounter, nClosestPipeIndex;
            double rDistance2 = 0;
            HnRecord oRecDMNode;
            HnRecord oRecDMLink;
            HnRecord oRecALink;

            frmPipeSplitCandidate oForm = new frmPipeSplitCandidate();
            // oMapSettings is passed to the dialog, and the split, listing and domain options read
            // below come from it.
            if (oForm.Init(oMapSettings, Resources.STR_Locate_Pipe_Split_Candidates1, Resources.STR_Add_to_Domain, Resources.STR_Join_Pipe_Split_Candidates) == false) return false;
            oForm.ShowDialog();
            if (oForm.m_bOk == false) return false;
            XDBTable oTableAuxLink = null;
            string sAuxLinkTable = "";
            // The ID-suggestion setting is saved here and restored in finally; splitting turns it
            // off at the start of the run.
            bool bSuggest = CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVSuggestID);
            try
            {
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null) return false;
                CHaBase.MapSrv.AoApp.SetMouseCursor(2); // set busy mouse!!
                // The pipe layer is looked up with element type 5. Its feature class supplies the
                // scan cursor and the row buffer for new pieces.
                FeatureLayer pFeatureLayer = (FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, 5, "");
                FeatureClass pLinkFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                nCounter = 0;
                nTotal = await CHaLayerSrv.GetCount(pLinkFeatureClass);
                if (nTotal < 1) return false;
                pPipeFeatureCursor = await CHaLayerSrv.TableSearch(pLinkFeatureClass);
                // The first row is read before the tables are opened, so a layer with no readable
                // row ends the command early.
                pFeature = (Feature)(await CHaLayerSrv.GetFirstRow(pPipeFeatureCursor));
                if (pFeature == null) return false;
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                if (oTableLink == null) return false;

                // Failing to build the auxiliary table doesn't end the run: oTableAuxLink stays
                // null, and no neighbour nodes are excluded.
                sAuxLinkTable = CreateAuxLinkTable(oTableLink);
                if (sAuxLinkTable.Length > 0) oTableAuxLink = CHaXDBSrv.Instance.OpenTable(sAuxLinkTable, -999, -999);

                // The GarsaLor application type uses the Conduit and ConHyd tables, and the other
                // types use Pipe and PipeHyd. The chosen pair is cloned for every new piece.
                if (CHaBase.AppType == GlobalEnum.ApplicationType.GarsaLor)
                {
                    oTablePipe = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoConduit, -999, -999);
                    if (oTablePipe == null) return false;
                    oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoConHyd, -999, -999);
                    if (oTablePipeHyd == null) return false;
                }
                else
                {
                    oTablePipe = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipe, -999, -999);
                    if (oTablePipe == null) return false;
                    oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
                    if (oTablePipeHyd == null) return false;
                }

                oTableDMNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMNode, -999, -999);
                if (oTableDMNode == null) return false;
                oTableDMLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
                if (oTableDMLink == null) return false;
                oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink, -999, -999);
                if (oTableALink == null) return false;
                oRecDMNode = new HnRecord();
                oRecDMLink = new HnRecord();
                oRecALink = new HnRecord();
                if (oTableDMLink.BlankRecord(oRecDMLink) == false) return false;
                if (oTableDMNode.BlankRecord(oRecDMNode) == false) return false;
                if (oTableALink.BlankRecord(oRecALink) == false) return false;
                // The FROM and TO positions stay fixed for the whole run and are used with
                // oRecLink for every pipe.
                nFromFld = oTableLink.FindField("FROM");
                if (nFromFld < 0) return false;
                nToFld = oTableLink.FindField("TO");
                if (nToFld < 0) return false;
                oRecLink = new HnRecord();
                sFromNodeID = "";
                sToNodeID = "";
                sNewLinkID = "";
                sJntID = "";
                // Slot 1 holds the pipe being split and slots 2 upward hold the new pieces, so a
                // pipe can be cut into at most 200 pieces. Every slot is created up front and
                // reused for each pipe.
                oSplittedPipe = new SplittedLink[201];
                for (int i = 0; i < oSplittedPipe.GetLength(0); i++) { oSplittedPipe[i] = new SplittedLink(); }

                pSplitFeature = null;
                // A row buffer for new pipe features is needed only when splitting, and ID
                // suggestion is switched off for the run.
                if (oMapSettings.m_bFixDisconnectedNetwork)
                {
                    pSplitFeature = await CHaLayerSrv.CreateRowBuffer(pLinkFeatureClass);
                    CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVSuggestID, "", 0, 0, true);
                }
                // GarsaLor looks up the node class with m_nPipeSplitNodeType + 1, and other types
                // use the value as it is. The original feature class behind it is then used.
                if (CHaBase.AppType == GlobalEnum.ApplicationType.GarsaLor) 
                {
                    pFeatureClass = await CHaModelBaseSrv.Instance.GetFeatureClassByElmType(pMap, oMapSettings.m_nPipeSplitNodeType + 1);
                }
                else
                {
                    pFeatureClass = await CHaModelBaseSrv.Instance.GetFeatureClassByElmType(pMap, oMapSettings.m_nPipeSplitNodeType);
                }
                pFeatureClass = await CHaLayerSrv.GetOriginalFeatureClass(pFeatureClass);
                spatialTree = null;
                if (oMapSettings.m_bSearchNodesInDomain)
                {
                    // In domain mode the tree is built from the domain cursor instead of the whole
                    // class.
                    pNodeFeatureCursor = await CHaMapSelection.GetDomainFeatureCursor(pMap, oMapSettings.m_nPipeSplitNodeType);
                }
                else
                {
                    pNodeFeatureCursor = await CHaLayerSrv.TableSearch(pFeatureClass);
                }
                if (spatialTree == null)
                {
                    spatialTree = new CHaSpatialTree();
                    await spatialTree.Build(pNodeFeatureCursor);
                    pNodeFeatureCursor.Dispose();
                }

                pLink = null;
                pLink1 = null;
                pLink2 = null;

                pPt = null;
                bFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();
                bool bRelaxNodeSearch = CHaModelBaseSrv.Instance.GetStringElmType(oMapSettings.m_nPipeSplitNodeType) == "";
                ProgressorSource pProgressSource = new ProgressorSource(Resources.STR_Searching_disconnected_nodes, false);
                pProgressSource.Progressor.Max = (uint)nTotal;
                await QueuedTask.Run(() =>
                {
                    // One EditOperation callback covers every pipe, so all map edits of the run
                    // are carried out together when editOp.Execute runs.
                    var editOp = new EditOperation();
                    editOp.Callback((EditOperation.IEditContext context) =>
                    {
                        HnRecSet oRecSet = new HnRecSet();
                        nResultPipeCount = 0;

                        List<Feature> closeNodes = null;
                        while (pFeature != null)
                        {
                            bool bSplitted = false;
                            // Field 2 holds the pipe ID; a DBNull, null or empty value skips the
                            // pipe.
                            if (Convert.IsDBNull(pFeature[2])) { bOk = false; }
                            else if (pFeature[2] != null)
                            {
                                sLinkId = Convert.ToString(pFeature[2]);
                                bOk = sLinkId.Length > 0;
                            }
                            else
                            {
                                bOk = false;
                            }
                            // In domain mode, only pipes listed in the DMLink table are
                            // considered.
                            if (bOk && oMapSettings.m_bSearchNodesInDomain) bOk = oTableDMLink.RecSeek(sLinkId, 1);

                            // Pipes whose field 3 equals the inactive type code for the
                            // application type are skipped.
                            if (pFeature[3] != null && Convert.ToString(pFeature[3]) == GlobalConst.TYPE_INACTIVE(CHaBase.AppType)) bOk = false;
                            if (bOk)
                            {
                                pLink = (Polyline)pFeature.GetShape();
                                // Expand with asRatio false grows the envelope by an absolute
                                // amount based on the search distance. A null or empty result
                                // skips the pipe.
                                var bd = pLink.Extent.Expand(oMapSettings.m_rPipeSearchingDist, oMapSettings.m_rPipeSearchingDist, false);
                                if((bd == null)||(bd.Extent.IsEmpty))
                                {
                                    bOk = false;
                                }
                                else {
                                    var rec = new RTree.Rectangle(bd.Extent.XMin, bd.Extent.YMin, bd.Extent.XMax, bd.Extent.YMax, 0d, 0d);
                                    // Intersects returns the node features whose rectangles
                                    // overlap the grown box; a null or empty list skips the pipe.
                                    closeNodes = spatialTree.Tree.Intersects(rec);
                                    bOk = closeNodes != null && closeNodes.Count != 0;
                                }
                            }
                            // junctionIdsToIgnore collects nodes one link away from either end of
                            // this pipe. It stays null when the auxiliary table or an end ID is
                            // missing, and the later checks treat null as ignoring nothing.
                            HashSet<string> junctionIdsToIgnore = default;
                            if (bOk)
                            {
                                bOk = oTableLink.SeekRecord(sLinkId, oRecLink);
                                // oRecLink keeps this pipe's record after the seek; later it is
                                // edited in place to change the TO node and written back.
                                sFromNodeID = CHaStrHandle.StrTrim(oRecLink.Item(nFromFld).Value);
                                sToNodeID = CHaStrHandle.StrTrim(oRecLink.Item(nToFld).Value);

                                if (bOk && oTableAuxLink != null && sFromNodeID.Length > 0 && sToNodeID.Length > 0 )
                                {
                                    junctionIdsToIgnore = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                                    // Auxiliary rows keyed by the FROM node give every link at
                                    // that end (field 2) and its far node (field 3); the pipe's
                                    // own rows are skipped. Example: pipe P from A to B and link Q
                                    // from B to C put C in the set while B's rows are read, so C
                                    // can't split P even if it lies close to it.
                                    int n = oTableAuxLink.SeekRecSet(sFromNodeID, oRecSet, 1);
                                    for (int i = 1; i <= n; i++)
                                    {
                                        var sConn = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(2).Value);
                                        if (!string.Equals(sConn, sLinkId, StringComparison.OrdinalIgnoreCase))
                                        {
                                            var nx = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(3).Value);
                                            if (nx.Length > 0) junctionIdsToIgnore.Add(nx);
                                        }
                                    }
                                    n = oTableAuxLink.SeekRecSet(sToNodeID, oRecSet, 1);
                                    for (int i = 1; i <= n; i++)
                                    {
                                        var sConn = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(2).Value);
                                        if (!string.Equals(sConn, sLinkId, StringComparison.OrdinalIgnoreCase))
                                        {
                                            var nx = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(3).Value);
                                            if (nx.Length > 0) junctionIdsToIgnore.Add(nx);
                                        }
                                    }
                                }
                            }

                            if (bOk)
                            {
                                // The pipe is counted here and taken back out below if no node
                                // actually qualifies.
                                ++nResultPipeCount;
                                // Listing-only mode: each qualifying node within the exact
                                // distance of the pipe goes into DMNode, and the pipe goes into
                                // DMLink if at least one node did.
                                if (oMapSettings.m_bAddDisconnectedNode && !oMapSettings.m_bSearchNodesInDomain && !oMapSettings.m_bFixDisconnectedNetwork)
                                {
                                    foreach (Feature pPipeNode in closeNodes)
                                    {
                                        sJntID = Convert.ToString(pPipeNode[2]);
                                        // A node qualifies when it is neither end of the pipe nor
                                        // in the ignore set; the ?? false treats a null set as
                                        // ignoring nothing.
                                        if(sJntID != sFromNodeID && sJntID != sToNodeID && ! (junctionIdsToIgnore?.Contains(CHaStrHandle.StrTrim(sJntID)) ?? false))
                                        {
                                            // The tree test used the grown envelope, so the exact
                                            // geometric distance is checked before a node counts.
                                            if (GeometryEngine.Instance.Distance(pPipeNode.GetShape(), pLink) <= oMapSettings.m_rPipeSearchingDist)
                                            {
                                                oRecDMNode.Item(1).Value = sJntID;
                                                oTableDMNode.AppendRecord(oRecDMNode, true, true);
                                                bSplitted = true;
                                            }
                                        }
                                    }
                                    if (bSplitted)
                                    {
                                        oRecDMLink.Item(1).Value = sLinkId;
                                        oTableDMLink.AppendRecord(oRecDMLink, true, true);
                                    }
                                    else {
                                        --nResultPipeCount;
                                    }
                                }
                                if (oMapSettings.m_bFixDisconnectedNetwork)
                                {
                                    // Slot 1 starts as the whole pipe, with its own ends and line.
                                    // nNodeCounter counts the pieces so far.
                                    SplittedLink oTargetPipe = oSplittedPipe[1];
                                    oTargetPipe.sID = sLinkId;
                                    oTargetPipe.sFromNode = sFromNodeID;
                                    oTargetPipe.sToNode = sToNodeID;
                                    oTargetPipe.oLine = pLink;
                                    nNodeCounter = 1;
                                    foreach(Feature pPipeNode in closeNodes)
                                    {
                                        sJntID = Convert.ToString(pPipeNode[2]);
                                        // A pipe missing either end ID is never split.
                                        if (string.IsNullOrEmpty(sFromNodeID) || string.IsNullOrEmpty(sToNodeID)) continue;
                                        if (sJntID == sFromNodeID || sJntID == sToNodeID) continue;
                                        if (junctionIdsToIgnore !=null) { 
                                            if (junctionIdsToIgnore.Contains(CHaStrHandle.StrTrim(sJntID))) continue;
                                        }
                                        MapPoint pPt1 = (MapPoint)pPipeNode.GetShape();
                                        // Tree hits come from the grown envelope, so the exact
                                        // point-to-line distance is checked against the search
                                        // distance.
                                        if (CHaCommonMapUtl.GetDistance(pPt1, pLink) > oMapSettings.m_rPipeSearchingDist) continue;
                                        bSplitted = true;
                                        if (oMapSettings.m_bAddDisconnectedNode && !oMapSettings.m_bSearchNodesInDomain)
                                        {
                                            oRecDMNode.Item(1).Value = sJntID;
                                            oTableDMNode.AppendRecord(oRecDMNode, true, true);
                                        }
                                        // Each node splits whichever current piece is nearest to
                                        // it, so nodes can come from the tree in any order.
                                        // Example: for pipe A→B with nodes N1 and N2 near it, N1
                                        // splits piece 1 into A→N1 and a new piece 2, N1→B. N2 is
                                        // nearest piece 2 and splits it into N1→N2 and a new piece
                                        // 3, N2→B.
                                        rDistance = CHaCommonMapUtl.GetDistance(oSplittedPipe[1].oLine, pPt1);
                                        nClosestPipeIndex = 1;
                                        for (int i = 2; i <= nNodeCounter; i++)
                                        {
                                            rDistance2 = CHaCommonMapUtl.GetDistance(oSplittedPipe[i].oLine, pPt1);
                                            if (rDistance > rDistance2)
                                            {
                                                nClosestPipeIndex = i;
                                                rDistance = rDistance2;
                                            }
                                        }
                                        if (oSplittedPipe[nClosestPipeIndex].oLine != null)
                                        {
                                            // If the split or the new ID fails, the node is passed
                                            // over and the pieces stay as they were.
                                            if (CHaGeometry.SplitLineWithPoint(oSplittedPipe[nClosestPipeIndex].oLine, pPt1, ref pLink1, ref pLink2))
                                            {
                                                // New IDs come from GetNextIDEx for element type 5
                                                // on the link table, and Hx_IDConsumed is told about
                                                // each one right away.
                                                sNewLinkID = CHaMapIDSuggest.GetNextIDEx(5, oTableLink);
                                                if (sNewLinkID.Length > 0)
                                                {
                                                    nNodeCounter++;
                                                    // remove the ID that assigned to Link Layer
                                                    CHaBase.SysCallSrv.Hx_IDConsumed(5, sNewLinkID);
                                                    // The new piece takes the part after the node,
                                                    // running from the node to the old piece's TO node.
                                                    // The old piece keeps the part before it and now
                                                    // ends at the node.
                                                    SplittedLink newPipe = oSplittedPipe[nNodeCounter];
                                                    newPipe.sID = sNewLinkID;
                                                    newPipe.sFromNode = sJntID;
                                                    newPipe.sToNode = oSplittedPipe[nClosestPipeIndex].sToNode;
                                                    newPipe.oLine = pLink2;
                                                    SplittedLink oldPipe = oSplittedPipe[nClosestPipeIndex];
                                                    oldPipe.sToNode = sJntID;
                                                    oldPipe.oLine = pLink1;

                                                }
                                            }
                                        }
                                    }
                                    // With both splitting and listing on, the original pipe is
                                    // added to DMLink. A pipe with no qualifying node is taken
                                    // back out of the count.
                                    if (bSplitted && oMapSettings.m_bAddDisconnectedNode)
                                    {
                                        oRecDMLink.Item(1).Value = sLinkId;
                                        oTableDMLink.AppendRecord(oRecDMLink, true, true);
                                    }
                                    else if (!bSplitted)
                                    {
                                        --nResultPipeCount;
                                    }

                                    // More than one piece means at least one split succeeded. The
                                    // original link row is rewritten to end at slot 1's TO node.
                                    // Each new piece is then cloned from it in the link, pipe and
                                    // hydraulic tables with its own end nodes.
                                    if (nNodeCounter > 1)
                                    {
                                        oRecLink.Item(nToFld).Value = oSplittedPipe[1].sToNode;
                                        // RecSeek positions the link table on the original row
                                        // again before UpdateRecord writes the edited oRecLink.
                                        bOk = oTableLink.RecSeek(sLinkId, 1);
                                        if (bOk)
                                        {
                                            bOk = oTableLink.UpdateRecord(oRecLink, true, false, false);
                                        }
                                        if (bOk)
                                        {
                                            for (int i = 2; i <= nNodeCounter; i++)
                                            {
                                                SplittedLink newPipe = oSplittedPipe[i];
                                                bOk = CHaXDBSrv.Instance.CloneRecordEx(sLinkId, newPipe.sID, oTableLink, "", newPipe.sFromNode, newPipe.sToNode);
                                                if (bOk) bOk = CHaXDBSrv.Instance.CloneRecordEx(sLinkId, newPipe.sID, oTablePipe);
                                                if (bOk) bOk = CHaXDBSrv.Instance.CloneRecordEx(sLinkId, newPipe.sID, oTablePipeHyd);
                                                // Outside a full network, each new piece is also
                                                // added to the ALink table.
                                                if (bOk && !bFullNetwork)
                                                {
                                                    oRecALink.Item(1).Value = newPipe.sID;
                                                    oTableALink.AppendRecord(oRecALink, true, true);
                                                }
                                                if (bOk)
                                                {
                                                    // A new piece is added to DMLink only when the
                                                    // original pipe is listed there.
                                                    if (oTableDMLink.RecSeek(sLinkId, 1))
                                                    {
                                                        oRecDMLink.Item(1).Value = newPipe.sID;
                                                        oTableDMLink.AppendRecord(oRecDMLink, true, true);
                                                    }
                                                }
                                            }
                                        }

                                        // 更新 pLinkFeatureCursor.Current 會打斷 loop
                                        if (bOk)
                                        {
                                            // The original feature gets slot 1's shortened line,
                                            // and each change is passed to context.Invalidate so
                                            // the edit is redrawn. Each further piece becomes a
                                            // new feature made from the shared row buffer, with
                                            // its own shape, MOID and active MOTYPE.
                                            context.Invalidate(pFeature);
                                            pFeature.SetShape(oSplittedPipe[1].oLine);
                                            pFeature.Store();
                                            context.Invalidate(pFeature);
                                            for (int i = 2; i <= nNodeCounter; i++)
                                            {
                                                // Pieces whose line is null get no feature.
                                                if( oSplittedPipe[i].oLine != null) {
                                                    using (var pFeatureClassDefn = pLinkFeatureClass.GetDefinition())
                                                    {
                                                        pSplitFeature[pFeatureClassDefn.GetShapeField()] = oSplittedPipe[i].oLine;
                                                        pSplitFeature["MOID"] = oSplittedPipe[i].sID;
                                                        pSplitFeature["MOTYPE"] = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                                                        using (var pNewFeature = pLinkFeatureClass.CreateRow(pSplitFeature))
                                                        {
                                                            context.Invalidate(pNewFeature);
                                                        }  
                                                    }
                                                    
                                                }
                                                    
                                            }
                                        }
                                    }
                                }
                            }

                            pPipeFeatureCursor.MoveNext();
                            pFeature = (Feature)pPipeFeatureCursor.Current;
                            ++nCounter;
                            // The scan is capped at the feature count read before editing began.
                            if (nCounter > nTotal) break;
                            pProgressSource.Progressor.Value = (uint)nCounter;
                        }
                    }, pLinkFeatureClass);
                    try
                    {
                        // Execute applies the callback's edits. On success the project edits are
                        // saved; otherwise the edit operation's error message is shown.
                        bool isSucceeded = editOp.Execute();
                        if (isSucceeded) Project.Current.SaveEditsAsync();
                        if (!isSucceeded) CMsgSrv.SysMsg(editOp.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal);
                    } 
                    catch(GeodatabaseException ex)
                    {
                        CMsgSrv.SysMsg( ex.Message, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal);
                    }

                }, pProgressSource.Progressor);
                if (CHaFacilityDomainSrv.Instance.HasDomain() && !FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain")) FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
                if (nResultPipeCount > 0) CMsgSrv.SysMsg(nResultPipeCount + Resources.STR_applicable_pipe_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                else CMsgSrv.SysMsg(Resources.STR_based_on_search_distance + oMapSettings.m_rPipeSearchingDist + Resources.STR_there_is_no_applicable_pipe_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
                if (oTableLink != null) oTableLink.Reset();
                oTableLink = null;
                if (oTablePipe != null) oTablePipe.Reset();
                oTablePipe = null;
                if (oTablePipeHyd != null) oTablePipeHyd.Reset();
                oTablePipeHyd = null;
                if (oTableDMNode != null) oTableDMNode.Reset();
                oTableDMNode = null;
                if (oTableDMLink != null) oTableDMLink.Reset();
                oTableDMLink = null;
                if (oTableALink != null) oTableALink.Reset();
                oTableALink = null;
                if (pPipeFeatureCursor != null) pPipeFeatureCursor.Dispose();
                pPipeFeatureCursor = null;
                if (pLinkFeatureCursor != null) pLinkFeatureCursor.Dispose();
                pLinkFeatureCursor = null;

                // After splitting, UpdateAll2DB(1) runs on the worker thread, and the table join
                // for element type 5 is reset.
                if (oMapSettings.m_bFixDisconnectedNetwork)
                {
                    await QueuedTask.Run(() =>
                    {
                        ((IHaDataExchange)CHaDataExchangeBase.Instance).UpdateAll2DB(1);
                    });
                    CHaFeatureTblSrv.ResetTableJoinEx(5, false);
                }
                if (oMapSettings.m_bAddDisconnectedNode && !oMapSettings.m_bSearchNodesInDomain)
                {
                    await CHaFacilityDomainSrv.Instance.RefreshDomain(false);
                }

            }
            catch (Exception ex) { CMsgSrv.SysMsg($"{Resources.STR_Locate_Pipe_Split_Candidates}{ex.ToString()} Link ID: {sLinkId}", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox); }
            
            finally
            {
                // Runs on every exit. It restores the saved ID-suggestion setting, resets every
                // table still held, deletes the auxiliary file path if present and disposes the
                // cursors.
                CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVSuggestID, "", 0, 0, bSuggest);
                if (oTableLink != null) oTableLink.Reset();
                oTableLink = null;
                if (oTablePipe != null) oTablePipe.Reset();
                oTablePipe = null;
                if (oTablePipeHyd != null) oTablePipeHyd.Reset();
                oTablePipeHyd = null;
                if (oTableDMNode != null) oTableDMNode.Reset();
                oTableDMNode = null;
                if (oTableDMLink != null) oTableDMLink.Reset();
                oTableDMLink = null;
                if(oTableAuxLink!=null) oTableAuxLink.Reset();
                oTableAuxLink = null;
                if (sAuxLinkTable.Length>0 && File.Exists(sAuxLinkTable)) File.Delete(sAuxLinkTable);
                sAuxLinkTable = "";
                if (pPipeFeatureCursor != null) pPipeFeatureCursor.Dispose();
                pPipeFeatureCursor = null;
                if (pLinkFeatureCursor != null) pLinkFeatureCursor.Dispose();
                pLinkFeatureCursor = null;
            }
            // True tells the caller that pipes were split. Listing-only runs and runs with no
            // candidates both return false.
            if(nResultPipeCount >0 && oMapSettings.m_bFixDisconnectedNetwork) return true;
            return false;
        }
        /// <summary>
        /// Passes the pipe layer index to Hx_FindElmID, with nType -1 and an empty sID as the ref
        /// arguments.
        /// </summary>
        public void LocateElement()
        {
            string sID = "";
            int nType = -1;
            CHaBase.SysCallSrv.Hx_FindElmID(GlobalEnum.LayerIndex.LayerIndexPipe, ref nType, ref sID, false, 0);
        }
        /// <summary>
        /// Finds pipes whose lines cross another pipe and can list them in the domain. When
        /// m_bFixDisconnectedNetwork is on, it splits both pipes of each pair at a new node on the
        /// crossing. The first cursor pass builds a spatial tree of pipe features (domain mode
        /// keeps MOTYPE=1 only), and the second cursor walks every pipe against it. A pipe counts
        /// as crossing when another pipe among its candidates crosses it geometrically. Pairs to
        /// split are stored in oCrossingPipes with their crossing point and passed to
        /// FixCrossingPipes.
        /// </summary>
        public async void SelectCorssingPipes(CHaMapSettings oMapSettings)
        {
            CrossingPipe[] oCrossingPipes;
            Feature pFeature;
            string sFilter;
            bool bOk;
            string sID;
            XDBTable oTableLink = null;
            XDBTable oTableDMLink = null;
            CHaSpatialTree spatialTree;
            HnRecord oRecDMLink;
            int nCrossingPipeFound;
            int nCrossingPipe;
            string sID2;
            int nCounter;

			frmJoinCrossingPipes oForm = new frmJoinCrossingPipes();
			if (oForm.Init(oMapSettings) == false) return;
			oForm.ShowDialog();
			if (oForm.m_bOk == false) return;
            RowCursor pFeatureCursor=null;
            RowCursor pCrossingCursor = null;

            try
            {
                CHaBase.MapSrv.AoApp.SetMouseCursor(2); // set busy mouse!!
                Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null) return;

                FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, 5, ""));
                int nTotal = await CHaLayerSrv.GetCount(pFeatureClass);
                if (nTotal < 1) return;

                pFeature = null;
                spatialTree = null;
                // As in SelectProximityNodes, the first cursor is used up building the tree, and
                // the second remains for the scan.
                for (int x =0; x <= 1; x++)
				{
					if (oMapSettings.m_bSearchNodesInDomain == true)
					{
						// In domain mode only pipes with MOTYPE=1 are used, both for the tree and
						// for the scan cursor.
						pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, "MOTYPE=1", "", false); 
					}
					else
					{
						pFeatureCursor = await CHaLayerSrv.TableSearch(pFeatureClass); 
					}
					if (spatialTree == null)
					{
						spatialTree = new CHaSpatialTree();
						await spatialTree.Build(pFeatureCursor);
						pFeatureCursor.Dispose();
					}
				}
				await QueuedTask.Run(() =>
				{
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				});
				oRecDMLink = new HnRecord();
				oTableDMLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
				if (oTableDMLink == null) return;
				if (oTableDMLink.BlankRecord(oRecDMLink) == false) return;

				nCounter = 0;
				sID = "";
				sID2 = "";
				// Each pipe joins at most one recorded pair, checked with FindCrossingPipe, so
				// there are at most nTotal / 2 pairs. The array is sized nTotal / 2 + 1.
				oCrossingPipes = new CrossingPipe[nTotal / 2 + 1];
				for (int i = 0; i < oCrossingPipes.GetUpperBound(0); i++) { oCrossingPipes[i] = new CrossingPipe(); }

				ProgressorSource pProgressSource = new ProgressorSource(Resources.STR_Locating_crossing_pipes, false);
				pProgressSource.Progressor.Max = (uint)nTotal;

				nCrossingPipe = 0;
				nCrossingPipeFound = 0;
				await QueuedTask.Run(() =>
				{
					Feature pCrossFeature = null;
					Polyline oLine1 = null;
					Polyline oLine2 = null;
					MapPoint oMidPoint = null;
					Multipoint oPts = null;
					List<Feature> candidate;
					int nOldObjID = 0;
					// One rectangle is reused for every pipe; set overwrites its bounds with the
					// current line's extent.
					RTree.Rectangle rec = new RTree.Rectangle(0d, 0d, 0d, 0d, 0d, 0d);
					while (pFeature != null)
					{
						sFilter = "";
						oLine1 = (Polyline)pFeature.GetShape();
						bOk = oLine1 != null;
						candidate = null;

						if (bOk)
						{
							// The pipe's own feature is in the tree too, so candidates with the
							// same object ID are skipped.
							nOldObjID = (int)pFeature.GetObjectID();
							sID = Convert.ToString(pFeature[2]);
							rec.set(oLine1.Extent.XMin, oLine1.Extent.YMin, oLine1.Extent.XMax, oLine1.Extent.YMax, 0d, 0d);
							// The tree returns candidate pipe features for the current extent; the
							// exact test follows with GeometryEngine.Crosses.
							candidate = spatialTree.Tree.Crosses(rec);
							bOk = (candidate != null && candidate.Count >0);
						}
						if (bOk)
						{
							pCrossFeature = null;
							// Only the first candidate that truly crosses is kept, so a pipe
							// crossing several others is paired with at most one of them per run.
							foreach (Feature pPipe2 in candidate)
							{
								if (pPipe2.GetObjectID() != nOldObjID)
								{
									pCrossFeature = pPipe2;
									if (GeometryEngine.Instance.Crosses(oLine1, pCrossFeature.GetShape()))
									{
										break;
									}
									pCrossFeature = null;
								}
							}
							bOk = pCrossFeature != null;
						}
						
						if (bOk)
						{
							if (oMapSettings.m_bAddDisconnectedNode && !oMapSettings.m_bSearchNodesInDomain)
							{
								oRecDMLink.Item(1).Value = (sID);
								oRecDMLink.Item(2).Value = 1;
								oTableDMLink.AppendRecord(oRecDMLink, true, true);
							}

							// Both pipes of a crossing can find each other during the scan. A lone
							// crossing of two pipes therefore adds 2 here, while only one pair is
							// recorded for splitting.
							nCrossingPipeFound++;
						}
						if (bOk && oMapSettings.m_bFixDisconnectedNetwork)
                        {
							// A pair is recorded only if neither pipe is already in one.
							bOk = (FindCrossingPipe(nCrossingPipe, sID, oCrossingPipes) == false);
							if (bOk) {
								oLine2 = (Polyline)pCrossFeature.GetShape();
								bOk = oLine2 != null;
								if (bOk) {
									sID2 = Convert.ToString(pCrossFeature[2]);
									bOk = (FindCrossingPipe(nCrossingPipe, sID2, oCrossingPipes) == false);
								}
							}
							if (bOk) {
								// A single crossing point is used as it is. With several,
								// GetMiddlePt picks one point from them and both lines' vertices.
								oPts = CHaGeometry.GetLineCrossings(oLine1, oLine2);
								bOk = oPts != null;
								if (bOk) bOk = oPts.PointCount > 0;
								if (bOk) {
									if (oPts.PointCount == 1) oMidPoint = oPts.Points[0];
									else oMidPoint = CHaGeometry.GetMiddlePt(oPts, oLine1.Points, oLine2.Points);
									bOk = oMidPoint != null;
								}
							}
							if (bOk)
							{
								oCrossingPipes[nCrossingPipe].oPipe1.oLine = oLine1;
								oCrossingPipes[nCrossingPipe].oPipe2.oLine = oLine2;
								CrossingPipe oCrossing = oCrossingPipes[nCrossingPipe];
								oCrossing.oPipe1.sID = sID;
								oCrossing.oPipe2.sID = sID2;
								oCrossing.oMidPoint = oMidPoint;
								nCrossingPipe++;
							}
						}
						pFeatureCursor.MoveNext();
						pFeature = (Feature)pFeatureCursor.Current;
						if (pCrossingCursor != null) pCrossingCursor.Dispose();
						pCrossingCursor = null;
						nCounter++;
						pProgressSource.Progressor.Value = (uint)nCounter;
					}
				}, pProgressSource.Progressor);

				if (oTableLink != null) oTableLink.Reset();
				oTableLink = null;
				if (oTableDMLink != null) oTableDMLink.Reset();
				oTableDMLink = null;
				oRecDMLink = null;
				if (pFeatureCursor != null) pFeatureCursor.Dispose();
				pFeatureCursor = null;
				if (pCrossingCursor != null) pCrossingCursor.Dispose();
				pCrossingCursor = null;
				// After splitting, the database and table joins are refreshed; the domain is
				// refreshed whenever any crossing was found.
				if(nCrossingPipe>0 && oMapSettings.m_bFixDisconnectedNetwork)
				{
					await FixCrossingPipes(nCrossingPipe, oCrossingPipes, pMap);
					await QueuedTask.Run(() => {
						((IHaDataExchange)CHaDataExchangeBase.Instance).UpdateAll2DB(1);
					});
					await CHaFeatureTblSrv.ResetTableJoin( false, false);
                }
				if (nCrossingPipeFound > 0)
				{
					await CHaFacilityDomainSrv.Instance.RefreshDomain(false);
				}
				
				if (nCrossingPipeFound > 0) 
					CMsgSrv.SysMsg(nCrossingPipeFound + Resources.STR_crossing_pipes_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
				else CMsgSrv.SysMsg(Resources.STR_no_crossing_pipe_found, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
				if (CHaFacilityDomainSrv.Instance.HasDomain() && !FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain")) FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
			}
            catch (Exception ex) { CMsgSrv.SysMsg(Resources.STR_Locate_Crossing_Pipes + ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox); }
            
            finally
            {
				if (pFeatureCursor != null) pFeatureCursor.Dispose();
				pFeatureCursor = null;
				if (pCrossingCursor != null) pCrossingCursor.Dispose();
				pCrossingCursor = null;
				if (oTableLink != null) oTableLink.Reset();
				oTableLink = null;
				if (oTableDMLink != null) oTableDMLink.Reset();
				oTableDMLink = null;
            }
            oCrossingPipes = new CrossingPipe[1];
        }
        /// <summary>
        /// Splits both pipes of each recorded crossing pair at its crossing point and adds a new
        /// node there. Every table the edit touches is opened first, and the application type
        /// selects between the JctHyd or Demand and the Conduit or Pipe tables. If any table or
        /// record can't be prepared, bOk stays false and the edit is skipped. Example: P from A to
        /// B and Q from C to D crossing at M become A→N, N→B, C→N and N→D, with the new node N at
        /// M.
        /// </summary>
        private async Task FixCrossingPipes( int nTotal, CrossingPipe[] oCrossingPipes, Map pMap)
        {
            int i;
            int nFldX;
            int nFldY;
            string sFilter;
            string sNewNodeID;
            string sNewLinkID;
            string sOldLinkID;
            bool bOk;
            if (pMap == null) return;
            XDBTable oTableNode = null;
            XDBTable oTableJunction = null;
            XDBTable oTableDemand = null;
            XDBTable oTableANode = null;
            XDBTable oTableLink = null;
            XDBTable oTablePipe = null;
            XDBTable oTablePipeHyd = null;
            XDBTable oTableALink = null;
            XDBTable oTableDMLink = null;
            FeatureClass pLinkFeatureClass;
            RowCursor pPipeFeatureCursor;
            Feature pPipeFeature;
            HnRecord oRecNode = new HnRecord();
            HnRecord oRecJunction = new HnRecord();
            HnRecord oRecDemand = new HnRecord();
            HnRecord oRecANode = new HnRecord();
            HnRecord oRecLink = new HnRecord();
            HnRecord oRecPipe = new HnRecord();
            HnRecord oRecPipeHyd = new HnRecord();
            HnRecord oRecALink = new HnRecord();
            HnRecord oRecDMLink = new HnRecord();
            FeatureClass pNodeFeatureClass;
            RowCursor pLinkFeatureCursor = null;
            RowCursor pNodeFeatureCursor = null;
            int nFldFrom = 0;
            int nFldTo = 0;
            bool bFirstPipe;
            Polyline pLink1;
            Polyline pLink2;
            RowBuffer pLinkFeature;
            RowBuffer pNodeFeature;
            SplittedLink oSplitPipe;
            bool bFullNetwork;
            int j;
            ProgressorSource pProgressSource;
            sNewNodeID = "";
            sNewLinkID = "";          
            sOldLinkID = "";
            oSplitPipe = new SplittedLink();
            // With no pairs, nothing is opened.
            if (nTotal < 1) return;
            bFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();
            oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
            bOk = (oTableNode != null);
            if (bOk)
            {
                oTableJunction = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction, -999, -999);
                bOk = (oTableJunction != null);
            }
            if (bOk)
            {
                if (CHaBase.AppType == GlobalEnum.ApplicationType.GarsaLor)
                {
                    oTableDemand = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJctHyd, -999, -999);
                }
                else
                {
                    oTableDemand = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDemand, -999, -999);
                }
               bOk = (oTableDemand != null);

            }
            // ANode and ALink are opened only outside a full network and stay null otherwise.
            // Later uses test IsFullNetwork again before touching them.
            if (bOk && !bFullNetwork)
            {
                oTableANode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode, -999, -999);
                bOk = oTableANode != null;
            }
            if (bOk)
            {
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                bOk = (oTableLink != null);
            }
            if (CHaBase.AppType == GlobalEnum.ApplicationType.GarsaLor)
            {
                if (bOk)
                {
                    oTablePipe = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoConduit, -999, -999);
                    bOk = oTablePipe != null;
                }
                if (bOk)
                {
                    oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoConHyd, -999, -999);
                    bOk = oTablePipeHyd != null;
                }
            }
            else
            {
                if (bOk)
                {
                    oTablePipe = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipe, -999, -999);
                    bOk = oTablePipe != null;
                }
                if (bOk)
                {
                    oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
                    bOk = oTablePipeHyd != null;
                }

            }
            if (bOk && !bFullNetwork)
            {
                oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink, -999, -999);
                bOk = oTableALink != null;
            }
            if (bOk)
            {
                oTableDMLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
                bOk = oTableDMLink != null;
            }
            if (bOk)
            {
                nFldFrom = oTableLink.FindField("FROM");
                nFldTo = oTableLink.FindField("TO");
                bOk = (nFldFrom > 0 && nFldTo > 0);
            }
            if (bOk)
            {
                if (bOk) bOk = oTableNode.BlankRecord(oRecNode);
                if (bOk)
                {
                    bOk = oTableJunction.BlankRecord(oRecJunction);
                    if (bOk)
                    {
                        // Junction and demand records are filled with the tables' default values,
                        // so new nodes start from defaults rather than blank values.
                        HnTableInfo oTI = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoJunction);
                        bOk = oTI.FillDefaultValues(oRecJunction);
                    }
                }
                if (bOk)
                {

                    bOk = oTableDemand.BlankRecord(oRecDemand);
                    if (bOk)
                    {
                        HnTableInfo oTI;
                        if (CHaBase.AppType == GlobalEnum.ApplicationType.GarsaLor)
                        {
                            oTI = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoJctHyd);
                        }
                        else
                        {
                            oTI = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoDemand);
                        }
                        bOk = oTI.FillDefaultValues(oRecDemand);
                    }
                }
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork()) bOk = oTableANode.BlankRecord(oRecANode);
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork()) bOk = oTableALink.BlankRecord(oRecALink);
                if (bOk) bOk = oTableDMLink.BlankRecord(oRecDMLink);
                if (bOk)
                {
                    pNodeFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, 0, ""));
                    pNodeFeature = await CHaLayerSrv.CreateRowBuffer(pNodeFeatureClass);
                    pLinkFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaBase.ModelSrv.GetLayerByElmType(pMap, 5, ""));
                    pLinkFeature = await CHaLayerSrv.CreateRowBuffer(pLinkFeatureClass);
                    pPipeFeatureCursor = null;
                    pPipeFeature = null;
                    pLink1 = null;
                    pLink2=null;
                    pProgressSource = new ProgressorSource(Resources.STR_Fixing_crossing_pipes, false);
                    pProgressSource.Progressor.Max = (uint)nTotal;

                    try
                    {
                        await QueuedTask.Run(() =>
                        {
                            EditOperation pEditOperation = new EditOperation();
                            pEditOperation.Callback((EditOperation.IEditContext context) =>
                            {
                                for (i = 0; i <= nTotal - 1; i++)
                                {
                                    // Each pair first needs a new node ID for element type 0. The
                                    // node record gets the crossing point's X and Y, and
                                    // AddDBElmEx writes the node's rows using the node, junction,
                                    // demand and ANode tables and records.
                                    sNewNodeID = CHaMapIDSuggest.GetNextIDEx(0, oTableNode);
                                    bOk = sNewNodeID.Length > 0;
                                    if (bOk)
                                    {
                                        nFldX = oRecNode.FindField("X", 1);
                                        nFldY = oRecNode.FindField("Y", 1);
                                        if (nFldX > 0 && nFldY > 0)
                                        {
                                            oRecNode.Item(nFldX).Value = (oCrossingPipes[i].oMidPoint.X);
                                            oRecNode.Item(nFldY).Value=(oCrossingPipes[i].oMidPoint.Y);
                                        }
                                    }
                                    if (bOk)
                                    {
                                        bOk = CHaMapEditBase.Instance.AddDBElmEx(sNewNodeID, oTableNode, oTableJunction, oTableDemand, oTableANode, oRecNode, oRecJunction, oRecDemand, oRecANode, bFullNetwork);
                                    }
                                    if (bOk)
                                    {
                                        CHaMapIDSuggest.IDConsumed(0, sNewNodeID); // remove the ID that assigned to node Layer
                                        // Both pipe features of the pair are fetched with one MOID
                                        // filter. The cursor's order doesn't need to match the
                                        // pair order, because each feature's ID is matched to
                                        // oPipe1 or oPipe2 below.
                                        sFilter = "MOID='" + EscapeSql(oCrossingPipes[i].oPipe1.sID) + "' or MOID='" + EscapeSql(oCrossingPipes[i].oPipe2.sID) + "'";
                                        pPipeFeatureCursor = pLinkFeatureClass.Search(new QueryFilter { WhereClause = sFilter }, false);

                                        bOk = (pPipeFeatureCursor != null);
                                        if (bOk)
                                        {
                                            pPipeFeatureCursor.MoveNext();
                                            pPipeFeature = (Feature)pPipeFeatureCursor.Current;
                                            bOk = pPipeFeature != null;
                                        }
                                    }
                                    if (bOk)
                                    {
                                        // There are two passes, one per pipe. After the first, the
                                        // cursor moves to the second feature, and a missing second
                                        // feature leaves bOk false for the second pass.
                                        for (j = 1; j <= 2; j++)
                                        {
                                            if (bOk)
                                            {
                                                // Each pipe of the pair gets its own new link ID
                                                // from GetNextIDEx on the link table.
                                                sNewLinkID = CHaMapIDSuggest.GetNextIDEx(5, oTableLink);
                                                bOk = sNewLinkID.Length > 0;
                                            }
                                            if (bOk)
                                            {
                                                sOldLinkID = Convert.ToString(pPipeFeature[2]);
                                                bOk = oTableLink.SeekRecord(sOldLinkID, oRecLink);
                                            }
                                            if (bOk)
                                            {
                                                // oSplitPipe refers to the pair's own object, so the
                                                // ends and halves set below are stored back into
                                                // oCrossingPipes.
                                                bFirstPipe = sOldLinkID.ToUpper() == Strings.UCase(oCrossingPipes[i].oPipe1.sID);
                                                if (bFirstPipe) oSplitPipe = oCrossingPipes[i].oPipe1;
                                                else oSplitPipe = oCrossingPipes[i].oPipe2;
                                                // SplitLineWithPoint cuts the pipe's recorded line
                                                // at the crossing point into pLink1 and pLink2.
                                                bOk = CHaGeometry.SplitLineWithPoint(oSplitPipe.oLine, oCrossingPipes[i].oMidPoint, ref pLink1, ref pLink2);
                                            }
                                            if (bOk)
                                            {
                                                oSplitPipe.sNewID = sNewLinkID;
                                                oSplitPipe.sFromNode = CHaStrHandle.StrTrim(oRecLink.Item(nFldFrom).Value);
                                                oSplitPipe.sToNode = sNewNodeID;
                                                oSplitPipe.sNewFromNode = sNewNodeID;
                                                oSplitPipe.sNewToNode = CHaStrHandle.StrTrim(oRecLink.Item(nFldTo).Value);
                                                oSplitPipe.oLine = pLink1;
                                                oSplitPipe.oNewLine = pLink2;
                                            }
                                            if (bOk)
                                            {
                                                // The original link keeps its ID and FROM node and
                                                // now ends at the new node. The clone runs from the
                                                // new node to the old TO node.
                                                oRecLink.Item(1).Value = sOldLinkID;
                                                oRecLink.Item(nFldFrom).Value = (oSplitPipe.sFromNode);
                                                oRecLink.Item(nFldTo).Value = (sNewNodeID);
                                                bOk = oTableLink.UpdateRecord(oRecLink, true, false, false);
                                            }
                                            if (bOk)
                                            {
                                                bOk = CHaXDBSrv.Instance.CloneRecordEx(sOldLinkID, sNewLinkID, oTableLink, "", sNewNodeID, oSplitPipe.sNewToNode);
                                                if (bOk) bOk = CHaXDBSrv.Instance.CloneRecordEx(sOldLinkID, sNewLinkID, oTablePipe);
                                                if (bOk) bOk = CHaXDBSrv.Instance.CloneRecordEx(sOldLinkID, sNewLinkID, oTablePipeHyd);
                                                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                                                {
                                                    oRecALink.Item(1).Value = sNewLinkID;
                                                    bOk = oTableALink.AppendRecord(oRecALink, true, true);
                                                }
                                                // The new link ID is marked consumed only after
                                                // every clone succeeded.
                                                if (bOk) CHaMapIDSuggest.IDConsumed(5, sNewLinkID);
                                            }
                                            if (bOk)
                                            {
                                                // The original feature takes the first half. A new
                                                // feature built from the shared row buffer takes the
                                                // second half, with the clone's ID in field 2 and
                                                // MOTYPE 0.
                                                pPipeFeature.SetShape(oSplitPipe.oLine);
                                                pPipeFeature.Store();
                                                pLinkFeature[2] = oSplitPipe.sNewID;
                                                pLinkFeature["Shape"] = oSplitPipe.oNewLine;
                                                pLinkFeature["MOTYPE"] = 0;
                                                pLinkFeatureClass.CreateRow(pLinkFeature);
                                                
                                            }
                                            if (j == 1)
                                            {
                                                pPipeFeatureCursor.MoveNext();
                                                pPipeFeature = (Feature)pPipeFeatureCursor.Current;
                                                bOk = pPipeFeature != null;
                                            }
                                        }
                                        if (pPipeFeatureCursor != null) pPipeFeatureCursor.Dispose();
                                        pPipeFeatureCursor = null;
                                        // The node feature is created at the crossing point with
                                        // MOTYPE 0 after both pipes of the pair have been handled.
                                        pNodeFeature[2] = sNewNodeID;
                                        pNodeFeature["Shape"] = oCrossingPipes[i].oMidPoint;
                                        pNodeFeature["MOTYPE"] = 0;
                                        pNodeFeatureClass.CreateRow(pNodeFeature);
                                    }
                                    pProgressSource.Progressor.Value++;
                                }
                            }
                            , pNodeFeatureClass, pLinkFeatureClass);
                            try
                            {
                                bool b = pEditOperation.Execute();
                                if (b) Project.Current.SaveEditsAsync();
                                if (b == false) CMsgSrv.SysMsg(pEditOperation.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal);
                            }
                            catch(GeodatabaseException ex)
                            {
                                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal);
                            }
                        }, pProgressSource.Progressor);
                    }
                    catch (Exception exRollback)
                    {
                        throw exRollback;
                    }
                }
            }

            if (pLinkFeatureCursor != null) pLinkFeatureCursor.Dispose();
            if (pNodeFeatureCursor != null) pNodeFeatureCursor.Dispose();
            if (oTableNode != null) oTableNode.Reset();
            oTableNode = null;
            if (oTableJunction != null) oTableJunction.Reset();
            oTableJunction = null;
            if (oTableDemand != null) oTableDemand.Reset();
            oTableDemand = null;
            if (oTableANode != null) oTableANode.Reset();
            oTableANode = null;
            if (oTableLink != null) oTableLink.Reset();
            oTableLink = null;
            if (oTablePipe != null) oTablePipe.Reset();
            oTablePipe = null;
            if (oTablePipeHyd != null) oTablePipeHyd.Reset();
            oTablePipeHyd = null;
            if (oTableALink != null) oTableALink.Reset();
            oTableALink = null;
            if (oTableDMLink != null) oTableDMLink.Reset();
            oRecNode = null;
            oRecJunction = null;
            oRecDemand = null;
            oRecANode = null;
            oRecLink = null;
            oRecPipe = null;
            oRecPipeHyd = null;
            oRecALink = null;
            oRecDMLink = null;
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Fix crossing pipes: " + Information.Err().Description, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.MsgBox);
            }
        }

        /// <summary>
        /// Highlights every link attached to sNodeID as temporary event geometry, each drawn with a
        /// direction arrow sized from the map symbol settings. With bReset true, earlier event
        /// geometry is cleared first. The attached link IDs build a MOID filter; for example, links
        /// L1 and L2 give MOID='L1' OR MOID='L2'. Exceptions are swallowed, and the table is reset
        /// and the cursor disposed at the end.
        /// </summary>
        public async void MarkConnectedPipes(string sNodeID, bool bReset)
        {
            // An empty node ID returns before anything else happens, including the clear.
            if (sNodeID.Length < 1) return;
            if (bReset) CHaMapBaseSrv.Instance.ClearEventGeometry();
            Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null) return;
            XDBTable oTableLink = null;
            int nFromFld;
            string sFilter ;
            RowCursor pLinkFeatureCursor=null;
            Feature pLinkFeature;
            Polyline pLine;
            double rArrowSize;
            
            try
            {
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                if (oTableLink == null) return;
                HnRecSet oRcs = new HnRecSet();
                // Uses the same FROM-or-TO query text as UpdateJunctionElevation; Query fills oRcs
                // with the attached links.
                string sWhere = "FROM= '" + sNodeID + " ' .or. TO= '" + sNodeID + " '";
                int nCount = oTableLink.Query(sWhere, "ID", oRcs);
                if (nCount > 0)
                {
                    sFilter = "";
                    nFromFld = oRcs.Item(1).FindIndex("FROM");
                    rArrowSize = CHaMapBaseSrv.Instance.GetSymArrowSize();
                    string sLinkId;
                    for (int i = 1; i <= nCount; i++)
                    {
                        sLinkId = CHaStrHandle.StrTrim(oRcs.Item(i).Item(1).Value);
                        if (i > 1) sFilter += " OR ";
                        sFilter += "MOID='" + EscapeSql(sLinkId) + "'";
                    }
                    pLinkFeatureCursor  = await CHaMapSelection.SearchFeatures((FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, 5, ""), sFilter);
                    if(pLinkFeatureCursor != null)
                    {
                        await QueuedTask.Run(async() =>
                        {
                            pLinkFeatureCursor.MoveNext();
                            pLinkFeature = (Feature)pLinkFeatureCursor.Current;
                            while (pLinkFeature != null)
                            {
                                await CHaMapBaseSrv.Instance.AddEventGeometry(pLinkFeature.GetShape());
                                // GetPolylineArrow builds the arrow for each line with rArrowSize.
                                // A null arrow is simply not drawn.
                                pLine = mdlDrawSymbol.GetPolylineArrow((Polyline)pLinkFeature.GetShape(), true, rArrowSize);
                                if (pLine != null) await CHaMapBaseSrv.Instance.AddEventGeometry(pLine);
                                pLinkFeatureCursor.MoveNext();
                                pLinkFeature = (Feature)pLinkFeatureCursor.Current;
                            }
                        });
                    }
              }
            }
            catch (Exception) { 
                
            }
            
            if (Information.Err().Number != 0) System.Windows.Forms.MessageBox.Show( Information.Err().Description);
            if (oTableLink != null) oTableLink.Reset();
            if (pLinkFeatureCursor != null) pLinkFeatureCursor.Dispose();
        }

        /// <summary>
        /// Builds a temporary adjacency table with two rows per link, one for each end, so a seek
        /// by node ID returns every link at that node with the node at its other end. Example: link
        /// L1 from A to B writes (A, L1, B) and (B, L1, A). Link record field 1 is read as the link
        /// ID and fields 2 and 3 as its end nodes. Returns the table path without an extension, or
        /// an empty string if the table can't be created or filled; both callers delete it when
        /// done.
        /// </summary>
        public string CreateAuxLinkTable(XDBTable oLinkTable)
        {

            // GetTempFileName supplies only a unique base name and folder. The last four
            // characters, the .tmp extension, are removed, and the table is created under that
            // name in the same folder.
            string sFn = System.IO.Path.GetTempFileName();
            System.IO.FileInfo tempFile = new FileInfo(sFn);

            sFn = tempFile.Name.Remove(tempFile.Name.Length - 4, 4);
            string sDir = tempFile.Directory.FullName;
            HnTableInfo oTblInf = new HnTableInfo();
            oTblInf.m_nTotalFields = 3;
            oTblInf.m_nReservedFields = 3;
            // IDs are not unique because each node appears once for every link it touches. All
            // three fields are 32-character strings.
            oTblInf.m_bUniqueID = false;
            oTblInf.m_bFieldEdTable = true;
            oTblInf.m_sName = sFn;
            oTblInf.Add("ID", "ID", DBConst.XDBFieldType.XDBFieldTypeString, 32, 0);
            oTblInf.Add("LINKID", "LinkID", DBConst.XDBFieldType.XDBFieldTypeString, 32, 0);
            oTblInf.Add("NODEID", "NODEID", DBConst.XDBFieldType.XDBFieldTypeString, 32, 0);

            if (CHaXDBSrv.Instance.CreateDBFTable(oTblInf, sDir, sFn) == false) return "";
            // An empty link table still gives the path of a valid, empty auxiliary table.
            if (oLinkTable.RecTop(1) == false) return sDir + "\\" + sFn;

            XDBTable oAuxLinkPipe = CHaXDBSrv.Instance.OpenTable(sDir + "\\" + sFn, -999, -999);
            try
            {
                HnRecord oRecNew = new HnRecord();
                HnRecord oRecLink = new HnRecord();
                // A table that can't be opened or given a blank record gives an empty path.
                if (oAuxLinkPipe == null) return "";
                if (oAuxLinkPipe.BlankRecord(oRecNew) == false) return "";
                do
                {
                    if (oLinkTable.FetchRecord(oRecLink))
                    {
                        oRecNew.Item(1).Value = (oRecLink.Item(2).Value);
                        oRecNew.Item(2).Value = (oRecLink.Item(1).Value);
                        oRecNew.Item(3).Value = (oRecLink.Item(3).Value);
                        oAuxLinkPipe.AppendRecord(oRecNew);

                        // The second row reuses oRecNew; the link ID in field 2 is unchanged and
                        // the two nodes are swapped.
                        oRecNew.Item(1).Value = (oRecLink.Item(3).Value);
                        oRecNew.Item(3).Value = (oRecLink.Item(2).Value);
                        oAuxLinkPipe.AppendRecord(oRecNew);
                    }
                } while (oLinkTable.RecSkip(1, 1));

                // Leaves the link table on its first record after the full walk.
                oLinkTable.RecTop(1);
            }
            finally
            {
                // Only this handle is reset; callers reopen the table by the returned path.
                if (oAuxLinkPipe != null) oAuxLinkPipe.Reset();
            }


            return sDir + "\\" + sFn;
        }

        public void SplitSelectedPipes()
        {

        }
        /// <summary>
        /// Holds one piece of a pipe being split: its ID, end nodes and line. FixCrossingPipes also
        /// uses the sNew fields for the second half, which becomes a cloned link.
        /// </summary>
        protected class SplittedLink
        {
            public string sID;
            public string sFromNode;
            public string sToNode;
            public Polyline oLine;
            public string sNewID;
            public string sNewFromNode;
            public string sNewToNode;
            public Polyline oNewLine;
            public int nElmType;
            public double rSplitRatio;
        }
        /// <summary>
        /// A recorded crossing: the two pipes, each with the line it had when found, and the point
        /// where both are split. The constructor creates both pipe objects so their fields can be
        /// set directly.
        /// </summary>
        protected class CrossingPipe
        {
            public SplittedLink oPipe1;
            public SplittedLink oPipe2;
            public MapPoint oMidPoint;
            public string sNodeID;
            public CrossingPipe ()
            { 
                this.oPipe2 = new SplittedLink();
                this.oPipe1 = new SplittedLink();
            }
        }
    }

}
