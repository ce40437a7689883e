/*
 * Lays out and paints SVG text in two passes over the span tree built by SvgText. PreDrawText
 * measures each PositionedText run, decides where it starts, and turns it into glyph outlines,
 * decoration rectangles and bounds stored on the run; runs on a path go to
 * SvgHelper.DrawTextOnPath instead. DrawText only strokes and fills what the first pass stored, in
 * span order. The pen position, accumulated dx/dy and current transform carry from one element to
 * the next, so PreDrawText must see elements in document order and run before DrawText.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Helperclass for more complex text operations
	/// </summary>
	internal class TextHelper
	{
		/// <summary>
		/// Point on the current text path where the next run starts; empty until a path-bearing
		/// element is seen, then replaced by each DrawTextOnPath result.
		/// </summary>
		private PointF currentTextPathPosition;
		/// <summary>
		/// Top-left pen position for the next straight run; each run moves it right by its measured
		/// width.
		/// </summary>
		private PointF currentTextPosition;
		/// <summary>
		/// Elements already laid out; PreDrawText returns at once for them, so a repeat call adds
		/// no duplicate outlines.
		/// </summary>
		private ArrayList textElements;
		/// <summary>
		/// Vertical step for elements without x or y: full font height at top level, else container
		/// font height minus span font height.
		/// </summary>
		private float dy;
		/// <summary>
		/// Last non-identity transform seen, applied to the outlines of later runs.
		/// </summary>
		private Matrix elementTransform;
		/// <summary>
		/// Sums of every element's dx and dy; nothing shown resets them, so offsets add up across
		/// all elements this instance lays out.
		/// </summary>
		private float ldx = 0;
		private float ldy = 0;

		public TextHelper(Svg svg)
		{
			textElements = new ArrayList();
			currentTextPathPosition = PointF.Empty;
			currentTextPosition = PointF.Empty;
			elementTransform = new Matrix();
			ldx = 0;
			ldy = 0;
		}

		internal void PreDrawText(IGraphics graphics, SvgElement element)
		{
			SvgText svgText = element as SvgText;

			if (textElements.Contains(svgText))
				return;

			// An element without spans is skipped before its dx and dy are added.
			if (svgText.SpanElements.Count == 0)
				return;

			ldx = ldx + svgText.DX;
			ldy = ldy + svgText.DY;

			if (svgText.TextContainer == null)
				dy = svgText.Font.Height;
			else
				dy = svgText.TextContainer.Font.Height - svgText.Font.Height;

			// An explicit x or y restarts the pen at (X, Y minus font size), since SVG y marks the
			// baseline while GDI+ places strings by their top; y 50 with size 12 gives pen Y 38.
			// Otherwise the pen keeps its X and moves up by dy.
			if (svgText.Attributes["x"] != null || svgText.Attributes["y"] != null)
				currentTextPosition = new PointF(svgText.X, svgText.Y - svgText.Font.Size);
			else
				currentTextPosition = new PointF(currentTextPosition.X, currentTextPosition.Y - dy);

			if (svgText.Path != null && svgText.Path.PointCount > 0 && currentTextPathPosition.IsEmpty)
				currentTextPathPosition = svgText.Path.PathPoints[0];

			// Only a non-identity transform replaces the stored one, so elements without a
			// transform keep the previous one.
			Matrix elementTransform = TransformParser.GetTransform(element, true, false);
			if (!elementTransform.IsIdentity)
				this.elementTransform = elementTransform;

			textElements.Add(svgText);

			foreach (object spanElement in svgText.SpanElements)
			{
				if (spanElement is PositionedText)
				{
					PositionedText posElement = (PositionedText)spanElement;
					String text = posElement.Text;
					// MeasureString gives a layout box, and the whole-text character range
					// measured inside it gives the advance size as the range's right and bottom
					// edges, X plus Width and Y plus Height.
					SizeF size = graphics.MeasureString(text, svgText.Font);
					StringFormat strF = new StringFormat(StringFormat.GenericDefault);
					CharacterRange[] cr = { new CharacterRange(0, text.Length) };

					strF.SetMeasurableCharacterRanges(cr);

					RectangleF stringRect = new RectangleF(0, 0, size.Width, size.Height);
					RectangleF[] resultRect = graphics.MeasureCharacterRanges(text, svgText.Font, stringRect, strF);
					SizeF countedStringSize = new SizeF(0, 0);
					if (resultRect.Length != 0)
						countedStringSize = new SizeF(resultRect[0].Width + resultRect[0].X, resultRect[0].Height + resultRect[0].Y);

					if (!posElement.SizeIsSet)
						posElement.Size = countedStringSize;

					GraphicsPath path = new GraphicsPath();
					float leftIndent = 0.0f;
					bool textIsPositioned = false;
					bool textPositionIsReset = false;

					// The first character's X offset within its range becomes the run's indent.
					CharacterRange[] cr2 = { new CharacterRange(0, 1) };
					strF.SetMeasurableCharacterRanges(cr2);
					RectangleF stringRect1 = new RectangleF(0, 0, size.Width, size.Height);
					RectangleF[] resultRect1 = graphics.MeasureCharacterRanges(text, svgText.Font, stringRect1, strF);
					leftIndent = resultRect1[0].X;
					if (!posElement.IndentIsSet)
						posElement.Indent = leftIndent;

					PointF resetPosition = currentTextPosition;
					SvgText topTextElement = SvgHelper.GetTopTextContainer(svgText);

					// Runs that begin something, such as a per-character copy after the first, the
					// first run of an element with x, or the first span of its container or
					// topmost text, are pulled left by the indent; others are pushed right by it.
					// A lone space that would be pulled left stays at the pen.
					if ((svgText.Multiplied || (svgText.Attributes["x"] != null && spanElement == svgText.SpanElements[0])) ||
						svgText.TextContainer != null && svgText.TextContainer.SpanElements[0] == svgText || topTextElement != svgText && topTextElement.SpanElements[0] == svgText)
						textPositionIsReset = true;
					else
						textIsPositioned = true;

					if (text == " ")
						textPositionIsReset = false;
					if (textPositionIsReset)
						resetPosition = new PointF(currentTextPosition.X - leftIndent, currentTextPosition.Y);
					if (textIsPositioned)
						resetPosition = new PointF(currentTextPosition.X + leftIndent, currentTextPosition.Y);

					if (svgText.Path != null)
					{
						// Once the path start has moved off the path's first point, two leading
						// spaces leave a gap after the previous run.
						if (svgText.Path.PointCount > 0 && currentTextPathPosition != svgText.Path.PathPoints[0])
							text = "  " + text;

						currentTextPathPosition = SvgHelper.DrawTextOnPath(graphics, text, posElement, svgText.Font,
							svgText.Pen, svgText.Brush, svgText.Rotate, svgText.Path, currentTextPathPosition, ldx, ldy - dy);
					}
					else
					{
						if (!posElement.PositionIsSet)
							posElement.Position = new PointF(resetPosition.X, resetPosition.Y);
						SvgTextDecoration decoration = null;
						PointF decorationPositionBack = PointF.Empty;
						PointF decorationPositionFront = PointF.Empty;
						if (svgText.Decoration != null)
						{
							decoration = svgText.Decoration;
							// Underline sits one font size below the run's top, line-through half
							// a font size below, both shifted by indent and the dx/dy sums; with Y
							// 38, size 12 and ldy 0 they land at 50 and 44, each 0.6 thick.
							decorationPositionBack = new PointF(posElement.Position.X + ldx + posElement.Indent, posElement.Position.Y + svgText.Font.Size + ldy);
							decorationPositionFront = new PointF(posElement.Position.X + ldx + posElement.Indent, posElement.Position.Y + (svgText.Font.Size / 2) + ldy);
						}
						if (decoration != null)
						{
							if (decoration.TextDecoration == "underline")
							{
								GraphicsPath decosPatch = new GraphicsPath();
								decosPatch.AddRectangle(new RectangleF(decorationPositionBack, new SizeF(posElement.Size.Width + posElement.Indent, svgText.Font.Size * 0.05F)));
								posElement.DecorBack = (GraphicsPath)decosPatch.Clone();
								decosPatch.Dispose();
							}
						}
						// Glyphs go at the position plus the dx/dy sums, then take the stored
						// transform and a rotation about a point one font size below the position;
						// flattening turns curves into segments before bounds are taken.
						path.AddString(text, svgText.FontFamily, (int)svgText.FontStyleGDI, svgText.Font.Size, new PointF(posElement.Position.X + ldx, posElement.Position.Y + ldy), strF);
						path.Transform(this.elementTransform);
						Matrix rotMatrix = new Matrix();
						rotMatrix.RotateAt(svgText.Rotate, new PointF(posElement.Position.X, posElement.Position.Y + svgText.Font.Size));
						path.Transform(rotMatrix);
						rotMatrix.Dispose();
						path.Flatten();

						RectangleF pathRect = path.GetBounds();

						if (posElement.Bounds.IsEmpty)
							posElement.Bounds = pathRect;
						else
							posElement.Bounds = RectangleF.Union(posElement.Bounds, pathRect);

						posElement.Paths.Add(path.Clone());
						path.Dispose();

						// The pen advances from the adjusted start, not from a preset Position, by
						// the measured width.
						currentTextPosition = new PointF(resetPosition.X + countedStringSize.Width, resetPosition.Y);

						if (decoration != null)
						{
							if (decoration.TextDecoration == "line-through")
							{
								GraphicsPath decosPatch = new GraphicsPath();
								decosPatch.AddRectangle(new RectangleF(decorationPositionFront, new SizeF(countedStringSize.Width + posElement.Indent, svgText.Font.Size * 0.05F)));
								posElement.DecorFront = (GraphicsPath)decosPatch.Clone();
								decosPatch.Dispose();
							}
						}
					}
				}

				if (spanElement is SvgText)
				{
					// A span's own transform holds only for the span, so later runs go back to
					// this element's transform.
					Matrix spanOwnerTransform = this.elementTransform;
					this.PreDrawText(graphics, (SvgElement)spanElement);
					this.elementTransform = spanOwnerTransform;
				}
			}
		}

		/// <summary>
		/// Paints in span order and recurses into nested spans; straight runs draw underline,
		/// outlines, then line-through, each stroked then filled, while path runs draw only
		/// outlines, and empty outlines are skipped.
		/// </summary>
		internal void DrawText(IGraphics graphics, SvgElement element)
		{
			SvgText svgText = element as SvgText;
			foreach (object spanElement in svgText.SpanElements)
			{
				if (spanElement is PositionedText)
				{
					PositionedText posElement = (PositionedText)spanElement;
					if (svgText.Path != null)
					{
						foreach (GraphicsPath path in posElement.Paths)
						{
							if (path.PathData.Points.Length != 0)
							{
								graphics.DrawPath(svgText.Pen, path);
								graphics.FillPath(svgText.Brush, path);
							}
						}
					}
					else
					{
						if (svgText.Decoration != null && posElement.DecorBack != null)
						{
							graphics.DrawPath(svgText.Decoration.Pen, posElement.DecorBack);
							graphics.FillPath(svgText.Decoration.Brush, posElement.DecorBack);
						}
						foreach (GraphicsPath path in posElement.Paths)
						{
							if (path.PathData.Points.Length != 0)
							{
								graphics.DrawPath(svgText.Pen, path);
								graphics.FillPath(svgText.Brush, path);
							}
						}
						if (svgText.Decoration != null && posElement.DecorFront != null)
						{
							graphics.DrawPath(svgText.Decoration.Pen, posElement.DecorFront);
							graphics.FillPath(svgText.Decoration.Brush, posElement.DecorFront);
						}
					}
				}
				if (spanElement is SvgText)
				{
					this.DrawText(graphics, (SvgElement)spanElement);
				}
			}
		}
	}
}
