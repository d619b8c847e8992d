/*
 * Shared limits, parser state codes, alignment letters and the word delimiter set, plus a mapping
 * from single-byte character codes to display characters.
 */
namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal class DPSGMConstants
    {
        public const int MAXTAG = 150;
        public const int MAXLINELENGTH = 80;
        public const int MINLINELENGTH = 10;
        public const int AVGLINELENGTH = 20;
        /// <summary>
        /// State codes returned by the parser's ReadNext; PARSBEGIN is used only as the loops'
        /// starting value.
        /// </summary>
        public const int PARSBEGIN = 0;
        public const int PARSEND = 1;
        public const int PARSCHAR = 2;
        public const int PARSTAG = 3;
        public const int PARSSKIP = 4;
        public const int CHARSFORWARD = 12;
        /// <summary>
        /// Divisor that turns lm, rm and dlm tag values into columns.
        /// </summary>
        public const int BLANKWIDTH = 144;
        public const char CENTER = 'c';
        public const char LEFT = 'l';
        public const char RIGHT = 'r';
        public const char JUST = 'f';
        public const string ATTR = "attr";
        /// <summary>
        /// Delimiters that GetTotalWords splits on.
        /// </summary>
        public const string TOKENLETTERS = " \t\n\r";

        /// <summary>
        /// Codes 0 and 19 become a space, and each listed code from 128 to 159 becomes the
        /// character written beside it. Codes not listed, such as 129, 141, 143, 144 and 157, pass
        /// through unchanged.
        /// </summary>
        public static char GetCharValue(char c)
        {
            if (c == 0 || c == 19) { c = ' '; }
            if (c == 128) { c = '€'; }
            if (c == 130) { c = '‚'; }
            if (c == 131) { c = 'ƒ'; }
            if (c == 132) { c = '„'; }
            if (c == 133) { c = '…'; }
            if (c == 134) { c = '†'; }
            if (c == 135) { c = '‡'; }
            if (c == 136) { c = 'ˆ'; }
            if (c == 137) { c = '‰'; }
            if (c == 138) { c = 'Š'; }
            if (c == 139) { c = '‹'; }
            if (c == 140) { c = 'Œ'; }
            if (c == 142) { c = 'Ž'; }
            if (c == 145) { c = '‘'; }
            if (c == 146) { c = '’'; }
            if (c == 147) { c = '“'; }
            if (c == 148) { c = '”'; }
            if (c == 149) { c = '•'; }
            if (c == 150) { c = '–'; }
            if (c == 151) { c = '—'; }
            if (c == 152) { c = '˜'; }
            if (c == 153) { c = '™'; }
            if (c == 154) { c = 'š'; }
            if (c == 155) { c = '›'; }
            if (c == 156) { c = 'œ'; }
            if (c == 158) { c = 'ž'; }
            if (c == 159) { c = 'Ÿ'; }
            return c;

        }
    } // end of class DPSGMConstants
}
