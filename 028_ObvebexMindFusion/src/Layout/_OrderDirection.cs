using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Specifies direction in which a node can be moved within a swimlane.
	/// </summary>
	public enum OrderDirection
	{
		/// <summary>
        /// The node can be moved only to the left.
		/// </summary>
        [XmlEnum(Name = "std:Leftward")]
        Leftward,

		/// <summary>
        /// The node can be moved only to the right.
		/// </summary>
        [XmlEnum(Name = "std:Rightward")]
        Rightward,

		/// <summary>
        /// The node can be moved only to the up.
		/// </summary>
        [XmlEnum(Name = "std:Upward")]
        Upward,

		/// <summary>
        /// The node can be moved only to the bottom.
		/// </summary>
        [XmlEnum(Name = "std:Downward")]
        Downward,

		/// <summary>
        /// The node can be moved according to its links.
		/// </summary>
        [XmlEnum(Name = "std:NotSpecified")]
        NotSpecified,
	}
}
