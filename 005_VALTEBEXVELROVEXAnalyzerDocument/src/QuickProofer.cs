/*
 * Logs its creation and overrides six AbstractProofer steps with empty bodies, so calling any of
 * them skips definition references, incompletion, error-flag and orphan flagging, phrase analysis
 * and sorting.
 */
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class QuickProofer : AbstractProofer
    {
        public QuickProofer(Document document) : base(document) 
        { 
            Logger.Logger.Debug("Creating QuickProofer");
        }

        public override void FindGeneralDefinitionReferences() { }
        public override void FlagIncompletions() { }
        public override void MakeErrorFlags() { }
        public override void FlagDuplicateOrphans() { }
        public override void AnalyzePhrases() { }
        public override void SortErrorFlags() { }
    }
}
