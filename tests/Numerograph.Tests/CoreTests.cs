/*
 * Checks the numerology core: digit reduction with and without master numbers, the letter tables,
 * vowel rules for Y, name counting, the profile's demands for input and the lookup of entries in
 * the books. Each test asserts fixed results for known inputs, mostly built on the name "Nikola
 * Tesla" and the date 10 July 1856.
 */
using System;
using System.Globalization;
using Numerograph.Core;
using Xunit;

namespace Numerograph.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ReductionKeepsMasterNumbersOnlyWhenAsked()
        {
            // 38 gives 3 + 8 = 11, which stays as a master number unless NoMasters is passed, and
            // then 1 + 1 = 2.
            Assert.Equal(11, Num.Reduce(38));
            Assert.Equal(2, Num.Reduce(38, Num.NoMasters));
            Assert.Equal(2, Num.ReduceSimple(38));
            Assert.Equal(33, Num.Reduce(33, null));
            Assert.Equal("38 → 11", Num.Trace(38));
            Assert.Equal("38 → 11 → 2", Num.Trace(38, Num.NoMasters));
            // The trace lists each sum: 1 + 8 + 5 + 6 = 20, then 2 + 0 = 2.
            Assert.Equal("1856 → 20 → 2", Num.Trace(1856));
            Assert.Equal("7", Num.Trace(7));
            Assert.Equal("22/4", Num.Master(22));
            // The digits come in day, month, year order: 10, 07, 1856.
            Assert.Equal(new[] { 1, 0, 0, 7, 1, 8, 5, 6 }, Num.DateDigits(new DateTime(1856, 7, 10)));
            // the Gregorian year, whatever the calendar of the culture (Thai: the Buddhist era, 2399)
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is switched inside a try and restored in finally, so the tests that run
            // after this one keep the original culture.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try { Assert.Equal(new[] { 1, 0, 0, 7, 1, 8, 5, 6 }, Num.DateDigits(new DateTime(1856, 7, 10))); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void LettersHaveTheirTableValues()
        {
            // The lower-case 'i' shows that the lookup ignores case.
            Assert.Equal(new[] { 1, 9, 1, 8 }, new[] { Letters.Pythagorean('A'), Letters.Pythagorean('i'), Letters.Pythagorean('S'), Letters.Pythagorean('Z') });
            // A digit such as '9' is not a letter, so it counts 0.
            Assert.Equal(new[] { 1, 8, 7, 5, 0 }, new[] { Letters.Chaldean('A'), Letters.Chaldean('f'), Letters.Chaldean('O'), Letters.Chaldean('N'), Letters.Chaldean('9') });
            Assert.Equal("AIJQY", Letters.ChaldeanRow(1));
            // Extra spaces give no empty words, and the words come back in upper case.
            Assert.Equal(new[] { "NIKOLA", "TESLA" }, Letters.Words(" Nikola  Tesla "));
        }

        [Fact]
        public void YIsAVowelOnlyWithoutAVowelBesideIt()
        {
            // The Y of "MARY" has only R beside it, so it counts as a vowel; in "YOLANDA" and
            // "MAYA" it stands beside O or A.
            Assert.True(Letters.IsVowel("MARY", 3));
            Assert.False(Letters.IsVowel("YOLANDA", 0));
            Assert.False(Letters.IsVowel("MAYA", 2));
            Assert.False(Letters.IsVowel("MARY", 2));
        }

        [Fact]
        public void ForeignLettersAreFound()
        {
            Assert.True(Letters.HasForeign("Никола Tesla"));
            // Hyphens, apostrophes, spaces and digits do not count as foreign letters.
            Assert.False(Letters.HasForeign("Jean-Luc O'Neil 3"));
            Assert.False(Letters.HasLetters("12 34"));
        }

        [Fact]
        public void TeslaCountsByThePythagoreanTable()
        {
            var c = Pythagorean.CountName("Nikola Tesla");
            // N5 I9 K2 O6 L3 A1 = 26; T2 E5 S1 L3 A1 = 12
            Assert.Equal(38, c.All);
            Assert.Equal(11, c.Expression);
            // The soul number 22 stays unreduced as a master number.
            Assert.Equal(22, c.Vowels);          // I O A E A
            Assert.Equal(22, c.Soul);
            Assert.Equal(16, c.Consonants);
            // Personality reduces the consonants: 1 + 6 = 7.
            Assert.Equal(7, c.Personality);
        }

        [Fact]
        public void ProfileAsksForMissingOrUnreadableInput()
        {
            var p = new Profile();
            p.Register(Field.Date);
            Assert.Equal(new DateTime(1856, 7, 10), p.NeedDate(Field.Date));
            // An empty value and an impossible date (31 February) both raise NeedInput.
            p[Field.Date.Key] = "";
            Assert.Contains("Date of birth", Assert.Throws<NeedInput>(() => p.NeedDate(Field.Date)).Message);
            p[Field.Date.Key] = "31.02.1856";
            Assert.Throws<NeedInput>(() => p.NeedDate(Field.Date));
            Assert.Throws<NeedInput>(() => p.NeedText(Field.Name2));
            // A key that was never set reads as an empty string, not null.
            Assert.Equal("", p["never set"]);
        }

        [Fact]
        public void EntryKeysMatchWholeNumbersOnly()
        {
            var b = Book.Parse("= T\n## Peaks\n@ Pinnacle 11\nEleven.\n\n@ Pinnacle 1\nOne.\n\n@ 10 — Wheel of Fortune\nTen.\n" +
                               "## Pairs\n@@ Pinnacle 11\n@ Challenge 0\nA.\n\n@@ Pinnacle 1\n@ Challenge 0\nB.\n");
            // "Pinnacle 1" must not match the "Pinnacle 11" entry, since keys match whole numbers
            // only.
            Assert.Equal("One.", b.Entry("Peaks", "Pinnacle 1").Text);
            Assert.Equal("Ten.", b.Entry("Peaks", "10 —").Text);
            Assert.Null(b.Entry("Peaks", "Pinnacle 2"));
            Assert.Equal("B.", b.Entry("Pairs", "Challenge 0", "Pinnacle 1").Text);
            // Without a pair key, the lookup returns the first "Challenge 0" entry.
            Assert.Equal("A.", b.Entry("Pairs", "Challenge 0").Text);
            Assert.Equal(3, b.In("Peaks").Count);
        }

        [Fact]
        public void TheLibraryHasElevenTreatises()
        {
            // Every one of books 1 to 11 needs a title, a subtitle and at least one paragraph or
            // lead block.
            for (int i = 1; i <= 11; i++)
            {
                Book b = Book.Get(i);
                Assert.False(string.IsNullOrEmpty(b.Title), "book " + i);
                Assert.False(string.IsNullOrEmpty(b.Subtitle), "book " + i);
                Assert.Contains(b.Blocks, x => x.Kind == BlockKind.Para || x.Kind == BlockKind.Lead);
            }
            Assert.StartsWith("Personal year 1 — ", Book.Get(4).Entry("Nine Personal Years", "Personal year 1").Key);
        }
    }
}
