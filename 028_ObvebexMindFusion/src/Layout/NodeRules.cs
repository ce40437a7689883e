/*
 * Reads and writes node grouping rules, main connector settings and alignment flags in a rule
 * table handed in by its owner. FlowLayoutRules gives this same table to ConnectorRules.
 */
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
	public class NodeRules : LayoutRules
	{
		internal NodeRules(Hashtable layoutRules)
		{
			_layoutRules = layoutRules;
		}

		
		//
		// FIRST GROUP LEVEL NODES RULE - POSITIVE
		// updates the layout rules
		// 
		public object FirstGroupLevelPositive
		{
			// The setter stores only ArrayList copies, so the string[] branch matters only when a
			// string[] was put under this key some other way.
			get
			{ 
				object obj;
				
				if (GetLayoutRule("FirstGroupLevelPstv", out obj ))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				// Copies the elements into a new ArrayList, so later changes to the caller's array
				// or list do not reach the stored rule. A single string, null or any other type
				// stores nothing and leaves the previous value in place.
				ArrayList ls = new ArrayList();

				if (value is string[])
				{
					ls.AddRange((string[])value);
					AddLayoutRule("FirstGroupLevelPstv", ls);
				}
				else if (value is ArrayList)
				{
					ls.AddRange((ArrayList)value);
					AddLayoutRule("FirstGroupLevelPstv", ls);
				}

			}
		}

		//
		// FIRST GROUP LEVEL NODES RULE - NEGATIVE
		// updates the layout rules
		//
		public object FirstGroupLevelNegative
		{
			get
			{
				object obj;

				if (GetLayoutRule("FirstGroupLevelNgtv", out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else 
						return null;
				}
				else 
					return null;
			}
			// Same copy-on-set behaviour as FirstGroupLevelPositive, under the FirstGroupLevelNgtv
			// key.
			set
			{
				ArrayList ls = new ArrayList();

				if (value is string[])
				{
					ls.AddRange((string[])value);
					AddLayoutRule("FirstGroupLevelNgtv", ls);
				}
				else if (value is ArrayList)
				{
					ls.AddRange((ArrayList)value);
					AddLayoutRule("FirstGroupLevelNgtv", ls);
				}
			}
		}

		//
		// END GROUP NODE ID RULE
		// updates the layout rules
		//
		public object GroupEndNodes
		{
			get
			{
				object obj;

				if (GetLayoutRule("EndGroupNode", out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else 
						return null;
				}
				else 
					return null;
			}
			// Same copy-on-set behaviour as FirstGroupLevelPositive, under the EndGroupNode key.
			set
			{
				ArrayList ls = new ArrayList();

				if (value is string[])
				{
					ls.AddRange((string[])value);
					AddLayoutRule("EndGroupNode", ls);
				}
				else if (value is ArrayList)
				{
					ls.AddRange((ArrayList)value);
					AddLayoutRule("EndGroupNode", ls);
				}
			}
		}
		
		//
		// START GROUP NODE ID
		// updates the layout rules
		//
		public object GroupStartNodes
		{
			get
			{
				object obj;

				if (GetLayoutRule("StartGroupNode", out obj))
				{
					if(obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else 
						return null;
				}
				else 
					return null;
			}
			// Same copy-on-set behaviour as FirstGroupLevelPositive, under the StartGroupNode key.
			set
			{
				ArrayList ls = new ArrayList();

				if (value is string[])
				{
					ls.AddRange((string[])value);
					AddLayoutRule("StartGroupNode", ls);
				}
				else if (value is ArrayList)
				{
					ls.AddRange((ArrayList)value);
					AddLayoutRule("StartGroupNode", ls);
				}
			}
		}


		//
		// MAIN CONNECTOR RULE
		// updates the layout rules
		//
		public SimpleOrientation MainConnectorOrientation
		{
			// Shares its key with ConnectorRules.HorizontalBendOrientation, whose setter stores
			// LeftToRight or TopToBottom. A value of any other type, including a bool, reads as
			// None, and so does a missing entry.
			get
			{
				object obj;

				if(GetLayoutRule("MainConnectorOrientation", out obj))
				{
					if (obj is SimpleOrientation)
						return (SimpleOrientation)obj;
					else 
						return SimpleOrientation.None;
				}
				else 
					return SimpleOrientation.None;
			}
			set
			{
				AddLayoutRule("MainConnectorOrientation", value);
			}
		}

		//
		// MAIN CONNECTOR ID RULE
		// updates the layout rules
		//
		public string MainConnectorId
		{
			// A non-string value and a missing key both read as null.
			get
			{
				object obj;

				if(GetLayoutRule("MainGroupConnector", out obj))
				{
					if(obj is string)
						return (string)obj;
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				AddLayoutRule("MainGroupConnector", value);
			}
		}

		public bool VerticalSubgroupsAlignment
		{
			// Reads as true both when the key is missing and when it holds something other than a
			// bool.
			get
			{
				object obj;

				if (GetLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, out obj))
				{
					if (obj is bool)
						return (bool)obj;
					else 
						return true;
				}
				else 
					return true;
			}
			set
			{
				AddLayoutRule(FlowLayoutTraits.VerticalSubgroupsAlignment, value);
			}
		}

		public bool VerticalDisconnectedGroupsAlignment
		{
			// Reads as true both when the key is missing and when it holds something other than a
			// bool.
			get
			{
				object obj;

				if (GetLayoutRule(FlowLayoutTraits.VerticalDisconnectedGroupsAlignment, out obj))
				{
					if (obj is bool)
						return (bool)obj;
					else 
						return true;
				}
				else 
					return true;
			}
			set
			{
				AddLayoutRule(FlowLayoutTraits.VerticalDisconnectedGroupsAlignment, value);
			}
		}
	}
}
