/*
 * A horizontal slider draws a rail with a centre tick, places a child thumb along it in proportion
 * to a clamped value, and turns mouse clicks and thumb drags back into values. The constructor
 * builds the thumb from markup and subscribes to its drag events. A drag start seeds a running
 * total, each drag delta adds to it, and a drag end resets it and raises a batch event. Drawing,
 * layout and click mapping all share the same adjusted rail bounds. Setting Value invalidates
 * layout and redraw so the thumb is placed again.
 */
using Obvebex.MindFusion.Drawing;
using System;
using System.Linq;
using System.Drawing;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using Brush = Obvebex.MindFusion.Drawing.Brush;

namespace Obvebex.MindFusion.Diagramming.Components
{
	internal class SliderRailComponent : ContainerComponent
	{
        #region Constructor

        public SliderRailComponent()
        {
            IsInteractive = true;
			minimum = 0;
			maximum = 100;
			value = 0;
            tickSize = 1;
            thumbSize = new SizeF(2.4f, 4.25f);

            // The thumb is looked up by the name given in this markup; if the names differ, thumb
            // is null and the subscriptions below throw.
            Components.Add(XmlLoader.Load("<ThumbComponent Name='Thumb' Shape='M0,0 L100,0 L100,75 L50,100 L0,75 L0,0' />"));
            thumb = Find("Thumb") as ThumbComponent;
            thumb.Dragged += OnThumbDragged;
            thumb.DragStarted += OnThumbDragStarted;
            thumb.DragEnded += OnThumbDragEnded;
            // The rail inset uses thumbSize while thumb placement uses thumb.Width and Height;
            // both start from the same size here.
            thumb.Width = thumbSize.Width;
            thumb.Height = thumbSize.Height;

            railPen = new Pen(Color.FromArgb(13, 130, 192), 0);
            railBrush = new LinearGradientBrush(Color.FromArgb(234, 234, 234), Color.FromArgb(250, 250, 250), 90);
        }

        #endregion

        /// <summary>
        /// The constructor rebuilds the thumb, so subcomponents are reported as not serialized.
        /// </summary>
        protected override bool SerializeSubcomponents()
        {
            return false;
        }

        public override void Draw(IGraphics graphics, RenderOptions options)
        {
            if (!Visible)
                return;

            RectangleF rect = GetAdjustedBounds();
            var gdiPen = railPen.CreateGdiPen(graphics, rect);

            // Vertical tick at the rail's horizontal centre, reaching tickSize past the rail on
            // each side; with thickness 0 and tickSize 1 it is 2 units tall.
            graphics.DrawLine(gdiPen, rect.Left + rect.Width / 2, rect.Top + rect.Height / 2 - railThickness / 2 - tickSize, rect.Left + rect.Width / 2,  
                rect.Top + rect.Height / 2 + railThickness / 2 + tickSize);

            // A zero thickness draws a single line on the vertical midline; otherwise a filled and
            // outlined band of that height is centred on it.
            if (railThickness == 0)
            {
                graphics.DrawLine(gdiPen, rect.Left, rect.Y + rect.Height / 2, rect.Right, rect.Y + rect.Height / 2);
            }
            else
            {
                RectangleF railRect = new RectangleF(rect.Left, rect.Y + rect.Height / 2 - railThickness / 2, rect.Width, railThickness);
                if (railBrush != null)
                {
                    using (var gdiBrush = railBrush.CreateGdiBrush(railRect))
                        graphics.FillRectangle(gdiBrush, railRect);
                }

                graphics.DrawRectangle(gdiPen, railRect.X, railRect.Y , railRect.Width, railRect.Height);
            }

            // The pen is released only after the tick and rail are drawn; base drawing comes last,
            // after the rail.
            gdiPen.Dispose();

            base.Draw(graphics, options);
        }

        public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
        {
            if (thumb == null)
                return;
            
            // The origin is zeroed so the thumb bounds are set in this component's local
            // coordinates.
            availableSpace.X = 0;
            availableSpace.Y = 0;
            availableSpace = GetAdjustedBounds(availableSpace);

            // Value is clamped into the range, so the fraction is 0..1. With minimum 0, maximum 100
            // and value 25, the fraction is 0.25. Equal minimum and maximum place the thumb at the
            // start of the rail.
            float percentage = maximum != minimum ? (value - minimum) / (maximum - minimum) : 0;
            
            // With an adjusted width of 50 and a fraction of 0.25, the thumb centre lies 12.5
            // units from the rail start; it is centred vertically on the rail midline.
            float x = availableSpace.X + availableSpace.Width * percentage;
            thumb.Bounds = new RectangleF(x - thumb.Width / 2, availableSpace.Y + availableSpace.Height / 2- thumb.Height / 2, 
                thumb.Width, thumb.Height);
        }

        /// <summary>
        /// Shrinks the rectangle inward by each side of the thickness.
        /// </summary>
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
        /// Bounds width 30: the 1-unit thickness gives X+1 and width 28, then the 2.4 thumb gives
        /// X+2.2 and width 25.6, so the thumb centre can reach both ends.
        /// </summary>
        private RectangleF GetAdjustedBounds(RectangleF bounds)
        {
            // Compute rail bounds
            bounds = ApplyThickness(bounds, GetThickness());

            bounds.X += thumbSize.Width / 2;
            bounds.Width -= thumbSize.Width;

            return bounds;
        }
        
        public override void OnMouseDown(PointF point)
        {
            base.OnMouseDown(point);
            RectangleF rect = GetAdjustedBounds();

            // The local x minus half the thumb and the left inset is the offset from the rail
            // start. Example: x 13.2, thumb 2.4, inset 1, rail width 22 gives (13.2 - 1.2 - 1) /
            // 22 = 0.5.
            float percentage = (ToLocal(point).X - thumb.Width / 2 - GetThickness().Left) / rect.Width;
            percentage = Math.Max(0, Math.Min(1, percentage));

            float oldValue = value;

            Value = minimum + (maximum - minimum) * percentage;

            // Raised on every click, even when the value did not change.
            OnValueChanged(new ValueChangedEventArgs<float>(oldValue, value));
        }

        public override void OnMouseMove(PointF point)
        {
            base.OnMouseMove(point);
        }

        public override void OnMouseUp(PointF point)
        {
            base.OnMouseUp(point);
        }

        private void OnThumbDragged(object sender, ThumbDragEventArgs e)
        {
            RectangleF rect = GetAdjustedBounds();

            // Compute percentage
            float percentage = e.Amount / rect.Width;

            // The total stays unclamped, so after dragging past an end the value moves again only
            // once the pointer comes back. Range 0..100, rail 50, delta 5 adds 10.
            thumbValue += (maximum - minimum) * percentage;

            // Adjust value
            float oldValue = value;
            // Value clamps the total into the range.
            Value = thumbValue;

            // Notify listeners of the value change
            OnValueChanged(new ValueChangedEventArgs<float>(oldValue, value));
        }

        private void OnThumbDragStarted(object sender, EventArgs e)
        {
            thumbValue = Value;
        }

        private void OnThumbDragEnded(object sender, EventArgs e)
        {
            // The batch event carries the final value as both old and new.
            thumbValue = 0;
            OnBatchValueChanged(new ValueChangedEventArgs<float>(Value, Value));
        }

        public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
        {
            SizeF desiredSize = base.GetDesiredSize(availableSize, graphics);
            //left + 1pixel and right + 1pixel for the antialiased rail
            desiredSize.Width += 2;
            return desiredSize;
        }

        public override CursorHint GetCursor(PointF point)
        {
            return CursorHint.Pointer;
        }

        /// <summary>
        /// A fixed 1-unit inset on every side.
        /// </summary>
        private Thickness GetThickness()
        {
            return new Thickness(1);
        }

        protected virtual void OnValueChanged(ValueChangedEventArgs<float> e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        protected virtual void OnBatchValueChanged(ValueChangedEventArgs<float> e)
        {
            if (BatchValueChanged != null)
                BatchValueChanged(this, e);
        }
        
        #region Properties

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
            set { railThickness = value; }
        }

        public float Minimum { 
			get { return minimum; }
			// Only layout is invalidated; the stored value is not clamped again here.
			set { minimum = value; InvalidateLayout(); }
		}

		public float Maximum {
			get { return maximum; }
			set { maximum = value; InvalidateLayout(); }
		}

		public float Value {
			get { return value; }
			set { 
                // Clamps into the range: with 0..100, setting 150 stores 100.
                this.value = Math.Max(minimum, Math.Min(maximum, value));
                InvalidateLayout(); 
                Invalidate(); 
            }
		}

        /// <summary>
        /// Thumb appearance is passed straight to the child thumb.
        /// </summary>
        public Brush ThumbBrush { get { return thumb.Brush; } set { thumb.Brush = value; } }

        public Pen ThumbPen { get { return thumb.Pen; } set { thumb.Pen = value; } }

        #endregion

        public event EventHandler<ValueChangedEventArgs<float>> ValueChanged;
        public event EventHandler<ValueChangedEventArgs<float>> BatchValueChanged;

		#region Fields

		float minimum;
		float maximum;
		float value;
        /// <summary>
        /// Running drag total, seeded from Value when a drag starts.
        /// </summary>
        float thumbValue;

        SizeF thumbSize;
        float tickSize;

        Pen railPen;
        Brush railBrush;
        float railThickness;

        ThumbComponent thumb;

        #endregion
    }
}
