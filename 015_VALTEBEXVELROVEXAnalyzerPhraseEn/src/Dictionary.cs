/*
 * Holds the registered master phrases and, for each sequence code, the phrases that contain it, so
 * a scan only checks phrases sharing a code with the current position. PutMasterPhase sets a
 * phrase's mismatch allowance and indexes it under each of its codes. ProcessSequence resets every
 * phrase's counters, walks the sequence, and hands a phrase to EditDistance.FindAllMatches once
 * that phrase reports enough hits, collecting results in one shared list. PrintConfirmMatches
 * appends that list to a file.
 */
using System.Collections.Generic;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class Dictionary
    {
        /// <summary>
        /// Every registered phrase in insertion order; ProcessSequence resets each one before a
        /// scan.
        /// </summary>
        private LazyLoadList<MasterPhrase> masterPhrasesList = new LazyLoadList<MasterPhrase>();
        /// <summary>
        /// Maps a code to the phrases whose sequence contains it; a phrase is listed once per
        /// distinct code.
        /// </summary>
        private Dictionary<uint, LazyLoadList<MasterPhrase>> masterPhrasesCollection = new Dictionary<uint, LazyLoadList<MasterPhrase>>();
        private EditDistance editDistance;
        private double phraseWindowLengthMultiplier;
        /// <summary>
        /// Matches from every processed sequence accumulate here; nothing in this class clears the
        /// list.
        /// </summary>
        private LazyLoadList<ConformMatch> conformMatches = new LazyLoadList<ConformMatch>();

        public Dictionary(uint maxCost, uint minMatch, double maxMismatchFrac, string costFileName)
        {
            this.editDistance = new EditDistance(maxCost, minMatch, maxMismatchFrac, costFileName);
            // Fixed at 2 and copied into each phrase as it is added.
            this.phraseWindowLengthMultiplier = 2;
        }

        public LazyLoadList<MasterPhrase> GetCodePhraseArray(uint code)
        {
            // Returns null, not an empty list, for a code that no phrase contains, so callers must
            // check for it.
            if (code >= 0 && this.masterPhrasesCollection.ContainsKey(code))
            {
                return this.masterPhrasesCollection[code];
            }
            return null;
        }

        public void PutMasterPhase(MasterPhrase masterPhrase)
        {
            if (this.editDistance != null)
            {
                // Tags starting with "U" allow no mismatches; other phrases get CalcMaxMisMatches
                // of their sequence length.
                masterPhrase.MaxMismatches = masterPhrase.PhraseTag.StartsWith("U") ? 0 : (int)this.editDistance.CalcMaxMisMatches((uint)masterPhrase.Sequence.GetSize());
                masterPhrase.WindowLengthMultiplier = this.phraseWindowLengthMultiplier;
                this.masterPhrasesList.Add(masterPhrase);
                LazyLoadList<MasterPhrase> masterPhrases = null;
                foreach (uint seqEl in masterPhrase.Sequence)
                {
                    masterPhrases = null;
                    if (this.masterPhrasesCollection.ContainsKey(seqEl))
                        masterPhrases = masterPhrasesCollection[seqEl];
                    if (masterPhrases == null || masterPhrases.Count == 0)
                    {
                        masterPhrases = new LazyLoadList<MasterPhrase>();
                        this.masterPhrasesCollection.Add(seqEl, masterPhrases);
                    }
                    // A code repeated inside one phrase reaches this list more than once; the
                    // check keeps a single entry.
                    if (!masterPhrases.Contains(masterPhrase))
                    {
                        masterPhrases.Add(masterPhrase);
                    }
                }
            }
        }

        public void PrintMasterPhrases(StreamWriter writer)
        {
            MasterPhrase masterPhrase = null;
            for (int i = 0; i < this.masterPhrasesList.Count; i++)
            {
                masterPhrase = this.masterPhrasesList[i];
                writer.Write("Phrase[");
                writer.Write(i);
                writer.Write("] = ");
                masterPhrase.Print(writer);
                writer.Write("First elt = ");
                writer.Write(masterPhrase.Sequence[0]);
                writer.WriteLine();
            }
        }

        public void ProcessSequence(UIntArray seq, UIntArray groupSeq, string tag)
        {
            if (this.editDistance != null)
            {
                int size = seq.GetSize();
                for (int i = 0; i < this.masterPhrasesList.Count; i++)
                {
                    // Counters are reset for all phrases, not only those hit, so no count carries
                    // over from an earlier sequence.
                    this.masterPhrasesList[i].InitCount(size);
                }
                uint conformSeqEl = 0;
                LazyLoadList<MasterPhrase> masterPhrases = null;
                for (int col = 0; col < size; col++)
                {
                    conformSeqEl = seq[col];
                    masterPhrases = GetCodePhraseArray(conformSeqEl);
                    if (masterPhrases != null)
                    {
                        foreach (MasterPhrase masterPhrase in masterPhrases)
                        {
                            // While a phrase's FoundMatch is true it is skipped for the rest of
                            // this sequence.
                            if (!masterPhrase.FoundMatch)
                            {
                                masterPhrase.AddMatch(col);
                                if (masterPhrase.HasEnoughMatches(col))
                                {
                                    // The search window starts at the position
                                    // GetFirstWordPosition derives from this column, and results
                                    // go into the shared conformMatches list.
                                    this.editDistance.FindAllMatches(seq, groupSeq, tag, masterPhrase.GetFirstWordPosition(col), masterPhrase, this.conformMatches);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void PrintConfirmMatches(string filename)
        {
            // Opened in append mode, so repeated calls add to the file; each line holds phrase
            // tag, sequence tag, start, length, cost and summary separated by " ; ".
            using (StreamWriter writer = new StreamWriter(filename, true))
            {
                ConformMatch match = null;
                for (int i = 0; i < this.conformMatches.Count; i++)
                {
                    match = this.conformMatches[i];
                    writer.Write(match.MasterPhrase.PhraseTag);
                    writer.Write(" ; ");
                    writer.Write(match.Tag);
                    writer.Write(" ; ");
                    writer.Write(match.Start);
                    writer.Write(" ; ");
                    writer.Write(match.Length);
                    writer.Write(" ; ");
                    writer.Write(match.Cost);
                    writer.Write(" ; ");
                    writer.Write(match.EditSequence);
                    writer.WriteLine();
                }
            }
        }
    }
}
