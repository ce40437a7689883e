/*
 * Defines a per-node scratch record for layered layout (layer, index within the layer,
 * barycenters, priorities, link counts, grid position, dummy flag). Also defines a statistics
 * object that gathers results keyed by the original INode and ILink.
 */
using System.Collections.Generic;


namespace Obvebex.MindFusion.Layout
{
	internal class LayeredLayoutNodeData
	{
		public LayeredLayoutNodeData()
		{
			// Every instance takes the next value of a shared static counter. unchecked makes an
			// overflow wrap rather than throw.
			unchecked
			{
				_UniqueGlobalIndex = Seed++;
			}
		}

		internal int _Layer;
		internal int _IndexInLayer;

		internal double _UBaryCenter;
		internal double _DBaryCenter;
		internal double _UPriority;
		internal double _DPriority;

		internal int _ULinkCount;
		internal int _DLinkCount;

		internal double _GridPosition;

		internal bool _Dummy;

		internal long _UniqueGlobalIndex;

		private static long Seed;
	}

	[Access(AccessType.Public)]
	internal class LayeredLayoutStatistics
	{
		internal LayeredLayoutStatistics()
		{
			nodeLayerIndices = new Dictionary<INode, int>();
			nodeGridPositions = new Dictionary<INode, double>();
			linkLayerCount = new Dictionary<ILink, int>();
		}

		/// <summary>
		/// Skips nodes whose Data is not this record type, dummy nodes, and nodes without an INode.
		/// A repeated node overwrites its earlier entry.
		/// </summary>
		internal void AddNode(GraphNode node)
		{
			LayeredLayoutNodeData data = node.Data as LayeredLayoutNodeData;
			if (data == null)
				return;

			if (data._Dummy)
				return;

			if (node.Node == null)
				return;

			nodeLayerIndices[node.Node] = data._Layer;
			nodeGridPositions[node.Node] = data._GridPosition;
		}

		internal void AddLink(GraphLink link)
		{
			// Slot 1 is missing or non-int means no entry. Otherwise the stored count is value +
			// 1, so 2 becomes 3.
			object data = link.GetData(1);
			if (!(data is int))
				return;

			if (link.Link == null)
				return;

			linkLayerCount[link.Link] = (int)data + 1;
		}

		public Dictionary<INode, int> NodeLayerIndices
		{
			get { return nodeLayerIndices; }
		}

		public Dictionary<INode, double> NodeGridPositions
		{
			get { return nodeGridPositions; }
		}

		public Dictionary<ILink, int> LinkLayerCount
		{
			get { return linkLayerCount; }
		}

		private Dictionary<INode, int> nodeLayerIndices;
		private Dictionary<INode, double> nodeGridPositions;
		private Dictionary<ILink, int> linkLayerCount;

		public int LayerCount
		{
			get { return layerCount; }
			internal set { layerCount = value; }
		}
		private int layerCount;
	}
}
