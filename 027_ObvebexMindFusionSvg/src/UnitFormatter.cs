using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml.XPath;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SD = System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using Obvebex.MindFusion.Drawing;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;
using SolidBrush = System.Drawing.SolidBrush;
using LinearGradientBrush = System.Drawing.Drawing2D.LinearGradientBrush;
using HatchBrush = System.Drawing.Drawing2D.HatchBrush;
using PathGradientBrush = System.Drawing.Drawing2D.PathGradientBrush;
using TextureBrush = System.Drawing.TextureBrush;

# nullable disable
namespace Obvebex.MindFusion.Svg
{
    /// <summary>
    /// The class represents a <see cref="ICustomFormatter">ICustomFormatter</see> object, which perfoms basic conversions and basic work with the SVG
    /// </summary>
    internal sealed class UnitFormatter : ICustomFormatter, IFormatProvider
    {
        #region Windows API Using

        /// <summary>
        /// Win32 imports used by GetPPI to read the screen's horizontal pixels per inch and by
        /// GetImageDim to get a window for a Graphics; the context taken with GetDC is given back
        /// with ReleaseDC.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern int GetDeviceCaps(
            IntPtr hdc, // handle to DC
            int nIndex // index of capability
           );

        [DllImport("User32.DLL", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetActiveWindow();


        [DllImport("User32.DLL", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetDC(
            IntPtr hWnd // handle to window
            );

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern int ReleaseDC(
            IntPtr hWnd, // handle to window
            IntPtr hDC // handle to DC
            );

        #endregion


        #region Public static and  constant members

        /// <summary>
        /// Scale to convert a measure unit into SVG pixels
        /// </summary>
        public float UnitScale = 0.08333333f;
        /// <summary>
        ///  factor representing the page scaling
        /// </summary>
        private float pageScale = 1f;
        /// <summary>
        /// Number format using the configured decimal separator
        /// </summary>
        public NumberFormatInfo fi = null;

        public static float PatternSize = 5f;

        #endregion


        /// <summary>
        /// Estimates per-character spacing by measuring 50 and 100 copies of "x" and dividing the
        /// difference by 49. Fixed padding that MeasureString adds to each call cancels in
        /// width(100) minus width(50). Any measuring failure yields 0.
        /// </summary>
        public static float GetLetterSpacing(GdiGraphics g, Font font) {
            var x100 = "";
            var x50 = "";
            float ret;
            float magic = 100.0f;
            try {
                for (int i = 0; i < magic; i++) 
                    x100 += "x";
                for (int i = 0; i < (magic/2); i++)
                    x50 += "x";
                
                var size2_50x = g.MeasureString(x50, font);
                var size2_100x = g.MeasureString(x100, font);
                // Example: widths 410 and 210 give |410 - 210| / 49, about 4.08. Abs keeps the
                // result non-negative whichever string measures longer.
                ret = Math.Abs(size2_100x.Width - size2_50x.Width) / (x50.Length-1);
            } catch (System.Exception) {
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Takes half the measured width of a single space as the word spacing; any measuring
        /// exception yields 0.
        /// </summary>
        public static float GetWordSpacing(GdiGraphics g, Font font)
        {
            float ret;
            try
            {
                var space = g.MeasureString(" ", font).Width;
                ret = space / 2f;
            }
            catch (System.Exception)
            {
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// True only for Inch, Millimeter, Pixel and Point, the units that UnitName2Css gives a CSS
        /// suffix; Display, Document, World and any other value map to the empty string and are
        /// rejected.
        /// </summary>
        public static bool IsUnitAccepted(GraphicsUnit gu)
        {
            return UnitName2Css(gu) != "";
        }

        /// <summary>
        /// Maps a GDI+ unit to its CSS length suffix: 'in', 'mm', 'px' or 'pt'. Units with no CSS
        /// counterpart, and any value not listed, return the empty string that IsUnitAccepted tests
        /// for.
        /// </summary>
        public static string UnitName2Css(GraphicsUnit gu)
        {
            string ret = "";
            switch (gu)
            {
                case GraphicsUnit.Display:
                    ret = "";
                    break;
                case GraphicsUnit.Document:
                    ret = "";
                    break;
                case GraphicsUnit.Inch:
                    ret = "in";
                    break;
                case GraphicsUnit.Millimeter:
                    ret = "mm";
                    break;
                case GraphicsUnit.Pixel:
                    ret = "px";
                    break;
                case GraphicsUnit.Point:
                    ret = "pt";
                    break;
                case GraphicsUnit.World:
                    ret = "";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// This overload reads the current screen resolution through GetPPI for pixel conversions.
        /// </summary>
        public static double Unit2Unit(double ValueToBeConverted, GraphicsUnit UnitFrom, GraphicsUnit UnitTo, GraphicsUnit UnitDef)
        {
            return Unit2Unit(ValueToBeConverted, UnitFrom, UnitTo, UnitDef, GetPPI());
        }

        /// <summary>
        /// Converts in two steps through inches, using 75 per inch for Display, 300 for Document,
        /// 25.4 millimetres, 72 points and PixPerInch pixels. Example: 10 mm to points gives 10 /
        /// 25.4 = 0.3937 in, times 72 = 28.35. A unit matched by neither switch, such as World with
        /// UnitDef also World, leaves the result at 0, and exceptions are traced and also return 0.
        /// </summary>
        public static double Unit2Unit(double ValueToBeConverted, GraphicsUnit UnitFrom, GraphicsUnit UnitTo, GraphicsUnit UnitDef, float PixPerInch)
        {
            double ret = 0;
            double inches = 0;
            try
            {
                // World has no fixed size, so it is replaced by the caller's default unit before
                // the units are compared; equal units return the value untouched and skip the
                // round trip through inches.
                UnitFrom = UnitFrom == GraphicsUnit.World ? UnitDef : UnitFrom;
                UnitTo = UnitTo == GraphicsUnit.World ? UnitDef : UnitTo;
                if (UnitTo == UnitFrom)
                {
                    ret = ValueToBeConverted;
                }
                else
                {
                    // first into inches
                    switch (UnitFrom)
                    {
                        case GraphicsUnit.Display: inches = ValueToBeConverted / 75d; break;
                        case GraphicsUnit.Document: inches = ValueToBeConverted / 300d; break;
                        case GraphicsUnit.Inch: inches = ValueToBeConverted; break;
                        case GraphicsUnit.Millimeter: inches = ValueToBeConverted / 25.4; break;
                        case GraphicsUnit.Pixel: inches = ValueToBeConverted / PixPerInch; break;
                        case GraphicsUnit.Point: inches = ValueToBeConverted / 72d; break;
                    }
                    // then into the target unit
                    switch (UnitTo)
                    {
                        case GraphicsUnit.Display: ret = inches * 75d; break;
                        case GraphicsUnit.Document: ret = inches * 300d; break;
                        case GraphicsUnit.Inch: ret = inches; break;
                        case GraphicsUnit.Millimeter: ret = inches * 25.4; break;
                        case GraphicsUnit.Pixel: ret = inches * PixPerInch; break;
                        case GraphicsUnit.Point: ret = inches * 72d; break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Writes an opaque SVG hex color from the RGB channels and drops alpha. Example: ARGB
        /// 255,16,32,48 gives #102030.
        /// </summary>
        public static string Color2Str(Color cr)
        {
            string ret = "#000000";
            try
            {
                // Color equality also compares the color's name, so only the named Transparent
                // value matches here; an unnamed color with zero alpha still reaches the hex
                // branch.
                if (cr == Color.Transparent)
                    ret = "none";
                else
                    ret = String.Format("#{0:X2}{1:X2}{2:X2}", cr.R, cr.G, cr.B);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{"SvgManager.Color2Str"} error {ex.Message}\n");
            }
            // Catches fully transparent white built from ARGB values, which the named comparison
            // above misses, and writes 'none' for it too; other zero-alpha colors stay as hex.
            if (ret == "#FFFFFF" && cr.A == 0)
                ret = "none";
            return ret;
        }

        /// <summary>
        /// Returns a CSS text-anchor declaration for SVG text: Near gives start, Center gives
        /// middle and Far gives end; any other value gives an empty string.
        /// </summary>
        public static string Align2Str(StringAlignment sa)
        {
            string ret = "";
            switch (sa)
            {
                case StringAlignment.Center:
                    ret = "text-anchor:middle";
                    break;
                case StringAlignment.Far:
                    ret = "text-anchor:end";
                    break;
                case StringAlignment.Near:
                    ret = "text-anchor:start";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Builds the tile geometry for a hatch style and writes it into PatternNode: the tile's
        /// width and height attributes, plus the d and stroke-dasharray of its first path child,
        /// which is created when absent. Returns that path node, or null when PatternNode or doc is
        /// null, in which case nothing is written.
        /// </summary>
        public static XmlNode HatchStyle2String(HatchStyle hs, float fPatternDim, ref XmlNode PatternNode, XmlDocument doc, string uri)
        {
            // Invariant culture keeps '.' as the decimal separator in path data whatever the
            // current culture is. Example with fPatternDim 5: the square is 'M 0 0 L 0 5 L 5 5 L 5
            // 0 z' and each dash is a third of the tile, about 1.67.
            var ic = CultureInfo.InvariantCulture;
            string square = string.Format(ic, "M 0 0 L 0 {0} L {0} {0} L {0} 0 z", fPatternDim);
            string path = square;
            string width = string.Format(ic, "{0}", fPatternDim);
            string height = string.Format(ic, "{0}", fPatternDim);
            string dashArray = "";
            string dashes = string.Format(ic, "{0} , {1}", fPatternDim / 3f, fPatternDim / 3f);
            XmlNode pathNode = null;

            switch (hs)
            {
                case HatchStyle.Cross:
                    path = square;
                    break;
                case HatchStyle.DashedHorizontal:
                    dashArray = dashes;
                    // A horizontal line across the tile at half height; with fPatternDim 5 this is
                    // 'M 0 2.5 L 5 2.5', and the dash array cuts it into thirds.
                    path = string.Format(ic, "M 0 {1} L {0} {1}", fPatternDim, fPatternDim / 2f);
                    break;
                case HatchStyle.Horizontal:
                case HatchStyle.LightHorizontal:
                case HatchStyle.DarkHorizontal:
                    path = string.Format(ic, "M 0 {1} L {0} {1}", fPatternDim, fPatternDim / 2f);
                    break;
                case HatchStyle.HorizontalBrick:
                    // The brick tile is half as tall as it is wide, so both the outline path and
                    // the height attribute use fPatternDim / 2.
                    path = string.Format(ic, "M 0 0 L 0 {1} L {0} {1} L {0} 0 z", fPatternDim, fPatternDim / 2f);
                    width = string.Format(ic, "{0}", fPatternDim);
                    height = string.Format(ic, "{0}", fPatternDim / 2f);
                    break;
                case HatchStyle.DashedVertical:
                    dashArray = dashes;
                    path = string.Format(ic, "M {1} {0} L {1} 0", fPatternDim, fPatternDim / 2f);
                    break;
                case HatchStyle.Vertical:
                case HatchStyle.LightVertical:
                case HatchStyle.DarkVertical:
                    path = string.Format(ic, "M {1} {0} L {1} 0", fPatternDim, fPatternDim / 2f);
                    break;
                case HatchStyle.LightUpwardDiagonal:
                case HatchStyle.DarkUpwardDiagonal:
                    // Upward diagonals run from the bottom left to the top right of the tile;
                    // downward ones run from the top left to the bottom right, the same line
                    // ForwardDiagonal draws.
                    path = string.Format(ic, "M 0 {0} L {0} 0", fPatternDim);
                    break;
                case HatchStyle.DashedUpwardDiagonal:
                    dashArray = dashes;
                    path = string.Format(ic, "M 0 {0} L {0} 0", fPatternDim);
                    break;
                case HatchStyle.DashedDownwardDiagonal:
                    dashArray = dashes;
                    path = string.Format(ic, "M 0 0 L {0} {0}", fPatternDim);
                    break;
                case HatchStyle.LightDownwardDiagonal:
                case HatchStyle.DarkDownwardDiagonal:
                    path = string.Format(ic, "M 0 0 L {0} {0}", fPatternDim);
                    break;
                case HatchStyle.BackwardDiagonal:
                    path = string.Format(ic, "M {0} 0 L 0 {0}", fPatternDim);
                    break;
                case HatchStyle.ForwardDiagonal:
                    path = string.Format(ic, "M 0 0 L {0} {0}", fPatternDim);
                    break;
                case HatchStyle.DottedGrid:
                    // The dotted grid keeps the square outline as its path and only dashes it in
                    // fifths of the tile.
                    dashArray = string.Format(ic, "{0} , {1} , {2}", fPatternDim / 5f, fPatternDim / 5f, fPatternDim / 5f);
                    break;
                case HatchStyle.DiagonalCross:
                    path = string.Format(ic, "M 0 0 L {0} {0} M 0 {0} L {0} 0", fPatternDim);
                    break;
                case HatchStyle.Percent05:
                    // A short segment in the middle of the tile, from 40% to 60% of its width at
                    // half height; with fPatternDim 5 it spans x 2 to 3 at y 2.5.
                    path = string.Format(ic, "M {0} {1} L {2} {3}", fPatternDim * 0.4f, fPatternDim / 2f, fPatternDim * 0.6f, fPatternDim / 2f);
                    break;
                // Styles not listed fall back to the plain square outline, which draws the same as
                // Cross.
                default:
                    path = square;
                    break;
            }

            if (PatternNode != null && doc != null)
            {
                // Attributes are created when missing and overwritten otherwise, so the same
                // pattern node can be rebuilt in place for another style.
                if (PatternNode.Attributes["width"] == null)
                    PatternNode.Attributes.Append(doc.CreateAttribute("width"));
                PatternNode.Attributes["width"].Value = width;
                if (PatternNode.Attributes["height"] == null)
                    PatternNode.Attributes.Append(doc.CreateAttribute("height"));
                PatternNode.Attributes["height"].Value = height;

                // Only the first child named path is reused; any further path children are left as
                // they are.
                foreach (XmlNode child in PatternNode.ChildNodes)
                {
                    if (child.Name == "path")
                    {
                        pathNode = child;
                        break;
                    }
                }
                // With the node's last child as the reference the new path is appended. For an
                // empty pattern node the reference is null and XmlNode.InsertAfter puts the path
                // at the start, which is the same position.
                if (pathNode == null)
                    pathNode = PatternNode.InsertAfter(doc.CreateNode(XmlNodeType.Element, "path", uri), PatternNode.LastChild);

                if (pathNode != null)
                {
                    if (pathNode.Attributes["d"] == null)
                        pathNode.Attributes.Append(doc.CreateAttribute("d"));
                    pathNode.Attributes["d"].Value = path;
                    // The dash array is written only for dashed and dotted styles; when none
                    // applies, a stroke-dasharray already on the reused path stays unchanged.
                    if (dashArray != "")
                    {
                        if (pathNode.Attributes["stroke-dasharray"] == null)
                            pathNode.Attributes.Append(doc.CreateAttribute("stroke-dasharray"));
                        pathNode.Attributes["stroke-dasharray"].Value = dashArray;
                    }
                }
            }
            return pathNode;
        }

        /// <summary>
        /// Gives the factor that turns one source unit into target units, with World treated as
        /// Pixel. Example: Millimeter to Pixel at 96 pixels per inch gives 96 / 25.4, about 3.78.
        /// </summary>
        public static float GetUnitsScale(GraphicsUnit guSource, GraphicsUnit guTarget)
        {
            if (guSource == guTarget)
                return 1f;
            return (float)Unit2Unit(1d, guSource, guTarget, GraphicsUnit.Pixel, GetPPI());
        }

        /// <summary>
        /// Reads the horizontal resolution from the device context of the active window; GetDC with
        /// a zero window handle gives the screen's context. The context is released before
        /// returning, so none is held between calls.
        /// </summary>
        public static float GetPPI()
        {
            IntPtr hWnd = GetActiveWindow();
            IntPtr hDC = GetDC(hWnd);
            // LOGPIXELSX
            float ppi = GetDeviceCaps(hDC, 88);
            ReleaseDC(hWnd, hDC);
            return ppi;
        }

        /// <summary>
        /// The scale is pixels per unit times the graphics page scale, the separator is '.', and
        /// the stored page scale is 1, so the page scale of g is folded into UnitScale and not
        /// applied a second time.
        /// </summary>
        public UnitFormatter(Graphics g, GraphicsUnit gu) : this( GetUnitsScale(gu,GraphicsUnit.Pixel)* g.PageScale,".",gu, 1.0f) {}


        /// <summary>
        /// scale becomes UnitScale, which the numeric codes apply for units without a CSS suffix;
        /// separator sets the decimal separator of fi, which formats the U and UM codes and plain
        /// numbers.
        /// </summary>
        public UnitFormatter(float scale, string separator, GraphicsUnit gu, float pageScale) {
            UnitScale = scale;
            MeasureUnit = gu;
            this.pageScale = pageScale;
            fi = new NumberFormatInfo();
            fi.NumberDecimalSeparator = separator;
        }
        /// <summary>
        /// Counter behind NextID. It starts at 0x100, so the first ID is 0x101 (257); after ResetID
        /// the next ID is 1.
        /// </summary>
        private long InnerID = 0x00000100;
        /// <summary>
        /// Unit of the numbers passed to Format; it decides whether U and UM apply UnitScale and
        /// which CSS suffix UM appends.
        /// </summary>
        private GraphicsUnit MeasureUnit = GraphicsUnit.Millimeter;
        public long NextID()
        {
            return ++InnerID;
        }
        public void ResetID()
        {
            InnerID = 0;
        }


        /// <summary>
        /// Returning this for ICustomFormatter makes String.Format with this provider send every
        /// placeholder through Format; other requests, such as number formats, go to the current
        /// culture.
        /// </summary>
        public object GetFormat(Type argType)
        {
            if (argType == typeof(ICustomFormatter)) return this;
            else return CultureInfo.CurrentCulture.GetFormat(argType);

        }


        /// <summary>
        /// Format codes are compared after trimming. ID, ALG, CLR, PCLR, BCLR and PWDT handle their
        /// own argument types and fall back to ToString for any other type; after them, numbers go
        /// through U, UM or plain formatting. A null argument throws on GetType or ToString.
        /// </summary>
        public string Format(string formatString, object argToBeFormatted, IFormatProvider provider)
        {
            if (formatString != null)
            {
                if (formatString.Trim() == "ID")
                {
                    // Numbers are written as uppercase hex padded to at least three digits, for
                    // example 255 as '0FF' and 4096 as '1000'.
                    if (IsNumericType(argToBeFormatted.GetType()))
                        return String.Format("{0:X3}", argToBeFormatted);
                    else
                        return argToBeFormatted.ToString();
                }

                if (formatString.Trim() == "ALG")
                {
                    if (argToBeFormatted is StringAlignment)
                        return String.Format("{0}", Align2Str((StringAlignment)argToBeFormatted));
                    else
                        return argToBeFormatted.ToString();
                }


                if (formatString.Trim() == "CLR")
                {
                    if (argToBeFormatted is Color color)
                        return $"{Color2Str(color)}";
                    else
                        return argToBeFormatted.ToString();
                }

                if (formatString.Trim() == "PCLR")
                {
                    if (argToBeFormatted is Pen pen)
                    {
                        // The pen's color comes from its brush when it has one, so gradient and
                        // hatch pens get the same representative color that BCLR gives.
                        var a = Color2Str(ColorFromPen(pen));
                        return $"{a}";
                    }
                    else
                        return argToBeFormatted.ToString();
                }

                if (formatString.Trim() == "BCLR")
                {
                    if (argToBeFormatted is Brush brush)
                        return $"{Color2Str(ColorFromBrush(brush))}";
                    else
                        return argToBeFormatted.ToString();
                }

                if (formatString.Trim() == "PWDT")
                {
                    if (argToBeFormatted is Pen pen)
                    {
                        // A zero-width pen still needs a visible stroke. For a CSS unit its width
                        // becomes 1 / UnitScale / pageScale, the reciprocal of both scale factors;
                        // for any other unit it becomes 1. Example: UnitScale 3.78 and pageScale 1
                        // give about 0.265. The width is written with invariant culture, not with
                        // fi.
                        var width = pen.Width == 0f ? IsUnitAccepted(MeasureUnit) ? 1/ UnitScale/pageScale: 1f : pen.Width;
                        return String.Format(CultureInfo.InvariantCulture, "{0}", width);
                    }
                    else
                        return argToBeFormatted.ToString();
                }

            }

            double dbl = 0;

            if (IsNumericType(argToBeFormatted.GetType()))
            {
                try
                {
                    // Converts the boxed number to double. Float, double and long are matched by
                    // type and anything else is unboxed as int; an unbox that does not match the
                    // boxed type throws, which is traced and leaves dbl at 0.
                    if (argToBeFormatted is float f) dbl = f;
                    else if (argToBeFormatted is double d) dbl = d;
                    else if (argToBeFormatted is long l) dbl = l;
                    else dbl = (int)argToBeFormatted;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }

                if (formatString != null)
                {

                    // U writes a bare number: unchanged for a CSS unit and scaled by UnitScale
                    // otherwise. Example: the World unit with UnitScale 0.5 turns 12 into '6'.
                    if (formatString.Trim() == "U")
                    {
                        return String.Format(fi, "{0}", dbl * (IsUnitAccepted(MeasureUnit) ? 1 : UnitScale));
                    }

                    // UM also multiplies by pageScale and appends the CSS suffix when the unit has
                    // one. Example: Millimeter, pageScale 2 and value 5 give '10mm'; for a unit
                    // without a suffix the number is scaled by UnitScale and written bare.
                    if (formatString.Trim() == "UM")
                    {
                        // we scale for pageScale
                        return String.Format(fi, "{0}{1}", dbl * pageScale * (IsUnitAccepted(MeasureUnit) ? 1 : UnitScale), IsUnitAccepted(MeasureUnit) ? UnitName2Css(MeasureUnit) : "");
                    }

                }
                // Without a recognized code the number is written unscaled, using fi's decimal
                // separator.
                return String.Format(fi, "{0}", dbl);
            }
            else
            if (argToBeFormatted is IFormattable formattableArg)
                return formattableArg.ToString(formatString, provider);
            else
                return argToBeFormatted.ToString();
        }

        /// <summary>
        /// Factor for font sizes: pageScale alone for units without a CSS suffix, and pageScale
        /// times UnitScale for CSS units, the reverse of the case in which U scales coordinates.
        /// </summary>
        internal float FontScale
        {
            get
            {
                float fRet = pageScale;
                if (IsUnitAccepted(MeasureUnit))
                    fRet *= UnitScale;
                return fRet;
            }
        }

        /// <summary>
        /// Computes the image's size in document units and its top-left offset inside rect for the
        /// given alignment, and passes them out through the ref parameters. Returns false for an
        /// empty rect, for alignments without a case (Description and Document), or on any
        /// exception.
        /// </summary>
        public static bool GetImageDim(Image pict, RectangleF rect, ImageAlign ppos, ref float picw, ref float pich, ref float xoff, ref float yoff) {
            try {
                if (rect.Equals(System.Drawing.RectangleF.Empty)) return false;
                xoff = 0;
                yoff = 0;
                Graphics g = System.Drawing.Graphics.FromHwnd(GetActiveWindow());

                setTransforms(g);

                // Natural size: pixels divided by the image's own resolution give inches, and
                // multiplying by the screen DPI and the page scale gives device pixels. Example:
                // 300 px at 150 dpi is 2 in, which is 192 device pixels at 96 dpi and page scale
                // 1. deviceToDoc then maps these into world units.
                System.Drawing.RectangleF r1 = System.Drawing.RectangleF.FromLTRB(0, 0, pict.Size.Width / pict.HorizontalResolution * g.DpiX * g.PageScale, pict.Size.Height / pict.VerticalResolution * g.DpiY * g.PageScale);
                System.Drawing.RectangleF r = deviceToDoc(g, r1);

                picw = r.Width;
                pich = r.Height;

                switch (ppos) {
                    case ImageAlign.TopLeft: {
                            xoff = rect.Left;
                            yoff = rect.Top;
                            break;
                        }
                    case ImageAlign.BottomLeft: {
                            xoff = rect.Left;
                            yoff = rect.Bottom - pich;
                            break;
                        }
                    case ImageAlign.TopRight: {
                            xoff = rect.Right - picw;
                            yoff = rect.Top;
                            break;
                        }
                    case ImageAlign.BottomRight: {
                            xoff = rect.Right - picw;
                            yoff = rect.Bottom - pich;
                            break;
                        }
                    case ImageAlign.Center: {
                            // Example: a rect from 0 to 100 with picw 40 gives xoff (100 + 0 - 40)
                            // / 2 = 30.
                            xoff = (rect.Right + rect.Left - picw) / 2;
                            yoff = (rect.Bottom + rect.Top - pich) / 2;
                            break;
                        }
                    case ImageAlign.TopCenter: {
                            xoff = rect.X + rect.Width / 2 - picw / 2;
                            yoff = rect.Y;
                            break;
                        }
                    case ImageAlign.BottomCenter: {
                            xoff = rect.X + rect.Width / 2 - picw / 2;
                            yoff = rect.Bottom - pich;
                            break;
                        }
                    case ImageAlign.MiddleLeft: {
                            xoff = rect.X;
                            yoff = rect.Y + rect.Height / 2 - pich / 2;
                            break;
                        }
                    case ImageAlign.MiddleRight: {
                            xoff = rect.Right - picw;
                            yoff = rect.Y + rect.Height / 2 - pich / 2;
                            break;
                        }
                    // Compares the rectangle's aspect ratio with the image's and scales by the
                    // tighter side. Example: a rect 200 by 100 (ratio 2) and a square image (ratio
                    // 1) give height 100, width 100, the top edge aligned and xoff 50, which
                    // centers the image horizontally. A zero-height rect breaks out with the
                    // natural size at offset 0, 0.
                    case ImageAlign.Fit: {
                            float ih = rect.Bottom - rect.Top;
                            float iw = rect.Right - rect.Left;
                            if (ih == 0) {
                                break;
                            }
                            float AR1 = iw / ih;
                            float AR2 = picw / pich;
                            if (AR1 > AR2) {
                                pich = ih;
                                picw = AR2 * pich;
                                yoff = rect.Top;
                                xoff = (rect.Right + rect.Left - picw) / 2;
                            } else {
                                picw = iw;
                                // A zero image ratio comes from a zero width. In that case the
                                // width is set to the rect's, while the height and the offsets
                                // keep their earlier values.
                                if (AR2 == 0) {
                                    // Divide by zero
                                    break;
                                }
                                pich = picw / AR2;
                                xoff = rect.Left;
                                yoff = (rect.Bottom + rect.Top - pich) / 2;
                            }
                            break;
                        }
                    case ImageAlign.Stretch: {
                            picw = rect.Right - rect.Left;
                            pich = rect.Bottom - rect.Top;
                            xoff = rect.Left;
                            yoff = rect.Top;
                            break;
                        }
                    // Tile keeps the natural size of one tile and anchors it at the rect's
                    // top-left corner.
                    case ImageAlign.Tile: {
                            xoff = rect.Left;
                            yoff = rect.Top;
                            break;
                        }
                    default: {
                            // no align or unknown align
                            return false;
                        }
                }
                return true;
            } catch (Exception ex) {
                Trace.WriteLine($"{"SvgManager.GetImageDim"} error {ex.Message}\n");
                return false;
            }
        }

        public static void setTransforms(Graphics g) {
        }
        /// <summary>
        /// Maps a rectangle from device to world coordinates by transforming its four corners
        /// through g's current transforms, then rebuilds it from the transformed top-left and
        /// bottom-right corners.
        /// </summary>
        public static RectangleF deviceToDoc(Graphics g, RectangleF r) {
            SD.PointF[] pt = new PointF[4];

            pt[0].X = r.Left;
            pt[0].Y = r.Top;

            pt[1].X = r.Right;
            pt[1].Y = r.Top;

            pt[2].X = r.Right;
            pt[2].Y = r.Bottom;

            pt[3].X = r.Left;
            pt[3].Y = r.Bottom;

            g.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.World, System.Drawing.Drawing2D.CoordinateSpace.Device, pt);

            return SD.RectangleF.FromLTRB(pt[0].X, pt[0].Y, pt[2].X, pt[2].Y);
        }

        /// <summary>
        /// Encodes the image as PNG and returns it as base64 text; a null input, or a failure while
        /// saving, returns null.
        /// </summary>
        public static string Image2String(Image img) {
            if (img == null) return null;

            try {
                MemoryStream ms = new MemoryStream();
                img.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.GetBuffer());
            } catch (Exception ex) {
                Trace.WriteLine($"{"Image2String"} error {ex.Message}\n");
                return null;
            }
        }

        /// <summary>
        /// Casting to int truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2; the order of
        /// the points is kept.
        /// </summary>
        public static SD.Point[] PtFromPtF(SD.PointF[] points) {
            ArrayList pts1 = new ArrayList();
            foreach (SD.PointF p in points)
                pts1.Add(new SD.Point((int)p.X, (int)p.Y));
            return pts1.ToArray(typeof(SD.Point)) as SD.Point[];
        }
        /// <summary>
        /// Widens integer points to PointF in the same order; no precision is lost.
        /// </summary>
        public static SD.PointF[] PtFFromPt(SD.Point[] points) {
            ArrayList pts1 = new ArrayList();
            foreach (SD.Point p in points)
                pts1.Add(new SD.PointF(p.X, p.Y));
            return pts1.ToArray(typeof(SD.PointF)) as SD.PointF[];
        }

        /// <summary>
        /// Only these eleven primitive types count as numeric. Decimal and nullable types do not,
        /// so Format hands them to its IFormattable branch.
        /// </summary>
        public static bool IsNumericType(Type type) {
            return
                type == typeof(int) || type == typeof(uint) ||
                type == typeof(long) || type == typeof(ulong) ||
                type == typeof(short) || type == typeof(ushort) ||
                type == typeof(byte) || type == typeof(sbyte) ||
                type == typeof(char) || type == typeof(float) ||
                type == typeof(double);
        }


        /// <summary>
        /// Returns the pen's representative color, taken from its brush when there is one. A null
        /// pen, or a brush type that ColorFromBrush rejects, yields Transparent, which Color2Str
        /// writes as 'none'.
        /// </summary>
        public static Color ColorFromPen(Pen pen) {
            Color ret = Color.Transparent;
            try {
                if (pen != null)
                    ret = (pen.Brush == null ? pen.Color : ColorFromBrush(pen.Brush));
            } catch (Exception ex) {
                ret = Color.Transparent;
                Trace.WriteLine(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Reduces a brush to one color: the solid color, the first interpolation color or first
        /// linear color of a linear gradient, a hatch's background, a path gradient's center, or
        /// white for a texture. Any other brush type, including null, throws ArgumentException.
        /// </summary>
        public static Color ColorFromBrush(Brush brush) {
            Color ret = new Color();

            if (brush is SolidBrush solidBrush) ret = solidBrush.Color;
            else if (brush is LinearGradientBrush linearBrush) {
                bool bHasColors = false;
                try {
                    // An exception while reading InterpolationColors is treated as having no
                    // interpolation colors, and the first of the two end colors is used instead.
                    bHasColors = linearBrush.InterpolationColors != null;

                } catch (Exception) {
                    bHasColors = false;
                }
                if (bHasColors)
                    ret = linearBrush.InterpolationColors.Colors[0];
                else
                    ret = linearBrush.LinearColors[0];
            } else if (brush is HatchBrush hatchBrush) ret = hatchBrush.BackgroundColor;
            else if (brush is PathGradientBrush gradientBrush) ret = gradientBrush.CenterColor;
            else if (brush is TextureBrush) ret = Color.White;
            else throw (new ArgumentException("Incorrect brush reference type"));
            return ret;
        }

        /// <summary>
        /// Checks whether the path's last point carries the CloseSubpath flag, so only the closure
        /// of the final figure counts; a path with no points has no last entry and throws.
        /// </summary>
        public static bool IsPathClosed(GraphicsPath g) {
            return (g.PathTypes[g.PathTypes.Length - 1] & (int)PathPointType.CloseSubpath) != 0;
        }
    }
}
