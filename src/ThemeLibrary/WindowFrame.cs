/*
 * Hosts a themed window's chrome: it picks up its named template parts when the template is
 * applied, routes the caption buttons' system commands to the window it sits in, and keeps the
 * backdrop, corner clip and interface scale in step with ThemeManager. While loaded it listens to
 * ThemeManager's static ThemeChanged and UiScaleChanged events and applies both at once on each
 * load. A theme cross-fade takes two calls in order: CaptureTransition before the switch lays a
 * bitmap of the old look over the frame, and PlayTransition after it fades that bitmap out. Toasts
 * are an opacity animation on a template part.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ThemeLibrary
{
    /// <summary>
    /// The frame inside a <see cref="ThemedWindow"/> (its template's PART_Frame): the theme's backdrop, the title bar
    /// with logo, title, title-bar content and the caption buttons, the content, the overlay over the title bar,
    /// toasts, and the cross-fade of a theme change. Its look is the style in Themes/Extras.xaml.
    /// </summary>
    [TemplatePart(Name = "PART_Chrome", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Backdrop", Type = typeof(Backdrop))]
    [TemplatePart(Name = "PART_Toast", Type = typeof(UIElement))]
    [TemplatePart(Name = "PART_ToastText", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Transition", Type = typeof(Image))]
    public class WindowFrame : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(WindowFrame));
        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register(nameof(Subtitle), typeof(string), typeof(WindowFrame));
        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register(nameof(Logo), typeof(object), typeof(WindowFrame));
        public static readonly DependencyProperty TitleBarContentProperty =
            DependencyProperty.Register(nameof(TitleBarContent), typeof(object), typeof(WindowFrame));
        public static readonly DependencyProperty OverlayContentProperty =
            DependencyProperty.Register(nameof(OverlayContent), typeof(object), typeof(WindowFrame));
        public static readonly DependencyProperty IsContentExtendedProperty =
            DependencyProperty.Register(nameof(IsContentExtended), typeof(bool), typeof(WindowFrame), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ShowMinimizeProperty =
            DependencyProperty.Register(nameof(ShowMinimize), typeof(bool), typeof(WindowFrame), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty ShowMaximizeProperty =
            DependencyProperty.Register(nameof(ShowMaximize), typeof(bool), typeof(WindowFrame), new FrameworkPropertyMetadata(true));
        /// <summary>Straight edges without the outer margin: the window is maximised (or blurred, or on a material).</summary>
        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register(nameof(IsMaximized), typeof(bool), typeof(WindowFrame),
                new FrameworkPropertyMetadata(false, OnShapeChanged));
        /// <summary>
        /// Private and fed from the Theme.Window.Radius resource in the constructor, so a theme
        /// with another radius runs OnShapeChanged and reclips the corners, just as toggling
        /// IsMaximized does.
        /// </summary>
        static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(WindowFrame),
                new FrameworkPropertyMetadata(0.0, OnShapeChanged));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Subtitle { get => (string)GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
        public object Logo { get => GetValue(LogoProperty); set => SetValue(LogoProperty, value); }
        public object TitleBarContent { get => GetValue(TitleBarContentProperty); set => SetValue(TitleBarContentProperty, value); }
        public object OverlayContent { get => GetValue(OverlayContentProperty); set => SetValue(OverlayContentProperty, value); }
        /// <summary>The content reaches up under the title bar.</summary>
        public bool IsContentExtended { get => (bool)GetValue(IsContentExtendedProperty); set => SetValue(IsContentExtendedProperty, value); }
        public bool ShowMinimize { get => (bool)GetValue(ShowMinimizeProperty); set => SetValue(ShowMinimizeProperty, value); }
        public bool ShowMaximize { get => (bool)GetValue(ShowMaximizeProperty); set => SetValue(ShowMaximizeProperty, value); }
        public bool IsMaximized { get => (bool)GetValue(IsMaximizedProperty); set => SetValue(IsMaximizedProperty, value); }

        /// <summary>
        /// Template parts, null until OnApplyTemplate and null for good if the template lacks one;
        /// every member that uses them checks for null first.
        /// </summary>
        FrameworkElement chrome;
        Backdrop backdrop;
        UIElement toast;
        TextBlock toastText;
        Image transition;

        public WindowFrame()
        {
            SetResourceReference(RadiusProperty, "Theme.Window.Radius");
            // The caption buttons send the system commands; they act on the window the frame is in.
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand,
                (s, e) => SystemCommands.MinimizeWindow(Window.GetWindow(this))));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) =>
            {
                Window window = Window.GetWindow(this);
                // The one maximise button toggles: it restores a window that is already maximised.
                if (window.WindowState == WindowState.Maximized) SystemCommands.RestoreWindow(window);
                else SystemCommands.MaximizeWindow(window);
            }));
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand,
                (s, e) => SystemCommands.CloseWindow(Window.GetWindow(this))));
            // Subscribing on Loaded and unsubscribing on Unloaded keeps the static events from
            // holding the frame once it leaves the tree; the two calls right after catch up on any
            // change made while it was unloaded.
            Loaded += (s, e) =>
            {
                ThemeManager.ThemeChanged += OnThemeChanged;
                ThemeManager.UiScaleChanged += OnUiScaleChanged;
                OnThemeChanged(null, EventArgs.Empty);
                OnUiScaleChanged(null, EventArgs.Empty);
            };
            Unloaded += (s, e) =>
            {
                ThemeManager.ThemeChanged -= OnThemeChanged;
                ThemeManager.UiScaleChanged -= OnUiScaleChanged;
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            chrome = GetTemplateChild("PART_Chrome") as FrameworkElement;
            backdrop = GetTemplateChild("PART_Backdrop") as Backdrop;
            toast = GetTemplateChild("PART_Toast") as UIElement;
            toastText = GetTemplateChild("PART_ToastText") as TextBlock;
            transition = GetTemplateChild("PART_Transition") as Image;
            // The clip rectangle is built from chrome.RenderSize, so it must be rebuilt whenever
            // the chrome is resized.
            if (chrome != null) chrome.SizeChanged += (s, e) => UpdateClip();
            if (backdrop != null)
            {
                // Set here so the backdrop shows the current theme at once rather than waiting for
                // the next ThemeChanged.
                backdrop.Theme = ThemeManager.Current;
                // Blur and Windows' materials show through the window: the theme's backdrop stays out of their way.
                var window = Window.GetWindow(this) as ThemedWindow;
                if (window != null && (window.IsBlurred || window.IsMaterial)) backdrop.Visibility = Visibility.Collapsed;
            }
            // Loaded may already have applied the scale while chrome was still null, so it is
            // applied again now that the part exists.
            OnUiScaleChanged(null, EventArgs.Empty);
            UpdateClip();
        }

        void OnThemeChanged(object sender, EventArgs e)
        {
            if (backdrop != null) backdrop.Theme = ThemeManager.Current;
        }

        /// <summary>Scales the title bar and the content by the interface scale; the outer margin stays as it is.</summary>
        void OnUiScaleChanged(object sender, EventArgs e)
        {
            // The same factor on both axes: with UiScale 1.25 the chrome is laid out a quarter
            // larger in width and height.
            if (chrome != null) chrome.LayoutTransform = new ScaleTransform(ThemeManager.UiScale, ThemeManager.UiScale);
        }

        static void OnShapeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowFrame)d).UpdateClip();
        }

        /// <summary>Rounds the corners by the theme's window radius; straight when maximised.</summary>
        void UpdateClip()
        {
            if (chrome == null) return;
            // For example a theme radius of 8 on a normal window gives 8 by 8 rounded corners over
            // the chrome's size; maximised, or a radius of 0 or less, removes the clip altogether.
            double radius = IsMaximized ? 0 : (double)GetValue(RadiusProperty);
            chrome.Clip = radius <= 0 ? null : new RectangleGeometry(new Rect(chrome.RenderSize), radius, radius);
        }

        /// <summary>Shows a short message at the bottom of the frame for three seconds.</summary>
        public void ShowToast(string text)
        {
            if (toast == null || toastText == null) return;
            toastText.Text = text;
            // Timeline from the toast's current opacity: up to 1 by 0.2 s, held at 1 until 2.6 s,
            // down to 0 at 3 s. Starting it replaces any running toast animation, so a new message
            // restarts the three seconds.
            var fade = new DoubleAnimationUsingKeyFrames();
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2))));
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2.6))));
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(3))));
            toast.BeginAnimation(OpacityProperty, fade);
        }

        /// <summary>Takes a picture of the frame as it looks now and lays it over the frame (before a theme change).</summary>
        public void CaptureTransition()
        {
            // RenderTargetBitmap needs a positive pixel size, so a frame not yet laid out is not
            // captured.
            if (transition == null || ActualWidth < 1 || ActualHeight < 1) return;
            DpiScale dpi = VisualTreeHelper.GetDpi(this);
            // Pixel size is the size in device-independent units times the DPI scale, rounded up:
            // 800 wide at scale 1.5 gives 1200 pixels, and 800.4 gives 1201 so the last column is
            // not cut.
            var picture = new RenderTargetBitmap((int)Math.Ceiling(ActualWidth * dpi.DpiScaleX),
                (int)Math.Ceiling(ActualHeight * dpi.DpiScaleY), dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
            picture.Render(this);
            picture.Freeze();
            // A finished fade from PlayTransition holds opacity at 0 and would override the local
            // value, so the animation is removed before opacity is set back to 1.
            transition.BeginAnimation(OpacityProperty, null);
            transition.Opacity = 1;
            transition.Source = picture;
        }

        /// <summary>Fades the captured picture out, uncovering the frame in the new theme.</summary>
        public void PlayTransition()
        {
            if (transition == null || transition.Source == null) return;
            // Kept so the Completed handler clears the source only if no newer capture has
            // replaced it during the fade.
            ImageSource picture = transition.Source;
            if (!ThemeManager.AnimationsEnabled)
            {
                // With animations off the picture is dropped at once; opacity stays 1 but an image
                // without a source draws nothing.
                transition.Source = null;
                return;
            }
            // Fades from the current opacity, 1 after a capture, to 0 over 0.4 seconds.
            var fade = new DoubleAnimation(0, TimeSpan.FromSeconds(0.4));
            fade.Completed += (s, e) => { if (transition.Source == picture) transition.Source = null; };
            transition.BeginAnimation(OpacityProperty, fade);
        }
    }
}
