using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a path segment, that is, a line between two bends.
	/// </summary>
	internal class Segment	
	{
		public double length;		// Segment length, may be negative
		public bool horizontal;		// Horizontal or vertical?
		public double position;		// X or Y coordinate of segment
		public double minPos;		// Segment always belongs to the same lane ...
		public double maxPos;		// ... which is delimited by minPos and maxPos

		public List<Segment> containingPath;
		public int pathIndex;

		public Segment(double length, bool horizontal, double position, DRect rect)
		{
			this.length = length;
			this.horizontal = horizontal;
			this.position = position;

			// assume that the segment belongs to the largest lane
			// in which it can be drawn so that no overlap occurs
			if (horizontal)
			{
				minPos = rect.Top;
				maxPos = rect.Bottom;
			}
			else
			{
				minPos = rect.Left;
				maxPos = rect.Right;
			}
		}
		
		// Compute the next bend position
		public DPoint AddTo(DPoint p)
		{
			// DPoint is a struct, so p is a copy. The caller gets a new point and its own point is
			// unchanged.
			if(horizontal)
			{
				p.X += length;
				return p;
			}
			else
			{
				p.Y += length;
				return p;
			}
		}

		// Compute the previous bend position
		public DPoint SubtractFrom(DPoint p)
		{
			if(horizontal)
			{
				p.X -= length;
				return p;
			}
			else
			{
				p.Y -= length;
				return p;
			}
		}

		// Returns an Interval containing the range over which this line extends
		// Increasing or decreasing position preserves length, but changes the Interval
		public double[] Interval
		{
			get 
			{
				// Needs a neighbor on both sides, so this is only valid for interior segments
				// (pathIndex 1 to Count-2). The neighbors' positions are this segment's two ends
				// along its own axis; e.g. neighbors at 40 and 10 give {10, 40}.
				double xprev = containingPath[pathIndex - 1].position;
				double xnext = containingPath[pathIndex + 1].position;
				if(xprev < xnext)
					return new double[] { xprev, xnext };
				else
					return new double[] { xnext, xprev };
			}
		}

		public override string ToString()
		{
			return
				"pos: " + position.ToString() + 
				", len: " + length.ToString() + 
                ", min: " + minPos.ToString() + 
				", max: " + maxPos.ToString() + 
                ", hrz: " + horizontal.ToString();
		}
	}
}
