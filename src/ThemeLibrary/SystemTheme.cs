using System;
using System.Security;
using System.Windows.Media;
using Microsoft.Win32;

namespace ThemeLibrary {
    /// <summary>
    /// Спрашивает Windows о её больших настройках: выбирает ли пользователь
    /// светлое или тёмное приложение, какой у него акцент.
    /// </summary>
    public static class SystemTheme {
        private const string PersonalizeKey = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        private const string DwmKey = @"Software\Microsoft\Windows\DWM";

        /// <summary>Сборка Windows.</summary>
        public static int WindowsBuild { get { return NativeMethods.WindowsBuild; } }

        /// <summary>Умеет ли система системную подложку окна.</summary>
        public static bool SupportsMaterials { get { return NativeMethods.SupportsSystemBackdrop; } }

        public static bool IsLight {
            // A missing value, or one that is not a DWORD, counts as dark.
            get { var v = ReadValue(PersonalizeKey, "AppsUseLightTheme"); return v is int && (int)v != 0; }
        }

        /// <summary>Цвет выделения из реестра. null — если в реестре его нет.</summary>
        public static Color? AccentColor {
            get {
                var v = ReadValue(DwmKey, "AccentColor");
                // AccentColor has red in the low byte: 0x00D77800 gives R=0x00, G=0x78, B=0xD7.
                // Alpha is dropped.
                if (v is int) { var n = (uint)(int)v; return Color.FromRgb((byte)n, (byte)(n >> 8), (byte)(n >> 16)); }
                v = ReadValue(DwmKey, "ColorizationColor");
                // ColorizationColor has red in bits 16–23: 0xC40078D7 gives the same R=0x00,
                // G=0x78, B=0xD7.
                if (v is int) { var n = (uint)(int)v; return Color.FromRgb((byte)(n >> 16), (byte)(n >> 8), (byte)n); }
                return null;
            }
        }

        /// <summary>Вызывается при смене общих настроек, цвета и визуального стиля.</summary>
        public static event EventHandler Changed {
            // SystemEvents is subscribed only while at least one handler is attached.
            add { changed += value; if (!hooked) { hooked = true; SystemEvents.UserPreferenceChanged += OnPreferenceChanged; } }
            remove { changed -= value; if (changed == null && hooked) { hooked = false; SystemEvents.UserPreferenceChanged -= OnPreferenceChanged; } }
        }

        private static EventHandler changed;
        private static bool hooked;

        // Событие приходит с фонового потока, а трогать окна можно только из своего.
        private static void OnPreferenceChanged(object sender, UserPreferenceChangedEventArgs e) {
            if (e.Category != UserPreferenceCategory.General && e.Category != UserPreferenceCategory.Color
                && e.Category != UserPreferenceCategory.VisualStyle) return;
            var app = System.Windows.Application.Current;
            // Without a WPF Application there is no dispatcher, so the notification is dropped.
            if (app == null) return;
            app.Dispatcher.BeginInvoke(new Action(() => {
                // The handlers are read on the UI thread, so one removed before the post runs is
                // not called.
                var handler = changed;
                if (handler != null) handler(null, EventArgs.Empty);
            }));
        }

        // В песочнице или на свежей системе раздел реестра может отсутствовать или быть недоступен.
        private static object ReadValue(string key, string name) {
            try { using (var k = Registry.CurrentUser.OpenSubKey(key)) return k == null ? null : k.GetValue(name); }
            catch (SecurityException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }
    }
}
