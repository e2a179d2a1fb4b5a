/*
 * Builds the canvas figures for two schemes: the karmic tables of a name, and the Lo Shu square
 * with its arrows, a person's grid and the Kua compass. Each public method sizes a canvas from its
 * input, draws a frame and a title, and places cells, text and lines at absolute coordinates
 * before returning the canvas. The karmic figures draw through the Pyn helpers and highlight any
 * sum found in Karma's debt list. The Lo Shu figures use the Pc helpers at the end, take their
 * cell order and arrows from LoShu, and read digit counts indexed 1-9. The Pc text helpers treat
 * the given y as the text's baseline, not its top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace Numerograph.Controls
{
    public static partial class Schemes
    {
        /// <summary>A section of the name: its words as cells (letter, value, vowel), the sum of each word
        /// and two lines of sums.</summary>
        public sealed class KrmNameSection
        {
            public string Label, Line1, Line2;
            /// <summary>
            /// One inner list per word. Each cell is (letter, its number, true for a vowel), and a
            /// vowel cell gets the dark fill and a rose number.
            /// </summary>
            public List<List<Tuple<char, int, bool>>> Words = new List<List<Tuple<char, int, bool>>>();
            /// <summary>
            /// Holds the sum of each word, matched to Words by index. A word with no entry here is
            /// drawn with a sum of 0.
            /// </summary>
            public List<int> Sums = new List<int>();
        }

        /// <summary>A row of the intensity matrix: how many letters give each digit 1-9, and how often the date has it.</summary>
        public sealed class KrmIntensityRow
        {
            public string Label1, Label2;
            /// <summary>
            /// Both arrays are indexed by the digit itself, 1 to 9, so each needs ten entries, and
            /// index 0 is never read. DateHas may be null, and KrmIntensity then treats the date as
            /// lacking every digit.
            /// </summary>
            public int[] Intensity, DateHas;
        }

        /// <summary>Karmic Revelations: the name's letters on paper squares (vowels dark, consonants
        /// light) with a bracket and the sum under each word — karmic sums in red with a glow;
        /// two marked lines under each section; the whole thing sits in a frame with a gold title.</summary>
        public static FrameworkElement KrmLetters(string title, IList<KrmNameSection> sections)
        {
            // left is the margin, cell is the side of one letter's square, and rw is the vertical
            // step from one section to the next.
            const double left = 40, cell = 26, rw = 172;
            double longest = 0;
            foreach (var sec in sections)
                longest = Math.Max(longest, sec.Words.Sum(word => word.Count) * cell + Math.Max(0, sec.Words.Count - 1) * 14);
            // The canvas is never narrower than 740. Adding 80 to the longest row leaves the 40
            // margin on both sides.
            double w = Math.Max(740, longest + 80);
            // Each section except the last takes rw. The last needs only rw − 44 plus 38 below it,
            // so two sections give 96 + 172 + 128 + 38 = 434.
            double h = 96 + (sections.Count - 1) * rw + (rw - 44) + 38;
            var c = New(w, h);
            KrmFrame(c, w, h);
            PynText(c, w / 2, 38, title, 16, Gold, 'm');
            PynText(c, w / 2, 56, "dark cells — vowels (soul), light cells — consonants (personality); in red — karmic sums",
                10.5, Dim, 'm', true);
            double top = 96;
            foreach (var sec in sections)
            {
                PynText(c, left, top, sec.Label, 12, Ink, 's', true, false, 0);
                double x = left;
                for (int wi = 0; wi < sec.Words.Count; wi++)
                {
                    // gs and ge record where the word's cells start and end, for the bracket and
                    // the centred sum.
                    double gs = x;
                    foreach (var lt in sec.Words[wi])
                    {
                        PynRect(c, x, top + 10, cell, cell, lt.Item3 ? PynDeep : PynPaper, PynInkLine, 0.7);
                        PynText(c, x + cell / 2, top + 28, lt.Item1.ToString(), 14, Ink);
                        PynText(c, x + cell / 2, top + 51, lt.Item2.ToString(), 12, lt.Item3 ? Rose : Ink);
                        x += cell;
                    }
                    double ge = x;
                    // Draws the bracket under the word: two short ticks joined by a line, each
                    // inset 2 from the word's edge.
                    PynPoly(c, new[] { new Point(gs + 2, top + 60), new Point(gs + 2, top + 66), new Point(ge - 2, top + 66), new Point(ge - 2, top + 60) },
                        null, Gold, 0.8, false);
                    int sum = wi < sec.Sums.Count ? sec.Sums[wi] : 0;
                    // A sum is hot when it appears in the debt list. It is then drawn in rose,
                    // gets the extra true flag and a glow.
                    bool hot = KrmDebts.Contains(sum);
                    var tb = PynText(c, (gs + ge) / 2, top + 82, sum.ToString(), 13, hot ? Rose : Ink, 'm', false, hot);
                    if (hot) PynGlow(tb, Rose, 10, 0.9);
                    // Adds the gap after every word, including the last. This does no harm,
                    // because the next section starts x again at left.
                    x += 14;
                }
                PynMarked(c, left, top + 110, sec.Line1, 12, Ink, Rose, KrmDebts, 's');
                PynMarked(c, left, top + 128, sec.Line2, 12, Ink, Rose, KrmDebts, 's');
                top += rw;
            }
            return c;
        }

        /// <summary>Karmic Revelations: the intensity matrix of the name — nine columns for the digits
        /// 1-9, one row per entry; a dot per letter (red when five or more), a circle for a missing
        /// digit and a double circle when the date lacks it as well.</summary>
        public static FrameworkElement KrmIntensity(string title, IList<KrmIntensityRow> rows)
        {
            // Columns are 55 wide and start at 200. This leaves room on the left for the row
            // labels, which end at 186.
            const double colW = 55, left = 200, rowH = 130;
            // 92 for the header, 130 per row less the last row's 10 gap, then space for the two
            // legend lines: 160 + 130 × rows in all.
            double h = 92 + rows.Count * rowH - 10 + 36 + 18 + 24;
            var c = New(720, h);
            KrmFrame(c, 720, h);
            PynText(c, 360, 38, title, 16, Gold, 'm');
            for (int d = 1; d <= 9; d++)
                PynText(c, left - colW / 2 + colW * d, 76, d.ToString(), 18, Rose);
            double top = 92;
            foreach (var row in rows)
            {
                PynText(c, left - 14, top + 64, row.Label1, 12, Ink, 'e');
                PynText(c, left - 14, top + 80, row.Label2, 11, Dim, 'e');
                for (int d = 1; d <= 9; d++)
                {
                    double x = left + colW * (d - 1);
                    double cx = x + colW / 2;
                    // Cells of odd digits are shaded and cells of even digits stay paper.
                    PynRect(c, x, top, colW, 120, d % 2 == 1 ? PynDeep : PynPaper, PynInkLine, 0.6);
                    int n = row.Intensity[d];
                    if (n == 0)
                    {
                        // The double circle marks a digit missing from both the name and the date.
                        // A null DateHas counts as missing from the date.
                        bool twice = row.DateHas == null || row.DateHas[d] == 0;
                        PynCircle(c, cx, top + 60, 14, null, Rose, 1.4);
                        if (twice) PynCircle(c, cx, top + 60, 19, null, Rose, 0.9);
                        PynText(c, cx, top + 112, twice ? "lesson ×2" : "lesson", 10, Rose, 'm', true);
                        continue;
                    }
                    bool excess = n >= 5;
                    // Up to 8 letters fit in two columns of four rows. From 9 on, a third column
                    // is added with smaller, closer dots.
                    int cols = n > 8 ? 3 : 2;
                    double dotR = cols == 3 ? 5.5 : 6.5;
                    double stepX = cols == 3 ? 15.5 : 19;
                    // At most five rows are drawn, so 10 dots in two columns or 15 in three. The
                    // printed number below still gives the full count, so n = 20 shows 15 dots and
                    // "20".
                    int shown = Math.Min(n, cols * 5);
                    for (int i = 0; i < shown; i++)
                    {
                        // i % cols picks the column and i / cols the row, with rows 20 apart from
                        // top + 16. For n = 7 the rows hold 2, 2, 2 and 1 dots, all rose because 7
                        // ≥ 5.
                        double dx = cols == 3 ? 12 + (i % 3) * stepX : 18 + (i % 2) * stepX;
                        PynCircle(c, x + dx, top + 16 + 20 * (i / cols), dotR, B(excess ? Rose : Ink));
                    }
                    PynText(c, cx, top + 112, n.ToString(), 12, Ink);
                }
                top += rowH;
            }
            PynText(c, 360, top + 26, "dot — one letter; empty circle — a missing digit (lesson); double circle — missing from the date as well",
                10.5, Dim, 'm', true);
            PynText(c, 360, top + 44, "red dots — excess intensity: the hidden passion of the name", 10.5, Dim, 'm', true);
            return c;
        }

        // The karmic debts, as Karma hunts them.
        static int[] KrmDebts => Systems.Karma.Debts;

        // ---------- The Lo Shu square ----------

        // The square and its arrows as LoShu lays them out.
        static int[] LsLayout => Systems.LoShu.Layout;
        /// <summary>
        /// Each arrow is a list of cell digits, which LsFilled checks against the digit counts.
        /// </summary>
        static int[][] LsArrowCells => Systems.LoShu.Arrows;
        /// <summary>
        /// Names by arrow index as the figures draw them: 0-2 are the rows, 3-5 the columns and 6-7
        /// the diagonals.
        /// </summary>
        static readonly string[] LsArrowWord = { "intellect", "feeling", "practice", "thought", "will", "action", "golden arrow", "silver arrow" };

        // The cells 1-9 of the Later Heaven square: the trigram's name and sign, its side, element and area of life.
        static readonly string[] LsHan = { "", "坎", "坤", "震", "巽", "中", "乾", "兑", "艮", "离" };
        /// <summary>
        /// Like the arrays around it, this is indexed by digit with an unused entry at 0. The
        /// centre, 5, has an empty sign that LsSquare skips.
        /// </summary>
        static readonly string[] LsTri = { "", "☵", "☷", "☳", "☴", "", "☰", "☱", "☶", "☲" };
        static readonly string[] LsSide = { "", "north", "south-west", "east", "south-east", "centre", "north-west", "west", "north-east", "south" };
        static readonly string[] LsElem = { "", "Water", "Earth", "Wood", "Wood", "Earth", "Metal", "Metal", "Earth", "Fire" };
        static readonly string[] LsArea = { "", "career", "love and marriage", "family", "wealth", "health", "helpers and travel",
            "children and creativity", "knowledge", "fame" };

        // A Kua number is the cell of its trigram: its sign, element and side are the cell's.
        static readonly string[] LsGuaName = { "", "Kan", "Kun", "Zhen", "Xun", "", "Qian", "Dui", "Gen", "Li" };
        static string[] LsGuaTri => LsTri;
        static string[] LsGuaElem => LsElem;
        static string[] LsGuaSide => LsSide;

        // The eight stars of the directions, in the order of LoShu.DirName: four good, four bad.
        static readonly string[] LsDirMeaning = { "success", "health", "relationships", "stability", "mishaps", "five ghosts", "six killings", "total loss" };

        /// <summary>Number of filled cells of arrow <paramref name="i"/>.</summary>
        static int LsFilled(int[] cnt, int i) => LsArrowCells[i].Count(k => cnt[k] > 0);

        /// <summary>The Lo Shu square: nine cells with the grid digits, the sign, side meaning,
        /// symbol, element and life area of each; the Kua cell in a gold frame. South at the top.</summary>
        public static FrameworkElement LsSquare(int[] cnt, int gua)
        {
            // cell is the square's side and x0, y0 the grid's top-left corner. Cells are drawn 4
            // in from the outer frame, which is 3 × 140 + 8 wide.
            const double cell = 140, x0 = 136, y0 = 76, w = 700;
            var c = New(w, 630);
            // The frame covers 600 of the 630-high canvas, and the caption sits at 606, below it.
            PcFrame(c, w, 600);
            PcText(c, w / 2, 36, PcSpaced("LO SHU SQUARE · ") + "洛書", 12, Rose, 1, false, null, false);
            PcText(c, w / 2, 70, PcSpaced("SOUTH"), 12, Rose, 1, false, null, false);
            PcText(c, w / 2, y0 + 450, PcSpaced("NORTH"), 12, Rose, 1, false, null, false);
            // EAST is on the left and WEST on the right because south is at the top. Both are
            // rotated to run along the grid's sides.
            PcTextUp(c, 124, 290, PcSpaced("EAST"), 12, Rose, true);
            PcTextDown(c, 582, 290, PcSpaced("WEST"), 12, Rose);
            for (int i = 0; i < 9; i++)
            {
                int d = LsLayout[i];
                // The layout is row-major: i % 3 is the column and i / 3 the row.
                double x = x0 + 4 + i % 3 * cell, y = y0 + 4 + i / 3 * cell;
                // f means the digit occurs in the person's grid. hot means this is the Kua's cell.
                bool f = cnt[d] > 0, hot = d == gua;
                // The centre 5 gets a gold tint. Other cells form a checkerboard on odd column +
                // row, so the four edge-middle cells are shaded and the corners stay clear.
                var fill = d == 5 ? A(38, Gold) : (i % 3 + i / 3) % 2 == 1 ? PcDeep : null;
                PcRect(c, x, y, cell, cell, fill, Ink, 1);
                // The Kua cell gets an inner gold frame 3 in from its edge, with a glow.
                if (hot) PcRect(c, x + 3, y + 3, cell - 6, cell - 6, null, Gold, 1.6).Effect = PcGlow(Gold);
                // A digit present in the grid is gold. An absent 5 is rose, and any other absent
                // digit is ink.
                PcText(c, x + cell / 2, y + 72, d.ToString(), 46, f ? Gold : d == 5 ? Rose : Ink, 1, false, null, false);
                PcText(c, x + 14, y + 24, LsHan[d], 15, Gold, 0, false, PcHan, false);
                PcText(c, x + cell - 12, y + 22, LsSide[d], 10, Dim, 2, false, null, false);
                if (LsTri[d].Length > 0)
                    PcText(c, x + cell - 14, y + cell - 14, LsTri[d], 16, Gold, 2, false, PcSym, false);
                PcText(c, x + cell / 2, y + 100, LsElem[d], 11.5, Ink, 1, false, null, false);
                PcText(c, x + cell / 2, y + 118, LsArea[d], 10, Dim, 1, false, null, false);
                if (hot) PcText(c, x + 14, y + cell - 14, "Kua", 9, Gold, 0, false, null, false);
            }
            // The outer frame is drawn after the cells so it lies over their edges.
            PcRect(c, x0, y0, cell * 3 + 8, cell * 3 + 8, null, Ink, 1.6);
            PcText(c, w / 2, 556, "the sum along every row, column and diagonal is 15; south at the top, as on old Chinese maps",
                11, Dim, 1, false, null, false);
            PcText(c, w / 2, 576, "in gold — the digits of your grid; in the frame — the cell of Kua " + gua, 11, Gold, 1, true, null, false);
            PcCaption(c, w, 606, "The Lo Shu square: nine cells, their elements, directions and areas of life. The sum along any line is fifteen.");
            return c;
        }

        /// <summary>The eight arrows: rows, columns and diagonals drawn over the grid — a glowing
        /// line for a full arrow, a dashed one for an empty arrow, a pale one for an incomplete.</summary>
        public static FrameworkElement LsArrows(int[] cnt)
        {
            // Each of the three panels is a 3 × 60 grid (box = 180) with a gap of 50 between
            // panels. They start at 50, 280 and 510 and end at 690, inside the 720 width.
            const double box = 180, gap = 50, x0 = 50, y0 = 80, w = 720;
            var c = New(w, 372 + 30);
            PcFrame(c, w, 372);
            PcText(c, w / 2, 34, PcSpaced("EIGHT ARROWS OF THE LO SHU"), 12, Rose, 1, false, null, false);
            double[] bx = { x0, x0 + box + gap, x0 + 2 * (box + gap) };
            string[] bt = { "rows", "columns", "diagonals" };
            // Rows and columns take their accent by position a. The diagonals use gold and silver
            // instead (see ac).
            var accent = new[] { Rose, Gold, Ink };
            Color silver = Color.FromRgb(0xC9, 0xCF, 0xD6);
            for (int f = 0; f < 3; f++)
            {
                double x = bx[f], y = y0;
                for (int i = 0; i < 9; i++)
                {
                    int d = LsLayout[i];
                    // A cell is shaded and its digit gold when that digit occurs in the grid.
                    double cx = x + i % 3 * 60, cy = y + i / 3 * 60;
                    PcRect(c, cx, cy, 60, 60, cnt[d] > 0 ? PcDeep : null, Hair, 0.9);
                    PcText(c, cx + 30, cy + 38, d.ToString(), 22, cnt[d] > 0 ? Gold : PcA(144, Dim), 1, false, null, false);
                }
                for (int a = 0; a < 3; a++)
                {
                    // The diagonal panel has only two arrows, so index 8 is never reached and the
                    // arrows run 0-7.
                    if (f == 2 && a == 2) break;
                    // Arrow index is f·3 + a: rows 0-2, columns 3-5, diagonals 6-7, the same order
                    // as LsArrowWord.
                    int i = f * 3 + a;
                    Point p0, p1;
                    if (f == 0)
                    {
                        // A row line crosses the panel through the middle of row a, 30 + 60a down.
                        p0 = new Point(x, y + 30 + 60 * a); p1 = new Point(x + 180, y + 30 + 60 * a);
                    }
                    else if (f == 1)
                    {
                        p0 = new Point(x + 30 + 60 * a, y); p1 = new Point(x + 30 + 60 * a, y + 180);
                    }
                    else if (a == 0)
                    {
                        // The diagonals stop 8.8 in from the corners rather than touching them.
                        p0 = new Point(x + 8.8, y + 8.8); p1 = new Point(x + 171.2, y + 171.2);
                    }
                    else
                    {
                        p0 = new Point(x + 171.2, y + 8.8); p1 = new Point(x + 8.8, y + 171.2);
                    }
                    Color ac = f < 2 ? accent[a] : a == 0 ? Gold : silver;
                    int k = LsFilled(cnt, i);
                    // All three cells filled gives a thick glowing line. None filled gives a thin
                    // dashed line. One or two filled gives a pale solid line.
                    if (k == 3) PcLine(c, p0.X, p0.Y, p1.X, p1.Y, PcA(224, ac), 3.6, null, true).Effect = PcGlow(ac, 10, 0.8);
                    else if (k == 0) PcLine(c, p0.X, p0.Y, p1.X, p1.Y, PcA(144, ac), 1.6, PcDash(3, 3), true);
                    else PcLine(c, p0.X, p0.Y, p1.X, p1.Y, PcA(85, ac), 3, null, true);
                }
                PcText(c, x + box / 2, y + 180 + 40, bt[f], 11.5, Ink, 1, false, null, false);
                // The legend under each panel lists the arrow names separated by dots, each
                // coloured by how full it is. Diagonal names also get their cell digits joined by
                // hyphens.
                var runs = new List<Tuple<string, Color>>();
                int cnt3 = f < 2 ? 3 : 2;
                for (int a = 0; a < cnt3; a++)
                {
                    int i = f * 3 + a, k = LsFilled(cnt, i);
                    if (a > 0) runs.Add(PcR(" · ", Dim));
                    string t = LsArrowWord[i] + (f == 2 ? " " + string.Join("-", LsArrowCells[i]) : "");
                    runs.Add(PcR(t, k == 3 ? Gold : k == 0 ? Rose : Dim));
                }
                PcRuns(c, x + box / 2, y + 200 + 40, 10, 1, false, null, runs.ToArray());
            }
            PcText(c, w / 2, y0 + 180 + 90,
                "in this grid: bright gold — full arrows, dashed and rose — empty, pale — incomplete",
                10.5, Dim, 1, true, null, false);
            PcCaption(c, w, 378, "The eight arrows of the grid: the planes of intellect, feeling and practice, of thought, will and action, and the golden and silver arrows.");
            return c;
        }

        /// <summary>The Lo Shu grid with the person's data: the digits of the date, the Life
        /// Path digit (red), the Kua (gold), the empty cells, the full and empty arrows.</summary>
        public static FrameworkElement LsPersonGrid(string date, int[] dateCnt, int[] digits,
            int sum, int path, int gua, bool male, int guaYear)
        {
            // cnt counts the date, the path and the Kua, and is what gets drawn. dc leaves out the
            // Kua, so an arrow that needs the Kua to be full can be told apart.
            int[] cnt = new int[10], dc = new int[10];
            // Only digits 1-9 are copied, so dateCnt needs ten entries.
            for (int d = 1; d <= 9; d++) cnt[d] = dc[d] = dateCnt[d];
            cnt[path]++; dc[path]++; // the grid always counts the Life Path digit
            cnt[gua]++;              // and the Kua
            // These are the digits with no count even after the path and the Kua are added.
            var empty = Enumerable.Range(1, 9).Where(d => cnt[d] == 0).ToList();
            var full = new List<string>();
            var emp = new List<string>();
            for (int a = 0; a < 8; a++)
            {
                // full holds the arrows with all three cells set in cnt; those not full in dc are
                // labelled as needing the Kua. emp holds the arrows with none of their cells set,
                // listed with their digits.
                if (LsFilled(cnt, a) == 3) full.Add(LsArrowWord[a] + (LsFilled(dc, a) == 3 ? "" : " (with Kua)"));
                if (LsFilled(cnt, a) == 0) emp.Add(LsArrowWord[a] + " " + string.Join("-", LsArrowCells[a]));
            }
            const double x0 = 140, y0 = 90, cell = 120;
            // Adds 20 of height for the extra line that lists empty arrows.
            double h = emp.Count > 0 ? 584 : 564;
            // The canvas is 30 taller than the frame, to fit the caption at h + 6.
            var c = New(640, h + 30);
            PcFrame(c, 640, h);
            PcText(c, 320, 36, PcSpaced("LO SHU GRID · " + date), 12, Rose, 1, false, null, false);
            for (int i = 0; i < 9; i++)
            {
                int d = LsLayout[i];
                double x = x0 + i % 3 * cell, y = y0 + i / 3 * cell;
                PcRect(c, x, y, cell, cell, cnt[d] > 0 ? PcDeep : null, Ink, 1);
                PcText(c, x + 10, y + 18, d + " · " + LsSide[d], 10, Dim, 0, false, null, false);
                // An empty cell shows a faint word and skips the digit drawing.
                if (cnt[d] == 0) { PcText(c, x + 60, y + 70, "empty", 13, PcA(153, Gold), 1, false, null, false); continue; }
                // the digits of the date in one row, then the path in red and the Kua in gold
                var dig = new List<Color>();
                // Adds one ink copy of the digit for each time it occurs in the date.
                for (int k = 0; k < dateCnt[d]; k++) dig.Add(Ink);
                if (d == path) dig.Add(Rose);
                if (d == gua) dig.Add(Gold);
                // The font shrinks as copies grow: up to 3 → 32, 4 → 28, 5 → 23, more → 19. The
                // spacing equals the size.
                double size = dig.Count <= 3 ? 32 : dig.Count == 4 ? 28 : dig.Count == 5 ? 23 : 19, step = size;
                // Centres the row of copies: three at size 32 sit at x + 28, x + 60 and x + 92.
                double sx = x + cell / 2 - step * (dig.Count - 1) / 2;
                for (int k = 0; k < dig.Count; k++)
                {
                    var tb = PcText(c, sx + k * step, y + 72, d.ToString(), size, dig[k], 1, false, null, false);
                    // Only the gold copy, which is the Kua, gets the glow.
                    if (dig[k] == Gold && tb != null) tb.Effect = PcGlow(Gold, 12, 0.9);
                }
                if (d == gua) PcText(c, x + cell - 10, y + 112, "Kua", 9, Gold, 2, false, null, false);
                // When one cell is both path and Kua, the path label moves up to 100 so it does
                // not overlap the Kua label at 112.
                if (d == path) PcText(c, x + cell - 10, y + (d == gua ? 100 : 112), "path", 9, Rose, 2, false, null, false);
            }
            for (int a = 0; a < 8; a++)
            {
                if (LsFilled(cnt, a) < 3) continue;
                // borrow means the arrow is full only because of the Kua. Such an arrow is drawn
                // dashed and gold rather than solid rose.
                bool borrow = LsFilled(dc, a) < 3;
                Color ac = borrow ? Gold : Rose;
                var dash = borrow ? PcDash(2.5, 1.5) : null;
                string lbl = LsArrowWord[a] + (borrow ? " (with Kua)" : "");
                if (a < 3)
                {
                    // Row lines sit at 0.82 of the row height, below the digits at 72 of 120, and
                    // reach 20 past each side of the grid. The label follows on the right.
                    double y = y0 + a * cell + cell * 0.82;
                    PcLine(c, x0 - 20, y, x0 + cell * 3 + 20, y, PcA(128, ac), 4, dash, true);
                    PcText(c, x0 + cell * 3 + 26, y + 4, lbl, 11, ac, 0, false, null, false);
                }
                else if (a < 6)
                {
                    // Column lines sit at 0.14 of the column width, left of the centred digits,
                    // and their labels go below the grid.
                    double x = x0 + (a - 3) * cell + cell * 0.14;
                    PcLine(c, x, y0 - 20, x, y0 + cell * 3 + 20, PcA(128, ac), 4, dash, true);
                    PcText(c, x, y0 + cell * 3 + 42, lbl, 11, ac, 1, false, null, false);
                }
                else if (a == 6)
                {
                    // Arrow 6 runs from the top-left toward the bottom-right, as in LsArrows.
                    // Arrow 7 below takes the other diagonal. Both ends stick slightly out of the
                    // grid.
                    PcLine(c, x0 - 12, y0 + 12, x0 + cell * 3 - 10, y0 + cell * 3 + 14, PcA(128, ac), 4, dash, true);
                    PcText(c, x0 + cell * 3 - 4, y0 + cell * 3 + 28, lbl, 11, ac, 0, false, null, false);
                }
                else
                {
                    PcLine(c, x0 + cell * 3 + 12, y0 + 12, x0 + 10, y0 + cell * 3 + 14, PcA(128, ac), 4, dash, true);
                    PcText(c, x0 + 4, y0 + cell * 3 + 28, lbl, 11, ac, 2, false, null, false);
                }
            }
            PcRect(c, x0 - 3, y0 - 3, cell * 3 + 6, cell * 3 + 6, null, Ink, 1.6);
            // Shows the date's digits, the path as raw sum → reduced digit, and the sex and year
            // the Kua was worked out from.
            PcText(c, 320, y0 + cell * 3 + 70,
                "date: " + string.Join(", ", digits) + " · path " + sum + " → " + path + " · Kua of a " + (male ? "man" : "woman") + " born in " + guaYear + " = " + gua,
                11.5, Ink, 1, false, null, false);
            PcText(c, 320, y0 + cell * 3 + 90,
                (empty.Count > 0 ? "empty cells " + string.Join(", ", empty) : "no empty cells") + " · " +
                (full.Count > 0 ? "full arrows: " + string.Join(", ", full) : "no full arrows"),
                10.5, Dim, 1, false, null, false);
            if (emp.Count > 0)
                PcText(c, 320, y0 + cell * 3 + 110, "empty arrows: " + string.Join(", ", emp), 10.5, Rose, 1, false, null, false);
            PcCaption(c, 640, h + 6,
                "Lo Shu grid: the digits of the date, the Life Path number (in red) and Kua " + gua + " (in gold); full arrows are drawn as lines.");
            return c;
        }

        // ---------- The eight directions of the Kua number ----------

        /// <summary>Angle of each direction's sector: west at 0, south at -90.</summary>
        static double LsDirAngle(string dir)
        {
            // The directions are 45° apart, and LsCompass spans each sector ±22.5° around its
            // angle. Any string not listed here falls to the south-east angle.
            switch (dir)
            {
                case "south": return -90;
                case "south-west": return -45;
                case "west": return 0;
                case "north-west": return 45;
                case "north": return 90;
                case "north-east": return 135;
                case "east": return 180;
                default: return -135; // south-east
            }
        }

        static string LsDirShort(string dir)
        {
            // Any name not listed falls to SE, as in LsDirAngle.
            switch (dir)
            {
                case "south": return "S";
                case "south-west": return "SW";
                case "west": return "W";
                case "north-west": return "NW";
                case "north": return "N";
                case "north-east": return "NE";
                case "east": return "E";
                default: return "SE";
            }
        }

        /// <summary>The eight-direction compass: eight sectors by this Kua's directions
        /// (<paramref name="dirs"/>, 1st…8th; the first four favourable, the best in a gold frame,
        /// the last four unfavourable; <paramref name="names"/> — the names of the directions);
        /// in the center — the Kua number, its name, element, side and group. South at the top.</summary>
        public static FrameworkElement LsCompass(int gua, string[] dirs, string[] names)
        {
            // cEl is the centre on both axes. layer sets the outer radius of the sectors and the
            // scale rings.
            const double cEl = 350, w = 700, layer = 285;
            var c = New(w, 700.0 + 30);
            PcFrame(c, w, 700);
            PcRuns(c, w / 2, 34, 12, 1, false, null,
                PcR(PcSpaced("EIGHT DIRECTIONS · KUA " + gua + " "), Rose),
                PcR(LsGuaTri[gua], Rose),
                PcR(" " + PcSpaced(LsGuaName[gua].ToUpperInvariant()), Rose));
            // Draws at most eight sectors, and no more than dirs holds; names must have as many
            // entries. Position d is the rank (0-3 favourable, 0 the best), and LsDirMeaning is
            // read by rank, not by direction.
            for (int d = 0; d < 8 && d < dirs.Length; d++)
            {
                double a = LsDirAngle(dirs[d]);
                bool good = d < 4, best = d == 0;
                // Each sector is a ring from radius 120 to 290, 45° wide and centred on the
                // direction.
                var ring = PcSector(c, cEl, cEl, 120, layer + 5, a - 22.5, a + 22.5,
                    good ? (best ? A(48, Gold) : PcDeep) : null, best ? Gold : Ink, best ? 1.4 : 0.9);
                if (best) ring.Effect = PcGlow(Gold, 16, 0.7);
                // The short label sits at radius 255 and the name at 205.
                var t2 = PcPolar(cEl, cEl, layer - 30, a);
                var t1 = PcPolar(cEl, cEl, layer - 30.0 / 2 - 65, a);
                PcText(c, t2.X, t2.Y + 5, LsDirShort(dirs[d]), 15, Rose, 1, false, null, false);
                PcText(c, t1.X, t1.Y + 8, names[d], 24, good ? Gold : Ink, 1, false, PcHan, false);
                PcText(c, t1.X, t1.Y + 34, LsDirMeaning[d], 11, good ? Ink : Dim, 1, false, null, false);
            }
            PcCircle(c, cEl, cEl, layer + 19, null, Gold, 0.7, null);
            PcCircle(c, cEl, cEl, layer + 25, null, Ink, 1.2, null);
            for (int i = 0; i < 72; i++) // a compass scale
            {
                // There are 72 ticks at 5° steps. Every ninth (each 45°, starting at west = 0) is
                // long, spans layer + 9 to layer + 25, and lines up with a sector centre.
                double tick = i * 5;
                bool em = i % 9 == 0;
                var p0 = PcPolar(cEl, cEl, em ? layer + 9 : layer + 18, tick);
                var p1 = PcPolar(cEl, cEl, em ? layer + 25 : layer + 24, tick);
                PcLine(c, p0.X, p0.Y, p1.X, p1.Y, Hair, 0.6, null, false);
            }
            PcCircle(c, cEl, cEl, 112, A(12, Ink), Ink, 1, null);
            PcText(c, cEl, cEl - 30, LsGuaTri[gua], 40, Rose, 1, false, PcSym, false);
            var num = PcText(c, cEl, cEl + 10, gua.ToString(), 28, Gold, 1, false, null, true);
            if (num != null) num.Effect = PcGlow(Gold, 12, 0.8);
            PcText(c, cEl, cEl + 34, LsGuaName[gua] + " · " + LsGuaElem[gua] + " · " + LsGuaSide[gua], 11, Dim, 1, false, null, false);
            // Kua 1, 3, 4 and 9 are shown as the East group, and every other number as the West
            // group.
            bool east = gua == 1 || gua == 3 || gua == 4 || gua == 9;
            PcText(c, cEl, cEl + 52, east ? "East group" : "West group", 10, Dim, 1, false, null, false);
            PcRect(c, 30, 660, 14, 10, PcDeep, Ink, 0.7);
            PcText(c, 50, 669, "good directions", 10.5, Ink, 0, false, null, false);
            PcRect(c, 170, 660, 14, 10, null, Ink, 0.7);
            PcText(c, 190, 669, "bad directions", 10.5, Ink, 0, false, null, false);
            PcText(c, 310, 669, "in the gold frame — the best direction, 生气", 10.5, Gold, 0, false, null, false);
            PcText(c, w - 30, 669, "south at the top", 10, Dim, 2, false, null, false);
            // The first four directions are listed as favourable and the next four as
            // unfavourable.
            PcCaption(c, w, 706, "The eight directions for Kua " + gua + " (" + LsGuaName[gua] + ", " + LsGuaElem[gua].ToLowerInvariant() +
                "): favourable — " + string.Join(", ", dirs.Take(4)) + "; unfavourable — " + string.Join(", ", dirs.Skip(4).Take(4)) + ".");
            return c;
        }

        // ---------- Drawing helpers ----------

        internal static FontFamily PcSerif => new FontFamily(PynFont);

        internal static FontFamily PcSym => new FontFamily(PynSymFont);

        /// <summary>
        /// The Han glyphs fall back through the listed families to PynFont.
        /// </summary>
        internal static FontFamily PcHan => new FontFamily("SimSun, Microsoft YaHei, " + PynFont);

        /// <summary>
        /// Returns a new brush on every read.
        /// </summary>
        internal static Brush PcDeep { get { return A(22, Ink); } }

        internal static Brush PcHotFill { get { return A(64, Gold); } }

        /// <summary>
        /// Returns the same colour with its alpha replaced, so PcA(128, c) is c at about half
        /// opacity.
        /// </summary>
        internal static Color PcA(byte a, Color c) => Color.FromArgb(a, c.R, c.G, c.B);

        /// <summary>
        /// A shadow with zero depth spreads evenly around the element, so it looks like a glow.
        /// </summary>
        internal static DropShadowEffect PcGlow(Color c, double blur = 14, double op = 0.8) =>
            new DropShadowEffect { BlurRadius = blur, ShadowDepth = 0, Color = c, Opacity = op };

        /// <summary>Letters separated by thin (or hair) spaces.</summary>
        internal static string PcSpaced(string s, bool wide = true)
        {
            // null and the empty string are returned unchanged.
            if (string.IsNullOrEmpty(s)) return s;
            // Puts a thin space (U+2009), or a hair space (U+200A), between every two characters.
            // "SOUTH" becomes five letters with four spaces between them.
            return string.Join(wide ? "\u2009" : "\u200A", s.Select(ch => ch.ToString()));
        }

        /// <summary>A text at a baseline point; anchor 0 — start, 1 — middle, 2 — end.</summary>
        internal static TextBlock PcText(Canvas c, double x, double y, string s, double size, Color col,
            int anchor = 1, bool italic = false, FontFamily ff = null, bool bold = false)
        {
            // Empty text draws nothing and returns null, so callers check for null before setting
            // an Effect.
            if (string.IsNullOrEmpty(s)) return null;
            var tb = PcBlock(size, italic, ff, bold);
            tb.Foreground = B(col);
            tb.Text = s;
            PcPlace(c, tb, x, y, anchor);
            return tb;
        }

        /// <summary>
        /// Builds one TextBlock from coloured runs, so a line with several colours is measured and
        /// anchored as a whole. Empty runs are skipped.
        /// </summary>
        internal static TextBlock PcRuns(Canvas c, double x, double y, double size, int anchor, bool italic, FontFamily ff,
            params Tuple<string, Color>[] runs)
        {
            var tb = PcBlock(size, italic, ff, false);
            foreach (var r in runs)
                if (!string.IsNullOrEmpty(r.Item1))
                    tb.Inlines.Add(new Run(r.Item1) { Foreground = B(r.Item2) });
            PcPlace(c, tb, x, y, anchor);
            return tb;
        }

        internal static Tuple<string, Color> PcR(string s, Color c) => Tuple.Create(s, c);

        /// <summary>
        /// Text never takes mouse hits, and the serif family is used when no font is given.
        /// </summary>
        static TextBlock PcBlock(double size, bool italic, FontFamily ff, bool bold) =>
            new TextBlock
            {
                FontSize = size,
                FontFamily = ff ?? PcSerif,
                FontStyle = italic ? FontStyles.Italic : FontStyles.Normal,
                FontWeight = bold ? FontWeights.SemiBold : FontWeights.Normal,
                IsHitTestVisible = false
            };

        static void PcPlace(Canvas c, TextBlock tb, double x, double y, int anchor)
        {
            // Measuring with unbounded size gives the natural one-line width used for anchoring.
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double width = tb.DesiredSize.Width;
            // Baseline is the family's ascent as a fraction of the em, or 0.9 if it is not set. At
            // size 12 the block's top lands 10.8 above y, which makes y the baseline.
            double baseline = tb.FontFamily.Baseline > 0 ? tb.FontFamily.Baseline : 0.9;
            // Anchor 2 puts the text's end at x, 1 its middle, and any other value its start.
            Canvas.SetLeft(tb, anchor == 2 ? x - width : anchor == 1 ? x - width / 2 : x);
            Canvas.SetTop(tb, y - baseline * tb.FontSize);
            c.Children.Add(tb);
        }

        /// <summary>A text rotated to read upwards.</summary>
        internal static void PcTextUp(Canvas c, double x, double y, string s, double size, Color col, bool middle = false)
        {
            var tb = PcBlock(size, false, null, false);
            tb.Text = s;
            tb.Foreground = B(col);
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double baseline = tb.FontFamily.Baseline * size;
            double width = tb.DesiredSize.Width;
            // The rotation turns about the block's top-left corner, so the text runs upward from
            // there.
            tb.RenderTransform = new RotateTransform(-90);
            // Moving left by the baseline offset puts the rotated baseline on the vertical line x.
            Canvas.SetLeft(tb, x - baseline);
            // With middle, the text spans from y + width/2 up to y − width/2, centred on y.
            // Otherwise it starts at y and runs upward.
            Canvas.SetTop(tb, middle ? y + width / 2 : y);
            c.Children.Add(tb);
        }

        /// <summary>A text rotated to read downwards, centred on the point.</summary>
        internal static void PcTextDown(Canvas c, double x, double y, string s, double size, Color col)
        {
            var tb = PcBlock(size, false, null, false);
            tb.Text = s;
            tb.Foreground = B(col);
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double baseline = tb.FontFamily.Baseline * size;
            double width = tb.DesiredSize.Width;
            // Turned clockwise about its top-left, the text runs downward and its baseline falls
            // at left − baseline, so left is set to x + baseline.
            tb.RenderTransform = new RotateTransform(90);
            Canvas.SetLeft(tb, x + baseline);
            // Starting width/2 above y centres the downward text on y.
            Canvas.SetTop(tb, y - width / 2);
            c.Children.Add(tb);
        }

        internal static Rectangle PcRect(Canvas c, double x, double y, double w, double h, Brush fill, Color stroke, double thick)
        {
            // Negative sizes are clamped to zero. The rectangle is returned so callers can give it
            // an Effect.
            var r = new Rectangle
            {
                Width = Math.Max(0, w),
                Height = Math.Max(0, h),
                Fill = fill,
                Stroke = B(stroke),
                StrokeThickness = thick
            };
            Canvas.SetLeft(r, x);
            Canvas.SetTop(r, y);
            c.Children.Add(r);
            return r;
        }
    }
}
