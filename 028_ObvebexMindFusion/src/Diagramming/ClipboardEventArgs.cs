using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for clipboard events.
	/// </summary>
	public class ClipboardEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// The constructor used decides the mode: without a value it is a get, with a value it is a
		/// set.
		/// </summary>
		private object source;
		private bool isGetOperation;
		private object data;
		/// <summary>
		/// Never set by either constructor; stays null unless a handler assigns it.
		/// </summary>
		private Type dataType;
		private bool isHandled;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardEventArgs"/> class.
		/// </summary>
		/// <param name="source">The source of the event.</param>
		public ClipboardEventArgs(Object source)
		{
			this.source = source;
			// Get mode leaves data null for a handler to fill with the clipboard contents.
			this.isGetOperation = true;
			this.isHandled = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardEventArgs"/> class.
		/// </summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="value">New value of the clipboard.</param>
		public ClipboardEventArgs(Object source, Object value)
		{
			// Set mode carries the new clipboard value in Data.
			this.source = source;
			this.data = value;
			this.isGetOperation = false;
			this.isHandled = false;
		}

		/// <summary>
		/// Gets the source of the event.
		/// </summary>
		public Object Source
		{
			get { return source; }
		}

		/// <summary>
		/// Gets a value indicating whether the operation is to get or set clipboard contents.
		/// </summary>		
		/// <value>
		/// <b>true</b> to indicate get operation; <b>false</b> to indicate set operation.
		/// </value>
		public bool IsGetOperation
		{
			get { return isGetOperation; }
		}

		/// <summary>
		/// Gets or sets the clipboard data.
		/// </summary>
		public Object Data
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Gets or sets a value describing the data type of the clipboard content.
		/// </summary>
		public Type DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		/// <summary>
		/// Gets or sets if this event has been handled and should not invoke the default handler.
		/// </summary>
		/// <value>
		/// <b>true</b> to indicate that this event has been handled; <b>false</b> otherwise.
		/// </value>
		public bool IsHandled
		{
			// When true, the raiser should skip its default clipboard handling.
			get { return isHandled; }
			set { isHandled = value; }
		}
	}
}
