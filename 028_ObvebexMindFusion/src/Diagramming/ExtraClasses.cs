/*
 * Contains two helpers for diagrams. GridRouter implements ILinkRouter: for each link it builds a
 * route descriptor, asks Router.Route for a list of points and applies them to the link, and
 * RouteLinks collects the links whose routing failed. GeneratePathVisitor is a GeometryVisitor
 * that receives drawing commands with coordinates in inches. It converts each coordinate to the
 * diagram's measure unit and appends segments to one GraphicsPath. It remembers the last point
 * drawn so each segment starts where the previous one ended, and the start of the current figure
 * so the next MoveTo can close a figure that returned to it.
 */
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming;

/// <summary>
/// Routes links using the grid route algorithm.
/// </summary>
[TypeConverter(typeof(LinkRouterConverter))]
public class GridRouter : ILinkRouter
{
    /// <summary>
    /// Gets or sets the diagram
    /// </summary>
    public Diagram Diagram
    {
        // When this is null, DoRouteLink falls back to the link's own parent diagram.
        get => diagram;
        set => diagram = value;
    }

    /// <summary>
    /// Recalculates the route of the given link.
    /// </summary>
    public bool RouteLink(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection, bool nowCreating) 
        => DoRouteLink(link, originConnection, destinationConnection, nowCreating);

    /// <summary>
    /// Recalculates the routes of the given links and returns those that could not be routed.
    /// </summary>
    public DiagramLinkCollection RouteLinks(DiagramLinkCollection links)
    {
        DiagramLinkCollection col = new DiagramLinkCollection();

        foreach (DiagramLink link in links)
        {
            // Each link is rerouted using its current connection points, with nowCreating false.
            bool success = DoRouteLink(link, link.OriginConnection, link.DestinationConnection, false);
            if (!success)
                col.Add(link);
        }

        return col;
    }


    #region Private Methods

    /// <summary>
    /// Recalculates the route of the given link using the Grid route algorithm.
    /// </summary>
    /// <param name="nowCreating">Pass true when the link is being created</param>
    private bool DoRouteLink(DiagramLink link, ConnectionPoint originConnection,
        ConnectionPoint destinationConnection, bool nowCreating)
    {
        // Uses the diagram set on this router, otherwise the link's parent. If neither exists, the
        // link is left untouched and reported as failed.
        Diagram diagram = Diagram ?? link.Parent;
        if (diagram == null)
            return false;

        // A null descriptor also means failure, before anything on the link is changed.
        var routeInfo = link.CreateRouteDescriptor(originConnection, destinationConnection, nowCreating, null);
        if (routeInfo == null)
            return false;

        List<Point> result = Router.Route(routeInfo);

        ((Routable)link).ApplyRoute(result, routeInfo, null);
        link.OnShapeChanged(true, true, false);

        // ApplyRoute and OnShapeChanged above run whatever Router.Route returned. Success depends
        // only on getting a non-null list, and only success raises the Routed event.
        var success = result != null;
        if (success)
            link.RaiseRouted();

        return success;
    }
    #endregion
    private Diagram diagram;
}

internal  class GeneratePathVisitor : Obvebex.MindFusion.Vsx.GeometryVisitor
{
    public GeneratePathVisitor(Diagram diagram)
    {
        this.diagram = diagram;
        Path = new GraphicsPath();
    }

    /// <summary>
    /// Closes the current figure only when the path's last point is within 0.001 of the recorded
    /// figure start on both axes. For example, start (1, 1) and last point (1.0004, 1) close the
    /// figure. Returns whether it closed.
    /// </summary>
    public bool CloseFigure()
    {
        if (figureStartX != null && figureStartY != null && Path.PointCount > 0)
        {
            PointF pt = Path.PathPoints[Path.PointCount - 1];
            if (Math.Abs((double)figureStartX - pt.X) < 0.001 &&
                Math.Abs((double)figureStartY - pt.Y) < 0.001)
            {
                Path.CloseFigure();
                return true;
            }
        }
        return false;
    }

    #region GeometryVisitor Members

    public override void MoveTo(double x, double y)
    {
        // GraphicsPath.CloseFigure also begins a new figure. When no close happened, StartFigure
        // is called so the new position is not joined to the previous figure.
        if (!CloseFigure())
            Path.StartFigure();

        // Commands arrive in inches. lastX/lastY and the figure start are kept in diagram units,
        // and every later segment starts from them.
        lastX = MeasureUnit.Inch.Convert(x, diagram.MeasureUnit);
        lastY = MeasureUnit.Inch.Convert(y, diagram.MeasureUnit);
        figureStartX = lastX;
        figureStartY = lastY;
    }

    public override void LineTo(double x, double y)
    {
        double x1 = MeasureUnit.Inch.Convert(x, diagram.MeasureUnit);
        double y1 = MeasureUnit.Inch.Convert(y, diagram.MeasureUnit);

        Path.AddLine((float)lastX, (float)lastY, (float)x1, (float)y1);

        lastX = x1;
        lastY = y1;
    }

    public override void EllipticalArcTo(double cpx, double cpy, double x, double y, double angle, double ratio)
    {
        double cpx1 = MeasureUnit.Inch.Convert(cpx, diagram.MeasureUnit);
        double cpy1 = MeasureUnit.Inch.Convert(cpy, diagram.MeasureUnit);
        double x1 = MeasureUnit.Inch.Convert(x, diagram.MeasureUnit);
        double y1 = MeasureUnit.Inch.Convert(y, diagram.MeasureUnit);

        // The result is used as degrees, both for the arc and for Matrix.Rotate below.
        double rotAngle = InternalUtils.Deg(angle);
        double minorRatio = ratio;

        // The arc is defined by three points: the current pen position, the control point and the
        // end point, plus the rotation and the minor-axis ratio.
        Obvebex.MindFusion.Vsx.EllipticalArc arc = new Vsx.EllipticalArc(new List<Vsx.Point>() {
            new Vsx.Point(lastX, lastY), new Vsx.Point(cpx1, cpy1), new Vsx.Point(x1, y1) },
            rotAngle, minorRatio);

        GraphicsPath microPath = new GraphicsPath();
        // The arc is first drawn unrotated inside arc.Bounds, from Start through Sweep degrees.
        // Rotation is applied afterwards.
        microPath.AddArc(ToRectF(arc.Bounds), (float)arc.Start, (float)arc.Sweep);
        if (rotAngle != 0)
        {
            double centerx = arc.Center.X;
            double centery = arc.Center.Y;
            Matrix matrix = new Matrix();
            // With the default prepend order, points are shifted to the origin, rotated, then
            // shifted back, so the arc turns about its own center.
            matrix.Translate((float)centerx, (float)centery);
            matrix.Rotate((float)rotAngle);
            matrix.Translate((float)-centerx, (float)-centery);

            microPath.Transform(matrix);
        }
        // Passing true joins the arc to the current figure instead of starting a new one.
        Path.AddPath(microPath, true);

        lastX = x1;
        lastY = y1;
    }

    public override void Ellipse(double cpx, double cpy, double ax, double ay, double bx, double by)
    {
        double cpx1 = MeasureUnit.Inch.Convert(cpx, diagram.MeasureUnit);
        double cpy1 = MeasureUnit.Inch.Convert(cpy, diagram.MeasureUnit);
        double x1 = MeasureUnit.Inch.Convert(ax, diagram.MeasureUnit);
        double y1 = MeasureUnit.Inch.Convert(ay, diagram.MeasureUnit);
        double x2 = MeasureUnit.Inch.Convert(bx, diagram.MeasureUnit);
        double y2 = MeasureUnit.Inch.Convert(by, diagram.MeasureUnit);

        Obvebex.MindFusion.Vsx.Ellipse ellipse = new Vsx.Ellipse(
            new Vsx.Point(cpx1, cpy1),
            new Vsx.Point(x1, y1),
            new Vsx.Point(x2, y2));

        // The ellipse is skipped when it has no bounds. The pen position never changes here.
        if (ellipse.Bounds != null)
            Path.AddEllipse(ToRectF(ellipse.Bounds));
    }

    public override void ArcTo(double x, double y, double angle)
    {
        double x1 = MeasureUnit.Inch.Convert(x, diagram.MeasureUnit);
        double y1 = MeasureUnit.Inch.Convert(y, diagram.MeasureUnit);
        // The angle argument is converted like a length because it is used below as d, the arc's
        // bulge from the chord.
        double angle1 = MeasureUnit.Inch.Convert(angle, diagram.MeasureUnit);

        PointF pt1 = new PointF((float)lastX, (float)lastY);
        PointF pt2 = new PointF((float)x1, (float)y1);

        double dx = lastX - x1;
        double dy = lastY - y1;
        double d = angle1;
        // A zero bulge is drawn as a straight line to the end point.
        if (d == 0)
        {
            Path.AddLine(pt1, pt2);
            lastX = x1;
            lastY = y1;
            return;
        }

        double dd = Math.Sqrt(dx * dx + dy * dy);
        // Radius of a circle whose chord has length dd and bulge |d|. For chord 4 and d = 2: (16 +
        // 16) / 16 = 2, a half circle.
        double r = (4 * d * d + dd * dd) / (8 * Math.Abs(d));
        PointF pt0 = new PointF((float)(lastX + x1) / 2, (float)(lastY + y1) / 2);
        Vector delta = new Vector(pt1, pt2);
        delta.Normalize();
        // The center lies on the chord's perpendicular through its midpoint, r - |d| away, on the
        // side picked by the sign of d. In the half-circle example the offset is 0.
        PointF center = d > 0 ? pt0 + Vector.Right(delta) * (float)(r - d) :
            pt0 + Vector.Left(delta) * (float)(r + d);

        float angle11 = 0, angle22 = 0;
        float radius = 0;
        Obvebex.MindFusion.Geometry.Geometry2D.Convert.CartesianToPolar(center, pt1, ref angle11, ref radius);
        Obvebex.MindFusion.Geometry.Geometry2D.Convert.CartesianToPolar(center, pt2, ref angle22, ref radius);

        angle11 = -angle11;
        angle22 = -angle22;

        // Shifts one angle by 360 so the sweep angle22 - angle11 is never positive when d < 0 and
        // never negative when d > 0. For d > 0, angles 350 and 10 become 350 and 370, a 20 degree
        // sweep.
        if (d < 0)
        {
            if (angle22 > angle11)
                angle11 += 360;
        }
        else
        {
            if (angle22 < angle11)
                angle22 += 360;
        }

        Path.AddArc((float)(center.X - r), (float)(center.Y - r), (float)r * 2, (float)r * 2, angle11, angle22 - angle11);

        lastX = x1;
        lastY = y1;
    }

    public override void PolylineTo(double x, double y, double[] polyline)
    {
        // Drops interior points whose summed x and y distance from the last kept point is no more
        // than twice Constants.GetPixel for the diagram's unit.
        float delta = Constants.GetPixel(diagram.MeasureUnit) * 2;
        MeasureUnit mu = diagram.MeasureUnit;

        List<PointF> pts = new List<PointF>(polyline.Length / 2 + 1);

        PointF? lastpt = null;
        // The array holds x, y pairs. Integer division ignores an odd trailing value.
        for (int i = 0; i < polyline.Length / 2; i++)
        {
            PointF cur = new PointF(
                (float)MeasureUnit.Inch.Convert(polyline[i * 2], mu),
                (float)MeasureUnit.Inch.Convert(polyline[i * 2 + 1], mu));

            if (lastpt == null || (Math.Abs(cur.X - lastpt.Value.X) + Math.Abs(cur.Y - lastpt.Value.Y)) > delta)
            {
                pts.Add(cur);
                lastpt = cur;
            }
        }

        PointF lastPt = new PointF(
            (float)MeasureUnit.Inch.Convert(x, mu),
            (float)MeasureUnit.Inch.Convert(y, mu));
        // The end point is always kept, even when it is close to the previous point, so the path
        // ends exactly at (x, y).
        pts.Add(lastPt);

        Path.AddLines(pts.ToArray());

        lastX = MeasureUnit.Inch.Convert(x, mu);
        lastY = MeasureUnit.Inch.Convert(y, mu);
    }

    #endregion

    #region Private Members

    private RectangleF ToRectF(Obvebex.MindFusion.Vsx.Rect rect) => new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

    /// <summary>
    /// Gets or sets the generated path.
    /// </summary>
    public GraphicsPath Path { get; set; }

    /// <summary>
    /// The diagram supplies the measure unit that every incoming inch value is converted to.
    /// </summary>
    private Diagram diagram;
    private double lastX;
    private double lastY;
    /// <summary>
    /// Null until the first MoveTo, so CloseFigure does nothing before a figure has started.
    /// </summary>
    private double? figureStartX = null;
    private double? figureStartY = null;

    #endregion Private Members
}
