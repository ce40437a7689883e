using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// A node placed by a layout; IComparable lets nodes be sorted.
	/// </summary>
	[AccessAttribute( AccessType.Public )]
	internal interface INode : IElement, IComparable<INode>
	{
		/// <summary>
		/// Center is tied to Bounds, so setting either one moves the node.
		/// </summary>
		RectangleF Bounds
		{
			get;
			set;
		}

		/// <summary>
		/// Links leaving this node, kept apart from the links arriving at it.
		/// </summary>
		LinkCollection OutLinks
		{
			get;
		}

		LinkCollection InLinks
		{
			get;
		}

		PointF Center
		{
			get;
			set;
		}

		/// <summary>
        /// Returns the master node of this node. The master of a subordinate is
        /// a node to which this node was attached as Subordinate. A subordinate
        /// cannot have subordinate nodes, so it cannot be a master element.
        /// </summary>
        INode Master
        {
            get;
        }
        
        /// <summary>
        /// Returns the set of nodes that has been attached
        /// with <see cref="INode.Subordinates"/> in this one.
        /// </summary>
        NodeCollection Subordinates
        {
            get;
        }

		/// <summary>
		/// Name for a node that is used only when debugging.
		/// </summary>
		string DebugId
        {
            get;
        }
	}
}
