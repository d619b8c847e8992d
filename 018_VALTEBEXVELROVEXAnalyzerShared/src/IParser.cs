namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents the document parser.
  /// </summary>
  public interface IParser
  {
    /// <summary>
    /// Gets or sets the path of the input file.
    /// </summary>
    string InputFile { get; set; }

    /// <summary>
    /// Parses the input file.
    /// </summary>
    void Parse();

    /// <summary>
    /// Generates an XML representation of the Document object.   
    /// </summary>
    /// <returns>XML representaiton of document object.</returns>
    string ToXml();
  }
}
