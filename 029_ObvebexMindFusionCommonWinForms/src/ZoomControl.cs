/*
 * Draws a vertical zoom slider with plus and minus buttons, a round four-way pan pad and an
 * optional percentage label, and turns mouse presses on them into zoom and scroll changes on an
 * IZoomTarget. Each part's position is computed on demand from Width, Height, Padding and, when
 * the label is shown, the measured label height. The bounds properties, OnPaint and the mouse
 * handlers therefore share one layout without cached geometry. Presses set per-part flags that
 * OnPaint reads to highlight the pressed part and that OnMouseUp clears. Zoom changes go through
 * SetZoomFactor, which clamps or snaps the value and pushes it to the target, while the target's
 * ZoomLevelChanged and ViewChanged events feed back into the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obvebex.MindFusion.Common.WinForms
{

	/// <summary>
    /// ZoomControl lets users zoom and pan a target DiagramView
	/// interactively.
    /// </summary>
	[Description("ZoomControl lets users zoom and pan a target DiagramView interactively.")]
	[DefaultProperty("Target")]
	[ToolboxBitmap(typeof(ZoomControl), "ZoomControl")]
	public class ZoomControl : UserControl
    {
        /// <summary>
        /// True while the slider thumb is being dragged; OnMouseMove converts the pointer position
        /// into a zoom factor only while this is set.
        /// </summary>
        private bool down = false;
        /// <summary>
        /// Set while the plus or minus button is held. They only choose the gradient fill in
        /// OnPaint and stop cursor updates in OnMouseMove, because the zoom changes once per press,
        /// not repeatedly.
        /// </summary>
        private bool upButDown = false;
        private bool downButDown = false;
        private bool showLabel = false;
        /// <summary>
        /// The four pan flags only select the highlighted quarter of the pan disc and the pressed
        /// state; scrolling happens once in OnMouseDown, not while the button stays held.
        /// </summary>
        private bool leftPanDown = false;
        private bool topPanDown = false;
        private bool rightPanDown = false;
        private bool bottomPanDown = false;
        /// <summary>
        /// When set, constrained zoom values strictly inside the range are rounded to a multiple of
        /// zoomStep counted from minZoomFactor.
        /// </summary>
        private bool snapToZoomStep = true;

        /// <summary>
        /// Range and current value are percentages, so 100 means actual size; the label divides by
        /// 100 before formatting.
        /// </summary>
        private float minZoomFactor = 0;
        private float maxZoomFactor = 200;
        private float zoomFactor = 100;
        private float zoomStep = 10;
        /// <summary>
        /// Amount added to or subtracted from the target's scroll position on each pan-arrow press.
        /// </summary>
        private float scrollStep = 10;
        /// <summary>
        /// RoundRect uses this as the side of the square each corner arc is drawn in, capped at the
        /// element's height.
        /// </summary>
        private int cornerRadius = 2;

        private Brush fill;
        private Color activeColor;
        private Color borderColor;
        private Color innerColor;
        private Color shadowColor;
        private TickPosition tickPosition;

        /// <summary>
        /// The controlled view; assign it only through the Target property, which moves the event
        /// subscriptions along with it.
        /// </summary>
        private IZoomTarget target;
        private Brush labelFill;

        #region Construction
        /// <summary>
        /// Sets the styles needed for flicker-free transparent painting and the default range 0 to
        /// 200, step 10 and colors.
        /// </summary>
        public ZoomControl()
        {
            InitializeComponent();

            // Double buffering with all painting done in WM_PAINT keeps the parent-copy background
            // and foreground from flickering on each redraw.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // WinForms accepts a Transparent BackColor only when SupportsTransparentBackColor is
            // on, so this style has to be set before the assignment below.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.BackColor = Color.Transparent;

            // Every layout offset adds Padding, so this 5-pixel default insets all parts from the
            // control's edges.
            Padding = new System.Windows.Forms.Padding(5);

            minZoomFactor = 0;
            maxZoomFactor = 200;
            zoomFactor = 100;
            zoomStep = 10;
            snapToZoomStep = true;
            showLabel = true;
            scrollStep = 10;
            cornerRadius = 2;

            fill = Brushes.White;
            activeColor = Color.SkyBlue;
            borderColor = Color.FromArgb(255, 77, 83, 94);
            // labelFill is a new SolidBrush owned by this control, whereas fill is the shared
            // system White brush.
            labelFill = new SolidBrush(Color.FromArgb(255, 77, 83, 94));
            innerColor = Color.FromArgb(255, 91, 91, 91);
            shadowColor = Color.FromArgb(150, 0, 0, 0);

            Invalidate();
        }
        #endregion

        #region Bounds and Hit Test
        /// <summary>
        /// Places the 17×9 thumb for a given factor. With Height 300, Padding 5 and no label:
        /// axisHeight = 180, visible = 171, factor 100 of 0–200 gives percent 0.5, axisPosition
        /// 85.5, top = 5 + 90 + 85 = 180.
        /// </summary>
        private Rectangle DeltaBounds(float position)
        {
            // The 90 pixels above the axis hold the pan disc and plus button and the 20 below hold
            // the minus button; the label height is also reserved when shown. At least 9 is kept
            // so the thumb always fits.
            double axisHeight = showLabel ? Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20 + LabelHeight())) : Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));
            // Subtracting the thumb's 9-pixel height puts its top at the axis top for
            // maxZoomFactor and its bottom at the axis bottom for minZoomFactor.
            double axisVisibleHeight = axisHeight - 9;
            double percent = (double)(position - minZoomFactor) / (double)(maxZoomFactor - minZoomFactor);
            double axisPosition = axisVisibleHeight - (axisVisibleHeight * percent);
            // Math.Max(0, …) keeps a factor above maxZoomFactor pinned to the axis top instead of
            // drawing the thumb over the plus button.
            int top = Padding.Top + 90 + (int)Math.Max(0, axisPosition);
            // Centers the 17-pixel thumb on Width/2, but never left of Padding.Left + 17 when the
            // control is narrow.
            int left = Math.Max(Width / 2 - 8, Padding.Left + 17);

            return new Rectangle(left, top, 17, 9);
        }

        /// <summary>
        /// The 17×17 plus button spans Padding.Top + 73 to + 90, between the 50-pixel pan disc and
        /// the axis.
        /// </summary>
        private Rectangle UpButBounds
        {
            get
            {
                int l = Math.Max(Width / 2 - 8, Padding.Left + 17);
                int t = Padding.Top + 73;

                return new Rectangle(new Point(l, t), new Size(17, 17));
            }
        }

        /// <summary>
        /// The minus button sits directly under the axis, so it moves whenever Height, Padding or
        /// the label height changes.
        /// </summary>
        private Rectangle DownButBounds
        {
            get
            {
                int l = Math.Max(Width / 2 - 8, Padding.Left + 17);
                int t = AxisBounds.Y + AxisBounds.Height;

                return new Rectangle(new Point(l, t), new Size(17, 17));
            }
        }

        /// <summary>
        /// Uses the same height formula as DeltaBounds; the 3-pixel track centered at Width/2 − 1
        /// lines up under the thumb's center.
        /// </summary>
        private Rectangle AxisBounds
        {
            get
            {
                int top = Padding.Top + 90;
                int height = showLabel ? Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20 + LabelHeight())) : Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));
                int left = Math.Max(Width / 2 - 1, Padding.Left + 24);

                return new Rectangle(left, top, 3, height);
            }
        }

        /// <summary>
        /// A strip as wide as the thumb so clicks beside the thin track still count. Its height
        /// leaves out the label term, and where it overlaps the minus button, OnMouseDown tests
        /// DownButBounds first.
        /// </summary>
        private Rectangle AxisHitTestBounds
        {
            get
            {
                int top = Padding.Top + 90;
                int height = Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));
                int left = Math.Max(Width / 2 - 8, Padding.Left + 17);

                return new Rectangle(left, top, 17, height);
            }
        }

        private Rectangle LeftPanBounds
        {
            get
            {
                // Fifteen pixels left of the disc center. With Width 60 and Padding 5 this gives
                // max(27, 27) − 15 = 12, so the 6-pixel arrow spans 12–18 next to the center x of
                // 30.
                int l = Math.Max(Width / 2 - 3, Padding.Left + 22) - 15; // 22px from the delta bounds in x, 15px from the center in x          
                // Padding.Top + 25 is the disc's center row; subtracting half of the 12-pixel
                // height centers the arrow on it, giving 24 when Padding.Top is 5.
                int t = Math.Max(Padding.Top + 25 - 6, Padding.Top);
                int w = 6;
                int h = 12;

                return new Rectangle(l, t, w, h);
            }
        }

        private Rectangle TopPanBounds
        {
            get
            {
                int l = Math.Max(Width / 2 - 6, Padding.Left + 19);
                // Mirrors LeftPanBounds vertically: center row minus half of 6, then 15 up, so
                // Padding.Top 5 gives 27 − 15 = 12.
                int t = Math.Max(Padding.Top + 25 - 3, Padding.Top) - 15; // 22px from the delta bounds in y, 15px from center       
                int w = 12;
                int h = 6;

                return new Rectangle(l, t, w, h);
            }
        }

        private Rectangle RightPanBounds
        {
            get
            {
                // Fifteen pixels right of center; the Width 60 example gives 27 + 15 = 42.
                int l = Math.Max(Width / 2 - 3, Padding.Left + 22) + 15; ; // 22px from the delta bounds in x, 15px from center       
                int t = Math.Max(Padding.Top + 25 - 6, Padding.Top);
                int w = 6;
                int h = 12;

                return new Rectangle(l, t, w, h);
            }
        }

        private Rectangle BottomPanBounds
        {
            get
            {
                int l = Math.Max(Width / 2 - 6, Padding.Left + 19);
                // Fifteen pixels below center; with Padding.Top 5 this is 27 + 15 = 42, symmetric
                // with TopPanBounds at 12.
                int t = Math.Max(Padding.Top + 25 - 3, Padding.Top) + 15; // 22px from the delta bounds in y, 15px from center       
                int w = 12;
                int h = 6;

                return new Rectangle(l, t, w, h);
            }
        }

        /// <summary>
        /// Checks if a point hits a given rectangle.
        /// </summary>
        /// <param name="p">The point to check.</param>
        /// <param name="r">The rectangle to check.</param>
        /// <returns>True if the point hits the rectangle, False otherwise.</returns>
        private bool Intersect(Point p, Rectangle r)
        {
            // Unlike Rectangle.Contains, the right and bottom edges also count as hits, so a point
            // on a shared edge goes to whichever part is tested first.
            if (p.X >= r.X &&
                p.X <= (r.X + r.Width) &&
                p.Y >= r.Y &&
                p.Y <= (r.Y + r.Height))
                return true;
            else
                return false;
        }
        #endregion

        #region Mouse Events
        /// <summary>
        /// Parts are tested in a fixed order and only the first hit acts. The thumb comes first, so
        /// a press on it starts a drag instead of jumping through the axis underneath.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            base.OnMouseDown(e);

            if (Intersect(e.Location, DeltaBounds(ZoomFactor)))
            {
                down = true;
                // Capture keeps OnMouseMove and OnMouseUp coming to this control while the pointer
                // is dragged outside it.
                Capture = true;
            }
            else if (Intersect(e.Location, UpButBounds))
            {
                // Each press changes the zoom once by zoomStep. Constraints then clamp and snap
                // the result, so 195 + 10 becomes 200 with the default range.
                SetZoomFactorInternal(ZoomFactor + zoomStep, true);
                upButDown = true;
                Capture = true;
            }
            else if (Intersect(e.Location, DownButBounds))
            {
                SetZoomFactorInternal(ZoomFactor - zoomStep, true);
                downButDown = true;
                Capture = true;
            }
            else if (Intersect(e.Location, AxisHitTestBounds))
            {
                // Maps the click's Y to a factor. With Padding.Top 5, visible height 171 and e.Y
                // 184: position = 86, percent ≈ 0.503, value = (int)(200 − 100.6) = 99, and
                // snapping turns 99 into 100.
                double top = Padding.Top + 90;
                double axisHeight = showLabel ? Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20 + LabelHeight())) : Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));
                double axisVisibleHeight = axisHeight - 9;
                // Presses above the axis give position 0, which is maxZoomFactor. Presses below
                // the visible part give percent above 1 and a negative value, which
                // SetZoomFactor's clamp raises to minZoomFactor.
                double position = Math.Min(top + axisVisibleHeight, Math.Max(0, e.Y - 3 - top));
                double percent = position / axisVisibleHeight;
                double value = (int)(maxZoomFactor - minZoomFactor - ((maxZoomFactor - minZoomFactor) * percent));
                // Both int casts drop fractions before the constraints are applied, so dragging
                // without SnapToZoomStep still moves in whole percents.
                SetZoomFactorInternal(MinZoomFactor + (int)value, true);
            }
            else if (Intersect(e.Location, LeftPanBounds))
            {
                leftPanDown = true;
                Capture = true;
                // The scroll is applied only when a target is set, but ScrollArrowClicked is
                // raised either way so handlers can react to the arrow themselves.
                if (Target != null)
                    Target.SetScrollX(Target.GetScrollX() - ScrollStep);

                OnScrollDirectionChanged(new ScrollArrowEventArgs(ScrollDirection.Left));
            }
            else if (Intersect(e.Location, TopPanBounds))
            {
                topPanDown = true;
                Capture = true;
                if (Target != null)
                    Target.SetScrollY(Target.GetScrollY() - ScrollStep);

                OnScrollDirectionChanged(new ScrollArrowEventArgs(ScrollDirection.Top));
            }
            else if (Intersect(e.Location, RightPanBounds))
            {
                rightPanDown = true;
                Capture = true;
                if (Target != null)
                    Target.SetScrollX(Target.GetScrollX() + ScrollStep);

                OnScrollDirectionChanged(new ScrollArrowEventArgs(ScrollDirection.Right));
            }
            else if (Intersect(e.Location, BottomPanBounds))
            {
                bottomPanDown = true;
                Capture = true;
                if (Target != null)
                    Target.SetScrollY(Target.GetScrollY() + ScrollStep);

                OnScrollDirectionChanged(new ScrollArrowEventArgs(ScrollDirection.Bottom));
            }

            // Invalidate every time regardless of what part of the control was clicked.
            Invalidate();
        }

        /// <summary>
        /// While the thumb is dragged, recomputes the factor from e.Y using the same mapping as an
        /// axis click; otherwise it only updates the cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (down)
            {
                double top = Padding.Top + 90;
                double axisHeight = showLabel ? Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20 + LabelHeight())) : Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));
                double axisVisibleHeight = axisHeight - 9;
                double position = Math.Min(top + axisVisibleHeight, Math.Max(0, e.Y - 3 - top));
                double percent = position / axisVisibleHeight;
                double value = (int)(maxZoomFactor - minZoomFactor - ((maxZoomFactor - minZoomFactor) * percent));
                SetZoomFactorInternal(MinZoomFactor + (int)value, true);
            }
            else if (upButDown || downButDown)
            {
                // While plus or minus is held nothing updates, not even the cursor.
                return;
            }
            else
            {
                // Hover feedback uses the same hit order as OnMouseDown: a vertical-resize cursor
                // over the thumb and a hand over every other active part.
                if (Intersect(e.Location, DeltaBounds(ZoomFactor)))
                {
                    Cursor = Cursors.SizeNS;
                }
                else if (Intersect(e.Location, UpButBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, DownButBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, AxisHitTestBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, LeftPanBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, TopPanBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, RightPanBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else if (Intersect(e.Location, BottomPanBounds))
                {
                    Cursor = Cursors.Hand;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Only one part can be pressed at a time, so any release clears all press flags and the
        /// capture together.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {

            base.OnMouseUp(e);

            down = false;
            upButDown = false;
            downButDown = false;
            leftPanDown = false;
            topPanDown = false;
            rightPanDown = false;
            bottomPanDown = false;
            Capture = false;

            Invalidate();
        }
        #endregion

        #region Drawing
        /// <summary>
        /// First fills the background with the parent's painting and the overlapping siblings
        /// behind this control to fake transparency. Then it draws the pan disc, axis, buttons,
        /// thumb, arrows, ticks and label in that order, so later parts cover earlier ones.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // draw a copy of what was underneath the control before
            // it was added so that a visual effect of transparency can be
            // achieved

            if (Parent != null && this.BackColor == Color.Transparent)
            {
                // Shifting by the negated location makes the parent paint in its own coordinates,
                // so the area under this control lands at 0,0.
                float x = -Left;
                float y = -Top;

                e.Graphics.TranslateTransform(x, y);

                using (PaintEventArgs pe = new PaintEventArgs(e.Graphics, e.ClipRectangle))
                {
                    this.InvokePaintBackground(this.Parent, pe);
                    this.InvokePaint(this.Parent, pe);
                }

                e.Graphics.TranslateTransform(-x, -y);

                // Visits siblings with a higher child index than this control, from the highest
                // down; in WinForms z-order a higher index lies further back.
                int childIndex = Parent.Controls.GetChildIndex(this);
                Rectangle r = new Rectangle(this.Left, this.Top, this.Width, this.Height);

                // go through our sibling controls that are in front of us and paint them into our background
                for (int i = Parent.Controls.Count - 1; i > childIndex; i--)
                {
                    Control p = Parent.Controls[i];
                    // Hidden, zero-sized or non-overlapping siblings are skipped, so only siblings
                    // that show through get captured.
                    if (!p.Visible || p.Width == 0 || p.Height == 0 || !r.IntersectsWith(new Rectangle(p.Left, p.Top, p.Width, p.Height)))
                        continue;

                    // The bitmap is large enough to cover this control's area measured from the
                    // parent's origin. The sibling is rendered at its 0,0 and then drawn offset by
                    // the sibling's position relative to this control.
                    using (Bitmap b = new Bitmap(this.Width + this.Left, this.Height + this.Top, e.Graphics))
                    {
                        // The target's IsDrawing flag is true only while the sibling is being
                        // captured and is reset right after.
                        if (target != null)
                            target.IsDrawing = true;

                        p.DrawToBitmap(b, new Rectangle(0, 0, this.Width + this.Left, this.Height + this.Top));

                        if (target != null)
                            target.IsDrawing = false;

                        x = p.Left - this.Left;
                        y = p.Top - this.Top;
                        e.Graphics.TranslateTransform(x, y);
                        e.Graphics.DrawImageUnscaled(b, new System.Drawing.Point(0, 0));
                        e.Graphics.TranslateTransform(-x, -y);
                    }
                }
            }

            // Antialiasing applies to every shape drawn below.
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Pen borderPen = new Pen(borderColor, 1f);
            Pen innerPen = new Pen(innerColor, 1f);
            Pen angleInnerPen = new Pen(innerColor, 3f);
            GraphicsPath path = null;

            int left = 0;
            int top = 0;
            int w = 0;
            int h = 0;

            int padTop = Padding.Top + 90;
            int padHeight = Math.Max(9, Height - (Padding.Top + Padding.Bottom + 90 + 20));

            // plus button
            left = Math.Max(Width / 2 - 25, Padding.Left);
            top = Padding.Top;
            w = 50;
            h = 50;
            // Each element draws its shadow first, so its fill and border paint over it.
            CreateShadow(g, new Rectangle(left, top, w, h), "ellipse");
            // The 50×50 disc at the top is the pan pad, centered on Width/2 and moved right to
            // Padding.Left when the control is narrow.
            g.FillEllipse(fill, new Rectangle(left, top, w, h));
            g.DrawEllipse(borderPen, new Rectangle(left, top, w, h));

            // axis
            CreateShadow(g, AxisBounds, "rect");
            // The axis is drawn before the thumb, so the thumb covers the track where they
            // overlap.
            g.FillRectangle(fill, AxisBounds);
            g.DrawRectangle(borderPen, AxisBounds);

            // up button
            CreateShadow(g, UpButBounds, "roundRect");
            path = RoundRect(UpButBounds);
            // A pressed button gets a diagonal gradient from white to ActiveColor across its 17×17
            // box. Gradient brushes are created per paint and disposed straight away.
            if (upButDown)
            {
                LinearGradientBrush gradBrush = new LinearGradientBrush(
                    UpButBounds.Location,
                    new Point(UpButBounds.X + 17, UpButBounds.Y + 17),
                    Color.White,
                    activeColor);
                g.FillPath(gradBrush, path);
                gradBrush.Dispose();
            }
            else
                g.FillPath(fill, path);
            g.DrawPath(borderPen, path);
            path.Dispose();

            // vertical plus stroke
            g.DrawRectangle(innerPen, new Rectangle(
                new Point(UpButBounds.X + 8, UpButBounds.Y + 5),
                new Size(1, 7)));

            // horizontal plus stroke
            g.DrawRectangle(innerPen, new Rectangle(
                new Point(UpButBounds.X + 5, UpButBounds.Y + 8),
                new Size(7, 1)));

            // delta button
            Rectangle deltaBounds = DeltaBounds(ZoomFactor);
            // Bounds are computed once here because DeltaBounds measures the label text on every
            // call while the label is shown.
            CreateShadow(g, deltaBounds, "roundRect");
            path = RoundRect(deltaBounds);
            if (down)
            {
                LinearGradientBrush gradBrush = new LinearGradientBrush(
                    deltaBounds.Location,
                    new Point(deltaBounds.X + 17, deltaBounds.Y + 17),
                    Color.White,
                    activeColor);
                g.FillPath(gradBrush, path);
                gradBrush.Dispose();
            }
            else
                g.FillPath(fill, path);

            g.DrawPath(borderPen, path);
            path.Dispose();

            // A single 7-pixel line on the thumb's middle row, row 4 of 9, serves as its grip
            // mark.
            g.DrawRectangle(innerPen, new Rectangle(
                new Point(deltaBounds.X + 5, deltaBounds.Y + 4),
                new Size(7, 1)));

            // minus button
            CreateShadow(g, DownButBounds, "roundRect");
            path = RoundRect(DownButBounds);
            if (downButDown)
            {
                LinearGradientBrush gradBrush = new LinearGradientBrush(
                    DownButBounds.Location,
                    new Point(DownButBounds.X + 17, DownButBounds.Y + 17),
                    Color.White,
                    activeColor);
                g.FillPath(gradBrush, path);
                gradBrush.Dispose();
            }
            else
                g.FillPath(fill, path);

            g.DrawPath(borderPen, path);
            path.Dispose();

            // The minus stroke sits on row 8 of the 17-pixel button, the same row as the plus
            // sign's horizontal stroke.
            g.DrawRectangle(innerPen, new Rectangle(
                new Point(DownButBounds.X + 5, DownButBounds.Y + 8),
                new Size(7, 1)));

            // horizontal arrows
            for (int i = 0; i < 4; i++)
            {
                // Each pass picks one half of the 50×50 disc box. Triangle then builds a triangle
                // whose base is that outer edge and whose apex is the disc center; for example,
                // left uses the left 25×50 half with apex (left + 25, top + 25).
                string side = "";
                Brush arrowBrush = null;

                if (i == 0)// left
                {
                    left = Math.Max(Width / 2 - 25, Padding.Left);
                    top = Padding.Top;
                    w = 25;
                    h = 50;
                    side = "left";
                    // In the pressed quadrant the gradient runs from transparent at the outer edge
                    // to ActiveColor at the center. The other quadrants get a fully transparent
                    // brush, which leaves the disc's fill showing.
                    if (leftPanDown)
                        arrowBrush = new LinearGradientBrush(
                            new Point(left - 1, top + h / 2),
                            new Point(left + w + 1, top + h / 2),
                            Color.Transparent,
                            activeColor);
                    else
                        arrowBrush = new SolidBrush(Color.Transparent);
                }

                if (i == 1)// up
                {
                    left = Math.Max(Width / 2 - 25, Padding.Left);
                    top = Padding.Top;
                    w = 50;
                    h = 25;
                    side = "top";
                    if (topPanDown)
                        arrowBrush = new LinearGradientBrush(
                            new Point(left + w / 2, top - 1),
                            new Point(left + w / 2, top + h + 1),
                            Color.Transparent,
                            activeColor);
                    else
                        arrowBrush = new SolidBrush(Color.Transparent);
                }

                if (i == 2)// right
                {
                    // The right half starts at the center column, Width/2, while the other three
                    // start at Width/2 − 25.
                    left = Math.Max(Width / 2, Padding.Left);
                    top = Padding.Top;
                    w = 25;
                    h = 50;
                    side = "right";
                    if (rightPanDown)
                        arrowBrush = new LinearGradientBrush(
                            new Point(left + w + 1, top + h / 2),
                            new Point(left - 1, top + h / 2),
                            Color.Transparent,
                            activeColor);
                    else
                        arrowBrush = new SolidBrush(Color.Transparent);
                }

                if (i == 3)// bottom
                {
                    left = Math.Max(Width / 2 - 25, Padding.Left);
                    // The bottom half starts 25 pixels down, at the disc's center row.
                    top = Padding.Top + 25;
                    w = 50;
                    h = 25;
                    side = "bottom";
                    if (bottomPanDown)
                        arrowBrush = new LinearGradientBrush(
                            new Point(left + w / 2, top + h + 1),
                            new Point(left + w / 2, top - 1),
                            Color.Transparent,
                            activeColor);
                    else
                        arrowBrush = new SolidBrush(Color.Transparent);
                }

                path = Triangle(new Rectangle(left, top, w, h), side);
                g.FillPath(arrowBrush, path);
                // A new brush and path are made for every quadrant on every paint, so both are
                // disposed at the end of each pass.
                arrowBrush.Dispose();
                path.Dispose();
            }

            // pan button arrows
            for (int i = 0; i < 4; i++)
            {

                // Chevrons are drawn with the 3-pixel pen inside each pan rectangle. The left one
                // runs from the right corners to the middle of the left edge, so it points left.
                if (i == 0) // left
                {
                    Rectangle panBounds = LeftPanBounds;

                    left = panBounds.X;
                    top = panBounds.Y;
                    w = panBounds.Width;
                    h = panBounds.Height;

                    g.DrawLines(angleInnerPen, new Point[] { 
                        new Point(left + w, top),
                        new Point(left, top + h / 2), 
                        new Point(left + w, top + h) });

                }

                if (i == 1) // top
                {
                    Rectangle panBounds = TopPanBounds;

                    left = panBounds.X;
                    top = panBounds.Y;
                    w = panBounds.Width;
                    h = panBounds.Height;

                    g.DrawLines(angleInnerPen, new Point[] { 
                        new Point(left, top + h), 
                        new Point(left + w / 2, top), 
                        new Point(left + w, top + h) });

                }

                if (i == 2) // right
                {
                    Rectangle panBounds = RightPanBounds;

                    left = panBounds.X;
                    top = panBounds.Y;
                    w = panBounds.Width;
                    h = panBounds.Height;

                    g.DrawLines(angleInnerPen, new Point[] {
                        new Point(left, top),
                        new Point(left + w, top + h / 2),
                        new Point(left, top + h)});

                }

                if (i == 3) // bottom
                {
                    Rectangle panBounds = BottomPanBounds;

                    left = panBounds.X;
                    top = panBounds.Y;
                    w = panBounds.Width;
                    h = panBounds.Height;

                    g.DrawLines(angleInnerPen, new Point[] { 
                        new Point(left, top),
                        new Point(left + w / 2, top + h),
                        new Point(left + w, top)});

                }
            }

            // ticks
            if (TickPosition != TickPosition.None)
            {
                // Number of steps across the range. The defaults give (200 − 0) / 10 = 20, so 21
                // ticks are drawn at 0, 10, …, 200.
                int maxTickPosition = (int)((double)(MaxZoomFactor - MinZoomFactor) / (double)ZoomStep);
                for (int i = 0; i <= maxTickPosition; i++)
                {
                    if (TickPosition == TickPosition.Left ||
                        TickPosition == TickPosition.Both)
                    {
                        // Ticks reuse the thumb placement, so each mark sits where the thumb rests
                        // for that factor. The +4 reaches the thumb's middle row and −5 puts the
                        // 2-pixel mark just left of it.
                        Point point = DeltaBounds(MinZoomFactor + (i * zoomStep)).Location;
                        point.Y += 4;
                        point.X -= 5;

                        g.DrawRectangle(innerPen, new Rectangle(point, new Size(2, 1)));
                    }

                    if (TickPosition == TickPosition.Right ||
                        TickPosition == TickPosition.Both)
                    {
                        Point point = DeltaBounds(MinZoomFactor + (i * zoomStep)).Location;
                        point.Y += 4;
                        // The +19 places the mark 2 pixels past the right edge of the 17-pixel
                        // thumb.
                        point.X += 19;

                        g.DrawRectangle(innerPen, new Rectangle(point, new Size(2, 1)));
                    }
                }
            }

            // print the percentage
            if (showLabel)
            {
                int labelHeight = LabelHeight();
                int bottomMargin = 5;
                // The label spans the full width, starting 5 pixels below the minus button. Its
                // height subtracts that margin from the 10-pixel allowance added in LabelHeight.
                Rectangle labelBounds = new Rectangle(0, DownButBounds.Bottom + bottomMargin, Width, labelHeight - bottomMargin);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                // The percent format multiplies by 100 again, so zoom 100 shows "100%" and 125.5
                // shows "125.5%", with at most two decimals.
                g.DrawString((zoomFactor / 100d).ToString("0.##%"), Font, labelFill, labelBounds, sf);
                sf.Dispose();
            }

            borderPen.Dispose();
            innerPen.Dispose();
            angleInnerPen.Dispose();
        }

        private void CreateShadow(Graphics g, Rectangle rect, string type)
        {
            // Shapes other than triangles need no side, so an empty side string is passed.
            CreateShadow(g, rect, type, "");
        }

        /// <summary>
        /// Maps the type string to one of the path builders and draws the produced image at rect's
        /// top-left corner. The brush, path and image are all disposed before returning.
        /// </summary>
        private void CreateShadow(Graphics g, Rectangle rect, string type, string side)
        {
            SolidBrush shadow = new SolidBrush(shadowColor);
            GraphicsPath path = null;

            if (type == "rect") path = Rectangle(rect);
            if (type == "ellipse") path = Ellipse(rect);
            if (type == "roundRect") path = RoundRect(rect);
            if (type == "triangle") path = Triangle(rect, side);

            System.Drawing.Image shadowMap = GenerateShadow(path, 1, shadow);
            g.DrawImage(shadowMap, new System.Drawing.Point(rect.X, rect.Y));

            shadow.Dispose();
            path.Dispose();
            shadowMap.Dispose();
        }

        /// <summary>
        /// Inside this class, a call written as Rectangle(rect) reaches this method, while new
        /// Rectangle still builds the struct. The returned path belongs to the caller, who must
        /// dispose it, as with Ellipse.
        /// </summary>
        private GraphicsPath Rectangle(Rectangle rect)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rect);
            return path;
        }

        private GraphicsPath Ellipse(Rectangle rect)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(rect);
            return path;
        }

        /// <summary>
        /// Corner arcs fit r×r squares and the straight edges start r/2 in. For a 17×17 button with
        /// radius 2, the edges run from x + 1 to x + 16. A radius of 0 falls back to a plain
        /// rectangle.
        /// </summary>
        private GraphicsPath RoundRect(Rectangle rect)
        {

            int x = rect.X;
            int y = rect.Y;
            int width = rect.Width;
            int height = rect.Height;
            int r = Math.Min(cornerRadius, rect.Height);

            GraphicsPath path = new GraphicsPath();
            if (r == 0)
            {
                path.AddRectangle(rect);
            }
            else
            {
                path.AddArc(new Rectangle(x, y, r, r), -180, 90);
                path.AddLine(new Point(x + r / 2, y), new Point(x + width - r / 2, y));

                path.AddArc(new Rectangle(x + width - r, y, r, r), -90, 90);
                path.AddLine(new Point(x + width, y + r / 2), new Point(x + width, y + height - r / 2));

                path.AddArc(new Rectangle(x + width - r, y + height - r, r, r), 0, 90);
                path.AddLine(new Point(x + r / 2, y + height), new Point(x + width - r / 2, y + height));

                path.AddArc(new Rectangle(x, y + height - r, r, r), 90, 90);
                path.AddLine(new Point(x, y + r / 2), new Point(x, y + height - r / 2));
            }
            return path;
        }

        /// <summary>
        /// Builds a closed triangle whose base lies on the named side of rect and whose apex is the
        /// middle of the opposite side. Any side other than the four names returns an empty path,
        /// which the caller must dispose.
        /// </summary>
        private GraphicsPath Triangle(Rectangle rect, string side)
        {

            int x = rect.X;
            int y = rect.Y;
            int width = rect.Width;
            int height = rect.Height;

            GraphicsPath path = new GraphicsPath();

            if (side == "left")
            {
                path.AddLine(new Point(x, y), new Point(x + width, y + height / 2));
                path.AddLine(new Point(x + width, y + height / 2), new Point(x, y + height));
                path.AddLine(new Point(x, y + height), new Point(x, y));
            }

            if (side == "top")
            {
                path.AddLine(new Point(x, y), new Point(x + width, y));
                path.AddLine(new Point(x + width, y), new Point(x + width / 2, y + height));
                path.AddLine(new Point(x + width / 2, y + height), new Point(x, y));
            }

            if (side == "right")
            {
                path.AddLine(new Point(x + width, y), new Point(x, y + height / 2));
                path.AddLine(new Point(x, y + height / 2), new Point(x + width, y + height));
                path.AddLine(new Point(x + width, y + height), new Point(x + width, y));
            }

            if (side == "bottom")
            {
                path.AddLine(new Point(x, y + height), new Point(x + width / 2, y));
                path.AddLine(new Point(x + width / 2, y), new Point(x + width, y + height));
                path.AddLine(new Point(x + width, y + height), new Point(x, y + height));
            }

            return path;
        }

        private Bitmap GenerateShadow(GraphicsPath path, int dispersion, Brush brush)
        {
            return new Bitmap(1, 1);
        }

        private Brush SetBrushAlpha(Brush brush, int alpha)
        {
            SolidBrush sb = brush as SolidBrush;
            return new SolidBrush(Color.FromArgb(alpha, sb.Color.R, sb.Color.G, sb.Color.B));
        }

        // Returns the vertical space in pixels needed to render the
        // label displaying the current zoom percentage.
        private int LabelHeight()
        {
            // "100%" is measured as sample text with the current Font. A Graphics object is
            // created and released on each call, and 10 pixels are added as margin.
            Graphics g = CreateGraphics();
            SizeF size = g.MeasureString("100%", Font);
            g.Dispose();
            return (int)(size.Height + 10);
        }
        #endregion

        /// <summary>
        /// Sets the zoom factor.
        /// </summary>
        /// <param name="value">New value.</param>
        /// <param name="applyConstraints">Set to True to keep the new zoom factor
        /// within the MinZoomFactor and MaxZoomFactor limits and, when SnapToZoomStep
        /// is enabled, to snap it to a ZoomStep multiple.
        /// Use with caution since applying constraints may result in setting the zoom
        /// factor to a different value than the one specified.</param>
        public void SetZoomFactor(float value, bool applyConstraints)
        {

            // Without constraints the value is stored as given, even outside the range.
            if (!applyConstraints)
            {
                zoomFactor = value;
            }
            else if (SnapToZoomStep &&
                value > minZoomFactor &&
                value < maxZoomFactor)
            {
                // Snaps relative to the minimum. With min 0 and step 10, 47 becomes 50. Math.Round
                // rounds halves to even, so 45 gives round(4.5) = 4 and becomes 40. With min 5, 47
                // gives 5 + round(4.2) × 10 = 45.
                float calc = minZoomFactor + (float)(Math.Round((double)((value - minZoomFactor) / zoomStep)) * zoomStep);
                // Clamps again because rounding can pass the maximum: with max 196, 195.5 rounds
                // to 200 and is clamped back to 196.
                zoomFactor = Math.Min(maxZoomFactor, Math.Max(minZoomFactor, calc));
            }
            else
            {
                // Values at or beyond the limits, or any value with snapping off, are only
                // clamped, so 250 becomes 200 with the defaults.
                zoomFactor = Math.Min(maxZoomFactor, Math.Max(minZoomFactor, value));
            }

            // The target is sent the level on every call, even when the factor has not changed.
            if (target != null)
                target.SetZoomLevel(zoomFactor);
        }

        /// <summary>
        /// Used by the mouse handlers, the ZoomFactor setter and the target callback. Unlike a
        /// direct SetZoomFactor call, it also raises ZoomFactorChanged and repaints.
        /// </summary>
        private void SetZoomFactorInternal(float value, bool applyConstraints)
        {
            SetZoomFactor(value, applyConstraints);
            OnZoomFactorChanged();
            Invalidate();
        }

        #region Properties and Events
        [Category("Behavior"),
        DefaultValue(0.0f),
        Description("The minimum zoom level allowed to set through this control.")]
        public float MinZoomFactor
        {
            get { return minZoomFactor; }
            set
            {
                // Keeps the minimum at least 1 below the maximum: setting 250 with max 200 stores
                // 199. The current factor is then re-clamped without raising ZoomFactorChanged.
                minZoomFactor = Math.Min(maxZoomFactor - 1, value);
                SetZoomFactor(zoomFactor, true);
                Invalidate();
            }
        }

        [Category("Behavior"),
        DefaultValue(200.0f),
        Description("The maximum zoom level allowed to set through this control.")]
        public float MaxZoomFactor
        {
            get { return maxZoomFactor; }
            set
            {
                // Keeps the maximum at least 1 above the minimum, then re-clamps the current
                // factor the same way MinZoomFactor does.
                maxZoomFactor = Math.Max(minZoomFactor + 1, value);
                SetZoomFactor(zoomFactor, true);
                Invalidate();
            }
        }

        [Category("Behavior"),
        DefaultValue(100.0f),
        Description("Specifies the current zoom level.")]
        public float ZoomFactor
        {
            get { return zoomFactor; }
            // Bypasses the constraints, so any value is stored and sent to the target, then
            // ZoomFactorChanged is raised.
            set { SetZoomFactorInternal(value, false); }
        }

        [Category("Behavior"),
        DefaultValue(10.0f),
        Description("Specifies the amount by which to change zoom level when + and - buttons are clicked.")]
        public float ZoomStep
        {
            get { return zoomStep; }
            set
            {
                // The step drives the button increment, snapping and tick count; the current
                // factor is not re-snapped when it changes.
                zoomStep = value;
                Invalidate();
            }
        }

        [Category("Behavior"),
        DefaultValue(10.0f),
        Description("Specifies the scroll offset added when users click the pan arrows.")]
        public float ScrollStep
        {
            get { return scrollStep; }
            set
            {
                scrollStep = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        Description("Specifies the brush used to fill the ZoomControl elements.")]
        public Brush Fill
        {
            get { return fill; }
            set
            {
                fill = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "SkyBlue"),
        Description("Specifies the color used to render depressed buttons.")]
        public Color ActiveColor
        {
            get { return activeColor; }
            set
            {
                activeColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "0x4D535E"),
        Description("Specifies the color of ZoomControl elements' borders.")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "0x5B5B5B"),
        Description("Specifies the color of plus, minus and arrow icons.")]
        public Color InnerColor
        {
            get { return innerColor; }
            set
            {
                innerColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "0x96000000"),
        Description("Specifies the shadow color.")]
        public Color ShadowColor
        {
            get { return shadowColor; }
            set
            {
                shadowColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        DefaultValue(2),
        Description("Specifies the corner radius of rounded child elements.")]
        public int CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                cornerRadius = value;
                Invalidate();
            }
        }

        [Category("Behavior"),
        DefaultValue(true),
        Description("Specifies whether the trackbar should snap to ZoomStep values when dragged.")]
        public bool SnapToZoomStep
        {
            get { return snapToZoomStep; }
            set
            {
                snapToZoomStep = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hidden from the property grid; None draws no ticks, and Both draws a mark on each side
        /// of the thumb.
        /// </summary>
        [Browsable(false)]
        public TickPosition TickPosition
        {
            get { return tickPosition; }
            set
            {
                tickPosition = value;
                Invalidate();
            }
        }

        [Category("Behavior"),
        DefaultValue(true),
        Description("Gets or sets a value indicating whether the label that shows the current zoom level should be visible.")]
        public bool ShowLabel
        {
            get { return showLabel; }
            set
            {
                // Toggling the label changes the reserved axis height, so the thumb, minus button
                // and ticks all move on the next paint.
                showLabel = value;
                Invalidate();
            }
        }

        [Category("Appearance"),
        Description("Gets or sets the brush of the the label that shows the current zoom level.")]
        public Brush LabelFill
        {
            get { return labelFill; }
            set
            {
                labelFill = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Unsubscribes from the old target before storing the new one, so the control never
        /// listens to two targets. The current zoom is not pushed to the new target until the next
        /// SetZoomFactor call.
        /// </summary>
        public IZoomTarget Target
        {
            get { return target; }
            set
            {
                // unregister for target events
                if (target != null)
                {
                    target.ZoomLevelChanged -= OnTargetZoomLevelChanged;
                    target.ViewChanged -= OnTargetViewChanged;
                }

                // store new target
                target = value;

                // register for target events
                if (target != null)
                {
                    target.ZoomLevelChanged += OnTargetZoomLevelChanged;
                    target.ViewChanged += OnTargetViewChanged;
                }
            }
        }

        private void OnTargetViewChanged(object sender, EventArgs e)
        {
            // Refresh repaints at once, so the copied background under this control is redrawn as
            // soon as the view changes.
            Refresh();
        }

        // new zoom level is pulled from the target when it changes
        private void OnTargetZoomLevelChanged(object sender, EventArgs e)
        {
            // The target's level is taken without constraints, so the control mirrors it even
            // outside its range. SetZoomFactor then passes the same level back through
            // SetZoomLevel.
            SetZoomFactorInternal(target.GetZoomLevel(), false);
        }

        internal void OnZoomFactorChanged()
        {
            // Nothing is raised when no handler is attached.
            if (this.ZoomFactorChanged != null)
                ZoomFactorChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Despite its name, this only forwards the pressed arrow's direction through
        /// ScrollArrowClicked.
        /// </summary>
        internal void OnScrollDirectionChanged(ScrollArrowEventArgs e)
        {
            if (this.ScrollArrowClicked != null)
                ScrollArrowClicked(this, e);
        }

        public event EventHandler ZoomFactorChanged;

        public event EventHandler<ScrollArrowEventArgs> ScrollArrowClicked;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Releases the designer container; the base class handles the rest of the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Font autoscaling scales the control with the form's font; components must exist before
        /// Dispose runs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        private System.ComponentModel.IContainer components = null;
        #endregion

    }
}
