/*
 * Builds one shared default look for barcode nodes in the static constructor, which runs once
 * before the class is first used: a 9 point regular font, a white fill, a light gray outline of
 * thickness 0, a solid dash style, black text and a transparent shadow brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Specifies a barcode shape.
    /// </summary>
    public class BarcodeNodeStyle : DiagramNodeStyle
    {
        #region Style

        /// <summary>
        /// Because the field is readonly, only the reference is fixed; the style's properties can
        /// still be changed after construction.
        /// </summary>
        internal readonly static BarcodeNodeStyle Default;

        /// <summary>
        /// Initializes the default shape style.
        /// </summary>
        static BarcodeNodeStyle()
        {
            Default = new BarcodeNodeStyle();
            Default.FontFamily = "Microsoft Sans Serif";
            Default.FontSize = 9;
            Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;
            Default.Brush = new MindFusion.Drawing.SolidBrush(Color.White);
            Default.Stroke = new MindFusion.Drawing.SolidBrush(Color.LightGray);
            Default.StrokeThickness = 0;
            Default.StrokeDashStyle = DashStyle.Solid;
            Default.ShadowBrush = new MindFusion.Drawing.SolidBrush(Color.Transparent);
            Default.TextBrush = new MindFusion.Drawing.SolidBrush(Color.Black);
        }

        #endregion
    }
}
