/*
 * Walks backward, word by word, through the BIGROUP-style section numbers of a provision, treating
 * numbers that sit next to each other, and the punctuation joining them, as one run that callers
 * read from its end. Initialize filters the provision's section numbers, starts on the last word
 * of the last one and loads that sentence's word codes. GetNextWord then steps to the preceding
 * word: inside the same number, into the previous number, or onto a joining punctuation word, and
 * it sets END_OF_NUM when nothing joins. The Check and GetNext helpers each advance once and then
 * test or decode the word reached, while ResetSearchOfNumbers restarts the walk at the next
 * earlier number. All of these share the list, sentence and word positions kept in the fields.
 */
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using static VALTEBEX.VELROVEX.Analyzer.Parser.StatusOfIterator;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    public class NumbersIterator
    {
        /// <summary>
        /// Largest space count between two neighbouring words for them still to be joined into one
        /// number run.
        /// </summary>
        public const int MAX_SPACES_BETWEEN_PARTS = 2;
        public StatusOfIterator CurrentStatus { get { return mCurrentStatus; } set { mCurrentStatus = value; } }
        public int BeginIndex { get { return mBeginIndex; } }
        public int CurrentIndex { get { return mCurrentIndex; } }
        public SectionNumberTextList AvoidNumList { get { return mAvoidNumList; } }

        private WordEncoder mEncoder;
        private JargonList mJargonList;

        /// <summary>
        /// Position-indexed copy of the filtered numbers that the walk steps through; mAvoidNumList
        /// holds the same numbers for IsNumListEmpty and FindAvoidNumberIndex.
        /// </summary>
        private SectionNumberTextList mFullNumList = new SectionNumberTextList();
        private SectionNumberTextList mAvoidNumList = new SectionNumberTextList();
        private StatusOfIterator mCurrentStatus;

        private bool mPointToNumber;        // otherwise point to word
        private bool mIsBeginNumber;
        /// <summary>
        /// Index of the number where the current run began; mCurrentIndex is the index of the
        /// number now being read.
        /// </summary>
        private int mBeginIndex;
        private int mCurrentIndex;
        /// <summary>
        /// Index of the next earlier number still to visit, one below the current one; -1 means
        /// none remain.
        /// </summary>
        private int mCurrentNumberPosition = -1;
        private SectionNumberText mCurrentNumber;
        /// <summary>
        /// Count of words of the current number that lie before the current word; it is 0 on the
        /// number's first word.
        /// </summary>
        private int mWordInNumber;

        private int mCurrentSentence;
        private int mCurrentWord;
        private List<Sentence> mSentences;
        /// <summary>
        /// Encoded code of the current word, read back to text through mEncoder.
        /// </summary>
        private int mCurrentWordValue;
        private UIntArray mCurrentNumberArray = new UIntArray();
        /// <summary>
        /// Word codes of sentence mCurrentSentence, indexed by mCurrentWord.
        /// </summary>
        private UIntArray mWordsInSentArray = new UIntArray();

        /// <summary>
        /// Leaving the position at -1 makes ResetSearchOfNumbers return false until Initialize has
        /// found numbers.
        /// </summary>
        public NumbersIterator()
        {
            mEncoder = null;
            mJargonList = null;
            mFullNumList = null;
            mCurrentNumberPosition = -1;
            mCurrentNumber = null;
            mCurrentNumberArray.RemoveAll();
            mSentences = null;
            mWordsInSentArray.RemoveAll();
        }

        public void Initialize(Provision aProv)
        {
            mCurrentStatus = StatusOfIterator.POSSIBLE;
            // Makes the first GetNextWord call stay on the starting word instead of moving.
            mIsBeginNumber = true;
            mPointToNumber = true;
            mEncoder = Jargons.Instance.WordEncoder;
            mJargonList = aProv.JargonList;

            // Only detect BIGROUP
            mAvoidNumList.Clear();
            mAvoidNumList.CopyFrom(aProv.SectionNumbers);
            // Non-BIGROUP entries are collected first and removed after the loop, so the list is
            // not changed while it is being enumerated.
            SectionNumberTextList deleteList = new SectionNumberTextList();
            foreach (SectionNumberText aNum in mAvoidNumList)
            {
                if (aNum.FirstPart.Style != SectionNumberStyle.BIGROUP)
                {
                    deleteList.Add(aNum);
                }
            }
            foreach (SectionNumberText aNum in deleteList)
            {
                mAvoidNumList.Remove(aNum);
            }

            // Only proceed if there are BIGROUP numbers
            if (IsNumListEmpty() == true)
            {
                // Returns before any list, sentence or word position is set up.
                return;
            }

            mFullNumList = new SectionNumberTextList();
            mFullNumList.CopyFrom(mAvoidNumList);

            int odwrsaCount = mFullNumList.Count;
            // Example: with 3 BIGROUP numbers, both indexes start at 2, the last number.
            mCurrentIndex = mBeginIndex = odwrsaCount - 1;

            mCurrentNumberPosition = mFullNumList.UpperBound;
            mCurrentNumber = mFullNumList[mCurrentNumberPosition];
            // Takes the last number as current and leaves the position on the one before it.
            mCurrentNumberPosition--;

            mCurrentNumberArray.RemoveAll();
            mCurrentNumber.GetOriginalWordCodes(ref mCurrentNumberArray);
            // Example: a number made of 3 word codes gives 2, so two steps inside it reach its
            // first word.
            mWordInNumber = mCurrentNumberArray.GetUpperBound();

            // The walk starts on the last word of the last number, in the sentence where it ends.
            Point atEnd = mCurrentNumber.Location.End;
            mCurrentSentence = atEnd.OffsetSentence;
            mCurrentWord = atEnd.OffsetWord;

            mSentences = aProv.Sentences;
            Sentence currentSent = mSentences[mCurrentSentence];
            mWordsInSentArray.RemoveAll();
            mWordsInSentArray.CopyFrom(currentSent.OriginalWordCodes);
            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];
        }

        /// <summary>
        /// Decision order when on a number: first finish its own words, then jump to an adjacent
        /// number, then move onto a joining punctuation word; from such a word only a step into the
        /// previous number is allowed.
        /// </summary>
        public void GetNextWord()
        {
            if (mIsBeginNumber == true)
            {
                mIsBeginNumber = false;
                return;
            }
            if (CurrentStatus == POSSIBLE)
            {
                if (mPointToNumber == true)
                {
                    if (IsWithinNumber() == true)
                    {
                        ProgressWithinNumber();
                        return;
                    }

                    if (AreSuccessiveNumbers() == true)
                    {
                        ProgressFromNumberToNumber();
                        return;
                    }

                    if (IsWordAfterNumber() == true)
                    {
                        ProgressToNextWord();
                        return;
                    }

                    // No joining rule matched, so the run ends; later calls do nothing because the
                    // status is no longer POSSIBLE.
                    CurrentStatus = END_OF_NUM;
                }
                else
                {
                    if (IsNumberAfterWord() == true)
                    {
                        ProgressFromWordToNumber();
                        return;
                    }

                    CurrentStatus = END_OF_NUM;
                }
            }
        }

        /// <summary>
        /// True when no earlier number remains or the next earlier number ends in an earlier
        /// sentence than the current one, meaning the sentence word codes must be reloaded.
        /// </summary>
        public bool IsFirstNumberInSentence()
        {
            int pos = mCurrentNumberPosition;
            if (mCurrentNumberPosition != -1)
            {
                SectionNumberText aNum = mFullNumList[pos];
                pos--;
                if (aNum != null)
                {
                    return aNum.Location.End.OffsetSentence < mCurrentSentence;
                }
            }
            return true;
        }

        public bool ResetSearchOfNumbers()
        {
            // Read before the position moves, because it inspects the number at the current
            // position.
            bool isFirstNumInSent = IsFirstNumberInSentence();

            if (mCurrentNumberPosition == -1)
            {
                return false;
            }
            mIsBeginNumber = true;
            mPointToNumber = true;

            // The new run starts one index lower and records that index as its beginning.
            mCurrentIndex--;
            mBeginIndex = mCurrentIndex;
            mCurrentNumber = mFullNumList[mCurrentNumberPosition];
            mCurrentNumberPosition--;

            mCurrentNumberArray.RemoveAll();
            mCurrentNumber.GetOriginalWordCodes(ref mCurrentNumberArray);
            mWordInNumber = mCurrentNumberArray.GetUpperBound();

            Point atEnd = mCurrentNumber.Location.End;
            mCurrentWord = atEnd.OffsetWord;
            // When the next number ends in the same sentence, the loaded word codes and
            // mCurrentSentence are kept.
            if (isFirstNumInSent == true)
            {
                mCurrentSentence = atEnd.OffsetSentence;
                Sentence currentSent = mSentences.ElementAt(mCurrentSentence);
                mWordsInSentArray.CopyFrom(currentSent.OriginalWordCodes);
            }

            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];

            mCurrentStatus = POSSIBLE;
            return true;
        }

        /// <summary>
        /// On a match the run is closed with END_OF_NUM so further stepping stops.
        /// </summary>
        public bool CheckIDJargon()
        {
            if (CheckForIDOrZipJargon(false) == true)
            {
                CurrentStatus = END_OF_NUM;
                return true;
            }
            return false;
        }

        public bool CheckZIPJargon()
        {
            if (CheckForIDOrZipJargon(true) == true)
            {
                CurrentStatus = END_OF_NUM;
                return true;
            }
            return false;
        }

        public bool CheckForIDOrZipJargon(bool zipCodeTypeJargon)
        {
            // The very first word of the first sentence counts as a match.
            if (mCurrentSentence == 0 && mCurrentWord == 0)
            {
                return true;
            }
            // Only tested on the first word of the current number; any earlier word inside it
            // gives false.
            if (mWordInNumber > 0)
            {
                return false;
            }

            Point at = mCurrentNumber.Location.Start;
            if (zipCodeTypeJargon == true)
            {
                // ZIP-style check succeeds if any of the zip code, address, town or state jargon
                // types is found before the number's start.
                return ((mJargonList.FindJargonTypeBefore(JargonTypes.ZIP_CODE, at) != null) ||
                        (mJargonList.FindJargonTypeBefore(JargonTypes.ADDRESS, at) != null) ||
                        (mJargonList.FindJargonTypeBefore(JargonTypes.CI_OR_TOWN, at) != null) ||
                        (mJargonList.FindJargonTypeBefore(JargonTypes.STATE, at) != null));
            }
            return (mJargonList.FindJargonTypeBefore(JargonTypes.PO_BOX_NUMBER, at) != null);
        }

        /// <summary>
        /// Advances one word, then requires a numeric word whose decoded text has exactly the given
        /// length.
        /// </summary>
        public bool CheckNextDigits(int aDigitsToCheck)
        {
            GetNextWord();
            return (CurrentStatus != END_OF_NUM && IsNumber() == true && mEncoder.Decode(mCurrentWordValue).Length == aDigitsToCheck);
        }

        /// <summary>
        /// Advances one word, then requires a non-numeric word that matches the given character.
        /// </summary>
        public bool CheckNextPunc(char aPuncToCheck)
        {
            GetNextWord();
            return (CurrentStatus != END_OF_NUM && IsNumber() == false &&
                     StringUtil.IsCharacter(mEncoder.Decode(mCurrentWordValue), aPuncToCheck));
        }

        public string GetNextValue()
        {
            GetNextWord();
            if (CurrentStatus != END_OF_NUM)
            {
                return mEncoder.Decode(mCurrentWordValue);
            }
            // Empty once the run has ended.
            return string.Empty;
        }

        public char GetNextPunc()
        {
            string sValue = GetNextValue();
            if (IsNumber() == true || string.IsNullOrEmpty(sValue))
            {
                // A space stands for "no punctuation", returned for numeric words or an empty
                // value.
                return ' ';
            }
            return sValue[0];
        }

        /// <summary>
        /// Returns the length of the decoded numeric word, or 0 when the run ended or the word is
        /// not numeric.
        /// </summary>
        public int GetNextDigits()
        {
            GetNextWord();
            if (CurrentStatus != END_OF_NUM && (IsNumber() == true))
            {
                return mEncoder.Decode(mCurrentWordValue).Length;
            }
            return 0;
        }

        public bool IsNumber()
        {
            // False whenever the walk sits on a joining word, even if that word starts with a
            // digit.
            return (mPointToNumber == true && mEncoder.IsFirstCharacterNumeric(mCurrentWordValue) == true);
        }

        public bool IsWordACloseParen()
        {
            return (StringUtil.IsCharacter(mEncoder.Decode(mCurrentWordValue), ')'));
        }

        public bool IsWordEndOfSent()
        {
            bool isPeriod = (StringUtil.IsCharacter(mEncoder.Decode(mCurrentWordValue), '.'));
            // Also requires the word to be the last in the loaded sentence.
            bool isLastWordInSent = mCurrentWord == mWordsInSentArray.GetUpperBound();
            return isPeriod && isLastWordInSent;
        }

        public bool IsNumListEmpty()
        {
            return (mAvoidNumList.IsEmpty == true);
        }

        /// <summary>
        /// Linear search with ordinal comparison; returns the index of the first number whose text
        /// matches, or -1 when none does or the list is empty.
        /// </summary>
        public int FindAvoidNumberIndex(string sNumber)
        {
            int curIndex = -1;
            bool foundIt = false;
            string curStr = null;
            foreach (SectionNumberText aNum in mAvoidNumList)
            {
                curIndex++;
                aNum.GetElementText(out curStr);
                // Compare with section numbers
                if (string.CompareOrdinal(sNumber, curStr) == 0)
                {
                    foundIt = true;
                    break;
                }
            }
            if (foundIt == false)
            {
                curIndex = -1;
            }
            return curIndex;
        }

        private bool IsWithinNumber()
        {
            return (mWordInNumber > 0);
        }

        private bool AreSuccessiveNumbers()
        {
            // Requires another number at word distance -1 from the current one, a spaced
            // punctuation code on the current or preceding word, and at most
            // MAX_SPACES_BETWEEN_PARTS spaces between them.
            if (mFullNumList.FindAtWordDistance(mCurrentNumber, -1) != null)
            {
                int cwValue = (int)mWordsInSentArray[mCurrentWord - 1];
                if (mEncoder.IsAvoidNumWithSpacePunc(mCurrentWordValue) ||
                    mEncoder.IsAvoidNumWithSpacePunc(cwValue))
                {
                    if (mSentences[mCurrentSentence].GetSpacesCount(mCurrentWord - 1, mCurrentWord) <= MAX_SPACES_BETWEEN_PARTS)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsWordAfterNumber()
        {
            // On the first word of a sentence there is no earlier word to join, so this gives
            // false.
            if (mCurrentWord > 0)
            {
                int wordBeforeValue = (int)mWordsInSentArray[mCurrentWord - 1];
                // The preceding word must be an avoid-number punctuation code, and the gap before
                // the current word must not exceed MAX_SPACES_BETWEEN_PARTS.
                if (mEncoder.IsAvoidNumPunc(wordBeforeValue) == true)
                {
                    if ((mEncoder.IsAvoidNumWithSpacePunc(wordBeforeValue) == true && mSentences.ElementAt(mCurrentSentence).GetSpacesCount(mCurrentWord - 1, mCurrentWord) <= MAX_SPACES_BETWEEN_PARTS) ||
                        (mEncoder.IsAvoidNumWithSpacePunc(wordBeforeValue) == false && mSentences.ElementAt(mCurrentSentence).GetSpacesCount(mCurrentWord - 1, mCurrentWord) <= MAX_SPACES_BETWEEN_PARTS))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsNumberAfterWord()
        {
            // From a joining word, requires another number at word distance -2 from the current
            // number, with the joining word between them.
            if (mFullNumList.FindAtWordDistance(mCurrentNumber, -2) != null)
            {
                int pos = mCurrentNumberPosition;
                SectionNumberText nextNum = mFullNumList[pos];
                pos--;

                // Accepted when a digit word precedes a spaced punctuation word, or the current
                // word is avoid-number punctuation, with the space limit holding in both cases.
                int wordBeforeValue = (int)mWordsInSentArray[mCurrentWord - 1];
                if ((mEncoder.IsFirstCharacterNumeric(wordBeforeValue) == true &&
                     mEncoder.IsAvoidNumWithSpacePunc(mCurrentWordValue) == true && mSentences.ElementAt(mCurrentSentence).GetSpacesCount(mCurrentWord - 1, mCurrentWord) <= MAX_SPACES_BETWEEN_PARTS) ||
                    (mEncoder.IsAvoidNumPunc(mCurrentWordValue) == true && mSentences.ElementAt(mCurrentSentence).GetSpacesCount(mCurrentWord - 1, mCurrentWord) <= MAX_SPACES_BETWEEN_PARTS))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps one word back inside the same number and counts down its remaining words.
        /// </summary>
        private void ProgressWithinNumber()
        {
            mWordInNumber--;
            mCurrentWord--;
            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];
        }

        /// <summary>
        /// Switches to the next earlier number, whose last word is the word just before the current
        /// one, and reloads its word count.
        /// </summary>
        private void ProgressFromNumberToNumber()
        {
            mCurrentNumber = mFullNumList[mCurrentNumberPosition];
            mCurrentNumberPosition--;
            mCurrentIndex--;
            mCurrentWord--;
            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];

            mCurrentNumberArray.RemoveAll();
            mCurrentNumber.GetOriginalWordCodes(ref mCurrentNumberArray);
            mWordInNumber = mCurrentNumberArray.GetUpperBound();
        }

        /// <summary>
        /// Leaves the number to stand on the preceding joining word, so IsNumber now gives false.
        /// </summary>
        private void ProgressToNextWord()
        {
            mPointToNumber = false;
            mCurrentWord--;
            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];
        }

        /// <summary>
        /// The preceding word is the last word of the next earlier number, which becomes current
        /// with its word count reloaded.
        /// </summary>
        private void ProgressFromWordToNumber()
        {
            mPointToNumber = true;
            mCurrentWord--;
            mCurrentWordValue = (int)mWordsInSentArray[mCurrentWord];

            mCurrentNumber = mFullNumList[mCurrentNumberPosition];
            mCurrentNumberPosition--;
            mCurrentIndex--;

            mCurrentNumberArray.RemoveAll();
            mCurrentNumber.GetOriginalWordCodes(ref mCurrentNumberArray);
            mWordInNumber = mCurrentNumberArray.GetUpperBound();
        }
    }
}
