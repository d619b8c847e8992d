/*
 * Names the stages of one analysis run, numbered from Start as 0 to Complete as 23, and carried by
 * ProcessStageEventArgs. The second block adds only aliases of these values.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Defines the stages of analysis.
  /// </summary>
  public enum ProcessingStage
  {
    /// <summary>
    /// Values are implicit and sequential, so inserting a member shifts every later value; the
    /// STAGE_nn aliases match their targets' numbers, e.g. FindingGDR is 10.
    /// </summary>
    Start,
    Initializing,
    PreProcessing,
    Parsing,
    CreateExternalHierarchy,
    CreateInternalHierarchy,
    IdentifyDefinedTerms,
    IdentifyBuiltTerms,
    IdentifyDocumentAttributes,
    CleanCoverPages,
    FindingGDR,
    FindFlagIncompletion,
    MakingLabels,
    FindFixSectionReferences,
    ResolveSectionReferences,
    ResolveDefinedTermReferences,
    GenerateErrorFlags,
    MasterPhraseProcessing,
    InsertBookmarks,
    Miscellaneous,
    CheckForConformingPhrases,
    ResolveExternalDocumentReferences,
    SaveResults,
    Complete,
    // Other names the callers use for the stages above.
    STRUCT_EXTRN_HIER = CreateExternalHierarchy,
    STRUCT_INTRNL_HIER = CreateInternalHierarchy,
    PROCESS_MAIN_ELS = IdentifyDefinedTerms,
    FIND_BTS = IdentifyBuiltTerms,
    DISCERN_II_CAPS = IdentifyDocumentAttributes,
    ANALYSIS_BUILD_REF_LIST = CleanCoverPages,
    STAGE_10 = FindingGDR,
    STAGE_11 = FindFlagIncompletion,
    STAGE_12 = MakingLabels,
    STAGE_13 = FindFixSectionReferences,
    STAGE_15 = ResolveDefinedTermReferences,
    STAGE_16 = GenerateErrorFlags,
    STAGE_17 = MasterPhraseProcessing,
    STAGE_18 = InsertBookmarks,
    BOOKMARK_DOC_RELATED = InsertBookmarks,
    STAGE_21 = ResolveExternalDocumentReferences,
    CleanSgmFile = PreProcessing,
    ParseSgmFile = Parsing,
    StartWritePhaseTransition = SaveResults,
    Writing = SaveResults,
    ExecStageWriter = SaveResults,
    CreatingCriticalItems = SaveResults,
    Finishing = SaveResults,
    End = Complete
  }
}
