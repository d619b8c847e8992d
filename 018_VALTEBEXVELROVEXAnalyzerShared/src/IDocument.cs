namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents a document under analysis, as handed between the workflow and the writers.
  /// </summary>
  public interface IDocument
  {
  }
}
