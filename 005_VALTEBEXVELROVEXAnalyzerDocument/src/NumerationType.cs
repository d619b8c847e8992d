/*
 * Numeration kinds; None is 0 and the default, and STATUTORY is an alias of Yes (2).
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum NumerationType
    {
        None,
        Special,
        Yes,
        Auto,
        STATUTORY = Yes
    }
}
