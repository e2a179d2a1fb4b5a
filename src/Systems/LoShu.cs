/*
 * Builds a Lo Shu square reading from a birth date and sex. It counts the non-zero digits of the
 * date and adds one count each for the life path and the kua number; these counts drive the cell
 * cards, the arrow cards and Figures 1 and 2. LichunYear moves births before 4 February into the
 * previous year, and GuaOf applies one of four year-range formulas to that year. The kua alone
 * selects the row of GuaDir used for the direction cards and the compass figure.
 */
namespace Numerograph.Systems
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Numerograph.Core;

    /// <summary>The chart of a person on a magic square.</summary>
    public sealed class LoShu : NumSystem
    {
        public override int BookNo => 10;
        public override string Name => "Lo Shu Square";
        public override string Icon => "\uE707";

        public override Field[] Fields => new[] { Field.Date, Field.Sex };

        // The order of the nine digits on the square whose every line gives fifteen.
        internal static readonly int[] Layout = { 4, 9, 2, 3, 5, 7, 8, 1, 6 };

        // The eight arrows, in the masters' order, with the numbers on the chart.
        internal static readonly int[][] Arrows =
        {
            new[] { 4, 9, 2 }, new[] { 3, 5, 7 }, new[] { 8, 1, 6 },   // lines
            new[] { 4, 3, 8 }, new[] { 9, 5, 1 }, new[] { 2, 7, 6 },   // columns
            new[] { 4, 5, 6 }, new[] { 2, 5, 8 }                       // diagonals
        };

        /// <summary>
        /// Index-aligned with Arrows; the names are also used as book entry keys, together with the
        /// arrow's state.
        /// </summary>
        private static readonly string[] ArrowName =
        {
            "Plane of intellect 4-9-2", "Plane of feeling 3-5-7", "Plane of practice 8-1-6",
            "Plane of thought 4-3-8", "Plane of will 9-5-1", "Plane of action 2-7-6",
            "Golden arrow 4-5-6", "Silver arrow 2-5-8"
        };

        /// <summary>
        /// Index-aligned with each GuaDir row, and used as the card key for each direction.
        /// </summary>
        private static readonly string[] DirName =
        { "生气", "天医", "延年", "伏位", "祸害", "五鬼", "六煞", "绝命" };

        private static readonly string[] DirEn =
        { "south-east","east","south","north","west","north-east","north-west","south-west" };

        // For each kua: the direction of each of the eight stars, in the order of DirName.
        private static readonly Dictionary<int, string[]> GuaDir = new Dictionary<int, string[]>
        {
            { 1, new[] { "south-east", "east", "south", "north", "west", "north-east", "north-west", "south-west" } },
            { 2, new[] { "north-east", "west", "north-west", "south-west", "east", "south-east", "south", "north" } },
            { 3, new[] { "south", "north", "south-east", "east", "south-west", "north-west", "north-east", "west" } },
            { 4, new[] { "north", "south", "east", "south-east", "north-west", "south-west", "west", "north-east" } },
            // kua 5 is not listed: GuaOf gives it as kua 2 (men) or kua 8 (women)
            { 6, new[] { "west", "north-east", "south-west", "north-west", "south-east", "east", "north", "south" } },
            { 7, new[] { "north-west", "south-west", "north-east", "west", "north", "south", "south-east", "east" } },
            { 8, new[] { "south-west", "north-west", "west", "north-east", "south", "north", "east", "south-east" } },
            { 9, new[] { "east", "south-east", "north", "south", "north-east", "west", "south-west", "north-west" } }
        };

        /// <summary>
        /// January and 1–3 February belong to the previous year: 3 Feb 1990 gives 1989, while 4 Feb
        /// 1990 gives 1990.
        /// </summary>
        private static int LichunYear(DateTime d)
        {
            int m = d.Month, day = d.Day;
            return (m == 1 || (m == 2 && day < 4)) ? d.Year - 1 : d.Year;
        }

        /// <summary>The kua number of a person (1..9; 5 is given as kua 2 or kua 8).</summary>
        public static int GuaOf(DateTime d, bool male)
        {
            int year = LichunYear(d);
            // the reduced sum of the year's last two digits
            int reduced = Num.ReduceSimple(year % 100 / 10 + year % 10);
            // A year ending in 00 always gives 0, which the male formulas for 1900–2099 turn into
            // 9 and 1.
            if (year % 100 == 0) reduced = 0;

            int n;
            // Years outside 1800–2099 use the sum of all four digits instead of the last two.
            if (year >= 2100 || year < 1800)
            {
                // before 1800 or from 2100: through all four digits of the year
                int s = Num.ReduceSimple(year / 1000 + year / 100 % 10 + year / 10 % 10 + year % 10);
                n = male ? Num.ReduceSimple(11 - s) : Num.ReduceSimple(4 + s);
            }
            else if (year >= 2000)
            {
                n = male ? (reduced == 0 ? 9 : 9 - reduced) : Num.ReduceSimple(reduced + 6);
            }
            else if (year >= 1900)
            {
                n = male ? (reduced == 0 ? 1 : 10 - reduced) : Num.ReduceSimple(reduced + 5);
            }
            else
            {
                n = male ? Num.ReduceSimple(11 - reduced) : Num.ReduceSimple(reduced + 4);
            }
            // A zero result becomes 9, so the later steps and GuaDir never see 0.
            if (n == 0) n = 9;                                   // a zero is taken as 9

            // kua 5: men take kua 2, women take kua 8
            if (n == 5) n = male ? 2 : 8;
            return n;
        }

        /// <summary>
        /// Counts of four or more share one key.
        /// </summary>
        private static string RepeatKey(int n)
        {
            if (n == 0) return "none";
            if (n == 1) return "one";
            if (n == 2) return "two";
            if (n == 3) return "three";
            return "four or more";
        }
        public override Reading Compute(Profile p)
        {
            DateTime birth = p.NeedDate(Field.Date);
            bool male = p.Male;

            // ReduceSimple is used here, so the path can index cnt, which only holds digits 0–9.
            int path = Num.ReduceSimple(Num.DateDigits(birth).Sum());
            int gua = GuaOf(birth, male);
            int[] cnt = new int[10];
            foreach (int d in Num.DateDigits(birth))
                if (d > 0) cnt[d]++;
            // The path and the kua each add one count, so a digit can fill a cell even when it is
            // absent from the date.
            cnt[path]++;
            cnt[gua]++;

            Book book = Book;
            var read = new Reading();
            read.Tiles(
                new Tile("Life Path", path.ToString()),
                new Tile("Kua", gua.ToString(), (gua == 1 || gua == 3 || gua == 4 || gua == 9) ? "East group" : "West group"),
                new Tile("Kua Year", LichunYear(birth).ToString(), LichunYear(birth) == birth.Year ? "after Lichun" : "before Lichun — previous year"));
            {
                // dateCnt counts only the date digits, without the path and kua added to cnt, so
                // Figure 3 shows the date alone.
                int[] dateCnt = new int[10];
                foreach (int d in Num.DateDigits(birth)) if (d > 0) dateCnt[d]++;
                var dateDigits = Num.DateDigits(birth).Where(x => x > 0).ToArray();
                int dateSum = Num.DateDigits(birth).Sum();
                string dateText = birth.ToString("dd.MM.yyyy");
                int guaYear = LichunYear(birth);
                read.Portrait("Figure 3. Lo Shu grid", () => Controls.Schemes.LsPersonGrid(dateText, dateCnt, dateDigits, dateSum, path, gua, male, guaYear));
            }

            var sb = new System.Text.StringBuilder();
            sb.AppendLine(birth.ToString("dd.MM.yyyy") + (male ? ", male" : ", female"));
            sb.AppendLine("Digits without zeros:  " + string.Join(", ", Num.DateDigits(birth).Where(x => x > 0)));
            sb.AppendLine("Path:  " + Num.Join(Num.DateDigits(birth), "+") + " = " +
                          Num.Trace(Num.DateDigits(birth).Sum(), Num.NoMasters));
            int year = LichunYear(birth);
            // Recomputed only for the calculation text, using the same adjusted year as GuaOf.
            int red = Num.ReduceSimple(year % 100 / 10 + year % 10);
            sb.AppendLine("Kua:  year " + year + "  r = " + red + "  →  " + gua);
            sb.AppendLine("In the grid: date + path " + path + " + Kua " + gua);
            read.Calc("Calculation", sb.ToString());

            read.Visual("Figure 1. The Lo Shu square", () => Controls.Schemes.LsSquare(cnt, gua));

            read.Head("Cells");
            for (int n = 1; n <= 9; n++)
                read.Card(book.Entry("Digits and Number of Repeats", n + " — " + RepeatKey(cnt[n])),
                    Tone.Gold);

            read.Head("Arrows");
            read.Visual("Figure 2. Eight arrows", () => Controls.Schemes.LsArrows(cnt));
            for (int i = 0; i < 8; i++)
            {
                // An arrow is full when all three of its digits have a count and empty when none
                // do; only these two states get a card, while incomplete arrows appear only in
                // Figure 2.
                int inSquare = Arrows[i].Count(c => cnt[c] > 0);
                bool full = inSquare == 3, empty = inSquare == 0;
                string state = full ? "full" : empty ? "empty" : "incomplete";
                if (full || empty)
                    read.Card(book.Entry("Eight Arrows", ArrowName[i] + " " + state), Tone.Gold);
            }

            read.Head("Kua and Directions");
            var dirs = GuaDir[gua];
            read.Visual("Figure 4. Eight directions", () => Controls.Schemes.LsCompass(gua, dirs, DirName));
            read.Card(book.Entry("Nine Kua", "Kua " + gua), Tone.Gold);
            // One card for each of the eight stars, keyed by the kua and the star name.
            for (int i = 0; i < 8; i++)
                read.Card(book.Entry("Eight Directions for Each Kua", "Kua " + gua + " · " + DirName[i]), Tone.Gold);
            return read;
        }
    }
}
