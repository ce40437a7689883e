using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// An orthogonal drawing is a division of the drawing surface into grid
    /// with each vertex in a grid point and each edge in a sequence of grid
    /// lines.
    /// </summary>
    public class OrthogonalDrawing
    {
        protected OrthogonalDrawing(){ }

        /// <summary>
        /// Generates an orthogonal drawing for a graph.
        /// </summary>
        public OrthogonalDrawing(Graph graph, bool directed)
        {
            // The parameter is overwritten here, so the st-graph conversion and the undo step
            // below always run whatever the caller passes.
            directed = false;

            // A graph without vertices or edges gets a trivial drawing.
            if (graph.Vertices.Count == 0 || graph.Edges.Count == 0)
            {
                vertexPoints = new Dictionary<Vertex, Point>();
                foreach (Vertex v in graph.Vertices)
                    vertexPoints.Add(v, default(Point));
                edgePoints = new Dictionary<Edge, List<Point>>();
                drawingGrid = new DrawingGrid(graph, vertexPoints, edgePoints);
                return;
            }

            // Form a planar graph by replacing crossings with dummy vertices
            Dictionary<Edge, List<Edge>> planarizationReplacements =
                new Dictionary<Edge, List<Edge>>();
            // Crossings become dummy vertices; planarizationReplacements keeps each original
            // edge's chain of pieces so its full path can be rebuilt at the end.
            Graph g = graph.Planarize(planarizationReplacements);

            // Help visibility building.
            foreach (Edge e in g.Edges)
                e.temporary = false;

            // Add edges to make the graph biconnected.
            List<Edge> biconnectingArcs = g.PlanarMakeBiconnected();
            
            // Split the vertices with higher degree
            Dictionary<Vertex, Graph> trees = g.SplitToMaxDegree(
                4, g.GetPlanarEmbedding());

            // We need indices.
            g.SetItemIndices();

            // Make the graph an st-graph.
            List<Edge> unitingEdges = null;
            if(!directed)
                unitingEdges = g.ConvertToStGraph();

            // Build orthogonal representation.
            Representation rep = new Representation(g, true);
            Dictionary<Vertex, List<Edge>> vertexOutEdgesOrdering = new Dictionary<Vertex, List<Edge>>();
            Dictionary<Edge, List<Edge>> inMedianMap = new Dictionary<Edge, List<Edge>>();
            Dictionary<Edge, List<Edge>> outMedianMap = new Dictionary<Edge, List<Edge>>();
            // The first and last vertices in topological order are skipped; they are the source
            // and sink and are placed separately below.
            for (int ind = 1; ind < g.Vertices.Count - 1; ind++)
            {
                int vertex = rep.TopologicalSort[ind];
                Vertex v = g.Vertices[vertex];
                List<Edge> order = new List<Edge>();

                // After the split, an inner vertex has 1 to 3 incoming edges; the chosen pair of
                // edges will share one vertical line at v.
                switch (v.InEdges.Count)
                {
                    case 1:
                        // Keep the angle of the in-edge with the out-median.
                        order.Add(v.InEdges[0]);
                        order.Add(rep.GetOutMedian(v));
                        break;
                    case 2:
                        // Keep the angles of the edges with each other.
                        order.Add(rep.LeftMostIncoming(v));
                        order.Add(rep.RightMostOutgoing(v));
                        break;
                    case 3:
                        // Keep the angle between the in-median and the out-edge.
                        order.Add(rep.GetInMedian(v));
                        order.Add(v.OutEdges[0]);
                        break;
                }

                // A copy is kept because `order` is later extended in place when chains are
                // joined.
                vertexOutEdgesOrdering[v] = new List<Edge>(order);
                inMedianMap[order[0]] = order;
                outMedianMap[order[1]] = order;
            }

            // Add the inedge replacements to the corresponding out-edge replacements.
            foreach (Edge e in g.Edges)
            {
                // An edge that ends one pair and starts another joins the two into one chain, so
                // every edge in the chain shares one vertical line.
                if (outMedianMap.ContainsKey(e) && inMedianMap.ContainsKey(e))
                {
                    List<Edge> outEdges = outMedianMap[e];
                    List<Edge> inEdges = inMedianMap[e];
                    outEdges.RemoveAt(outEdges.Count - 1);
                    outEdges.AddRange(inEdges);
                    inMedianMap[outEdges[0]] = outEdges;
                    outMedianMap[outEdges[outEdges.Count - 1]] = outEdges;
                }
            }

            List<List<Edge>> mergeSelects = new List<List<Edge>>();
            foreach (KeyValuePair<Edge, List<Edge>> kvp in outMedianMap)
            {
                var key = kvp.Key;
                var value = kvp.Value;
                // Each chain is taken once, through the map entry for its last edge.
                if (key == value[value.Count - 1])
                    mergeSelects.Add(value);
            }

            ConstrainedVisibility visibility =
                new ConstrainedVisibility(g, mergeSelects);

            // Build the drawing.
            
            // Place the vertices.
            vertexPoints = new Dictionary<Vertex, Point>();
            foreach (Vertex v in g.Vertices)
            {
                if (v == rep.Sink || v == rep.Source)
                    continue;

                HSegment vertexSegment = visibility.VertexSegments[v];
                Edge outMedian = vertexOutEdgesOrdering[v][0];
                VSegment edgeSegment = visibility.EdgeSegments[outMedian];
                // A vertex takes x from the vertical segment of its first ordered edge and y from
                // its own horizontal segment.
                Point point = new Point((int)edgeSegment.x, (int)vertexSegment.y);
                vertexPoints[v] = point;
            }
            /// Source & Sink
            Vertex src = rep.Source;
            HSegment sourceVertexSegment = visibility.VertexSegments[src];
            List<Edge> outSourceEdges = rep.GetOutEdges(src);
            // The source and sink are placed on their middle out-edge and middle in-edge. For
            // example, with 4 edges this is the edge at index 2.
            Edge outSourceMedian = outSourceEdges[outSourceEdges.Count / 2];
            VSegment sourceEdgeSegment = visibility.EdgeSegments[outSourceMedian];
            Point sourcePoint = new Point((int)sourceEdgeSegment.x,
                                          (int)sourceVertexSegment.y);
            vertexPoints[src] = sourcePoint;

            Vertex sink = rep.Sink;
            HSegment sinkVertexSegment = visibility.VertexSegments[sink];
            List<Edge> inSinkEdges = rep.GetInEdges(sink);
            Edge inSinkMedian = inSinkEdges[inSinkEdges.Count / 2];
            VSegment sinkEdgeSegment = visibility.EdgeSegments[inSinkMedian];
            Point sinkPoint = new Point((int)sinkEdgeSegment.x,
                                        (int)sinkVertexSegment.y);
            vertexPoints[sink] = sinkPoint;
            

            // Build the paths for the edges.
            edgePoints = new Dictionary<Edge, List<Point>>();
            foreach (Edge e in g.Edges)
            {
                List<Point> path = new List<Point>();
                VSegment edgeSegment = visibility.EdgeSegments[e];
                /// Source & sink.
                if (e.Origin == src && src.OutEdges.Count == 4 && e == outSourceEdges[0])
                {
                    path.Add(vertexPoints[src]);
                    path.Add(new Point(path[0].X, path[0].Y - 1));
                    path.Add(new Point((int)edgeSegment.x, path[0].Y - 1));

                    // The same detour is used at the sink end, this time one row below the sink,
                    // when that edge is also the sink's first of four in-edges.
                    if (e.Destination == sink && sink.InEdges.Count == 4 && e == inSinkEdges[0])
                    {
                        path.Add(new Point((int)edgeSegment.x,
                            vertexPoints[e.Destination].Y + 1));
                        path.Add(new Point(vertexPoints[e.Destination].X,
                            vertexPoints[e.Destination].Y + 1));
                    }
                    else
                    {
                        path.Add(new Point((int)edgeSegment.x,
                            vertexPoints[e.Destination].Y));
                    }
                    path.Add(vertexPoints[e.Destination]);
                    edgePoints[e] = path;
                }
                else if (e.Destination == sink && sink.InEdges.Count == 4 && e == inSinkEdges[0])
                {
                    path.Add(vertexPoints[e.Origin]);
                    path.Add(new Point((int)edgeSegment.x, path[0].Y));
                    path.Add(new Point((int)edgeSegment.x, vertexPoints[sink].Y + 1));
                    path.Add(new Point(vertexPoints[sink].X, vertexPoints[sink].Y + 1));
                    path.Add(vertexPoints[sink]);
                    edgePoints[e] = path;
                }
                else
                {
                    /// General case.
                    /// Source.
                    Vertex v1 = e.Origin;
                    HSegment vertexSegment1 = visibility.VertexSegments[v1];

                    /// Sink.
                    Vertex v2 = e.Destination;
                    HSegment vertexSegment2 = visibility.VertexSegments[v2];
                    path.Add(vertexPoints[v1]);
                    // The general path has at most two bends: along the origin's row to the edge's
                    // column, then along that column to the destination's row.
                    path.Add(new Point((int)edgeSegment.x, (int)vertexSegment1.y));
                    path.Add(new Point((int)edgeSegment.x, (int)vertexSegment2.y));
                    path.Add(vertexPoints[v2]);
                    edgePoints[e] = path;
                }
            }

            // Undo changes made by the directing procedures.
            if (!directed)
            {
                foreach (Edge e in unitingEdges)
                {
                    // Edges the st-conversion turned around are flipped back, and their point
                    // lists are reversed so the paths run from origin to destination.
                    e.Reverse();
                    edgePoints[e].Reverse();
                }
            }

            // Merge the paths of the split vertices.
            foreach (KeyValuePair<Vertex, Graph> kvp in trees)
            {
                Vertex vertex = kvp.Key;
                Graph tree = kvp.Value;
                int halfDegree = tree.Vertices.Count / 2;
                // Each tree is walked from both ends towards its middle, so the edges on each half
                // are moved back to the split vertex.
                MergePaths(vertex, tree, 1, halfDegree + 1, 1);
                MergePaths(vertex, tree, tree.Vertices.Count - 1,
                    halfDegree, -1);
            }

            // Remove the added replacement edges.
            foreach (KeyValuePair<Vertex, Graph> kvp in trees)
            {
                Graph tree = kvp.Value;
                foreach (Edge edge in tree.Edges)
                    g.RemoveEdge(edge);
                // Index 0 is skipped because it is the original vertex; the rest are the added
                // split vertices.
                for (int i = 1; i < tree.Vertices.Count; i++)
                    g.Vertices.Remove(tree.Vertices[i]);
            }

            // Remove the added temporary edges.
            foreach (Edge edge in biconnectingArcs)
                g.RemoveEdge(edge);

            // Copy vertex locations back to original graph.
            Dictionary<Vertex, Point> stgVertexPoints = vertexPoints;
            vertexPoints = new Dictionary<Vertex, Point>();
            foreach (Vertex v in graph.Vertices)
                vertexPoints[v] = stgVertexPoints[g.vertexOrigToCopyMap[v]];

            // Copy edge locations back to original graph.
            Dictionary<Edge, List<Point>> stgEdgePoints = edgePoints;
            edgePoints = new Dictionary<Edge, List<Point>>();
            foreach (Edge e in graph.Edges)
                if (stgEdgePoints.ContainsKey(g.edgeOrigToCopyMap[e]))
                    edgePoints[e] = stgEdgePoints[g.edgeOrigToCopyMap[e]];
            
            // Restore replaced path and visualize crossings as edge bends.
            foreach (KeyValuePair<Edge, List<Edge>> kvp in
                planarizationReplacements)
            {
                List<Edge> path = kvp.Value;
                // A crossing becomes a point shared by consecutive pieces of the same edge path.
                edgePoints[kvp.Key] = MergePath(path, stgEdgePoints);
            }

            drawingGrid = new DrawingGrid(graph, vertexPoints, edgePoints);
        }

        /// <summary>
        /// Traverses a dummy path and copies the points for the edges.
        /// </summary>
        protected void MergePaths(Vertex v, Graph c, int rs, int re, int step)
        {
            // `copy` gathers the points of the tree edges walked so far, from the split vertex out
            // to the current tree vertex.
            List<Point> copy = new List<Point>();
            Vertex next = v;
            for (int i = rs; i != re; i += step)
            {
                Vertex vi = c.Vertices[i];
                foreach (Edge e in vi.Edges)
                {
                    if (e.Origin == next)
                    {
                        copy.AddRange(edgePoints[e]);
                        break;
                    }
                    else if (e.Destination == next)
                    {
                        // An edge met against the walking direction is appended reversed, so
                        // `copy` keeps reading outward from v.
                        int index = copy.Count;
                        copy.AddRange(edgePoints[e]);
                        copy.Reverse(index, edgePoints[e].Count);
                        break;
                    }
                }

                List<Edge> e1 = new List<Edge>(2);
                foreach (Edge e in vi.Edges)
                    if (!e.temporary)
                        e1.Add(e);

                foreach (Edge e in e1)
                {
                    if (e.Origin == vi)
                    {
                        // Each real edge is reattached to v, and its path is extended by the
                        // walked part so that it starts at v's point.
                        e.ChangeOrigin(v);
                        List<Point> newPath = new List<Point>(copy);
                        newPath.AddRange(edgePoints[e]);
                        edgePoints[e] = newPath;
                    }
                    else if (e.Destination == vi)
                    {
                        e.ChangeDestination(v);
                        List<Point> newPath = edgePoints[e];
                        int index = newPath.Count;
                        newPath.AddRange(copy);
                        newPath.Reverse(index, copy.Count);
                    }
                }

                next = vi;
            }
        }

        /// <summary>
        /// Constructs the path of the replaced edge.
        /// </summary>
        internal static List<Point> MergePath(List<Edge> edges, Dictionary<Edge,
                                              List<Point>> stgEdgePoints)
        {
            List<Point> path = new List<Point>();
            foreach (Edge edge in edges)
                path.AddRange(stgEdgePoints[edge]);
            return path;
        }

        /// <summary>
        /// Gets the diagram grid positions of the vertices.
        /// </summary>
        public Dictionary<Vertex, Point> VertexPoints
        {
            get { return vertexPoints; }
        }

        /// <summary>
        /// Gets the drawing path of each edge in the drawing grid.
        /// </summary>
        public Dictionary<Edge, List<Point>> EdgePoints
        {
            get { return edgePoints; }
        }

        /// <summary>
        /// Gets the diagram grid for the orthogonal drawing.
        /// </summary>
        public DrawingGrid DrawingGrid
        {
            get { return drawingGrid; }
        }

        /// <summary>
        /// Gets the points for the graph vertices.
        /// </summary>
        protected Dictionary<Vertex, Point> vertexPoints;

        /// <summary>
        /// Gets the points of the paths for the graph edges.
        /// </summary>
        protected Dictionary<Edge, List<Point>> edgePoints;

        /// <summary>
        /// Gets or sets the diagram grid.
        /// </summary>
        protected DrawingGrid drawingGrid;
    }
}
