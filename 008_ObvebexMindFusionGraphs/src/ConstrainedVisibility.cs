using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs {
    /// <summary>
    /// A ConstrainedVisibility object represents a constrained visibility representation 
    /// of a biconnected graph, as introduced by Di Battista and Nardelli.
    /// </summary>
    public class ConstrainedVisibility : Representation {

        /// <summary>
        /// Mapping of vertices to their corresponding horizontal segments.
        /// </summary>
        private Dictionary<Vertex, HSegment> hSegments;

        /// <summary>
        /// Mapping of edges to their corresponding vertical segments.
        /// </summary>
        private Dictionary<Edge, VSegment> vSegments;

        /// <summary>
        /// Mapping of vpaths to their corresponding vertices in the dual graph.
        /// </summary>
        private Dictionary<List<Edge>, Vertex> pathToVertexMap;

        /// <summary>
        /// Mapping of edges to their covering vpaths.
        /// </summary>
        private Dictionary<Edge, List<Edge>> edgeToPathMap;

        /// <summary>
        /// Constructs a constrained visibility representation using the given 
        /// planar embedding of an "s-t-graph", and a set of vertical paths in the graph.
        /// </summary>
        /// <param name="stGraph"></param>
        /// <param name="vpaths"></param>
        public ConstrainedVisibility(Graph stGraph, List<List<Edge>> vpaths)
            : base(stGraph, /* useFaceMap */ true, /* useVertexFaceMap */false) {
            // remove all edges in our dual graph
            d.RemoveAllEdges();

            edgeToPathMap = new Dictionary<Edge, List<Edge>>();
            pathToVertexMap = new Dictionary<List<Edge>, Vertex>();

            // first clone all vertpaths as rootpaths in the dual graph.
            foreach (List<Edge> path in vpaths) {
                Vertex v = new Vertex();
                d.Vertices.Add(v);
                pathToVertexMap[path] = v;
                // set up lookup table.
                foreach (Edge e in path)
                    edgeToPathMap[e] = path;
            }

            // covert missing edges to rootpaths.
            foreach (Edge e in stGraph.Edges) {
                if (!edgeToPathMap.ContainsKey(e)) {
                    List<Edge> edgeAsVPath = new List<Edge>();
                    edgeAsVPath.Add(e);
                    edgeToPathMap[e] = edgeAsVPath;
                    vpaths.Add(edgeAsVPath);
                    Vertex v = new Vertex();
                    d.Vertices.Add(v);
                    pathToVertexMap[edgeAsVPath] = v;
                }
            }

            // now add the missing edges to the dual graph.
            foreach (KeyValuePair<Edge, List<Edge>> pair in edgeToPathMap) {
                Edge e = pair.Key;
                List<Edge> p = pair.Value;
                Vertex v = pathToVertexMap[p];
                Face l = Left(e);
                Face r = Right(e);
                Vertex u = d.faceToVertexMap[l];
                Vertex w = d.faceToVertexMap[r];
                if (!u.AdjacentTo(v))
                    d.AddEdge(u, v).Weight = 0.5f;
                if (!v.AdjacentTo(w))
                    d.AddEdge(v, w).Weight = 0.5f;
            }
            // prepare horizontal and vertical segment data.
            hSegments = new Dictionary<Vertex, HSegment>();
            vSegments = new Dictionary<Edge, VSegment>();

            // compute horizontal segments (X) ...
            X = d.GetWeightedTopologicalNumbering(-0.5f);

            // for each vpath, compute vertical segment.
            foreach (List<Edge> path in vpaths) {
                foreach (Edge edge in path) {
                    VSegment seg = new VSegment();
                    seg.x = X[pathToVertexMap[path].index];
                    // The y-coordinates come from Representation. Origin goes to y1 and
                    // destination to y2, so y1 is the bottom and y2 the top of the segment.
                    seg.y1 = Y[Orig(edge).index];
                    seg.y2 = Y[Dest(edge).index];
                    vSegments[edge] = seg;
                }
            }

            // for each vertex, compute horizontal segment
            foreach (Vertex v in stGraph.Vertices) {
                HSegment seg = new HSegment();
                seg.y = Y[v.index];
                // The start values are replaced by the first incident edge. A vertex with no edges
                // keeps x1 = MaxValue and x2 = MinValue, which gives an empty segment.
                float x1 = float.MaxValue;
                float x2 = float.MinValue;
                foreach (Edge edge in v.Edges) {
                    List<Edge> path = edgeToPathMap[edge];
                    // The bar spans exactly from the leftmost to the rightmost x of the vertical
                    // segments that meet it.
                    x1 = System.Math.Min(x1, X[pathToVertexMap[path].index]);
                    x2 = System.Math.Max(x2, X[pathToVertexMap[path].index]);
                }
                seg.x1 = x1;
                seg.x2 = x2;
                hSegments[v] = seg;

            }

        }


        /// <summary>
        /// Returns the horizontal segment mappings.
        /// </summary>
        public Dictionary<Vertex, HSegment> VertexSegments {
            get { return hSegments; }
        }


        /// <summary>
        /// Returns vertical segment mappings.
        /// </summary>
        public Dictionary<Edge, VSegment> EdgeSegments {
            get { return vSegments; }
        }
    }
}
