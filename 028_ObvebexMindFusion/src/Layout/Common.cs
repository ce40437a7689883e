using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Modify the id of the INode with this to define if the INode is linked to other groups.
	/// </summary>
	/// For example: FlowLayoutTraits.LogicID - 1 X XXXXXXXX X
	///	Legend id:	 (0 or 1) (int) (array list int index) (0 or 1)
	/// If the id = 1.1X XXXXXXXX Y 1 the node is end event for a certain group and can pass itself to other one
	/// If the id = 0.1X XXXXXXXX Y 0 the node is start event for a certain group and can pass itself from other one
	internal class Common
	{
		/// <summary>
		/// Use it for key name to store ArrayList int maus index recived last.
		/// </summary>
		public const string NODE_IS_LINKED_TO_OTHER_GROUP = "linked_to_othr_grp";

		/// <summary>
		/// Use it as a name for key to store int(0 or 1) if it is main group or linked to other one.
		/// </summary>
		public const string NODE_MAIN_GROUP = "main_group";

		/// <summary>
		/// Mark if the node is ordered.
		/// </summary>
		public const string ORDERED ="ordered";

		/// <summary>
		/// Flag to note the line is passed
		/// </summary>
		public const string MOVED_DISTANCE = "moved_distance";

		/// <summary>
		/// Name of the key to search in nodes.
		/// </summary>
		public const string NODE_SCNDRY_GROUP_LS = "56";

		/// <summary>
		/// Name of the sufix to search in nodes.
		/// </summary>
		public const string SUFIX_INDEX = "35";

		/// <summary>
		/// Shared scratch field reused by every static method here, so these methods are not safe
		/// to run on several threads at once.
		/// </summary>
		private static object obj;

		internal static INode TakeStartNode(ArrayList Nodes, ArrayList groupStrtBorderNode_ls)
		{
			//we know that the first node that we are passing is a start one
			INode node = (INode)Nodes[0];
			foreach(INode nd in Nodes)
				if( (obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
					if(groupStrtBorderNode_ls.Contains( obj.ToString()) )
				{
					node = nd;
					break;
				}
			return node;
		}
		
		/// <summary>
		/// Take the start node
		/// </summary>
		internal static INode TakeStartNode(string Str, ArrayList Nodes, ArrayList groupStrtBorderNode_ls)
		{
			//we know that the first node that we are passing is a start one
			INode node = (INode)Nodes[0];
			// Nodes whose SUFIX_INDEX value is missing or not an int throw inside the try and are
			// skipped silently.
			foreach(INode nd in Nodes)
			{
				try
				{		
					Obvebex.MindFusion.Layout.DataOperations.Get(nd, SUFIX_INDEX, out obj);
					int c = (int)obj;
					// Only nodes with suffix index 0 may be taken as the start node.
					if(c == 0)
						if( (obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
							if(groupStrtBorderNode_ls.Contains( obj.ToString()) )
						{
							node = nd;
							break;
						}
				}
				catch
				{}
			}
			return node;
		}

		/// <summary>
		/// Take the end node
		/// </summary>
		internal static ArrayList TakeEndNode(INode strtNode, ArrayList tmpGraph, ArrayList groupBorderNode_ls)
		{
			ArrayList endNode_ls = new ArrayList();		
			// Returns every border node except the start node; the list is empty when there is
			// none, never null.
			foreach(INode nd in tmpGraph)
				if( (obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
					if(groupBorderNode_ls.Contains( obj.ToString())
					&& nd != strtNode)
					endNode_ls.Add(nd);
			return endNode_ls;
		}

		
		/// <summary>
		/// Give all links that are connected to certain node
		/// </summary>
		internal static ArrayList GetAllLinkNodes(INode node)
		{
			// A neighbour linked more than once, or in both directions, appears once per link, and
			// a self-loop adds the node itself twice.
			ArrayList arrnode = new ArrayList();
			foreach(ILink lnk in node.InLinks)
				arrnode.Add(lnk.Origin);
			foreach(ILink lnk in node.OutLinks)
				arrnode.Add(lnk.Destination);
		return arrnode;
		}


		/// <summary>
		/// Common between two ArrayLists
		/// </summary>
		internal static ArrayList Intersection(ArrayList arr1, ArrayList arr2)
		{
			// Keeps the order of arr1 and drops repeats, so the result never holds duplicates.
			ArrayList temp_arr = new ArrayList();
			foreach(object nd in arr1)
				if(arr2.Contains( nd ) 
				   && ! temp_arr.Contains( nd ) )
					temp_arr.Add(nd);
			return temp_arr;
		}


		/// <summary>
		/// Take ILinks of a Node.
		/// </summary>
		internal static ArrayList NodeAllLinks(INode node)
		{
			ArrayList nd_links = new ArrayList();
			nd_links.AddRange(node.InLinks);
			nd_links.AddRange(node.OutLinks);
			return nd_links;
		}

		
		#region Math in Pool
		
		/// <summary>
		/// Takes middle points of occupied area on X or Y axis
		/// base on servises.
		/// </summary>
		internal static float TakeCenterPoint(ArrayList arryNodes, SimpleOrientation mcOrnttn)
		{
			// The sentinels 1e5 and -1e5 assume coordinates within that range. With no nodes the
			// result is -1e5 + 0.5 * 2e5 = 0. Example: spans 10 to 30 and 50 to 90 give 10 + 0.5 *
			// 80 = 50.
			float cntrPntArr = 10E4f;
			float cntrPntLngArr = -10E4f;
			// TopToBottom and RightToLeft measure across X; every other orientation measures
			// across Y.
			if(mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.RightToLeft)
			{
				foreach(INode nd in arryNodes)
				{
					if(cntrPntArr > nd.Bounds.X)
						cntrPntArr = nd.Bounds.X;
					if(cntrPntLngArr < nd.Bounds.Right)
						cntrPntLngArr = nd.Bounds.Right;
				}	
			}
			else
			{
				foreach(INode nd in arryNodes)
				{
					if(cntrPntArr > nd.Bounds.Y)
						cntrPntArr = nd.Bounds.Y;
					if(cntrPntLngArr < nd.Bounds.Bottom)
						cntrPntLngArr = nd.Bounds.Bottom;
				}	
			}
			return (float)( cntrPntArr + 0.5f * Math.Abs(cntrPntLngArr - cntrPntArr));
		}

		/// <summary>
		/// Takes occpied area of array of nodes in the pool
		/// base on servises.
		/// </summary>
		internal static float TakeOccpdArea(ArrayList arryNodes, SimpleOrientation mcOrnttn, out float min)
		{
			// With no nodes, min stays 1e5 and the result is |-1e5 - 1e5| = 2e5, not zero.
			min = 10E4f;
			float max = -10E4f;
			if(mcOrnttn == SimpleOrientation.TopToBottom || mcOrnttn == SimpleOrientation.RightToLeft)
			{
				foreach(INode nd in arryNodes)
				{
					if(min > nd.Bounds.X)
						min = nd.Bounds.X;
					if(max < nd.Bounds.Right)
						max = nd.Bounds.Right;
				}	
			}
			else
			{
				foreach(INode nd in arryNodes)
				{
					if(min > nd.Bounds.Y)
						min = nd.Bounds.Y;
					if(max < nd.Bounds.Bottom)
						max = nd.Bounds.Bottom;
				}
			}
			return Math.Abs( (float)(max - min) );
		}
		#endregion

		/// <summary>
		/// Take if certain INode is connected with logical connections
		/// </summary>
		internal static bool CntrlFlowNode(INode node, string ControlFlow)
		{
			bool bol = false;
			foreach(ILink ll in node.InLinks)						
			  {
				try
				{
					// "NON" stands in when a link has no LogicID, so such a link only matches when
					// ControlFlow is "NON".
					string lgc ="NON";
					if( (obj = ll.Traits[FlowLayoutTraits.LogicID]) != null)
						lgc = obj.ToString();						
					if(lgc == ControlFlow)
					{
						bol = true;
						break;
					}
				}
			    catch{}
			  }
			// Out-links are checked only when no in-link matched.
			if(!bol)
			{
				foreach(ILink lk in node.OutLinks)
				  {
					try
					{
						string lgc ="NON";
						if( (obj = lk.Traits[FlowLayoutTraits.LogicID]) != null)
							lgc = obj.ToString();						
						if(lgc == ControlFlow)
						{
							bol = true;
							break;
						}
					}
				    catch{}
				  }
			}
			return bol;
		}

		/// <summary>
		/// Take all connected nodes in order
		/// </summary>
		internal static ArrayList TakeAllCnnctd(INode root)
		{
			ArrayList allCntd = new ArrayList();
			allCntd.Add(root);
			ArrayList drecNds = new ArrayList();
			ArrayList obj_arr = new ArrayList();
			// Direct neighbours are collected from five stored lists in this order, and that order
			// sets the order of the result. A node found in several lists is added once for each.
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.SEMILEVEL_IN, out obj))
			{
				obj_arr = obj as ArrayList;
				drecNds.AddRange(obj_arr);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_IN, out obj))
			{
				obj_arr = obj as ArrayList;
				drecNds.AddRange(obj_arr);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
			{
				obj_arr = obj as ArrayList;
				drecNds.AddRange(obj_arr);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
			{
				obj_arr = obj as ArrayList;
				drecNds.AddRange(obj_arr);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
			{
				obj_arr = obj as ArrayList;
				drecNds.AddRange(obj_arr);
			}
			allCntd.AddRange(drecNds);
			// Only LEVEL_NEXT is followed past the first step.
			foreach(INode drecNd in drecNds)
				allCntd = TakeNextLvl(drecNd, allCntd);
			return allCntd;
		}


		/// <summary>
		/// Take all connected nodes in order
		/// </summary>
		internal static ArrayList TakeAllCnnctd(INode root, ArrayList BorderNodes)
		{
			ArrayList allCntd = new ArrayList();
			allCntd.Add(root);
			ArrayList drecNds = new ArrayList();
			ArrayList obj_arr = new ArrayList();
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.SEMILEVEL_IN, out obj))
			{
				obj_arr = obj as ArrayList;
				// Neighbours with no LogicID are left out as well as border nodes.
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							drecNds.Add(nd);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_IN, out obj))
			{
				obj_arr = obj as ArrayList;
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							drecNds.Add(nd);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.SEMILEVEL_OUT, out obj))
			{
				obj_arr = obj as ArrayList;
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							drecNds.Add(nd);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_OUT, out obj))
			{
				obj_arr = obj as ArrayList;
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							drecNds.Add(nd);
			}
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
			{
				obj_arr = obj as ArrayList;
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							drecNds.Add(nd);
			}
			allCntd.AddRange(drecNds);
			foreach(INode drecNd in drecNds)
				allCntd = TakeNextLvl(drecNd, allCntd, BorderNodes);
			return allCntd;
		}

	
		/// <summary>
		///Take all connected nodes in order
		/// </summary>
		internal static ArrayList TakeNextLvl(INode root, ArrayList allCnnctd, ArrayList BorderNodes)
		{
			ArrayList obj_arr = new ArrayList();
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
			{
				obj_arr = obj as ArrayList;
				// The node is expanded only when at least one LEVEL_NEXT node is not yet
				// collected and can be added. Otherwise the recursion stops here, which keeps cycles from running
				// forever.
				int c = obj_arr.Count;
				foreach(INode nd in obj_arr)
					if(allCnnctd.Contains( nd ) || (obj = nd.Traits[FlowLayoutTraits.LogicID]) == null
					   || BorderNodes.Contains( obj.ToString()) )
						c--;
				if(c == 0)
					return allCnnctd;
				// The count above skips border nodes and nodes with no LogicID, so a root whose
				// unseen next nodes are all such nodes is not expanded.
				foreach(INode nd in obj_arr)
					if((obj = nd.Traits[FlowLayoutTraits.LogicID]) != null)
						if( !BorderNodes.Contains( obj.ToString()) )
							allCnnctd.Add(nd);
				foreach(INode drecNd in obj_arr)
					allCnnctd = TakeNextLvl(drecNd, allCnnctd, BorderNodes);
			}
			return allCnnctd;
		}

		/// <summary>
		/// Take all connected nodes in order
		/// </summary>
		internal static ArrayList TakeNextLvl(INode root, ArrayList allCnnctd)
		{
			ArrayList obj_arr = new ArrayList();
			if(Obvebex.MindFusion.Layout.DataOperations.Get(root, InternalKeys.LEVEL_NEXT, out obj))
			{
				obj_arr = obj as ArrayList;
				int c = obj_arr.Count;
				foreach(INode nd in obj_arr)
					if(allCnnctd.Contains( nd ) )
						c--;
				if(c == 0)
					return allCnnctd;
				// All next nodes are added, including ones already present, once any of them is
				// new.
				allCnnctd.AddRange(obj_arr);
				foreach(INode drecNd in obj_arr)
					allCnnctd = TakeNextLvl(drecNd, allCnnctd);
			}
			return allCnnctd;
		}

		
		#region Occupied Area

		/// <summary>
		/// Bounding box of the chosen nodes
		/// </summary>
		internal static RectangleF OccupiedArea(ArrayList Nodes)
		{
			// An empty list gives an empty rectangle at the origin.
			RectangleF rf = new RectangleF(0,0,0,0);
			if(Nodes.Count>0)
			{
				// Seeding from the first node instead of fixed sentinels keeps the result correct
				// at any coordinate range.
				float fXLeft	=(Nodes[0] as INode).Bounds.X;
				float fYTop	=(Nodes[0] as INode).Bounds.Y;
				float fXRight	=(Nodes[0] as INode).Bounds.Right;
				float fYBottom=(Nodes[0] as INode).Bounds.Bottom;
				foreach(INode drecNd in Nodes)
				{
					if(drecNd.Bounds.X < fXLeft		)fXLeft		= drecNd.Bounds.X;
					if(drecNd.Bounds.Y < fYTop		)fYTop		= drecNd.Bounds.Y;
					if(drecNd.Bounds.Right > fXRight		)fXRight		= drecNd.Bounds.Right;
					if(drecNd.Bounds.Bottom > fYBottom	)fYBottom	= drecNd.Bounds.Bottom;
				}
				rf = new RectangleF(fXLeft, fYTop, Math.Abs(fXRight - fXLeft), Math.Abs(fYBottom - fYTop));
			}
            return rf;
		}
		#endregion
	}
}
