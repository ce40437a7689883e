using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs;

// The PQ tree data structure is used to solve the consecutive ones property
// The one's property is satisfied iff the 1's are contiguous
// PQ Tree Algorithm as described in "Efficient Planarity Testing" by Booth and Lucker
#region PQ Tree
public class PQTree<T>
{
    Node root;
    Node pertinentRoot;
    List<Node> consecutiveNodes;
    List<Node> modifiedNodes;

    public PQTree()
    {
        Init();
    }

    // initialize or reinitialize a PQTree
    private void Init()
    {
        // consecutiveNodes is null only on the first call, from the constructor. On later calls
        // the labels and counters from the failed reduction are cleared first.
        if (consecutiveNodes != null)
        {
            Reinit();
            consecutiveNodes = null;
        }

        modifiedNodes = new List<Node>();
        // The root is replaced by a new empty P-node, so the existing tree is dropped whenever
        // Init runs after a failure.
        root = new Node();
    }

    // destroy all nodes created in reduction and reinitialize PQTree nodes
    // called after a successful reduction as well as after a failure
    public void Reinit()
    {
        foreach (Node node in modifiedNodes)
            node.Reinit();

        if (consecutiveNodes != null)
            foreach (Node node in consecutiveNodes)
                node.Reinit();
    }

    // this method takes a list if nodes and converts the current PQTree into a PQTree
    // which represents the permutations in which all the leaves in the list are
    // adjacent to each other - consecutive.
    // 1. Bubble Up
    // 2. Reduce
    public Node Reduction(List<Node> s)
    {
        // consecutiveNodes is stored before Reinit, so the leaves from the previous call are
        // cleared along with every node that was modified.
        consecutiveNodes = s;
        Reinit();
        // This local hides the pertinentRoot field that the templates set; the method returns
        // whatever Reduce returns.
        Node pertinentRoot = null;

        if (Bubble(s))
            pertinentRoot = Reduce(s);

        // Any failure, whether in Bubble or in Reduce, rebuilds the tree state through Init, which
        // also calls Reinit on the nodes touched during this attempt.
        if (pertinentRoot == null)
            Init();

        return pertinentRoot;
    }

    // BUBBLE
    // the first step in the reduction algorith
    public bool Bubble(List<Node> s)
    {
        // bubble up the union of paths from nodes in s starting at each node in s using
        // a priority queue. a priority queue is used because the closest nodes need to
        // be processed first. otherwise, extra work might be performed
        Queue<Node> priorityQueue = new Queue<Node>();

        // blocked counts the current blocked frontier, blockedNonLeaves counts blocked nodes not
        // yet absorbed by an unblocked neighbour, and unblocked becomes 1 once a node with no
        // parent is reached.
        int blocked = 0;
        int blockedNonLeaves = 0;
        int unblocked = 0;
        foreach (Node node in s)
            priorityQueue.Enqueue(node);
        
        List<Node> blockedList =  new List<Node>();

        // The loop runs while more than one item remains across the queue, the blocked count and
        // the unblocked flag; it stops once everything has funnelled into a single node. An empty
        // queue while the count is still above one means blocked nodes can never be resolved, so
        // the reduction fails.
        while (priorityQueue.Count + blocked + unblocked > 1)
        {
            if (priorityQueue.Count == 0)
                return false;

            Node x = priorityQueue.Dequeue();
            // Only the starting leaves reach this point without being queued; parents are marked
            // queued when they are enqueued, so they keep the pertinent leaf count they have
            // gathered.
            if (!x.Queued)
                x.PertinentLeafCount = 1;

            // Every node starts out blocked and is unblocked only if it can reach a parent, either
            // through an unblocked sibling or because it has fewer than two immediate siblings.
            x.MarkBlocked();
            List<Node> blockedSiblings = x.GetBlockedSiblings();
            List<Node> unblockedSiblings = x.GetUnblockedSiblings();

            if (unblockedSiblings.Count > 0)
            {
                Node unblockedSibling = unblockedSiblings[0];
                // A child of a Q-node may not hold a valid parent link, so it takes the parent
                // from an unblocked sibling, whose link is known to be valid.
                x.Parent = unblockedSibling.Parent;
                x.MarkUnblocked();
            }
            else
            {
                if (x.ImmediateSiblings == null || x.ImmediateSiblings.Count < 2) // this implies that x is a leaf node
                    x.MarkUnblocked();
            }

            if (!x.Blocked)
            {
                // the relation between the immediate node and its parent should be
                // preserved - parent keeps the information about it's children!
                Node parent = x.Parent;

                // maximal consecutive blocked nodes represent all the blocked siblings of x
                // which occur consecutively around x from left to right
                List<Node> mcbs = new List<Node>(0);
                // Blocked siblings that touch this node form a consecutive run, and they all take
                // the same parent. Each one adds to the parent's pertinent child count, so the
                // parent is not processed until every one of them has reported.
                if (blockedSiblings.Count > 0)
                {
                    mcbs = x.GetMaximalConsecutiveBlockedSiblings();
                    foreach (Node n in mcbs)
                    {
                        n.MarkUnblocked();
                        n.Parent = parent;
                        parent.PertinentChildCount = parent.PertinentChildCount + 1;
                    }
                }

                // A null parent means the tree root has been reached; unblocked is set to 1 rather
                // than incremented, so the loop condition counts the root only once.
                if (parent == null)
                {
                    unblocked = 1;
                }
                else
                {
                    parent.PertinentChildCount = parent.PertinentChildCount + 1;
                    if (parent.Unmarked)
                    {
                        priorityQueue.Enqueue(parent);
                        parent.MarkQueued();
                    }
                }

                // The blocked siblings just absorbed leave the blocked frontier. For example, a
                // frontier of 3 with 2 blocked siblings absorbed drops to 1.
                blocked -= blockedSiblings.Count;
                blockedNonLeaves -= mcbs.Count;
            }
            else
            {
                blockedList.Add(x);
                // A newly blocked node joins the frontier and merges with its blocked siblings
                // into one run, so the frontier grows by 1 minus the number of adjacent blocked
                // siblings.
                blocked = blocked + 1 - blockedSiblings.Count;
                blockedNonLeaves++;
            }
        }

        // Two or more separate blocked runs cannot be joined under a single parent, so the leaves
        // cannot be made consecutive.
        if (blocked > 1)
            return false; // non linear PQTree

        // A single blocked run made of several children cannot find its Q-node parent, so a
        // temporary pseudo-root Q-node stands in for it. The pseudo-root is destroyed again by
        // TemplateQ3.
        if (blocked == 1 && blockedNonLeaves > 1)
        {
            Node pseudoRoot = new Node();
            pseudoRoot.PertinentChildCount = blockedNonLeaves;
            pseudoRoot.SetPseudoRoot(blockedList);
        }

        return true;
    }

    // REDUCE
    // the second step in the reduction algorithm
    // templates are applied to the nodes of pertinent subtree to eliminate possibilties
    // that violate the consecutive ones property
    public Node Reduce(List<Node> s)
    {
        // bubble up your friends...
        Queue<Node> priorityQueue = new Queue<Node>(); // priority queue of pertinent subtree nodes

        foreach (Node node in s)
        {
            priorityQueue.Enqueue(node);
            // Each leaf counts as one pertinent leaf. Parents add their children's counts, so the
            // node whose count equals s.Count is the pertinent root.
            node.PertinentLeafCount = 1;
        }

        while (priorityQueue.Count > 0)
        {
            Node x = priorityQueue.Dequeue();
            modifiedNodes.Add(x);

            // With a single leaf, that leaf is itself the pertinent root, even though its count of
            // 1 is less than s.Count would suggest for larger sets.
            if (x.PertinentLeafCount < s.Count && s.Count != 1)
            {
                Node parent = x.Parent;
                parent.PertinentLeafCount = parent.PertinentLeafCount + x.PertinentLeafCount;
                // PertinentChildCount was raised during Bubble for each pertinent child. The
                // parent is queued only when it reaches zero, that is, after every pertinent child
                // has been processed, so templates always see children that already carry their
                // labels.
                parent.PertinentChildCount = parent.PertinentChildCount - 1;
                if (parent.PertinentChildCount == 0)
                    priorityQueue.Enqueue(parent);
                
                // apply specific templates to all nodes within pertinent subtree
                // templates for nodes that don't have all pertinent leaves
                if (!TemplateL1(x) && !TemplateP1(x) && !TemplateP3(x) && !TemplateP5(x) && !TemplateQ1(x) && !TemplateQ2(x))
                {
                    return null; // failure
                }
            }
            else
            {
                // node x is the pertinentRoot
                pertinentRoot = x;
                
                // templates for node that is pertinent root. this template takes care of extra
                // rules that apply to the pertinent root, templates for all other nodes are
                // identified for all other nodes
                if (!TemplateL1(x) && !TemplateP1(x) && !TemplateP2(x) && !TemplateP4(x) && !TemplateP6(x) && !TemplateQ1(x) && !TemplateQ2(x) && !TemplateQ3(x))
                {
                    return null; // failure
                }
            }
        }

        return pertinentRoot;
    }

    // TEMPLATE L1
    public bool TemplateL1(Node lNode)
    {
        // A leaf is a node with no children. Every leaf in the reduction set is marked full.
        if (lNode.HasChildren())
            return false;

        lNode.Label = NodeLabel.Full;
        return true;
    } // TEMPLATE L1

    // TEMPLATE P1
    public bool TemplateP1(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        // All children are full, so this node is full. A P-node with no children reaches here too,
        // but TemplateL1 has already caught that case.
        if (pNode.Children != pNode.FullChildren)
            return false;

        pNode.Label = NodeLabel.Full;
        return true;
    } // TEMPLATE P1

    // TEMPLATE P2
    public bool TemplateP2(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        if (pNode.PartialChildren > 0)
            return false;
        if (pNode.FullChildren == 0)
            return false;

        // Two or more full children sitting alongside empty ones are gathered under a new full
        // P-node, which becomes the pertinent root. When every child is full, P1 has already
        // matched, so the else branch covers a single full child.
        if (pNode.FullChildren > 1 && pNode.EmptyChildren > 0)
        {
            Node fullCombinedChild = new Node();
            fullCombinedChild.Label = NodeLabel.Full;
            pNode.MoveFullChildrenTo(fullCombinedChild);
            pNode.AddChild(fullCombinedChild);
            pertinentRoot = fullCombinedChild;
        }
        else
        {
            pertinentRoot = pNode.GetFirstFullChild();
        }

        return true;
    } // TEMPLATE P2

    // TEMPLATE P3
    public bool TemplateP3(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        if (pNode.PartialChildren > 0)
            return false;
        if (pNode.FullChildren == 0)
            return false;

        // The parent is captured before the structure changes, since ReplaceChild must run on the
        // original parent.
        Node oldParent = pNode.Parent;
        Node qNode = new Node();
        qNode.Type = NodeType.QNode;
        qNode.Label = NodeLabel.Partial;

        if (pNode.FullChildren > 1)
        {
            Node fullCombinedChild = new Node();
            fullCombinedChild.Label = NodeLabel.Full;
            pNode.MoveFullChildrenTo(fullCombinedChild);
            qNode.AddChild(fullCombinedChild);
        }
        else
        {
            Node fullChild = pNode.GetFirstFullChild();
            pNode.RemoveChild(fullChild);
            qNode.AddChild(fullChild);
        }

        // The new Q-node takes pNode's place under the old parent. Its labels and sibling links
        // are carried over by ReplaceChild.
        oldParent.ReplaceChild(pNode, qNode);

        // When more than one empty child remains, pNode itself is reused as the empty child of the
        // Q-node, after its pertinence counters are cleared. A single empty child is moved across
        // directly.
        if (pNode.EmptyChildren > 1)
        {
            Node emptyCombinedChild = pNode;
            pNode.Reinit(false);
            qNode.AddChild(emptyCombinedChild);
        }
        else
        {
            Node emptyChild = pNode.GetFirstEmptyChild();
            pNode.RemoveChild(emptyChild);
            qNode.AddChild(emptyChild);
        }

        return true;
    } // TEMPLATE P3

    // TEMPLATE P4
    public bool TemplateP4(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        if (pNode.PartialChildren != 1)
            return false;

        // The full children are grouped, under one new full node if there are several, and
        // attached to the single partial Q-node child, where AddChildToQNode puts them next to the
        // full end.
        Node partialChild = pNode.GetPartialChild(0);
        if (pNode.FullChildren > 0)
        {
            if (pNode.FullChildren > 1)
            {
                Node fullCombinedChild = new Node();
                fullCombinedChild.Label = NodeLabel.Full;
                pNode.MoveFullChildrenTo(fullCombinedChild);
                partialChild.AddChild(fullCombinedChild);
            }
            else
            {
                Node fullChild = pNode.GetFirstFullChild();
                pNode.RemoveChild(fullChild);
                partialChild.AddChild(fullChild);
            }
        }

        // When only the partial child is left, the P-node is redundant and is collapsed into it.
        // If the parent was already destroyed, the P-node takes on the child's contents in place,
        // because it cannot be replaced under that parent.
        if (pNode.Children == 1)
        {
            if (pNode.Parent != null)
            {
                if (pNode.Parent.Destroyed)
                {
                    pNode.BecomeChild(partialChild);
                }
                else
                {
                    pNode.Parent.ReplaceChild(pNode, partialChild);
                    pNode.Destroy();
                    pertinentRoot = partialChild;
                }
            }
            else // pNode is the root of the PQTree!
            {
                partialChild.Parent = null;
                // With no parent, the partial child becomes the root of the whole tree.
                Root = partialChild;
                pertinentRoot = partialChild;
            }
        }
        else
        {
            pertinentRoot = partialChild;
        }

        return true;
    } // TEMPLATE P4

    // TEMPLATE P5
    public bool TemplateP5(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        if (pNode.PartialChildren != 1)
            return false;

        Node oldParent = pNode.Parent;
        Node partialChild = pNode.GetPartialChild(0);
        // The partial child is detached first, so the full and empty child counts that follow
        // cover only the remaining siblings.
        pNode.RemoveChild(partialChild);
        if (pNode.FullChildren > 0)
        {
            if (pNode.FullChildren > 1)
            {
                Node fullCombinedChild = new Node();
                fullCombinedChild.Label = NodeLabel.Full;
                pNode.MoveFullChildrenTo(fullCombinedChild);
                partialChild.AddChild(fullCombinedChild);
            }
            else
            {
                Node fullChild = pNode.GetFirstFullChild();
                pNode.RemoveChild(fullChild);
                partialChild.AddChild(fullChild);
            }
        }

        oldParent.ReplaceChild(pNode, partialChild);
        // With no empty children the P-node is dropped; with one, that child is attached directly
        // to the Q-node; with two or more, the P-node itself is kept as an empty child on the
        // Q-node's empty side.
        switch (pNode.EmptyChildren)
        {
            case 0:
                pNode.Destroy();
                break;
            case 1:
                Node emptyChild = pNode.GetFirstEmptyChild();
                pNode.RemoveChild(emptyChild);
                partialChild.AddChild(emptyChild);
                pNode.Destroy();
                break;
            default:
                pNode.Reinit(false);
                partialChild.AddChild(pNode);
                break;
        }

        return true;
    } // TEMPLATE P5

    // TEMPLATE P6
    public bool TemplateP6(Node pNode)
    {
        if (pNode.Type != NodeType.PNode)
            return false;
        if (pNode.PartialChildren != 2)
            return false;

        Node partialChild1 = pNode.GetPartialChild(0);
        Node partialChild2 = pNode.GetPartialChild(1);

        // Both partial Q-nodes must have their full children at one end; otherwise their full
        // parts cannot face each other.
        if (!partialChild1.FullChildrenAreEndMost() || !partialChild2.FullChildrenAreEndMost())
            return false;

        // partialChild1 survives as the merged node, so it takes over the whole pertinent leaf
        // count.
        partialChild1.PertinentLeafCount = pNode.PertinentLeafCount;

        if (pNode.FullChildren > 0)
        {
            if (pNode.FullChildren > 1)
            {
                Node fullCombinedChild = new Node();
                fullCombinedChild.Label = NodeLabel.Full;
                pNode.MoveFullChildrenTo(fullCombinedChild);
                partialChild1.AddChild(fullCombinedChild);
            }
            else
            {
                Node fullChild = pNode.GetFirstFullChild();
                pNode.RemoveChild(fullChild);
                partialChild1.AddChild(fullChild);
            }
        }

        if (partialChild1.Label == NodeLabel.Partial && partialChild2.Label == NodeLabel.Partial)
        {
            NodePair partialChild2EndMost = partialChild2.EndMostChildren;
            NodePair partialChild1EndMost = partialChild1.EndMostChildren;
            // Merging needs both partial Q-nodes to have two endmost children, each with one full
            // end and one empty end. partialChild2's full end is joined to partialChild1's full
            // end, and its empty end becomes a new endmost child of partialChild1.
            if (partialChild2EndMost.Count == 2 && partialChild1EndMost.Count == 2)
            {
                Node cur;
                Node partialChild2FullLeaf = null;
                Node partialChild2EmptyLeaf = null;
                
                for (int i = 0; i < partialChild2EndMost.Count; i++)
                {
                    cur = partialChild2EndMost[i];

                    if (cur.CheckLabelDirected(null, NodeLabel.Full))
                        partialChild2FullLeaf = cur;
                    else if (cur.CheckLabelDirected(null, NodeLabel.Empty))
                        partialChild2EmptyLeaf = cur;
                }

                Node partialChild1FullLeaf = null;
                Node partialChild1EmptyLeaf = null;
                for (int i = 0; i < partialChild1EndMost.Count; i++)
                {
                    cur = partialChild1EndMost[i];

                    if (cur.CheckLabelDirected(null, NodeLabel.Full))
                        partialChild1FullLeaf = cur;
                    else if (cur.CheckLabelDirected(null, NodeLabel.Empty))
                        partialChild1EmptyLeaf = cur;
                }

                if (partialChild2FullLeaf != null && partialChild2EmptyLeaf != null &&
                    partialChild1FullLeaf != null && partialChild1EmptyLeaf != null)
                {
                    partialChild2FullLeaf.Parent = partialChild1;
                    partialChild2EmptyLeaf.Parent = partialChild1;

                    // preserve the fact that the endmost leaves are siblings...
                    partialChild2FullLeaf.immediateSiblings.Add(partialChild1FullLeaf);
                    partialChild1FullLeaf.immediateSiblings.Add(partialChild2FullLeaf);
                    partialChild1EndMost.Remove(partialChild1FullLeaf);
                    partialChild1EndMost.Add(partialChild2EmptyLeaf);

                    partialChild2EndMost.Remove(partialChild2FullLeaf);
                    partialChild2EndMost.Remove(partialChild2EmptyLeaf);

                    partialChild2.MoveFullChildrenTo(partialChild1);
                    pNode.RemoveChild(partialChild2);
                }
            }
        }

        // partialChild2 is destroyed here only once the merge above has detached it from pNode.
        if (partialChild2.Parent == null)
            partialChild2.Destroy();

        if (pNode.Children == 1)
        {
            if (pNode.Parent != null)
            {
                if (pNode.Parent.Destroyed)
                {
                    pNode.BecomeChild(partialChild1);
                }
                else
                {
                    pNode.Parent.ReplaceChild(pNode, partialChild1);
                    pNode.Destroy();
                    pertinentRoot = partialChild1;
                }
            }
            else // pNode is the root of the PQTree!
            {
                partialChild1.Parent = null;
                Root = partialChild1;
                pertinentRoot = partialChild1;
            }
        }
        else
        {
            pertinentRoot = partialChild1;
        }

        return true;
    } // TEMPLATE P6

    // TEMPLATE Q1
    public bool TemplateQ1(Node qNode)
    {
        if (qNode.Type != NodeType.QNode)
            return false;
        // A pseudo-root always remains partial, so it is left to TemplateQ3.
        if (qNode.PseudoRoot)
            return false;

        if (!qNode.ChildrenAreFull())
            return false;

        qNode.Label = NodeLabel.Full;
        return true;
    } // TEMPLATE Q1

    // TEMPLATE Q2
    public bool TemplateQ2(Node qNode)
    {
        if (qNode.Type != NodeType.QNode)
            return false;
        if (qNode.PseudoRoot)
            return false;
        if (qNode.PartialChildren > 1)
            return false;

        if (!qNode.FullChildrenAreAdjacent())
            return false;

        // Full children that touch neither end cannot satisfy a non-root node, because its full
        // part must reach one of its ends.
        if (qNode.EndMostChildrenAreEmptyOrPartial() && qNode.FullChildren != 0)
            return false;

        // The label is set before the partial child is checked, so a later return of false leaves
        // this node marked partial. The failure is cleared by the reinitialisation that follows.
        qNode.Label = NodeLabel.Partial;
        if (qNode.PartialChildren == 1)
        {
            Node partialChild = qNode.GetPartialChild(0);
            if (!qNode.FullChildrenAreAdjacentTo(partialChild))
                return false;

            NodePair endMostChildren = qNode.EndMostChildren;
            // With no full children, the partial child must itself be endmost, so that its full
            // side lands on this node's boundary.
            if (qNode.FullChildren == 0 && !endMostChildren.Contains(partialChild))
                return false;

            if (!partialChild.FullChildrenAreEndMost())
                return false;

            qNode.AbsorbPartialChild(partialChild);
        }

        return true;
    } // TEMPLATE Q2

    // TEMPLATE Q3
    public bool TemplateQ3(Node qNode)
    {
        if (qNode.Type != NodeType.QNode)
            return false;
        if (qNode.PartialChildren > 2)
            return false;

        // At the pertinent root the full and partial children may sit in the middle, but they must
        // still be flanked by empty or partial ends. A pseudo-root skips this check because its
        // ends are defined by the blocked run.
        if (!qNode.PseudoRoot && !qNode.EndMostChildrenAreEmptyOrPartial())
            return false;

        qNode.Label = NodeLabel.Partial;
        if (qNode.PartialChildren == 1)
        {
            Node partialChild = qNode.GetPartialChild(0);
            if (!qNode.FullChildrenAreAdjacentTo(partialChild))
                return false;
            if (!partialChild.FullChildrenAreEndMost())
                return false;

            if (qNode.PseudoRoot && !qNode.PartialChildrenAtEnds())
                return false;

            qNode.AbsorbPartialChild(partialChild);
        }
        else if (qNode.PartialChildren == 2)
        {
            Node partial1 = qNode.GetPartialChild(0);
            Node partial2 = qNode.GetPartialChild(1);
            // Two partial children with no full children between them must be direct siblings,
            // possibly joined through a direction indicator, so that their full parts meet.
            if (qNode.FullChildren == 0 && !partial1.SiblingOf(partial2))
                return false;

            if (!partial1.FullChildrenAreEndMost() || !partial2.FullChildrenAreEndMost())
                return false;

            if (!qNode.FullChildrenAreAdjacentTo(partial1) || !qNode.FullChildrenAreAdjacentTo(partial2))
                return false;

            if (qNode.PseudoRoot && !qNode.PartialChildrenAtEnds())
                return false;

            qNode.AbsorbPartialChild(partial1);
            qNode.AbsorbPartialChild(partial2);
        }

        // The pseudo-root existed only to hold the blocked run, so it is dropped once its children
        // have been absorbed.
        if (qNode.PseudoRoot)
            qNode.Destroy();

        return true;
    } // TEMPLATE Q3

    public void Print()
    {
        Print("");
    }

    public void Print(String prefix)
    {
    }

    public Node Root { get { return root; } set { root = value; } }

    #region Node
    public class Node
    {
        NodeType type;
        T data;
        Node parent, circularLink;
        Node left, right, fullChildrenList, fullLeft, fullRight;
        Node partialChildrenList, partialLeft, partialRight;
        int childCount, fullChildren, partialChildren, pertinentChildCount, pertinentLeafCount;

        internal NodePair immediateSiblings;
        NodePair endMostChildren;

        NodeLabel label;
        bool blocked, queued, pseudoRoot, destroyed;

        // for DirectionIndicator
        bool readInReverseDirection;

        /// <summary>
        /// A node created without a type is a P-node. With no children it serves as a leaf.
        /// </summary>
        public Node()
        {
            Init(NodeType.PNode);
        }

        public Node(T data)
        {
            Init(NodeType.PNode);
            this.data = data;
        }

        // as a data type we only used a String before
        // this type of the node is the extene of the original framework
        public Node(NodeType type, T data)
        {
            Init(type);
            this.data = data;

            // A direction indicator starts with direction index -1, so the first sibling added
            // becomes the side it points towards.
            if (type == NodeType.DirectionIndicator)
            {
                immediateSiblings = new NodePair(-1);
                readInReverseDirection = false;
            }
        }

        // initialize a node. this is used either by the Node(T data) constructor
        // or by reinitialize to clean up a node after an unsuccessful reduction
        // calls in three situations
        // 0. inital constructor call
        // 1. a dummy pNode is created to adjacent index number of sibling nodes
        // 2. a new qNode that is to replace a pertinent pNode
        // 3. the pertinent subtree was unreduceable
        public void Init(NodeType nodeType)
        {
            type = nodeType;
            data = default(T);

            // tree structure variables
            parent = null;
            immediateSiblings = null;
            endMostChildren = null;
            circularLink = null;

            left = null;
            right = null;
            childCount = 0;

            // full children list
            fullChildrenList = null;
            fullLeft = null;
            fullRight = null;
            fullChildren = 0;

            // partial children list
            partialChildrenList = null;
            partialLeft = null;
            partialRight = null;
            partialChildren = 0;

            pertinentChildCount = 0;
            pertinentLeafCount = 0;
            label = NodeLabel.Empty;
            blocked = false;
            queued = false;
            pseudoRoot = false;
            destroyed = false;
        }

        // destroy this node if it was not a pertinent root
        public void Destroy()
        {
            // A pseudo-root keeps its endMostChildren, fullChildrenList and label so that code
            // still holding the pseudo-root can walk the full children. Any other node is wiped
            // back to an empty Q-node.
            if (pseudoRoot)
            {
                parent = null;
                immediateSiblings = null;
                left = null;
                right = null;
                fullLeft = null;
                fullRight = null;
                partialLeft = null;
                partialRight = null;
                childCount = 0;
                partialChildren = 0;
                pertinentChildCount = 0;
                pertinentLeafCount = 0;
                circularLink = null;
                partialChildrenList = null;
                queued = false;
            }
            else
            {
                Init(NodeType.QNode);
            }
            destroyed = true;
        }

        // reinitialize variables that are computed during algorithm execution
        public void Reinit()
        {
            Reinit(true);
        }

        // reinitialize this node, if necessary reinitialize the parent
        public void Reinit(bool reinitParent)
        {
            Label = NodeLabel.Empty;
            queued = false;
            blocked = false;
            pertinentChildCount = 0;
            pertinentLeafCount = 0;

            // The clearing moves up through the ancestors and stops at the first parent that
            // carries no reduction state, so an unmodified part of the tree is not walked.
            if (reinitParent && parent != null)
                if (parent.label != NodeLabel.Empty || parent.queued || parent.blocked
                        || parent.pertinentChildCount != 0 || parent.pertinentLeafCount != 0
                        || parent.fullChildren != 0 || parent.partialChildren != 0)
                    parent.Reinit();
        }

        // get all the blocked immediate siblings, but ignore directional indicators
        // between this node and its siblings
        public List<Node> GetBlockedSiblings()
        {
            List<Node> blockedSiblings = new List<Node>();
            if (immediateSiblings != null)
            {
                // Direction indicators are skipped: GetNonDirectedSibling passes over them to the
                // real sibling beyond them.
                Node node = GetNonDirectedSibling(immediateSiblings[1]);
                if (node != null && node.Blocked)
                    blockedSiblings.Add(node);

                node = GetNonDirectedSibling(immediateSiblings[0]);
                if (node != null && node.Blocked)
                    blockedSiblings.Add(node);
            }
            return blockedSiblings;
        }

        // algorithm requires that the blocked frontier is pruned to have size at most one
        // thus, it's beneficial to identify nodes which have unblocked immediate
        // siblings. the unblocked siblings are represented by the endmost nodes in a
        // unblocked but directed in this direction subtree!
        public List<Node> GetUnblockedSiblings()
        {
            List<Node> unblockedSiblings = new List<Node>();
            if (immediateSiblings != null)
            {
                // A null result means the sibling path leads only through direction indicators to
                // the end of the Q-node. In that case the outermost indicator is used as the
                // unblocked neighbour.
                Node node = GetNonDirectedSibling(immediateSiblings[1]);
                if (node == null)
                {
                    // there is a directional indicator between this node and
                    // immediateSiblings[0]
                    node = GetEndMostDirectedSibling(immediateSiblings[1]);
                    if (node != null)
                        unblockedSiblings.Add(node);
                }
                else if (!node.Blocked && node.parent != null && !node.parent.Destroyed)
                {
                    unblockedSiblings.Add(node);
                }

                node = GetNonDirectedSibling(immediateSiblings[0]);
                if (node == null)
                {
                    // there is a directional indicator between this node and
                    // immediateSiblings[1]
                    node = GetEndMostDirectedSibling(immediateSiblings[0]);
                    if (node != null)
                        unblockedSiblings.Add(node);
                }
                else if (!node.Blocked && node.parent != null && !node.parent.Destroyed)
                {
                    unblockedSiblings.Add(node);
                }
            }

            return unblockedSiblings;
        }

        // only called when there is a directional indicator between this node and otherSide
        public Node GetEndMostDirectedSibling(Node otherSide)
        {
            Node otherDirectedSibling = null;
            // This walks outward away from otherSide and returns the last indicator at the end of
            // the chain, or null if a node that is not an indicator ends the chain.
            if (immediateSiblings.GetOther(otherSide) != null)
                otherDirectedSibling = immediateSiblings.GetOther(otherSide).GetEndMostDirectedSibling(this);
            else if (type == NodeType.DirectionIndicator)
                otherDirectedSibling = this;

            return otherDirectedSibling;
        }

        // gets the the nondirected sibling that is on the other side of this node.
        public Node GetNonDirectedSibling(Node otherSide)
        {
            Node otherDirectedSibling = null;
            if (immediateSiblings.GetOther(otherSide) != null)
            {
                // Runs of adjacent direction indicators are skipped recursively until a real node
                // or the end of the chain is reached.
                otherDirectedSibling = immediateSiblings.GetOther(otherSide).Type != NodeType.DirectionIndicator ? immediateSiblings.GetOther(otherSide) : immediateSiblings.GetOther(otherSide).GetNonDirectedSibling(this);
            }

            return otherDirectedSibling;
        }

        // it's more effective to have a set of blocked frontier nodes in a qNode instead of pNode
        // (think about it on your own, most of the cases would invlove pNodes) when this occurs the
        // algorithm calls setPseudoRoot on node which is just an empty pNode. convert this node
        // to a qNode and set all the blocked frontier nodes as its children.
        public void SetPseudoRoot(List<Node> blockedList)
        {
            Type = NodeType.QNode;
            pseudoRoot = true;

            // The blocked list may hold nodes that were later unblocked, so only those still
            // blocked are kept. The two endpoints are found as the nodes with a non-blocked
            // neighbour on one side, and prevNode records the outside neighbour of the first
            // endpoint so the walk starts in the right direction.
            List<Node> finalNodeList = new List<Node>(2);
            Node prevNode = null;
            foreach (Node node in blockedList)
            {
                if (!node.Blocked)
                    continue;

                node.Parent = this;
                for (int i = 0; i <= 1; i++)
                {
                    if (!node.GetNonDirectedSibling(node.ImmediateSiblings[i]).Blocked)
                    {
                        if (finalNodeList.Count == 0)
                            prevNode = node.ImmediateSiblings[1 - i];

                        finalNodeList.Add(node);
                        break;
                    }
                }
            }

            List<Node> orderedNodesList = new List<Node>();
            Node currentNode = finalNodeList[0];
            orderedNodesList.Add(currentNode);
            currentNode.Parent = this;
            // The walk goes from one endpoint to the other through immediate sibling links,
            // collecting the run in order.
            while (currentNode != finalNodeList[1])
            {
                Node pastCurrentNode = currentNode;
                currentNode = currentNode.ImmediateSiblings.GetOther(prevNode);
                prevNode = pastCurrentNode;
                orderedNodesList.Add(currentNode);
                currentNode.Parent = this;
            }

            // With updateTree set to false, the sibling links already in place are reused and only
            // the full and partial lists are updated, so the children keep their links to nodes
            // outside the pseudo-root.
            foreach (Node node in orderedNodesList)
                AddChild(node, false);

            endMostChildren.Add(orderedNodesList[0]);
            endMostChildren.Add(orderedNodesList[orderedNodesList.Count - 1]);
        }

        // for blocked non leaf nodes, identify maximal consecutive blocked nodes (mcbs)
        public List<Node> GetMaximalConsecutiveBlockedSiblings()
        {
            List<Node> maximalConsecutiveBlockedSiblings = new List<Node>();
            for (int i = 0; i < immediateSiblings.Count; i++)
            {
                Node prevNode = this;
                Node sibling = immediateSiblings[i];
                // The walk stops at the first unblocked node or at the end of the Q-node;
                // indicators along the way are passed over but not collected.
                while (sibling != null && (sibling.Blocked || sibling.Type == NodeType.DirectionIndicator))
                {
                    if (sibling.Type != NodeType.DirectionIndicator)
                        maximalConsecutiveBlockedSiblings.Add(sibling);

                    Node nextSibling = sibling.immediateSiblings.GetOther(prevNode);
                    prevNode = sibling;
                    sibling = nextSibling;
                }
            }

            return maximalConsecutiveBlockedSiblings;
        }

        // marks this node as completely blocked
        public void MarkBlocked()
        {
            blocked = true;
        }

        // marks this node as partially blocked (blocked just on pertinent side of pertinent root
        public void MarkUnblocked()
        {
            blocked = false;
        }

        // marks this node as being queued in the bubbleup operation
        public void MarkQueued()
        {
            queued = true;
        }

        // check if the full children of a Q-Node are adjacent
        // assume q-node as the input parameter type
        public bool FullChildrenAreAdjacent()
        {
            // empty or 1 child
            if (fullChildren == 0)
                return true;

            Node sibling;
            int fullCount = 1;

            // 1. endmost children correspond to the ends of a sequence of full nodes

            for (int i = 0; i < fullChildrenList.immediateSiblings.Count; i++)
            {
                sibling = fullChildrenList.immediateSiblings[i];
                Node prevNode = fullChildrenList;
                // The count starts at 1 for the list head and walks outward in both directions.
                // Adjacency holds only if the walk reaches every full child, for example 3 of 3,
                // without a gap.
                while (fullCount < fullChildren && sibling != null && (sibling.label == NodeLabel.Full || sibling.Type == NodeType.DirectionIndicator))
                {
                    if (sibling.Type != NodeType.DirectionIndicator)
                        fullCount++;

                    Node nextSibling = sibling.immediateSiblings.GetOther(prevNode);
                    prevNode = sibling;
                    sibling = nextSibling;
                }
            }

            return fullCount == fullChildren;
        }

        // check if the full children of a Q-Node are adjacent to a given child node which is supposed
        // to be partial, same parent
        public bool FullChildrenAreAdjacentTo(Node node)
        {
            // empty or 1 child
            if (fullChildren == 0)
                return true;

            // The full run must touch the given node directly, on either side, possibly across
            // indicators.
            return FullChildrenAreAdjacent() && ((node.immediateSiblings[0] != null && node.immediateSiblings[0].CheckLabelDirected
                    (node, NodeLabel.Full)) || (node.immediateSiblings[1] != null && node.immediateSiblings[1].CheckLabelDirected(node, NodeLabel.Full)));
        }

        // check if the full children are end most
        public bool FullChildrenAreEndMost()
        {
            if (fullChildren == 0)
                return true;

            if (!FullChildrenAreAdjacent())
                return false;

            for (int i = 0; i < endMostChildren.Count; i++)
            {
                // A pseudo-root's endmost children have neighbours outside the pseudo-root. That
                // outside neighbour is given as the side to ignore, so direction indicators are
                // resolved towards the inside.
                if (PseudoRoot)
                {
                    Node siblingNotToCheck = endMostChildren[i];
                    if (siblingNotToCheck.ImmediateSiblings[0] != null && siblingNotToCheck.ImmediateSiblings[0].Parent != this)
                        siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[0];
                    else if (siblingNotToCheck.ImmediateSiblings[1] != null && siblingNotToCheck.ImmediateSiblings[1].Parent != this)
                        siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[1];

                    if (endMostChildren[i].CheckLabelDirected(siblingNotToCheck, NodeLabel.Full))
                        return true;
                }
                else
                {
                    if (endMostChildren[i].CheckLabelDirected(null, NodeLabel.Full))
                        return true;
                }
            }

            return false;
        }

        // check if the all partial children of a Q-node are partial, it should
        // be at end but it's possible that case 1. some of them are empty, 2. all of them are full
        // that's because we can never have 0 partial children
        public bool PartialChildrenAtEnds()
        {
            if (partialChildren == 0)
                return true;

            // A single partial child must be at one end of the node; two partial children must
            // occupy both ends.
            if (partialChildren == 1)
            {
                for (int i = 0; i < endMostChildren.Count; i++)
                {
                    if (PseudoRoot)
                    {
                        Node siblingNotToCheck = endMostChildren[i];
                        if (siblingNotToCheck.ImmediateSiblings[0] != null && siblingNotToCheck.ImmediateSiblings[0].Parent != this)
                            siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[0];
                        else if (siblingNotToCheck.ImmediateSiblings[1] != null && siblingNotToCheck.ImmediateSiblings[1].Parent != this)
                            siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[1];

                        if (endMostChildren[i].CheckLabelDirected(siblingNotToCheck, NodeLabel.Partial))
                            return true;
                    }
                    else
                    {
                        if (endMostChildren[i].CheckLabelDirected(null, NodeLabel.Partial))
                            return true;
                    }
                }

                return false;
            }

            for (int i = 0; i < endMostChildren.Count; i++)
            {
                if (PseudoRoot)
                {
                    Node siblingNotToCheck = endMostChildren[i];
                    if (siblingNotToCheck.ImmediateSiblings[0] != null && siblingNotToCheck.ImmediateSiblings[0].Parent != this)
                        siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[0];
                    else if (siblingNotToCheck.ImmediateSiblings[1] != null && siblingNotToCheck.ImmediateSiblings[1].Parent != this)
                        siblingNotToCheck = siblingNotToCheck.ImmediateSiblings[1];

                    if (!endMostChildren[i].CheckLabelDirected(siblingNotToCheck, NodeLabel.Partial))
                        return false;
                }
                else
                {
                    if (!endMostChildren[i].CheckLabelDirected(null, NodeLabel.Partial))
                        return false;
                }
            }

            return true;
        }

        // check if the end most children are empty or partial
        public Boolean EndMostChildrenAreEmptyOrPartial()
        {
            for (int i = 0; i < endMostChildren.Count; i++)
            {
                if (endMostChildren[i].CheckLabelDirected(null, NodeLabel.Full))
                    return false;
            }

            return true;
        }

        // check if the children are completely full
        public bool ChildrenAreFull()
        {
            if (type == NodeType.QNode)
            {
                int full = 0;
                for (int i = 0; i < endMostChildren.Count; i++)
                {
                    if (endMostChildren[i].CheckLabelDirected(null, NodeLabel.Full))
                        full++;
                }

                // A Q-node is full when both of its ends are full and the full children form one
                // unbroken run, which means every child is full.
                return (full == endMostChildren.Count) && FullChildrenAreAdjacent();
            }
            else
                return fullChildren == childCount;
        }

        // wheather two or fewer children are there left
        public bool TwoChildrenLeft()
        {
            if (endMostChildren.Count == 2)
                return endMostChildren[0].immediateSiblings[0] == endMostChildren[1];
            else
                return false;
        }

        // returns one of the two partial children of a Q-node
        public Node GetPartialChild(int index)
        {
            if (index == 0)
                return partialChildrenList;
            else if (index == 1)
                return partialChildrenList.partialRight;

            return null;
        }

        // get the first child of the pNode
        // this is useful for instance in a templateP2 application, when we need to get
        // the full child of the pertinent P-node, but don't know exactly which node was
        // it and how many full children were there!
        public Node GetFirstFullChild()
        {
            return fullChildrenList;
        }

        // get the first child of the pNode
        // this is useful for instance in a templateP3 (for example) application, when
        // we need to get get one of the empty children of the pertinent P-node, but 
        // don't know exactly which node was it and how many empty children were there!
        public Node GetFirstEmptyChild()
        {
            // The caller must ensure at least one empty child exists. Otherwise the loop wraps
            // around and returns a node that is not empty.
            Node empty = circularLink;
            do
            {
                if (empty.label == NodeLabel.Empty)
                {
                    break;
                }

                empty = empty.right;
            } while (empty != circularLink);

            return empty;
        }

        // add a node to the linked list of full children
        private void AddToFullList(Node node)
        {
            fullChildren++;
            // we just need to make sure that the node is not part of another full list
            node.fullLeft = null;
            node.fullRight = null;

            if (fullChildrenList == null)
            {
                fullChildrenList = node;

                // This is a circular doubly linked list whose head is the newest entry; a single
                // entry links to itself.
                fullChildrenList.fullLeft = fullChildrenList;
                fullChildrenList.fullRight = fullChildrenList;
            }
            else
            {
                node.fullLeft = fullChildrenList.fullLeft;
                node.fullLeft.fullRight = node;
                fullChildrenList.fullLeft = node;
                node.fullRight = fullChildrenList;
                fullChildrenList = node;
            }
        }

        // to maintain the circularlinklist
        // remove a node from the linked list of full children
        public void RemoveFromFullList(Node node)
        {
            fullChildren--;

            // The node is the only entry when it links to itself.
            if (node.fullRight == node)
            {
                node.fullRight = null;
                node.fullLeft = null;
                fullChildrenList = null;
            }
            else
            {
                if (node == fullChildrenList)
                {
                    fullChildrenList = fullChildrenList.fullRight;
                }

                node.fullRight.fullLeft = node.fullLeft;
                node.fullLeft.fullRight = node.fullRight;
                node.fullLeft = null;
                node.fullRight = null;
            }
        }

        // to maintain the circular link list
        // add a node to the circular link list of partial nodes
        private void AddToPartialList(Node node)
        {
            partialChildren++;
            node.partialLeft = null;
            node.partialRight = null;

            if (partialChildrenList == null)
            {
                partialChildrenList = node;

                partialChildrenList.partialLeft = partialChildrenList;
                partialChildrenList.partialRight = partialChildrenList;
            }
            else
            {
                node.partialLeft = partialChildrenList.partialLeft;
                node.partialLeft.partialRight = node;
                partialChildrenList.partialLeft = node;
                node.partialRight = partialChildrenList;
                partialChildrenList = node;
            }
        }

        // to maintain the circular link list
        // remove a node from the linked list of partial children
        public void RemoveFromPartialList(Node node)
        {
            partialChildren--;

            if (node.partialRight == node)
            {
                node.partialRight = null;
                node.partialLeft = null;
                partialChildrenList = null;
            }
            else
            {
                if (node == partialChildrenList)
                {
                    partialChildrenList = partialChildrenList.partialRight;
                }

                node.partialRight.partialLeft = node.partialLeft;
                node.partialLeft.partialRight = node.partialRight;
                node.partialLeft = null;
                node.partialRight = null;
            }
        }

        // add a child to a CircularLinkList - basically do nothing but add it to the
        // cll
        private void AddChildToPNode(Node node)
        {
            node.parent = this;
            childCount++;
            node.left = null;
            node.right = null;
            node.immediateSiblings = null;

            if (circularLink == null)
            {
                circularLink = node;
                circularLink.left = circularLink;
                circularLink.right = circularLink;
            }
            else
            {
                node.left = circularLink.left;
                node.left.right = node;
                circularLink.left = node;
                node.right = circularLink;
                circularLink = node;
            }
        }

        // remove a child from a CircularLinkList - basically do nothing but remove it from the
        // cll
        public void RemoveChildFromPNode(Node node)
        {
            node.parent = null;
            childCount--;

            if (node == circularLink)
            {
                if (node.right == node)
                {
                    node.right = null;
                    node.left = null;
                    circularLink = null;
                }
                else
                {
                    circularLink = circularLink.right;
                    node.right.left = node.left;
                    node.left.right = node.right;
                    node.left = null;
                    node.right = null;
                }
            }
            else
            {
                node.right.left = node.left;
                node.left.right = node.right;
                node.left = null;
                node.right = null;
            }
        }

        // add a child to a Q-node
        // the unique characteristics of the qNode are:
        // 1. each qNode has two endmost children.
        // 2. each qNode's children (except the endmost children) have two immediate siblings
        private void AddChildToQNode(Node node)
        {

            // connect the parent - endmost children of this qnode will be connected with immediate siblings
            node.parent = this;

            // unlink the node from its siblings
            Node sibling = null;
            if (node.immediateSiblings != null)
            {
                // A node that was already linked to an endmost child attaches next to that child.
                // This keeps sibling links that the caller set up, for example when merging in
                // TemplateP6.
                if (node.immediateSiblings[0] != null && endMostChildren.Contains(node.immediateSiblings[0]))
                    sibling = node.immediateSiblings[0];
                else if (node.immediateSiblings[1] != null && endMostChildren.Contains(node.immediateSiblings[1]))
                    sibling = node.immediateSiblings[1];
            }
            else
                node.immediateSiblings = new NodePair();

            // find the endmost child whose label is same as node
            if (sibling == null)
            {
                // Otherwise the node is placed at an end with a matching or compatible label, so
                // full and partial children stay grouped at one end.
                for (int i = 0; i < endMostChildren.Count; i++)
                {
                    if (endMostChildren[i].label == node.label)
                    {
                        sibling = endMostChildren[i];
                        break;
                    }
                    if (endMostChildren[i].label == NodeLabel.Full && node.label == NodeLabel.Partial)
                    {
                        sibling = endMostChildren[i];
                        break;
                    }
                    if (endMostChildren[i].label == NodeLabel.Partial && node.label == NodeLabel.Full)
                    {
                        sibling = endMostChildren[i];
                        break;
                    }
                }
            }

            // identify the sibling does not matter then get the first one
            if (sibling == null && endMostChildren.Count > 0)
            {
                sibling = endMostChildren[0];
            }

            // check if sibling is not once of the one of the end most nodes
            // if so we should remove this node from endMostChildren
            if (sibling != null)
            {
                // With two ends, the node becomes the new end in place of its sibling. With one
                // end, the node is the second end and the first child stays an end.
                if (endMostChildren.Count > 1)
                {
                    endMostChildren.Remove(sibling);
                }
                endMostChildren.Add(node);
                sibling.immediateSiblings.Add(node);
                node.immediateSiblings.Add(sibling);
            }
            else
            {
                endMostChildren.Add(node);
            }
        }

        // remove a child from a Q-node
        public void RemoveChildFromQNode(Node node)
        {
            node.parent = null;

            // A node whose second sibling slot is null has at most one neighbour, so it is
            // endmost. Its neighbour, if any, becomes the new end in its place.
            if (node.immediateSiblings[1] == null) // first node
            {
                endMostChildren.Remove(node);
                if (node.immediateSiblings[0] != null)
                {
                    if (!endMostChildren.Contains(node.immediateSiblings[0]))
                    {
                        endMostChildren.Add(node.immediateSiblings[0]);
                    }
                    node.immediateSiblings[0].immediateSiblings.Remove(node);
                    node.immediateSiblings = null;
                }
            }
            else
            {
                node.immediateSiblings[0].immediateSiblings.Remove(node);
                node.immediateSiblings[1].immediateSiblings.Remove(node);
                node.immediateSiblings = null;
            }
        }

        // add a pNode as a child to a pseudoRoot node
        private void AddChildToPseudoRoot(Node node)
        {
            // connect the node to its parent, which is a pseudoRoot
            node.parent = this;

            // add node to the circular link list - should be done even for qNode's linking mechanism, if this operation shows up here, if it doesn't then the node will already be part of a circular linked list
            if (circularLink == null)
            {
                circularLink = node;
            }

            // add node to the endMostChildren list if it doesn't have two immediate siblings which are both children of the same parent as this
            if (node.ImmediateSiblings != null && node.ImmediateSiblings.Count == 2)
            {
                if (node.immediateSiblings[0].parent != this || node.immediateSiblings[1].parent != this)
                    endMostChildren.Add(node);
            }
        }

        // set parent, keep track of children count as well as all the other house keeping operations
        // new written version
        public void AddChild(Node node)
        {
            AddChild(node, true);
        }

        // bool updateTree is a parameter that determines whether the add child operation should affect the tree structure
        public void AddChild(Node node, bool updateTree)
        {
            // update the childcount as well as the fll and partial children lists
            if (node.label == NodeLabel.Full)
                AddToFullList(node);
            else if (node.label == NodeLabel.Partial)
                AddToPartialList(node);

            if (!updateTree)
                return;

            if (type == NodeType.PNode)
                AddChildToPNode(node);
            else if (type == NodeType.QNode && !PseudoRoot)
                AddChildToQNode(node);
            else if (type == NodeType.QNode && PseudoRoot)
                AddChildToPseudoRoot(node);
        }

        // remove a child from the tree. this method just takes care of parents's branch and calls
        // removeFromCircularLinkList in the end
        public void RemoveChild(Node node)
        {
            RemoveChild(node, true);
        }

        public void RemoveChild(Node node, bool updateTree)
        {
            if (node.label == NodeLabel.Full)
                RemoveFromFullList(node);
            else if (node.label == NodeLabel.Partial)
                RemoveFromPartialList(node);

            if (!updateTree)
                return;

            if (type == NodeType.PNode)
                RemoveChildFromPNode(node);
            else if (type == NodeType.QNode)
                RemoveChildFromQNode(node);
        }

        // replace nodes without breaking finite state machine
        // this method is mainly used in templates p3 and p4
        public void ReplaceChild(Node node, Node newNode)
        {
            // after the node has been replaced, the other properties of this node (i.e finite state machine) should also
            // not be effected!
            if (type == NodeType.QNode)
            {
                // For a Q-node the new node takes over the old node's place in the sibling chain,
                // and the same NodePair object is shared.
                newNode.immediateSiblings = node.immediateSiblings;
                if (node.immediateSiblings[0] != null)
                    node.immediateSiblings[0].immediateSiblings.Replace(node, newNode);
                if (node.immediateSiblings[1] != null)
                    node.immediateSiblings[1].immediateSiblings.Replace(node, newNode);

                if (endMostChildren.Remove(node))
                    endMostChildren.Add(newNode);
            }
            else
            {
                // For a P-node the new node is spliced into the circular child list in the old
                // node's place.
                newNode.left = node.left;
                if (node.left != null)
                    node.left.right = newNode;

                newNode.right = node.right;
                if (node.right != null)
                    node.right.left = newNode;
            }
            newNode.parent = this;
            // The child counts and link structure are already correct, so only the full and
            // partial lists are updated.
            RemoveChild(node, false);
            AddChild(newNode, false);

            if (circularLink == node)
                circularLink = newNode;

            // The old node is left fully detached, so any stale links cannot reach the tree.
            node.parent = null;
            node.immediateSiblings = null;
            node.left = null;
            node.right = null;
            node.fullLeft = null;
            node.fullRight = null;
            node.partialLeft = null;
            node.partialRight = null;
        }

        // get on of the two pertinent neighbours
        // either full or partial
        Node GetPertinentNeighbor(int si)
        {
            Node neighbor = immediateSiblings[si];
            if (neighbor == null)
                return null;

            if (neighbor.CheckLabelDirected(this, NodeLabel.Full) || neighbor.CheckLabelDirected(this, NodeLabel.Partial))
                return neighbor;

            return null;
        }

        // get one of the two empty neighbours
        Node GetEmptyNeighbor(int si)
        {
            Node neighbor = immediateSiblings[si];
            if (neighbor == null)
                return null;

            if (neighbor.CheckLabelDirected(this, NodeLabel.Empty))
                return neighbor;

            return null;
        }

        // get the endmost child of this qNode given the label of deseired letter
        Node GetEndMostChild(NodeLabel nodeLabel)
        {
            Node child = endMostChildren[0];
            if (child.CheckLabelDirected(null, nodeLabel))
                return child;

            if (endMostChildren.Count > 1)
            {
                child = endMostChildren[1];
                if (child.CheckLabelDirected(null, nodeLabel))
                    return child;
            }

            return null;
        }

        // perform all the necessary operations to match with template specification
        // in the beginning of templateQ2 and templateQ3, we assure that the node can
        // be absorbed. that's why, we don't need to check anything
        public void AbsorbPartialChild(Node qNode)
        {
            // no case exists when the node is not qNode!
            if (qNode.Type != NodeType.QNode)
                return;

            // we will be trying to absorb the children when it's partial
            if (qNode.label != NodeLabel.Partial)
                return;

            // Empty and pertinent neighbours of the absorbed Q-node are matched to its full and
            // empty ends, which keeps the full part of this node contiguous after the splice.
            Node pertinentChild = (qNode.GetPertinentNeighbor(0) != null) ? qNode.GetPertinentNeighbor(0) : qNode.GetPertinentNeighbor(1);
            Node emptyNeighbor = (qNode.GetEmptyNeighbor(0) != null) ? qNode.GetEmptyNeighbor(0) : qNode.GetEmptyNeighbor(1);
            Node k = qNode.GetEndMostChild(NodeLabel.Full);
            Node l = qNode.GetEndMostChild(NodeLabel.Empty);

            // unlink the new children
            if (pertinentChild == null/* in p3 end most has to be full child of the q Node*/) // if both the endmost nodes of qNode are empty
            {
                endMostChildren.Remove(qNode);
                k.parent = this;
                endMostChildren.Add(k);
            }
            else
            {
                // need to assert that immediateSiblings have already been initialized!
                k.immediateSiblings.Add(pertinentChild);
                pertinentChild.immediateSiblings.Replace(qNode, k);
            }

            // With no empty neighbour, the absorbed node's empty end becomes an end of this node.
            if (emptyNeighbor == null/* in p3 end most has to be empty child of the q Node*/) // if both the endmost nodes of qNode are full
            {
                endMostChildren.Remove(qNode);
                l.parent = this;
                endMostChildren.Add(l);
            }
            else
            {
                // need to assert that immediateSiblings have already been initialized!
                l.immediateSiblings.Add(emptyNeighbor);
                emptyNeighbor.immediateSiblings.Replace(qNode, l);
            }

            // now, replace qNode with all of its full children
            if (qNode.fullChildren > 0)
            {
                // The full children are moved with updateTree set to false, so their existing
                // sibling links stay as they are. The loop stops once the last self-linked entry
                // has moved.
                Node cur = qNode.fullChildrenList;

                do
                {
                    Node next = cur.fullRight;
                    qNode.RemoveChild(cur, false);
                    AddChild(cur, false);
                    cur.parent = this;
                    if (cur == next)
                        break;

                    cur = next;
                }
                while (qNode.fullChildrenList != null);
            }

            RemoveChild(qNode, false);
            qNode.Destroy();
        }

        // replaces the full children of this node with a new empty child node
        public void ReplaceFullChildrenWith(Node node)
        {
            // nothing to replace
            if (fullChildren == 0)
                return;

            List<Node> fullLeaves = new List<Node>();
            // GetFullLeavesFrom and GetFullLeavesTo return the nodes just outside each end of the
            // full run, or null where the run meets the end of this node.
            Node cur = GetFullLeavesFrom();
            // we did find out the endmost node with full label
            if (cur != null)
                fullLeaves.Add(cur);

            cur = GetFullLeavesTo();
            // need to make sure that for a single child there can't be two full leaves!
            // this will hold everywhere but on the pertinentRoot
            if (cur != null)
                fullLeaves.Add(cur);

            if (fullLeaves.Count == 0)
            {
                // no full leaves, this means that this node becomes the end most child
                // that means that the pertinent root of this subtree has to be a node
                // now this complicates the situation a little bit, when this occurs, we
                // know that the pertinentRoot is a P-node
                endMostChildren = new NodePair();
                endMostChildren.Add(node);
            }
            else if (fullLeaves.Count == 1)
            {
                // only one full leaf means that this subtree is penduntly connected to
                // the pertinent subtree, that means that we have to replace that leaf
                // with the newNode node!
                for (int i = 0; i < endMostChildren.Count; i++)
                {
                    Node siblingToIgnore = null;
                    if (PseudoRoot)
                    {
                        siblingToIgnore = endMostChildren[i];
                        NodePair immediateSiblings = siblingToIgnore.immediateSiblings;
                        if (immediateSiblings[0] != null && (immediateSiblings[0].parent != this))
                            siblingToIgnore = immediateSiblings[0];
                        else if (immediateSiblings[1] != null && (immediateSiblings[1].parent != this))
                            siblingToIgnore = immediateSiblings[1];
                    }

                    if (endMostChildren[i].CheckLabelDirected(siblingToIgnore, NodeLabel.Full))
                    {
                        endMostChildren.RemoveAt(i);
                        break;
                    }
                }

                endMostChildren.Add(node);
            }

            // either 0 or 2 endmost children, depening on the situation
            node.immediateSiblings = (fullLeaves.Count > 0) ? new NodePair() : null;
            for (int i = 0; i < fullLeaves.Count; i++)
            {
                Node leaf = fullLeaves[i];
                NodePair immediateSiblings = leaf.immediateSiblings;
                for (int j = 0; j <= 1; j++)
                {
                    if (immediateSiblings[j] != null && (immediateSiblings[j].CheckLabelDirected(leaf, NodeLabel.Full)))
                    {
                        immediateSiblings.Replace(immediateSiblings[j], node);
                        node.immediateSiblings.Add(leaf);
                        break;
                    }
                }
            }

            node.Parent = this;
            // the children of this node have been moved to the newNode, therefore we've to ignore
            // the following condition which basically refers to the unexpected connections in the
            // tree structure!
            while (fullChildrenList != null)
            {
                Node inode = fullChildrenList;
                RemoveChild(inode, false);
                inode.label = NodeLabel.Empty;
            }
        }

        // quick way of converting P node into a direct Q node, doesn't necessarily
        // move the nodes of pNode to the parent, if parent is destroyed!
        public void BecomeChild(Node theChild)
        {
            // The child's structure is copied into this node, so the node keeps its own parent and
            // its place in the tree while taking on the child's contents.
            circularLink = theChild.circularLink;

            fullChildrenList = theChild.fullChildrenList;
            partialChildrenList = theChild.partialChildrenList;
            endMostChildren = theChild.endMostChildren;
            childCount = theChild.childCount;
            fullChildren = theChild.fullChildren;
            partialChildren = theChild.partialChildren;
            pertinentChildCount = theChild.pertinentChildCount;
            pertinentLeafCount = theChild.pertinentLeafCount;
            type = theChild.type;
            data = theChild.data;
            destroyed = theChild.destroyed;
            pseudoRoot = theChild.pseudoRoot;

            //also update parent linkages between tree structure when going from pnode to qnode
            if (type == NodeType.QNode)
            {
                for (int i = 0; i < endMostChildren.Count; i++)
                    endMostChildren[i].parent = this;

                if (fullChildren > 0)
                {
                    Node cur = fullChildrenList;
                    do
                    {
                        Node next = cur.fullRight;
                        cur.parent = this;
                        if (next != cur)
                            cur = next;
                        else
                            break;
                    }
                    while (cur != fullChildrenList);
                }
            }

            theChild.Destroy();
        }

        public void MoveFullChildrenTo(Node newParent)
        {
            if (fullChildren > 0)
            {
                // For a P-node, children are fully removed and re-added, so the new parent can
                // arrange them in its own way.
                if (type == NodeType.PNode)
                {
                    Node cur = fullChildrenList;
                    do
                    {
                        Node next = cur.fullRight;
                        RemoveChild(cur);
                        newParent.AddChild(cur);
                        cur = next;
                    }
                    while (fullChildrenList != null);
                }

                // For a Q-node, the sibling links are kept, so the full run moves as one block.
                if (type == NodeType.QNode)
                {
                    Node cur = fullChildrenList;
                    do
                    {
                        Node next = cur.fullRight;
                        RemoveChild(cur, false);
                        newParent.AddChild(cur, false);
                        cur.Parent = newParent;
                        if (next != cur)
                            cur = next;
                        else
                            break;
                    }
                    while (fullChildrenList != null);
                }
            }
        }

        public bool CheckLabelDirected(Node node, NodeLabel nodeLabel)
        {

            // A direction indicator has no label of its own; it passes the check through to the
            // node beyond it, away from the given node.
            if (type == NodeType.DirectionIndicator)
            {
                Node sibling = immediateSiblings.GetOther(node);
                return (sibling != null && sibling.CheckLabelDirected(this, nodeLabel));
            }
            else
                return label == nodeLabel;
        }

        // because we can actually have a P-node without children
        public bool HasChildren()
        {
            if (type == NodeType.PNode)
                return childCount > 0;
            else if (type == NodeType.QNode)
                return endMostChildren.Count > 0;

            return false;
        }

        public Node[] GetEndmostLeaves()
        {
            // Both endmost children must exist, so this applies only to Q-nodes with two ends.
            Node[] endmostLeaves = new Node[]{ endMostChildren[0].GetLeaf(), endMostChildren[1].GetLeaf() };
            return endmostLeaves;
        }

        internal void GetAllNodes(List<Node> list, NodeType nodeType)
        {
            if (type == nodeType)
                list.Add(this);

            //stop recursion when leaf
            if (type == NodeType.PNode)
            {
                {
                    if (HasChildren())
                    {
                        Node cur = circularLink;
                        do
                        {
                            cur.GetAllNodes(list, nodeType);
                            cur = cur.right;
                        }
                        while (cur != circularLink);
                    }
                }
            }

            if (type == NodeType.QNode)
            {
                List<Node> childList = GetQChildren();
                foreach (Node node in childList)
                    node.GetAllNodes(list, nodeType);
            }
        }

        internal List<Node> GetQChildren()
        {
            List<Node> list = new List<Node>();

            if (HasChildren())
            {
                Node prevNode = null;
                Node cur = endMostChildren[0];
                Node end = null;
                // For a pseudo-root, prevNode and end are the outside neighbours at each end, so
                // the walk runs only over the pseudo-root's own children.
                if (PseudoRoot)
                {
                    if (cur.ImmediateSiblings[0] != null && (cur.ImmediateSiblings[0].Parent != this))
                    {
                        prevNode = cur.ImmediateSiblings[0];
                    }
                    else if (cur.ImmediateSiblings[1] != null && (cur.ImmediateSiblings[1].Parent != this))
                    {
                        prevNode = cur.ImmediateSiblings[1];
                    }
                    if (endMostChildren.Count > 1)
                    {
                        Node endMostNode2 = endMostChildren[1];
                        if (endMostNode2.ImmediateSiblings[0] != null && (endMostNode2.ImmediateSiblings[0].Parent != this))
                        {
                            end = endMostNode2.ImmediateSiblings[0];
                        }
                        else if (endMostNode2.ImmediateSiblings[1] != null && (endMostNode2.ImmediateSiblings[1].Parent != this))
                        {
                            end = endMostNode2.ImmediateSiblings[1];
                        }
                    }
                }
                do
                {
                    list.Add(cur);

                    Node next = cur.ImmediateSiblings.GetOther(prevNode);
                    prevNode = cur;
                    cur = next;
                }
                while (cur != end);
            }

            return list;
        }

        public Node GetLeaf()
        {
            // A node without children is returned as a leaf. A Q-node is checked through its
            // endmost children, since it never raises its child count.
            if (!HasChildren())
                return this;
            else if (type == NodeType.PNode)
                return circularLink.GetLeaf();
            else if (type == NodeType.QNode)
                return endMostChildren[0].GetLeaf();
            else
                return null;
        }

        public bool SiblingOf(Node node)
        {
            if (immediateSiblings.Contains(node) && node.immediateSiblings.Contains(this))
                return true;
            else if (immediateSiblings[0] != null && immediateSiblings[0].Type == NodeType.DirectionIndicator && immediateSiblings[0].immediateSiblings.GetOther(this) == node)
                return true;
            else if (immediateSiblings[1] != null && immediateSiblings[1].Type == NodeType.DirectionIndicator && immediateSiblings[1].immediateSiblings.GetOther(this) == node)
                return true;
            else
                return false;
        }

        public Node GetFullLeavesFrom()
        {
            Node cur = fullChildrenList;

            Node nextNode = null;
            Node curNode = null;

            do
            {
                // This finds a full child whose neighbour on one side is not full; that neighbour,
                // after skipping indicators, lies just outside the full run.
                if (cur.immediateSiblings[0] == null || (cur.immediateSiblings[0] != null && !(cur.immediateSiblings[0].CheckLabelDirected(cur, NodeLabel.Full))))
                {
                    nextNode = cur.immediateSiblings[0];
                    curNode = cur;
                    break;
                }

                if (cur.immediateSiblings[1] == null || (cur.immediateSiblings[1] != null && !(cur.immediateSiblings[1].CheckLabelDirected(cur, NodeLabel.Full))))
                {
                    nextNode = cur.immediateSiblings[1];
                    curNode = cur;
                    break;
                }

                cur = cur.fullRight;
            }
            while (cur != fullChildrenList);

            // ok, so we got one of the endmost full children as usual... but in case of directed way, we need to examine the direction!
            if (nextNode != null && nextNode.Type == NodeType.DirectionIndicator)
            {
                Node direction = nextNode;
                Node prevNode = curNode;
                while (direction != null && direction.Type == NodeType.DirectionIndicator)
                {
                    Node curr = direction;
                    direction = direction.immediateSiblings.GetOther(prevNode);
                    prevNode = curr;
                }
                nextNode = direction;
            }

            return nextNode;
        }

        public Node GetFullLeavesTo()
        {
            Node cur = GetFullLeavesFrom();

            Node nextNode = null;
            Node curNode = null;

            if (cur != null)
            {
                // find the last node to go to!
                if (cur.immediateSiblings[0] != null && cur.immediateSiblings[0].CheckLabelDirected(cur, NodeLabel.Full))
                {
                    curNode = cur.immediateSiblings[0];
                }
                else if (cur.immediateSiblings[1] != null && cur.immediateSiblings[1].CheckLabelDirected(cur, NodeLabel.Full))
                {
                    curNode = cur.immediateSiblings[1];
                }

                nextNode = curNode;
                Node prevNode = cur;
                do
                {
                    Node tempNode = nextNode;
                    nextNode = nextNode.immediateSiblings.GetOther(prevNode);
                    prevNode = tempNode;
                }
                while (nextNode != null && (nextNode.CheckLabelDirected(prevNode, NodeLabel.Full) || nextNode.Type == NodeType.DirectionIndicator));
                return nextNode;
            }

            // ok, so we haven't found any neighbouring full children...
            // actually, now we need to determine just a single node...
            curNode = fullChildrenList;
            do
            {
                if (curNode.immediateSiblings[0] != null && !(curNode.immediateSiblings[0].CheckLabelDirected(curNode, NodeLabel.Full)))
                {
                    nextNode = curNode.immediateSiblings[0];
                    cur = curNode;
                    break;
                }
                if (curNode.immediateSiblings[1] != null && !(curNode.immediateSiblings[1].CheckLabelDirected(curNode, NodeLabel.Full)))
                {
                    nextNode = curNode.immediateSiblings[1];
                    cur = curNode;
                    break;
                }
                curNode = curNode.fullRight;
            }
            while (curNode != fullChildrenList);

            // ok, so we got one of the endmost full children as usual... but in case of directed way, we need to examine the direction!
            if (nextNode != null && nextNode.Type == NodeType.DirectionIndicator)
            {
                do
                {
                    Node tempNode = nextNode;
                    nextNode = nextNode.immediateSiblings.GetOther(cur);
                    cur = tempNode;
                }
                while (nextNode != null && nextNode.Type == NodeType.DirectionIndicator);
            }
            return nextNode;
        }

        public List<Node> GetFullLeaves()
        {
            List<Node> list = new List<Node>();

            if (type == NodeType.QNode)
            {
                if (HasChildren())
                {
                    Node cur = fullChildrenList;
                    Node prevNode = null;
                    Node nextNode = null;
                    do
                    {
                        if (cur.immediateSiblings[0] == null || (cur.immediateSiblings[0] != null && !(cur.immediateSiblings[0].CheckLabelDirected(cur, NodeLabel.Full))))
                        {
                            nextNode = cur.immediateSiblings[0];
                            prevNode = cur;
                            break;
                        }
                        if (cur.immediateSiblings[1] == null || (cur.immediateSiblings[1] != null && !(cur.immediateSiblings[1].CheckLabelDirected(cur, NodeLabel.Full))))
                        {
                            nextNode = cur.immediateSiblings[1];
                            prevNode = cur;
                            break;
                        }
                        cur = cur.fullRight;
                    }
                    while (cur != fullChildrenList);

                    if (nextNode != null && nextNode.Type == NodeType.DirectionIndicator)
                    {
                        List<Node> directionList = new List<Node>();

                        Node direction = nextNode;
                        Node prevDirected = prevNode;
                        while (direction != null && direction.Type == NodeType.DirectionIndicator)
                        {
                            // calculate the direction of reading
                            if (prevDirected == direction.Direction)
                                direction.ReadInReverseDirection = false;
                            else if (direction.immediateSiblings.GetOther(prevDirected) == direction.Direction)
                                direction.ReadInReverseDirection = true;

                            directionList.Add(direction);
                            Node innerCur = direction;
                            direction = direction.immediateSiblings.GetOther(prevDirected);
                            prevDirected = innerCur;
                        }

                        // construct a list in the correct order to read qnode in the desired direction
                        for (int j = directionList.Count; j > 0; j--)
                        {
                            list.Add(directionList[j - 1]);
                        }
                    }

                    cur = prevNode;
                    do
                    {
                        // calculate the direction of reading
                        if (cur.Type == NodeType.DirectionIndicator)
                        {
                            if (nextNode == cur.Direction)
                                cur.ReadInReverseDirection = true;
                            else if (cur.immediateSiblings.GetOther(nextNode) == cur.Direction)
                                cur.ReadInReverseDirection = false;
                        }

                        List<Node> innerList = cur.GetFullLeaves();
                        list.AddRange(innerList);
                        Node tempCur = cur;
                        cur = cur.immediateSiblings.GetOther(nextNode);
                        nextNode = tempCur;
                    }
                    while (cur != null && (cur.CheckLabelDirected(nextNode, NodeLabel.Full) || cur.Type == NodeType.DirectionIndicator));
                }
            }
            else
            {
                if (HasChildren())
                {
                    Node cur = fullChildrenList;
                    do
                    {
                        List<Node> innerList = cur.GetFullLeaves();
                        list.AddRange(innerList);
                        cur = cur.fullRight;
                    }
                    while (cur != fullChildrenList);
                }
                else
                {
                    list.Add(this);
                }
            }

            return list;
        }

        public void Print()
        {
        }

        public override String ToString()
        {
            String retVal = "";
            if (data != null)
                retVal += data;
            else if (type == NodeType.QNode)
                retVal += "Q-node";
            else if (type == NodeType.PNode)
                retVal += "P-node";

            return retVal;
        }

        public NodeType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    if (value == NodeType.QNode)
                    {
                        endMostChildren = new NodePair();
                    }
                    if (value == NodeType.PNode)
                    {
                        // Turning a node back into a P-node assumes exactly two endmost children,
                        // which are relinked as a two-child circular list.
                        Node end1 = endMostChildren[0];
                        Node end2 = endMostChildren[1];
                        
                        type = NodeType.PNode;
                        circularLink = end1;
                        childCount = 2;
                        end1.immediateSiblings = null;
                        end1.left = end2;
                        end1.right = end2;
                        end2.immediateSiblings = null;
                        end2.left = end1;
                        end2.right = end1;
                        endMostChildren = null;
                    }

                    type = value;
                }
            }
        }
        public T Data { get { return data; } }

        public Node Parent { get { return parent; } set { parent = value; } }
        public Node NextPSibling { get { return right; } }

        public NodePair ImmediateSiblings { get { return immediateSiblings; } }
        public NodePair EndMostChildren { get { return endMostChildren; } }
        public Node ChildLink { get { return circularLink; } }

        public int Children { get { return childCount; } }
        public int FullChildren { get { return fullChildren; } }
        public int PartialChildren { get { return partialChildren; } }
        public int EmptyChildren { get { return childCount - fullChildren - partialChildren; } }

        public int PertinentChildCount { get { return pertinentChildCount; } set { pertinentChildCount = value; } }
        public int PertinentLeafCount { get { return pertinentLeafCount; } set { pertinentLeafCount = value; } }

        public NodeLabel Label 
        { 
            get { return label; } 
            set 
            {
                // The node is removed from the parent's full or partial list before the label
                // changes, then added back under the new label, so the parent's counts stay in
                // step.
                if (label != value)
                {
                    if (parent != null)
                        parent.RemoveChild(this, false);
                    
                    label = value;
                    
                    if (parent != null)
                        parent.AddChild(this, false);
                }
            } 
        }
        
        public bool Unmarked { get { return !blocked && !queued; } }
        public bool Blocked { get { return blocked; } }
        public bool Queued { get { return queued; } }
        public bool PseudoRoot { get { return pseudoRoot; } }

        public bool ReadInReverseDirection { get { return readInReverseDirection; } set { readInReverseDirection = value; } }
        /// <summary>
        /// The direction is changed only to one of the node's own neighbours; any other value is
        /// ignored.
        /// </summary>
        public Node Direction { get { return immediateSiblings.Direction; } set { if (immediateSiblings.Contains(value)) immediateSiblings.Direction = value; } }

        public bool Destroyed { get { return destroyed; } }
    }
    #endregion

    public class NodePair
    {
        List<Node> nodes;
        bool trackDirection = false;
        int directedTowardsIndex;

        public NodePair()
        {
            nodes = new List<Node>();
        }

        public NodePair(int directionIndex)
            : this()
        {
            trackDirection = true;
            directedTowardsIndex = directionIndex;
        }

        public virtual void Add(Node node)
        {
            // The pair holds at most two nodes; further adds are silently dropped.
            if (nodes.Count < 2)
                nodes.Add(node);

            if (trackDirection)
            {
                if (directedTowardsIndex == -1)
                    directedTowardsIndex = IndexOf(node);
            }
        }

        public virtual bool Remove(Node node)
        {
            if (trackDirection)
            {
                // When the node at index 0 is removed, the node at index 1 shifts down to 0, so
                // the direction index follows it. Removing the node being pointed to clears the
                // direction.
                if (directedTowardsIndex == 1 && IndexOf(node) == 0)
                    directedTowardsIndex = 0;
                else if (IndexOf(node) == directedTowardsIndex)
                    directedTowardsIndex = -1;
            }

            return nodes.Remove(node);
        }

        public bool RemoveAt(int index)
        {
            if (index >= nodes.Count)
                return false;

            nodes.RemoveAt(index);
            return true;
        }

        public Node GetOther(Node node)
        {
            // A single entry paired with null returns that entry; this is how a walk starts from
            // an end.
            if (nodes.Count == 1)
            {
                if (node == null)
                    return nodes[0];

                if (node == nodes[0])
                    return null;
            }
            if (nodes.Count == 2)
            {
                if (node == nodes[0])
                    return nodes[1];
                if (node == nodes[1])
                    return nodes[0];
            }

            return null;
        }

        public void Replace(Node oldNode, Node newNode)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i] == oldNode)
                {
                    nodes[i] = newNode;
                    return;
                }
            }
        }

        public int IndexOf(Node node)
        {
            return nodes.IndexOf(node);
        }

        public bool Contains(Node node)
        {
            return nodes.Contains(node);
        }

        public Node this[int index]
        {
            get
            {
                if (index < nodes.Count)
                    return nodes[index];
                else
                    return null;
            }
        }

        public int Count { get { return nodes.Count; } }

        public Node Direction { 
            get {
                if (directedTowardsIndex == -1)
                    return null;

                return this[directedTowardsIndex];
            }
            set {
                if (value == null)
                    directedTowardsIndex = -1;
                else if (Contains(value))
                    directedTowardsIndex = IndexOf(value);
                else
                    directedTowardsIndex = -1;
            }
        }
    }
}

#endregion
