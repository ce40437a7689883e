using System;
using System.Collections;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Describe INode bounding box with Center Point, ArrayList with INode
	/// </summary>
	internal class INodeInfoArray
	{
		/// <summary>
		/// Constructor of INodeInfoArray
		/// </summary>
		public INodeInfoArray()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// GetBounds.
		/// </summary>
		public RectangleF GetBounds()
		{
			// With no nodes the result is an empty rectangle at the origin.
			float right = 0;
			float bottom =0;
			float left = 0;
			float top =0;
			if(NodeArray.Count > 0)
			{
				INode node = (INode)NodeArray[0];
                right = node.Bounds.Right;
                bottom = node.Bounds.Bottom;
                left = node.Bounds.Left;
                top = node.Bounds.Top;
			}
			for(int i=0; i< NodeArray.Count; i++)
			{
				INode node = (INode)NodeArray[i];
				if( right < node.Bounds.Right) right = node.Bounds.Right ;
				if( bottom < node.Bounds.Bottom ) bottom = node.Bounds.Bottom ;
				if( left > node.Bounds.Left ) left = node.Bounds.Left ;
				if( top > node.Bounds.Top) top = node.Bounds.Top ;
			}
			return new RectangleF(left, top, Math.Abs(right- left), Math.Abs(bottom- top));
		}
		
		private ArrayList	list; 

		/// <summary>
		/// Call this as NodeArray
		/// </summary>
		public ArrayList NodeArray
		{
			get { return list; }
			set { list = value; }
		}

		/// <summary>
		/// Call this as Bounds
		/// </summary>
		public RectangleF Bounds
		{
			get { return  GetBounds();}
		}

		/// <summary>
		/// BoundsCenter
		/// </summary>
		public PointF   Center
		{
			get 
			{
				RectangleF	rf = Bounds;
				// Example: bounds (10, 20, 40, 60) give the centre (30, 50).
				return new PointF( rf.Left + rf.Width /2, rf.Top + rf.Height /2); 
			}
		}
	}

}
