/*
 * Overrides nothing, so every proofing step runs as the base class defines it.
 */
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class CompleteProofer : AbstractProofer
    {
        public CompleteProofer(Document document) : base(document)
        {
            Logger.Logger.Debug(@"Creating CompleteProofer");
        }
    }
}
