namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Encapsulates statistic in a Simulated Annealing algorithm.
	/// </summary>
	public class AnnealLayoutStatistics
	{
		/// <summary>
		/// Every figure stays zero until a setter assigns it.
		/// </summary>
		private double distributionCost;
		private double boundaryCost;
		private double edgeLengthsCost;
		private double edgeCrossingsCost;
		private double nodeEdgeDistance;
		/// <summary>
		/// The only integer figure: a count of crossings rather than a weighted cost.
		/// </summary>
		private int edgeCrossingsFound;


		/// <summary>
		/// Writes each figure on its own line, in declaration order, with every line ending in CR
		/// LF, including the last. Numbers are formatted with the current culture, so decimal
		/// separators vary between machines.
		/// </summary>
		public override string ToString()
		{
			string result = "";
				result += "DistributionCost: " + this.DistributionCost.ToString() + "\r\n";
				result += "BoundaryCost: " + this.BoundaryCost.ToString() + "\r\n";
				result += "EdgeLengthsCost: " + this.EdgeLengthsCost.ToString() + "\r\n";
				result += "EdgeCrossingsCost: " + this.EdgeCrossingsCost.ToString() + "\r\n";
				result += "NodeEdgeDistance: " + this.NodeEdgeDistance.ToString() + "\r\n";
				result += "EdgeCrossingsFound: " + this.EdgeCrossingsFound.ToString() + "\r\n";
			
			return result;
		}


		/// <summary>
		/// Gets or sets the node distribution cost.
		/// </summary>
		public double DistributionCost
		{
			get { return distributionCost; }
			set { distributionCost = value; }
		}

		/// <summary>
		/// Gets or sets the scene's boundaries cost.
		/// </summary>
		public double BoundaryCost
		{
			get { return boundaryCost; }
			set { boundaryCost = value; }
		}

		/// <summary>
		/// Gets or sets the edges length cost.
		/// </summary>
		public double EdgeLengthsCost
		{
			get { return edgeLengthsCost; }
			set { edgeLengthsCost = value; }
		}

		/// <summary>
		/// Gets or sets the edge crossings cost.
		/// </summary>
		public double EdgeCrossingsCost
		{
			get { return edgeCrossingsCost; }
			set { edgeCrossingsCost = value; }
		}

		/// <summary>
		/// Gets or sets the node edge distance.
		/// </summary>
		public double NodeEdgeDistance
		{
			get { return nodeEdgeDistance; }
			set { nodeEdgeDistance = value; }
		}

		/// <summary>
		/// Gets or sets the number of edge crossings found.
		/// </summary>
		public int EdgeCrossingsFound
		{
			get { return edgeCrossingsFound; }
			set { edgeCrossingsFound = value; }
		}
	}
}
