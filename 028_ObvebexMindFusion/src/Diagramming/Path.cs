namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// A path between points on the DiagramGraph.
	/// </summary>
	public sealed class Path
	{
		/// <summary>
		/// The three collections are filled once in the constructor and exposed without copying, so
		/// callers share them.
		/// </summary>
		private DiagramNodeCollection nodes;
		private DiagramLinkCollection links;
		private DiagramItemCollection items;

		internal Path(Obvebex.MindFusion.Layout.Path path)
		{
			nodes = new DiagramNodeCollection();
			links = new DiagramLinkCollection();
			items = new DiagramItemCollection();

			// Unwraps the layout wrappers into diagram nodes, keeping the layout path's order.
			foreach (Layout.FCNode item in path.Nodes)
				nodes.Add(item.Node);

			// Unwraps the layout wrappers into diagram links, keeping the layout path's order.
			foreach (Layout.FCLink item in path.Links)
				links.Add(item.Link);

			// Mixed list: anything that is not an FCLink is treated as an FCNode.
			foreach (object item in path.Items)
			{
				if (item is Layout.FCLink)
					items.Add((item as Layout.FCLink).Link);
				else
					items.Add((item as Layout.FCNode).Node);
			}
		}

		/// <summary>
		/// Return the total weight of the Links and Nodes on this Path
		/// </summary>
		/// <param name="incNodes">Whether nodes in the path should be taken into consideration.</param>
		/// <param name="incLinks">Whether links in the path should be taken into consideration.</param>
		public float GetWeight(bool incNodes, bool incLinks)
		{
			// With both flags false, the result is 0. Example: node weights 1 and 2 with one link
			// of weight 3 give 6 with both flags set.
			float weight = 0;
			if (incNodes)
			{
				foreach (DiagramNode node in nodes)
					weight += node.Weight;
			}

			if (incLinks)
			{
				foreach (DiagramLink link in links)
					weight += link.Weight;
			}

			return weight;
		}

		/// <summary>
		/// Gets the nodes along the path.
		/// </summary>
		public DiagramNodeCollection Nodes { get { return nodes; } }

		/// <summary>
		/// Gets the links along the path.
		/// </summary>
		public DiagramLinkCollection Links { get { return links; } }

		/// <summary>
		/// Gets the nodes and links along the path.
		/// </summary>
		public DiagramItemCollection Items { get { return items; } }

		/// <summary>
		/// Gets the number of links in the path.
		/// </summary>
		public int Length { get { return links.Count; } }
	}
}
