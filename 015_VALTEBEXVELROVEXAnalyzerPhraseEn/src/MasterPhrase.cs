/*
 * Holds one phrase as a sequence of word codes with a parallel sequence of group codes, plus its
 * tag, start, length and repeat count. Builders compare and trim phrases with IsSamePhrase,
 * IsSubPhrase, TrimStart and TrimEnd. Matching uses a set of counters, one per window of word
 * positions: InitCount sizes the counters for a sentence and must run first, AddMatch records
 * hits, and HasEnoughMatches and GetFirstWordPosition read one window.
 */
using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class MasterPhrase
    {
        /// <summary>
        /// Marked ThreadStatic, so each thread numbers its phrases from zero on its own; both
        /// constructors post-increment it to give each phrase its ID.
        /// </summary>
        [ThreadStatic]
        private static int _maxID;
        /// <summary>
        /// Print shows Start and _phraseLength; TrimStart moves Start forward, and both trims
        /// shrink the length.
        /// </summary>
        private int _phraseLength;
        private string Tag { get; set; }
        private int Start { get; set; }
        private int ID { get; set; }
        // sequence of words which form the phrase
        public UIntArray Sequence { get; set; }
        // sequence of groups corresponding to the words in the sequence above
        public UIntArray GroupSequence { get; set; }
        // number of times chosen phrase repeats
        public int Count { get; set; }
        // tag to describe this phrase
        public string PhraseTag { get; set; }
        /// <summary>
        /// Misses allowed per window: HasEnoughMatches needs the Sequence size minus this many
        /// hits.
        /// </summary>
        public int MaxMismatches { get; set; }
        public bool FoundMatch { get; set; }
        public double WindowLengthMultiplier { get; set; }
        /// <summary>
        /// InitCount sizes both arrays. _firstWordPosArray keeps the first word position seen in
        /// each window, with uint.MaxValue meaning none yet. _matchArray keeps the hit count of
        /// each window.
        /// </summary>
        private readonly UIntArray _firstWordPosArray = new UIntArray();
        private readonly UIntArray _matchArray = new UIntArray();
        public MasterPhrase(UIntArray seq, UIntArray groupseq, int count, string tag, int start, int length)
        {
            Sequence = new UIntArray();
            GroupSequence = new UIntArray();
            Count = count;
            Tag = tag;
            Start = start;
            _phraseLength = length;
            ID = _maxID++;
            Sequence.InsertAt(0, seq);
            GroupSequence.InsertAt(0, groupseq);
            // Generated tags follow the ID, so the third phrase made on a thread through this
            // constructor is tagged p2.
            PhraseTag = string.Format("p{0}", ID);

            WindowLengthMultiplier = 1.0;
        }
        public MasterPhrase(UIntArray seq, UIntArray groupseq, string phrasetag)
        {
            Sequence = new UIntArray();
            GroupSequence = new UIntArray();
            Count = 0;
            Start = 0;
            _phraseLength = seq.GetSize();
            ID = _maxID++;
            Tag = "_NoTag_";
            Sequence.InsertAt(0, seq);
            GroupSequence.InsertAt(0, groupseq);
            PhraseTag = phrasetag;

            WindowLengthMultiplier = 1.0;
        }
        /// <summary>
        /// True when this phrase's words equal the opening words of the other phrase, so [4,7]
        /// against [4,7,9] gives true but [4,7,9] against [4,7] gives false.
        /// </summary>
        public bool IsSamePhrase(MasterPhrase potentialSamePhrase)
        {
            return IsMatch(potentialSamePhrase.Sequence, 0);
        }
        /// <summary>
        /// Compares every word of this phrase with seq from offset start on. If seq runs out first,
        /// the loop ends early, i falls short of the length, and the result is false.
        /// </summary>
        private bool IsMatch(UIntArray seq, int start)
        {
            int i;
            int currentPhraseLen = Sequence.GetSize();
            int checkPhraseLen = seq.GetSize();
            for (i = 0; i < currentPhraseLen && i + start < checkPhraseLen; i++)
            {
                if (Sequence[i] != seq[i + start])
                {
                    return false;
                }
            }

            return (i == currentPhraseLen);
        }
        /// <summary>
        /// Tries offsets 1 through the length difference; offset 0 is left to IsSamePhrase. A
        /// 2-word phrase inside a 5-word one is tried at offsets 1, 2 and 3.
        /// </summary>
        public bool IsSubPhrase(MasterPhrase potentialSuperPhrase)
        {
            UIntArray superSeq = potentialSuperPhrase.Sequence;
            int limit = potentialSuperPhrase.Sequence.GetSize() - Sequence.GetSize();
            for (int start = 1; start <= limit; start++)
            {
                if (IsMatch(superSeq, start))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Drops the same leading num entries from words and groups, so the two stay paired.
        /// </summary>
        public void TrimStart(int num)
        {
            Start += num;
            _phraseLength -= num;
            Sequence.RemoveAt(0, num);
            GroupSequence.RemoveAt(0, num);
        }
        /// <summary>
        /// GroupSequence is left untrimmed here, unlike TrimStart; groups past the end pair with no word.
        /// </summary>
        public void TrimEnd(int num)
        {
            _phraseLength -= num;
            Sequence.RemoveAt(Sequence.GetSize() - num, num);
        }
        /// <summary>
        /// A hit counts toward its own window and both neighbours, so the windows overlap. With
        /// multiplier 1.0 and 4 words, position 9 falls in window 2 and raises the counts of
        /// windows 1, 2 and 3. Each window keeps only the first position recorded in it.
        /// </summary>
        public void AddMatch(int wordPos)
        {
            int ap1 = GetWindowArrayIndex(wordPos);
            if (ap1 > 0 && _firstWordPosArray[ap1 - 1] == uint.MaxValue)
            {
                _firstWordPosArray[ap1 - 1] = (uint)wordPos;
            }
            if (_firstWordPosArray[ap1] == uint.MaxValue)
            {
                _firstWordPosArray[ap1] = (uint)wordPos;
            }
            if (_firstWordPosArray[ap1 + 1] == uint.MaxValue)
            {
                _firstWordPosArray[ap1 + 1] = (uint)wordPos;
            }

            if (ap1 > 0)
                _matchArray[ap1 - 1]++;
            _matchArray[ap1]++;
            _matchArray[ap1 + 1]++;

        }
        /// <summary>
        /// Makes entries up to two past the window of the sentence end, so that AddMatch's ap1+1
        /// stays in range. For sentLen 10 and 4 words the end window is 2, so five entries, 0 to 4,
        /// are made. It also resets FoundMatch.
        /// </summary>
        public void InitCount(int sentLen)
        {
            int q = GetWindowArrayIndex(sentLen) + 2;
            for (int i = 0; i <= q; i++)
            {
                _matchArray.InsertAt(i, 0u);
                _firstWordPosArray.InsertAt(i, uint.MaxValue);
            }
            FoundMatch = false;
        }

        // This function takes a position (the window position) and returns true if the matches located are enough.
        public bool HasEnoughMatches(int wordPos)
        {
            // Example: 5 words with MaxMismatches 2 need at least 3 hits in the window.
            int count = Sequence.GetSize() - MaxMismatches;
            int ap1 = GetWindowArrayIndex(wordPos);
            if (_matchArray[ap1] >= count)
                FoundMatch = true;
            else
                FoundMatch = false;
            return FoundMatch;
        }
        /// <summary>
        /// Writes tag(start;length: count): and then the word codes on one line.
        /// </summary>
        public void Print(StreamWriter writer)
        {
            writer.Write(PhraseTag + "(");
            writer.Write(Start);
            writer.Write(";");
            writer.Write(_phraseLength);
            writer.Write(": ");
            writer.Write(Count);
            writer.Write("): ");

            int arrayLength = Sequence.GetSize();
            for (int i = 0; i < arrayLength; i++)
            {
                writer.Write(Sequence[i]);
                writer.Write(string.Empty);
            }
            writer.WriteLine();
        }
        /// <summary>
        /// With groups, each line holds a word code and its group, the layout PhraseFile reads back
        /// after a # tag header.
        /// </summary>
        public void PrintSeq(StreamWriter writer, bool withGrps)
        {
            int arrayLength = Sequence.GetSize();
            if (withGrps == false)
            {
                for (int i = 0; i < arrayLength; i++)
                {
                    writer.Write(Sequence[i]);
                    writer.Write(" ");
                }
            }
            else
            {
                for (int i = 0; i < arrayLength; i++)
                {
                    writer.Write(Sequence[i]);
                    writer.Write(" ");
                    writer.Write(GroupSequence[i]);
                    writer.WriteLine();
                }
            }
        }
        public uint GetFirstWordPosition(int wordPos)
        {
            return _firstWordPosArray[GetWindowArrayIndex(wordPos)];
        }
        /// <summary>
        /// The window width is the multiplier times the word count, and the quotient is truncated.
        /// </summary>
        private int GetWindowArrayIndex(int wordPos)
        {
            return (int)(wordPos / (WindowLengthMultiplier * Sequence.GetSize()));
        }
    }
}
