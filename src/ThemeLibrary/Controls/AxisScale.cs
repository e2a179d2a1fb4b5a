using System;
using System.Collections.Generic;

namespace ThemeLibrary
{
    /// <summary>A value axis with round ends and a round step (1, 2 or 5 times a power of ten).</summary>
    public struct AxisScale
    {
        public double Min { get; private set; }
        public double Max { get; private set; }
        public double Step { get; private set; }

        /// <summary>The round axis over <paramref name="lo"/>..<paramref name="hi"/> with about <paramref name="ticks"/> ticks.</summary>
        public static AxisScale Nice(double lo, double hi, int ticks)
        {
            if (hi <= lo) { lo -= 1; hi += 1; }   // one value: an axis around it
            double step = NiceNum(NiceNum(hi - lo, false) / Math.Max(1, ticks - 1), true);
            return new AxisScale
            {
                Min = Math.Floor(lo / step + 1e-9) * step,
                Max = Math.Ceiling(hi / step - 1e-9) * step,
                Step = step
            };
        }

        /// <summary>
        /// The round number near <paramref name="x"/>: the nearest of 1, 2, 5, 10 times its power of ten when
        /// <paramref name="round"/>, else the smallest of them not below it.
        /// </summary>
        public static double NiceNum(double x, bool round)
        {
            double power = Math.Pow(10, Math.Floor(Math.Log10(x)));
            double f = x / power;
            double nice = round
                ? (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10)
                : (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10);
            return nice * power;
        }

        /// <summary>The tick values from <see cref="Min"/> to <see cref="Max"/>, a step apart.</summary>
        public IEnumerable<double> Ticks()
        {
            int n = (int)Math.Round((Max - Min) / Step);
            for (int i = 0; i <= n; i++) yield return Min + i * Step;
        }
    }
}
