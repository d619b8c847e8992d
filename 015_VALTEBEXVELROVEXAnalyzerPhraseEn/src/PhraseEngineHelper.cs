/*
 * Runs the engine's two jobs with parameters from the thread's AnalyzerParameters. Each job checks
 * its parameters and then drives MasterPhraseBuilder or Dictionary in a fixed order. A failure
 * records a raw status in PhraseEngStatus and is rethrown as a plain Exception for PhraseEngine to
 * map.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class PhraseEngineHelper
    {
        /// <summary>
        /// Set just before a throw, so PhraseEngine can read why the call failed.
        /// </summary>
        public PhraseEngineRawStatus PhraseEngStatus { get; set; }
        public PhraseEngineRawStatus CreateMasterPhrases(string inputEncodedFile, string masterPhraseFile, string ignoreGroupFile, string prefixTrimFile, string suffixTrimFile, bool isLargeDocument)
        {
            int minLen = 0, repeat = 0, independentRepeat = 0;

            AnalyzerParameters analyzerParameters = AnalyzerParameter.ThreadInstance;
            // Large documents use the LD keys with defaults 5, 5 and 4. Other documents use the SD
            // keys with the defaults 3, 3 and 2 from PhraseEngineConstants.
            if (isLargeDocument)
            {
                minLen = AnalyzerParameter.GetValue(analyzerParameters, "LD:ml", 5);
                repeat = AnalyzerParameter.GetValue(analyzerParameters, "LD:mr", 5);
                independentRepeat = AnalyzerParameter.GetValue(analyzerParameters, "LD:mir", 4);
            }
            else
            {
                minLen = AnalyzerParameter.GetValue(analyzerParameters, "SD:ml", PhraseEngineConstants.DEFAULTPHRASEMINLENGTH);
                repeat = AnalyzerParameter.GetValue(analyzerParameters, "SD:mr", PhraseEngineConstants.DEFAULTPHRASEMINREPEAT); ;
                independentRepeat = AnalyzerParameter.GetValue(analyzerParameters, "SD:mir", PhraseEngineConstants.DEFAULTPHRASEINDREPEAT); ;
            }
            // All three must be positive; zero fails as well.
            if (minLen <= 0 || repeat <= 0 || independentRepeat <= 0)
            {
                PhraseEngStatus = PhraseEngineRawStatus.InvalidFinderParameter;
                throw new Exception("A parameter of the finder (min length or min repeats or min independent repeats) was negative or otherwise invalid");
            }
            try
            {
                MasterPhraseBuilder masterbuilder = new MasterPhraseBuilder(minLen, repeat, independentRepeat);
                // The trim and ignore lists must be loaded before LoadSentenceFile, which
                // generates and trims candidates at once.
                masterbuilder.LoadTrimFiles(prefixTrimFile, suffixTrimFile);
                masterbuilder.LoadIgnoreGroupFile(ignoreGroupFile);
                masterbuilder.LoadSentenceFile(inputEncodedFile);
                masterbuilder.PrintPhraseFile(masterPhraseFile);
            }
            catch (PhraseEngineException ex)
            {
                // Only PhraseEngineException is converted here; other exceptions pass through
                // without updating PhraseEngStatus.
                PhraseEngStatus = ex.PhraseEnginestatus;
                throw new Exception(ex.ExceptionMessage);
            }
            return PhraseEngineRawStatus.Success;
        }
        public PhraseEngineRawStatus FindConformingPhrases(string inputEncodedFile, string masterPhraseFile, string conformingPhrasesFile, string costFile)
        {
            AnalyzerParameters analyzerParameters = AnalyzerParameter.ThreadInstance;
            int editDist = AnalyzerParameter.GetValue(analyzerParameters, "CPF:med", 10);
            int maxDist = AnalyzerParameter.GetValue(analyzerParameters, "CPF:mme", 2);
            double maxDistPerc = AnalyzerParameter.GetValue(analyzerParameters, "CPF:mmf", 0.4);
            // editDist may be zero, maxDist must be positive, and maxDistPerc must lie between 0
            // and 1 inclusive.
            if (editDist < 0 || maxDist <= 0 || maxDistPerc < 0.00 || maxDistPerc > 1.00)
            {

                PhraseEngStatus = PhraseEngineRawStatus.InvalidFinderParameter;
                 throw new Exception("A parameter of the finder (min length or min repeats or min independent repeats) was negative or otherwise invalid");
            }
            try
            {
                Dictionary dictionary = new Dictionary((uint)editDist, (uint)maxDist, maxDistPerc, costFile);
                // The master file is read first, so its phrases are in the dictionary before any
                // input sentence is handed to it.
                PhraseFile masterFile = new PhraseFile(masterPhraseFile);
                masterFile.ReadWordGroupAndProcess(null, dictionary, false);
                PhraseFile inputFile = new PhraseFile(inputEncodedFile);
                inputFile.ReadWordGroupAndProcess(null, dictionary, true);
                dictionary.PrintConfirmMatches(conformingPhrasesFile);
            }
            catch (PhraseEngineException ex)
            {
                PhraseEngStatus = ex.PhraseEnginestatus;
                throw new Exception(ex.ExceptionMessage);
            }
            return PhraseEngineRawStatus.Success;
        }
    }
}
