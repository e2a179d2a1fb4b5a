/*
 * Computes a Chinese name reading from stroke counts and reads a digit string by homophony. The
 * stroke field is split into given name and surname, giving the heaven, person, earth, outer and
 * total grids. The first three are mapped to the five elements by their last digit. Grid values
 * above 81 are folded back into 1..81 for book lookup. The digit string comes from its own field
 * or else from the birth date. It is matched against the book's "Combinations of Digits" entries
 * for the digit circle and the cards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Numerograph.Controls;
using Numerograph.Core;

namespace Numerograph.Systems
{
    /// <summary>
    /// Chinese numerology: five grids from the character strokes of the name, the elements
    /// of the three bases, and the digits of a number read by homophony.
    /// </summary>
    public sealed class Chinese : NumSystem
    {
        public override int BookNo => 11;
        public override string Name => "Chinese Numerology";
        public override string Icon => "\uE82D";
        public override Field[] Fields => new Field[] { Han, Strokes, Digits, Field.Date };

        private static readonly Field Han = new Field("chinese.han", "Name in characters", "尼古拉·特斯拉",
            "given name · surname, as in an encyclopedia") { Width = 260 };
        private static readonly Field Strokes = new Field("chinese.strokes", "Character strokes", "5 5 9 · 10 12 9",
            "by Kangxi, separated by spaces; a dot divides given name and surname") { Width = 260 };
        private static readonly Field Digits = new Field("chinese.digits", "Number by homophony", "10071856",
            "a date or a number — read digit by digit") { Width = 180 };

        /// <summary>
        /// Indexed by the last digit of a number: 1–2 Wood, 3–4 Fire, 5–6 Earth, 7–8 Metal, 9 and 0
        /// Water. WuEn is the parallel English list.
        /// </summary>
        private static readonly string[] Wu = { "水", "木", "木", "火", "火", "土", "土", "金", "金", "水" };
        private static readonly string[] WuEn = { "Water", "Wood", "Wood", "Fire", "Fire", "Earth", "Earth", "Metal", "Metal", "Water" };

        /// <summary>Stroke counts written with spaces or commas: "5 5 9", "5, 5, 9".</summary>
        private static int[] ParsePart(string s) =>
            s.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
             .Select(x => int.TryParse(x.Trim(), out int n) ? n : 0)
             .Where(n => n > 0).ToArray();

        /// <summary>
        /// The absolute value keeps the index in 0..9 even for a negative outer grid.
        /// </summary>
        private static string Elem(int n) { int k = Math.Abs(n) % 10; return Wu[k]; }

        /// <summary>The characters of the name as written, one text element each.</summary>
        private static string[] HanChars(string s)
        {
            var list = new List<string>();
            // Text elements keep a character made of a surrogate pair or combining marks as one
            // entry; null becomes an empty array.
            var en = StringInfo.GetTextElementEnumerator(s ?? "");
            while (en.MoveNext()) list.Add(en.GetTextElement());
            return list.ToArray();
        }

        /// <summary>A number above 81 is brought back into range by steps of 80.</summary>
        private static int Grid81(int n)
        {
            while (n > 81) n -= 80;
            // For example, 82 becomes 2, 161 becomes 81 and 162 becomes 2.
            return n;
        }

        public override Reading Compute(Profile p)
        {
            // The part before the separator holds the given name and the part after it the
            // surname, matching the placeholder "5 5 9 · 10 12 9".
            string[] parts = p.NeedText(Strokes).Split(new[] { '·', '|', '/' }, StringSplitOptions.RemoveEmptyEntries);
            int[] given = ParsePart(parts[0]);
            int[] family = parts.Length > 1 ? ParsePart(parts[1]) : new int[0];
            // A single part with two or more counts is read as the surname alone, so tian takes
            // the whole sum and di stays 0.
            if (family.Length == 0 && given.Length >= 2) { family = given; given = new int[0]; }
            int tian = family.Sum();
            int di = given.Length == 0 ? 0 : given.Sum();
            int ren = (family.Length != 0 ? family[family.Length - 1] : 0) + (given.Length != 0 ? given[0] : 0);
            // With the placeholder, given 5+5+9 = 19 and surname 10+12+9 = 31; person is 9 + 5 =
            // 14, total 50 and outer 36.
            int zong = tian + di, wai = zong - ren;

            // This check follows the arithmetic, which stays harmless on empty arrays because the
            // sums and ren are then 0.
            if (tian == 0 && di == 0)
                throw new NeedInput("Enter the stroke counts, for example 5 5 9 · 10 12 9.");
            string digits = p.Text(Digits.Key);
            if (digits.Length == 0)
            {
                var birth = p.Date(Field.Date.Key);
                // The invariant ddMMyyyy format gives eight digits, so 10 July 1856 reads as
                // 10071856.
                if (birth.HasValue) digits = birth.Value.ToString("ddMMyyyy", CultureInfo.InvariantCulture);
            }

            var b = Book;
            var reading = new Reading();
            reading.Tiles(
                new Tile("天  heaven", tian.ToString(), Elem(tian) + " · " + WuEn[Math.Abs(tian) % 10]),
                new Tile("人  person", ren.ToString(), Elem(ren) + " · " + WuEn[Math.Abs(ren) % 10]),
                new Tile("地  earth", di.ToString(), Elem(di) + " · " + WuEn[Math.Abs(di) % 10]),
                new Tile("外  outer", wai.ToString(), null),
                new Tile("总  total", zong.ToString(), null));
            var han = p.Text(Han.Key).Split(new[] { '·', '・', '.', ' ', '|', '/' }, StringSplitOptions.RemoveEmptyEntries);
            string[] famChars, givChars;
            // The characters are split into given name and surname only when both the written name
            // and the strokes have a given part; otherwise all characters count as surname.
            if (han.Length >= 2 && given.Length != 0) { givChars = HanChars(han[0]); famChars = HanChars(han[1]); }
            else { famChars = HanChars(string.Join("", han)); givChars = new string[0]; }
            string hanTitle = string.Join("", famChars) + (givChars.Length != 0 ? " " + string.Join("", givChars) : "");

            var combos = new List<Tuple<string, string>>();
            if (digits.Length > 0)
            {
                foreach (var e in b.In("Combinations of Digits"))
                {
                    int sep = e.Key.IndexOf('·');
                    string sum = (sep > 0 ? e.Key.Substring(0, sep) : e.Key).Trim();
                    // The key part before '·' must be all digits and occur as a substring of the
                    // number; the text after the dot becomes the combo's label.
                    if (sum.Length > 0 && sum.All(char.IsDigit) && digits.Contains(sum))
                        combos.Add(Tuple.Create(sum, sep > 0 ? e.Key.Substring(sep + 1).Trim() : ""));
                }
                // Combos with a label come first, and within each group longer digit runs lead;
                // ties keep book order.
                combos = combos.OrderBy(x => x.Item2.Length == 0 ? 1 : 0).ThenByDescending(x => x.Item1.Length).ToList();
            }
            // The five grids brought into the range of the eighty-one numbers.
            var five = new[] { Grid81(tian), Grid81(ren), Grid81(di), Grid81(wai), Grid81(zong) };
            reading.Portrait("Figure 3. Three Bases · Five Elements", () => Schemes.CnWuXing(tian, ren, di, hanTitle));
            reading.Visual("Figure 1. Circle of Ten Digits", () => Schemes.CnDigitCircle(digits, combos));
            reading.Visual("Figure 2. Eighty-One Stroke Numbers", () => Schemes.Cn81(five));
            reading.Visual("Figure 4. Five Grids of the Name", () => Schemes.CnFiveGrids(famChars, family, givChars, given, tian, ren, di, wai, zong, hanTitle));
            // The three element characters joined in heaven, person, earth order form the key for
            // the "Three Bases" entry, such as 木火水 for 31, 14 and 19.
            string bases = Elem(tian) + Elem(ren) + Elem(di);
            // TrimStart drops the leading newline when the written name is empty, so the block
            // then starts with the surname line.
            reading.Calc("Grids",
                (p.Text(Han.Key) + "\n").TrimStart() +
                "surname " + string.Join("+", family.Select(x => x.ToString())) + " = " + tian +
                "\ngiven    " + string.Join("+", given.Select(x => x.ToString())) + " = " + di +
                "\n天 " + tian + "  人 " + family.LastOrDefault() + "+" + (given.Length != 0 ? given[0] : 0) + " = " + ren +
                "  地 " + di + "  总 " + zong + "  外 " + wai + "\n三才  " + bases);
            // The card keys use the folded grid, while the subtitle shows the unfolded stroke sum.
            reading.Card(b.Entry("Eighty-One Stroke Numbers", Grid81(tian) + " ·"), Tone.Gold, "Heaven " + tian);
            reading.Card(b.Entry("Eighty-One Stroke Numbers", Grid81(ren) + " ·"), Tone.Emerald, "Person " + ren);
            reading.Card(b.Entry("Eighty-One Stroke Numbers", Grid81(di) + " ·"), Tone.Rose, "Earth " + di);
            reading.Card(b.Entry("Three Bases", bases), Tone.Gold);
            if (digits.Length > 0)
            {
                reading.Head("Number by homophony", digits);
                foreach (char c in digits)
                    if (c >= '0' && c <= '9') reading.Card(b.Entry("Ten Digits", c + " ·"), Tone.Gold);
                // These cards follow book order rather than the sorted combos list used by the
                // digit circle.
                foreach (var e in b.In("Combinations of Digits"))
                {
                    int sep = e.Key.IndexOf('·');
                    string sum = (sep > 0 ? e.Key.Substring(0, sep) : e.Key).Trim();
                    if (sum.Length > 0 && digits.Contains(sum)) reading.Card(e, Tone.Emerald);
                }
            }
            return reading;
        }
    }
}
