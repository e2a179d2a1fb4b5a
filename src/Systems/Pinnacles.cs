/*
 * Turns a birth date and a calculation date into a reading of four life periods, each with a
 * pinnacle number built from sums of the reduced month, day and year, and a challenge number built
 * from their differences. Compute is the only entry point. It first fills 1-based arrays of
 * pinnacles, challenges and period age limits and finds the period that holds the calculation
 * date. It then adds tiles, a text trace, a table, schemes, notes and book cards to a Reading, in
 * that order. Missing book entries or sections do not stop the reading; they become error notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Numerograph.Core;
using static Numerograph.Core.Words;
using Numerograph.Controls;

namespace Numerograph.Systems
{
    public sealed class Pinnacles : NumSystem
    {
        public override int BookNo
        {
            get { return 5; }
        }

        public override string Name
        {
            get { return "Pinnacles and Challenges"; }
        }

        public override string Icon
        {
            get { return "\uE7C1"; }
        }

        /// <summary>
        /// Compute reads these two inputs through NeedDate and TargetDate: the birth date and the
        /// date the reading is calculated for.
        /// </summary>
        public override Field[] Fields
        {
            get { return new[] { Field.Date, Field.Target }; }
        }

        /// <summary>
        /// Index 0 is empty in both tables, so a period number 1–4 indexes them directly, just as
        /// it indexes the 1-based pin, ch, from and to arrays.
        /// </summary>
        private static readonly string[] Roman = { "", "I", "II", "III", "IV" };
        private static readonly string[] Stages = { "", "youth", "midlife", "maturity", "old age" };

        /// <summary>
        /// Only period 3 is labelled the main challenge, because ch[3] is derived from the other
        /// two. The text is part of the lookup key given to b.Entry, as well as a card title.
        /// </summary>
        private static string ChallengeKey(int i)
        {
            return Num.Ordinal[i] + (i == 3 ? ", main challenge" : " challenge");
        }

        /// <summary>
        /// Applied to values that are already reduced, so only these three results count as master
        /// numbers.
        /// </summary>
        private static bool IsMaster(int n)
        {
            return n == 11 || n == 22 || n == 33;
        }

        public override Reading Compute(Profile p)
        {
            var d = p.NeedDate(Field.Date);
            var t = p.TargetDate();
            var b = Book;
            // A calculation date before birth would give a negative age, so the method stops
            // before anything is computed.
            if (t < d)
            {
                throw new NeedInput("The calculation date is earlier than the date of birth. In the field “"
                    + Field.Target.Label + "” enter a date after birth.");
            }

            // reduction keeps the master numbers: any digit sum gives 11/22/33 directly
            int monthR = Num.Reduce(d.Month);
            int dayR = Num.Reduce(d.Day);
            // The year is reduced from its digit sum rather than from the year itself.
            int yearR = Num.Reduce(Num.DigitSum(d.Year));
            // without master numbers — for the challenges, the key and the timing
            int monthS = Num.ReduceSimple(d.Month);
            int dayS = Num.ReduceSimple(d.Day);
            int yearS = Num.ReduceSimple(Num.DigitSum(d.Year));
            // path may stay a master number, while pathR is its simple reduction and drives all
            // the timing. For example, path 11 gives pathR 2, so the first period ends at age 34.
            int path = PersonalCycles.Path(d);
            int pathR = Num.ReduceSimple(path);

            // pinnacles: I = M+D, II = D+Y, III = I+II, IV = M+Y
            var pin = new int[5];
            var ch = new int[5];
            var pinRaw = new int[5];
            pinRaw[1] = monthR + dayR;
            pinRaw[2] = dayR + yearR;
            pin[1] = Num.Reduce(pinRaw[1]);
            pin[2] = Num.Reduce(pinRaw[2]);
            pinRaw[3] = pin[1] + pin[2];
            pin[3] = Num.Reduce(pinRaw[3]);
            pinRaw[4] = monthR + yearR;
            pin[4] = Num.Reduce(pinRaw[4]);

            // challenges: the same pairs as for the pinnacles, taken as differences
            ch[1] = Math.Abs(monthS - dayS);
            ch[2] = Math.Abs(dayS - yearS);
            ch[3] = Math.Abs(ch[1] - ch[2]);
            ch[4] = Math.Abs(monthS - yearS);

            // age boundaries of the periods
            var from = new int[5];
            var to = new int[5];
            from[1] = 0;
            // The first period ends at 36 minus the timing path, and each later one lasts nine
            // years. With pathR 7 the periods are 0–29, 29–38, 38–47 and from 47. Adjacent periods
            // share their boundary age.
            to[1] = 36 - pathR;
            for (int i = 2; i <= 4; i++)
            {
                from[i] = to[i - 1];
                to[i] = from[i] + 9;
            }
            // Period IV is open-ended, so its end is set to int.MaxValue. The text and table print
            // "from" for it instead of this value.
            to[4] = int.MaxValue;

            // Completed years: one is subtracted when the birthday has not yet come in the
            // calculation year.
            int age = t.Year - d.Year;
            if (t.Month < d.Month || (t.Month == d.Month && t.Day < d.Day))
            {
                age--;
            }
            int cur = 1;
            // An age equal to a boundary belongs to the later period: age 29 with to[1]=29 gives
            // period II. The cur < 4 guard never reads past IV.
            while (cur < 4 && age >= to[cur])
            {
                cur++;
            }

            // The personal year of the calculation year, shown in the "Now" tile and the
            // current-period heading.
            int py = PersonalCycles.PersonalYear(d, t.Year);

            var r = new Reading();

            r.Tiles(
                new Tile("Path", Num.Master(path), path != pathR ? "for timing " + pathR : ("first peak until " + to[1])),
                new Tile("Pinnacle I", Num.Master(pin[1]), "challenge " + ch[1] + " · 0–" + to[1]),
                new Tile("Pinnacle II", Num.Master(pin[2]), "challenge " + ch[2] + " · " + from[2] + "–" + to[2]),
                new Tile("Pinnacle III", Num.Master(pin[3]), "main challenge " + ch[3] + " · " + from[3] + "–" + to[3]),
                new Tile("Pinnacle IV", Num.Master(pin[4]), "challenge " + ch[4] + " · from " + from[4]),
                new Tile("Now", "Period " + Roman[cur],
                    "age " + age + ", pinnacle " + Num.Master(pin[cur]) + ", challenge " + ch[cur] + ", personal year " + py));

            // ---------- the calculation ----------
            var c = new StringBuilder();
            // The challenge value is appended only when simple reduction gives a different result
            // from master-keeping reduction.
            c.AppendLine("Month  M = " + Num.Trace(d.Month, Num.Masters)
                + (monthR != monthS ? " (for challenges " + monthS + ")" : ""));
            c.AppendLine("Day    D = " + Num.Trace(d.Day, Num.Masters)
                + (dayR != dayS ? " (for challenges " + dayS + ")" : ""));
            c.AppendLine("Year   Y = " + d.Year + " → " + Num.Trace(Num.DigitSum(d.Year), Num.Masters)
                + (yearR != yearS ? " (for challenges " + yearS + ")" : ""));
            // This line traces the sum of the three reduced parts, while the timing note compares
            // path from PersonalCycles with pathR.
            c.AppendLine("Path     = " + monthR + " + " + dayR + " + " + yearR
                + " = " + Num.Trace(monthR + dayR + yearR) + (path != pathR ? "   (for timing " + pathR + ")" : ""));
            c.AppendLine("Pinnacles:");
            var pinPair = new[] { "", "M + D ", "D + Y ", "I + II", "M + Y " };
            var pinVals = new[] { new int[] { 0, 0 }, new[] { monthR, dayR }, new[] { dayR, yearR }, new[] { pin[1], pin[2] }, new[] { monthR, yearR } };
            for (int i = 1; i <= 4; i++)
            {
                var line = "  " + Roman[i].PadRight(4) + "= " + pinPair[i] + " = "
                    + pinVals[i][0] + " + " + pinVals[i][1] + " = " + Num.Trace(pinRaw[i]);
                if (IsMaster(pin[i]))
                {
                    // Padding to 36 characters puts the master remark in a column, whatever the
                    // length of the trace.
                    line = line.PadRight(36) + "(master number, not reduced)";
                }
                c.AppendLine(line);
            }
            c.AppendLine("Challenges:");
            var chVals = new[] { new int[] { 0, 0 }, new[] { monthS, dayS }, new[] { dayS, yearS }, new[] { ch[1], ch[2] }, new[] { monthS, yearS } };
            for (int i = 1; i <= 4; i++)
            {
                var line = "  " + i + " = |" + chVals[i][0] + " − " + chVals[i][1] + "| = " + ch[i];
                if (i == 3)
                {
                    line = line.PadRight(22) + "(main)";
                }
                c.AppendLine(line);
            }
            c.AppendLine("Timing (path " + pathR + "):");
            c.AppendLine(("  I    from birth to 36 − " + pathR + " = " + to[1] + " years").PadRight(40)
                + d.ToString("dd.MM.yyyy") + " — " + d.AddYears(to[1]).ToString("dd.MM.yyyy"));
            for (int i = 2; i <= 3; i++)
            {
                c.AppendLine("  " + Roman[i].PadRight(5) + (from[i] + "–" + to[i]).PadRight(33)
                    + (d.Year + from[i]) + " — " + (d.Year + to[i]));
            }
            c.AppendLine("  IV   " + ("from age " + from[4]).PadRight(33) + "from " + (d.Year + from[4]));
            c.AppendLine("Turning points and personal years (key " + dayS + " + " + monthS + " = " + PersonalCycles.BirthKey(d) + "):");
            // One line for each of the three boundaries, at year d.Year + to[i], with the personal
            // year of that year and of the next. The last line gets no line break, so the trace
            // ends after period III.
            for (int i = 1; i <= 3; i++)
            {
                int year = d.Year + to[i];
                c.Append("  " + year + ": " + dayS + " + " + monthS + " + " + PersonalCycles.Universal(year)
                    + " → personal year " + PersonalCycles.PersonalYear(d, year)
                    + ";  " + (year + 1) + " → personal year " + PersonalCycles.PersonalYear(d, year + 1));
                if (i < 3)
                {
                    c.AppendLine();
                }
            }
            r.Calc("Calculation", c.ToString());

            // ---------- the four periods ----------
            var rows = new List<string[]>();
            // Each row fills the six columns named in the table headers. The current period gets a
            // marker. Period IV shows open ranges and no turning point.
            for (int i = 1; i <= 4; i++)
            {
                int yEnd = d.Year + to[i];
                rows.Add(new[]
                {
                    (i == cur ? "◂ " : "") + Roman[i] + " — " + Stages[i],
                    i < 4 ? (from[i] + "–" + to[i]) : ("from " + from[i]),
                    i < 4 ? ((d.Year + from[i]) + "–" + yEnd) : ("from " + (d.Year + from[i])),
                    Num.Master(pin[i]),
                    ch[i] + (i == 3 ? " (main)" : ""),
                    i < 4 ? (yEnd + ": personal year " + PersonalCycles.PersonalYear(d, yEnd)
                        + ", " + (yEnd + 1) + ": " + PersonalCycles.PersonalYear(d, yEnd + 1)) : "—"
                });
            }
            // The table is handed over as a lambda that builds it from the captured rows, not as a
            // built table.
            r.Visual("Four periods of life", () =>
                Vis.Table(new[] { "Period", "Age", "Years", "Pinnacle", "Challenge", "Turning point" }, rows));

            // ---------- schemes ----------
            var pinDraw = new[] { pin[1], pin[2], pin[3], pin[4] };
            var chDraw = new[] { ch[1], ch[2], ch[3], ch[4] };
            // Months is indexed from zero, so the month number is shifted down by one.
            var dateSub = d.Day + " " + Months[d.Month - 1] + " " + d.Year
                + ": month " + Num.Trace(d.Month, Num.Masters)
                + ", day " + Num.Trace(d.Day, Num.Masters)
                + ", year " + d.Year + " → " + Num.Trace(Num.DigitSum(d.Year), Num.Masters);
            r.Portrait("Pinnacle diamond", () =>
                Schemes.PinDiamondPerson("Diamond of the date " + d.ToString("dd.MM.yyyy"), dateSub,
                    monthR, dayR, yearR, pinDraw, chDraw, cur));
            r.Visual("Figure 1. Diamond of pinnacles and challenges", () =>
                Schemes.PinDiamondScheme(cur));
            r.Visual("Figure 2. Timing of the pinnacles by the Life Path", () =>
                Schemes.PinTiming(pathR, age));
            r.Visual("Figure 3. Wheel of challenges", () => Schemes.PinWheel(chDraw));
            var fromDraw = new[] { from[1], from[2], from[3], from[4] };
            var toDraw = new[] { to[1], to[2], to[3], to[4] };
            // Personal years at the three turning-point years, one for each boundary between
            // periods.
            var passPy = new[]
            {
                PersonalCycles.PersonalYear(d, d.Year + to[1]),
                PersonalCycles.PersonalYear(d, d.Year + to[2]),
                PersonalCycles.PersonalYear(d, d.Year + to[3])
            };
            // where the client is now on that scale (age in years from the last birthday)
            var lastBirthday = d.AddYears(age);
            // The fraction of a year since the last birthday is clamped to 0–0.99, so ageNow stays
            // below the next whole age. For example, 200 days after a birthday gives 200/365.25 ≈
            // 0.55, so ageNow is age + 0.55.
            double ageNow = age + Math.Max(0, Math.Min(0.99, (t - lastBirthday).TotalDays / 365.25));
            r.Visual("Figure 5. Four periods on the age scale", () =>
                Schemes.PinTimeline("Four peaks: " + d.ToString("dd.MM.yyyy"), d.Year, pathR,
                    pinDraw, chDraw, fromDraw, toDraw, cur, ageNow, t.Year, passPy));

            // ---------- notes ----------
            for (int i = 1; i <= 4; i++)
            {
                // Compared with the unreduced path, so a path of 11 matches only a pinnacle of 11,
                // not one of 2.
                if (pin[i] == path)
                {
                    r.Note("Pinnacle " + Roman[i] + " equals the Life Path number: in this period the person lives at the full strength of their nature, and the virtues and faults of the number reach their limit.");
                }
            }
            // Skip(1) leaves out the unused zero slot, and Distinct yields one note per repeated
            // value. A count of 2 reads "twice"; higher counts are printed as a number.
            foreach (var v in pin.Skip(1).Distinct())
            {
                int count = pin.Skip(1).Count(x => x == v);
                if (count > 1)
                {
                    r.Note("Pinnacle " + Num.Master(v) + " repeats " + (count == 2 ? "twice" : count + " times")
                        + ": the theme deepens, and the second time the person goes through the same lesson already mature.");
                }
            }
            foreach (var v in ch.Skip(1).Distinct())
            {
                // Same counting for challenges: in the example above, challenge 2 appears three
                // times and gives "3 times".
                int count = ch.Skip(1).Count(x => x == v);
                if (count > 1)
                {
                    r.Note("Challenge " + v + " repeats " + (count == 2 ? "twice" : count + " times")
                        + ": one and the same stone, which must be lifted and laid in the foundation rather than walked around.");
                }
            }
            for (int i = 1; i <= 4; i++)
            {
                // A pinnacle and a challenge of the same period can be equal, since the two are
                // computed independently from the same date parts.
                if (pin[i] == ch[i])
                {
                    r.Note("In period " + Roman[i] + " the pinnacle and the challenge coincide (" + ch[i]
                        + "): the gift and the trial merge.");
                }
            }
            // Checks the master-keeping reductions of the date parts, not the pinnacles.
            if (IsMaster(monthR) || IsMaster(dayR) || IsMaster(yearR))
            {
                r.Note("The date has a master part: in the periods where it takes part, the master string is worth listening to more closely.");
            }
            // Fires when the current period ends within a year, such as age 28 with to[1]=29. It
            // never fires in period IV, which has no end.
            if (cur < 4 && to[cur] - age <= 1)
            {
                r.Note("A turning point is near: the peak changes at age " + to[cur]
                    + " (" + (d.Year + to[cur]) + "). The change is felt a year before the date and completed a year after.");
            }

            // ---------- cards ----------
            r.Head("Now: period " + Roman[cur],
                "age " + age + " on " + t.ToString("dd.MM.yyyy") + ", personal year " + py);
            // Book keys use the plain number pin[cur], while card titles use Num.Master. Need
            // turns a missing entry into a note instead of a card.
            Need(r, b.Entry("Twelve Peaks", "Pinnacle " + pin[cur]), "Pinnacle " + pin[cur]);
            Need(r, b.Entry("Nine Challenges", "Challenge " + ch[cur]), "Challenge " + ch[cur], Tone.Rose);
            // This entry is looked up by two keys, challenge first, then pinnacle.
            Need(r, b.Entry("Pinnacle and Challenge", "Challenge " + ch[cur], "Pinnacle " + pin[cur]),
                "Pinnacle " + pin[cur] + " / challenge " + ch[cur], Tone.Emerald,
                "Pinnacle " + Num.Master(pin[cur]) + " and challenge " + ch[cur]);

            // Each period gets a heading with its years and ages, followed by three cards:
            // pinnacle, challenge and their pair.
            for (int i = 1; i <= 4; i++)
            {
                string period = i < 4
                    ? (d.Year + from[i]) + "–" + (d.Year + to[i])
                    : "from " + (d.Year + from[i]);
                r.Head("Period " + Roman[i] + ", " + period + ": pinnacle " + Num.Master(pin[i])
                    + ", challenge " + ch[i],
                    Stages[i] + (i < 4 ? (", age " + from[i] + "–" + to[i]) : (", from age " + from[i]))
                    + (i == cur ? " · now" : ""));
                Need(r, b.Entry("Pinnacle in Each", "Peak " + pin[i], Num.Ordinal[i] + " pinnacle"),
                    Num.Ordinal[i] + " pinnacle / peak " + pin[i], Tone.Gold,
                    Num.Ordinal[i] + " pinnacle (" + Stages[i] + "): peak " + Num.Master(pin[i]));
                Need(r, b.Entry("Challenges 0", ChallengeKey(i), "Challenge " + ch[i]),
                    "Challenge " + ch[i] + " / " + ChallengeKey(i), Tone.Rose,
                    ChallengeKey(i) + " " + ch[i]);
                Need(r, b.Entry("Pinnacle and Challenge", "Challenge " + ch[i], "Pinnacle " + pin[i]),
                    "Pinnacle " + pin[i] + " / challenge " + ch[i], Tone.Emerald,
                    "Pair: pinnacle " + Num.Master(pin[i]) + " and challenge " + ch[i]);
            }

            r.Head("Numbers of the peaks and stones", "readings of the twelve peaks and the nine challenges");
            // Values of the current period already have cards above, so they are skipped here.
            // Distinct stops a repeated value from getting a second card.
            foreach (int v in pin.Skip(1).Distinct())
            {
                if (v != pin[cur])
                {
                    Need(r, b.Entry("Twelve Peaks", "Pinnacle " + v), "Pinnacle " + v);
                }
            }
            foreach (int v in ch.Skip(1).Distinct())
            {
                if (v != ch[cur])
                {
                    Need(r, b.Entry("Nine Challenges", "Challenge " + v), "Challenge " + v, Tone.Rose);
                }
            }

            // ---------- Peaks and Personal Years ----------
            var peakYears = b.Section("Peaks and Personal Years");
            // A missing section becomes an error note, so the reading is still returned.
            if (peakYears == null)
            {
                r.Note("ERROR: the section “Peaks and Personal Years” was not found in the treatise.");
            }
            else
            {
                r.Card("Peaks and Personal Years", peakYears, Tone.Emerald);
            }

            return r;
        }

        /// <summary>
        /// Adds a card with the given tone, Gold by default, and passes a null title through to
        /// Card. A missing entry adds a note naming it instead.
        /// </summary>
        private static void Need(Reading r, BookEntry e, string what, Tone tone = Tone.Gold, string title = null)
        {
            if (e == null)
            {
                r.Note("ERROR: the reading “" + what + "” was not found in the Complete Readings.");
                return;
            }
            r.Card(e, tone, title);
        }
    }
}
