namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Defines the stages of analysis.
  /// </summary>
  public enum ProcessingStage
  {
    /// <summary>
    /// Numbered from 0 in declaration order, from Start at 0 to Complete at 23. A numeric
    /// comparison of stages reflects only the order in which they are declared.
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
    Complete
  }
}
