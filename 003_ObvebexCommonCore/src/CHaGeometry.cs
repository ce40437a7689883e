/*
 * Static geometry helpers built on the ArcGIS Pro SDK geometry engine and builders. They build
 * polylines from point pairs, project geometries, drop Z values, measure areas and lengths, and
 * split a polyline at one or two points. The splitting routines build on each other. The Geometry
 * overload of SplitLineWithPoint passes the polyline's points to the point-collection overload,
 * which calls GeometryEngine.SplitAtPoint and then rebuilds polylines from the returned segment
 * collections. SplitLineWithPoint2 chains two of those splits. Area and length results are
 * multiplied by scale factors read through CHaBase.SysCallSrv, and the awaitable helpers run their
 * work inside QueuedTask.Run.
 */
namespace Obvebex.Common.Core
{
    using ArcGIS.Core.Data;
    using ArcGIS.Core.Geometry;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using Obvebex.Common;
    using Obvebex.HaSrvReg;
    using Microsoft.VisualBasic;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using static Obvebex.Common.GlobalEnum;

    /// <summary>
    /// Derives from CHaBase; the measuring helpers below read their scale factors through
    /// CHaBase.SysCallSrv.
    /// </summary>
    public class CHaGeometry : Obvebex.HaSrvReg.CHaBase
    {
        // 求兩個幾何物件的交集
        public static ArcGIS.Core.Geometry.Geometry GetIntersectGeometry(ArcGIS.Core.Geometry.Geometry pGeometry1, ArcGIS.Core.Geometry.Geometry pGeometry2)
        {
            return null;
        }

        public static ArcGIS.Core.Geometry.Geometry GetComputGeometry(ArcGIS.Core.Geometry.Geometry pGeometry1, ArcGIS.Core.Geometry.Geometry pGeometry2, int nComputeType, ArcGIS.Core.Geometry.GeometryDimensionType nDimension)
        {
            return null;
        }
        // Create a line segment using two points
        public static async Task<Polyline> CreatePolylineAsync(MapPoint pPt1, MapPoint pPt2)
        {
            // Builds the polyline on the ArcGIS Pro worker thread through QueuedTask.Run, so a
            // caller on the UI thread can await it; the result has exactly two vertices, pPt1 then
            // pPt2.
            return await QueuedTask.Run(() =>
            {
                return PolylineBuilderEx.CreatePolyline(new[] { pPt1, pPt2 });
            });
        }

        public static Polyline CreatePolyline(MapPoint pPt1, MapPoint pPt2)
        {
            // Builds the same two-vertex polyline as CreatePolylineAsync, but on the caller's own
            // thread.
            return PolylineBuilderEx.CreatePolyline(new[] { pPt1, pPt2 });
        }
        // 座標轉換 pGeometryPrj:pGeometry
        public static Geometry Project(Geometry pGeometry1, SpatialReference pSpatRef)
        {
            // A null geometry or a null target reference returns the input as it is, without
            // throwing.
            if (pGeometry1 == null)
            {
                return pGeometry1;
            }
            if (pSpatRef == null)
            {
                return pGeometry1;
            }
            try
            {
                // An unknown target reference is skipped, and any exception from the projection is
                // swallowed; in both cases the original geometry is returned at the end. A caller
                // that needs to know whether projection happened must compare the spatial
                // references itself.
                if (!pSpatRef.IsUnknown)
                {
                    return GeometryEngine.Instance.Project(pGeometry1, pSpatRef);
                }
            }
            catch
            {
            }

            return pGeometry1;
        }
        /// <summary>
        /// Returns the first point of pPtCol whose CHaCommonMapUtl.GetDistance is more than 0.0001
        /// from all four endpoints, the start and end of pLine and of pLine2. It returns null if
        /// either line has no points or if every candidate lies within the tolerance of some
        /// endpoint.
        /// </summary>
        public static MapPoint GetMiddlePt(Multipoint pPtCol, ReadOnlyPointCollection pLine, ReadOnlyPointCollection pLine2)
        {
            MapPoint pPt = null;
            if (pLine.Count < 1)
            {
                return pPt;
            }
            if (pLine2.Count < 1)
            {
                return pPt;
            }
            // 偵測不同兩線的除二次節點以外的交會點(即光纜重設兩端未離開管線段,此交會點為光纜修改之節點)
            int ii;
            MapPoint oTmpPt;
            // Only the first and last vertices of each line are compared, so an interior vertex of
            // either line never excludes a candidate point.
            MapPoint oTmpPt1 = pLine[0];
            MapPoint oTmpPt2 = pLine[pLine.Count - 1];
            MapPoint oTmpPt3 = pLine2[0];
            MapPoint oTmpPt4 = pLine2[pLine2.Count - 1];
            for (ii = 0; ii <= pPtCol.PointCount - 1; ii++)
            {
                oTmpPt = pPtCol.Points[ii];
                // Example: pLine runs from (0,0) to (10,0), pLine2 from (5,-5) to (5,5), and
                // pPtCol is {(0,0),(5,0)}. The point (0,0) matches pLine's start and is skipped,
                // so (5,0) is returned.
                if (CHaCommonMapUtl.GetDistance(oTmpPt, oTmpPt1) > 0.0001)
                {
                    if (CHaCommonMapUtl.GetDistance(oTmpPt, oTmpPt2) > 0.0001)
                    {
                        if (CHaCommonMapUtl.GetDistance(oTmpPt, oTmpPt3) > 0.0001)
                        {
                            if (CHaCommonMapUtl.GetDistance(oTmpPt, oTmpPt4) > 0.0001)
                            {
                                pPt = oTmpPt;
                                return pPt;
                            }
                        }
                    }
                }
            }
            return pPt;
        }
        // 在線段上依斷點拆線段至兩線段
        /// <summary>
        /// 光纜刪除時用
        /// </summary>
        /// <param name="pLine">原始線段</param>
        /// <param name="pPt">斷點</param>
        /// <param name="pLine1">拆線後之線段1</param>
        /// <param name="pLine2">拆線後之線段2</param>
        /// <param name="bProjectOn">斷點是否已在線上</param>
        /// <returns>拆線是否成功</returns>
        public static bool SplitLineWithPoint(ArcGIS.Core.Geometry.Geometry pLine, ArcGIS.Core.Geometry.Geometry pPt, ref ArcGIS.Core.Geometry.Polyline pLine1,
            ref ArcGIS.Core.Geometry.Polyline pLine2, bool bProjectOn = false)
        {
            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLineSegCol1 = null;
            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLineSegCol2 = null;

            // pLine must be a Polyline and pPt a MapPoint, because these casts run outside any try
            // block and throw for other types.
            bool bRes = SplitLineWithPoint(((ArcGIS.Core.Geometry.Polyline)pLine).Points, (MapPoint)pPt,
                ref pLineSegCol1, ref pLineSegCol2, bProjectOn);
            // Each output is assigned only when the inner split filled it. When the point falls on
            // an end of the line, only one side is set, and the other ref argument keeps the value
            // the caller passed in.
            if (pLineSegCol1 != null)
            {
                pLine1 = PolylineBuilderEx.CreatePolyline(pLineSegCol1.ToList());
            }
            if (pLineSegCol2 != null)
            {
                pLine2 = PolylineBuilderEx.CreatePolyline(pLineSegCol2.ToList());
            }

            return bRes;
        }
        /// <summary>
        /// 光纜刪除時用
        /// </summary>
        /// <param name="pLine">原始線段</param>
        /// <param name="pPt">斷點</param>
        /// <param name="pLine1">拆線後的線段1</param>
        /// <param name="pLine2">拆線後的線段2</param>
        /// <param name="bProjectOn">斷點是否已在線上</param>
        /// <returns>拆線是否成功</returns>
        public static bool SplitLineWithPoint(ArcGIS.Core.Geometry.ReadOnlyPointCollection pLine, ArcGIS.Core.Geometry.MapPoint pPt, ref ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLine1,
               ref ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLine2, bool bProjectOn)
        {
            bool bRes = false;
            try
            {
                bRes = false;
                if (pLine == null)
                {
                    return bRes;
                }
                if (pPt == null)
                {
                    return bRes;
                }

                // 若不在同一空間參考座標系統下須先做座標轉換
                ArcGIS.Core.Geometry.Polyline pPolyline = PolylineBuilderEx.CreatePolyline(pLine);
                // When the point and the line have different references, the point is reprojected
                // into the line's reference. If Project cannot convert it, the point comes back
                // unchanged and the split runs with the original coordinates.
                if (!SpatialReference.AreEqual(pPt.SpatialReference, pPolyline.SpatialReference, false))
                {
                    pPt = (MapPoint)Project(pPt, pPolyline.SpatialReference);
                }

                bool accepted;
                int newPart1Index;
                int newPart2Index;
                Multipart results = GeometryEngine.Instance.SplitAtPoint(pPolyline, pPt, bProjectOn, true, out accepted, out newPart1Index, out newPart2Index);

                // The outcome depends on the part count of the returned multipart. A null result,
                // or any count other than one or two, returns false and leaves both outputs
                // untouched.
                if (results == null)
                {//光纜端點離線過遠時, 不切線段
                    return bRes;
                }
                else if (results.PartCount == 2)
                {//光纜端點可在管線中間
                    pLine1 = results.Parts[0];
                    pLine2 = results.Parts[1];
                }
                else if (results.PartCount == 1)
                {//光纜端點可能與管點相同時
                    // With a single part, the side is chosen by which end of the original point
                    // list lies nearer the split point. Example: for the line (0,0)-(10,0) and the
                    // point (0.001,0), the distances are 0.001 and 9.999, so pLine2 receives the
                    // part and pLine1 stays as passed in.
                    if (CHaCommonMapUtl.GetDistance(pLine.First(), pPt) < CHaCommonMapUtl.GetDistance(pLine.Last(), pPt))
                    {
                        pLine2 = results.Parts[0];//光纜端點與管線起點相同
                    }
                    else
                    {
                        pLine1 = results.Parts[0];//光纜端點與管線終點相同
                    }
                }
                else
                {
                    return bRes;
                }
                // Success means that at least one of the two ref outputs holds a collection after
                // the branch above.
                bRes = (pLine1 != null || pLine2 != null);

                return bRes;
            }
            catch (Exception ex)
            {
                // The exception is written to the trace and, through CMsgSrv, to the log file, and
                // the method returns false, so callers see a failed split instead of an exception.
                Trace.WriteLine(ex.ToString());
                CMsgSrv.SysMsg("Split Pipe:" + ex.ToString(), CHaMsgInfo.MsgType.Mt_System, CHaMsgInfo.MsgPlace.Place_Logfile, MsgBoxStyle.Information, false);
            }

            return bRes;
        }
        /// <summary>
        /// Requires an active map view, because MapView.Active is dereferenced directly; the
        /// projection then follows the same rules as Project.
        /// </summary>
        public static Geometry ProjectToMap(Geometry pGeometry)
        {
            return Project(pGeometry, MapView.Active.Map.SpatialReference);
        }

        /// <summary>
        /// Points, polylines and polygons are rebuilt through their builders with HasZ cleared,
        /// giving new 2D geometries. Any other geometry type, such as a multipoint or an envelope,
        /// is returned as the same instance with its Z values kept.
        /// </summary>
        public static Geometry TurnOffZValue(Geometry pGeometry)
        {
            if (pGeometry == null)
            {
                return null;
            }
            if (pGeometry is MapPoint)
            {
                MapPointBuilderEx pPt = new MapPointBuilderEx((MapPoint)pGeometry);
                if (pPt.HasZ)
                {
                    pPt.HasZ = false;
                }
                return pPt.ToGeometry();
            }
            else if (pGeometry is Polyline)
            {
                PolylineBuilderEx pLn = new PolylineBuilderEx((Polyline)pGeometry);
                if (pLn.HasZ)
                {
                    pLn.HasZ = false;
                }
                return pLn.ToGeometry();
            }
            else if (pGeometry is Polygon)
            {
                PolygonBuilderEx pPoly = new PolygonBuilderEx((Polygon)pGeometry);
                if (pPoly.HasZ)
                {
                    pPoly.HasZ = false;
                }
                return pPoly.ToGeometry();
            }
            else
            {
                return pGeometry;
            }
        }
        /// <summary>
        /// 光纜更新時用
        /// </summary>
        /// <param name="pLine">光纜原始線段</param>
        /// <param name="pPt">更新後的光纜端點</param>
        /// <param name="pLine1">更新後光纜線段1</param>
        /// <param name="pLine2">更新後光纜線段2</param>
        /// <param name="pLine3">更新點與原始斷點的連接線段</param>
        /// <param name="bProjectOn">端點是否投影到線段上</param>
        /// <returns>拆線成功與否</returns>
        public static bool SplitLineWithPoint2(ArcGIS.Core.Geometry.Geometry pLine, ArcGIS.Core.Geometry.MapPoint pPt, ArcGIS.Core.Geometry.Polyline pLine1,
                                ArcGIS.Core.Geometry.Polyline pLine2, ArcGIS.Core.Geometry.Polyline pLine3, bool bProjectOn)
        {
            return false;
        }
        // 在線段上依兩斷點拆線段至兩線段
        /// <summary>
        /// 光纜更新時用
        /// </summary>
        /// <param name="pLine">光纜原始線段</param>
        /// <param name="pPt1">光纜原始起節點</param>
        /// <param name="pPt2">光纜更新後的起節點</param>
        /// <param name="pLine1">光纜更新後線段1</param>
        /// <param name="pLine2">光纜更新後線段2</param>
        /// <param name="pLine3">光纜更新後連接線段</param>
        /// <param name="bProjectOn">是否投影</param>
        /// <returns>拆線成功與否</returns>
        public static bool SplitLineWithPoint2(ArcGIS.Core.Geometry.Geometry pLine, ArcGIS.Core.Geometry.MapPoint pPt1, ArcGIS.Core.Geometry.MapPoint pPt2,
             ref ArcGIS.Core.Geometry.Polyline pLine1, ref ArcGIS.Core.Geometry.Polyline pLine2, ref ArcGIS.Core.Geometry.Polyline pLine3, bool bProjectOn)
        {
            bool bRes = false;

            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLineSegCol1 = null;
            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLineSegCol2 = null;
            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pLineSegCol3 = null;
            // The original line is first split at pPt1. Both halves must exist, so a pPt1 that
            // falls on either end of the line, giving only one part, makes the method return false
            // at this stage.
            bRes = SplitLineWithPoint(((ArcGIS.Core.Geometry.Polyline)pLine).Points, pPt1,
                ref pLineSegCol1, ref pLineSegCol2, bProjectOn);
            if (!bRes)
            {
                return bRes;
            }
            if (pLineSegCol1 != null && pLineSegCol2 != null)
            {
                pLine1 = PolylineBuilderEx.CreatePolyline(pLineSegCol1.ToList());
                pLine2 = PolylineBuilderEx.CreatePolyline(pLineSegCol2.ToList());
            }
            else
            {
                return false;
            }
            // 若左右端點皆不是起點或終點則再拆線一次
            ArcGIS.Core.Geometry.SegmentExtensionType pType = ArcGIS.Core.Geometry.SegmentExtensionType.NoExtension;
            double pDistanceAlongCurve, pDistanceFromCurve;
            LeftOrRightSide pLeftOrRightSide;
            ArcGIS.Core.Geometry.AsRatioOrLength pAsRatioOrLength = AsRatioOrLength.AsRatio;
            // With AsRatio, pDistanceAlongCurve is pPt2's position along pLine1 as a fraction from
            // 0 to 1 of its length. NoExtension means a point beyond either end projects onto that
            // end, giving exactly 0 or 1.
            ArcGIS.Core.Geometry.GeometryEngine.Instance.QueryPointAndDistance(pLine1, pType, pPt2, pAsRatioOrLength, out pDistanceAlongCurve, out pDistanceFromCurve, out pLeftOrRightSide);
            // If pPt2 projects exactly onto an end of pLine1, pLine2 is split instead; otherwise
            // pLine1 is split. Example: on a pLine1 of length 10, a pPt2 lying 4 along it gives a
            // ratio of 0.4, so pLine1 is split. Either way, pLine1 and pLine2 keep the results of
            // the first split.
            if (pDistanceAlongCurve == 0 || pDistanceAlongCurve == 1)
            {
                bRes = SplitLineWithPoint(pLine2.Points, pPt2, ref pLineSegCol2, ref pLineSegCol3, bProjectOn);
            }
            else
            {
                bRes = SplitLineWithPoint(pLine1.Points, pPt2, ref pLineSegCol1, ref pLineSegCol3, bProjectOn);
            }
            // pLine3 is set only when the second split produced a part after pPt2; the return
            // value is the result of the second split.
            if (pLineSegCol3 != null)
            {
                pLine3 = PolylineBuilderEx.CreatePolyline(pLineSegCol3.ToList());
            }

            return bRes;
        }
        // 由線段集合構建線段
        private static Polyline BuildPolyline(ReadOnlySegmentCollection pSegColl)
        {
            Polyline pLine = default;
            try
            {
                if (pSegColl.Count == 0)
                {
                    return pLine;
                }
                pLine = PolylineBuilderEx.CreatePolyline(pSegColl.ToList());
                return pLine;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return pLine;
        }
        // 求兩條線段的交點
        public static Multipoint GetLineCrossings(Geometry pGeometry1, Geometry pGeometry2)
        {
            return GeometryEngine.Instance.Intersection(pGeometry1, pGeometry2, GeometryDimensionType.EsriGeometry0Dimension) as Multipoint;
        }
        /// <summary>
        /// Multiplies the polygon's area by the double stored under "Operation Setting"/"Area
        /// Scaling Factor", read with 1 as the fallback argument. Math.Abs keeps the result
        /// non-negative, and a null polygon or any exception gives 0. Example: an area of 250 with
        /// a factor of 0.5 gives 125.
        /// </summary>
        public static double GetPolygonArea(Polygon pArea)
        {
            double dfArea = 0d;
            try
            {
                if (pArea != null)
                {
                    dfArea = Math.Abs(pArea.Area * CHaBase.SysCallSrv.Hx_DataBagGetDouble(1, "Operation Setting", "Area Scaling Factor", 1d));
                }
                else
                {
                    dfArea = 0d;
                }
            }
            catch (Exception)
            {
            }
            return dfArea;
        }
        // 求多邊形的重心
        public static MapPoint GetCentraPt(Polygon pGeometry)
        {
            if (pGeometry == null)
            {
                return null;
            }

            MapPoint oCenter = pGeometry.Extent.Center;

            return oCenter;
        }
        // 求線段長
        public static double GetLineLen(Polyline pLine)
        {
            double dfLen = 0d;

            if (pLine != null)
            {
                dfLen = pLine.Length * CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.kSVLengthScale);
            }
            else
            {
                dfLen = 0d;
            }
            return dfLen;
        }
        // 求單一直線段的線段長
        public static double GetSegmentLen(ArcGIS.Core.Geometry.Segment pLine)
        {
            double dfLen = 0d;
            if (pLine != null)
            {
                dfLen = pLine.Length * CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.kSVLengthScale);
            }
            else
            {
                dfLen = 0d;
            }

            return dfLen;
        }
        // 求光纜線段長 geometry
        public static double GetZLineLen(Polyline pPolyline)
        {
            double dfLen = 0d;
            if (pPolyline != null)
            {
                dfLen = pPolyline.Length3D * CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.kSVLengthScale);
            }
            else
            {
                dfLen = 0d;
            }

            return dfLen;
        }
        // 求光纜線段長 segment collection
        public static double GetZLineLen(ArcGIS.Core.Geometry.ReadOnlySegmentCollection pPtCol)
        {
            double dfLen = 0d;

            int ii;
            MapPoint pPt;
            MapPoint pPtbk;
            double dfLen2 = 0.0;
            if (pPtCol != null)
            {
                // The loop counts from 1 and indexes ii - 1, so it visits every segment once; an
                // empty collection sums to 0.
                for (ii = 1; ii <= pPtCol.Count; ii++)
                {
                    pPt = pPtCol[ii - 1].StartPoint;
                    pPtbk = pPtCol[ii - 1].EndPoint;
                    dfLen2 += Math.Sqrt((pPtbk.X - pPt.X) * (pPtbk.X - pPt.X) + (pPtbk.Y - pPt.Y) * (pPtbk.Y - pPt.Y) + (pPtbk.Z - pPt.Z) * (pPtbk.Z - pPt.Z));
                }
                dfLen = dfLen2 * CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.kSVLengthScale);
            }
            else
            {
                dfLen = 0d;
            }

            return dfLen;
        }
        /// <summary>
        /// Builds the rectangular polygon from the envelope on the worker thread; callers must
        /// await the result.
        /// </summary>
        public static async Task<Polygon> Envelop2Polygon(Envelope pEnv)
        {
            return await QueuedTask.Run(() =>
            {
                return PolygonBuilderEx.CreatePolygon(pEnv);
            });
        }
        /// <summary>
        /// Returns the polyline's own vertex collection; a null polyline gives null.
        /// </summary>
        public static ReadOnlyPointCollection SegCol2Points(Polyline pSegCol, bool bIncludeLastPt = true)
        {
            if (pSegCol == null)
            {
                return null;
            }
            return pSegCol.Points;
        }
        // 移動多邊形的位置 ?
        public static Geometry GetMovePoly(Polygon pPoly, MapPoint pNewLoc)
        {
            return GeometryEngine.Instance.Move(pPoly, pNewLoc.X, pNewLoc.Y);
        }
        public static Geometry GetMovePoly(Polygon pPoly, Map pMap)
        {
            return null;
        }
        // 取得line geometry的中點
        public static MapPoint GetLineMidPoint(Polyline pPolyline)
        {
            return GeometryEngine.Instance.QueryPoint(pPolyline, SegmentExtensionType.NoExtension, 0.5, AsRatioOrLength.AsRatio);
        }
    }
}
