using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Numerograph.Core
{
    /// <summary>The arithmetic of numerology: digit sums, reduction to one digit, master numbers.</summary>
    public static class Num
    {
        /// <summary>The master numbers that a reduction keeps.</summary>
        public static readonly int[] Masters = { 11, 22, 33 };

        /// <summary>No master numbers: reduce to one digit.</summary>
        public static readonly int[] NoMasters = new int[0];

        /// <summary>Ordinal words by number, from 1.</summary>
        public static readonly string[] Ordinal = { "", "First", "Second", "Third", "Fourth" };

        /// <summary>
        /// The sign is dropped, so -38 gives 11 and 0 gives 0. Math.Abs throws OverflowException on
        /// int.MinValue.
        /// </summary>
        public static int DigitSum(int n)
        {
            n = Math.Abs(n);
            int s = 0;
            for (; n > 0; n /= 10) s += n % 10;
            return s;
        }

        public static int Reduce(int n) { return Reduce(n, Masters); }

        /// <summary>Sums the digits until one digit or a master number is left; null means the usual masters.</summary>
        public static int Reduce(int n, int[] masters)
        {
            // Numbers below 10, negatives included, come back unchanged. With Masters 38 gives 11;
            // with NoMasters 38 → 11 → 2.
            masters = masters ?? Masters;
            while (n > 9 && Array.IndexOf(masters, n) < 0) n = DigitSum(n);
            return n;
        }

        public static int ReduceSimple(int n) { return Reduce(n, NoMasters); }

        public static string Trace(int n) { return Trace(n, Masters); }

        /// <summary>The steps of a reduction: "38 → 11 → 2".</summary>
        public static string Trace(int n, int[] masters)
        {
            masters = masters ?? Masters;
            var sb = new StringBuilder(n.ToString());
            // Same condition as Reduce, so the last number in the trace always equals Reduce(n,
            // masters).
            while (n > 9 && Array.IndexOf(masters, n) < 0)
            {
                n = DigitSum(n);
                sb.Append(" → ").Append(n);
            }
            return sb.ToString();
        }

        /// <summary>A number as shown: a master number with its digit, "11/2".</summary>
        public static string Master(int n) { return n > 9 ? n + "/" + ReduceSimple(n) : n.ToString(); }

        /// <summary>The digits of a date written dd.MM.yyyy, zeros included.</summary>
        public static int[] DateDigits(DateTime d)
        {
            // Eight digits for years 1 to 9999, since day and month are zero-padded: 7 March 1990
            // gives 0,7,0,3,1,9,9,0.
            return d.ToString("ddMMyyyy", CultureInfo.InvariantCulture).Select(c => c - '0').ToArray();
        }

        public static string Join(IEnumerable<int> ints, string sep) { return string.Join(sep, ints); }
    }
}
