/*
 * Stacks blocks one after another along the flow. Measure takes the widest member and adds one
 * linkPadding per level of maxLoopDepth. Arrange places each block one offset past the previous
 * one, recentering it on Tools.GetLFarCenter of its incoming link's origin, and routes the down
 * links between disjoint neighbours. It then routes the back links that enter each node member.
 * Measure must run first, since Arrange reads ContentBreadth, FullBreadth and the members' sizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obvebex.MindFusion.Layout;

class FlowchartSequence : FlowchartBlock
{
    /// <summary>
    /// Members in flow order. The first member supplies the in-links and the last the out-links, so
    /// the list must not be empty when those are requested.
    /// </summary>
    List<FlowchartBlock> sequence;

    internal FlowchartSequence(FlowchartLayout flowchartLayout) : base(flowchartLayout)
    {
        sequence = new List<FlowchartBlock>();
    }

    internal FlowchartSequence(FlowchartLayout flowchartLayout, FlowchartNode startNode) : this(flowchartLayout)
    {
        sequence.Add(startNode); 
    }

    internal override float Measure(float branchPadding, float linkPadding, Orientation o)
    {
        // Example: members 80 and 120 wide with maxLoopDepth 2 and linkPadding 10 give
        // contentBreadth 120 and fullBreadth 140.
        maxLoopDepth = LoopDepth;
        contentBreadth = 0;
        foreach (FlowchartBlock block in sequence)
        {
            block.Measure(branchPadding, linkPadding, o);
            contentBreadth = Math.Max(contentBreadth, block.ContentBreadth);
            maxLoopDepth = Math.Max(maxLoopDepth, block.maxLoopDepth);
        }

        fullBreadth = contentBreadth + maxLoopDepth * linkPadding;
        return fullBreadth;
    }

    internal override float Arrange(float b, float l, float offset, Orientation o)
    {
        FlowchartBlock? previousBlock = null;
        // Zero for the first placed block and offset after that, so spacing is added only between
        // blocks.
        float biggerOffset = 0;
        for (int i = 0; i < sequence.Count; i++)
        {
            FlowchartBlock currBlock = sequence[i];
            // An already placed block, such as a merge node shared with a branching, still becomes
            // previousBlock so that the next link is routed from it.
            if (currBlock.Arranged)
            {
                // if already arranged (joint point for sequence and branching)
                previousBlock = currBlock;
                continue;
            }

            // Without an incoming link, b keeps the value passed in or the value set for an
            // earlier block.
            if (currBlock.IncomingLink != null)
            {
                PointF p = Tools.GetLFarCenter(currBlock.IncomingLink.Origin, o);
                b = (o == Orientation.Vertical) ? p.X : p.Y;
            }

            l += biggerOffset;
            l = currBlock.Arrange(b, l, offset, o);
            biggerOffset = offset;

            // Disjoint returns false for a branching whose root is one of the previous branching's
            // merge nodes; those links are not rerouted here.
            if (previousBlock != null && previousBlock.Disjoint(currBlock))
            {
                List<GraphLink>? previousLinks = previousBlock.GetOutLinks();
                if (previousLinks != null)
                {
                    List<GraphLink> downlinks = flowchartLayout.GetDownLinks(previousLinks);
                    if (downlinks.Count > 0)
                    {
                        // links may start in the middle of their respective origins
                        GraphNode origin = downlinks[0].Origin!;
                        GraphNode originAlt = downlinks[0].Destination!;

                        // how much space the transition between blocks should occupy
                        float originBreadth = Math.Min(Tools.GetBreadth(origin, o), Tools.GetBreadth(originAlt, o));
                        float originStart = Tools.GetBCenter(origin, o) - originBreadth / 2;

                        // generate jump path
                        for (int k = 0; k < downlinks.Count; k++)
                        {
                            GraphLink l1 = downlinks[k];
                            if (o == Orientation.Vertical)
                            {
                                float x = originStart + (k + 1) * originBreadth / (downlinks.Count + 1);
                                Tools.SetLinkPoints(
                                    l1,
                                    new PointF(x, origin!.Bounds.Bottom),
                                    new PointF(x, originAlt!.Bounds.Top));
                            }
                            else
                            {
                                float y = originStart + (k + 1) * originBreadth / (downlinks.Count + 1);
                                Tools.SetLinkPoints(
                                    l1,
                                    new PointF(origin.Bounds!.Right, y),
                                    new PointF(originAlt.Bounds.Left, y));
                            }
                        }
                    }
                }
            }

            previousBlock = currBlock;
        }

        foreach (FlowchartBlock currentBlock in sequence)
        {
            // generate back links
            if (currentBlock is FlowchartNode)
            {
                List<GraphLink>? listOfLinks = GetBackLinks(currentBlock.GetInLinks());
                listOfLinks.Sort(new LOriginComparer(o));
                for (int k = 0; k < listOfLinks.Count; k++)
                {
                    GraphLink link = listOfLinks[k];
                    RectangleF bor = link.Origin!.Bounds;
                    RectangleF des = link.Destination!.Bounds;
                    float origin = Tools.GetLCenter(link.Origin, o);
                    float dr = Tools.GetLCenter(link.Destination, o);

                    // Here b is the value left by the last recentered block. Example: b 200,
                    // ContentBreadth 120, FullBreadth 140, LoopDepth 2 and linkPadding 10 give 270
                    // for k = 0 and 280 for k = 1.
                    float edge = b - ContentBreadth / 2 + FullBreadth - (currentBlock.LoopDepth - 1 - k) * flowchartLayout.LinkPadding;
                    if (o == Orientation.Vertical)
                    {
                        // Each back link leaves the origin's right side (bottom when horizontal),
                        // runs out to edge, and returns to the same side of the destination.
                        Tools.SetLinkPoints(
                            link,
                            new PointF(bor.Right, origin),
                            new PointF(edge, origin),
                            new PointF(edge, dr),
                            new PointF(des.Right, dr));
                    }
                    else
                    {
                        Tools.SetLinkPoints(
                            link,
                            new PointF(origin, bor.Bottom),
                            new PointF(origin, edge),
                            new PointF(dr, edge),
                            new PointF(dr, des.Bottom));
                    }
                }
            }
        }

        return l;
    }

    internal override List<GraphLink>? GetOutLinks()
    {
        return sequence[sequence.Count-1].GetOutLinks();
    }

    internal override List<GraphLink>? GetInLinks()
    {
        return sequence[0].GetInLinks();
    }

    internal override void Add(FlowchartBlock block)
    {
        sequence.Add(block);
        base.Add(block);
    }
}
