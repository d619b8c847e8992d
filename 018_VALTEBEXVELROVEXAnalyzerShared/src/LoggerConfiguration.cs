using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Represents the logging configuration and settings for the logger.
  /// </summary>
  public interface ILoggerConfiguration
  {
    #region Properties

    /// <summary>
    /// Gets or sets whether logging is enabled.
    /// </summary>
    bool LoggingEnabled { get; set; }

    /// <summary>
    /// Gets or sets the logging level.
    /// </summary>
    LogLevel LoggingLevel { get; set; }

    /// <summary>
    /// Gets or sets whether method calls logging is enabled.
    /// </summary>
    bool MethodCallsLoggingEnabled { get; set; }

    /// <summary>
    /// Gets the collection of staged configuration data.
    /// </summary>
    Dictionary<LogStage, string> Registry { get; }

    /// <summary>
    /// Gets or sets whether stage logging is enabled.
    /// </summary>
    bool StageLoggingEnabled { get; set; }
    #endregion

    #region Methods

    /// <summary>
    /// Clears the staged configuration data.
    /// </summary>
    void ClearRegistry();

    /// <summary>
    /// Removes the specified stage from Registry.
    /// </summary>
    /// <param name="stage"></param>
    void DeregisterStage( LogStage stage );

    /// <summary>
    /// Determines whether a given stage has written to a log.
    /// </summary>
    /// <param name="stage"></param>
    /// <returns></returns>
    bool IsStageLogged( LogStage stage );

    /// <summary>
    /// Adds the specified stage to the Registry with the specified file name.
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="fileName"></param>
    void RegisterStage( LogStage stage, string fileName );

    /// <summary>
    /// Adds the specified stage to the Registry with a null file name.
    /// </summary>
    /// <param name="stage"></param>
    void RegisterStage( LogStage stage );
    #endregion
  }
  /// <summary>
  /// Specifies the level of logging that occurs during analysis.
  /// </summary>
  public enum LogLevel
  {
    /// <summary>
    /// All levels, including custom levels, are enabled.
    /// </summary>
    ALL,

    /// <summary>
    /// The Debug level designates very fine-grained informational events that are most useful to debug an application.
    /// </summary>
    DEBUG,

    /// <summary>
    /// The Info level designates informational messages that highlight the progress of the application at coarse-grained level.
    /// </summary>
    INFO,

    /// <summary>
    /// The Warn level designates potentially harmful events.
    /// </summary>
    WARN,

    /// <summary>
    /// The Error level designates error events that might still allow the application to continue running.
    /// </summary>
    ERROR,

    /// <summary>
    /// The fatal level designates very severe error events that will presumably lead the application to abort.
    /// </summary>
    FATAL,

    /// <summary>
    /// The OFF level is the highest possible rank and is intended to turn off logging.
    /// </summary>
    OFF
  }

  /// <summary>
  /// Specifies the analysis stages that are logged during analysis.
  /// </summary>
  public enum LogStage
  {
    /// <summary>
    /// These values are the keys of ILoggerConfiguration.Registry. They are numbered from 0 in
    /// declaration order, so inserting a member shifts every later value and breaks anything that
    /// stored them as numbers.
    /// </summary>
    Parser,
    ParserEnumeration,
    ParserCapTerm,
    Configuration,
    Analyzer,
    AnalyzerPseudoInstruments,
    /// <summary>
    /// Separate members let each of these four traces be registered with its own file name.
    /// </summary>
    NumerationEngineShowSteps,
    NumerationEngineShowSequencePos,
    NumerationEngineShowDisambiguation,
    NumerationEngineShowResult,
    FillSectionReferenceRanges,
    ProcessProvision,
    NumberTextDifferences,
    WriteResults,
    BookmarkMapping,
    /// <summary>
    /// ProcessingStage has a member with the same name, but the two enums are distinct types and do
    /// not convert or compare with each other.
    /// </summary>
    IdentifyDefinedTerms,
    IdentifyDefinitions,
    BuiltTerms,
    CoverPage,
    GDR,
    MatchDefinedTerms,
    FlagDefinedTerms,
    PseudoNumeration,
    // Other names the callers use for the stages above.
    identifyNumeration = ParserEnumeration,
    DocumentAnalysis = Analyzer,
    INSTR_FINDER_VERBOSE = AnalyzerPseudoInstruments,
    ShowSteps = NumerationEngineShowSteps,
    ShowDisambiguatedStyles = NumerationEngineShowDisambiguation,
    ShowResults = NumerationEngineShowResult,
    SecRefFinder = FillSectionReferenceRanges,
    PROCESS_PROVISIONS = ProcessProvision,
    WRITE_BOOKMARKS = BookmarkMapping,
    DefinedTermExtraction = IdentifyDefinedTerms,
    Definitions = IdentifyDefinitions,
    BuiltTerm = BuiltTerms,
    BUILT_TERM_FINDER = BuiltTerms,
    LOG_STAGE_17 = BuiltTerms,
    COVER_PAGE = CoverPage,
    GDR_FINDER = GDR,
    MATCH_DEF = MatchDefinedTerms,
    // Stages only 005 logs.
    COMPOUND_CARDINAL = 23,
    FORM_10_K_ITEMS_PSEUDO_HIERARCHY,
    IDENTIFY_INSTRUMENT_ATTRIBUTES,
    LIST_NUMERATION,
    Numeration
  }
}
