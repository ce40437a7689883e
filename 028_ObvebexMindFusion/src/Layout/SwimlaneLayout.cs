/*
 * Places graph nodes on a grid of lanes and levels. A node's lane comes from its Lane trait and
 * its level from LayerDistributor. The graph is then split into subgraphs, which are shifted along
 * the level axis so that no two share a cell within a lane. An optional compaction pass pulls
 * nodes toward lower levels through empty cells, and the reversed direction mirrors the levels.
 * Lane sizes come from an existing ISwimlaneGrid or from node sizes plus LaneDistance, level sizes
 * come from node sizes plus NodeDistance, and running sums of these give each cell's offset. Each
 * node is centered in its cell, and the grid, when given, is resized to match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Automatically lays out nodes and links in a number of parallel swimlanes.
    /// </summary>
	[AccessAttribute(AccessType.Public)]
    internal class SwimlaneLayout
    {
        /// <summary>
        /// Wrapped copy of the input graph; it and the progress fields below are reset at the start
        /// of each Arrange call.
        /// </summary>
        private Graph _graph;
        private int _current;
        private int _total;
        /// <summary>
        /// Optional callback invoked with the current step and the total between stages; null
        /// disables reporting.
        /// </summary>
        private LayoutProgress _progress;
        
        /// <summary>
        /// Initializes the layout settings.
        /// </summary>
        public SwimlaneLayout()
        {
        }

        /// <summary>
        /// Arranges the graph.
        /// </summary>
        /// <param name="graph">Object containing the graph to be laid out.</param>
        /// <param name="builder">Object to use for writing the new node data.</param>
        /// <param name="info">Object containing the swimlane distribution settings.</param>
        /// <returns>True if the graph was laid out successfully.</returns>
        public bool Arrange(IGraph graph, IGraphBuilder builder, SwimlaneLayoutInfo info)
        {
            // Runs the full layout without progress reporting.
            return Arrange(graph, builder, info, null);
        }

        /// <summary>
        /// Arranges the graph.
        /// </summary>
        /// <param name="graph">Object containing the graph to be laid out.</param>
        /// <param name="builder">Object to use for writing the new node data.</param>
        /// <param name="info">Object containing the swimlane distribution settings.</param>
        /// <param name="progress">Delegate to receive progress notifications.</param>
        /// <returns>True if the graph was laid out successfully.</returns>
        public bool Arrange(IGraph graph, IGraphBuilder builder, SwimlaneLayoutInfo info, LayoutProgress progress)
        {
            // Wrapping the input builds the GraphNode view whose nodes are iterated for lanes,
            // levels and sizes; the lane and level dictionaries below are keyed by these nodes.
            _graph = new Graph(graph);

            _progress = progress;
            _current = 0;
            _total = 7;
            
            if (_progress != null) _progress(_current++, _total);

			#region Create lane and intra-lane sort order

			// 1. Read lanes
			Dictionary<GraphNode, int> laneOrder = new Dictionary<GraphNode, int>(new GraphNodeComparer());
			// Lane count is the highest lane index plus one, so lanes with no nodes still get a
			// slot; for example, lanes 0 and 3 give four lanes.
			int laneCount = 0;

			foreach (GraphNode node in _graph.Nodes)
			{
				// Nodes without a Lane trait go to lane 0.
				int lane = 0;
				if (node.Node.Traits.Contains(SwimlaneLayoutTraits.Lane))
					lane = (int)node.Node.Traits[SwimlaneLayoutTraits.Lane];

				laneOrder[node] = lane;
				laneCount = Math.Max(lane + 1, laneCount);
			}

			// 2. Read intra-lane order 
			Dictionary<GraphNode, int> distributedLevels = info.CustomSortOrder ?
				LayerDistributor.ApplyCustomOrder(_graph, laneOrder) :
				LayerDistributor.Distribute(_graph, laneOrder, out var levelCount);

			if (_progress != null) _progress(_current++, _total);
			#endregion

			// Copies the levels of this graph's nodes into a separate dictionary with the same
			// comparer, which the shifting and compaction steps below then modify.
			Dictionary<GraphNode, int> levels = new Dictionary<GraphNode, int>(new GraphNodeComparer());
			foreach (GraphNode node in _graph.Nodes)
				levels[node] = distributedLevels[node];

			if (_progress != null) _progress(_current++, _total);
            
            // Subgraphs are wrapped again as Graph objects, so their GraphNode instances differ
            // from those of _graph; lookups in laneOrder and levels still work because
            // GraphNodeComparer matches nodes by their underlying node.
            IGraph[] subgraphs = GraphSplitter.Split(graph, builder);
            Graph[] parts = new Graph[subgraphs.Length];

            for (int p = 0; p < subgraphs.Length; p++)
                parts[p] = new Graph(subgraphs[p]);
            
            // move nodes backwards before backlinks

            int[] backShifts = new int[laneCount];

            // backShifts[l] holds the highest level already taken in lane l by earlier subgraphs;
            // -1 means no earlier subgraph uses the lane yet.
            for (int l = 0; l < backShifts.Length; l++)
                backShifts[l] = -1;

            foreach (Graph g in parts)
            {
                // Each subgraph moves as a whole by one shift, which keeps its internal level
                // differences intact. For example, if an earlier subgraph fills lane 0 up to level
                // 2 and this subgraph has a node at lane 0, level 1, the shift is 2 - 1 + 1 = 2
                // and that node lands on level 3. Nodes already past the taken level need no shift
                // and only move further out.
                int maxShift = 0;

                // compute the maximal distance between a lane/level 
                // pair to the same for every subgraph node
                foreach (GraphNode n in g.Nodes)
                {
                    int lane = laneOrder[n];
                    int level = levels[n];
                    int maxLevel = backShifts[lane];

                    // shift only backwards
                    if (level > maxLevel)
                        continue;

                    maxShift = Math.Max(maxShift, maxLevel - level + 1);
                }

                foreach (GraphNode n in g.Nodes)
                {
                    int lane = laneOrder[n];
                    int level = levels[n];

                    int shiftedLevel = level + maxShift;
                    levels[n] = shiftedLevel;

                    // Recording the highest shifted level per lane makes later subgraphs start
                    // after this one in every lane it uses.
                    backShifts[lane] = Math.Max(backShifts[lane], shiftedLevel);
                }
            }

            // Level count is recomputed from the shifted levels; with no nodes it stays 0 and the
            // arrays sized by it are empty.
            levelCount = 0;
            foreach (int level in levels.Values)
                levelCount = Math.Max(levelCount, level + 1);

            // find optimal positions
            GraphNode[,] nodePoints = new GraphNode[laneCount, levelCount];

            // Grid of occupied cells indexed by lane and then level; the compaction pass reads and
            // rewrites it.
            foreach (GraphNode node in _graph.Nodes)
                nodePoints[laneOrder[node], levels[node]] = node;

            // compact
			var compactHelper = new GraphNode(RectangleF.Empty);

			// compactHelper is a placeholder written into empty cells that a same-level link
			// crosses, so that no node is moved into a cell a link runs through. Levels are
			// processed from the lowest up, so each node moves against lower levels that are
			// already settled.
			if (info.CompactNodes)
            {
                for (int i = 0; i < levelCount; i++)
                {
                    for (int k = 0; k < i; k++)
                    {
                        // scan for inward connections through empty spaces
                        for (int j = 0; j < laneCount; j++)
                        {
                            GraphNode prev = nodePoints[j, k];
                            if (prev == null)
                                continue;

                            foreach (GraphLink outlink in prev.OutLinks)
                            {
                                GraphNode next = OtherEnd(outlink, prev);
                                // Only links whose other end sits on the same level k run straight
                                // across lanes; the cells strictly between the two lanes are
                                // marked.
                                if (levels[next] == k)
                                {
                                    // the link passes through empty cells
                                    int minLane = Math.Min(laneOrder[prev], laneOrder[next]);
                                    int maxLane = Math.Max(laneOrder[prev], laneOrder[next]);
                                    for (int z = minLane + 1; z < maxLane; z++)
                                    {
                                        if (nodePoints[z, k] == null)
                                            nodePoints[z, k] = compactHelper;
                                    }
                                }
                            }
                        }
                    }

                    // shift nodes
                    for (int lane = 0; lane < laneCount; lane++)
                    {
                        GraphNode curr = nodePoints[lane, i];
                        if (curr == null)
                            continue;

                        // The node steps to lower levels one cell at a time while the next lower
                        // cell in its lane is free, but never below MinLevel. For example, a node
                        // at level 5 with a neighbor on level 2 and levels 4 to 2 free stops on
                        // level 2; if level 3 were taken, it would stop on level 4.
                        int moveup = i;
                        while (moveup > MinLevel(curr, levels))
                        {
                            if (nodePoints[lane, moveup - 1] != null)
                                break;

                            moveup--;
                        }
                        
                        // Clearing the old cell before writing the new one keeps the grid
                        // consistent even when the node does not move.
                        nodePoints[lane, i] = null;
                        nodePoints[lane, moveup] = curr;
                        levels[curr] = moveup;
                    }
                }
            }

            // Level count is recomputed because compaction may have emptied the highest levels;
            // the reversal below maps level v to levelCount - 1 - v, so with 4 levels, level 0
            // becomes 3.
            levelCount = 0;
            foreach (int level in levels.Values)
                levelCount = Math.Max(levelCount, level + 1);

            // flip if selected
            if (info.Direction == Direction.Reversed)
            {
                // invert levels
                foreach (GraphNode node in _graph.Nodes)
                    levels[node] = levelCount - 1 - levels[node];

                // invert nodePoints
                for (int lane = 0; lane < laneCount; lane++)
                {
                    for (int level = 0; level < levelCount; level++)
                    {
                        int first = level;
                        int second = levelCount - 1 - first;

                        GraphNode tempNode = nodePoints[lane, first];
                        nodePoints[lane, first] = nodePoints[lane, second];
                        nodePoints[lane, second] = tempNode;
                    }
                }
            }

            if (_progress != null) _progress(_current++, _total);

            // An optional grid whose rows (horizontal) or columns (vertical) represent lanes; when
            // it is null, sizes come from nodes only and nothing is written back.
            ISwimlaneGrid grid = info.SwimlaneGrid;

            // determine min widths
            float[] minWidths = new float[laneCount];
            float[] minHeights = new float[levelCount];

            // Existing grid sizes are used only if KeepLaneSizes is set and the grid already has
            // at least one row or column per lane.
            bool useTableSizes = false;

            if (info.KeepLaneSizes)
            {
                if (grid != null)
                {
                    if (info.Orientation == Orientation.Horizontal)
                        useTableSizes = grid.GetRowCount() >= laneCount;
                    else
                        useTableSizes = grid.GetColumnCount() >= laneCount;
                }
            }
            
            if (useTableSizes)
            {
                for (int i = 0; i < laneCount; i++)
                {
                    if (info.Orientation == Orientation.Horizontal)
                        minWidths[i] = grid.GetRowHeight(i);
                    else
                        minWidths[i] = grid.GetColumnWidth(i);
                }
            }
            else
            {
                // widths by node size
                foreach (GraphNode node in _graph.Nodes)
                {
                    int lane = laneOrder[node];
					float nodeWidth = node.Bounds.Width;
					float nodeHeight = node.Bounds.Height;

                    // In horizontal orientation lanes are rows, so a lane's size is set by node
                    // heights; otherwise it is set by node widths. In both cases the largest node
                    // in the lane plus LaneDistance counts.
                    if (info.Orientation == Orientation.Horizontal) 
                        minWidths[lane] = Math.Max(minWidths[lane], nodeHeight + info.LaneDistance);
                    else
                        minWidths[lane] = Math.Max(minWidths[lane], nodeWidth + info.LaneDistance);
                }
            }

            // heights by node size
            foreach (GraphNode node in _graph.Nodes)
            {
                int level = levels[node];
                float nodeWidth = node.Bounds.Width;
                float nodeHeight = node.Bounds.Height;

                // Level sizes use the other node dimension plus NodeDistance, taking the largest
                // node on each level.
                if (info.Orientation == Orientation.Horizontal)
                    minHeights[level] = Math.Max(minHeights[level], nodeWidth + info.NodeDistance);
                else
                    minHeights[level] = Math.Max(minHeights[level], nodeHeight + info.NodeDistance);
            }

            // ensure nonempty height
            if (!info.CollapseEmptyLanes)
            {
                // Lanes of size zero, such as lanes without nodes, get LaneDistance as their size
                // unless collapsing is requested; in that case they take no space.
                for (int i = 0; i < minWidths.Length; i++)
                {
                    if (minWidths[i] == 0)
                        minWidths[i] = info.LaneDistance;
                }
            }
            
            // summultate preceding
            float[] laneLefts = new float[laneCount];
            float[] levelTops = new float[levelCount];
            float sum = 0;

            // laneLefts[i] is the far edge of lane i, so lane i starts at laneLefts[i - 1]; for
            // example, widths 40 and 60 give 40 and 100, and lane 1 spans 40 to 100.
            for (int i = 0; i < minWidths.Length; i++)
            {
                sum += minWidths[i];
                laneLefts[i] = sum;
            }

            sum = 0;
            for (int i = 0; i < minHeights.Length; i++)
            {
                sum += minHeights[i];
                levelTops[i] = sum;
            }

            // position nodes and subgraphs
            foreach (Graph g in parts)
            {
                foreach (GraphNode node in g.Nodes)
                {
                    int lane = laneOrder[node];
                    int level = levels[node];

                    RectangleF bounds = node.Bounds;

                    // Each node is centered in its cell: margin plus cell start plus half the cell
                    // size minus half the node size. For example, in vertical orientation with
                    // margin 10, lane 1 starting at 40 with width 60 and a node of width 20, X =
                    // 10 + 40 + 30 - 10 = 70.
                    if (info.Orientation == Orientation.Horizontal)
                    {
                        bounds.X = info.Margins.Width
                            + (level == 0 ? 0 : levelTops[level - 1]) 
                            + minHeights[level] / 2f - bounds.Width / 2f;
                        
                        bounds.Y = info.Margins.Height 
                            + ((lane == 0) ? 0 : laneLefts[lane - 1])
                            + minWidths[lane] / 2f - bounds.Height / 2f;
                    }
                    else
                    {
                        bounds.X = info.Margins.Width 
                            + ((lane == 0) ? 0 : laneLefts[lane - 1])
                            + minWidths[lane] / 2f - bounds.Width / 2f;

                        bounds.Y = info.Margins.Height
                            + (level == 0 ? 0 : levelTops[level - 1])
                            + minHeights[level] / 2f - bounds.Height / 2f;
                    }
                    // Bounds are written to the underlying node rather than to the GraphNode
                    // wrapper.
                    node.Node.Bounds = bounds;
                }
            }

			if (_progress != null) _progress(_current++, _total);

			#region Set lane sizes
			// The grid is reshaped to one row or column per lane, with a single cell along the
			// level axis whose size is the total of all level sizes.
			if (grid != null)
            {
				// determine dimension and size of lanes based on orientation
				if (info.Orientation == Orientation.Horizontal)
				{
					grid.SetColumnCount(1);
					grid.SetRowCount(laneCount);
				}
				else
				{
					grid.SetColumnCount(laneCount);
					grid.SetRowCount(1);
				}

				for (int i = 0; i < laneCount; i++)
				{
					if (info.Orientation == Orientation.Horizontal)
						grid.SetRowHeight(i, minWidths[i]);
					else
						grid.SetColumnWidth(i, minWidths[i]);
				}

				// Skipped when there are no levels, since levelTops is then empty.
				if (levelTops.Length != 0)
				{
					if (info.Orientation == Orientation.Horizontal)
						grid.SetColumnWidth(0, levelTops[levelTops.Length - 1]);
					else
						grid.SetRowHeight(0, levelTops[levelTops.Length - 1]);
				}

                grid.SetLeftMargin(info.Margins.Width);
                grid.SetTopMargin(info.Margins.Height);
            }
			#endregion

			if (_progress != null) _progress(_current++, _total);
            return true;
        }

        /// <summary>
        /// Returns the highest level among the node's neighbors through incoming and outgoing links
        /// that are not above the node's own level in y, or 0 if there are none. Compaction stops
        /// at that level, so a node never moves past a connected node on a lower level.
        /// </summary>
        private int MinLevel(GraphNode node, Dictionary<GraphNode, int> y)
        {
            int level = 0;
            
            foreach (GraphLink link in node.InLinks)
            {
                GraphNode other = OtherEnd(link, node);
                // Neighbors on higher levels are ignored because they do not limit moving toward
                // lower levels.
                if (y[other] > y[node])
                    continue;
                level = Math.Max(level, y[other]);
            }

            foreach (GraphLink link in node.OutLinks)
            {
                GraphNode other = OtherEnd(link, node);
                if (y[other] > y[node])
                    continue;
                level = Math.Max(level, y[other]);
            }

            return level;
        }
        
        /// <summary>
        /// Returns the endpoint of the link that is not the given node, comparing by reference; for
        /// a link from a node to itself it returns that node.
        /// </summary>
        private static GraphNode OtherEnd(GraphLink link, GraphNode node)
        {
            return ((object)node == (object)link.Origin ? link.Destination : link.Origin);
        }
    }
}
