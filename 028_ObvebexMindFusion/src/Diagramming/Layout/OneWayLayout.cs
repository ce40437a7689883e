/*
 * Arranges diagram items with a one-way graph engine. ArrangeGraphs splits the built graph,
 * registers each subgraph, and arranges each one with the same info object. It then moves the
 * subgraphs and compacts them. ArrangeDiagram, or the animated path after each subgraph's
 * animations, sets links to non-dynamic polylines and syncs them at the given offset.
 * ArrangeDiagramFinalize then pulls link ends that enter their nodes back to the node outline and
 * stores the points as control points. It re-anchors the links and, if RoundedLinks is on, turns
 * links with four or more points into Bezier curves.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Implements a one-way graph layout algorithm.
    /// </summary>
    [ComVisible(true)]
	[ToolboxBitmapAttribute( typeof( OneWayLayout ), "Layout.OneWayLayout" )]
    [Description("Implements a one-way graph layout algorithm.")]
    public class OneWayLayout : Layout
    {
		/// <summary>
		/// Read both by CreateLayoutInfo and by ArrangeDiagramFinalize, which uses it to decide on
		/// the Bezier conversion.
		/// </summary>
		bool roundedLinks;

		Orientation orientation;

		/// <summary>
		/// Defaults to 20, matching the DefaultValue on NodeDistance.
		/// </summary>
		float nodeDistance;

		/// <summary>
		/// Instantiates a new <c>OneWayLayout</c> object.
		/// </summary>
		public OneWayLayout()
		{
			roundedLinks = false;
			orientation = Orientation.Vertical;
			nodeDistance = 20;
		}

        internal override FCGraph BuildGraph( Diagram diagram, DiagramItemCollection items )
        {
            // KeepGroupLayout is forwarded; the four remaining flags are all true for this layout.
            return new FCGraph( diagram, items, KeepGroupLayout, true, true, true, true );
        }

        internal override IGraph[] ArrangeGraphs(
            Diagram diagram, FCGraph graph, bool async )
        {
            IGraph[] subgraphs = Split( graph, diagram, true, false );
            foreach ( FCGraph g in subgraphs )
            {
                RegisterNodes( g );
                RegisterLinks( g );
            }

			Obvebex.MindFusion.Layout.OneWayLayout layout = CreateLayout();
			OneWayLayoutInfo info = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress p = CreateProgressDelegate();
            // The info object is built once and is not changed between subgraphs.
            foreach ( FCGraph g in subgraphs )
				layout.Arrange( g, info, p );
            
			// Each subgraph is moved, then ArrangeMinimalArea packs them all.
			foreach ( FCGraph g in subgraphs )
				MoveGraph( g, true );
            ArrangeMinimalArea();

            return subgraphs;
        }

        internal override void ArrangeDiagram(
            Diagram diagram, FCGraph graph,
            IGraph[] subgraphs, float dx, float dy )
        {
			// This covers every diagram link, including links outside the subgraphs.
			foreach (DiagramLink link in diagram.Links)
			{
				link.Shape = LinkShape.Polyline;
				link.Dynamic = false;
			}

			foreach ( FCGraph g in subgraphs )
            {
                g.Offset = new PointF( dx, dy );
                g.Sync();
            }

            ArrangeDiagramFinalize( diagram, graph, subgraphs );
        }

		void ArrangeDiagramFinalize(
			Diagram diagram, FCGraph graph, IGraph[] subgraphs )
		{
			foreach ( FCGraph g in subgraphs )
			{
				foreach ( AbstractFCLink link in g.Links )
				{
					DiagramLink dLink = link.Owner as DiagramLink;
					if ( dLink == null )
						continue;

					// Changes to points reach the link only through the ControlPoints replacement
					// below.
					PointCollection points = dLink.Points.Clone();
					// Two-point links skip clipping and control-point replacement, but they are
					// still re-anchored and updated.
					if ( points.Count > 2 )
					{

						// check if the first link segment interpenetrates
						// the origin node and fix it
						if ( dLink.Origin.Bounds.Contains( points[1] ) )
						{
							// extend the first link segment with a segment 
							// leading to the link origin
							points[0] = dLink.Origin.GetIntersection( points[0], points[2] );
							// The bend becomes the midpoint, so the point count stays the same.
							// For example, a new end (0,10) with points[2] at (0,30) gives (0,20).
							points[1] = InternalUtils.MidPoint( points[0], points[2] );
						}

						// check the last segment as well
						int lastPointIdx = points.Count - 1;
						// With exactly three points, both checks test points[1]. This second check
						// then measures against points[0], which may already have been clipped
						// above.
						if ( dLink.Destination.Bounds.Contains(
							points[lastPointIdx - 1] ) )
						{
							points[lastPointIdx] = dLink.Destination.GetIntersection(
								points[lastPointIdx],
								points[lastPointIdx - 2] );

							points[lastPointIdx - 1] = InternalUtils.MidPoint(
								points[lastPointIdx],
								points[lastPointIdx - 2] );
						}

						// save the intermediate points as control points
						dLink.ControlPoints.Clear();
						// All points, including both ends, become the control points.
						dLink.ControlPoints.AddRange( points );
					}


					// The rounding step below reads dLink.Points after anchoring has run.
					UpdateLinkAnchoring( dLink, true, false );

					if ( roundedLinks )
					{
						// Links with fewer than four points stay polylines even when RoundedLinks
						// is on.
						if ( dLink.Points.Count >= 4 )
						{
							points = dLink.Points.Clone();

							dLink.Shape = LinkShape.Bezier;

							dLink.ControlPoints.Clear();
							dLink.ControlPoints.AddRange( points );
						}
					}
					// Every link is updated and its intersections are refreshed, whether or not it
					// was changed above.
					dLink.UpdateFromPoints( false );
					dLink.UpdateIntersections();
				}
			}
			ProcessRegisteredObjects();
			EndLayout( diagram );
		}

        internal override void ArrangeDiagramAnimated(
            Diagram diagram, FCGraph graph,
            IGraph[] subgraphs, AnimationOptions animationOptions,
            float dx, float dy )
        {
            // With no subgraphs, finalization runs at once and the loop is skipped.
            int subgraphsRunning = subgraphs.Length;
            if ( subgraphsRunning == 0 )
                ArrangeDiagramFinalize( diagram, graph, subgraphs );
            foreach ( FCGraph subgraph in subgraphs )
            {
                List<Animation> animations = new List<Animation>();
                subgraph.Offset = new PointF( dx, dy );
                subgraph.Sync( false, animationOptions, animations );

                // Shape and Dynamic are reset only for this subgraph's links, and only after all
                // of its animations have completed, or at once when it has none.
                StartAnimations(animations, () =>
                            {
                                foreach ( AbstractFCLink link in subgraph.Links )
                                {
                                    DiagramLink dLink = link.Owner as DiagramLink;
                                    if ( dLink != null )
                                    {
                                        dLink.Shape = LinkShape.Polyline;
                                        dLink.Dynamic = false;
                                    }
                                    link.Update( dx, dy );
                                }

                                // The counter is shared across callbacks, so only the last
                                // completing subgraph triggers finalization.
                                if ( --subgraphsRunning == 0 )
                                {
									ArrangeDiagramFinalize( diagram, graph, subgraphs );
                                }
                            });
            }
        }

        Obvebex.MindFusion.Layout.OneWayLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.OneWayLayout();

        }

        OneWayLayoutInfo CreateLayoutInfo()
        {
            OneWayLayoutInfo info = new OneWayLayoutInfo();
            info.Margins = Margins;
            // RoundedLinks goes to the engine and is also checked again in ArrangeDiagramFinalize.
            info.RoundedLinks = RoundedLinks;
            // The cast relies on both Orientation enums sharing underlying values.
            info.Orientation = (Obvebex.MindFusion.Layout.Orientation)this.Orientation;
            info.NodeDistance = NodeDistance;
            return info;
        }

        /// <summary>
        /// Gets the name of the algorithm.
        /// </summary>
        public override string Name
        {
            get { return "One-way layout"; }
        }

        /// <inheritdoc />
		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF( 5, 5 ); }
		}

		/// <summary>
		/// Specifies whether the layout should smooth link bends.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specifies whether the layout should smooth link bends." )]
		[DefaultValue( false )]
		public bool RoundedLinks
		{
			get { return roundedLinks; }
			set { roundedLinks = value; }
		}

		/// <summary>
		/// The orientation of the arranged graph.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The orientation of the arranged graph." )]
		[DefaultValue( typeof( Orientation ), "Vertical" )]
		public Orientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		/// <summary>
		/// The minimum spacing between adjacent nodes in the final layout.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The minimum spacing between adjacent nodes in the final layout." )]
		[DefaultValue( 20.0f )]
		public float NodeDistance
		{
			get { return nodeDistance; }
			set { nodeDistance = value; }
		}
    }
}
