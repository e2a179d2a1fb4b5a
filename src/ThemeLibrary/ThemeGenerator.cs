/*
 * Builds a random colour theme from one base hue, repeatable from its seed. Generate sets up one
 * seeded Random, then picks a harmony, a family and a base hue. Hues turns these into two accent
 * hues, and one of five family builders fills in every colour, texture, font and radius. The theme
 * is then named and passed to Fix, which reruns the contrast checks and nudges failing colours in
 * fixed steps. All random draws come from that one Random in a fixed order, so the same seed and
 * the same options give the same theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>Генератор тем по теории цвета.</summary>
    /// <remarks>
    /// Из одного цвета по законам гармонии выводятся все остальные.
    /// </remarks>
    public static class ThemeGenerator
    {
        /// <summary>
        /// Group label given to every generated theme, so these themes can be told apart from the
        /// library ones.
        /// </summary>
        public const string GroupGenerated = "Сгенерированные";

        /// <summary>
        /// Gives the lower-cased part of a generated theme's name after the " · ". Any and any
        /// unlisted value fall through to the default label.
        /// </summary>
        public static string HarmonyName(ColorHarmony harmony)
        {
            switch (harmony)
            {
                case ColorHarmony.Complementary: return "Дополнительные";
                case ColorHarmony.Analogous: return "Соседние";
                case ColorHarmony.Triadic: return "Триада";
                case ColorHarmony.SplitComplementary: return "Расщеплённые дополнительные";
                case ColorHarmony.Tetradic: return "Квадрат";
                case ColorHarmony.Monochrome: return "Монохром";
                default: return "Любая";
            }
        }

        /// <summary>
        /// Each option left null or Any is drawn from rnd, and one that is set skips its draw.
        /// Setting or clearing an option therefore shifts every later draw, and the same seed can
        /// give a different theme.
        /// </summary>
        public static Theme Generate(GeneratorOptions options = null)
        {
            GeneratorOptions o = options ?? new GeneratorOptions();
            int seed;
            // The shared seeds Random is locked because a Random instance must not be used from
            // several threads at once. The seed range is 1 to int.MaxValue - 1, while a caller may
            // pass any int in o.Seed.
            lock (seeds)
            {
                seed = o.Seed ?? seeds.Next(1, int.MaxValue);
            }
            Random rnd = new Random(seed);

            // Casts 1 plus a value from 0 to 5, so only underlying values 1 to 6 are drawn. The
            // draw happens only when the caller asked for Any.
            ColorHarmony harmony = o.Harmony != ColorHarmony.Any ? o.Harmony
                : (ColorHarmony)(1 + rnd.Next(6));
            ThemeFamily family = o.Family ?? PickFamily(o.Tone, rnd);
            double h0 = o.BaseHue ?? rnd.NextDouble() * 360.0;

            double hA;
            double hA2;
            // The returned hues are not wrapped into 0..360. For example, h0 = 300 with
            // Complementary gives hA of about 480. Helpers that compare hues call Norm themselves.
            Hues(harmony, h0, rnd, out hA, out hA2);

            Theme t;
            switch (family)
            {
                case ThemeFamily.Steel: t = Steel(h0, hA, hA2, rnd); break;
                case ThemeFamily.Parchment: t = Parchment(h0, hA, hA2, rnd); break;
                case ThemeFamily.Stone: t = Stone(h0, hA, hA2, rnd); break;
                case ThemeFamily.Terminal: t = Terminal(h0, hA, hA2, rnd); break;
                default: t = Glass(h0, hA, hA2, rnd); break;
            }

            // The Id is built from the seed alone, so two themes with the same seed but different
            // options share an Id.
            t.Id = "Gen" + seed;
            // The name is drawn before Fix runs. Fix draws nothing from rnd, so the name stays the
            // same whatever Fix changes.
            t.Name = MakeName(hA, family, rnd) + " · " + HarmonyName(harmony).ToLowerInvariant();
            t.Group = GroupGenerated;
            // Must run last, after every colour is set, because the contrast checks read the
            // finished theme.
            Fix(t);
            return t;
        }
        /// <summary>
        /// Light always returns Parchment without a draw. Dark draws from 7 slots: Glass 3/7, Stone
        /// 2/7, Steel 1/7, Terminal 1/7. Any other tone draws from 9 slots: Glass 3/9, Stone 2/9,
        /// Parchment 2/9, Steel 1/9, Terminal 1/9.
        /// </summary>
        static ThemeFamily PickFamily(ThemeTone tone, Random rnd)
        {
            if (tone == ThemeTone.Light) return ThemeFamily.Parchment;
            // Стекло выпадает чаще всего.
            ThemeFamily[] dark =
            {
                    ThemeFamily.Glass, ThemeFamily.Glass, ThemeFamily.Glass, ThemeFamily.Stone,
                    ThemeFamily.Stone, ThemeFamily.Steel, ThemeFamily.Terminal
                };
            if (tone == ThemeTone.Dark) return dark[rnd.Next(dark.Length)];
            ThemeFamily[] any =
            {
                    ThemeFamily.Glass, ThemeFamily.Glass, ThemeFamily.Glass, ThemeFamily.Stone,
                    ThemeFamily.Stone, ThemeFamily.Parchment, ThemeFamily.Parchment,
                    ThemeFamily.Steel, ThemeFamily.Terminal
                };
            return any[rnd.Next(any.Length)];
        }

        static void Hues(ColorHarmony harmony, double h0, Random rnd,
            out double hA, out double hA2)
        {
            // A shift in the range [-5, 5) degrees, drawn for every harmony. The same shift is
            // added to both accent hues, so the gap between them stays exact.
            double jitter = (rnd.NextDouble() - 0.5) * 10;
            switch (harmony)
            {
                case ColorHarmony.Complementary:
                    hA = h0 + 180 + jitter; hA2 = h0 + jitter; break;
                case ColorHarmony.Analogous:
                    hA = h0 + 30 + jitter; hA2 = h0 - 30 + jitter; break;
                case ColorHarmony.Triadic:
                    hA = h0 + 120 + jitter; hA2 = h0 + 240 + jitter; break;
                case ColorHarmony.SplitComplementary:
                    hA = h0 + 150 + jitter; hA2 = h0 + 210 + jitter; break;
                case ColorHarmony.Tetradic:
                    hA = h0 + 90 + jitter; hA2 = h0 + 180 + jitter; break;
                // Monochrome and anything else: the first accent stays at the base hue and the
                // second sits 12 degrees past it, both shifted by the jitter.
                default:
                    hA = h0 + jitter; hA2 = h0 + 12 + jitter; break;
            }
        }

        /// <summary>
        /// Uniform value in [a, b). For example, a = 0.05 and b = 0.08 give a value from 0.05 up to
        /// just under 0.08.
        /// </summary>
        static double Between(Random rnd, double a, double b)
        {
            return a + rnd.NextDouble() * (b - a);
        }
        static Color Hsl(double h, double s, double l, byte a = 255)
        {
            return ColorMath.FromHsl(h, s, l, a);
        }

        /// <summary>
        /// Wraps any hue into [0, 360), negative ones too. For example, -30 becomes (-30 + 360) %
        /// 360 = 330, and 725 becomes 5.
        /// </summary>
        static double Norm(double h)
        {
            return ((h % 360) + 360) % 360;
        }

        /// <summary>
        /// Насыщенный тёплый цвет (для генератора это h 42..100) на тёмном фоне без спроса
        /// становится свечением на полстены, поэтому его насыщенность ограничивается.
        /// </summary>
        static double DarkSaturation(double h, double s)
        {
            h = Norm(h);
            // For example, h = 60 with s = 0.6 returns 0.28, while h = 200 with s = 0.6 keeps 0.6.
            // A hue of 420 first wraps to 60, so it is capped too.
            return h >= 42 && h <= 100 ? Math.Min(s, 0.28) : s;
        }

        /// <summary>
        /// Тёплый ли оттенок для бумаги (h 18..70).
        /// </summary>
        static bool WarmPaper(double h)
        {
            h = Norm(h);
            return h >= 18 && h <= 70;
        }

        /// <summary>
        /// Moves a hue outside [from, to] to the nearer bound, measured both ways round the circle.
        /// For example, h = 10 with 205..250: to 205 is min(195, 165) = 165, and to 250 is min(240,
        /// 120) = 120, so it returns 250. A tie goes to the upper bound.
        /// </summary>
        static double Clamp(double h, double from, double to)
        {
            h = Norm(h);
            if (h >= from && h <= to) return h;
            double dFrom = Math.Min(Math.Abs(h - from), 360 - Math.Abs(h - from));
            double dTo = Math.Min(Math.Abs(h - to), 360 - Math.Abs(h - to));
            return dFrom < dTo ? from : to;
        }

        /// <summary>
        /// Стекло — насыщенный тёмный фон с яркими акцентами и полупрозрачными орбами.
        /// </summary>
        static Theme Glass(double h0, double hA, double hA2, Random rnd)
        {
            // One capped saturation is shared by the first two backgrounds, so they differ only in
            // lightness.
            double bgS = DarkSaturation(h0, Between(rnd, 0.45, 0.70));
            Theme t = new Theme
            {
                Family = ThemeFamily.Glass,
                Decor = rnd.NextDouble() < 0.4 ? DecorKind.WindowFlower : DecorKind.Fleur,
                Background1 = Hsl(h0, bgS, Between(rnd, 0.05, 0.08)),
                Background2 = Hsl(h0, bgS, Between(rnd, 0.11, 0.16)),
                Background3 = Hsl(hA2, DarkSaturation(hA2, 0.50), Between(rnd, 0.06, 0.09)),
                Text = Hsl(h0, 0.35, 0.94),
                TextDim = Hsl(h0, 0.14, 0.72),
                Accent = Hsl(hA, Between(rnd, 0.70, 0.90), Between(rnd, 0.66, 0.72)),
                Accent2 = Hsl(hA2, Between(rnd, 0.60, 0.85), Between(rnd, 0.62, 0.70)),
                AccentStart = Hsl(hA2, 0.75, 0.32),
                AccentEnd = Hsl(hA, 0.75, 0.42),
                TextOnAccent = Colors.White,
                Success = ColorMath.Parse("#86EFAC"),
                Warning = ColorMath.Parse("#FCD34D"),
                Danger = ColorMath.Parse("#FCA5A5"),
                Field = ColorMath.Parse("#1FFFFFFF"),
                FieldEdge = ColorMath.Parse("#33FFFFFF"),
                Lcd = ColorMath.Parse("#55000000"),
                Orb1 = Hsl(h0, 0.80, 0.45, 128),
                Orb2 = Hsl(hA, 0.85, 0.50, 112),
                Orb3 = Hsl(hA2, 0.80, 0.55, 96),
                BodyFont = "Cambria, Segoe UI, Segoe UI Symbol",
                WindowRadius = Math.Round(Between(rnd, 18, 24)),
                CardRadius = Math.Round(Between(rnd, 14, 18)),
                ControlRadius = Math.Round(Between(rnd, 9, 12))
            };
            // These fields depend on colours chosen in the initializer, so they are set after it.
            // Surface and Edge each use one more draw.
            t.Glow = t.Accent2;
            t.Surface = rnd.NextDouble() < 0.30 ? Hsl(hA, 0.6, 0.9) : Colors.White;
            t.Edge = rnd.NextDouble() < 0.4 ? t.Accent : Colors.White;
            t.Popup = ColorMath.WithAlpha(ColorMath.Darken(t.Background2, 0.2), 242);
            t.Selection = ColorMath.WithAlpha(t.Accent2, 64);
            t.LcdText = t.Accent2;
            return t;
        }

        /// <summary>
        /// Сталь — приглушённый металл с ярким заголовком по законам гармонии.
        /// </summary>
        static Theme Steel(double h0, double hA, double hA2, Random rnd)
        {
            // face is reused for Field, Popup and Lcd, so the input fields and the display share
            // one deep tone.
            Color face = Hsl(h0, 0.40, 0.13);
            Color heading = Hsl(hA2, 0.85, 0.53);
            Theme t = new Theme
            {
                Family = ThemeFamily.Steel,
                Decor = DecorKind.None,
                Background1 = Hsl(h0, 0.17, 0.37),
                Background2 = Hsl(h0, 0.17, 0.31),
                Background3 = Hsl(h0, 0.17, 0.27),
                Surface = Hsl(h0, Between(rnd, 0.12, 0.22), Between(rnd, 0.42, 0.47)),
                Edge = Hsl(h0, 0.20, 0.64),
                Text = Hsl(h0, 0.15, 0.90),
                TextDim = Hsl(h0, 0.18, 0.70),
                Accent = Hsl(hA, 0.65, 0.72),
                Accent2 = heading,
                // Кнопка — светлее и темнее того же тона, что и заголовок.
                AccentStart = ColorMath.Lighten(heading, 0.3),
                AccentEnd = ColorMath.Darken(heading, 0.2),
                TextOnAccent = Hsl(hA2, 0.8, 0.10),
                Success = ColorMath.Parse("#44DD77"),
                Warning = ColorMath.Parse("#EEAA22"),
                Danger = ColorMath.Parse("#FF4F6A"),
                // Поля ввода — под табло: углублённые, с тёмной посадкой.
                Field = face,
                FieldEdge = Hsl(h0, 0.5, 0.06),
                Popup = ColorMath.WithAlpha(face, 240),
                Selection = Hsl(h0, 0.35, 0.26),
                Lcd = face,
                Font = "Segoe UI, Segoe UI Symbol",
                HeadingFont = "Segoe UI, Segoe UI Symbol",
                FontSize = 12.5,
                WindowRadius = 10,
                CardRadius = 6,
                ControlRadius = 5
            };
            t.Glow = t.Accent;
            t.LcdText = t.Accent;
            // 30% of steel themes get the aluminium texture with a riveted frame. The rest keep
            // the initializer's defaults for these fields.
            if (rnd.NextDouble() < 0.3)
            {
                t.Texture = TextureKind.Aluminium;
                t.Paper = Hsl(h0, 0.08, 0.24);
                t.Frame = FrameKind.Riveted;
            }
            return t;
        }

        /// <summary>
        /// Пергамент — светлая бумажная тема: пергамент, папирус, васи или мрамор.
        /// </summary>
        static Theme Parchment(double h0, double hA, double hA2, Random rnd)
        {
            // Parchment is listed twice, so it has a 2/5 chance. Papyrus, Washi and Marble each
            // have 1/5.
            TextureKind[] paper = { TextureKind.Parchment, TextureKind.Parchment, TextureKind.Papyrus,
                                    TextureKind.Washi, TextureKind.Marble };
            TextureKind chosen = paper[rnd.Next(paper.Length)];
            bool pale = chosen == TextureKind.Washi || chosen == TextureKind.Marble;
            // Pale papers (washi, marble) get low saturation. Other papers get strong saturation
            // only on warm hues 18..70, and muted saturation otherwise.
            double sat = pale ? Between(rnd, 0.06, 0.16)
                : WarmPaper(h0) ? Between(rnd, 0.35, 0.50) : Between(rnd, 0.10, 0.20);
            Color paperColor = pale ? Hsl(h0, sat, Between(rnd, 0.92, 0.94))
                : Hsl(h0, sat, Between(rnd, 0.80, 0.86));
            Theme t = new Theme
            {
                Family = ThemeFamily.Parchment,
                IsDark = false,
                Texture = chosen,
                Paper = paperColor,
                Decor = pale ? DecorKind.None : DecorKind.ArtNouveau,
                Background1 = ColorMath.Darken(paperColor, 0.06),
                Background2 = ColorMath.Darken(paperColor, 0.06),
                Background3 = ColorMath.Darken(paperColor, 0.06),
                Text = Hsl(h0, 0.45, 0.12),
                TextDim = Hsl(h0, 0.35, 0.30),
                Accent = Hsl(hA, Between(rnd, 0.55, 0.75), Between(rnd, 0.28, 0.35)),
                Accent2 = Hsl(hA2, Between(rnd, 0.40, 0.60), Between(rnd, 0.36, 0.42)),
                Success = Hsl(110, 0.35, 0.33),
                Warning = Hsl(40, 0.65, 0.42),
                Danger = Hsl(12, 0.65, 0.38),
                Surface = Hsl(h0, WarmPaper(h0) ? 0.8 : 0.3, 0.95),
                Edge = Hsl(h0, 0.35, 0.54),
                Field = ColorMath.Parse("#30FFFFFF"),
                Popup = Hsl(h0, WarmPaper(h0) ? 0.5 : 0.15, pale ? 0.97 : 0.89),
                Font = "Palatino Linotype, Georgia, Times New Roman",
                HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
                BodyFont = "Palatino Linotype, Georgia, Times New Roman",
                FontSize = 15,
                WindowRadius = 2,
                CardRadius = 2,
                ControlRadius = 2
            };
            // The button gradient, glow, field edge and display are all derived from colours set
            // above, so they follow any later change only if rebuilt.
            t.AccentStart = t.Accent;
            t.AccentEnd = ColorMath.Darken(t.Accent, 0.25);
            t.TextOnAccent = ColorMath.Lighten(paperColor, 0.5);
            t.Glow = t.Accent;
            t.FieldEdge = t.TextDim;
            t.Selection = ColorMath.WithAlpha(t.Edge, 102);
            t.Lcd = t.Popup;
            t.LcdText = t.Text;
            // Papyrus gets the Egyptian frame with 50% chance and washi gets the seal frame with
            // 60% chance. Every other case, including a failed roll, takes a fresh draw: poster at
            // 55%, otherwise Victorian.
            if (chosen == TextureKind.Papyrus && rnd.NextDouble() < 0.5)
                t.Frame = FrameKind.Egyptian;
            else if (chosen == TextureKind.Washi && rnd.NextDouble() < 0.6)
                t.Frame = FrameKind.Seal;
            else
                t.Frame = rnd.NextDouble() < 0.55 ? FrameKind.Poster : FrameKind.Victorian;
            return t;
        }

        /// <summary>
        /// Камень: лазурит, малахит, обсидиан или латунь в рамке.
        /// </summary>
        static Theme Stone(double h0, double hA, double hA2, Random rnd)
        {
            // Obsidian is listed twice, so it has a 2/5 chance, and it takes the default branch
            // below: a near-black surface at the base hue.
            TextureKind[] kinds = { TextureKind.Lapis, TextureKind.Malachite, TextureKind.Obsidian,
                                    TextureKind.Obsidian, TextureKind.Brass };
            TextureKind chosen = kinds[rnd.Next(kinds.Length)];
            Color surface;
            switch (chosen)
            {
                // Lapis, malachite and brass force the surface hue into their own range with
                // Clamp, whatever the base hue. For example, h0 = 10 gives lapis a hue of 250.
                case TextureKind.Lapis: surface = Hsl(Clamp(h0, 205, 250), 0.6, 0.36); break;
                case TextureKind.Malachite: surface = Hsl(Clamp(h0, 135, 175), 0.5, 0.26); break;
                case TextureKind.Brass: surface = Hsl(Clamp(h0, 30, 45), 0.45, 0.33); break;
                default: surface = Hsl(h0, 0.15, 0.08); break;
            }
            FrameKind[] frames = { FrameKind.TripleLine, FrameKind.DoubleGold, FrameKind.ArtNouveau,
                                   FrameKind.Engraved };
            var t = new Theme
            {
                Family = ThemeFamily.Stone,
                Texture = chosen,
                Paper = surface,
                Decor = rnd.NextDouble() < 0.25 ? DecorKind.ForzaOrdine : DecorKind.ArtNouveau,
                Frame = chosen == TextureKind.Brass ? FrameKind.Riveted : frames[rnd.Next(frames.Length)],
                Background1 = Hsl(h0, DarkSaturation(h0, 0.5), 0.10),
                Background2 = Hsl(h0, DarkSaturation(h0, 0.5), 0.14),
                Background3 = Hsl(h0, DarkSaturation(h0, 0.5), 0.08),
                Accent = Hsl(hA, 0.7, 0.64),
                Accent2 = Hsl(hA2, 0.7, 0.66),
                Text = Hsl(hA, 0.5, 0.9),
                TextDim = Hsl(hA, 0.3, 0.7),
                TextOnAccent = Hsl(hA2, 0.6, 0.08),
                Success = ColorMath.Parse("#7EE8A0"),
                Danger = ColorMath.Parse("#FF8FA3"),
                Surface = Hsl(h0, DarkSaturation(h0, 0.55), 0.07),
                Font = "Palatino Linotype, Georgia, Times New Roman",
                HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
                BodyFont = "Palatino Linotype, Georgia, Times New Roman",
                FontSize = 14.5,
                WindowRadius = 4,
                CardRadius = 4,
                ControlRadius = 3
            };
            t.AccentStart = ColorMath.Lighten(t.Accent2, 0.25);
            t.AccentEnd = ColorMath.Darken(t.Accent2, 0.25);
            t.Glow = t.Accent;
            // Warning is left out of the initializer and tied to the second accent here, as are
            // the edge and the display colours.
            t.Warning = t.Accent2;
            t.Edge = t.Accent;
            t.Field = ColorMath.WithAlpha(t.Surface, 192);
            t.FieldEdge = ColorMath.WithAlpha(t.Accent, 128);
            t.Popup = Hsl(h0, 0.55, 0.12, 242);
            t.Selection = ColorMath.WithAlpha(t.Accent, 64);
            t.Lcd = ColorMath.WithAlpha(ColorMath.Darken(t.Surface, 0.3), 176);
            t.LcdText = t.Accent2;
            return t;
        }

        /// <summary>Терминал: янтарный или светящийся экран на почти чёрном фоне.</summary>
        static Theme Terminal(double h0, double hA, double hA2, Random rnd)
        {
            // A coin flip chooses amber or glowing. Amber uses the accent colour itself as text,
            // so Text and Accent start out equal. Adjust relies on that equality to keep them in
            // step.
            bool amber = rnd.NextDouble() < 0.5;
            Color green = Hsl(hA, 1, Between(rnd, 0.55, 0.62));
            var t = new Theme
            {
                Family = ThemeFamily.Terminal,
                Decor = amber ? DecorKind.AmberRuled : DecorKind.GreenPhosphor,
                Animated = !amber,
                Background1 = Hsl(h0, 0.6, 0.03),
                Background2 = Hsl(h0, 0.6, 0.06),
                Background3 = Hsl(h0, 0.6, 0.02),
                Accent = green,
                Accent2 = Hsl(hA2, 0.9, 0.72),
                Text = amber ? green : Hsl(hA, 0.3, 0.93),
                TextDim = amber ? Hsl(hA, 0.6, 0.45) : Hsl(hA, 0.2, 0.68),
                TextOnAccent = Hsl(hA, 0.8, 0.07),
                AccentStart = ColorMath.Lighten(green, 0.15),
                AccentEnd = ColorMath.Darken(green, 0.15),
                Success = Hsl(145, 0.9, 0.60),
                Warning = Hsl(48, 0.95, 0.60),
                Danger = Hsl(350, 0.95, 0.66),
                Surface = Hsl(h0, 0.6, 0.08),
                Field = ColorMath.Parse("#90000000"),
                Lcd = ColorMath.Parse("#C0000000"),
                Font = amber ? "Consolas, Segoe UI Symbol" : "Segoe UI, Segoe UI Symbol",
                HeadingFont = amber ? "Consolas, Segoe UI Symbol" : "Segoe UI Light, Segoe UI",
                BodyFont = amber ? "Consolas, Segoe UI Symbol" : "Segoe UI, Segoe UI Symbol",
                FontSize = 13,
                WindowRadius = amber ? 2 : 14,
                CardRadius = amber ? 2 : 12,
                ControlRadius = amber ? 2 : 8
            };
            t.Glow = t.Accent;
            t.Popup = ColorMath.WithAlpha(t.Background2, 242);
            t.Selection = ColorMath.WithAlpha(t.Accent, 64);
            t.LcdText = t.Accent2;
            return t;
        }

        /// <summary>
        /// Runs at most 40 passes. Each pass re-runs every contrast check and adjusts once for each
        /// failing check, so one colour can move several steps in one pass when several checks name
        /// it. Fix returns as soon as a pass finds no failures; after 40 passes it returns as
        /// things stand.
        /// </summary>
        static void Fix(Theme t)
        {
            for (int pass = 0; pass < 40; pass++)
            {
                List<string> fails = ThemeContrast.Check(t).Where(c => !c.Passed)
                    .Select(c => c.Name).ToList();
                if (fails.Count == 0) return;

                foreach (string failure in fails) Adjust(t, failure);
            }
        }

        /// <summary>
        /// check is matched on the exact names that ThemeContrast.Check gives. A name not listed
        /// here leaves the theme unchanged, so that check will fail again on every pass.
        /// </summary>
        static void Adjust(Theme t, string check)
        {
            switch (check)
            {
                case "Текст на фоне окна":
                case "Текст на панели":
                case "Кнопка":
                case "Поле ввода":
                    if (t.Family == ThemeFamily.Terminal && check == "Кнопка")
                    {
                        // У терминала светлеет сам акцент кнопки.
                        bool copied = t.Text == t.Accent;
                        t.Accent = Push(t.Accent, true);
                        if (copied) t.Text = t.Accent; // подписи покрашены акцентом — они тоже светлеют
                        break;
                    }
                    // Text moves away from the background: lighter on dark themes, darker on light
                    // ones.
                    t.Text = Push(t.Text, t.IsDark);
                    if (t.Family == ThemeFamily.Steel)
                    {
                        t.LcdText = Push(t.LcdText, true); // подпись точки на том же металле
                        DarkenSteelIfTextMaxed(t, t.Text);
                    }
                    break;
                case "Тусклый текст на фоне окна":
                case "Подпись на панели":
                case "Вкладка":
                    t.TextDim = Push(t.TextDim, t.IsDark);
                    if (t.Family == ThemeFamily.Steel) DarkenSteelIfTextMaxed(t, t.TextDim);
                    break;
                case "Выбранный пункт":
                case "Заголовок таблицы":
                case "Акцент на фоне окна":
                case "Заголовок панели":
                case "Заголовок окна":
                    // Same capture as for the terminal button: text painted with the accent moves
                    // with it.
                    bool copiedText = t.Text == t.Accent;
                    t.Accent = Push(t.Accent, t.IsDark);
                    if (copiedText) t.Text = t.Accent;
                    // Stone also lightens its second accent every time, because Warning, the
                    // display text and the button gradient in stone themes come from it.
                    if (t.Family == ThemeFamily.Stone) t.Accent2 = Push(t.Accent2, true);
                    if (t.Family == ThemeFamily.Steel)
                    {
                        t.LcdText = Push(t.LcdText, true); // показание на том же LCD
                        t.Text = Push(t.Text, true); // мелкий текст на ровном металле
                    }
                    break;
                case "Главная кнопка":
                    FixAccentButton(t);
                    break;
                case "Табло":
                    // Parchment displays are light, so their text darkens. Every other family
                    // lightens it.
                    t.LcdText = Push(t.LcdText, t.Family != ThemeFamily.Parchment);
                    break;
            }
        }

        /// <summary>
        /// Если текст стали уже почти белый, светлеть ему некуда — темнеют поверхность и фон.
        /// </summary>
        static void DarkenSteelIfTextMaxed(Theme t, Color text)
        {
            // Only the lightness is used. Below 0.9 the text still has room to lighten, so nothing
            // else changes.
            double h, s, l;
            ColorMath.ToHsl(text, out h, out s, out l);
            if (l < 0.9) return;

            // The surface darkens a little more than the backgrounds, so it stays apart from them
            // while the text keeps its contrast.
            t.Surface = ColorMath.Darken(t.Surface, 0.08);
            t.Background1 = ColorMath.Darken(t.Background1, 0.06);
            t.Background2 = ColorMath.Darken(t.Background2, 0.06);
            t.Background3 = ColorMath.Darken(t.Background3, 0.06);
        }

        /// <summary>
        /// Parchment darkens the accent and steel works on the second accent alone. Every other
        /// family judges the text against the middle of the gradient from AccentStart to AccentEnd.
        /// </summary>
        static void FixAccentButton(Theme t)
        {
            // Светлая бумажная тема: кнопка темнеет.
            if (t.Family == ThemeFamily.Parchment)
            {
                t.Accent = Push(t.Accent, false);
                return;
            }
            if (t.Family == ThemeFamily.Steel)
            {
                // Of white and a very dark shade of the button's own hue, the one with more
                // contrast becomes the label colour. If even that is below 3.0, the button moves
                // away from the label: darker under white text, lighter under dark text.
                Color deep = ColorMath.WithLightness(t.Accent2, 0.08);
                bool white = ThemeContrast.Ratio(Colors.White, t.Accent2)
                    >= ThemeContrast.Ratio(deep, t.Accent2);
                t.TextOnAccent = white ? Colors.White : deep;
                if (ThemeContrast.Ratio(t.TextOnAccent, t.Accent2) < 3.0)
                    t.Accent2 = Push(t.Accent2, !white);
                return;
            }
            // The midpoint stands for the whole gradient. When the best label is still below 3.0,
            // both ends move the same step, which keeps the gradient's shape.
            Color mid = ColorMath.Mix(t.AccentStart, t.AccentEnd, 0.5);
            Color darkText = ColorMath.WithLightness(ColorMath.Darken(mid, 0.9), 0.08);
            bool whiteText = ThemeContrast.Ratio(Colors.White, mid) >= ThemeContrast.Ratio(darkText, mid);
            t.TextOnAccent = whiteText ? Colors.White : darkText;
            if (ThemeContrast.Ratio(t.TextOnAccent, mid) >= 3.0) return;

            t.AccentStart = Push(t.AccentStart, !whiteText);
            t.AccentEnd = Push(t.AccentEnd, !whiteText);
        }

        /// <summary>
        /// Every adjustment moves by this one fixed step of 0.12. With 40 passes, that bounds how
        /// far Fix can move a colour.
        /// </summary>
        static Color Push(Color c, bool lighter)
        {
            return lighter ? ColorMath.Lighten(c, 0.12) : ColorMath.Darken(c, 0.12);
        }
        static string MakeName(double hue, ThemeFamily family, Random rnd)
        {
            // Same wrapping as Norm, so a hue such as 480 from Hues is named as 120.
            double h = ((hue % 360) + 360) % 360;
            string[] names = { "Алый", "Медный", "Янтарный", "Золотой", "Оливковый", "Изумрудный",
                               "Нефритовый", "Бирюзовый", "Лазурный", "Сапфировый", "Индиговый",
                               "Аметистовый", "Лиловый", "Рубиновый" };
            double[] edges = { 15, 38, 50, 65, 95, 150, 175, 195, 220, 245, 265, 290, 330, 360 };
            // Takes the first upper edge above the hue. For example, h = 200: the first edge above
            // it is 220, at index 8, which gives "Лазурный". Hues from 330 up to 360 fall in the
            // last slot, and a wrapped hue is always below 360, so an index is always found.
            string name = names[Array.FindIndex(edges, b => h < b)];

            string[] words;
            switch (family)
            {
                case ThemeFamily.Steel: words = new[] { "прибор", "пульт", "механизм" }; break;
                case ThemeFamily.Parchment: words = new[] { "свиток", "манускрипт", "лист" }; break;
                case ThemeFamily.Stone: words = new[] { "камень", "амулет", "кристалл" }; break;
                case ThemeFamily.Terminal: words = new[] { "экран", "сигнал", "терминал" }; break;
                default: words = new[] { "свет", "сон", "отблеск", "туман" }; break;
            }
            // The word list depends only on the family, and Glass uses the default list of four
            // words.
            return name + " " + words[rnd.Next(words.Length)];
        }

        /// <summary>
        /// Shared by all calls and used only under its own lock in Generate. It supplies seeds only
        /// when the caller gives none.
        /// </summary>
        static readonly Random seeds = new Random();
    }
}
