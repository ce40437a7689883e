using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Obvebex.MindFusion.Diagramming.Commands;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Diagramming.Manipulators;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Animations;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Drawing;
using Bounds = System.Drawing.RectangleF;
using Point = System.Drawing.PointF;
using Size = System.Drawing.SizeF;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;


namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	///   Represents a diagram node the contains other nodes.
	/// </summary>
	/// <remarks>
	///   <para>
	///     Container nodes are diagram nodes with the additional functionality of 
	///     containing other nodes. You can add and remove nodes at run time using the 
	///     <see cref="ContainerNode.Add"/> and <see cref="ContainerNode.Remove"/> methods. 
	///     Add operation is also available via drag and drop.
	///   </para>
	///   <para>
	///     When a container is moved all contained items move together with it. 
	///     This includes nodes, links and nested containers.
	///   </para>
	///   <para>
	///     Every container may show a caption on its top. You can use the 
	///     <see cref="ContainerNode.Caption"/> and <see cref="ContainerNode.CaptionFormat"/> 
	///     properties to customize the text displayed in the caption. 
	///   </para>
	///   <para>
	///     A container node may be folded to compact the presentation of its 
	///     content. Links attached to nodes contained in a folded container are 
	///     updated to attach to the container. Folds can be made through the API 
	///     (<see cref="ContainerNode.Folded"/>) or interactively at run time if 
	///     <see cref="ContainerNode.Foldable"/> is enabled.
	///   </para>
	///   <para>
	///     Moving a container node moves all contained objects, incl. container nodes. 
	///     Moving content outside the container removes it. 
	///   </para>
	/// </remarks>
	public class ContainerNode : DiagramNode, Scrollable
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="ContainerNode"/> class.
		/// </summary>
		public ContainerNode()
		{
			// Static flag, set by every constructor, so it turns on as soon as any container
			// exists and never turns off here.
			UsingContainerNodes = true;
			highlightPen = new Drawing.Pen(Color.LightSkyBlue, 0.5f);
			highlight = false;
			margin = 10.0f;
			minimumSize = new Size(50.0f, 40.0f);
			captionBackBrush = null;
			captionHeight = 5.0f;
			shape = SimpleShape.Rectangle;
			EnabledHandles = AdjustmentHandles.Move;
			handlesStyle = HandlesStyle.MoveOnly;
			folded = false;
			foldIconSize = null;

			// SetFoldable adds the Folder manipulator when foldable, so it is called rather than
			// assigning the field directly.
			SetFoldable(true);
			autoGrow = true;
			autoShrink = false;
			allowAddChildren = true;
			allowRemoveChildren = true;
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="ContainerNode"/> class with the 
		///   specified parent.
		/// </summary>
		/// <param name="parent">The diagram that hosts this container node.</param>
		public ContainerNode(Diagram parent)
			: base(parent)
		{
			UsingContainerNodes = true;
			// The diagram-wide pen is cloned so that editing this container's highlight pen does
			// not change the diagram default or other containers.
			highlightPen = (Drawing.Pen)parent.ContainerHighlightPen.Clone();
			highlight = false;
			margin = parent.ContainerMargin;
			minimumSize = parent.ContainerMinimumSize;
			SetText(parent.ContainerCaption);
			captionBackBrush = null;
			captionHeight = parent.ContainerCaptionHeight;
			shape = SimpleShape.Rectangle;
			EnabledHandles = AdjustmentHandles.Move;
			handlesStyle = HandlesStyle.MoveOnly;
			folded = false;
			foldIconSize = null;

			SetFoldable(parent.ContainersFoldable);
			autoGrow = true;
			autoShrink = false;
			foldedSize = parent.FoldedContainerSize;
			allowAddChildren = true;
			allowRemoveChildren = true;
		}

		/// <summary>Copy constructor.</summary>
		/// <param name="prototype">The prototype node.</param>
		public ContainerNode(ContainerNode prototype)
			: base(prototype)
		{
			UsingContainerNodes = true;
			// The prototype's pen is cloned so the copy and the prototype never share one pen
			// object.
			highlightPen = (Drawing.Pen)prototype.HighlightPen.Clone();
			highlight = false;
			margin = prototype.Margin;
			minimumSize = prototype.MinimumSize;
			captionBackBrush = prototype.captionBackBrush;
			captionHeight = prototype.CaptionHeight;
			shape = prototype.Shape;
			folded = prototype.folded;
			foldIconSize = prototype.foldIconSize;

			// Goes through SetFoldable so the copy gets its own Folder manipulator, not a
			// reference to the prototype's.
			SetFoldable(prototype.foldable);
			autoDeleteChildren = prototype.autoDeleteChildren;
			autoGrow = prototype.autoGrow;
			autoShrink = prototype.autoShrink;
			foldedSize = prototype.FoldedSize;
			unfoldedSize = prototype.unfoldedSize;
			allowAddChildren = prototype.allowAddChildren;
			allowRemoveChildren = prototype.allowRemoveChildren;
			clipChildren = prototype.clipChildren;
			// Creates fresh scroll bars bound to this instance. Scroll offsets are not copied
			// here; Clone copies them only for clipboard copies.
			SetScrollable(prototype.scrollable);
		}

		/// <summary>Makes a copy of this item.</summary>
		/// <param name="clipboard">Indicates whether the copy will be stored in the clipboard</param>
		/// <returns>The copy.</returns>
		/// <remarks>
		///   Overridden to perform a full copy including content.
		/// </remarks>
		public override DiagramItem Clone(bool clipboard)
		{
			// The copy constructor copies settings only. The children collection starts empty, so
			// contained nodes are not duplicated by this call.
			ContainerNode clone = new ContainerNode(this);

			// Scroll offsets are copied without moving any content (scrollContent is false),
			// because the clone has no children to translate yet.
			if (clipboard)
			{
				clone.SetScrollX(scrollX, false);
				clone.SetScrollY(scrollY, false);
			}

			return clone;
		}

		/// <summary>
		///   Adds a diagram node to the container.
		/// </summary>
		/// <param name="node">The node being added.</param>
		/// <remarks>
		///   Creates an add to container command that adds the node to this
		///   container.
		/// </remarks>
		public void Add(DiagramNode node)
		{
			// The collection is created with false, as also used for single-node lists in
			// OnDropOver.
			DiagramNodeCollection nodes =
				new DiagramNodeCollection(false) { node };

			// Goes through a command so that the add can be undone; the false flag differs from
			// the drag-and-drop path in OnDropOver, which passes true.
			AddToContainerCmd cmd =
				new AddToContainerCmd(this, nodes, false);
			cmd.Execute();
		}

		/// <summary>
		/// Performs the actual add and returns false without changing anything when the node is
		/// this container, null, already a direct child, an ancestor of this container, or a group
		/// member of it. The checks run before Detach so a rejected node keeps its current
		/// container.
		/// </summary>
		internal bool DoAddNode(DiagramNode node, DiagramNodeCollection addedNodes)
		{
			if (node == this || node == null)
				return false;

			if (node.Container == this)
				return false;

			ContainerNode cn = node as ContainerNode;
			// Adding a container that already holds this container, directly or through nesting,
			// would create a containment cycle.
			if (cn != null && cn.ContainsRecursively(this))
				return false;

			if (node.GroupContains(this))
				return false; // Cannot add a group member to its own parent

			// Detach runs before the node joins children, so a node is never listed in two
			// containers at once.
			node.Detach();
			children.Add(node);
			node.Container = this;

			// addedNodes is optional; the command can pass it to collect the nodes that were
			// actually added.
			if (addedNodes != null)
				addedNodes.Add(node);

			// Containment changes which items draw inside which container, so the diagram's
			// z-order has to be rebuilt.
			if (Parent != null)
				Parent.InvalidateZOrder();

			return true;
		}

		/// <summary>
		/// Used while loading. It skips every check in DoAddNode and does not invalidate the
		/// z-order; OnLoad does that once at the end.
		/// </summary>
		internal void AddDeserializedNode(DiagramNode node)
		{
			children.Add(node);
			node.Container = this;
		}

		/// <summary>
		///   Removes the specified node from the container.
		/// </summary>
		/// <param name="node">The node being removed.</param>
		/// <remarks>
		///   Creates a remove from container command that removes the specified node 
		///   from this container. 
		/// </remarks>
		public void Remove(DiagramNode node)
		{
			// Goes through a command so that the removal can be undone.
			new RemoveFromContainerCmd(this, node, false).Execute();
		}

		/// <summary>
		/// Returns false and changes nothing for null or for a node that is not a direct child.
		/// Container is cleared first so any code reacting to the change already sees the node as
		/// detached.
		/// </summary>
		internal bool DoRemoveNode(DiagramNode node, bool updateBounds)
		{
			if (node == null)
				return false;

			if (node.Container != this)
				return false;

			node.Container = null;
			children.Remove(node);
			// Callers that remove many children in a row, like OnRemove, pass false and skip the
			// resize on each step.
			if (updateBounds)
				UpdateBoundsImpl(true);

			if (Parent != null)
			{
				Parent.RaiseContainerChildRemoved(this, node);
				Parent.InvalidateZOrder();
			}

			return true;
		}

		/// <summary>
		///   Resizes the container to fit its children.
		/// </summary>
		/// <param name="allowShrink">Indicates whether resizing may shrink the container.</param>
		/// <param name="margins">The margins around contents used during resize.</param>
		/// <remarks>
		///   If <paramref name="margins"/> is empty, the container's margin is used.
		/// </remarks>
		public void ResizeToFitChildren(bool allowShrink, SizeF margins)
		{
			// Passing true includes links whose both ends are inside this container. An empty
			// result, meaning no visible children, leaves the bounds unchanged.
			RectangleF naturalBounds = GetContentBounds(true);
			if (naturalBounds.IsEmpty)
				return;

			// An empty SizeF means both components are zero, so margins of (0, 0) cannot be
			// requested explicitly; they fall back to the container margin.
			if (margins.IsEmpty)
				margins = new SizeF(margin, margin);

			naturalBounds.Inflate(margins);
			// The caption band sits above the content. For example, content at Y = 100 with margin
			// 10 and caption height 5 gives a top of 85 and a height of content + 20 + 5.
			naturalBounds.Y -= captionHeight;
			naturalBounds.Height += captionHeight;

			// Without shrinking, the current bounds are kept and only extended to fit the content.
			if (!allowShrink)
				naturalBounds = InternalUtils.UnionRects(naturalBounds, BoundsStorage);

			// The change is bracketed by OnModifyItem and OnCompleteModify so the resize becomes a
			// single undoable step.
			if (Parent != null)
				Parent.UndoManager.OnModifyItem(this);

			SetBoundsImpl(naturalBounds, true);

			if (Parent != null)
				Parent.UndoManager.OnCompleteModify();
		}

		/// <inheritdoc />
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			// The base class draws the container itself; this override then draws the children on
			// top.
			base.Draw(graphics, options);

			// A folded container shows only its caption bar, so its children are not drawn at all.
			if (!folded)
			{
				// Children are drawn only when there is room below the caption.
				if (BoundsStorage.Height > captionHeight)
				{
					GraphicsPath contentPath = null;
					GraphicsPath framePath = null;
					GraphicsState clipState = null;
					// Clipping is set up only when there is something to draw. GetContentPath
					// returns null for a zero-sized content area, and drawing then proceeds
					// without clipping.
					if (clipChildren && zOrder.Count > 0)
					{
						contentPath = this.GetContentPath();
						if (contentPath != null)
						{
							// The state is saved before the clip is narrowed so it can be restored
							// after the children are drawn.
							clipState = graphics.Save();
							graphics.SetClip(contentPath, CombineMode.Intersect);

							// For a rounded shape the content rectangle is also intersected with
							// the rounded frame, so children do not spill past the rounded
							// corners.
							if (shape == SimpleShape.RoundedRectangle)
							{
								framePath = this.GetFramePath();
								graphics.SetClip(framePath, CombineMode.Intersect);
							}
						}
					}

					if (Parent != null)
					{
						// Items marked TopLevel are drawn by the diagram itself, so they are
						// skipped here to avoid drawing them twice.
						if (Parent.ShadowsStyle == ShadowsStyle.ZOrder)
						{
							foreach (DiagramItem item in zOrder)
								if (!item.TopLevel)
									Parent.DrawItemWithShadow(graphics, item, false,
										BoundsStorage);
						}
						else
						{
							foreach (DiagramItem item in zOrder)
								if (!item.TopLevel)
									Parent.DrawItem(graphics, item, false,
										BoundsStorage);
						}
					}

					// Paths and the saved state exist only when clipChildren was true, so clean-up
					// is limited to that case.
					if (clipChildren)
					{
						if (contentPath != null)
							contentPath.Dispose();

						if (framePath != null)
							framePath.Dispose();

						// Restoring the state removes the clip, so siblings drawn after this
						// container are not clipped.
						if (clipState != null)
							graphics.Restore(clipState);
					}
				}
			}
		}

		/// <inheritdoc />
		public override void DrawLocal(IGraphics graphics, RenderOptions options)
		{
			if (!ShouldRender())
				return;

			RectangleF bounds = GetLocalBounds();
			RectangleF brushBounds = bounds;

			// When the interior is disabled, a fully transparent brush is used so the fill calls
			// below still have a valid brush.
			Brush brush = options.EnableInterior ?
				EffectiveBrush : new SolidBrush(Color.FromArgb(0, 255, 255, 255));
			
			// During a drag over the container the highlight pen replaces the normal outline pen.
			Pen pen = highlight ? highlightPen : EffectivePen;

            DrawParams drawParams =
                new DrawParams(this)
                {
                    Graphics = graphics,
                    Shadow = false,
                    Options = options,
                    Brush = brush,
                    Pen = pen,
                    BrushBounds = brushBounds,
                    SystemBrush = brush.CreateGdiBrush(brushBounds, -brushBounds.X, -brushBounds.Y),
                    SystemPen = pen.CreateGdiPen(graphics),
                    IsEllipse = false,
                    OriginalBounds = bounds,
                    RotatedBounds = DiagramNode.GetRotatedBounds(bounds, GetLocalCenter(), GetRotationAngle())
                };

			GraphicsPath path = null;
			// A rounded path is built only for positive sizes; with a zero or negative size path
			// stays null and neither fill nor frame is drawn for the rounded shape.
			if (shape == SimpleShape.RoundedRectangle &&
				bounds.Width > 0 && bounds.Height > 0)
			{
				// Without a parent diagram the corner radius falls back to 4.
				float radius =
					Parent != null ?
					Constants.GetRoundRectArc(Parent.MeasureUnit,
						Parent.RoundRectFactor) : 4;
				
				path = InternalUtils.GetRoundRect(bounds.X, bounds.Y,
					bounds.Width, bounds.Height, radius);

				drawParams.Path = path;
			}

			ApplyAllEffects(drawParams, EffectPhase.BeforeFill);

			// Any shape other than Rectangle is filled only through the rounded path.
			if (shape == SimpleShape.Rectangle)
			{
				graphics.FillRectangle(
					drawParams.SystemBrush,
					bounds);
			}
			else
			{
				if (path != null)
					graphics.FillPath(drawParams.SystemBrush, path);
			}

			ApplyAllEffects(drawParams, EffectPhase.AfterFill);

			// render a custom back brush for the caption
			if (captionHeight > 0.0f && options.EnableInterior)
			{
				RectangleF brushRect = bounds;
				// The caption band is made taller by one pen width and then shrunk by a pen width
				// on every side, so the fill stays inside the outline. For example, with caption
				// height 5 and pen width 0.5 the band becomes 5.5 tall and then 4.5 tall, starting
				// 0.5 below the top.
				brushRect.Height = captionHeight + drawParams.SystemPen.Width;
				brushRect.Inflate(-drawParams.SystemPen.Width, -drawParams.SystemPen.Width);

				System.Drawing.Brush captionBrush =
					GetEffectiveCaptionBackBrush(brushRect, -brushRect.X, -brushRect.Y);

				// GetEffectiveCaptionBackBrush returns null when neither this container nor its
				// style sets a caption background, so nothing is painted.
				if (captionBrush != null)
				{
					GraphicsState clipState = null;
					// For a rounded shape the caption fill is clipped to the rounded path so that
					// it does not cover the corners.
					if (path != null)
					{
						clipState = graphics.Save();
						graphics.SetClip(path, CombineMode.Intersect);
					}

					graphics.FillRectangle(captionBrush, brushRect);
					// The caller owns the brush returned by GetEffectiveCaptionBackBrush and must
					// dispose of it.
					captionBrush.Dispose();

					if (clipState != null)
						graphics.Restore(clipState);
				}
			}

			// draw outline
			if (options.CatchGdiPlusExceptions == true)
			{
				// When the option is set, exceptions from GDI+ while drawing the outline are
				// swallowed and drawing continues.
				try
				{
					DrawFrame(graphics, drawParams, bounds, path);
				}
				catch { };
			}
			else
				DrawFrame(graphics, drawParams, bounds, path);

			ApplyAllEffects(drawParams, EffectPhase.AfterOutline);

			if (captionHeight > 0)
			{
				// The caption text is drawn only when the scale is above 1, the caption is not
				// empty, and text output is enabled.
				if (options.Scale > 1 &&
					Caption.Length > 0 && options.EnableText)
				{
					// A hyperlink wraps the caption text only when the item has a non-empty link
					// and the render options enable hyperlinks.
					bool drawHyperLink = HyperLink != null && HyperLink != "" &&
						options.HyperLinkStyle != 0;
					if (drawHyperLink)
						graphics.BeginHyperLink(HyperLink, options.HyperLinkTarget);

					// The caller owns this brush, so it is disposed right after use.
					System.Drawing.Brush brush2 = GetEffectiveCaptionBrush();
					// Text and Caption are the same value; the check above reads Caption and the
					// drawing call uses Text.
					graphics.DrawString(Text,
						EffectiveFont,
						brush2,
						GetCaptionRect(),
						CaptionFormat);

					brush2.Dispose();

					if (drawHyperLink)
						graphics.EndHyperLink();
				}

				// The separator line under the caption is drawn only while unfolded and only when
				// the caption is shorter than the node.
				if (!folded && bounds.Top + captionHeight < bounds.Bottom)
					graphics.DrawLine(
						drawParams.SystemPen,
						new PointF(bounds.Left, bounds.Top + captionHeight),
						new PointF(bounds.Right, bounds.Top + captionHeight));
			}

			DrawManipulators(graphics, false, true);

			// Releases the GDI brush and pen created for drawParams.
			drawParams.Dispose(true);
		}

		/// <summary>
		/// For the rounded shape the frame is drawn only when a path exists; with a null path
		/// nothing is drawn.
		/// </summary>
		private void DrawFrame(IGraphics graphics, DrawParams drawParams,
			RectangleF rect, GraphicsPath roundRect)
		{
			if (shape == SimpleShape.Rectangle)
			{
				graphics.DrawRectangle(drawParams.SystemPen,
					rect.Left, rect.Top, rect.Width, rect.Height);
			}
			else
			{
				if (roundRect != null)
					graphics.DrawPath(drawParams.SystemPen, roundRect);
			}
		}

		/// <summary>
		/// Builds the frame in diagram coordinates, including rotation, for use as a clip. Returns
		/// null for a zero or negative size, and the caller then skips the extra clip.
		/// </summary>
		private GraphicsPath GetFramePath()
		{
			RectangleF rect = this.Bounds;

			if (rect.Width > 0 && rect.Height > 0)
			{
				GraphicsPath path = null;

				if (shape == SimpleShape.RoundedRectangle)
				{
					float radius = Parent != null ?
						Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4f;

					path = InternalUtils.GetRoundRect(rect.X, rect.Y,
						rect.Width, rect.Height, radius);
				}
				else
				{
					path = new GraphicsPath();
					path.AddRectangle(rect);
				}

				float angle = GetRotationAngle();
				if (angle != 0.0f)
				{
					PointF center = GetCenter();
					Matrix matrx = new Matrix();
					matrx.RotateAt(angle, center);
					path.Transform(matrx);
				}

				return path;
			}

			return null;
		}

		/// <summary>
		/// The content area is the bounds minus the caption band and minus any visible scroll-bar
		/// tracks, so children are not drawn under the scroll bars. For example, height 100,
		/// caption 5 and a horizontal track 4 tall leave 91.
		/// </summary>
		private GraphicsPath GetContentPath()
		{
			RectangleF rect = this.Bounds;
			rect.Y += captionHeight;
			rect.Height -= captionHeight;

			if (horizontalScrollBar != null && !horizontalScrollBar.Hidden)
				rect.Height = rect.Height - horizontalScrollBar.GetTrackArea().Height;

			if (verticalScrollBar != null && !verticalScrollBar.Hidden)
				rect.Width = rect.Width - verticalScrollBar.GetTrackArea().Width;

			// Returns null when the caption and scroll bars leave no area, for example when the
			// caption is at least as tall as the node.
			if (rect.Width > 0 && rect.Height > 0)
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(rect);

				float angle = GetRotationAngle();
				if (angle != 0.0f)
				{
					PointF center = GetCenter();
					Matrix matrx = new Matrix();
					matrx.RotateAt(angle, center);
					path.Transform(matrx);
				}

				return path;
			}

			return null;
		}

		/// <inheritdoc />
		internal override GraphicsPath CreateOutlinePath(bool includeRotation)
		{
			RectangleF rect = GetLocalBounds();
			GraphicsPath path = null;
						
			switch (shape)
			{
				case SimpleShape.Rectangle:
					path = new GraphicsPath();
					path.AddRectangle(rect);
					break;

				case SimpleShape.RoundedRectangle:
					float radius =
						Parent != null ?
						Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor)
						: 4;
					path = InternalUtils.GetRoundRect(rect.X, rect.Y, rect.Width, rect.Height, 
                        radius);
					break;
			}

			float angle = GetRotationAngle();
			if (path != null && angle != 0.0f && includeRotation)
			{
				PointF center = GetLocalCenter();
				Matrix matrx = new Matrix();
				matrx.RotateAt(angle, center);
				path.Transform(matrx);
			}

			return path;
		}

		/// <inheritdoc />
		internal override Region GetRgnInRect(RectangleF rc)
		{
			// Any other shape value yields null.
			switch (Shape)
			{
				case SimpleShape.Rectangle:
					return new Region(rc);

				case SimpleShape.RoundedRectangle:
					float radius =
						Parent != null ?
						Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor)
						: 4;
					return InternalUtils.CreateRoundRectRgn(rc, radius);
			}
			return null;
		}

		/// <summary>
		/// The rectangle is in local coordinates (origin 0,0). Unfolded it covers only the caption
		/// band; folded it covers the whole node.
		/// </summary>
		private RectangleF GetCaptionRect()
		{
			RectangleF rect = Utilities.NormalizeRect(BoundsStorage);

			if (!folded)
				rect.Height = captionHeight;

			// When foldable, the width of the fold button is reserved on the caption row. Its
			// width is FoldIconSize, or the caption height when that is not set.
			if (foldable)
				rect.Width -= foldIconSize.HasValue ? foldIconSize.Value : captionHeight;

			rect.X = 0;
			rect.Y = 0;
			rect = ApplyPadding(rect, TextPadding);

			return rect;
		}

		/// <summary>
		///   Gets the area that must be repainted if the item changes.
		/// </summary>
		/// <param name="includeConnected">
		///   Indicates whether the area should include connected items, such as 
		///   attached links.
		/// </param>
		public override RectangleF GetRepaintRect(bool includeConnected)
		{
			RectangleF result = base.GetRepaintRect(includeConnected);

			if (includeConnected)
			{
				foreach (DiagramNode node in children)
				{
					RectangleF rc = node.GetRepaintRect(true);
					result = InternalUtils.UnionNonEmptyRects(result, rc);
				}
			}

			return result;
		}

		/// <summary>
		/// A direct child is constrained to the area below the caption; any other dependent node
		/// gets the full bounds.
		/// </summary>
		internal override RectangleF AreaForDependentNode(DiagramNode node)
		{
			RectangleF resizeRect = BoundsStorage;
			if (node.Container == this)
			{
				resizeRect.Y += captionHeight;
				resizeRect.Height -= captionHeight;
			}
			return resizeRect;
		}

		/// <summary>
		/// Rebuilds the list of items drawn inside this container, sorted by each item's
		/// runtimeIndex so children keep the diagram-wide stacking order.
		/// </summary>
		internal void UpdateZOrder()
		{
			zOrder.Clear();
			VisitChildren(AddToZ);
			// The items come from several sources (children, attached nodes, links), so their
			// order is only meaningful after sorting.
			zOrder.Sort(IndexComparer.Instance);
		}

		private class IndexComparer : IComparer<DiagramItem>
		{
			int IComparer<DiagramItem>.Compare(DiagramItem item1, DiagramItem item2)
			{
				return item1.runtimeIndex.CompareTo(item2.runtimeIndex);
			}

			public static readonly IndexComparer Instance = new IndexComparer();
		}

		/// <summary>
		/// Visits each direct child, then the attachments of its subordinate group when that group
		/// follows containment (containers excluded), then every link that lies fully inside the
		/// container's scope.
		/// </summary>
		private void VisitChildren(VisitItem op)
		{
			foreach (DiagramNode node in children)
			{
				op(node);
				// Nested containers handle their own attachments, so they are skipped here.
				if (!(node is ContainerNode))
				{
					if (node.SubordinateGroup != null)
					{
						if (node.SubordinateGroup.FollowMasterContainment)
							node.SubordinateGroup.FollowContainment(op);
					}
				}
			}

			// GetLinksInScope marks links whose both ends are inside the scope with the value 3;
			// only these are visited.
			Dictionary<DiagramLink, int> traversedLinks = new Dictionary<DiagramLink, int>();
			GetLinksInScope(traversedLinks);

			foreach (var item in traversedLinks)
				if (item.Value == 3)  // both ends of the link are in scope
					op(item.Key);
		}

		internal override void VisitHierarchy(ItemVisitor visitor)
		{
			base.VisitHierarchy(visitor);
			foreach (DiagramNode node in children)
				node.VisitHierarchy(visitor);
		}

		/// <summary>
		/// Items added to a container's z-order are marked as not top level, which Draw relies on
		/// to decide who draws them.
		/// </summary>
		private void AddToZ(DiagramItem item)
		{
			zOrder.Add(item);
			item.topLevel = false;
		}

		/// <summary>
		/// Counts, for each link, how many of its ends lie among this container's children,
		/// attached nodes that follow containment, and nested content. A count of 2 or more then
		/// gets 1 added, so a link with both ends at this level ends at 3.
		/// </summary>
		internal void GetLinksInScope(Dictionary<DiagramLink, int> links)
		{
			foreach (var node in children)
			{
				foreach (var link in node.GetAllOutgoingLinks())
				{
					int val = 0;
					if (links.ContainsKey(link))
						val = links[link];
					links[link] = val + 1;
				}

				foreach (var link in node.GetAllIncomingLinks())
				{
					int val = 0;
					if (links.ContainsKey(link))
						val = links[link];
					links[link] = val + 1;
				}

				var cont = node as ContainerNode;
				// A nested container computes its counts separately and they are added in. A link
				// inside the nested container arrives as 3 and becomes 4 after the bump below, so
				// the outer container does not visit it as its own. A link from a nested child to
				// an outer child arrives as 1 (not bumped inside), becomes 2 with the outer end,
				// and then 3.
				if (cont != null)
				{
					Dictionary<DiagramLink, int> inner = new Dictionary<DiagramLink, int>();
					cont.GetLinksInScope(inner);
					foreach (var l in inner.Keys)
					{
						if (links.ContainsKey(l))
							links[l] += inner[l];
						else
							links[l] = inner[l];
					}
				}
				else
					if (node.SubordinateGroup != null)
					{
						if (node.SubordinateGroup.FollowMasterContainment)
							node.SubordinateGroup.GetLinksInScope(links);
					}
			}

			// The keys are copied to a list because the dictionary values change during the loop.
			foreach (var link in new List<DiagramLink>(links.Keys))
			{
				// The bump runs once per level, so it also applies to counts merged from nested
				// containers.
				if (links[link] >= 2)
					links[link]++;
			}
		}

		/// <inheritdoc />
		protected internal override void ScaleElements(float scale)
		{
			base.ScaleElements(scale);
			// The caption height is scaled together with the rest of the node, so the caption
			// keeps its proportion.
			CaptionHeight *= scale;
		}

		/// <inheritdoc />
		public override AdjustmentHandle HitTestHandle(Point point)
		{
			// In MoveOnly mode, a point over an interactive child gives no handle on the
			// container, so the click goes to the child instead of starting a move of the whole
			// container.
			if (handlesStyle == HandlesStyle.MoveOnly)
				foreach (var child in children)
					if (Parent.IsItemInteractive(child) && child.ContainsPoint(point))
						return null;
			return base.HitTestHandle(point);
		}

		internal override float GetCaptionHeight()
		{
			return captionHeight;
		}

		internal override bool IsShapeRoundRectangle()
		{
			return shape == SimpleShape.RoundedRectangle;
		}

		/// <inheritdoc />
		public override bool OnDragOver(DiagramItem item)
		{
			// Drops are refused before highlighting when adding children is disabled.
			if (!allowAddChildren)
				return false;

			if (item is DiagramNode || item is Selection)
			{
				// Nodes and selections may be dropped here; the container is highlighted until
				// OnDragOut.
				highlight = true;
				Parent.RedrawNonModifiedItems();
				return true;
			}
			return false;
		}

		/// <inheritdoc />
		public override void OnDragOut(DiagramItem item)
		{
			highlight = false;
			Parent.RedrawNonModifiedItems();
		}

		/// <inheritdoc />
		public override bool OnDropOver(DiagramItem item)
		{
			if (!allowAddChildren)
				return false;

			DiagramNodeCollection nodesForList = null;

			// When a selection is dropped, only the nodes not already inside a selected container
			// are collected, so a moved container brings its own content rather than having its
			// children added on their own.
			Selection sel = item as Selection;
			if (sel != null)
			{
				// A selected container is itself part of the dragged selection, so it cannot
				// accept that selection.
				if (this.Selected)
					return false;

				nodesForList = new DiagramNodeCollection();
				foreach (DiagramNode node in sel.Nodes)
					if (ContainerNode.GetSelectedContainer(node) == null)
						nodesForList.Add(node);
			}

			DiagramNode diaNode = item as DiagramNode;
			if (diaNode != null)
			{
				// A node dropped back into its current container counts as accepted and no command
				// is run.
				if (ContainerNode.GetContainer(diaNode) == this)
					return true;
				else
				{
					nodesForList = new DiagramNodeCollection(false);
					nodesForList.Add(diaNode);
				}
			}

			if (nodesForList != null && nodesForList.Count > 0)
			{
				// The command's result decides whether the drop is reported as accepted; an empty
				// list returns false.
				AddToContainerCmd cmd = new AddToContainerCmd(this, nodesForList, true);
				if (cmd.Execute())
					return true;
			}

			return false;
		}

		/// <inheritdoc />
		protected internal override void OnChildModified(DiagramNode node, AdjustmentHandles handle)
		{
			// if the child node is moved outside the container it must be removed

			if (node.Container != this)
				return;

			RemoveFromContainerCmd cmd = null;

			// Removal applies only to moves. Resizing a child never takes it out of the container.
			if (allowRemoveChildren)
			{
				if (handle == AdjustmentHandles.Move)
				{
					// With several nodes selected, the whole selection's bounds decide removal, so
					// the nodes of a group move leave or stay together.
					bool considerContainedNode = true;
					if (node.Selected && node.Parent != null)
					{
						if (node.Parent.Selection.Nodes.Count != 1)
							considerContainedNode = false;
					}

					// A lone child is removed only when it is fully outside: not contained in the
					// bounds and not intersecting the container.
					if (considerContainedNode &&
						!GetBounds().Contains(node.GetRotatedBounds()) &&
						!NodesIntersect(this, node))
					{
						cmd = new RemoveFromContainerCmd(this, node, true);
					}
					else if (node.Selected && !considerContainedNode)
					{
						// Several selected nodes are removed only when the selection rectangle
						// neither lies inside nor intersects the container.
						RectangleF selRect = node.Parent.Selection.Bounds;
						if (!GetBounds().Contains(selRect) && !selRect.IntersectsWith(GetBounds()))
							cmd = new RemoveFromContainerCmd(this, node, true);
					}
				}
			}

			// include links only for last node in the selection
			bool includeLinks =
				!node.Selected || node.Parent == null ||
				node == node.Parent.Selection.Nodes[node.Parent.Selection.Nodes.Count - 1];

			// Only the last selected node triggers a resize, so a multi-node move resizes the
			// container once instead of once per node.
			if (cmd != null)
			{
				cmd.UpdateBounds = includeLinks;
				cmd.Execute();
			}
			else
			{
				if (includeLinks)
				{
					UndoManager undoManager = Parent.UndoManager;
					// The container is recorded in the current modify command only when one is
					// open, so the resize is undone with the move.
					if (undoManager.CurrentModifyCmd != null)
						undoManager.OnModifyItem(this);

					UpdateBoundsImpl(true);
				}
			}
		}

		/// <summary>
		/// Computes new bounds. Folded, it uses FoldedSize, or caption height by minimum width when
		/// FoldedSize is empty. Unfolded, it applies the auto grow and shrink rules and the minimum
		/// size to the original bounds.
		/// </summary>
		private RectangleF CalcBounds(RectangleF originalBounds, bool includeLinks)
		{
			if (folded)
			{
				// The folded size keeps the current top-left corner.
				RectangleF foldedBounds = GetBounds();

				if (!foldedSize.IsEmpty)
				{
					foldedBounds.Width = foldedSize.Width;
					foldedBounds.Height = foldedSize.Height;
					return foldedBounds;
				}
				else
				{
					foldedBounds.Height = captionHeight;
					foldedBounds.Width = MinimumSize.Width;
					return foldedBounds;
				}
			}
			else
			{
				// With both automatic modes off, the bounds are never recalculated from content.
				if (!autoShrink && !autoGrow)
					return originalBounds;

				RectangleF naturalBounds = GetContentBounds(includeLinks);
				// With no visible children, auto shrink collapses to the minimum size at the
				// current position; otherwise the bounds stay unchanged.
				if (naturalBounds.IsEmpty)
				{
					if (!autoShrink)
						return originalBounds;
					else
					{
						RectangleF noContent = GetBounds();
						noContent.Height = MinimumSize.Height;
						noContent.Width = MinimumSize.Width;
						return noContent;
					}
				}

				RectangleF calcBounds = AddCaptionAndMargins(naturalBounds);
				// The comparison is done in unrotated coordinates, so intersect and union behave
				// as for an unrotated rectangle.
				calcBounds = ToNeutralPosition(calcBounds);

				RectangleF origNeutral = ToNeutralPosition(originalBounds);

				// Shrinking intersects with the content rectangle and growing unites with it. With
				// both on, the result equals the content rectangle, extended where needed to reach
				// the minimum size.
				if (autoShrink)
					origNeutral = RectangleF.Intersect(origNeutral, calcBounds);
				if (autoGrow)
					origNeutral = RectangleF.Union(origNeutral, calcBounds);
				// The minimum size is applied last, so it overrides shrinking. For example,
				// content 30 wide with minimum 50 gives 50.
				if (origNeutral.Width < minimumSize.Width)
					origNeutral.Width = minimumSize.Width;
				if (origNeutral.Height < minimumSize.Height)
					origNeutral.Height = minimumSize.Height;

				origNeutral = FromNeutralPosition(origNeutral);
				
				return origNeutral;
			}
		}

		/// <summary>
		/// Adds the margin on all sides and the caption height on top. With rotation, the enlarged
		/// rectangle is rotated about the content center and then unrotated about its own center,
		/// so the caption stays on the container's rotated top side.
		/// </summary>
		private RectangleF AddCaptionAndMargins(RectangleF contentRect)
		{			
			RectangleF calcBounds = contentRect;

			if (RotationAngle == 0.0f)
			{
				calcBounds.Inflate(margin, margin);
				calcBounds.Y -= captionHeight;
				calcBounds.Height += captionHeight;
			}
			else
			{
				PointF center = new PointF((calcBounds.X + calcBounds.Right) / 2, 
					(calcBounds.Y + calcBounds.Bottom) / 2);
				calcBounds.Inflate(margin, margin);
				calcBounds.Y -= captionHeight;
				calcBounds.Height += captionHeight;
				PointF[] point = InternalUtils.RectangleToPoints(calcBounds);
				InternalUtils.RotatePointsAt(point, center, RotationAngle);

				PointF boundsCenter = new PointF();
				foreach (PointF pnt in point)
				{
					boundsCenter.X += pnt.X;
					boundsCenter.Y += pnt.Y;
				}
				// The average of the four corners is the rectangle's center.
				boundsCenter.X /= 4;
				boundsCenter.Y /= 4;

				InternalUtils.RotatePointsAt(point, boundsCenter, -RotationAngle);
				calcBounds = RectangleF.FromLTRB(point[0].X, point[0].Y, point[2].X, point[2].Y);
			}

			return calcBounds;
		}

		private RectangleF GetContentBounds(bool includeLinks)
		{
			// Hidden children do not affect the content bounds. Returns Empty when none are
			// visible, which callers treat as "no content".
			IEnumerable<DiagramNode> nodes = children.Where(n => n.Visible);
			if (nodes.Any() == false)
				return RectangleF.Empty;

			RectangleF result = RectangleF.Empty;

			if (RotationAngle == 0.0f)
			{
				// A child with a subordinate group contributes the group's containment bounds, so
				// attached nodes also fit inside.
				result = nodes.Aggregate(result, (union, node) =>
					InternalUtils.UnionAccumulator(union, ContentBoundsForChild(node)));
			}
			// Find the smallest bounding box around all nodes so that the container
			// will still be a bounding box for them after it has been rotated
			else
			{
				// Corners are unrotated about the origin, boxed there, and rotated back. The box
				// is then unrotated about its own center, giving an axis-aligned rectangle that
				// becomes the tight rotated bounds once the container applies its rotation.
				PointF rotationCenter = new PointF(0.0f, 0.0f);

				// The extremes start at the opposite limits so that the first corner always
				// replaces them.
				float xmin = float.MaxValue;
				float ymin = float.MaxValue;
				float xmax = float.MinValue;
				float ymax = float.MinValue;
				foreach (DiagramNode node in nodes)
				{
					// Evaluate the bounding box for this node without rotation.
					foreach (PointF corner in node.GetCorners())
					{
						PointF rotatedCorner = InternalUtils.RotatePointAt(corner, rotationCenter, -RotationAngle);
						xmin = Math.Min(xmin, rotatedCorner.X);
						ymin = Math.Min(ymin, rotatedCorner.Y);
						xmax = Math.Max(xmax, rotatedCorner.X);
						ymax = Math.Max(ymax, rotatedCorner.Y);
					}
				}

				PointF[] rotatedPoints = new PointF[] { new PointF(xmin, ymin), new PointF(xmax, ymin),
														new PointF(xmax, ymax), new PointF(xmin, ymax) };

				InternalUtils.RotatePointsAt(rotatedPoints, rotationCenter, RotationAngle);
				float xAvg = 0.0f;
				float yAvg = 0.0f;
				foreach (var point in rotatedPoints)
				{
					xAvg += point.X;	
					yAvg += point.Y;
				}

				PointF currentCenter = new PointF(xAvg / 4.0f, yAvg / 4.0f);

				// Rotate the bounding box about its own center by -angle
				InternalUtils.RotatePointsAt(rotatedPoints, currentCenter, -RotationAngle);
				result = RectangleF.FromLTRB(rotatedPoints[0].X, rotatedPoints[0].Y,
					rotatedPoints[2].X, rotatedPoints[2].Y);
			}

			// Only links with both ends in this container are added; links to the outside may run
			// anywhere and must not stretch the bounds.
			if (includeLinks)
			{
				DiagramLinkCollection externalLinks = new DiagramLinkCollection();
				foreach (DiagramNode internalNode in EnumChildAndAttachedNodes())
					GetLinksToContainedNodes(externalLinks, internalNode);

				foreach (DiagramLink link in externalLinks)
				{
					if (GetContainer(link.Origin) == this &&
						GetContainer(link.Destination) == this)
					{
						result = RectangleF.Union(result, link.GetBounds());
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Yields direct children first, then the nodes attached to this container's own
		/// subordinate group.
		/// </summary>
		private System.Collections.Generic.IEnumerable<DiagramNode> EnumChildAndAttachedNodes()
		{
			foreach (DiagramNode node in children)
				yield return node;

			if (SubordinateGroup != null)
			{
				foreach (DiagramNode node in SubordinateGroup.AttachedNodes)
					yield return node;
			}
		}

		private RectangleF ContentBoundsForChild(DiagramNode child)
		{
			return child.SubordinateGroup == null ?
				child.GetRotatedBounds() : child.SubordinateGroup.GetContainmentBounds();
		}

		/// <summary>
		/// Maps a rectangle into the frame rotated back about the origin; unchanged when there is
		/// no rotation.
		/// </summary>
		private RectangleF ToNeutralPosition(RectangleF rect)
		{
			if (RotationAngle == 0.0f)
				return rect;

			List<PointF> corners = new List<PointF>(GetCorners(rect, InternalUtils.GetCenter(rect), RotationAngle));
			PointF[] rotatedPoints = corners.ToArray();
			InternalUtils.RotatePointsAt(rotatedPoints, new PointF(), -RotationAngle);
			return RectangleF.FromLTRB(rotatedPoints[0].X, rotatedPoints[0].Y, rotatedPoints[2].X, rotatedPoints[2].Y);
		}

		/// <summary>
		/// Inverse of ToNeutralPosition: rotates about the origin, then unrotates about the
		/// resulting center, returning an axis-aligned rectangle in the form the bounds use for
		/// rotated nodes.
		/// </summary>
		private RectangleF FromNeutralPosition(RectangleF rect)
		{
			if (RotationAngle == 0.0f)
				return rect;

			List<PointF> corners = new List<PointF>(GetCorners(rect, InternalUtils.GetCenter(rect), 0.0f));
			PointF[] rotatedPoints = corners.ToArray();
			InternalUtils.RotatePointsAt(rotatedPoints, new PointF(), RotationAngle);

			float xAvg = 0.0f;
			float yAvg = 0.0f;
			foreach (var point in rotatedPoints)
			{
				xAvg += point.X;
				yAvg += point.Y;
			}

			PointF currentCenter = new PointF(xAvg / 4.0f, yAvg / 4.0f);
			InternalUtils.RotatePointsAt(rotatedPoints, currentCenter, - RotationAngle);
			return RectangleF.FromLTRB(rotatedPoints[0].X, rotatedPoints[0].Y,
				rotatedPoints[2].X, rotatedPoints[2].Y);
		}

		/// <summary>
		///   Calculates and sets a new bounds to fit the undelying content.
		/// </summary>
		public void UpdateBounds()
		{
			// The public overloads never update groups; internal callers pass true when attached
			// groups must follow the new bounds.
			UpdateBoundsImpl(false);
		}

		/// <summary>
		///   Calculates and sets a new bounds to fit the undelying content.
		/// </summary>
		/// <param name="includeLinks">
		///   Specifies whether internal links will be considered in bounds.
		/// </param>
		public void UpdateBounds(bool includeLinks)
		{
			UpdateBoundsImpl(false, BoundsStorage, includeLinks);
		}

		internal void UpdateBoundsImpl(bool updateGroups)
		{
			UpdateBoundsImpl(updateGroups, BoundsStorage, false);
		}

		internal void UpdateBoundsImpl(bool updateGroups, RectangleF originalBounds, bool includeLinks)
		{
			SetBoundsImpl(CalcBounds(originalBounds, includeLinks), updateGroups);
		}

		/// <summary>
		/// Stores new bounds and then updates attached links, the subordinate group, the display
		/// and the master item, in that order.
		/// </summary>
		private void SetBoundsImpl(RectangleF newBounds, bool updateGroups)
		{
			// The group modification is opened before the bounds change so the attached nodes can
			// follow the move after it.
			if (updateGroups && SubordinateGroup != null)
			{
				// LinksToMove is cleared before and after the group update, so no links from an
				// earlier interaction are moved again.
				this.LinksToMove.Clear();
				SubordinateGroup.BeginModification(
					InteractionState.CreateGroupUpdate(this, NodeAdjustmentHandle.Move), false);
			}

			BoundsStorage = newBounds;
			OnUpdateBounds();

			VisitLinks(new MethodCallVisitor(AV_UpdPosOutgoing), new MethodCallVisitor(AV_UpdPosIncoming));

			if (updateGroups && SubordinateGroup != null)
			{
				var ist = InteractionState.CreateGroupUpdate(this, null);
				SubordinateGroup.UpdateObjects(ist, false);
				SubordinateGroup.EndModification(ist, false);
				this.LinksToMove.Clear();
			}

			// Repainting is skipped while the diagram is loading.
			if (Parent != null && !Parent.NowLoading)
				Parent.Invalidate();

			// A container nested in a group informs the master so the master can react to the size
			// change.
			if (MasterItem != null)
			{
				MasterItem.OnChildModified(this, AdjustmentHandles.None);
			}
		}

		/// <summary>
		/// The size is saved before folding so DoUnfold can restore it. Contained items are
		/// deselected before the fold hides them.
		/// </summary>
		internal void DoFold()
		{
			unfoldedSize = BoundsStorage.Size;
			DeselectContainedItems();
			folded = true;
			UpdateBoundsImpl(true);
			// Links from inside are moved after the bounds change, so they attach to the folded
			// container's new shape.
			UpdateExternalLinks();

			if (Parent != null)
				Parent.RaiseContentVisibilityChanged(new NodeEventArgs(this));
		}


		/// <summary>
		/// Collects every node in all nested containers; attached nodes of subordinate groups are
		/// not included.
		/// </summary>
		private DSet<DiagramNode> GetDescendantNodes()
		{
			DSet<DiagramNode> descendants = new DSet<DiagramNode>();
			GetDescendantNodes(descendants);
			return descendants;
		}

		private void GetDescendantNodes(DSet<DiagramNode> descendants)
		{
			foreach (DiagramNode node in children)
			{
				descendants[node] = true;

				ContainerNode container = node as ContainerNode;
				if (container != null)
					container.GetDescendantNodes(descendants);
			}
		}

		/// <summary>
		/// Keeps only links whose both ends are among the descendants.
		/// </summary>
		private DSet<DiagramLink> GetDescendantLinks()
		{
			DSet<DiagramNode> descendants = GetDescendantNodes();
			DSet<DiagramLink> descendantLinks = new DSet<DiagramLink>();

			foreach (DiagramNode node in descendants.Keys)
			{
				foreach (DiagramLink link in node.GetAllIncomingLinks())
				{
					if (descendants.ContainsKey(link.Origin))
						descendantLinks[link] = true;
				}

				foreach (DiagramLink link in node.GetAllOutgoingLinks())
				{
					if (descendants.ContainsKey(link.Destination))
						descendantLinks[link] = true;
				}
			}
			return descendantLinks;
		}

		/// <summary>
		/// Collects the direct children plus links between two direct children, each link once.
		/// This set is what the layouts arrange.
		/// </summary>
		private DiagramItemCollection GetContainerItems()
		{
			DiagramItemCollection result = new DiagramItemCollection();
			foreach (DiagramNode child in children)
			{
				result.Add(child);
				foreach (DiagramLink link in child.GetAllLinks())
				{
					DiagramNode other = GetOtherEnd(link, child);
					// GetOtherEnd returns null when the child is neither end of the link.
					if (other.Container == this && !result.Contains(link))
						result.Add(link);
				}
			}

			return result;
		}

		private DiagramNode GetOtherEnd(DiagramLink link, DiagramNode node)
		{
			if (node == link.Origin)
				return link.Destination;
			else
                return node == link.Destination ? link.Origin : null;
        }

		/// <summary>
		/// Folding or hiding must not leave hidden items selected, so this runs before the content
		/// disappears.
		/// </summary>
		private void DeselectContainedItems()
		{
			if (Parent != null)
			{
				foreach (DiagramLink link in GetDescendantLinks().Keys)
					Parent.Selection.RemoveItem(link);

				foreach (DiagramNode node in children)
				{
					Parent.Selection.RemoveItem(node);

					if (node is ContainerNode container)
						container.DeselectContainedItems();

					if (node.SubordinateGroup != null && node.SubordinateGroup.FollowMasterContainment)
					{
						DiagramItemCollection attachments = node.SubordinateGroup.GetContainmentItems();
						foreach (DiagramItem atach in attachments) Parent.Selection.RemoveItem(atach);
					}
				}
			}
		}

		/// <summary>
		/// Restores the saved size at the current location and lets the content rules grow it
		/// further if needed.
		/// </summary>
		internal void DoUnfold()
		{
			folded = false;
			UpdateBoundsImpl(true, new RectangleF(BoundsStorage.Location, unfoldedSize), false);
			// All contained links are recalculated, as they now attach to their actual nodes
			// again.
			UpdateAllLinks();

			if (Parent != null)
				Parent.RaiseContentVisibilityChanged(new NodeEventArgs(this));
		}

		/// <inheritdoc />
		protected internal override void OnRemove()
		{
			// A folded container is unfolded logically first, so links reattach to their real
			// nodes before it is removed.
			if (folded)
			{
				folded = false;
				UpdateAllLinks();

				if (Parent != null)
					Parent.RaiseContentVisibilityChanged(new NodeEventArgs(this));
			}

			// The children are copied before the loop below empties the collection, otherwise the
			// list to delete would be gone.
			DiagramNodeCollection nodesToDelete =
				autoDeleteChildren ? children.Clone() : null;

			// Children are removed from the end, so the index stays valid while the collection
			// shrinks. Bounds are not updated because the container is going away.
			while (children.Count > 0)
			{
				RemoveFromContainerCmd cmd =
					new RemoveFromContainerCmd(this, children[children.Count - 1], false);

				cmd.UpdateBounds = false;
				cmd.Execute();
			}

			if (nodesToDelete != null && Parent != null)
			{
				foreach (DiagramNode node in nodesToDelete)
					Parent.DeleteItem(node);
			}

			base.OnRemove();
		}

		internal void OnChildDeleted(DiagramNode child)
		{
			RemoveFromContainerCmd cmd =
				new RemoveFromContainerCmd(this, child, false);
			cmd.Execute();
		}

		private void UpdateExternalLinks()
		{
			foreach (DiagramNode node in EnumChildAndAttachedNodes())
			{
				DiagramLinkCollection externalLinks = new DiagramLinkCollection();
				GetLinksToContainedNodes(externalLinks, node);

				foreach (DiagramLink link in externalLinks)
				{
					// Links whose both ends belong to this container as master are not moved.
					if (!(link.Origin.MasterItem == this && link.Destination.MasterItem == this))
						link.UpdatePosFromOrgAndDest(false);
				}

				if (node is ContainerNode container)
					container.UpdateExternalLinks();
			}
		}

		/// <summary>
		/// Collects the links of a node, following attached nodes of groups that follow
		/// containment. Nested containers stop the recursion because they handle their own
		/// attachments.
		/// </summary>
		private static void GetLinksToContainedNodes(DiagramLinkCollection externalLinks, DiagramNode node)
		{
			node.GetAllIncomingLinks(externalLinks);
			node.GetAllOutgoingLinks(externalLinks);

			if (node is ContainerNode)
				return;

			Group subOrdGroup = node.SubordinateGroup;
			if (subOrdGroup != null && subOrdGroup.FollowMasterContainment)
			{
				foreach (DiagramNode child in subOrdGroup.AttachedNodes)
					GetLinksToContainedNodes(externalLinks, child);
			}
		}

		private void UpdateAllLinks()
		{
			foreach (DiagramNode node in EnumChildAndAttachedNodes())
			{
				DiagramLinkCollection externalLinks = new DiagramLinkCollection();
				GetLinksToContainedNodes(externalLinks, node);

				foreach (DiagramLink link in externalLinks)
					link.UpdatePosFromOrgAndDest(false);

				if (node is ContainerNode container)
					container.UpdateAllLinks();
			}
		}

		#region Resizing

		/// <summary>
		/// A container with children always reports dependents, so moving or resizing it also moves
		/// the content.
		/// </summary>
		internal override bool HasDependentNodes()
		{
			return base.HasDependentNodes() || Children.Count > 0;
		}

		internal override void StartModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			base.StartModifyDependentNodes(ist, ignoreLayoutMode);
			StartModifyChildren(ist, ignoreLayoutMode);
		}

		internal override void UpdateModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			base.UpdateModifyDependentNodes(ist, ignoreLayoutMode);
			UpdateModifyChildren(ist, ignoreLayoutMode);
		}

		internal override void CompleteModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			base.CompleteModifyDependentNodes(ist, ignoreLayoutMode);
			CompleteModifyChildren(ist, ignoreLayoutMode);
		}

		internal override void CancelModifyDependentNodes(InteractionState ist)
		{
			base.CancelModifyDependentNodes(ist);
			CancelModifyChildren(ist);
		}

		/// <summary>
		/// Each child records its center relative to the container's top-left, measured in the
		/// unrotated frame. UpdateModifyChildren uses that offset to put the child back after the
		/// container moves.
		/// </summary>
		private void StartModifyChildren(InteractionState ist, bool ignoreLayoutMode)
		{
			// Start children modification.
			PointF contOrigin = new PointF(0.0f, 0.0f);

			foreach (DiagramNode child in children)
			{
				child.StartModify(contOrigin, NodeAdjustmentHandle.ResizeTopLeft, ist);
				// For example, a child center at (120, 80) in a container at (100, 50) gives an
				// offset of (20, 30).
				PointF childCenter = InternalUtils.RotatePointAt(child.GetCenter(), GetCenter(), -GetRotationAngle());
				PointF containerPos = BoundsStorage.Location;
				child.containerOffset = new SizeF(childCenter.X - containerPos.X, childCenter.Y - containerPos.Y);
			}

			// prevRect is the reference for DependentsModifyDelta.
			prevRect = GetBounds();

			// Move links that are internal to container
			CollectChildLinksToMove(ist, ignoreLayoutMode);
		}

		private void UpdateModifyChildren(InteractionState ist, bool ignoreLayoutMode)
		{
			RectangleF currentBounds = GetBounds();

			// translate each child that was not moved
			foreach (DiagramNode child in children)
			{
				// translate child to position relative to container
				PointF childPos = this.BoundsStorage.Location;
				childPos.X += child.containerOffset.Width;
				childPos.Y += child.containerOffset.Height;

				child.SetCenter(childPos);
			}

			// The children were placed in the unrotated frame, so they are then rotated about the
			// container center, and their own angles follow the rotation delta.
			if (GetRotationAngle() != 0.0f)
			{
				PointF center = GetCenter();
				foreach (var child in children)
				{
					child.RotateAround(center, GetRotationAngle());
					child.RotationAngle += ist.angleDelta;
				}
			}

			prevRect = currentBounds;
		}

		private void TranslateChildren(InteractionState ist, float dx, float dy)
		{
			foreach (DiagramNode child in children)
			{
				PointF childPos = child.GetCenter();
				childPos.X += dx;
				childPos.Y += dy;
				child.SetCenter(childPos);
			}
		}

		private void CompleteModifyChildren(InteractionState ist, bool ignoreLayoutMode)
		{
			// Complete children modification
			foreach (DiagramNode child in children)
				child.CompleteModify(false, ist);
		}

		private void CancelModifyChildren(InteractionState ist)
		{
			foreach (DiagramNode child in children)
				child.CancelModify(ist);
		}

		private void CollectChildLinksToMove(InteractionState state, bool ignoreLayoutMode)
		{
			// collect links
			DiagramLinkCollection links = new DiagramLinkCollection();
			foreach (DiagramNode child in children)
			{
				// With ignoreLayoutMode set, only links of children that have IgnoreLayout are
				// moved.
				if (ignoreLayoutMode && !child.IgnoreLayout)
					continue;

				child.GetAllIncomingLinks(links);
				child.GetAllOutgoingLinks(links);
			}

			foreach (DiagramLink link in links)
			{
				// A link is added once, even if another container in the same interaction has
				// already claimed it.
				if (MustTranslateLink(link, state) &&
					!LinksToMove.Contains(link) &&
					!state.affectedLinks.Contains(link))
				{
					LinksToMove.Add(link);
					state.affectedLinks.Add(link);
				}
			}
		}

		/// <summary>
		/// The movement since the last update. For a scroll step, prevRect is offset by (dx, dy),
		/// so this gives (-dx, -dy), matching the move of the children.
		/// </summary>
		internal override PointF DependentsModifyDelta()
		{
			return new PointF(
				GetBounds().X - prevRect.X,
				GetBounds().Y - prevRect.Y);
		}

		internal override bool DependentsFollowRotation()
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Any existing scroll bars are removed first, so toggling never leaves duplicate
		/// manipulators.
		/// </summary>
		private void SetScrollable(bool scrollable)
		{
			if (horizontalScrollBar != null)
			{
				RemoveManipulator(horizontalScrollBar);
				horizontalScrollBar = null;
			}

			if (verticalScrollBar != null)
			{
				RemoveManipulator(verticalScrollBar);
				verticalScrollBar = null;
			}

			this.scrollable = scrollable;
			// Both bars start from the stored offsets and hide themselves automatically.
			if (scrollable)
			{
				horizontalScrollBar = new ScrollBar(this, false);
				horizontalScrollBar.SetValueStorage(scrollX);
				horizontalScrollBar.AutoHide = true;
				AddManipulator(horizontalScrollBar);

				verticalScrollBar = new ScrollBar(this, true);
				verticalScrollBar.SetValueStorage(scrollY);
				verticalScrollBar.AutoHide = true;
				AddManipulator(verticalScrollBar);
			}
		}

		/// <summary>
		/// With scrollContent, the contents move and an undoable command is recorded. Without it,
		/// only the stored value and the bar change, as in loading and cloning.
		/// </summary>
		internal void SetScrollX(float value, bool scrollContent)
		{
			if (scrollContent)
			{
				// scroll contents - like API-issued scroll
				Scrollable cont = this;

				Command cmd = cont.CreateScrollCommand();

				// UpdateScrollPosition already stores the new value; the assignment below then
				// repeats it and syncs the bar.
				cont.UpdateScrollPosition(value, false);

				if (Parent != null)
					Parent.UndoManager.ExecuteCommand(cmd);

				Repaint(true);
			}

			scrollX = value;
			if (horizontalScrollBar != null)
				horizontalScrollBar.SetValueStorage(scrollX);
		}

		internal void SetScrollY(float value, bool scrollContent)
		{
			if (scrollContent)
			{
				// scroll contents - like API-issued scroll
				Scrollable cont = this;

				Command cmd = cont.CreateScrollCommand();

				cont.UpdateScrollPosition(value, true);

				if (Parent != null)
					Parent.UndoManager.ExecuteCommand(cmd);

				Repaint(true);
			}

			scrollY = value;
			if (verticalScrollBar != null)
				verticalScrollBar.SetValueStorage(scrollY);
		}

		internal override ScrollBar GetVerticalScrollbar()
		{
			return verticalScrollBar;
		}

		#region Serializing

		/// <inheritdoc />
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			// The write order here must match the read order in LoadFrom.
			base.SaveTo(writer, context);

			context.SaveObject(new GfxSerializer(this.highlightPen));
			writer.Write(margin);
			context.SaveSizeF(minimumSize);
			writer.Write(captionHeight);
			writer.Write(folded);
			writer.Write(this.foldable);
			writer.Write(autoShrink);
			context.SaveSizeF(unfoldedSize);
			context.SaveSizeF(foldedSize);
			writer.Write((int)Shape);
			writer.Write(allowAddChildren);
			writer.Write(allowRemoveChildren);
			writer.Write(clipChildren);
			writer.Write(autoGrow);
			context.SaveReference(this, new GfxSerializer(captionBackBrush), refCaptionBackBrush);

			if (foldIconSize.HasValue)
			{
				writer.Write(true);
				writer.Write(foldIconSize.Value);
			}
			else
			{
				writer.Write(false);
			}

			context.SaveObject(children);
			writer.Write(scrollable);
			writer.Write(scrollX);
			writer.Write(scrollY);
			writer.Write(autoDeleteChildren);
		}

		/// <inheritdoc />
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);
			// ver is the class version of the stored data, separate from the file version, and
			// older data skips the fields added since.
			int ver = (int)context.VersionTable["std:ContainerNode"];

			highlightPen = context.LoadObject() as Pen;
			margin = reader.ReadSingle();
			minimumSize = context.LoadSizeF();
			// Files before 62 stored the caption and format here; newer ones store them with the
			// base text data.
			if (context.FileVersion < 62)
			{
				SetText(reader.ReadString());
			}

			captionHeight = reader.ReadSingle();

			if (context.FileVersion < 62)
			{
				SetTextFormat(context.LoadStringFormat());
			}
			folded = reader.ReadBoolean();
			SetFoldable(reader.ReadBoolean());
			autoShrink = reader.ReadBoolean();
			unfoldedSize = context.LoadSizeF();

			// Old files stored a caption color, which is converted to a solid caption brush.
			if (ver > 1)
			{
				if (context.FileVersion < 50)
				{
					Color color = context.LoadColor();
					CaptionBrush = new SolidBrush(color);
				}
			}

			if (context.FileVersion > 44)
			{
				foldedSize = context.LoadSizeF();
			}

			if (context.FileVersion > 49)
			{
				Shape = (SimpleShape)reader.ReadInt32();
			}

			if (context.FileVersion > 51)
			{
				allowAddChildren = reader.ReadBoolean();
				allowRemoveChildren = reader.ReadBoolean();
			}

			if (context.FileVersion > 52)
			{
				clipChildren = reader.ReadBoolean();
			}

			if (context.FileVersion > 54)
			{
				autoGrow = reader.ReadBoolean();
			}

			if (context.FileVersion > 59)
			{
				// The caption background brush comes back through SetReference, after all objects
				// are loaded.
				context.LoadReference(this);
			}

			if (context.FileVersion > 62)
			{
				bool hasFoldIconSize = reader.ReadBoolean();
				if (hasFoldIconSize)
					foldIconSize = reader.ReadSingle();
				else
					foldIconSize = null;
			}

			// Newer data carries the children directly. Older data stored contained nodes as group
			// attachments, which OnLoad converts.
			if (ver > 3)
			{
				children = (DiagramNodeCollection)context.LoadObject();
				// The cached read-only view wraps the previous collection, so it is cleared to be
				// rebuilt around the loaded one.
				readOnlyChildren = null;

				SetScrollable(reader.ReadBoolean());
				SetScrollX(reader.ReadSingle(), false);
				SetScrollY(reader.ReadSingle(), false);
				autoDeleteChildren = reader.ReadBoolean();
			}
			else
			{
				onloadConvertFromGroup = true;
			}
		}

		/// <inheritdoc />
		protected internal override void SetReference(int refId, object obj, PersistContext context)
		{
			base.SetReference(refId, obj, context);
			switch (refId)
			{
				case refCaptionBackBrush:
					captionBackBrush = obj as Drawing.Brush;
					break;

				case refContainmentGroup:
					// Attachments from data before class version 3 lack the containment flag, so
					// it is set here so that ConvertFromGroup can find them.
					if (SubordinateGroup != null)
					{
						int ver = (int)context.VersionTable["std:ContainerNode"];
						if (ver < 3)
						{
							// set containment flag
							foreach (Group.Attachment attach in SubordinateGroup.Attachments)
								attach.Traits[ContainmentKeys.InContainer] = true;
						}
					}
					break;
			}
		}

		/// <inheritdoc />
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			XmlElement childrenElem =
				context.AddChildElement("Children", xmlElement);
			// Children are written as item references; LoadFromXml resolves them back into nodes.
			foreach (DiagramNode childNode in children)
				context.WriteItemReference(childNode, "Child", childrenElem);

			// The handles style is written only when it differs from MoveOnly or when unaltered
			// values are requested; loading uses MoveOnly as the default.
			if (context.IncludeUnalteredProperties ||
				handlesStyle != HandlesStyle.MoveOnly)
				context.WriteEnum(handlesStyle, "HandlesStyle", xmlElement);

			context.WritePen(highlightPen, "HighlightPen", xmlElement);
			context.WriteFloat(margin, "Margin", xmlElement);
			context.WriteSizeF(minimumSize, "MinimumSize", xmlElement);

			context.WriteBrush(captionBackBrush, "CaptionBackBrush", xmlElement);
			context.WriteFloat(captionHeight, "CaptionHeight", xmlElement);
			context.WriteBool(folded, "Folded", xmlElement);
			context.WriteBool(foldable, "Foldable", xmlElement);

			if (foldIconSize.HasValue)
				context.WriteFloat(foldIconSize.Value, "FoldIconSize", xmlElement);

			context.WriteBool(autoShrink, "AutoShrink", xmlElement);
			context.WriteBool(autoGrow, "AutoGrow", xmlElement);
			context.WriteSizeF(unfoldedSize, "UnfoldedSize", xmlElement);
			context.WriteSizeF(foldedSize, "FoldedSize", xmlElement);
			context.WriteInt((int)Shape, "Shape", xmlElement);
			context.WriteBool(allowAddChildren, "AllowAddChildren", xmlElement);
			context.WriteBool(allowRemoveChildren, "AllowRemoveChildren", xmlElement);
			context.WriteBool(clipChildren, "ClipChildren", xmlElement);

			context.WriteBool(scrollable, "Scrollable", xmlElement);
			context.WriteFloat(scrollX, "ScrollX", xmlElement);
			context.WriteFloat(scrollY, "ScrollY", xmlElement);
			context.WriteBool(autoDeleteChildren, "AutoDeleteChildren", xmlElement);
		}

		/// <inheritdoc />
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			XmlElement childrenElem =
				xmlElement.SelectSingleNode("Children") as XmlElement;
			// Missing Children means the data stored contained nodes as a group, converted in
			// OnLoad.
			if (childrenElem != null)
			{
				XmlNodeList childNodes = childrenElem.SelectNodes("Child");
				foreach (XmlElement childElem in childNodes)
				{
					DiagramNode childNode =
						context.ReadItemReference(childElem) as DiagramNode;
					if (childNode != null)
						children.Add(childNode);
				}
			}
			else
			{
				onloadConvertFromGroup = true;
			}

			handlesStyle = (HandlesStyle)context.ReadEnum("HandlesStyle", xmlElement,
				HandlesStyle.MoveOnly);

			highlightPen = context.ReadPen("HighlightPen", xmlElement);
			margin = context.ReadFloat("Margin", xmlElement);
			minimumSize = context.ReadSizeF("MinimumSize", xmlElement);
			// Caption and format are read only when present.
			XmlNode captionElem = xmlElement.SelectSingleNode("Caption");
			if (captionElem != null)
				Caption = context.ReadString("Caption", xmlElement);
			XmlNode formatElem = xmlElement.SelectSingleNode("CaptionFormat");
			if (formatElem != null)
				SetTextFormat(context.ReadStringFormat("CaptionFormat", xmlElement));

			// An old caption color is converted to a solid caption brush when present.
			Color color = context.ReadColor("CaptionColor", xmlElement, Color.Empty);
			if (!color.IsEmpty)
				CaptionBrush = new SolidBrush(color);

			captionHeight = context.ReadFloat("CaptionHeight", xmlElement);
			captionBackBrush = context.ReadBrush("CaptionBackBrush", xmlElement);
			folded = context.ReadBool("Folded", xmlElement);

			if (xmlElement.SelectSingleNode("FoldIconSize") != null)
				foldIconSize = context.ReadFloat("FoldIconSize", xmlElement);

			SetFoldable(context.ReadBool("Foldable", xmlElement));
			autoShrink = context.ReadBool("AutoShrink", xmlElement);
			// Missing values default to true here to match the defaults of new containers.
			autoGrow = context.ReadBool("AutoGrow", xmlElement, true);
			unfoldedSize = context.ReadSizeF("UnfoldedSize", xmlElement);
			foldedSize = context.ReadSizeF("FoldedSize", xmlElement);
			shape = (SimpleShape)context.ReadEnum("Shape", xmlElement);

			if (SubordinateGroup != null)
			{
				if (context.ClassVersion < 3)
				{
					foreach (Group.Attachment attach in SubordinateGroup.Attachments)
						attach.Traits[ContainmentKeys.InContainer] = true;
				}
			}

			allowAddChildren = context.ReadBool("AllowAddChildren", xmlElement, true);
			allowRemoveChildren = context.ReadBool("AllowRemoveChildren", xmlElement, true);
			clipChildren = context.ReadBool("ClipChildren", xmlElement, true);

			SetScrollable(context.ReadBool("Scrollable", xmlElement));
			SetScrollX(context.ReadFloat("ScrollX", xmlElement), false);
			SetScrollY(context.ReadFloat("ScrollY", xmlElement), false);
			autoDeleteChildren = context.ReadBool("AutoDeleteChildren", xmlElement);
		}

		/// <inheritdoc />
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("text", Caption);
			obj.Add("captionHeight", CaptionHeight);
			obj.Add("captionBackBrush", context.WriteBrush(CaptionBackBrush));
			obj.Add("textAlignment", context.WriteEnum(CaptionFormat.Alignment));
			obj.Add("lineAlignment", context.WriteEnum(CaptionFormat.LineAlignment));

			obj.Add("margin", Margin);
			obj.Add("clipChildren", ClipChildren);
			obj.Add("allowAddChildren", allowAddChildren);
			obj.Add("allowRemoveChildren", allowRemoveChildren);
			obj.Add("foldable", foldable);
			obj.Add("folded", folded);
			obj.Add("unfoldedSize", context.WriteSizeF(UnfoldedSize));
			obj.Add("foldedSize", context.WriteSizeF(FoldedSize));
			obj.Add("minimumSize", context.WriteSizeF(minimumSize));

			if (FoldIconSize.HasValue)
				obj.Add("foldIconSize", FoldIconSize.Value);

			obj.Add("shape", context.WriteEnum(Shape));

			obj.Add("scrollable", scrollable);
			obj.Add("scrollX", scrollX);
			obj.Add("scrollY", scrollY);
			obj.Add("autoDeleteChildren", autoDeleteChildren);
		}

		/// <inheritdoc />
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Each property is read only when present, so missing keys keep the current values.
			// The public setters are used, so they trigger their usual effects.
			if (obj.GetValue("text") != null)
				Caption = obj["text"].ToString();

			if (obj.GetValue("captionHeight") != null)
				CaptionHeight = (float)obj["captionHeight"];

			if (obj.GetValue("captionBackBrush") != null)
				CaptionBackBrush = context.ReadBrush(obj["captionBackBrush"]);

			if (obj.GetValue("textAlignment") != null)
				CaptionFormat.Alignment = (StringAlignment)context.ReadEnum(obj["textAlignment"]);

			if (obj.GetValue("lineAlignment") != null)
				CaptionFormat.LineAlignment = (StringAlignment)context.ReadEnum(obj["lineAlignment"]);

			if (obj.GetValue("margin") != null)
				Margin = (float)obj["margin"];

			if (obj.GetValue("clipChildren") != null)
				ClipChildren = (bool)obj["clipChildren"];

			if (obj.GetValue("allowAddChildren") != null)
				AllowAddChildren = (bool)obj["allowAddChildren"];

			if (obj.GetValue("allowRemoveChildren") != null)
				AllowRemoveChildren = (bool)obj["allowRemoveChildren"];

			if (obj.GetValue("foldable") != null)
				Foldable = (bool)obj["foldable"];

			// Setting Folded here runs the fold logic, including bounds and link updates.
			if (obj.GetValue("folded") != null)
				Folded = (bool)obj["folded"];

			if (obj.GetValue("unfoldedSize") != null)
				UnfoldedSize = context.ReadSizeF(obj["unfoldedSize"]);

			if (obj.GetValue("foldedSize") != null)
				FoldedSize = context.ReadSizeF(obj["foldedSize"]);

			if (obj.GetValue("minimumSize") != null)
				minimumSize = context.ReadSizeF(obj["minimumSize"]);

			if (obj.GetValue("foldIconSize") != null)
				FoldIconSize = (float)obj["foldIconSize"];

			if (obj.GetValue("shape") != null)
				Shape = (SimpleShape)context.ReadEnum(obj["shape"]);

			if (obj.GetValue("scrollable") != null)
				SetScrollable((bool)obj["scrollable"]);

			if (obj.GetValue("scrollX") != null)
				SetScrollX((float)obj["scrollX"], false);

			if (obj.GetValue("scrollY") != null)
				SetScrollY((float)obj["scrollY"], false);

			if (obj.GetValue("autoDeleteChildren") != null)
				autoDeleteChildren = (bool)obj["autoDeleteChildren"];

			if (obj.GetValue("style") != null)
			{
				Style = new ContainerNodeStyle();
				context.ReadStyle(obj["style"], Style);
			}
		}
		#endregion

		/// <inheritdoc />
		public override void OnLoad()
		{
			base.OnLoad();

			// Child back-references are set after all items are loaded, because the binary loader
			// fills children without them.
			foreach (DiagramNode child in children)
				child.Container = this;

			if (onloadConvertFromGroup)
				ConvertFromGroup();

			// Loading changes containment, so the z-order has to be rebuilt.
			Parent.InvalidateZOrder();
		}

		/// <summary>
		/// Moves attachments flagged as in-container from the subordinate group into children. The
		/// flag is cleared first so the conversion runs only once.
		/// </summary>
		private void ConvertFromGroup()
		{
			onloadConvertFromGroup = false;

			if (SubordinateGroup == null)
				return;

			// Matching attachments are collected first, as removing them while enumerating would
			// change the collection.
			List<Group.Attachment> contAttach = new List<Group.Attachment>();
			foreach (Group.Attachment attach in SubordinateGroup.Attachments)
			{
				System.Collections.Hashtable traits = attach.traits;
				if (traits != null && traits.ContainsKey(ContainmentKeys.InContainer) &&
					(bool)traits[ContainmentKeys.InContainer])
				{
					contAttach.Add(attach);
				}
			}

			foreach (Group.Attachment attach in contAttach)
			{
				SubordinateGroup.RemoveAttachment(attach);
				DiagramNode node = attach.Node;
				node.Container = this;
				children.Add(node);
			}

			// A group left with no attachments is destroyed.
			if (SubordinateGroup.AttachedNodes.Count == 0)
				SubordinateGroup.DestroySelf(true);
		}

		/// <inheritdoc />
		protected internal override DiagramItemProperties CreateProperties()
		{
			return new ContainerNodeProperties();
		}

		/// <inheritdoc />
		protected internal override void SaveProperties(DiagramItemProperties props)
		{
			base.SaveProperties(props);

			ContainerNodeProperties cprop =
				(ContainerNodeProperties)props;

			// The pen is cloned both when saving and when restoring, so the stored state never
			// shares a pen with the live node.
			cprop.HighlightPen = (Pen)highlightPen.Clone();
			cprop.Margin = margin;
			cprop.MinimumSize = minimumSize;
			cprop.CaptionBackBrush = captionBackBrush;
			cprop.CaptionHeight = captionHeight;
			cprop.FoldedSize = foldedSize;
			cprop.FoldIconSize = foldIconSize;
			cprop.Shape = shape;
			cprop.AllowAddChildren = AllowAddChildren;
			cprop.AllowRemoveChildren = AllowRemoveChildren;
			cprop.ClipChildren = clipChildren;
			cprop.AutoDeleteChildren = autoDeleteChildren;
			cprop.AutoGrow = autoGrow;
			cprop.AutoShrink = autoShrink;
			cprop.Scrollable = scrollable;
		}

		/// <inheritdoc />
		protected internal override void RestoreProperties(DiagramItemProperties props)
		{
			ContainerNodeProperties cprop =
				(ContainerNodeProperties)props;

			highlightPen = (Pen)cprop.HighlightPen.Clone();
			margin = cprop.Margin;
			minimumSize = cprop.MinimumSize;
			captionBackBrush = cprop.CaptionBackBrush;
			captionHeight = cprop.CaptionHeight;
			foldedSize = cprop.FoldedSize;
			foldIconSize = cprop.FoldIconSize;
			shape = cprop.Shape;
			allowAddChildren = cprop.AllowAddChildren;
			allowRemoveChildren = cprop.AllowRemoveChildren;
			clipChildren = cprop.ClipChildren;
			autoDeleteChildren = cprop.AutoDeleteChildren;
			autoGrow = cprop.AutoGrow;
			autoShrink = cprop.AutoShrink;

			// Scroll bars are recreated from the stored flag; the scroll offsets themselves are
			// not part of these properties.
			SetScrollable(cprop.Scrollable);

			base.RestoreProperties(props);
		}

		/// <inheritdoc />
		internal override RectangleF GetEditorRect(PointF mousePosition)
		{
			// The in-place editor covers only the caption band, rotated with the node.
			RectangleF editorRect = Bounds;
			editorRect.Height = CaptionHeight;
			return InternalUtils.RotateRect(editorRect, GetCenter(), RotationAngle);
		}

		/// <summary>
		/// Removes any existing Folder manipulator before deciding whether to add a new one; the
		/// loop exits right after removing so the collection is not enumerated after it changes.
		/// </summary>
		private void SetFoldable(bool value)
		{
			foreach (Manipulator manip in manipulators)
				if (manip is Folder)
				{
					RemoveManipulator(manip);
					break;
				}
			foldable = value;
			if (foldable)
				AddManipulator(new Folder(this));
		}

		/// <summary>
		///   Gets the container that contains the specified diagram node.
		/// </summary>
		/// <param name="node">The node that may be contained by container.</param>
		/// <returns>
		///   The container that contains the specified node or <see langword="null" />.
		/// </returns>
		public static ContainerNode GetContainer(DiagramNode node)
		{
			// A node with no container of its own inherits the container of the main item of its
			// master group when that group follows containment; this recurses through chains of
			// groups.
			if (node == null)
				return null;

			if (node.Container != null)
				return node.Container;

			if (node.MasterGroup != null)
			{
				DiagramNode mainNode = node.MasterGroup.MainItem as DiagramNode;
				if (node.MasterGroup.FollowMasterContainment && mainNode != null)
					return GetContainer(mainNode);
			}

			return null;
		}

		/// <summary>
		///   Determines whether the container contains the specified node or any 
		///   container that contains it.
		/// </summary>
		/// <param name="node">
		///   A node that may be contained by the container directly or indirectly.
		/// </param>
		public bool ContainsRecursively(DiagramNode node)
		{
			// Walks up through enclosing containers until it meets this one or runs out.
			ContainerNode nodeContainer = GetContainer(node);

			if (nodeContainer == this)
				return true;

			if (nodeContainer == null)
				return false;

			return ContainsRecursively(nodeContainer);
		}

		/// <inheritdoc />
		public override DiagramItem HitTest(Point point, float threshold,
			bool onlyNodes, bool onlyInteractive)
		{
			// Hidden containers hit nothing, including their children.
			if (Parent != null)
				if (!Parent.IsItemVisible(this))
					return null;
			
			// Children are tested from the top of the z-order down, so the front item wins. Folded
			// containers skip their children.
			if (!folded)
			{
				// hittest children
				for (int i = zOrder.Count - 1; i >= 0; i--)
				{
					DiagramItem item = zOrder[i];
					
					if (onlyNodes && item is DiagramLink)
						continue;

					DiagramItem test = item.HitTest(point, threshold,
						onlyNodes, onlyInteractive);

					if (test != null)
						return test;
				}
			}

			// hittest this
			return base.HitTest(point, threshold, onlyNodes, onlyInteractive);
		}

		/// <summary>
		///   Visits the contained nodes found at the specified point.
		/// </summary>
		public bool VisitNodes(Point point, Diagramming.VisitNode visitNode, DiagramItem relatedItem)
		{
			// Returns true as soon as a visitor does; nested containers are searched before the
			// container that holds them.
			if (folded || Parent == null || !Parent.IsItemVisible(this))
				return false;

			// visit children
			for (int i = zOrder.Count - 1; i >= 0; i--)
			{
				DiagramNode node = zOrder[i] as DiagramNode;
				// The related item, typically the one being dragged, is skipped so it does not
				// find itself.
				if (relatedItem == node)
					continue;

				if (node != null && Parent.IsItemInteractive(node) && node.ContainsPoint(point))
				{
					ContainerNode childContainer = node as ContainerNode;
					if (childContainer != null)
					{
						if (childContainer.VisitNodes(point, visitNode, relatedItem))
							return true;
					}

					if (visitNode(node, relatedItem))
						return true;
				}
			}

			// we do not visit this
			return false;
		}

		internal void GetIntersectingItems(RectangleF rect, DiagramItemCollection items,
			bool multiple, bool intersect)
		{
			if (folded || !Parent.IsItemVisible(this))
				return;

			ItemRectFunction pred = intersect ?
				Diagram.ItemIntersects : Diagram.ItemInside;
			rect = Utilities.NormalizeRect(rect);

			// z-order
			foreach (DiagramItem item in zOrder)
			{
				// With multiple false, the search stops at the first match; nested containers
				// touching the rectangle are searched as well.
				if (Parent.IsItemInteractive(item) && 
					pred(item, rect) &&
					Parent.RaiseSelecting(item, rect))
				{
					items.Add(item);
					if (!multiple)
						return;
				}

				ContainerNode container = item as ContainerNode;
				if (container != null && container.Intersects(rect))
					container.GetIntersectingItems(rect, items, multiple, intersect);
			}
		}

		internal int CountIntersectingItems(RectangleF rect, bool intersect)
		{
			// Same rules as GetIntersectingItems but counts all matches.
			if (folded || !Parent.IsItemVisible(this))
				return 0;

			int count = 0;
			ItemRectFunction pred = intersect ?
				Diagram.ItemIntersects : Diagram.ItemInside;
			rect = Utilities.NormalizeRect(rect);

			// z-order
			foreach (DiagramItem item in zOrder)
			{
				if (Parent.IsItemInteractive(item) &&
					pred(item, rect) &&
					Parent.RaiseSelecting(item, rect))
				{
					count++;
				}

				ContainerNode container = item as ContainerNode;
				if (container != null && container.Intersects(rect))
					count += container.CountIntersectingItems(rect, intersect);
			}
			return count;
		}

		internal static ContainerNode GetFoldedContainer(DiagramNode node)
		{
			return FindTopmostContainer(node, null, c => c.Folded);
		}

		internal static ContainerNode GetSelectedContainer(DiagramNode node)
		{
			return FindTopmostContainer(node, null, c => c.Selected);
		}

		/// <summary>
		/// Walks up the chain and keeps the outermost container that meets the condition; null when
		/// none does.
		/// </summary>
		private static ContainerNode FindTopmostContainer(DiagramNode node,
			ContainerNode topmost, Predicate<ContainerNode> condition)
		{
			ContainerNode container = GetContainer(node);
			if (container != null)
			{
				if (condition(container))
					return FindTopmostContainer(container, container, condition);
				return FindTopmostContainer(container, topmost, condition);
			}
			return topmost;
		}

		internal override bool KeepChildrenInside()
		{
			return !folded;
		}

		internal DiagramNodeCollection GetChildren()
		{
			return children;
		}

		/// <summary>
		/// Arranges all contained items using the specified layout. A folded container
		/// is temporarily unfolded.
		/// </summary>
		/// <param name="layout">Layout object.</param>
		/// <returns>
		///   <see langword="true"/> if the layout has been successfully executed;
		///	  otherwise, <see langword="false"/>.
		/// </returns>
		public bool Arrange(Layout.Layout layout)
		{
			// The local folded shadows the field and remembers the state to restore after the
			// layout.
			if (layout == null || Parent == null)
				return false;

			// unfold for layout
			bool folded = Folded;
			if (Folded) Folded = false;

			// The layout origin is the top-left plus the margin; the caption height is not added.
			bool success = layout.Arrange(Parent, GetContainerItems(),
				this.Bounds.X + margin, this.Bounds.Y + margin);

			// return to original state
			if (folded) Folded = true;

			// update
			UpdateBounds();

			return success;
		}

		/// <summary>
		/// Arranges all contained items using the specified layout with an animated transition.
		/// A folded container is arranged without animation.
		/// </summary>
		/// <param name="layout">Layout object.</param>
		/// <param name="duration">Duration of the animation.</param>
		/// <param name="animationType">AnimationType to determine style of the animation.</param>
		/// <param name="easingType">EasingType to determine easing of the animation.</param>
		/// <returns>
		///   <see langword="true"/> if the layout has been successfully executed;
		///	  otherwise, <see langword="false"/>.
		/// </returns>
		public bool ArrangeAnimated(Layout.Layout layout, int duration, AnimationType animationType, EasingType easingType)
		{
			// Without a parent, the folded case still returns false through Arrange.
			if (layout == null)
				return false;

			// folded containers are arranged without animation
			if (Folded)
				return Arrange(layout);

			// register to the layout complete event
			layout.LayoutComplete += new EventHandler(OnLayoutComplete);

			// arrange contents with a layout
			bool success = layout.ArrangeAnimated(Parent, GetContainerItems(),
				duration, animationType, easingType, this.Bounds.X + margin, this.Bounds.Y + margin);

			return success;
		}

		private void OnLayoutComplete(object sender, EventArgs e)
		{
			(sender as Diagramming.Layout.Layout).LayoutComplete -= OnLayoutComplete;
			UpdateBounds();
		}

		/// <summary>
		/// Asynchronously arranges all contained items using the specified layout.
		/// A folded container is temporarily unfolded.
		/// </summary>
		/// <param name="layout">Layout object.</param>
		public async Task<bool> ArrangeAsync(Layout.Layout layout)
		{
            if (layout == null || Parent == null)
				return false;

			// unfold for layout
			bool wasFolded = folded;
			// The fold is restored after the awaited layout; the container stays unfolded in the
			// meantime.
			if (folded) Folded = false;

			// arrange asynchronously
			bool result = await layout.ArrangeAsync(Parent, GetContainerItems(),
				this.Bounds.X + margin, this.Bounds.Y + margin);

			// return to original state
			if (wasFolded) Folded = true;

			// update container bounds
			UpdateBounds();

			return result;
		}

        private ReadOnlyDiagramNodeCollection readOnlyChildren;

		/// <summary>Gets all direct node children of this container.</summary>
		public ReadOnlyDiagramNodeCollection Children
		{
			get
			{
				// The read-only wrapper is created on first use and reused; LoadFrom clears it
				// when the collection is replaced.
				if (readOnlyChildren == null)
					readOnlyChildren = new ReadOnlyDiagramNodeCollection(children);

				return readOnlyChildren;
			}
		}

		/// <summary>Gets or sets the shape of this container - rectangle of rounded rectangle.</summary>
		public SimpleShape Shape
		{
			get { return shape; }
			set
			{
				// Same value does nothing, so no repaint or dirty flag.
				if (shape == value)
					return;

				shape = value;
				InvalidateEffects();
				Repaint();
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Gets or sets the pen that is used to display the highlighting of the container.
		/// </summary>
		/// <value>The highlight pen.</value>
		/// <remarks>
		/// The container node is highlighted with this pen, when 
		/// drop occurs upon the container node.
		/// </remarks>
		public Pen HighlightPen
		{
			get { return highlightPen; }
			set
			{
				if (highlightPen == value)
					return;

				highlightPen = value;
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>
		/// Gets or sets the size of the margin padding the container from all sides.
		/// </summary>
		/// <value>The size of the margin.</value>
		/// <remarks>
		/// The margin specifies a white spaces that is displayed around the contents of this container.
		/// </remarks>
		public float Margin
		{
			get { return margin; }
			set
			{
				if (margin == value)
					return;

				margin = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Gets or sets the minimum size storing the smallest size of the container.
		/// </summary>
		public Size MinimumSize
		{
			get { return minimumSize; }
			set
			{
				if (minimumSize == value)
					return;

				minimumSize = value;
				SetDiagramDirty();
			}
		}

		/// <summary>Gets or sets the caption of this container -  same as Text.</summary>
		/// <remarks>
		/// If the caption is not an empty string it is rendered at the top of the container node.
		/// </remarks>
		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// Gets or sets the brush that is used to draw the caption of every instance of container
		/// node - same as TextBrush.
		/// </summary>
		/// <value>The caption brush.</value>
		public Drawing.Brush CaptionBrush
		{
			get { return TextBrush; }
			set { TextBrush = value; }
		}

		/// <summary>
		/// Gets the effective caption brush.
		/// </summary>
		/// <value>The effective caption brush.</value>
		/// If CaptionBrush is not set, this returns the brush that another part of the framework
		/// has indicated to be used instead.
		public Drawing.Brush EffectiveCaptionBrush
		{
			get { return EffectiveTextBrush; }
		}

		/// <summary>
		/// Gets the effective brush to use when rendering caption using
		/// the GDI+ API.
		/// </summary>
		/// <returns>
		/// GDI+ <see cref="System.Drawing.Brush"/> that is used to draw
		/// the caption.
		/// </returns>
		/// <remarks>
		/// Caller is responsible for disposing the result.
		/// </remarks>
		public System.Drawing.Brush GetEffectiveCaptionBrush()
		{
			return GetEffectiveTextBrush();
		}

		/// <summary>
		/// Gets or sets a height of the caption in units.
		/// </summary>
		public float CaptionHeight
		{
			get { return captionHeight; }
			set
			{
				if (captionHeight == value)
					return;
				
				captionHeight = value;

				if (Parent != null)
				{
					Parent.SetDirty();
					Parent.Invalidate(GetRepaintRect(true));
				}
			}
		}

		/// <summary>
		///	Gets or sets brush used to fill the area of the container that will hold
		///	the caption text.
		/// </summary>
		public Drawing.Brush CaptionBackBrush
		{
			get { return captionBackBrush; }
			set
			{
				// No equality check, so setting the same brush still marks the diagram dirty and
				// repaints.
				captionBackBrush = value;
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>
		/// Gets caption background brush of this container or if not
		/// set a brush that was indicated to be used instead.
		/// </summary>
		public Drawing.Brush EffectiveCaptionBackBrush
		{
			get
			{
				if (captionBackBrush != null)
					return captionBackBrush;

				// Falls back to the style value; may be null.
				return (Drawing.Brush)GetValue("CaptionBackBrush");
			}
		}

		/// <summary>
		/// Gets the effective caption background brush applied to the
		/// container.
		/// </summary>
		/// <param name="bounds"> Bounding rectangle of the container. </param>
		/// <param name="dx">
		/// Indicates horizontal shift of gradient fill in pixels.
		/// </param>
		/// <param name="dy">
		/// Indicates vertical shift of gradient fill in pixels.
		/// </param>
		/// <returns>
		///	GDI+ brush that is actually used to fill the container.
		/// </returns>
		/// <remarks>
		/// Caller is responsible of disposing the brush.
		/// Since container nodes may be used inside <see cref="DiagramView" />
		/// controls these shifts are usually equal the upper left corner of
		/// the container bounds.
		/// </remarks>
		public System.Drawing.Brush GetEffectiveCaptionBackBrush(RectangleF bounds, float dx, float dy)
		{
			if (captionBackBrush != null)
				return captionBackBrush.CreateGdiBrush(bounds, dx, dy);

			Drawing.Brush styleBrush = (Drawing.Brush)GetValue("CaptionBackBrush");
			if (styleBrush != null)
				return styleBrush.CreateGdiBrush(bounds, dx, dy);

			return null;
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Drawing.StringFormat"/> object that is applied to the text.
		/// </summary>
		/// <value>CaptionFormat</value>
		public System.Drawing.StringFormat CaptionFormat
		{
			get { return TextFormat; }
			set { TextFormat = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node is folded or not.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the node is folded; otherwise, <see langword="false"/>.
		/// </value>
		public bool Folded
		{
			get { return folded; }
			set
			{
				if (folded == value)
					return;

				// The command is created before the fold state changes, and it is recorded only
				// when there is a parent and the node is not standalone.
				FoldContainerCmd command = new FoldContainerCmd(this);

				if (value)
					DoFold();
				else
					DoUnfold();

				if (Parent != null && !Standalone)
				{
					Parent.UndoManager.ExecuteCommand(command);
					Parent.SetDirty();
					Parent.Invalidate();
				}

				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Gets or sets the ability to fold this container node interactively
		/// </summary>
		public bool Foldable
		{
			get { return foldable; }
			set
			{
				if (foldable == value)
					return;

				SetFoldable(value);
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>Get or set whether to automatically delete the children</summary>
		/// <value><b>true</b> if the children must be auto-deleted</value>
		public bool AutoDeleteChildren
		{
			get { return autoDeleteChildren; }
			set
			{
				if (autoDeleteChildren == value)
					return;

				autoDeleteChildren = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Determines whether the container node automatically grows to fit its content.
		/// </summary>
		/// <value><c>true</c> if auto grow; otherwise, <c>false</c>.</value>
		public bool AutoGrow
		{
			get { return autoGrow; }
			set
			{
				if (autoGrow == value)
					return;

				autoGrow = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Determines whether the container node automatically shrinks to fit its content.
		/// </summary>
		/// <value><c>true</c> if auto shrink; otherwise, <c>false</c>.</value>
		public bool AutoShrink
		{
			get { return autoShrink; }
			set
			{
				if (autoShrink == value)
					return;
				autoShrink = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		///   Gets or sets a value indicating whether the node and the links connected to it are visible.
		/// </summary>
		/// <value>
		///   <see langword="true"/> if the item is visible; otherwise, <see langword="false"/>.
		///   The default value is <see langword="true" />.
		/// </value>
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible == value)
					return;

				base.Visible = value;

				// While folded, the content is already hidden, so showing or hiding the container
				// raises no extra event.
				if (!folded)
				{
					if (!base.Visible)
						DeselectContainedItems();

					if (Parent != null)
						Parent.RaiseContentVisibilityChanged(new NodeEventArgs(this));
				}
			}
		}

		internal override bool ForceKeepGroups
		{
			// Containers always keep their groups.
			get { return true; }
		}

		/// <summary>
		///   Gets or sets the unfolded size of a folded container.
		/// </summary>
		public Size UnfoldedSize
		{
			get { return unfoldedSize; }
			// These setters only store the value; nothing is recalculated until the next fold or
			// unfold.
			set { unfoldedSize = value; }
		}

		/// <summary>
		/// Gets or sets the desired size of the container when in folded state.
		/// </summary>
		public Size FoldedSize
		{
			get { return foldedSize; }
			set { foldedSize = value; }
		}

		/// <summary>
		/// Gets or sets the size of the fold button, located in the caption.
		/// </summary>
		/// <remarks>
		/// If not specified, the CaptionHeight will be used.
		/// </remarks>
		public float? FoldIconSize
		{
			get { return foldIconSize; }
			set
			{
				if (foldIconSize == value)
					return;
				foldIconSize = value;
				if (Parent != null)
				{
					Parent.SetDirty();
					Parent.Invalidate(GetRepaintRect(true));
				}
				return;
			}
		}

		/// <summary>
		/// Gets or sets the ability to add children interactively
		/// </summary>
		public bool AllowAddChildren
		{
			get { return allowAddChildren; }
			// These setters store the value without marking the diagram dirty or repainting.
			set { allowAddChildren = value; }
		}

		/// <summary>
		/// Gets or sets the ability to remove children interactively
		/// </summary>
		public bool AllowRemoveChildren
		{
			get { return allowRemoveChildren; }
			set { allowRemoveChildren = value; }
		}

		/// <summary>
		/// Gets or sets ability to clip content that overflows the container.
		/// </summary>
		public bool ClipChildren
		{
			get { return clipChildren; }
			set { clipChildren = value; }
		}

		/// <summary>
		/// Determines whether the container node can be scrolled with a set of
		/// scroll bars in respect to what it's contents are.
		/// </summary>
		public bool Scrollable
		{
			get { return scrollable; }
			set
			{
				if (scrollable == value)
					return;

				SetScrollable(value);
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>
		/// Gets or sets the horizontal scroll offset of the container.
		/// </summary>
		public float ScrollX
		{
			get { return scrollX; }
			// Setting through the property scrolls the content and records an undo step.
			set { SetScrollX(value, true); }
		}

		/// <summary>
		/// Gets or sets the vertical scroll offset of the container.
		/// </summary>
		public float ScrollY
		{
			get { return scrollY; }
			set { SetScrollY(value, true); }
		}

		float Scrollable.GetScrollbarMaximum(bool vertical)
		{
			// The maximum covers both the content and the container shifted back by the current
			// scroll, plus room for the scroll-bar tracks, so content near the edges can still be
			// scrolled into view.
			RectangleF containerBounds = BoundsStorage;
			containerBounds.Offset(-scrollX, -scrollY);
			// bounds that would contain both container and all elements in it
			RectangleF bounds = GetContentBounds(true);
			if (horizontalScrollBar != null)
				bounds.Height = bounds.Height + horizontalScrollBar.GetTrackArea().Height;
			if (verticalScrollBar != null)
				bounds.Width = bounds.Width + verticalScrollBar.GetTrackArea().Width;
			bounds = InternalUtils.UnionNonEmptyRects(bounds, containerBounds);
			return vertical ? bounds.Height : bounds.Width;
		}

		bool Scrollable.IntegralScrollMode()
		{
			return false;
		}

		Command Scrollable.CreateScrollCommand()
		{
			// Scroll steps are recorded as a single programmatic modify command when undo is
			// enabled.
			ScrollContainerCmd command = new ScrollContainerCmd(this);

			if (Parent != null && Parent.UndoManager.UndoEnabled)
				Parent.UndoManager.CurrProgrModifyCmd = command;

			// Initial resize position.
			scrollState = InteractionState.CreateGroupUpdate(this, NodeAdjustmentHandle.Move);
			// Start children modification.
			StartModifyChildren(scrollState, false);

			return command;
		}

		float Scrollable.GetScrollbarLargeChange(bool vertical)
		{
			return vertical ? BoundsStorage.Height : BoundsStorage.Width;
		}

		SimpleShape Scrollable.GetShape()
		{
			return shape;
		}

		void Scrollable.UpdateScrollPosition(float newValue, bool vertical)
		{
			// Only the axis being scrolled changes; the other delta stays 0.
			float dx = 0, dy = 0;

			if (vertical)
			{
				dy = newValue - scrollY;
				scrollY = newValue;
			}
			else
			{
				dx = newValue - scrollX;
				scrollX = newValue;
			}

			// The step is rotated by the container angle so content moves along the container's
			// own axes. For example, at 90 degrees a vertical step moves the content sideways in
			// diagram coordinates.
			if (RotationAngle != 0.0f)
			{
				// scroll will happen in the local coordinate system to make it so it doesn't
				// depend on the current angle of the container
				Point offset = new Point(dx, dy);
				Point localOffset = InternalUtils.RotatePointAt(offset, Point.Empty, RotationAngle);
				dx = localOffset.X;
				dy = localOffset.Y;
			}

			// prevRect is set so that DependentsModifyDelta returns the negated step for the link
			// updates.
			prevRect = GetBounds();
			prevRect.X += dx;
			prevRect.Y += dy;

			TranslateDependentLinks(scrollState);
			// Content moves opposite to the scroll step: scrolling down by 10 moves the children
			// up by 10.
			TranslateChildren(scrollState, -dx, -dy);
		}

		/// <summary>
		/// Completes the children modification begun by CreateScrollCommand and clears the
		/// programmatic command.
		/// </summary>
		internal void OnEndScroll()
		{
			CompleteModifyChildren(scrollState, false);

			if (Parent != null && Parent.UndoManager.UndoEnabled)
				Parent.UndoManager.CurrProgrModifyCmd = null;
		}

		private bool autoDeleteChildren = false;

		private DiagramNodeCollection children = new DiagramNodeCollection();
		private RectangleF prevRect;

		private Size foldedSize = Size.Empty;

		private bool clipChildren = true;

        private Obvebex.MindFusion.Diagramming.InteractionState scrollState;

		internal static bool UsingContainerNodes;
		private DiagramItemCollection zOrder = new DiagramItemCollection();

        private Pen highlightPen;
        private bool highlight;
        private float margin;
        private System.Drawing.SizeF minimumSize;

		private Drawing.Brush captionBackBrush;
		private float captionHeight;

		private bool folded;
		private bool foldable;
		private float? foldIconSize;

		private bool autoGrow;
        private bool autoShrink;

        private SimpleShape shape;
        private System.Drawing.SizeF unfoldedSize;

		private bool allowAddChildren;
		private bool allowRemoveChildren;

		private bool scrollable;
		private ScrollBar horizontalScrollBar;
		private ScrollBar verticalScrollBar;
		private float scrollX, scrollY;
        private bool onloadConvertFromGroup;
        #region Refs

		/// <summary>
		/// Reference identifiers used by the binary format; SetReference matches on them.
		/// </summary>
		private const int refContainmentGroup = 100;
		private const int refCaptionBackBrush = 200;

        #endregion
    }
}
