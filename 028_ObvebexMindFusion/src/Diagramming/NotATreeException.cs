using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Issued by the TreeLayout when the layout could not be built because the
	/// document is not a tree.
	/// </summary>
	public class NotATreeException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the NotATreeException class.
		/// </summary>
		public NotATreeException() : base()
		{
		}
	}
}
