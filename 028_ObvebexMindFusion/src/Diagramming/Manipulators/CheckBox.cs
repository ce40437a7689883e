using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// A check-box.
	/// </summary>
	/// <remarks>
	/// A check-box displays a check mark when it is checked.
	/// <para>By default, the check mark is rendered as a black tick. To display
	/// images instead, set the <see cref="Button.ImageList"/> and <see cref="CheckedImageList"/> properties.</para>
	/// </remarks>
	public class CheckBox : Button
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox"/> class.
		/// </summary>
		public CheckBox( DiagramItem item )
			: base(item)
		{
			this.isChecked = false;
		}

		/// <summary>
		/// Draws the manipulator.
		/// </summary>
		public override void Draw( IGraphics graphics )
		{
 			// The base class draws the background, images, focus rectangle and custom drawing
 			// first, and the tick is painted on top of them.
 			base.Draw(graphics);

			// When a checked image list is set, the checked state comes only from images, and any
			// normal image list also suppresses the built-in tick.
			if (this.isChecked &&
				this.checkedImageList != null) return;
			if (this.ImageList != null) return;

			if (this.isChecked)
			{
				RectangleF rect = this.GetBounds();
				rect.Inflate(-this.Padding, -this.Padding);
				// The tick area is cut down to a centered square so the mark keeps its shape on a
				// non-square check box.
				if (rect.Width > rect.Height)
				{
					rect.X += (rect.Width - rect.Height) / 2;
					rect.Width = rect.Height;
				}
				else
				{
					rect.Y += (rect.Height - rect.Width) / 2;
					rect.Height = rect.Width;
				}
				// Tick outline in unit-square coordinates, closed by repeating the first point,
				// then scaled to the square.
				PointF[] points = new PointF[]
				{
				   new PointF(0, 0.42857143f),
				   new PointF(0.2857143f, 0.71428573f),
				   new PointF(1f, 0),
				   new PointF(1f, 0.2857143f),
				   new PointF(0.2857143f, 1),
				   new PointF(0, 0.71428573f),
				   new PointF(0, 0.42857143f)
				};
				for (int i = 0; i < points.Length; i++)
				{
					PointF pt = points[i];
					pt.X = rect.Left + rect.Width * pt.X;
					pt.Y = rect.Top + rect.Height * pt.Y;
					points[i] = pt;
				}
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddPolygon(points);
					graphics.FillPath(Brushes.Black, path);
				}
			}
 		}

		/// <summary>
		/// Returns the image which should be displayed on the
		/// button, depending on its state and enabled flag.
		/// </summary>
		protected override Image GetImage()
		{
			// An empty checked list counts as none and falls back to the normal image list;
			// indices follow the same order as Button.ImageList.
			if (this.IsChecked && this.checkedImageList != null && this.checkedImageList.Count > 0)
			{
				if (!this.IsEnabled)
				{
					if (this.checkedImageList.Count >= 3)
						return this.checkedImageList[2];
				}

				switch (this.State)
				{
					case ButtonState.Normal:
						return this.checkedImageList[0];
					case ButtonState.Pressed:
						if (this.checkedImageList.Count >= 2)
							return this.checkedImageList[1];
						return this.checkedImageList[0];
					case ButtonState.Hovered:
						if (this.checkedImageList.Count >= 4)
							return this.checkedImageList[3];
						return this.checkedImageList[0];
					default:
						return this.checkedImageList[0];
				}
			}
			else
			{
				return base.GetImage();
			}
		}

		/// <summary>
		/// Called when the user clicks the manipulator.
		/// </summary>
		protected override void OnClicked( EventArgs e )
		{
			// The check state flips before the handlers run, so Clicked handlers read the new
			// value, for mouse clicks and for Enter alike.
			this.IsChecked = !this.IsChecked;
			base.OnClicked (e);
		}

		#region Fields

		private List<Image> checkedImageList;
		private bool isChecked;
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets/sets the images to display on the check box when it is checked.
		/// </summary>
		public List<Image> CheckedImageList
		{
			get { return this.checkedImageList; }
			set
			{
				if (this.checkedImageList == value) return;
				this.checkedImageList = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets/sets a value indicating whether the check box is checked.
		/// </summary>
		public bool IsChecked
		{
			get { return this.isChecked; }
			set
			{
				if (this.isChecked == value) return;
				this.isChecked = value;
				this.Invalidate();
			}
		}

		#endregion
	}
}
