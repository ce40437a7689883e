/*
 * Tests a layered graph for level planarity by building an auxiliary graph whose vertices are
 * unordered pairs of same-layer vertices, joined across adjacent layers when two original edges
 * link the pairs. FindPlanarEmbedding drives the work: it returns null at once if construction met
 * a pair linked both ways, labels each auxiliary edge by whether its two original edges cross in a
 * fresh HierarchicalEmbedding, then propagates a left-right order for every pair through each
 * connected component. If no conflict arises, SetPlanarPositions walks the pairs row by row and
 * swaps the members of pairs that conflict with already processed pairs, then the embedding is
 * returned.
 */
using System.IO;using System.Runtime.InteropServices;using System.Xml;using System.Collections;namespace Obvebex.MindFusion.Graphs;

public class VertexExchangeGraph : Graph
{
    private Graph graph;

    /// <summary>
    /// Maps each pair vertex to its two original vertices, the earlier one in the layer list first.
    /// </summary>
    internal Dictionary<Vertex, Vertex[]> vertexMap;

    /// <summary>
    /// Auxiliary structure, that we can access sub-graph vertices. <br/>
    /// key = max index * n + min index
    /// </summary>
    internal Dictionary<int, Vertex> revVertexMap;

    /// <summary>
    /// Per auxiliary edge, 1 when its two original edges do not cross in the embedding given to
    /// SetLabels, -1 when they do.
    /// </summary>
    internal Dictionary<Edge, int> crossingLabels;

    /// <summary>
    /// Pair vertices grouped per layer and per distance between their members in the layer list;
    /// traversalRowDist holds that distance for the row at the same index.
    /// </summary>
    private List<List<Vertex>> traversalRows;
    private List<int> traversalRowDist;
    private Dictionary<Vertex, int> vertexRowsMap;

    /// <summary>
    /// Connected component holding each pair vertex, filled by LevelPlanarityTest and read by
    /// SetPlanarPositions.
    /// </summary>
    private Dictionary<Vertex, Graph> componentsMap;

    private Dictionary<Graph, Vertex> firstVisitedMap;

    /// <summary>
    /// Embedding being adjusted; assigned only by SetPlanarPositions and read by VertexAt and
    /// VCompare.
    /// </summary>
    private HierarchicalEmbedding em;

    /// <summary>
    /// One original edge that witnesses non-planarity, or null while none has been found.
    /// </summary>
    internal Edge nonplanar = null;

    public VertexExchangeGraph(Graph graph)
    {
        this.graph = graph;		
        // Indices must be set first, because the revVertexMap keys are built from them.
        graph.SetItemIndices();
        vertexMap = new Dictionary<Vertex, Vertex[]>();
        revVertexMap = new Dictionary<int, Vertex>();
        traversalRows = new List<List<Vertex>>();
        traversalRowDist = new List<int>();

        List<List<Vertex>> layers = graph.GetLayers();
        List<List<Vertex>> subgraphLayers = new List<List<Vertex>>();

        for(int i = 0; i < layers.Count; i++)
        {
            var layer = layers[i];
            subgraphLayers.Add(new List<Vertex>());

            // Create sub-layers
            var subLayers = new List<List<Vertex>>();
            // A layer of m vertices has member distances 1 to m-1, one sub-layer each; layers with
            // fewer than two vertices give no pairs.
            for(int j = 0; j < layer.Count - 1; j++)
                subLayers.Add(new List<Vertex>());

            // Create sub-graph vertices
            for(int j = 0; j < layer.Count - 1; j++)
            {
                for(int k = j + 1; k < layer.Count; k++)
                {
                    var subgraphVertex = new Vertex();

                    subgraphVertex.layer = i;
                    vertices.Add(subgraphVertex);
                    subgraphLayers[i].Add(subgraphVertex);

                    var v1 = layer[j];
                    var v2 = layer[k];
                                            
                    var bothVertices = new[] { v1, v2 };
                    vertexMap[subgraphVertex] = bothVertices;

                    // Ordering the indices makes the key independent of pair order: with 10
                    // vertices, indices 7 and 3 give 7*10+3 = 73 either way.
                    var u = Math.Max(v1.index, v2.index);
                    var v = Math.Min(v1.index, v2.index);
                    revVertexMap[u*graph.Vertices.Count+v] = subgraphVertex;

                    // Buckets by distance in the layer list; list neighbours land in bucket 0.
                    subLayers[k - j - 1].Add(subgraphVertex);

                    subgraphVertex.debugId = bothVertices[0].debugId + '-' + bothVertices[1].debugId;
                }
            }

            // Sort sub-vertices into traversal rows
            for(int j = subLayers.Count - 1; j >= 0; j--)
            {
                // Rows go widest distance first, so a layer of 4 vertices adds rows of 1, 2 and 3
                // pairs at distances 3, 2 and 1.
                traversalRows.Add(subLayers[j]);
                traversalRowDist.Add(j + 1);
            }
        }

        vertexRowsMap = new Dictionary<Vertex, int>();

        for(int i = 0; i < traversalRows.Count; i++)
            foreach(Vertex v in traversalRows[i])
                vertexRowsMap[v] = i;

        for(int i = 0; i < subgraphLayers.Count - 1; i++)
        {
            var layer1 = subgraphLayers[i];
            var layer2 = subgraphLayers[i + 1];

            foreach(Vertex sv1 in layer1)
            {
                var v11 = vertexMap[sv1][0];
                var v12 = vertexMap[sv1][1];

                foreach(Vertex sv2 in layer2)
                {
                    var v21 = vertexMap[sv2][0];
                    var v22 = vertexMap[sv2][1];

                    // Forward links first to first and second to second; backward crosses the
                    // members over.
                    bool forwardAdj = v11.AdjacentTo(v21) && v12.AdjacentTo(v22);
                    bool backwardAdj = v11.AdjacentTo(v22) && v12.AdjacentTo(v21);

                    // Two pairs linked both ways are recorded here, and FindPlanarEmbedding then
                    // returns null before any test runs.
                    if(forwardAdj && backwardAdj)
                        nonplanar = v11.GetCommonEdge(v21);

                    if(forwardAdj)
                        AddEdge(sv1, sv2);

                    if(backwardAdj)
                        AddEdge(sv1, sv2);
                }
            }
        }
    }

    public void SetLabels(HierarchicalEmbedding embedding)
    {
        crossingLabels = new Dictionary<Edge, int>();

        foreach(Edge e in edges)
            crossingLabels[e] = GraphEdgesCross(embedding, e);
    }

    /// <summary>
    /// Find whether graph edges cross within an embedding
    /// </summary>
    private int GraphEdgesCross(HierarchicalEmbedding embedding, Edge e)
    {
        Vertex u1 = e.Origin;
        Vertex u11 = vertexMap[u1][0], u12 = vertexMap[u1][1];

        Vertex u2 = e.Destination;
        Vertex u21 = vertexMap[u2][0], u22 = vertexMap[u2][1];

        // Tries the forward pairing first and falls back to the backward one when a forward edge
        // is missing; every edge the constructor adds has one of the two pairings.
        Edge e1 = u11.GetCommonEdge(u21);
        Edge e2 = u12.GetCommonEdge(u22);

        if(e1 == null || e2 == null)
        {
            e1 = u11.GetCommonEdge(u22);
            e2 = u12.GetCommonEdge(u21);
        }

        if(embedding.EdgesCross(e1, e2))
            return -1;
        else
            return 1;
    }

    /// <summary>
    /// Find the U*U edge that represents the crossing between e1 and e2
    /// </summary>
    private Edge GetUnderlyingEdge(Edge e)
    {
        Vertex u1 = e.Origin;
        Vertex u11 = vertexMap[u1][0], u12 = vertexMap[u1][1];

        Vertex u2 = e.Destination;
        Vertex u21 = vertexMap[u2][0], u22 = vertexMap[u2][1];

        Edge e1 = u11.GetCommonEdge(u21);
        Edge e2 = u12.GetCommonEdge(u22);

        if(e1 == null || e2 == null)
        {
            e1 = u11.GetCommonEdge(u22);
            e2 = u12.GetCommonEdge(u21);
        }

        // Only the first of the two original edges is reported.
        return e1;
    }

    public HierarchicalEmbedding FindPlanarEmbedding()
    {
        if(nonplanar != null)
            return null;

        var relativeOrder = new Dictionary<Vertex, Vertex[]>();
        var embedding = new HierarchicalEmbedding(graph);
        // Labels are computed against the embedding's initial positions, before any exchange.
        SetLabels(embedding);

        if(LevelPlanarityTest(embedding, relativeOrder))
        {
            SetPlanarPositions(embedding, relativeOrder);
            return embedding;
        }
        
        return null;
    }

    /// <summary>
    /// The main function
    /// </summary>
    /// <returns>
    /// true if planar, false otherwise
    /// </returns>
    internal bool LevelPlanarityTest(HierarchicalEmbedding embedding, Dictionary<Vertex, Vertex[]> relativeOrder)
    {
        componentsMap = new Dictionary<Vertex, Graph>();

        // Depth-first traversal with a parallel stack of signs; a sign flips across each edge
        // labelled -1, so it tracks the parity of crossings along the path from the component's
        // root.
        var stack = new Stack<Vertex>();
        var signs = new Stack<bool>();
        var visited = new Dictionary<Vertex, bool>();
        var connectedComp = GetConnectedComponents();

        // Root (arbitrarily) each connected component
        foreach(Graph sub in connectedComp)
        {
            foreach(Vertex v in sub.Vertices)
                componentsMap[v] = sub;

            // The root's order follows its current positions, which is why its sign starts true.
            var root = sub.Vertices[0];
            var first = vertexMap[root][0];
            var posFirst = embedding.VertexPositions[root.layer][first];
            var second = vertexMap[root][1];
            var posSecond = embedding.VertexPositions[root.layer][second];

            if(posFirst < posSecond)
                relativeOrder[root] = vp(first, second);
            else
                relativeOrder[root] = vp(second, first);

            stack.Push(root);
            signs.Push(true);
        }

        while(stack.Count > 0)
        {
            var v = stack.Pop();
            var sign1 = signs.Pop();

            // Vertices are marked on pop, so one can be pushed more than once before it is
            // visited.
            visited[v] = true;

            // Visit adjacent vertices
            foreach(Edge e in v.Edges)
            {
                var v2 = e.GetOtherEnd(v);

                var v21 = vertexMap[v2][0];
                int pos21 = embedding.VertexPositions[v2.layer][v21];

                var v22 = vertexMap[v2][1];
                int pos22 = embedding.VertexPositions[v2.layer][v22];

                var parentOrder = vp(v21, v22);
                var order = vp(v22, v21);
                var sign2 = sign1;

                // The order recorded for v2 is its current position order, reversed once if the
                // edge is labelled -1 and once more if sign1 is false; for example label -1, sign1
                // true and pos21 < pos22 give (v22, v21).
                if(crossingLabels[e] == 1)
                {
                    parentOrder = vp(v21, v22);
                    order = vp(v22, v21);
                    sign2 = sign1;
                }
                else
                {
                    parentOrder = vp(v22, v21);
                    order = vp(v21, v22);
                    sign2 = !sign1;
                }

                if(!visited.ContainsKey(v2))
                {
                    stack.Push(v2);
                    signs.Push(sign2);
                }

                if(pos21 < pos22 & sign1 || pos22 < pos21 && sign1 == false)
                {
                    // A visited pair already fixed to the opposite order is a contradiction, so
                    // one underlying edge is kept as witness and the test fails.
                    if(visited.ContainsKey(v2) && !SameOrder(relativeOrder[v2], parentOrder))
                    {
                        nonplanar = GetUnderlyingEdge(e);
                        return false;
                    }
                    relativeOrder[v2] = parentOrder;
                }
                else
                {
                    if(visited.ContainsKey(v2) && !SameOrder(relativeOrder[v2], order))
                    {
                        nonplanar = GetUnderlyingEdge(e);
                        return false;
                    }
                    relativeOrder[v2] = order;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Builds an ordered pair; SameOrder compares such pairs element by element by reference.
    /// </summary>
    private Vertex[] vp(Vertex v1, Vertex v2) { return new[] { v1, v2}; }

    private bool SameOrder(Vertex[] p1, Vertex[] p2)
    {
        return p1[0] == p2[0] && p1[1] == p2[1];
    }

    private void SetPlanarPositions(HierarchicalEmbedding embedding, Dictionary<Vertex, Vertex[]> relativeOrder)
    {
        // Must be set before the loop, because VertexAt reads layers from em.
        em = embedding;

        var visited = new Dictionary<Graph, Vertex[]>();
        firstVisitedMap = new Dictionary<Graph, Vertex>();

        // Rows follow construction order, while columns follow the embedding's current layer
        // order, which the Exchange calls below change as the loop runs.
        for(int rowIndex = 0; rowIndex < GetRows(); rowIndex++)
        {
            for(int colIndex = 0; colIndex < GetColumns(rowIndex); colIndex++)
            {
                Vertex v = VertexAt(rowIndex, colIndex);

                // Count neighbours added to visited
                int sign1Count = 0, sign2Count = 0;
                foreach(Edge adjacent in v.Edges)
                {
                    Vertex neighbour = adjacent.GetOtherEnd(v);
                    int neighbourRow = vertexRowsMap[neighbour];
                    // A neighbour counts as processed if it is in an earlier row, or in this row
                    // at a list index no greater than colIndex; its edge is then classed by
                    // whether it crosses in the embedding as it stands now.
                    if(neighbourRow < rowIndex ||
                        (neighbourRow == rowIndex &&
                        traversalRows[neighbourRow].IndexOf(neighbour) <= colIndex))
                    {
                        if(GraphEdgesCross(embedding, adjacent) == 1)
                            sign1Count++;
                        else
                            sign2Count++;
                    }
                }

                Graph component = componentsMap[v];
                Vertex u1 = vertexMap[v][0], u2 = vertexMap[v][1];

                // The first pair met in a component fixes that component's reference orientation
                // from its current positions.
                if(!visited.ContainsKey(component))
                {
                    // Try the order that we know that is right
                    int pos1 = embedding.VertexPositions[v.layer][u1];
                    int pos2 = embedding.VertexPositions[v.layer][u2];

                    if(pos1 < pos2)
                        visited[component] = vp(u1, u2);
                    else
                        visited[component] = vp(u2, u1);

                    firstVisitedMap[component] = v;
                }
                // Check for level planarity match with a visited subtree
                else if(sign1Count + sign2Count == 0 && !LevelPlanarityMatch(embedding,
                    relativeOrder, visited, component, v) )
                {
                    embedding.Exchange(u1, u2);
                }

                // Any processed neighbour reached by a crossing edge makes the pair swap its
                // members.
                if(sign2Count > 0)
                {
                    // Exchange the nodes and include all edges that start here,
                    // directed towards right
                    embedding.Exchange(u1, u2);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when uv's recorded order relates to its current positions the same way the
    /// first visited pair's recorded order relates to the component's stored orientation, both
    /// agreeing or both reversed; the four checks list those cases.
    /// </summary>
    private bool LevelPlanarityMatch(HierarchicalEmbedding embedding,
        Dictionary<Vertex, Vertex[]> relativeOrder,
        Dictionary<Graph, Vertex[]> visited, Graph c, Vertex uv)
    {
        var firstVisited = firstVisitedMap[c];

        var v1 = vertexMap[uv][0];
        var v2 = vertexMap[uv][1];
        var pos1 = embedding.VertexPositions[uv.layer][v1];
        var pos2 = embedding.VertexPositions[uv.layer][v2];

        // The three cases in which the match between
        // sub-graph's and the current linear order is perfect

        if(SameOrder(relativeOrder[firstVisited], visited[c]) &&
            pos1 < pos2 && SameOrder(relativeOrder[uv], vp(v1, v2)))
            return true;

        if(SameOrder(relativeOrder[firstVisited], visited[c]) &&
            pos2 < pos1 && SameOrder(relativeOrder[uv], vp(v2, v1)))
            return true;

        if(!SameOrder(relativeOrder[firstVisited], visited[c]) &&
            pos1 < pos2 && SameOrder(relativeOrder[uv], vp(v2, v1)))
            return true;

        if(!SameOrder(relativeOrder[firstVisited], visited[c]) &&
            pos2 < pos1 && SameOrder(relativeOrder[uv], vp(v1, v2)))
            return true;

        return false;
    }

    public int GetRows()
    {
        return traversalRows.Count;
    }

    public int GetColumns(int r)
    {
        return traversalRows[r].Count;
    }

    /// <summary>
    /// Picks the pair at column c from the embedding's current layer: with layer order p, q, s, t
    /// and row distance 2, column 0 gives pair (p, s) and column 1 gives (q, t).
    /// </summary>
    public Vertex VertexAt(int r, int c)
    {
        var first = traversalRows[r][0];
        var layer = em.Layers[first.layer];
        var v0 = layer[c];
        var v1 = layer[c + traversalRowDist[r]];

        var u = Math.Max(v0.index, v1.index);
        var v = Math.Min(v0.index, v1.index);

        return revVertexMap[u*graph.Vertices.Count+v];
    }

    /// <summary>
    /// Orders pair vertices by the position in em of their first member.
    /// </summary>
    private void Sort(List<Vertex> row)
    {
        row.Sort(new Comparison<Vertex>(VCompare));
    }

    private int VCompare(Vertex v1, Vertex v2)
    {
        var sub1 = vertexMap[v1][0];
        var sub2 = vertexMap[v2][0];
        var pos1 = em.VertexPositions[sub1.layer][sub1];
        var pos2 = em.VertexPositions[sub2.layer][sub2];

        return pos1.CompareTo(pos2);
    }
}
