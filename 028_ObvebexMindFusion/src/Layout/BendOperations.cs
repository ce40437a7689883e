using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// This class is responsible for straight and orthogonal-straight arrows
    /// </summary>
    internal class BendOperations
    {
        /// <summary>
        /// Returns point for straight bend that is at the corner of the specified node side
        /// </summary>
        /// <param name="position">side of the Node</param>
        /// <param name="nodeBounds">Node bounds</param>
        /// <param name="emptySpaceBounds">empty space bounds</param>
        /// <returns></returns>
        public static PointF TakeStriktPoint(string position, RectangleF nodeBounds, RectangleF emptySpaceBounds)
        {
            // Any position other than "Right", "Left" or "Down" is treated as the top side.
            if (position == "Right")
                return new PointF(nodeBounds.Right, emptySpaceBounds.Y + emptySpaceBounds.Height / 2);
            else if (position == "Left")
                return new PointF(nodeBounds.Left, emptySpaceBounds.Y + emptySpaceBounds.Height / 2);
            else if (position == "Down")
                return new PointF(emptySpaceBounds.X + emptySpaceBounds.Width / 2, nodeBounds.Bottom);
            else return new PointF(emptySpaceBounds.X + emptySpaceBounds.Width / 2, nodeBounds.Top);
        }

        /// <summary>
        /// Returns point for straight bend that is in range of side of Node
        /// </summary>
        /// <param name="position">side of the Node</param>
        /// <param name="nodeBounds">node bounds</param>
        /// <param name="emptySpaceBounds">empty space bounds</param>
        /// <returns></returns>
        public static PointF TakeSidePoint(string position, RectangleF nodeBounds, RectangleF emptySpaceBounds)
        {
            // The point is centered on the part of the empty space that overlaps the node side;
            // when there is no overlap the node's own center is used.
            RectangleF tmpEmptySpaceBounds = RectangleF.Empty;
            tmpEmptySpaceBounds = emptySpaceBounds;
            tmpEmptySpaceBounds.Intersect(nodeBounds);
            // Both sizes must be zero to fall back, so an overlap that is a zero-width line is
            // still used.
            if (tmpEmptySpaceBounds.Height == 0 && tmpEmptySpaceBounds.Width == 0)
                tmpEmptySpaceBounds = nodeBounds;

            if (position == "Right")
                return new PointF(nodeBounds.Right, tmpEmptySpaceBounds.Y + tmpEmptySpaceBounds.Height / 2);
            else if (position == "Left")
                return new PointF(nodeBounds.Left, tmpEmptySpaceBounds.Y + tmpEmptySpaceBounds.Height / 2);
            else if (position == "Down")
                return new PointF(tmpEmptySpaceBounds.X + tmpEmptySpaceBounds.Width / 2, nodeBounds.Bottom);
            else return new PointF(tmpEmptySpaceBounds.X + tmpEmptySpaceBounds.Width / 2, nodeBounds.Top);           
        }

        /// <summary>
        /// Returns point for straight bend that is in range of side of Node
        /// </summary>
        /// <param name="position">side of the Node</param>
        /// <param name="nodeBounds">node bounds</param>
        /// <param name="emptySpaceBounds">empty space bounds</param>
        /// <param name="index">index of the visit</param>
        /// <param name="count">count of links to the node at side specified by position argument</param>
        /// <returns></returns>
        public static PointF TakeSidePoint(string position, RectangleF nodeBounds, RectangleF emptySpaceBounds, int index, int count)
        {
            RectangleF tmpEmptySpaceBounds = RectangleF.Empty;
            // The narrower of the empty space and the node along the side is divided among the
            // links.
            if (position == "Right" || position == "Left")
            {
                if (emptySpaceBounds.Height < nodeBounds.Height)
                    tmpEmptySpaceBounds = emptySpaceBounds;
                else  tmpEmptySpaceBounds = nodeBounds;
            }
            else
            {
                if (emptySpaceBounds.Width < nodeBounds.Width)
                    tmpEmptySpaceBounds = emptySpaceBounds;
                else tmpEmptySpaceBounds = nodeBounds;
            }
            // The links split the span into count + 1 equal gaps; for a height of 60, count 2 and
            // index 0 the point is 20 below the span's top, and for index 1 it is 40 below.
            if (position == "Right")
                return new PointF(nodeBounds.Right, tmpEmptySpaceBounds.Y + (index+1) * tmpEmptySpaceBounds.Height / (count + 1));
            else if (position == "Left")
                return new PointF(nodeBounds.Left, tmpEmptySpaceBounds.Y + (index + 1) * tmpEmptySpaceBounds.Height / (count + 1));
            else if (position == "Down")
                return new PointF(tmpEmptySpaceBounds.X + (index + 1) * tmpEmptySpaceBounds.Width / (count + 1), nodeBounds.Bottom);
            else return new PointF(tmpEmptySpaceBounds.X + (index + 1) * tmpEmptySpaceBounds.Width / (count + 1), nodeBounds.Top);
        }

        /// <summary>
        /// While creating empty spaces you can set key to whole node runtime data, 
        /// so this method returns either recived object or
        /// object that stores ArrayList with specified EmptySpaceBounds
        /// </summary>
        /// <param name="node"></param>
        /// <param name="emptySpace"></param>
        /// <param name="KeyIn"></param>
        /// <returns></returns>
        public static object TakeCurrentKeySpaces(INode node, RectangleF emptySpace, object KeyIn)
        {
            // Any key other than "AllSpaces" is returned unchanged, and a null key triggers the
            // search below.
            if (KeyIn != null && KeyIn.ToString() != "AllSpaces")
                return KeyIn;

            object res = null;
            foreach (DictionaryEntry pair in node.RuntimeData)
            {
                if (!(pair.Value is ArrayList))
                    continue;
                ArrayList diffParams = (ArrayList)pair.Value;
                // The "AllSpaces" and "Initial..." entries are skipped, so the returned key is the
                // first other list that holds the space; null when none does.
                if (pair.Key.ToString() != "AllSpaces" && pair.Key.ToString() != "InitialAllSpaces" &&
                    pair.Key.ToString() != "InitialDown" && pair.Key.ToString() != "InitialLeft" &&
                    pair.Key.ToString() != "InitialRight" && pair.Key.ToString() != "InitialTop"
                    && diffParams.Contains(emptySpace))
                {
                    res = pair.Key;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// This method Logically adds specified through parameters value to HashTable, by specifiedHashValue
        /// </summary>
        /// <param name="linksContainer"></param>
        /// <param name="key"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static Hashtable FillHash(Hashtable linksContainer, object key, object Value)
        {
            // Each key maps to an ArrayList of values: the first value creates the list and later
            // values are appended to it.
            ArrayList tmpList = new ArrayList();
            if (linksContainer.Contains(key))
            {
                tmpList = (ArrayList)linksContainer[key];
                tmpList.Add(Value);
                linksContainer[key] = tmpList;
            }
            else
            {
                tmpList.Add(Value);
                linksContainer.Add(key, tmpList);
            }

            // The same table is returned, changed in place.
            return linksContainer;
        }

        /// <summary>
        /// This methods return 5-points bend, which will be used when orthogonalBend is drawn. 
        /// 5-points bend will have one of next forms: ("-^" , "v-", 
        /// "-^" is rotated by 180 degree)
        /// </summary>
        /// <param name="fixStartpts">true, for not changing current bend, false otherwise</param>
        /// <param name="key">key, that stores pair of side positions</param>
        /// <param name="l">link that to which 5-points bend will be drawn</param>
        /// <param name="emptySpaceOrg">start space</param>
        /// <param name="emptySpaceDstntn">end space</param>
        /// <returns></returns>
        public static bool FivePointsBend(bool fixStartpts, Pair key, ILink l, RectangleF emptySpaceOrg, RectangleF emptySpaceDstntn)
        {
            string origPos = key.FirstObject.ToString();
            string destnPos = key.SecondObject.ToString();

            PointF pt1, pt2, pt3, pt4, pt5, pt6, pt7, pt8;

            // With fixStartpts the link keeps its current end points; otherwise they are
            // recomputed at the middle of each side's empty space.
            if (fixStartpts)
                pt1 = l.Points[0];
            else pt1 = BendOperations.TakeSidePoint(origPos, l.Origin.Bounds, emptySpaceOrg);

            if (fixStartpts)
                pt7 = l.Points[l.Points.Count - 1];
            else pt7 = BendOperations.TakeSidePoint(destnPos, l.Destination.Bounds, emptySpaceDstntn);


            // For a self-loop whose ends fall on the same point, the ends are moved apart by a
            // quarter of the node size so the loop has visible width.
            if (l.Origin == l.Destination && pt1 == pt7)
            {
                // Top and bottom are compared here as strings; the bottom side is named
                // "Down".
                if (origPos == "Top" || origPos == "Down")
                {
                    float offset = l.Origin.Bounds.Width / 4;
                    float minX = Math.Max(l.Origin.Bounds.Left, emptySpaceOrg.Left);
                    float maxX = Math.Max(l.Origin.Bounds.Right, emptySpaceOrg.Right);
                    pt1.X -= offset;
                    if (pt1.X < minX)
                        pt1.X = minX;

                    pt7.X += offset;
                    if (pt7.X > maxX)
                        pt7.X = maxX;
                }
                else
                {
                    float offset = l.Origin.Bounds.Height / 4;
                    float minY = Math.Max(l.Origin.Bounds.Top, emptySpaceOrg.Top);
                    float maxY = Math.Max(l.Origin.Bounds.Bottom, emptySpaceOrg.Bottom);
                    pt1.Y -= offset;
                    if (pt1.Y < minY)
                        pt1.Y = minY;

                    pt7.Y += offset;
                    if (pt7.Y > maxY)
                        pt7.Y = maxY;
                }
            }

            // The middle bend is placed inside the overlap of the start and end empty spaces.
            RectangleF intersection = emptySpaceOrg;
            intersection.Intersect(emptySpaceDstntn);
            RectangleF segment = RectangleF.Empty;
            // When both ends share one empty space, the rounded segment between the ends is used
            // instead, unless it collapses to the width or height Constants.E.
            if (emptySpaceOrg == emptySpaceDstntn)
            {
                segment = RectangleOperations.RoundedSegment(pt1, pt7, Constants.E);
                if (segment.Width == Constants.E || segment.Height == Constants.E)
                    segment = RectangleF.Empty;

            }

            // Only the four side names are accepted; any other position leaves the link unchanged
            // and returns false.
            if (origPos == "Top" || origPos == "Down")
            {
                pt2 = new PointF(pt1.X, emptySpaceOrg.Y + emptySpaceOrg.Height / 2);
                if (segment.IsEmpty)
                    pt3 = new PointF(pt1.X, intersection.Y + intersection.Height / 2);
                else pt3 = new PointF(pt1.X, segment.Bottom);
            }
            else if (origPos == "Left" || origPos == "Right")
            {
                pt2 = new PointF(emptySpaceOrg.X + emptySpaceOrg.Width / 2, pt1.Y);
                if (segment.IsEmpty)
                    pt3 = new PointF(intersection.X + intersection.Width / 2, pt1.Y);
                else pt3 = new PointF(segment.X + segment.Width / 2, pt1.Y);
            }
            else return false;

            if (destnPos == "Top" || destnPos == "Down")
            {
                pt6 = new PointF(pt7.X, emptySpaceDstntn.Y + emptySpaceDstntn.Height / 2);
                if (segment.IsEmpty)
                    pt5 = new PointF(pt7.X, intersection.Y + intersection.Height / 2);
                else pt5 = new PointF(pt7.X, segment.Y + segment.Height / 2);
            }
            else if (destnPos == "Left" || destnPos == "Right")
            {
                pt6 = new PointF(emptySpaceDstntn.X + emptySpaceDstntn.Width / 2, pt7.Y);
                if (segment.IsEmpty)
                    pt5 = new PointF(intersection.X + intersection.Width / 2, pt7.Y);
                else pt5 = new PointF(segment.X + segment.Width / 2, pt7.Y);
            }
            else return false;

            // For a self-loop the inner point is the one that differs from the end point, so the
            // path does not double back on itself.
            if (l.Origin == l.Destination)
            {
                if (pt2 == pt1) pt4 = pt3;
                else pt4 = pt2;
            }
            else
            {
                // For other links, whichever inner point gives the smaller segment from the end is
                // kept, which makes the first leg shorter.
                RectangleF seg1First = RectangleOperations.Segment(pt1, pt2);
                RectangleF seg1Second = RectangleOperations.Segment(pt1, pt3);
                if (RectangleOperations.Surface(seg1First) < RectangleOperations.Surface(seg1Second))
                    pt4 = pt2;
                else pt4 = pt3;
            }


            if (l.Origin == l.Destination)
            {
                if (pt6 == pt7) pt8 = pt5;
                else pt8 = pt6;
            }
            else
            {
                RectangleF seg2First = RectangleOperations.Segment(pt6, pt7);
                RectangleF seg2Second = RectangleOperations.Segment(pt5, pt7);
                if (RectangleOperations.Surface(seg2First) < RectangleOperations.Surface(seg2Second))
                    pt8 = pt6;
                else pt8 = pt5;
            }

            // The corner takes X from pt4 and Y from pt8, so every leg stays axis-parallel; if
            // that corner lies outside the shared space, the other corner is used.
            pt5 = new PointF(pt4.X, pt8.Y);
            if (!intersection.Contains(pt5))
                pt5 = new PointF(pt8.X, pt4.Y);

            // The route is always five points: start, bend, corner, bend, end.
            ArrayList points = new ArrayList();
            points.Add(pt1);
            points.Add(pt4);
            points.Add(pt5);
            points.Add(pt8);
            points.Add(pt7);
             
            l.SetPoints(points);
            return true;
        }
    }
}
