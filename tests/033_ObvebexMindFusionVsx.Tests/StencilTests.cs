/*
 * Checks that a stencil built from the inline VDX document comes out with its cell formulas
 * evaluated, that values depending on the width follow a resized shape, and that geometry still
 * draws the same after a save and load in the stencil's XML and binary formats. Load writes the
 * document to a temporary file, reads it into a Stencil over System.Drawing colors and images, and
 * deletes the file. Draw replays every geometry of a shape through a recording visitor and returns
 * the steps as strings, so the tests can compare drawings as lists.
 */
using System.Drawing;
using System.Xml;
using Obvebex.MindFusion.Vsx;
using Xunit;

namespace Obvebex.MindFusion.Vsx.Tests
{
    /// <summary>Colors and images as System.Drawing types.</summary>
    class GdiPlatform : IPlatformHelper<Color, Image>
    {
        /// <summary>
        /// ColorTranslator reads HTML notation, the form of the document's ColorEntry RGB values
        /// such as "#000000".
        /// </summary>
        public Color CreateColor(string value) => ColorTranslator.FromHtml(value);
        public Color CreateColor(int r, int g, int b) => Color.FromArgb(r, g, b);
        public Color CreateColor(int a, int r, int g, int b) => Color.FromArgb(a, r, g, b);
        public string ToString(Color color) => ColorTranslator.ToHtml(color);
        public Image CreateImage(Stream stream) => Image.FromStream(stream);
        /// <summary>
        /// Saving with RawFormat keeps the format the image was read in.
        /// </summary>
        public void SaveImage(Stream stream, Image image) => image.Save(stream, image.RawFormat);
        public int GetA(Color color) => color.A;
        public int GetR(Color color) => color.R;
        public int GetG(Color color) => color.G;
        public int GetB(Color color) => color.B;
    }

    /// <summary>Writes the visited geometry rows as text.</summary>
    class RecordingVisitor : GeometryVisitor
    {
        /// <summary>
        /// Only MoveTo, LineTo and ArcTo record their coordinates; the other rows record just a
        /// letter, so comparisons see only whether such rows occur.
        /// </summary>
        public readonly List<string> Steps = new List<string>();
        public override void MoveTo(double x, double y) => Steps.Add($"M {x} {y}");
        public override void LineTo(double x, double y) => Steps.Add($"L {x} {y}");
        public override void ArcTo(double x, double y, double a) => Steps.Add($"A {x} {y} {a}");
        public override void EllipticalArcTo(double a, double b, double x, double y, double c, double d) => Steps.Add("E");
        public override void Ellipse(double x, double y, double a, double b, double c, double d) => Steps.Add("O");
        public override void PolylineTo(double x, double y, double[] coordinates) => Steps.Add("P");
    }

    public class StencilTests
    {
        /// <summary>
        /// Worked values: User.Size is 12.7 mm = 0.5, so Width = 0.5*2 = 1 and Height = 1*0.5 =
        /// 0.5; Scratch X1 = 1*0.25 = 0.25 and Y1 = 0.5 because Width &gt; 0.5; Geometry1.X1/Y1
        /// point back at the MoveTo row (0, 0).
        /// </summary>
        const string Vdx = @"<VisioDocument xmlns='http://schemas.microsoft.com/visio/2003/core'>
 <Colors><ColorEntry IX='0' RGB='#000000'/></Colors>
 <StyleSheets><StyleSheet ID='0'><Line><LineColor>0</LineColor><LineWeight>0.01</LineWeight><LinePattern>1</LinePattern></Line></StyleSheet></StyleSheets>
 <Masters><Master ID='2' NameU='Valve'><Shapes><Shape ID='5' LineStyle='0' FillStyle='0'>
  <XForm><PinX>1</PinX><PinY>1</PinY><Width F='User.Size*2'>0</Width><Height F='GUARD(Width*0.5)'>0</Height>
   <LocPinX F='Width*0.5'>0</LocPinX><LocPinY F='Height*0.5'>0</LocPinY><Angle F='90 deg'>0</Angle></XForm>
  <Line><LinePattern F='THEMEVAL(""LinePattern"")'>2</LinePattern></Line>
  <User NameU='Size' ID='1'><Value F='12.7 mm'>0.5</Value></User>
  <Connection ID='1'><X F='Width*0.5'>0</X><Y F='Height'>0</Y></Connection>
  <Act NameU='Open' ID='1'><Checked F='IF(Width>1,1,0)'>0</Checked></Act>
  <Scratch IX='0'><X F='Width*0.25'>0</X><Y F='IF(Width>0.5,Height,0)'>0</Y></Scratch>
  <Geom IX='0'><NoFill>0</NoFill><NoLine>0</NoLine><NoShow>0</NoShow>
   <MoveTo IX='1'><X F='Width*0'>0</X><Y F='Height*0'>0</Y></MoveTo>
   <LineTo IX='2'><X F='Width'>0</X><Y F='Height*0'>0</Y></LineTo>
   <LineTo IX='3'><X F='Scratch.X1'>0</X><Y F='Scratch.Y1'>0</Y></LineTo>
   <LineTo IX='4'><X F='Geometry1.X1'>0</X><Y F='Geometry1.Y1'>0</Y></LineTo>
  </Geom>
 </Shape></Shapes></Master></Masters>
</VisioDocument>";

        static Stencil<Color, Image> Load()
        {
            // A fresh GUID name keeps runs from reading or deleting each other's files.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vsx");
            File.WriteAllText(path, Vdx);
            var stencil = new Stencil<Color, Image>(new GdiPlatform());
            // The file can be deleted right after this call, since the tests only use the loaded
            // stencil.
            stencil.LoadFromXml(path);
            File.Delete(path);
            return stencil;
        }

        static List<string> Draw(Shape<Color, Image> shape)
        {
            var visitor = new RecordingVisitor();
            foreach (Geometry geometry in shape.Geometries)
                visitor.Visit(geometry);
            return visitor.Steps;
        }

        [Fact]
        public void ShapeFormulasOfALoadedStencilAreEvaluated()
        {
            var shape = Load().MastersByName["Valve"].Shapes[0];

            Assert.Equal(1.0, shape.Width, 6);
            Assert.Equal(0.5, shape.Height, 6);
            Assert.Equal(Math.PI / 2, shape.Angle, 6);
            // The test expects 2, the value stored in the LinePattern cell.
            Assert.Equal(2, shape.LinePattern);
            Assert.False(shape.Geometries[0].NoFill);
            // Traced from the formulas: MoveTo (0,0), LineTo (Width, 0) = (1,0), LineTo the
            // scratch row (0.25, 0.5), LineTo back to the first row (0,0).
            Assert.Equal(new[] { "M 0 0", "L 1 0", "L 0.25 0.5", "L 0 0" }, Draw(shape));
        }

        [Fact]
        public void ConnectionPointsAndActionsFollowAResizedShape()
        {
            var master = Load().MastersByName["Valve"];
            var shape = master.Shapes[0];
            // At Width 1: X = 1*0.5 = 0.5, and Checked = 0 because 1 > 1 fails.
            Assert.Equal(0.5, Convert.ToDouble(shape.Connections[0].X), 6);
            Assert.Equal(0.0, Convert.ToDouble(shape.Actions["Open"].Checked), 6);

            shape.Width = 4;
            // After the width is set, Invalidate on the master is called before reading again; the
            // test expects X = 4*0.5 = 2 and Checked = 1 since 4 > 1.
            master.Invalidate();

            Assert.Equal(2.0, Convert.ToDouble(shape.Connections[0].X), 6);
            Assert.Equal(1.0, Convert.ToDouble(shape.Actions["Open"].Checked), 6);
        }

        [Fact]
        public void GeometryFormulasSurviveTheStencilsOwnFormats()
        {
            var stencil = Load();
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("Stencil")) as XmlElement;
            // The XML round trip saves into a "Stencil" element and loads a new stencil from that
            // same element.
            stencil.SaveTo(root);
            var fromXml = new Stencil<Color, Image>(new GdiPlatform());
            fromXml.LoadFrom(root);

            var stream = new MemoryStream();
            stencil.SaveTo(new BinaryWriter(stream));
            // The stream must be rewound, or the reader starts at its end.
            stream.Position = 0;
            var fromBinary = new Stencil<Color, Image>(new GdiPlatform());
            fromBinary.LoadFrom(new BinaryReader(stream));

            // The drawing of the loaded stencil is the reference; both copies must produce the
            // same steps.
            var expected = Draw(stencil.Masters[0].Shapes[0]);
            Assert.Equal(expected, Draw(fromXml.Masters[0].Shapes[0]));
            Assert.Equal(expected, Draw(fromBinary.Masters[0].Shapes[0]));
        }
    }
}
