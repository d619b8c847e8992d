using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// None is the default value; Unknown is a separate member and is not the same as None.
    /// </summary>
    public enum SectionNumberStyle
    {
        None, Unknown, ArabicCardinal, ArabicOrdinal, TextCardinal, TextOrdinal,
        Alpha, DoubleAlpha, Roman, DigitAlpha, AlphaDigit, AlphaW, AlphaX, AlphaY, General,
        Page, Paragraph, Pra, Para, Subpara
    }
}
