/*
 * Checks three behaviours: a document whose single page has no title surviving a stream round
 * trip, a link label drawn at the end the label position names, and a folded container's copy
 * unfolding to the size the original had before folding.
 */
using System.Drawing;
using System.IO;
using Obvebex.MindFusion.Diagramming;
using Xunit;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming.Tests
{
    public class DocumentAndLabelTests
    {
        [Fact]
        public void DocumentWithAnUntitledPageSavesToAStreamAndLoadsBack()
        {
            var document = new DiagramDocument();
            // The page is never given a title, and the test expects the document to save and load
            // anyway.
            var page = new DiagramPage();
            page.Factory.CreateShapeNode(10, 10, 40, 30).Text = "Pump";
            document.Pages.Add(page);

            var stream = new MemoryStream();
            document.SaveToStream(stream);
            stream.Position = 0;
            var loaded = new DiagramDocument();
            loaded.LoadFromStream(stream);

            Assert.Single(loaded.Pages);
            Assert.Equal("Pump", ((ShapeNode)loaded.Pages[0].Nodes[0]).Text);
        }

        [Fact]
        public void LabelAtTheFullLinkLengthIsDrawnAtTheLinksEnd()
        {
            var diagram = new Diagram { MeasureUnit = MeasureUnit.Pixel, Bounds = new RectangleF(0, 0, 200, 60) };
            var a = diagram.Factory.CreateShapeNode(0, 20, 20, 20);
            var b = diagram.Factory.CreateShapeNode(180, 20, 20, 20);
            var link = diagram.Factory.CreateDiagramLink(a, b);
            var label = link.AddLabel("X");
            label.Brush = new SolidBrush(Color.Red);
            // A position of 1 means the full link length, which puts the label at the destination
            // end.
            label.SetLinkLengthPosition(1);

            using (Bitmap bitmap = diagram.CreateImage(96))
            {
                // The pixel at the link's end point must be the label's red, and the pixel at the
                // start point must not be.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel((int)link.EndPoint.X, (int)link.EndPoint.Y).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel((int)link.StartPoint.X, (int)link.StartPoint.Y).ToArgb());
            }
        }

        [Fact]
        public void CopyOfAFoldedContainerUnfoldsToTheOriginalSize()
        {
            var diagram = new Diagram();
            var container = diagram.Factory.CreateContainerNode(10, 10, 80, 60);
            container.Foldable = true;
            container.Folded = true;

            // The container is copied while folded, then unfolded on the copy. The copy must
            // return to the original 80×60 rather than keep its folded size.
            var copy = (ContainerNode)container.Clone(false);
            diagram.Nodes.Add(copy);
            copy.Folded = false;

            Assert.Equal(new SizeF(80, 60), copy.Bounds.Size);
        }
    }
}
