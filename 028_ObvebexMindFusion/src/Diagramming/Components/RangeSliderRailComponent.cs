/*
 * Implements the rail of a range slider: a horizontal bar with a start thumb, an end thumb and a
 * middle thumb that covers the selected span between them. Dragging a thumb turns its pixel
 * movement into a value change, updates StartValue and/or EndValue through their clamping setters,
 * and raises StartValueChanged or EndValueChanged. Ending any drag raises BatchValueChanged.
 * ArrangeComponents places the thumbs from the current values, and Draw paints the rail and a
 * centre tick beneath them. A thumb's drag-start handler must run before its drag handler, since
 * it seeds the running value that each drag step adds to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;

namespace Obvebex.MindFusion.Diagramming.Components
{
    internal class RangeSliderRailComponent : ContainerComponent
    {
        private float minimum;
        private float maximum;
        private float startValue;
        private float endValue;

        /// <summary>
        /// Running, unclamped value of the thumb being dragged. It is seeded at drag start,
        /// increased by every drag step and reset to 0 when the drag ends. Because it is never
        /// clamped, dragging past an end stores the overshoot, which must be dragged back before
        /// the thumb moves again.
        /// </summary>
        private float thumbValue;
        /// <summary>
        /// Size of the selected span, captured when a middle-thumb drag starts so the span keeps
        /// its size while it moves.
        /// </summary>
        private float differenceValue;

        private Pen railPen;
        private Brush railBrush;
        private float railThickness;
        private float tickSize;

        private ThumbComponent startThumb;
        private ThumbComponent endThumb;
        private ThumbComponent midThumb;
        /// <summary>
        /// The thumb width also insets the rail on both sides (see GetAdjustedBounds), so a thumb
        /// at the minimum or maximum still fits inside the bounds.
        /// </summary>
        private SizeF thumbSize;

        public RangeSliderRailComponent()
        {
            IsInteractive = true;

            minimum = 0;
            maximum = 100;
            startValue = 0;
            endValue = 0;

            tickSize = 1;
            thumbSize = new SizeF(1.2f, 4.25f);

            // STARTTHUMB
            Components.Add(XmlLoader.Load(
                "<ThumbComponent Name='StartThumb' Shape='M0,0 L100,0 L100,100 L0,75 L0,0' />"));

            // ENDTHUMB
            Components.Add(XmlLoader.Load(
                "<ThumbComponent Name='EndThumb' Shape='M0,0 L100,0 L100,75 L0,100 L0,0' />"));

            // MIDTHUMB
            Components.Add(XmlLoader.Load(
                "<ThumbComponent Name='MidThumb' Shape='M0,0 L100,0 L100,100 L0,100 L0,0' />"));

            // Thumbs are looked up by the names given in the markup above, so those names and
            // these lookups must match or the fields end up null.
            startThumb = Find("StartThumb") as ThumbComponent;
            startThumb.Dragged += OnStartThumbDragged;
            startThumb.DragStarted += OnStartThumbDragStarted;
            startThumb.DragEnded += OnThumbDragEnded;
            startThumb.Width = thumbSize.Width;
            startThumb.Height = thumbSize.Height;

            endThumb = Find("EndThumb") as ThumbComponent;
            endThumb.Dragged += OnEndThumbDragged;
            endThumb.DragStarted += OnEndThumbDragStarted;
            endThumb.DragEnded += OnThumbDragEnded;
            endThumb.Width = thumbSize.Width;
            endThumb.Height = thumbSize.Height;

            midThumb = Find("MidThumb") as ThumbComponent; 
            midThumb.Dragged += OnMiddleThumbDragged;
            midThumb.DragStarted += OnMiddleThumbDragStarted;
            midThumb.DragEnded += OnThumbDragEnded;
            // The middle thumb gets no fixed width (NaN) because ArrangeComponents sizes it to the
            // span between the other thumbs. Its height follows the rail thickness, which is still
            // 0 here and is later updated by the RailThickness setter.
            midThumb.Width = float.NaN;
            midThumb.Height = railThickness;
            midThumb.Brush = new LinearGradientBrush(Color.FromArgb(148, 229, 105), Color.FromArgb(225, 248, 213), -90);
            midThumb.Pen = new Pen(Color.FromArgb(13, 130, 192), 0);

            railPen = new Pen(Color.FromArgb(13, 130, 192), 0);
            railBrush = new LinearGradientBrush(Color.FromArgb(234, 234, 234), Color.FromArgb(250, 250, 250), 90);
        }

        /// <summary>
        /// Returning false reports that subcomponents are not to be serialized, because the
        /// constructor recreates the three thumbs.
        /// </summary>
        protected override bool SerializeSubcomponents()
        {
            return false;
        }

        public Pen RailPen
        {
            get { return railPen; }
            set { railPen = value; }
        }

        public Brush RailBrush
        {
            get { return railBrush; }
            set { railBrush = value; }
        }

        public float RailThickness
        {
            get { return railThickness; }
            set { railThickness = value; if (midThumb != null) midThumb.Height = value; }
        }

        public float TickSize
        {
            get { return tickSize; }
            set { tickSize = value; }
        }

        public float Minimum
        {
            get { return minimum; }
            set 
            { 
                // Only the layout is refreshed. Start and end values that are already set are not
                // re-clamped to the new range until they are next assigned.
                minimum = value;
                InvalidateLayout();
            }
        }
        
        public float Maximum
        {
            get { return maximum; }
            set 
            { 
                maximum = value;
                InvalidateLayout();
            }
        }

        public float StartValue
        {
            get { return startValue; }
            set 
            {
                // Clamps the value into minimum..maximum and raises endValue if needed, so start
                // never exceeds end. For example, on 0..100 with end 30, setting 150 gives start
                // 100 and end 100.
                startValue = Math.Max(minimum, Math.Min(maximum, value));
                if (endValue < startValue)
                    endValue = StartValue;
                InvalidateLayout();
                Invalidate();
            }
        }

        public float EndValue
        {
            get { return endValue; }
            set 
            {
                // Mirrors StartValue: clamps the value, then lowers startValue if needed so it
                // never exceeds end.
                endValue = Math.Max(minimum, Math.Min(maximum, value));
                if (startValue > endValue)
                    startValue = endValue;
                InvalidateLayout();
                Invalidate();
            }
        }

        public Brush ValueBrush
        {
            get { return midThumb.Brush; }
            set { midThumb.Brush = value; }
        }

        public Brush ThumbBrush
        {
            get { return startThumb.Brush;  }
            // Only the two end thumbs take this brush; the middle thumb's fill is set through
            // ValueBrush.
            set { startThumb.Brush = value; endThumb.Brush = value; }
        }

        public Pen ThumbPen
        {
            get { return startThumb.Pen; }
            set 
            { 
                startThumb.Pen = value;
                endThumb.Pen = value;
                midThumb.Pen = value;
            }
        }

        public override void Draw(IGraphics graphics, RenderOptions options)
        {
            if (!Visible)
                return;

            // Rail geometry uses the bounds inset by 1 on every side and by the thumb width on the
            // left and right.
            RectangleF bounds = GetAdjustedBounds();

            // One GDI pen serves the tick, the rail line and the rail rectangle. It is disposed
            // before base.Draw, which draws the thumbs over the rail. The centre tick is vertical
            // at the horizontal midpoint and reaches tickSize beyond both rail edges.
            System.Drawing.Pen pen = railPen.CreateGdiPen(graphics, bounds);

            // draw middle tick
            graphics.DrawLine(pen,
                bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2 - railThickness / 2 - tickSize,
                bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2 + railThickness / 2 + tickSize);

            // A zero thickness draws the rail as a single horizontal line. Otherwise the rail is a
            // filled, outlined rectangle centred vertically.
            if (railThickness == 0)
            {
                graphics.DrawLine(pen, bounds.Left, bounds.Y + bounds.Height / 2, bounds.Right, bounds.Y + bounds.Height / 2);
            }
            else
            {
                RectangleF railRect = new RectangleF(
                    bounds.Left, bounds.Y + bounds.Height / 2 - railThickness / 2,
                    bounds.Width, railThickness);

                if (railBrush != null)
                {
                    using (System.Drawing.Brush brush = railBrush.CreateGdiBrush(railRect))
                    {
                        graphics.FillRectangle(brush, railRect);
                    }
                }

                graphics.DrawRectangle(pen, railRect.X, railRect.Y, railRect.Width, railRect.Height);
            }

            pen.Dispose();

            base.Draw(graphics, options);
        }

        public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
        {
            if (startThumb != null && endThumb != null && midThumb != null)
            {
                // Arrangement works in local coordinates, so the origin is reset before the same
                // insets as in Draw are applied.
                availableSpace.X = 0;
                availableSpace.Y = 0;
                availableSpace = GetAdjustedBounds(availableSpace);

                // Position is the fraction of the range: value 50 on 0..100 gives v = 0.5. Equal
                // minimum and maximum place the thumbs at the start of the rail.
                float range = maximum - minimum;
                float v = range != 0 ? (startValue - minimum) / range : 0;
                float thumbPos = availableSpace.X + availableSpace.Width * v;

                // The start thumb ends at its value position and the end thumb begins at its own,
                // so both sit outside the selected span. For example, a width of 100 and v of 0.25
                // put the start thumb's right edge at X + 25 and its left edge at X + 23.8.
                startThumb.Bounds = new RectangleF(
                    thumbPos - startThumb.Width, availableSpace.Y + availableSpace.Height / 2 - startThumb.Height / 2,
                    startThumb.Width, startThumb.Height
                    );

                v = range != 0 ? (endValue - minimum) / range : 0;
                thumbPos = availableSpace.X + availableSpace.Width * v;

                endThumb.Bounds = new RectangleF(
                    thumbPos, availableSpace.Y + availableSpace.Height / 2 - endThumb.Height / 2,
                    endThumb.Width, endThumb.Height
                    );

                // The middle thumb fills exactly the gap between the two thumbs, which is the
                // selected span, at rail thickness.
                midThumb.Bounds = RectangleF.FromLTRB(
                    startThumb.Bounds.Right, availableSpace.Y + availableSpace.Height / 2 - railThickness / 2,
                    endThumb.Bounds.Left, availableSpace.Y + availableSpace.Height / 2 + railThickness / 2
                    );

            }
        }

        private RectangleF ApplyThickness(RectangleF rect, Thickness thickness)
        {
            rect.X += thickness.Left;
            rect.Width -= thickness.Left + thickness.Right;
            rect.Y += thickness.Top;
            rect.Height -= thickness.Top + thickness.Bottom;

            return rect;
        }

        private RectangleF GetAdjustedBounds()
        {
            return GetAdjustedBounds(Bounds);
        }

        /// <summary>
        /// For example, bounds with X 0 and width 50 become X 1 and width 48 after the 1-unit
        /// thickness, then X 2.2 and width 45.6 after removing the 1.2 thumb width from each side.
        /// </summary>
        private RectangleF GetAdjustedBounds(RectangleF bounds)
        {
            bounds = ApplyThickness(bounds, GetThickness());
            bounds.X += thumbSize.Width;
            bounds.Width -= 2 * thumbSize.Width;
            return bounds;
        }

        /// <summary>
        /// The mouse overrides only forward to the base class; value changes come from the thumbs'
        /// drag events.
        /// </summary>
        public override void OnMouseDown(PointF point)
        {
            base.OnMouseDown(point);
        }

        public override void OnMouseMove(PointF point)
        {
            base.OnMouseMove(point);
        }

        public override void OnMouseUp(PointF point)
        {
            base.OnMouseUp(point);
        }

        private void OnStartThumbDragged(object sender, ThumbDragEventArgs e)
        {
            RectangleF adjustedBounds = GetAdjustedBounds();
            // The pixel delta is turned into a value delta: 10 units on a 100-wide rail over
            // 0..100 adds 10.
            float v = e.Amount / adjustedBounds.Width;
            thumbValue += (maximum - minimum) * v;

            float oldValue = startValue;
            // Capping at endValue keeps start at or below end before the setter clamps it into the
            // range. The change event is raised even when the value did not move.
            StartValue = Math.Min(thumbValue, endValue);
            OnStartValueChanged(new ValueChangedEventArgs<float>(oldValue, startValue));
        }

        private void OnEndThumbDragged(object sender, ThumbDragEventArgs e)
        {
            RectangleF adjustedBounds = GetAdjustedBounds();
            float v = e.Amount / adjustedBounds.Width;
            thumbValue += (maximum - minimum) * v;

            float oldValue = endValue;
            // Flooring at startValue keeps end at or above start; the setter then clamps it to the
            // range.
            EndValue = Math.Max(thumbValue, startValue);
            OnEndValueChanged(new ValueChangedEventArgs<float>(oldValue, endValue));
        }

        private void OnMiddleThumbDragged(object sender, ThumbDragEventArgs e)
        {
            RectangleF adjustedBounds = GetAdjustedBounds();
            float v = e.Amount / adjustedBounds.Width;
            thumbValue += (maximum - minimum) * v;

            float oldStart = startValue;
            float oldEnd = endValue;

            // Capping at maximum minus the span keeps the end inside the range, and the end then
            // follows at the same distance. For example, on 0..100 with a span of 30 and
            // thumbValue 85, start becomes 70 and end 100. Below the minimum, the StartValue
            // setter clamps start to minimum and end follows at minimum plus span.
            StartValue = Math.Min(thumbValue, maximum - differenceValue);
            EndValue = startValue + differenceValue;

            OnStartValueChanged(new ValueChangedEventArgs<float>(oldStart, startValue));
            OnEndValueChanged(new ValueChangedEventArgs<float>(oldEnd, endValue));
        }

        private void OnStartThumbDragStarted(object sender, EventArgs e)
        {
            // Each drag-start handler seeds thumbValue from the value its thumb controls, so later
            // drag steps add relative movement to it.
            thumbValue = startValue;
        }

        private void OnEndThumbDragStarted(object sender, EventArgs e)
        {
            thumbValue = endValue;
        }

        private void OnMiddleThumbDragStarted(object sender, EventArgs e)
        {
            thumbValue = startValue;
            // The middle thumb tracks the start value and records the span it must preserve.
            differenceValue = endValue - startValue;
        }

        private void OnThumbDragEnded(object sender, EventArgs e)
        {
            // Shared by all three thumbs. BatchValueChanged carries the current StartValue as both
            // its old and its new value.
            thumbValue = 0;
            OnBatchValueChanged(new ValueChangedEventArgs<float>(StartValue, StartValue));
        }

        public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
        {
            SizeF size = base.GetDesiredSize(availableSize, graphics);

            // Adds 2 units to the width reported by the base container.
            size.Width += 2;

            return size;
        }

        /// <summary>
        /// Always reports the pointer cursor, wherever the point is.
        /// </summary>
        public override CursorHint GetCursor(PointF point)
        {
            return CursorHint.Pointer;
        }

        private Thickness GetThickness()
        {
            // Fixed 1-unit inset on every side, used by GetAdjustedBounds.
            return new Thickness(1.0f);
        }

        protected virtual void OnStartValueChanged(ValueChangedEventArgs<float> e)
        {
            if (StartValueChanged != null)
                StartValueChanged(this, e);
        }

        protected virtual void OnEndValueChanged(ValueChangedEventArgs<float> e)
        {
            if (EndValueChanged != null) 
                EndValueChanged(this, e);
        }

        protected virtual void OnBatchValueChanged(ValueChangedEventArgs<float> e)
        {
            if (BatchValueChanged != null)
                BatchValueChanged(this, e);
        }

        /// <summary>
        /// StartValueChanged and EndValueChanged fire on each drag step, and BatchValueChanged
        /// fires once when a drag ends. Setting StartValue or EndValue directly raises none of
        /// them.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<float>> StartValueChanged;
        public event EventHandler<ValueChangedEventArgs<float>> EndValueChanged;
        public event EventHandler<ValueChangedEventArgs<float>> BatchValueChanged;
    }
}
