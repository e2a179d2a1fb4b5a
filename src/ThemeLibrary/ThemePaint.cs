using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>
    /// The theme's paint for the controls that draw themselves (<see cref="Gauge"/>, the charts): brushes bound to
    /// the Theme.* keys as attached properties, and small drawing helpers. Angles are in degrees, clockwise on screen.
    /// </summary>
    public static class ThemePaint
    {
        public static readonly DependencyProperty AccentProperty = Register("Accent");
        public static readonly DependencyProperty GlowProperty = Register("Glow");
        public static readonly DependencyProperty SuccessProperty = Register("Success");
        public static readonly DependencyProperty WarningProperty = Register("Warning");
        public static readonly DependencyProperty DangerProperty = Register("Danger");
        public static readonly DependencyProperty FieldProperty = Register("Field");
        public static readonly DependencyProperty GridProperty = Register("Grid");
        public static readonly DependencyProperty SeparatorProperty = Register("Separator");
        public static readonly DependencyProperty TextProperty = Register("Text");
        public static readonly DependencyProperty TextDimProperty = Register("TextDim");

        static DependencyProperty Register(string name)
        {
            return DependencyProperty.RegisterAttached(name, typeof(Brush), typeof(ThemePaint),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        /// <summary>Binds the element's paint to the theme in force: a theme change redraws it.</summary>
        public static void Bind(FrameworkElement element)
        {
            element.SetResourceReference(AccentProperty, "Theme.Accent");
            element.SetResourceReference(GlowProperty, "Theme.Glow");
            // The theme's success colour is what fills its success button.
            element.SetResourceReference(SuccessProperty, "Theme.SuccessButton.Background");
            element.SetResourceReference(WarningProperty, "Theme.Warning");
            element.SetResourceReference(DangerProperty, "Theme.Danger");
            element.SetResourceReference(FieldProperty, "Theme.Field.Background");
            element.SetResourceReference(GridProperty, "Theme.Grid.Line");
            element.SetResourceReference(SeparatorProperty, "Theme.Separator");
            element.SetResourceReference(TextProperty, "Theme.Text");
            element.SetResourceReference(TextDimProperty, "Theme.TextDim");
        }

        public static Brush Get(DependencyObject element, DependencyProperty paint)
        {
            return (Brush)element.GetValue(paint);
        }

        /// <summary>The brush of a chart's series: the accent, then the status colours, round again.</summary>
        public static Brush Series(DependencyObject element, int index)
        {
            var paints = new[] { AccentProperty, SuccessProperty, WarningProperty, DangerProperty };
            return Get(element, paints[index % paints.Length]);
        }

        public static Brush LabelBrush(DependencyObject element)
        {
            return Get(element, TextDimProperty);
        }

        public static FontFamily Font(DependencyObject element)
        {
            return TextElement.GetFontFamily(element);
        }

        /// <summary>The window's background colour (a gradient gives its first colour).</summary>
        public static Color BackgroundOf(FrameworkElement element)
        {
            return ColorOf(element.TryFindResource("Theme.Window.Background") as Brush);
        }

        public static Color GlowOf(DependencyObject element)
        {
            return ColorOf(Get(element, GlowProperty));
        }

        /// <summary>A dark theme is one whose text is light.</summary>
        public static bool IsDark(DependencyObject element)
        {
            Color text = ColorOf(Get(element, TextProperty));
            return text.R * 0.299 + text.G * 0.587 + text.B * 0.114 > 128;
        }

        /// <summary>The colour of a solid brush, or the first colour of a gradient; transparent otherwise.</summary>
        public static Color ColorOf(Brush brush)
        {
            var solid = brush as SolidColorBrush;
            if (solid != null) return solid.Color;
            var gradient = brush as GradientBrush;
            if (gradient != null && gradient.GradientStops.Count > 0) return gradient.GradientStops[0].Color;
            return Colors.Transparent;
        }

        public static T Freeze<T>(T freezable) where T : Freezable
        {
            if (freezable.CanFreeze) freezable.Freeze();
            return freezable;
        }

        public static Brush Solid(Color color)
        {
            return Freeze(new SolidColorBrush(color));
        }

        /// <summary>A frozen pen; round caps and joins unless <paramref name="round"/> is false.</summary>
        public static Pen Pen(Brush brush, double thickness, bool round = true)
        {
            var pen = new Pen(brush, thickness);
            if (round)
            {
                pen.StartLineCap = pen.EndLineCap = PenLineCap.Round;
                pen.LineJoin = PenLineJoin.Round;
            }
            return Freeze(pen);
        }

        public static FormattedText Text(Visual visual, string text, FontFamily font, double size, Brush brush,
            FontWeight? weight = null)
        {
            return new FormattedText(text ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(font, FontStyles.Normal, weight ?? FontWeights.Normal, FontStretches.Normal),
                size, brush, VisualTreeHelper.GetDpi(visual).PixelsPerDip);
        }

        /// <summary>
        /// A number as text: in <paramref name="format"/> when given, else with as many decimals as
        /// <paramref name="step"/> has, so that all labels of one axis share one format.
        /// </summary>
        public static string Format(double value, double step, string format)
        {
            if (!string.IsNullOrEmpty(format)) return value.ToString(format, CultureInfo.CurrentCulture);
            int decimals = 0;
            step = Math.Abs(step);
            while (decimals < 6 && Math.Abs(step - Math.Round(step)) > 1e-6)
            {
                step *= 10;
                decimals++;
            }
            if (Math.Round(value, decimals) == 0) value = 0;   // no "-0"
            return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        /// <summary>The point at <paramref name="angle"/> degrees on the circle around <paramref name="center"/>.</summary>
        public static Point Polar(Point center, double radius, double angle)
        {
            double a = angle * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(a), center.Y + radius * Math.Sin(a));
        }

        /// <summary>An open arc from angle <paramref name="from"/> clockwise to <paramref name="to"/>.</summary>
        public static Geometry Arc(Point center, double radius, double from, double to)
        {
            var g = new StreamGeometry();
            using (StreamGeometryContext gc = g.Open())
            {
                gc.BeginFigure(Polar(center, radius, from), false, false);
                gc.ArcTo(Polar(center, radius, to), new Size(radius, radius), 0, to - from > 180,
                    SweepDirection.Clockwise, true, true);
            }
            return Freeze(g);
        }

        /// <summary>A ring segment between two radii, from angle <paramref name="from"/> clockwise to <paramref name="to"/>.</summary>
        public static Geometry Band(Point center, double inner, double outer, double from, double to)
        {
            bool large = to - from > 180;
            var g = new StreamGeometry();
            using (StreamGeometryContext gc = g.Open())
            {
                gc.BeginFigure(Polar(center, outer, from), true, true);
                gc.ArcTo(Polar(center, outer, to), new Size(outer, outer), 0, large, SweepDirection.Clockwise, true, true);
                gc.LineTo(Polar(center, inner, to), true, true);
                gc.ArcTo(Polar(center, inner, from), new Size(inner, inner), 0, large, SweepDirection.Counterclockwise, true, true);
            }
            return Freeze(g);
        }
    }
}
