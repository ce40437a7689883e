using Obvebex.MindFusion.Drawing;
using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents the begin or end point of a link that is anchored to a table node or to one of its rows.
	/// </summary>
	[Serializable]
	internal class TableConnectionPoint : ConnectionPoint
	{
		/// <summary>
		/// The index of the row that the connection point is attached to. If it is attached
		/// to the whole node this value is -1.
		/// </summary>
		private int row = -1;

		/// <summary>
		/// Initializes a new instance of the TableConnectionPoint class.
		/// </summary>
		/// <param name="tableNode">The TableNode object that the connection point is attached to.</param>
		/// <param name="link">The link that owns the connection point.</param>
		/// <param name="incoming">A boolean value indicating whether the connection point
		/// is at the end of the link or not.</param>
		/// <param name="row">The index of the table row that contains the connection point anchor.</param>
		public TableConnectionPoint(TableNode tableNode, DiagramLink link, bool incoming, int row)
			: base(tableNode, link, incoming)
		{
			// -1 attaches the point to the whole table; any other value is a row index.
			this.Row = row;
		}

		public TableConnectionPoint()
		{
		}

		internal override ConnectionPoint Clone(DiagramLink newLink, DiagramNode newNode)
		{
			ConnectionPoint cpoint = base.Clone(newLink, newNode);
			TableConnectionPoint tcpoint = cpoint as TableConnectionPoint;
			if (tcpoint != null)
				tcpoint.row = this.row;

			return cpoint;
		}

		protected internal override int GetClassId()
		{
			// Binary class id used to recreate this point type when loading.
			return 7;
		}

		protected internal override void SaveTo(System.IO.BinaryWriter writer, PersistContext ctx)
		{
			base.SaveTo(writer, ctx);

			// Row is written after the base data, matching the read order in LoadFrom.
			writer.Write(row);
		}

		protected internal override void LoadFrom(System.IO.BinaryReader reader, PersistContext ctx)
		{
			base.LoadFrom(reader, ctx);

			row = reader.ReadInt32();

			// handle old version specifics:
			if (ctx.FileVersion < 6)
			{
				// Older files stored row end positions as -1 or 1 on X. They are mapped to the
				// 0–100 percent scale and centered vertically; for example, (1, y) becomes (100,
				// 50).
				PointF ptEnd = this.RelativePosition;
				if (ptEnd.X == -1)
					ptEnd.X = 0;
				if (ptEnd.X == 1)
					ptEnd.X = 100;
				ptEnd.Y = 50;

				this.RelativePosition = ptEnd;
			}
		}

		/// <summary>
		/// Shows whether a node has been attached, or a node has been detached 
		/// from a link, taking into account the current position of the node. Depending 
		/// on the value return, the link will be re-anchored and redrawn.
		/// In links anchored to table nodes, the point is also analyzed to determine
		/// to which row to attach the link.
		/// </summary>
		/// <param name="item">The node to connect or disconnect from the link. If null,
		/// the node has already been disconnected and you should disconnect the link
		/// from its current origin with ConnectionPoint.Link.SetOrigin(null).</param>
		/// <param name="pt">The position of the node in the coordinate system of the 
		/// link layout.</param>
		/// <returns>True if the link should be redrawn, otherwise false.</returns>
		public override bool LinkChanges(DiagramItem item, PointF pt)
		{
			// If the information stored with the connection point
			// (nodeEntry, rowEntry, relativePos) will change,
			// return true to make the link update that information.

			if (this.Node != item)
				return true;

			// Check whether the row index will change:
			if (this.row != this.TableNode.RowFromPoint(pt))
				return true;

			// Neither the node nor the row changed, so the stored anchoring information still
			// holds.
			return false;
		}

		protected internal override void UpdateFromPoint(PointF point)
		{
			// The row can become -1 when the point lies outside any row, which reattaches the
			// point to the whole table.
			this.Row = this.TableNode.RowFromPoint(point);
		}

		/// <summary>
		/// Checks whether the connection point references the same node
		/// or a different one.
		/// </summary>
		public override bool SameNode(ConnectionPoint otherConnectionPoint)
		{
			DiagramItem node = otherConnectionPoint.Node;
			if (node == null)
				return false;

			// Compares only the node, so two points on different rows of the same table count as
			// the same node.
			return (node == this.TableNode);
		}

		
		/// <summary>
		/// Gets the point of intersection between this anchor and spline
		/// defined by two control points. The returned point is used to
		/// draw the port when ports are visible.
		/// </summary>
		/// <param name="pt1">The first spline control point.</param>
		/// <param name="pt2">The second spline control point.</param>
		/// <returns>Closest link point intesecting with this anchor.</returns>
		public override PointF GetIntersection(PointF pt1, PointF pt2)
		{
			if (this.row != -1)
			{
				return this.TableNode.GetRowIntersection(this.row, pt1, pt2);
			}
			else
				return this.TableNode.GetIntersection(pt1, pt2);

		}

		
		/// <summary>
		/// Gets a point initially connected to this connection point.
		/// </summary>
		public override PointF GetInitialPoint()
		{
			if (this.row != -1)
				return this.TableNode.GetRowCenter(this.row);
			else
				return this.TableNode.GetCenter();
		}

		public override void AddLinkToNode()
		{
			// Whole-table and per-row link lists are separate, so the row decides which list
			// receives the link.
			if (this.row == -1)
			{
				// Attached to the table node

				if (Incoming)
					this.TableNode.AddIncomingLink(Link);
				else
					this.TableNode.AddOutgoingLink(Link);
			}
			else
			{
				// Attached to a table row

				if (Incoming)
					this.TableNode.AddIncomingLink(this.row, Link);
				else
					this.TableNode.AddOutgoingLink(this.row, Link);
			}
		}

		public override void RemoveLinkFromNode()
		{
			if (this.row == -1)
			{
				if (Incoming)
				{
					// Whole-table removals are guarded by Contains; row removals are passed to the
					// table without a check.
					if (this.TableNode.IncomingLinks.Contains(Link))
						this.TableNode.RemoveIncomingLink(Link);
				}
				else
				{
					if (this.TableNode.OutgoingLinks.Contains(Link))
						this.TableNode.RemoveOutgoingLink(Link);
				}
			}
			else
			{
				if (Incoming)
					this.TableNode.RemoveIncomingLink(this.row, Link);
				else
					this.TableNode.RemoveOutgoingLink(this.row, Link);
			}
		}

		public override void SaveEndRelative()
		{
			PointF endpt;
			if (Incoming)
				endpt = Link.GetEndPt();
			else
				endpt = Link.GetStartPt();	// get outgoing anchor

			// Rotation is removed first so that the percentages refer to the unrotated row or
			// table rectangle.
			endpt = Node.RemoveRotation(endpt);

			if (this.row != -1)
				this.RelativePosition =
				endpt.GetRectPtPercent(this.TableNode.GetRowRect(this.row));
			else
				this.RelativePosition =
				endpt.GetRectPtPercent(this.TableNode.GetBounds());
		}

		/// <summary>
		/// Gets the absolute position of the connection point in the diagram.
		/// Useful when interaction with the mouse is needed.
		/// </summary>
		public override PointF GetEndPoint()
		{
			PointF rel = this.RelativePosition;
			// Positions are percentages of the row rectangle when attached to a row, or of the
			// whole table otherwise.
			RectangleF rect = (this.row != -1) ? this.TableNode.GetRowRect(this.row) : this.TableNode.GetBounds();

			// Use row anchoring if applicable
			if (this.row != -1)
			{
				AnchorPattern pattern = this.TableNode.GetRowAnchorPattern(this.row);

				if (pattern != null)
				{
					// An anchor index set on the link overrides the stored relative position; a
					// point with a column uses that cell's spanned rectangle instead.
					if (Incoming && Link.DestinationAnchor != -1)
					{
						AnchorPoint ap = pattern.Points[Link.DestinationAnchor];
						rel = new PointF(ap.X, ap.Y);

						if (ap.Column != -1)
							rect = this.TableNode.GetSpannedCellRect(this.row, ap.Column);
					}

					if (!Incoming && Link.OriginAnchor != -1)
					{
						AnchorPoint ap = pattern.Points[Link.OriginAnchor];
						rel = new PointF(ap.X, ap.Y);

						if (ap.Column != -1)
							rect = this.TableNode.GetSpannedCellRect(this.row, ap.Column);
					}
				}
			}

			PointF pt = rel.RectPtFromPercent(rect);
			RectangleF bounds = this.TableNode.GetBounds();
			// Clamped so that a row scrolled or extending past the table is not given an end point
			// outside the table's bottom or right edge.
			if (pt.Y > bounds.Bottom)
				pt.Y = bounds.Bottom;
			if (pt.X > bounds.Right)
				pt.X = bounds.Right;

			return Node.AddRotation(pt);
		}

		internal override PointF GetAnchoredPoint(AnchorPosition anchor, bool useRotation)
		{
			if (this.row == -1)
				return Node.GetAnchor(anchor);
			else
			{
				PointF ptRelEnd = this.RelativePosition;
				// A row can be left only by its left or right side: left and top anchors map to X
				// 0, all others to X 100, always at mid-height. This overwrites RelativePosition.
				if (anchor == AnchorPosition.LeftCenter || anchor == AnchorPosition.TopCenter)
					ptRelEnd.X = 0;
				else
					ptRelEnd.X = 100;

				ptRelEnd.Y = 50;

				this.RelativePosition = ptRelEnd;

				return this.GetEndPoint();
			}
		}

		public override bool CalculateIntersections()
		{
			if (this.row == -1)
				return base.CalculateIntersections();
			else
			{
				// True only if no anchor pattern is assigned:
				if (this.TableNode.RowAnchorPattern != null)
					return false;

				foreach (TableNode.Row tableRow in this.TableNode.Rows)
				{
					if (tableRow.AnchorPattern != null)
						return false;
				}

				return true;
			}
		}

		public override PointF NearestAnchorPoint(PointF point, ref int idx)
		{
			return this.TableNode.NearestAnchorPoint(this.row, point, Link, Incoming, ref idx);
		}

		protected internal override PointF GetNearestBorderPoint(PointF point)
		{
			if (this.row == -1)
				return base.GetNearestBorderPoint(point);

			RectangleF cell = this.TableNode.GetRowRect(this.row);
			float centerX = cell.X + cell.Width / 2;
			float centerY = cell.Y + cell.Height / 2;

			// Row links snap to the middle of the nearer vertical side of the row; a point exactly
			// on the center goes to the left side.
			if (point.X > centerX)
				return new PointF(cell.Right, centerY);

			return new PointF(cell.Left, centerY);
		}

		public override PointF GetAnchorPos(int anchorIdx)
		{
			if (this.row == -1)
			{

				RectangleF r = GetNodeRect(false);

				if (Node.AnchorPattern != null)
				{
					AnchorPoint ap = Node.AnchorPattern.Points[anchorIdx];
					return (ap.GetPosition(r));

				}
				else
				{
					return this.GetInitialPoint();
				}
			}
			else
			{
				AnchorPattern pattern = this.TableNode.GetRowAnchorPattern(this.row);
				RectangleF r = this.TableNode.GetRowRect(this.row);

				// We check for a pattern for all objects' connections:
				if (pattern != null)
				{
					AnchorPoint ap = pattern.Points[anchorIdx];

					// Check for cell anchor:
					if (ap.Column >= 0 && ap.Column <= this.TableNode.ColumnCount - 1)
					{
						RectangleF cellRect = this.TableNode.GetCellRect(this.row, ap.Column);
						return ap.GetPosition(cellRect);
					}
					else
						return ap.GetPosition(r);
				}
				else
				{
					return this.GetInitialPoint();
				}
			}
		}

		public override bool GetAnchorPos(int anchorIdx, ref PointF point)
		{
			if (this.row == -1)
				return base.GetAnchorPos(anchorIdx, ref point);

			AnchorPattern pattern = this.TableNode.GetRowAnchorPattern(this.row);

			// Returns false for an index outside the pattern, leaving point unchanged.
			if (pattern != null && anchorIdx >= 0 && anchorIdx < pattern.Points.Count)
			{
				AnchorPoint ap = pattern.Points[anchorIdx];
				RectangleF r = (ap.Column == -1) ? this.TableNode.GetRowRect(this.row) : this.TableNode.GetSpannedCellRect(this.row, ap.Column);

				point = ap.GetPosition(r);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Gets the table node that the connection point is attached to.
		/// </summary>
		public TableNode TableNode
		{
			get
			{
				// Null when the point is not attached to a TableNode.
				return Node as TableNode;
			}
		}

		/// <summary>
		/// Gets or sets the index of the row that the connection point
		/// uses for anchoring. If the anchor point is attached to the
		/// whole node this property value is -1.
		/// </summary>
		public override int Row
		{
			get { return this.row; }

			protected internal set { this.row = value; }
		}

		internal override object Element
		{
			get
			{
				// Yields the row object for a row attachment, and null for the whole table.
				return this.row > -1 ? this.TableNode.Rows[this.row] : null;
			}
		}
	}
}
