/*
 * Draws a scroll bar along the right or bottom edge of a diagram node and turns clicks and thumb
 * drags into scroll values for the node, which is cast to Scrollable. The geometry methods build
 * on each other: the track area comes from the node's local bounds, the two arrow buttons sit at
 * its ends, the thumb area lies between them, and the thumb rectangle is placed inside that by the
 * current value. Value changes raise ValueChanged and are passed to the owner through
 * UpdateScrollPosition. A drag is followed through the mouse handlers, which share the thumb
 * state, the mouse offsets and the pre-drag value. A scroll command is created when the thumb is
 * pressed and executed through the diagram's undo manager on release, or at once for a click.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming.Commands;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// Represents a diagram node manipulator which visualizes a vertical or horizontal scrollbar.
	/// </summary>
	[ToolboxItem(false)]
	class ScrollBar : Manipulator
	{
		#region Constructors

		/// <summary>
		/// Creates a scroll bar for the given node along one axis. The value range defaults to
		/// 0..100, with a large step of 10 and a small step of 1. The two Button instances only
		/// hold fill and border settings; their rectangles are computed on demand by
		/// GetDecButtonRect and GetIncButtonRect.
		/// </summary>
		protected internal ScrollBar(DiagramNode node, bool vertical)
			: base(node)
		{
			_vertical = vertical;
			_minimum = 0;
			_maximum = 100;
			_largeChange = 10;
			_smallChange = 1;
			_value = 0;
			_predragValue = 0;
			_thumbState = ButtonStates.None;
			_initialPageScroll = ScrollDirections.None;
			_previousPageScroll = ScrollDirections.None;

			_backBrush = new LinearGradientBrush(
				Color.FromArgb(237, 245, 255),
				Color.FromArgb(242, 242, 242), 0);
			_backBrushDark = new SolidBrush(Color.FromArgb(182, 183, 198));
			_fillBrush = new LinearGradientBrush(
				Color.White,
				Color.FromArgb(198, 206, 218), 0);
			_fillBrushOver = new SolidBrush(Color.LightSalmon);
			_fillBrushDown = new LinearGradientBrush(
				Color.FromArgb(188, 196, 208),
				Color.FromArgb(232, 232, 232), 0);

			_borderColorDisabled = Color.Red;
			_backBrushDisabled = new SolidBrush(Color.DarkGray);
			_fillBrushDisabled = new SolidBrush(Color.DarkSalmon);

			_decButton = new Button();
			_incButton = new Button();

			// Must run after every field is set, although it does not read the brushes or buttons.
			SilenceWarnings();
		}

		/// <summary>
		/// Reads each of the eight hidden events and raises it only when a handler is attached. It
		/// is called once, from the constructor.
		/// </summary>
		void SilenceWarnings()
		{
			if (BackColorChanged != null) BackColorChanged(this, EventArgs.Empty);
			if (BackgroundImageChanged != null) BackgroundImageChanged(this, EventArgs.Empty);
			if (Click != null) Click(this, EventArgs.Empty);
			if (DoubleClick != null) DoubleClick(this, EventArgs.Empty);
			if (FontChanged != null) FontChanged(this, EventArgs.Empty);
			if (ForeColorChanged != null) ForeColorChanged(this, EventArgs.Empty);
			if (ImeModeChanged != null) ImeModeChanged(this, EventArgs.Empty);
			if (TextChanged != null) TextChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Overrides

		// Draw scroll bar elements.
		public override void Draw(IGraphics graphics)
		{
			// Computed before the Hidden test because GetThumbRect refreshes Maximum and
			// LargeChange from the Scrollable owner, so the test below sees the owner's current
			// range whenever the track is long enough to hold a thumb.
			RectangleF rect = GetDraggedThumbRect();

			// Hidden is recomputed on every paint and is read by the mouse handlers, HitTest and
			// the horizontal bar's track layout. For example, with AutoHide on, Maximum 10,
			// LargeChange 10 and Value 0, the bar hides because the whole range fits in one page.
			Hidden = AutoHide && Maximum <= LargeChange && Value == 0;

			if (Hidden)
				return;

			// Paint order matters: the background first, then the arrow buttons, then the shaded
			// page, then the thumb, its border and the grip. Each later layer draws over the
			// earlier ones.
			RectangleF area = GetThumbArea();
			using (System.Drawing.Brush brush = Enabled ? _backBrush.CreateGdiBrush(area) : _backBrushDisabled.CreateGdiBrush(area))
			{
				// Fill scroll area.
				graphics.FillRectangle(brush, area);
			}

			DrawButtons(graphics);

			// Fill the previous page, as user is holding the mouse button down.
			if (_previousPageScroll != ScrollDirections.None)
			{
				RectangleF previousPage = RectangleF.Empty;
				// The shaded page runs from the thumb's far edge to the end of the thumb area for
				// Increment, and from the start of the area to the thumb's near edge for
				// Decrement.
				if ((_previousPageScroll & ScrollDirections.Increment) > 0)
				{
					if (_vertical)
					{
						previousPage = new RectangleF(area.Left, rect.Bottom,
							area.Width, area.Bottom - rect.Bottom);
					}
					else
					{
						previousPage = new RectangleF(rect.Right, area.Top,
							area.Right - rect.Right, area.Height);
					}
				}
				else if ((_previousPageScroll & ScrollDirections.Decrement) > 0)
				{
					if (_vertical)
					{
						previousPage = new RectangleF(area.Left, area.Top,
							area.Width, rect.Top - area.Top);
					}
					else
					{
						previousPage = new RectangleF(area.Left, area.Top,
							rect.Left - area.Left, area.Height);
					}
				}
				using(System.Drawing.Brush brush = _backBrushDark.CreateGdiBrush(previousPage))
					graphics.FillRectangle(brush, previousPage);
			}

			// Only draw the scroll thumb when it's larger than 0.
			if (rect.Width > 0 && rect.Height > 0)
			{
				//Fill the thumb
				System.Drawing.Brush brush;
				// Disabled takes priority over the pressed and hovered states. Pushed takes
				// priority over Hovered when both flags are set.
				if (!Enabled)
					brush = _fillBrushDisabled.CreateGdiBrush(rect);
				else
				{
					if ((_thumbState & ButtonStates.Pushed) > 0)
						brush = _fillBrushDown.CreateGdiBrush(rect);
					else if ((_thumbState & ButtonStates.Hovered) > 0)
						brush = _fillBrushOver.CreateGdiBrush(rect);
					else
						brush = _fillBrush.CreateGdiBrush(rect);
				}

				graphics.FillRectangle(brush, rect);

				brush.Dispose();

				// A rectangle outline covers one pixel more than its width and height, so the
				// rectangle is shrunk first to keep the border inside the filled thumb.
				rect.Width -= 1;
				rect.Height -= 1;

				// Draw thumb border
				using (System.Drawing.Pen pen = new System.Drawing.Pen(Enabled ? _borderColor : _borderColorDisabled))
				{
					graphics.DrawRectangle(pen, rect.Left, rect.Y, rect.Width, rect.Height);
				}

				// Draw grip.
				HatchBrush hatch = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.Transparent);
				// The grip pen adds the pixel back and outlines the full thumb with a 50 percent
				// hatch drawn over the solid border.
				Pen p = new Pen(hatch, 0);

				using (System.Drawing.Pen pen = p.CreateGdiPen(graphics))
					graphics.DrawRectangle(pen, rect.X, rect.Y,
						rect.Width + 1, rect.Height + 1);
				
			}
		}

		/// <summary>
		/// Draws scrollbar decrement and increment buttons.
		/// </summary>
		/// <param name="graphics">Graphics interface to draw on.</param>
		private void DrawButtons(IGraphics graphics)
		{
			// Draw buttons.
			if (_vertical)
			{
				// Each arrow triangle is laid out in fractions of its button. For a vertical 15 by
				// 15 button at (0,0), the offsets are left 3, middle 7.5, right 12, top 5 and
				// bottom 10, so the up arrow's tip is at (7.5,5) and its base runs from (3,10) to
				// (12,10).
				RectangleF rect = GetDecButtonRect();
				// Calculate button offsets for a vertical scrollbar.
				float topOffset = rect.Top + rect.Height / 3;
				float bottomOffset = rect.Top + (rect.Height * 2) / 3;
				float leftOffset = rect.Left + rect.Width / 5;
				float middleOffset = rect.Left + rect.Width / 2;
				float rightOffset = rect.Left + (rect.Width * 4) / 5;

				System.Drawing.Brush brush = _decButton.FillBrush.CreateGdiBrush(rect);
				graphics.FillRectangle(brush, rect);
				brush.Dispose();

				// Draw up scroll triangle.
				GraphicsPath grp = new GraphicsPath();
				grp.AddLine(new PointF(middleOffset, topOffset), new PointF(rightOffset, bottomOffset));
				grp.AddLine(new PointF(rightOffset, bottomOffset), new PointF(leftOffset, bottomOffset));
				grp.CloseFigure();
				grp.FillMode = FillMode.Winding;
				// This brush and the border pen below are shared by both buttons and disposed only
				// after the increment button is drawn.
				System.Drawing.SolidBrush greenBrush = new System.Drawing.SolidBrush(Color.FromArgb(80, 80, 80));
				graphics.FillPath(greenBrush, grp);
				grp.Dispose();

				// Draw button borders manually, so we can change the border color
				// without the need to draw the whole button every time a certain
				// property gets changed.
				System.Drawing.Pen pen = Utilities.NewPen(Color.FromArgb(140, 140, 120), 0, graphics);
				graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height);

				// The increment button sits at the far end of the track. Its offsets are
				// recomputed from its own rectangle and reuse the same fractions.
				rect = GetIncButtonRect();
				// Calculate button offsets for a vertical scrollbar.
				topOffset = rect.Top + rect.Height / 3;
				bottomOffset = rect.Top + (rect.Height * 2) / 3;
				leftOffset = rect.Left + rect.Width / 5;
				middleOffset = rect.Left + rect.Width / 2;
				rightOffset = rect.Left + (rect.Width * 4) / 5;

				brush = _incButton.FillBrush.CreateGdiBrush(rect);
				graphics.FillRectangle(brush, rect);
				brush.Dispose();

				// Draw down scroll triangle.
				grp = new GraphicsPath();
				grp.AddLine(new PointF(leftOffset, topOffset), new PointF(rightOffset, topOffset));
				grp.AddLine(new PointF(rightOffset, topOffset), new PointF(middleOffset, bottomOffset));
				grp.CloseFigure();
				grp.FillMode = FillMode.Winding;
				graphics.FillPath(greenBrush, grp);
				greenBrush.Dispose();
				grp.Dispose();

				// Draw button borders manually, so we can change the border color
				// without the need to draw the whole button every time a certain
				// property gets changed.
				graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height);

				pen.Dispose();
			}
			else
			{
				// In the horizontal case the fractions swap axes: the triangle spans 1/3 to 2/3 of
				// the width and 1/5 to 4/5 of the height, with the tip at half height.
				RectangleF rect = GetDecButtonRect();
				// Calculate button offsets for a horizontal scrollbar.
				float leftOffset = rect.Left + rect.Width / 3;
				float rightOffset = rect.Left + (rect.Width * 2) / 3;
				float topOffset = rect.Top + rect.Height / 5;
				float middleOffset = rect.Top + rect.Height / 2;
				float bottomOffset = rect.Top + (rect.Height * 4) / 5;

				System.Drawing.Brush brush = _decButton.FillBrush.CreateGdiBrush(rect);
				graphics.FillRectangle(brush, rect);
				brush.Dispose();

				// Draw left scroll triangle.
				GraphicsPath grp = new GraphicsPath();
				grp.AddLine(new PointF(leftOffset, middleOffset), new PointF(rightOffset, bottomOffset));
				grp.AddLine(new PointF(rightOffset, bottomOffset), new PointF(rightOffset, topOffset));
				grp.CloseFigure();
				grp.FillMode = FillMode.Winding;
				System.Drawing.SolidBrush greenBrush = new System.Drawing.SolidBrush(Color.FromArgb(80, 80, 80));
				graphics.FillPath(greenBrush, grp);
				grp.Dispose();

				// Draw button borders manually, so we can change the border color
				// without the need to draw the whole button every time a certain
				// property gets changed.
				System.Drawing.Pen pen = Utilities.NewPen(Color.FromArgb(140, 140, 120), 0, graphics);
				graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height);

				rect = GetIncButtonRect();
				// Calculate button offsets for a horizontal scrollbar.
				leftOffset = rect.Left + rect.Width / 3;
				rightOffset = rect.Left + (rect.Width * 2) / 3;
				topOffset = rect.Top + rect.Height / 5;
				middleOffset = rect.Top + rect.Height / 2;
				bottomOffset = rect.Top + (rect.Height * 4) / 5;

				brush = _incButton.FillBrush.CreateGdiBrush(rect);
				graphics.FillRectangle(brush, rect);
				brush.Dispose();

				// Draw right scroll triangle.
				grp = new GraphicsPath();
				grp.AddLine(new PointF(leftOffset, topOffset), new PointF(leftOffset, bottomOffset));
				grp.AddLine(new PointF(leftOffset, bottomOffset), new PointF(rightOffset, middleOffset));
				grp.CloseFigure();
				grp.FillMode = FillMode.Winding;
				graphics.FillPath(greenBrush, grp);
				greenBrush.Dispose();
				grp.Dispose();

				// Draw button borders manually, so we can change the border color
				// without the need to draw the whole button every time a certain
				// property gets changed.
				graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height);
				pen.Dispose();
			}
		}

		// Check if the user pressed mouse down over thumb or page scroll and change state.
		public override void OnMouseDown(PointF e)
		{
			// Hidden bars ignore input. The base handler still runs first for visible bars, before
			// the point is converted to node-local coordinates.
			if (Hidden) return;
			base.OnMouseDown(e);

			if (Item is DiagramNode)
			{
				// All geometry methods work in node-local coordinates, so diagram points must be
				// translated before any Contains test.
				e = (Item as DiagramNode).TranslatePointToLocal(e);
			}

			RectangleF trackArea = GetTrackArea();
			RectangleF thumbArea = GetThumbArea();
			RectangleF thumbRect = GetThumbRect();

			if (trackArea.Contains(e.X, e.Y))
			{
				// Test for thumb press.
				if (thumbArea.Contains(e.X, e.Y))
				{
					if (thumbRect.Contains(e.X, e.Y))
					{
						// Both offsets start equal, so the drag displacement, _mouse minus
						// _mouseRelative, is zero at the moment of the press and grows as the
						// pointer moves.
						_thumbState |= ButtonStates.Pushed;
						_mouseRelative = new PointF(e.X - thumbRect.X, e.Y - thumbRect.Y);
						_mouse = new PointF(e.X - thumbRect.X, e.Y - thumbRect.Y);

						// The command is created at press time, before the value changes, and is
						// executed through the undo manager in OnMouseUp.
						Scrollable scr = Item as Scrollable;
						if (scr != null)
							command = scr.CreateScrollCommand();
					}
					// Repaints whenever the press lands anywhere in the thumb area, even when it
					// misses the thumb itself.
					Refresh();
				}
			}
		}

		/// <summary>
		/// Refreshes the diagram region that contains this manipulator.
		/// </summary>
		protected void Refresh()
		{
			// Invalidates only the owning node's stored bounds. Nothing happens when the scroll
			// bar has no item or the item is not in a diagram.
			if (Item != null && Item.Parent != null)
				Item.Parent.Invalidate(Item.BoundsStorage);
		}
		// Track mouse movement by drawing the thumb at the current 
		// position.
		public override void OnMouseMove(PointF e)
		{
			if (Hidden) return;
			base.OnMouseMove(e);

			if (Item is DiagramNode)
			{
				e = (Item as DiagramNode).TranslatePointToLocal(e);
			}

			// During a drag, GetThumbRect still places the thumb by _predragValue, so this base
			// rectangle stays fixed and _mouse keeps measuring from where the thumb was when it
			// was pressed.
			var bounds = GetThumbRect();

			_mouse = new PointF(e.X - bounds.X, e.Y - bounds.Y);
			// The untranslated-by-thumb position is kept for ScrollPage, which hit-tests the thumb
			// area and thumb rectangle directly.
			_mouseAbsolute = new PointF(e.X, e.Y);

			// Drag thumb to new position.
			if ((this._thumbState & ButtonStates.Pushed) > 0)ScrollThumb();

			// The node is changed so the diagram needs to be repainted.
			Refresh();
		}

		// Check if the user depressed mouse button over thumb or page and
		// undo state change.
		public override void OnMouseUp(PointF e)
		{
			if (Hidden) return;
			base.OnMouseUp(e);

			if (Item is DiagramNode)
			{
				e = (Item as DiagramNode).TranslatePointToLocal(e);
			}

			// Releasing the thumb copies the dragged value into _predragValue, so the thumb is
			// drawn at its final computed position instead of the raw mouse position.
			if ((this._thumbState & ButtonStates.Pushed) > 0)
			{
				this._thumbState &= ~ButtonStates.Pushed;
				_predragValue = _value;
				Refresh();
			}

			// The command is executed once and then cleared. It is dropped without execution when
			// the node has no parent diagram.
			if (command != null)
			{
				if (Item != null && Item.Parent != null)
				{
					Item.Parent.UndoManager.ExecuteCommand(command);
				}
				command = null;
			}

			if (_initialPageScroll != ScrollDirections.None)
			{
				_initialPageScroll = ScrollDirections.None;
				_previousPageScroll = ScrollDirections.None;
			}
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			// Handlers run before the owner is told to scroll, in both the Value setter and
			// ScrollThumb.
			if (ValueChanged != null) ValueChanged(this, e);
		}

		/// <summary>
		/// Handles the MouseClick event of the decrement button.
		/// </summary>
		/// <param name="sender">Message emitter.</param>
		/// <param name="e">Event parameters.</param>
		private void OnDecButtonDown(object sender, EventArgs e)
		{
			// The buttons swap meaning only in right-to-left layout; otherwise the decrement
			// button lowers the value by SmallChange.
			if (IsRightToLeft)
				SmallIncrement();
			else
				SmallDecrement();
		}

		/// <summary>
		/// Handles the MouseClick event of the increment button.
		/// </summary>
		/// <param name="sender">Message emitter.</param>
		/// <param name="e">Event parameters.</param>
		private void OnIncButtonDown(object sender, EventArgs e)
		{
			if (IsRightToLeft)
				SmallDecrement();
			else
				SmallIncrement();
		}

		#endregion

		#region Calculations

		/// <summary>
		/// Gets the part of the node that is used to scroll the diagram, 
		/// e.g. minus decrement and increment button areas.
		/// </summary>
		private RectangleF GetThumbArea()
		{
			// The thumb area is the track minus both button rectangles. For example, a vertical
			// track 100 high with 15-high buttons gives a thumb area that starts 15 below the
			// track top and is 70 high.
			RectangleF trackArea = GetTrackArea();
			SizeF buttonSize = Constants.GetVScrollButtonSize(Item.MeasureUnit);

			RectangleF decButtonRect = GetDecButtonRect(trackArea, buttonSize);
			RectangleF incButtonRect = GetIncButtonRect(trackArea, buttonSize);

			if (_vertical)
			{
				return new RectangleF(
					trackArea.X, decButtonRect.Bottom,
					trackArea.Width, trackArea.Height - (incButtonRect.Height + decButtonRect.Height));
			}
			else
			{
				return new RectangleF(
					decButtonRect.Right, trackArea.Y,
					trackArea.Width - (incButtonRect.Width + decButtonRect.Width), trackArea.Height);
			}
		}

		internal RectangleF GetTrackArea()
		{
			// The bar's thickness in the item's measure unit; it sets the track width when
			// vertical and the track height when horizontal.
			float width = Constants.GetScrollerWdt(Item.MeasureUnit);
			float offset = 0;
			DiagramNode node = (DiagramNode)Item;
			RectangleF area = node.GetLocalBounds();
			float headerHeight = node.GetCaptionHeight();

			Scrollable scr = (Scrollable)Item;

			// For rounded-rectangle shapes the track is inset by the corner arc, or by 4 when the
			// node is not in a diagram, so the bar stays clear of the rounded corners.
			if (scr.GetShape() == SimpleShape.RoundedRectangle)
			{
				offset = node.Parent != null
					? Constants.GetRoundRectArc(node.Parent.MeasureUnit, node.Parent.RoundRectFactor)
					: 4;
			}

			if (_vertical)
			{
				// The vertical track begins below the larger of the caption height and the corner
				// inset, and also stops one inset above the bottom. With height 60, caption 10 and
				// inset 4, it starts 10 down and is 46 high. The height never goes below 0.
				return new RectangleF(
					area.Right - width,
					area.Top + System.Math.Max(headerHeight, offset),
					width,
					System.Math.Max(0, area.Height - System.Math.Max(headerHeight, offset) - offset));
			}
			else
			{
				// The horizontal track is shortened by the bar thickness only while a visible
				// vertical bar exists, so the two bars do not overlap in the bottom-right corner.
				float nudge = width;
				ScrollBar vsb = Item.GetVerticalScrollbar();
				if (vsb == null || vsb.Hidden)
					nudge = 0;

				return new RectangleF(
					area.Left,
					area.Bottom - width,
					area.Width - nudge,
					width);
			}
		}

		private RectangleF GetDecButtonRect()
		{
			SizeF buttonSize = _vertical
				? Constants.GetVScrollButtonSize(Item.MeasureUnit)
				: Constants.GetHScrollButtonSize(Item.MeasureUnit);

			RectangleF scrollBounds = GetTrackArea();

			return GetDecButtonRect(scrollBounds, buttonSize);
		}

		private RectangleF GetDecButtonRect(RectangleF scrollBounds, SizeF buttonSize)
		{
			// The decrement button always occupies the leading corner of the track, top for
			// vertical and left for horizontal.
			return new RectangleF(scrollBounds.Location, buttonSize);
		}

		private RectangleF GetIncButtonRect()
		{
			SizeF buttonSize = _vertical
				? Constants.GetVScrollButtonSize(Item.MeasureUnit)
				: Constants.GetHScrollButtonSize(Item.MeasureUnit);

			RectangleF scrollBounds = GetTrackArea();

			return GetIncButtonRect(scrollBounds, buttonSize);
		}

		private RectangleF GetIncButtonRect(RectangleF scrollBounds, SizeF buttonSize)
		{
			// The increment button is aligned to the trailing end of the track: the bottom edge
			// when vertical, the right edge when horizontal.
			if (_vertical)
			{
				return new RectangleF(scrollBounds.Left,
					scrollBounds.Bottom - buttonSize.Height,
					buttonSize.Width, buttonSize.Height);
			}
			else
			{
				return new RectangleF(scrollBounds.Right - buttonSize.Width,
					scrollBounds.Top,
					buttonSize.Width, buttonSize.Height);
			}
		}

		/// <summary>
		/// Gets the bounds of the scroll thumb.
		/// </summary>
		/// <returns>Thumb dimensions.</returns>
		private RectangleF GetDraggedThumbRect()
		{
			RectangleF result = GetThumbRect();
			RectangleF area = GetThumbArea();

			// Only while the thumb is pushed is the base rectangle moved by the drag displacement
			// along the bar's axis; otherwise it is returned unchanged.
			if ((_thumbState & ButtonStates.Pushed) > 0)
			{
				if (_vertical)
				{
					result.Offset(0, _mouse.Y - _mouseRelative.Y);
				}
				else
				{
					result.Offset(_mouse.X - _mouseRelative.X, 0);
				}

				// Clamps the dragged thumb inside the thumb area. For example, with an area from y
				// 20 to 120 and a 10-high thumb, a drag that would put it at y 130 is pulled back
				// to y 110.
				if (result.X < area.X) result.X = area.X;
				if (result.Y < area.Y) result.Y = area.Y;
				if (result.X + result.Width > area.X + area.Width)
					result.X = area.X + area.Width - result.Width;
				if (result.Y + result.Height > area.Y + area.Height)
					result.Y = area.Y + area.Height - result.Height;
			}
			return result;
		}

		/// <summary>
		/// Calculates the bounds of the scroll thumb.
		/// </summary>
		/// <returns>Thumb dimensions.</returns>
		private RectangleF GetThumbRect()
		{
			RectangleF area = GetThumbArea();
			float available = _vertical ? area.Height : area.Width;

			// MinThumbSize is in millimeters and is converted to the diagram's unit. This reads
			// Item.Parent without a null check, so it requires the node to be in a diagram.
			double minThumb = MeasureUnit.Millimeter.Convert(MinThumbSize, Item.Parent.MeasureUnit, null);

			// A thumb area shorter than the minimum thumb gives an empty rectangle. Draw then
			// skips the thumb, and the range is not refreshed from the owner.
			if (available < minThumb) 
				return RectangleF.Empty;

			Scrollable scr = (Scrollable)Item;
			// Maximum is assigned before LargeChange so that LargeChange is clamped against the
			// updated range.
			Maximum = scr.GetScrollbarMaximum(_vertical);
			LargeChange = scr.GetScrollbarLargeChange(_vertical);

			float scroll;
			float offset;
			float thumb;

			// The thumb length is proportional to the fraction of the range shown. With 100
			// available, LargeChange 10 and range 0..100, the length is 100 × 10 / 101, about 9.9,
			// and it is never less than the minimum thumb or more than the available length.
			scroll = available * SafeLargeChange / (_maximum - _minimum + 1);

			if (scroll > available) scroll = available;
			if (scroll < minThumb) scroll = (float)minThumb;

			// Calculate thumb offset.
			float value = _predragValue;

			// Values beyond the last full page are pinned to maximum minus LargeChange plus one,
			// the position where the thumb touches the end. With Maximum 100 and LargeChange 10
			// that is 91.
			if (value > _maximum - SafeLargeChange + 1)
				value = _maximum - SafeLargeChange + 1;

			if (IsRightToLeft)
				value = _maximum - SafeLargeChange + 1 - value;

			thumb = available - scroll;
			offset = 0;

			// The travel left after the thumb is mapped linearly onto the page positions.
			// Continuing the example, value 50 gives round(90.1 × 50 / 91), which is 50. The zero
			// test guards the division when one page covers the whole range.
			if (!((_maximum - _minimum - SafeLargeChange + 1) == 0))
			{
				offset = (float)System.Math.Round(
					(thumb * (value - _minimum)) /
					(_maximum - _minimum - SafeLargeChange + 1)
					);
			}

			// The final clamps keep the offset inside the area and trim the thumb so that it never
			// extends past the end.
			if (offset < 0) offset = 0;
			if (offset > available) offset = available;
			if ((offset + scroll) > available) scroll = available - offset;

			if (_vertical)
				return new RectangleF(area.X, area.Y + offset, area.Width, scroll);
			else
				return new RectangleF(area.X + offset, area.Y, scroll, area.Height);
		}

		#endregion

		#region Position calculations

		// Update the diagram visual position according to mouse thumb offset.
		private void ScrollThumb()
		{
			RectangleF area = GetThumbArea();
			RectangleF dragRect = GetDraggedThumbRect();

			// Size available for thumb movement.
			float available = _vertical ? area.Height - dragRect.Height : area.Width - dragRect.Width;

			// Current thumb offset from top.
			float offset = _vertical ? dragRect.Y - area.Y : dragRect.X - area.X;

			// Update diagram only when scrollbar can scroll.
			if (available > 0)
			{
				float scale = available / (_maximum - _minimum - SafeLargeChange + 1);
				float newValue = (float)System.Math.Round(offset / scale);
				
				if (IsRightToLeft)
					newValue = _maximum - SafeLargeChange + 1 - newValue;

				// Clamped to 0 and Maximum rather than to Minimum.
				if (newValue > _maximum) newValue = _maximum;
				if (newValue < 0) newValue = 0;
				// _value is written directly rather than through the Value setter, so
				// _predragValue stays at its pre-drag value until the mouse is released. This
				// keeps GetThumbRect's base rectangle fixed.
				if (newValue != _value)
				{
					_value = newValue;
					OnValueChanged(EventArgs.Empty);
					UpdateScrollPosition(newValue);
				}
			}
		}

		private void UpdateScrollPosition(float newValue)
		{
			Scrollable scr = (Scrollable)Item;
			// Passes the scroll value and axis to the Scrollable owner, which applies the scroll.
			scr.UpdateScrollPosition(newValue, _vertical);
		}

		/// <summary>
		/// Pages toward the stored absolute mouse position when it lies in the thumb area outside
		/// the thumb, and only in a direction allowed by the given flags. It returns the direction
		/// taken, or None.
		/// </summary>
		private ScrollDirections ScrollPage(ScrollDirections direction)
		{
			RectangleF area = GetThumbArea();
			RectangleF rect = GetThumbRect();

			if (!area.Contains(_mouseAbsolute))
				return ScrollDirections.None;

			if (rect.Contains(_mouseAbsolute))
				return ScrollDirections.None;

			if (_vertical)
			{
				if (_mouseAbsolute.Y < (rect.Top) && (direction & ScrollDirections.Decrement) > 0)
				{
					if (IsRightToLeft)
						LargeIncrement();
					else
						LargeDecrement();
					return ScrollDirections.Decrement;
				}
				if (_mouseAbsolute.Y > (rect.Bottom) && (direction & ScrollDirections.Increment) > 0)
				{
					if (IsRightToLeft)
						LargeDecrement();
					else
						LargeIncrement();
					return ScrollDirections.Increment;
				}
			}
			else
			{
				if (_mouseAbsolute.X < (rect.Left) && (direction & ScrollDirections.Decrement) > 0)
				{
					if (IsRightToLeft)
						LargeIncrement();
					else
						LargeDecrement();
					return ScrollDirections.Decrement;
				}
				if (_mouseAbsolute.X > (rect.Right) && (direction & ScrollDirections.Increment) > 0)
				{
					if (IsRightToLeft)
						LargeDecrement();
					else
						LargeIncrement();
					return ScrollDirections.Increment;
				}
			}

			return ScrollDirections.None;
		}

		#endregion

		#region Methods for value changes

		private void SmallDecrement()
		{
			// Decrements clamp at Minimum; the Value setter then clamps again and raises events
			// only if the value actually changed.
			float newValue = _value - _smallChange;
			if (newValue < _minimum) newValue = _minimum;
			Value = newValue;
		}

		private void SmallIncrement()
		{
			// Increments stop at the last full-page position, Maximum minus LargeChange plus one,
			// not at Maximum. With 100 and 10 the largest reachable value is 91.
			float newValue = _value + _smallChange;
			if (newValue > (_maximum - SafeLargeChange + 1))
				newValue = _maximum - SafeLargeChange + 1;
			Value = newValue;
		}

		private void LargeDecrement()
		{
			float newValue = _value - _largeChange;
			if (newValue < _minimum) newValue = _minimum;
			Value = newValue;
		}

		private void LargeIncrement()
		{
			float newValue = _value + _largeChange;
			if (newValue > (_maximum - SafeLargeChange + 1))
				newValue = _maximum - SafeLargeChange + 1;
			Value = newValue;
		}

		internal void SetValueStorage(float value)
		{
			// Stores a value in both fields without raising ValueChanged, calling the owner or
			// repainting. It is the way to sync the bar without feeding back into the scroll.
			_value = value;
			_predragValue = value;
		}

		private void First()
		{
			float newValue = _minimum;
			Value = newValue;
		}

		private void Last()
		{
			float newValue = _maximum - SafeLargeChange + 1;
			Value = newValue;
		}

		#endregion

		#region Serialization methods

		private bool ShouldSerializeButtonSize()
		{
			// Compares the stored button size with the default for the bar's orientation, so only
			// non-default sizes count as changed.
			if (_vertical)
				return buttonSize != Constants.GetVScrollButtonSize(Item.MeasureUnit);
			else
				return buttonSize != Constants.GetHScrollButtonSize(Item.MeasureUnit);
		}

		private void ResetButtonSize()
		{
			if (_vertical)
				buttonSize = Constants.GetVScrollButtonSize(Item.MeasureUnit);
			else
				buttonSize = Constants.GetHScrollButtonSize(Item.MeasureUnit);
		}

		#endregion

		#region Properties and events

		/// <summary>
		/// Gets or sets the lower limit of values of the scrollable range.
		/// </summary>
		[Category("Behavior"),
		Description("The lower limit of values of the scrollable range."),
		DefaultValue(0)]
		public float Minimum
		{
			get { return _minimum; }
			set
			{
				// Setting Minimum keeps the other settings consistent: Maximum stays at least
				// Minimum, LargeChange at most the range count plus one, and SmallChange at most
				// LargeChange.
				if (_minimum == value) return;

				_minimum = value;

				if (_maximum < _minimum)
					_maximum = _minimum;

				if (_largeChange > _maximum - _minimum + 1)
					_largeChange = _maximum - _minimum + 1;

				if (_smallChange > _largeChange)
					_smallChange = _largeChange;

				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets the upper limit of values of the scrollable range.
		/// </summary>
		[Category("Behavior"),
		Description("The upper limit of values of the scrollable range."),
		DefaultValue(100)]
		public float Maximum
		{
			get { return _maximum; }
			set
			{
				if (_maximum == value) return;

				// Applies the same consistency rules as Minimum but does not request a repaint.
				// GetThumbRect calls this setter while the bar is being drawn.
				_maximum = value;

				if (_minimum > _maximum)
					_minimum = _maximum;

				if (_largeChange > _maximum - _minimum + 1)
					_largeChange = _maximum - _minimum + 1;

				if (_smallChange > _largeChange)
					_smallChange = _largeChange;
			}
		}

		/// <summary>
		/// Gets or sets the value to be added to or subtracted from the Value property 
		/// when the scroll box is moved a large distance.
		/// </summary>
		[Category("Behavior"),
		Description("The value to be added to or subtracted from the Value property " +
		"when the scroll box is moved a large distance."),
		DefaultValue(10)]
		public float LargeChange
		{
			get { return _largeChange; }
			set
			{
				// Clamped to the range 0 through Maximum minus Minimum plus one. A LargeChange of
				// 0 is allowed here, and SafeLargeChange stands in for it in the calculations.
				if (value < 0) value = 0;
				if (value > _maximum - _minimum + 1) value = _maximum - _minimum + 1;
				if (_largeChange == value) return;

				_largeChange = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets the value to be added to or subtracted from the Value property 
		/// when the scroll box is moved a small distance.
		/// </summary>
		[Category("Behavior"),
		Description("The value to be added to or subtracted from the Value property " +
		"when the scroll box is moved a small distance."),
		DefaultValue(1)]
		public float SmallChange
		{
			get { return _smallChange; }
			set
			{
				if (value < 0) value = 0;
				// SmallChange can never exceed LargeChange.
				if (value > _largeChange) value = _largeChange;
				if (_smallChange == value) return;

				_smallChange = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets a numeric value that represents the current position of the scroll box 
		/// on the scroll bar control.
		/// </summary>
		[Category("Behavior"),
		Description("Represents the current position of the scroll box " +
		"on the scroll bar control."),
		DefaultValue(0)]
		public float Value
		{
			get { return _value; }
			set
			{
				// Values are clamped to Minimum..Maximum. An unchanged value raises no event and
				// does not scroll.
				if (value < _minimum) value = _minimum;
				if (value > _maximum) value = _maximum;
				if (_value != value)
				{
					_value = value;
					// While the thumb is pushed, the thumb's base position is frozen so that drag
					// arithmetic stays relative to the press point.
					if ((_thumbState & ButtonStates.Pushed) == 0)
						_predragValue = value;
					OnValueChanged(EventArgs.Empty);
					UpdateScrollPosition(_value);
					Refresh();
				}
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar background.")]
		public Brush BackBrush
		{
			get { return _backBrush; }
			set
			{
				if (value == null) return;
				_backBrush = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar background " +
		"as indication when the user clicks in it.")]
		public Brush BackBrushDark
		{
			get { return _backBrushDark; }
			set
			{
				if (value == null) return;
				_backBrushDark = value;
			}
		}

		[Category("Appearance"),
		Description("The color used to paint the border of scroll bar elements."),
		DefaultValue(typeof(Color), "124, 124, 148")]
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				// Colors are compared by ARGB, so an equal color with a different name triggers no
				// repaint. The border color is copied into both buttons.
				if (_borderColor.ToArgb() == value.ToArgb()) return;
				_borderColor = value;
				_incButton.BorderColor = value;
				_decButton.BorderColor = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar elements when they are in normal state.")]
		public Brush FillBrush
		{
			get { return _fillBrush; }
			set
			{
				// Null assignments are ignored here and in the other brush setters, so every brush
				// field stays non-null once the constructor has set it.
				if (value == null) return;
				_fillBrush = value;
				_incButton.FillBrush = value;
				_decButton.FillBrush = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar elements when they are hovered.")]
		public Brush FillBrushOver
		{
			get { return _fillBrushOver; }
			set
			{
				if (value == null) return;
				_fillBrushOver = value;
				_incButton.FillBrushOver = value;
				_decButton.FillBrushOver = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar elements when they are pressed.")]
		public Brush FillBrushDown
		{
			get { return _fillBrushDown; }
			set
			{
				if (value == null) return;
				_fillBrushDown = value;
				_incButton.FillBrushDown = value;
				_decButton.FillBrushDown = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The color used to paint the border of scroll bar elements when the scrollbar is disabled."),
		DefaultValue(typeof(Color), "165, 165, 165")]
		public Color BorderColorDisabled
		{
			get { return _borderColorDisabled; }
			set
			{
				if (_borderColorDisabled.ToArgb() == value.ToArgb()) return;
				_borderColorDisabled = value;
				_incButton.BorderColorDisabled = value;
				_decButton.BorderColorDisabled = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill the scroll bar background when the scroll bar is disabled.")]
		public Brush BackBrushDisabled
		{
			get { return _backBrushDisabled; }
			set
			{
				if (value == null) return;
				_backBrushDisabled = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The brush used to fill scroll bar elements when the scroll bar is disabled.")]
		public Brush FillBrushDisabled
		{
			get { return _fillBrushDisabled; }
			set
			{
				if (value == null) return;
				_fillBrushDisabled = value;
				_incButton.FillBrushDisabled = value;
				_decButton.FillBrushDisabled = value;
				Refresh();
			}
		}

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					Refresh();
				}
			}
		}

		private bool IsRightToLeft
		{
			get
			{
				return false;
			}
		}

		private float SafeLargeChange
		{
			get
			{
				// Replaces a zero LargeChange with 1 in the thumb and clamp formulas. With range
				// 0..100 the page count becomes 100 instead of 101, and the thumb is at least one
				// unit long.
				if (_largeChange == 0)
					return 1;
				else
					return _largeChange;
			}
		}

		#endregion

		/// <summary>
		/// This member overrides <see cref="Manipulator.AddToRepaintRect"/>.
		/// </summary>
		public override void AddToRepaintRect(ref RectangleF rect)
		{
		}

		/// <summary>
		/// This member overrides <see cref="Manipulator.OnClick"/>.
		/// </summary>
		public override void OnClick(PointF point)
		{
			// Clicks are taken only inside the track area and only while the bar is visible.
			if (Hidden) return;

			if (GetTrackArea().Contains(point))
				ScrollOnHitTest(point);
		}

		/// <summary>
		/// Performs scrolling based on where the user clicked on the scrollbar.
		/// </summary>
		private void ScrollOnHitTest(PointF point)
		{
			if (Hidden) return;

			RectangleF trackArea = GetTrackArea();
			RectangleF areaRect = GetThumbArea();
			RectangleF thumbRect = GetThumbRect();

			// Clicking on the thumb itself is a no-op.
			if (thumbRect.Contains(point))
				return;

			Scrollable owner = (Scrollable)Item;
			if (areaRect.Contains(point))
			{
				// A click in the thumb area pages by LargeChange toward the click. A click exactly
				// on a thumb edge creates a command without changing the value.
				command = owner.CreateScrollCommand();

				// Test if the mouse is over either the drag area or one of the page
				// scroll areas and update state accordingly.
				if (_vertical)
				{
					if (point.Y > thumbRect.Bottom)
						LargeIncrement();
					else if (point.Y < thumbRect.Top)
						LargeDecrement();
				}
				else
				{
					if (point.X > thumbRect.Right)
						LargeIncrement();
					else if (point.X < thumbRect.Left)
						LargeDecrement();
				}
			}
			else
			{
				// Outside the thumb area, only the two arrow buttons respond and each steps by
				// SmallChange. A click elsewhere in the track creates no command.
				SizeF buttonSize = Constants.GetVScrollButtonSize(Item.MeasureUnit);
				RectangleF decButtonRect = GetDecButtonRect(trackArea, buttonSize);
				if (decButtonRect.Contains(point.X, point.Y))
				{
					command = owner.CreateScrollCommand();
					OnDecButtonDown(decButtonRect, null);
				}
				else
				{
					RectangleF incButtonRect = GetIncButtonRect(trackArea, buttonSize);
					if (incButtonRect.Contains(point.X, point.Y))
					{
						command = owner.CreateScrollCommand();
						OnIncButtonDown(incButtonRect, null);
					}
				}
			}

			// The command covers the single step just taken and is executed immediately, because a
			// click has no matching release step.
			if (command != null)
			{
				if (Item != null && Item.Parent != null)
					Item.Parent.UndoManager.ExecuteCommand(command);
				command = null;
			}

			Refresh();
		}

		/// <summary>
		/// This member overrides <see cref="Manipulator.NeedsMouseMessages"/>.
		/// </summary>
		public override bool NeedsMouseMessages(PointF point)
		{
			if (Hidden) return false;

			DiagramNode node = (DiagramNode)Item;
			point = node.TranslatePointToLocal(point);
			// Only the thumb asks for mouse messages, so press, move and release reach this
			// manipulator only for drags that begin on the thumb.
			return GetThumbRect().Contains(point);
		}

		/// <summary>
		/// This member overrides <see cref="Manipulator.HitTest"/>.
		/// </summary>
		public override bool HitTest(PointF pt)
		{
			if (Hidden) return false;

			// Hit testing uses the full track, buttons included, so clicks anywhere on a visible
			// bar reach OnClick.
			return Utilities.PointInRect(pt, GetTrackArea());
		}

		/// <summary>
		/// This member overrides <see cref="Manipulator.SupportClipping"/>.
		/// </summary>
		public override bool SupportClipping()
		{
			return false;
		}

		/// <summary>
		/// Gets or sets whether the scrollbar is hidden when there is nothing to scroll.
		/// </summary>
		public bool AutoHide { get; set; }

		/// <summary>
		/// Set by Draw from AutoHide and the owner's range. The horizontal bar reads the vertical
		/// bar's flag to decide whether to leave room for it.
		/// </summary>
		internal bool Hidden { get; set; }

		#region Data members

		/// <summary>
		/// In millimeters. GetThumbRect converts it to the diagram's unit and uses it both as the
		/// shortest thumb and as the shortest area that can show one.
		/// </summary>
		private const int MinThumbSize = 4;
		private bool _vertical;

		private float _minimum;
		private float _maximum;
		private float _largeChange;
		private float _smallChange;
		private float _value;

		/// <summary>
		/// The value the thumb is drawn from. It follows Value except during a drag, when it holds
		/// the value from the moment of the press.
		/// </summary>
		private float _predragValue;

		private Brush _backBrush;
		private Brush _backBrushDark;
		private Color _borderColor;
		private Brush _fillBrush;
		private Brush _fillBrushOver;
		private Brush _fillBrushDown;

		private Brush _backBrushDisabled;
		private Brush _fillBrushDisabled;

		/// <summary>
		/// A flag set. Pushed is set on a thumb press and cleared on release, and it switches both
		/// the drag arithmetic and the pressed fill.
		/// </summary>
		private ButtonStates _thumbState;

		/// <summary>
		/// Both are offsets from the thumb's base rectangle: the first is the press point, the
		/// second the current pointer. Their difference is the drag displacement along the axis.
		/// </summary>
		private PointF _mouseRelative;
		private PointF _mouse;
		private PointF _mouseAbsolute;
		private ScrollDirections _initialPageScroll;
		/// <summary>
		/// When not None, Draw shades the page between the thumb and the track end on that side.
		/// OnMouseUp resets it only while the initial direction is also set.
		/// </summary>
		private ScrollDirections _previousPageScroll;

		/// <summary>
		/// The pending scroll command between a thumb press and its release, or during a single
		/// click.
		/// </summary>
		private Command command = null;

		private Color _borderColorDisabled = Color.Red;
		private bool enabled = true;

		Color backColor;
		Image backgroundImage;
		Font font;
		Color foreColor;
		string text;

		private SizeF buttonSize;

		private Button _decButton;
		private Button _incButton;
		#endregion

		#region Predefined scroll button class

		/// <summary>
		/// Holds one arrow button's appearance settings. DrawButtons reads FillBrush to paint each
		/// button background, and the scroll bar's appearance setters copy their values into both
		/// instances.
		/// </summary>
		private class Button
		{
			private PointF location = new PointF();
			private SizeF size = new SizeF();
			private Color borderColor;
			private Brush fillBrush = new LinearGradientBrush(Color.White,
					Color.FromArgb(198, 206, 218), 60);
			private Brush fillBrushOver;
			private Brush fillBrushDown;

			private Color borderColorDisabled;
			private Brush fillBrushDisabled;

			public PointF Location
			{
				get { return location; }
				set { location = value; }
			}

			public SizeF Size
			{
				get { return size; }
				set { size = value; }
			}

			public Color BorderColor
			{
				get { return borderColor; }
				set { borderColor = value; }
			}

			public Brush FillBrush
			{
				get { return fillBrush; }
				set { fillBrush = value; }
			}

			public Brush FillBrushOver
			{
				get { return fillBrushOver; }
				set { fillBrushOver = value; }
			}

			public Brush FillBrushDown
			{
				get { return fillBrushDown; }
				set { fillBrushDown = value; }
			}

			public Color BorderColorDisabled
			{
				get { return borderColorDisabled; }
				set { borderColorDisabled = value; }
			}

			public Brush FillBrushDisabled
			{
				get { return fillBrushDisabled; }
				set { fillBrushDisabled = value; }
			}
		}
		#endregion

		#region States

		/// <summary>
		/// Specifies the state of the mouse pointer above a scroll bar element.
		/// </summary>
		[Flags]
		internal enum ButtonStates
		{
			/// <summary>
			/// Flag values are powers of two so that states can be combined and tested with bitwise
			/// operators.
			/// </summary>
			None = 0,
			Hovered = 1,
			Pushed = 2,
		};

		#endregion

		#region External events

		/// <summary>
		/// Occurs when the Value property has changed.
		/// </summary>
		[Category("Action"),
		Description("Occurs when the Value property has changed.")]
		public event EventHandler ValueChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler BackColorChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler BackgroundImageChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler Click;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler DoubleClick;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler FontChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler ForeColorChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler ImeModeChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler TextChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Image BackgroundImage
		{
			get { return backgroundImage; }
			set { backgroundImage = value; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		#endregion

	}
}
