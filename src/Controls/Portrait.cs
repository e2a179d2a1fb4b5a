/*
 * Builds WPF canvas figures for a reading by placing shapes at absolute coordinates.
 * Constellation, Cells and Columns each size a Canvas, lay a faint Halo behind everything, then
 * call Arrow and Orb for each tile. A Canvas paints its children in the order they are added, so
 * halos sit under arrows and arrows sit under orbs. Orb and Text measure their TextBlocks before
 * layout so the text can be centred on a point. Tones come from the four palette colours and are
 * picked by index or by flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Numerograph.Core;

namespace Numerograph.Controls
{
    /// <summary>
    /// Figures for a reading, drawn on a canvas from glowing orbs, arrows and soft halos,
    /// all in one shared palette.
    /// </summary>
    public static class Portrait
    {
        // the palette shared by every figure in the app
        public static Color Gold    => Schemes.Gold;
        public static Color Emerald => Schemes.Emerald;
        public static Color Rose    => Schemes.Rose;
        public static Color Ink     => Schemes.Ink;

        /// <summary>
        /// Rose and Emerald map to their own colours, and any other Tone value falls back to Gold.
        /// </summary>
        public static Color ToneColor(Tone t) => t == Tone.Rose ? Rose : t == Tone.Emerald ? Emerald : Gold;

        /// <summary>The first tile as a centre orb, the others on a ring around it, each with an arrow toward the centre.</summary>
        public static FrameworkElement Constellation(IList<Tile> tiles)
        {
            // Null or empty input still returns a blank 200 by 200 canvas, so callers always get
            // an element to host.
            if (tiles == null || tiles.Count == 0) return new Canvas { Width = 200, Height = 200 };
            var c = new Canvas { Width = 520, Height = 520 };
            double cx = 260, cy = 248;
            Halo(c, cx, cy, 210, Gold);
            int n = tiles.Count;
            // A lone tile gets a slightly larger orb (48 instead of 46) and no ring or arrows.
            if (n == 1) { Orb(c, cx, cy, 48, tiles[0].Value, tiles[0].Label, tiles[0].Note, Gold); return c; }
            Orb(c, cx, cy, 46, tiles[0].Value, tiles[0].Label, tiles[0].Note, Gold);
            int rim = n - 1;
            // The ring widens from 168 to 186 once more than four tiles surround the centre.
            double R = rim <= 4 ? 168 : 186;
            for (int i = 1; i < n; i++)
            {
                // Angles start at -π/2, which is straight up because canvas y grows downward, and
                // step evenly by 2π/rim. With four rim tiles the orbs land at (260, 80), (428,
                // 248), (260, 416) and (92, 248).
                double a = -Math.PI / 2 + 2 * Math.PI * (i - 1) / rim;
                double x = cx + R * Math.Cos(a), y = cy + R * Math.Sin(a);
                // Tones cycle by index: Emerald for 1, 4, 7…, Rose for 2, 5, 8… and Gold for 3, 6,
                // 9….
                var tone = i % 3 == 1 ? Emerald : (i % 3 == 2 ? Rose : Gold);
                // The arrow is added before its orb, so the orb paints over the arrow's tail.
                Arrow(c, new Point(x, y), new Point(cx, cy), tone);
                Orb(c, x, y, 34, tiles[i].Value, tiles[i].Label, tiles[i].Note, tone);
            }
            return c;
        }

        /// <summary>A board of orbs, rows by columns: empty cells dimmed, hot cells in gold.</summary>
        public static FrameworkElement Cells(int rows, int cols, string[] values, string[] captions,
                                             bool[] hot = null)
        {
            const double cell = 118, margin = 56;
            // Half the margin is left on each side of the grid, and 8 more at the bottom for
            // captions under the last row. A 3 by 3 board is 410 by 418.
            double w = margin + cols * cell, h = margin + rows * cell + 8;
            var c = new Canvas { Width = w, Height = h };
            Halo(c, w / 2, h / 2, Math.Max(w, h) * 0.42, Emerald);
            // The loop stops at the grid size or at the end of values, whichever comes first.
            // Extra values are ignored, and cells past the end of values are not drawn.
            for (int i = 0; i < rows * cols && i < values.Length; i++)
            {
                // Cells fill row by row. With 3 columns, index 4 is row 1, column 1, centred at
                // (205, 205).
                int r = i / cols, col = i % cols;
                double x = margin / 2 + col * cell + cell / 2;
                double y = margin / 2 + r * cell + cell / 2;
                bool empty = string.IsNullOrEmpty(values[i]);
                // A hot array shorter than the board leaves the remaining cells not hot. Missing
                // captions likewise become null labels, which Orb skips.
                bool isHot = hot != null && i < hot.Length && hot[i];
                var tone = empty ? Color.FromRgb(0x6A, 0x7A, 0x6C) : (isHot ? Gold : Emerald);
                // Orb size shows the state: empty cells shrink to 22 and show a dash, hot cells
                // grow to 40, and the rest are 32. No note is passed, so these orbs get no
                // tooltip.
                Orb(c, x, y, empty ? 22 : (isHot ? 40 : 32), empty ? "—" : values[i],
                    captions != null && i < captions.Length ? captions[i] : null, null, tone);
            }
            return c;
        }

        /// <summary>The centre orb on the left, the numbers as a column on the right,
        /// each with an arrow pointing to the centre.</summary>
        public static FrameworkElement Columns(Tile center, IList<Tile> orbit)
        {
            // An absent or empty orbit still reserves one row so the centre orb fits.
            int n = Math.Max(1, orbit == null ? 1 : orbit.Count);
            double height = 56 + n * 92 + 28;             // headroom for the captions above the rings
            var c = new Canvas { Width = 356, Height = height };
            Text(c, 103, 8, "Centre", 13, Color.FromArgb(176, 0x5E, 0xE0, 0xB5));
            Text(c, 253, 8, "Numbers", 13, Color.FromArgb(176, 0xF4, 0xC9, 0x5D));
            // each orb is drawn about (y) and reaches up/down 44 (centre) / 30 (result): the first
            // / last row must not touch the very top / bottom edge
            double mid = 56 + n * 92 / 2.0;
            // The centre orb sits halfway down the rows (mid = 56 + 46n). For three rows mid is
            // 194, level with the middle row.
            Orb(c, 103, mid, 44, center.Value, center.Label, center.Note, Gold);
            if (orbit != null)
                for (int i = 0; i < orbit.Count; i++)
                {
                    // Each row has a 92-unit band starting at 56. For three rows the orbs sit at y
                    // = 102, 194 and 286.
                    double y = 56 + i * 92 + 46;          // rows centred on their band
                    Arrow(c, new Point(253, y), new Point(103, mid), Emerald);
                    Orb(c, 253, y, 30, orbit[i].Value, orbit[i].Label, orbit[i].Note, i % 2 == 0 ? Emerald : Rose);
                }
            return c;
        }

        // ---------------------------------------------------------------- primitives

        public static void Orb(Canvas canvas, double cx, double cy, double r,
                               string value, string label, string note, Color tone)
        {
            // The ring has radius r and is centred on (cx, cy). It combines a tinted stroke, a
            // radial fill lit from the upper left, and a zero-depth drop shadow in the tone that
            // reads as a glow.
            var ring = new Ellipse
            {
                Width = r * 2, Height = r * 2,
                Stroke = new SolidColorBrush(Color.FromArgb(160, tone.R, tone.G, tone.B)),
                StrokeThickness = 1.3,
                Fill = new RadialGradientBrush
                {
                    GradientOrigin = new Point(0.35, 0.28),
                    GradientStops =
                    {
                        new GradientStop(Color.FromArgb(85, 255, 255, 255), 0),
                        new GradientStop(Color.FromArgb(40, tone.R, tone.G, tone.B), 0.55),
                        new GradientStop(Color.FromArgb(18, 0x00, 0x18, 0x10), 1),
                    }
                },
                Effect = new DropShadowEffect
                {
                    BlurRadius = 20, ShadowDepth = 0, Color = tone, Opacity = 0.7
                }
            };
            Canvas.SetLeft(ring, cx - r); Canvas.SetTop(ring, cy - r);
            canvas.Children.Add(ring);

            // Values longer than four characters drop from 0.85r to 0.55r in font size, and a null
            // value shows as empty text.
            var num = new TextBlock
            {
                Text = value ?? "",
                FontFamily = new FontFamily("Segoe UI Light"),
                FontSize = (value != null && value.Length > 4) ? r * 0.55 : r * 0.85,
                Foreground = new SolidColorBrush(tone),
                IsHitTestVisible = false
            };
            // Measuring with unbounded space fills DesiredSize before any layout pass. The next
            // lines need that size to centre the text on (cx, cy).
            num.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(num, cx - num.DesiredSize.Width / 2);
            Canvas.SetTop(num, cy - num.DesiredSize.Height / 2 - (string.IsNullOrEmpty(label) ? 0 : 2));
            canvas.Children.Add(num);

            if (!string.IsNullOrEmpty(label))
            {
                var lab = new TextBlock
                {
                    Text = label,
                    FontSize = 12,
                    Foreground = new SolidColorBrush(Color.FromArgb(200, Ink.R, Ink.G, Ink.B)),
                    IsHitTestVisible = false
                };
                lab.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Canvas.SetLeft(lab, cx - lab.DesiredSize.Width / 2);
                // The label hangs 2 units below the ring's bottom edge, centred horizontally, and
                // the number above is lifted 2 units to make room.
                Canvas.SetTop(lab, cy + r + 2);
                canvas.Children.Add(lab);
            }
            // Only a non-empty note adds a tooltip, and it is attached to the ring. The text
            // blocks turn off hit testing, so pointing at the number still reaches the ring
            // underneath.
            if (!string.IsNullOrEmpty(note))
            {
                var sp = new StackPanel();
                sp.Children.Add(new TextBlock { Text = label + "  " + value, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(tone) });
                sp.Children.Add(new TextBlock { Text = note, Margin = new Thickness(0, 3, 0, 0) });
                ring.ToolTip = sp;
            }
        }

        public static void Arrow(Canvas canvas, Point from, Point to, Color tone)
        {
            // trimmed into the orbs so it never hides behind them; ends in a filled
            // arrowhead pointing toward 'to'
            Vector u = to - from;
            double len = u.Length;
            // Points closer than 8 units apart draw nothing, which also avoids dividing by a zero
            // length.
            if (len < 8) return;
            u /= len;
            // The shaft starts 36 past 'from' and the tip stops 50 short of 'to'. This leaves both
            // ends just outside the orb radii the layouts use: 34 or 30 at the tail, 46 or 44 at
            // the head.
            Point a = from + u * 36, b = to - u * 50;
            Vector p = new Vector(-u.Y, u.X);
            // The head is a triangle reaching 9 units back from the tip and 4.5 units to each side
            // along p, the unit perpendicular.
            Point tip = b, b1 = b - u * 9 + p * 4.5, b2 = b - u * 9 - p * 4.5;
            var geo = new PathGeometry();
            var shaft = new PathFigure { StartPoint = a, IsFilled = false };
            // The shaft ends 6 units short of the tip, inside the head, so its stroke does not
            // poke past the point.
            shaft.Segments.Add(new LineSegment(b - u * 6, true));
            geo.Figures.Add(shaft);
            var head = new PathFigure { StartPoint = tip, IsClosed = true, IsFilled = true };
            head.Segments.Add(new LineSegment(b1, true));
            head.Segments.Add(new LineSegment(b2, true));
            geo.Figures.Add(head);
            var brush = new SolidColorBrush(Color.FromArgb(176, tone.R, tone.G, tone.B));
            // One semi-transparent brush strokes and fills the head. The shaft figure is unfilled,
            // so only its line shows.
            canvas.Children.Add(new Path { Data = geo, Stroke = brush, Fill = brush, StrokeThickness = 1.5 });
        }

        private static void Halo(Canvas canvas, double cx, double cy, double r, Color tone)
        {
            // The halo is a disc fading from a faint tone at the centre to fully transparent at
            // radius r. It ignores hit testing, so it does not catch the mouse.
            var halo = new Ellipse
            {
                Width = r * 2, Height = r * 2, IsHitTestVisible = false,
                Fill = new RadialGradientBrush
                {
                    GradientStops =
                    {
                        new GradientStop(Color.FromArgb(40, tone.R, tone.G, tone.B), 0),
                        new GradientStop(Color.FromArgb(0, tone.R, tone.G, tone.B), 1),
                    }
                }
            };
            Canvas.SetLeft(halo, cx - r); Canvas.SetTop(halo, cy - r);
            canvas.Children.Add(halo);
        }

        private static void Text(Canvas canvas, double cx, double top, string s, double size, Color c)
        {
            // The text is centred horizontally on cx, while top fixes its upper edge. Columns uses
            // this for its column headings.
            var t = new TextBlock { Text = s, FontSize = size, Foreground = new SolidColorBrush(c), IsHitTestVisible = false };
            t.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(t, cx - t.DesiredSize.Width / 2);
            Canvas.SetTop(t, top);
            canvas.Children.Add(t);
        }
    }
}
