using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for hierarchical layout entries in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:HierarchicalLayoutTraits" )]
	public enum HierarchicalLayoutTraits
	{
        /// <summary>
        /// Specifies level of node in a hierarchical structure. 
        /// applicable for nodes with assigned <see cref="Trait.Level"/>.
        /// </summary>
        [XmlEnum(Name = "std:Level")]
        Level = 0
	}
}
