using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Shell;

namespace ThemeLibrary {
    /// <summary>
    /// The themed replacement for <see cref="Window"/>: a borderless window with a custom title bar,
    /// its own caption buttons and resize borders.
    /// <para>The composition is: template → outer margin (the resize grip) → <c>WindowChrome</c> → round region.
    /// While the window is maximised, blurred or in material mode, the edges are straight and the
    /// title bar starts at the window's edge.</para>
    /// <para>Drop-in for <see cref="Window"/>: change the class and nothing else.</para>
    /// </summary>
    [TemplatePart(Name = "PART_Frame", Type = typeof(WindowFrame))]
    public class ThemedWindow : Window {
        const int WM_GETMINMAXINFO = 0x0024;

        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register(nameof(Subtitle), typeof(string), typeof(ThemedWindow));
        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register(nameof(Logo), typeof(object), typeof(ThemedWindow));
        public static readonly DependencyProperty TitleBarContentProperty =
            DependencyProperty.Register(nameof(TitleBarContent), typeof(object), typeof(ThemedWindow));
        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register(nameof(IsMaximized), typeof(bool), typeof(ThemedWindow), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The backdrop material of the window.
        /// <see cref="WindowMaterial.Blur"/> blurs what lies behind the window;
        /// <see cref="WindowMaterial.Acrylic"/> and <see cref="WindowMaterial.Mica"/> use Windows' own backdrops
        /// (Windows 11, otherwise they fall back to blur) – over that, the window's background turns transparent.
        /// </summary>
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register(nameof(Material), typeof(WindowMaterial), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(WindowMaterial.None, OnMaterialChanged));

        /// <summary>
        /// A solid full-screen window: maximised, without transparency, only minimisable.
        /// Set it before the window is shown; later changes have no effect.
        /// </summary>
        public static readonly DependencyProperty FullScreenSolidProperty =
            DependencyProperty.Register(nameof(FullScreenSolid), typeof(bool), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(false, OnFullScreenSolidChanged));

        /// <summary>
        /// Content laid over the title bar, shown while <see cref="IsOverlayOpen"/> is set.
        /// </summary>
        public static readonly DependencyProperty OverlayContentProperty =
            DependencyProperty.Register(nameof(OverlayContent), typeof(object), typeof(ThemedWindow));

        /// <summary>
        /// Whether the title-bar overlay is open.
        /// </summary>
        public static readonly DependencyProperty IsOverlayOpenProperty =
            DependencyProperty.Register(nameof(IsOverlayOpen), typeof(bool), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Extends the content into the title bar.
        /// </summary>
        public static readonly DependencyProperty ExtendContentIntoTitleBarProperty =
            DependencyProperty.Register(nameof(ExtendContentIntoTitleBar), typeof(bool), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsBlurredProperty =
            DependencyProperty.Register(nameof(IsBlurred), typeof(bool), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(false));
        /// <summary>The window uses Windows' material backdrop (<see cref="WindowMaterial.Acrylic"/>/<see cref="WindowMaterial.Mica"/>).</summary>
        public static readonly DependencyProperty IsMaterialProperty =
            DependencyProperty.Register(nameof(IsMaterial), typeof(bool), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(false));

        /// <summary>The chrome's outer inset: shadow space + resize handle, everything at once.</summary>
        static readonly DependencyProperty OuterMarginProperty =
            DependencyProperty.Register(nameof(OuterMargin), typeof(Thickness), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(new Thickness(12), OnChromeChanged));
        /// <summary>The title bar's margin on the window edge.</summary>
        static readonly DependencyProperty TitleBarMarginProperty =
            DependencyProperty.Register(nameof(TitleBarMargin), typeof(Thickness), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(default(Thickness), OnChromeChanged));
        /// <summary>
        /// The default of 48 holds only until the theme resource supplies a height.
        /// </summary>
        static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register(nameof(TitleBarHeight), typeof(double), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(48d, OnChromeChanged));
        /// <summary>The window radius from the theme; used for the round region.</summary>
        static readonly DependencyProperty CornerRadiusValueProperty =
            DependencyProperty.Register("CornerRadiusValue", typeof(double), typeof(ThemedWindow),
                new FrameworkPropertyMetadata(0.0, OnChromeChanged));

        public string Subtitle {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public object Logo {
            get => GetValue(LogoProperty);
            set => SetValue(LogoProperty, value);
        }

        public object TitleBarContent {
            get => GetValue(TitleBarContentProperty);
            set => SetValue(TitleBarContentProperty, value);
        }

        public bool IsMaximized {
            get => (bool)GetValue(IsMaximizedProperty);
            private set => SetValue(IsMaximizedProperty, value);
        }

        public WindowMaterial Material {
            get => (WindowMaterial)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }

        public bool FullScreenSolid {
            get => (bool)GetValue(FullScreenSolidProperty);
            set => SetValue(FullScreenSolidProperty, value);
        }

        public object OverlayContent {
            get => GetValue(OverlayContentProperty);
            set => SetValue(OverlayContentProperty, value);
        }

        public bool IsOverlayOpen {
            get => (bool)GetValue(IsOverlayOpenProperty);
            set => SetValue(IsOverlayOpenProperty, value);
        }

        public bool ExtendContentIntoTitleBar {
            get => (bool)GetValue(ExtendContentIntoTitleBarProperty);
            set => SetValue(ExtendContentIntoTitleBarProperty, value);
        }

        /// <summary>Shortcut for <see cref="Material"/> = <see cref="WindowMaterial.Blur"/>.</summary>
        public bool BlurBehind {
            // Setting BlurBehind to false clears any material, including Acrylic and Mica.
            get => Material == WindowMaterial.Blur;
            set => Material = value ? WindowMaterial.Blur : WindowMaterial.None;
        }

        public bool IsBlurred {
            get => (bool)GetValue(IsBlurredProperty);
            private set => SetValue(IsBlurredProperty, value);
        }

        public bool IsMaterial {
            get => (bool)GetValue(IsMaterialProperty);
            private set => SetValue(IsMaterialProperty, value);
        }

        Thickness OuterMargin => (Thickness)GetValue(OuterMarginProperty);

        Thickness TitleBarMargin => (Thickness)GetValue(TitleBarMarginProperty);

        double TitleBarHeight => (double)GetValue(TitleBarHeightProperty);

        public ThemedWindow() {
            // Resource references let a theme switch restyle and resize the chrome without
            // rebuilding the window.
            SetResourceReference(StyleProperty, typeof(ThemedWindow));
            SetResourceReference(OuterMarginProperty, "Theme.Window.OuterMargin");
            SetResourceReference(TitleBarMarginProperty, "Theme.TitleBar.Margin");
            SetResourceReference(TitleBarHeightProperty, "Theme.TitleBar.Height");
            SetResourceReference(CornerRadiusValueProperty, "Theme.Window.Radius");
            Language = XmlLanguage.GetLanguage(ThemeManager.Language);

            // The window itself becomes a transparent, system-chrome-less canvas; everything else
            // is what the template and WindowChrome do with that.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            // Alpha 1 instead of 0: on a transparent window, fully transparent pixels let mouse
            // input fall through, while this background stays invisible and still catches clicks.
            Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            UpdateChrome();
        }

        /// <summary>
        /// Shows a short toast in the window's frame.
        /// </summary>
        public void ShowToast(string text) => Frame?.ShowToast(text);

        /// <summary>
        /// This is null until the template is applied; ShowToast and the transitions do nothing
        /// before then.
        /// </summary>
        WindowFrame Frame => GetTemplateChild("PART_Frame") as WindowFrame;

        /// <summary>
        /// Renders the window's frame with its content into a PNG file: the <see cref="Content"/>,
        /// logo, title bar content and overlay are lent to a clone and put back afterwards.
        /// </summary>
        public void SaveSnapshot(string file, double width, double height, bool shadowMargin = true) {
            // The snapshot clone gets the instances' references; save the current state and
            // restore it on finishing
            object windowContent = Content;
            object windowLogo = Logo;
            object windowTitleBarContent = TitleBarContent;
            object windowOverlay = OverlayContent;
            // An element can have only one parent, so each piece is taken off the window before
            // the clone receives it.
            Content = null;
            Logo = null;
            TitleBarContent = null;
            OverlayContent = null;
            // The clone draws as maximised when no shadow margin is wanted, and the minimise and
            // maximise buttons follow the window's ResizeMode.
            var frame = new WindowFrame {
                Title = Title, Subtitle = Subtitle, Logo = windowLogo, TitleBarContent = windowTitleBarContent,
                OverlayContent = IsOverlayOpen ? windowOverlay : null, IsContentExtended = ExtendContentIntoTitleBar,
                ShowMinimize = ResizeMode != ResizeMode.NoResize,
                ShowMaximize = ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip,
                IsMaximized = !shadowMargin, Width = width, Height = height, Content = windowContent,
            };
            // The clone is not in the window's tree, so the text formatting mode is copied
            // explicitly instead of inherited.
            frame.SetValue(TextOptions.TextFormattingModeProperty, GetValue(TextOptions.TextFormattingModeProperty));
            try {
                frame.Measure(new Size(width, height));
                frame.Arrange(new Rect(0, 0, width, height));
                frame.UpdateLayout();
                // Let pending idle work run, then lay out again before rendering
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() => { }));
                frame.UpdateLayout();
                // Example: 400×300 with HiDpi renders 800×600 pixels at 192 dpi.
                double scale = ThemeManager.HiDpi ? 2 : 1;
                var target = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    (int)Math.Ceiling(width * scale), (int)Math.Ceiling(height * scale), 96 * scale, 96 * scale,
                    System.Windows.Media.PixelFormats.Pbgra32);
                target.Render(frame);
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(target));
                // An existing file is overwritten.
                using (var stream = System.IO.File.Create(file)) encoder.Save(stream);
            } finally {
                // Detach everything from the clone, then give it back to the window
                frame.Content = null;
                // The finally block runs even when rendering or writing fails, so the window
                // always gets its pieces back; each is cleared from the clone before it is
                // reattached.
                frame.Logo = null;
                frame.TitleBarContent = null;
                frame.OverlayContent = null;
                Content = windowContent;
                Logo = windowLogo;
                TitleBarContent = windowTitleBarContent;
                OverlayContent = windowOverlay;
            }
        }

        /// <summary>Forwards to <see cref="WindowFrame.CaptureTransition"/> of the actual frame.</summary>
        internal void CaptureForTransition() => Frame?.CaptureTransition();

        /// <summary>Forwards to <see cref="WindowFrame.PlayTransition"/> of the actual frame.</summary>
        internal void PlayTransition() => Frame?.PlayTransition();

        static void OnMaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var window = (ThemedWindow)d;
            // A WPF window's transparency cannot be changed once it is shown. For that reason,
            // Material is only acted on before OnSourceInitialized sets hwnd.
            if (window.hwnd != IntPtr.Zero) return;   // once the window is on the screen, the backdrop is not set again
            var material = (WindowMaterial)e.NewValue;
            bool system = (material == WindowMaterial.Acrylic || material == WindowMaterial.Mica)
                && NativeMethods.SupportsSystemBackdrop;
            window.IsMaterial = system;
            // Acrylic/Mica without Windows 11 comes back as a blur, and the chrome must know which to expect
            window.IsBlurred = material == WindowMaterial.Blur || (material != WindowMaterial.None && !system);
            if (system) {
                // The system backdrop needs a window that is not transparent. A transparent WPF
                // window only works with WindowStyle None, which is why None is restored together
                // with transparency below.
                window.AllowsTransparency = false;
                window.WindowStyle = WindowStyle.SingleBorderWindow;
                window.Background = Brushes.Transparent;
            } else if (!window.FullScreenSolid) {
                window.WindowStyle = WindowStyle.None;
                window.AllowsTransparency = true;
                window.Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            }
            window.UpdateChrome();
        }

        static void OnFullScreenSolidChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var window = (ThemedWindow)d;
            if (window.hwnd != IntPtr.Zero || !(bool)e.NewValue) return;   // later toggling has no effect
            window.WindowStyle = WindowStyle.None;
            window.AllowsTransparency = false;
            window.SetResourceReference(BackgroundProperty, "Theme.Window.Background");
            window.ResizeMode = ResizeMode.CanMinimize;
            window.WindowState = WindowState.Maximized;
            // IsMaximized is set directly because UpdateChrome reads it and no state change is
            // raised before the window exists.
            window.IsMaximized = true;
            window.UpdateChrome();   // in case no maximisation comes
        }

        static void OnChromeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((ThemedWindow)d).UpdateChrome();

        void UpdateChrome() {
            bool straightEdges = IsMaximized || IsBlurred || IsMaterial;
            // With straight edges there is no outer margin above the title bar;
            // otherwise the caption row starts below the margin.
            // The title bar grows with the interface scale (WindowFrame scales it).
            double topInset = straightEdges ? 0 : OuterMargin.Top;
            var chrome = new WindowChrome {
                CaptionHeight = Math.Max(0, topInset + (TitleBarMargin.Top + TitleBarHeight) * ThemeManager.UiScale - 4),
                // On a maximised window a resize border at the corners would catch clicks
                // meant for the close button – so nothing is left
                ResizeBorderThickness = IsMaximized ? new Thickness(0)
                    : new Thickness(straightEdges ? 6 : Math.Max(6, topInset - 2)),
                // Material: Windows' own backdrop is shown only if the DWM frame
                // covers the window completely (GlassFrameThickness -1).
                GlassFrameThickness = IsMaterial ? new Thickness(-1) : new Thickness(0),
                // No radius on the window: with blur it is the frame's own (region)
                CornerRadius = new CornerRadius(0),
                // The system's min/max/close buttons cannot be themed
                UseAeroCaptionButtons = false,
            };
            WindowChrome.SetWindowChrome(this, chrome);
            UpdateRegion();
        }

        IntPtr hwnd;

        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);
            // Until this point hwnd is zero, which OnMaterialChanged, OnFullScreenSolidChanged and
            // UpdateRegion read as "not shown yet".
            hwnd = new WindowInteropHelper(this).Handle;
            var source = HwndSource.FromHwnd(hwnd);
            source?.AddHook(WndProc);
            // With a material: WindowChrome has announced the frame to DWM by now – it can be turned on
            if (IsMaterial) {
                // The composition's background must be transparent, otherwise the WPF layer covers the backdrop
                if (source?.CompositionTarget != null) source.CompositionTarget.BackgroundColor = Colors.Transparent;
                var theme = ThemeManager.Current;
                // With no current theme, the backdrop is dark.
                NativeMethods.ApplySystemBackdrop(hwnd, Material == WindowMaterial.Mica, theme == null || theme.IsDark);
                ThemeManager.ThemeChanged += OnThemeChangedForMaterial;
                // ThemeChanged is static, so the handler is removed on Closed; otherwise the
                // closed window would stay referenced.
                Closed += (_, __) => ThemeManager.ThemeChanged -= OnThemeChangedForMaterial;
            }
            else if (IsBlurred) NativeMethods.EnableBlurBehind(hwnd);
            // The frame scales its content; the caption row follows
            ThemeManager.UiScaleChanged += OnUiScaleChanged;
            Closed += (_, __) => ThemeManager.UiScaleChanged -= OnUiScaleChanged;
            // Apply the region now that the handle exists
            UpdateRegion();
        }

        void OnUiScaleChanged(object sender, EventArgs e) => UpdateChrome();

        void OnThemeChangedForMaterial(object sender, EventArgs e) {
            var theme = ThemeManager.Current;
            if (hwnd != IntPtr.Zero && theme != null)
                NativeMethods.ApplySystemBackdrop(hwnd, Material == WindowMaterial.Mica, theme.IsDark);
        }

        protected override void OnStateChanged(EventArgs e) {
            base.OnStateChanged(e);
            // In solid full-screen mode a restored window is maximised again
            if (FullScreenSolid && WindowState == WindowState.Normal)
                Dispatcher.BeginInvoke(new Action(() => WindowState = WindowState.Maximized));
            // IsMaximized must be updated before UpdateChrome, which reads it.
            IsMaximized = WindowState == WindowState.Maximized;
            UpdateChrome();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo info) {
            base.OnRenderSizeChanged(info);
            UpdateRegion();
        }

        void UpdateRegion() {
            // The round region is only needed for the blurred window.
            if (hwnd == IntPtr.Zero || !IsBlurred) return;
            var presentation = PresentationSource.FromVisual(this);
            double scaleX = 1, scaleY = 1;
            if (presentation?.CompositionTarget != null) {
                var matrix = presentation.CompositionTarget.TransformToDevice;
                scaleX = matrix.M11; scaleY = matrix.M22;
            }
            double radius = (double)GetValue(CornerRadiusValueProperty);
            // The region is in device pixels. Example: radius 8 at 150 % gives 12 px, and an
            // 800-wide window gives 1200 px. A maximised window gets square corners.
            int devicePixelRadius = IsMaximized ? 0 : (int)Math.Round(radius * scaleX);
            NativeMethods.SetRoundRegion(hwnd,
                (int)Math.Round(ActualWidth * scaleX), (int)Math.Round(ActualHeight * scaleY), devicePixelRadius);
        }

        // A maximised borderless window gets the whole monitor (including the taskbar) – we limit it
        IntPtr WndProc(IntPtr h, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            // handled stays false, so WPF still processes the message after the work-area fit.
            if (msg == WM_GETMINMAXINFO) NativeMethods.FitMaximizedToWorkArea(h, lParam);
            return IntPtr.Zero;
        }
    }
}
