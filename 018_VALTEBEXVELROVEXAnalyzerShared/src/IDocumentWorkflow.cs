namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents a common workflow for analyzing documents.
  /// </summary>
  public interface IDocumentWorkflow
  {
    #region Properties

    /// <summary>
    /// Gets the path of the input document file.
    /// </summary>
    string InputFile { get; }

    /// <summary>
    /// Gets the path of the output document file.
    /// </summary>
    string OutputFile { get; }

    /// <summary>
    /// Gets the path of the bookmark file.
    /// </summary>
    string BookmarkFile { get; }

    /// <summary>
    /// Read-only here, although IAnalyzer.OriginalDocumentFile has a setter. The workflow only
    /// exposes the value.
    /// </summary>
    string OriginalDocumentFile { get; }

    /// <summary>
    /// Gets the document that is being analyzed.
    /// </summary>
    IDocument Document { get; }

    /// <summary>
    /// Gets the document parser.
    /// </summary>
    IParser Parser { get; }

    /// <summary>
    /// Gets the analysis file writer.
    /// </summary>
    IAnalysisFileWriter Writer { get; }

    /// <summary>
    /// Performs the specified event.
    /// </summary>
    /// <param name="args">The event data.</param>
    void SendEvent( ProcessStageEventArgs args );

    int CrossDocumentIndex { get; set; }
    /// <summary>
    /// AnalysisDataFormat starts at 1, so an unassigned backing field would hold 0, which is no
    /// named member.
    /// </summary>
    AnalysisDataFormat DataFormat { get; set; }

    /// <summary>
    /// AnalyzerException implements ILPAgreementStatusDetails, so a caught exception can be stored
    /// here directly.
    /// </summary>
    ILPAgreementStatusDetails LPAgreementStatusDetails { get; set; }
    #endregion

    #region Methods

    /// <summary>
    /// Initializes the workflow.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Parses the input document.
    /// </summary>
    void Parse();

    /// <summary>
    /// Analyzes the parsed document.
    /// </summary>
    void Analyze();

    /// <summary>
    /// Declared beside Analyze with no required order between them stated in this interface.
    /// </summary>
    void Proof();

    /// <summary>
    /// Writes the analysis results.
    /// </summary>
    void WriteResults();

    /// <summary>
    /// Returns void, unlike IAnalyzer.Terminate.
    /// </summary>
    void Terminate();

    #endregion

  }
}
