/*
 * Encodes a string into a QR symbol and draws it as a square grid of dark modules. The constructor
 * loads four text tables embedded in the assembly, then encodes the content. Encoding picks
 * numeric, alphanumeric or byte mode, finds the smallest version that fits, pads the data, splits
 * it into blocks with Reed-Solomon correction codewords and interleaves them. It then builds the
 * module matrix under each of the eight mask patterns, keeps the one with the lowest penalty and
 * builds it once more. Measure and Draw only read the finished matrix, and do nothing when
 * encoding failed and the matrix is null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Obvebex.MindFusion.Barcodes {
    /// <summary>
    /// Represents a QR barcode.
    /// </summary>
    public class BarcodeQR : Barcode {

        /// <summary>
        /// Creates a new instance of this class.
        /// This class represents a QR barcode.
        /// </summary>
        /// <param name="content">The content of the barcode. Different modes of 
        /// encoding are detected automatically based on the content of this string.</param>
        /// <param name="correctionLevel">The correction level of the barcode.</param>
        public BarcodeQR(string content, CorrectionLevel correctionLevel) {
            this.correctionLevel = correctionLevel;
            // The tables must be loaded before MatrixFromString, because encoding looks up
            // capacities and block layouts in them and places alignment patterns from them.
            ReadDataCapacityTable();
            ReadAlignmentPatternsTable();
            ReadDataCodewordsTable();
            ReadCorrectionBlocksTable();
            // If the content does not fit even the largest version, the matrix stays null and
            // every later Draw and Measure call returns without output.
            MatrixFromString(content);
        }

        /// <summary>
        /// Draws the barcode on the specified rendering target.
        /// </summary>
        /// <param name="canvas">The rendering target.</param>
        public override void Draw(BarcodeCanvas canvas) {
            if (matrix == null)
                return;

            // Uses 1 mm modules with no offset, the same scale Measure assumes, so the drawing
            // matches the desired size.
            Draw(canvas, 1, 0, 0);
        }

        /// <summary>
        /// Draws the barcode on the specified rendering target.
        /// </summary>
        /// <param name="canvas">The rendering target.</param>
        /// <param name="width">The required width of the barcode, in millimeters.</param>
        /// <param name="height">The required height of the barcode, in millimeters.</param>
        public override void Draw(BarcodeCanvas canvas, double width, double height) {
            if (matrix == null)
                return;

            // The symbol is kept square and centred in the box. For a 21-module symbol with a
            // 4-module quiet zone on each side in a 58 x 80 mm box: side 58, module 58 / 29 = 2
            // mm, dx 0, dy 11 mm.
            double side = Math.Min(width, height);
            double moduleSize = side / (matrix.Columns + 2 * quietZone);
            double dx = (width - side) / 2;
            double dy = (height - side) / 2;

            Draw(canvas, moduleSize, dx, dy);
        }

        /// <summary>
        /// Converts the module size and offsets to pixels and leaves a quietZone-module margin on
        /// the left and top before the first module.
        /// </summary>
        private void Draw(BarcodeCanvas canvas, double moduleSize, double dx, double dy) {
            double pix = canvas.MillimeterToPixelSize(moduleSize);
            double x = canvas.MillimeterToPixelPos(dx) + quietZone * pix;
            // Walks the matrix column by column, resetting y at the top of each column. Each
            // nonzero cell is filled as one pix-sized square, and light cells are only skipped.
            for (int c = 0; c < matrix.Columns; c++) {
                double y = canvas.MillimeterToPixelPos(dy) + quietZone * pix;
                for (int r = 0; r < matrix.Rows; r++) {
                    byte val = matrix[c, r];
                    if (val != 0) {
                        canvas.DrawRect(x, y, pix, pix);
                    }
                    y += pix;
                }
                x += pix;
            }
        }

        /// <summary>
        /// Measures the required size of the barcode.
        /// </summary>
        /// <param name="canvas">The rendering target.</param>
        public override void Measure(BarcodeCanvas canvas) {
            if (matrix == null)
                return;

            // Determine the desired size
            double moduleSize = 1;
            // Measures at 1 mm per module, the same scale the one-argument Draw uses.
            double pix = canvas.MillimeterToPixelSize(moduleSize);

            // Adds the quiet zone on both sides. A 21-module symbol therefore asks for 29 modules'
            // worth of pixels in each direction.
            DesiredWidth = pix * matrix.Columns + 2 * quietZone * pix;
            DesiredHeight = pix * matrix.Rows + 2 * quietZone * pix;
        }

        private void MatrixFromString(string content) {
            // Decompose the content string into bits di so that
            // d(n-1) d(n-2) ... d0 is the 8 bit representation of the
            // codeword di. The highest order data bit in the most significant bits
            // of the first data codeword (d(n-1) in the above example) and the
            // lowest order data bit occupies the least significant bit of the last data
            // codeword (d0 in this example).

            List<bool> bits = BitsFromString(content);
            if (bits == null) {
                // unable to encode
                return;
            }

            // detectedVersion is set as a side effect of the mode function called inside
            // BitsFromString, so the matrix can only be sized after that call.
            int modules = ModulesPerSide(detectedVersion);
            matrix = new Matrix<byte>(modules, modules);

            // BestMaskPattern leaves the matrix holding its last trial symbol, so the symbol is
            // rebuilt here with the pattern that won.
            int maskPattern = BestMaskPattern(bits);
            GenerateSymbol(bits, maskPattern);
        }

        #region Validation and Parsing
        /// <summary>
        /// Parses with the invariant culture so the embedded tables read the same under any current
        /// culture; a non-integer word throws FormatException.
        /// </summary>
        private static int Parse(string s) {
            return int.Parse(s, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Capacity
        /// <summary>
        /// Reads Table1 into three arrays indexed by version - 1: function-pattern modules, data
        /// modules and remainder bits per version.
        /// </summary>
        private void ReadDataCapacityTable() {
            functionModulesPerVersion = new int[maxVersion];
            dataModulesPerVersion = new int[maxVersion];
            remainderBitsPerVersion = new int[maxVersion];

            // From Table 1
            Assembly asm = Assembly.GetExecutingAssembly();
            string res = "Obvebex.MindFusion.Barcodes.Table1.txt";

            // GetManifestResourceStream returns null when no resource has this name, and the
            // StreamReader constructor then throws ArgumentNullException.
            using (Stream s = asm.GetManifestResourceStream(res))
            using (StreamReader r = new StreamReader(s)) {
                while (!r.EndOfStream) {
                    string line = r.ReadLine();
                    // Words are split on single spaces, and only words 0, 2, 4 and 6 are read, so
                    // the other columns must be present for the indices to line up.
                    string[] words = line.Split(' ');
                    int version = Parse(words[0]);
                    int functionModules = Parse(words[2]);
                    int dataModules = Parse(words[4]);
                    int remainderBits = Parse(words[6]);

                    functionModulesPerVersion[version - 1] = functionModules;
                    dataModulesPerVersion[version - 1] = dataModules;
                    remainderBitsPerVersion[version - 1] = remainderBits;

                    // A debug-only check that each row is consistent: for version 7, 45 x 45 =
                    // 2025 modules minus the function modules and the 67 format and version
                    // modules must equal the data modules.
                    Debug.Assert(dataModules == Math.Pow(ModulesPerSide(version), 2) - functionModules - FormatAndVersionModules(version));
                }
            }
        }

        /// <summary>
        /// Reads Table E1: each line gives a version, a count and up to seven alignment-pattern
        /// centre coordinates, stored per version in a fixed seven-slot array.
        /// </summary>
        private void ReadAlignmentPatternsTable() {
            alignmentPatternsPerVersion = new int[maxVersion];
            alignmentPatternsTable = new int[maxVersion][];

            // From Table E1
            Assembly asm = Assembly.GetExecutingAssembly();
            string res = "Obvebex.MindFusion.Barcodes.TableE1.txt";

            using (Stream s = asm.GetManifestResourceStream(res))
            using (StreamReader r = new StreamReader(s)) {
                while (!r.EndOfStream) {
                    string line = r.ReadLine();
                    string[] words = line.Split(' ');
                    int version = Parse(words[0]);
                    int count = Parse(words[1]);
                    alignmentPatternsPerVersion[version - 1] = count;
                    alignmentPatternsTable[version - 1] = new int[7];
                    for (int i = 0; i < 7; i++) {
                        // Slots with no word on the line are filled with -1, which
                        // AddAlignmentPatterns treats as absent.
                        int value = 2 + i < words.Length ? Parse(words[2 + i]) : -1;
                        alignmentPatternsTable[version - 1][i] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Reads Table 7 positionally, with no keys in the file: exactly 4 x maxVersion lines, each
        /// holding one data-codeword count, ordered by version and then by level L, M, Q, H.
        /// </summary>
        private void ReadDataCodewordsTable() {
            codewordsPerVersionEC = new Dictionary<string, int>();
            string[] corrections = new string[] { "L", "M", "Q", "H" };

            // From Table 7
            Assembly asm = Assembly.GetExecutingAssembly();
            string res = "Obvebex.MindFusion.Barcodes.Table7.txt";

            using (Stream s = asm.GetManifestResourceStream(res))
            using (StreamReader r = new StreamReader(s)) {
                for (int v = 1; v <= maxVersion; v++) {
                    foreach (string corr in corrections) {
                        // Keys join the version number and the level letter, such as "7M", the
                        // same form the encoder builds from detectedVersion and ECKey.
                        string key = v.ToString() + corr;
                        string line = r.ReadLine();
                        int value = Parse(line);
                        codewordsPerVersionEC[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Reads Table 13: per version, a header line with the version and total codewords,
        /// followed by one line for each of L, M, Q and H describing the correction block groups.
        /// </summary>
        private void ReadCorrectionBlocksTable() {
            totalCodewordsPerVersion = new int[maxVersion];
            blocksPerVersionEC = new Dictionary<string, ECInfo[]>();
            string[] corrections = new string[] { "L", "M", "Q", "H" };

            // From Table 13
            Assembly asm = Assembly.GetExecutingAssembly();
            string res = "Obvebex.MindFusion.Barcodes.Table13.txt";

            using (Stream s = asm.GetManifestResourceStream(res))
            using (StreamReader r = new StreamReader(s)) {
                for (int v = 1; v <= maxVersion; v++) {
                    string line = r.ReadLine();
                    string[] words = line.Split(' ');
                    // Word 1 of the header is the total codeword count, which BitsFromString later
                    // checks against the interleaved output length.
                    totalCodewordsPerVersion[v - 1] = Parse(words[1]);
                    Debug.Assert(words[0] == v.ToString());

                    foreach (string corr in corrections) {
                        string corrLine = r.ReadLine();
                        string[] corrWords = corrLine.Split(' ');
                        Debug.Assert(corrWords[0] == corr);
                        string key = v.ToString() + corr;
                        // A six-word line describes two block groups of different sizes: words 2
                        // and 3 hold the block counts and words 4 and 5 their tuples. Otherwise
                        // there is one group, with its count in word 2 and its tuple in word 3.
                        int ecVals = corrWords.Length == 6 ? 2 : 1;
                        ECInfo[] blocksEC = new ECInfo[ecVals];

                        if (ecVals == 1) {
                            // ECInfo is a struct, so calling FromString on the array element
                            // updates the element in place. Copying it into a local first would
                            // leave the array entry unchanged.
                            blocksEC[0].Blocks = Parse(corrWords[2]);
                            blocksEC[0].FromString(corrWords[3]);
                        } else {
                            blocksEC[0].Blocks = Parse(corrWords[2]);
                            blocksEC[1].Blocks = Parse(corrWords[3]);
                            blocksEC[0].FromString(corrWords[4]);
                            blocksEC[1].FromString(corrWords[5]);
                        }

                        blocksPerVersionEC[key] = blocksEC;
                    }
                }
            }
        }

        /// <summary>
        /// Describes one group of identically sized correction blocks: how many blocks it has and,
        /// per block, the total, data and correction codeword counts, plus a capacity value read
        /// from the table.
        /// </summary>
        private struct ECInfo {
            public int Blocks;
            public int TotalCodewords;
            public int DataCodewords;
            public int CorrectionCodewords;
            public int Capacity;

            public void FromString(string s) {
                // example string {15,10,0}
                s = s.Substring(1, s.Length - 2);
                string[] words = s.Split(',');
                TotalCodewords = BarcodeQR.Parse(words[0]);
                DataCodewords = BarcodeQR.Parse(words[1]);
                CorrectionCodewords = TotalCodewords - DataCodewords;
                Capacity = BarcodeQR.Parse(words[2]);
            }
        }

        #endregion

        #region Encoding
        /// <summary>
        /// Returns the final interleaved data and correction bit stream, or null when the content
        /// fits no version. As a side effect, it fixes detectedVersion.
        /// </summary>
        private List<bool> BitsFromString(string value) {
            List<bool> bits = null;

            bool allNum = true;
            bool allAlpha = true;

            // An empty string leaves both flags true and is therefore encoded in numeric mode with
            // a zero length.
            for (int i = 0; i < value.Length; i++) {
                char c = value[i];
                if (c < '0' || c > '9')
                    allNum = false;

                if (GetAlphaCode(c) == -1)
                    allAlpha = false;
            }

            // Numeric is tested first because digits also have alphanumeric codes. Lowercase
            // letters and any other symbols outside the alphanumeric set fall through to byte
            // mode.
            if (allNum)
                bits = NumericMode(value);
            else if (allAlpha)
                bits = AlphaMode(value);
            else
                bits = Utf8Mode(value);

            if (bits != null) {
                // check to make data = capacity
                int maxDataCodewordsBits = codewordsPerVersionEC[detectedVersion.ToString() + ECKey] * 8;
                int capacity = maxDataCodewordsBits;
                int dataBits = bits.Count;

                int remaining = capacity - dataBits;
                // Appends a terminator of up to four zero bits, fewer when less room is left. With
                // 41 bits and a capacity of 72, four zeros are added, giving 45.
                for (int i = 0; i < Math.Min(remaining, 4); i++)
                    bits.Add(false);

                // Pads with zeros to a byte boundary: 45 bits get 3 more, making 48 bits, or 6
                // codewords. Since capacity is a multiple of 8, this never goes past it.
                remaining = bits.Count % 8;
                if (remaining != 0) {
                    for (int i = 0; i < 8 - remaining; i++)
                        bits.Add(false);
                }

                // convert to codewords
                List<byte> dataCodewords = CodewordsFromBits(bits);

                // add pad bytes
                byte[] dataPadBytes = new byte[] { 0xEC, 0x11 };
                // Fills the rest with alternating 0xEC and 0x11 pad codewords. With 6 codewords
                // and 9 required, the pads EC, 11, EC are appended.
                int dataCodewordsCount = codewordsPerVersionEC[detectedVersion.ToString() + ECKey];
                int remainingCodewords = dataCodewordsCount - dataCodewords.Count;
                for (int i = 0; i < remainingCodewords; i++)
                    dataCodewords.Add(dataPadBytes[i % 2]);

                Debug.Assert(dataCodewords.Count == dataCodewordsCount);

                // The data codewords are split in table order: every block of the first group,
                // then every block of the second, each taking the next DataCodewords bytes and
                // getting its own correction bytes.
                ECInfo[] blocks = blocksPerVersionEC[detectedVersion.ToString() + ECKey];
                List<byte[]> dataBlocks = new List<byte[]>();
                List<byte[]> correctionBlocks = new List<byte[]>();
                int maxDataCodewordsPerBlock = 0;
                int maxCorrectionCodewordsPerBlock = 0;

                int blockID = 0;
                int dataCodeword = 0;
                foreach (ECInfo block in blocks) {
                    for (int i = 0; i < block.Blocks; i++) {
                        int blockDataCodewords = block.DataCodewords;
                        int blockCorrectionCodewords = block.CorrectionCodewords;

                        byte[] blockData = new byte[blockDataCodewords];
                        dataCodewords.CopyTo(dataCodeword, blockData, 0, blockDataCodewords);
                        dataBlocks.Add(blockData);

                        byte[] correctionBytes = CorrectionBlock(blockData, blockCorrectionCodewords);
                        correctionBlocks.Add(correctionBytes);

                        maxDataCodewordsPerBlock = Math.Max(maxDataCodewordsPerBlock, blockDataCodewords);
                        maxCorrectionCodewordsPerBlock = Math.Max(maxCorrectionCodewordsPerBlock, correctionBytes.Length);

                        dataCodeword += blockDataCodewords;
                        blockID++;
                    }
                }

                List<bool> finalBits = new List<bool>();
                // Interleaves column-wise: codeword i of each block in turn, skipping blocks that
                // are already exhausted. Blocks A with 2 codewords and B with 3 give A0 B0 A1 B1
                // B2. The correction codewords follow the same way.
                for (int i = 0; i < maxDataCodewordsPerBlock; i++) {
                    foreach (byte[] block in dataBlocks) {
                        if (i < block.Length)
                            AddBits(block[i], 8, finalBits);
                    }
                }

                for (int i = 0; i < maxCorrectionCodewordsPerBlock; i++) {
                    foreach (byte[] block in correctionBlocks) {
                        if (i < block.Length)
                            AddBits(block[i], 8, finalBits);
                    }
                }

                // Debug check that the interleaved stream has exactly the version's total codeword
                // count. Remainder bits are not appended here; AddDataBits writes 0 into any cells
                // left over.
                Debug.Assert(totalCodewordsPerVersion[detectedVersion - 1] == finalBits.Count / 8);


                return finalBits;
            }

            return bits;
        }

        /// <summary>
        /// Places the data in an int array followed by correctionLen zero slots and runs the
        /// Reed-Solomon encoder over it. The correction codewords are then read back from those
        /// trailing slots.
        /// </summary>
        private byte[] CorrectionBlock(byte[] dataCodewords, int correctionLen) {
            int dataLength = dataCodewords.Length;

            int[] data = new int[dataLength + correctionLen];
            for (int i = 0; i < dataLength; i++)
                data[i] = dataCodewords[i] & 0xFF;

            ReedSolomonEncoder encoder = new ReedSolomonEncoder();
            encoder.Encode(data, correctionLen);

            byte[] correction = new byte[correctionLen];
            for (int i = 0; i < correctionLen; i++)
                correction[i] = (byte)data[dataLength + i];

            return correction;
        }

        /// <summary>
        /// Packs bits most significant first into bytes; 10000001 becomes 129. Any trailing bits
        /// short of a full byte are dropped.
        /// </summary>
        private List<byte> CodewordsFromBits(List<bool> bits) {
            List<byte> codewords = new List<byte>(bits.Count / 8);
            for (int i = 0; i < bits.Count / 8; i++) {
                int val = 0;
                for (int j = 0; j < 8; j++) {
                    if (bits[8 * i + j]) {
                        val += 1 << (7 - j);
                    }
                }

                codewords.Add((byte)val);
            }

            return codewords;
        }

        /// <summary>
        /// Numeric mode: mode indicator 0001, a character count whose width depends on the version,
        /// then digits packed in groups of three.
        /// </summary>
        private List<bool> NumericMode(string value) {
            List<bool> bits = new List<bool>();

            AddBits(0x1, 4, bits);

            // find version by scanning tables
            for (detectedVersion = 1; detectedVersion <= maxVersion; detectedVersion++) {
                // Tries versions from 1 upward and stops at the first one whose data capacity in
                // bits holds the whole encoded length. This sets the detectedVersion field.
                int bitCount = BitCountNumMode(value.Length, detectedVersion);
                if (bitCount <= codewordsPerVersionEC[detectedVersion.ToString() + ECKey] * 8)
                    break;

                // When even the largest version is too small, returns null, and the encoding is
                // abandoned.
                if (detectedVersion == maxVersion)
                    return null;
            }

            AddBits(value.Length, CharCountBitsNumMode(detectedVersion), bits);

            int threeGroup = 0;
            int count = 0;
            int len = value.Length - 1;
            // Each full group of three digits goes into 10 bits, and a trailing group of two or
            // one into 7 or 4 bits. "12345" gives 123 in 10 bits, then 45 in 7 bits.
            for (int i = 0; i <= len; i++) {
                threeGroup = threeGroup * 10 + (value[i] - '0');
                count++;

                if (count == 3 || i == len) {
                    int bc = 10;
                    if (count == 2) bc = 7;
                    if (count == 1) bc = 4;

                    AddBits(threeGroup, bc, bits);

                    count = 0;
                    threeGroup = 0;
                }
            }

            return bits;
        }

        /// <summary>
        /// Alphanumeric mode: mode indicator 0010, a character count, then characters paired into
        /// 11-bit values, with a lone final character in 6 bits.
        /// </summary>
        private List<bool> AlphaMode(string value) {
            List<bool> bits = new List<bool>();

            AddBits(0x2, 4, bits);

            // find version by scanning tables
            for (detectedVersion = 1; detectedVersion <= maxVersion; detectedVersion++) {
                int bitCount = BitCountAlphaMode(value.Length, detectedVersion);
                if (bitCount <= codewordsPerVersionEC[detectedVersion.ToString() + ECKey] * 8)
                    break;

                if (detectedVersion == maxVersion)
                    return null;
            }

            AddBits(value.Length, CharCountBitsAlphaMode(detectedVersion), bits);

            int twoGroup = 0;
            int count = 0;
            int len = value.Length - 1;
            for (int i = 0; i <= len; i++) {
                // A pair is encoded as first code x 45 + second code. "AB" gives 10 x 45 + 11 =
                // 461, written in 11 bits.
                twoGroup = twoGroup * 45 + GetAlphaCode(value[i]);
                count++;

                if (count == 2 || i == len) {
                    int bc = 11;
                    if (count == 1) bc = 6;

                    AddBits(twoGroup, bc, bits);

                    count = 0;
                    twoGroup = 0;
                }
            }

            return bits;
        }

        /// <summary>
        /// Byte mode for any other content: a fixed 16-bit prefix of 0111, the 8-bit value 0x1A and
        /// the byte-mode indicator 0100, then the UTF-8 bytes.
        /// </summary>
        private List<bool> Utf8Mode(string value) {
            List<bool> bits = new List<bool>();

            AddBits(0x7, 4, bits);
            AddBits(0x1A, 8, bits);
            AddBits(0x4, 4, bits);

            // Length and version selection count UTF-8 bytes rather than characters, so a
            // character outside ASCII takes two or more bytes of capacity.
            byte[] buf = Encoding.UTF8.GetBytes(value);
            // find version by scanning tables
            for (detectedVersion = 1; detectedVersion <= maxVersion; detectedVersion++) {
                int bitCount = BitCountByteMode(buf.Length, detectedVersion);
                if (bitCount <= codewordsPerVersionEC[detectedVersion.ToString() + ECKey] * 8)
                    break;

                if (detectedVersion == maxVersion)
                    return null;
            }

            AddBits(buf.Length, CharCountBitsByteMode(detectedVersion), bits);

            int len = buf.Length;
            for (int i = 0; i < len; i++)
                AddBits(buf[i], 8, bits);

            return bits;
        }

        /// <summary>
        /// Predicts the numeric-mode bit length without encoding. Seven digits at version 1 take 4
        /// + 10 + 2 x 10 + 4 = 38 bits.
        /// </summary>
        private int BitCountNumMode(int dataLen, int version) {
            int charCountBits = CharCountBitsNumMode(version);

            int threeGroupCount = dataLen / 3;
            int rem = dataLen % 3;
            int remBits = 0;
            if (rem == 1)
                remBits = 4;
            if (rem == 2)
                remBits = 7;

            return 4 + charCountBits + 10 * threeGroupCount + remBits;
        }

        /// <summary>
        /// The width of the character-count field grows at versions 10 and 27; the alphanumeric and
        /// byte variants below follow the same version ranges.
        /// </summary>
        private int CharCountBitsNumMode(int version) {
            if (version <= 9)
                return 10;
            if (version <= 26)
                return 12;
            return 14;
        }

        private int BitCountAlphaMode(int dataLen, int version) {
            int charCountBits = CharCountBitsAlphaMode(version);

            int twoGroupCount = dataLen / 2;
            int rem = dataLen % 2;

            // Five characters at version 1 take 4 + 9 + 2 x 11 + 6 = 41 bits.
            return 4 + charCountBits + 11 * twoGroupCount + 6 * rem;
        }

        private int CharCountBitsAlphaMode(int version) {
            if (version <= 9)
                return 9;
            if (version <= 26)
                return 11;
            return 13;
        }

        private int BitCountByteMode(int dataLen, int version) {
            int charCountBits = CharCountBitsByteMode(version);
            // 16 covers the three prefix fields written by Utf8Mode: 4 + 8 + 4 bits.
            return 16 + charCountBits + 8 * dataLen;
        }

        private int CharCountBitsByteMode(int version) {
            if (version <= 9)
                return 8;
            if (version <= 26)
                return 16;
            return 16;
        }

        /// <summary>
        /// Appends the lowest valueBits bits of value, most significant first. AddBits(5, 4)
        /// appends 0101, and any higher bits of value are ignored.
        /// </summary>
        private void AddBits(int value, int valueBits, List<bool> bits) {
            for (int b = valueBits - 1; b >= 0; b--) {
                int mask = 1 << b;
                bits.Add((value & mask) != 0);
            }
        }
        #endregion

        #region Utility
        /// <summary>
        /// Maps digits to 0–9, uppercase letters to 10–35 and the characters in other to 36 onward
        /// in array order. Anything else gives -1.
        /// </summary>
        private int GetAlphaCode(char c) {
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'A' && c <= 'Z')
                return 10 + c - 'A';

            int idx = Array.IndexOf(other, c);
            if (idx != -1)
                return idx + 36;

            return -1;
        }

        /// <summary>
        /// Renders a bit list as a string of '0' and '1' characters.
        /// </summary>
        private string ToString(List<bool> bits) {
            StringBuilder output = new StringBuilder();
            foreach (bool bit in bits)
                output.Append(bit ? "1" : "0");

            return output.ToString();
        }

        /// <summary>
        /// Each version adds 4 modules per side: version 1 gives 21 and version 40 gives 177.
        /// </summary>
        private int ModulesPerSide(int version) {
            Debug.Assert((version >= 1) && (version <= maxVersion));
            return 21 + (version - 1) * 4;
        }

        /// <summary>
        /// From version 7 the count grows by 36, which matches the two 6 x 3 version-information
        /// blocks written by AddVersionInfo.
        /// </summary>
        private int FormatAndVersionModules(int version) {
            Debug.Assert((version >= 1) && (version <= maxVersion));
            if (version <= 6)
                return 31;
            return 67;
        }
        #endregion

        #region Generation
        /// <summary>
        /// Reset marks every cell as unset, so that each function-pattern step and AddDataBits can
        /// tell free cells from cells already used. Finders must come before alignments and timing,
        /// which write only to unset cells.
        /// </summary>
        private void GenerateSymbol(List<bool> bits, int maskPattern) {
            Reset();

            // step 1, add all function patterns
            AddFinderPatterns();
            AddAlignmentPatterns(detectedVersion);
            AddTimingPatterns();
            AddFormatInfo(correctionLevel, maskPattern);
            AddVersionInfo(detectedVersion);

            // step 3, add all encoding region data bits
            AddDataBits(bits, maskPattern);
        }

        #region Finder Patterns
        /// <summary>
        /// Draws the three 7 x 7 finders in the corners, then the light one-module separator strips
        /// along each finder's inner edges. Setting these cells to 0 also keeps data placement out
        /// of them.
        /// </summary>
        private void AddFinderPatterns() {
            // finder pattern is 7x7 squares
            // three of them, with 1 module width whitespace

            // top left
            AddFinderPattern(0, 0);

            // top right
            AddFinderPattern(matrix.Columns - 7, 0);

            // bottom left
            AddFinderPattern(0, matrix.Columns - 7);

            // 00001111
            AddHLine(0, 7, 7, 0);

            // 00000001
            // 00000001
            // 00000001
            // 00000001
            // 00000000
            // 00000000
            // 00000000
            // 00000000
            AddVLine(0, 6, 7, 0);

            // 11111000
            AddHLine(matrix.Columns - 8, matrix.Columns - 1, 7, 0);

            // 10000000
            // 10000000
            // 10000000
            // 10000000
            // 00000000
            // 00000000
            // 00000000
            // 00000000
            AddVLine(0, 6, matrix.Columns - 8, 0);

            // 00000000
            // 00000000
            // 00000000
            // 11111000
            AddHLine(0, 7, matrix.Rows - 8, 0);

            // 00000000 
            // 00000000 
            // 00000000 
            // 00000000 
            // 00000000 
            // 00000000 
            // 10000000
            // 10000000
            AddVLine(matrix.Rows - 7, matrix.Rows - 1, 7, 0);
        }

        /// <summary>
        /// Fills the 7 x 7 area whose top-left corner is col, row: a dark outer ring, a light ring,
        /// then a dark 3 x 3 core made of a ring and the centre.
        /// </summary>
        private void AddFinderPattern(int col, int row) {
            // 7 x 7
            AddSquarePattern(col, row, col + 6, row + 6, 1);

            // 5 x 5
            AddSquarePattern(col + 1, row + 1, col + 5, row + 5, 0);

            // 3 x 3
            AddSquarePattern(col + 2, row + 2, col + 4, row + 4, 1);

            // the center pixel
            matrix[col + 3, row + 3] = 1;
        }

        /// <summary>
        /// Draws only the outline, inclusive of both corners. The vertical sides skip the top and
        /// bottom rows, which the horizontal lines already cover.
        /// </summary>
        private void AddSquarePattern(int left, int top, int right, int bottom, byte val) {
            AddHLine(left, right, top, val);
            AddHLine(left, right, bottom, val);
            AddVLine(top + 1, bottom - 1, left, val);
            AddVLine(top + 1, bottom - 1, right, val);
        }

        /// <summary>
        /// Both line helpers use inclusive bounds and index the matrix as column, row.
        /// </summary>
        private void AddHLine(int left, int right, int row, byte val) {
            for (int col = left; col <= right; col++)
                matrix[col, row] = val;
        }

        private void AddVLine(int top, int bottom, int col, byte val) {
            for (int row = top; row <= bottom; row++)
                matrix[col, row] = val;
        }
        #endregion

        #region Alignment Patterns
        /// <summary>
        /// Version 1 has no alignment patterns. For later versions, every pairing of the version's
        /// table coordinates, as row and column, is a candidate centre.
        /// </summary>
        private void AddAlignmentPatterns(int version) {
            if (version < 2)
                return;

            int[] alignPatternPoints = alignmentPatternsTable[version - 1];
            for (int i = 0; i < alignPatternPoints.Length; i++) {
                int p = 0;
                while (p < alignPatternPoints.Length) {
                    // Slots padded with -1 are skipped, so only real coordinates are combined.
                    int row = alignPatternPoints[i];
                    int col = alignPatternPoints[p];
                    if (col == -1 || row == -1) {
                        p++;
                        continue;
                    }

                    byte val = matrix[col, row];
                    // A pattern is placed only if its centre is still unset. With coordinates 6
                    // and 18 on a 25-module side, the centres at 6,6, 18,6 and 6,18 fall inside
                    // finders, so only 18,18 gets a pattern.
                    if (val == NotSetMarker)
                        AddAlignmentPattern(col - 2, row - 2);

                    p++;
                }
            }
        }

        /// <summary>
        /// Takes the top-left corner, which is why the caller subtracts 2 from the centre.
        /// </summary>
        private void AddAlignmentPattern(int col, int row) {
            // 5 x 5
            AddSquarePattern(col, row, col + 4, row + 4, 1);

            // 3 x 3
            AddSquarePattern(col + 1, row + 1, col + 3, row + 3, 0);

            // center
            matrix[col + 2, row + 2] = 1;
        }
        #endregion

        private void AddTimingPatterns() {
            for (int i = 8; i < matrix.Columns - 8; i++) {
                // Alternates along row 6 and column 6 between the finders. Index 8 is dark and
                // index 9 light. Cells already set, such as those inside alignment patterns, are
                // left as they are.
                byte val = (byte)((i + 1) % 2);
                if (matrix[i, 6] == NotSetMarker)
                    matrix[i, 6] = val;

                if (matrix[6, i] == NotSetMarker)
                    matrix[6, i] = val;
            }
        }

        private byte Bit(List<bool> bits, int idx) {
            return bits[idx] ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// Writes the 15 format bits twice. The first copy wraps around the top-left finder and
        /// skips the timing row and column at index 6. The second copy is split between the
        /// top-right and bottom-left finders.
        /// </summary>
        private void AddFormatInfo(CorrectionLevel ecLevel, int maskPattern) {
            // calculate bits
            List<bool> bits = GetFormatBits(ecLevel, maskPattern);

            matrix[0, 8] = Bit(bits, 0);
            matrix[1, 8] = Bit(bits, 1);
            matrix[2, 8] = Bit(bits, 2);
            matrix[3, 8] = Bit(bits, 3);
            matrix[4, 8] = Bit(bits, 4);
            matrix[5, 8] = Bit(bits, 5);
            matrix[7, 8] = Bit(bits, 6);
            matrix[8, 8] = Bit(bits, 7);
            matrix[8, 7] = Bit(bits, 8);
            matrix[8, 5] = Bit(bits, 9);
            matrix[8, 4] = Bit(bits, 10);
            matrix[8, 3] = Bit(bits, 11);
            matrix[8, 2] = Bit(bits, 12);
            matrix[8, 1] = Bit(bits, 13);
            matrix[8, 0] = Bit(bits, 14);

            // The top-right copy takes bits 14 down to 7: bit 14 goes to the last column of row 8
            // and bit 7 to column Columns - 8.
            for (int i = 0; i < 8; i++) {
                byte val = Bit(bits, bits.Count - 1 - i);
                int idx = matrix.Columns - i - 1;
                matrix[idx, 8] = val;
            }

            // The bottom-left copy takes bits 6 down to 0 in column 8: bit 6 goes to row Rows - 7
            // and bit 0 to the last row.
            for (int i = 8; i < bits.Count; i++) {
                byte val = Bit(bits, bits.Count - 1 - i);
                int idx = matrix.Rows - 7 + (i - 8);
                matrix[8, idx] = val;
            }

            // dark module
            matrix[8, matrix.Rows - 8] = 1;
        }

        private List<bool> GetFormatBits(CorrectionLevel ecLevel, int maskPattern) {
            List<bool> bits = new List<bool>();

            // Packs the 2-bit level identifier above the 3-bit mask number. Level M with mask 5
            // gives 0b00101.
            int formatInfo = CorrectionLevelId(ecLevel) << 3 | maskPattern;
            AddBits(formatInfo, 5, bits);

            int bch = BCHCodeFormat(formatInfo);
            AddBits(bch, 10, bits);

            List<bool> mask = new List<bool>();
            // The 15-bit constant is XORed over the 5 data bits and the 10 BCH bits, so the bits
            // placed in the matrix are the masked form.
            AddBits(0x5412, 15, mask);

            Xor(bits, mask);

            Debug.Assert(bits.Count == 15);
            return bits;
        }

        private void AddVersionInfo(int version) {
            if (version < 7)
                return;

            List<bool> bits = GetVersionBits(version);
            // Reads the 18 version bits from the last index down to the first. Bits[17] goes to
            // column 0, row Rows - 11, and bits[0] ends at column 5, row Rows - 9.
            int offset = 17; // 17 bits length
            for (int i = 0; i < 6; i++) {
                for (int j = 0; j < 3; j++) {
                    byte val = Bit(bits, offset);
                    offset--;

                    // The same bit is written into the bottom-left block and into the transposed
                    // position in the top-right block.
                    matrix[i, matrix.Rows - 11 + j] = val;
                    matrix[matrix.Rows - 11 + j, i] = val;
                }
            }
        }

        /// <summary>
        /// Packs the 6-bit version followed by its 12-bit BCH remainder. Version 7 gives 000111
        /// followed by 0xC94.
        /// </summary>
        private List<bool> GetVersionBits(int version) {
            List<bool> bits = new List<bool>();
            AddBits(version, 6, bits);

            int bch = BCHCodeVersion(version);
            AddBits(bch, 12, bits);

            Debug.Assert(bits.Count == 18);
            return bits;
        }

        /// <summary>
        /// Places the bits in two-column strips, starting at the bottom-right corner. Within a
        /// strip it fills the right cell and then the left cell, moving up, then down in the next
        /// strip, and so on.
        /// </summary>
        private void AddDataBits(List<bool> dataBits, int maskPattern) {
            int bit = 0;
            int x = matrix.Columns - 1;
            int y = matrix.Rows - 1;
            int d = -1;

            while (x > 0) {
                while ((y >= 0) && (y < matrix.Rows)) {
                    int i = x;
                    while (i >= x - 1) {
                        // Cells already set by function patterns are skipped without consuming a
                        // bit.
                        if (matrix[i, y] != NotSetMarker) {
                            i--;
                            continue;
                        }

                        byte val = 0;
                        // Once the stream runs out, the remaining free cells get 0 before masking;
                        // this is how the remainder modules are filled.
                        if (bit < dataBits.Count)
                            val = Bit(dataBits, bit++);

                        // A mask pattern of -1 turns masking off. MaskBit receives the column and
                        // then the row.
                        if (maskPattern != -1) {
                            bool shouldMask = MaskBit(maskPattern, i, y);
                            if (shouldMask)
                                val ^= 1;
                        }

                        matrix[i, y] = val;
                        i--;
                    }
                    y += d;
                }

                // When y runs past an edge, the direction is reversed and y steps back inside. The
                // strip moves two columns left, and column 6, the vertical timing line, is skipped
                // by shifting to 5.
                d = -d;
                y += d;
                x -= 2;
                if (x == 6)
                    --x;
            }

            Debug.Assert(bit == dataBits.Count);
        }
        #endregion

        #region Format / Version
        /// <summary>
        /// GF(2) long division: the value is shifted up by 10, then the 11-bit generator is XORed
        /// in under the top bit until fewer than 11 bits remain. Input 1: 0x400 XOR 0x537 = 0x137,
        /// which has 9 bits, so 0x137 is returned.
        /// </summary>
        private int BCHCodeFormat(int value) {
            value <<= 10;
            while (SignificatBits(value) >= 11) {
                value ^= 0x537 << (SignificatBits(value) - 11);
            }

            return value;
        }

        /// <summary>
        /// The same division with a 13-bit generator and a 12-bit remainder. Version 7: 0x7000 XOR
        /// (0x1F25 &lt;&lt; 2) = 0xC94, which has 12 bits, so the loop stops.
        /// </summary>
        private int BCHCodeVersion(int value) {
            value <<= 12;
            while (SignificatBits(value) >= 13) {
                value ^= 0x1F25 << (SignificatBits(value) - 13);
            }

            return value;
        }

        /// <summary>
        /// Counts the positions up to the highest set bit, so 0x400 gives 11. The unsigned shift
        /// makes negative values end after 32 steps.
        /// </summary>
        private int SignificatBits(int value) {
            int num = 0;
            while (value != 0) {
                value = (int)((uint)value >> 1);
                num++;
            }

            return num;
        }

        /// <summary>
        /// Maps each level to the 2-bit identifier used in the format information. Any unmatched
        /// value falls back to 0b00.
        /// </summary>
        private int CorrectionLevelId(CorrectionLevel level) {
            if (level == CorrectionLevel.L)
                return 0b01;
            if (level == CorrectionLevel.M)
                return 0b00;
            if (level == CorrectionLevel.Q)
                return 0b11;
            if (level == CorrectionLevel.H)
                return 0b10;

            return 0b00;
        }
        #endregion

        #region Utility
        /// <summary>
        /// Every cell becomes NotSetMarker, which is neither 0 nor 1, so each trial symbol starts
        /// from a blank matrix.
        /// </summary>
        private void Reset() {
            for (int y = 0; y < matrix.Rows; y++) {
                for (int x = 0; x < matrix.Columns; x++) {
                    matrix[x, y] = NotSetMarker; // set not set
                }
            }
        }

        /// <summary>
        /// XORs other into bits element by element in place, so other must be at least as long as
        /// bits.
        /// </summary>
        private void Xor(List<bool> bits, List<bool> other) {
            for (int i = 0; i < bits.Count; i++)
                bits[i] ^= other[i];
        }
        #endregion

        #region Masking
        /// <summary>
        /// Builds a complete symbol for each of the eight masks and scores it. Strict less-than
        /// keeps the earliest pattern on ties, and the matrix is left holding pattern 7's symbol.
        /// </summary>
        private int BestMaskPattern(List<bool> bits) {
            int lowest = int.MaxValue;
            int pattern = -1;

            for (int i = 0; i < 8; i++) {
                GenerateSymbol(bits, i);
                int penalty = MaskPenalty();

                if (penalty < lowest) {
                    lowest = penalty;
                    pattern = i;
                }
            }

            return pattern;
        }

        /// <summary>
        /// Here i is the row and j the column. Pattern 1, for example, inverts every even row, and
        /// an unknown pattern masks nothing.
        /// </summary>
        private bool MaskBit(int pattern, int j, int i) {
            int product = i * j;
            switch (pattern) {
                case 0:
                    return (i + j) % 2 == 0;
                case 1:
                    return (i) % 2 == 0;
                case 2:
                    return (j) % 3 == 0;
                case 3:
                    return (i + j) % 3 == 0;
                case 4:
                    return ((i / 2) + (j / 3)) % 2 == 0;
                case 5:
                    return (product % 2) + (product % 3) == 0;
                case 6:
                    return ((product % 2) + (product % 3)) % 2 == 0;
                case 7:
                    return ((product % 3) + ((i + j) % 2)) % 2 == 0;
            }

            return false;
        }

        /// <summary>
        /// The symbol's score is the sum of four weighted penalties; BestMaskPattern keeps the
        /// lowest.
        /// </summary>
        private int MaskPenalty() {
            return AdjModulesSameColor() + BlocksSameColor() + FinderLikePattern() + DarkModules();
        }

        private int AdjModulesSameColor() {
            return CountSameColorModulesRow() + CountSameColorModulesCol();
        }

        /// <summary>
        /// Scores runs of five or more same-coloured modules in each row at N1 + (length - 5), so a
        /// run of 7 scores 5. The continue lets the final column close a run that reaches the row's
        /// end.
        /// </summary>
        private int CountSameColorModulesRow() {
            int penalty = 0;
            for (int r = 0; r < matrix.Rows; r++) {
                int count = 0;
                int prev = -1;

                for (int i = 0; i < matrix.Columns; i++) {
                    int col = matrix[i, r];
                    // Each row starts with prev at -1, so the first module always starts a fresh
                    // run with a count of 1.
                    if (col == prev) {
                        count++;
                        if (i < matrix.Columns - 1)
                            continue;
                    }

                    if (count >= 5)
                        penalty += N1 + (count - 5);

                    count = 1;
                    prev = col;
                }
            }

            return penalty;
        }

        /// <summary>
        /// The same run scoring as the row version, applied down each column.
        /// </summary>
        private int CountSameColorModulesCol() {
            int penalty = 0;
            for (int c = 0; c < matrix.Columns; c++) {
                int count = 0;
                int prev = -1;

                for (int i = 0; i < matrix.Rows; i++) {
                    int col = matrix[c, i];
                    if (col == prev) {
                        count++;
                        if (i < matrix.Rows - 1)
                            continue;
                    }

                    if (count >= 5)
                        penalty += N1 + (count - 5);

                    count = 1;
                    prev = col;
                }
            }

            return penalty;
        }

        /// <summary>
        /// Counts every 2 x 2 square whose four modules share a colour, including overlapping
        /// squares. A 3 x 3 block of one colour therefore counts 4 times, for 12 points.
        /// </summary>
        private int BlocksSameColor() {
            int count = 0;

            for (int row = 0; row < matrix.Rows - 1; row++) {
                for (int col = 0; col < matrix.Columns - 1; col++) {
                    int val = matrix[col, row];
                    if (val == matrix[col + 1, row] &&
                        val == matrix[col, row + 1] &&
                        val == matrix[col + 1, row + 1]) {
                        count++;
                    }
                }
            }

            return N2 * count;
        }

        /// <summary>
        /// Counts every run of seven modules reading dark, light, dark, dark, dark, light, dark,
        /// both horizontally and vertically, at N3 each. The bounds checks keep the offset + 6
        /// index inside the matrix.
        /// </summary>
        private int FinderLikePattern() {
            int count = 0;

            for (int row = 0; row < matrix.Rows; row++) {
                for (int col = 0; col < matrix.Columns; col++) {

                    if (col < matrix.Columns - 6 &&
                        matrix[col, row] == 1 &&
                        matrix[col + 1, row] == 0 &&
                        matrix[col + 2, row] == 1 &&
                        matrix[col + 3, row] == 1 &&
                        matrix[col + 4, row] == 1 &&
                        matrix[col + 5, row] == 0 &&
                        matrix[col + 6, row] == 1) {
                        count++;
                    }

                    if (row < matrix.Rows - 6 &&
                        matrix[col, row] == 1 &&
                        matrix[col, row + 1] == 0 &&
                        matrix[col, row + 2] == 1 &&
                        matrix[col, row + 3] == 1 &&
                        matrix[col, row + 4] == 1 &&
                        matrix[col, row + 5] == 0 &&
                        matrix[col, row + 6] == 1) {
                        count++;
                    }
                }
            }

            return N3 * count;
        }

        private int DarkModules() {
            int count = 0;

            for (int r = 0; r < matrix.Rows; r++) {
                for (int c = 0; c < matrix.Columns; c++) {
                    if (matrix[c, r] == 1)
                        count++;
                }
            }

            // dark percent
            int totalModules = matrix.Rows * matrix.Columns;
            double per = (double)count / totalModules;
            // Counts the deviation from half dark in whole 5% steps, truncating. 250 dark modules
            // out of 441 is 56.7%, a deviation of 6.7%, so 1 step, for 10 points.
            int p = (int)(Math.Abs(per - 0.5) * 100.0 / 5);
            return N4 * p;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Indexed as column, row. Cells hold 0 for light and 1 for dark, and NotSetMarker while a
        /// symbol is being built. It stays null when encoding fails.
        /// </summary>
        private Matrix<byte> matrix;
        private CorrectionLevel correctionLevel;
        /// <summary>
        /// Overwritten by the version scan in whichever mode function BitsFromString calls. The
        /// matrix size, table keys and version-dependent patterns all read it afterwards.
        /// </summary>
        private int detectedVersion = 1;
        private int[] functionModulesPerVersion;
        private int[] dataModulesPerVersion;
        private int[] totalCodewordsPerVersion;
        private int[] remainderBitsPerVersion;
        private int[] alignmentPatternsPerVersion;
        private int[][] alignmentPatternsTable;
        private Dictionary<string, int> codewordsPerVersionEC;
        private Dictionary<string, ECInfo[]> blocksPerVersionEC;

        private const int maxVersion = 40;
        /// <summary>
        /// Marks cells that no pattern or data bit has claimed yet. Alignment, timing and data
        /// placement write only where this value remains.
        /// </summary>
        private const byte NotSetMarker = 255;
        /// <summary>
        /// The alphanumeric symbols beyond digits and letters, whose codes are 36 plus their index
        /// here.
        /// </summary>
        private readonly char[] other = { ' ', '$', '%', '*', '+', '-', '.', '/', ':' };

        /// <summary>
        /// The light margin in modules on each side, added by Measure and both Draw overloads.
        /// </summary>
        private double quietZone = 4;
        /// <summary>
        /// Penalty weights for runs, 2 x 2 blocks, finder-like sequences and dark-module imbalance,
        /// in the order they are used.
        /// </summary>
        private const int N1 = 3;
        private const int N2 = 3;
        private const int N3 = 40;
        private const int N4 = 10;
        #endregion

        /// <summary>
        /// Gives the level letter that is appended to the version number to form the keys of the
        /// two table dictionaries.
        /// </summary>
        private string ECKey {
            get {
                switch (correctionLevel) {
                    case CorrectionLevel.L : return "L";
                    case CorrectionLevel.M : return "M";
                    case CorrectionLevel.Q : return "Q";
                    case CorrectionLevel.H : return "H";
                }
                return "";
            }
        }
    }
}
