/*
 * Justification options; default(JustificationType) is Left (0), not Unknown (5).
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
        public enum JustificationType { Left, Center, Right, All, Self, Unknown }

}
