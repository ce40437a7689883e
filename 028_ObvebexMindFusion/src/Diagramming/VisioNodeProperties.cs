using Obvebex.MindFusion.Vsx;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Holds properties of a VisioNode.
	/// </summary>
	public class VisioNodeProperties : DiagramNodeProperties
	{
		/// <summary>
		/// Compared with LocalState it holds a reference to the content, not a copy.
		/// </summary>
		internal VisioContent Content;
		internal byte[] LocalState;
	}
}
