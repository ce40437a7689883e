/*
 * Adapts the core spring-embedder engine, in 2D or, with Layout3D, on a 3D surface, to diagram
 * items. BeginArrange fills a shared settings object and progress delegate, builds the graph and
 * splits it into subgraphs. It begins one core layout per subgraph, and Iterate then runs them,
 * places the subgraphs and syncs positions back to the diagram. With LinkType Rounded, a
 * straight-link helper layout arranges the items first. This layout then runs a short pass with
 * smaller node distance over single-segment Bezier links. Animated runs delay the final link
 * update and EndArrange until the completion callbacks of all subgraphs have run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Layout.Layout3D;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Implements the Spring-Embedder graph layout algorithm.
    /// </summary>
    [ComVisibleAttribute(true), ToolboxBitmap(typeof(SpringLayout), "Layout.SpringLayout"),
    Description("Implements the Spring-Embedder graph layout algorithm.")]
    public class SpringLayout : Layout
    {
        /// <summary>
        /// The field initializers repeat the values the constructors assign, so each constructor
        /// starts from the same defaults.
        /// </summary>
        private int _iterationCount = 200;
        private float _nodeDistance = 30f;
        private bool _minimizeCrossings = true;
        private bool _enableClusters = false;
        private bool _use3D = false;
        private Surface _surface;
        private double _repulsionFactor = 150;
        /// <summary>
        /// True by default here, so unconnected parts are split and arranged independently unless
        /// turned off.
        /// </summary>
        private bool _splitGraph = true;
        private int _randomSeed = 0;
        private DiagramNode _root = null;
        private bool randomize = false;
        private RectangleF layoutArea = RectangleF.Empty;
        private SpringLayoutMethod layoutMethod = SpringLayoutMethod.FruchtermanReingold;
        /// <summary>
        /// Applied to each core layout in CreateLayout rather than to the shared info object.
        /// </summary>
        private double _stretch = 85f;
        /// <summary>
        /// Decides whether IterateGraphs moves and packs the subgraphs after iterating; reset to
        /// true at the start of every arrange.
        /// </summary>
        private bool moveGraphs = true;

        private FCGraph _graph;
        /// <summary>
        /// Null when Root is null or is not found in the built graph, in which case no subgraph
        /// filtering happens.
        /// </summary>
        private AbstractFCNode _rootNode;

        private Hashtable _layouts;
        private SpringLayoutInfo _info;
        private Diagram _diagram;
        private IGraph[] _subgraphs;
        private Obvebex.MindFusion.Layout.LayoutProgress _progress;

        /// <summary>
        /// Rounded changes graph building, the iteration settings, the link shapes and link
        /// anchoring.
        /// </summary>
        private SpringLayoutLinkType _linkType = SpringLayoutLinkType.Straight;

        /// <summary>
        /// Creates a new instance of the SpringLayout class.
        /// </summary>
        public SpringLayout()
        {
            // Reassigns the same defaults as the field initializers.
            _iterationCount = 200;
            _nodeDistance = 30f;
            _minimizeCrossings = true;
            _enableClusters = false;
            _splitGraph = true;
            layoutArea = RectangleF.Empty;
        }

        /// <summary>
        /// Creates a new instance of the SpringLayout class.
        /// </summary>
        /// <param name="iterationCount">The number of the iterations that should be performed.</param>
        /// <param name="nodeDistance">The relative distance between adjacent nodes.</param>
        /// <param name="minimizeCrossings">The indicator for whether the crossing numbers should be minimized.</param>
        public SpringLayout(int iterationCount, float nodeDistance, bool minimizeCrossings)
        {
            // Only these three settings come from the arguments; the rest keep their defaults.
            _iterationCount = iterationCount;
            _nodeDistance = nodeDistance;
            _minimizeCrossings = minimizeCrossings;
            _enableClusters = false;
            _splitGraph = true;
            layoutArea = RectangleF.Empty;
        }

        /// <summary>
        /// Creates a new instance of the SpringLayout class.
        /// </summary>
        /// <param name="iterationCount">The number of the iterations that should be performed.</param>
        /// <param name="nodeDistance">The relative distance between adjacent nodes.</param>
        /// <param name="minimizeCrossings">The indicator for whether the crossing numbers should be minimized.</param>
        /// <param name="keepGroupLayout">Specifies whether the nodes of a Group should be treated as a single node.</param>
        public SpringLayout(int iterationCount, float nodeDistance, bool minimizeCrossings, bool keepGroupLayout) : base()
        {
            _iterationCount = iterationCount;
            _nodeDistance = nodeDistance;
            _minimizeCrossings = minimizeCrossings;
            _enableClusters = false;
            _splitGraph = true;
            layoutArea = RectangleF.Empty;

            // Read later by BuildGraph, and by the rounded helper, which copies it.
            KeepGroupLayout = keepGroupLayout;
        }


        internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            // The last flag is true only for rounded links, so the graph is built differently for
            // that mode.
            return new FCGraph(diagram, items, KeepGroupLayout, false, true, true, false, _linkType == SpringLayoutLinkType.Rounded);
        }

        /// <summary>
		/// Begins the layout process by constructing internal data structure,
		/// but does not run the iterations.
		/// </summary>
        public bool BeginArrange(Diagram diagram, DiagramItemCollection items)
        {
            return BeginArrangeCore(diagram, items);
        }

        private bool BeginArrangeCore(Diagram diagram, DiagramItemCollection items)
        {
            // Rounded mode first runs a full straight-link arrangement on the same items, and the
            // short pass below starts from that result.
            if (_linkType == SpringLayoutLinkType.Rounded)
            {
                var layout = CreateRoundedLayoutHelper();
                layout.ArrangeCore(diagram, items);
            }

            // Must run before BuildGraph, because it sets _diagram, _info and _progress, which
            // BuildGraph and BeginArrangeGraphs read.
            BeginArrangeCoreSync(diagram);

            _graph = BuildGraph(_diagram, items);

            return BeginArrangeGraphs();
        }

        private bool BeginArrangeGraphs()
        {
            _rootNode = FindNode(_graph, _root);
            // Splitting happens only when SplitGraph is on; otherwise the whole graph is treated
            // as one part.
            _subgraphs = Split(_graph, _diagram, _splitGraph, false);

            if (_rootNode != null)
                _subgraphs = Filter(_subgraphs, _rootNode);

            _layouts = new Hashtable();
            foreach (FCGraph g in _subgraphs)
                _layouts.Add(g, CreateLayout());

            bool result = true;
            foreach (FCGraph subgraph in _subgraphs)
            {
                var layout = _layouts[subgraph] as Obvebex.MindFusion.Layout.SpringLayout;
                // The && short-circuits, so after the first failure no further core layout is
                // begun and false is returned.
                result = result && layout.BeginArrange(subgraph, _info, _progress);

                // Without splitting, a graph with frozen nodes keeps its computed positions: the
                // move and pack step in IterateGraphs is skipped.
                if (!_splitGraph && layout.GraphHasFrozenNodes)
                    moveGraphs = false;
            }

            return result;
        }

        private void BeginArrangeCoreSync(Diagram diagram)
        {
            // Reset on every arrange, so a frozen-node decision from an earlier run does not
            // persist.
            moveGraphs = true;
            _diagram = diagram;
            _info = CreateLayoutInfo(diagram);
            _progress = CreateProgressDelegate();

            // Rounded mode refines the helper's result with 10 iterations, no crossing
            // minimization and a third of the node distance, for example 30 → 10. The diagram's
            // links become single-segment Bezier curves.
            if (_linkType == SpringLayoutLinkType.Rounded)
            {
                _info.MinimizeCrossings = false;
                _info.IterationCount = 10;
                _info.NodeDistance = NodeDistance / 3;
                foreach (DiagramLink link in diagram.Links)
                {
                    link.Shape = LinkShape.Bezier;
                    link.SegmentCount = 1;
                }
            }
        }

        /// <summary>
        /// The helper copies this layout's settings but uses Straight links, so its own
        /// BeginArrangeCore skips the rounded branch and creates no further helper.
        /// </summary>
        private SpringLayout CreateRoundedLayoutHelper()
        {
            var layoutHelper = new SpringLayout();

            layoutHelper.Anchoring = Anchoring;
            layoutHelper.EnableClusters = EnableClusters;
            layoutHelper.IterationCount = IterationCount;
            layoutHelper.KeepGroupLayout = KeepGroupLayout;
            layoutHelper.LayoutLink = LayoutLink;
            layoutHelper.LayoutNode = LayoutNode;
            layoutHelper.LinkType = SpringLayoutLinkType.Straight;
            layoutHelper.Margins = Margins;
            layoutHelper.MinimizeCrossings = MinimizeCrossings;
            layoutHelper.MultipleGraphsPlacement = MultipleGraphsPlacement;
            layoutHelper.NodeDistance = NodeDistance;
            layoutHelper.RepulsionFactor = RepulsionFactor;
            layoutHelper.Root = Root;
            layoutHelper.SplitGraph = SplitGraph;
            layoutHelper.Stretch = Stretch;
            

            return layoutHelper;
        }

        /// <summary>
		/// Executes specified number of iterations.
		/// </summary>
        public void Iterate(int iterationFrom, int iterationTo)
        {
            // Runs with a zero offset, so nodes stay where the core layouts put them.
            Iterate(iterationFrom, iterationTo, false, 0, 0);
        }

        /// <summary>
		/// Executes specified number of iterations.
		/// </summary>
        public void Iterate(int iterationFrom, int iterationTo, bool asynchronous)
        {
            Iterate(iterationFrom, iterationTo, asynchronous, 0, 0);
        }

        /// <summary>
        /// Performs a part of the layout process, without reinitializing the data structure.
        /// </summary>
        internal void Iterate(int iterationFrom, int iterationTo, bool asynchronous, float dx, float dy)
        {
            // Opens the session that SyncDiagramFinalize closes with EndLayout.
            StartLayout(_diagram);
            IterateGraphs(iterationFrom, iterationTo);
            SyncDiagram(dx, dy);
        }

        /// <summary>
        /// Performs the animated part of the layout process, without reinitializing the data structure.
        /// </summary>
        internal void IterateAnimated(int iterationFrom, int iterationTo, AnimationOptions animationOptions, float dx, float dy)
        {
            StartLayout(_diagram);
            IterateGraphs(iterationFrom, iterationTo);
            SyncDiagramAnimated(animationOptions, dx, dy);
        }

        private void IterateGraphs(int iterationFrom, int iterationTo)
        {
            // Nodes and links of all subgraphs are registered before any core layout iterates.
            foreach (FCGraph subgraph in _subgraphs)
            {
                RegisterNodes(subgraph);
                RegisterLinks(subgraph);
            }

            foreach (FCGraph subgraph in _subgraphs)
            {
                var layout = _layouts[subgraph] as Obvebex.MindFusion.Layout.SpringLayout;
                layout.Iterate(iterationFrom, iterationTo);
            }

            // When moveGraphs was cleared because of frozen nodes, positions are left in place
            // instead of being moved and packed.
            if (moveGraphs)
            {
                foreach (FCGraph subgraph in _subgraphs)
                    MoveGraph(subgraph);

                ArrangeMinimalArea();
            }
        }

        private void SyncDiagram(float dx, float dy)
        {
            foreach (FCGraph subgraph in _subgraphs)
            {
                // All subgraphs get the same (dx, dy), so the arrangement shifts as a whole.
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync();
            }

            SyncDiagramFinalize();
        }

        private void SyncDiagramAnimated(AnimationOptions options, float dx, float dy)
        {
            // Same countdown as in AnnealLayout. A part that produces no animations, or no part
            // at all, finishes at once.
            int subgraphsRunning = _subgraphs.Length;
            // With no subgraphs, no callback would ever run, so finalizing happens right here.
            if (subgraphsRunning == 0)
            {
                SyncDiagramFinalize();
                EndArrange();
            }
            foreach (FCGraph subgraph in _subgraphs)
            {
                var animations = new List<Animation>();
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync(asynchronous: false, options, animations: animations);

                // Each callback first updates its own subgraph's links with the offset; the last
                // one to bring the counter to zero finalizes and ends the arrange.
                StartAnimations(animations, () =>
                {
                    foreach (AbstractFCLink flink in subgraph.Links)
                        flink.Update(dx, dy);
                    if (--subgraphsRunning == 0)
                    {
                        SyncDiagramFinalize();
                        EndArrange();
                    }
                });
            }
        }

        private void SyncDiagramFinalize()
        {
            foreach (FCGraph subgraph in _subgraphs)
                foreach (AbstractFCLink flink in subgraph.Links)
                {
                    // Links whose owner is not a DiagramLink have nothing on the diagram to
                    // update.
                    var dlink = flink.Owner as DiagramLink;
                    if (dlink == null)
                        continue;

                    // The rounded flag is passed on so anchoring matches the Bezier links set up
                    // in BeginArrangeCoreSync.
                    UpdateLinkAnchoring(dlink, _linkType == SpringLayoutLinkType.Rounded, false);

                    dlink.UpdateFromPoints();
                }

            // Runs once after every link is updated, and before EndLayout closes the session.
            ProcessRegisteredObjects();

            EndLayout(_diagram);
        }

        /// <summary>
		/// Ends the layout process started by BeginArrange.
		/// </summary>
        public void EndArrange()
        {
        }

        internal override bool ArrangeCore(Diagram diagram, DiagramItemCollection items, float dx, float dy)
        {
            if (!BeginArrangeCore(diagram, items))
                return false;

            // Spring iterations are numbered from 1, so the range 1..IterationCount covers, for
            // example, 200 iterations with the default count.
            Iterate(1, _info.IterationCount, false, dx, dy);
            EndArrange();
            return true;
        }

        internal override bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, AnimationType animationType, EasingType easingType, float dx, float dy)
        {
            if (!BeginArrangeCore(diagram, items))
                return false;

            var options = new AnimationOptions() { Duration = duration, AnimationType = animationType, EasingType = easingType };
            // EndArrange is not called here; the last animation callback calls it.
            IterateAnimated(1, _info.IterationCount, options, dx, dy);
            return true;
        }

        internal async override Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items, float dx = 0, float dy = 0)
        {
            if (_linkType == SpringLayoutLinkType.Rounded)
            {
                var layout = CreateRoundedLayoutHelper();
                // The straight helper pass is awaited fully before this layout reads the diagram.
                await layout.ArrangeCoreAsync(diagram, items);
            }

            BeginArrangeCoreSync(diagram);

            // Opened on the calling thread; ArrangeGraphs calls IterateGraphs directly and does
            // not start a session itself.
            StartLayout(_diagram);
            _graph = BuildGraph(_diagram, items);

            // The layout stops here if any part fails to begin.
            if (!await Task.Run(() => ArrangeGraphs()))
            {
                EndLayout(_diagram);
                return false;
            }

            // Runs after the await, so the diagram is updated outside the pool thread that did the
            // iterations.
            SyncDiagram(dx, dy);

            EndArrange();

            return true;
        }

        private bool ArrangeGraphs()
        {
            if (!BeginArrangeGraphs())
                return false;
            IterateGraphs(1, _info.IterationCount);
            return true;
        }

        /// <summary>
        /// Each subgraph gets a fresh core layout: a 3D one when Layout3D is on, otherwise a 2D
        /// one, and both get the current Stretch.
        /// </summary>
        private Obvebex.MindFusion.Layout.SpringLayout CreateLayout()
        {
            if (_use3D)
            {
                var subLayout = new SpringLayout3D();
                subLayout.Stretch = _stretch;
                return subLayout;
            }
            else
            {
                var subLayout = new Obvebex.MindFusion.Layout.SpringLayout();
                subLayout.Stretch = _stretch;

                return subLayout;
            }
        }

        /// <summary>
        /// Settings are copied by value at begin time, so changing a property during iteration does
        /// not affect the running layout.
        /// </summary>
        private SpringLayoutInfo CreateLayoutInfo(Diagram diagram)
        {
            SpringLayoutInfo info = null;
            if (_use3D)
            {
                var info3D = new SpringLayoutInfo3D();
                // Only the 3D info carries the surface; the 2D info has no such setting.
                info3D.Surface3D = Surface;
                info = info3D;
            }
            else
            {
                info = new SpringLayoutInfo();
            }

            info.IterationCount = IterationCount;
            info.MinimizeCrossings = MinimizeCrossings;
            info.NodeDistance = NodeDistance;
            info.EnableClusters = EnableClusters;
            info.RandomSeed = RandomSeed;
            info.Randomize = Randomize;
            info.LayoutArea = LayoutArea;

            info.LayoutMethod = LayoutMethod;
            info.RepulsionFactor = RepulsionFactor;

            return info;
        }

        /// <summary>
		/// Returns the name of the layout algorithm. Used by the diagram designer.
		/// </summary>
        public override string Name
        {
            get { return "Spring layout"; }
        }

        /// <summary>
		/// Default layout margin value.
		/// </summary>
        protected internal override SizeF DefaultMarginValue
        {
            get { return new SizeF(5.0f, 5.0f); }
        }

        /// <summary>
        /// Gets or sets the length of the edges (the lengths are scaled proportionally).
        /// </summary>
        [Browsable(false), DefaultValue(85.0d)]
        public double Stretch
        {
            // Hidden from the property grid and passed to each core layout instead of to the info
            // object.
            get { return _stretch; }
            set { _stretch = value; }
        }

        /// <summary>
        /// The number iterations that should be performed.
        /// </summary>
        [Category("Settings"), Description("The number iterations that should be performed."),
        DefaultValue(200)]
        public int IterationCount
        {
            get { return _iterationCount; }
            set { _iterationCount = value; }
        }

        /// <summary>
        /// The relative distance between adjacent nodes.
        /// </summary>
        [Category("Settings"), Description("The relative distance between adjacent nodes."),
        DefaultValue(30f)]
        public float NodeDistance
        {
            get { return _nodeDistance; }
            set { _nodeDistance = value; }
        }

        /// <summary>
        /// Enables / disables minimization of arrow crossings.
        /// </summary>
        [Category("Settings"), Description("Enables / disables minimization of arrow crossings."),
        DefaultValue(true)]
        public bool MinimizeCrossings
        {
            get { return _minimizeCrossings; }
            set { _minimizeCrossings = value; }
        }

        /// <summary>
        /// Enables / disables allocating nodes to distinct clusters.
        /// </summary>
        [Category("Settings"), Description("Enables / disables allocating nodes to distinct clusters."),
        DefaultValue(false)]
        public bool EnableClusters
        {
            get { return _enableClusters; }
            set { _enableClusters = value; }
        }

        [Category("Settings"), Description("Specifies whether to split the graph to its interconnected subgraphs"
        + " and arrange the subgraphs independently."),
        DefaultValue(true)]
        public bool SplitGraph
        {
            get { return _splitGraph; }
            set { _splitGraph = value; }
        }

        [Browsable(true), Category("Settings"),
        Description("Specifies the multiplier applied to repulsion forces between nodes."),
        DefaultValue(150.0d)]
        public double RepulsionFactor
        {
            get { return _repulsionFactor; }
            set { _repulsionFactor = value; }
        }

        [Browsable(false), DefaultValue(0)]
        public int RandomSeed
        {
            get { return _randomSeed; }
            set { _randomSeed = value; }
        }

        [Category("Settings"), DefaultValue(false), 
        Description("Specifies whether nodes should be placed at random positions"
        + " when the layout routine starts.")]
        public bool Randomize
        {
            get { return randomize; }
            set { randomize = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RectangleF LayoutArea
        {
            get { return layoutArea; }
            set { layoutArea = value; }
        }

        [Category("Settings"), Description("Specifies what energy model to use for the simulation."),
        DefaultValue(SpringLayoutMethod.FruchtermanReingold)]
        public SpringLayoutMethod LayoutMethod
        {
            get { return layoutMethod; }
            set { layoutMethod = value; }
        }

        [DefaultValue(null), Browsable(false)]
        public DiagramNode Root
        {
            get { return _root; }
            set { _root = value; }
        }

        [Category("Settings"), DefaultValue(false)]
        public bool Layout3D
        {
            // Switches both CreateLayout and CreateLayoutInfo to their 3D variants, and is read at
            // the start of each arrange.
            get { return _use3D; }
            set { _use3D = value; }
        }

        [Category("Settings"), DefaultValue(typeof(Obvebex.MindFusion.Layout.Layout3D.Surface), "Sphere")]
        public Obvebex.MindFusion.Layout.Layout3D.Surface Surface
        {
            // Used only when Layout3D is on, and is copied into the 3D info object.
            get { return _surface; }
            set { _surface = value; }
        }

        /// <summary>
        /// Specifies the appearance of the links in the final layout.
        /// </summary>
        [Category("Settings"), Description("The appearance of the links in the final layout."),
        DefaultValue(SpringLayoutLinkType.Straight)]
        public SpringLayoutLinkType LinkType
        {
            // Rounded makes every arrange run a straight helper pass first, then a short refining
            // pass with Bezier links.
            get { return _linkType; }
            set { _linkType = value; }
        }
    }
}
