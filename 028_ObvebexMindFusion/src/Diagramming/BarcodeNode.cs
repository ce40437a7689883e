using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Barcodes;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Graphs;
using Obvebex.MindFusion.Json;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;
using SolidBrush = System.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Represents a barcode diagram node
    /// </summary>
    /// <remarks>
    /// <para>
    /// The BarcodeNode class provides functionality to use 2D and 1D barcodes with the Diagram control.
    /// 1D barcodes are: Codabar, Code128, Code2of5, Code39, Code93, Ean13, Ean8, UpcA, UpcE.
    /// 2D barcodes are: QR barcodes.
    /// </para>
    /// </remarks>
    /// <example>
    /// <para>
    /// This sample shows how to setup a barcode node:
    /// </para>
    /// <code lang="C#">
    /// BarcodeNode node = diagram.Factory.CreateBarcodeNode();
    /// node.Format = BarcodeFormat.Code39;
    /// node.Content = "Code39";
    /// </code>
    /// <code lang="VB.NET">
    /// Dim node As BarcodeNode = diagram.Factory.CreateBarcodeNode()
    /// node.Format = BarcodeFormat.Code39
    /// node.Content = "Code39"
    /// </code>
    /// </example>
    /// <seealso cref="DiagramNode"/>
    public class BarcodeNode : DiagramNode
    {

        /// <summary>
        /// Initializes a new instance of the BarcodeNode class.
        /// </summary>
        public BarcodeNode()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BarcodeNode class.
        /// </summary>
        /// <param name="parent">The diagram that owns this node.</param>
        public BarcodeNode(Diagram parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Copy constructor;  constructs a new BarcodeNode as a copy of the prototype diagram node.
        /// </summary>
        /// <param name="prototype">Node to copy.</param>
        /// <remarks>Note that on a copied barcode node the Content has to be set explicitly.</remarks>
        public BarcodeNode(BarcodeNode prototype)
            : base(prototype)
        {
            // The cached barcode is not copied; the copy builds its own from its own text on first
            // draw.
            this.format = prototype.format;
            this.qrCorrectionLevel = prototype.qrCorrectionLevel;
            this.barColor = prototype.barColor;
        }

        #region Specialized by all shapes

        /// <summary>
        /// Adapts the node's graphics to the barcode library's drawing callbacks. It is created for
        /// a single DrawLocal call and reads the bar colour, text brush and font from the node at
        /// draw time.
        /// </summary>
        private class Canvas : BarcodeCanvas
        {
            public Canvas(IGraphics graphics, BarcodeNode node)
            {
                this.graphics = graphics;
                this.node = node;
            }

            public void DrawRect(double x, double y, double w, double h)
            {
                // Anti-aliasing is turned off so bar edges are not blended. The previous mode is
                // restored afterwards so the rest of the node is drawn as before.
                SmoothingMode old = graphics.SmoothingMode;

                graphics.SmoothingMode = SmoothingMode.None;

                // Each bar grows by one eighth of a device pixel, in node units, so abutting bars
                // overlap slightly. For example, with millimetres at 96 dpi one pixel is 25.4 / 96
                // ≈ 0.265 mm, so a bar grows by about 0.033 mm.
                double pixel = MeasureUnit.Pixel.Convert(1.0, node.MeasureUnit, graphics);
                w += pixel / 8;
                h += pixel / 8;

                using (SolidBrush brush = new SolidBrush(node.barColor))
                {
                    graphics.FillRectangle(brush, (float)x, (float)y, (float)w, (float)h);
                }

                graphics.SmoothingMode = old;
            }

            /// <summary>
            /// The character is centred horizontally on x, with its top at y. The brush is created
            /// per call and disposed right after.
            /// </summary>
            public void DrawChar(double x, double y, char c)
            {
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Center;

                using (Brush temp = node.EffectiveTextBrush.CreateGdiBrush(node.Bounds))
                {
                    graphics.DrawString(c.ToString(), node.EffectiveFont, temp, (float)x, (float)y, format);
                }
            }

            /// <summary>
            /// Same placement as DrawChar: centred on x, top at y.
            /// </summary>
            public void DrawString(double x, double y, string s)
            {
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Center;

                using (Brush temp = node.EffectiveTextBrush.CreateGdiBrush(node.Bounds))
                {
                    graphics.DrawString(s, node.EffectiveFont, temp, (float)x, (float)y, format);
                }
            }

            /// <summary>
            /// Despite the name, this converts millimetres to the node's measure unit. Positions
            /// and sizes use the same conversion.
            /// </summary>
            public double MillimeterToPixelPos(double c)
            {
                return MeasureUnit.Millimeter.Convert(c, node.MeasureUnit, graphics);
            }

            public double MillimeterToPixelSize(double c)
            {
                return MeasureUnit.Millimeter.Convert(c, node.MeasureUnit, graphics);
            }

            private IGraphics graphics;
            BarcodeNode node;
        }

        /// <summary>
        /// Lazily built barcode. A change of content, format or correction level sets it to null,
        /// and EnsureBarcode rebuilds it on the next draw.
        /// </summary>
        private Barcode barcode;
        private BarcodeFormat format = BarcodeFormat.QR;
        private CorrectionLevel qrCorrectionLevel = CorrectionLevel.M;
        /// <summary>
        /// The colour is read through the canvas at draw time, so changing it does not require
        /// rebuilding the barcode.
        /// </summary>
        private Color barColor = Color.Black;

        /// <summary>
        /// Renders this node.
        /// </summary>
        /// <param name="graphics">The graphics device to render to.</param>
        /// <param name="options">Specifies how the node must be rendered.</param>
        public override void DrawLocal(IGraphics graphics, RenderOptions options)
        {
            // Background and frame are drawn first, so the barcode appears on top of them.
            using (Brush brush = EffectiveBrush.CreateGdiBrush(Bounds))
            {
                graphics.FillRectangle(brush, GetLocalBounds());
            }

            using (Pen pen = EffectivePen.CreateGdiPen(graphics))
            {
                graphics.DrawRectangle(pen, GetLocalBounds());
            }

            EnsureBarcode();
            BarcodeNode.Canvas canvas = new BarcodeNode.Canvas(graphics, this);
            // The library lays out in millimetres, so the node size is converted from node units
            // to millimetres here, and the canvas converts back when drawing.
            barcode.Draw(canvas,
                MeasureUnit.Convert(Bounds.Width, MeasureUnit.Millimeter, graphics),
                MeasureUnit.Convert(Bounds.Height, MeasureUnit.Millimeter, graphics));
        }

        /// <summary>
        /// Builds the barcode only when none is cached. Any exception while building, such as
        /// content the chosen format cannot encode, yields InvalidCode, so the node draws only its
        /// background and frame instead of failing the render.
        /// </summary>
        private void EnsureBarcode()
        {
            if (barcode == null)
            {
                try
                {
                    if (Format == BarcodeFormat.QR)
                    {
                        barcode = new BarcodeQR(Content, QRCorrectionLevel);
                    }
                    else
                    {
                        barcode = new Barcode1D(Content, Format);
                        // Reserves one font height, in the node's measure unit, for the characters
                        // drawn through DrawChar and DrawString.
                        barcode.HeightMeasurePadding = FontHeight();
                    }
                }
                catch (Exception)
                {
                    barcode = new InvalidCode();
                }
            }
        }

        /// <summary>
        /// World-unit fonts are taken as already in node units. Other units are converted. For
        /// example, 9 pt in millimetres is 9 × 25.4 / 72 ≈ 3.18 mm.
        /// </summary>
        private double FontHeight()
        {
            Font font = EffectiveFont;
            if (font.Unit == GraphicsUnit.World)
                return font.Size;
            else
                return MeasureUnit.FromGraphicsUnit(font.Unit).Convert(font.Size, MeasureUnit);
        }
        #endregion

        #region Specialized by DiagramNode

        /// <summary>
        /// Creates a new instance of the BarcodeNodeProperties class and initializes it with the current node properties.
        /// </summary>
        /// <returns>A new BarcodeNodeProperties instance containing the diagram node's current properties.</returns>
        protected internal override DiagramItemProperties CreateProperties()
        {
            return new BarcodeNodeProperties();
        }

        /// <summary>
        /// Saves the diagram node's current properties to the specified BarcodeNodeProperties instance.
        /// </summary>
        /// <param name="props">A BarcodeNodeProperties instance to save the diagram node's current properties to.</param>
        protected internal override void SaveProperties(DiagramItemProperties props)
        {
            // Base properties are saved first, then the three barcode settings that
            // RestoreProperties reads back.
            base.SaveProperties(props);
            BarcodeNodeProperties barcodeNodeProperties = (BarcodeNodeProperties)props;
            barcodeNodeProperties.Format = this.Format;
            barcodeNodeProperties.QRCorrectionLevel = this.QRCorrectionLevel;
            barcodeNodeProperties.BarColor = this.BarColor;
        }

        /// <summary>
        /// Restores the diagram node's properties from the specified BarcodeNodeProperties instance.
        /// </summary>
        /// <param name="props">A BarcodeNodeProperties instance.</param>
        protected internal override void RestoreProperties(DiagramItemProperties props)
        {
            // The values go through the public setters, which mark the diagram dirty and repaint
            // whenever a value differs.
            BarcodeNodeProperties barcodeNodeProperties = (BarcodeNodeProperties)props;
            this.Format = barcodeNodeProperties.Format;
            this.QRCorrectionLevel = barcodeNodeProperties.QRCorrectionLevel;
            this.BarColor = barcodeNodeProperties.BarColor;
            // The cache is dropped unconditionally so the barcode is rebuilt even when the setters
            // saw no change.
            barcode = null;
            base.RestoreProperties(props);
        }

        /// <summary>
        /// Saves the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="writer">A BinaryWriter.</param>
        /// <param name="context">A serialization context.</param>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            base.SaveTo(writer, context);

            // Binary layout after the base data is format, correction level, colour. LoadFrom
            // reads them in the same order. The enums are stored as int, so renumbering their
            // members changes what old files mean.
            writer.Write((int)format);
            writer.Write((int)qrCorrectionLevel);
            context.SaveColor(barColor);
        }

        /// <summary>
        /// Restores the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="reader">A BinaryReader.</param>
        /// <param name="context">A deserialization context.</param>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);

            // Files older than version 62 hold the content string here, after the base data.
            // SaveTo no longer writes it in this block.
            if (context.FileVersion < 62)
            {
                SetText(reader.ReadString());
            }

            format = (BarcodeFormat)reader.ReadInt32();
            qrCorrectionLevel = (CorrectionLevel)reader.ReadInt32();
            barColor = context.LoadColor();
            // The fields are assigned directly, bypassing the setters, so the cache has to be
            // cleared by hand.
            barcode = null;
        }

        /// <summary>
        /// Saves the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="xmlElement">The XmlElement the xml date should be added to.</param>
        /// <param name="context">XML persistence context</param>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            context.WriteEnum(format, "Format", xmlElement);
            context.WriteEnum(qrCorrectionLevel, "QRCorrectionLevel", xmlElement);
            context.WriteColor(barColor, "BarColor", xmlElement);
        }

        /// <summary>
        /// Restored the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="xmlElement">The XmlElement to read date from.</param>
        /// <param name="context">XML persistence context</param>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // The Content element is optional. When it is absent, the text loaded by the base is
            // kept.
            XmlNode node = xmlElement.SelectSingleNode("Content");
            if (node != null)
                SetText(context.ReadString("Content", xmlElement));

            // Unlike Content, these three elements are read unconditionally.
            format = (BarcodeFormat)context.ReadEnum("Format", xmlElement);
            qrCorrectionLevel = (CorrectionLevel)context.ReadEnum("QRCorrectionLevel", xmlElement);
            barColor = context.ReadColor("BarColor", xmlElement);
            barcode = null;
        }

        /// <summary>
        /// Saves the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="obj">The JsonObject the json date should be added to.</param>
        /// <param name="context">Json persistence context</param>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            base.SaveToJson(obj, context);

            // JSON carries the content explicitly, next to the base data.
            obj.Add("content", Content);
            obj.Add("format", context.WriteEnum(format));
            obj.Add("qrCorrectionLevel", context.WriteEnum(qrCorrectionLevel));
            obj.Add("barColor", context.WriteColor(barColor));
        }

        /// <summary>
        /// Restored the extended properties of the BarcodeNode.
        /// </summary>
        /// <param name="obj">The JsonObject to read date from.</param>
        /// <param name="context">Json persistence context</param>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            base.LoadFromJson(obj, context);

            // Every key is optional. A missing key leaves the current value in place.
            if (obj.GetValue("content") != null)
                Content = (string)obj["content"];

            if (obj.GetValue("format") != null)
                format = (BarcodeFormat)context.ReadEnum(obj["format"]);

            if (obj.GetValue("qrCorrectionLevel") != null)
                qrCorrectionLevel = (CorrectionLevel)context.ReadEnum(obj["qrCorrectionLevel"]);

            if (obj.GetValue("barColor") != null)
                barColor = context.ReadColor(obj["barColor"]);
        }

        #endregion

        #region Specialized properties
        /// <summary>
        /// Gets or sets the content of the barcode.
        /// Call Diagram.Invalidate or Diagram.Refresh to redraw the barcode node.
        /// </summary>
        /// <seealso cref="TextChanged"/>
        /// <seealso cref="OnTextChanged"/>
        public string Content
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Invoked when text is set.
        /// </summary>
        /// <remarks>Raises the <see cref="DiagramNode.TextChanged"/> event</remarks>
        protected override void OnTextChanged()
        {
            // The cache is cleared before the base raises TextChanged, so handlers that redraw
            // already see the new content.
            barcode = null;
            base.OnTextChanged();
        }

        /// <summary>
        /// Gets or sets the format of the barcode. See BarcodeFormat for the possible values.
        /// </summary>
        /// <seealso cref="BarcodeFormat"/>
        public BarcodeFormat Format
        {
            get
            {
                return format;
            }
            set
            {
                // Assigning the current value is a no-op: the diagram is not marked dirty and
                // nothing is repainted.
                if (format != value)
                {
                    format = value;
                    barcode = null;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Gets or sets the correction level for Barcode2D.
        /// </summary>
        /// <seealso cref="CorrectionLevel"/>
        public CorrectionLevel QRCorrectionLevel
        {
            get { return qrCorrectionLevel; }
            set 
            { 
                if (qrCorrectionLevel != value)
                {
                    qrCorrectionLevel = value;
                    barcode = null;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// The barcode is drawn by using this color.
        /// </summary>
        public Color BarColor
        {
            get { return barColor; }
            set 
            {
                if (barColor != value)
                {
                    // The cached barcode is kept because the colour is only read when drawing.
                    barColor = value;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }
        #endregion
    }
}
