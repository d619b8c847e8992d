/*
 * Contract for any type that offers a single parameterless Proof step returning nothing.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public interface IProof
    {
        void Proof();
    }
}
