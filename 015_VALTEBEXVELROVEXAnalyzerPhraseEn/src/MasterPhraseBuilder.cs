/*
 * Builds the master phrase list from an encoded sentence file. The trim word lists and ignored
 * groups are loaded first. LoadSentenceFile then feeds every sentence into a PhraseTrie and calls
 * GenerateCandidatePhrases, which asks the trie for repeated phrases, trims their edges and drops
 * redundant ones. PrintPhraseFile writes whatever remains. Candidates enter candidateMPhrases only
 * through CreatePhrase, and every step works on that list.
 */
using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    /*!
    * Classes dealing with construction of master phrases.
    *
    */
    internal sealed class MasterPhraseBuilder
    {
        /// <summary>
        /// The constructor replaces these defaults with its arguments.
        /// </summary>
        int minLen = PhraseEngineConstants.DEFAULTPHRASEMINLENGTH;
        int repeat = PhraseEngineConstants.DEFAULTPHRASEMINREPEAT;
        int independentRepeat = PhraseEngineConstants.DEFAULTPHRASEINDREPEAT;
        PhraseTrie Trie = new PhraseTrie();
        /// <summary>
        /// CreatePhrase keeps this list ordered longest first as phrases arrive.
        /// </summary>
        LazyLoadList<MasterPhrase> candidateMPhrases = new LazyLoadList<MasterPhrase>();
        /// <summary>
        /// Word codes that may be cut from a phrase's start or end, and groups passed to the trie
        /// as ignored. Each list comes from a file holding one number per line.
        /// </summary>
        UIntArray trimPrefix = new UIntArray();
        UIntArray trimSuffix = new UIntArray();
        UIntArray ignoreGroups = new UIntArray();
        public MasterPhraseBuilder(int minlen, int repeatValue, int indrepeat)
        {
            minLen = minlen;
            repeat = repeatValue;
            independentRepeat = indrepeat;
        }
        public void GenerateCandidatePhrases()
        {
            // Order matters: trimming changes the sequences that FilterPrefixes then compares.
            Trie.GeneratePhrases(this, 0, minLen, repeat, independentRepeat, ignoreGroups);
            TrimPhrases();
            FilterPrefixes(independentRepeat);
        }
        //--------------------------------------------------------------
        public void LoadIgnoreGroupFile(string ignoreGroupFile)
        {
            FillWordCodesFromTrimorGroupFiles(ignoreGroupFile, ignoreGroups, true);
        }
        public void LoadTrimFiles(string prefixTrimFile, string suffixTrimFile)
        {
            FillWordCodesFromTrimorGroupFiles(prefixTrimFile, trimPrefix, false);
            FillWordCodesFromTrimorGroupFiles(suffixTrimFile, trimSuffix, false);
        }
        //--------------------------------------------------------------
        public void LoadSentenceFile(string inputEncodedFile)
        {
            // A null dictionary and a false flag make PhraseFile send each sentence into the trie.
            // The trim and ignore lists must already be loaded, since candidates are generated
            // straight after reading.
            PhraseFile file = new PhraseFile(inputEncodedFile);
            file.ReadWordGroupAndProcess(Trie, null, false);
            GenerateCandidatePhrases();
        }
        //--------------------------------------------------------------
        public void PrintPhraseFile(string masterPhraseFile)
        {
            MasterPhrase master = null;
            // Each phrase is written as a # tag line followed by word and group lines, the layout
            // PhraseFile reads as a master file.
            using (StreamWriter writer = new StreamWriter(masterPhraseFile))
            {
                for (int i = 0; i < candidateMPhrases.Count; i++)
                {
                    master = candidateMPhrases[i];
                    writer.WriteLine("# " + master.PhraseTag);
                    master.PrintSeq(writer, true);
                }
            }
        }
        //--------------------------------------------------------------------
        private void FillWordCodesFromTrimorGroupFiles(string filename, UIntArray array, bool isGroup)
        {
            // A missing file and a non-numeric line both throw PhraseEngineException. A bad line
            // gives InvalidGroup for the ignore-group file and InvalidTrimFile for a trim file.
            if (!File.Exists(filename))
                throw new PhraseEngineException("A file specified for reading does not exist", PhraseEngineRawStatus.FileNotFound);

            using (StreamReader reader = new StreamReader(filename))
            {
                string line = string.Empty;
                uint value = 0;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    // Only empty lines are skipped. The default style of uint.TryParse accepts
                    // spaces around a number, but a line of spaces alone fails.
                    if (!string.IsNullOrEmpty(line))
                    {
                        if (!uint.TryParse(line, out value))
                        {
                            if (isGroup)
                                throw new PhraseEngineException("An invalid group was specified (either negative or > NumGroups)", PhraseEngineRawStatus.InvalidGroup);
                            throw new PhraseEngineException(string.Format("There was a problem in {0} supplied to the finder", filename), PhraseEngineRawStatus.InvalidTrimFile);
                        }
                        array.Add(value);
                    }
                }
            }
        }
         //---------------------------------------------------------
        private void FilterPrefixes(int independentRepeat)
        {
            // For each phrase, later phrases are removed if they are its prefix. They are also
            // removed if they occur inside it and their Count exceeds its Count by less than
            // independentRepeat. Example: with independentRepeat 2 and an outer phrase counted 5,
            // an inner phrase counted 6 is removed, while one counted 7 stays.
            MasterPhrase p1 = null;
            MasterPhrase p2 = null;
            bool ftnval = false;
            for (var i = 0; i < candidateMPhrases.Count; i++)
            {
                p1 = candidateMPhrases[i];
                for (var j = i + 1; j < candidateMPhrases.Count; j++)
                {
                    p2 = candidateMPhrases[j];
                    ftnval = false;
                    if (p2.IsSamePhrase(p1))
                    {
                        ftnval = true;
                    }
                    else if (p2.IsSubPhrase(p1) &&
                      (p2.Count - p1.Count < independentRepeat))
                    {
                        ftnval = true;
                    }

                    if (ftnval)
                    {
                        candidateMPhrases.RemoveAt(j);
                        j--; // since another element will be shifted to left in the list (ie: the next element)
                    }
                }
            }
        }
        //----------------------------------------------
        private void TrimPhrases()
        {
            // pre and suf start at -1, so pre+1 is the number of leading words found in the prefix
            // list and suf+1 the number of trailing words found in the suffix list. The suffix
            // scan stops before index 0.
            for (var i = 0; i < candidateMPhrases.Count; i++)
            {
                MasterPhrase p = candidateMPhrases[i];
                UIntArray seq = p.Sequence;
                int len = seq.GetSize();
                int pre = -1;
                int suf = -1;
                int k = 0;
                // prefix
                for (; k < len; k++)
                {
                    if (!trimPrefix.Contains(seq[k]))
                        break;
                    else
                        pre++;
                }
                // suffix
                for (k = len - 1; k > 0; k--)
                {
                    if (!trimSuffix.Contains(seq[k]))
                        break;
                    else
                        suf++;
                }
                // This test means the words left after both trims number at least minLen. Example:
                // 7 words with 1 prefix word (pre 0), 2 suffix words (suf 1) and minLen 3 give 5 >
                // 3, so the phrase is kept with 4 words.
                if ((len - suf - 1) > (pre + minLen))
                {
                    if (pre >= 0)
                        p.TrimStart(pre + 1);
                    if (suf >= 0)
                        p.TrimEnd(suf + 1);
                }
                else
                {
                    // REMOVE this phrase
                    candidateMPhrases.RemoveAt(i);
                    // Step back so the element shifted into slot i is not skipped.
                    i--;
                }
            }
        }

        /// <summary>
        /// Builds a MasterPhrase from the node's whole word and group sequences and inserts it
        /// before the first strictly shorter phrase. The list thus stays longest first, and equal
        /// lengths keep their arrival order. Example: lengths 6,4,4,3 plus a new 4 give 6,4,4,4,3.
        /// </summary>
        public void CreatePhrase(PhraseTrieNode phraseTrieNode)
        {
            UIntArray seq = new UIntArray();
            phraseTrieNode.GetWholeSeq(seq);
            UIntArray groups = new UIntArray();
            phraseTrieNode.GetWholeGroupSeq(groups);
            MasterPhrase m = new MasterPhrase(seq, groups, phraseTrieNode.Count, phraseTrieNode.Tag, phraseTrieNode.SentStart, phraseTrieNode.Length);
            // * insert 'm' so as the candidateMPhrases are sorted by the length of phrases,
            // * which is the number of words -> m.Sequence.GetSize().

            // Initialize boolean
            bool flag = false;
            MasterPhrase mTmp = null;
            int seqsize = m.Sequence.GetSize();
            for (int i = 0; i < candidateMPhrases.Count; i++)
            {
                mTmp = candidateMPhrases[i];
                if (seqsize > mTmp.Sequence.GetSize()) // primary sort by number of words
                {
                    candidateMPhrases.Insert(i, m);
                    flag = true;
                    break;
                }
            }
            if (!flag)
                candidateMPhrases.Add(m);
        }
    }
}
