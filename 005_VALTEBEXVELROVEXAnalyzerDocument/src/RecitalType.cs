/*
 * Recital kinds with explicit values; NONE (0) is the default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum RecitalType
    {
        NONE = 0,
        RECITALS = 1,
        RESOLUTIONS = 2,
        ORDERS = 3
    }

}
