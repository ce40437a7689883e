/*
 * Barcode whose draw and measure methods do nothing; BarcodeNode falls back to it when building
 * its barcode throws.
 */
using Obvebex.MindFusion.Barcodes;

namespace Obvebex.MindFusion.Diagramming
{
    internal class InvalidCode : Barcode
    {
        public override void Draw(BarcodeCanvas canvas)
        {
        }

        public override void Draw(BarcodeCanvas canvas, double width, double height)
        {
        }

        public override void Measure(BarcodeCanvas canvas)
        {
        }
    }
}
