/*
 * Computes Reed-Solomon error correction codewords in place: the tail of the array receives the
 * remainder of the data polynomial times x^ecCodewords, divided by a generator polynomial.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Barcodes
{
    class ReedSolomonEncoder
    {
        /// <summary>
        /// Generator n is the product of (x + 2^k) in the field for k from 0 to n-1. Entries 0 to
        /// 10 are built up front, and GetGenerator appends larger ones, which all instances share.
        /// </summary>
        static readonly IList<Polynomial> generators;

        static ReedSolomonEncoder()
        {
            generators = new List<Polynomial>();
            generators.Add(new Polynomial(new[] { 1 }));
            for (var i = 1; i < 11; ++i)
            {
                generators.Add(generators[i - 1].Mul(new Polynomial(new[] { 1, GaloisField256.Exp(i - 1) })));
            }
        }

        private Polynomial GetGenerator(int nsym)
        {
            if (nsym < generators.Count)
                return generators[nsym];
            var result = GetGenerator(nsym - 1).Mul(new Polynomial(new[] { 1, GaloisField256.Exp(nsym - 1) }));
            generators.Add(result);
            return result;
        }

        public void Encode(int[] codewords, int ecCodewords)
        {
            // The first dataLen entries are data and are only read.
            var dataLen = codewords.Length - ecCodewords;

            var polyGenerator = GetGenerator(ecCodewords);

            // make polynomial data*x^n
            var data = new int[dataLen];
            Array.Copy(codewords, 0, data, 0, dataLen);
            var msg = new Polynomial(data);

            var padded = msg.Div(polyGenerator)[1].Coefficients;

            // The Polynomial constructor strips leading zeros from the remainder, so it is
            // right-aligned and the gap is filled with zeros. Example: ecCodewords 3 and remainder
            // {5,7} write 0, 5, 7.
            var offs = ecCodewords - padded.Length;
            for (var i = 0; i < offs; ++i)
                codewords[dataLen + i] = 0;
            Array.Copy(padded, 0, codewords, dataLen + offs, padded.Length);
        }
    }
}
