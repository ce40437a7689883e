using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Animations;
using DrawingToolbox = System.Drawing.ToolboxBitmapAttribute;
using DesignerSerialization = System.ComponentModel.DesignerSerializationVisibility;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Defines the configurable aspects of the grid layout algorithm.
	/// </summary>
	/// <remarks>
	/// You can use GridLayoutInfo to pass parameters to the <see cref="Layout.Arrange(Diagram)"/> method.
	/// </remarks>
	/// <seealso cref="Layout.Arrange(Diagram)"/>
	/// <seealso cref="IGraph"/>
	/// <seealso cref="INode"/>
	/// <seealso cref="ILink"/>
	[ComVisible(true)]
	[DrawingToolbox(typeof(GridLayout), "Layout.GridLayout")]
	[Description("Implements a grid graph layout algorithm.")]
	public class GridLayout : Layout
	{
		/// <summary>
		/// Defaults here must match the DefaultValue attributes on the matching properties, or the
		/// designer will serialize values that were never changed.
		/// </summary>
		public GridLayout()
		{
			_startNode = null;
			_endNode = null;
			_iterations = 3000;
			_gridSize = 25;
			_splitGraph = true;
			_timeLimit = 10000;
		}

		private DiagramNode _startNode;
		private DiagramNode _endNode;
		private int _iterations;
		private float _gridSize;
		private int _randomSeed = 0;

		private DiagramNode _root;
		private bool _splitGraph;

		private bool useLongestPath = true;
		private long _timeLimit;

		/// <summary>
		/// Splits the graph into subgraphs, optionally keeps only the one holding Root, and runs
		/// the grid algorithm on each. One layout object and one info object are reused for every
		/// subgraph, so any field set on the info carries over into the next iteration.
		/// </summary>
		internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
		{
			Obvebex.MindFusion.Layout.INode root = FindNode(graph, _root);
			Obvebex.MindFusion.Layout.IGraph[] subgraphs = Split(graph, diagram, _splitGraph, false);
			// A Root that is not in the graph yields null, and then every subgraph is arranged.
			if (root != null)
				subgraphs = Filter(subgraphs, root);

			// Nodes and links are registered before any arranging, so ProcessRegisteredObjects at
			// the end sees every item of every subgraph.
			foreach (FCGraph subGraph in subgraphs)
			{
				RegisterNodes(subGraph);
				RegisterLinks(subGraph);
			}

			Obvebex.MindFusion.Layout.GridLayout mLayout =	CreateLayout();
			Obvebex.MindFusion.Layout.GridLayoutInfo mInfo = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress del = CreateProgressDelegate();

			foreach (FCGraph fGraph in subgraphs)
			{
				// Repeats the Filter result as a guard, so only the component holding Root is
				// arranged.
				if (root != null)
				{
					if (!(fGraph.Nodes.Contains(root)))
						continue;
				}

				// StartNode and EndNode are looked up again in each subgraph. In a subgraph that
				// lacks one of them the lookup gives null, and the reset below clears both.
				if (_startNode != null)
					mInfo.StartNode = FindNode(fGraph, _startNode);
				if (_endNode != null)
					mInfo.EndNode = FindNode(fGraph, _endNode);

				// The start and end nodes are applied only as a pair. If one is missing, both are
				// cleared, so that half a pair never reaches the algorithm.
				if ((mInfo.StartNode == null) || (mInfo.EndNode == null))
				{
					mInfo.StartNode = null;
					mInfo.EndNode = null;
				}

				mLayout.Arrange(fGraph, mInfo, del);
			}

			// Runs only after every subgraph is arranged, so the subgraphs are moved and packed
			// together rather than one at a time.
			foreach (FCGraph fGraph in subgraphs)
				MoveGraph(fGraph, true);

			ArrangeMinimalArea();
			return subgraphs;
		}

		/// <summary>
		/// Applies the same offset to every subgraph and writes positions back at once; link
		/// finalization runs after all of them are synced.
		/// </summary>
		internal override void ArrangeDiagram(Diagram diagram, 
											 FCGraph graph,
											 Obvebex.MindFusion.Layout.IGraph[] subgraphs,
											 float dx, float dy)
		{
			foreach (FCGraph subgraph in subgraphs)
			{
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync();
			}

			ArrangeDiagramFinalize(diagram, graph, subgraphs);
		}

		/// <summary>
		/// Links are re-anchored and rebuilt from their points before RouteAllLinks, so routing
		/// starts from the new node positions. EndLayout comes last.
		/// </summary>
		private void ArrangeDiagramFinalize(Diagram diagram,
											 FCGraph graph,
											 Obvebex.MindFusion.Layout.IGraph[] subgraphs)
		{
			foreach (FCGraph subgraph in subgraphs)
				foreach (AbstractFCLink link in subgraph.Links)
				{
					DiagramLink diaLink = link.Owner as DiagramLink;
					if (diaLink == null) continue;

					UpdateLinkAnchoring(diaLink, false, false);
					diaLink.UpdateFromPoints();
				}

			diagram.RouteAllLinks();
			ProcessRegisteredObjects();
			EndLayout(diagram);
		}

		/// <summary>
		/// Finalization must wait until every animation of every subgraph has completed, so two
		/// counters are kept: one for the animations within a subgraph and one for the subgraphs.
		/// </summary>
		internal override void ArrangeDiagramAnimated(Diagram diagram,
													FCGraph graph,
													Obvebex.MindFusion.Layout.IGraph[] subgraphs,
													AnimationOptions animationOptions,
													float dx, float dy)
		{
			// Counts down once per subgraph, when that subgraph's last animation finishes.
			// Finalization runs when it reaches zero, or at once when there are no subgraphs.
			int subgraphsRunning = subgraphs.Length;
			if (subgraphsRunning == 0)
				ArrangeDiagramFinalize(diagram, graph, subgraphs);
			foreach (FCGraph subgraph in subgraphs)
			{
				List<Animation> animations = new List<Animation>();
				
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync(false, animationOptions, animations);

				StartAnimations(animations, () =>
				{
					foreach (AbstractFCLink link in subgraph.Links)
					{
						link.Update(dx, dy);
					}

					if (--subgraphsRunning == 0)
					{
						ArrangeDiagramFinalize(diagram, graph, subgraphs);
					}
				});
			}
		}

		private Obvebex.MindFusion.Layout.GridLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.GridLayout();
		}

		/// <summary>
		/// Copies the designer-facing settings into a fresh info object, so later property changes
		/// do not affect an info already built.
		/// </summary>
		private Obvebex.MindFusion.Layout.GridLayoutInfo CreateLayoutInfo()
		{
			var info = new Obvebex.MindFusion.Layout.GridLayoutInfo();

			info.GridSize = GridSize;
			info.Iterations = Iterations;
			info.Margins = Margins;
			info.RandomSeed = RandomSeed;
			info.UseLongestPath = UseLongestPath;
			info.TimeLimit = TimeLimit;

			return info;
		}

		public override string Name
		{
			get { return "Grid layout"; }
		}

		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(10, 10); }
		}

		/// <summary>
		/// Gets or sets the node from which the graph traversal will start.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerialization.Hidden)]
		public DiagramNode StartNode
		{
			get { return _startNode; }
			set { _startNode = value; }
		}
		
		/// <summary>
		/// Gets or sets the node where the graph traversal will be terminated.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerialization.Hidden)]
		public DiagramNode EndNode
		{
			get { return _endNode; }
			set { _endNode = value; }
		}

		/// <summary>
		/// Gets or sets the number iterations that should be performed.
		/// </summary>
		[Category("Settings")]
		[Description("The number iterations that should be performed.")]
		[DefaultValue(3000)]
		public int Iterations
		{
			get { return _iterations; }
			set { _iterations = value; }
		}

		/// <summary>
		/// Gets or sets the size of the virtual grid where nodes are placed.
		/// </summary>
		[Category("Settings")]
		[Description("The size of the virtual grid where nodes are placed.")]
		[DefaultValue(25f)]
		public float GridSize
		{
			get { return _gridSize; }
			set { _gridSize = value; }
		}

		/// <summary>
		/// Gets or sets the random seed used to initialize the PRNG prior to arranging the diagram.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(0)]
		public int RandomSeed
		{
			get { return _randomSeed; }
			set { _randomSeed = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether the algorithm is applied
		/// to the whole diagram or to each subgraph independently.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to split the graph to its interconnected subgraphs and arrange the subgraphs independently.")]
		[DefaultValue(true)]
		public bool SplitGraph
		{
			get { return _splitGraph; }
			set { _splitGraph = value; }
		}

		/// <summary>
		/// Specifies the node to arrange. 
		/// </summary>
		/// <remarks>
		/// If this property is <b>null</b>, all nodes are arranged. Arranging a node means arranging 
		/// all the nodes in the same connected component, since grid layout arranges connected components 
		/// as a whole.
		/// </remarks>
		/// <example>
		/// <para>
		/// The following code segment demonstrates how to use this property to move a single node.
		/// </para>
		/// <code>
		/// // Move node to bottom right: create a 500 x 500 area below it
		/// node.Translate(node.Width * 2, node.Height * 2);
		/// node.Size = new SizeF(node.Width * 4, node.Height * 4);
		/// 
		/// // Create a grid layout that will only arrange this node
		/// GridLayout gridLayout = new GridLayout();
		/// gridLayout.Root = node;						
		/// 
		/// // Arrange node, but make sure it remains inside its area
		/// gridLayout.Options = LayoutOptions.KeepInsideBounds;
		///	diagram.ResizeToFitItems(0);
		///	gridLayout.Arrange(diagram);
		/// </code>
		/// </example>
		/// <seealso cref="SplitGraph"/>
		[Browsable(false)]
		[DefaultValue(null)]
		public DiagramNode Root
		{
			get { return _root; }
			set { _root = value; }
		}

		/// <summary>
		/// Gets or sets a flag specifying whether to arrange nodes using the longest path in the graph as the main diagonal in the grid.
		/// </summary>
		[Category("Settings")]
		[Description("A flag specifying whether to arrange nodes using the longest path in the graph as the main diagonal in the grid.")]
		[DefaultValue(true)]
		public bool UseLongestPath
		{
			get { return useLongestPath; }
			set { useLongestPath = value; }
		}

		/// <summary>
		/// Gets or sets a time-out value for the path-finding part of the grid layout algorithm.
		/// </summary>
		[Category("Settings")]
		[Description("A time-out value for the path-finding part of the grid layout algorithm.")]
		[DefaultValue(10000L)]
		public long TimeLimit
		{
			get { return _timeLimit; }
			set { _timeLimit = value; }
		}
	}
}
