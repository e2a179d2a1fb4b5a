/*
 * Builds WPF drawings for a numerology view: gematria sheets (a circle of 231 letter pairs, the
 * three kinds of letters, the atbash, albam and avgad ciphers, and a figure of one name) and two
 * karmic-debt sheets (a wheel of the four debts and the five places where they are sought). Each
 * public method makes its sheet through GemSheet or New, draws shapes and text onto the canvas
 * with the shared Gem* and Pyn* helpers, and returns the sheet. GemValues and GemSigns are indexed
 * by position in GemAlefbet, so all three must keep the same letter order. The sets and arrays
 * passed in only decide what is lit in gold, and a null one lights nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Shp = System.Windows.Shapes;

namespace Numerograph.Controls
{
    public static partial class Schemes
    {
        // The standard value of each letter of the alefbet, as Gematria counts it, and its sign: the
        // element of a mother, the planet of a double (as GemThreeKinds pairs them), the zodiac sign of a simple.
        static int[] GemValues => Systems.Gematria.Std;
        /// <summary>
        /// Entry i belongs to the letter at position i of GemAlefbet, as GemValues does. Strings
        /// rather than chars are used because some of these symbols take two UTF-16 units.
        /// </summary>
        static readonly string[] GemSigns =
        {
            "🜁", "♄", "♃", "♂", "♈", "♉", "♊", "♋", "♌", "♍", "☉",
            "♎", "🜄", "♏", "♐", "♑", "♀", "♒", "♓", "☿", "🜂", "☽"
        };

        /// <summary>
        /// The letter is passed through GemPlain before the lookup, so any form that GemPlain maps
        /// onto an alefbet letter finds that letter's position. Anything else gives -1, which every
        /// caller checks or filters out.
        /// </summary>
        static int GemIndex(char c) => GemAlefbet.IndexOf(GemPlain(c));

        static int GemValue(char c)
        {
            var i = GemIndex(c);
            // Characters outside the alefbet count as 0, so they add nothing to a sum.
            return i < 0 ? 0 : GemValues[i];
        }

        /// <summary>
        /// A null set behaves as an empty one, so a caller can pass null to light no letter at all.
        /// </summary>
        static bool GemHas(ISet<char> set, char c) => set != null && set.Contains(GemPlain(c));

        /// <summary>
        /// Mothers are tested first and doubles second. Everything else, simples and any character
        /// found in neither list, falls through to Ink.
        /// </summary>
        static Color GemKindColor(char c)
        {
            var p = GemPlain(c);
            if (GemMothers.IndexOf(p) >= 0) return Rose;
            if (GemDoubles.IndexOf(p) >= 0) return Gold;
            return Ink;
        }

        /// <summary>The 231 gates: the twenty-two letters on a circle, every pair joined by a chord.
        /// The letters of the name are lit and, given <paramref name="namePath"/>, the path of the
        /// name is drawn through them.</summary>
        public static FrameworkElement GemGatesCircle(ISet<char> nameLetters, IList<char> namePath)
        {
            // A path needs at least two letters to make a line. With one, the path and its legend
            // line are skipped and the sheet stays 700 high; with more, 20 extra units make room
            // for the legend line at y 710–714.
            var bothWays = namePath != null && namePath.Count > 1;
            var sheet = GemSheet(22, 2, 656, bothWays ? 720 : 700, out var c);
            GemText(c, 350, 22, GemCaps("Sefer Yetzirah · circle of letters"), 14, Rose);

            const double cx = 350, cy = 350;
            GemCircle(c, cx, cy, 318, Colors.Transparent, GemA(192, Ink), 1.2);  // the edge of the circle
            GemCircle(c, cx, cy, 312, Colors.Transparent, Gold, 0.6);
            GemCircle(c, cx, cy, 272, Colors.Transparent, Hair, 0.8);         // inner guide

            var pts = new Point[22];
            // The letters sit at radius 250, inside the guide circles at 272–318 and outside the
            // centre disc of radius 58.
            for (int i = 0; i < pts.Length; i++) pts[i] = GemGatePoint(cx, cy, 250, i);

            // Every pair of the letters draws one chord: the 231 gates.
            var gates = new StreamGeometry();
            // Each pair i < j is visited once, so 22 · 21 / 2 = 231 chords are made. Each is an
            // open, unfilled figure in a single geometry, so one Path element carries every chord.
            using (var g = gates.Open())
                for (int i = 0; i < pts.Length; i++)
                    for (int j = i + 1; j < pts.Length; j++) { g.BeginFigure(pts[i], false, false); g.LineTo(pts[j], true, false); }
            // Freezing makes the finished geometry read-only before it is handed to the Path.
            gates.Freeze();
            c.Children.Add(new Shp.Path { Data = gates, Stroke = GemBrush(GemA(52, Gold)), StrokeThickness = 0.5 });

            // A triangle through the first, thirteenth and twenty-first letters.
            var t0 = pts[0]; var t12 = pts[12]; var t20 = pts[20];
            // Indices 0, 12 and 20 are the first, thirteenth and twenty-first points from
            // GemGatePoint.
            GemPath(c, $"M{GemF(t0.X)},{GemF(t0.Y)} L{GemF(t12.X)},{GemF(t12.Y)} L{GemF(t20.X)},{GemF(t20.Y)} Z", Rose, 1.3);

            if (bothWays)
            {
                var path = new System.Text.StringBuilder();
                // prev holds the last drawn index, so a letter repeated next to itself adds no
                // zero-length segment. Non-letters are skipped as well. For "אבבג" the path runs א
                // → ב → ג. A letter that comes back after another letter, as in "אבא", is joined
                // again.
                int prev = -1;
                foreach (var ch in namePath)
                {
                    int i = GemIndex(ch);
                    if (i < 0 || i == prev) continue;
                    path.Append(prev < 0 ? "M" : " L").Append(GemF(pts[i].X)).Append(',').Append(GemF(pts[i].Y));
                    prev = i;
                }
                // If none of the characters is a letter, no path is drawn.
                if (path.Length > 0) GemPath(c, path.ToString(), GemA(208, Gold), 1.5);
            }

            // The centre of the circle.
            GemCircle(c, cx, cy, 58, GemPaper, GemA(192, Ink), 0.9);
            GemText(c, cx, cy - 6, "רל״א", 28, Rose, face: GemHebrew);
            GemText(c, cx, cy + 21, "231 gates", 15, Ink);
            GemText(c, cx, cy + 39, "22 · 21 : 2", 12, Dim);

            // The letter nodes are drawn last, so they lie on top of the chords, the triangle and
            // the name path.
            for (int i = 0; i < 22; i++)
            {
                var ch = GemAlefbet[i];
                bool mother = GemMothers.IndexOf(ch) >= 0;
                bool hot = GemHas(nameLetters, ch);
                var kind = GemKindColor(ch);

                // The fill gives the lit state priority over the mother state, then the plate fill
                // for the rest. The stroke is gold when lit and otherwise the kind colour.
                var node = GemCircle(c, pts[i].X, pts[i].Y, 17, hot ? GemHot : mother ? GemPaper : GemPlate, hot ? Gold : kind, hot ? 2 : 1.3);
                if (hot) node.Effect = GemGlow(Gold, 14, 0.85);
                GemText(c, pts[i].X, pts[i].Y + 8, ch.ToString(), 23, hot ? Gold : kind, face: GemHebrew);

                // Each letter has three rings: its value outside at radius 288, the node at 250,
                // and its sign inside at 209.
                var num = GemGatePoint(cx, cy, 288, i);
                GemText(c, num.X, num.Y + 4, GemValues[i].ToString(), 14, hot ? Gold : Ink);

                var sign = GemGatePoint(cx, cy, 209, i);
                GemText(c, sign.X, sign.Y + 5, GemSigns[i], 15, hot ? Gold : Dim, face: GemSymbol);
            }

            // Legend of the kinds of letters.
            GemText(c, 30, 692, "● three mothers", 13, Rose, -1);
            GemText(c, 152, 692, "● seven doubles", 13, Gold, -1);
            GemText(c, 286, 692, "● twelve simples", 13, Ink, -1);
            GemText(c, 672, 692, "each pair of letters is one gate", 13, Dim, 1);

            if (bothWays)
            {
                GemLine(c, 30, 710, 64, 710, GemA(208, Gold), 1.5);
                var s = new System.Text.StringBuilder();
                // Unlike the drawn path, the legend spells every character of namePath, repeats
                // and non-letters included, separated by spaces.
                foreach (var ch in namePath) { if (s.Length > 0) s.Append(' '); s.Append(ch); }
                // The trailing left-to-right mark keeps the mixed Latin and Hebrew run laid out
                // left to right.
                GemText(c, 72, 714, "gates of the name: " + s + "\u200E", 13, Gold, -1);
            }
            return sheet;
        }

        /// <summary>Point on the circle for tick <paramref name="i"/> of 22, counter-clockwise from the top.</summary>
        static Point GemGatePoint(double cx, double cy, double r, int i)
        {
            // In screen coordinates y grows downward, so -90° is the top, and subtracting i ·
            // 360/22 moves counter-clockwise on screen. For i = 0 the point is (cx, cy − r); for i
            // = 11 the angle is −270°, which is (cx, cy + r), the bottom.
            double a = (-90 - 360.0 * i / 22) * Math.PI / 180;
            return new Point(cx + r * Math.Cos(a), cy + r * Math.Sin(a));
        }

        /// <summary>The three kinds of the letters: mothers and elements in a triangle, doubles and
        /// planets in a heptagon, simples and signs in a dodecagon.</summary>
        public static FrameworkElement GemThreeKinds(ISet<char> nameLetters)
        {
            var sheet = GemSheet(12, 14, 696, 376, out var c);
            GemText(c, 360, 36, GemCaps("Three mothers · seven doubles · twelve simples"), 13.5, Rose);

            // Elements: fire, water, air.
            GemPath(c, "M115,137 L182.5,254 L47.5,254 Z", Rose, 1.2, null, GemA(38, Ink));
            GemKindDisc(c, 115, 137, 19, 'ש', 24, nameLetters, Rose, Rose, GemPaper);
            GemKindDisc(c, 182.5, 254, 19, 'מ', 24, nameLetters, Rose, Rose, GemPaper);
            GemKindDisc(c, 47.5, 254, 19, 'א', 24, nameLetters, Rose, Rose, GemPaper);
            GemText(c, 115, 109, "fire · head · summer", 12, Dim);
            GemText(c, 185, 290, "water · belly", 12, Dim);
            GemText(c, 58, 304, "air · chest", 12, Dim);
            GemText(c, 115, 322, "three mothers: elements", 13, Ink);
            GemText(c, 115, 221, "אמ״ש", 16, Dim, face: GemHebrew);

            // Planets: heptagon.
            const string planets = "בגדכפרת", planetSigns = "♄♃♂☉♀☿☽";
            var hep = new System.Text.StringBuilder();
            var hp = new Point[7];
            for (int i = 0; i < 7; i++)
            {
                // Here the angle is added, so the seven points run clockwise on screen from the
                // top, the opposite of GemGatePoint. For i = 0 the point is (355, 105).
                double a = (-90 + 360.0 * i / 7) * Math.PI / 180;
                hp[i] = new Point(355 + 105 * Math.Cos(a), 210 + 105 * Math.Sin(a));
                hep.Append(i == 0 ? "M" : " L").Append(GemF(hp[i].X)).Append(',').Append(GemF(hp[i].Y));
            }
            // Concatenating the builder with " Z" converts it to a string and closes the heptagon.
            GemPath(c, hep + " Z", Gold, 1.2);
            GemCircle(c, 355, 210, 65, Colors.Transparent, Hair, 0.7);
            for (int i = 0; i < 7; i++)
            {
                double a = (-90 + 360.0 * i / 7) * Math.PI / 180;
                // planets and planetSigns are paired by index. Indexing planetSigns by char works
                // because each of its seven symbols is a single UTF-16 unit.
                GemKindDisc(c, hp[i].X, hp[i].Y, 19, planets[i], 24, nameLetters, Gold, Ink, GemPaper);
                bool hot = GemHas(nameLetters, planets[i]);
                // Each sign sits at radius 62, between the discs at 105 and the guide circle at
                // 65, on the same angle as its letter.
                GemText(c, 355 + 62 * Math.Cos(a), 210 + 62 * Math.Sin(a) + 6, planetSigns[i].ToString(), 17, hot ? Gold : GemA(208, Gold), face: GemSymbol);
            }
            GemText(c, 355, 215, "בגד כפרת", 16, Dim, face: GemHebrew);
            GemText(c, 355, 350, "seven doubles: planets, days, gates of the face", 13, Ink);

            // Signs of the zodiac: dodecagon.
            const string simples = "הוזחטילנסעצק";
            string[] simpleSigns = { "♈", "♉", "♊", "♋", "♌", "♍", "♎", "♏", "♐", "♑", "♒", "♓" };
            var zod = new System.Text.StringBuilder();
            for (int i = 0; i < 12; i++)
            {
                // Twelve 30° steps starting at the top and going clockwise on screen, radius 100
                // around (598, 210).
                double a = (-90 + 30.0 * i) * Math.PI / 180;
                zod.Append(i == 0 ? "M" : " L").Append(GemF(598 + 100 * Math.Cos(a))).Append(',').Append(GemF(210 + 100 * Math.Sin(a)));
            }
            GemPath(c, zod + " Z", GemA(192, Ink), 0.9);
            GemCircle(c, 598, 210, 63, Colors.Transparent, Hair, 0.7);
            for (int i = 0; i < 12; i++)
            {
                double a = (-90 + 30.0 * i) * Math.PI / 180;
                // The twelve simples use smaller discs (radius 15, font 20) so that neighbours on
                // the dodecagon do not overlap.
                GemKindDisc(c, 598 + 100 * Math.Cos(a), 210 + 100 * Math.Sin(a), 15, simples[i], 20, nameLetters, GemA(192, Ink), Ink, GemPaper);
                bool hot = GemHas(nameLetters, simples[i]);
                GemText(c, 598 + 63 * Math.Cos(a), 210 + 63 * Math.Sin(a) + 5, simpleSigns[i], 13.5, hot ? Gold : GemA(208, Gold), face: GemSymbol);
            }
            GemText(c, 598, 215, "Nisan → Adar", 11.5, Dim);
            GemText(c, 598, 350, "twelve simples: signs and months", 13, Ink);

            GemText(c, 360, 382, "3 + 7 + 12 = 22 · order of the planets by the short recension of the Sefer Yetzirah", 12, Dim);
            return sheet;
        }

        /// <summary>
        /// Draws one lettered disc for GemThreeKinds. Lighting swaps the fill, the stroke, the
        /// thickness and the letter colour, and adds a glow. The letter is placed about a third of
        /// the font size below the disc centre.
        /// </summary>
        static void GemKindDisc(Canvas ink, double x, double y, double r, char ch, double size,
            ISet<char> hotSet, Color stroke, Color letter, Color fill)
        {
            bool hot = GemHas(hotSet, ch);
            var node = GemCircle(ink, x, y, r, hot ? GemHot : fill, hot ? Gold : stroke, hot ? 2 : 1.2);
            if (hot) node.Effect = GemGlow(Gold, 14, 0.85);
            GemText(ink, x, y + size * 0.34, ch.ToString(), size, hot ? Gold : letter, face: GemHebrew);
        }

        /// <summary>Atbash, albam and avgad, each pairing a letter with the one substituted for it.</summary>
        public static FrameworkElement GemCiphers(ISet<char> nameLetters)
        {
            const double height = 442;
            var sheet = GemSheet(14, 12, 704, height, out var c);

            // Half-opaque gold for the connecting lines and arcs of unlit letters.
            var gold = GemA(128, Gold);

            (string title, string words)[] pairs =
            {
                ("Atbash · אתב״ש", "the first letter is exchanged with the last: א↔ת, ב↔ש … כ↔ל; Babel → Sheshach (Jer. 25:26)"),
                ("Albam · אלב״ם", "the alphabet folded in half: א↔ל, ב↔מ … כ↔ת"),
            };
            // The vertical offset of each cipher block: atbash at 0, and albam 142 units below it.
            var rise = new[] { 0.0, 142.0 };

            for (int t = 0; t < 2; t++)
            {
                double dy = rise[t];
                // The title is split at '·', so it must contain one. The Latin name before it goes
                // through GemCaps and the Hebrew after it is kept as it is.
                GemText(c, 360, 38 + dy, GemCaps(pairs[t].title.Split('·')[0].Trim()) + "  ·  " + pairs[t].title.Split('·')[1].Trim(), 13, Rose);

                // Each column shows one pair, so 11 columns cover all 22 letters. Atbash joins i
                // with 21 − i (i = 0 gives א↔ת, i = 10 gives כ↔ל); albam joins i with i + 11 (i =
                // 0 gives א↔ל, i = 10 gives כ↔ת).
                for (int i = 0; i < 11; i++)
                {
                    double x = 90 + 54 * i;
                    char a = GemAlefbet[i];
                    char b = t == 0 ? GemAlefbet[21 - i] : GemAlefbet[i + 11];
                    // The whole column is boxed when either letter is in the name, but each letter
                    // turns gold only when that letter itself is in the name.
                    bool hot = GemHas(nameLetters, a) || GemHas(nameLetters, b);

                    // The box spans both rows of the pair, from y 42 to 128 relative to the block.
                    if (hot) GemRect(c, x - 21, 42 + dy, 42, 86, GemA(38, Gold), GemA(144, Gold), 1.0, null, 5);

                    GemLine(c, x, 70 + dy, x, 98 + dy, hot ? Gold : gold, 1);

                    GemText(c, x, 66 + dy, a.ToString(), 23, hot && GemHas(nameLetters, a) ? Gold : Ink, face: GemHebrew);
                    GemText(c, x, 120 + dy, b.ToString(), 23, hot && GemHas(nameLetters, b) ? Gold : Rose, face: GemHebrew);
                }
                GemText(c, 360, 144 + dy, pairs[t].words, 12, Dim);
            }

            // Avgad is a shift, not a fold: each letter is replaced by the next one, and ת goes
            // round to א.
            GemText(c, 360, 322, GemCaps("Avgad") + "  ·  אבג״ד", 13, Rose);
            // There are 22 columns 30.5 apart starting at x = 40. Each target letter is drawn at
            // the x of the next column, so the arcs step diagonally. The modulo wraps ת (i = 21)
            // round to א, which is drawn at x = 711.
            for (int i = 0; i < 22; i++)
            {
                double x = 40 + 30.5 * i;
                char a = GemAlefbet[i], b = GemAlefbet[(i + 1) % 22];
                bool hot = GemHas(nameLetters, a);
                GemText(c, x, 352, a.ToString(), 19, hot ? Gold : Ink, face: GemHebrew);
                // A quadratic curve whose control point lies halfway along, dropping from the
                // upper row to the lower one.
                GemPath(c, $"M{GemF(x)},358 Q{GemF(x + 15.25)},376 {GemF(x + 30.5)},390", hot ? Gold : gold, hot ? 1.4 : 0.9);
                GemText(c, x + 30.5, 408, b.ToString(), 19, hot ? Gold : Rose, face: GemHebrew);
            }
            GemText(c, 360, 442, "each letter is replaced by the next; ת goes round to the beginning — א", 12, Dim);
            return sheet;
        }

        /// <summary>
        /// The figure of a name: every letter with its value and sign, the sum of each word with its
        /// reduction, and the atbash mirror of every letter below. Only the Hebrew letters of
        /// <paramref name="hebrew"/> are used; words are split on <c>' '</c>, <c>'·'</c>, <c>'-'</c>
        /// and <c>'־'</c>.
        /// </summary>
        public static FrameworkElement GemNameFigure(string name, string hebrew, string extra)
        {
            // ---- the words first, so that the picture is as wide as the name needs ------------
            var words = new List<string>();
            // A null hebrew is read as empty. Empty pieces between separators are dropped.
            foreach (var w in (hebrew ?? "").Split(new[] { ' ', '·', '-', '־' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only characters that GemIndex finds are kept. Below, GemIndex(ch) is therefore
                // never -1 and 21 − GemIndex(ch) stays within 0..21.
                var t = new string(w.Where(ch => GemIndex(ch) >= 0).ToArray());
                if (t.Length > 0) words.Add(t);
            }
            // With no Hebrew letter at all, the figure shows the single letter א, so the sums and
            // widths below never work on an empty list.
            if (words.Count == 0) words.Add("א");

            int n = words.Sum(w => w.Length);
            // Each cell is 50 wide, letters within a word are 8 apart (n − words.Count such gaps),
            // and words are 38 apart. For words of 3 and 2 letters: 5 · 50 + 3 · 8 + 38 = 312.
            double tower = n * 50 + (n - words.Count) * 8 + (words.Count - 1) * 38;
            // A margin of 75 on each side is added, with a floor of 660. The 312 example gives
            // max(660, 462) = 660.
            double width = Math.Max(660, tower + 150), mid = width / 2;

            var sheet = GemSheet(0, 14, width, 398, out var c);
            var head = string.IsNullOrWhiteSpace(name) ? "" : GemCaps(name.Trim()) + "  ·  ";
            GemText(c, mid, 36, head + string.Join(" ", words) + "\u200E", 13, Rose);

            // Letters are laid from the right edge of the row leftward, in Hebrew reading order.
            // Each letter moves x by 58 (a cell plus its gap).
            double x = mid + tower / 2;
            var initial = new List<int>();
            var final = new List<string>();
            var finalSums = new List<int>();
            int mothersN = 0, doublesN = 0, simplesN = 0;
            foreach (var w in words)
            {
                double right = x;
                int value = 0, value2 = 0;
                var foot = new System.Text.StringBuilder();
                foreach (var ch in w)
                {
                    double cellLeft = x - 50, cellMid = x - 25;
                    int v = GemValue(ch);
                    // The atbash partner is the letter at the mirrored position. For example, ב at
                    // 1 gives ש at 20.
                    char mirror = GemAlefbet[21 - GemIndex(ch)];
                    // The kind is tested on the letter as it stands in GemAlefbet rather than on
                    // ch, and the three counters run across all the words together.
                    if (GemMothers.IndexOf(GemAlefbet[GemIndex(ch)]) >= 0) mothersN++;
                    else if (GemDoubles.IndexOf(GemAlefbet[GemIndex(ch)]) >= 0) doublesN++;
                    else simplesN++;

                    GemRect(c, cellLeft, 60, 50, 62, GemA(34, Ink), GemA(176, Ink), 0.9);
                    GemText(c, cellMid, 100, ch.ToString(), 30, Ink, face: GemHebrew);
                    GemText(c, cellMid, 143, v.ToString(), 16, Rose);
                    // Mothers show their sign in rose, and doubles and simples in gold.
                    GemText(c, cellMid, 167, GemSigns[GemIndex(GemAlefbet[GemIndex(ch)])], 15, GemKindColor(ch) == Rose ? Rose : Gold, face: GemSymbol);
                    char mc = GemAlefbet[21 - GemIndex(ch)]; int mv = GemValues[21 - GemIndex(ch)];
                    GemText(c, cellMid, 304, mc.ToString(), 24, Ink, face: GemHebrew);
                    GemText(c, cellMid, 327, mv.ToString(), 13.5, Dim);
                    value += v;
                    // value2 sums the values of the atbash letters, so each word gets a second sum
                    // for the row below.
                    value2 += mv;
                    foot.Append(mirror);
                    x -= 58;
                }
                // Adding 8 back removes the gap after the last letter, so the bracket spans
                // exactly from the first cell to the last.
                double left = x + 8;
                GemPath(c, $"M{GemF(left)},178 L{GemF(left)},188 L{GemF(right)},188 L{GemF(right)},178", GemA(192, Ink), 0.9);
                // The word and its sum are centred under the bracket.
                GemPieces(c, (left + right) / 2, 209, new[] { w, "= " + value }, 16, Ink);
                initial.Add(value); final.Add(foot.ToString()); finalSums.Add(value2);
                x = left - 38;
            }
            int total = initial.Sum();
            // The addition is shown only for more than one word. For word sums 26 and 464 the line
            // reads "26 + 464 = 490 → 13 → 4"; for one word it is just the trace.
            string applied = (initial.Count > 1 ? string.Join(" + ", initial) + " = " : "") + GemTrace(total);
            GemText(c, mid, 241, applied, 19, Rose);
            GemText(c, mid, 263, extra, 12.5, Dim);

            // The label is placed 12 units to the left of the leftmost letter cell.
            GemText(c, mid - tower / 2 - 12, 300, "atbash", 13, Rose, 1);
            var tgt = new List<string>();
            // The pieces alternate mirror word and mirror sum, with "·" between words. A grand
            // total is appended only when there is more than one word.
            for (int i = 0; i < final.Count; i++) { if (i > 0) tgt.Add("·"); tgt.Add(final[i]); tgt.Add(finalSums[i].ToString()); }
            if (final.Count > 1) { tgt.Add("·"); tgt.Add("together " + finalSums.Sum()); }
            GemPieces(c, mid, 363, tgt, 15, Ink);

            // The make-up of the name by kinds of letters.
            string make = mothersN == 0 && doublesN == 0
                ? "all the letters of the name are simples: signs of the zodiac without a single mother or double"
                : "the name has " + Core.Words.Count(n, "letter") + ": mothers " + mothersN + " (elements) · doubles " + doublesN + " (planets) · simples " + simplesN + " (signs)";
            GemText(c, mid, 393, make, 12.5, Dim);
            return sheet;
        }

        /// <summary>
        /// Line of fragments centred on <paramref name="mid"/>: Hebrew ones in the Hebrew face, the
        /// rest in the serif face, measured so that they sit side by side on one baseline.
        /// </summary>
        static void GemPieces(Canvas c, double mid, double y, System.Collections.Generic.IList<string> pieces, double size, Color col, double gap = 5)
        {
            var made = new List<TextBlock>();
            double w = 0;
            foreach (var text in pieces)
            {
                if (string.IsNullOrEmpty(text)) continue;
                // Any character in the Hebrew block U+0590–U+05FF sends the whole piece to the
                // Hebrew face.
                bool hebrew = text.Any(ch => ch >= 0x0590 && ch <= 0x05FF);
                var t = GemText(c, 0, y, text, size, col, -1, face: hebrew ? GemHebrew : GemSerif);
                // Measuring with unbounded space gives each piece its natural width before any
                // layout pass.
                t.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // The gap is counted only between pieces, and empty pieces add neither width nor a
                // gap.
                if (made.Count > 0) w += gap;
                w += t.DesiredSize.Width;
                made.Add(t);
            }
            // The row starts half its total width left of mid. For widths 40 and 60 with gap 5, w
            // = 105: the first piece starts at mid − 52.5 and the second at mid − 7.5.
            double x = mid - w / 2;
            foreach (var t in made) { Canvas.SetLeft(t, x); x += t.DesiredSize.Width + gap; }
        }

        /// <summary>The number followed by its digit-sum reductions down to one digit, e.g. 490 → 13 → 4.</summary>
        static string GemTrace(int n)
        {
            var s = new System.Text.StringBuilder(n.ToString());
            // Numbers up to 9, including 0 and negatives, are returned unchanged with no arrow. 19
            // gives "19 → 10 → 1".
            while (n > 9)
            {
                int sum = 0;
                for (int d = n; d > 0; d /= 10) sum += d % 10;
                n = sum;
                s.Append(" → ").Append(n);
            }
            return s.ToString();
        }

        // ========== the karmic debts ==================================================================

        /// <summary>Double frame: an ink line 4 px in and a gold line 10 px in.</summary>
        static void KrmFrame(Canvas c, double w, double h)
        {
            PynRect(c, 4, 4, w - 8, h - 8, null, PynInkLine, 1.5);
            PynRect(c, 10, 10, w - 20, h - 20, null, Gold, 0.6);
        }

        /// <summary>
        /// Wheel of the four karmic debts 13, 14, 16 and 19, each with the number it reduces to, its
        /// task and its cause; the debts in <paramref name="found"/> are lit, and
        /// <paramref name="person"/> is written beneath.
        /// </summary>
        public static FrameworkElement KrmWheel(ISet<int> found, string person)
        {
            const double w = 600, h = 626;
            // The sheet is 626 high, but the frame below is drawn only 600 high. The person's name
            // at y 618 therefore sits below the frame.
            var ink = New(w, h);
            KrmFrame(ink, w, 600);
            const double cx = 300, cy = 300;

            // The wheel is a ring split into four quarters around a blank centre; each quarter
            // carries the debt, the arrow and the bearing.
            PynPath(ink, Geometry.Parse(
                "M38,300 A262,262 0 1 1 562,300 A262,262 0 1 1 38,300 Z " +
                "M46,300 A254,254 0 1 0 554,300 A254,254 0 1 0 46,300 Z"),
                PynDeep, null, 1);
            // These two circles outline the ring filled with PynDeep, from radius 254 out to 262.
            PynCircle(ink, cx, cy, 262, null, PynInkLine, 1.6);
            PynCircle(ink, cx, cy, 254, null, Gold, 0.6);

            // Each quarter is a 90° band from radius 254 in to radius 90, with corners on the 45°
            // diagonals. 300 ± 254 · cos 45° gives 120.4 and 479.6, and 300 ± 90 · cos 45° gives
            // 236.4 and 363.6.
            string[] quarters =
            {
                "M120.4,120.4 A254,254 0 0 1 479.6,120.4 L363.6,236.4 A90,90 0 0 0 236.4,236.4 Z", // top
                "M479.6,120.4 A254,254 0 0 1 479.6,479.6 L363.6,363.6 A90,90 0 0 0 363.6,236.4 Z", // right
                "M479.6,479.6 A254,254 0 0 1 120.4,479.6 L236.4,363.6 A90,90 0 0 0 363.6,363.6 Z", // bottom
                "M120.4,479.6 A254,254 0 0 1 120.4,120.4 L236.4,236.4 A90,90 0 0 0 236.4,363.6 Z", // left
            };
            // These arrays run in parallel by quarter: top 13, right 14, bottom 16, left 19. Each
            // arrow is the digit sum, for example 1 + 3 = 4 and 1 + 9 = 10 → 1.
            int[] debts = { 13, 14, 16, 19 };
            string[] arrow = { "→ 4", "→ 5", "→ 7", "→ 1" };
            string[] bears = { "work", "measure", "humility", "service" };
            string[] causes = { "past idleness", "freedom abused", "pride and secret liaisons", "power used for oneself" };
            // x of each quarter's labels, then the y of the numeral, the arrow, the bearing and the cause.
            double[][] xy =
            {
                new[] { 300.0, 126, 148, 172, 188 },
                new[] { 478.0, 304, 326, 350, 366 },
                new[] { 300.0, 502, 524, 440, 456 },
                new[] { 122.0, 304, 326, 350, 366 },
            };

            for (int i = 0; i < 4; i++)
            {
                // A null found lights no quarter.
                bool hot = found != null && found.Contains(debts[i]);
                // Unlit quarters alternate: top and bottom (even i) use the paper fill, and right
                // and left use the deep fill.
                var path = PynPath(ink, Geometry.Parse(quarters[i]),
                    hot ? A(52, Gold) : (i % 2 == 0 ? PynPaper : PynDeep),
                    hot ? Gold : PynInkLine, hot ? 1.6 : 0.8);
                if (hot) PynGlow(path, Gold, 18, 0.55);
                double nx = xy[i][0];
                var numeral = PynText(ink, nx, xy[i][1], debts[i].ToString(), 40, hot ? Gold : Rose, hot: hot);
                if (hot) PynGlow(numeral, Gold, 14, 0.9);
                PynText(ink, nx, xy[i][2], arrow[i], 16, hot ? Gold : Ink);
                PynText(ink, nx, xy[i][3], bears[i], 14, hot ? Gold : Ink, italic: true);
                PynText(ink, nx, xy[i][4], causes[i], 10, Dim);
            }
            // The centre and the four stars at the corners.
            PynCircle(ink, cx, cy, 90, PynPaper, PynInkLine, 1.2);
            PynCircle(ink, cx, cy, 82, null, Gold, 0.6);
            PynText(ink, cx, cy - 18, "KARMIC", 12, Gold, ls: 1.5);
            PynText(ink, cx, cy - 2, "DEBTS", 12, Gold, ls: 1.5);
            PynText(ink, cx, cy + 20, "a sum that", 10.5, Ink, italic: true);
            PynText(ink, cx, cy + 34, "reduces to a number", 10.5, Ink, italic: true);
            // The stars sit on the four diagonals, just outside the corners where the quarters
            // meet.
            foreach (var (px, py) in new[] { (494.5, 111.5), (494.5, 500.5), (105.5, 500.5), (105.5, 111.5) })
                PynText(ink, px, py, "✦", 16, Gold, face: PynSymFont);
            PynText(ink, cx, 618, person, 11.5, Gold, italic: true);
            return ink;
        }

        /// <summary>
        /// "Five places" of the karmic debt: the Path, Expression, Soul, Personality and Birthday
        /// numbers with the middle line of each; <paramref name="values"/> are the middle lines,
        /// <paramref name="has"/> marks where a debt is found, and <paramref name="found"/> holds
        /// the debts found at all.
        /// </summary>
        public static FrameworkElement KrmPlaces(string[] values, bool[] has, ISet<int> found)
        {
            const double w = 620, h = 470;
            var ink = New(w, h);
            KrmFrame(ink, w, h);
            PynText(ink, w / 2, 38, "Five Places Where a Karmic Debt Is Sought", 16, Gold);
            // The five places sit on a circle of radius 160 around (310, 250), 72° apart,
            // clockwise from the top. For example (462.2, 200.6) is 152.2 right of and 49.4 above
            // the centre.
            var pts = new[]
            {
                new Point(310, 90), new Point(462.2, 200.6), new Point(404, 379.4), new Point(216, 379.4), new Point(157.8, 200.6),
            };
            string[] names = { "Path", "Expression", "Soul", "Personality", "Birthday" };
            string[] basis = { "whole date", "all letters", "vowels", "consonants", "day of birth" };
            // Each node circle with its radius (40), plus the centre circle (46), goes to
            // PynUnder, and both polygons are drawn onto what it returns.
            var under = pts.Select(p => Tuple.Create(p, 40.0)).ToList();
            under.Add(Tuple.Create(new Point(310, 250), 46.0));
            var ppl = PynUnder(ink, under);
            PynPoly(ppl, pts, PynDeep, PynInkLine, 1.2, close: true);
            // Visiting every second point (0, 2, 4, 1, 3) turns the pentagon into a pentagram.
            PynPoly(ppl, new[] { pts[0], pts[2], pts[4], pts[1], pts[3] }, null, Gold, 0.8, close: true);

            for (int i = 0; i < 5; i++)
            {
                // A null or short has leaves the missing places unlit, and the same holds for
                // values below.
                bool hot = has != null && i < has.Length && has[i];
                var node = PynCircle(ink, pts[i].X, pts[i].Y, 40, hot ? PynHot : PynPaper,
                    hot ? Gold : PynInkLine, hot ? 2 : 1.2);
                if (hot) PynGlow(node, Gold, 16, 0.8);
                PynText(ink, pts[i].X, pts[i].Y - 2, names[i], 13, hot ? Gold : Rose);
                PynText(ink, pts[i].X, pts[i].Y + 14, basis[i], 9, Dim, italic: true);
                if (values != null && i < values.Length)
                    PynMarked(ink, pts[i].X, pts[i].Y + 29, values[i], 10, Ink, Gold, KrmDebts);
            }
            // The centre ring turns gold and glows as soon as any debt is found.
            var sumNode = PynCircle(ink, 310, 250, 46, PynPaper, found != null && found.Count > 0 ? Gold : Rose, 1);
            if (found != null && found.Count > 0) PynGlow(sumNode, Gold, 14, 0.6);

            // The four debts in two rows at the centre.
            KrmPair(ink, 244, 13, 14, found);
            KrmPair(ink, 264, 16, 19, found);
            PynText(ink, w / 2, h - 24, "the debt is read in the intermediate sum, before the last reduction", 11, Dim, italic: true);
            return ink;
        }

        /// <summary>
        /// Each number is gold when found lists it and rose otherwise. The separator is always
        /// rose.
        /// </summary>
        static void KrmPair(Canvas c, double y, int a, int b, ISet<int> found)
        {
            var ca = found != null && found.Contains(a) ? Gold : Rose;
            var cb = found != null && found.Contains(b) ? Gold : Rose;
            PynRich(c, 310, y, new[] { Tuple.Create(a.ToString(), ca), Tuple.Create(" · ", Rose), Tuple.Create(b.ToString(), cb) }, 14, 'm', false, false);
        }
    }
}
