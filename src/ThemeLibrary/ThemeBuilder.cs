/*
 * Builds a new ResourceDictionary of "Theme.*" values from a Theme on each call, reading only the
 * theme's colours, fonts, sizes, radii and Backdrop.FrameBand. The family picks the variant of
 * many entries: edge colours, how opaque cards and buttons are, gradient or solid fills, gloss
 * layers and capital titles. Solid, Linear and Shadow freeze every brush and effect they make, so
 * the results cannot be changed in place. Some keys are aliases: an assignment such as d["A"] =
 * d["B"] stores the very same object, so it must come after "B" is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ThemeLibrary
{
    /// <summary>
    /// Turns a Theme into the resource values the styles and the code look up under "Theme.*" keys:
    /// brushes, fonts, sizes, radii, margins and shadows. The brushes are frozen.
    /// </summary>
    public static class ThemeBuilder
    {
        public static ResourceDictionary Build(Theme t)
        {
            var d = new ResourceDictionary();
            ThemeFamily f = t.Family;
            // Parchment is tested directly where it is needed; every other family not named here
            // takes the last branch of each choice.
            bool glass = f == ThemeFamily.Glass, steel = f == ThemeFamily.Steel, terminal = f == ThemeFamily.Terminal;
            // Terminal themes have no edge colours of their own: their lines are drawn in the accent.
            Color edge = terminal ? t.Accent : t.Edge;
            // In a terminal theme, field borders are the accent at alpha 102 of 255, about 40 %.
            Color fieldEdge = terminal ? ColorMath.WithAlpha(t.Accent, 102) : t.FieldEdge;
            // Hover overlays use this colour, so hovering lightens a dark theme and darkens a
            // light one.
            Color shade = t.IsDark ? Colors.White : Colors.Black;
            // How much of the surface colour covers a card and a button: glass is nearly clear, a screen nearly solid.
            byte card = glass ? (byte)20 : steel ? (byte)96 : f == ThemeFamily.Parchment ? (byte)102 : terminal ? (byte)224 : (byte)176;
            // A button's surface alpha: 224 of 255 is about 88 %. The terminal branch of
            // Theme.Button.Background does not read it.
            byte raised = glass ? (byte)31 : steel ? (byte)128 : f == ThemeFamily.Parchment ? (byte)153 : (byte)224;
            var ctl = new CornerRadius(t.ControlRadius);
            // A transparent brush rather than null, so that styles looking these keys up always
            // find a brush that paints nothing.
            Brush none = Brushes.Transparent;

            d["Theme.Window.Background"] = WindowBackground(t);
            d["Theme.Window.Radius"] = t.WindowRadius;
            d["Theme.Window.OuterMargin"] = new Thickness(12);
            double band = Backdrop.FrameBand(t);
            // With no frame band the content is inset 24. Otherwise it is inset by the band plus
            // 10, so a band of 16 gives 26.
            d["Theme.Window.ExtendedContentMargin"] = new Thickness(band == 0 ? 24 : band + 10);
            d["Theme.TitleBar.Height"] = 48.0;
            // The title bar sits inside the frame band at the sides and half of it at the top. A
            // band of 16 gives (16, 8, 16, 0).
            d["Theme.TitleBar.Margin"] = new Thickness(band, band / 2, band, 0);
            // Steel's title bar fades from a lighter Surface at the top to Surface at the bottom.
            d["Theme.TitleBar.Background"] = steel ? Linear(ColorMath.Lighten(t.Surface, 0.1), t.Surface, true) : none;
            d["Theme.TitleText.Background"] = steel ? Solid(t.Lcd) : none;
            d["Theme.Title.Foreground"] = Solid(steel ? t.LcdText : t.Accent);

            d["Theme.Text"] = Solid(t.Text);
            d["Theme.TextDim"] = Solid(t.TextDim);
            d["Theme.TextOnAccent"] = Solid(t.TextOnAccent);
            d["Theme.Accent"] = Solid(t.Accent);
            d["Theme.Accent2"] = Solid(t.Accent2);
            d["Theme.Glow"] = Solid(t.Glow);
            d["Theme.Warning"] = Solid(t.Warning);
            d["Theme.Danger"] = Solid(t.Danger);
            d["Theme.AccentGradient"] = Linear(t.AccentStart, t.AccentEnd, false);
            d["Theme.Label.Foreground"] = Solid(t.TextDim);
            // Text colour at alpha 42, about 16 %, gives a faint line that works on any
            // background.
            d["Theme.Separator"] = Solid(ColorMath.WithAlpha(t.Text, 42));

            d["Theme.Font"] = new FontFamily(t.Font);
            d["Theme.Font.Body"] = new FontFamily(t.BodyFont);
            d["Theme.Font.Heading"] = new FontFamily(t.HeadingFont);
            d["Theme.Font.Mono"] = new FontFamily(t.MonoFont);
            d["Theme.FontSize"] = t.FontSize;
            // The small size is rounded to one decimal: 13 × 0.85 = 11.05, which becomes 11.1.
            d["Theme.FontSize.Small"] = Math.Round(t.FontSize * 0.85, 1);
            // Math.Round rounds halves to even: 13 × 1.5 = 19.5, which becomes 20.
            d["Theme.Body.LineHeight"] = Math.Round(t.FontSize * 1.5);
            // The chained assignment stores the heading FontFamily made above under three more
            // keys. It must follow the "Theme.Font.Heading" line.
            d["Theme.H1.Font"] = d["Theme.H2.Font"] = d["Theme.Title.Font"] = d["Theme.Font.Heading"];
            // For example, 13 × 2.1 = 27.3 gives 27, and 13 × 1.5 = 19.5 gives 20.
            d["Theme.H1.Size"] = Math.Round(t.FontSize * 2.1);
            d["Theme.H2.Size"] = Math.Round(t.FontSize * 1.5);
            d["Theme.Title.Size"] = t.FontSize + 2;
            d["Theme.H1.Weight"] = glass ? FontWeights.Light : FontWeights.Normal;
            d["Theme.H2.Weight"] = FontWeights.Normal;
            d["Theme.Title.Weight"] = FontWeights.SemiBold;
            // Both heading foregrounds are the same frozen brush as "Theme.Text".
            d["Theme.H1.Foreground"] = d["Theme.H2.Foreground"] = d["Theme.Text"];

            d["Theme.Card.Background"] = Solid(ColorMath.WithAlpha(t.Surface, card));
            d["Theme.Card.Border"] = Solid(ColorMath.WithAlpha(edge, glass ? (byte)51 : (byte)128));
            d["Theme.Card.BorderThickness"] = new Thickness(1);
            d["Theme.Card.CornerRadius"] = new CornerRadius(t.CardRadius);
            d["Theme.Card.Padding"] = new Thickness(18, 14, 18, 16);
            // The shadow falls straight down and is stronger on dark themes (0.35) than on light
            // ones (0.18).
            d["Theme.Card.Shadow"] = Shadow(Colors.Black, 24, 4, t.IsDark ? 0.35 : 0.18);
            // Glass cards get a white sheen that fades from alpha 20 at the top to clear at the
            // bottom.
            d["Theme.Card.Gloss"] = glass ? Linear(ColorMath.WithAlpha(Colors.White, 20), ColorMath.WithAlpha(Colors.White, 0), true) : none;
            d["Theme.Card.TitleFont"] = d["Theme.Font.Heading"];
            d["Theme.Card.TitleFontSize"] = t.FontSize + 2;
            d["Theme.Card.TitleFontWeight"] = FontWeights.SemiBold;
            d["Theme.Card.TitleForeground"] = Solid(t.Accent);
            d["Theme.Card.TitleCapitals"] = steel || terminal;

            // Terminal buttons are a faint accent tint. Steel buttons get a vertical fade from a
            // lighter surface, and every other family a flat surface, both at the raised alpha.
            d["Theme.Button.Background"] = terminal ? Solid(ColorMath.WithAlpha(t.Accent, 20))
                : steel ? Linear(ColorMath.WithAlpha(ColorMath.Lighten(t.Surface, 0.12), raised), ColorMath.WithAlpha(t.Surface, raised), true)
                : Solid(ColorMath.WithAlpha(t.Surface, raised));
            d["Theme.Button.Border"] = Solid(ColorMath.WithAlpha(edge, glass ? (byte)64 : (byte)160));
            d["Theme.Button.BorderHover"] = Solid(t.Accent);
            d["Theme.Button.BorderThickness"] = new Thickness(1);
            d["Theme.Button.CornerRadius"] = ctl;
            d["Theme.Button.Foreground"] = Solid(terminal ? t.Accent : t.Text);
            d["Theme.Button.FontFamily"] = d["Theme.Font"];
            d["Theme.Button.FontSize"] = t.FontSize;
            d["Theme.Button.FontWeight"] = steel ? FontWeights.SemiBold : FontWeights.Normal;
            d["Theme.Button.Padding"] = new Thickness(14, 6, 14, 7);
            d["Theme.Button.Gloss"] = glass || steel ? Linear(ColorMath.WithAlpha(Colors.White, 34), ColorMath.WithAlpha(Colors.White, 0), true) : none;
            d["Theme.Button.HoverOverlay"] = Solid(ColorMath.WithAlpha(shade, 20));
            // The pressed overlay always darkens, unlike the hover overlay, which follows shade.
            d["Theme.Button.PressedOverlay"] = Solid(ColorMath.WithAlpha(Colors.Black, 38));
            // Depth 0 puts the glow evenly around the button as a halo, with no offset.
            d["Theme.Button.HoverEffect"] = Shadow(t.Glow, 12, 0, 0.45);

            // The main button: ink on paper, the heading colour on steel, the accent gradient elsewhere.
            Color start = f == ThemeFamily.Parchment ? t.Accent : steel ? ColorMath.Lighten(t.Accent2, 0.3) : t.AccentStart;
            // On parchment, start and end are the same accent, so the gradient paints a flat fill.
            // End also gives the border, 20 % darker.
            Color end = f == ThemeFamily.Parchment ? t.Accent : steel ? ColorMath.Darken(t.Accent2, 0.2) : t.AccentEnd;
            d["Theme.AccentButton.Background"] = Linear(start, end, true);
            d["Theme.AccentButton.Border"] = Solid(ColorMath.Darken(end, 0.2));
            d["Theme.AccentButton.Foreground"] = Solid(t.TextOnAccent);
            // Dark themes get a glow halo, while light ones get a small black shadow 1 unit below.
            d["Theme.AccentButton.Effect"] = t.IsDark ? Shadow(t.Glow, 14, 0, 0.35) : Shadow(Colors.Black, 4, 1, 0.25);
            d["Theme.AccentButton.HoverEffect"] = Shadow(t.Glow, 20, 0, 0.6);
            // Fill adds ".Background", ".Border" and ".Foreground" after each prefix.
            Fill(d, "Theme.SuccessButton", t.Success);
            Fill(d, "Theme.DangerButton", t.Danger);

            d["Theme.Field.Background"] = Solid(t.Field);
            d["Theme.Field.Border"] = Solid(fieldEdge);
            d["Theme.Field.BorderFocus"] = Solid(t.Accent);
            d["Theme.Field.BorderThickness"] = new Thickness(1);
            d["Theme.Field.CornerRadius"] = ctl;
            d["Theme.Field.Foreground"] = Solid(t.Text);
            d["Theme.Field.FontFamily"] = d["Theme.Font"];
            d["Theme.Field.FontSize"] = t.FontSize;
            d["Theme.Field.Padding"] = new Thickness(8, 5, 8, 5);
            d["Theme.Field.Selection"] = Solid(t.Selection);
            d["Theme.Field.FocusEffect"] = Shadow(t.Glow, 8, 0, 0.5);

            d["Theme.Check.Background"] = Solid(t.Field);
            d["Theme.Check.Border"] = Solid(fieldEdge);
            d["Theme.Check.CheckedBackground"] = Solid(t.Accent);
            d["Theme.Check.Mark"] = Solid(t.TextOnAccent);
            // The corner is capped at 4, so a ControlRadius of 8 still gives checkboxes a radius
            // of 4.
            d["Theme.Check.CornerRadius"] = new CornerRadius(Math.Min(t.ControlRadius, 4));
            d["Theme.Radio.Dot"] = Solid(t.TextOnAccent);
            d["Theme.Switch.Track"] = Solid(t.Field);
            d["Theme.Switch.TrackOn"] = Solid(t.Accent);
            d["Theme.Switch.TrackBorder"] = Solid(fieldEdge);
            d["Theme.Switch.Knob"] = Solid(t.TextDim);
            d["Theme.Switch.KnobOn"] = Solid(t.TextOnAccent);
            d["Theme.Slider.Track"] = Solid(ColorMath.WithAlpha(t.Text, 38));
            // The slider and the progress bar share one gradient brush instance.
            d["Theme.Slider.Fill"] = d["Theme.Progress.Fill"] = Linear(t.AccentStart, t.AccentEnd, false);
            d["Theme.Slider.Thumb"] = Solid(t.Accent);
            d["Theme.Slider.ThumbBorder"] = Solid(ColorMath.Darken(t.Accent, 0.3));
            d["Theme.Slider.ThumbEffect"] = Shadow(Colors.Black, 4, 1, 0.4);
            d["Theme.Progress.Track"] = Solid(t.Field);
            d["Theme.Progress.Border"] = Solid(fieldEdge);
            d["Theme.Progress.CornerRadius"] = new CornerRadius(Math.Min(t.ControlRadius, 4));
            d["Theme.Scroll.Size"] = 10.0;
            d["Theme.Scroll.Thumb"] = Solid(ColorMath.WithAlpha(t.Text, 64));
            d["Theme.Scroll.ThumbHover"] = Solid(ColorMath.WithAlpha(t.Text, 112));
            d["Theme.Scroll.Track"] = none;

            d["Theme.Item.Hover"] = Solid(ColorMath.WithAlpha(shade, 20));
            d["Theme.Item.Selected"] = Solid(t.Selection);
            d["Theme.Item.SelectedBorder"] = Solid(t.Accent);
            d["Theme.Item.SelectedForeground"] = Solid(t.Accent);
            d["Theme.Item.CornerRadius"] = ctl;
            d["Theme.List.Border"] = d["Theme.Separator"];
            d["Theme.Popup.Background"] = Solid(t.Popup);
            d["Theme.Popup.Border"] = Solid(ColorMath.WithAlpha(edge, 85));
            d["Theme.Popup.CornerRadius"] = ctl;
            d["Theme.Tab.Background"] = none;
            d["Theme.Tab.Foreground"] = Solid(t.TextDim);
            d["Theme.Tab.Selected"] = Solid(ColorMath.WithAlpha(t.Accent, 26));
            d["Theme.Tab.SelectedForeground"] = Solid(t.Text);
            d["Theme.Tab.Indicator"] = Solid(t.Accent);
            // Only the top corners are rounded, so a tab meets the content below it with a square
            // edge.
            d["Theme.Tab.CornerRadius"] = new CornerRadius(t.ControlRadius, t.ControlRadius, 0, 0);
            d["Theme.Grid.Background"] = none;
            d["Theme.Grid.Header"] = Solid(ColorMath.WithAlpha(t.Accent, 26));
            d["Theme.Grid.HeaderForeground"] = Solid(t.Accent);
            d["Theme.Grid.HeaderBorder"] = Solid(ColorMath.WithAlpha(t.Accent, 102));
            d["Theme.Grid.Line"] = Solid(ColorMath.WithAlpha(t.Text, 26));
            d["Theme.Grid.AltRow"] = Solid(ColorMath.WithAlpha(t.Text, 8));
            d["Theme.Lcd.Background"] = Solid(t.Lcd);
            d["Theme.Lcd.Foreground"] = Solid(t.LcdText);
            d["Theme.Lcd.Border"] = Solid(ColorMath.WithAlpha(Colors.Black, 85));
            d["Theme.Lcd.CornerRadius"] = ctl;
            d["Theme.Lcd.FontFamily"] = d["Theme.Font.Mono"];
            // Chips use twice the control radius, so they look more pill-like than buttons.
            d["Theme.Chip.CornerRadius"] = new CornerRadius(t.ControlRadius * 2);
            return d;
        }

        /// <summary>The window's paper: the texture's colour, or the three background colours as a diagonal gradient.</summary>
        internal static Brush WindowBackground(Theme t)
        {
            // Stand-in: the texture pictures (TextureKind: Parchment, Marble, Wood, Leather and the rest) are missing art,
            // so a textured theme's window is painted plain in its Paper colour.
            if (t.Texture != TextureKind.None) return Solid(t.Paper);
            // The three stops run diagonally from the top-left corner (0, 0) to the bottom-right
            // corner (1, 1) of the area painted, with Background2 at the middle.
            var b = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(t.Background1, 0), new GradientStop(t.Background2, 0.5), new GradientStop(t.Background3, 1)
            }, new Point(0, 0), new Point(1, 1));
            b.Freeze();
            return b;
        }

        /// <summary>A button filled with a status colour; its text is white or a deep shade of it, whichever reads better.</summary>
        static void Fill(ResourceDictionary d, string key, Color c)
        {
            // Whichever of white or a very dark shade of c has the higher contrast ratio against c
            // becomes the text colour. A tie goes to white.
            Color deep = ColorMath.WithLightness(c, 0.1);
            d[key + ".Background"] = Solid(c);
            d[key + ".Border"] = Solid(ColorMath.Darken(c, 0.2));
            d[key + ".Foreground"] = Solid(ThemeContrast.Ratio(Colors.White, c) >= ThemeContrast.Ratio(deep, c) ? Colors.White : deep);
        }

        static Brush Solid(Color c)
        {
            var b = new SolidColorBrush(c);
            b.Freeze();
            return b;
        }

        static Brush Linear(Color a, Color b, bool vertical)
        {
            // An angle of 90 runs from a at the top to b at the bottom, and 0 runs from a at the
            // left to b at the right.
            var g = new LinearGradientBrush(a, b, vertical ? 90 : 0);
            g.Freeze();
            return g;
        }

        static Effect Shadow(Color c, double blur, double depth, double opacity)
        {
            // Direction 270 points the shadow straight down, and the depth sets how far it is
            // moved.
            var e = new DropShadowEffect { Color = c, BlurRadius = blur, ShadowDepth = depth, Direction = 270, Opacity = opacity };
            e.Freeze();
            return e;
        }
    }
}
