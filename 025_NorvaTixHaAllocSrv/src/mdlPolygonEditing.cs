/*
 * Edits polygons on the active region polygon layer of the focused map: it adds a polygon, merges
 * or cuts two polygons, deletes polygons, moves a polygon, and splits one in two. Each method gets
 * the layer from mdlHaAllocSrv.GetActivePolyLayer and finds target rows with
 * CHaMapSelection.SpatialSearchFeaturesEx, using an Intersects test against a user-drawn geometry.
 * It then changes the rows and saves the project edits with Project.Current.SaveEditsAsync.
 * AddPolygon and SplitPolygon create features through an EditOperation, while the other methods
 * change or delete rows directly with Store or Delete. Each method reports its outcome as a bool.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using ZentaRio.HaMapSrv;
using NorvaTix.HaAllocSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// Holds no state; every member is a static async method, so calls share only the active layer
    /// and project edit session.
    /// </summary>
    internal sealed class mdlPolygonEditing
    {

        /// <summary>
        /// Creates one feature from pPolygon. It returns false if there is no focus map, the user
        /// cancels the attribute dialog, there is no active layer, or the edit operation fails.
        /// </summary>
        public static async Task<bool> AddPolygon(Geometry pPolygon, bool bAppend)
        {
            string sJntFld;
            string sJntID;
            string sUsageFld;
            string sUsageType;
            bool bReturnValue = false;

            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
                return bReturnValue;
            FeatureLayer pFeatLyr = null;
            Geometry? pResultPolygon = null;

            try
            {
                sJntFld = "";
                sUsageFld = "";
                sJntID = "";
                sUsageType = "";
                sJntFld = mdlHaAllocSrv.GetActiveRegPolyJntFld();
                sUsageFld = mdlHaAllocSrv.GetActiveRegPolyUsageFld();
                // The dialog appears only when the layer has a joint or usage field. Otherwise
                // sJntID and sUsageType stay empty and the new feature gets only its shape.
                if (sJntFld.Length > 0 || sUsageFld.Length > 0)
                {
                    frmAddPolygon frmAddPoly = new frmAddPolygon();
                    frmAddPoly.m_sJntFld = sJntFld;
                    frmAddPoly.m_sUsageFld = sUsageFld;
                    frmAddPoly.ShowDialog();
                    if (frmAddPoly.m_bOk == false)
                    {
                        // On cancel the map is refreshed before false is returned.
                        await CHaCommonMapUtl.RefreshMapEx(false);
                        return bReturnValue;
                    }
                    sJntID = frmAddPoly.m_sID;
                    sUsageType = frmAddPoly.m_sUsageType;
                }

                // The layer lookup, cursor and edit operation run inside QueuedTask.Run, the
                // worker thread ArcGIS Pro requires for geodatabase and edit calls.
                return await QueuedTask.Run(async () =>
                {
                    FeatureClass? pFeatCls;

                    pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
                    if (pFeatLyr == null)
                        return bReturnValue;
                    pFeatCls = pFeatLyr.GetFeatureClass();

                    if(pFeatLyr == null)
                        return bReturnValue;
                    // In append mode, each existing feature that intersects the new polygon is
                    // subtracted from it in turn. A square that half overlaps an existing polygon
                    // therefore keeps only its uncovered half.
                    if (bAppend == true)  //append polygon
                    {
                        using (RowCursor pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatCls,
                                        pPolygon, SpatialRelationship.Intersects, false, "", false))
                        {
                            pResultPolygon = pPolygon;

                            while (pFeatCur.MoveNext())
                            {
                                using (Feature? pFeat = pFeatCur.Current as Feature)
                                {
                                    if (pFeat == null)
                                        continue;

                                    // Difference starts from the running result, so the
                                    // subtractions accumulate across all intersecting features.
                                    pResultPolygon = GeometryEngine.Instance.Difference(pResultPolygon, pFeat.GetShape());
                                }
                            }
                        }
                    }
                    else
                    {
                        pResultPolygon = pPolygon;
                    }

                    if (pResultPolygon == null)
                        return bReturnValue;

                    EditOperation editOperation = new EditOperation();
                    editOperation.Name = "Create Features";
                    Dictionary<string, object> dAttrs = new Dictionary<string, object>();
                    // The geometry goes under the field name "SHAPE". Joint and usage values are
                    // added only when both the field name and the entered value are non-empty.
                    dAttrs.Add("SHAPE", pResultPolygon);                          
                    if (sJntFld.Length > 0 && sJntID.Length > 0)
                        dAttrs.Add(sJntFld, sJntID);
                    if (sUsageFld.Length > 0 && sUsageType.Length > 0)
                        dAttrs.Add(sUsageFld, sUsageType);  

                    editOperation.Create(pFeatLyr, dAttrs);
                    if (editOperation.Execute())
                    {
                        // Edits are saved only after Execute succeeds; a failed execute returns
                        // false without saving.
                        await Project.Current.SaveEditsAsync();
                        bReturnValue = true;
                    }
                    else
                    {
                        bReturnValue = false;
                    }

                    return bReturnValue;
                });
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        /// <summary>
        /// nOption picks the operation: 1 is union, 2 is feature two minus feature one, 3 is their
        /// intersection. The first feature hit by each extent is used. Feature one is deleted and
        /// feature two takes the computed shape.
        /// </summary>
        public static async Task<bool> ComputePoly(Geometry pExtent1, Geometry pExtent2, int nOption)
        {
            bool bReturnValue = false;

            // The layer is awaited before the two spatial searches, which run against its feature
            // class.
            var pFeatLyrTask = mdlHaAllocSrv.GetActivePolyLayer();

            FeatureLayer pFeatLyr = await pFeatLyrTask;
            if (pFeatLyr == null)
                return false;
            FeatureClass pFeatCls = pFeatLyr.GetFeatureClass();

            Feature? pFeat1 = null;

            // Only the first row each cursor returns is used; any further features under an extent
            // are ignored.
            using (RowCursor pFeatCur1 = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatCls,
                            pExtent1, SpatialRelationship.Intersects, false, "", false))
            {
                if (pFeatCur1.MoveNext() == false)
                {
                    return bReturnValue;
                }

                pFeat1 = pFeatCur1.Current as Feature;
            }

            Feature? pFeat2 = null;

            using (RowCursor pFeatCur2 = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatCls,
                            pExtent2, SpatialRelationship.Intersects, false, "", false))
            {
                if (pFeatCur2.MoveNext() == false)
                {
                    return bReturnValue;
                }

                pFeat2 = pFeatCur2.Current as Feature;

            }

            // The result becomes true as soon as both features are found, so the early returns
            // below report true even when no edit is made.
            bReturnValue = true;
            Geometry? pComputedShape = null;
            // An nOption other than 1, 2 or 3 leaves pComputedShape null, so the method returns
            // before any edit.
            switch (nOption)
            {
                case 1:     // union
                    pComputedShape = GeometryEngine.Instance.Union(pFeat1.GetShape(), pFeat2.GetShape());
                    break;
                case 2:     // Difference
                    pComputedShape = GeometryEngine.Instance.Difference(pFeat2.GetShape(), pFeat1.GetShape());
                    break;
                case 3:     // Intersection
                    pComputedShape = GeometryEngine.Instance.Intersection(pFeat1.GetShape(), pFeat2.GetShape());
                    break;
            }

            // Both extents can hit the same row. Going on would delete that row and then store a
            // shape on it, so the method stops here.
            if (pFeat1.GetObjectID() == pFeat2.GetObjectID())
                return bReturnValue;

            if (pComputedShape == null)
                return bReturnValue;

            Polygon? pPoly = pComputedShape as Polygon;

            // Results that change nothing or leave nothing are refused. A difference with the same
            // area as feature two means the two did not overlap, and one with zero area means
            // feature one covers feature two. An intersection with zero area means they only
            // touch or are apart.
            switch (nOption)
            {
                // Worked example: feature two has area 100 and feature one covers 30 of it, so the
                // difference has area 70 and is accepted. With no overlap the difference has area
                // 100, equals the original, and is refused.
                case 2:     // Difference
                    if ((pFeat2.GetShape() as Polygon).Area == pPoly.Area || pPoly.Area == 0)
                        return bReturnValue;
                    break;
                case 3:     // Intersection
                    if (pPoly.Area == 0)
                        return bReturnValue;
                    break;
            }
            // Feature one is deleted before feature two takes the new shape. Both edits act on the
            // rows directly rather than through an EditOperation, and are then saved together.
            pFeat1.Delete();
            pFeat2.SetShape(pComputedShape);
            pFeat2.Store();
            await Project.Current.SaveEditsAsync();

            return bReturnValue;
        }
        /// <summary>
        /// Every feature that intersects pGeom is flashed and confirmed one at a time. Only the
        /// features the user confirms with Ok are deleted.
        /// </summary>
        public static async Task<bool> DeletePolygon(Geometry pGeom)
        {
            bool bReturnValue = false;
            if (pGeom == null)
                return bReturnValue;
            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
                return bReturnValue;
            FeatureLayer pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
            if (pFeatLyr == null)
                return bReturnValue;
            RowCursor? pFeatCur;

            pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatLyr.GetFeatureClass(),
                            pGeom, SpatialRelationship.Intersects, false, "", false);
            // The cursor is not in a using block; it is disposed explicitly after the save.
            while (pFeatCur.MoveNext())
            {
                using (Feature pFeat = pFeatCur.Current as Feature)
                {
                    MapView.Active.FlashFeature(pFeatLyr, pFeat.GetObjectID());

                    if (CMsgSrv.SysMsg(Resources.STR_ABOUT_TO_DELETE_THE_SELECTED_POLYGON) == MsgBoxResult.Ok)
                    {
                        pFeat.Delete();
                        bReturnValue = true;
                    }
                }
            }

            // A failed save turns the result false even when features were deleted. The save runs
            // even if nothing was deleted.
            if (await Project.Current.SaveEditsAsync() == false)
            {
                bReturnValue = false;
            }

            pFeatCur?.Dispose();
            return bReturnValue;
        }
        /// <summary>
        /// Moves the first feature that intersects pExtent so that its centroid lands on
        /// pMovePoint. Its shape changes, but its size and orientation stay the same.
        /// </summary>
        public static async Task<bool> EditPolygon(Geometry pExtent, Geometry pMovePoint)
        {
            bool bReturnValue = false;
            if (pExtent == null)
                return bReturnValue;
            if (pMovePoint == null)
                return bReturnValue;
            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
                return bReturnValue;
            FeatureLayer pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
            if (pFeatLyr == null)
                return bReturnValue;

            using (RowCursor pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatLyr.GetFeatureClass(),
                            pExtent, SpatialRelationship.Intersects, false, "", false))
            {
                if (pFeatCur.MoveNext())
                {
                    using (Feature pOriFeat = pFeatCur.Current as Feature)
                    {
                        MapPoint pPolygonPt = GeometryEngine.Instance.Centroid(pOriFeat.GetShape());

                        MapPoint? pMovePt = pMovePoint as MapPoint;
                        // Worked example: centroid (10, 20) and move point (15, 18) give dDeltaX 5
                        // and dDeltaY -2. Every vertex is shifted by that offset.
                        double dDeltaX = pMovePt.X - pPolygonPt.X;
                        double dDeltaY = pMovePt.Y - pPolygonPt.Y;

                        Geometry oShape = GeometryEngine.Instance.Move(pOriFeat.GetShape(), dDeltaX, dDeltaY);

                        pOriFeat.SetShape(oShape);
                        pOriFeat.Store();

                        // The result is set to true whatever SaveEditsAsync returns.
                        await Project.Current.SaveEditsAsync();
                        bReturnValue = true;
                    }
                }
            }

            return bReturnValue;
        }
        /// <summary>
        /// Cuts the first feature that intersects pExtent with a polyline. The original row keeps
        /// one piece and a new feature is created for the other.
        /// </summary>
        public static async Task<bool> SplitPolygon(Geometry pExtent, Geometry pSplitGeom)
        {
            bool bReturnValue = false;

            if (pExtent == null)
                return bReturnValue;

            // A split geometry that is not a Polyline makes the method return false before any
            // search.
            Polyline pSplitLine = pSplitGeom as Polyline;
            if (pSplitLine == null)
                return bReturnValue;

            if (CHaMapSrv.Instance.GetAoFocusMap() == null)
                return bReturnValue;

            FeatureLayer pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
            if (pFeatLyr == null)
                return bReturnValue;

            using (RowCursor pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatLyr.GetFeatureClass(),
                            pExtent, SpatialRelationship.Intersects, false, "", false))
            {
                if (pFeatCur.MoveNext())
                {
                    using (Feature pOriFeat = pFeatCur.Current as Feature)
                    {
                        System.Collections.Generic.IList<Geometry> splitPolygons = GeometryEngine.Instance.Cut(pOriFeat.GetShape() as Polygon, pSplitLine) as System.Collections.Generic.IList<Geometry>;
                        // Fewer than two pieces means the line did not cross the polygon, so
                        // nothing is changed. When the cut gives more than two pieces, only the
                        // first two are used.
                        if (splitPolygons.Count < 2)
                            return bReturnValue;

                        // The original row is stored with piece one before the new feature is
                        // created. If Execute then fails, the row keeps piece one and the method
                        // returns false.
                        pOriFeat.SetShape(splitPolygons[0]);
                        pOriFeat.Store();

                        // The Inspector is loaded from the original row so the new feature copies
                        // its attribute values. Only SHAPE is replaced, by piece two.
                        Inspector insp = new Inspector();
                        insp.Load(pFeatLyr, pOriFeat.GetObjectID());
                        insp[@"SHAPE"] = splitPolygons[1];
                        var op = new EditOperation();
                        op.Name = @"Create from insp";
                        // The create call takes every field name and current value from the
                        // Inspector as the new feature's attributes.
                        op.Create(insp.MapMember, insp.ToDictionary(attr => attr.FieldName, attr => attr.CurrentValue));

                        if (op.Execute())
                        {
                            await Project.Current.SaveEditsAsync();
                            bReturnValue = true;
                        }
                        else
                        {
                            bReturnValue = false; 
                        }
                    }
                }
            }
            return bReturnValue;
        }
    }
}
