/*
 * Keeps each field value as a string under its field key, in profile.txt in the application-data
 * folder, one key=value line each. Save relies on the folder that Load creates. Register fills
 * only keys that were never stored. The indexer setter and Reset raise Changed, but Save must be
 * called separately. The Need methods throw NeedInput when a value is empty or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Numerograph.Core
{
    /// <summary>The values of the input fields (and the chosen theme), kept in the user's application data.</summary>
    public sealed class Profile
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Numerograph");
        private static string FilePath => Path.Combine(Folder, "profile.txt");
        private static readonly string[] DateFormats = { "d.M.yyyy", "d/M/yyyy", "d-M-yyyy", "yyyy-M-d" };

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public event Action Changed;

        public static Profile Load()
        {
            var p = new Profile();
            Directory.CreateDirectory(Folder);      // errors.log is written there too
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.IndexOf('=');
                    // Splits at the first '=', so a value may itself hold '='. Lines with no '='
                    // or an empty key are skipped, and a repeated key keeps its last value.
                    if (eq > 0) p._values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            return p;
        }

        public void Save()
        {
            File.WriteAllLines(FilePath, _values.Select(kv => kv.Key + "=" + kv.Value));
        }

        /// <summary>A field that was never set starts with its default.</summary>
        public void Register(Field f)
        {
            if (!_values.ContainsKey(f.Key)) _values[f.Key] = f.Default;
        }

        public string this[string key]
        {
            // A key that was never loaded or registered reads as empty instead of throwing.
            get { return _values.TryGetValue(key, out string v) ? v : ""; }
            set { _values[key] = value ?? ""; Changed?.Invoke(); }
        }

        public string Text(string key) { return this[key].Trim(); }

        public DateTime? Date(string key)
        {
            // Only these exact patterns parse, in the invariant culture: "10.07.1856" fits
            // d.M.yyyy, "1856-7-10" fits yyyy-M-d, and anything else gives null.
            return DateTime.TryParseExact(Text(key), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)
                ? d : (DateTime?)null;
        }

        public string NeedText(Field f)
        {
            string s = Text(f.Key);
            if (s.Length == 0) throw new NeedInput("Fill in the field “" + f.Label + "”.");
            return s;
        }

        public DateTime NeedDate(Field f)
        {
            // Checks for an empty field first, so a blank field gets the fill-in message and only
            // a filled but unparsable one gets the date message.
            NeedText(f);
            return Date(f.Key) ?? throw new NeedInput("The field “" + f.Label + "” should hold a date such as 10.07.1856.");
        }

        /// <summary>The date of the calculation: the Target field, else today.</summary>
        public DateTime TargetDate() { return Date(Field.Target.Key) ?? DateTime.Today; }

        public bool Male => Text(Field.Sex.Key) != "female";

        /// <summary>Puts the example back into the given fields.</summary>
        public void Reset(IEnumerable<Field> fields)
        {
            foreach (Field f in fields) _values[f.Key] = f.Default;
            // Raised once after every field is reset, not once per field.
            Changed?.Invoke();
        }
    }
}
