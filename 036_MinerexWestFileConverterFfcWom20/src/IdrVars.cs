/*
 * Declares three internal code enums: character attributes and symbol fonts, numbering formats,
 * and table element levels.
 */
namespace Minerex.West.FileConverter.FfcWom2003
{
    internal enum EChAttr
    {
        /// <summary>
        /// Members take implicit values counting up from 0, so inserting or reordering one shifts
        /// every later value.
        /// </summary>
        eBold,
        eItalic,
        eUnder,
        eUnderThick,
        eWP_TypographicSymbols,
        eSymbol,
        eMarlett,
        eMSOutlook,
        eMTExtra,
        eWingdings2,
        eWingdings,
        eWebdings,
        eWPIconicSymbolsA,
        eWPIconicSymbolsB,
        eBookshelfSymbol1,
        eBookshelfSymbol2,
        eBookshelfSymbol3,
        eBookshelfSymbol4,
        eBookshelfSymbol5,
        eCommonBullets,
        ePxDocExp,
        eWPCyrillicA,
        eWPCyrillicB,
        eWPGreek,
        eWPHebrew,
        eWPMathA,
        eWPMathB,
        eWPMathExtendedA,
        eWPMathExtendedB,
        eWPMultinationalA,
        eWPMultinationalB,
        /// <summary>
        /// As the last member, NO_VALUES is 31, the count of members before it.
        /// </summary>
        NO_VALUES
    }

    internal enum ENfc
    {
        eArabic = 0x0,
        eRomanUpper = 0x1,
        eRomanLower = 0x2,
        eLetterUpper = 0x3,
        eLetterLower = 0x4,
        /// <summary>
        /// NO_CODES is 5, the count of formats 0 to 4.
        /// </summary>
        NO_CODES = 0x5
    }

    internal enum ETableElemType
    {
        eDoc = 0x0,
        eTable = 0x1,
        eRow = 0x2,
        eCell = 0x3
    }
}
