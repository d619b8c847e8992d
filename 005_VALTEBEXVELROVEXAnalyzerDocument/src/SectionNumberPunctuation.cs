/*
 * Punctuation kinds around a section number, 24 distinct values from None (0) to DoubleDblQuote
 * (23), followed by alias names.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SectionNumberPunctuation
    {
        None, LeftParen, RightParen, DoubleParen, LeftBracket, RightBracket,
        DoubleBracket, LeftDot, RightDot, LeftDash, RightDash, RightColon,
        LeftSlash, RightSlash, LeftBackslash, RightBackslash, LeftQuote, RightQuote,
        LeftDblQuote, RightDblQuote, LeftComma, RightComma,
        DoubleQuote, DoubleDblQuote,
        /// <summary>
        /// None, NONE, NoPunctuation and Nonpunctuated are all 0, the default.
        /// </summary>
        NONE = None, NoPunctuation = None,
        /// <summary>
        /// Aliases equal their targets exactly: Dotted and Period are RightDot (8), Paren is
        /// RightParen (2) but Parens is DoubleParen (3), so a switch may name only one of each
        /// equal group.
        /// </summary>
        Nonpunctuated = None, Dotted = RightDot, Period = RightDot, HyphenPunctuated = RightDash, Hyphen = RightDash, HyphenPrefixed = LeftDash, SlashPunctuated = RightSlash, SlashPrefixed = LeftSlash, BackslashPunctuated = RightBackslash, BackslashPrefixed = LeftBackslash, DoubleQuotePunctuated = RightDblQuote, DoubleQuotePrefixed = LeftDblQuote, SingleQuotePunctuated = RightQuote, SingleQuotePrefixed = LeftQuote, ColonPunctuated = RightColon, ParensPunctuated = DoubleParen, Parens = DoubleParen, Paren = RightParen, ClosingParenPunctuated = RightParen, ClosingBracketPunctuated = RightBracket, Brackets = DoubleBracket
    }
}
