/*
 * Stores a graph as vertex and edge lists, with each Vertex also keeping Edges, InEdges and
 * OutEdges lists that the add and remove methods update together. It implements component and
 * block decomposition, st-numbering, PQ-tree planarity testing and embedding, planarization
 * through a dual graph, acyclic and layered transformations, shortest paths, cliques, matching and
 * partitioning. Most algorithms index arrays by the index fields that SetItemIndices writes, so
 * indices must be refreshed after the lists change. The depth-first searches share the search
 * fields, each overwriting the last, and GetStNumbering fills stOrder before the planarity passes
 * read it. Copies carry dictionaries mapping their items back to the originals.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;



namespace Obvebex.MindFusion.Graphs {
    /// <summary>
    /// Represents a graph (a set of vertices and a set of edges).
    /// </summary>
    public class Graph {

        /// <summary>
        /// Receives, one connected component at a time, the block copies made from that component
        /// and the cut vertices found in it. The cut vertices are Vertex objects of this graph,
        /// because component graphs share this graph's vertices.
        /// </summary>
        public delegate void ComponentBlocksHandler(List<Graph> blocks, List<Vertex> cuts);

        /// <summary>
        /// St-number of each vertex by index. GetStNumbering fills it, and ConvertToStGraph and
        /// both PQ-tree passes read it, so it is stale for any vertex added or reindexed after the
        /// numbering.
        /// </summary>
        private int[] stOrder;
        /// <summary>
        /// Created on the first MaximalMatching call and reused by later calls, so successive
        /// matchings continue one random sequence.
        /// </summary>
        private Random mmRandom;

        /// <summary>
        /// Positions in these lists become the index values that SetItemIndices writes, which
        /// nearly every algorithm uses to address its arrays.
        /// </summary>
        protected List<Vertex> vertices;
        protected List<Edge> edges;

        /// <summary>
        /// Preorder number of each vertex from the most recent depth-first search, -1 while
        /// unvisited. Each search method reallocates it, so its content belongs to whichever search
        /// ran last.
        /// </summary>
        public int[] searchOrder;
        /// <summary>
        /// Depth-first parent index per vertex, written only by SearchComponent. A search root
        /// stores its own index, and IsCycleEdge and FindPath read this array after
        /// DepthFirstSearch.
        /// </summary>
        private int[] searchParent;
        /// <summary>
        /// Low-point per vertex: the smallest preorder number reachable from the vertex's subtree
        /// through tree edges followed by one non-tree edge. Bridges, cut vertices and st-numbering
        /// paths are decided by comparing it with preorder numbers.
        /// </summary>
        private int[] backMostEdges;
        /// <summary>
        /// Next preorder number to hand out; GetConnectedComponents uses it instead as the next
        /// component id.
        /// </summary>
        private int searchCounter;
        /// <summary>
        /// Next postorder slot in TopologicalSortDfs, also used as the write position in the
        /// topological order array.
        /// </summary>
        private int postCounter;

        /// <summary>
        /// Cut vertices found by the last block search, without duplicates;
        /// GetBiconnectedComponents hands them to its handler.
        /// </summary>
        private List<Vertex> cutVertices;
        private List<Edge> bridges;
        /// <summary>
        /// Vertices in visit order for the bridge search; a finished subtree is popped off as one
        /// edge-connected component.
        /// </summary>
        private Stack<Vertex> visitedVertices;
        /// <summary>
        /// Edge ends are pushed in pairs during the block search, so every pop for a component
        /// takes two values.
        /// </summary>
        private Stack<int> visitedEdges;
        /// <summary>
        /// Components gathered by the stack-draining helpers during the current search.
        /// </summary>
        private List<Graph> foundComponents;
        /// <summary>
        /// Indices of the DFS root's children. Two or more of them mean the root is a cut vertex,
        /// and each one closes a block when the search ends.
        /// </summary>
        private Stack<int> secondLevel;

        /// <summary>
        /// Copy-to-original maps, filled by the copy constructors when saveMapping is true and null
        /// otherwise.
        /// </summary>
        public Dictionary<Vertex, Vertex> vertexCopyToOrigMap;
        public Dictionary<Edge, Edge> edgeCopyToOrigMap;
        /// <summary>
        /// Original-to-copy maps, built by CreateReverseMaps or set directly by
        /// FindPlanarSubgraphBySimpleEdgeInsertion; the copy constructors leave them null.
        /// </summary>
        public Dictionary<Vertex, Vertex> vertexOrigToCopyMap;
        public Dictionary<Edge, Edge> edgeOrigToCopyMap;

        /// <summary>
        /// Layer count (highest vertex layer plus one) set by GetLayers.
        /// EliminateIntermediateSourcesAndSinks reads it, so GetLayers must run first.
        /// </summary>
        private int layers;

        /// <summary>
        /// Keys into each Vertex's Traits table, used by the negative-cycle path searches.
        /// </summary>
        private enum NetworkFlowTraits { Enqueued, NegativeLinks, Passes };

        /// <summary>
        /// Initializes a new instance of the Graph class.
        /// </summary>
        public Graph() {
            vertices = new List<Vertex>();
            edges = new List<Edge>();
        }

        /// <summary>
        /// Initializes a new instance the Graph class as a copy of another graph.
        /// </summary>
        /// <param name="graph">Graph to duplicate.</param>
        /// <param name="saveMapping">Specifies whether mapping between vertices and edges will be built.</param>
        public Graph(Graph graph, bool saveMapping)
            : this(graph, graph.Vertices, saveMapping) {
        }

        /// <summary>
        /// Initializes a new instance the Graph class as a copy of another graph.
        /// </summary>
        /// <param name="graph">Graph to duplicate.</param>
        /// <param name="vertexSubset">An enumerable collection with vertices of the source graph.</param>
        /// <param name="saveMapping">Specifies whether mapping between vertices and edges will be built.</param>
        public Graph(Graph graph, IEnumerable<Vertex> vertexSubset, bool saveMapping) {
            // Copies only the listed vertices and those source edges whose two ends are both in
            // the list. Each copy is a new object, linked to its original when saveMapping is set.
            vertices = new List<Vertex>();
            edges = new List<Edge>();

            if (saveMapping) {
                vertexCopyToOrigMap = new Dictionary<Vertex, Vertex>();
                edgeCopyToOrigMap = new Dictionary<Edge, Edge>();
            }

            // Local original-to-copy lookup. An edge is kept only if both of its ends appear here,
            // so for the subset {a, b} of triangle a-b-c only the a-b edge is copied.
            Dictionary<Vertex, Vertex> map = new Dictionary<Vertex, Vertex>();
            foreach (Vertex origVertex in vertexSubset) {
                Vertex copyVertex = new Vertex(origVertex);
                map[origVertex] = copyVertex;
                vertices.Add(copyVertex);

                if (saveMapping)
                    vertexCopyToOrigMap[copyVertex] = origVertex;
            }

            // Edges are visited in the source graph's order, so the kept edges keep their relative
            // order in the copy and in their ends' adjacency lists.
            foreach (Edge origEdge in graph.Edges) {
                if (map.ContainsKey(origEdge.Origin) && map.ContainsKey(origEdge.Destination)) {
                    Edge copyEdge = AddEdge(map[origEdge.Origin], map[origEdge.Destination], origEdge);

                    if (saveMapping)
                        edgeCopyToOrigMap[copyEdge] = origEdge;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance the Graph class as a copy of another graph.
        /// </summary>
        /// <param name="graph">Graph to duplicate.</param>
        /// <param name="edgeSubset">An enumerable collection with edges of the source graph.</param>
        /// <param name="allVertices">Specifies whether all vertices from the source graph will be copied.</param>
        /// <param name="saveMapping">Specifies whether mapping between vertices and edges will be built.</param>
        public Graph(Graph graph, IEnumerable<Edge> edgeSubset, bool allVertices, bool saveMapping) {
            // Copies a chosen set of edges; allVertices decides whether every source vertex is
            // copied or only the ends of those edges.
            vertices = new List<Vertex>();
            edges = new List<Edge>();

            if (saveMapping) {
                vertexCopyToOrigMap = new Dictionary<Vertex, Vertex>();
                edgeCopyToOrigMap = new Dictionary<Edge, Edge>();
            }

            // This local shares the field's name and hides it, so the field stays null here.
            // Callers needing the original-to-copy direction call CreateReverseMaps.
            Dictionary<Vertex, Vertex> vertexOrigToCopyMap = new Dictionary<Vertex, Vertex>();
            if (allVertices) {
                foreach (Vertex origVertex in graph.Vertices) {
                    Vertex copyVertex = new Vertex(origVertex);
                    vertexOrigToCopyMap[origVertex] = copyVertex;
                    vertices.Add(copyVertex);

                    if (saveMapping)
                        vertexCopyToOrigMap[copyVertex] = origVertex;
                }
            }
            else {
                // Without allVertices, each end is copied once, at its first appearance in
                // edgeSubset, so vertices touching none of these edges are left out.
                foreach (Edge origEdge in edgeSubset) {
                    foreach (Vertex origVertex in origEdge.GetEnds()) {
                        if (vertexOrigToCopyMap.ContainsKey(origVertex))
                            continue;

                        Vertex copyVertex = new Vertex(origVertex);
                        vertexOrigToCopyMap[origVertex] = copyVertex;
                        vertices.Add(copyVertex);

                        if (saveMapping)
                            vertexCopyToOrigMap[copyVertex] = origVertex;
                    }
                }
            }

            // When allVertices is false, edgeSubset is enumerated a second time here, so it must
            // yield the same edges on every pass. With allVertices true, every edge end must
            // belong to the source graph or the lookup throws KeyNotFoundException.
            foreach (Edge origEdge in edgeSubset) {
                Edge copyEdge = AddEdge(vertexOrigToCopyMap[origEdge.Origin], vertexOrigToCopyMap[origEdge.Destination], origEdge);

                if (saveMapping)
                    edgeCopyToOrigMap[copyEdge] = origEdge;
            }
        }

        /// <summary>
        /// Inverts whichever copy-to-original maps exist. Every copy maps to a distinct original,
        /// so each inverted entry is unique, and a map left null stays null in the other direction
        /// too.
        /// </summary>
        public void CreateReverseMaps() {
            if (vertexCopyToOrigMap != null) {
                vertexOrigToCopyMap = new Dictionary<Vertex, Vertex>();
                foreach (KeyValuePair<Vertex, Vertex> pair in vertexCopyToOrigMap)
                    vertexOrigToCopyMap[pair.Value] = pair.Key;
            }

            if (edgeCopyToOrigMap != null) {
                edgeOrigToCopyMap = new Dictionary<Edge, Edge>();
                foreach (KeyValuePair<Edge, Edge> pair in edgeCopyToOrigMap)
                    edgeOrigToCopyMap[pair.Value] = pair.Key;
            }
        }

        /// <summary>
        /// Adds a new edge to the graph.
        /// </summary>
        /// <param name="origin">Origin vertex of the edge to add.</param>
        /// <param name="destination">Destination vertex of the edge to add.</param>
        public Edge AddEdge(Vertex origin, Vertex destination) {
            // Creates an edge and registers it in the graph's list and in four adjacency lists.
            // For a loop, where origin equals destination, the vertex's Edges list receives it
            // twice, and RemoveEdge's two Remove calls undo both.
            Edge edge = new Edge(origin, destination);
            Edges.Add(edge);

            edge.Origin.OutEdges.Add(edge);
            edge.Origin.Edges.Add(edge);
            edge.Destination.InEdges.Add(edge);
            edge.Destination.Edges.Add(edge);

            return edge;
        }

        /// <summary>
        /// Same registration as the two-vertex overload, with the new edge built from a prototype;
        /// the copy constructors use this to carry edge data into copies.
        /// </summary>
        public Edge AddEdge(Vertex origin, Vertex destination, Edge prototype) {
            Edge edge = new Edge(origin, destination, prototype);
            Edges.Add(edge);

            edge.Origin.OutEdges.Add(edge);
            edge.Origin.Edges.Add(edge);
            edge.Destination.InEdges.Add(edge);
            edge.Destination.Edges.Add(edge);

            return edge;
        }

        /// <summary>
        /// Re-registers an existing Edge object at its current ends, which is how removed edges are
        /// put back (PartitionTree, MakeStPlanar, GetLevelPlanarEmbedding). It appends, so the edge
        /// lands at the end of every list, and nothing checks whether the edge is already
        /// registered.
        /// </summary>
        public void AddEdge(Edge edge) {
            Edges.Add(edge);

            edge.Origin.OutEdges.Add(edge);
            edge.Origin.Edges.Add(edge);
            edge.Destination.InEdges.Add(edge);
            edge.Destination.Edges.Add(edge);
        }

        /// <summary>
        /// Removes all edges from the graph.
        /// </summary>
        public void RemoveAllEdges() {
            // Clears the adjacency lists of this graph's vertices and then the edge list; the Edge
            // objects keep their end references.
            foreach (Vertex v in vertices) {
                v.Edges.Clear();
                v.InEdges.Clear();
                v.OutEdges.Clear();
            }

            edges.Clear();
        }

        /// <summary>
        /// Gets all connected components of the graph.
        /// </summary>
        public Graph[] GetConnectedComponents() {

            // Labels each vertex with a component id by running a DFS from every unlabeled vertex
            // in list order, so components come out ordered by their lowest-index vertex. The
            // returned graphs share this graph's Vertex and Edge objects instead of copying them.
            searchCounter = 0;
            SetItemIndices();
            int[] setIds = CreateIdArray(vertices.Count, -1);

            for (int i = 0; i < vertices.Count; i++) {
                if (setIds[i] == -1) {
                    // Each step recurses, so recursion depth can reach the vertex count on a long
                    // path.
                    DfsConnectivity(setIds, i);
                    searchCounter++;
                }
            }

            Graph[] components = new Graph[searchCounter];

            for (int i = 0; i < searchCounter; i++)
                components[i] = new Graph();

            // Each vertex joins its component together with its out-edges, so every edge lands in
            // exactly one component, the one holding its origin. Example: vertices 0, 1, 2 with
            // edge 0->1 give ids [0, 0, 1] and two components, the first holding vertices 0 and 1
            // and edge 0->1.
            for (int i = 0; i < setIds.Length; i++) {
                Graph graph = components[setIds[i]];
                graph.AddVertexAndOutEdges(vertices[i]);
            }

            return components;
        }

        /// <summary>
        /// Walks Edges, which holds both incoming and outgoing edges, so direction is ignored. It
        /// reads dest.index, so indices must be current and every neighbor must belong to this
        /// graph.
        /// </summary>
        private void DfsConnectivity(int[] setIds, int vertexId) {
            setIds[vertexId] = searchCounter;

            Vertex origin = vertices[vertexId];
            foreach (Edge edge in origin.Edges) {
                Vertex dest = edge.GetOtherEnd(origin);
                int id = dest.index;

                if (setIds[id] == -1)
                    DfsConnectivity(setIds, id);
            }
        }

        /// <summary>
        /// Gets all edge connected components of the graph.
        /// </summary>
        public Graph[] GetEdgeConnectedComponents() {
            // Finds edge-connected components with one DFS per unvisited vertex. A tree edge is a
            // bridge when the child's low-point equals the child's own preorder number, and the
            // vertices from the child upward on the visit stack then form one component.
            SetItemIndices();
            searchCounter = 0;

            visitedVertices = new Stack<Vertex>();
            bridges = new List<Edge>();
            foundComponents = new List<Graph>();

            searchOrder = CreateIdArray(vertices.Count, -1);
            backMostEdges = CreateIdArray(vertices.Count, -1);

            for (int i = 0; i < vertices.Count; i++)
                if (searchOrder[i] == -1) {
                    // The previous root's part is closed before a new separate part is searched.
                    if (visitedVertices.Count > 0)
                        StackToComponent(0);
                    // The root is passed as its own parent.
                    EdgeConnectivityDfs(i, i);
                }

            // Every low-point is at least 0 and vertex 0 has preorder 0, so draining against
            // vertex 0 empties the stack and collects the last root's part.
            StackToComponent(0);
            return foundComponents.ToArray();
        }

        /// <summary>
        /// origin is the index of the vertex dest was entered from. Edges leading back to that
        /// vertex, including a parallel second edge, are not counted as back edges.
        /// </summary>
        private void EdgeConnectivityDfs(int origin, int dest) {
            Vertex vertex = vertices[dest];

            visitedVertices.Push(vertex);

            searchOrder[dest] = searchCounter++;
            backMostEdges[dest] = searchOrder[dest];

            foreach (Edge edge in vertex.Edges) {
                Vertex adjacent = edge.GetOtherEnd(vertex);
                int adjId = adjacent.index;

                if (searchOrder[adjId] == -1) {
                    EdgeConnectivityDfs(dest, adjId);

                    // Pulls the child's low-point into this vertex once the child's subtree is
                    // finished.
                    if (backMostEdges[dest] > backMostEdges[adjId])
                        backMostEdges[dest] = backMostEdges[adjId];

                    // No back edge from the child's subtree climbs above the child, so this edge
                    // is a bridge. Example on path 0-1-2: vertex 2 has preorder and low-point 2,
                    // so edge 1-2 is a bridge and {2} is popped; vertex 1 then gives {1}, and the
                    // final drain yields {0}.
                    if (backMostEdges[adjId] == searchOrder[adjId]) {
                        bridges.Add(edge);
                        StackToComponent(adjId);
                    }
                }
                else if (adjId != origin) {
                    // A visited neighbor other than the parent is an ancestor or an already
                    // finished vertex; its preorder number may lower this vertex's low-point.
                    if (backMostEdges[dest] > searchOrder[adjId])
                        backMostEdges[dest] = searchOrder[adjId];
                }
            }
        }

        /// <summary>
        /// Gets all biconnected components of the graph.
        /// </summary>
        public Graph[] GetBiconnectedComponents() {
            return GetBiconnectedComponents(false, null);
        }

        /// <summary>
        /// Gets all biconnected components of the graph.
        /// </summary>
        public Graph[] GetBiconnectedComponents(bool saveMapping) {
            return GetBiconnectedComponents(saveMapping, null);
        }

        /// <summary>
        /// Gets all biconnected components of the graph.
        /// </summary>
        public Graph[] GetBiconnectedComponents(bool saveMapping, ComponentBlocksHandler blocksHandler) {

            // Splits the graph into connected components first, finds the blocks of each with a
            // DFS rooted at the component's first vertex, and returns new copies of those blocks.
            List<Graph> blocks = new List<Graph>();
            Graph[] connected = GetConnectedComponents();
            foreach (Graph graph in connected) {
                List<Graph> curBlocks = null;
                if (blocksHandler != null)
                    curBlocks = new List<Graph>();

                // This call reindexes the component's vertices, which are this graph's own Vertex
                // objects, so index values are wrong for this graph until the SetItemIndices at
                // the end.
                Graph[] components = graph.GetBiconnectedComponentsOfConnectedGraph();

                foreach (Graph component in components) {
                    // Copying each block also drops any out-edge that the raw block listed toward
                    // a vertex outside it. With saveMapping, the copy maps back to this graph's
                    // objects.
                    Graph biconnected = new Graph(component, saveMapping);
                    blocks.Add(biconnected);

                    if (curBlocks != null)
                        curBlocks.Add(biconnected);
                }

                // For a single-vertex component, the early return in the block search leaves that
                // component's cutVertices unassigned, so the handler receives null.
                if (blocksHandler != null)
                    blocksHandler(curBlocks, graph.cutVertices);
            }

            // Restores this graph's own indices after the per-component searches overwrote them.
            SetItemIndices();
            return blocks.ToArray();
        }

        /// <summary>
        /// Finds the blocks of a connected graph with one DFS from vertex 0. Cut vertices are
        /// collected in cutVertices, and each block is drained from the edge stack when its subtree
        /// closes.
        /// </summary>
        private Graph[] GetBiconnectedComponentsOfConnectedGraph() {

            // A lone vertex forms one block holding the same Vertex object and no edges.
            if (vertices.Count == 1) {
                Graph graph = new Graph();
                graph.Vertices.Add(vertices[0]);
                return new Graph[] { graph };
            }

            SetItemIndices();
            searchCounter = 0;

            // Fresh search state, since this method runs on each component graph separately.
            visitedEdges = new Stack<int>();
            cutVertices = new List<Vertex>();
            foundComponents = new List<Graph>();
            secondLevel = new Stack<int>();

            searchOrder = CreateIdArray(vertices.Count, -1);
            backMostEdges = CreateIdArray(vertices.Count, -1);

            for (int i = 0; i < vertices.Count; i++) {
                if (searchOrder[i] == -1)
                    BiconnectivityDfs(i, i);
            }

            // The root is a cut vertex exactly when it has two or more DFS children; the general
            // test in BiconnectivityDfs excludes the root.
            if (secondLevel.Count >= 2 && !cutVertices.Contains(vertices[0]))
                cutVertices.Add(vertices[0]);

            // The root's children are drained last-first, matching the stack, where the last
            // child's edges sit on top.
            while (secondLevel.Count > 0)
                StackToComponent2(secondLevel.Pop());

            return foundComponents.ToArray();
        }

        /// <summary>
        /// parent is the index of the vertex that vertexId was entered from; the root is passed as
        /// its own parent.
        /// </summary>
        private void BiconnectivityDfs(int parent, int vertexId) {
            Vertex origin = vertices[vertexId];

            searchOrder[vertexId] = searchCounter++;
            backMostEdges[vertexId] = searchOrder[vertexId];

            foreach (Edge edge in origin.Edges) {
                Vertex dest = edge.GetOtherEnd(origin);
                int destId = dest.index;

                // Unvisited neighbors have preorder -1, so this test catches tree edges about to
                // be followed as well as back edges to ancestors. A back edge seen from the
                // ancestor's side fails the test, so each edge is pushed once, and the edge to the
                // parent is skipped because the parent already pushed it as a tree edge.
                if (searchOrder[destId] < searchOrder[vertexId]) {
                    if (destId != parent) {
                        visitedEdges.Push(destId);
                        visitedEdges.Push(vertexId);
                    }
                }

                if (searchOrder[destId] == -1) {
                    // Children of the root are remembered for the root's cut test and for the
                    // final block draining.
                    if (vertexId == 0)
                        secondLevel.Push(destId);

                    BiconnectivityDfs(vertexId, destId);

                    if (backMostEdges[vertexId] > backMostEdges[destId])
                        backMostEdges[vertexId] = backMostEdges[destId];

                    // The child's subtree reaches no vertex above vertexId, so vertexId separates
                    // it, and the edges pushed since the child was entered form one block.
                    if (vertexId != parent && destId != parent && backMostEdges[destId] >= searchOrder[vertexId]) {
                        if (!cutVertices.Contains(vertices[vertexId]))
                            cutVertices.Add(vertices[vertexId]);

                        StackToComponent2(destId);
                    }
                }
                else {
                    // A back edge to an ancestor, or an edge to a finished vertex, lowers the
                    // low-point to that vertex's preorder number.
                    if (destId != parent) {
                        if (backMostEdges[vertexId] > searchOrder[destId])
                            backMostEdges[vertexId] = searchOrder[destId];
                    }
                }
            }
        }

        public List<Edge> PlanarMakeBiconnected() {
            List<Edge> newEdges = new List<Edge>();

            BlockCutpointGraph bcg = new BlockCutpointGraph(this);

            bcg.DirectFromRoot();

            while (bcg.Vertices.Count > 1) {
                Vertex currentCut = bcg.FindPendantCut();

                List<Vertex> children = new List<Vertex>();
                foreach (Edge edge in currentCut.OutEdges)
                    children.Add(edge.Destination);

                Set<Vertex> bnodesOfInterest = new Set<Vertex>();
                bnodesOfInterest.Add(children);

                Vertex outsideFatherVertex = null;
                Vertex fatherVertex = currentCut;
                Vertex stopVertex = currentCut;

                if (children.Count > 1) {
                    for (int i = 0; i < children.Count - 1; i++) {
                        Vertex u = bcg.GetOutsideVertex(children[i]);
                        Vertex v = bcg.GetOutsideVertex(children[i + 1]);

                        Edge newEdge = AddEdge(u, v);
                        newEdges.Add(newEdge);

                        if (i == 0)
                            outsideFatherVertex = u;
                    }
                }
                else {
                    outsideFatherVertex = bcg.GetOutsideVertex(children[0]);
                }

                Set<Vertex> willBeLeafs = new Set<Vertex>();

                while (bcg.Father(fatherVertex) != bcg.Root && StillPlanar(outsideFatherVertex, bcg.GetCutvertex(fatherVertex))) {
                    stopVertex = fatherVertex;
                    Vertex node = bcg.Father(stopVertex);
                    bnodesOfInterest.Add(node);
                    fatherVertex = bcg.Father(node);

                    willBeLeafs.Add(stopVertex);
                }

                if (StillPlanar(outsideFatherVertex, bcg.GetCutvertex(fatherVertex))) {
                    stopVertex = fatherVertex;
                    willBeLeafs.Add(stopVertex);
                }

                Vertex stopNode = bcg.Father(stopVertex);
                bnodesOfInterest.Add(stopNode);

                // attach here
                Edge newEdge2 = AddEdge(outsideFatherVertex, bcg.GetOutsideVertex(stopNode, stopVertex));
                newEdges.Add(newEdge2);

                bcg.MergeBlocks(bnodesOfInterest, stopNode);

                foreach (Vertex v in willBeLeafs) {
                    if (v != currentCut && v.Degree > 2)
                        bcg.SetNewParent(v, stopNode);
                    else
                        bcg.RemoveCnode(v);
                }

                foreach (Vertex v in bnodesOfInterest)
                    if (v != stopNode)
                        bcg.RemoveBnode(v);
            }

            return newEdges;
        }

        private bool StillPlanar(Vertex v1, Vertex v2) {
            Edge edge = AddEdge(v1, v2);

            bool isPlanar = this.IsPlanar();

            RemoveEdge(edge);

            return isPlanar;
        }

        public Vertex Father(Vertex vertex) {
            // assume there is no cycle on 2 vertices

            return vertex.InEdges[0].Origin;
        }

        internal Vertex GetOutsideVertex(List<Vertex> cutpoints) {
            Embedding emb = EmbedOnSameFace(cutpoints);
            DualGraph dual = new DualGraph(this, emb);

            foreach (Face face in dual.Faces) {
                Set<Vertex> faceVertices = dual.GetVertices(face);
                if (faceVertices.ContainsAll(cutpoints)) {
                    // pick a vertex that is on the same face and is not a cutpoint
                    foreach (Vertex v in faceVertices) {
                        if (!cutpoints.Contains(v))
                            return v;
                    }

                    // works if cutpoints.Count = 2
                    return cutpoints[0];
                }
            }

            return null;
        }

        internal Vertex GetOutsideVertex(List<Vertex> cutpoints, Vertex neighbor) {
            Embedding emb = EmbedOnSameFace(cutpoints);
            DualGraph dual = new DualGraph(this, emb);

            foreach (Face face in dual.Faces) {
                Set<Vertex> faceVertices = dual.GetVertices(face);
                if (faceVertices.ContainsAll(cutpoints)) {
                    foreach (Edge e in face.Edges) {
                        if (e.IncidentWith(neighbor))
                            return e.GetOtherEnd(neighbor);
                    }

                    // should not get here
                    return cutpoints[0];
                }
            }

            return null;
        }

        public List<Edge> MakeBiconnected() {
            List<Edge> edgesToAdd = new List<Edge>();

            SetItemIndices();
            searchOrder = CreateIdArray(vertices.Count, -1);
            backMostEdges = CreateIdArray(vertices.Count, -1);
            searchCounter = 0;

            MakeBiconnectedDfs(-1, 0, edgesToAdd);

            foreach (Edge e in edgesToAdd)
                AddEdge(e);

            return edgesToAdd;
        }

        private void MakeBiconnectedDfs(int parent, int vertexId, List<Edge> edgesToAdd) {
            int lastNeighbor = -1;
            Vertex origin = vertices[vertexId];

            searchOrder[vertexId] = searchCounter++;
            backMostEdges[vertexId] = searchOrder[vertexId];

            foreach (Edge edge in origin.Edges) {
                Vertex dest = edge.GetOtherEnd(origin);
                int destId = dest.index;

                if (vertexId == destId) {
                    continue;
                }

                if (searchOrder[destId] == -1) {
                    MakeBiconnectedDfs(vertexId, destId, edgesToAdd);

                    if (vertexId != parent && destId != parent && backMostEdges[destId] >= searchOrder[vertexId]) {
                        if (lastNeighbor == -1 && parent != -1)
                            edgesToAdd.Add(new Edge(vertices[destId], vertices[parent]));

                        else if (lastNeighbor != -1)
                            edgesToAdd.Add(new Edge(vertices[destId], vertices[lastNeighbor]));
                    }

                    if (backMostEdges[vertexId] > backMostEdges[destId])
                        backMostEdges[vertexId] = backMostEdges[destId];

                    lastNeighbor = destId;
                }
                else {
                    if (destId != parent) {
                        if (backMostEdges[vertexId] > searchOrder[destId])
                            backMostEdges[vertexId] = searchOrder[destId];
                    }
                }
            }
        }

        private void StackToComponent2(int child) {
            int[] marks = CreateIdArray(vertices.Count, 0);
            Graph graph = new Graph();

            while (visitedEdges.Count > 0 && searchOrder[visitedEdges.Peek()] >= searchOrder[child]) {
                int destId = visitedEdges.Pop();
                int origId = visitedEdges.Pop();

                marks[destId] = 1;
                marks[origId] = 1;
            }

            if (visitedEdges.Count > 0) {
                int destId = visitedEdges.Pop();
                int origId = visitedEdges.Pop();

                marks[destId] = 1;
                marks[origId] = 1;
            }

            for (int i = 0; i < marks.Length; i++)
                if (marks[i] > 0)
                    graph.AddVertexAndOutEdges(vertices[i]);

            foundComponents.Add(graph);
        }

        private void StackToComponent(int bridgeDest) {
            Graph graph = new Graph();
            while (visitedVertices.Count > 0 && backMostEdges[visitedVertices.Peek().index] >= searchOrder[bridgeDest]) {
                Vertex vertex = visitedVertices.Pop();
                graph.AddVertexAndOutEdges(vertex);
            }

            foundComponents.Add(graph);
        }

        public Graph[] GetConnectedComponentsQuickFind() {
            SetItemIndices();

            int[] setIds = CreateIdArray(vertices.Count);
            QuickFind(setIds);

            Graph[] subgraphs = new Graph[vertices.Count];
            List<Graph> graphs = new List<Graph>();

            for (int i = 0; i < setIds.Length; i++) {
                if (setIds[i] == i) {
                    Graph graph = new Graph();
                    subgraphs[i] = graph;

                    graphs.Add(graph);
                }
            }

            for (int i = 0; i < setIds.Length; i++) {
                Graph graph = subgraphs[setIds[i]];
                graph.AddVertexAndOutEdges(vertices[i]);
            }

            return graphs.ToArray();
        }

        private void QuickFind(int[] setIds) {
            foreach (Edge edge in edges) {
                int originId = edge.Origin.index;
                int destId = edge.Destination.index;

                int originSetId = setIds[originId];
                if (originSetId == setIds[destId])
                    continue;

                for (int i = 0; i < setIds.Length; i++)
                    if (setIds[i] == originSetId)
                        setIds[i] = setIds[destId];
            }
        }

        public Graph[] GetConnectedComponentsQuickUnion() {
            SetItemIndices();

            int[] setIds = CreateIdArray(vertices.Count);
            LinkedList<Vertex>[] trees = QuickUnion(setIds);

            List<Graph> graphs = new List<Graph>();

            for (int i = 0; i < setIds.Length; i++) {
                if (setIds[i] == i) {
                    Graph graph = new Graph();

                    for (var vertex = trees[i].head; vertex != null; vertex = vertex.next) {
                        graph.AddVertexAndOutEdges(vertex.value);
                    }

                    graphs.Add(graph);
                }
            }

            return graphs.ToArray();
        }

        private LinkedList<Vertex>[] QuickUnion(int[] setIds) {
            LinkedList<Vertex>[] trees = new LinkedList<Vertex>[setIds.Length];
            for (int i = 0; i < setIds.Length; i++) {
                Vertex vertex = vertices[i];
                trees[i] = new LinkedList<Vertex>();
                trees[i].Add(vertex);
            }

            foreach (Edge edge in edges) {
                int originId = edge.Origin.index;
                int destId = edge.Destination.index;

                int rootOrigin = originId;
                while (rootOrigin != setIds[rootOrigin])
                    rootOrigin = setIds[rootOrigin];

                int rootDest = destId;
                while (rootDest != setIds[rootDest])
                    rootDest = setIds[rootDest];

                if (rootOrigin == rootDest)
                    continue;

                setIds[rootOrigin] = rootDest;

                LinkedList<Vertex> toTree = trees[rootDest];
                LinkedList<Vertex> fromTree = trees[rootOrigin];

                toTree.Join(fromTree);
            }

            return trees;
        }

        /// <summary>
        /// Performs depth-first search on the graph, beginning from the first vertex of the graph.
        /// </summary>
        public void DepthFirstSearch() {
            DepthFirstSearch(null);
        }

        public void DepthFirstSearch(Vertex start) {

            SetItemIndices();
            searchCounter = 0;

            searchOrder = CreateIdArray(vertices.Count, -1);
            searchParent = CreateIdArray(vertices.Count, -1);
            backMostEdges = CreateIdArray(vertices.Count, -1);

            if (start != null)
                SearchComponent(start.index, start.index);

            for (int i = 0; i < vertices.Count; i++)
                if (searchOrder[i] == -1)
                    SearchComponent(i, i);
        }

        private void SearchComponent(int origin, int dest) {
            Vertex vertex = vertices[dest];

            searchOrder[dest] = searchCounter++;
            searchParent[dest] = origin;
            backMostEdges[dest] = searchOrder[dest];

            foreach (Edge edge in vertex.Edges) {
                Vertex adjacent = edge.GetOtherEnd(vertex);
                int adjId = adjacent.index;

                if (searchOrder[adjId] == -1) {
                    SearchComponent(dest, adjId);

                    if (backMostEdges[dest] > backMostEdges[adjId])
                        backMostEdges[dest] = backMostEdges[adjId];
                }
                else if (adjId != origin) {
                    if (backMostEdges[dest] > searchOrder[adjId])
                        backMostEdges[dest] = searchOrder[adjId];
                }
            }
        }


        /// <summary>
        /// Gets an st-numbering of the graph.
        /// </summary>
        public List<Vertex> GetStNumbering() {
            return GetStNumbering(null);
        }

        /// <summary>
        /// Gets an st-numbering of the graph based on a specified ending vertex.
        /// </summary>
        /// <param name="sink"> The vertex to be used as sink when the st-numbering is performed.</param>
        public List<Vertex> GetStNumbering(Vertex sink) {
            List<Vertex> lst = new List<Vertex>();

            stOrder = CreateIdArray(vertices.Count, -1);

            bool[] oldVertices = CreateBoolArray(vertices.Count);
            bool[] oldEdges = CreateBoolArray(edges.Count);

            if (vertices.Count == 1) {
                lst.Add(vertices[0]);
                return lst;
            }

            DepthFirstSearch(sink);

            Stack<Vertex> verticesToProcess = new Stack<Vertex>();

            Vertex first = null;
            Vertex last = null;

            foreach (Vertex vertex in vertices) {
                int vertexId = vertex.index;

                if (searchOrder[vertexId] == 0) {
                    last = vertices[vertexId];
                    oldVertices[vertexId] = true;
                }
                else if (searchOrder[vertexId] == 1) {
                    first = vertices[vertexId];
                    oldVertices[vertexId] = true;
                }
                else {
                    oldVertices[vertexId] = false;
                }
            }

            foreach (Edge edge in edges)
                oldEdges[edge.index] = edge.Joins(first, last);

            verticesToProcess.Push(last);
            verticesToProcess.Push(first);

            int stOrderId = 0;

            while (true) {
                Vertex currentVertex = verticesToProcess.Pop();

                if (currentVertex == last) {
                    stOrder[currentVertex.index] = stOrderId;
                    lst.Add(currentVertex);
                    break;
                }

                List<Edge> path = FindPath(currentVertex, oldVertices, oldEdges);

                if (path.Count > 0) {
                    Stack<Vertex> verts = new Stack<Vertex>();
                    foreach (Edge edge in path) {
                        verts.Push(currentVertex);
                        currentVertex = edge.GetOtherEnd(currentVertex);
                    }

                    while (verts.Count > 0)
                        verticesToProcess.Push(verts.Pop());
                }
                else {
                    stOrder[currentVertex.index] = stOrderId;
                    lst.Add(currentVertex);

                    stOrderId++;
                }
            }
            return lst;
        }

        public List<Edge> ConvertToStGraph() {
            return ConvertToStGraph(null);
        }

        public List<Edge> ConvertToStGraph(Vertex sink) {
            List<Edge> reversedEdges = new List<Edge>();

            GetStNumbering(sink);

            foreach (Edge edge in edges) {
                if (stOrder[edge.Origin.index] > stOrder[edge.Destination.index]) {
                    edge.Reverse();
                    reversedEdges.Add(edge);
                }
            }

            return reversedEdges;
        }

        public StConversion ConvertToStGraphVirtualEnds() {
            StConversion conversion = new StConversion(this);
            conversion.ReversedEdges = MakeAcyclic();

            List<Vertex> sources = new List<Vertex>();
            List<Vertex> sinks = new List<Vertex>();

            foreach (Vertex v in vertices) {
                if (v.InEdges.Count == 0)
                    sources.Add(v);

                if (v.OutEdges.Count == 0)
                    sinks.Add(v);
            }

            if (sources.Count > 1) {
                Vertex newSource = AddVertex();

                foreach (Vertex source in sources)
                    AddEdge(newSource, source);

                conversion.VirtualEnds.Add(newSource);
                conversion.Source = newSource;
            }
            else {
                conversion.Source = sources[0];
            }

            if (sinks.Count > 1) {
                Vertex newSink = AddVertex();

                foreach (Vertex sink in sinks)
                    AddEdge(sink, newSink);

                conversion.VirtualEnds.Add(newSink);
                conversion.Sink = newSink;
            }
            else {
                conversion.Sink = sinks[0];
            }

            return conversion;
        }

        public StPlanarization MakeStPlanar() {
            StPlanarization stPlanar = new StPlanarization();

            StConversion conversion = ConvertToStGraphVirtualEnds();

            Edge stEdge = conversion.Source.GetCommonEdge(conversion.Sink);

            if (stEdge == null) {
                stPlanar.StEdgeIsVirtual = true;
                stEdge = AddEdge(conversion.Source, conversion.Sink);
            }

            List<Edge> sourceSinkEdges = new List<Edge>();

            foreach (Edge e in conversion.Source.Edges)
                sourceSinkEdges.Add(e);

            foreach (Edge e in conversion.Sink.Edges)
                if (!sourceSinkEdges.Contains(e))
                    sourceSinkEdges.Add(e);

            Graph planarCopy = Planarize(stPlanar.EdgeToDummyEdgesMap, sourceSinkEdges);

            if (stPlanar.EdgeToDummyEdgesMap.ContainsKey(stEdge)) {
                stPlanar.EdgeToDummyEdgesMap.Clear();
                sourceSinkEdges.Clear();
                sourceSinkEdges.Add(stEdge);

                planarCopy = Planarize(stPlanar.EdgeToDummyEdgesMap, sourceSinkEdges);
            }

            if (!planarCopy.IsAcyclic()) {
                Debug.WriteLine("MakeStPlanar: cycles detected after planarization");

                foreach (KeyValuePair<Edge, List<Edge>> pair in stPlanar.EdgeToDummyEdgesMap) {
                    foreach (Edge dummyEdge in pair.Value)
                        planarCopy.RemoveEdge(dummyEdge);
                }

                foreach (KeyValuePair<Edge, List<Edge>> pair in stPlanar.EdgeToDummyEdgesMap) {
                    foreach (Edge dummyEdge in pair.Value) {
                        planarCopy.AddEdge(dummyEdge);

                        if (!planarCopy.IsAcyclic()) {
                            dummyEdge.Reverse();
                            dummyEdge.reversed = true;
                        }
                    }
                }
            }

            Debug.Assert(planarCopy.IsAcyclic());

            stPlanar.StEdge = stEdge;
            stPlanar.StConversion = conversion;
            stPlanar.StPlanarCopy = planarCopy;

            foreach (Edge e in planarCopy.Edges)
                e.Weight = 1;

            int sourcesCount = 0;
            int sinksCount = 0;
            foreach (Vertex v in planarCopy.Vertices) {
                if (v.InEdges.Count == 0)
                    sourcesCount++;

                if (v.OutEdges.Count == 0)
                    sinksCount++;
            }

            if (sourcesCount != 1 || sinksCount != 1) {
                stPlanar.Undo();
                return MakeStPlanar2();
            }

            return stPlanar;
        }

        private StPlanarization MakeStPlanar2() {
            StPlanarization stPlanar = new StPlanarization();

            StConversion conversion = ConvertToStGraphVirtualEnds();

            Edge stEdge = conversion.Source.GetCommonEdge(conversion.Sink);

            if (stEdge == null) {
                stPlanar.StEdgeIsVirtual = true;
                stEdge = AddEdge(conversion.Source, conversion.Sink);
            }

            List<Edge> stEdgeList = new List<Edge>();
            stEdgeList.Add(stEdge);

            Graph planarCopy = Planarize(stPlanar.EdgeToDummyEdgesMap, stEdgeList);

            if (!planarCopy.IsAcyclic()) {
                Edge stEdgeCopy = planarCopy.edgeOrigToCopyMap[stEdge];
                stEdgeCopy.Origin.Edges.Remove(stEdgeCopy);
                stEdgeCopy.Origin.Edges.Insert(0, stEdgeCopy);

                List<Edge> reversedEdges = planarCopy.ConvertToStGraph(stEdge.Destination);
                foreach (Edge e in reversedEdges) {
                    e.reversed = true;
                }
            }

            stPlanar.StEdge = stEdge;
            stPlanar.StConversion = conversion;
            stPlanar.StPlanarCopy = planarCopy;

            foreach (Edge e in planarCopy.Edges)
                e.Weight = 1;

            return stPlanar;
        }

        public void AcyclicToStGraph(out Vertex newSource, out Vertex newTarget) {
            List<Vertex> sources = new List<Vertex>();
            foreach (Vertex v in vertices)
                if (v.InEdges.Count == 0)
                    sources.Add(v);

            if (sources.Count >= 2) {
                newSource = new Vertex();
                vertices.Add(newSource);

                foreach (Vertex v in sources)
                    AddEdge(newSource, v);
            }
            else
                newSource = null;

            List<Vertex> targets = new List<Vertex>();
            foreach (Vertex v in vertices)
                if (v.OutEdges.Count == 0)
                    targets.Add(v);

            if (targets.Count >= 2) {
                newTarget = new Vertex();
                vertices.Add(newTarget);

                foreach (Vertex v in targets)
                    AddEdge(v, newTarget);
            }
            else
                newTarget = null;
        }

        private bool IsCycleEdge(Edge edge) {
            return searchParent[edge.Origin.index] != edge.Destination.index &&
                searchParent[edge.Destination.index] != edge.Origin.index;
        }

        private List<Edge> FindPath(Vertex v, bool[] oldVertices, bool[] oldEdges) {
            List<Edge> path = new List<Edge>();

            // find a cycle edge that connects v to an older vertex
            foreach (Edge edge in v.Edges) {
                Vertex adjacent = edge.GetOtherEnd(v);

                if (!oldEdges[edge.index] && IsCycleEdge(edge) && searchOrder[adjacent.index] < searchOrder[v.index]) {
                    oldEdges[edge.index] = true;
                    path.Add(edge);
                    return path;
                }
            }

            // find an edge adjacent to v, such that its other end has never been entered
            foreach (Edge edge in v.Edges) {
                Vertex adjacent = edge.GetOtherEnd(v);

                if (!oldEdges[edge.index] && !IsCycleEdge(edge) && searchParent[adjacent.index] == v.index && searchOrder[adjacent.index] > searchOrder[v.index]) {
                    oldEdges[edge.index] = true;
                    path.Add(edge);

                    while (!oldVertices[adjacent.index]) {
                        bool hasEdge = false;

                        foreach (Edge e in adjacent.Edges) {
                            if (!oldEdges[e.index] && searchOrder[e.GetOtherEnd(adjacent).index] == backMostEdges[adjacent.index]) {
                                oldVertices[adjacent.index] = true;
                                oldEdges[e.index] = true;
                                path.Add(e);

                                hasEdge = true;
                                break;
                            }
                        }

                        if (!hasEdge) {
                            foreach (Edge e in adjacent.Edges) {
                                if (!oldEdges[e.index] && searchParent[e.GetOtherEnd(adjacent).index] == adjacent.index && backMostEdges[e.GetOtherEnd(adjacent).index] == backMostEdges[adjacent.index]) {
                                    oldVertices[adjacent.index] = true;
                                    oldEdges[e.index] = true;
                                    path.Add(e);

                                    adjacent = e.GetOtherEnd(adjacent);
                                    break;
                                }
                            }
                        }
                    }

                    return path;
                }
            }

            // find a cycle edge such that it connects v with its parent
            foreach (Edge edge in v.Edges) {
                Vertex adjacent = edge.GetOtherEnd(v);

                if (!oldEdges[edge.index] && IsCycleEdge(edge) && searchOrder[v.index] < searchOrder[adjacent.index]) {
                    oldEdges[edge.index] = true;
                    path.Add(edge);

                    while (!oldVertices[adjacent.index]) {
                        foreach (Edge e in adjacent.Edges) {
                            if (!oldEdges[e.index] && e.GetOtherEnd(adjacent).index == searchParent[adjacent.index]) {
                                oldVertices[adjacent.index] = true;
                                oldEdges[e.index] = true;
                                path.Add(e);

                                adjacent = e.GetOtherEnd(adjacent);
                                break;
                            }
                        }
                    }

                    return path;
                }
            }

            return path;
        }

        public bool IsPlanar() {
            Graph[] biconnected = GetBiconnectedComponents();

            foreach (Graph graph in biconnected) {
                if (!graph.IsPlanarSingleBicomponent(new EmbeddingInfo()))
                    return false;
            }

            return true;
        }

        internal bool IsPlanarSingleBicomponent(EmbeddingInfo embeddingInfo) {
            PQTree<Edge>.Node[] nodeCorrespondance = new PQTree<Edge>.Node[edges.Count];

            // a graph with up to 2 vertices is planar
            if (vertices.Count <= 2)
                return true;

            // get st ordering of the vertices
            List<Vertex> stOrderedVertices = embeddingInfo.verticesInStOrder;
            if (stOrderedVertices == null)
                stOrderedVertices = GetStNumbering();

            // consecutively insert the edges adjacent to each vertex, to their respective fathers
            PQTree<Edge> tree = new PQTree<Edge>();
            foreach (Edge edge in edges)
                nodeCorrespondance[edge.index] = new PQTree<Edge>.Node(edge);


            // add all edges of vertex with st order 0, as sons of the root node
            Vertex currentVertex = stOrderedVertices[0];

            foreach (Edge edge in currentVertex.Edges)
                tree.Root.AddChild(nodeCorrespondance[edge.index]);

            tree.Print();


            for (int i = 1; i < stOrderedVertices.Count; i++) {
                // add all possible edges of currentVertex as children of a single, new node 
                List<PQTree<Edge>.Node> nodeSet = new List<PQTree<Edge>.Node>();

                currentVertex = stOrderedVertices[i];

                foreach (Edge edge in currentVertex.Edges) {
                    if (stOrder[edge.GetOtherEnd(currentVertex).index] < i)
                        nodeSet.Add(nodeCorrespondance[edge.index]);
                }

                // do reduction of this node
                PQTree<Edge>.Node reducedNode = tree.Reduction(nodeSet);

                if (reducedNode == null)
                    return false;

                tree.Print();
                reducedNode.Print();

                if (i < stOrderedVertices.Count - 1) {
                    // unify the edges with higher st-order
                    PQTree<Edge>.Node newFather = new PQTree<Edge>.Node();
                    nodeSet = new List<PQTree<Edge>.Node>();

                    foreach (Edge edge in currentVertex.Edges) {
                        if (stOrder[edge.GetOtherEnd(currentVertex).index] > i)
                            nodeSet.Add(nodeCorrespondance[edge.index]);
                    }

                    if (nodeSet.Count == 1)
                        newFather = nodeSet[0];
                    else {
                        foreach (PQTree<Edge>.Node node in nodeSet)
                            newFather.AddChild(node);
                    }

                    // add the new node as son of the node that was Q-reduced				
                    PQTree<Edge>.Node parent = reducedNode.Parent;

                    if (reducedNode.Type == NodeType.QNode) {
                        reducedNode.ReplaceFullChildrenWith(newFather);

                        if (!reducedNode.PseudoRoot) {
                            if (reducedNode.TwoChildrenLeft())
                                reducedNode.Type = NodeType.PNode;
                            else if (reducedNode.EndMostChildren.Count == 1) {
                                if (reducedNode == tree.Root) {
                                    newFather.Parent = null;
                                    tree.Root = newFather;
                                }
                                else {
                                    reducedNode.Parent.ReplaceChild(reducedNode, newFather);
                                }
                            }
                        }
                    }
                    else {
                        if (reducedNode == tree.Root) {
                            tree.Root = newFather;
                        }
                        else {
                            reducedNode.Parent.ReplaceChild(reducedNode, newFather);
                        }
                    }


                    reducedNode.Reinit(false);

                    if (parent != null)
                        parent.Reinit(true);

                    tree.Print();
                }
            }

            if (embeddingInfo.savePqTree)
                embeddingInfo.savedPqTree = tree;

            return true;
        }

        public Embedding GetPlanarEmbedding() {
            Embedding emb = new Embedding(this);

            Graph[] biconnected = GetBiconnectedComponents(true);

            foreach (Graph graph in biconnected) {
                Dictionary<Vertex, List<Edge>> embedding = graph.GetPlanarEmbeddingSingleBicomp(new EmbeddingInfo());

                emb.AddBlockEmbedding(graph, embedding);
            }

            return emb;
        }

        internal Dictionary<Vertex, List<Edge>> GetPlanarEmbeddingSingleBicomp(EmbeddingInfo embeddingInfo) {
            Dictionary<Vertex, List<Edge>> embedding = new Dictionary<Vertex, List<Edge>>();

            if (vertices.Count > 2) {
                Vertex tVertex = GetUpwardEmbedding(embedding, embeddingInfo);
                if (tVertex == null)
                    return embedding;

                embedding = EntireEmbed(embedding, tVertex);
            }
            else {
                foreach (Vertex v in vertices) {
                    embedding.Add(v, new List<Edge>());
                    foreach (Edge e in v.Edges)
                        embedding[v].Add(e);
                }
            }

            return embedding;
        }

        private Vertex GetUpwardEmbedding(Dictionary<Vertex, List<Edge>> embedding, EmbeddingInfo embeddingInfo) {
            // the copy graph is already tranformed to an st graph in the previous step
            SetItemIndices();

            PQTree<Edge> tree = new PQTree<Edge>();
            Dictionary<PQTree<Edge>.Node, Vertex> dirToVertexMap = new Dictionary<PQTree<Edge>.Node, Vertex>();

            PQTree<Edge>.Node[] nodeCorrespondance = new PQTree<Edge>.Node[edges.Count];
            foreach (Edge edge in edges)
                nodeCorrespondance[edge.index] = new PQTree<Edge>.Node(edge);

            List<List<PQTree<Edge>.Node>> P_Leaves = new List<List<PQTree<Edge>.Node>>();
            P_Leaves.Add(new List<PQTree<Edge>.Node>());

            // consecutively insert the edges adjacent to each vertex, to their respective fathers
            List<Vertex> vertices_inSTOrder = embeddingInfo.verticesInStOrder;
            if (vertices_inSTOrder == null)
                vertices_inSTOrder = GetStNumbering();

            #region PQTree filling

            // add all edges of vertex with st order 0, as sons of the root node
            Vertex currentVertex = vertices_inSTOrder[0];

            foreach (Edge edge in currentVertex.Edges)
                tree.Root.AddChild(nodeCorrespondance[edge.index]);

            for (int i = 1; i < vertices_inSTOrder.Count; i++) {
                // add all possible edges of currentVertex as children of a single, new node 
                List<PQTree<Edge>.Node> nodeSet = new List<PQTree<Edge>.Node>();
                currentVertex = vertices_inSTOrder[i];

                foreach (Edge edge in currentVertex.Edges) {
                    if (stOrder[edge.GetOtherEnd(currentVertex).index] < i)
                        nodeSet.Add(nodeCorrespondance[edge.index]);
                }

                // do reduction of this node
                PQTree<Edge>.Node reducedNode = tree.Reduction(nodeSet);
                if (reducedNode == null) {
                    return null;
                }

                List<PQTree<Edge>.Node> fullLeaves = reducedNode.GetFullLeaves();
                P_Leaves.Add(fullLeaves);

                if (i < vertices_inSTOrder.Count - 1) {
                    // unify the edges with higher st-order
                    nodeSet = new List<PQTree<Edge>.Node>();

                    foreach (Edge edge in currentVertex.Edges) {
                        if (stOrder[edge.GetOtherEnd(currentVertex).index] > i)
                            nodeSet.Add(nodeCorrespondance[edge.index]);
                    }

                    PQTree<Edge>.Node newFather = nodeSet.Count == 1 ? nodeSet[0] : new PQTree<Edge>.Node();

                    if (nodeSet.Count > 1) {
                        foreach (PQTree<Edge>.Node node in nodeSet)
                            newFather.AddChild(node);
                    }

                    // add the new node as son of the node that was Q-reduced				
                    PQTree<Edge>.Node parent = reducedNode.Parent;


                    if (reducedNode.Type == NodeType.QNode && (reducedNode.Label != NodeLabel.Full || reducedNode.PseudoRoot)) {
                        PQTree<Edge>.Node fromNode = reducedNode.GetFullLeavesTo();
                        PQTree<Edge>.Node toNode = reducedNode.GetFullLeavesFrom();

                        reducedNode.ReplaceFullChildrenWith(newFather);

                        // add new direction indicator
                        PQTree<Edge>.Node dirIndicator = new PQTree<Edge>.Node(NodeType.DirectionIndicator, null);
                        dirToVertexMap[dirIndicator] = currentVertex;
                        dirIndicator.Parent = newFather.Parent;

                        if (toNode != null) {
                            toNode.ImmediateSiblings.Replace(newFather, dirIndicator);
                            dirIndicator.ImmediateSiblings.Add(toNode);
                            newFather.ImmediateSiblings.Replace(toNode, dirIndicator);
                            dirIndicator.ImmediateSiblings.Add(newFather);

                            dirIndicator.Direction = newFather;
                        }
                        else if (fromNode != null) {
                            fromNode.ImmediateSiblings.Replace(newFather, dirIndicator);
                            dirIndicator.ImmediateSiblings.Add(fromNode);
                            newFather.ImmediateSiblings.Replace(fromNode, dirIndicator);
                            dirIndicator.ImmediateSiblings.Add(newFather);

                            dirIndicator.Direction = fromNode;
                        }

                        if (!reducedNode.PseudoRoot) {
                            if (reducedNode.TwoChildrenLeft())
                                reducedNode.Type = NodeType.PNode;
                            else if (reducedNode.EndMostChildren.Count == 1) {
                                if (reducedNode == tree.Root) {
                                    newFather.Parent = null;
                                    tree.Root = newFather;
                                }
                                else {
                                    reducedNode.Parent.ReplaceChild(reducedNode, newFather);
                                }
                            }
                        }
                    }
                    else {
                        if (reducedNode == tree.Root)
                            tree.Root = newFather;
                        else
                            reducedNode.Parent.ReplaceChild(reducedNode, newFather);
                    }

                    reducedNode.Reinit(false);

                    if (parent != null)
                        parent.Reinit(true);
                }
            }

            List<Edge> tEdgeOrder = embeddingInfo.tEdgeOrder;
            if (tEdgeOrder != null) {
                int tIndex = vertices_inSTOrder.Count - 1;

                List<Edge> lastList = new List<Edge>();
                foreach (PQTree<Edge>.Node n in P_Leaves[tIndex])
                    lastList.Add(n.Data);


                List<PQTree<Edge>.Node> qNodes = new List<PQTree<Edge>.Node>();
                tree.Root.GetAllNodes(qNodes, NodeType.QNode);
                foreach (PQTree<Edge>.Node qNode in qNodes) {
                    PQTree<Edge>.Node[] endmosts = qNode.GetEndmostLeaves();

                    int fo = lastList.IndexOf(endmosts[0].Data) - lastList.IndexOf(endmosts[1].Data);
                    int fo2 = tEdgeOrder.IndexOf(endmosts[0].Data) - tEdgeOrder.IndexOf(endmosts[1].Data);


                    if (fo * fo2 < 0) {

                        // flip reversedness of all nested DirectionIndicator nodes
                        foreach (PQTree<Edge>.Node child in qNode.GetQChildren()) {
                            if (child.Type == NodeType.DirectionIndicator)
                                child.ReadInReverseDirection = !child.ReadInReverseDirection;
                        }
                    }
                }
            }

            for (int i = vertices_inSTOrder.Count - 1; i >= 0; i--) {
                List<PQTree<Edge>.Node> v_leaves = P_Leaves[i];

                for (int j = 0; j < v_leaves.Count; j++) {
                    PQTree<Edge>.Node p = v_leaves[j];
                    if (p.Type == NodeType.DirectionIndicator) {
                        if (p.ReadInReverseDirection) {
                            int source_st_id = stOrder[dirToVertexMap[p].index];

                            List<PQTree<Edge>.Node> vLeaves1 = P_Leaves[source_st_id];

                            List<PQTree<Edge>.Node> nodes = new List<PQTree<Edge>.Node>();

                            for (int q = vLeaves1.Count - 1; q >= 0; q--) {
                                PQTree<Edge>.Node q1 = vLeaves1[q];

                                if (q1.Type == NodeType.DirectionIndicator)
                                    q1.ReadInReverseDirection = !q1.ReadInReverseDirection;

                                nodes.Add(q1);
                            }

                            P_Leaves[source_st_id] = nodes;
                        }
                    }
                }
            }

            for (int i = 0; i < vertices_inSTOrder.Count; i++) {
                currentVertex = vertices_inSTOrder[i];
                List<PQTree<Edge>.Node> currList = P_Leaves[i];
                List<Edge> currEdgesList = new List<Edge>();

                embedding[currentVertex] = currEdgesList;

                foreach (PQTree<Edge>.Node node in currList) {
                    if (node.Type != NodeType.DirectionIndicator)
                        currEdgesList.Add(node.Data);
                }
            }

            #endregion

            if (embeddingInfo.savePqTree)
                embeddingInfo.savedPqTree = tree;

            return vertices_inSTOrder[vertices_inSTOrder.Count - 1];
        }

        private Dictionary<Vertex, List<Edge>> EntireEmbed(Dictionary<Vertex, List<Edge>> upEmbedding, Vertex tVertex) {
            Dictionary<Vertex, List<Edge>> entireEmbedding = new Dictionary<Vertex, List<Edge>>();
            foreach (KeyValuePair<Vertex, List<Edge>> curVertexEmbed in upEmbedding)
                entireEmbedding[curVertexEmbed.Key] = new List<Edge>(curVertexEmbed.Value);

            bool[] oldVertices = CreateBoolArray(vertices.Count);
            for (int i = 0; i < vertices.Count; i++)
                oldVertices[i] = false;

            EntireEmbedDfs(upEmbedding, entireEmbedding, tVertex, oldVertices);

            return entireEmbedding;
        }

        private void EntireEmbedDfs(Dictionary<Vertex, List<Edge>> upEmbedding, Dictionary<Vertex, List<Edge>> entireEmbedding, Vertex vertex, bool[] oldVertices) {
            oldVertices[vertex.index] = true;

            foreach (Edge edge in upEmbedding[vertex]) {
                Vertex adjacent = edge.GetOtherEnd(vertex);

                entireEmbedding[adjacent].Insert(0, edge);

                if (!oldVertices[adjacent.index])
                    EntireEmbedDfs(upEmbedding, entireEmbedding, adjacent, oldVertices);
            }
        }

        public Graph FindPlanarSubgraph(Set<Edge> edgesToDelete, IEnumerable<Edge> crossingConstrainedEdges) {
            return FindPlanarSubgraphByBookEmbedding(edgesToDelete, crossingConstrainedEdges);
        }

        public Graph FindPlanarSubgraphBySimpleEdgeInsertion(Set<Edge> edgesToDelete) {
            return FindPlanarSubgraphBySimpleEdgeInsertion(edgesToDelete, null, null);
        }

        private Graph FindPlanarSubgraphBySimpleEdgeInsertion(Set<Edge> edgesToDelete, Set<Edge> knownPlanarEdges, IEnumerable<Edge> crossingConstrainedEdges) {
            Graph result = new Graph();
            SetItemIndices();

            Dictionary<Vertex, Vertex> vertexOrigToCopyMap = new Dictionary<Vertex, Vertex>();
            Dictionary<Vertex, Vertex> vertexCopyToOrigMap = new Dictionary<Vertex, Vertex>();

            foreach (Vertex v in vertices) {
                Vertex vertexCopy = new Vertex();
                vertexCopy.debugId = v.debugId;

                vertexOrigToCopyMap[v] = vertexCopy;
                vertexCopyToOrigMap[vertexCopy] = v;
                result.Vertices.Add(vertexCopy);
            }

            Dictionary<Edge, Edge> edgeOrigToCopyMap = new Dictionary<Edge, Edge>();
            Dictionary<Edge, Edge> edgeCopyToOrigMap = new Dictionary<Edge, Edge>();

            result.vertexOrigToCopyMap = vertexOrigToCopyMap;
            result.vertexCopyToOrigMap = vertexCopyToOrigMap;
            result.edgeOrigToCopyMap = edgeOrigToCopyMap;
            result.edgeCopyToOrigMap = edgeCopyToOrigMap;

            if (knownPlanarEdges != null) {
                foreach (Edge e in knownPlanarEdges) {
                    Edge newEdge = result.AddEdge(vertexOrigToCopyMap[e.Origin], vertexOrigToCopyMap[e.Destination]);
                    newEdge.debugId = e.debugId;
                    newEdge.Weight = e.Weight;

                    edgeOrigToCopyMap[e] = newEdge;
                    edgeCopyToOrigMap[newEdge] = e;
                }

                if (knownPlanarEdges.Count == edges.Count)
                    return result;
            }

            if (crossingConstrainedEdges != null) {
                if (knownPlanarEdges == null)
                    knownPlanarEdges = new Set<Edge>();

                foreach (Edge origEdge in crossingConstrainedEdges) {
                    if (knownPlanarEdges.Contains(origEdge))
                        continue;

                    Edge newEdge = result.AddEdge(vertexOrigToCopyMap[origEdge.Origin], vertexOrigToCopyMap[origEdge.Destination]);
                    newEdge.debugId = origEdge.debugId;

                    if (!result.IsPlanar()) {
                        edgesToDelete.Clear();
                        return FindPlanarSubgraphBySimpleEdgeInsertion(edgesToDelete, null, crossingConstrainedEdges);
                    }

                    knownPlanarEdges.Add(origEdge);

                    newEdge.Weight = origEdge.Weight;
                    edgeOrigToCopyMap[origEdge] = newEdge;
                    edgeCopyToOrigMap[newEdge] = origEdge;
                }
            }

            // add edges iteratively to an empty graph 
            // don't recalculate embedding at each iteration
            foreach (Edge origEdge in edges) {
                if (knownPlanarEdges != null && knownPlanarEdges.Contains(origEdge))
                    continue;

                Edge newEdge = result.AddEdge(vertexOrigToCopyMap[origEdge.Origin], vertexOrigToCopyMap[origEdge.Destination]);
                newEdge.debugId = origEdge.debugId;

                if (!result.IsPlanar()) {
                    result.RemoveEdge(newEdge);
                    edgesToDelete.Add(origEdge);
                }

                newEdge.Weight = origEdge.Weight;
                edgeOrigToCopyMap[origEdge] = newEdge;
                edgeCopyToOrigMap[newEdge] = origEdge;
            }

            return result;
        }

        /*
		 * Asano, Nishizeki, "HEURISTICS FOR THE MAXIMUM PLANAR SUBGRAPH PROBLEM"
		 */
        public Graph FindPlanarSubgraphByBookEmbedding(Set<Edge> edgesToDelete, IEnumerable<Edge> crossingConstrainedEdges) {
            SetItemIndices();

            int[] positions = CreateIdArray(vertices.Count, -1);
            Set<Vertex> vset = new Set<Vertex>(vertices);

            Vertex prev = null;

            // index vertices on the line using min adjacencies heuristic
            for (int i = 0; i < vertices.Count; i++) {
                prev = MinAdjacenciesNeighbor(prev, vset);
                positions[prev.index] = i;

                vset.Remove(prev);
            }
            Debug.Assert(vset.Count == 0);

            List<Interval> intervals = new List<Interval>();

            // traverse all edges
            foreach (Edge edge in edges) {
                int origPos = positions[edge.Origin.index];
                int destPos = positions[edge.Destination.index];

                intervals.Add(new Interval(Math.Min(origPos, destPos), Math.Max(origPos, destPos)));
            }

            OverlapGraph overlap = new OverlapGraph(intervals);
            Dictionary<Vertex, Edge> vertexToEdgeMap = new Dictionary<Vertex, Edge>();
            for (int i = 0; i < edges.Count; i++)
                vertexToEdgeMap[overlap.vertices[i]] = edges[i];

            Set<Vertex> maxIndSet = overlap.MaxIndependentSet();
            Set<Edge> planarEdges = new Set<Edge>();
            foreach (Vertex v in maxIndSet)
                planarEdges.Add(vertexToEdgeMap[v]);

            // continue with another greedy iteration
            foreach (Vertex v in maxIndSet) {
                overlap.intervals.Remove(overlap.vertexIntervals[v]);
                overlap.RemoveVertex(v);
            }

            maxIndSet = overlap.MaxIndependentSet();
            foreach (Vertex v in maxIndSet)
                planarEdges.Add(vertexToEdgeMap[v]);


            return FindPlanarSubgraphBySimpleEdgeInsertion(edgesToDelete, planarEdges, crossingConstrainedEdges);
        }


        private Vertex MinAdjacenciesNeighbor(Vertex vertex, Set<Vertex> vset) {
            if (vertex == null)
                return MinDegreeVertex(vset);

            Vertex curBest = null;
            int minAdj = Int32.MaxValue;

            foreach (Edge edge in vertex.Edges) {
                Vertex adjacent = edge.GetOtherEnd(vertex);
                if (!vset.Contains(adjacent))
                    continue;

                int adjAdjacencies = CountAdjacencies(adjacent, vset);
                if (adjAdjacencies < minAdj) {
                    minAdj = adjAdjacencies;
                    curBest = adjacent;
                }
            }

            return curBest == null ? MinDegreeVertex(vset) : curBest;
        }

        private Vertex MinDegreeVertex(Set<Vertex> vset) {
            int minDegree = Int32.MaxValue;
            Vertex minVertex = null;
            foreach (Vertex candidate in vset) {
                if (candidate.Degree < minDegree) {
                    minVertex = candidate;
                    minDegree = candidate.Degree;
                }
            }

            return minVertex;
        }

        private int CountAdjacencies(Vertex vertex, Set<Vertex> vset) {
            int res = 0;

            foreach (Edge edge in vertex.Edges) {
                if (vset.Contains(edge.GetOtherEnd(vertex)))
                    res++;
            }
            return res;
        }

        /// <summary>
        /// Returns a planar embedding of a graph in which a given set of vertices lie on the same face.
        /// </summary>
        /// <param name="faceVertices"> The set of vertices that need to be embedded on the same face.</param>
        /// <returns>A planar embedding of the graph in which the specified set of vertices lie on the same face if such an embedding exists, otherwise - null.</returns>  
        public Embedding EmbedOnSameFace(IList<Vertex> faceVertices) {
            if (faceVertices.Count < 2)
                return GetPlanarEmbedding();

            Vertex newVertex = AddVertex();
            List<Edge> newEdges = new List<Edge>();
            foreach (Vertex v in faceVertices) {
                Edge edge = AddEdge(newVertex, v);
                newEdges.Add(edge);
            }

            Graph planarCopy = Planarize(null, newEdges);
            planarCopy.CreateReverseMaps();

            Embedding embedding = planarCopy.GetPlanarEmbedding();
            RemoveVertex(newVertex);

            Vertex copyNewVertex = planarCopy.vertexOrigToCopyMap[newVertex];
            embedding.Remove(copyNewVertex);

            return new Embedding(embedding, planarCopy.vertexCopyToOrigMap, planarCopy.edgeCopyToOrigMap);
        }

        /// <summary>
        /// Planarizes a non-planar graph.
        /// </summary>
        /// <returns> The planarized graph.</returns>
        public Graph Planarize(Dictionary<Edge, List<Edge>> edgeToDummyEdgesMap) {
            return Planarize(edgeToDummyEdgesMap, null);
        }

        /// <summary>
        /// Planarizes a non-planar graph.
        /// </summary>
        /// <returns> The planarized graph.</returns>
        public Graph Planarize(Dictionary<Edge, List<Edge>> edgeToDummyEdgesMap, IEnumerable<Edge> crossingConstrainedEdges) {

            if (crossingConstrainedEdges != null) {
                foreach (Edge edge in edges)
                    edge.Weight = 1;

                foreach (Edge edge in crossingConstrainedEdges)
                    edge.Weight = edges.Count * 1000;
            }

            Dictionary<Edge, BinaryTree<Edge>.Node> dummyEdgeToTreeNode = new Dictionary<Edge, BinaryTree<Edge>.Node>();
            Dictionary<Edge, BinaryTree<Edge>> edgeTrees = new Dictionary<Edge, BinaryTree<Edge>>();

            Set<Edge> edgesToMakePlanar = new Set<Edge>();

            Graph planarCopy = FindPlanarSubgraph(edgesToMakePlanar, crossingConstrainedEdges);

            if (edgesToMakePlanar.Count == 0)
                return planarCopy;

            DualGraph dual = planarCopy.GetDualGraph(true);

            // start adding back edges, that were removed during subgraph creation
            foreach (Edge edge in edgesToMakePlanar) {
                Vertex u = planarCopy.vertexOrigToCopyMap[edge.Origin];
                Vertex v = planarCopy.vertexOrigToCopyMap[edge.Destination];

                List<Face> incidentFacesU = dual.GetIncidentFaces(u);
                List<Face> incidentFacesV = dual.GetIncidentFaces(v);

                Set<Vertex> verticesU = dual.GetFaceVertices(incidentFacesU);
                Set<Vertex> verticesV = dual.GetFaceVertices(incidentFacesV);

                List<Edge> edgesToDelete = new List<Edge>();    // a list containing the edges that will be deleted and will be split into a list of dummy edges
                List<Edge> dummyEdges = new List<Edge>();
                List<Vertex> crossVertices = new List<Vertex>(); // a list of dummy edge ends

                // find minimum distance path between the two vertices
                crossVertices.Add(u);
                List<Vertex> path;
                if (crossingConstrainedEdges == null)
                    path = dual.FindShortestPath(verticesU, verticesV);
                else
                    path = dual.FindShortestWeightedPath(verticesU, verticesV);

                // "cross" all the edges in the faces that constitute the min distance path
                for (int i = 0; i < path.Count - 1; i++) {
                    Face orig = dual.vertexToFaceMap[path[i]];
                    Face dest = dual.vertexToFaceMap[path[i + 1]];

                    Edge edgeToCross = crossingConstrainedEdges == null ?
                        dual.GetCommonEdge(orig, dest) :
                        dual.GetCommonEdgeMinWeight(orig, dest);
                    edgesToDelete.Add(edgeToCross);

                    BinaryTree<Edge>.Node splitTraceNode = null;

                    // create a binary tree for representing all dummy edges split edges, that should be deleted at the end
                    if (dummyEdgeToTreeNode.ContainsKey(edgeToCross)) {
                        splitTraceNode = dummyEdgeToTreeNode[edgeToCross];
                    }
                    else {
                        BinaryTree<Edge> tree = new BinaryTree<Edge>(edgeToCross);
                        dummyEdgeToTreeNode[edgeToCross] = splitTraceNode = tree.Root;

                        if (!edgeToCross.temporary)
                            edgeTrees[edgeToCross] = tree;
                    }

                    // split all original edges, that are intersected, by adding a vertex in the middle of each
                    Vertex splitter = planarCopy.SplitEdge(edgeToCross);
                    crossVertices.Add(splitter);

                    // add all split edges to the map that are not of dummy origin, to the respictive node
                    if (splitTraceNode != null) {
                        splitTraceNode.AddChildren(splitter.InEdges[0], splitter.OutEdges[0]);
                        dummyEdgeToTreeNode[splitter.InEdges[0]] = splitTraceNode.Left;
                        dummyEdgeToTreeNode[splitter.OutEdges[0]] = splitTraceNode.Right;
                    }
                }
                crossVertices.Add(v);

                // create a new edge between two vertices: one is in the first face and the other one is in the last face of the shortest path
                // "replace" all edges that are incident to the second face with the path with this new edge
                for (int i = 0; i < crossVertices.Count - 1; i++) {
                    Edge newEdge = planarCopy.AddEdge(crossVertices[i], crossVertices[i + 1]);
                    newEdge.temporary = true;
                    dummyEdges.Add(newEdge);
                }

                for (int i = 0; i < edgesToDelete.Count; i++) {
                    Edge edge2Repl = edgesToDelete[i];
                    Vertex newEnd = crossVertices[i + 1];

                    dual.ReplaceEdge(edge2Repl, newEnd);
                }

                // split the first and the last face of the shortest path
                for (int i = 0; i < dummyEdges.Count; i++) {
                    dual.SplitFace(dual.vertexToFaceMap[path[i]], dummyEdges[i]);
                }

                if (edgeToDummyEdgesMap != null)
                    edgeToDummyEdgesMap[edge] = dummyEdges;

                dual.SetItemIndices();
            }

            if (edgeToDummyEdgesMap != null) {
                // add all original graph edges to the containing map (needed e.g. during st-planarization)
                foreach (KeyValuePair<Edge, BinaryTree<Edge>> pair in edgeTrees)
                    edgeToDummyEdgesMap[planarCopy.edgeCopyToOrigMap[pair.Key]] = pair.Value.GetLeaves();

                // assign to each original edge the dummy edges its causal vertices have been split into
                foreach (Edge edge in edgesToMakePlanar) {
                    List<Edge> mapValue = new List<Edge>(edgeToDummyEdgesMap[edge]);
                    edgeToDummyEdgesMap[edge].Clear();

                    foreach (Edge dummyEdge in mapValue) {
                        if (dummyEdgeToTreeNode.ContainsKey(dummyEdge))
                            edgeToDummyEdgesMap[edge].AddRange(dummyEdgeToTreeNode[dummyEdge].GetLeaves());
                        else
                            edgeToDummyEdgesMap[edge].Add(dummyEdge);
                    }
                }
            }

            return planarCopy;
        }

        public void RemoveEdge(Edge e) {
            Vertex origin = e.Origin;
            Vertex dest = e.Destination;

            origin.Edges.Remove(e);
            origin.OutEdges.Remove(e);

            dest.Edges.Remove(e);
            dest.InEdges.Remove(e);

            edges.Remove(e);
        }

        public void RemoveVertex(Vertex v) {
            List<Edge> edges = new List<Edge>(v.Edges);

            foreach (Edge e in edges)
                RemoveEdge(e);

            vertices.Remove(v);
        }

        internal Vertex SplitEdge(Edge e) {
            Vertex origin = e.Origin;
            Vertex dest = e.Destination;
            RemoveEdge(e);

            Vertex splitVertex = new Vertex();
            vertices.Add(splitVertex);

            Edge newEdge1 = AddEdge(origin, splitVertex);
            newEdge1.temporary = true;
            Edge newEdge2 = AddEdge(splitVertex, dest);
            newEdge2.temporary = true;

            splitVertex.index = vertices.Count - 1;

            return splitVertex;
        }

        class CostComparer : IComparer<Vertex> {
            private Dictionary<Vertex, float> distances;

            public CostComparer(Dictionary<Vertex, float> distances) {
                this.distances = distances;
            }

            #region IComparer<Vertex> Members

            public int Compare(Vertex x, Vertex y) {
                return distances[x].CompareTo(distances[y]);
            }

            #endregion
        }


        class PathToSinkComparer : IComparer<Vertex> {
            private HierarchicalEmbedding embedding;

            public PathToSinkComparer(HierarchicalEmbedding embedding) {
                this.embedding = embedding;
            }

            #region IComparer<Vertex> Members

            public int Compare(Vertex v1, Vertex v2) {

                Dictionary<int, Edge> frontier = new Dictionary<int, Edge>();

                Vertex cur = v1;
                while (cur.OutEdges.Count > 0) {
                    Edge p = cur.OutEdges[0];
                    frontier[p.Destination.layer] = p;

                    cur = p.Destination;
                }

                cur = v2;
                while (cur.OutEdges.Count > 0) {
                    Edge p = cur.OutEdges[0];
                    cur = p.Destination;

                    if (frontier.ContainsKey(cur.layer)) {

                        Vertex v14 = frontier[cur.layer].Destination;

                        if (cur != v14) {

                            int i1 = embedding.Layers[cur.layer].IndexOf(v14);
                            int i2 = embedding.Layers[cur.layer].IndexOf(cur);
                            return i1.CompareTo(i2);
                        }
                        else {

                            int i1 = cur.InEdges.IndexOf(frontier[cur.layer]);
                            int i2 = cur.InEdges.IndexOf(p);

                            return i1.CompareTo(i2);
                        }
                    }
                }

                return 0;
            }

            #endregion
        }


        class CircularOrderComparer : Comparer<Vertex> {
            int originIndex;
            Dictionary<Vertex, int> circularOrder = new Dictionary<Vertex, int>();

            public CircularOrderComparer(List<Vertex> order, Vertex origin) {
                for (int i = 0; i < order.Count; i++) {
                    Vertex v = order[i];
                    circularOrder[v] = i;
                    if (v == origin)
                        originIndex = origin.index;
                }
            }

            public override int Compare(Vertex x, Vertex y) {
                int delta1 = (circularOrder[x] - originIndex) % circularOrder.Count;
                if (delta1 < 0)
                    delta1 += circularOrder.Count;

                int delta2 = (circularOrder[y] - originIndex) % circularOrder.Count;
                if (delta2 < 0)
                    delta2 += circularOrder.Count;

                return delta1.CompareTo(delta2);
            }
        }


        class DistanceToVertexComparer : IComparer<Vertex> {
            Vertex pivot;
            int[,] shortestPathLengths;

            public DistanceToVertexComparer(Vertex pivot, int[,] shortestPathLengths) {
                this.pivot = pivot;
                this.shortestPathLengths = shortestPathLengths;
            }

            #region IComparer<Vertex> Members

            public int Compare(Vertex v1, Vertex v2) {
                int d1 = shortestPathLengths[pivot.index, v1.index];
                int d2 = shortestPathLengths[pivot.index, v2.index];

                bool cut1 = d1 == -1 && v1.index % 2 == 0;
                bool cut2 = d2 == -1 && v2.index % 2 == 0;

                if (cut1 && cut2) return 0;
                else if (cut1) return 1;
                else if (cut2) return -1;
                else return d1.CompareTo(d2);

            }
            #endregion
        }


        /// <summary>
        /// Returns the shortest path between two vertices of an unweighted, connected graph.
        /// </summary>
        /// <param name="v1">The starting vertex of the path.</param>
        /// <param name="v2">The ending vertex of the path.</param>
        /// <returns> The shortest path between the starting and the ending vertices provided.</returns>
        public List<Vertex> FindShortestPath(Vertex v1, Vertex v2) {
            List<Vertex> path = new List<Vertex>();

            bool[] markedVertices = CreateBoolArray(vertices.Count);
            int[] searchTree = CreateIdArray(vertices.Count, -1);

            SetItemIndices();

            for (int i = 0; i < vertices.Count; i++) {
                if (!markedVertices[i])
                    FindShortestPathBfs(new Edge(v1, v1), v2, markedVertices, searchTree, path);
            }

            path.Reverse();
            return path;
        }

        public List<Vertex> FindShortestPath(Vertex v1, Set<Vertex> destSet) {
            List<Vertex> path = new List<Vertex>();

            bool[] markedVertices = CreateBoolArray(vertices.Count);
            int[] searchTree = CreateIdArray(vertices.Count, -1);

            SetItemIndices();

            for (int i = 0; i < vertices.Count; i++) {
                if (!markedVertices[i])
                    FindShortestPathBfs(new Edge(v1, v1), destSet, markedVertices, searchTree, path);
            }

            path.Reverse();
            return path;
        }

        public List<Vertex> FindShortestPath(Set<Vertex> originSet, Set<Vertex> destSet) {
            List<Vertex> minPath = null;
            foreach (Vertex v1 in originSet) {
                List<Vertex> path = FindShortestPath(v1, destSet);

                if (minPath == null)
                    minPath = path;

                minPath = minPath.Count > path.Count ? path : minPath;
            }

            return minPath;
        }

        private void FindShortestPathBfs(Edge e, Vertex dest, bool[] mark, int[] searchTree, List<Vertex> path) {
            Queue<Edge> edges = new Queue<Edge>();

            edges.Enqueue(e);
            mark[e.Destination.index] = true;

            while (edges.Count > 0) {
                e = edges.Dequeue();
                Vertex curVertex = e.Origin;
                Vertex curAdj = e.Destination;

                searchTree[curAdj.index] = curVertex.index;

                if (curAdj == dest) {
                    int curId = curAdj.index;
                    while (true) {
                        path.Add(vertices[curId]);

                        int parId = searchTree[curId];
                        if (curId == parId)
                            break;

                        curId = parId;
                    }

                    return;
                }

                foreach (Edge adjEdge in e.Destination.Edges) {
                    Vertex adjAdj = adjEdge.GetOtherEnd(curAdj);

                    if (!mark[adjAdj.index]) {
                        edges.Enqueue(new Edge(curAdj, adjAdj));
                        mark[adjAdj.index] = true;
                    }
                }
            }
        }

        private void FindShortestPathBfs(Edge e, Set<Vertex> dest, bool[] mark, int[] searchTree, List<Vertex> path) {
            Queue<Edge> edges = new Queue<Edge>();

            edges.Enqueue(e);
            mark[e.Destination.index] = true;

            while (edges.Count > 0) {
                e = edges.Dequeue();
                Vertex curVertex = e.Origin;
                Vertex curAdj = e.Destination;

                searchTree[curAdj.index] = curVertex.index;

                if (dest.Contains(curAdj)) {
                    int curId = curAdj.index;
                    while (true) {
                        path.Add(vertices[curId]);

                        int parId = searchTree[curId];
                        if (curId == parId)
                            break;

                        curId = parId;
                    }

                    return;
                }

                foreach (Edge adjEdge in e.Destination.Edges) {
                    Vertex adjAdj = adjEdge.GetOtherEnd(curAdj);

                    if (!mark[adjAdj.index]) {
                        edges.Enqueue(new Edge(curAdj, adjAdj));
                        mark[adjAdj.index] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the vertices that lie on the path of minimum weight between two given sets.
        /// </summary>
        /// <param name="originSet">The sources.</param>
        /// <param name="destSet">The sinks.</param>
        /// <returns> The vertices that lie on the path of minimum weight between two sets.</returns>
        public List<Vertex> FindShortestWeightedPath(Set<Vertex> originSet, Set<Vertex> destSet) {
            List<Vertex> minPath = null;
            double minWeight = double.MaxValue;
            foreach (Vertex origin in originSet) {
                double localMinW;
                List<Vertex> path = FindShortestWeightedPath(origin, destSet, out localMinW);

                if (localMinW < minWeight) {
                    minPath = path;
                    minWeight = localMinW;
                }
            }

            return minPath;
        }

        /// <summary>
        /// Returns the vertices that lie on the path of minimum weight between two given vertices.
        /// </summary>
        /// <param name="origin">The source.</param>
        /// <param name="destination">The sink.</param>
        /// <returns> The vertices that lie on the path of minimum weight between the source and the sink.</returns>
        public List<Vertex> FindShortestWeightedPath(Vertex origin, Vertex destination, out double minWeigth) {
            Set<Vertex> destSet = new Set<Vertex>();
            destSet.Add(destination);
            return FindShortestWeightedPath(origin, destSet, out minWeigth);
        }

        public List<Vertex> FindShortestWeightedPath(Vertex origin, Set<Vertex> destSet, out double minWeigth) {

            SetItemIndices();

            int vertexCount = vertices.Count;

            double[] distTo = new double[vertexCount];
            Edge[] edgeTo = new Edge[vertexCount];

            for (int i = 0; i < vertexCount; i++)
                distTo[i] = Double.MaxValue;

            PriorityQueue potentials = new PriorityQueue(vertexCount, distTo);

            for (int i = 0; i < vertexCount; i++)
                potentials.Insert(i);

            distTo[origin.index] = 0;
            potentials.Lower(origin.index);

            while (!potentials.Empty()) {
                int fromIndex = potentials.GetMin();

                if (fromIndex != origin.index && edgeTo[fromIndex] == null)
                    break;

                foreach (Edge edge in vertices[fromIndex].Edges) {
                    int toIndex = edge.GetOtherEnd(vertices[fromIndex]).index;

                    double newDist = distTo[fromIndex] + edge.Weight;
                    if (newDist < distTo[toIndex]) {
                        distTo[toIndex] = newDist;
                        potentials.Lower(toIndex);
                        edgeTo[toIndex] = edge;
                    }
                }
            }

            minWeigth = double.MaxValue;
            Vertex end = null;

            foreach (Vertex v in destSet) {
                if (distTo[v.index] < minWeigth) {
                    end = v;
                    minWeigth = distTo[v.index];
                }
            }

            List<Vertex> result = new List<Vertex>();
            result.Add(end);
            do {
                end = edgeTo[end.index].GetOtherEnd(end);
                result.Add(end);
            } while (end != origin);

            result.Reverse();

            return result;
        }

        public List<Vertex> MinWeightPathOrNegativeCycle(Vertex start, Vertex end) {
            // a variable labeling algorithm with a queue

            List<Vertex> path = new List<Vertex>();
            float maxWeight = float.MinValue;

            //Find the edge with maximum weight (used later)
            foreach (Edge edge in edges)
                maxWeight = Math.Max(maxWeight, Math.Abs(edge.Weight));

            Dictionary<Vertex, float> distances = new Dictionary<Vertex, float>();
            Dictionary<Vertex, Vertex> pred = new Dictionary<Vertex, Vertex>();

            //Init
            foreach (Vertex v in vertices)
                distances[v] = float.PositiveInfinity;
            distances[start] = 0;
            pred[start] = null;

            //Process
            Queue<Vertex> queue = new Queue<Vertex>();
            queue.Enqueue(start);

            while (queue.Count > 0) {
                Vertex current = queue.Dequeue();

                foreach (Edge edge in current.OutEdges) {

                    Vertex neighboor = edge.Destination;

                    //Relaxation
                    if (distances[neighboor] > distances[current] + edge.Weight) {
                        distances[neighboor] = distances[current] + edge.Weight;
                        pred[neighboor] = current;

                        if (!queue.Contains(neighboor))
                            queue.Enqueue(neighboor);

                        //Negative link detection
                        if (distances[neighboor] < -vertices.Count * maxWeight) {
                            while (true) {
                                path.Add(neighboor);
                                neighboor = pred[neighboor];

                                //Negative cycle identification
                                if (neighboor == path[0]) {
                                    path.Reverse();
                                    return path;
                                }
                            }
                        }
                    }
                }
            }

            //No negative link found - return a path from end to start
            if (!pred.ContainsKey(end))
                return null;

            do {
                path.Add(end);
                end = pred[end];
            } while (end != start);

            path.Add(start);
            path.Reverse();

            return path;
        }

        private Vertex PopMin(Set<Vertex> nonOptimal, Dictionary<Vertex, float> distances) {
            float min = float.MaxValue;
            Vertex minimalDist = null;

            //Descending part of the algorithm - find the vertex with the minimal distance
            foreach (Vertex vertex in nonOptimal) {
                if ((bool)vertex.Traits[NetworkFlowTraits.NegativeLinks]) {
                    minimalDist = vertex;
                    break;
                }

                if (distances[vertex] < min) {
                    min = distances[vertex];
                    minimalDist = vertex;
                }
            }

            nonOptimal.Remove(minimalDist);
            return minimalDist;
        }

        public List<Edge> MinCostPathOrNegativeCycle(Vertex start, Vertex end) {
            // a variable labeling algorithm with a queue

            List<Edge> path = new List<Edge>();

            Dictionary<Vertex, float> distances = new Dictionary<Vertex, float>();
            Dictionary<Vertex, Edge> predEdge = new Dictionary<Vertex, Edge>();

            // init
            foreach (Vertex v in vertices) {
                distances[v] = float.PositiveInfinity;
                v.Traits[NetworkFlowTraits.Enqueued] = false;
                v.Traits[NetworkFlowTraits.Passes] = 0;
            }

            int maxCost = Int32.MinValue;
            int negativeCostEdgesCount = 0;

            // max cost is used to decide when the first inequality becomes valid
            foreach (Edge edge in edges) {
                if (!edge.temporary) {
                    maxCost = Math.Max(maxCost, Math.Abs(edge.Cost));
                    if (edge.Cost < 0) {
                        negativeCostEdgesCount++;
                    }
                }
            }

            int j = Math.Min(negativeCostEdgesCount, vertices.Count);

            distances[start] = 0;
            predEdge[start] = null;

            Queue<Vertex> traverse = new Queue<Vertex>();
            traverse.Enqueue(start);
            start.Traits[NetworkFlowTraits.Enqueued] = true;

            while (traverse.Count > 0) {
                Vertex current = traverse.Dequeue();
                current.Traits[NetworkFlowTraits.Enqueued] = false;
                int passes = (int)current.Traits[NetworkFlowTraits.Passes] + 1;
                current.Traits[NetworkFlowTraits.Passes] = passes;

                foreach (Edge edge in current.OutEdges) {
                    Vertex neighbor = edge.Destination;

                    if (distances[neighbor] > distances[current] + edge.Cost) {
                        distances[neighbor] = distances[current] + edge.Cost;
                        predEdge[neighbor] = edge;

                        if (!(bool)neighbor.Traits[NetworkFlowTraits.Enqueued]) {
                            traverse.Enqueue(neighbor);
                            neighbor.Traits[NetworkFlowTraits.Enqueued] = true;
                        }

                        // check for negative links and cycles
                        if (passes >= vertices.Count || distances[neighbor] < -j * maxCost) {
                            while (true) {
                                Edge predE = predEdge[neighbor];
                                int pos = path.IndexOf(predE);
                                path.Add(predE);

                                neighbor = predE.Origin;
                                if (pos > -1) {
                                    path.RemoveRange(0, pos + 1);
                                    path.Reverse();
                                    return path;
                                }
                            }
                        }
                    }
                }
            }

            if (!predEdge.ContainsKey(end))
                return null;

            // return path
            do {
                path.Add(predEdge[end]);
                end = predEdge[end].Origin;
            } while (end != start);

            path.Reverse();
            return path;
        }

        public DualGraph GetDualGraph(bool cacheIncidentFaces) {
            Embedding embedding = GetPlanarEmbedding();
            return new DualGraph(this, embedding, cacheIncidentFaces);
        }

        public DualGraph GetDualGraph(Embedding embedding, Vertex s, Vertex t) {
            return new DualGraph(this, embedding, s, t);
        }

        public int[] TopologicalSort() {
            SetItemIndices();

            searchCounter = 0;
            postCounter = 0;

            int[] postOrder = CreateIdArray(vertices.Count, -1);
            int[] topologicalOrder = CreateIdArray(vertices.Count, -1);
            searchOrder = CreateIdArray(vertices.Count, -1);

            for (int i = 0; i < vertices.Count; i++) {
                if (searchOrder[i] == -1) {
                    bool res = TopologicalSortDfs(postOrder, topologicalOrder, i);
                    if (!res)
                        return null;
                }
            }

            Array.Reverse(topologicalOrder);
            return topologicalOrder;
        }

        public bool IsAcyclic() {
            return TopologicalSort() != null;
        }

        private bool TopologicalSortDfs(int[] postOrder, int[] topologicalOrder, int dest) {
            Vertex vertex = vertices[dest];

            searchOrder[dest] = searchCounter++;

            foreach (Edge edge in vertex.OutEdges) {
                int adjId = edge.Destination.index;

                if (searchOrder[adjId] == -1) {
                    bool dfs = TopologicalSortDfs(postOrder, topologicalOrder, adjId);

                    if (!dfs)
                        return false;
                }
                else if (postOrder[adjId] == -1) {
                    return false;
                }
            }

            topologicalOrder[postCounter] = dest;
            postOrder[dest] = postCounter++;

            return true;
        }

        public float[] GetWeightedTopologicalNumbering() {
            return GetWeightedTopologicalNumbering(0);
        }

        public float[] GetWeightedTopologicalNumbering(float minNumber) {
            int[] topologicalOrder = TopologicalSort();
            return GetWeightedTopologicalNumbering(topologicalOrder, minNumber);
        }

        public float[] GetWeightedTopologicalNumbering(int[] tsort, float minNumber) {
            if (tsort == null)
                return null;

            float[] numbering = CreateFloatArray(vertices.Count, minNumber);
            for (int i = 0; i < vertices.Count; i++) {
                Vertex vertex = vertices[tsort[i]];
                foreach (Edge edge in vertex.OutEdges)
                    if (numbering[vertex.index] + edge.Weight > numbering[edge.Destination.index])
                        numbering[edge.Destination.index] = numbering[vertex.index] + edge.Weight;
            }

            return numbering;
        }

        public int[] OptimalTopologicalNumbering() {
            int[] topologicalOrder = TopologicalSort();
            return OptimalTopologicalNumbering(topologicalOrder);
        }

        public int[] OptimalTopologicalNumbering(int[] tsort) {
            if (tsort == null)
                return null;

            int[] numbering = CreateIdArray(vertices.Count, 0);
            for (int i = 0; i < vertices.Count; i++) {
                Vertex vertex = vertices[tsort[i]];
                foreach (Edge edge in vertex.OutEdges)
                    if (numbering[vertex.index] + 1 > numbering[edge.Destination.index])
                        numbering[edge.Destination.index] = numbering[vertex.index] + 1;
            }

            return numbering;
        }

        public Dictionary<Vertex, Graph> SplitToMaxDegree(int maxDegree) {
            List<Vertex> expandVertices = new List<Vertex>();

            foreach (Vertex v in vertices) {
                if (v.Degree > maxDegree)
                    expandVertices.Add(v);
            }

            Dictionary<Vertex, Graph> expansions = new Dictionary<Vertex, Graph>();
            foreach (Vertex v in expandVertices)
                expansions[v] = SplitToMaxDegree(v, maxDegree);

            return expansions;
        }

        public Dictionary<Vertex, Graph> SplitToMaxDegree(int maxDegree, Embedding embedding) {
            List<Vertex> expandVertices = new List<Vertex>();

            foreach (Vertex v in vertices) {
                if (v.Degree > maxDegree)
                    expandVertices.Add(v);
            }

            Dictionary<Vertex, Graph> expansions = new Dictionary<Vertex, Graph>();
            foreach (Vertex v in expandVertices)
                expansions[v] = SplitToMaxDegree(v, maxDegree, embedding);

            return expansions;
        }

        public Graph SplitToMaxDegree(Vertex vertex, int maxDegree, Embedding embedding) {
            int newVerticesCount = (vertex.Degree + 1) / 2;

            Vertex[] newVertices = new Vertex[newVerticesCount];
            newVertices[0] = vertex;

            for (int i = 1; i < newVerticesCount; i++) {
                Vertex newVertex = new Vertex();
                newVertices[i] = newVertex;

                vertices.Add(newVertex);
            }

            List<Edge> edges = new List<Edge>(embedding[vertex]);

            for (int i = 2; i < edges.Count; i++) {
                Edge edge = edges[i];

                if (edge.Origin == vertex)
                    edge.ChangeOrigin(newVertices[i / 2]);

                else if (edge.Destination == vertex)
                    edge.ChangeDestination(newVertices[i / 2]);
            }

            Graph expandedGraph = new Graph();
            expandedGraph.vertices.AddRange(newVertices);
            for (int i = 0; i < newVertices.Length; i++) {
                Edge newEdge = AddEdge(newVertices[i], newVertices[(i + 1) % newVertices.Length]);
                newEdge.temporary = true;

                expandedGraph.Edges.Add(newEdge);
            }

            return expandedGraph;
        }

        public Graph SplitToMaxDegree(Vertex vertex, int maxDegree) {
            int newVerticesCount = (vertex.Degree + 1) / 2;

            Vertex[] newVertices = new Vertex[newVerticesCount];
            newVertices[0] = vertex;

            for (int i = 1; i < newVerticesCount; i++) {
                Vertex newVertex = new Vertex();
                newVertices[i] = newVertex;

                vertices.Add(newVertex);
            }

            List<Edge> edges = new List<Edge>(vertex.Edges);

            for (int i = 2; i < edges.Count; i++) {
                Edge edge = edges[i];

                if (edge.Origin == vertex)
                    edge.ChangeOrigin(newVertices[i / 2]);

                else if (edge.Destination == vertex)
                    edge.ChangeDestination(newVertices[i / 2]);
            }

            Graph expandedGraph = new Graph();
            expandedGraph.vertices.AddRange(newVertices);
            for (int i = 0; i < newVertices.Length; i++) {
                Edge newEdge = AddEdge(newVertices[i], newVertices[(i + 1) % newVertices.Length]);
                newEdge.temporary = true;

                expandedGraph.Edges.Add(newEdge);
            }

            return expandedGraph;
        }

        private class BranchWeightComparer : IComparer<Vertex> {
            private Dictionary<Vertex, float> branchWeights;

            public BranchWeightComparer(Dictionary<Vertex, float> branchWeights) {
                this.branchWeights = branchWeights;
            }

            #region IComparer<Vertex> Members

            public int Compare(Vertex v1, Vertex v2) {
                float bw1 = branchWeights[v1];
                float bw2 = branchWeights[v2];

                return bw1.CompareTo(bw2);
            }

            #endregion
        }

        /// <summary>
        /// Topologically sorts (from sources to sinks) the vertices of a directed acyclic graph. This method may change the directions of some edges to achieve this.
        /// </summary>
        /// <returns>
        /// A list of edges that were changed.
        /// </returns>
        public List<Edge> MakeAcyclic() {
            if (vertices.Count <= 1 || edges.Count <= 1)
                return new List<Edge>();

            if (vertices.Count == 2) {
                List<Edge> result = new List<Edge>();
                Edge e = edges[0];
                e.Reverse();
                result.Add(e);
                
                return result;
            }

            Graph copy = new Graph(this, true);

            int n = vertices.Count;
            Dictionary<int, List<Vertex>> vertexBuckets = new Dictionary<int, List<Vertex>>();

            foreach (Vertex vertex in copy.Vertices)
                AddVertexToBucket(vertex, n, vertexBuckets);

            List<Vertex> verticesFromTheFront = new List<Vertex>();
            List<Vertex> verticesFromTheBack = new List<Vertex>();

            while (copy.Vertices.Count > 0) {
                // collect the vertices from bucket 2 - n
                if (vertexBuckets.ContainsKey(2 - n)) {
                    List<Vertex> sinks = vertexBuckets[2 - n];

                    while (sinks.Count > 0) {
                        Vertex sink = sinks[sinks.Count - 1];
                        sinks.RemoveAt(sinks.Count - 1);

                        foreach (Edge edge in sink.Edges) {
                            Vertex other = edge.GetOtherEnd(sink);
                            int otherBucket = GetBucket(other, n);
                            vertexBuckets[otherBucket].Remove(other);

                            other.RemoveEdge(edge);
                            AddVertexToBucket(other, n, vertexBuckets);
                        }

                        copy.Vertices.Remove(sink);
                        verticesFromTheBack.Insert(0, sink);
                    }
                }

                // collect the vertices from bucket n - 2
                if (vertexBuckets.ContainsKey(n - 2)) {
                    List<Vertex> sources = vertexBuckets[n - 2];

                    while (sources.Count > 0) {
                        Vertex source = sources[sources.Count - 1];
                        sources.RemoveAt(sources.Count - 1);

                        foreach (Edge edge in source.Edges) {
                            Vertex other = edge.GetOtherEnd(source);
                            int otherBucket = GetBucket(other, n);
                            vertexBuckets[otherBucket].Remove(other);

                            other.RemoveEdge(edge);
                            AddVertexToBucket(other, n, vertexBuckets);
                        }

                        copy.Vertices.Remove(source);
                        verticesFromTheFront.Add(source);
                    }
                }

                // collect any other vertex
                if (copy.Vertices.Count > 0) {
                    for (int i = n - 3; i > 2 - n; i--) {

                        if (vertexBuckets.ContainsKey(i) && vertexBuckets[i].Count > 0) {
                            List<Vertex> vertices = vertexBuckets[i];
                            Vertex vertex = vertices[vertices.Count - 1];
                            vertices.RemoveAt(vertices.Count - 1);

                            foreach (Edge edge in vertex.Edges) {
                                Vertex other = edge.GetOtherEnd(vertex);
                                int otherBucket = GetBucket(other, n);
                                vertexBuckets[otherBucket].Remove(other);

                                other.RemoveEdge(edge);
                                AddVertexToBucket(other, n, vertexBuckets);
                            }

                            copy.Vertices.Remove(vertex);
                            verticesFromTheFront.Add(vertex);

                            break;
                        }
                    }
                }
            }

            verticesFromTheFront.AddRange(verticesFromTheBack);

            Dictionary<Vertex, int> indexOfVertexInTopologicalOrder = new Dictionary<Vertex, int>();
            for (int i = 0; i < vertices.Count; i++)
                indexOfVertexInTopologicalOrder[copy.vertexCopyToOrigMap[verticesFromTheFront[i]]] = i;

            List<Edge> res = new List<Edge>();
            foreach (Edge e in edges) {
                if (indexOfVertexInTopologicalOrder[e.Origin] > indexOfVertexInTopologicalOrder[e.Destination]) {
                    e.Reverse();
                    res.Add(e);
                }
            }

            return res;
        }

        private int GetBucket(Vertex vertex, int n) {
            if (vertex.OutEdges.Count == 0)
                return 2 - n;
            if (vertex.InEdges.Count == 0)
                return n - 2;

            return vertex.OutEdges.Count - vertex.InEdges.Count;
        }

        private void AddVertexToBucket(Vertex vertex, int n, Dictionary<int, List<Vertex>> vertexBuckets) {
            int bucket = GetBucket(vertex, n);
            if (!vertexBuckets.ContainsKey(bucket))
                vertexBuckets[bucket] = new List<Vertex>();

            vertexBuckets[bucket].Add(vertex);
        }

        public Set<Edge> Triangulate() {
            Set<Edge> addedEdges = new Set<Edge>();

            DualGraph dual = GetDualGraph(false);

            foreach (Face face in dual.faces) {
                while (face.Edges.Count > 3) {

                    Vertex v1 = face.Edges[0].Origin;
                    bool directEdge = v1.AdjacentTo(face.Edges[1].Destination);

                    if (directEdge) {
                        Vertex v2 = face.Edges[1].Origin;
                        Vertex v3 = face.Edges[2].Destination;

                        Edge edge = AddEdge(v2, v3);
                        addedEdges.Add(edge);

                        face.Edges.RemoveAt(1);
                        face.Edges.RemoveAt(1);

                        face.Edges.Insert(1, edge);
                    }
                    else {
                        Edge edge = AddEdge(v1, face.Edges[1].Destination);
                        addedEdges.Add(edge);

                        face.Edges.RemoveAt(0);
                        face.Edges.RemoveAt(0);

                        face.Edges.Insert(0, edge);
                    }
                }
            }

            return addedEdges;
        }

        public List<Vertex> GetCanonicalOrder() {
            List<Vertex> result = new List<Vertex>();

            Graph copy = new Graph(this, true);
            DualGraph dual = copy.GetDualGraph(true);

            Set<Vertex> referenceFace = dual.Faces[0].GetVertices();
            Set<Vertex> activeSet = new Set<Vertex>(referenceFace.Keys);

            Debug.Assert(activeSet.Count == 3);

            Vertex next = activeSet.First;

            do {
                foreach (Edge edge in next.Edges) {
                    Vertex other = edge.GetOtherEnd(next);
                    activeSet.Add(other);
                }

                activeSet.Remove(next);
                copy.RemoveVertex(next);
                result.Add(next);

                foreach (Vertex vertex in activeSet) {
                    if (referenceFace.Contains(vertex))
                        continue;

                    int contactCount = 0;

                    foreach (Vertex v in activeSet) {
                        if (v.AdjacentTo(vertex))
                            contactCount++;
                    }

                    if (contactCount != 2)
                        continue;

                    next = vertex;
                    break;
                }

            } while (activeSet.Count > 2);

            foreach (Vertex vertex in activeSet)
                result.Add(vertex);

            result.Reverse();

            for (int i = 0; i < result.Count; i++)
                result[i] = copy.vertexCopyToOrigMap[result[i]];

            return result;
        }

        //Replaces each edge that goes more than one layer forward with a path of 1-layer-gap edges. Returns a dictionary of
        //Origingal Edge->a list of edges it was replaced with
        public Dictionary<Edge, List<Edge>> MakeProperHierarchical() {
            List<Edge> edgesToExpand = new List<Edge>();

            foreach (Edge edge in edges) {
                int diff = edge.Destination.layer - edge.Origin.layer;

                if (diff < 1)
                    throw new Exception("Not a hierarchical graph!");

                if (diff > 1)
                    edgesToExpand.Add(edge);
            }

            Dictionary<Edge, List<Edge>> expandedEdges = new Dictionary<Edge, List<Edge>>();
            foreach (Edge edge in edgesToExpand) {
                List<Vertex> path = new List<Vertex>();
                path.Add(edge.Origin);

                for (int i = edge.Origin.layer + 1; i < edge.Destination.layer; i++) {
                    Vertex v = new Vertex();
                    v.layer = i;

                    vertices.Add(v);
                    path.Add(v);
                }

                path.Add(edge.Destination);

                List<Edge> edgesInPath = new List<Edge>();
                for (int j = 0; j < path.Count - 1; j++) {
                    Edge e = AddEdge(path[j], path[j + 1]);
                    edgesInPath.Add(e);
                }

                expandedEdges[edge] = edgesInPath;
                RemoveEdge(edge);
            }

            return expandedEdges;
        }

        public bool IsProperHierarchical() {
            foreach (Edge edge in edges) {
                int diff = edge.Destination.layer - edge.Origin.layer;

                if (diff < 1)
                    throw new Exception("Not a hierarchical graph!");

                if (diff > 1)
                    return false;
            }

            return true;
        }

        public List<List<Vertex>> GetLayers() {
            int layerCount = -1;

            foreach (Vertex v in vertices)
                layerCount = Math.Max(layerCount, v.layer);

            layers = layerCount + 1;
            List<List<Vertex>> retVal = new List<List<Vertex>>();
            for (int i = 0; i < Layers; i++)
                retVal.Add(new List<Vertex>());

            foreach (Vertex v in vertices)
                retVal[v.layer].Add(v);

            return retVal;
        }

        //If planarize == true, a maximal level planar subgraph is computed. Otherwise, a level planar embedding is calculated
        //if the current graph is level planar
        public HierarchicalEmbedding GetLevelPlanarEmbedding(bool planarize, Set<Edge> removedEdges) {

            Dictionary<Edge, List<Edge>> expandedEdges = IsProperHierarchical() ? null : MakeProperHierarchical();

            if (removedEdges == null)
                removedEdges = new Set<Edge>();

            VertexExchangeGraph vxgraph = new VertexExchangeGraph(this);
            HierarchicalEmbedding result = vxgraph.FindPlanarEmbedding();

            while (result == null & planarize) {
                RemoveEdge(vxgraph.nonplanar);
                removedEdges.Add(vxgraph.nonplanar);

                vxgraph = new VertexExchangeGraph(this);
                result = vxgraph.FindPlanarEmbedding();
            }

            if (result != null)
                result.SortGraphLinks();

            if (expandedEdges != null) {
                foreach (Edge edgeToAdd in expandedEdges.Keys) {
                    List<Edge> path = expandedEdges[edgeToAdd];

                    int originEmbedPosition = edgeToAdd.Origin.OutEdges.IndexOf(path[0]);
                    int destinationEmbedPosition = edgeToAdd.Destination.InEdges.IndexOf(path[path.Count - 1]);

                    bool insert = false;
                    foreach (Edge e in path) {
                        if (removedEdges.Contains(e))
                            insert = true;

                        if (e.Destination != edgeToAdd.Destination) {
                            if (result != null)
                                result.Remove(e.Destination);

                            RemoveVertex(e.Destination);
                        }
                    }

                    if (!insert) {
                        AddEdge(edgeToAdd);

                        edgeToAdd.Origin.OutEdges.Remove(edgeToAdd);
                        edgeToAdd.Origin.OutEdges.Insert(originEmbedPosition, edgeToAdd);
                        edgeToAdd.Destination.InEdges.Remove(edgeToAdd);
                        edgeToAdd.Destination.InEdges.Insert(destinationEmbedPosition, edgeToAdd);
                    }
                }

                if (result != null)
                    result.UpdatePositions(false);
            }


            return result;
        }

        //Shifts all vertices up (so that there is a vertex in layer 0)
        internal void NormalizeLayers() {
            int lowestLayer = Int32.MaxValue;

            foreach (Vertex v in Vertices)
                lowestLayer = Math.Min(lowestLayer, v.layer);

            if (lowestLayer != 0) {
                foreach (Vertex v in Vertices)
                    v.layer -= lowestLayer;
            }
        }

        //Eliminates all intermediate sources and sinks using the algorithm described in Di Battista
        //and Nardelli
        public void EliminateIntermediateSourcesAndSinks(HierarchicalEmbedding embedding, Set<Edge> addedEdges) {
            Queue<Vertex> sources = new Queue<Vertex>();
            Queue<Vertex> sinks = new Queue<Vertex>();

            foreach (Vertex v in vertices) {
                if (v.layer > 0 && v.InEdges.Count == 0)
                    sources.Enqueue(v);

                if (v.layer < layers - 1 && v.OutEdges.Count == 0)
                    sinks.Enqueue(v);
            }

            //Sources first
            while (sources.Count > 0) {
                int newEdgePosition = -1;
                Vertex source = sources.Dequeue();

                Vertex to = null;

                Vertex u = FollowFaceLeftUpDown(source, source.layer, ref newEdgePosition);
                if (u == null)
                    to = FollowFaceRightUpDown(source, source.layer, ref newEdgePosition);

                if (u == null && to == null) {
                    sources.Enqueue(source);
                }
                else {
                    if (u != null) {
                        Edge newEdge = AddEdge(u, source);

                        u.OutEdges.Remove(newEdge);
                        u.OutEdges.Insert(newEdgePosition, newEdge);
                    }

                    if (to != null) {
                        Edge newEdge = AddEdge(to, source);

                        to.OutEdges.Remove(newEdge);
                        to.OutEdges.Insert(newEdgePosition, newEdge);
                    }
                }
            }

            //Sinks now
            while (sinks.Count > 0) {
                int newEdgePosition = -1;

                Vertex sink = sinks.Dequeue();

                Vertex to = null;

                Vertex u = FollowFaceLeftDownUp(sink, sink.layer, ref newEdgePosition);
                if (u == null)
                    to = FollowFaceRightDownUp(sink, sink.layer, ref newEdgePosition);

                if (u == null && to == null) {
                    sinks.Enqueue(sink);
                }
                else {
                    if (u != null) {
                        Edge newEdge = AddEdge(sink, u);

                        u.InEdges.Remove(newEdge);
                        u.InEdges.Insert(newEdgePosition, newEdge);
                    }

                    if (to != null) {
                        Edge newEdge = AddEdge(sink, to);

                        to.InEdges.Remove(newEdge);
                        to.InEdges.Insert(newEdgePosition, newEdge);
                    }
                }
            }
        }

        //Triangulates a hierarchical graph. Creates new vertices, adds the edges to the embedding and the natural order passed
        public bool Triangulate(HierarchicalEmbedding embedding) {
            List<HierarchicalFace> nonTriangleFaces = new List<HierarchicalFace>();

            for (int i = 0; i < vertices.Count; i++) {
                Vertex v = vertices[i];
                if (v.OutEdges.Count < 2)
                    continue;

                for (int j = 0; j < v.OutEdges.Count - 1; j++) {
                    HierarchicalFace newFace = new HierarchicalFace(v.OutEdges[j], v.OutEdges[j + 1]);

                    if (newFace.IsTriangle()) continue;

                    nonTriangleFaces.Add(newFace);
                }

            }

            if (nonTriangleFaces.Count == 0)
                return false;

            //Alter the vertex layers and the embedding before adding new vertices so
            //that the new vertices go in between the old ones. This way it's faster to find places for edges
            int oldLayerCount = embedding.Layers.Count;
            for (int i = 0; i < oldLayerCount - 1; i++)
                embedding.Layers.Insert(2 * i + 1, new List<Vertex>());

            //Fix vertex layers
            foreach (Vertex v in this.vertices)
                v.layer *= 2;

            foreach (HierarchicalFace nonTriangleFace in nonTriangleFaces) {
                int minLayer = nonTriangleFace.Source.layer;
                int maxLayer = nonTriangleFace.Sink.layer;

                //Choose an odd numbered level between source and sink as the layer to add the vertex to
                int newLayer = new Random().Next(minLayer + 1, maxLayer);
                if (newLayer % 2 == 0)
                    newLayer--;


                //Create a new vertex and add it to the graph and the embedding
                Vertex newVertex = new Vertex();

                newVertex.layer = newLayer;
                this.vertices.Add(newVertex);
                embedding.Layers[newLayer].Add(newVertex);

                //Add an edge from each vertex in the face's left path that has a lower layer than the new vertex
                for (int i = nonTriangleFace.leftPath.Count - 1; i >= 0; i--) {
                    Vertex v = nonTriangleFace.leftPath[i];
                    if (v.layer < newVertex.layer) {
                        Edge newEdge = AddEdge(v, newVertex);

                        Edge edgeBefore = nonTriangleFace.leftEdges[i];
                        int pos = v.OutEdges.IndexOf(edgeBefore);

                        v.OutEdges.Remove(newEdge);
                        v.OutEdges.Insert(pos + 1, newEdge);
                    }
                }

                //Same is done for the right path
                for (int i = 1; i < nonTriangleFace.rightPath.Count - 1; i++) {
                    Vertex v = nonTriangleFace.rightPath[i];
                    if (v.layer < newVertex.layer) {
                        Edge newEdge = AddEdge(v, newVertex);

                        Edge edgeBefore = nonTriangleFace.rightEdges[i];
                        int pos = v.OutEdges.IndexOf(edgeBefore);

                        v.OutEdges.Remove(newEdge);
                        v.OutEdges.Insert(pos, newEdge);
                    }
                }

                //Add an edge to each vertex in the faces left path that has an upper layer than the new vertex
                for (int i = 0; i < nonTriangleFace.leftPath.Count; i++) {
                    Vertex v = nonTriangleFace.leftPath[i];
                    if (v.layer > newVertex.layer) {
                        Edge newEdge = AddEdge(newVertex, v);

                        Edge edgeBefore = nonTriangleFace.leftEdges[i - 1];
                        int pos = v.InEdges.IndexOf(edgeBefore);

                        v.InEdges.Remove(newEdge);
                        v.InEdges.Insert(pos + 1, newEdge);
                    }
                }

                //And the same is done with the right path
                for (int i = nonTriangleFace.rightPath.Count - 2; i > 0; i--) {
                    Vertex v = nonTriangleFace.rightPath[i];
                    if (v.layer > newVertex.layer) {
                        Edge newEdge = AddEdge(newVertex, v);

                        Edge edgeBefore = nonTriangleFace.rightEdges[i - 1];
                        int pos = v.InEdges.IndexOf(edgeBefore);

                        v.InEdges.Remove(newEdge);
                        v.InEdges.Insert(pos, newEdge);
                    }
                }
            }

            return true;
        }

        private Vertex FollowFaceLeftUpDown(Vertex vertex, int minLayer, ref int newEdgePos) {

            Edge edgeToFix = null;

            int curPosition = 0;
            while (vertex.OutEdges.Count > 0) {
                Edge edge = vertex.OutEdges[0];
                vertex = edge.Destination;

                curPosition = vertex.InEdges.IndexOf(edge);
                if (curPosition > 0) {
                    edgeToFix = vertex.InEdges[curPosition - 1];
                    break;
                }
            }

            if (edgeToFix == null)
                return null;

            while (vertex.layer >= minLayer) {
                vertex = edgeToFix.Origin;

                newEdgePos = vertex.OutEdges.IndexOf(edgeToFix) + 1;

                if (vertex.InEdges.Count == 0)
                    return vertex.layer < minLayer ? vertex : null;

                edgeToFix = vertex.InEdges[vertex.InEdges.Count - 1];
            }

            return vertex;
        }

        private Vertex FollowFaceRightUpDown(Vertex vertex, int minLayer, ref int newEdgePos) {

            Edge edgeToFix = null;

            int curPosition = 0;
            while (vertex.OutEdges.Count > 0) {
                Edge edge = vertex.OutEdges[vertex.OutEdges.Count - 1];
                vertex = edge.Destination;

                curPosition = vertex.InEdges.IndexOf(edge);
                if (curPosition < vertex.InEdges.Count - 1) {
                    edgeToFix = vertex.InEdges[curPosition + 1];
                    break;
                }
            }

            if (edgeToFix == null)
                return null;

            while (vertex.layer >= minLayer) {
                vertex = edgeToFix.Origin;

                newEdgePos = vertex.OutEdges.IndexOf(edgeToFix);

                if (vertex.InEdges.Count == 0)
                    return vertex.layer < minLayer ? vertex : null;

                edgeToFix = vertex.InEdges[0];
            }

            return vertex;
        }

        private Vertex FollowFaceLeftDownUp(Vertex vertex, int maxLayer, ref int newEdgePos) {

            Edge edgeToFix = null;

            int curPosition = 0;
            while (vertex.InEdges.Count > 0) {
                Edge edge = vertex.InEdges[0];
                vertex = edge.Origin;

                curPosition = vertex.OutEdges.IndexOf(edge);
                if (curPosition > 0) {
                    edgeToFix = vertex.OutEdges[curPosition - 1];
                    break;
                }
            }

            if (edgeToFix == null)
                return null;

            while (vertex.layer <= maxLayer) {
                vertex = edgeToFix.Destination;
                newEdgePos = vertex.InEdges.IndexOf(edgeToFix) + 1;

                if (vertex.OutEdges.Count == 0)
                    return vertex.layer > maxLayer ? vertex : null;

                edgeToFix = vertex.OutEdges[vertex.OutEdges.Count - 1];
            }

            return vertex;
        }

        private Vertex FollowFaceRightDownUp(Vertex vertex, int maxLayer, ref int newEdgePos) {

            Edge edgeToFix = null;

            int curPosition = 0;
            while (vertex.InEdges.Count > 0) {
                Edge edge = vertex.InEdges[vertex.InEdges.Count - 1];
                vertex = edge.Origin;

                curPosition = vertex.OutEdges.IndexOf(edge);
                if (curPosition < vertex.OutEdges.Count - 1) {
                    edgeToFix = vertex.OutEdges[curPosition + 1];
                    break;
                }
            }

            if (edgeToFix == null)
                return null;

            while (vertex.layer <= maxLayer) {
                vertex = edgeToFix.Destination;
                newEdgePos = vertex.InEdges.IndexOf(edgeToFix);

                if (vertex.OutEdges.Count == 0)
                    return vertex.layer > maxLayer ? vertex : null;

                edgeToFix = vertex.OutEdges[0];
            }

            return vertex;
        }

        public void ReorderTopologically() {
            int[] topSort = TopologicalSort();
            if (topSort == null)
                throw new InvalidOperationException("This method can be applied only on an acyclic graph.");

            List<Vertex> newVertices = new List<Vertex>();
            for (int i = 0; i < Vertices.Count; i++)
                newVertices.Add(Vertices[topSort[i]]);

            vertices = newVertices;

            SetItemIndices();
        }

        public void OrientEdges() {
            SetItemIndices();
            foreach (Edge edge in edges)
                if (edge.Origin.index > edge.Destination.index)
                    edge.Reverse();
        }

        public List<Vertex> MaxCliqueOfTransitiveDAG() {
            Graph copy = new Graph(this, true);
            copy.ReorderTopologically();

            int[] sequenceLengths = new int[vertices.Count];

            for (int i = 0; i < vertices.Count; i++) {
                int maxLength = 1;

                Vertex vertex = copy.Vertices[i];
                foreach (Edge edge in vertex.InEdges)
                    maxLength = Math.Max(maxLength, sequenceLengths[edge.Origin.index] + 1);

                sequenceLengths[i] = maxLength;
            }

            Vertex lastAdded = null;
            int maxSequenceLength = Int32.MinValue;
            for (int i = 0; i < vertices.Count; i++) {
                if (maxSequenceLength < sequenceLengths[i]) {
                    lastAdded = copy.vertices[i];
                    maxSequenceLength = sequenceLengths[i];
                }
            }

            if (lastAdded == null)
                throw new InvalidOperationException("Not a transitive graph.");

            List<Vertex> clique = new List<Vertex>();
            clique.Add(copy.vertexCopyToOrigMap[lastAdded]);

            Vertex next = lastAdded;
            while (next.InEdges.Count > 0) {
                maxSequenceLength = Int32.MinValue;
                foreach (Edge edge in next.InEdges) {
                    Vertex neighbor = edge.Origin;
                    if (maxSequenceLength < sequenceLengths[neighbor.index]) {
                        next = neighbor;
                        maxSequenceLength = sequenceLengths[neighbor.index];
                    }
                }

                clique.Add(copy.vertexCopyToOrigMap[next]);
            }

            return clique;
        }

        public List<Vertex> MaxCliqueOfCircleGraph() {
            SetItemIndices();

            List<Vertex> specialVertexOrder = vertices;
            List<Vertex> bestClique = new List<Vertex>();
            Graph bestGraph = null;

            foreach (Vertex origin in vertices) {
                List<Vertex> vset = origin.GetNeighbors();

                vset.Add(origin);
                vset.Sort(new CircularOrderComparer(specialVertexOrder, origin));

                Graph graph = new Graph(this, vset, true);
                graph.OrientEdges();

                List<Vertex> clique = graph.MaxCliqueOfTransitiveDAG();

                if (clique.Count > bestClique.Count) {
                    bestGraph = graph;
                    bestClique = clique;
                }
            }

            for (int i = 0; i < bestClique.Count; i++)
                bestClique[i] = bestGraph.vertexCopyToOrigMap[bestClique[i]];

            return bestClique;
        }

        public List<Vertex> MaxWeightedCliqueOfTransitiveDAG() {
            Graph copy = new Graph(this, true);
            copy.ReorderTopologically();

            float[] sequenceWeights = new float[vertices.Count];

            for (int i = 0; i < vertices.Count; i++) {
                Vertex vertex = copy.Vertices[i];

                float maxWeight = vertex.weight;
                foreach (Edge edge in vertex.InEdges)
                    maxWeight = Math.Max(maxWeight, sequenceWeights[edge.Origin.index] + vertex.weight);

                sequenceWeights[i] = maxWeight;
            }

            Vertex lastAdded = null;
            float maxSequenceWeight = float.MinValue;
            for (int i = 0; i < vertices.Count; i++) {
                if (maxSequenceWeight < sequenceWeights[i]) {
                    lastAdded = copy.vertices[i];
                    maxSequenceWeight = sequenceWeights[i];
                }
            }

            if (lastAdded == null)
                throw new InvalidOperationException("Not a transitive graph.");

            List<Vertex> clique = new List<Vertex>();
            clique.Add(copy.vertexCopyToOrigMap[lastAdded]);

            Vertex next = lastAdded;
            while (next.InEdges.Count > 0) {
                maxSequenceWeight = float.MinValue;
                foreach (Edge edge in next.InEdges) {
                    Vertex neighbor = edge.Origin;
                    if (maxSequenceWeight < sequenceWeights[neighbor.index]) {
                        next = neighbor;
                        maxSequenceWeight = sequenceWeights[neighbor.index];
                    }
                }

                clique.Add(copy.vertexCopyToOrigMap[next]);
            }

            return clique;
        }

        public List<Edge> MaximalMatching() {
            if (mmRandom == null)
                mmRandom = new Random();
            
            List<Edge> set = new List<Edge>();
            Set<Vertex> marked = new Set<Vertex>();
            List<Edge> edgesToSelectFrom = new List<Edge>(edges);

            while (edgesToSelectFrom.Count > 0) {
                int index = mmRandom.Next(0, edgesToSelectFrom.Count);
                Edge candidateEdge = edgesToSelectFrom[index];
                edgesToSelectFrom.RemoveAt(index);

                if (marked.Contains(candidateEdge.Origin) || marked.Contains(candidateEdge.Destination))
                    continue;

                set.Add(candidateEdge);
                marked.Add(candidateEdge.Origin);
                marked.Add(candidateEdge.Destination);
            }

            return set;
        }

        private List<Edge> Clone(List<Edge> list) {
            return new List<Edge>(list);
        }

        private List<Vertex> Clone(IEnumerable<Vertex> list) {
            return new List<Vertex>(list);
        }

        public Vertex ContractEdge(Edge edge) {
            Vertex origin = edge.Origin;
            Vertex dest = edge.Destination;

            Vertex newVertex = AddVertex(origin.debugId + "," + dest.debugId);
            newVertex.Weight = origin.Weight + dest.Weight;

            foreach (Edge outEdge in Clone(origin.OutEdges)) {
                if (outEdge == edge)
                    continue;

                if (!newVertex.AdjacentTo(outEdge.Destination))
                    outEdge.ChangeOrigin(newVertex);
                else
                    newVertex.GetCommonEdge(outEdge.Destination).Weight += outEdge.Weight;
            }

            foreach (Edge inEdge in Clone(origin.InEdges)) {
                if (inEdge == edge)
                    continue;

                if (!newVertex.AdjacentTo(inEdge.Origin))
                    inEdge.ChangeDestination(newVertex);
                else
                    newVertex.GetCommonEdge(inEdge.Origin).Weight += inEdge.Weight;
            }

            foreach (Edge outEdge in Clone(dest.OutEdges)) {
                if (outEdge == edge)
                    continue;

                if (!newVertex.AdjacentTo(outEdge.Destination))
                    outEdge.ChangeOrigin(newVertex);
                else
                    newVertex.GetCommonEdge(outEdge.Destination).Weight += outEdge.Weight;
            }

            foreach (Edge inEdge in Clone(dest.InEdges)) {
                if (inEdge == edge)
                    continue;

                if (!newVertex.AdjacentTo(inEdge.Origin))
                    inEdge.ChangeDestination(newVertex);
                else
                    newVertex.GetCommonEdge(inEdge.Origin).Weight += inEdge.Weight;
            }

            RemoveVertex(origin);
            RemoveVertex(dest);

            return newVertex;
        }

        public void Coarsen(int maxSize, bool strict, Stack<Graph> graphs, Stack<Dictionary<Vertex, Edge>> contractionMaps) {
            Graph graph = this;

            while (graph.Vertices.Count > maxSize) {
                graph = new Graph(graph, true);
                graphs.Push(graph);

                Dictionary<Vertex, Edge> contractionMap = new Dictionary<Vertex, Edge>();
                contractionMaps.Push(contractionMap);

                List<Edge> matching = graph.MaximalMatching();
                if (matching.Count == 0)
                    return;

                foreach (Edge e in matching) {
                    Vertex newVertex = graph.ContractEdge(e);
                    contractionMap[newVertex] = graph.edgeCopyToOrigMap[e];

                    if (strict && graph.vertices.Count == maxSize) {
                        break;
                    }
                }
            }
        }

        public Set<Set<Vertex>> Partition(int numPartitions, int coarseGraphSize, double tolerance) {
            Set<Set<Vertex>> partition = new Set<Set<Vertex>>();

            if (numPartitions == 0) {
                partition.Add(new Set<Vertex>(vertices));
                return partition;
            }

            int avgSize = vertices.Count / numPartitions;
            int minSize = avgSize - (int)(avgSize * tolerance);
            int maxSize = avgSize + (int)(avgSize * tolerance);

            Stack<Graph> coarseGraphs = new Stack<Graph>();
            Stack<Dictionary<Vertex, Edge>> contractionMaps = new Stack<Dictionary<Vertex, Edge>>();

            Graph coarse = this;

            if (coarseGraphSize < vertices.Count) {
                Coarsen(coarseGraphSize, true, coarseGraphs, contractionMaps);
                coarse = coarseGraphs.Peek();
            }

            Set<Vertex> graphSet = new Set<Vertex>(coarse.vertices);

            int[,] shortestPaths = coarse.AllPairShortestPaths();

            partition.Add(graphSet);
            Bisect(graphSet, numPartitions, shortestPaths, partition, coarse);

            while (coarseGraphs.Count > 0) {
                Graph curFinerGraph = coarseGraphs.Pop();
                partition = FineTunePartition(partition, curFinerGraph, minSize, maxSize);

                Dictionary<Vertex, Edge> contractionMap = contractionMaps.Pop();
                foreach (Set<Vertex> set in partition) {
                    foreach (Vertex v in Clone(set.Keys)) {
                        set.Remove(v);
                        if (curFinerGraph.vertexCopyToOrigMap.ContainsKey(v))
                            set.Add(curFinerGraph.vertexCopyToOrigMap[v]);
                        else {
                            Edge e = contractionMap[v];
                            set.Add(e.Origin);
                            set.Add(e.Destination);
                        }
                    }
                }
            }

            partition = FineTunePartition(partition, this, minSize, maxSize);

            Dictionary<Vertex, Set<Vertex>> vsetMap = BuildVertexSetMap(partition);
            foreach (Vertex v in vertices) {
                if (v.Edges.Count == 1) {
                    Vertex other = v.Edges[0].GetOtherEnd(v);
                    Set<Vertex> currSet = vsetMap[v];
                    Set<Vertex> otherSet = vsetMap[other];

                    if (otherSet != currSet) {
                        currSet.Remove(v);
                        otherSet.Add(v);
                        vsetMap[v] = otherSet;
                    }
                }
            }

            Set<Set<Vertex>> setsToRemove = new Set<Set<Vertex>>();
            foreach (Set<Vertex> v in partition) {
                if (v.Count == 0)
                    setsToRemove.Add(v);
            }

            foreach (Set<Vertex> v in setsToRemove)
                partition.Remove(v);

            return partition;
        }

        private Dictionary<Vertex, Set<Vertex>> BuildVertexSetMap(Set<Set<Vertex>> partition) {
            Dictionary<Vertex, Set<Vertex>> vsetMap = new Dictionary<Vertex, Set<Vertex>>();
            foreach (Set<Vertex> set in partition) {
                foreach (Vertex v in set) {
                    if (vsetMap.ContainsKey(v))
                        Debug.WriteLine(v.index);
                    vsetMap[v] = set;
                }
            }

            return vsetMap;
        }

        class PartitionFineTuneMove : ICloneable, IComparable<PartitionFineTuneMove> {
            public Vertex Vertex;
            public Edge Edge;
            public Set<Vertex> NewSet;
            public float Gain;

            public object Clone() {
                PartitionFineTuneMove clone = new PartitionFineTuneMove();
                clone.Vertex = this.Vertex;
                clone.Edge = this.Edge;
                clone.NewSet = NewSet;
                clone.Gain = Gain;
                return clone;
            }

            public int CompareTo(PartitionFineTuneMove other) {
                int res = Gain.CompareTo(other.Gain);
                if (res == 0)
                    res = this.Vertex.index.CompareTo(other.Vertex.index);

                if (res == 0)
                    res = this.Edge.index.CompareTo(other.Edge.index);

                return res;
            }
        }

        private float GainForMove(Vertex vertex, Set<Vertex> target, Dictionary<Vertex, Set<Vertex>> vsetMap) {
            float res = 0;

            foreach (Edge edge in vertex.Edges) {
                Vertex other = edge.GetOtherEnd(vertex);

                if (vsetMap[other] == target)
                    res += edge.weight;
                else if (vsetMap[vertex] == vsetMap[other])
                    res -= edge.weight;
            }

            return res;
        }

        private Set<Set<Vertex>> FineTunePartition(Set<Set<Vertex>> partition, Graph graph, int minSize, int maxSize) {
            graph.SetItemIndices();

            Set<Set<Vertex>> resultingPartition = partition.DeepClone();
            Dictionary<Vertex, Set<Vertex>> vsetMap = BuildVertexSetMap(resultingPartition);

            SortedList<PartitionFineTuneMove, PartitionFineTuneMove> possibleMoves = new SortedList<PartitionFineTuneMove, PartitionFineTuneMove>();
            Dictionary<Vertex, Dictionary<Set<Vertex>, PartitionFineTuneMove>> vertexMoves = new Dictionary<Vertex, Dictionary<Set<Vertex>, PartitionFineTuneMove>>();

            foreach (Edge e in graph.Edges)
                CalculateGains(e, vsetMap, possibleMoves, vertexMoves, null);

            Set<Vertex> resetteledVertices = new Set<Vertex>();
            List<PartitionFineTuneMove> movesPerformed = new List<PartitionFineTuneMove>();

            int maxIndex = possibleMoves.Count - 1;

            while (maxIndex >= 0 && possibleMoves.Keys[maxIndex].Gain > 0) {
                PartitionFineTuneMove bestMove = possibleMoves.Keys[maxIndex];
                possibleMoves.RemoveAt(maxIndex);
                maxIndex--;

                Vertex vertex = bestMove.Vertex;
                if (resetteledVertices.Contains(vertex))
                    continue;

                Set<Vertex> oldSet = vsetMap[vertex];
                Set<Vertex> newSet = bestMove.NewSet;

                if (TotalWeight(oldSet) <= minSize || TotalWeight(newSet) >= maxSize)
                    continue;

                movesPerformed.Add(bestMove);
                resetteledVertices.Add(vertex);
                oldSet.Remove(vertex);
                newSet.Add(vertex);
                vsetMap[vertex] = newSet;

                foreach (Vertex neighbor in vertex.GetNeighbors()) {
                    if (vertexMoves.ContainsKey(neighbor)) {
                        Dictionary<Set<Vertex>, PartitionFineTuneMove> moves = vertexMoves[neighbor];
                        foreach (PartitionFineTuneMove move in moves.Values)
                            possibleMoves.Remove(move);
                    }

                    vertexMoves[neighbor] = new Dictionary<Set<Vertex>, PartitionFineTuneMove>();

                    foreach (Edge nedge in neighbor.Edges)
                        CalculateGains(nedge, vsetMap, possibleMoves, vertexMoves, nedge.GetOtherEnd(neighbor));
                }

                maxIndex = possibleMoves.Count - 1;
            }

            return resultingPartition;
        }

        private void CalculateGains(Edge edge, Dictionary<Vertex, Set<Vertex>> vsetMap, SortedList<PartitionFineTuneMove, PartitionFineTuneMove> possibleMoves, Dictionary<Vertex, Dictionary<Set<Vertex>, PartitionFineTuneMove>> vertexMoves, Vertex skip) {

            if (vsetMap[edge.Origin] == vsetMap[edge.Destination])
                return;

            if (edge.Origin != skip) {
                PartitionFineTuneMove newMove = new PartitionFineTuneMove();

                newMove.Vertex = edge.Origin;
                if (!vertexMoves.ContainsKey(newMove.Vertex))
                    vertexMoves[newMove.Vertex] = new Dictionary<Set<Vertex>, PartitionFineTuneMove>();

                newMove.Edge = edge;
                newMove.NewSet = vsetMap[edge.Destination];

                if (!vertexMoves[newMove.Vertex].ContainsKey(newMove.NewSet)) {
                    newMove.Gain = GainForMove(newMove.Vertex, newMove.NewSet, vsetMap);

                    possibleMoves.Add(newMove, newMove);
                    vertexMoves[newMove.Vertex][newMove.NewSet] = newMove;
                }
            }

            if (edge.Destination != skip) {
                PartitionFineTuneMove newMove = new PartitionFineTuneMove();

                newMove.Vertex = edge.Destination;
                if (!vertexMoves.ContainsKey(newMove.Vertex))
                    vertexMoves[newMove.Vertex] = new Dictionary<Set<Vertex>, PartitionFineTuneMove>();

                newMove.Edge = edge;
                newMove.NewSet = vsetMap[edge.Origin];

                if (!vertexMoves[newMove.Vertex].ContainsKey(newMove.NewSet)) {
                    newMove.Gain = GainForMove(newMove.Vertex, newMove.NewSet, vsetMap);

                    possibleMoves.Add(newMove, newMove);
                    vertexMoves[newMove.Vertex][newMove.NewSet] = newMove;
                }
            }
        }

        private void Bisect(Set<Vertex> set, int numSubsets, int[,] shortestPaths, Set<Set<Vertex>> partition, Graph graph) {
            if (numSubsets == 1 || set.Count < 2)
                return;

            Vertex v1 = null;
            Vertex v2 = null;

            int maxDist = int.MinValue;
            foreach (Vertex u in set) {
                foreach (Vertex v in set) {
                    int dist = shortestPaths[u.index, v.index];
                    if (dist > maxDist) {
                        maxDist = dist;
                        v1 = u;
                        v2 = v;
                    }
                }
            }

            if (v1 == v2) {
                IEnumerator<Vertex> etor = set.GetEnumerator();
                etor.MoveNext();
                v1 = etor.Current;
                etor.MoveNext();
                v2 = etor.Current;
            }

            Set<Vertex> subset1 = new Set<Vertex>();
            subset1.Add(v1);

            Set<Vertex> subset2 = new Set<Vertex>();
            subset2.Add(v2);

            int newNumSubsets1 = numSubsets / 2;
            int newNumSubsets2 = numSubsets - newNumSubsets1;

            List<Vertex> setVertices = Clone(set.Keys);
            setVertices.Sort(new DistanceToVertexComparer(v1, shortestPaths));

            float setWeight = TotalWeight(set);
            float subset1Weigth = v1.weight;
            foreach (Vertex v in setVertices) {
                if (v == v1 || v == v2)
                    continue;

                if (subset1Weigth <= (setWeight * newNumSubsets2) / numSubsets)
                    subset1.Add(v);
                else
                    subset2.Add(v);

                subset1Weigth += v.weight;
            }

            partition.Remove(set);

            partition.Add(subset1);
            partition.Add(subset2);

            Bisect(subset1, newNumSubsets2, graph.AllPairShortestPaths(subset1), partition, graph);
            Bisect(subset2, newNumSubsets1, graph.AllPairShortestPaths(subset2), partition, graph);
        }

        private float TotalWeight(IEnumerable<Vertex> set) {
            float res = 0;

            foreach (Vertex v in set)
                res += v.weight;

            return res;
        }

        public int[,] AllPairShortestPaths() {
            return AllPairShortestPaths(null);
        }

        public int[,] AllPairShortestPaths(Set<Vertex> set) {
            if (set == null)
                SetItemIndices();

            int[,] paths = new int[vertices.Count, vertices.Count];
            for (int i = 0; i < vertices.Count; i++) {
                for (int j = 0; j < vertices.Count; j++)
                    paths[i, j] = -1;
            }

            foreach (Vertex v in vertices) {

                if (set != null && !set.Contains(v))
                    continue;

                Queue<Vertex> bfs = new Queue<Vertex>();
                paths[v.index, v.index] = 0;
                bfs.Enqueue(v);

                while (bfs.Count > 0) {
                    Vertex c = bfs.Dequeue();
                    foreach (Vertex neighbor in c.GetNeighbors()) {
                        if (paths[v.index, neighbor.index] != -1)
                            continue;

                        if (set != null && !set.Contains(neighbor))
                            continue;

                        paths[v.index, neighbor.index] = paths[v.index, c.index] + 1;
                        bfs.Enqueue(neighbor);
                    }
                }
            }

            return paths;
        }

        public Set<Set<Vertex>> PartitionTree(int subsetSize) {
            Dictionary<Vertex, int> vertexLevelMap = new Dictionary<Vertex, int>();
            Dictionary<Vertex, float> branchWeights = new Dictionary<Vertex, float>();
            List<List<Vertex>> levels = AssignTreeLevels(BestTreeRoot(), vertexLevelMap, branchWeights);
            BranchWeightComparer weightComparer = new BranchWeightComparer(branchWeights);

            Set<Edge> edgesToRemove = new Set<Edge>();
            for (int i = levels.Count - 1; i >= 0; i--) {
                List<Vertex> level = levels[i];
                for (int j = 0; j < level.Count; j++) {
                    Vertex root = level[j];
                    List<Vertex> childNodes = GetTreeChildren(root, vertexLevelMap);
                    childNodes.Sort(weightComparer);

                    while (branchWeights[root] > subsetSize && childNodes.Count > 0) {
                        int lastIndex = childNodes.Count - 1;
                        Vertex node = childNodes[lastIndex];
                        childNodes.RemoveAt(lastIndex);
                        branchWeights[root] -= branchWeights[node];
                        edgesToRemove.Add(root.GetCommonEdge(node));
                    }
                }
            }

            foreach (Edge e in edgesToRemove)
                RemoveEdge(e);

            Graph[] components = GetConnectedComponents();

            foreach (Edge e in edgesToRemove)
                AddEdge(e);

            Set<Set<Vertex>> partition = new Set<Set<Vertex>>();
            foreach (Graph graph in components) {
                Set<Vertex> vertexSet = new Set<Vertex>(graph.vertices);
                partition.Add(vertexSet);
            }

            Dictionary<Vertex, Set<Vertex>> vsetMap = BuildVertexSetMap(partition);
            foreach (Set<Vertex> s in partition) {
                if (s.Count == 1) {
                    Vertex v = s.First;
                    if (v.Edges.Count == 0)
                        continue;

                    Vertex adj = v.Edges[0].GetOtherEnd(v);
                    Set<Vertex> curSet = vsetMap[v];
                    Set<Vertex> adjSet = vsetMap[adj];

                    curSet.Remove(v);
                    adjSet.Add(v);
                    vsetMap[v] = adjSet;
                }
            }

            Set<Set<Vertex>> setsToRemove = new Set<Set<Vertex>>();
            foreach (Set<Vertex> s in partition) {
                if (s.Count == 0)
                    setsToRemove.Add(s);
            }

            foreach (Set<Vertex> v in setsToRemove)
                partition.Remove(v);

            return partition;
        }

        public List<Vertex> GetTreeChildren(Vertex node, Dictionary<Vertex, int> vertexLevelMap) {
            List<Vertex> children = new List<Vertex>();

            foreach (Vertex neighbor in node.GetNeighbors())
                if (vertexLevelMap[neighbor] == vertexLevelMap[node] + 1)
                    children.Add(neighbor);

            return children;
        }

        public List<List<Vertex>> AssignTreeLevels(Vertex root, Dictionary<Vertex, int> vertexLevelMap, Dictionary<Vertex, float> branchWeights) {
            List<List<Vertex>> levels = new List<List<Vertex>>();

            if (vertexLevelMap == null)
                vertexLevelMap = new Dictionary<Vertex, int>();

            if (branchWeights == null)
                branchWeights = new Dictionary<Vertex, float>();

            AssignTreeLevels(root, levels, 0, vertexLevelMap, branchWeights);
            return levels;
        }

        private void AssignTreeLevels(Vertex root, List<List<Vertex>> levels, int currentLevel, Dictionary<Vertex, int> vertexLevelMap, Dictionary<Vertex, float> branchWeights) {
            if (levels.Count <= currentLevel)
                levels.Add(new List<Vertex>());

            Debug.Assert(currentLevel < levels.Count);

            levels[currentLevel].Add(root);
            vertexLevelMap[root] = currentLevel;
            branchWeights[root] = root.Weight;

            foreach (Vertex neighbor in root.GetNeighbors()) {
                if (!vertexLevelMap.ContainsKey(neighbor)) {
                    AssignTreeLevels(neighbor, levels, currentLevel + 1, vertexLevelMap, branchWeights);
                    branchWeights[root] += branchWeights[neighbor];
                }
            }
        }

        public Vertex BestTreeRoot() {
            int[,] shortestPaths = AllPairShortestPaths();
            int minimalEccentricity = Int32.MaxValue;
            Vertex result = null;

            for (int i = 0; i < vertices.Count; i++) {
                int maxDistance = Int32.MinValue;
                for (int j = 0; j < vertices.Count; j++) {
                    if (shortestPaths[i, j] > maxDistance)
                        maxDistance = shortestPaths[i, j];
                }

                if (minimalEccentricity > maxDistance) {
                    minimalEccentricity = maxDistance;
                    result = vertices[i];
                }
            }

            return result;
        }

        public bool IsTree() {
            return GetConnectedComponents().Length == 1 && Edges.Count == Vertices.Count - 1;
        }

        public void SetItemIndices() {
            for (int i = 0; i < vertices.Count; i++) {
                Vertex v = vertices[i];
                v.index = i;
            }

            for (int i = 0; i < edges.Count; i++) {
                Edge e = edges[i];
                e.index = i;
            }
        }

        private int[] CreateIdArray(int size) {
            int[] arr = new int[size];
            for (int i = 0; i < size; i++)
                arr[i] = i;

            return arr;
        }

        private int[] CreateIdArray(int size, int value) {
            int[] arr = new int[size];
            for (int i = 0; i < size; i++)
                arr[i] = value;

            return arr;
        }

        private float[] CreateFloatArray(int size, float value) {
            float[] arr = new float[size];
            for (int i = 0; i < size; i++)
                arr[i] = value;

            return arr;
        }

        private bool[] CreateBoolArray(int size) {
            bool[] arr = new bool[size];
            return arr;
        }

        public void AddVertexAndOutEdges(Vertex vertex) {
            vertices.Add(vertex);

            foreach (Edge e in vertex.OutEdges)
                edges.Add(e);
        }

        public Vertex AddVertex() {
            Vertex newVertex = new Vertex();
            vertices.Add(newVertex);
            return newVertex;
        }

        public Vertex AddVertex(string debugId) {
            Vertex newVertex = new Vertex();
            vertices.Add(newVertex);
            newVertex.debugId = debugId;
            return newVertex;
        }

        public class StConversion {
            internal Vertex Source;
            internal Vertex Sink;

            internal List<Edge> ReversedEdges;
            internal List<Vertex> VirtualEnds;

            internal Graph Graph;

            internal StConversion(Graph graph) {
                this.Graph = graph;
                this.VirtualEnds = new List<Vertex>();
            }

            public void Undo() {
                foreach (Vertex v in VirtualEnds)
                    Graph.RemoveVertex(v);

                foreach (Edge e in ReversedEdges)
                    e.Reverse();
            }
        }

        public class StPlanarization {
            internal Dictionary<Edge, List<Edge>> EdgeToDummyEdgesMap;
            internal StConversion StConversion;
            internal Edge StEdge;
            internal bool StEdgeIsVirtual;
            internal Graph StPlanarCopy;

            internal StPlanarization() {
                EdgeToDummyEdgesMap = new Dictionary<Edge, List<Edge>>();
            }

            public void Undo() {
                if (StEdgeIsVirtual)
                    StConversion.Graph.RemoveEdge(StEdge);

                StConversion.Undo();
            }
        }

        /// <summary>
        /// Splits each vertex that has at least two incoming and two outgoing edges into an in-vertex and an out-vertex joined by a virtual edge.
        /// </summary>
        public BimodalSplit MakeBimodal() {
            BimodalSplit split = new BimodalSplit(this);

            List<Vertex> origVertices = new List<Vertex>(vertices);
            foreach (Vertex v in origVertices) {
                if (v.InEdges.Count < 2 || v.OutEdges.Count < 2)
                    continue;

                Edge virtualEdge = SplitVertexByEdgeDirections(v);
                split.VirtualEdges[virtualEdge] = v;
            }

            return split;
        }

        private Edge SplitVertexByEdgeDirections(Vertex v) {
            Vertex v1 = AddVertex(v.debugId + ":in");
            Vertex v2 = AddVertex(v.debugId + ":out");

            List<Edge> inEdges = new List<Edge>(v.InEdges);
            List<Edge> outEdges = new List<Edge>(v.OutEdges);

            foreach (Edge e in inEdges)
                e.ChangeDestination(v1);

            foreach (Edge e in outEdges)
                e.ChangeOrigin(v2);

            RemoveVertex(v);

            return AddEdge(v1, v2);
        }

        public override string ToString() {
            string result = "";
            foreach (Vertex v in vertices) {
                result = result + v.index.ToString() + ":";
                foreach (Edge e in v.Edges)
                    result = result + " " + e.ToString();
                result += "\r\n";
            }

            return result;
        }

        public List<Vertex> Vertices {
            get { return vertices; }
        }

        public List<Edge> Edges {
            get { return edges; }
        }

        public int Layers {
            get { return layers; }
            set { layers = value; }
        }

        public class BimodalSplit {
            internal Dictionary<Edge, Vertex> VirtualEdges;

            internal Graph graph;

            internal BimodalSplit(Graph graph) {
                this.graph = graph;
                VirtualEdges = new Dictionary<Edge, Vertex>();
            }

            public void Undo() {
                foreach (KeyValuePair<Edge, Vertex> pair in VirtualEdges) {

                    Edge ve = pair.Key;
                    Vertex v1 = ve.Origin;
                    Vertex v2 = ve.Destination;
                    Vertex v = pair.Value;

                    graph.Vertices.Add(v);

                    List<Edge> edgesToFix = new List<Edge>(v1.InEdges);
                    foreach (Edge e in edgesToFix)
                        e.ChangeDestination(v);

                    edgesToFix = new List<Edge>(v2.OutEdges);
                    foreach (Edge e in edgesToFix)
                        e.ChangeOrigin(v);

                    graph.RemoveEdge(ve);
                    graph.RemoveVertex(v1);
                    graph.RemoveVertex(v2);
                }
            }

            public void UndoOnCopy(Graph copy) {
                foreach (KeyValuePair<Edge, Vertex> pair in VirtualEdges) {

                    Edge ve = copy.edgeOrigToCopyMap[pair.Key];
                    Vertex v1 = ve.Origin;
                    Vertex v2 = ve.Destination;
                    Vertex v = copy.vertexOrigToCopyMap[pair.Value];

                    List<Edge> edgesToFix = new List<Edge>(v1.InEdges);
                    foreach (Edge e in edgesToFix)
                        e.ChangeDestination(v);

                    edgesToFix = new List<Edge>(v2.OutEdges);
                    foreach (Edge e in edgesToFix)
                        e.ChangeOrigin(v);

                    copy.RemoveEdge(ve);
                    copy.RemoveVertex(v1);
                    copy.RemoveVertex(v2);
                    copy.SetItemIndices();
                }
            }
        }
    }
}
