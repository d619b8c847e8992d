/*
 * Location kinds numbered implicitly from NULL (0) upward, followed by many alias names that reuse
 * earlier values rather than adding new ones.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum LocationType
    {
        /// <summary>
        /// NULL is 0 and therefore the default; None, noLocation and Undefined all alias it.
        /// Inserting a member anywhere above the last one shifts every later implicit value by one.
        /// </summary>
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
        /// <summary>
        /// These continue the count after USELESS_DUPE_PARENTHETICAL (42), so UserMasterPhrase is
        /// 43 and StorselMarker is 60.
        /// </summary>
        UserMasterPhrase, Table, Title, TitleInTOC, TitleLocationEnd, TemplateName, CustomSearchWord, WordRange, InCcbCode, In, As, LOCATION_PPWW, biud, SubTitle, Temporary, ParentheticalTitle, sentence, StorselMarker,
        /// <summary>
        /// Because several names share one value, Enum.ToString or Enum.GetName on such a value may
        /// return any of its names.
        /// </summary>
        None = NULL, UNKNOWN = UNKNOWN_ELEMENT,
        /// <summary>
        /// Each alias is an exact equal of its target, so x == CrossReference is true for
        /// DEFINED_TERM, and a switch may have only one case label per value. Some unlike names
        /// meet here: Start and GoverningLawDate are INSTR_ATTRIBUTE (35), JargonPhrase is
        /// DEFINITION (3) rather than JARGON (36), and TitleLocationStart is PROVISION (10) while
        /// TitleLocationEnd is its own member (47).
        /// </summary>
        noLocation = NULL, Undefined = NULL, Start = INSTR_ATTRIBUTE, GoverningLawDate = INSTR_ATTRIBUTE, ContentByDate = DATE, paren = PARENTHESIS, CaseReference = CASE_REF, SectionReferenced = PROVISION_REF, SectionReferenceReferenced = REFERENCE_SECTION, CrossReference = DEFINED_TERM, LawReferenced = LAW_REF, ReferencedAgreement = CROSSDOC_REF, IncludeTemplateReferenced = CE_INCLUDE_TEMPLATE, AttachedTemplate = CE_ATTACH_TEMPLATE, OpenIssue = INCOMPLETION, InstrumentAttribute = INSTR_ATTRIBUTE, SectionNumber = NUMBER, MP = MASTER_PHRASE, Phrase = MASTER_PHRASE, FP = CONFORMING_PHRASE, DefinedTermStart = DEFINITION, DefinedTermReference = DEFINED_TERM, DefinedTermSectionReference = DEFINED_TERM, Instance = DEFINED_TERM, JargonPhrase = DEFINITION, EmbeddedParagraph = PROVISION, PotentialProvisionNumeration = NUMBER, highMagnitudeNumber = NUMBER, Date = DATE, DefinedTerm = DEFINED_TERM, Definition = DEFINITION, MasterPhrase = MASTER_PHRASE, NonconformingPhrase = NON_CONFORMING_PHRASE, Provision = PROVISION, TitleLocationStart = PROVISION, SubInstrument = SUBINSTRUMENT, BuiltTerm = BUILT_TERM, bookmarkerror = BOOKMARK_ERROR, ce_attach_template = CE_ATTACH_TEMPLATE, ce_include_template = CE_INCLUDE_TEMPLATE, ce_variable = CE_VARIABLE, content_control = CONTENT_CONTROL, quote = QUOTES, word_bookmark = WORD_BOOKMARK
    }

}
