using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Defines a set of operations used to manipiulate rectangles
    /// </summary>
    class RectangleOperations
    {
        #region

        /// <summary>
        /// A point counts as inside if it, or any of its eight neighbours offset by Constants.E,
        /// lies in rect. RectangleF.Contains excludes the right and bottom edges, so this widening
        /// also accepts points lying on those edges.
        /// </summary>
        public static bool ContainsPointF(RectangleF rect, PointF pf)
        {
            PointF _pf1 = new PointF(pf.X - Constants.E, pf.Y - Constants.E);
            PointF _pf2 = new PointF(pf.X + Constants.E, pf.Y + Constants.E);
            PointF _pf3 = new PointF(pf.X - Constants.E, pf.Y);
            PointF _pf4 = new PointF(pf.X, pf.Y - Constants.E);
            PointF _pf5 = new PointF(pf.X + Constants.E, pf.Y);
            PointF _pf6 = new PointF(pf.X, pf.Y + Constants.E);
            PointF _pf7 = new PointF(pf.X + Constants.E, pf.Y - Constants.E);
            PointF _pf8 = new PointF(pf.X - Constants.E, pf.Y + Constants.E);

            if (   rect.Contains(_pf1)
                   || rect.Contains(_pf2)
                   || rect.Contains(_pf3)
                   || rect.Contains(_pf4)
                   || rect.Contains(_pf5)
                   || rect.Contains(_pf6)
                   || rect.Contains(_pf7)
                   || rect.Contains(_pf8)
                   || rect.Contains(pf)
                   )
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Same test as ContainsPointF, with the offset given by round instead of Constants.E.
        /// </summary>
        public static bool ContainsPointFRounded(RectangleF rect, PointF pf, float round)
        {
            PointF _pf1 = new PointF(pf.X - round, pf.Y - round);
            PointF _pf2 = new PointF(pf.X + round, pf.Y + round);
            PointF _pf3 = new PointF(pf.X - round, pf.Y);
            PointF _pf4 = new PointF(pf.X, pf.Y - round);
            PointF _pf5 = new PointF(pf.X + round, pf.Y);
            PointF _pf6 = new PointF(pf.X, pf.Y + round);
            PointF _pf7 = new PointF(pf.X + round, pf.Y - round);
            PointF _pf8 = new PointF(pf.X - round, pf.Y + round);

            if (   rect.Contains(_pf1)
                   || rect.Contains(_pf2)
                   || rect.Contains(_pf3)
                   || rect.Contains(_pf4)
                   || rect.Contains(_pf5)
                   || rect.Contains(_pf6)
                   || rect.Contains(_pf7)
                   || rect.Contains(_pf8)
                   || rect.Contains(pf)
                   )
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Checks if a rectangle sonatins horrizontal or vertical segment 
        /// defined by a pair of line's ends
        /// </summary>
        /// <param name="rect"> -> A rectangle to be checked</param>
        /// <param name="pf"> -> The first end of the segment</param>
        /// <param name="_pf"> -> The second end of the segment</param>
        /// <returns>true, if the specified rectangle contains segment,
        /// false otherwise</returns>
        public static bool ContainsSegment(RectangleF rect, PointF pf, PointF _pf)
        {
            // Both ends must pass the widened point test. Points between the ends are not checked.
            if (ContainsPointF(rect, pf)
                && ContainsPointF(rect, _pf))
                return true;

            return false;
        }

        /// <summary>
        /// Checks if a rectangle sonatins horrizontal or vertical segment 
        /// defined by a rectangle with minimum width or height 
        /// </summary>
        /// <param name="rect"> -> A rectangle to be checked</param>
        /// <param name="segment"> -> A rectangle which defines the segment</param>
        /// <returns>true, if the specified rectangle contains segment,
        /// false otherwise</returns>
        public static bool ContainsSegment(RectangleF rect, RectangleF segment)
        {
            // The segment rectangle is reduced to its top-left and bottom-right corners.
            PointF pf = new PointF(segment.X, segment.Y);
            PointF _pf = new PointF(segment.Right, segment.Bottom);

            return ContainsSegment(rect, pf, _pf);
        }

        /// <summary>
        /// Constructs a rectangle with minimum width or height 
        /// defined by the specified pair of points
        /// </summary>
        /// <param name="pf1"> -> A first end of the segment</param>
        /// <param name="pf2"> -> A second end of the segment</param>
        /// <returns> a rectangle with minimum width or height 
        /// defined by the specified pair of points</returns>
        public static RectangleF Segment(PointF pf1, PointF pf2)
        {
            // Width and height are never below Constants.E, so a purely horizontal or vertical
            // segment still yields a non-empty rectangle. Example: (5,2) and (5,8) give X 5, Y 2,
            // width E, height 6.
            return new RectangleF(
                   Math.Min(pf1.X, pf2.X),
                   Math.Min(pf1.Y, pf2.Y),
                   Math.Max(Constants.E, Math.Abs(pf1.X - pf2.X)),
                   Math.Max(Constants.E, Math.Abs(pf1.Y - pf2.Y)));
        }

        public static RectangleF RoundedRect(RectangleF rect, float round)
        {
            return new RectangleF(
                    rect.X - round,
                    rect.Y - round,
                    rect.Width + round,
                    rect.Height + round);
        }

        public static RectangleF RoundedSegment(PointF sp, PointF ep, float round)
        {
            return new RectangleF(
                   Math.Min(ep.X, sp.X) - Constants.E,
                   Math.Min(ep.Y, sp.Y) - Constants.E,
                   Math.Abs(ep.X - sp.X + Constants.E),
                   Math.Abs(ep.Y - sp.Y + Constants.E));
        }

        /// <summary>
        /// Computes a surface of a specified rectangle
        /// </summary>
        /// <param name="rect">-> A rectangle which surface is to be computed</param>
        /// <returns>The surface of the specified rectangle</returns>
        public static float Surface(RectangleF rect)
        {
            return rect.Width * rect.Height;
        }

        /// <summary>
        /// The centre is taken from the rectangle returned by Utilities.NormalizeRect, not from
        /// _rect directly.
        /// </summary>
        public static PointF Center(RectangleF _rect)
        {
            RectangleF rect = Utilities.NormalizeRect(_rect);

            PointF pfCenter = new PointF(rect.Left + rect.Width / 2,
                rect.Top + rect.Height / 2);
            
            return pfCenter;
        }

        #endregion
    }

    /// <summary>
    /// Defines a set of operations used to manipiulate data
    /// </summary>
    class DataOperations
    {
        #region

        /// <summary>
        /// A null node is rejected with false. An existing key is overwritten.
        /// </summary>
        public static bool Set(INode iNode, object key, object value)
        {
            if (iNode == null)
                return false;

            iNode.RuntimeData[key] = value;
            
            return true;
        }

        /// <summary>
        /// Value is null whenever false is returned, whether because the node is null or the key is
        /// absent.
        /// </summary>
        public static bool Get(INode iNode, object Key, out object Value)
        {
            Value = null;

            if (iNode == null)
                return false;

            // Checking for the key first keeps an absent key distinct from a stored null value.
            if (!Contains(iNode, Key))
                return false;

            Value = iNode.RuntimeData[Key];

            return true;
        }

        /// <summary>
        /// iNode must be non-null here. Get checks for null before calling this method.
        /// </summary>
        public static bool Contains(INode iNode, object key)
        {
            return iNode.RuntimeData.Contains(key);
        }

        #endregion



    }

    /// <summary>
    /// Defines a set of operations used to manipiulate array lists
    /// </summary>
    class ArrayListOperations
    {
        #region

        /// <summary>
        /// Iterates an arrayList and removes all duplicated elements
        /// </summary>
        /// <param name="arry"> -> ArrayList to be iterated</param>
        /// <returns>There are no duplicated elements in output ArrayList</returns>
        public static ArrayList Unique(ArrayList arry)
        {
            // Keeps the first occurrence of each element in the original order. Equality follows
            // ArrayList.IndexOf, which uses Equals. Cost grows with the square of the count.
            ArrayList arrayNew = new ArrayList();

            int i;
            for (int j = 0; j < arry.Count; j++)
            {
                i = arrayNew.IndexOf(arry[j]);
                if (i >= 0)
                    continue;

                arrayNew.Add(arry[j]);
            }
            
            return arrayNew;
        }

        /// <summary>
        /// Replace an old value in arrayList by a new one
        /// </summary>
        /// <param name="arry"> -> A list to be computed</param>
        /// <param name="old"> -> An old value</param>
        /// <param name="newObj">-> A new value</param>
        /// <returns>Return arrayList with replaced object</returns>
        public static ArrayList Replace(ArrayList arry, object old, object newObj)
        {
            // The list passed in is changed in place and returned. No copy is made.
            int i = arry.IndexOf(old);
             ArrayList temparry = arry;

            if (i >= 0)
            {
                // Remove drops the first match, which sits at index i, so inserting at i keeps the
                // new value in the old position. Only the first occurrence is replaced.
                temparry.Remove(old);
                temparry.Insert(i, newObj);
            }
            return temparry;
        }

        /// <summary>
        /// Result follows the order of arry1, and duplicates in arry1 are kept. Returns false with
        /// an empty list when nothing is shared.
        /// </summary>
        public static bool Intersection(ArrayList arry1, ArrayList arry2, out ArrayList arryTmp)
        {
            arryTmp = new ArrayList();

            foreach (object obj in arry1)
                if (arry2.Contains(obj))
                    arryTmp.Add(obj);

            if (arryTmp.Count > 0) return true; else return false;
        }

        /// <summary>
        /// Compares two sets rectangles and check the intersection between two sets.
        /// In case of the intersection it outputs two rectangles which are intersected 
        /// and return true. Otherwise the function returns false.
        /// </summary>
        /// <param name="arry1"> -> A first set of rectangles</param>
        /// <param name="arry2"> -> A second set of rectangles</param>
        /// <param name="arryTmp"> -> An array containing two rectangles which are intersected</param>
        /// <returns></returns>
        public static bool RectangleElementIntersection(ArrayList arry1, ArrayList arry2, out ArrayList arryTmp)
        {
            arryTmp = new ArrayList();

            // Both input lists are sorted in place, so callers see them reordered afterwards.
            // Every element must be a RectangleF, or the foreach cast throws.
            arry1.Sort(new YBoundsComparer(YBoundsComparer.SortOrder.Descending));
            arry2.Sort(new YBoundsComparer(YBoundsComparer.SortOrder.Descending));

            foreach (RectangleF r1 in arry1)
                foreach (RectangleF r2 in arry2)
                    if (r1.Height > Constants.E
                        && r2.Height > Constants.E
                        && r1.Width > Constants.E
                        && r2.Width > Constants.E
                        && r1.IntersectsWith(r2))
                    {
                        RectangleF rect = r1;
                        rect.Intersect(r2);
                        if (rect.Width > Constants.E && rect.Height > Constants.E)
                        {
                            arryTmp.Add(r1);
                            arryTmp.Add(r2);

                            // Only the first overlapping pair in sorted order is reported.
                            return true;
                        }
                    }

            return false;
        }

        /// <summary>
        /// Compares two sets of rectangles and check the intersection between two sets.
        /// Opposite to RectangleElementIntersection this function iterates through entire 
        /// sets and add all pairs intersection rectangles to the output ArrayList.
        /// </summary>
        /// <param name="arry1"> -> A first set of rectangles</param>
        /// <param name="arry2"> -> A second set of rectangles</param>
        /// <param name="arryTmp"> -> An array containing two pairs of rectangles 
        ///that are intersected </param>
        /// <returns></returns>
        public static bool RectangleElementIntersectionAll(ArrayList arry1, ArrayList arry2, out ArrayList arryTmp)
        {
            arryTmp = new ArrayList();

            // Both input lists are sorted in place by the comparer.
            arry1.Sort(new MaxBoundsComparer(MaxBoundsComparer.SortOrder.DescendingSurface));
            arry2.Sort(new MaxBoundsComparer(MaxBoundsComparer.SortOrder.DescendingSurface));


            foreach (RectangleF r1 in arry1)
                foreach (RectangleF r2 in arry2)
                    if (r1.Height > Constants.E
                        && r2.Height > Constants.E
                        && r1.Width > Constants.E
                        && r2.Width > Constants.E
                        && r1.IntersectsWith(r2))
                    {
                        RectangleF rect = r1;
                        rect.Intersect(r2);
                        if (rect.Width > Constants.E && rect.Height > Constants.E)
                        {
                            // Each overlapping pair is appended as r1 then r2, so arryTmp always
                            // has an even count, and one rectangle can appear in several pairs.
                            arryTmp.Add(r1);
                            arryTmp.Add(r2);
                        }
                    }

            if (arryTmp.Count > 0) return true; else return false;
        }

        #endregion
    }

   /// <summary>
    /// Defines a set of operations used to manipiulate points
    /// </summary>
    class PointOperations
    {
        #region

        /// <summary>
        /// Returns the middle point between a given pair of points
        /// </summary>
        /// <param name="pf1">-> A first point</param>
        /// <param name="pf2">-> A second point</param>
        /// <returns>The point which is located in middle between a given pair of points</returns>
        public static PointF MiddlePoint(PointF pf1, PointF pf2)
        {
            // The minimum plus half the absolute difference equals the average. Example: (10,0)
            // and (2,4) give (6,2).
            return new PointF(Math.Min(pf1.X, pf2.X) + Math.Abs(pf1.X - pf2.X) / 2,
                Math.Min(pf1.Y, pf2.Y) + Math.Abs(pf1.Y - pf2.Y) / 2);
        }

        /// <summary>
        /// Computes a set of points included in segment from sp to ep which defines the end point
        /// of a link. 
        /// Function solves a system of linear equations of special form:
        /// (1): (sp.x - x0)^2 + (sp.y - y0)^2 = d^2
        /// (2): (y - y0) / (x - x0) = lc
        /// where (x, y) is a point to be found, (x0, y0) is a point sp.
        /// </summary>
        /// <param name="sp"> -> A point with coorditanes x0, y0</param>
        /// <param name="ep"> -> A point (sin ,cos) as normalized vectors</param>
        /// <param name="distance"> -> A distance between (x0, y0) and (x, y)</param>
        /// <param name="fromFirstPointFlag"> -> A flag specifies from which end of segment the system of linear equations has
        /// to be solved</param>
        /// <returns></returns>
        public static PointF CertainDistancePoint(PointF sp, PointF ep, float distance, bool fromFirstPointFlag)
        {
            float _e = (float)Math.Pow(Math.E, -12);
            float x;
            float y;

            // _e is e to the power -12, a tolerance for treating a difference as zero.
            if (Math.Abs(ep.X - sp.X) < _e)
            {
                x = ep.X;

                float _l = (ep.Y - sp.Y);
                // Math.Sign of a zero length is 0, so coincident ends return the start or end
                // point itself.
                if (fromFirstPointFlag) y = sp.Y + Math.Sign(_l) * distance;
                else y = ep.Y - Math.Sign(_l) * distance;

                return new PointF(x, y);
            }
            
            // lc(slope coefficient) from (2)
            float lc = (ep.Y - sp.Y) / (ep.X - sp.X);
            
            // _y, _x an angles in first and forth, and the second and third
            // quadrant, respectively
            float _x;
            float _y;

            if (Math.Abs(lc + 1) < _e)
            {
                _x = (float)Math.Sqrt((double)(distance * distance / 2));

                _y = _x;
            }

            else
            {
                _x = (float)Math.Sqrt((double)(distance * distance / (1 + lc * lc)));
                _y = lc * _x; 
            }

            if (fromFirstPointFlag)
            {
                x = sp.X + Math.Sign(lc) * _x;
                y = sp.Y + Math.Sign(lc) * _y;
            }
            else
            {
                x = ep.X - Math.Sign(lc) * _x;
                y = ep.Y - Math.Sign(lc) * _y;
            }

            return new PointF(x, y);
        }

        /// <summary>
        /// Computes Euclidean distance between the given pair of points
        /// </summary>
        /// <param name="sp">-> A first point defined by x, y</param>
        /// <param name="ep">-> A second point defined by x, y</param>
        /// <returns>Returns Euclidean distance between two points</returns>
        public static float PointsDistance(PointF sp, PointF ep)
        {
            return (float)Math.Sqrt((ep.X - sp.X) * (ep.X - sp.X) + (ep.Y - sp.Y) * (ep.Y - sp.Y));
        }

        /// <summary>
        /// Computes Euclidean distance between the given pair of points in 3D space
        /// </summary>
        /// <param name="sp">-> A first point in 3D space</param>
        /// <param name="ep">-> A second point in 3D space</param>
        /// <returns>Returns Euclidean distance between two points</returns>
        public static float PointsDistance(Point3D sp, Point3D ep)
        {
            return (float)Math.Sqrt(
                (ep.X - sp.X) * (ep.X - sp.X) +
                (ep.Y - sp.Y) * (ep.Y - sp.Y) +
                (ep.Z - sp.Z) * (ep.Z - sp.Z));
        }

        /// <summary>
        /// Computes Euclidean distance between the given pair of points
        /// </summary>
        /// <param name="sp">-> A first point defined by x, y</param>
        /// <param name="ep">-> A second point defined by x, y</param>
        /// <returns>Returns Euclidean distance between two points</returns>
        public static float PointsDistanceRounded(PointF sp, PointF ep, float round)
        {
            return (float)Math.Sqrt(
                (ep.X - sp.X) * (ep.X - sp.X) + 
                (ep.Y - sp.Y) * (ep.Y - sp.Y) + round);
        }

        /// <summary>
        /// An addition of a middle point into given PointList when there
        /// only source and sink
        /// </summary>
        /// <param name="arrPts">-> A given PointList</param>
        /// <returns></returns>
        internal static ArrayList AddMiddlePoint(ArrayList arrPts)
		{
            // Only a bare source and sink gets a middle point. Lists with any other count are
            // returned unchanged.
            if (arrPts.Count != 2)
                return arrPts;

            // Entries that are not PointF leave the list untouched.
            if (!(arrPts[0] is PointF) || !(arrPts[1] is PointF))
                return arrPts;

			PointF pf1 = (PointF)arrPts[0];
			PointF pf2 = (PointF)arrPts[1];

            PointF pfMiddle = MiddlePoint(pf1, pf2);

			// The list is changed in place. Example: (0,0),(10,10) becomes (0,0),(5,5),(10,10).
			arrPts.Insert(1, pfMiddle);

			return arrPts;
		}

        /// <summary>
        /// An addition of a middle point into given PointList when there
        /// only source and sink
        /// </summary>
        /// <param name="arrPts">-> A given PointList</param>
        /// <returns></returns>
        internal static PointList AddMiddlePoint(PointList arrPts)
        {
            // Only a two-point list is changed, and it is changed in place.
            if (arrPts.Count != 2)
                return arrPts;

            PointF pf1 = arrPts[0];
            PointF pf2 = arrPts[1];

            PointF pfMiddle = MiddlePoint(pf1, pf2);

            arrPts.Insert(1, pfMiddle);

            return arrPts;
        }

        #endregion
    }

    /// <summary>
    /// Defines a set of operations used to manipiulate link
    /// </summary>
    class LinkOperations
    {
        #region

        /// <summary>
        /// Computes y or x coordinates in Lagrange interpolation.
        /// </summary>
        /// <param name="xFlag"> -> A flag which specifies if interpolation
        /// has to be computed along x axis</param>
        /// <param name="sp"> -> A start point of a segment</param>
        /// <param name="ep"> -> An end point of a segment</param>
        /// <param name="xy"> -> A previously computed point</param>
        /// <returns></returns>
        public static bool LagrangeInterpolation(bool xFlag, PointF sp, PointF ep, PointF xy, out float res)
        {
            // _e is e to the power -12, a tolerance for treating a segment as vertical or
            // horizontal.
            float _e = (float)Math.Pow(Math.E, -12);
            bool bRet = false;
            res = 0.0f;

            float _x = ep.X - sp.X;
            float _y = ep.Y - sp.Y;

            if (xFlag)
            {
                // A vertical segment has one x for every y, so sp.X is returned, but only when
                // xy.Y lies within the segment's y range. Otherwise the result is false and res
                // stays 0.
                if (Math.Abs(_x) < _e)
                {
                    if (IsInSegment(sp, ep, xy.Y, false) == true)
                    {
                        res = sp.X;
                        bRet = true;
                        return bRet;
                    }
                    return bRet;
                }

                // A horizontal segment has no single x for a given y, so no value is produced.
                if (Math.Abs(_y) < _e)
                    return bRet;

                // Straight-line interpolation through sp and ep. Example: sp (0,0), ep (10,20),
                // xy.Y 10 gives 10 / 20 * 10 + 0 = 5. The range of the segment is not checked
                // here, so the value may lie beyond either end.
                res = _x / _y * (xy.Y - sp.Y) + sp.X;
            }

            else
            {
                // A horizontal segment has one y for every x, so sp.Y is returned, but only when
                // xy.X lies within the segment's x range.
                if (Math.Abs(_y) < _e)
                {
                    if (IsInSegment(sp, ep, xy.X, true) == true)
                    {
                        res = sp.Y;
                        bRet = true;
                        return bRet;
                    }
                    return bRet;
                }

                // A vertical segment has no single y for a given x, so no value is produced.
                if (Math.Abs(_x) < _e)
                    return bRet;

                // Example: sp (0,0), ep (10,20), xy.X 5 gives 20 / 10 * 5 + 0 = 10.
                res = _y / _x * (xy.X - sp.X) + sp.Y;
            }

            return true;
        }

        /// <summary>
        /// Checks if a point is in a segment
        /// If hes is on the line returns true,
        /// Otherwise false.
        /// </summary>
        /// <param name="spSgmnt"> -> A start point of a segment</param>
        /// <param name="epSgmnt"> -> An end point of a segment</param>
        /// <param name="checkPnt"> -> A point to be checked</param>
        /// <param name="xFlag"> -> A flag which specifies if segment 
        /// has to be checked by x coordinates</param>
        /// <returns>true if the point is in the segment, false otherwise</returns>
        public static bool IsInSegment(PointF spSgmnt, PointF epSgmnt, float checkPnt, bool xFlag)
        {
            // Both bounds are inclusive, and the order of the two ends does not matter because of
            // Min and Max. Only the coordinate picked by xFlag is tested.
            if (xFlag)
                return checkPnt - Math.Min(spSgmnt.X, epSgmnt.X) >= 0
                    && checkPnt - Math.Max(spSgmnt.X, epSgmnt.X) <= 0 ? true : false;

            return checkPnt - Math.Min(spSgmnt.Y, epSgmnt.Y) >= 0
                && checkPnt - Math.Max(spSgmnt.Y, epSgmnt.Y) <= 0 ? true : false;
        }

        #endregion
    }

    /// <summary>
    /// Defines a class InfoArray which serves as an array of rectangles or InfoArrays
    /// </summary>
    class InfoArray
    {
        #region private data

        private ArrayList list;

        #endregion

        /// <summary>
        /// Constructor, creates a new InfoArray
        /// </summary>
        public InfoArray()
        {
            list = new ArrayList();
        }

        /// <summary>
        /// Returns bounds of current InfoArray
        /// </summary>
        /// <returns></returns>
        public RectangleF GetBounds()
        {
            object obj;
            float right = 0;
            float bottom = 0;
            float left = 0;
            float top = 0;
            RectangleF rect;

            // Seeding the bounds from the first element means an all-positive layout does not get
            // stretched back to the origin. An empty list yields a zero-size rectangle at (0,0).
            if (InfoArrayList.Count > 0)
            {
                obj = InfoArrayList[0];

                // Any element that is not a rectangle, InfoArray or INode makes the whole result
                // RectangleF.Empty.
                if(!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return RectangleF.Empty;

                if (obj is INode)
                    rect = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rect = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rect = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rect = (RectangleF)(System.Drawing.Rectangle)obj;

                else return RectangleF.Empty;

                right = rect.Right;
                bottom = rect.Bottom;
                left = rect.Left;
                top = rect.Top;
            }

            for (int i = 0; i < InfoArrayList.Count; i++)
            {
                obj = InfoArrayList[i];

                if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return RectangleF.Empty;

                if (obj is INode)
                    rect = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rect = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rect = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rect = (RectangleF)(System.Drawing.Rectangle)obj;

                else return RectangleF.Empty;

                if (right < rect.Right)
                    right = rect.Right;
                if (bottom < rect.Bottom)
                    bottom = rect.Bottom;
                if (left > rect.Left)
                    left = rect.Left;
                if (top > rect.Top)
                    top = rect.Top;
            }

            // Example: (0,0,10,10) and (20,5,5,5) give (0,0,25,10).
            return new RectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
        }

        /// <summary>
        /// Points to an ArrayList of InfoArray
        /// </summary>
        public ArrayList InfoArrayList
        {
            // Holds RectangleF, Rectangle, INode or nested InfoArray entries. GetBounds rejects
            // anything else.
            get { return list; }
            set { list = value; }
        }

        /// <summary>
        /// Returns bounds of current InfoArray
        /// </summary>
        public RectangleF Bounds
        {
            get { return GetBounds(); }
        }

        /// <summary>
        /// Returns a point defining center of InfoArray
        /// </summary>
        public PointF Center
        {
            get
            {
                RectangleF rect = Bounds;

                return new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            }
        }
    }

    /// <summary>
    /// Defines a class InfoTensor which represents an array of x and y oriented 
    /// InfoArray
    /// </summary>
    class InfoTensor
    {
        #region data

        // Keeps x oriented InfoArray
        private ArrayList _xInfoTensor;

        // Keeps y oriented InfoArray
        private ArrayList _yInfoTensor;
        
        #endregion

        /// <summary>
        /// Consrtuctor, create a new InfoTensor, allocates space for it
        /// </summary>
        public InfoTensor()
        {
            _xInfoTensor = new ArrayList();
            _yInfoTensor = new ArrayList();
        }

        /// <summary>
        /// Points to x oriented InfoArray
        /// </summary>
        public ArrayList XInfoTensor
        {
            get { return _xInfoTensor; }
            set { _xInfoTensor = value; }
        }

        /// <summary>
        ///Points to y oriented InfoArray
        /// </summary>
        public ArrayList YInfoTensor
        {
            get { return _yInfoTensor; }
            set { _yInfoTensor = value; }
        }

        /// <summary>
        /// Iterates through InfoArray and returns its groups of elements 
        /// are alignment horizontally (share a common centre point by y)
        /// </summary>
        public void FillCentreYTensor(ArrayList array)
        {
            // Groups are built only from consecutive runs, so the input must already be ordered
            // for aligned items to sit next to each other. Each item is compared with the first
            // item of its run, not with the previous one.
            int j = 0;
            while (j < array.Count)
            {
                RectangleF rh, rk;
                object obj;

                InfoArray ia = new InfoArray();

                obj = array[j];
                // An unsupported element stops the whole method. Groups added so far are kept.
                if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return;

                if (obj is INode)
                    rh = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rh = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rh = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rh = (RectangleF)(System.Drawing.Rectangle)obj;

                else return;

                // k starts at j, so the head always matches itself, every group is non-empty, and
                // j always advances.
                for(int k = j; k < array.Count; k++)
                {
                    obj = array[k];
                    if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                        return;

                    if (obj is INode)
                        rk = (obj as INode).Bounds;

                    else if (obj is InfoArray)
                        rk = (obj as InfoArray).Bounds;

                    else if (obj is RectangleF)
                        rk = (RectangleF)obj;

                    else if (obj is System.Drawing.Rectangle)
                        rk = (RectangleF)(System.Drawing.Rectangle)obj;

                    else return;

                    // Items whose top edges differ by at most 2 * Constants.E share a row.
                    // Example: tops 10 and 10 + E join, tops 10 and 10 + 3E do not.
                    if (Math.Abs(rh.Y - rk.Y) <= 2 * Constants.E)
                    {
                        // Groups store bounds rectangles, not the original objects. Lookups
                        // through TakeCrrntYVctr must therefore pass an equal RectangleF.
                        ia.InfoArrayList.Add(rk);
                        j++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (ia.InfoArrayList.Count != 0)
                    YInfoTensor.Add(ia);
            }
        }

        public void FillCentreXTensor(ArrayList array)
        {
            int j = 0;
            while (j < array.Count)
            {
                RectangleF rh, rk;
                object obj;

                InfoArray ia = new InfoArray();

                obj = array[j];
                if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return;

                if (obj is INode)
                    rh = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rh = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rh = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rh = (RectangleF)(System.Drawing.Rectangle)obj;

                else return;

                for (int k = j; k < array.Count; k++)
                {
                    obj = array[k];
                    if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                        return;

                    if (obj is INode)
                        rk = (obj as INode).Bounds;

                    else if (obj is InfoArray)
                        rk = (obj as InfoArray).Bounds;

                    else if (obj is RectangleF)
                        rk = (RectangleF)obj;

                    else if (obj is System.Drawing.Rectangle)
                        rk = (RectangleF)(System.Drawing.Rectangle)obj;

                    else return;

                    // Items whose left edges differ by at most 2 * Constants.E share a column.
                    if (Math.Abs(rh.X - rk.X) <= 2 * Constants.E)
                    {
                        ia.InfoArrayList.Add(rk);
                        j++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (ia.InfoArrayList.Count != 0)
                    XInfoTensor.Add(ia);
            }
        }

        /// <summary>
        /// Iterates through InfoArray and return its groups of elements, 
        /// intersected by y axis  
        /// </summary>
        /// <param name="array"> -> An Array to be iterated</param>
        public void FillYTensor(ArrayList array)
        {
            int j = 0;
            while (j < array.Count)
            {
                RectangleF rh, rk;
                object obj;

                InfoArray ia = new InfoArray();

                obj = array[j];
                if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return;

                if (obj is INode)
                    rh = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rh = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rh = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rh = (RectangleF)(System.Drawing.Rectangle)obj;

                else return;


                for (int k = j; k < array.Count; k++)
                {
                    obj = array[k];
                    if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                        return;

                    if (obj is INode)
                        rk = (obj as INode).Bounds;

                    else if (obj is InfoArray)
                        rk = (obj as InfoArray).Bounds;

                    else if (obj is RectangleF)
                        rk = (RectangleF)obj;

                    else if (obj is System.Drawing.Rectangle)
                        rk = (RectangleF)(System.Drawing.Rectangle)obj;

                    else return;

                    // Membership is overlap with the head of the run. Two later items may join
                    // without overlapping each other.
                    if (rh.IntersectsWith(rk))
                    {
                        ia.InfoArrayList.Add(rk);
                        
                        j++;
                    }
                    else 
                    {
                        break;
                    }
                }
                // The head of a run may have zero size and so fail to intersect even itself. The
                // extra step past it keeps the loop from repeating forever.
                if (ia.InfoArrayList.Count != 0)
                    YInfoTensor.Add(ia);
                else
                    j++;
            }
        }

        /// <summary>
        /// Iterates through InfoArray and return its groups of elements, 
        /// intersected by x axis  
        /// </summary>
        /// <param name="array"> -> An Array to be iterated</param>
        public void FillXTensor(ArrayList array)
        {
            int j = 0;
            while (j < array.Count)
            {
                RectangleF rh, rk;
                object obj;

                InfoArray ia = new InfoArray();

                obj = array[j];
                if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                    return;

                if (obj is INode)
                    rh = (obj as INode).Bounds;

                else if (obj is InfoArray)
                    rh = (obj as InfoArray).Bounds;

                else if (obj is RectangleF)
                    rh = (RectangleF)obj;

                else if (obj is System.Drawing.Rectangle)
                    rh = (RectangleF)(System.Drawing.Rectangle)obj;

                else return;


                for (int k = j; k < array.Count; k++)
                {
                    obj = array[k];
                    if (!(obj is RectangleF) && !(obj is InfoArray) && !(obj is System.Drawing.Rectangle) && !(obj is INode))
                        return;

                    if (obj is INode)
                        rk = (obj as INode).Bounds;

                    else if (obj is InfoArray)
                        rk = (obj as InfoArray).Bounds;

                    else if (obj is RectangleF)
                        rk = (RectangleF)obj;

                    else if (obj is System.Drawing.Rectangle)
                        rk = (RectangleF)(System.Drawing.Rectangle)obj;

                    else return;

                    if (rh.IntersectsWith(rk))
                    {
                        ia.InfoArrayList.Add(rk);

                        j++;
                    }
                    else
                    {
                        break;
                    }
                }
                // The extra step on an empty group keeps the outer loop moving forward.
                if (ia.InfoArrayList.Count != 0)
                    XInfoTensor.Add(ia);
                else
                    j++;
            }
        }
        
        /// <summary>
        /// Selects an InfoArray which current rectangle does
        /// belong to.
        /// </summary>
        /// <param name="obj"> -> A rectangle to be checked</param>
        /// <param name="nIa"> -> Returns current InfoArray</param>
        /// <returns>True if current InfoArray had found, otherwise false</returns>
        public bool TakeCrrntXVctr(object obj, out InfoArray nIa)
        {
            // When nothing is found, nIa is an empty new InfoArray, not null. The first group that
            // contains obj wins.
            nIa = new InfoArray();
            InfoArray crrnIa = new InfoArray();
            for (int i = 0; i < _xInfoTensor.Count; i++)
            {
                crrnIa = (InfoArray)_xInfoTensor[i];
                
                if (crrnIa.InfoArrayList.Contains(obj))
                {
                    nIa = crrnIa;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Selects an Y oriented InfoArray which current rectangle does
        /// belong to.
        /// </summary>
        /// <param name="obj"> -> A rectangle to be checked</param>
        /// <param name="nIa"> -> Returns current InfoArray</param>
        /// <returns>True if current InfoArray had found, otherwise false</returns>
        public bool TakeCrrntYVctr(object obj, out InfoArray nIa)
        {
            // When nothing is found, nIa is an empty new InfoArray, not null. The first group that
            // contains obj wins.
            nIa = new InfoArray();
            InfoArray crrnIa = new InfoArray();
            for (int i = 0; i < _yInfoTensor.Count; i++)
            {
                crrnIa = (InfoArray)_yInfoTensor[i];

                if (crrnIa.InfoArrayList.Contains(obj))
                {
                    nIa = crrnIa;
                    return true;
                }
            }
            return false;
        }
        
    }
}
