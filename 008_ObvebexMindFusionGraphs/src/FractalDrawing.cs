/*
 * Lays out a graph as nested circles. Each vertex's box and the circles of its unvisited
 * neighbours are wrapped in one enclosing circle, and the children are fanned around the parent in
 * wedges sized by their radii. MeasureCircles runs first, bottom-up, filling each BranchCircle
 * with its radius, wedge and distance from the parent. ArrangeCircles then walks the same tree
 * top-down, turning those relative values into absolute positions in VertexPoints. Circle computes
 * an enclosing circle for a point set, and Geometry rotates points using polar angles measured
 * with Y negated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
    public class FractalDrawing
    {
        /// <summary>
        /// Filled by ArrangeCircles with each vertex's box centre.
        /// </summary>
        private readonly Dictionary<Vertex, PointD> vertexPoints = new Dictionary<Vertex, PointD>();
        /// <summary>
        /// Doubles as the visited set. A vertex reached twice is placed only under the first parent
        /// that reached it, and cycles are ignored.
        /// </summary>
        private readonly Dictionary<Vertex, BranchCircle> branchCircles;
        private readonly Vertex root;

        public FractalDrawing(Graph graph, Vertex root)
        {
            root = root ?? graph.BestTreeRoot();
            this.root = root;

            branchCircles = new Dictionary<Vertex, BranchCircle>();
            // Measuring must finish first, because ArrangeCircles reads the radius, angle and
            // centerDelta set here. The root's enclosing circle is then centred on the origin with
            // no rotation.
            MeasureCircles(root);
            BranchCircle circle = branchCircles[root];
            ArrangeCircles(circle, new PointD(0, 0), 0);
        }


        /// <summary>
        /// Post-order: children are measured before their parent, so their radii are known when the
        /// parent's wedges are divided.
        /// </summary>
        BranchCircle MeasureCircles(Vertex node)
        {
            double boxWidth = Width(node);
            double boxHeight = Height(node);
            var circle = new BranchCircle();
            // r is half the box diagonal, the radius of the circle through the box corners; a 3×4
            // box gives r = 2.5.
            double r = Math.Sqrt(boxWidth * boxWidth + boxHeight * boxHeight) / 2.0;

            circle.node = node;
            branchCircles[node] = circle;

            List<BranchCircle> childCircles = new List<BranchCircle>();
            double radiusSum = 0;
            foreach (var adj in node.GetNeighbors())
            {
                // Already measured vertices, including the parent, are skipped.
                if (branchCircles.ContainsKey(adj))
                    continue;
                var adjCircle = MeasureCircles(adj);
                childCircles.Add(adjCircle);
                radiusSum += adjCircle.radius;
            }

            // Sorting largest first means only the first child can ask for more than half the
            // circle.
            childCircles.Sort(CompareRadius);

            // Non-root children share 71/72 of a full turn. With the 2.5° start offset below, this
            // leaves a 5° gap centred on local angle 0.
            if (node != root)
                radiusSum = radiusSum * 72 / 71;

            var points = new List<PointD>();
            // The box corners, relative to the node's centre, seed the points the enclosing circle
            // must cover.
            points.Add(new PointD(-boxWidth / 2, -boxHeight / 2));
            points.Add(new PointD(boxWidth / 2, -boxHeight / 2));
            points.Add(new PointD(boxWidth / 2, boxHeight / 2));
            points.Add(new PointD(-boxWidth / 2, boxHeight / 2));

            double angle = 0;
            if (node != root)
                angle += 2.5 * Math.PI / 180;
            double cumSweepAngle = 2 * Math.PI;
            for (int i = 0; i < childCircles.Count; i++)
            {
                var c = childCircles[i];
                // Wedges are proportional to radius. One larger than π is capped, and the
                // remaining children then split the other π. For root radii 3 and 1: 2π·3/4 = 1.5π
                // is capped to π, radiusSum drops to 1, and the second child gets π·1/1 = π.
                double sweepAngle = cumSweepAngle * c.radius / radiusSum;
                if (sweepAngle > Math.PI)
                {
                    sweepAngle = Math.PI;
                    cumSweepAngle = Math.PI;
                    radiusSum -= c.radius;
                }
                c.sweepAngle = sweepAngle;
            }

            for (int i = 0; i < childCircles.Count; i++)
            {
                var c = childCircles[i];
                double swAngle = c.sweepAngle / 2;
                // The child's direction is the middle of its wedge; angle then moves on to the
                // wedge's far edge.
                angle += swAngle;
                c.angle = angle;
                angle += swAngle;

                // The child centre must clear the node's own circle (r + c.radius) and fit between
                // the wedge's sides (c.radius / sin(half sweep)). A half sweep of π/6 with radius
                // 1 needs distance 2.
                double dist = Math.Max(r + c.radius, c.radius / Math.Sin(swAngle));
                c.centerDelta = dist;
                // d reaches the child circle's far side along its direction; that point is what
                // the enclosing circle must reach for this child.
                double d = Math.Max(r + 2 * c.radius, c.radius + c.radius / Math.Sin(swAngle));
                var bounds = new PointD(d * Math.Cos(c.angle), d * Math.Sin(c.angle));
                points.Add(bounds);
            }

            if (childCircles.Count > 0)
            {
                // With children there are at least five points, so FromPoints takes its general
                // search. centerX/centerY then hold the enclosing circle's offset from the node's
                // centre.
                Circle bounds = Circle.FromPoints(points);
                circle.radius = bounds.r;
                circle.centerX = bounds.x;
                circle.centerY = bounds.y;
            }
            else
            {
                circle.radius = r;
                circle.centerX = circle.centerY = 0;
            }

            circle.childCircles = childCircles;

            return circle;
        }


        /// <summary>
        /// center is where this branch's enclosing circle goes, and angle is the parent's rotation.
        /// A non-root node adds π minus its own wedge direction.
        /// </summary>
        void ArrangeCircles(BranchCircle circle, PointD center, double angle)
        {
            double circleAngle = angle;
            if (circle.node != root)
                circleAngle += Math.PI - circle.angle;

            // Shifting by the negated circle offset puts the enclosing circle's centre on center,
            // and gives the node's position before rotation.
            PointD offset = new PointD(center.X - circle.centerX, center.Y - circle.centerY);
            foreach (BranchCircle ccircle in circle.childCircles)
            {
                // The child centre is computed in this node's unrotated frame, then rotated with
                // the whole branch about center before recursing.
                PointD point = new PointD(
                    offset.X + ccircle.centerDelta * Math.Cos(ccircle.angle),
                    offset.Y + ccircle.centerDelta * Math.Sin(ccircle.angle));
                point = Geometry.RotatePoint(point, center, circleAngle);
                ArrangeCircles(ccircle, point, circleAngle);
            }

            // The node itself is rotated by the same angle its children used.
            offset = Geometry.RotatePoint(offset, center, circleAngle);
            vertexPoints[circle.node] = offset;
        }


        static double Width(Vertex vertex)
        {
            return (double)vertex.Traits[LayoutTraits.Width];
        }


        static double Height(Vertex vertex)
        {
            return (double)vertex.Traits[LayoutTraits.Height];
        }

        /// <summary>
        /// Sorts by descending radius. Equal radii compare as 0, and List.Sort is unstable, so ties
        /// may come out in any order.
        /// </summary>
        static int CompareRadius(BranchCircle e1, BranchCircle e2)
        {
            var r1 = e1.radius;
            var r2 = e2.radius;
            if (r1 < r2)
                return 1;
            else if (r1 > r2)
                return -1;
            return 0;
        }


        public Dictionary<Vertex, PointD> VertexPoints
        {
            get { return vertexPoints; }
        }
    }


    // BranchCircle holds information about a circle whose
    // radius is measured and stored in the radius field
    class BranchCircle
    {
        /// <summary>
        /// The vertex whose box this circle wraps.
        /// </summary>
        internal Vertex node;
        /// <summary>
        /// Children in descending radius order, as sorted by MeasureCircles.
        /// </summary>
        internal List<BranchCircle> childCircles;

        /// <summary>
        /// Offset of the enclosing circle's centre from the node's box centre; zero for a leaf.
        /// </summary>
        internal double centerX;
        internal double centerY;

        /// <summary>
        /// Radius of the circle around the node's box and all its descendants.
        /// </summary>
        internal double radius;

        // distance from center of cirle to child circle center
        internal double centerDelta;
        // angle from positive X axis (->) to vector to child circle center 
        internal double angle;
        // angle of child circle in arc
        internal double sweepAngle;
    }


    class Circle
    {
        internal double x, y, r;

        internal Circle(double x, double y, double r)
        {
            this.x = x;
            this.y = y;
            this.r = r;
        }


        /// <summary>
        /// Two points give the circle with their segment as diameter, and three points give their
        /// circumcircle. Larger sets are searched for the two or three points that fix the circle.
        /// </summary>
        internal static Circle FromPoints(List<PointD> points)
        {
            Circle circle;

            if (points.Count == 2)
                circle = FromTwoPoints(points[0], points[1]);
            else if (points.Count == 3)
                circle = FromThreePoints(points[0], points[1], points[2]);
            else
            {
                // The search starts from the point with the smallest Y.
                PointD point = new PointD(0, double.MaxValue);
                foreach (PointD pt in points)
                {
                    if (pt.Y < point.Y)
                        point = pt;
                }

                double minAngle = double.MaxValue;
                PointD minAnglePoint = new PointD();

                // The partner is the point whose direction makes the smallest angle with the
                // horizontal line through the start; p is pt projected onto that line.
                foreach (PointD pt in points)
                {
                    if (point.Equals(pt))
                        continue;
                    PointD p = new PointD(pt.X, point.Y);

                    double angle = Geometry.AngleFromPoints(point, pt, p);
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        minAnglePoint = pt;
                    }
                }

                // add already visited points here
                Set<PointD> visited = new Set<PointD>();
                // Each round takes the side (point, minAnglePoint) and picks the unvisited point
                // that sees this side under the smallest angle.
                while (true)
                {
                    // If no candidate is left, minAngle stays at double.MaxValue, so the alpha
                    // test below ends the loop with the side as diameter.
                    minAngle = double.MaxValue;
                    PointD minAngleRef = new PointD();
                    foreach (PointD pt in points)
                    {
                        if ((point.Equals(pt) || minAnglePoint.Equals(pt)) || visited.Contains(pt))
                            continue;

                        double angle = Geometry.AngleFromPoints(pt, point, minAnglePoint);
                        if (angle < minAngle)
                        {
                            minAngle = angle;
                            minAngleRef = pt;
                        }
                    }

                    // alpha is the angle at the third point, beta the angle at point, and gamma
                    // the angle at minAnglePoint.
                    double alpha = minAngle, beta = Geometry.AngleFromPoints(point, minAnglePoint, minAngleRef),
                        gamma = Math.PI - alpha - beta;

                    // An acute triangle fixes the circle through all three points. A right or
                    // obtuse angle at the third point makes the side the diameter instead.
                    if (alpha < Math.PI / 2 && beta < Math.PI / 2 && gamma < Math.PI / 2)
                    {
                        circle = FromThreePoints(point, minAnglePoint, minAngleRef);
                        break;
                    }

                    if (alpha >= Math.PI / 2)
                    {
                        circle = FromTwoPoints(point, minAnglePoint);
                        break;
                    }

                    // An obtuse angle at either end of the side retires that end into visited and
                    // replaces it with the third point, then the search repeats.
                    if (beta >= Math.PI / 2)
                    {
                        visited.Add(point);
                        point = minAngleRef;
                    }
                    else if (gamma >= Math.PI / 2)
                    {
                        visited.Add(minAnglePoint);
                        minAnglePoint = minAngleRef;
                    }
                    else
                    {
                        circle = null;
                        break;
                    }
                }
            }

            return circle;
        }


        internal static Circle FromThreePoints(PointD p1, PointD p2, PointD p3)
        {
            // The points are reordered so neither chord used for a slope is vertical, which would
            // make the slope infinite.
            if (p1.X == p2.X)
            {
                var temp = p3;
                p3 = p2;
                p2 = temp;
            }
            else if (p3.X == p2.X)
            {
                var temp = p1;
                p1 = p2;
                p2 = temp;
            }

            double x1 = p1.X, y1 = p1.Y, x2 = p2.X, y2 = p2.Y, x3 = p3.X, y3 = p3.Y;
            double m1 = (y2 - y1) / (x2 - x1);
            double m2 = (y3 - y2) / (x3 - x2);
            // Equal slopes mean collinear points, which have no circumcircle.
            if (m2 == m1)
                return null;

            // Intersects the perpendicular bisectors of p1p2 and p2p3. For (0,0), (2,0), (0,2): m1
            // = 0 and m2 = -1, so x0 = (-1·2)/(2·-1) = 1, y0 = 1, and r = √2.
            double x0 = (m1 * m2 * (y1 - y3) + m2 * (x1 + x2) - m1 * (x2 + x3))
                                / (2 * (m2 - m1));
            // A zero m1 would divide by zero in the first bisector, so the second bisector is used
            // instead.
            double y0 = m1 != 0 ?
                        ((-(x0 - (x1 + x2) / 2) / m1) + (y1 + y2) / 2) :
                        ((-(x0 - (x2 + x3) / 2) / m2) + (y2 + y3) / 2);

            double dx = x0 - x1, dy = y0 - y1;
            double r = Math.Sqrt(dx * dx + dy * dy);
            return new Circle(x0, y0, r);
        }


        /// <summary>
        /// Centre is the midpoint and radius is half the distance: (0,0) and (4,0) give centre
        /// (2,0) and r = 2.
        /// </summary>
        internal static Circle FromTwoPoints(PointD p1, PointD p2)
        {
            double x0 = (double)(p1.X + p2.X) / 2;
            double y0 = (double)(p1.Y + p2.Y) / 2;
            double dx = x0 - p1.X, dy = y0 - p1.Y;
            double r = Math.Sqrt(dx * dx + dy * dy);
            return new Circle(x0, y0, r);
        }
    }


    static class Geometry
    {
        internal static double Distance(PointD p1, PointD p2)
        {
            double dx = p1.X - p2.X;
            double dy = p1.Y - p2.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }


        /// <summary>
        /// Angle at p1 between the directions to p2 and p3, by the law of cosines. It is 0 when p2
        /// and p3 coincide, and NaN when p1 coincides with either one.
        /// </summary>
        internal static double AngleFromPoints(PointD p1, PointD p2, PointD p3)
        {
            if (p2.X == p3.X && p2.Y == p3.Y)
                return 0;

            double c = Distance(p1, p2);
            double b = Distance(p1, p3);
            double a = Distance(p2, p3);

            return Math.Acos((c * c + b * b - a * a) / (2 * c * b));
        }


        /// <summary>
        /// Returns (angle, radius) packed into X and Y. Y is negated, so dx = 0 gives ±infinity and
        /// Atan yields ±π/2. Adding π for dx &lt; 0 keeps angles in [-π/2, 3π/2).
        /// </summary>
        internal static PointD CartesianToPolar(PointD center, PointD point)
        {
            if (center.Equals(point))
                return new PointD(0, 0);

            double offsetX = point.X - center.X;
            double offsetY = point.Y - center.Y;

            double r = Distance(center, point);
            double q = Math.Atan(-offsetY / offsetX);
            if (offsetX < 0)
                q += Math.PI;

            return new PointD(q, r);
        }


        /// <summary>
        /// Inverse of CartesianToPolar; the sine term is subtracted to undo the negated Y. A zero
        /// radius returns center.
        /// </summary>
        internal static PointD PolarToCartesian(PointD center, PointD polar)
        {
            if (polar.Y == 0)
                return center;

            return new PointD(
                center.X + Math.Cos(polar.X) * polar.Y,
                center.Y - Math.Sin(polar.X) * polar.Y);
        }


        /// <summary>
        /// Rotating (1,0) about the origin by π/2 gives polar (π/2, 1), which converts back to
        /// about (0,-1).
        /// </summary>
        internal static PointD RotatePoint(PointD point, PointD pivot, double angle)
        {
            PointD polar = CartesianToPolar(pivot, point);
            polar.X += angle;
            return PolarToCartesian(pivot, polar);
        }
    }
}
