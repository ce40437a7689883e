using System.Drawing;
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>Represents a lane in a process.</summary>
	internal class Lane
	{
		#region Member variables
		/// <summary>
		/// Empty costructor
		/// </summary>
		public Lane()
		{
			// A lane built this way starts with no lane node, an empty node list, zero bounds and
			// order number -1 until set.
			_laneObject = null;
			_laneNodes = new ArrayList();	
			_role = LaneRole.Secondary;	 
			_bounds = new RectangleF(0, 0, 0, 0);
			_docLane = false;
			// -1 marks a lane whose order number has not been assigned yet.
			_indx = -1;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="LaneNode_ls"> Nodes in the lane</param>
		/// <param name="Role_lane">Role of the lane can be Primary or Secondary</param>
		/// <param name="node"> Representing a lane (Pool/Swimlane)</param>
		public Lane(ArrayList LaneNode_ls, LaneRole Role_lane, INode node)
		{
			// The node list is stored by reference, so later changes to the caller's list show up
			// in the lane; Bounds stays at the default empty rectangle.
			_laneObject = node;
			_laneNodes = LaneNode_ls;
			_role = Role_lane;
			_docLane = false;
			_indx = -1;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="LaneNode_ls"> Nodes in the lane</param>
		/// <param name="node"> Representing a lane</param>
		public Lane(ArrayList LaneNode_ls,INode node)
		{
			_laneObject = node;
			_laneNodes = LaneNode_ls;
			_role = LaneRole.Secondary;
			_docLane = false;
			_indx = -1;
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		public Lane(RectangleF rf)
		{
			// Only the bounds are given; the lane holds no nodes until LaneNodes is filled.
			_laneObject = null;
			_laneNodes = new ArrayList();	
			_role = LaneRole.Secondary;	 
			_bounds = rf;
			_docLane = false;
			_indx = -1;
		}



		/// <summary> Nodes in a current lane. </summary>
		private ArrayList _laneNodes;

		/// <summary> Nodes in a current lane. </summary>
		public ArrayList LaneNodes
		{
			get{return _laneNodes;}
			set{_laneNodes = value;}
		}

	
		/// <summary> Role of the current lane. </summary>
		private LaneRole _role;

		/// <summary>
		/// Role of the current lane or poll.
		/// </summary>
		public LaneRole Role
		{
			get{return _role;}
			set{_role = value;}
		}

		/// <summary> Node from the graph that represents a lane(Pool/Swimlane). </summary>
		private object _laneObject;

		/// <summary>
		/// Node from the graph that represents a lane. 
		/// </summary>
		public object LaneObject
		{
			get{return _laneObject;}
			set{_laneObject = value;}
		}

		/// <summary> Lane bounds. </summary>
		private RectangleF _bounds;

		public RectangleF Bounds
		{
			get{return _bounds;}
			set{_bounds = value;}
		}

		private bool _docLane;

		public bool DocLane
		{
			get{return _docLane;}
			set{_docLane = value;}
		}

		private int _indx;

		public int OrderNumber
		{
			get{return _indx;}
			set{_indx = value;}
		}

		#endregion
    }
}
