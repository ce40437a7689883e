using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Contains the table node and index of the row being added or deleted.
	/// </summary>
	public class RowEventArgs : System.EventArgs
	{
		/// <summary>
		/// Event data naming the table and the index of the row added or removed.
		/// </summary>
		public RowEventArgs(TableNode table, int rowIndex)
		{
			this.table = table;
			// The index is stored as given, with no check against the table's row count.
			this.rowIndex = rowIndex;
		}

		/// <summary>
		/// Gets the index of the inserted or deleted row.
		/// </summary>
		public int RowIndex
		{
			get { return rowIndex; }
		}

		/// <summary>
		/// Gets the table that was modified.
		/// </summary>
		public TableNode Table
		{
			get { return table; }
		}

		private TableNode table;
		private int rowIndex;
	}
}
