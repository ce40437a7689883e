using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Places each character of a string along a curve, rasterising the curve into one-pixel steps.
	/// </summary>
	internal class TextOnPath
	{
		private PathData pathData;
		private String text;
		private Font font;
		private Pen pen;
		private Brush brush;
		private IGraphics graphics;
		private GraphicsPath graphicsPath;
		private float rotateDegree;
		private float dx;
		private float dy;
		private PointF lastPoint;
		private PointF startPoint;
		private PositionedText element;
		TextPathAlign pathAlign = TextPathAlign.Center;
		int letterSpacePercentage = 100;
		TextPathPosition pathPosition = TextPathPosition.CenterPath;

		public void DrawTextOnPath(IGraphics graphics, string s, PositionedText element, Font font, Pen pen, Brush brush, float rotateDegree, GraphicsPath graphicsPath, PointF startPoint, float dx, float dy)
		{
			this.element = element;
			this.text = s;
			this.font = font;
			this.pen = pen;
			this.brush = brush;
			this.pathData = graphicsPath.PathData;
			this.graphics = graphics;
			this.graphicsPath = graphicsPath;
			this.rotateDegree = rotateDegree;
			this.startPoint = startPoint;
			this.dx = dx;
			this.dy = dy;
			PointF[] Points;
			PointF[] TempPoints;
			List<PointF> linePoints = new List<PointF>();
			Int32 item = 0;

			// These settings override the field initialisers, so only left alignment over the path
			// is used.
			pathAlign = TextPathAlign.Left;
			pathPosition = TextPathPosition.OverPath;
			letterSpacePercentage = 100;

			// пути приводим к плоской форме (то есть удаляем все кривые линии и заменяем их на набор тонких линий)
			GraphicsPath flattenGraphicsPath = new GraphicsPath(pathData.Points, pathData.Types);
			flattenGraphicsPath.FillMode = FillMode.Winding;
			flattenGraphicsPath.Flatten(null, 1f);
			// стартовая точка
			PointF pnt0 = flattenGraphicsPath.PathPoints[0];

			// вычисляем все пикселы всех линий пути
			for (Int32 i = 0; i <= flattenGraphicsPath.PathPoints.Length - 2; i++)
			{
				// стартовая точка - точка разрыва линии и выбора новой многолинейной линии
				if (flattenGraphicsPath.PathTypes[i + 1] == 0 | (flattenGraphicsPath.PathTypes[i] & 128) == 128)
				{
					// получим точки, из которых состоит линия
					Points = this.GetLinePoints(flattenGraphicsPath.PathPoints[i], pnt0, 1);
					// сохраняем точки
					StorePoints(linePoints, Points, item);
					
					// количество точек в результирующей выборке
					item += 1;

					// стартовая точка
					pnt0 = flattenGraphicsPath.PathPoints[i + 1];
				}
				else
				{
					// получим точки, из которых состоит линия
					Points = this.GetLinePoints(flattenGraphicsPath.PathPoints[i], flattenGraphicsPath.PathPoints[i + 1], 1);
					// сохраняем точки
					StorePoints(linePoints, Points, item);

					// количество точек в результирующей выборке
					// смещение на невключаемый конец линии
					item += Points.Length - 1;
				}
			}

			// у нас есть все пиксели всех линий пути

			// приводим массив найденных точек к размеру массива (вычисляем фактический размер массива точек)
			Points = linePoints.GetRange(0, item).ToArray();

			 //шаблоны очистки/подготовки точек для позиционирования текста
			 TempPoints = CleanPoints(Points);

			//отбрасываем точки до стартовой позиции
			int start = ((IList<PointF>)TempPoints).IndexOf(startPoint);
			// Layout resumes where the previous run ended; if that point is not found the whole
			// curve is used.
			if (start > 0)
			{
				PointF[] newArray = new PointF[TempPoints.Length - start];
				System.Array.ConstrainedCopy(TempPoints, start, newArray, 0, TempPoints.Length - start);
				TempPoints = newArray;
			}

			// The last usable index, so positions stay within the array.
			item = TempPoints.Length - 1;

			//distribute string over the path and draw characters
			DrawText(TempPoints, item);
		}

		/// <summary>
		/// Writes the points into the list starting at the given index, growing the list as needed
		/// </summary>
		private static void StorePoints(List<PointF> target, PointF[] source, int index)
		{
			// Writes overwrite earlier entries from the index on, so a segment's first point
			// replaces the previous segment's end point.
			for (int j = 0; j < source.Length; j++)
			{
				if (index + j < target.Count)
					target[index + j] = source[j];
				else
					target.Add(source[j]);
			}
		}

		/// <summary>
		/// Removes redundant points at path segment joins
		/// </summary>
		private static PointF[] CleanPoints(PointF[] points)
		{
			// Removes consecutive duplicates; points[0] is always kept.
			int k;
			PointF[] xy = new PointF[points.Length + 1];
			PointF matchValue;
			matchValue = new PointF();
			int strtout = 0;
			for (k = 0; k <= points.Length - 1; k++)
			{
				if ((k == 0) | (points[k].X != matchValue.X) |
						(points[k].Y != matchValue.Y))
				{
					xy[strtout] = points[k];
					strtout += 1;
				}
				matchValue = points[k];
			}
			points = new PointF[strtout];
			Array.Copy(xy, points, strtout);
			return points;
		}

		private void DrawText(PointF[] points, int maxPoints)
		{
			IGraphics g = graphics;
			Int32 pntPos;
			PointF pnt0;
			Int32 i;
			double strLen;
			Int32 charLen;
			double angle;

			pntPos = 0;
			pnt0 = new PointF();
			i = 0;

			strLen = 0;

			// общая длина строки
			for (Int32 l = 0; l <= text.Length - 1; l++)
			{
				strLen += StringRegion(g, l);
			}

			//REGION ПОЗИЦИОНИРОВАНИЕ
			switch (pathAlign)
			{
				case TextPathAlign.Left:
					// выравнивание строки по левому краю
					pnt0 = points[0];
					pntPos = 0;
					break;

				case TextPathAlign.Center:
					// выравнивание строки по центру
					pntPos = (int)((maxPoints - strLen) / 2);
					if (pntPos > 0)
					{
						pnt0 = points[pntPos];
					}
					else
					{
						pnt0 = points[0];
					}
					break;

				case TextPathAlign.Right:
					// выравнивание строки по правому краю
					pntPos = (int)(maxPoints - strLen - (double)StringRegion(g, text.Length - 1) * letterSpacePercentage / 100);
					if (pntPos > 0)
					{
						pnt0 = points[pntPos];
					}
					else
					{
						pnt0 = points[0];
					}
					break;

				default:
					break;
			}

			while (i <= text.Length - 1)
			{
				// Advance per character in pixels, i.e. in path points.
				charLen = (Int32)(StringRegion(g, i) * letterSpacePercentage / 100);
				// Characters that would fall off the curve are skipped but still advance the
				// position.
				if (!(pntPos + charLen / 2 < 0 | pntPos + charLen >= maxPoints))
				{
					pntPos += charLen;
					// выбираем центральную точку в буквы
					PointF pnt1 = points[pntPos];
					// The glyph is centred at the midpoint of the span it covers, and angled along
					// the chord.
					PointF pnt1m = points[pntPos - charLen / 2];

					//find character angle and character vertical positioning based on current position
					angle = GetAngle(pnt0, pnt1);
					DrawRotatedText(g, text[i].ToString(), (float)angle, pnt1m);
					pnt0 = points[pntPos];
				}
				else
				{
					pntPos += charLen;
				}

				i += 1;
			}
		}

		private Single StringRegion(IGraphics g, Int32 textpos)
		{
			SizeF size = g.MeasureString(text, font);
			string temp = text.Substring(textpos, 1);
			// A space measures zero wide, so the width of "i" is used instead.
			if (temp == " ") temp = "i";
			StringFormat stringFormat = new StringFormat(StringFormat.GenericDefault);
			CharacterRange[] characterRanges = { new CharacterRange(0, temp.Length) };

			stringFormat.SetMeasurableCharacterRanges(characterRanges);

			RectangleF stringRect = new RectangleF(0.0F, 0.0F, size.Width, size.Height);
			RectangleF[] resultRect = g.MeasureCharacterRanges(temp, font, stringRect, stringFormat);
			return (Single)resultRect[0].Width;
		}

		private static double GetAngle(PointF point1, PointF point2)
		{
			double real_length = Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point2.Y - point1.Y, 2));
			if (real_length == 0)
				return 0;
			else if (point1.X > point2.X)
				return Math.Asin((point1.Y - point2.Y) / real_length) * 180 / Math.PI - 180;
			else
				return Math.Asin((point2.Y - point1.Y) / real_length) * 180 / Math.PI;
		}

		private void DrawRotatedText(IGraphics gr, string text, float angle, PointF pointCenter)
		{
			// The rotate attribute is applied against the curve's own angle.
			angle -= this.rotateDegree;
			StringFormat sf = new StringFormat();

			sf.Alignment = StringAlignment.Center;
			gr.CompositingQuality = CompositingQuality.HighQuality;

			GraphicsPath path = new GraphicsPath(FillMode.Winding);
			int x = (int)(pointCenter.X + dx);
			int y = (int)(pointCenter.Y + dy);

			switch (pathPosition)
			{
				case TextPathPosition.OverPath:
					// Coordinates are truncated to integers before AddString.
					path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new Point(x, (int)(y - font.Size)), sf);
					break;
				case TextPathPosition.CenterPath:
					path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new Point(x, (int)(y - font.Size / 2)), sf);
					break;
				case TextPathPosition.UnderPath:
					path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new Point(x, y), sf);
					break;
			}
			Matrix rotMatrix = new Matrix();
			rotMatrix.RotateAt(angle, new PointF(x, y));
			path.Transform(rotMatrix);
			element.Paths.Add(path.Clone());

			RectangleF pathRect = path.GetBounds();
			if (element.Bounds.IsEmpty)
				element.Bounds = pathRect;
			else
				element.Bounds = RectangleF.Union(element.Bounds, pathRect);

			LastPoint = pointCenter;
			path.Dispose();
		}

		public PointF LastPoint
		{
			get { return this.lastPoint; }
			set { this.lastPoint = value; }
		}

		/// <summary>
		/// Integer line walk: returns every point from p1 to p2 inclusive, one per step along the
		/// main axis.
		/// </summary>
		public PointF[] GetLinePoints(PointF p1, PointF p2, Int32 stepWidth)
		{
			Int32 i = 0;
			List<PointF> resultPoints = new List<PointF>();
			long dx;
			long dy;
			long sx, sy;
			Int32 maxSteps, minSteps;
			Int32 l = stepWidth;

			// приводим к Int32, чтобы избежать проблем с округлением
			p1.X = (Int32)p1.X;
			p1.Y = (Int32)p1.Y;
			p2.X = (Int32)p2.X;
			p2.Y = (Int32)p2.Y;

			// Example: (0,0) to (4,2) gives dx 4, dy 2, with points (0,0),(1,0),(2,1),(3,1),(4,2).
			dx = (Int32)(p2.X - p1.X);
			dy = (Int32)(p2.Y - p1.Y);

			long dLength = 0;
			if (dx < 0)
			{
				dx = -dx;
				sx = -1;
			}
			else
			{
				sx = 1;
			}
			if (dy < 0)
			{
				dy = -dy;
				sy = -1;
			}
			else
			{
				sy = 1;
			}

			if (dx > dy)
			{
				maxSteps = (Int32)(dx * 2);
				minSteps = (Int32)(dy * 2);

				while (true)
				{
					// для первой точки сохраняем координаты, пропускаем все точки, которые выходят за рамки разрешения
					if (l == stepWidth)
					{
						resultPoints.Add(new PointF(p1.X, p1.Y));

						i = i + 1;
					}
					else
					{
						l = l + stepWidth;
					}
					// завершаем перебор точек в конце линии
					// проверка по координате X быстрее, чем проверка всей точки PointF. частные случаи - вертикальные и горизонтальные линии
					if ((int)p1.X == (int)p2.X)
					{
						break;
					}

					p1.X = p1.X + sx;
					dLength += minSteps;
					if (dLength > dx)
					{
						p1.Y = p1.Y + sy;
						dLength -= maxSteps;
					}
				}
			}
			else
			{
				maxSteps = (Int32)(dy * 2);
				minSteps = (Int32)(dx * 2);

				while (true)
				{
					// для первой точки сохраняем координаты, пропускаем все точки, которые выходят за рамки разрешения
					if (l == stepWidth)
					{
						resultPoints.Add(new PointF(p1.X, p1.Y));

						i = i + 1;
					}
					else
					{
						l = l + stepWidth;
					}
					// завершаем перебор точек в конце линии
					// проверка по координате Y быстрее, чем проверка всей точки PointF. частные случаи - вертикальные и горизонтальные линии
					if ((int)p1.Y == (int)p2.Y)
					{
						break;
					}

					p1.Y = p1.Y + sy;
					dLength += minSteps;
					if (dLength > dy)
					{
						p1.X = p1.X + sx;
						dLength -= maxSteps;
					}
				}
			}
			// приводим массив результата к размеру
			PointF[] points = resultPoints.GetRange(0, i).ToArray();

			return points;
		}
	}
}
