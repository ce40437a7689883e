using System.Collections;
using System.Collections.Generic;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Represents a collection of PointF objects that can be individually accessed by index.
	/// </summary>
	class PointList : List<PointF>
	{
		/// <summary>
		/// Initializes a new instance of the PointList class that is empty and has the default initial capacity.
		/// </summary>
		public PointList()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PointList class that contains the specified number of empty points.
		/// </summary>
		public PointList(int size)
			: base(size)
		{
			// base(size) only reserves capacity. This loop adds size points at (0,0), so indexes 0
			// to size-1 are valid at once.
			for(int i = 0; i < size; i++)
				this.Add(new PointF());
		}

		/// <summary>
		/// Initializes a new instance of the PointList class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied. 
		/// </summary>
		public PointList(ICollection points)
		{
			// Each element is unboxed to PointF, so a collection holding anything else throws
			// InvalidCastException.
			foreach(PointF p in points)
				Add(p);
		}

		/// <summary>
		/// Clones this instance
		/// </summary>
		public PointList Clone()
		{
			// PointF is a value type, so the clone shares no points with this list.
			return new PointList((ICollection)this);
		}
		
		public void AddRange(ICollection points)
		{
			foreach(PointF p in points)
				Add(p);
		}

		/// <summary>
		/// Gets/Sets the first point in this list.
		/// </summary>
		public PointF First
		{
			// First and Last throw ArgumentOutOfRangeException on an empty list.
			get { return this[0]; }
			set { this[0] = value; }
		}

		/// <summary>
		/// Gets/Sets the last point in this list.
		/// </summary>
		public PointF Last
		{
			get { return this[Count - 1]; }
			set { this[Count - 1] = value; }
		}
	}
}
