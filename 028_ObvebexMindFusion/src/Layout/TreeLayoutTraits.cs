using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for tree layout entries in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:TreeLayoutTraits" )]
	public enum TreeLayoutTraits
	{
        /// <summary>
        /// Specifies the way an assistant is attached to the node with which
        /// it is assigned. See also <see cref="AssistantType"/>.
        /// </summary>
        [XmlEnum(Name = "std:Assistant")]
        Assistant = 0
	}
}
