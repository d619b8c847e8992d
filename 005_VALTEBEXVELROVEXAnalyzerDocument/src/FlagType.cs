/*
 * Flag kinds with explicit values; default(FlagType) is NONE (0).
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum FlagType
    {
        NONE = 0,
        USER = 1,
        ERROR = 2,
    }
}
