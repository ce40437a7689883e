namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for modifying the shape of the link.
	/// </summary>
	public class LinkShapeEventArgs : LinkEventArgs
	{
		/// <summary>
		/// Defaults to false, the field default, since the constructor does not set it.
		/// </summary>
		private bool handled;

		/// <summary>
		/// Initializes a new instance of the <see cref="LinkShapeEventArgs"/> class.
		/// </summary>
		/// <param name="link">The link in question.</param>
		public LinkShapeEventArgs(DiagramLink link)
			: base(link)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape of the link is to be left unchanged.
		/// </summary>
		/// <value>
		/// <b>true</b> if the shape of the link is to be left unchanged; otherwise <b>false</b>.
		/// </value>
		public bool Handled
		{
			// When true, the raiser should leave the link's shape unchanged.
			get { return handled; }
			set { handled = value; }
		}
	}
}
