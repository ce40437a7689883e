/*
 * Orders nodes for ArrayList.Sort by the left (X) or top (Y) edge of their bounds, not their
 * centers, as the ITensor sweeps expect.
 */
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
	/// <summary> Compare nodes by their X bounds. </summary>
	internal class XBoundsCenterComparer : IComparer
	{
		int IComparer.Compare(object left, object right)
		{
            INode Left = (INode)left;
			INode Right = (INode)right;
			
			double dXLeft	 = Left.Bounds.X;
			double dXRight = Right.Bounds.X;

			// Equal edges compare as 0, and ArrayList.Sort is not stable, so such nodes may come
			// out in any order.
			if(dXLeft < dXRight)
				return -1;
			else if(dXLeft == dXRight )
				return 0;
			else
				return 1;
		}
	}
	/// <summary>
	/// Compare nodes by their Y bounds
	/// </summary>
	internal class YBoundsCenterComparer : IComparer
	{
		int IComparer.Compare(object left, object right)
		{
            INode Left = (INode)left;
			INode Right = (INode)right;
			
			double dYLeft	 = Left.Bounds.Y;
			double dYRight = Right.Bounds.Y;

			if(dYLeft < dYRight)
				return -1;
			else if(dYLeft == dYRight )
				return 0;
			else
				return 1;
		}
	}
}
