using Obvebex.MindFusion.Graphs;
using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	/// <summary>
	/// Encapsulates information about a cell resize event.
	/// </summary>
	/// <remarks>
	/// Instances of this class are passed as parameter to
	/// the CellBoundsChanged event in the TableNode class,
	/// and to the CellResize events in the Table and Lane classes.
	/// </remarks>
	public class CellBoundsEventArgs : EventArgs
	{
		/// <summary>
		/// The cell and both rectangles are fixed when the args are built; handlers can read them
		/// but not replace them.
		/// </summary>
		private ICell cell;
		private RectangleF oldBounds;
		private RectangleF newBounds;

		/// <summary>
		/// Internal so only the library raises cell resize events; bounds are RectangleF values, so
		/// later changes to the cell leave these copies unchanged.
		/// </summary>
		internal CellBoundsEventArgs(ICell cell, RectangleF oldBounds, RectangleF newBounds)
		{
			this.cell = cell;
			this.oldBounds = oldBounds;
			this.newBounds = newBounds;
		}

		/// <summary>
		/// Gets the cell involved in the event.
		/// </summary>
		public ICell Cell
		{
			get { return cell; }
		}

		/// <summary>
		/// Gets the original bounds of the cell.
		/// </summary>
		public RectangleF OldBounds
		{
			get { return oldBounds; }
		}

		/// <summary>
		/// Gets the new bounds of the cell.
		/// </summary>
		public RectangleF NewBounds
		{
			get { return newBounds; }
		}
	}
}
