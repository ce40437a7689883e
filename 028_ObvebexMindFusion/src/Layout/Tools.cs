/*
 * Maps node rectangles and points onto orientation-relative axes so that layouts can share one
 * code path for both directions. The near, far and center helpers treat breadth as X and length as
 * Y in Vertical orientation, and swap the axes in Horizontal. Nodes are moved by rewriting their
 * Bounds. Link routes are kept as PointList objects in each link's Data, and are created lazily
 * from the link's current points.
 */
using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Utility methods used by orthogonal layouts.
    /// </summary>
    internal static class Tools
    {
		/// <summary>
		/// Middle of the far length edge. For bounds (0,0,40,20), Vertical gives the bottom-center
		/// (20,20) and Horizontal gives the right-middle (40,10).
		/// </summary>
		public static PointF GetLFarCenter(GraphNode node, Orientation o)
		{
			RectangleF rect = node.Bounds;
			if (o == Orientation.Vertical)
				return new PointF(rect.X + rect.Width / 2, rect.Bottom);
			else
				return new PointF(rect.Right, rect.Y + rect.Height / 2);
		}

		/// <summary>
		/// Middle of the near length edge: top-center when Vertical, left-middle when Horizontal.
		/// </summary>
		public static PointF GetLNearCenter(GraphNode node, Orientation o)
		{
			RectangleF rect = node.Bounds;
			if (o == Orientation.Vertical)
				return new PointF(rect.X + rect.Width / 2, rect.Top);
			else
				return new PointF(rect.Left, rect.Y + rect.Height / 2);
		}

		/// <summary>
		/// Middle of the near breadth edge: left-middle when Vertical, top-center when Horizontal.
		/// </summary>
		public static PointF GetBNearCenter(GraphNode node, Orientation o)
		{
			RectangleF rect = node.Bounds;
			if (o == Orientation.Vertical)
				return new PointF(rect.Left, rect.Y + rect.Height / 2);
			else
				return new PointF(rect.X + rect.Width / 2, rect.Top);
		}

		/// <summary>
		/// Middle of the far breadth edge: right-middle when Vertical, bottom-center when
		/// Horizontal.
		/// </summary>
		public static PointF GetBFarCenter(GraphNode node, Orientation o)
		{
			RectangleF rect = node.Bounds;
			if (o == Orientation.Vertical)
				return new PointF(rect.Right, rect.Y + rect.Height / 2);
			else
				return new PointF(rect.X + rect.Width / 2, rect.Bottom);
		}

		public static void MoveNode(GraphNode node, float x, float y)
        {
            RectangleF bounds = node.Bounds;
            // Only the top-left corner changes, so the node keeps its size.
            bounds.X = x;
            bounds.Y = y;
            // RectangleF is a value type, so the edited copy must be assigned back for the move to
            // take effect.
            node.Bounds = bounds;
        }

        public static void SetLinkPoints(GraphLink link, params PointF[] points)
        {
            // Replaces any route already stored in Data.
            link.Data = new PointList(points);
        }

        public static PointList GetLinkPoints(GraphLink link)
        {
            // If Data holds something other than a PointList, the as cast returns null instead of
            // building a list.
            if (link.Data != null)
				return link.Data as PointList;
            else
            {
                PointList pl = new PointList(link.Link.Points);
                // The list is cached so that later calls return this same instance.
                link.Data = pl;
                return pl;
            }
        }

        /// <summary>
        /// Reflects the point across the slope-1 line through origin. For point (5,2) and origin
        /// (1,1), the result is (1+2-1, 1+5-1) = (2,5).
        /// </summary>
        public static PointF Mirror(PointF point, PointF origin)
        {
            return new PointF(
                    origin.X + point.Y - origin.Y,
                    origin.Y + point.X - origin.X);
        }

        public static float GetBreadth(GraphNode node, Orientation o)
        {
            return (o == Orientation.Horizontal) ? node.Bounds.Width : node.Bounds.Height;
        }

		public static float GetBCenter(GraphNode node, Orientation o)
		{
			return GetBCenter(node.Bounds, o);
		}

		public static float GetBCenter(RectangleF rect, Orientation o)
		{
			// Breadth center is the horizontal midpoint when Vertical: bounds (10,0,40,20) give
			// 30.
			if (o == Orientation.Vertical)
				return rect.X + rect.Width / 2;
			else
				return rect.Y + rect.Height / 2;
		}

        public static float GetLength(GraphNode node, Orientation o)
        {
            return (o == Orientation.Horizontal) ? node.Bounds.Height : node.Bounds.Width;
        }

		public static float GetLCenter(GraphNode node, Orientation o)
		{
			return GetLCenter(node.Bounds, o);
		}

		public static float GetLCenter(RectangleF rect, Orientation o)
		{
			if (o == Orientation.Vertical)
				return rect.Y + rect.Height / 2;
			else
				return rect.X + rect.Width / 2;
		}

		public static float GetBNear(GraphNode node, Orientation o)
		{
			return GetBNear(node.Bounds, o);
		}

		public static float GetBFar(GraphNode node, Orientation o)
		{
			return GetBFar(node.Bounds, o);
		}

		public static float GetLNear(GraphNode node, Orientation o)
		{
			return GetLNear(node.Bounds, o);
		}

        public static float GetLFar(GraphNode node, Orientation o)
        {
            return GetLFar(node.Bounds, o);
        }

        public static float GetBNear(RectangleF rect, Orientation o)
		{
			// Near and far edges follow the same axis choice as the centers.
			if (o == Orientation.Vertical)
				return rect.Left;
			else
				return rect.Top;
		}

		public static float GetBFar(RectangleF rect, Orientation o)
		{
			if (o == Orientation.Vertical)
				return rect.Right;
			else
				return rect.Bottom;
		}

		public static float GetLNear(RectangleF rect, Orientation o)
		{
			if (o == Orientation.Vertical)
				return rect.Top;
			else
				return rect.Left;
		}

		public static float GetLFar(RectangleF rect, Orientation o)
		{
			if (o == Orientation.Vertical)
				return rect.Bottom;
			else
				return rect.Right;
		}

		/// <summary>
		/// Gets the breadth of a point.
		/// </summary>
		public static float GetB(PointF point, Orientation o)
		{
			if (o == Orientation.Vertical)
				return point.X;
			else
				return point.Y;
		}

		/// <summary>
		/// Gets the length of a point.
		/// </summary>
		public static float GetL(PointF point, Orientation o)
		{
			if (o == Orientation.Vertical)
				return point.Y;
			else
				return point.X;
		}
    } 
}
