/*
 * Builds the dual of a planar embedding. Each face, found by walking half-edges around their right
 * face, becomes a dual vertex, and each graph edge becomes a dual edge joining the faces on its
 * two sides. Three maps tie the views together: half-edge to face, face to dual vertex, and dual
 * vertex back to face. A per-vertex list of incident faces exists only when caching is requested,
 * and SplitExternalFace and GetIncidentFaces depend on it. ReplaceEdge and SplitFace edit the
 * faces, the maps and the embedding together so all of them still agree after an edge is
 * subdivided or a face gets a chord.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
      public class DualGraph : Graph
      {
            Graph graph;
            Embedding embedding;
            /// <summary>
            /// Faces in creation order. SplitFace removes the split face and appends its two parts,
            /// and SplitExternalFace appends its new face.
            /// </summary>
            internal List<Face> faces;
            internal Dictionary<Face, Vertex> faceToVertexMap;
            internal Dictionary<Vertex, Face> vertexToFaceMap;
            /// <summary>
            /// Keyed by half-edge, including the reversed copies made by the embedding, not only by
            /// graph edge.
            /// </summary>
            internal Dictionary<Edge, Face> edgeToFaceMap;
            /// <summary>
            /// Null unless the constructor was asked to cache. When set, it maps each original
            /// vertex to the faces around it.
            /// </summary>
            Dictionary<Vertex, List<Face>> incidentFaces;
            /// <summary>
            /// Set only by SplitExternalFace. The chosen external face keeps its dual vertex and
            /// out-edges, and the new right pair receives the in-edges.
            /// </summary>
            internal Face leftExFace, rightExFace;
            internal Vertex leftExVertex, rightExVertex;

            public DualGraph(Graph graph, Embedding embedding)
                  : this(graph, embedding, false)
            {
            }

            public DualGraph(Graph graph, Embedding embedding, bool cacheIncidentFaces)
            {
                  this.graph = graph;
                  this.embedding = embedding;

                  faces = new List<Face>();
                  edgeToFaceMap = new Dictionary<Edge, Face>();
                  if (cacheIncidentFaces)
                        incidentFaces = new Dictionary<Vertex, List<Face>>();

                  // CreateDirectedEdges must run first. It makes every half-edge in an adjacency
                  // list start at that list's owner and records the reverse pairs that
                  // GetNextRightFaceEdge and GetReverse read.
                  embedding.CreateDirectedEdges();

                  foreach (Vertex v in embedding.Vertices)
                  {
                        foreach (Edge startEdge in embedding[v])
                        {
                              // A half-edge already mapped was reached by an earlier walk, so only
                              // unmapped ones start a new face. The walk maps each half-edge it
                              // meets until it returns to the start.
                              if (!edgeToFaceMap.ContainsKey(startEdge))
                              {
                                    // start a new face
                                    Face face = new Face();
                                    faces.Add(face);
                                    Edge edge = startEdge;
                                    do
                                    {
                                          edgeToFaceMap[edge] = face;
                                          face.Edges.Add(edge);
                                          edge = embedding.GetNextRightFaceEdge(edge);
                                    }
                                    while (edge != startEdge);
                                    if (cacheIncidentFaces)
                                          foreach (Edge e in face.Edges)
                                          {
                                                Vertex vertex = e.Origin;
                                                List<Face> incident;
                                                if (!incidentFaces.ContainsKey(vertex))
                                                      incidentFaces[vertex] = incident = new List<Face>();
                                                else
                                                      incident = incidentFaces[vertex];
                                                // All half-edges of one face are handled before the
                                                // next face starts, so a face already added for this
                                                // vertex is the last entry. These checks keep a face
                                                // that passes a vertex several times from being
                                                // listed twice in a row.
                                                if (incident.Count == 0 ||
                                                    incident[0] != face && incident[incident.Count - 1] != face)
                                                      incident.Add(face);
                                          }
                              }
                        }
                  }

                  faceToVertexMap = new Dictionary<Face, Vertex>();
                  vertexToFaceMap = new Dictionary<Vertex, Face>();

                  // Dual vertices must exist before dual edges, since CreateEdge looks both faces
                  // up in faceToVertexMap.
                  foreach (Face face in faces)
                        CreateVertex(face);

                  // Each graph edge yields one dual edge, from the face of its half-edge to the
                  // face of its reverse. When both half-edges lie on the same face, both ends are
                  // the same dual vertex.
                  foreach (Edge edge in graph.Edges)
                        CreateEdge(edge);

                  SetItemIndices();
            }
            /// <summary>
            /// Caching is switched on because SplitExternalFace reads the incident faces of s.
            /// </summary>
            public DualGraph(Graph graph, Embedding embedding, Vertex s, Vertex t)
                  : this(graph, embedding, true)
            {
                  SplitExternalFace(s, t);
            }

            /// <summary>
            /// Among the faces around s that also touch t, picks the one with the most edges as the
            /// external face, keeping the first found on ties. It then splits that face's dual
            /// vertex: edges entering it move to a new vertex for a new, edgeless face. Needs
            /// caching and at least one face shared by s and t, or the lookup with a null face
            /// throws.
            /// </summary>
            public void SplitExternalFace(Vertex s, Vertex t)
            {
                  List<Face> sFaces = GetIncidentFaces(s);
                  Face sExFace = null;
                  foreach (Face f in sFaces)
                  {
                        if (f.IncidentWith(t))
                        {
                              if (sExFace == null)
                              {
                                    sExFace = f;
                              }
                              else
                              {
                                    if (f.Edges.Count > sExFace.Edges.Count)
                                          sExFace = f;
                              }
                        }
                  }

                  leftExFace = sExFace;
                  leftExVertex = faceToVertexMap[leftExFace];

                  rightExFace = new Face();
                  faces.Add(rightExFace);
                  rightExVertex = new Vertex();
                  vertices.Add(rightExVertex);
                  faceToVertexMap[rightExFace] = rightExVertex;
                  vertexToFaceMap[rightExVertex] = rightExFace;

                  // move edges going into the left external vertex to the right external vertex
                  List<Edge> inSEdges = new List<Edge>(leftExVertex.InEdges);
                  // The in-edges are copied first because RemoveEdge changes leftExVertex.InEdges
                  // while the loop runs.
                  foreach (Edge e in inSEdges)
                  {
                        leftExVertex.RemoveEdge(e);
                        e.Destination = rightExVertex;
                        rightExVertex.InEdges.Add(e);
                        rightExVertex.Edges.Add(e);
                  }

                  // Only the reversed half-edges of the external face are remapped. Lookups
                  // through them now give the right external face, while the others still give the
                  // left one.
                  foreach (Edge e in sExFace.Edges)
                        if (e.reversed)
                              edgeToFaceMap[e] = rightExFace;
            }

            /// <summary>
            /// Reads the cache directly. A null cache throws NullReferenceException, and a vertex
            /// never cached throws KeyNotFoundException.
            /// </summary>
            public List<Face> GetIncidentFaces(Vertex v)
            {
                  return incidentFaces[v];
            }
            /// <summary>
            /// Appends without a duplicate check and, like GetIncidentFaces, needs caching to be
            /// on.
            /// </summary>
            public void CacheIncidentFace(Vertex v, Face f)
            {
                  if (!incidentFaces.ContainsKey(v))
                        incidentFaces[v] = new List<Face>();

                  incidentFaces[v].Add(f);
            }

            /// <summary>
            /// Collects both ends of each half-edge of the face, covering every vertex on its
            /// boundary.
            /// </summary>
            public Set<Vertex> GetVertices(Face face)
            {
                  Set<Vertex> vertices = new Set<Vertex>();
                  foreach (Edge e in face.Edges)
                  {
                        vertices.Add(e.Origin);
                        vertices.Add(e.Destination);
                  }

                  return vertices;
            }

            /// <summary>
            /// A face missing from faceToVertexMap throws.
            /// </summary>
            public Set<Vertex> GetFaceVertices(List<Face> faceList)
            {
                  Set<Vertex> vertices = new Set<Vertex>();
                  foreach (Face f in faceList)
                        vertices.Add(faceToVertexMap[f]);

                  return vertices;
            }

            /// <summary>
            /// Two faces share an edge when a half-edge of f1 has its reverse on f2. Returns the
            /// graph edge for the first such half-edge, or null when the faces are not adjacent.
            /// </summary>
            public Edge GetCommonEdge(Face f1, Face f2)
            {
                  foreach (Edge e in f1.Edges)
                  {
                        Edge rev = embedding.GetReverse(e);
                        if (edgeToFaceMap[rev] == f2)
                              return GetOriginalEdge(e);
                  }

                  return null;
            }

            /// <summary>
            /// Uses the same test as GetCommonEdge but scans every shared edge and keeps the
            /// lightest. The strict comparison keeps the first of equal weights, so shared weights
            /// 3, 1, 1 return the first edge of weight 1. Returns null when nothing is shared.
            /// </summary>
            public Edge GetCommonEdgeMinWeight(Face f1, Face f2)
            {
                  float minCost = float.MaxValue;
                  Edge minCostEdge = null;
                  foreach (Edge e in f1.Edges)
                  {
                        Edge rev = embedding.GetReverse(e);
                        if (edgeToFaceMap[rev] == f2)
                        {
                              Edge or = GetOriginalEdge(e);
                              if (or.weight < minCost)
                              {
                                    minCostEdge = or;
                                    minCost = or.Weight;
                              }
                        }
                  }

                  return minCostEdge;
            }

            /// <summary>
            /// A half-edge may be a reversed copy, so the graph edge is found by scanning the
            /// origin's edges for one joining the same two vertices in either direction. The first
            /// match wins, and null means none.
            /// </summary>
            public Edge GetOriginalEdge(Edge e)
            {
                  foreach (Edge edge in e.Origin.Edges)
                        if (edge.Joins(e.Origin, e.Destination))
                              return edge;

                  return null;
            }

            /// <summary>
            /// Splits oldEdge at newVertex, whose first in-edge e1 and first out-edge e2 are the
            /// halves. On oldEdge's own face, [a, old, b] becomes [a, e1, e2, b]. On the other
            /// face, the reverse becomes r1 then r2, the reverses in walking order. Faces keep
            /// their identity, so the dual vertices and edges are untouched.
            /// </summary>
            internal void ReplaceEdge(Edge oldEdge, Vertex newVertex)
            {
                  Edge e1 = newVertex.InEdges[0];
                  Edge e2 = newVertex.OutEdges[0];

                  Edge oldReverse = embedding.GetReverse(oldEdge);
                  Face oldLeftFace = edgeToFaceMap[oldEdge];
                  int filltheindex = oldLeftFace.Edges.IndexOf(oldEdge);
                  oldLeftFace.Edges[filltheindex] = e1;
                  oldLeftFace.Edges.Insert(filltheindex + 1, e2);

                  Face oldRightFace = edgeToFaceMap[oldReverse];
                  Edge r1 = e2.CreateReverseEdge();
                  Edge r2 = e1.CreateReverseEdge();
                  filltheindex = oldRightFace.Edges.IndexOf(oldReverse);
                  oldRightFace.Edges[filltheindex] = r1;
                  oldRightFace.Edges.Insert(filltheindex + 1, r2);

                  // Both old half-edges leave the map, and the four new ones are mapped, before
                  // the embedding swaps its adjacency entries and reverse pairs.
                  edgeToFaceMap.Remove(oldEdge);
                  edgeToFaceMap[e1] = oldLeftFace;
                  edgeToFaceMap[e2] = oldLeftFace;
                  edgeToFaceMap.Remove(oldReverse);
                  edgeToFaceMap[r1] = oldRightFace;
                  edgeToFaceMap[r2] = oldRightFace;

                  embedding.ReplaceEdges(oldEdge, e1, e2, oldReverse, r1, r2, newVertex);

                  // The new vertex is cached as lying on the two faces that held the split edge.
                  if (incidentFaces != null)
                  {
                        incidentFaces[newVertex] = new List<Face>();
                        incidentFaces[newVertex].Add(oldLeftFace);
                        incidentFaces[newVertex].Add(oldRightFace);
                  }
            }

            internal void SplitFace(Face f, Edge newEdge)
            {
                  Edge nextToStart = null, nextToEnd = null;
                  int idxStart = -1, idxEnd = -1;
                  // Both ends of newEdge must lie on f. idxStart marks the edge leaving
                  // newEdge.Destination and idxEnd the edge entering newEdge.Origin; with several
                  // matches the last one counts, and with none the walk below indexes -1 and
                  // throws.
                  for (int i = 0; i < f.Edges.Count; i++)
                  {
                        Edge e = f.Edges[i];
                        if (e.Origin == newEdge.Destination)
                        {
                              idxStart = i;
                              nextToStart = e;
                        }
                        if (e.Destination == newEdge.Origin)
                        {
                              idxEnd = i;
                              nextToEnd = e;
                        }
                  }

                  // Example: f = [A→B, B→C, C→D, D→A] and newEdge C→A give idxStart 0 and idxEnd
                  // 1. The split yields newFace = [C→A, A→B, B→C] and revFace = [A→C, C→D, D→A].
                  Face newFace = new Face();
                  newFace.Edges.Add(newEdge);
                  edgeToFaceMap[newEdge] = newFace;
                  int index = idxStart;
                  // Walks forward from idxStart, wrapping around, until nextToEnd is added, which
                  // closes the cycle at newEdge.Origin. The loop leaves index on the first edge of
                  // the other side.
                  do
                  {
                        Edge e = f.Edges[index];
                        newFace.Edges.Add(e);
                        edgeToFaceMap[e] = newFace;
                        index = (index + 1) % f.Edges.Count;
                  }
                  while (newFace.Edges[newFace.Edges.Count - 1] != nextToEnd);

                  Edge revNewEdge = new Edge(newEdge.Destination, newEdge.Origin);
                  Face revFace = new Face();
                  revFace.Edges.Add(revNewEdge);
                  edgeToFaceMap[revNewEdge] = revFace;
                  // Takes the remaining edges up to but not including idxStart, so every half-edge
                  // of f lands in one of the two faces.
                  do
                  {
                        Edge e = f.Edges[index];
                        revFace.Edges.Add(e);
                        edgeToFaceMap[e] = revFace;
                        index = (index + 1) % f.Edges.Count;
                  }
                  while (index != idxStart);

                  // Inserts newEdge right after the reverse of nextToEnd at its origin, and its
                  // reverse right before nextToStart at its destination.
                  embedding.AddEdge(newEdge, revNewEdge, nextToStart, nextToEnd);

                  // The dual vertex of f and all its dual edges go first. New dual vertices are
                  // then added and reconnected through every half-edge of both new faces.
                  Vertex v = faceToVertexMap[f];
                  while (v.Edges.Count > 0)
                        RemoveEdge(v.Edges[0]);
                  faceToVertexMap.Remove(f);
                  vertexToFaceMap.Remove(v);
                  vertices.Remove(v);

                  Vertex v1 = CreateVertex(newFace);
                  Vertex v2 = CreateVertex(revFace);

                  foreach (Edge e in newFace.Edges)
                        CreateEdge(e);
                  foreach (Edge e in revFace.Edges)
                        CreateEdge(e);

                  // Around each vertex of newFace, f becomes newFace. At the ends of newEdge,
                  // revFace is also inserted, after newFace at the origin and before it at the
                  // destination. Vertices only on revFace still hold f, and the second loop
                  // replaces it there.
                  if (incidentFaces != null)
                  {
                        foreach (Edge e in newFace.Edges)
                        {
                              Vertex vertex = e.Origin;
                              List<Face> incident = incidentFaces[vertex];
                              int fillTheIndex = incident.IndexOf(f);
                              if (fillTheIndex != -1)
                              {
                                    incident[fillTheIndex] = newFace;
                                    if (vertex == newEdge.Origin)
                                          incident.Insert(fillTheIndex + 1, revFace);
                                    if (vertex == newEdge.Destination)
                                          incident.Insert(fillTheIndex, revFace);
                              }
                        }

                        foreach (Edge e in revFace.Edges)
                        {
                              Vertex vertex = e.Origin;
                              List<Face> incident = incidentFaces[vertex];
                              int fillTheIndex = incident.IndexOf(f);
                              if (fillTheIndex != -1)
                                    incident[fillTheIndex] = revFace;
                        }
                  }

                  // Positions in faces shift here, so SetFaceIndices must run again before
                  // Face.index is relied on.
                  faces.Remove(f);
                  faces.Add(newFace);
                  faces.Add(revFace);

                  // Reads the incident-face cache, so it runs only when caching was on, like the
                  // block above.
                  if (incidentFaces != null)
                  foreach (Vertex faceVertex in newFace.GetVertices())
                  {
                        // Any vertex of the new face whose list still lacks that face gets it
                        // appended at the end.
                        List<Face> vertexFaces = GetIncidentFaces(faceVertex);
                        if (!vertexFaces.Contains(newFace))
                        {
                              vertexFaces.Add(newFace);
                        }
                  }

                  if (incidentFaces != null)
                  foreach (Vertex faceVertex in revFace.GetVertices())
                  {
                        List<Face> vertexFaces = GetIncidentFaces(faceVertex);
                        if (!vertexFaces.Contains(revFace))
                        {
                              vertexFaces.Add(revFace);
                        }
                  }
            }

            /// <summary>
            /// Registers a dual vertex for the face in both maps.
            /// </summary>
            private Vertex CreateVertex(Face f)
            {
                  Vertex v = new Vertex();
                  vertices.Add(v);
                  faceToVertexMap[f] = v;
                  vertexToFaceMap[v] = f;
                  return v;
            }

            /// <summary>
            /// Both half-edges must be mapped to faces that already have dual vertices. The dual
            /// edge copies the half-edge's weight.
            /// </summary>
            private Edge CreateEdge(Edge e)
            {
                  Edge rev = embedding.GetReverse(e);
                  Face left = edgeToFaceMap[e];
                  Face right = edgeToFaceMap[rev];
                  Edge newEdge = AddEdge(faceToVertexMap[left], faceToVertexMap[right]);
                  newEdge.Weight = e.Weight;
                  return newEdge;
            }

            /// <summary>
            /// Indices follow the current order of faces, which SplitFace and SplitExternalFace
            /// change.
            /// </summary>
            internal void SetFaceIndices()
            {
                  for (int i = 0; i < faces.Count; i++)
                        faces[i].index = i;
            }

            internal Face Left(Edge e)
            {
                  // Reads through the non-reversed half-edge of the pair. For a graph edge that is
                  // its own face; for a reversed copy it is the face of its reverse.
                  return e.reversed ? edgeToFaceMap[Embedding.GetReverse(e)] : edgeToFaceMap[e];
            }

            internal Face Right(Edge e)
            {
                  // Makes the opposite choice to Left: the face mapped to the reversed half-edge.
                  return e.reversed ? edgeToFaceMap[e] : edgeToFaceMap[Embedding.GetReverse(e)];
            }

            /// <summary>
            /// Writes one CRLF-ended line per dual vertex with its index, its face and its dual
            /// edges.
            /// </summary>
            public override string ToString()
            {
                  string result = "";
                  foreach (Vertex v in vertices)
                  {
                        result += v.index.ToString() + ": " + vertexToFaceMap[v].ToString() + ":";
                        foreach (Edge e in v.Edges)
                              result += " " + e.ToString();

                        result += "\r\n";
                  }

                  return result;
            }

            /// <summary>
            /// Returns the live embedding, which ReplaceEdge and SplitFace also edit.
            /// </summary>
            public Embedding Embedding
            {
                  get { return embedding; }
            }

            /// <summary>
            /// Returns the internal list itself, not a copy.
            /// </summary>
            public List<Face> Faces
            {
                  get { return faces; }
            }
      }
}
