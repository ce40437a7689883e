using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Builds the layout graph from diagram items, creating at most one layout node per diagram
	/// node and one layout link per diagram link, and keeping creation order in the ordered
	/// collections.
	/// </summary>
	internal class StraightFactory : IFactory
	{
		/// <summary>
		/// Null when the factory was built without an item set, in which case every item is
		/// allowed; otherwise only keys of this map take part.
		/// </summary>
		Dictionary<object, object> _objects;
		/// <summary>
		/// Objects created but not yet finalized; FinalizeCreation drains it, and finalizing may
		/// add more.
		/// </summary>
		List<IFactoryObject> _pendingCreation;
		Dictionary<DiagramNode, INode> _nodes;
		NodeCollection _orderedNodes;
		Dictionary<DiagramLink, ILink> _links;
		LinkCollection _orderedLinks;
		List<ILink> _ignoredLinks;
		Dictionary<ILink, List<ILink>> _ignoredLinksMap;

		public StraightFactory(DiagramItemCollection items)
		{
			if (items != null)
			{
				_objects = new Dictionary<object, object>();
				foreach (DiagramItem item in items)
					_objects.Add(item, item);
			}

			_nodes = new Dictionary<DiagramNode, INode>();
			_orderedNodes = new NodeCollection();
			_links = new Dictionary<DiagramLink, ILink>();
			_orderedLinks = new LinkCollection();
			_ignoredLinks = new List<ILink>();
			_ignoredLinksMap = new Dictionary<ILink, List<ILink>>();
			_pendingCreation = new List<IFactoryObject>();
		}

		/// <summary>
		/// Creates a new FCNode.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="keepGroups"></param>
		/// <param name="ignoreLinkDirection"></param>
		/// <param name="ignoreReflexiveLinks"></param>
		/// <param name="containersAsSingleNodes"></param>
		/// <param name="ignoreRepeatingLinks"></param>
		/// <returns></returns>
		public virtual INode CreateNode(DiagramNode node, bool keepGroups, bool ignoreLinkDirection, bool ignoreReflexiveLinks, bool containersAsSingleNodes
			, bool ignoreRepeatingLinks)
		{
			DiagramNode masterNode = node;
			if (masterNode == null)
				return null;

			// When groups are kept or containers count as single nodes, the node is replaced by
			// its outermost master, so all members of a group map to one layout node.
			DiagramNode absoluteNodeMaster = FCNode.GetAbsoluteNodeMaster(
				masterNode, _objects, _nodes);

			if (keepGroups || (absoluteNodeMaster is ContainerNode && containersAsSingleNodes))
			{
				if (absoluteNodeMaster != null)
					masterNode = absoluteNodeMaster;
			}

			// Checked on the resolved master, so a free child of a frozen group is skipped too.
			if (masterNode.Frozen)
				return null;

			if (_objects != null)
			{
				if (!_objects.ContainsKey(masterNode))
					return null;
			}

			// Returns the existing wrapper so a node reached from several links or subordinates is
			// never wrapped twice.
			if (_nodes.ContainsKey(masterNode))
				return _nodes[masterNode];

			FCNode fcNode = CreateNode();
			_orderedNodes.Add(fcNode);

			// Registered before Create so that recursive CreateNode calls reaching this same
			// master find it instead of recursing again.
			_nodes[masterNode] = fcNode;
			fcNode.Create(masterNode, keepGroups, ignoreLinkDirection, ignoreReflexiveLinks, containersAsSingleNodes, ignoreRepeatingLinks, this);

			// Links and relations are resolved later in Finalize, once every reachable node can be
			// looked up.
			_pendingCreation.Add(fcNode);
			return fcNode;
		}

		/// <summary>
		/// Creates a new FCLink.
		/// </summary>
		/// <param name="link"></param>
		/// <param name="keepGroups"></param>
		/// <param name="ignoreLinkDirection"></param>
		/// <param name="ignoreReflexiveLinks"></param>
		/// <param name="containersAsSingleNodes"></param>
		/// <param name="ignoreRepeatingLinks"></param>
		/// <returns>A new FCLink.</returns>
		public virtual ILink CreateLink(DiagramLink link, bool keepGroups, bool ignoreLinkDirection, bool ignoreReflexiveLinks, bool containersAsSingleNodes
			, bool ignoreRepeatingLinks)
		{
			DiagramLink masterLink = link;
			if (masterLink == null)
				return null;

			if (masterLink.IgnoreLayout)
				return null;

			if (_objects != null)
			{
				if (!_objects.ContainsKey(masterLink))
					return null;

				// Both endpoints must be in the item set too, or the link would point at a node
				// absent from the graph.
				if (!_objects.ContainsKey(masterLink.Origin))
					return null;

				if (!_objects.ContainsKey(masterLink.Destination))
					return null;
			}

			if (_links.ContainsKey(masterLink))
				return _links[masterLink];

			FCLink fcLink = CreateLink();
			_orderedLinks.Add(fcLink);

			// Registered before Create for the same reason as nodes: lookups during creation must
			// find it.
			_links[masterLink] = fcLink;
			fcLink.Create(masterLink, keepGroups, ignoreLinkDirection, ignoreReflexiveLinks, containersAsSingleNodes, ignoreRepeatingLinks, this);

			_pendingCreation.Add(fcLink);
			return fcLink;
		}

		/// <summary>
		/// Creates a new FCNode.
		/// </summary>
		/// <returns>A new FCNode.</returns>
		protected virtual FCNode CreateNode()
		{
			return new FCNode();
		}

		/// <summary>
		/// Creates a new FCLink.
		/// </summary>
		/// <returns>A new FCLink.</returns>
		protected virtual FCLink CreateLink()
		{
			return new FCLink();
		}

		/// <summary>
		/// Called after all nodes and links are created to perform finalization of their
		/// creation that requires complete knowledge.
		/// </summary>
		public void FinalizeCreation(bool replaceRoundedLinks)
		{
			// Finalizing one node may create new nodes and links, which land in the pending list,
			// so the loop repeats until a pass adds nothing.
			while (_pendingCreation.Count > 0)
			{
				// Copied to an array because Finalize adds to the pending list while this pass
				// runs.
				IFactoryObject[] factoryObjects = _pendingCreation.ToArray();
				_pendingCreation.Clear();

				for (int i = 0; i < factoryObjects.Length; i++)
					factoryObjects[i].Finalize(this);
			}

			if (replaceRoundedLinks)
			{
				// Keys are copied because the loop creates links and could otherwise disturb
				// enumeration of the dictionary.
				List<DiagramLink> keys = new List<DiagramLink>(_links.Keys);

				foreach (DiagramLink diagLink in keys)
				{
					if (diagLink.Shape != LinkShape.Bezier)
						continue;

					// The result is not used below.
					PointF mp = MiddlePoint(diagLink);

					ILink link = _links[diagLink];

					// Each Bezier link becomes a chain origin, control point 1, control point 2,
					// destination. The two virtual nodes track those control points, and each
					// segment carries a third of the weight, so a weight of 3 gives 1 per segment.
					FCNode aVirtual = CreateNode();
					aVirtual.Create(diagLink, 1);
					FCNode bVirtual = CreateNode();
					bVirtual.Create(diagLink, 2);

					FCLink firstSegment = CreateLink();
					firstSegment.Create(
						diagLink, 0, link.Weight / 3.0F, link.Origin as FCNode, aVirtual);

					FCLink middleSegment = CreateLink();
					middleSegment.Create(
						diagLink, 1, link.Weight / 3.0F, aVirtual, bVirtual);

					FCLink lastSegment = CreateLink();
					lastSegment.Create(
						diagLink, 2, link.Weight / 3.0F, bVirtual, link.Destination as FCNode);

					_orderedNodes.Add(aVirtual);
					_orderedNodes.Add(bVirtual);

					_orderedLinks.Add(firstSegment);
					_orderedLinks.Add(middleSegment);
					_orderedLinks.Add(lastSegment);

					// The original link leaves the ordered list and its end nodes, but it stays in
					// _links and the map keys.
					_orderedLinks.Remove(link);
					(link.Origin as FCNode).RemoveOutLink(link);
					(link.Destination as FCNode).RemoveInLink(link);
				}
			}
		}

		/// <summary>
		/// Average of the first and last control points. Ends at (0,0) and (10,4) give (5,2).
		/// </summary>
		static PointF MiddlePoint(DiagramLink link)
		{
			PointCollection pc = link.ControlPoints;
			return new PointF(
				(pc[0].X + pc[pc.Count - 1].X) / 2.0F,
				(pc[0].Y + pc[pc.Count - 1].Y) / 2.0F);
		}

		/// <summary>
		/// Gets a collection of Layout.IElement representing all common nodes waiting to be laid out
		/// </summary>
		public virtual NodeCollection Nodes
		{
			get { return _orderedNodes; }
		}

		/// <summary>
		/// Gets a collection of Layout.IElement representing all links waiting to be laid out
		/// </summary>
		public virtual LinkCollection Links
		{
			get { return _orderedLinks; }
		}

		/// <summary>
		/// Gets the items whose layout is being recorded.
		/// </summary>
		public IDictionary Items
		{
			get { return _objects; }
		}

		/// <summary>
		/// Gets a list of the ignored links.
		/// </summary>
		public List<ILink> IgnoredLinks
		{
			get { return _ignoredLinks; }
		}

		/// <summary>
		/// Gets a dictionary of the ignored links and unconnected links.
		/// </summary>
		public Dictionary<ILink, List<ILink>> IgnoredLinksMap
		{
			get { return _ignoredLinksMap; }
		}
	}

	/// <summary>
	/// Same factory, but it creates the reversed node and link types, so every element it produces
	/// comes from those subclasses.
	/// </summary>
	internal class ReversedFactory : StraightFactory
	{
		public ReversedFactory(DiagramItemCollection items)
			: base(items)
		{
		}

		protected override FCNode CreateNode()
		{
			return new ReversedFCNode();
		}

		protected override FCLink CreateLink()
		{
			return new ReversedFCLink();
		}
	}

}
