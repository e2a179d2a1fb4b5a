using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ThemeLibrary
{
    /// <summary>Base of the charts: theme paint, redraw on data changes, the grow-in animation, labels and legend.</summary>
    public abstract class ChartBase : FrameworkElement
    {
        public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register(
            nameof(ValueFormat), typeof(string), typeof(ChartBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
            nameof(Progress), typeof(double), typeof(ChartBase),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        static readonly DependencyProperty LabelFontSizeProperty = DependencyProperty.Register(
            nameof(LabelFontSize), typeof(double), typeof(ChartBase),
            new FrameworkPropertyMetadata(11.0, FrameworkPropertyMetadataOptions.AffectsRender));

        readonly DataWatch watch;

        internal ChartBase()
        {
            ThemePaint.Bind(this);
            SetResourceReference(LabelFontSizeProperty, "Theme.FontSize.Small");
            watch = new DataWatch(Rewatch);
            Loaded += (s, e) =>
            {
                if (!ThemeManager.AnimationsEnabled) return;
                BeginAnimation(ProgressProperty, new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.6))
                {
                    EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
                });
            };
        }

        /// <summary>The format of the values (.NET numeric format); null = as many decimals as the axis step.</summary>
        public string ValueFormat { get => (string)GetValue(ValueFormatProperty); set => SetValue(ValueFormatProperty, value); }

        /// <summary>How far the values have grown in, 0 to 1.</summary>
        internal double Progress => (double)GetValue(ProgressProperty);

        /// <summary>The labels' font size: the theme's small size.</summary>
        internal double LabelFontSize => (double)GetValue(LabelFontSizeProperty);

        /// <summary>The collections and items whose changes redraw the chart.</summary>
        internal abstract IEnumerable<object> DataSources();

        internal static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChartBase)d).Rewatch();
        }

        /// <summary>Watches the current data sources and redraws.</summary>
        internal void Rewatch()
        {
            watch.Watch(DataSources());
            InvalidateVisual();
        }

        /// <summary>Moves a coordinate to the middle of a device pixel, so that 1-pixel lines stay sharp.</summary>
        internal static double Snap(double v) => Math.Floor(v) + 0.5;

        /// <summary>A label in the theme's font; size 0 is <see cref="LabelFontSize"/>.</summary>
        internal FormattedText Label(string text, Brush brush, double size, bool bold)
        {
            return ThemePaint.Text(this, text, ThemePaint.Font(this), size > 0 ? size : LabelFontSize, brush,
                bold ? FontWeights.SemiBold : FontWeights.Normal);
        }

        /// <summary>Draws swatches with titles in rows that wrap within the area; returns the height used.</summary>
        internal double Legend(DrawingContext dc, IList<KeyValuePair<string, Brush>> items, Rect area, bool center)
        {
            var texts = items.Select(i => Label(i.Key ?? "", ThemePaint.Get(this, ThemePaint.TextProperty), 0, false)).ToList();
            if (texts.Count == 0) return 0;
            double swatch = Math.Round(LabelFontSize * 0.8), gap = LabelFontSize, line = texts.Max(t => t.Height);
            double y = area.Top;
            for (int first = 0; first < texts.Count; y += line + 2)
            {
                int end = first;
                double width = 0;
                while (end < texts.Count && (end == first || width + gap + swatch + 6 + texts[end].Width <= area.Width))
                    width += (end > first ? gap : 0) + swatch + 6 + texts[end++].Width;
                double x = center ? area.Left + (area.Width - width) / 2 : area.Left;
                for (int i = first; i < end; i++)
                {
                    dc.DrawRoundedRectangle(items[i].Value, null, new Rect(x, y + (line - swatch) / 2, swatch, swatch), 2, 2);
                    dc.DrawText(texts[i], new Point(x + swatch + 6, y));
                    x += swatch + 6 + texts[i].Width + gap;
                }
                first = end;
            }
            return y - area.Top - 2;
        }
    }

    /// <summary>One named row of values of a chart.</summary>
    public class ChartSeries : INotifyPropertyChanged
    {
        private string title;
        private IList<double> values;
        private Brush brush;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return title; }
            set { title = value; Raise("Title"); }
        }

        public IList<double> Values
        {
            get { return values; }
            set { values = value; Raise("Values"); }
        }

        /// <summary>Overrides the theme's colour of the series.</summary>
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; Raise("Brush"); }
        }

        private void Raise(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>Reads a list of labels written as one comma-separated string ("Jan, Feb, Mar").</summary>
    public class LabelListConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null) return base.ConvertFrom(context, culture, value);
            return text.Split(',').Select(s => s.Trim()).ToList();
        }
    }
}
