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
    /// Studies of the personal cycle: the personal year, month and day, the place of the year within
    /// its nine-year cycle, the Essence Number of a specific year, and the path of the three great
    /// cycles of life.
    /// </summary>
    public sealed class PersonalCycles : NumSystem
    {
        public override int BookNo { get { return 4; } }
        public override string Name { get { return "Personal Cycles"; } }
        public override string Icon { get { return "\uE895"; } }
        public override Field[] Fields { get { return new[] { Field.Name, Field.Date, Field.Target }; } }

        /// <summary>Universal year number: the digit sum of the year, reduced.</summary>
        public static int Universal(int year) { return Num.ReduceSimple(Num.DigitSum(year)); }

        /// <summary>Birth key: the reduced day plus the reduced month, reduced.</summary>
        public static int BirthKey(DateTime birth)
        {
            return Num.ReduceSimple(Num.ReduceSimple(birth.Day) + Num.ReduceSimple(birth.Month));
        }

        /// <summary>Personal year for a calendar year: birth key + universal year, reduced.</summary>
        public static int PersonalYear(DateTime birth, int year)
        {
            return Num.ReduceSimple(BirthKey(birth) + Universal(year));
        }

        /// <summary>Path number: <see cref="Num.Reduce"/> of the reduced day + the reduced month + the reduced digit sum of the birth year.</summary>
        public static int Path(DateTime birth)
        {
            return Num.Reduce(
                Num.Reduce(birth.Day) + Num.Reduce(birth.Month) + Num.Reduce(Num.DigitSum(birth.Year)));
        }

        /// <summary>All digits of the date in a row added: day + month + the four digits of the year.</summary>
        private static int AllDigits(DateTime birth, int year)
        {
            return Num.DigitSum(birth.Day) + Num.DigitSum(birth.Month) + Num.DigitSum(year);
        }

        /// <summary>"Seal" of a sum: the first 11, 22 or 33 the sum passes through while its digits are added,
        /// checking the sums in the given order. 0 = there is no seal.</summary>
        private static int SealOf(params int[] sums)
        {
            foreach (var d in sums)
            {
                // Sums of 9 or less never enter the loop, so they carry no seal. Each pass
                // replaces the sum with its digit sum until one digit is left. For example, 29
                // gives 11 and 38 also gives 11. The first sum in the list with a seal wins, so
                // the order of the arguments matters.
                for (int s = d; s > 9; s = Num.DigitSum(s))
                    if (s == 11 || s == 22 || s == 33) return s;
            }
            return 0;
        }

        /// <summary>Main "seal" of the personal year, checked in order: the all-digits sum, the reduced day and month
        /// with the universal year, the birth key with the universal year. 0 = there is no seal.</summary>
        public static int YearSeal(DateTime birth, int year)
        {
            int uni = Universal(year);
            return SealOf(AllDigits(birth, year),
                          Num.ReduceSimple(birth.Day) + Num.ReduceSimple(birth.Month) + uni,
                          BirthKey(birth) + uni);
        }

        /// <summary>Age at which the first great cycle ends, by the reduced path number.</summary>
        private static readonly int[] FirstCycleEnd = { 0, 27, 26, 25, 24, 23, 31, 30, 29, 28 };

        private static int CycleOf(int path, int birthYear, int year)
        {
            int end1 = FirstCycleEnd[Num.ReduceSimple(path)];
            // Boundaries are exclusive on the upper side. The year birthYear + end1 itself already
            // belongs to cycle 2, and the second cycle always lasts 27 years.
            if (year < birthYear + end1) return 1;
            if (year >= birthYear + end1 + 27) return 3;
            return 2;
        }

        /// <summary>Letters of the name passing through life: for each word, the letter whose span of pythagorean
        /// values holds the age taken modulo the word's letter sum. Each entry keeps the word, the letter and its value.</summary>
        private static List<Tuple<string, char, int>> EssenceLetters(string name, int age)
        {
            var list = new List<Tuple<string, char, int>>();
            foreach (var word in Letters.Words(name))
            {
                // Characters with no pythagorean value are dropped before summing, so they occupy
                // no span.
                var cs = word.Where(c => Letters.Pythagorean(c) > 0).ToList();
                int sum = cs.Sum(c => Letters.Pythagorean(c));
                // Words with no valued letters are skipped, which also keeps the modulo from
                // dividing by zero.
                if (sum == 0) continue;
                // The word's letter values are laid end to end as spans of years, and the age
                // wraps around after the word's total. With values 1, 5, 5 (sum 11) and age 30:
                // left = 8, skip 1 (7 left), skip 5 (2 left), and the third letter is picked.
                // Because left < sum, every word yields exactly one letter.
                int left = age % sum;
                foreach (char c in cs)
                {
                    int p = Letters.Pythagorean(c);
                    if (left < p) { list.Add(Tuple.Create(word, c, p)); break; }
                    left -= p;
                }
            }
            return list;
        }

        private static int Essence(string name, int age)
        {
            var ls = EssenceLetters(name, age);
            // A name with no valued letters gives 0, which suppresses the Essence tile and
            // section.
            return ls.Count == 0 ? 0 : Num.ReduceSimple(ls.Sum(t => t.Item3));
        }

        /// <summary>
        /// The first character is kept as it stands and the rest is lowercased. An empty word is
        /// returned unchanged.
        /// </summary>
        private static string Cap(string w) { return w.Length == 0 ? w : w.Substring(0, 1) + w.Substring(1).ToLowerInvariant(); }

        /// <summary>All digits of the day, month and year joined with "+", zeros left out.</summary>
        private static string DigitsNoZero(DateTime birth, int year)
        {
            // This is display only. The value shown beside it comes from AllDigits, and the two
            // agree. For example, 5 Oct 2024 gives 5+1+2+2+4 = 14, and AllDigits gives 5 + 1 + 8 =
            // 14.
            string digits = birth.Day.ToString() + birth.Month.ToString() + year.ToString();
            return string.Join("+", digits.Where(c => c != '0').Select(c => c.ToString()));
        }

        /// <summary>
        /// The leading blank lets DateTime.Month (1..12) index the month names directly.
        /// </summary>
        public static readonly string[] Months = new[] { "" }.Concat(Words.Months).ToArray();
        private static readonly string[] Areas = { "Love", "Money", "Work", "Health", "Home", "Travel",
            "Study", "Friends", "Children", "Creativity", "Spirit", "Change" };
        /// <summary>
        /// This is indexed by the personal day 1..9. Index 0 only pads the array.
        /// </summary>
        private static readonly string[] DayUse = { "", "start a venture", "declare your love or come to an agreement as a pair", "appear before people", "sign a contract", "set out on a journey",
            "declare your love", "study and take treatment", "sign a contract", "finish things and let go" };

        public override Reading Compute(Profile p)
        {
            var bd = p.NeedDate(Field.Date);
            var td = p.TargetDate();
            string nm = p.Text(Field.Name.Key);

            var book = Book;

            // Only years are compared, so a date earlier in the birth year passes and gives age 0.
            if (td.Year < bd.Year)
                throw new NeedInput("The calculation date is earlier than the date of birth. Enter a date after birth in the field “" + Field.Target.Label + "”.");
            if (Letters.HasForeign(nm))
                throw new NeedInput("Write the name in the field “" + Field.Name.Label + "” in English letters, for example Nikola Tesla.");

            int year = td.Year;
            // Age is the difference of years, not of dates. Someone born in December 1990 is
            // counted as 34 for any date in 2024.
            int age = year - bd.Year;                                    // the age reached in the calculation year
            int d = Num.ReduceSimple(bd.Day), mo = Num.ReduceSimple(bd.Month);
            int key = BirthKey(bd);
            int pd = Num.Reduce(bd.Day), pm = Num.Reduce(bd.Month), pyr = Num.Reduce(Num.DigitSum(bd.Year));
            int path = Path(bd), path1 = Num.ReduceSimple(path);
            int uni = Universal(year);

            int py = PersonalYear(bd, year);
            int yearSeal = YearSeal(bd, year);
            int allDigits = AllDigits(bd, year);                         // the sum of all digits of the date and the year
            // The month number is added as is. With personal year 7 in November, 7 + 11 = 18,
            // which reduces to 9.
            int pMonth = Num.ReduceSimple(py + td.Month);                // personal month: personal year + month number, reduced
            int pDay = Num.ReduceSimple(pMonth + Num.DigitSum(td.Day));
            // Without letters the essence stays 0, and the Essence tile and section are left out.
            int essence = Letters.HasLetters(nm) ? Essence(nm, age) : 0;
            int cycle = CycleOf(path, bd.Year, year);
            // end2 must stay end1 + 27 to agree with CycleOf.
            int end1 = FirstCycleEnd[path1], end2 = end1 + 27;
            // Index 0 is padding so the cycle number 1..3 can index directly: cycle 1 reads the
            // month, 2 the day, 3 the year.
            int[] cycleNum = { 0, pm, pd, pyr };                         // month / day / year numbers
            // This is the calendar year of personal year 1 in the current nine-year cycle. With
            // personal year 4 in 2024, it is 2021, and the cycle closes in 2029.
            int milestone = year - (py - 1);

            var r = new Reading();

            // Key indicators.
            var tiles = new List<Tile> {
                new Tile("Universal Year",  uni.ToString(), year.ToString()),
                new Tile("Personal Year",   py.ToString(),  YearTitle(py) + (yearSeal > 0 ? " · seal " + yearSeal : "")),
                new Tile("Personal Month",  pMonth.ToString(), Months[td.Month] + (SealOf(py + td.Month) > 0 ? " · seal " + SealOf(py + td.Month) : "")),
                new Tile("Personal Day",    pDay.ToString(), td.ToString("dd.MM.yyyy")) };
            if (essence > 0) tiles.Add(new Tile("Essence", essence.ToString(), YearTitle(essence)));
            tiles.Add(new Tile("Great Cycle", Num.Master(cycleNum[cycle]), Num.Ordinal[cycle].ToLowerInvariant() + " cycle"));
            tiles.Add(new Tile("Birth Key", key.ToString(), "path " + Num.Master(path)));
            r.Tiles(tiles.ToArray());

            // Figure — above even the calculation: the nine-year cycle.
            r.Portrait("Figure 1. The nine-year cycle", () => Schemes.CyNineCircle(py, path1, age));

            // ---- Calculation in full: every sum, no half-sums.
            var sb = new StringBuilder();
            sb.AppendLine("Date of birth " + bd.ToString("dd.MM.yyyy"));
            sb.AppendLine("Day:     " + Num.Trace(bd.Day, Num.NoMasters));
            sb.AppendLine("Month:   " + Num.Trace(bd.Month, Num.NoMasters) + " (" + Months[bd.Month] + ")");
            sb.AppendLine("Year:    " + bd.Year + " → " + Num.Trace(Num.DigitSum(bd.Year), Num.Masters));
            sb.AppendLine("Birth key:      " + d + " + " + mo + " = " + Num.Trace(d + mo, Num.NoMasters));
            var digb = Num.DateDigits(bd);
            sb.AppendLine("Path:           " + pd + " + " + pm + " + " + pyr + " = " + Num.Trace(pd + pm + pyr)
                + "   (all digits in a row: " + string.Join("+", digb.Where(x => x != 0)) + " = " + Num.Trace(digb.Sum()) + ")");
            sb.AppendLine("Birth year:     " + bd.Year + " — universal " + Universal(bd.Year) + ", personal " + key + " + " + Universal(bd.Year)
                + " = " + Num.Trace(key + Universal(bd.Year), Num.NoMasters) + " (= path " + path1 + ")");
            sb.AppendLine("Personal year at age a:  " + path1 + " + a, reduced");
            sb.AppendLine();
            sb.AppendLine("Calculation date " + td.ToString("dd.MM.yyyy") + " (turns " + age + " in " + year + ")");
            sb.AppendLine("Universal year:  " + year + " → " + Num.Trace(Num.DigitSum(year), Num.NoMasters)
                + (Num.DigitSum(year) > 9 ? " → U = " + uni : "  U = " + uni));
            sb.AppendLine("Personal year:   PY = " + key + " + " + uni + " = " + Num.Trace(key + uni, Num.NoMasters)
                + ";  all digits " + DigitsNoZero(bd, year) + " = " + Num.Trace(allDigits, Num.NoMasters)
                + ";  by parts " + d + " + " + mo + " + " + uni + " = " + Num.Trace(d + mo + uni, Num.NoMasters)
                + (yearSeal > 0 ? "  seal " + yearSeal : ""));
            // The match text appears only when path + age reduces to the same personal year.
            sb.AppendLine("Check by age:    " + path1 + " + " + age + " = " + Num.Trace(path1 + age, Num.NoMasters)
                + (Num.ReduceSimple(path1 + age) == py ? " — matches the personal year" : ""));
            sb.AppendLine("Personal month (" + Months[td.Month] + "):  " + py + " + " + td.Month + " = " + Num.Trace(py + td.Month, Num.NoMasters)
                + (SealOf(py + td.Month) > 0 ? "  seal " + SealOf(py + td.Month) : ""));
            sb.AppendLine("Personal day of the " + Words.Ord(td.Day) + ":  " + pMonth + " + "
                + (td.Day >= 10 ? "(" + string.Join(" + ", td.Day.ToString().Select(ch => ch.ToString())) + ")" : td.Day.ToString())
                + " = " + Num.Trace(pMonth + Num.DigitSum(td.Day), Num.NoMasters));
            sb.Append("Place in the cycle: year " + py + " of nine; the current cycle opened in " + milestone
                + " (personal year 1) and closes in " + (milestone + 8) + ".");
            r.Calc("Calculation", sb.ToString());

            // ---- Personal year.
            r.Head("Personal Year " + py + (yearSeal > 0 ? " with the Seal of " + yearSeal : ""), "the nine personal years and the world around");
            Need(r, book.Entry("Nine Personal Years", "Personal year " + py), "Personal year " + py);
            if (yearSeal == 11) r.Note("The sum passed through 11: the year is read as year " + py + ", but with the elevated, nervous and inspired tone of 11.");
            else if (yearSeal == 22) r.Note("The sum passed through 22: the year is read as year " + py + ", but with the scope of the builder 22.");
            else if (yearSeal == 33) r.Note("The sum passed through 33: such a seal is rare and gives year " + py + " features of self-sacrificing service.");
            // From month 9 on, the next year's personal year is announced as well.
            if (td.Month >= 9) r.Note("From September the coming year can already be heard in a person: " + (year + 1) + " is personal year " + PersonalYear(bd, year + 1) + ". Autumn is the porch of the next number.");
            if (py == 9) r.Note("Years at the joint: decisions made in November and December of the ninth year are best carried out in January of the first.");

            Need(r, book.Entry("Universal Year", "The world in year " + uni), "The world in year " + uni, Tone.Emerald);
            Need(r, book.Entry("Personal Year × Universal Year", "The world in year " + uni, "Personal year " + py),
                 "Personal year " + py + " × the world in year " + uni, Tone.Emerald, "Personal year " + py + " in the world of year " + uni);
            if (py == uni) r.Note("The personal year coincides with the universal year: the person and the time sound in unison.");

            // ---- Areas: personal year sets the tone for the reading of each of the twelve spheres.
            r.Head("Twelve Areas of Life", "personal year " + py + " by area");
            foreach (var q in Areas)
                Need(r, book.Entry("Personal Year × Twelve Areas", q, "Personal year " + py),
                     "Personal year " + py + " / " + q, Tone.Gold);

            // ---- Personal month and personal day.
            r.Head("Month and Day", Months[td.Month] + " " + year + ": personal month " + pMonth + "; the " + Words.Ord(td.Day) + ": personal day " + pDay);
            Need(r, book.Entry("Personal Year × Personal Month", "Month " + pMonth, "Personal year " + py),
                 "Personal year " + py + " / month " + pMonth, Tone.Gold,
                 "Month " + pMonth + " in year " + py + (SealOf(py + td.Month) > 0 ? " (seal " + SealOf(py + td.Month) + ")" : ""));
            // Wheel within a wheel: nine personal years around the current one, the twelve personal months
            // of the year and the personal days of the month.
            int[] wYears = new int[9], wNums = new int[9];
            // The current year sits at index 2 of the nine years (year - 2 to year + 6). The 2
            // passed to CyWheelInWheel must match this offset.
            for (int i = 0; i < 9; i++) { wYears[i] = year - 2 + i; wNums[i] = PersonalYear(bd, year - 2 + i); }
            // Index 0 is unused. The same py + m formula as pMonth makes wMonths[td.Month] equal
            // the personal month.
            int[] wMonths = new int[13]; for (int m = 1; m <= 12; m++) wMonths[m] = Num.ReduceSimple(py + m);
            // The day count comes from the calculation year, so February gets 29 days in leap
            // years.
            int dim = System.DateTime.DaysInMonth(year, td.Month); int[] wDays = new int[dim + 1];
            for (int x = 1; x <= dim; x++) wDays[x] = Num.ReduceSimple(pMonth + Num.DigitSum(x));
            r.Visual("Figure 2. Wheel within a wheel", () => Schemes.CyWheelInWheel(wYears, wNums, 2, wMonths, td.Month, wDays, td.Day));
            r.Card("Personal day " + pDay, "Personal day " + pDay + " is a good day to " + DayUse[pDay] + ".", Tone.Rose);
            var dayNotes = book.Section("Personal Month and Personal Day");
            if (dayNotes == null) r.Note("ERROR: the section “Personal Month and Personal Day” was not found in the treatise.");
            else r.Card("How to read the month and the day", dayNotes, Tone.Rose);
            if (essence > 0)
            {
                var pieces = EssenceLetters(nm, age);
                // Max below needs at least one piece.
                if (pieces.Count > 0)
                {
                    r.Head("Essence Number of " + year, "the letters of the name passing through life");
                    var sbe = new StringBuilder();
                    // Age 0 is the first year from birth, hence the + 1.
                    sbe.AppendLine(year + " is the " + Words.Ord(age + 1) + " year from birth (age " + age + "):");
                    // Pad to the longest word plus the colon so the letters line up in one column.
                    int wl = pieces.Max(x => x.Item1.Length) + 2;
                    foreach (var pc in pieces)
                        sbe.AppendLine("  " + (Cap(pc.Item1) + ":").PadRight(wl + 1) + "letter " + pc.Item2 + " (" + pc.Item3 + ")");
                    int sum = pieces.Sum(x => x.Item3);
                    sbe.Append("  sum " + string.Join(" + ", pieces.Select(x => x.Item3)) + " = " + Num.Trace(sum, Num.NoMasters) + " — essence " + essence);
                    r.Calc(null, sbe.ToString());
                    if (essence == py) r.Note("The essence coincides with the personal year: the year is especially whole and memorable.");
                    else Need(r, book.Entry("Nine Personal Years", "Personal year " + essence), "Personal year " + essence + " (essence)", Tone.Emerald,
                              "Essence " + essence + ": what ripens in the soul");
                }
            }

            // ---- Three great cycles.
            r.Head("Three Great Cycles", "youth, maturity, harvest");
            // C# % keeps the sign of the dividend, so the double modulo folds negatives into 0..8.
            // For path 6, (1 - 6) % 9 = -5, then -5 + 9 = 4, so personal year 1 falls at ages 4,
            // 13, 22, 31 and so on.
            int firstY = ((1 - path1) % 9 + 9) % 9;                       // first age at which the personal year is 1
            var ticks = new List<string>();
            for (int i = firstY; i <= 63; i += 9) ticks.Add(i.ToString());
            var cycles = new StringBuilder();
            cycles.AppendLine("Great cycles (path " + Num.Master(path) + (path != path1 ? ", for the boundaries " + path1 : "")
                + " → personal year 1 at ages " + string.Join(", ", ticks) + "…):");
            cycles.AppendLine("  the personal year 1 nearest to age 27 — at " + end1 + ", the year " + (bd.Year + end1));
            string[] left = {
                "",
                "month " + Num.Trace(bd.Month, Num.Masters),
                "day " + Num.Trace(bd.Day, Num.Masters),
                "year " + bd.Year + " → " + Num.Trace(Num.DigitSum(bd.Year), Num.Masters) };
            string[] right = {
                "",
                bd.Year + " — " + (bd.Year + end1) + "   age 0–" + end1,
                (bd.Year + end1) + " — " + (bd.Year + end2) + "   age " + end1 + "–" + end2,
                "from " + (bd.Year + end2) + "     from age " + end2 };
            // Pad the left column to its longest entry plus four so the year ranges align.
            int w = left.Max(x => x.Length) + 4;
            for (int i = 1; i <= 3; i++)
                cycles.AppendLine("  " + Words.Ord(i) + " cycle  " + ("(" + left[i] + "):").PadRight(w) + right[i]);
            cycles.Append("Now (" + year + "): " + Num.Ordinal[cycle].ToLowerInvariant() + " cycle, number "
                + Num.Master(cycleNum[cycle]) + ".");
            r.Calc(null, cycles.ToString());
            r.Visual("Figure 3. The three great cycles", () => Schemes.CyThreeCycles(cycleNum, end1, end2, path1, age, cycle));
            // Figure 4 places the birth and the cycle changes in the continuous life of the nine personal years.
            var anchors = new Dictionary<int, string> { { bd.Year, "birth" }, { bd.Year + end1, "2nd cycle" }, { bd.Year + end2, "3rd cycle" } };
            r.Visual("Figure 4. Life in nine-year rows", () => Schemes.CyLifeTape(bd.Year, path1, age, year, cycleNum, end1, end2, anchors));
            var marks = new System.Collections.Generic.List<Tuple<string, int, string, bool>>();
            marks.Add(Tuple.Create(bd.Year.ToString(), path1, "birth", false));
            marks.Add(Tuple.Create((bd.Year + end1) + " · " + (bd.Year + end2), 1, "2nd, 3rd cycles", false));
            for (int k = 1; k <= 9; k++)                                  // the years of the current nine-year cycle with the ages in them
            {
                // Years of the current cycle before the birth year give negative ages and are left
                // out.
                int cal = milestone + k - 1, yrs = cal - bd.Year;
                if (yrs >= 0) marks.Add(cal == year ? Tuple.Create(cal.ToString(), k, "now · age " + yrs, true)
                                                    : Tuple.Create(cal.ToString(), k, "age " + yrs, false));
            }
            string born = bd.ToString("dd.MM.yyyy");
            r.Visual("Figure 5. Milestones by the numbers of the year", () => Schemes.CyMilestoneWheel(path1, born, py, marks));

            // A note appears when the calculation year is within one year of either cycle change.
            foreach (int ce in new[] { bd.Year + end1, bd.Year + end2 })
                if (Math.Abs(year - ce) <= 1) r.Note("A great cycle at the joint: the cycle changes in " + ce + ". The change is felt a year or two before the date and lived out for a year or two after.");
            for (int i = 1; i <= 3; i++)
                Need(r, book.Entry("Three Great Cycles ×", "Number " + cycleNum[i], Num.Ordinal[i] + " cycle"),
                     Num.Ordinal[i] + " cycle / number " + cycleNum[i], i == cycle ? Tone.Gold : Tone.Ghost,
                     Num.Ordinal[i] + " cycle, " + Num.Master(cycleNum[i]) + (i == cycle ? " — now" : ""));

            return r;
        }

        /// <summary>Adds the reading as a card, or an error note when the complete readings lack it.</summary>
        private static void Need(Reading r, BookEntry e, string what, Tone tone = Tone.Gold, string title = null)
        {
            // A missing entry becomes a visible note rather than an exception, so the rest of the
            // reading still builds.
            if (e == null) { r.Note("ERROR: the reading “" + what + "” was not found in the complete readings."); return; }
            r.Card(e, tone, title);
        }

        /// <summary>The interpretation name of a personal year from the complete readings (the part of the key after "—"),
        /// for the tiles. Null if the catalogue has no such reading.</summary>
        private string YearTitle(int n)
        {
            var e = Book.Entry("Nine Personal Years", "Personal year " + n);
            if (e == null) return null;
            int p = e.Key.IndexOf('—');
            // Only the text after the first em dash is kept. A key without one gives null, which
            // concatenates as empty in the tile subtitles.
            return p < 0 ? null : e.Key.Substring(p + 1).Trim();
        }
    }
}
