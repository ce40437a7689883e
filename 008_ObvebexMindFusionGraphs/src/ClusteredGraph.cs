using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Graphs {
    /// <summary>
    /// A ClusteredGraph models a graph along with a clustering, i.e., a partition of its
    /// vertices to sets V_1, ..., V_k. We employ the definition of clustered planarity given
    /// in Chapter 7.3 of Handbook of Graph Drawing and Visualization by R. Tamassia.
    /// </summary>
    public class ClusteredGraph {

        /// <summary>
        /// The underlying graph
        /// </summary>
        internal Graph underlyingGraph;

        /// <summary>
        /// A clustering is defined by a tree, called "inclusion tree". A node of a inclusion tree
        /// corresponds to a cluster. A leaf corresponds to a single vertex. A cluster node's children
        /// are the clusters (or vertices, for single-vertex clusters) it includes.
        /// </summary>
        private TreeNode<Vertex> inclusionTree;


        /// <summary>
        /// Clusters still waiting to be re-expanded, innermost first; Embed pops them so the
        /// outermost cluster is restored first.
        /// </summary>
        private Stack<TreeNode<Vertex>> clusterStack;                               // for embedding computation
        private Dictionary<TreeNode<Vertex>, TreeNode<Vertex>> clusterCopyToOrigMap;// for embedding computation
        private Dictionary<TreeNode<Vertex>, Vertex> clusterToVirtualSinkMap;       // for embedding computation
        private Dictionary<TreeNode<Vertex>, EmbeddingInfo> clusterToPqTreeMap;     // for embedding computation
        private Dictionary<TreeNode<Vertex>, Graph> clusterToConnectingBlockMap;    // for embedding computation
        /// <summary>
        /// Maps each wheel edge that was added to the underlying graph to the pq-tree leaf edge of
        /// the connecting block it came from.
        /// </summary>
        private Dictionary<Edge, Edge> wheelVirtualEdgeMap;                         // for embedding computation
        private Dictionary<TreeNode<Vertex>, Embedding> clusterToPartialEmbeddingMap;// for embedding computation
        private Dictionary<TreeNode<Vertex>, Graph> clusterToInducedSubgraphMap;    // for embedding computation
        /// <summary>
        /// Hub vertices created for Q-nodes across all clusters; Formalize uses them to pull rim
        /// edges next to the hub edges.
        /// </summary>
        private Set<Vertex> allHubs;                                                // for embedding computation
        private Dictionary<TreeNode<Vertex>, Set<Vertex>> clusterHubs;              // for embedding computation
        /// <summary>
        /// Records which cluster each wheel vertex (root, P-branch, hub or Q-rim vertex) was built
        /// for.
        /// </summary>
        private Dictionary<Vertex, TreeNode<Vertex>> wheelGraphVertexToClusterMap;  // for embedding computation
        private Dictionary<TreeNode<Vertex>, Dictionary<Vertex, TreeNode<Vertex>>> clusterWheelVerticesToClusterMap;// for embedding computation


        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="underlyingGraph"></param>
        /// <param name="inclusionTree"></param>
        public ClusteredGraph(Graph underlyingGraph, TreeNode<Vertex> inclusionTree) {
            this.underlyingGraph = underlyingGraph;
            this.inclusionTree = inclusionTree;
        }


        /// <summary>
        /// Copy constructor 
        /// </summary>
        /// <param name="prototype"></param>
        public ClusteredGraph(ClusteredGraph prototype) {
            // The copy is modified in place (clusters are contracted and vertices removed), so the
            // prototype's graph has to stay untouched.
            underlyingGraph = new Graph(prototype.underlyingGraph, true);
            // Copy below needs vertexOrigToCopyMap to find the copied vertex behind each leaf.
            underlyingGraph.CreateReverseMaps();
            clusterCopyToOrigMap = new Dictionary<TreeNode<Vertex>, TreeNode<Vertex>>();
            // The root copy has no parent, which marks it as the whole graph in the later
            // algorithms.
            inclusionTree = new TreeNode<Vertex>(null);
            Copy(inclusionTree, prototype.inclusionTree);
        }

        /// <summary>
        /// Copies the inclusion tree
        /// </summary>
        /// <param name="copy"></param>
        /// <param name="original"></param>
        private void Copy(TreeNode<Vertex> copy, TreeNode<Vertex> original) {
            // Runs depth-first over the prototype tree and keeps the same shape: a node with null
            // Children stays a leaf and points to the copied vertex.
            copy.debugId = original.debugId;
            if (original.Children != null) {
                // Only cluster nodes are recorded; leaves are matched through the vertex map
                // instead.
                clusterCopyToOrigMap[copy] = original;
                foreach (TreeNode<Vertex> child in original.Children) {
                    TreeNode<Vertex> childCopy = new TreeNode<Vertex>(copy);
                    // A new node starts with an empty child list, so a leaf has to be marked by
                    // setting Children to null explicitly.
                    if (child.Children == null)
                        childCopy.Children = null;                            // cluster with 1 vertex: it's a leaf
                    copy.Children.Add(childCopy);
                    Copy(childCopy, child);
                }
            }
            else {
                // A leaf whose vertex was not copied would throw KeyNotFoundException here.
                copy.Data = underlyingGraph.vertexOrigToCopyMap[original.Data];                      // it's a leaf
            }
        }


        /// <summary>
        /// Collects the vertices of all leaves below the cluster; the result is empty only if every
        /// branch ends in a cluster with no children.
        /// </summary>
        public Set<Vertex> GetClusterVertices(TreeNode<Vertex> cluster) {
            Set<Vertex> vertices = new Set<Vertex>();
            GetVertices(cluster, vertices);
            return vertices;
        }

        /// <summary>
        /// A private recursive function used by the GetClusterVertices function above
        /// </summary>
        /// <param name="treeNode"></param>
        private void GetVertices(TreeNode<Vertex> treeNode, Set<Vertex> vertices) {
            if (treeNode.Children != null) {
                foreach (TreeNode<Vertex> child in treeNode.Children)
                    GetVertices(child, vertices);
            }
            else {
                vertices.Add(treeNode.Data);
            }
        }

        /// <summary>
        /// Returns only cluster nodes, in pre-order with each parent before its children; leaves
        /// are left out.
        /// </summary>
        public List<TreeNode<Vertex>> GetClusters() {
            List<TreeNode<Vertex>> list = new List<TreeNode<Vertex>>();
            GetClusters(inclusionTree, list);
            return list;
        }

        /// <summary>
        /// A recursive function used by the GetClusters function above
        /// </summary>
        /// <param name="parentCluster"></param>
        public void GetClusters(TreeNode<Vertex> parentCluster, List<TreeNode<Vertex>> list) {
            if (parentCluster.Children != null) {
                list.Add(parentCluster);
                foreach (TreeNode<Vertex> cluster in parentCluster.Children)
                    GetClusters(cluster, list);
            }
        }


        /// <summary>
        /// Induced subgraph by the set of vertices of a cluster
        /// </summary>
        /// <param name="cluster"></param>
        /// <returns></returns>
        public Graph GetInducedSubgraph(TreeNode<Vertex> cluster) {
            // The true argument is passed on to the Graph constructor unchanged; the induced graph
            // keeps only edges with both ends in the cluster.
            return new Graph(underlyingGraph, GetClusterVertices(cluster).Keys, true);
        }


        public Graph GetInducedSubgraph(Set<Vertex> clusterVertices) {
            return new Graph(underlyingGraph, clusterVertices.Keys, true);
        }


        /// <summary>
        /// Decides whether the graph with the clustering is planar
        /// </summary>
        /// <returns>true if the graph with the clustering is planar, false otherwise</returns>
        public bool IsPlanar() {
            // Clustered planarity implies plain planarity, so a non-planar graph is rejected
            // before any cluster is contracted.
            if (!underlyingGraph.IsPlanar())
                return false;
            return TestClusterAndReplace(inclusionTree);
        }

        /// <summary>
        /// Works bottom-up: every child cluster is tested and contracted into a wheel first, so the
        /// current cluster's induced graph already contains its children's wheels and no nested
        /// clusters.
        /// </summary>
        private bool TestClusterAndReplace(TreeNode<Vertex> cluster) {
            if (cluster.Children == null)
                return true;

            // Contracting a child changes cluster.Children (the child is removed and wheel
            // vertices are added), so the loop iterates over a snapshot.
            List<TreeNode<Vertex>> children = new List<TreeNode<Vertex>>(cluster.Children);
            foreach (TreeNode<Vertex> child in children) {
                if (!TestClusterAndReplace(child))
                    return false;
            }

            // reaching this point, all inner clusters have been tested for planarity
            // and replaced with wheel graphs in the underlying graph

            Set<Vertex> clusterVertices = GetClusterVertices(cluster);
            Graph inducedGraph = GetInducedSubgraph(clusterVertices);
            inducedGraph.CreateReverseMaps();                                   // after the call to GetInducedSubgraph, the map isn't computed
            // Lambda stands for everything outside the cluster: each edge that crosses the cluster
            // border becomes an edge to lambda. The root cluster has no outside and so gets no
            // lambda.
            Vertex lambda = null;
            Dictionary<Edge, Vertex> borderInducedEdgeToOrigMap = new Dictionary<Edge, Vertex>();

            if (cluster.Parent != null) {                                                       // not the whole graph
                lambda = new Vertex();
                inducedGraph.Vertices.Add(lambda);

                // An edge is seen from its inner endpoint. Only edges with exactly one end inside
                // the cluster are redirected, so an inner edge never gets an edge to lambda.
                foreach (Vertex v in clusterVertices) {
                    foreach (Edge edgeToExternalVertex in v.Edges) {
                        if (clusterVertices.Contains(edgeToExternalVertex.Origin) && !clusterVertices.Contains(edgeToExternalVertex.Destination)) {
                            Edge edge = inducedGraph.AddEdge(inducedGraph.vertexOrigToCopyMap[edgeToExternalVertex.Origin], lambda);
                            inducedGraph.edgeCopyToOrigMap[edge] = edgeToExternalVertex;                    // for safety: does not appear to be used
                            // Keyed by the underlying-graph edge and valued by its outer endpoint;
                            // the wheel is later attached to that outer vertex.
                            borderInducedEdgeToOrigMap[edgeToExternalVertex] = edgeToExternalVertex.Destination;
                        }
                        else if (!clusterVertices.Contains(edgeToExternalVertex.Origin) && clusterVertices.Contains(edgeToExternalVertex.Destination)) {
                            Edge edge = inducedGraph.AddEdge(lambda, inducedGraph.vertexOrigToCopyMap[edgeToExternalVertex.Destination]);
                            inducedGraph.edgeCopyToOrigMap[edge] = edgeToExternalVertex;                    // for safety: does not appear to be used
                            borderInducedEdgeToOrigMap[edgeToExternalVertex] = edgeToExternalVertex.Origin;
                        }
                    }
                }
            }

            // compute the biconnected components of the induced graph, test them and replace blocks other than the one containing
            // lambda with edges connecting some of their original vertices

            Graph[] blocks = inducedGraph.GetBiconnectedComponents(true);
            PQTree<Edge> savedPqTree = null;
            Graph savedBlock = null;

            foreach (Graph block in blocks) {
                // Lambda is one vertex, but it can be a cut vertex; only the blocks that hold it
                // get an st-numbering with lambda as the source.
                bool blockContainsLambda = lambda != null && block.vertexCopyToOrigMap.ContainsValue(lambda);
                List<Vertex> stNumbering = null;
                if (blockContainsLambda)
                    stNumbering = block.GetStNumbering(lambda);
                EmbeddingInfo embeddingData = new EmbeddingInfo(stNumbering, blockContainsLambda);
                if (!block.IsPlanarSingleBicomponent(embeddingData))
                    return false;

                if (blockContainsLambda) {
                    // If lambda lies in several blocks, only the last block's pq-tree is kept for
                    // the wheel.
                    savedPqTree = embeddingData.savedPqTree;
                    savedBlock = block;
                }
            }

            // no failures to planarity so far - replace cluster with a wheel graph in the graph

            if (cluster.Parent != null) {
                // savedPqTree stays null when no block contains lambda, which happens for example
                // when no edge leaves the cluster; then the cluster is removed and no wheel is
                // built.
                if (savedPqTree != null) {                                                       // not degenerate case
                    // Breadth-first walk of the pq-tree. The two queues are filled together, so
                    // the n-th pq node dequeued matches the n-th wheel vertex dequeued.
                    Queue<PQTree<Edge>.Node> internalPqTreeNodes = new Queue<PQTree<Edge>.Node>();
                    internalPqTreeNodes.Enqueue(savedPqTree.Root);

                    // The wheel vertices become direct children of the parent cluster, so the
                    // parent's induced graph includes them.
                    Vertex rootVertex = underlyingGraph.AddVertex();
                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, rootVertex));
                    Queue<Vertex> wheelGraphVertices = new Queue<Vertex>();
                    wheelGraphVertices.Enqueue(rootVertex);
                    while (internalPqTreeNodes.Count > 0) {
                        PQTree<Edge>.Node pqNode = internalPqTreeNodes.Dequeue();
                        Vertex graphNode = wheelGraphVertices.Dequeue();
                        // In a P-node the children can be permuted freely, so each child is joined
                        // to the center vertex alone like a star.
                        if (pqNode.Type == NodeType.PNode) {
                            PQTree<Edge>.Node child = pqNode.ChildLink;
                            // P-node children form a circular list; the loop stops after it
                            // returns to ChildLink.
                            do {
                                if (child.HasChildren()) {
                                    internalPqTreeNodes.Enqueue(child);
                                    Vertex newWheelVertex = underlyingGraph.AddVertex();
                                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newWheelVertex));
                                    wheelGraphVertices.Enqueue(newWheelVertex);
                                    underlyingGraph.AddEdge(graphNode, newWheelVertex);
                                }
                                else {
                                    // A leaf is a border edge: map it to the induced graph, then
                                    // to the underlying edge, and connect it to that edge's outer
                                    // endpoint.
                                    Edge virtualEdge = child.Data;
                                    Edge inducedEdge = inducedGraph.edgeCopyToOrigMap[savedBlock.edgeCopyToOrigMap[virtualEdge]];
                                    underlyingGraph.AddEdge(graphNode, borderInducedEdgeToOrigMap[inducedEdge]);
                                }
                                child = child.NextPSibling;
                            }
                            while (child != pqNode.ChildLink);
                        }
                        else if (pqNode.Type == NodeType.QNode) {
                            PQTree<Edge>.Node prevChild = null;
                            // The walk starts at one end child and moves through immediateSiblings
                            // away from the previous child; GetOther returns null past the far
                            // end, which ends the loop.
                            PQTree<Edge>.Node child = pqNode.EndMostChildren[0];
                            Vertex prevQNode = graphNode;

                            Vertex newHub = underlyingGraph.AddVertex();
                            cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newHub));
                            underlyingGraph.AddEdge(newHub, graphNode);
                            do {
                                Vertex newQGraphNode = underlyingGraph.AddVertex();
                                cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newQGraphNode));
                                underlyingGraph.AddEdge(newHub, newQGraphNode);
                                // The first rim vertex is joined to graphNode; every later one is
                                // joined to the rim vertex before it.
                                underlyingGraph.AddEdge(prevQNode, newQGraphNode);
                                if (child.HasChildren()) {
                                    internalPqTreeNodes.Enqueue(child);
                                    Vertex newWheelVertex = underlyingGraph.AddVertex();
                                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newWheelVertex));
                                    wheelGraphVertices.Enqueue(newWheelVertex);
                                    underlyingGraph.AddEdge(newQGraphNode, newWheelVertex);
                                }
                                else {
                                    Edge virtualEdge = child.Data;
                                    Edge inducedEdge = inducedGraph.edgeCopyToOrigMap[savedBlock.edgeCopyToOrigMap[virtualEdge]];
                                    underlyingGraph.AddEdge(newQGraphNode, borderInducedEdgeToOrigMap[inducedEdge]);
                                }
                                prevQNode = newQGraphNode;

                                PQTree<Edge>.Node next = child.immediateSiblings.GetOther(prevChild);
                                prevChild = child;
                                child = next;
                            }
                            while (child != null);
                            underlyingGraph.AddEdge(prevQNode, graphNode);                  // close the cycle back to the rootVertex
                        }
                    }
                }

                // Every vertex of the cluster, including the wheels of inner clusters that were
                // already contracted, is removed from the underlying graph; the new wheel takes
                // their place.
                foreach (Vertex originalVertex in inducedGraph.Vertices) {                        // clean up the underlying graph
                    if (originalVertex == lambda)                                                 // lambda is not in underlyingGraph
                        continue;
                    underlyingGraph.RemoveVertex(inducedGraph.vertexCopyToOrigMap[originalVertex]);
                }
                // Removed after the wheel vertices were added to the parent's children, so the
                // parent keeps the new wheel vertices and loses only this cluster.
                cluster.Parent.Children.Remove(cluster);                                          // cluster no longer needed - contracted into a wheel graph
            }

            return true;
        }























        // ========================================  FOR EMBEDDING COMPUTATION =====================================================









        /// <summary>
        /// Computes the embedding w.r.t. the clustering on a copy of this graph
        /// </summary>
        /// <returns></returns>
        public ClusteredEmbedding GetPlanarEmbedding() {
            // The copy is contracted and restored during the computation, so this graph and its
            // inclusion tree are left unchanged.
            ClusteredGraph copy = new ClusteredGraph(this);
            return copy.DoGetEmbedding();               // we tell the copy to do get the embedding
        }

        private ClusteredEmbedding DoGetEmbedding() {
            if (!underlyingGraph.IsPlanar())
                return null;

            // All working maps are rebuilt on each call, so a new run does not keep entries from
            // an earlier one.
            clusterStack = new Stack<TreeNode<Vertex>>();
            clusterToPqTreeMap = new Dictionary<TreeNode<Vertex>, EmbeddingInfo>();
            clusterToConnectingBlockMap = new Dictionary<TreeNode<Vertex>, Graph>();
            wheelVirtualEdgeMap = new Dictionary<Edge, Edge>();
            clusterToPartialEmbeddingMap = new Dictionary<TreeNode<Vertex>, Embedding>();
            clusterToInducedSubgraphMap = new Dictionary<TreeNode<Vertex>, Graph>();
            allHubs = new Set<Vertex>();
            clusterHubs = new Dictionary<TreeNode<Vertex>, Set<Vertex>>();
            wheelGraphVertexToClusterMap = new Dictionary<Vertex, TreeNode<Vertex>>();
            clusterWheelVerticesToClusterMap = new Dictionary<TreeNode<Vertex>, Dictionary<Vertex, TreeNode<Vertex>>>();
            clusterToVirtualSinkMap = new Dictionary<TreeNode<Vertex>, Vertex>();
            // On success the root cluster's partial embedding, which holds the uncontracted
            // remainder, is the starting point that Embed expands.
            if (GenerateWheelGraphs(inclusionTree)) {
                Embedding embedding = clusterToPartialEmbeddingMap[inclusionTree];
                ClusteredEmbedding clusteredEmbedding = new ClusteredEmbedding(embedding);
                Embed(clusteredEmbedding);
                return clusteredEmbedding;
            }
            return null;
        }




        /// <summary>
        /// Same bottom-up contraction as TestClusterAndReplace, but it also records everything
        /// Embed needs to undo each contraction in reverse order.
        /// </summary>
        private bool GenerateWheelGraphs(TreeNode<Vertex> cluster) {
            if (cluster.Children == null)                                   // single vertex cluster - no processing
                return true;

            List<TreeNode<Vertex>> children = new List<TreeNode<Vertex>>(cluster.Children);
            foreach (TreeNode<Vertex> child in children) {
                if (!GenerateWheelGraphs(child))
                    return false;
            }

            // reaching this point, all inner clusters have been tested for non-planarity
            // and replaced with wheel graphs in the underlying graph

            clusterStack.Push(cluster);
            Set<Vertex> clusterVertices = GetClusterVertices(cluster);
            Graph inducedGraph = GetInducedSubgraph(clusterVertices);
            inducedGraph.CreateReverseMaps();                               // after the call to GetInducedSubgraph, the map isn't computed
            clusterToInducedSubgraphMap[cluster] = inducedGraph;
            clusterHubs[cluster] = new Set<Vertex>();
            clusterWheelVerticesToClusterMap[cluster] = new Dictionary<Vertex, TreeNode<Vertex>>();
            Vertex lambda = null;                                           // lambda is not defined for the whole graph
            Dictionary<Edge, Vertex> borderInducedEdgeCopyToOrigMap = new Dictionary<Edge, Vertex>();

            if (cluster.Parent != null) {                                   // not the whole graph -> create lambda

                // prepare the induced graph to compute the embedding of the cluster

                lambda = new Vertex();
                inducedGraph.Vertices.Add(lambda);

                foreach (Vertex v in clusterVertices) {
                    foreach (Edge edgeToExternalVertex in v.Edges) {
                        if (clusterVertices.Contains(edgeToExternalVertex.Origin) && !clusterVertices.Contains(edgeToExternalVertex.Destination)) {
                            Edge edge = inducedGraph.AddEdge(inducedGraph.vertexOrigToCopyMap[edgeToExternalVertex.Origin], lambda);
                            inducedGraph.edgeCopyToOrigMap[edge] = edgeToExternalVertex;                    // for safety: does not appear to be used
                            borderInducedEdgeCopyToOrigMap[edgeToExternalVertex] = edgeToExternalVertex.Destination;
                        }
                        else if (!clusterVertices.Contains(edgeToExternalVertex.Origin) && clusterVertices.Contains(edgeToExternalVertex.Destination)) {
                            Edge edge = inducedGraph.AddEdge(lambda, inducedGraph.vertexOrigToCopyMap[edgeToExternalVertex.Destination]);
                            inducedGraph.edgeCopyToOrigMap[edge] = edgeToExternalVertex;                    // for safety: does not appear to be used
                            borderInducedEdgeCopyToOrigMap[edgeToExternalVertex] = edgeToExternalVertex.Origin;
                        }
                    }
                }

                // Here a lambda without edges is removed, so clusterToVirtualSinkMap has no entry
                // for that cluster.
                if (lambda.Degree == 0)                                     // no edges leave the cluster - lambda is not needed
                    inducedGraph.RemoveVertex(lambda);
                else
                    clusterToVirtualSinkMap[cluster] = lambda;
            }

            // compute the books embedding of the induced graph and store it for future reference

            Embedding partialEmbedding = new Embedding(inducedGraph);
            clusterToPartialEmbeddingMap[cluster] = partialEmbedding;

            // compute the biconnected components of the induced graph and process them one at a time

            Graph[] blocks = inducedGraph.GetBiconnectedComponents(true);
            PQTree<Edge> savedPqTree = null;
            Graph savedBlock = null;


            foreach (Graph block in blocks) {
                bool blockContainsLambda = lambda != null && block.vertexCopyToOrigMap.ContainsValue(lambda);
                List<Vertex> stNumbering = null;
                if (blockContainsLambda)                                                        // block is the bicomponent containing lambda
                    stNumbering = block.GetStNumbering(lambda);

                // The planarity test runs on its own EmbeddingInfo with false, so the pq-tree is
                // neither saved nor changed by this test; the embedding call below gets a fresh
                // one.
                if (!block.IsPlanarSingleBicomponent(new EmbeddingInfo(stNumbering, false)))
                    return false;

                EmbeddingInfo embeddingData = new EmbeddingInfo(stNumbering, blockContainsLambda);
                Dictionary<Vertex,List<Edge>> embedding = block.GetPlanarEmbeddingSingleBicomp(embeddingData);

                if (blockContainsLambda) {
                    savedPqTree = embeddingData.savedPqTree;
                    savedBlock = block;
                    // The EmbeddingInfo is kept so that Embed can later rerun the embedding of
                    // this block with a forced order of the border edges.
                    clusterToPqTreeMap[cluster] = embeddingData;
                    clusterToConnectingBlockMap[cluster] = block;
                }
                else {
                    //No need to LCA-swap here, since it will not be involved in pairing.

                    partialEmbedding.AddBlockEmbedding(block, embedding);
                }
            }

            // no failures to non-planarity so far - replace cluster with a wheel graph in the underlying graph, and with the corresponding hubs
            // in the clustered embedding

            if (cluster.Parent != null) {
                // Hubs and wheel vertices of inner clusters that lie inside this cluster are
                // recorded under their original vertices before being removed, so they can be
                // identified again in Embed.
                foreach (Vertex inducedVertex in inducedGraph.Vertices) {        // clean up the underlying graph
                    if (inducedVertex == lambda)                                // lambda is unique to each induced graph - ignore it: it's not in underlyingGraph
                        continue;
                    Vertex originalVertex = inducedGraph.vertexCopyToOrigMap[inducedVertex];
                    if (allHubs.Contains(originalVertex))                        // keep only hubs in the induced graph
                        clusterHubs[cluster].Add(originalVertex);
                    if (wheelGraphVertexToClusterMap.ContainsKey(originalVertex))
                        clusterWheelVerticesToClusterMap[cluster][originalVertex] = wheelGraphVertexToClusterMap[originalVertex];
                    underlyingGraph.RemoveVertex(originalVertex);
                }

                // Removed before the wheel is built here, unlike in TestClusterAndReplace; the
                // parent still gets the wheel vertices added below.
                cluster.Parent.Children.Remove(cluster);                        // the cluster itself is no longer needed - we replace it with a wheel graph

                // proceed with replacing the cluster itself  - create the corresponding wheel graph; note that none of the wheel graph vertices is in a cluster

                if (savedPqTree != null) {                                                 // not degenerate case

                    Queue<PQTree<Edge>.Node> pqNodes = new Queue<PQTree<Edge>.Node>();
                    pqNodes.Enqueue(savedPqTree.Root);

                    // Each wheel vertex is tagged with this cluster. Embed later finds the wheel
                    // by this tag, not by tree membership.
                    Vertex rootVertex = underlyingGraph.AddVertex();
                    wheelGraphVertexToClusterMap[rootVertex] = cluster;
                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, rootVertex));
                    Queue<Vertex> wheelGraphVertices = new Queue<Vertex>();
                    wheelGraphVertices.Enqueue(rootVertex);
                    while (pqNodes.Count > 0) {
                        PQTree<Edge>.Node pqNode = pqNodes.Dequeue();
                        Vertex graphNode = wheelGraphVertices.Dequeue();
                        if (pqNode.Type == NodeType.PNode) {
                            PQTree<Edge>.Node child = pqNode.ChildLink;
                            do {
                                if (child.HasChildren()) {
                                    pqNodes.Enqueue(child);
                                    Vertex newWheelVertex = underlyingGraph.AddVertex();
                                    wheelGraphVertexToClusterMap[newWheelVertex] = cluster;
                                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newWheelVertex));
                                    wheelGraphVertices.Enqueue(newWheelVertex);
                                    underlyingGraph.AddEdge(graphNode, newWheelVertex);
                                }
                                else {
                                    Edge virtualEdge = child.Data;
                                    Edge inducedEdge = inducedGraph.edgeCopyToOrigMap[savedBlock.edgeCopyToOrigMap[virtualEdge]];
                                    Edge wheelEdge = underlyingGraph.AddEdge(graphNode, borderInducedEdgeCopyToOrigMap[inducedEdge]);
                                    // Links the real edge to its pq leaf, so the circular order
                                    // around the wheel can be turned back into a block edge order.
                                    wheelVirtualEdgeMap[wheelEdge] = virtualEdge;
                                }
                                child = child.NextPSibling;
                            }
                            while (child != pqNode.ChildLink);
                        }
                        else if (pqNode.Type == NodeType.QNode) {
                            PQTree<Edge>.Node prevChild = null;
                            PQTree<Edge>.Node child = pqNode.EndMostChildren[0];
                            Vertex prevQNode = graphNode;

                            Vertex newHub = underlyingGraph.AddVertex();
                            allHubs.Add(newHub);
                            cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newHub));
                            wheelGraphVertexToClusterMap[newHub] = cluster;
                            underlyingGraph.AddEdge(newHub, graphNode);
                            do {
                                Vertex newQGraphNode = underlyingGraph.AddVertex();
                                cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newQGraphNode));
                                wheelGraphVertexToClusterMap[newQGraphNode] = cluster;
                                underlyingGraph.AddEdge(newHub, newQGraphNode);
                                underlyingGraph.AddEdge(prevQNode, newQGraphNode);
                                if (child.HasChildren()) {
                                    pqNodes.Enqueue(child);
                                    Vertex newWheelVertex = underlyingGraph.AddVertex();
                                    cluster.Parent.Children.Add(new TreeNode<Vertex>(cluster.Parent, newWheelVertex));
                                    wheelGraphVertexToClusterMap[newWheelVertex] = cluster;
                                    wheelGraphVertices.Enqueue(newWheelVertex);
                                    underlyingGraph.AddEdge(newQGraphNode, newWheelVertex);
                                }
                                else {
                                    Edge virtualEdge = child.Data;
                                    Edge inducedEdge = inducedGraph.edgeCopyToOrigMap[savedBlock.edgeCopyToOrigMap[virtualEdge]];
                                    Edge wheelEdge = underlyingGraph.AddEdge(newQGraphNode, borderInducedEdgeCopyToOrigMap[inducedEdge]);
                                    wheelVirtualEdgeMap[wheelEdge] = virtualEdge;
                                }
                                prevQNode = newQGraphNode;

                                PQTree<Edge>.Node next = child.immediateSiblings.GetOther(prevChild);
                                prevChild = child;
                                child = next;
                            }
                            while (child != null);
                            underlyingGraph.AddEdge(prevQNode, graphNode);                  // close the cycle back to the rootVertex
                        }
                    }
                }
            }
            else {
                // the whole graph was not replaced with a wheel graph;
                // collect the hubs and wheel vertices that remain in the underlying graph
                foreach (Vertex v in underlyingGraph.Vertices) {
                    // The root is never contracted, so hubs and wheels of top-level clusters are
                    // still in the underlying graph and are recorded here under the root.
                    if (allHubs.Contains(v)) {
                        clusterHubs[cluster].Add(v);
                    }
                    if (wheelGraphVertexToClusterMap.ContainsKey(v)) {
                        clusterWheelVerticesToClusterMap[cluster][v] = wheelGraphVertexToClusterMap[v];
                    }
                }
            }
            return true;
        }










        /// <summary>
        /// For every hub, places the edge connecting two consecutive hub neighbours next to the hub edges
        /// in the edge orders of these neighbours.
        /// </summary>
        /// <param name="embedding"></param>
        private void Formalize(Embedding embedding) {
            // For each hub, every pair of neighbours that follow each other around it is joined by
            // a rim edge ab. In a's order ab is placed just before the hub edge, and in b's order
            // just after it, so that the rim closes a face with the hub.
            foreach (Vertex v in underlyingGraph.Vertices) {
                if (allHubs.Contains(v)) {
                    List<Edge> edges = embedding[v];
                    for (int i = 0; i < edges.Count; i++) {
                        Edge currHubEdge = edges[i];
                        // Wraps around: with 4 hub edges, i = 3 pairs with index 0.
                        Edge nextHubEdge = edges[(i + 1) % edges.Count];
                        Vertex a = currHubEdge.GetOtherEnd(v);
                        Vertex b = nextHubEdge.GetOtherEnd(v);
                        Edge abEdge = a.GetCommonEdge(b);
                        List<Edge> aEdges = embedding[a];
                        int abEdgeIdx = aEdges.IndexOf(abEdge);
                        int currEdgeIdx = aEdges.IndexOf(currHubEdge);
                        // Already in place when ab is directly before the hub edge in cyclic
                        // order; for example with 5 edges, ab at index 4 and the hub edge at 0.
                        if ((abEdgeIdx + 1) % aEdges.Count != currEdgeIdx) {
                            aEdges.Remove(abEdge);
                            // Removing ab can move the hub edge down by one, so its index is read
                            // again.
                            currEdgeIdx = aEdges.IndexOf(currHubEdge);
                            aEdges.Insert(currEdgeIdx, abEdge);
                        }
                        List<Edge> bEdges = embedding[b];
                        abEdgeIdx = bEdges.IndexOf(abEdge);
                        int nextEdgeIdx = bEdges.IndexOf(nextHubEdge);
                        // Insertion at (index + 1) % Count; when the hub edge is last, ab goes to
                        // the front, which is the same position in cyclic order.
                        if ((nextEdgeIdx + 1) % bEdges.Count != abEdgeIdx) {
                            bEdges.Remove(abEdge);
                            nextEdgeIdx = bEdges.IndexOf(nextHubEdge);
                            bEdges.Insert((nextEdgeIdx + 1) % bEdges.Count, abEdge);
                        }
                    }
                }
            }
        }














        /// <summary>
        /// This is the final method for computing the embedding. 
        /// </summary>
        /// <param name="embedding"></param>
        /// <returns></returns>
        private void Embed(ClusteredEmbedding embedding) {
            // Maps the pq leaf edges back to the wheel edges that stand for them.
            Dictionary<Edge, Edge> virtualWheelEdgeMap = CreateReverseMap(wheelVirtualEdgeMap);
            // The first pop is the root, which was pushed last; its embedding is already complete,
            // so only the hubs need formalizing.
            TreeNode<Vertex> cluster = clusterStack.Pop();
            Graph clusterGraph = clusterToInducedSubgraphMap[cluster];
            Formalize(embedding);                                           // formalize the embedding of the whole graph from the initial wheel hubs

            // Each remaining cluster is expanded inside an embedding that already holds its
            // parent's level, which is why the order is parent before child.
            while (clusterStack.Count > 0) {
                TreeNode<Vertex> cluster2 = clusterStack.Pop();
                Graph cluster2Graph = clusterToInducedSubgraphMap[cluster2];
                Graph partialGraph = clusterToConnectingBlockMap.ContainsKey(cluster2) ? clusterToConnectingBlockMap[cluster2] : null;
                Vertex cluster2Lambda;
                clusterToVirtualSinkMap.TryGetValue(cluster2, out cluster2Lambda);
                Set<Vertex> cluster2hubs = clusterHubs[cluster2];
                Dictionary<Vertex, TreeNode<Vertex>> cluster2wheel = clusterWheelVerticesToClusterMap[cluster2];

                List<Vertex> verticesToRemove = new List<Vertex>();
                foreach (Vertex ugv in underlyingGraph.Vertices) {
                    // The tag map is used because the tree's children lists are changed during
                    // expansion; a vertex without a tag is skipped.
                    if (wheelGraphVertexToClusterMap.ContainsKey(ugv) && wheelGraphVertexToClusterMap[ugv] == cluster2)                  // do not call "cluster2.children.contains" !!!
                        verticesToRemove.Add(ugv);
                }
                // Reattaches the cluster that was removed from its parent during contraction.
                cluster2.Parent.Children.Add(cluster2);
                foreach (Vertex cluster2GraphVertex in cluster2Graph.Vertices) {
                    // A cluster whose lambda was removed has no entry in clusterToVirtualSinkMap,
                    // so cluster2Lambda is null for it.
                    if (cluster2GraphVertex == cluster2Lambda)
                        continue;                                       // do not place the lambda vertex in the underlying graph
                    Vertex underlyingGraphVertex = cluster2Graph.vertexCopyToOrigMap[cluster2GraphVertex];
                    underlyingGraph.Vertices.Add(underlyingGraphVertex);
                    if (cluster2wheel.ContainsKey(cluster2GraphVertex))
                        cluster2wheel[underlyingGraphVertex] = cluster2wheel[cluster2GraphVertex];
                    if (cluster2hubs.Contains(cluster2GraphVertex))
                        allHubs[underlyingGraphVertex] = cluster2hubs[cluster2GraphVertex];
                }

                // Every inner edge is seen from both of its endpoints, so the set keeps it from
                // being added twice.
                Set<Edge> addedInducedEdges = new Set<Edge>();
                foreach (Vertex cluster2GraphVertex in cluster2Graph.Vertices) {
                    if (cluster2GraphVertex == cluster2Lambda)           // do not consider edges to the lambda vertex
                        continue;
                    foreach (Edge cluster2Edge in cluster2GraphVertex.Edges) {
                        Vertex othercluster2GraphVertex = cluster2Edge.GetOtherEnd(cluster2GraphVertex);
                        if (othercluster2GraphVertex != cluster2Lambda
                            && !addedInducedEdges.Contains(cluster2Edge))
                        {
                            Edge underlyingGraphEdge = cluster2Graph.edgeCopyToOrigMap[cluster2Edge];
                            underlyingGraph.AddEdge(underlyingGraphEdge);
                            addedInducedEdges.Add(cluster2Edge);
                        }
                    }
                }

                // choose the initial hub edge for the embedding

                Edge outerInducedGraphEdge = null;                              // an edge of cluster2Graph that is immediately after the wheel around cluster2
                Vertex outerHub = null;
                foreach (Vertex wheelVertex in verticesToRemove) {
                    foreach (Edge edge in wheelVertex.Edges) {
                        Vertex otherVertex = edge.GetOtherEnd(wheelVertex);
                        if (!wheelGraphVertexToClusterMap.ContainsKey(otherVertex) || wheelGraphVertexToClusterMap[otherVertex] != cluster2) {
                            outerInducedGraphEdge = edge;
                            outerHub = wheelVertex;
                            break;
                        }
                        // Exits the inner loop once an edge has been found.
                        if (outerInducedGraphEdge != null)
                            break;
                    }
                }

                // follow the cycle until we arrive at outerInducedGraphEdge again
                
                List<Edge> virtualEmbeddingEdgeOrder = new List<Edge>();        // the embedding of the cluster
                virtualEmbeddingEdgeOrder.Add(outerInducedGraphEdge);
                int idx = embedding[outerHub].IndexOf(outerInducedGraphEdge);
                Edge currEdge = null;
                // Walks around the outside of the wheel. Border edges are collected in cyclic
                // order; edges that go into another wheel vertex move the walk to that vertex. It
                // ends when the starting edge comes up again.
                while (currEdge != outerInducedGraphEdge) {
                    int tempIdx = (idx + 1) % embedding[outerHub].Count;
                    currEdge = embedding[outerHub][tempIdx];
                    Vertex otherVertex = currEdge.GetOtherEnd(outerHub);
                    tempIdx = embedding[otherVertex].IndexOf(currEdge);
                    if (!wheelGraphVertexToClusterMap.ContainsKey(otherVertex) || wheelGraphVertexToClusterMap[otherVertex] != cluster2) {
                        if (currEdge != outerInducedGraphEdge)                  // the cycle is complete when we are back to this edge
                            virtualEmbeddingEdgeOrder.Add(currEdge);
                        idx = (idx + 1) % embedding[outerHub].Count;
                    }
                    else {
                        idx = tempIdx;
                        outerHub = otherVertex;
                    }
                }

                Dictionary<Vertex, List<Edge>> clusterInternalEmbedding = null;             // the internal embedding of the cluster
                List<Edge> partialEmbeddingVirtualEdgeOrder = new List<Edge>();             // the embedding of the hub

                // Only clusters with a lambda block have a saved pq-tree; for the others the
                // border edge order does not constrain any block.
                if (clusterToPqTreeMap.ContainsKey(cluster2)) {                         // not a triconnected cluster
                    // we need to correct the input for GetPlanarEmbeddingSingleBicomp with respect to I-node embeddings

                    EmbeddingInfo embeddingData = clusterToPqTreeMap[cluster2];
                    List<Vertex> stOrder = embeddingData.verticesInStOrder;
                    // The edge between the first and the last st-vertex is the edge at lambda used
                    // as a reference; the order is rotated so that it comes first.
                    Edge tEdge = stOrder[0].GetCommonEdge(stOrder[stOrder.Count - 1]);

                    foreach (Edge virtualEdge in virtualEmbeddingEdgeOrder) 
                        partialEmbeddingVirtualEdgeOrder.Add(wheelVirtualEdgeMap[virtualEdge]);
                    int idx1 = partialEmbeddingVirtualEdgeOrder.IndexOf(tEdge);
                    // Rotation example: order [e1, e2, t, e3] with t at index 2 becomes [t, e3,
                    // e1, e2].
                    List<Edge> toMove = partialEmbeddingVirtualEdgeOrder.GetRange(idx1, partialEmbeddingVirtualEdgeOrder.Count - idx1);
                    partialEmbeddingVirtualEdgeOrder.RemoveRange(idx1, partialEmbeddingVirtualEdgeOrder.Count - idx1);
                    partialEmbeddingVirtualEdgeOrder.InsertRange(0, toMove);

                    // Forces the block embedding to match the order of the border edges found
                    // around the wheel, so the expanded cluster fits the surrounding embedding.
                    embeddingData.tEdgeOrder = partialEmbeddingVirtualEdgeOrder;
                    clusterInternalEmbedding = partialGraph.GetPlanarEmbeddingSingleBicomp(embeddingData);
                }

                // use partialEmbedding, to construct the embedding of the cluster_2 vertices AND to LCA-toggle the hubs only according to
                // partialEmbeddingVirtualEdgeOrder and the edge orders in partialEmbedding, which all refer to the original vertices and edges; 
                // recall that this is very easy / cheap for outerplanar graphs

                Embedding partialEmbedding = clusterToPartialEmbeddingMap[cluster2];
                // The connecting block is added only now, after its embedding was computed against
                // the outer order.
                if (clusterInternalEmbedding != null)
                    partialEmbedding.AddBlockEmbedding(partialGraph, clusterInternalEmbedding);

                foreach (Vertex inducedVertex in partialEmbedding.Vertices) {
                    Vertex originalVertex = cluster2Graph.vertexCopyToOrigMap[inducedVertex];
                    embedding.Add(originalVertex);
                    foreach (Edge inducedEdge in partialEmbedding[inducedVertex]) {
                        Edge originalEdge = cluster2Graph.edgeCopyToOrigMap[inducedEdge];
                        embedding[originalVertex].Add(originalEdge);

                        // Border edges are placed in front of the wheel edge that stood for them
                        // in the outer vertex's order, so they take over its position.
                        if (partialEmbeddingVirtualEdgeOrder.Contains(inducedEdge)) {
                            Vertex outerVertex = originalEdge.GetOtherEnd(originalVertex);
                            int tIndex = embedding[outerVertex].IndexOf(virtualWheelEdgeMap[originalEdge]);
                            embedding[outerVertex].Insert(tIndex, originalEdge);
                            // Added here so that border edges are not in the graph while the walk
                            // above runs around the wheel.
                            underlyingGraph.AddEdge(originalEdge);                      // we do not add connecting edges before, so as to not pollute the graph
                        }
                    }
                }
                // The wheel has been replaced and is no longer needed, so it is removed from both
                // the embedding and the graph.
                foreach (Vertex v in verticesToRemove) {
                    embedding.Remove(v);
                    underlyingGraph.RemoveVertex(v);
                }

                foreach (Edge e in virtualEmbeddingEdgeOrder)
                    embedding[cluster2].Add(cluster2Graph.edgeCopyToOrigMap[e]);
                // Newly restored hubs of inner clusters get their rim edges aligned before the
                // next cluster is expanded.
                Formalize(embedding);
            }
        }

        /// <summary>
        /// Reverses a map; if two keys share a value, the last one iterated wins.
        /// </summary>
        private Dictionary<Edge, Edge> CreateReverseMap(Dictionary<Edge, Edge> map) {
            Dictionary<Edge, Edge> retMap = new Dictionary<Edge, Edge>();
            foreach (KeyValuePair<Edge, Edge> entry in map) {
                retMap[entry.Value] = entry.Key;
            }
            return retMap;
        }
    }
}
