/*
 * Turns a text string into a sequence of Code 128 symbol values: a start code, the data values, a
 * modulo-103 check value and the stop code. Encode walks the input's ASCII bytes. Runs of four or
 * more digits go through EncodeDigits as two-digit values in code set C. Other bytes go through
 * EncodeChar, which adds a switch or a one-character shift when a byte is outside the active set.
 * The active set lives in the currentSet field, which Encode resets and both helpers change, so
 * each value depends on the steps before it in the same string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obvebex.MindFusion.Barcodes
{
    class Code128
    {
        private const int ShiftCode = 98;
        private const int SwitchC = 99;
        private const int SwitchA = 101;
        private const int SwitchB = 100;
        private const int StartA = 103;
        private const int StartB = 104;
        private const int StartC = 105;
        private const int StopCode = 106;

        /// <summary>
        /// Active code set, shared by Encode, EncodeChar and EncodeDigits; Encode resets it to C
        /// for each string.
        /// </summary>
        private CodeSet currentSet = CodeSet.CodeC;

        public int[] GetCodePoints(string code)
        {
            return Encode(code);
        }

        /// <summary>
        /// Counts consecutive ASCII digit bytes ('0' to '9') from startPos, stopping at the first
        /// other byte or the end; returns 0 when startPos holds a non-digit.
        /// </summary>
        private int CountDigits(byte[] data, int startPos)
        {
            int res = 0;
            for (int i = startPos; i < data.Length; i++)
            {
                if (data[i] < 0x30 || data[i] > 0x39)
                    break;
                ++res;
            }
            return res;
        }

        private int[] Encode(string content)
        {
            // Encoding.ASCII replaces non-ASCII characters with '?', so every byte here is below
            // 0x80.
            var data = System.Text.Encoding.ASCII.GetBytes(content);
            List<int> codePoints = new List<int>(data.Length + 3);
            currentSet = CodeSet.CodeC;
            int i = 0;
            while (i < data.Length)
            {
                int digits = CountDigits(data, i);
                // An odd run is rounded down so EncodeDigits always gets whole pairs; the leftover
                // digit is handled on a later pass. Example: "12345" gives 4 here, leaving "5".
                if ((digits % 2) > 0)
                    --digits;
                if (i == 0)
                {
                    if (digits >= 4)
                    {
                        // first four digits
                        codePoints.Add(StartCode(currentSet));
                    }
                    else
                    {
                        // With fewer than four leading digits, the start set comes from the first
                        // two bytes; a missing byte counts as fitting both A and B.
                        CodeSet firstSet = data.Length > 0 ? SetsIncluding(data[0]) : (CodeSet.CodeA | CodeSet.CodeB);
                        CodeSet secondSet = data.Length > 1 ? SetsIncluding(data[1]) : (CodeSet.CodeA | CodeSet.CodeB);
                        currentSet = BestSet(firstSet, secondSet);
                        codePoints.Add(StartCode(currentSet));
                    }
                }
                // Only runs of at least four digits use code set C; shorter runs, including two
                // digits, go through EncodeChar one byte at a time.
                if (digits >= 4)
                {
                    codePoints.AddRange(EncodeDigits(data, i, digits));
                    i += digits;
                }
                else
                {
                    int code = data[i];
                    // -1 means there is no next byte, so EncodeChar uses a shift rather than a
                    // switch for a final byte outside the set.
                    int nextCode = data.Length <= i + 1 ? -1 : data[i + 1];
                    codePoints.AddRange(EncodeChar(code, nextCode));
                    ++i;
                }
            }

            // Empty input never enters the loop, so only start C is emitted, and the check value
            // is 105 % 103 = 2.
            if (codePoints.Count == 0)
                codePoints.Add(StartCode(currentSet));

            // In this weighted sum the start code has weight 1 and each later value is weighted by
            // its position. Example "1234": 105 + 1*12 + 2*34 = 185, and 185 % 103 = 82, giving
            // 105, 12, 34, 82, 106.
            int checksum = codePoints[0];
            for (int j = 1; j < codePoints.Count; ++j)
                checksum += j * codePoints[j];

            codePoints.Add(checksum % 103);
            codePoints.Add(StopCode);

            return codePoints.ToArray();
        }

        /// <summary>
        /// Returns the value for one byte, preceded by a switch or shift when the byte is not in
        /// currentSet. From C it switches to A only for bytes that only A holds, and otherwise to
        /// B. From A or B it switches when the next byte is also outside the set; otherwise it
        /// shifts for one character and leaves currentSet unchanged.
        /// </summary>
        private int[] EncodeChar(int asciiCode, int nextCode)
        {
            int switchCode = -1;
            if (!CharInCodeset(asciiCode, currentSet))
            {
                if (currentSet == CodeSet.CodeC)
                {
                    if (SetsIncluding(asciiCode) == CodeSet.CodeA)
                    {
                        switchCode = SwitchA;
                        currentSet = CodeSet.CodeA;
                    }
                    else
                    {
                        switchCode = SwitchB;
                        currentSet = CodeSet.CodeB;
                    }
                }
                else if (nextCode != -1 && !CharInCodeset(nextCode, currentSet))
                {
                    if (currentSet == CodeSet.CodeA)
                    {
                        switchCode = SwitchB;
                        currentSet = CodeSet.CodeB;
                    }
                    else if (currentSet == CodeSet.CodeB)
                    {
                        switchCode = SwitchA;
                        currentSet = CodeSet.CodeA;
                    }
                }
                else
                {
                    switchCode = ShiftCode;
                }
            }
            if (switchCode != -1)
            {
                return new[] { switchCode, EncodeChar(asciiCode) };
            }
            return new[] { EncodeChar(asciiCode) };
        }

        /// <summary>
        /// Converts count digits starting at pos into values from 0 to 99, two digits each, with a
        /// switch to C in front when needed; count must be even. Example: "0742" gives 7, 42.
        /// </summary>
        private int[] EncodeDigits(byte[] data, int pos, int count)
        {
            int[] res;
            int offs;
            if (currentSet != CodeSet.CodeC)
            {
                res = new int[1 + count / 2];
                res[0] = SwitchC;
                currentSet = CodeSet.CodeC;
                offs = 1;
            }
            else
            {
                res = new int[count / 2];
                offs = 0;
            }
            for (int i = 0; i < count; i += 2)
            {
                var first = data[pos + i] - 0x30;
                var second = data[pos + i + 1] - 0x30;
                res[offs] = 10 * first + second;
                offs++;
            }
            return res;
        }

        /// <summary>
        /// Bytes 0x20 to 0x5F are in both A and B, control bytes below 0x20 are only in A, and 0x60
        /// and above are only in B.
        /// </summary>
        private static CodeSet SetsIncluding(int asciiCode)
        {
            return asciiCode >= 0x20 && asciiCode <= 0x5f ? (CodeSet.CodeA | CodeSet.CodeB) : asciiCode < 0x20 ? CodeSet.CodeA : CodeSet.CodeB;
        }
        /// <summary>
        /// Set C never counts as holding a single byte, so any byte met while in C forces a switch.
        /// </summary>
        private static bool CharInCodeset(int asciiCode, CodeSet cset)
        {
            if (cset == CodeSet.CodeC)
                return false;
            var sets = SetsIncluding(asciiCode);
            return (sets & cset) != 0;
        }

        /// <summary>
        /// Gives a byte's value within A or B: printable bytes are shifted down by 0x20 ('A', 0x41,
        /// gives 33), and control bytes are shifted up by 0x40 (0x00 gives 64).
        /// </summary>
        private static int EncodeChar(int asciiCode)
        {
            return asciiCode >= 0x20 ? asciiCode - 0x20 : asciiCode + 0x40;
        }

        /// <summary>
        /// Any value other than a single set maps to start A.
        /// </summary>
        private static int StartCode(CodeSet codeSet)
        {
            switch (codeSet)
            {
                case CodeSet.CodeA: return Code128.StartA;
                case CodeSet.CodeB: return Code128.StartB;
                case CodeSet.CodeC: return Code128.StartC;
                default: return Code128.StartA;
            }
        }

        private CodeSet BestSet(CodeSet sets1, CodeSet sets2)
        {
            // commonSet equals A only when both bytes are below 0x20, or when one is missing and
            // the other is below 0x20.
            var commonSet = sets1 & sets2;
            if (commonSet == CodeSet.CodeA)
                return CodeSet.CodeA;
            // shift instruction works for codeset B, so we use it no matter we have TO switch (or CAN switch) to
            return CodeSet.CodeB;
        }
    }

    /// <summary>
    /// Distinct bits let SetsIncluding return A|B for bytes that fit both sets, and CharInCodeset
    /// tests this with a bitwise AND.
    /// </summary>
    [Flags]
    enum CodeSet
    {
        CodeA = 0x01,
        CodeB = 0x02,
        CodeC = 0x04,
    }
}
