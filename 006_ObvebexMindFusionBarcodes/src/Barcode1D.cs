/*
 * Draws linear barcodes in UPC-A, UPC-E, EAN-13, EAN-8 and Code 128 onto a BarcodeCanvas as
 * rectangles and text. The constructor validates numeric content and appends a computed check
 * digit when the caller left it off. Draw(canvas) converts the millimeter module and bar sizes to
 * pixels and runs the format-specific routine. Measure runs that same routine with measureMode
 * set, so nothing is painted but the running x position yields DesiredWidth. Draw(canvas, width,
 * height) measures first, then rescales the module width and bar heights to the target box and
 * centers the result through xOffset.
 */
using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
namespace Obvebex.MindFusion.Barcodes {
    public class Barcode1D : Barcode {
        /// <summary>
        /// Constructs a  1-dimensional barcode.
        /// </summary>
        /// <param name="content">
        /// The content of the barcode. If you pass the check digit with the content will be ignored and recalculated.
        /// Please note that an invalid check digit will result in an invalid barcode.
        /// For <c>UPCA</c> and <c>EAN13</c> and <c>EAN8</c> typically 11, 12  and 7 digits are passed
        /// which results in correctly generated barcodes.
        /// For <c>UPCE</c> typically 7 characters are passed, but there are variations in length.
        /// For <c>Code128</c> any number of ASCII characters can be passed.
        /// </param> 
        /// <param name="format">Format of the barcode to construct</param>
        public Barcode1D(string content, BarcodeFormat format) {
            // For the four numeric formats, content must have the body length or one more; only a
            // body-length value gets a check digit appended, so a passed-in check digit is kept as
            // given.
            this.format = format;
            this.content = content;
            if (format == BarcodeFormat.UPCA) {
                CheckDigitsAndLen(content, 11);
                if (content.Length == 11)
                    this.content = this.content + GetUpcCheckDigit(content);
            }
            if (format == BarcodeFormat.UPCE) {
                CheckDigitsAndLen(content, 7);
                if (content.Length == 7)
                    this.content = this.content + GetUpcCheckDigit(ExpandUpce(content));
            }
            if (format == BarcodeFormat.EAN13) {
                CheckDigitsAndLen(content, 12);
                if (content.Length == 12)
                    this.content = this.content + GetEan13CheckDigit(content);
            }
            if (format == BarcodeFormat.EAN8) {
                CheckDigitsAndLen(content, 7);
                if (content.Length == 7)
                    this.content = this.content + GetEan8CheckDigit(content);
            }
            // A scale of 1 leaves the millimeter defaults unchanged.
            const int scale = 1;
            xDimensionAbsolute = xDimensionAbsolute * scale;
            barHeightAbsolute = barHeightAbsolute * scale;
            guardHeightAbsolute = guardHeightAbsolute * scale;
            // Field initializers run before this body, so the per-digit arrays are already filled
            // when collected here.
            upcPatterns = new int[][] { pattern0, pattern1, pattern2, pattern3, pattern4, pattern5, pattern6, pattern7, pattern8, pattern9 };
            gPatterns = new bool[][] { gpattern0, gpattern1, gpattern2, gpattern3, gpattern4, gpattern5, gpattern6, gpattern7, gpattern8, gpattern9 };
            ns0Patterns = new bool[][] { ns0check0, ns0check1, ns0check2, ns0check3, ns0check4, ns0check5, ns0check6, ns0check7, ns0check8, ns0check9 };
            // The second UPC-E parity table is the element-wise inverse of the first, chosen when
            // the number system digit is not 0.
            ns1Patterns = new bool[ns0Patterns.Length][];
            for (int i = 0; i < ns0Patterns.Length; i++)
                ns1Patterns[i] = Negate(ns0Patterns[i]);
        }

        private bool[] Negate(bool[] array) {
            bool[] negated = new bool[array.Length];
            for (int i = 0; i < array.Length; i++)
                negated[i] = !array[i];
            return negated;
        }

        /// <summary>
        /// Resets xOffset and recomputes pixel sizes from the millimeter defaults, so earlier
        /// stretching by the sized overload is discarded. Guards extend 5 modules below the bars.
        /// </summary>
        public override void Draw(BarcodeCanvas canvas) {
            xOffset = 0;
            xDimension = canvas.MillimeterToPixelSize(xDimensionAbsolute);
            barHeight = canvas.MillimeterToPixelSize(barHeightAbsolute);
            guardHeight = 5 * xDimension + barHeight;
            DrawInternal(canvas);
        }


        public override void Draw(BarcodeCanvas canvas, double width, double height) {
            // Measure calls Draw(canvas), which sets xDimension, barHeight and guardHeight to
            // natural pixel values that are then scaled below.
            Measure(canvas);
            double unit = canvas.MillimeterToPixelSize(1);

            double minWidth = DesiredWidth / unit; // Unstretched barcode width in mm      

            double ratio = width / minWidth; // How much have we to stretch the barcode to fit in <width>    
            // Example: 40 mm natural width in a 100 mm box gives 2.5, clamped to 2, so usedWidth
            // is 80 mm and xOffset is 10 mm in pixels on each side.
            ratio = Math.Max(ratio, 0.8);    // Barcode can be shrunk to no less than 0.8x
            ratio = Math.Min(ratio, 2);      // Barcode can be stretched no more than 2x
            double usedWidth = minWidth * ratio;

            xDimension *= ratio; // Stretch the lines of the barcode         
            xOffset = unit * (width - usedWidth) / 2; // The barcode should be centered         

            // The target height is in millimeters. This is the inverse of the DesiredHeight
            // formula in Measure, giving back the guard height for a given outer height.
            guardHeight = unit * height - HeightMeasurePadding + 2 * xDimension;
            barHeight = guardHeight - 5 * xDimension;

            // Below 5 pixels of bar height nothing is drawn, but the stretched sizes remain set
            // until the next Draw.
            if (barHeight < 5) return;

            DrawInternal(canvas);
        }


        /// <summary>
        /// Dispatches on format. Any other format value draws nothing and, in measure mode, leaves
        /// measuredX unchanged.
        /// </summary>
        private void DrawInternal(BarcodeCanvas canvas) {
            switch (format) {
                case BarcodeFormat.UPCA:
                    UPCA(content, canvas);
                    break;
                case BarcodeFormat.EAN13:
                    EAN13(content, canvas);
                    break;
                case BarcodeFormat.UPCE:
                    UPCE(content, canvas);
                    break;
                case BarcodeFormat.EAN8:
                    EAN8(content, canvas);
                    break;
                case BarcodeFormat.Code128:
                    Code128(content, canvas);
                    break;
            }
        }

        /// <summary>
        /// measureMode must be reset afterwards, or later Draw calls would paint nothing.
        /// DesiredWidth is the final x in pixels, including both quiet zones.
        /// </summary>
        public override void Measure(BarcodeCanvas canvas) {
            measureMode = true;
            Draw(canvas);
            measureMode = false;
            DesiredWidth = measuredX;
            DesiredHeight = guardHeight + HeightMeasurePadding - 2 * xDimension;
        }


        /// <summary>
        /// The twelve digit labels are placed at fixed module offsets, so the bar loops pass
        /// drawChar false. Width: 9 quiet + 3 + 42 + 5 + 42 + 3 + 9 quiet = 113 modules.
        /// </summary>
        private void UPCA(string code, BarcodeCanvas g) {
            double x = g.MillimeterToPixelPos(0);
            double y = g.MillimeterToPixelPos(0);

            // The first and last labels sit outside the guards, in the quiet zones.
            DrawChar(g, x + 1 * xDimension, y, code[0]);
            DrawChar(g, x + 13 * xDimension, y, code[1]);
            DrawChar(g, x + 21 * xDimension, y, code[2]);
            DrawChar(g, x + 29 * xDimension, y, code[3]);
            DrawChar(g, x + 37 * xDimension, y, code[4]);
            DrawChar(g, x + 45 * xDimension, y, code[5]);
            DrawChar(g, x + 60 * xDimension, y, code[6]);
            DrawChar(g, x + 68 * xDimension, y, code[7]);
            DrawChar(g, x + 76 * xDimension, y, code[8]);
            DrawChar(g, x + 84 * xDimension, y, code[9]);
            DrawChar(g, x + 92 * xDimension, y, code[10]);
            DrawChar(g, x + 105 * xDimension, y, code[11]);

            QuietZone(g, ref x);
            StartGuard(g, ref x, y);

            // Each digit spans 7 modules, since every entry in upcPatterns sums to 7.
            for (int i = 0; i < 6; i++)
                LeftDigit(g, ref x, y, code[i], false);
            MiddleGuard(g, ref x, y);
            for (int i = 6; i < 12; i++)
                RightDigit(g, ref x, y, code[i], false);
            EndGuard(g, ref x, y);

            QuietZone(g, ref x);
            if (measureMode) measuredX = x;
        }

        /// <summary>
        /// Weights digits at even indexes by 3. Example "03600029145": (0+6+0+2+1+5)*3 = 42, plus
        /// 3+0+0+9+4 = 58, 58 % 10 = 8, check digit 10 - 8 = 2.
        /// </summary>
        private string GetUpcCheckDigit(string s) {
            Debug.Assert(s.Length == 11);
            int sum = 0;
            for (int i = 0; i < 11; i += 2) sum += s[i] - '0';
            sum *= 3;
            for (int i = 1; i < 11; i += 2) sum += s[i] - '0';
            sum %= 10;
            // A remainder of 0 gives check digit 0, not 10.
            if (sum != 0) sum = 10 - sum;
            return sum.ToString();
        }

        /// <summary>
        /// Weights odd indexes by 3. Example "400638133393": (0+6+8+3+3+3)*3 = 69, plus 4+0+3+1+3+9
        /// = 89, check digit 10 - 9 = 1.
        /// </summary>
        private string GetEan13CheckDigit(string s) {
            Debug.Assert(s.Length == 12);
            int sum = 0;
            for (int i = 1; i < 12; i += 2) sum += s[i] - '0';
            sum *= 3;
            for (int i = 0; i < 12; i += 2) sum += s[i] - '0';
            sum %= 10;
            if (sum != 0) sum = 10 - sum;
            return sum.ToString();
        }

        /// <summary>
        /// Same weighting as UPC-A over 7 digits. Example "9638507": (9+3+5+7)*3 = 72, plus 6+8+0 =
        /// 86, check digit 4.
        /// </summary>
        private string GetEan8CheckDigit(string s) {
            Debug.Assert(s.Length == 7);
            int sum = 0;
            for (int i = 0; i < 7; i += 2) sum += s[i] - '0';
            sum *= 3;
            for (int i = 1; i < 7; i += 2) sum += s[i] - '0';
            sum %= 10;
            if (sum != 0) sum = 10 - sum;
            return sum.ToString();
        }

        private string ExpandUpce(string upce) {
            // The seventh character chooses where the zero run is inserted; every branch yields 11
            // characters. Content that passed CheckDigitsAndLen always ends in a digit, so the
            // final empty-string branch is not reached from the constructor.
            if (upce[6] == '0')
                return upce[0] + upce.Substring(1, 2) + "00000" + upce.Substring(3, 3);
            else if (upce[6] == '1')
                return upce[0] + upce.Substring(1, 2) + "10000" + upce.Substring(3, 3);
            else if (upce[6] == '2')
                return upce[0] + upce.Substring(1, 2) + "20000" + upce.Substring(3, 3);
            else if (upce[6] == '3')
                return upce[0] + upce.Substring(1, 3) + "00000" + upce.Substring(4, 2);
            else if (upce[6] == '4')
                return upce[0] + upce.Substring(1, 4) + "00000" + upce.Substring(5, 1);
            else if (upce[6] == '5')
                return upce[0] + upce.Substring(1, 5) + "00005";
            else if (upce[6] == '6')
                return upce[0] + upce.Substring(1, 5) + "00006";
            else if (upce[6] == '7')
                return upce[0] + upce.Substring(1, 5) + "00007";
            else if (upce[6] == '8')
                return upce[0] + upce.Substring(1, 5) + "00008";
            else if (upce[6] == '9')
                return upce[0] + upce.Substring(1, 5) + "00009";
            else return "";
        }


        /// <summary>
        /// UPC-E has no middle guard: 9 quiet + 3 + 42 + 6 end guard + 7 right quiet = 67 modules.
        /// code[7] is the check digit, always present after the constructor.
        /// </summary>
        private void UPCE(string code, BarcodeCanvas g) {
            double x = g.MillimeterToPixelPos(0);
            double y = g.MillimeterToPixelPos(0);

            DrawChar(g, x + xDimension * 2, y, code[0]);
            QuietZone(g, ref x);

            StartGuard(g, ref x, y);

            // Only number system 0 selects ns0Patterns; any other digit selects the negated table.
            int numSystem = code[0] - '0';
            int checkDigit = code[7] - '0';

            // The check digit indexes the table, and each of its six flags picks the reversed (G)
            // pattern for one data digit.
            bool[][] npPatterns = numSystem == 0 ? ns0Patterns : ns1Patterns;
            bool[] npPattern = npPatterns[checkDigit];

            for (int i = 1; i < 7; i++) {
                if (npPattern[i - 1])
                    LeftDigitG(g, ref x, y, code[i]);
                else
                    LeftDigit(g, ref x, y, code[i]);
            }

            EndGuardE(g, ref x, y);
            DrawChar(g, x, y, code[7]);

            // The right quiet zone is 7 modules rather than the usual quiet width.
            QuietZoneRightE(g, ref x);
            if (measureMode) measuredX = x;
        }

        /// <summary>
        /// The first digit is not encoded as bars; it selects through gPatterns which of the next
        /// six digits use the reversed pattern, and is drawn as a label in the left quiet zone.
        /// </summary>
        private void EAN13(string code, BarcodeCanvas g) {
            double x = g.MillimeterToPixelPos(0);
            double y = g.MillimeterToPixelPos(0);

            DrawChar(g, x + xDimension * 2, y, code[0]);

            QuietZone(g, ref x);
            StartGuard(g, ref x, y);

            int npIndex = code[0] - '0';
            bool[] npArray = gPatterns[npIndex];
            for (int i = 1; i < 7; i++) {
                if (npArray[i - 1])
                    LeftDigitG(g, ref x, y, code[i]);
                else
                    LeftDigit(g, ref x, y, code[i]);
            }

            MiddleGuard(g, ref x, y);
            // Digits 7 to 12 use the right-hand pattern, the bar/space inverse of the left one.
            for (int i = 7; i < 13; i++)
                RightDigit(g, ref x, y, code[i]);
            EndGuard(g, ref x, y);

            QuietZone(g, ref x);
            if (measureMode) measuredX = x;
        }

        /// <summary>
        /// EAN-8 has no leading label and no parity selection: 9 + 3 + 28 + 5 + 28 + 3 + 9 = 85
        /// modules.
        /// </summary>
        private void EAN8(string code, BarcodeCanvas g) {
            double x = g.MillimeterToPixelPos(0);
            double y = g.MillimeterToPixelPos(0);

            QuietZone(g, ref x);
            StartGuard(g, ref x, y);

            for (int i = 0; i < 4; i++)
                LeftDigit(g, ref x, y, code[i]);

            MiddleGuard(g, ref x, y);

            for (int i = 4; i < 8; i++)
                RightDigit(g, ref x, y, code[i]);

            EndGuard(g, ref x, y);

            QuietZone(g, ref x);
            if (measureMode) measuredX = x;
        }


        /// <summary>
        /// Each code point indexes a row of six widths in the pattern table, drawn alternately as
        /// bar and space starting with a bar.
        /// </summary>
        private void Code128(string code, BarcodeCanvas g) {
            double x = g.MillimeterToPixelPos(0);
            double y = g.MillimeterToPixelPos(0);

            Code128 code128 = new Code128();
            int[] codePoints = code128.GetCodePoints(code);

            QuietZone(g, ref x);

            for (int i = 0; i < codePoints.Length; i++) {
                int codePoint = codePoints[i]; 
                // The table is loaded only on the first call; later calls return the cached array.
                int[,] Patterns128 = Get128Patterns();
                for (int j = 0; j < 6; j++) {
                    int width = Patterns128[codePoint, j];
                    if (j % 2 == 0)
                        Bar(g, ref x, y, width, barHeight);
                    else
                        Space(g, ref x, y, width, barHeight);
                }
                // Code point 106 gets an extra 2-module bar after its six elements.
                if (codePoint == 106)
                    Bar(g, ref x, y, 2, barHeight);
            }
            QuietZone(g, ref x);

            // The text label is drawn once after the bars, at half of the final x position.
            if (measureMode)
                measuredX = x;
            else
                DrawString(g, x / 2, y, code);
        }

        /// <summary>
        /// Quiet zone width in modules: cQuietWidth for Code 128, quiet for the other formats.
        /// </summary>
        private void QuietZone(BarcodeCanvas g, ref double x) {
            if (format == BarcodeFormat.Code128)
                x += xDimension * cQuietWidth;
            else
                x += xDimension * quiet;
        }

        /// <summary>
        /// Start and end guards are bar, space, bar of one module each at guard height.
        /// </summary>
        private void StartGuard(BarcodeCanvas g, ref double x, double y) {
            Bar(g, ref x, y, 1, guardHeight);
            Space(g, ref x, y, 1, guardHeight);
            Bar(g, ref x, y, 1, guardHeight);
        }

        /// <summary>
        /// Five one-module elements starting and ending with a space, so neighbouring digit
        /// patterns keep their colors.
        /// </summary>
        private void MiddleGuard(BarcodeCanvas g, ref double x, double y) {
            Space(g, ref x, y, 1, guardHeight);
            Bar(g, ref x, y, 1, guardHeight);
            Space(g, ref x, y, 1, guardHeight);
            Bar(g, ref x, y, 1, guardHeight);
            Space(g, ref x, y, 1, guardHeight);
        }

        private void EndGuard(BarcodeCanvas g, ref double x, double y) {
            // The same as the start guard     
            StartGuard(g, ref x, y);
        }

        /// <summary>
        /// Only advances x; the right UPC-E quiet zone reserves room for the check digit label.
        /// </summary>
        private void QuietZoneRightE(BarcodeCanvas g, ref double x) {
            x += xDimension * 7;
        }

        /// <summary>
        /// The UPC-E end guard is the five-element middle guard plus a final bar, six modules in
        /// all.
        /// </summary>
        private void EndGuardE(BarcodeCanvas g, ref double x, double y) {
            MiddleGuard(g, ref x, y);
            Bar(g, ref x, y, 1, guardHeight);
        }

        /// <summary>
        /// Labels are offset by 3.5 modules, the middle of a 7-module digit, and placed one module
        /// below the bar bottom.
        /// </summary>
        private void DrawChar(BarcodeCanvas g, double x, double y, char c) {
            if (measureMode)
                return;
            double charX = x + 7 * xDimension / 2;
            double charY = y + barHeight + xDimension;
            g.DrawChar(xOffset + charX, charY, c);
        }

        /// <summary>
        /// Unlike DrawChar, no centering offset is added; x is used as passed.
        /// </summary>
        private void DrawString(BarcodeCanvas g, double x, double y, string s) {
            if (measureMode)
                return;
            double charX = x;
            double charY = y + barHeight + xDimension;
            g.DrawString(xOffset + charX, charY, s);
        }

        /// <summary>
        /// This overload always draws the digit label above its bars.
        /// </summary>
        private void LeftDigit(BarcodeCanvas g, ref double x, double y, char c) {
            LeftDigit(g, ref x, y, c, true);
        }
        /// <summary>
        /// Left-hand digits draw the pattern as space, bar, space, bar.
        /// </summary>
        private void LeftDigit(BarcodeCanvas g, ref double x, double y, char c, bool drawChar) {
            if (drawChar)
                DrawChar(g, x, y, c);
            int digit = c - '0';
            int[] pattern = upcPatterns[digit];
            Space(g, ref x, y, pattern[0], barHeight);
            Bar(g, ref x, y, pattern[1], barHeight);
            Space(g, ref x, y, pattern[2], barHeight);
            Bar(g, ref x, y, pattern[3], barHeight);
        }

        private void LeftDigitG(BarcodeCanvas g, ref double x, double y, char c) {
            LeftDigitG(g, ref x, y, c, true);
        }
        /// <summary>
        /// Walks the same widths in reverse order, starting with a space, to get the G variant of a
        /// left digit.
        /// </summary>
        private void LeftDigitG(BarcodeCanvas g, ref double x, double y, char c, bool drawChar) {
            if (drawChar)
                DrawChar(g, x, y, c);
            int digit = c - '0';
            int[] pattern = upcPatterns[digit];
            Space(g, ref x, y, pattern[3], barHeight);
            Bar(g, ref x, y, pattern[2], barHeight);
            Space(g, ref x, y, pattern[1], barHeight);
            Bar(g, ref x, y, pattern[0], barHeight);
        }

        private void RightDigit(BarcodeCanvas g, ref double x, double y, char c) {
            RightDigit(g, ref x, y, c, true);
        }
        /// <summary>
        /// Right-hand digits draw the same widths as bar, space, bar, space.
        /// </summary>
        private void RightDigit(BarcodeCanvas g, ref double x, double y, char c, bool drawChar) {
            if (drawChar)
                DrawChar(g, x, y, c);
            int digit = c - '0';
            int[] pattern = upcPatterns[digit];
            Bar(g, ref x, y, pattern[0], barHeight);
            Space(g, ref x, y, pattern[1], barHeight);
            Bar(g, ref x, y, pattern[2], barHeight);
            Space(g, ref x, y, pattern[3], barHeight);
        }

        private void Bar(BarcodeCanvas g, ref double x, double y, double moduleWidth, double height) {
            Rect(g, ref x, y, moduleWidth, height);
        }

        /// <summary>
        /// Spaces only advance x; nothing is painted.
        /// </summary>
        private void Space(BarcodeCanvas g, ref double x, double y, double moduleWidth, double height) {
            x += moduleWidth * xDimension;
        }

        /// <summary>
        /// x always advances by the module width, in measure mode too, so measuring and drawing
        /// reach the same final x.
        /// </summary>
        private void Rect(BarcodeCanvas g, ref double x, double y, double moduleWidth, double height) {
            double width = moduleWidth * xDimension;
            if(!measureMode)
                g.DrawRect(xOffset + x, y, width, height);
            x += width;
        }

        /// <summary>
        /// Accepts len or len + 1 characters, all of them ASCII digits; anything else throws
        /// ArgumentException.
        /// </summary>
        private void CheckDigitsAndLen(string content, int len) {
            string message = String.Format("Parameter must contain {0} or {1} digits.", len, len + 1);           
            if (content.Length < len || content.Length > (len + 1))
                throw new ArgumentException(message);
            for (int i = 0; i < content.Length; i++)
                if (content[i] < '0' || content[i] > '9')
                    throw new ArgumentException(message);
        }

        /// <summary>
        /// Shared by all instances and filled once per process from the embedded resource.
        /// </summary>
        static int[,] c128Patterns = null;

        private static int[,] Get128Patterns() {
            if (c128Patterns == null)
                Read128PatternsTable();
            return c128Patterns;
        }

        /// <summary>
        /// Each line fills the next row from its first six space-separated integers; the array has
        /// room for 107 rows.
        /// </summary>
        private static void Read128PatternsTable() {   
            c128Patterns = new int[107, 6];
            Assembly a = Assembly.GetExecutingAssembly();
            string resource = "Obvebex.MindFusion.Barcodes.Table128.txt";
            var stream = a.GetManifestResourceStream(resource);
            using (StreamReader sr = new StreamReader(stream)) {
                int x = 0;
                while (!sr.EndOfStream) {
                    string line = sr.ReadLine();
                    string[] split = line.Split(' '); // format: 0 0 0 2 1 2 ; 0
                    for (int i = 0; i < 6; i++)
                        c128Patterns[x, i] = int.Parse(split[i]);
                    x++;
                } 
            }
        }
        /// <summary>
        /// Left-hand widths per digit in the order space, bar, space, bar; each sums to 7 modules.
        /// </summary>
        int[] pattern0 = { 3, 2, 1, 1 };
        int[] pattern1 = { 2, 2, 2, 1 };
        int[] pattern2 = { 2, 1, 2, 2 };
        int[] pattern3 = { 1, 4, 1, 1 };
        int[] pattern4 = { 1, 1, 3, 2 };
        int[] pattern5 = { 1, 2, 3, 1 };
        int[] pattern6 = { 1, 1, 1, 4 };
        int[] pattern7 = { 1, 3, 1, 2 };
        int[] pattern8 = { 1, 2, 1, 3 };
        int[] pattern9 = { 3, 1, 1, 2 };

        /// <summary>
        /// EAN-13 parity flags, indexed by the first digit; true selects the reversed pattern for
        /// that position.
        /// </summary>
        bool[] gpattern0 = { false, false, false, false, false, false };
        bool[] gpattern1 = { false, false, true, false, true, true };
        bool[] gpattern2 = { false, false, true, true, false, true };
        bool[] gpattern3 = { false, false, true, true, true, false };
        bool[] gpattern4 = { false, true, false, false, true, true };
        bool[] gpattern5 = { false, true, true, false, false, true };
        bool[] gpattern6 = { false, true, true, true, false, false };
        bool[] gpattern7 = { false, true, false, true, false, true };
        bool[] gpattern8 = { false, true, false, true, true, false };
        bool[] gpattern9 = { false, true, true, false, true, false };

        /// <summary>
        /// UPC-E parity flags for number system 0, indexed by the check digit.
        /// </summary>
        bool[] ns0check0 = { true, true, true, false, false, false };
        bool[] ns0check1 = { true, true, false, true, false, false };
        bool[] ns0check2 = { true, true, false, false, true, false };
        bool[] ns0check3 = { true, true, false, false, false, true };
        bool[] ns0check4 = { true, false, true, true, false, false };
        bool[] ns0check5 = { true, false, false, true, true, false };
        bool[] ns0check6 = { true, false, false, false, true, true };
        bool[] ns0check7 = { true, false, true, false, true, false };
        bool[] ns0check8 = { true, false, true, false, false, true };
        bool[] ns0check9 = { true, false, false, true, false, true };

        int[][] upcPatterns;
        bool[][] gPatterns;
        bool[][] ns0Patterns, ns1Patterns;

        /// <summary>
        /// Code 128 quiet zone width in modules.
        /// </summary>
        private const int cQuietWidth = 10;

        /// True to draw, false to only measure the desired width.
        private bool measureMode = false;

        /// X Measured after drawing in measure mode.
        private double measuredX = 0;


        /// <summary>
        /// Module width in millimeters, turned into pixels by Draw.
        /// </summary>
        private double xDimensionAbsolute = 0.33;

        private double barHeightAbsolute = 25.9;

        private double guardHeightAbsolute = 27.55;

        /// <summary>
        /// Quiet zone width in modules for the numeric formats.
        /// </summary>
        private int quiet = 9;
        private string content;
        private BarcodeFormat format;
        /// <summary>
        /// Pixel sizes set by Draw and scaled by the sized Draw overload; every routine reads them.
        /// </summary>
        private double xDimension;
        private double barHeight;
        private double guardHeight;
        /// <summary>
        /// Horizontal pixel shift added to every painted rectangle and label, used to center a
        /// stretched barcode.
        /// </summary>
        private double xOffset;
    }
}
