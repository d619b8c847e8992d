/*
 * Keeps the loaded jargon data (a trie of word-code sequences, a word encoder, and cardinal,
 * ordinal and roman lists) in a per-thread singleton. Load or the JargonDirectory setter calls
 * Initialize to rebuild all of it from a file. It then clones the encoder as a snapshot that
 * ResetEncoder can restore. Lookups turn text into word codes through the encoder and search the
 * trie. A match counts only when its JargonType carries the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    public class Jargons
    {
        public const int MAX_JARGON_WORDS = 5;
        #region Statics

        /// <summary>
        /// Because of ThreadStatic, each thread lazily builds and loads its own instance, while
        /// lockobject is one static lock shared by all threads.
        /// </summary>
        [ThreadStatic]
        private static Jargons m_instance;

        private static readonly object lockobject = new object();
        #endregion

        #region Fields
        string m_jargonFile = string.Empty;
        string m_jargonDirectory = string.Empty;

        Trie m_trie;
        WordEncoder m_wordEncoder;
        /// <summary>
        /// Encoder state right after a successful load or refresh; ResetEncoder copies from it and
        /// never hands it out directly.
        /// </summary>
        Encoder m_initialEncoder = null;//- set only once at program level first time you load the encoder.
        List<string> m_cardinals;
        List<string> m_ordinals;
        List<string> m_romans;
        #endregion
        public static Jargons Instance
        {
            get
            {
                return m_instance ?? (m_instance = new Jargons());
            }
        }
        #region Properties
        public Trie Trie { get{ return m_trie; } }
        public WordEncoder WordEncoder { get{ return m_wordEncoder; } }
        public List<string> Cardinals { get { return m_cardinals; } }
        public List<string> Ordinals { get { return m_ordinals; } }
        public List<string> Romans { get { return m_romans; } }
        public string JargonsFile { get { return m_jargonFile; } }
        public string JargonDirectory
        {
            get { return m_jargonDirectory; }
            // The setter stores the directory and reloads jargon.enc from it under the lock; any
            // exception from Initialize reaches the caller.
            set
            {
                lock (lockobject)
                {
                    m_jargonDirectory = value;

                    // Reload jargon.enc
                    Load(Path.Combine(m_jargonDirectory, "jargon.enc"));
                }
            }
        }
        #endregion

        Jargons()
        {
            m_cardinals = new List<string>();
            m_ordinals = new List<string>();
            m_romans = new List<string>();
        }
        public void Refresh()
        {
            // Reloads from the last file given to Load; if Load never ran, m_jargonFile is empty,
            // File.Exists fails and Initialize throws.
            Initialize(this.m_jargonFile, false);
            this.m_initialEncoder = (Encoder)this.WordEncoder.Encdr.Clone();
        }
        public void Load(string fileName)
        {
            // Initialize runs first, so if it throws, m_jargonFile and the snapshot keep their old
            // values, though the trie and encoder have already been replaced.
            Initialize(fileName, true);
            m_jargonFile = fileName;
            m_initialEncoder = (Encoder)this.WordEncoder.Encdr.Clone();
        }

        public void ResetEncoder()
        {
            if (this.m_initialEncoder != null)
            {
                // A fresh clone is installed each time, so later encoding never changes the
                // snapshot; with no snapshot this does nothing.
                WordEncoder.Encdr = (Encoder)m_initialEncoder.Clone();
                Logger.Logger.Debug("Encoder reloaded from initial saved copy.");
            }

        }

        public bool FindJargon(JargonTypes jargon, string sWord)
        {
            // The word is lowercased, encoded and then checked as a one-code sequence.
            string sWord_LowerCase = sWord.ToLower();
            uint code = (uint)this.WordEncoder.Encode(sWord_LowerCase);
            if (FindJargon(jargon, code))
                return true;
            return false;
        }

        public bool FindJargon(JargonTypes jargon, uint code)
        {
            UIntArray codes = new UIntArray();
            codes.InsertAt(0, code);
            if (FindJargonForward(jargon, codes, 0) > 0)
                return true;
            return false;
        }

        public int FindJargonForward(JargonTypes jargon, UIntArray codeArray, int nStart)
        {
            int nBestMatchNumWords = 0;
            AnalyzerObject data = null;
            // GetBestCode reports how many words from nStart form the best trie match; 0 is
            // returned when there is no match or its JargonType lacks the requested type.
            if (Instance.Trie.GetBestCode(codeArray, nStart, out nBestMatchNumWords, out data) &&
                ((JargonType)(object)data).HasType(jargon))
            {
                return nBestMatchNumWords;
            }
            return 0;
        }

        public bool FindJargonReverse(JargonTypes jargon, UIntArray codeArray, int nEndWord)
        {
            // Tries start positions from nEndWord back to at most MAX_JARGON_WORDS earlier, and
            // succeeds if a match ends exactly at nEndWord. Example: nEndWord = 7 checks i = 7
            // down to 2; a 3-word match at i = 5 gives 5 + 3 - 1 = 7, so it returns true.
            int nStartWord = nEndWord - MAX_JARGON_WORDS;
            if (nStartWord < 0) nStartWord = 0;

            for (int i = nEndWord; i >= nStartWord; i--)
            {
                int nJargonWordCount = FindJargonForward(jargon, codeArray, i);
                if (i + nJargonWordCount - 1 == nEndWord)
                    return true;
            }
            return false;
        }


        public bool GetJargon(UIntArray codeArray, out JargonType aType)
        {
            TrieNode node = Instance.Trie.GetSequence(codeArray);
            aType = null;
            if (node != null)
            {
                // A node can exist with no jargon attached; a null or empty JargonType is reported
                // as not found.
                aType = (JargonType)(object)node.Data;
                if (aType != null && !aType.IsEmpty())

                    return true;
            }
            return false;
        }
        public bool GetJargon(string theText, out JargonType aType)
        {
            UIntArray codeArray = new UIntArray();
            string word = string.Empty;
            // Letters and digits build a word. Any other character ends the current word, and if
            // it is not whitespace it starts the next one. Example: "a-b" yields the codes for "a"
            // and "-b".
            foreach (Char c in theText)
            {
                if (!Char.IsLetterOrDigit(c))
                {
                    if (word.Length > 0)
                    {
                        int code = m_wordEncoder.Encode(word);
                        codeArray.Add((uint)code);
                        word = string.Empty;
                    }
                }
                if (!Char.IsWhiteSpace(c))
                    word += c;
            }
            if (word.Length > 0)
            {
                int code = m_wordEncoder.Encode(word);
                codeArray.Add((uint)code);
            }
            return GetJargon(codeArray, out aType);
        }

        public bool HasJargonType(string theText, JargonTypes theType)
        {
            JargonType aType = null;
            return (GetJargon(theText, out aType) && aType.HasType(theType));
        }
        /// <summary>
        /// Each number list serves two jargon types; any other type is logged and raises
        /// GeneralAnalyzerException.
        /// </summary>
        public List<string> GetSectionNumberMap(JargonTypes aType)
        {
            switch (aType)
            {
                case JargonTypes.cardinal_jargon:
                case JargonTypes.TEXTSECTION:
                    return m_cardinals;
                case JargonTypes.ordinal_jargon:
                case JargonTypes.ORDINALTEXTSECTION:
                    return m_ordinals;
                case JargonTypes.roman_lower_jargon:
                case JargonTypes.ROMANSECTION:
                    return m_romans;
            }
            string message = @"Error: GetSectionNumberMap invalid jargon type: " + aType.ToString();
            Logger.Logger.Error(message);
            throw new GeneralAnalyzerException(message);
        }

        private void Initialize(string fileName, bool loadFromEncryptedFile)
        {
            // State is reset before the file check, so a failed load leaves an empty trie, encoder
            // and lists. LoadJargon replaces the encoder and lists through its out parameters. A
            // missing file throws with ANALYZER_INIT_JARGON_ERROR, and any load exception is
            // rethrown with ANALYZER_FILE_NOT_FOUND.
            m_trie = new Trie(false, null);

            m_wordEncoder = new WordEncoder();
            m_cardinals.Clear();
            m_ordinals.Clear();
            m_romans.Clear();
            if (File.Exists(fileName))
            {
                Logger.Logger.Debug(@"Loading jargon from file: " + fileName);
                try
                {
                    m_trie.LoadJargon(fileName,
                         out m_wordEncoder, out m_cardinals, out m_ordinals, out m_romans);
                    Logger.Logger.Debug(@"Jargon loaded");
                }
                catch (Exception exc)
                {
                    string message = @"Error loading jargon. Status: " + exc.Message + "";
                    Logger.Logger.Error(message);
                    throw new AESystemFileNotFoundException(message, AnalyzerStatus.ANALYZER_FILE_NOT_FOUND);
                }
            }
            else
            {
                string message = "Jargon File " + fileName + " does not exist.";
                Logger.Logger.Error(message);
                throw new AESystemFileNotFoundException(message, AnalyzerStatus.ANALYZER_INIT_JARGON_ERROR);
            }
        }
    }
}
