/*
 * Section-number styles numbered implicitly from None (0), followed by alias names for some of
 * them.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SectionNumberStyle
    {
        None, Unknown, ArabicCardinal, ArabicOrdinal, TextCardinal, TextOrdinal,
        Alpha, DoubleAlpha, Roman, DigitAlpha, AlphaDigit, AlphaW, AlphaX, AlphaY, General,
        Page, Paragraph, Pra, Para, Subpara,
        AlphaNoComparator, OnlyValue, MeasuringUnit, BIGROUP, UPPERCASEALPHA, UPPERCASEROMAN,
        /// <summary>
        /// AlphaLowerCase and AlphaUpperCase both equal Alpha, so they do not tell case apart,
        /// whereas UPPERCASEALPHA and UPPERCASEROMAN are separate members.
        /// </summary>
        AlphaLowerCase = Alpha, AlphaUpperCase = Alpha, LOWERCASEALPHA = Alpha, lower_alpha = Alpha, SingleAlpha = Alpha, LOWERCASEROMAN = Roman, lower_roman = Roman, RomanNumerals = Roman, CardinalNumber = ArabicCardinal, Number = ArabicCardinal, OrdinalNumber = ArabicOrdinal
    }
}
