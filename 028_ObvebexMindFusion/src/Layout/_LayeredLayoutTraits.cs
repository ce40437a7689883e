using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
    [XmlElementName("std:LayeredLayoutTraits")]
	public enum LayeredLayoutTraits
	{
        /// <summary>
        /// Determines in which layer an assigned to this trait node is placed.
        /// </summary>
        [XmlEnum(Name = "std:Layer")]
        Layer = 0
	}
}
