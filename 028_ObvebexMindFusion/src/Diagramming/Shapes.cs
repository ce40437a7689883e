/*
 * Measures, hit-tests, edits and draws diagram links, with a base class for straight polylines and
 * two subclasses for editable polylines and cardinal splines. Callers pass a DiagramLink into
 * these methods, which read link.Points or link.ControlPoints; some methods rewrite those points
 * in place, so indices must stay consistent with the link's segments. Drawing goes through an
 * IGraphics target. Pens up to a third of a millimetre wide emit lines and arcs directly, while
 * wider pens collect them in one GraphicsPath that is flattened and stroked once. Rounded corners
 * and crossing hops are computed in the base class, and the spline class reuses the polyline
 * class's merge and split logic through its shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Geometry.Geometry2D;
using static System.Math;
using Convert = Obvebex.MindFusion.Geometry.Geometry2D.Convert;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Link rendering
    /// </summary>
    /// <remarks>
    /// To add new link geometry, inherit this class and override the rendering methods.
    /// </remarks>
    class LinkShapeBase
    {
        /// <summary>
        /// Bounding box of link
        /// </summary>		
        /// <returns>The bounding box of the link in pixels</returns>
        public virtual RectangleF GetBounds(DiagramLink link, bool withStrokeThickness)
        {
            // At least one point is required. With a single point, the first and last points
            // coincide and the box is empty at that location.
            PointCollection points = link.Points;

            // Seeding the extremes from both end points lets the loop visit only the inner points,
            // indices 1 to Count - 2.
            PointF p1 = points[0];
            PointF p2 = points[points.Count - 1];

            float minX = Math.Min(p1.X, p2.X);
            float maxX = Math.Max(p1.X, p2.X);
            float minY = Math.Min(p1.Y, p2.Y);
            float maxY = Math.Max(p1.Y, p2.Y);

            for (int i = 1; i < points.Count - 1; i++)
            {
                minX = Math.Min(minX, points[i].X);
                minY = Math.Min(minY, points[i].Y);

                maxX = Math.Max(maxX, points[i].X);
                maxY = Math.Max(maxY, points[i].Y);
            }

            // The full pen width, not half of it, is added on every side, and a zero or negative
            // width leaves the box unchanged. Example: points spanning (0,0) to (10,5) with width
            // 2 give a box at (-2,-2) of size 14 by 9.
            if (withStrokeThickness)
            {
                float penWidth = link.EffectivePenWidth;
                if (penWidth > 0)
                {
                    minX -= penWidth;
                    minY -= penWidth;

                    maxX += penWidth;
                    maxY += penWidth;
                }
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Check if a control point can be modifed
        /// </summary>		
        /// <returns>True if the control point can be modified, false otherwise</returns>
        public virtual bool AllowInnerPointModification(DiagramLink link, int handleIndex)
        {
            // Every handle index is accepted here.
            return true;
        }

        /// <summary>
        /// Updates the points related to a handle
        /// </summary>		
        public virtual void UpdateRelatedPoints(DiagramLink link, int handleIndex, PointF current, InteractionState ist)
        {
            // does nothing by default			
        }

        /// <summary>
        /// Updates the origin and destination connections
        /// </summary>
        public virtual void UpdateRelatedToEndPoints(DiagramLink link)
        {
            // does nothing by default			
        }

        /// <summary>
        /// Merges link segments
        /// </summary>		
        public virtual bool MergeLinkSegments(DiagramLink link, int handleIndex)
        {
            // Returns false without touching the point list.
            return false;
        }

        /// <summary>
        /// Splits a link segment
        /// </summary>		
        public virtual int SplitLinkSegment(DiagramLink link, int segment, PointF point)
        {
            // Inserts no point and returns 0; the polyline override returns the index of the
            // inserted point instead.
            return 0;
        }

        /// <summary>
        /// Indicates whether reset of a self loop link is needed
        /// </summary>
        /// <returns>True if the link should be reset, false otherwise</returns>
        public virtual bool ShouldResetForSelfLoop(DiagramLink link)
        {
            return false;
        }

        /// <summary>
        /// Draws a link using the specified pen
        /// </summary>		
        public virtual void Draw(DiagramLink link, PointCollection pts, IGraphics graphics, Pen p)
        {
            // The threshold is a third of a millimetre in the link's unit. Pens wider than this
            // are drawn through a flattened GraphicsPath instead of separate lines, and the
            // threshold is passed down to the helpers that make this choice.
            float mm = Constants.GetMillimeter(link.MeasureUnit);
            float pathThreshold = mm / 3.0f;

            // A link without a parent is treated as having straight crossings. This also ensures
            // the crossing branch runs only when Parent is non-null, which
            // DrawPolylineWithCrossings needs because it reads link.Parent.
            LinkCrossings linkCrossings = link.Parent != null ? link.Parent.LinkCrossings : LinkCrossings.Straight;
            if (!link.DrawCrossings || linkCrossings == LinkCrossings.Straight)
            {
                // Rounded drawing closes up to the final point, so the whole polyline is drawn in
                // one call.
                if (link.Parent != null && link.Parent.RoundedLinks)
                    DrawRoundedPolyline(graphics, p, pts.GetArray(), link.Parent.RoundedLinksRadius, true, pathThreshold, null);
                else
                    graphics.DrawLines(p, pts.GetArray());
            }
            else
            {
                DrawPolylineWithCrossings(link, graphics, pts, p, pathThreshold);
            }
        }

        /// <summary>
        /// Draws an intermediate shape at a specified point
        /// </summary>		
        public virtual void DrawIntermediateShape(IGraphics graphics, Shape intermediateShape, float shapeSize, DiagramLink link, PointCollection points, int segment, Pen pHeads, Obvebex.MindFusion.Drawing.Brush intermediateBrush, System.Drawing.Brush defBrush, bool shadow)
        {
            // The shape is placed at the midpoint of the segment and is given the segment's start
            // point as its second location; the spline override instead uses a point shapeSize
            // back along the curve.
            PointF start = points[segment];
            PointF center = InternalUtils.MidPoint(start, points[segment + 1]);

            //draw the arrowhead
            DiagramLink.DrawArrowhead(graphics, pHeads, intermediateBrush, defBrush, intermediateShape, center, start, shapeSize, shadow);
        }

        /// <summary>
        /// Draws a control point
        /// </summary>	
        public virtual void DrawHandle(IGraphics graphics, System.Drawing.Brush handlesBrush, Pen handlesPen, RectangleF rc, int index)
        {
            // The fill comes first so the outline is drawn over it.
            graphics.FillRectangle(handlesBrush, rc.X, rc.Y, rc.Width, rc.Height);
            graphics.DrawRectangle(handlesPen, rc.X, rc.Y, rc.Width, rc.Height);
        }

        /// <summary>
        /// Computes the shortest distance from a point to the link
        /// </summary>
        public virtual float DistanceToLink(DiagramLink link, PointF point)
        {
            // Hit testing works on ControlPoints rather than Points. The ref overload below also
            // reports, through segmNum, the segment that DistToPolyline found nearest.
            PointCollection points = link.ControlPoints;
            return InternalUtils.DistToPolyline(point, points, points.Count);
        }

        /// <summary>
        /// Computes the shortest distance from a point to the link 
        /// </summary>		
        public virtual float DistanceToLink(DiagramLink link, PointF point, ref int segmNum)
        {
            PointCollection points = link.ControlPoints;
            return InternalUtils.DistToPolyline(point, points, points.Count, ref segmNum);
        }

        /// <summary>
        /// Converts the link to a polyline approximation
        /// </summary>
        public virtual PointF[] ConvertToPolyline(DiagramLink link)
        {
            // For straight links the points already are the polyline.
            return link.Points.GetArray();
        }

        public virtual PointCollection ConvertSegmentToPolyline(DiagramLink link, int segmNum)
        {
            // Returns a new two-point collection, so segmNum must be below Points.Count - 1.
            PointCollection points = new PointCollection(0);
            points.Add(link.Points[segmNum]);
            points.Add(link.Points[segmNum + 1]);
            return points;
        }

        /// <summary>
        /// Computes the length of a link segment
        /// </summary>
        public virtual float SegmentLength(DiagramLink link, int index)
        {
            // Straight distance between the segment's ends; index runs from 0 to Count - 2.
            return Utilities.Distance(link.Points[index], link.Points[index + 1]);
        }

        /// <summary>
        /// Computes the center of a link segment
        /// </summary>		
        public virtual PointF SegmentCenter(DiagramLink link, int index)
        {
            PointCollection points = link.Points;
            PointF p1 = points[index];
            PointF p2 = points[index + 1];

            return new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
        }

        /// <summary>
        /// Resets the points of a self loop link
        /// </summary>		
        public virtual void ResetSelfLoopPoints(DiagramLink link, bool allowChangeSegments)
        {
            // Both ends are collapsed onto one point at the top middle of the origin node, and the
            // inner points are spread into a loop above it.
            PointCollection points = link.Points;
            PointF p = link.OriginConnection.Node.GetTopMiddleIntr();
            points[0] = points[points.Count - 1] = p;

            MeasureUnit mu = link.MeasureUnit;
            // Inner points are filled in mirrored pairs from the outside in. Left points are
            // offset by -GetReflWth2 and right points by +GetReflWth2, and all are raised by
            // GetReflHth. Example: 6 points give 6/2 - 1 = 2 pairs, setting indices 1 and 4, then
            // 2 and 3; points on the same side get the same coordinates and so overlap.
            for (int i = 0; i < points.Count / 2 - 1; i++)
            {
                points[1 + i] = new PointF(p.X - Constants.GetReflWth2(mu), p.Y - Constants.GetReflHth(mu));
                points[points.Count - 2 - i] = new PointF(p.X + Constants.GetReflWth2(mu), p.Y - Constants.GetReflHth(mu));
            }

            // With an odd count, the single middle point is left unpaired and raised one and a
            // half times as high to form the peak. Three points give no pairs and only this peak,
            // while two points leave both ends on the same spot.
            if (points.Count % 2 == 1)
            {
                points[points.Count / 2] = new PointF(p.X, p.Y - 1.5f * Constants.GetReflHth(mu));
            }
        }

        /// <summary>
        /// Places the points at the same distance from their neighbours
        /// </summary>		
        public virtual void ArrangePointsEvenly(DiagramLink link, Anchoring keepAnchorsPos)
        {
            PointCollection points = link.Points;

            // Inner point r is placed r/div of the way along the straight line from the first
            // point to the last, and both ends stay unchanged. Example: 4 points from (0,0) to
            // (30,60) give (10,20) and (20,40).
            int div = points.Count - 1; //actually the divisor is half this value
            for (int r = 1; r < points.Count - 1; r++)
            {
                points[r] = new PointF(points[0].X + r * (points[points.Count - 1].X - points[0].X) / div,
                    points[0].Y + r * (points[points.Count - 1].Y - points[0].Y) / div);
            }
        }

        /// <summary>
        /// Places the points at the same distance from their neighbours
        /// </summary>	
        public virtual void ArrangePointsEvenly(DiagramLink link, PointF newEndPoint)
        {
            PointCollection points = link.Points;

            int div = points.Count - 1; //actually the divisor is half this value
            // The end is replaced before interpolating, so inner points are spread toward the new
            // end while the start stays where it is.
            points[points.Count - 1] = newEndPoint;

            for (int r = 1; r < points.Count - 1; r++)
            {
                points.SetAt(r, new PointF(points[0].X + r * (newEndPoint.X - points[0].X) / div,
                    points[0].Y + r * (newEndPoint.Y - points[0].Y) / div));
            }
        }

        /// <summary>
        /// Draws the points as a polyline whose inner corners are replaced by circular arcs tangent
        /// to both legs, and returns where the last drawn piece ended so a caller can continue from
        /// there. When aPath is given, pieces are appended to it and the caller strokes it.
        /// Otherwise a path is created only for pens wider than pathThreshold, and thinner pens
        /// draw straight to graphics.
        /// </summary>
        private PointF DrawRoundedPolyline(IGraphics graphics, Pen p, PointF[] points, float radius, bool closeUp, float pathThreshold, GraphicsPath aPath)
        {
            // A near-zero radius, or a polyline with no inner corner, is drawn as plain lines even
            // when closeUp is false, and the last point is returned.
            if (radius < 0.00001)
            {
                graphics.DrawLines(p, points);
                return points[points.Length - 1];
            }

            if (points.Length <= 2)
            {
                graphics.DrawLines(p, points);
                return points[points.Length - 1];
            }

            GraphicsPath path = (aPath != null) ? aPath : (p.Width > pathThreshold) ? new GraphicsPath() : null;

            PointF p1;
            // nextStart tracks where the next straight piece begins: first the first point, then
            // the far tangent point of each drawn arc.
            PointF p2 = points[0];
            PointF nextStart = p2;

            PointF centerPt, p3;
            int i = 0;
            for (; i < points.Length - 2; i++)
            {
                // The corner being rounded is points[i + 1]; it is reached from points[i] and left
                // toward points[i + 2].
                p1 = points[i + 1];
                p2 = points[i];
                centerPt = points[i + 1];
                p3 = points[i + 2];

                bool skipThis = false;
                // Repeated copies of the corner point are skipped by advancing i until a distinct
                // outgoing point is found. If none remains, the loop ends and only the closing
                // line, if requested, is drawn.
                while (Math.Abs(centerPt.X - p3.X) + Math.Abs(centerPt.Y - p3.Y) < 0.00001)
                {
                    i++;
                    if (i >= points.Length - 2)
                    {
                        skipThis = true;
                        break;
                    }
                    p3 = points[i + 2];
                }
                if (skipThis) continue;

                float angle1 = 0;
                float angle2 = 0;
                float dist1 = 0;
                float dist2 = 0;
                // These give the directions of the incoming leg (toward p2) and the outgoing leg
                // (toward p3) as seen from the corner, with the leg lengths in dist1 and dist2.
                Convert.CartesianToPolar(p1, p2, ref angle1, ref dist1);
                Convert.CartesianToPolar(p1, p3, ref angle2, ref dist2);

                while (angle1 < 0) angle1 += 360;
                while (angle2 < 0) angle2 += 360;

                // After both angles are made non-negative, angle2 is raised until it is not below
                // angle1, so a is the non-negative turn from angle1 to angle2.
                if (angle2 < angle1) angle2 += 360;

                float a = angle2 - angle1;
                // With collinear or folded-back legs there is no corner to round. Nothing is drawn
                // and nextStart stays put, so the following straight piece covers the span.
                if (a == 0 || a == 180)
                    continue;

                bool reversed = false;
                // Above 180 the measured angle is the reflex side. Swapping the legs makes a the
                // inner angle, and reversed records that pp1 and pp2 must be swapped back later.
                if (a > 180)
                {
                    float tmp = angle1;
                    angle1 = angle2;
                    angle2 = tmp;

                    tmp = dist1;
                    dist1 = dist2;
                    dist2 = tmp;

                    a = angle2 - angle1;
                    while (a < 0) a += 360;

                    reversed = true;
                }

                //calculate next angle center distance
                float r = radius;
                // dist = r·cos(a/2)/sin(a/2) is the distance from the corner to the points where a
                // circle of radius r touches both legs. Example: a = 90 gives dist = r.
                float sin1 = (float)System.Math.Sin(Radians(a / 2.0f));
                float sin2 = (float)System.Math.Sin(Radians(90 - a / 2.0f));
                float dist = sin2 * r / sin1;
                float minDist = Math.Min(dist1, dist2);
                // The tangent distance is capped at a third of the shorter leg and at 10 units,
                // and the radius is shrunk to match, so two corners sharing a leg use at most two
                // thirds of it. Example: radius 20, a = 90 and legs 30 and 60 give dist 20, which
                // is capped to 10, so r becomes 10.
                if (dist > Math.Min(minDist / 3, 10))
                {
                    dist = Math.Min(minDist / 3, 10);
                    r = sin1 * dist / sin2;
                }

                PointF pp1 = new PointF();
                PointF pp2 = new PointF();
                // pp1 and pp2 are the tangent points on the two legs.
                Convert.PolarToCartesian(p1, angle1, dist, ref pp1);
                Convert.PolarToCartesian(p1, angle2, dist, ref pp2);

                // The arc centre lies on the corner's bisector at sqrt(dist² + r²), the hypotenuse
                // of the right triangle formed by the corner, a tangent point and the centre.
                float angleDist = (float)System.Math.Sqrt(Pow(dist, 2) + Pow(r, 2));
                PointF centerCrnr = new PointF();
                Convert.PolarToCartesian(p1, angle1 + a / 2, angleDist, ref centerCrnr);

                //calculate angle start points
                float angle3 = 0, angle4 = 0;
                float dist3 = 0, dist4 = 0;
                // These are the directions from the centre to each tangent point. They are shifted
                // by 360 until they differ by at most 180 and then ordered so angle3 ≤ angle4;
                // their difference is the arc's sweep.
                Convert.CartesianToPolar(centerCrnr, pp1, ref angle3, ref dist3);
                Convert.CartesianToPolar(centerCrnr, pp2, ref angle4, ref dist4);

                while (Math.Abs(angle4 - angle3) > 180)
                {
                    if (angle4 < angle3) angle4 += 360;
                    else angle3 += 360;
                }

                if (angle4 < angle3)
                {
                    float tmp = angle4;
                    angle4 = angle3;
                    angle3 = tmp;
                }

                // Undoing the earlier leg swap puts pp1 back on the incoming leg, so the line
                // below runs from the previous end to the start of this arc.
                if (reversed)
                {
                    //swap start and end points
                    PointF tmp = pp1;
                    pp1 = pp2;
                    pp2 = tmp;
                }

                //draw the line
                if (path != null)
                {
                    // Path pieces shorter than 0.1 in summed X and Y distance are skipped to avoid
                    // degenerate segments.
                    if (Math.Abs(nextStart.X - pp1.X) + Math.Abs(nextStart.Y - pp1.Y) > 0.1f)
                        path.AddLine(nextStart, pp1);
                }
                else
                    graphics.DrawLine(p, nextStart, pp1);

                if (r > 0)
                {
                    //draw the arc
                    float startAngle = 360 - angle4;
                    // When not reversed, the start moves by the sweep and the sweep changes sign,
                    // which covers the same span of circle from its other end.
                    float sweepAngle = -(angle4 - angle3);
                    if (!reversed)
                    {
                        startAngle += sweepAngle;
                        sweepAngle = -sweepAngle;
                    }

                    if (path != null)
                    {
                        // A vanishing diameter or a zero sweep adds no arc.
                        if (Math.Abs(r * 2) > 0.001 && sweepAngle != 0)
                        {
                            path.AddArc(new RectangleF(centerCrnr.X - r, centerCrnr.Y - r, r * 2, r * 2), startAngle, sweepAngle);
                        }
                    }
                    else
                    {
                        if (Math.Abs(r * 2) > 0.001 && sweepAngle != 0)
                        {
                            graphics.DrawArc(p, new RectangleF(centerCrnr.X - r, centerCrnr.Y - r, r * 2, r * 2), startAngle, sweepAngle);
                        }
                    }
                }

                // The next straight piece starts at the far tangent point of this arc.
                nextStart = pp2;
            }

            // Without closeUp the last leg is left undrawn, and the returned point tells the
            // caller where drawing stopped.
            if (closeUp)
            {
                if (path != null)
                {
                    if (Math.Abs(nextStart.X - points[points.Length - 1].X) + Math.Abs(nextStart.Y - points[points.Length - 1].Y) > 0.1f)
                        path.AddLine(nextStart, points[points.Length - 1]);
                }
                else
                    graphics.DrawLine(p, nextStart, points[points.Length - 1]);
            }

            // Only a path created here is flattened with a 0.05 tolerance, stroked and disposed; a
            // path supplied by the caller stays open for more pieces.
            if (path != null && aPath == null)
            {
                path.Flatten(Constants.IdentityMatrix, 0.05f);
                graphics.DrawPath(p, path);
                path.Dispose();
            }

            // This is the far tangent point of the last rounded corner, or the first point if no
            // corner was drawn.
            return nextStart;
        }

        /// <summary>
        /// Converts degrees to radians for the Sin calls above.
        /// </summary>
        static float Radians(float degrees)
        {
            return (float)(degrees * System.Math.PI / 180.0);
        }

        /// <summary>
        /// Draws the link segment by segment using the crossing data from GetCrossings. Within a
        /// segment's list, the piece between entries j and j + 1 is a line when j is even and a
        /// crossing when j is odd. A crossing is drawn as a hop for Arcs and left as a gap for any
        /// other style.
        /// </summary>
        internal void DrawPolylineWithCrossings(DiagramLink link, IGraphics graphics, PointCollection pts, Pen p, float pathThresh)
        {
            DiagramLink.CrossingsData data = link.GetCrossings();
            // Holds the end point returned by a rounded corner, boxed so that null means none. It
            // replaces the start of the next piece, so drawing resumes after the arc instead of at
            // the original corner.
            object previousStart = null;
            // Uses the same width rule as DrawRoundedPolyline, and this one path is shared by
            // every segment and rounded corner.
            GraphicsPath path = (link.EffectivePen.Width > pathThresh) ? new GraphicsPath() : null;

            int ptsCount = link.SegmentCount;
            for (int i = 0; i < ptsCount; i++)
            {
                List<DiagramLink.Crossing> crossList = data.SegmentCrossings[i];
                if (crossList.Count > 0)
                {
                    for (int j = 0; j < crossList.Count - 1; j++)
                    {
                        float radius = crossList[j].Radius;
                        PointF p1 = crossList[j].Location;
                        PointF p2 = crossList[j + 1].Location;

                        if (previousStart != null)
                            p1 = (PointF)previousStart;
                        previousStart = null;

                        if (j % 2 == 0) // segment
                        {
                            if (link.Parent.RoundedLinks)
                            {
                                // On the last line piece of any segment except the final one, the
                                // corner into the next segment is rounded instead of drawn as a
                                // sharp join.
                                if (j == crossList.Count - 2 && i != ptsCount - 1)
                                {
                                    // Finds the first point after the segment's end that differs
                                    // from p2, skipping duplicates; reaching pts.Count means there
                                    // is no outgoing leg.
                                    int startIndex = i + 2;
                                    PointF startPt = pts[startIndex];
                                    while (Math.Abs(startPt.X - p2.X) + Math.Abs(startPt.Y - p2.Y) < 0.00001)
                                    {
                                        startIndex++;
                                        if (startIndex == pts.Count)
                                        {
                                            break;
                                        }
                                        startPt = pts[startIndex];
                                    }

                                    // With no distinct next point, the piece ends in a plain line.
                                    if (startIndex == pts.Count)
                                    {
                                        if (path != null)
                                        {
                                            if (Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) > 0.1f)
                                                path.AddLine(p1, p2);
                                        }
                                        else
                                            graphics.DrawLine(p, p1, p2);
                                    }
                                    else
                                    {
                                        // startIndex - 1 is the segment that leads to startPt.
                                        // When its list has more than two entries, its second
                                        // entry, not startPt, ends the outgoing leg. The corner is
                                        // drawn without closeUp into the shared path, and its end
                                        // point becomes previousStart.
                                        List<DiagramLink.Crossing> list = data.SegmentCrossings[startIndex - 1];
                                        if (list.Count > 2)
                                            startPt = list[1].Location;

                                        PointF[] points = { p1, p2, startPt };
                                        previousStart = DrawRoundedPolyline(graphics, p, points, link.Parent.RoundedLinksRadius, false, pathThresh, path);
                                    }
                                }
                                else
                                {
                                    if (path != null)
                                    {
                                        if (Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) > 0.1f)
                                            path.AddLine(p1, p2);
                                    }
                                    else
                                        graphics.DrawLine(p, p1, p2);
                                }
                            }
                            else
                            {
                                if (path != null)
                                {
                                    if (Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) > 0.1f)
                                        path.AddLine(p1, p2);
                                }
                                else
                                    graphics.DrawLine(p, p1, p2);
                            }
                        }
                        else // crossing
                        {
                            // For Arcs, the gap from p1 to p2 is bridged by a quarter arc, a
                            // straight line and a second quarter arc, each using the crossing's
                            // radius.
                            if (link.Parent.LinkCrossings == LinkCrossings.Arcs)
                            {
                                float radiusXX = Utilities.Distance(p1, p2) / 2;
                                float angle = 0, ang = 0;
                                Convert.CartesianToPolar(p1, p2, ref angle, ref ang);

                                PointF[] newp1 = { PointF.Empty, PointF.Empty };
                                PointF[] newp2 = { PointF.Empty, PointF.Empty };

                                // radiusXX is half the gap, so the arc centres sit radius after p1
                                // and radius before p2. Example: a gap of 20 with radius 4 puts
                                // them 4 and 16 units from p1 along the gap.
                                Convert.PolarToCartesian(p1, angle, radius, ref newp1[0]);
                                Convert.PolarToCartesian(p1, angle, 2 * radiusXX - radius, ref newp1[1]);
                                newp2[0] = p1;
                                newp2[1] = PointF.Empty;

                                PointF[] point3 = { PointF.Empty, p2 };
                                point3[0] = PointF.Empty;
                                point3[1] = p2;

                                Convert.PolarToCartesian(p1, angle, 2 * radius, ref point3[0]);
                                Convert.PolarToCartesian(p1, angle, 2 * radiusXX - 2 * radius, ref newp2[1]);

                                // For directions below 90, angle1 is turned by 180, and each
                                // quarter arc's start angle and sweep sign are adjusted to match.
                                float angle1 = angle; if (angle < 90) angle1 += 180;

                                RectangleF r = RectangleF.FromLTRB(newp1[0].X - radius, newp1[0].Y - radius,
                                    newp1[0].X + radius, newp1[0].Y + radius);
                                float a1 = 0;
                                // a1 is 0 here and becomes 90 for directions below 90; the second
                                // arc uses the opposite pair of values.
                                if (angle < 90) a1 = 90 - a1;

                                float sa = 180 - angle1 - a1;
                                float sa1 = -90;
                                if (angle < 90)
                                {
                                    sa += sa1; sa1 = -sa1;
                                }
                                if (path != null)
                                {
                                    if (Math.Abs(r.Width) > 0.001 && Math.Abs(r.Height) > 0.001)
                                        path.AddArc(r, sa, sa1);
                                }
                                else
                                {
                                    graphics.DrawArc(p, r, sa, sa1);
                                }

                                PointF d1 = PointF.Empty;
                                PointF d2 = PointF.Empty;
                                // d1 and d2 are both offset from their centres by radius in
                                // direction angle1 - 90, so the line between them runs parallel to
                                // the gap at that distance.
                                Convert.PolarToCartesian(newp1[0], angle1 - 90, radius, ref d1);
                                Convert.PolarToCartesian(newp1[1], angle1 - 90, radius, ref d2);

                                if (path != null)
                                {
                                    if (Math.Abs(d1.X - d2.X) + Math.Abs(d1.Y - d2.Y) > 0.1f)
                                        path.AddLine(d1, d2);
                                }
                                else
                                {
                                    graphics.DrawLine(p, d1, d2);
                                }

                                r = RectangleF.FromLTRB(newp1[1].X - radius, newp1[1].Y - radius,
                                    newp1[1].X + radius, newp1[1].Y + radius);
                                a1 = 90;
                                if (angle < 90)
                                    a1 = 90 - a1;

                                sa = 180 - angle1 - a1;
                                sa1 = -90;
                                if (angle < 90)
                                {
                                    sa += sa1; sa1 = -sa1;
                                }
                                if (path != null)
                                {
                                    if (Math.Abs(r.Width) > 0.001 && Math.Abs(r.Height) > 0.001)
                                        path.AddArc(r, sa, sa1);
                                }
                                else
                                {
                                    graphics.DrawArc(p, r, sa, sa1);
                                }

                            }
                            else
                            {
                                // Other crossing styles draw nothing over the gap; starting a new
                                // figure keeps the path from joining the pieces on either side.
                                if (path != null)
                                    path.StartFigure();

                            }

                        }

                    }

                }
                else
                    if (path != null)
                {
                    // A segment with an empty crossing list is drawn whole, from pts[i] to pts[i +
                    // 1].
                    if (Math.Abs(pts[i].X - pts[i + 1].X) + Math.Abs(pts[i].Y - pts[i + 1].Y) > 0.1f)
                        path.AddLine(pts[i], pts[i + 1]);
                }
                else
                    graphics.DrawLine(p, pts[i], pts[i + 1]);
            }

            // The shared path is flattened, stroked once and disposed only after all segments are
            // added.
            if (path != null)
            {
                path.Flatten(Constants.IdentityMatrix, 0.05f);
                graphics.DrawPath(p, path);
                path.Dispose();
            }
        }

        internal virtual void AssignOrthogonalPath(DiagramLink link, PointCollection points, float cornerRadius)
        {
            // The routed points are taken unchanged here, and cornerRadius is not used; only the
            // spline override uses it.
            link.Points = points;
            link.UpdateFromPoints(false);
        }

    }

    /// <summary>
    /// Polyline links gain inner points by splitting a segment and lose them by merging. Any
    /// subordinate group is told of each insertion or removal at the same index.
    /// </summary>
    class PolylineLinkShape : LinkShapeBase
    {
        /// <summary>
        /// A single shared instance, which SplineLinkShape also delegates to.
        /// </summary>
        public static PolylineLinkShape Instance = new PolylineLinkShape();

        /// <summary>
        /// Merges link segments
        /// </summary>		
        public override bool MergeLinkSegments(DiagramLink link, int handleIndex)
        {
            // handleIndex must be an inner point, from 1 to Count - 2, because both of its
            // neighbours are read.
            PointCollection points = link.Points;

            // Get the inner point
            PointF p = points[handleIndex - 1];
            // Get the merged point
            PointF pm = points[handleIndex];
            // Get the other inner point
            PointF p2 = points[handleIndex + 1];

            // The segment between the two inner points
            PointCollection segment = new PointCollection(2);
            segment.SetAt(0, p);
            segment.SetAt(1, p2);

            // pdl is the distance between the two inner points
            float pdl = Utilities.Distance(p2, p);

            // The point is removed when its distance to the chord between its neighbours is below
            // 1/35 of the chord's length. Example: neighbours 70 apart allow a deviation below 2.
            float d = InternalUtils.DistToPolyline(pm, segment, 2);

            // The check is performed in 35 times zoomed scale
            if (d * 35.0f < pdl)
            {
                // The merged point lies close to the line between
                // the inner points, so it can be removed
                points.RemoveAt(handleIndex);

                // Adapt the subordinate group
                if (link.SubordinateGroup != null)
                    link.SubordinateGroup.OnSplitLink(false, handleIndex, 1);

                // true reports that the point list shrank by one.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a link segment
        /// </summary>		
        public override int SplitLinkSegment(DiagramLink link, int segment, PointF point)
        {
            // The new point ends the first half of the split segment, so it takes index segment +
            // 1 and later points shift up. That index is returned as the new handle.
            int handleIndex = segment + 1;
            link.Points.Insert(handleIndex, point);

            if (link.SubordinateGroup != null)
                link.SubordinateGroup.OnSplitLink(true, handleIndex, 1);

            return handleIndex;
        }

        /// <summary>
        /// Indicates whether reset of a self loop link is needed
        /// </summary>
        /// <returns>True if the link should be reset, false otherwise</returns>
        public override bool ShouldResetForSelfLoop(DiagramLink link)
        {
            // A one-segment polyline has no inner points to form a loop, so only that case is
            // reset.
            return link.SegmentCount == 1;
        }
    }


    /// <summary>
    /// Spline links treat their points as control points of a cardinal curve. Hit testing and
    /// intermediate shapes work on a flattened copy of that curve.
    /// </summary>
    class SplineLinkShape : LinkShapeBase
    {
        public static SplineLinkShape Instance = new SplineLinkShape();

        /// <summary>
        /// Bounding box of link
        /// </summary>		
        /// <returns>The bounding box of the link in pixels</returns>
        public override RectangleF GetBounds(DiagramLink link, bool withStrokeThickness)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // Bounds are taken from the curve itself, which can bulge beyond the control
                // points, so a min/max over the points alone could be too small.
                path.AddCurve(link.Points.GetArray());

                RectangleF rc = path.GetBounds();

                if (withStrokeThickness)
                {
                    float penWidth = link.EffectivePenWidth;
                    // Inflates by the full pen width on each side; a width of zero leaves the box
                    // unchanged.
                    rc.Inflate(penWidth, penWidth);
                }

                return rc;
            }
        }

        /// <summary>
        /// Draws a link using the specified pen
        /// </summary>		
        public override void Draw(DiagramLink link, PointCollection pts, IGraphics graphics, Pen p)
        {
            // Crossing hops and rounded corners are not applied to curves.
            graphics.DrawCurve(p, pts.GetArray());
        }

        /// <summary>
        /// Draws an intermediate shape at a specified point
        /// </summary>		
        public override void DrawIntermediateShape(IGraphics graphics, Shape intermediateShape, float shapeSize, DiagramLink link, PointCollection points, int segment, Pen pHeads, Obvebex.MindFusion.Drawing.Brush intermediateBrush, System.Drawing.Brush defBrush, bool shadow)
        {
            // A tolerance of 0.75 mm is used both for flattening and for matching control points
            // to the flattened curve.
            float approximationDist = 0.75f * Constants.GetMillimeter(link.MeasureUnit);

            // the path could be offset.
            PointF[] approximation = ConvertToPolyline(points, approximationDist);

            int indexOfFirstPoint = -1;
            int indexOfLastPoint = -1;
            int minMatch = 0;

            // Control points 0 through segment + 1 are matched in order, and each search starts at
            // the previous match. This keeps matches in curve order even where the curve passes
            // near an earlier point.
            for (int i = 0; i < (segment + 1) + 1; i++)
            {
                minMatch = FindMatch(approximation, points[i],
                    minMatch, approximationDist);

                // If any control point has no vertex within the tolerance, nothing is drawn.
                if (minMatch == approximation.Length)
                    return; // abort drawing the arrowhead

                if (i == segment)
                    indexOfFirstPoint = minMatch;

                if (i == segment + 1)
                    indexOfLastPoint = minMatch;
            }

            // The vertices from the match of points[segment] to the match of points[segment + 1],
            // inclusive, approximate that curve segment.
            PointF[] subset = approximation
                .Skip(indexOfFirstPoint)
                .Take(indexOfLastPoint - indexOfFirstPoint + 1)
                .ToArray();

            float intermediatesTotalLength = (float)InternalUtils.Length(subset);
            // The shape sits halfway along the segment's length, and its second location lies
            // shapeSize further back along the curve. Example: a subset 40 long with shapeSize 6
            // uses the points at lengths 20 and 14.
            PointF center = InternalUtils.PointAlongLength(intermediatesTotalLength / 2, subset);
            PointF start = InternalUtils.PointAlongLength((intermediatesTotalLength / 2) - shapeSize, subset);

            DiagramLink.DrawArrowhead(
                graphics, pHeads, intermediateBrush, defBrush,
                intermediateShape, center, start, shapeSize, shadow);
        }

        /// <summary>
        /// Returns the first index at or after startIndex whose vertex lies within maxDist of
        /// point, or approximation.Length when there is none.
        /// </summary>
        int FindMatch(PointF[] approximation, PointF point, int startIndex, float maxDist)
        {
            for (int i = startIndex; i < approximation.Length; i++)
            {
                PointF pt = approximation[i];
                if (Utilities.Distance(pt, point) <= maxDist)
                    return i;
            }

            return approximation.Length;
        }

        /// <summary>
        /// Computes the shortest distance from a point to the link
        /// </summary>		
        public override float DistanceToLink(DiagramLink link, PointF point)
        {
            // Distance is measured to the flattened curve, not to the straight lines between
            // control points.
            PointF[] points = ConvertToPolyline(link);
            return InternalUtils.DistToPolyline(point, points, points.Length);
        }

        /// <summary>
        /// Computes the shortest distance from a point to the link 
        /// </summary>		
        public override float DistanceToLink(DiagramLink link, PointF point, ref int segmNum)
        {
            // segmNum is chosen from the control polygon, while the returned distance comes from
            // the curve.
            PointCollection cpts = link.ControlPoints;
            InternalUtils.DistToPolyline(point, cpts, cpts.Count, ref segmNum);

            return DistanceToLink(link, point);
        }

        /// <summary>
        /// Converts the link to a polyline approximation
        /// </summary>
        public override PointF[] ConvertToPolyline(DiagramLink link)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // PathPoints is read inside the using block, before the path is disposed.
                float maxDist = 0.75f * Constants.GetMillimeter(link.MeasureUnit);
                path.AddCurve(link.Points.GetArray());
                path.Flatten(Constants.IdentityMatrix, maxDist);
                return path.PathPoints;
            }
        }

        /// <summary>
        /// Uses the same flattening, applied to a given collection, so DrawIntermediateShape works
        /// on exactly the points it indexes.
        /// </summary>
        private PointF[] ConvertToPolyline(PointCollection points, float maxDist)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddCurve(points.GetArray());
                path.Flatten(Constants.IdentityMatrix, maxDist);
                return path.PathPoints;
            }
        }

        /// <summary>
        /// Merges link segments
        /// </summary>		
        public override bool MergeLinkSegments(DiagramLink link, int handleIndex)
        {
            // Control points are merged and split exactly as polyline points.
            return PolylineLinkShape.Instance.MergeLinkSegments(link, handleIndex);
        }

        /// <summary>
        /// Splits a link segment
        /// </summary>		
        public override int SplitLinkSegment(DiagramLink link, int segment, PointF point)
        {
            return PolylineLinkShape.Instance.SplitLinkSegment(link, segment, point);
        }

        /// <summary>
        /// Indicates whether reset of a self loop link is needed
        /// </summary>
        /// <returns>True if the link should be reset, false otherwise</returns>
        public override bool ShouldResetForSelfLoop(DiagramLink link)
        {
            // Links with fewer than three control points, meaning one segment or less, are reset.
            return link.Points.Count < 3;
        }

        /// <summary>
        /// Turns a routed path into spline control points. The ends are kept, and each inner corner
        /// is replaced by a point moved from it by cornerRadius along each of its two legs, so the
        /// output has as many points as the input.
        /// </summary>
        internal override void AssignOrthogonalPath(DiagramLink link, PointCollection points, float cornerRadius)
        {
            PointCollection pnewPoints = new PointCollection(0);

            pnewPoints.Add(points[0]);

            //first inner point
            //so we start from 0
            for (int index = 0; index < points.Count - 2; index++)
            {
                PointF p0 = points[index];
                PointF p1 = points[index + 1];
                PointF p2 = points[index + 2];

                Vector v1 = new Vector(p1, p0);
                // Zero-length legs from repeated points are left as zero vectors and skip
                // normalization, so only the other leg moves the point.
                if (v1.Length > 0)
                {
                    v1.Normalize();
                    v1 *= cornerRadius;
                }
                Vector v2 = new Vector(p1, p2);
                if (v2.Length > 0)
                {
                    v2.Normalize();
                    v2 *= cornerRadius;
                }

                // For a right-angle corner the two offsets are perpendicular, so the new point
                // lies cornerRadius·√2 from the corner.
                PointF newPoint = p1 + (v1 + v2);

                pnewPoints.Add(newPoint);
            }

            //last point
            int lastIndex = points.Count - 1;
            pnewPoints.Add(points[lastIndex]);

            link.Points = pnewPoints;
            link.UpdateFromPoints(false);
        }
    }
}
