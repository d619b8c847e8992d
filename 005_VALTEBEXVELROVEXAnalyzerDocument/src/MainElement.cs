/*
 * Classifies a term found in a provision's text and reshapes its span, working on the provision's
 * sentences as arrays of word codes decoded through the shared Jargons.Instance.WordEncoder.
 * Classification methods compare the element's Location with the provision's term lists
 * (capitalized, quoted, parenthetical, BIUD, section numbers) and with its JargonList. Reshaping
 * methods move the start or end of Location, or split the term into new elements that are added
 * both to a caller's list and to Provision.CapitalizedTerms. Attributes reflect only the last
 * SetAttribute call, so code that changes Location calls SetAttribute(DocumentRoot.Document)
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Locations here keep the start word offset on the word before the first word and the end
    /// offset on the last word. The one-word test locations below are built from wordIndex - 1 to
    /// wordIndex, and a start offset of -1 means the term opens its sentence.
    /// </summary>
    public class MainElement : Element
    {
        /// <summary>
        /// Holds the style and caps flags read by IsAllBiud, IsAllCapsOrBiud and
        /// IsAllOrUnderTextBiud. Every constructor and CopyFrom replaces it, and SetAttribute
        /// rewrites its four style ranges and its caps, so those properties go stale if Location
        /// changes without a new SetAttribute call.
        /// </summary>
        ElementAttributes m_attribute;
        /// <summary>
        /// Read only by IsCappedParentheticalDTL. When it is set and the term spans more than one
        /// sentence, the search location there runs from the start sentence to the end sentence,
        /// and an empty trimmed term is still accepted.
        /// </summary>
        private bool m_SentencesBrokenForCE = false;
        public ElementAttributes Attributes
        {
            get { return m_attribute; }
            set { m_attribute = value; }
        }
        private bool m_isEdgarDescrTitle;
        public bool IsEdgarDescrTitle
        {
            get { return m_isEdgarDescrTitle; }
            set { m_isEdgarDescrTitle = value; }
        }

        /// <summary>
        /// These read the stored Attributes without recomputing them, so they match the current
        /// span only after SetAttribute has run on it.
        /// </summary>
        public bool IsAllOrUnderTextBiud
        {
            get { return Attributes.IsAllOrUnderTextBiud; }
        }

        public bool IsAllBiud
        {
            get { return Attributes.IsAllBiud; }
        }

        public bool IsAllCapsOrBiud
        {
            get { return Attributes.IsAllCapsOrBiud; }
        }

        /// <summary>
        /// Evaluated on every read against the provision's TextualSectionReferences list; nothing
        /// is cached here.
        /// </summary>
        public bool IsTextualSectionReference
        {
            get { return Provision.TextualSectionReferences.ContainsElementWithin(this); }
        }

        public bool SelfReferenceTitle { get; set; }
        public bool SentencesBrokenForCE
        {
            get { return m_SentencesBrokenForCE; }
            set { m_SentencesBrokenForCE = value; }
        }
        string m_normalizedText;

        public string NormalizedText
        {
            get { return m_normalizedText; }
            set { m_normalizedText = value; }
        }
        /// <summary>
        /// Both constructors create this list and CopyFrom replaces it with a new empty one, so the
        /// getter returns the same stored list whether or not it has entries.
        /// </summary>
        ElementList aliasedNames;
        public ElementList AliasedNames
        {
            get
            {
                if (aliasedNames.Count == 0)
                {
                    aliasedNames.Clear();
                    return aliasedNames;
                }
                return aliasedNames;
            }
            set { aliasedNames = value; }
        }

        string currencyLabel;
        public string CurrencyLabel
        {
            get { return currencyLabel; }
            set { currencyLabel = value; }
        }

        bool prevParaHaveCurrSymbol;

        public bool PrevParaHaveCurrSymbol
        {
            get { return prevParaHaveCurrSymbol; }
            set { prevParaHaveCurrSymbol = value; }
        }



        /// <summary>
        /// No constructor creates this list, only CopyFrom does, so the getter creates it on the
        /// first read while it is still null.
        /// </summary>
        ElementList aliasedShortNames;

        public ElementList AliasedShortNames
        {
            get
            {
                if (aliasedShortNames == null)
                    aliasedShortNames = new ElementList();
                return aliasedShortNames;
            }
            set { aliasedShortNames = value; }
        }

        bool isPartyError;

        public bool IsPartyError
        {
            get { return isPartyError; }
            set { isPartyError = value; }
        }

        bool isAliased;
        public bool IsAliased
        {
            get { return isAliased; }
            set { isAliased = value; }
        }

        Element m_headPartyAlias;
        public Element HeadPartyAlias
        {
            get { return m_headPartyAlias; }
            set { m_headPartyAlias = value; }
        }

        public bool IsInCoverPage { get; set; }

        bool isSpecialBuiltTypeParty;

        public bool IsSpecialBuiltTypeParty
        {
            get { return isSpecialBuiltTypeParty; }
            set { isSpecialBuiltTypeParty = value; }
        }

        public bool IsSpecialSubtitleBuildParty { get; set; }

        public bool IsSuspiciousPartyFoundInSignatureBlock { get; set; }

        /// <summary>
        /// Leaves aliasedShortNames null for the lazy getter. Unlike the positional constructor, it
        /// sets HeadPartyAlias to a new empty Element instead of leaving it null.
        /// </summary>
        public MainElement()
        {
            m_attribute = new ElementAttributes();
            m_isEdgarDescrTitle = false;
            aliasedNames = new ElementList();
            m_headPartyAlias = new Element();

        }

        /// <summary>
        /// Passes the span to the base constructor and starts the caps as NoCaps. The real caps are
        /// known only after GetCaps or SetAttribute runs on the new span.
        /// </summary>
        public MainElement(Provision provision, LocationType locationType,
                        int startSentence, int startWord,
                        int endSentence, int endWord)
            :
           base(provision, locationType,
                    startSentence, startWord,
                    endSentence, endWord)
        {
            Attributes = new ElementAttributes();
            Attributes.Caps = ElementCapsType.NoCaps;
            m_isEdgarDescrTitle = false;
            aliasedNames = new ElementList();
        }

        /// <summary>
        /// Builds the copy through CopyFrom(source, true), so it gets exactly the fields that
        /// method copies.
        /// </summary>
        public MainElement(MainElement source)
        {
            CopyFrom(source);
        }
        public void CopyFrom(MainElement source)
        {
            CopyFrom(source, true);
        }

        public void CopyFrom(MainElement source, bool bCopyInstance)
        {
            base.CopyFrom(source, bCopyInstance);
            // The attributes are copied, so SetAttribute on either element leaves the other's as
            // they were. The alias lists start empty.
            m_attribute = new ElementAttributes(source.Attributes);
            // Only this flag and the attributes come from the source. The party flags,
            // CurrencyLabel, NormalizedText and HeadPartyAlias are not set by this method and keep
            // the values the target already had.
            m_isEdgarDescrTitle = source.IsEdgarDescrTitle;
            aliasedNames = new ElementList();
            aliasedShortNames = new ElementList();

        }

        /// <summary>
        /// Rewrites Attributes from the document's style lists and from GetCaps before reading
        /// IsAllBiud, so every call changes this element's stored attributes.
        /// </summary>
        public bool IsDTLStyleContiguous()
        {
            SetAttribute(DocumentRoot.Document);
            return Attributes.IsAllBiud;
        }
        /// <summary>
        /// Accepts four shapes: an all-caps run of letters with at least two characters, a single
        /// all-letter word in initial caps, dotted capitals such as W.W.W., or a longer phrase
        /// whose first space-separated token is a CityUSState jargon. resultString is written only
        /// on the two all-caps paths, and the other accepting paths leave it as the caller passed
        /// it. A term wrapped exactly by quotation marks is rejected first.
        /// </summary>
        public bool IsValidAbbreviation(ref string resultString)
        {
            if (IsCappedAlsoQuotedTerm())
            {
                return false;
            }

            ElementCapsType type = this.GetCaps();
            // Only AllCaps and InitialCaps reach the checks.
            switch (type)
            {
                case ElementCapsType.AllCaps:
                case ElementCapsType.InitialCaps:
                    {
                        string resultstr = GetElementText();
                        if (StringUtil.IsWholeAlpha(resultstr)
                            && type == ElementCapsType.AllCaps)
                        {
                            // Example: "A" has length 1 and fails. "AB" passes this check and is
                            // then accepted only if StringUtil.IsDoubleAlpha returns false for it.
                            if (resultstr.Length < 2)
                            {
                                return false;
                            }
                            if (StringUtil.IsDoubleAlpha(resultstr))
                            {
                                return false;
                            }
                            resultString = resultstr;
                            return true;
                        }
                        else if (StringUtil.IsWholeAlpha(resultstr)
                                    && type == ElementCapsType.InitialCaps)
                        {
                            if (GetWordCount() != 1)
                            {
                                return false;
                            }
                            return true;
                        }
                        // handle W.W.W. or W. W. W. case
                        // WWW or W W W case seems already handled by above case
                        // so omit the check above
                        else if (StringUtil.IsCapAlphaDotted(resultstr)
                                    && type == ElementCapsType.AllCaps)
                        {
                            // Dots and spaces are stripped before the length test. "W. W. W."
                            // becomes "WWW" and is returned, while "W." shrinks to "W" and is
                            // rejected.
                            resultstr = StringUtil.Remove(resultstr, '.');
                            resultstr = StringUtil.Remove(resultstr, ' ');
                            // "W."
                            if (resultstr.Length < 2)
                            {
                                return false;
                            }
                            resultString = resultstr;
                            return true;
                        }
                        else
                        {
                            // Any text that reached this branch is accepted only when it has more
                            // than one word and its first space-separated token is in the
                            // CityUSState jargon table.
                            if(GetWordCount() > 1)
                            {
                                string[] abbreviationWords = resultstr.Split(' ');
                                if(Jargons.Instance.FindJargon(JargonTypes.CityUSState, abbreviationWords[0]))
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    }
            }
            return false;

        }

        /// <summary>
        /// Limits the text to just one sentence.   Used for headings to avoid qualifiers having gone into it.
        /// </summary>
        public void LimitOneSentence()
        {
            // Only a location that spans more than one sentence changes: the start stays and the
            // end moves to the last word of the start sentence. Example: a start at sentence 2
            // word 4 and an end at sentence 3 word 1, with sentence 2 holding 10 words, give an
            // end at sentence 2 word 9.
            if (Location.Start.OffsetSentence != Location.End.OffsetSentence)
            {
                Sentence aSentence = this.Provision.Sentences[Location.Start.OffsetSentence];
                int nEndWordIndex = aSentence.GetWordCount() - 1;

                Location otherLocation = Location;
                Provision.InitLocation(ref otherLocation, 
                    Location.Start.OffsetSentence, Location.Start.OffsetWord,
                    Location.Start.OffsetSentence, nEndWordIndex);
                Location = otherLocation;
            }
        }

        /// <summary>
        /// Counts the words strictly between this element and otherElement that are not stop words,
        /// special characters, numbers or punctuation. Word offsets from both elements are read
        /// against this element's start sentence only, and the loops stop at that sentence's last
        /// word. Overlapping elements fall into neither branch and give 0.
        /// </summary>
        public int GetContentBearingWordDistance(Element otherElement)
        {
            Point start = this.Location.Start;
            Point end = this.Location.End;
            Point otherStart = otherElement.Location.Start;
            Point otherEnd = otherElement.Location.End;

            int curSentenceNumber = start.OffsetSentence;
            Sentence curSentence = Provision.Sentences[curSentenceNumber];
            WordEncoder en = Provision.Encoder;
            int startWord = start.OffsetWord;
            int endWord = end.OffsetWord;
            int otherStartWord = otherStart.OffsetWord;
            int otherEndWord = otherEnd.OffsetWord;
            int nContentBearingWordsCount = 0;
            int ctWordcount = curSentence.WordCodes.UpperBound + 1;

            int uWordCode;
            if (otherStartWord >= endWord)
            {
                // The other element's start offset points at the word before its first word, so
                // the range endWord + 1 to otherStartWord covers exactly the gap. Example: this
                // element ends at word 3 and the other starts at offset 6, so words 4, 5 and 6 are
                // tested.
                for (int nIndex = endWord + 1; nIndex <= otherStartWord && nIndex < ctWordcount; nIndex++)
                {
                    uWordCode = (int)curSentence.WordCodes[nIndex];
                    if (!en.IsStopWord(uWordCode)
                            && !en.IsSpecialChar(uWordCode)
                            && !en.IsNumber(uWordCode)
                            && !en.IsPunctuation(uWordCode))
                    {
                        nContentBearingWordsCount++;
                    }
                }
            }
            else if (otherEndWord <= startWord)
            {
                // This is the mirror case with the other element on the left: otherEndWord is its
                // last word, and this element's start offset is the last word of the gap.
                for (int nIndex = otherEndWord + 1; nIndex <= startWord && nIndex < ctWordcount; nIndex++)
                {
                    uWordCode = (int)curSentence.WordCodes[nIndex];
                    if (!en.IsStopWord(uWordCode)
                            && !en.IsSpecialChar(uWordCode)
                            && !en.IsNumber(uWordCode)
                            && !en.IsPunctuation(uWordCode))
                    {
                        nContentBearingWordsCount++;
                    }
                }
            }
            return nContentBearingWordsCount;
        }

        /// <summary>
        /// Only quotes qualify. The capitalized term found for this quote must have at most
        /// nMaxLength words and must be the only capitalized term inside its own location. No other
        /// quoted term may begin one word before it while overlapping its left side.
        /// </summary>
        public bool IsQuotedWithinCappedTerm(int nMaxLength)
        {
            Location currentLoc = Location;
            if (currentLoc.Type != LocationType.QUOTES)
            {
                return false;
            }

            int nCode;
            MainElementList ctList = Provision.CapitalizedTerms;
            MainElement capTermFound = ctList.FindLocationWithin(currentLoc, out nCode);
            if (capTermFound == null || capTermFound.GetWordCount() > nMaxLength)
            {
                return false;
            }
            MainElementList searchList = new MainElementList();
            ctList.FindAllWithinLocation(capTermFound.Location, searchList);
            if (searchList.Count > 1)
            {
                return false;
            }
            
            foreach (MainElement quotedTerm in Provision.QuotedTerms)
            {
                if (capTermFound.Location.OverlappedOnLeftSide(quotedTerm.Location)
                    && quotedTerm.Location.Start.OffsetWord == (capTermFound.Location.Start.OffsetWord - 1)
                    && currentLoc != quotedTerm.Location)
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Classifies the whole term from per-word caps. The result is AllCaps when every word is
        /// all caps, a number, or punctuation or a special character; InitialCaps when stop words
        /// and initial-cap words are also allowed; SomeCaps when at least one word is capitalized;
        /// otherwise NoCaps. A word that GetNonCBWCaps puts in no counter blocks both AllCaps and
        /// InitialCaps. With zero words the first test holds and the result is AllCaps.
        /// </summary>
        public ElementCapsType GetCaps()
        {
            UIntArray tempCodes = new UIntArray();
            ElementCapsType capType = ElementCapsType.NoCaps;
            int nAllCapWordCount = 0;
            int nInitCapWordCount = 0;
            int nNonCapCBWCount = 0; //Non CBW cap-word count
            int nNum = 0; //Record # of numbers
            int nPunctuation = 0; //Record # of punctuation
            int nStopWord = 0; //Record # of words that are stopwords (ignore capitalization)

            int nWordCount = GetWordCount();
            GetOriginalWordCodes(ref tempCodes);
            for (int i = 0; i < nWordCount; ++i)
            {
                uint wordCode = tempCodes[i];
                string wordText = Jargons.Instance.WordEncoder.Decode((int)wordCode);
                switch (ElementAttributes.GetWordCaps(wordText))
                {
                    case ElementCapsType.InitialCaps:
                        nInitCapWordCount++;
                        break;
                    case ElementCapsType.AllCaps:
                        nAllCapWordCount++;
                        break;
                    default:
                        // GetNonCBWCaps can move i past number pieces that touch each other, such
                        // as 1,650,025 split into several words. The loop then resumes after the
                        // last piece, and each piece is counted once in nNum.
                        GetNonCBWCaps(ref wordCode, ref i, ref nNonCapCBWCount,
                            ref nStopWord, ref nNum);
                        break;
                }
            }
            // Example: take Lease, of, Agreement and a comma, where "of" is a stop word without
            // caps. This gives initial 2, stop 1 and punctuation 1. The AllCaps sum is 1 and the
            // InitialCaps sum is 4, so the result is InitialCaps.
            if (nWordCount == nAllCapWordCount + nNum + nNonCapCBWCount)
            {
                capType = ElementCapsType.AllCaps;
            }
            else if (nWordCount == nAllCapWordCount +
                nInitCapWordCount + nNum + nNonCapCBWCount + nStopWord)
            {
                capType = ElementCapsType.InitialCaps;
            }
            else if (nAllCapWordCount > 0 || nInitCapWordCount > 0)
            {
                capType = ElementCapsType.SomeCaps;
            }

            return capType;
        }

        /// <summary>
        /// Puts a word that is neither all caps nor initial caps into one counter. It checks
        /// punctuation or special characters first, then stop words, then numbers, and a word
        /// matching none is left uncounted. The punctuation counter is the third counter that
        /// GetCaps adds to both sums. The element's word codes are reloaded on every call, and
        /// wordCode and nWordIndex change in place when adjacent number pieces are joined.
        /// </summary>
        public void GetNonCBWCaps(ref uint wordCode, ref int nWordIndex, ref int nPunct, ref int nStop, ref int nNum)
        {
            int nSentIndex = 0;
            int nSentIndex1 = 0;
            UIntArray tempCodes = new UIntArray();
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            GetOriginalWordCodes(ref tempCodes);
            int nWordCount = GetWordCount();
            string wordStr = wordEncoder.Decode((int)wordCode);

            if (wordEncoder.IsPunctuation((int)wordCode) || wordEncoder.IsSpecialChar((int)wordCode))
            {
                //Get punctuation count
                nPunct = nPunct + 1;
                return;
            }
            if (wordEncoder.IsStopWord((int)wordCode))
            {
                //Get stopword count
                nStop = nStop + 1;
                return;
            }
            if (StringUtil.IsCardinal(wordStr) || StringUtil.IsAlphaNumCapped(wordStr) || char.IsDigit(wordStr[0]))
            {
                //Get number count
                nNum = nNum + 1;

                //Try to combine all numbers separated by ',' and '.'
                //Example: 1,650,025
                if (char.IsDigit(wordStr[0]))
                {
                    //loop: (while the next word is ',' or '.')
                    Sentence currSent = GetSentenceContainingWord(nWordIndex, ref nSentIndex);
                    // nSentIndex now holds the word's index inside its own sentence, which is how
                    // CharPositions is indexed.
                    UIntArray currCharPositions = currSent.CharPositions;
                    int nelementCount = wordStr.Length;
                    if (nWordIndex + 1 < nWordCount)
                    {
                        Sentence nextSent = GetSentenceContainingWord(nWordIndex + 1, ref nSentIndex1);
                        //Using nextSent because if sentences are the same, there is no difference.  This is also the index of the next word
                        while (currSent == nextSent && nWordIndex + 1 < nWordCount && (long)currCharPositions[nSentIndex] + nelementCount == (long)currCharPositions[nSentIndex + 1])
                        {
                            nWordIndex = nWordIndex + 1;
                            nSentIndex = nSentIndex + 1;
                            nNum = nNum + 1;
                            wordCode = tempCodes[nWordIndex];
                            wordStr = wordEncoder.Decode((int)wordCode);
                            nelementCount = wordStr.Length;

                            //If there's another number and sentences aren't the same or word count is 0, stop loop
                            nextSent = GetSentenceContainingWord(nWordIndex + 1, ref nSentIndex1);
                            if (currSent != nextSent)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A term outside CapitalizedTerms must at least be AllCaps or InitialCaps to be tested.
        /// The result is true only when a quoted term opens one word before the term's first word
        /// and closes one word after its last word, so the quotation marks sit right around it.
        /// Example: a term with start offset 5 and end 8 matches a quote whose offsets are 4 and 9.
        /// </summary>
        public bool IsCappedAlsoQuotedTerm()
        {
            MainElementList quoteList = Provision.QuotedTerms;
            MainElement isQuotedCappedTerm;
            int nCode;

            if (!Provision.CapitalizedTerms.ContainsElement(this))
            {
                switch (GetCaps())
                {
                    case ElementCapsType.AllCaps:
                    case ElementCapsType.InitialCaps:
                        break;
                    default:
                        return false;
                }

            }

            isQuotedCappedTerm = quoteList.FindLocationWithin(Location, out nCode);
            if (isQuotedCappedTerm != null)
            {
                int startIndex = isQuotedCappedTerm.Location.Start.OffsetWord;
                int endIndex = isQuotedCappedTerm.Location.End.OffsetWord;

                int startCTIndex = Location.Start.OffsetWord;
                int endCTIndex = Location.End.OffsetWord;
                if (startIndex == startCTIndex - 1 && endIndex == endCTIndex + 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries to pull a capitalized defined term out of a parenthetical whose first words are
        /// not capitalized. The scan skips the first and last words, counts the non-capitalized
        /// words in front of the first capitalized one, and gives up once that count exceeds
        /// DefinitionIdentification_NQDTLSupportTextParenLength. On success newCappedTerm receives
        /// a trimmed copy with a CAPS location; on failure it stays a new empty MainElement.
        /// </summary>
        public bool IsCappedParentheticalDTL(out MainElement newCappedTerm)
        {
            newCappedTerm = new MainElement();
            JargonList jargonList = Provision.JargonList;
            int startWordIndex = this.Location.Start.OffsetWord;
            int endSentenceNumber = this.Location.End.OffsetSentence;
            int startSentenceNumber = this.Location.Start.OffsetSentence;
            bool bHaveTableAndEndSentenceIsNotStartSentence = false;
            // Only a term that spans more than one sentence and whose sentences were broken for CE
            // takes the table path below. That path builds its search location across sentences
            // and skips the empty-term check.
            if (this.Location.Start.OffsetSentence < this.Location.End.OffsetSentence && SentencesBrokenForCE == true)
            {
                bHaveTableAndEndSentenceIsNotStartSentence = true;
            }

            int txtParenLength = VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.DefinitionIdentification_NQDTLSupportTextParenLength;
            UIntArray tempCodes = new UIntArray();
            GetOriginalWordCodes(ref tempCodes);
            ElementCapsType capType = ElementCapsType.NoCaps;
            int numWords = GetWordCount();
            int numCondWords = 0;
            int nnumWordsPunct = 0;
            // Example: for the four words (, see, Lease and ), "see" counts in numCondWords and
            // the loop stops at "Lease" with capType holding its caps. A leading word that starts
            // with a punctuation mark is also counted in nnumWordsPunct.
            for (int i = 1; i < numWords - 1; ++i)
            {
                uint wordCode = tempCodes[i];
                string wordText = Provision.Encoder.Decode((int)wordCode);
                capType = ElementAttributes.GetWordCaps(wordText);
                switch (capType)
                {
                    case ElementCapsType.AllCaps:
                    case ElementCapsType.InitialCaps:
                        {
                            break;
                        }
                    default:
                        {
                            if (!string.IsNullOrEmpty(wordText))
                            {
                                if(char.IsPunctuation(wordText[0]))
                                {
                                    nnumWordsPunct++;
                                }
                            }
                            ++numCondWords;
                            if (numCondWords > txtParenLength)
                            {
                                return false;
                            }
                            break;
                        }
                }
                if(capType == ElementCapsType.AllCaps || capType == ElementCapsType.InitialCaps)
                { 
                    break;
                }
            }
            // If the loop ran out without finding a capitalized word, capType holds a
            // non-capitalized value and the method ends with false. A capitalized first inner word
            // (numCondWords 0) is rejected, and so are leading words that are all punctuation.
            switch (capType)
            {
                case ElementCapsType.AllCaps:
                case ElementCapsType.InitialCaps:
                    {
                        if (numCondWords == 0)
                        {
                            return false;
                        }
                        else if (numCondWords == nnumWordsPunct)
                        {
                            return false;
                        }
                        MainElement newMainElement = new MainElement(this);
                        // Terms outside a definition section are considered only when
                        // IdentifyDefinedTermsOutsideOfDefinitionSection is on.
                        bool bIsParentheticalTerm = VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection;
                        bIsParentheticalTerm = bIsParentheticalTerm ? bIsParentheticalTerm : newMainElement.Provision.IsInDefinitionSection;
                        if (!bIsParentheticalTerm)
                            return false;
                        // The copy is trimmed on the right, then loses its first numCondWords + 1
                        // words: the opening word and the leading words. Example: with (, see,
                        // Lease and ), the left trim is 2 words, leaving "Lease" as the first
                        // word.
                        Provision.ReduceWordsOfLocationRight(newMainElement.Location);
                        Provision.ReduceWordsOfLocationLeft(newMainElement.Location, numCondWords + 1);
                        if (newMainElement.Location.Start.OffsetWord >= newMainElement.Location.End.OffsetWord
                            && !bHaveTableAndEndSentenceIsNotStartSentence)
                        {
                            return false;
                        }
                        string tempText = newMainElement.GetElementText();
                        newMainElement.Attributes.Caps = newMainElement.GetCaps();

                        // The trimmed term must come out as NoCaps or InitialCaps; AllCaps and
                        // SomeCaps are rejected.
                        if (newMainElement.Attributes.Caps != ElementCapsType.NoCaps && newMainElement.Attributes.Caps != ElementCapsType.InitialCaps)
                        {
                            return false;
                        }

                        // Every leading word must be accounted for. Punctuation words start the
                        // tally, then the word counts of a designator, a right citation mark, a
                        // range designator and a terminal period that is not a range designator,
                        // each found once in the search location, are added. The term is kept only
                        // when the tally equals numCondWords exactly, so a plain leading word that
                        // is none of these makes it fail.
                        int nMinDTLWordCount = nnumWordsPunct;
                        int nMatchingSubLocation;
                        Location serachLocation = new Location(LocationType.CAPS, true);
                        // The search location covers the first numCondWords + 1 words of the term.
                        // It is built in the end sentence from the start word offset, which
                        // matches the term when the term sits in one sentence.
                        if (!bHaveTableAndEndSentenceIsNotStartSentence)
                        {
                            this.Provision.InitLocation(ref serachLocation, endSentenceNumber
                                , startWordIndex, endSentenceNumber, startWordIndex + numCondWords + 1);
                        }
                        else
                        {
                            // On the table path the end word is numCondWords, or one less than the
                            // term's own end word when that end word is not larger. An exception
                            // from InitLocation makes the method return false.
                            int nEndSentByTable = numCondWords;
                            if (this.Location.End.OffsetWord <= numCondWords)
                            {
                                nEndSentByTable = this.Location.End.OffsetWord - 1;
                            }
                            try
                            {
                                this.Provision.InitLocation(ref serachLocation, startSentenceNumber
                                    , startWordIndex, endSentenceNumber,
                                    nEndSentByTable);
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        MainElement aMainElement_WithLocation = new MainElement(this);
                        aMainElement_WithLocation.Location = serachLocation;
                        aMainElement_WithLocation.GetElementText();
                        Jargon rightDesignator = jargonList.FindJargonTypeWithinLocation(serachLocation, JargonTypes.Designator, out nMatchingSubLocation);
                        if (rightDesignator != null)
                        {
                            nMinDTLWordCount += rightDesignator.GetWordCount();
                        }

                        Jargon rightCitation = jargonList.FindJargonTypeWithinLocation(serachLocation, JargonTypes.CitationMarkRight, out nMatchingSubLocation);
                        if (rightCitation != null)
                        {
                            nMinDTLWordCount += rightCitation.GetWordCount();
                        }

                        Jargon rightRangeDesignator = jargonList.FindJargonTypeWithinLocation(serachLocation, JargonTypes.RangeDesignator, out nMatchingSubLocation);
                        if (rightRangeDesignator != null)
                        {
                            nMinDTLWordCount += rightRangeDesignator.GetWordCount();
                        }

                        Jargon rightPeriod = jargonList.FindJargonTypeWithinLocation(serachLocation, JargonTypes.TerminalPeriod, out nMatchingSubLocation);
                        if (rightPeriod != null && !rightPeriod.HasType(JargonTypes.RangeDesignator)) 
                        {
                            nMinDTLWordCount += rightPeriod.GetWordCount();
                        }
                        if (nMinDTLWordCount != numCondWords)
                        {
                            return false;
                        }
                        // The trimmed text needs at least two letters anywhere in it, and the loop
                        // stops counting once it reaches two.
                        int nLenOfText = tempText.Length;
                        int capedLetterCount = 0;
                        for (int i = 0; i < nLenOfText; i++)
                        {
                            if (Char.IsLetter(tempText[i]))
                            {
                                capedLetterCount++;
                            }
                            if (capedLetterCount >= 2)
                                break;
                        }
                        if (capedLetterCount < 2)
                        {
                            return false;
                        }
                        // The result is copied from the trimmed element, and then only its
                        // location type is switched to CAPS.
                        newCappedTerm.CopyFrom(newMainElement);
                        newCappedTerm.Location.Type = LocationType.CAPS;
                        return true;
                    }
            }
            return false;
        }
        
        /// <summary>
        /// Refreshes Attributes, then looks for a BIUD element that starts at or before this term
        /// and ends inside it. A dash at the BIUD end word, or right after it, trims this term on
        /// the right and returns the split index. Otherwise this term's end moves to the BIUD end
        /// when, in the one-word location built at that word, the end's character offset minus the
        /// start's minus the word's length is at least 3. Returns -1 when no BIUD element gives a
        /// split.
        /// </summary>
        public int SplitBiudCT(MainElementList aBIUDlist, uint nDashCode)
        {
            Provision provision = this.Provision;
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            this.SetAttribute(DocumentRoot.Document);
            int nReduceCount;
            foreach (MainElement singleMainElement in aBIUDlist)
            {
                if (singleMainElement.Location.Start <= this.Location.Start
                   && singleMainElement.Location.End > this.Location.Start
                   && singleMainElement.Location.End < this.Location.End
                    )
                {
                    Point BIUDEndPoint = singleMainElement.Location.End;
                        int curSentenceNumber = BIUDEndPoint.OffsetSentence;
                        int ctWordIndex = BIUDEndPoint.OffsetWord;
                        Sentence selSentence = provision.Sentences[curSentenceNumber];
                        uint uMidWord = selSentence.WordCodes[ctWordIndex];
                        string sMidWard = encoder.Decode((int)uMidWord);
                        if (nDashCode == uMidWord)
                        {
                            // Example with a dash at the BIUD end: this term ends at word 10 and
                            // the dash is word 6, so the count is 10 - 5 = 5 and 6 is returned.
                            // When the dash is the next word instead, the count is 10 - 6 = 4 and
                            // 7 is returned.
                            nReduceCount = this.Location.End.OffsetWord - (ctWordIndex- 1);
                            provision.ReduceWordsOfLocationRight(this.Location, nReduceCount);
                            return ctWordIndex;
                        }
                        else if (selSentence.WordCodes[ctWordIndex + 1] == nDashCode)
                        {
                            nReduceCount = this.Location.End.OffsetWord - ctWordIndex;
                            provision.ReduceWordsOfLocationRight(this.Location, nReduceCount);
                            return ctWordIndex + 1;
                        }
                        int wordLength = sMidWard.Length;
                        Location tempRelative = new Location(LocationType.UNKNOWN_ELEMENT);
                        provision.InitLocation(ref tempRelative, curSentenceNumber,
                                ctWordIndex - 1, curSentenceNumber, ctWordIndex);
                        if (tempRelative.End.OffsetCharacter - tempRelative.Start.OffsetCharacter - wordLength >= 3)
                        {
                            this.Location.End = BIUDEndPoint;
                            return ctWordIndex;
                        }

                }
            }
            return -1;
        }

        /// <summary>
        /// Returns true when the provision's jargon list has a jargon of type findJargon within
        /// this location; the matched sub-location is discarded.
        /// </summary>
        public bool ContainsJargon(JargonTypes findJargon)
        {
            int nMatchingSubLocation;
            Jargon jargonFound = this.Provision.JargonList.FindJargonTypeWithinLocation(this.Location, findJargon, out nMatchingSubLocation);
            if (jargonFound != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recomputes all attributes for the current Location: each style's coverage comes from the
        /// matching point list of the document, and the caps come from GetCaps. Call it again after
        /// any change to Location.
        /// </summary>
        public void SetAttribute(Document document)
        {
            m_attribute.Bold = GetBIUD(document.BoldList);
            m_attribute.Italics = GetBIUD(document.ItalicList);
            m_attribute.Underline = GetBIUD(document.UnderlineList);
            m_attribute.DoubleUnderline = GetBIUD(document.DoubleUnderlineList);
            m_attribute.Caps = GetCaps();
        }

        /// <summary>
        /// Picks the jargon that names the instrument type among the instrument categorization
        /// jargons inside this term. None gives null and a single one is returned; several are
        /// sorted by position and passed to GetAEWInstrumTypeJargon. If that gives no answer, the
        /// last one is used when no preposition jargon lies in the term, else the first one unless
        /// it is a general instrument jargon.
        /// </summary>
        public Jargon GetInstrumentTypeJargon()
        {
            JargonList jargonList = this.Provision.JargonList;
            Jargon foundJargon = null;
            JargonList instrumTitleJargonList = new JargonList();
            JargonList preposJargonList = new JargonList();
            jargonList.FindAllJargonsWithinLocation(this.Location, JargonType.InstrumentCategorizationJargon, ref instrumTitleJargonList);
            jargonList.FindAllJargonsOfTypeWithinLocation(this.Location, JargonTypes.PrepositionJargon, ref preposJargonList);
            if (!instrumTitleJargonList.IsEmpty)
            {
                if (1 == instrumTitleJargonList.Count)
                {
                    foundJargon = instrumTitleJargonList.Head;
                }
                else
                {
                    instrumTitleJargonList.SortByLocation();
                    foundJargon = GetAEWInstrumTypeJargon(ref instrumTitleJargonList, ref preposJargonList);
                    if (foundJargon == null)
                    {
                        int nMatchingSubLocation;
                        Jargon preposJargon = jargonList.FindJargonTypeWithinLocation(this.Location, JargonTypes.PrepositionJargon, out nMatchingSubLocation);
                        if (preposJargon == null)
                        {
                            // GetAEWInstrumTypeJargon may already have removed entries from
                            // instrumTitleJargonList, so Head and Tail refer to what is left.
                            foundJargon = instrumTitleJargonList.Tail;
                        }
                        else
                        {
                            foundJargon = instrumTitleJargonList.Head;
                            if (foundJargon.HasType(JargonTypes.GeneralInstrumentJargon))
                            {
                                foundJargon = instrumTitleJargonList.Tail;
                            }
                        }
                    }
                }
            }
            return foundJargon;
        }

        /// <summary>
        /// Works out how much of the term a style covers. pointList holds points that switch the
        /// style on or off through Open, and both loops rely on it being ordered by position. The
        /// first loop replays the switches before the term's start to get the state there. The
        /// second returns BIUD_Some as soon as a later switch disagrees with that state; otherwise
        /// the state gives BIUD_All or BIUD_None, and an empty list gives BIUD_None.
        /// </summary>
        protected ElementBiudRange GetBIUD(PointList pointList)
        {
            // if whole CT is covered by empty area then return None
            if (pointList.IsEmpty)
            {
                return ElementBiudRange.BIUD_None;
            }
            bool currentState = false;
            int pointIndex = 0;
            Point point = null;
            int divideLevel = 0;
            // m_OffsetParagraph holds the value compared at the current level: the start's
            // paragraph at level 0, then its sentence, then its word. Example: for a start at
            // paragraph 2, sentence 5, word 3, a point in paragraph 1 only updates the state. A
            // point in paragraph 2 is then compared by its sentence against 5, and so on down to
            // words.
            Point startLocation = this.Location.Start;
            int m_OffsetParagraph = startLocation.OffsetParagraph;
            int pointIndexLocation = -1;

            int listCount = pointList.Count;
            while (pointIndex < listCount)
            {
                point = pointList[pointIndex];
                switch (divideLevel)
                {
                    case 0:
                        pointIndexLocation = point.OffsetParagraph;
                        break;
                    case 1:
                        pointIndexLocation = point.OffsetSentence;
                        break;
                    case 2:
                        pointIndexLocation = point.OffsetWord;
                        break;
                }
                if (pointIndexLocation < m_OffsetParagraph)
                {
                    currentState = point.Open;
                    ++pointIndex;
                }
                else if (pointIndexLocation > m_OffsetParagraph)
                {
                    break;
                }
                else
                {
                    // At word level, a point on the start word sets the state and the loop ends
                    // holding the next point, which the second loop starts from.
                    if (divideLevel == 2)
                    {
                        currentState = point.Open;
                        ++pointIndex;
                        if (pointIndex >= listCount)
                            break;
                        point = pointList[pointIndex];
                        break;
                    }
                    m_OffsetParagraph = ++divideLevel == 1 ? startLocation.OffsetSentence : startLocation.OffsetWord;
                }
            }
            Point endLocation = this.Location.End;
            // Points are checked while their paragraph, sentence and word each lie within the
            // term's end. The three are compared separately, not as one position, and the word
            // must be strictly before the end word.
            while (pointIndex < pointList.Count && point != null &&
                point.OffsetParagraph <= endLocation.OffsetParagraph &&
                point.OffsetSentence <= endLocation.OffsetSentence &&
                point.OffsetWord < endLocation.OffsetWord)
            {
                if (point.Open != currentState)
                    return ElementBiudRange.BIUD_Some;
                point = pointList[pointIndex];
                ++pointIndex;
            }

            if (!currentState)
            {
                return ElementBiudRange.BIUD_None;
            }
            return ElementBiudRange.BIUD_All;
        }

        /// <summary>
        /// Spits into two parts by providing firstBreak - the starting of the second
        /// part.  This is the part that we save.  The CT gets truncated.
        //  We won't do error checking.
        /// </summary>
        /// <param name="firstBreak"></param>
        /// <param name="middleSize"></param>
        /// <param name="list"></param>
        public void SplitCodeArray(int firstBreak, int middleSize, MainElementList list)
        {
            // The sentence and word bounds are captured before any part runs, because the middle
            // step replaces Location and the last part must still be measured from these starting
            // bounds. The page is passed on only when the provision is embedded after a page
            // break; otherwise -1 goes to InitLocation.
            int origSent = this.Location.Start.OffsetSentence;
            int origWordBegin = this.Location.Start.OffsetWord;
            int origWordEnd = this.Location.End.OffsetWord;
            int origPage = -1;
            if (Provision.IsEmbeddedAfterPageBreak())
            {
                origPage = this.Location.Start.OffsetPage;
            }

            // The first part has to run before the middle step, because SplitCodeArrayFirstPart
            // reads this.Location for its bounds.
            if (firstBreak != 0)
            {
                SplitCodeArrayFirstPart(firstBreak, origPage, list);
            }

            // deal with the mid part
            if (middleSize > 0)
            {
                // replace the current CT location with the middle
                // For example: 
                //  "The purpose of this Computer Software Lease and      [Words:6, 5-11]
                //  Maintenance Agreement is as follows:"                 [Words:2, 12-13]
                //  We want to replace the entire CT with firstBreak.  To do this:
                //   Trim it at the back half
                //   Trim it at the front half
                //   copy the start location to the end location.
                Location newLocation = new Location(LocationType.CAPS);
                // Example: starting offsets 5 to 13, firstBreak 6 and middleSize 2 give a middle
                // from offset 11 to 13. Because 5 + 6 + 2 equals 13, no last part is made.
                Provision.InitLocation(ref newLocation, origSent, origWordBegin + firstBreak 
                    , origSent, origWordBegin + firstBreak + middleSize, origPage);
                this.Location = newLocation;
                this.SetAttribute(DocumentRoot.Document);
            }

            // deal with the remains exceeding middle
            if (origWordBegin + firstBreak + middleSize != origWordEnd)
            {
                SplitCodeArrayLastPart(firstBreak, middleSize, origPage, origWordBegin, origWordEnd, list);
            }
        }

        /// <summary>
        /// This part of the SplitCodeArray deals with the part that extends beyond the position
        /// of last word CT.  We need to segregate it into two parts at firstBreak and last word of CT
        /// firstBreak is a hint from the state machine where it reverted back from caps to all-caps-or-stopwords
        /// and we use that to set a starting point for a back-search-back algorithm to find commas, semicolons and punctuation clues.
        /// </summary>
        /// <param name="firstBreak">integer showing state machine reversal point</param>
        /// <param name="origPage">original page</param>
        /// <param name="list">MainElementList to hold the new extracted ones.</param>
        private void SplitCodeArrayFirstPart(int firstBreak, int origPage, MainElementList list)
        {
            int origSent = this.Location.Start.OffsetSentence;
            int origWordBegin = this.Location.Start.OffsetWord;

            MainElement newMainElement = new MainElement();
            Location newLocation = new Location(LocationType.CAPS);
            Provision.InitLocation(ref newLocation, origSent, origWordBegin, 
                origSent, origWordBegin + firstBreak, origPage);
            newMainElement.Location = newLocation;
            newMainElement.Provision = this.Provision;

            UIntArray tempCodes2 = new UIntArray();
            newMainElement.GetOriginalWordCodes(ref tempCodes2);

            ElementCapsType capType = ElementCapsType.UnknownCaps;
            int i = firstBreak;
            WordEncoder encoder = Jargons.Instance.WordEncoder;

            //Decrements through the words until the capitalization stops
            for (; ; )
            {
                --i;
                if (i > 0)
                    capType = ElementAttributes.GetWordCaps(encoder.Decode((int)tempCodes2[i]));

                if (i < 0)
                    break;
                if (encoder.IsStopWord((int)tempCodes2[i]) && capType != ElementCapsType.NoCaps)
                {
                    if (capType != ElementCapsType.InitialCaps)
                        continue;
                }

                if ((int)tempCodes2[i] != JargonConstants.CommaCode //Check for commas and semicolons
                    && (int)tempCodes2[i] != JargonConstants.SemicolonCode
                    && !encoder.IsSpecialMidChar((int)tempCodes2[i])
                    && !encoder.IsSpecialBeginChar((int)tempCodes2[i])
                    )
                    break;
            }
            // i is now one past the kept word, so firstBreak - i trailing words are cut. Example:
            // with firstBreak 5, a comma at word 4 and a capitalized word at 3, the walk stops at
            // 3 and i becomes 4, so only the comma is cut. A walk past index 0 gives i = 0, and
            // all firstBreak words are asked to be cut.
            i += 1;

            //This removes newMainElement from the provision - essentially slicing it off of the capitalized terms and saving it.
            if (i >= 0 && Provision.ReduceWordsOfLocationRight(newMainElement.Location, firstBreak - i))
            {
                list.Add(newMainElement);
                newMainElement.SetAttribute(DocumentRoot.Document);
                this.Provision.CapitalizedTerms.Add(newMainElement);
            }
        }

        /// <summary>
        /// See description of SplitCodeArrayFirstPart().  This function similar extracts the newMainElement
        /// constructs it and adds to it caps etc.
        /// </summary>
        /// <param name="firstBreak"></param>
        /// <param name="middleSize"></param>
        /// <param name="origPage"></param>
        /// <param name="origWordBegin"></param>
        /// <param name="origWordEnd"></param>
        /// <param name="list"></param>
        private void SplitCodeArrayLastPart(int firstBreak, int middleSize, int origPage,
            int origWordBegin, int origWordEnd, MainElementList list)
        {
            int origSent = this.Location.Start.OffsetSentence;

            MainElement newMainElement = new MainElement();
            Location newLocation = new Location(LocationType.CAPS);
            Provision.InitLocation(ref newLocation, origSent, origWordBegin + firstBreak + middleSize, 
                origSent, origWordEnd, origPage);
            newMainElement.Location = newLocation;
            newMainElement.Provision = this.Provision;

            UIntArray tempCodes2 = new UIntArray();
            newMainElement.GetOriginalWordCodes(ref tempCodes2);

            ElementCapsType capType = ElementCapsType.UnknownCaps;
            int k = -1;
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            while (true)
            {
                k++;
                if (k <= tempCodes2.GetUpperBound())
                    capType = ElementAttributes.GetWordCaps(encoder.Decode((int)tempCodes2[k]));
                if (k > tempCodes2.GetUpperBound())
                    break;
                if (encoder.IsStopWord((int)tempCodes2[k]) && capType != ElementCapsType.NoCaps)
                {
                    if (capType != ElementCapsType.InitialCaps)
                        continue;
                }

                if ((int)tempCodes2[k] != JargonConstants.CommaCode
                    && (int)tempCodes2[k] != JargonConstants.SemicolonCode
                    && (int)tempCodes2[k] != JargonConstants.PeriodCode
                    && !encoder.IsSpecialMidChar((int)tempCodes2[k])
                    && !encoder.IsSpecialEndChar((int)tempCodes2[k]) //Check for punctuation
                    )
                    break;
                

            }
            // Example: a tail that is a semicolon followed by a capitalized word stops with k = 1,
            // and only the semicolon is cut. The element is kept only when the cut succeeds.
            if (k <= tempCodes2.Count && (Provision.ReduceWordsOfLocationLeft(newMainElement.Location, k)))
            {
                list.Add(newMainElement);
                newMainElement.SetAttribute(DocumentRoot.Document);
                this.Provision.CapitalizedTerms.Add(newMainElement);
            }
        }



        /// <summary>
        /// Runs the cross-document steps in order: find the earliest definition-term-left jargon,
        /// trim the term around it, then test the position before the term. bIsInner is set, never
        /// cleared, when the position test passes and a DefinitionTermLeft jargon lies within two
        /// words before the term.
        /// </summary>
        public bool CrossDocumentBreakUp(ref JargonTypes foundJargon, ref bool bIsInner)
        {
            JargonList jargonList = this.Provision.JargonList;
            Jargon firstBuildJargon = this.FindFirstBuildJargon(ref foundJargon);
            this.ShaveCrossDocExtras(firstBuildJargon, ref foundJargon);
            bool nCrossDocPosition = CheckCrossDocPosition();
            if (nCrossDocPosition && jargonList.FindUpToWordDistance(this, -2, JargonTypes.DefinitionTermLeft) != null)
            {
                bIsInner = true;
            }

            return nCrossDocPosition;
        }

        /// <summary>
        /// Returns true when the term opens its sentence (start offset -1), when its first word is
        /// the provision's first subtitle word, or when the word just before it is before-doc-build
        /// punctuation or a stop word. It is also true when a range designator or a
        /// before-doc-build jargon sits one word before the term. By the start-offset rule, the
        /// word read at Start.OffsetWord is the word preceding the term.
        /// </summary>
        public bool CheckCrossDocPosition()
        {
            JargonList jargonList = this.Provision.JargonList;
            bool position1 = false;
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            if (Location.Start.OffsetWord == -1)
            {
                position1 = true;
            }
            else
            {
                int firstTitleSentIndex, firstTitleWordOffset;
                this.Provision.GetFirstSubTitleWord(out firstTitleSentIndex, out firstTitleWordOffset);
                if(Location.Start.OffsetSentence == firstTitleSentIndex &&
                        Location.Start.OffsetWord + 1 == firstTitleWordOffset)
                {
                    position1 = true;
                }
                else
                {
                    uint decodedWord = Provision.Sentences[Location.Start.OffsetSentence].OriginalWordCodes[Location.Start.OffsetWord];
                    if (wordEncoder.IsBeforeDocBuildPunc((int)decodedWord) || wordEncoder.IsStopWord((int)decodedWord) || jargonList.FindAtWordDistance(this, -1, JargonTypes.RangeDesignatorTypes) != null || jargonList.FindAtWordDistance(this, -1, JargonTypes.BeforeDocBuildJargon) != null)
                    {
                        position1 = true;
                    }
                }
            }
            return position1;
        }

        /// <summary>
        /// Both trim counts are computed before either trim is applied, so each is taken from the
        /// untrimmed span. A DefinitionTermLeftStart jargon then shaves both ends and moves the
        /// start to that jargon or, failing that, to the first later jargon of the same type that
        /// SetStartPointBeforeDCategory accepts. A DefinitionTermLeftEnd jargon only shaves the
        /// end.
        /// </summary>
        public void ShaveCrossDocExtras(Jargon firstJargon, ref JargonTypes foundJargon)
        {
            JargonList jargonList = Provision.JargonList;
            int newEndPoint = SetEndPointAfter(firstJargon);
            int newStartPoint = SetStartPointBefore(firstJargon);
            if (newEndPoint != -1)
            {
                Provision.ReduceWordsOfLocationRight(Location, newEndPoint);
            }
            if (newStartPoint != -1)
            {
                Provision.ReduceWordsOfLocationLeft(Location, newStartPoint);
            }

            if(firstJargon.HasType(JargonTypes.DefinitionTermLeftStart))
            {      
                //shave outside jargon:
                ShaveExtrasAtBeginning();
                ShaveExtrasAtEnd();
                SetStartPointBeforeDCategory(firstJargon);
                Point testPoint = firstJargon.Location.End;
                Point endLocation = this.Location.End;
 
                if(testPoint < endLocation)
                {
                    Location testLoc = new Location(testPoint, endLocation);
                    int testInt = 0;

                    // Each pass searches from the end of the previous jargon to this term's end,
                    // so the search moves right. It ends when no further jargon is found or one is
                    // accepted.
                    while(true)
                    {
                        Jargon nextJargon = jargonList.FindJargonTypeWithinLocation(testLoc, foundJargon, out testInt);
                        if(nextJargon != null)
                        {
                            if(SetStartPointBeforeDCategory(nextJargon) == true)
                            {
                                break;
                            }
                            testPoint = nextJargon.Location.End;
                            testLoc = new Location(testPoint, endLocation);
                        }
                        else
                        { 
                            break;
                        }
                    }
                }
            }
            if(firstJargon.HasType(JargonTypes.DefinitionTermLeftEnd))
            {
                ShaveExtrasAtEnd();
            }
        }

        /// <summary>
        /// Returns how many words to cut from the right, or -1. Scanning from elem's first word to
        /// this term's last word, the first continue-doc-build punctuation marks the cut, moved
        /// back to a connector jargon that starts more than one word before it, and the count runs
        /// from that word to the end inclusive. Example: end 12 and punctuation at 9 give 12 - 9 +
        /// 1 = 4. Without such punctuation, a connector outside every parenthetical term gives the
        /// end minus its start offset, such as 12 - 8 = 4.
        /// </summary>
        public int SetEndPointAfter(Element elem)
        {
            JargonList jargonList = this.Provision.JargonList;
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            Jargon secJarg = jargonList.FindJargonTypeFromWithin(JargonTypes.ConnectorJargon, elem.Location.End, Location);
            UIntArray sentWords = this.Provision.Sentences[this.Location.Start.OffsetSentence].OriginalWordCodes;
            int wordEnd = this.Location.End.OffsetWord;
            int wordIndex = elem.Location.Start.OffsetWord + 1;
            for(; wordIndex <= wordEnd; wordIndex++)
            {
                uint word = sentWords[wordIndex];
                if(wordEncoder.IsContinueDocBuildPunc((int)word))
                {
                    if (secJarg != null && wordIndex > secJarg.Location.Start.OffsetWord + 1)
                    {
                        wordIndex = secJarg.Location.Start.OffsetWord;
                    }
                    if(wordIndex != -1)
                    {
                        wordIndex = (this.Location.End.OffsetWord - wordIndex) + 1;
                    }
                    return wordIndex;
                }
            }
            wordIndex = -1;
            if (secJarg != null && !Provision.ParentheticalTerms.Any(x => secJarg.Location.ContainedIn(x.Location)))
            {
                wordIndex = secJarg.Location.Start.OffsetWord;
            }
            if (wordIndex != -1)
            {
                wordIndex = this.Location.End.OffsetWord - wordIndex;
            }
            return wordIndex;
        }

        /// <summary>
        /// Returns how many words to cut from the left, or -1. It walks back from elem's start
        /// offset, the word just before elem, to this term's first word. The first
        /// continue-doc-build punctuation found sets the count to its index minus this start
        /// offset, which removes every word up to and including it. Example: start offset 3 and
        /// punctuation at word 5 give 2.
        /// </summary>
        public int SetStartPointBefore(Element elem)
        {
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            UIntArray sentWords = this.Provision.Sentences[this.Location.Start.OffsetSentence].OriginalWordCodes;
            int wordStart = this.Location.Start.OffsetWord + 1;
            int wordIndex = elem.Location.Start.OffsetWord;
            for(; wordIndex >= wordStart; wordIndex--)
            { 
                uint word = sentWords[wordIndex];
                if(wordEncoder.IsContinueDocBuildPunc((int)word))
                {
                    wordIndex = wordIndex - this.Location.Start.OffsetWord;
                    return wordIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves the term's start to the jargon's start and returns true only when three things
        /// hold. The jargon must start after the term's start; it must be an intro jargon or be at
        /// word distance 1 from a following preposition jargon; and a NotDocBuildLeftJargon must
        /// sit at word distance 1 before it inside the term. Otherwise the location is untouched
        /// and false is returned.
        /// </summary>
        public bool SetStartPointBeforeDCategory(Jargon jargon)
        {
            JargonList jargonList = this.Provision.JargonList;
            bool nextToD = false;
            Jargon nextJar = jargonList.FindJargonTypeFromWithin(JargonTypes.PrepositionJargon, jargon.Location.End, this.Location);
            if ((nextJar != null && jargon.GetWordDistance(nextJar) == 1) || jargon.HasType(JargonTypes.IntroJargon))
            {
                nextToD = true;
            }

            
            if (jargon.Location.Start > this.Location.Start & nextToD == true)
            {
                Jargon testJargon = jargonList.FindJargonTypeBeforeWithin(JargonTypes.NotDocBuildLeftJargon, jargon.Location.Start, this.Location);
                if (testJargon != null && testJargon.GetWordDistance(jargon) == 1)
                {
                    this.Location.Start = jargon.Location.Start;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the start so the term begins at its first word that is capitalized, a year,
        /// init-stop-capitalized or a valid capped number. If the first word already passes, or no
        /// word passes, nothing changes. Example: start offset 3 with words 4 and 5 failing and
        /// word 6 passing gives a new start offset of 5.
        /// </summary>
        public void ShaveExtrasAtBeginning()
        {
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            UIntArray sentWords = this.Provision.Sentences[this.Location.Start.OffsetSentence].OriginalWordCodes;
            int wordStart = this.Location.Start.OffsetWord + 1;
            int wordEnd = this.Location.End.OffsetWord;
            int sentNumber = this.Location.Start.OffsetSentence;
            for(int wordIndex = wordStart; wordIndex <= wordEnd; wordIndex++)
            {
                uint  word = sentWords.GetAt(wordIndex);
                ElementCapsType decodedWord = ElementAttributes.GetWordWithYearCaps(wordEncoder.Decode((int)word));
                Location testLocation = new Location(LocationType.NULL, true);
                this.Provision.InitLocation(ref testLocation, sentNumber, wordIndex - 1, sentNumber, wordIndex);
                if (decodedWord != ElementCapsType.AllCaps && decodedWord != ElementCapsType.InitialCaps && decodedWord != ElementCapsType.YearCaps && decodedWord != ElementCapsType.InitStopCaps
                    && !this.Provision.IsValidCappedNumber(testLocation))
                {
                    continue;
                }
                if(wordIndex == wordStart)
                {
                    break;
                }
                Location newLocation = this.Location;
                this.Provision.InitLocation(ref newLocation, this.Location.Start.OffsetSentence, wordIndex - 1, this.Location.End.OffsetSentence, this.Location.End.OffsetWord);
                this.Location = newLocation;
                break;
            }
        }

        public void ShaveExtrasAtEnd()
        {
            ShaveExtrasAtEnd(null);
        }
        /// <summary>
        /// Returns true when any word code is an opening or closing parenthesis or bracket.
        /// </summary>
        public bool IsContainsSpecialSymbols()
        {
            MainElement newMainElement = this;
            UIntArray tempCodes = new UIntArray();
            newMainElement.GetOriginalWordCodes(ref tempCodes);
            foreach (uint tempWordCode in tempCodes)
            {
                if (tempWordCode == JargonConstants.OpenParenCode || tempWordCode == JargonConstants.CloseParenCode ||
                    tempWordCode == JargonConstants.OpenBracketCode || tempWordCode == JargonConstants.CloseBracketCode)
                {
                    return true;
                }

            }
            return false;
        }
        /// <summary>
        /// Walks back from the last word to the first word, or to the jargon's end word when the
        /// jargon lies within the term, and makes the last passing word the new end. A word passes
        /// when it is capitalized, a year, init-stop-capitalized, a valid capped number, a closing
        /// parenthesis, or covered by a NotDocBuildJargon. A section number preceded within one
        /// word by an intro jargon also passes. If the last word passes, or none does, the end
        /// stays.
        /// </summary>
        public void ShaveExtrasAtEnd(Jargon jargon)
        {
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            UIntArray sentWords = this.Provision.Sentences[this.Location.Start.OffsetSentence].OriginalWordCodes;
            int wordStart = this.Location.Start.OffsetWord + 1;
            if (jargon != null)
            {
                if (jargon.Location.IsWithin(this.Location))
                {
                    wordStart = jargon.Location.End.OffsetWord;
                }
            }

            int wordEnd = this.Location.End.OffsetWord;
            int sentNumber = this.Location.Start.OffsetSentence;
            for(int wordIndex = wordEnd; wordIndex >= wordStart; wordIndex--)
            {
                uint word = sentWords[wordIndex];
                ElementCapsType decodedWord = ElementAttributes.GetWordWithYearCaps(wordEncoder.Decode((int)word));
                Location testLocation = new Location(LocationType.NULL, true);
                bool bHaveSectionNumber = false;
                this.Provision.InitLocation(ref testLocation, sentNumber, wordIndex - 1, sentNumber, wordIndex);
                int temp;
                Element mainElem = Provision.SectionNumbers.FindLocationWithin(testLocation, out temp);
                if (mainElem != null)
                {
                    Jargon aJargon =  this.Provision.JargonList.FindUpToWordDistance(mainElem, -1, JargonTypes.IntroJargon);
                    if(aJargon != null)
                        bHaveSectionNumber = true; 
                }
                if ((decodedWord == ElementCapsType.AllCaps || decodedWord == ElementCapsType.InitialCaps || decodedWord == ElementCapsType.YearCaps || decodedWord == ElementCapsType.InitStopCaps || this.Provision.IsValidCappedNumber(testLocation)
                    || bHaveSectionNumber
                    || word == JargonConstants.CloseParenCode
                    || this.Provision.JargonList.FindJargonTypeWithoutLocation(testLocation, JargonTypes.NotDocBuildJargon, out int match) != null))
                {
                    if (wordIndex == wordEnd)
                    {
                        break;
                    }
                    this.Location.End.OffsetWord = wordIndex;
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the earlier of the first DefinitionTermLeftEnd and DefinitionTermLeftStart
        /// jargons found from the term's start inside it, and reports which type through
        /// foundJargon. LeftEnd wins unless LeftStart is strictly earlier. When neither exists it
        /// returns null with foundJargon set to DefinitionTermLeftStart.
        /// </summary>
        public Jargon FindFirstBuildJargon(ref JargonTypes foundJargon)
        {
            JargonList jargonList = this.Provision.JargonList;
            Jargon firstTitle = jargonList.FindJargonTypeFromWithin(JargonTypes.DefinitionTermLeftEnd, this.Location.Start, this.Location);
            Jargon secondTitle = jargonList.FindJargonTypeFromWithin(JargonTypes.DefinitionTermLeftStart, this.Location.Start, this.Location);
            Jargon firstBuildJargon = firstTitle;
            foundJargon = JargonTypes.DefinitionTermLeftEnd;
            if (firstBuildJargon == null || (secondTitle != null && secondTitle.Location < firstBuildJargon.Location))
            {
                firstBuildJargon = secondTitle;
                foundJargon = JargonTypes.DefinitionTermLeftStart;
            }
            return firstBuildJargon;
        }

        /// <summary>
        /// Requires a quoted term that is not also a capitalized term and has at least
        /// minLengthQuote content-bearing words. It then looks distanceToQuote words to the left,
        /// and then to the right, for an AttorneyTestimonyWithoutQuotes jargon together with a
        /// short or long testimony jargon; either side is enough.
        /// </summary>
        public bool IsQuotation(int minLengthQuote, int distanceToQuote)
        {
            Point quoteLeft, quoteRight;
            Point tempStart = Location.Start;
            Point tempEnd = Location.End;
            JargonList jargonList = Provision.JargonList;
            if (Provision.QuotedTerms.ContainsElement(this) == false || this.IsQuotedAlsoCappedTerm() || GetContentBearingWordCount() < minLengthQuote)
            {
                return false;
            }
            Provision.CreateLocPointsAtTheDistance(this.Location, out quoteLeft, out quoteRight, distanceToQuote);
            Location quoteLocationLeft = new Location(quoteLeft, tempStart);
            if (jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyTestimonyWithoutQuotes))
            {
                if (jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyShortTestimony) || jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyLongTestimony))
                {
                    return true;
                }
            }
            // The same Location object is reused for the right-hand window by copying the term's
            // end and the right point into its start and end.
            quoteLocationLeft.Start.CopyFrom(tempEnd);
            quoteLocationLeft.End.CopyFrom(quoteRight);
            if (jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyTestimonyWithoutQuotes))
            {
                if (jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyShortTestimony) || jargonList.ContainsJargonTypeWithinLocation(quoteLocationLeft, JargonTypes.AttorneyLongTestimony))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether the term, alone or with a quoted title just before it, forms a citation,
        /// and returns the covered span in elemLoc. The limits come from analyzer parameters whose
        /// defaults are 10 words for a whole citation, 4 for the journal part and a spacing of 1.
        /// The title may use the difference, 6 words by default. elemLoc stays a new empty Location
        /// when false is returned.
        /// </summary>
        public bool IsCitation(out Location elemLoc)
        {
            elemLoc = new Location();
            Configuration.AnalyzerParameters analyzerParameters = Configuration.AnalyzerParameter.ThreadInstance;

            int maxCitationWordCount = Configuration.AnalyzerParameter.GetValue(analyzerParameters, "Citation Identification:MaximumWholeCitationWords", 10);
            int maxJournalWordCount = Configuration.AnalyzerParameter.GetValue(analyzerParameters, "Citation Identification:MaximumJournalCitationWords", 4);
            int spacingRule = Configuration.AnalyzerParameter.GetValue(analyzerParameters, "Citation Identification:CitationSpacingRule", 1);
            int maxTitleWordCount = maxCitationWordCount - maxJournalWordCount;
            MainElement beforeElem;
            MainElementList quoteList = Provision.QuotedTerms;
            MainElement currentElem = new MainElement(this);
            Location currentLoc = currentElem.Location;
            Point endOfCurrent = currentLoc.End;
            Point startOfCurrent = currentLoc.Start;
            JargonList jargonList = Provision.JargonList;
            // The title candidate is the quoted term that FindElementOfTypeBeforeInSameSent
            // returns for this term's end. It must be short enough and also a capitalized term.
            beforeElem = quoteList.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, endOfCurrent);
            if (beforeElem != null)
            {  
                Location beforeLocation = beforeElem.Location;
                Point startOfBefore = beforeLocation.Start;
                Point endOfBefore = beforeLocation.End;
                if (beforeElem.GetContentBearingWordCount() <= maxTitleWordCount && beforeElem.IsQuotedAlsoCappedTerm())
                {
                    // Overlap case: the quote starts one word before this term and overlaps it on
                    // the left, so the copy is cut to start after the quote and trimmed once more
                    // when the next word is punctuation. The remainder must be short, contain a
                    // JournalYear jargon, and be all caps or BIUD after its attributes are
                    // refreshed. The result spans the quote plus the remainder.
                    if (currentLoc.OverlappedOnLeftSide(beforeLocation) && startOfBefore.OffsetWord == startOfCurrent.OffsetWord - 1)
                    {
                        currentElem.Location.Start.CopyFrom(endOfBefore);
                        UIntArray tempCodes = Provision.Sentences[currentElem.Location.Start.OffsetSentence].OriginalWordCodes;
                        uint wordCode = tempCodes[currentElem.Location.Start.OffsetWord + 1];
                        if (Provision.Encoder.IsPunctuation((int)wordCode))
                        {
                            Provision.ReduceWordsOfLocationLeft(currentElem.Location);
                        }
                        if (currentElem.GetContentBearingWordCount() <= maxJournalWordCount && jargonList.ContainsJargonTypeWithinLocation(currentElem.Location, JargonTypes.JournalYear))
                        {
                            currentElem.SetAttribute(DocumentRoot.Document);
                            currentElem.Attributes.Caps = currentElem.GetCaps();
                            if (currentElem.IsAllCapsOrBiud)
                            {
                                elemLoc.CopyFrom(beforeElem.Location);
                                elemLoc.Expand(currentElem.Location);
                                return true;
                            }
                        }
                    }
                    else if (currentLoc.OverlappedOnLeftSide(beforeLocation) == false && beforeElem.ContentBearingWordDistanceBetween(this) <= spacingRule
                     && GetContentBearingWordCount() <= maxJournalWordCount && IsAllCapsOrBiud)
                    {
                        // Separate case: there is no left overlap, at most spacingRule
                        // content-bearing words lie between quote and term, and the term is short.
                        // IsAllCapsOrBiud is read from the attributes already stored on this
                        // element, which are not refreshed here.
                        elemLoc.CopyFrom(beforeElem.Location);
                        elemLoc.Expand(this.Location);
                        return true;
                    }
                }
            }
            // Fallback without a usable title: a short term that is all caps or BIUD, or that sits
            // exactly inside quotation marks, is a citation by itself.
            if (GetContentBearingWordCount() <= maxJournalWordCount)
            {
                if (IsAllCapsOrBiud || IsCappedAlsoQuotedTerm())
                {
                    elemLoc.CopyFrom(Location);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a location with a start offset of 0 or more is tested, so a word that opens its
        /// sentence (offset -1) gives false. Otherwise the result is true when FindJargonTypeBefore
        /// finds an AliasPunctuation or AboutJargon jargon before the location's start in this
        /// element's provision.
        /// </summary>
        public bool IsAliasName(Location wordLoc)
        {
            bool bHaveParenthOrBrace = false;
            Location aliasScope = new Location(LocationType.UNKNOWN_ELEMENT, true);
            JargonList jargonList = this.Provision.JargonList;
            if (wordLoc.Start.OffsetWord >= 0)
            {
                aliasScope = wordLoc;
                Jargon quoteJargon = jargonList.FindJargonTypeBefore(JargonTypes.AliasPunctuation, aliasScope.Start);
                Jargon aboutJargon = jargonList.FindJargonTypeBefore(JargonTypes.AboutJargon, aliasScope.Start);
                if(quoteJargon != null || aboutJargon != null)
                    bHaveParenthOrBrace = true;
            }

            return bHaveParenthOrBrace;
        }

        /// <summary>
        /// Returns true in two cases. The first is a quoted term in no caps or initial caps that
        /// fills this parenthetical exactly, which also sets bIsQuotedTerm. The second is a BIUD
        /// element in no caps or initial caps that begins right after the opening word; this case
        /// checks only the left edge and leaves bIsQuotedTerm as it was.
        /// </summary>
        public bool IsParentheticalTextSecReference(ref bool bIsQuotedTerm)
        {
            MainElementList parentheticalList = this.Provision.ParentheticalTerms;
            MainElementList quoteList = this.Provision.QuotedTerms;
            int nCode;
            int i;
            int nStart = Location.Start.OffsetWord;
            int nEnd = Location.End.OffsetWord;
            if (false == parentheticalList.ContainsElement(this))
            {
                return false;
            }
            MainElement isQuotedCappedTerm = quoteList.FindWithinLocation(Location, out nCode);
            if (isQuotedCappedTerm != null)
            {
                ElementCapsType capType = isQuotedCappedTerm.GetCaps();
                i = isQuotedCappedTerm.Location.Start.OffsetWord;
                int endIndex = isQuotedCappedTerm.Location.End.OffsetWord;
                // The parentheses must wrap the quote exactly: they open one word before it and
                // close one word after it.
                if (nStart == i - 1 && nEnd == endIndex + 1)
                {
                    if (capType == ElementCapsType.NoCaps || capType == ElementCapsType.InitialCaps)
                    {
                        bIsQuotedTerm = true;
                        return true;
                    }
                }
            }
            ElementList biudList = this.Provision.BiudList;
            isQuotedCappedTerm = (MainElement)biudList.FindWithinLocation(Location, out nCode);
            if (isQuotedCappedTerm != null)
            {
                ElementCapsType capType = isQuotedCappedTerm.GetCaps();
                i = isQuotedCappedTerm.Location.Start.OffsetWord;
                int endIndex = isQuotedCappedTerm.Location.End.OffsetWord;
                if (nStart == i - 1)
                {
                    if (capType == ElementCapsType.NoCaps || capType == ElementCapsType.InitialCaps)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
           return base.ToString();
        }

        /// <summary>
        /// Returns true when a quoted term lies within this location, or when any jargon whose type
        /// is exactly DefinedTermPunctuation is at most 3 words away by GetWordDistance. The outer
        /// ContainsJargonType check only decides whether the whole list is walked.
        /// </summary>
        public bool CanBeDefinition()
        {
            MainElementList quoteList = Provision.QuotedTerms;
            JargonList jargonList = Provision.JargonList;

            if (quoteList.ContainsLocationWithin(Location))
            {
                return true;
            }

            if (jargonList.ContainsJargonType(JargonTypes.DefinedTermPunctuation))
            {
                foreach (Jargon singleJargon in jargonList)
                {
                    if (JargonTypes.DefinedTermPunctuation == singleJargon.GetJargonType())
                    {
                        int nWordDistance = GetWordDistance(singleJargon);
                        if (nWordDistance <= 3)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Matches only the exact text "S." (ordinal, case-sensitive) when it is also in
        /// SectionNumbers. It is then taken as a middle initial when a mailing address jargon
        /// follows the term or a name title jargon precedes it.
        /// </summary>
        public bool IsMiddleName()
        {
            string elemText =  GetElementText();
            bool middleI = false;
            JargonList jargonList = Provision.JargonList;
            if (String.CompareOrdinal(elemText, "S.") == 0 && Provision.SectionNumbers.ContainsElement(this))
            {
                Jargon testJargon = jargonList.FindJargonTypeFrom(JargonTypes.MailingAddressJargon, Location.End);
                if (testJargon != null)
                {
                    middleI = true;
                }
                else
                {
                    testJargon = jargonList.FindJargonTypeBefore(JargonTypes.NameTitleJargon, Location.Start);
                    if (testJargon != null)
                    {
                        middleI = true;
                    }
                }
            }
            return middleI;
        }
        /*
         * Instrument condition is not satisfying either IntroJargon or D-category jargon(InstrumentTitleJargon or PrepositionJargon)
        */
        public Jargon GetAEWInstrumTypeJargon(ref JargonList instrumTitleJargonList, ref JargonList preposJargonList)
        {
            Jargon foundJargon = null;
            if (instrumTitleJargonList.Head.HasType(JargonTypes.IntroJargon))
            {
                if (preposJargonList.IsEmpty)
                {
                    instrumTitleJargonList.RemoveAt(0);
                    if (1 == instrumTitleJargonList.Count)
                    {
                        foundJargon = instrumTitleJargonList.Head;
                    }
                }
                else
                {
                    preposJargonList.SortByLocation();
                    instrumTitleJargonList.SortByLocation();
                    int foundIndex = 0;
                    // MoveToNext sets foundIndex. collect is true when the first preposition lies
                    // between the returned title jargon and the one at foundIndex. In the same
                    // provision those two must also be no more than 2 content-bearing words apart;
                    // across provisions, the preposition must sit at its provision's start.
                    Jargon foundTitleJargon = instrumTitleJargonList.MoveToNext(ref foundIndex);
                    Jargon lastTitleJargon = instrumTitleJargonList[foundIndex];
                    Jargon firstPhrasesJargon = preposJargonList.Head;
                    Location foundTitleLocation = foundTitleJargon.Location;
                    Location lastTitleLocation = lastTitleJargon.Location;
                    Location firstPhrasesLocation = firstPhrasesJargon.Location;
                    bool collect = (foundTitleLocation < firstPhrasesLocation) && (firstPhrasesLocation < lastTitleLocation);
                    if (collect && foundTitleJargon.Provision == firstPhrasesJargon.Provision)
                    {
                        if (2 < foundTitleJargon.ContentBearingWordDistanceBetween(firstPhrasesJargon))
                        {
                            collect = false;
                        }
                    }
                    else if (collect && foundTitleJargon.Provision != firstPhrasesJargon.Provision
                        && firstPhrasesJargon.Provision.Location.Start != firstPhrasesLocation.Start)
                    {
                        collect = false;
                    }
                    if (!collect)
                    {
                        instrumTitleJargonList.RemoveAt(0);
                        if (1 == instrumTitleJargonList.Count)
                        {
                            foundJargon = instrumTitleJargonList.Head;
                        }
                    }
                    else
                    {
                        if (2 < instrumTitleJargonList.Count)
                        {
                            // foundIndex is removed before index 0 so that its position is not
                            // shifted by the first removal.
                            instrumTitleJargonList.RemoveAt(foundIndex);
                            instrumTitleJargonList.RemoveAt(0);
                            preposJargonList.RemoveAt(0);
                            if (1 == instrumTitleJargonList.Count)
                            {
                                foundJargon = instrumTitleJargonList.Head;
                            }
                        }
                    }
                }
            }
            return foundJargon;
        }

        /// <summary>
        /// A subtitle ending in a colon needs a SectionReference jargon found by
        /// FindJargonTypeBefore with distance argument 1 from the end. One ending in a dash needs a
        /// related product or related product abbreviation jargon. If one is found, the result is
        /// whether its text starts with an upper-case letter. Otherwise the subtitle is rejected
        /// only when a series terminal jargon at the point one word before the end starts in lower
        /// case and the second-last word is a semicolon.
        /// </summary>
        public bool IsValidSubTitle()
        {
            UIntArray text = new UIntArray();
            this.GetOriginalWordCodes(ref text);
            uint lastWord = text[text.UpperBound];
            JargonList jargonList = this.Provision.JargonList;
            Jargon belowJargon = null;
            if (lastWord == JargonConstants.ColonCode)
            {
                belowJargon = jargonList.FindJargonTypeBefore(JargonTypes.SectionReference, this.Location.End, 1);
            }
            else if (lastWord == JargonConstants.DashCode)
            {
                belowJargon = jargonList.FindJargonTypeBefore(JargonTypes.RelatedProductJargon, this.Location.End, 1);
                if (belowJargon == null)
                {
                    belowJargon = jargonList.FindJargonTypeBefore(JargonTypes.RelatedProductAbbreviationJargon, this.Location.End, 1);
                }
            }
            if (belowJargon != null)
            {
                string word = belowJargon.GetElementText();
                return char.IsUpper(word[0]);
            }

            Point testPoint = new Point(this.Location.End);
            testPoint.OffsetWord -= 1;
            belowJargon = jargonList.FindJargonTypeAt(JargonTypes.SeriesWordTerminal, testPoint);
            return belowJargon == null || char.IsUpper(belowJargon.GetElementText()[0]) || !(text.Count > 1 && text[text.UpperBound - 1] == JargonConstants.SemicolonCode);
        }

        /// <summary>
        /// Returns true when titleJargon ends where the term ends and a DefinitionTermLeft jargon
        /// inside the term starts at the term's start and ends exactly at the title jargon's start
        /// offset. The term is then that jargon followed directly by the title.
        /// </summary>
        public bool IsSelfReferenceTitle(Jargon titleJargon, JargonList jargonList)
        {
            if (titleJargon == null || titleJargon.Location.End != this.Location.End)
            {
                return false;
            }
            Jargon designatorJarg = jargonList.FindJargonTypeBeforeWithin(JargonTypes.DefinitionTermLeft, Location.End, Location);
            return (designatorJarg != null && designatorJarg.Location.Start == Location.Start && designatorJarg.Location.End == titleJargon.Location.Start);
        }
    }
}
