/*
 * Defines the drawing surface that barcodes are rendered onto: rectangles, single characters and
 * strings, plus conversion of millimeter positions and sizes to pixels.
 */
namespace Obvebex.MindFusion.Barcodes
{
    public interface BarcodeCanvas
    {
        void DrawRect(double x, double y, double w, double h);
        void DrawChar(double x, double y, char c);
        void DrawString(double x, double y, string s);

        double MillimeterToPixelPos(double c);
        double MillimeterToPixelSize(double c);
    }
}
