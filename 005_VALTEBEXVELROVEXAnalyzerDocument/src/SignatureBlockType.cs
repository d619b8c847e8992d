/*
 * Four block kinds, A to D, valued 0 to 3; A is the default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SignatureBlockType { A, B, C, D }
}
