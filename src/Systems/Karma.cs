/*
 * Computes a karmic reading from a name and a birth date. It derives five numbers (life path,
 * expression, soul urge, personality and birthday) and searches the digit-sum chain of each for
 * the debt values in Debts. It also counts how often each digit 1–9 occurs among the name's letter
 * values. Digits absent from the name become lessons, and those also absent from the date are
 * marked double; the most frequent digits become hidden passion. Compute then writes these results
 * into a Reading as tiles, four figures, a calculation trace and book cards; Section, ByWords,
 * IntensityRow and LevelKey only build pieces for those figures and cards.
 */
namespace Numerograph.Systems
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static Numerograph.Controls.Schemes;
    using Numerograph.Core;

    /// <summary>Karmic numbers: debts, lessons, hidden passion, subconscious self.</summary>
    public sealed class Karma : NumSystem
    {
        public override int BookNo => 6;
        public override string Name => "Karmic Numbers";
        public override string Icon => "\uE8D7";

        public override Field[] Fields => new[] { Field.Name, Field.Date };

        /// <summary>
        /// The four debt values; Hunt, the hidden-word check and the birthday test all look values
        /// up here, and DebtName only labels these four.
        /// </summary>
        internal static readonly int[] Debts = { 13, 14, 16, 19 };

        /// <summary>
        /// Follows n through repeated digit sums while it still has two or more digits, recording
        /// each debt value met on the way. The caller's seen set is shared across calls for one
        /// place, so a debt met twice is listed once; a single-digit n records nothing. For
        /// example, 49 goes to 13, which is recorded, and then to 4, where the loop stops.
        /// </summary>
        private static void Hunt(int n, List<int> found, HashSet<int> seen)
        {
            while (n > 9)
            {
                if (Array.IndexOf(Debts, n) >= 0 && seen.Add(n))
                    found.Add(n);
                n = Num.DigitSum(n);
            }
        }

        /// <summary>
        /// Indexed in step with the five debt lists in Compute: 0 life path, 1 expression, 2 soul
        /// urge, 3 personality, 4 birthday.
        /// </summary>
        private static readonly string[] Place =
            { "the Life Path", "the Expression", "the Soul Urge", "the Personality", "the Birthday" };

        /// <summary>
        /// Any value other than 16, 14 or 13 is labelled 19/1, so only members of Debts should be
        /// passed in.
        /// </summary>
        private static string DebtName(int n) => n == 16 ? "16/7" : n == 14 ? "14/5" : n == 13 ? "13/4" : "19/1";
        public override Reading Compute(Profile p)
        {
            DateTime birth = p.NeedDate(Field.Date);
            string name = p.NeedText(Field.Name);
            // The name is checked before any counting, so bad input stops the reading before
            // anything is added to it.
            if (Letters.HasForeign(name))
                throw new NeedInput("The field “" + Field.Name.Label +
                    "” has letters outside the English alphabet. Write the name in English letters, for example Nikola Tesla.");

            Pythagorean.NameCount got = Pythagorean.CountName(name);
            // A name with no letters from the table stops here, rather than giving a chart where
            // every number is zero.
            if (got.All == 0)
                throw new NeedInput("The name has no letters from the Pythagorean table. Write it in English letters, for example Nikola Tesla.");

            int[] d = Num.DateDigits(birth);
            // The sum is kept unreduced because Hunt needs its intermediate two-digit values; the
            // reduced path is used only for display.
            int pathSum = d.Sum();
            int path = Num.Reduce(pathSum);
            int birthday = birth.Day;

            // Five places — five sets of debts.
            int soul = got.Vowels, pers = got.Consonants, all = got.All;
            var debts = new List<int>[] { new List<int>(), new List<int>(), new List<int>(), new List<int>(), new List<int>() };
            var seen = new HashSet<int>[] { new HashSet<int>(), new HashSet<int>(), new HashSet<int>(), new HashSet<int>(), new HashSet<int>() };

            // Both path hunts share seen[0], so a debt reached by the raw digit sum and also by
            // the reduced day, month and year is listed only once.
            Hunt(pathSum, debts[0], seen[0]);
            Hunt(Num.Reduce(birth.Day) + Num.Reduce(birth.Month) + Num.Reduce(Num.DigitSum(birth.Year)),
                 debts[0], seen[0]);                        // the path also counted from the reduced day, month and year
            Hunt(all, debts[1], seen[1]);
            Hunt(soul, debts[2], seen[2]);
            Hunt(pers, debts[3], seen[3]);
            // A birthday that is itself 13, 14, 16 or 19 is taken as the debt directly; any other
            // day has its digit-sum chain searched instead.
            if (Array.IndexOf(Debts, birthday) >= 0) debts[4].Add(birthday);
            else Hunt(birthday, debts[4], seen[4]);

            // Hidden debts in the name: a word whose sum itself equals a debt.
            var hidden = new List<string>();
            foreach (string w in Letters.Words(name))
            {
                // The word sum uses only Pythagorean letter values; any character valued 0 adds
                // nothing.
                int s = 0;
                foreach (char c in w) s += Letters.Pythagorean(c);
                // A word counts if its sum is a debt or if a sum of two or more digits has a digit
                // sum equal to a debt, for example 49, whose digits sum to 13. The break keeps
                // each word listed once.
                foreach (int dbt in Debts)
                    if (s == dbt || (Num.DigitSum(s) == dbt && s > 9))
                    {
                        hidden.Add(Controls.Schemes.PynCap(w) + " = " + s);
                        break;
                    }
            }

            // Lessons: digits that are missing from the name; digits that are missing from the date as well.
            int[] intensity = new int[10];        // name digits
            foreach (string w in Letters.Words(name))
                foreach (char c in w)
                {
                    int v = Letters.Pythagorean(c);
                    // Index 0 stays unused; characters outside the table give 0 and are not
                    // counted.
                    if (v > 0) intensity[v]++;
                }
            int[] dateHas = new int[10];
            // Zeros in the date are skipped, so dateHas covers only digits 1–9.
            foreach (int x in d)
                if (x > 0) dateHas[x]++;

            var lessons = new List<int>();
            var doubled = new List<int>();     // lessons that are missing from the date as well
            var passion = new List<int>();
            int top = 0;
            // One pass collects lessons (digits the name lacks), double lessons (also lacking from
            // the date) and top, the highest count of any digit.
            for (int i = 1; i <= 9; i++)
            {
                if (intensity[i] == 0)
                {
                    lessons.Add(i);
                    if (dateHas[i] == 0) doubled.Add(i);
                }
                if (intensity[i] > top) top = intensity[i];
            }
            // Every digit tied at the top count becomes a passion, so counts of 3 for both 1 and 5
            // give passion 1, 5.
            if (top > 0)
                for (int i = 1; i <= 9; i++)
                    if (intensity[i] == top) passion.Add(i);

            // Nine minus the number of lessons, raised to at least 3: two lessons give 7, and
            // seven lessons give 2, which is raised to 3.
            int sub = Math.Max(3, 9 - lessons.Count);   // never below three
            Book book = Book;
            var read = new Reading();

            // Figure 1. Wheel of debts.
            string wheel = string.Join(", ", Enumerable.Range(0, 5).SelectMany(i => debts[i].Select(n => DebtName(n) + " in " + Place[i])));
            var found = new HashSet<int>();
            var places = new bool[5];
            // found merges the debts of all five places into one set for the figures, and places
            // marks which of the five places have any debt.
            for (int i = 0; i < 5; i++)
            {
                places[i] = debts[i].Count > 0;
                foreach (int n in debts[i]) found.Add(n);
            }
            string wheelNote = wheel.Length > 0 ?
                "in gold — the person’s debts: " + wheel :
                "no karmic debts in the five places of this person";
            read.Portrait("Figure 1. Wheel of karmic debts", () => Controls.Schemes.KrmWheel(found, wheelNote));

            // the path and birth: the debts
            int birthSum = Num.Reduce(birth.Day) + Num.Reduce(birth.Month) + Num.Reduce(Num.DigitSum(birth.Year));
            var pathDebts = new List<int>();
            Hunt(pathSum, pathDebts, new HashSet<int>());
            // When the raw path sum yields no debt but the path place still has one, that debt
            // came from the reduced day, month and year sum, so that sum's trace is shown instead.
            string pathValue = pathDebts.Count == 0 && debts[0].Count > 0 ? Num.Trace(birthSum) : Num.Trace(pathSum);

            string[] values = { pathValue, Num.Trace(all), Num.Trace(soul), Num.Trace(pers), Num.Trace(birthday) };
            var sections = new List<KrmNameSection> { Section("Pythagorean table", name) };
            var intensityRows = new List<KrmIntensityRow> { IntensityRow(name, dateHas) };

            // Each debt tile shows only the first debt of its place; the birthday place gets no
            // tile and appears only in Figure 2 and the cards.
            read.Tiles(
                new Tile("Life Path", Num.Master(path), debts[0].Count > 0 ? DebtName(debts[0][0]) : "no debt"),
                new Tile("Expression", Num.Master(got.Expression), debts[1].Count > 0 ? DebtName(debts[1][0]) : "no debt"),
                new Tile("Soul Urge", Num.Master(got.Soul), debts[2].Count > 0 ? DebtName(debts[2][0]) : "no debt"),
                new Tile("Personality", Num.Master(got.Personality), debts[3].Count > 0 ? DebtName(debts[3][0]) : "no debt"),
                new Tile("Lessons", lessons.Count == 0 ? "none" : string.Join(", ", lessons),
                    doubled.Count > 0 ? "double: " + string.Join(", ", doubled) : "none double"),
                new Tile("Passion", passion.Count == 0 ? "—" : string.Join(", ", passion), "intensity " + top),
                new Tile("Subconscious", sub.ToString(), Words.Count(lessons.Count, "lesson")));

            // Figure 2. The five places of debt — the path, three parts of the name and the birth day.
            read.Visual("Figure 2. Five places of debt", () => Controls.Schemes.KrmPlaces(values, places, found));

            read.Visual("Figure 3. The name letter by letter", () =>
                Controls.Schemes.KrmLetters("The name letter by letter: " + string.Join(" ", Letters.Words(name).Select(Controls.Schemes.PynCap)), sections));

            read.Visual("Figure 4. Intensity of digits in the name", () => Controls.Schemes.KrmIntensity("Intensity of digits in the name", intensityRows));

            // the calculation
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(name);
            sb.AppendLine(got.Trace);
            sb.AppendLine("Life Path:    " + Num.Trace(pathSum));
            sb.AppendLine("Expression:   " + Num.Trace(all));
            sb.AppendLine("Soul Urge:    " + Num.Trace(soul));
            sb.AppendLine("Personality:  " + Num.Trace(pers));
            sb.AppendLine("Birthday:     " + birthday);
            sb.AppendLine("Digits of the name: " + string.Join("  ", Enumerable.Range(1, 9).Select(i => i + "×" + intensity[i])));
            sb.AppendLine("Missing from the name: " + (lessons.Count == 0 ? "—" : string.Join(", ", lessons)));
            sb.AppendLine("Missing from the date as well: " + (doubled.Count == 0 ? "—" : string.Join(", ", doubled)));
            if (hidden.Count > 0)
                sb.AppendLine("Debt of a word: " + string.Join("; ", hidden));
            read.Calc("Calculation", sb.ToString());

            read.Head("Karmic Debts");
            bool noDebt = true;
            // One gold card for each debt in each place, titled with both debt and place; the note
            // below appears only when all five lists are empty.
            for (int i = 0; i < 5; i++)
                foreach (int n in debts[i])
                {
                    noDebt = false;
                    read.Card(book.Entry("Four Debts in Five Places", "Debt " + DebtName(n) + " in " + Place[i], "Debt " + DebtName(n)),
                        Tone.Gold);
                }
            if (noDebt)
                read.Note("The five numbers of the chart have no intermediate sums of 13, 14, 16 or 19 — there is no karmic debt in this name and date.");

            read.Head("Lessons and Intensity of Digits");
            foreach (int n in lessons)
                read.Card(book.Entry("Karmic Lessons", doubled.Contains(n) ? "Double lesson" : "Lesson", "Digit " + n),
                    Tone.Gold);
            // All nine intensity cards are always added, even for digits already listed as
            // lessons.
            for (int i = 1; i <= 9; i++)
                read.Card(book.Entry("Intensity of Digits:", LevelKey(intensity[i]), "Digit " + i), Tone.Gold);
            foreach (int n in passion)
                read.Card(book.Entry("Hidden Passion", "Hidden passion " + n, null), Tone.Emerald);
            read.Card(book.Entry("The Subconscious Self", "Subconscious self " + sub, null), Tone.Emerald);

            return read;
        }

        /// <summary>
        /// Builds the Figure 3 data: for each word, one cell per table letter holding the
        /// character, its value and whether it counts as a vowel. Words with no table letters are
        /// skipped entirely, so Words, Sums and the soul and personality lists stay aligned word by
        /// word.
        /// </summary>
        private static KrmNameSection Section(string label, string text)
        {
            var s = new KrmNameSection { Label = label };
            var soulSums = new List<int>();
            var persSums = new List<int>();

            foreach (string w in Letters.Words(text))
            {
                var cells = new List<Tuple<char, int, bool>>();
                int word = 0, soul = 0, pers = 0;
                for (int i = 0; i < w.Length; i++)
                {
                    int v = Letters.Pythagorean(w[i]);
                    if (v == 0) continue;                          // not a letter of the table
                    // The vowel check receives the whole word and the index, not just the
                    // character, so the same letter may be judged differently at different
                    // positions.
                    bool vowel = Letters.IsVowel(w, i);
                    cells.Add(Tuple.Create(w[i], v, vowel));
                    word += v;
                    if (vowel) soul += v; else pers += v;
                }
                if (cells.Count == 0) continue;
                s.Words.Add(cells);
                s.Sums.Add(word);
                soulSums.Add(soul);
                persSums.Add(pers);
            }

            // Totals over all letters are added only when more than one word was kept.
            bool joint = s.Sums.Count > 1;
            s.Line1 = "Expression: " + ByWords(s.Sums) + (joint ? ";  all letters " + Num.Trace(s.Sums.Sum()) : "");
            s.Line2 = "Soul: " + ByWords(soulSums) +
                      (joint ? " (all vowels " + Num.Trace(soulSums.Sum()) + ")" : "") +
                      ";  personality: " + ByWords(persSums) +
                      (joint ? " (all consonants " + Num.Trace(persSums.Sum()) + ")" : "");
            return s;
        }

        /// <summary>Each word's sum is traced separately, then the sum of the reduced words is traced.</summary>
        private static string ByWords(List<int> sums)
        {
            // With two or more words, each sum is traced on its own, and the total of their
            // reduced values is traced after the equals sign: for sums 13 and 5, the right side is
            // the trace of Reduce(13) + Reduce(5).
            if (sums.Count == 0) return "0";
            if (sums.Count == 1) return Num.Trace(sums[0]);
            return string.Join(" + ", sums.Select(x => Num.Trace(x))) + " = " + Num.Trace(sums.Sum(x => Num.Reduce(x)));
        }

        /// <summary>A row of digit intensity: the first word and the rest of the name.</summary>
        private static KrmIntensityRow IntensityRow(string text, int[] dateHas)
        {
            // Counts letter values the same way Compute fills intensity; Label1 is the first word
            // and Label2 the remaining words, and both are empty for a name with no words.
            string[] words = Letters.Words(text);
            int[] f = new int[10];
            foreach (string w in words)
                foreach (char c in w)
                {
                    int v = Letters.Pythagorean(c);
                    if (v > 0) f[v]++;
                }
            return new KrmIntensityRow
            {
                Label1 = words.Length > 0 ? Controls.Schemes.PynCap(words[0]) : "",
                Label2 = string.Join(" ", words.Skip(1).Select(Controls.Schemes.PynCap)),
                Intensity = f,
                DateHas = dateHas
            };
        }

        /// <summary>The book key for how often a digit occurs in the name.</summary>
        private static string LevelKey(int n)
        {
            // Maps a count to one of four bands, 0, 1–2, 3–4 and 5 or more; the returned text is
            // used as a book entry key.
            if (n == 0) return "0 — lesson";
            if (n <= 2) return "1–2 — moderate";
            if (n <= 4) return "3–4 — mainstay";
            return "5 or more — excess";
        }
    }
}
