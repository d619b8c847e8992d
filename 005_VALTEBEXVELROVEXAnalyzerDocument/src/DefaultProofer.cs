/*
 * Makes the same ten proofing steps no-ops as the cross-reference proofer; the inherited label,
 * template, linking, clause, list-clearing, bookmark and external-reference steps still run as the
 * base defines them.
 */
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class DefaultProofer : AbstractProofer
    {
        public DefaultProofer(Document document) : base(document)
        {
            Logger.Logger.Debug(@"Creating DefaultProofer");
        }

        public override void FindGeneralDefinitionReferences() { }
        public override void FlagIncompletions() { }

        public override void MakeErrorFlags() { }
        public override void FlagDuplicateOrphans() { }

        public override void AnalyzePhrases() { }
        public override void SortErrorFlags() { }

        public override void AddAttachmentReferences() {}
        /// <summary>
        /// Empty, so ProvisionReferences stays the empty list the base constructor created.
        /// </summary>
        public override void AddProvisionCrossDocLawReferences() { }
        public override void RemoveExcusedOrphans() { }
        public override void UpdateCrossReferences() { }
    }
}
