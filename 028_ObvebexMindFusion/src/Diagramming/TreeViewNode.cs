/*
 * Implements a diagram node that shows a caption strip above a scrollable tree of expandable
 * items, where links can attach to the node or to single items. Drawing fills and frames the node,
 * draws the caption as plain or styled text with an optional icon, then has each root item draw
 * its connector lines and itself in a clip below the caption, summing item heights into the scroll
 * range. Hit testing, item lookup and connection points walk the root items in the same
 * top-to-bottom order and with the same vertical offsets as drawing. The item tree is saved to
 * binary, XML and JSON; the XML and JSON forms flatten it depth first with parent indices, which
 * the readers resolve through a temporary flat list. Cached styled-text objects are cleared by the
 * Invalidate methods when font, text, size, zoom or style change, and are rebuilt on the next
 * draw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.IO;

using Obvebex.MindFusion.Diagramming.Commands;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Diagramming.Manipulators;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Text;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// The node is also its own scroll source: the Scrollable members at the end feed the ScrollBar
	/// manipulator and send its changes back through ScrollPosition.
	/// </summary>
	public class TreeViewNode
		: DiagramNode,
		  Scrollable
	{
	    /// <summary>
	    /// Callback that the VisitItems walk calls once for each item, parents before children.
	    /// </summary>
	    private delegate void TreeItemVisitor(TreeViewItem i);

		/// <summary>
		/// Filled only while reading XML or JSON, so a child's parent index can be resolved to an
		/// item that was already created; it is set back to null in OnLoad.
		/// </summary>
		private List<TreeViewItem> flatItemList;
		/// <summary>
		/// Top-level items. The ListChanged handler repositions links and drops text layouts, so
		/// bulk reloads detach it first to keep it from running once per item.
		/// </summary>
		private BindingList<TreeViewItem> rootItems;
		private SimpleShape shape;
		/// <summary>
		/// Vertical scroll offset in node units; drawing, ItemFromPoint and GetItemRect all
		/// subtract it from each item's y position.
		/// </summary>
		private float scrollPosition;
		/// <summary>
		/// Height of the caption strip; items start below it, and the separator, the text layout
		/// rectangle and the editor rectangle all use it.
		/// </summary>
		private float captionHeight;
		private ScrollBar scrollBar;
		private bool enableStyledText;
		/// <summary>
		/// ftext is built by UpdateText and txLayout by LayoutText; both stay null until needed and
		/// are reset by InvalidateText or InvalidateTextLayout.
		/// </summary>
		private Obvebex.MindFusion.Text.Text ftext;
		private Obvebex.MindFusion.Text.LayoutOptions txOptions;
		private Obvebex.MindFusion.Text.Layout txLayout;
		private TreeViewConnectionStyle connectionStyle = TreeViewConnectionStyle.Items;
		private bool scrollable = false;
		/// <summary>
		/// Only the height is used; DrawLocal sets it to the summed height of all root subtrees,
		/// and the scroll maximum is derived from it.
		/// </summary>
		private SizeF scrollRange = new SizeF(0, 0);
		private Image image = null;
		/// <summary>
		/// Indent passed to the items for each nesting level, in the node's measure unit.
		/// </summary>
		private float offsetChildItem = 4;
		private bool showLines = true;

		/// <summary>
		/// Without a diagram the caption height is 5 and styled text is off; the diagram
		/// constructor uses FixedCaptionHeight and the diagram's EnableStyledText instead.
		/// </summary>
		public TreeViewNode()
		{
			rootItems = new BindingList<TreeViewItem>();
			rootItems.ListChanged += rootItems_ListChanged;

			SetText("Tree view");
			
			captionHeight = 5;
			// Assigning the property, not the field, creates the scroll bar: the field starts
			// false, so the setter sees a change and calls SetScrollable.
			Scrollable = true;
			enableStyledText = false;
			shape = SimpleShape.Rectangle;
			txOptions = new Obvebex.MindFusion.Text.LayoutOptions();
			textPadding = new Thickness(0);
		}

		public TreeViewNode(Diagram diagram)
			: base(diagram)
		{
            rootItems = new BindingList<TreeViewItem>();
            rootItems.ListChanged += rootItems_ListChanged;

            SetText("Tree view");

            captionHeight = FixedCaptionHeight;
            Scrollable = true;
			enableStyledText = diagram.EnableStyledText;
			shape = SimpleShape.Rectangle;
			txOptions = new Obvebex.MindFusion.Text.LayoutOptions();
			textPadding = new Thickness(0);
		}

		/// <summary>
		/// Each root item is cloned through the TreeViewItem copy constructor, so the copy owns its
		/// own items; the caption image reference is shared with the prototype.
		/// </summary>
		public TreeViewNode(TreeViewNode prototype)
			: base(prototype)
		{
			rootItems = new BindingList<TreeViewItem>();
			rootItems.ListChanged += rootItems_ListChanged;
			foreach (TreeViewItem i in prototype.rootItems)
				rootItems.Add(new TreeViewItem(i));

			captionHeight = prototype.captionHeight;
			// Called directly so the copy gets its own scroll bar manipulator without going
			// through the property setter.
			SetScrollable(prototype.Scrollable);
			enableStyledText = prototype.enableStyledText;
			shape = prototype.shape;
			connectionStyle = prototype.connectionStyle;
			image = prototype.image;
			showLines = prototype.showLines;
			txOptions = new Obvebex.MindFusion.Text.LayoutOptions();
			textPadding = new Thickness(0);
		}

		/// <summary>
		/// Order matters: fill and fill effects, frame, outline effects, caption, separator,
		/// connector lines, then items, each drawn over the layers before it.
		/// </summary>
		public override void DrawLocal(IGraphics graphics, RenderOptions options)
		{
			if (!ShouldRender())
				return;

			var unit = MeasureUnit;

			// node bounds in current measure unit
			var bounds = GetLocalBounds();

			// remember graphics clip region
			var prevClip = graphics.Clip;

			// temporary clip region (round rectangles)
			Region clip = null;

			// string format for new captions
			var format = TextFormat;

			// init draw parameters
			var drawParams = new DrawParams(this);
			drawParams.Graphics = graphics;
			drawParams.Shadow = false;
			drawParams.Options = options;
			drawParams.Brush = EffectiveBrush;
			drawParams.Pen = EffectivePen;
			drawParams.SystemBrush = EffectiveBrush.CreateGdiBrush(bounds);
			drawParams.SystemPen = GetEffectivePen(graphics);
			drawParams.IsEllipse = false;
			drawParams.BrushBounds = bounds;
			drawParams.OriginalBounds = bounds;
			drawParams.RotatedBounds = GetRotatedBounds(bounds, GetLocalCenter(), GetRotationAngle());

			// path to fill the node
			GraphicsPath path = null;

			// fill the node
			if (shape == SimpleShape.RoundedRectangle && bounds.Width > 0 && bounds.Height > 0)
			{
				// The arc comes from the diagram's rounding factor, or 4 units when the node has
				// no diagram. The path is reused for the fill and by DrawFrame, and the clip keeps
				// the fill effects inside the rounded outline.
				float arc = Parent != null ? Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
				path = InternalUtils.GetRoundRect(bounds.X, bounds.Y, bounds.Width, bounds.Height, arc);
				drawParams.Path = path;

				clip = GetRegion(true);
				graphics.SetClip(clip, CombineMode.Intersect);
			}

			// Effects are applied in three phases, before the fill, after the fill and after the
			// outline, and each phase gets the same drawParams.
			ApplyAllEffects(drawParams, EffectPhase.BeforeFill);

			if (shape == SimpleShape.Rectangle)
			{
				graphics.FillRectangle(drawParams.SystemBrush, bounds);
			}
			else
			{
				// fill rounded outline
				if (path != null)
					graphics.FillPath(drawParams.SystemBrush, path);
			}

			ApplyAllEffects(drawParams, EffectPhase.AfterFill);

			// The rounded clip is swapped back to the region saved on entry before the frame is
			// drawn, so the outline is drawn under the caller's own clip.
			if (clip != null)
			{
				graphics.SetClip(prevClip, CombineMode.Replace);
				clip.Dispose();
			}

			// draw node frame
			if (options.CatchGdiPlusExceptions)
			{
				// With CatchGdiPlusExceptions set, any exception from drawing the frame is
				// swallowed and drawing goes on with effects and caption.
				try
				{
					DrawFrame(graphics, drawParams, 0, 0, bounds, path);
				}
				catch { }
			}
			else
				DrawFrame(graphics, drawParams, 0, 0, bounds, path);

			ApplyAllEffects(drawParams, EffectPhase.AfterOutline);

			// The caption is drawn only when text output is enabled and the render scale is above
			// 1.
			if (options.EnableText && options.Scale > 1)
			{
				// draw caption
				if (Caption.Length > 0)
				{
					// set clip
					var rect = bounds;
					// The caption area is the top captionHeight of the node. When the node is no
					// taller than that, the caption fills the whole node and the clip is narrowed
					// to it.
					rect.Height = Math.Min(rect.Height, captionHeight);
					Region oldClip = null;
					if (rect.Height == bounds.Height)
					{
						oldClip = graphics.Clip;
						graphics.SetClip(rect, CombineMode.Intersect);
					}

					// show icon
					float spaceWidth = 0;
					// The icon is centred vertically in the caption strip and placed one pixel
					// plus the outline width from the left edge. spaceWidth is how far plain text
					// moves right: if a pixel is 0.25 units and the pen is 0.5, a 16-pixel image
					// gives 4 + 0.5 + 0.25 = 4.75.
					float imgPosY = rect.Y + rect.Height / 2;
					if (image != null)
					{
						if (!rect.IsEmpty)
						{
							var pixel = Constants.GetPixel(unit);
							var sz = new SizeF(image.Width * pixel, image.Height * pixel);
							float itemPosY = imgPosY - sz.Height / 2 + GetOutlinePenWidth();
							float ipx = rect.X + GetOutlinePenWidth() + pixel;
							spaceWidth = sz.Width + GetOutlinePenWidth() + pixel;

							InternalUtils.DrawImage(graphics, image,
													new RectangleF(ipx, itemPosY, sz.Width, sz.Height),
													ImageAlign.MiddleLeft, 100f);
						}
					}

					using (System.Drawing.Brush textBrush = GetEffectiveTextBrush())
					{
						// Styled text goes through the cached layout, which LayoutText builds in
						// local coordinates with the icon space and padding already removed; each
						// text chunk is drawn by the DrawText callback.
						if (enableStyledText)
						{
							using (var fy = new System.Drawing.StringFormat())
							{
								fy.Alignment = System.Drawing.StringAlignment.Near;
								fy.LineAlignment = System.Drawing.StringAlignment.Near;
								UpdateText();
								LayoutText(true);
								if (txLayout != null)
								{
									txLayout.Draw(rect.Left, rect.Top,
												  DrawText,
												  new Obvebex.MindFusion.Text.DrawTextHint(graphics, EffectiveFont, textBrush, fy, InternalUtils.GetTextEllipsis(format)));
								}
							}
						}
						else
						{
							if (!"".Equals(Caption))
							{
	                            // draw caption text
								rect.X += spaceWidth;
								rect.Width -= spaceWidth;
								rect = ApplyPadding(rect, TextPadding);
								graphics.DrawString(Caption, EffectiveFont, textBrush, rect, format);
							}
						}
					}

					// restore old clip
					if (oldClip != null)
					{
						// When the caption filled the whole node, the method returns here and
						// skips the separator and items, because no space is left below the
						// caption.
						graphics.Clip = oldClip;
						return;
					}
				}
			}

			// draw separator under the caption
			if (bounds.Top + captionHeight < bounds.Bottom)
				graphics.DrawLine(drawParams.SystemPen, new PointF(bounds.Left, bounds.Top + captionHeight), new PointF(bounds.Right, bounds.Top + captionHeight));

			// move coordinates, adding small gap between frame and first item
			var millimeter = Constants.GetMillimeter(MeasureUnit);
			const float lnWidth = 0;
			var x = lnWidth * 1.5f;
			var y = lnWidth * 1.5f;
			// Items start 2 millimetres in from the node's left edge and 2 millimetres down from
			// where the item area begins.
			x += 2 * millimeter;
			y += 2 * millimeter;

			// restrict output to TreeView node region
			var itemsClip = bounds;
			// The item clip starts just below the caption, so items scrolled upward disappear
			// under the caption strip rather than drawing over it.
			itemsClip.Y += captionHeight;
			itemsClip.Height -= captionHeight;
			Region region = graphics.Clip;
			graphics.SetClip(itemsClip, CombineMode.Intersect);

			// draw layout nodes and lines
			float offsetY = 0;

			var smoothingMode = graphics.SmoothingMode;
			// Connector lines are drawn without smoothing, using a pen dashed one pixel on and one
			// pixel off. When ShowLines is false the pen is transparent, so the paths are still
			// walked and heights still summed.
			graphics.SmoothingMode = SmoothingMode.None;
			var linePixel = Constants.GetPixel(unit);
			var linePen = new System.Drawing.Pen(ShowLines ? Color.Black : Color.Transparent, Utilities.AdjustPenWidth(0, graphics));
			linePen.DashPattern = new float[] { linePixel, linePixel };
			for (int i = 0; i < rootItems.Count; i++)
			{
				// Each root item draws its subtree's lines at the current y and returns the
				// subtree height, which offsetY adds up so the next root starts below it. For
				// roots 6 and 10 tall, the second starts 6 lower and offsetY ends at 16.
				offsetY += rootItems[i].DrawTreePath(graphics, x, y - scrollPosition + captionHeight + offsetY, offsetChildItem, bounds, MeasureUnit, 0, linePen);
			}

			//draw extra line that connects to all lines from lineTo point
			scrollRange.Height = offsetY;
			// The summed height becomes the scroll range. UpdateScrollBar then replaces the
			// Maximum with range minus half the node height plus the caption height, floored at 0:
			// range 60, height 40 and caption 8 give 60 - 20 + 8 = 48.
			scrollBar.Maximum = offsetY;
			UpdateScrollBar();
			if (rootItems.Count > 1)
			{
				// With more than one root, a single line joins the centres of the first and last
				// root expanders, found from each item's bounds field.
				RectangleF firstExpanderRect = InternalUtils.GetExpanderRect(rootItems[0].bounds, graphics, MeasureUnit);
				RectangleF lastExpanderRect = InternalUtils.GetExpanderRect(rootItems[rootItems.Count - 1].bounds, graphics, MeasureUnit);
				PointF firstRootItemPointCenter = InternalUtils.GetCenter(firstExpanderRect);
				PointF lastRootItemPointCenter = InternalUtils.GetCenter(lastExpanderRect);
				graphics.DrawLine(linePen, firstRootItemPointCenter, lastRootItemPointCenter);
			}

			linePen.Dispose();
			graphics.SmoothingMode = smoothingMode;

			// draw items
			for (int i = 0; i < rootItems.Count; i++)
			{
				// Items are drawn in a second pass, so their content lies over every connector
				// line drawn above.
				TreeViewItem child = rootItems[i];
				child.Draw(graphics, bounds, unit, EffectiveFont, EffectiveTextBrush);
			}

			// restore old clip
			graphics.SetClip(region, CombineMode.Replace);

			// The manipulators, including the scroll bar added by SetScrollable, are drawn after
			// the clip on entry is restored, so they are not cut off at the caption.
			DrawManipulators(graphics, false, true);
			drawParams.Dispose(true);
		}

		/// <summary>
		/// Rectangle frames are drawn from (x, y) with the node's width and height, not from the
		/// rectangle's own origin. Rounded frames reuse the fill path, so nothing is drawn when the
		/// node has zero width or height.
		/// </summary>
		private void DrawFrame(IGraphics graphics, DrawParams drawParams, float x, float y, RectangleF nodeRect, GraphicsPath roundRect)
		{
			if (shape == SimpleShape.Rectangle)
			{
				graphics.DrawRectangle(
					drawParams.SystemPen,
					x, y,
					nodeRect.Width,
					nodeRect.Height);
			}
			else
			{
				if (roundRect != null)
					graphics.DrawPath(drawParams.SystemPen, roundRect);
			}
		}

		/// <summary>
		/// Does nothing before a scroll bar exists. The Maximum uses the same formula as
		/// GetScrollbarMaximum.
		/// </summary>
		private void UpdateScrollBar()
		{
			if (scrollBar == null)
				return;

			scrollBar.Minimum = 0;
			scrollBar.Maximum = Math.Max(scrollRange.Height - BoundsStorage.Height / 2 + captionHeight, 0);
			// The changes are based on the item area below the caption: height 40 with caption 8
			// gives LargeChange 16 and SmallChange 1.6. Math.Abs keeps them positive when the node
			// is shorter than its caption.
			scrollBar.LargeChange = Math.Abs((BoundsStorage.Height - captionHeight) / 2);
			scrollBar.SmallChange = Math.Abs((BoundsStorage.Height - captionHeight) / 20);
		}

		/// <summary>
		/// Needs a diagram, which supplies the unit, font and measuring graphics. Width is the
		/// widest root subtree plus a scroll bar width and a millimetre, raised to the caption
		/// width if that is larger. Height is 2 + subtree heights + caption + 6, so subtrees 20 and
		/// 30 with caption 8 give 66.
		/// </summary>
		public void ResizeToFitText()
		{
			float neededWidth = 0;
			float neededHeight = 2;

			MeasureUnit unit = Parent.MeasureUnit;
			IGraphics gg = Parent.CreateMeasureGraphics();
			for (int i = 0; i < rootItems.Count; i++)
			{
				SizeF size = rootItems[i].GetItemsArea(gg, unit, Parent.Font, offsetChildItem, offsetChildItem);

				neededWidth = Math.Max(neededWidth, size.Width);
				neededHeight += size.Height;
			}
			gg.Dispose();

			neededWidth += Constants.GetScrollerWdt(unit) + Constants.GetMillimeter(unit);

			// increase width if caption is wider
			neededWidth = Math.Max(neededWidth, GetCaptionWidth(unit, Parent.Font));

			// The scroll position is reset to 0 along with the new bounds.
			scrollPosition = 0;
			Bounds = new RectangleF(BoundsStorage.X, BoundsStorage.Y, neededWidth, neededHeight + captionHeight + 6);
		}

		/// <summary>
		/// Adds the pen width, a millimetre and any icon width to the measured caption plus its
		/// horizontal padding. With styled text the plain measurement only sizes a layout rectangle
		/// twice as large, and the width comes from that layout's bounds instead.
		/// </summary>
		private float GetCaptionWidth(MeasureUnit unit, Font parentFont)
		{
			var format = TextFormat;

			var neededWidth = GetOutlinePenWidth() + Constants.GetMillimeter(unit);
			if (image != null)
				neededWidth += image.Width * Constants.GetPixel(unit);

			if (!string.IsNullOrEmpty(Caption))
			{
                UpdateText();
				// Falls back to the diagram's font when the node has no effective font.
				var effectiveFont = EffectiveFont ?? parentFont;

				var size = Diagram.MeasureString(Caption, effectiveFont, int.MaxValue, format, unit);
				size.Width += (textPadding.Left + textPadding.Right);
				size.Height += (textPadding.Top + textPadding.Bottom);

				// A separate Layout and LayoutOptions are used here; InvalidateTextLayout still
				// drops the cached layout, so the next draw rebuilds it.
				if (enableStyledText)
				{
					var txLayout = new Obvebex.MindFusion.Text.Layout();
					var txOpts = new Obvebex.MindFusion.Text.LayoutOptions();

					var layoutRect = new RectangleF(new PointF(0, 0), size);
					layoutRect.Width *= 2f;
					layoutRect.Height *= 2f;

					InvalidateTextLayout();
					LayoutText(txLayout, txOpts, layoutRect);

					var hint = new DrawTextHint(null, effectiveFont,
					                            System.Drawing.Brushes.Black, format, false);
					size = txLayout.GetBounds(0, 0, hint).Size;
					size.Width += (textPadding.Left + textPadding.Right);
					size.Height += (textPadding.Top + textPadding.Bottom);
				}

                neededWidth += size.Width;
			}

	        return neededWidth;
		}

		/// <summary>
		/// Runs only when the node is expanded after the base call. Each root item is then expanded
		/// with the diagram's ExpandOnIncoming value, or false without a diagram, and the diagram
		/// is repainted.
		/// </summary>
		internal override void DoExpand()
		{
			base.DoExpand();

			// expand root items
			if (Expanded)
			{
				if (Parent != null && Parent.ExpandOnIncoming)
				{
					for (int i = 0; i < rootItems.Count; i++)
						rootItems[i].Expand(true);
				}
				else
				{
					for (int i = 0; i < rootItems.Count; i++)
						rootItems[i].Expand(false);
				}

				if (Parent != null)
					Parent.Invalidate();
			}
		}

		/// <summary>
		/// Mirrors DoExpand: when the node ends up collapsed, each root item is collapsed with the
		/// same flag and the diagram is repainted.
		/// </summary>
		internal override void DoCollapse()
		{
			base.DoCollapse();

			// collapse root items
			if (!Expanded)
			{
				if (Parent != null && Parent.ExpandOnIncoming)
				{
					for (int i = 0; i < rootItems.Count; i++)
						rootItems[i].Collapse(true);
				}
				else
				{
					for (int i = 0; i < rootItems.Count; i++)
						rootItems[i].Collapse(false);
				}

				if (Parent != null)
					Parent.Invalidate();
			}
		}

		/// <summary>
		/// A new measure unit changes every measured size, so the caption text and every item
		/// layout are dropped.
		/// </summary>
		protected internal override void OnMeasureUnitChanged()
		{
			InvalidateText();
			InvalidateItemTextLayout();
		}

		protected internal override void OnZoomChanged()
		{
			base.OnZoomChanged();
			InvalidateText();
			InvalidateItemTextLayout();
		}

		/// <summary>
		/// Drops both the styled text and its layout, so the next draw rebuilds both from the
		/// current caption and font.
		/// </summary>
		internal void InvalidateText()
		{
			ftext = null;
			txLayout = null;
		}

		/// <summary>
		/// Drops only the layout, for changes such as size, format, caption height or icon that
		/// keep the text itself.
		/// </summary>
		internal void InvalidateTextLayout()
		{
			txLayout = null;
		}

		/// <summary>
		/// Builds the styled text once and keeps it until it is invalidated; when styled text is
		/// off, ftext stays null.
		/// </summary>
		private void UpdateText()
		{
		    if (ftext != null)
		        return;

			if (enableStyledText)
			{
				var g = Diagram.CreateMeasureGraphics(this.MeasureUnit);
				ftext = new Obvebex.MindFusion.Text.StyledText();
				ftext.Setup(Caption, g, this.EffectiveFont);
				g.Dispose();
			}
		}

		/// <summary>
		/// Returns true at once if a layout is cached and false when styled text is off. Otherwise
		/// it lays the caption out in the caption strip, minus icon space and padding, and caches
		/// the new layout even if the layout call returns false.
		/// </summary>
		private bool LayoutText(bool inLocal)
		{
			if (txLayout != null)
				return true;
			if (!enableStyledText)
				return false;

            UpdateText();

			RectangleF rect = inLocal ? GetLocalBounds() : GetBounds();
			rect.Height = Math.Min(rect.Height, captionHeight);

			float spaceWidth = 0;
			if (image != null)
			{
				if (!rect.IsEmpty)
				{
					// The icon offset here matches DrawLocal's spaceWidth, so styled and plain
					// captions start at the same x.
					var pixel = Constants.GetPixel(Parent.MeasureUnit);
					spaceWidth = image.Width * pixel + GetOutlinePenWidth() + pixel;
				}
			}
			rect.X += spaceWidth;
			rect.Width -= spaceWidth;
			rect = ApplyPadding(rect, textPadding);

			// The new layout is stored before layout runs, so later draws reuse it without calling
			// LayoutText again.
			txLayout = new Obvebex.MindFusion.Text.Layout();
			return LayoutText(txLayout, txOptions, rect, inLocal);
		}

		/// <summary>
		/// The overload used by GetCaptionWidth treats its rectangle as document coordinates and
		/// shifts it by the node's top-left corner.
		/// </summary>
		private bool LayoutText(Obvebex.MindFusion.Text.Layout layout, Obvebex.MindFusion.Text.LayoutOptions layoutOptions, RectangleF layoutRect)
		{
			return LayoutText(layout, layoutOptions, layoutRect, false);
		}

		/// <summary>
		/// Copies the caption's StringFormat into the layout options. Character trimming, with or
		/// without an ellipsis, lets words be split, and the NoWrap flag turns wrapping off.
		/// </summary>
		private bool LayoutText(Obvebex.MindFusion.Text.Layout layout, Obvebex.MindFusion.Text.LayoutOptions layoutOptions,
								RectangleF layoutRect, bool inLocal)
		{
			var format = TextFormat;
			layoutOptions.LineDistance = 0;
			layoutOptions.Alignment = format.Alignment;
			layoutOptions.LineAlignment = format.LineAlignment;
			// NoWrap is a bit flag, so it is tested with a mask instead of an equality check.
			layoutOptions.NoWrap = (format.FormatFlags & StringFormatFlags.NoWrap) != 0;
			layoutOptions.SplitWords = format.Trimming == StringTrimming.Character
									   || format.Trimming == StringTrimming.EllipsisCharacter;

			var g = Diagram.CreateMeasureGraphics(MeasureUnit);
			bool result = layout.LayoutInRectangle(ftext, inLocal ? layoutRect : DocToLocal(layoutRect),
													layoutOptions, g, EffectiveFont);
			g.Dispose();
			return result;
		}

		/// <summary>
		/// Tells every item in the tree, parents first, to drop its text layout, and passes on the
		/// node's current styled-text setting.
		/// </summary>
		private void InvalidateItemTextLayout()
		{
		    Action<TreeViewItem> act = item => item.InvalidateTextLayout(enableStyledText);
		    VisitItems(act.Invoke);
		}

		/// <summary>
		/// Subtracts the normalized bounds origin: a rectangle at (105, 52) in a node at (100, 50)
		/// maps to (5, 2). Rotation is not applied.
		/// </summary>
		private RectangleF DocToLocal(RectangleF rect)
		{
			var baseBounds = Utilities.NormalizeRect(BoundsStorage);
			rect.X -= baseBounds.X;
			rect.Y -= baseBounds.Y;
			return rect;
		}

		/// <summary>
		/// Callback given to the styled layout; each chunk is drawn at its top-left corner with the
		/// hint's font, brush and format.
		/// </summary>
		private void DrawText(string textChunk, RectangleF dest, DrawTextHint hint)
		{
			hint.Graphics.DrawString(textChunk, hint.Font, hint.Brush, dest.Location, hint.Format);
		}

		/// <summary>
		/// A size change resets LargeChange to half the new height and drops the caption and item
		/// layouts built for the old size. The diagram's label layout is invalidated for the new
		/// bounds whether or not the size changed.
		/// </summary>
		protected override void OnUpdateBounds(bool sizeChanged)
		{
			base.OnUpdateBounds(sizeChanged);

			if (sizeChanged)
			{
				scrollBar.LargeChange = BoundsStorage.Height / 2;

				InvalidateTextLayout();
				InvalidateItemTextLayout();
			}

			if (Parent != null)
				Parent.InvalidateLabelLayout(BoundsStorage);
		}

		/// <summary>
		/// A zero pen width counts as one pixel, since GDI+ still draws a one-pixel line, so icon
		/// offsets and caption width leave room for it.
		/// </summary>
		private float GetOutlinePenWidth()
		{
			if (EffectivePenWidth == 0)
				return Constants.GetPixel(Parent.MeasureUnit);
			else
				return EffectivePenWidth;
		}

		/// <summary>
		/// A self-loop whose two ends are both tree view connection points with items is routed as
		/// a loop with end points on the node border. If either end is another kind of point,
		/// nothing happens; if either end is on the node itself, the base handling applies.
		/// </summary>
		protected internal override void SetReflexive(DiagramLink link)
		{
			var origConnectionPoint = link.OriginConnection as TreeViewConnectionPoint;
			var destConnectionPoint = link.DestinationConnection as TreeViewConnectionPoint;

			if (origConnectionPoint == null || destConnectionPoint == null)
				return;

			if (origConnectionPoint.Item != null && destConnectionPoint.Item != null)
			{
				link.PutEndPointsAtNodeBorders(true);
				RouteSelfLoop(link);
			}
			else
			{
				base.SetReflexive(link);
			}
		}

		/// <summary>
		/// Only a left click on an item's expander does anything. The item is toggled whether or
		/// not an undo record is kept.
		/// </summary>
		protected internal override void OnClick(MouseButton mouseButton, PointF mousePosition)
		{
			if (mouseButton == MouseButton.Left)
			{
			    var item = ItemFromPoint(mousePosition);
				if (item != null)
				{
					mousePosition = TranslatePointToLocal(mousePosition);
					if (item.HitTestExpander(mousePosition, Parent.MeasureUnit))
					{
						// The command is created before Expanded flips. It is passed to the undo
						// manager, the diagram marked dirty and the area repainted only when the
						// node is in a diagram that is not standalone.
						var cmd = new ExpandTreeViewItemCmd(this, item);
						item.Expanded = !item.Expanded;

						// add undo
						if (Parent != null && !Standalone)
						{
						    Parent.UndoManager.ExecuteCommand(cmd);
							Parent.SetDirty();
							Parent.Invalidate(GetRepaintRect(true));
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes document coordinates and first removes the node's rotation. Points in the caption
		/// strip give null.
		/// </summary>
		public TreeViewItem ItemFromPoint(PointF point)
        {
	        point = RemoveRotation(point);
	        float offsetY = Bounds.Y;

	        if (point.Y < offsetY + captionHeight)
				return null;

			// Below the caption, each root tests its subtree at a running y, minus the scroll
			// offset plus the caption height, and returns the height it covers so the next root
			// starts after it; the first hit is returned.
			offsetY += 2;

			// determine which item contains this point
		    TreeViewItem item = null;
			foreach (TreeViewItem treeViewItem in rootItems)
			{
				offsetY += treeViewItem.ItemFromPoint(point, offsetY - scrollPosition + captionHeight, out item);

				if (item != null)
					return item;
			}

			return null;
		}

	    /// <summary>
	    /// Returns a new list in depth-first order, each item before its children and siblings in
	    /// their own order; SetRowIndices numbers items and IndexToItem looks them up in this same
	    /// order.
	    /// </summary>
	    public List<TreeViewItem> GetFlatItemList()
	    {
		    var items = new List<TreeViewItem>();

			TreeItemVisitor visitor = item => items.Add(item);
			VisitItems(visitor.Invoke);
	        return items;
	    }

		/// <summary>
		/// Asks each root subtree in turn and returns the first match, or null when none matches.
		/// </summary>
		internal TreeViewItem ItemFromIndex(int index)
		{
			TreeViewItem item = null;
			foreach(TreeViewItem treeViewItem in rootItems)
			{
				item = treeViewItem.ItemFromIndex(index);
				if (item != null)
					return item;
			}

			return null;
		}

		/// <summary>
		/// The scroll bar is tested before the expanders, so a point over both reports ScrollBar.
		/// </summary>
		public HitTestResult HitTest(PointF point)
		{
			if (scrollBar != null && scrollBar.HitTest(point))
				return HitTestResult.ScrollBar;
			else if (HitTestExpander(point))
				return HitTestResult.CollapseButton;
			else
				return HitTestResult.Nothing;
		}

		/// <summary>
		/// ItemFromPoint works in document coordinates, while the item's expander test takes local
		/// coordinates, so the point is translated between the two calls.
		/// </summary>
		public bool HitTestExpander(PointF point)
		{
		    var item = ItemFromPoint(point);
			if (item != null)
				return item.HitTestExpander(TranslatePointToLocal(point), Parent.MeasureUnit);
			return false;
		}

		/// <summary>
		/// Uses the same running offset as ItemFromPoint, without its caption check or rotation
		/// handling, and returns Empty when the item is not in the tree.
		/// </summary>
		public RectangleF GetItemRect(TreeViewItem treeItem)
		{
			float offsetY = Bounds.Y;
			offsetY += 2;

			// determine which item contains this point
			RectangleF rectRes = RectangleF.Empty;
			foreach (TreeViewItem treeViewItem in rootItems)
			{
				offsetY += treeViewItem.GetItemRect(treeItem, offsetY - scrollPosition + captionHeight, Bounds,
												Bounds, false, out rectRes);
				if (rectRes != RectangleF.Empty)
					return rectRes;
			}

			return RectangleF.Empty;
		}

		/// <summary>
		/// Suspends the diagram's link router while every link from GetAllLinks is repositioned and
		/// rerouted, then resumes it. Scrolling and root-item changes call this because they move
		/// the items that links attach to.
		/// </summary>
		private void UpdateLinksPos()
		{
			if (Parent != null)
				Parent.SuspendLinkRouter();

			DiagramLinkCollection links = GetAllLinks();
			foreach (DiagramLink link in links)
			{
				link.UpdatePosFromOrgAndDest(false);
				link.DoRoute();
			}
			Repaint(true);

			if (Parent != null)
				Parent.ResumeLinkRouter(true);
		}

		/// <summary>
		/// Adds the links held by the root items, as each item collects them, to the node's own
		/// links; the incoming version below works the same way.
		/// </summary>
		protected internal override void GetAllOutgoingLinks(DiagramLinkCollection links)
		{
			base.GetAllOutgoingLinks(links);
			foreach (TreeViewItem item in rootItems)
				item.GetOutgoingLinks(links);
		}

		protected internal override void GetAllIncomingLinks(DiagramLinkCollection links)
		{
			base.GetAllIncomingLinks(links);
			foreach (TreeViewItem item in rootItems)
				item.GetIncomingLinks(links);
		}

		/// <summary>
		/// Each visitor overload handles the node through the base first and then gives the visitor
		/// to every root item.
		/// </summary>
		internal override void VisitHierarchy(Diagramming.Visitors.ItemVisitor visitor)
		{
			base.VisitHierarchy(visitor);

			foreach (var item in rootItems)
				item.VisitHierarchy(visitor);
		}

		internal override void VisitLinks(Diagramming.Visitors.ItemVisitor visitor)
		{
			base.VisitLinks(visitor);

			foreach (var item in rootItems)
				item.VisitLinks(visitor);
		}

		internal override void VisitLinks(Diagramming.Visitors.ItemVisitor outgVstr, Diagramming.Visitors.ItemVisitor incmVstr)
		{
			base.VisitLinks(outgVstr, incmVstr);

			foreach (var item in rootItems)
				item.VisitLinks(outgVstr, incmVstr);
		}

		/// <summary>
		/// A null exclusion list falls back to the two-visitor overload, so nothing is filtered.
		/// </summary>
		internal override void VisitLinks(Diagramming.Visitors.ItemVisitor outgVstr,
		                                  Diagramming.Visitors.ItemVisitor incmVstr,
		                                  DiagramLinkCollection excluded)
		{
			if (excluded == null)
			{
				VisitLinks(outgVstr, incmVstr);
			}
			else
			{
				base.VisitLinks(outgVstr, incmVstr, excluded);

				foreach (var item in rootItems)
					item.VisitLinks(outgVstr, incmVstr, excluded);
			}
		}

		/// <summary>
		/// Called when a layout function must know the height
		/// of the header of a node. 
		/// </summary>
		internal override float GetCaptionHeight()
		{
			return captionHeight;
		}

		internal override bool IsShapeRoundRectangle()
		{
			return shape == SimpleShape.RoundedRectangle;
		}

		/// <summary>
		/// In Node style, links attach to the node with no item. Otherwise the item under pt is
		/// used, falling back to the first root item; with no items at all the point gets a null
		/// item.
		/// </summary>
		public override ConnectionPoint CreateConnectionPoint(DiagramLink link, PointF pt, bool incoming)
		{
			if (connectionStyle == TreeViewConnectionStyle.Node)
				return new TreeViewConnectionPoint(this, link, incoming, null);

		    var item = ItemFromPoint(pt);
			if (item == null && rootItems.Count > 0)
				item = rootItems[0];

			return new TreeViewConnectionPoint(this, link, incoming, item);
		}

		/// <summary>
		/// In Items style an empty tree accepts no links, since there is no item to attach them to.
		/// </summary>
		public override bool AcceptLinks(bool outgoing)
		{
			if (connectionStyle == TreeViewConnectionStyle.Items &&
				rootItems.Count == 0)
				return false;

			return base.AcceptLinks(outgoing);
		}

		/// <summary>
		/// LoadFrom reads these fields in exactly this order, so both methods must change together.
		/// </summary>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			writer.Write(captionHeight);
			writer.Write(scrollable);
			writer.Write(scrollPosition);
			writer.Write((int)connectionStyle);
			context.SaveImage(image); // handles null images

			WriteTreeViewItems(rootItems, writer, context);

			writer.Write(enableStyledText);
			writer.Write(Expanded);
			writer.Write((int)shape);
			writer.Write(showLines);
		}

		/// <summary>
		/// Each level is written as a count, then each item followed by its children's level. One
		/// root with two leaf children writes 1, root, 2, child, 0, child, 0.
		/// </summary>
		internal void WriteTreeViewItems(IList<TreeViewItem> treeViewItems, BinaryWriter writer, PersistContext context)
		{
			writer.Write(treeViewItems.Count);

			for (int i = 0; i < treeViewItems.Count; i++)
			{
				TreeViewItem tvi = treeViewItems[i];
				context.SaveObject(tvi);

				WriteTreeViewItems(tvi.Children, writer, context);
			}
		}

		/// <summary>
		/// version is this class's entry in the context's version table, separate from the overall
		/// FileVersion. Each check decides whether a field is present in the stream, so the reads
		/// keep SaveTo's order.
		/// </summary>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			int version = (int)context.VersionTable["std:TreeViewNode"];

			if (context.FileVersion < 62)
			{
				SetText(reader.ReadString());
			}

			captionHeight = reader.ReadSingle();
			scrollable = reader.ReadBoolean();
			scrollPosition = reader.ReadSingle();

			connectionStyle = (TreeViewConnectionStyle)reader.ReadInt32();
			image = context.LoadImage();

			IList<TreeViewItem> treeViewItems = ReadTreeViewItems(reader, context);
			// The handler is detached while loaded items are added, so no link updates or repaints
			// run during loading.
			rootItems.ListChanged -= rootItems_ListChanged;
			foreach (TreeViewItem i in treeViewItems)
				rootItems.Add(i);
			rootItems.ListChanged += rootItems_ListChanged;

			// The scroll bar is recreated before its value is set from the loaded scroll position.
			SetScrollable(scrollable);
			if (scrollBar != null)
				scrollBar.Value = scrollPosition;

			if (version > 1)
			{
				enableStyledText = reader.ReadBoolean();

			    if (context.FileVersion < 62)
				{
					SetTextFormat(context.LoadStringFormat());
			    }

				if (context.FileVersion < 50)
				{
					var color = context.LoadColor();
					TextBrush = new Obvebex.MindFusion.Drawing.SolidBrush(color);
				}

				if (version > 2)
				{
					SetExpanded(reader.ReadBoolean());
					if (context.FileVersion < 53)
						SetExpandable(reader.ReadBoolean());

					if (version > 3)
					{
						this.Shape = (SimpleShape)reader.ReadInt32();
					}
				}
			}
			else
			{
				// When the class version is 1 or lower, every item gets an 8-point Arial label
				// font.
				VisitItems(item => item.LabelFont = new Font("Arial", 8));
			}

			if (version > 4)
			{
				showLines = reader.ReadBoolean();
			}
		}

		/// <summary>
		/// Reads a count, then for each item the item itself followed by its children's level,
		/// which are attached to it.
		/// </summary>
		internal IList<TreeViewItem> ReadTreeViewItems(BinaryReader reader, PersistContext context)
		{
			List<TreeViewItem> treeViewItems = new List<TreeViewItem>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				TreeViewItem tvi = (TreeViewItem)context.LoadObject();
				treeViewItems.Add(tvi);

				IList<TreeViewItem> children = ReadTreeViewItems(reader, context);
				foreach (TreeViewItem child in children)
					tvi.Children.Add(child);
			}
			return treeViewItems;
		}

		/// <summary>
		/// Items are numbered with SetRowIndices before they are written.
		/// </summary>
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteFloat(captionHeight, "CaptionHeight", xmlElement);
			context.WriteBool(scrollable, "Scrollable", xmlElement);
			context.WriteFloat(scrollPosition, "ScrollPosition", xmlElement);
			context.WriteEnum(connectionStyle, "ConnectionStyle", xmlElement);
			context.WriteImage(image, "ImageCaption", xmlElement);

			SetRowIndices();
			WriteTreeViewItems(rootItems, context.AddChildElement("Items", xmlElement), context);

			context.WriteBool(enableStyledText, "EnableStyledText", xmlElement);
			context.WriteEnum(shape, "Shape", xmlElement);
			context.WriteBool(showLines, "ShowLines", xmlElement);
		}

		/// <summary>
		/// Numbers items 0, 1, 2 and so on in depth-first order, the same order GetFlatItemList and
		/// IndexToItem use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)] // for internal use only
		public void SetRowIndices()
		{
		    int row = -1;
			VisitItems(item => item.Index = ++row);
		}

        /// <summary>
        /// Visits each root in order, and within each subtree an item comes before its children.
        /// </summary>
        private void VisitItems(TreeItemVisitor visitor)
        {
            for (int i = 0, count = rootItems.Count; i < count; i++)
                VisitItems(visitor, rootItems[i]);
        }

        private static void VisitItems(TreeItemVisitor visitor, TreeViewItem item)
        {
            visitor.Invoke(item);

            for (int i = 0, count = item.Children.Count; i < count; i++)
                VisitItems(visitor, item.Children[i]);
        }

        /// <summary>
        /// Items are appended flat under Items in depth-first order. Each stores as Parent the
        /// index of the element written just before its level began, which is -1 for roots. Root A
        /// with children B and C gives A -1, B 0, C 0.
        /// </summary>
        internal void WriteTreeViewItems(IList<TreeViewItem> treeViewItems, XmlElement parentElement, XmlPersistContext context)
		{
			int parent = parentElement.ChildNodes.Count - 1;

			for (int i = 0, count = treeViewItems.Count; i < count; i++)
			{
				TreeViewItem tvi = treeViewItems[i];
				var xmlTreeViewItem = context.AddChildElement("Item", parentElement);
				xmlTreeViewItem.SetAttribute("Parent", parent.ToString());
				tvi.SaveToXml(xmlTreeViewItem, context);

				WriteTreeViewItems(tvi.Children, parentElement, context);
			}
		}

		/// <summary>
		/// Caption and CaptionFormat are read only if present. Most values go through their
		/// property setters, so they also mark the diagram dirty and repaint.
		/// </summary>
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			var version = context.ClassVersion;

			var captionNode = xmlElement.SelectSingleNode("Caption");
			if (captionNode != null)
				this.Caption = context.ReadString("Caption", xmlElement);
			var captionFormatNode = xmlElement.SelectSingleNode("CaptionFormat");
			if (captionFormatNode != null)
				this.SetTextFormat(context.ReadStringFormat("CaptionFormat", xmlElement));
			this.CaptionHeight = context.ReadFloat("CaptionHeight", xmlElement);
			this.Scrollable = context.ReadBool("Scrollable", xmlElement);
			this.ScrollPosition = context.ReadFloat("ScrollPosition", xmlElement);
			this.connectionStyle = (TreeViewConnectionStyle)context.ReadEnum("ConnectionStyle", xmlElement, this.connectionStyle);

			this.ReadTreeViewItems(context.SelectNode(xmlElement, "Items"), context);

			this.image = context.ReadImage("ImageCaption", xmlElement);

			if (version > 1)
			{
				this.enableStyledText = context.ReadBool("EnableStyledText", xmlElement);
				var caption = context.ReadColor("CaptionColor", xmlElement, Color.Empty);
				if (!caption.IsEmpty)
					TextBrush = new Obvebex.MindFusion.Drawing.SolidBrush(caption);

				if (version > 3)
				{
					shape = (SimpleShape)context.ReadEnum("Shape", xmlElement);
				}
			}
			else
			{
				VisitItems(item => item.LabelFont = new Font("Arial", 8));
			}

			// ShowLines defaults to true when the attribute is absent.
			showLines = context.ReadBool("ShowLines", xmlElement, true);
		}

        /// <summary>
        /// Works because the writer puts parents before their children, so a parent index always
        /// names an item already in flatItemList.
        /// </summary>
        internal void ReadTreeViewItems(XmlElement itemsElement, XmlPersistContext context)
        {
            this.flatItemList = new List<TreeViewItem>();

            foreach (XmlElement xmlTreeViewItem in itemsElement)
            {
                var tvi = new TreeViewItem();
                var parent = Convert.ToInt32(xmlTreeViewItem.GetAttribute("Parent"));
                if (parent == -1)
                    rootItems.Add(tvi);
                else
                    this.flatItemList[parent].Children.Add(tvi);

                this.flatItemList.Add(tvi);
                tvi.LoadFromXml(xmlTreeViewItem, context);
            }
        }

		/// <summary>
		/// Negative indices give null; any other index is a position in a depth-first list that is
		/// built fresh on each call.
		/// </summary>
		internal TreeViewItem IndexToItem(int index)
		{
			return index < 0 ? null : GetFlatItemList()[index];
		}

		/// <summary>
		/// The image is stored inline or by index according to InplaceImages, under a key that
		/// LoadFromJson checks in either form.
		/// </summary>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("text", Caption);
			obj.Add("captionFormat", context.WriteStringFormat(TextFormat));
			obj.Add("captionHeight", CaptionHeight);
			obj.Add("scrollable", Scrollable);
			obj.Add("scrollPosition", ScrollPosition);
			obj.Add("connectionStyle", context.WriteEnum(this.ConnectionStyle));
			if (image != null)
					obj.Add(context.InplaceImages ? "imageData" : "imageIndex", context.WriteImage(image));
			obj.Add("enableStyledText", EnableStyledText);
			obj.Add("shape", context.WriteEnum(this.Shape));
			obj.Add("showLines", ShowLines);

			SetRowIndices();
			ArrayList itemsList = new ArrayList();
			WriteTreeViewItems(rootItems, itemsList, context);
			obj.Add("items", new JsonValue(itemsList));
		}

		/// <summary>
		/// Uses the same parent-index scheme as the XML writer, with the array's length standing in
		/// for the element count.
		/// </summary>
		internal void WriteTreeViewItems(IList<TreeViewItem> treeViewItems, ArrayList itemsList, JsonPersistContext context)
		{
			int parent = itemsList.Count - 1;

			for (int i = 0, count = treeViewItems.Count; i < count; i++)
			{
				var tvi = treeViewItems[i];
				var jsonTreeViewItem = new JsonObject();
				jsonTreeViewItem.Add("parent", parent);
				tvi.SaveToJson(jsonTreeViewItem, context);
				itemsList.Add(jsonTreeViewItem);

				WriteTreeViewItems(tvi.Children, itemsList, context);
			}
		}

		/// <summary>
		/// Every key is optional, and a missing key keeps the current value.
		/// </summary>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			if (obj.GetValue("text") != null)
				Caption = (string)obj["text"];
			if (obj.GetValue("captionFormat") != null)
				TextFormat = context.ReadStringFormat(obj["captionFormat"]);
			if (obj.GetValue("captionHeight") != null)
				CaptionHeight = (float)obj["captionHeight"];
			if (obj.GetValue("scrollable") != null)
				Scrollable = (bool)obj["scrollable"];
			if (obj.GetValue("scrollPosition") != null)
				ScrollPosition = (float)obj["scrollPosition"];
			if (obj.GetValue("connectionStyle") != null)
				ConnectionStyle = (TreeViewConnectionStyle)context.ReadEnum(obj["connectionStyle"]);
			if (obj.GetValue("imageIndex") != null)
				image = context.ReadImage(obj["imageIndex"]);
			if (obj.GetValue("imageData") != null)
				image = context.ReadImage(obj["imageData"]);
			if (obj.GetValue("enableStyledText") != null)
				EnableStyledText = (bool)obj["enableStyledText"];
			if (obj.GetValue("shape") != null)
				this.Shape = (SimpleShape)context.ReadEnum(obj["shape"]);
			if (obj.GetValue("showLines") != null)
				ShowLines = (bool)obj["showLines"];

			// Loaded items are appended to any root items already present.
			if (obj.GetValue("items") != null)
			{
				var itemsList = obj["items"].ToArrayList();
				ReadTreeViewItems(itemsList, context);
			}
		}

		/// <summary>
		/// Uses the same parent-index resolution as the XML reader; each new root raises
		/// ListChanged.
		/// </summary>
		internal void ReadTreeViewItems(ArrayList itemsList, JsonPersistContext context)
		{
			this.flatItemList = new List<TreeViewItem>();

			foreach (JsonObject jsonTreeViewItem in itemsList)
			{
				var tvi = new TreeViewItem();
				int parent = (int)jsonTreeViewItem["parent"];
				if (parent == -1)
					rootItems.Add(tvi);
				else
					this.flatItemList[parent].Children.Add(tvi);

				this.flatItemList.Add(tvi);
				tvi.LoadFromJson(jsonTreeViewItem, context);
			}
		}

		/// <summary>
		/// Also sets LargeChange to half the loaded height and drops every cached text layout, so
		/// they are rebuilt with the loaded fonts and bounds.
		/// </summary>
		public override void OnLoad()
		{
			base.OnLoad();

			// Intentionally null the temp item list, because on load
			// the persistent items list should be the only source
			// of data, not redundant copies. Order of loading guarantees
			// that flatItemList was set before call to OnLoad.
			flatItemList = null;

			scrollBar.LargeChange = BoundsStorage.Height / 2;

			InvalidateText();
			InvalidateItemTextLayout();
		}

		protected internal override DiagramItemProperties CreateProperties()
		{
			return new TreeViewNodeProperties();
		}

		/// <summary>
		/// Only root items are recorded here, each with properties from its own SaveProperties;
		/// childOrder keeps their order for the restore.
		/// </summary>
		protected internal override void SaveProperties(DiagramItemProperties props)
		{
			base.SaveProperties(props);
			TreeViewNodeProperties p = (TreeViewNodeProperties)props;

			p.captionHeight = captionHeight;
			p.scrollable = scrollable;
			p.scrollPosition = scrollPosition;
			p.connectionStyle = connectionStyle;
			p.image = image;
			p.enableStyledText = enableStyledText;
			p.shape = shape;

			foreach (TreeViewItem tvItem in rootItems)
			{
				TreeViewItemProperties childProps = tvItem.CreateProperties();
				p.rootItems[tvItem] = childProps;
				p.childOrder.Add(tvItem);
				tvItem.SaveProperties(childProps);
			}
		}

		/// <summary>
		/// Rebuilds the root list in saved order and has each item restore its own state.
		/// </summary>
		protected internal override void RestoreProperties(DiagramItemProperties props)
		{
			base.RestoreProperties(props);
			TreeViewNodeProperties p = (TreeViewNodeProperties)props;

			captionHeight = p.captionHeight;
			scrollable = p.scrollable;
			scrollPosition = p.scrollPosition;
			connectionStyle = p.connectionStyle;
			image = p.image;
			enableStyledText = p.enableStyledText;
			shape = p.shape;

			InvalidateText();
			InvalidateItemTextLayout();

			// The handler is detached so clearing and re-adding items does not reposition links or
			// repaint once per item.
			rootItems.ListChanged -= rootItems_ListChanged;
			rootItems.Clear();
			foreach (TreeViewItem tvItem in p.childOrder)
			{
				rootItems.Add(tvItem);
				TreeViewItemProperties childProps = p.rootItems[tvItem];
				tvItem.RestoreProperties(childProps);
			}
			rootItems.ListChanged += rootItems_ListChanged;
		}

		/// <summary>
		/// Returns the local outline matching the drawn shape, rotated about the local centre when
		/// asked and when the node has an angle; any other shape value gives null.
		/// </summary>
		internal override GraphicsPath CreateOutlinePath(bool includeRotation)
		{
            var rect = GetLocalBounds();
			GraphicsPath path = null;
			switch (shape)
			{
				case SimpleShape.Rectangle:
					path = new GraphicsPath();
					path.AddRectangle(rect);
					break;
				case SimpleShape.RoundedRectangle:
					float arc = Parent != null ? Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
					path = InternalUtils.GetRoundRect(rect.X, rect.Y, rect.Width, rect.Height, arc);
					break;
			}

			float angle = GetRotationAngle();
			if (path != null && angle != 0 && includeRotation)
			{
				PointF center = GetLocalCenter();
				Matrix m = new Matrix();
				m.RotateAt(angle, center);
				path.Transform(m);
			}

			return path;
		}

		/// <summary>
		/// Returns the plain rectangle whatever the shape.
		/// </summary>
		internal override Region GetRgnInRect(RectangleF rc)
		{
			return new Region(rc);
		}

		/// <summary>
		/// An Expanded or Children change on a root item moves items, so all links are
		/// repositioned. Additions and item changes drop the text layouts, and every notification
		/// repaints.
		/// </summary>
		void rootItems_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemChanged && (e.PropertyDescriptor.Name == "Expanded" || e.PropertyDescriptor.Name == "Children"))
				UpdateLinksPos();

			if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged)
			{
				InvalidateItemTextLayout();
			}

			Repaint();
		}

		protected override void OnStyleChanged()
		{
			base.OnStyleChanged();

			InvalidateText();
			InvalidateItemTextLayout();
		}

		public IList<TreeViewItem> RootItems
		{
			get { return rootItems; }
		}

		/// <summary>
		/// Deletes every link on the item and its descendants before detaching the item from
		/// wherever it sits in the tree. Inside a non-standalone diagram these steps are grouped in
		/// one composite undo record, which is executed only if its title matches.
		/// </summary>
		public void RemoveItem(TreeViewItem item)
		{
		    var cmd = (Parent == null || Standalone ? null : Parent.UndoManager.StartComposite("_fcnet_DestroyTreeViewItem"));

			List<DiagramLink> links = new List<DiagramLink>();
			CollectLinks(item, links, true);

			foreach (DiagramLink link in links)
				Parent.DeleteItem(link);
			RemoveItem(rootItems, item);

			if (cmd != null && cmd.Title == "_fcnet_DestroyTreeViewItem")
			{
				cmd.Execute(); // adds itself as sub-command to undo manager
			}
		}

		private void CollectLinks(TreeViewItem item, List<DiagramLink> links, bool recursive)
		{
			foreach (DiagramLink link in item.IncomingLinks)
				links.Add(link);

			foreach (DiagramLink link in item.OutgoingLinks)
				links.Add(link);

			if (recursive)
			{
				foreach (TreeViewItem child in item.Children)
					CollectLinks(child, links, recursive);
			}
		}

		/// <summary>
		/// Depth-first search that removes the item from the first list holding it and returns
		/// true, or returns false if no list holds it.
		/// </summary>
		private bool RemoveItem(IList<TreeViewItem> items, TreeViewItem item)
		{
			if (items.Contains(item))
			{
				items.Remove(item);
				return true;
			}
			else
			{
				foreach (TreeViewItem i in items)
				{
					if (RemoveItem(i.Children, item))
						return true;
				}
			}

			return false;
		}

		public SimpleShape Shape
		{
			get { return shape; }
			set
			{
				if (shape == value)
					return;

				shape = value;

				InvalidateEffects();
				Repaint();
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Keeps the scroll bar value in step and repositions links, since scrolling moves the
		/// items they attach to.
		/// </summary>
		public float ScrollPosition
		{
			get { return scrollPosition; }
			set
			{
				if (scrollPosition != value)
				{
					scrollPosition = value;

					if (scrollBar != null)
						scrollBar.Value = value;

					UpdateLinksPos();
					Repaint();
				}
			}
		}

		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// Dropping ftext makes UpdateText rebuild the styled caption from the new text.
		/// </summary>
		protected override void OnTextChanged() 
		{
			InvalidateText();
			base.OnTextChanged();
		}

		protected override void OnTextFormatChanged()
		{
			InvalidateTextLayout();
			base.OnTextFormatChanged();
		}

		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				InvalidateText();
				InvalidateItemTextLayout();
			}
		}

		/// <summary>
		/// InvalidateText also clears the layout, which was laid out inside the old padding.
		/// </summary>
		public override Thickness TextPadding
		{
			get
			{
				return base.TextPadding;
			}
			set
			{
				base.TextPadding = value;
				InvalidateText();
			}
		}

		public bool EnableStyledText
		{
			get
			{
				return enableStyledText;
			}
			set
			{
				if (enableStyledText == value)
					return;

				enableStyledText = value;
				InvalidateText();
				InvalidateItemTextLayout();
				SetDiagramDirty();
				Repaint();
			}
		}
		/// <summary>
		/// Caption height given to nodes created with a diagram.
		/// </summary>
		const float FixedCaptionHeight = 8;
		public float CaptionHeight
		{
			get { 
                return captionHeight; 
            }
			set
			{
				if (captionHeight != value)
				{
					captionHeight = value;
					InvalidateTextLayout();
					SetDiagramDirty();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Removes any existing scroll bar manipulator before adding a new one, so the node holds a
		/// single scroll bar.
		/// </summary>
		internal void SetScrollable(bool scr)
		{
			if (scrollBar != null)
			{
				RemoveManipulator(scrollBar);
				scrollBar = null;
			}

			scrollable = scr;

			if (scr || true)
			{
				scrollBar = new ScrollBar(this, true);
				AddManipulator(scrollBar);
			}
		}

		internal bool Scrollable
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
		/// Height is set during drawing, so it stays zero until the node has been drawn once.
		/// </summary>
		internal SizeF ScrollRange
		{
			get { return scrollRange; }
		}

		protected internal override bool HasItems
		{
			get { return true; }
		}

		public TreeViewConnectionStyle ConnectionStyle
		{
			get { return connectionStyle; }
			set
			{
				if (connectionStyle == value)
					return;

				connectionStyle = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Each assignment drops the layout, since the icon width moves the styled caption, and
		/// repaints.
		/// </summary>
		public Image CaptionImage
		{
			get { return image; }
			set
			{
				image = value;
				InvalidateTextLayout();
				SetDiagramDirty();
				Repaint();
			}
		}

		public bool ShowLines
		{
			get { return showLines; }
			set
			{
				if (showLines != value)
				{
					showLines = value;
					SetDiagramDirty();
					Repaint();
				}
			}
		}

		/// <summary>
		/// In-place editing covers only the caption strip, rotated with the node.
		/// </summary>
		internal override RectangleF GetEditorRect(PointF mousePosition)
		{
			RectangleF rc = BoundsStorage;
			rc.Height = captionHeight;
			return InternalUtils.RotateRect(rc, GetCenter(), RotationAngle);
		}

		/// <summary>
		/// Scales the caption height and every item's height by the same factor; with scale 2 an
		/// 8-unit caption becomes 16.
		/// </summary>
		protected internal override void ScaleElements(float scale)
		{
			base.ScaleElements(scale);

			CaptionHeight *= scale;

            VisitItems(item => item.Height *= scale);
		}

        /// <summary>
        /// Same formula as the Maximum in UpdateScrollBar.
        /// </summary>
        float Scrollable.GetScrollbarMaximum(bool vertical)
        {
            return Math.Max(scrollRange.Height - BoundsStorage.Height / 2 + captionHeight, 0);
        }

        bool Scrollable.IntegralScrollMode()
        {
            return false;
        }

        Command Scrollable.CreateScrollCommand()
        {
            return new ScrollTreeViewCmd(this);
        }

        float Scrollable.GetScrollbarLargeChange(bool vertical)
        {
            return scrollBar.LargeChange;
        }

        SimpleShape Scrollable.GetShape() { return shape; }
        /// <summary>
        /// Goes through the ScrollPosition setter, so links move and the node repaints.
        /// </summary>
        void Scrollable.UpdateScrollPosition(float newValue, bool vertical)
        {
            ScrollPosition = newValue;
        }
    }
}
