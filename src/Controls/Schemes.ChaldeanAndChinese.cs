/*
 * Draws WPF diagrams for two numerology schemes and returns each as a canvas: a Chaldean worked
 * example (letter boxes per word, word sums, a glyph for each reduced root, and summary panels),
 * and four Chinese diagrams (a circle of digit homophones, the 81-number grid, the five-element
 * circle and the five grids of a name). Every public method creates a canvas with New, draws on it
 * with the Pyn* or Pc* primitives of the partial class, and returns it. The only shared state is
 * the read-only tables, indexed by digit 0–9 or by the element number that CnWuOf returns.
 * CmpFill, CmpInk and CmpShort are small helpers for mark colours and for shortening names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Numerograph.Controls
{
    public static partial class Schemes
    {
        /// <summary>One word of a name: its letters, their values, their sum and its title.</summary>
        public sealed class ChdWord
        {
            /// <summary>
            /// Text needs at least as many characters as Values has entries, because ChdExample
            /// reads Text[i] for each value.
            /// </summary>
            public string Text, Title;
            public int[] Values;
            /// <summary>
            /// Sum is drawn as given and is not recomputed from Values. A sum of 16 selects the
            /// tower drawing; any other sum draws the glyph for its digit root.
            /// </summary>
            public int Sum;
        }

        /// <summary>
        /// Places each word as a row of letter boxes with its sum and root glyph, arrows from each
        /// word into a central sum panel, side panels, and two closing lines. Positions are worked
        /// out in a 760-wide frame. If the words need more room, the canvas widens and every frame
        /// x gets shift added. The height is always 470.
        /// </summary>
        public static FrameworkElement ChdExample(string title, IList<ChdWord> words,
            string sumLine, string sumNote, string sumPlanet,
            string leftHead, string leftLine,
            string rightHead, string rightLine, bool rightGood,
            string accordLine, string altLine)
        {
            // Flooring at 1 keeps cx non-empty. With no words, total is 60 and the drawing loop
            // runs zero times, so only the frame, title and panels appear.
            int count = Math.Max(1, words.Count);
            var cx = new double[count];
            // Default centres: one word at 380, the middle of the frame; two at 162 and 545; three
            // or more spread evenly from 130 to 630. For example, three words sit at 130, 380 and
            // 630.
            if (count == 1) cx[0] = 380;
            else if (count == 2) { cx[0] = 162; cx[1] = 545; }
            else
                for (int i = 0; i < count; i++)
                    cx[i] = 130 + 500.0 * i / (count - 1);
            // Boxes are 31 wide on a 34 pitch, so n letters span 34n−3. Five letters give 167.
            var widths = words.Select(w => w.Values.Length * 34 - 3).ToArray();
            // This is every word's width, plus a 30 gap between each pair of neighbours, plus a 30
            // margin on each side.
            double total = widths.Sum() + 30 * (count - 1) + 60;

            double width = Math.Max(760, total);
            // shift is half the overflow beyond 760. It is added to every frame x so that the
            // centre panels stay in the middle of the wider canvas.
            double shift = (width - 760) / 2;
            if (total > 760)
            {
                double px = 30;
                // On overflow, words are packed from x=30 with 30 gaps. Subtracting shift cancels
                // the +shift applied when drawing. For example, widths 300, 300 and 200 give total
                // 920 and shift 80. The first centre is stored as 100 and drawn at 180.
                for (int i = 0; i < count; i++) { cx[i] = px + widths[i] / 2.0 - shift; px += widths[i] + 30; }
            }
            else
                for (int i = 1; i < count; i++)
                {
                    // Otherwise a default centre is only ever pushed right, never left, and only
                    // when it would leave less than a 30 gap to the previous word. With widths 301
                    // and 233, need is 459, which is below 545, so nothing moves.
                    double need = cx[i - 1] + widths[i - 1] / 2.0 + 30 + widths[i] / 2.0;
                    if (cx[i] < need) cx[i] = need;
                }

            var c = New(width, 470);
            PynRect(c, 6, 6, width - 12, 458, null, Hair, 1);
            PynText(c, width / 2, 34, title, 17, Gold, 'm');

            // The loop runs to words.Count, not count, so an empty list draws no words.
            for (int k = 0; k < words.Count; k++)
            {
                var w = words[k];
                // ck is the drawn centre of the word, and left is the left edge of its first box.
                double ck = cx[k] + shift;
                double left = ck - widths[k] / 2.0;
                for (int i = 0; i < w.Values.Length; i++)
                {
                    // The box border is Gold at alpha 176, so it is lighter than the solid gold
                    // used elsewhere.
                    PynRect(c, left + 34 * i, 64, 31, 52, PynPaper, Color.FromArgb(176, Gold.R, Gold.G, Gold.B), 0.8);
                    PynText(c, left + 34 * i + 15, 86, w.Text[i].ToString(), 19, Ink, 'm');
                    PynText(c, left + 34 * i + 15, 108, w.Values[i].ToString(), 15, Rose, 'm', false, true);
                }
                PynText(c, ck, 146, w.Sum.ToString(), 24, Rose, 'm', false, true);
                PynText(c, ck, 166, w.Title, 12, Ink, 'm', true);
                // ChdRoot gives 0–9 for a non-negative sum, and that root indexes ChdGlyph. A sum
                // of 16 is checked first, so it takes the tower even though it reduces to 7. Roots
                // of 1, such as sums 10, 19 and 28, take the sun.
                int root = ChdRoot(w.Sum);
                if (w.Sum == 16) ChdTower(c, ck, 222);
                else if (root == 1) ChdSun(c, ck, 214);
                else
                {
                    PynCircle(c, ck, 214, 18, PynDeep, Gold, 1.2);
                    PynText(c, ck, 221, ChdGlyph[root], 20, Gold, 'm', false, false, 0, PynSymFont);
                }
                // A word more than 60 left of centre gets an arrow from its right side to x=330. A
                // word more than 60 right gets an arrow to 470, starting at 292 under the tower,
                // whose scaled body reaches about y=285. A central word points straight down.
                if (ck < width / 2 - 60) PynArrow(c, ck + 24, 252, 330 + shift, 300, Rose, 1.2);
                else if (ck > width / 2 + 60) PynArrow(c, ck - 22, w.Sum == 16 ? 292 : 252, 470 + shift, 302, Rose, 1.2);
                else PynArrow(c, ck, 256, ck, 300, Rose, 1.2);
            }

            // The centre panel runs from 250 to 510 in the frame, centred on 380 like the
            // single-word default.
            PynRect(c, 250 + shift, 304, 260, 70, PynDeep, PynInkLine, 1.4);
            // The size factor is capped at 1, so short text keeps size 17. Max(1, …) keeps the
            // divisor positive for empty text.
            PynText(c, 380 + shift, 330, sumLine, 17 * Math.Min(1, 240 / Math.Max(1, PynWidth(sumLine, 17))), Gold, 'm');
            PynText(c, 380 + shift, 350, sumNote, 12, Dim, 'm', true);
            PynText(c, 380 + shift, 366, sumPlanet, 12, Ink, 'm');
            PynRect(c, 40 + shift, 304, 180, 70, PynPaper, Gold, 1);
            PynText(c, 130 + shift, 330, leftHead, 14, Ink, 'm');
            PynText(c, 130 + shift, 354, leftLine, 13, Rose, 'm');
            // A dashed rose line bridges the 30 gap between the left panel's right edge (220) and
            // the centre panel (250).
            PynLine(c, 220 + shift, 339, 250 + shift, 339, Rose, 1, PynDash(1, 3, 3));
            // The right panel is drawn only when rightHead is non-empty. rightGood switches its
            // line from rose to gold.
            if (!string.IsNullOrEmpty(rightHead))
            {
                PynRect(c, 540 + shift, 304, 180, 70, PynPaper, Gold, 1);
                PynText(c, 630 + shift, 330, rightHead, 14, Ink, 'm');
                PynText(c, 630 + shift, 354, rightLine, 13, rightGood ? Gold : Rose, 'm');
            }
            PynText(c, width / 2, 408, accordLine, 13, Ink, 'm');
            PynText(c, width / 2, 434, altLine, 12, Dim, 'm', true);
            return c;
        }

        /// <summary>
        /// Sums the digits repeatedly until one digit is left: 38 → 11 → 2. Inputs from 0 to 9 come
        /// back unchanged, and a negative input is returned as is because the loop never runs.
        /// </summary>
        private static int ChdRoot(int n)
        {
            while (n > 9) { int s = 0; while (n > 0) { s += n % 10; n /= 10; } n = s; }
            return n;
        }

        /// <summary>
        /// Draws a disc of radius 18 with twelve rays, one every 30 degrees from radius 22 to 30,
        /// and a rose dot of radius 3 in the middle.
        /// </summary>
        private static void ChdSun(Canvas c, double cx, double cy)
        {
            PynCircle(c, cx, cy, 18, PynDeep, Gold, 1.2);
            for (int i = 0; i < 12; i++)
            {
                double a = i * Math.PI / 6;
                PynLine(c, cx + 22 * Math.Cos(a), cy + 22 * Math.Sin(a),
                           cx + 30 * Math.Cos(a), cy + 30 * Math.Sin(a), Gold, 1);
            }
            PynCircle(c, cx, cy, 3, B(Rose));
        }

        private static void ChdTower(Canvas c, double cx, double cy)
        {
            // The shape is drawn in local coordinates inside a zero-size child canvas. The group
            // scales by 0.7 first and then translates to (cx, cy), so the translation itself is
            // not scaled. Local y from −60 to 90 lands at about cy−42 to cy+63.
            var g = new Canvas { Width = 0, Height = 0 };
            var tg = new TransformGroup();
            tg.Children.Add(new ScaleTransform(70d / 100, 70d / 100));
            tg.Children.Add(new TranslateTransform(cx, cy));
            g.RenderTransform = tg;
            c.Children.Add(g);
            PynPoly(g, new[] { new Point(-18, 90), new Point(18, 90), new Point(12, 10), new Point(-12, 10) }, PynDeep, PynInkLine, 1.2, true);
            // Three thin gold courses across the body, at local y 30, 50 and 70.
            for (int y = 30; y <= 70; y += 20) PynLine(g, -15, y, 15, y, Gold, 0.6);
            // An open polyline that forms the battlements on top of the body.
            PynPoly(g, new[] {
                new Point(-16, 10), new Point(-16, 0), new Point(-8, 0), new Point(-8, 6),
                new Point(0, 6), new Point(0, 0), new Point(8, 0), new Point(8, 6),
                new Point(16, 6), new Point(16, -4) }, null, PynInkLine, 1.2, false);
            var f = PynPoly(g, new[] { new Point(4, -4), new Point(22, -4), new Point(14, -14) }, B(Gold));
            // The gold triangle is tilted 28 degrees about the local point (12, −6), on top of the
            // group's own transform.
            f.RenderTransform = new RotateTransform(28, 12, -6);
            // An open rose zigzag that comes down from the upper right onto the tower.
            PynPoly(g, new[] { new Point(40, -60), new Point(22, -30), new Point(32, -28), new Point(12, 4) }, null, Rose, 2, false);
            PynRect(g, -5, 60, 10, 16, A(192, Ink), null);
        }

        // The ten digits: their characters, the words they sound like (the homophones) and their kind:
        // 1 lucky, -1 unlucky, 0 double-edged.
        static readonly string[] CnNumHan = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        /// <summary>
        /// These tables are indexed by digit. CnDigitKind sets the fill and colour of each disc and
        /// word in CnDigitCircle.
        /// </summary>
        static readonly string[] CnSound = { "你", "要", "爱", "生", "死", "我", "路", "气", "发", "久" };
        static readonly string[] CnSoundEn = { "you", "want", "love", "life", "death", "I · none", "road", "breath · anger", "prosper", "lasting" };
        static readonly int[] CnDigitKind = { 0, 0, 1, 1, -1, 0, 1, 0, 1, 1 };

        // The eighty-one stroke numbers: auspicious (吉) and mixed (半吉); the rest are inauspicious (凶).
        static readonly int[] CnGood81 = { 1, 3, 5, 6, 7, 8, 11, 13, 15, 16, 18, 21, 23, 24, 25, 29, 31, 32, 33, 35, 37, 39, 41, 45, 47, 48, 52, 57, 61, 63, 65, 67, 68, 81 };
        /// <summary>
        /// Cn81 classifies n by checking CnGood81 first and then CnMixed81. A number in neither
        /// list is drawn red with an underline.
        /// </summary>
        static readonly int[] CnMixed81 = { 17, 27, 30, 38, 42, 49, 50, 51, 53, 55, 58, 71, 73, 75, 77, 78 };

        // The five elements in the order of generation, as CnWuOf numbers them by the last digit of a grid
        // (Chinese.Wu): the digits of each and what it does to the element two steps on.
        static readonly string[] CnWuHan = { "木", "火", "土", "金", "水" };
        /// <summary>
        /// Index k is the element. CnWuCtrl[k] is the verb for element k acting on element (k+2)%5,
        /// as CnRelation uses it.
        /// </summary>
        static readonly string[] CnWuEn = { "Wood", "Fire", "Earth", "Metal", "Water" };
        static readonly string[] CnWuDigits = { "1 · 2", "3 · 4", "5 · 6", "7 · 8", "9 · 0" };
        static readonly string[] CnWuCtrl = { "parts", "melts", "dams", "cuts", "quenches" };

        /// <summary>
        /// Places the ten digits on a ring with their Han numeral, homophone and English gloss.
        /// Digits that occur in the given string glow gold, and the string is shown in the centre
        /// with its first matching combination. Item1 of each combo is the number text and Item2 is
        /// its Han phrase.
        /// </summary>
        public static FrameworkElement CnDigitCircle(string digits, IList<Tuple<string, string>> combos)
        {
            var c = New(700, 730);
            PcFrame(c, 700, 700);
            PcRuns(c, 350, 36, 12, 1, false, null,
                PcR(PcSpaced("CIRCLE OF TEN DIGITS · ", true), Rose),
                PcR("谐音", Rose), PcR(" " + PcSpaced("HOMOPHONES", true), Rose));
            PcCircle(c, 350, 350, 300, null, Ink, 1.2);
            PcCircle(c, 350, 350, 294, null, Gold, 0.6);
            PcCircle(c, 350, 350, 170, null, Hair, 0.8);
            // Null digits are treated as empty, which puts the two fixed example phrases in the
            // centre.
            var spokes = digits ?? "";
            for (int k = 0; k < 10; k++)
            {
                // The spokes sit at −72+36k, half a step (18) from the discs at −90+36k, so each
                // divider falls between two neighbouring digits.
                var p0 = PcPolar(350, 350, 170, -72 + 36.0 * k);
                var p1 = PcPolar(350, 350, 294, -72 + 36.0 * k);
                PcLine(c, p0.X, p0.Y, p1.X, p1.Y, Hair, 0.7);
            }
            for (int k = 0; k < 10; k++)
            {
                var p = PcPolar(350, 350, 232, -90 + 36.0 * k);
                int kind = CnDigitKind[k];
                // Counts the occurrences of digit k. Characters that are not digits light no disc
                // but still appear in the centre text.
                int count = spokes.Count(ch => ch == (char)('0' + k));
                bool hit = count > 0;
                // A digit that is present always gets a gold stroke. An absent one takes gold,
                // rose or ink by its kind.
                var stroke = hit ? Gold : kind > 0 ? Gold : kind < 0 ? Rose : Ink;
                // Lucky digits get the deep fill whether present or not. Other digits get a faint
                // gold fill only when present.
                var disc = PcCircle(c, p.X, p.Y, 46, kind > 0 ? PcDeep : (hit ? A(16, Gold) : null),
                                     stroke, hit ? 2.2 : 1.3, null);
                if (hit) disc.Effect = PcGlow(Gold, 12, 0.75);
                PcText(c, p.X - 14, p.Y - 6, k.ToString(), 26, hit ? Gold : Ink, 1, false, null, hit);
                PcText(c, p.X + 16, p.Y - 8, CnNumHan[k], 18, Dim, 1, false, PcHan);
                PcText(c, p.X, p.Y + 20, CnSound[k], 20, kind > 0 ? Gold : kind < 0 ? Rose : Ink, 1, false, PcHan);
                PcText(c, p.X, p.Y + 36, CnSoundEn[k], 9.5, Dim, 1, false, null);
                // A badge marks repeated digits. For example, "8888" puts ×4 beside the 8.
                if (count > 1)
                    PcText(c, p.X + 34, p.Y - 30, "×" + count.ToString(), 11, Gold, 1, false, null);
            }

            PcCircle(c, 350, 350, 118, PcDeep, Ink, 0.9);
            if (spokes.Length == 0)
            {
                PcText(c, 350, 320, "一路发", 30, Rose, 1, false, PcHan);
                PcText(c, 350, 346, "168 — “wealth all the way”", 14, Ink, 1, false, null);
                PcText(c, 350, 380, "我爱你", 26, Ink, 1, false, PcHan);
                PcText(c, 350, 402, "520 — “I love you”", 14, Ink, 1, false, null);
            }
            else
            {
                // Strings longer than 10 characters shrink from 28 to 20. The glow is set only
                // when PcText returned an element.
                var big = PcText(c, 350, 320, spokes, spokes.Length > 10 ? 20 : 28, Gold, 1, false, null, true);
                if (big != null) big.Effect = PcGlow(Gold, 12, 0.8);
                PcText(c, 350, 344, "number by homophony", 12, Dim, 1, true);
                // Only the first combination is shown large. Up to three more are listed by Item1
                // after "also", so five combinations still show just four.
                var hit = combos != null ? combos.FirstOrDefault() : null;
                if (hit != null)
                {
                    if (!string.IsNullOrEmpty(hit.Item2)) PcText(c, 350, 380, hit.Item2, 26, Rose, 1, false, PcHan);
                    string extra = combos.Count > 1
                        ? " · also " + string.Join(", ", combos.Skip(1).Take(3).Select(x => x.Item1)) : "";
                    PcText(c, 350, 402, hit.Item1 + " — in this number" + extra, 12.5, Ink, 1, false, null);
                }
                else PcText(c, 350, 392, "no combinations from the collection", 12.5, Dim, 1);
            }
            PcText(c, 350, 426, "a digit is a word, a number a phrase", 10, Dim, 1);

            PcText(c, 30, 680, "● lucky", 10, Gold, 0, false, null);
            PcText(c, 110, 680, "● unlucky", 10, Rose, 0);
            PcText(c, 190, 680, "● double-edged", 10, Ink, 0);
            if (spokes.Length > 0)
                PcText(c, 670, 680, "glowing circles — the digits of " + spokes, 10, Gold, 2);
            PcCaption(c, 700, 706, "The ten digits and their homophones. In the centre — the person’s number and the combination found in it.");
            return c;
        }

        /// <summary>
        /// Lays out 1–81 in a 9×9 grid of 50-pixel cells from (95, 62): n sits at column (n−1)%9
        /// and row (n−1)/9. For example, 81 sits at x=495, y=462. The grid numbers passed in five
        /// are ringed.
        /// </summary>
        public static FrameworkElement Cn81(int[] five)
        {
            var c = New(640, 624);
            PcFrame(c, 640, 594);
            PcRuns(c, 320, 34, 12, 1, false, null,
                PcR(PcSpaced("EIGHTY-ONE NUMBERS · ", true), Rose), PcR("八十一数理", Rose));
            // Values outside 1–81 are dropped, so they are not ringed even though the note below
            // lists them.
            var mine = new HashSet<int>(five.Where(n => n >= 1 && n <= 81));
            for (int n = 1; n <= 81; n++)
            {
                double x = 95 + (n - 1) % 9 * 50, y = 62 + (n - 1) / 9 * 50;
                bool g = CnGood81.Contains(n), m = CnMixed81.Contains(n);
                PcRect(c, x, y, 50, 50, g ? PcDeep : null, Hair, 0.8);
                var color = g ? Gold : (m ? Ink : Rose);
                bool own = mine.Contains(n);
                PcText(c, x + 25, y + 31, n.ToString(), 17, color, 1, false, null, own);
                if (!g && !m) PcLine(c, x + 6, y + 43, x + 44, y + 43, Rose, 0.8);
                if (own)
                {
                    var ring = PcRect(c, x + 3, y + 3, 44, 44, A(32, Gold), Gold, 1.8);
                    ring.Effect = PcGlow(Gold, 10, 0.8);
                }
            }
            PcRect(c, 95, 62, 450, 450, null, Ink, 1.2);
            PcText(c, 100, 542, "gold — auspicious (吉)", 11, Gold, 0, false, PcSerif);
            PcText(c, 250, 542, "ink — mixed (半吉)", 11, Ink, 0, false);
            PcText(c, 440, 542, "red — inauspicious (凶)", 11, Rose, 0);
            // The note lists every positive value once, in ascending order, including values above
            // 81 that have no cell.
            PcText(c, 320, 566, "framed — the five grids: " + string.Join(", ", five.Where(n => n > 0).Distinct().OrderBy(n => n)) + "; after 81 the count starts again (82 = 2)",
                   10.5, Dim, 1);
            PcCaption(c, 640, 600, "The eighty-one stroke numbers: gold — auspicious, ink — mixed, red with a line — inauspicious.");
            return c;
        }

        /// <summary>
        /// Maps the last digit of |n| to an element: 1–2 Wood, 3–4 Fire, 5–6 Earth, 7–8 Metal, 9
        /// and 0 Water. For example, 23 gives (3−1)/2 = 1 (Fire), and 40 gives 4 (Water).
        /// </summary>
        private static int CnWuOf(int n)
        {
            int d = Math.Abs(n) % 10;
            return d == 0 || d == 9 ? 4 : (d - 1) / 2;
        }

        /// <summary>
        /// x is the other grid's element and r is the person's. The checks run in order: same
        /// element, x generates r, r generates x, x controls r (x+2), and otherwise r controls x.
        /// Each of the five differences mod 5 falls into exactly one case. For example, x=3 (Metal)
        /// and r=0 (Wood) gives "金 cuts 木".
        /// </summary>
        private static string CnRelation(int x, int r, string who, string whoAcc)
        {
            if (x == r) return CnWuHan[x] + " and " + CnWuHan[r] + " — one element (" + who + " echoes the person)";
            if ((x + 1) % 5 == r) return CnWuHan[x] + " generates " + CnWuHan[r] + " (" + who + " feeds the person)";
            if ((r + 1) % 5 == x) return CnWuHan[r] + " generates " + CnWuHan[x] + " (the person feeds " + whoAcc + ")";
            if ((x + 2) % 5 == r) return CnWuHan[x] + " " + CnWuCtrl[x] + " " + CnWuHan[r] + " (" + who + " undermines the person)";
            return CnWuHan[r] + " " + CnWuCtrl[r] + " " + CnWuHan[x] + " (the person suppresses " + whoAcc + ")";
        }

        /// <summary>
        /// Draws the five elements on a circle of radius 205, with generation arcs around it and
        /// control lines forming a star. It marks the nodes that heaven, person and earth fall on,
        /// then writes their relations to the person.
        /// </summary>
        public static FrameworkElement CnWuXing(int tian, int ren, int di, string who)
        {
            var c = New(640, 650);
            PcFrame(c, 640, 620);
            PcRuns(c, 320, 34, 12, 1, false, null,
                PcR(PcSpaced("THREE BASES · ", true), Rose), PcR("三才", Rose),
                PcR(" " + PcSpaced("· CIRCLE OF FIVE ELEMENTS", true), Rose));
            // gap is the angle at which the circle meets a node of radius 50: the chord
            // 2·205·sin(gap/2) equals 50, about 14 degrees. So each arc starts and ends on a
            // node's edge.
            double gap = 2 * Math.Asin(25.0 / 205) * 180 / Math.PI;
            var pts = new Point[5];
            for (int k = 0; k < 5; k++) pts[k] = PcPolar(320, 340, 205, -90 + 72.0 * k);
            for (int k = 0; k < 5; k++)
                PcArc(c, 320, 340, 205, -90 + 72.0 * k + gap, -90 + 72.0 * (k + 1) - gap, Gold, 1.2);
            for (int k = 0; k < 5; k++)
            {
                Point u0 = pts[k], u1 = pts[(k + 2) % 5];
                var dd = u1 - u0; dd.Normalize();
                // Each star line joins a node to the one two steps on, trimmed by 52 at each end
                // so it starts just outside the radius-50 node circles.
                Point a = u0 + dd * 52, b0 = u1 - dd * 52;
                PcLine(c, a.X, a.Y, b0.X, b0.Y, PcA(192, Rose), 0.9, PcDash(5, 4));
            }
            // A di of 0 or less counts as absent: earth is not marked and its relation is left
            // out.
            int wt = CnWuOf(tian), wr = CnWuOf(ren), wd = CnWuOf(di);
            for (int k = 0; k < 5; k++)
            {
                var marks = new List<string>();
                if (wt == k) marks.Add("天 " + tian);
                if (wr == k) marks.Add("人 " + ren);
                if (di > 0 && wd == k) marks.Add("地 " + di);
                bool mine = marks.Count > 0;
                var node = PcCircle(c, pts[k].X, pts[k].Y, 50, mine ? A(40, Gold) : A(10, Ink), mine ? Gold : Ink, mine ? 1.8 : 1);
                if (mine) node.Effect = PcGlow(Gold, 16, 0.75);
                PcText(c, pts[k].X, pts[k].Y + 2, CnWuHan[k], 30, mine ? Gold : Ink, 1, false, PcHan);
                PcText(c, pts[k].X, pts[k].Y + 22, CnWuEn[k], 11, Dim, 1, false, null);
                PcText(c, pts[k].X, pts[k].Y + 36, CnWuDigits[k], 10.5, Gold, 1, false, null);
                // The label lists every base that falls on the node. For example, tian 11 and ren
                // 22 both give Wood, so the label reads "天 11 · 人 22".
                if (mine) PcText(c, pts[k].X, pts[k].Y - 58, string.Join(" · ", marks), 13, Gold, 1, false, PcHan);
            }
            PcText(c, 320, 334, "round the circle — generation", 11, Gold, 1);
            PcText(c, 320, 352, "along the star — suppression", 11, Rose, 1);
            string rel = CnRelation(wt, wr, "heaven", "heaven")
                       + (di > 0 ? ", " + CnRelation(wd, wr, "earth", "earth") : "");
            PcText(c, 320, 600, (string.IsNullOrEmpty(who) ? "" : who + ": ") + rel, 11, Ink, 1, false, PcSerif);
            PcCaption(c, 640, 626, "The circle of the five elements for the three bases: the last digit of a grid names its element. The elements of the name are marked.");
            return c;
        }

        /// <summary>
        /// Draws one box per character, surname first, then brackets for heaven (over the surname),
        /// earth (over the given name), person (the junction), and total (everything). It then
        /// writes the outer grid, the three bases and a caption. All five grid values are shown as
        /// passed and are not computed here.
        /// </summary>
        public static FrameworkElement CnFiveGrids(string[] famChars, int[] fam,
            string[] givChars, int[] giv, int tian, int ren, int di, int wai, int zong, string title)
        {
            var c = New(720, 482);
            PcFrame(c, 720, 452);
            PcRuns(c, 360, 34, 12, 1, false, null,
                PcR(PcSpaced("FIVE GRIDS OF THE NAME · ", true), Rose), PcR("五格", Rose),
                PcR(string.IsNullOrEmpty(title) ? "" : " · " + title, Rose));

            int nf = fam.Length, ng = giv.Length, n = nf + ng;
            double box = 80, gap = 110;
            // total runs from the first box's left edge to the last box's right edge: an 80 pitch,
            // 30 more between the groups, plus one 66-wide box. With one surname and two given
            // characters it is 256. Above 640, the pitch and gap are scaled down together.
            double total = (n - 1) * box + (ng > 0 ? gap - box : 0) + 66;
            if (total > 640) { double f = 640 / total; box *= f; gap *= f; total = 640; }
            // Boxes shrink with the pitch but always leave at least 8 between neighbours.
            double size = Math.Min(66, box - 8);
            // The row is centred on 398 and clamped to 40..680−total. In the 256-wide example, x0
            // is 270 and the boxes start at 270, 380 and 460.
            double x0 = Math.Max(40, Math.Min(398 - total / 2, 680 - total));
            var left = new double[n];
            for (int k = 0; k < n; k++) left[k] = x0 + k * box + (k >= nf ? gap - box : 0);
            for (int k = 0; k < n; k++)
            {
                bool hi = k < nf;
                int v = hi ? fam[k] : giv[k - nf];
                // A null or short character array is tolerated. A missing character shows its
                // stroke count instead.
                string ch = hi ? (famChars != null && k < famChars.Length ? famChars[k] : null)
                               : (givChars != null && (k - nf) < givChars.Length ? givChars[k - nf] : null);
                double x = left[k], cx = x + size / 2;
                PcRect(c, x, 150, size, 66, PcDeep, Ink, 1);
                if (!string.IsNullOrEmpty(ch)) PcText(c, cx, 197, ch, 38, Ink, 1, false, PcHan);
                else PcText(c, cx, 193, v.ToString(), 26, Dim, 1);
                PcText(c, cx, 238, v.ToString(), 17, Rose, 1);
            }
            // Each header sits at the middle of its group's span, from the first box's left edge
            // to the last box's right edge.
            double hxFam = nf > 0 ? (left[0] + left[nf - 1] + size) / 2 : 0;
            double hxGiv = ng > 0 ? (left[nf] + left[n - 1] + size) / 2 : 0;
            if (nf > 0) PcText(c, hxFam, 92, "surname · 姓", 11, Dim, 1);
            if (ng > 0) PcText(c, hxGiv, 92, "given name · 名", 11, Dim, 1);

            if (nf > 0)
            {
                PcPath(c, "M" + PcF(left[0] + 5) + ",138 L" + PcF(left[0] + 5) + ",128 L" + PcF(left[nf - 1] + size - 5) + ",128 L" + PcF(left[nf - 1] + size - 5) + ",138", null, Rose, 1.1);
                // Heaven writes out the surname strokes joined with +, then the tian value as
                // supplied.
                PcRuns(c, hxFam, 122, 13, 1, false, null, PcR("天格", Rose), PcR(" heaven = " + string.Join("+", fam) + " = " + tian, Rose));
            }
            if (ng > 0)
            {
                PcPath(c, "M" + PcF(left[nf] + 5) + ",138 L" + PcF(left[nf] + 5) + ",128 L" + PcF(left[n - 1] + size - 5) + ",128 L" + PcF(left[n - 1] + size - 5) + ",138", null, Rose, 1.1);
                PcRuns(c, hxGiv, 122, 13, 1, false, null, PcR("地格", Rose), PcR(" earth = " + string.Join("+", giv) + " = " + di, Rose));
            }
            // The person bracket runs from 20 left of the last surname box's centre to 20 right of
            // the first given box's centre. With no given name, it ends 20 right of the last
            // surname centre.
            double ax = nf > 0 ? left[nf - 1] + size / 2 - 20 : left[0];
            double bx = ng > 0 ? left[nf] + size / 2 + 20 : left[nf - 1] + size / 2 + 20;
            var gold = PcPath(c, "M" + PcF(ax) + ",268 L" + PcF(ax) + ",278 L" + PcF(bx) + ",278 L" + PcF(bx) + ",268", null, Gold, 1.4);
            gold.Effect = PcGlow(Gold, 8, 0.8);
            // The person sum shows the last surname value and the first given value, using 0 for a
            // missing side.
            PcRuns(c, (ax + bx) / 2, 294, 13, 1, false, null, PcR("人格", Gold), PcR(" person = " + (nf > 0 ? fam[nf - 1] : 0) + "+" + (ng > 0 ? giv[0] : 0) + " = " + ren, Gold));
            double px1 = left[0] + 13, px2 = left[n - 1] + size - 13;
            PcPath(c, "M" + PcF(px1) + ",318 L" + PcF(px1) + ",328 L" + PcF(px2) + ",328 L" + PcF(px2) + ",318", null, Ink, 1.1);
            PcRuns(c, (px1 + px2) / 2, 344, 13, 1, false, null, PcR("总格", Ink), PcR(" total = " + tian + "+" + di + " = " + zong, Ink));
            var outerOf = new List<string>();
            // The outer list keeps every character not used by the person grid, which means all
            // but the last surname character and the first given one. With one surname and two
            // given characters, only the second given character remains.
            for (int k = 0; k < n; k++)
            {
                if (k == nf - 1 || (ng > 0 && k == nf)) continue;
                bool hi = k < nf;
                string ch = hi ? (famChars != null && k < famChars.Length ? famChars[k] : null)
                               : (givChars != null && (k - nf) < givChars.Length ? givChars[k - nf] : null);
                int v = hi ? fam[k] : giv[k - nf];
                outerOf.Add((string.IsNullOrEmpty(ch) ? "" : ch + " ") + v);
            }
            PcText(c, 360, 386, "外格 outer = 总格 − 人格 = " + zong + " − " + ren + " = " + wai
                + (outerOf.Count > 0 ? "  (" + string.Join(" + ", outerOf) + ")" : ""), 13, Ink, 1);
            // Each base is shown with its last digit and the element CnWuOf assigns to it.
            PcText(c, 360, 412, "三才: 天 " + tian + " → " + (Math.Abs(tian) % 10) + " " + CnWuHan[CnWuOf(tian)] + " " + CnWuEn[CnWuOf(tian)]
                + " · 人 " + ren + " → " + (Math.Abs(ren) % 10) + " " + CnWuHan[CnWuOf(ren)] + " " + CnWuEn[CnWuOf(ren)]
                + " · 地 " + di + " → " + (Math.Abs(di) % 10) + " " + CnWuHan[CnWuOf(di)] + " " + CnWuEn[CnWuOf(di)], 12.5, Dim, 1);
            PcText(c, 360, 436, "strokes by the Kangxi dictionary: the radical 扌 counts as 手 — four strokes", 11, Dim, 1);
            PcCaption(c, 720, 458, "Five grids of the name: heaven " + tian + ", person " + ren + ", earth " + di
                + ", total " + zong + ", outer " + wai + "; the three bases are "
                + CnWuEn[CnWuOf(tian)] + ", " + CnWuEn[CnWuOf(ren)] + ", " + CnWuEn[CnWuOf(di)] + ".");
            return c;
        }

        private static Color CmpDark => Color.FromArgb(85, 0, 0, 0);

        /// <summary>
        /// Maps a mark character to a fill colour: K is translucent rose, F translucent gold, N the
        /// sheet's deep colour and C translucent black. Any other mark returns null, meaning no
        /// fill.
        /// </summary>
        private static Color? CmpFill(char m)
        {
            switch (m)
            {
                case 'K': return Color.FromArgb(128, Rose.R, Rose.G, Rose.B);
                case 'F': return Color.FromArgb(112, Gold.R, Gold.G, Gold.B);
                case 'N': return SheetDeep;
                case 'C': return CmpDark;
                default: return null;
            }
        }

        /// <summary>
        /// Text colour for a mark: M is rose, C is dim, and anything else is ink. So C both darkens
        /// the fill and dims the text.
        /// </summary>
        private static Color CmpInk(char m)
        {
            switch (m)
            {
                case 'M': return Rose;
                case 'C': return Dim;
                default: return Ink;
            }
        }

        /// <summary>
        /// Null becomes empty, and runs of spaces collapse. The full name is kept if it has at most
        /// 16 characters, then first plus last word if that has at most 18, and otherwise only the
        /// last word. For example, words of 4, 5, 6 and 5 letters join to 23 characters, so first
        /// plus last, 10 characters, is returned.
        /// </summary>
        public static string CmpShort(string name)
        {
            var words = (name ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string full = string.Join(" ", words);
            if (full.Length <= 16) return full;
            string two = words[0] + " " + words[words.Length - 1];
            if (two.Length <= 18) return two;
            return words[words.Length - 1];
        }
    }
}
