/*
 * Draws a parsed SVG document onto an IGraphics surface through GDI+ and builds the GDI+ brushes
 * for SVG gradient and pattern paint. Draw walks the visible elements: text goes to a TextHelper,
 * and shapes and their markers go to DrawPath, which fills the path and then strokes it by
 * widening the path and filling the outline. The gradient and pattern builders pick a user-space
 * or bounding-box variant, then combine the paint's own transform with the element's transform.
 * For radial gradients and padded linear ones they also rebuild the ColorBlend, so the stop
 * positions fit the larger brush geometry. Draw must run before any text is drawn, since it
 * creates the TextHelper, and DrawPatternElement swaps an element's path out and back while it
 * draws into a tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// One instance serves one Svg; drawing uses the svg field and the TextHelper that Draw builds,
	/// while the brush methods read only their arguments and static helpers.
	/// </summary>
	internal class DrawManager
	{
		/// <summary>
		/// The document whose VisibleElements Draw walks; each Draw call builds a fresh TextHelper
		/// from it.
		/// </summary>
		private Svg svg;
		/// <summary>
		/// Created anew on each Draw call; DrawElement dereferences it for SvgText, including text
		/// reached from DrawPatternElement, so Draw has to have run first.
		/// </summary>
		private TextHelper textHelper;

		public DrawManager(Svg svg)
		{
			this.svg = svg;
		}

		/// <summary>
		/// Sets anti-aliasing and ClearType grid-fit text before anything is drawn, then draws in
		/// the enumeration order of VisibleElements, so later elements paint over earlier ones.
		/// Visible is checked again per element, so an entry with Visible false is skipped.
		/// </summary>
		public void Draw(Obvebex.MindFusion.Drawing.IGraphics graphics)
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			textHelper = new TextHelper(this.svg);
			
			foreach (SvgElement element in svg.VisibleElements)
			{
				if (element.Visible)
					DrawElement(graphics, element);
			}
		}

		/// <summary>
		/// Text never reaches DrawPath, and a non-text element with a null Path draws nothing.
		/// DrawPath gets a clone rather than element.Path because it sets FillMode on the path it
		/// receives, and only that clone is disposed. Markers are drawn after the shape so they sit
		/// on top of its stroke, each with its marker element's fill settings, path and pen.
		/// </summary>
		private void DrawElement(Obvebex.MindFusion.Drawing.IGraphics graphics, SvgElement element)
		{
			// draw text
			if (element is SvgText)
				textHelper.DrawText(graphics, element);
			// draw path
			else if (element.Path != null)
			{ 
				// get path
				GraphicsPath path = (GraphicsPath)element.Path.Clone();
				// draw path
				DrawPath(graphics, element, path, element.Pen);
				// draw markers
				foreach (GdiMarker marker in element.Markers)
					DrawPath(graphics, marker.SvgMarker, marker.Path, marker.Pen);
				// dispose resources
				path.Dispose();
			}
		}

		/// <summary>
		/// Fills first, then strokes, so the inner half of the stroke covers the edge of the fill.
		/// A null Brush skips only the fill, and a null pen or a width of zero or less skips only
		/// the stroke.
		/// </summary>
		private void DrawPath(Obvebex.MindFusion.Drawing.IGraphics graphics, SvgElement element, GraphicsPath path, Pen pen)
		{
			if (path != null)
			{
				// fill path
				if (element.Brush != null)
				{
					{
						// Only the exact string "evenodd" selects alternate filling; any other
						// FillRule, null included, fills by nonzero winding. This changes the path
						// it was handed.
						if (element.FillRule == "evenodd")
							path.FillMode = FillMode.Alternate;
						else
							path.FillMode = FillMode.Winding;
						// An OutOfMemoryException from the fill is swallowed, so one shape that
						// GDI+ refuses to fill does not stop the remaining elements.
						try
						{
							graphics.FillPath(element.Brush, path);
						}
						catch (OutOfMemoryException) { }
					}
				}
				//stoke path - wide
				if (pen != null)
				{
					// The stroke is not drawn with DrawPath: the path is widened by the pen into
					// its outline, and that outline is filled with the pen's brush.
					if (pen.Width > 0)
					{
						// neededMatrix keeps the original pen transform for restoring; penMatrix
						// is the copy altered for a non-scaling stroke.
						Matrix neededMatrix = pen.Transform.Clone();
                        Matrix penMatrix = pen.Transform.Clone();

                        if (element.NonScalingStroke)
                        {
                            Matrix m = new Matrix();
                            // Only the target's M11 and M22 entries are read. Example: a target
                            // scaling by 4 horizontally and 2 vertically gives the pen 0.25 and
                            // 0.5, so the widened stroke keeps about its nominal width once the
                            // target scales it back up.
                            m.Scale(1 / graphics.Transform.Elements[0], 1 / graphics.Transform.Elements[3]);
                            // Prepend makes the compensating scale act before the pen's existing
                            // transform.
                            penMatrix.Multiply(m, MatrixOrder.Prepend);
                            // The pen object is changed in place, which is why it is restored
                            // after widening.
                            pen.Transform = penMatrix;

                            m.Dispose();
                            m = null;
                        }

						try
						{
							// Widening a copy leaves the caller's path untouched. The identity
							// matrix keeps the widening in the path's own coordinates, and 0.1 is
							// the flatness used when curves are approximated by lines.
							GraphicsPath gp = (GraphicsPath)path.Clone();
							gp.Widen(pen, new Matrix(), .1f);
							graphics.FillPath(pen.Brush, gp);
							gp.Dispose();
							gp = null;
						}
						catch (OutOfMemoryException) { }

                        // Puts the saved transform back, so the next element that shares this pen
                        // starts from the unmodified matrix.
                        if (element.NonScalingStroke)
                        {
                            pen.Transform = neededMatrix;

                            penMatrix.Dispose();
                            penMatrix = null;
                            neededMatrix.Dispose();
                            neededMatrix = null;
                        }
					}
				}
			}
		}

		/// <summary>
		/// Builds the stop colors and offsets that both radial variants share, then chooses the
		/// geometry. Any GradientUnits other than exactly "userSpaceOnUse", null included, takes
		/// the bounding-box path.
		/// </summary>
		public PathGradientBrush GetRadialGradientBrush(SvgElement element, SvgRadialGradient gradient)
		{			
			ColorBlend blend = null;
						
			blend = new ColorBlend();
			// Element opacity wins whenever it is not 1; fill-opacity is used only when opacity is
			// exactly 1, so the two are never multiplied.
			float opacity = element.Opacity != 1 ? element.Opacity : element.FillOpacity;

			// if opacity is setted set alpha channel   
			if (opacity != 1)
			{
				Color[] colors = new Color[gradient.GradientColors.Length];

				for (int i = 0; i < gradient.GradientColors.Length; i ++ )
				{
					// Scales each stop's own alpha, and the cast truncates: opacity 0.5 on alpha
					// 255 gives (int)127.5 = 127.
					Color color = Color.FromArgb((int)(opacity * gradient.GradientColors[i].A),gradient.GradientColors[i]);
					colors[i] = color;
				}

				blend.Colors = colors;
			}
			else
				blend.Colors = gradient.GradientColors;

			blend.Positions = gradient.GradientOffsets;

			if (gradient.GradientUnits == "userSpaceOnUse")
				return GetRadialGradientBrushUS(gradient, blend, element);
			else
				return GetRadialGradientBrushOB(gradient, blend, element);
		}

		/// <summary>
		/// The gradient circle is in user coordinates. The gradient transform and then the element
		/// transform are applied to both the circle and the focal point, the resulting ellipse is
		/// grown by a helper coefficient, and the stops are remapped to the grown ellipse before
		/// the PathGradientBrush is built.
		/// </summary>
		public PathGradientBrush GetRadialGradientBrushUS(SvgRadialGradient gradient, ColorBlend blend, SvgElement element)
		{
			RectangleF elementRect = element.GetBounds();
			float x1 = elementRect.Left;
			float x2 = elementRect.Right;
			float y1 = elementRect.Top;
			float y2 = elementRect.Bottom;

			//apply transform of gradient and element
			Matrix elementMatrix = TransformParser.GetTransform(element, true, false);

			Matrix gradientMatrix = TransformParser.GetTransform(gradient, true, false);
			// Append order: points pass through the gradient's own transform first, then the
			// element's.
			gradientMatrix.Multiply(elementMatrix, MatrixOrder.Append);
			
			//find gradient's rectangle and apply transform
			PointF focus = new PointF(gradient.FX, gradient.FY);

			// The circle as its bounding square: CX 50, CY 50, R 20 gives 30,30 to 70,70.
			PointF topLeftPoint = new PointF(gradient.CX - gradient.R, gradient.CY - gradient.R);
			PointF bottomRightPoint = new PointF(gradient.CX + gradient.R, gradient.CY + gradient.R);
			RectangleF gradientPath = RectangleF.FromLTRB(topLeftPoint.X, topLeftPoint.Y, bottomRightPoint.X, bottomRightPoint.Y);
			GraphicsPath gradPath = new GraphicsPath();
			gradPath.AddEllipse(gradientPath);

			PointF[] points = { focus };
			// The focus goes through the same matrix as the circle, so it keeps its place relative
			// to it.
			gradientMatrix.TransformPoints(points);

			focus = points[0];
			
			gradPath.Transform(gradientMatrix);
			gradientMatrix.Dispose();
			gradientMatrix = null;

			//check if it's necessary apply scale
			RectangleF gradRect = gradPath.GetBounds();
			// gradRect keeps the ellipse's size before this scaling; TransformRadialBlend needs
			// both sizes to remap the offsets.
			float scale = GdiHelper.GetBoundingPathCoef(gradPath, elementRect);

			{
				Matrix scaleMatrix = new Matrix(); 
				// Translate then Scale, both prepended, give p*scale + c*(1 - scale) for centre c,
				// which is a scale about the centre. Example: X 0, Width 10, scale 2 give a
				// translation of -5, so x 0 maps to -5, x 10 maps to 15, and 5 stays at 5. A scale
				// of 1 gives the identity.
				scaleMatrix.Translate((-gradRect.Width/2  - gradRect.X) * (scale - 1), (-gradRect.Height/2 - gradRect.Y) * (scale - 1));
				scaleMatrix.Scale(scale, scale);
				gradPath.Transform(scaleMatrix);
				scaleMatrix.Dispose();
				scaleMatrix = null;
			}

			RectangleF bounds = gradPath.GetBounds();

			// Any spread other than "reflect" or "repeat" is treated as pad.
			switch (gradient.SpreadMethod)
			{
				case "reflect":
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "reflectUS");					
					break;
				case "repeat":
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "repeat");
					break;
				default:
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "pad");
					break;
			}

			PathGradientBrush brush = new PathGradientBrush(gradPath);

			// The brush centre is the focal point, not the circle's centre.
			brush.CenterPoint = focus;

			// Takes the raw first stop color, without the opacity scaling applied to the blend, so
			// at least one stop must exist.
			brush.CenterColor = gradient.GradientColors[0];

			// At most the first 10 stop colors are used: 12 stops give 10, and 3 stops give 3.
			int length = 0;
			if (gradient.GradientColors.Length > 10)
				length = 10;
			else
				length = gradient.GradientColors.Length;

			Color[] surroundColors = new Color[length];

			Array.Copy(gradient.GradientColors, surroundColors, length);

			brush.SurroundColors = surroundColors;

			brush.InterpolationColors = blend;

			return brush;
		}

		/// <summary>
		/// Same construction as the user-space variant, except that gradient coordinates are
		/// fractions of the element's bounding box.
		/// </summary>
		public PathGradientBrush GetRadialGradientBrushOB(SvgRadialGradient gradient, ColorBlend blend, SvgElement element)
		{
			RectangleF elementRect = element.GetBounds();
			float x1 = elementRect.Left;
			float x2 = elementRect.Right;
			float y1 = elementRect.Top;
			float y2 = elementRect.Bottom;

			//apply transform of gradient and element
			Matrix elementMatrix = TransformParser.GetTransform(element, true, false);

			//apply transform of gradient and element
			Matrix boundMatrix = new Matrix((x2 - x1), 0, 0, (y2 - y1), x1, y1);
			// The box matrix maps (u, v) to (Left + u*Width, Top + v*Height), and prepending it
			// makes that mapping run before the element transform. Example: bounds at 10,20 sized
			// 100 by 50 turn CX 0.5, R 0.5 into an ellipse from x 10 to 110 and y 20 to 70.
			elementMatrix.Multiply(boundMatrix, MatrixOrder.Prepend);

			Matrix gradientMatrix = TransformParser.GetTransform(gradient, true, false);
			// The gradient transform acts in unit-box space, ahead of the box mapping and the
			// element transform.
			gradientMatrix.Multiply(elementMatrix, MatrixOrder.Append);
			
			//find gradient's rectangle and apply transform
			PointF focus = new PointF(gradient.FX, gradient.FY);

			PointF topLeftPoint = new PointF(gradient.CX - gradient.R, gradient.CY - gradient.R);
			PointF bottomRightPoint = new PointF(gradient.CX + gradient.R, gradient.CY + gradient.R);
			RectangleF gradientPath = RectangleF.FromLTRB(topLeftPoint.X, topLeftPoint.Y, bottomRightPoint.X, bottomRightPoint.Y);
			GraphicsPath gradPath = new GraphicsPath();
			gradPath.AddEllipse(gradientPath);

			PointF[] points = { focus };
			gradientMatrix.TransformPoints(points);

			focus = points[0];

			gradPath.Transform(gradientMatrix);
			gradientMatrix.Dispose();
			gradientMatrix = null;

			//check if it's necessary apply scale
			RectangleF gradRect = gradPath.GetBounds();
			float scale = GdiHelper.GetBoundingPathCoef(gradPath, elementRect);

			{
				Matrix scaleMatrix = new Matrix();
				scaleMatrix.Translate((-gradRect.Width / 2 - gradRect.X) * (scale - 1), (-gradRect.Height / 2 - gradRect.Y) * (scale - 1));
				scaleMatrix.Scale(scale, scale);
				gradPath.Transform(scaleMatrix);
				scaleMatrix.Dispose();
				scaleMatrix = null;
			}

			RectangleF bounds = gradPath.GetBounds();

			switch (gradient.SpreadMethod)
			{
				case "reflect":
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "reflectUS");					
					break;
				case "repeat":
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "repeat");
					break;
				default:
					blend = TransformRadialBlend(blend, gradRect, bounds, elementRect, "pad");
					break;
			}

			PathGradientBrush brush = new PathGradientBrush(gradPath);

			brush.CenterPoint = focus;

			brush.CenterColor = gradient.GradientColors[0];

			int length = 0;
			if (gradient.GradientColors.Length > 10)
				length = 10;
			else
				length = gradient.GradientColors.Length;

			Color[] surroundColors = new Color[length];

			Array.Copy(gradient.GradientColors, surroundColors, length);

			brush.SurroundColors = surroundColors;

			brush.InterpolationColors = blend;

			return brush;
		}

		/// <summary>
		/// Turns stop offsets measured against the ellipse's radius before scaling (gradientRect)
		/// into fractions of the radius after scaling (boundRect). Both radii run from the centre
		/// down to the bottom edge, so only the heights matter. Results go into a SortedList keyed
		/// by position, where the first color for a key wins, and every mode ensures that keys 0
		/// and 1 exist.
		/// </summary>
		private ColorBlend TransformRadialBlend(ColorBlend blend, RectangleF gradientRect, RectangleF boundRect, RectangleF elementRect, string spread)
		{
			ColorBlend newBlend = new ColorBlend();

			System.Collections.SortedList list = new System.Collections.SortedList();

			// These are copies because the reflect branch reverses both arrays in place.
			float[] positions = (float[])blend.Positions.Clone();
			Color[] colors = (Color[])blend.Colors.Clone();

			float gX = gradientRect.X;
			float gY = gradientRect.Y;
			float gHeight = gradientRect.Height;
			float gWidth = gradientRect.Width;
			PointF gC = new PointF(gX + gWidth / 2, gY + gHeight / 2);
			PointF gCEnd = new PointF(gX + gWidth / 2, gY + gHeight);

			float bX = boundRect.X;
			float bY = boundRect.Y;
			float bHeight = boundRect.Height;
			float bWidth = boundRect.Width;
			PointF bC = new PointF(bX + bWidth / 2, bY + bHeight / 2);
			PointF bCEnd = new PointF(bX + bWidth / 2, bY + bHeight);

			PointF[] gLinePoints = new PointF[] { gC, gCEnd };
			PointF[] bLinePoints = new PointF[] { bC, bCEnd };

			float bLength = (float)GdiHelper.GetDistance(bLinePoints[0], bLinePoints[1]);
			float gLength = (float)GdiHelper.GetDistance(gLinePoints[0], gLinePoints[1]);
			// The ratio of the scaled radius to the unscaled one, e.g. 100 / 50 = 2.
			float still = bLength / gLength;

			if (spread == "repeat")
			{
				// Runs ceil(still) times, e.g. 3 times for 2.5. Copy i starts gLength*i + i below
				// the centre, one extra unit per copy.
				for (int i = 0; i < (float)still; i++)
				{
					PointF[] tempPoints = new PointF[2];
					tempPoints[0] = new PointF(gLinePoints[0].X, gLinePoints[0].Y + gLength * i + i);
					for (int j = 0; j < positions.Length; j++)
					{
						// Example with gLength 50, bLength 100 and stops 0 and 1: copy 0 gives 0
						// and 0.5, and copy 1 starts at 51, giving 0.51 and then 1.01, which lies
						// past the edge.
						PointF tempPoint = new PointF(tempPoints[0].X, tempPoints[0].Y + gHeight / 2 * positions[j]);

						double distance = GdiHelper.GetDistance(bLinePoints[0], tempPoint);
						double newPosition = distance / bLength;

						if (newPosition >= 0 && newPosition <= 1)
						{
							if (!list.ContainsKey((Convert.ToSingle(newPosition))))
								list.Add(Convert.ToSingle(newPosition), colors[j]);
						}

						// Every position past the outer edge collapses onto 1, and only the first
						// such color is kept.
						if (newPosition > 1)
						{
							if (!list.ContainsKey(1.0f))
								list.Add(1.0f, colors[j]);
						}
					}
				}
				if (!list.ContainsKey(0.0f))
					list.Add(0.0f, colors[0]);
				if (!list.ContainsKey(1.0f))
					list.Add(1.0f, colors[colors.Length - 1]);
			}
			// Builds one mirrored period: the stops forward, then backward without repeating
			// either end, so n stops give 2n-2 entries, except that 2 stops give 3.
			if (spread == "reflectUS")
			{
				int colorLength = 0;
				if (positions.Length == 2)
					colorLength = 3;
				else
					colorLength = positions.Length + (positions.Length - 2);
				float[] newPositions = new float[colorLength];
				Color[] newColors = new Color[colorLength];
				float[] doubleArr = new float[colorLength];

				// Example: 0, 0.5, 1 becomes 0, 0.5, 1, 0.5. With two stops nothing comes from the
				// reversal and the third slot stays 0, so 0, 1 becomes 0, 1, 0.
				Array.Copy(positions, 0, doubleArr, 0, positions.Length);
				Array.Reverse(positions);
				Array.Copy(positions, 1, doubleArr, positions.Length, positions.Length - 2);

				float[] positionDifference = new float[colorLength - 1];
				for (int k = 0; k < colorLength - 1; k++)
				{
					// The absolute step between neighbours; the factor 10 is undone by the
					// division by 10 below.
					positionDifference[k] = Convert.ToSingle(Math.Abs(doubleArr[k + 1] - doubleArr[k]) * 10);
				}

				newPositions[0] = 0f;
				for (int l = 1; l < doubleArr.Length; l++)
				{
					// A running sum of the steps: 0, 0.5, 1, 0.5 yields 0, 0.5, 1, 1.5, and 0, 1,
					// 0 yields 0, 1, 2.
					newPositions[l] = newPositions[l - 1] + positionDifference[l - 1] / 10;
				}

				// Colors follow the same mirror: c0, c1, c2 becomes c0, c1, c2, c1. The reversal
				// happens in place, so from here on colors[0] is the last original stop.
				Array.Copy(colors, 0, newColors, 0, colors.Length);
				Array.Reverse(colors);
				Array.Copy(colors, 1, newColors, colors.Length, colorLength - colors.Length);

				// One period spans gLength times the last mirrored position, and only whole
				// periods are placed. Example: 50 * 2 = 100, and with bLength 200 still is 2.
				gLength *= newPositions[newPositions.Length - 1];
				still = Convert.ToSingle(Math.Floor(bLength / gLength));
				int distanceMultiplier = 0;

				for (int i = 0; i < still; i++)
				{
					PointF[] tempPoints = new PointF[2];
					// tempPoints[0] is still (0, 0) here, so this is simply gHeight/2 *
					// (newPositions[1] - newPositions[0]).
					float tempDistance = (float)GdiHelper.GetDistance(new PointF(tempPoints[0].X, tempPoints[0].Y + gHeight / 2 * newPositions[0]),
																new PointF(tempPoints[0].X, tempPoints[0].Y + gHeight / 2 * newPositions[1]));
					// Period k starts gLength*k + k*tempDistance*newPositions[1] below the centre.
					// Example (half-height 50, stops 0 and 1, bLength 200): period 0 gives 0, 0.25
					// and 0.5, and period 1 starts at 150 and gives 0.75, 1.0 and 1.25.
					tempPoints[0] = new PointF(gLinePoints[0].X, gLinePoints[0].Y + gLength * distanceMultiplier + distanceMultiplier * tempDistance * newPositions[1]);
					distanceMultiplier += 1;
					for (int j = 0; j < newPositions.Length; j++)
					{
						PointF tempPoint = new PointF(tempPoints[0].X, tempPoints[0].Y + gHeight / 2 * newPositions[j]);

						double distance = GdiHelper.GetDistance(bLinePoints[0], tempPoint);
						// Rounded to 4 decimals, so nearly equal positions from neighbouring
						// periods share a key.
						double newPosition = Math.Round(distance / bLength, 4);

						if (newPosition >= 0 && newPosition <= 1)
						{
							if (!list.ContainsKey(Convert.ToSingle(newPosition)))
								list.Add(Convert.ToSingle(newPosition), newColors[j]);
						}

						if (newPosition > 1)
						{
							if (!list.ContainsKey(1.0f))
								list.Add(1.0f, newColors[j]);
						}
					}
				}
				// Because colors was reversed, key 0 defaults to the last original stop and key 1
				// to the first.
				if (!list.ContainsKey(0.0f))
					list.Add(0.0f, colors[0]);
				if (!list.ContainsKey(1.0f))
					list.Add(1.0f, colors[colors.Length - 1]);
			}
			// Each stop is mapped once, and stops that land past the edge are dropped. Example
			// with still 2 and stops 0 and 1: the positions are 0 and 0.5.
			if (spread == "pad")
			{
				for (int j = 0; j < positions.Length; j++)
				{
					PointF tempPoint = new PointF(gLinePoints[0].X, gLinePoints[0].Y + gHeight / 2 * positions[j]);

					double distance = GdiHelper.GetDistance(bLinePoints[0], tempPoint);
					double newPosition = distance / bLength;

					if (newPosition >= 0 && newPosition <= 1)
					{
						if (!list.ContainsKey(Convert.ToSingle(newPosition)))
							list.Add(Convert.ToSingle(newPosition), colors[j]);
					}
				}
				if (!list.ContainsKey(0.0f))
					list.Add(0.0f, colors[0]);
				// The outer band up to 1 takes the color of the furthest stop placed, which is the
				// list's last entry.
				if (!list.ContainsKey(1.0f))
					list.Add(1.0f, list.GetByIndex(list.Count - 1));
			}

			float[] getPositions = new float[list.Count];
			Color[] getColors = new Color[list.Count];
			int x = 0;
			// SortedList enumerates in ascending key order, so the arrays come out sorted.
			foreach (System.Collections.DictionaryEntry element in list)
			{
				getPositions[x] = (float)element.Key;
				getColors[x] = (Color)element.Value;
				++x;
			}

			newBlend.Positions = getPositions;
			newBlend.Colors = getColors;

			return newBlend;
		}

		/// <summary>
		/// The same opacity handling and unit dispatch as the radial builder, producing a
		/// LinearGradientBrush.
		/// </summary>
		public LinearGradientBrush GetLinearGradientBrush(SvgElement element, SvgLinearGradient gradient)
		{
			ColorBlend blend = null;

			blend = new ColorBlend();

			float opacity = element.Opacity != 1 ? element.Opacity : element.FillOpacity;

			// if opacity is setted set alpha channel   
			if (opacity != 1)
			{
				Color[] colors = new Color[gradient.GradientColors.Length];

				for (int i = 0; i < gradient.GradientColors.Length; i++)
				{
					Color color = Color.FromArgb((int)(opacity * gradient.GradientColors[i].A), gradient.GradientColors[i]);
					colors[i] = color;
				}

				blend.Colors = colors;
			}
			else
				blend.Colors = gradient.GradientColors;

			blend.Positions = gradient.GradientOffsets;

			if (gradient.GradientUnits == "userSpaceOnUse")
				return GetLinearGradientBrushUS(gradient, blend, element);
			else
				return GetLinearGradientBrushOB(gradient, blend, element);
		}

		/// <summary>
		/// The vector (X1, Y1) to (X2, Y2) is in bounding-box fractions and passes through the
		/// gradient transform, then the box mapping, then the element transform.
		/// </summary>
		public LinearGradientBrush GetLinearGradientBrushOB(SvgLinearGradient gradient, ColorBlend blend, SvgElement element)
		{
			RectangleF elementRect = element.GetBounds();
			// Despite their names, width and height hold Right and Bottom; the box matrix
			// subtracts Left and Top from them.
			float deltaX = elementRect.Left;
			float width = elementRect.Right;
			float deltaY = elementRect.Top;
			float height = elementRect.Bottom;

			// A zero-width or zero-height box would give a zero scale; that axis falls back to
			// offset 0 and scale 1.
			if (Math.Abs(width - deltaX) < float.Epsilon)
			{
				deltaX = 0;
				width = 1;
			}
			if (Math.Abs(height - deltaY) < float.Epsilon)
			{
				deltaY = 0;
				height = 1;
			}

			//apply transform of gradient and element
			Matrix boundMatrix = new Matrix((width - deltaX), 0, 0, (height - deltaY), deltaX, deltaY);
			Matrix gradientMatrix = TransformParser.GetTransform(gradient, true, false);

			gradientMatrix.Multiply(boundMatrix, MatrixOrder.Append);
			
			// get gradient's coordinates
			float x1 = (float)Math.Round(gradient.X1, 5, MidpointRounding.AwayFromZero);
			float y1 = (float)Math.Round(gradient.Y1, 5, MidpointRounding.AwayFromZero);
			float x2 = (float)Math.Round(gradient.X2, 5, MidpointRounding.AwayFromZero);
            float y2 = (float)Math.Round(gradient.Y2, 5, MidpointRounding.AwayFromZero);

			// A zero-length vector yields a brush of a single color, the last stop.
			if (Math.Abs(x1-x2) < float.Epsilon && Math.Abs(y1-y2) < float.Epsilon)
			{
				return new LinearGradientBrush(new PointF(0,0), new PointF(1,1), blend.Colors[blend.Colors.Length-1], blend.Colors[blend.Colors.Length - 1]);
			}
			
			//create gradient brush
			LinearGradientBrush brush = new LinearGradientBrush(new PointF(x1, y1), new PointF(x2, y2), gradient.GradientColors[0], gradient.GradientColors[1]);

			//apply transform to gradient
			Matrix matrix = brush.Transform;

			matrix.Multiply(gradientMatrix, MatrixOrder.Append);

			brush.Transform = matrix;
			matrix.Dispose();
			matrix = null;

			// For reflect and repeat the vector's own length is one period, and the blend is used
			// unchanged, so the offsets must already start at 0 and end at 1, as
			// InterpolationColors requires.
			switch (gradient.SpreadMethod)
			{
				case "reflect":
					// TileFlipX is used for reflect.
					brush.WrapMode = WrapMode.TileFlipX;					
					break;
				case "repeat":
					brush.WrapMode = WrapMode.Tile;
					break;
				// Pad is emulated: Tile is set, and the vector is stretched across the region with
				// the end colors held over the added lengths.
				default: // gradient.SpreadMethod.Equals("pad") or other
					brush.WrapMode = WrapMode.Tile;
					// get angle
					float r = 0f, a = 0f;
					GdiHelper.CartesianToPolar(new PointF(x1, y1), new PointF(x2, y2), ref r, ref a);
					// The length is rounded to a whole number (Math.Round rounds 2.5 to 2), and
					// the end point is rebuilt from it, so x2 and y2 may move.
					r = (float)System.Math.Round(r);

					// find new point
					PointF point2 = PointF.Empty;
					GdiHelper.PolarToCartesian(new PointF(x1, y1), r, a, ref point2);
					x2 = point2.X;
					y2 = point2.Y;

					// find bounds' rectangle
					RectangleF r1 = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					if (r1.Width < 0)
					{
						r1.X += r1.Width;
						r1.Width = -r1.Width;
					}
					if (r1.Height < 0)
					{
						r1.Y += r1.Height;
						r1.Height = -r1.Height;
					}

					// union with unit bound
					RectangleF r2 = new RectangleF(0, 0, 1, 1);

					// Union with the unit square, then Inflate by the height horizontally and by
					// the width vertically. Example: a union of 0,0 to 1,1 grows to -1,-1 to 2,2.
					RectangleF r3 = RectangleF.Union(r1, r2);
					r3.Inflate(r3.Height, r3.Width);

					// add end points
					PointF[] newPoints = new PointF[]{
														new PointF(r3.Left,  r3.Top),
														new PointF(r3.Right, r3.Top),
														new PointF(r3.Right, r3.Bottom),
														new PointF(r3.Left   ,r3.Bottom)
													};

					PointF p1 = new PointF(x1, y1);
					PointF p2 = new PointF(x2, y2);

					PointF[] intersectPoints = new PointF[newPoints.Length];

					for (int i = 0; i < intersectPoints.Length; i++)
						intersectPoints[i] = GdiHelper.LineIntersect(newPoints[i], newPoints[(i + 1) % newPoints.Length], p1, p2);

					List<PointF> newList = new List<PointF>(intersectPoints);

					// If the first two intersections share X, they are sorted by Y, otherwise by
					// X; the middle two become the new ends.
					if (intersectPoints[0].X == intersectPoints[1].X)
					{
						newList.Sort(
							delegate(PointF a1, PointF b)
							{
								return a1.Y.CompareTo(b.Y);
							}
						);
					}
					else
					{
						newList.Sort(
							delegate(PointF a1, PointF b)
							{
								return a1.X.CompareTo(b.X);
							}
						);
					}

					PointF np1 = newList[1];
					PointF np2 = newList[2];

					// An intersection whose X is float.MinValue sorts first, so the pair shifts by
					// one to skip it.
					if (np1.X == float.MinValue)
					{
						np1 = newList[2];
						np2 = newList[3];
					}

					// Swaps the new ends so that np1 to np2 runs in the same direction as p1 to p2
					// on each axis.
					if (p1.X > p2.X)
					{
						if (np1.X < np2.X)
						{
							PointF t = np2;
							np2 = np1;
							np1 = t;
						}
					}

					if (p1.Y > p2.Y)
					{
						if (np1.Y < np2.Y)
						{
							PointF t = np2;
							np2 = np1;
							np1 = t;
						}
					}

					// change gradient propeties
					float d1 = (float)GdiHelper.GetDistance(np1, p1);
					// d1 is the length added before the start, d2 is the original vector, and d3
					// is the length added after the end.
					float d2 = (float)GdiHelper.GetDistance(p1, p2);
					float d3 = (float)GdiHelper.GetDistance(p2, np2);

					// new distance
					float newDistance = d1 + d2 + d3;

					// new colors intepolation
					ColorBlend newBlend = new ColorBlend();
					// One extra stop at each end, repeating the first and last colors at positions
					// 0 and 1.
					newBlend.Colors = new Color[blend.Colors.Length + 2];

					for (int i = 0; i < blend.Colors.Length; i++)
						newBlend.Colors[i + 1] = blend.Colors[i];

					newBlend.Colors[0] = blend.Colors[0];
					newBlend.Colors[newBlend.Colors.Length - 1] = blend.Colors[blend.Colors.Length - 1];

					// new positions
					newBlend.Positions = new float[blend.Positions.Length + 2];
					newBlend.Positions[0] = 0;
					newBlend.Positions[newBlend.Positions.Length - 1] = 1;

					// Each offset moves into the longer vector as (offset*d2 + d1) / total.
					// Example: d1 2, d2 1, d3 2 put offsets 0 and 1 at 0.4 and 0.6.
					for (int i = 0; i < blend.Positions.Length; i++)
						newBlend.Positions[i + 1] = (blend.Positions[i] * d2 + d1) / newDistance;

					//create gradient brush
					brush = new LinearGradientBrush(np1, np2, Color.Empty, Color.Empty);

					//apply transform to gradient
					matrix = brush.Transform;

					matrix.Multiply(gradientMatrix, MatrixOrder.Append);

					brush.Transform = matrix;
					matrix.Dispose();
					matrix = null;

					blend = newBlend;
					break;
			}

			//apply transform of element
			Matrix bMatrix = brush.Transform;
			// The element transform goes last, after the gradient and box transforms.
			Matrix elementMatrix = TransformParser.GetTransform(element, true, false);
			bMatrix.Multiply(elementMatrix, MatrixOrder.Append);
			brush.Transform = bMatrix;
			bMatrix.Dispose();
			bMatrix = null;

			//color interpolation
			brush.InterpolationColors = blend;
			return brush;
		}

		/// <summary>
		/// Like the bounding-box variant, but the coordinates are in user space: there is no box
		/// mapping, and the pad extension unions the vector with the element's bounds instead of
		/// the unit square.
		/// </summary>
		public LinearGradientBrush GetLinearGradientBrushUS(SvgLinearGradient gradient, ColorBlend blend, SvgElement element)
		{
			RectangleF elementRect = element.GetBounds();
			float deltaX = elementRect.Left;
			float width = elementRect.Right;
			float deltaY = elementRect.Top;
			float height = elementRect.Bottom;

			//apply transform of gradient and element
			Matrix gradientMatrix = TransformParser.GetTransform(gradient, true, false);

			float x1 = (float)Math.Round(gradient.X1, 5, MidpointRounding.AwayFromZero);
			float y1 = (float)Math.Round(gradient.Y1, 5, MidpointRounding.AwayFromZero);
			float x2 = (float)Math.Round(gradient.X2, 5, MidpointRounding.AwayFromZero);
            float y2 = (float)Math.Round(gradient.Y2, 5, MidpointRounding.AwayFromZero);

			if (Math.Abs(x1 - x2) < float.Epsilon && Math.Abs(y1 - y2) < float.Epsilon)
			{
				return new LinearGradientBrush(new PointF(0, 0), new PointF(1, 1), blend.Colors[blend.Colors.Length - 1], blend.Colors[blend.Colors.Length - 1]);
			}
			
			//create gradient brush		
			LinearGradientBrush brush = new LinearGradientBrush(new PointF(x1, y1), new PointF(x2, y2), gradient.GradientColors[0], gradient.GradientColors[1]);

			//apply transform to gradient
			Matrix matrix = brush.Transform;

			matrix.Multiply(gradientMatrix, MatrixOrder.Append);

			brush.Transform = matrix;
			matrix.Dispose();
			matrix = null;

			switch (gradient.SpreadMethod)
			{
				case "reflect":
					brush.WrapMode = WrapMode.TileFlipX;
					break;
				case "repeat":
					brush.WrapMode = WrapMode.Tile;
					break;
				default: // gradient.SpreadMethod.Equals("pad") or other
					brush.WrapMode = WrapMode.Tile;

					// get angle
					float r = 0f, a = 0f;
					GdiHelper.CartesianToPolar(new PointF(x1, y1), new PointF(x2, y2), ref r, ref a);
					r = (float)System.Math.Round(r);

					// find new point
					PointF point2 = PointF.Empty;
					GdiHelper.PolarToCartesian(new PointF(x1, y1), r, a, ref point2);
					x2 = point2.X;
					y2 = point2.Y;

					// find bounds' rectangle
					RectangleF r1 = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					if (r1.Width < 0)
					{
						r1.X += r1.Width;
						r1.Width = -r1.Width;
					}
					if (r1.Height < 0)
					{
						r1.Y += r1.Height;
						r1.Height = -r1.Height;
					}

					// union with element bound
					RectangleF r2 =  RectangleF.Union(r1, elementRect);
					// Each side grows by the other dimension: a 100 by 40 union grows by 40 left
					// and right, and by 100 top and bottom.
					r2.Inflate(r2.Height, r2.Width);

					// add end points
					PointF[] newPoints = new PointF[]{
														new PointF(r2.Left,  r2.Top),
														new PointF(r2.Right, r2.Top),
														new PointF(r2.Right, r2.Bottom),
														new PointF(r2.Left   ,r2.Bottom)
													};

					PointF[] intersectPoints = new PointF[0];

					PointF p1 = new PointF(x1, y1);
					PointF p2 = new PointF(x2, y2);

					intersectPoints = new PointF[newPoints.Length];

					for (int i = 0; i < intersectPoints.Length; i++)
						intersectPoints[i] = GdiHelper.LineIntersect(newPoints[i], newPoints[(i + 1) % newPoints.Length], p1, p2);

					List<PointF> newList = new List<PointF>(intersectPoints);

					if (intersectPoints[0].X == intersectPoints[1].X)
					{
						newList.Sort(
							delegate(PointF a1, PointF b)
							{
								return a1.Y.CompareTo(b.Y);
							}
						);
					}
					else
					{
						newList.Sort(
							delegate(PointF a1, PointF b)
							{
								return a1.X.CompareTo(b.X);
							}
						);
					}

					PointF np1 = newList[1];
					PointF np2 = newList[2];

					if (np1.X == float.MinValue)
					{
						np1 = newList[2];
						np2 = newList[3];
					}


					if (p1.X > p2.X)
					{
						if (np1.X < np2.X)
						{
							PointF t = np2;
							np2 = np1;
							np1 = t;
						}
					}

					if (p1.Y > p2.Y)
					{
						if (np1.Y < np2.Y)
						{
							PointF t = np2;
							np2 = np1;
							np1 = t;
						}
					}

					// change gradient propeties
					float d1 = (float)GdiHelper.GetDistance(np1, p1);
					float d2 = (float)GdiHelper.GetDistance(p1, p2);
					float d3 = (float)GdiHelper.GetDistance(p2, np2);

					// new distance
					float newDistance = d1 + d2 + d3;

					// new colors intepolation
					ColorBlend newBlend = new ColorBlend();
					newBlend.Colors = new Color[blend.Colors.Length + 2];

					for (int i = 0; i < blend.Colors.Length; i++)
						newBlend.Colors[i + 1] = blend.Colors[i];

					newBlend.Colors[0] = blend.Colors[0];
					newBlend.Colors[newBlend.Colors.Length - 1] = blend.Colors[blend.Colors.Length - 1];

					// new positions
					newBlend.Positions = new float[blend.Positions.Length + 2];
					newBlend.Positions[0] = 0;
					newBlend.Positions[newBlend.Positions.Length - 1] = 1;

					for (int i = 0; i < blend.Positions.Length; i++)
						newBlend.Positions[i + 1] = (blend.Positions[i] * d2 + d1) / newDistance;

					//create gradient brush
					brush = new LinearGradientBrush(np1, np2, Color.Empty, Color.Empty);

					//apply transform to gradient
					matrix = brush.Transform;

					matrix.Multiply(gradientMatrix, MatrixOrder.Append);

					brush.Transform = matrix;
					matrix.Dispose();
					matrix = null;

					blend = newBlend;
					break;
			}

			//apply transform to element
			Matrix bMatrix = brush.Transform;

			// Here gradientMatrix holds only the gradient's own transform, and the element
			// transform is applied after it.
			Matrix elementMatrix = TransformParser.GetTransform(element, true, false);
			bMatrix.Multiply(elementMatrix, MatrixOrder.Append);

			brush.Transform = bMatrix;
			bMatrix.Dispose();
			bMatrix = null;

			//color interpolation
			brush.InterpolationColors = blend;
			return brush;
		}

		/// <summary>
		/// Any PatternUnits other than exactly "userSpaceOnUse" uses the bounding-box variant.
		/// </summary>
		public TextureBrush GetPatternBrush(SvgElement element, SvgPattern pattern)
		{
			if (pattern.PatternUnits == "userSpaceOnUse")
				return GetPatternBrushUS(pattern, element);
			else
				return GetPatternBrushOB(pattern, element);
		}

		/// <summary>
		/// Renders the pattern content once into a tile bitmap and wraps that tile in a
		/// TextureBrush, offset by X and Y, then the element transform, then the pattern transform.
		/// </summary>
		public TextureBrush GetPatternBrushUS(SvgPattern pattern, SvgElement element)
		{
			pattern.CopyElementsFromXLink();
			RectangleF bounds = element.GetBounds();

			float width = pattern.Width;
			float height = pattern.Height;

			// The size is truncated to whole pixels, e.g. 10.7 gives 10; anything below 1 becomes
			// 0, which Bitmap rejects with ArgumentException.
			Bitmap buffer = new Bitmap((int)width, (int)height);
			Graphics dc = Graphics.FromImage(buffer);

			Obvebex.MindFusion.Drawing.IGraphics gfx = new Obvebex.MindFusion.Drawing.GdiGraphics(dc);
			gfx.SmoothingMode = SmoothingMode.AntiAlias;

			RectangleF viewBox = pattern.ViewBox;
            if (!viewBox.IsEmpty)
            {
                Matrix vbTransform = new Matrix();
                // Both calls prepend, so points are shifted by the viewBox origin before scaling.
                // Example: viewBox 5,5,20,20 on a 10 by 10 pattern scales by 0.5, taking (5,5) to
                // (0,0) and (25,25) to (10,10).
                float scaleX = pattern.Width / viewBox.Width;
                float scaleY = pattern.Height / viewBox.Height;
                vbTransform.Scale(scaleX, scaleY);
                vbTransform.Translate(-viewBox.X, -viewBox.Y);

                gfx.MultiplyTransform(vbTransform, MatrixOrder.Prepend);
            }

			// Children go through the same DrawElement path as the document, with its fill and
			// stroke rules.
			for (int i = 0, len = pattern.Elements.Count; i < len; i++)
			{
				DrawPatternElement(pattern, pattern.Elements[i], bounds, gfx);
			}
			gfx.Dispose();
						
			TextureBrush brush = new TextureBrush(buffer);

			brush.TranslateTransform(pattern.X, pattern.Y);

			Matrix bTransform = brush.Transform;
			Matrix eTransform = TransformParser.GetTransform(element, true, false);
			bTransform.Multiply(eTransform, MatrixOrder.Append);
			brush.Transform = bTransform;
			bTransform.Dispose();

			Matrix pTransform = TransformParser.GetTransform(pattern, true, false);
			brush.MultiplyTransform(pTransform, MatrixOrder.Append);

			return brush;
		}

		/// <summary>
		/// Size and position are fractions of the element's bounds, and there is no viewBox mapping
		/// here. The pattern transform is appended before the element transform, the reverse of the
		/// user-space order.
		/// </summary>
		public TextureBrush GetPatternBrushOB(SvgPattern pattern, SvgElement element)
		{
			pattern.CopyElementsFromXLink();
			RectangleF bounds = element.GetBounds();
			
			// Example: Width 0.25 on a 200-wide element gives a 50-pixel tile.
			float width = pattern.Width * bounds.Width;
			float height = pattern.Height * bounds.Height;

			Bitmap buffer = new Bitmap((int)width, (int)height);
			Graphics dc = Graphics.FromImage(buffer);

			Obvebex.MindFusion.Drawing.IGraphics gfx = new Obvebex.MindFusion.Drawing.GdiGraphics(dc);
			gfx.SmoothingMode = SmoothingMode.AntiAlias;

			for (int i = 0, len = pattern.Elements.Count; i < len; i++)
			{
				DrawPatternElement(pattern, pattern.Elements[i], bounds, gfx);
			}
			gfx.Dispose();

			TextureBrush brush = new TextureBrush(buffer);
			// The tile origin is the bounds' corner plus the scaled pattern offset: X 10, Width
			// 200 and pattern X 0.1 give 30.
			brush.TranslateTransform(bounds.X + bounds.Width * pattern.X, bounds.Y + bounds.Height * pattern.Y);
			Matrix pTransform = TransformParser.GetTransform(pattern, true, false);
			brush.MultiplyTransform(pTransform, MatrixOrder.Append);

			Matrix bTransform = brush.Transform;
			Matrix eTransform = TransformParser.GetTransform(element, true, false);
			bTransform.Multiply(eTransform, MatrixOrder.Append);
			brush.Transform = bTransform;
			bTransform.Dispose();

			return brush;
		}

		/// <summary>
		/// Recurses into containers. For a leaf with objectBoundingBox content and no viewBox, the
		/// element's own path is scaled about the origin by the bounds' size, so 200 by 100 turns
		/// (0.5, 0.5) into (100, 50).
		/// </summary>
		private void DrawPatternElement(SvgPattern pattern, SvgElement element, RectangleF bounds, Obvebex.MindFusion.Drawing.IGraphics graphics)
		{
			if (element is SvgContainer)
			{
				for (int i = 0, len = ((SvgContainer)element).Elements.Count; i < len; i++)
				{
					DrawPatternElement(pattern, ((SvgContainer)element).Elements[i], bounds, graphics);
				}
			}
			else
			{
				// An untransformed copy, because the scaling below changes element.Path in place.
				GraphicsPath path = (GraphicsPath)element.Path.Clone();

				if (pattern.PatternContentUnits == "objectBoundingBox" && pattern.ViewBox.IsEmpty)
				{
					element.Path.Transform(new Matrix(bounds.Width, 0, 0, bounds.Height, 0, 0));
				}

				DrawElement(graphics, element);

				// Restores the copy, so the element's geometry is unchanged for the next tile and
				// for the document's own drawing.
				element.Path = path;
			}
		}
	}
}
