using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SubInstrumentType
    {
        TITLE_ZONE, INTRODUCTION, RECITALS, ARTICLES, FINANCIAL_STATEMENTS,
        UNKNOWN, BODY_DOCUMENT, SUB_DOCUMENT, NONE = UNKNOWN
    }

}
