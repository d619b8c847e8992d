/*
 * Adds master phrases written as text to the document's master phrase list, taking them from the
 * document's user list or a global file, plus optional custom flags. CreateUserMasterPhrases
 * gathers the strings and tags each one as U followed by its index. It converts each to word codes
 * with UserMasterPhrase.SetPreWordCodes and adds it unless an engine-built phrase already equals
 * it. Duplicates are detected only against phrases already in m_document.MasterPhrases, so
 * engine-built phrases must be loaded first to be compared against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{

    /// <summary>
    /// Structure with dynamic words used to build master phrases
    /// </summary>
    public class UserMasterPhraseBuilder
    {
        private Document m_document;
        private WordEncoder m_encoder;
        private StringList m_stringPhrases;
        /// <summary>
        /// True when the "Document Analysis:User Phrase List" parameter is 0. Phrases then come
        /// from the document; otherwise they come from the global masters file.
        /// </summary>
        private bool m_isLocalUserList;

        #region Constructors

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="document">Document to analyze</param>
        public UserMasterPhraseBuilder(Document document)
        {
            m_encoder = Jargons.Instance.WordEncoder;

            m_document = document;
            m_stringPhrases = new StringList();

            InitConfigurableVars();
        }//Constructor

        #endregion

        #region MasterPhraseBuilder

        public bool CreateUserMasterPhrases()
        {
            RetrieveUserMasterPhrases();
            // Custom flags are de-duplicated only among themselves, so a flag equal to a retrieved
            // phrase appears twice.
            if (AnalyzerParameter.GetValue("Make Flags:cfs", true)) {
                m_stringPhrases.AddRange(Configuration.Configuration.Instance.CustomFlags.Distinct());
            }
            

            for (int index = 0; index <= m_stringPhrases.UpperBound; index++) {
                StringBuilder temp = new StringBuilder();
                temp.Append("U");
                // The index counts every string, including rejected ones, so tags can have gaps,
                // e.g. U0 then U2.
                temp.Append(index.ToString());
                UserMasterPhrase tempPhrase = new UserMasterPhrase(temp.ToString());
                tempPhrase.SetPreWordCodes(m_stringPhrases[index]);
                if (!AddUserMasterPhrase(tempPhrase)) {
                    tempPhrase = null;
                }
            }
            return true;
        }//CreateMasterPhrases
        #endregion
        #region InitConfigurableVars

        /// <summary>
        /// Initializes the configuration variables applying proper defaults
        /// and retrieving configured parameter values.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_isLocalUserList = AnalyzerParameter.GetValue("Document Analysis:User Phrase List", 0) == 0;
        }//InitConfigurableVars
        #endregion

        private void RetrieveUserMasterPhrases()
        {
            if (m_isLocalUserList) {
                // In the local case the field is replaced by the document's list instead of being
                // appended to.
                m_stringPhrases = m_document.UserMasterPhrases;
            } else {
                string errMsg;
                List<string> masterPhrases;
                // The error message is not used; only the lines read are appended.
                FileHelper.ReadFileLines(JargonFiles.GLOBAL_MASTERS_FILENAME, out masterPhrases, out errMsg);
                if (masterPhrases.Count > 0) {
                    m_stringPhrases.AddRange(masterPhrases);
                }
            }
        }

        private bool AddUserMasterPhrase(UserMasterPhrase userMaster)
        {
            var existingMasterPhrases = m_document.MasterPhrases;
            bool isUnique = true;
            foreach (MasterPhrase masterPhrase in existingMasterPhrases) {
                // Only engine-built phrases are compared, so two equal user phrases are both kept.
                if (!masterPhrase.IsUserMaster) {
                    if ((MasterPhrase)userMaster == masterPhrase) {
                        isUnique = false;
                        break;
                    }
                }
            }
            if (isUnique) {
                // SetElementText runs only for phrases that are kept.
                userMaster.SetElementText();
                existingMasterPhrases.Add(userMaster);
            }
            return isUnique;
        }//AddMasterPhrase
    }//UserMasterPhraseBuilder
}//namespace
