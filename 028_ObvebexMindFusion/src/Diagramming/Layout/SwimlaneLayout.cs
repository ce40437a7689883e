using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming.Lanes;
using Obvebex.MindFusion.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Implements an algorithm which arranges nodes in lanes.
	/// </summary>
	/// <remarks>Diagram lanes must be initialized before calling
	/// <b>Layout</b> method of a <b>SwimlaneLayout</b> instance.</remarks>
	[ComVisible(true)]
	[ToolboxBitmap(typeof(SwimlaneLayout), @"Layout.SwimlaneLayout")]
    [Description("Implements an algorithm which arranges nodes in lanes.")]
	public class SwimlaneLayout : Layout
	{
		//iron swimlane - the wrapper object for the library
		private SwimlaneGridAdapter gridAdapter;

		//properties and defaults
		private Direction _direction;
		private Orientation _orientation;
		private ISwimlaneGrid _swimlaneGrid;
		private float _laneDistance;
		private float _nodeDistance;
		private bool _collapseEmptyLanes;
		private bool _compactNodes;
		private bool _keepLaneSizes;
		private bool _customSortOrder;

		/// <summary>
		/// Initializes a new instance of the SwimlaneLayout class.
		/// </summary>
		/// <remarks>Invokes the <see cref="Layout()"/> constructor.</remarks>
		public SwimlaneLayout()
		{
			_direction = Direction.Straight;
			_orientation = Orientation.Horizontal;
			_laneDistance = 20;
			_nodeDistance = 25;
			_collapseEmptyLanes = false;
			_compactNodes = true;
			_keepLaneSizes = false;
			_customSortOrder = false;
		}

		/// <summary>
		/// Arranges the whole graph in one pass without splitting it. The null result means
		/// ArrangeDiagram and ArrangeDiagramAnimated get no subgraphs and work on the full graph.
		/// </summary>
		internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
		{
			Obvebex.MindFusion.Layout.SwimlaneLayout iron = CreateLayout();
			// The async flag becomes delayGridResize, so during an asynchronous run lane grid
			// changes are queued in the adapter instead of being written to the grid at once.
			Obvebex.MindFusion.Layout.SwimlaneLayoutInfo info = CreateLayoutInfo(diagram, async);
			Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

			// Nodes and links are registered before arranging so that ProcessRegisteredObjects
			// handles them when the layout is finalized.
			RegisterNodes(graph);
			RegisterLinks(graph);

			iron.Arrange(graph, new FCGraphBuilder(diagram, false), info, progress);

			return null;
		}

		internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy)
		{
			// The offset is set before Sync so the positions written back to the diagram are
			// shifted by dx and dy.
			graph.Offset = new PointF(dx, dy);
			graph.Sync();
			ArrangeDiagramFinalize(diagram, graph);
		}

		private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph)
		{
			// Apply any lane grid changes queued during an asynchronous run.
			gridAdapter.ApplySize();
			// Update the anchoring of the links after the nodes have been arranged. This will
			// connect the links to the proper endpoints in the arranged diagram nodes.
			foreach (AbstractFCLink l in graph.Links)
			{
				DiagramLink dl = l.Owner as DiagramLink;
				if (dl == null) continue;

				// Anchoring is updated first so that UpdateFromPoints recomputes the link from the
				// re-anchored end points.
				UpdateLinkAnchoring(dl, true, true);
				dl.UpdateFromPoints();
			}

			// route all links using the layout's anchoring and restore the original value.
			Anchoring routingAnchoring = diagram.RoutingOptions.Anchoring;
			// The layout's Anchoring applies only to this routing call. The diagram's own routing
			// option is saved above and restored below, so later routing behaves as before.
			diagram.RoutingOptions.Anchoring = Anchoring;
			diagram.RouteAllLinks();
			diagram.RoutingOptions.Anchoring = routingAnchoring;

			// Registered objects are processed and EndLayout is called only after all links are
			// routed, as the final steps.
			ProcessRegisteredObjects();
			EndLayout(diagram);
		}

		/// <summary>
		/// Animated variant. Finalization is deferred until every animation produced by Sync has
		/// completed.
		/// </summary>
		internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
		{
			List<Animation> tracking = new List<Animation>();
			graph.Offset = new PointF(dx, dy);
			graph.Sync(false, animationOptions, tracking);

			// all animations in the collection must have stopped prior
			// to the execution of ArrangeDiagramFinalize method.
			StartAnimations(tracking, () =>
			{
				// Links are updated with the same dx and dy offset as the nodes before
				// anchoring and routing.
				foreach (AbstractFCLink l in graph.Links)
					l.Update(dx, dy);

				ArrangeDiagramFinalize(diagram, graph);
			});
		}

		private Obvebex.MindFusion.Layout.SwimlaneLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.SwimlaneLayout();
		}

		private Obvebex.MindFusion.Layout.SwimlaneLayoutInfo CreateLayoutInfo(Diagram diagram, bool delayGridResize)
		{
			Obvebex.MindFusion.Layout.SwimlaneLayoutInfo info = new Obvebex.MindFusion.Layout.SwimlaneLayoutInfo();

			// The cast converts between the two Orientation types by underlying value, so their
			// members must correspond.
			info.Orientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
			info.Direction = (Obvebex.MindFusion.Layout.Direction)Direction;
			// An explicitly set SwimlaneGrid takes precedence; otherwise the diagram's LaneGrid is
			// wrapped. A new adapter is created on each call, so assignments queued in an earlier
			// run are dropped.
			if (SwimlaneGrid != null)
				gridAdapter = new SwimlaneGridAdapter(SwimlaneGrid, delayGridResize);
			else
				gridAdapter = new SwimlaneGridAdapter(new LaneGrid(diagram.LaneGrid), delayGridResize);
			info.SwimlaneGrid = gridAdapter;
			info.LaneDistance = LaneDistance;
			info.NodeDistance = NodeDistance;
			// Margins come from the base Layout; the default for this layout is given by
			// DefaultMarginValue.
			info.Margins = Margins;
			info.CollapseEmptyLanes = CollapseEmptyLanes;
			info.CompactNodes = CompactNodes;
			info.KeepLaneSizes = KeepLaneSizes;
			info.CustomSortOrder = CustomSortOrder;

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
				return "Swimlane layout";
			}
		}

		/// <summary>
		/// The swimlane layout uses a 20 by 20 default margin, while the orthogonal and triangular
		/// layouts use 5 by 5.
		/// </summary>
		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(20, 20); }
		}

		/// <summary>
		/// Gets or sets the direction of the layout. 
		/// </summary>
		/// <value>One of <b>Direction</b> values.</value>
		[Category("Settings")]
        [Description("The direction of the layout.")]
        [DefaultValue(typeof(Direction), "Straight")]
        public Direction Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				_direction = value;
			}
		}

		/// <summary>
		/// Gets or sets the orientation of the layout. 
		/// </summary>
		/// <value>One of <b>Orientation</b> values.</value>
		[Category("Settings")]
        [Description("The orientation of the layout.")]
        [DefaultValue(typeof(Orientation), "Horizontal")]
        public Orientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				_orientation = value;
			}
		}

		/// <summary>
		/// Gets or sets the abstract representation of the lane grid being arranged. 
		/// </summary>
		/// <value>An instance which implements the <see cref="ISwimlaneGrid"/> interface.</value>
        [Browsable(false)]
		public ISwimlaneGrid SwimlaneGrid
		{
			get
			{
				return _swimlaneGrid;
			}
			set
			{
				_swimlaneGrid = value;
			}
		}

		/// <summary>
		/// Gets or sets the spacing between adjacent lanes in the final layout.
		/// </summary>
		/// <value>The default value is 20.</value>
		[Category("Settings")]
        [Description("The spacing between adjacent lanes in the final layout.")]
        [DefaultValue(20f)]
        public float LaneDistance
		{
			get
			{
				return _laneDistance;
			}
			set
			{
				_laneDistance = value;
			}
		}

		/// <summary>
		/// Gets or sets the spacing between adjacent nodes within a lane in the final layout.
		/// </summary>
		/// <value>The default value is 25.</value>
		[Category("Settings")]
        [Description("The spacing between adjacent nodes within a lane in the final layout.")]
        [DefaultValue(25f)]
        public float NodeDistance
		{
			get
			{
				return _nodeDistance;
			}
			set
			{
				_nodeDistance = value;
			}
		}

		/// <summary>
		/// Gets or sets whether lanes without associated nodes will shrink to zero size.
		/// </summary>
		/// <value>The default value is false.</value>
		[Category("Settings")]
        [Description("Specifies whether lanes without associated nodes will shrink to zero size.")]
        [DefaultValue(false)]
        public bool CollapseEmptyLanes
		{
			get
			{
				return _collapseEmptyLanes;
			}
			set
			{
				_collapseEmptyLanes = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the nodes within individual lanes are compacted.
		/// </summary>
		/// <value>The default value is true.</value>
		[Category("Settings")]
        [Description("Specifies whether the nodes within individual lanes are compacted.")]
        [DefaultValue(true)]
        public bool CompactNodes
		{
			get
			{
				return _compactNodes;
			}
			set
			{
				_compactNodes = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the layout will attempt to preserve
		/// the original sizes of the lanes in the supplied grid.
		/// </summary>
		/// <value>The default value is false.</value>
		[Category("Settings")]
        [Description("Specifies whether the layout will attempt to preserve the original sizes of the lanes in the supplied grid.")]
        [DefaultValue(false)]
        public bool KeepLaneSizes
		{
			get
			{
				return _keepLaneSizes;
			}
			set
			{
				_keepLaneSizes = value;
			}
		}

		/// <summary>
		/// Passed unchanged to SwimlaneLayoutInfo.CustomSortOrder.
		/// </summary>
		public bool CustomSortOrder
		{
			get
			{
				return _customSortOrder;
			}
			set
			{
				_customSortOrder = value;
			}
		}
	}

	/// <summary>
	/// Implements <b>ISwimlaneGrid</b> interface via <b>Diagramming.Lanes.Grid</b>
	/// </summary>
	public class LaneGrid : ISwimlaneGrid
	{
		/// <summary>
		/// May be null. In that case every setter does nothing and every getter returns 0.
		/// </summary>
		private Obvebex.MindFusion.Diagramming.Lanes.Grid grid;

		/// <summary>
		/// Initializes a new instance of LaneGrid
		/// </summary>
		public LaneGrid(Obvebex.MindFusion.Diagramming.Lanes.Grid grid)
		{
			this.grid = grid;
		}

		#region ISwimlaneGrid implementation
		public void SetRowCount(int value)
		{
			if (grid != null) grid.RowCount = value;
		}

		public void SetColumnCount(int value)
		{
			if (grid != null) grid.ColumnCount = value;
		}

		public int GetRowCount()
		{
			if (grid != null) return grid.RowCount;
			else return 0;
		}

		public int GetColumnCount()
		{
			if (grid != null) return grid.ColumnCount;
			else return 0;
		}

		public void SetRowHeight(int index, float value)
		{
			// The index is not checked here; an out-of-range value fails in the RowHeaders
			// indexer.
			if (grid != null) grid.RowHeaders[index].Height = value;
		}

		public void SetColumnWidth(int index, float value)
		{
			if (grid != null) grid.ColumnHeaders[index].Width = value;
		}

		public float GetRowHeight(int index)
		{
			if (grid != null) return grid.RowHeaders[index].Height;
			else return 0;
		}

		public float GetColumnWidth(int index)
		{
			if (grid != null) return grid.ColumnHeaders[index].Width;
			else return 0;
		}

		public void SetLeftMargin(float value)
		{
			// The value passed in includes the row header width. For example, a value of 30 with a
			// header 10 wide gives LeftMargin 20.
			if (grid != null) grid.LeftMargin = value - grid.GetRowHeaderBounds().Width;
		}

		public void SetTopMargin(float value)
		{
			// The column header height is subtracted in the same way. For example, a value of 25
			// with a header 5 high gives TopMargin 20.
			if (grid != null) grid.TopMargin = value - grid.GetColumnHeaderBounds().Height;
		}
		#endregion
	}

	/// <summary>
	/// Forwards ISwimlaneGrid calls to the diagramming grid. When delayResize is set, setters are
	/// recorded as actions and getters still read the current, unchanged grid.
	/// </summary>
	internal class SwimlaneGridAdapter : Obvebex.MindFusion.Layout.ISwimlaneGrid
	{
		private ISwimlaneGrid fcgrid;
		private bool delayResize;
		private List<System.Action> delayedAssignments;

		public SwimlaneGridAdapter(ISwimlaneGrid grid, bool delayResize)
		{
			this.fcgrid = grid;
			this.delayResize = delayResize;
			this.delayedAssignments = new List<System.Action>();
		}

		#region ISwimlaneGrid implementation
		public void SetRowCount(int value)
		{
			// The lambda captures value, so the count passed now is the one applied later.
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetRowCount(value));
			else
				fcgrid.SetRowCount(value);
		}

		public void SetColumnCount(int value)
		{
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetColumnCount(value));
			else
				fcgrid.SetColumnCount(value);
		}

		public int GetRowCount()
		{
			return fcgrid.GetRowCount();
		}

		public int GetColumnCount()
		{
			return fcgrid.GetColumnCount();
		}

		public void SetRowHeight(int index, float value)
		{
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetRowHeight(index, value));
			else
				fcgrid.SetRowHeight(index, value);
		}

		public void SetColumnWidth(int index, float value)
		{
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetColumnWidth(index, value));
			else
				fcgrid.SetColumnWidth(index, value);
		}

		public float GetRowHeight(int index)
		{
			return fcgrid.GetRowHeight(index);
		}

		public float GetColumnWidth(int index)
		{
			return fcgrid.GetColumnWidth(index);
		}

		public void SetLeftMargin(float value)
		{
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetLeftMargin(value));
			else
				fcgrid.SetLeftMargin(value);
		}

		public void SetTopMargin(float value)
		{
			if (delayResize)
				delayedAssignments.Add(() => fcgrid.SetTopMargin(value));
			else
				fcgrid.SetTopMargin(value);
		}
		#endregion

		/// <summary>
		/// Replays queued assignments in the order they were recorded, for example a row count
		/// before the row heights that depend on it. The list is not cleared, so a second call
		/// applies them again.
		/// </summary>
		internal void ApplySize()
		{
			foreach (var action in delayedAssignments)
				action();
		}
	}
}
