/*
 * Registers attached properties that let any WPF element carry extra styling data: a corner
 * radius, an icon kind, placeholder text, a normal and a hover effect, and seven brushes for
 * gloss, inner border, hover, pressed, hover border, checked and checked border. Each property
 * pairs a static DependencyProperty field with typed Get and Set methods whose names match the
 * registered name, which is the pattern XAML needs to accept ThemeAssist.Name on an element. A
 * value set on an element, directly or through a style setter, is read back with the getter or
 * with a binding to the attached property.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ThemeLibrary {
    public static class ThemeAssist {
        /// <summary>
        /// The default is a zero radius, so corners stay square until a value is set. The metadata
        /// carries no options, so a change is not inherited by child elements and does not by
        /// itself re-measure or re-render the element; only bindings and triggers that read the
        /// value react to it.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ThemeAssist),
                new FrameworkPropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// GetValue returns the registered default when nothing is set, so the cast always
        /// succeeds; a null element throws instead.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject o) { return (CornerRadius)o.GetValue(CornerRadiusProperty); }
        /// <summary>
        /// A value set here is a local value, so on that element it takes precedence over any style
        /// setter for the same property.
        /// </summary>
        public static void SetCornerRadius(DependencyObject o, CornerRadius v) { o.SetValue(CornerRadiusProperty, v); }

        /// <summary>
        /// Elements with no value set report IconKind.None.
        /// </summary>
        public static readonly DependencyProperty IconKindProperty =
            DependencyProperty.RegisterAttached("IconKind", typeof(IconKind), typeof(ThemeAssist),
                new FrameworkPropertyMetadata(IconKind.None));
        public static IconKind GetIconKind(DependencyObject o) { return (IconKind)o.GetValue(IconKindProperty); }
        public static void SetIconKind(DependencyObject o, IconKind v) { o.SetValue(IconKindProperty, v); }

        /// <summary>
        /// Defaults to null, which means no placeholder text.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static string GetPlaceholder(DependencyObject o) { return (string)o.GetValue(PlaceholderProperty); }
        public static void SetPlaceholder(DependencyObject o, string v) { o.SetValue(PlaceholderProperty, v); }

        /// <summary>
        /// Normal and hover effects are stored in separate properties, so one element can hold both
        /// at once; both default to null, meaning no effect.
        /// </summary>
        public static readonly DependencyProperty EffectProperty =
            DependencyProperty.RegisterAttached("Effect", typeof(Effect), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Effect GetEffect(DependencyObject o) { return (Effect)o.GetValue(EffectProperty); }
        public static void SetEffect(DependencyObject o, Effect v) { o.SetValue(EffectProperty, v); }

        public static readonly DependencyProperty HoverEffectProperty =
            DependencyProperty.RegisterAttached("HoverEffect", typeof(Effect), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Effect GetHoverEffect(DependencyObject o) { return (Effect)o.GetValue(HoverEffectProperty); }
        public static void SetHoverEffect(DependencyObject o, Effect v) { o.SetValue(HoverEffectProperty, v); }

        /// <summary>
        /// This brush and all the brush properties below default to null, which WPF treats as
        /// painting nothing wherever the brush is bound.
        /// </summary>
        public static readonly DependencyProperty GlossBrushProperty =
            DependencyProperty.RegisterAttached("GlossBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetGlossBrush(DependencyObject o) { return (Brush)o.GetValue(GlossBrushProperty); }
        public static void SetGlossBrush(DependencyObject o, Brush v) { o.SetValue(GlossBrushProperty, v); }
        public static readonly DependencyProperty InnerBorderBrushProperty =
            DependencyProperty.RegisterAttached("InnerBorderBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetInnerBorderBrush(DependencyObject o) { return (Brush)o.GetValue(InnerBorderBrushProperty); }
        public static void SetInnerBorderBrush(DependencyObject o, Brush v) { o.SetValue(InnerBorderBrushProperty, v); }

        public static readonly DependencyProperty HoverBrushProperty =
            DependencyProperty.RegisterAttached("HoverBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetHoverBrush(DependencyObject o) { return (Brush)o.GetValue(HoverBrushProperty); }
        public static void SetHoverBrush(DependencyObject o, Brush v) { o.SetValue(HoverBrushProperty, v); }
        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.RegisterAttached("PressedBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetPressedBrush(DependencyObject o) { return (Brush)o.GetValue(PressedBrushProperty); }
        public static void SetPressedBrush(DependencyObject o, Brush v) { o.SetValue(PressedBrushProperty, v); }
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.RegisterAttached("HoverBorderBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetHoverBorderBrush(DependencyObject o) { return (Brush)o.GetValue(HoverBorderBrushProperty); }
        public static void SetHoverBorderBrush(DependencyObject o, Brush v) { o.SetValue(HoverBorderBrushProperty, v); }
        public static readonly DependencyProperty CheckedBrushProperty =
            DependencyProperty.RegisterAttached("CheckedBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetCheckedBrush(DependencyObject o) { return (Brush)o.GetValue(CheckedBrushProperty); }
        public static void SetCheckedBrush(DependencyObject o, Brush v) { o.SetValue(CheckedBrushProperty, v); }
        public static readonly DependencyProperty CheckedBorderBrushProperty =
            DependencyProperty.RegisterAttached("CheckedBorderBrush", typeof(Brush), typeof(ThemeAssist), new FrameworkPropertyMetadata(null));
        public static Brush GetCheckedBorderBrush(DependencyObject o) { return (Brush)o.GetValue(CheckedBorderBrushProperty); }
        /// <summary>
        /// Passing null stores an explicit local null rather than clearing the value, so a style
        /// can no longer supply the brush; call ClearValue with the property to restore style
        /// values.
        /// </summary>
        public static void SetCheckedBorderBrush(DependencyObject o, Brush v) { o.SetValue(CheckedBorderBrushProperty, v); }
    }
}
