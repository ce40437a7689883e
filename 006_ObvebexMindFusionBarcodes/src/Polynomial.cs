/*
 * Represents polynomials over GF(256) with coefficients ordered from the highest degree down to
 * the constant term; ReedSolomonEncoder uses them to build generators and compute remainders. The
 * constructor strips leading zeros, and IsZero relies on that by checking only the first
 * coefficient. The methods return new polynomials, this or the shared Zero, and none of them
 * writes into an existing coefficient array.
 */
using System;
using System.Linq;

namespace Obvebex.MindFusion.Barcodes
{
    sealed class Polynomial
    {
        private readonly int[] coefficients;
        /// <summary>
        /// An array with no leading zero is stored by reference, and an all-zero array maps to
        /// Zero's array. Example: {0,0,5,1} becomes {5,1}.
        /// </summary>
        internal Polynomial(int[] coeff)
        {
            if (coeff.Length > 1 && coeff[0] == 0)
            {
                int len = coeff.Length;
                int i = 1;
                while (i < len && coeff[i] == 0)
                    i++;
                if (i == len)
                {
                    coefficients = GaloisField256.Zero.coefficients;
                }
                else
                {
                    coefficients = new int[len - i];
                    Array.Copy(coeff, i, coefficients, 0, coefficients.Length);
                }
            }
            else
            {
                coefficients = coeff;
            }
        }

        /// <summary>
        /// Multiplies every coefficient by the field element x; 0 and 1 return Zero and this
        /// directly.
        /// </summary>
        internal Polynomial Scale(int x)
        {
            if (x == 0)
                return GaloisField256.Zero;
            if (x == 1)
                return this;
            var size = coefficients.Length;
            var product = new int[size];
            for (var i = 0; i < size; i++)
            {
                product[i] = GaloisField256.Mul(coefficients[i], x);
            }
            return new Polynomial(product);
        }

        internal Polynomial Add(Polynomial q)
        {
            if (IsZero)
                return q;
            if (q.IsZero)
                return this;

            // The coefficients are right-aligned so the constant terms line up, then XORed.
            // Example: {1,2} + {3} gives {1,1}.
            var result = new int[Math.Max(coefficients.Length, q.Coefficients.Length)];
            for (var i = 0; i < coefficients.Length; ++i)
                result[i + result.Length - coefficients.Length] = coefficients[i];
            for (var i = 0; i < q.coefficients.Length; ++i)
                result[i + result.Length - q.coefficients.Length] ^= q.coefficients[i];
            return new Polynomial(result);
        }


        /// <summary>
        /// Uses a schoolbook product in which each pair of terms XORs its field product into degree
        /// slot i + j. Example: {1,1} times {1,2} gives {1,3,2}.
        /// </summary>
        internal Polynomial Mul(Polynomial q)
        {
            if (IsZero || q.IsZero)
                return GaloisField256.Zero;
            var aCoeff = coefficients;
            var aLen = aCoeff.Length;
            var bCoeff = q.coefficients;
            var bLen = bCoeff.Length;
            var product = new int[aLen + bLen - 1];
            for (var i = 0; i < bLen; i++)
            {
                for (var j = 0; j < aLen; ++j)
                    product[i + j] = product[i + j] ^ GaloisField256.Mul(aCoeff[j], bCoeff[i]);
            }
            return new Polynomial(product);
        }

        /// <summary>
        /// Returns the quotient and remainder of this times x^d divided by divisor, where d is the
        /// divisor's degree, because msgOut has d zeros appended. Each step cancels using the
        /// leading value directly, so the divisor's leading coefficient must be 1, as it is for the
        /// generators.
        /// </summary>
        internal Polynomial[] Div(Polynomial divisor)
        {
            if (divisor.IsZero) throw new DivideByZeroException();

            int[] msgOut = new int[coefficients.Length + divisor.coefficients.Length - 1];
            Array.Copy(coefficients, msgOut, coefficients.Length);

            for (var i = 0; i < coefficients.Length; ++i)
            {
                var lc = msgOut[i];
                if (lc != 0)
                {
                    for (var j = 1; j < divisor.coefficients.Length; j++)
                    {
                        msgOut[i + j] ^= GaloisField256.Mul(divisor.coefficients[j], lc);
                    }
                }
            }

            var pos = divisor.coefficients.Length - 1;
            // After the loop, the first coefficients.Length slots hold the quotient and the last
            // pos slots hold the remainder.
            var div = new int[msgOut.Length - pos];
            Array.Copy(msgOut, div, div.Length);

            var rem = new int[pos];
            Array.Copy(msgOut, div.Length, rem, 0, rem.Length);
            return new[] { new Polynomial(div), new Polynomial(rem) };
        }

        internal int Eval(int x)
        {
            var res = 0;

            if (x == 0)
                return coefficients[coefficients.Length - 1]; // This equals Horner's rule with x==0, saves one addition

            var size = coefficients.Length;
            // In GF(256) every power of 1 is 1, so the value is the XOR of all coefficients.
            if (x == 1)
            {
                foreach (var c in coefficients)
                    res = GaloisField256.Add(res, c);
                return res;
            }

            res = coefficients[0];
            for (var i = 1; i < size; ++i)
                res = GaloisField256.Mul(x, res) ^ coefficients[i];
            return res;
        }

        internal int[] Coefficients { get { return coefficients; } }
        /// <summary>
        /// Holds only because the constructor removes leading zeros, so a nonzero polynomial never
        /// starts with 0.
        /// </summary>
        internal bool IsZero { get { return coefficients[0] == 0; } }
    }
}
