/*
 * Describes the inputs a system asks for. Each static instance pairs a profile key with a label,
 * an example value that Profile.Register and Reset put in, and a hint.
 */
namespace Numerograph.Core
{
    /// <summary>An input field of a system. The defaults are the treatise's example: Nikola Tesla.</summary>
    public sealed class Field
    {
        public static readonly Field Name = new Field("name", "Name", "Nikola Tesla", "first name and surname in English letters");
        /// <summary>
        /// Date fields are narrowed to 110 from the default of 200, as are Date2 and Target.
        /// </summary>
        public static readonly Field Date = new Field("date", "Date of birth", "10.07.1856", "day.month.year") { Width = 110 };
        public static readonly Field Name2 = new Field("name2", "Partner's name", "Mark Twain", "first name and surname in English letters");
        public static readonly Field Date2 = new Field("date2", "Partner's birth", "30.11.1835", "day.month.year") { Width = 110 };
        /// <summary>
        /// Its default is empty, which no date format parses, so Profile.TargetDate falls back to
        /// today.
        /// </summary>
        public static readonly Field Target = new Field("target", "Calculation date", "", "day.month.year; empty — today") { Width = 110 };
        /// <summary>
        /// This is the only choice field, and Profile.Male treats any value but "female" as male.
        /// </summary>
        public static readonly Field Sex = new Field("sex", "Sex", "male", null) { Kind = FieldKind.Choice, Options = new[] { "male", "female" } };

        public readonly string Key;
        public readonly string Label;
        public readonly string Default;
        public readonly string Hint;
        public FieldKind Kind { get; set; } = FieldKind.Text;
        public string[] Options { get; set; }
        public double Width { get; set; } = 200;

        public Field(string key, string label, string @default, string hint)
        {
            Key = key;
            Label = label;
            Default = @default;
            Hint = hint;
        }
    }
}
