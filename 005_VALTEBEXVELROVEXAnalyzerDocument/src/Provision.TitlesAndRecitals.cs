/*
 * Classifies a provision's text and moves around inside it by sentence and word offsets. The
 * position helpers trim a Location by whole words, step to the next word and turn a word index
 * into a character offset. The classifiers build on the provision's jargon list, section numbers,
 * capitalized terms and hyperlinks. They decide whether the provision is a title, a numbering-only
 * line, a date, a delimiter row, or the start or end of recitals. Several checks write state as
 * they run: IsTitle can clear IsHeaderSubTitle, IsFinancialTitle can set SubTitle, IsRecital sets
 * ProvisionType and StopTitleConcatenationAtDate clears Dates. IsInstrumentTitle,
 * IsFinancialTitle, IsScheduleTitleForConcatenation and IsStartOfRecitals all reach IsTitle, so
 * the order in which callers run these checks can change later answers.
 */
using System;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using static VALTEBEX.VELROVEX.Analyzer.Common.StringUtil;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public partial class Provision : StorageSourceElement
    {
        #region Methods

        #region ReduceWordsOfLocation

        /// <summary>
        /// Moves a location's start forward by nCount words when nCount is positive, or its end
        /// backward by |nCount| words otherwise, crossing sentence boundaries as needed, and writes
        /// the new bounds back through InitLocation. It returns false, without calling
        /// InitLocation, when the trim would empty the range or leave start on or after end within
        /// one sentence. A result of a single word in one sentence therefore also fails.
        /// </summary>
        public bool ReduceWordsOfLocation(Location location, int nCount)
        {
            int wordStart = location.Start.OffsetWord;
            int wordEnd = location.End.OffsetWord;
            int sentenceStart = location.Start.OffsetSentence;
            int sentenceEnd = location.End.OffsetSentence;
            int iPage = -1;

            // The page offset is carried over only for an embedded provision that starts one page
            // after its parent; otherwise -1 is passed to InitLocation.
            if (IsEmbeddedAfterPageBreak())
                iPage = location.Start.OffsetPage;

            if (nCount > 0)
            {
                while (nCount > 0)
                {
                    // nLen is the index of the last word, not the count. Example: a 10-word
                    // sentence with wordStart 2 and nCount 3 gives 9 - 2 = 7 > 3, so wordStart
                    // becomes 5. With nCount 7 the test fails, all 7 are consumed, and the start
                    // moves to word -1 of the next sentence.
                    int nLen = Sentences[sentenceStart].GetWordCount() - 1;
                    if (nLen - wordStart > nCount)
                    {
                        wordStart += nCount;
                        nCount = 0;
                    }
                    else
                    {
                        nCount -= (nLen - wordStart);
                        // Resetting to -1 makes the next pass measure nLen - (-1), which is the
                        // full word count of the following sentence.
                        wordStart = -1;
                        sentenceStart++;
                    }
                }
            }
            else
            {
                // A zero count also lands here: Math.Abs leaves it 0, the loop is skipped and only
                // the range check below applies.
                nCount = Math.Abs(nCount);
                while (nCount > 0)
                {
                    // Example: wordEnd 6 and nCount 2 give wordEnd 4. With wordEnd 1 and nCount 3,
                    // words 0 and 1 are consumed and nCount becomes 1. The end then moves to the
                    // last word of the previous sentence, and one more word is removed from there.
                    if (wordEnd >= nCount)
                    {
                        wordEnd -= nCount;
                        nCount = 0;
                    }
                    else
                    {
                        nCount -= (wordEnd + 1);
                        // Consuming exactly the words down to the start of the sentence returns
                        // false here instead of moving the end into the previous sentence.
                        // Example: wordEnd 1 with nCount 2.
                        if (nCount == 0)
                            return false;

                        sentenceEnd--;
                        wordEnd = Sentences[sentenceEnd].GetWordCount() - 1;
                    }
                }
            }

            // The result must end in a later sentence than it starts, or span at least two words
            // of one sentence.
            if (sentenceStart > sentenceEnd ||
                (sentenceStart == sentenceEnd
                    && wordStart >= wordEnd))
            {
                return false;
            }

            InitLocation(ref location, sentenceStart, wordStart, sentenceEnd, wordEnd, iPage);

            return true;
        }

        public bool ReduceWordsOfLocationLeft(Location location)
        {
            return ReduceWordsOfLocationLeft(location, 1);
        }

        /// <summary>
        /// The count is passed unchanged, so a negative value would trim the end instead of the
        /// start.
        /// </summary>
        public bool ReduceWordsOfLocationLeft(Location location, int nCount)
        {
            return ReduceWordsOfLocation(location, nCount);
        }

        public bool ReduceWordsOfLocationRight(Location location)
        {
            return ReduceWordsOfLocationRight(location, 1);
        }

        /// <summary>
        /// Negating the count makes ReduceWordsOfLocation take the end-trimming branch.
        /// </summary>
        public bool ReduceWordsOfLocationRight(Location location, int nCount)
        {
            return ReduceWordsOfLocation(location, -nCount);
        }

        public bool ReduceWordsOfLocationLeftRight(Location location, int leftCount)
        {
            return ReduceWordsOfLocationLeftRight(location, leftCount, 1);
        }

        public bool ReduceWordsOfLocationLeftRight(Location location)
        {
            return ReduceWordsOfLocationLeftRight(location, 1, 1);
        }

        /// <summary>
        /// The left side is trimmed first and then the right. If the left trim fails, the right
        /// trim is not attempted, and either failure returns false. Both calls read their bounds
        /// from the same location object.
        /// </summary>
        public bool ReduceWordsOfLocationLeftRight(Location location, int leftCount,
            int rightCount)
        {
            if (ReduceWordsOfLocation(location, leftCount) == false)
                return false;
            if (ReduceWordsOfLocation(location, -rightCount) == false)
                return false;
            return true;
        }

        #endregion

        #region GetCharacterPosition

        /// <summary>
        /// Returns the character offset just past word. For any word but the last, this is the next
        /// word's start, so it includes any gap after the word. For the last word it is the word's
        /// own start plus the length of its decoded original text. Example: CharPositions 0, 4, 9
        /// give 9 for word 1, and 9 plus the last word's length for word 2.
        /// </summary>
        public int GetCharacterPosition(Sentence sentence, int word)
        {
            int charPos;
            if (word == sentence.CharPositions.GetUpperBound()) // last word in sentence
            {
                charPos = (int)sentence.CharPositions[word] +
                    Jargons.Instance.WordEncoder.Decode((int)sentence.OriginalWordCodes.GetAt(word)).Length;
            }
            else
            {
                charPos = (int)sentence.CharPositions[word + 1];
            }
            return charPos;
        }

        #endregion

        #region GetElementByLocation

        /// <summary>
        /// Only the location's start and end sentence and word offsets are passed to the new
        /// MainElement, which is owned by this provision and typed LocationType.NULL.
        /// </summary>
        public MainElement GetElementByLocation(Location location)
        {
            return new MainElement(this,
                                   LocationType.NULL,
                                   location.Start.OffsetSentence,
                                   location.Start.OffsetWord,
                                   location.End.OffsetSentence,
                                   location.End.OffsetWord);
        }

        #endregion

        #region FindJargonForward

        public Jargon FindJargonForward(JargonTypes aType, int nSentence, int nWord)
        {
            // need up the jargon because sentence level has it one word after last sentence word
            Point search_point = new Point();
            // Only the single point nWord - 1 of nSentence is probed, so nWord 0 searches word -1.
            SetLocationPoint(search_point, nSentence, nWord-1);
            return JargonList.FindJargonTypeAt(aType, search_point);
        }

        #endregion

        #region FindJargonReverse

        /// <summary>
        /// Walks back from nEndWord to 0 within one sentence, probing i - 1 each time as
        /// FindJargonForward does. The nearest match at or before nEndWord - 1 wins, and the last
        /// probe is word -1. Returns null when no probe hits; one Point is reused for every probe.
        /// </summary>
        public Jargon FindJargonReverse(JargonTypes aType, int nSentence, int nEndWord)
        {
            Point p = new Point();
            for (int i = nEndWord; i >= 0; i--)
            {
                SetLocationPoint(p, nSentence, i-1);
                Jargon jargon = JargonList.FindJargonTypeAt(aType, p);
                if (jargon != null)
                    return jargon;
            }
            return null;
        }

        #endregion

        #region IsTitle

        /// <summary>
        /// True as soon as one type passes the single-type check, which demands a header subtitle.
        /// A failing type can clear IsHeaderSubTitle, after which later types in the array fail
        /// that demand, so array order matters.
        /// </summary>
        public bool IsTitle(JargonTypes[] jargons)
        {
            return jargons.Any(aType => IsTitle(aType));
        }

        public bool IsTitle(JargonTypes jargonType)
        {
            return IsTitle(jargonType, true);
        }

        /// <summary>
        /// Hyperlinked provisions are never titles. Otherwise the provision must carry a jargon of
        /// jargonType and, unless bMustBeHeaderSubTitle is false, already be flagged
        /// IsHeaderSubTitle. Title status then comes from the provision's caps style, from an
        /// APPENDIX special case, or, for centered text, from a SCHEDULE label inside a capitalized
        /// term. A provision that has the jargon but fails all three loses its IsHeaderSubTitle
        /// flag unless it is a cap-paren header.
        /// </summary>
        public bool IsTitle(JargonTypes jargonType, bool bMustBeHeaderSubTitle)
        {
            if (m_hyperlinks.ContainsElementWithin(this) ||
                m_hyperlinks.ContainsElement(this))
            {
                return false;
            }

            bool bIsTitle = false;

            if (bMustBeHeaderSubTitle == false ||
                IsHeaderSubTitle == true)
            {
                if (m_jargonList.FindJargonType(jargonType) != null)
                {
                    switch (Attributes.Caps)
                    {
                        case ElementCapsType.AllCaps:
                        case ElementCapsType.InitialCaps:
                        case ElementCapsType.StopCaps:
                            bIsTitle = true;
                            break;
                        default:
                            {
                                // Without title caps, APPENDIX still counts for a non-header,
                                // justified provision whose attributes pass IsSpecialBIUD.
                                if (jargonType == JargonTypes.APPENDIX &&
                                    ProvisionType != ProvisionType.HEADER &&
                                    (Attributes.IsSpecialBIUD()) &&
                                    IsJustified)
                                {
                                    bIsTitle = true;
                                }
                                break;
                            }
                    }

                    if ((bIsTitle == false) &&
                        (Provision.Attributes.Justification == ElementJustification.Center))
                    {
                        // For centered text, the SCHEDULE jargon returned by Find is tested
                        // against each capitalized term. The first term that contains it and has
                        // title caps makes the provision a title.
                        if (m_jargonList.ContainsJargonType(JargonTypes.SCHEDULE))
                        {
                            Jargon label = (Jargon)m_jargonList.Find(x => ((Jargon)x).HasType(JargonTypes.SCHEDULE));
                            foreach (MainElement mainElement in CapitalizedTerms)
                            {
                                if (bIsTitle)
                                    break;
                                bool result = label.Location.ContainedIn(mainElement.Location);
                                if (result)
                                {
                                    switch (mainElement.GetCaps())
                                    {
                                        case ElementCapsType.AllCaps:
                                        case ElementCapsType.InitialCaps:
                                        case ElementCapsType.StopCaps:
                                            bIsTitle = true;
                                            break;
                                    }
                                }
                            }
                        }
                    } //end if (bIsTitle == false) &&

                    // This write is what makes later IsTitle calls with bMustBeHeaderSubTitle true
                    // fail for this provision.
                    if (bIsTitle == false &&
                        IsCapParenHeader == false)
                    {
                        IsHeaderSubTitle = false;
                    }
                }
            }

            return bIsTitle;
        }

        #endregion

        #region IsSectionLabelHeaderTitle

        //parser.cpp ::: IsSectionLebelHdgTtle
        public bool IsSectionLabelHeaderTitle()
        {
            // Only a main-numeration provision qualifies. Its NodeText must end exactly where the
            // provision ends. Its start must be a SECTION_NUM jargon, or an opening bracket
            // followed by a SECTION_NUM found by FindJargonTypeFrom with 1.
            if (IsMainNumeration == false)
                return false;

            Location provLoc = Location;
            Point provStart = provLoc.Start;
            Point provEnd = provLoc.End;

            // A null NodeText fails here before its Location is read.
            if (NodeText == null || NodeText.Location.End != provEnd)
                return false;
            
            if (m_jargonList.FindJargonTypeAt(JargonTypes.SECTION_NUM, provStart) != null ||
                    (StartsWithOpenBracket() == true &&
                            m_jargonList.FindJargonTypeFrom(JargonTypes.SECTION_NUM, provStart, 1) != null))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IsLikeTitle

        public bool IsLikeTitle()
        {
            // A provision counts as title-like only when its content-bearing word count is at most
            // m_wordsInSmallProv. It also needs a SCHEDULE jargon whose location gives a hit in
            // CapitalizedTerms.FindLocationWithin; the scan stops at the first such jargon.
            if (GetContentBearingWordCount() > m_wordsInSmallProv)
                return false;

            foreach (Jargon j in JargonList)
            {
                int iCap;
                if (j.HasType(JargonTypes.SCHEDULE) &&
                    CapitalizedTerms.FindLocationWithin(j.Location, out iCap) != null)
                    return true;
            }

            return false;
        }
        #endregion

        #region IsFinancialTitle

        public bool IsFinancialTitle()
        {
            // INCORPORATE_BY_REFERENCE is tried first, and its checks can set SubTitle or clear
            // IsHeaderSubTitle before INCORPORATION is tried.
            return IsFinancialTitle(JargonTypes.INCORPORATE_BY_REFERENCE) ||
                IsFinancialTitle(JargonTypes.INCORPORATION);
        }

        /// <summary>
        /// Any hyperlink involvement rules the provision out first. Otherwise it starts from
        /// IsInstrumentTitle and falls back through four rules: with a subtitle present, a single
        /// capitalized term covering the whole provision plus the jargon; the jargon inside the
        /// subtitle; the jargon inside a single capitalized term that starts the provision; or the
        /// jargon on an all-caps middle line of a one-sentence provision.
        /// </summary>
        public bool IsFinancialTitle(JargonTypes jargonType)
        {
            if (HyperLinks.ContainsElementWithin(this) ||
                HyperLinks.ContainsElement(this) ||
                IsHyperLinksSequence())
            {
                return false;
            }

            bool bIsTitle = IsInstrumentTitle(jargonType);

            if (bIsTitle == false && SubTitle != null &&
                    CapitalizedTerms.Count == 1 && CapitalizedTerms.Head.Location == Location &&
                    JargonList.ContainsJargonType(jargonType) == true)
            {
                bIsTitle = true;
            }

            if (bIsTitle == false &&
                SubTitle != null && JargonList.ContainsJargonTypeWithinLocation(SubTitle.Location, jargonType))
            {
                bIsTitle = true;
            }

            if (bIsTitle == false && CapitalizedTerms.Count == 1 &&
                CapitalizedTerms.Head.Location.Start == Location.Start &&
                JargonList.ContainsJargonTypeWithinLocation(CapitalizedTerms.Head.Location, jargonType))
            {
                bIsTitle = true;
            }

            if (bIsTitle == false)
            {
                // Check if the provision contains the jargon type in a one line and 
                // the provision context is all caps.
                Jargon jargon = JargonList.FindJargonType(jargonType);
                // The middle-line rule needs exactly one sentence with exactly two line breaks,
                // and the jargon's words must lie between them.
                if (jargon != null && Sentences.Count == 1)
                {
                    Sentence sentence = Sentences[0];
                    if (sentence.LineBreaks.Count == 2 &&
                        jargon.Location.Start.OffsetWord >= sentence.LineBreaks[0] &&
                            jargon.Location.End.OffsetWord <= sentence.LineBreaks[1])
                    {
                        // The constant is passed as both the start and the end sentence index,
                        // which is sentence 0, the only one. The word range runs from the first
                        // line break to the second.
                        const int iWordPos = 0;
                        Location loc1 = new Location(LocationType.CAPS);
                        InitLocation(ref loc1, iWordPos, (int)sentence.LineBreaks[0],
                                iWordPos, (int)sentence.LineBreaks[1]);
                        // A temporary element over that line lets GetCaps judge the line's
                        // capitalization.
                        MainElement elem1 = new MainElement() { Location = loc1, Provision = this };
                        ElementCapsType capsType = elem1.GetCaps();
                        if (jargon.Location.IsWithin(elem1.Location) &&
                                capsType == ElementCapsType.AllCaps)
                        {
                            bIsTitle = true;
                            // As a side effect, the all-caps line becomes the subtitle, but only
                            // when none is set yet.
                            if (SubTitle == null)
                                SubTitle = elem1;
                        }
                    }
                }
            }

            return bIsTitle;
        }

        #endregion

        #region IsInstrumentTitle

        public bool IsInstrumentTitle(JargonTypes[] jargons)
        {
            // Returns true on the first type that qualifies. Each attempt runs IsTitle and can
            // clear IsHeaderSubTitle for the types after it.
            foreach (JargonTypes jargonType in jargons)
            {
                if (IsInstrumentTitle(jargonType) == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Requires IsTitle to pass, then checks that the provision holds more than the jargon
        /// itself. If the provision, less its section-number words when main-numbered, exceeds the
        /// jargon by more than one word, it must also have more non-stop, non-punctuation words
        /// than the jargon. Otherwise it is a title outright. Example: 8 words, 2 of them number
        /// words, and a 3-word jargon leave 6 - 3 = 3 &gt; 1, so content words are counted, and 4
        /// against the jargon's 2 makes it a title.
        /// </summary>
        public bool IsInstrumentTitle(JargonTypes jargType)
        {
            bool bIsTitle = false;
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;

            if (IsTitle(jargType))
            {
                Jargon jargon = JargonList.FindJargonType(jargType);

                int iProvWordCount = GetWordCount();
                int jargWordCount = jargon.GetWordCount();

                if (IsMainNumeration)
                {
                    iProvWordCount -= NodeText.GetNumWordCount();
                }

                if ((iProvWordCount - jargWordCount) > 1)
                {
                    UIntArray wordArray;
                    UIntArray origWordArray = new UIntArray();

                    GetStemmedWordCodes(out wordArray);
                    // The loop below indexes the original codes with the stemmed array's
                    // positions, so both arrays are expected to line up word for word.
                    GetOriginalWordCodes(ref origWordArray);

                    int n;
                    int iNonStopCount = 0;
                    uint addMe;
                    uint addOrigMe;
                    string s;
                    for (n = 0; n < wordArray.Count; n++)
                    {
                        addMe = wordArray[n];
                        addOrigMe = origWordArray[n];
                        s = wordEncoder.Decode((int)addOrigMe);

                        // A word counts when its stemmed code is neither a stop word nor
                        // punctuation. A word whose original text is exactly capital A counts
                        // whatever its stemmed code; the ordinal compare leaves lowercase a to the
                        // normal rule.
                        if ((wordEncoder.IsStopWord((int)addMe) == false &&
                                wordEncoder.IsPunctuation((int)addMe) == false) ||
                                string.CompareOrdinal(s, "A") == 0)
                        {
                            iNonStopCount++;
                        }
                    }

                    // The jargon's words are counted the same way, but without the capital A
                    // exception.
                    jargon.GetStemmedWordCodes(out wordArray);
                    n = 0;
                    int iNonStopJargonCount = 0;
                    addMe = wordArray[n];

                    for (; n < (int)wordArray.Count; n++)
                    {
                        addMe = wordArray[n];
                        if (wordEncoder.IsStopWord((int)addMe) == false &&
                                wordEncoder.IsPunctuation((int)addMe) == false)
                        {
                            iNonStopJargonCount++;
                        }
                    }

                    if (iNonStopCount > iNonStopJargonCount)
                    {
                        bIsTitle = true;
                    }
                }
                else
                {
                    bIsTitle = true;
                }

                // SECURITIES_UNITs is checked only when the provision is already a title, while
                // the other four types are checked whatever the result so far. In every case, a
                // SEPARATOR jargon found by FindJargonTypeBefore with 1 before the jargon's start
                // clears the result.
                if ((bIsTitle == true &&
                        jargon.HasType(JargonTypes.SECURITIES_UNITs)) ||
                            (jargon.HasType(JargonTypes.NOTES) ||
                                 jargon.HasType(JargonTypes.HYPERLINKS_LIST) ||
                                 jargon.HasType(JargonTypes.WARRANTS) ||
                                 jargon.HasType(JargonTypes.RIGHTS)))
                {
                    Jargon separatorJargon = JargonList.FindJargonTypeBefore(
                        JargonTypes.SEPARATOR, jargon.Location.Start, 1);
                    if (separatorJargon != null)
                    {
                        bIsTitle = false;
                    }
                }
            }

            return bIsTitle;
        }

        #endregion

        #region IsAtTopOfPage

        public bool IsAtTopOfPage()
        {
            // Finds this provision's index in the current list and asks the list; false when there
            // is no list or the provision is not in it.
            ProvisionList provList = CurrentProvisionList;
            if (provList != null)
            {
                int nProv = provList.IndexOf(this);
                if (-1 != nProv)
                    return provList.IsAtTopOfPage(nProv);
            }

            return false;
        }

        #endregion

        #region StartsWithOpenBracket

        public bool StartsWithOpenBracket()
        {
            return StartsWithOpenBracket(false);
        }

        public bool StartsWithOpenBracket(bool bCheckDanglErr)
        {
            Point startPt = Location.Start;

            // True when IsNotCharacter reports that the provision's first word is the '['
            // character.
            if (IsNotCharacter(GetWordAt(0, LocPointType.locPointStart), '[') == true)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region IsValidCappedNumber

        /// <summary>
        /// Decides whether the section number found within wordLoc reads as a capitalized label,
        /// and returns false when there is none. The checks run in a fixed order, and the first one
        /// that decides wins. A lettered or roman jargon decides by its caps. A double-paren alpha
        /// count at either edge of the number, or sentence punctuation ending at its start, accepts
        /// it. Otherwise the number's own text is tested against letter patterns.
        /// </summary>
        public bool IsValidCappedNumber(Location wordLoc)
        {
            int iPos;
            var secNum = (SectionNumberText)m_sectionNumbers.FindLocationWithin(wordLoc, out iPos);
            if (secNum == null)
            {
                return false;
            }

            Jargon jargon = m_jargonList.FindJargonTypeWithoutLocation(wordLoc, JargonTypes.ALPHA_COUNT, out iPos);
            if (jargon == null)
            {
                jargon = m_jargonList.FindJargonTypeWithoutLocation(wordLoc, JargonTypes.ROMAN_LC, out iPos);
            }

            if (jargon == null)
            {
                // This fallback is not tied to wordLoc: any ALPHA_CAP_WITH_BULLET jargon in the
                // provision decides the result.
                jargon = m_jargonList.FindJargonType(JargonTypes.ALPHA_CAP_WITH_BULLET);
            }

            if (jargon != null)
            {
                // Once a jargon is found, the result depends only on its caps and the later checks
                // never run.
                if (jargon.GetCaps() != ElementCapsType.AllCaps &&
                    jargon.GetCaps() != ElementCapsType.InitialCaps)
                {
                    return false;
                }
                return true;
            }
            jargon = m_jargonList.FindJargonTypeWithinLocation(secNum.Location, JargonTypes.ALPHA_COUNT_DBLPAREN, out iPos);
            if (jargon != null)
            {
                if (jargon.Location.Start == secNum.Location.Start) return true;
                if (jargon.Location.End == secNum.Location.End) return true;

            }
            jargon = m_jargonList.FindJargonTypeBefore(JargonTypes.SENTENCE_PUNCTUATION, wordLoc.Start);
            if ((jargon != null) &&
                (jargon.Location.End == secNum.Location.Start) )
            {
                return true;
            }

            string num;
            secNum.GetElementText(out num);

            // A cardinal number is rejected before any letter pattern is tried.
            if (IsCardinal(num))
                return false;

            if (IsCapAlphaDotted(num))
            {
                return true;
            }
            if (IsAlphaDashNum(num) && Char.IsUpper(num[0]))
            {
                return true;
            }
            if (IsDoubleAlpha(num) && Char.IsUpper(num[0]))
            {
                return true;
            }
            // After spaces are removed, a two-character label made of a letter and a hyphen passes
            // when the letter is uppercase, e.g. "B -" becomes "B-".
            string spaceStripNum = num.Replace(" ", string.Empty);
            if (spaceStripNum.Length == 2 && Char.IsLetter(spaceStripNum[0]) && spaceStripNum[1] == '-' && Char.IsUpper(spaceStripNum[0]))
            {
                return true;
            }
            if (!IsAlphaNum(num) && !IsWholeAlpha(num))
            {
                return false;
            }

            // Skips leading digits and accepts only when the first non-digit is uppercase: "12B"
            // and "B" pass, "12b" fails, and text with no non-digit runs to the end and fails.
            int nIndex = 0;
            while (nIndex < num.Length && Char.IsDigit(num[nIndex]))
            {
                nIndex++;
            }

            if (nIndex < num.Length && Char.IsUpper(num[nIndex]))
                return true;

            return false;
        }

        #endregion

        #region IsEmbeddedAfterPageBreak

        public bool IsEmbeddedAfterPageBreak()
        {
            // True only for an embedded provision whose start page is exactly one after its
            // parent's start page. Example: a parent on StartPage 4 with this provision on 5 gives
            // true, on 4 or 6 gives false; no parent gives false.
            bool result = false;

            Provision parentProvision = null;
            
            if(IsEmbedded)
            {
                parentProvision = ParentProvision;
                if (parentProvision != null &&
                    StartPage == (parentProvision.StartPage + 1))
                {
                    result = true;
                }
            }

            return result;
        }

        #endregion

        #region GetFirstLabelJargon

        public Jargon GetFirstLabelJargon()
        {
            // Only the head of JargonList is considered. It is returned when it can start main
            // numeration and is not already a section number; every other case, including an empty
            // list, gives null.
            if (JargonList.IsEmpty == false)
            {
                Jargon jargon = (Jargon)JargonList.Head;
                if (jargon.CanStartMainNumeration())
                {
                    var secNum = SectionNumbers.ContainsElement(jargon);
                    if (!secNum)
                    {
                        int iSentence = jargon.Location.End.OffsetSentence;
                        int iWord = jargon.Location.End.OffsetWord;
                        return jargon;
                    }
                }
            }
            return null;
        }

        #endregion

        #region GetFirstSubTitleWord

        //parser.cpp :: GetFirstSubTitleWord()
        public bool GetFirstSubTitleWord(out int nSentence, out int nWord)
        {
            // For a provision without main numeration, this default is returned unchanged with
            // true.
            nSentence = Location.Start.OffsetSentence;
            nWord = Location.Start.OffsetWord + 1; // skip past <<  word >> 
            var wordEncoder = Jargons.Instance.WordEncoder;

            // With main numeration, the search starts at NodeText's last word and steps one word
            // forward. If there is no next word, the position stays on the number's last word and
            // true is still returned.
            if (IsMainNumeration == true)
            {
                var secNumText = NodeText;
                nSentence = secNumText.Location.End.OffsetSentence;
                nWord = secNumText.Location.End.OffsetWord;
                // get position after number in section header
                if (GetNextWord(ref nSentence, ref nWord) == true)
                {
                    // based on SectionLabelStart
                    // The document might contain things like..
                    // "Loan Party, "
                    // Ignore this if it is really a sub title. i.e. not a valid section header.
                    Point wordLoc = new Point(secNumText.Location.Start);
                    // nWord - 1 is the number's last word when the step stayed in the same
                    // sentence, and word -1 of the new sentence when the step crossed a sentence
                    // boundary.
                    wordLoc.OffsetSentence = nSentence;
                    wordLoc.OffsetWord = nWord - 1;
                    int iPos = 0;
                    var secNum = (SectionNumberText)m_sectionNumbers.FindLocation(true, wordLoc, ref iPos);
                    // A section number there that is not a valid capped label, with no CAPS_TEXT,
                    // ALPHA_COUNT or ROMAN_LC jargon at that point, means no subtitle: both
                    // outputs become Int32.MaxValue and false is returned.
                    if (secNum != null && IsValidCappedNumber(secNum.Location) == false)
                    {
                        var jargon = (Jargon)m_jargonList.FindLocation(true, wordLoc, ref iPos);
                        if (jargon == null ||
                            (jargon != null && jargon.HasType(JargonTypes.CAPS_TEXT) == false &&
                                jargon.HasType(JargonTypes.ALPHA_COUNT) == false &&
                                jargon.HasType(JargonTypes.ROMAN_LC) == false))
                        {
                            nSentence = Int32.MaxValue;
                            nWord = Int32.MaxValue;
                            return false;
                        }
                    }

                    var sentence = Sentences[nSentence];
                    // If the step landed on a sentence's final word and that word is punctuation,
                    // the position advances once more. That GetNextWord result is ignored, so at
                    // the provision's end the punctuation word is kept.
                    if (nWord == sentence.GetWordCount() - 1)
                    {
                        var wordCode = (int)sentence.OriginalWordCodes.ElementAt(nWord);
                        if (wordEncoder.IsPunctuation(wordCode))
                        {
                            GetNextWord(ref nSentence, ref nWord);
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region GetFirstSubTitleWordAfterNum

        //parser.cpp :: GetFirstSubTitleWord()
        public bool GetFirstSubTitleWordAfterNum(out int nSentence, out int nWord)
        {
            // Uses the same default and main-numeration walk as GetFirstSubTitleWord; only the
            // handling of an invalid section number differs.
            nSentence = Location.Start.OffsetSentence;
            nWord = Location.Start.OffsetWord + 1; // skip past <<  word >> 
            var wordEncoder = Jargons.Instance.WordEncoder;

            if (IsMainNumeration == true)
            {
                var secNumText = NodeText;
                nSentence = secNumText.Location.End.OffsetSentence;
                nWord = secNumText.Location.End.OffsetWord;
                // get position after number in section header
                if (GetNextWord(ref nSentence, ref nWord) == true)
                {
                    // based on SectionLabelStart
                    // The document might contain things like..
                    // "Loan Party, "
                    // Ignore this if it is really a sub title. i.e. not a valid section header.
                    Point wordLoc = new Point(secNumText.Location.Start);
                    wordLoc.OffsetSentence = nSentence;
                    wordLoc.OffsetWord = nWord - 1;
                    int iPos = 0;
                    var secNum = (SectionNumberText)m_sectionNumbers.FindLocation(true, wordLoc, ref iPos);
                    if (secNum != null && IsValidCappedNumber(secNum.Location) == false)
                    {
                        var jargon = (Jargon)m_jargonList.FindLocation(true, wordLoc, ref iPos);
                        if (jargon == null ||
                            (jargon != null && jargon.HasType(JargonTypes.CAPS_TEXT) == false &&
                                jargon.HasType(JargonTypes.ALPHA_COUNT) == false &&
                                jargon.HasType(JargonTypes.ROMAN_LC) == false))
                        {
                            // Instead of giving up, this variant moves to the word after the found
                            // section number's end. It fails with Int32.MaxValue outputs only when
                            // that number ends the provision.
                            int iSentence = secNum.Location.End.OffsetSentence;
                            int iWord = secNum.Location.End.OffsetWord;
                            if (GetNextWord(ref iSentence, ref iWord) == false)
                            {
                                nSentence = Int32.MaxValue;
                                nWord = Int32.MaxValue;
                                return false;
                            }
                            else
                            {
                                nSentence = iSentence;
                                nWord = iWord;
                            }
                        }
                    }

                    // The trailing-punctuation skip applies to whichever position was chosen
                    // above, including the one after the section number.
                    var sentence = Sentences[nSentence];
                    if (nWord == sentence.GetWordCount() - 1)
                    {
                        var wordCode = (int)sentence.OriginalWordCodes.ElementAt(nWord);
                        if (wordEncoder.IsPunctuation(wordCode))
                        {
                            GetNextWord(ref nSentence, ref nWord);
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region GetNextWord

        //parser.cpp :: GetNextWord()
        public bool GetNextWord(ref int nSentence, ref int nWord)
        {
            // Advances one word, wrapping to word 0 of the next sentence. Example: with word
            // counts 3 and 5, (0, 2) becomes (1, 0), and (1, 4) returns false with both references
            // unchanged. nSentence must index an existing sentence.
            int iSentCount = Sentences.Count;
            int iWordCount = Sentences[nSentence].GetWordCount();
            if (nWord == (iWordCount - 1))
            {
                if (nSentence == (iSentCount - 1))
                {
                    return false;
                }
                nSentence++;
                nWord = 0;
            }
            else
            {
                nWord++;
            }

            return true;
        }

        #endregion

        #region GetParentProvision

        public Provision GetParentProvision()
        {
            return GetParentProvision(false);
        }

        public Provision GetParentProvision(bool aRecurse)
        {
            // With aRecurse true, the walk climbs past every embedded ancestor and returns the
            // first non-embedded one, which may be null; an embedded parent is never returned in
            // that mode.
            if (aRecurse == false)
                return ParentProvision;

            Provision tempProv = ParentProvision;
            while (tempProv != null &&
                   tempProv.IsEmbedded == true)
            {
                tempProv = tempProv.ParentProvision;
            }

            return tempProv;
        }

        #endregion

        #region MatchReLineProvision

        //parser.cpp :: MatchReLinePar()
        public void MatchReLineProvision()
        {
            // Only header subtitles or provisions with a subtitle are considered. When an RE_LABEL
            // jargon exists, IsReLine is set from whether it sits at the start of its paragraph,
            // which can also clear the flag. Without one, IsReLine keeps its value.
            if (IsHeaderSubTitle == false &&
                HasSubTitle == false)
            {
                return;
            }

            Jargon reLabel = JargonList.FindJargonType(JargonTypes.RE_LABEL);
            if (reLabel != null)
            {
                IsReLine = reLabel.Location.IsAtStartOfParagraph;
            }
        }

        #endregion

        #region MatchesTitleText

        //parser.cpp :: MatchTitleText()
        public bool MatchesTitleText(Element Source)
        {
            // Walks every instrument of the document, each of its sub-instruments through Next
            // links, and every provision in their lists. Returns true for the first provision
            // whose subtitle text matches Source. A subtitle covered exactly by one of that
            // provision's content controls is skipped, and the search goes on. The walk starts at
            // the document root, so it includes this provision.
            Instrument pInstr = (Instrument)DocumentRoot.Document.GetChild(0);
            while (pInstr != null)
            {
                SubInstrument pSubInst = (SubInstrument)pInstr.GetChild(0);
                while (pSubInst != null)
                {
                    ProvisionList provisions = pSubInst.ProvisionList;
                    foreach (Provision p in provisions)
                    {
                        MainElement subTitle = p.SubTitle;
                        if (subTitle != null)
                        {
                            if (Source.TextMatches(subTitle))
                            {
                                if (p.CCList.Count > 0 && p.CCList.Any(contentControl =>
                                                contentControl.Location.Equals(subTitle.Location)))
                                {
                                    continue;
                                }
                                return true;
                            }
                        }
                    }
                    pSubInst = (SubInstrument)pSubInst.Next;
                }
                pInstr = (Instrument)pInstr.Next;
            }
            return false;
        }
        #endregion

        #region IsNumerationOnlyProv

        //parser.cpp ::: IsNumerationOnlyProv
        public bool IsNumerationOnlyProv()
        {
            bool bRetVal = false;

            SectionNumberText pSecNumText = null;
            Location provLoc = Location;
            Point provStart = provLoc.Start;
            Point provEnd = provLoc.End;

            // A main-numeration provision is numbering-only when NodeText spans exactly the
            // provision; failing that, IsSectionLabelHeaderTitle decides. Anything not
            // main-numbered gives false.
            if (IsMainNumeration == true)
            {
                pSecNumText = NodeText;
                if (pSecNumText != null &&
                  pSecNumText.Location.Start == provStart &&
                  pSecNumText.Location.End == provEnd)
                {
                    bRetVal = true;
                }
                else
                {
                    bRetVal = IsSectionLabelHeaderTitle();
                }
            }

            return bRetVal;
        }

        #endregion

        #region IsDate

        // parser.cpp ::: IsDate
        public bool IsDate()
        {
            // Date detection is switched off in Compare mode.
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Compare) return false;

            int numSentences = Sentences.Count;

            if ((numSentences > 1) ||
                (numSentences == 0))
            {
                return false;
            }

            // Only a single-sentence provision under 12 characters can qualify, and it must also
            // contain no letters and pass IsDateFormat.
            if (Location.CharsCount >= 12)
            {
                return false;
            }

            if (GetElementText().HasNoAlpha() && IsDateFormat())
            {
                return true;
            }

            return false;
        }

        //parser.cpp ::: IsDateFormat
        public bool IsDateFormat()
        {
            // Accepts digit groups split by '/' or '.', read from the original word codes. The
            // 3-token form is number, separator, number; the 5-token form is number, separator,
            // number, same separator, number. A count of 4 passes the range check and is tested
            // like 3, with the fourth token not examined.
            if (Sentences.Count != 1) return false;
            UIntArray wordCodes = Sentences[0].OriginalWordCodes;
            if (wordCodes.Count > 5 || wordCodes.Count < 3) return false;

            bool bThreeDigit = (wordCodes.Count == 5);
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;

            string specialB = wordEncoder.Decode((int)wordCodes[1]);

            // In the five-token form both separators must be the same character, so a mix of '/'
            // and '.' fails.
            bool bIsSpecialB = ('/'.ToString() == specialB) &&
                (!bThreeDigit || '/'.ToString() == wordEncoder.Decode((int)wordCodes[3]));

            bool bIsSpecialPd = "." == specialB &&
                (!bThreeDigit || "." == wordEncoder.Decode((int)wordCodes[3]));

            if ((bIsSpecialB) || (bIsSpecialPd))
            {
                int len1 = wordEncoder.Decode((int)wordCodes[0]).Length;
                // The first number must have 1 or 2 digits in every form.
                if (wordEncoder.IsNumber((int)wordCodes[0]))
                {
                    if ((len1 == 2) ||
                        (len1 == 1))
                    {
                        int len2 = wordEncoder.Decode((int)wordCodes[2]).Length;
                        if (wordEncoder.IsNumber((int)wordCodes[2]))
                        {
                            // The second number must have 1 or 2 digits when there are five tokens
                            // or the separator is '/', or 4 digits in the shorter form. So lengths
                            // 2 and 4 pass with either separator, while lengths 2 and 2 pass only
                            // with '/'.
                            if (((bThreeDigit || bIsSpecialB) && ((len2 == 2) || (len2 == 1))) ||
                                (!bThreeDigit && (len2 == 4)))
                            {
                                if (!bThreeDigit)
                                {
                                    return true;
                                }
                                else
                                {
                                    int len3 = wordEncoder.Decode((int)wordCodes[4]).Length;
                                    if (wordEncoder.IsNumber((int)wordCodes[4]))
                                    {
                                        // In the five-token form the last number must have 4 or 2
                                        // digits, so lengths 1, 2, 2 with '.' pass.
                                        if ((len3 == 4) || (len3 == 2))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region IsDelimiterSequence

        public bool IsDelimiterSequence()
        {
            // Numbered or embedded provisions are never delimiter rows.
            if (IsNumbered == true || IsEmbedded == true)
            {
                return false;
            }

            UIntArray wordCodes;
            GetStemmedWordCodes(out wordCodes);

            int iNumDelimiters = 0;
            foreach (var wordCode in wordCodes)
            {
                if ((int)wordCode == JargonConstants.AsteriskCode ||
                     (int)wordCode == JargonConstants.EqualityCode ||
                     (int)wordCode == JargonConstants.HyphenCode)
                {
                    iNumDelimiters++;
                }
            }

            // Every stemmed word must be an asterisk, equals or hyphen code, and there must be at
            // least two. Three asterisks pass, a single hyphen fails, and an empty provision fails
            // because 0 is not above 1.
            return (iNumDelimiters > 1 && iNumDelimiters == wordCodes.Count);
        }

        #endregion

        #region EndsWithCharSequence

        public bool EndsWithCharSequence()
        {
            // Looks for a run of hyphens after the subtitle, in the same sentence as the
            // provision's end.
            if (IsEmbedded || !HasSubTitle)
            {
                return false;
            }

            Location subTitleLocation = SubTitle.Location;

            // The subtitle must end before the provision ends and lie in the provision's final
            // sentence.
            if (subTitleLocation.End >= Location.End ||
                subTitleLocation.End.OffsetSentence != Location.End.OffsetSentence)
            {
                return false;
            }

            // The tail element spans from the subtitle's end word to the provision's end and uses
            // the subtitle's provision, so its word codes come from that range.
            Location jargonLocation = new Location(LocationType.UNKNOWN_ELEMENT);
            InitLocation(ref jargonLocation,
                subTitleLocation.End.OffsetSentence, subTitleLocation.End.OffsetWord,
                Location.End.OffsetSentence, Location.End.OffsetWord);
            MainElement jargon = new MainElement() { Location = jargonLocation, Provision = SubTitle.Provision };

            UIntArray origCodes = new UIntArray();
            jargon.GetOriginalWordCodes(ref origCodes);

            // The tail needs more than three words, and every original code in it must be the
            // hyphen code; a single other code rejects it.
            if (jargon.GetWordCount() <= 3)
            {
                return false;
            }

            foreach (uint origCode in origCodes)
            {
                if ((int)origCode != JargonConstants.HyphenCode)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region IsScheduleTitleForConcatenation

        public bool IsScheduleTitleForConcatenation()
        {
            // The provision must be a SCHEDULE instrument title and begin with a SCHEDULE jargon.
            // It needs a section number found by FindAtWordDistance at distance 1 from that
            // jargon. It must end at most one word after that number, in the number's final
            // sentence. Example: a number ending at word 1 with the provision ending at word 2
            // passes; ending at word 3 fails.
            if (IsInstrumentTitle(JargonTypes.SCHEDULE) == false)
                return false;

            Point start = Location.Start;
            Jargon schedule = JargonList.FindJargonTypeAt(JargonTypes.SCHEDULE, start);
            if (schedule == null)
                return false;

            var secNum = SectionNumbers.FindAtWordDistance(schedule, 1);
            if (secNum == null)
                return false;

            Point end = secNum.Location.End;

            if (Location.End.OffsetSentence == end.OffsetSentence &&
                    Location.End.OffsetWord - end.OffsetWord <= 1)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region StopTitleConcatentationAtDate

        // parser.cpp ::: StopToleTilleConcatenationAtDate
        public bool StopTitleConcatenationAtDate()
        {
            bool bRetVal = false;

            // Runs the dates finder on this provision, then reads the first entry of Dates. The
            // result is true when that date spans the whole provision, or when it ends the
            // provision and a DOUBLE_QUOTE jargon found just before it starts the provision.
            DatesFinder datesFinder = new DatesFinder(this);
            datesFinder.FindDates();

            if (Dates.IsEmpty == false)
            {
                Location loc = Dates.Head.Location;
                if (loc == Location)
                {
                    Dates.Clear();
                    bRetVal = true;

                }
                else
                {
                    // Dates is cleared on every path except a date that ends the provision without
                    // that leading quote, which stays in the list.
                    if (loc.End == Location.End)
                    {
                        // make sure that a date is at the beginning of the provision
                        Jargon jargon = JargonList.FindJargonTypeBefore(JargonTypes.DOUBLE_QUOTE,
                            loc.Start, 1);
                        if (jargon != null && jargon.Location.Start == Location.Start)
                        {
                            Dates.Clear();
                            bRetVal = true;
                        }
                    }
                    else
                    {
                        Dates.Clear();
                    }
                }
            }

            // This fallback runs whether or not any date was found: a DOUBLE_QUOTE jargon at the
            // provision start gives true and leaves Dates as the branches above left it.
            if (bRetVal == false)
            {
                Jargon jargon = JargonList.FindJargonTypeAt(JargonTypes.DOUBLE_QUOTE, Location.Start);
                if (jargon != null)
                {
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

        #endregion

        #region StartOfRecital

        public bool IsRecital()
        {
            // The jargon types are tried in a fixed order, and the first one whose found jargon
            // StartsRecital wins, setting ProvisionType to RECITAL, RESOLUTION or ORDER.
            // END_OF_RECITALS, tried last, returns true without changing ProvisionType.
            Jargon jargon = JargonList.FindJargonType(JargonTypes.RECITAL_PREAMBLE);
            if (jargon != null && jargon.StartsRecital())
            {
                ProvisionType = ProvisionType.RECITAL;
                return true;
            }
            jargon = JargonList.FindJargonType(JargonTypes.WHEREAS);
            if (jargon != null && jargon.StartsRecital())
            {
                ProvisionType = ProvisionType.RESOLUTION;
                return true;
            }
            jargon = JargonList.FindJargonType(JargonTypes.LEGISLATIVE_WHEREAS);
            if (jargon != null && jargon.StartsRecital())
            {
                ProvisionType = ProvisionType.ORDER;
                return true;
            }
            jargon = JargonList.FindJargonType(JargonTypes.END_OF_RECITALS);
            if (jargon != null && jargon.StartsRecital())
            {
                return true;
            }
            return false;
        }

        //parser.cpp::: IsStartOfRecitals
        public bool IsStartOfRecitals()
        {
            // IsTitle is called here without the header-subtitle demand. A RECITALS title counts
            // only for a provision without main numeration that does not follow a numbering-only
            // one; the two preamble definition types count on their own. IsRecital runs last and
            // only when the title checks fail, so it changes ProvisionType only then.
            if ((IsTitle(JargonTypes.RECITALS, false) && IsMainNumeration == false &&
                    FollowsNumerationOnlyProv == false) ||
                    IsTitle(JargonTypes.RECITALS_PREAMBLE_DEF_ARTICLE, false) ||
                    IsTitle(JargonTypes.RECITALS_PREAMBLE_DEF, false) ||
                     IsRecital())
            {
                return true;
            }

            // An unnumbered provision that does not follow a numbering-only one also starts the
            // recitals when its subtitle begins with a RECITALS jargon.
            if ((IsNumbered == false &&
                    FollowsNumerationOnlyProv == false) &&
                    HasSubTitle == true &&
                    JargonList.FindJargonTypeAt(JargonTypes.RECITALS, SubTitle.Location.Start) != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IsEndOfRecitals

        //parser.cpp::: IsEndOfRecitals
        public bool IsEndOfRecitals()
        {
            return IsEndOfRecitals(false);
        }

        public bool IsEndOfRecitals(bool bAtStart)
        {
            bool bRetVal = false;

            // With bAtStart true, any END_OF_RECITALS jargon in the provision is enough; with
            // false, it must also be the provision's first word.
            Jargon pRecital = JargonList.FindJargonType(JargonTypes.END_OF_RECITALS);
            if (bAtStart == true && pRecital != null)
            {
                return true;
            }

            if (pRecital != null && pRecital.IsFirstProvisionWord() == true)
            {
                bRetVal = true;
            }

            return bRetVal;
        }

        #endregion

        #region IsFinalRecital

        //Parser.cpp ::: IsFinalRecital()
        public bool IsFinalRecital()
        {
            // First requires IsEndOfRecitals, meaning an END_OF_RECITALS jargon as the first word.
            // Then it needs an END_OF_RECITALS jargon at most one word from the provision's end.
            if (IsEndOfRecitals() == false)
            {
                return false;
            }

            // Scans from the last jargon backward through MoveToPrev and returns true at the first
            // END_OF_RECITALS near the end.
            int nJar = JargonList.UpperBound;
            while(nJar >= 0)
            {
                Jargon jargon = JargonList.MoveToPrev(ref nJar);
                if (jargon.HasType(JargonTypes.END_OF_RECITALS) &&
                    jargon.Location.GetWordDistance(Location.End) <= 1)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region IsFinalRecitalBeforeArticle

        //parser.cpp :: IsFinalRecitalBeforeArticle()
        public bool IsFinalRecitalBeforeArticle(ProvisionList provList)
        {
            // Forwards with the second argument false.
            return IsFinalRecitalBeforeArticle( provList, false );
        }

        #endregion

        #endregion
    }
}
