/*
 * Wraps one graph node as the smallest layout block. It reports the node's size across the flow as
 * its breadth, places the node on a given cross-axis center, and exposes the node's own in-links
 * and out-links.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Layout;

class FlowchartNode : FlowchartBlock
{
    private GraphNode node;

    internal FlowchartNode(FlowchartLayout flowchartLayout, GraphNode node) : base(flowchartLayout)
    {
        this.node = node;
    }

    /// <summary>
    /// Breadth is the node's width when vertical and its height otherwise. A single node has no
    /// padding, so its full breadth and content breadth are equal.
    /// </summary>
    internal override float Measure(float branchPadding, float linkPadding, Orientation o)
    {
        maxLoopDepth = loopDepth;
        if (o == Orientation.Vertical)
            fullBreadth = contentBreadth = node.Bounds.Width;
        else
            fullBreadth = contentBreadth = node.Bounds.Height;

        return contentBreadth;
    }

    /// <summary>
    /// Marks the block as arranged so that sequences skip it later. Centers the node on b, puts its
    /// leading edge at l and returns its trailing edge.
    /// </summary>
    internal override float Arrange(float b, float l, float offset, Orientation o)
    {
        arranged = true;
        if (o == Orientation.Vertical)
        {
            Tools.MoveNode(node, b - node.Bounds.Width / 2, l);
            return node.Bounds.Bottom;
        }
        else
        {
            Tools.MoveNode(node, l, b - node.Bounds.Height / 2);
            return node.Bounds.Right;
        }
    }

    internal override List<GraphLink>? GetOutLinks()
    {
        return node.OutLinks;
    }

    internal override List<GraphLink>? GetInLinks()
    {
        return node.InLinks;
    }

    internal GraphNode Node => node;
}
