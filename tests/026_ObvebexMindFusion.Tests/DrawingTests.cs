/*
 * Tests that drawing goes through the IGraphics wrapper onto real GDI+ bitmaps, and that pens and
 * brushes keep their settings through three text forms. Each drawing test wraps a Graphics made
 * from a Bitmap in GdiGraphics, draws, and then reads pixels back with GetPixel. The nested using
 * blocks dispose the wrapper first, then the Graphics, then the bitmap. The other tests build pens
 * and brushes and write them out through GraphicObject.Serialize, the BrushCollection type
 * converter or a JsonContext. They then read them back and compare colors, styles and patterns.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Text;
using Xunit;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using TextureBrush = Obvebex.MindFusion.Drawing.TextureBrush;

namespace Obvebex.MindFusion.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void DrawsShapesAndTextThroughIGraphics()
        {
            using (var bitmap = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                graphics.Clear(Color.White);
                // CreateGdiBrush turns the library's SolidBrush into a GDI brush for the given
                // bounds, and the using block disposes that returned brush after the fill.
                using (var brush = new SolidBrush(Color.Blue).CreateGdiBrush(new RectangleF(10, 10, 40, 40)))
                    graphics.FillEllipse(brush, 10, 10, 40, 40);
                // CreateGdiPen takes the IGraphics, so the pen width can follow the current
                // transform, as the zero-width test below checks.
                using (var pen = new Pen(Color.Red, 3).CreateGdiPen(graphics))
                    graphics.DrawLine(pen, 0, 80, 100, 80);
                var font = new Font(FontFamily.GenericSansSerif, 10);
                graphics.DrawString("Pipe", font, Brushes.Black, new PointF(55, 5));

                // Setup measures the string with the given graphics and font, and the test only
                // requires that the first word and the whole text get a positive size.
                var text = new PlainText();
                text.Setup("Pump station", graphics, font);
                // Pixel 30,30 is the center of the 40 by 40 ellipse at 10,10, and pixel 50,80 lies
                // on the 3-wide line drawn along y 80.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(30, 30).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 80).ToArgb());
                // The text is drawn from 55,5, so row 12 crosses the glyphs, and at least one
                // pixel from x 55 to 94 must be dark, with red below 128.
                Assert.Contains(Enumerable.Range(55, 40), x => bitmap.GetPixel(x, 12).R < 128);
                Assert.True(text.Words[0].Width > 0 && text.Height > 0);
            }
        }

        [Fact]
        public void DrawImageAlignsImageInsideRectangle()
        {
            using (var bitmap = new Bitmap(100, 100))
            using (var image = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                // Matching the image DPI to the target keeps the 10 by 10 image 10 pixels wide
                // when drawn, so with BottomRight the test expects green at 95,95 and white at the
                // center.
                image.SetResolution(g.DpiX, g.DpiY);
                using (var ig = Graphics.FromImage(image))
                    ig.Clear(Color.Green);
                graphics.Clear(Color.White);
                Utilities.DrawImage(graphics, image, new RectangleF(0, 0, 100, 100), ImageAlign.BottomRight);
                Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(95, 95).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
            }
        }

        [Fact]
        public void ZeroWidthPenIsOneDevicePixelAtAnyZoom()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bitmap))
            using (IGraphics graphics = new GdiGraphics(g))
            {
                // At scale 4 one device pixel is 0.25 world units, so a width-0 pen must be built
                // 0.25 wide to stay one pixel; the check uses 3 decimal places.
                graphics.ScaleTransform(4, 4);
                using (var pen = new Pen(Color.Black, 0).CreateGdiPen(graphics))
                    Assert.Equal(0.25f, pen.Width, 3);
            }
        }

        [Fact]
        public void PensAndBrushesSurviveTheirTextForm()
        {
            // A hatch-brush pen with a custom dash pattern puts a nested brush and a float array
            // into the serialized text.
            var pen = new Pen(new HatchBrush(HatchStyle.Cross, Color.Red, Color.White), 2)
            {
                DashStyle = DashStyle.Custom,
                DashPattern = new[] { 1f, 2.5f }
            };
            var gradient = new LinearGradientBrush(Color.Red, Color.Blue, 45);
            gradient.InterpolationColors = new ColorBlend
            {
                Colors = new[] { Color.Red, Color.White, Color.Blue },
                Positions = new[] { 0f, 0.5f, 1f }
            };

            // Two serialized pens joined by a comma must come back as two entries, despite the
            // nested brush and dash pattern inside each one.
            var pens = new PenCollection(GraphicObject.Serialize(pen) + "," + GraphicObject.Serialize(pen));
            var brushes = new BrushCollection(GraphicObject.Serialize(gradient));

            Assert.Equal(2, pens.Count);
            // Assert.Equal uses Equals, so the pen read from text must equal the original by
            // value.
            Assert.Equal(pen, pens[1]);
            Assert.IsType<HatchBrush>(pens[1].Brush);
            Assert.Equal(new[] { 1f, 2.5f }, pens[1].DashPattern);
            Assert.Equal(gradient, brushes[0]);
            Assert.Equal(Color.White.ToArgb(), ((LinearGradientBrush)brushes[0]).InterpolationColors.Colors[1].ToArgb());
        }

        [Fact]
        public void BrushListKeepsItsBrushesThroughItsTypeConverter()
        {
            var brushes = new BrushCollection();
            brushes.Add(new SolidBrush(Color.Red));
            // This texture brush has no image, and only its wrap mode is checked after the round
            // trip.
            brushes.Add(new TextureBrush(null, WrapMode.TileFlipX));
            var converter = TypeDescriptor.GetConverter(typeof(BrushCollection));

            // The invariant-string conversions keep the text free of the test machine's culture,
            // for example its decimal separator.
            var read = (BrushCollection)converter.ConvertFromInvariantString(converter.ConvertToInvariantString(brushes));

            Assert.Equal(2, read.Count);
            Assert.Equal(Color.Red.ToArgb(), ((SolidBrush)read[0]).Color.ToArgb());
            Assert.Equal(WrapMode.TileFlipX, ((TextureBrush)read[1]).WrapMode);
        }

        [Fact]
        public void BrushesRoundTripThroughJson()
        {
            var context = new JsonContext();
            var obj = new JsonObject();
            obj.Add("fill", context.WriteBrush(new LinearGradientBrush(Color.Red, Color.Blue, 90)));
            obj.Add("stroke", context.WritePen(new Pen(Color.Green)));
            obj.Add("name", "valve");

            // The same context is passed to the serializer, the parser, ReadBrush and ReadPen.
            string json = new Serializer().Serialize(obj, context);
            JsonObject read = new Parser().ReadJsonObject(json, context);

            var fill = Assert.IsType<LinearGradientBrush>(context.ReadBrush(read["fill"]));
            Assert.Equal(Color.Blue.ToArgb(), fill.LinearColors[1].ToArgb());
            Assert.Equal(90f, fill.Angle);
            Assert.Equal(Color.Green.ToArgb(), context.ReadPen(read["stroke"]).Color.ToArgb());
            Assert.Equal("valve", (string)read["name"]);
        }
    }
}
