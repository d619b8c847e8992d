using System;
using System.Text.RegularExpressions;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Test helper that recognizes integer numbers written in groups, possibly split by commas and
    /// whitespace, and reports how many words they span.
    /// </summary>
    public class TestNumberRecognizer
    {

        public TestNumberRecognizer()
		{
		}

        /// <summary>
        /// At most this many whitespace characters may separate two parts of a number; one more
        /// ends the scan.
        /// </summary>
        int aMaxSpacesBetweenParts = 2;

        /// <summary>
        /// Indicates if it is a number.
        /// The community is asked to modify the algorithm i'ts way he want.
        /// </summary>
        /// <param name="aStr">String with an integer number.</param>
        /// <param name="aVal">Numeric part of aStr.</param>
        /// <returns>True if aStr is a number.</returns>
        public bool parseNum(
            string aStr
            , ref int aWordCount
            , out long aVal
            )
        {
            // Outputs are reset first so every early false return leaves aWordCount and aVal at
            // zero.
            aWordCount = 0;
            int i = 0;     
            aVal = 0;
            /// An empty string or a string 
            /// with a number starting with (0)
            /// are not an even number string.
            if (   aStr == null
                || aStr.Length == 0
                || !Char.IsDigit(aStr[0])
                || '0' == aStr[0]
               )
                return false;

            /// aNumStr - is an even number of the string aStr.
            char[] aNumStr = new char[64];

            /// Iterator over even number.
            int al = 0;

            char[] amStr = new char[Math.Max(64, aStr.Length + 1)];
            // The input is copied into a buffer at least one character longer than the input;
            // unused slots stay '\0' and act as the terminator.
            aStr.CopyTo(0, amStr, 0, aStr.Length);

            // an counts digit groups, ao counts digits in the current group, ap counts whitespace
            // since the last group.
            int an = 0;
            int ao = 0;
            int ap = 0;

            // ag records that a comma has ever been seen; el records that a comma came after the
            // last group.
            bool ag = false;
            bool el = false;

            for (int ax = 0; ax < amStr.Length; ax++)
            {
                char ay = amStr[ax];

                if( Char.IsDigit(ay) )
                {
                    // After the first group, any group longer than three digits rejects the whole
                    // string.
                    if (an > 1 && ao >= 3)
                        return false;

                    else if (0 == ao)
                    {
                        // A new group after whitespace alone, with no comma in a comma-separated
                        // number, ends the number before that group.
                        if (ag && !el)
                            break;
                        // A group that follows a comma counts as one extra word, so "1, 234"
                        // yields a word count of 3.
                        if (el)
                            i++;
                        an++;
                        i++;
                        ap = 0;
                        el = false;
                    }
                    ao++;
                    aNumStr[al] = ay;
                    al++;
                }
                else if(    Char.IsWhiteSpace(ay)
                         || ',' == ay
                         || '\0' == ay
                         )
                {
                    if (ao > 0)
                    {
                        // A closed group must have exactly three digits unless it is the only
                        // group so far; "12,34" fails here.
                        if (3 != ao && 1 != an)
                            return false;

                        ao = 0;
                        ap = 0;
                    }

                    if ('\0' == ay)
                        break;

                    if (Char.IsWhiteSpace(ay))
                    {
                        // Whitespace runs longer than aMaxSpacesBetweenParts end the number
                        // without rejecting what was read.
                        if (ap >= aMaxSpacesBetweenParts)
                            break;

                        ap++;
                    }

                    if (',' == ay)
                    {
                        // Two separators in a row, such as ",,", end the number.
                        if (el)
                            break;
                        ag = true;
                        el = true;
                        ap = 0;
                    }
                }
                else
                {
                    // Any other character ends the number if it follows whitespace, but rejects it
                    // when glued to digits, as in "12a".
                    if (ap > 0)
                        break;
                    else
                        return false;
                }
            }

            if (al == 0)                                              // Cannot be 0 because of 
                return false;                                         // FirstEntity.

            aWordCount = i;

            // The digits are terminated with '\0' before conversion.
            aNumStr[al] = '\0';
            string aN = new String(aNumStr);

            /// The converting string to long.
            /// If string is not a number then exception.
            aVal = Convert.ToInt64(aN);

            return true;
        }//parseNum

        /// <summary>
        /// Regex variant that only reports a match; aVal and aWordCount always stay zero.
        /// </summary>
        public bool NewParseNum(
            string aStr
            , ref int aWordCount
            , out long aVal
            )
        {
            aVal = 0;
            aWordCount = 0;
            // Matches a leading digit run followed by one or more three-digit groups, each ending
            // in a comma or whitespace.
            if (Regex.IsMatch(aStr, @"^(\d+[,\s])(\d{3,3}[,\s])+"))
                return true;
            else if (Regex.IsMatch(aStr, @"^\d+[,\s]*$"))
                return true;

            return false;
        }
    }//TestNumberRecognizer

}//VALTEBEX.VELROVEX.Analyzer.Parser
