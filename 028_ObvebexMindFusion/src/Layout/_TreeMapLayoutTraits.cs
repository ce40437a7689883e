using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for tree map layout entries in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:TreeMapLayoutTraits" )]
    public enum TreeMapLayoutTraits
	{
		/// <summary>
        /// Specifies the size of a container's header - float.
		/// </summary>
        [XmlEnum(Name = "std:HeaderSize")]
        HeaderSize = 0
    }
}
