/*
 * Lays out diagram nodes as a tree map inside a rectangle. BuildGraph makes one FCGraph with all
 * flags off and stores each container's caption height as a HeaderSize trait. ArrangeGraphs
 * registers the whole graph without splitting it, runs the tree map engine once, and moves the
 * graph. ArrangeDiagram, or the animated callback after the animations finish, syncs at the offset
 * and removes the HeaderSize traits. It then calls ProcessRegisteredObjects and EndLayout, so the
 * traits exist only for the duration of the layout.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Layout;
using FCGraph = Obvebex.MindFusion.Diagramming.Layout.FCGraph;

namespace Obvebex.MindFusion.Diagramming.Layout
{
 /// <summary>
/// Implements a tree map layout algorithm.
/// </summary>
[ComVisible(true)]
 [ToolboxBitmapAttribute( typeof( TreeMapLayout ), "Layout.TreeMapLayout" )]
    [Description("Implements a tree map layout algorithm.")]
    public class TreeMapLayout : Obvebex.MindFusion.Diagramming.Layout.Layout
    {
		/// <summary>
		/// Instantiates a new instance of the <c>TreeMapLayout</c> class.
		/// </summary>
		public TreeMapLayout()
		{
            // Padding 1 and Squarify true match the DefaultValue attributes; ContainerPadding
            // stays at 0.
            Orientation = Orientation.Vertical;
            Squarify = true;
            Padding = 1;
		}

        internal override FCGraph BuildGraph( Diagram diagram, DiagramItemCollection items )
        {
            // KeepGroupLayout is not forwarded, which is consistent with EffectiveKeepGroupLayout
            // always returning false.
            FCGraph graph = new FCGraph( diagram, items,
                false, false, false, false, false );

            foreach ( AbstractFCNode node in graph.Nodes )
            {
                if ( node.Owner is ContainerNode )
                {
                    // The caption height is stored only for ContainerNode owners; other nodes
                    // carry no HeaderSize trait.
                    node.Traits[TreeMapLayoutTraits.HeaderSize] = ((ContainerNode)node.Owner).CaptionHeight;
                }
            }

            return graph;
        }

        internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(
            Diagram diagram, FCGraph graph, bool async )
        {
            // The whole graph is registered as one unit; there is no Split here.
            RegisterNodes( graph );
            RegisterLinks( graph );

			Obvebex.MindFusion.Layout.TreeMapLayout layout = CreateLayout();
			TreeMapLayoutInfo info = CreateLayoutInfo( diagram );
			Obvebex.MindFusion.Layout.LayoutProgress p = CreateProgressDelegate();

			layout.Arrange( graph, info, p );

			// There is only one graph, so no ArrangeMinimalArea step follows.
			MoveGraph( graph, true );
            // Returns null; neither ArrangeDiagram nor ArrangeDiagramAnimated reads subgraphs.
            return null;
        }

        internal override void ArrangeDiagram(
            Diagram diagram, FCGraph graph,
            Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy )
        {
			graph.Offset = new PointF( dx, dy );
            // Sync is called with true here, as in the animated path.
            graph.Sync(true);

            // The traits are removed only after Sync, once the engine's results have been applied.
            foreach ( AbstractFCNode node in graph.Nodes )
            {
                if ( node.Owner is ContainerNode )
                    node.Traits.Remove(TreeMapLayoutTraits.HeaderSize);
            }

            ProcessRegisteredObjects();
            EndLayout( diagram );
		}

        internal override void ArrangeDiagramAnimated(
            Diagram diagram, FCGraph graph,
            Obvebex.MindFusion.Layout.IGraph[] subgraphs, AnimationOptions animationOptions,
            float dx, float dy )
        {
                List<Animation> animations = new List<Animation>();
            graph.Offset = new PointF( dx, dy );
            graph.Sync( true, animationOptions, animations );

                // Cleanup and EndLayout run from the last animation's handler, or at once
                // when no animations are created.
                StartAnimations( animations, () =>
                {
                    // Links only get the offset update here; their shape is not reset.
                    foreach ( AbstractFCLink link in graph.Links )
                    {
                        link.Update( dx, dy );
                    }

                    foreach ( AbstractFCNode node in graph.Nodes )
                    {
                        if ( node.Owner is ContainerNode )
                            node.Traits.Remove(TreeMapLayoutTraits.HeaderSize);
                    }

                    ProcessRegisteredObjects();

                    EndLayout( diagram );
                } );
        }

        Obvebex.MindFusion.Layout.TreeMapLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.TreeMapLayout();
        }

        TreeMapLayoutInfo CreateLayoutInfo( Diagram diagram )
        {
			TreeMapLayoutInfo info = new TreeMapLayoutInfo();
            info.Orientation = (Obvebex.MindFusion.Layout.Orientation)this.Orientation;
            info.Squarify = Squarify;
            info.Padding = Padding;
            // An unset LayoutArea falls back to the diagram bounds. For example, diagram bounds of
            // (0,0,210,297) become the area.
            if ( LayoutArea.HasValue )
                info.LayoutArea = LayoutArea.Value;
            else
                info.LayoutArea = diagram.Bounds;
            // MinNodeSize is not a public setting here; it takes millimeterSize.
            info.MinNodeSize = millimeterSize;
            info.ContainerPadding = ContainerPadding;
			return info;
        }

        /// <summary>
        /// Gets the name of the algorithm.
        /// </summary>
        public override string Name
        {
            get { return "Tree map layout"; }
        }

		/// <summary>
		/// Always false, whatever KeepGroupLayout is set to.
		/// </summary>
		internal override bool EffectiveKeepGroupLayout
        {
            get { return false; }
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
		/// Specifies whether the layout should attempt to keep the dimension ratio of the nodes closer to 1.
		/// </summary>
		[Category( "Settings" )]
		[Description( "Specifies whether the layout should attempt to keep the dimension ratio of the nodes closer to 1." )]
		[DefaultValue( true )]
		public bool Squarify
		{
			get;
			set;
		}

		/// <summary>
		/// The distance between adjacent nodes.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The distance between adjacent nodes." )]
		[DefaultValue( 1f )]
		public float Padding
		{
			get;
			set;
		}

        /// <summary>
        /// The rectangle in which the layout will try to arrange the nodes.
        /// </summary>
		[Category( "Settings" )]
		[Description( "The rectangle in which the layout will try to arrange the nodes." )]
		[DefaultValue( null )]
		public RectangleF? LayoutArea
		{
			// Null by default, which makes CreateLayoutInfo use diagram.Bounds.
			get;
			set;
		}

		/// <summary>
		/// The padding inside containers.
		/// </summary>
		[Category( "Settings" )]
		[Description( "The padding inside containers." )]
		[DefaultValue( typeof( float ), "0" )]
		public float ContainerPadding
		{
			// Not set in the constructor, so it starts at 0, as its DefaultValue states.
			get;
			set;
		}
    }
}
