using System;
using System.Collections;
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
/// A tree layout algorithm that places child nodes around their parent node, such that the child nodes do not overlap.
/// </summary>
[ComVisible(true)]
 [ToolboxBitmapAttribute( typeof( SolarLayout ), "Layout.SolarLayout" )]
    [Description("A tree layout algorithm that places child nodes around their parent node, such that the child nodes do not overlap.")]
    public class SolarLayout : Layout
    {
        /// <summary>
        /// Maps each arranged subgraph to the node it is laid out from; only subgraphs present here
        /// are moved, synced and finalized later, so skipped components keep their positions.
        /// </summary>
        private Hashtable rootMap;

		private DiagramNode root;

		bool  keepRootPosition;

        float levelDistance;

        float nodeDistance;

        bool reversedLinks;

        bool ignoreLinkDirection;

        bool honorInitialNodeDisposition;

        bool bendLinks;

		/// <summary>
		/// Instantiates a new <c>SolarLayout</c> object.
		/// </summary>
		public SolarLayout()
		{
			keepRootPosition = false;
            levelDistance = 10;
            nodeDistance = 10;
			honorInitialNodeDisposition = false;
            bendLinks = true;
            reversedLinks = false;
            ignoreLinkDirection = false;
		}

        internal override FCGraph BuildGraph( Diagram diagram, DiagramItemCollection items )
        {
            // With ReversedLinks set, a ReversedFCGraph is built so that parent-to-child direction
            // runs against the drawn link direction.
            if ( reversedLinks )
            {
                return new ReversedFCGraph( diagram, items, KeepGroupLayout, ignoreLinkDirection );
            }
            else
            {
                return new FCGraph( diagram, items, KeepGroupLayout, ignoreLinkDirection );
            }
        }

        internal override IGraph[] ArrangeGraphs(
            Diagram diagram, FCGraph graph, bool async )
        {
            // split the graph into sub graphs
            IGraph[] subgraphs = Split( graph, diagram, true, reversedLinks );

            // find the forced root node
            INode graphRoot = FindNode( graph, root );            

            // Rebuilt on every run so subgraphs from an earlier arrangement are never synced
            // again.
            rootMap = new Hashtable();
            foreach ( FCGraph g in subgraphs )
            {
                INode rootNode = null;

                // check if the root node lies in this graph
                // if so, don't check anything else
                if ( g.Nodes.Contains( graphRoot ) )
                {
                    // The explicit Root wins for the component that contains it; every other
                    // component is skipped below.
                    rootNode = graphRoot;
                }
                // else if the above is not satisfied, there was a
                // specified root node, so we skip this graph
                else if ( graphRoot != null )
                {
                    // skip this graph
                    continue;
                }
                else
                {
                    // no root node specified
                    // check if the graph has one
                    INode innerRoot = g.Root;
                    // no root => calculate best root
                    if (innerRoot == null)
                    {
                        // The graph library works on its own vertex type, so these maps translate
                        // its chosen root back to a layout node.
                        Dictionary<Graphs.Vertex, INode> nodeMap = new Dictionary<Graphs.Vertex, INode>();
                        Dictionary<Graphs.Edge, ILink> linkMap
                            = new Dictionary<Graphs.Edge, ILink>();

                        Graphs.Graph graph2
                            = GraphLibUtilities.GraphFromIGraph(
                                g, nodeMap, linkMap );

                        // Used only when the component reports no root of its own, for instance
                        // when every node has incoming links.
                        Graphs.Vertex bestRoot = graph2.BestTreeRoot();
                        rootNode = nodeMap[ bestRoot ];
                    }
                    else
                    {
                        rootNode = innerRoot;
                    }
                }

                // A component whose root cannot be resolved is left unarranged rather than failing
                // the whole layout.
                if (rootNode == null)
                    continue;

                // Ignore this component if it has a root, but
                // its FCNode is frozen
                if ( (rootNode as AbstractFCNode).IsFrozen )
                {
                    // A frozen root means the component must not move, so it is neither registered
                    // nor arranged.
                    continue;
                }

                rootMap.Add( g, rootNode );


                // Only components that will actually be arranged register their nodes and links
                // for processing at the end.
                RegisterNodes( g );
                RegisterLinks( g );
            }

			SolarTreeLayout layout = CreateLayout();
			TreeLayoutInfo info = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress p = CreateProgressDelegate();

            // arrange each of the subgraphs
            foreach ( FCGraph g in subgraphs )
            {
                // Hashtable indexing returns null for missing keys, so skipped subgraphs fall
                // through the null check instead of throwing.
                INode rootNode = (INode)rootMap[ g ];

                if ( rootNode != null )
					layout.Arrange( rootNode, info, p );
            }
			// Moving components and packing them into a minimal area would move the root, so both
			// steps are skipped when the root position must be kept.
			if (!keepRootPosition)
            {
                foreach ( FCGraph g in rootMap.Keys )
                    MoveGraph( g, true );
                ArrangeMinimalArea();
            }
            return subgraphs;
        }

        internal override void ArrangeDiagram(
            Diagram diagram, FCGraph graph,
            IGraph[] subgraphs, float dx, float dy )
        {
            foreach ( AbstractFCLink link in graph.Links )
            {
                DiagramLink dLink = link.Owner as DiagramLink;
                if ( dLink == null )
                    continue;

                // Links are reset to a single straight segment before syncing; the finalize step
                // may then turn them into Bezier curves.
                dLink.Shape = LinkShape.Polyline;
                dLink.SegmentCount = 1;
            }
            
            foreach ( FCGraph g in rootMap.Keys )
            {
				// Every arranged subgraph receives the same offset, so the relative placement
				// computed by the layout is kept.
				g.Offset = new PointF(dx, dy);
                g.Sync();
            }
            ArrangeDiagramFinalize( diagram );
        }

		void ArrangeDiagramFinalize( Diagram diagram )
		{
			foreach ( FCGraph g in rootMap.Keys )
			{
				foreach ( AbstractFCLink link in g.Links )
				{
					DiagramLink dLink = link.Owner as DiagramLink;
					if ( dLink == null )
						continue;

					// A Bezier link needs 3n+1 points, so only point counts such as 4, 7 or 10 are
					// converted; with 7 points the link gets 2 segments.
					if ( bendLinks && (dLink.Points.Count - 1) % 3 == 0 )
					{
						PointCollection points = dLink.Points;
						dLink.Shape = LinkShape.Bezier;
						dLink.SegmentCount = (short)((points.Count - 1) / 3);
						// Assigning the collection back after the shape and segment count change
						// keeps the points the layout computed.
						dLink.Points = points;
					}

					// Anchoring is applied before UpdateFromPoints so the link geometry is rebuilt
					// from its final endpoints.
					UpdateLinkAnchoring( dLink, true, false );
					dLink.UpdateFromPoints();
				}
			}
			ProcessRegisteredObjects();
			EndLayout( diagram );
		}

        internal override void ArrangeDiagramAnimated(
            Diagram diagram, FCGraph graph,
            IGraph[] subgraphs, Obvebex.MindFusion.Animations.AnimationOptions animationOptions,
            float dx, float dy )
        {
            // Counts the pending subgraphs; finalization runs once, after the last subgraph's
            // animations complete.
            int subgraphsRunning = rootMap.Keys.Count;
            if ( subgraphsRunning == 0 )
            {
                ArrangeDiagramFinalize( diagram );
                return;
            }
			foreach ( FCGraph subgraph in rootMap.Keys )
            {
                List<Animation> animations = new List<Animation>();
                subgraph.Offset = new PointF( dx, dy );
                // Sync with animations fills the list instead of moving items right away; each
                // animation is started below.
                subgraph.Sync( false, animationOptions, animations );

                // Link cleanup for a subgraph waits until all of its animations have finished,
                // so links follow the nodes' final positions.
                StartAnimations( animations, () =>
                {
                    foreach ( AbstractFCLink link in subgraph.Links )
                    {
                        DiagramLink dLink = link.Owner as DiagramLink;
                        if ( dLink != null )
                        {
                            dLink.Shape = LinkShape.Polyline;
                            dLink.SegmentCount = 1;
                        }
                        link.Update( dx, dy );
                    }
                    // Finalization runs once the last pending subgraph has finished.
                    if ( --subgraphsRunning == 0 )
                    {
                        ArrangeDiagramFinalize( diagram );
                    }
                } );
            }
        }

        SolarTreeLayout CreateLayout()
        {
            return new SolarTreeLayout();

        }

        TreeLayoutInfo CreateLayoutInfo()
        {
            TreeLayoutInfo info = new TreeLayoutInfo();
            // BendLinks is assigned twice; the second assignment has no further effect.
            info.BendLinks = BendLinks;
            info.KeepRootPosition = KeepRootPosition;
            info.LevelDistance = LevelDistance;
            info.NodeDistance = NodeDistance;
            info.Margins = Margins;
            info.HonorInitialNodeDisposition = HonorInitialNodeDisposition;
            info.BendLinks = BendLinks;
            return info;
        }

        /// <summary>
        /// Gets the name of the algorithm.
        /// </summary>
        public override string Name
        {
            get { return "Solar layout"; }
        }

        /// <inheritdoc />
		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF( 5, 5 ); }
		}

        /// <summary>
        /// Gets or sets the root node of the arranged diagram.
        /// </summary>
		public DiagramNode Root
        {
            get { return root; }
            set { root = value; }
        }

		/// <summary>
		/// Specifies whether to keep the root at its original position.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specifies whether to keep the root at its original position." )]
		[DefaultValue( false )]
		public bool KeepRootPosition
		{
			get { return keepRootPosition; }
			set { keepRootPosition = value; }
		}

		/// <summary>
		/// The minimal distance between a parent node and its children.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The minimal distance between a parent node and its children." )]
		[DefaultValue( 10.0f )]
		public float LevelDistance
		{
			get { return levelDistance; }
			set { levelDistance = value; }
		}

		/// <summary>
		/// The minimal distance between siblings.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The minimal distance between siblings." )]
		[DefaultValue( 10.0f )]
		public float NodeDistance
		{
			get { return nodeDistance; }
			set { nodeDistance = value; }
		}

		/// <summary>
		/// Specifies the link direction that relates parent to children.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specifies the link direction that relates parent to children." )]
		[DefaultValue( false )]
		public bool ReversedLinks
		{
			get { return reversedLinks; }
			set { reversedLinks = value; }
		}

		/// <summary>
		/// Specifies whether link direction is ignored upon building the graph.
		/// </summary>
		[Browsable( false )]
		[DefaultValue( false )]
		public bool IgnoreLinkDirection
		{
            get { return ignoreLinkDirection; }
            set { ignoreLinkDirection = value; }
		}

		/// <summary>
		/// Specifies whether the initial position of a child node relative 
		/// to its parent node is preserved in the final layout.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specified whether the initial position of a child node relative to its parent node is preserved in the final layout." )]
		[DefaultValue( false )]
		public bool HonorInitialNodeDisposition
		{
            get { return honorInitialNodeDisposition; }
            set { honorInitialNodeDisposition = value; }
		}

		/// <summary>
		/// Specifies whether links are bend to prevent them from crossing nodes.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specifies whether links are bend to prevent them from crossing nodes." )]
		[DefaultValue( true )]
		public bool BendLinks
		{
            get { return bendLinks; }
            set { bendLinks = value; }
		}
    }
}
