using System;
using System.Runtime.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents exceptions that are thrown during the analysis of an agreement.
  /// </summary>
  [Serializable]
  public class InvalidDocumentException : AnalyzerException
  {
    #region Fields

    /// <summary>
    /// Assigned once in each public constructor. File exposes no setter, so it cannot change
    /// afterwards.
    /// </summary>
    private string m_documentFile;
    #endregion

    #region Properties

    /// <summary>
    /// Gets the full path of the document that was in error.
    /// </summary>
    public string File
    {
      // Returns the path exactly as it was given to the constructor. Nothing here checks that it
      // exists or is absolute, and it may be null.
      get { return m_documentFile; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the InvalidDocumentException with a document file, with a detailed message and the appropriate status code.  The 
    /// message details that the file is an invalid document, and the status code is set to the InvalidFile status code.
    /// </summary>
    /// <param name="documentFile">The document file that was in error.</param>
    public InvalidDocumentException( string documentFile ) :
      base( "Invalid document" + documentFile, AnalyzerStatus.InvalidFile )
    {
      m_documentFile = documentFile;
    }

    /// <summary>
    /// Initializes a new instance of the InvalidDocumentException class with a document file, error message, and status code.
    /// </summary>
    /// <param name="documentFile">The document file that was in error.</param>
    /// <param name="msg">The error message that explains the reason for the exception.</param>
    public InvalidDocumentException( string documentFile, string msg ) :
      base( msg, AnalyzerStatus.InvalidFile )
    {
      // Every public constructor reports InvalidFile as StatusCode, whatever the message says.
      // Callers that switch on StatusCode cannot tell these cases apart.
      m_documentFile = documentFile;
    }

    /// <summary>
    /// Initializes a new instance of the InvalidDocumentException class with a specified document file, error message, 
    /// and a reference to the inner exception that is the cause of this exception.  The status code is set to the InvalidFile status
    /// code.
    /// </summary>
    /// <param name="documentFile">The document file that was in error.</param>
    /// <param name="msg">The error message that explains the reason for the exception.</param>
    /// <param name="ex">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
    /// the current exception is raised in a catch block that handles the inner exception. </param>
    public InvalidDocumentException( string documentFile, string msg, Exception ex ) :
      base( msg, AnalyzerStatus.InvalidFile, ex )
    {
      // The inner exception is kept as InnerException by the base constructor.
      m_documentFile = documentFile;
    }

    /// <summary>
    /// Deserialization constructor required by the [Serializable] pattern.
    /// </summary>
    protected InvalidDocumentException( SerializationInfo info, StreamingContext context ) :
      base( info, context )
    { }
    #endregion
  }
}
