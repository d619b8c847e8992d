using System;
using System.Runtime.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents general analysis errors.
  /// </summary>
  [Serializable]
  public class GeneralAnalyzerException : AnalyzerException
  {

    /// <summary>
    /// Initializes a new instance of the GeneralAnalyzerException with a detailed message, and sets the corresponding status code to the 
    /// UnspecifiedError status code. 
    /// </summary>
    /// <param name="msg">The message that describes the error.</param>
    public GeneralAnalyzerException( string msg ) :
      base( "General Analyzer Failure: " + msg, AnalyzerStatus.UnspecifiedError )
    { }

    /// <summary>
    /// Initializes a new instance of the GeneralAnalyzerException, with a detailed message, and the given status code.
    /// </summary>
    /// <param name="msg">The message that describes the error.</param>
    /// <param name="status">The status code corresponding to the error.</param>
    public GeneralAnalyzerException( string msg, AnalyzerStatus status ) :
      base( "General Analyzer Failure: " + msg, status )
    { }

    /// <summary>
    /// Initializes a new instance of the GeneralAnalyzerException class with a specified error message, status code, and a reference 
    /// to the inner exception that is the cause of this exception.  
    /// </summary>
    /// <param name="msg">The error message that explains the reason for the exception.</param>
    /// <param name="status">The status code that corresponds to the exception.</param>
    /// <param name="ex">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
    /// the current exception is raised in a catch block that handles the inner exception. </param>
    public GeneralAnalyzerException( string msg, AnalyzerStatus status, Exception ex ) :
      base( msg, status, ex )
    { }

    /// <summary>
    /// Deserialization constructor, chained to AnalyzerException's so the serializable pattern
    /// holds. The one- and two-argument constructors prefix "General Analyzer Failure: " to the
    /// message. The one-argument form always reports UnspecifiedError, so choose the two-argument
    /// overload to carry a specific status.
    /// </summary>
    protected GeneralAnalyzerException( SerializationInfo info, StreamingContext context ) :
      base( info, context )
    { }
  }
}
