/*
 * Draws the WPF sheets for two numerology systems: the Anka Jyotish wheel, friendship table,
 * letter table and three-number sheet, and the Chaldean letter table, planet circle and ladder of
 * compound numbers. Each public method takes the chart's numbers and returns one FrameworkElement.
 * The Anka sheets draw on the canvas that GemSheet hands out through its out parameter. The
 * Chaldean sheets draw on a canvas from New through the Pyn helpers at the end, which pass their
 * work on to the Pc helpers. Relations come from a caller's look function, read as "friend",
 * "enemy" or anything else. Numbers index ten-slot tables, so they must lie in 0–9, and later
 * children paint over earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Numerograph.Core;

namespace Numerograph.Controls
{
    /// <summary>
    /// Diagrams of the Anka Jyotish and the Chaldean numerological systems, each
    /// drawn on its own canvas sheet.
    /// </summary>
    public static partial class Schemes
    {
        // The relation between two numbers, as the friendship of both looks gives it.
        public const string AnkaSame = "same";
        /// <summary>
        /// These strings are also drawn as text: AnkaLink prints the relation as its label and the
        /// friendship sheet's legend prints AnkaNeutral, so changing a value changes the words on
        /// the sheets.
        /// </summary>
        public const string AnkaFriendship = "friendship";
        public const string AnkaOneSided = "one-sided";
        public const string AnkaNeutral = "neutral";
        public const string AnkaEnmity = "enmity";

        // The omen of every compound number from 10 to 52: G a good omen, R a
        // warning, N by wit and choice.
        private const string ChdOmen = "GRRNNNRGRGNGRGGNRGRRNNNGNRGGRNNNGRRGGRNNNGR";

        /// <summary>
        /// The twenty-two Hebrew letters, the three mother letters and the seven
        /// double letters.
        /// </summary>
        private const string GemAlefbet = "אבגדהוזחטיכלמנסעפצקרשת";
        private const string GemMothers = "אמש";
        private const string GemDoubles = "בגדכפרת";

        /// <summary>
        /// WPF reads a comma list as a font fallback chain; PynSymFont puts the symbol face first
        /// so planet glyphs come from it, while PynFont is the default face of PynText, PynRich and
        /// PynWidth.
        /// </summary>
        private const string PynFont = "Cambria, Segoe UI Symbol";
        private const string PynSymFont = "Segoe UI Symbol, Cambria";

        // The relation of two numbers, read from both looks:
        public static string AnkaRelation(int a, int b, Func<int, int, string> look)
        {
            // Equal numbers return at once, so look is never called with a number against itself.
            if (a == b) return AnkaSame;
            var ab = look(a, b);
            var ba = look(b, a);
            // Enmity in either direction wins over everything: look(1,2) = "friend" with look(2,1)
            // = "enemy" gives enmity, not one-sided.
            if (ab == "enemy" || ba == "enemy") return AnkaEnmity;
            if (ab == "friend" && ba == "friend") return AnkaFriendship;
            // One friendly direction gives one-sided; two neutral looks, or any answer other than
            // "friend" or "enemy", give neutral.
            return ab == "friend" || ba == "friend" ? AnkaOneSided : AnkaNeutral;
        }

        /// <summary>
        /// The wheel of the nine numbers and their grahas, with the friendly and
        /// hostile pairs; the mulank, bhagyank and namank are marked.
        /// </summary>
        public static FrameworkElement AnkaWheel(int mul, int bhag, int nam)
        {
            Canvas ink;
            // The sheet is what the method returns; every shape below goes on ink, whose centre
            // (350, 350) is the middle of all the rings and nodes.
            var sheet = GemSheet(34, 10, 632, 670, out ink);
            // One dash pattern is shared by every enemy chord and by the legend sample, so the
            // legend matches the chords.
            var chords = new DoubleCollection { 5, 4 };
            GemText(ink, 350, 30, GemCaps("Anka Jyotish · nine numbers and nine grahas"), 14, Rose);

            GemCircle(ink, 350, 350, 300, Colors.Transparent, GemA(192, Ink), 1.2);
            GemCircle(ink, 350, 350, 294, Colors.Transparent, Gold, 0.6);
            GemCircle(ink, 350, 350, 232, Colors.Transparent, Hair, 0.8);
            GemCircle(ink, 350, 350, 150, Colors.Transparent, Hair, 0.8);

            // True only when both ends are among the three chart numbers: with mulank 1, bhagyank
            // 3 and namank 5, the 1–3 friendship is drawn bold but 3–7 is not. Pairs never repeat
            // a number, so if all three numbers are equal no chord is bold.
            Func<int, int, bool> chosen = (a, b) =>
                (a == mul || a == bhag || a == nam) && (b == mul || b == bhag || b == nam);
            // Friendships are drawn first, then enmities, and both before the centre disc and the
            // nodes, so the discs paint over the chord ends.
            for (int k = 0; k < AnkaFriendPairs.GetLength(0); k++)
            {
                var k1 = AnkaFriendPairs[k, 0];
                var k2 = AnkaFriendPairs[k, 1];
                var isChosen = chosen(k1, k2);
                GemLine(ink, AnkaX[k1], AnkaY[k1], AnkaX[k2], AnkaY[k2],
                        isChosen ? Gold : GemA(176, Gold), isChosen ? 2.4 : 1.1);
            }
            for (int k = 0; k < AnkaEnemyPairs.GetLength(0); k++)
            {
                var k1 = AnkaEnemyPairs[k, 0];
                var k2 = AnkaEnemyPairs[k, 1];
                var isChosen = chosen(k1, k2);
                GemLine(ink, AnkaX[k1], AnkaY[k1], AnkaX[k2], AnkaY[k2],
                        isChosen ? Rose : GemA(192, Rose), isChosen ? 2 : 0.9, chords);
            }

            // Drawn after the chords, the centre disc covers any chord that crosses the middle.
            GemCircle(ink, 350, 350, 62, GemPlate, GemA(192, Ink), 0.9);
            GemText(ink, 350, 340, "anka", 17, Rose);
            GemText(ink, 350, 363, "number — graha", 13.5, Ink);
            GemText(ink, 350, 382, "1 … 9", 12, Dim);

            // Tables are indexed from 1; slot 0 of the position and name tables is never drawn.
            for (int k = 1; k <= 9; k++)
            {
                var isChosen = k == mul || k == bhag || k == nam;
                var node = GemCircle(ink, AnkaX[k], AnkaY[k], 34, isChosen ? GemHot : GemPaper,
                    isChosen ? Gold : GemA(208, Ink), isChosen ? 2 : 1.2);
                // Only the chart's numbers glow, and their ring is thicker and gold.
                if (isChosen) node.Effect = GemGlow(Gold, 18, 0.85);

                GemText(ink, AnkaX[k], AnkaY[k] - 4, k.ToString(), 27, isChosen ? Gold : Rose);
                GemText(ink, AnkaX[k], AnkaY[k] + 22, AnkaSym[k], 17, Gold, 0, GemSymbol);
                GemText(ink, AnkaLX[k], AnkaLY[k], AnkaGraha[k], 15, isChosen ? Gold : Ink);
                GemText(ink, AnkaLX[k], AnkaLY[k] + 16, AnkaSanskrit[k], 12, Dim);

                if (isChosen)
                {
                    // Which of mulank, bhagyank and namank this number is.
                    var name = new List<string>();
                    // A number can hold more than one role: with mulank and bhagyank both 5, the
                    // label reads "mulank · bhagyank".
                    if (k == mul) name.Add("mulank");
                    if (k == bhag) name.Add("bhagyank");
                    if (k == nam) name.Add("namank");
                    // Role labels shift outward by side: a label column left of 340 moves 16 left,
                    // right of 360 moves 12 right, and one near the vertical axis stays centred.
                    double nudge = AnkaLX[k] < 340 ? -16 : AnkaLX[k] > 360 ? 12 : 0;
                    GemText(ink, AnkaLX[k] + nudge, AnkaLY[k] + 32, string.Join(" · ", name), 12, Gold);
                }
            }

            // The legend runs along the bottom edge of the sheet, at y 670.
            GemLine(ink, 40, 670, 80, 670, Gold, 1.1);
            GemText(ink, 86, 674, "mutual friendship", 13, Ink, -1);
            GemLine(ink, 226, 670, 266, 670, Rose, 0.9, chords);
            GemText(ink, 272, 674, "mutual enmity", 13, Ink, -1);
            GemText(ink, 662, 674, "four — Rahu, seven — Ketu", 12.5, Dim, 1);
            return sheet;
        }

        /// <summary>
        /// The friendship table of the nine numbers: one row per looking number,
        /// a filled dot for a friend, a cross for an enemy and a ring for a neutral
        /// look. The cells between mulank and bhagyank or namank are framed.
        /// </summary>
        public static FrameworkElement AnkaFriendSheet(int mul, int bhag, int nam, Func<int, int, string> look)
        {
            Canvas ink;
            var sheet = GemSheet(12, 12, 700, 494, out ink);
            GemText(ink, 360, 32, GemCaps("The friendship sheet of numbers"), 14, Rose);
            // The rows look at the columns.
            GemText(ink, 180, 80, "who looks ↓  at whom →", 12, Dim, 1);
            for (int k = 1; k <= 9; k++)
            {
                // Column centres are 214 + 48·(k − 1), the same as the cell centres 190 + 48·(c −
                // 1) + 24 below, so column 9 sits at 598.
                var cx = 214 + 48.0 * (k - 1);
                var isChosen = k == bhag || k == nam || k == mul;
                GemText(ink, cx, 80, k.ToString(), 14, isChosen ? Gold : Ink);
                GemText(ink, cx, 63, AnkaSym[k], 13, Gold, 0, GemSymbol);
            }

            // Frames are collected here and added only after the grid border, so they paint over
            // the cells and the border.
            var highlights = new List<Rectangle>();
            for (int r = 1; r <= 9; r++)
            {
                // Rows are 38 high from 92: row 9 starts at 396 and ends at 434, which is 92 +
                // 342, the bottom of the border drawn after the loop.
                var ry = 92 + 38.0 * (r - 1);
                // Only the mulank row gets the ground, while the number turns gold for any of the
                // three chart numbers.
                var isLooker = r == mul;
                var named = isLooker || r == bhag || r == nam;
                // The row of the mulank gets a gold ground under its label.
                if (isLooker) GemRect(ink, 34, ry + 2, 150, 34, GemA(34, Gold), Colors.Transparent, 0, null, 5);
                GemText(ink, 130, ry + 24, r.ToString(), 15, named ? Gold : Ink);
                GemText(ink, 160, ry + 24, AnkaSym[r], 15, Gold, 0, GemSymbol);
                GemText(ink, 72, ry + 23, AnkaGraha[r], 12.5, isLooker ? Gold : Dim);
                for (int c = 1; c <= 9; c++)
                {
                    var cx = 190 + 48.0 * (c - 1);
                    var mx = cx + 24;
                    var my = ry + 19;
                    // The diagonal never calls look; it shows the number itself on a stronger gold
                    // cell.
                    var rel = r == c ? AnkaSame : look(r, c);
                    // Cell grounds: the diagonal is strongest, a friendly look is a faint ink, and
                    // enemy or neutral looks are fainter still.
                    var cell = r == c ? GemA(64, Gold) : rel == "friend" ? GemA(34, Ink) : GemA(12, Ink);
                    GemRect(ink, cx, ry, 48, 38, cell, Hair, 0.8);

                    // The marker follows the look: a filled dot of radius 8 for a friend, a cross
                    // with arms 7 out from the centre for an enemy, and a ring of radius 7 for
                    // anything else.
                    if (r == c) GemText(ink, mx, ry + 24, r.ToString(), 14, named ? Gold : Ink);
                    else if (rel == "friend") GemCircle(ink, mx, my, 8, Gold, Colors.Transparent, 0);
                    else if (rel == "enemy")
                        GemPath(ink, "M" + GemF(mx - 7) + "," + GemF(my - 7) + " L" + GemF(mx + 7) + "," + GemF(my + 7) +
                                     " M" + GemF(mx + 7) + "," + GemF(my - 7) + " L" + GemF(mx - 7) + "," + GemF(my + 7), Rose, 2);
                    else GemCircle(ink, mx, my, 7, Colors.Transparent, Dim, 1);

                    // Framed cells are the mulank row at the bhagyank and namank columns, and
                    // those two rows at the mulank column. With 1, 3, 5 that is (1,3), (1,5),
                    // (3,1) and (5,1). If the bhagyank equals the namank, the same two cells are
                    // found twice and get two frames each.
                    if (r != c && ((r == mul && (c == bhag || c == nam)) || (c == mul && (r == bhag || r == nam))))
                    {
                        // The frame sits 2 inside its 48 × 38 cell, so it measures 44 × 34, and it
                        // is built here rather than drawn so that it can be added last.
                        var frame = new Rectangle { Width = 44, Height = 34, Stroke = GemBrush(Gold), StrokeThickness = 2, RadiusX = 3, RadiusY = 3 };
                        Canvas.SetLeft(frame, cx + 2);
                        Canvas.SetTop(frame, ry + 2);
                        highlights.Add(frame);
                    }
                }
            }

            GemRect(ink, 190, 92, 432, 342, Colors.Transparent, GemA(192, Ink), 1.2);
            foreach (var h in highlights) ink.Children.Add(h);

            GemCircle(ink, 190, 458, 7, Gold, Colors.Transparent, 0);
            GemText(ink, 202, 463, "friend", 13, Ink, -1);
            GemCircle(ink, 262, 458, 6, Colors.Transparent, Dim, 1);
            GemText(ink, 274, 463, AnkaNeutral, 13, Ink, -1);
            GemPath(ink, "M346,452 L358,464 M358,452 L346,464", Rose, 2);
            GemText(ink, 366, 463, "enemy", 13, Ink, -1);
            GemText(ink, 700, 463, "friendship is not always mutual: read by rows", 12, Dim, 1);
            var note = "framed: how mulank " + mul + " looks at bhagyank " + bhag + " and namank " + nam + ", and how they look back at it";
            // Only when all three numbers are equal is there nothing framed, so only then is the
            // note replaced.
            if (bhag == mul && nam == mul) note = "mulank, bhagyank and namank are one number, " + mul;
            GemText(ink, 360, 488, note, 12.5, Gold);
            return sheet;
        }

        /// <summary>
        /// The Chaldean table of letters, one column per value from one to eight;
        /// the letters the name carries and the values they give are marked.
        /// </summary>
        public static FrameworkElement AnkaChaldeanTable(string nameLetters, Func<char, int> value)
        {
            Canvas ink;
            var sheet = GemSheet(34, 14, 652, 302, out ink);
            // Row v holds the letters worth v + 1; there are eight rows, because no letter is
            // worth nine.
            var rows = new[] { "AIJQY", "BKR", "CGLS", "DMT", "EHNX", "UVW", "OZ", "FP" };
            // Sized 10 so that values 1–9 index it directly; a null nameLetters runs the loop zero
            // times.
            var tally = new int[10];
            var hot = new HashSet<char>();
            for (int k = 0; k < (nameLetters == null ? 0 : nameLetters.Length); k++)
            {
                var c = nameLetters[k];
                var v = value(c);
                // Values outside 1–9 are ignored and the letter is not marked. A letter repeated
                // in the name raises the count each time but is held once in hot. Marking compares
                // with the upper-case letters of rows.
                if (v >= 1 && v <= 9) { tally[v]++; hot.Add(c); }
            }
            GemText(ink, 360, 36, GemCaps("The Chaldean table of letters"), 14, Rose);

            for (int v = 0; v < 8; v++)
            {
                // Columns are 70 wide from x 50, so column 8 ends at 610, where the fixed box for
                // nine begins.
                var lx = 50 + 70.0 * v;
                var cx = lx + 35;
                var on = tally[v + 1] > 0;
                GemRect(ink, lx, 56, 70, 40, on ? GemHot : GemPlate, GemA(192, Ink), 0.9);
                var num = GemText(ink, cx, 84, (v + 1).ToString(), 23, on ? Gold : Rose);
                // Only the columns 1–8 read the tally, and a lit column's number glows.
                if (on && num != null) num.Effect = GemGlow(Gold, 12, 0.85);
                GemText(ink, cx, 117, AnkaSym[v + 1], 16, Gold, 0, GemSymbol);

                GemRect(ink, lx, 96, 70, 170, Colors.Transparent, GemA(192, Ink), 0.9);
                // Letters sit 24 apart from a baseline of 146; a marked letter's ground starts 18
                // above its baseline, at 128 + 24·c.
                for (int c = 0; c < rows[v].Length; c++)
                {
                    var letter = rows[v][c];
                    var isHot = hot.Contains(letter);
                    if (isHot)
                        GemRect(ink, cx - 15, 128 + 24 * c, 30, 24, GemA(48, Gold), Colors.Transparent, 0, null, 4);
                    GemText(ink, cx, 146 + 24 * c, letter.ToString(), 20, isHot ? Gold : Ink);
                }
                if (on) GemText(ink, cx, 259, "× " + tally[v + 1], 13, Gold);
            }

            // The ninth column is drawn dashed and fixed and does not depend on the name.
            GemRect(ink, 610, 56, 55, 210, GemA(34, Ink), Hair, 0.9, new DoubleCollection { 4, 3 });
            GemText(ink, 637.5, 84, "9", 23, Dim);
            GemText(ink, 637.5, 117, "♂", 16, Dim, 0, GemSymbol);
            GemText(ink, 637.5, 170, "given to", 11.5, Dim);
            GemText(ink, 637.5, 185, "no letter", 11.5, Dim);
            GemText(ink, 360, 298, "nine is sacred and is left to the sum: letters get numbers from one to eight by sound,", 12, Dim);
            GemText(ink, 360, 314, "not by the order of the alphabet", 12, Dim);
            return sheet;
        }

        /// <summary>
        /// The sheet of mulank, bhagyank and namank: the three numbers, the
        /// relations between them, and the caller's lines of text below.
        /// </summary>
        public static FrameworkElement AnkaThreeNumbers(
            string title,
            int mul, int bhag, int nam,
            string mulTrace, string bhagTrace, string namTrace,
            string arcText,
            IList<string> lines,
            Func<int, int, string> look)
        {
            // Height grows by 24 per line after the first: the first line's baseline is at 352,
            // and 16 is left below the last. Three lines give 352 + 48 + 16 = 416; no lines give
            // 368.
            int n = lines == null ? 0 : lines.Count;
            double height = 352 + 24.0 * Math.Max(0, n - 1) + 16;
            Canvas ink;
            var sheet = GemSheet(14, 14, 692, height - 14, out ink);
            GemText(ink, 360, 36, GemCaps(title), 13, Rose);

            // Each relation is tested in both directions, so the order of each pair of arguments
            // does not change the result.
            var relMB = AnkaRelation(mul, bhag, look);
            var relBN = AnkaRelation(bhag, nam, look);
            var relMN = AnkaRelation(mul, nam, look);
            // The mulank is always gold; the bhagyank turns rose only on enmity with the mulank;
            // the namank turns rose on enmity with either of the others.
            var tone = new[]
            {
                Gold,
                relMB == AnkaEnmity ? Rose : Gold,
                relMN == AnkaEnmity || relBN == AnkaEnmity ? Rose : Gold,
            };

            // Links join the edges of circles of radius 78 at x 150, 360 and 570: 150 + 78 = 228
            // to 360 − 78 = 282, and 438 to 492. They are drawn before the circles.
            AnkaLink(ink, 228, 282, 160, relMB);
            AnkaLink(ink, 438, 492, 160, relBN);
            AnkaBig(ink, 150, "mulank", mul, mulTrace, tone[0]);
            AnkaBig(ink, 360, "bhagyank", bhag, bhagTrace, tone[1]);
            AnkaBig(ink, 570, "namank", nam, namTrace, tone[2]);

            // The arc colour follows the same rule as AnkaLink: rose for enmity, gold for same or
            // friendship, and dim for one-sided or neutral.
            var arc = relMN == AnkaEnmity ? Rose : relMN == AnkaSame || relMN == AnkaFriendship ? Gold : Dim;
            // A quadratic curve from the mulank to the namank that bends down below the two links.
            GemPath(ink, "M150,280 Q360,338 570,280", arc, 1.2, new DoubleCollection { 6, 4 });
            GemText(ink, 360, 298, arcText, 12.5, arc);

            for (int k = 0; k < n; k++)
                GemText(ink, 360, 352 + 24.0 * k, lines[k], 14, k == 0 ? Dim : Ink);
            return sheet;
        }

        private static void AnkaBig(Canvas ink, double cx, string label, int n, string trace, Color tone)
        {
            // The glow is set on the outer circle that GemCircle returns, in the same tone as its
            // rim.
            GemCircle(ink, cx, 160, 78, GemPlate, tone, 1.8).Effect = GemGlow(tone, 16, 0.6);
            GemCircle(ink, cx, 160, 70, Colors.Transparent, Hair, 0.7);
            GemText(ink, cx, 118, label, 14, Dim);
            GemText(ink, cx, 175, n.ToString(), 46, Ink);
            // n indexes AnkaSym, so it must lie in 0–9.
            GemText(ink, cx, 208, AnkaSym[n], 23, tone, 0, GemSymbol);
            GemText(ink, cx, 262, trace, 15, Ink);
        }

        private static void AnkaLink(Canvas ink, double x1, double x2, double y, string rel)
        {
            Color tone; DoubleCollection dash = null;
            double w = 2;
            // Enmity gets a dash of 3 and a gap of 2; same and friendship get solid gold of width
            // 2; anything else gets a dim line of width 1.2.
            if (rel == AnkaEnmity) { tone = Rose; dash = new DoubleCollection { 3, 2 }; }
            else if (rel == AnkaSame || rel == AnkaFriendship) tone = Gold;
            else { tone = Dim; w = 1.2; }
            GemLine(ink, x1, y, x2, y, tone, w, dash);
            // The relation string is printed 10 above the middle of the link.
            GemText(ink, (x1 + x2) / 2, y - 10, rel, 12, tone);
        }

        /// <summary>
        /// The Chaldean table of letters and compound numbers: one column per
        /// number from one to nine, its letters above and the compounds 10–52 that
        /// reduce to it below; the letters in <paramref name="hot"/> are marked.
        /// </summary>
        public static FrameworkElement ChdLetterTable(ISet<char> hot, int nameN, int birthN,
                                                     int compound = 0, int dayCompound = 0)
        {
            var root = New(740, 424);
            PynRect(root, 6, 6, 728, 412, null, Hair);
            PynText(root, 370, 34, "THE CHALDEAN TABLE: LETTERS AND COMPOUND NUMBERS", 17, Gold, 'm', false, false, 0);

            // Gold with alpha 176, shared by the borders of both cell blocks.
            var accent = Color.FromArgb(176, Gold.R, Gold.G, Gold.B);
            for (int n = 0; n < 9; n++)
            {
                int value = n + 1;
                // Columns are 74 wide from 34: column 9 spans 626–700, and its centre 663 is where
                // the "given to no letter" text sits.
                double x = 34 + 74 * n;
                double cx = x + 37;
                bool isNameNum = value == nameN;
                bool isBirthNum = value == birthN;

                // Both chart numbers light the head, but only the name number gets the thicker
                // stroke and the glow.
                var head = PynRect(root, x, 54, 74, 34, isNameNum || isBirthNum ? PynHot : PynDeep,
                               isNameNum || isBirthNum ? Gold : PynInkLine, isNameNum ? 2 : 1);
                if (isNameNum) PynGlow(head, Gold, 14, 0.8);

                PynText(root, cx, 77, value.ToString(), 19, isNameNum || isBirthNum ? Gold : Rose, 'm', false, true);
                PynText(root, cx, 110, ChdGlyph[value], 16, Gold, 'm', false, false, 0, PynSymFont);
                PynText(root, cx, 124, ChdPlanet[value], 9.5, isNameNum || isBirthNum ? Gold : Dim);

                PynRect(root, x, 132, 74, 120, null, accent, 0.8);
                // Value 9 has no letter row, so the loop draws nothing in its upper cell.
                string row = value <= 8 ? Letters.ChaldeanRow(value) : "";
                for (int k = 0; k < row.Length; k++)
                    ChdLetter(root, cx, 154 + 23 * k, row[k], 18, hot);

                PynRect(root, x, 258, 74, 120, null, accent, 0.8);
                int cell = 0;
                for (int c = 10; c <= 52; c++)
                {
                    // (c − 1) % 9 + 1 is the digit root: 37 gives 36 % 9 + 1 = 1. Columns 1–7 get
                    // five compounds (column 7: 16, 25, 34, 43, 52), columns 8 and 9 get four, so
                    // the fifth baseline, 366, stays inside the box from 258 to 378.
                    if ((c - 1) % 9 + 1 != value) continue;
                    // The compound and the day's compound are both bold gold, but only the
                    // compound glows.
                    bool isT = c == compound || c == dayCompound;
                    var cn = PynText(root, cx, 278 + 22 * cell, c.ToString(), 16,
                                     isT ? Gold : Ink, 'm', false, isT);
                    if (c == compound && cn != null) PynGlow(cn, Gold, 10, 0.9);
                    cell++;
                }
            }

            PynText(root, 663, 184, "given", 10, Rose, 'm', true);
            PynText(root, 663, 198, "to no", 10, Rose, 'm', true);
            PynText(root, 663, 212, "letter", 10, Rose, 'm', true);
            PynText(root, 34, 406, "upper cells — Cheiro’s letters; lower cells — the compound numbers 10–52 that reduce to the column’s number",
                    11, Dim, 's', true);
            return root;
        }

        /// <summary>One Chaldean letter, marked when the name carries it.</summary>
        private static void ChdLetter(Canvas c, double x, double y, char ch, double size, ISet<char> hot)
        {
            // A null set marks no letter.
            bool isHot = hot != null && hot.Contains(ch);
            PynText(c, x, y, ch.ToString(), size, isHot ? Gold : Ink, 'm', false, isHot);
        }

        /// <summary>
        /// The Chaldean circle of the nine planets, with the chords 1–4, 2–7 and
        /// 4–8, the triangle 3–6–9, Mercury's rays, and the chord between the
        /// numbers of name and birth.
        /// </summary>
        public static FrameworkElement ChdPlanetWheel(int nameN, int birthN, string person)
        {
            var root = New(680, 702);
            PynRect(root, 6, 6, 668, 668, null, Hair);
            PynText(root, 340, 36, "THE CHALDEAN CIRCLE OF PLANETS", 18, Gold, 'm', false, false, 2);

            double cx = 340, cy = 350;
            var node = new Point[10];
            // node is indexed 1–9 and slot 0 stays unset, so nameN and birthN must not exceed 9.
            for (int n = 1; n <= 9; n++) node[n] = OnCircle(cx, cy, 178, n - 1, 9, -90);

            // The layer under the nodes and the centre.
            var ground = Enumerable.Range(1, 9).Select(n => Tuple.Create(node[n], 30.0)).ToList();
            ground.Add(Tuple.Create(new Point(cx, cy), 46.0));
            var under = PynUnder(root, ground);

            // With thickness 6, PynDash gives a dash of 1.2 and a gap of 4.8 pixels, for a ticked
            // outer ring.
            PynCircle(under, cx, cy, 294, null, Gold, 6, PynDash(6, 1.2, 4.8));
            PynCircle(under, cx, cy, 286, null, Gold, 0.8);
            PynCircle(under, cx, cy, 178, null, PynInkLine, 1.3);

            // The triangle of the row of Jupiter: 3, 6, 9.
            PynPoly(under, new[] { node[3], node[6], node[9] }, A(22, Ink), Gold, 1.1, true);
            // Mercury's fine rays to the others.
            for (int n = 1; n <= 9; n++)
                if (n != 5) PynLine(under, node[5].X, node[5].Y, node[n].X, node[n].Y, Hair, 0.5);
            // The red chords 1–4 and 2–7 and the black chord 4–8.
            PynLine(under, node[1].X, node[1].Y, node[4].X, node[4].Y, Rose, 1.4);
            PynLine(under, node[2].X, node[2].Y, node[7].X, node[7].Y, Rose, 1.4);
            PynLine(under, node[4].X, node[4].Y, node[8].X, node[8].Y, PynInkLine, 1.4);

            // The chord between the numbers of name and birth.
            if (nameN >= 1 && birthN >= 1 && nameN != birthN)
                PynLine(under, node[nameN].X, node[nameN].Y, node[birthN].X, node[birthN].Y, Gold, 2, PynDash(2, 6, 4));

            for (int n = 1; n <= 9; n++)
            {
                var p = node[n];
                bool isChart = n == nameN || n == birthN;
                var disk = PynCircle(root, p.X, p.Y, 30, isChart ? PynHot : PynPaper, isChart ? Gold : PynInkLine, isChart ? 2 : 1.3);
                if (isChart) PynGlow(disk, Gold, 18, 0.8);

                PynText(root, p.X, p.Y + 9, ChdGlyph[n], 24, isChart ? Gold : Ink, 'm', false, false, 0, PynSymFont);

                // Number and planet labels lie on radius 238, outside the node ring of 178.
                var sector = OnCircle(cx, cy, 238, n - 1, 9, -90);
                PynText(root, sector.X, sector.Y - 4, n.ToString(), 22, isChart ? Gold : Rose, 'm', false, true, 0);
                PynText(root, sector.X, sector.Y + 12, ChdPlanet[n], 11.5, isChart ? Gold : Ink, 'm', true);
                // Only 4 and 7 carry the extra line for the lunar nodes.
                if (n == 4) PynText(root, sector.X, sector.Y + 26, "☊ Rahu", 11, Dim, 'm', false, false, 0, PynFont);
                if (n == 7) PynText(root, sector.X, sector.Y + 26, "☋ Ketu", 11, Dim, 'm', false, false, 0, PynFont);
            }

            PynCircle(root, cx, cy, 46, PynPaper, Gold);
            PynText(root, 340, 346, "9 — a number", 12, Dim);
            PynText(root, 340, 362, "without letters", 12, Dim);
            PynText(root, 340, 666, "red chords — the pairs 1–4 and 2–7; black — 4–8; triangle — the row of Jupiter 3–6–9; fine rays — Mercury",
                    11, Dim, 'm', true);
            PynText(root, 340, 690, person, 11.5, Gold, 'm', true);
            return root;
        }

        /// <summary>The name of compound number <paramref name="n"/>, or null outside 10–52.</summary>
        public static string ChdLadderName(int n)
        {
            // The table holds 43 names for 10–52, so n − 10 runs 0–42; "|" turns into a space, so
            // 10 gives "Wheel of Fortune".
            return n < 10 || n > 52 ? null : ChdCompName[n - 10].Replace("|", " ");
        }

        /// <summary>The same name, shortened to fit a cell.</summary>
        public static string ChdLadderShort(int n)
        {
            var s = ChdLadderName(n);
            if (s == null) return null;
            // After "The " is dropped, a name of 13 characters or fewer stays whole: 11 gives
            // "Clenched Hand" (13). A longer one keeps its first word: 16 gives "Shattered".
            if (s.StartsWith("The ")) s = s.Substring(4);
            return s.Length > 13 ? s.Split(' ')[0] : s;
        }

        /// <summary>
        /// The ladder of compound numbers 10–52, one column per number they reduce
        /// to, coloured by omen; the compound and the day's compound are marked.
        /// </summary>
        public static FrameworkElement ChdLadder(int compound, int dayCompound, int nameN, string person)
        {
            var root = New(760, 490);
            PynRect(root, 6, 6, 748, 478, null, Hair);
            PynText(root, 380, 34, "THE LADDER OF COMPOUND NUMBERS 10–52", 17, Gold, 'm', false, false, 0);
            // The column heads: the glyph and the number each column reduces to.
            for (int n = 1; n <= 9; n++)
            {
                // Heads sit at 76·n, which equals each cell's text centre 42 + 76·(n − 1) + 34.
                var ncx = 76.0 * n;
                bool isName = n == nameN;
                var gg = PynText(root, ncx, 60, ChdGlyph[n], 15, Gold, 'm', false, false, 0, PynSymFont);
                if (isName) PynGlow(gg, Gold, 10, 0.9);
                PynText(root, ncx, 74, "→ " + n, 11, isName ? Gold : Dim, 'm', false, isName);
            }
            for (int v = 10; v <= 52; v++)
            {
                // digit is the column the number reduces to, and col is its row: 10–18 fill row 0
                // and 46–52 row 4. The −3·(digit − 1) raises each column 3 pixels over the one
                // before it. For 23, digit 5 and row 1 give cx 346 and y 108 + 66 − 12 = 162.
                int digit = (v - 1) % 9 + 1;
                int col = (v - 10) / 9;
                var cx = 42 + 76.0 * (digit - 1);
                var y = 108 + 66.0 * col - 3 * (digit - 1);
                var tx = cx + 34;
                // ChdOmen has 43 letters, one for each number from 10 to 52, read at the same
                // offset as the names.
                char omen = ChdOmen[v - 10];
                var tone = omen == 'G' ? Gold : omen == 'R' ? Rose : Ink;
                var wash = omen == 'G' ? A(38, Gold) : omen == 'R' ? A(34, Rose) : PynPaper;
                bool isCompound = v == compound, isDay = v == dayCompound;
                // The compound gets a strong gold ground and a 2.2 stroke. The day's compound gets
                // a gold 1.6 dashed stroke, but only when it is not also the compound. Other cells
                // get their omen colour at alpha 192.
                var cell = PynRect(root, cx, y, 68, 54, isCompound ? A(85, Gold) : wash,
                               isCompound || isDay ? Gold : Color.FromArgb(192, tone.R, tone.G, tone.B),
                               isCompound ? 2.2 : isDay ? 1.6 : 1, isDay && !isCompound ? PynDash(1.6, 4, 3) : null);
                if (isCompound) PynGlow(cell, Gold, 16, 0.85);

                var parts = ChdCompName[v - 10].Split('|');
                PynText(root, tx, y + 23, v.ToString(), 19,
                        isCompound ? Gold : tone, 'm', false, true);
                // A name with "|" takes two small lines; a one-word name takes one line set a
                // little lower.
                if (parts.Length > 1)
                {
                    PynText(root, tx, y + 37, parts[0], 8.5, Ink);
                    PynText(root, tx, y + 47, parts[1], 8.5, Ink);
                }
                else PynText(root, tx, y + 40, parts[0], 8.5, Ink);
            }

            // Legend swatches use the same grounds as the cells: gold, rose and plain paper.
            PynRect(root, 120, 430, 14, 12, A(38, Gold), Gold, 1);
            PynText(root, 140, 440, "good omen", 11, Ink, 's');
            PynRect(root, 290, 430, 14, 12, A(34, Rose), Rose, 1);
            PynText(root, 310, 440, "warning", 11, Ink, 's');
            PynRect(root, 460, 430, 14, 12, PynPaper, PynInkLine);
            PynText(root, 480, 440, "by wit and choice", 11, Ink, 's');
            PynText(root, 380, 470, person, 11.5, Gold, 'm', true);
            return root;
        }

        // ---------- Tables ----------

        // The grahas of the numbers as AnkaJyotish names and signs them, with their Sanskrit names.
        static string[] AnkaGraha => Systems.AnkaJyotish.Graha;
        static string[] AnkaSym => Systems.AnkaJyotish.Sym;
        static readonly string[] AnkaSanskrit = { "", "Surya", "Chandra", "Guru", "Rahu", "Budha", "Shukra", "Ketu", "Shani", "Mangala" };

        // The mutual friendships and the mutual enmities of AnkaJyotish.Friends and AnkaJyotish.Enemies.
        static readonly int[,] AnkaFriendPairs = { { 1, 2 }, { 1, 3 }, { 1, 9 }, { 3, 7 }, { 3, 9 }, { 4, 5 }, { 4, 6 }, { 4, 8 }, { 5, 6 }, { 6, 7 }, { 6, 8 }, { 7, 9 } };
        /// <summary>
        /// Each pair is listed once with the smaller number first; the drawing does not depend on
        /// the order.
        /// </summary>
        static readonly int[,] AnkaEnemyPairs = { { 1, 4 }, { 1, 6 }, { 1, 7 }, { 1, 8 }, { 2, 4 }, { 2, 7 }, { 4, 9 } };

        // The wheel: the nodes 1-9 clockwise from the top on radius 191 about (350, 350), between the
        // guide circles 150 and 232; the labels of each node outside it, on radius 263.
        static double[] AnkaX => AnkaAt(191, true);
        static double[] AnkaY => AnkaAt(191, false);
        static double[] AnkaLX => AnkaAt(263, true);
        /// <summary>
        /// The label rows are raised 10 pixels above the point on the circle.
        /// </summary>
        static double[] AnkaLY => AnkaAt(263, false, -10);
        static double[] AnkaAt(double r, bool x, double dy = 0) =>
            Enumerable.Range(0, 10).Select(k => OnCircle(350, 350, r, k - 1, 9)).Select(p => x ? p.X : p.Y + dy).ToArray();

        // The planets of the Chaldean numbers: Chaldean.PlanetShort signs them.
        static string[] ChdGlyph => Systems.Chaldean.PlanetShort;
        /// <summary>
        /// Slot 0 is empty so that planets are indexed by their number 1–9.
        /// </summary>
        static readonly string[] ChdPlanet = { "", "Sun", "Moon", "Jupiter", "Uranus", "Mercury", "Venus", "Neptune", "Saturn", "Mars" };

        // Cheiro's names of the compound numbers 10-52, as book 2 titles them; "|" breaks a name in a cell of the ladder.
        static readonly string[] ChdCompName =
        {
            "Wheel of|Fortune", "The Clenched|Hand", "The|Sacrifice", "Regeneration", "Movement", "The|Magician",
            "The Shattered|Citadel", "The Star|of the Magi", "Materialism", "The Prince|of Heaven", "The|Awakening",
            "The Crown|of the Magi", "A Good Man|Blinded", "The Royal Star|of the Lion", "Love, Money|and Creativity",
            "Strength Through|Experience", "The Warning of|Partnerships", "The|Sceptre", "Contradictions",
            "Uncertainties", "Thoughtful|Deduction", "The|Hermit", "Communication", "The Favour|of the Great",
            "Strength|Through Trial", "The Ruin|of Partners", "The Rule of|Intellect", "Love and|Friendship",
            "Treachery", "Mental|Superiority", "Isolation", "Self-Reliance", "The Patron's|Favour", "Revolution",
            "Peril in|Combination", "Authority", "Fortunate|Unions", "Deception", "Retrospection", "Solitude",
            "Eloquence", "The|Warrior", "Upheaval"
        };

        // ---------- Drawing helpers: sheets drawn with a baseline and an anchor 's', 'm' or 'e' ----------

        static int PynAnchor(char a) => a == 's' ? 0 : a == 'e' ? 2 : 1;

        /// <summary>
        /// A new brush is built on every read of these two.
        /// </summary>
        internal static Brush PynPaper => B(GemPaper);
        internal static Brush PynHot => B(GemHot);
        internal static Brush PynDeep => PcDeep;
        internal static Color PynInkLine => SheetLineInk;

        /// <summary>A word with its first letter capital, the rest small.</summary>
        public static string PynCap(string w) => string.IsNullOrEmpty(w) ? w : char.ToUpperInvariant(w[0]) + w.Substring(1).ToLowerInvariant();

        /// <summary>A text on a baseline; hot — semibold; ls above zero spaces the letters.</summary>
        internal static TextBlock PynText(Canvas c, double x, double y, string s, double size, Color col, char anchor = 'm',
            bool italic = false, bool hot = false, double ls = 0, string face = PynFont) =>
            PcText(c, x, y, ls > 0 ? PcSpaced(s, false) : s, size, col, PynAnchor(anchor), italic, new FontFamily(face), hot);

        /// <summary>Coloured pieces of text side by side on one baseline.</summary>
        internal static TextBlock PynRich(Canvas c, double x, double y, Tuple<string, Color>[] runs, double size, char anchor = 'm',
            bool italic = false, bool hot = false)
        {
            // Every run carries its own Foreground brush, so colours can change in the middle of a
            // line.
            var tb = PcBlock(size, italic, new FontFamily(PynFont), hot);
            foreach (var r in runs) tb.Inlines.Add(new System.Windows.Documents.Run(r.Item1) { Foreground = B(r.Item2) });
            PcPlace(c, tb, x, y, PynAnchor(anchor));
            return tb;
        }

        /// <summary>A line of text whose numbers found in <paramref name="marked"/> stand out in <paramref name="mark"/>.</summary>
        internal static TextBlock PynMarked(Canvas c, double x, double y, string s, double size, Color ink, Color mark, int[] marked, char anchor = 'm') =>
            PynRich(c, x, y, System.Text.RegularExpressions.Regex.Split(s ?? "", @"(\d+)")
                .Select(t => PcR(t, t.Length > 0 && char.IsDigit(t[0]) && marked.Contains(int.Parse(t)) ? mark : ink)).ToArray(), size, anchor);

        /// <summary>
        /// The block is measured with no size limit and never added to a canvas, so its width can
        /// be read before anything is placed.
        /// </summary>
        internal static double PynWidth(string s, double size)
        {
            var tb = PcBlock(size, false, new FontFamily(PynFont), false);
            tb.Text = s ?? "";
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return tb.DesiredSize.Width;
        }

        internal static Rectangle PynRect(Canvas c, double x, double y, double w, double h, Brush fill, Color? stroke,
            double thick = 1, DoubleCollection dash = null)
        {
            // A null stroke becomes transparent with zero thickness; a dash is applied only when
            // one is given.
            var r = PcRect(c, x, y, w, h, fill, stroke ?? Colors.Transparent, stroke == null ? 0 : thick);
            if (dash != null) r.StrokeDashArray = dash;
            return r;
        }

        /// <summary>
        /// Same stroke rule as PynRect: with no stroke colour the thickness is forced to 0.
        /// </summary>
        internal static Ellipse PynCircle(Canvas c, double cx, double cy, double r, Brush fill, Color? stroke = null,
            double thick = 1, DoubleCollection dash = null) =>
            PcCircle(c, cx, cy, r, fill, stroke ?? Colors.Transparent, stroke == null ? 0 : thick, dash);

        internal static Line PynLine(Canvas c, double x1, double y1, double x2, double y2, Color col, double thick,
            DoubleCollection dash = null) => PcLine(c, x1, y1, x2, y2, col, thick, dash);

        /// <summary>A dash of <paramref name="on"/> and a gap of <paramref name="off"/> pixels for a stroke of the given thickness.</summary>
        internal static DoubleCollection PynDash(double thick, double on, double off) => PcDash(on / thick, off / thick);

        internal static void PynGlow(UIElement e, Color c, double blur, double op) { e.Effect = PcGlow(c, blur, op); }

        internal static Shape PynPoly(Canvas c, Point[] pts, Brush fill, Color? stroke = null, double thick = 1, bool close = true)
        {
            // close picks a Polygon; otherwise a Polyline is built and left open. Either way the
            // joins are rounded.
            Shape p = close ? new Polygon { Points = new PointCollection(pts) } : (Shape)new Polyline { Points = new PointCollection(pts) };
            p.Fill = fill;
            p.Stroke = stroke == null ? null : B(stroke.Value);
            p.StrokeThickness = thick;
            p.StrokeLineJoin = PenLineJoin.Round;
            c.Children.Add(p);
            return p;
        }

        internal static Path PynPath(Canvas c, Geometry g, Brush fill, Color? stroke, double thick)
        {
            // A null stroke leaves Stroke null, so only the fill shows.
            var p = new Path { Data = g, Fill = fill, Stroke = stroke == null ? null : B(stroke.Value), StrokeThickness = thick };
            c.Children.Add(p);
            return p;
        }

        /// <summary>A line from (x1, y1) with an arrowhead at (x2, y2).</summary>
        internal static Path PynArrow(Canvas c, double x1, double y1, double x2, double y2, Color col, double thick = 1)
        {
            // The head size grows with thickness: the base of the head is 4 + 3·thick behind the
            // tip, and its half-width is 2 + 1.5·thick. thick 1 gives 7 and 3.5.
            var u = new Vector(x2 - x1, y2 - y1);
            u.Normalize();
            var n = new Vector(-u.Y, u.X) * (2 + 1.5 * thick);
            Point tip = new Point(x2, y2), b = tip - u * (4 + 3 * thick), l = b + n, r = b - n;
            // The shaft stops at the base of the head, and the head is a closed triangle from tip
            // to l to r, filled in the line colour.
            return PcPath(c, "M" + PcF(x1) + "," + PcF(y1) + " L" + PcF(b.X) + "," + PcF(b.Y) + " M" + PcF(x2) + "," + PcF(y2) +
                " L" + PcF(l.X) + "," + PcF(l.Y) + " L" + PcF(r.X) + "," + PcF(r.Y) + " Z", B(col), col, thick);
        }

        /// <summary>A layer added to <paramref name="root"/> for what lies under the given discs (centre, radius):
        /// it shows nowhere inside them.</summary>
        internal static Canvas PynUnder(Canvas root, IEnumerable<Tuple<Point, double>> discs)
        {
            // The clip starts as the whole root rectangle, and each disc is cut out of it with
            // Exclude.
            Geometry clip = new RectangleGeometry(new Rect(0, 0, root.Width, root.Height));
            foreach (var d in discs)
                clip = Geometry.Combine(clip, new EllipseGeometry(d.Item1, d.Item2, d.Item2), GeometryCombineMode.Exclude, null);
            // The layer has the size of root and takes no hit testing, so it never catches the
            // mouse for the shapes above it.
            var layer = new Canvas { Width = root.Width, Height = root.Height, Clip = clip, IsHitTestVisible = false };
            root.Children.Add(layer);
            return layer;
        }
    }
}
