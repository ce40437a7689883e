/*
 * Turns a diagram node, or a single control point of a diagram link, into a layout node. The node
 * form is built by Create(DiagramNode, ...), which may swap in the node's outermost group or
 * container master. Finalize then gathers incoming and outgoing links, the master and the
 * subordinates through the factory, and reads the bounds. The point form is built by
 * Create(DiagramLink, int), which reads a 1x1 box around the control point at once and must never
 * be finalized. The layout edits Bounds, and Update writes the change back to the diagram,
 * directly or as animations, measured against _originalBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Layout;
using System.Collections.Generic;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Animations;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal class FCNode : AbstractFCNode
	{
		/// <summary>
		/// The represented diagram node, possibly replaced by its absolute master; null in the
		/// point form.
		/// </summary>
		DiagramNode _node;
		RectangleF _bounds;
		/// <summary>
		/// Bounds as last read from or written to the diagram; Update measures moves from this
		/// baseline.
		/// </summary>
		RectangleF _originalBounds;

		/// <summary>
		/// Set only in the point form, together with the index of the control point that this node
		/// stands for.
		/// </summary>
		DiagramLink _link;
		int _pointIndex;

		/// <summary>
		/// Copied from Create and passed unchanged to every factory call, so that related nodes and
		/// links are built with the same options.
		/// </summary>
		bool _keepGroups;
		bool _ignoreLinkDirection;
		bool _ignoreReflexiveLinks;
		bool _containersAsSingleNodes;
		bool _ignoreRepeatingLinks;
		LinkCollection _inLinks;
		LinkCollection _outLinks;
		/// <summary>
		/// Union of the in and out links, kept in step by the Add and Remove methods and returned
		/// by both directions when direction is ignored.
		/// </summary>
		LinkCollection _allLinks;
		INode _master;
		NodeCollection _subordinates;

		public FCNode()
		{

		}

		/// <summary>
		/// Follows the MasterItem chain upward and returns the topmost DiagramNode master that is
		/// still in items, or the top of the whole chain when items is null. It returns null as
		/// soon as a master is not a DiagramNode. Example: A's master is B, B's master is C, and C
		/// is not in items, so B is returned.
		/// </summary>
		private static DiagramNode GetAbsoluteNodeMaster(DiagramNode node, IDictionary items)
		{
			DiagramNode currentNode = node;

			// add the node too. Include it in the list so we can determine if there is cyclic grouping 
			// going on below.
			ArrayList nodeStack = new ArrayList();
			nodeStack.Add(currentNode);

			while (currentNode.MasterItem != null)
			{
				if ((currentNode.MasterItem is DiagramNode) == false)
					return null; // cannot be part of a link

				DiagramNode aNode = (DiagramNode)currentNode.MasterItem;

				if (items != null && items.Contains(aNode) == false)
				{
					break; // beyond external master
				}

				currentNode = aNode;
				// A repeat means the grouping is cyclic. Example: A's master is B and B's master
				// is A gives the stack [A, B], then A is met again. If any node on the cycle is
				// frozen, this throws; otherwise the starting node is returned.
				if (nodeStack.Contains(currentNode))
				{
					bool foundFrozen = false;

					foreach (DiagramNode freezed in nodeStack)
					{
						if (freezed.Frozen)
						{
							foundFrozen = true;
							break;
						}
					}

					if (foundFrozen)
					{
						throw new InvalidOperationException("Layouts that preserve grouping" +
						" cannot operate on diagrams with cyclic groups which contain" +
						" or have related to them nodes that are ignored.");
					}

					// The node was visited twice. This indicates cyclic grouping, which 
					// will surely result in an exception. 
					return node;
				}

				nodeStack.Add(currentNode);
			}

			return currentNode;
		}

		/// <summary>
		/// Refines the first pass when it gave back the starting node, either because the grouping
		/// is cyclic or because there is no usable master. It walks the chain again and returns the
		/// first master that already has a layout node in nodes, or else the first node met twice.
		/// Example: for the cycle A→B→A with B already in nodes, the result is B.
		/// </summary>
		public static DiagramNode GetAbsoluteNodeMaster(DiagramNode node, IDictionary items, Dictionary<DiagramNode, INode> nodes)
		{
			DiagramNode version1Result = GetAbsoluteNodeMaster(node, items);

			ArrayList nodeStack = new ArrayList { version1Result };
			// This is also true when node has no master or its first master lies outside items; in
			// that case the loop ends at once and node itself is returned.
			if (version1Result == node)
			{
				DiagramNode currentNode = node;
				while (currentNode.MasterItem != null) // this is internal master
				{
					if ((currentNode.MasterItem is DiagramNode) == false)
						return null; // cannot be part of a link

					DiagramNode aNode = (currentNode.MasterItem as DiagramNode);

					if (items != null && items.Contains(aNode) == false)
					{
						break; // beyond external master
					}

					currentNode = aNode;

					// Any node that's already added to the layout
					// will be its master. Even it is ignored.
					if (nodes.ContainsKey(currentNode))
						return currentNode;

					// We favor the master.
					if (nodeStack.Contains(currentNode))
					{
						return currentNode;
					}

					nodeStack.Add(currentNode);
				}
			}

			return version1Result;
		}

		/// <summary>
		/// Stores only the node and the options; links, master and subordinates wait for Finalize.
		/// The node is replaced by its absolute master when groups are kept, or when that master is
		/// a container and containers are treated as single nodes. A null master keeps the original
		/// node.
		/// </summary>
		public void Create(DiagramNode node, bool keepGroups, bool ignoreLinkDirection, bool ignoreReflexiveLinks, bool containersAsSingleNodes, bool ignoreRepeatingLinks, IFactory factory)
		{
			_node = node;

			_keepGroups = keepGroups;
			_ignoreLinkDirection = ignoreLinkDirection;
			_ignoreReflexiveLinks = ignoreReflexiveLinks;
			_containersAsSingleNodes = containersAsSingleNodes;
			_ignoreRepeatingLinks = ignoreRepeatingLinks;

			DiagramNode absoluteNodeMaster = GetAbsoluteNodeMaster(node, factory.Items);
			if (_keepGroups || (absoluteNodeMaster is ContainerNode && containersAsSingleNodes))
			{
				if (absoluteNodeMaster != null)
					_node = absoluteNodeMaster;
			}
		}

		/// <summary>
		/// In the point form the link collections start empty rather than null, so the Add and
		/// Remove methods work on them. Bounds are read here because Finalize refuses this form.
		/// </summary>
		public void Create(DiagramLink link, int pointIndex)
		{
			_link = link;
			_pointIndex = pointIndex;

			_inLinks = new LinkCollection();
			_outLinks = new LinkCollection();
			_allLinks = new LinkCollection();

			UpdateFromSource();
		}

		public override void Finalize(IFactory factory)
		{
			// Finalize only applies to the node form; a point-form node has no links of its own to
			// gather.
			if (_link != null)
				throw new InvalidOperationException();

			_inLinks = GetInLinks(factory);
			_outLinks = GetOutLinks(factory);

			_allLinks = new LinkCollection();
			_allLinks.AddRange(_inLinks);
			_allLinks.AddRange(_outLinks);

			// When groups are not kept, the group master and the attached nodes become Master and
			// Subordinates. The factory calls may return an already existing node, or null for
			// nodes that are frozen or outside the items.
			if (_keepGroups == false)
			{
				if (_node.MasterGroup != null)
				{
					if (_node.MasterGroup.MainItem is DiagramNode)
					{
						_master = factory.CreateNode(
							(DiagramNode)(object)_node.MasterGroup.MainItem,
							_keepGroups, _ignoreLinkDirection,
							_ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);
					}
				}

				if (_node.SubordinateGroup != null)
				{
					foreach (DiagramNode aNode in _node.SubordinateGroup.AttachedNodes)
					{
						INode linkedNode = factory.CreateNode(
							aNode,
							_keepGroups, _ignoreLinkDirection,
							_ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);

						if (linkedNode != null)
							AddSubordinate(linkedNode);
					}
				}
			}

			// When containers are not merged, the container becomes Master and the children become
			// Subordinates. If the node also has a group master, this assignment replaces the one
			// set above.
			if (_containersAsSingleNodes == false)
			{
				if (_node.Container != null)
				{
					_master = factory.CreateNode(
						_node.Container,
						_keepGroups, _ignoreLinkDirection,
						_ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);
				}

				ContainerNode container = _node as ContainerNode;
				if (container != null)
				{
					foreach (DiagramNode child in container.Children)
					{
						INode linkedNode = factory.CreateNode(
							child,
							_keepGroups, _ignoreLinkDirection,
							_ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);

						if (linkedNode != null)
							AddSubordinate(linkedNode);
					}
				}
			}

			// Bounds are read last, once _node is final, so that grouped bounds can take in the
			// attached items.
			UpdateFromSource();
		}

		public override RectangleF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		/// <summary>
		/// The point form writes the box's top-left corner plus the offset into its control point
		/// and refreshes the link. The node form either sets the full bounds or moves by the change
		/// since the last sync. Example: original X is 10, current X is 40 and dx is 5, so the move
		/// is 35.
		/// </summary>
		public override void Update(bool updateSize, float dx, float dy)
		{
			if (_link != null)
			{
				_link.ControlPoints[_pointIndex] = new PointF(
					_bounds.Location.X + dx, _bounds.Location.Y + dy);

				_link.UpdateFromPoints();
			}
			else
			{
				if (updateSize)
					_node.SetLayoutBounds(new RectangleF(
						_bounds.X + dx, _bounds.Y + dy, _bounds.Width, _bounds.Height));
				else
					_node.MoveWith(_bounds.Left - _originalBounds.Left + dx, _bounds.Top - _originalBounds.Top + dy);

				// Resetting the baseline stops a second Update call from repeating the same move.
				_originalBounds = _bounds;
			}
		}

		/// <summary>
		/// Same effect as the other overload, but for a node it appends Animation objects that
		/// interpolate from the original to the new bounds by progress instead of applying them.
		/// Example: from X 10 to X 40 at progress 0.5 gives X 25.
		/// </summary>
		public override void Update(bool updateSize, float dx, float dy, AnimationOptions animationOptions,
			List<Animation> animations)
		{
			if (_link != null)
			{
				_link.ControlPoints[_pointIndex] = new PointF(
					_bounds.Location.X + dx, _bounds.Location.Y + dy);

				_link.UpdateFromPoints();
			}
			else
			{
				if (updateSize)
				{
					// Horizontal and vertical shift since the last sync, including the extra
					// offset.
					float right = (_bounds.Left - _originalBounds.Left) + dx;
					float bottom = _bounds.Top - _originalBounds.Top + dy;

					var positionAnimationOptions = new AnimationOptions
					{
						Duration = animationOptions.Duration,
						AnimationType = animationOptions.AnimationType,
						EasingType = animationOptions.EasingType,
						FromValue = new PointF(_originalBounds.X, _originalBounds.Y),
						ToValue = new PointF(_originalBounds.X + right, _originalBounds.Y + bottom)
					};

					float fromWidth = _originalBounds.Width;
					float toWidth = _bounds.Width;
					float fromHeight = _originalBounds.Height;
					float toHeight = _bounds.Height;

					// An animation is added only if the position or the size actually changes.
					if (positionAnimationOptions.FromValue !=
					    positionAnimationOptions.ToValue ||
					    _originalBounds.Width != _bounds.Width ||
					    _originalBounds.Height != _bounds.Height)
					{
						animations.Add(new Animation(_node, positionAnimationOptions,
							(a, progress) =>
							{
								var from = (PointF)a.Options.FromValue;
								var to = (PointF)a.Options.ToValue;
								RectangleF rectangleF = new RectangleF(
									from.X + ((to.X - from.X) * (float)progress),
									from.Y + ((to.Y - from.Y) * (float)progress),
									fromWidth + ((toWidth - fromWidth) * (float)progress),
									fromHeight + ((toHeight - fromHeight) * (float)progress));

								_node.SetBoundsAndInvalidate(rectangleF);
							}));
					}
				}
				else
				{
					float right = _bounds.Left - _originalBounds.Left + dx;
					float bottom = _bounds.Top - _originalBounds.Top + dy;

					var positionAnimationOptions = new AnimationOptions
					{
						Duration = animationOptions.Duration,
						AnimationType = animationOptions.AnimationType,
						EasingType = animationOptions.EasingType
					};
					positionAnimationOptions.FromValue = new PointF(_originalBounds.X, _originalBounds.Y);
					positionAnimationOptions.ToValue = new PointF(_originalBounds.X + right, _originalBounds.Y + bottom);

					if (positionAnimationOptions.FromValue !=
						positionAnimationOptions.ToValue)
					{
						animations.Add(new Animation(_node, positionAnimationOptions,
							(a, progress) =>
							{
								var from = (PointF)a.Options.FromValue;
								var to = (PointF)a.Options.ToValue;
								_node.MoveInternal(
									from.X + ((to.X - from.X) * (float)progress),
									from.Y + ((to.Y - from.Y) * (float)progress));
							}));
					}
				}

				// The baseline advances now, before the animations run; each animation carries its
				// own from and to values.
				_originalBounds = _bounds;
			}
		}

		/// <summary>
		/// The point form gets a 1x1 box centred on the control point. The node form takes the
		/// rotated bounds, and when it stands for a group or container a GroupBoundsVisitor, seeded
		/// with both rectangles, visits the attached items and supplies the final RotatedBounds.
		/// </summary>
		public override void UpdateFromSource()
		{
			if (_link != null)
			{
				PointF p = _link.ControlPoints[_pointIndex];
				_bounds = new RectangleF(p.X - 0.5F, p.Y - 0.5F, 1, 1);
			}
			else
			{
				_bounds = _node.GetBounds();
				var rotatedBounds = _node.GetRotatedBounds();
				if (_keepGroups || ((_node is ContainerNode) && _containersAsSingleNodes))
				{
					GroupBoundsVisitor gbv = new GroupBoundsVisitor(
						_bounds, rotatedBounds);
					_node.VisitAttachedItems(gbv);

					_bounds = gbv.RotatedBounds;
				}
				else
				{
					_bounds = rotatedBounds;
				}
			}

			// Marks the freshly read bounds as the baseline for the next Update.
			_originalBounds = _bounds;
		}

		/// <summary>
		/// Collects the outgoing links of every diagram node that this layout node stands for. When
		/// neither grouping flag is set, that is only _node itself.
		/// </summary>
		private LinkCollection GetOutLinks(IFactory factory)
		{
			LinkCollection result = new LinkCollection();

			DiagramNodeCollection subordinates = new DiagramNodeCollection { _node };

			// The list grows while it is being walked. Indexing by count expands the newly added
			// nodes too, which gives the transitive closure, and the Contains checks keep cycles
			// and duplicates out.
			for (int i = 0; i < subordinates.Count; i++)
			{
				DiagramNode aNode = subordinates[i];
				if ((_keepGroups || _containersAsSingleNodes) == false)
					continue;

				if (_keepGroups && aNode.SubordinateGroup != null)
				{
					foreach (DiagramNode child in aNode.SubordinateGroup.AttachedNodes)
					{
						if (subordinates.Contains(child) == false)
							subordinates.Add(child);
					}
				}

				if (aNode is ContainerNode && _containersAsSingleNodes)
				{
					foreach (DiagramNode child in (aNode as ContainerNode).Children)
					{
						if (subordinates.Contains(child) == false)
							subordinates.Add(child);
					}
				}
			}

			foreach (DiagramNode aNode in subordinates)
			{
				if (aNode.Frozen)
					continue;

				DiagramLinkCollection links = aNode.GetAllOutgoingLinks();
				foreach (DiagramLink link in links)
				{
					if (link.IgnoreLayout)
						continue;

					if (link.IsConnected == false)
						continue;

					// The destination is judged through its absolute master when grouping applies,
					// falling back to the destination itself when that master is null, so links
					// into a frozen group are dropped.
					DiagramNode masterDestination = GetAbsoluteNodeMaster(link.Destination, factory.Items);
					if (_keepGroups || (masterDestination is ContainerNode && _containersAsSingleNodes))
					{
						if (masterDestination == null)
							masterDestination = link.Destination;

						if (masterDestination.Frozen)
							continue;
					}
					else
					{
						if (link.Destination.Frozen)
							continue;
					}

					// Links that stay inside the subordinate set are skipped, except self-loops
					// when reflexive links are kept. Example: A→A with _ignoreReflexiveLinks false
					// is kept; A→B with both inside is skipped.
					if (subordinates.Contains(link.Destination) && !(_ignoreReflexiveLinks == false && link.Origin == link.Destination))
						continue;

					// The factory returns the existing layout link for a link that was already
					// seen, or null for one it rejects.
					ILink fcLink = factory.CreateLink(link, _keepGroups, _ignoreLinkDirection, _ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);
					if (fcLink != null)
						result.Add(fcLink);
				}
			}

			return result;
		}


		/// <summary>
		/// Mirror of GetOutLinks that uses incoming links and checks the origin side instead of the
		/// destination.
		/// </summary>
		private LinkCollection GetInLinks(IFactory factory)
		{
			LinkCollection result = new LinkCollection();

			DiagramNodeCollection subordinates = new DiagramNodeCollection { _node };

			for (int i = 0; i < subordinates.Count; i++)
			{
				DiagramNode aNode = subordinates[i];
				if ((_keepGroups || _containersAsSingleNodes) == false)
					continue;

				if (_keepGroups && aNode.SubordinateGroup != null)
				{
					foreach (DiagramNode child in aNode.SubordinateGroup.AttachedNodes)
					{
						if (subordinates.Contains(child) == false)
							subordinates.Add(child);
					}
				}

				if (aNode is ContainerNode && _containersAsSingleNodes)
				{
					foreach (DiagramNode child in (aNode as ContainerNode).Children)
					{
						if (subordinates.Contains(child) == false)
							subordinates.Add(child);
					}
				}
			}

			foreach (DiagramNode aNode in subordinates)
			{
				if (aNode.Frozen)
					continue;

				DiagramLinkCollection links = aNode.GetAllIncomingLinks();
				foreach (DiagramLink link in links)
				{
					if (link.IgnoreLayout)
						continue;

					if (link.IsConnected == false)
						continue;

					DiagramNode masterOrigin = GetAbsoluteNodeMaster(link.Origin, factory.Items);
					if (_keepGroups || (masterOrigin is ContainerNode && _containersAsSingleNodes))
					{
						if (masterOrigin == null)
							masterOrigin = link.Origin;

						if (masterOrigin.Frozen)
							continue;
					}
					else
					{
						if (link.Origin.Frozen)
							continue;
					}

					if (subordinates.Contains(link.Origin) &&
						!(_ignoreReflexiveLinks == false && link.Origin == link.Destination))
						continue;

					ILink fcLink = factory.CreateLink(link, _keepGroups, _ignoreLinkDirection, _ignoreReflexiveLinks, _containersAsSingleNodes, _ignoreRepeatingLinks);
					if (fcLink != null)
						result.Add(fcLink);
				}
			}

			return result;
		}

		/// <summary>
		/// Does nothing before the collections exist (a node-form node before Finalize) and on
		/// duplicates. Every change is mirrored into _allLinks.
		/// </summary>
		public void AddInLink(ILink link)
		{
			if (_inLinks == null || _inLinks.Contains(link))
				return;

			_inLinks.Add(link);
			_allLinks.Add(link);
		}

		public void RemoveInLink(ILink link)
		{
			if (_inLinks == null || !_inLinks.Contains(link))
				return;

			_inLinks.Remove(link);
			_allLinks.Remove(link);
		}

		public void AddOutLink(ILink link)
		{
			if (_outLinks == null || _outLinks.Contains(link))
				return;

			_outLinks.Add(link);
			_allLinks.Add(link);
		}

		public void RemoveOutLink(ILink link)
		{
			if (_outLinks == null || !_outLinks.Contains(link))
				return;

			_outLinks.Remove(link);
			_allLinks.Remove(link);
		}

		/// <summary>
		/// With direction ignored, both OutLinks and InLinks return the combined list, so each link
		/// shows up from both ends.
		/// </summary>
		public override LinkCollection OutLinks
		{
			get
			{
				if (_ignoreLinkDirection)
					return _allLinks;
				else
					return _outLinks;
			}
		}

		public override LinkCollection InLinks
		{
			get
			{
				if (_ignoreLinkDirection)
					return _allLinks;
				else
					return _inLinks;
			}
		}

		public override IDictionary Traits
		{
			get
			{
				if (_link != null)
					return _link.LayoutTraits;
				else
					return _node.LayoutTraits;
			}
		}

		public override float Weight
		{
			get
			{
				// A control point carries no weight of its own.
				if (_link != null)
					return 0.0F;
				else
					return _node.Weight;
			}
		}

		public override object Owner
		{
			get
			{
				return _node;
			}
		}

		public override bool IsFrozen
		{
			get
			{
				// A point-form node never counts as frozen.
				return _node != null && _node.Frozen;
			}
		}

		public override bool IgnoreLayout
		{
			get
			{
				// The node form takes precedence; the link is consulted only when there is no
				// node.
				if (_node != null)
					return _node.IgnoreLayout;
				else if (_link != null)
					return _link.IgnoreLayout;

				return false;
			}
		}

		public DiagramNode Node
		{
			get { return _node; }
		}

		/// <summary>
		/// Layout data lives on the owning item under LayoutData, so it persists across calls and
		/// layouts. A missing value, or one that is not a Hashtable, is replaced by a new Hashtable
		/// stored back on the item.
		/// </summary>
		public override IDictionary RuntimeData
		{
			get
			{
				DiagramItem owner = _node;
				if (_link != null)
					owner = _link;

				IDictionary data = owner.GetData(RuntimeDataKey.LayoutData) as IDictionary;
				if (data is Hashtable == false)
				{
					data = new Hashtable();
					owner.SetData(RuntimeDataKey.LayoutData, data);
				}

				return data;
			}
		}

		public override PointF Center
		{
			get
			{
				return new PointF(
					_bounds.Left + _bounds.Width / 2.0F,
					_bounds.Top + _bounds.Height / 2.0F);
			}

			// Keeps the size and shifts the box. Example: a centre of (50, 50) and a width of 20
			// give a left edge of 40.
			set
			{
				_bounds = new RectangleF(
					value.X - Bounds.Width / 2.0F,
					value.Y - Bounds.Height / 2.0F,
					Bounds.Width,
					Bounds.Height);
			}
		}

		public override INode Master
		{
			get { return _master; }
		}

		public override NodeCollection Subordinates
		{
			get { return _subordinates; }
		}

		private void AddSubordinate(INode node)
		{
			if (_subordinates == null)
				_subordinates = new NodeCollection();

			_subordinates.Add(node);
		}

		public override string Text
		{
			get
			{
				// Virtual nodes report a fixed label and ignore writes.
				if (IsVirtual)
					return "(virtual)";

				if (_link != null)
					return _link.Text;
				else if (_node is ShapeNode)
					return (_node as ShapeNode).Text;
				else if (_node is TableNode)
					return (_node as TableNode).Caption;
				else
					return "";
			}

			set
			{
				if (IsVirtual)
					return;

				if (_link != null)
					_link.Text = value;
				else
				{
					if (_node is ShapeNode)
						(_node as ShapeNode).Text = value;
					if (_node is TableNode)
						(_node as TableNode).Caption = value;
				}

			}
		}

		/// <summary>
		/// Orders nodes by the diagram's RuntimeIndex and expects other to be an FCNode. Any pair
		/// where either side has no diagram node, such as a point-form node, compares as equal.
		/// </summary>
		public override int CompareTo(INode other)
		{
			var version1 = (FCNode)other;
			if (_node == null || version1._node == null)
				return 0;

			return _node.RuntimeIndex.CompareTo(version1._node.RuntimeIndex);
		}

		/// <summary>
		/// Unlike Text, this reads the diagram node directly, without the virtual or link cases.
		/// </summary>
		public override string DebugId
		{
			get { return _node.Text; }
		}
	}
}
