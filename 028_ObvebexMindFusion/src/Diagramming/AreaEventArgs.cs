using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for events raised when the mouse interacts with an area of a diagram item.
	/// </summary>
	public class AreaEventArgs : EventArgs
	{
		string areaTag;
		DiagramItem item;
		int column;
		int row;

		internal AreaEventArgs(string areaTag, DiagramItem item, int column, int row )
		{
			this.areaTag = areaTag;
			this.item = item;
			this.column = column;
			this.row = row;
		}

		/// <summary>
		/// For areas that are not table cells; Column and Row then read -1, so check for that
		/// before using them as indices.
		/// </summary>
		internal AreaEventArgs( string areaTag, DiagramItem item )
		{
			this.areaTag = areaTag;
			this.item = item;
			this.column = -1;
			this.row = -1;
		}

		/// <summary>
		/// Gets or sets the tag of the area in the item under the mouse cursor.
		/// </summary>
		public string AreaTag
		{
			get { return areaTag; }
			// Only AreaTag can be changed by handlers; the item, column and row stay as set at
			// construction.
			set { areaTag = value; }
		}

		/// <summary>
		/// Gets the item under the mouse cursor.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
		}

		/// <summary>
		/// Gets the number of the column in the table 
		/// under the mouse cursor.
		/// </summary>
		public int Column
		{
			get { return column; }
		}

		/// <summary>
		/// Gets the number of the row in the table 
		/// under the mouse cursor.
		/// </summary>
		public int Row
		{
			get { return row; }
		}
	}
}
