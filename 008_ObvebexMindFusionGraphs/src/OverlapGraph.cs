using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Represents an overlap graph: an undirected graph constructed from a set
    /// of intervals, in which each vertex represents an interval from the set,
    /// and two vertices are adjacent only if their corresponding intervals
    /// overlap.
    /// </summary>
    public class OverlapGraph : Graph
    {
        /// <summary>
        /// Gets or sets the intervals the overlap graph is based on.
        /// </summary>
        internal IList<Interval> intervals;

        /// <summary>
        /// Stores the vertex that corresponds to each interval.
        /// </summary>
        private Dictionary<Interval, Vertex> intervalVertices;

        /// <summary>
        /// Stores the interval that corresponds to each vertex.
        /// </summary>
        internal Dictionary<Vertex, Interval> vertexIntervals;

        /// <summary>
        /// Initializes a new overlap graph for a collection of intervals.
        /// </summary>
        public OverlapGraph(IList<Interval> intervals)
        {
            // Create a vertex for each interval
            intervalVertices = new Dictionary<Interval, Vertex>();
            vertexIntervals = new Dictionary<Vertex, Interval>();
            foreach (Interval i in intervals)
            {
                Vertex v = new Vertex();
                // The list index of each vertex equals the index of its interval, which the edge
                // loop below and MaxIndependentSet rely on.
                vertices.Add(v);
                intervalVertices[i] = v;
                vertexIntervals[v] = i;
            }

            // Add edges for overlapping pairs of intervals
            for (int i = 0; i < intervals.Count - 1; i++)
            {
                for (int j = i + 1; j < intervals.Count; j++)
                {
                    Interval i1 = intervals[i];
                    Interval i2 = intervals[j];
                    // Each unordered pair is tested once, so this is O(n^2) and gives one edge per
                    // overlapping pair.
                    if (i1.Overlaps(i2))
                        AddEdge(vertices[i], vertices[j]);
                }
            }

            SetItemIndices();
            this.intervals = new List<Interval>(intervals);
        }

        /// <summary>
        /// Finds the maximum set of mutually nonoverlapping intervals
        /// </summary>
        public Set<Vertex> MaxIndependentSet()
        {
            if (vertices.Count == 0)
                return new Set<Vertex>();
            SetItemIndices();

            // Create a containment graph for the set of intervals
            Graph containmentGraph = new Graph();

            foreach (Interval i in intervals)
                containmentGraph.AddVertex();

            for (int i = 0; i < intervals.Count; i++)
                for (int j = 0; j < intervals.Count; j++)
                {
                    Interval i1 = intervals[i];
                    Interval i2 = intervals[j];
                    // An edge i->j means interval i contains interval j; intervals that compare
                    // equal to each other are skipped.
                    if (i1 != i2 && i1.Contains(i2))
                        containmentGraph.AddEdge(
                            containmentGraph.Vertices[i],
                            containmentGraph.Vertices[j]);
                }

            // Compute node levels in the graph
            Vertex root = new Vertex();
            foreach (Vertex v in containmentGraph.Vertices)
                containmentGraph.AddEdge(root, v);

            containmentGraph.Vertices.Add(root);
            containmentGraph.SetItemIndices();

            inclusionLevels = new Dictionary<int, int>();
            levelVertices = new List<List<Vertex>>();
            // A vertex's level is the height of its containment tree under it; leaves, which
            // contain nothing, are on level 0.
            SetInclusionLevel(root);

            Dictionary<Vertex, int> setWeight = new Dictionary<Vertex, int>();
            foreach (Vertex v in levelVertices[0])
                setWeight[v] = 1;
            Dictionary<Vertex, Set<Vertex>> prevLevelMIS = new Dictionary<Vertex, Set<Vertex>>();
            foreach (Vertex v in levelVertices[0])
                prevLevelMIS[v] = new Set<Vertex>();

            // Traverse the graph from bottom to top and build weighted
            // independent sets
            for (int i = 1; i < levelVertices.Count; i++)
            {
                foreach (Vertex v in levelVertices[i])
                {
                    // Build a graph of the child intervals
                    List<Interval> children = new List<Interval>();
                    // Vertices are matched to intervals by index, which works because the two
                    // graphs were built in the same order.
                    foreach (Edge e in containmentGraph.Vertices[v.index].OutEdges)
                        children.Add(intervals[e.Destination.index]);

                    IntervalGraph children2 = new IntervalGraph(children);
                    children2.SetItemIndices();
                    foreach (Interval child in children)
                        children2.intervalVertices[child].Weight =
                            setWeight[intervalVertices[child]];

                    // Compute the maximum weighted independent set, which will
                    // contribute to our computation of the maximum independent set
                    // that contains v.
                    List<Vertex> misOfChildren = children2.MaxWeightedIndependentSet();
                    Set<Vertex> mis = new Set<Vertex>();
                    foreach (Vertex vc in misOfChildren)
                    {
                        Interval ivc = children2.intervals[vc.index];
                        Vertex vcorig = intervalVertices[ivc];
                        mis.Add(vcorig);
                        // This adds the whole set already built inside the chosen child interval
                        // along with the child.
                        mis.Add(prevLevelMIS[vcorig]);
                    }
                    prevLevelMIS[v] = mis;
                    // The weight counts the intervals inside v plus v itself, so the next level
                    // can trade v off against the intervals it contains.
                    setWeight[v] = mis.Count + 1;
                }
            }

            // Find the maximum independent set containing the root
            IntervalGraph orig = new IntervalGraph(intervals);
            orig.SetItemIndices();
            foreach (Interval child in intervals)
                orig.intervalVertices[child].Weight = setWeight[intervalVertices[child]];

            List<Vertex> maxWtIndSet = orig.MaxWeightedIndependentSet();
            Set<Vertex> maxIndSet = new Set<Vertex>();

            // The weighted picks at the top level are expanded into the intervals they contain,
            // which gives the final set.
            foreach (Vertex v in maxWtIndSet)
            {
                Vertex v2 = vertices[v.index];
                maxIndSet.Add(v2);
                maxIndSet.Add(prevLevelMIS[v2]);
            }

            return maxIndSet;
        }

        /// <summary>
        /// Stores the inclusion level of the vertices in the vertex
        /// inclusion graph
        /// </summary>
        private Dictionary<int, int> inclusionLevels;

        /// <summary>
        /// Stores the vertices at each level in the inclusion graph
        /// </summary>
        private List<List<Vertex>> levelVertices;

        /// <summary>
        /// Perform a DFS to compute the inclusion level of vertex and its
        /// descendants
        /// </summary>
        private int SetInclusionLevel(Vertex vertex)
        {
            // Results are cached, so each vertex is visited only once even when several intervals
            // contain it.
            if (inclusionLevels.ContainsKey(vertex.index))
                return inclusionLevels[vertex.index];

            // Leaf nodes are on level 0
            if (vertex.OutEdges.Count == 0)
            {
                AssignVertexToLevel(vertex, 0);
                return 0;
            }

            // Traverse child nodes to compute inclusion level
            int maxChild = -1;
            foreach (Edge e in vertex.OutEdges)
            {
                Vertex child = e.Destination;
                maxChild = System.Math.Max(maxChild, SetInclusionLevel(child));
            }

            AssignVertexToLevel(vertex, maxChild + 1);
            return maxChild + 1;
        }

        /// <summary>
        /// Stores a vertex at a specific inclusion level
        /// </summary>
        private void AssignVertexToLevel(Vertex vertex, int level)
        {
            inclusionLevels[vertex.index] = level;
            // Levels are reached in order, with no level skipped, so one new list at a time is
            // enough.
            if (levelVertices.Count <= level)
                levelVertices.Add(new List<Vertex>());

            // Only add original vertices to level vertices
            if (vertex.index < vertices.Count)
                levelVertices[level].Add(vertices[vertex.index]);
        }
    }
}
