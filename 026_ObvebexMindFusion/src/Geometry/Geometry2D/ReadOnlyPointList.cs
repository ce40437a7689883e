using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Geometry.Geometry2D {
	/// <summary>
	/// Provides a read-only list of points.
	/// </summary>
	public class ReadOnlyPointList : ReadOnlyCollectionBase {
		/// <summary>
		/// Snapshots the given points. Later changes to the source collection are not reflected.
		/// </summary>
		public ReadOnlyPointList (ICollection points)
		{
			this.InnerList.AddRange (points);
		}

		/// <summary>
		/// Gets the point at the specified index in the list.
		/// </summary>
		public PointF this [int index] {
			get { return (PointF)InnerList [index]; }
		}
	}
}
