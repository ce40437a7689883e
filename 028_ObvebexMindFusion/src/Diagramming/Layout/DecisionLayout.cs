/*
 * Arranges diagram items as a decision graph. ArrangeGraphs builds and splits an FCGraph,
 * registers every subgraph's nodes and links, then runs one
 * Obvebex.MindFusion.Layout.DecisionLayout engine over each subgraph with settings copied from
 * this object. It then moves each subgraph and compacts them. ArrangeDiagram, or
 * ArrangeDiagramAnimated, applies the offset, sets links to polylines with anchors cleared, and
 * syncs. ArrangeDiagramFinalize then reroutes unmodified links or clips the ends of modified ones,
 * and closes with ProcessRegisteredObjects and EndLayout.
 */
using System;
using System.Collections.Generic;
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
/// Implements a decision graph layout algorithm.
/// </summary>
[ComVisible(true)]
 [ToolboxBitmapAttribute( typeof( DecisionLayout ), "Layout.DecisionLayout" )]
    [Description("Implements a decision graph layout algorithm.")]
    public class DecisionLayout : Layout
    {
		///<summary>
		/// Instantiates a new <c>DecisionLayout</c> object.
		///</summary>
		public DecisionLayout()
		{
			// These defaults match the DefaultValue attributes on the properties below: Vertical,
			// 15, 15 and 2.
			Orientation = Orientation.Vertical;
			HorizontalPadding = 15;
			VerticalPadding = 15;
			LinkPadding = 2;
		}

        internal override FCGraph BuildGraph( Diagram diagram, DiagramItemCollection items )
        {
            // KeepGroupLayout is forwarded; the remaining flags are fixed for this layout.
            return new FCGraph( diagram, items, KeepGroupLayout, 
				false, true, true, false );
        }

        internal override IGraph[] ArrangeGraphs(
            Diagram diagram, FCGraph graph, bool async )
        {
            // Every subgraph is registered before any of them is arranged.
            IGraph[] subgraphs = Split( graph, diagram, true, false );
            foreach ( FCGraph g in subgraphs )
            {
                RegisterNodes( g );
                RegisterLinks( g );
			}

			// One engine, one info object and one progress delegate are shared by all subgraphs,
			// so any per-subgraph field of info must be set on each pass.
			Obvebex.MindFusion.Layout.DecisionLayout layout = CreateLayout();
			DecisionLayoutInfo info = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress p = CreateProgressDelegate();

			// arrange each of the subgraphs
			foreach( FCGraph g in subgraphs )
			{
				// Reset on every pass because info is shared; when StartNode is set, FindNode
				// looks it up within the current subgraph g.
				info.StartNode = null;
				if ( StartNode != null )
					info.StartNode = FindNode( g, StartNode );

				layout.Arrange( g, info, p );
			}
            
            // Moving and compacting start only after every subgraph has been arranged.
            foreach ( FCGraph g in subgraphs )
                MoveGraph( g, true );
            ArrangeMinimalArea();

            return subgraphs;
        }

        internal override void ArrangeDiagram(
            Diagram diagram, FCGraph graph,
            IGraph[] subgraphs, float dx, float dy )
        {
            // This walks every link in the diagram, not only links in the subgraphs.
            foreach ( DiagramLink link in diagram.Links )
            {
                link.Shape = LinkShape.Polyline;
				link.OriginAnchor = -1;
				link.DestinationAnchor = -1;
            }

            foreach ( FCGraph g in subgraphs )
            {
                // All subgraphs get the same offset.
                g.Offset = new PointF( dx, dy );
                g.Sync();
            }

            ArrangeDiagramFinalize( diagram, graph, subgraphs );
        }

		void ArrangeDiagramFinalize( Diagram diagram, FCGraph graph, IGraph[] subgraphs )
		{
			foreach ( FCGraph g in subgraphs )
			{
				foreach ( AbstractFCLink link in g.Links )
				{
					// Links whose owner is not a DiagramLink are left as they are.
					DiagramLink dLink = link.Owner as DiagramLink;
					if ( dLink == null )
						continue;

					// don't change automaticaly created edges
					if ( !link.IsModified )
					{
						// Unmodified links are rerouted by the diagram and cut to one segment, and
						// the end clipping below is skipped for them.
						dLink.Route();
						dLink.SegmentCount = 1;
						continue;
					}

					// check if link origin and destination interpenetrate
					PointF c1 = dLink.Points[0],
						c2 = dLink.Points[1],
						c3 = dLink.Points[dLink.Points.Count - 2],
						c4 = dLink.Points[dLink.Points.Count - 1];
					// A first segment counts as horizontal when its Y values differ by less than
					// 0.001, e.g. (10,50) and (40,50.0005). A link with only two points has c3
					// equal to c1 and c4 equal to c2.
					bool isFistStraight = (Math.Abs( c1.Y - c2.Y )
											< 0.001);
					bool isLastStraight = (Math.Abs( c4.Y - c3.Y )
											< 0.001);

					// intersections must be computed with link segments
					if ( isFistStraight ) c1 = dLink.OriginConnection
							.GetIntersection( new PointF(
							dLink.Origin.GetCenter().X, c1.Y ),
							c2 );
					else c1 = dLink.OriginConnection
						.GetIntersection( new PointF(
											c1.X, dLink.Origin.GetCenter().Y ),
											c2 );

					// If the last segment is horizontal, the ray runs from the destination
					// centre's X at c4's Y toward c3. Otherwise it runs from c4's X at the
					// centre's Y.
					if ( isLastStraight )
						c4 = dLink.DestinationConnection
							.GetIntersection( new PointF(
							dLink.Destination.GetCenter().X, c4.Y ),
							c3 );
					else c4 = dLink.DestinationConnection
						.GetIntersection( new PointF(
							c4.X, dLink.Destination.GetCenter().Y ),
							c3 );

					// Only the two end points change; inner bends stay. Both intersections were
					// computed from the original points before either write.
					dLink.Points[0] = c1;
					dLink.Points[dLink.Points.Count - 1] = c4;

					// update graph link representation
					dLink.UpdateFromPoints( false );
				}
			}
			// Runs once, after every link of every subgraph has been handled.
			ProcessRegisteredObjects();
			EndLayout( diagram );
		}

		internal override void ArrangeDiagramAnimated(
			Diagram diagram, FCGraph graph,
			IGraph[] subgraphs, AnimationOptions animationOptions,
			float dx, float dy )
		{
			// Finalization waits for all subgraphs; a subgraph with no animations counts as done
			// at once.
			int subgraphsRunning = subgraphs.Length;
			// With zero subgraphs the loop below does not run, so finalization happens here
			// exactly once.
			if ( subgraphsRunning == 0 )
				ArrangeDiagramFinalize( diagram, graph, subgraphs );
			foreach ( FCGraph subgraph in subgraphs )
			{
				List<Animation> animations = new List<Animation>();
                subgraph.Offset = new PointF( dx, dy );
                subgraph.Sync( false, animationOptions, animations );

				// The callback resets shape and anchors only for this subgraph's links, after its
				// own animations complete.
				StartAnimations(animations, () =>
							{
								foreach ( AbstractFCLink link in subgraph.Links )
								{
									DiagramLink dLink = link.Owner as DiagramLink;
									if ( dLink != null )
									{
										dLink.Shape = LinkShape.Polyline;
										dLink.OriginAnchor = -1;
										dLink.DestinationAnchor = -1;
									}
									link.Update( dx, dy );
								}

								// The counter is shared by every callback. With three subgraphs,
								// the third completion reaches 0 and finalizes.
								if ( --subgraphsRunning == 0 )
								{
									ArrangeDiagramFinalize( diagram, graph, subgraphs );
								}
							});
			}
        }

        /// <summary>
        /// A fresh engine is created for each arrange call.
        /// </summary>
        Obvebex.MindFusion.Layout.DecisionLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.DecisionLayout();

        }

        DecisionLayoutInfo CreateLayoutInfo()
        {
            DecisionLayoutInfo info = new DecisionLayoutInfo();
            info.Margins = Margins;
            // The cast relies on both Orientation enums sharing underlying values.
            info.Orientation = (Obvebex.MindFusion.Layout.Orientation)this.Orientation;
            info.HorizontalPadding = HorizontalPadding;
            info.VerticalPadding = VerticalPadding;
            info.LinkPadding = LinkPadding;
            return info;
        }

        /// <summary>
        /// Gets the name of the algorithm.
        /// </summary>
        public override string Name
        {
            get { return "Decision layout"; }
        }

        /// <inheritdoc />
		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF( 5, 5 ); }
		}

		/// <summary>
		/// The orientation of the arranged diagram.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The orientation of the arranged diagram." )]
		[DefaultValue( typeof( Orientation ), "Vertical" )]
		public Orientation Orientation
		{
			get;
			set;
		}

		/// <summary>
		/// Specified the entry node of the diagram.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		[DefaultValue( null )]
		public DiagramNode StartNode
		{
			get;
			set;
		}

		/// <summary>
		/// The horizontal distance between adjacent nodes.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The horizontal distance between adjacent nodes." )]
		[DefaultValue( 15f )]
		public float HorizontalPadding
		{
			get;
			set;
		}

		/// <summary>
		/// The vertical distance between adjacent nodes.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The vertical distance between adjacent nodes." )]
		[DefaultValue( 15f )]
		public float VerticalPadding
		{
			get;
			set;
		}

		/// <summary>
		/// The distance between parallel links.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The distance between parallel links." )]
		[DefaultValue( 2f )]
		public float LinkPadding
		{
			get;
			set;
		}
	}
}
