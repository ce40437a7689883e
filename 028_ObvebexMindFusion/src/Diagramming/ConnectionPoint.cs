using System;
using System.IO;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an end of a link that is attached to a node.
	/// </summary>
	public class ConnectionPoint : IPersists
	{
		DiagramLink link;
		DiagramNode node;
		bool incoming;
		PointF relativePosition;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionPoint"/> class.
		/// </summary>
		/// <param name="node">The node to which the connection point is attached.</param>
		/// <param name="link">The link that is attached, or the link to which the connection point is attached.</param>
		/// <param name="incoming"><b>true</b> if <i>link</i> is an incoming link, <br/><b>false</b> if <i>link</i> is an outgoing link.</param>
		public ConnectionPoint(DiagramNode node, DiagramLink link, bool incoming)
		{
			this.node = node;
			this.link = link;
			this.incoming = incoming;
			this.relativePosition = new PointF(0f, 0f);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionPoint"/> class.
		/// </summary>
		protected internal ConnectionPoint()
		{
		}

		/// <summary>
		/// Creates a copy of this connection point.
		/// </summary>
		/// <param name="newLink">The link to which the connection point will be attached.</param>
		/// <param name="newNode">The node to which the connection point will be attached.</param>
		/// <returns>A connection point attached to the specified link and node.</returns>
		/// <remarks>The position of the link end attached to the connection point
		/// is not copied; this has to be set after the object is created.</remarks>
		internal virtual ConnectionPoint Clone(DiagramLink newLink, DiagramNode newNode)
		{
			ConnectionPoint newCP = newNode.CreateConnectionPoint(
				newLink, PointF.Empty, incoming);

			newCP.relativePosition = relativePosition;

			return newCP;
		}

		#region IPersists Members

		int IPersists.GetClassId()
		{
			return GetClassId();
		}

		void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			SaveTo(writer, ctx);
		}

		void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			LoadFrom(reader, ctx);
		}

		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			SetReference(refId, obj);
		}

		#endregion

		/// <summary>
		/// Gets an unique identifier of this object.
		/// </summary>
		/// <returns>A numeric identifier.</returns>
		/// <remarks>Used for internal purposes.</remarks>
		protected internal virtual int GetClassId()
		{
			return 52;
		}

		/// <summary>
		/// Stores the state of this connection point in a binary stream.
		/// </summary>
		/// <param name="writer">Stream to write to.</param>
		/// <param name="ctx">Context for storing references to other objects. This parameter is usually passed to nested object, so they can store references to each other.</param>
		/// <remarks>Used for internal purposes.</remarks>
		protected internal virtual void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			// The link reference is written first and the node reference last; LoadFrom reads them
			// in that same order, so the two methods must change together.
			ctx.SaveReference(this, link, 1);

			writer.Write(incoming);

			writer.Write(relativePosition.X);
			writer.Write(relativePosition.Y);

			ctx.SaveReference(this, node, 2);
		}

		/// <summary>
		/// Restores the state of this connection point from a binary stream.
		/// </summary>
		/// <param name="reader">Stream to read from.</param>
		/// <param name="ctx">Context for restoring references to other objects. This parameter is usually passed to nested object, so they can restore references to each other.</param>
		/// <remarks>Used for internal purposes.</remarks>
		protected internal virtual void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			// Restores the link reference saved first by SaveTo; the object is delivered later
			// through SetReference with id 1.
			ctx.LoadReference(this);

			// Files of version 21 or earlier store two doubles that are read and discarded, then
			// the relative position as two integers, before the incoming flag.
			if (ctx.FileVersion <= 21)
			{
				reader.ReadDouble();
				reader.ReadDouble();

				int x = reader.ReadInt32();
				int y = reader.ReadInt32();
				relativePosition = new PointF(x, y);
			}

			// In every file version the incoming flag comes after the older integer layout and
			// before the newer float layout, so it is read between the two branches.
			incoming = reader.ReadBoolean();

			// Files newer than version 21 store the relative position as two singles, written by
			// SaveTo right after the incoming flag.
			if (ctx.FileVersion > 21)
			{
				float x = reader.ReadSingle();
				float y = reader.ReadSingle();

				relativePosition = new PointF(x, y);
			}

			// DiagramLinks' end point positions are not stored anymore,
			// but old files may contain connection points that are
			// attached to free ends of a link. In this case they must
			// be skipped.
			if (ctx.FileVersion <= 35 && GetClassId() == 42)
				return;

			// Restores the node reference saved last by SaveTo, matched by id 2 in SetReference.
			ctx.LoadReference(this);
		}

		/// <summary>
		/// Restores a reference to an object.
		/// </summary>
		/// <param name="refId"><i>obj</i> identifier.</param>
		/// <param name="obj">The restored object.</param>
		/// <remarks>This function puts the restored object to the correct
		/// field in this instance, so it can be referenced. Used for internal purposes.</remarks>
		protected internal virtual void SetReference(int refId, object obj)
		{
			// The ids 1 and 2 match the ones passed to SaveReference in SaveTo; any other id is
			// ignored.
			if (refId == 1)
				link = (DiagramLink)obj;

			if (refId == 2)
				node = (DiagramNode)obj;
		}

		/// <summary>
		/// Determines if this connection point is attached to the same node as the specified connection point.
		/// </summary>
		/// <param name="otherConnectionPoint">The connection point to compare with this instance.</param>
		/// <returns><b>true</b> if both connection points are attached to the same node.</returns>
		public virtual bool SameNode(ConnectionPoint otherConnectionPoint)
		{
			DiagramNode otherNode = otherConnectionPoint.Node;
			// A null node on the other point never counts as a match, so two detached points are
			// not treated as sharing a node.
			return otherNode != null && (object)otherNode == (object)node;
		}

		/// <summary>
		/// Checks if the attached link changes when a specified point is connected.
		/// </summary>
		/// <param name="item">The item to which a new connection is made.</param>
		/// <param name="point">The point in the item, to which a new connection is made.</param>
		/// <returns><b>true</b> if the new connection changes the attached link.</returns>
		/// <remarks>
		/// The check is needed to prevent observers from receiving redundant notifications.
		/// </remarks>
		public virtual bool LinkChanges(DiagramItem item, PointF point)
		{
			// Only reconnecting to a different item counts as a change; the point argument is not
			// used here.
			return !((object)node == (object)item);
		}

		/// <summary>
		/// Updates the connection point from the specified point.
		/// </summary>
		/// <param name="point">The new point.</param>
		protected internal virtual void UpdateFromPoint(PointF point)
		{
		}

		/// <summary>
		/// Checks if the nodes are intersecting.
		/// </summary> 
		/// <param name="connectionPoint">The second connection point.</param>
		/// <returns><b>true</b> if the nodes intersect.</returns>
		public bool NodesIntersect(ConnectionPoint connectionPoint)
		{
			return DiagramNode.NodesIntersect(this.Node, connectionPoint.Node);
		}

		/// <summary>
		/// Gets the intersection point between the border of the node and a line.
		/// </summary>
		/// <param name="pt1">The start point of the line segment.</param>
		/// <param name="pt2">The end point of the line segment.</param>
		/// <returns>The intersection point between the border of the node and a line.</returns>
		public virtual PointF GetIntersection(PointF pt1, PointF pt2)
		{
			return node.GetIntersection(pt1, pt2);
		}

		/// <summary>
		/// Gets the node's bounding rectangle.
		/// </summary>
		/// <param name="rotated"><b>True</b> to consider the rotation angle of the node.</param>
		/// <returns>A rectangle structure.</returns>
		public virtual RectangleF GetNodeRect(bool rotated)
		{
			if (rotated)
				return node.GetRotatedBounds();
			else
				return node.GetBounds();
		}

		internal RectangleF GetObstacleRect()
		{
			// While the node sits inside a folded container, the container's bounds stand in for
			// the node as the obstacle.
			ContainerNode cont = ContainerNode.GetFoldedContainer(node);
			if (cont != null)
				return cont.Bounds;
			else
				return GetNodeRect(true);
		}

		/// <summary>
		/// Adds the attached link to the relevant collection of the attached node.
		/// </summary>
		public virtual void AddLinkToNode()
		{
			if (incoming)
				node.AddIncomingLink(link);
			else
				node.AddOutgoingLink(link);
		}

		/// <summary>
		/// Removes the attached link from the relevant collection of the attached node.
		/// </summary>
		public virtual void RemoveLinkFromNode()
		{
			if (incoming)
				node.RemoveIncomingLink(Link);
			else
				node.RemoveOutgoingLink(Link);
		}

		/// <summary>
		/// Saves the position of the node's end in percents from its bounding rectangle.
		/// </summary>
		/// <remarks>Position of the end connected to the node is saved.</remarks>
		public virtual void SaveEndRelative()
		{
			// An incoming link ends at this node, so the end point is used; an outgoing link
			// starts here, so the start point is used.
			if (this.Incoming)
				this.RelativePosition = this.node.GetNodePtPercent(this.link.GetEndPt());
			else
				this.RelativePosition = this.node.GetNodePtPercent(this.link.GetStartPt());
		}

		internal void SaveEndRelative(bool ctrRelative)
		{
			if (ctrRelative)
			{
				// With a folded container, the position is stored relative to the container's
				// bounds instead of the node's, so GetLocation must read it against the same
				// bounds.
				ContainerNode parent = ContainerNode.GetFoldedContainer(node);
				if (parent != null)
				{
					RectangleF parentBounds = parent.GetBounds();

					PointF linkEnd = this.Incoming ?
						this.link.GetEndPt() : this.link.GetStartPt();
					// The rotation is removed first so the percentage is measured against the
					// unrotated bounds that GetRectPtPercent receives.
					if (parent.RotationAngle != 0)
						linkEnd = parent.RemoveRotation(linkEnd);

					this.RelativePosition =
						InternalUtils.GetRectPtPercent(linkEnd, parentBounds);

					return;
				}
			}

			this.SaveEndRelative();
		}

		internal PointF GetLocation()
		{
			// Mirrors SaveEndRelative(true): inside a folded container the stored percentages are
			// mapped onto the container's bounds, and the rotation is put back afterwards.
			ContainerNode parent = ContainerNode.GetFoldedContainer(node);
			if (parent != null)
			{
				PointF linkEnd = InternalUtils.RectPtFromPercent(
					relativePosition, parent.GetBounds());

				if (parent.RotationAngle != 0)
					linkEnd = parent.AddRotation(linkEnd);

				return linkEnd;
			}
			else
				return this.GetEndPoint();
		}

		/// <summary>
		/// Returns the coordinates of the end position of a link attached at this connection point.
		/// </summary>
		/// <returns>Absolute point on the diagram surface in document coordinates.</returns>
		public virtual PointF GetEndPoint()
		{
			// An anchor point that resolves takes priority over the stored relative position.
			AnchorPoint anchorPt = GetAnchorPoint();
			if (anchorPt != null)
			{
				return anchorPt.GetPosition(node);
			}
			else
				return node.PointFromPercent(relativePosition);
		}

		private AnchorPoint GetAnchorPoint()
		{
			// The incoming flag picks the link's destination fields for incoming links and its
			// origin fields for outgoing ones.
			int nodeAnchor = this.incoming ?
				this.link.DestinationIndex : this.link.OriginIndex;
			int linkAnchor = this.incoming ?
				this.link.DestinationAnchor : this.link.OriginAnchor;
			AnchorPattern pattern = this.node.GetAnchorPattern(nodeAnchor);
			// Returns null when the node has no pattern for that index or the link's anchor index
			// is out of range, so the caller falls back to the relative position.
			if (pattern == null)
				return null;
			else if (linkAnchor < 0 || linkAnchor >= pattern.Points.Count)
				return null;
			else
				return pattern.Points[linkAnchor];
		}

		/// <summary>
		/// Gets the center of the node, or of its folded container if there is one.
		/// </summary>
		/// <returns>A point.</returns>
		public virtual PointF GetInitialPoint()
		{
			ContainerNode parent = ContainerNode.GetFoldedContainer(node);
			if (parent != null)
				return parent.GetCenter();
			else
				return node.GetCenter();
		}

		/// <summary>
		/// Checks if the connection point can be dragged.
		/// </summary>
		/// <param name="pt">The location on which mouse is pressed down.</param>
		/// <returns><b>True</b> to allow dragging with the mouse.</returns>
		public virtual bool CanMoveLink(PointF pt)
		{
			return node.ContainsPoint(pt);
		}

		/// <summary>
		/// Used for internal purposes.
		/// </summary>
		/// <returns><b>true</b> if the node has no effective anchor pattern.</returns>
		public virtual bool CalculateIntersections()
		{
			return Node.EffectiveAnchorPattern == null;
		}

		internal virtual PointF GetAnchoredPoint(AnchorPosition anchor, bool useRotation)
		{
			return node.GetAnchor(anchor, useRotation);
		}

		/// <summary>
		/// Gets the position of the node's border nearest to specified point.
		/// </summary>
		/// <param name="point">The specified point.</param>
		/// <param name="idx">Receives the corresponding anchor point
		/// in the anchor patten of the node.</param>
		/// <returns>The nearest border point.</returns>
		public virtual PointF NearestAnchorPoint(PointF point, ref int idx)
		{
			return this.Node.NearestAnchorPoint(point, link, incoming, ref idx);
		}

		/// <summary>
		/// Gets the node position nearest to specified point.
		/// </summary>
		/// <param name="point">The specified point.</param>
		/// <returns>The nearest border point.</returns>
		protected internal virtual PointF GetNearestBorderPoint(PointF point)
		{
			return node.GetNearestBorderPoint(point); 
		}

		/// <summary>
		/// Finds the position closest to the specified point on the node's border or anchor points.
		/// </summary>
		/// <param name="point">Specified point.</param>
		/// <param name="alignToBorder">Find position on node's border.</param>
		/// <param name="alignToAnchorPoint">Find position of anchor point.</param>
		/// <returns>The chosen position.</returns>
		internal virtual PointF ChooseBestPosition(
			PointF point, bool alignToBorder, bool alignToAnchorPoint)
		{
			// Reset before each search so that a value left from a previous call cannot stop the
			// border fallback below.
			this.anchorIndex = -1;
			if (alignToAnchorPoint)
			{
				point = NearestAnchorPoint(point, ref this.anchorIndex);
				if (LinkChanges(Node, point))
					UpdateFromPoint(point);
			}

			// The border fallback runs only when no anchor point was chosen, leaving anchorIndex
			// at -1.
			if (this.anchorIndex == -1 & alignToBorder)
				point = GetNearestBorderPoint(point);

			return point;
		}

		/// <summary>
		/// Gets position of one of node anchor patterns anchor points by index.
		/// </summary>
		/// <param name="anchorIdx">Index of anchor point in node.EffectiveAnchorPattern.Points collection.</param>
		/// <returns>The anchor position if point is specified, GetInitialPoint() otherwise.</returns>
		public virtual PointF GetAnchorPos(int anchorIdx)
		{
			PointF point = PointF.Empty;
			return GetAnchorPos(anchorIdx, ref point) ? point : GetInitialPoint();
		}

		/// <summary>
		/// Holds the anchor index found by the last ChooseBestPosition call, or -1 when none was
		/// found.
		/// </summary>
		internal int anchorIndex = -1;

		/// <summary>
		/// Gets position of one of node anchor patterns anchor points by index.
		/// </summary>
		/// <param name="anchorIdx">Index of anchor point in node.EffectiveAnchorPattern.Points collection.</param>
		/// <param name="point">Receives the anchor position.</param>
		/// <returns>True if anchor pattern exists and index is valid, false otherwise.</returns>
		public virtual bool GetAnchorPos(int anchorIdx, ref PointF point)
		{
			AnchorPattern pattern = Node.EffectiveAnchorPattern;
			if (pattern != null && anchorIdx >= 0 && anchorIdx < pattern.Points.Count)
			{
				AnchorPoint pt = pattern.Points[anchorIdx];
				// The position is taken from the unrotated bounds and then rotated about the node
				// center, so rotated nodes get the correct point.
				RectangleF rect = GetNodeRect(false);
				point = pt.GetPosition(rect);

				if (Node.GetRotationAngle() != 0)
				{
					point = InternalUtils.RotatePointAt(
						point, Node.GetCenter(), Node.GetRotationAngle());
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Gets the link attached at this connection point.
		/// </summary>
		protected internal DiagramLink Link
		{
			get
			{
				return this.link;
			}
		}

		/// <summary>
		/// Gets node to which the connection point belongs.
		/// </summary>
		protected internal virtual DiagramNode Node
		{
			get
			{
				return this.node;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the attached link is incoming for the node.
		/// </summary>
		protected bool Incoming
		{
			get
			{
				return this.incoming;
			}
		}

		/// <summary>
		/// Gets or sets the link end relative position by percent of node dimensions.
		/// </summary>
		/// <remarks>
		/// Relative position is stored in percents. PointF.X - percent of Node.Bounds.Width,
		/// PointF.Y - percent of Node.Bounds.Height.
		/// </remarks>
		public PointF RelativePosition
		{
			get
			{
				return this.relativePosition;
			}
			set
			{
				this.relativePosition = value;
			}
		}

		/// <summary>
		/// Used for internal purposes.
		/// </summary>
		/// <remarks>
		/// <para>This property is used by the <see cref="TableNode"/> class to specify
		/// the index of the table cell that is attached to the corresponding end of the link.</para>
		/// </remarks>
		public virtual int Row
		{
			get
			{
				// Always -1 at this level; the setter ignores any value it is given.
				return -1;
			}
			protected internal set
			{
			}
		}

		internal virtual object Element
		{
			get
			{
				return null;
			}
		}
	}
}
