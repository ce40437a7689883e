/*
 * Groups nodes into rows and columns: YNodeTensor holds rows of nodes whose vertical positions
 * line up, and XNodeTensor holds columns lined up horizontally, each group stored as an
 * INodeInfoArray. A fill method sorts the caller's list in place and sweeps it once per axis,
 * starting a new group at the first node that does not line up with the current group's first
 * node. The TakeCrrnt methods then find the group holding a given node.
 */
using System;
using System.Collections;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{
	/// <summary> Divides nodes in tensors by their x- and y-coordinates. </summary>
	internal class ITensor 
	{
		#region Constructors
		/// <summary>Constructor.</summary>
		public ITensor()
		{
			_xNodeTensor = new ArrayList();
			_yNodeTensor = new ArrayList();
		}
		#endregion
		
		#region Public properties
        /// <summary>
        /// Nodes devided by X ordinates
        /// </summary>
        public ArrayList XNodeTensor
        {
            get { return _xNodeTensor; }
        }

        /// <summary>
        /// Nodes devided by Y ordinates
        /// </summary>
        public ArrayList YNodeTensor
        {
            get { return _yNodeTensor; }
        }
		#endregion
		
        #region Public methods
        /// <summary>
        /// Split nodes in tensors
        /// </summary>
        private void SplitGraphInTensors(ArrayList iNodes)
		{
			// Sorting by top edge keeps rows adjacent so one forward sweep can cut them. The
			// second sort restores that order, because the X pass leaves the caller's list sorted
			// by left edge.
			iNodes.Sort(new YBoundsCenterComparer());
			FillGraphTensor(iNodes);
			iNodes.Sort(new YBoundsCenterComparer());
		}

		/// <summary>
		/// Make tensors
		/// </summary>
		internal void FillGraphTensor(ArrayList iNodes)
		{
			// iCount advances only when a node joins the current row, so each while pass starts a
			// new row at the first unplaced node. The list must already be sorted by top edge.
			int iCount = 0;
			while(iCount < iNodes.Count)
			{
				INodeInfoArray collinearNodes = new INodeInfoArray();
				INode node = (INode)iNodes[iCount];
				for(int i=iCount; i< iNodes.Count;i++)
				{
					INode drawnNode = (INode)iNodes[i];
					// The test rectangle takes the candidate's X and the row leader's vertical
					// extent, so the intersection reduces to whether the two vertical spans
					// overlap, and touching edges do not count. For example, with Y/Height values
					// A 0/40, B 30/40 and C 50/20, A and B form one row. C starts a new row
					// because it is compared with A's span 0-40, not with B's.
					RectangleF nodeRect = new RectangleF(drawnNode.Bounds.X, node.Bounds.Y, node.Bounds.Width, node.Bounds.Height);
					if(nodeRect.IntersectsWith(drawnNode.Bounds))
					{
						collinearNodes.NodeArray.Add(drawnNode);
						iCount ++;
					}
					else
						break;
				}
				if(collinearNodes.NodeArray.Count != 0)
					YNodeTensor.Add(collinearNodes);
			}
			iCount = 0;
			// Columns are cut the same way after re-sorting by left edge, comparing each node's
			// horizontal span with the column leader's.
			iNodes.Sort(new XBoundsCenterComparer());
			while(iCount < iNodes.Count)
			{
				INodeInfoArray collinearNodes = new INodeInfoArray(); 
				INode node = (INode)iNodes[iCount];
				float Y = node.Center.X;
				for(int i=iCount; i< iNodes.Count;i++)
				{
					INode drawnNode = (INode)iNodes[i];
					RectangleF nodeRect = new RectangleF(node.Bounds.X, drawnNode.Bounds.Y, node.Bounds.Width, node.Bounds.Height);
					if(nodeRect.IntersectsWith(drawnNode.Bounds))
					{
						collinearNodes.NodeArray.Add(drawnNode);
						iCount ++;
					}
					else
						break;
				}
				if(collinearNodes.NodeArray.Count != 0)
					XNodeTensor.Add(collinearNodes);
			}
		}

        /// <summary>
        /// Create y- and x- tensor
        /// </summary>
        public void FillGraphTensor(ArrayList iNodes, string str)
		{
			// Clearing here makes a call replace the groups; the other fill methods append to any
			// groups already held.
			XNodeTensor.Clear();
			YNodeTensor.Clear();

			SplitGraphInTensors(iNodes);
		}

		/// <summary>
		/// This Fill center tensors
		/// </summary>
        public void FillGraphTensorCntrfd(ArrayList Nodes)
        {
            // Here a node joins a row when its center lies within 2 * Constants.E of the row
            // leader's center, even though the list is sorted by top edge. The sweep stops at the
            // first node outside that band.
            Nodes.Sort(new YBoundsCenterComparer());
            int iCount = 0;
            while (iCount < Nodes.Count)
            {
                INode simpleNode = (INode)Nodes[iCount];
                float Y = simpleNode.Center.Y;
                INodeInfoArray collinearNodes = new INodeInfoArray();
                for (int i = iCount; i < Nodes.Count; i++)
                {
                    INode drawnNode = (INode)Nodes[i];
                    if (Math.Abs(drawnNode.Center.Y - Y) <= 2 * Constants.E)
                    {
                        collinearNodes.NodeArray.Add(drawnNode);
                        iCount++;
                    }
                    else
                        break;
                }
                if (collinearNodes.NodeArray.Count != 0)
                    _yNodeTensor.Add(collinearNodes);
            }

            // Columns use the same center tolerance on X, after re-sorting by left edge.
            Nodes.Sort(new XBoundsCenterComparer());
            iCount = 0;
            while (iCount < Nodes.Count)
            {
                INode simpleNode = (INode)Nodes[iCount];
                float Y = simpleNode.Center.X;
                INodeInfoArray collinearNodes = new INodeInfoArray();
                for (int i = iCount; i < Nodes.Count; i++)
                {
                    INode drawnNode = (INode)Nodes[i];
                    if (Math.Abs(drawnNode.Center.X - Y) <= 2 * Constants.E)
                    {
                        collinearNodes.NodeArray.Add(drawnNode);
                        iCount++;
                    }
                    else
                        break;
                }
                if (collinearNodes.NodeArray.Count != 0)
                    XNodeTensor.Add(collinearNodes);
            }
        }

        /// <summary>
        /// This give current X INode tensor
        /// </summary>
        internal bool TakeCrrntXVctr(INode n, out INodeInfoArray nIa)
		{
			// Returns the first column that contains n. If none does, nIa is a new empty group and
			// the result is false, so check the return value before using nIa.
			nIa = new INodeInfoArray();
			INodeInfoArray nIaCrct = new INodeInfoArray();
			bool bl = false;
			for(int k=0; k< _xNodeTensor.Count; k++)
			{
				nIaCrct = (INodeInfoArray)_xNodeTensor[k];
				if(nIaCrct.NodeArray.Contains(n))
				{
					nIa = nIaCrct;
					bl = true;
					break;
				}
			}
			return bl;
		}

		/// <summary>
		/// Return the current Y tensor
		/// </summary>
		internal bool TakeCrrntYVctr(INode n, out INodeInfoArray nIa)
		{
			nIa = new INodeInfoArray();
			INodeInfoArray nIaCrct = new INodeInfoArray();
			bool bl = false;
			for(int k=0; k< _yNodeTensor.Count; k++)
			{
				nIaCrct = (INodeInfoArray)_yNodeTensor[k];
				if(nIaCrct.NodeArray.Contains(n))
				{
					nIa = nIaCrct;
					bl = true;
					break;
				}
			}
			return bl;
		}
		#endregion

		#region Member variables
		/// <summary>Nodes devided by X ordinates.</summary>
		private ArrayList _xNodeTensor;
		/// <summary>Nodes devided by Y ordinates.</summary>
		private ArrayList _yNodeTensor;
		#endregion		




	}
}
