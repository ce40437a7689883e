using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Marker attribute for JSON persistence.
	/// </summary>
	public class AutoJson : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AutoJson"/> class.
		/// </summary>
		public AutoJson()
		{
		}
	}
}
