/*
 * Lays out a branch with no nodes: it takes zero breadth and routes its one incoming link sideways
 * out to the given branch coordinate and back.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{	
	/// <summary>
	/// Represents a "null" flowchart branch.
	/// </summary>
	internal class EmptyBranch : FlowchartBlock
	{		
		internal EmptyBranch(FlowchartLayout layout, GraphLink link) 
			: base(layout)
		{
			IncomingLink = link;
		}

		internal override float Measure(float branchPadding, float linkPadding, Orientation orientation)
		{
			return 0f;
		}

		internal override float Arrange(float branch, float level, float offset, Orientation orientation)
		{
			// Vertical example: origin left-middle (10,50), branch 0, destination left-middle
			// (30,200) gives the path (10,50), (0,50), (0,200), (30,200).
			PointF origin = Tools.GetBNearCenter(IncomingLink.Origin, orientation), 
				destination = Tools.GetBNearCenter(IncomingLink.Destination, orientation);

			if (orientation == Orientation.Vertical)
				Tools.SetLinkPoints(IncomingLink, 
					origin, 
					new PointF(branch, origin.Y), 
					new PointF(branch, destination.Y), 
					destination);
			else
				Tools.SetLinkPoints(IncomingLink,
					origin, 
					new PointF(origin.X, branch), 
					new PointF(destination.X, branch), 
					destination);
			
			// The result is the origin node's far length edge, not the destination's.
			return Tools.GetLFar(IncomingLink.Origin, orientation);
		}

		internal override List<GraphLink> GetOutLinks()
		{
			// Both link queries return null rather than an empty list.
			return null;
		}

		internal override List<GraphLink> GetInLinks()
		{
			return null;
		}
	}
}
