using System.Linq;

namespace Numerograph.Core
{
    /// <summary>Letters of a name and their values in the Pythagorean and the Chaldean tables.</summary>
    public static class Letters
    {
        private const string Vowels = "AEIOU";

        // Cheiro's Chaldean table: no letter is given the nine.
        private static readonly int[] ChaldeanTable = { 1, 2, 3, 4, 5, 8, 3, 5, 1, 1, 2, 3, 4, 5, 7, 8, 1, 2, 3, 4, 6, 6, 6, 5, 1, 7 };

        /// <summary>The words of a text in capital letters.</summary>
        public static string[] Words(string text)
        {
            return (text ?? "").ToUpperInvariant().Split(new[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The English letters of a text, in capitals, without anything else.</summary>
        public static string Clean(string text)
        {
            return new string((text ?? "").ToUpperInvariant().Where(IsLatin).ToArray());
        }

        /// <summary>Whether the text has a letter outside the English alphabet.</summary>
        public static bool HasForeign(string text) { return (text ?? "").Any(c => char.IsLetter(c) && !IsLatin(char.ToUpperInvariant(c))); }

        public static bool HasLetters(string text) { return Clean(text).Length > 0; }

        /// <summary>A, E, I, O, U are vowels; Y is a vowel when no vowel stands beside it.</summary>
        public static bool IsVowel(string word, int i)
        {
            char c = char.ToUpperInvariant(word[i]);
            if (Vowels.IndexOf(c) >= 0) return true;
            if (c != 'Y') return false;
            bool before = i > 0 && Vowels.IndexOf(char.ToUpperInvariant(word[i - 1])) >= 0;
            bool after = i + 1 < word.Length && Vowels.IndexOf(char.ToUpperInvariant(word[i + 1])) >= 0;
            return !before && !after;
        }

        /// <summary>A = 1 … I = 9, J = 1 … R = 9, S = 1 … Z = 8; 0 for anything else.</summary>
        public static int Pythagorean(char c)
        {
            c = char.ToUpperInvariant(c);
            return IsLatin(c) ? (c - 'A') % 9 + 1 : 0;
        }

        /// <summary>The Chaldean value of a letter, 1 to 8; 0 for anything else.</summary>
        public static int Chaldean(char c)
        {
            c = char.ToUpperInvariant(c);
            return IsLatin(c) ? ChaldeanTable[c - 'A'] : 0;
        }

        /// <summary>The letters that have the given Chaldean value.</summary>
        public static string ChaldeanRow(int value)
        {
            return new string(Enumerable.Range('A', 26).Select(x => (char)x).Where(c => Chaldean(c) == value).ToArray());
        }

        private static bool IsLatin(char c) { return c >= 'A' && c <= 'Z'; }
    }
}
