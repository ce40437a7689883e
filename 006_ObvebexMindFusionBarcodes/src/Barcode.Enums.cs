/*
 * Declares the barcode formats the library names and the four error correction levels.
 */
namespace Obvebex.MindFusion.Barcodes
{
    public enum BarcodeFormat
    { 
        UPCA, 
        UPCE, 
        EAN13, 
        EAN8, 
        QR, 
        Code128
    }

    public enum CorrectionLevel
    { 
        L,  // 7%
        M,  // 15%
        Q,  // 25%
        H   // 30%
    }
}
