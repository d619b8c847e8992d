/*
 * Finds the places where the document's text conforms to, or nearly matches, its master phrases,
 * and records them on the document. CreateConformPhrases drives the steps in order. It first
 * builds per-document temporary file names, then appends the user masters' text to the user
 * phrases file. It then runs the phrase engine twice into one conforming-phrases file, parses that
 * file into ConformingPhrase objects with their provisions, and adds an OUT_OF_ORDER flag for each
 * master phrase referred to from a non-conforming location. Finally it sorts the master phrases
 * and flags and deletes the temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Jargon;


namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class ConformingPhraseBuilder
    {
        /// <summary>
        /// Path fields filled by SetConformingFiles and read back by CreateConformPhrases and
        /// RemovePhrasesFiles, so SetConformingFiles must run before either of the others uses
        /// them.
        /// </summary>
        Document m_document;
        string m_inputPhraseFile;
        string m_phrasesFile;
        string m_conformingPhrasesFile;
        string m_userphrasesFile;
        string m_originalInputPhraseFile;

        public ConformingPhraseBuilder(Document document)
        {
            m_document = document;
        }

        /// <summary>
        /// Returns false when the engine status after the second search is not SUCCESS; otherwise
        /// it loads the results and returns whether every listed temporary file could be deleted.
        /// </summary>
        public bool CreateConformPhrases()
        {
            string editCostFile;
            string parametersFile;
            PhraseEngineStatus status = PhraseEngineStatus.SUCCESS;

            SetConformingFiles(
                out m_inputPhraseFile,
                out m_phrasesFile,
                out m_conformingPhrasesFile,
                out editCostFile,
                out parametersFile,
                out m_userphrasesFile, 
                out m_originalInputPhraseFile);
            // The user masters' text has to be in the user phrases file before the second search
            // below reads it as its phrase list.
            PrepareMastersFile(m_userphrasesFile);

            using (IPhraseEngine phraseEngine = new PhraseEngine.PhraseEngine())
            {
                phraseEngine.ParametersFile = AnalyzerParameters.Instance.ParametersFile;
                // The first search matches the input phrase file against the master phrase file;
                // the second matches the original input against the user masters, writing to the
                // same conforming file.
                phraseEngine.FindConformingPhrases(m_inputPhraseFile, m_phrasesFile, m_conformingPhrasesFile, editCostFile);
                status = phraseEngine.Status;

                phraseEngine.FindConformingPhrases(m_originalInputPhraseFile, m_userphrasesFile, m_conformingPhrasesFile, editCostFile);
                status = phraseEngine.Status;
            }

            // On failure the temporary files are still removed, so a failed run leaves only the
            // files RemovePhrasesFiles does not list.
            if (status != PhraseEngineStatus.SUCCESS)
            {
                Logger.Logger.ErrorFormat("Conforming phrase error. Status: {0}", status.ToString());
                RemovePhrasesFiles();
                return false;
            }

            LoadConformingPhrasesFromFile(m_conformingPhrasesFile);

            return  RemovePhrasesFiles();
        }

        private void SetConformingFiles(
            out string inputPhraseFile,
            out string phrasesFile,
            out string conformingPhrasesFile,
            out string editCostFile,
            out string parametersFile,
            out string userphrasesFile,
            out string originalInputPhraseFile
            )
        {
            string tempPath = Configuration.Configuration.Instance.TemporaryFilePath;
            string uniqueId = m_document.UniqueFileId;

            // The parts are joined by plain concatenation, so TemporaryFilePath must end with a
            // separator: with "tmp/" and id "7", this gives "tmp/7inphrtxt.txt".
            inputPhraseFile = tempPath + uniqueId + "inphrtxt.txt";
            originalInputPhraseFile = tempPath + uniqueId + "originalinphrtxt.txt";
            phrasesFile = tempPath + uniqueId + "mphrase.txt";
            userphrasesFile = tempPath + uniqueId + "usermphrase.txt";
            conformingPhrasesFile = tempPath + uniqueId + "mconform.txt";
            editCostFile = JargonFiles.EDIT_COST_FILE;
            parametersFile = JargonFiles.INI_PHRASE_FILE;
        }

        /// <summary>
        /// Reads the engine's output and then rebuilds the document's flag list and sort order; any
        /// exception while reading, including a short or non-numeric line, is logged and ends the
        /// read with false.
        /// </summary>
        private bool LoadConformingPhrasesFromFile(string conformingPhrasesFile)
        {
            StreamReader streamReader;

            try
            {
                using (streamReader = new StreamReader(conformingPhrasesFile))
                {
                    string line;
                    while ((line = streamReader.ReadLine()) != null)
                    {

                        // Each line must have at least five " ; "-separated fields. For example,
                        // "M12 ; 3,45 ; 1 ; 0 ; 2" gives tag M12, paragraph 3, index 45, master
                        // error 1, user error 0 and sub-match 2.
                        string[] separators = { " ; " };
                        string[] lineParts = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                        string phraseId = lineParts[0];
                        string locString = lineParts[1];
                        string mPhrsErr = lineParts[2];
                        string uPhrsErr = lineParts[3];
                        string subMtch = lineParts[4];

                        //parse the location string
                        separators = new string[] { "," };
                        string[] locData = locString.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                        string sParagraph = locData[0];
                        string start = locData[1];
                        int paragraphNumber = Convert.ToInt32(sParagraph);
                        int occurringIndex = Convert.ToInt32(start);
                        int mPhraseError = Convert.ToInt32(mPhrsErr);
                        int uPhraseError = Convert.ToInt32(uPhrsErr);
                        int subMatchNumber = Convert.ToInt32(subMtch);
                        string tag = phraseId;
                        MasterPhrase masterPhr = FindMasterPhrase(tag);
                        Provision prov = m_document.FindProvisionAtSentenceAndParagraph(
                            occurringIndex, paragraphNumber);
                        // A tag starting with "U" marks a match against a user master, which
                        // changes how CalculateLocation places the phrase.
                        bool isUserPhrase = tag.StartsWith("U");
                        // Lines whose paragraph and index match no provision are skipped without
                        // error.
                        if (prov != null)
                        {
                            ConformingPhrase conPhrase = new ConformingPhrase(
                                prov, tag, paragraphNumber,
                                occurringIndex, mPhraseError,
                                uPhraseError, subMatchNumber);
                            conPhrase.SetMasterPhrase(masterPhr);
                            conPhrase.CalculateLocation(isUserPhrase);
                        }
                    }
                    streamReader.Close();
                }
            }
            catch (Exception e)
            {
                Logger.Logger.Error("Error reading file " + conformingPhrasesFile + ". Status: " + e.Message);
                return false;
            }

            MasterPhraseList masterPhrases = m_document.MasterPhrases;
            FlagList flagList = m_document.PhraseFlagList;
            // Every master phrase with references from a NON_CONFORMING_PHRASE location gets one
            // OUT_OF_ORDER flag carrying all of those references.
            foreach (MasterPhrase mPhrase in masterPhrases)
            {
                if (mPhrase.IsReferredTo(LocationType.NON_CONFORMING_PHRASE))
                {
                    CrossReferenceList crossRefs = new CrossReferenceList();
                    // Get the referred to references from the Master Phrase
                    mPhrase.GetReferencesByLocation(LocationType.NON_CONFORMING_PHRASE, ref crossRefs);
                    Flag flag = new Flag(ErrorType.OUT_OF_ORDER, crossRefs);
                    flagList.Add(flag);
                }
            }

            // Both lists are re-sorted after each load, masters by their text and flags by
            // ComparePhrasesFlags.
            if (!masterPhrases.IsEmpty)
            {
                IComparer<Element> comparer = new CompareMasterPhrasesByText();
                masterPhrases.Sort(comparer);
            }

            if (!flagList.IsEmpty)
            {
                IComparer<Element> comparer = new ComparePhrasesFlags();
                flagList.Sort(comparer);
            }

            return true;
        }

        private MasterPhrase FindMasterPhrase(string phraseTag)
        {
            return m_document.MasterPhrases.FindMasterPhrase(phraseTag);
        }

        /// <summary>
        /// Each of the three files is tried even if an earlier delete throws; a failure is logged
        /// as a warning and makes the result false.
        /// </summary>
        private bool RemovePhrasesFiles()
        {
            bool retVal = true;

            List<string> fileNames = new List<string>();
            fileNames.Add(m_inputPhraseFile);
            fileNames.Add(m_phrasesFile);
            fileNames.Add(m_conformingPhrasesFile);

            foreach (string fileName in fileNames)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception e)
                {
                    Logger.Logger.WarnFormat("Error removing temporary file {0}. Status {1}", 
                        fileName, e.Message);
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Opens the file in append mode, so text already in the file stays ahead of the new
        /// entries. Only masters whose IsUserMaster is true are written, each in the
        /// GetMasterPhraseText layout.
        /// </summary>
        private bool PrepareMastersFile(string phrasesFile)
        {
            MasterPhraseList masterPhrases = m_document.MasterPhrases;

            try
            {
                using (StreamWriter outfile = new StreamWriter(phrasesFile, true))
                {
                    foreach (MasterPhrase mPhrase in masterPhrases)
                    {
                        if (mPhrase.IsUserMaster)
                        {
                            outfile.WriteLine(mPhrase.GetMasterPhraseText());
                        }
                    }
                    outfile.Flush();
                    outfile.Close();
                }
            }
            catch (Exception e)
            {
                Logger.Logger.Error("Error writing file " + phrasesFile + ". Status: " + e.Message);
                return false;
            }

            return true;
        }
    }
}
