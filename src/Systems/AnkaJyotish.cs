/*
 * Computes the Anka Jyotish reading from a profile's name and birth date. It derives the mulank
 * from the day, the bhagyank from every digit of the date and the namank from the Chaldean letter
 * values of the name, plus the civil and the sunrise-based weekday numbers. Compute checks the
 * input, derives these numbers and assembles a Reading of tiles, figures drawn by Schemes, a
 * calculation text, book entries and notes. Every relation between numbers goes through Look,
 * which reads the Friends and Enemies tables from the first number's side, so a relation can
 * differ by direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Numerograph.Core;
using Numerograph.Controls;

namespace Numerograph.Systems
{
    /// <summary>
    /// Anka Jyotish - numerology of the nine grahas. The nine basic numbers correspond
    /// to the nine grahas; letters take Chaldean values.
    /// </summary>
    public sealed class AnkaJyotish : NumSystem
    {
        /// <summary>
        /// Indexed by a reduced number from 1 to 9; slot 0 is blank so the number is used directly.
        /// GrahaThe and Sym follow the same order.
        /// </summary>
        internal static readonly string[] Graha = { "", "Sun", "Moon", "Jupiter", "Rahu", "Mercury", "Venus", "Ketu", "Saturn", "Mars" };
        static readonly string[] GrahaThe = { "", "the Sun", "the Moon", "Jupiter", "Rahu", "Mercury", "Venus", "Ketu", "Saturn", "Mars" };
        static readonly string[] Week = Words.Weekdays;   // Sunday first, as the day-digit order implies
        // weekday number: 1 Sunday, 2 Monday, 3 Thursday, 5 Wednesday, 6 Friday, 8 Saturday, 9 Tuesday
        static readonly int[] WeekN = { 1, 2, 9, 5, 3, 6, 8 };
        // friends and enemies, by graha number, from the friendship-of-numbers table of the book
        static readonly int[][] Friends = { null,
            new[] { 2, 3, 9 },      // 1 Sun:     Moon, Jupiter, Mars
            new[] { 1, 5 },         // 2 Moon:    Sun, Mercury
            new[] { 1, 2, 7, 9 },   // 3 Jupiter: Sun, Moon, Ketu, Mars
            new[] { 5, 6, 8 },      // 4 Rahu:    Mercury, Venus, Saturn
            new[] { 1, 4, 6 },      // 5 Mercury: Sun, Rahu, Venus
            new[] { 4, 5, 7, 8 },   // 6 Venus:   Rahu, Mercury, Ketu, Saturn
            new[] { 3, 6, 9 },      // 7 Ketu:    Jupiter, Venus, Mars
            new[] { 4, 5, 6 },      // 8 Saturn:  Rahu, Mercury, Venus
            new[] { 1, 2, 3, 7 } }; // 9 Mars:    Sun, Moon, Jupiter, Ketu
        /// <summary>
        /// A number in neither list of another is neutral to it. The tables are not mirrored:
        /// Friends[2] holds 5 while Enemies[5] holds 2, so Look(2, 5) is friend and Look(5, 2) is
        /// enemy.
        /// </summary>
        static readonly int[][] Enemies = { null,
            new[] { 4, 6, 7, 8 },   // 1 Sun
            new[] { 4, 7 },         // 2 Moon
            new[] { 5, 6 },         // 3 Jupiter
            new[] { 1, 2, 9 },      // 4 Rahu
            new[] { 2 },            // 5 Mercury
            new[] { 1, 2 },         // 6 Venus
            new[] { 1, 2 },         // 7 Ketu
            new[] { 1, 2, 9 },      // 8 Saturn
            new[] { 4, 5 } };       // 9 Mars

        private const string H3Bhagyank = "Mulank and Bhagyank";
        private const string H3Name = "Mulank and the Name Number";
        private const string H3Weekday = "Number and Weekday";

        public const string Same = "same";
        public const string Friend = "friend";
        public const string Enemy = "enemy";
        public const string Neutral = "neutral";

        public override int BookNo { get { return 9; } }
        public override string Name { get { return "Anka Jyotish"; } }
        public override string Icon { get { return "\uE734"; } }
        public override Field[] Fields { get { return new[] { Field.Name, Field.Date }; } }

        internal static readonly string[] Sym = { "", "☉", "☽", "♃", "☊", "☿", "♀", "☋", "♄", "♂" };

        /// <summary>
        /// Checks in a fixed order (self, then friend, then enemy) using only from's own row; for
        /// example, Look(3, 2) is friend but Look(2, 3) is neutral.
        /// </summary>
        static string Look(int from, int to)
        {
            if (from == to) return Same;
            if (Array.IndexOf(Friends[from], to) >= 0) return Friend;
            if (Array.IndexOf(Enemies[from], to) >= 0) return Enemy;
            return Neutral;
        }

        /// <summary>
        /// Capitalises only the first character, turning "the Sun" into "The Sun" to start a
        /// sentence.
        /// </summary>
        static string Up(string s) { return s.Length > 0 ? char.ToUpperInvariant(s[0]) + s.Substring(1) : s; }

        // the elementary link of the name to the birth number, for the arc of figure 4
        static string ArcText(int mul, int nam)
        {
            string owner = Up(GrahaThe[nam]) + " of the name";
            // The label comes from Schemes.AnkaRelation with the name number first; any label not
            // listed falls through to the neutral wording.
            switch (Schemes.AnkaRelation(nam, mul, Look))
            {
                case Same: return owner + " is the same graha as at birth";
                case "enmity": return owner + " is at enmity with " + GrahaThe[mul] + " of birth";
                case "friendship": return owner + " is friends with " + GrahaThe[mul] + " of birth";
                case "one-sided": return owner + " and " + GrahaThe[mul] + " of birth — a one-sided friendship";
                default: return owner + " is neutral to " + GrahaThe[mul] + " of birth";
            }
        }

        // first letter as written, the rest in lower case
        static string Cap(string w) { return w.Length > 0 ? w.Substring(0, 1) + w.Substring(1).ToLowerInvariant() : w; }

        // the lines under figure 3: the letters of each word, the word number,
        // the signature and the weekday
        static List<string> FigureLines(string name, int mul, int dow, int weekNum, int vedicDow, int vedicNum)
        {
            // lines, sums and words grow together, one entry per counted word, so index i in sums
            // and words refers to the same word.
            var lines = new List<string>();
            var sums = new List<int>();
            var words = new List<string>();
            foreach (string w in Letters.Words(name))
            {
                var t = new StringBuilder(Cap(w) + ":");
                int sum = 0;
                foreach (char c in w)
                {
                    int v = Letters.Chaldean(c);
                    if (v <= 0) continue;
                    t.Append(' ').Append(c).Append(v);
                    sum += v;
                }
                // A word with no counted letters is dropped entirely, so it can never be the first
                // or last word of the signature.
                if (sum == 0) continue;
                t.Append(" = ").Append(Num.Trace(sum, Num.NoMasters)).Append(' ').Append(Sym[Num.ReduceSimple(sum)]);
                lines.Add(t.ToString());
                sums.Add(sum);
                words.Add(w);
            }
            // The signature line needs at least two counted words; a one-word name gets only its
            // word line and the weekday line.
            if (words.Count >= 2)
            {
                // The signature adds the value of the first word's initial to the unreduced sum of
                // the last word; with an initial worth 5 and a last word summing to 12, the traced
                // total is 17.
                int first = Letters.Chaldean(words[0][0]);
                int last = sums[sums.Count - 1];
                int signature = Num.ReduceSimple(first + last);
                string rel = Look(signature, mul);
                string once = rel == Same ? "one with " + GrahaThe[mul]
                    : rel == Friend ? "friend of " + GrahaThe[mul]
                    : rel == Enemy ? "enemy of " + GrahaThe[mul] : "neutral to " + GrahaThe[mul];
                lines.Add(words[0].Substring(0, 1) + ". " + Cap(words[words.Count - 1]) + " (signature) = "
                    + first + " + " + last + " = " + Num.Trace(first + last, Num.NoMasters) + " " + Sym[signature] + " — " + once);
            }
            lines.Add("weekday: " + Week[dow] + " " + Sym[weekNum] + " (civil) · " + Week[vedicDow] + " " + Sym[vedicNum] + " (sunrise to sunrise)");
            return lines;
        }

        public override Reading Compute(Profile p)
        {
            DateTime d = p.NeedDate(Field.Date);
            string name = p.NeedText(Field.Name).Trim();
            // Foreign letters are rejected before counting, and a name whose compound sum is zero
            // is rejected next; both throw NeedInput with a message for the user.
            if (Letters.HasForeign(name)) throw new NeedInput("The field “" + Field.Name.Label + "” has letters outside the English alphabet. Write the name in English letters, for example Nikola Tesla.");
            Chaldean.NameSum sum = Chaldean.Count(name);
            if (sum.Compound == 0) throw new NeedInput("The name has no letters of the Chaldean table. Write it in English letters, for example Nikola Tesla.");

            // The mulank uses the day of the month alone, while the bhagyank uses every digit of
            // the whole date.
            int mul = Num.ReduceSimple(d.Day);
            int bhag = Num.ReduceSimple(Num.DateDigits(d).Sum());
            int nam = sum.Single;                 // namank is the single number, not the compound
            int dow = (int)d.DayOfWeek;
            int weekNum = WeekN[dow];
            // The Vedic day runs from sunrise to sunrise, so it is taken as the previous weekday,
            // with Sunday (0) wrapping to Saturday (6); a Monday gives Sunday and number 1, the
            // Sun.
            int vedicDow = dow == 0 ? 6 : dow - 1;
            int vedicNum = WeekN[vedicDow];

            Book b = Book;
            var r = new Reading();
            r.Portrait("Figure 1. Nine Numbers and Nine Grahas", delegate { return Schemes.AnkaWheel(mul, bhag, nam); });
            r.Tiles(
                new Tile("Mulank", mul.ToString(), Graha[mul]),
                new Tile("Bhagyank", bhag.ToString(), Graha[bhag]),
                new Tile("Namank", nam.ToString(), Graha[nam] + " · compound " + sum.Compound),
                new Tile(Week[dow], weekNum.ToString(), "calendar · " + Graha[weekNum]),
                new Tile("Vedic", Week[vedicDow], "before sunrise — " + Graha[vedicNum]));

            // Traces and figure text are worked out once and shared by figure 4 and the
            // calculation text; namTrace starts from the compound sum, not the single namank.
            string letters = Letters.Clean(name);
            string title = name + " · " + d.ToString("dd.MM.yyyy");
            var lines = FigureLines(name, mul, dow, weekNum, vedicDow, vedicNum);
            string arc = ArcText(mul, nam);
            string mulTrace = Num.Trace(d.Day, Num.NoMasters);
            string bhagTrace = Num.Trace(Num.DateDigits(d).Sum(), Num.NoMasters);
            string namTrace = Num.Trace(sum.Compound, Num.NoMasters);

            r.Visual("Figure 2. The Friendship Sheet of Numbers", delegate { return Schemes.AnkaFriendSheet(mul, bhag, nam, Look); });
            r.Visual("Figure 3. The Chaldean Table of Letters", delegate { return Schemes.AnkaChaldeanTable(letters, Letters.Chaldean); });
            r.Visual("Figure 4. Three Numbers", delegate { return Schemes.AnkaThreeNumbers(title, mul, bhag, nam, mulTrace, bhagTrace, namTrace, arc, lines, Look); });

            var calc = new StringBuilder();
            calc.AppendLine(d.ToString("dd.MM.yyyy") + "  " + Week[dow]);
            calc.AppendLine("Mulank:    day " + mulTrace + "   " + Graha[mul]);
            calc.AppendLine("Bhagyank:  " + Num.Join(Num.DateDigits(d), "+") + " = " + bhagTrace + "   " + Graha[bhag]);
            calc.AppendLine(name);
            calc.AppendLine(sum.Trace);
            calc.AppendLine("Namank:    " + namTrace + "   " + Graha[nam]);
            // Both directions are listed because Look is not symmetric.
            calc.AppendLine("Mulank → bhagyank: " + Look(mul, bhag) + "   back: " + Look(bhag, mul));
            calc.AppendLine("Mulank → name:     " + Look(mul, nam) + "   back: " + Look(nam, mul));
            r.Calc("Calculation", calc.ToString());

            r.Head("Mulank and Destiny");
            // Book entries are looked up by heading and by a key built from the numbers, such as
            // "3 — 7", "3 — name 5" or "3 · Monday".
            r.Card(b.Entry(H3Bhagyank, mul + " — " + bhag), Tone.Gold);
            r.Card(b.Entry(H3Name, mul + " — name " + nam), Tone.Gold);
            r.Card(b.Entry(H3Weekday, mul + " · " + Week[dow]), Tone.Gold);

            // a birth around midnight: the Vedic day (before sunrise) is the previous one
            if (d.TimeOfDay != TimeSpan.Zero && d.Hour == 0)
                r.Note("Born around midnight: the calendar day is " + Week[dow] + ", the Vedic day (before sunrise) is " + Week[vedicDow] + ".");
            // Ages are the number plus multiples of 9, up to 90; a mulank of 4 gives 4 13 22 31 40
            // 49 58 67 76 85.
            r.Note("Ages of the mulank (" + Graha[mul] + "): " + string.Join(" ", Enumerable.Range(0, 10).Select(i => mul + 9 * i).Where(a => a <= 90)));
            r.Note("Ages of the bhagyank (" + Graha[bhag] + "): " + string.Join(" ", Enumerable.Range(0, 10).Select(i => bhag + 9 * i).Where(a => a <= 90)));

            int y = d.Year;
            var matching = new List<int>();
            var enemyYears = new List<int>();
            // Scans 91 years, starting with the birth year itself; each year's digit sum is
            // reduced, so 1984 gives 22 and then 4, a Rahu year. Only the first twelve of each
            // list are shown.
            for (int a = y; a <= y + 90; a++)
            {
                int dig = Num.ReduceSimple(Num.DigitSum(a));
                if (dig == mul || dig == bhag) matching.Add(a);
                if (Look(mul, dig) == Enemy) enemyYears.Add(a);
            }
            r.Note("Years of the mulank and bhagyank: " + string.Join(" ", matching.Take(12)));
            r.Note("Years of hostile numbers: " + string.Join(" ", enemyYears.Take(12)));
            // The name is flagged when it is an enemy from the mulank's or the bhagyank's side;
            // the advice lists the mulank's friends from the table.
            if (Look(mul, nam) == Enemy || Look(bhag, nam) == Enemy)
                r.Note("The name is hostile to the birth. The Chaldean school advises choosing a signature whose single number is a friend of the mulank (" + string.Join(", ", Friends[mul]) + ").");

            return r;
        }
    }
}
