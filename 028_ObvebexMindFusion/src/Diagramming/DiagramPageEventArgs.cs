using System;


namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for diagram page events.
	/// </summary>
	public class DiagramPageEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Set once in the constructor and exposed read-only.
		/// </summary>
		private DiagramPage diagramPage;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagramPageEventArgs"/> class.
		/// </summary>
		/// <param name="diagramPage">The diagram page in question.</param>
		public DiagramPageEventArgs(DiagramPage diagramPage)
		{
			this.diagramPage = diagramPage;
		}

		/// <summary>
		/// Gets the <see cref="DiagramPage">DiagramPage</see> in question.
		/// </summary>
		public DiagramPage DiagramPage
		{
			get { return this.diagramPage; }
		}
	}
}
