using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Kinds of located items; NULL is first, so a default-valued field reads as NULL.
    /// </summary>
    public enum LocationType
    {
        NULL,
        CONTENT_CONTROL,
        DEFINED_TERM,
        DEFINITION,
        DATE,
        REFERENCE_SECTION,
        CUSTOM_FLAGS,
        PUNCTUATION_FLAG,
        MASTER_PHRASE,
        CONFORMING_PHRASE,
        PROVISION,
        SIGNATURE,
        PARENTHESIS,
        QUOTES,
        CAPS,
        UNKNOWN_ELEMENT,
        CE_ATTACH_TEMPLATE,
        MONETARY_VALUE,
        INSTRUMENT,
        SUBINSTRUMENT,
        /// <summary>
        /// Shares its name with the FlagIncompletions step and the INCOMPLETION special phrase
        /// term.
        /// </summary>
        INCOMPLETION,
        PROVISION_REF,
        ATTACHMENT_REF,
        CROSSDOC_REF,
        LABEL,
        CE_INCLUDE_TEMPLATE,
        NON_CONFORMING_PHRASE,
        LAW_REF,
        CE_VARIABLE,
        BOOKMARK_ERROR,
        NUM_TEXT_ERR,
        CITATION,
        TEXTUAL_SECTION_REF,
        BUILT_TERM,
        CASE_REF,
        INSTR_ATTRIBUTE,
        JARGON,
        WORD_BOOKMARK,
        NUMBER,
        PRODUCT_NAME,
        DOCUMENT,
        ATTACHMENT,
        USELESS_DUPE_PARENTHETICAL,
        None = NULL, UNKNOWN = UNKNOWN_ELEMENT
    }

}
