using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Represents a structure which contains information for special areas - rectangles and centers of the shapes.
	/// An obstacle contains a place, where the elements are allready arranged, and its empty parts - empty spaces into it
	/// </summary>
	internal class Obstacle
	{
		/// <summary>
		/// Bounds is the area already occupied. EmptySpace is the free region it was placed into.
		/// </summary>
		private RectangleF obstacle;
		private RectangleF emptySpace;

		/// <summary>
		/// Initialize new instance of the Obstacle class
		/// </summary>
		public Obstacle()
		{
			emptySpace = RectangleF.Empty;
			obstacle = RectangleF.Empty;
		}
		/// <summary>
		/// Calculates the set of smaller empty spaces againts given obstacle
		/// </summary>
		/// <returns>Empty ArayList, if every space is covered by bounds
		/// </returns>
		public ArrayList RecalculEmptySpaces()
		{
			ArrayList emptySpaces = new ArrayList();

			// calculate new empty spaces if they still exist
			var rightEmptySpace = new RectangleF(Bounds.Right, EmptySpace.Y,
													Math.Max(0.01f, Math.Abs(EmptySpace.Right - Bounds.Right)), EmptySpace.Height);
			// The 0.01 threshold drops strips that are too thin to matter. Because of it, touching
			// edges produce no strip.
			if (rightEmptySpace.Width > 0.01f)
				emptySpaces.Add(rightEmptySpace);
			
			// This builds the strip below Bounds, spanning the full width. It overlaps the right
			// and left strips at the corners.
			var bottomEmptySpace = new RectangleF(EmptySpace.X, Bounds.Bottom, EmptySpace.Width, Math.Max(0.01f, Math.Abs(EmptySpace.Bottom - Bounds.Bottom)));
			if (bottomEmptySpace.Height > 0.01f)
				emptySpaces.Add(bottomEmptySpace);

			// This builds the strip left of Bounds, measured from the left edge of the empty
			// space.
			var leftEmptySpace = new RectangleF(EmptySpace.X, EmptySpace.Y,
													Math.Max(0.01f, Math.Abs(Bounds.Left - EmptySpace.X)), EmptySpace.Height);
			if (leftEmptySpace.Width > 0.01f)
				emptySpaces.Add(leftEmptySpace);

			// This builds the strip above Bounds. Strips are added in the order right, bottom,
			// left, top, which callers see in the list order.
			var topEmptySpace = new RectangleF(EmptySpace.X, EmptySpace.Y,
												EmptySpace.Width, Math.Max(0.01f, Math.Abs(Bounds.Top - EmptySpace.Y)));
			if (topEmptySpace.Height > 0.01f)
				emptySpaces.Add(topEmptySpace);

			return emptySpaces;
		}

		/// <summary>
		/// Rectangle structure representing the area of the obstacle
		/// </summary>
		public RectangleF Bounds
		{
			get { return obstacle; }
			set { obstacle = value; }
		}
		/// <summary>
		/// Rectangle structure representing free space into the obstacle
		/// </summary>
		public RectangleF EmptySpace
		{
			get { return emptySpace; }
			set { emptySpace = value; }
		}
	}
}
