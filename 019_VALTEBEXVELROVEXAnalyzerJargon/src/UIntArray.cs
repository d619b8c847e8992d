using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Common;
using System.Collections;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// an array of unsigned integers. It behaves like the STL vector
    /// template. Please refer to that documentation for behavior.
    /// 
    /// Also, note that it is expensive to MOVE an UIntArray in memory and
    /// re-define it. This could have negative performance implications. Try not to use
    /// new UIntArray but use RemoveAll() if you don't have to.
    /// 
    /// </summary>
    public class UIntArray : List<uint>, IDisposable
    {
        /// <summary>
        /// Gets the Array of ints
        /// </summary>
        public List<uint> Array
        {
            // Returns this object itself, not a copy, so changes made through it change this
            // array.
            get { return this; }
        }
        /// <summary>
        /// Gets the upper bound of the Array
        /// </summary>
        public int UpperBound
        {
            get
            {
                // Yields -1 when the array is empty; GetUpperBound behaves the same way.
                return this.Count - 1;
            }
        }

        #region Constructor(s) Destructor
        /// <summary>
        /// default constructor
        /// </summary>
        public UIntArray()
        {

        }

        /// <summary>
        /// copy constuctor
        /// </summary>
        /// <param name="aSrc"></param>
        public UIntArray(UIntArray aSrc)
        {
            // A null aSrc makes AddRange throw ArgumentNullException.
            this.Clear();
            this.AddRange(aSrc);
        }

        /// <summary>
        /// copy from a string - one char per element
        /// </summary>
        /// <param name="aStr"></param>
        /// <returns></returns>
        public UIntArray CopyFrom(string aStr)
        {
            // A null or empty string returns without clearing, so the previous contents are kept.
            // A non-empty string replaces them, one UTF-16 char per element, so a surrogate pair
            // gives two elements.
            if (string.IsNullOrEmpty(aStr))
            {
                return this;
            }
            this.Clear();

            var strChars = aStr.ToCharArray();
            foreach (var c in strChars)
            {
                this.Add((uint)c);
            }
            return this;
        }


        /// <summary>
        /// destructor
        /// </summary>
        public virtual void Dispose()
        {
            this.Clear();
        }

        /// <summary>
        /// == equality operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator==(UIntArray a, UIntArray b)
        {
            // The casts to object compare references and keep this operator from calling itself.
            // Otherwise equality is element by element through Equals.
            if ((object)a == null)
                return ((object)b == null);
            return a.Equals(b);
        }

        /// <summary>
        /// != inequality operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(UIntArray a, UIntArray b)
        {
            return !(a == b);
        }

        /// <summary>
        /// hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 17;
            foreach (uint v in this)
                hash = unchecked(hash * 31 + (int)v);
            return hash;
        }

        public override bool Equals(object obj)
        {
            // Only another UIntArray can be equal; a plain List<uint> with the same elements
            // compares unequal.
            UIntArray uia = obj as UIntArray;
            if (uia == null)
                return false;
            int n = uia.Count;
            if (Count != n)
                return false;
            for (int i = 0; i < n; i++)
            {
                if (this[i] != uia[i])
                    return false;
            }
            return true;
        }


        /// <summary>
        /// copy from another UIntArray
        /// </summary>
        /// <param name="aSrc"></param>
        /// <returns></returns>
        public UIntArray CopyFrom(UIntArray aSrc)
        {
            // This == is the element-wise operator, so both the same instance and an equal copy
            // return early. For the same instance the early return is required, because Clear
            // would empty the source before AddRange reads it.
            if (aSrc == this)
                return this;

            this.Clear();
            this.AddRange(aSrc);
            return this;
        }

        #endregion

        #region wrappers to emulate basic class
        /// <summary>
        /// get the size of the array
        /// </summary>
        /// <returns></returns>
        public int GetSize()
        {
            return Count;
        }

        /// <summary>
        /// return the last index of the array
        /// </summary>
        /// <returns></returns>
        public int GetUpperBound()
        {
            return this.Count - 1;
        }


        /// <summary>
        /// removes all of the elements in the array. Note that
        /// the array might still hold on to the max space it
        /// has allocated ("cache" for fast appends and inserts)
        /// </summary>
        public void RemoveAll()
        {
            this.Clear();
        }

        /// <summary>
        /// get the word code at a specific index
        /// </summary>
        /// <param name="aIndex"></param>
        /// <returns></returns>
        public uint GetAt(int aIndex)
        {
            return this[aIndex];
        }

        /// <summary>
        /// set a value at a specific index
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aVal"></param>
        public void SetAt(int aIndex, uint aVal)
        {
            this[aIndex] = aVal;
        }

        /// <summary>
        /// return a value at a specific index
        /// throws an exception if aIndex is not valid
        /// </summary>
        /// <param name="aIndex"></param>
        /// <returns></returns>
        public uint ElementAt(int aIndex)
        {
            return this[aIndex];
        }

        /// <summary>
        /// set a value at a specific index
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aVal"></param>
        public void SetAtGrow(int aIndex, uint aVal)
        {
            while (Count <= aIndex)
                this.Add(0);
            this[aIndex] = aVal;
        }

        /// <summary>
        /// insert an element at a location in 
        /// the array
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aVal"></param>
        public void InsertAt(int aIndex, uint aVal)
        {
            this.InsertAt(aIndex, aVal, 1);
        }

        /// <summary>
        /// insert aCount number of items at index aIndex of aVal
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aVal"></param>
        /// <param name="aCount">an int greater than zero to insert at index</param>
        public void InsertAt(int aIndex, uint aVal, int aCount)
        {
            // An index at or past the end appends, and a negative index makes Insert throw
            // ArgumentOutOfRangeException. Values go in at consecutive positions: inserting 7
            // twice at index 1 into [1, 2] gives [1, 7, 7, 2].
            if (aIndex >= Count)
                aIndex = Count;
            if (aCount <= 0)
                return;

            for (int i = 0; i < aCount; i++)
            {
                Insert(aIndex + i, aVal);
            }
        }

        /// <summary>
        /// remove a specific number of items from an index
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aCount"></param>
        public void RemoveAt(int aIndex, int aCount)
        {
            if (Count <= 0)
                return;

            // An empty array or an aCount of 0 or less does nothing. A range running past the end
            // makes RemoveRange throw.
            if (aCount <= 0)
                return;
            RemoveRange(aIndex, aCount);
        }

        /// <summary>
        /// insert a series of element (aArray) at a aIndex
        /// </summary>
        /// <param name="aIndex"></param>
        /// <param name="aArray"></param>
        public void InsertAt(int aIndex, UIntArray aArray)
        {
            // A null aArray throws NullReferenceException here; an empty one does nothing.
            if (aArray.Count <= 0)
                return;
            InsertRange(aIndex, (IEnumerable<uint>)aArray);
        }

        /// <summary>
        /// add a string to the buffer - one char per element
        /// </summary>
        /// <param name="aStr"></param>
        /// <returns></returns>
        public int AddString(string aStr)
        {
            // A null aStr throws NullReferenceException. The new element count is returned, so an
            // empty string returns the current count unchanged.
            if (aStr.Length == 0)
            {
                return Count;
            }

            var strChars = aStr.ToCharArray();
            foreach (char c in strChars)
            {
                this.Add((uint)c);
            }
            return Count;
        }

        /// <summary>
        /// is it empty?
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return 0 == Count;
        }

        /// <summary>
        /// Find first index of a WordCode. NOTE: FOR BETTER PERFORMANCE, USE IndexOf() or
        /// Contains(num)
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        [Obsolete("For better performance, use IndexOf() or Contains()")]
        public int Find(uint num)
        {
            return this.IndexOf(num);
        }
        #endregion

        #region utility functions - THESE COULD BE OPTIMIZED USING PINVOKE MEMCMP, ETC.
        /// <summary>
        /// returns the index in the array where the words of the other array
        /// start to match -- returns -1 if NO match
        /// </summary>
        /// <param name="otherWordCodes"></param>
        /// <param name="myStartOffset">specify to start somewhere in middle of the search other otherwise
        /// search will begin at 0</param>
        /// <returns></returns>
        public int ContainsText(UIntArray otherWordCodes, int myStartOffset = 0)
        {
            // Start positions are tried from myStartOffset up to theLen - otherLen. With 5 codes
            // here and 2 in otherWordCodes, lastStart is 4, and starts 0 to 3 are tried. An empty
            // otherWordCodes, or one longer than this array, returns -1. A negative offset throws
            // on the first index.
            int theLen = this.Count;
            int otherLen = otherWordCodes.Count;
            if (theLen < otherLen || otherLen == 0)
                return -1;

            int lastStart = theLen - otherLen + 1;

            // We want to do an exhaustive search to
            // see if aOther is a substring of this. [NOTE:
            // this is NOT an efficient algorithm. Could definitely
            // be improved!
            bool bFoundIt = false;
            int j = 0;
            int i = myStartOffset;
            // We will look thru all words in this array of words, starting WHERE we were told to search in our array
            for (; !bFoundIt && i < lastStart; i++)
            {
                // optimization: check first char 1st before doing the whole Compare function
                if (this[i] == otherWordCodes[0])
                {
                    bFoundIt = true;
                    // perform quick check of initial chars do avoid more expensive function call
                    // this is an optimization against using UIntArray.CompareElements
                    int thisIndex = i + 1;

                    // 1. compare the start of this with otherWordCodes (starting at i = 1 in otherWordCodes
                    j = 1; // start at 1 because we already checked i=0 above
                    for (; j < otherLen; j++)
                    {
                        if (this[thisIndex] != otherWordCodes[j])
                        {
                            bFoundIt = false;
                            break;
                        }
                        thisIndex++;
                    }

                }
            }

            // The loop's i++ runs once more after a match sets bFoundIt and before the condition
            // ends the loop, so the match start is i - 1. For a one-element otherWordCodes, j is 1
            // after a match, which equals otherLen.
            if (bFoundIt == true && j == otherLen)
                return i - 1;
            return -1;


        }

        /// <summary>
        /// Note that this function does NOT include the word after the match! For example, aOther = "today is"
        /// does not match "today is" made explicit -- BUT it will match "today is a good day"
        /// 
        /// "  ", " ", " done" are counted as prefixes 
        /// </summary>
        /// <param name="otherWordCodes"></param>
        /// <returns></returns>
        public bool HasPrefix(UIntArray otherWordCodes)
        {
            // optimization -- if the wordcount of fragment is greater than our wordcount then
            // we cannot match.
            // Cannot match if this is NULL or has MORE words than we do.
            if (otherWordCodes == null ||
              otherWordCodes.GetSize() > this.GetSize())
                return false;

            // We want to do an exhaustive search to see if aOther is a substring of this. [NOTE:
            // this is NOT an efficient algorithm. Could definitely be improved!

            var wordCodesAreEqual = from s in otherWordCodes.Where((t, i) => this[i] != t)
                                    select s;
            // True when each code of otherWordCodes equals the code at the same index here. An
            // empty otherWordCodes returns true, and so does an identical array of the same
            // length. A null or longer one returns false before any indexing.
            return !wordCodesAreEqual.Any();
        }

        /// <summary>
        /// determine if the complete text of this is equal to the words of the passed
        /// one, followed by the possessive 's
        /// 
        /// otherWordCodes is the testFor-is-possessive-case word (typically one word)
        /// </summary>
        /// <param name="otherWordCodes"></param>
        /// <returns></returns>
        public bool IsPossesiveCase(UIntArray otherWordCodes)
        {
            // Matches only when this array is exactly otherWordCodes followed by two more codes:
            // the apostrophe code, then the code the word encoder gives for "s". With other [12],
            // the array [12, apostrophe, s-code] is true, while [12, apostrophe] and [12, 13,
            // apostrophe, s-code] are false. With fewer than two codes here, the length test
            // always fails.
            if (null == otherWordCodes || otherWordCodes.Count != this.Count - 2)
            {
                return false;
            }

            int i = 0;
            for (; i < otherWordCodes.Count; i++)
            {
                if (this[i] != otherWordCodes[i])
                {
                    return false;
                }
            }

            return JargonConstants.ApostropheCode == (int)this[i] &&
              Jargons.Instance.WordEncoder.Encode("s") == (int)this[i + 1];
        }


        /// <summary>
        /// Get the whole text without any punctuation at the end
        /// aEncoder[in] the Encoder entity for translating the punctuation
        /// z returns the GetSize excluding any punctuation at the end of the array
        /// </summary>
        /// <param name="encoder"></param>
        /// <returns></returns>
        public int GetStemmedSize(WordEncoder encoder)
        {
            int nLen =GetSize();

            // Trailing codes that the encoder reports as stemmable punctuation are left out of the
            // size, and a code of 0 stops the trimming. For example, [w, p, p] gives 1 when p is
            // stemmable.
            while (nLen > 0 && this[nLen - 1] != 0 && encoder.IsStemmablePunctuation((int)this[nLen - 1]))
            {
                nLen--;
            }

            return nLen;
        }

        /// <summary>
        /// determine if the data in the two saved in THIS matches
        /// the same sequence to the maximum length of: pOtherLastWord. The maximum length is
        /// the length minus any added punctuation at the end.
        ///
        /// n.b.: Punctuation is ignored in the comparison, for example,
        ///    non-consecutive -- (it has 2 hyphens appended at the end)
        ///    non-consecutive - (it has 1 hyphen appended at the end)
        /// will match and return true
        /// </summary>
        /// <param name="other"></param>
        /// <param name="encoder"></param>
        /// <returns></returns>
        public bool HasSameStemmedValues(UIntArray other, WordEncoder encoder)
        {
            int nMyStemmedSize = GetStemmedSize(encoder);
            int nOtherStemmedSize = other.GetStemmedSize(encoder);
            // Sizes are compared after trimming, so the amount of trailing punctuation does not
            // matter, and positions past the trimmed size are never read. Codes that differ are
            // decoded and then compared as words.
            if (nMyStemmedSize != nOtherStemmedSize)
                return false;
            int i;
            for (i = 0; i < nMyStemmedSize; i++)
            {
                if (this[i] != other[i])
                {
                    string globWord = encoder.Decode((int)this[i]);
                    // mismatch in given words
                    if (!IsSameWordStemmed(globWord,
                                          encoder.Decode((int)other[i])))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IsSameWordStemmed
        /// </summary>
        /// <param name="thisWord"></param>
        /// <param name="otherWord"></param>
        /// <returns></returns>
        protected bool IsSameWordStemmed(string thisWord, string otherWord)
        {
            // Two words count as the same when, after the prefix length from GetPrefixMatchLength,
            // one has no remainder and the other "s" or "es", or the remainders are "y" and "ies".
            // "city"/"cities" share "cit" (3) and leave "y" and "ies", so true. "box"/"boxes"
            // leave "" and "es", so true. "cats"/"cates" leave "s" and "es", so false. No shared
            // prefix, or a remainder over 3 chars, gives false.
            int prefixMatchLen = StringUtil.GetPrefixMatchLength(thisWord, otherWord, true);
            int ourMismatchedLen = thisWord.Length - prefixMatchLen;
            int otherMismatchedLen = otherWord.Length - prefixMatchLen;
            if (ourMismatchedLen == 0 && otherMismatchedLen == 0)
                return true; // identical
            if (prefixMatchLen == 0 || ourMismatchedLen > 3 || otherMismatchedLen > 3)
                return false; // there's no overlap or too many mismatches at end

            string ourRight = string.Empty;
            if (ourMismatchedLen != 0)
                ourRight = StringUtil.Right(thisWord, ourMismatchedLen);

            string otherRight = string.Empty;
            if (otherMismatchedLen != 0)
                otherRight = StringUtil.Right(otherWord, otherMismatchedLen);

            if ((!string.IsNullOrEmpty(ourRight))
                        && (string.IsNullOrEmpty(otherRight)))
            {
                if (string.CompareOrdinal(ourRight, JargonConstants.sEnding) == 0
                    || string.CompareOrdinal(ourRight, JargonConstants.esEnding) == 0)
                {
                    return true;
                }

            }
            else if ((!string.IsNullOrEmpty(otherRight))
               && (string.IsNullOrEmpty(ourRight)))
            {
                if (string.CompareOrdinal(otherRight, JargonConstants.sEnding) == 0
                    || string.CompareOrdinal(otherRight, JargonConstants.esEnding) == 0)
                {
                    return true;
                }

            }
            else if ((string.CompareOrdinal(ourRight, JargonConstants.yEnding) == 0
                   && string.CompareOrdinal(otherRight, JargonConstants.iesEnding) == 0)
                  || (string.CompareOrdinal(otherRight, JargonConstants.yEnding) == 0
                   && string.CompareOrdinal(ourRight, JargonConstants.iesEnding) == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// are we the same as another UIntArray?
        /// </summary>
        /// <param name="aOther"></param>
        /// <returns></returns>
        public bool IsSame(UIntArray aOther)
        {
            return this.Equals(aOther);
        }

        /// <summary>
        /// is this a subset of aOther
        /// </summary>
        /// <param name="aOther"></param>
        /// <returns></returns>
        public bool isSubset(UIntArray aOther)
        {
            // Returns true when every code of aOther occurs somewhere in this array, ignoring
            // order and repeats; an empty aOther gives true. The cost is the size of aOther times
            // the size of this array.
            int nLen = this.GetSize();
            int nOtherLen = aOther.GetSize();

            // We want to search each word in the other other for any matches
            // in our words. OTHERWISE, we return false since that word is not
            // contained as a `subset`.
            int oix = 0, mix = 0;
            for (oix = 0 ; oix < nOtherLen; oix++)
            {
                for (mix = 0; mix < nLen; mix++)
                {
                    if (aOther[oix] == this[mix])
                        break; // we found this word
                }
                if (mix == nLen)
                    return false;   // WE DID NOT FIND THIS WORD
            }
            return true;    // ALL WORDS IN OTHER WERE CONTAINED OTHER US
        }
        #endregion
    };
}
