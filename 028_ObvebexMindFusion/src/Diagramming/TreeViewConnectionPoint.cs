using System;
using System.IO;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a connection point within a tree view node.
	/// </summary>
	public class TreeViewConnectionPoint : ConnectionPoint
    {
		private TreeViewItem item;

		/// <summary>
		/// Initializes new instance of the <b>TreeViewConnectionPoint</b> class;
		/// </summary>
		public TreeViewConnectionPoint()
        {
        }

		/// <summary>
		///  Gets the tree vieww item that owns this connection point.
 		/// </summary>
		public TreeViewItem Item
        {
			get { return item; }
        }

        internal override Object Element
        {
            // This is null when attached to the node rather than a row.
            get { return item; }
        }

		internal const int ClassId = 55;

		/// <summary>
		/// Initializes new instance of the <b>TreeViewConnectionPoint</b> class;
		/// </summary>
		/// <param name="node">The node that owns this connection point.</param>
		/// <param name="link">The link that is connected to this connection point.</param>
		/// <param name="incoming">Whether this connection point serves as ending connection point.</param>
		/// <param name="item">The tree vieww item that owns this connection point.</param>
		public TreeViewConnectionPoint(TreeViewNode node, DiagramLink link, bool incoming, TreeViewItem item) : base(node, link, incoming)
        {
			this.item = item;
        }

		internal override ConnectionPoint Clone(DiagramLink newLink, DiagramNode newNode)
        {
			// Row indices are refreshed on the source node first so that item.Index reflects the
			// current row before it is looked up on the copy.
			TreeView.SetRowIndices();

			TreeViewNode node = newNode as TreeViewNode;
			if (node == null)
                throw new ArgumentException("A TreeViewNode instance expected.", "newNode");
			// The copy's indices are refreshed too, so ItemFromIndex resolves the same row
			// position in the new node.
			node.SetRowIndices();

			return item != null ?
				new TreeViewConnectionPoint(node, newLink, Incoming, node.ItemFromIndex(item.Index)) :
				new TreeViewConnectionPoint(node, newLink, Incoming, null);
        }

		/// <summary>
        /// Returns the id of the class that this instance represents.
        /// </summary>
        /// <returns>An integer value.</returns>
        protected internal override int GetClassId()
		{
			return ClassId;
		}

		/// <summary>
		/// Saves the state of this instance to the specified binary writer.
		/// </summary>
		/// <param name="writer">The <b>BinaryWriter</b> to save state to.</param>
		/// <param name="ctx">An <b>PersistContext</b> that manages peristence operation.</param>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			base.SaveTo(writer, ctx);
			// Reference id 101 must match the check in SetReference, or the row is lost on load.
			ctx.SaveReference(this, item, 101);
		}

		/// <summary>
		/// Loads the state of this instance from the specified binary reader.
		/// </summary>
		/// <param name="reader">The <b>BinaryReader</b> to load state from.</param>
		/// <param name="ctx">An <b>PersistContext</b> that manages peristence operation.</param>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			base.LoadFrom(reader, ctx);
			// The item is not read here; it is assigned later through SetReference once the
			// referenced object is resolved.
			ctx.LoadReference(this);
		}

		/// <summary>
		/// Assigns the specified object to member with the specified reference identifier.
		/// </summary>
		/// <param name="refId">The reference identifier of the member's type.</param>
		/// <param name="obj">The object to assign.</param>
		protected internal override void SetReference(int refId, object obj)
		{
			base.SetReference(refId, obj);
			// Only the id written by SaveTo is handled here; all other ids go to the base class.
			if (refId == 101)
				item = (TreeViewItem)obj;
		}

		/// <summary>
		/// Calculates and returns the initial attachment point relative to the top-left corner of the diagram.
		/// </summary>
		public override PointF GetInitialPoint()
        {
			if (item != null)
            {
				RectangleF bounds = TreeView.GetItemRect(item);
				PointF p = new PointF(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height / 2.0f);

				// Only the height is important
				RectangleF nodeBounds = Node.Bounds;
				if (p.Y < nodeBounds.Top)
					p.Y = nodeBounds.Top;
				if (p.Y > nodeBounds.Bottom)
					p.Y = nodeBounds.Bottom;

				return p;
            }
			else
				return base.GetInitialPoint();
		}

        /// <summary>
        /// Gets the intersection point of the border of the owner node and line that connects
        /// two points in absolute or relative coordinates.
        /// </summary>
        /// <param name="pt1">The first end of the g connect line.</param>
        /// <param name="pt2">The opposite end of the g connect line.</param>
        public override PointF GetIntersection(PointF pt1, PointF pt2)
        {
			if (item != null)
            {
				// Rotation is removed first so that left and right are judged in the node's
				// unrotated frame, then restored on return.
				pt1 = TreeView.RemoveRotation(pt1);
				pt2 = TreeView.RemoveRotation(pt2);

				// Draw to the left or right of the item, corresponding to
				// whether the lines extends to the left or right of the node.

				RectangleF bounds = TreeView.GetItemRect(item);

				// Sort horizontal coordinates.
				float x1 = Math.Min(pt1.X, pt2.X);
				float x2 = Math.Max(pt1.X, pt2.X);

				RectangleF nodeBounds = Node.Bounds;
				float x = nodeBounds.Left;
				// The link attaches to the node's right edge only when the farther end lies past
				// it, otherwise to the left edge. Example: node spanning 10 to 110 and points at
				// 50 and 200 gives x = 110.
				if (x2 > nodeBounds.Right)
					x = nodeBounds.Right;

				float y = bounds.Y + bounds.Height / 2.0f;

				PointF ptMiddle = new PointF(x, y);

				// Only the height is important
				if (ptMiddle.Y < nodeBounds.Top)
					ptMiddle.Y = nodeBounds.Top;
				// The row may lie outside the node's vertical span, so the point is clamped to
				// keep it on the node.
				if (ptMiddle.Y > nodeBounds.Bottom)
					ptMiddle.Y = nodeBounds.Bottom;

				return TreeView.AddRotation(ptMiddle);
            }
			else
				return base.GetIntersection(pt1, pt2);
		}

        /// <summary>
        /// Indicates whether dragging the specified point of the owner node or diagram item would affect the attachment of this connection point.
        /// </summary>
        /// <param name="item">One of the owner node's control points.</param>
        /// <param name="point">Point that was moved.</param>
        public override bool LinkChanges(DiagramItem item, PointF point)
        {
			// Still over the node, but not over the item.
			if (item == Node)
				return TreeView.ItemFromPoint(point) != this.item;

            // This is also true when the pointer leaves every row, since the lookup then returns
            // null.
            return base.LinkChanges(item, point);
        }

        /// <summary>
        /// Updates the item of the attachment target node used by this instance that corresponds to the specified point in absolute coordinates.
        /// </summary>
        /// <param name="point">Point in absolute coordinates.</param>
        protected internal override void UpdateFromPoint(PointF point)
        {
			// Node docking is forced when there is no item under the end point.
			if (TreeView.ConnectionStyle == TreeViewConnectionStyle.Node)
			{
				// Node style always drops the row, so the node-level behaviour of the base class
				// applies.
				item = null;
			}
			else
			{
				item = TreeView.ItemFromPoint(point);
				// With no item under the point, the first root item is used; the item stays null
				// only when the tree has no roots.
				if (item == null &&
					TreeView.RootItems.Count > 0)
					item = TreeView.RootItems[0];
			}
		}

		/// <summary>
		/// Stores the end point of the link as a relative point.
		/// </summary>
		public override void SaveEndRelative()
        {
			PointF endPoint;

			if (Incoming)
				endPoint = Link.ControlPoints[Link.ControlPoints.Count - 1];
			else
				endPoint = Link.ControlPoints[0];

			endPoint = Node.RemoveRotation(endPoint);

			if (item != null)
            {
				RectangleF itemBounds = TreeView.GetItemRect(item);
				// Only the horizontal position within the row is kept; Y is fixed at 50 so the
				// stored height does not depend on where the end was dropped.
				RelativePosition = InternalUtils.GetRectPtPercent(endPoint, itemBounds);
				// Only the height is important
				RelativePosition = new PointF(RelativePosition.X, 50);
			}
			else
				base.SaveEndRelative();
		}

		/// <summary>
        /// Calculates the end point for outgoing links for this instance.
        /// </summary>
		/// <returns>The calculated point, in absolute coordinates.</returns>
        public override PointF GetEndPoint()
        {
			if (item == null)
				return base.GetEndPoint();

			RectangleF itemBounds = TreeView.GetItemRect(item);

			// Allow connecting to the left and right sides of the item.
			PointF endPoint = InternalUtils.RectPtFromPercent(RelativePosition, itemBounds);

			RectangleF bounds = Node.GetBounds();
			// Only the height is important
			if (endPoint.Y < bounds.Top)
				endPoint.Y = bounds.Top;
			// Same clamp as above, so the end point never leaves the node's vertical range.
			if (endPoint.Y > bounds.Bottom)
				endPoint.Y = bounds.Bottom;

			return Node.AddRotation(endPoint);
		}

		/// <summary>
        /// Adds new link to attached or invisible node or item.
        /// </summary>
        public override void AddLinkToNode()
        {
			if (item == null)
				base.AddLinkToNode();
			else
			{
				if (Incoming)
					item.AddIncomingLink(Link);
				else
					item.AddOutgoingLink(Link);
			}
		}

		/// <summary>
        /// Removes link from attached or invisible node or item.
        /// </summary>
        public override void RemoveLinkFromNode()
		{
			if (item == null)
				base.RemoveLinkFromNode();
			else
			{
				// Removal branches on the current item, so it must be the same item the link was
				// added to.
				if (Incoming)
					item.RemoveIncomingLink(Link);
				else
					item.RemoveOutgoingLink(Link);
			}
		}

		/// <summary>
        /// Returns the correspondant points on the border of the node or item closest to the specifed <b>point</b>.
        /// </summary>
        /// <param name="point">Point in absolute coordinates.</param>
        /// <returns>Point on the node's border.</returns>
        protected internal override PointF GetNearestBorderPoint(PointF point)
        {
			if (item == null)
				return base.GetNearestBorderPoint(point);

			// Snap to the left/right?
			RectangleF r = TreeView.GetItemRect(item);

			float cx = r.X + r.Width / 2.0f;
			float cy = r.Y + r.Height / 2.0f;
			// A point exactly on the centre snaps left. Example: a row from 0 to 100 with point.X
			// = 60 gives (100, cy).
			return point.X > cx ?
				new PointF(r.Right, cy) : new PointF(r.Left, cy);
		}

		/// <summary>
        /// Gets or sets the row associated with this connection point.
        /// </summary>
        public override int Row
        {
            // -1 means the link is attached to the node as a whole.
            get { return item == null ? -1 : item.Index; }
            protected internal set { item = TreeView.IndexToItem(value); }
        }
		
        private TreeViewNode TreeView
        {
			get { return Node as TreeViewNode; }
        }
    }
}
