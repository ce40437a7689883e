/*
 * Does arithmetic in GF(256) using exp and log tables that the static constructor fills once;
 * Polynomial and ReedSolomonEncoder use it for all coefficient arithmetic.
 */
using System;

namespace Obvebex.MindFusion.Barcodes
{
    static class GaloisField256
    {
        private const int PrimitivePoly = 0x0011D;
        private static int[] gfExp;
        private static int[] gfLog;
        private static Polynomial zero;

        static GaloisField256()
        {
            // The exp table is doubled to 512 entries so Mul and Div can index a sum of two logs
            // without reducing modulo 255.
            gfExp = new int[512];
            gfLog = new int[256];
            var x = 1;
            for (var i = 0; i < 256; ++i)
            {
                gfExp[i] = x;
                gfLog[x] = i;
                x <<= 1;
                if ((x & 0x100) != 0)
                    x ^= PrimitivePoly;
            }
            for (var i = 255; i < 512; ++i)
                gfExp[i] = gfExp[i - 255];
            // Zero is built after the tables; a one-element array skips the constructor branch
            // that reads Zero.
            zero = new Polynomial(new[] { 0 });
        }

        internal static Polynomial Zero { get { return zero; } }

        internal static int Add(int a, int b)
        {
            return a ^ b;
        }

        internal static int Mul(int x, int y)
        {
            if (x == 0 || y == 0)
                return 0;
            // Example: Mul(0x80, 2) uses log 7 + log 1 = 8, and exp[8] = 0x100 ^ 0x11D = 0x1D.
            return gfExp[gfLog[x] + gfLog[y]];
        }

        internal static int Div(int x, int y)
        {
            if (y == 0)
                throw new DivideByZeroException();
            if (x == 0)
                return 0;
            return gfExp[gfLog[x] + 255 - gfLog[y]];
        }

        internal static int Exp(int a)
        {
            return gfExp[a];
        }
    }
}
