using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Barcodes;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Stores the properties of a BarcodeNode.
    /// </summary>
    /// <seealso cref="DiagramNodeProperties"/>
    public class BarcodeNodeProperties: DiagramNodeProperties
    {
        /// <summary>
        /// Filled by BarcodeNode.SaveProperties and read back by BarcodeNode.RestoreProperties.
        /// </summary>
        internal BarcodeFormat Format { get; set; }
        internal CorrectionLevel QRCorrectionLevel { get; set; }
        internal Color BarColor { get; set; }
    }
}
