/*
 * English text helpers: month and weekday names, ordinal suffixes and counted nouns.
 */
using System;

namespace Numerograph.Core
{
    public static class Words
    {
        public static readonly string[] Months   = { "January","February","March","April","May","June","July","August","September","October","November","December" };
        public static readonly string[] Weekdays = { "Sunday","Monday","Tuesday","Wednesday","Thursday","Friday","Saturday" };

        public static string Ord(int n)
        {
            int a = Math.Abs(n) % 100;
            int t = a % 10;
            // 11 to 13 take "th" (112 gives "112th", 22 gives "22nd"). Math.Abs keeps negatives
            // working, so -3 gives "-3rd".
            string suffix = (a >= 11 && a <= 13) ? "th" : t == 1 ? "st" : t == 2 ? "nd" : t == 3 ? "rd" : "th";
            return n + suffix;
        }

        public static string Count(int n, string one, string many = null)
        {
            // Only ±1 is singular, so Count(0, "item") gives "0 items".
            return n + " " + (Math.Abs(n) == 1 ? one : (many ?? one + "s"));
        }
    }
}
