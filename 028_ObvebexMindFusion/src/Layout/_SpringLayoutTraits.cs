using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for spring layout entries in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:SpringLayoutTraits" )]
	public enum SpringLayoutTraits
	{
        /// <summary>
        /// Traits to indicate a fixed position of a node.
        /// </summary>
        [XmlEnum(Name = "std:Frozen")]
        Frozen = 0
	}
}
