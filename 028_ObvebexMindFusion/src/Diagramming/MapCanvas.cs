/*
 * Renders map shapes, labels and clip regions onto an IGraphics surface, and picks label positions
 * that avoid overlapping other labels. Map coordinates are first mapped through the Transform
 * matrix, and in some places then into device pixels through the Graphics transform. Drawing state
 * set beforehand (pen, brush, colors, text alignment, ZoomFactor) decides how each shape is drawn.
 * Label work runs in order: UpdateLabel measures and caches a bounding box, ArrangeLabel may move
 * it, and DrawLabel draws the text inside it. GetPixelSize caches the world size of one device
 * pixel, which the pen widths and the point marker use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Mapping;
using Point = Obvebex.MindFusion.Mapping.Point;
using Pen = System.Drawing.Pen;
using SolidBrush = System.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming
{
    internal class MapCanvas : ICanvasWithPalette<System.Drawing.Color>
    {
        /// <summary>
        /// Initializes a new instance of MapCanvas. that draws on the supplied Graphics.
        /// </summary>
        /// <param name="graphics"></param>
        public MapCanvas(IGraphics graphics)
        {
            Graphics = graphics;
        }

        /// <summary>
        /// Drawing target for every call; Save/Restore keep its transform and clip changes local to
        /// a single call.
        /// </summary>
        public IGraphics Graphics;
        /// <summary>
        /// Gets a palette that describes features used in the map.
        /// </summary>
        public Obvebex.MindFusion.Mapping.IPalette<System.Drawing.Color> palette = new MapPalette();

        /// <summary>
        /// Draws a text string with the specified anchor point and alignment.
        /// </summary>
        /// <param name="s">The string to draw.</param>
        /// <param name="point">The location of the anchor point</param>
        /// <param name="bounds">Optional bounding box to determine if the string should be draw.</param>
        /// <param name="fontName">The name of the font face used to draw the string.</param>
        /// <param name="fontSize">The size of the font used to draw the string.</param>
        public void DrawString(string s, Point point, Rect bounds, string fontName, double fontSize)
        {
            // Null or empty text draws nothing, and the font and transforms are never touched.
            if (string.IsNullOrEmpty(s)) 
                return;

            PointF p = new PointF((float)point.X, (float)point.Y);
            PointF[] points = new PointF[] { p };
            // The anchor goes from map coordinates to canvas coordinates, then into device pixels,
            // to match the pixel page unit and reset transform set below.
            Transform.TransformPoints(points);
            Graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);
            p = points[0];

            Rectangle b = new Rectangle();
            if (bounds != null)
                b = TransformBox(Graphics, bounds);

            // The state is saved before the pixel unit and the transform reset, so world drawing
            // after this call is unchanged.
            GraphicsState state = Graphics.Save();
            GraphicsUnit unit = Graphics.PageUnit;
            Graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            Graphics.ResetTransform();

            // The name is inverted: when true the text is drawn. Text is hidden only when bounds
            // are given and the measured width is more than 1.2 times the box width; for a
            // 100-pixel box, a 130-pixel string exceeds 120 and is hidden.
            bool skip = true;
            if (bounds != null)
            {
                // CurrentFont must be set before this call, because the width is measured with it.
                if (Graphics.MeasureString(s, this.CurrentFont).Width > b.Width * 1.2)
                    skip = false;
            }
            if (skip)
            {
                StringFormat format = new StringFormat();
                // The TextAlignment values are cast straight to StringAlignment, so their
                // numbering must match Near, Center and Far.
                format.Alignment = (StringAlignment)currentTextHAlignment;
                format.LineAlignment = (StringAlignment)currentTextVAlignment;
                Graphics.DrawString(s, this.CurrentFont, System.Drawing.Brushes.Black, p, format);
            }
            Graphics.Restore(state);
            Graphics.PageUnit = unit;
        }

        /// <summary>
        /// Defines the font with which strings are drawn.
        /// </summary>
        public Font CurrentFont { get; set; }

        /// <summary>
        /// Finds the point at lengthFactor of the polyline's total length, and the readable angle
        /// of the segment it lands on. Example: (0,0),(3,4),(3,10) has length 5+6=11; with 0.5 the
        /// target 5.5 falls 0.5 into the second segment, giving (3,4.5). If the target is never
        /// passed, as with one point, zero length or factor 1, the result is the first point with
        /// angle 0.
        /// </summary>
        protected void PointAlongLength(float lengthFactor, PointF[] segments, out PointF point, out double angle)
        {
            double length = lengthFactor * Length(segments);
            double total = 0;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                PointF first = segments[i];
                PointF second = segments[i + 1];
                double distance = Distance(first, second);
                // A strict comparison, so a target landing exactly on a vertex moves on to the
                // next segment.
                if ((total + distance) > length)
                {
                    // Unit direction of the segment; distance is above zero here because total +
                    // distance must exceed a nonnegative target.
                    double dx = (second.X - first.X) / distance;
                    double dy = (second.Y - first.Y) / distance;
                    double shift = length - total;
                    point = new PointF((float)(first.X + dx * shift), (float)(first.Y + dy * shift));
                    // Arguments are passed second then first, so the angle is taken from the far
                    // end back to the near end.
                    angle = Angle(second, first);
                    return;
                }
                else
                    total += distance;
            }
            point = segments[0];
            angle = 0;
        }

        /// <summary>
        /// Total polyline length as the sum of consecutive point distances; fewer than two points
        /// give 0.
        /// </summary>
        private double Length(PointF[] segments)
        {
            double total = 0;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                PointF first = segments[i];
                PointF second = segments[i + 1];
                total += Distance(first, second);
            }
            return total;
        }

        public double Distance(PointF point1, PointF point2)
        {
            return Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) +
                (point1.Y - point2.Y) * (point1.Y - point2.Y));
        }

        /// <summary>
        /// Converts the direction from point1 to point2 into degrees, flips it with 180 minus the
        /// angle, and shifts values between 90 and 270 by 180 so text does not read upside down.
        /// Example: dx=1, dy=1 gives 45, then 135, then -45. Values from 270 up to 360 are left as
        /// they are.
        /// </summary>
        public double Angle(PointF point1, PointF point2)
        {
            float dx = point2.X - point1.X;
            float dy = point2.Y - point1.Y;

            double rotationAngle = Math.Atan2(dy, dx) * 180.0 / Math.PI;
            rotationAngle = 180 - rotationAngle;
            if (rotationAngle > 90 && rotationAngle < 270)
                rotationAngle -= 180;

            return rotationAngle;
        }

        /// <summary>
        /// Yields points+1 positions: start, then repeated steps by vector. If the last step does
        /// not land on end, end is added. Example: a 10-unit segment with 4-unit steps and points=2
        /// yields offsets 0, 4 and 8, and then the end at 10.
        /// </summary>
        private IEnumerable<Point> PointsAlongVector(Point start, Mapping.Vector vector, Point end, int points)
        {
            Point last = new Point(0,0);
            for (int i = 0; i <= points; i++)
            {
                yield return start;
                last = start;
                start = vector + start;
            }

            // Because the check uses the last yielded point, the segment's end is a candidate even
            // when the steps stop short of it.
            if (last != end)
                yield return end;
        }

        /// <summary>
        /// Scores a candidate center for the label, lower being better. The box is moved to the
        /// point and enlarged to its rotated extent when rotated. Each obstacle it hits raises the
        /// cost to the larger of the running cost and that overlap area, plus 999999, so any
        /// overlap costs more than any overlap-free spot. The given distance penalty is then added.
        /// </summary>
        private double EvalPos(Mapping.Label label, List<Rect> obstacles, Point point, double segmentPenalty)
        {
            // Cloned, so placing the test box never moves the label's real bounding box.
            Rect rect = label.BoundingBox.Clone();
            rect.SetCenter(point);
            if (label.Rotate)
                rect = GetRotatedBounds(rect, (float)label.RotationAngle);

            double cost = 0;
            foreach (Rect obstacle in obstacles)
            {
                if (rect.Intersects(obstacle))
                {
                    Rect i = rect.Intersect(obstacle);
                    double overlap = i.Width * i.Height;
                    cost = Math.Max(cost, overlap) + 999999;
                }
            }

            return cost + segmentPenalty;
        }

        /// <summary>
        /// Projects the four center-to-corner vectors of rect onto vector and returns the largest,
        /// which measures how far the rectangle reaches along that direction from its center.
        /// vector must have nonzero length.
        /// </summary>
        private double MaxDiagonalDistance(Rect rect, Vector vector)
        {
            Point center = new Point(rect.XMin + rect.Width / 2, rect.YMin + rect.Height / 2);

            Mapping.Vector v1 = new Mapping.Vector(center, new Point(rect.XMin, rect.YMin));
            Mapping.Vector v2 = new Mapping.Vector(center, new Point(rect.XMin + rect.Width, rect.YMin));            
            Mapping.Vector v3 = new Mapping.Vector(center, new Point(rect.XMin + rect.Width, rect.YMin + rect.Height));
            Mapping.Vector v4 = new Mapping.Vector(center, new Point(rect.XMin, rect.YMin + rect.Height));

            List<double> dist = new List<double>();
            dist.Add((v1.X * vector.X + v1.Y * vector.Y) / vector.Length);
            dist.Add((v2.X * vector.X + v2.Y * vector.Y) / vector.Length);
            dist.Add((v3.X * vector.X + v3.Y * vector.Y) / vector.Length);
            dist.Add((v4.X * vector.X + v4.Y * vector.Y) / vector.Length);

            // After the ascending sort, index 3 holds the largest of the four projections.
            dist.Sort();
            return dist[3];
        }

        /// <summary>
        /// Arrange the layout of shape labels avoiding overlaps
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="obstacles"></param>

        public bool ArrangeLabel(Mapping.Shape shape, List<Rect> obstacles)
        {
            // Tries candidates every 4 canvas units along the shape's outline. It keeps the one
            // with the lowest EvalPos cost, with distance from the label's current center as a
            // tie-breaker, and moves the label's bounding box there. It returns true when the
            // chosen spot overlaps no obstacle. The label must already have a bounding box,
            // normally set by UpdateLabel.
            Mapping.Label label = shape.Label;
            Rect rect = label.BoundingBox.Clone();

            // Starts above any real cost, so the first candidate always wins.
            double best = float.MaxValue;
            double segmentLength = 4;
            Point oldCenter = new Point(rect.XMin + rect.Width / 2, rect.YMin + rect.Height / 2);
            Point newCenter = oldCenter;
            // Stays at the original center for the whole search, so the penalty always favors
            // spots near where the label first was.
            Point segmentCenter = newCenter;

            List<Point> points = shape.GetPoints();
            PointF[] pointsF = ToPointF(points);
            // Shape points are moved into canvas coordinates so they match the label box, which
            // UpdateLabel built in that space.
            Transform.TransformPoints(pointsF);

            List<Point> transformedPts = new List<Point>();
            foreach (PointF pt in pointsF)
            {
                transformedPts.Add(new Point(pt.X, pt.Y));
            }

            // For ZIndex 0 the single location becomes a vertical segment one font size above and
            // below it, so the search slides the label up or down past the point. Removing the
            // first element drops the original point and leaves the two ends.
            if (shape.ZIndex == 0)    //prevent label overlap for Points
            {
                transformedPts.Add(new Point(transformedPts[0].X, transformedPts[0].Y - label.FontSize));
                transformedPts.Add(new Point(transformedPts[0].X, transformedPts[0].Y + label.FontSize));
                transformedPts.Remove(transformedPts[0]);
            }
            for (int s = 0; s < transformedPts.Count - 1; s++)
            {
                Point start = transformedPts[s];
                Point end = transformedPts[s + 1];
                Mapping.Vector v = new Mapping.Vector(start, end);
                // Truncated: a segment of length 10 gives 2 whole steps; PointsAlongVector then
                // adds the remaining end.
                int steps = (int)(v.Length / segmentLength);

                // Rescales the segment vector to one step of segmentLength.
                v *= (segmentLength / v.Length);

                foreach (Point p in PointsAlongVector(start, v, end, steps))
                {
                    double distance = EvalPos(label, obstacles, p, p.Distance(segmentCenter));
                    if (distance < best)
                    {
                        newCenter = p;
                        best = distance;
                    }
                }
            }

            // The label always moves to the best candidate found, even when every candidate
            // overlaps.
            label.BoundingBox.SetCenter(newCenter);

            // Below 999999 only when the winning spot touched no obstacle, since each overlap adds
            // at least that much.
            return best < 999999;
        }

        /// <summary>
        /// Gets the rotated bounding box of the specified bounding box and rotation angle.
        /// The new bounding box does not take into account any external scale factors.
        /// </summary>
        /// <param name="rect">The bounding box to rotate.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <returns></returns>
        public Rect GetRotatedBounds(Rect rect, float angle)
        {
            // Zero returns the same instance, not a copy, so callers that change the result also
            // change the input.
            if (angle == 0)
                return rect;

            PointF[] points = new PointF[] {
                new PointF((float)rect.XMin, (float)rect.YMin),
                new PointF((float)rect.XMax, (float)rect.YMin),
                new PointF((float)rect.XMax, (float)rect.YMax),
                new PointF((float)rect.XMin, (float)rect.YMax)
            };

            // Corners turn about the box center, and the min/max of the rotated corners give the
            // axis-aligned box around them.
            RotatePointsAt(points, ToPointF(rect.GetCenter()), angle);

            double xMin = Math.Min(points[0].X, Math.Min(points[1].X, Math.Min(points[2].X, points[3].X)));
            double yMin = Math.Min(points[0].Y, Math.Min(points[1].Y, Math.Min(points[2].Y, points[3].Y)));
            double xMax = Math.Max(points[0].X, Math.Max(points[1].X, Math.Max(points[2].X, points[3].X)));
            double yMax = Math.Max(points[0].Y, Math.Max(points[1].Y, Math.Max(points[2].Y, points[3].Y)));

            return new Rect(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// Measures word-wrapped text: width is the widest chunk from GetTextChunks, and height is
        /// the last chunk's height times the chunk count. Empty text yields no chunks and so a
        /// height of 0.
        /// </summary>
        private SizeF GetWrappedSize(string text, Font font, StringFormat format)
        {
            string[] words = text.Split(' ');
            SizeF layoutBox = new Size(0, 0);
            SizeF box = layoutBox;
            List<string> textChunks = GetTextChunks(text);
            foreach (string word in textChunks)
            {
                box = Graphics.MeasureString(word, font, Int32.MaxValue, format);
                layoutBox.Width = Math.Max(layoutBox.Width, box.Width);
            }
            layoutBox.Height = box.Height * textChunks.Count;
            return layoutBox;
        }

        /// <summary>
        /// Breaks text at spaces into lines. Words under 4 characters gather and join the front of
        /// the next longer word, and short words left at the end form a final line. Example: "go to
        /// the market now" gives "go to the market" and "now".
        /// </summary>
        private List<string> GetTextChunks(string text)
        {

            string[] words = text.Split(' ');
            List<string> textChunks = new List<string>();
            string noWrapWord = string.Empty;

            foreach (string word in words)
            {
                if (word.Length < 4)
                    noWrapWord = (noWrapWord + " " + word).Trim();
                else
                {
                    textChunks.Add((noWrapWord + " " + word).Trim());
                    noWrapWord = string.Empty;
                }
            }

            if (noWrapWord.Length > 0)
                textChunks.Add(noWrapWord);

            return textChunks;
        }

        /// <summary>
        /// Rotates the points in place about pivot by angle degrees; the temporary matrix is
        /// disposed after use.
        /// </summary>
        private static void RotatePointsAt(PointF[] points, PointF pivot, float angle)
        {
            Matrix transform = new Matrix();
            transform.RotateAt(angle, pivot);
            transform.TransformPoints(points);
            transform.Dispose();
        }

        /// <summary>
        /// Updates and returns a feature's label bounding box.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public Rect UpdateLabel(Mapping.Shape shape)
        {
            // Returns the cached box when one exists, so position and size are computed only once
            // per label until BoundingBox is cleared.
            Mapping.Label label = shape.Label;

            if (label.BoundingBox != null) 
                return label.BoundingBox;

            PointF position = new PointF(0, 0);
            double lineAngle = 0;

            // ZIndex 1 shapes are treated as lines and labeled at the midpoint of their length,
            // along the line's angle; all other shapes are labeled at their center.
            PointF[] pointsF = (shape.ZIndex == 1) ?
                ToPointF(shape.GetPoints()) :
                new PointF[] { ToPointF(shape.GetCenter()) };
            Transform.TransformPoints(pointsF);

            if (shape.ZIndex == 1)
            {
                PointAlongLength(0.5f, pointsF, out position, out lineAngle);
                label.RotationAngle = lineAngle;
            }
            else
                position = pointsF[0];

            RectangleF box;

            PointF position2 = new PointF((float)position.X, (float)position.Y);
            
            StringFormat format = new StringFormat();
            // Alignment Near anchors the text at the top-left for a Mapping Point shape; other
            // shapes center the text on the position.
            if (shape is Point)
            {                
                format.LineAlignment = format.Alignment = StringAlignment.Near;
            }
            else
            {                
                format.LineAlignment = format.Alignment = StringAlignment.Center;
            }

            Font f = new Font(label.FontName, (float)label.FontSize);
            SizeF size = new Size(0, 0); 
            // Wrapped labels are measured line by line, which matches how DrawLabel later draws
            // them one line at a time.
            if(label.WordWrap)
                size = GetWrappedSize(label.Text, f, format);
            else
                size = Graphics.MeasureString(label.Text, f, int.MaxValue, format);

            // Turns the anchor and alignment into the top-left corner. Example: Center alignment
            // with position (100,50) and size 40x10 gives left 80 and top 45.
            double left = 0;
            switch (format.Alignment)
            {
                case StringAlignment.Near: left = position2.X; break;
                case StringAlignment.Center: left = position2.X - size.Width / 2; break;
                case StringAlignment.Far: left = position2.X - size.Width; break;
            }
            double top = 0;
            switch (format.LineAlignment)
            {
                case StringAlignment.Near: top = position2.Y; break;
                case StringAlignment.Center: top = position2.Y - size.Height / 2; break;
                case StringAlignment.Far: top = position2.Y - size.Height; break;
            }

            box = new RectangleF((float)left, (float)top, size.Width, size.Height);
            // Stored as the label's box in canvas coordinates; ArrangeLabel and DrawLabel read it
            // from here.
            label.BoundingBox = new Rect(box.X, box.Y, box.Right, box.Bottom);
            return label.BoundingBox;
        }

        /// <summary>
        /// Draws label text at precomputed position with precomputed size.
        /// </summary>        
        /// <param name="label"></param>
        public void DrawLabel(Mapping.Label label)
        {
            // The label must have a bounding box from UpdateLabel, and currentPen must be set
            // through SetPen, since both are read below.
            if (string.IsNullOrEmpty(label.Text))
                return;

            if (!label.Visible)
                return;

            float fontSize = 0;
            // Rounds the zoom to the nearest half and caps it at 1, so text shrinks when zoomed
            // out but never grows. Example: zoom 0.2 gives round(0.4)/2=0, which hides the label;
            // zoom 0.3 gives round(0.6)/2=0.5.
            double scale = Math.Round(ZoomFactor * 2, MidpointRounding.AwayFromZero) / 2;

            scale = Math.Min(scale, 1);

            fontSize = (float)label.FontSize * (float)scale;
            
            if (fontSize == 0) 
                return;

            Font f = new Font(label.FontName, fontSize);
            GraphicsState state = Graphics.Save();

            PointF position = ToPointF(label.BoundingBox.GetLocation());
            PointF center = ToPointF(label.BoundingBox.GetCenter());
            // Rotation is about the box center with the angle negated, matching the sign from
            // Angle.
            if (label.Rotate)
            {
                Graphics.TranslateTransform(center.X, center.Y);
                Graphics.RotateTransform(-(float)label.RotationAngle);
                Graphics.TranslateTransform(-center.X, -center.Y);
            }

            // Each wrapped line is drawn from the box's top-left, and every following line moves
            // down by one font height.
            if (label.WordWrap)
            {
                List<string> textChunks = GetTextChunks(label.Text);
                foreach (string textChunk in textChunks)
                {
                    Graphics.DrawString(textChunk, f, new SolidBrush(currentPen.Color), position, new StringFormat()
                    {
                        Alignment = (StringAlignment)currentTextHAlignment,
                        LineAlignment = (StringAlignment)currentTextVAlignment,
                    });
                    position.Y += f.Height;
                }
            }
            else
            {
                Graphics.DrawString(label.Text, f, new SolidBrush(currentPen.Color), position, new StringFormat()
                {
                    Alignment = (StringAlignment)currentTextHAlignment,
                    LineAlignment = (StringAlignment)currentTextVAlignment,
                });
            }

            Graphics.Restore(state);

            f.Dispose();
        }

        /// <summary>
        /// Draw a point at the specified coordinates. The point is drawn as a 4x4 box, whose center
        /// is at the drawn feature's exact location.
        /// </summary>
        /// <param name="point"></param>
        public void DrawPoint(Point point)
        {
            // Draws a circle with a radius of two device pixels, converted to world units, around
            // the transformed point, using a zero-width pen.
            Pen p;
            PointF position = ToPointF(point);

            PointF[] points = new PointF[] { position };
            Transform.TransformPoints(points);
            position = points[0];

            float size = (float)(GetPixelSize() * 2);
            // Uses the current pen's color when a pen is set, otherwise the line color from the
            // palette.
            p = Utilities.NewPen((currentPen != null) ? currentPen.Color : currentLineColor, 0, Graphics);
            Graphics.DrawEllipse(p, position.X - size, position.Y - size, 2 * size, 2 * size);
            p.Dispose();
        }

        /// <summary>
        /// Draws a polyline, consisting of the supplied points. The points are defined in map coordinates.
        /// </summary>
        /// <param name="points"></param>
        public void DrawPolyline(IList<Point> points)
        {
            // With a pen set, the width scales with zoom rounded to halves and capped at 2, then
            // becomes world units through the pixel size. Without a pen, a zero-width pen uses the
            // override brush or the line color.
            Pen pen;

            PointF[] pointsArray = ToPointF(points);
            Transform.TransformPoints(pointsArray);

            double scale = Math.Round(ZoomFactor * 2, MidpointRounding.AwayFromZero) / 2;
            scale = Math.Min(scale, 2);

            if (currentPen != null)
            {
                float lineWidth = 0;
                if (currentPen.Width > 0)
                {
                    // When zoom rounds to 0 but the scaled width is still over one pixel, the
                    // width is rounded to quarter pixels. Example: width 10 at zoom 0.2 gives
                    // round(8)/4=2; width 5 gives exactly 1, which falls to the else branch and
                    // produces 0.
                    if (scale == 0 && (currentPen.Width * ZoomFactor > 1))
                        lineWidth = (float)(Math.Round(currentPen.Width * ZoomFactor * 4, MidpointRounding.AwayFromZero) / 4);
                    else
                        lineWidth = currentPen.Width * (float)scale;

                    // A width that scales to zero skips the line; a pen width of zero or less
                    // skips this block and draws with width 0.
                    if (lineWidth == 0) return;
                }

                pen = Utilities.NewPen(currentPen.Color, (float)(lineWidth * GetPixelSize()), Graphics);
                pen.DashStyle = currentPen.DashStyle;
                Graphics.DrawLines(pen, pointsArray);
                pen.Dispose();
            }
            else
            {
                // An empty or transparent line color draws nothing.
                if (currentLineColor.IsEmpty || currentLineColor == Color.Transparent) return;

                pen = (OverrideBrush != null) ? Utilities.NewPen(OverrideBrush, 0, Graphics) : Utilities.NewPen(currentLineColor, 0, Graphics);
                Graphics.DrawLines(pen, pointsArray);
                pen.Dispose();
            }
        }

        /// <summary>
        /// Draws and fills a polygon, addressing all supplied points. The points are defined in map coordinates.
        /// </summary>
        /// <param name="points"></param>
        public void FillPolygon(IList<Point> points)
        {
            // OverrideBrush, when set, takes priority over both the current brush and the fill
            // color.
            PointF[] pointsArray = ToPointF(points);
            Transform.TransformPoints(pointsArray);

            if (OverrideBrush != null)
            {
                Graphics.FillPolygon(OverrideBrush, pointsArray);
            }
            else
            {
                SolidBrush b = (currentBrush != null) ? currentBrush : new SolidBrush(currentFillColor);
                Graphics.FillPolygon(b, pointsArray);
                // Only a brush made here is disposed; currentBrush belongs to the caller that set
                // it.
                if (b != currentBrush)
                    b.Dispose();
            }
        }


        /// <summary>
        /// Excludes polygon from the clipping region of this canvas.
        /// </summary>
        /// <param name="points"></param>
        public void ClipExclude(IList<Point> points)
        {
            // Exclude removes the polygon from the current clip region, so repeated calls keep
            // cutting more areas away until ResetClip.
            GraphicsPath path = new GraphicsPath();
            PointF[] pointsArray = ToPointF(points);
            Transform.TransformPoints(pointsArray);
            path.AddPolygon(pointsArray);
            Graphics.SetClip(path, CombineMode.Exclude);
        }

        /// <summary>
        /// Excludes a list of polygons from the clipping region of this canvas.
        /// </summary>
        /// <param name="points"></param>
        public void ClipExclude(List<IList<Point>> points)
        {
            // An empty list leaves the clip unchanged; otherwise all polygons are added to one
            // path and excluded at once.
            if (points.Count == 0) return;

            GraphicsPath path = new GraphicsPath();
            foreach (IList<Point> polygon in points)
            {
                PointF[] pointsArray = ToPointF(polygon);
                Transform.TransformPoints(pointsArray);
                path.AddPolygon(pointsArray);
            }
            
            Graphics.SetClip(path, CombineMode.Exclude);
        }


        /// <summary>
        /// Resets the clipping region of this canvas.
        /// </summary>
        public void ResetClip()
        {
            Graphics.ResetClip();
        }

        public Mapping.IPalette<System.Drawing.Color> Palette
        {
            get
            {
                return palette;
            }
            set
            {
                palette = value;
            }
        }

        /// <summary>
        /// Sets the color of interior fill operations.
        /// </summary>
        /// <param name="color"></param>
        public void SetFillColor(int color)
        {
            // An index past the end of the palette's fill colors falls back to LightGray.
            currentFillColor = (color < Palette.FillColors.Length) ? Palette.FillColors[color] : Color.LightGray;
        }

        /// <summary>
        /// Sets the drawing color of the canvas.
        /// </summary>
        public void SetLineColor()
        {
            currentLineColor = Palette.LineColor;
        }

        /// <summary>
        /// Sets the highlight color of the canvas.
        /// </summary>
        public void SetHighlightColor()
        {
            // The highlight color replaces both the fill and line colors, so a later fill or
            // pen-less line also uses it.
            currentFillColor = currentLineColor = Palette.HighlightColor;
        }

        /// <summary>
        /// Defaults used when no palette color or pen/brush has been set.
        /// </summary>
        private Color currentFillColor = Color.White;
        private Color currentLineColor = Color.Black;
        private TextAlignment currentTextHAlignment = TextAlignment.Center;
        private TextAlignment currentTextVAlignment = TextAlignment.Center;

        /// <summary>
        /// When set, replaces the fill for polygons and the pen-less line color.
        /// </summary>
        internal System.Drawing.Brush OverrideBrush { get; set; }

        /// <summary>
        /// Sets the default text alignment of the canvas, if no alignment is supplied to the DrawString method.
        /// </summary>
        /// <param name="horzAlignment"></param>
        /// <param name="vertAlignment"></param>
        public void SetTextAlignment(Mapping.TextAlignment horzAlignment, Mapping.TextAlignment vertAlignment)
        {
            currentTextHAlignment = horzAlignment;
            currentTextVAlignment = vertAlignment;
        }


        /// <summary>
        /// Sets the outline pen of the canvas to the one defined for the specified map feature.
        /// </summary>
        /// <param name="penKey"></param>
        /// <param name="isBorderPen"></param>
        public void SetPen(MapFeature penKey, bool isBorderPen)
        {
            // The pen is looked up from MapContent by feature; DrawLabel and DrawPolyline read its
            // color, width and dash style.
            currentPen = MapContent.GetPen(penKey, isBorderPen);
        }

        /// <summary>
        /// Sets the fill brush of the canvas.
        /// </summary>
        /// <param name="brushKey">Determines the color of the fill operations on the surface.</param>
        public void SetBrush(MapFeature brushKey)
        {
            currentBrush = MapContent.GetBrush(brushKey);
        }

        private Pen currentPen;
        private SolidBrush currentBrush;

        /// <summary>
        /// Returns the size of one device pixel measured in supplied coordinates system.
        /// </summary>
        /// <returns></returns>
        public double GetPixelSize()
        {
            // The first result is cached and reused, so it reflects the Graphics transform at that
            // first call.
            if (!double.IsNaN(pixelSize))
                return pixelSize;

            PointF[] points = new PointF[] { new PointF(0, 0), new PointF(1, 0) };
            // Two device points one pixel apart are mapped into world space; the x difference is
            // the world width of one pixel.
            Graphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);

            pixelSize = points[1].X - points[0].X;
            // Also sets the shared hit-test tolerance to four pixels' worth of world units.
            Mapping.Shape.HitTestDistance = 4 * pixelSize;
            return pixelSize;
        }

        /// <summary>
        /// NaN marks the cache as not yet computed.
        /// </summary>
        private double pixelSize = Double.NaN;

        /// <summary>
        /// The zoom factor for the current map rendering. 1.0 means normal size zoom,
        /// 0.0 means that the map is zoomed out, such that each pixel represents more than one coordinate system unit,
        /// more than 1.0 means the map is zoomed in.
        /// This factor is intended to be used when rendering map features.
        /// </summary>
        public double ZoomFactor;

        /// <summary>
        /// Transforms given bounding box to current device coordinates.
        /// </summary>
        public Rectangle TransformBox(IGraphics g, Rect box)
        {
            PointF p1 = new PointF((float)box.XMin, (float)box.YMin);
            PointF p2 = new PointF((float)box.XMax, (float)box.YMax);

            PointF[] points = new PointF[] { p1, p2 };

            // Applies the canvas Transform, then the Graphics device mapping, matching the anchor
            // handling in DrawString; the corners are cut to whole pixels.
            this.Transform.TransformPoints(points);
            g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);

            p1 = points[0];
            p2 = points[1];

            return Rectangle.FromLTRB((int)p1.X, (int)p1.Y, (int)p2.X, (int)p2.Y);
        }

        /// <summary>
        /// Transforms given rectangle back to map coordinates using the inverse of the canvas transformation.
        /// </summary>
        public Rect TransformRect(RectangleF rect)
        {
            PointF p1 = new PointF(rect.Left, rect.Top);
            PointF p2 = new PointF(rect.Right, rect.Bottom);

            PointF[] points = new PointF[] { p1, p2 };

            // A copy is inverted so the shared Transform stays unchanged. Only the canvas
            // Transform is undone here, not the Graphics transform.
            Matrix m = Transform.Clone();
            m.Invert();
            m.TransformPoints(points);
            
            p1 = points[0];
            p2 = points[1];

            return new Rect(ToPoint(p1), ToPoint(p2));
        }

        /// <summary>
        /// The transformation matrix used to render the content of the canvas.
        /// </summary>
        public Matrix Transform;

        internal static PointF ToPointF(Point point)
        {
            return new PointF((float)point.X, (float)point.Y);
        }

        internal static Point ToPoint(PointF point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Converts each point in order into a new array; an empty list gives an empty array.
        /// </summary>
        internal static PointF[] ToPointF(IList<Point> points)
        {
            PointF[] tmp = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
                tmp[i] = ToPointF(points[i]);
            return tmp;
        }

    }
}
