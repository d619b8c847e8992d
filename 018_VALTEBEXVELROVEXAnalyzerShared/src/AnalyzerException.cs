using System;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents errors that occur during analysis.
  /// </summary>
  [Serializable]
  public class AnalyzerException : Exception, ILPAgreementStatusDetails
  {
    /// <summary>
    /// Each constructor stores the message here and hands the same text to the base Exception, so
    /// Message and AgreementStatusMessage start out equal. Only the setter can make them differ.
    /// </summary>
    public string m_message;
    /// <summary>
    /// Defaults to Success. An instance built by the parameterless or the agreement-status
    /// constructor therefore reports Success unless StatusCode is assigned afterwards.
    /// </summary>
    protected AnalyzerStatus m_status = AnalyzerStatus.Success;
    /// <summary>
    /// Only the agreement-status constructor and the setter assign this. Every other constructor
    /// leaves the type's default value.
    /// </summary>
    protected LPAgreementStatus m_Agreements;

    /// <summary>
    /// Gets or sets the agreement status message.
    /// </summary>
    public string AgreementStatusMessage
    {
      get { return m_message; }
      set { m_message = value; }
    }
    public LPAgreementStatus AgreementStatus
    {
      get { return m_Agreements; }
      set { m_Agreements = value; }
    }
    public AnalyzerStatus StatusCode
    {
      get { return m_status; }
      set { m_status = value; }
    }

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the AnalyzerException class.
    /// </summary>
    public AnalyzerException()
    {
      m_message = "";
    }

    /// <summary>
    /// Protected, so a status code can only be set at construction through a subclass.
    /// </summary>
    protected AnalyzerException( string message, AnalyzerStatus status ) :
      base( message )
    {
      m_status = status;
      m_message = message;
    }

    /// <summary>
    /// This overload sets no status, so StatusCode stays Success while AgreementStatus carries the
    /// result.
    /// </summary>
    public AnalyzerException( string message, LPAgreementStatus agreementStatus ) : base( message )
    {
      m_message = message;
      m_Agreements = agreementStatus;
    }

    /// <summary>
    /// Initializes a new instance of the AnalyzerException class with a specified error message, status code, and a reference 
    /// to the inner exception that is the cause of this exception.  
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="status">The status code that explains the reason for the exception.</param>
    /// <param name="ex">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
    /// the current exception is raised in a catch block that handles the inner exception. </param>
    protected AnalyzerException( string message, AnalyzerStatus status, Exception ex ) :
      base( message, ex )
    {
      m_status = status;
      m_message = message;
    }

    /// <summary>
    /// Chained to by every subclass's deserialization constructor, which keeps the [Serializable]
    /// pattern intact down the hierarchy.
    /// </summary>
    protected AnalyzerException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) :
      base(info, context)
    {
    }

    /// <summary>
    /// The Demand requires callers to hold SerializationFormatter permission under code access
    /// security.
    /// </summary>
    [System.Security.Permissions.SecurityPermissionAttribute( System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true )]
    public override void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
    {
      base.GetObjectData( info, context );
    }
    #endregion
  }
}
