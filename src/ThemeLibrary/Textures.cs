using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ThemeLibrary
{
    /// <summary>
    /// The decor drawn as a repeating tile: hexagons, contours, circuits, ornaments, ruled lines.
    /// Orbs, stars, grids, scanlines and the vignette are not tiles: the backdrop paints them itself.
    /// </summary>
    public static class Textures
    {
        public static readonly DecorKind[] PatternKinds =
        {
            DecorKind.Hexagons, DecorKind.Contours, DecorKind.Circuit, DecorKind.FlowerOfLife, DecorKind.Waves,
            DecorKind.ArtNouveau, DecorKind.WindowFlower, DecorKind.GreenPhosphor, DecorKind.ForzaOrdine,
            DecorKind.Fleur, DecorKind.AmberRuled
        };

        /// <summary>The ink of a pattern: faint accent on dark themes, faint text colour on light ones.</summary>
        public static Color PatternInk(Theme t, DecorKind kind)
        {
            if (kind == DecorKind.GreenPhosphor || kind == DecorKind.AmberRuled) return ColorMath.WithAlpha(t.Accent, 34);
            return ColorMath.WithAlpha(t.IsDark ? t.Accent2 : t.Text, (byte)(t.IsDark ? 30 : 22));
        }

        /// <summary>
        /// One tile of the pattern, at two device pixels per unit; <paramref name="size"/> is its size in units.
        /// Null for a kind that is not a pattern.
        /// </summary>
        public static BitmapSource Pattern(DecorKind kind, Color ink, out Size size)
        {
            size = Size.Empty;
            var brush = new SolidColorBrush(ink);
            var pen = new Pen(brush, 1);
            var v = new DrawingVisual();
            double w, h;
            using (DrawingContext dc = v.RenderOpen())
            {
                switch (kind)
                {
                    case DecorKind.Hexagons:
                        w = 60; h = 34.64;
                        Path(dc, pen, "M0,17.32 L10,0 30,0 40,17.32 30,34.64 10,34.64 Z M40,17.32 L60,17.32");
                        break;
                    case DecorKind.Contours:
                        w = h = 120;
                        for (int i = 1; i <= 5; i++) dc.DrawEllipse(null, pen, new Point(60 + i * 2, 60 - i), i * 12, i * 10);
                        break;
                    case DecorKind.Circuit:
                        w = h = 80;
                        Path(dc, pen, "M0,20 L25,20 40,35 55,35 70,20 80,20 M60,80 L60,58 50,48 M20,0 L20,60 M0,70 L8,70");
                        foreach (Point p in new[] { new Point(50, 48), new Point(20, 60), new Point(8, 70) })
                            dc.DrawEllipse(brush, null, p, 2.5, 2.5);
                        break;
                    case DecorKind.FlowerOfLife:
                        // circles of radius r on a hexagonal lattice of step r
                        w = 30; h = 52;
                        for (int j = -2; j <= 4; j++)
                            for (int i = -2; i <= 2; i++)
                                dc.DrawEllipse(null, pen, new Point(i * w + (j % 2 != 0 ? w / 2 : 0), j * h / 2), w, w);
                        break;
                    case DecorKind.Waves:
                        w = 80; h = 20;
                        Path(dc, pen, "M0,10 C20,0 20,0 40,10 S60,20 80,10");
                        break;
                    case DecorKind.ArtNouveau:
                        w = h = 120;
                        Path(dc, pen, "M0,120 C40,80 20,40 60,40 S100,0 120,0 M60,40 C80,60 60,90 90,100 M0,60 C20,60 30,75 30,90");
                        dc.DrawEllipse(null, pen, new Point(90, 100), 6, 6);
                        break;
                    case DecorKind.WindowFlower:
                        // a rose window: a ring of eight circles within a circle
                        w = h = 160;
                        dc.DrawEllipse(null, pen, new Point(80, 80), 62, 62);
                        dc.DrawEllipse(null, pen, new Point(80, 80), 10, 10);
                        for (int i = 0; i < 8; i++)
                        {
                            double a = i * Math.PI / 4;
                            dc.DrawEllipse(null, pen, new Point(80 + Math.Cos(a) * 31, 80 + Math.Sin(a) * 31), 31, 31);
                        }
                        break;
                    case DecorKind.GreenPhosphor:
                        w = h = 4;
                        dc.DrawRectangle(brush, null, new Rect(0, 0, 2, 2));
                        break;
                    case DecorKind.ForzaOrdine:
                        w = h = 48;
                        Path(dc, pen, "M0,0 L48,48 M48,0 L0,48 M24,18 L30,24 24,30 18,24 Z");
                        break;
                    case DecorKind.Fleur:
                        // a fleur-de-lis in the middle and at the corners: a diaper pattern
                        w = h = 64;
                        foreach (Point p in new[] { new Point(32, 32), new Point(0, 0), new Point(64, 0), new Point(0, 64), new Point(64, 64) })
                        {
                            dc.PushTransform(new TranslateTransform(p.X, p.Y));
                            Path(dc, pen, "M0,-12 C5,-6 5,0 0,6 C-5,0 -5,-6 0,-12 M0,2 C4,-6 12,-4 9,3 M0,2 C-4,-6 -12,-4 -9,3 M-6,6 L6,6 M0,6 L0,11");
                            dc.Pop();
                        }
                        break;
                    case DecorKind.AmberRuled:
                        w = 8; h = 28;
                        dc.DrawRectangle(brush, null, new Rect(0, 27, 8, 1));
                        break;
                    default:
                        return null;
                }
            }
            size = new Size(w, h);
            var bmp = new RenderTargetBitmap((int)Math.Round(w * 2), (int)Math.Round(h * 2), 192, 192, PixelFormats.Pbgra32);
            bmp.Render(v);
            bmp.Freeze();
            return bmp;
        }

        static void Path(DrawingContext dc, Pen pen, string data)
        {
            dc.DrawGeometry(null, pen, Geometry.Parse(data));
        }
    }
}
