using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Numerograph.Core
{
    /// <summary>
    /// One of the eleven treatises, read from its text shipped with the program (Books/BookNN.txt).
    /// The markup, a line at a time: "= " title, "~ " subtitle, "## " and "### " headings, "% " lead,
    /// "> " box, "- " item, "_ " caption, ": " term (the next paragraph is its definition),
    /// "| a | !header |" table rows, ``` around calculation lines, "@@ " a group of entries
    /// (until the next group or heading), "@ " an entry's key with its text on the lines below;
    /// other lines are paragraphs, and a blank line ends a paragraph or an entry.
    /// </summary>
    public sealed class Book
    {
        private static readonly Dictionary<int, Book> Cache = new Dictionary<int, Book>();

        public string Title;
        public string Subtitle;
        public readonly List<BookBlock> Blocks = new List<BookBlock>();
        private readonly List<BookEntry> _entries = new List<BookEntry>();

        public static Book Get(int no)
        {
            if (!Cache.TryGetValue(no, out Book b))
            {
                using (var s = typeof(Book).Assembly.GetManifestResourceStream("Numerograph.Books.Book" + no.ToString("00") + ".txt"))
                using (var r = new StreamReader(s))
                    Cache[no] = b = Parse(r.ReadToEnd());
            }
            return b;
        }

        public static Book Parse(string text)
        {
            var b = new Book();
            string h2 = null, h3 = null, group = null;
            BookEntry entry = null;
            BookBlock para = null, table = null, calc = null;
            foreach (string raw in text.Replace("\r", "").Split('\n'))
            {
                string line = raw.Trim();
                if (calc != null)
                {
                    if (line == "```") calc = null;
                    else calc.Text = calc.Text == null ? raw : calc.Text + "\n" + raw;
                    continue;
                }
                if (!line.StartsWith("|")) table = null;
                if (line.Length == 0) { para = null; entry = null; continue; }
                if (entry != null && !IsMarkup(line))
                {
                    entry.Text = entry.Text == null ? line : entry.Text + " " + line;
                    para.Text = entry.Group == null ? entry.Text : entry.Key + ": " + entry.Text;
                    continue;
                }
                if (para != null && !IsMarkup(line)) { para.Text += " " + line; continue; }
                int sp = line.IndexOf(' ');
                string tag = sp > 0 ? line.Substring(0, sp) : line, rest = sp > 0 ? line.Substring(sp + 1).Trim() : "";
                para = null;
                entry = null;
                switch (tag)
                {
                    case "=": b.Title = rest; break;
                    case "~": b.Subtitle = rest; break;
                    case "##": h2 = rest; h3 = null; group = null; b.Add(BlockKind.H2, rest); break;
                    case "###": h3 = rest; group = null; b.Add(BlockKind.H3, rest); break;
                    case "%": para = b.Add(BlockKind.Lead, rest); break;
                    case ">": para = b.Add(BlockKind.Box, rest); break;
                    case "-": para = b.Add(BlockKind.Item, rest); break;
                    case "_": para = b.Add(BlockKind.Caption, rest); break;
                    case ":": b.Add(BlockKind.Term, rest); break;
                    case "@@": group = rest; b.Add(BlockKind.Term, rest); break;
                    case "@":
                        entry = new BookEntry { H2 = h2, H3 = h3, Group = group, Key = rest };
                        b._entries.Add(entry);
                        if (group == null) b.Add(BlockKind.Term, rest);
                        para = b.Add(group == null ? BlockKind.Def : BlockKind.Item, rest);
                        break;
                    default:
                        if (line.StartsWith("```")) calc = b.Add(BlockKind.Calc, null);
                        else if (line.StartsWith("|"))
                        {
                            if (table == null) { table = b.Add(BlockKind.Table, null); table.Rows = new List<List<TableCell>>(); }
                            table.Rows.Add(line.Trim('|').Split('|').Select(c => c.Trim())
                                .Select(c => new TableCell { Header = c.StartsWith("!"), Text = c.TrimStart('!').Trim() }).ToList());
                        }
                        else
                        {
                            BookBlock prev = b.Blocks.Count > 0 ? b.Blocks[b.Blocks.Count - 1] : null;
                            para = b.Add(prev != null && prev.Kind == BlockKind.Term ? BlockKind.Def : BlockKind.Para, line);
                        }
                        break;
                }
            }
            return b;
        }

        private static bool IsMarkup(string line)
        {
            return line.StartsWith("#") || line.StartsWith("@") || line.StartsWith("|") || line.StartsWith("```") ||
                   (line.Length > 1 && line[1] == ' ' && "=~%>-_:".IndexOf(line[0]) >= 0);
        }

        private BookBlock Add(BlockKind kind, string text)
        {
            var bl = new BookBlock { Kind = kind, Text = text };
            Blocks.Add(bl);
            return bl;
        }

        /// <summary>
        /// The first entry whose H2 or H3 starts with the section, whose key equals the key or starts with it,
        /// and whose group matches the group when one is given. A key ending in a letter or digit must be
        /// followed by neither, so "Pinnacle 1" does not find "Pinnacle 11".
        /// </summary>
        public BookEntry Entry(string section, string key, string group = null)
        {
            return In(section).FirstOrDefault(e => Matches(e.Key, key) && (group == null || Matches(e.Group, group)));
        }

        /// <summary>Every entry of a section, in book order.</summary>
        public List<BookEntry> In(string section)
        {
            return _entries.Where(e => Starts(e.H2, section) || Starts(e.H3, section)).ToList();
        }

        /// <summary>The paragraphs of the section whose title starts with the given one, joined by blank lines; null if none.</summary>
        public string Section(string title)
        {
            int at = Blocks.FindIndex(x => (x.Kind == BlockKind.H2 || x.Kind == BlockKind.H3) && Starts(x.Text, title));
            if (at < 0) return null;
            var parts = new List<string>();
            for (int i = at + 1; i < Blocks.Count && Blocks[i].Kind != BlockKind.H2 && !(Blocks[at].Kind == BlockKind.H3 && Blocks[i].Kind == BlockKind.H3); i++)
                if (Blocks[i].Kind == BlockKind.Para || Blocks[i].Kind == BlockKind.Lead) parts.Add(Blocks[i].Text);
            return string.Join("\n\n", parts);
        }

        private static bool Starts(string s, string prefix) { return s != null && s.StartsWith(prefix, StringComparison.Ordinal); }

        private static bool Matches(string s, string wanted)
        {
            if (s == null || !Starts(s, wanted)) return false;
            if (s.Length == wanted.Length || wanted.Length == 0) return true;
            return !char.IsLetterOrDigit(wanted[wanted.Length - 1]) || !char.IsLetterOrDigit(s[wanted.Length]);
        }
    }
}
