using System;
using System.Drawing;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Event data for custom cell drawing, with the cell found through table, column and row.
	/// </summary>
	public class DrawCellEventArgs : System.EventArgs
	{		
		public DrawCellEventArgs(IGraphics graphics, TableNode table, int column, int row, RectangleF bounds)
		{
			this.table = table;
			this.graphics = graphics;
			this.column = column;
			this.row = row;
			this.bounds = bounds;
		}

		public IGraphics Graphics
		{
			get { return graphics; }
		}

        /// <summary>
        /// Gets a RectangleF that represents the boundaries of the cell.
        /// </summary>
        public RectangleF Bounds
        {
            get { return bounds; }
        }

		public int Column
		{
			get { return column; }
		}

		public int Row
		{
			get { return row; }
		}

		/// <summary>
		/// Gets the table that contains the cell.
		/// </summary>
        public TableNode Table
		{
			get { return table; }
		}

		/// <summary>
		/// Gets the cell.
		/// </summary>
		public TableNode.Cell Cell
		{
			// Looked up on each read, so it reflects the table's current contents and needs valid
			// indices.
			get { return table[column, row]; }
		}

		Obvebex.MindFusion.Diagramming.TableNode table;
		IGraphics graphics;
		int column;
		int row;
		RectangleF bounds;
	}
}
