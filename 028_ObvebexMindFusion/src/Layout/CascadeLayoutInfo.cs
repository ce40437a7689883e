namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Contains parameters, controlling the cascade layout.
	/// </summary>
	[AccessAttribute(AccessType.Public)]
	internal class CascadeLayoutInfo
	{
		/// <summary>
		/// By default the cascade is vertical, Padding is 15 and UnitsPerMillimeter is 1.
		/// </summary>
		public CascadeLayoutInfo()
		{
			orientation = Orientation.Vertical;
			padding = 15;
			unitsPerMillimeter = 1f;
		}

		/// <summary>
		/// Gets the layout orientation. The graph is either arranged in a horizontal or vertical cascade.
		/// </summary>
		public Orientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		/// <summary>
		/// Gets the distance between elements in the same column/row.
		/// </summary>
		public float Padding
		{
			get { return padding; }
			set{ padding = value; }
		}

		/// <summary>
		/// Gets the number of the document units per millimeter. 
		/// </summary>
		public float UnitsPerMillimeter
		{
			// This is the unit step that CascadeLayout uses to offset link bends from the node
			// sides.
			get { return unitsPerMillimeter; }
			set { unitsPerMillimeter = value; }
		}

		private Orientation orientation;
		private float padding;
		private float unitsPerMillimeter;
	}
}
