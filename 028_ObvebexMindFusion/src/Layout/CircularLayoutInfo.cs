using System.Drawing;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Contains parameters, controlling the circular layout.
	/// </summary>
	[AccessAttribute(AccessType.Public)]
	internal class CircularLayoutInfo
	{
		public CircularLayoutInfo()
		{
			// SiftingRounds is not set here, so it starts at 0.
			margins = new SizeF(5, 5);
			radius = 60;
			autoRadiusFactor = 1;
		}

		/// <summary>
		/// Gets the margins.
		/// </summary>
		public SizeF Margins
		{
			get{ return margins; }
			set{ margins = value; }
		}

		/// <summary>
		/// Gets the radius of the circular arrangement. If you assign 0 to this property, the radius will be chosen
		/// automatically. In this case the AutoRadiusFactor will be applied to the resulting radius.
		/// </summary>
		public float Radius
		{
			// This value is compared to 0 using float.Epsilon, so only a value of about zero
			// selects automatic sizing.
			get { return radius; }
			set { radius = value; }
		}

		/// <summary>
		/// Gets the sifting rounds.
		/// </summary>
		public int SiftingRounds
		{
			get{ return siftingRounds; }
			set{ siftingRounds = value; }
		}

		/// <summary>
		/// Gets the automatic radius multiplicator.
		/// </summary>
		public float AutoRadiusFactor
		{
			// This factor multiplies the sum of node diagonals before it is turned into a radius,
			// so the radius grows in proportion.
			get { return autoRadiusFactor; }
			set { autoRadiusFactor = value; }
		}

		private SizeF margins;
		private float radius;
		private int siftingRounds;
		private float autoRadiusFactor;
	}
}
