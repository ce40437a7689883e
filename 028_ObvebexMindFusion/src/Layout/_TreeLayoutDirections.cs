using System;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Flags values are powers of two, so directions can be combined with bitwise OR.
	/// </summary>
	[Flags]
	[AccessAttribute( AccessType.Public )]
	internal enum TreeLayoutDirections
	{
		/// <summary>
		/// Parents are above children.
		/// Root nodes are placed at the top.
		/// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("TopToBottom")]
        TopToBottom = 1,

		/// <summary>
		/// Parents are below children.
		/// Root nodes are placed at the bottom.
		/// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("BottomToTop")]
        BottomToTop = 2,

		/// <summary>
		/// Parents are left to children.
		/// Root nodes are placed at the left.
		/// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("LeftToRight")]
        LeftToRight = 4,

		/// <summary>
		/// Parents are right to children.
		/// Root nodes are placed at the right.
		/// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("RightToLeft")]
        RightToLeft = 8
	}
}
