/*
 * List of Point values built on the non-generic System.Collections.CollectionBase, which stores
 * each point boxed. The constructor fills the list with size points at the origin; for example,
 * size 3 gives three (0,0) entries.
 */
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// This collection is used internally by other diagram classes.
	/// </summary>
	internal class PtCollection : CollectionBase
	{
        public PtCollection(int size)
		{
			InnerList.Clear();

            for (int i=0; i<size; i++)
                InnerList.Add(new Point(0,0));
		}

		/// <summary>
		/// Point is a struct, so the clone gets its own copies and changes to it do not affect this
		/// collection.
		/// </summary>
		public PtCollection Clone()
		{
			PtCollection pc = new PtCollection(0);
			
			foreach(Point p in this.InnerList)
                pc.Add(p);

			return pc;
		}

		public void Add(Point point)
		{
			this.List.Add(point);
		}

		public void Insert(int index, Point point)
		{
			this.List.Insert(index, point);
		}

		/// <summary>
		/// An index past the end returns (0,0) instead of throwing, but a negative index still
		/// throws.
		/// </summary>
		public Point GetAt(int index)
		{
			if (index >= this.Count)
				return new Point(0,0);
			else
				return ((Point)this.List[index]);
		}

		public void SetAt(int index, Point point)
		{
            this.List[index] = point;
		}

		/// <summary>
		/// Removes only the first point equal to the argument; if none matches, nothing changes.
		/// </summary>
		public void Remove(Point point)
		{
			this.List.Remove(point);
		}

		public void Clear()
		{
			this.List.Clear();
		}

		public Point this[int index]
		{
			get
			{
				return (Point)(this.List[index]);
			}
			set
			{
				this.List[index] = value;
			}
		}
	}
}
