/*
 * Builds the WPF drawings for comparing two people and returns each drawing as an element tree.
 * The four drawings are a ring of nine numbered nodes with the pair's link, a 9×9 grid of relation
 * letters with the pair's cells framed in gold, three rows comparing the two people's numbers
 * level by level, and a stacked layout with the couple number in the middle. Each drawing method
 * gets its canvas from a frame call, adds shapes in order so later children paint over earlier
 * ones, and returns the root. Colours come from the current theme with fixed fallbacks and are
 * recomputed on every read, so a theme change shows on the next drawing. Two sets of small helpers
 * create shapes, place them with Canvas.SetLeft and SetTop, and add them to a canvas they are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using ThemeLibrary;

namespace Numerograph.Controls
{
    /// <summary>
    /// Схемы и графы пары: круг друзей, таблица связей, уровни, двойники на луче.
    /// </summary>
    public static partial class Schemes
    {
        /* ============================== лист-двор пары: круг друзей ============================== */

        public static FrameworkElement CmpCircle(int pa, int pb, char rel)
        {
            double w = 532, h = 598;
            // The out canvas c receives every shape drawn below, and root is what the caller gets
            // back.
            var root = SheetFrame(34, 34, w, h, out var c);

            // доска, кольцо и девять гнёзд на кольце
            SheetCircle(c, 300, 300, 254, null, SheetDeep, 8);
            // These two rings sit 4 units outside and inside the radius-254 board, so they frame
            // its edge.
            SheetCircle(c, 300, 300, 258, null, SheetLineInk, 1.6);
            SheetCircle(c, 300, 300, 250, null, Hair, 0.6);
            // The array has ten slots so a number 1..9 indexes its own node directly, and slot 0
            // stays unused. Node i gets step i-1 of 9 starting at -90°, so node 1 is at (300, 90)
            // and each next node is 40° further clockwise. For example, node 4 is at 30°, which is
            // about (481.9, 405).
            var pos = new Point[10];
            for (int i = 1; i <= 9; i++) pos[i] = OnCircle(300, 300, 210, i - 1, 9, -90);
            // Each chord is listed once, and the dashed lines are drawn first so the triangles and
            // nodes paint over them.
            int[][] pairs = { new[]{1,2}, new[]{1,3}, new[]{2,6}, new[]{2,9}, new[]{3,5}, new[]{4,6}, new[]{4,7}, new[]{6,8} };
            foreach (var q in pairs) SheetLine(c, pos[q[0]].X, pos[q[0]].Y, pos[q[1]].X, pos[q[1]].Y, Hair, 0.9, new double[]{5,4});
            // тройки мужества, труда и сердца — три треугольника по кольцу
            CmpTriangle(c, pos[1], pos[5], pos[7], Rose);
            // Together with the rose triangle just above, this gives three triangles: 1-5-7, 2-4-8
            // and 3-6-9. Each one links every third node, so the three are equilateral and rotated
            // 40° from each other.
            CmpTriangle(c, pos[2], pos[4], pos[8], SheetLineInk);
            CmpTriangle(c, pos[3], pos[6], pos[9], Gold);
            // связь пары: сплошная у родства и дружбы, иначе пунктир
            if (pa >= 1 && pa <= 9 && pb >= 1 && pb <= 9 && pa != pb) SheetLine(c, pos[pa].X, pos[pa].Y, pos[pb].X, pos[pb].Y, Gold, 2.6,
                rel == 'K' || rel == 'F' ? null : new double[] { 6, 4 });
            // The gold pair link just above is skipped when either number is outside 1..9 or the
            // two are equal, which also keeps pos indexing in range. The nodes are drawn after it
            // so their discs cover the ends of the line.
            for (int i = 1; i <= 9; i++)
            {
                // If pa equals pb only one node lights up, and numbers outside 1..9 light none.
                bool hot = i == pa || i == pb;
                SheetCircle(c, pos[i].X, pos[i].Y, 24, SheetHole, null, 0);
                // The first circle lays down the hole fill, and this second one on the same spot
                // adds the outline and, for hot nodes, a gold tint at alpha 48 of 255 on top of
                // it.
                var e = SheetCircle(c, pos[i].X, pos[i].Y, 24, hot ? Color.FromArgb(48, Gold.R, Gold.G, Gold.B) : (Color?)null, hot ? Gold : SheetLineInk, hot ? 2 : 1.3);
                if (hot) e.Effect = SheetGlow(Gold);
                SheetT(c, pos[i].X, pos[i].Y + 8, i.ToString(), 22, hot ? Gold : Rose, 1, false, false, 0);
            }
            // The hub disc is drawn after the chords and triangles, so it paints over whatever
            // lies within its 46-unit radius.
            SheetCircle(c, 300, 300, 46, SheetDeep, SheetLineInk, 0.8);
            SheetTitle(c, 300, 296, "CIRCLE OF", 10.5, Gold, false);
            SheetTitle(c, 300, 312, "FRIENDS", 10.5, Gold, false);
            // легенда под кругом
            SheetLine(c, 40, 596, 70, 596, Rose, 2);       SheetT(c, 76, 600, "1 · 5 · 7 — mind and will", 11, Ink, 0, false, false, 0);
            // The legend samples reuse the triangle colours (rose for 1·5·7, SheetLineInk for
            // 2·4·8, gold for 3·6·9), and the dashed Hair sample below them stands for the chords.
            SheetLine(c, 232, 596, 262, 596, SheetLineInk, 2); SheetT(c, 268, 600, "2 · 4 · 8 — work", 11, Ink, 0, false, false, 0);
            SheetLine(c, 392, 596, 422, 596, Gold, 2);     SheetT(c, 428, 600, "3 · 6 · 9 — heart", 11, Ink, 0, false, false, 0);
            SheetLine(c, 200, 618, 230, 618, Hair, 0.9, new double[]{5,4}); SheetT(c, 236, 622, "friendship between different families", 11, Ink, 0, false, false, 0);
            return root;
        }
        private static void CmpTriangle(Canvas c, Point a, Point b, Point d, Color col)
        {
            // A Polygon closes itself back to the first point, so three points give a full
            // triangle. It has no Fill, so only the outline shows, and hit testing is off so
            // clicks pass through to what lies beneath.
            var poly = new System.Windows.Shapes.Polygon { Points = new PointCollection { a, b, d }, Stroke = B(col), StrokeThickness = 2.0, IsHitTestVisible = false };
            c.Children.Add(poly);
        }

        /* ============================== таблица связей с зажжёнными связями пары ============================== */

        public static FrameworkElement CmpTable(char[,] tab, string nameA, string nameB, int pa, int pb, int ea, int eb, int sa, int sb)
        {
            var root = SheetFrame(40, 16, 480, 530, out var c);
            SheetTitle(c, 280, 38, "The Friendship Table of Numbers", 16, Gold, false);
            var tags = new Dictionary<int, List<string>>();
            // Out-of-range pairs are dropped. When two sources hit the same cell, both labels go
            // into its list in the order the calls are made.
            Action<int, int, string> put = (a, b, s) => { if (a < 1 || a > 9 || b < 1 || b > 9) return; int k = a * 10 + b; if (!tags.ContainsKey(k)) tags[k] = new List<string>(); tags[k].Add(s); };
            // The call order sets the label order. If path and soul both fall on (2, 5), that cell
            // reads "path·soul".
            put(pa, pb, "path"); put(ea, eb, "expr."); put(sa, sb, "soul");
            // Column headers sit at 111+46(j-1), the centre of each 46-wide column that starts at
            // x=88, and column pb is drawn in gold.
            for (int j = 1; j <= 9; j++) SheetT(c, 111 + 46*(j-1), 62, j.ToString(), 15, j == pb ? Gold : Rose, 1, false, j == pb, 0);
            for (int i = 1; i <= 9; i++)
            {
                double y = 70 + 46*(i-1);
                // Row i sits at y=70+46(i-1), and the header for row pa is drawn in gold.
                SheetT(c, 74, y + 28, i.ToString(), 15, i == pa ? Gold : Rose, 2, false, i == pa, 0);
                for (int j = 1; j <= 9; j++)
                {
                    double x = 88 + 46*(j-1);
                    // The grid is read zero-based, so tab must be at least 9×9 or this index
                    // throws.
                    char ch = tab[i-1, j-1];
                    SheetRect(c, x, y, 46, 46, CmpFill(ch), Hair, 0.8);
                    SheetT(c, x + 23, y + 28, ch.ToString(), 14, CmpInk(ch), 1, false, false, 0);
                }
            }
            // The overlays are drawn after the whole grid so they sit on top. Their keys are
            // distinct, so no two overlays share a cell, and the order they are enumerated in does
            // not matter.
            foreach (var kv in tags)
            {
                int i = kv.Key / 10, j = kv.Key % 10;
                double x = 88 + 46*(j-1), y = 70 + 46*(i-1);
                bool path = kv.Value.Contains("path");
                // The 1-unit inset and 44-unit size keep the frame inside its 46-unit cell. A cell
                // carrying "path" gets the thicker stroke and the glow even if other labels share
                // it.
                var r = SheetRect(c, x + 1, y + 1, 44, 44, null, Gold, path ? 2.4 : 1.5);
                if (path) r.Effect = SheetGlow(Gold);
                // The label is placed near the top of the cell, and its font shrinks from 8.5 to 7
                // when several labels are joined.
                SheetT(c, x + 23, y + 11, string.Join("·", kv.Value), kv.Value.Count > 1 ? 7 : 8.5, Gold, 1, false, false, 0);
            }
            // легенда под клеткой
            char[] kk = { 'K', 'F', 'N', 'C', 'M' };
            // kk and lbl are parallel arrays read by the same index, and the loop below assumes
            // exactly five entries in each.
            string[] lbl = { "K — kinship", "F — friendship", "N — neutral", "C — conflict", "M — mirror" };
            for (int i = 0; i < 5; i++)
            {
                // Each legend swatch is 96 units right of the previous one, and its text starts 21
                // units past the swatch's left edge.
                SheetRect(c, 48 + 96*i, 498, 16, 16, CmpFill(kk[i]), SheetLineInk, 0.6);
                SheetT(c, 69 + 96*i, 511, lbl[i], 10, Ink, 0, false, false, 0);
            }
            SheetT(c, 280, 536, "row — " + CmpShort(nameA) + ", column — " + CmpShort(nameB) + "; in gold — the couple’s cells",  10.5, Dim, 1, true, false, 0);
            return root;
        }

        /* ============================== три уровня: душа, выражение, путь ============================== */

        public static FrameworkElement CmpLevels(string nameA, string nameB, int[] a, int[] b,
                                                 string[] rel, char[] relKey)
        {
            var root = SheetFrame(50, 16, 600, 300, out var c);
            SheetTitle(c, 350, 38, "Three Levels of Comparison", 16, Gold, false);
            // Index k runs soul, expression, path in that order. So a, b, rel and relKey must
            // follow the same order and each hold at least three items.
            string[] md = { "SOUL", "EXPRESSION", "PATH" };
            string[] ru = { "what the hearts want", "how they act and speak", "where fate leads" };
            string[] src = { "vowels of the name", "all letters of the name", "date of birth" };
            string A = CmpShort(nameA), B = CmpShort(nameB);
            for (int k = 0; k < 3; k++)
            {
                // Each level takes an 80-unit band, and the relation text sits at y+64, below the
                // card row.
                double y = 62 + 80*k;
                // карты обоих людей
                SheetRect(c, 60, y, 130, 50, null, SheetLineInk, 1.0);  SheetT(c, 125, y + 24, A, 12, Ink, 1, true, false, 0);
                SheetT(c, 125, y + 42, src[k], 10, Dim, 1, false, false, 0);
                SheetRect(c, 510, y, 130, 50, null, SheetLineInk, 1.0); SheetT(c, 575, y + 24, B, 12, Ink, 1, true, false, 0);
                SheetT(c, 575, y + 42, src[k], 10, Dim, 1, false, false, 0);
                // The line runs from the right edge of A's card (60+130=190) to the left edge of
                // B's card at 510.
                SheetLine(c, 190, y + 25, 510, y + 25, Hair, 1.2);
                // печать уровня между ними
                SheetRect(c, 270, y + 2, 160, 46, SheetDeep, SheetLineInk, 1.0);
                SheetTitle(c, 350, y + 22, md[k], 13, Rose, false);
                SheetT(c, 350, y + 40, ru[k], 10.5, Ink, 1, true, false, 0);
                // числа у своих карт, отношение под центром луча
                foreach (double x in new[]{230.0, 470.0})
                {
                    // The same loop draws both number badges. The badge at x=230 shows a[k] and
                    // the one at x=470 shows b[k], chosen by the x<300 test.
                    SheetCircle(c, x, y + 25, 16, SheetHole, Gold, 1.1);
                    SheetT(c, x, y + 30.5, (x < 300 ? a[k] : b[k]).ToString(), 15, Gold, 1, false, false, 0);
                }
                char r = relKey[k];
                // N is drawn dim, C rose and M in ink. Every other letter, including K and F,
                // falls through to gold.
                var rc = r == 'N' ? Dim : r == 'C' ? Rose : r == 'M' ? Ink : Gold;
                SheetT(c, 350, y + 64, rel[k], 11.5, rc, 1, true, false, 0);
            }
            SheetT(c, 350, 308, "couple number = one path + the other path, reduced (11 and 22 are kept)", 11, Dim, 1, true, false, 0);
            return root;
        }

        /* ============================== двое на лучевом графе, с взаимным разбором ============================== */

        public static FrameworkElement CmpPair(string nameA, string dateA, string numsA,
                                               string nameB, string dateB, string numsB,
                                               string rels, int pair, string pairCalc)
        {
            var root = SheetFrame(100, 16, 500, 440, out var c);
            SheetTitle(c, 350, 38, CmpShort(nameA) + " and " + CmpShort(nameB), 16, Gold, false);
            SheetT(c, 350, 56, "path · expression · soul; on the ray — the scores of the three levels and the couple number", 10.5, Dim, 1, true, false, 0);
            // сама пара на лучевом графе: пересечение в центре холста
            SheetLine(c, 350, 273, 350, 185, Gold, 1.4);
            // The hub is filled with rose at alpha 224 of 255 and glows in rose.
            var hub = SheetCircle(c, 350, 229, 19, Color.FromArgb(224, Rose.R, Rose.G, Rose.B), SheetLineInk, 0.8);
            hub.Effect = SheetGlow(Rose);
            // The pair number uses a fixed dark colour rather than a theme colour, so it stays
            // readable on the rose hub in either theme.
            SheetT(c, 350, 236, pair.ToString(), 18, Color.FromRgb(30, 22, 18), 1, false, false, 0);
            // луч второго
            SheetCircle(c, 350, 130, 58, SheetHole, SheetLineInk, 1.3);
            SheetCircle(c, 350, 130, 53, null, Hair, 0.5);
            SheetT(c, 350, 112, CmpShort(nameB), 14, Rose, 1, false, false, 0);
            SheetT(c, 350, 132, numsB, 13, Ink, 1, false, false, 0);
            SheetT(c, 350, 148, dateB, 10, Dim, 1, false, false, 0);
            // The relation text sits at y=206, between the hub and B's circle.
            SheetT(c, 350, 206, rels, 11, Dim, 1, true, false, 0);
            // луч первого
            SheetCircle(c, 350, 345, 70, SheetHole, null, 0);
            // This circle is drawn over the hole-filled one just above at the same centre and
            // radius, adding the deep fill and the outline.
            SheetCircle(c, 350, 345, 70, SheetDeep, SheetLineInk, 1.5);
            SheetCircle(c, 350, 345, 64, null, Hair, 0.6);
            SheetT(c, 350, 327, CmpShort(nameA), 16, Gold, 1, false, false, 0);
            SheetT(c, 350, 349, numsA, 15, Ink, 1, false, false, 0);
            SheetT(c, 350, 367, dateA, 10, Dim, 1, false, false, 0);
            SheetT(c, 350, 444, "red circle on the ray — the couple number by path: " + pairCalc, 11, Dim, 1, true, false, 0);
            return root;
        }

        /// <summary>
        /// Each theme-backed colour calls Pick on every read: it takes the value from the current
        /// theme, or the literal fallback when no theme is set.
        /// </summary>
        public static Color Gold => Pick(t => t.Accent, Color.FromRgb(0xF4, 0xC9, 0x5D));
        public static Color Emerald => Pick(t => t.Accent2, Color.FromRgb(0x5E, 0xE0, 0xB5));
        /// <summary>
        /// Rose depends on IsLight, which reads Ink, so Rose also follows the theme, just
        /// indirectly.
        /// </summary>
        public static Color Rose => IsLight ? Color.FromRgb(0xB0, 0x40, 0x30) : Color.FromRgb(0xF7, 0xA3, 0x8E);
        public static Color Ink => Pick(t => t.Text, Color.FromRgb(0xF5, 0xEF, 0xDD));
        public static Color Dim => Pick(t => t.TextDim, Color.FromRgb(0xA9, 0xB8, 0xA8));
        /// <summary>
        /// Hair is Gold at alpha 0x66 (102 of 255, about 40% opacity).
        /// </summary>
        public static Color Hair { get { var g = Gold; return Color.FromArgb(0x66, g.R, g.G, g.B); } }

        /// <summary>светлая ли сейчас тема: по яркости текста</summary>
        public static bool IsLight
        {
            // Uses Rec. 709 luma weights on the text colour: dark text means a light theme. For
            // the fallback Ink F5EFDD, 0.2126·245 + 0.7152·239 + 0.0722·221 ≈ 239, which is not
            // below 128, so the result is dark.
            get { var t = Ink; return (0.2126 * t.R + 0.7152 * t.G + 0.0722 * t.B) < 128; }
        }

        private static Color Pick(Func<Theme, Color> get, Color fallback)
        {
            var t = ThemeManager.Current;
            if (t == null) return fallback;
            return get(t);
        }

        /// <summary>
        /// Each call makes a new, unfrozen brush, unlike GemBrush further down.
        /// </summary>
        private static SolidColorBrush B(Color c) { return new SolidColorBrush(c); }

        /// <summary>
        /// Keeps the RGB of c and replaces only its alpha.
        /// </summary>
        private static SolidColorBrush A(byte a, Color c) { return new SolidColorBrush(Color.FromArgb(a, c.R, c.G, c.B)); }

        // ---------------------------------------------- холст и полотно
        public static Canvas New(double w, double h)
        {
            // Clipping hides anything drawn past w×h, including shapes placed at negative offsets.
            return new Canvas { Width = w, Height = h, ClipToBounds = true };
        }
        public static void Title(Canvas c, double cx, double y, string s)
        {
            T(c, cx, y, s, 16, Gold, true, true);
        }
        public static void T(Canvas c, double x, double y, string s, double size, Color col, bool center = false, bool bold = false)
        {
            // A null or empty string adds nothing at all.
            if (string.IsNullOrEmpty(s)) return;
            var tb = new TextBlock
            {
                Text = s, FontSize = size, Foreground = B(col),
                FontFamily = new FontFamily(bold ? "Segoe UI Semibold" : "Cambria"),
                FontStyle = FontStyles.Normal,
                IsHitTestVisible = false,
                TextAlignment = center ? TextAlignment.Center : TextAlignment.Left
            };
            // Measuring with unbounded space gives the natural text width. Centring then moves the
            // left edge back by half of it, and y is the top of the text, not its baseline.
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(tb, center ? x - tb.DesiredSize.Width / 2.0 : x);
            Canvas.SetTop(tb, y);
            c.Children.Add(tb);
        }
        /// <summary>Окружность (граница кольца аспектов, круга друзей)</summary>
        public static void Ring(Canvas c, double cx, double cy, double r, Color col, double thick = 1.2, DoubleCollection dash = null)
        {
            // A transparent fill, unlike a null one, makes the inside of the ring respond to hit
            // tests.
            var e = new Ellipse { Width = r * 2, Height = r * 2, Stroke = B(col), StrokeThickness = thick, Fill = Brushes.Transparent };
            if (dash != null) e.StrokeDashArray = dash;
            Canvas.SetLeft(e, cx - r); Canvas.SetTop(e, cy - r);
            c.Children.Add(e);
        }
        /// <summary>Круг-медальон из градиента, без рисунка из линий</summary>
        public static void Disk(Canvas c, double cx, double cy, double r, Color tone, bool hot)
        {
            var e = new Ellipse { Width = r * 2, Height = r * 2 };
            // Hot disks get the full tone at 2 units. Others get the tone at alpha 144 and 1.1
            // units.
            e.Stroke = B(hot ? tone : Color.FromArgb(144, tone.R, tone.G, tone.B)); e.StrokeThickness = hot ? 2 : 1.1;
            // The gradient origin is shifted up and left, so the white highlight sits there. It
            // fades through the tone into a near-transparent dark edge.
            e.Fill = new RadialGradientBrush
            {
                GradientOrigin = new Point(0.35, 0.28),
                GradientStops =
                {
                    new GradientStop(Color.FromArgb(hot ? (byte)102 : (byte)51, 255, 255, 255), 0),
                    new GradientStop(Color.FromArgb(hot ? (byte)64 : (byte)24, tone.R, tone.G, tone.B), 0.55),
                    new GradientStop(Color.FromArgb(16, 0, 20, 12), 1)
                }
            };
            e.Effect = hot ? new DropShadowEffect { BlurRadius = 16, ShadowDepth = 0, Color = tone, Opacity = 0.75 } : null;
            Canvas.SetLeft(e, cx - r); Canvas.SetTop(e, cy - r);
            c.Children.Add(e);
        }
        public static void Line(Canvas c, double x1, double y1, double x2, double y2, Color col, double thick = 1, bool dash = false)
        {
            var l = new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = B(col), StrokeThickness = thick };
            // The dash pattern is fixed at 3 on, 4 off. Callers can only switch it on or off.
            if (dash) l.StrokeDashArray = new DoubleCollection { 3, 4 };
            c.Children.Add(l);
        }
        /// <summary>Плашка (рамка ячейки, ключа): скруглённый прямоугольник</summary>
        public static void Box(Canvas c, double x, double y, double w, double h, Color fill, Color stroke, bool hot = false)
        {
            // When hot, the stroke becomes Gold whatever stroke is passed in, the fill alpha rises
            // from 24 to 85, and the shadow takes the fill colour.
            var r = new Rectangle { Width = w, Height = h, RadiusX = 6, RadiusY = 6,
                Fill = A(hot ? (byte)85 : (byte)24, fill), Stroke = B(hot ? Gold : stroke), StrokeThickness = hot ? 1.6 : 0.9 };
            if (hot) r.Effect = new DropShadowEffect { BlurRadius = 12, ShadowDepth = 0, Color = fill, Opacity = 0.6 };
            Canvas.SetLeft(r, x); Canvas.SetTop(r, y);
            c.Children.Add(r);
        }
        /// <summary>Точка i из n на окружности: 0 — вверх, дальше по часовой</summary>
        public static Point OnCircle(double cx, double cy, double r, int i, int n, double startDeg = -90)
        {
            // Screen y grows downward, so rising angles run clockwise. For example, i=3, n=12
            // gives -90+90=0°, the point (cx+r, cy).
            double a = (startDeg + 360.0 * i / n) * Math.PI / 180.0;
            return new Point(cx + r * Math.Cos(a), cy + r * Math.Sin(a));
        }

        // ---------------------------------------------- лист: бумага, плашки и штампы
        internal static Color GemPaper => IsLight ? Color.FromArgb(238, 246, 240, 225) : Color.FromArgb(238, 29, 37, 33);
        /// <summary>
        /// The paper, plate and highlight colours come in light and dark variants chosen by
        /// IsLight, all nearly opaque (alpha 238 or 242).
        /// </summary>
        internal static Color GemPlate => IsLight ? Color.FromArgb(238, 236, 226, 201) : Color.FromArgb(238, 47, 55, 49);
        internal static Color GemHot => IsLight ? Color.FromArgb(242, 242, 220, 160) : Color.FromArgb(242, 79, 68, 38);

        internal static SolidColorBrush GemBrush(Color c)
        {
            var br = new SolidColorBrush(c);
            // A frozen brush cannot be changed later, which lets WPF skip change tracking and
            // share it across threads.
            br.Freeze();
            return br;
        }
        internal static Color GemA(byte a, Color c) { return Color.FromArgb(a, c.R, c.G, c.B); }

        internal static FontFamily GemSerif => PcSerif;
        internal static FontFamily GemSymbol => PcSym;
        /// <summary>
        /// The comma-separated list makes WPF fall back to the second font for any glyph the first
        /// one lacks.
        /// </summary>
        internal static FontFamily GemHebrew => new FontFamily("David, Times New Roman");

        /// <summary>Лист размером w×h; рисовать в ink, его начало сдвинуто на (x0, y0)</summary>
        internal static Canvas GemSheet(double x0, double y0, double w, double h, out Canvas ink)
        {
            // ink is moved by (-x0, -y0), so something drawn at (x0, y0) in ink lands at the
            // sheet's top-left corner. With x0=34, x=34 appears at 0. The sheet clips whatever ink
            // draws outside it.
            var sheet = New(w, h);
            ink = new Canvas();
            Canvas.SetLeft(ink, -x0);
            Canvas.SetTop(ink, -y0);
            sheet.Children.Add(ink);
            return sheet;
        }
        /// <summary>
        /// Подпись по базовой линии y. anchor: 0 — по центру x, больше нуля — правым краем к x, меньше — левым
        /// </summary>
        internal static TextBlock GemText(Canvas c, double x, double y, string s, double size, Color col, int anchor = 0, FontFamily face = null, bool italic = false)
        {
            // Returns null for empty text, so callers that use the result must check for it.
            if (string.IsNullOrEmpty(s)) return null;
            var ff = face ?? GemSerif;
            var style = italic ? FontStyles.Italic : FontStyles.Normal;
            var tb = new TextBlock { Text = s, FontFamily = ff, FontSize = size, FontStyle = style, Foreground = GemBrush(col), IsHitTestVisible = false };
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double tw = tb.DesiredSize.Width;
            // FormattedText uses the same face, style and size as the TextBlock, so its Baseline
            // matches. Setting the top to y minus the baseline puts the baseline exactly on y, and
            // the black brush here is used only for measuring.
            var ft = new FormattedText(s, CultureInfo.GetCultureInfo("ru-RU"), FlowDirection.LeftToRight,
                new Typeface(ff, style, FontWeights.Normal, FontStretches.Normal), size, Brushes.Black, 1.0);
            // With width 40 and x=100, anchor 0 gives left 80, a positive anchor gives 60 and a
            // negative one gives 100.
            Canvas.SetLeft(tb, anchor == 0 ? x - tw / 2.0 : anchor > 0 ? x - tw : x);
            Canvas.SetTop(tb, y - ft.Baseline);
            c.Children.Add(tb);
            return tb;
        }
        /// <summary>Прописные с тонкой шпацией между буквами</summary>
        internal static string GemCaps(string s)
        {
            var sb = new StringBuilder();
            // Null becomes empty and the text is uppercased with Russian rules. A thin space goes
            // between characters but not before the first or after the last, so "ab" becomes "A B"
            // with a thin space.
            string up = (s ?? "").ToUpper(CultureInfo.GetCultureInfo("ru-RU"));
            foreach (char ch in up)
            {
                if (sb.Length > 0) sb.Append('\u2009');
                sb.Append(ch);
            }
            return sb.ToString();
        }
        internal static Ellipse GemCircle(Canvas c, double cx, double cy, double r, Color fill, Color stroke, double thick, DoubleCollection dash = null)
        {
            // A fully transparent fill becomes null, so the inside is neither painted nor
            // hit-testable, while the stroke is always set.
            var e = new Ellipse { Width = r * 2, Height = r * 2, Fill = fill.A == 0 ? null : GemBrush(fill), Stroke = GemBrush(stroke), StrokeThickness = thick };
            if (dash != null) e.StrokeDashArray = dash;
            Canvas.SetLeft(e, cx - r); Canvas.SetTop(e, cy - r);
            c.Children.Add(e);
            return e;
        }
        internal static void GemLine(Canvas c, double x1, double y1, double x2, double y2, Color col, double thick, DoubleCollection dash = null)
        {
            var l = new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = GemBrush(col), StrokeThickness = thick };
            if (dash != null) l.StrokeDashArray = dash;
            c.Children.Add(l);
        }
        internal static Rectangle GemRect(Canvas c, double x, double y, double w, double h, Color fill, Color stroke, double thick, DoubleCollection dash = null, double radius = 0)
        {
            var r = new Rectangle { Width = w, Height = h, RadiusX = radius, RadiusY = radius,
                Fill = fill.A == 0 ? null : GemBrush(fill), Stroke = stroke.A == 0 ? null : GemBrush(stroke), StrokeThickness = thick };
            if (dash != null) r.StrokeDashArray = dash;
            Canvas.SetLeft(r, x); Canvas.SetTop(r, y);
            c.Children.Add(r);
            return r;
        }
        internal static Path GemPath(Canvas c, string data, Color stroke, double thick, DoubleCollection dash = null, Color? fill = null)
        {
            // data uses WPF path markup, and Geometry.Parse throws on malformed strings. Round
            // joins soften the corners where segments meet.
            var p = new Path { Data = Geometry.Parse(data), Stroke = GemBrush(stroke), StrokeThickness = thick,
                Fill = fill.HasValue ? GemBrush(fill.Value) : null, StrokeLineJoin = PenLineJoin.Round };
            if (dash != null) p.StrokeDashArray = dash;
            c.Children.Add(p);
            return p;
        }
        internal static DropShadowEffect GemGlow(Color c, double blur = 14, double opacity = 0.85)
        {
            var g = new DropShadowEffect { BlurRadius = blur, ShadowDepth = 0, Color = c, Opacity = opacity };
            // The glow is frozen like GemBrush, so one instance can be shared between elements.
            g.Freeze();
            return g;
        }
        /// <summary>
        /// Keeps at most one decimal with a dot separator: 12.46 gives "12.5" and 3.0 gives "3".
        /// </summary>
        private static string GemF(double v) { return v.ToString("0.#", CultureInfo.InvariantCulture); }

        /// <summary>Конечная форма еврейской буквы — в обычную</summary>
        private static char GemPlain(char c)
        {
            // Each of the five final Hebrew letter forms maps to its ordinary form, and every
            // other character is returned unchanged.
            switch (c)
            {
                case 'ך': return 'כ';
                case 'ם': return 'מ';
                case 'ן': return 'נ';
                case 'ף': return 'פ';
                case 'ץ': return 'צ';
                default: return c;
            }
        }
    }
}
