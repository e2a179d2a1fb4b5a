/*
 * Reduces a name and a birthday to planet numbers by the Chaldean letter table and builds the
 * reading from them. Count sums the letter values word by word into a compound of at most 52 and a
 * single number. Compute takes that single number and the reduced birth day, classifies their
 * accord through Related, and adds tiles, four figures, a calculation and book cards. Compute also
 * passes the compound to TitleComp, which reads a compound's title out of the book entry keys.
 * Example rebuilds the per-word sums with Word to draw the worked example, including a signature
 * of first initial plus last word.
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
    /// <summary>
    /// Chaldean numerology and the planets. A name gives a compound and a single number,
    /// each ruled by a planet; the birthday gives a single number. The accord of the two is read.
    /// </summary>
    public sealed class Chaldean : NumSystem
    {
        public override int BookNo => 2;
        public override string Name => "Chaldean";
        public override string Icon => "\uE706";
        public override Field[] Fields => new[] { Field.Name, Field.Date };

        /// <summary>
        /// Indexed by a single number 1..9, so index 0 is an empty placeholder; PlanetShort below
        /// is parallel and holds only the symbols.
        /// </summary>
        private static readonly string[] Planet =
        {
            "", "☉ Sun", "☽ Moon", "♃ Jupiter", "♅ Uranus", "☿ Mercury", "♀ Venus",
            "♆ Neptune", "♄ Saturn", "♂ Mars"
        };

        internal static readonly string[] PlanetShort =
        {
            "", "☉", "☽", "♃", "♅", "☿", "♀", "♆", "♄", "♂"
        };

        /// <summary>
        /// These headings select sections of the book; entries within them are looked up by keys
        /// such as "Name 3", "Birth 7" or "38 —".
        /// </summary>
        private const string H3Name = "Single Numbers as the Name Number";
        private const string H3Birth = "Single Numbers as the Birth Number";
        private const string H3Compound = "Compound Numbers from 10 to 52";
        private const string H3Pair = "The Name Number and the Birth Number";

        /// <summary>
        /// The value of one letter by the Chaldean table, or -1 when the character has none.
        /// </summary>
        public static int Value(char c)
        {
            // Letters.Chaldean returns 0 for a character without a value, and that 0 is mapped to
            // -1 here.
            int v = Letters.Chaldean(c);
            return v != 0 ? v : -1;   // not a Latin letter — nothing
        }

        /// <summary>
        /// Sums the name word by word: the compound and the single number of the whole name,
        /// the sum of every word and a trace of the letters and their values.
        /// </summary>
        public static NameSum Count(string name)
        {
            // The sums are kept per word so that Words and Trace can show each word separately;
            // only the grand total feeds the compound.
            var result = new NameSum();
            var trace = new StringBuilder();
            int total = 0;
            foreach (string w in Letters.Words(name))
            {
                int sum = 0;
                var letters = new StringBuilder();
                var digits = new StringBuilder();
                foreach (char c in w)
                {
                    int v = Letters.Chaldean(c);
                    if (v == 0) continue;                 // a digit, a hyphen, a foreign letter
                    sum += v;
                    letters.Append(c).Append("  ");
                    digits.Append(v).Append("  ");
                }
                // A word with no counted letters leaves no line in Words or Trace and adds nothing
                // to the total.
                if (letters.Length == 0) continue;
                total += sum;
                result.Words.Add($"{w} = {sum} → {Num.ReduceSimple(sum)}");
                trace.AppendLine(letters.ToString().TrimEnd());
                trace.AppendLine(digits.ToString().TrimEnd() + " = " + sum);
                trace.AppendLine();
            }

            result.Compound = total;
            // Totals above 52 get a single digit sum, so 61 becomes 7. That sum can still exceed
            // 9: a total of 99 becomes 18, which ReduceSimple then reduces.
            if (result.Compound > 52) result.Compound = Num.DigitSum(result.Compound);
            result.Single = Num.ReduceSimple(result.Compound);
            // Each word ends with a blank line; trimming removes the trailing one.
            result.Trace = trace.ToString().TrimEnd();
            return result;
        }

        /// <summary>
        /// Whether two numbers accord: the same number, the five with any number,
        /// and the listed pairs of related planets.
        /// </summary>
        private static bool Related(int a, int b)
        {
            if (a == b) return true;
            if (a == 5 || b == 5) return true;              // five accords with every number
            // Ordering the pair by min and max makes the check symmetric, so Related(9, 3) and
            // Related(3, 9) both match the 3–9 pair.
            int lo = Math.Min(a, b), hi = Math.Max(a, b);
            return (lo == 1 && hi == 4) ||
                   (lo == 2 && hi == 7) ||
                   (lo == 1 && hi == 2) ||
                   (lo == 3 && hi == 6) ||
                   (lo == 3 && hi == 9) ||
                   (lo == 6 && hi == 9) ||
                   (lo == 4 && hi == 8);
        }

        public override Reading Compute(Profile p)
        {
            // The date is demanded before the name, so a missing date is reported first.
            var birth = p.NeedDate(Field.Date);
            string name = p.Text(Field.Name.Key);
            if (name.Length == 0) throw new NeedInput("Fill in the field “Name”.");
            if (Letters.HasForeign(name))
                throw new NeedInput("Write the name in English letters, for example Nikola Tesla.");

            var b = Book;
            var primary = Count(name);
            // A zero compound means no character of the name had a Chaldean value, since every
            // counted value is positive.
            if (primary.Compound == 0)
                throw new NeedInput("The name has no letters of the Chaldean table. Write it in English letters, for example Nikola Tesla.");

            int day = birth.Day;                                    // the day itself
            // Only the day of the month is used; the month and year do not enter the birth number.
            int dayN = Num.ReduceSimple(birth.Day);
            int nameN = primary.Single;
            bool full = nameN == dayN;                              // full accord
            // Full accord implies accord because Related returns true for equal numbers; the tile
            // below tests full first. Example: name 3 and birth 9 give accord but not full accord.
            bool accord = Related(nameN, dayN);                     // accord: same or related numbers

            var reading = new Reading();

            string wheelNote = "in gold — name " + nameN + " " + Planet[nameN] + " and birth " + dayN + " " + Planet[dayN] +
                               " — " + AccordWord(nameN, dayN);
            reading.Portrait("Figure 2. The Chaldean Circle of Planets",
                () => Schemes.ChdPlanetWheel(nameN, dayN, wheelNote));

            reading.Tiles(
                new Tile("Compound", primary.Compound.ToString(), TitleComp(primary.Compound)),
                new Tile("Name", nameN + "  " + PlanetShort[nameN], Planet[nameN]),
                new Tile("Birth", dayN + "  " + PlanetShort[dayN],
                    "day " + birth.Day + (birth.Day > 9 ? " · compound " + day : "")),
                new Tile("Accord", full ? "full accord" : accord ? "accord" : "discord",
                    full ? "one number" : accord ? "related planets" : "strangers"));

            // The characters that occur in the name.
            var used = new HashSet<char>();
            // The set takes every character of every word, including those without a Chaldean
            // value, for highlighting in the table figure.
            foreach (string w in Letters.Words(name))
                foreach (char c in w)
                    used.Add(c);
            // A day below 10 is passed as 0, which the figures receive in place of a compound
            // birthday.
            reading.Visual("Figure 1. The Chaldean Table",
                () => Schemes.ChdLetterTable(used, nameN, dayN, primary.Compound,
                    birth.Day >= 10 ? birth.Day : 0));

            // The quoted title is added only when the book has an entry for the compound; the
            // dashed part appears only for days 10 and above.
            string ladderNote = "in gold — the compound of the name " + primary.Compound +
                                (TitleComp(primary.Compound) != null ? " “" + TitleComp(primary.Compound) + "”" : "") +
                                (birth.Day >= 10 ? ";  dashed — the birthday " + birth.Day : "");
            reading.Visual("Figure 3. The Ladder of Compound Numbers",
                () => Schemes.ChdLadder(primary.Compound, birth.Day >= 10 ? birth.Day : 0, nameN, ladderNote));

            reading.Visual("Figure 4. The Name by the Chaldean Count", () => Example(name, birth, primary, nameN, dayN));

            var calc = new StringBuilder();
            calc.AppendLine(name);
            calc.AppendLine(primary.Trace);
            calc.AppendLine();
            // The words are listed only when at least one word had counted letters.
            calc.AppendLine("Compound:  " + primary.Compound + (primary.Words.Count > 0 ? "  (" + string.Join(" + ", primary.Words) + ")" : ""));
            calc.AppendLine("Single:    " + Num.Trace(primary.Compound, Num.NoMasters) + "   " + Planet[nameN]);
            calc.AppendLine("Birth:     day " + birth.Day + " → " + Num.Trace(day, Num.NoMasters) + "   " + Planet[dayN]);
            reading.Calc("Calculation", calc.ToString());

            reading.Head("Name and Birth");
            // The same numbers appear in the tiles and in these card keys, so a card is only as
            // complete as the book's entries for that key.
            reading.Card(b.Entry(H3Name, "Name " + nameN), Tone.Gold);
            reading.Card(b.Entry(H3Birth, "Birth " + dayN), Tone.Gold);
            reading.Card(b.Entry(H3Compound, primary.Compound + " —"), Tone.Gold);
            // The raw day is looked up among the compound numbers, for example day 28 under "28
            // —", shown in emerald beside the gold name cards.
            if (birth.Day >= 10) reading.Card(b.Entry(H3Compound, day + " —"), Tone.Emerald,
                "Compound number of the day " + day);

            reading.Card(b.Entry(H3Pair, "Name " + nameN + " " + PlanetShort[nameN] + " · birth " + dayN + " " + PlanetShort[dayN]), Tone.Emerald);
            return reading;
        }

        /// <summary>
        /// One word of the name: its letters, their Chaldean values, the sum and a title.
        /// </summary>
        private Schemes.ChdWord Word(string w)
        {
            var letters = new StringBuilder();
            var values = new List<int>();
            foreach (char c in w)
            {
                int v = Letters.Chaldean(c);
                if (v == 0) continue;
                letters.Append(c);
                values.Add(v);
            }
            // Null signals a word with no counted letters; Example filters these out.
            if (values.Count == 0) return null;
            int sum = values.Sum();
            // Sums 10..52 get the book title and the reduced number, larger sums only the reduced
            // number, and sums below 10 the planet name.
            string title = sum >= 10 && sum <= 52
                ? TitleComp(sum) + " → " + Num.ReduceSimple(sum)
                : (sum >= 10 ? "→ " + Num.ReduceSimple(sum) : Planet[sum]);
            return new Schemes.ChdWord { Text = letters.ToString(), Values = values.ToArray(), Sum = sum, Title = title };
        }

        private FrameworkElement Example(string text, DateTime d, NameSum primary, int nameN, int day)
        {
            var w = Letters.Words(text);
            // Word applies the same zero-value skip as Count, so the sum of these words equals
            // Count's total before the 52 cap.
            var words = w.Select(Word).Where(x => x != null).ToList();      // words without counted letters are skipped
            int sum = words.Sum(x => x.Sum);
            int compound = primary.Compound;
            string calc = words.Count > 1 ? string.Join(" + ", words.Select(x => x.Sum)) + " = " + sum : sum.ToString();
            // The arrow is added only when Count replaced a total above 52 by its digit sum.
            if (sum != compound) calc += " → " + compound;
            if (compound > 9)
            {
                int[] ds = compound.ToString().Select(ch => ch - '0').ToArray();
                int rt = ds.Sum();
                calc += " → " + string.Join(" + ", ds) + " = " + rt;
                // Example: compound 38 gives "3 + 8 = 11", then the loop appends "→ 2".
                while (rt > 9) { rt = Num.DigitSum(rt); calc += " → " + rt; }
            }

            string title = TitleComp(compound);
            string part = title != null ? compound + " — “" + title + "”" : "";
            string nameLine = nameN + " — " + Planet[nameN];
            string birthLine = "birth " + d.Day + " " + Words.Months[d.Month - 1];
            // The day parameter here is the reduced birth number, while d.Day is the day of the
            // month; the ladder label is used when ChdLadderShort has one for that day.
            string ladShort = Schemes.ChdLadderShort(d.Day);
            string birthFoot = ladShort != null
                ? d.Day + " " + ladShort + " → " + day + " " + PlanetShort[day]
                : d.Day + " → " + Planet[day];

            string signature = null, signatureCalc = null, signFoot = "";
            bool hasSign = false;
            if (words.Count >= 2)
            {
                var last = words[words.Count - 1];
                // The signature adds the value of the first counted letter of the first word to
                // the sum of the last word. For example, 5 + 20 = 25, which is then reduced.
                int fi = words[0].Values[0];
                int s2 = fi + last.Sum;
                int nn = Num.ReduceSimple(s2);
                signature = "signature “" + words[0].Text[0] + ". " + Schemes.PynCap(last.Text) + "”";
                signatureCalc = fi + " + " + last.Sum + " = " + Num.Trace(s2, Num.NoMasters) + " " + PlanetShort[nn];
                // The signature's number is checked against the birth number with the same Related
                // rule as the name.
                hasSign = Related(nn, day);
                signFoot = ";  signature " + nn + " " + PlanetShort[nn] + " and birth " + day + " " + PlanetShort[day] + " — " + AccordWord(nn, day);
            }
            string footnote = "name " + nameN + " " + PlanetShort[nameN] + " and birth " + day + " " + PlanetShort[day] + " — " + AccordWord(nameN, day) + signFoot;
            string parts = "";
            // Partial numbers are listed only for names of two or more counted words; each shows
            // its sum, its reduction when above 9 and its planet.
            if (words.Count >= 2)
                parts = "partial numbers: " + string.Join(";  ", words.Select(x =>
                    { int nn = Num.ReduceSimple(x.Sum); return Schemes.PynCap(x.Text) + " " + x.Sum + (x.Sum > 9 ? " → " + nn : "") + " " + PlanetShort[nn]; }));

            return Schemes.ChdExample(string.Join(" ", w) + " BY THE CHALDEAN COUNT", words, calc, part,
                nameLine, birthLine, birthFoot, signature, signatureCalc, hasSign, footnote, parts);
        }

        private static string AccordWord(int a, int b) =>
            a == b ? "in full accord" : (Related(a, b) ? "in accord" : "not in accord");

        /// <summary>The title of a compound number: the book entry holds it after the dash.</summary>
        private string TitleComp(int n)
        {
            // Returns null when the book has no entry for the key, which callers test before
            // quoting a title.
            var e = Book.Entry(H3Compound, n + " —");
            if (e == null) return null;
            int i = e.Key.IndexOf('—');
            // The title is the text after the first dash of the key; a key without a dash is
            // returned whole.
            return i >= 0 ? e.Key.Substring(i + 1).Trim() : e.Key;
        }

        /// <summary>The result of the name count: the compound and the single number; the trace of the sum.</summary>
        public sealed class NameSum
        {
            /// <summary>
            /// Compound is the capped total of at most 52 and Single its reduction; Words holds one
            /// "word = sum → reduced" line per counted word.
            /// </summary>
            public int Compound;
            public int Single;
            public string Trace;
            public List<string> Words = new List<string>();
        }
    }
}
