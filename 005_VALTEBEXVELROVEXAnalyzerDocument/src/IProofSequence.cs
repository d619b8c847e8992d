/*
 * Contract for a multi-step analysis over a Document, exposing that document and three
 * CrossReferenceList collections alongside a set of steps. Every step takes no arguments and
 * returns nothing, so each can only read and change state held by the implementing object, such as
 * the document and these lists. The interface itself fixes no call order among the steps.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public interface IProofSequence
    {
        Document Document { get; }
        CrossReferenceList CrossReferences { get; }
        CrossReferenceList ProvisionReferences { get; }
        CrossReferenceList AttachReferences { get; }
        void FindGeneralDefinitionReferences();
        void FlagIncompletions();
        void CreateLabels();
        void AddProvisionCrossDocLawReferences();
        void AddAttachmentReferences();
        void AddAttachTemplateReferences();
        void UpdateCrossReferences();
        void LinkSectionReferencesToSections();
        void LinkDefinedTermsToDefinitions();
        void RemoveExcusedOrphans();
        void FlagDuplicateOrphans();
        void MakeErrorFlags();
        void MatchClauses();
        void ClearLists();
        void AnalyzePhrases();
        void SortErrorFlags();
        void InsertBookmarks();
        void CollectExternalReferences();
    }
}
