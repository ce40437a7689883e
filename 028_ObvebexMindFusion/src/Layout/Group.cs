using System.Drawing;
using System.Collections;


namespace Obvebex.MindFusion.Layout
{
	/// <summary>Model the group.</summary>
	internal class Group
	{

        #region Member variables

		/// <summary>Start group node.</summary>
		private INode _stratGroup;

		/// <summary>End group node.</summary>
		private ArrayList _endGroup_ls;

		/// <summary>Empty constructor.</summary>
		public Group()
		{
			_nodes = new ArrayList();
			_stratGroup = null;
			_endGroup_ls = new ArrayList();
		}

		/// <summary>Constructor.</summary>
		/// <param name="nodes">Nodes of the graph that will be parsed.</param>
		public Group(ArrayList nodes, ArrayList grroupStrtBorder_ls, ArrayList grroupBorder_ls)
		{
			_nodes = nodes;
			// The start node must be found first, because the end-node search skips whatever node
			// was picked as start.
			_stratGroup = Common.TakeStartNode(nodes,grroupStrtBorder_ls);
			_endGroup_ls = Common.TakeEndNode(_stratGroup, _nodes,grroupBorder_ls);
		}

		/// <summary>Constructor.</summary>
		/// <param name="nodes">Nodes of the graph that will be parsed.</param>
		public Group(INode strt, ArrayList end_ls, ArrayList nodes)
		{
			// The given start and end nodes are taken as they are, with no check that they belong
			// to the node list.
			_nodes = nodes;
			_stratGroup = strt;
			_endGroup_ls = end_ls;
		}

		/// <summary>Only EndEvents of the group represented as INode.</summary>
		public ArrayList EndGroupNodes
		{
			get{return _endGroup_ls;}
			set{_endGroup_ls = value;}
		}

		/// <summary>Start group Node represented as INode.</summary>
		public INode StartGroupNode
		{
			get{return _stratGroup;}
			set{_stratGroup = value;}
		}

		/// <summary>Nodes of the graph that will be parsed.</summary>
		private ArrayList _nodes;

		/// <summary>Common nodes of the group.</summary>
		public ArrayList Nodes
		{
			get{return _nodes;}
			set{_nodes = value;}
		}

		/// <summary>Bounding box of the group.</summary>
		public RectangleF Bounds
		{
			// Recomputed on every read from the current node positions, so it follows nodes that
			// move after the group was built.
			get{return Common.OccupiedArea(_nodes);}
		}

		#endregion
	}
}
