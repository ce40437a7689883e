/*
 * Abstract base for barcodes that draw onto a BarcodeCanvas at natural size or fitted to a given
 * size, and measure themselves.
 */
namespace Obvebex.MindFusion.Barcodes {
    public abstract class Barcode {
        public double DesiredWidth { get; set; }

        public double DesiredHeight { get; set; }

        public double HeightMeasurePadding { get; set; }

        public abstract void Draw(BarcodeCanvas canvas);

        public abstract void Draw(BarcodeCanvas canvas, double width, double height);

        public abstract void Measure(BarcodeCanvas canvas);
    }
}
