/*
 * Switches themes automatically, running one mode at a time: following the Windows light or dark
 * setting, or following the time of day. Both start methods call Stop first, so the previous
 * mode's subscription or timer is released before new state is set. Both modes end in
 * ApplyIfDifferent, which skips ThemeManager.Apply when the current theme already has the same Id
 * and Accent. All state is static.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;

namespace ThemeLibrary {
    /// <summary>Переключает тему сам: по расписанию или вслед за Windows.</summary>
    public static class ThemeAuto {
        public static void FollowSystem(Theme darkTheme, Theme lightTheme, bool useSystemAccent = false) {
            Stop();
            dark = darkTheme ?? throw new ArgumentNullException("darkTheme");
            light = lightTheme ?? throw new ArgumentNullException("lightTheme");
            useAccent = useSystemAccent;
            followingSystem = true;
            SystemTheme.Changed += OnSystemChanged;
            // Applies the theme now instead of waiting for the first change notification.
            ApplySystem();
        }

        /// <summary>Дневная тема с dayFrom, ночная с nightFrom; время проверяется раз в минуту.</summary>
        public static void FollowTimeOfDay(Theme dayTheme, Theme nightTheme, TimeSpan dayFrom, TimeSpan nightFrom) {
            Stop();
            day = dayTheme ?? throw new ArgumentNullException("dayTheme");
            night = nightTheme ?? throw new ArgumentNullException("nightTheme");
            dayStarts = dayFrom;
            nightStarts = nightFrom;
            // The DispatcherTimer belongs to the calling thread's dispatcher, so its ticks run on
            // that thread.
            clock = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
            clock.Tick += (s, e) => ApplyTime();
            clock.Start();
            // Without this call the first check would come only after a full minute.
            ApplyTime();
        }

        public static void Stop() {
            if (followingSystem) { SystemTheme.Changed -= OnSystemChanged; followingSystem = false; }
            if (clock != null) { clock.Stop(); clock = null; }
        }

        /// <summary>Копия темы, где активный цвет заменён на заданный вместе с производными.</summary>
        public static Theme WithAccent(Theme theme, Color accent) {
            if (theme == null) throw new ArgumentNullException("theme");
            return theme.With(t => {
                // Suffixes the Id, so the accented copy gets an Id distinct from the base theme's.
                t.Id = theme.Id + "+accent";
                t.Accent = accent;
                t.Glow = accent;
                // The gradient ends come from the accent: 10% lighter at the start and 25% darker
                // at the end.
                t.AccentStart = ColorMath.Lighten(accent, 0.10);
                t.AccentEnd = ColorMath.Darken(accent, 0.25);
            });
        }

        private static Theme dark, light, day, night;
        private static bool useAccent;
        private static TimeSpan dayStarts, nightStarts;
        private static DispatcherTimer clock;
        private static bool followingSystem;

        private static void OnSystemChanged(object sender, EventArgs e) {
            ApplySystem();
        }

        private static void ApplySystem() {
            var theme = SystemTheme.IsLight ? light : dark;
            var accent = SystemTheme.AccentColor;
            // The system accent is used only when it was requested and the registry holds a value.
            if (useAccent && accent.HasValue) theme = WithAccent(theme, accent.Value);
            ApplyIfDifferent(theme);
        }

        // Разбивка дня может переходить полночь: ночь с 21:00 до 07:00 тоже допустима.
        private static void ApplyTime() {
            var now = DateTime.Now.TimeOfDay;
            // With day at 07:00 and night at 21:00, 06:30 and 22:00 count as night. With day at
            // 19:00 and night at 06:00, night runs from 06:00 to 19:00. Equal times make every
            // moment night.
            var isNight = dayStarts <= nightStarts
                ? now < dayStarts || now >= nightStarts
                : now >= nightStarts && now < dayStarts;
            ApplyIfDifferent(isNight ? night : day);
        }

        private static void ApplyIfDifferent(Theme theme) {
            var cur = ThemeManager.Current;
            // Comparing Accent as well as Id means an accent change applies even when the Id stays
            // the same; with no current theme, the theme is always applied.
            if (cur != null && cur.Id == theme.Id && cur.Accent == theme.Accent) return;
            ThemeManager.Apply(theme, true);
        }
    }
}
