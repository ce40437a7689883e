using System;
using System.Collections.Generic;
using System.IO;

namespace Obvebex.MindFusion.Mapping
{
	/// <summary>
	/// Base class for map shapes.
	/// </summary>
	public abstract class Shape : MapElement
	{
		static Shape()
		{
			// Hit tests accept shapes within three units unless this shared static value is
			// changed, which affects every shape.
			HitTestDistance = 3;
		}

		/// <summary>
		/// Initializes the shape.
		/// </summary>
		protected Shape(int id)
		{
			this.Id = id;
		}

		/// <summary>
		/// Gets the color of the element.
		/// </summary>
		public int Color { get; set; }

		/// <summary>
		/// Clears the shape cache.
		/// </summary>
		protected internal virtual void ClearCache()
		{
		}

		/// <summary>
		/// Gets the center of this shape.
		/// </summary>
		public abstract Point GetCenter();

		/// <summary>
		/// Gets the bounds of this shape.
		/// </summary>
		public abstract Rect GetBoundingBox();

		/// <summary>
		/// Gets or sets max distance of hit test.
		/// </summary>
		public static double HitTestDistance { get; set; }

		/// <summary>
		/// Gets or sets database row associated with this shape.
		/// </summary>
		public Row DatabaseRow { get; set; }

		/// <summary>
		/// Gets or sets pen used to draw the shape.
		/// </summary>
		public MapFeature PenKey { get; set; }

		/// <summary>
		/// Gets or sets order of rendering of shapes when they overlap.
		/// </summary>
		public int ZIndex { get; set; }

		/// <summary>
		/// Gets the size of this element.
		/// </summary>
		public virtual float Size { get { return 0; } }

		/// <summary>
		/// Gets the points of this shape.
		/// </summary>
		public virtual List<Point> GetPoints()
		{
			// Shapes without a point list return null rather than an empty list, so callers must
			// check for null.
			return null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this shape defines
		/// a street.
		/// </summary>
		public bool IsStreetShape { get; set; }

		/// <summary>
		/// Persists element to persistent storage.
		/// </summary>
		public abstract void SaveTo(BinaryWriter writer);

		/// <summary>
		/// Gets element type.
		/// </summary>
		public abstract ShapeType Type { get; }

		/// <summary>
		/// Id of the shape.
		/// </summary>
		public int Id;
	}
}
