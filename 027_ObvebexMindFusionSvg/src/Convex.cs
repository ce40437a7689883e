/*
 * Computes a convex hull: the constructor drops duplicate points, then GenerateConvexHull sorts
 * them by X then Y and sweeps forward and then backward, with RightTurn pruning each chain before
 * the two chains are joined.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Convex class provide method to create
	/// convex polygon. The implementation
	/// uses Graham's scan algorith with performacne
	/// complexity of O(nlogn)
	/// </summary>
	public class Convex
	{
		private List<PointF> input;

		
		public Convex(PointF[] points)
		{
			// Contains compares points by value, so each repeated point is kept once.
			List<PointF> unique = new List<PointF>();
			for (int i = 0; i < points.Length; i ++)
			{
				if (!unique.Contains(points[i]))
					unique.Add(points[i]);
			}
			this.input = unique;
		}

		public List<PointF> GenerateConvexHull()
		{
			List<PointF> output = new List<PointF>();

			// The sort runs in place on the stored list, so both sweeps see points ordered by X,
			// with ties broken by Y.
			this.input.Sort(new Comparison<PointF>(this.SortPoints));

			if (this.input.Count == 0)	return output;
			output.Add(input[0]);
			if (this.input.Count < 2)	return output;
			output.Add(input[1]);
			if (this.input.Count < 3)	return output;
			
			for (int i = 2; i < this.input.Count; i++)
			{
				output.Add(input[i]);
				while (output.Count > 2 && this.RightTurn(ref output))
					output.RemoveAt(output.Count - 2);
			}

			List<PointF> closure = new List<PointF>();
			closure.Add(this.input[this.input.Count - 1]);
			closure.Add(this.input[this.input.Count - 2]);
			for (int i = this.input.Count - 3; i >= 0; i--)
			{
				closure.Add(input[i]);
				while (closure.Count > 2 && this.RightTurn(ref closure))
					closure.RemoveAt(closure.Count - 2);
			}
			// The backward chain starts at the last sorted point and ends at the first, and output
			// already holds both, so both ends are dropped.
			closure.RemoveAt(0);
			closure.RemoveAt(closure.Count - 1);
			for (int i = 0; i < closure.Count; i++)
			{
				output.Add(closure[i]);
			}
			return output;
		}
		private int SortPoints(PointF p1, PointF p2)
		{
			if (p1.X == p2.X)
			{
				if (p1.Y > p2.Y)	return 1;
				else if (p1.Y < p2.Y) return -1;
				else				return 0;
			}
			else
			{
				if (p1.X > p2.X) return 1;
				else if (p1.X < p2.X) return -1;
				else			return 0;
			}
		}

		/// <summary>
		/// P(n-3)     P(n)
		///    x-------0
		///             \  (without will be a right backwards turn)
		///              0 P(n-1)
		/// </summary>
		private bool RightTurn(ref List<PointF> points)
		{
			PointF a = points[points.Count - 3];
			PointF r = points[points.Count - 2];
			PointF c = points[points.Count - 1];
			// Cross product of c−r and a−r; a=(0,0), r=(1,1), c=(2,0) gives −2, so r is removed,
			// while collinear points (zero) stay.
			float val = (c.X - r.X) * (a.Y - r.Y) - (c.Y - r.Y) * (a.X - r.X);
			return (val < 0);
		}
	}
}
