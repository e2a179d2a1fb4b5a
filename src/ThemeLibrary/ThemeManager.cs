using System;
using System.Linq;
using System.Windows;

namespace ThemeLibrary
{
    /// <summary>Фасад подсистемы: какая тема текущая и как сменить её для всей программы.</summary>
    public static class ThemeManager
    {
        /// <summary>
        /// Later merged dictionaries win on duplicate keys, so Extras.xaml overrides Controls.xaml.
        /// </summary>
        static readonly string[] StyleFiles =
        {
            "Themes/Controls.xaml",
            "Themes/Extras.xaml"
        };

        const string PathPrefix = "ThemeLibrary/";
        public static string Language { get; set; } = "ru-RU";
        static bool animationsEnabled = true;
        static int driftingOrbs = 3;
        static int backdropFrameRate = 15;
        static double uiScale = 1.0;
        static bool hiDpi;
        public static Theme Current { get; private set; }
        public static event EventHandler ThemeChanged;
        public static event EventHandler AnimationsChanged;
        
        /// <summary>Масштаб интерфейса изменился.</summary>
        public static event EventHandler UiScaleChanged;
        /// <summary>
        /// Включено ли движение на экране.
        /// </summary>
        public static bool AnimationsEnabled
        {
            get { return animationsEnabled; }
            set
            {
                // The event fires only on a real change.
                if (animationsEnabled == value) return;
                animationsEnabled = value;
                AnimationsChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Сколько орбов дрейфует на фоне: от 0 до 3.
        /// </summary>
        public static int DriftingOrbs
        {
            get { return driftingOrbs; }
            set
            {
                // Clamping happens before the comparison. For example, setting 7 while the value
                // is already 3 raises no event.
                value = Math.Max(0, Math.Min(3, value));
                if (driftingOrbs == value) return;
                driftingOrbs = value;
                AnimationsChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Частота кадров фона: от 5 до 60.
        /// </summary>
        public static int BackdropFrameRate
        {
            get { return backdropFrameRate; }
            set
            {
                value = Math.Max(5, Math.Min(60, value));
                if (backdropFrameRate == value) return;
                backdropFrameRate = value;
                AnimationsChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Масштаб интерфейса: от 0.5 до 3.
        /// </summary>
        public static double UiScale
        {
            get { return uiScale; }
            set
            {
                value = Math.Max(0.5, Math.Min(3.0, value));
                // Changes under 0.001 count as no change and raise no event.
                if (Math.Abs(uiScale - value) < 0.001) return;
                uiScale = value;
                UiScaleChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>Оформление для мониторов высокой плотности.</summary>
        public static bool HiDpi
        {
            get { return hiDpi; }
            set
            {
                if (hiDpi == value) return;
                hiDpi = value;
                // Текущая тема ставится заново.
                if (Current != null && Application.Current != null) Apply(Current);
            }
        }
        /// <summary>Ставит тему по идентификатору из библиотеки.</summary>
        public static void Apply(string id, bool animate = false)
        {
            Theme theme = Themes.Find(id);
            if (theme == null) throw new ArgumentException("Неизвестная тема: " + id, "id");
            Apply(theme, animate);
        }

        /// <summary>
        /// Ставит тему ВСЕЙ программе: её словарь кладётся в ресурсы приложения.
        /// Окно-наследник поверх своей DynamicResource подхватывает новые значения без перезагрузки.
        /// </summary>
        public static void Apply(Theme theme, bool animate = false)
        {
            // Throws rather than doing nothing, because the theme lives in Application.Resources.
            Application app = Application.Current;
            if (app == null)
                throw new InvalidOperationException(
                    "Нет Application: тему для всей программы можно ставить только после его создания.");
            // Only visible ThemedWindows animate. Capture must happen before the resources change
            // and playback after.
            var open = animate
                ? app.Windows.OfType<ThemedWindow>().Where(w => w.IsVisible).ToList()
                : new System.Collections.Generic.List<ThemedWindow>();
            foreach (ThemedWindow w in open) w.CaptureForTransition();
            // Load calls OnApplied, which updates Current and raises ThemeChanged.
            Apply(app.Resources, theme);
            foreach (ThemedWindow w in open) w.PlayTransition();
        }

        /// <summary>Ставит тему ВСЕЙ программе из файла пользовательской темы.</summary>
        public static void ApplyFile(string path, bool animate = false)
        {
            // A relative path resolves against the application base directory, not the working
            // directory.
            Theme theme = ThemeSerializer.Load(ThemeDictionary.ResolvePath(path));
            Apply(theme, animate);
        }

        /// <summary>
        /// Ставит тему одному элементу: скину — форме, модальному окну, размещённому в родителе.
        /// </summary>
        public static void Apply(FrameworkElement element, Theme theme)
        {
            if (element == null) throw new ArgumentNullException("element");

            Apply(element.Resources, theme);
        }

        /// <summary>
        /// Ставит тему на словарь ресурсов: сам ThemeDictionary, словарь, в составе которого он
        /// есть, или любой другой — тогда в него добавляется новый ThemeDictionary.
        /// </summary>
        public static void Apply(ResourceDictionary target, Theme theme)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (theme == null) throw new ArgumentNullException("theme");

            // Only the target itself or its direct merged dictionaries are searched. A
            // ThemeDictionary nested deeper is not found, and a new one is added.
            ThemeDictionary dictionary = target as ThemeDictionary ?? target.MergedDictionaries
                .OfType<ThemeDictionary>().FirstOrDefault();
            if (dictionary == null)
            {
                dictionary = new ThemeDictionary();
                target.MergedDictionaries.Add(dictionary);
            }
            dictionary.Load(theme);
        }

        internal static Uri ResourceUri(string path)
        {
            string assembly = typeof(ThemeManager).Assembly.GetName().Name;
            // The absolute pack URI points into this assembly's ThemeLibrary/ folder whichever
            // assembly calls it.
            return new Uri("pack://application:,,,/" + assembly + ";component/" + PathPrefix + path,
                UriKind.Absolute);
        }

        internal static ResourceDictionary LoadStyles()
        {
            string assembly = typeof(ThemeManager).Assembly.GetName().Name;
            var dictionary = new ResourceDictionary();
            foreach (string file in StyleFiles)
            {
                // LoadComponent takes a relative component URI. Each ThemeDictionary calls
                // LoadStyles once, on its first Load.
                var uri = new Uri("/" + assembly + ";component/" + PathPrefix + file, UriKind.Relative);
                dictionary.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(uri));
            }
            return dictionary;
        }

        internal static void OnApplied(Theme theme)
        {
            // Current is set before the event so handlers read the new theme.
            Current = theme;
            ThemeChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
