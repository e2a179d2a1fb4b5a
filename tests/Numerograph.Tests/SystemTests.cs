/*
 * Runs each numerology system from Registry.All by its book number and checks its Reading. Run
 * registers the system's fields on a fresh Profile, applies any "key=value" overrides and
 * computes. The tests then read tiles by label, compare cards with book entries and check notes.
 * Need runs the same path but expects a NeedInput exception and returns its message, so tests can
 * check which input is missing or unusable. Values a test leaves unset are whatever Register puts
 * into the profile, and the worked numbers in the comments are based on those values.
 */
using System.Collections.Generic;
using System.Linq;
using Numerograph.Core;
using Numerograph.Systems;
using Xunit;

namespace Numerograph.Tests
{
    /// <summary>Each system as the program joins it: found in Registry.All, its fields registered with the example, computed.</summary>
    public class SystemTests
    {
        /// <summary>
        /// First throws if no system carries that book number, so a wrong number fails at lookup
        /// rather than later.
        /// </summary>
        static NumSystem Sys(int no) { return Registry.All.First(s => s.BookNo == no); }

        static Reading Run(int no, params string[] values)
        {
            NumSystem s = Sys(no);
            var p = new Profile();
            foreach (Field f in s.Fields) p.Register(f);
            // Each override is split at its first '=': the key is what comes before it and the
            // value is everything after it. So "name=" sets an empty value and "a=b=c" sets key
            // "a" to "b=c". Every string passed in must contain an '='.
            foreach (string v in values) p[v.Substring(0, v.IndexOf('='))] = v.Substring(v.IndexOf('=') + 1);
            Reading r = s.Compute(p);
            // A note beginning with "ERROR" fails the test even when Compute returns normally.
            // Need only reaches its own check when Compute throws NeedInput before this line.
            Assert.DoesNotContain(r.Blocks.OfType<NoteBlock>(), n => n.Text.StartsWith("ERROR"));
            return r;
        }

        static string Tile(Reading r, string label)
        {
            // Tiles from all tile blocks are flattened in block order, and the first tile with
            // exactly this label wins. A label that is absent makes First throw.
            return r.Blocks.OfType<TilesBlock>().SelectMany(t => t.Tiles).First(t => t.Label == label).Value;
        }

        static void HasCard(Reading r, int book, string section, string key, string group = null)
        {
            // NotNull makes a misspelt section, key or group fail here instead of looking like a
            // missing card. The card must then equal the entry's text exactly, so the book text
            // and the system's output have to change together.
            BookEntry e = Book.Get(book).Entry(section, key, group);
            Assert.NotNull(e);
            Assert.Contains(r.Blocks.OfType<CardBlock>(), c => c.Text == e.Text);
        }

        static string Need(int no, params string[] values)
        {
            // Assert.Throws accepts only NeedInput itself, not a derived type, and returns the
            // exception so its wording can be matched.
            return Assert.Throws<NeedInput>(() => Run(no, values)).Message;
        }

        [Fact]
        public void TheNineSystemsStandInBookOrder()
        {
            // The registry's order is fixed as ascending book numbers, and Registry.GroupOf sorts
            // these nine systems into four distinct groups.
            Assert.Equal(new[] { 2, 4, 5, 6, 7, 8, 9, 10, 11 }, Registry.All.Select(s => s.BookNo));
            Assert.Equal(4, Registry.All.Select(Registry.GroupOf).Distinct().Count());
        }

        [Fact]
        public void ChaldeanNameAndBirth()
        {
            Reading r = Run(2);
            // NIKOLA 5+1+2+7+3+1 = 19, TESLA 4+5+3+3+1 = 16: 35 → 8 (Saturn); the 10th → 1 (Sun)
            Assert.Equal("35", Tile(r, "Compound"));
            Assert.StartsWith("8", Tile(r, "Name"));
            Assert.StartsWith("1", Tile(r, "Birth"));
            HasCard(r, 2, "Single Numbers as the Name Number", "Name 8");
            HasCard(r, 2, "Compound Numbers from 10 to 52", "35 —");
            HasCard(r, 2, "The Name Number and the Birth Number", "Name 8 ♄ · birth 1 ☉");
            // A Cyrillic name is refused with a message about English letters, while an empty name
            // produces a message naming the Name field.
            Assert.Contains("English letters", Need(2, "name=Никола Тесла"));
            Assert.Contains("Name", Need(2, "name="));
        }

        [Fact]
        public void PersonalCyclesOfAYear()
        {
            Reading r = Run(4, "target=15.03.2026");
            // 2026 → 10 → 1; birth key 1 + 7 = 8; personal year 8 + 1 = 9; month 9 + 3 → 3
            Assert.Equal("1", Tile(r, "Universal Year"));
            Assert.Equal("9", Tile(r, "Personal Year"));
            Assert.Equal("3", Tile(r, "Personal Month"));
            HasCard(r, 4, "Personal Year × Universal Year", "The world in year 1", "Personal year 9");
            Assert.Contains(r.Blocks.OfType<CardBlock>(), c => c.Text == Book.Get(4).Section("Personal Month and Personal Day"));
            // A target date before the birth date is rejected.
            Assert.Contains("earlier than the date of birth", Need(4, "target=01.01.1850"));
        }

        [Fact]
        public void PinnaclesAndChallenges()
        {
            Reading r = Run(5, "target=10.07.1896");
            // month 7, day 1, year 1856 → 20 → 2: pinnacles 8, 3, 11, 9; challenges 6, 1, 5, 5
            Assert.Equal(new[] { "8", "3", "11/2", "9" }, new[] { "I", "II", "III", "IV" }.Select(x => Tile(r, "Pinnacle " + x)));
            HasCard(r, 5, "Pinnacle and Challenge", "Challenge 5", "Pinnacle 11");
            Assert.Contains(r.Blocks.OfType<CardBlock>(), c => c.Text == Book.Get(5).Section("Peaks and Personal Years"));
        }

        [Fact]
        public void KarmicDebtsAndLessons()
        {
            Reading r = Run(6);
            // path 28 → 10 → 1; expression 38 → 11; consonants 16 → 7 carry the debt 16/7
            Assert.Equal("1", Tile(r, "Life Path"));
            Assert.Equal("11/2", Tile(r, "Expression"));
            HasCard(r, 6, "Four Debts in Five Places", "Debt 16/7 in the Personality", "Debt 16/7");
            // NIKOLA TESLA has no 4 (D M V), 7 (G P Y) or 8 (H Q Z); the date has a 7 and an 8, but no 4
            Assert.Equal("4, 7, 8", Tile(r, "Lessons"));
            HasCard(r, 6, "Karmic Lessons", "Double lesson", "Digit 4");
            // A name made of only a space counts as missing, just like an empty one.
            Assert.Contains("Name", Need(6, "name= "));
        }

        [Fact]
        public void CompatibilityOfTwo()
        {
            Reading r = Run(7);
            // Tesla's path 1 + 7 + 2 → 1; Twain's 30 → 3, the master 11, 1835 → 17 → 8: 22, read as 4: conflict; 1 + 22 → 5
            Assert.Equal("conflict", Tile(r, "Paths"));
            Assert.Equal("path 22/4", Tile(r, "Mark Twain"));
            Assert.Equal("5", Tile(r, "Couple Number"));
            HasCard(r, 7, "Pairs of Life Path Numbers", "22 and 1", "Path 22");
            HasCard(r, 7, "Couple Numbers", "Couple number 5");
            // An empty partner name is rejected by a message naming the partner.
            Assert.Contains("Partner", Need(7, "name2="));
        }

        [Fact]
        public void GematriaOfTheHebrewName()
        {
            Reading r = Run(8);
            // נ50 י10 ק100 ו6 ל30 ה5 = 201, ט9 ס60 ל30 ה5 = 104: 305 → root 8
            Assert.Equal("305", Tile(r, "Standard"));
            Assert.Equal("8", Tile(r, "Root"));
            HasCard(r, 8, "First Letter of the Name", "Name beginning with נ");
            HasCard(r, 8, "Root Numbers", "8 (");
            // without a Hebrew spelling the English name is spelt by sound
            Assert.NotEqual("0", Tile(Run(8, "gematria.he="), "Standard"));
            // When no Hebrew spelling is given, the English name becomes the source, so a Cyrillic
            // name fails the English-letters check.
            Assert.Contains("English letters", Need(8, "gematria.he=", "name=Никола"));
        }

        [Fact]
        public void AnkaJyotishNumbers()
        {
            Reading r = Run(9);
            Assert.Equal(new[] { "1", "1", "8" }, new[] { "Mulank", "Bhagyank", "Namank" }.Select(x => Tile(r, x)));
            HasCard(r, 9, "Mulank and the Name Number", "1 — name 8");
            HasCard(r, 9, "Number and Weekday", "1 · Thursday");
            // a date without a time says nothing of midnight
            Assert.DoesNotContain(r.Blocks.OfType<NoteBlock>(), n => n.Text.StartsWith("Born around midnight"));
        }

        [Fact]
        public void LoShuKuaBySex()
        {
            // 1856: 5 + 6 = 11 → 2; a man 11 − 2 = 9, a woman 2 + 4 = 6
            Reading r = Run(10);
            Assert.Equal("9", Tile(r, "Kua"));
            HasCard(r, 10, "Nine Kua", "Kua 9");
            // Only the sex changes here, which switches the kua from the man's formula to the
            // woman's.
            Assert.Equal("6", Tile(Run(10, "sex=female"), "Kua"));
            // born before Lichun: the kua of the year before (1855: 5 + 5 = 10 → 1, a man 11 − 1 = 10 → 1)
            Assert.Equal("1", Tile(Run(10, "date=01.02.1856"), "Kua"));
            // A bare year without a day and month cannot be placed against Lichun, so the date
            // itself is demanded.
            Assert.Contains("date", Need(10, "date=1856"));
        }

        [Fact]
        public void ChineseFiveGrids()
        {
            Reading r = Run(11);
            // surname 10 12 9, given name 5 5 9: heaven 31, person 9 + 5 = 14, earth 19, total 50, outer 36
            Assert.Equal(new[] { "31", "14", "19", "36", "50" },
                new[] { "天  heaven", "人  person", "地  earth", "外  outer", "总  total" }.Select(x => Tile(r, x)));
            HasCard(r, 11, "Eighty-One Stroke Numbers", "31 ·");
            HasCard(r, 11, "Ten Digits", "8 ·");
            // Stroke counts that are not numbers are rejected with a message about strokes.
            Assert.Contains("stroke", Need(11, "chinese.strokes=a b"));
        }
    }
}
