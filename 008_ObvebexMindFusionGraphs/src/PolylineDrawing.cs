/*
 * Computes a polyline drawing of a graph from a visibility representation. Each vertex is placed
 * at the midpoint of its horizontal segment, and each edge becomes a path from its origin point,
 * along its vertical segment, to its destination point. The general constructor first makes the
 * graph st-planar and draws the copy. It then maps the points back to the original vertices and
 * edges, merges the paths of edges split into dummy edges, and undoes the planarization. The
 * second constructor draws a given graph and embedding directly, and results are read through
 * VertexPoints and EdgePoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
    public class PolylineDrawing
    {
        protected Dictionary<Vertex, PointF> vertexPoints;
        public Dictionary<Vertex, PointF> VertexPoints
        {
            get { return vertexPoints; }
        }


        protected Dictionary<Edge, List<PointF>> edgePoints;

        public Dictionary<Edge, List<PointF>> EdgePoints
        {
            get { return edgePoints; }
        }


        public PolylineDrawing(Graph graph)
        {
            // With no vertices or no edges, every vertex sits at a default PointF and no edge gets
            // a path.
            if (graph.Vertices.Count == 0 || graph.Edges.Count == 0)
            {
                vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in graph.Vertices)
                    vertexPoints.Add(v, new PointF());

                edgePoints = new Dictionary<Edge, List<PointF>>();
            }
            else 
            {
                Graph.StPlanarization stg = graph.MakeStPlanar();

                Visibility stgVisibility = new Visibility(stg.StPlanarCopy);

                vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in stg.StPlanarCopy.Vertices)
                {
                    HSegment hs = stgVisibility.VertexSegments[v];
                    // The x is the middle of the vertex's horizontal segment; e.g. x1=2, x2=6
                    // gives x=4.
                    PointF p = new PointF((hs.x1 + hs.x2) / 2, hs.y);
                    vertexPoints[v] = p;
                }

                edgePoints = new Dictionary<Edge, List<PointF>>();
                foreach (Edge edge in stg.StPlanarCopy.Edges)
                {
                    List<PointF> points = new List<PointF>();
                    VSegment vs = stgVisibility.EdgeSegments[edge];
                    Vertex originV = edge.Origin;
                    HSegment originHs = stgVisibility.VertexSegments[originV];
                    Vertex destV = edge.Destination;
                    HSegment destHs = stgVisibility.VertexSegments[destV];

                    points.Add(vertexPoints[originV]);
                    // Bends are added only when the segments are more than one unit apart: origin
                    // y=2, dest y=5 gives bends at (vs.x,3) and (vs.x,4); dest y=3.5 gives one
                    // bend at (vs.x,3); dest y=3 gives a straight two-point path.
                    if (destHs.y > originHs.y + 1f)
                    {
                        points.Add(new PointF(vs.x, originHs.y + 1f));
                        if (destHs.y > originHs.y + 2f)
                            points.Add(new PointF(vs.x, destHs.y - 1f));
                    }
                    points.Add(vertexPoints[destV]);
                    edgePoints[edge] = points;

                    // Paths are built from origin to destination, so edges flagged reversed get
                    // their point order flipped.
                    if (edge.reversed)
                        edgePoints[edge].Reverse();
                }

                // Points so far are keyed by copy vertices; this re-keys them by the original
                // vertices through vertexOrigToCopyMap.
                Dictionary<Vertex, PointF> tempVertexPoints = vertexPoints;
                vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in graph.Vertices)
                    vertexPoints[v] = tempVertexPoints[stg.StPlanarCopy.vertexOrigToCopyMap[v]];

                Dictionary<Edge, List<PointF>> tempEdgePoints = edgePoints;
                edgePoints = new Dictionary<Edge, List<PointF>>();
                foreach (Edge edge in graph.Edges)
                    if (tempEdgePoints.ContainsKey(stg.StPlanarCopy.edgeOrigToCopyMap[edge]))
                        edgePoints[edge] = tempEdgePoints[stg.StPlanarCopy.edgeOrigToCopyMap[edge]];
                foreach (KeyValuePair<Edge, List<Edge>> pair in stg.EdgeToDummyEdgesMap)
                    edgePoints[pair.Key] = MergePath(pair.Value, tempEdgePoints);
                // Edges reversed by the st conversion have their finished path flipped.
                foreach (Edge edge in graph.Edges)
                    if (stg.StConversion.ReversedEdges.Contains(edge))
                        edgePoints[edge].Reverse();

                // Undo runs only after every point has been read from the copy and its maps.
                stg.Undo();
            }
        }

        /// <summary>
        /// Draws stGraph with the given embedding directly, without planarization, so results are
        /// keyed by stGraph's own vertices and edges.
        /// </summary>
        public PolylineDrawing(Graph stGraph, StEmbedding stEmbedding)
        {
            if (stGraph.Vertices.Count == 0 || stGraph.Edges.Count == 0)
            {
                vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in stGraph.Vertices)
                    vertexPoints.Add(v, new PointF());
                edgePoints = new Dictionary<Edge, List<PointF>>();
            }
            else
            {
                Visibility visibility = new Visibility(stGraph, stEmbedding);

                vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in stGraph.Vertices)
                {
                    HSegment hs = visibility.VertexSegments[v];
                    PointF p = new PointF((hs.x1 + hs.x2) / 2, hs.y);
                    vertexPoints[v] = p;
                }

                edgePoints = new Dictionary<Edge, List<PointF>>();
                foreach (Edge e in stGraph.Edges)
                {
                    List<PointF> points = new List<PointF>();
                    VSegment vs = visibility.EdgeSegments[e];
                    Vertex originV = e.Origin;
                    HSegment originHs = visibility.VertexSegments[originV];
                    Vertex destV = e.Destination;
                    HSegment destHs = visibility.VertexSegments[destV];

                    points.Add(vertexPoints[originV]);
                    if (destHs.y > originHs.y + 1f)
                    {
                        points.Add(new PointF(vs.x, originHs.y + 1f));
                        if (destHs.y > originHs.y + 2f)
                            points.Add(new PointF(vs.x, destHs.y - 1f));
                    }
                    points.Add(vertexPoints[destV]);
                    edgePoints[e] = points;

                    if (e.reversed)
                        edgePoints[e].Reverse();
                }
            }
        }


        /// <summary>
        /// Concatenates the paths of the given edges in list order, skipping a point equal to the
        /// last one kept, so shared joints appear once: [A,B] and [B,C] merge to [A,B,C]. Each edge
        /// must have an entry in stgEdgePoints or the lookup throws KeyNotFoundException; an empty
        /// list yields an empty path.
        /// </summary>
        internal static List<PointF> MergePath(List<Edge> edges,
            Dictionary<Edge, List<PointF>> stgEdgePoints)
        {
            List<PointF> pls = new List<PointF>();
            foreach (Edge e in edges)
            {
                foreach (PointF p in stgEdgePoints[e])
                    if (pls.Count == 0 || !p.Equals(pls[pls.Count - 1]))
                        pls.Add(p);
            }

            return pls;
        }
    }
}
