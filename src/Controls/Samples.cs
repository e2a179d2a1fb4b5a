/*
 * Draws numerology cycle diagrams as WPF canvases. Small Pc helpers each create one shape or text
 * block, add it to the given Canvas and return it, so the order of calls sets the paint order:
 * later children cover earlier ones. The Cy scheme methods turn a personal year, age, life path
 * and related numbers into positions, either angles on a wheel (degrees, clockwise, −90 at the
 * top) or x offsets on a 640 px band starting at x=40. Each returns its canvas, made taller than
 * its frame so the caption fits below it. The only shared state is read-only label tables.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Numerograph.Core;

namespace Numerograph.Controls
{
    // Scheme renderers: each draws one scheme and returns it as a sized FrameworkElement.
    public static partial class Schemes
    {
        // --- construction -------------------------------------------------
        internal static Ellipse PcCircle(Canvas c, double cx, double cy, double r, Brush fill, Color stroke, double thick, DoubleCollection dash = null)
        {
            // The ellipse is sized 2r and its top-left is set to (cx−r, cy−r), so the circle is
            // centred on (cx, cy). Each Pc shape helper returns the added shape, so the caller can
            // still attach an Effect or remove it.
            var e = new Ellipse { Width = r * 2, Height = r * 2, Fill = fill, Stroke = B(stroke), StrokeThickness = thick };
            if (dash != null) e.StrokeDashArray = dash;
            Canvas.SetLeft(e, cx - r); Canvas.SetTop(e, cy - r);
            c.Children.Add(e);
            return e;
        }
        internal static Line PcLine(Canvas c, double x1, double y1, double x2, double y2, Color col, double thick, DoubleCollection dash = null, bool round = false)
        {
            var l = new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = B(col), StrokeThickness = thick };
            if (dash != null) l.StrokeDashArray = dash;
            // Round caps are applied only when asked; the default flat caps end exactly at the
            // endpoints.
            if (round) { l.StrokeStartLineCap = PenLineCap.Round; l.StrokeEndLineCap = PenLineCap.Round; }
            c.Children.Add(l);
            return l;
        }
        internal static Path PcPath(Canvas c, string data, Brush fill, Color stroke, double thick, DoubleCollection dash = null)
        {
            // Geometry.Parse reads WPF path markup; the schemes build these strings with PcF so
            // decimals always use a dot.
            var p = new Path { Data = Geometry.Parse(data), Fill = fill, Stroke = B(stroke), StrokeThickness = thick };
            if (dash != null) p.StrokeDashArray = dash;
            c.Children.Add(p);
            return p;
        }
        internal static Point PcPolar(double cx, double cy, double r, double deg)
        {
            // Angles are degrees from the positive x axis. Because canvas y grows downward, a
            // growing angle runs clockwise on screen and −90 points straight up: PcPolar(300, 300,
            // 226, −90) gives (300, 74).
            double rad = deg * Math.PI / 180;
            return new Point(cx + r * Math.Cos(rad), cy + r * Math.Sin(rad));
        }
        internal static Path PcSector(Canvas c, double cx, double cy, double r0, double r1, double a0, double a1, Brush fill, Color stroke, double thick)
        {
            // Builds an annular sector: the outer arc runs clockwise from a0 to a1, a straight
            // edge goes inward, then the inner arc runs back counterclockwise, closed into one
            // filled figure. The large-arc flag is set when the span exceeds 180°, so callers pass
            // a0 < a1; the schemes here use 40° spans.
            bool large = (a1 - a0) > 180;
            var fig = new PathFigure { StartPoint = PcPolar(cx, cy, r1, a0), IsClosed = true, IsFilled = true };
            fig.Segments.Add(new ArcSegment(PcPolar(cx, cy, r1, a1), new Size(r1, r1), 0, large, SweepDirection.Clockwise, true));
            fig.Segments.Add(new LineSegment(PcPolar(cx, cy, r0, a1), true));
            fig.Segments.Add(new ArcSegment(PcPolar(cx, cy, r0, a0), new Size(r0, r0), 0, large, SweepDirection.Counterclockwise, true));
            var g = new PathGeometry(); g.Figures.Add(fig);
            var p = new Path { Data = g, Fill = fill, Stroke = B(stroke), StrokeThickness = thick };
            c.Children.Add(p);
            return p;
        }
        internal static Path PcArc(Canvas c, double cx, double cy, double r, double a0, double a1, Color stroke, double thick)
        {
            // The figure is open and unfilled, so only the stroke of the arc from a0 clockwise to
            // a1 is drawn.
            var fig = new PathFigure { StartPoint = PcPolar(cx, cy, r, a0), IsClosed = false, IsFilled = false };
            fig.Segments.Add(new ArcSegment(PcPolar(cx, cy, r, a1), new Size(r, r), 0, (a1 - a0) > 180, SweepDirection.Clockwise, true));
            var g = new PathGeometry(); g.Figures.Add(fig);
            var p = new Path { Data = g, Stroke = B(stroke), StrokeThickness = thick };
            c.Children.Add(p);
            return p;
        }
        internal static void PcFrame(Canvas c, double w, double h)
        {
            // Double border: an outer rectangle inset 4 px and a finer inner one inset 10 px on
            // every side of the w×h area.
            PcRect(c, 4, 4, w - 8, h - 8, null, PcA(112, Ink), 1.2);
            PcRect(c, 10, 10, w - 20, h - 20, null, Hair, 0.6);
        }
        internal static void PcCaption(Canvas c, double w, double y, string s)
        {
            var t = new TextBlock
            {
                Text = s, FontSize = 11.5, FontFamily = PcSerif, FontStyle = FontStyles.Italic,
                Foreground = B(Dim), TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center, Width = w - 40, IsHitTestVisible = false,
            };
            // A width of w−40 placed at left 20 leaves equal 20 px margins, so centred, wrapped
            // text stays centred on the scheme. Hit testing is off, so the caption takes no mouse
            // input.
            Canvas.SetLeft(t, 20); Canvas.SetTop(t, y);
            c.Children.Add(t);
        }
        /// <summary>
        /// WPF dash lengths are multiples of the stroke thickness, so PcDash(3, 3) on a 0.8 stroke
        /// gives 2.4 px dashes and gaps.
        /// </summary>
        internal static DoubleCollection PcDash(double a, double b) => new DoubleCollection { a, b };
        internal static Path PcRing(Canvas c, double cx, double cy, double r0, double r1, Brush fill)
        {
            // With the EvenOdd rule the area inside both ellipses stays unfilled, so only the band
            // between r0 and r1 is painted. The ring has no stroke; callers add edges with
            // PcCircle.
            var g = new GeometryGroup { FillRule = FillRule.EvenOdd };
            g.Children.Add(new EllipseGeometry(new Point(cx, cy), r1, r1));
            g.Children.Add(new EllipseGeometry(new Point(cx, cy), r0, r0));
            var p = new Path { Data = g, Fill = fill };
            c.Children.Add(p);
            return p;
        }

        // --- The nine-year cycle ---------------------------------------

        // Each personal year 1-9: the work of the field in that year and the year's essence.
        static readonly string[] CyField = { "", "sowing", "rooting", "sprouting", "weeding", "flowering", "fruiting", "ripening", "harvest", "clearing" };
        /// <summary>
        /// Index 0 is an empty placeholder in both tables, so a personal year k indexes them
        /// directly.
        /// </summary>
        static readonly string[] CyEssence = { "", "beginning", "cooperation", "expression", "foundation", "change", "responsibility", "reflection", "harvest", "completion" };

        // The months from 1, as PersonalCycles names them, and their first three letters.
        static string[] CyMonName => Systems.PersonalCycles.Months;
        /// <summary>
        /// The array is rebuilt on every access because the property is expression-bodied. Math.Min
        /// keeps names shorter than three characters whole instead of making Substring throw.
        /// </summary>
        static string[] CyMonShort => CyMonName.Select(m => m.Substring(0, Math.Min(3, m.Length))).ToArray();

        /// <summary>
        /// Draws the nine personal years as 40° sectors, with k=1 at the top and the rest running
        /// clockwise. It highlights the current year py and lists in each sector the ages that fall
        /// in that year. pathR appears only in labels.
        /// </summary>
        public static FrameworkElement CyNineCircle(int py, int pathR, int age)
        {
            var c = New(600, 634);
            PcFrame(c, 600, 600);
            PcRing(c, 300, 300, 262, 274, PcDeep);
            PcCircle(c, 300, 300, 274, null, PcA(144, Ink), 0.6);
            PcCircle(c, 300, 300, 268, null, Gold, 0.6);
            PcCircle(c, 300, 300, 262, null, Ink, 1.6);
            // Age at which the current cycle's personal year 1 began: age 30 in year 4 gives 27,
            // so ages 27, 28 and 29 were years 1 to 3.
            int ageCycle = age - (py - 1);
            for (int k = 1; k <= 9; k++)
            {
                // k=1 is centred at −90, the top. Each year spans mid±20, so the nine 40° sectors
                // close the full circle.
                double mid = -90 + 40 * (k - 1);
                double a0 = mid - 20, a1 = mid + 20;
                bool hot = (k == py);
                // The outer band (185–262) and inner band (110–185) swap tints: odd k leaves the
                // outer band plain and shades the inner one, even k does the reverse. The current
                // year gets gold in both bands and a glow on the outer one.
                var outer = PcSector(c, 300, 300, 185, 262, a0, a1,
                    hot ? PcHotFill : (k % 2 == 1 ? null : PcDeep),
                    hot ? Gold : Ink, hot ? 1.4 : 0.8);
                if (hot) outer.Effect = PcGlow(Gold, 18, 0.7);
                PcSector(c, 300, 300, 110, 185, a0, a1,
                    hot ? A(38, Gold) : (k % 2 == 1 ? PcDeep : null),
                    hot ? Gold : Ink, hot ? 1.2 : 0.8);
            }
            // A second pass, so every label is added after all sectors and paints on top of them.
            for (int k = 1; k <= 9; k++)
            {
                double mid = -90 + 40 * (k - 1);
                bool hot = (k == py);
                Point pf = PcPolar(300, 300, 226, mid);
                PcText(c, pf.X, pf.Y, k.ToString(), 30, hot ? Gold : Rose, 1, false, null, hot);
                PcText(c, pf.X, pf.Y + 18, CyField[k], 11, hot ? Gold : Dim, 1, true);
                Point pe = PcPolar(300, 300, 150, mid);
                PcText(c, pe.X, pe.Y, CyEssence[k], 15, hot ? Gold : Ink);
                // First age of personal year k: go one cycle back, then add 9 until the value is
                // non-negative. For age 30 in year 4, k=1 gives 18, listing 18·27·36·45, and k=4
                // gives 21, listing 21·30·39·48 with 30 in gold. For age 2 in year 3 (ageCycle 0),
                // k=1 gives −9, which is raised to 0.
                int first = ageCycle - 9 + (k - 1);
                while (first < 0) first += 9;
                var runs = new System.Collections.Generic.List<Tuple<string, Color>>();
                // Each sector lists exactly four ages, nine years apart and joined by dot
                // separators; the one equal to age is gold.
                for (int n = 0; n < 4; n++)
                {
                    int yv = first + 9 * n;
                    if (n > 0) runs.Add(PcR(" · ", Dim));
                    runs.Add(PcR(yv.ToString(), yv == age ? Gold : Dim));
                }
                PcRuns(c, pe.X, pe.Y + 16, 9, 1, false, null, runs.ToArray());
            }
            for (int i = 0; i < 9; i++)
            {
                // −70+40i is mid+20 of sector i+1, the seam between neighbouring sectors. Each
                // short 8° rose arc marks one seam on the thin ring at radius 266.
                double ang = -70 + 40 * i;
                PcArc(c, 300, 300, 266, ang - 4, ang + 4, Rose, 1.4);
            }
            PcCircle(c, 300, 300, 110, A(16, Ink), Ink, 1.2);
            PcCircle(c, 300, 300, 102, null, Gold, 0.6);
            PcText(c, 300, 270, PcSpaced("NINE-YEAR", false), 15, Rose);
            PcText(c, 300, 290, PcSpaced("CYCLE", false), 15, Rose);
            PcText(c, 300, 316, "the personal year", 12, Ink, 1, true); PcText(c, 300, 332, "moves sunwise", 12, Ink, 1, true);
            PcText(c, 300, 356, "ages for path " + pathR, 9, Dim);
            PcText(c, 300, 368, "(inner ring)", 9, Dim);
            PcText(c, 300, 386, "now " + age + " · year " + py, 9.5, Gold);
            // Four ornaments, one near each corner inside the frame.
            foreach (var gp in new[] { new Point(40, 40), new Point(560, 40), new Point(40, 572), new Point(560, 572) })
                PcText(c, gp.X, gp.Y, "✦", 16, Gold, 1, false, PcSym);
            PcCaption(c, 600, 608, "The nine-year cycle: the numbers of the years, the work of the field, the essence of each year and the ages for path " + pathR + ".");
            return c;
        }

        // --- Wheel within a wheel -------------------------------------
        public static FrameworkElement CyWheelInWheel(int[] years, int[] yearNums, int curYearIdx,
            int[] monthNums, int month, int[] dayNums, int day)
        {
            // Three stacked bands show the years, the twelve months of the selected year and the
            // days of the selected month. Each band is 640 px wide from x=40, and dashed lines fan
            // from the highlighted cell to the full width of the next band. monthNums and dayNums
            // are read from index 1. month must be 1–12, day must run from 1 to dayNums.Length−1,
            // and curYearIdx must index years and yearNums.
            var c = New(720, 360);
            PcFrame(c, 720, 330);
            int py = yearNums[curYearIdx];
            int mnum = monthNums[month];
            PcText(c, 360, 38, "Wheel within a wheel: personal year " + py + ", its months and the days of " + CyMonName[month], 15, Rose);
            // Year cells share the band evenly: five years give 128 px each.
            double yw = 640.0 / years.Length;
            for (int i = 0; i < years.Length; i++)
            {
                double x = 40 + i * yw;
                bool hot = (i == curYearIdx);
                var rc = PcRect(c, x, 62, yw, 34, hot ? PcHotFill : (i % 2 == 0 ? null : PcDeep), hot ? Gold : Ink, hot ? 1.4 : 0.8);
                if (hot) rc.Effect = PcGlow(Gold, 14, 0.8);
                PcText(c, x + yw / 2, 85, yearNums[i].ToString(), 16, Ink, 1, false, null, hot);
                PcText(c, x + 4, 72, years[i].ToString(), 7.5, hot ? Gold : PcA(160, Dim), 0);
            }
            PcTextUp(c, 31, 85, "years", 11, Dim, false);
            double yx1 = 40 + curYearIdx * yw, yx2 = yx1 + yw;
            // Two dashed lines run from the left and right edges of the current year cell at y=96
            // to the band ends at x=40 and 680 at y=132. The months band thus reads as an
            // enlargement of that year.
            PcPath(c, "M" + PcF(yx1) + ",96 L40,132 M" + PcF(yx2) + ",96 L680,132", null, Gold, 0.8, PcDash(3, 3));
            double mw = 640.0 / 12;
            for (int i = 1; i <= 12; i++)
            {
                double x = 40 + (i - 1) * mw;
                bool hot = (i == month);
                var rc = PcRect(c, x, 132, mw, 44, hot ? PcHotFill : (i % 2 == 1 ? null : PcDeep), hot ? Gold : Ink, hot ? 1.4 : 0.8);
                if (hot) rc.Effect = PcGlow(Gold, 14, 0.8);
                PcText(c, x + mw / 2, 148, CyMonShort[i], 10, hot ? Ink : Dim);
                PcText(c, x + mw / 2, 168, monthNums[i].ToString(), 16, Ink, 1, false, null, hot);
            }
            double mx1 = 40 + (month - 1) * mw, mx2 = mx1 + mw;
            PcPath(c, "M" + PcF(mx1) + ",176 L40,222 M" + PcF(mx2) + ",176 L680,222", null, Gold, 0.8, PcDash(3, 3));
            // The day count is the array length less the unused index 0: 32 elements give 31 days,
            // with cells about 20.6 px wide.
            int dCount = dayNums.Length - 1;
            double dw = 640.0 / dCount;
            for (int i = 1; i <= dCount; i++)
            {
                double x = 40 + (i - 1) * dw;
                bool hot = (i == day);
                var rc = PcRect(c, x, 222, dw, 44, hot ? PcHotFill : (i % 2 == 1 ? PcDeep : null), hot ? Gold : Ink, hot ? 1.3 : 0.6);
                if (hot) rc.Effect = PcGlow(Gold, 12, 0.8);
                PcText(c, x + dw / 2, 237, i.ToString(), 8, hot ? Ink : Dim);
                // A day number equal to 9 is drawn in rose unless that day is the selected one.
                PcText(c, x + dw / 2, 257, dayNums[i].ToString(), 13, hot ? Gold : (dayNums[i] == 9 ? Rose : Ink), 1, false, null, hot);
            }
            PcText(c, 360, 292, "personal month = personal year + month;  personal day = personal month + day of the month", 12, Ink, 1, true);
            PcText(c, 360, 310, "in " + CyMonName[month] + " of year " + py + " the personal month is " + mnum + ", and its days begin with " + dayNums[1] + ";  the " + Words.Ord(day) + " is personal day " + dayNums[day], 11, Dim, 1, true);
            PcCaption(c, 720, 336, "Wheel within a wheel: year " + py + ", its twelve months and the " + (dayNums.Length - 1) + " days of " + CyMonName[month] + ".");
            return c;
        }
        /// <summary>
        /// The invariant culture keeps a dot as the decimal separator; a comma from a local culture
        /// would be read by Geometry.Parse as a coordinate separator. 232.888 becomes "232.9".
        /// </summary>
        internal static string PcF(double v) => v.ToString("0.0", CultureInfo.InvariantCulture);

        // --- Three great cycles of life -------------------------------
        public static FrameworkElement CyThreeCycles(int[] cycleNums, int end1, int end2, int pathR, int age, int cycle)
        {
            // Lays ages 0–90 along a bar split into the three great cycles at end1 and end2 and
            // highlights the one given by cycle (1–3). cycleNums is read from index 1. Below the
            // bar it draws a table of cycle ends for every life path.
            var c = New(720, 330);
            PcFrame(c, 720, 300);
            PcText(c, 360, 38, "The Three Great Cycles of Life", 16, Rose);
            const double x0 = 40, x1 = 680;
            // 640 px for 90 years, about 7.11 px per year.
            const double perYear = (x1 - x0) / 90;
            string[] name = {"", "FIRST · FORMATIVE", "SECOND · PRODUCTIVE", "THIRD · HARVEST"};
            string[] desc = {"", "number of the birth month", "number of the birth day", "number of the birth year"};
            string[] sub = {"", "sowing and growth", "labour and fruit", "harvest and wisdom"};
            // The leading 0 lets bnd[i] and bnd[i+1] be the left and right edges of cycle i. With
            // end1 27 and end2 54 the edges are 40, 232, 424 and 680.
            double[] bnd = { 0, x0, x0 + end1 * perYear, x0 + end2 * perYear, x1 };
            for (int i = 1; i <= 3; i++)
            {
                double l = bnd[i], w = bnd[i + 1] - bnd[i];
                bool hot = (i == cycle);
                var rc = PcRect(c, l, 90, w, 70, hot ? A(48, Gold) : (i == 2 ? PcDeep : null), hot ? Gold : Ink, hot ? 1.5 : 1);
                if (hot) rc.Effect = PcGlow(Gold, 16, 0.7);
                var nm = PcText(c, l + w / 2, 112, PcSpaced(name[i], false), 12, hot ? Gold : Rose, 1, false, null, false);
                // If the letter-spaced heading's DesiredSize is wider than its band less 8 px, the
                // heading is removed. The plain name is then drawn at a font scaled to fit, but
                // never below 0.75 of 11.
                if (nm != null && nm.DesiredSize.Width > w - 8)
                {
                    c.Children.Remove(nm);
                    PcText(c, l + w / 2, 112, name[i], 11 * Math.Max(0.75, (w - 8) / nm.DesiredSize.Width), hot ? Gold : Rose, 1, false, null, false);
                }
                // Values above 9 show the full number, a slash and then Num.ReduceSimple's result.
                string nn = cycleNums[i] > 9 ? (cycleNums[i] + "/" + Num.ReduceSimple(cycleNums[i])) : cycleNums[i].ToString();
                var dg = PcRuns(c, l + w / 2, 132, 12, 1, false, null, PcR(desc[i] + "  ", Ink), PcR(nn, Gold));
                if (dg != null && dg.DesiredSize.Width > w - 6)
                {
                    c.Children.Remove(dg);
                    // The description row is shrunk by the ratio of available to measured width,
                    // with no lower bound.
                    PcRuns(c, l + w / 2, 132, 12 * (w - 6) / dg.DesiredSize.Width, 1, false, null, PcR(desc[i] + "  ", Ink), PcR(nn, Gold));
                }
                PcText(c, l + w / 2, 150, sub[i], 11, Dim, 1, true);
            }
            // Eleven ticks, at 0, 9, … 90.
            for (int a = 0; a <= 90; a += 9)
            {
                double ax = x0 + a * perYear;
                PcLine(c, ax, 160, ax, 168, Ink, 0.8);
                PcText(c, ax, 182, a.ToString(), 10, Dim);
            }
            // Ages outside 0–90 get no marker.
            if (age >= 0 && age <= 90)
            {
                double ax = x0 + age * perYear;
                PcLine(c, ax, 158, ax, 172, Gold, 2.4);
                var tri = new Polygon { Points = new PointCollection { new Point(ax - 5, 76), new Point(ax + 5, 76), new Point(ax, 84) }, Fill = B(Gold), Effect = PcGlow(Gold, 10, 0.8) };
                c.Children.Add(tri);
                // The alignment argument is 0 for ages 0–7 (x below 90), 2 for ages 83–90 (x above
                // 630) and 1 otherwise.
                PcText(c, ax, 70, "now · age " + age, 11, Gold, ax < 90 ? 0 : (ax > x1 - 50 ? 2 : 1));
            }
            PcText(c, 360, 200, "age in years; marks every nine years · for path " + pathR + " the cycles change at " + end1 + " and " + end2, 10, Dim, 1, true);
            PcText(c, 40, 228, "Life Path:", 11, Ink, 0);
            PcText(c, 40, 248, "End of 1st:", 11, Ink, 0);
            PcText(c, 40, 268, "End of 2nd:", 11, Ink, 0);
            // End of the first cycle for each life path, with index 0 unused. Each entry plus its
            // path is 28 or 37, so the end falls where a personal year 1 opens a row in
            // CyLifeTape; for path 6, row 4 starts at 9·4−5 = 31. The second end is always 27
            // later. The table is fixed and does not read end1 or end2.
            int[] eoc = { 0, 27, 26, 25, 24, 23, 31, 30, 29, 28 };
            for (int k = 1; k <= 9; k++)
            {
                double tx = 150 + (k - 1) * 60;
                bool hot = (k == pathR);
                if (hot) { var cp = new Rectangle { Width = 44, Height = 64, RadiusX = 6, RadiusY = 6, Fill = A(38, Gold), Stroke = B(Gold), StrokeThickness = 1.2, Effect = PcGlow(Gold, 12, 0.6) }; Canvas.SetLeft(cp, tx - 22); Canvas.SetTop(cp, 213); c.Children.Add(cp); }
                PcText(c, tx, 228, k.ToString(), 12, hot ? Gold : Rose, 1, false, null, hot);
                PcText(c, tx, 248, eoc[k].ToString(), 11, hot ? Gold : Ink, 1, false, null, hot);
                PcText(c, tx, 268, (eoc[k] + 27).ToString(), 11, hot ? Gold : Ink, 1, false, null, hot);
            }
            PcCaption(c, 720, 306, "The three great cycles of life and their boundaries by the Life Path; for this person, path " + pathR + ".");
            return c;
        }

        // --- Life folded into nine-year rows --------------------------
        public static FrameworkElement CyLifeTape(int birthYear, int pathR, int age, int currentYear, int[] cycleNums, int end1, int end2,
            System.Collections.Generic.IDictionary<int, string> marks)
        {
            // Wraps calendar years into rows of nine by personal year. birthRow is the year that
            // opens the birth row, so the birth year lands in column pathR. With path 3 and birth
            // 1990, row 0 runs 1988–1996 and its first two cells lie before birth.
            int birthRow = birthYear - (pathR - 1);
            // Draws at least to age 89 and at most to 98: age 30 gives 89, age 95 gives 95 and age
            // 120 gives 98.
            int last = Math.Max(89, Math.Min(age, 98));
            // Rows needed to reach age last: path 3 with last 89 gives 91/9+1 = 11 rows, and h =
            // 92+484+68 = 644.
            int rows = (last + pathR - 1) / 9 + 1;
            double h = 92 + rows * 44 + 68;
            var c = New(740, h + 30);
            PcFrame(c, 740, h);
            PcText(c, 370, 38, "Life folded into nine-year rows", 16, Rose);
            PcText(c, 370, 56, "row — one nine-year cycle; column — personal year; red — milestones, gold — the current year", 11, Dim, 1, true);
            PcText(c, 40, 82, "age", 10, Dim, 0);
            for (int j = 1; j <= 9; j++) PcText(c, 130 + (j - 1) * 60, 82, j.ToString(), 14, Rose);
            for (int i = 0; i < rows; i++)
            {
                double y = 92 + i * 44;
                // Age range of row i, clipped at 0 for row 0: path 3 gives 0–6, 7–15 and 16–24.
                int a0 = Math.Max(0, 9 * i - (pathR - 1));
                int a1 = 9 * i + 8 - (pathR - 1);
                PcText(c, 92, y + 27, a0 == a1 ? a0.ToString() : a0 + "–" + a1, 10, Dim, 2);
                for (int j = 0; j < 9; j++)
                {
                    // born is a calendar year, and aa is the age reached in that year.
                    int born = birthRow + 9 * i + j;
                    double x = 100 + j * 60;
                    int aa = born - birthYear;
                    // Cells before birth or beyond last are drawn as empty hairline boxes.
                    if (aa < 0 || aa > last) { PcRect(c, x, y, 60, 44, null, Hair, 0.6); continue; }
                    bool tint = ((i + j) % 2 == 1);
                    PcRect(c, x, y, 60, 44, tint ? PcDeep : null, PcA(176, Ink), 0.6);
                    string mk = null;
                    bool isNow = (born == currentYear);
                    // marks is keyed by calendar year and may be null. mk stays null when there is
                    // no entry, so a current year without a milestone shows just "now".
                    bool hasM = marks != null && marks.TryGetValue(born, out mk);
                    if (isNow || hasM)
                    {
                        // The current year takes gold and a glow even when it also has a
                        // milestone; the milestone's label is then appended after "now".
                        Color g = isNow ? Gold : Rose;
                        var rc = PcRect(c, x + 2, y + 2, 56, 40, isNow ? A(48, Gold) : null, g, 1.4);
                        if (isNow) rc.Effect = PcGlow(Gold, 14, 0.8);
                        PcText(c, x + 30, y + 19, born.ToString(), 13, g, 1, false, null, isNow);
                        PcText(c, x + 30, y + 34, isNow ? (mk != null ? "now · " + mk : "now") : mk, 9.5, g, 1, true);
                    }
                    else PcText(c, x + 30, y + 27, born.ToString(), 12, Ink);
                }
            }
            // Finds the row holding each boundary age, with the same offset the rows use: path 3
            // with end1 25 gives row 3, which starts at age 25. The cycles then cover rows 0 to
            // end1Row−1, end1Row to end2Row−1, and end2Row to the last row.
            int end1Row = (end1 + pathR - 1) / 9, end2Row = (end2 + pathR - 1) / 9;
            var bd = new[] { new[] { 0, end1Row - 1 }, new[] { end1Row, end2Row - 1 }, new[] { end2Row, rows - 1 } };
            string[] nm = { "formative", "productive", "harvest" };
            for (int cidx = 0; cidx < 3; cidx++)
            {
                // The end row is clamped to the drawn rows, and a cycle left with no rows is
                // skipped.
                int r0 = bd[cidx][0], r1 = Math.Min(bd[cidx][1], rows - 1);
                if (r1 < r0) continue;
                double top = 92 + r0 * 44 + 3, bot = 92 + (r1 + 1) * 44 - 3, my = (top + bot) / 2;
                int begin = cidx == 0 ? 0 : (cidx == 1 ? end1 : end2);
                // A cycle is current when age runs from its start up to, but not including, the
                // next boundary; the harvest cycle has no upper end.
                bool hot = age >= begin && (cidx == 2 || age < (cidx == 0 ? end1 : end2));
                PcPath(c, "M650," + PcF(top) + " L658," + PcF(top) + " L658," + PcF(bot) + " L650," + PcF(bot), null, hot ? Gold : PcA(192, Gold), hot ? 2 : 1.4);
                PcText(c, 684, my, cycleNums[cidx + 1].ToString(), 22, hot ? Gold : Rose, 1, false, null, hot);
                PcText(c, 684, my + 16, nm[cidx], 9, hot ? Gold : Dim, 1, true);
            }
            // The boundary ages are turned into calendar years by adding them to birthYear.
            PcText(c, 370, 92 + rows * 44 + 42, "great cycles: " + cycleNums[1] + " (to " + (birthYear + end1) + "), " + cycleNums[2] + " (" + (birthYear + end1) + "–" + (birthYear + end2) + "), " + cycleNums[3] + " (from " + (birthYear + end2) + ")", 11, Ink, 1, true);
            PcCaption(c, 740, h + 6, "Life in nine-year rows: each row is a cycle from personal year 1 to 9; on the right, the three great cycles.");
            return c;
        }

        // --- Milestone wheel ------------------------------------------
        public static FrameworkElement CyMilestoneWheel(int pathR, string date, int py, System.Collections.Generic.IList<Tuple<string, int, string, bool>> marks)
        {
            // Places milestones on a nine-sector wheel centred at (280, 290). Each tuple's Item2
            // picks the personal year sector, Item1 and Item3 are the main and small text, and
            // Item4 draws the entry in gold. Entries whose Item2 is outside 1–9 are not drawn.
            var c = New(560, 590);
            PcFrame(c, 560, 560);
            PcText(c, 280, 36, "Milestones on the nine-year cycle", 15, Rose);
            PcRing(c, 280, 290, 150, 210, PcDeep);
            PcCircle(c, 280, 290, 210, null, Ink, 1.4);
            PcCircle(c, 280, 290, 150, null, Ink, 0.8);
            // The same angle rule as CyNineCircle: year py is centred at −90+40(py−1), so year 4
            // sits at 30°.
            double ang = -90 + 40 * (py - 1);
            PcSector(c, 280, 290, 60, 150, ang - 20, ang + 20, A(48, Gold), Gold, 1.2).Effect = PcGlow(Gold, 16, 0.7);
            PcSector(c, 280, 290, 150, 210, ang - 20, ang + 20, A(24, Gold), Gold, 0.8);
            PcCircle(c, 280, 290, 60, PcDeep, Ink, 0.8);
            for (int k = 1; k <= 9; k++)
            {
                double ak = -90 + 40 * (k - 1);
                // Spokes sit at mid−20, the sector boundaries, and run from the hub edge to the
                // outer ring.
                Point ep1 = PcPolar(280, 290, 60, ak - 20), ep2 = PcPolar(280, 290, 210, ak - 20);
                PcLine(c, ep1.X, ep1.Y, ep2.X, ep2.Y, Ink, 0.6);
                Point pn = PcPolar(280, 290, 105, ak);
                PcText(c, pn.X, pn.Y + 9, k.ToString(), 26, k == py ? Gold : Rose, 1, false, null, k == py);
                // marks is scanned once per year, and entries keep their input order within a
                // sector.
                var list = marks.Where(m => m.Item2 == k).ToList();
                if (list.Count == 0) continue;
                Point pm = PcPolar(280, 290, 180, ak);
                if (list.Count >= 3)
                {
                    double y = pm.Y + 4 - 6.5 * (list.Count - 1);
                    foreach (var m in list) { PcRuns(c, pm.X, y, 9.5, 1, false, null, PcR(m.Item1 + "  ", m.Item4 ? Gold : Ink), PcR(m.Item3, m.Item4 ? Gold : Dim)); y += 13; }
                }
                else
                {
                    // One or two entries use two lines each, 26 px apart: one entry sits at
                    // pm.Y−1, two at pm.Y−14 and pm.Y+12.
                    double y = pm.Y - 1 - 13 * (list.Count - 1);
                    foreach (var m in list)
                    {
                        Color ct = m.Item4 ? Gold : Ink, cd = m.Item4 ? Gold : Dim;
                        PcText(c, pm.X, y, m.Item1, 11, ct, 1, false, null, m.Item4);
                        PcText(c, pm.X, y + 12, m.Item3, 9, cd, 1, true);
                        y += 26;
                    }
                }
            }
            PcText(c, 280, 286, "path " + pathR, 13, Rose);
            PcText(c, 280, 304, date, 10, Ink);
            PcCaption(c, 560, 566, "Life's milestones set out by the numbers of the personal year: birth, the change of the great cycles and the years of the current cycle.");
            return c;
        }

        // === Pinnacles and challenges ============================
        public static FrameworkElement PinDiamondScheme(int cur)
        {
            // Draws into the canvas handed back through cv and returns lf. PinDiamond receives
            // three base letters, four sum labels, four difference labels and cur.
            var lf = SheetFrame(30, 16, 560, 592, out var cv);
            SheetTitle(cv, 310, 40, "Diamond of Pinnacles and Challenges", 16, Gold, false);
            PinDiamond(cv, new[] { "M", "D", "Y" }, 15, new[] { "M+D", "D+Y", "I+II", "M+Y" }, 15,
                new[] { "M−D", "D−Y", "1−2", "M−Y" }, 13, cur);
            return lf;
        }
    }
}
