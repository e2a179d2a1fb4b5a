/*
 * Compares two people by three numbers each, and turns the comparison into a Reading. The three
 * numbers are a life path from the birth date and an expression and a soul number from the name.
 * Of validates and computes one person. Rel looks up each pair of numbers in a symmetric 9×9
 * relation table, and Score weights the three relations into marriage and business totals out of
 * 15. PairNumber joins the two paths into a couple number, while PathPair and the Book lookups
 * choose the text cards. Compute drives these steps and builds tiles, figures, a calculation trace
 * and cards.
 */
using System;
using System.Collections.Generic;
using Numerograph.Controls;
using Numerograph.Core;

namespace Numerograph.Systems
{
    public sealed class Compatibility : NumSystem
    {
        /// <summary>
        /// Relation codes for numbers 1 to 9, indexed by number minus one. The table is symmetric,
        /// so the order of the two people does not matter, and every diagonal cell is 'M', so two
        /// equal reduced numbers always relate as 'M'.
        /// </summary>
        private static readonly string[,] Tab =
        {
            { "M", "F", "F", "C", "K", "N", "K", "C", "N" },
            { "F", "M", "N", "K", "C", "F", "C", "K", "F" },
            { "F", "N", "M", "C", "F", "K", "C", "N", "K" },
            { "C", "K", "C", "M", "C", "F", "F", "K", "N" },
            { "K", "C", "F", "C", "M", "C", "K", "N", "N" },
            { "N", "F", "K", "F", "C", "M", "N", "F", "K" },
            { "K", "C", "C", "F", "K", "N", "M", "C", "N" },
            { "C", "K", "N", "K", "N", "F", "C", "M", "C" },
            { "N", "F", "K", "N", "N", "K", "N", "C", "M" }
        };
        /// <summary>
        /// Weights for the five relation codes. With the 2/2/1 weighting in Compute, the best
        /// possible total is 2×3 + 2×3 + 3 = 15, which is why the tiles show "/15".
        /// </summary>
        private static readonly Dictionary<char, int> Score = new Dictionary<char, int> { { 'K', 3 }, { 'F', 2 }, { 'M', 2 }, { 'N', 1 }, { 'C', 0 } };
        /// <summary>
        /// Display word for each relation code; every code that Tab or Rel can return has an entry
        /// here and in Score.
        /// </summary>
        private static readonly Dictionary<char, string> Word = new Dictionary<char, string>
        {
            { 'K', "kinship" }, { 'F', "friendship" }, { 'M', "mirror" }, { 'N', "neutral" }, { 'C', "conflict" }
        };

        /// <summary>
        /// Per-person results from Of: the name as typed, the three numbers, and a text trace for
        /// the calculation panel.
        /// </summary>
        private sealed class Person
        {
            public string Title; public int Path; public int Expr; public int Soul; public string Trace;
        }

        /// <summary>
        /// Checks the name in three steps: it must not be empty, must not contain letters outside
        /// the English alphabet, and must contain at least one letter counted by the table. Each
        /// failure throws NeedInput naming the field's label, so the user sees which of the two
        /// name fields is at fault.
        /// </summary>
        private static Person Of(string name, Field field, DateTime d)
        {
            if (name.Length == 0)
                throw new NeedInput("Fill in the field \u201C" + field.Label + "\u201D.");
            if (Letters.HasForeign(name))
                throw new NeedInput("The field \u201C" + field.Label + "\u201D has letters outside the English alphabet. Write the name in English letters, for example Nikola Tesla.");
            var c = Pythagorean.CountName(name);
            if (c.All == 0)
                throw new NeedInput("The name in the field \u201C" + field.Label + "\u201D has no letters from the table. Write it in English letters, for example Nikola Tesla.");
            // The path is reduced by parts: day, month and the digit sum of the year are each
            // reduced, then added, and the sum is reduced again.
            var path = Num.Reduce(Num.Reduce(d.Day, null) + Num.Reduce(d.Month, null) + Num.Reduce(Num.DigitSum(d.Year), null), null);
            var p = new Person();
            p.Title = name;
            p.Path = path;
            p.Expr = c.Expression;
            p.Soul = c.Soul;
            // The trace rebuilds the same unreduced sum of parts, so it shows the steps from that
            // sum down to the path.
            p.Trace = name + "  (" + d.ToString("dd.MM.yyyy") + ")\n" +
                "path:        " + Num.Trace(Num.Reduce(d.Day, null) + Num.Reduce(d.Month, null) + Num.Reduce(Num.DigitSum(d.Year), null), null) + "   (by parts)\n" +
                "expression:  " + Num.Trace(c.All, null) + "\n" +
                "soul:        " + Num.Trace(c.Vowels, null);
            return p;
        }

        /// <summary>
        /// Both numbers are reduced before the lookup, so values such as 11 or 22 use the row of
        /// their reduced form.
        /// </summary>
        private static char Rel(int a, int b)
        {
            a = Num.ReduceSimple(a);
            b = Num.ReduceSimple(b);
            // Anything that is still outside 1 to 9 after reducing, such as 0, gets the neutral
            // code instead of an out-of-range index.
            if (a < 1 || a > 9 || b < 1 || b > 9)
                return 'N';
            return Tab[a - 1, b - 1][0];
        }

        /// <summary>
        /// Puts the smaller number first, so (7, 3) and (3, 7) give the same key, "3 and 7".
        /// </summary>
        private static string PairKey(int a, int b)
        {
            int lo = Math.Min(a, b), hi = Math.Max(a, b);
            return lo + " and " + hi;
        }

        private static bool IsMaster(int n) { return n == 11 || n == 22 || n == 33; }

        /// <summary>
        /// Finds the book entry for a pair of life paths, with extra handling for 11, 22 and 33.
        /// Two different master numbers use the ordered pair key. One master number puts the master
        /// first, even when it is the smaller value. Otherwise the reduced pair is used. Two equal
        /// master numbers, such as 11 and 11, fail every master branch and fall through to the
        /// reduced pair.
        /// </summary>
        private static BookEntry PathPair(Book book, int a, int b)
        {
            string title, gloss;
            if (IsMaster(a) && IsMaster(b) && a != b)
            {
                title = PairKey(a, b);
                gloss = "Two master numbers";
            }
            else if (IsMaster(a) && !IsMaster(b))
            {
                title = a + " and " + b;
                gloss = "Path " + a;
            }
            else if (IsMaster(b) && !IsMaster(a))
            {
                title = b + " and " + a;
                gloss = "Path " + b;
            }
            else
            {
                // Example: paths 8 and 3 give the title "3 and 8" with the gloss "Path 3".
                int ra = Num.ReduceSimple(a), rb = Num.ReduceSimple(b);
                title = PairKey(ra, rb);
                gloss = "Path " + Math.Min(ra, rb);
            }
            // Tries the title with its gloss first, then the title alone; Entry can return null,
            // and the next step handles that case.
            var e = book.Entry("Pairs of Life Path Numbers", title, gloss) ?? book.Entry("Pairs of Life Path Numbers", title, null);
            // If a master-number title has no entry, both paths are reduced and the ordinary pair
            // entry is tried; the result can still be null.
            if (e == null && (IsMaster(a) || IsMaster(b)))
            {
                int ra = Num.ReduceSimple(a), rb = Num.ReduceSimple(b);
                e = book.Entry("Pairs of Life Path Numbers", PairKey(ra, rb), "Path " + Math.Min(ra, rb));
            }
            return e;
        }

        /// <summary>
        /// Adds the two paths and reduces the sum. The 11 and 22 pair is a special case that
        /// returns 6 instead of passing 33 to Num.Reduce. The pairCalc text in Compute mirrors this
        /// case.
        /// </summary>
        private static int PairNumber(int a, int b)
        {
            if ((a == 11 && b == 22) || (a == 22 && b == 11)) return 6;
            return Num.Reduce(a + b, null);
        }

        public override int BookNo { get { return 7; } }
        public override string Name { get { return "Compatibility"; } }
        public override string Icon { get { return "\uEB51"; } }

        public override Field[] Fields
        {
            // Both dates and both names are read in Compute.
            get { return new Field[] { Field.Name, Field.Date, Field.Name2, Field.Date2 }; }
        }

        /// <summary>
        /// Reads and validates both people, relates them at three levels and scores the unions. It
        /// then adds tiles, figures, the calculation text, book cards and a score table to one
        /// Reading, in that order.
        /// </summary>
        public override Reading Compute(Profile p)
        {
            // Both dates are read before either name is checked, so date errors are reported
            // before name errors.
            DateTime d1 = p.NeedDate(Field.Date), d2 = p.NeedDate(Field.Date2);
            Person a = Of(p.Text(Field.Name.Key), Field.Name, d1);
            Person b = Of(p.Text(Field.Name2.Key), Field.Name2, d2);
            char rp = Rel(a.Path, b.Path), re = Rel(a.Expr, b.Expr), rs = Rel(a.Soul, b.Soul);
            // Marriage doubles path and soul; business doubles path and expression. Example: path
            // 'F' (2), soul 'K' (3), expression 'N' (1) give marriage 4+6+1 = 11 and business
            // 4+2+3 = 9, both "good union".
            int marriage = 2 * Score[rp] + 2 * Score[rs] + Score[re];
            int business = 2 * Score[rp] + 2 * Score[re] + Score[rs];
            int pair = PairNumber(a.Path, b.Path);
            var book = Book;

            var r = new Reading();
            // Copies the relation codes as single characters for the table figure.
            var tab = new char[9, 9];
            for (int i = 0; i < 9; i++) for (int j = 0; j < 9; j++) tab[i, j] = Tab[i, j][0];
            r.Tiles(
                new Tile(a.Title, "path " + Num.Master(a.Path), "expr. " + Num.Master(a.Expr) + " \u00B7 soul " + Num.Master(a.Soul)),
                new Tile(b.Title, "path " + Num.Master(b.Path), "expr. " + Num.Master(b.Expr) + " \u00B7 soul " + Num.Master(b.Soul)),
                new Tile("Paths", Word[rp], Num.Master(a.Path) + " and " + Num.Master(b.Path)),
                new Tile("Expressions", Word[re], Num.Master(a.Expr) + " and " + Num.Master(b.Expr)),
                new Tile("Souls", Word[rs], Num.Master(a.Soul) + " and " + Num.Master(b.Soul)),
                new Tile("Marriage", marriage + "/15", Grade(marriage)),
                new Tile("Business", business + "/15", Grade(business)),
                new Tile("Couple Number", Num.Master(pair), null));
            // The circle and table figures take reduced paths, while the tiles and the levels
            // figure show the unreduced values.
            int pa = Num.ReduceSimple(a.Path), pb = Num.ReduceSimple(b.Path);
            r.Portrait("Friendship table", () => Schemes.CmpTable(tab, a.Title, b.Title,
                pa, pb, Num.ReduceSimple(a.Expr), Num.ReduceSimple(b.Expr), Num.ReduceSimple(a.Soul), Num.ReduceSimple(b.Soul)));
            r.Visual("Figure 1. The circle of number friendship", () => Schemes.CmpCircle(
                pa, pb, rp));
            r.Visual("Figure 3. Three levels of comparison", () => Schemes.CmpLevels(a.Title, b.Title,
                new[] { a.Soul, a.Expr, a.Path }, new[] { b.Soul, b.Expr, b.Path },
                new[] { Word[rs] + " (" + Score[rs] + ")", Word[re] + " (" + Score[re] + ")", Word[rp] + " (" + Score[rp] + ")" },
                new[] { rs, re, rp }));
            // Same 11 and 22 case as PairNumber; here it is shown with an arrow because the 6 is
            // not the sum.
            string pairCalc = (a.Path == 11 && b.Path == 22) || (a.Path == 22 && b.Path == 11)
                ? a.Path + " + " + b.Path + " \u2192 " + pair
                : a.Path + " + " + b.Path + " = " + Num.Trace(a.Path + b.Path, null);
            r.Visual("Figure 4. The two and the couple number", () => Schemes.CmpPair(a.Title, d1.ToString("dd.MM.yyyy"),
                a.Path + " · " + a.Expr + " · " + a.Soul, b.Title, d2.ToString("dd.MM.yyyy"), b.Path + " · " + b.Expr + " · " + b.Soul,
                Word[rp] + " · " + Word[re] + " · " + Word[rs], pair, pairCalc));
            // The displayed formulas repeat the weights used for marriage and business above, so a
            // change to one must be made in the other.
            r.Calc("Calculation", a.Trace + "\n\n" + b.Trace + "\n\npath " + Word[rp] + " (" + Score[rp] + ")  expression " + Word[re] + " (" + Score[re] + ")  soul " + Word[rs] + " (" + Score[rs] +
                ")\nmarriage:  2×" + Score[rp] + " + 2×" + Score[rs] + " + " + Score[re] + " = " + marriage +
                "\nbusiness:  2×" + Score[rp] + " + 2×" + Score[re] + " + " + Score[rs] + " = " + business +
                "\ncouple number: " + pairCalc);
            r.Head("Union");
            // Card receives whatever Entry or PathPair returns, including null when the book has
            // no matching text.
            r.Card(PathPair(book, a.Path, b.Path), Tone.Gold);
            r.Card(book.Entry("Pairs of Expression Numbers", PairKey(Num.ReduceSimple(a.Expr), Num.ReduceSimple(b.Expr)), null), Tone.Gold);
            r.Card(book.Entry("Couple Numbers", "Couple number " + pair, null), Tone.Emerald);
            r.Card(book.Entry("Pairs of Paths in Business", PairKey(Num.ReduceSimple(a.Path), Num.ReduceSimple(b.Path)), null), Tone.Rose);
            r.Visual("Scores", () => Vis.Table(
                new string[] { "", a.Title, b.Title, "Union" },
                new List<string[]>
                {
                    new[] { "Path", Num.Master(a.Path), Num.Master(b.Path), Word[rp] },
                    new[] { "Expression", Num.Master(a.Expr), Num.Master(b.Expr), Word[re] },
                    new[] { "Soul", Num.Master(a.Soul), Num.Master(b.Soul), Word[rs] }
                }));
            return r;
        }

        /// <summary>
        /// Maps a 0–15 total to a label: 12–15 "rare accord", 8–11 "good union", 4–7 "needs work",
        /// 0–3 "hard union".
        /// </summary>
        private static string Grade(int n)
        {
            if (n >= 12) return "rare accord";
            if (n >= 8) return "good union";
            if (n >= 4) return "needs work";
            return "hard union";
        }
    }
}
