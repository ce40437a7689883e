namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for diagram page validation events.
	/// </summary>
	public class DiagramPageValidationEventArgs : DiagramPageEventArgs
	{
		#region Fields

		/// <summary>
		/// Starts false; setting it true keeps the page in the diagram.
		/// </summary>
		private bool cancel;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagramPageValidationEventArgs"/> class.
		/// </summary>
		/// <param name="diagramPage">The diagram page in question.</param>
		public DiagramPageValidationEventArgs(DiagramPage diagramPage)
			: base(diagramPage)
		{
			// Explicit reset; the page itself is stored by the base constructor.
			this.cancel = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to cancel the page removal from the Diagram.
		/// </summary>
		/// <value>
		/// <b>true</b> to cancel the removal operation; otherwise <b>false</b>.
		/// </value>
		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}
}
