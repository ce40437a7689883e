/*
 * Computes coordinates for a directed graph by building an upward planar drawing of it, in which
 * an edge may be split by extra switch vertices. The constructor planarizes the graph and makes it
 * biconnected. When the embedding is not bimodal, it biconnects and splits the original graph,
 * planarizes it again and contracts the split's virtual edges into single vertices. Draw solves a
 * min-cost flow over sources, sinks and faces to assign big angles and switch counts. DrawUpwards
 * saturates faces and adds one source and one sink, and the resulting points are mapped back to
 * the original vertices and edges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Represents a drawing of a <see cref="Graph">graph</see>
    /// that has the direction of each edge two of 4 different directions.
    /// </summary>
    public class QuasiUpwardDrawing
    {
        /// <summary>
        /// Kinds of switch inside a face. A source switch is a vertex whose two consecutive face
        /// edges both leave it, and a sink switch is one where both enter it; big means the flow
        /// gave that angle to the face.
        /// </summary>
        private enum Label
        {
            BigSourceSwitch,
            BigSinkSwitch,
            SmallSourceSwitch,
            SmallSinkSwitch,
        }

        /// <summary>
        /// Compared by value, so List.Remove drops the first entry with the same vertex and kind.
        /// </summary>
        private struct VertexLabel
        {
            public Vertex Vertex;
            public Label Label;
        }

        #region Members
        // public:
        /// <summary>
        /// Gets a dictionary containing the vertices and their coordinates inside the drawing.
        /// </summary>
        public Dictionary<Vertex, PointF> VertexPoints
        {
            get { return this.vertexPoints; }
        }

        /// <summary>
        /// Gets a dictionary containing the edges and their coordinates inside the drawing.
        /// </summary>
        public Dictionary<Edge, List<PointF>> EdgePoints
        {
            get { return this.edgePoints; }
        }

        // protected:
        protected Dictionary<Vertex, PointF> vertexPoints;
        protected Dictionary<Edge, List<PointF>> edgePoints;

        // private:
        private Dictionary<Face, List<VertexLabel>> vertexLabels;
        /// <summary>
        /// The planar working copy set by Draw; switch vertices, saturating edges and the common
        /// source and sink are added to it.
        /// </summary>
        private Graph graph;
        private Embedding embedding;
        #endregion

        /// <summary>
        /// Initializes a new instance of the class QuasiUpwardDrawing.
        /// </summary>
        public QuasiUpwardDrawing(Graph graph)
        {
            // With no vertices or no edges, every vertex is placed at the origin and no edge route
            // is produced.
            if (graph.Vertices.Count == 0 || graph.Edges.Count == 0)
            {
                this.vertexPoints = new Dictionary<Vertex, PointF>();
                foreach (Vertex v in graph.Vertices)
                    this.vertexPoints.Add(v, new PointF());
                this.edgePoints = new Dictionary<Edge, List<PointF>>();
                return;
            }

            Dictionary<Edge, List<Edge>> nonplanarReplacement = new Dictionary<Edge, List<Edge>>();
            // nonplanarReplacement maps original edges to lists of copy edges; at the end of Draw,
            // the points of each list are merged into one route for its key.
            Graph planarGraph = graph.Planarize(nonplanarReplacement);
            planarGraph.SetItemIndices();
            // The edges added to biconnect the copy are kept so they can be recreated on the
            // original graph if a bimodal split is needed.
            List<Edge> toRemove = planarGraph.PlanarMakeBiconnected();

            List<Edge> addedEdges = new List<Edge>();
            foreach (var edge in planarGraph.Edges)
                edge.temporary = false;

            Graph.BimodalSplit bs = null;
            embedding = planarGraph.GetPlanarEmbedding();
            // In this branch the original graph itself is changed. The edges put into addedEdges
            // are added to it, and Draw removes them once all copy-map lookups are done.
            if (!embedding.IsBimodal())
            {
                bool nonTrivialComponent = false;
                // If an added edge touches a copy vertex with no original counterpart, it cannot
                // be replayed on the original, so the original is biconnected directly. Otherwise
                // each added edge is recreated between the matching original vertices.
                foreach (Edge edge in toRemove)
                {
                    if (!planarGraph.vertexCopyToOrigMap.ContainsKey(edge.Origin)
                        || !planarGraph.vertexCopyToOrigMap.ContainsKey(edge.Destination))
                    {
                        nonTrivialComponent = true;
                        break;
                    }
                }

                if (nonTrivialComponent)
                {
                    addedEdges = graph.MakeBiconnected();
                }
                else
                {
                    foreach (Edge edge in toRemove)
                    {
                        Vertex origin = planarGraph.vertexCopyToOrigMap[edge.Origin];
                        Vertex destination = planarGraph.vertexCopyToOrigMap[edge.Destination];
                        Edge e = graph.AddEdge(origin, destination);
                        addedEdges.Add(e);
                    }
                }

                bs = graph.MakeBimodal();
                nonplanarReplacement = new Dictionary<Edge, List<Edge>>();
                // A fresh replacement map is needed because the earlier one refers to the previous
                // copy.
                planarGraph = graph.Planarize(nonplanarReplacement, bs.VirtualEdges.Keys);
                embedding = planarGraph.GetPlanarEmbedding();

                // Each virtual edge is contracted in the new embedding into one new copy vertex.
                // That vertex is mapped both ways to the split's original vertex, so coordinates
                // can later be found through vertexOrigToCopyMap.
                foreach (var entry in bs.VirtualEdges)
                {
                    Edge newEdge = planarGraph.edgeOrigToCopyMap[entry.Key];

                    Vertex v = planarGraph.AddVertex(entry.Value.debugId);
                    planarGraph.vertexCopyToOrigMap[v] = entry.Value;
                    planarGraph.vertexOrigToCopyMap[entry.Value] = v;

                    embedding.ContractEdge(newEdge, v);
                }
                // Both undo calls follow the loop, which still looks up virtual edges in
                // edgeOrigToCopyMap.
                bs.Undo();
                bs.UndoOnCopy(planarGraph);
            }

            Draw(graph, planarGraph, embedding, nonplanarReplacement, addedEdges);
        }

        internal QuasiUpwardDrawing(Graph graph, Graph planarGraph, Embedding embedding, Dictionary<Edge, List<Edge>> nonplanarReplacement)
        {
            this.embedding = embedding;
            Draw(graph, planarGraph, embedding, nonplanarReplacement, new List<Edge>());
        }

        private void Draw(Graph graph, Graph planarGraph, Embedding embedding, Dictionary<Edge, List<Edge>> nonplanarReplacement, List<Edge> toRemove)
        {
            this.graph = planarGraph;

            // s supplies one unit for each source or sink of the copy and one for each internal
            // cyclic face, while t absorbs the quasi capacity of each other face. Face-to-face
            // arcs move surplus across boundaries at a cost of 2 per unit.
            Network nw = new Network();

            Vertex s = nw.AddVertex("s");
            Vertex t = nw.AddVertex("t");

            Dictionary<Vertex, Vertex> originToNetVertex = new Dictionary<Vertex, Vertex>();
            foreach (Vertex v in planarGraph.Vertices)
            {
                // Only sources and sinks get a node. Each receives one unit from s and passes it
                // to one incident face, which marks that face's angle at the vertex as big.
                if (v.InEdges.Count == 0 || v.OutEdges.Count == 0)
                {
                    Vertex netV = nw.AddVertex(v.debugId);
                    originToNetVertex[v] = netV;
                }
            }

            Dictionary<Face, Vertex> facesToVertices = new Dictionary<Face, Vertex>();
            Dictionary<Vertex, Face> verticesToFaces = new Dictionary<Vertex, Face>();

            foreach (Face f in embedding.Faces)
            {
                Vertex v = nw.AddVertex(f.ToString());
                facesToVertices[f] = v;
                verticesToFaces[v] = f;

                Set<Vertex> vertices = f.GetVertices();
                foreach (Vertex u in vertices)
                {
                    if (u.InEdges.Count == 0 || u.OutEdges.Count == 0)
                    {
                        Vertex v2 = originToNetVertex[u];
                        Edge e = nw.AddEdge(v2, v);
                        e.Capacity = 1;
                        e.Cost = 0;
                    }
                }
            }

            List<Edge> searchedEdges = new List<Edge>();
            // Each adjacent pair is visited as (f, g) and as (g, f), so arcs exist in both
            // directions; searchedEdges keeps them so their flow can be read after solving.
            foreach (Face f in embedding.Faces)
            {
                foreach (Face g in embedding.Faces)
                {
                    if (f != g && f.AdjacentTo(g))
                    {
                        Vertex fv = facesToVertices[f];
                        Vertex gv = facesToVertices[g];
                        Edge e = nw.AddEdge(fv, gv);
                        e.Capacity = int.MaxValue;
                        e.Cost = 2;
                        searchedEdges.Add(e);
                    }
                }
            }

            foreach (Vertex v in originToNetVertex.Values)
            {
                Edge e = nw.AddEdge(s, v);
                e.Capacity = 1;
                e.Cost = 0;

                s.Balance += 1;
            }

            foreach (Face f in facesToVertices.Keys)
            {
                Vertex v = facesToVertices[f];
                // Faces that are not cycles, and the external face, demand QuasiCapacity(f). Every
                // other face is an internal cycle and adds one unit of supply instead.
                if (!f.IsCycle() || f == embedding.ExternalFace)
                {
                    Edge e = nw.AddEdge(v, t);
                    e.Capacity = embedding.QuasiCapacity(f);
                    e.Cost = 0;

                    t.Balance -= e.Capacity;
                }
                else
                {
                    Edge e = nw.AddEdge(s, v);
                    e.Capacity = 1;
                    e.Cost = 0;

                    s.Balance += 1;
                }
            }

            // Without matching supply and demand no flow exists, so a plain polyline drawing of
            // the original graph is used instead. Example: three sources or sinks and one cyclic
            // internal face give s.Balance 4, so the other faces' capacities must sum to 4.
            if (s.Balance != -t.Balance)
            {
                Debug.WriteLine("wrong balance in network");

                // unweighted drawing
                PolylineDrawing drawing = new PolylineDrawing(graph);
                this.vertexPoints = drawing.VertexPoints;
                this.edgePoints = drawing.EdgePoints;

                foreach (Edge e in toRemove)
                    graph.RemoveEdge(e);

                return;
            }

            nw.MinCostFlow(s, t);

            Dictionary<Edge, List<Vertex>> switches = new Dictionary<Edge, List<Vertex>>();
            // An arc with flow k becomes 2k switch vertices on the edge that the two faces share,
            // and all of them count as big angles of the arc's destination face.
            foreach (Edge the in searchedEdges)
            {
                if (the.Flow > 0)
                {
                    Vertex v = the.Origin;
                    Vertex u = the.Destination;

                    Face face1 = verticesToFaces[v];
                    Face face2 = verticesToFaces[u];

                    Edge edgeToRemove = face1.GetCommonEdge(face2);

                    List<Vertex> s1 = InsertSwitches(edgeToRemove, the.Flow, face1, face2);
                    foreach (Vertex v1 in s1)
                        face2.BigAngles.Add(v1);

                    switches[edgeToRemove] = s1;
                }
            }

            // The only in-arc of aug comes from s, so all its out-arcs lead to faces; the one
            // carrying flow names the face that has the big angle at v.
            foreach (var entry in originToNetVertex)
            {
                Vertex v = entry.Key;
                Vertex aug = entry.Value;
                foreach (Edge e in aug.OutEdges)
                {
                    if (e.Flow == 1)
                    {
                        Face f = verticesToFaces[e.Destination];
                        f.BigAngles.Add(v);
                    }
                }
            }

            // The drawing is of the working copy, switches included, so its keys are copy vertices
            // and edges, which are translated back below.
            PolylineDrawing drawing2 = DrawUpwards();

            this.vertexPoints = new Dictionary<Vertex, PointF>();
            foreach (Vertex v in graph.Vertices)
                this.vertexPoints[v] = drawing2.VertexPoints[planarGraph.vertexOrigToCopyMap[v]];
            this.edgePoints = new Dictionary<Edge, List<PointF>>();
            foreach (Edge e in graph.Edges)
                if (drawing2.EdgePoints.ContainsKey(planarGraph.edgeOrigToCopyMap[e]))
                    this.edgePoints[e] = drawing2.EdgePoints[planarGraph.edgeOrigToCopyMap[e]];

            // Each replaced edge is rebuilt from its origin through its switches to its
            // destination, joining the drawn segments and skipping any point equal to the previous
            // one.
            foreach (Edge edgeToRemove in switches.Keys)
            {
                List<Vertex> vertexPath = new List<Vertex>();
                vertexPath.Add(edgeToRemove.Origin);

                foreach (Vertex v in switches[edgeToRemove])
                    vertexPath.Add(v);

                vertexPath.Add(edgeToRemove.Destination);

                List<PointF> edgePoints = new List<PointF>();
                for (int i = 0; i < vertexPath.Count - 1; i++)
                {
                    List<PointF> edge = GetEdgePoints(vertexPath[i], vertexPath[i + 1], drawing2);
                    foreach (PointF p in edge)
                        if (edgePoints.Count == 0 || !edgePoints[edgePoints.Count - 1].Equals(p))
                            edgePoints.Add(p);
                }

                // Copy edges with no original are written into drawing2 so that the MergePath step
                // below can find their routes; for this reason, this loop runs before the next
                // one.
                if (planarGraph.edgeCopyToOrigMap.ContainsKey(edgeToRemove))
                    this.edgePoints[planarGraph.edgeCopyToOrigMap[edgeToRemove]] = edgePoints;
                else
                    drawing2.EdgePoints[edgeToRemove] = edgePoints;
            }

            foreach (var entry in nonplanarReplacement)
                this.edgePoints[entry.Key] = MergePath(entry.Value, drawing2.EdgePoints);

            foreach (Edge edge in toRemove)
                graph.RemoveEdge(edge);
        }

        /// <summary>
        /// Returns the route of the edge joining v1 and v2, oriented from v1. When the edge points
        /// the other way, a reversed copy is returned so the drawing's own list is unchanged.
        /// </summary>
        private List<PointF> GetEdgePoints(Vertex v1, Vertex v2, PolylineDrawing drawing)
        {
            Edge edge = v1.GetCommonEdge(v2);

            List<PointF> edgePoints = drawing.EdgePoints[edge];
            if (v1 == edge.Destination)
            {
                edgePoints = new List<PointF>(edgePoints);
                edgePoints.Reverse();
            }

            return edgePoints;
        }

        /// <summary>
        /// Replaces edgeToRemove in the working graph with a path through 2k new vertices. Each
        /// path end is inserted at the old edge's position in its endpoint's rotation before the
        /// old edge is removed, so the cyclic order is kept.
        /// </summary>
        private List<Vertex> InsertSwitches(Edge edgeToRemove, int k, Face face1, Face face2)
        {
            List<Vertex> vertices = new List<Vertex>();
            List<Edge> path = CreateSwitchPath(edgeToRemove, k, vertices);

            foreach (Vertex v in vertices)
                graph.Vertices.Add(v);
            foreach (Edge edge in path)
                graph.AddEdge(edge);

            foreach (Vertex v in vertices)
            {
                embedding.Add(v);
                embedding[v].AddRange(v.Edges);
            }

            int n = embedding[edgeToRemove.Origin].IndexOf(edgeToRemove);
            embedding[edgeToRemove.Origin].Insert(n, path[0]);

            int m = embedding[edgeToRemove.Destination].IndexOf(edgeToRemove);
            embedding[edgeToRemove.Destination].Insert(m, path[path.Count - 1]);

            face1.ReplaceEdge(edgeToRemove, path);
            face2.ReplaceEdge(edgeToRemove, path);

            embedding[edgeToRemove.Origin].Remove(edgeToRemove);
            embedding[edgeToRemove.Destination].Remove(edgeToRemove);
            graph.RemoveEdge(edgeToRemove);

            return vertices;
        }

        /// <summary>
        /// Builds 2k+1 edges whose directions alternate, starting and ending forward. With k = 1
        /// and edge O→D it adds A and B with O→A, B→A and B→D, so A is a sink, B is a source, and
        /// the path still leaves O and enters D. The endpoints are then dropped from vertices,
        /// leaving only the new ones.
        /// </summary>
        private List<Edge> CreateSwitchPath(Edge edge, int k, List<Vertex> vertices)
        {
            vertices.Add(edge.Origin);
            for (int i = 0; i < 2 * k; i++)
                vertices.Add(new Vertex());
            vertices.Add(edge.Destination);

            List<Edge> edges = new List<Edge>();
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                Edge e = i % 2 == 0 ? new Edge(vertices[i], vertices[i + 1]) : new Edge(vertices[i + 1], vertices[i]);
                edges.Add(e);
            }

            vertices.RemoveAt(0);
            vertices.RemoveAt(vertices.Count - 1);

            return edges;
        }

        private PolylineDrawing DrawUpwards()
        {
            vertexLabels = new Dictionary<Face, List<VertexLabel>>();
            foreach (Face f in embedding.Faces)
            {
                List<VertexLabel> list = new List<VertexLabel>();
                vertexLabels[f] = list;
                // Consecutive face edges that share an origin mark a source switch, and those that
                // share a destination mark a sink switch; big or small comes from the BigAngles
                // set from the flow.
                for (int i = 0; i < f.Edges.Count; i++)
                {
                    Edge e1 = f.Edges[i];
                    Edge e2 = f.Edges[(i + 1) % f.Edges.Count];
                    if (e1.Origin == e2.Origin)
                    {
                        VertexLabel label = new VertexLabel();
                        label.Vertex = e1.Origin;
                        label.Label = f.BigAngles.Contains(label.Vertex) ? Label.BigSourceSwitch : Label.SmallSourceSwitch;
                        list.Add(label);
                    }
                    else if (e1.Destination == e2.Destination)
                    {
                        VertexLabel label = new VertexLabel();
                        label.Vertex = e1.Destination;
                        label.Label = f.BigAngles.Contains(label.Vertex) ? Label.BigSinkSwitch : Label.SmallSinkSwitch;
                        list.Add(label);
                    }
                }
            }

            foreach (Face f in embedding.Faces)
            {
                if (f != embedding.ExternalFace)
                    SaturateFace(f);
            }
            SaturateFace(embedding.ExternalFace);

            StEmbedding stGraph = MakeStGraph();

            return new PolylineDrawing(graph, stGraph);
        }

        /// <summary>
        /// Each matched pattern adds one edge and recurses on the remaining face, which carries two
        /// fewer labels. The recursion ends when fewer than three labels remain or no pattern
        /// matches.
        /// </summary>
        private void SaturateFace(Face f)
        {
            VertexLabel[] sequence = FindCanonicalSequence(vertexLabels[f]);
            if (sequence == null)
                return;

            Face newFace = InsertEdge(f, sequence);
            SaturateFace(newFace);
        }

        /// <summary>
        /// Works on a copy of f. The edges from sequence[0] up to, but not including, the edge
        /// EdgeFromVertex gives for sequence[2] are replaced by one new edge, and the copy is
        /// returned without the labels of sequence[0] and sequence[1]. f and its labels are left as
        /// they were.
        /// </summary>
        private Face InsertEdge(Face f, VertexLabel[] sequence)
        {
            Face newFace = new Face(f);

            Edge edge1 = newFace.EdgeFromVertex(sequence[0].Vertex);
            Edge edge2 = newFace.EdgeFromVertex(sequence[2].Vertex);

            List<Edge> path = new List<Edge>();
            int startIndex = newFace.Edges.IndexOf(edge1);
            for (int i = 0; i < newFace.Edges.Count; i++)
            {
                Edge e = newFace.Edges[(startIndex + i) % newFace.Edges.Count];
                if (e == edge2)
                {
                    break;
                }
                path.Add(e);
            }

            // For a big source at sequence[0], the new edge runs from sequence[2] into it; for a
            // big sink, it runs from sequence[0] to sequence[2].
            Edge newEdge = sequence[0].Label == Label.BigSourceSwitch ? graph.AddEdge(sequence[2].Vertex, sequence[0].Vertex) : graph.AddEdge(sequence[0].Vertex, sequence[2].Vertex);
            embedding.InsertEdge(newEdge, newEdge.Origin, newFace);
            embedding.InsertEdge(newEdge, newEdge.Destination, newFace);

            newFace.Edges.Insert(startIndex, newEdge);
            foreach (Edge e in path)
                newFace.Edges.Remove(e);

            List<VertexLabel> labels = new List<VertexLabel>(vertexLabels[f]);
            labels.Remove(sequence[0]);
            labels.Remove(sequence[1]);

            vertexLabels[newFace] = labels;

            return newFace;
        }

        /// <summary>
        /// Returns the first cyclic triple matching big source, small sink, small source, or big
        /// sink, small source, small sink. For [SmallSource, BigSource, SmallSink, SmallSource] the
        /// match starts at index 1.
        /// </summary>
        private VertexLabel[] FindCanonicalSequence(List<VertexLabel> labels)
        {
            if (labels.Count < 3)
                return null;

            for (int i = 0; i < labels.Count; i++)
            {
                VertexLabel label1 = labels[i];
                VertexLabel label2 = labels[(i + 1) % labels.Count];
                VertexLabel label3 = labels[(i + 2) % labels.Count];

                if (label1.Label == Label.BigSourceSwitch && label2.Label == Label.SmallSinkSwitch && label3.Label == Label.SmallSourceSwitch
                    || label1.Label == Label.BigSinkSwitch && label2.Label == Label.SmallSourceSwitch && label3.Label == Label.SmallSinkSwitch)
                {
                    VertexLabel[] sequence = new VertexLabel[3];
                    sequence[0] = label1;
                    sequence[1] = label2;
                    sequence[2] = label3;
                    return sequence;
                }
            }

            return null;
        }

        /// <summary>
        /// Several sources on the external face get a new common source, and several sinks get a
        /// new common sink; s and t are then joined unless an edge from s to t already exists.
        /// </summary>
        private StEmbedding MakeStGraph()
        {
            List<Vertex> sources = new List<Vertex>();
            List<Vertex> sinks = new List<Vertex>();

            List<Vertex> exfaceVertices = embedding.ExternalFace.EnumVertices();
            int sourceZeroIndex = -1;
            // first holds the kind of the last switch seen: false after a source and true after a
            // sink. The scan stops at the first vertex of the other kind. Example: source, source,
            // sink stops at index 2, so the collection below starts at that boundary.
            bool? first = null;
            for (int i = 0; i < exfaceVertices.Count; i++)
            {
                Vertex v = exfaceVertices[i];
                if (v.InEdges.Count == 0)
                {
                    if (first == true)
                    {
                        sourceZeroIndex = i;
                        break;
                    }
                    first = false;
                }

                if (v.OutEdges.Count == 0)
                {
                    if (first == false)
                    {
                        sourceZeroIndex = i;
                        break;
                    }
                    first = true;
                }
            }

            for (int i = 0; i < exfaceVertices.Count; i++)
            {
                Vertex v = exfaceVertices[(sourceZeroIndex + i) % exfaceVertices.Count];
                if (v.InEdges.Count == 0)
                    sources.Add(v);
                if (v.OutEdges.Count == 0)
                    sinks.Add(v);
            }

            Vertex s, t;
            if (sources.Count > 1)
            {
                s = graph.AddVertex();
                embedding.Add(s);
                foreach (Vertex v in sources)
                {
                    Edge e = graph.AddEdge(s, v);
                    // v gets the edge on the external face side, while s appends it, so the
                    // rotation at s follows external-face order.
                    embedding.InsertEdge(e, v, embedding.ExternalFace);
                    embedding[s].Add(e);
                }
            }
            else
            {
                s = sources[0];
            }

            if (sinks.Count > 1)
            {
                t = graph.AddVertex();
                embedding.Add(t);
                foreach (Vertex v in sinks)
                {
                    Edge e = graph.AddEdge(v, t);
                    embedding.InsertEdge(e, v, embedding.ExternalFace);
                    embedding[t].Add(e);
                }
            }
            else
            {
                t = sinks[0];
            }

            // If st-edge already exists, no other edge should be added
            if (s.EdgeTo(t) == null)
            {
                Edge newEdge = graph.AddEdge(s, t);
                if (sources.Count == 1)
                    embedding.InsertEdge(newEdge, s, embedding.ExternalFace);
                else
                    embedding[s].Add(newEdge);
                if (sinks.Count == 1)
                    embedding.InsertEdge(newEdge, t, embedding.ExternalFace);
                else
                    embedding[t].Add(newEdge);
            }

            StEmbedding stEmbedding = new StEmbedding();
            stEmbedding.Embedding = embedding;
            stEmbedding.S = s;
            stEmbedding.T = t;
            return stEmbedding;
        }

        /// <summary>
        /// Concatenates the routes of the edges in order, skipping any point equal to the last one
        /// kept: [(0,0),(1,1)] followed by [(1,1),(2,0)] gives three points.
        /// </summary>
        internal static List<PointF> MergePath(List<Edge> edges, Dictionary<Edge, List<PointF>> stgEdgePoints)
        {
            List<PointF> path = new List<PointF>();
            foreach (Edge e in edges)
            {
                foreach (PointF p in stgEdgePoints[e])
                    if (path.Count == 0 || !p.Equals(path[path.Count - 1]))
                        path.Add(p);
            }

            return path;
        }
    }
}
