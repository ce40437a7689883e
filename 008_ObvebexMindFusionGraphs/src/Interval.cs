/*
 * Stores an interval of doubles with settable bounds and compares it with another interval by
 * containment, intersection and partial overlap. Containment uses inclusive bounds, while
 * intersection treats intervals that only touch at an endpoint as disjoint.
 */
using System;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Represents a closed real interval.
	/// </summary>
	public class Interval 
	{
		double min;
		double max;
 
		/// <summary>
		/// Initializes a new instance of the <see cref="Interval"/> class.
		/// </summary>
		/// <param name="min">The min.</param>
		/// <param name="max">The max.</param>
		public Interval(double min, double max) 
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// Gets or sets the min.
		/// </summary>
		/// <value>The min.</value>
		public double Min 
		{
			get
			{
				return min;
			}
			set
			{
				min = value;
			}
		}

		/// <summary>
		/// Gets or sets the max.
		/// </summary>
		/// <value>The max.</value>
		public double Max 
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
			}
		}

		/// <summary>
		/// Determines whether this instance is contained in the specified interval.
		/// </summary>
		/// <param name="interval">The <see cref="Interval"/>.</param>
		/// <returns>true if this instance is contained in the specifiedinterval, false otherwise.</returns>
		public bool Contains(Interval interval) => (min <= interval.min && interval.max <= max);

		/// <summary>
		/// Determines whether this instance intersects the specified interval.
		/// </summary>
		/// <param name="interval">The <see cref="Interval"/>.</param>
		/// <returns>true if this instance intersects the specified interval, false otherwise.</returns>
		public bool Intersects(Interval interval) 
		{
			// A zero-length contact counts as no intersection: [0,2] against [2,5] fails because 2
			// >= 2.
			if (min >= interval.max) return false;
			if (interval.min >= max) return false;
			
			return true;
		}

		/// <summary>
		/// Determines whether this instance overlaps the specified interval.
		/// </summary>
		/// <param name="interval">The <see cref="Interval"/>.</param>
		/// <returns>true if this instance overlaps the specified interval, false otherwise.</returns>
		public bool Overlaps(Interval interval) 
		{
			// True only for partial overlap. For example, [0,3] and [2,5] overlap, while [0,5] and
			// [1,2] do not because one contains the other.
			if(interval.Contains(this) || Contains(interval)) return false;
			return Intersects(interval);
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString() => min.ToString() + " - " + max.ToString();
	}
}
