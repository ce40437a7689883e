/*
 * Lays out a root node, the branches leaving it and the merge nodes where they rejoin, along with
 * loop links back into the root. Measure sizes the root and the merge nodes, then picks one of
 * three shapes: one real branch centered with empty branches routed around its sides, two empty
 * branches into one merge node, or all branches side by side. Arrange places the root, then the
 * branches, then the merge nodes, and then routes the branch, merge and back links for the chosen
 * shape. RegisterMerge must fill mergeNodes, mergeMap and the empty branches before Measure runs.
 * Measure must run before Arrange, which reuses centeredBranching, branchPadding and the breadths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obvebex.MindFusion.Layout;

/// <summary>
/// Result of CenterNonEmptyBranch: the one real branch plus one or two empty branches. RightBlock
/// is filled first and LeftBlock second.
/// </summary>
class CenteredBranchingDescriptor
{
    public FlowchartBlock? MiddleBlock;
    public FlowchartBlock? LeftBlock;
    public FlowchartBlock? RightBlock;
}

class FlowchartBranching : FlowchartBlock
{
    private FlowchartNode rootNode;
    /// <summary>
    /// Every branch block, including the EmptyBranch entries that RegisterMerge adds for links
    /// going straight from the root to a merge node.
    /// </summary>
    private List<FlowchartBlock> branches;
    private List<FlowchartNode> mergeNodes; // as more than 1 branch can merge, we take a list of merge nodes

    float branchPadding;

    /// <summary>
    /// Keyed by the link that was currentLink when RegisterMerge ran. SortBranches reads it to
    /// group branches by the merge node they end in.
    /// </summary>
    private Dictionary<GraphLink, FlowchartNode> mergeMap;
    /// <summary>
    /// Set by Measure. Null means Arrange packs the branches side by side.
    /// </summary>
    private CenteredBranchingDescriptor? centeredBranching;

    internal FlowchartBranching(FlowchartLayout flowchartLayout, FlowchartNode rootNode) : base(flowchartLayout)
    {
        this.rootNode = rootNode;
        branches = new List<FlowchartBlock>();
        mergeMap = new Dictionary<GraphLink, FlowchartNode>();
        mergeNodes = new List<FlowchartNode>();
    }

    /// <summary>
    /// mergeNodes[0] can be read in the first two cases because both require exactly one merge
    /// node. Centered example: middle branch 100, root 80, merge 60 and branchPadding 20 give 100 +
    /// 40 = 140. Side-by-side example: branches of 50, 60 and 70 with padding 10 give 200, unless
    /// the root is wider.
    /// </summary>
    internal override float Measure(float branchPadding, float linkPadding, Orientation o)
    {
        this.branchPadding = branchPadding;
        rootNode.Measure(branchPadding, linkPadding, o);
        foreach (FlowchartNode mergeNode in mergeNodes)
            mergeNode.Measure(branchPadding, linkPadding, o);

        centeredBranching = CenterNonEmptyBranch();
        if (centeredBranching != null)
        {
            contentBreadth = centeredBranching.MiddleBlock!.Measure(branchPadding, linkPadding, o);
            contentBreadth = Math.Max(contentBreadth, rootNode.ContentBreadth);
            contentBreadth = Math.Max(contentBreadth, mergeNodes[0].ContentBreadth);
            contentBreadth += 2 * branchPadding;
        }
        else if (TwoEmptyBranches())
        {
            contentBreadth = 2 * linkPadding + Math.Max(rootNode.ContentBreadth, mergeNodes[0].ContentBreadth);
        }
        else
        {
            contentBreadth = branchPadding * (branches.Count - 1);
            foreach (FlowchartBlock block in branches)
                contentBreadth += block.Measure(branchPadding, linkPadding, o);

            contentBreadth = Math.Max(contentBreadth, rootNode.ContentBreadth);
        }
        
        fullBreadth = contentBreadth;
        return fullBreadth;
    }

    /// <summary>
    /// Replaces the link's route with one straight segment, from the point Tools.GetLFarCenter
    /// gives for the origin to the point Tools.GetLNearCenter gives for the destination.
    /// </summary>
    private void ConnectNodeBorderCenters(GraphLink? link, Orientation o)
    {
            PointF startPoint = Tools.GetLFarCenter(link!.Origin, o);
            PointF endPoint = Tools.GetLNearCenter(link.Destination, o);

            Tools.SetLinkPoints(
                link,
                startPoint,
                endPoint);
    }
    /// <summary>
    /// b is the cross-axis center of this block and l the coordinate along the flow where it
    /// starts. Returns the furthest coordinate along the flow reached by the root, the branches or
    /// the merge nodes.
    /// </summary>
    internal override float Arrange(float b, float l, float offset, Orientation o)
    {
        // An enclosing sequence may already have placed the root. In that case l is used as given;
        // otherwise the branches start one offset past the root's trailing edge.
        if (!rootNode.Arranged)
            l = rootNode.Arrange(b, l, offset, o) + offset;

        float largest = l;

        List<FlowchartBlock> sortedBranches = SortBranches(branches);

        if (centeredBranching == null)
        {
            // Packs branches from this block's near side. Each branch is centered half its content
            // breadth past the running position, which then moves past its full breadth plus
            // branchPadding. Example: with b 200, ContentBreadth 140, branches 60 and 70 wide and
            // padding 10, the start is 130 and the centers are 160 and 235.
            float branch = b - ContentBreadth / 2;
            foreach (FlowchartBlock block in sortedBranches)
            {
                branch += block.ContentBreadth / 2;
                largest = Math.Max(largest, block.Arrange(branch, l, offset, o));
                branch += block.FullBreadth - block.ContentBreadth / 2 + branchPadding;
            }
        }
        else
        {
            // Only the real branch is placed, directly on b. Empty branches have no nodes to
            // place.
            largest = centeredBranching.MiddleBlock!.Arrange(b, l, offset, o);
        }

        // A single merge node is centered on b, one offset past the furthest point reached so far.
        if (mergeNodes.Count == 1)
        {
            FlowchartNode mergeNode = mergeNodes[0];
            largest = mergeNode.Arrange(b, largest + offset, offset, o);
        }
        else
        {
            // Several merge nodes are placed in topological order, each centered on the union of
            // the nodes feeding it and one offset past their far edge. This way a merge node fed
            // by another merge node reads that node's final bounds.
            mergeNodes.Sort(CompareTopologicalOrder);
            foreach (FlowchartNode mergeNode in mergeNodes)
            {
                List<GraphLink> downlinks = flowchartLayout.GetDownLinks(mergeNode.GetInLinks()!);
                float b2 = CenterOfOriginNodes(downlinks, o);
                float l2 = FarOfOriginNodes(downlinks, o);
                largest = Math.Max(largest, mergeNode.Arrange(b2, l2 + offset, offset, o));
            }
        }

        // In the centered shape the empty-branch links are routed around the middle branch.
        // Measure reserved one branchPadding on each side for these runs.
        if (centeredBranching != null)
        {
            if (centeredBranching.RightBlock != null)
            {
                GraphLink link = centeredBranching.RightBlock.IncomingLink!;
                GraphNode? origin = link.Origin!;
                GraphNode? destination = link.Destination!;

                PointF start = Tools.GetBFarCenter(origin, o);
                PointF  end  = Tools.GetBFarCenter(destination, o);

                // The RightBlock link runs along the outer line b + contentBreadth / 2; the
                // LeftBlock link uses b - contentBreadth / 2.
                float langle = b + contentBreadth / 2;

                PointF middleStart, middleEnd;
                if (o == Orientation.Vertical)
                {
                    middleStart = new PointF(langle, start.Y);
                    middleEnd = new PointF(langle, end.Y);
                }
                else
                {
                    middleStart = new PointF(start.X, langle);
                    middleEnd = new PointF(end.X, langle);
                }

                Tools.SetLinkPoints(link, start, middleStart, middleEnd, end);
            }
            if (centeredBranching.LeftBlock != null)
            {
                GraphLink link = centeredBranching.LeftBlock.IncomingLink!;
                GraphNode? origin = link.Origin!;
                GraphNode? destination = link.Destination!;

                PointF start = Tools.GetBNearCenter(origin, o);
                PointF  end  = Tools.GetBNearCenter(destination, o);

                float langle = b - contentBreadth / 2;

                PointF middleStart, middleEnd;
                if (o == Orientation.Vertical)
                {
                    middleStart = new PointF(langle, start.Y);
                    middleEnd = new PointF(langle, end.Y);
                }
                else
                {
                    middleStart = new PointF(start.X, langle);
                    middleEnd = new PointF(end.X, langle);
                }

                Tools.SetLinkPoints(link, start, middleStart, middleEnd, end);
            }
        }
        else if (sortedBranches.Count == 2)
        {
            // Two branches: the first sorted branch is routed on one side of the root and the
            // second on the other, each by one of three cases.
            GraphLink? link1 = sortedBranches[0].IncomingLink;
            GraphLink? link2 = sortedBranches[1].IncomingLink;
            GraphNode? destination1 = link1!.Destination;
            GraphNode? destination2 = link2!.Destination;
            PointF d1 = Tools.GetLNearCenter(destination1!, o);
            PointF d2 = Tools.GetLNearCenter(destination2!, o);
            GraphNode root = rootNode.Node!;
            bool isMergeNode1 = mergeNodes.Contains(flowchartLayout.GetFlowchartNode(link1.Destination!));

            // If d1 lies before Tools.GetBNear of the root, the link leaves at
            // Tools.GetBNearCenter and turns once into the destination. If it does not end at a
            // merge node, it leaves at the far center and jogs across halfway. If it ends at a
            // merge node, only its start moves here, and the merge-link pass below adjusts its
            // end.
            if (Tools.GetB(d1, o) < Tools.GetBNear(root, o))
            {
                PointF start = Tools.GetBNearCenter(root, o);
                PointF middle = PointF.Empty;
                if (o == Orientation.Vertical)
                    middle = new PointF(d1.X, start.Y);
                else
                    middle = new PointF(start.X, d1.Y);
                Tools.SetLinkPoints(link1, start, middle, d1);
            }
            else if (!isMergeNode1)
            {
                PointF start = Tools.GetLFarCenter(root, o);
                // Example: a start at 100 along the flow and a destination at 160 put the cross
                // segment at 130.
                float middle = (Tools.GetL(start, o) + Tools.GetL(d1, o)) / 2;
                if (o == Orientation.Vertical)
                {
                    Tools.SetLinkPoints(link1, start, new PointF(start.X, middle), new PointF(d1.X, middle), d1);
                }
                else
                {
                    Tools.SetLinkPoints(link1, start, new PointF(middle, start.Y), new PointF(middle, d1.Y), d1);
                }
            }
            else if (isMergeNode1)
            {
                // change the start point of the link
                // do not change the middle point, as this will displace the horizontal/vertical section of the link
                PointList points = Tools.GetLinkPoints(link1);
                points[0] = Tools.GetBNearCenter(root, o);
            }

            bool isMergeNode2 = mergeNodes.Contains(flowchartLayout.GetFlowchartNode(link2.Destination!));

            // Mirror of the first branch, tested against Tools.GetBFar of the root and starting at
            // Tools.GetBFarCenter.
            if (Tools.GetB(d2, o) > Tools.GetBFar(root, o))
            {
                PointF start = Tools.GetBFarCenter(root, o);
                PointF middle = PointF.Empty;
                if (o == Orientation.Vertical)
                    middle = new PointF(d2.X, start.Y);
                else
                    middle = new PointF(start.X, d2.Y);
                Tools.SetLinkPoints(link2, start, middle, d2);
            }
            else if (!isMergeNode2)
            {
                PointF start = Tools.GetLFarCenter(root, o);
                float middle = (Tools.GetL(start, o) + Tools.GetL(d2, o)) / 2;
                if (o == Orientation.Vertical)
                {
                    Tools.SetLinkPoints(link2, start, new PointF(start.X, middle), new PointF(d2.X, middle), d2);
                }
                else
                {
                    Tools.SetLinkPoints(link2, start, new PointF(middle, start.Y), new PointF(middle, d2.Y), d2);
                }
            }
            else if (isMergeNode2)
            {
                PointList points = Tools.GetLinkPoints(link2);
                points[0] = Tools.GetBFarCenter(root, o);
            }
        }
        else
            {
            // Link starts are spread evenly across the root's breadth at (i + 1) / (count + 1).
            // The cross segments sit past the root at depths that grow toward the middle. Example
            // with 4 branches and offset 30: backlinkCount runs 1, 2, 2, 1 and is divided by 3,
            // giving depths 10, 20, 20 and 10.
            for (int i = 0; i < sortedBranches.Count; i++)
            {
                GraphLink link = sortedBranches[i].IncomingLink!;
                GraphNode origin = link.Origin!;
                GraphNode dest = link.Destination!;

                float topLeftEdge = (i + 1) * Tools.GetBreadth(origin, o) / (sortedBranches.Count + 1) + Tools.GetBNear(origin, o);
                int backlinkCount = (i < sortedBranches.Count / 2) ? (i + 1) : ((sortedBranches.Count - i));
                float edge = Tools.GetLFar(origin, o) + backlinkCount * offset / (sortedBranches.Count / 2 + 1);

                PointF pout = Tools.GetLNearCenter(dest!, o);

                if (o == Orientation.Vertical)
                {
                    Tools.SetLinkPoints(
                        link,
                        new PointF(topLeftEdge, origin.Bounds.Bottom),
                        new PointF(topLeftEdge, edge),
                        new PointF(pout.X, edge),
                        pout);
                }
                else
                {
                    Tools.SetLinkPoints(
                        link,
                        new PointF(origin.Bounds.Right, topLeftEdge),
                        new PointF(edge, topLeftEdge),
                        new PointF(edge, pout.Y),
                        pout);
                }
            }
        }

        if (centeredBranching != null)
        {
            // The root's links to the empty branches were routed above. What remains are the
            // middle branch's incoming link and the merge in-links from other origins, each drawn
            // as a straight segment.
            ConnectNodeBorderCenters(centeredBranching.MiddleBlock!.IncomingLink, o);
            List<GraphLink> mergeInLinks = flowchartLayout.GetDownLinks(mergeNodes[0].GetInLinks()!);
            foreach (GraphLink link in mergeInLinks)
            {
                if (link.Origin != rootNode.Node)
                {
                    ConnectNodeBorderCenters(link, o);
                }
            }
        }
        else
        {
            foreach (FlowchartNode currMergeNode in mergeNodes)
            {
                // generate the merge links, working backwards and first ordering the backlinks topologically
                List<GraphLink> downlinks = flowchartLayout.GetDownLinks(currMergeNode.GetInLinks()!);
                // Ascending origin order makes link1 the nearer link, routed to the merge node's
                // near side, and link2 the farther one.
                downlinks.Sort(new BOriginComparer(o));

                if (downlinks.Count == 2)
                {
                    // this looks the best if only 2 links of different origins and destinations are involved
                    // connect the matching edges
                    GraphLink link1 = downlinks[0];
                    GraphLink link2 = downlinks[1];

                    if (TwoEmptyBranches())
                    {
                        // Both links run outside the root and the merge node by LinkPadding: link1
                        // past the smaller left or top edge and link2 past the larger right or
                        // bottom edge.
                        float start1 = GetBNearest(rootNode, mergeNodes[0], o) - flowchartLayout.LinkPadding;
                        float end2 = GetBFurthest(rootNode, mergeNodes[0], o) + flowchartLayout.LinkPadding;
                        PointF start1Center = Tools.GetBNearCenter(rootNode.Node!, o);
                        PointF end1Center = Tools.GetBFarCenter(rootNode.Node!, o);
                        PointF start2Center = Tools.GetBNearCenter(mergeNodes[0].Node!, o);
                        PointF end2Center = Tools.GetBFarCenter(mergeNodes[0].Node!, o);
                        if (o == Orientation.Vertical)
                        {
                            Tools.SetLinkPoints(link1,
                                start1Center,
                                new PointF(start1, start1Center.Y),
                                new PointF(start1, start2Center.Y),
                                start2Center);
                            Tools.SetLinkPoints(link2,
                                end1Center,
                                new PointF(end2, end1Center.Y),
                                new PointF(end2, end2Center.Y),
                                end2Center
                                );
                        }
                        else
                        {
                            Tools.SetLinkPoints(link1,
                                start1Center,
                                new PointF(start1Center.X, start1),
                                new PointF(start2Center.X, start1),
                                start2Center);
                            Tools.SetLinkPoints(link2,
                                end1Center,
                                new PointF(end1Center.X, end2),
                                new PointF(end2Center.X, end2),
                                end2Center
                                );
                        }
                    }
                    else
                    {
                        GraphNode origin1 = link1.Origin!;
                        GraphNode origin2 = link2.Origin!;
                        PointF p1 = Tools.GetLFarCenter(origin1, o);
                        PointF p2 = Tools.GetLFarCenter(origin2, o);
                        GraphNode root = rootNode.Node!;

                        // Mirrors the branch-link cases. An origin wholly before the merge node
                        // turns once into its near side. Another non-root origin runs down,
                        // crosses at the midpoint and enters at Tools.GetLNearCenter. A link from
                        // the root keeps its route and moves only its last two points, so its
                        // final segment stays straight.
                        if (Tools.GetB(p1, o) < Tools.GetBNear(currMergeNode.Node!, o))
                        {
                            PointF start = Tools.GetBNearCenter(currMergeNode.Node!, o);
                            PointF middle = PointF.Empty;
                            if (o == Orientation.Vertical)
                                middle = new PointF(p1.X, start.Y);
                            else
                                middle = new PointF(start.X, p1.Y);
                            Tools.SetLinkPoints(link1!, p1, middle, start);
                        }
                        else if (link1.Origin != root)
                        {
                            PointF start = Tools.GetLNearCenter(currMergeNode.Node!, o);
                            float middle = 0;
                            if (o == Orientation.Vertical)
                                middle = (start.Y + p1.Y) / 2;
                            else
                                middle = (start.X + p1.X) / 2;
                            if (o == Orientation.Vertical)
                            {
                                Tools.SetLinkPoints(link1, p1, new PointF(p1.X, middle), new PointF(start.X, middle), start);
                            }
                            else
                            {
                                Tools.SetLinkPoints(link1, p1, new PointF(middle, p1.Y), new PointF(middle, start.Y), start);
                            }
                        }
                        else if (link1!.Origin == root)
                        {
                            // change the end point of the link
                            // do not change the middle point, as this will displace the horizontal/vertical section of the link
                            PointF start = Tools.GetBNearCenter(currMergeNode.Node!, o);
                            PointList points = Tools.GetLinkPoints(link1!);
                            PointF middle = points[points.Count - 2];

                            if (o == Orientation.Vertical)
                                middle.Y = start.Y;
                            else
                                middle.X = start.X;

                            points[points.Count - 2] = middle;
                            points[points.Count - 1] = start;
                        }

                        if (Tools.GetB(p2, o) > Tools.GetBFar(currMergeNode.Node!, o))
                        {
                            PointF start = Tools.GetBFarCenter(currMergeNode.Node!, o);
                            PointF middle = PointF.Empty;
                            if (o == Orientation.Vertical)
                                middle = new PointF(p2.X, start.Y);
                            else
                                middle = new PointF(start.X, p2.Y);
                            Tools.SetLinkPoints(link2!, p2, middle, start);
                        }
                        else if (link2.Origin != root)
                        {
                            PointF start = Tools.GetLNearCenter(currMergeNode.Node!, o);
                            float middle = 0;
                            if (o == Orientation.Vertical)
                                middle = (start.Y + p2.Y) / 2;
                            else
                                middle = (start.X + p2.X) / 2;
                            if (o == Orientation.Vertical)
                            {
                                Tools.SetLinkPoints(link2, p2, new PointF(p2.X, middle), new PointF(start.X, middle), start);
                            }
                            else
                            {
                                Tools.SetLinkPoints(link2, p2, new PointF(middle, p2.Y), new PointF(middle, start.Y), start);
                            }
                        }
                        else if (link2!.Origin == root)
                        {
                            PointList points = Tools.GetLinkPoints(link2!);
                            PointF middle = points[points.Count - 2];

                            // For a link from the root, the end side depends on whether its turn
                            // point lies before Tools.GetBNear of the merge node.
                            PointF end = Tools.GetB(middle, o) < Tools.GetBNear(currMergeNode.Node!, o) ?
                                            Tools.GetBNearCenter(currMergeNode.Node!, o) : Tools.GetBFarCenter(currMergeNode.Node!, o);

                            if (o == Orientation.Vertical)
                                middle.Y = end.Y;
                            else
                                middle.X = end.X;

                            points[points.Count - 2] = middle;
                            points[points.Count - 1] = end;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < downlinks.Count; i++)
                    {
                        GraphLink link = downlinks[i];
                        GraphNode origin = link.Origin!;
                        GraphNode dest = link.Destination!;

                        // End points are spread across the merge node's breadth, and the cross
                        // segments sit before its leading edge at distances that grow toward the
                        // middle. This mirrors the spreading of the branch links.
                        float bottomRightEdge = (i + 1) * Tools.GetBreadth(dest, o) / (downlinks.Count + 1) + Tools.GetBNear(dest, o);
                        int backlinkCount = (i < downlinks.Count / 2) ? (i + 1) : ((downlinks.Count - i));
                        float edge = Tools.GetLNear(dest, o) - backlinkCount * offset / (downlinks.Count / 2 + 1);
                        PointF start = Tools.GetLFarCenter(origin, o);

                        if (o == Orientation.Vertical)
                        {
                            Tools.SetLinkPoints(
                                link,
                                start,
                                new PointF(start.X, edge),
                                new PointF(bottomRightEdge, edge),
                                new PointF(bottomRightEdge, dest.Bounds.Top));
                        }
                        else
                        {
                            Tools.SetLinkPoints(
                                link,
                                start,
                                new PointF(edge, start.Y),
                                new PointF(edge, bottomRightEdge),
                                new PointF(dest.Bounds.Left, bottomRightEdge));
                        }
                    }
                }
            }
        }

        // generate back links
        List<GraphLink>? linksBack = GetBackLinks(rootNode.GetInLinks()!);
        // Back links run outside this block's full breadth, each one LinkPadding further out,
        // shifted by the root's LoopDepth. Example: b 200, ContentBreadth and FullBreadth 140,
        // LoopDepth 1 and LinkPadding 10 give edges 270, 280 and so on.
        linksBack.Sort(new LOriginComparer(o));
        for (int i = 0; i < linksBack.Count; i++)
        {
            GraphLink link = linksBack[i];
            RectangleF or = link.Origin!.Bounds;
            RectangleF dr = link.Destination!.Bounds;
            float origin = Tools.GetBCenter(link.Origin!, o);
            float orig = Tools.GetLCenter(link.Origin!, o);
            float dest = Tools.GetLCenter(link.Destination!, o);

            float edge = b - ContentBreadth / 2 + FullBreadth + (rootNode.LoopDepth - 1 + i) * flowchartLayout.LinkPadding;
            if (o == Orientation.Vertical)
            {
                Tools.SetLinkPoints(
                    link,
                    new PointF(origin, or.Bottom),
                    new PointF(origin, or.Bottom + offset / 2),
                    new PointF(edge, or.Bottom + offset / 2),
                    new PointF(edge, dest),
                    new PointF(dr.Right, dest));
            }
            else
            {
                Tools.SetLinkPoints(
                    link,
                    new PointF(or.Right, origin),
                    new PointF(or.Right + offset / 2, origin),
                    new PointF(or.Right + offset / 2, edge),
                    new PointF(dest, edge),
                    new PointF(dest, dr.Bottom));
            }
        }
        return largest;
    }

    /// <summary>
    /// Merge-bound branches come first, grouped per merge node so that branches meeting at the same
    /// node are packed next to each other. Branches whose link is not in mergeMap follow in their
    /// original order.
    /// </summary>
    private List<FlowchartBlock> SortBranches(List<FlowchartBlock> branches)
    {
        // First makes the arrangement for nodes with merge links,
        // then for the rest nodes.
        // The sorting between the nodes with merge links
        // and between the rest nodes is a random order

        Dictionary<FlowchartNode, List<FlowchartBlock>> branchesToMergeMap = new Dictionary<FlowchartNode, List<FlowchartBlock>>();
        foreach (FlowchartBlock branch in branches)
        {
            if (!mergeMap.ContainsKey(branch.IncomingLink!))
                continue;

            FlowchartNode mergeNode = mergeMap[branch.IncomingLink!];
            if (!branchesToMergeMap.ContainsKey(mergeNode))
                branchesToMergeMap[mergeNode] = new List<FlowchartBlock>();

            branchesToMergeMap[mergeNode].Add(branch);
        }

        List<FlowchartBlock> result = new List<FlowchartBlock>();

        foreach (KeyValuePair<FlowchartNode, List<FlowchartBlock>> kvp in branchesToMergeMap)
            result.AddRange(kvp.Value);

        foreach (var branch in branches)
            if (!mergeMap.ContainsKey(branch.IncomingLink!))
                result.Add(branch);

        return result;
    }

    /// <summary>
    /// Nodes missing from TopologicalOrder, or with equal rank, compare as equal. Arrange uses this
    /// to order mergeNodes before placing them.
    /// </summary>
    internal int CompareTopologicalOrder(FlowchartNode? n1, FlowchartNode? n2)
    {
        Dictionary<GraphNode, int> to = flowchartLayout.TopologicalOrder;
        if (to.ContainsKey(n1!.Node!) && to.ContainsKey(n2!.Node!))
        {
            int i1 = to[n1.Node!];
            int i2 = to[n2.Node!];

            if (i1 < i2)
                return -1;
            else if (i1 > i2)
                return 1;
        }

        return 0;
    }

    /// <summary>
    /// Returns the cross-axis center of the box that encloses every origin node's bounds.
    /// </summary>
    private float CenterOfOriginNodes(List<GraphLink> links, Orientation o)
    {
        RectangleF result = RectangleF.Empty;
        foreach (GraphLink link in links)
        {
            RectangleF rect = link.Origin!.Bounds;
            result = result.IsEmpty ? rect : RectangleF.Union(rect, result);
        }

        return (o == Orientation.Vertical) ? result.X + result.Width / 2 : result.Y + result.Height / 2;
    }

    /// <summary>
    /// Returns the far edge along the flow (bottom when vertical, right otherwise) of the box that
    /// encloses all origin nodes. Merge nodes are placed one offset past it.
    /// </summary>
    private float FarOfOriginNodes(List<GraphLink> links, Orientation orientataion)
    {
        RectangleF result = RectangleF.Empty;
        foreach (GraphLink link in links)
        {
            RectangleF rect = link.Origin!.Bounds;
            result = result.IsEmpty ? rect : RectangleF.Union(rect, result);
        }

        return (orientataion == Orientation.Vertical) ? result.Bottom : result.Right;
    }

    /// <summary>
    /// The branching's out-links are those of its first merge node, or null when no merge was
    /// registered.
    /// </summary>
    internal override List<GraphLink>? GetOutLinks()
    {
        if (mergeNodes.Count > 0)
            return mergeNodes[0].GetOutLinks();
        else
            return null;
    }

    internal override List<GraphLink>? GetInLinks()
    {
        return rootNode.GetInLinks();
    }

    internal override void Add(FlowchartBlock block)
    {
        branches.Add(block);
        base.Add(block);
    }

    internal override List<GraphNode> NextNodes()
    {
        List<GraphNode> result = new List<GraphNode>();

        foreach (FlowchartNode node in mergeNodes)
            result.Add(node.Node!);

        return result;
    }

    /// <summary>
    /// Returns false only for a branching rooted at one of this block's merge nodes.
    /// FlowchartSequence then leaves the links between the two blocks as they are.
    /// </summary>
    internal override bool Disjoint(FlowchartBlock block)
    {
        if (block is FlowchartBranching branching && mergeNodes.Contains(branching.rootNode))
            return false;
        return true;
    }

    /// <summary>
    /// Adds the details about a merge for a specific merge node
    /// </summary>
    internal void RegisterMerge(FlowchartNode mergeNode)
    {
        // A merge node is listed once however many links reach it. The first branching to register
        // the node becomes its parent block. A link ending directly at the merge node is added as
        // an EmptyBranch.
        if (!mergeNodes.Contains(mergeNode))
            mergeNodes.Add(mergeNode);

        mergeMap[currentLink] = mergeNode;

        if (mergeNode.parentBlock == null)
            mergeNode.parentBlock = this;

        if (currentLink.Destination == mergeNode.Node)
            branches.Add(new EmptyBranch(flowchartLayout, currentLink));
    }

    internal List<FlowchartNode> MergeNodes => mergeNodes;

    /// <summary>
    /// True only when the root's two branches are both empty and there is a single merge node,
    /// meaning the root links straight to that node twice.
    /// </summary>
    private bool TwoEmptyBranches()
    {
        return (branches.Count == 2 && branches[0] is EmptyBranch &&
                branches[1] is EmptyBranch && mergeNodes.Count == 1);
    }
    private CenteredBranchingDescriptor? CenterNonEmptyBranch()
    {
        // Needs one merge node, exactly one real branch and one or two empty branches. With a
        // single empty branch, LeftBlock stays null and only the run along b + contentBreadth / 2
        // is drawn.
        if (mergeNodes.Count != 1)
            return null;

        int emptyBranchCount = 0;
        int nonEmptyBranchCount = 0;

        foreach (var currBranch in branches)
        {
            if (currBranch is EmptyBranch)
                emptyBranchCount++;
            else
                nonEmptyBranchCount++;
        }

        if (nonEmptyBranchCount != 1 || emptyBranchCount > 2 || emptyBranchCount < 1)
            return null;

        CenteredBranchingDescriptor blockInfo = new CenteredBranchingDescriptor();

        foreach (FlowchartBlock currBranch in branches)
        { 
            if (currBranch is EmptyBranch)
            { 
                if (blockInfo.RightBlock == null)
                    blockInfo.RightBlock = currBranch;
                else
                    blockInfo.LeftBlock = currBranch;
            }
            else
            { 
                blockInfo.MiddleBlock = currBranch;
            }
        }

        return blockInfo;
    }

    /// <summary>
    /// Smallest left (vertical) or top (horizontal) coordinate of the two nodes.
    /// </summary>
    private float GetBNearest(FlowchartNode node1, FlowchartNode node2, Orientation o)
    {
        if (o == Orientation.Vertical)
        {
            return Math.Min(node1.Node!.Bounds.Left, node2.Node!.Bounds.Left);
        }
        else
        {
            return Math.Min(node1.Node!.Bounds.Top, node2.Node!.Bounds.Top);
        }
    }
    
    /// <summary>
    /// Largest right (vertical) or bottom (horizontal) coordinate of the two nodes.
    /// </summary>
    private float GetBFurthest(FlowchartNode node1, FlowchartNode node2, Orientation o)
    {
        if (o == Orientation.Vertical)
        {
            return Math.Max(node1.Node!.Bounds.Right, node2.Node!.Bounds.Right);
        }
        else
        {
            return Math.Max(node1.Node!.Bounds.Bottom, node2.Node!.Bounds.Bottom);
        }
    }
}
