using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ThemeLibrary
{
    /// <summary>
    /// The window's background drawn from its theme: the paper or gradient, the decor (orbs, stars, grids, tiled
    /// patterns, scanlines, vignette) and the frame. It is drawn again only on resize, theme change and a change of
    /// <see cref="ThemeManager.AnimationsChanged"/>; while animations are on and the theme is animated, the first
    /// <see cref="ThemeManager.DriftingOrbs"/> orbs drift: a timer at <see cref="ThemeManager.BackdropFrameRate"/> moves
    /// their transforms, and the still layers are not drawn again. It ticks only while the backdrop is shown.
    /// </summary>
    public class Backdrop : FrameworkElement
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register(nameof(Theme), typeof(Theme),
            typeof(Backdrop), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                (d, e) => ((Backdrop)d).UpdateDrift()));

        /// <summary>Where the three orbs stand, as parts of the width and height.</summary>
        static readonly Point[] OrbAt = { new Point(0.12, 0.12), new Point(0.95, 0.85), new Point(0.56, 0.08) };

        public Theme Theme
        {
            get { return (Theme)GetValue(ThemeProperty); }
            set { SetValue(ThemeProperty, value); }
        }

        Theme tilesFor;
        List<Brush> tiles;
        readonly TranslateTransform[] drift = { new TranslateTransform(), new TranslateTransform(), new TranslateTransform() };
        readonly DispatcherTimer timer = new DispatcherTimer();
        readonly DateTime start = DateTime.UtcNow;
        bool loaded;
        Window window;

        public Backdrop()
        {
            timer.Tick += (s, e) => Drift();
            Loaded += (s, e) =>
            {
                Detach();
                loaded = true;
                ThemeManager.AnimationsChanged += OnAnimationsChanged;
                window = Window.GetWindow(this);
                if (window != null) window.StateChanged += OnWindowStateChanged;
                // the settings may have changed while it was unloaded
                InvalidateVisual();
                UpdateDrift();
            };
            Unloaded += (s, e) =>
            {
                Detach();
                UpdateDrift();
            };
            IsVisibleChanged += (s, e) => UpdateDrift();
        }

        void Detach()
        {
            loaded = false;
            ThemeManager.AnimationsChanged -= OnAnimationsChanged;
            if (window != null) window.StateChanged -= OnWindowStateChanged;
            window = null;
        }

        void OnAnimationsChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
            UpdateDrift();
        }

        void OnWindowStateChanged(object sender, EventArgs e) => UpdateDrift();

        /// <summary>How many of the theme's orbs drift: none with animations off, a still theme or no orbs.</summary>
        static int Drifting(Theme t)
        {
            return ThemeManager.AnimationsEnabled && t.Animated && (t.Decor & DecorKind.Orbs) != 0 ? ThemeManager.DriftingOrbs : 0;
        }

        /// <summary>Runs the timer while orbs drift and the backdrop is shown: loaded, visible, not minimised.</summary>
        void UpdateDrift()
        {
            Theme t = Theme;
            if (loaded && IsVisible && (window == null || window.WindowState != WindowState.Minimized) && t != null && Drifting(t) > 0)
            {
                timer.Interval = TimeSpan.FromSeconds(1.0 / ThemeManager.BackdropFrameRate);
                Drift();
                timer.Start();
            }
            else timer.Stop();
        }

        /// <summary>Moves the orbs slowly round their places; the centres stay on the backdrop.</summary>
        void Drift()
        {
            double w = ActualWidth, h = ActualHeight, m = Math.Max(w, h), s = (DateTime.UtcNow - start).TotalSeconds;
            for (int i = 0; i < drift.Length; i++)
            {
                double x = OrbAt[i].X * w, y = OrbAt[i].Y * h;
                drift[i].X = Math.Max(0, Math.Min(w, x + Math.Sin(s / 9 + 2 * i) * m * 0.03)) - x;
                drift[i].Y = Math.Max(0, Math.Min(h, y + Math.Cos(s / 11 + 2 * i) * m * 0.03)) - y;
            }
        }

        /// <summary>The width of the frame's band along the window edge; 0 without a frame.</summary>
        internal static double FrameBand(Theme t)
        {
            if (t.Frame == FrameKind.None) return 0;
            return t.Frame == FrameKind.Egyptian || t.Frame == FrameKind.Runic ? 48 : 34;
        }

        protected override void OnRender(DrawingContext dc)
        {
            Theme t = Theme;
            if (t == null) return;
            double w = ActualWidth, h = ActualHeight;
            var all = new Rect(0, 0, w, h);
            dc.DrawRectangle(ThemeBuilder.WindowBackground(t), null, all);
            DecorKind decor = t.Decor;
            if ((decor & DecorKind.Orbs) != 0)
            {
                double m = Math.Max(w, h);
                int drifting = Drifting(t);
                Orb(dc, t.Orb1, 0.50, new Point(OrbAt[0].X * w, OrbAt[0].Y * h), 0.30 * m, drifting > 0 ? drift[0] : null);
                Orb(dc, t.Orb2, 0.50, new Point(OrbAt[1].X * w, OrbAt[1].Y * h), 0.36 * m, drifting > 1 ? drift[1] : null);
                Orb(dc, t.Orb3, 0.35, new Point(OrbAt[2].X * w, OrbAt[2].Y * h), 0.22 * m, drifting > 2 ? drift[2] : null);
            }
            if ((decor & DecorKind.Stars) != 0)
            {
                var r = new Random(7);
                for (int i = 0, n = (int)(w * h / 4200); i < n; i++)
                {
                    var p = new Point(r.NextDouble() * w, r.NextDouble() * h);
                    double size = 0.35 + r.NextDouble() * 1.1;
                    Color c = ColorMath.WithAlpha(i % 4 == 1 ? t.Accent : Colors.White, (byte)(255 * (0.25 + r.NextDouble() * 0.75)));
                    dc.DrawEllipse(new SolidColorBrush(c), null, p, size, size);
                }
            }
            if ((decor & DecorKind.PolarGrid) != 0)
            {
                var pen = new Pen(new SolidColorBrush(ColorMath.WithAlpha(t.Accent2, 34)), 0.8);
                var o = new Point(w * 0.74, h * 0.70);
                double reach = Math.Sqrt(Math.Pow(Math.Max(o.X, w - o.X), 2) + Math.Pow(Math.Max(o.Y, h - o.Y), 2));
                double unit = Math.Max(60, Math.Min(w, h) * 0.13);
                for (int i = 1; unit * i < reach; i++) dc.DrawEllipse(null, pen, o, unit * i, unit * i);
                for (int a = 0; a < 360; a += 15)
                    dc.DrawLine(pen, o, new Point(o.X + Math.Cos(a * Math.PI / 180) * reach, o.Y + Math.Sin(a * Math.PI / 180) * reach));
            }
            if ((decor & DecorKind.Grid) != 0)
            {
                var pen = new Pen(new SolidColorBrush(ColorMath.WithAlpha(t.Accent, 20)), 1);
                for (double x = 0.5; x < w; x += 40) dc.DrawLine(pen, new Point(x, 0), new Point(x, h));
                for (double y = 0.5; y < h; y += 40) dc.DrawLine(pen, new Point(0, y), new Point(w, y));
            }
            // the tiles are rendered once per theme, not on every resize
            if (tilesFor != t)
            {
                tilesFor = t;
                tiles = new List<Brush>();
                foreach (DecorKind kind in Textures.PatternKinds)
                {
                    if ((decor & kind) == 0) continue;
                    Size size;
                    BitmapSource tile = Textures.Pattern(kind, Textures.PatternInk(t, kind), out size);
                    tiles.Add(new ImageBrush(tile)
                    {
                        TileMode = TileMode.Tile, ViewportUnits = BrushMappingMode.Absolute,
                        Viewport = new Rect(0, 0, size.Width, size.Height)
                    });
                }
            }
            foreach (Brush tile in tiles) dc.DrawRectangle(tile, null, all);
            if ((decor & DecorKind.Scanlines) != 0)
            {
                Brush scan = new SolidColorBrush(Color.FromArgb(22, 0, 0, 0));
                for (double y = 0; y < h; y += 3) dc.DrawRectangle(scan, null, new Rect(0, y, w, 1));
            }
            if ((decor & DecorKind.Vignette) != 0)
            {
                Color dark = t.IsDark ? ColorMath.Darken(t.Background1, 0.75) : ColorMath.Lighten(t.TextDim, 0.15);
                var stops = new GradientStopCollection
                {
                    new GradientStop(ColorMath.WithAlpha(dark, 0), 0.55),
                    new GradientStop(ColorMath.WithAlpha(dark, (byte)(t.IsDark ? 64 : 46)), 0.8),
                    new GradientStop(ColorMath.WithAlpha(dark, (byte)(t.IsDark ? 144 : 112)), 1)
                };
                dc.DrawRectangle(new RadialGradientBrush(stops) { RadiusX = 0.71, RadiusY = 0.71 }, null, all);
            }
            Frame(dc, t, w, h);
        }

        /// <summary>An orb; a drifting one is drawn under its transform, which the timer moves.</summary>
        static void Orb(DrawingContext dc, Color c, double opacity, Point at, double radius, Transform move)
        {
            Color lit = ColorMath.WithAlpha(c, (byte)(c.A * opacity));
            var stops = new GradientStopCollection
            {
                new GradientStop(lit, 0),
                new GradientStop(ColorMath.WithAlpha(lit, (byte)(lit.A * 0.45)), 0.5),
                new GradientStop(ColorMath.WithAlpha(lit, 0), 1)
            };
            if (move != null) dc.PushTransform(move);
            dc.DrawEllipse(new RadialGradientBrush(stops), null, at, radius, radius);
            if (move != null) dc.Pop();
        }

        /// <summary>The frame: ruled lines in the band along the edge, with rivets or corner marks by kind.</summary>
        static void Frame(DrawingContext dc, Theme t, double w, double h)
        {
            // Stand-in: the ornaments of the frames ArtNouveau, Egyptian, Engraved, Seal, Meander, ArtDeco, Celtic, Arabesque,
            // Runic and Victorian are missing art, so they are drawn below as plain ruled bands with corner marks.
            double band = FrameBand(t);
            if (band == 0 || w < band * 2 || h < band * 2) return;
            Color ink = t.Frame == FrameKind.DoubleGold ? t.Accent2 : t.Family == ThemeFamily.Terminal ? t.Accent : t.Edge;
            var brush = new SolidColorBrush(ink);
            Action<double, Pen> line = (inset, pen) => dc.DrawRectangle(null, pen, new Rect(inset, inset, w - 2 * inset, h - 2 * inset));
            switch (t.Frame)
            {
                case FrameKind.TripleLine:
                    line(8, new Pen(brush, 1)); line(12, new Pen(brush, 1)); line(band - 8, new Pen(brush, 1));
                    return;
                case FrameKind.DoubleGold:
                    line(8, new Pen(brush, 3)); line(14, new Pen(brush, 1));
                    return;
                case FrameKind.Poster:
                    line(band / 2, new Pen(brush, 4));
                    return;
                case FrameKind.Stitched:
                    line(band / 2, new Pen(brush, 1.5) { DashStyle = new DashStyle(new double[] { 4, 3 }, 0) });
                    return;
                case FrameKind.Riveted:
                    line(band - 8, new Pen(brush, 2));
                    for (double x = band / 2; x < w; x += 40)
                    {
                        dc.DrawEllipse(brush, null, new Point(x, band / 2), 2.5, 2.5);
                        dc.DrawEllipse(brush, null, new Point(x, h - band / 2), 2.5, 2.5);
                    }
                    for (double y = band / 2 + 40; y < h - band; y += 40)
                    {
                        dc.DrawEllipse(brush, null, new Point(band / 2, y), 2.5, 2.5);
                        dc.DrawEllipse(brush, null, new Point(w - band / 2, y), 2.5, 2.5);
                    }
                    return;
            }
            line(8, new Pen(brush, 2));
            line(band - 8, new Pen(brush, 1));
            // a mark in each corner: a ring for the Victorian frame, a diamond for the others
            double s = band / 2 - 6;
            foreach (Point p in new[] { new Point(band / 2, band / 2), new Point(w - band / 2, band / 2),
                                        new Point(band / 2, h - band / 2), new Point(w - band / 2, h - band / 2) })
            {
                if (t.Frame == FrameKind.Victorian) dc.DrawEllipse(null, new Pen(brush, 1.5), p, s, s);
                else dc.DrawGeometry(brush, null, Geometry.Parse(FormattableString.Invariant(
                    $"M{p.X},{p.Y - s} L{p.X + s},{p.Y} {p.X},{p.Y + s} {p.X - s},{p.Y} Z")));
            }
        }
    }
}
