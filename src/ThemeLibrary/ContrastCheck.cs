using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ThemeLibrary
{
    /// <summary>Одна проверка пары цветов.</summary>
    public sealed class ContrastCheck
    {
        public string Name { get; internal set; }
        /// <summary>Цвет текста — уже выведенный поверх подложки.</summary>
        public Color Foreground { get; internal set; }
        /// <summary>Подложка.</summary>
        public Color Background { get; internal set; }
        /// <summary>Реальное отношение, по WCAG.</summary>
        public double Ratio { get; internal set; }
        /// <summary>Минимум для этой пары — 4.5 для текста, 3.0 для крупного.</summary>
        public double Required { get; internal set; }
        /// <summary>
        /// Equality passes: a ratio of exactly 4.5 meets Body.
        /// </summary>
        public bool Passed => Ratio >= Required;

        public override string ToString()
            => string.Format("{0}: {1:0.0} (нужно {2:0.#}) {3}", Name, Ratio, Required, Passed ? "✓" : "✗");
    }

    /// <summary>
    /// Проверяет, что в теме не слипся цвет текста и цвет фона.
    /// </summary>
    /// <remarks>
    /// Считается не по тому, что задано в теме, а по тому, что в самом деле легло
    /// в ресурсы: подложки накладываются друг на друга так же, как на экране.
    /// </remarks>
    public static class ThemeContrast
    {
        /// <summary>WCAG AA для обычного текста.</summary>
        private const double Body = 4.5;
        /// <summary>WCAG AA для крупного и для графики — кнопок, бортов, значков.</summary>
        private const double Large = 3.0;
        /// <summary>
        /// Returns one check per text/background pair of the built theme. Colours are stacked from
        /// the bottom up: the window first, then the card or title bar, then the title strip over
        /// the bar. Each layer is measured against what really lies beneath it.
        /// </summary>
        public static IList<ContrastCheck> Check(Theme t)
        {
            if (t == null) throw new ArgumentNullException("t");
            // The built dictionary is measured rather than the theme's raw colours, so gradients,
            // images and translucency are counted.
            ResourceDictionary d = ThemeBuilder.Build(t);
            // Средний цвет подложек — там, где сам цвет градиент или узор.
            Color window = Average(d["Theme.Window.Background"] as Brush, t.Background2);
            // Layers without a usable brush fall back to Transparent. Over with alpha 0 returns
            // the colour beneath unchanged, so a missing key just shows the window. Only the
            // window falls back to Background2, since nothing lies under it.
            Color card = Over(Average(d["Theme.Card.Background"] as Brush, Colors.Transparent), window);
            Color bar = Over(Average(d["Theme.TitleBar.Background"] as Brush, Colors.Transparent), window);
            Color title = Over(Average(d["Theme.TitleText.Background"] as Brush, Colors.Transparent), bar);
            return new List<ContrastCheck>
            {
                Pair("Текст на фоне окна", t.Text, window, Body),
                Pair("Тусклый текст на фоне окна", t.TextDim, window, Large),
                Pair("Акцент на фоне окна", t.Accent, window, Large),
                Pair("Заголовок окна", Brush(d, "Theme.Title.Foreground"), title, Large),
                Pair("Текст на панели", t.Text, card, Body),
                // Подписи полей идут мелким капсом: это текст, а не заголовок.
                Pair("Подпись на панели", Brush(d, "Theme.Label.Foreground"), card, Body),
                Pair("Заголовок панели", Brush(d, "Theme.Card.TitleForeground"), card, Large),
                Layer(d, "Кнопка", "Theme.Button.Foreground", "Theme.Button.Background", card, Body),
                Layer(d, "Главная кнопка", "Theme.AccentButton.Foreground", "Theme.AccentButton.Background", card, Large),
                Layer(d, "Поле ввода", "Theme.Field.Foreground", "Theme.Field.Background", card, Body),
                Layer(d, "Табло", "Theme.Lcd.Foreground", "Theme.Lcd.Background", card, Body),
                Layer(d, "Выбранный пункт", "Theme.Item.SelectedForeground", "Theme.Item.Selected", card, Large),
                Layer(d, "Заголовок таблицы", "Theme.Grid.HeaderForeground", "Theme.Grid.Header", card, Large),
                Pair("Вкладка", Brush(d, "Theme.Tab.Foreground"), card, Large),
            };
        }

        /// <summary>Отношение контрастности по WCAG (от 1 до 21).</summary>
        public static double Ratio(Color a, Color b)
        {
            // The order of the arguments does not matter. Black on white gives (1 + 0.05) / (0 +
            // 0.05) = 21, and identical colours give 1.
            double la = Luminance(a), lb = Luminance(b);
            return (Math.Max(la, lb) + 0.05) / (Math.Min(la, lb) + 0.05);
        }

        /// <summary>
        /// Пара «текст — полоска»: кнопка, поле, вкладка, строка.
        /// </summary>
        /// <remarks>
        /// Заливка полоски сначала накладывается на то, что под ней,
        /// и текст сравнивается уже с получившимся цветом.
        /// </remarks>
        private static ContrastCheck Layer(ResourceDictionary d, string name,
            string fgKey, string bgKey, Color under, double required)
        {
            Color bg = Over(Average(d[bgKey] as Brush, Colors.Transparent), under);
            return Pair(name, Brush(d, fgKey), bg, required);
        }

        private static ContrastCheck Pair(string name, Color fg, Color bg, double required)
        {
            // Translucent text is first blended onto its background, so Foreground and Ratio
            // describe the colour actually seen. A missing foreground key yields Transparent,
            // which blends into the background itself and gives ratio 1.
            fg = Over(fg, bg);
            return new ContrastCheck
            {
                Name = name,
                Foreground = fg,
                Background = bg,
                Ratio = Ratio(fg, bg),
                Required = required,
            };
        }

        private static Color Brush(ResourceDictionary d, string key)
            => Average(d[key] as Brush, Colors.Transparent);

        /// <summary>
        /// Reduces any brush to one colour. A solid brush gives its colour, a gradient the mean of
        /// its stops, and a bitmap image its mean pixel. Anything else, including null, gives
        /// fallback.
        /// </summary>
        private static Color Average(Brush brush, Color fallback)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid != null) return solid.Color;
            GradientBrush gb = brush as GradientBrush;
            // The Count check keeps Mean from dividing by zero.
            if (gb != null && gb.GradientStops.Count > 0)
                return Mean(gb.GradientStops.Select(s => s.Color));
            ImageBrush ib = brush as ImageBrush;
            BitmapSource bmp = ib == null ? null : ib.ImageSource as BitmapSource;
            if (bmp != null) return MeanOf(bmp);
            return fallback;
        }

        /// <summary>
        /// Средний цвет растра; растр не в 32-битном формате сперва переводится в Bgr32.
        /// </summary>
        private static Color MeanOf(BitmapSource bmp)
        {
            // Bgr32, Bgra32 and Pbgra32 all store 4 bytes per pixel, which the int buffer and the
            // w * 4 stride rely on. Other formats are converted first.
            BitmapSource src = bmp.Format == PixelFormats.Bgr32 ||
                               bmp.Format == PixelFormats.Bgra32 ||
                               bmp.Format == PixelFormats.Pbgra32
                ? bmp
                : new FormatConvertedBitmap(bmp, PixelFormats.Bgr32, null, 0);
            int w = src.PixelWidth, h = src.PixelHeight;
            int[] px = new int[w * h];
            src.CopyPixels(px, w * 4, 0);
            long r = 0, g = 0, b = 0;
            // Берётся каждая седьмая точка.
            for (int i = 0; i < px.Length; i += 7)
            {
                // A little-endian int holds B in the low byte, then G, then R. The top byte is
                // ignored, and the result is opaque.
                r += (px[i] >> 16) & 0xFF;
                g += (px[i] >> 8) & 0xFF;
                b += px[i] & 0xFF;
            }
            // Equals the number of sampled indices 0, 7, 14 and so on. For 20 pixels, (20 + 6) / 7
            // = 3.
            long n = (px.Length + 6) / 7;
            return Color.FromRgb((byte)(r / n), (byte)(g / n), (byte)(b / n));
        }

        /// <summary>
        /// Stops count equally whatever their offsets. Alpha is averaged too, so translucent stops
        /// stay translucent for Over.
        /// </summary>
        private static Color Mean(IEnumerable<Color> colors)
        {
            double a = 0, r = 0, g = 0, b = 0;
            int n = 0;
            foreach (Color c in colors) { a += c.A; r += c.R; g += c.G; b += c.B; n++; }
            return Color.FromArgb((byte)(a / n), (byte)(r / n), (byte)(g / n), (byte)(b / n));
        }

        /// <summary>
        /// Blends top over bottom; the bottom's alpha is ignored and the result is opaque. Red 255
        /// at alpha 128 over black gives 255 × 0.502 ≈ 128.
        /// </summary>
        private static Color Over(Color top, Color bottom)
        {
            double a = top.A / 255.0;
            return Color.FromRgb(
                (byte)Math.Round(top.R * a + bottom.R * (1 - a)),
                (byte)Math.Round(top.G * a + bottom.G * (1 - a)),
                (byte)Math.Round(top.B * a + bottom.B * (1 - a)));
        }

        /// <summary>
        /// Relative luminance from linearised channels, from 0 for black to 1 for white; green
        /// weighs most.
        /// </summary>
        private static double Luminance(Color c)
            => 0.2126 * Channel(c.R) + 0.7152 * Channel(c.G) + 0.0722 * Channel(c.B);

        private static double Channel(byte v)
        {
            double cs = v / 255.0;
            // Small values are scaled linearly, and the rest follow the 2.4 power curve.
            return cs <= 0.03928 ? cs / 12.92 : Math.Pow((cs + 0.055) / 1.055, 2.4);
        }
    }
}
