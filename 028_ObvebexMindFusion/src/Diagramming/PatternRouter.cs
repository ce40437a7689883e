/*
 * Builds a link route by trying every route pattern as a walk on axis-parallel moves. Each walk
 * starts at the origin node's border point facing outward, applies advance, align and turn steps,
 * and records a point at every turn and at the end. A candidate is kept only if it ends on the
 * destination border point, moving into that border, with every point inside the routing bounds.
 * The kept candidates are scored against obstacle rectangles from a spatial index, and the best
 * one is written to the link. RouteLink and RouteLinks must rebuild that index before DoRouteLink
 * runs, because DoRouteLink reads it to score candidates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Routes diagram links using a collection of manually defined route patterns.
	/// </summary>
	public class PatternRouter : ILinkRouter
	{
		/// <summary>
		/// Initializes a new instance of the PatternRouter class.
		/// </summary>
		public PatternRouter() : this(null)
		{
		}

		/// <summary>
		/// Rebuilt by CreateSpatialIndex at the start of every RouteLink or RouteLinks call. It
		/// holds obstacle nodes with their rectangles grown by MinimumDistance, and DoRouteLink
		/// relies on it already being built.
		/// </summary>
		private SpatialIndex<DiagramNode> spatialIndex;
		/// <summary>
		/// Tolerance for deciding that a walk's final point matches the destination border point.
		/// It absorbs float rounding from fractional advances such as 0.5 times a span.
		/// </summary>
		private float epsilon = 0.0001f;

		/// <summary>
		/// Initializes a new instance of the PatternRouter class.
		/// </summary>
		public PatternRouter(Diagram diagram)
		{
			// Sets Diagram, MinimumDistance and PreferredDistance before the built-in patterns are
			// created.
			Init(diagram);

			// Built-in patterns in pairs that mirror each other, right turns against left turns.
			// When two candidates tie exactly on overlap and length, the one from the earlier
			// pattern wins.
			Patterns = new List<RoutePattern>();
			RoutePattern p;

			// L shape. For example, origin facing right at (0,0) with the destination point at
			// (30,20): advancing 1 times maxX=30 reaches (30,0). Turning right makes the direction
			// (0,1). Advancing 1 times maxY=20 reaches (30,20), arriving downward onto a top
			// border.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			Patterns.Add(p);

			// Z shape. With the same numbers: advancing 0.5 times 30 reaches (15,0). Turning right
			// and going 20 down reaches (15,20). Turning left and going 15 right reaches (30,20),
			// so the route ends moving in its starting direction.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			Patterns.Add(p);

			// Two turns in the same direction reverse the heading, giving a U shape that first
			// steps PreferredDistance clear of the origin node.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			Patterns.Add(p);

			// AlignToEnd first carries the start forward to the end point's coordinate on the
			// current axis, but only if that coordinate lies ahead. Otherwise the position stays
			// where it is.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			// AlignToOrigin jumps to the near or far edge of the origin rectangle along the
			// current heading, so the walk can wrap around the origin node.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			// AlignToFarBorder first pushes the start out to the outer edge of the box that
			// encloses both node rectangles.
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			// Steps aside by half a span, runs past with PreferredDistance padding on both sides
			// of a full span, and then steps back.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 1));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRelative, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			Patterns.Add(p);

			// AdvanceRemaining 0.5 covers half of what is left between the current position and
			// the end point on the current axis.
			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRemaining, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRemaining, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			// A second AlignToOrigin can move the position further. If the first call stopped at
			// the near edge, the second call moves on to the far edge of the origin rectangle.
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRemaining, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToOrigin));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceRemaining, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			// AdvanceDest 0.5 moves half of the distance to where AlignToRect would place the
			// position against the destination rectangle.
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceDest, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceDest, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToFarBorder));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceDest, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToDestination));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);

			p = new RoutePattern();
			p.Steps.Add(new RouteStep(RouteStepKind.AdvanceDest, 0.5f));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnLeft));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToDestination));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.AdvancePreferred));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			p.Steps.Add(new RouteStep(RouteStepKind.TurnRight));
			p.Steps.Add(new RouteStep(RouteStepKind.AlignToEnd));
			Patterns.Add(p);
		}

		/// <summary>
		/// Shared by both constructors. The distances 4 and 10 are in millimeters and are converted
		/// when the diagram uses another unit.
		/// </summary>
		private void Init(Diagram diagram)
		{
			this.Diagram = diagram;

			// A null diagram keeps the raw millimeter values 4 and 10.
			if (diagram == null || diagram.MeasureUnit == MeasureUnit.Millimeter)
			{
				MinimumDistance = 4;
				PreferredDistance = 10;
			}
			else
			{
				MinimumDistance = (float)MeasureUnit.Millimeter.Convert(
					4, diagram.MeasureUnit, null);
				PreferredDistance = (float)MeasureUnit.Millimeter.Convert(
					10, diagram.MeasureUnit, null);
			}
		}

		/// <summary>
		/// Initializes a new instance of the PatternRouter class.
		/// </summary>
		public PatternRouter(Diagram diagram, List<RoutePattern> patterns)
		{
			// Stores the caller's list reference directly, so later changes the caller makes to
			// that list change which patterns are tried.
			Init(diagram);
			Patterns = patterns;
		}

		#region ILinkRouter Members

		/// <summary>
		/// Calculates a route for given link.
		/// </summary>
		/// <param name="link">The link to route.</param>
		/// <param name="originConnection">The connection point from which link starts.</param>
		/// <param name="destinationConnection">The connection point at which link ends.</param>
		/// <param name="nowCreating">true, when link is now being created; false, when routing existing link.</param>
		/// <returns>true when route is found; false when no route can be calculated.</returns>
		public bool RouteLink(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection, bool nowCreating)
		{
			// The index covers only this link's area: its end points and connection obstacles,
			// with padding.
			CreateSpatialIndex(RouteBounds(link, originConnection, destinationConnection));
			return DoRouteLink(link, originConnection, destinationConnection, nowCreating);
		}

		/// <summary>
		/// Calculates routes for several links.
		/// </summary>
		/// <param name="links">The links to route.</param>
		/// <returns>A list of the links for which route calculation failed.</returns>
		public DiagramLinkCollection RouteLinks(DiagramLinkCollection links)
		{
			// Builds one index over the union of all the links' areas and uses it for every link.
			// It holds nodes only, so routes of earlier links never become obstacles for later
			// ones.
			CreateSpatialIndex(RouteBounds(links));
			DiagramLinkCollection failed = new DiagramLinkCollection();

			foreach (DiagramLink link in links)
			{
				// Uses each link's own connections, with nowCreating false, because these links
				// already exist.
				bool success = DoRouteLink(link, link.OriginConnection, link.DestinationConnection, false);
				if (!success)
					failed.Add(link);
			}

			return failed;
		}

		bool DoRouteLink(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection, bool nowCreating)
		{
			// Prepares the link with the diagram's routing options before its end points are read
			// below.
			link.InitRoute(Diagram.RoutingOptions, nowCreating, originConnection, destinationConnection);

			// bounds on the drawing area upon which to route
			RectangleF routingBounds = Diagram.Bounds;
			// A link inside a container must keep all its route points within the container's
			// rotated bounds instead of the diagram's.
			ContainerNode container = link.FindContainer();

			if (container != null)
				routingBounds = container.GetRotatedBounds();

			
			PointF src = link.StartPoint;
			PointF dest = link.EndPoint;

			// These node rectangles drive the border projections below,
			// AlignToOrigin/AlignToDestination and AdvanceDest.
			RectangleF originRect = originConnection.GetNodeRect(true);
			RectangleF destRect = destinationConnection.GetNodeRect(true);
			
			// Snaps the start point to the nearest side of the origin rectangle and faces outward
			// from that side. For a dummy connection point, the raw point is used instead, facing
			// along the dominant axis toward the other end.
			PatternRouter.Projection origin = ProjectToRect(src, originRect);
			if (originConnection is DummyConnectionPoint)
			{
				origin.alignedPoint = src;
				origin.direction = AlignDirection(src, dest);
			}

			// The same projection is applied to the destination, giving the border point where
			// every accepted walk must end.
			PatternRouter.Projection dest2src = ProjectToRect(dest, destRect);
			if (destinationConnection is DummyConnectionPoint)
			{
				dest2src.alignedPoint = dest;
				dest2src.direction = AlignDirection(dest, src);
			}

			Vector originDir = origin.direction;
			Vector finalDir = dest2src.direction;
			// A route must arrive moving into the destination side. For example, a point on the
			// top edge projects with outward direction (0,-1), so the required final direction is
			// (0,1), moving down.
			finalDir = Reverse(finalDir);
			
			PointF originFrom = origin.alignedPoint;
			PointF originTo = dest2src.alignedPoint;
			// The spans between the two border points on each axis. AdvanceRelative scales these,
			// for example 0.5 times maxX when moving horizontally.
			float maxX = Math.Abs(originTo.X - originFrom.X);
			float maxY = Math.Abs(originTo.Y - originFrom.Y);

			List<PointCollection> routesInRect = new List<PointCollection>();

			foreach (RoutePattern p in Patterns)
			{
				// Every pattern restarts from the origin border point with the outward direction.
				Vector currDir = originDir;
				PointF currPos = originFrom;
				PointCollection points = new PointCollection(0);
				points.Add(currPos);

				foreach (RouteStep step in p.Steps)
				{
					switch (step.kind)
					{
						case RouteStepKind.AdvanceRelative:
							// Picks the span on the axis of travel and moves along currDir by that
							// much, whichever side the end point lies on. A walk that heads away
							// from the end point then fails the end check below.
							float maxStep = Horizontal(currDir) ? maxX : maxY;
							currPos += currDir * maxStep * step.amount;
							break;

						case RouteStepKind.AdvanceAbsolute:
							currPos += currDir * step.amount;
							break;

						case RouteStepKind.AdvancePreferred:
							currPos += currDir * PreferredDistance;
							break;

						case RouteStepKind.AdvanceDest:
							// The distance to the destination rectangle's edge along the current
							// axis, measured through AlignToRect, is scaled by the step amount.
							PointF nextPos = AlignToRect(currPos, currDir, destRect);
							float maxStep2 = Horizontal(currDir) ?
								Math.Abs(nextPos.X - currPos.X) :
								Math.Abs(nextPos.Y - currPos.Y);
							currPos += currDir * maxStep2 * step.amount;
							break;

						case RouteStepKind.AdvanceRemaining:
							// Remaining distance to the end border point on the current axis. It
							// is measured as an absolute value, so it is applied along currDir
							// even when that direction points away.
							float deltaX = Horizontal(currDir) ?
								Math.Abs(originTo.X - currPos.X) :
								Math.Abs(originTo.Y - currPos.Y);
							currPos += currDir * deltaX * step.amount;
							break;

						case RouteStepKind.AlignToOrigin:
							currPos = AlignToRect(currPos, currDir, originRect);
							break;

						case RouteStepKind.AlignToDestination:
							currPos = AlignToRect(currPos, currDir, destRect);
							break;

						case RouteStepKind.AlignToStart:
							currPos = AlignToPoint(currPos, currDir, originFrom);
							break;

						case RouteStepKind.AlignToEnd:
							currPos = AlignToPoint(currPos, currDir, originTo);
							break;

						case RouteStepKind.AlignToFarBorder:
							currPos = AlignToFarBorder(currPos, currDir, originRect, destRect);
							break;

						case RouteStepKind.TurnLeft:
							// A point is recorded only when the heading changes. Advance and align
							// steps just move currPos, so straight runs stay a single segment.
							AppendDistinct(currPos, points);
							currDir = TurnLeft(currDir);
							break;

						case RouteStepKind.TurnRight:
							AppendDistinct(currPos, points);
							currDir = TurnRight(currDir);
							break;
					}
				}
				// Records the final position, which is skipped if it equals the last turn point.
				AppendDistinct(currPos, points);

				// Acceptance requires the walk to face the required final direction, have at least
				// one segment, and keep every point inside the routing bounds.
				if (currDir == finalDir && points.Count > 1 &&
					InternalUtils.PointsInRect(points, routingBounds))
				{
					int index = points.Count - 1;
					// Exact equality, or a distance under epsilon, counts as reaching the
					// destination border point.
					bool last = (points[index] == originTo) ||
						Utilities.Distance(originTo, points[index]) < epsilon;
					if (last)
						routesInRect.Add(points);
				}
			}

			PointCollection best = null;
			// bestDist holds the smallest margin overlap found so far, and bestLen holds the
			// length of the path that achieved it.
			float bestDist = float.MaxValue;
			float bestLen = float.MaxValue;

			foreach (PointCollection path in routesInRect)
			{
				float overlapAll = 0;
				float overlapBoth = 0;
				float overlapEnds = 0;

				// determine overlap with all nodes
				foreach (DiagramNode node in spatialIndex.HitTest(path.GetArray()))
				{
					bool endNode = (node == link.Origin) || (node == link.Destination);
					// Containers the path passes through are ignored unless they are the link's
					// own origin or destination.
					if (node is ContainerNode && !endNode)
						continue;

					RectangleF nodeRect = spatialIndex.ItemRects[node];

					// overlap1 is the path length inside the grown rectangle, and overlap2 is the
					// length inside the node's real bounds. Their difference is the length running
					// inside the MinimumDistance margin.
					float overlap1 = Utilities.PolylineRectOverlapLen(path.GetArray(), nodeRect);
					float overlap2 = Utilities.PolylineRectOverlapLen(path.GetArray(), node.GetRotatedBounds());
					overlapAll += overlap1;
					overlapBoth += overlap2;
					if (endNode)
						overlapEnds += (overlap1 - overlap2);
				}

				float overlap = overlapAll - overlapBoth;
				// overlap is the total margin length over all nodes, and bordering is that total
				// without the end nodes' share.
				float bordering = overlap - overlapEnds;

				// With MinimumDistance 4, a path may run at most 0.4 inside real node bounds and
				// at most 4 inside other nodes' margins. For example, a path 0.5 deep inside a
				// node's body is rejected.
				if (overlapBoth <= 0.1 * MinimumDistance && bordering <= MinimumDistance)
				{
					float len = (float)InternalUtils.Length(path.GetArray());
					// Less margin overlap wins. Overlaps within 0.1 times MinimumDistance of the
					// current best count as equal, and then the shorter path wins.
					if (overlap < bestDist ||
						Math.Abs(overlap - bestDist) <= 0.1 * MinimumDistance && len < bestLen)
					{
						best = path;
						bestDist = overlap;
						bestLen = len;
					}
				}
			}

			if (best != null && best.Count > 1)
			{
				int last = best.Count - 1;
				// The walk ran between projected border points. Putting the actual end points back
				// keeps the first and last segments on their axes, because projection changed only
				// the coordinate perpendicular to the side.
				best[0] = src;
				best[last] = dest;
				SetLinkPoints(link, best);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Moving along direction, a position before the rectangle jumps to its near edge, and a
		/// position inside it jumps to its far edge. For example, moving right toward a rectangle
		/// with Left 10 and Right 20: X=5 becomes 10, X=15 becomes 20, and X=25 stays 25.
		/// </summary>
		PointF AlignToRect(PointF location, Vector direction, RectangleF rect)
		{
			if (direction == leftDirection)
			{
				if (location.X > rect.Right) location.X = rect.Right;
				else if (location.X > rect.Left) location.X = rect.Left;
			}
			if (direction == topDirection)
			{
				if (location.Y > rect.Bottom) location.Y = rect.Bottom;
				else if (location.Y > rect.Top) location.Y = rect.Top;
			}

			if (direction == rightDirection)
			{
				if (location.X < rect.Left) location.X = rect.Left;
				else if (location.X < rect.Right) location.X = rect.Right;
			}
			if (direction == bottomDirection)
			{
				if (location.Y < rect.Top) location.Y = rect.Top;
				else if (location.Y < rect.Bottom) location.Y = rect.Bottom;
			}

			return location;
		}

		/// <summary>
		/// Moves to the point's coordinate only when that coordinate is ahead or level along
		/// direction. It never moves backward, so a point already passed leaves the position
		/// unchanged.
		/// </summary>
		PointF AlignToPoint(PointF location, Vector direction, PointF point)
		{
			if (direction == leftDirection)
			{
				if (location.X >= point.X)
					location.X = point.X;
			}
			if (direction == topDirection)
			{
				if (location.Y >= point.Y)
					location.Y = point.Y;
			}

			if (direction == rightDirection)
			{
				if (location.X <= point.X)
					location.X = point.X;
			}
			if (direction == bottomDirection)
			{
				if (location.Y <= point.Y)
					location.Y = point.Y;
			}

			return location;
		}

		/// <summary>
		/// Uses the box enclosing both rectangles. The Min/Max pairs give correct edges even for
		/// rectangles with negative width or height. Like AlignToPoint, it only moves forward.
		/// </summary>
		PointF AlignToFarBorder(PointF location, Vector direction, RectangleF rect1, RectangleF rect2)
		{
			float left = Math.Min(Math.Min(rect1.Left, rect1.Right), Math.Min(rect2.Left, rect2.Right));
			float right = Math.Max(Math.Max(rect1.Left, rect1.Right), Math.Max(rect2.Left, rect2.Right));
			float top = Math.Min(Math.Min(rect1.Top, rect1.Bottom), Math.Min(rect2.Top, rect2.Bottom));
			float bottom = Math.Max(Math.Max(rect1.Top, rect1.Bottom), Math.Max(rect2.Top, rect2.Bottom));

			if (direction == leftDirection)
			{
				if (location.X >= left)
					location.X = left;
			}
			if (direction == topDirection)
			{
				if (location.Y >= top)
					location.Y = top;
			}

			if (direction == rightDirection)
			{
				if (location.X <= right)
					location.X = right;
			}
			if (direction == bottomDirection)
			{
				if (location.Y <= bottom)
					location.Y = bottom;
			}

			return location;
		}

		static void SetLinkPoints(DiagramLink link, PointCollection points)
		{
			// Works on a copy, so later edits to the link's points do not touch the candidate
			// list.
			PointCollection pts = points.Clone();

			if (link.Shape == LinkShape.Cascading && points.Count == 2)
				pts.Add(pts[pts.Count - 1]);

			if (link.Shape == LinkShape.Bezier)
				pts = InternalUtils.ConvertPolylineToBezier(pts);

			link.SetPoints(link.Shape, pts);
			link.RaiseRouted();
		}

		/// <summary>
		/// A point snapped onto a rectangle side, paired with the unit direction pointing out of
		/// that side.
		/// </summary>
		private class Projection
		{
			public PointF alignedPoint;
			public Vector direction;
		}

		/// <summary>
		/// x0 is the distance to the nearest vertical side and y0 is the distance to the nearest
		/// horizontal side, and the nearer kind of side wins. For example, with rectangle
		/// (0,0,100,50) and point (90,20): x0=10 and y0=20, so X snaps to 100 and the direction is
		/// right. Ties choose left or right.
		/// </summary>
		static Projection ProjectToRect(PointF point, RectangleF rect)
		{
			PointF center = InternalUtils.GetCenter(rect);

			float x0 = Math.Min(Math.Abs(rect.Left - point.X), Math.Abs(rect.Right - point.X));
			float y0 = Math.Min(Math.Abs(rect.Top - point.Y), Math.Abs(rect.Bottom - point.Y));

			Projection result = new Projection();
			result.alignedPoint = point;

			if (x0 > y0)
			{
				float d1 = Math.Abs(point.Y - rect.Top);
				float d2 = Math.Abs(point.Y - rect.Bottom);
				result.alignedPoint.Y = d1 < d2 ? rect.Top : rect.Bottom;
				result.direction = d1 < d2 ? topDirection : bottomDirection;
			}
			else
			{
				float d1 = Math.Abs(point.X - rect.Left);
				float d2 = Math.Abs(point.X - rect.Right);
				result.alignedPoint.X = d1 < d2 ? rect.Left : rect.Right;
				result.direction = d1 < d2 ? leftDirection : rightDirection;
			}

			return result;
		}

		/// <summary>
		/// Picks the dominant axis of travel, with ties choosing vertical. For example, (0,0) to
		/// (10,10) gives bottom, and (0,0) to (-10,3) gives left.
		/// </summary>
		Vector AlignDirection(PointF from, PointF to)
		{
			float dx = to.X - from.X;
			float dy = to.Y - from.Y;

			if (Math.Abs(dx) > Math.Abs(dy))
				return dx < 0 ? leftDirection : rightDirection;
			else
				return dy < 0 ? topDirection : bottomDirection;
		}

		/// <summary>
		/// Unit directions in screen coordinates, where Y grows downward, so top is (0,-1). The
		/// routing helpers compare directions against these exact values.
		/// </summary>
		static Vector leftDirection = new Vector(-1, 0);
		static Vector topDirection = new Vector(0, -1);
		static Vector rightDirection = new Vector(1, 0);
		static Vector bottomDirection = new Vector(0, 1);

		/// <summary>
		/// With an explicit Obstacles set, every node in it is indexed, whatever its visibility or
		/// position. Otherwise only visible nodes flagged as obstacles whose grown rectangles reach
		/// the routing area are indexed.
		/// </summary>
		private void CreateSpatialIndex(RectangleF bounds)
		{
			Dictionary<DiagramNode, RectangleF> items = new Dictionary<DiagramNode, RectangleF>();

			if (Obstacles != null)
			{
				foreach (DiagramNode node in Obstacles)
				{
					RectangleF rect = node.GetRotatedBounds();
					
					rect.Inflate(MinimumDistance, MinimumDistance);
					items[node] = rect;
				}
			}
			else
			{
				RectangleF searchBounds = bounds;
				// The search area is grown by the same margin, so nodes just outside the area
				// whose margins reach into it are still found.
				searchBounds.Inflate(MinimumDistance, MinimumDistance);
				foreach (DiagramNode node in Diagram.EnumNodes(searchBounds))
				{
					if (node.Obstacle && node.Visible)
					{
						RectangleF rect = node.GetRotatedBounds();
						rect.Inflate(MinimumDistance, MinimumDistance);
						if (rect.IntersectsWith(bounds))
							items[node] = rect;
					}
				}
			}

			// The index spans the whole diagram, whatever the size of the routing area.
			spatialIndex = new SpatialIndex<DiagramNode>(items, Diagram.Bounds, 25);
		}

		/// <summary>
		/// Calculates bounds of the area where routing can take place.
		/// </summary>
		private RectangleF RouteBounds(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection)
		{
			// The box spanning both end points, merged with each connection's obstacle rectangle
			// and grown by twice the larger distance. With the defaults 4 and 10, that adds 20 on
			// every side.
			PointF p1 = link.StartPoint;
			PointF p2 = link.EndPoint;

			float left = Math.Min(p1.X, p2.X);
			float right = Math.Max(p1.X, p2.X);
			float top = Math.Min(p1.Y, p2.Y);
			float bottom = Math.Max(p1.Y, p2.Y);
			RectangleF bounds = RectangleF.FromLTRB(left, top, right, bottom);

			if (originConnection != null)
			{
				bounds = RectangleF.Union(bounds,
					originConnection.GetObstacleRect());
			}
			if (destinationConnection != null)
			{
				bounds = RectangleF.Union(bounds,
					destinationConnection.GetObstacleRect());
			}

			float distance = 2 * Math.Max(MinimumDistance, PreferredDistance);
			bounds.Inflate(distance, distance);

			return bounds;
		}

		private RectangleF RouteBounds(DiagramLinkCollection links)
		{
			// Starts from an empty rectangle and merges each link's area into it. With no links,
			// the result stays empty.
			RectangleF result = RectangleF.Empty;

			foreach (DiagramLink l in links)
				result = InternalUtils.UnionNonEmptyRects(
					result, RouteBounds(l, l.OriginConnection, l.DestinationConnection));

			return result;
		}

		/// <summary>
		/// In Y-down coordinates a left turn maps top to left, right to top, bottom to right and
		/// left to bottom. Any other vector is rotated by (Y,-X), which agrees with the named
		/// cases, for example (1,0) becomes (0,-1).
		/// </summary>
		Vector TurnLeft(Vector direction)
		{
			if (direction == topDirection) return leftDirection;
			else if (direction == rightDirection) return topDirection;
			else if (direction == bottomDirection) return rightDirection;
			else if (direction == leftDirection) return bottomDirection;
			else return new Vector(direction.Y, -direction.X);
		}

		/// <summary>
		/// The opposite rotation, (-Y,X). For example, right (1,0) becomes bottom (0,1).
		/// </summary>
		Vector TurnRight(Vector direction)
		{
			if (direction == topDirection) return rightDirection;
			else if (direction == rightDirection) return bottomDirection;
			else if (direction == bottomDirection) return leftDirection;
			else if (direction == leftDirection) return topDirection;
			else return new Vector(-direction.Y, direction.X);
		}
		
		/// <summary>
		/// Negates the vector. The named cases return the shared static instances.
		/// </summary>
		Vector Reverse(Vector direction)
		{
			if (direction == topDirection) return bottomDirection;
			else if (direction == rightDirection) return leftDirection;
			else if (direction == bottomDirection) return topDirection;
			else if (direction == leftDirection) return rightDirection;
			else return new Vector(-direction.X, -direction.Y);
		}

		/// <summary>
		/// Only the exact left and right vectors count as horizontal. Every other vector is
		/// measured on the Y axis by the advance steps.
		/// </summary>
		bool Horizontal(Vector direction)
		{
			return direction == leftDirection || direction == rightDirection;
		}

		/// <summary>
		/// Compares exactly, so turning without moving first, for example when an align step was
		/// already at its target, adds no zero-length segment.
		/// </summary>
		void AppendDistinct(PointF point, PointCollection points)
		{
			int last = points.Count - 1;
			if (points.Count == 0 || points[last] != point)
				points.Add(point);
		}

		/// <summary>
		/// Gets or sets a Diagram object upon which to route.
		/// </summary>
		public Diagram Diagram { get; set; }

		/// <summary>
		/// Gets or sets set of nodes which if crossed are considered obstacles.
		/// </summary>
		/// <remarks>
		/// If this property is set to null, all visible nodes in the diagram
		/// are considered obstacles.
		/// </remarks>
		public DiagramNodeCollection Obstacles { get; set; }
		
		/// <summary>
		/// Gets or sets a list of diagram patterns which will be used to route a diagram link.
		/// </summary>
		public List<RoutePattern> Patterns { get; set; }

		/// <summary>
		/// Gets or sets minimum distance between link and nodes in the diagram.
		/// </summary>
		/// <remarks>
		/// This property specifies minimum distance between a link and nodes treated
		/// as obstacles.
		/// </remarks>
		public float MinimumDistance { get; set; }

		/// <summary>
		/// Gets or sets preferred distance between link and nodes in the diagram, and
		/// between elements on the link.
		/// </summary>
		/// <remarks>
		/// This property specifies distance between a link and nodes which are preferred
		/// to be avoided.
		/// It also determines the distance of the segments on the link.
		/// </remarks>
		public float PreferredDistance { get; set; }
		#endregion
	}
}
