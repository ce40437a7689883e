using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Specifies how assistants are connected to containing nodes.
	/// </summary>
	public enum AssistantType
	{
		/// <summary>
		/// No assistant.
		/// </summary>
		[XmlEnum( Name = "std:No" )]
		None = 0,

		/// <summary>
		/// A hanger link connects the top of the assistant with the top
        /// center of the container. 
		/// </summary>
        [XmlEnum(Name = "std:Normal")]
        Normal = 1,

		/// <summary>
        /// A hanger link connects the left edge of the assistant with the center 
        /// of the container. The assistant is positioned left to the containing node.
		/// </summary>
        [XmlEnum(Name = "std:Left")]
        Left = 2,

		/// <summary>
        /// A hanger link connects the right edge of the assistant with the center 
        /// of the container. The assistant is positioned right to the containing node.
		/// </summary>
        [XmlEnum(Name = "std:Right")]
        Right = 3
	}
}
