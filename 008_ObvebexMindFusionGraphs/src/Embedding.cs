using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Obvebex.MindFusion.Graphs
{
      /// <summary>
      /// Stores for each vertex the circular order of its incident edges; that order defines the
      /// faces.
      /// </summary>
      public class Embedding
      {
            Dictionary<Vertex, List<Edge>> embedding;
            Dictionary<Edge, Edge> reverseEdges;
            Graph graph;
            List<Face> faces;
            Dictionary<Edge, Face> faceOnLeftMap, faceOnRightMap;
            Dictionary<Edge, Edge> edgeMap;
            Face externalFace;

            /// <summary> 
            /// Creates an empty embedding 
            /// </summary> 
            /// <param name="graph">A planar graph for which this embedding will be constructed.</param> 
            /// <remarks>Do not use this constructor for creating embeddings of non-planar graphs. 
            /// It is used internally by the layout algorithms, that handle the planarization of 
            /// the graph.</remarks> 
            public Embedding(Graph graph)
            {
                  this.graph = graph;
                  embedding = new Dictionary<Vertex, List<Edge>>();
            }

            /// <summary>
            /// Shares the adjacency map, so changes through either embedding show in both.
            /// </summary>
            public Embedding(Embedding copy)
            {
                  this.graph = copy.graph;
                  embedding = copy.embedding;
                  edgeMap = copy.edgeMap;
            }

            /// <summary>
            /// Copies the order using the maps, so the result refers to the original graph's
            /// vertices and edges.
            /// </summary>
            public Embedding(Embedding copy, Dictionary<Vertex, Vertex> vertexCopyToOrigMap, Dictionary<Edge, Edge> edgeCopyToOrigMap)
            {
                  this.graph = copy.graph;
                  this.edgeMap = edgeCopyToOrigMap;
                  embedding = new Dictionary<Vertex, List<Edge>>();

                  foreach (Vertex v in copy.embedding.Keys)
                  {
                        List<Edge> newOrderedEdges = new List<Edge>();
                        foreach (Edge e in copy.embedding[v])
                              newOrderedEdges.Add(edgeCopyToOrigMap[e]);
                        embedding[vertexCopyToOrigMap[v]] = newOrderedEdges;
                  }
            }

            public void AddBlockEmbedding(Graph block, Dictionary<Vertex, List<Edge>> blockEmbedding)
            {
                  foreach (KeyValuePair<Vertex, List<Edge>> pair in blockEmbedding)
                  {
                        Vertex v = block.vertexCopyToOrigMap[pair.Key];
                        Add(v);
                        foreach (Edge e in pair.Value)
                        {
                              Edge edge = block.edgeCopyToOrigMap[e];
                              embedding[v].Add(edge);
                        }
                  }
            }

            /// <summary> 
            /// Adds a vertex of the graph that does not have any adjacent edges yet. 
            /// </summary> 
            /// <param name="v">A vertex of the graph.</param> 
            public void Add(Vertex v)
            {
                  if (!embedding.ContainsKey(v))
                        embedding[v] = new List<Edge>();
            }

            /// <summary> 
            /// Removes the adjacency list of the specified vertex. 
            /// </summary> 
            /// <param name="v">A vertex of the graph.</param> 
            public void Remove(Vertex v)
            {
                  if (embedding.ContainsKey(v))
                  {
                        // find each edge e containing v as an end and remove e from 
                        // the adjacency list of the other end of e 
                        foreach (Edge e in embedding[v])
                        {
                              Vertex otherEnd = e.GetOtherEnd(v);

                              embedding[otherEnd].Remove(e);
                        }
                        embedding.Remove(v);
                  }
            }

            /// <summary> 
            /// Finds the next edge in the embedding as seen from the right face. 
            /// </summary> 
            /// <param name="e">Edge.</param> 
            /// <returns>The next edge in the embedding according to the right face, oriented from Origin 
            /// to Destination.</returns> 
            /// <remarks>This method must not be called before CreateDirectedEdges</remarks> 
            public Edge GetNextRightFaceEdge(Edge e)
            {
                  Edge reverse = reverseEdges[e];
                  List<Edge> adj = embedding[reverse.Origin];
                  int index = adj.IndexOf(reverse);
                  return adj[(index + 1) % adj.Count];
            }


            /// <summary> 
            /// Replaces each edge in an adjacency list whose Origin is not the vertex owning the list 
            /// with a reversed copy of it. After successfull completion of the method all edges in the 
            /// embedding will start at the vertex whose adjacency list holds them, and each edge 
            /// will be mapped to its reverse. 
            /// </summary> 
            public void CreateDirectedEdges()
            {
                  reverseEdges = new Dictionary<Edge, Edge>();
                  foreach (KeyValuePair<Vertex, List<Edge>> pair in embedding)
                  {
                        Vertex destination = pair.Key;
                        List<Edge> edges = pair.Value;

                        for (int i = 0; i < edges.Count; i++)
                        {
                              Edge e = edges[i];
                              // An edge stored at its destination is swapped for a reversed copy,
                              // so every list holds only outgoing edges and each edge maps to its
                              // reverse.
                              if (e.Origin != destination)
                              {
                                    Edge revE = e.CreateReverseEdge();
                                    reverseEdges[e] = revE;
                                    reverseEdges[revE] = e;
                                    edges[i] = revE;
                              }
                        }
                  }
            }

            /// <summary> 
            /// Used by the planarization algorithm, replaces an edge with a path through 
            /// an artificial vertex. This method adds the new edges to the embeddings, 
            /// updates the reverse edges, and removes the old edge from the embedding. 
            /// </summary> 
            /// <param name="e">The replaced edge</param> 
            /// <param name="e1">Bend.Edges[0] or a reversed edge</param> 
            /// <param name="e2">Bend.Edges[1] or a reversed edge</param> 
            /// <param name="r">The reverse of the replaced edge</param> 
            /// <param name="r1">see e1</param> 
            /// <param name="r2">see e2</param> 
            /// <param name="newVertex">The vertex that received the bend</param> 
            internal void ReplaceEdges(Edge e, Edge e1, Edge e2, Edge r, Edge r1, Edge r2, Vertex newVertex)
            {
                  // e and r keep their places in the lists of their ends, replaced by e1 and r1,
                  // so order there is unchanged.
                  List<Edge> adj = embedding[e.Origin];
                  List<Edge> adjRev = embedding[e.Destination];

                  int index = adj.IndexOf(e);
                  int indexRev = adjRev.IndexOf(r);

                  adj[index] = e1;
                  adjRev[indexRev] = r1;

                  reverseEdges.Remove(e);
                  reverseEdges.Remove(r);

                  // e1 runs into newVertex and r2 leaves it backwards, so they pair as reverses;
                  // e2 and r1 pair likewise.
                  reverseEdges[e1] = r2;
                  reverseEdges[e2] = r1;
                  reverseEdges[r2] = e1;
                  reverseEdges[r1] = e2;

                  // A subdivision vertex has degree two, so the order of its two edges cannot
                  // matter.
                  embedding[newVertex] = new List<Edge>();
                  embedding[newVertex].Add(e2);
                  embedding[newVertex].Add(r2);
            }

            internal void AddEdge(Edge e, Edge r, Edge fromEdge, Edge toEdge)
            {
                  reverseEdges[e] = r;
                  reverseEdges[r] = e;

                  Vertex org = e.Origin;
                  // e goes right after the reverse of toEdge at its origin, and r right before
                  // fromEdge at its destination, placing the new edge inside the face being split.
                  toEdge = reverseEdges[toEdge];

                  List<Edge> adj = embedding[org];
                  int index = adj.IndexOf(toEdge);
                  adj.Insert(index + 1, e);

                  Vertex dest = e.Destination;
                  List<Edge> revAdj = embedding[dest];
                  int revIndex = revAdj.IndexOf(fromEdge);
                  revAdj.Insert(revIndex, r);
            }

            /// <summary> 
            /// Returns the next edge on the path determined by the current embedding and the 
            /// start edge. 
            /// </summary> 
            /// <remarks>This method is used for traversing the faces of an embedding for testing 
            /// planarity etc. </remarks> 
            public Edge GetNext(Vertex v, Edge e)
            {
                  List<Edge> adj = embedding[v];

                  Edge next = null;
                  if (e.Origin == v)
                  {
                        int i1 = adj.IndexOf(e);
                        next = adj[(i1 + 1) % adj.Count];
                  }

                  if (e.Destination == v)
                  {
                        // inverted start
                        int i2 = adj.IndexOf(reverseEdges[e]);
                        next = adj[(i2 + 1) % adj.Count];
                  }

                  if (next != null)
                        return next.reversed ? reverseEdges[next] : next;
                  return null;
            }

            /// <summary> 
            /// Returns the previous edge on the path determined by the current embedding and the 
            /// start edge. 
            /// </summary> 
            /// <remarks>This method is used for traversing the faces of an embedding for testing 
            /// planarity etc. </remarks> 
            public Edge GetPrevious(Vertex v, Edge e)
            {
                  List<Edge> adj = embedding[v];

                  Edge prev = null;
                  if (e.Origin == v)
                  {
                        int i1 = adj.IndexOf(e);
                        i1--;
                        if (i1 < 0)
                              i1 = adj.Count - 1;
                        prev = adj[i1];
                  }

                  if (e.Destination == v)
                  {
                        // inverted start
                        int i2 = adj.IndexOf(reverseEdges[e]);
                        i2--;
                        if (i2 < 0)
                              i2 = adj.Count - 1;
                        prev = adj[i2];
                  }

                  if (prev != null)
                        return prev.reversed ? reverseEdges[prev] : prev;
                  return null;
            }

            internal void SetReverseEdges(Edge e, Edge r)
            {
                  reverseEdges[e] = r;
                  reverseEdges[r] = e;
            }

            /// <summary>
            /// A vertex is bimodal when its incoming and outgoing edges each form one unbroken run;
            /// under four edges that always holds.
            /// </summary>
            public bool IsBimodal(Vertex v)
            {
                  List<Edge> adjList = embedding[v];
                  if (adjList.Count < 4)
                        return true;

                  int transitions = 0;
                  for (int i = 0; i < adjList.Count; i++)
                  {
                        Edge current = adjList[i];
                        Edge next = adjList[(i + 1) % adjList.Count];

                        // Counts switches between in and out around the circle; two runs give
                        // exactly two switches.
                        if (current.Origin == v && next.Destination == v ||
                            current.Destination == v && next.Origin == v)
                              transitions++;
                  }

                  return transitions <= 2;
            }
            public bool IsBimodal()
            {
                  foreach (Vertex v in embedding.Keys)
                  {
                        if (!IsBimodal(v))
                              return false;
                  }

                  return true;
            }

            /// <summary>
            /// The merged order is the origin's edges after the contracted edge, then the
            /// destination's edges likewise.
            /// </summary>
            public void ContractEdge(Edge edge, Vertex vertex)
            {
                  Add(vertex);

                  List<Edge> adj = this[edge.Origin];
                  int contractEdgeInStart = adj.IndexOf(edge);
                  for (int i = 0; i < adj.Count; i++)
                  {
                        int start = (i + contractEdgeInStart) % adj.Count;
                        Edge ee = adj[start];
                        if (ee != edge)
                              this[vertex].Add(ee);
                  }

                  List<Edge> adjDest = this[edge.Destination];
                  int startFromDest = adjDest.IndexOf(edge);
                  for (int i = 0; i < adjDest.Count; i++)
                  {
                        int start = (i + startFromDest) % adjDest.Count;
                        Edge ee = adjDest[start];
                        if (ee != edge)
                              this[vertex].Add(ee);
                  }

                  embedding.Remove(edge.Origin);
                  embedding.Remove(edge.Destination);
            }

            public void ReplaceEdge(Edge edge, Vertex vertex)
            {
                  Add(vertex);
                  // vertex must have exactly two edges, the first replacing the edge at its origin
                  // and the second at its destination.
                  embedding[vertex].AddRange(vertex.Edges);

                  List<Edge> adj = this[edge.Origin];
                  int i1 = adj.IndexOf(edge);
                  adj[i1] = vertex.Edges[0];

                  List<Edge> adjDest = this[edge.Destination];
                  int i2 = adjDest.IndexOf(edge);
                  adjDest[i2] = vertex.Edges[1];
            }

            /// <summary> 
            /// Computes the number of edge-pieces incident with a face, according to the embedding. 
            /// This is the same number of pieces the corresponding face in the dual graph will be split into. 
            /// </summary> 
            public int QuasiCapacity(Face face)
            {
                  if (face != externalFace)
                        return CountSourceSwitches(face) - 1;
                  else
                        return CountSourceSwitches(face) + 1;
            }

            private int CountSourceSwitches(Face face)
            {
                  int switches = 0;
                  for (int i = 0; i < face.Edges.Count; i++)
                  {
                        Edge cur = face.Edges[i];
                        Edge next = face.Edges[(i + 1) % face.Edges.Count];
                        // Two edges in a row leaving the same vertex mark a source switch along
                        // the face.
                        if (cur.Origin == next.Origin)
                              switches++;
                  }

                  return switches;
            }

            internal void EnumerateFaces()
            {
                  faces = new List<Face>();
                  faceOnLeftMap = new Dictionary<Edge, Face>();
                  faceOnRightMap = new Dictionary<Edge, Face>();

                  // Each undirected edge bounds one face per side; a side already mapped belongs
                  // to a face found earlier.
                  foreach (Edge graphEdge in graph.Edges)
                  {
                        Edge edge = edgeMap != null ? edgeMap[graphEdge] : graphEdge;
                        // A mapped copy drops the copy's edges at vertices removed from it, such
                        // as a temporary hub.
                        if (edgeMap != null && (!embedding.ContainsKey(edge.Origin) || !embedding.ContainsKey(edge.Destination)))
                              continue;
                        // if the edge is not on any face, enumerate the face for this edge 
                        if (!faceOnRightMap.ContainsKey(edge))
                              faces.Add(EnumerateFaceEdges(edge, edge.Origin));
                        if (!faceOnLeftMap.ContainsKey(edge))
                              faces.Add(EnumerateFaceEdges(edge, edge.Destination));
                  }

                  // the first face in the list is also the external face 
                  if (faces.Count > 0)
                        externalFace = faces[0];
            }

            private Face EnumerateFaceEdges(Edge startEdge, Vertex startVertex)
            {
                  Face face = new Face();
                  Edge current = startEdge;
                  Vertex vertex = startVertex;

                  do
                  {
                        face.Edges.Add(current);
                        if (vertex == current.Origin)
                              faceOnRightMap[current] = face;
                        else
                              faceOnLeftMap[current] = face;

                        vertex = current.GetOtherEnd(vertex);
                        // Walking uses the previous edge in the circular order, so faces are
                        // traced the opposite way to GetNextRightFaceEdge.
                        current = PrevInEmbedding(current, vertex);
                  }
                  while (current != startEdge);

                  return face;
            }

            private Edge PrevInEmbedding(Edge edge, Vertex vertex)
            {
                  List<Edge> adj = embedding[vertex];
                  int index = adj.IndexOf(edge) - 1;
                  if (index < 0)
                        index = adj.Count - 1;

                  return adj[index];
            }

            public void InsertEdge(Edge edge, Vertex vertex, Face face)
            {
                  for (int i = 0; i < face.Edges.Count; i++)
                  {
                        Edge cur = face.Edges[i];
                        Edge next = face.Edges[(i + 1) % face.Edges.Count];
                        Vertex commonVertex = cur.GetCommonVertex(next);

                        // The edge goes right after the face edge that follows at the vertex; if
                        // vertex is not on the face nothing is inserted.
                        if (commonVertex == vertex)
                        {
                              int index = embedding[commonVertex].IndexOf(next);
                              embedding[commonVertex].Insert(index + 1, edge);
                              return;
                        }
                  }

                  Debug.WriteLine("vertex not found");
            }

            /// <summary>
            /// Edges strictly between edge1 and edge2 clockwise around vertex; neither is included,
            /// and if edge2 is missing it returns every edge after edge1.
            /// </summary>
            public List<Edge> EdgesBetween(Edge edge1, Edge edge2, Vertex vertex)
            {
                  List<Edge> edges = new List<Edge>();
                  List<Edge> adj = this[vertex];

                  int idx1 = adj.IndexOf(edge1);
                  int idx2 = adj.IndexOf(edge2);

                  for (int i = 1; i < adj.Count; i++)
                  {
                        int getEdge = (i + idx1) % adj.Count;
                        if (getEdge == idx2)
                              break;
                        Edge e = adj[getEdge];
                        edges.Add(e);
                  }

                  return edges;
            }

            public override string ToString()
            {
                  string result = "";
                  foreach (Vertex v in embedding.Keys)
                  {
                        result += v.index.ToString() + ": ";
                        foreach (Edge e in embedding[v])
                              result += " " + e.ToString();

                        result += "\r\n";
                  }

                  return result;
            }

            public Edge GetReverse(Edge e)
            {
                  return reverseEdges[e];
            }

            public List<Edge> this[Vertex v]
            {
                  get { return embedding[v]; }
            }

            public ICollection<Vertex> Vertices
            {
                  get { return embedding.Keys; }
            }

            public List<Face> Faces
            {
                  get
                  {
                        // Faces are listed on first access and cached; later changes to the
                        // embedding do not refresh them.
                        if (faces == null)
                              EnumerateFaces();

                        return faces;
                  }
            }

            public Face ExternalFace
            {
                  get { return externalFace; }
            }
      }
      internal class EmbeddingInfo
      {
            public List<Vertex> verticesInStOrder = null;
            public bool savePqTree = false;
            public PQTree<Edge> savedPqTree = null;
            public List<Edge> tEdgeOrder = null;

            public EmbeddingInfo()
            {
            }

            public EmbeddingInfo(List<Vertex> verticesInStOrder, bool savePqTree)
            {
                  this.verticesInStOrder = verticesInStOrder;
                  this.savePqTree = savePqTree;
            }
      }
}
