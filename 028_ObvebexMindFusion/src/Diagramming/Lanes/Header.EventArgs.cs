using System;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
    /// <summary>
	/// Encapsulates information about events related to headers.
	/// </summary>
	/// <remarks>
	/// Instances of this class are passed as parameter to the following
	/// events:
	/// - the CellGrouped event, defined in the TableNode class;
	/// - the HeaderClick, HeaderDoubleClick, HeaderEnter, HeaderLeave,
	/// and SplitterDoubleClick events, defined in the Table class.
	/// </remarks>
	public class HeaderEventArgs : EventArgs
	{
		/// <summary>
		/// Unlike the resize flags, this field has a public setter, so a handler can swap the
		/// header seen by later handlers of the same event.
		/// </summary>
		private Header header;

		internal HeaderEventArgs(Header header)
		{
			this.header = header;
		}

		/// <summary>
		/// Gets or sets the header that is related to the event.
		/// </summary>
		public Header Header
		{
			// Any handler may replace the header; code that raises the event and reads it back
			// afterwards sees the last value set.
			set { header = value; }
			get { return header; }
		}
	}

	/// <summary>
	/// Encapsulates information about a header resize event.
	/// </summary>
	/// <remarks>
	/// Instances of this class are passed as parameter to the following
	/// events:
	/// - the HeaderResizing event, defined in the TableNode class;
	/// - the HeaderResizing event and the LaneEditorCreated event,
	/// both defined in the Table class;
	/// - the HeaderResized and HeaderUndoEvent events, defined in the TableDocExtension class.
	/// </remarks>
	public class HeaderResizeEventArgs : HeaderEventArgs
	{
		/// <summary>
		/// Both flags may be true at once when a header changes width and height together, and both
		/// false when neither is reported.
		/// </summary>
		private bool horizontal;
		private bool vertical;

		/// <summary>
		/// The header is stored through the base constructor, so Header stays writable here as
		/// well.
		/// </summary>
		internal HeaderResizeEventArgs(Header header, bool horizontal, bool vertical)
			: base(header)
		{
			this.horizontal = horizontal;
			this.vertical = vertical;
		}

		/// <summary>
		/// Gets a value indicating whether the header changes width.
		/// </summary>
		public bool IsHorizontal
		{
			get { return horizontal; }
		}

		/// <summary>
		/// Gets a value indicating whether the header changes height.
		/// </summary>
		public bool IsVertical
		{
			get { return vertical; }
		}
	}
}
