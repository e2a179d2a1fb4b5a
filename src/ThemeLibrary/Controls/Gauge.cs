/*
 * Draws a value dial entirely in OnRender: a themed face, zone bands, a thin track, auto-sized
 * major and minor ticks with labels, a numeric readout with caption, and a shadowed needle on a
 * domed hub. Changes to Minimum, Maximum and Value all pass through OnValueChanged, which moves
 * the private Needle property either by a short eased animation or directly. OnRender draws the
 * needle from Needle but the ticks, bands and readout from the live properties. Zone, tick and
 * needle angles all come from AngleOf, which clamps to the range and spreads it over a 240-degree
 * sweep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ThemeLibrary
{
    /// <summary>A dashboard dial: a 240-degree arc with zone bands, major/minor ticks with numeric labels, a centred value and a caption, and an animated needle.</summary>
    [ContentProperty("Zones")]
    public class Gauge : FrameworkElement
    {
        /// <summary>
        /// Zones must be assigned before Rewatch runs and watch must exist before the first Rewatch
        /// call, since Rewatch reads both; calling it here registers the initial empty collection
        /// straight away.
        /// </summary>
        public Gauge()
        {
            ThemePaint.Bind(this);
            Zones = new ObservableCollection<GaugeZone>();
            watch = new DataWatch(Rewatch);
            Rewatch();
            // With animations on, the needle sweeps once from Minimum to the clamped value over
            // 0.8 s with a cubic ease-out; otherwise it keeps whatever OnValueChanged last set, or
            // NaN, which OnRender replaces with Value.
            Loaded += (s, e) =>
            {
                if (!ThemeManager.AnimationsEnabled) return;
                BeginAnimation(NeedleProperty, new DoubleAnimation(Minimum, Clamp(Value), TimeSpan.FromSeconds(0.8))
                {
                    EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
                });
            };
        }

        /// <summary>
        /// Minimum, Maximum and Value share OnValueChanged, so moving either bound also retargets
        /// the needle, because the clamped target depends on both bounds.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(Gauge),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(Gauge),
                new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Gauge),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(Gauge),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ValueFormatProperty =
            DependencyProperty.Register("ValueFormat", typeof(string), typeof(Gauge),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty MajorStepProperty =
            DependencyProperty.Register("MajorStep", typeof(double), typeof(Gauge),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty MinorCountProperty =
            DependencyProperty.Register("MinorCount", typeof(int), typeof(Gauge),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ShowZonesProperty =
            DependencyProperty.Register("ShowZones", typeof(bool), typeof(Gauge),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty NeedleBrushProperty =
            DependencyProperty.Register("NeedleBrush", typeof(Brush), typeof(Gauge),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Private copy of the clamped value that only the needle is drawn from; NaN means it has
        /// never been set, and OnRender then uses Value instead.
        /// </summary>
        private static readonly DependencyProperty NeedleProperty =
            DependencyProperty.Register("Needle", typeof(double), typeof(Gauge),
                new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public string ValueFormat { get { return (string)GetValue(ValueFormatProperty); } set { SetValue(ValueFormatProperty, value); } }
        /// <summary>0 = nice value; the tick labels share one format, chosen at its decimal precision.</summary>
        public double MajorStep { get { return (double)GetValue(MajorStepProperty); } set { SetValue(MajorStepProperty, value); } }
        /// <summary>-1 = automatic, from the 1-2-5 progression of the divisions.</summary>
        public int MinorCount { get { return (int)GetValue(MinorCountProperty); } set { SetValue(MinorCountProperty, value); } }
        public ObservableCollection<GaugeZone> Zones { get; private set; }
        public bool ShowZones { get { return (bool)GetValue(ShowZonesProperty); } set { SetValue(ShowZonesProperty, value); } }
        public Brush NeedleBrush { get { return (Brush)GetValue(NeedleBrushProperty); } set { SetValue(NeedleBrushProperty, value); } }

        private readonly DataWatch watch;
        /// <summary>
        /// Passes the collection itself followed by each current zone to the watcher, then
        /// repaints; since the constructor hands this method to DataWatch as its callback, every
        /// invocation rebuilds the watched set from the zones present at that moment.
        /// </summary>
        private void Rewatch()
        {
            watch.Watch(new object[] { Zones }.Concat(Zones));
            InvalidateVisual();
        }

        /// <summary>
        /// Orders the bounds first, so a reversed range (Minimum 100, Maximum 0) still clamps 150
        /// to 100; NaN maps to the lower bound instead of spreading into the angle maths.
        /// </summary>
        private double Clamp(double v)
        {
            double lo = Math.Min(Minimum, Maximum), hi = Math.Max(Minimum, Maximum);
            return double.IsNaN(v) ? lo : Math.Max(lo, Math.Min(hi, v));
        }

        /// <summary>
        /// When animating, a 0.25 s quadratic ease-out runs from the needle's current animated
        /// value to the new target, so rapid updates retarget mid-flight. Otherwise the running
        /// animation is removed first, because while it is active it would keep overriding the
        /// value set directly afterwards.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Gauge g = (Gauge)d;
            double v = g.Clamp(g.Value);
            if (ThemeManager.AnimationsEnabled && g.IsLoaded)
            {
                g.BeginAnimation(NeedleProperty, new DoubleAnimation(v, TimeSpan.FromSeconds(0.25))
                {
                    EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                });
            }
            else
            {
                g.BeginAnimation(NeedleProperty, null);
                g.SetValue(NeedleProperty, v);
            }
        }

        /// <summary>
        /// Asks for at most 180 by 180 and never more than is offered; OnRender then fits the dial
        /// to the smaller of the actual width and height.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(Math.Min(180.0, availableSize.Width), Math.Min(180.0, availableSize.Height));
        }

        // Clockwise from the lower left, so the value reads low to high in the familiar direction.

        private const double StartAngle = 150;   // degrees, y-down screen coords
        /// <summary>
        /// The sweep ends at 390, the 30-degree mark, so the 120 degrees left open span the lower
        /// part of the face where the readout sits below the centre.
        /// </summary>
        private const double SweepAngle = 240;

        /// <summary>
        /// Maps linearly: with a 0..100 range, 50 gives t = 0.5 and 150 + 120 = 270 degrees.
        /// Clamping pins out-of-range values to either end, and a range narrower than 1e-12 puts
        /// everything at the start angle instead of dividing by zero. With a reversed range t still
        /// runs from Minimum, so Minimum stays at the start.
        /// </summary>
        private double AngleOf(double v)
        {
            double range = Maximum - Minimum;
            double t = Math.Abs(range) < 1e-12 ? 0 : (Clamp(v) - Minimum) / range;
            return StartAngle + SweepAngle * t;
        }

        /// <summary>
        /// An explicit zone brush wins; otherwise the level picks a theme colour, with Success and
        /// any unlisted level both falling to the success colour.
        /// </summary>
        private Brush ZoneBrush(GaugeZone z)
        {
            if (z.Brush != null) return z.Brush;
            switch (z.Level)
            {
                case GaugeZoneLevel.Warning: return ThemePaint.Get(this, ThemePaint.WarningProperty);
                case GaugeZoneLevel.Danger: return ThemePaint.Get(this, ThemePaint.DangerProperty);
                case GaugeZoneLevel.Accent: return ThemePaint.Get(this, ThemePaint.AccentProperty);
                default: return ThemePaint.Get(this, ThemePaint.SuccessProperty);
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            // The 2px margin keeps the 1px border inside the bounds; below a radius of 20 nothing
            // at all is drawn.
            double R = Math.Min(w, h) / 2 - 2;
            if (R < 20) return;
            Point c = new Point(w / 2, h / 2);
            bool dark = ThemePaint.IsDark(this);
            Brush text = ThemePaint.Get(this, ThemePaint.TextProperty);
            Brush textDim = ThemePaint.Get(this, ThemePaint.TextDimProperty);
            Color onChrome = ThemePaint.ColorOf(text);
            FontFamily font = ThemePaint.Font(this);
            // A flat field plus a 1px border reads as a clipped circle on both themes (no vignette on a needle
            // dial), so the face carries a radial lift toward the centre and the border is an edge highlight.
            dc.DrawEllipse(ThemePaint.Get(this, ThemePaint.FieldProperty),
                ThemePaint.Pen(ThemePaint.Get(this, ThemePaint.SeparatorProperty), 1), c, R, R);
            // Dark theme: a glow centred 0.15R above the centre that fades out by 0.85R, plus a
            // white ring just inside the edge whose 90-degree gradient fades from top to bottom.
            // Light theme: a single inner ring in the text colour at partial alpha instead.
            if (dark)
            {
                Color glow = ThemePaint.GlowOf(this);   // a tonal wash behind the graphite surface
                var lift = new RadialGradientBrush(ColorMath.WithAlpha(glow, 42), ColorMath.WithAlpha(glow, 0))
                {
                    MappingMode = BrushMappingMode.Absolute,
                    Center = new Point(c.X, c.Y - R * 0.15), GradientOrigin = new Point(c.X, c.Y - R * 0.15),
                    RadiusX = R * 0.85, RadiusY = R * 0.85
                };
                dc.DrawEllipse(ThemePaint.Freeze(lift), null, c, R, R);
                var highlight = new LinearGradientBrush(ColorMath.WithAlpha(Colors.White, 56), ColorMath.WithAlpha(Colors.White, 0), 90);
                dc.DrawEllipse(null, ThemePaint.Pen(ThemePaint.Freeze(highlight), 1), c, R - 2.5, R - 2.5);
            }
            else
            {
                dc.DrawEllipse(null, ThemePaint.Pen(ThemePaint.Solid(ColorMath.WithAlpha(onChrome, 112)), 1), c, R - 3.5, R - 3.5);
            }

            double trackR = R * 0.76;
            double range = Maximum - Minimum;
            // Each zone tints its own sub-range of the one track, a thick band just inside it.
            if (ShowZones && Math.Abs(range) > 1e-12)
            {
                // Without zones of its own the gauge splits the range at two thirds and five
                // sixths: for 0..120 that gives success 0–80, warning 80–100 and danger 100–120.
                // The splits are built from Minimum plus fractions of range, so they also follow a
                // reversed range.
                IEnumerable<GaugeZone> zones = Zones.Count > 0
                    ? (IEnumerable<GaugeZone>)Zones
                    : new[]
                    {
                        new GaugeZone(Minimum + range * 2 / 3, Minimum + range * 5 / 6, GaugeZoneLevel.Warning),
                        new GaugeZone(Minimum + range * 5 / 6, Maximum, GaugeZoneLevel.Danger)
                    };
                if (Zones.Count == 0)
                {
                    // The automatic warning/danger bands are preceded by a success band over the low end
                    var rest = new[] { new GaugeZone(Minimum, Minimum + range * 2 / 3, GaugeZoneLevel.Success) };
                    zones = rest.Concat(zones);
                }
                foreach (GaugeZone z in zones)
                {
                    // Each zone's ends are sorted before mapping, so From may exceed To; because
                    // AngleOf clamps, a zone reaching past the range stops at the track's end.
                    double a0 = AngleOf(Math.Min(z.From, z.To)), a1 = AngleOf(Math.Max(z.From, z.To));
                    Color zc = ThemePaint.ColorOf(ZoneBrush(z));
                    // Default-coloured success bands get 55% of the brush's alpha so the normal
                    // range stays subdued; every other band, including an explicitly brushed
                    // success band, gets 90%.
                    Brush band = ThemePaint.Solid(ColorMath.WithAlpha(zc, (byte)(zc.A * (z.Level == GaugeZoneLevel.Success && z.Brush == null ? 0.55 : 0.9))));
                    dc.DrawGeometry(band, null, ThemePaint.Band(c, trackR, trackR + R * 0.055, a0, a1));
                }
            }
            // The background track: one thin full-sweep arc (the chart-frame weight), no fill to approximate.
            dc.DrawGeometry(null, ThemePaint.Pen(ThemePaint.Solid(ColorMath.WithAlpha(onChrome, 160)), Math.Max(1, R * 0.012)),
                ThemePaint.Arc(c, trackR, StartAngle, StartAngle + SweepAngle));
            // Ticks are graduation marks on the track: minor between majors, major with its label.
            double fontSize = Math.Max(8, Math.Min(16, R * 0.115));
            // A positive MajorStep is used exactly as given; zero or negative selects the
            // automatic search below.
            double step = MajorStep;
            if (step <= 0)
            {
                // Increment from the span: a nice increment that targets 8 divisions, then coarsened
                // until its labels fit the ring they sit in.
                double span = Math.Abs(Maximum - Minimum);
                step = span > 0 ? AxisScale.NiceNum(span / 8, true) : 1;
                // Arc length of the label circle over the sweep: for R = 90, trackR is 68.4, the
                // label radius 57.6, and 57.6 × 240 × π / 180 ≈ 241 px.
                double ring = (trackR - R * 0.12) * SweepAngle * Math.PI / 180;  // label band circumference
                for (int i = 0; i < 12 && span > 0; i++)
                {
                    // Only the Minimum and Maximum labels are measured, as the widest label is
                    // taken to be one of the two ends; the loop gives up after 12 coarsenings and
                    // keeps the last step.
                    double labelW = Math.Max(
                        ThemePaint.Text(this, ThemePaint.Format(Minimum, step, null), font, fontSize, text).Width,
                        ThemePaint.Text(this, ThemePaint.Format(Maximum, step, null), font, fontSize, text).Width);
                    // Example with R = 90 (font 10.35, gap ≈ 9.3) and span 100: step 10 gives 11
                    // labels; at 18 px each they need 11 × 27.3 ≈ 300 > 241, so step becomes 20,
                    // giving 6 labels needing ≈ 164, which fits.
                    double n = Math.Floor(span / step + 1e-9) + 1;     // labels the sweep will carry
                    // At most 11 labels, each with about one em of clear arc
                    if (n <= 11 && n * (labelW + fontSize * 0.9) <= ring) break;
                    step = NextNice(step);
                }
            }
            // An explicit MinorCount of 0 turns the minor ticks off; negative values defer to
            // AutoMinor.
            int minor = MinorCount >= 0 ? MinorCount : AutoMinor(step);
            Pen majorPen = ThemePaint.Pen(text, Math.Max(1.2, R * 0.022));
            Pen minorPen = ThemePaint.Pen(textDim, Math.Max(0.8, R * 0.011));
            if (Math.Abs(range) > 1e-12 && step > 0)
            {
                double lo = Math.Min(Minimum, Maximum), hi = Math.Max(Minimum, Maximum);
                // Majors start at the first multiple of step at or above lo: for lo = −7, hi = 93
                // and step 20, first is 0 and majors is 4, giving ticks at 0, 20, 40, 60 and 80.
                // The 1e-9 terms keep floating error from dropping a tick that lies exactly on a
                // bound.
                double first = Math.Ceiling(lo / step - 1e-9) * step;
                int majors = (int)Math.Floor((hi - first) / step + 1e-9);
                // The 200 cap bounds the drawing work when an explicit MajorStep is tiny relative
                // to the range.
                for (int i = 0; i <= majors && i < 200; i++)
                {
                    double v = first + i * step;
                    double a = AngleOf(v);
                    dc.DrawLine(majorPen, ThemePaint.Polar(c, trackR, a), ThemePaint.Polar(c, trackR + R * 0.14, a));
                    // The label's distance inward grows with 0.55 of its larger dimension, so
                    // longer labels move further from the track instead of running into its tick.
                    FormattedText label = ThemePaint.Text(this, ThemePaint.Format(v, step, null), font, fontSize, text);
                    // Upright, centred just inside the track
                    Point p = ThemePaint.Polar(c, trackR - R * 0.06 - Math.Max(label.Width, label.Height) * 0.55, a);
                    dc.DrawText(label, new Point(p.X - label.Width / 2, p.Y - label.Height / 2));
                    // Minors follow each major up to hi: with step 20 and 3 minors, the last major
                    // at 80 gets 85 and 90, and 95 stops the loop because it is past 93.
                    for (int j = 1; j <= minor; j++)
                    {
                        double sub = v + step * j / (minor + 1);
                        if (sub > hi + 1e-9) break;
                        double sa = AngleOf(sub);
                        dc.DrawLine(minorPen, ThemePaint.Polar(c, trackR, sa), ThemePaint.Polar(c, trackR + R * 0.075, sa));
                    }
                    // Only before the first major are minors also walked downwards, covering the
                    // gap down to lo: from 0 that draws −5, then −10 lies below −7 and stops the
                    // loop.
                    if (i == 0)
                    {
                        for (int j = 1; j <= minor; j++)
                        {
                            double sub = v - step * j / (minor + 1);
                            if (sub < lo - 1e-9) break;
                            double sa = AngleOf(sub);
                            dc.DrawLine(minorPen, ThemePaint.Polar(c, trackR, sa), ThemePaint.Polar(c, trackR + R * 0.075, sa));
                        }
                    }
                }
            }

            // Centred readout in the hub: the value in semi-bold, the caption at the secondary weight.
            string valueText = ThemePaint.Format(Value, ValueFormat == null ? step / 10 : 1, ValueFormat);
            // The readout formats the raw Value, so unlike the clamped needle it can show numbers
            // outside the range; with no ValueFormat, a tenth of the major step is passed as the
            // precision hint.
            FormattedText value = ThemePaint.Text(this, valueText, font, Math.Max(10, R * 0.21), text, FontWeights.SemiBold);
            dc.DrawText(value, new Point(c.X - value.Width / 2, c.Y + R * 0.30));
            // The caption is cut to one line of at most 1.2R with an ellipsis, and centred on its
            // trimmed width.
            if (!string.IsNullOrEmpty(Caption))
            {
                FormattedText cap = ThemePaint.Text(this, Caption, font, Math.Max(8, R * 0.1), textDim);
                cap.MaxTextWidth = R * 1.2;
                cap.MaxLineCount = 1;
                cap.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(cap, new Point(c.X - Math.Min(cap.Width, R * 1.2) / 2, c.Y + R * 0.30 + value.Height));
            }

            // The needle and hub: a narrow pointer grounded a little past the centre, the small elevated
            // dot it pivots on; a soft shadow grounds it where there is no drawn surface to cast on.
            double shown = (double)GetValue(NeedleProperty);
            // Needle is still NaN until a bound or Value changes or the load animation runs, so
            // the needle then shows Value directly.
            if (double.IsNaN(shown)) shown = Value;
            double angle = AngleOf(shown);
            Geometry needle = NeedleGeometry(c, R, angle);
            // The shadow is the same needle shape offset down and to the right, drawn in
            // translucent black that is darker on the dark theme.
            var shadow = new TranslateTransform(R * 0.02, R * 0.035);
            dc.PushTransform(shadow);
            dc.DrawGeometry(ThemePaint.Solid(Color.FromArgb((byte)(dark ? 96 : 56), 0, 0, 0)), null, needle);
            dc.Pop();
            Brush nb = NeedleBrush ?? ThemePaint.Get(this, ThemePaint.AccentProperty);
            dc.DrawGeometry(nb, null, needle);
            double hubBox = Math.Max(4, R * 0.075);
            Color bgc = ThemePaint.BackgroundOf(this);
            // Where the needle crosses the hub the joint reads as drawn twice over one painted ring; the
            // needle through the hub is the real construction, so the hub sits as a small domed collar on top.
            var dome = new RadialGradientBrush(
                ColorMath.Lighten(ColorMath.Mix(bgc, onChrome, dark ? 0.55 : 0.10), dark ? 0 : 0.4),
                ColorMath.Mix(bgc, Colors.Black, 0.35))
            {
                GradientOrigin = new Point(0.35, 0.30), Center = new Point(0.4, 0.35),
                RadiusX = 0.75, RadiusY = 0.75
            };
            // The hub is drawn after the needle so it covers the needle's base, and its rim uses
            // the needle brush so the two read as one part.
            dc.DrawEllipse(ThemePaint.Freeze(dome), ThemePaint.Pen(nb, Math.Max(1, R * 0.012)), c, hubBox, hubBox);
        }

        /// <summary>
        /// Builds a closed five-point outline: tip at 0.90R, base corners halfW either side of the
        /// centre, and a tail 0.16R behind it. With R = 100 the base half-width is 3.2 and the tail
        /// half-width 2.0.
        /// </summary>
        private static Geometry NeedleGeometry(Point c, double R, double angle)
        {
            double tip = R * 0.90, tail = R * 0.16, halfW = Math.Max(1.5, R * 0.032), halfH = Math.Max(1, R * 0.020);
            Point t = ThemePaint.Polar(c, tip, angle);
            Point b = ThemePaint.Polar(c, tail, angle + 180);
            // The tail ends squared behind the hub, narrower than the base at the centre.
            Point l = ThemePaint.Polar(c, halfW, angle - 90);
            Point r = ThemePaint.Polar(c, halfW, angle + 90);
            var g = new StreamGeometry();
            using (StreamGeometryContext gc = g.Open())
            {
                gc.BeginFigure(t, true, true);
                gc.LineTo(r, true, true);
                // Each tail corner is the base corner's offset from the centre scaled by halfH /
                // halfW, giving a perpendicular of length halfH at the tail and so a narrower
                // squared end.
                gc.LineTo(new Point(b.X + (r.X - c.X) * halfH / halfW, b.Y + (r.Y - c.Y) * halfH / halfW), true, true);
                gc.LineTo(new Point(b.X + (l.X - c.X) * halfH / halfW, b.Y + (l.Y - c.Y) * halfH / halfW), true, true);
                gc.LineTo(l, true, true);
            }
            g.Freeze();
            return g;
        }

        /// <summary>
        /// Steps through the 1-2-5 series one notch: 10 becomes 20, 20 becomes 50, 50 becomes 100;
        /// an off-series value such as 2.5 (mantissa 2.5) becomes 5.
        /// </summary>
        private static double NextNice(double step)
        {
            double m = Math.Pow(10, Math.Floor(Math.Log10(step) + 1e-9));
            double f = step / m;
            return f < 1.5 ? 2 * m : (f < 3.5 ? 5 * m : 10 * m);
        }

        /// <summary>
        /// A step with mantissa 2 gets 3 minors, splitting 20 into 5s; any other gets 4, splitting
        /// 10 into 2s or 50 into 10s.
        /// </summary>
        private static int AutoMinor(double step)
        {
            double m = step / Math.Pow(10, Math.Floor(Math.Log10(step)));
            return Math.Abs(m - 2) < 0.01 ? 3 : 4;
        }
    }
}
