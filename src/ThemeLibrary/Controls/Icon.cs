/*
 * Draws a named vector icon from Icons, scaled uniformly from a 24-unit design grid and centred in
 * its box. For each kind, an optional filled geometry is painted first, then the outline geometry
 * is stroked with round caps and joins, both in Foreground. Foreground shares and inherits
 * TextElement's foreground, so an icon inside text or a button takes the surrounding colour unless
 * set.
 */
using System;
using System.Windows;
using System.Windows.Documents;   // TextElement.ForegroundProperty
using System.Windows.Media;

namespace ThemeLibrary
{
    public class Icon : FrameworkElement
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(IconKind), typeof(Icon),
                new FrameworkPropertyMetadata(IconKind.None, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to white when no ancestor supplies a foreground; a null brush makes OnRender
        /// draw nothing.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            TextElement.ForegroundProperty.AddOwner(typeof(Icon),
                new FrameworkPropertyMetadata(Brushes.White,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Icon),
                new FrameworkPropertyMetadata(1.8, FrameworkPropertyMetadataOptions.AffectsRender));

        private const double DefaultSize = 18.0;

        /// <summary>
        /// Centring by default keeps the icon at its measured size rather than stretching to fill
        /// its slot.
        /// </summary>
        static Icon()
        {
            HorizontalAlignmentProperty.OverrideMetadata(typeof(Icon),
                new FrameworkPropertyMetadata(HorizontalAlignment.Center));
            VerticalAlignmentProperty.OverrideMetadata(typeof(Icon),
                new FrameworkPropertyMetadata(VerticalAlignment.Center));
        }

        /// <summary>Icon identifier; the default ('None') renders nothing.</summary>
        public IconKind Kind
        {
            get { return (IconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        /// <summary>Stroke colour (paths are stroked in round caps/joins); inherits from TextElement.</summary>
        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>Path width in icon units (24-unit coordinate system).</summary>
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Width wins, then Height, then 18: Width 24 alone gives 24 by 24, Height 30 alone
            // gives 30 by 30, and neither gives 18 by 18.
            double size = !double.IsNaN(Width) ? Width : (!double.IsNaN(Height) ? Height : DefaultSize);
            double h = !double.IsNaN(Height) ? Height : size;
            return new Size(Math.Min(size, availableSize.Width), Math.Min(h, availableSize.Height));
        }

        protected override void OnRender(DrawingContext dc)
        {
            IconKind kind = Kind;
            Brush brush = Foreground;
            double w = ActualWidth, h = ActualHeight;
            if (kind == IconKind.None || brush == null || w <= 0 || h <= 0) return;

            // With a 36 by 24 box, scale is 1 and the grid is shifted 6 px right to centre it.
            // Because the pen is created inside this transform, StrokeThickness is in grid units:
            // 1.8 becomes 2.7 px at scale 1.5.
            double scale = Math.Min(w, h) / 24.0;     // 24-unit design grid, uniform fit
            dc.PushTransform(new MatrixTransform(scale, 0, 0, scale, (w - 24 * scale) / 2, (h - 24 * scale) / 2));

            Geometry fill = Icons.GetFill(kind);
            if (fill != null) dc.DrawGeometry(brush, null, fill);

            Pen pen = new Pen(brush, StrokeThickness)
            {
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
                LineJoin = PenLineJoin.Round
            };
            // Freezing the per-render pen lets WPF skip change tracking for it.
            pen.Freeze();
            dc.DrawGeometry(null, pen, Icons.Get(kind));
            dc.Pop();
        }
    }
}
