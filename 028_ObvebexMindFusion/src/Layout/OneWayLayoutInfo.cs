using System.Drawing;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Holds the heierarchical one way layout's parameters.
	/// </summary>
	[Access(AccessType.Public)]
	internal class OneWayLayoutInfo
	{
		private SizeF margins;
		private bool roundedLinks;
		private Orientation orientation;
		private float nodeDistance;

		/// <summary>
		/// Creates an instance with default values.
		/// </summary>
		public OneWayLayoutInfo()
		{
			// Width and height hold the horizontal and vertical margin.
			margins = new SizeF (5, 5);
			roundedLinks = false;
			orientation = Orientation.Vertical;
			nodeDistance = 20f;
		}

		/// <summary>
		/// Gets or sets the margins to be left between nodes after layout completes.
		/// </summary>
		public SizeF Margins
		{
			get
			{
				return margins;
			}
			set
			{
				margins = value;
			}
		}

		/// <summary>
		/// Gets or sets whether links should be drawn rounded.
		/// </summary>
		public bool RoundedLinks
		{
			get
			{
				return roundedLinks;
			}
			set
			{
				roundedLinks = value;
			}
		}

		/// <summary>
		/// Gets or sets the layout direction.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		/// <summary>
		/// Spacing between nodes, defaulting to 20; the setter stores any value without a range
		/// check.
		/// </summary>
		public float NodeDistance
		{
			get
			{
				return nodeDistance;
			}
			set
			{
				nodeDistance = value;
			}
		}
	}
}
