/*
 * Tests the SVG writer and reader. SvgGraphics records drawing calls as an XML document, and
 * SvgContent parses an SVG file and redraws it through IGraphics onto a GDI+ bitmap whose pixels
 * are then checked. Most reader tests go through Render, which wraps a body in a 100 by 100 svg
 * element and writes it to a uniquely named temp file. Render then parses and deletes that file
 * and paints the result over white. A few tests call helpers directly: the hatch image builder,
 * the letter-spacing measure and element copying.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Svg;
using Xunit;

namespace Obvebex.MindFusion.Svg.Tests
{
    public class SvgTests
    {
        [Fact]
        public void DrawingWrittenAsSvgIsReadBackIntoDrawableContent()
        {
            // A GUID file name keeps tests that run in parallel from sharing a temp file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            using (var svg = new SvgGraphics(new SizeF(200, 100), GraphicsUnit.Pixel, 1))
            {
                svg.FillRectangle(Brushes.Red, 10, 10, 80, 40);
                svg.FillEllipse(Brushes.Blue, 110, 10, 60, 60);
                svg.DrawString("Tank", new Font(FontFamily.GenericSansSerif, 10), Brushes.Black, new PointF(10, 70));
                Assert.True(svg.SaveInnerSvg(path));
            }

            var doc = new XmlDocument();
            doc.Load(path);
            // InnerText joins every text node in the document, so the shapes must add no text and
            // the only text must be Tank.
            Assert.Equal("Tank", doc.DocumentElement.InnerText.Trim());

            var content = new SvgContent();
            content.Parse(path);
            using (var bitmap = new Bitmap(200, 100))
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                graphics.Clear(Color.White);
                content.Draw(graphics, new RectangleF(0, 0, 200, 100));
                // The red rectangle spans x 10 to 90 and y 10 to 50, and the blue ellipse is
                // centered at 140,40 with radius 30. Pixel 100,40 falls in the gap between them,
                // so it must stay white.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 30).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(140, 40).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 40).ToArgb());
            }
            File.Delete(path);
        }
            [Fact]
        public void HslFillIsReadAndOutlineIsTracedFromDrawnPixels()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            // In CSS HSL, hue 120 at full saturation and 25% lightness is green at 0.5 × 255,
            // which rounds to 128, and that value is checked below.
            File.WriteAllText(path, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">" +
                "<rect x=\"20\" y=\"30\" width=\"40\" height=\"20\" fill=\"hsl(120,100%,25%)\"/></svg>");
            var content = new SvgContent();
            content.Parse(path);
            // The file is deleted right after Parse, so drawing and hull tracing rely only on the
            // parsed content.
            File.Delete(path);

            using (var bitmap = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                content.Draw(graphics, new RectangleF(0, 0, 100, 100));
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
            }

            // The hull must match the rectangle's edges at x 20 and 60 and y 30 and 50, within one
            // unit either way.
            PointF[] hull = content.GetConcaveHull();
            Assert.InRange(hull.Min(p => p.X), 19, 21);
            Assert.InRange(hull.Max(p => p.X), 59, 61);
            Assert.InRange(hull.Min(p => p.Y), 29, 31);
            Assert.InRange(hull.Max(p => p.Y), 49, 51);
        }

        [Fact]
        public void StyleSheetRuleWrittenOverSeveralLinesIsApplied()
        {
            // The style rule spans several lines, so the stylesheet reader has to accept newlines
            // between the selector, the braces and the declaration.
            using (var bitmap = Render("<style>\n.pipe {\n  fill: #ff0000;\n}\n</style>" +
                "<rect class=\"pipe\" x=\"20\" y=\"20\" width=\"40\" height=\"40\"/>"))
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
        }

        [Fact]
        public void ReflectedLinearGradientIsPainted()
        {
            // x2 of 0.5 stretches the red-to-blue run over half of the 100-wide rectangle, so blue
            // lands near x 50, and reflect runs back to red near x 100.
            using (var bitmap = Render("<defs><linearGradient id=\"g\" x1=\"0\" y1=\"0\" x2=\"0.5\" y2=\"0\" spreadMethod=\"reflect\">" +
                "<stop offset=\"0\" stop-color=\"#ff0000\"/><stop offset=\"1\" stop-color=\"#0000ff\"/></linearGradient></defs>" +
                "<rect fill=\"url(#g)\" x=\"0\" y=\"0\" width=\"100\" height=\"100\"/>"))
            {
                // Red at both ends, blue in the middle where the gradient turns back.
                Assert.True(bitmap.GetPixel(2, 50).R > 200);
                Assert.True(bitmap.GetPixel(49, 50).B > 200);
                Assert.True(bitmap.GetPixel(97, 50).R > 200);
            }
        }

        [Fact]
        public void GradientStopStyleWithSpacesAfterSemicolonsIsRead()
        {
            // Both stops are the same blue, so the center pixel is pure blue only if stop-color is
            // read after "; " with its space.
            using (var bitmap = Render("<defs><linearGradient id=\"g\">" +
                "<stop offset=\"0\" style=\"stop-opacity:1; stop-color:#0000ff\"/><stop offset=\"1\" style=\"stop-opacity:1; stop-color:#0000ff\"/></linearGradient></defs>" +
                "<rect fill=\"url(#g)\" x=\"0\" y=\"0\" width=\"100\" height=\"100\"/>"))
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }

        /// <summary>
        /// If m0,50 were taken from the last point 90,40, the second triangle would start at 90,90
        /// and lie off the canvas. From 10,60 the triangle 10,60, 90,60, 90,90 covers x 70 from y
        /// 60 to 82.5, which includes pixel 70,70.
        /// </summary>
        [Fact]
        public void SubpathAfterCloseStartsFromTheClosedSubpathsStart()
        {
            // After z the current point is back at 10,10, so m0,50 starts the second triangle at 10,60.
            using (var bitmap = Render("<path d=\"M10,10 L90,10 L90,40 z m0,50 l80,0 l0,30 z\" fill=\"#000000\"/>"))
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(70, 70).ToArgb());
        }

        [Fact]
        public void QuadraticCurvesPassHalfwayToTheirControlPoints()
        {
            // Q peaks at y 30 (control y 10), T dips to y 70 (reflected control y 90). The white
            // rect keeps the drawing at its own scale.
            using (var bitmap = Render("<rect x=\"0\" y=\"0\" width=\"100\" height=\"100\" fill=\"#ffffff\"/>" +
                "<path d=\"M10,50 Q30,10 50,50 T90,50\" fill=\"#000000\"/>"))
            {
                // A quadratic curve's midpoint is (start + 2 × control + end) / 4, so y = (50 + 20
                // + 50) / 4 = 30 at x 30. The fill down to the closing line at y 50 leaves y 25
                // white and makes y 35 black.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 25).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(30, 35).ToArgb());
                // T reflects the control point 30,10 about 50,50 to 70,90, which gives a midpoint
                // y of (50 + 180 + 50) / 4 = 70 at x 70.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(70, 75).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(70, 65).ToArgb());
            }
        }

        [Fact]
        public void ImageDrawnFromASourceRectangleIsWrittenAtItsDestination()
        {
            using (var svg = new SvgGraphics(new SizeF(200, 100), GraphicsUnit.Pixel, 1))
            using (var image = new Bitmap(20, 20))
            {
                // The source rectangle is the whole 20 by 20 image, and the written attributes
                // must carry the destination position and size, not the source's.
                svg.DrawImage(image, new RectangleF(100, 50, 40, 40), new RectangleF(0, 0, 20, 20), GraphicsUnit.Pixel);
                var node = (XmlElement)svg.XmlDocument.GetElementsByTagName("image")[0];
                Assert.Equal("100", node.GetAttribute("x"));
                Assert.Equal("50", node.GetAttribute("y"));
                Assert.Equal("40", node.GetAttribute("width"));
            }
        }

        [Fact]
        public void ElementWithoutItsOwnCopyOrCloneIsCopied()
        {
            var marker = new SvgMarker();
            Assert.IsType<SvgMarker>(marker.Copy());
            // Clone is given an empty Hashtable, and both Copy and Clone must return an SvgMarker
            // rather than a base element type.
            Assert.IsType<SvgMarker>(marker.Clone(new Hashtable()));
        }

        [Fact]
        public void BlackHatchLinesStayInTheHatchImage()
        {
            var path = new GraphicsPath();
            path.AddRectangle(new RectangleF(0, 0, 16, 16));
            using (var brush = new System.Drawing.Drawing2D.HatchBrush(HatchStyle.Cross, Color.Black, Color.White))
            using (var image = (Bitmap)SvgHelper.ImageFromHatch(brush, path, 1))
            {
                // Any pixel that is exactly black shows that the cross-hatch lines are kept in the
                // generated image.
                bool black = false;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        black |= image.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
                Assert.True(black);
            }
        }

        [Fact]
        public void CornerRadiusOfAPercentageSizedRectIsKept()
        {
            // The 20-unit corner radius must survive the percent sizes, so pixel 1,1 falls outside
            // the rounded corner and stays white, while the center is filled.
            using (var bitmap = Render("<rect x=\"0\" y=\"0\" width=\"100%\" height=\"100%\" rx=\"20\" fill=\"#000000\"/>"))
            {
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
            }
        }

        [Fact]
        public void LetterSpacingIsTheWidthEachLetterAdds()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                // Subtracting the width of 9 x's from 10 x's cancels the fixed padding that
                // MeasureString adds, leaving the width of one letter, which may differ by up to
                // 10%.
                float letter = g.MeasureString("xxxxxxxxxx", font).Width - g.MeasureString("xxxxxxxxx", font).Width;
                Assert.InRange(UnitFormatter.GetLetterSpacing(new GdiGraphics(g), font), letter * 0.9f, letter * 1.1f);
            }
        }

        [Fact]
        public void LineCapIsTakenFromStrokeLinecapNotFromStrokeLinejoin()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            // The line sets square caps and round joins, so a cap taken from the join attribute
            // would show up as Round.
            File.WriteAllText(path, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">" +
                "<line x1=\"30\" y1=\"50\" x2=\"70\" y2=\"50\" stroke=\"#000000\" stroke-width=\"20\" stroke-linecap=\"square\" stroke-linejoin=\"round\"/></svg>");
            var content = new SvgContent();
            content.Parse(path);
            File.Delete(path);
            var pen = content.SvgList[0].Elements.Last().Pen;
            Assert.Equal(LineCap.Square, pen.StartCap);
            Assert.Equal(LineCap.Square, pen.EndCap);
        }

        [Fact]
        public void MidMarkersMoveWithTheirElementsTransform()
        {
            // The 6 by 6 marker is centered by refX and refY 3 on the middle vertex 50,10. The
            // transform moves that vertex to 50,60, so red is expected at 50,60 and the
            // untranslated spot 50,10 stays white.
            using (var bitmap = Render("<defs><marker id=\"m\" markerWidth=\"6\" markerHeight=\"6\" refX=\"3\" refY=\"3\" markerUnits=\"userSpaceOnUse\" fill=\"#ff0000\">" +
                "<rect width=\"6\" height=\"6\"/></marker></defs><rect width=\"100\" height=\"100\" fill=\"#ffffff\"/>" +
                "<polyline points=\"10,10 50,10 90,10\" fill=\"none\" stroke=\"#000000\" marker-mid=\"url(#m)\" transform=\"translate(0,50)\"/>"))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 60).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 10).ToArgb());
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap and disposes it; the SVG file is deleted as soon as
        /// it is parsed.
        /// </summary>
        private static Bitmap Render(string body)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            File.WriteAllText(path, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">" + body + "</svg>");
            var content = new SvgContent();
            content.Parse(path);
            File.Delete(path);

            var bitmap = new Bitmap(100, 100);
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                graphics.Clear(Color.White);
                content.Draw(graphics, new RectangleF(0, 0, 100, 100));
            }
            return bitmap;
        }
    }
}
