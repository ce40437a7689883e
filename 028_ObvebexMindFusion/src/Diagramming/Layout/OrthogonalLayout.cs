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
	/// Implements an orthogonal graph layout algorithm.
	/// </summary>
	[ComVisible(true)]
	[ToolboxBitmap(typeof(OrthogonalLayout), @"Layout.OrthogonalLayout")]
    [Description("Implements an orthogonal graph layout algorithm.")]
	public class OrthogonalLayout : Layout
	{
		private bool refine;
		private bool directed;
		private float padding;
		private float minLaneSize;
		private bool minimizeLinkBends;

		/// <summary>
		/// Initializes a new instance of the OrthogonalLayout class.
		/// </summary>
		/// <remarks>Invokes the <see cref="Layout()"/> constructor.</remarks>
		public OrthogonalLayout()
		{
			directed = false;
			refine = true;
			padding = 15;
			minLaneSize = 10;
			minimizeLinkBends = true;
		}

		internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
		{
			return new FCGraph(diagram, items, KeepGroupLayout, true, true, true, true);
		}

		internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
		{
			// The graph is split into parts that are arranged separately. Every part is registered
			// so that all of its nodes and links are processed at finalization.
			Obvebex.MindFusion.Layout.IGraph[] parts = Split(graph, diagram, true, false);
			foreach (FCGraph part in parts)
			{
				RegisterNodes(part);
				RegisterLinks(part);
			}

			Obvebex.MindFusion.Layout.OrthogonalLayout iron = CreateLayout();
			Obvebex.MindFusion.Layout.OrthogonalLayoutInfo info = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

			// Parts with fewer than three nodes bypass the algorithm and are stacked vertically.
			// Each step is the padding plus the first node's height; for example, padding 15 and a
			// height of 40 give 55.
			foreach (FCGraph part in parts)
				if (part.Nodes.Count >= 3)
					iron.Arrange(part, info, progress);
				else
					ArrangeSimple(part, Obvebex.MindFusion.Layout.Orientation.Vertical, info.Padding + part.Nodes[0].Bounds.Height);

			// Each part is moved first, and then ArrangeMinimalArea packs the parts together.
			foreach (FCGraph part in parts)
				MoveGraph(part, true);

			ArrangeMinimalArea();

			return parts;
		}

		internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy)
		{
			// Force all diagram links to be polylines because of the segment count.
			// Force all links to be non-dynamic to prevent moving an end point to a 
			// different segment due to a new reference.
			foreach (DiagramLink l in diagram.Links)
			{
				l.Shape = LinkShape.Polyline;
				l.Dynamic = false;
			}

			foreach (FCGraph part in subgraphs)
			{
				// Every part receives the same offset, so parts keep their relative placement from
				// ArrangeMinimalArea.
				part.Offset = new PointF(dx, dy);
				part.Sync();
			}

			ArrangeDiagramFinalize(diagram, graph, subgraphs);
		}

		private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs)
		{
			// Watch out for repeating link reference.
			PullApartRepeatingLinks(graph);

			ProcessRegisteredObjects();
			EndLayout(diagram);
		}

		/// <summary>
		/// Counting happens on two levels. A subgraph is counted as done once its own animations
		/// have all completed, and finalization runs only after every subgraph is done. The link
		/// shape and Dynamic flags are applied then, to that subgraph's links only.
		/// </summary>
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

		private Obvebex.MindFusion.Layout.OrthogonalLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.OrthogonalLayout();
		}

		private Obvebex.MindFusion.Layout.OrthogonalLayoutInfo CreateLayoutInfo()
		{
			Obvebex.MindFusion.Layout.OrthogonalLayoutInfo info = new Obvebex.MindFusion.Layout.OrthogonalLayoutInfo();

			info.Margins = Margins;
			info.Directed = Directed;
			info.Refine = Refine;
			info.Padding = Padding;
			info.MinLaneSize = MinLaneSize;
			info.MinimizeLinkBends = MinimizeLinkBends;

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
				return "Orthogonal layout";
			}
		}

		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(5, 5); }
		}

		/// <summary>
		/// Gets or sets whether the graph being laid out is directed.
		/// </summary>
		/// <value>The default value is false.</value>
		[Category("Settings")]
        [Description("Specifies whether the graph being laid out is directed.")]
        [DefaultValue(false)]
        public bool Directed
		{
			get
			{
				return directed;
			}
			set
			{
				directed = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to refine the layout.
		/// </summary>
		/// <value>The default value is true.</value>
		[Category("Settings")]
        [Description("Specifies whether to refine the layout.")]
        [DefaultValue(true)]
        public bool Refine
		{
			get
			{
				return refine;
			}
			set
			{
				refine = value;
			}
		}

		/// <summary>
		/// Gets or sets how much space to leave between nodes in adjacent lanes.
		/// </summary>
		/// <value>The default value is 15.</value>
		[Category("Settings")]
        [Description("Specifies how much space to leave between nodes in adjacent lanes.")]
        [DefaultValue(15f)]
        public float Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum size of a lane.
		/// </summary>
		/// <value>The default value is 10.</value>
		[Category("Settings")]
        [Description("Specifies the minimum size of a lane.")]
        [DefaultValue(10f)]
        public float MinLaneSize
		{
			get
			{
				return minLaneSize;
			}
			set
			{
				minLaneSize = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the layout should attempt to minimize link bending.
		/// </summary>
		/// <value>The default value is true.</value>
		[Category("Settings")]
        [Description("Specifies whether the layout should attempt to minimize link bending.")]
        [DefaultValue(true)]
        public bool MinimizeLinkBends
		{
			get
			{
				return minimizeLinkBends;
			}
			set
			{
				minimizeLinkBends = value;
			}
		}
	}
}
