using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the shape events.
	/// </summary>
	public class ShapeEventArgs : EventArgs
	{
		#region Fields

		private Shape shapeTemplate;
		/// <summary>
		/// -1 when the caller has no index, as set by the single-argument constructor.
		/// </summary>
		private int index;
		/// <summary>
		/// Null unless a rename supplies the previous name.
		/// </summary>
		private string oldName;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeEventArgs"/> class.
		/// </summary>
		/// <param name="shapeTemplate">The shape being added/renamed.</param>
		/// <param name="index">The shape index.</param>
		/// <param name="oldName">The old shape name.</param>
		public ShapeEventArgs(Shape shapeTemplate, int index, string oldName)
		{
			this.shapeTemplate = shapeTemplate;
			this.index = index;
			this.oldName = oldName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeEventArgs"/> class.
		/// </summary>
		/// <param name="shapeTemplate">The shape being added.</param>
		/// <param name="index">The shape index.</param>
		public ShapeEventArgs(Shape shapeTemplate, int index)
			: this(shapeTemplate, index, null)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeEventArgs"/> class.
		/// </summary>
		/// <param name="shapeTemplate">The shape being added.</param>
		public ShapeEventArgs(Shape shapeTemplate)
			: this(shapeTemplate, -1)
		{
		}

		/// <summary>
		/// Returns a string that represents the ShapeEventArgs instance.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// Throws if Shape is null, since Id is read with no null check; a null oldName prints
			// as empty text.
			return this.GetType().Name + ": " + shapeTemplate.Id + " " + index.ToString()
				+ " " + oldName;
		}

		/// <summary>
		/// Gets or sets the shape.
		/// </summary>
		public Shape Shape
		{
			get { return shapeTemplate; }
			set { shapeTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the shape index.
		/// </summary>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// Gets or sets the old shape's name.
		/// </summary>
		public string OldName
		{
			get { return oldName; }
			set { oldName = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of an unknown shape.
		/// </summary>
		public string UnknownId { get; set; }
	}
}
