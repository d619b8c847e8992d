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
    ParserDiagnostics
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
    RegularReport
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
    eOther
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
    JSON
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
    Outline
  }
}
