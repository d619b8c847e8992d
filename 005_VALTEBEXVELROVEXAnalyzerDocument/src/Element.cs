/*
 * Represents a span of words inside a Provision, stored as a Location whose start and end points
 * give sentence and word offsets, and answers text and position questions about that span. Many
 * queries turn the span into data through two helpers: GetWords rebuilds display text from decoded
 * word codes and character positions, and GetWordsCodeArray collects raw or stemmed codes; the
 * comparison, matching and distance methods build on these. Other methods test the words around
 * the span for punctuation, brackets, hyphens, stop words or section markers, and a few change the
 * span by shrinking or extending it through the Provision. A Provision must be set before most
 * methods are called, since they index its Sentences directly.
 */
using System;
using System.Text;
using System.Security;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Span coordinates follow one rule throughout: Location.Start.OffsetWord is the index just
    /// before the first word, so the first word is at Start.OffsetWord + 1 and -1 means the
    /// sentence's first word, while Location.End.OffsetWord is the last word itself. For example,
    /// start 2 and end 5 in one sentence covers words 3, 4 and 5. Elements order by start point,
    /// then by end point.
    /// </summary>
    public class Element : IComparable
    {
        #region data members    

        /// <summary>
        /// Defaults to an empty string and is copied by CopyFrom.
        /// </summary>
        private string m_wordbookmarkRefId = String.Empty;
        /// <summary>
        /// Owned by this element: the Location setter, SetLocation and CopyFrom copy values into
        /// this instance rather than storing the caller's object.
        /// </summary>
        protected Location m_Location;

        /// <summary>
        /// The provision whose Sentences list every sentence offset of the span indexes; CopyFrom
        /// shares the reference rather than copying the provision.
        /// </summary>
        protected Provision m_Provision;

        /// <summary>
        /// Starts false; CopyFrom takes the source's value.
        /// </summary>
        private bool m_isSource;

        // For reference blocks, this is the element that ends the page.
        private Element m_endOfPageElement;

        // The containing instrument info.
        private string m_instrumentTitle;
        /// <summary>
        /// Set together with the title above; the copy constructor starts both as empty strings,
        /// while the default constructor leaves them null.
        /// </summary>
        private string m_instrumentBookmark;
        /// <summary>
        /// Not copied by CopyFrom, and neither are the party element, alias-party and section-title
        /// cross-ref fields below.
        /// </summary>
        private bool m_IsAttachTemplate;
        private MainElement m_partyElement;
        private bool m_IsAliasPartyInSignature;
        private bool m_isInSignatureSection;
        private bool m_isSectionTitleCrossRef;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates an element with an empty location and no provision; Provision must be assigned
        /// before any text or position query.
        /// </summary>
        public Element()
        {
            m_Location = new Location();
            m_isSource = false;
        }

        //Copy Constructor
        public Element(Element source)
        {
            // Defaults are set first and CopyFrom then fills in the copied fields; the fields it
            // does not copy keep their defaults, and since Location is a new instance this element
            // never holds the source's Location object.
            m_isSource = false;
            Provision = null;
            m_Location = new Location();
            m_instrumentTitle = String.Empty;
            m_instrumentBookmark = String.Empty;
            CopyFrom(source);
        }

        public Element(Provision provision, LocationType locationType,
            int startSentence,
            int startWord,
            int endSentence,
            int endWord)
        {
            // m_Location is still null here, so the Location setter allocates a new Location and
            // copies the typed one into it; InitLocation then fills in the four offsets through
            // the provision.
            Location = new Location(locationType);
            Provision = provision;

            Provision.InitLocation(ref m_Location, startSentence, startWord, endSentence, endWord);
        }
        #endregion

        #region Member Propreties
        public virtual Provision Provision
        {
            get
            {
                return m_Provision;
            }
            set
            {
                m_Provision = value;
            }
        }

        public virtual Location Location
        {
            get
            {
                return m_Location;
            }
            set
            {
                // The setter copies value into the existing Location, creating one first if none
                // exists, so the element never keeps the caller's object.
                if (null == m_Location)
                {
                    m_Location = new Location();
                }

                m_Location.CopyFrom(value);
            }
        }

        /// <summary>
        /// Stored on the Location rather than on the element itself.
        /// </summary>
        public virtual string Bookmark
        {
            get { return Location.Bookmark; }
            set { Location.Bookmark = value; }
        }

        public bool IsSource
        {
            get { return m_isSource; }
            set { m_isSource = value; }
        }

        /// <summary>
        /// Base elements are not references; subclasses override this and IsDTLReference.
        /// </summary>
        public virtual bool IsReference
        {
            get { return false; }
        }

        public bool IsAttachTemplate
        {
            get { return m_IsAttachTemplate; }
            set { m_IsAttachTemplate = value; }
        } 

        public bool isSectionTitleCrossRef
        {
            get { return m_isSectionTitleCrossRef; }
            set { m_isSectionTitleCrossRef = value; }
        }

        public String WordbookmarkRefId
        {
            get { return m_wordbookmarkRefId; }
            set { m_wordbookmarkRefId = value;}   
        }

        public bool IsAliasPartyInSignature
        {
            get { return m_IsAliasPartyInSignature; }
            set { m_IsAliasPartyInSignature = value; }
        }

        public virtual bool IsDTLReference
        {
            get { return false; }
        }

        /// <summary>
        /// The page number is read from the location, not from the provision.
        /// </summary>
        public virtual int Page
        {
            get { return Location.Page; }
        }

        /// <summary>
        /// Filled by CreateLastProvisionPageElement for footnote provisions and carried over by
        /// CopyFrom.
        /// </summary>
        public Element EndOfPageElement
        {
            get { return m_endOfPageElement; }
            set { m_endOfPageElement = value; }
        }

        //We shouldnt have to do this, but the signature block dates that are aliased get 
        //kiciked back because of document elements, and the VELROVEX Apps doc element does not have a party element
        //we need to be able to get allt eh error checking that a party element has, so we appropriate a helper
        //class that does not do that...
        public MainElement PartyElement
        {
            get { return m_partyElement; }
            set { m_partyElement = value; }
        }

        public string ContainingInstrumentTitle
        {
            get { return m_instrumentTitle; }
            set { m_instrumentTitle = value; }
        }

        public string ContainingInstrumBookmark
        {
            get { return m_instrumentBookmark; }
            set { m_instrumentBookmark = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies this element's provisions text if it has a provision.
        /// </summary>
        /// <returns></returns>
        public string GetSectionText()
        {
            // Empty when no provision is set; otherwise the provision's formatted text, not just
            // the words of this span.
            string str = string.Empty;
            if (Provision != null)
                str = Provision.Format(false, true); //no title here

            return str;
        }

        /// <summary>
        /// Sometimes you want to get the whole provision text. 
        ///  Return the provision to format, that is
        ///  M head for an outline, the introduction provision for an introduction,
        ///  just the provision itself otherwise.
        /// </summary>
        /// <returns></returns>
        public Provision GetOutlineProvision()
        {
            // Three cases: a SubInstrument returns its own first provision; an element whose
            // provision has an UNKNOWN or INTRODUCTION sub-instrument type returns the first
            // provision of the enclosing sub-instrument; any other element with a provision
            // returns Provision.GetProvisionToFormat(false). The result is null when there is no
            // provision or no enclosing sub-instrument.
            Provision outline = null;

            //If this element is an outline, give the outline provision.
            SubInstrument subinstr = this as SubInstrument;
            if (subinstr != null)
            {
                outline = subinstr.FirstProvision;
            }
            else
            {
                if (FoundInIntroduction())
                {
                    outline = GetSubInstrumentProvision();
                }
                else if (Provision != null)
                {
                    outline = Provision.GetProvisionToFormat(false);
                }
            }

            return outline;
        }

        public void CopyFrom(Element source, bool bCopyInstance)
        {
  
            // Copies the location (bCopyInstance is passed through to Location.CopyFrom), the
            // source flag, the provision reference, the end-of-page element, the instrument title
            // and bookmark and the word bookmark ref id. The attach-template, party element,
            // alias-party and section-title cross-ref values are left as they were.
            Location.CopyFrom(source.Location, bCopyInstance);
            m_isSource = source.IsSource;
            Provision = source.Provision;
            m_endOfPageElement = source.EndOfPageElement;
            m_instrumentTitle = source.ContainingInstrumentTitle;
            m_instrumentBookmark = source.ContainingInstrumBookmark;
            m_wordbookmarkRefId = source.WordbookmarkRefId;
        }

        public Element CopyFrom(Element aSrc)
        {
            // Skips copying onto itself and returns this so calls can be chained.
            if (aSrc != this)
            {
                CopyFrom(aSrc, true);
            }
            return this;
        }

        public virtual void SetLocation(Location location)
        {
            // Virtual so subclasses can add behaviour; the base copies into the owned location
            // rather than storing the argument.
            Location.CopyFrom(location);
        }

        public virtual void SetErrorFlag(Flag flag)
        {
            // Error state is held by the Location, not by the element.
            Location.ErrorFlag = flag;
        }

        public virtual void ClearErrorFlag()
        {
            Location.ClearErrorFlag();
        }

        /// <summary>Gets all words as coded by word encoder as they appear in the source, i.e., no stemming </summary>
        public void GetOriginalWordCodes(ref UIntArray wordArray)
        {
            // The array passed in is replaced, not appended to, because GetWordsCodeArray assigns
            // a new array to its out parameter. UNSTEMMED_TEXT falls to the OriginalWordCodes
            // branch, so the codes keep the source's surface forms.
            GetWordsCodeArray(out wordArray, WordsType.UNSTEMMED_TEXT);
        }

        /// <summary>Returns the words in the elements </summary>
        public virtual void GetElementText(out string s)
        {
            // Text is rebuilt with the original spacing from character positions; see GetWords.
            GetWords(out s, WordsType.ELEMENT_TEXT);
        }

        public void GetElementTextForSignature(bool isElementText, out string s)
        {
            // The result is the provision's instrument title, not this element's words.
            s = FormatForSignatureBlockErrors(true, false, isElementText);
        }

        private string FormatForSignatureBlockErrors(bool unnumberedAsEmpty, bool fullNumeration, bool isElementText)
        {
            return Provision.GetInstrumentTitle();
        }

        /// <summary>
        /// Not virtual: it calls GetWords directly, so overrides of GetElementText(out string) do
        /// not change it, though overrides of GetWords do.
        /// </summary>
        public string GetElementText()
        {
            string s;
            GetWords(out s, WordsType.ELEMENT_TEXT);
            return s;

        }

        public virtual void GetStemmedElementText(out string s)
        {
            // Builds text from the stemmed WordCodes while keeping the original spacing.
            GetWords(out s, WordsType.STEMMED_ELEMENT_TEXT);
        }

        public virtual bool GetCaseRefText(out string s)
        {
            // Base elements have no case-reference text; the false result and empty string say so,
            // and subclasses override.
            s = String.Empty;
            return false;
        }

        public virtual void GetStemmedWordCodes(out UIntArray wordArray)
        {
            // Delegates with bLabelOnly false, so a subclass overriding the two-argument form
            // handles both calls.
            GetStemmedWordCodes(out wordArray, false);
        }

        public virtual void GetStemmedWordCodes(out UIntArray wordArray, bool bLabelOnly)
        {
            // Collects the stemmed WordCodes of the span.
            GetWordsCodeArray(out wordArray, WordsType.STEMMED_TEXT);
        }

        /// <summary>
        /// Builds an acronym from the first letter of each original word that starts in upper case
        /// and is all letters, then tests whether abbreviation occurs anywhere in it. For "Master
        /// Service Agreement" this gives "MSA", and for "Master and Service" the lowercase "and" is
        /// skipped, giving "MS". Because the test is a substring search, "SA" also matches "MSA".
        /// </summary>
        public bool MatchesAbbreviation(string abbreviation)
        {
            WordEncoder encoder = Provision.Encoder;
            UIntArray wordCodes = new UIntArray();

            GetOriginalWordCodes(ref wordCodes);
            StringBuilder strAbbreviated = new StringBuilder();
            for (int i = 0; i <= wordCodes.GetUpperBound(); i++)
            {
                string str = encoder.Decode((int)wordCodes[i]);
                if (char.IsUpper(str[0]) && StringUtil.IsWholeAlpha(str))
                    strAbbreviated.Append(str[0]);
            }
            return strAbbreviated.ToString().Contains(abbreviation);
        }

        /// <summary>
        /// Needs Provision set; it reads only the first sentence's length and the middle sentences,
        /// while the end sentence contributes through its end offset alone.
        /// </summary>
        public virtual int GetWordCount()
        {
            Point start = Location.Start;
            Point end = Location.End;
            int sentenceIndex, wordIndex, endSentenceIndex, endWordIndex;

            sentenceIndex = start.OffsetSentence;
            wordIndex = start.OffsetWord;
            endSentenceIndex = end.OffsetSentence;
            endWordIndex = end.OffsetWord;
            Provision document = Provision;
            Sentence sentence = document.Sentences[sentenceIndex];
            int sentenceWords = sentence.GetWordCount();
            int wordCount = 0;
            // Words after the start offset in the first sentence. In a 10-word sentence with start
            // 2 and end 5, this gives 10 - 2 - 1 = 7, and the single-sentence branch subtracts the
            // 10 - 6 = 4 words after the end, leaving 3. Across sentences it instead adds endWord
            // + 1 words from the last sentence plus every full sentence in between.
            wordCount = sentenceWords - wordIndex - 1;
            if (sentenceIndex == endSentenceIndex)
                wordCount = wordCount - (sentenceWords - (endWordIndex + 1));
            else
                wordCount += endWordIndex + 1;
            for (int i = sentenceIndex + 1; i < endSentenceIndex; i++)
            {
                sentence = document.Sentences[i];
                wordCount += sentence.GetWordCount();
            }
            return wordCount;
        }

        /// <summary>
        /// Compares original (unstemmed) codes, so case and inflection must agree; equality is
        /// whatever UIntArray.Equals defines.
        /// </summary>
        public bool TextMatches(Element otherElement)
        {
            UIntArray thisWordCodes = new UIntArray();
            UIntArray otherWordCodes = new UIntArray();

            GetOriginalWordCodes(ref thisWordCodes);
            otherElement.GetOriginalWordCodes(ref otherWordCodes);
            return thisWordCodes.Equals(otherWordCodes);
        }

        public bool TextMatchesInElementList(ElementList elementList)
        {
            UIntArray thisWordCodes = new UIntArray();
            UIntArray otherWordCodes = new UIntArray();

            // This element's codes are rebuilt on each pass; the result is true at the first
            // element whose original codes are equal, and false for an empty list.
            foreach (Element elementToCheck in elementList)
            {
                GetOriginalWordCodes(ref thisWordCodes);
                elementToCheck.GetOriginalWordCodes(ref otherWordCodes);
                if (thisWordCodes.Equals(otherWordCodes))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Equal numbers always match; otherwise num1 / num2 must lie within 0.25 of 0.80, roughly
        /// 0.55 to 1.05. For 3 and 5 the ratio 0.6 is 0.2 away and matches, while 6 and 5 give 1.2
        /// and fail. Order matters: 5 and 3 give about 1.67 and fail. A zero num2 fails unless num1
        /// is zero too.
        /// </summary>
        public bool MatchesWithinDelta(int num1, int num2)
        {
            double delta = .25;
            double val = .80;
            if (num1 == num2)
                return true;
            else if (num2 == 0)
                return false;
            else if (Math.Abs((double)num1 / num2 - val) <= delta)
                return true;
            else
                return false;
        }

        public bool HasSameText(UIntArray otherArray)
        {
            UIntArray thisWordCodes = new UIntArray();
            GetOriginalWordCodes(ref thisWordCodes);
            // Compares original codes against a prepared array with UIntArray.IsSame.
            return thisWordCodes.IsSame(otherArray);
        }

        public bool HasSameStemmedText(UIntArray otherArray)
        {
            UIntArray thisWordCodes;
            // Same as HasSameText but with stemmed codes on this side, so otherArray should hold
            // stemmed codes too.
            GetStemmedWordCodes(out thisWordCodes);
            return thisWordCodes.IsSame(otherArray);
        }

        public bool HasSameStemmedTextWithAlien(UIntArray otherArray)
        {
            // Instead of the stored sentence codes, re-encodes the displayed text in lower case
            // through the shared Jargons encoder, so otherArray must have been built the same way,
            // for example with GetLowerCaseCodes.
            UIntArray thisWordCodes = new UIntArray();
            string thisText = GetElementText();
            thisWordCodes = GetLowerCaseCodes(thisText);
            return thisWordCodes.IsSame(otherArray);
        }

        public bool CompareText(Element otherElement)
        {
            // Case-insensitive by default.
            return CompareText(otherElement, true);
        }

        public bool CompareText(Element otherElement, bool ignoreCase)
        {
            string thisText, otherText;

            GetElementText(out thisText);
            otherElement.GetElementText(out otherText);
            // A whole-string ordinal comparison of the rebuilt texts, so the spacing that GetWords
            // reconstructs must also agree.
            return String.Compare(thisText, otherText, ignoreCase == true ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
        }

        public bool HasWordAtDistance(string searchWord, int aIndex, LocPointType aAnchor)
        {
            // Case-sensitive by default.
            return HasWordAtDistance(searchWord, aIndex, aAnchor, false);
        }

        public bool HasWordAtDistance(string searchWord, int aDistance, LocPointType aAnchor, bool aIgnoreCase)
        {
            // A null or empty search word never matches, even where GetWordAt would return an
            // empty string.
            if (String.IsNullOrEmpty(searchWord))
                return false;

            // GetWordAt wraps into neighbouring sentences and returns an empty string past the
            // provision's edges.
            string sWord = GetWordAt(aDistance, aAnchor);
            if (aIgnoreCase)
            {
                return StringUtil.IsSameIgnoreCase(sWord, searchWord);
            }
            else
            {
                return String.CompareOrdinal(sWord, searchWord) == 0;
            }
        }

        public bool HasCommaBefore()
        {
            // Distance -1 from the start anchor is the word just before the span's first word.
            return HasWordAtDistance(",", -1, LocPointType.locPointStart);
        }


        public bool IsQuotedAlsoCappedTerm()
        {
            MainElement quotedElement;
            int index;

            // Looks the location up with QuotedTerms.FindExactLocation; when nothing is found the
            // answer is false, otherwise the term's capitalization decides: all caps or initial
            // caps give true, and any other caps type gives false.
            quotedElement = Provision.QuotedTerms.FindExactLocation(Location, out index);
            if (quotedElement == null)
                return false;
            switch (quotedElement.GetCaps())
            {
                case ElementCapsType.AllCaps:
                case ElementCapsType.InitialCaps:
                    return true;
            }
            return false;
        }

        public bool IsParenAlsoCappedTerm()
        {
            // True when this element is a parenthetical term and a capitalized term found within
            // its location sits exactly one word inside each edge. For a parenthetical span with
            // start 3 and end 7, a capitalized term with start 4 and end 6 passes, since 3 = 4 - 1
            // and 7 = 6 + 1. Only word offsets are compared, not sentence offsets.
            MainElementList parenList = Provision.ParentheticalTerms;
            MainElementList capList = Provision.CapitalizedTerms;
            MainElement element;
            int indexParen = 0;

            if (parenList.ContainsElement(this) == false)
                return false;

            element = capList.FindWithinLocation(Location, out indexParen);
            if (element != null)
            {
                int elemStartIndex, elemEndIndex, parenStartIndex, parenEndIndex;

                elemStartIndex = element.Location.Start.OffsetWord;
                elemEndIndex = element.Location.End.OffsetWord;
                parenStartIndex = Location.Start.OffsetWord;
                parenEndIndex = Location.End.OffsetWord;
                if (parenStartIndex == elemStartIndex - 1 &&
                    parenEndIndex == elemEndIndex + 1)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsParenthetical()
        {
            // A span already listed as a parenthetical term matches at once; otherwise its own
            // first word must be an opening-parenthesis code and its last word a closing one, read
            // from the stemmed WordCodes of the start and end sentences.
            if (Provision.ParentheticalTerms.ContainsLocation(Location))
                return true;

            int startSentenceIndex, endSentenceIndex, startWordIndex, endWordIndex;
            Sentence sentence, endSentence;

            startSentenceIndex = Location.Start.OffsetSentence;
            endSentenceIndex = Location.End.OffsetSentence;
            startWordIndex = Location.Start.OffsetWord;
            endWordIndex = Location.End.OffsetWord;
            sentence = Provision.Sentences[startSentenceIndex];
            endSentence = Provision.Sentences[endSentenceIndex];

            return sentence.WordCodes[startWordIndex + 1] == JargonConstants.OpenParenCode &&
                    endSentence.WordCodes[endWordIndex] == JargonConstants.CloseParenCode;
        }

        public bool IsQuotedSecuritiesClass()
        {
            return IsQuotedSecuritiesClass(null);
        }

        /// <summary>
        /// Passes only for a three-word span whose middle is a single letter and that is
        /// immediately followed by a QuotedSecuritiesWord jargon not inside a quoted term.
        /// </summary>
        public bool IsQuotedSecuritiesClass(MainElement parentheticalElement)
        {
            if (GetWordCount() != 3)
            {
                return false;
            }
            // The copy has its own Location instance, so trimming it at both ends leaves this
            // element's span as it was; the trimmed text must then be exactly one letter.
            Element tempElement = new Element(this);
            Provision.ReduceWordsOfLocationRight(tempElement.Location);
            Provision.ReduceWordsOfLocationLeft(tempElement.Location);

            string strText = tempElement.GetElementText();
            if (strText.Length != 1 || !Char.IsLetter(strText, 0))
            {
                return false;
            }
            JargonList jargonList = Provision.JargonList;
            MainElementList quotedList = Provision.QuotedTerms;
            Jargon jargon;

            // With a parenthetical element, the jargon search is limited to that element's
            // location; without one, it starts from the span end with no limiting location.
            if (parentheticalElement != null)
            {
                jargon = jargonList.FindJargonTypeFromWithin(JargonTypes.QuotedSecuritiesWord,
                              Location.End, parentheticalElement.Location); //from the end, within
            }
            else  //otherwise we dont care about the parentheticals.
            {
                jargon = jargonList.FindJargonTypeFrom(JargonTypes.QuotedSecuritiesWord, //from the end
                              Location.End);
            }
            // The jargon must start exactly at this span's end point, which under the
            // start-exclusive offsets means its first word directly follows the span's last word.
            if (jargon == null ||
                jargon.Location.Start != Location.End ||
                quotedList.ContainsElementWithin(jargon))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works on a copy of the location: a trailing sub-title punctuation word is trimmed first,
        /// then a quoted term is looked up with FindLocationWithin. Only when that term begins one
        /// word further left and ends at the same word is the copy trimmed once more on the right
        /// and written back with SetLocation; in every other case this element's location stays as
        /// it was.
        /// </summary>
        public void RemoveQuotMarkFromTitle()
        {
            Provision provision;
            MainElementList quotedList;
            MainElement quotedElement;
            int index;
            int sentenceIndex;
            Sentence quotSentence;
            Location quotedLocation = new Location();

            provision = Provision;
            quotedList = Provision.QuotedTerms;

            quotedLocation.CopyFrom(Location);
            sentenceIndex = quotedLocation.End.OffsetSentence;
            quotSentence = provision.Sentences[sentenceIndex];
            if (Jargons.Instance.WordEncoder.IsSubTitlePunc((int)(quotSentence.OriginalWordCodes[quotedLocation.End.OffsetWord])))
            {
                provision.ReduceWordsOfLocationRight(quotedLocation);
            }
            quotedElement = quotedList.FindLocationWithin(quotedLocation, out index);
            if (quotedElement == null)
                return;

            int quotedElementStartIndex = quotedElement.Location.Start.OffsetWord;
            int quotedElementEndIndex = quotedElement.Location.End.OffsetWord;

            int elementStartIndex = quotedLocation.Start.OffsetWord;
            int elementEndIndex = quotedLocation.End.OffsetWord;

            if ((quotedElementStartIndex == elementStartIndex - 1) &&
                (quotedElementEndIndex == elementEndIndex))
            {
                provision.ReduceWordsOfLocationRight(quotedLocation);
                SetLocation(quotedLocation);
            }
        }

        /// <summary>
        /// Only the head of BracketedTerms is considered. It must start in the same sentence one
        /// word before this span and be as long as the span or one word longer; the span is then
        /// extended left through ExtendWordsOfLocationLeft. Example: a bracketed term with start 2
        /// and end 6 has 4 words, and a span with start 3 and end 6 has 3 words and starts at 2 +
        /// 1, so it grows.
        /// </summary>
        public void AddOpenBracketToTitle()
        {
            Provision provision;
            MainElementList bracketedList;
            MainElement firstBracketedElement;
            Point startPoint;
            Point firstStartPoint;
            int sentenceIndex;
            int wordIndex;

            provision = Provision;
            bracketedList = Provision.BracketedTerms;
            if (bracketedList.Count == 0)
                return;

            firstBracketedElement = bracketedList.Head;

            startPoint = Location.Start;
            firstStartPoint = firstBracketedElement.Location.Start;
            sentenceIndex = firstStartPoint.OffsetSentence;
            wordIndex = firstStartPoint.OffsetWord;
            if (sentenceIndex != startPoint.OffsetSentence)
                return;
            if (wordIndex + 1 != startPoint.OffsetWord)
                return;

            int terminologyWordCount = firstBracketedElement.GetWordCount();
            int elementWordCount = GetWordCount();
            if (terminologyWordCount == elementWordCount ||
                terminologyWordCount == (elementWordCount + 1))
            {
                provision.ExtendWordsOfLocationLeft(Location);
            }
        }

        /// <summary>
        /// Same test as AddOpenBracketToTitle with the list chosen by bracketsType; a type other
        /// than parentheses, square brackets or angle brackets leaves the list null and returns
        /// without change.
        /// </summary>
        public void AddOpenParenToTitle(BracketsType bracketsType)
        {
            Provision provision;
            MainElementList bracketedList = null;
            MainElement firstBracketedElement;
            Point startPoint;
            Point firstStartPoint;
            int sentenceIndex;
            int wordIndex;

            provision = Provision;
            switch (bracketsType)
            {
                case BracketsType.PARENTHESES:
                    bracketedList = Provision.ParentheticalTerms;
                    break;
                case BracketsType.SQUAREBRACKETS:
                    bracketedList = Provision.BracketedTerms;
                    break;
                case BracketsType.ANGLEBRACKETS:
                    bracketedList = Provision.AngleBracketedTerms;
                    break;
            }

            if(bracketedList == null || bracketedList.Count == 0)
                return;
            firstBracketedElement = bracketedList.Head;

            startPoint = Location.Start;
            firstStartPoint = firstBracketedElement.Location.Start;
            sentenceIndex = firstStartPoint.OffsetSentence;
            wordIndex = firstStartPoint.OffsetWord;
            if (sentenceIndex != startPoint.OffsetSentence)
                return;
            if (wordIndex + 1 != startPoint.OffsetWord)
                return;

            int terminologyWordCount = firstBracketedElement.GetWordCount();
            int elementWordCount = GetWordCount();
            if (terminologyWordCount == elementWordCount ||
                terminologyWordCount == (elementWordCount + 1))
            {
                provision.ExtendWordsOfLocationLeft(Location);
            }
        }

        /// <summary>
        /// index is a position inside this span's original codes. The next code must be a hyphen in
        /// the start sentence with no spaces between it and the word at index. With
        /// Start.OffsetWord 4 and index 1, start is 5, so the word is sentence word 6, the hyphen
        /// is word 7, and the sentence must have more than 7 words.
        /// </summary>
        public bool IsHyphenNext(int index)
        {
            bool bIsHyphenNext = false;
            int start;
            UIntArray thisWordCodes = new UIntArray();

            GetOriginalWordCodes(ref thisWordCodes);
            if (index + 1 < thisWordCodes.Count)
            {
                if (thisWordCodes[index + 1] == JargonConstants.HyphenCode)
                {
                    start = Location.Start.OffsetWord + index;
                    int sentenceIndex = Location.Start.OffsetSentence;
                    Sentence sentence = Provision.Sentences[sentenceIndex];
                    if (start + 2 < sentence.GetWordCount() &&
                        sentence.GetSpacesCount(start + 1, start + 2) == 0)
                    {
                        bIsHyphenNext = true;
                    }
                }
            }
            return bIsHyphenNext;
        }

        /// <summary>
        /// Looks at the word right after the span's last word in the end sentence: it must be a
        /// hyphen with at least one word after it, and GetSpacesCount must report no spaces on
        /// either side of the hyphen.
        /// </summary>
        public bool IsImmediatelyFollowedByHyphen()
        {
            bool bIsHyphenNext = false;
            int endIndex = this.Location.End.OffsetWord;
            int index = endIndex + 1;
            
            int sentenceIndex = Location.End.OffsetSentence;
            Sentence sentence = Provision.Sentences[sentenceIndex];
            if (index+1 < sentence.GetWordCount() &&
                sentence.OriginalWordCodes[index] == JargonConstants.HyphenCode)
            {
                int spacesCountBeforeHyphen = sentence.GetSpacesCount(endIndex, index);
                int spacesCountAfterHyphen = sentence.GetSpacesCount(index, index+1);
                if (spacesCountBeforeHyphen == 0 && spacesCountAfterHyphen == 0)
                {
                    bIsHyphenNext = true;
                }
            }
            return bIsHyphenNext;
        }

        /// <summary>
        /// Checks the span as laid out in the end sentence's stemmed codes: firstBreak is the
        /// span's first word and middleSize is end minus start, which equals the word count when
        /// the span lies in one sentence.
        /// </summary>
        public bool IsSurroundedByStops()
        {
            int endSentenceIndex = Location.End.OffsetSentence;
            int startWordIndex, endWordIndex;
            UIntArray wordCodes;

            startWordIndex = Location.Start.OffsetWord;
            endWordIndex = Location.End.OffsetWord;
            wordCodes = Provision.Sentences[endSentenceIndex].WordCodes;
            return IsSurroundedByStops(startWordIndex + 1, endWordIndex - startWordIndex, wordCodes);
        }

        public bool IsSurroundedByStops(int firstBreak, int middleSize, UIntArray wordArray)
        {
            // Both sides must qualify; see HasStopsOnLeft and HasStopsOnRight.
            if (true == HasStopsOnLeft(firstBreak, wordArray, true) &&
                true == HasStopsOnRight(firstBreak, middleSize, wordArray))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// firstBreak is the index in wordArray of the span's first word; a span at index 0 starts
        /// the sentence and passes. Otherwise the previous word passes if it is a stop word, a
        /// comma, a semicolon, a special character or starts with a digit. Failing those, a
        /// one-word test location around that previous word is checked against section numbers and
        /// paragraph-marker jargon.
        /// </summary>
        public bool HasStopsOnLeft(int firstBreak, UIntArray wordArray, bool bIsSentence)
        {
            int wordIndex = 0;
            int wordIndex2 = 0;
            WordEncoder encoder = Provision.Encoder;

            if (firstBreak == 0)
            {
                return true;
            }
            if (true == encoder.IsStopWord((int)wordArray[firstBreak - 1]))
            {
                return true;
            }
            if ((int)wordArray[firstBreak - 1] == JargonConstants.CommaCode)
            {
                return true;
            }
            if ((int)wordArray[firstBreak - 1] == JargonConstants.SemicolonCode)
            {
                return true;
            }
            if (true == encoder.IsSpecialChar((int)wordArray[firstBreak - 1]))
            {
                return true;
            }
            if (true == encoder.IsFirstCharacterNumeric((int)wordArray[firstBreak - 1]))
            {
                return true;
            }
            // With bIsSentence the indexes already refer to the sentence; otherwise firstBreak is
            // relative to the span and is shifted by Location.Start.OffsetWord. The index pair
            // follows the start-exclusive rule, so the test location covers just the word before
            // the span.
            if (bIsSentence == true)
            {
                wordIndex = firstBreak - 2;
                wordIndex2 = firstBreak - 1;
            }
            else
            {
                wordIndex = Location.Start.OffsetWord;
                wordIndex += firstBreak - 1;
                wordIndex2 = wordIndex + 1;
            }
            int sentenceIndex = Location.Start.OffsetSentence;

            Location testLocation = new Location(LocationType.UNKNOWN_ELEMENT, true);
            Provision.InitLocation(ref testLocation, sentenceIndex, wordIndex, sentenceIndex, wordIndex2);
            if (true == Provision.SectionNumbers.ContainsLocationWithin(testLocation))
            {
                return true;
            }
            if (true == Provision.JargonList.ContainsJargonTypeWithoutLocation(testLocation, JargonTypes.ParagraphMarker))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The word after the span is at firstBreak + middleSize; reaching the array's size means
        /// the span ends the array and passes. That word then gets the same stop-word, comma,
        /// semicolon, special-character and digit tests as on the left, and finally a test location
        /// covering it is checked for section numbers or a paragraph marker.
        /// </summary>
        public bool HasStopsOnRight(
                int firstBreak,
                int middleSize,
                UIntArray wordArray)
        {
            int wordArraySize = wordArray.GetSize();
            WordEncoder encoder = Provision.Encoder;
            if (firstBreak + middleSize == wordArraySize)
            {
                return true;
            }
            if (true == encoder.IsStopWord((int)wordArray[firstBreak + middleSize]))
            {
                return true;
            }
            if ((int)wordArray[firstBreak + middleSize] == JargonConstants.CommaCode)
            {
                return true;
            }
            if ((int)wordArray[firstBreak + middleSize] == JargonConstants.SemicolonCode)
            {
                return true;
            }
            if (true == encoder.IsSpecialChar((int)wordArray[firstBreak + middleSize]))
            {
                return true;
            }
            if (true == encoder.IsFirstCharacterNumeric((int)wordArray[firstBreak + middleSize]))
            {
                return true;
            }

            int wordIndex = firstBreak + middleSize - 1;
            int wordIndex2 = firstBreak + middleSize;

            // When the computed indexes are zero or negative they are rebuilt relative to
            // Location.Start.OffsetWord; the sentence used is always the start sentence.
            if ((wordIndex <= 0) || (wordIndex2 <= 0))
            {
                wordIndex = Location.Start.OffsetWord + middleSize - 1;
                wordIndex2 = Location.Start.OffsetWord + middleSize;
            }
            int sentenceIndex = Location.Start.OffsetSentence;

            Location testLocation = new Location(LocationType.UNKNOWN_ELEMENT, true);
            Provision.InitLocation(ref testLocation, sentenceIndex, wordIndex, sentenceIndex, wordIndex2);
            if (true == Provision.SectionNumbers.ContainsLocationWithin(testLocation))
            {
                return true;
            }
            if (true == Provision.JargonList.ContainsJargonTypeWithoutLocation(testLocation, JargonTypes.ParagraphMarker))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spans with no content-bearing word are left alone. A trailing "..." trims by 3 and a
        /// trailing ".." by 2, both through ReduceWordsOfLocationRight on this element's own
        /// location; the longer ending is tested first so that "..." is not handled as "..".
        /// </summary>
        public void RemoveDotsFromEnd()
        {
            if (GetContentBearingWordCount() < 1)
            {
                return;
            }

            string currentText = this.GetElementText();
            if (currentText.EndsWith("...", StringComparison.Ordinal))
            {
                Provision.ReduceWordsOfLocationRight(this.Location, "...".Length);
            }
            else if (currentText.EndsWith("..", StringComparison.Ordinal))
            {
                Provision.ReduceWordsOfLocationRight(this.Location, 2);
            }
        }

        //This method of course needs to be overridden by Label, but because we
        //cant say label.islabelsame(element) we have to do it this way (because we only
        //have access to an element, because of the iterator. Ugh).
        public bool IsSame(Element otherElement)
        {
            // Two LABEL locations compare by label jargon text, which needs this element to be a
            // Label object whenever its location type is LABEL, or the cast throws; any other pair
            // compares original codes through TextMatches.
            if (otherElement.Location.Type == LocationType.LABEL &&
                this.Location.Type == LocationType.LABEL)
            {
               return ((Label)this).LabelHasSameJargonText(otherElement);
            }
            else
            {
                return TextMatches(otherElement);
            }
        }

        public bool IsPotentialPlural()
        {
            UIntArray wordCodeArray;

            GetStemmedWordCodes(out wordCodeArray);
            return IsPotentialPlural(wordCodeArray);
        }

        /// <summary>
        /// True when any word ends in s, is not just the letter s and does not end in ss: "terms"
        /// qualifies, while "class" and "s" do not. The no-argument overload passes stemmed codes.
        /// </summary>
        public bool IsPotentialPlural(UIntArray wordCodeArray)
        {
            int upperBound = wordCodeArray.GetUpperBound();
            WordEncoder encoder = Provision.Encoder;
            for (int i = 0; i <= upperBound; i++)
            {
                int wordCode = (int)wordCodeArray[i];
                string word = encoder.Decode(wordCode);
                if (StringUtil.EndsWith(word, 's') &&
                    !StringUtil.IsCharacter(word, 's') &&
                    !word.EndsWith("ss", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            // Returns the rebuilt text, so debugger views and string concatenation show the span's
            // words.
            return GetElementText();
        }

        public virtual string ToXml()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("<element>");
            // The text is escaped with SecurityElement.Escape so that characters such as < and &
            // cannot break the element markup.
            buffer.Append(SecurityElement.Escape(GetElementText()));
            buffer.Append("</element>");
            return buffer.ToString();
        }

        /// <summary>
        /// Containment uses Point ordering at both ends; two equal spans contain each other.
        /// </summary>
        public bool Contains(Element otherElement)
        {
            bool bContains = false;

            if (otherElement.Location.Start >= Location.Start &&
                    otherElement.Location.End <= Location.End)
            {
                bContains = true;
            }

            return bContains;

        }

        /// <summary>
        /// Test to see if the same element points to the same starting index.
        /// </summary>
        /// <param name="otherElement"></param>
        /// <returns></returns>
        public bool Matches(Element otherElement)
        {
            // Matching means equal start and end points through CompareTo, not equal text.
            return CompareTo(otherElement) == 0;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// rhs must be an Element, or the cast throws InvalidCastException. Start points decide
        /// first and end points break ties.
        /// </summary>
        public int CompareTo(object rhs)
        {
            Element otherElement = (Element)rhs;
            int diff = Location.Start.CompareTo(otherElement.Location.Start);

            if (diff == 0)
            {
                diff = Location.End.CompareTo(otherElement.Location.End);
            }

            return diff;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Counts words that the shared encoder marks as content-bearing. In one sentence it walks
        /// the stemmed codes from the first word through the last; across sentences it asks the
        /// first sentence from its first span word onward, each middle sentence whole, and the last
        /// sentence up to the end offset.
        /// </summary>
        public virtual int GetContentBearingWordCount()
        {
            Point start = Location.Start;
            Point end = Location.End;
            int sentInd, endInd, wordInd, endWordInd;

            sentInd = start.OffsetSentence;
            endInd = end.OffsetSentence;
            wordInd = start.OffsetWord;
            endWordInd = end.OffsetWord;
            Provision document = Provision;
            Sentence sentence = document.Sentences[sentInd];
            uint cur;
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            int nCount = 0;

            if (sentInd == endInd)
            {
                for (int i = wordInd + 1; i <= endWordInd; i++)
                {
                    cur = sentence.WordCodes[i];
                    if (encoder.IsContentBearingWord((int)cur))
                    {
                        nCount++;
                    }
                }
            }
            else
            {
                nCount += sentence.GetContentBearingWordCountFrom(wordInd + 1);

                for (int i = sentInd + 1; i < endInd; i++)
                {
                    Sentence inner = document.Sentences[i];
                    nCount += inner.GetContentBearingWordCount();
                }
                Sentence last = document.Sentences[endInd];
                nCount += last.GetContentBearingWordCountTo(endWordInd);
            }
            return nCount;
        }

        /// <summary>
        /// Starts true, so an empty single-sentence span counts as all punctuation; in one sentence
        /// the loop stops at the first stemmed code that is not punctuation.
        /// </summary>
        public virtual bool IsAllPunctuation()
        {
            Point start = Location.Start;
            Point end = Location.End;
            int startSentence, endSentence, currentSentence, startWord, endWord;
            bool bReturn = false;

            startSentence = start.OffsetSentence;
            endSentence = end.OffsetSentence;
            currentSentence = 0;
            startWord = start.OffsetWord;
            endWord = end.OffsetWord;
            Provision document = Provision;
            Sentence sentence = document.Sentences[startSentence];
            uint cur;
            WordEncoder encoder = Jargons.Instance.WordEncoder;

            bReturn = true;
            if (startSentence == endSentence)
            {
                for (int i = startWord + 1; i <= endWord && bReturn; i++)
                {
                    cur = sentence.WordCodes[i];
                    if (!encoder.IsPunctuation((int)cur))
                    {
                        bReturn = false;
                    }
                }
            }
            else
            {
                currentSentence += sentence.GetContentBearingWordCountFrom(startWord + 1);

                for (int i = startSentence + 1; i < endSentence && bReturn; i++)
                {
                    Sentence inner = document.Sentences[i];
                    if (!inner.IsAllPunctuation())
                    {
                        bReturn = false;
                    }
                }
            }
            return bReturn;
        }
        
        /// <summary>
        /// Word-offset gap between two disjoint spans, whichever comes first; overlapping spans
        /// give 0. With this span ending at 5 and the other starting at offset 9, the result is 4,
        /// the words 6 to 9 between them. Only word offsets enter the subtraction, so the value
        /// counts words within a sentence.
        /// </summary>
        public long WordDistanceBetween(Element other)
        {
            long nDistance = 0;

            if ((Location.Start < other.Location.Start) &&
                (Location.End < other.Location.Start))
            {
                nDistance = other.Location.Start.OffsetWord - Location.End.OffsetWord;
            }

            if ((other.Location.Start < Location.Start) &&
                (other.Location.End < Location.Start))
            {
                nDistance = Location.Start.OffsetWord - other.Location.End.OffsetWord;
            }

            return nDistance;
        }

        /// <summary>
        /// Counts content-bearing words between the two spans in this element's start sentence,
        /// from the word after one span's last word through the other span's start offset.
        /// Overlapping spans give 0, and the count stops at the sentence's last word.
        /// </summary>
        public virtual long ContentBearingWordDistanceBetween(Element other)
        {
            long nDistance = 0;
            Sentence sentence = Provision.Sentences[Location.Start.OffsetSentence];

            if (other.Location.Start >= Location.End)
            {
                nDistance = GetContentBearingWordDistance(
                        Location.End.OffsetWord + 1, other.Location.Start.OffsetWord, sentence);
            }
            else if (other.Location.End <= Location.Start)
            {
                nDistance = GetContentBearingWordDistance(
                        other.Location.End.OffsetWord + 1, Location.Start.OffsetWord, sentence);
            }

            return nDistance;
        }

        /// <summary>
        /// Inclusive range from start to end, clipped at the sentence's last index through realEnd,
        /// so a range running past the sentence just stops early; a start beyond end gives 0.
        /// </summary>
        private int GetContentBearingWordDistance(
                int start,
                int end,
                Sentence sentence)
        {
            int count = 0;
            UIntArray wordCodes;
            uint code;
            int realEnd;
            WordEncoder encoder = Jargons.Instance.WordEncoder;

            wordCodes = sentence.WordCodes;
            realEnd = wordCodes.UpperBound + 1;

            for (int i = start; i <= end && i < realEnd; ++i)
            {
                code = sentence.WordCodes[i];
                if (encoder.IsContentBearingWord((int)code))
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Gets the word distance between the indexes of two elements.
        /// </summary>
        /// <param name="aOther"></param>
        /// <returns></returns>
        public int GetWordDistance(Element aOther)
        {
            return Location.GetWordDistance(aOther.Location);
        }


        public int GetWordDistance(Point aOther)
        {
            return Location.GetWordDistance(aOther);
        }

        /// <summary>
        /// Returns the word at the specified offset. If no word exists the method
        /// will return an empty string. The offset can be positive or negative, depending if it should
        /// move from the element to the end or the beginning of the element. For example:
        /// HasWordAtDistance(",", -1, locPointStart) would return true if the word before
        /// this element is "," 
        /// </summary>
        /// <param name="aIndex">The distance from element.</param>
        /// <param name="aAnchor">locPointStart or locPointEnd</param>
        /// <returns>string word</returns>
        public string GetWordAt(int aIndex, LocPointType aAnchor)
        {
            // With the start anchor, 0 is the span's first word and -1 the word before; with the
            // end anchor, 0 is the last word and 1 the word after. Any other anchor value leaves
            // sentence 0, word 0.
            int sentenceIndex = 0, wordIndex = 0;

            switch (aAnchor)
            {
                case LocPointType.locPointStart:
                    Point eleStart = this.Location.Start;
                    sentenceIndex = eleStart.OffsetSentence;
                    wordIndex = eleStart.OffsetWord + aIndex + 1;
                    break;
                case LocPointType.locPointEnd:
                    Point eleEnd = this.Location.End;
                    sentenceIndex = eleEnd.OffsetSentence;
                    wordIndex = eleEnd.OffsetWord + aIndex;
                    break;
            }

            Sentence sentence = this.Provision.Sentences[sentenceIndex];

            // Walks forward across sentences while the index passes the end of the current one.
            // For sentences of 5 and 8 words and an end anchor at sentence 0 word 4, distance 2
            // gives index 6, which becomes word 1 of sentence 1. Running past the last sentence
            // leaves the index too large, and the final check turns that into an empty string.
            while (wordIndex >= sentence.GetWordCount())
            {
                sentenceIndex++;
                if (sentenceIndex > this.Provision.Sentences.Count - 1)
                    break;

                wordIndex -= sentence.GetWordCount();
                sentence = this.Provision.Sentences[sentenceIndex];
            }

            // The same walk backwards for negative indexes; going before sentence 0 likewise ends
            // in an empty string.
            while (wordIndex < 0)
            {
                sentenceIndex--;
                if (sentenceIndex < 0)
                    break;

                sentence = this.Provision.Sentences[sentenceIndex];
                wordIndex += sentence.GetWordCount();
            }

            if (wordIndex < 0 || wordIndex >= sentence.GetWordCount())
            {
                return String.Empty;
            }
            else
            {
                UIntArray wordCodes = sentence.WordCodes;
                return Jargons.Instance.WordEncoder.Decode((int)wordCodes[wordIndex]);
            }


        }

        /// <summary>
        /// Returns the sentence of the word at the index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Sentence GetSentenceContainingWord(int iIndex,
            ref int iIndexInSentence)
        {
            // Like the start-anchored GetWordAt, but it returns the sentence and sets the index
            // within it. It walks only forward, and if the index passes the last sentence it
            // returns that last sentence with an index at or beyond its word count.
            int sentenceIndex = 0, wordIndex = 0;

            Point eleStart = this.Location.Start;
            sentenceIndex = eleStart.OffsetSentence;
            wordIndex = eleStart.OffsetWord + iIndex + 1;

            Sentence sentence = this.Provision.Sentences[sentenceIndex];

            bool foundIndex = false;
            while (foundIndex == false)
            {
                if (wordIndex >= sentence.GetWordCount())
                {
                    sentenceIndex++;
                    if (sentenceIndex > this.Provision.Sentences.Count - 1)
                        break;

                    wordIndex -= sentence.GetWordCount();
                    sentence = this.Provision.Sentences[sentenceIndex];
                }
                else
                {
                    foundIndex = true;
                }

            }
            iIndexInSentence = wordIndex;
            return sentence;
        }

        /// <summary>
        /// Returns true if the element comes right after the
        /// the subtitle
        /// </summary>
        /// <returns></returns>
        public bool IsFirstProvisionWord()
        {
            // Compares the span's first word (start offset + 1) with the position
            // GetFirstSubTitleWord reports. A different sentence fails; a different word passes
            // only when the word at that position is post-numeration punctuation and the next
            // word, found with GetNextWord, is the span's first word.
            int subTitleEndSentenceIndex, subTitleEndWordIndex;

            this.Provision.GetFirstSubTitleWord(out subTitleEndSentenceIndex, out subTitleEndWordIndex);
            int elementStartSentenceIndex = this.Location.Start.OffsetSentence;
            int elementStartWordIndex = this.Location.Start.OffsetWord + 1;
            if (elementStartSentenceIndex != subTitleEndSentenceIndex)
                return false;
            if (elementStartWordIndex != subTitleEndWordIndex)
            {
                uint wordCode = Provision.Sentences[subTitleEndSentenceIndex].OriginalWordCodes[subTitleEndWordIndex];
                WordEncoder encoder = Jargons.Instance.WordEncoder;
                if(encoder.IsPostNumerationPunct((int)wordCode))
                {
                    this.Provision.GetNextWord(ref subTitleEndSentenceIndex, ref subTitleEndWordIndex);
                    return (elementStartWordIndex == subTitleEndWordIndex);

                }
                else
                {
                    
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// The span must begin at the first provision word and end in the provision's last
        /// sentence. The same end word matches; one word short matches if the provision's last
        /// stemmed code is punctuation; two short matches if that last code is punctuation and the
        /// one before it is the code for "Q:".
        /// </summary>
        public bool IsElementCompleteProvision()
        {
            if (this.IsFirstProvisionWord() == false)
                return false;

            int elementEndSentenceIndex, provisionEndSentenceIndex;

            elementEndSentenceIndex = this.Location.End.OffsetSentence;
            provisionEndSentenceIndex = this.Provision.Location.End.OffsetSentence;
            if (elementEndSentenceIndex != provisionEndSentenceIndex)
                return false;

            int elementEndWordIndex, provisionEndWordIndex;

            elementEndWordIndex = this.Location.End.OffsetWord;
            provisionEndWordIndex = this.Provision.Location.End.OffsetWord;

            // It is easy to match.
            if (provisionEndWordIndex - elementEndWordIndex == 0)
                return true;
            if (provisionEndWordIndex - elementEndWordIndex <= 2)
            {
                WordEncoder encoder = this.Provision.Encoder;
                UIntArray wordArray;

                this.Provision.GetStemmedWordCodes(out wordArray);
                if (1 == provisionEndWordIndex - elementEndWordIndex)
                {
                    return encoder.IsPunctuation((int)wordArray[provisionEndWordIndex]);
                }
                else if (encoder.Encode("Q:") == wordArray[provisionEndWordIndex - 1])
                {
                    return encoder.IsPunctuation((int)wordArray[provisionEndWordIndex]);
                }
            }
            return false;
        }

        //See if this element is at the beginning of a paragraph in a Provision
        //that starts with underscores.  

        //For evaluation:
        //If provision is embedded - no match because this is not the beginning
        //  of a provision.
        //If both the provision and the element start at the same point - match.
        //If the element starts after the provision, but after it only underscores -
        //  match.
        //In any other case, no match.
        public bool IsAtParagraphStartAfterUnderscore()
        {
            // Offsets are compared as first-word indexes. For a provision whose first word is 0
            // and a span whose first word is 3, words 0, 1 and 2 of that sentence must all be
            // underscores in the stemmed codes.
            if (Provision.IsEmbedded)
                return false;

            int provSenIdx = Provision.Location.Start.OffsetSentence;
            int provWordIdx = Provision.Location.Start.OffsetWord + 1;
            int elemSenIdx = Location.Start.OffsetSentence;
            int elemWordIdx = Location.Start.OffsetWord + 1;

            if (provSenIdx != elemSenIdx)
                return false;

            if (provWordIdx != elemWordIdx)
            {
                Sentence sen = Provision.Sentences[provSenIdx];

                for (int i = provWordIdx; i < elemWordIdx; i++)
                {
                    if ((int)sen.WordCodes[i] != JargonConstants.UnderscoreCode)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lowercases before encoding so that the codes ignore case, as HasSameStemmedTextWithAlien
        /// and AlmostMatchesElement expect.
        /// </summary>
        public UIntArray GetLowerCaseCodes(string text)
        {
            return GetCodes(text, true);
        }

        /// <summary>
        /// Return codes as ints for all the words in the text
        /// </summary>
        /// <returns></returns>
        public UIntArray GetCodes(string text, bool lowerCase)
        {
            // Splits the text with StringList and encodes each word with the shared encoder;
            // ToLower uses the current culture. Unlike the sentence-based methods, this one needs
            // no Provision.
            StringList wordList = new StringList(text);
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            UIntArray wordArray = new UIntArray();
           
            foreach (string word in wordList)
            {
                string strResult = word;
                if (lowerCase)
                    strResult = word.ToLower();
                int code = encoder.Encode(strResult);
                wordArray.Add((uint)code);
            }
            return wordArray;
        }

        public bool AlmostMatchesElement(Element otherElement)
        {
            return AlmostMatchesElement(otherElement, false);
        }

        /// <summary>
        /// By default compares the stemmed codes of both spans; with bGetCodes it re-encodes both
        /// texts in lower case instead. Either way UIntArray.HasSameStemmedValues with the shared
        /// encoder decides.
        /// </summary>
        public bool AlmostMatchesElement(Element otherElement, bool bGetCodes)
        {
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            UIntArray mywordArray;
            UIntArray otherWordArray;

            if (bGetCodes == false)
            {
                GetStemmedWordCodes(out mywordArray);
                otherElement.GetStemmedWordCodes(out otherWordArray);
            }
            else
            {
                string myText;
                GetElementText(out myText);
                string otherText;
                otherElement.GetElementText(out otherText);
                mywordArray = GetLowerCaseCodes(myText);
                otherWordArray = GetLowerCaseCodes(otherText);
            }
            return mywordArray.HasSameStemmedValues(otherWordArray, encoder);
        }

        public bool ContainsWord(string sWord, Element otherElement)
        {
            bool bRet = false;
            int nWordDistance = 0;
            Element start, end;

            // The span that starts first becomes the scan origin; when neither starts first,
            // otherElement is used as the origin.
            if (Location.Start < otherElement.Location.Start)
            {
                start = this;
                end = otherElement;
            }
            else
            {
                start = otherElement;
                end = this;
            }

            // Only word offsets are used, so the scan is meaningful inside one sentence; distance
            // 1 from the end anchor is the word just after the first element, and the scan runs up
            // to the start of the second element.
            nWordDistance = end.Location.Start.OffsetWord - start.Location.End.OffsetWord;
            // For a first span ending at 4 and a second starting at offset 7, the distance is 3
            // and words 5, 6 and 7 are tested; overlapping spans give a distance of 0 or less and
            // a false result.
            for (int i = 1; i <= nWordDistance; i++)
            {
                if (start.HasWordAtDistance(sWord, i, LocPointType.locPointEnd))
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Scans original codes for an ordinal match. The index is incremented after a hit, so on
        /// success wordIndex is one past the match (a match at the span's first word gives 1); on
        /// failure it equals the word count.
        /// </summary>
        public bool ContainsWordWithin(string word, out int wordIndex)
        {
            bool bFound = false;
            UIntArray wordCodes = new UIntArray();

            GetOriginalWordCodes(ref wordCodes);
            int count = GetWordCount();
            wordIndex = 0;
            while (wordIndex < count && !bFound)
            {
                uint cur = wordCodes[wordIndex];
                string strWord = Provision.Encoder.Decode((int)cur);
                if (String.CompareOrdinal(strWord, word) == 0)
                    bFound = true;
                wordIndex++;
            }
            return bFound;
        }


        /// <summary>
        /// Both sides use stemmed codes; the rule itself is UIntArray.IsPossesiveCase.
        /// </summary>
        public bool IsPossesiveCase(Element otherElement)
        {
            UIntArray thisWordCodes;

            GetStemmedWordCodes(out thisWordCodes);
            UIntArray otherWordCodes;

            otherElement.GetStemmedWordCodes(out otherWordCodes);
            return thisWordCodes.IsPossesiveCase(otherWordCodes);
        }

        /// <summary>
        /// Both sides use stemmed codes; whether one is a prefix of the other is decided by
        /// UIntArray.HasPrefix.
        /// </summary>
        public bool HasPrefix(Element otherElement)
        {
            UIntArray thisWordCodes;

            GetStemmedWordCodes(out thisWordCodes);
            UIntArray otherWordCodes;

            otherElement.GetStemmedWordCodes(out otherWordCodes);
            return thisWordCodes.HasPrefix(otherWordCodes);
        }

        /// <summary>
        /// The base only sets Provision; subclasses override it to pass the provision further.
        /// </summary>
        public virtual void SetProvisionChain(Provision prov)
        {
            Provision = prov;
        }

        /// <summary>
        /// True when JargonList.SearchBackward finds a TBLRef jargon from this location, with 2 as
        /// its limit argument.
        /// </summary>
        public bool IsSelfReference()
        {
            Jargon jargon;

            jargon = Provision.JargonList.SearchBackward(JargonTypes.TBLRef, Location, 2);
            if (jargon != null)
                return true;
            return false;
        }

        /// <summary>
        /// Use this method to determine if this element is a bullet at the beginning of a section/paragraph.
        /// If this element is the bullet alone in a paragraph then it is a bullet and IsBullet()
        /// will return TRUE.
        /// - If this element is followed by a string, we check if the string
        /// is considered whitespace based on the configuratin file minWhiteSpaces.
        /// If it is, we assume that the bullet is infront of the paragraph, if not
        /// we assume that the bullet is a regular letter, like (a), (1) etc.
        /// </summary>
        /// <param name="minWhiteSpaces">The number of white spaces this element needs to have befor you are considered a bullet</param>
        /// <returns>Return TRUE if the element is a bullet.</returns>
        public bool StartsBulletProvision(int minWhiteSpaces)
        {
            // Only a two-word span in one sentence that starts where the provision starts can
            // qualify.
            Point startPoint = Location.Start;
            Point endPoint = Location.End;
            int startSentIndex = startPoint.OffsetSentence;
            int endSentIndex = endPoint.OffsetSentence;
            int startWordIndex = startPoint.OffsetWord;
            int endWordIndex = endPoint.OffsetWord;

            if (startPoint != Provision.Location.Start || startSentIndex != endSentIndex || GetWordCount() != 2)
            {
                return false;
            }

            Sentence sentence = Provision.Sentences[endSentIndex];
            UIntArray charArray = sentence.CharPositions;
            // A provision flagged as starting with a bullet passes at once when the span begins at
            // the first word of sentence 0.
            if (Provision.IsProvStartsWithBullet && startSentIndex == 0 && startWordIndex == -1)
            {
                //skip the spaces and bullet again
                return true;
            }

            // The character positions of the two words must differ by exactly 1, so the first word
            // is one character long and the second follows it directly.
            if (1 != charArray[endWordIndex] - charArray[startWordIndex + 1])
            {
                // first word to second word has more then 1 whitespace
                return false;
            }

            if (sentence.GetWordCount() <= GetWordCount())
            {
                // nothing after bullet
                return false;
            }

            if (endPoint == Provision.Location.End)
            {
                //this element is the only one in this provision
                return true;
            }

            UIntArray wordCodes = sentence.OriginalWordCodes;
            WordEncoder encoder = Provision.Encoder;

            int space1 = (int)charArray[endWordIndex];
            uint space2 = charArray[endWordIndex + 1];
            string word1 = encoder.Decode((int)wordCodes[endWordIndex]);
            // Counts the characters between the second word's end and the next word's start: with
            // the second word at position 1, one character long, and the next word at 5, the gap
            // is 5 - 1 - 1 = 3, which passes when minWhiteSpaces is 3 or more.
            if ((int)space2 - space1 - word1.Length <= minWhiteSpaces)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches a three-word span of the form [, single letter, ] within one sentence that is
        /// followed by another word.
        /// </summary>
        public bool IsNotOpenIssue()
        {
            if (GetWordCount() != 3)
            {
                return false;
            }
            string strNotToken = GetWordAt(0, LocPointType.locPointEnd);

            if (StringUtil.IsNotCharacter(strNotToken, ']'))
            {
                return false;
            }

            strNotToken = GetWordAt(0, LocPointType.locPointStart);
            if (StringUtil.IsNotCharacter(strNotToken, '['))
            {
                return false;
            }

            strNotToken = GetWordAt(1, LocPointType.locPointStart);
            if (strNotToken.Length != 1 ||
                Char.IsLetter(strNotToken, 0) == false)
            {
                return false;
            }

            Point startPoint, endPoint;

            startPoint = Location.Start;
            endPoint = Location.End;

            int startSentIndex, endSentIndex, endWordIndex;

            startSentIndex = startPoint.OffsetSentence;
            endSentIndex = endPoint.OffsetSentence;
            if (startSentIndex != endSentIndex)
                return false;

            endWordIndex = endPoint.OffsetWord;

            Sentence sentence = Provision.Sentences[startSentIndex];
            int wordCount = sentence.GetWordCount();
            //Make sure we haven't already reached the last word.
            if (endWordIndex + 1 == wordCount)
                return false;

            UIntArray arrCharPos = sentence.CharPositions;

            // The closing bracket is one character long, so a difference of 1 means the next word
            // touches it with no space in between.
            if ((arrCharPos[endWordIndex + 1] - arrCharPos[endWordIndex]) == 1)
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only to a one-word span at the sentence's first word. Jargon of type Any or
        /// TableStart at exactly this location passes; otherwise the stemmed text must be a stop
        /// word.
        /// </summary>
        public bool IsStopWordAtStart()
        {
            if (GetWordCount() == 1 && Location.Start.OffsetWord == -1)
            {
                if (Provision.JargonList.ContainsJargonTypeWithExactLocation(
                        Location, JargonTypes.Any) ||
                    Provision.JargonList.ContainsJargonTypeWithExactLocation(
                        Location, JargonTypes.TableStart))
                {
                    return true;
                }
                string str;

                GetStemmedElementText(out str);
                return Jargons.Instance.WordEncoder.IsStopWord(str);
            }
            return false;
        }

        /// <summary>
        /// This method must only be called during CreateWordAt, when we no longer
        /// need the JargonList, the Sgm, and the Document.Mainelement lists
        /// for this provision.
        ///
        /// Copies the last provision on this page from the appropriate footnote
        /// to the endOfPageElement.
        /// </summary>
        public void CreateLastProvisionPageElement()
        {
            // Non-footnote elements and elements without a provision are left as they were, as are
            // footnotes for which GetLastPageFootNoteProvision finds nothing.
            if (Provision == null || !Provision.IsFootNote)
            {
                return;
            }

            Provision provision;
            Element element = new Element();
            Point end;

            provision =
                Provision.GetLastPageFootNoteProvision(Provision.FootnoteNumber);

            if (provision == null)
            {
                return;
            }

            end = provision.Location.End;
            provision.Sentences[end.OffsetSentence].GetWordCount();

            Location location = new Location(Location.Type);
            provision.InitLocation(ref location,
                    end.OffsetSentence, end.OffsetWord - 1,
                    end.OffsetSentence, end.OffsetWord,
                    end.OffsetPage, end.OffsetParagraph);
            // The new element points at the footnote provision and copies LastWordAtPageLocation
            // into its own Location, whose type is then set to this element's location type
            // without touching the provision's object.
            element.Provision = provision;
            element.Location = provision.LastWordAtPageLocation;
            element.Location.Type = Location.Type;

            EndOfPageElement = element;
        }

        /// <summary>
        /// Checks original codes, not stemmed ones.
        /// </summary>
        public virtual bool ContainsWordCode(uint code)
        {
            UIntArray wordCodes = new UIntArray();

            GetOriginalWordCodes(ref wordCodes);
            if (wordCodes.Contains(code))
            {
                return true;
            }
            return false;
        }

        public bool IsWithinTitle()
        {
            Location location;

            // A header sub-title provision uses its whole location as the title; otherwise the
            // provision's SubTitle element is used, and without one the answer is false.
            if (Provision.IsHeaderSubTitle)
            {
                location = Provision.Location;
            }
            else
            {
                MainElement element = Provision.SubTitle;
                if (null == element)
                {
                    return false;
                }
                location = element.Location;
            }
            if (Location.ContainedIn(location))
            {
                return true;
            }
            return false;
        }

        public virtual void InsertBookmarks()
        {
            // Delegates to the document held by DocumentRoot.Document, passing this element.
            DocumentRoot.Document.InsertBookmarks(this);
        }

        /// <summary>
        /// Rebuilds the span's text word by word, taking stemmed or original codes according to
        /// wordsType and restoring the gaps recorded in CharPositions. No provision or a null
        /// location gives an empty string.
        /// </summary>
        protected virtual void GetWords(out string sText, WordsType wordsType)
        {
            sText = "";
            if (Provision != null)
            {
                sText = string.Empty;
                StringBuilder buffer = new StringBuilder();
                int startSentenceIndex;
                int endSentenceIndex;
                int currentWordIndex;
                int endWordIndex;
                // Starting from a very large previous position makes the first gap negative, so no
                // spaces are added before the first word.
                int prevWordIndex = Int16.MaxValue; // Take this as 'infinity'
                Sentence sentence;
                UIntArray charPositions;
                int toAdd = 0;
                int diff = 0;

                if (Location.IsNull())
                {
                    return;
                }

                if (Provision == null)
                {
                    return;
                }
                startSentenceIndex = Location.Start.OffsetSentence;
                endSentenceIndex = Location.End.OffsetSentence;

                currentWordIndex = -1;
                endWordIndex = -1;

                for (int i = startSentenceIndex; i <= endSentenceIndex; ++i)
                {
                    sentence = Provision.Sentences[i];

                    if (i == startSentenceIndex)
                    {
                        // Only the first sentence starts part way through, at the word after the
                        // start offset; middle and last sentences start at 0, and only the last
                        // one stops before its final word.
                        currentWordIndex = Location.Start.OffsetWord + 1;
                    }
                    else
                    {
                        currentWordIndex = 0;
                    }

                    if (i == endSentenceIndex)
                    {
                        endWordIndex = Location.End.OffsetWord;
                    }
                    else
                    {
                        endWordIndex = sentence.GetWordCount() - 1;
                    }

                    UIntArray cur;
                    if (wordsType == WordsType.STEMMED_TEXT ||
                        wordsType == WordsType.STEMMED_ELEMENT_TEXT)
                    {
                        cur = sentence.WordCodes;
                    }
                    else
                    {
                        cur = sentence.OriginalWordCodes;
                    }
                    charPositions = sentence.CharPositions;
                    WordEncoder encoder = Jargons.Instance.WordEncoder;

                    for (int j = currentWordIndex; j <= endWordIndex; j++)
                    {
                        // Only STEMMED_TEXT adds nothing to the buffer.
                        if (wordsType == WordsType.UNSTEMMED_TEXT || wordsType == WordsType.ELEMENT_TEXT ||
                            wordsType == WordsType.STEMMED_ELEMENT_TEXT)
                        {
                            int prev = prevWordIndex;
                            prevWordIndex = (int)(charPositions[j]);
                            // Adds spaces equal to the gap between this word's start and the
                            // previous word's end: "the" at 10 followed by a word at 14 gives 14 -
                            // 10 - 3 = 1 space. A zero or negative gap, such as punctuation
                            // attached to a word, adds nothing.
                            diff = prevWordIndex - prev - toAdd;
                            if (diff > 0)
                            {
                                string strAdd = new string(' ', diff);
                                buffer.Append(strAdd);
                            }
                            string strWord = encoder.Decode((int)(cur[j]));
                            buffer.Append(strWord);
                            toAdd = strWord.Length;
                        }
                    }
                }

                sText = buffer.ToString();
            }
        }

        /// <summary>
        /// Uses the same sentence walk as GetWords but collects codes only: stemmed WordCodes for
        /// the two stemmed types, OriginalWordCodes for any other type. A null location yields an
        /// empty array.
        /// </summary>
        protected virtual void GetWordsCodeArray(
                out UIntArray wordArray,
                WordsType wordsType)
        {
            wordArray = new UIntArray();
            int startSentenceIndex;
            int endSentenceIndex;
            int currentWordIndex;
            int endWordIndex;
            Sentence sentence;

            if (Location.IsNull())
            {
                return;
            }
            startSentenceIndex = Location.Start.OffsetSentence;
            endSentenceIndex = Location.End.OffsetSentence;

            for (int i = startSentenceIndex; i <= endSentenceIndex; ++i)
            {
                sentence = Provision.Sentences[i];

                if (i == startSentenceIndex)
                {
                    currentWordIndex = Location.Start.OffsetWord + 1;
                }
                else
                {
                    currentWordIndex = 0;
                }

                if (i == endSentenceIndex)
                {
                    endWordIndex = Location.End.OffsetWord;
                }
                else
                {
                    endWordIndex = sentence.GetWordCount() - 1;
                }

                UIntArray cur;
                switch (wordsType)
                {
                    case WordsType.STEMMED_TEXT:
					case WordsType.STEMMED_ELEMENT_TEXT:
                        cur = sentence.WordCodes;
                        break;
                    default:
                        cur = sentence.OriginalWordCodes;
                        break;
                }
                for (int j = currentWordIndex; j <= endWordIndex; j++)
                {
                    wordArray.Add(cur[j]);
                }
            }
        }


        private Provision GetSubInstrumentProvision()
        {
            Provision provision = null;
            if (Provision != null)
            {
                // The ancestor is cast directly, so it must be a SubInstrument or null.
                SubInstrument subInstr =
                    (SubInstrument)Provision.GetAncestor(
                            SourceElementType.SUBINSTRUMENT);

                if (null != subInstr)
                {
                    provision = subInstr.FirstProvision;
                }
            }
            return provision;
        }

        private bool FoundInIntroduction()
        {
            // An UNKNOWN sub-instrument type is grouped with INTRODUCTION here.
            return (Provision != null &&
                    (SubInstrumentType.UNKNOWN == Provision.SubInstrumentType ||
                        SubInstrumentType.INTRODUCTION == Provision.SubInstrumentType));
        }

        #endregion
    }
}
