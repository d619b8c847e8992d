using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SubInstrumentType
    {
        TITLE_ZONE, INTRODUCTION, RECITALS, ARTICLES, FINANCIAL_STATEMENTS
    }

}
