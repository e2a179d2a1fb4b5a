/*
 * Converts a Theme to and from line-based "Name = value" text and to a C# initializer. It reflects
 * over Theme's public read-write properties, so every such property takes part without per-field
 * code. FromText overlays recognised lines on a clone of a base theme and skips unknown names and
 * unparsable values. Format, TryParse and CSharpValue all use the invariant culture, so numbers
 * and colours read back the same on any system locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>
    /// Свой формат файла .theme и правила его разбора.
    /// Простой текст, построчно: <c>Поле = значение</c>. Цвет — как <c>#RRGGBB</c> или <c>#AARRGGBB</c>,
    /// дробное — через точку, логическое — <c>true</c>/<c>false</c>.
    /// Неизвестные поля игнорируются, поэтому старые файлы открываются на новой версии.
    /// </summary>
    public static class ThemeSerializer
    {
        public const string Extension = ".theme";

        // ----------------------------------------------------------- файл

        public static string ToText(Theme theme)
        {
            if (theme == null) throw new ArgumentNullException("theme");
            var sb = new StringBuilder();
            // The header starts with '#' and has no '=', so FromText skips it.
            sb.AppendLine("# ThemeLibrary — тема оформления");
            foreach (var p in Props)
                sb.Append(p.Name).Append(" = ").AppendLine(Format(p.GetValue(theme)));
            return sb.ToString();
        }

        /// <summary>
        /// Начинает от <paramref name="baseTheme"/> и накладывает поля из текста —
        /// так файл, в котором что-то забыли, всё равно даёт цельную тему.
        /// </summary>
        public static Theme FromText(string text, Theme baseTheme = null)
        {
            // Cloning keeps the base theme, Themes.Emerald by default, unchanged.
            Theme theme = (baseTheme ?? Themes.Emerald).Clone();
            // Splitting on '\n' alone works for CRLF files because Trim removes the '\r'.
            foreach (string raw in (text ?? "").Split('\n'))
            {
                string line = raw.Trim();
                // A '#' line is skipped only when it lacks '='; one containing '=' falls through
                // to the name lookup.
                if (line.Length == 0 || (line.StartsWith("#", StringComparison.Ordinal) && !line.Contains("="))) continue;

                int eq = line.IndexOf('=');
                // Skips lines with no '=' or an empty name such as "= red".
                if (eq <= 0) continue;
                string name = line.Substring(0, eq).Trim();
                // Only the first '=' splits, so a value may itself contain '='.
                string val = line.Substring(eq + 1).Trim();

                // Names match case-insensitively: "accent = #FF0000" fills a property named
                // Accent.
                var p = Props.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (p == null) continue;

                object parsed;
                // A value that fails to parse leaves the base value in place; a repeated name
                // overrides earlier lines.
                if (TryParse(p.PropertyType, val, out parsed)) p.SetValue(theme, parsed);
            }
            return theme;
        }

        public static void Save(Theme theme, string path)
        {
            // The UTF-8 BOM is written, and ReadAllText in Load detects it.
            File.WriteAllText(path, ToText(theme), new UTF8Encoding(true));
        }

        public static Theme Load(string path, Theme baseTheme = null)
        {
            return FromText(File.ReadAllText(path), baseTheme);
        }

        // ------------------------------------------------------ код C#

        /// <summary>
        /// Готовое объявление темы в коде. Годится, чтобы вписать тему в библиотеку,
        /// не подгружая файл.
        /// </summary>
        public static string ToCSharp(Theme theme, string fieldName = null)
        {
            if (theme == null) throw new ArgumentNullException("theme");
            // Without a field name, one is built from the theme id.
            string name = string.IsNullOrWhiteSpace(fieldName) ? Identifier(theme.Id) : fieldName;
            var sb = new StringBuilder();
            sb.Append("public static readonly Theme ").Append(name).AppendLine(" = new Theme");
            sb.AppendLine("{");
            foreach (var p in Props)
            {
                object v = p.GetValue(theme);
                // A trailing comma after the last property is legal in a C# object initializer.
                sb.Append("    ").Append(p.Name).Append(" = ")
                  .Append(CSharpValue(p.PropertyType, v)).AppendLine(",");
            }
            sb.AppendLine("};");
            return sb.ToString();
        }

        // -------------------------------------------------- вспомогательное

        private static readonly PropertyInfo[] Props = typeof(Theme).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.CanWrite).ToArray();

        private static string Format(object v)
        {
            if (v == null) return "";
            if (v is Color) return ((Color)v).ToString(CultureInfo.InvariantCulture);
            // "0.###" keeps at most three decimals: 0.12345 gives "0.123" and 2.0 gives "2".
            if (v is double) return ((double)v).ToString("0.###", CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? "true" : "false";
            // Line breaks become spaces so one value cannot span lines and be split by FromText.
            return v.ToString().Replace("\r", " ").Replace("\n", " ");
        }

        private static bool TryParse(Type type, string value, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(string)) { result = value; return true; }
                if (type == typeof(Color)) { result = ColorMath.Parse(value); return true; }
                if (type == typeof(double))
                {
                    double d;
                    // Invariant parsing accepts "0.5" but rejects "0,5", which then returns false.
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
                    result = d; return true;
                }
                if (type == typeof(bool))
                {
                    bool b;
                    if (!bool.TryParse(value, out b)) return false;
                    result = b; return true;
                }
                // '|' is turned into ',' so "Bold|Italic" and "Bold, Italic" both parse,
                // case-insensitively; unknown names throw ArgumentException, caught below.
                if (type.IsEnum) { result = Enum.Parse(type, value.Replace("|", ","), true); return true; }
            }
            catch (FormatException) { }
            catch (ArgumentException) { }
            // Unsupported property types also return false, so they keep the base value.
            return false;
        }

        private static string CSharpValue(Type type, object v)
        {
            if (v == null) return "null";
            if (type == typeof(string))
                return "\"" + ((string)v).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            if (type == typeof(Color))
                return "ColorMath.Parse(\"" + ((Color)v).ToString(CultureInfo.InvariantCulture) + "\")";
            if (type == typeof(double))
                return ((double)v).ToString("0.###", CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return (bool)v ? "true" : "false";
            if (type.IsEnum)
            {
                // A combined flags value prints as "A, B" and becomes "TypeName.A | TypeName.B".
                var names = v.ToString().Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                return string.Join(" | ", names.Select(x => type.Name + "." + x));
            }
            return v.ToString();
        }

        private static string Identifier(string id)
        {
            var sb = new StringBuilder();
            // A null id is treated as "Custom".
            string s = id ?? "Custom";
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Only ASCII letters and digits are kept: "dark-blue 2" gives "darkblue2".
                if (char.IsLetterOrDigit(c) && c < 128) sb.Append(c);
            }
            // An empty or digit-led result gets "Theme" in front, so "3d" gives "Theme3d".
            if (sb.Length == 0 || char.IsDigit(sb[0])) sb.Insert(0, "Theme");
            return sb.ToString();
        }
    }
}
