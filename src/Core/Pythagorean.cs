/*
 * Adds up a name's Pythagorean letter values word by word and sorts each value into the vowel or
 * consonant total using Letters.IsVowel. Each word gets two trace lines, and the three totals then
 * go through Num.Reduce.
 */
using System.Text;

namespace Numerograph.Core
{
    /// <summary>The Pythagorean count of a name: all letters, the vowels and the consonants.</summary>
    public static class Pythagorean
    {
        public sealed class NameCount
        {
            public int All, Vowels, Consonants;
            public int Expression, Soul, Personality;
            public string Trace;
        }

        public static NameCount CountName(string name)
        {
            var r = new NameCount();
            var trace = new StringBuilder();
            foreach (string w in Letters.Words(name))
            {
                var letters = new StringBuilder();
                var digits = new StringBuilder();
                int sum = 0;
                for (int i = 0; i < w.Length; i++)
                {
                    int v = Letters.Pythagorean(w[i]);
                    // Characters outside A–Z score 0 and are left out of the sums and the trace.
                    if (v == 0) continue;
                    sum += v;
                    if (Letters.IsVowel(w, i)) r.Vowels += v; else r.Consonants += v;
                    letters.Append(w[i]).Append("  ");
                    digits.Append(v).Append("  ");
                }
                // A word with no English letters adds nothing to the trace. For "Tesla" the lines
                // are "T  E  S  L  A" and "2  5  1  3  1 = 12", with vowels 6 and consonants 6.
                if (sum == 0) continue;
                r.All += sum;
                trace.AppendLine(letters.ToString().TrimEnd());
                trace.AppendLine(digits.ToString().TrimEnd() + " = " + sum);
            }
            r.Expression = Num.Reduce(r.All);
            r.Soul = Num.Reduce(r.Vowels);
            r.Personality = Num.Reduce(r.Consonants);
            r.Trace = trace.ToString().TrimEnd();
            return r;
        }
    }
}
