using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Performs triangular layout on simple, connected graphs.
	/// </summary>
	[ComVisible(true)]
	[ToolboxBitmap(typeof(TriangularLayout), @"Layout.TriangularLayout")]
    [Description("Performs triangular layout on simple, connected graphs.")]
	public class TriangularLayout : Layout
	{
		private Orientation orientation;
		private bool bendNonplanarLinks;
		private float gridSize;

		/// <summary>
		/// Initializes a new instance of the TriangularLayout class.
		/// </summary>
		/// <remarks>Invokes the <see cref="Layout()"/> constructor.</remarks>
		public TriangularLayout()
		{
			orientation = Orientation.Vertical;
			bendNonplanarLinks = false;
			gridSize = 20;
		}

		internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
		{
			return new FCGraph(diagram, items, KeepGroupLayout, true, true, true, true);
		}

		internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
		{
			Obvebex.MindFusion.Layout.IGraph[] parts = Split(graph, diagram, true, false);
			foreach (FCGraph part in parts)
			{
				RegisterNodes(part);
				RegisterLinks(part);
			}

			Obvebex.MindFusion.Layout.TriangularLayout iron = CreateLayout();
			Obvebex.MindFusion.Layout.TriangularLayoutInfo info = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

			// Parts with fewer than three nodes bypass the algorithm. They are laid out along the
			// configured orientation using the grid size as the spacing.
			foreach (FCGraph part in parts)
				if (part.Nodes.Count >= 3)
					iron.Arrange(part, info, progress);
				else
					ArrangeSimple(part, info.Orientation, info.GridSize);

			// Each part is moved first, and then ArrangeMinimalArea packs the parts together.
			foreach (FCGraph part in parts)
				MoveGraph(part, true);

			ArrangeMinimalArea();

			return parts;
		}

		internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy)
		{
			// Force all diagram links to be polylines because of the segment count.
			// Force all links to be non-dynamic because we will anchor them manually.
			foreach (DiagramLink l in diagram.Links)
			{
				l.Shape = LinkShape.Polyline;
				l.Dynamic = false;
			}

			// now we invoke Sync() in order to Update() each node in the graph and
			// to create the internal representation of the underlying diagram links.
			foreach (FCGraph part in subgraphs)
			{
				// Every part receives the same offset, so parts keep their relative placement.
				part.Offset = new PointF(dx, dy);
				part.Sync();
			}

			ArrangeDiagramFinalize(diagram, graph, subgraphs);
		}

		private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs)
		{
			// Only links that belong to arranged parts get anchoring updates; links ignored when
			// the graph was built are handled below.
			foreach (FCGraph part in subgraphs)
				foreach (AbstractFCLink l in part.Links)
				{
					DiagramLink dl = l.Owner as DiagramLink;
					if (dl == null) continue;

					UpdateLinkAnchoring(dl, true, false);
					dl.UpdateFromPoints();
				}

			// Ignored links took no part in the layout. Their points are rearranged with the
			// layout's Anchoring after the arranged links are done.
			foreach (AbstractFCLink l in graph.IgnoredLinks)
			{
				DiagramLink dl = l.Owner as DiagramLink;
				if (dl != null) dl.ArrangePoints(Anchoring);
			}

			ProcessRegisteredObjects();
			EndLayout(diagram);
		}

		internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
		{
			int subgraphsRunning = subgraphs.Length;

			foreach (FCGraph subgraph in subgraphs)
			{
				List<Animation> tracking = new List<Animation>();
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync(false, animationOptions, tracking);

				StartAnimations(tracking, () =>
				{
					// The links are made polylines and set non-dynamic before
					// updating, as ArrangeDiagram does for the non-animated path.
					foreach (AbstractFCLink l in subgraph.Links)
					{
						DiagramLink dl = l.Owner as DiagramLink;
						if (dl != null)
						{
							dl.Shape = LinkShape.Polyline;
							dl.Dynamic = false;
						}

						l.Update(dx, dy);
					}

					subgraphsRunning--;
					if (subgraphsRunning == 0)
					{
						ArrangeDiagramFinalize(diagram, graph, subgraphs);
					}
				});
			}

			if (subgraphs.Length == 0)
				ArrangeDiagramFinalize(diagram, graph, subgraphs);
		}

		private Obvebex.MindFusion.Layout.TriangularLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.TriangularLayout();
		}

		private Obvebex.MindFusion.Layout.TriangularLayoutInfo CreateLayoutInfo()
		{
			Obvebex.MindFusion.Layout.TriangularLayoutInfo info = new Obvebex.MindFusion.Layout.TriangularLayoutInfo();

			// The cast converts between the two Orientation types by underlying value, so their
			// members must correspond.
			info.Orientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
			info.BendNonplanarLinks = BendNonplanarLinks;
			info.GridSize = GridSize;

			return info;
		}

		/// <summary>
		/// Gets the name of the layout algorithm.
		/// </summary>
		/// <value>The name of the layout algorithm.</value>
		public override string Name
		{
			get
			{
				return "Triangular layout";
			}
		}

		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(5, 5); }
		}

		/// <summary>
		/// Gets or sets the orientation of the arranged graph.
		/// </summary>
		/// <value>One of <b>Orientation</b> values.</value>
		[Category("Settings")]
        [Description("The orientation of the arranged graph.")]
        [DefaultValue(typeof(Orientation), "Vertical")]
        public Orientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the intersecting links in a non-planar graphs 
		/// will be segmented and bended to improve presentation.
		/// </summary>
		/// <value>The default value is false.</value>
		[Category("Settings")]
        [Description("Specifies whether the intersecting links in a non-planar graphs will be segmented and bended to improve presentation.")]
        [DefaultValue(false)]
        public bool BendNonplanarLinks
		{
			get
			{
				return bendNonplanarLinks;
			}
			set
			{
				bendNonplanarLinks = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the virtual grid the layout will place vertices on.
		/// </summary>
		/// <value>The default value is 20.</value>
		[Category("Settings")]
        [Description("The size of the virtual grid the layout will place vertices on.")]
        [DefaultValue(20f)]
        public float GridSize
		{
			get
			{
				return gridSize;
			}
			set
			{
				gridSize = value;
			}
		}
	}
}
