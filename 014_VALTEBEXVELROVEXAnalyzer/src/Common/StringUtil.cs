/*
 * Static string helpers used by the analyzer. They cover single-character and case tests, shape
 * tests for tokens such as "A1", "A-1" or "A.B.", spacing and word counts for parser tokens,
 * ordering, turning ordinal and number words into values, and wrapping or cutting text. The class
 * keeps no mutable state. The four read-only word tables serve only OrdinalToNumber and
 * WordsToNumber, and in each table a word's index is its value.
 */
using System;
using System.Linq;
using System.Text;

namespace VALTEBEX.VELROVEX.Analyzer.Common
{
    /// <summary>Letter case of a string's letters (no letters: NONE).</summary>
    public enum StrCase { NONE, LOWER, UPPER, MIXED, FullCaps = UPPER, Upper = UPPER }

    /// <summary>String helpers of the analyzer.</summary>
    public static class StringUtil
    {
        /// <summary>
        /// The index is the value from 0 to 19, so WordsToNumber adds the index found.
        /// </summary>
        static readonly string[] Units = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        /// <summary>
        /// The entry at index i stands for i*10. Indexes 0 and 1 are empty, so callers accept only
        /// an index greater than 1.
        /// </summary>
        static readonly string[] Tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };
        /// <summary>
        /// The empty entry at index 0 makes a found ordinal always have an index above 0, and that
        /// index is its value.
        /// </summary>
        static readonly string[] Ordinals = { "", "first", "second", "third", "fourth", "fifth", "sixth", "seventh", "eighth", "ninth", "tenth",
            "eleventh", "twelfth", "thirteenth", "fourteenth", "fifteenth", "sixteenth", "seventeenth", "eighteenth", "nineteenth" };
        /// <summary>
        /// Only "twentieth" and "thirtieth" have entries, at indexes 2 and 3, giving 20 and 30 once
        /// multiplied by ten.
        /// </summary>
        static readonly string[] OrdinalTens = { "", "", "twentieth", "thirtieth" };

        /// <summary>
        /// True only for a one-character string equal to c; null and longer strings give false.
        /// </summary>
        public static bool IsCharacter(this string s, char c) => s != null && s.Length == 1 && s[0] == c;
        public static bool IsNotCharacter(string s, char c) => !IsCharacter(s, c);
        public static bool IsCharacterIgnoreCase(string s, char c) => s != null && s.Length == 1 && char.ToLowerInvariant(s[0]) == char.ToLowerInvariant(c);
        public static bool IsSame(string a, string b) => string.CompareOrdinal(a, b) == 0;
        public static bool IsSameIgnoreCase(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static bool StartsWith(string s, char c) => !string.IsNullOrEmpty(s) && s[0] == c;
        public static bool EndsWith(string s, char c) => !string.IsNullOrEmpty(s) && s[s.Length - 1] == c;

        public static bool StartsWithIgnoreCase(string s, string prefix, int start = 0) =>
            s != null && prefix != null && start + prefix.Length <= s.Length
            && string.Compare(s, start, prefix, 0, prefix.Length, StringComparison.OrdinalIgnoreCase) == 0;

        /// <summary>
        /// n is clamped to the range 0..Length, so a negative n gives "" and an n past the end
        /// gives the whole string.
        /// </summary>
        public static string Left(this string s, int n) => s.Substring(0, Math.Min(Math.Max(n, 0), s.Length));
        /// <summary>
        /// The same clamp as Left: Right("abc", 5) starts at index 0 and returns "abc", and
        /// Right("abc", -1) returns "".
        /// </summary>
        public static string Right(string s, int n) => s.Substring(s.Length - Math.Min(Math.Max(n, 0), s.Length));
        /// <summary>
        /// A start at or past the end gives "" instead of letting Substring throw.
        /// </summary>
        public static string Mid(this string s, int start) => start >= s.Length ? string.Empty : s.Substring(start);
        public static string Remove(string s, char c) => s.Replace(c.ToString(), string.Empty);
        public static bool HasNoAlpha(this string s) => s == null || !s.Any(char.IsLetter);

        public static StrCase GetCase(string s)
        {
            // Only letters that have a case set the flags, so digits and punctuation never change
            // the result.
            bool upper = false, lower = false;
            // null is read as empty and so gives NONE.
            foreach (char c in s ?? string.Empty)
            {
                if (char.IsUpper(c)) upper = true;
                else if (char.IsLower(c)) lower = true;
            }
            // Example: "A1b" sets both flags and gives MIXED, "123" sets neither and gives NONE.
            return upper ? (lower ? StrCase.MIXED : StrCase.UPPER) : (lower ? StrCase.LOWER : StrCase.NONE);
        }

        public static bool IsUpperCase(string s) => GetCase(s) == StrCase.UPPER;
        public static bool IsWholeAlpha(string s) => !string.IsNullOrEmpty(s) && s.All(char.IsLetter);
        public static bool IsAlphaNum(string s) => !string.IsNullOrEmpty(s) && s.All(char.IsLetterOrDigit);
        public static bool IsCardinal(string s) => !string.IsNullOrEmpty(s) && s.All(char.IsDigit);
        public static bool IsCharSequence(string s, char c) => !string.IsNullOrEmpty(s) && s.All(x => x == c);

        /// <summary>Capital letter(s) then digits, as "A1" or "AB12".</summary>
        public static bool IsAlphaNumCapped(string s) =>
            IsAlphaNum(s) && char.IsUpper(s[0]) && s.Any(char.IsDigit) && s.SkipWhile(char.IsLetter).All(char.IsDigit);

        /// <summary>Letters, a dash, digits, as "A-1".</summary>
        public static bool IsAlphaDashNum(string s)
        {
            // IndexOf finds the first dash. It gives -1 when there is none, and 0 when the string
            // starts with a dash, so dash > 0 needs at least one letter before it.
            int dash = s == null ? -1 : s.IndexOf('-');
            // Everything after the first dash must be digits, so "A-1-2" fails because "1-2" is
            // not cardinal.
            return dash > 0 && IsWholeAlpha(s.Substring(0, dash)) && IsCardinal(s.Substring(dash + 1));
        }

        /// <summary>Capital letters each followed by a dot, as "A." or "A.B.".</summary>
        public static bool IsCapAlphaDotted(string s)
        {
            // Letters and dots come in pairs, so an odd length can never match.
            if (string.IsNullOrEmpty(s) || s.Length % 2 != 0) return false;
            // Each step checks the pair (i, i+1): for "A.B." the pairs are (0,1) and (2,3).
            for (int i = 0; i < s.Length; i += 2)
                if (!char.IsUpper(s[i]) || s[i + 1] != '.') return false;
            return true;
        }

        /// <summary>One letter repeated, as "aa" or "BBB".</summary>
        public static bool IsDoubleAlpha(string s) =>
            s != null && s.Length >= 2 && char.IsLetter(s[0]) && s.All(c => char.ToLowerInvariant(c) == char.ToLowerInvariant(s[0]));

        /// <summary>
        /// Takes two tokens: the first must be a straight or curly apostrophe and the second an "s"
        /// of either case.
        /// </summary>
        public static bool IsApostrophS(string first, string second) =>
            (IsCharacter(first, '\'') || IsCharacter(first, '\u2019')) && IsCharacterIgnoreCase(second, 's');

        /// <summary>False for words that bind to the word after them (opening brackets, quotes, currency).</summary>
        public static bool HasSpaceAfter(string word) => !(word != null && word.Length == 1 && "([{$\u201C\u2018/-".IndexOf(word[0]) >= 0);

        /// <summary>False for words that bind to the word before them (closing brackets, punctuation).</summary>
        public static bool HasSpaceBefore(string word) => !(word != null && word.Length == 1 && ")]},.;:!?%'\u201D\u2019/-".IndexOf(word[0]) >= 0);

        /// <summary>Words as the parser makes them: runs of letters and digits, and each punctuation mark ("1.2" is 3).</summary>
        public static int GetWordCount(string s) =>
            string.IsNullOrEmpty(s) ? 0 : System.Text.RegularExpressions.Regex.Matches(s, @"[\p{L}\p{N}]+|[\p{P}\p{S}]").Count;

        public static int GetPrefixMatchLength(string a, string b, bool ignoreCase)
        {
            // Compares only up to the shorter length, so the result never exceeds either length.
            int n = Math.Min(a.Length, b.Length), i = 0;
            while (i < n && (ignoreCase ? char.ToLowerInvariant(a[i]) == char.ToLowerInvariant(b[i]) : a[i] == b[i])) i++;
            // Example: "Tax" and "taxes" give 3 with ignoreCase and 0 without it.
            return i;
        }

        /// <summary>Alphabetical order ignoring case, then case, then length.</summary>
        public static int CompareCharByChar(string a, string b)
        {
            // null is compared as "", so it sorts before any non-empty string.
            a = a ?? string.Empty; b = b ?? string.Empty;
            int n = Math.Min(a.Length, b.Length);
            for (int i = 0; i < n; i++)
            {
                // The first pass ignores case, so "apple" sorts before "Banana" whatever the
                // capitals.
                int c = char.ToLowerInvariant(a[i]).CompareTo(char.ToLowerInvariant(b[i]));
                if (c != 0) return c;
            }
            // Reached only when the shared part matches ignoring case; the raw char codes then
            // decide, so "Abc" sorts before "abc" because 'A' is 65 and 'a' is 97.
            for (int i = 0; i < n; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            // With equal shared parts the shorter string comes first: "ab" before "abc".
            return a.Length.CompareTo(b.Length);
        }

        /// <summary>"1st", "first", "twenty-first" to 1, 1, 21; 0 when not an ordinal.</summary>
        public static int OrdinalToNumber(string s)
        {
            // The hyphen becomes a space so that "twenty-first" splits into two words below.
            string t = (s ?? string.Empty).Trim().ToLowerInvariant().Replace('-', ' ');
            string digits = new string(t.TakeWhile(char.IsDigit).ToArray());
            // The numeric form: the text after the digits, trimmed, must be exactly st, nd, rd or
            // th. Any of these suffixes is accepted with any number, so "21 st" gives 21.
            if (digits.Length > 0)
                return digits.Length < 9 && new[] { "st", "nd", "rd", "th" }.Contains(t.Substring(digits.Length).Trim()) ? int.Parse(digits) : 0;
            // A null separator array splits on any whitespace, and empty entries are dropped.
            string[] w = t.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 1)
            {
                int i = Array.IndexOf(Ordinals, w[0]);
                // Example: "thirtieth" is not in Ordinals, so it is looked up in OrdinalTens,
                // index 3 times 10 gives 30. An unknown word gives -1, which Max raises to 0.
                return i > 0 ? i : Math.Max(Array.IndexOf(OrdinalTens, w[0]), 0) * 10;
            }
            // Two words must be a tens word (index above 1) and a unit ordinal from 1 to 9:
            // "twenty first" gives 2*10+1 = 21, and "twenty tenth" is rejected.
            if (w.Length == 2 && Array.IndexOf(Tens, w[0]) > 1 && Array.IndexOf(Ordinals, w[1]) is int u && u > 0 && u < 10)
                return Array.IndexOf(Tens, w[0]) * 10 + u;
            // Empty input, three or more words, and unmatched pairs all end here with 0.
            return 0;
        }

        /// <summary>"one hundred twenty-three" to 123; words it does not know are skipped.</summary>
        public static long WordsToNumber(string s)
        {
            // total holds the finished thousand, million and billion blocks; group is the running
            // part below the next scale word.
            long total = 0, group = 0;
            foreach (string w in (s ?? string.Empty).ToLowerInvariant().Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i;
                // "zero" is found at index 0 and adds nothing.
                if ((i = Array.IndexOf(Units, w)) >= 0) group += i;
                else if ((i = Array.IndexOf(Tens, w)) > 1) group += i * 10;
                else if (w == "hundred") group = Math.Max(group, 1) * 100;
                else if (w == "thousand" || w == "million" || w == "billion")
                {
                    // A scale word closes the group: "two thousand five" gives total 2000, then
                    // group 5, so the result is 2005. A bare "million" counts as one million
                    // through Max(group, 1).
                    total += Math.Max(group, 1) * (w == "thousand" ? 1000L : w == "million" ? 1000000L : 1000000000L);
                    group = 0;
                }
            }
            // Example: "one hundred twenty three": group goes 1, then 100, 120 and 123, with total
            // still 0.
            return total + group;
        }

        /// <summary>Breaks the text into lines of at most width characters at spaces.</summary>
        public static void WrapDefinitionText(ref string text, int width)
        {
            // A null text or a width of zero or less leaves the text unchanged.
            if (text == null || width <= 0) return;
            var sb = new StringBuilder();
            int lineLen = 0;
            // Split(' ') keeps empty entries, so a run of spaces comes out as one space per empty
            // entry and the extra spacing stays.
            foreach (string word in text.Split(' '))
            {
                // A break comes only when the line already has text, so a word longer than width
                // stands alone on its line without being split. With width 10, "aaaa bbbb cccc"
                // gives "aaaa bbbb" (length 9), then 9+1+4 = 14 > 10 puts "cccc" on a new line.
                if (lineLen > 0 && lineLen + 1 + word.Length > width)
                {
                    sb.Append(Environment.NewLine);
                    lineLen = 0;
                }
                else if (sb.Length > 0)
                {
                    // The space goes in only between words on the same line; at a break the
                    // newline takes its place.
                    sb.Append(' ');
                    lineLen++;
                }
                sb.Append(word);
                lineLen += word.Length;
            }
            // The result is written back through the ref parameter.
            text = sb.ToString();
        }

        /// <summary>Cuts the text to maxLength characters at a word end, adding "...".</summary>
        public static string AbbreviateText(string text, int maxLength)
        {
            // Text within the limit, and null, are returned unchanged.
            if (text == null || text.Length <= maxLength) return text;
            // Searches back from index maxLength-1 for a space. For "hello world again" with
            // maxLength 12, the space at index 11 is found and the result is "hello world...".
            int cut = text.LastIndexOf(' ', Math.Max(maxLength - 1, 0));
            // With no space, or a space only at index 0, the text is cut hard at maxLength. The
            // "..." is added after the cut, so the result can be longer than maxLength.
            return text.Substring(0, cut > 0 ? cut : maxLength).TrimEnd() + "...";
        }
    }
}
