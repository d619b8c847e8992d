/*
 * Status values numbered implicitly from BEFORE (0) to INSIDE_FINANCIALS (9), with BEFORE as the
 * default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum RecitalsSectionStatus {
        BEFORE, AT_START_OF, INSIDE, IN_MIDDLE_OF,
        AT_END_OF, AFTER, AFTER_INTRO, INTRO_FOUND, AFTER_LAST_ITEM,
        INSIDE_FINANCIALS
    }
}
