/*
 * Public entry point of the phrase engine. Each operation hands the work to PhraseEngineHelper and
 * turns the raw status into a PhraseEngineStatus through MapErrorCode. It logs any failure, stores
 * the outcome in Status and returns true only on success. Exceptions from the helper are caught
 * here and mapped from the raw status the helper recorded, so callers get a bool and Status rather
 * than an exception.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    public class PhraseEngine : IPhraseEngine, IDisposable
    {
        #region Properties
        private PhraseEngineHelper phrasehelper;
        public PhraseEngineStatus Status { get; set; }
        public string ParametersFile { get; set; }
        #endregion
        #region Constructor
        public PhraseEngine()
        {
            // Starts as Success with no parameters file; the helper is created once and reused by
            // both operations.
            Status = PhraseEngineStatus.Success;
            ParametersFile = string.Empty;
            phrasehelper = new PhraseEngineHelper();
        }
        public PhraseEngine(string parametersFile)
            : this()
        {
            ParametersFile = parametersFile;
        }
        #endregion
        /// <summary>
        /// Reads an encoded sentence file and writes the master phrase file; isLargeDocument picks
        /// the helper's parameter set. On an exception the status is taken from
        /// phrasehelper.PhraseEngStatus, which the helper sets before it rethrows its own errors.
        /// </summary>
        public bool CreateMasterPhrases(string inputEncodedFile, string masterPhraseFile, string ignoreGroupFile, string prefixTrimFile, string suffixTrimFile, bool isLargeDocument)
        {
            PhraseEngineStatus PhraseEngStatus = PhraseEngineStatus.NotInitialized;
            try
            {
                PhraseEngineRawStatus rawStatus = phrasehelper.CreateMasterPhrases(inputEncodedFile, masterPhraseFile, ignoreGroupFile, prefixTrimFile, suffixTrimFile, isLargeDocument);
                PhraseEngStatus = MapErrorCode(rawStatus);
                if(PhraseEngStatus != PhraseEngineStatus.Success)
                    Logger.Logger.ErrorFormat("Phrase Engine:CreateMasterPhrases error. Status {0}", rawStatus); 
            }
            catch (Exception ex)
            {
                Logger.Logger.ErrorFormat("Phrase Engine CreateMasterPhrases exception. Status: {0}", ex.Message);
                PhraseEngStatus = MapErrorCode(phrasehelper.PhraseEngStatus);
            }

            Status = PhraseEngStatus;
            return (PhraseEngStatus == PhraseEngineStatus.Success) ? true : false;
        }
        /// <summary>
        /// Follows the same pattern to match an encoded file against a master phrase file, using
        /// edit costs from costFile, and writes the conforming phrases.
        /// </summary>
        public bool FindConformingPhrases(string inputEncodedFile, string masterPhraseFile, string conformingPhrasesFile, string costFile)
        {
            PhraseEngineStatus PhraseEngStatus = PhraseEngineStatus.NotInitialized;
            try
            {
                PhraseEngineRawStatus rawStatus = phrasehelper.FindConformingPhrases(inputEncodedFile, masterPhraseFile, conformingPhrasesFile, costFile);
                PhraseEngStatus = MapErrorCode(rawStatus);
                if (PhraseEngStatus != PhraseEngineStatus.Success)
                    Logger.Logger.ErrorFormat("Phrase Engine:FindConformingPhrases error. Status {0}", rawStatus);
            }
            catch (Exception ex)
            {
                Logger.Logger.ErrorFormat("Phrase Engine FindConformingPhrases exception. Status: {0}", ex.Message);
                PhraseEngStatus = MapErrorCode(phrasehelper.PhraseEngStatus);
            }

            Status = PhraseEngStatus;
           return (PhraseEngStatus == PhraseEngineStatus.Success) ? true : false;
        }
        public void Dispose()
        {
            // Only drops the helper reference.
            phrasehelper = null;
        }
        /// <summary>
        /// Many content errors fold into InvalidFileContents, and any raw status not listed becomes
        /// GeneralError.
        /// </summary>
        private PhraseEngineStatus MapErrorCode(PhraseEngineRawStatus rawStatus)
        {
            PhraseEngineStatus PhraseEngStatus = PhraseEngineStatus.NotInitialized;
            switch (rawStatus)
            {
                case PhraseEngineRawStatus.Success:
                    PhraseEngStatus = PhraseEngineStatus.Success;
                    break;

                case PhraseEngineRawStatus.FileNotFound:
                    PhraseEngStatus = PhraseEngineStatus.MissingFile;
                    break;

                case PhraseEngineRawStatus.ElementNotAnInt:
                case PhraseEngineRawStatus.ElementOutOfBounds:
                case PhraseEngineRawStatus.InvalidFinderParameter:
                case PhraseEngineRawStatus.InvalidTrimFile:
                case PhraseEngineRawStatus.DuplicateTag:
                case PhraseEngineRawStatus.InvalidCost:
                case PhraseEngineRawStatus.DuplicateCost:
                case PhraseEngineRawStatus.InvalidGroup:
                case PhraseEngineRawStatus.InvalidNumberOfGroups:
                    PhraseEngStatus = PhraseEngineStatus.InvalidFileContents;
                    break;

                case PhraseEngineRawStatus.Aborted:
                     PhraseEngStatus = PhraseEngineStatus.PhraseAnalysisTerminated;
                    break;
                case PhraseEngineRawStatus.FileTooLong:
                    PhraseEngStatus = PhraseEngineStatus.FileTooLarge;
                    break;
                default:
                     PhraseEngStatus = PhraseEngineStatus.GeneralError;
                    break;
            }
            return PhraseEngStatus;
        }
    }
    
}
