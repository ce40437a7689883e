using System;
using System.Xml.Serialization;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for the flow layout entries stored in an element's Traits dictionary.
	/// </summary>
	[XmlElementName( "std:FlowLayoutTraits" )]
	public enum FlowLayoutTraits
	{
		/// <summary>
		/// STRING. Traits to indicate possible connection between nodes in a path.
		/// It can be set for a node. Each word represents a possible link target.
		/// <seealso cref="StandardGraphBuilder"/>
		/// </summary>
		[XmlEnum( Name = "std:PossibleConnection" )]
		PossibleConnection = 0,

		/// <summary>
		/// STRING. Rule to ordering nodes in the central lane according to connections.
		/// For effective usage Petri Net should be created with <see cref="StandardGraphBuilder"/>.
		/// </summary>
		[XmlEnum( Name = "std:OrderingRule" )]
		OrderingRule = 1,

		/// <summary>
		/// STRING. Specifies the direction, in which the node is placed: 
		/// "Left and "Right" - leftward, "up" - upward, "Down" - downward.
		/// If direction is not specified the node will be placed according to connections. 
		/// This property overrides the value of the OrderingRule property and
		/// also work for nodes that are not in the initial lane.
		/// </summary>
		[XmlEnum( Name = "std:NodeDirection" )]
		NodeDirection = 2,

		/// <summary>
		/// OBJECT. Determines an extra distance between nodes.
		/// The Desire is the minimal distance between adjacent nodes in this lane.
		/// <seealso cref="LaneNodeDistance"/>
		/// </summary>
		[XmlEnum( Name = "std:NodeDistance" )]
		NodeDistance = 3,

		/// <summary>
		/// Boolean. Used to preserve the node at it's current place 
		/// as determined by the <see cref="SwimlaneLayout"/>.
		/// </summary>
		[XmlEnum( Name = "std:LaneNode" )]
		LaneNode = 4,

		/// <summary>
		/// STRING. Traits to logically link nodes together.
		/// For example, if a node has "lID 322" property then
		/// any link from/to this node in the layout will be placed
		/// in lane with identifier "lID 322", unless it is specified
		/// explicitly for the link with property <see cref="Lane"/>. 
		/// Links with an empty "logicID" or without this property 
		/// will not be moved.
		/// </summary>
		[XmlEnum( Name = "std:LogicID" )]
		LogicID = 5,

		/// <summary>
		/// STRING. Lane identifier for a link.
		/// This property overrides the identifier possibly assigned by <see cref="LogicID"/>.
		/// Links with an empty "lane" or without this property will not be moved. 
		/// </summary>
		[XmlEnum( Name = "std:Lane" )]
		Lane = 6,

		/// <summary>
		/// Vertical alignment between subgroups that are directly connected
		/// to a grouped node.
		/// </summary>
		[XmlEnum( Name = "std:VerticalSubgroupsAlignment" )]
		VerticalSubgroupsAlignment = 7,

		/// <summary>
		/// Bend of standard link
		/// </summary>
		[XmlEnum( Name = "std:StandardLinkBend" )]
		StandardLinkBend = 8,

		/// <summary>
		/// Chain of link
		/// </summary>
		[XmlEnum( Name = "std:InLink" )]
		InLink = 9,

		/// <summary>
		/// Chain of link
		/// </summary>
		[XmlEnum( Name = "std:OutLink" )]
		OutLink = 10,

		/// <summary>
		/// Used when no trait applies.
		/// </summary>
		[XmlEnum( Name = "std:NotSpecified" )]
		NotSpecified = 11,

		/// <summary>
		/// Vertical alignment between subgroups of groups that are not linked
		/// to any other items in the graph.
		/// </summary>
		[XmlEnum( Name = "std:VerticalDisconnectedGroupsAlignment" )]
		VerticalDisconnectedGroupsAlignment = 12,
	}
}
