/*
 * Arranges flowchart and process diagrams, optionally inside swimlanes, by driving a lower-level
 * flow layout engine. ArrangeCore first collects the lanes: lane-marker nodes, caller rectangles,
 * the diagram's lane grid, or the whole diagram as one lane. It then builds or reuses a cached
 * graph and runs the engine on it. Next it shifts nodes and links back to the margin corner,
 * resizes the lanes, routes links, and registers items for animation. The cached graph (_fGraph)
 * and engine instance (_flowLayout) are shared with AddNode, RemoveNode and InsertNode, which
 * patch the layout incrementally. When no cached engine exists, or group nodes are involved, these
 * methods fall back to a full Arrange, so a full arrange normally comes first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Animations;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Implements a flowchart, workflow and process diagrams layout algorithm.
    /// </summary>
    [
    ComVisible(true),
    Description("Implements a flowchart, workflow and process diagrams layout algorithm."),
    ToolboxBitmap(typeof(FlowLayout), "Layout.FlowLayout")
    ]
    public class FlowLayout : Layout
    {
        /// <summary>
        /// Diagram node looked up in the graph by FindNode at the start of each ArrangeCore.
        /// </summary>
        private DiagramNode  _root;
        private float _horizontalGroupOffset;
        private float _verticalGroupOffset;
        private float _nodeDistance;
        /// <summary>
        /// Passed both to the engine's Arrange and to its lane resizing, so it governs whether
        /// lanes may grow or shrink around the nodes.
        /// </summary>
        private bool  _changeLaneDimensions;
        private int _randomSeed = 0;

        // flow layout algorithm rules
        private FlowLayoutRules _layoutRules;
        // internal structures
        private FCGraph _fGraph;
        /// <summary>
        /// Engine instance kept from the last ArrangeCore or BuildLayouter; null until then, and
        /// the incremental methods test it to choose between patching and a full rearrange.
        /// </summary>
        private Obvebex.MindFusion.Layout.FlowLayout _flowLayout;
        /// <summary>
        /// Chooses which lane source BuildLaneList reads and which conflicting lane definitions
        /// LaneTypeException rejects.
        /// </summary>
        private LaneType _laneType;
        // the graph will be reset/recreated according to whether it has any changes
        private bool _recreateGraph;
        /// <summary>
        /// Last custom lane rectangles; in Custom mode ResizeLanes writes the resized lane bounds
        /// back into this same array, which LaneBoundaries exposes.
        /// </summary>
        private RectangleF[] _laneBorders;
        /// <summary>
        /// Copied from the node rules at the start of each ArrangeCore; horizontal flows map grid
        /// rows to lanes, vertical flows map grid columns.
        /// </summary>
        private SimpleOrientation _mainConnectorOrientation;
        /// <summary>
        /// Set when BuildLaneList had to fall back to a single whole-diagram lane; ResizeLanes then
        /// skips all lane resizing and write-back.
        /// </summary>
        private bool _docLane;
        /// <summary>
        /// Gap between lanes handed to the engine; ArrangeCore replaces it with 0 for grid lanes.
        /// </summary>
        private float _laneDistance;
        private float _levelOffset;
        /// <summary>
        /// Selects cascading versus single-segment straight links after arranging, and whether lane
        /// resizing is followed by BendLinks.
        /// </summary>
        private bool _linksBend;
        /// <summary>
        /// Enables the extra routing pass in RouteLinks for links that cross nodes.
        /// </summary>
        private bool _autoReroute;

        /// <summary>
        /// Initializes the algorithm.
        /// </summary>
        public FlowLayout() : base()
        {
            _changeLaneDimensions = true;

            // These defaults match the DefaultValue attributes on the matching properties: 25, 70,
            // 4 and 0.
            _horizontalGroupOffset = 25;
            _verticalGroupOffset = 70;
            _nodeDistance = 4;
            _laneDistance = 0;

            _layoutRules = new FlowLayoutRules();

            _laneType = LaneType.LaneNodes;
            // An empty array rather than null, so the Length checks in BuildLaneList, ResizeLanes
            // and LaneTypeException work before any rectangles are supplied.
            _laneBorders = new RectangleF[]{};
            _recreateGraph = false;
            _fGraph = null;
            _flowLayout = null;
            _mainConnectorOrientation = SimpleOrientation.LeftToRight;

            _docLane = false;

            _linksBend = true;
            _autoReroute = false;
            _levelOffset = 4;
        }

        /// <summary>
        /// Margins give the upper-left corner where ArrangeCore pins the arranged graph; with this
        /// default the layout starts at (10, 10).
        /// </summary>
        protected internal override SizeF DefaultMarginValue
        {
            get { return new SizeF(10, 10); }
        }

        /// <summary>
        /// Re-declared to hide the inherited setting from the property grid, the editor and
        /// serialization; the value is still stored in the base class.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new MultipleGraphsPlacement MultipleGraphsPlacement
        {
            get { return base.MultipleGraphsPlacement; }
            set { base.MultipleGraphsPlacement = value; }
        }

        /// <summary>
        /// Hidden from designers and serialization in the same way; reads and writes go straight to
        /// the base property.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Anchoring Anchoring
        {
            get { return base.Anchoring; }
            set { base.Anchoring = value; }
        }

        /// <summary>
        /// Arranges the process diagram schemes containing swimlanes.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="laneBorders">The lane borders.</param>
        /// <returns>True if the arrangement was successfull.</returns>
        public virtual bool Arrange(Diagram diagram, RectangleF[] laneBorders)
        {
            // Passes null items and a zero offset, so the graph is built from the diagram itself
            // and ends up at the margin corner.
            return ArrangeCore(diagram, null, laneBorders, 0, 0);
        }
        
        /// <summary>
        /// Arranges the diagram or collection of items.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="items">The items to arrange.</param>
        /// <param name="dx">X offset of the arranged items</param>
        /// <param name="dy">Y offset of the arranged items</param>
        /// <returns>True if the arrangement was successfull.</returns>
        internal override bool ArrangeCore(Diagram diagram, DiagramItemCollection items, float dx, float dy)
        {
            // Base-class entry point; an empty lane array means the Custom branch of BuildLaneList
            // is never taken through this path.
            return ArrangeCore(diagram, items, new RectangleF[]{}, dx, dy);
        }

        /// <summary>
        /// Arranges the diagram or collection of items.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="items">The items to arrange.</param>
        /// <param name="laneBorders">The lane borders (when the diagram contains process diagram swimlanes).</param>
        /// <returns>True if the arrangement was successfull.</returns>
        public bool ArrangeCore(Diagram diagram, DiagramItemCollection items, RectangleF[] laneBorders)
        {
            // Same as the public Arrange but with an explicit item collection; the offset is zero.
            return ArrangeCore(diagram, items, laneBorders, 0, 0);
        }

        /// <summary>
        /// Arranges the diagram or collection of items.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="items">The items to arrange.</param>
        /// <param name="laneBorders">The lane borders (when the diagram contains process diagram swimlanes).</param>
        /// <param name="dx">X offset of the arranged items</param>
        /// <param name="dy">Y offset of the arranged items</param>
        /// <returns>True if the arrangement was successfull.</returns>
        internal bool ArrangeCore(Diagram diagram, DiagramItemCollection items, RectangleF[] laneBorders, float dx, float dy)
        {
            // StartLayout is paired with EndLayout on the success path at the end of this method.
            StartLayout(diagram);

            // Must be read before BuildLaneList, whose grid branch picks rows or columns from this
            // orientation.
            _mainConnectorOrientation = _layoutRules.NodeRules.MainConnectorOrientation;
            
            // Throws before anything in the diagram changes if lanes are defined in a way that
            // contradicts LaneType; the doc-lane flag is then cleared so only this run's fallback
            // can set it.
            this.LaneTypeException(diagram);
            _docLane = false;
            // (a) - build list of 'swim lanes'
            ArrayList boundingBoxes = this.BuildLaneList(diagram, laneBorders);
            // BuildLaneList adds a whole-diagram lane when it finds none, so the returned list has
            // at least one entry.
            if (boundingBoxes.Count <= 0) 
                return false;
            // In LaneNodes mode BuildLaneList has just taken the lane-marker nodes out of
            // diagram.Nodes, so the graph is built without them; ResizeLanes puts them back.
            FCGraph graph;
            // (b) - build graph
            if (_recreateGraph  ||  _fGraph == null)
            {
                graph  = BuildGraph(diagram, items);
                _fGraph = graph; // don't use the field directly because _recreateGraph is always true..
                                 // and rootNode then would be searched for in the old _fGraph
            }
            else
            {
                // Reusing the cached graph means diagram edits made since the previous arrange are
                // not picked up unless RecreateGraph is set.
                graph = _fGraph;
            }

            // (c) - find root node
            INode rootNode = this.FindNode(graph, _root);

            // (1.1) - split the graph into components
            IGraph[] splitGraphs = this.Split(graph, diagram, false, false);

            // (1.2) - flow layouter configuration
            Obvebex.MindFusion.Layout.FlowLayout flowLayout = new Obvebex.MindFusion.Layout.FlowLayout();
            // Lanes must be assigned before the engine's Arrange, which places nodes into them.
            flowLayout.Lanes = boundingBoxes;
            // Cached for ResizeLanes, BendLinks and the incremental add, remove and insert
            // methods.
            _flowLayout = flowLayout;

            FlowLayoutInfo info = new FlowLayoutInfo();
            // One NodeDistance value is used for both horizontal and vertical spacing.
            info.HorizontalNodeDistance = NodeDistance;
            info.VerticalNodeDistance = NodeDistance;
            info.HorizontalGroupOffset = HorizontalGroupOffset;
            info.VerticalGroupOffset = VerticalGroupOffset;
            info.LevelOffset = LevelOffset;
            // Grid lanes are adjacent cells, so no gap is requested between them.
            if (_laneType == LaneType.LaneGrid)
                info.LaneDistance = 0;
            else info.LaneDistance = _laneDistance;
            info.FlowLayoutRules = LayoutRules;
            
            // (d) keep the layout upper-left corner in one place
            // otherwise the graph is arranged properly, but jumps elsewhere
            float x0 = Margins.Width;
            float y0 = Margins.Height;

            // Pre-arrange bounds give the shift applied to the lanes later; e.g. margins (10, 10)
            // and bounds starting at (50, 30) give dx0 = -40 and dy0 = -20.
            RectangleF origBounds = graph.GetBounds(false);

            float dx0 = x0 - origBounds.X;
            float dy0 = y0 - origBounds.Y;

            // (2) - Arrange
            FCGraph gra = (splitGraphs[0] as FCGraph);
            // Nodes are registered before the engine moves them, so ProcessRegisteredObjects can
            // later compare old and new positions.
            this.RegisterNodes(gra);

            // The last argument is passed as null; ChangeLaneDimensions lets the engine alter lane
            // sizes while placing nodes.
            flowLayout.Arrange(gra, info, ChangeLaneDimensions, null);

            // (e) keep the layout upper-left corner in one place
            RectangleF rr = gra.GetBounds(false);
            float ddX = x0 - rr.X;
            float ddY = y0 - rr.Y;

            // Starts at 1 and is incremented once per shifted node, so a value of 1 afterwards
            // means no node was shifted.
            int ord_cnt = 1;
            foreach (FCNode node in gra.Nodes)
            {
                object mobj;
                // Only nodes the engine tagged with an "ordered" value of Moved.Yes are shifted;
                // nodes without the tag keep their positions.
                if (DataOperations.Get(node, "ordered", out mobj))
                {
                    if ((Moved)mobj == Moved.Yes)
                    {
                        RectangleF nb = node.Bounds;
                        RectangleF nbNode = node.Node.Bounds;
                        nb.X += ddX;
                        nb.Y += ddY;
                        node.Bounds = nb;
                        ord_cnt++;
                    }
                }
            }

            if (ord_cnt == 1 && ord_cnt < gra.Nodes.Count)
            {
                foreach (FCNode node in gra.Nodes)
                {
                    object mobj;
                    if (DataOperations.Get(node, "ordered", out mobj))
                    {
                        if ((Moved)mobj == Moved.Yes)
                        {
                            RectangleF nb = node.Bounds;
                            RectangleF nbNode = node.Node.Bounds;
                            nb.X += ddX;
                            nb.Y += ddY;
                            node.Bounds = nb;
                        }
                    }
                }
            }

            // Links marked IgnoreLayout keep their shape; the others become cascading when
            // LinksBend is on, or one-segment polylines with refreshed intersections otherwise.
            foreach (FCLink link in gra.Links)
            {
                if (!link.Link.IgnoreLayout)
                {
                    if (LinksBend)
                    {
                        link.Link.Shape = LinkShape.Cascading;
                    }
                    else
                    {
                        link.Link.Shape = LinkShape.Polyline;
                        link.Link.SegmentCount = 1;
                        link.Link.UpdateIntersections();
                    }
                }
                // RetainForm links keep their inner points; for the rest only inner control points
                // move, e.g. a 4-point link has indices 1 and 2 shifted by (ddX, ddY).
                if (link.Link.RetainForm == false)
                for (int i = 1; i < link.Link.ControlPoints.Count - 1; i++) // ignore end points to preserve their intersections
                {
                    PointF point = link.Link.ControlPoints[i];
                    point.X += ddX;
                    point.Y += ddY;
                    link.Link.ControlPoints[i] = point;
                }

            
            }

            // Lanes move by the offset measured before arranging (dx0, dy0), while nodes and link
            // points moved by the one measured after.
            foreach (Lane lane in flowLayout.Lanes)
            {
                RectangleF bounds = lane.Bounds;
                bounds.X += dx0;
                bounds.Y += dy0;
                lane.Bounds = bounds; 
            }

            // (3)- Resize swim lanes
            this.ResizeLanes(diagram);

            // The caller's offset is applied on the graph, and Sync writes the graph's positions
            // back to the diagram items.
            gra.Offset = new PointF(dx, dy);
            gra.Sync();

            // (4) - route disconnected links
            this.RouteLinks(diagram);

            // (5) - register
            foreach (FCLink item in gra.Links)
            {
                DiagramLink link = item.Link;
                // Each link that takes part in layout rebuilds its geometry from its control
                // points and is registered for animation.
                if (link.IgnoreLayout) continue;
                // Update diagram item after the change of orientation
                link.UpdateFromPoints();
                // register for animation
                this.RegisterLink(item);
            }

            // Records each node's lane as the lane's order number; the incremental methods store
            // the Lane object itself under the same key.
            foreach (Lane l in _flowLayout.Lanes)
            {
                foreach (FCNode node in l.LaneNodes)
                {
                    node.Traits[FlowLayoutTraits.Lane] = l.OrderNumber;
                }
            }

            // Applies the registered node and link changes before EndLayout closes the layout
            // started at the top.
            ProcessRegisteredObjects();

            EndLayout(diagram);
            return true;
        }
        /// <summary>
        /// The duration, animation and easing arguments are not used; the layout is applied
        /// immediately through ArrangeCore.
        /// </summary>
        internal override bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, AnimationType animationType, EasingType easingType, float dx, float dy)
        {
            return ArrangeCore(diagram, items, dx, dy);
        }

        /// <summary>
        /// Dynamically adds new node to the diagram.
        /// </summary>
        /// <param name="node">The node to add.</param>
        /// <param name="diagram">The diagram to add it to.</param>
        /// <returns>True if the arrangement was successfull.</returns>
        public bool AddNode(DiagramNode node, Diagram diagram)
        {
            // A null node, or one without a LogicID trait, is rejected with false and nothing is
            // changed.
            if (node == null) 
                return false;
            if (node.LayoutTraits.Contains(FlowLayoutTraits.LogicID) == false) 
                return false;

            string logicID = (string)node.LayoutTraits[FlowLayoutTraits.LogicID];
            // join
            ArrayList groupNodes = new ArrayList();
            if (_layoutRules.NodeRules.GroupStartNodes != null)
                groupNodes.AddRange((ArrayList)_layoutRules.NodeRules.GroupStartNodes);
            if (_layoutRules.NodeRules.GroupEndNodes != null)
                groupNodes.AddRange((ArrayList)_layoutRules.NodeRules.GroupEndNodes);
            // Group nodes affect pairing across the graph, so they trigger a full rearrange with a
            // rebuilt graph instead of an incremental insert.
            if (groupNodes.Contains(logicID))
            {
                return addJoinNode(node, diagram); 
            }
            else 
                if (_flowLayout == null)
                {
                    _recreateGraph = true;
                    return Arrange(diagram, _laneBorders);
                }
            
            // Returns the cached engine unchanged when it exists; otherwise it builds one with
            // lanes and settings.
            _flowLayout = BuildLayouter(_flowLayout, diagram);
            INode n = _fGraph.Add(node);
            _flowLayout.Nodes.Add(n);
            // lane info
            foreach (Lane l in _flowLayout.Lanes)
            {
                // The node joins every lane whose bounds it touches; if several match, the trait
                // ends up holding the last one.
                if (l.Bounds.IntersectsWith(n.Bounds))
                {
                    l.LaneNodes.Add(n);
                    n.Traits[FlowLayoutTraits.Lane] = l;
                }
            }

            // 1 asks the engine to insert the node; RemoveNode passes -1 for deletion, and null
            // leaves the base node unspecified.
            _flowLayout.InsertDeleteNode(1, n, null);

            this.ResizeLanes(diagram);
            return true;
        }

        // special handling for node pairing
        private bool addJoinNode(DiagramNode node, Diagram diagram)
        {
            _docLane = false;

            bool prev_recreategraph = _recreateGraph;
            _recreateGraph = true;
            bool res = Arrange(diagram, _laneBorders);
            _recreateGraph = prev_recreategraph;

            return res;    
        }
        /// <summary>
        /// Dynamically removes node from the diagram.
        /// </summary>
        /// <param name="node">Node to remove.</param>
        /// <param name="diagram">The diagram to remove the node from.</param>
        /// <returns>true if node successfully removed, false otherwise</returns>
        public bool RemoveNode(DiagramNode node, Diagram diagram)
        {
            // Same rejection rules as AddNode: null or no LogicID returns false untouched.
            if (node == null)
                return false;

            if (node.LayoutTraits.Contains(FlowLayoutTraits.LogicID) == false)
                return false;

            _flowLayout = BuildLayouter(_flowLayout, diagram);

            // The graph node for this diagram node is obtained through Add, then taken out of both
            // the graph's and the engine's node lists.
            INode n = _fGraph.Add(node);
            _fGraph.Nodes.Remove(n);
            _flowLayout.Nodes.Remove(n);
            
            foreach (Lane l in _flowLayout.Lanes)
            {
                if (l.Bounds.IntersectsWith(n.Bounds))
                {
                    l.LaneNodes.Add(n);
                    n.Traits[FlowLayoutTraits.Lane] = l;
                }
            }

            // -1 tells the engine to treat this as a deletion; only afterwards are the node's
            // links and the node itself removed from the diagram.
            _flowLayout.InsertDeleteNode(-1, n, null);

            // Links are removed from the diagram before their node.
            foreach (DiagramLink l in node.GetAllLinks())
                diagram.Links.Remove(l);
            diagram.Nodes.Remove(node);

            this.ResizeLanes(diagram);
            return true;
        }

        /// <summary>
        /// Dynamically inserts node to the diagram.
        /// </summary>
        /// <param name="node">Node to insert.</param>
        /// <param name="linkToSplit">Link that will be splitted and inserted.</param>
        /// <param name="diagram">The diagram to insert node to.</param>
        /// <returns>True if node successfully inserted, false otherwise</returns>
        public bool InsertNode(DiagramNode node, DiagramLink linkToSplit, Diagram diagram)
        {
            // Both the node and the link being split are required, and the node must carry a
            // LogicID.
            if (node == null || linkToSplit == null)
                return false;

            if (node.LayoutTraits.Contains(FlowLayoutTraits.LogicID) == false)
                return false;

            ArrayList groupNodes = new ArrayList();
            if (_layoutRules.NodeRules.GroupStartNodes != null)
                groupNodes.AddRange((ArrayList)_layoutRules.NodeRules.GroupStartNodes);
            if (_layoutRules.NodeRules.GroupEndNodes != null)
                groupNodes.AddRange((ArrayList)_layoutRules.NodeRules.GroupEndNodes);


            object tmp;
            bool sgraph = false;
            // With no cached graph, one is built from the diagram, and the method later takes the
            // full-arrange path instead of patching.
            if (_fGraph == null)
            {
                _fGraph = this.BuildGraph(diagram, null);
                sgraph = true;
            }

            if (!sgraph)
                _flowLayout = BuildLayouter(_flowLayout, diagram);

            // Both replacement links inherit the split link's LogicID, or "NotSpecified" when it
            // has none, so connector rules still apply to them.
            string split_logicid = "NotSpecified";
            if (linkToSplit.LayoutTraits.Contains(FlowLayoutTraits.LogicID))
                split_logicid = linkToSplit.LayoutTraits[FlowLayoutTraits.LogicID].ToString();

            // Create brand new links using the new node
            diagram.Nodes.Add(node);
            // The new node sits between the old endpoints: dLink runs origin to node, and oLink
            // runs node to the old destination.
            DiagramLink oLink = new DiagramLink(diagram, node, linkToSplit.Destination);
            DiagramLink dLink = new DiagramLink(diagram, linkToSplit.Origin, node);

            // Set its logicid to the logicid of the original link
            oLink.LayoutTraits.Add(FlowLayoutTraits.LogicID, split_logicid);
            dLink.LayoutTraits.Add(FlowLayoutTraits.LogicID, split_logicid);
            diagram.Links.Add(oLink);
            diagram.Links.Add(dLink);

            // The two links are added to the graph before the node, so the node's in- and out-link
            // lists can be read right after it is added.
            _fGraph.Add(oLink);
            _fGraph.Add(dLink);

            // Add the new node to the graph
            INode n = _fGraph.Add(node);
            INode origin = n.InLinks[0].Origin;
            INode destination = n.OutLinks[0].Destination;

            ILink l = null;

            // Looks through the origin's outgoing links for the one ending at the old destination,
            // i.e. the graph's copy of the link being split.
            foreach (ILink link in origin.OutLinks)
            {
                if (linkToSplit.LayoutTraits[FlowLayoutTraits.LogicID] == (object)split_logicid && link.Destination == destination)
                {
                    l = link; break;
                }
            }
            diagram.Links.Remove(linkToSplit); //we have to do this first

            if (l != null)
            {
                // The direct edge is removed from the graph and from both endpoints' link lists,
                // so the engine sees only the path through the new node.
                _fGraph.Links.Remove(l);
                origin.OutLinks.Remove(l);
                destination.InLinks.Remove(l);
            }

            if (!sgraph)
                _flowLayout.Nodes.Add(n);

            // First-time insertion: with no engine state to patch, a full Arrange runs and
            // RecreateGraph stays true afterwards.
            if (sgraph)
            {
                RecreateGraph = true;

                bool previous_recreategraph = RecreateGraph;
                RecreateGraph = true;
                bool result =  Arrange(diagram, _laneBorders);
                RecreateGraph = previous_recreategraph;
                
                return result;

            }


            // Lane membership is recorded as in AddNode: every intersecting lane gets the node,
            // and the last match is stored in its traits.
            foreach (Lane l_iter in _flowLayout.Lanes)
            {
                if (l_iter.Bounds.IntersectsWith(n.Bounds))
                {
                    l_iter.LaneNodes.Add(n);
                    n.Traits[FlowLayoutTraits.Lane] = l_iter;
                }
            }

            // Defaults used when an endpoint has no LogicID trait; they match no group identifier.
            string originLogicID = "NonSpecified";
            string destinationLogicID = "NonSpecified";

            if ((tmp = origin.Traits[FlowLayoutTraits.LogicID]) != null) originLogicID = tmp.ToString();
            if ((tmp = destination.Traits[FlowLayoutTraits.LogicID]) != null) destinationLogicID = tmp.ToString();

            // the destination node decides when the origin node is a group node
            object baseNode = origin;
            // E.g. when the origin's LogicID is listed in GroupStartNodes, the destination is
            // passed as the base node instead.
            if (groupNodes.Contains(originLogicID)) baseNode = destination;

            // If the inserted node is itself a group node, the incremental insert is skipped and
            // the whole diagram is rearranged with the cached graph.
            if (node.LayoutTraits.Contains(FlowLayoutTraits.LogicID) && 
                groupNodes.Contains(node.LayoutTraits[FlowLayoutTraits.LogicID].ToString()))
            {
                _docLane = false;
                return Arrange(diagram, _laneBorders);
            }
            //baseNode specifies which node of inserted link decides directions and positions for inserted graph 
            _flowLayout.InsertDeleteNode(1, n, baseNode);

            this.ResizeLanes(diagram);
            return true;
        }

        /// <summary>
        /// Bends all links in the diagram, that connect nodes on different layers and have the same origin and destination nodes.
        /// </summary>
        /// <param name="diagram">The diagram to bend links in.</param>
        public void BendLinks(Diagram diagram)
        {
            // Every link in the diagram is first reset to cascading with automatic orientation,
            // whether or not the engine bends it afterwards.
            foreach (DiagramLink link in diagram.Links)
            {
                link.Shape = LinkShape.Cascading;
                link.CascadeOrientation = MindFusion.Diagramming.Orientation.Auto;
            }

            // With RecreateGraph set, a fresh graph replaces the cached one and the doc-lane flag
            // is cleared; otherwise missing pieces are created and existing ones reused.
            if (RecreateGraph)
            {
                _flowLayout = BuildLayouter(_flowLayout, diagram);
                _fGraph = this.BuildGraph(diagram, null);
                _flowLayout.iGraph = _fGraph;
                _docLane = false;
            }
            else
            {
                if (_flowLayout == null)
                    _flowLayout = new Obvebex.MindFusion.Layout.FlowLayout();
                if (_fGraph == null)
                    _fGraph = this.BuildGraph(diagram, null);

                _flowLayout.iGraph = _fGraph;
            }

            // The engine's bending runs only when LinksBend is on, and receives the RecreateGraph
            // flag.
            if (_linksBend)
                _flowLayout.BendLinks(RecreateGraph);

            // After a rebuild, lane-marker nodes are put back into the diagram with lane bounds,
            // sent to the back, locked and made non-obstacles so links can cross them.
            if (RecreateGraph)
            {
                if (_laneType == LaneType.LaneNodes)
                {
                    foreach (Lane l in _flowLayout.Lanes)
                    {
                        if (l.LaneObject is DiagramNode)
                        {
                            (l.LaneObject as DiagramNode).Bounds = l.Bounds;
                            if (!diagram.Nodes.Contains(l.LaneObject as DiagramNode))
                                diagram.Nodes.Add(l.LaneObject as DiagramNode);

                            (l.LaneObject as DiagramNode).ZIndex = 0;
                            (l.LaneObject as DiagramNode).Locked = true;
                            (l.LaneObject as DiagramNode).Obstacle = false;
                        }
                    }
                }
            }
        }

        private void RouteLinks(Diagram diagram)
        {
            // Every link starts as cascading with automatic orientation; the rest runs only when
            // AutoRoute is enabled.
            foreach (DiagramLink link in diagram.Links)
            {
                link.Shape = LinkShape.Cascading;
                link.CascadeOrientation = MindFusion.Diagramming.Orientation.Auto;
            }

            if (AutoRoute)
            {
                Obvebex.MindFusion.Layout.LinkCollection longLinks = new Obvebex.MindFusion.Layout.LinkCollection();
                bool found;
                ArrayList nodesToMove = new ArrayList();
                object tmp;
                
                // A link is collected for rerouting when it intersects the bounds of any graph
                // node; each other link only gets its cascade orientation set.
                foreach (FCLink l in _fGraph.Links)
                {
                    found = false;
                    foreach (FCNode n in _fGraph.Nodes)
                        if (l.Link.Intersects(n.Node.Bounds))
                        { found = true; break; }

                    if (found && !longLinks.Contains(l))
                    {
                        longLinks.Add(l);
                    }
                    else
                    {
                        Layout.SetLinkCascadingOrientation(l, true, false);
                    }
                }

                // The routing grid is shrunk temporarily, e.g. NodeDistance 4 and grid size 10
                // give 2, and anchoring is switched to Ignore; both settings are restored
                // afterwards.
                float gridSize = diagram.RoutingOptions.GridSize;
                diagram.RoutingOptions.GridSize = Math.Min(NodeDistance / 2, gridSize);
                Anchoring anchoring = diagram.RoutingOptions.Anchoring;
                diagram.RoutingOptions.Anchoring = Anchoring.Ignore;
                
                foreach (FCLink l in longLinks)
                {
                    ArrayList l_points = new ArrayList();

                    // Under connector rules the first segment direction follows the link's rule:
                    // Rightward or Leftward start horizontal, Downward or Upward start vertical.
                    if (_layoutRules.PreferredRules == PreferredRules.ConnectorRules)
                    {
                        if (l.Traits.Contains(FlowLayoutTraits.LogicID))
                        if (_layoutRules.GetLayoutRule(l.Traits[FlowLayoutTraits.LogicID], out tmp))
                        {
                            OrderDirection or = (OrderDirection)tmp;
                            if (or == OrderDirection.Rightward)
                                l.Link.CascadeStartHorizontal = true;
                            else if (or == OrderDirection.Leftward)
                                l.Link.CascadeStartHorizontal = true;
                            else if (or == OrderDirection.Downward)
                                l.Link.CascadeStartHorizontal = false;
                            else if (or == OrderDirection.Upward)
                                l.Link.CascadeStartHorizontal = false;
                            l.Link.CascadeOrientation = MindFusion.Diagramming.Orientation.Auto;

                        }
                    }
                    else 
                    {
                        //horizontal, else vertical
                        if (Math.Abs(l.Link.ControlPoints[0].Y - l.Link.ControlPoints[1].Y) <= 0.02)
                            l.Link.CascadeStartHorizontal = true;
                        else
                            l.Link.CascadeStartHorizontal = false;
                        
                        l.Link.CascadeOrientation = MindFusion.Diagramming.Orientation.Auto;
                    }
                    

                    // When the graph link stored its full point list, the first and last of those
                    // points are restored as endpoints before routing.
                    if ((tmp = l.RuntimeData["LinkAllPoints"]) != null)   // update connected nodes also...
                    {
                        l.Link.ControlPoints[0] = (PointF)(((ArrayList)tmp)[0]);
                        l.Link.ControlPoints[l.Link.ControlPoints.Count - 1] = (PointF)(((ArrayList)tmp)[((ArrayList)tmp).Count - 1]);

                    }

                    // After routing, the diagram link's new points are copied back into the graph
                    // link so later steps see the routed shape.
                    l.Link.Route();
                    
                    
                    ArrayList nowPoints = new ArrayList();
                    nowPoints.AddRange(l.Link.ControlPoints);
                    l.SetPoints(nowPoints);
                    
                    Layout.SetLinkCascadingOrientation(l, true, false);
                }

                diagram.RoutingOptions.GridSize = gridSize;
                // A final orthogonal pass in split-only mode runs over a fresh graph of the whole
                // diagram, applying Layout.SetOrthogonal to each link.
                OrthogonalRouterInfo oinfo = new OrthogonalRouterInfo();
                oinfo.Margins = Margins;
                
                Obvebex.MindFusion.Layout.OrthogonalRouter router = new Obvebex.MindFusion.Layout.OrthogonalRouter();
                router.SplitOnly = true;
                FCGraph graph = new FCGraph(diagram, null, true, false, false);
                router.Arrange(graph, oinfo, BaseLayout.Custom, false, diagram.RoutingOptions, new ProcessLink(Layout.SetOrthogonal));
                
                diagram.RoutingOptions.Anchoring = anchoring;

            }
        }
        
        /// <summary>
        /// Returns Lane objects in a fixed order: marker nodes in collection order, rectangles in
        /// array order, or grid rows or columns by index; ResizeLanes relies on that order.
        /// </summary>
        private ArrayList BuildLaneList(Diagram diagram, RectangleF[] laneBorders)
        {
            ArrayList boundingBoxes = new ArrayList();

            // A copy is enumerated because lane-marker nodes are removed from diagram.Nodes inside
            // the loop.
            DiagramNodeCollection nodes = diagram.Nodes.Clone();
            int n = nodes.Count;
            // (1) - Build bounding boxes

            if (_laneType == LaneType.LaneNodes)
            {
                // Lane specified by LaneNode object
                foreach (DiagramNode node in nodes)
                {
                    // A node is a lane when its LaneNode trait exists and is true; it becomes the
                    // lane object, and its removal keeps it out of the graph until ResizeLanes or
                    // BendLinks re-adds it.
                    if (node.LayoutTraits.Contains(FlowLayoutTraits.LaneNode) && (bool)node.LayoutTraits[FlowLayoutTraits.LaneNode])
                    {
                        RectangleF bounds = node.Bounds;
                        Lane bbox = new Lane(bounds);
                        bbox.LaneObject = node; boundingBoxes.Add(bbox);
                        diagram.Nodes.Remove(node);

                    }
                }
            }
            else if (laneBorders.Length > 0 && _laneType == LaneType.Custom &&
                (_flowLayout == null || _flowLayout.Lanes.Count <= _laneBorders.Length))
            {
                // Custom rectangles are accepted when there is no engine yet or it has no more
                // lanes than stored borders; e.g. three rectangles give three lanes in array
                // order.
                _laneBorders = laneBorders;
                for (int i = 0; i < _laneBorders.Length; i++)
                {
                    Lane bbox = new Lane(_laneBorders[i]);
                    boundingBoxes.Add(bbox);
                }
            }
            else
            if (_laneType == LaneType.LaneGrid)
            {
                Obvebex.MindFusion.Diagramming.Lanes.Grid grid = diagram.LaneGrid;
                // Horizontal flows take one lane per row, sized from the cell spanning the whole
                // row; vertical flows take one lane per column.
                if (_mainConnectorOrientation == SimpleOrientation.LeftToRight || _mainConnectorOrientation == SimpleOrientation.RightToLeft)
                {
                    int rowc = grid.RowCount;
                    for (int i = 0; i < rowc; i++)
                    {
                        RectangleF bounds = grid.GetCellBounds(grid[null, grid.GetRow(i)]);
                        Lane bbox = new Lane(bounds);
                        bbox.LaneObject = grid.GetRow(i);
                        boundingBoxes.Add(bbox);
                    }
                }
                else
                {
                    int colc = grid.ColumnCount;
                    for (int i = 0; i < colc; i++)
                    {
                        RectangleF bounds = grid.GetCellBounds(grid[grid.GetColumn(i), null]);
                        Lane bbox = new Lane(bounds);
                        bbox.LaneObject = grid.GetColumn(i);
                        boundingBoxes.Add(bbox);
                    }
                }
            }
            
            // without swim lanes the whole diagram is a single lane
            if (boundingBoxes.Count <= 0)
            {
                RectangleF bounds = diagram.Bounds;
                Lane bbox = new Lane(bounds);
                bbox.DocLane = true;
                boundingBoxes.Add(bbox);
                _docLane = true; // also a flag
            }

            return boundingBoxes;
        }

        /// <summary>
        /// Re-checks lane consistency, resizes lanes unless the whole diagram is the only lane, and
        /// writes the sizes back to the chosen lane source.
        /// </summary>
        private void ResizeLanes(Diagram diagram)
        {
            LaneTypeException(diagram);

            if (!_docLane)
            {
                // The engine resizes its lanes, honouring ChangeLaneDimensions.
                _flowLayout.ReziseLanes(_changeLaneDimensions);
                if (_laneType == LaneType.LaneNodes)
                {
                    // Lane-marker nodes take their lane's bounds and are re-added to the diagram,
                    // sent to the back, locked and made non-obstacles.
                    foreach (Lane l in _flowLayout.Lanes)
                    {
                        if (l.LaneObject is DiagramNode)
                        {
                            (l.LaneObject as DiagramNode).Bounds = l.Bounds;
                            if (!diagram.Nodes.Contains(l.LaneObject as DiagramNode))
                                diagram.Nodes.Add(l.LaneObject as DiagramNode);

                            (l.LaneObject as DiagramNode).ZIndex = 0;
                            (l.LaneObject as DiagramNode).Locked = true;
                            (l.LaneObject as DiagramNode).Obstacle = false;
                        }
                    }
                }
                else if (_laneType == LaneType.LaneGrid)
                {
                    Obvebex.MindFusion.Diagramming.Lanes.Grid grid = diagram.LaneGrid;
                    grid.AllowResizeHeaders = true;

                    // Grid lane i maps to row i, or column i, in the order BuildLaneList created
                    // them.
                    if (_mainConnectorOrientation == SimpleOrientation.LeftToRight || _mainConnectorOrientation == SimpleOrientation.RightToLeft)
                    {
                        int rowc = grid.RowCount;
                        // Margins place the grid body on lane 0's corner behind the headers, e.g.
                        // lane X 10 and row-header width 30 give LeftMargin -20.
                        grid.ColumnHeaders[0].Width = (_flowLayout.Lanes[0] as Lane).Bounds.Width;
                        float offx = grid.GetRowHeaderBounds().Width;
                        float offy = grid.GetColumnHeaderBounds().Height;
                        grid.LeftMargin = (_flowLayout.Lanes[0] as Lane).Bounds.X - offx;
                        grid.TopMargin = (_flowLayout.Lanes[0] as Lane).Bounds.Y - offy;

                        for (int i = 0; i < rowc; i++)
                            grid.GetRow(i).Height = (_flowLayout.Lanes[i] as Lane).Bounds.Height;
                    }
                    else
                    {
                        int colc = grid.ColumnCount;
                        grid.RowHeaders[0].Height = (_flowLayout.Lanes[0] as Lane).Bounds.Height;
                        float offx = grid.GetRowHeaderBounds().Width;
                        float offy = grid.GetColumnHeaderBounds().Height;
                        grid.LeftMargin = (_flowLayout.Lanes[0] as Lane).Bounds.X - offx;
                        grid.TopMargin = (_flowLayout.Lanes[0] as Lane).Bounds.Y - offy;
                        //without this line grid will change return to previous dimensions
                        grid.HookHeaders = false;
                        for (int i = 0; i < colc; i++)
                            grid.GetColumn(i).Width = (_flowLayout.Lanes[i] as Lane).Bounds.Width;
                    }
                }
                else if (_laneType == LaneType.Custom)
                {
                    // the bounds are not assigned when fewer lane borders than lanes were passed
                    if (_laneBorders.Length > 0 && _flowLayout.Lanes.Count <= _laneBorders.Length)
                    {
                        for (int i = 0; i < _laneBorders.Length; i++)
                            _laneBorders[i] = (_flowLayout.Lanes[i] as Lane).Bounds; 
                    }
                }
            }

            // Bending is done on the cached graph with RecreateGraph forced to false, and the flag
            // stays false after this call.
            if (_linksBend)
            {
                RecreateGraph = false;
                this.BendLinks(diagram);
            }

            // Every link not marked IgnoreLayout rebuilds its geometry from its points and is
            // registered for animation.
            foreach (DiagramLink item in diagram.Links)
            {
                if (item.IgnoreLayout) continue;
                // Update diagram item after the change of orientation
                item.UpdateFromPoints();
                // register for animation
                this.RegisterLink(item);
            }
        }

        /// <summary>
        /// Ensures a cached graph exists and creates an engine only when none is passed in; an
        /// existing engine is returned unchanged.
        /// </summary>
        private Obvebex.MindFusion.Layout.FlowLayout BuildLayouter(Obvebex.MindFusion.Layout.FlowLayout layout, Diagram diagram)
        {
            if (_fGraph == null)
                _fGraph = BuildGraph(diagram, null);

            if (layout == null)
            {
                // (a) - build list of 'swim lanes'
                this.LaneTypeException(diagram);
                // Uses the stored LaneBoundaries as custom lanes; like ArrangeCore, in LaneNodes
                // mode this removes marker nodes from the diagram.
                ArrayList boundingBoxes = this.BuildLaneList(diagram, LaneBoundaries);
                
                // (1.2) - flow layouter configuration
                layout = new Obvebex.MindFusion.Layout.FlowLayout();
                layout.Lanes = boundingBoxes;

                // Settings follow ArrangeCore's, except that LevelOffset is not assigned here and
                // LaneDistance is not replaced with 0 for grid lanes.
                FlowLayoutInfo nfo = new FlowLayoutInfo();
                nfo.HorizontalNodeDistance = NodeDistance;
                nfo.VerticalNodeDistance = NodeDistance;
                nfo.HorizontalGroupOffset = HorizontalGroupOffset;
                nfo.VerticalGroupOffset = VerticalGroupOffset;
                nfo.LaneDistance = LaneDistance;
                nfo.FlowLayoutRules = LayoutRules;
                layout.LayoutInfo = nfo;

                // The graph is attached to the engine here because no engine Arrange call takes
                // place to hand it over.
                layout.iGraph = _fGraph;
            }

            return layout;
        }


        /// <summary>
        /// Throws when lanes are defined by a source other than LaneType; an empty first string
        /// means the definitions are consistent.
        /// </summary>
        private void LaneTypeException(Diagram diagram)
        {
            string first = "";
            string second = "DocLane";

            if (_laneType == LaneType.LaneNodes)
            {
                Obvebex.MindFusion.Diagramming.Lanes.Grid grid = diagram.LaneGrid;
                if (diagram.EnableLanes)
                {
                    first = "LaneGrid"; second = "LaneType.LaneGrid";
                }

                // In LaneNodes mode, non-empty boundaries override the lane-grid message.
                if (LaneBoundaries.Length > 0)
                {
                    first = "an array of rectangles"; second = "LaneType.Custom";
                }
            }
            else if (_laneType == LaneType.Custom && LaneBoundaries.Length > 0)
            {
                Obvebex.MindFusion.Diagramming.Lanes.Grid grid = diagram.LaneGrid;
                if (diagram.EnableLanes)
                {
                    first = "LaneGrid"; second = "LaneType.LaneGrid";
                }

                if (first.Length == 0)
                    foreach (DiagramNode node in diagram.Nodes)
                    {
                        if (node.LayoutTraits.Contains(FlowLayoutTraits.LaneNode) && (bool)node.LayoutTraits[FlowLayoutTraits.LaneNode])
                        {
                            first = "nodes whose LayoutTraits[Obvebex.MindFusion.Layout.FlowLayoutKeysEnum.LaneBox] is set to true";
                            second = "LaneType.LaneBox";
                            break;
                        }
                    }
            }
            else if (_laneType == LaneType.LaneGrid)
            {
                if (LaneBoundaries.Length > 0)
                {
                    first = "an array of rectangles"; second = "LaneType.Custom";
                }
                
                if (first.Length == 0)
                    foreach (DiagramNode node in diagram.Nodes)
                    {
                        if (node.LayoutTraits.Contains(FlowLayoutTraits.LaneNode) && (bool)node.LayoutTraits[FlowLayoutTraits.LaneNode])
                        {
                            first = "nodes whose LayoutTraits[Obvebex.MindFusion.Layout.FlowLayoutKeysEnum.LaneBox] is set to true";
                            second = "LaneType.LaneBox";
                            break;
                        }
                    }
            }

            // The message names the conflicting definition, the LaneType value it would need, and
            // the current one.
            if (first.Length != 0)
                throw new System.Exception("Additional information: Do not use " + first + " to define Lanes, when FlowLayout.LaneObjectType is not set to " + second + "; \nCurrently LaneObjectType = " + _laneType.ToString());
        }
        /// <summary>
        /// Name of the flow layout.
        /// </summary>
        public override string Name
        {
            get
            {
                // Display name returned for this layout.
                return "Flow layout";
            }
        }

        /// <summary>
        /// Gets or sets whether the layout algorithm is allowed to change the swimlane dimensions.
        /// </summary>
        [
        Category("Settings"),
        Description("Specifies whether the layout algorithm is allowed to change the swimlane dimensions."),
        DefaultValue(true)
        ]
        public bool ChangeLaneDimensions
        {
            // Read by ArrangeCore and ResizeLanes when they call the engine.
            get { return _changeLaneDimensions; }
            set { _changeLaneDimensions = value; }
        }


        /// <summary>
        /// Horizontal sub-group offset.
        /// </summary>
        [
        Category("Settings"),
        Description("The horizontal sub-group offset."),
        DefaultValue(typeof(float), "25")
        ]
        public float HorizontalGroupOffset
        {
            // Copied into the layout info by ArrangeCore and BuildLayouter.
            get { return _horizontalGroupOffset; }
            set { _horizontalGroupOffset = value; }
        }
        /// <summary>
        /// Vertical sub-group offset.
        /// </summary>
        [
        Category("Settings"),
        Description("The vertical sub-group offset."),
        DefaultValue(typeof(float), "70")
        ]
        public float VerticalGroupOffset
        {
            get { return _verticalGroupOffset; }
            set { _verticalGroupOffset = value; }
        }

        /// <summary>
        /// Lane border offset.
        /// </summary>
        [
        Category("Settings"),
        Description("Lane border offset."),
        DefaultValue(typeof(float), "4")
        ]
        public float LevelOffset
        {
            // Only ArrangeCore passes this to the engine.
            get { return _levelOffset; }
            set { _levelOffset = value; }
        }


        /// <summary>
        /// Gets or sets the random number generator seed for different layouts each time.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RandomSeed
        {
            get { return _randomSeed; }
            set { _randomSeed = value; }
        }

        /// <summary>
        /// Gets or sets a root node, from which the layout should start arranging.
        /// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramNode Root
        {
            // Looked up in the graph on every ArrangeCore.
            get { return _root; }
            set { _root = value; }
        }

        /// <summary>
        /// Minimal distance between adjacent nodes on the same layer.
        /// </summary>
        [
        Category("Settings"),
        Description("The minimal distance between adjacent nodes on the same layer."),
        DefaultValue(typeof(float), "4")
        ]
        public float NodeDistance
        {
            // Used for both node spacings, and halved to cap the routing grid size in RouteLinks.
            get { return _nodeDistance; }
            set { _nodeDistance = value; }
        }

        /// <summary>
        /// Rules of the layout.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Category("Settings"),
        Description("The rules for the layout.")
        ]
        public FlowLayoutRules LayoutRules
        {
            // Also supplies the main connector orientation, the group start and end identifiers,
            // and the connector direction rules read during routing.
            get { return _layoutRules; }
            set { _layoutRules = value; }
        }
        /// <summary>
        /// Get or set the lane type of the diagrams lanes.
        /// </summary>
        [
        Category("Settings"),
        Description("Specifies how process diagram swimlanes are defined in the current Diagram."),
        DefaultValue(typeof(LaneType), "LaneNodes")
        ]
        public LaneType LaneType
        {
            // Changing this after an arrange does not change the cached engine's lanes, which
            // incremental edits keep using until a full arrange builds new ones.
            get { return _laneType; }
            set { _laneType = value; }
        }

        /// <summary>
        /// Get or set whether the layout should recreate its internal graph each time it's invoked.
        /// </summary>
        [
        Category("Settings"),
        Description("Specifies whether the layout algorithm should recreate its internal graph representation for the diagram."),
        DefaultValue(false)
        ]
        public bool RecreateGraph
        {
            // AddNode may set this to true, and ResizeLanes sets it to false whenever LinksBend is
            // on.
            get { return _recreateGraph; }
            set { _recreateGraph = value; }
        }

        /// <summary>
        /// The lane boundaries for the swimlanes on the diagram.
        /// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public RectangleF[] LaneBoundaries
        {
            // The same array the layout fills with resized bounds in Custom mode;
            // LaneTypeException also checks its length.
            get { return _laneBorders; }
            set { _laneBorders = value; }
        }

        /// <summary>
        /// Minimal distance between adjacent lanes.
        /// </summary>
        [
        Category("Settings"),
        Description("The minimal distance between adjacent lanes."),
        DefaultValue(typeof(float), "0")
        ]
        public float LaneDistance
        {
            // Ignored for grid lanes in ArrangeCore, where the distance is set to 0.
            get { return _laneDistance; }
            set { _laneDistance = value; }
        }

        /// <summary>
        /// Specifies whether links between non-adjacent nodes should bend.
        /// </summary>
        [
        Category("Settings"),
        Description("Specifies whether links between non-adjacent nodes should bend."),
        DefaultValue(true)
        ]
        public bool LinksBend
        {
            // Also decides whether ResizeLanes calls BendLinks after resizing.
            get { return _linksBend; }
            set { _linksBend = value; }
        }

        /// <summary>
        /// Specifies whether longer links should be routed to avoid crossing the diagram nodes.
        /// </summary>
        [
        Category("Settings"),
        Description("Specifies whether longer links should be routed to avoid crossing the diagram nodes."),
        DefaultValue(false)
        ]
        public bool AutoRoute
        {
            // When false, RouteLinks only resets link shapes and does no routing.
            get { return _autoReroute; }
            set { _autoReroute = value; }
        }
    }
}
