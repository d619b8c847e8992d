namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Specifies status codes that indicate the success or failure of analysis.
  /// </summary>
  public enum AnalyzerStatus
  {
    /// <summary>
    /// The analysis was successful.
    /// </summary>
    Success = 0,

    /// <summary>
    /// An unspecified error occurred during analysis.
    /// </summary>
    UnspecifiedError,

    /// <summary>
    /// An error occurred during initialization.
    /// </summary>
    InitializationError,

    /// <summary>
    /// The input file could not be read.
    /// </summary>
    InvalidFile,

    /// <summary>
    /// The input file was not found.
    /// </summary>
    FileNotFound,

    /// <summary>
    /// An error occurred while reading/writing a file.
    /// </summary>
    FileIOError,

    /// <summary>
    /// The analysis exceeded the time limit.
    /// </summary>
    DocumentTimedOut,

    /// <summary>
    /// An error occurred while loading the jargon.
    /// </summary>
    JargonInitializationError,

    /// <summary>
    /// An error occurred when loading the document into the word processor.
    /// </summary>
    SGMFormatterError,

    /// <summary>
    /// The input file's document structure is invalid.
    /// </summary>
    InvalidDocStructure,

    /// <summary>
    /// An Last Page Agreement document type has been detected.
    /// </summary>
    AgreementsFound,

    /// <summary>
    /// No Last Page Agreement document type has been detected.
    /// </summary>
    NoAgreementsFound,
    /// <summary>
    /// Values continue implicitly from NoAgreementsFound (11), so this is 12 and
    /// AESystemFileNotFound is 13. Success is the only zero, so a check for "not Success" also
    /// treats AgreementsFound as a failure. Add new members at the end to keep stored codes stable.
    /// </summary>
    FileAccessDenied,
    AESystemFileNotFound,
    // Other names the callers use for the members above.
    None = Success,
    Timeout = DocumentTimedOut,
    InvalidDocument = InvalidFile,
    NoAccess = FileAccessDenied,
    Exception = UnspecifiedError,
    AnalysisFailure = UnspecifiedError,
    AnalysisFailureMissingInputs = FileNotFound,
    AnalysisFailureModuleNotFound = AESystemFileNotFound,
    AnalysisFailureOutputAccess = FileAccessDenied,
    ConversionFailureInvalidDocument = InvalidFile,
    InputLanguageReading = SGMFormatterError,
    ANALYZER_FILE_NOT_FOUND = AESystemFileNotFound,
    ANALYZER_INIT_JARGON_ERROR = JargonInitializationError
  }
}
