/*
 * Turns ten proofing steps into no-ops, which also skips their stage events and debug logs;
 * inherited steps such as defined-term linking, clause matching and external references still run
 * as the base defines them.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class CrossReferenceProofer : AbstractProofer
    {
        public CrossReferenceProofer(Document document) : base(document)
        {
            Logger.Logger.Debug(@"Creating CrossReference Proofer");
        }

        public override void FindGeneralDefinitionReferences() { }
        public override void FlagIncompletions() { }

        public override void AddProvisionCrossDocLawReferences() { }
        public override void AddAttachmentReferences() { }

        public override void MakeErrorFlags() { }
        public override void FlagDuplicateOrphans() { }

        public override void AnalyzePhrases() { }
        public override void SortErrorFlags() { }

        public override void RemoveExcusedOrphans() { }

        /// <summary>
        /// Empty, so the base CrossReferences list is not filled from the other reference lists
        /// before section linking.
        /// </summary>
        public override void UpdateCrossReferences() { }
    }
}
