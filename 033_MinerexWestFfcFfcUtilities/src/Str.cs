/*
 * Static string helpers for URL decoding, word splitting and joining, capitalization, quoting,
 * character removal, wildcard matching and making text usable as a file name. Several build on
 * each other: CapitalizeWords splits with GetWords, capitalizes each word with Capitalize and
 * rejoins with ConcatWords, while Capitalize itself reuses GetWords for '~'-joined text.
 * GetQuotedLen predicts MakeQuoted's output length, and Matchs calls itself to resolve each '*'.
 * Whitespace tests go through IsWhiteSpace, which accepts more code points than plain ASCII
 * blanks.
 */
using System;
using System.Collections;
using System.Text;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class Str
    {
        /// <summary>
        /// Wildcards for Matchs and ContainsWildCards: '*' matches any run of characters, including
        /// none, and '?' matches exactly one.
        /// </summary>
        internal const char ANY_CHARS = '*';
        internal const char ANY_ONE_CHAR = '?';

        public static bool IsEmpty(String theS)
        {
            return theS == null || theS.Length == 0;
        }

        /// <summary>
        /// Replaces '+' with spaces and %XX with the hex value XX
        /// </summary>
        public static string UrlDecode(string theUrl)
        {
            var len = theUrl.Length;
            char c;
            var sb = new StringBuilder(len);

            for (var i = 0; i < len; i++)
            {
                c = theUrl[i];
                if (c == '+') // Change + to space
                {
                    c = ' ';
                }
                else
                {
                    // A '%' is decoded only when two characters follow it; within the last two
                    // positions it is copied as is. Non-hex digits count as 0, so "%4G" becomes
                    // char 64, '@'.
                    if (c == '%' && i + 2 < len)
                    {
                        c = (char)(GetHexDig(theUrl[i + 1]) * 16 + GetHexDig(theUrl[i + 2]));
                        // Skips the two hex digits just consumed; the loop's own i++ then moves
                        // past the second.
                        i += 2;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Any character outside 0-9, A-F and a-f yields 0 instead of failing.
        /// </summary>
        public static int GetHexDig(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';  // 0-9
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;  // A-F
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;  // a-f
            return 0;
        }

        /// <summary>
        /// Accepts space, 160 and 12288, plus code points 9-13, 28-31, 8203-8207, 8233-8238 and
        /// 8298-8303; so '\t' (9) counts but 133 does not.
        /// </summary>
        public static bool IsWhiteSpace(char c)
        {
            var i = (int)c;
            switch (i)
            {
                case ' ':
                case 160:
                case 12288:
                    return true;
            }
            return (i >= 28 && i <= 31) || (i >= 9 && i <= 13) || (i >= 8203 && i <= 8207) ||
                (i >= 8298 && i <= 8303) || (i >= 8233 && i <= 8238);
        }

        /// <summary>
        /// Null or empty gives "". Without '~' the first char is upper-cased and the rest
        /// lower-cased: "hELLO" gives "Hello".
        /// </summary>
        public static string Capitalize(String theS)
        {
            if (IsEmpty(theS))
            {
                return "";
            }

            // SPECIAL CASE FOR HYPHEN WORD
            if (theS.IndexOf('~') != -1)
            {
                // Each '~'-separated part is capitalized alone and rejoined with single '~',
                // dropping empty parts: "foo~~BAR~" gives "Foo~Bar".
                var words = GetWords(theS, new[] { '~' });
                for (var i = 0; i < words.Length; i++)
                {
                    words[i] = Capitalize(words[i]);
                }
                var sb = new StringBuilder();
                var first = true;
                foreach (var word in words)
                {
                    if (!IsEmpty(word))
                    {
                        if (!first)
                        {
                            sb.Append('~');
                        }
                        sb.Append(word);
                        first = false;
                    }
                }
                return sb.ToString();
            }
            //normal
            return Char.ToUpper(theS[0]) + theS.Substring(1, theS.Length - 1).ToLower();
        }

        /// <summary>
        /// Splits on space, tab, newline and carriage return only, not on the other characters
        /// IsWhiteSpace accepts.
        /// </summary>
        public static String[] GetWords(String theS)
        {
            return GetWords(theS, new[] { ' ', '\t', '\n', '\r' });
        }

        // Remote repeated separators and possible leading and closing separators
        public static String[] GetWords(String theS, char[] theDelims)
        {
            // Two passes: the first counts non-empty pieces to size the result exactly, the second
            // copies them in order. " a  b " gives {"a","b"}; input of only delimiters gives an
            // empty array, never null.
            var words = theS.Split(theDelims);
            var nToCopy = 0;

            foreach (var w in words)
            {
                if (w != "")
                {
                    nToCopy++;
                }
            }

            if (nToCopy == 0) return new string[0];

            {
                var res = new string[nToCopy];
                nToCopy = 0;
                foreach (var w in words)
                {
                    if (w != "")
                    {
                        res[nToCopy++] = w;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Null and empty entries are skipped, so no doubled spaces appear: {"a", "", "b"} gives "a
        /// b".
        /// </summary>
        public static String ConcatWords(String[] theWords)
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var it in theWords)
            {
                if (!IsEmpty(it))
                {
                    if (!first)
                    {
                        sb.Append(' ');
                    }
                    sb.Append(it);
                    first = false;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs of blanks collapse to one space as a side effect: "  hello   wORLD " gives "Hello
        /// World".
        /// </summary>
        public static String CapitalizeWords(String theS)
        {
            var words = GetWords(theS);
            if (words.Length == 0) return ("");
            for (var i = 0; i < words.Length; i++)
            {
                words[i] = Capitalize(words[i]);
            }
            return ConcatWords(words);
        }

        /// <summary>
        /// Null and empty both count as only spaces.
        /// </summary>
        public static bool IsOnlySpaces(String theS)
        {
            if (theS == null) return true;
            var len = theS.Length;
            for (var j = 0; j < len; j++)
            {
                if (!IsWhiteSpace(theS[j]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Changes the builder in place, one char at a time, leaving chars that are not lower case
        /// alone.
        /// </summary>
        internal static void ToUpper(StringBuilder theStr)
        {
            {
                var num = theStr.Length;
                char c;
                var i = 0;

                while (i < num)
                {
                    if (char.IsLower(c = theStr[i]))
                    {
                        theStr[i] = char.ToUpper(c);
                    }
                    i++;
                }
            }
        }

        internal static void ToLower(StringBuilder theStr)
        {
            {
                var num = theStr.Length;
                char c;
                var i = 0;

                while (i < num)
                {
                    if (char.IsUpper(c = theStr[i]))
                    {
                        theStr[i] = char.ToLower(c);
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Upper-cases each char that follows whitespace or punctuation and is neither itself; c2
        /// starts as ' ' so the first char qualifies. Other chars keep their case: "hi-tHERE" gives
        /// "Hi-THERE".
        /// </summary>
        internal static void Capitalize(StringBuilder theStr)
        {
            var num = theStr.Length;
            var c2 = ' ';

            for (var i = 0; i < num; i++)
            {
                var c = theStr[i];

                if (IsWhiteSpace(c2) || char.IsPunctuation(c2))
                {
                    if (!IsWhiteSpace(c) && !char.IsPunctuation(c))
                    {
                        theStr[i] = char.ToUpper(c);
                    }
                }
                c2 = c;
            }
        }

        /// <summary>
        /// Compares with ==, so matching is ordinal and a null theStr matches a null entry.
        /// </summary>
        public static bool IsOneOf(string theStr, string[] theTestStrings)
        {
            foreach (var test in theTestStrings)
            {
                if (test == theStr) return true;
            }
            return false;
        }

        /// <summary>
        /// Tests only whether theKey occurs exactly at nStart; nEnd just bounds the room available.
        /// ("abcdef", 2, 6, "cd", true) is true, but ("abcdef", 0, 6, "cd", true) is false. Without
        /// case sensitivity each pair is compared after char.ToUpper.
        /// </summary>
        public static bool ContainsStr(String theStr, int nStart, int nEnd, String theKey, bool bCaseSensitive)
        {
            var keylen = theKey.Length;
            if (keylen > nEnd - nStart) return false;
            for (var i = 0; i < keylen; i++)
            {
                if (!bCaseSensitive)
                {
                    if (char.ToUpper(theStr[nStart + i]) != char.ToUpper(theKey[i])) return false;
                }
                else if (theStr[nStart + i] != theKey[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// One per char, two for '"' or '\\' since each gets a backslash, plus two for the
        /// enclosing quotes: a"b (3 chars) gives 6.
        /// </summary>
        public static int GetQuotedLen(string str)
        {
            var result = 0;

            {
                var num2 = str.Length;
                char c;
                var i = 0;

                while (i < num2)
                {
                    if ((c = str[i]) == '"' || c == '\\')
                    {
                        result += 2;
                    }
                    else
                    {
                        result++;
                    }
                    i++;
                }
            }

            return result + 2;
        }

        /// <summary>
        /// Capacity comes from GetQuotedLen so the builder need not grow; the text produced is the
        /// same as Escape's.
        /// </summary>
        public static string MakeQuoted(string str)
        {
            char c;
            var sb = new StringBuilder(GetQuotedLen(str));
            var length = str.Length;

            sb.Append('"');
            for (var i = 0; i < length; i++)
            {
                c = str[i];
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\');
                }
                sb.Append(c);
            }
            sb.Append('"');

            return sb.ToString();
        }

        public static string RemoveChars(string theStr, char theChar)
        {
            return RemoveChars(theStr, new[] { theChar });
        }

        public static string RemoveChars(string theStr, string theChars)
        {
            return RemoveChars(theStr, theChars.ToCharArray());
        }

        /// <summary>
        /// The first pass records the index of each char found in theChars. If theChars lists a
        /// char twice and it occurs in theStr, Hashtable.Add throws ArgumentException for the
        /// repeated index.
        /// </summary>
        public static string RemoveChars(string theStr, Char[] theChars)
        {
            var nLen = theStr.Length;
            var iLen = theChars.Length;
            char c;
            Hashtable toRemove = null;
            StringBuilder sbRes = null;

            for (var i = 0; i < nLen; i++)
            {
                c = theStr[i];
                for (var j = 0; j < iLen; j++)
                {
                    if (c == theChars[j])
                    {
                        if (toRemove == null)
                        {
                            toRemove = new Hashtable();
                        }
                        toRemove.Add(i, null);
                    }
                }
            }
            // With no match the same instance is returned; when every char matches the result is
            // "".
            if (toRemove == null) return theStr;

            if (toRemove.Count == nLen) return "";

            sbRes = new StringBuilder(nLen - toRemove.Count);

            for (var i = 0; i < nLen; i++)
            {
                if (!toRemove.Contains(i))
                {
                    sbRes.Append(theStr[i]);
                }
            }

            return sbRes.ToString();
        }

        public static bool ContainsWildCards(string theStr)
        {
            return theStr.IndexOf(ANY_CHARS) >= 0 || theStr.IndexOf(ANY_ONE_CHAR) >= 0;
        }

        public static bool Matchs(String theEntry, String theLookup)
        {
            return Matchs(theEntry, theLookup, 0, 0);
        }

        /// <summary>
        /// Walks the pattern left to right: '?' consumes one entry char, a literal must equal the
        /// next entry char, and '*' tries every later entry position holding the char after the
        /// star, recursing on the rest. The whole entry must be consumed, and comparison is
        /// case-sensitive. Matchs("report.txt", "*.t?t") is true; Matchs("abc", "a?") is false
        /// since 'c' is left over.
        /// </summary>
        private static bool Matchs(String theEntry, String theLookup, int iEntry, int iSrch)
        {
            var srchLen = theLookup.Length;
            var entLen = theEntry.Length;

            for (; iSrch < srchLen; iSrch++)
            {
                var wildCard = theLookup[iSrch];
                switch (wildCard)
                {
                    case ANY_ONE_CHAR:
                        if (iEntry++ == entLen) return false;
                        break;

                    case ANY_CHARS:
                        {
                            // The char after the star, or '\0' when the star ends the pattern, in
                            // which case whatever remains matches.
                            var cAfterWC = iSrch == srchLen - 1 ? '\0' : theLookup[iSrch + 1];
                            // Wildcards right after a star are folded in: each '?' still consumes
                            // one entry char, and reaching the pattern's end returns true. "a*?"
                            // against "a" fails because '?' finds no char.
                            while (cAfterWC == ANY_CHARS || cAfterWC == ANY_ONE_CHAR)
                            {
                                if (cAfterWC == ANY_ONE_CHAR)
                                {
                                    if (iEntry++ == entLen) return false;
                                }
                                if (++iSrch == srchLen) return true;
                                cAfterWC = iSrch == srchLen - 1 ? '\0' : theLookup[iSrch + 1];
                            }

                            if (cAfterWC == '\0') return true;
                            while (iEntry < entLen)
                            {
                                // The recursion resumes at iSrch + 2, past the star and the
                                // literal just matched.
                                if (theEntry[iEntry] == cAfterWC
                                    && Matchs(theEntry, theLookup, iEntry + 1, iSrch + 2)) return true;
                                ++iEntry;
                            }
                            return false;
                        }
                    default:
                        if (iEntry == entLen || theEntry[iEntry++] != wildCard) return false;
                        break;
                }
            }

            return iEntry == entLen;
        }

        public static string EncodeForFileSystem(string theStr)
        {
            const string illegal = "\\/:*?\"<>|";
            var filen = theStr.Length;
            var buf = new char[filen];
            var chg = false;

            for (var i = 0; i < filen; i++)
            {
                char ch = theStr[i];
                if (ch < ' ' || ch > 0x7F || illegal.IndexOf(ch) >= 0)
                {
                    buf[i] = '_';
                    chg = true;
                }
                else
                {
                    buf[i] = ch;
                }
            }

            if (!chg) return theStr;

            return new string(buf);
        }

        /// <summary>
        /// Wraps in double quotes and backslash-escapes only '"' and '\\'; newlines and other
        /// control characters pass through unchanged.
        /// </summary>
        public static string Escape(string theStr) // to C like string
        {
            var res = new StringBuilder();
            res.Append('"');
            // A text with neither a quote nor a backslash is quoted unchanged.
            if (theStr.IndexOf('"') == -1 && theStr.IndexOf('\\') == -1)
            {
                res.Append(theStr);
            }
            else
            {
                char c;
                int len = theStr.Length;

                for (var i = 0; i < len; i++)
                {
                    c = theStr[i];
                    switch (c)
                    {
                        case '"':
                            res.Append("\\\"");
                            break;
                        case '\\':
                            res.Append("\\\\");
                            break;
                        default:
                            res.Append(c);
                            break;
                    }
                }
            }

            res.Append('"');

            return res.ToString();
        }

    }
}
