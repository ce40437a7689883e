/*
 * Builds a working copy of an IGraph for layout code. Each INode is wrapped in a GraphNode through
 * the overridable CreateNode, and each ILink in a GraphLink joined to those wrapped endpoints. The
 * nodes are then numbered by their position in the list. Static helpers derive an average node
 * size and a frame size from it, and Randomize scatters nodes inside a drawing area. Callers can
 * attach their own values under int keys with SetData/GetData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{
	[Access(AccessType.Internal)]
	internal class Graph
	{
		public Graph(IGraph graph)
		{
			nodeMap = new Dictionary<INode, GraphNode>();

			_nodes = new List<GraphNode>();
			_links = new List<GraphLink>();

			// All nodes must exist before any link is built, because CreateLink looks for the
			// endpoints in _nodes.
			foreach (INode node in graph.Nodes)
			{
				GraphNode graphNode = CreateNode(node);
				nodeMap[node] = graphNode;
				_nodes.Add(graphNode);
			}

			foreach (ILink link in graph.Links)
				_links.Add(CreateLink(link, _nodes));

			// After this loop, each node's Index equals its position in Nodes.
			for (int i = 0; i < _nodes.Count; i++)
				_nodes[i].Index = i;
		}

		protected virtual GraphNode CreateNode(INode n)
		{
			return new GraphNode(n);
		}

		protected virtual GraphLink CreateLink(ILink l, List<GraphNode> nodes)
		{
			GraphNode origin = null;
			GraphNode destination = null;
			// Linear search by Equals. The endpoints of the link must be among the nodes, because
			// the GraphLink constructor reads origin and destination Center.
			foreach (GraphNode node in nodes)
			{
				if (node.Node.Equals(l.Origin))
				{
					origin = node;
					break;
				}
			}
			foreach (GraphNode node in nodes)
			{
				if (node.Node.Equals(l.Destination))
				{
					destination = node;
					break;
				}
			}

			return new GraphLink(l, origin, destination);
		}

		/// <summary>
		/// Averages the square root of each node's area. Nodes with zero area add nothing but still
		/// count in the divisor: a 4x4 node and a 0x10 node give (4+0)/2 = 2.
		/// </summary>
		internal static float AverageNodeSize(IGraph graph)
		{
			float averageNodeSize = 0;
			if (graph.Nodes.Count == 0)
				return averageNodeSize;

			foreach (INode n in graph.Nodes)
			{
				float area = n.Bounds.Width * n.Bounds.Height;
				if (area > 0)
					averageNodeSize += (float)Math.Sqrt(area);
			}

			return averageNodeSize / graph.Nodes.Count;
		}

		/// <summary>
		/// Example: 10 nodes, average 20, ratio 4, multiplier 1. sqrtN = ceil(3.16) = 4, frameSize
		/// = 80, w = 160, h = 40.
		/// </summary>
		internal static SizeF CalcAutoFrame(IGraph graph, float averageNodeSize, float widthHeightRatio, float multiplier)
		{
			double sqrtN = Math.Ceiling(Math.Sqrt(graph.Nodes.Count));
			double frameSize = averageNodeSize * sqrtN;
			double w = frameSize * Math.Sqrt(widthHeightRatio);
			double h = frameSize / Math.Sqrt(widthHeightRatio);

			return new SizeF((float)w * multiplier, (float)h * multiplier);
		}

		/// <summary>
		/// Nodes already inside the area keep their place unless randomize is true. The new center
		/// falls between Left+w/2 and Right-w/2, so the bounds stay within the area.
		/// </summary>
		internal void Randomize(Random rnd, bool randomize, RectangleF drawingArea)
		{
			foreach (GraphNode n in this.Nodes)
			{
				RectangleF nb = n.Bounds;
				if (randomize || !drawingArea.Contains(nb))
				{
					float rX = drawingArea.Left + nb.Width / 2 + (float)rnd.NextDouble() * (drawingArea.Width - nb.Width);
					float rY = drawingArea.Top + nb.Height / 2 + (float)rnd.NextDouble() * (drawingArea.Height - nb.Height);
					n.Center = new PointF(rX, rY);
				}
			}
		}

		/// <summary>
		/// A missing key yields null, since Hashtable's indexer returns null for absent keys.
		/// </summary>
		public object GetData(int key)
		{
			return _data[key];
		}

		public void SetData(int key, object data)
		{
			_data[key] = data;
		}

		public List<GraphNode> Nodes
		{
			get
			{
				return _nodes;
			}
		}

		public List<GraphLink> Links
		{
			get
			{
				return _links;
			}
		}

		internal Dictionary<INode, GraphNode> NodeMap
		{
		    get { return nodeMap; }
		}
		
		Dictionary<INode, GraphNode> nodeMap;
		private List<GraphNode> _nodes;
		private List<GraphLink> _links;
		private Hashtable _data = new Hashtable();
	}
}
