using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for swimlane layout entries in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:SwimlaneLayoutTraits" )]
	public enum SwimlaneLayoutTraits
	{
		/// <summary>
		/// Determines the lane the node is placed into.
		/// </summary>
		[XmlEnum( Name = "std:Lane" )]
		Lane = 0,

		/// <summary>
		/// Specifies the order in which nodes are arranged inside a lane.
		/// </summary>
		[XmlEnum( Name = "std:SortOrder" )]
		SortOrder = 1
	}
}
