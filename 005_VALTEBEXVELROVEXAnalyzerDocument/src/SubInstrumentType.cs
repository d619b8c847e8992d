/*
 * Sub-instrument kinds numbered implicitly from TITLE_ZONE (0), followed by alias names.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SubInstrumentType
    {
        TITLE_ZONE, INTRODUCTION, RECITALS, ARTICLES, FINANCIAL_STATEMENTS,
        UNKNOWN, BODY_DOCUMENT, SUB_DOCUMENT,
        Annex, Appendix, Exhibit, Schedule, ExhibitHeader, BehindTheCoverPage, Definitions, KeyTerms, Item, Paragraph, Subinstrument, TableOfContents, ParameterSlug, Heading,
        /// <summary>
        /// NONE aliases UNKNOWN (5), so the default value is TITLE_ZONE (0), not NONE.
        /// </summary>
        NONE = UNKNOWN,
        GeneralProvisions = TITLE_ZONE, ProvisionsOfAgreement = INTRODUCTION, Provisions = RECITALS, Articles = ARTICLES, Recital = RECITALS
    }

}
