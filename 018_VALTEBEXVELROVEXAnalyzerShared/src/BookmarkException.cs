using System;
using System.Runtime.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents exceptions that are thrown during the bookmarking process.
  /// </summary>
  [Serializable]
  public class BookmarkException : AnalyzerException
  {
    /// <summary>
    /// Initializes a new instance of the BookmarkException with a detailed message, and sets the corresponding status code to the 
    /// UnspecifiedError status code. 
    /// </summary>
    /// <param name="msg">The message that describes the error.</param>
    public BookmarkException( string msg ) :
      base( "Bookmarking failure: " + msg, AnalyzerStatus.UnspecifiedError )
    { }

    /// <summary>
    /// Initializes a new instance of the BookmarkException, with a detailed message, and the given status code.
    /// </summary>
    /// <param name="msg">The message that describes the error.</param>
    /// <param name="status">The status code corresponding to the error.</param>
    public BookmarkException( string msg, AnalyzerStatus status ) :
      base( "Bookmarking failure: " + msg, status )
    { }

    /// <summary>
    /// Initializes a new instance of the BookmarkException class with a specified error message, status code, and a reference 
    /// to the inner exception that is the cause of this exception.  
    /// </summary>
    /// <param name="msg">The error message that explains the reason for the exception.</param>
    /// <param name="status">The status code that corresponds to the exception.</param>
    /// <param name="ex">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
    /// the current exception is raised in a catch block that handles the inner exception. </param>
    public BookmarkException( string msg, AnalyzerStatus status, Exception ex ) :
      base( msg, status, ex )
    { }

    /// <summary>
    /// Deserialization constructor, needed because the class is [Serializable]. The one- and
    /// two-argument constructors prefix "Bookmarking failure: " to the message. The one-argument
    /// form always reports UnspecifiedError, so pass a status when a more specific code applies.
    /// </summary>
    protected BookmarkException( SerializationInfo info, StreamingContext context ) :
      base( info, context )
    { }
  }
}
