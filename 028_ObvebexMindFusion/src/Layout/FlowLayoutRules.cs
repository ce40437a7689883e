/*
 * Collects flow layout rules for node types and link types into one rule table, and the
 * constructor hands that same table to the NodeRules and ConnectorRules helpers. The public
 * bend-rule overloads differ only in whether each argument is one value or an array. Each overload
 * forwards to one of three private AddLinksRule methods. Those methods turn every argument into an
 * ArrayList through ConvertToArray and write the direction list once for each combination of node
 * type and link type. That key can be narrowed by an incoming or outgoing marker and by the node
 * type at the link's other end.
 */
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
	public class FlowLayoutRules : LayoutRules
	{
		/// <summary>
		/// Built over this object's table in the constructor and exposed through the NodeRules
		/// property.
		/// </summary>
		private NodeRules nodeRules;
		private ConnectorRules connectorRules;

		/// <summary>
		/// All three objects hold one table reference. The constructor also records ConnectorRules
		/// as the preferred ordering, which is the same value the PreferredRules getter returns
		/// when the key is missing.
		/// </summary>
		public FlowLayoutRules ()
		{
			nodeRules = new Obvebex.MindFusion.Layout.NodeRules (_layoutRules);
			connectorRules = new Obvebex.MindFusion.Layout.ConnectorRules (_layoutRules);
			PreferredRules = Obvebex.MindFusion.Layout.PreferredRules.ConnectorRules;
		}


		//
		// ENABLE OR DISABLE LINKS BEND RULES  
		// updates the layout rules
		//
		public bool UseRuleManagedLinkBend(bool ruleManaged)
		{
			// The flag is stored inverted under StandardLinkBend: passing true stores false, and
			// passing false stores true. The method returns whatever AddLayoutRule returns.
			return AddLayoutRule(FlowLayoutTraits.StandardLinkBend, !ruleManaged);
		}

		/// <summary>
		/// Plain bend rule: the key is built from node type and link type only, with no InLink or
		/// OutLink part.
		/// </summary>
		public bool AddBendRule(string nodeType, string linkType, OrderDirection direction) 
		{
			return AddLinksRule(nodeType, linkType, direction);
		}

		public bool AddBendRule(string nodeType, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(nodeType, linkType, directions);
		}

		/// <summary>
		/// An array of node types writes one key per node type, and all of them share the same
		/// direction list.
		/// </summary>
		public bool AddBendRule(string[] nodeTypes, string linkType, OrderDirection direction)
		{
			return AddLinksRule(nodeTypes, linkType, direction);
		}

		public bool AddBendRule(string[] nodeTypes, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(nodeTypes, linkType, directions);
		}

		public bool AddBendRule(string nodeType, string[] linkTypes, OrderDirection direction)
		{
			return AddLinksRule(nodeType, linkTypes, direction);
		}
		
		public bool AddBendRule(string nodeType, string[] linkTypes, OrderDirection[] directions)
		{
			return AddLinksRule(nodeType, linkTypes, directions);
		}
		
	
		/// <summary>
		/// Incoming overloads pass true, so the key gains the InLink part. The first node type
		/// argument is the link's destination.
		/// </summary>
		public bool AddIncomingBendRule(string destNodeType, string linkType, OrderDirection direction) 
		{
			return AddLinksRule(true, destNodeType, linkType, direction);
		}

		public bool AddIncomingBendRule(string destNodeType, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkType, directions);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkType, direction);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkType, directions);
		}

		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeType, linkTypes, direction);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkTypes, directions);
		}
		
		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, direction);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, directions);
		}

		/// <summary>
		/// Naming an origin node type selects the five-argument AddLinksRule, which writes one key
		/// per origin type on top of the destination and link key.
		/// </summary>
		public bool AddIncomingBendRule(string destNodeType, string linkType, string originNodeType, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeType, linkType, originNodeType, direction);
		}

		public bool AddIncomingBendRule(string destNodeType, string linkType, string originNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkType, originNodeType, directions);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, string originNodeType, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkType, originNodeType, direction);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, string originNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkType, originNodeType, directions);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, string originNodeType, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeType, linkTypes, originNodeType, direction);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, string originNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkTypes, originNodeType, directions);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, string originNodeType, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, originNodeType, direction);
		}
		
		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, string originNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, originNodeType, directions);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string linkType, string[] originNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeType, linkType, originNodeTypes, direction);
		}
			
		public bool AddIncomingBendRule(string destNodeType, string linkType, string[] originNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkType, originNodeTypes, directions);
		}
		
		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, string[] originNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkType, originNodeTypes, direction);
		}
			
		public bool AddIncomingBendRule(string[] destNodeTypes, string linkType, string[] originNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkType, originNodeTypes, directions);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, string[] originNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeType, linkTypes, originNodeTypes, direction);
		}
		
		public bool AddIncomingBendRule(string destNodeType, string[] linkTypes, string[] originNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeType, linkTypes, originNodeTypes, directions);
		}

		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, string[] originNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, originNodeTypes, direction);
		}
		
		public bool AddIncomingBendRule(string[] destNodeTypes, string[] linkTypes, string[] originNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(true, destNodeTypes, linkTypes, originNodeTypes, directions);
		}
			
		/// <summary>
		/// Outgoing overloads pass false, so the key gains the OutLink part. The first node type
		/// argument is the link's origin.
		/// </summary>
		public bool AddOutgoingBendRule(string originNodeType, string linkType, OrderDirection direction) 
		{
			return AddLinksRule(false, originNodeType, linkType, direction);
		}

		public bool AddOutgoingBendRule(string originNodeType, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkType, directions);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkType, direction);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkType, directions);
		}

		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeType, linkTypes, direction);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkTypes, directions);
		}
		
		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, direction);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, directions);
		}

		/// <summary>
		/// The destination node type argument adds one more key level, giving one key per
		/// destination type.
		/// </summary>
		public bool AddOutgoingBendRule(string originNodeType, string linkType, string destNodeType, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeType, linkType, destNodeType, direction);
		}

		public bool AddOutgoingBendRule(string originNodeType, string linkType, string destNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkType, destNodeType, directions);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, string destNodeType, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkType, destNodeType, direction);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, string destNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkType, destNodeType, directions);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, string destNodeType, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeType, linkTypes, destNodeType, direction);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, string destNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkTypes, destNodeType, directions);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, string destNodeType, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, destNodeType, direction);
		}
		
		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, string destNodeType, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, destNodeType, directions);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string linkType, string[] destNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeType, linkType, destNodeTypes, direction);
		}
			
		public bool AddOutgoingBendRule(string originNodeType, string linkType, string[] destNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkType, destNodeTypes, directions);
		}
		
		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, string[] destNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkType, destNodeTypes, direction);
		}
			
		public bool AddOutgoingBendRule(string[] originNodeTypes, string linkType, string[] destNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkType, destNodeTypes, directions);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, string[] destNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeType, linkTypes, destNodeTypes, direction);
		}
		
		public bool AddOutgoingBendRule(string originNodeType, string[] linkTypes, string[] destNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeType, linkTypes, destNodeTypes, directions);
		}

		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, string[] destNodeTypes, OrderDirection direction)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, destNodeTypes, direction);
		}
		
		public bool AddOutgoingBendRule(string[] originNodeTypes, string[] linkTypes, string[] destNodeTypes, OrderDirection[] directions)
		{
			return AddLinksRule(false, originNodeTypes, linkTypes, destNodeTypes, directions);
		}

		//
		// when PROCEED ON ANY OF THE INPUT PARAMETERS IS AN STRING!!!
		//
		private bool AddLinksRule(object nodeType_ls, object linkType_ls, object directions)
		{
			// Shared by every AddBendRule overload.
			object key;
			bool b;
			
			// An argument of a type ConvertToArray does not handle, including null, becomes an
			// empty list. Then no key is written and the method returns true.
			ArrayList nodeTypes	 = ConvertToArray(nodeType_ls);
			ArrayList linkTypes	 = ConvertToArray(linkType_ls);
			ArrayList dirs		 = ConvertToArray(directions);
			
			// The foreach casts each element to string, so an ArrayList passed in must hold only
			// strings or nulls, or the loop throws. The public overloads pass only string or
			// string[] here.
			foreach(string nodeType in nodeTypes)
			{
				foreach(string linkType in linkTypes)
				{
					key = BuildKey(nodeType, linkType);
					// Every key written by one call receives the same dirs list object.
					b = AddLayoutRule(key, dirs);
					
					// Returning early leaves the keys already written in place. With node types
					// {"A","B"} and link type "x", a false on ("B","x") still leaves ("A","x")
					// stored.
					if (!b)
						return false;
				}
			}

			return true;
		}

		//
		// when PROCEED ON ANY OF THE INPUT PARAMETERS IS AN STRING!!!
		//
		private bool AddLinksRule(bool inFlag, object nodeType_ls, object linkType_ls, object directions)
		{
			object bkey, key;
			bool b;

			ArrayList nodeTypes	 = ConvertToArray(nodeType_ls);
			ArrayList linkTypes	 = ConvertToArray(linkType_ls);
			ArrayList dirs		 = ConvertToArray(directions);

			// we cycle around the node types we wanna bind the directions to
			foreach(string nodeType in nodeTypes)
			{
				foreach(string linkType in linkTypes) // we cycle around the link types
				{
					// KEY:[nodeType[link]]
					bkey = BuildKey(nodeType, linkType);
				
					// The marker is added after the node and link key, so incoming and outgoing
					// rules for the same pair get different keys.
					if (inFlag) //if it is and INCOMING rule 
						key = BuildKey(bkey, FlowLayoutTraits.InLink);
					else
						key = BuildKey(bkey, FlowLayoutTraits.OutLink);

					// Example: node types {"A","B"}, link types {"x","y"} and inFlag true write
					// four keys, one per pair, each extended with InLink.
					b = AddLayoutRule(key, dirs);
					if (!b)
						return false;
				}
			}
			
			return true;
		}

		private bool AddLinksRule(bool inFlag, object nodeType_ls, object linkType_ls, 
			                           object connctdTo_commingFrom_ls, object directions)
		{
			// Used by the incoming and outgoing overloads that also name the node type at the
			// link's other end.
			object bkey, dkey, key;
			bool b;

			ArrayList nodeTypes		 = ConvertToArray(nodeType_ls);
			ArrayList linkTypes		 = ConvertToArray(linkType_ls);
			ArrayList connWithTypes	 = ConvertToArray(connctdTo_commingFrom_ls);
			ArrayList dirs			 = ConvertToArray(directions);

			foreach(string nodeType in nodeTypes)
			{
				foreach(string linkType in linkTypes)
				{
					bkey = BuildKey(nodeType, linkType);
				
					// INCOMING connected TO node type rule 
					if (inFlag) 
						dkey = BuildKey(bkey, FlowLayoutTraits.InLink);
					// OUTGOING connected TO node type rule 
					else 
						dkey = BuildKey(bkey, FlowLayoutTraits.OutLink);

					// This innermost loop makes the key count node types times link types times
					// other-end types. An empty array for any of them writes nothing.
					foreach(string type in connWithTypes)
					{
						// The key is built in three steps: node and link, then the InLink or
						// OutLink marker, then the other-end type.
						key = BuildKey(dkey, type);

						b = AddLayoutRule(key, dirs);
						if(!b)
							return false;
					}
				}
			}

			return true;
		}

		private ArrayList ConvertToArray(object obj)
		{
			// A fresh list is created for every call, so array and single-value arguments never
			// share storage with the caller.
			ArrayList ls = new ArrayList();

			// An ArrayList comes back as the same object, not a copy. None of the later checks
			// match it, so nothing is added to it.
			if (obj is ArrayList)
				ls = (ArrayList)obj;

			// Arrays are copied element by element into the new list.
			if (obj is string[])
				ls.AddRange((string[])obj);

			// A single string or direction becomes a one-item list, which lets the AddLinksRule
			// loops handle one value and many values in the same way.
			if (obj is string || obj is OrderDirection)
				ls.Add(obj);

			if (obj is OrderDirection[]) 
				ls.AddRange((OrderDirection[])obj);
			
			// Any other type, and null, fall through to the empty list.
			return ls;
		}

		public PreferredRules PreferredRules
		{
			get
			{
				object obj;

				// The stored value is unboxed directly, so anything other than a PreferredRules
				// under this key throws. A missing entry gives ConnectorRules.
				if (GetLayoutRule(FlowLayoutTraits.OrderingRule, out obj ))
					return (PreferredRules)obj;
				else 
					return PreferredRules.ConnectorRules;
			}
			set
			{
				AddLayoutRule(FlowLayoutTraits.OrderingRule, value);
			}
		}
		
		public NodeRules NodeRules
		{
			get
			{
				return nodeRules;
			}
			set
			{
				// Only replaces the reference; no rules are copied.
				nodeRules = value;
			}
		}

		//
		// CONNECTOR RULES 
		//
		public ConnectorRules ConnectorRules
		{
			get
			{ 
				return connectorRules;
			}
			set
			{
				// Only replaces the reference; no rules are copied.
				connectorRules = value;
			}
		}
	}
}
