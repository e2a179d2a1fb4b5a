/*
 * Shows every theme from Themes.All in a drop-down, with a disabled header item wherever the group
 * changes, and applies the picked theme through ThemeManager.Apply. It then writes the theme id to
 * a per-key file under ApplicationData. While the control is loaded it listens to
 * ThemeManager.ThemeChanged and moves its selection to match. The syncing flag stops that
 * programmatic selection from applying or saving again. The static LoadSaved and ApplySaved read
 * the same file, so startup code can restore the theme before any selector exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ThemeLibrary
{
    /// <summary>
    /// Выпадающий список тем. Выбор мгновенно применяется ко всему открытому
    /// в приложении окну. Не знает, что это за программа — просто меняет тему.
    /// </summary>
    public class ThemeSelector : ComboBox
    {
        /// <summary>
        /// Defaults to null, and a null or empty key turns off both saving and loading.
        /// </summary>
        public static readonly DependencyProperty StorageKeyProperty =
            DependencyProperty.Register(nameof(StorageKey), typeof(string),
                typeof(ThemeSelector), new FrameworkPropertyMetadata(null));

        /// <summary>Имя файла настроек. Каждое приложение задаёт своё.</summary>
        public string StorageKey
        {
            get { return (string)GetValue(StorageKeyProperty); }
            set { SetValue(StorageKeyProperty, value); }
        }

        public ThemeSelector()
        {
            // A resource reference keyed by typeof(ComboBox) lets the subclass use the implicit
            // ComboBox style, and it follows that style when theme resources are swapped.
            SetResourceReference(StyleProperty, typeof(ComboBox));
            ToolTip = "Оформление окна";
            Fill();
            // The handler is attached on Loaded and detached on Unloaded, so the static event
            // holds the control only while it is on screen; Sync on Loaded catches changes made
            // while it was unloaded.
            Loaded += (s, e) => { ThemeManager.ThemeChanged += OnThemeChanged; Sync(); };
            Unloaded += (s, e) => { ThemeManager.ThemeChanged -= OnThemeChanged; };
        }

        private void Fill()
        {
            // A header is added whenever Group differs from the previous theme, so a group's
            // themes must be adjacent: groups A,A,B,A give headers A, B, A.
            string group = null;
            foreach (var t in Themes.All)
            {
                if (t.Group != group)
                {
                    group = t.Group;
                    // Headers have no Tag, which is how OnSelectionChanged ignores them.
                    Items.Add(new ComboBoxItem {
                        Content = group, IsEnabled = false, FontWeight = FontWeights.SemiBold });
                }
                // Tag carries the theme id that Sync and OnSelectionChanged match on.
                Items.Add(new ComboBoxItem {
                    Content = t.Name, Tag = t.Id, Padding = new Thickness(18, 4, 8, 4) });
            }
            Sync();
        }

        private bool syncing;

        private void Sync()
        {
            string id = ThemeManager.Current != null ? ThemeManager.Current.Id : null;
            // Header items have a null Tag, so a null id would match the first header; the id ==
            // null test below rules that out.
            var item = Items.OfType<ComboBoxItem>().FirstOrDefault(i => (string)i.Tag == id);
            // Returning when the item is already selected avoids raising SelectionChanged for
            // nothing.
            if (id == null || item == null || item == SelectedItem) return;
            syncing = true;
            SelectedItem = item;
            syncing = false;
        }

        private void OnThemeChanged(object sender, EventArgs e) { Sync(); }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var item = SelectedItem as ComboBoxItem;
            // During Sync the theme is already current, so this return also keeps outside theme
            // changes from being written to the file.
            if (syncing || item == null || item.Tag == null) return;
            string id = (string)item.Tag;
            // Apply runs only when the id differs; the true flag is the one ApplySaved passes as
            // false for startup.
            if (ThemeManager.Current == null || ThemeManager.Current.Id != id)
                ThemeManager.Apply(id, true);
            // Saves even when no apply was needed, so the file records the last choice.
            Save(StorageKey, id);
        }

        // ----------------------------------------------------- сохранение

        private static string FileOf(string key)
        {
            // Invalid file-name characters become '_': key "My:App" gives
            // ApplicationData\ThemeLibrary\My_App.theme.
            foreach (char c in Path.GetInvalidFileNameChars()) key = key.Replace(c, '_');
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "ThemeLibrary", key + ".theme");
        }

        /// <summary>Возвращает сохранённую тему. Если файла нет — null.</summary>
        public static string LoadSaved(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            try
            {
                string file = FileOf(key);
                if (!File.Exists(file)) return null;
                // Trim drops any trailing newline or whitespace around the id.
                string id = File.ReadAllText(file, Encoding.UTF8).Trim();
                // Only an id that Themes.Find still knows is returned, so a stale file yields
                // null.
                return Themes.Find(id) != null ? id : null;
            }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        /// <summary>
        /// Применяет сохранённую тему при запуске. Без анимации. Возвращает
        /// <c>true</c>, если что-то сохранённое нашлось.
        /// </summary>
        public static bool ApplySaved(string key)
        {
            string id = LoadSaved(key);
            if (id == null) return false;
            // Returns true even when the saved theme was already current and nothing was applied.
            if (ThemeManager.Current == null || ThemeManager.Current.Id != id)
                ThemeManager.Apply(id, false);
            return true;
        }

        public static void Save(string key, string themeId)
        {
            if (string.IsNullOrEmpty(key)) return;
            try
            {
                string file = FileOf(key);
                // The ThemeLibrary folder may not exist yet on first save.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Read and write errors are swallowed, so the theme stays applied even when the
                // file cannot be written.
                File.WriteAllText(file, themeId, new UTF8Encoding(false));
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
