using System;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    /// <summary>
    /// Native wrapper API for Phrase Engine.
    /// </summary>
    public interface IPhraseEngine : IDisposable
    {
        /// <summary>
        /// Status codes returned by the Phrase Engine.
        /// </summary>
        PhraseEngineStatus Status { get; }

        /// <summary>
        /// Gets or sets the full path to the parameters file.
        /// </summary>
        /// <value>The parameters file path.</value>
        string ParametersFile { get; set; }

        /// <summary>
        /// Generates a list of master phrases from an input encoded file
        /// to extract shared sequences.
        /// </summary>
        /// <param name="inputEncodedFile">Full path to the input encoded file.</param>
        /// <param name="outputMasterPhraseFile">Full path to the output master phrase file.</param>
        /// <param name="ignoreGroupFile">Full path to the ignore group file. This file contains the file names of 
        /// group files for which master phrase generation will be ignored. Separate each file name by a tab character
        /// on its own line without listing any path information.</param>
        /// <param name="prefixTrimFile">Full path to the file containing prefixes to remove from the output.</param>
        /// <param name="suffixTrimFile">Full path to the file containing suffixes to remove from the output.</param>
        /// <param name="isLargeDocument">Boolean value to note if the master phrase generation is for a large document.</param>
        /// <returns><c>true</c> if [is large document].</returns>
        bool CreateMasterPhrases(string inputEncodedFile,
                                string outputMasterPhraseFile,
                                string ignoreGroupFile,
                                string prefixTrimFile,
                                string suffixTrimFile,
                                bool isLargeDocument);

        /// <summary>
        /// Finds master phrases that conform to sequences within an input encoded file.
        /// </summary>
        /// <param name="inputEncodedFile">Full path to the input encoded file.</param>
        /// <param name="inputMasterPhraseFile">Full path to the input master phrase file.</param>
        /// <param name="outputConformingPhrasesFile">Full path to the output conforming phrases file.</param>
        /// <param name="costFile">Full path to the cost file associated with this conforming phrase operation.</param>
        /// <returns><c>true</c> if [is find conforming phrases] [the specified input encoded file]; otherwise, <c>false</c>.</returns>
        bool FindConformingPhrases(string inputEncodedFile,
                                            string inputMasterPhraseFile,
                                            string outputConformingPhrasesFile,
                                            string costFile);

    } // interface

    /// <summary>
    /// Enum of operations performed while finding phrase.
    /// </summary>
    enum EditOperation
    {
        /// <summary>
        /// Represents no operation.
        /// </summary>
        EditNull,
        /// <summary>
        /// Represents an insertion operation.
        /// </summary>
        EditInsert,
        /// <summary>
        /// Represents a deletion operation.
        /// </summary>
        EditDelete,
        /// <summary>
        /// Represents a replacement operation.
        /// </summary>
        EditReplace,
        /// <summary>
        /// Count of operation types.
        /// </summary>
        EditOpNum
    }

    /// <summary>
    /// Phrase Engine statuses returned by the native code.
    /// </summary>
    public enum PhraseEngineRawStatus : int
    {
        /// <summary>
        /// The success.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The element not an int
        /// </summary>
        ElementNotAnInt,
		/// <summary>
        /// The element is out of bounds
        /// </summary>
        ElementOutOfBounds,
		/// <summary>
        /// Negative number used in master phrase generation. Using a negative number will invalidate the length of the generated master phrases. 
        /// </summary>
        InvalidFinderParameter,
        /// <summary>
        /// Trim file is invalid (i.e. missing trim field separator or some format issue). 
        /// </summary>
        InvalidTrimFile,
        /// <summary>
        /// The file not found
        /// </summary>
        FileNotFound,
        /// <summary>
        /// The file too long error
        /// </summary>
        FileTooLong,
        /// <summary>
        /// The Master phrase file cannot contain duplicated tags.
        /// </summary>
        DuplicateTag,
        /// <summary>
        /// The cost entry is invalid.
        /// </summary>
        InvalidCost,
        /// <summary>
        /// The phrase cost entry is found more than once.
        /// </summary>
        DuplicateCost,
        /// <summary>
        /// The input file contains an invalid (negative) group ID number.
        /// </summary>
        InvalidGroup,
        /// <summary>
        /// The input file contains an invalid number of group IDs.
        /// </summary>
        InvalidNumberOfGroups,
        /// <summary>
        /// The process has been aborted.
        /// </summary>
        Aborted
    }

    /// <summary>
    /// Summary of the Phrase Engine statuses.
    /// </summary>
    public enum PhraseEngineStatus : int
    {
        /// <summary>
        /// The success.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The phrase engine has not been initialized.
        /// </summary>
        NotInitialized,
        /// <summary>
        /// The phrase engine encountered an initialization error.
        /// </summary>
        InitializationErrror,
        /// <summary>
        /// The phrase engine encountered a general error.
        /// </summary>
        GeneralError,
        /// <summary>
        /// The phrase engine encountered a missing file.
        /// </summary>
        MissingFile,
        /// <summary>
        /// The phrase engine encountered invalid file contents
        /// </summary>
        InvalidFileContents,
        /// <summary>
        /// The file is over the size limit
        /// </summary>
        FileTooLarge,
        /// <summary>
        /// The phrase analysis has been terminated at the user's request.
        /// </summary>
        PhraseAnalysisTerminated,
        PHRASE_SUCCESS = Success,
        SUCCESS = Success
    }
}
