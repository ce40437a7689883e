using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Animations;


using DrawingToolbox = System.Drawing.ToolboxBitmapAttribute;
using DesignerSerialization = System.ComponentModel.DesignerSerializationVisibility;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Defines the configurable aspects of the orthogonal routing algorithm.
	/// </summary>
	/// <remarks>
	/// You can use OrthogonalRouterInfo to pass parameters to the <see cref="Layout.Arrange(Diagram)"/> method.
	/// </remarks>
	/// <seealso cref="Layout.Arrange(Diagram)"/>
	/// <seealso cref="IGraph"/>
	/// <seealso cref="INode"/>
	/// <seealso cref="ILink"/>
	[ComVisible(true)]
	[DrawingToolbox(typeof(OrthogonalRouter), "Layout.OrthogonalRouter")]
	[Description("Implements an orthogonal link routing algorithm.")]
	public class OrthogonalRouter : Layout
	{
		public OrthogonalRouter()
		{
			_gridSize = 100;
			_bendDistance = 0f;
			_baseLayout = Obvebex.MindFusion.Layout.BaseLayout.Custom;

			_splitGraph = true;
			_orientation = Obvebex.MindFusion.Diagramming.Layout.Orientation.Vertical;
			_direction = Obvebex.MindFusion.Diagramming.Layout.Direction.Straight;
			_layerDistance = 25f;
			_nodeDistance = 20f;
			_putEndPointsAtNodeBorders = false;

			_startOrientation = Diagramming.Orientation.Auto;
			_endOrientation = Diagramming.Orientation.Auto;
		}

		private Obvebex.MindFusion.Layout.BaseLayout _baseLayout;
		private float _bendDistance;
		private float _gridSize;
		private int _randomSeed = 0;
        
		private bool _splitGraph;
		private Orientation _orientation;
		private Direction _direction;
		private float _layerDistance;
		private float _nodeDistance;
		private bool _putEndPointsAtNodeBorders;
		private Diagramming.Orientation _startOrientation;
		private Diagramming.Orientation _endOrientation;
        
		/// <summary>
		/// Two passes. First each subgraph is routed and synced, with link orientation recorded.
		/// Then the whole item set is routed again as one graph using the diagram's routing
		/// options.
		/// </summary>
		internal override bool ArrangeCore(Diagram diagram,
										  DiagramItemCollection items,
										  float dx, float dy)
		{
			StartLayout(diagram);
			FCGraph graph = BuildGraph(diagram, items);

			// With a Custom base layout the graph is never split, whatever SplitGraph says, so the
			// subgraph pass sees the whole graph at once.
			bool splitGraph = _splitGraph && !(_baseLayout == Obvebex.MindFusion.Layout.BaseLayout.Custom);
			Obvebex.MindFusion.Layout.IGraph[] subgraphs = Split(graph, diagram, splitGraph, false);

			Obvebex.MindFusion.Layout.OrthogonalRouter	orLayout = CreateLayout();
			Obvebex.MindFusion.Layout.OrthogonalRouterInfo orInfo = CreateLayoutInfo();
			Obvebex.MindFusion.Layout.LayoutProgress del = CreateProgressDelegate();

			// Registration of every subgraph happens before routing, so ProcessRegisteredObjects
			// covers them all.
			foreach (FCGraph subGraph in subgraphs)
			{
				RegisterNodes(subGraph);
				RegisterLinks(subGraph);
			}

			foreach (FCGraph fGraph in subgraphs)
			{
				// In Keep mode, point arrangement is suppressed while routing so that existing
				// anchor points are not recalculated. The flag is static and is cleared at the end
				// of each iteration. If Arrange throws, it stays set.
				if (Anchoring == Diagramming.Anchoring.Keep)
				{
					FCLink.SuppressArrangePoints = true;
					orLayout.Arrange(fGraph, orInfo, _baseLayout, null, true);
				}
				else
				{
					orLayout.Arrange(fGraph, orInfo, _baseLayout, null, false);
					// Without Keep, links are reset to a single polyline segment so that earlier
					// bends do not carry into the final routing pass.
					ResetLinkStyle(fGraph);
				}

				fGraph.Sync();	

				foreach (AbstractFCLink link in fGraph.Links)
					SetLinkCascadingOrientation(link, true, true);

				FCLink.SuppressArrangePoints = false;
			}

			// A second graph is built over the same items for the full-diagram routing pass.
			FCGraph fDiag = new FCGraph(diagram, items, true, false, false);
			if (Anchoring == Diagramming.Anchoring.Keep)
			{
				// The diagram's anchoring is switched to Ignore only for this call, so the fixed
				// ends given by SetOrthogonalFixEnds are not overridden. It is restored
				// afterwards, but not if Arrange throws.
				Diagramming.Anchoring anchoring = diagram.RoutingOptions.Anchoring;
				diagram.RoutingOptions.Anchoring = Diagramming.Anchoring.Ignore;
				orLayout.Arrange(fDiag, orInfo, _baseLayout, true, diagram.RoutingOptions, new Obvebex.MindFusion.Layout.ProcessLink(Layout.SetOrthogonalFixEnds));
				diagram.RoutingOptions.Anchoring = anchoring;
			}
			else
			{
				orLayout.Arrange(fDiag, orInfo, _baseLayout, false, diagram.RoutingOptions, new Obvebex.MindFusion.Layout.ProcessLink(Layout.SetOrthogonal));
				// Links with IgnoreLayout are skipped, so their endpoints remain where they were.
				if (_putEndPointsAtNodeBorders)
					foreach (DiagramLink link in diagram.Links)
						if (!link.IgnoreLayout)
							Layout.PutEndsAtNodeBorders(link);
			}
			fDiag.Sync();
			foreach (AbstractFCLink link in fDiag.Links)
				SetLinkCascadingOrientation(link, false, true);

			ProcessRegisteredObjects();
			EndLayout(diagram);
			return true;
		}

		/// <summary>
		/// duration and the animation settings are ignored, and no animations are created; the
		/// result equals ArrangeCore.
		/// </summary>
		internal override bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, AnimationType animationType, EasingType easingType, float dx, float dy)
		{
			// Animation is not possible for orthogonal router, it just arranges all links at once
			return ArrangeCore(diagram, items, dx, dy);
		}

		/// <summary>
		/// Runs synchronously on the calling thread despite the async signature. The Task is
		/// already complete when returned.
		/// </summary>
		internal override async Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items, float dx = 0, float dy = 0)
		{
			// Asynchronicity is not possible for orthogonal router, it just arranges all links at once
			return ArrangeCore(diagram, items, dx, dy);
		}

		private Obvebex.MindFusion.Layout.OrthogonalRouter CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.OrthogonalRouter();
		}

		/// <summary>
		/// Direction and Orientation are cast straight to the core enums, so both pairs of enums
		/// must keep matching underlying values. PutEndPointsAtNodeBorders is handled here rather
		/// than passed to the info.
		/// </summary>
		private Obvebex.MindFusion.Layout.OrthogonalRouterInfo CreateLayoutInfo()
		{
			var info = new Obvebex.MindFusion.Layout.OrthogonalRouterInfo();

			info.GridSize = GridSize;
			info.BendDistance = BendDistance;
			info.Margins = Margins;

			info.NodeDistance = NodeDistance;
			info.LayerDistance = LayerDistance;
			info.GraphDirection = (Obvebex.MindFusion.Layout.Direction)Direction;
			info.GraphOrientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
			info.RandomSeed = RandomSeed;
			info.StartOrientation = StartOrientation;
			info.EndOrientation = EndOrientation;

			return info;
		}

		/// <summary>
		/// Only DiagramLink owners are changed; links with any other owner are skipped.
		/// </summary>
		private void ResetLinkStyle(FCGraph fGraph)
		{
			foreach (AbstractFCLink link in fGraph.Links)
			{
				DiagramLink dLink = link.Owner as DiagramLink;
				if (dLink == null) continue;
                
				dLink.Shape = LinkShape.Polyline;
				dLink.SegmentCount = 1;
				// Intersections are recalculated because the shape change alters the link's path.
				dLink.UpdateIntersections();
			}
		}

		public override string Name
		{
			get { return "Orthogonal router"; }
		}

		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(10, 10); }
		}

		/// <summary>
		/// Gets or sets how far from its adjacent node a link should bend.
		/// </summary>
		/// <seealso cref="GridSize"/>
		/// <seealso cref="OrthogonalLinkInfo"/>
		[Category("Settings")]
		[Description("Gets or sets how far from its adjacent node a link should bend.")]
		[DefaultValue(typeof(float), "0")]
		public float BendDistance
		{
			get { return _bendDistance; }
			set { _bendDistance = value; }
		}

		/// <summary>
		/// Gets or sets the distance between adjacent grid points when BaseLayout is set to Grid.
		/// </summary>
		/// <seealso cref="BendDistance"/>
		/// <seealso cref="OrthogonalLinkInfo"/>
		[Category("Settings")]
		[Description("The distance between adjacent grid points when BaseLayout is set to Grid.")]
		[DefaultValue(100f)]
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
		/// Gets or sets the orientation of the arranged diagram when BaseLayout is set to Layered.
		/// </summary>
		[Category("Settings")]
		[Description("The orientation of the arranged diagram when BaseLayout is set to Layered.")]
		[DefaultValue(typeof(Orientation), "Vertical")]
		public Orientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		/// <summary>
		/// Gets or sets the direction of the arranged diagram when BaseLayout is set to Layered.
		/// </summary>
		[Category("Settings")]
		[Description("The direction of the arranged diagram when BaseLayout is set to Layered.")]
		[DefaultValue(typeof(Direction), "Straight")]
		public Direction Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		/// <summary>
		/// Gets or sets the desired distance between layer axis lines.
		/// </summary>
		[Category("Settings")]
		[Description("The desired distance between layer axis lines.")]
		[DefaultValue(25f)] 
		public float LayerDistance
		{
			get { return _layerDistance; }
			set { _layerDistance = value; }
		}

		/// <summary>
		/// Gets or sets the desired distance between adjacent nodes in a layer.
		/// </summary>
		[Category("Settings")]
		[Description("The desired distance between adjacent nodes in a layer.")]
		[DefaultValue(20f)]
		public float NodeDistance
		{
			get { return _nodeDistance; }
			set { _nodeDistance = value; }
		}

		/// <summary>
		/// Specifies whether the end points of a link should be placed at the outlines of the nodes connected by that link.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether the end points of a link should be placed at the outlines of the nodes connected by that link.")]
		[DefaultValue(false)]
		public bool PutEndPointsAtNodeBorders
		{
			get { return _putEndPointsAtNodeBorders; }
			set { _putEndPointsAtNodeBorders = value; }
		}

		/// <summary>
		/// Specifies the orientation of the first segment in a route.
		/// </summary>
		/// <remarks>
		/// If this property is set to Auto, the orientation will be automatically selected.
		/// </remarks>
		[Description("Specifies the orientation of the first segment in a route.")]
		[DefaultValue(typeof(Obvebex.MindFusion.Diagramming.Orientation), "Auto")]
		public Obvebex.MindFusion.Diagramming.Orientation StartOrientation
		{
			get { return _startOrientation; }
			set { _startOrientation = value; }
		}

		/// <summary>
		/// Specifies the orientation of the last segment in a route.
		/// </summary>
		/// <remarks>
		/// If this property is set to Auto, the orientation will be automatically selected.
		/// </remarks>
		[Description("Specifies the orientation of the last segment in a route.")]
		[DefaultValue(typeof(Obvebex.MindFusion.Diagramming.Orientation), "Auto")]
		public Obvebex.MindFusion.Diagramming.Orientation EndOrientation
		{
			get { return _endOrientation; }
			set { _endOrientation = value; }
		}
	}
}
