/*
 * Adapts the core simulated annealing engine to diagram items. BeginArrange builds a graph from
 * the items and splits it into subgraphs. It filters the subgraphs by Root when that node is found
 * in the graph. It then begins one core layout per subgraph, sharing a single settings object and
 * progress delegate. Iterate and the ArrangeCore variants run the core iterations, place the
 * subgraphs next to each other and write positions back through SyncDiagram, which closes the
 * session opened by StartLayout. Calls must come in the order BeginArrange, Iterate, EndArrange,
 * because Iterate and EndArrange read the fields BeginArrange fills.
 */
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Layout;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Implements a simulated annealing graph layout algorithm.
	/// </summary>
	[ComVisibleAttribute(true), ToolboxBitmap(typeof(AnnealLayout), "Layout.AnnealLayout"),
	Description("Implements a simulated annealing graph layout algorithm.")]
	public class AnnealLayout : Layout
	{
		public AnnealLayout() 
		{
		}

		/// <summary>
		/// Set by BeginArrangeCore or ArrangeCoreAsync; every later StartLayout, EndLayout and sync
		/// call targets this diagram, so Iterate before BeginArrange has nothing to work on.
		/// </summary>
		private Diagram _diagram;
		private FCGraph _graph;
		private DiagramNode _root = null;
		private INode _rootNode;
		/// <summary>
		/// Filled by BeginArrangeGraphs; each entry is also a key in _layouts, and every loop below
		/// walks this array in the same order.
		/// </summary>
		private IGraph[] _subgraphs;
		/// <summary>
		/// Maps each subgraph to its own core AnnealLayout instance, so the per-subgraph state
		/// survives between Iterate calls.
		/// </summary>
		private Hashtable _layouts;
		private Obvebex.MindFusion.Layout.LayoutProgress _progress;

		/// <summary>
		/// One info object is handed to every core layout, so all subgraphs run with the same
		/// settings, and EndArrange reads the gathered statistics from it.
		/// </summary>
		private AnnealLayoutInfo _info;

		// layout params

		private double
			distributionFactor = 40000,
			boundaryFactor = 3000,
			linkLengthFactor = 0.25,
			nodeLinkDistFactor = 20000,
			crossingLinksCost = 120000,
			nodeLinkCrossingCost = 15000,
			_temperature = 40,
			_temperatureScale = 0.75;

		/// <summary>
		/// The full run covers IterationsPerStage × Stages iterations, for example 50 × 15 = 750
		/// with the defaults.
		/// </summary>
		private int
			_iterationsPerStage = 50,
			_stages = 15;

		private bool
			approximateLinkLength = true;

		/// <summary>
		/// Stays Empty unless set in code, and is copied into the info object as is.
		/// </summary>
		private RectangleF
			layoutArea = RectangleF.Empty;

		private float
			widthHeightRatio = 1.0f;

		private bool
			randomize = true;

		private bool
			gatherStatistics = false;

		private AnnealLayoutStatistics
			statistics;

		private bool _splitGraph = false;

		/// <summary>
		/// Begins the layout process by constructing internal data structure,
		/// but does not run the iterations.
		/// </summary>
		public bool BeginArrange(Diagram diagram, DiagramItemCollection items)
		{
			return BeginArrangeCore(diagram, items);
		}
		/// <summary>
		/// The graph must exist before BeginArrangeGraphs, which splits and filters it.
		/// </summary>
		private bool BeginArrangeCore(Diagram diagram, DiagramItemCollection items)
		{
			_diagram = diagram;
			_graph = BuildGraph(_diagram, items);

			return BeginArrangeGraphs();
		}

		private bool BeginArrangeGraphs()
		{
			// A null Root, or one that is not part of the built graph, leaves _rootNode null, and
			// no filtering happens below.
			_rootNode = FindNode(_graph, _root);
			_subgraphs = Split(_graph, _diagram, _splitGraph, false);

			if (_rootNode != null)
				_subgraphs = Filter(_subgraphs, _rootNode);

			_layouts = new Hashtable();
			foreach (FCGraph g in _subgraphs)
				_layouts.Add(g, CreateLayout());

			// Created before the loop because each core BeginArrange receives both; values are
			// copied now, so property changes after this point do not reach a running layout.
			_info = CreateLayoutInfo();
			_progress = CreateProgressDelegate();

			bool result = true;
			foreach (FCGraph subgraph in _subgraphs)
			{
				var layout = _layouts[subgraph] as Obvebex.MindFusion.Layout.AnnealLayout;
				// The && short-circuits: once one subgraph fails to begin, BeginArrange is not
				// called on the ones after it, and the method returns false.
				result = result && layout.BeginArrange(subgraph, _info, _progress);
			}

			return result;
		}

		/// <summary>
		/// Executes specified number of iterations.
		/// </summary>
		public void Iterate(int iterationFrom, int iterationTo)
		{
			// A zero offset leaves the synced positions exactly where the core layouts put them.
			Iterate(iterationFrom, iterationTo, 0f, 0f);
		}

		/// <summary>
		/// Performs a part of the layout process, without reinitializing the data structure.
		/// </summary>
		internal void Iterate(int iterationFrom, int iterationTo, float dx, float dy)
		{
			// Opens the layout session that SyncDiagramFinalize closes with EndLayout, so each
			// Iterate is one complete start/end pair.
			StartLayout(_diagram);
			IterateGraphs(iterationFrom, iterationTo);
			SyncDiagram(dx, dy);
		}

		private void SyncDiagram(float dx, float dy)
		{
			foreach (FCGraph subgraph in _subgraphs)
			{
				// Every subgraph gets the same (dx, dy), so the whole arrangement shifts as one
				// block when it is synced.
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync();
			}

			SyncDiagramFinalize();
		}

		private void SyncDiagramFinalize()
		{
			foreach (FCGraph subgraph in _subgraphs)
				foreach (AbstractFCLink flink in subgraph.Links)
				{
					// Links whose owner is not a DiagramLink have nothing on the diagram to update
					// and are skipped.
					var dlink = flink.Owner as DiagramLink;
					if (dlink == null)
						continue;

					// Anchoring is recomputed first, so UpdateFromPoints rebuilds the link from
					// its final points.
					UpdateLinkAnchoring(dlink, false, false);

					dlink.UpdateFromPoints();
				}

			// Runs once, after all links are updated, and before EndLayout closes the session.
			ProcessRegisteredObjects();

			EndLayout(_diagram);
		}

		/// <summary>
		/// Performs the animated part of the layout process, without reinitializing the data structure.
		/// </summary>
		internal void IterateAnimated(int iterationFrom, int iterationTo, AnimationOptions options, float dx, float dy)
		{
			StartLayout(_diagram);
			IterateGraphs(iterationFrom, iterationTo);
			SyncDiagramAnimated(options, dx, dy);
		}

		private void SyncDiagramAnimated(AnimationOptions options, float dx, float dy)
		{
			// This counter is captured by every completion callback; each callback lowers it by
			// one, so with three subgraphs only the third callback finalizes.
			int subgraphsRunning = _subgraphs.Length;
			foreach (FCGraph subgraph in _subgraphs)
			{
				var animations = new List<Animation>();
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync(asynchronous: false, options, animations: animations);

				StartAnimations(animations, () =>
				{
					foreach (AbstractFCLink flink in subgraph.Links)
					{
						flink.Update(dx, dy);
					}

					// Only the last callback finalizes and calls EndArrange, which is why
					// ArrangeCoreAnimated returns without calling EndArrange itself.
					if (--subgraphsRunning == 0)
					{
						SyncDiagramFinalize();
						EndArrange();
					}
				});
			}
		}

		private void IterateGraphs(int iterationFrom, int iterationTo)
		{
			foreach (FCGraph subgraph in _subgraphs)
			{
				// Nodes and links of all subgraphs are registered before any core layout runs.
				RegisterNodes(subgraph);
				RegisterLinks(subgraph);
			}

			foreach (FCGraph subgraph in _subgraphs)
			{
				var layout = _layouts[subgraph] as Obvebex.MindFusion.Layout.AnnealLayout;
				layout.Iterate(iterationFrom, iterationTo);
			}

			// After each subgraph has its own arrangement, MoveGraph and ArrangeMinimalArea place
			// the subgraphs relative to each other.
			foreach (FCGraph subgraph in _subgraphs)
				MoveGraph(subgraph, true);

			ArrangeMinimalArea();
		}

		/// <summary>
		/// Ends the layout process started by BeginArrange.
		/// </summary>
		public void EndArrange()
		{
			foreach (FCGraph subgraph in _subgraphs)
			{
				var layout = _layouts[subgraph] as Obvebex.MindFusion.Layout.AnnealLayout;
				layout.EndArrange();
			}

			// Statistics keep the value from the last EndArrange that ran with GatherStatistics
			// on.
			if (gatherStatistics)
				statistics = _info.Statistics;
		}

		internal override bool ArrangeCore(Diagram diagram, DiagramItemCollection items, float dx, float dy)
		{
			if (!BeginArrangeCore(diagram, items))
				return false;

			// Runs the whole schedule in one call, from iteration 0 up to IterationsPerStage ×
			// Stages.
			Iterate(0, _info.IterationsPerStage * _info.Stages, dx, dy);
			EndArrange();

			return true;
		}

		internal override bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, AnimationType animationType, EasingType easingType, float dx, float dy)
		{
			if (!BeginArrangeCore(diagram, items))
				return false;

			var options = new AnimationOptions() { Duration = duration, AnimationType = animationType, EasingType = easingType };
			IterateAnimated(0, _info.IterationsPerStage * _info.Stages, options, dx, dy);

			return true;
		}

		internal async override Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items, float dx = 0, float dy = 0)
        {
			// StartLayout runs here on the calling thread, because ArrangeGraphs goes straight to
			// IterateGraphs and does not open a session itself.
			_diagram = diagram;

			StartLayout(diagram);
			_graph = BuildGraph(_diagram, items);

			// Beginning and iterating run on a pool thread; syncing back to the diagram happens
			// after the await.
			if (!await Task.Run(() => ArrangeGraphs()))
			{
				// Closes the session opened above when a subgraph fails to begin.
				EndLayout(_diagram);
				return false;
			}

			SyncDiagram(dx, dy);

			EndArrange();

			return true;
		}

		private bool ArrangeGraphs()
        {
			if (!BeginArrangeGraphs())
				return false;
			IterateGraphs(0, _info.IterationsPerStage * _info.Stages);
			return true;
		}

		private Obvebex.MindFusion.Layout.AnnealLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.AnnealLayout();
		}

		/// <summary>
		/// Copies the current property values into a fresh info object; LinkLengthFactor and
		/// NodeLinkDistFactor map to the edge-named settings of the core engine.
		/// </summary>
		private AnnealLayoutInfo CreateLayoutInfo()
		{
			var info = new AnnealLayoutInfo();
			info.DistributionFactor = DistributionFactor;
			info.BoundaryFactor = BoundaryFactor;
			info.EdgeLengthFactor = LinkLengthFactor;
			info.NodeEdgeDistFactor = NodeLinkDistFactor;
			info.CrossingEdgesCost = CrossingLinksCost;
			info.NodeEdgeCrossingCost = nodeLinkCrossingCost;

			info.IterationsPerStage = IterationsPerStage;
			info.Stages = Stages;
			info.ApproximateLinkLength = ApproximateLinkLength;
			info.Temperature = InitialTemperature;
			info.TemperatureScale = TemperatureScale;
			info.LayoutArea = LayoutArea;
			info.WidthHeightRatio = WidthHeightRatio;
			info.Randomize = Randomize;
			info.GatherStatistics = gatherStatistics;
			return info;
		}

		/// <summary>
		/// Returns the name of the layout algorithm. Used by the diagram designer.
		/// </summary>
		public override string Name
		{
			get { return "Anneal layout"; }
		}

		/// <summary>
		/// Default layout margin value.
		/// </summary>
		protected internal override SizeF DefaultMarginValue
		{
			get { return new SizeF(5.0f, 5.0f); }
		}

		[DefaultValue(null), Browsable(false)]
		public DiagramNode Root
		{
			get { return _root; }
			set { _root = value; }
		}

		[Category("Settings"), DefaultValue(40000.0d)]
		public double DistributionFactor
		{
			get { return distributionFactor; }
			set { distributionFactor = value; }
		}

		[Category("Settings"), DefaultValue(3000.0d)]
		public double BoundaryFactor
		{
			get { return boundaryFactor; }
			set { boundaryFactor = value; }
		}

		[Category("Settings"), DefaultValue(0.25d)]
		public double LinkLengthFactor
		{
			get { return linkLengthFactor; }
			set { linkLengthFactor = value; }
		}

		[Category("Settings"), DefaultValue(120000.0d)]
		public double CrossingLinksCost
		{
			get { return crossingLinksCost; }
			set { crossingLinksCost = value; }
		}

		[Category("Settings"), DefaultValue(15000.0d)]
		public double NodeLinkCrossingCost
		{
			get { return nodeLinkCrossingCost; }
			set { nodeLinkCrossingCost = value; }
		}

		[Category("Settings"), DefaultValue(20000.0d)]
		public double NodeLinkDistFactor
		{
			get { return nodeLinkDistFactor; }
			set { nodeLinkDistFactor = value; }
		}

		/// <summary>
		/// Specifies the initial temperature used when the layout starts.
		/// </summary>
		[Category("Settings"), DefaultValue(40.0d)]
		public double InitialTemperature
		{
			get { return _temperature; }
			set { _temperature = value; }
		}

		/// <summary>
		/// Specifies the temperature scale factor.
		/// </summary>
		[Category("Settings"), DefaultValue(0.75d)]
		public double TemperatureScale
		{
			get { return _temperatureScale; }
			set { _temperatureScale = value; }
		}

		[Category("Settings"), DefaultValue(50)]
		public int IterationsPerStage
		{
			get { return _iterationsPerStage; }
			set { _iterationsPerStage = value; }
		}

		[Category("Settings"), DefaultValue(15)]
		public int Stages
		{
			get { return _stages; }
			set { _stages = value; }
		}

		[Category("Settings"), DefaultValue(true)]
		public bool ApproximateLinkLength
		{
			get { return approximateLinkLength; }
			set { approximateLinkLength = value; }
		}

		/// <summary>
		/// Hidden from the property grid and from designer serialization, so it can only be set in
		/// code.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RectangleF LayoutArea
		{
			get { return layoutArea; }
			set { layoutArea = value; }
		}

		[Category("Settings"), DefaultValue(typeof(float), "1.0")]
		public float WidthHeightRatio
		{
			get { return widthHeightRatio; }
			set { widthHeightRatio = value; }
		}

		[Category("Settings"), DefaultValue(true)]
		public bool Randomize
		{
			get { return randomize; }
			set { randomize = value; }
		}

		[Category("Settings"), 
		DefaultValue(false), 
		Description(
			"Specifies whether to split the graph to its interconnected subgraphs"
			+ " and arrange the subgraphs independently.")]
		public bool SplitGraph
		{
			get { return _splitGraph; }
			set { _splitGraph = value; }
		}

		/// <summary>
		/// Gets statistics produced by the layout algorithm.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AnnealLayoutStatistics Statistics
		{
			get { return statistics; }
		}

		/// <summary>
		/// Gets or sets whether the layout should gather statistics while running.
		/// </summary>
		[DefaultValue(false), Category("Settings"),
		Description("Specifies whether the layout should gather statistics while running.")]
		public bool GatherStatistics
		{
			get { return gatherStatistics; }
			set { gatherStatistics = value; }
		}
	}
}
