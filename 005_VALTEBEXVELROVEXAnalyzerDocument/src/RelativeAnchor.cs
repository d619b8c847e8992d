/*
 * Anchor choices numbered 0 to 3; None is the default value.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum RelativeAnchor { None, First, Current, Last }
}
