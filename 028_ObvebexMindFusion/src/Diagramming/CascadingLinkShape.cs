/*
 * Edits the control points of a link drawn as a cascade of alternating horizontal and vertical
 * segments. CascadeStartHorizontal tells whether the first segment is horizontal, and the parity
 * of a point's index fixes the axis of every later segment. Drags go through
 * AllowInnerPointModification and UpdateRelatedPoints, which may flip the orientation, insert or
 * remove a point next to an end, or rotate the inner points, then realign the moved point's
 * neighbours with AlignCascadingSegments. Whole-link layout goes through ArrangePointsEvenly and
 * ArrangePrpSegments, which spread the inner points in equal steps between the end points.
 * Splitting and merging segments add or remove points in pairs so the alternation is kept, and
 * they notify a subordinate group when there is one.
 */
using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides methods for editing link points when 
	/// link is <see cref="LinkStyle.Cascading"/>.
	/// </summary>
	class CascadingLinkShape : LinkShapeBase
	{
		/// <inheritdoc/>
		public override bool AllowInnerPointModification(DiagramLink link, int handleIndex)
		{
			PointCollection points = link.ControlPoints;

			// test for link last  cascading segment end points
			if ((handleIndex == 1) || (handleIndex == points.Count - 2))
			{
				// creates another control points instance to simulate the move 
				// of the Nth point, where the N is handleIndex
				int adjustedIndex = handleIndex;
				// PointF is a struct, so p1 and p2 are copies of the neighbours and the changes
				// below only simulate the move without touching the link.
				PointF p1 = points[adjustedIndex - 1];
				PointF p2 = points[adjustedIndex + 1];

				// it is necessary to first modify virtually the neighbours of
				// the point to be moved, so the first segment will remain 
				// parallel to its direction
				bool hResult = link.CascadeStartHorizontal;
				// With a horizontal start, an odd index ends a horizontal segment, so the previous
				// point shares the handle's Y and the next point its X; the other branch mirrors
				// this.
				if (((hResult) && (adjustedIndex % 2 > 0)) || ((!hResult) && (adjustedIndex % 2 == 0)))
				{
					p1.Y = points[adjustedIndex].Y;
					p2.X = points[adjustedIndex].X;
				}
				else
				{
					p1.X = points[adjustedIndex].X;
					p2.Y = points[adjustedIndex].Y;
				}

				// test for allow modification of the link anchor point(s)
				if (handleIndex == 1 && !p1.Equals(points[0]))
					if (!link.OriginConnection.CanMoveLink(p1))
						return false;

				// As with the origin check above, the destination connection is asked only when
				// the simulated neighbour differs from the current end point.
				if (handleIndex == points.Count - 2 && !p2.Equals(points[points.Count - 1]))
					if (!link.DestinationConnection.CanMoveLink(p2))
						return false;
			}

			// Handles other than the two next to an end point are allowed.
			return true;
		}

		/// <inheritdoc/>
		public override void UpdateRelatedPoints(DiagramLink link, int handleIndex,
				PointF current, InteractionState ist)
		{
			PointCollection points = link.ControlPoints;

			int adjustedIndex = handleIndex;
			// start and end hold the horizontal and vertical distance from origin to destination,
			// not positions; e.g. origin (0,0) and destination (10,50) give 10 and 50, which with
			// a horizontal start fail the test below, so dragging an end point flips the cascade
			// to vertical and respreads every inner point.
			float start = points[points.Count - 1].X - points[0].X;
			float end = points[points.Count - 1].Y - points[0].Y;

			// following test handles the case of cascading link with both
			// end points in the same orientation (both vertical or both horizontal)
			if (link.CascadeOrientation == Orientation.Auto && (adjustedIndex == 0 || adjustedIndex == points.Count - 1) &&
			    ((link.CascadeStartHorizontal && Math.Abs(start) < Math.Abs(end)) || (!link.CascadeStartHorizontal && Math.Abs(start) > Math.Abs(end))))
			{
				// correct next the cascading orientation
				link.CascadeStartHorizontal = Math.Abs(start) > Math.Abs(end);

				// re-arrange the segments (by splitting neighbour midpoints)
				ArrangePrpSegments(link, start, end);
			}
			else
			{
				// test for dragging of the first segment's end points
				float deltaX = current.X - ist.StartPoint.X;
				// deltaX and deltaY are the drag distance since the interaction began; only their
				// sign matters in the split tests.
				float deltaY = current.Y - ist.StartPoint.Y;
				if (link.CascadeOrientation == Orientation.Auto)
				{
					bool splitIsNeeded = false;

					if (adjustedIndex == 1)
					{
						float prevX = points[2].X - points[1].X;
						float prevY = points[2].Y - points[1].Y;

						float newX = current.X - points[0].X;
						float newY = current.Y - points[0].Y;

						// A split is wanted when the pointer, seen from the origin, lies more
						// across the first segment's axis than along it and the drag runs the same
						// way as the next segment; e.g. horizontal start, current 5 right and 40
						// below the origin, point 2 below point 1 and a downward drag.
						splitIsNeeded = link.CascadeStartHorizontal
							? Math.Abs(newY) > Math.Abs(newX) && deltaY * prevY > 0
							: Math.Abs(newX) > Math.Abs(newY) && deltaX * prevX > 0;

					}
					else if (adjustedIndex == points.Count - 2)
					{
						// The mirror test at the destination end measures from the last point and
						// uses CascadeEndHorizontal.
						float prevX = points[points.Count - 3].X - points[points.Count - 2].X;
						float prevY = points[points.Count - 3].Y - points[points.Count - 2].Y;

						float newX = current.X - points[points.Count - 1].X;
						float newY = current.Y - points[points.Count - 1].Y;

						splitIsNeeded = link.CascadeEndHorizontal
							? Math.Abs(newY) > Math.Abs(newX) && deltaY * prevY > 0
							: Math.Abs(newX) > Math.Abs(newY) && deltaX * prevX > 0;
					}

					// End points aligned on one axis never trigger a split, which also keeps the
					// divisions by start and end further down off zero divisors.
					if (start == 0 || end == 0)
						splitIsNeeded = false;

					// apply split operation
					if (splitIsNeeded)
					{
						if (link.Parent.AllowSplitLinks)
						{
							AdjustmentHandle index;
							// splitToChangeOrient is toggled after each split, so successive
							// splits alternate between inserting a point next to the end and
							// removing one.
							if (ist.splitToChangeOrient)
							{
								if (adjustedIndex == 1)
								{
									link.CascadeStartHorizontal = !link.CascadeStartHorizontal;
									// Point 2 is copied into slot 1 before current is inserted
									// ahead of it, so the link gains one point, the dragged handle
									// keeps index 1 and the first segment's axis flips with the
									// flag.
									points[1] = points[2];
									points.Insert(1, current);
								}
								else if (adjustedIndex == points.Count - 2)
								{
									// At the destination end the start orientation stays; the
									// inserted current lands one slot right of the old handle, so
									// the index and the interaction's handle both advance.
									points[points.Count - 2] = points[points.Count - 3];
									points.Insert(points.Count - 1, current);

									adjustedIndex++;
									handleIndex++;
									link.modifyHandle = index = ist.AdjustmentHandle.Next();
									ist.SetHandleIndex(index);
								}
							}
							else
							{
								if (adjustedIndex == 1)
								{
									link.CascadeStartHorizontal = !link.CascadeStartHorizontal;
									// Removing point 1 drops one segment at the start, so the
									// first segment's axis flips.
									points.RemoveAt(1);
								}
								else if (adjustedIndex == points.Count - 2)
								{
									// The handle's own point is removed, so the handle moves to
									// the previous point and the indices step back by one.
									points.RemoveAt(points.Count - 2);

									adjustedIndex--;
									handleIndex--;
									link.modifyHandle = index = ist.AdjustmentHandle.Previous();
									ist.SetHandleIndex(index);
								}
							}

							ist.splitToChangeOrient = !ist.splitToChangeOrient;
						}
						else
						{
							// if link cannot be split, reorient all its points alternatively
							link.CascadeStartHorizontal = !link.CascadeStartHorizontal;
							// Without splitting, each inner point is expressed as a percentage of
							// the origin-to-destination distance on both axes and the two
							// percentages are swapped; e.g. origin (0,0), destination (100,50),
							// point (100,0) gives 100% and 0% and becomes (0,50).
							PointF newOrigin = points[0];
							for (int i = 1; i < points.Count - 1; i++)
							{
								PointF pt = points[i];

								// remember this point's percental position relative to old origin
								pt.X = (pt.X - newOrigin.X) / start * 100;
								pt.Y = (pt.Y - newOrigin.Y) / end * 100;

								// transpose point relative to new origin
								points[i] = new PointF(newOrigin.X + pt.Y * start / 100,
													   newOrigin.Y + pt.X * end / 100);
							}

							// move the handle

							points[adjustedIndex] = current;

						}
					}
				}

				// realign points
				AlignCascadingSegments(link, adjustedIndex);
			}
		}

		/// <inheritdoc/>
		public override void UpdateRelatedToEndPoints(DiagramLink link)
		{
			UpdateRelatedToEndPoints(link, link.CascadeStartHorizontal);
		}

		/// <summary>
		/// Re-snaps the point after the origin and the point before the destination so the first
		/// and last segments stay axis-aligned after an end point moves; a link with fewer than
		/// three points has no inner point and is left as is.
		/// </summary>
		internal static void UpdateRelatedToEndPoints(DiagramLink link, bool cascadeStartHorizontal)
		{
			PointCollection points = link.Points;
			int pointsCount = points.Count;

			if (pointsCount < 3)
				return;

			float x1 = points[1].X, y1 = points[1].Y;
			float x2 = points[pointsCount - 2].X, y2 = points[pointsCount - 2].Y;

			if (cascadeStartHorizontal)
				y1 = points[0].Y;
			else
				x1 = points[0].X;
			// An odd point count means an even segment count, so the last segment runs across the
			// first one's axis: with a horizontal start it is vertical and the point before the
			// destination takes its X.
			if ((pointsCount % 2) != 0)
			{
				if (cascadeStartHorizontal)
					x2 = points[pointsCount - 1].X;
				else
					y2 = points[pointsCount - 1].Y;
			}
			else
			{
				if (cascadeStartHorizontal)
					y2 = points[pointsCount - 1].Y;
				else
					x2 = points[pointsCount - 1].X;
			}

			// Two segments have one inner point, placed at the corner; e.g. horizontal start,
			// origin (0,0), destination (30,20) gives (30,0).
			if (link.SegmentCount == 2)
			{
				float x = cascadeStartHorizontal ? x2 : x1;
				float y = cascadeStartHorizontal ? y1 : y2;

				points[1] = new PointF(x, y);
			}
			else if (link.SegmentCount == 3)
			{
				// With three segments both inner points share one coordinate taken from point 1,
				// keeping the middle segment straight.
				points[1] = new PointF(x1, y1);
				if (cascadeStartHorizontal)
					points[pointsCount - 2] = new PointF(x1, y2);
				else
					points[pointsCount - 2] = new PointF(x2, y1);
			}
			else
			{
				points[1] = new PointF(x1, y1);
				points[pointsCount - 2] = new PointF(x2, y2);
			}
		}

		/// <inheritdoc/>
		public override bool MergeLinkSegments(DiagramLink link, int handleIndex)
		{
			// More than three segments are required so at least two remain after two points are
			// removed.
			if (link.SegmentCount > 3)
			{
				PointCollection points = link.Points;

				PointF p1 = points[handleIndex - 1];
				PointF p2 = points[handleIndex];
				PointF p3 = points[handleIndex + 1];

				int remove = -1;
				// If both neighbours merge with the handle, the second test wins and the pair
				// starting at the handle is removed.
				if ((handleIndex > 1) && link.Parent.MergePoints(p1, p2))
					remove = handleIndex - 1;
				if ((handleIndex < points.Count - 2) && link.Parent.MergePoints(p3, p2))
					remove = handleIndex;
				if (remove != -1)
				{
					// Removing two consecutive points keeps the count's parity, so the alternation
					// of the remaining segments holds; the second call removes the point that slid
					// into the same slot.
					points.RemoveAt(remove);
					points.RemoveAt(remove);
					// The point now at remove is realigned with its neighbours before the segments
					// next to the end points are re-snapped.
					AlignCascadingSegments(link, remove);
					UpdateRelatedToEndPoints(link);

					if (link.SubordinateGroup != null)
						link.SubordinateGroup.OnSplitLink(false, remove, 2);

					return true;
				}
			}
			return false;
		}

		/// <inheritdoc/>
		public override int SplitLinkSegment(DiagramLink link, int segment, PointF point)
		{
			PointCollection points = link.Points;
			PointF pt1 = points[segment];
			PointF pt2 = points[segment + 1];
			// The incoming point is overwritten with the segment's midpoint and inserted twice,
			// adding two segments and keeping the alternation; e.g. segment 0 from (0,0) to (10,0)
			// gets (5,0) at indices 1 and 2, and 2 is returned.
			point.X = (pt1.X + pt2.X) / 2;
			point.Y = (pt1.Y + pt2.Y) / 2;

			int handle = segment + 1;
			points.Insert(handle, point);
			handle++;
			points.Insert(handle, point);

			// notify group if link is group member
			if (link.SubordinateGroup != null)
				link.SubordinateGroup.OnSplitLink(true, segment + 1, 2);

			return handle;
		}

		/// <inheritdoc/>
		public override bool ShouldResetForSelfLoop(DiagramLink link)
		{
			// Links with fewer than three segments ask for their self-loop points to be reset.
			return (link.SegmentCount < 3);
		}

		/// <inheritdoc/>
		public override void ResetSelfLoopPoints(DiagramLink link, bool allowChangeSegments)
		{
			PointCollection points = link.Points;

			// need an odd number of segments
			if (allowChangeSegments && (points.Count % 2 == 1))
				link.SetSegments(3);

			// height holds the node's width; the loop is lifted a third of that width above the
			// end points.
			RectangleF bounds = link.OriginConnection.GetNodeRect(true);
			float height = bounds.Width;

			// top center
			points[0] = link.OriginConnection.Node.GetTopIntr(1f / 3);
			points[points.Count - 1] = link.OriginConnection.Node.GetTopIntr(2f / 3);

			// Inner points are filled from both ends inward, the first half above the origin and
			// the second half above the destination; e.g. four points give origin, above origin,
			// above destination, destination.
			for (int i = 0; i < points.Count / 2 - 1; i++)
			{
				// a third of the node's width above the node's top
				points[1 + i] = new PointF(points[0].X, points[0].Y - height / 3);
				points[points.Count - 2 - i] = new PointF(points[points.Count - 1].X, points[0].Y - height / 3);
			}

			// With an odd count the leftover middle point joins the top row above the destination.
			if (points.Count % 2 == 1)
			{
				points[points.Count / 2] = new PointF(points[points.Count - 1].X, points[0].Y - height / 3);
			}

			// The first segment rises from the origin, so the cascade starts vertical.
			link.CascadeStartHorizontal = false;
		}

		/// <inheritdoc/>
		public override void ArrangePointsEvenly(DiagramLink link, Anchoring keepAnchorsPos)
		{
			PointCollection points = link.Points;

			// if keep anchors is not specified, update them as well
			bool updateOrigin = (keepAnchorsPos == Anchoring.Ignore) || (link.OriginAnchor == -1);
			if (updateOrigin)
				points[0] = link.OriginConnection.GetInitialPoint();
			bool updateDest = (keepAnchorsPos == Anchoring.Ignore) || (link.DestinationAnchor == -1);
			if (updateDest)
				points[points.Count - 1] = link.DestinationConnection.GetInitialPoint();

			// if link may be not vertical, but cascade direction were specified
			// or it were sure to apply
			if (link.CascadeOrientation == Orientation.Auto)
				link.CascadeStartHorizontal =
					Math.Abs(points[0].X - points[points.Count - 1].X) >
					Math.Abs(points[0].Y - points[points.Count - 1].Y);
			else if (link.CascadeOrientation == Orientation.Horizontal)
				link.CascadeStartHorizontal = true;
			else
				link.CascadeStartHorizontal = false;

			// keep the anchors relative to each other and their nodes
			if (!link.OriginConnection.NodesIntersect(link.DestinationConnection))
			{
				// compute requested nodes
				RectangleF originBounds = link.OriginConnection.Node.GetBounds();
				RectangleF destinationBounds = link.DestinationConnection.Node.GetBounds();

				// compute offset to distance nodes
				float offset = (originBounds.Width + originBounds.Height + destinationBounds.Width + destinationBounds.Height) * 2;

				// compute four intersection points of the origin node with the link
				PointF originW = points[0];
				// The offset is twice the sum of both nodes' widths and heights, putting each
				// probe point far from the end point in its direction before GetIntersection is
				// applied to the segment between them.
				originW.X -= offset;
				PointF originN = points[0];
				originN.Y -= offset;
				PointF originE = points[0];
				originE.X += offset;
				PointF originS = points[0];
				originS.Y += offset;

				// compute four intersection points of the destination node with the link
				PointF destinationW = points[points.Count - 1];
				destinationW.X -= offset;
				PointF destinationN = points[points.Count - 1];
				destinationN.Y -= offset;
				PointF destinationE = points[points.Count - 1];
				destinationE.X += offset;
				PointF destinationS = points[points.Count - 1];
				destinationS.Y += offset;

				// compute intersection points
				ConnectionPoint origin = link.OriginConnection;
				ConnectionPoint destination = link.DestinationConnection;
				originW = origin.GetIntersection(points[0], originW);
				originN = origin.GetIntersection(points[0], originN);
				originE = origin.GetIntersection(points[0], originE);
				originS = origin.GetIntersection(points[0], originS);
				destinationW = destination.GetIntersection(points[points.Count - 1], destinationW);
				destinationN = destination.GetIntersection(points[points.Count - 1], destinationN);
				destinationE = destination.GetIntersection(points[points.Count - 1], destinationE);
				destinationS = destination.GetIntersection(points[points.Count - 1], destinationS);

				// An even point count means an odd segment count, so the last segment runs along
				// the same axis as the first.
				bool isOdd = points.Count % 2 == 1;

				if (updateOrigin)
				{
					// The branches pick the origin side facing the destination along the first
					// segment's axis; e.g. horizontal start with the destination to the right uses
					// the east point.
					if (link.CascadeStartHorizontal && !isOdd)
						points[0] = originE.X < destinationW.X ? originE : originW;
					else if (link.CascadeStartHorizontal & isOdd)
						points[0] = originW.X > destinationE.X ? originW : originE;
					else if (!link.CascadeStartHorizontal && !isOdd)
						points[0] = originS.Y < destinationN.Y ? originS : originN;
					else
						points[0] = originN.Y > destinationS.Y ? originN : originS;
				}
				if (updateDest)
				{
					// The destination side is chosen along the last segment's axis, facing the
					// origin.
					if (link.CascadeStartHorizontal && !isOdd)
						points[points.Count - 1] = originE.X < destinationW.X ? destinationW : destinationE;
					else if (link.CascadeStartHorizontal & isOdd)
						points[points.Count - 1] = originW.Y < destinationN.Y ? destinationN : destinationS;
					else if (!link.CascadeStartHorizontal && !isOdd)
						points[points.Count - 1] = originS.Y < destinationN.Y ? destinationN : destinationS;
					else
						points[points.Count - 1] = originN.X < destinationW.X ? destinationW : destinationE;
				}
			}

			// arrange the segments between the end points
			float dx = points[points.Count - 1].X - points[0].X;
			// The inner points are then respread between the final end points.
			float dy = points[points.Count - 1].Y - points[0].Y;

			ArrangePrpSegments(link, dx, dy);
		}

		/// <inheritdoc/>
		public override void ArrangePointsEvenly(DiagramLink link, PointF newEndPoint)
		{
			PointCollection points = link.Points;
			points[points.Count - 1] = newEndPoint;

			float dx = newEndPoint.X - points[0].X;
			float dy = newEndPoint.Y - points[0].Y;

			// Auto orientation starts along the axis with the larger distance; equal distances
			// start vertical.
			if (link.CascadeOrientation == Orientation.Auto)
				link.CascadeStartHorizontal = Math.Abs(dx) > Math.Abs(dy);
			else if (link.CascadeOrientation == Orientation.Horizontal)
				link.CascadeStartHorizontal = true;
			else
				link.CascadeStartHorizontal = false;

			ArrangePrpSegments(link, dx, dy);
		}

		/// <summary>
		/// Moves the neighbours of point h onto its axes so both segments meeting at h stay
		/// axis-aligned; when a neighbour is an end point, h first takes that end point's
		/// coordinate, so the end point itself keeps its place.
		/// </summary>
		private void AlignCascadingSegments(DiagramLink link, int h)
		{
			int low = h - 1;
			int high = h + 1;

			PointCollection points = link.Points;
			// This branch is for h ending a horizontal segment: h-1 takes h's Y and h+1 takes h's
			// X.
			if (((link.CascadeStartHorizontal) && (h % 2 != 0)) || ((!link.CascadeStartHorizontal) && (h % 2 == 0)))
			{
				if (low == 0)
					points[h] = new PointF(points[h].X, points[low].Y);
				if (high == points.Count - 1)
					points[h] = new PointF(points[high].X, points[h].Y);
				// The range checks skip a neighbour past either end, such as h-1 when h is 0.
				if (low >= 0 && low < points.Count)
					points[low] = new PointF(points[low].X, points[h].Y);
				if (high >= 0 && high < points.Count)
					points[high] = new PointF(points[h].X, points[high].Y);
			}
			else
			{
				if (low == 0)
					points[h] = new PointF(points[low].X, points[h].Y);
				if (high == points.Count - 1)
					points[h] = new PointF(points[h].X, points[high].Y);
				if (low >= 0 && low < points.Count)
					points[low] = new PointF(points[h].X, points[low].Y);
				if (high >= 0 && high < points.Count)
					points[high] = new PointF(points[high].X, points[h].Y);
			}
		}

		/// <summary>
		/// Places inner points in steps from the origin: odd indices move along the first segment's
		/// axis by dx over cnt/2 segments, even indices across it by dy over (cnt-1)/2 segments,
		/// both counts by integer division; e.g. horizontal start, cnt 4, dx 90, dy 40 from (0,0)
		/// gives (45,0) then (45,40).
		/// </summary>
		private void ArrangePrpSegments(DiagramLink link, float dx, float dy)
		{
			float stepx, stepy;

			PointCollection points = link.Points;
			int cnt = points.Count;
			int i;
			for (i = 1; i < cnt - 1; i++)
			{
				if (link.CascadeStartHorizontal)
				{
					if ((i % 2) != 0)
					{
						stepx = dx / (cnt / 2);
						stepy = 0;
					}
					else
					{
						stepx = 0;
						stepy = dy / ((cnt - 1) / 2);
					}
				}
				else
				{
					if ((i % 2) != 0)
					{
						stepx = 0;
						stepy = dy / (cnt / 2);
					}
					else
					{
						stepx = dx / ((cnt - 1) / 2);
						stepy = 0;
					}
				}

				points[i] = new PointF(points[i - 1].X + stepx, points[i - 1].Y + stepy);
			}
			// i steps back to the last inner index, and that point is snapped to the destination's
			// X or Y so the last segment reaches the end point along its own axis.
			i--;
			if (((link.CascadeStartHorizontal) && (i % 2 != 0)) || ((!link.CascadeStartHorizontal) && (i % 2 == 0)))
				points[cnt - 2] = new PointF(points[cnt - 1].X, points[cnt - 2].Y);
			else
				points[cnt - 2] = new PointF(points[cnt - 2].X, points[cnt - 1].Y);
		}

		/// <summary>
		/// Initializes static instance of the <see cref="CascadingLinkShape"/> class.
		/// </summary>
		public static CascadingLinkShape Instance = new CascadingLinkShape();
	}
}
