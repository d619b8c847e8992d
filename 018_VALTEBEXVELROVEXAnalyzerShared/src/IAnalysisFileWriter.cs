namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents the analysis file writer.
  /// </summary>
  public interface IAnalysisFileWriter
  {
    #region Methods

    /// <summary>
    /// The document is passed on each call rather than held by the writer.
    /// </summary>
    void WriteResults( IDocument document, string resultsFile );

    #endregion
  }
}
