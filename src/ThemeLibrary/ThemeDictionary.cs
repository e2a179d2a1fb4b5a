using System;
using System.Windows;

namespace ThemeLibrary
{
    /// <summary>
    /// Словарь ресурсов с темой оформления.
    /// </summary>
    /// <remarks>
    /// Включается в ResourceDictionary.MergedDictionaries; задаётся идентификатор темы — или путь
    /// к файлу пользовательской темы. Вместе с темой подключаются общие стили.
    /// </remarks>
    public class ThemeDictionary : ResourceDictionary
    {
        /// <summary>
        /// Stays null until the first Load. While null, MergedDictionaries has not yet been set up
        /// as [values, styles].
        /// </summary>
        ResourceDictionary styles;
        string themeId;
        string file;

        /// <summary>Тема по идентификатору из библиотеки.</summary>
        public string Theme
        {
            get { return themeId; }
            set
            {
                // The getter returns themeId, which Load sets from theme.Id, not the string passed
                // in.
                Theme theme = Themes.Find(value);
                if (theme == null) throw new ArgumentException("Неизвестная тема: " + value);
                Load(theme);
            }
        }

        /// <summary>Файл пользовательской темы.</summary>
        public string File
        {
            get { return file; }
            set
            {
                file = value;
                Load(ThemeSerializer.Load(ResolvePath(value)));
            }
        }

        /// <summary>
        /// Относительный путь считается от папки программы.
        /// </summary>
        internal static string ResolvePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("Не указан файл темы.");
            if (System.IO.Path.IsPathRooted(path)) return path;
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        /// <summary>Currently loaded theme.</summary>
        public Theme Current { get; private set; }

        /// <summary>
        /// Ставит тему. Повторный вызов подменяет словарь значений целиком, общие стили
        /// и их ключи остаются прежними.
        /// </summary>
        public void Load(Theme theme)
        {
            if (theme == null) throw new ArgumentNullException("theme");

            ResourceDictionary values = ThemeBuilder.Build(theme);
            if (styles == null)
            {
                // Первая загрузка: вместе со значениями подключаются общие стили.
                styles = ThemeManager.LoadStyles();
                // Clearing fixes the layout: the values go to index 0 and the styles to index 1.
                // Later loads rely on that layout.
                MergedDictionaries.Clear();
                MergedDictionaries.Add(values);
                MergedDictionaries.Add(styles);
            }
            else
            {
                // Only slot 0 is replaced, so the same styles instance stays merged across theme
                // changes.
                MergedDictionaries[0] = values;
            }
            themeId = theme.Id;
            Current = theme;
            // Runs for every ThemeDictionary, including one scoped to a single element, so
            // ThemeManager.Current follows the most recent Load anywhere.
            ThemeManager.OnApplied(theme);
        }
    }
}
