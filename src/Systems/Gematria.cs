/*
 * Computes several letter-value sums for a name written in Hebrew letters and turns them into a
 * Reading. The spelling comes from its own field or, when that is empty, is built from the English
 * name by TranslitWord's sound rules. Plain normalises each letter, and its position in Alefbet
 * drives the values. Std gives the standard value and the position itself the ordinal. Milui sums
 * a letter's spelled-out form, and Atbash values its mirror letter. Compute adds up all of these
 * in one pass over the spelling, writes a per-letter trace, and passes the distinct letters and
 * their order to the figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Numerograph.Controls;
using Numerograph.Core;

namespace Numerograph.Systems
{
    public sealed class Gematria : NumSystem
    {
        /// <summary>
        /// Twenty-two letters in order; a letter's index here selects its value in Std, its ordinal
        /// (index + 1) and its Atbash partner (21 − index).
        /// </summary>
        private const string Alefbet = "\u05D0\u05D1\u05D2\u05D3\u05D4\u05D5\u05D6\u05D7\u05D8\u05D9\u05DB\u05DC\u05DE\u05E0\u05E1\u05E2\u05E4\u05E6\u05E7\u05E8\u05E9\u05EA";
        private const string PlainVowels = "AEIOU";
        /// <summary>
        /// Optional input; when left empty, Compute builds the spelling from the English name.
        /// </summary>
        private static readonly Field Hebrew = new Field("gematria.he", "Hebrew spelling", "\u05E0\u05D9\u05E7\u05D5\u05DC\u05D4 \u05D8\u05E1\u05DC\u05D4", "empty \u2014 built from the English name by sound") { Width = 280 };
        /// <summary>
        /// Values aligned by index with Alefbet, so both must keep 22 entries in the same order.
        /// </summary>
        internal static readonly int[] Std = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 200, 300, 400 };
        /// <summary>
        /// Maps five letter forms that are missing from Alefbet to the Alefbet letters they are
        /// valued as. ToFinal is the exact inverse of this map.
        /// </summary>
        private static readonly Dictionary<char, char> Finals = new Dictionary<char, char> { { '\u05DA', '\u05DB' }, { '\u05DD', '\u05DE' }, { '\u05DF', '\u05E0' }, { '\u05E3', '\u05E4' }, { '\u05E5', '\u05E6' } };
        private static readonly Dictionary<char, char> ToFinal = new Dictionary<char, char> { { '\u05DB', '\u05DA' }, { '\u05DE', '\u05DD' }, { '\u05E0', '\u05DF' }, { '\u05E4', '\u05E3' }, { '\u05E6', '\u05E5' } };
        /// <summary>
        /// Each Alefbet letter's spelled-out form; Compute adds the standard sum of that string for
        /// the milui total. All 22 Alefbet letters have a key.
        /// </summary>
        private static readonly Dictionary<char, string> Milui = new Dictionary<char, string>
        {
            { '\u05D0', "\u05D0\u05DC\u05E3" }, { '\u05D1', "\u05D1\u05D9\u05EA" }, { '\u05D2', "\u05D2\u05D9\u05DE\u05DC" }, { '\u05D3', "\u05D3\u05DC\u05EA" }, { '\u05D4', "\u05D4\u05D0" },
            { '\u05D5', "\u05D5\u05D0\u05D5" }, { '\u05D6', "\u05D6\u05D9\u05DF" }, { '\u05D7', "\u05D7\u05D9\u05EA" }, { '\u05D8', "\u05D8\u05D9\u05EA" }, { '\u05D9', "\u05D9\u05D5\u05D3" },
            { '\u05DB', "\u05DB\u05E3" }, { '\u05DC', "\u05DC\u05DE\u05D3" }, { '\u05DE', "\u05DE\u05DD" }, { '\u05E0', "\u05E0\u05D5\u05DF" }, { '\u05E1', "\u05E1\u05DE\u05DA" }, { '\u05E2', "\u05E2\u05D9\u05DF" },
            { '\u05E4', "\u05E4\u05D0" }, { '\u05E6', "\u05E6\u05D3\u05D9" }, { '\u05E7', "\u05E7\u05D5\u05E3" }, { '\u05E8', "\u05E8\u05D9\u05E9" }, { '\u05E9', "\u05E9\u05D9\u05DF" }, { '\u05EA', "\u05EA\u05D5" }
        };
        /// <summary>
        /// Three-letter groups are tried before Pairs, so "SCH" is not read as S followed by "CH".
        /// </summary>
        private static readonly Dictionary<string, string> Triples = new Dictionary<string, string> { { "SCH", "\u05E9" }, { "TCH", "\u05E6" } };
        private static readonly Dictionary<string, string> Pairs = new Dictionary<string, string> {
            { "SH", "\u05E9" }, { "TH", "\u05EA" }, { "KH", "\u05D7" }, { "PH", "\u05E4" }, { "ZH", "\u05D6" }, { "TS", "\u05E6" }, { "TZ", "\u05E6" }, { "CK", "\u05E7" },
            { "EE", "\u05D9" }, { "EA", "\u05D9" }, { "IE", "\u05D9" }, { "AI", "\u05D9" }, { "AY", "\u05D9" }, { "EI", "\u05D9" }, { "EY", "\u05D9" },
            { "OO", "\u05D5" }, { "OU", "\u05D5" }, { "AU", "\u05D5" }, { "AW", "\u05D5" }, { "OA", "\u05D5" } };
        /// <summary>
        /// Consonants with no special rule in TranslitWord. X gives two letters. Only uppercase
        /// keys appear here and in the cases below, so only uppercase input produces output.
        /// </summary>
        private static readonly Dictionary<char, string> Singles = new Dictionary<char, string> {
            { 'B', "\u05D1" }, { 'D', "\u05D3" }, { 'F', "\u05E4" }, { 'G', "\u05D2" }, { 'J', "\u05D2" }, { 'K', "\u05E7" }, { 'L', "\u05DC" }, { 'M', "\u05DE" }, { 'N', "\u05E0" },
            { 'P', "\u05E4" }, { 'Q', "\u05E7" }, { 'R', "\u05E8" }, { 'S', "\u05E1" }, { 'T', "\u05D8" }, { 'V', "\u05D5" }, { 'W', "\u05D5" }, { 'X', "\u05E7\u05E1" }, { 'Y', "\u05D9" }, { 'Z', "\u05D6" } };

        private static char Plain(char c) { char p; return Finals.TryGetValue(c, out p) ? p : c; }

        /// <summary>
        /// Characters not in Alefbet after Plain, such as spaces or Latin letters, are worth 0, so
        /// they add nothing to any sum.
        /// </summary>
        private static int Val(char c) { int i = Alefbet.IndexOf(Plain(c)); return i < 0 ? 0 : Std[i]; }

        private static int Sum(string s) { int t = 0; foreach (char c in s) t += Val(c); return t; }

        private static int Ordinal(char c) { int i = Alefbet.IndexOf(Plain(c)); return i < 0 ? 0 : i + 1; }

        /// <summary>
        /// Repeats the digit sum until the value is at most 9; for example, 386 → 17 → 8.
        /// </summary>
        private static int Small(int n) { while (n > 9) n = Num.DigitSum(n); return n; }

        /// <summary>
        /// Mirrors a letter by position, so the first and last letters swap. Characters outside
        /// Alefbet are returned unchanged.
        /// </summary>
        private static char Atbash(char c) { int i = Alefbet.IndexOf(Plain(c)); return i < 0 ? c : Alefbet[21 - i]; }

        /// <summary>
        /// Transliterates word by word and joins the results with single spaces. Words that produce
        /// no letters are dropped, so there are no doubled spaces.
        /// </summary>
        private static string Translit(string name)
        {
            var sb = new StringBuilder();
            foreach (var word in Letters.Words(name))
            {
                string w = TranslitWord(word);
                if (w.Length == 0) continue;
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(w);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Scans one word left to right. At each position it tries, in order: skip a doubled
        /// consonant, three-letter groups, special two-letter rules, Pairs, then single letters.
        /// Each rule advances i past what it consumed. Example: "TESLA" gives four letters: T, S
        /// and L from Singles, the inner E dropped, and the final A from its end-of-word case.
        /// </summary>
        private static string TranslitWord(string w)
        {
            var sb = new StringBuilder();
            int n = w.Length;
            int i = 0;
            while (i < n)
            {
                char c = w[i];
                bool first = i == 0;
                char next = i + 1 < n ? w[i + 1] : '\0';
                // A letter equal to the one before is skipped unless it is a vowel or Y. "NN"
                // therefore gives one letter, while "EE" or "OO" still reach Pairs.
                if (i > 0 && c == w[i - 1] && PlainVowels.IndexOf(c) < 0 && c != 'Y') { i++; continue; }
                string out3;
                if (i + 3 <= n && Triples.TryGetValue(w.Substring(i, 3), out out3)) { sb.Append(out3); i += 3; continue; }
                if (i + 2 <= n)
                {
                    string two = w.Substring(i, 2);
                    if (two == "CH")
                    {
                        char after = i + 2 < n ? w[i + 2] : '\0';
                        // "CH" before R or L gives the same letter as K; otherwise it gives the
                        // letter used for "TCH".
                        sb.Append(after == 'R' || after == 'L' ? "\u05E7" : "\u05E6");
                        i += 2;
                        continue;
                    }
                    // "GH" produces a letter only at the start of a word and is otherwise silent.
                    if (two == "GH") { if (first) sb.Append('\u05D2'); i += 2; continue; }
                    // A word-final "AH" gives one letter, which depends on whether it is also the
                    // start of the word.
                    if (two == "AH" && i + 2 == n) { sb.Append(first ? '\u05D0' : '\u05D4'); i += 2; continue; }
                    if (Pairs.TryGetValue(two, out out3))
                    {
                        if (PlainVowels.IndexOf(c) >= 0 && first) sb.Append(out3 == "\u05D5" ? "\u05D0\u05D5" : "\u05D0\u05D9");
                        else sb.Append(out3);
                        i += 2;
                        continue;
                    }
                }
                switch (c)
                {
                    // A is written only at the start or end of a word, and E only at the start;
                    // inner A and E are dropped.
                    case 'A': if (first) sb.Append('\u05D0'); else if (i == n - 1) sb.Append('\u05D4'); break;
                    case 'E': if (first) sb.Append('\u05D0'); break;
                    case 'I': sb.Append(first ? "\u05D0\u05D9" : "\u05D9"); break;
                    case 'O':
                    case 'U': sb.Append(first ? "\u05D0\u05D5" : "\u05D5"); break;
                    case 'C': sb.Append(next == 'E' || next == 'I' || next == 'Y' ? "\u05E1" : "\u05E7"); break;
                    case 'H': if (first || PlainVowels.IndexOf(next) >= 0) sb.Append('\u05D4'); break;
                    default:
                        if (Singles.TryGetValue(c, out out3)) sb.Append(out3);
                        break;
                }
                i++;
            }
            // When the word has more than one letter and its last letter is one of the five in
            // ToFinal, that letter is swapped for its mapped form; single-letter results are never
            // changed.
            if (sb.Length > 1)
            {
                char last = sb[sb.Length - 1], fin;
                if (ToFinal.TryGetValue(last, out fin)) sb[sb.Length - 1] = fin;
            }
            return sb.ToString();
        }

        public override int BookNo { get { return 8; } }
        public override string Name { get { return "Gematria"; } }
        public override string Icon { get { return "\uE8C1"; } }

        public override Field[] Fields
        {
            get { return new Field[] { Field.Name, Hebrew, Field.Date }; }
        }

        /// <summary>
        /// Takes the Hebrew field as given, or transliterates the name when that field is empty. It
        /// throws NeedInput if neither yields any text, then builds tiles, figures, a calculation
        /// panel and up to three cards.
        /// </summary>
        public override Reading Compute(Profile p)
        {
            string he = p.Text(Hebrew.Key);
            if (he.Length == 0)
            {
                string name = p.NeedText(Field.Name);
                // A non-English name with no Hebrew spelling cannot be transliterated, so the
                // message offers both ways to proceed.
                if (Letters.HasForeign(name))
                    throw new NeedInput("Write the name in English letters, for example Nikola Tesla, or fill in the field \u201C" + Hebrew.Label + "\u201D.");
                he = Translit(name);
            }
            // The Hebrew field can still yield zero letters if it holds only non-Alefbet
            // characters. In that case every sum stays 0 and no first-letter card is added.
            if (he.Length == 0)
                throw new NeedInput("There is no Hebrew spelling and nothing to build it from. Fill in the field \u201C" + Field.Name.Label + "\u201D or \u201C" + Hebrew.Label + "\u201D.");
            int standard = Sum(he), root = Small(standard);
            int ordinal = 0, reduced = 0, milui = 0, atbash = 0;
            var trace = new StringBuilder();
            var atb = new StringBuilder();
            foreach (var l in he)
            {
                // Separators start a new line in the trace; any other zero-valued character is
                // skipped silently.
                if (l == ' ' || l == '·' || l == '-') { trace.AppendLine(); continue; }
                int v = Val(l);
                if (v == 0) continue;
                ordinal += Ordinal(l);
                // Katan sums each letter's reduced value, so 400 contributes 4; this differs from
                // root, which reduces the total.
                reduced += Small(v);
                string mil;
                milui += Milui.TryGetValue(Plain(l), out mil) ? Sum(mil) : v;
                // Atbash of a form from Finals yields the mirror of its Alefbet letter, and that
                // mirror is what appears in the atbash string.
                var at = Atbash(l);
                atbash += Val(at);
                atb.Append(at);
                trace.Append(l).Append("  ").Append(v).AppendLine();
            }

            // First letter with a value, in its Alefbet form, used for the first-letter card; it
            // stays '\0' when there is none.
            char first = '\0';
            foreach (var l in he)
                if (Val(l) > 0) { first = Plain(l); break; }
            var book = Book;
            var r = new Reading();
            r.Tiles(
                new Tile("Standard", standard.ToString(), "mispar hechrachi"),
                new Tile("Root", root.ToString(), "sum of digits"),
                new Tile("Ordinal", ordinal.ToString(), "siduri"),
                new Tile("Reduced", reduced.ToString(), "katan"),
                new Tile("Milui", milui.ToString(), "full letter names"),
                new Tile("Atbash", atbash.ToString(), atb.ToString()));
            // letters holds each distinct letter once, and path keeps every letter in spelling
            // order, duplicates included.
            var letters = new HashSet<char>();
            var path = new List<char>();
            foreach (var l in he)
            {
                char pl = Plain(l);
                if (Alefbet.IndexOf(pl) >= 0) { letters.Add(pl); path.Add(pl); }
            }
            string shown = p.Text(Field.Name.Key);
            // A name with foreign letters is not shown in the name figure, though the Hebrew
            // spelling still is.
            if (Letters.HasForeign(shown)) shown = "";
            // The kolel figure is the standard total plus one.
            string extra = "with the kolel " + (standard + 1) + " · root " + root + " · ordinal " + ordinal + " · katan " + reduced + " · milui " + milui;
            r.Portrait("Figure 1. The circle of 231 gates", () => Schemes.GemGatesCircle(letters, path));
            r.Visual("Figure 2. The three kinds of letters", () => Schemes.GemThreeKinds(letters));
            r.Visual("Figure 3. Atbash, albam, avgad", () => Schemes.GemCiphers(letters));
            r.Visual("Figure 4. The name in Hebrew letters", () => Schemes.GemNameFigure(shown, he, extra));
            r.Calc("Letters", he + "\n\n" + trace +
                "\nstandard " + standard + " → root " + root +
                "\nsiduri " + ordinal + "\nkatan " + reduced + "\nmilui " + milui +
                "\natbash " + atb + " = " + atbash);
            if (first != 0)
                r.Card(book.Entry("First Letter of the Name", "Name beginning with " + first, null), Tone.Gold);
            // Each book key is the number followed by fixed text; Card receives the result even if
            // no entry matches.
            r.Card(book.Entry("Root Numbers", root + " (", null), Tone.Gold);
            r.Card(book.Entry("Key Numbers", standard + " —", null), Tone.Gold);
            return r;
        }
    }
}
