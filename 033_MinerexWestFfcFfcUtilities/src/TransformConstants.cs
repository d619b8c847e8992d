/*
 * Plain enumerations with no logic. Values are numbered from zero in declaration order, and
 * ESgmUnitType.PlainChar equals eChar, so the two cannot be told apart.
 */
namespace Minerex.West.Ffc.FfcUtilities
{
    public enum OutputFormatType
    {
        eLegacySGML,
        eSGMLv2,
        SGML,
        SgmlFile,
        GdfCompliance,
        GenericTagged,
        XML
    }

    public enum ENfc
    {
        eArabic,
        eRomanUpper,
        eRomanLower,
        eLetterUpper,
        eLetterLower,
        eLetterUpperCompactHtml,
        eLetterLowerCompactHtml,
        eBulletDisk,
        eBulletCircle,
        eBulletSquare,
        eNone
    }

    public enum ETextTransform
    {
        eNone,
        eCapitalize,
        eUppercase,
        eLowercase
    }

    public enum ESgmUnitType
    {
        eChar,
        eTag,
        PlainChar = eChar
    }
}
