using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Animations;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Implements a layered graph layout algorithm.
	/// </summary>
	[ComVisible(true)]
	[ToolboxBitmap( typeof( LayeredLayout ), "Layout.LayeredLayout")]
	[Description("Implements a layered graph layout algorithm.")]
	public class LayeredLayout : Layout
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the LayeredLayout class.
		/// </summary>
		public LayeredLayout()
		{
		}

		/// <summary>
		/// Initializes a new instance of the LayeredLayout class.
		/// </summary>
		/// <param name="orientation">The new Orientation property value.</param>
		/// <param name="layerDistance">The new LayerDistance property value.</param>
		/// <param name="nodeDistance">The new NodeDistance property value.</param>
		/// <param name="margins">The new Margins property value.</param>
		public LayeredLayout(Orientation orientation, 
			float layerDistance, float nodeDistance, SizeF margins)
		{
			_orientation = orientation;
			_layerDistance = layerDistance;
			_nodeDistance = nodeDistance;
			Margins = margins;
		}
		#endregion

		internal override void StartLayout(Diagram diagram)
		{
			base.StartLayout(diagram);

			if (KeepLinkShapes)
			{
				originalShapes =
					new Dictionary<DiagramLink, LinkShape>();
				foreach (DiagramLink link in diagram.Links)
					originalShapes[link] = link.Shape;
			}
		}

		/// <summary>
		/// With EnforceLinkFlow on, builds the graph with flags that fill graph.IgnoredLinksMap,
		/// which ArrangeDiagramFinalize reads to copy each kept link's path onto the links it
		/// stands for; otherwise the base graph is used.
		/// </summary>
		internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
		{
			if (enforceLinkFlow)
				return new FCGraph(
					diagram, items, KeepGroupLayout,
					false, true, true, true, false);

			return base.BuildGraph(diagram, items);
		}

		internal override IGraph[] ArrangeGraphs(
			Diagram diagram, FCGraph graph, bool async)
		{
			// A null Root leaves root null, so every subgraph is kept and no root position is
			// restored.
			INode root = FindNode(graph, _root);
			// Each connected part of the graph is arranged on its own and then packed, unless the
			// root position is being kept.
			IGraph[] subgraphs = Split(graph, diagram, true, false);
			if (root != null)
				subgraphs = Filter(subgraphs, root);

			// Keyed by subgraph so the arrange, statistics and move passes can find the layout,
			// settings and saved root bounds that the first pass made for that subgraph.
			Hashtable layouts = new Hashtable();
			Hashtable layoutInfos = new Hashtable();
			Hashtable rootPositions = new Hashtable();

			Obvebex.MindFusion.Layout.LayeredLayout layout;
			LayeredLayoutInfo layoutInfo;
			RectangleF rootBounds;

			foreach (FCGraph subgraph in subgraphs)
			{
				layout = CreateLayout();
				layoutInfo = CreateLayoutInfo();

				layoutInfo.StartNode = null;
				layoutInfo.EndNode = null;
				if (_startNode != null)
					layoutInfo.StartNode = FindNode(subgraph, _startNode);
				if (_endNode != null)
					layoutInfo.EndNode = FindNode(subgraph, _endNode);

				// Saved before Arrange moves anything, so the root can be shifted back afterwards;
				// every subgraph gets the same saved bounds.
				rootBounds = RectangleF.Empty;
				if (root != null)
					rootBounds = root.Bounds;

				rootPositions.Add(subgraph, rootBounds);

				layouts.Add(subgraph, layout);
				layoutInfos.Add(subgraph, layoutInfo);

				// Registration is done for all subgraphs before any of them is arranged.
				RegisterNodes(subgraph);
				RegisterLinks(subgraph);
			}

			Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

			// Every subgraph shares one progress delegate, so progress reports come from all
			// subgraphs in turn.
			foreach (FCGraph subgraph in subgraphs)
			{
				Obvebex.MindFusion.Layout.LayeredLayout layout2 = layouts[subgraph] as Obvebex.MindFusion.Layout.LayeredLayout;
				LayeredLayoutInfo layoutInfo2 = layoutInfos[subgraph] as LayeredLayoutInfo;

				layout2.Arrange(subgraph, layoutInfo2, progress);
			}

			// Replaced on every run, so Statistics only reflects the last layout; results from
			// each subgraph are merged into this one object.
			statistics = new LayeredLayoutStatistics();
			foreach (FCGraph subgraph in subgraphs)
			{
				if (layoutInfos.Contains(subgraph))
					statistics.Add(
						(layoutInfos[subgraph] as
						LayeredLayoutInfo).Statistics,
						subgraph);
			}

			foreach (FCGraph subgraph in subgraphs)
			{
				MoveGraph(subgraph, true);

				// The shift is the old root corner minus the new one. For example, a root at (100,
				// 50) that ends up at (20, 10) moves the whole subgraph by (80, 40).
				if (root != null && keepRootPosition && rootPositions[subgraph] != null)
				{
					RectangleF oldBounds = (RectangleF)rootPositions[subgraph];
					RectangleF newBounds = root.Bounds;
					float dx, dy;
					dx = oldBounds.Left - newBounds.Left;
					dy = oldBounds.Top - newBounds.Top;
					MoveGraph(subgraph, dx, dy);
				}
			}

			// Packing would move the root again, so it is skipped when the root position has to be
			// kept.
			if (root == null || !keepRootPosition)
				ArrangeMinimalArea();

			return subgraphs;
		}

		/// <summary>
		/// Links become single-segment polylines before Sync so that Sync can fill in the path
		/// through the layer points; self-loops keep their shape.
		/// </summary>
		internal override void ArrangeDiagram(
			Diagram diagram, FCGraph graph, IGraph[] subgraphs, float dx, float dy)
		{
			foreach (FCGraph subgraph in subgraphs)
			{
				foreach (AbstractFCLink fcLink in subgraph.Links)
				{
					DiagramLink link = fcLink.Owner as DiagramLink;
					if (link == null)
						continue; // dummy link

					if (link.IsReflexive())
						continue;

					link.AutoRoute = false;
					link.Shape = LinkShape.Polyline;
					link.SegmentCount = 1;
				}
			}

			foreach (FCGraph subgraph in subgraphs)
			{
				// The same offset is applied to every subgraph.
				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync();
			}

			ArrangeDiagramFinalize(diagram, graph, subgraphs);
		}

		/// <summary>
		/// Starts the node animations and runs the link updates only after they end, so the links
		/// follow the final node positions.
		/// </summary>
		internal override void ArrangeDiagramAnimated(
			Diagram diagram, FCGraph graph, IGraph[] subgraphs,
			AnimationOptions animationOptions,
			float dx, float dy)
		{
			// Both subgraphs and layers arrange their nodes using
			// linear interpolation animations, and both of these
			// animations must have completed before we can
			// assign the cascading link paths. Thus we
			// use a two phase commit approach for the animation.

			int subgraphsRunning = subgraphs.Length;
			if (subgraphsRunning == 0)
				ArrangeDiagramFinalize(diagram, graph, subgraphs);
			foreach (FCGraph subgraph in subgraphs)
			{
				List<Animation> animations =
					new List<Animation>();

				subgraph.Offset = new PointF(dx, dy);
				subgraph.Sync(false, animationOptions, animations);

				// The subgraph's link paths are set after its last animation finishes. A subgraph
				// with no animations is done at once.
				StartAnimations(animations, () =>
							{
								foreach (AbstractFCLink fcLink in subgraph.Links)
								{
									DiagramLink link = fcLink.Owner as DiagramLink;
									if (link != null && !link.IsReflexive())
									{
										link.AutoRoute = false;
										link.Shape = LinkShape.Polyline;
										link.SegmentCount = 1;
									}

									// Unlike in ArrangeDiagram, every link is updated here,
									// including self-loops and dummy links.
									fcLink.Update(dx, dy);
								}

								if (--subgraphsRunning == 0)
								{
									ArrangeDiagramFinalize(diagram, graph, subgraphs);
								}
							});
			}
		}

		/// <summary>
		/// Runs once every node is in its final place: it re-anchors links, shapes them, copies
		/// paths to ignored links, spreads links apart, restores original link shapes, then ends
		/// the layout.
		/// </summary>
		private void ArrangeDiagramFinalize(
			Diagram diagram, FCGraph graph, IGraph[] subgraphs)
		{
			foreach (FCGraph subgraph in subgraphs)
			{
				foreach (AbstractFCLink fcLink in subgraph.Links)
				{
					DiagramLink link = fcLink.Owner as DiagramLink;
					if (link == null)
						continue; // dummy link

					UpdateLinkAnchoring(link, true, false);

					// Each straight segment p1→p2 turns into three cascading points: p1, then two
					// elbows at the middle between the layers. The last point is added after the
					// loop. For example, 3 path points give 6 segments and 7 control points.
					if (linkType == LayeredLayoutLinkType.Cascading)
					{
						// This copy is needed because ControlPoints is overwritten in place while
						// the old points are still being read.
						PointCollection pathPoints = link.ControlPoints.Clone();

						link.Shape = LinkShape.Cascading;
						link.SegmentCount = (short)((pathPoints.Count - 1) * 3);
						for (int i = 0; i < pathPoints.Count - 1; i++)
						{
							PointF p1 = pathPoints[i];
							PointF p2 = pathPoints[i + 1];
							// Vertical layouts bend at the middle Y between the two points,
							// horizontal layouts at the middle X, so the runs between layers come
							// out straight.
							if (_orientation == Orientation.Vertical)
							{
								link.ControlPoints[3 * i] = p1;
								link.ControlPoints[3 * i + 1] = new PointF(p1.X, (p1.Y + p2.Y) / 2);
								link.ControlPoints[3 * i + 2] = new PointF(p2.X, (p1.Y + p2.Y) / 2);
							}
							else
							{
								link.ControlPoints[3 * i] = p1;
								link.ControlPoints[3 * i + 1] = new PointF((p1.X + p2.X) / 2, p1.Y);
								link.ControlPoints[3 * i + 2] = new PointF((p1.X + p2.X) / 2, p2.Y);
							}
						}

						link.ControlPoints[link.ControlPoints.Count - 1] =
							pathPoints[pathPoints.Count - 1];
					}

					link.UpdateFromPoints();
				}
			}

			if (enforceLinkFlow)
			{
				// Each ignored link takes the shape of the link kept in its place. Its inner
				// points are moved by an offset that shifts step by step from the gap at the start
				// to the gap at the end.
				foreach (AbstractFCLink link in graph.IgnoredLinksMap.Keys)
				{
					List<ILink> ignoredList = graph.IgnoredLinksMap[link];

					DiagramLink dLink = link.Owner as DiagramLink;
					if (dLink == null)
						continue;// dummy link

					foreach (AbstractFCLink ignored in ignoredList)
					{
						DiagramLink dIgnored = ignored.Owner as DiagramLink;
						if (dIgnored == null)
							continue;

						dIgnored.SegmentCount = dLink.SegmentCount;
						dIgnored.Shape = dLink.Shape;
						dIgnored.CascadeStartHorizontal = dLink.CascadeStartHorizontal;
						UpdateLinkAnchoring(dIgnored, true, false);

						PointF p1 = dLink.ControlPoints[0];
						PointF p2 = dLink.ControlPoints[dLink.ControlPoints.Count - 1];

						PointF pi1 = dIgnored.ControlPoints[0];
						PointF pi2 = dIgnored.ControlPoints[dIgnored.ControlPoints.Count - 1];

						// Uses the same point index in dLink, so both links must end up with the
						// same point count after SegmentCount is copied and the anchoring is
						// updated.
						for (int i = 1; i < dIgnored.ControlPoints.Count - 1; i++)
						{
							PointF p = dLink.ControlPoints[i];
							PointF pp = p;
							if (Orientation == Orientation.Vertical)
								pp.X += (pi1.X - p1.X) + (pi2.X - p2.X - (pi1.X - p1.X)) * i / dIgnored.ControlPoints.Count;
							else
								pp.Y += (pi1.Y - p1.Y) + (pi2.Y - p2.Y - (pi1.Y - p1.Y)) * i / dIgnored.ControlPoints.Count;

							dIgnored.ControlPoints[i] = pp;
						}

						dIgnored.UpdateFromPoints();
					}
				}
			}

			// Spreads two or more links that leave a node's lower side, or reach its upper side,
			// so they don't overlap; it runs only for cascading links with positive padding.
			if (linkType == LayeredLayoutLinkType.Cascading && LinkPadding > 0)
			{
				float distance = LinkPadding;
				foreach (FCGraph subgraph in subgraphs)
				{
					if (Orientation == Orientation.Vertical)
					{
						foreach (AbstractFCNode fcNode in subgraph.Nodes)
						{
							DiagramNode node = fcNode.Owner as DiagramNode;
							if (node == null)
								continue;

							// Only links that go down the layout count; links pointing back up
							// keep their anchors.
							List<DiagramLink> links = node.OutgoingLinks.Where(
								l => l.StartPoint.Y < l.EndPoint.Y).ToList();
							if (links.Count < 2)
								continue;

							// Links are sorted by the other end so that the spread order matches
							// the direction they head in, which stops them crossing near the node.
							links.Sort((l1, l2) => l1.EndPoint.X.CompareTo(l2.EndPoint.X));
							// The spacing is capped so that every link fits on the node side. For
							// example, a node 60 wide with 3 links gives a limit of 15, so a
							// padding of 20 becomes 15.
							float dist = Math.Min(distance, node.Bounds.Width / (links.Count + 1));
							// The start points are centred on the node. For example, 3 links 15
							// apart start 15 left of the center.
							float x = node.GetCenter().X - dist * (links.Count - 1) / 2;
							int idx = 0;
							foreach (DiagramLink link in links)
							{
								link.StartPoint = new PointF(x, node.Bounds.Bottom);
								link.ControlPoints[1] =
									new PointF(x, link.ControlPoints[1].Y);

								if (link.SegmentCount > 1)
								{
									// Integer division: this offsets the horizontal runs so that
									// the links nearer the middle bend at different heights, for
									// example idx 0..3 of 4 give 1,0,-1,0 times the padding. It
									// uses distance, not the capped dist.
									float offs = Math.Abs(idx - links.Count / 2) * distance - links.Count / 4 * distance;

									link.ControlPoints[1] =
										new PointF(link.ControlPoints[1].X, link.ControlPoints[1].Y - offs);
									link.ControlPoints[2] =
										new PointF(link.ControlPoints[2].X, link.ControlPoints[2].Y - offs);
									link.UpdateFromPoints();
								}

								x += dist;
								idx++;
							}
						}

						foreach (AbstractFCNode fcNode in subgraph.Nodes)
						{
							DiagramNode node = fcNode.Owner as DiagramNode;
							if (node == null)
								continue;

							List<DiagramLink> links = node.IncomingLinks.Where(
								l => l.EndPoint.Y > l.StartPoint.Y).ToList();
							if (links.Count < 2)
								continue;

							links.Sort((l1, l2) => l1.StartPoint.X.CompareTo(l2.StartPoint.X));
							float dist = Math.Min(distance, node.Bounds.Width / (links.Count + 1));
							float x = node.GetCenter().X - dist * (links.Count - 1) / 2;
							int idx = 0;
							foreach (DiagramLink link in links)
							{
								// The end point and the point next to it are changed, the mirror
								// of the outgoing case.
								int cp = link.ControlPoints.Count;
								link.EndPoint = new PointF(x, node.Bounds.Top);
								link.ControlPoints[cp - 2] =
									new PointF(x, link.ControlPoints[cp - 2].Y);

								if (link.SegmentCount > 1)
								{
									float offs = Math.Abs(idx - links.Count / 2) * distance - links.Count / 4 * distance;

									link.ControlPoints[cp - 2] =
										new PointF(link.ControlPoints[cp - 2].X, link.ControlPoints[cp - 2].Y + offs);
									link.ControlPoints[cp - 3] =
										new PointF(link.ControlPoints[cp - 3].X, link.ControlPoints[cp - 3].Y + offs);
									link.UpdateFromPoints();
								}
								x += dist;
								idx++;
							}
						}
					}

					if (Orientation == Orientation.Horizontal)
					{
						foreach (AbstractFCNode fcNode in subgraph.Nodes)
						{
							DiagramNode node = fcNode.Owner as DiagramNode;
							if (node == null)
								continue;

							List<DiagramLink> links = node.OutgoingLinks.Where(
								l => l.StartPoint.X < l.EndPoint.X).ToList();
							if (links.Count < 2)
								continue;

							links.Sort((l1, l2) => l1.EndPoint.Y.CompareTo(l2.EndPoint.Y));
							float dist = Math.Min(distance, node.Bounds.Height / (links.Count + 1));
							float y = node.GetCenter().Y - dist * (links.Count - 1) / 2;
							int idx = 0;
							foreach (DiagramLink link in links)
							{
								link.StartPoint = new PointF(node.Bounds.Right, y);
								link.ControlPoints[1] =
									new PointF(link.ControlPoints[1].X, y);

								if (link.SegmentCount > 1)
								{
									float offs = Math.Abs(idx - links.Count / 2) * distance - links.Count / 4 * distance;

									link.ControlPoints[1] =
										new PointF(link.ControlPoints[1].X - offs, link.ControlPoints[1].Y);
									link.ControlPoints[2] =
										new PointF(link.ControlPoints[2].X - offs, link.ControlPoints[2].Y);
									link.UpdateFromPoints();
								}
								y += dist;
								idx++;
							}
						}

						foreach (AbstractFCNode fcNode in subgraph.Nodes)
						{
							DiagramNode node = fcNode.Owner as DiagramNode;
							if (node == null)
								continue;

							List<DiagramLink> links = node.IncomingLinks.Where(
								l => l.EndPoint.X > l.StartPoint.X).ToList();
							if (links.Count < 2)
								continue;

							links.Sort((l1, l2) => l1.StartPoint.Y.CompareTo(l2.StartPoint.Y));
							float dist = Math.Min(distance, node.Bounds.Height / (links.Count + 1));
							float y = node.GetCenter().Y - dist * (links.Count - 1) / 2;
							int idx = 0;
							foreach (DiagramLink link in links)
							{
								int cp = link.ControlPoints.Count;
								link.EndPoint = new PointF(node.Bounds.Left, y);
								link.ControlPoints[cp - 2] =
									new PointF(link.ControlPoints[cp - 2].X, y);

								if (link.SegmentCount > 1)
								{
									float offs = Math.Abs(idx - links.Count / 2) * distance - links.Count / 4 * distance;

									link.ControlPoints[cp - 2] =
										new PointF(link.ControlPoints[cp - 2].X - offs, link.ControlPoints[cp - 2].Y);
									link.ControlPoints[cp - 3] =
										new PointF(link.ControlPoints[cp - 3].X - offs, link.ControlPoints[cp - 3].Y);
									link.UpdateFromPoints();
								}

								y += dist;
								idx++;
							}
						}
					}
				}
			}

			// Cascading was applied only to place the points; the original shape is put back while
			// the orthogonal path is kept. It needs originalShapes from StartLayout, and a link
			// added after StartLayout has no entry there and would cause a lookup failure.
			if (KeepLinkShapes && linkType == LayeredLayoutLinkType.Cascading)
			{
				foreach (var item in diagram.Links)
				{
					var originalShape = originalShapes[item];
					if (item.Shape != originalShape)
					{
						var points = item.ControlPoints.Clone();
						item.Shape = originalShape;
						item.AssignOrthogonalPath(points);
					}
				}
			}

			ProcessRegisteredObjects();
			EndLayout(diagram);
		}

		private Obvebex.MindFusion.Layout.LayeredLayout CreateLayout()
		{
			return new Obvebex.MindFusion.Layout.LayeredLayout();
		}

		private LayeredLayoutInfo CreateLayoutInfo()
		{
			LayeredLayoutInfo info = new LayeredLayoutInfo();

			info.LinksCompactFactor = LinksCompactFactor;
			info.Direction = (Obvebex.MindFusion.Layout.Direction)this.Direction;
			info.LayerDistance = LayerDistance;
			info.NodeDistance = NodeDistance;
			info.Orientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
			info.SplitLayers = SplitLayers;
			info.Margins = Margins;
			info.TimeLimit = TimeLimit;
			info.SwapPairsIterations = SwapPairsIterations;
			info.IgnoreNodeSize = IgnoreNodeSize;
			info.EnableCustomLayers = EnableCustomLayers;
			info.EnforceLinkFlow = EnforceLinkFlow;
			info.StraightenLongLinks = StraightenLongLinks;
			info.StableSort = StableSort;

			return info;
		}

		#region Public interface
		/// <summary>
		/// Gets a value indicating the name of this layout algorithm.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Name { get { return "Layered layout"; } }

		/// <summary>
		/// The default margins are 5 by 5 when none are given.
		/// </summary>
		protected internal override SizeF DefaultMarginValue { get { return new SizeF(5, 5); } }

		/// <summary>
		/// Gets or sets the orientation of the layout.
		/// </summary>
		[Category("Settings")]
		[Description("The orientation of the layout.")]
		[DefaultValue(typeof(Obvebex.MindFusion.Diagramming.Layout.Orientation), "Vertical")]
		public Orientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		/// <summary>
		/// Gets or sets the direction of the layout.
		/// </summary>
		[Category("Settings")]
		[Description("The direction of the layout.")]
		[DefaultValue(typeof(Obvebex.MindFusion.Diagramming.Layout.Direction), "Straight")]
		public Direction Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		/// <summary>
		/// Gets or sets the distance between adjacent layers.
		/// </summary>
		[Category("Settings")]
		[Description("The distance between adjacent layers.")]
		[DefaultValue(25f)]
		public float LayerDistance
		{
			get { return _layerDistance; }
			set { _layerDistance = value; }
		}

		/// <summary>
		/// Gets or sets the minimal distance between adjacent nodes on the same layer.
		/// </summary>
		[Category("Settings")]
		[Description("The minimal distance between adjacent nodes on the same layer.")]
		[DefaultValue(20f)]
		public float NodeDistance
		{
			get { return _nodeDistance; }
			set { _nodeDistance = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a layer will be split
		/// into two, when this is thought as leading to a better layout.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool SplitLayers
		{
			get { return _splitLayers; }
			set { _splitLayers = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating how much to compact the outermost arrows.
		/// </summary>
		[Category("Settings")]
		[Description("A value indicating how much to compact the outermost arrows.")]
		[DefaultValue(typeof(float), "1")]
		public float LinksCompactFactor
		{
			get { return _compactFactor; }
			set { _compactFactor = value; }
		}

		/// <summary>
		/// Gets or sets a time-out value in milliseconds for the layout algorithm.
		/// </summary>
		[Category("Settings")]
		[Description("A time-out value for the path-finding part of the layered layout algorithm.")]
		[DefaultValue(10000L)]
		public long TimeLimit
		{
			get { return _timeLimit; }
			set { _timeLimit = value; }
		}

		/// <summary>
		/// Gets or sets the number of pair-swap iterations that LayeredLayout performs
		/// on each layer.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies how many times to perform pair-swapping iterations on each layer.")]
		[DefaultValue(5)]
		public int SwapPairsIterations
		{
			get { return _swapPairsIterations; }
			// Negative values become 0; values above 5 are kept but a warning is written to the
			// debug output.
			set
			{
				if (value < 0)
					value = 0;
				if (value > 5)
					Debug.WriteLine("WARNING: 3 or 4 pair-swap sweeps are usually enough for LayeredLayout to find a good enough layout according to the evaluation function. The function reaches a (local) minima at that point, and setting larger SwapPairIterations values does not help finding better configurations, but just wastes processing time.");
				_swapPairsIterations = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the diagram node from which
		/// the spanning tree construction starts. If no value is specified,
		/// an arbitrary node will be chosen as root.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public DiagramNode Root
		{
			get { return _root; }
			set { _root = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether LayeredLayout
		/// will include the sizes of nodes in calculating the distance between
		/// nodes of the same layer.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether the distance between adjacent nodes in the final layout should be independent of the nodes' size.")]
		[DefaultValue(true)]
		public bool IgnoreNodeSize
		{
			get { return ignoreNodeSize; }
			set { ignoreNodeSize = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layered layout
		/// will honor the LayeredLayoutTraits.Layer flags
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to indicating whether the layered layout will honor the LayeredLayoutTraits.Layer flags.")]
		[DefaultValue(false)]
		public bool EnableCustomLayers
		{
			get { return enableCustomLayers; }
			set { enableCustomLayers = value; }
		}

		/// <summary>
		/// Gets or sets the appearance of the links in the final layout.
		/// </summary>
		[Category("Settings")]
		[Description("The appearance of the links in the final layout.")]
		[DefaultValue(typeof(LayeredLayoutLinkType), "Straight")]
		public LayeredLayoutLinkType LinkType
		{
			get { return linkType; }
			set { linkType = value; }
		}

		/// <summary>
		/// Gets or sets the distance between parallel cascading links.
		/// </summary>
		[Category("Settings")]
		[Description("The distance between parallel cascading links.")]
		[DefaultValue(0)]
		public float LinkPadding { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to preserve
		/// initial Shape value of links when LinkType is set to
		/// LayeredLayoutLinkType.Cascading.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to preserve initial Shape value of links when LinkType is set to LayeredLayoutLinkType.Cascading.")]
		[DefaultValue(false)]
		public bool KeepLinkShapes { get; set; }

		/// <summary>
		/// Null until a layout has run.
		/// </summary>
		LayeredLayoutStatistics statistics;

		/// <summary>
		/// Gets the statistics collected by the layered layout.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LayeredLayoutStatistics Statistics
		{
			get { return statistics; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to preserve position of the root node in the layout.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to preserve the position of the root node.")]
		[DefaultValue(false)]
		public bool KeepRootPosition
		{
			get { return keepRootPosition; }
			set { keepRootPosition = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to attempt to force
		/// all links to go in the same direction
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to attempt to force all links to go in the same direction.")]
		[DefaultValue(false)]
		public bool EnforceLinkFlow
		{
			get { return enforceLinkFlow; }
			set { enforceLinkFlow = value; }
		}

		/// <summary>
		/// Gets or sets whether long links should be straightened.
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether the layout algorithm should strive to straighten links that cross more than one layer of the graph.")]
		[DefaultValue(false)]
		public bool StraightenLongLinks
		{
			get { return _straightenLongLinks; }
			set { _straightenLongLinks = value; }
		}

		/// <summary>
		/// Gets or sets whether to apply stable sorting
		/// </summary>
		[Category("Settings")]
		[Description("Specifies whether to apply stable sorting during the layout algorithm. Stable sorting sometimes produces more readable results.")]
		[DefaultValue(false)]
		public bool StableSort
		{
			get { return stableSort; }
			set { stableSort = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the start node of
		/// the layered layout.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public DiagramNode StartNode
		{
			get { return _startNode; }
			set { _startNode = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the end node of
		/// the layered layout.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public DiagramNode EndNode
		{
			get { return _endNode; }
			set { _endNode = value; }
		}
		#endregion

		/// <summary>
		/// The default values below should match the DefaultValue attributes on the properties.
		/// </summary>
		Orientation _orientation = Orientation.Vertical;
		Direction _direction = Direction.Straight;
		float _layerDistance = 25;
		float _nodeDistance = 20;
		bool _splitLayers = false;
		float _compactFactor = 1;
		long _timeLimit = 10000;		// 10 sec.
		DiagramNode _root = null;
		int _swapPairsIterations = 5;
		bool ignoreNodeSize = true;
		LayeredLayoutLinkType linkType = LayeredLayoutLinkType.Straight;
		bool enableCustomLayers = false;
		bool keepRootPosition = false;
		bool enforceLinkFlow = false;
		bool _straightenLongLinks = false;
		bool stableSort = false;
		DiagramNode _startNode;
		DiagramNode _endNode;

		Dictionary<DiagramLink, LinkShape> originalShapes;
	}

	/// <summary>
	/// Readonly database of statistics collected during a layered layout.
	/// </summary>
	public sealed class LayeredLayoutStatistics
	{
		#region Constructor
		internal LayeredLayoutStatistics()
		{
			nodeLayerIndices =
				new Dictionary<DiagramNode, int>();
			nodeGridPositions =
				new Dictionary<DiagramNode, double>();
			linkLayerCount =
				new Dictionary<DiagramLink, int>();
		}
		#endregion

		/// <summary>
		/// Copies results keyed by layout nodes and links onto their diagram owners; an item
		/// missing from the source is left out. Dummy items have no owner and are left out as
		/// well.
		/// </summary>
		internal void Add(
			Obvebex.MindFusion.Layout.LayeredLayoutStatistics original,
			FCGraph graph)
		{
			foreach (AbstractFCNode fcNode in graph.Nodes)
			{
				if (fcNode.Owner as DiagramNode == null)
					continue; // dummy node
				if (original.NodeLayerIndices.ContainsKey(fcNode))
					nodeLayerIndices[fcNode.Owner as DiagramNode] =
						original.NodeLayerIndices[fcNode];
				if (original.NodeGridPositions.ContainsKey(fcNode))
					nodeGridPositions[fcNode.Owner as DiagramNode] =
						original.NodeGridPositions[fcNode];
			}

			foreach (AbstractFCLink fcLink in graph.Links)
			{
				if (fcLink.Owner as DiagramLink == null)
					continue; // dummy link
				if (original.LinkLayerCount.ContainsKey(fcLink))
					linkLayerCount[fcLink.Owner as DiagramLink] =
						original.LinkLayerCount[fcLink];
			}

			// Overwritten by each subgraph, so LayerCount holds the value from the last subgraph
			// that was added.
			layerCount = original.LayerCount;
		}

		Dictionary<DiagramNode, int> nodeLayerIndices;
		Dictionary<DiagramNode, double> nodeGridPositions;
		Dictionary<DiagramLink, int> linkLayerCount;
		int layerCount;

		/// <summary>
		/// Gets a dictionary that contains the final layer index of
		/// every node laid out by the layered layout.
		/// </summary>
		public Dictionary<DiagramNode, int> NodeLayerIndices
		{
			get { return nodeLayerIndices; }
		}

		/// <summary>
		/// Gets a dictionary that contains the final grid position
		/// of every node laid out by the layered layout.
		/// </summary>
		public Dictionary<DiagramNode, double> NodeGridPositions
		{
			get { return nodeGridPositions; }
		}

		/// <summary>
		/// Gets a dictionary that contains the number of layers
		/// that each link spans.
		/// </summary>
		public Dictionary<DiagramLink, int> LinkLayerCount
		{
			get { return linkLayerCount; }
		}

		/// <summary>
		/// Gets the number of layers computed by the layered layout.
		/// </summary>
		public int LayerCount
		{
			get { return layerCount; }
		}
	}
}
