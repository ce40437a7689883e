using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Event data for drawing one anchor point of a node's pattern.
	/// </summary>
	public class DrawAnchorPointEventArgs : System.EventArgs
	{
        private IGraphics graphics;
        private PointF location;
        private DiagramNode node;
        private AnchorPattern anchorPattern;
        private int anchorIndex;

        public DrawAnchorPointEventArgs(IGraphics graphics,
            PointF location, DiagramNode node, 
            AnchorPattern anchorPattern, int anchorIndex)
        {
            this.graphics = graphics;
            this.location = location;
            this.node = node;
            this.anchorPattern = anchorPattern;
            this.anchorIndex = anchorIndex;
        }

        /// <summary>
        /// Internal, so only the library can move the point before handlers see it.
        /// </summary>
        internal void SetLocation(PointF newLocation)
        {
            location = newLocation;
        }

        public IGraphics Graphics 
        { 
            get { return graphics; } 
        }

        public PointF Location 
        { 
            get { return location; }
        }

        public DiagramNode Node 
        { 
            get { return node; } 
        }

        public AnchorPattern AnchorPattern 
        { 
            get { return anchorPattern; } 
        }

        public int AnchorIndex 
        { 
            get { return anchorIndex; } 
        }
	}

	/// <summary>
	/// Holds info neded for drawing a branch indicator.
	/// </summary>
	public class DrawBranchIndicatorEventArgs : System.EventArgs
	{
		IGraphics graphics;
		/// <summary>
		/// All public values below are read from this branch point each time.
		/// </summary>
		DiagramLink.BranchPoint branchPoint;

        internal DrawBranchIndicatorEventArgs(IGraphics graphics,
            DiagramLink.BranchPoint branchPoint)
        {
            this.graphics = graphics;
            this.branchPoint = branchPoint;
        }

		/// <summary>
		/// The graphics object on which to draw.
		/// </summary>
		public IGraphics Graphics 
		{ 
			get { return graphics; } 
		}

		/// <summary>
		/// The position at which to draw the indicator.
		/// </summary>
		public PointF Position 
		{ 
			get { return branchPoint.Position; }
		}

		/// <summary>
		/// The incoming vector.
		/// </summary>
		public Vector From
		{
			get { return branchPoint.From; }
		}

		/// <summary>
		/// The outgoing vector. Null for intersection points.
		/// </summary>
		public Vector To
		{
			// Null for crossing points, which have no outgoing direction.
			get { return branchPoint.To; }
		}

		/// <summary>
		/// Is this a link merge or link crossing.
		/// </summary>
		public bool Merge
		{
			// True for a merge of links, false for a plain crossing.
			get { return branchPoint.Merge; }
		}
	}
}
