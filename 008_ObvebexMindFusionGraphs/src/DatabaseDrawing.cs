using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
    /// Drawings of UML database table diagrams.
    /// </summary>
    public class DatabaseDrawing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDrawing"/> class.
        /// </summary>
        /// <param name="graph">A database diagram.</param>
		/// <remarks>
		/// Table vertices are replaced by chains of vertices, which is planarized, and the drawing
		/// is determined using <see cref = "QuasiUpwardDrawing" />.
		/// </remarks>

		public DatabaseDrawing(Graph graph)
        {
            // Indices are reset after each structural change, because the later steps work on the
            // renumbered vertices and edges.
            graph.SetItemIndices();
            // replace tables by chains of vertices
            Graph chainGraph = ReplaceTablesWithVertexChains(graph);
            Dictionary<Edge, List<Edge>> planarReplacement = new Dictionary<Edge, List<Edge>>();
            // planarize
            Graph planarGraph = chainGraph.Planarize(planarReplacement, attributeEdges);
            planarGraph.SetItemIndices();
            Embedding embedding = planarGraph.GetPlanarEmbedding();
            planarGraph.SetItemIndices();
            // contract attribute vertex chains back into vertices
            foreach (Vertex t in graph.Vertices)
                ContractChain(t, planarGraph, embedding);
            planarGraph.SetItemIndices();
            // update data structures for fast edge lookup
            UpdateEdgeMappings(planarReplacement, planarGraph);
            // transform the drawing into a bimodal one
            MakeBimodal(planarGraph, embedding, graph, planarReplacement);
            // now there might be degree 0 vertices in the drawing:
            List<Vertex> allVertices = new List<Vertex>(planarGraph.Vertices);
            // A copy of the vertex list is walked because new vertices are added inside the loop.
            // Only merged table or vertex nodes are checked, and any with no incoming edges or no
            // outgoing edges gets one dummy neighbour so it has both.
            foreach (Vertex v in allVertices)
            {
                if (!planarGraph.vertexCopyToOrigMap.ContainsKey(v)) continue;
                Vertex newVertex = null;
                Edge newEdge = null;
                if (v.InEdges.Count == 0)
                {
                    newVertex = planarGraph.AddVertex();
                    newEdge = planarGraph.AddEdge(newVertex, v);
                }
                else if (v.OutEdges.Count == 0)
                {
                    newVertex = planarGraph.AddVertex();
                    newEdge = planarGraph.AddEdge(v, newVertex);
                }
                if (newVertex != null)
                {
                    // The dummy vertex and its edge are added to the embedding as well, so the
                    // embedding keeps matching the planar graph.
                    embedding.Add(newVertex);
                    embedding[newVertex].Add(newEdge);
                    embedding[v].Add(newEdge);
                }
            }
            // do the drawing
            QuasiUpwardDrawing drawing = new QuasiUpwardDrawing(graph, planarGraph, embedding, planarReplacement);
            // assign coordinates
            vertexPoints = new Dictionary<Vertex, PointF>();
            foreach (Vertex vertex in graph.Vertices)
                vertexPoints[vertex] = FlipCoords(drawing.VertexPoints[vertex]);
            edgePoints = new Dictionary<Edge, List<PointF>>();
            // Only links that the drawing gave bend points to get an entry in EdgePoints.
            foreach (Edge edge in graph.Edges)
                if (drawing.EdgePoints.ContainsKey(edge))
                    edgePoints[edge] = FlipCoords(drawing.EdgePoints[edge]);
		}

        /// <summary>
        /// Swaps X and Y so the upward drawing is turned sideways; for example (3, 10) becomes (10,
        /// 3). Applying it twice returns the original point.
        /// </summary>
        PointF FlipCoords(PointF point)
        {
            return new PointF(point.Y, point.X);
        }

        /// <summary>
        /// Maps every point of a bend sequence through the same axis swap, keeping the order of the
        /// points so the bends still run from one end of the link to the other.
        /// </summary>
        List<PointF> FlipCoords(List<PointF> points)
        {
            List<PointF> result = new List<PointF>();
            foreach (PointF point in points)
                result.Add(FlipCoords(point));
            return result;
        }

        /// <summary>
        /// Update the drawing so that the replaced edges of the original graph
        /// point all in the same direction.
        /// </summary>
        private void MakeBimodal(
            Graph planarGraph,
            Embedding embedding,
            Graph graph,
            Dictionary<Edge, List<Edge>> planarReplacement)
        {
            foreach (Edge e in graph.Edges)
            {
                List<Edge> subedges = planarSequences[e];
                // get the sequence of vertices the drawn edge passes through
                List<Vertex> vertices = GetVertices(e, subedges, planarGraph);
                // A path of k sub-edges passes through k + 1 vertices; for example 3 sub-edges
                // pass through 4 vertices.
                System.Diagnostics.Debug.Assert(vertices.Count == subedges.Count + 1);
                Vertex first = vertices[0];
                Vertex last = vertices[vertices.Count - 1];
                Edge edge1 = subedges[0];
                Edge edge2 = subedges[subedges.Count - 1];
                Vertex bendVertex = null;
                // Which side of the merged vertex the first sub-edge leaves from decides the
                // link's direction: a left edge makes the link run up and a right edge makes it
                // run down, so every link is oriented one way.
                if (vertexLeftEdges[first].Contains(edge1))
                {
                    // edge goes up
                    // first is an L-shaped vertex so first part of edge points up
                    for (int i = 0; i < subedges.Count - 1; i++)
                        subedges[i].OrientTo(vertices[i]);
                    // If the far end also has the link on the side that matches this direction,
                    // the last sub-edge is oriented directly; otherwise a bend vertex is inserted
                    // so both halves point into it or away from it, keeping both ends consistent.
                    if (vertexRightEdges[last].Contains(edge2))
                    {
                        // last part of edge points down
                        edge2.OrientFrom(last);
                    }
                    else
                    {
                        bendVertex = AddBendVertex(edge2, false, planarGraph);
                    }
                }
                else
                {
                    // edge goes down
                    System.Diagnostics.Debug.Assert(vertexRightEdges[first].Contains(edge1));
                    for (int i = 0; i < subedges.Count - 1; i++)
                        subedges[i].OrientFrom(vertices[i]);
                    if (vertexLeftEdges[last].Contains(edge2))
                    {
                        // last part of edge points up
                        edge2.OrientTo(last);
                    }
                    else
                    {
                        bendVertex = AddBendVertex(edge2, true, planarGraph);
                    }
                }
                // Splitting the last sub-edge makes the link one segment longer, so the sequence
                // and the replacement map are updated to keep them matching the planar graph.
                if (bendVertex != null)
                {
                    // add bend vertex to sequence
                    subedges[subedges.Count - 1] = bendVertex.Edges[0];
                    subedges.Add(bendVertex.Edges[1]);
                    planarReplacement[e] = subedges;
                    // refresh original-copy mappings
                    if (planarGraph.edgeCopyToOrigMap.ContainsKey(edge2))
                    {
                        Edge orig = planarGraph.edgeCopyToOrigMap[edge2];
                        planarGraph.edgeCopyToOrigMap.Remove(edge2);
                        planarGraph.edgeOrigToCopyMap.Remove(orig);
                    }
                    embedding.ReplaceEdge(edge2, bendVertex);
                }
            }
        }

        /// <summary>
        /// Replaces each table by a chain of vertices, one vertex for each of
        /// the table's attributes and two for the table itself.
        /// </summary>
        /// <remarks>
        /// Edges incident to an attribute in the original graph become incident to
        /// the corresponding attribute vertex in the chain.
        /// Edges incident to a table merely become incident to a vertex on the
        /// attribute chain. This replacement chain for an 'ordinary' vertex is
        /// illustrated in "Toward automatic diagram drawing" by G.G. Roman and K.C. Cox.
        /// </remarks>

        private Graph ReplaceTablesWithVertexChains(Graph graph)
        {
            Graph chainGraph = new Graph();
            // first import the edges
            foreach (Edge edge in graph.Edges)
            {
                Edge importedEdge = new Edge(null, null);
                chainGraph.Edges.Add(importedEdge);
                edgeMap[edge] = importedEdge;
            }
            // first create the chain-outs of tables
            foreach (Vertex vertex in graph.Vertices)
            {
                if (vertex is Table table)
                {
                    // create a chain-out the size of the table        
                    List<Vertex> chain = TableToChain(table, chainGraph, attributeEdges);
                    vertexChainMap[table] = chain;
                    // set up links between attributes and their vertices
                    for (int i = 0; i < table.Attributes.Count; i++)
                    {
                        Attribute attrib = table.Attributes[i];
                        // Chain index 0 is the top vertex, so attribute i sits at index i + 1.
                        Vertex attribVertex = chain[i + 1];
                        SetEdgeVertices(attrib.Edges, table, attribVertex, edgeMap);
                    }
                }
                else
                {
                    // create a chain out for a vertex
                    List<Vertex> chain = VertexToChain(vertex, chainGraph, attributeEdges);
                    vertexChainMap[vertex] = chain;
                    // set up links between edges from the original graph and their vertices in the new graph
                    SetEdgeVertices(vertex.Edges, vertex, chain[1], edgeMap);
                }
            }
            return chainGraph;
        }

        private List<Vertex> TableToChain(Table table, Graph chainGraph, List<Edge> attributeEdges)
        {
            List<Vertex> result = new List<Vertex>();
            Vertex top = chainGraph.AddVertex();
            result.Add(top);
            foreach (Attribute attrib in table.Attributes)
            {
                Vertex attribVertex = chainGraph.AddVertex();
                result.Add(attribVertex);
            }
            Vertex bottom = chainGraph.AddVertex();
            result.Add(bottom);
            // The chain links are recorded as attribute edges and passed to planarization along
            // with the graph.
            for (int i = 0; i < result.Count - 1; i++)
            {
                Edge edge = chainGraph.AddEdge(result[i], result[i + 1]);
                attributeEdges.Add(edge);
            }
            return result;
        }

        private List<Vertex> VertexToChain(Vertex vertex, Graph chainGraph, List<Edge> attributeEdges)
        {
            List<Vertex> result = new List<Vertex>();
            Vertex top = chainGraph.AddVertex();
            result.Add(top);
            Vertex middle = chainGraph.AddVertex();
            result.Add(middle);
            Vertex bottom = chainGraph.AddVertex();
            result.Add(bottom);
            for (int i = 0; i < result.Count - 1; i++)
            {
                Edge edge = chainGraph.AddEdge(result[i], result[i + 1]);
                attributeEdges.Add(edge);
            }
            return result;
        }

        private void ContractChain(Vertex vertex, Graph planarGraph, Embedding embedding)
        {
            List<Vertex> chain = vertexChainMap[vertex];
            List<Vertex> newChain = Utilities.MapList(chain, planarGraph.vertexOrigToCopyMap);
            Vertex newVertex = planarGraph.AddVertex(vertex.debugId);
            planarGraph.vertexCopyToOrigMap[newVertex] = vertex;
            planarGraph.vertexOrigToCopyMap[vertex] = newVertex;
            Dictionary<Vertex, List<Edge>> neighbours = new Dictionary<Vertex, List<Edge>>();
            List<Edge> leftEdges = new List<Edge>();
            List<Edge> rightEdges = new List<Edge>();
            // find neighbours of new vertex and for each one, the edges that
            // are to the left of it and the edges that are to the right of it
            for (int i = 1; i < newChain.Count - 1; i++)
            {
                Vertex here = newChain[i - 1];
                Vertex there = newChain[i];
                Vertex beyond = newChain[i + 1];
                Edge edge1 = here.EdgeTo(there);
                Edge edge2 = there.EdgeTo(beyond);
                // copy ordered set of edges which are in-between edge1
                // and edge2
                List<Edge> intermezzo = embedding.EdgesBetween(edge1, edge2, there);
                leftEdges.AddRange(intermezzo);
                // copy in other direction for right edges
                List<Edge> intermezzoR = embedding.EdgesBetween(edge2, edge1, there);
                // The reverse pass yields the right side in the opposite order, so it is flipped
                // here to run top to bottom like the left edges.
                intermezzoR.Reverse();
                rightEdges.AddRange(intermezzoR);
                neighbours[there] = new List<Edge>();
                neighbours[there].AddRange(intermezzo);
                neighbours[there].AddRange(intermezzoR);
            }
            // finally embed the new vertex
            embedding.Add(newVertex);
            embedding[newVertex].AddRange(leftEdges);
            // The right edges are flipped back so the new vertex's rotation runs down the left
            // side and then up the right side, giving one consistent circular order around the
            // merged vertex.
            rightEdges.Reverse();
            embedding[newVertex].AddRange(rightEdges);
            vertexLeftEdges[newVertex] = leftEdges;
            vertexRightEdges[newVertex] = rightEdges;
            // update the edge lists of incident vertices
            foreach (Vertex neighbour in neighbours.Keys)
            {
                List<Edge> neighLeftEdges = neighbours[neighbour];
                // Each edge is moved to the new vertex before the chain vertices are removed, so
                // removing the chain does not also delete these edges.
                foreach (Edge edge in neighLeftEdges)
                {
                    // update the edge to touch the new vertex
                    edge.ChangeEnd(neighbour, newVertex);
                    // update the embedding
                    embedding[neighbour].Remove(edge);
                }
            }
            // delete vertex chain
            foreach (Vertex v in newChain)
            {
                planarGraph.RemoveVertex(v);
                embedding.Remove(v);
            }
        }

        /// <summary>
        /// Set the origin or destination of each edge in <paramref name="edges"/>
        /// to be <paramref name="attribVertex"/>.
        /// </summary>
        /// <param name="edges">A list of edges.</param>
        /// <param name="table">Either the edge's origin or destination in the original graph.</param>
        /// <param name="attribVertex">The vertex to set as either origin or destination instead of <paramref name="table"/>.</param>
        /// <param name="edgeMap">Mapping of edges in the original graph to edges in the modified graph.</param>
        private void SetEdgeVertices(
            List<Edge> edges,
            Vertex table,
            Vertex attribVertex,
            Dictionary<Edge, Edge> edgeMap)
        {
            foreach (Edge edge in edges)
            {
                Edge mappedEdge = edgeMap[edge];
                if (edge.Origin == table)
                    mappedEdge.ChangeOrigin(attribVertex);
                else
                    mappedEdge.ChangeDestination(attribVertex);
            }
        }

        /// <summary>
        /// Update the data structures to account for the difference between
        /// the chain graph and the modified graph.
        /// </summary>
        /// <param name="planarReplacement">Mapping edges in modified graph to edges in planar graph.</param>
        /// <param name="planarGraph">The planarized modified graph.</param>
        private void UpdateEdgeMappings(
            Dictionary<Edge, List<Edge>> planarReplacement,
            Graph planarGraph)
        {
            foreach (KeyValuePair<Edge, Edge> mapping in edgeMap)
            {
                // A chain-graph edge split by planarization is rekeyed by the original edge, so
                // later steps can look up sub-edges by original links.
                if (planarReplacement.ContainsKey(mapping.Value))
                {
                    // edge was not planar, replace it by the list of the edge
                    // from the chain graph that it was replaced by
                    planarReplacement[mapping.Key] = planarReplacement[mapping.Value];
                    planarReplacement.Remove(mapping.Value);
                    planarSequences[mapping.Key] = planarReplacement[mapping.Key];
                }
                else
                {
                    // edge was planar: update the mapping from original edge
                    // to its copy in the planar graph
                    System.Diagnostics.Debug.Assert(
                        planarGraph.edgeOrigToCopyMap.ContainsKey(mapping.Value));
                    Edge copy = planarGraph.edgeOrigToCopyMap[mapping.Value];
                    planarGraph.edgeOrigToCopyMap[mapping.Key] = copy;
                    planarGraph.edgeCopyToOrigMap[copy] = mapping.Key;
                    planarGraph.edgeOrigToCopyMap.Remove(mapping.Value);
                    planarSequences[mapping.Key] = new List<Edge>();
                    planarSequences[mapping.Key].Add(copy);
                }
            }
        }

        /// <summary>
        /// Determine the vertices that the path consisting of the sub-edges
        /// <paramref name="planarSequence"/> touches. 
        /// </summary>
        /// <param name="link">A link in the modified graph.</param>
        /// <param name="planarSequence">The sub-edges that replace <paramref name="link"/>.</param>
        /// <param name="planarGraph">The planarized modified graph.</param>
        private List<Vertex> GetVertices(
            Edge link,
            List<Edge> planarSequence,
            Graph planarGraph)
        {
            List<Vertex> result = new List<Vertex>();
            // A link that was never split by a crossing has a single sub-edge, whose own origin
            // and destination are the path ends.
            if (planarSequence.Count == 1)
            {
                result.Add(planarSequence[0].Origin);
                result.Add(planarSequence[0].Destination);
            }
            else
            {
                // find vertex common to link and first edge of sequence
                Vertex self = Utilities.CommonElement(
                    Utilities.MapList<Vertex>(
                        link.GetEnds(),
                        planarGraph.vertexOrigToCopyMap),
                    planarSequence[0].GetEnds());
                result.Add(self);
                // iterate through sub-edges
                foreach (Edge e in planarSequence)
                {
                    self = e.GetOtherEnd(self);
                    result.Add(self);
                }
            }
            return result;
        }

        private Vertex AddBendVertex(Edge edge, bool incoming, Graph planarGraph)
        {
            Vertex newVertex = planarGraph.SplitEdge(edge);
            Edge edge1 = newVertex.Edges[0];
            Edge edge2 = newVertex.Edges[1];
            if (incoming)
            {
                // add edge pointing into new vertex
                edge1.OrientTo(newVertex);
                edge2.OrientTo(newVertex);
            }
            else
            {
                // add edge pointing away from new vertex
                edge1.OrientFrom(newVertex);
                edge2.OrientFrom(newVertex);
            }
            return newVertex;
        }

        #region Properties

        /// <summary>
        /// Gets the dictionary mapping each vertex of the original graph to a
        /// point in the drawing.
        /// </summary>
        public Dictionary<Vertex, PointF> VertexPoints
        {
            get
            {
                return vertexPoints;
            }
        }

        /// <summary>
        /// Gets the dictionary mapping each edge of the original graph to a
        /// list of points in the drawing.
        /// </summary>
        public Dictionary<Edge, List<PointF>> EdgePoints
        {
            get
            {
                return edgePoints;
            }
        }

        #endregion

        #region Private

        /// <summary>
		/// Mapping each vertex of the original graph to a
        /// point in the drawing.
		/// </summary>
		protected Dictionary<Vertex, PointF> vertexPoints;

		/// <summary>
		/// Mapping each edge of the original graph to a
        /// list of points in the drawing.
		/// </summary>
        protected Dictionary<Edge, List<PointF>> edgePoints;

        /// <summary>
        /// Mapping of vertices in an original graph to a chain of vertices in
        /// a derived chained graph.
        /// </summary>
		private Dictionary<Vertex, List<Vertex>> vertexChainMap = new Dictionary<Vertex, List<Vertex>>();

        /// <summary>
        /// List of edges that must be drawn orthogonally.
        /// </summary>
        /// <remarks>
        /// In the database drawing algorithm in Roman and Cox's paper, attribute
        /// edges are drawn orthogonally. In a valid database diagram, the only
        /// two kinds of attribute edges are edges joining the vertices in an
        /// attribute chain and edges that have an attribute at one end. Hence
        /// there is just one category of attribute edges in this implementation
        /// which are all drawn orthogonally.
        /// </remarks>
		private List<Edge> attributeEdges = new List<Edge>();

        /// <summary>
        /// Mapping of edges in original graph to corresponding edges in a
        /// derived graph.
        /// </summary>
		private Dictionary<Edge, Edge> edgeMap = new Dictionary<Edge, Edge>();

        /// <summary>
        /// Mapping of each vertex to its ordered list of edges drawn to its
        /// left.
        /// </summary>
		private Dictionary<Vertex, List<Edge>> vertexLeftEdges = new Dictionary<Vertex, List<Edge>>();

        /// <summary>
        /// Mapping of each vertex to its ordered list of edges drawn to its
        /// right.
        /// </summary>
		private Dictionary<Vertex, List<Edge>> vertexRightEdges = new Dictionary<Vertex, List<Edge>>();

        /// <summary>
        /// Mapping of each edge of the original graph to its sequence of
        /// corresponding edges in a derived graph.
        /// </summary>
        /// <remarks>
        /// <see cref="vertexLeftEdges"/>, <see cref="vertexRightEdges"/>,
        /// <see cref="attributeEdges"/>, <see cref="vertexChainMap"/> and
        /// <see cref="planarSequences"/> are properties of the modified, planarized
        /// graph. Since its vertices and edges are labelled with different names
        /// to those in the derived graph, they can't be copied into the derived
        /// graph.
        /// </remarks>
		private Dictionary<Edge, List<Edge>> planarSequences = new Dictionary<Edge, List<Edge>>();

        #endregion
    }
}
