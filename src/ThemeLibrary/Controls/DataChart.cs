/*
 * Renders WPF line and bar charts from a collection of series objects plus optional category
 * labels. The abstract base draws the shared frame: Frame picks an axis range from all finite
 * values, draws the legend, gridlines and value labels, and returns the plot rectangle and scale.
 * Both subclasses map values to pixels through YOf with that scale, and DrawXLabels places
 * category names under the x positions each subclass computes. Each OnRender follows the same
 * order: Visible, then Frame (drawing nothing further if it fails), then its own marks, then
 * DrawXLabels. Animation scales each value toward a baseline by Progress clamped to 0..1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>Base for line and bar charts over one or more <see cref="ChartSeries"/> children; several series get a legend.</summary>
    [ContentProperty(nameof(Series))]
    public abstract class SeriesChart : ChartBase
    {
        /// <summary>
        /// Registered with AffectsRender and the OnDataChanged callback, so replacing the list
        /// redraws the chart. It is null by default, in which case no category labels are drawn and
        /// Frame reserves only the smaller bottom margin.
        /// </summary>
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            nameof(Labels), typeof(IList<string>), typeof(SeriesChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnDataChanged));

        /// <summary>
        /// Created once in the constructor and never replaced, because the setter is private.
        /// Entries may be null or empty; Visible filters those out before drawing.
        /// </summary>
        public ObservableCollection<ChartSeries> Series { get; private set; }

        [TypeConverter(typeof(LabelListConverter))]
        public IList<string> Labels { get => (IList<string>)GetValue(LabelsProperty); set => SetValue(LabelsProperty, value); }

        internal SeriesChart()
        {
            Series = new ObservableCollection<ChartSeries>();
            // Series is assigned before this call, since the DataSources override iterates it and
            // a foreach over a null collection would throw.
            Rewatch();
        }

        /// <summary>
        /// Yields the Series collection, then the Labels list (possibly null), then each series
        /// (possibly null), followed by that series' Values when the series is not null.
        /// </summary>
        internal override IEnumerable<object> DataSources()
        {
            yield return Series;
            yield return Labels;
            foreach (var s in Series) { yield return s; if (s != null) yield return s.Values; }
        }

        /// <summary>
        /// A series' own Brush wins; otherwise the theme colour is chosen by index. Callers pass
        /// the position in the full Series collection, so a series hidden for having no values
        /// still keeps its slot and the colours of the others do not shift.
        /// </summary>
        internal Brush BrushOf(ChartSeries s, int index) => s.Brush ?? ThemePaint.Series(this, index);

        /// <summary>Series that have at least one value.</summary>
        internal List<ChartSeries> Visible() => Series.Where(s => s != null && s.Values != null && s.Values.Count > 0).ToList();

        /// <summary>Draws the legend, the value gridlines and their labels, and works out the plot area.</summary>
        internal bool Frame(DrawingContext dc, List<ChartSeries> series, bool includeZero, out Rect plot, out AxisScale scale)
        {
            // Both out values are assigned first so the early return below leaves them defined.
            plot = Rect.Empty;
            scale = default(AxisScale);
            double width = ActualWidth, height = ActualHeight;
            // Below 40 px in either direction nothing is drawn and false is returned; both
            // subclasses then stop rendering.
            if (width < 40 || height < 40) return false;
            double fs = LabelFontSize;
            double top = 2;
            // A legend is drawn only for more than one visible series. Legend's return value plus
            // 4 px pushes the top of the plot down.
            if (series.Count > 1)
            {
                var legend = series.Select(s => new KeyValuePair<string, Brush>(s.Title, BrushOf(s, Series.IndexOf(s)))).ToList();
                top += Legend(dc, legend, new Rect(0, top, width, height), true) + 4;
            }
            // NaN and infinite values are ignored for the range. If none remain, the range falls
            // back to 0..1.
            var values = series.SelectMany(s => s.Values).Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
            double lo = values.Count > 0 ? values.Min() : 0;
            double hi = values.Count > 0 ? values.Max() : 1;
            // Bar charts pass includeZero, so zero is always inside the axis. Line charts anchor
            // non-negative data at zero only when the minimum is under 35% of the maximum: lo 20,
            // hi 100 gives lo 0, but lo 50, hi 100 keeps 50.
            if (includeZero) { lo = Math.Min(lo, 0); hi = Math.Max(hi, 0); }
            else if (lo >= 0 && lo < hi * 0.35) lo = 0;
            scale = AxisScale.Nice(lo, hi, 5);
            var dim = ThemePaint.LabelBrush(this);
            // Copied to a local because a lambda cannot capture an out parameter.
            var axis = scale;
            // The tick labels are measured before the plot is laid out, so the widest one sets the
            // left margin.
            var tickLabels = axis.Ticks().Select(v => Label(ThemePaint.Format(v, axis.Step, ValueFormat), dim, 0, false)).ToList();
            double labelWidth = tickLabels.Max(l => l.Width);
            bool hasLabels = Labels != null && Labels.Count > 0;
            top += Math.Ceiling(fs * 0.7);
            // The bottom margin is 1.5 font sizes plus 6 px when category labels exist, otherwise
            // 0.7 font sizes.
            double bottom = height - (hasLabels ? Math.Ceiling(fs * 1.5) + 6 : Math.Ceiling(fs * 0.7));
            // The left edge is the label width plus 10 px, and the right margin is 6 px; neither
            // side may shrink below 10 px. With a width of 400 and labels 30 px wide, the plot
            // starts at 40 and is 354 px wide.
            plot = new Rect(labelWidth + 10, top, Math.Max(10, width - labelWidth - 10 - 6), Math.Max(10, bottom - top));
            var grid = ThemePaint.Pen(ThemePaint.Get(this, ThemePaint.GridProperty), 1, false);
            int index = 0;
            foreach (var tick in scale.Ticks())
            {
                // Ticks() is enumerated a second time here, and tickLabels is indexed in step with
                // it, so both enumerations must yield the same sequence.
                double y = Snap(YOf(tick, plot, scale));
                dc.DrawLine(grid, new Point(plot.Left, y), new Point(plot.Right, y));
                var text = tickLabels[index++];
                // Each label is right-aligned 8 px left of the plot and vertically centred on its
                // gridline.
                dc.DrawText(text, new Point(plot.Left - 8 - text.Width, y - text.Height / 2));
            }
            return true;
        }

        /// <summary>
        /// Linear map from scale.Min at plot.Bottom to scale.Max at plot.Top. With Min 0, Max 100,
        /// top 10 and height 200, the value 25 maps to 210 - 0.25 * 200 = 160.
        /// </summary>
        internal static double YOf(double v, Rect plot, AxisScale s) => plot.Bottom - (v - s.Min) / (s.Max - s.Min) * plot.Height;

        /// <summary>Category labels under the plot, skipping some when they would overlap.</summary>
        internal void DrawXLabels(DrawingContext dc, Rect plot, IList<double> xs)
        {
            if (Labels == null || Labels.Count == 0 || xs.Count == 0) return;
            var dim = ThemePaint.LabelBrush(this);
            // Only as many labels are drawn as both the label list and the x positions cover.
            int count = Math.Min(xs.Count, Labels.Count);
            var texts = Enumerable.Range(0, count).Select(i => Label(Labels[i] ?? "", dim, 0, false)).ToList();
            // The spacing is read from the first two positions, which assumes even spacing; a
            // single position uses the whole plot width.
            double spacing = xs.Count > 1 ? Math.Abs(xs[1] - xs[0]) : plot.Width;
            double widest = texts.Max(t => t.Width) + 8;
            // Sets the step between drawn labels. For example, the widest label of 60 plus 8
            // padding over a spacing of 30 gives ceil(2.27) = 3, so every third label is drawn.
            // Math.Max(1, spacing) avoids dividing by a near-zero spacing.
            int every = Math.Max(1, (int)Math.Ceiling(widest / Math.Max(1, spacing)));
            double y = plot.Bottom + Math.Ceiling(LabelFontSize * 0.45) + 2;
            for (int i = 0; i < count; i += every)
            {
                var text = texts[i];
                // Centred on its x position but clamped so the text stays within 0..ActualWidth.
                double x = Math.Max(0, Math.Min(ActualWidth - text.Width, xs[i] - text.Width / 2));
                dc.DrawText(text, new Point(x, y));
            }
        }
    }

    /// <summary>
    /// Draws each visible series as straight or smoothed lines, with an optional gradient area and
    /// hollow point markers. The line breaks wherever a value is not finite.
    /// </summary>
    public class LineChart : SeriesChart
    {
        #region Properties

        /// <summary>
        /// ShowArea, ShowPoints and Smooth default to true, and StrokeThickness defaults to 2.2.
        /// Every property uses AffectsRender, so any change redraws the chart.
        /// </summary>
        public static readonly DependencyProperty ShowAreaProperty = DependencyProperty.Register(
            nameof(ShowArea), typeof(bool), typeof(LineChart),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ShowPointsProperty = DependencyProperty.Register(
            nameof(ShowPoints), typeof(bool), typeof(LineChart),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty SmoothProperty = DependencyProperty.Register(
            nameof(Smooth), typeof(bool), typeof(LineChart),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            nameof(StrokeThickness), typeof(double), typeof(LineChart),
            new FrameworkPropertyMetadata(2.2, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool ShowArea { get => (bool)GetValue(ShowAreaProperty); set => SetValue(ShowAreaProperty, value); }
        public bool ShowPoints { get => (bool)GetValue(ShowPointsProperty); set => SetValue(ShowPointsProperty, value); }
        public bool Smooth { get => (bool)GetValue(SmoothProperty); set => SetValue(SmoothProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }

        #endregion

        protected override void OnRender(DrawingContext dc)
        {
            var series = Visible();
            if (series.Count == 0) return;
            if (!Frame(dc, series, false, out var plot, out var scale)) return;
            // x positions are laid out for the longest series, so shorter series simply end early.
            int n = series.Max(s => s.Values.Count);
            // Keeps the first and last points up to 12 px (or 3% of the width) away from the plot
            // edges.
            double inset = Math.Min(12, plot.Width * 0.03);
            var xs = new double[n];
            for (int i = 0; i < n; i++)
                xs[i] = n == 1 ? plot.Left + plot.Width / 2 : plot.Left + inset + i * (plot.Width - 2 * inset) / (n - 1);
            double progress = Math.Max(0, Math.Min(1, Progress));
            // The baseline is zero clamped into the axis range, so with an axis of 20..100 the
            // lines grow up from 20 while animating.
            double baseValue = Math.Max(scale.Min, Math.Min(scale.Max, 0));
            // The area fill always reaches down to the axis minimum, regardless of the animation
            // baseline.
            double bottom = YOf(scale.Min, plot, scale);
            bool dark = ThemePaint.IsDark(this);
            var background = ThemePaint.Solid(ThemePaint.BackgroundOf(this));
            for (int j = 0; j < series.Count; j++)
            {
                var s = series[j];
                var brush = BrushOf(s, Series.IndexOf(s));
                var color = ThemePaint.ColorOf(brush);
                foreach (var run in Runs(s.Values, xs, v => YOf(baseValue + (v - baseValue) * progress, plot, scale)))
                {
                    // A run of one point has no area, so only its line and marker are drawn.
                    if (ShowArea && run.Count > 1)
                    {
                        var area = new StreamGeometry();
                        using (var ctx = area.Open())
                        {
                            // The figure is filled and closed, so it runs from the bottom under
                            // the first point, along the curve, down under the last point, and is
                            // closed along the bottom.
                            ctx.BeginFigure(new Point(run[0].X, bottom), true, true);
                            ctx.LineTo(run[0], false, false);
                            Curve(ctx, run, Smooth);
                            ctx.LineTo(new Point(run[run.Count - 1].X, bottom), false, false);
                        }
                        area.Freeze();
                        // With an angle of 90 the gradient fades from a translucent colour at the
                        // top to fully transparent at the bottom. Its alpha is 42% of the colour's
                        // own alpha on dark themes and 30% on light ones.
                        var fill = new LinearGradientBrush(ColorMath.WithAlpha(color, (byte)(color.A * (dark ? 0.42 : 0.3))), ColorMath.WithAlpha(color, 0), 90);
                        dc.DrawGeometry(ThemePaint.Freeze(fill), null, area);
                    }
                    var line = new StreamGeometry();
                    using (var ctx = line.Open())
                    {
                        ctx.BeginFigure(run[0], false, false);
                        Curve(ctx, run, Smooth);
                    }
                    line.Freeze();
                    // On dark themes a wide, faint halo (alpha 48, three times the thickness) is
                    // drawn first, underneath the main stroke.
                    if (dark)
                        dc.DrawGeometry(null, ThemePaint.Pen(ThemePaint.Solid(ColorMath.WithAlpha(color, 48)), StrokeThickness * 3, true), line);
                    dc.DrawGeometry(null, ThemePaint.Pen(brush, StrokeThickness, true), line);
                    if (ShowPoints)
                    {
                        // Markers are filled with the background colour and outlined with the
                        // series brush, so they read as hollow rings drawn over the line.
                        double radius = StrokeThickness + 1.4;
                        var outline = ThemePaint.Pen(brush, Math.Max(1.4, StrokeThickness * 0.8), false);
                        foreach (var point in run) dc.DrawEllipse(background, outline, point, radius, radius);
                    }
                }
            }
            DrawXLabels(dc, plot, xs);
        }

        /// <summary>Splits the values into runs of finite points; NaN or infinite values break the line.</summary>
        private static IEnumerable<List<Point>> Runs(IList<double> values, double[] xs, Func<double, double> y)
        {
            // A fresh list is started after each yield, so the lists already returned are never
            // modified afterwards.
            var run = new List<Point>();
            // Stops at whichever is shorter, the values or the x positions.
            for (int i = 0; i < values.Count && i < xs.Length; i++)
            {
                double v = values[i];
                if (double.IsNaN(v) || double.IsInfinity(v))
                {
                    if (run.Count > 0) yield return run;
                    run = new List<Point>();
                }
                else run.Add(new Point(xs[i], y(v)));
            }
            if (run.Count > 0) yield return run;
        }

        /// <summary>Straight segments, or a monotone cubic curve that never overshoots the points.</summary>
        internal static void Curve(StreamGeometryContext ctx, IList<Point> p, bool smooth)
        {
            int n = p.Count;
            // The caller has already placed the first point, so the straight path starts from
            // index 1; with fewer than 3 points the curve is always straight.
            if (!smooth || n < 3)
            {
                for (int i = 1; i < n; i++) ctx.LineTo(p[i], true, true);
                return;
            }
            var slopes = new double[n - 1];
            var tangents = new double[n];
            for (int i = 0; i < n - 1; i++)
            {
                double dx = p[i + 1].X - p[i].X;
                // Two points with the same x get slope 0 instead of a division by zero.
                slopes[i] = dx == 0 ? 0 : (p[i + 1].Y - p[i].Y) / dx;
            }
            tangents[0] = slopes[0];
            tangents[n - 1] = slopes[n - 2];
            for (int i = 1; i < n - 1; i++)
                tangents[i] = slopes[i - 1] * slopes[i] <= 0 ? 0 : (slopes[i - 1] + slopes[i]) / 2;
            for (int i = 0; i < n - 1; i++)
            {
                // A flat segment forces both of its end tangents flat, so the curve cannot bulge
                // above or below two equal values.
                if (slopes[i] == 0)
                {
                    tangents[i] = 0;
                    tangents[i + 1] = 0;
                }
                else
                {
                    double alpha = tangents[i] / slopes[i];
                    double beta = tangents[i + 1] / slopes[i];
                    double sum = alpha * alpha + beta * beta;
                    // When alpha² + beta² exceeds 9, both tangents are scaled back onto a radius
                    // of 3, which keeps the segment from overshooting. For alpha = beta = 3, the
                    // sum is 18 and tau is about 0.707, so each ratio becomes about 2.12.
                    if (sum > 9)
                    {
                        double tau = 3 / Math.Sqrt(sum);
                        tangents[i] = tau * alpha * slopes[i];
                        tangents[i + 1] = tau * beta * slopes[i];
                    }
                }
            }
            for (int i = 0; i < n - 1; i++)
            {
                // Converts the tangents into cubic Bezier control points placed one third of the
                // segment's width along each tangent.
                double third = (p[i + 1].X - p[i].X) / 3;
                ctx.BezierTo(new Point(p[i].X + third, p[i].Y + tangents[i] * third),
                             new Point(p[i + 1].X - third, p[i + 1].Y - tangents[i + 1] * third),
                             p[i + 1], true, true);
            }
        }
    }

    /// <summary>Grouped vertical bars with nice round gridlines. Handles positive and negative values.</summary>
    public class BarChart : SeriesChart
    {
        #region Properties

        /// <summary>
        /// ShowValues defaults to false and BarRadius to 4 px, and both redraw the chart on change.
        /// </summary>
        public static readonly DependencyProperty ShowValuesProperty = DependencyProperty.Register(
            nameof(ShowValues), typeof(bool), typeof(BarChart),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty BarRadiusProperty = DependencyProperty.Register(
            nameof(BarRadius), typeof(double), typeof(BarChart),
            new FrameworkPropertyMetadata(4.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool ShowValues { get => (bool)GetValue(ShowValuesProperty); set => SetValue(ShowValuesProperty, value); }
        public double BarRadius { get => (double)GetValue(BarRadiusProperty); set => SetValue(BarRadiusProperty, value); }

        #endregion

        protected override void OnRender(DrawingContext dc)
        {
            var series = Visible();
            if (series.Count == 0) return;
            // includeZero keeps zero inside the axis, so every bar has a baseline to grow from.
            if (!Frame(dc, series, true, out var plot, out var scale)) return;
            int n = series.Max(s => s.Values.Count);
            int groups = series.Count;
            double band = plot.Width / n;
            // With several series, bars within a group are 1 to 4 px apart (3% of the band); a
            // single series has no gap.
            double gap = groups > 1 ? Math.Max(1, Math.Min(4, band * 0.03)) : 0;
            double group = band * (groups > 1 ? 0.78 : 0.58);
            // Bars are capped at 56 px. For example, a band of 100 with 2 series gives a gap of 3,
            // a group of 78, bars of (78 - 3) / 2 = 37.5, and a total of 78.
            double barWidth = Math.Max(0, Math.Min(56, (group - gap * (groups - 1)) / groups));
            double total = barWidth * groups + gap * (groups - 1);
            double progress = Math.Max(0, Math.Min(1, Progress));
            // The pixel y of zero clamped into the axis range; bars extend from here.
            double zero = YOf(Math.Max(scale.Min, Math.Min(scale.Max, 0)), plot, scale);
            bool dark = ThemePaint.IsDark(this);
            var dim = ThemePaint.LabelBrush(this);
            var xs = new double[n];
            for (int i = 0; i < n; i++)
            {
                // The band centres double as the x positions for the category labels.
                double center = plot.Left + (i + 0.5) * band;
                xs[i] = center;
                for (int k = 0; k < groups; k++)
                {
                    var s = series[k];
                    // A series shorter than the longest one, or a non-finite value, just leaves an
                    // empty slot in the group.
                    if (i >= s.Values.Count) continue;
                    double v = s.Values[i];
                    if (double.IsNaN(v) || double.IsInfinity(v)) continue;
                    var color = ThemePaint.ColorOf(BrushOf(s, Series.IndexOf(s)));
                    // Bars are placed left to right in series order, with the whole group centred
                    // on the band.
                    double x = center - total / 2 + k * (barWidth + gap);
                    // During animation each value is scaled toward zero.
                    double y = YOf(v * progress, plot, scale);
                    // up means the bar lies at or above the zero line, since smaller y is higher
                    // on screen.
                    bool up = y <= zero;
                    var rect = new Rect(x, Math.Min(y, zero), barWidth, Math.Abs(zero - y));
                    // Bars under 0.3 px tall, such as zero values or progress 0, are not drawn,
                    // though their value label may still be.
                    if (rect.Height > 0.3)
                    {
                        var bright = dark ? ColorMath.Lighten(color, 0.18) : color;
                        var faded = ColorMath.WithAlpha(color, (byte)(color.A * (dark ? 0.62 : 0.78)));
                        // The bright end of the gradient sits at the bar's outer end: the top for
                        // bars going up, the bottom for bars going down. On dark themes the bright
                        // colour is lightened by 0.18, and the faded colour keeps 62% of the alpha
                        // (78% on light themes).
                        var fill = new LinearGradientBrush(up ? bright : faded, up ? faded : bright, 90);
                        dc.DrawGeometry(ThemePaint.Freeze(fill), null, Bar(rect, BarRadius, up));
                        // On dark themes, bars taller than 3 px get a 2 px translucent white
                        // strip, inset 1 px, along their outer end.
                        if (dark && rect.Height > 3)
                            dc.DrawGeometry(ThemePaint.Solid(ColorMath.WithAlpha(Colors.White, 42)), null,
                                Bar(new Rect(rect.X + 1, up ? rect.Y + 1 : rect.Bottom - 3, Math.Max(0, rect.Width - 2), 2), 1, up));
                    }
                    // Value labels appear only once the animation is essentially done, so they
                    // never show intermediate heights.
                    if (ShowValues && progress > 0.98)
                    {
                        // Uses 90% of the label font size and a tenth of the tick step as the
                        // format step. A label wider than its band is skipped.
                        var label = Label(ThemePaint.Format(v, scale.Step / 10, ValueFormat), dim, LabelFontSize * 0.9, false);
                        if (label.Width <= band)
                        {
                            // The label goes just above a positive bar and just below a negative
                            // one.
                            double labelY = up ? rect.Top - label.Height - 1 : rect.Bottom + 1;
                            dc.DrawText(label, new Point(x + barWidth / 2 - label.Width / 2, labelY));
                        }
                    }
                }
            }
            // A separate zero line is drawn only when the axis goes below zero; otherwise zero is
            // the plot's bottom edge.
            if (scale.Min < 0)
                dc.DrawLine(ThemePaint.Pen(ThemePaint.Get(this, ThemePaint.SeparatorProperty), 1, false), new Point(plot.Left, Snap(zero)), new Point(plot.Right, Snap(zero)));
            DrawXLabels(dc, plot, xs);
        }

        /// <summary>A bar with its outer end rounded: the top for bars above zero, the bottom for bars below.</summary>
        private static Geometry Bar(Rect r, double radius, bool up)
        {
            // The radius is clamped so the arcs fit the bar: a width of 10, height of 3 and radius
            // of 4 give min(4, min(5, 3)) = 3.
            radius = Math.Max(0, Math.Min(radius, Math.Min(r.Width / 2, r.Height)));
            // When the radius is under half a pixel, a plain rectangle is used instead.
            if (radius < 0.5) return ThemePaint.Freeze(new RectangleGeometry(r));
            var geometry = new StreamGeometry();
            var corner = new Size(radius, radius);
            using (var ctx = geometry.Open())
            {
                // Traces up the left side, rounds both top corners clockwise, and comes down the
                // right side; the closed figure returns along the flat bottom at zero.
                if (up)
                {
                    ctx.BeginFigure(r.BottomLeft, true, true);
                    ctx.LineTo(new Point(r.Left, r.Top + radius), false, false);
                    ctx.ArcTo(new Point(r.Left + radius, r.Top), corner, 0, false, SweepDirection.Clockwise, false, false);
                    ctx.LineTo(new Point(r.Right - radius, r.Top), false, false);
                    ctx.ArcTo(new Point(r.Right, r.Top + radius), corner, 0, false, SweepDirection.Clockwise, false, false);
                    ctx.LineTo(r.BottomRight, false, false);
                }
                else
                {
                    // The mirror image of the case above: it runs down from the top edge at zero
                    // and rounds the two bottom corners counterclockwise.
                    ctx.BeginFigure(r.TopLeft, true, true);
                    ctx.LineTo(new Point(r.Left, r.Bottom - radius), false, false);
                    ctx.ArcTo(new Point(r.Left + radius, r.Bottom), corner, 0, false, SweepDirection.Counterclockwise, false, false);
                    ctx.LineTo(new Point(r.Right - radius, r.Bottom), false, false);
                    ctx.ArcTo(new Point(r.Right, r.Bottom - radius), corner, 0, false, SweepDirection.Counterclockwise, false, false);
                    ctx.LineTo(r.TopRight, false, false);
                }
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
