namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Specifies the mode of analysis.
  /// </summary>
  public enum AnalyzerMode
  {
    /// <summary>
    /// The analyze mode performs a full analysis of the input document.
    /// </summary>
    KMT = 1,

    /// <summary>
    /// The proofing mode preforms a full proofing of the input document.
    /// </summary>
    DealProof,
    /// <summary>
    /// KMT is pinned to 1 and the rest count up from it: DealProof 2, GSI 3, CrossReference 4,
    /// CriticalItems 5, ParserDiagnostics 6. default(AnalyzerMode) is 0, which matches no member.
    /// </summary>
    GSI,
    CrossReference,
    CriticalItems,
    ParserDiagnostics,
    // Other names the callers use for the modes above.
    DEAL_PROOF = DealProof,
    Dealproof = DealProof,
    KMTOutput = KMT,
    GSIOutput = GSI,
    XReference = CrossReference,
    CrossReferenceOutput = CrossReference,
    Criticalitems = CriticalItems,
    Parserdiagnostics = ParserDiagnostics,
    // The parser collects the <r> run numbers of the critical items in these modes.
    Pdf2Xml = CriticalItems,
    PdfStyle2 = CriticalItems,
    // 005's Proofer proofs this mode completely (QuickProofer under EnhancedOutline), as DealProofWorkFlow's writers need.
    MODIFY = DealProof,
    // Modes the code tests for that no caller of the analyzer sets.
    File = 7,
    BatchMode,
    CALS,
    COMPARISON,
    Compare,
    ComparisonAnalysis,
    Content,
    CoverPage,
    DOC_VIEW,
    DataCorrection,
    DataCorrectionSim,
    Debug,
    Diff,
    DocPlanning,
    Document,
    ENHANCED_OUTLINE,
    Exotic,
    ExtractProvisionsFromDranExportToXmlFileMode,
    FULLTEXT,
    GET_TAGS,
    ISS,
    ISS_REVIEW,
    LIGHT,
    Legacy,
    Legislation,
    MsWord,
    MultipleDocumentAnalysis,
    OfficialGovernmentDoc,
    OneLineEachParagraphMode,
    Online,
    PART1_P2_PART_II,
    Part2_ADKG_Nonverified,
    PartiesOnly,
    REPROCESS_IN_WORD,
    Risk,
    StandardMode,
    StatuteAnalyzer,
    TRGRTEST,
    TrimNH,
    Writers
  }

  /// <summary>
  /// Specifies the type of document.
  /// </summary>
  public enum DocumentType
  {
    /// <summary>
    /// A legal agreement.
    /// </summary>
    Contract,

    /// <summary>
    /// A financial report.
    /// </summary>
    RegularReport,
    REGULAR = RegularReport,
    Risk = 2,
    PurchaseAgreement,
    XFDJGD
  }

  /// <summary>
  /// Specifies the document type output by the analyzer.  Generally, this is the same as the input type, except in the case of
  /// documents in PDF format, which are converted to Microsoft Word format.
  /// </summary>
  public enum EWordProcessor
  {
    /// <summary>
    /// No explicit values, so eMsWord2003 is 0 and therefore the default, and eOther is 13.
    /// </summary>
    eMsWord2003,
    eMsWord2007,
    eWordPerfect,
    eEdgar,
    eEdgarHtml,
    eWestlaw,
    eHtml,
    eRtf,
    eAscii,
    ePDF,
    eXML,
    eDPHtml,
    eHtml3,
    eOther,
    Auto,
    EWord97 = eMsWord2003,
    WORD_DOC = eMsWord2003,
    WORD_DOCX = eMsWord2007,
    WORD_PERFECT = eWordPerfect,
    HTML = eHtml,
    WordPDF = ePDF
  }

  /// <summary>
  /// Specifies the format of the results file.
  /// </summary>
  public enum AnalysisDataFormat
  {
    /// <summary>
    /// XML is 1 and JSON 2. Zero is not a member.
    /// </summary>
    XML = 1,
    JSON,
    Xml = XML,
    Json = JSON
  }

  /// <summary>
  /// Specifies the depth of analysis.
  /// </summary>
  public enum AnalysisDepth
  {
    /// <summary>
    /// Complete is 1 and Outline 2. Zero is not a member.
    /// </summary>
    Complete = 1,
    Outline,
    Clause
  }
}
