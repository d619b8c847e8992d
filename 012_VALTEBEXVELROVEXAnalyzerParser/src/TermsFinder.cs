using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    public class TermsFinder
    {
        private IParserDataProvider m_parserData;
        private NumerationFinder m_numerationRecognizer;
        private ParagraphHandler m_paragraphHandler;
        private bool m_flagPunctuationError;
        public bool FlagPunctuationError
        {
            get
            {
                return m_flagPunctuationError && Configuration.Configuration.Instance.Mode == AnalyzerMode.Content;
            }
        }

        public TermsFinder(IParserDataProvider parser)
        {
            m_parserData = parser;
            m_numerationRecognizer = new NumerationFinder(m_parserData);
            m_paragraphHandler = new ParagraphHandler(m_parserData);
            m_flagPunctuationError = Configuration.Configuration.Instance.MakeFlags_punc;
        }

        #region BIUD

        //In this method we use a Tags list to create
        //Stack Elements to represent BOLD, UNDERLINE, ITALIC, and Double Underline
        //and add them to the main list (BIUDList)
        public ElementBiudRange IdentifyBIUD(TagType nTagType, TagList aTagList, ref bool bInitialValue)
        {
            //Here we store final result for this method
            ElementBiudRange eFoundedRange = ElementBiudRange.Invalid;

            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool bInitialValueTemp = bInitialValue;

            //This is our current BIUD we use to looking for similar one
            MainElement uke = null;

            //Creating a location for use variable
            Location loc = new Location(LocationType.biud);

            //Temp variables to store Tags position
            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            //Here we store BIUD Type
            ElementBiudRange eType = bInitialValue ? ElementBiudRange.Head : ElementBiudRange.None;

            //In case the provision has BIUD we use it position as the initial value
            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                // Each tag overwrites the running open/closed state, so after the loop it reflects
                // only the last tag in the list.
                bInitialValueTemp = tTag.OpenTag;

                if (bInitialValueTemp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);

                    if (nTagType == TagType.TAG_UNDERLINE || nTagType == TagType.TAG_DUNDERLINE)
                    {
                        // For underline kinds the tag parameter is cast straight to the range
                        // enum, so it must hold an ElementBiudRange value.
                        eType = (ElementBiudRange)tTag.Parameter;
                    }
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    // A close tag that lands before the first word of a sentence yields word -1;
                    // the span is then pulled back to end on the last word of the previous
                    // sentence. In sentence 0 there is no previous sentence, so the -1 is kept.
                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {

                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    // A close tag at character position 0 or less makes no element, but the begin
                    // position from the previous open tag is kept.
                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        // Spans whose end sentence is before their begin sentence are dropped.
                        // Equal sentences are kept whatever the word order.
                        if (iEndSentence >= iBeginSentence)
                        {
                            uke = CreateBIUD(ref loc, nTagType, eType);
                        }
                    }
                }
            }

            // An open tag with no matching close is assumed to run to the end of the provision,
            // and the span is closed there.
            if (bInitialValueTemp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                uke = CreateBIUD(ref loc, nTagType, eType);
            }

            //Set our return value according the result for CreateBIUD
            if (uke == null)
            {
                eFoundedRange = ElementBiudRange.None;
            }
            else if (uke.Location == m_parserData.Provision.Location)
            {
                eFoundedRange = ElementBiudRange.All;
            }
            else
            {
                eFoundedRange = ElementBiudRange.Head;
            }

            // For underline the stored style kind is returned in place of All, so callers get back
            // the tag parameter rather than All.
            if (nTagType == TagType.TAG_UNDERLINE || nTagType == TagType.TAG_DUNDERLINE)
            {
                if (eFoundedRange == ElementBiudRange.All)
                {
                    //If underline is foudned in all provision we assuming that same underline is applying 
                    //for all provision
                    eFoundedRange = eType;
                }
            }


            //This is the we usse to continue IdentifyBIUD in other provision in case this tagList do not cotain closed-
            //Tag due some problem in the provision
            bInitialValue = bInitialValueTemp;

            return eFoundedRange;
        }

        /// <summary>
        /// This merges with an element already in the document list when one is found within the
        /// same location. Bold and italic are always set to All, while underline takes the caller's
        /// range value.
        /// </summary>
        public MainElement CreateBIUD(ref Location loc, TagType nTagType, ElementBiudRange eUkeType)
        {
            MainElement uke = null;
            int iFoundLocation;
            bool bUkeRegionExistInList = false;

            // The match is looked up in the document-wide list, so a span already flagged by
            // another tag type gets this attribute added instead of becoming a duplicate.
            uke = m_parserData.BIUDList.FindWithinLocation(loc, out iFoundLocation);
            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.biud, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            ElementAttributes attrib = uke.Attributes;

            switch (nTagType)
            {
                case TagType.TAG_BOLD:
                    attrib.Bold = ElementBiudRange.All;
                    break;

                case TagType.TAG_ITALIC:
                    attrib.Italics = ElementBiudRange.All;
                    break;

                case TagType.TAG_UNDERLINE:
                    attrib.Underline = eUkeType;
                    break;

                case TagType.TAG_DUNDERLINE:
                    attrib.DoubleUnderline = eUkeType;
                    break;
            }

            if (!bUkeRegionExistInList)
            {
                // A new element goes into the document list, and a separate copy goes into the
                // provision list. Attributes set later on the document element are not assumed to
                // reach the copy.
                m_parserData.BIUDList.Add(uke);

                var provEl = new MainElement(uke);
                m_parserData.Provision.BiudList.Add(provEl);
            }

            return uke;
        }
        #endregion

        #region HyperLinks

        /// <summary>
        /// This uses the same open/close pairing as IdentifyBIUD, without the sentence-order check,
        /// and stores the results in the hyperlink lists.
        /// </summary>
        public void IdentifyHyperLinks(TagList aTagList, ref bool bInitialValue)
        {
            bool temp = bInitialValue;

            Location loc = new Location(LocationType.biud);

            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                temp = tTag.OpenTag;

                if (temp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateHyperLinkEl(ref loc);
                    }
                }
            }

            if (temp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateHyperLinkEl(ref loc);
            }

            bInitialValue = temp;
        }

        public MainElement CreateHyperLinkEl(ref Location loc)
        {
            MainElement uke = null;
            int iFoundLocation;
            bool elementExistInList = false;

            // An existing hyperlink found within this location is reused, so an overlapping tag
            // pair does not add the link twice.
            uke = m_parserData.HLList.FindWithinLocation(loc, out iFoundLocation);
            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.biud, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                elementExistInList = false;
            }
            else
            {
                elementExistInList = true;
            }

            if (!elementExistInList)
            {
                m_parserData.HLList.Add(uke);

                var provEl = new MainElement(uke);
                m_parserData.Provision.HyperLinks.Add(provEl);
            }

            return uke;
        }
        #endregion

        #region CE Variables
        /// <summary>
        /// There is no lookup here: uke is always null at the check, so every call adds a new
        /// provision element.
        /// </summary>
        public MainElement CreateCEVariableEl(ref Location loc)
        {
            MainElement uke = null;
            bool elementExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.ce_variable, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                elementExistInList = false;
            }
            else
            {
                elementExistInList = true;
            }

            if (!elementExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.ceVariableList.Add(provEl);
            }

            return uke;
        }
        #endregion

        #region ContentControls
        public MainElement CreateContentControlEl(ref Location loc)
        {
            MainElement uke = null;
            bool elementExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.content_control, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                elementExistInList = false;
            }
            else
            {
                elementExistInList = true;
            }

            if (!elementExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.CCList.Add(provEl);
            }

            return uke;
        }
        #endregion

        #region SuperScripts
        public MainElement CreateSuperScriptEl(ref Location loc)
        {
            MainElement uke = null;
            bool elementExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.biud, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                elementExistInList = false;
            }
            else
            {
                elementExistInList = true;
            }

            if (!elementExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.SSList.Add(provEl);
            }

            return uke;
        }
        #endregion

        #region Parentheticals, Dangling Punctation

        //In this method we looking for parenthetical into provision
        public void IdentifyParenTerms()
        {

            //We create a list for each parentheque and a list for parentheticals
            ParagraphTextList openParensList = new ParagraphTextList();
            ParagraphTextList openBracketList = new ParagraphTextList();
            ParagraphTextList openAngleBracketsList = new ParagraphTextList();

            ParagraphText uke;
            int iStartWord;
            int iStopWord;

            //We get the sentences count
            int iNumSentences = m_parserData.Provision.Sentences.Count;

            //We get the sentences Collection wich are original form Paragraph class in the doc object model
            //we process all sentences
            for (int iSentence = 0; iSentence < iNumSentences; iSentence++)
            {
                // These are reset for each sentence, so at most one dangling-closer flag is raised
                // per sentence for each kind.
                bool bDanglingParenFound = false;
                bool bDanglingBracketFound = false;

                //We get current sentence
                Sentence s = m_parserData.Provision.Sentences[iSentence];

                //We store our original words code (string encoded)
                UIntArray cArray = s.OriginalWordCodes;

                //We obtain words count and them a a local variable to iterate
                iStartWord = 0;
                iStopWord = s.GetWordCount();

                //We look for our words
                for (int iWord = iStartWord; iWord < iStopWord; iWord++)
                {
                    //We store out word
                    uint iWordCode = cArray[iWord];

                    //We do some like a "switch", but we are using a lenght filters instead of enums o switch elements
                    if (iWordCode == JargonConstants.OpenParenCode || iWordCode == JargonConstants.OpenBracketCode ||
                        iWordCode == JargonConstants.OpenAngleBracketCode ||
                        iWordCode == JargonConstants.CloseAngleBracketCode || iWordCode == JargonConstants.CloseParenCode ||
                        iWordCode == JargonConstants.CloseBracketCode)
                    {
                        //In case end-word-characters and are In Number keywords we dont apply filters
                        if (!WordInNumber(iSentence, iWord))
                        {
                            if (iWordCode == JargonConstants.OpenParenCode)
                            {
                                openParensList.Push(new ParagraphText(iSentence, iWord));
                            }
                            else if (iWordCode == JargonConstants.OpenBracketCode)
                            {
                                openBracketList.Push(new ParagraphText(iSentence, iWord));
                            }
                            else if (iWordCode == JargonConstants.OpenAngleBracketCode)
                            {
                                openAngleBracketsList.Push(new ParagraphText(iSentence, iWord));
                            }
                            else if (iWordCode == JargonConstants.CloseParenCode)
                            {
                                try
                                {
                                    // To identify end of ordinal numeral ending terms such as 1st,2nd,3rd
                                    if (cArray.Count > 0 && iWord > 0)
                                    {
                                        uint iCode = cArray[iWord - 1];
                                        string strplus = m_parserData.Provision.Encoder.Decode((int)iCode);

                                        if (m_parserData.Provision.SSList != null)
                                        {
                                            if (strplus == "th" || strplus == "st" || strplus == "nd" || strplus == "rd")
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }


                                // Pop returns null on an empty stack; this null is how a closer
                                // with no opener is detected.
                                uke = openParensList.Pop();
                                if (uke != null)
                                {
                                    uke.EndSentence = iSentence;
                                    uke.EndWord = iWord;
                                    m_parserData.ParensList.Push(uke);
                                }
                                else
                                {
                                    //to prevent CLPT-104 for multiple
                                    //dangling parenthequeses in a sentence
                                    //made a change so that only one
                                    //flag will be applied per sentence
                                    //regardless of whether more left- and/or
                                    //right-brackets are found in
                                    //that sentence

                                    if (!bDanglingParenFound)
                                    {
                                        bDanglingParenFound = true;

                                        var flagElement = MakeSentenceElement(iSentence);
                                        if (FlagPunctuationError)
                                        {
                                            // In table provisions the dangling close paren is
                                            // flagged only when table analysis is enabled.
                                            // Brackets below have no such check.
                                            if (!m_parserData.Provision.IsTableProvision)
                                            {
                                                Document.DocumentRoot.Document.MakeError(ErrorType.DanglingCloseParentheses, flagElement);
                                            }
                                            else if (m_parserData.Provision.IsTableProvision &&
                                                    Configuration.Configuration.Instance.AnalyzeTableProvisions)
                                            {
                                                {
                                                    Document.DocumentRoot.Document.MakeError(ErrorType.DanglingCloseParentheses, flagElement);
                                                }
                                            }
                                        }

                                        // The recorded span starts at word - 1, which gives -1
                                        // when the closer is the first word.
                                        Element uke2 = new Element(m_parserData.Provision, LocationType.biud, iSentence, iWord - 1, iSentence, iWord);
                                        m_parserData.Provision.DanglingParens.Add(uke2);
                                    }
                                }
                            }
                            else if (iWordCode == JargonConstants.CloseBracketCode)
                            {
                                uke = openBracketList.Pop();
                                if (uke != null)
                                {
                                    uke.EndSentence = iSentence;
                                    uke.EndWord = iWord;
                                    m_parserData.BracketsList.Push(uke);
                                }
                                else
                                {
                                    if (!bDanglingBracketFound)
                                    {
                                        bDanglingBracketFound = true;

                                        //flag error if list is empty, but don a user prefence is setted
                                        //we flag dangling punctuation error even empty list
                                        var flagElement = MakeSentenceElement(iSentence);
                                        if (FlagPunctuationError)
                                        {
                                            Document.DocumentRoot.Document.MakeError(ErrorType.DanglingCloseBracket, flagElement);
                                        }
                                        Element uke2 = new Element(m_parserData.Provision, LocationType.biud, iSentence, iWord - 1, iSentence, iWord);
                                        m_parserData.Provision.DanglingBrackets.Add(uke2);
                                    }
                                }
                            }
                            else if (iWordCode == JargonConstants.CloseAngleBracketCode)
                            {
                                uke = openAngleBracketsList.Pop();
                                if (uke != null)
                                {
                                    uke.EndSentence = iSentence;
                                    uke.EndWord = iWord;
                                    m_parserData.AngleBracketsList.Push(uke);
                                }
                            }
                        }
                    }
                }
            }

            //Now we check in case our lists contain parenthetical element in other case
            //we make a error punctuation and return false
            if (!openParensList.IsEmpty)
            {
                // Openers still on the stack are flagged only if some of them cannot be matched to
                // a closer inside a section number.
                if (!JustInNumbers(openParensList, m_parserData.ParensList, SectionNumberPunctuation.Parens))
                {
                    FlagOpenErrors(openParensList, ErrorType.DanglingParentheses);
                }
            }

            //The following section is a patch to address issues with dashes and multiplication signs
            //that appear before '[' prevents correct identity of BracketedTerm terms, so lack of
            //isSingleLetter and LowerCase designation
            //code segment copied from above with similar structure

            if (!openBracketList.IsEmpty)
            {
                if (!JustInNumbers(openBracketList, m_parserData.BracketsList, SectionNumberPunctuation.Brackets))
                {
                    FlagOpenErrors(openBracketList, ErrorType.DanglingBracket);
                }
            }

            //end of section patch
        }

        #endregion

        #region Quoted Terms

        //This is the main method looking for Quoted Terms in a MainElement element
        //like provision, pearen or brakets
        public bool IdentifyQuotedTerms(MainElement aRegion)
        {
            MainElement uke = null;

            int iOpenPosition = -1;

            int iBeginSentence = 0;

            int iStartWord;
            int iStopWord;

            bool bFirst = false;

            //This words code is to quoted terms
            int iCodeDoubleQuote = m_parserData.Encoder.Encode(@"""");
            int iCodeOpenDoubleQuote = m_parserData.Encoder.Encode(@"“");
            int iCodeCloseDoubleQuote = m_parserData.Encoder.Encode(@"”");

            ParagraphText openList = null;

            int iDummy = -1;
            int iWordWord;

            //We declare a temporary list to store all the quoted that we found in this method run
            MainElementList foundList = new MainElementList();

            //In this five declarations we create local variables based in our element location,
            //the location limit us to a subset of the sentence list we have to search.
            int iFirstSentence = aRegion.Location.Start.OffsetSentence;
            // The search starts one word after the region's start offset. A leading "(" is then
            // skipped as well, so a parenthetical region does not re-enter its own paren.
            int iStartWordPosition = aRegion.Location.Start.OffsetWord + 1;
            int iLastSentence = aRegion.Location.End.OffsetSentence;
            int iEndWordPosition = aRegion.Location.End.OffsetWord;

            //From this sentence index (inclusive) to this one (also inclusive)
            for (int iSentence = iFirstSentence; iSentence <= iLastSentence; iSentence++)
            {
                //We get the sentence located in the index position iSentence
                Sentence s = m_parserData.Provision.Sentences[iSentence];

                //We need a quick access to the words codes
                UIntArray cArray = s.OriginalWordCodes;

                //This method proxy get the current sentence words
                //to allow us for iterate the words of the sentence
                string aSentenceText;
                m_numerationRecognizer.GetSentenceText(iSentence, out aSentenceText);

                //in case is the sentence index equal provision index location limits, we only process the indexed words
                if (iSentence == iLastSentence)
                {
                    // The end offset is inclusive, so the stop index is one past it.
                    iStopWord = iEndWordPosition + 1;
                }
                else
                {
                    //In other case we process the hole sentence
                    iStopWord = s.GetWordCount();
                }

                //In case is the sentence index equal provision index location limits, we only process the indexed words
                if (iSentence == iFirstSentence)
                {
                    iStartWord = iStartWordPosition;
                    // This indexes the start word directly. A region that starts at the last word
                    // of its sentence can read past the word count.
                    if (cArray[iStartWord] == JargonConstants.OpenParenCode)
                    {
                        iStartWord++;
                    }
                }
                else if (openList != null)
                {
                    iStartWord = openList.EndWord + 1;
                    openList = null;
                }
                else
                {
                    iStartWord = 0;
                }

                ////We got our words params and we start to iterate it
                for (int iWord = iStartWord; iWord < iStopWord; iWord++)
                {
                    iWordWord = (int)cArray[iWord];

                    //We look for BIUD or quoted, there are two conditions to be catch error  = " OR first is equal to Paren word code
                    if (iWordWord == JargonConstants.OpenParenCode)
                    {
                        openList = m_parserData.ParensList.FindBeginText(iSentence, iWord, ref iDummy);
                        if (openList != null)
                        {
                            // For a multi-line paren, setting iSentence to end - 1 and breaking
                            // makes the for-increment land on the paren's end sentence.
                            if (openList.EndSentence != iSentence)
                            {
                                iSentence = openList.EndSentence - 1;
                                break;
                            }
                            else
                            {
                                iWord = openList.EndWord;
                                openList = null;
                            }
                        }
                    }

                    else if (iWordWord == iCodeDoubleQuote ||
                             iWordWord == iCodeOpenDoubleQuote ||
                             iWordWord == iCodeCloseDoubleQuote)
                    {
                        // Straight, open and close double quotes all toggle the same state, so
                        // quotes pair in order regardless of direction. For example, “a” "b" gives
                        // two terms.
                        bFirst = !bFirst;

                        if (bFirst)
                        {
                            iBeginSentence = iSentence;
                            iOpenPosition = iWord;
                        }
                        else
                        {
                            //We calculate an empty variable of our known type
                            bool validUkey = false;

                            //We create a new element regarding our process information
                            uke = new MainElement(m_parserData.Provision, LocationType.quote, iBeginSentence, iOpenPosition - 1, iSentence, iWord);
                            m_paragraphHandler.SetBIUD(uke);

                            //security patch
                            #region Content Analytics patch due crahs in citation Verification Processes
                            if (m_parserData.Provision.ceVariableList.Count != 0)
                            {
                                if (m_parserData.Provision.ceVariableList.Any(CEVariable => uke.Location.ContainedIn(CEVariable.Location)))
                                {
                                    validUkey = true;
                                }
                            }
                            #endregion

                            //We verify empty variable value to add the element to found list
                            if (!validUkey)
                            {
                                //We add our element to the found list
                                Location Otherloc = new Location(LocationType.biud);
                                m_parserData.Provision.InitLocation(ref Otherloc, iBeginSentence, iOpenPosition, iSentence, iWord - 1);
                                foundList.Add(uke);
                            }
                        }
                    }
                }
            }

            //Once we get the subset we verify if the first variable have value or not
            if (bFirst)
            {
                Element aFlagElement = aRegion;
                foundList.Clear();
                aFlagElement = new Element(aRegion);
                aFlagElement.Location.Type = LocationType.sentence;
                m_parserData.Provision.LonelyElements.Add(aFlagElement);

                // to manage bug when double-up & table-up style outline are inhouse manually substituted with paragraph-up
                //and added ';(a)' or ':--(a) or ';--(a) markers, then markers are wrongly identified as quoated terms
                //resulting in annotated quoted terms and a false multiples error
                try
                {
                    // locationForAnnotation refers to the same Location object as
                    // aFlagElement.Location, so these InitLocation calls change the flagged span
                    // itself. Any exception is swallowed, which leaves the span unchanged.
                    if (aFlagElement != null && aFlagElement.Provision != null && aFlagElement.Provision.IsProvHasAnchorTag && aFlagElement.Location.IsAtStartOfParagraph)
                    {
                        var startOfImpliedSectionSentenceNumber = aFlagElement.Location.Start.OffsetSentence;
                        var endToSendTagSentenceNumber = aFlagElement.Location.End.OffsetSentence;
                        var endOfImpliedSectionWordNumber = aFlagElement.Location.End.OffsetWord;
                        var startOfToSendTagWordNumber = 0;
                        var locationForAnnotation = aFlagElement.Location;

                        // see if we need to skip markers but keep endWordNumber
                        if (aFlagElement.Provision.HasNumberAtStart())
                        {
                            var mySectionNumberEl = aFlagElement.Provision.SectionNumbers.Find(x => x.Location.ContainedIn(aFlagElement.Location));
                            if (mySectionNumberEl != null)
                            {
                                // skipped section marker in to-send will be encased in implied section location
                                aFlagElement.Provision.InitLocation(ref locationForAnnotation, startOfImpliedSectionSentenceNumber, mySectionNumberEl.Location.End.OffsetWord, endToSendTagSentenceNumber, endOfImpliedSectionWordNumber);
                            }
                        }
                        else
                        {
                            // outline marker, if it exists, will be encased in implied section to-send location
                            aFlagElement.Provision.InitLocation(ref locationForAnnotation, startOfImpliedSectionSentenceNumber, startOfToSendTagWordNumber, endToSendTagSentenceNumber, endOfImpliedSectionWordNumber);
                        }
                    }
                }
                catch
                {
                    // dont do critical fixes for presentation
                }
                if (FlagPunctuationError)
                {
                    //We flag an error in winword just to provide a error report to the user
                    DocumentRoot.Document.MakeError(ErrorType.DanglingQuote, aFlagElement);
                }
                Element Otheruke = new Element(aFlagElement);
                m_parserData.Provision.DanglingQuotes.Add(Otheruke);

                return true;
            }

            // Terms are appended to the provision list, so successive region passes add up rather
            // than replace.
            if (!((LazyLoadList<Element>)foundList).IsEmpty)
            {
                ((LazyLoadList<Element>)m_parserData.Provision.QuotedTerms).CopyFrom(((LazyLoadList<Element>)foundList));
            }
            return bFirst;
        }

        /// <summary>
        /// Provision, parenthetical and bracketed regions are searched separately. Only the
        /// provision-level dangling result is returned.
        /// </summary>
        public bool IdentifyQuotedTerms()
        {
            //We identify the quoted terms into the provision scope returning back
            //a boolean value indicating if any dangling error is found
            bool baen = IdentifyQuotedTerms(m_parserData.Provision);

            //We identify the quoted terms into the parentheticals scope at the same way
            foreach (MainElement aen in m_parserData.Provision.ParentheticalTerms)
            {
                IdentifyQuotedTerms(aen);
            }

            //We identify the quoted terms into the bracketed area the same way
            foreach (MainElement ata in m_parserData.Provision.BracketedTerms)
            {
                IdentifyQuotedTerms(ata);
            }

            // Unless preposition terms are enabled, three-code terms with preposition-type jargon
            // are removed.
            if (!Configuration.Configuration.Instance.IdentifyPrepositionDTs)
            {
                //Once we have all encuentered quoted terms we check one more time to remove the ones that
                //have jargon like Preposition or LowerCase
                MainElementList pLEFoundInPrepositions = new MainElementList();
                foreach (MainElement am in m_parserData.Provision.QuotedTerms)
                {
                    UIntArray aArray = new UIntArray();
                    am.GetOriginalWordCodes(ref aArray);
                    // Three codes is assumed to mean quote, word, quote, so only single-word terms
                    // are considered for removal.
                    if (aArray.Count == 3)
                    {
                        if (am.ContainsJargon(JargonTypes.PrepEtc))
                        {
                            pLEFoundInPrepositions.Add(am);
                        }

                    }
                }

                //We remove the ones that we found in the forIgnoring list
                foreach (MainElement iUke in pLEFoundInPrepositions)
                {
                    int itemToRemove = m_parserData.Provision.QuotedTerms.IndexOf(iUke);
                    if (itemToRemove != -1)
                    {
                        m_parserData.Provision.QuotedTerms.RemoveAt(itemToRemove);
                    }
                }
            }
            // The region passes append out of order, so sorting restores document order.
            m_parserData.Provision.QuotedTerms.SortByLocation();
            return baen;
        }

        /// <summary>
        /// Every leftover opener is recorded, but only one error is raised per run of consecutive
        /// same-sentence openers. The list is cleared afterwards.
        /// </summary>
        public void FlagOpenErrors(ParagraphTextList rOpenList, ErrorType eError)
        {
            Element lastFlagElement = null;
            int lastSentence = -1;

            foreach (ParagraphText aParagraphText in rOpenList)
            {
                Location loc = new Location(LocationType.biud, true);
                // The span covers from the word before the opener up to the opener itself.
                m_parserData.Provision.InitLocation(ref loc, aParagraphText.BeginSentence, aParagraphText.BeginWord - 1, aParagraphText.BeginSentence,
                                                    aParagraphText.BeginWord);

                Element uke = new Element();
                uke.Location = loc;
                uke.Provision = m_parserData.Provision;

                if (eError == ErrorType.DanglingParentheses)
                {
                    m_parserData.Provision.DanglingParens.Add(uke);
                }
                else
                {
                    m_parserData.Provision.DanglingBrackets.Add(uke);
                }

                if (aParagraphText.BeginSentence != lastSentence)
                {
                    lastFlagElement = MakeSentenceElement(aParagraphText.BeginSentence);
                    if (FlagPunctuationError)
                    {
                        DocumentRoot.Document.MakeError(eError, lastFlagElement);
                    }
                    lastSentence = aParagraphText.BeginSentence;
                }
            }
            rOpenList.Clear();
        }

        /// <summary>
        /// Builds a span for the whole sentence, from word -1 to its last word. It is also
        /// registered as a lonely element, so every call has that side effect.
        /// </summary>
        public Element MakeSentenceElement(int iSentence)
        {
            Location loc = new Location(LocationType.sentence);
            m_parserData.Provision.InitLocation(ref loc, iSentence, -1, iSentence, m_paragraphHandler.LastWordInSentence(ref iSentence));

            Element aFlagElement = new Element();
            aFlagElement.Location = loc;
            aFlagElement.Provision = m_parserData.Provision;

            m_parserData.Provision.LonelyElements.Add(aFlagElement);

            return aFlagElement;
        }

        /// <summary>
        /// True when the punctuation, taken with its preceding word, falls within a section number.
        /// </summary>
        public bool WordInNumber(int iSentence, int iWord)
        {
            Location loc = new Location(LocationType.biud, true);
            m_parserData.Provision.InitLocation(ref loc, iSentence, iWord - 1, iSentence, iWord);

            return m_parserData.Provision.SectionNumbers.ContainsLocationWithin(loc) ? true : false;
        }

        /// <summary>
        /// Moves an opener to the parser list when a later section number has punctuation of this
        /// kind, closing it at that number's end. Returns true when no openers are left.
        /// </summary>
        public bool JustInNumbers(ParagraphTextList openList, ParagraphTextList parserList, SectionNumberPunctuation punctuation)
        {
            ParagraphText paragraphText = null;
            SectionNumberText aNumberText = null;

            ParagraphTextList rForRemoval = new ParagraphTextList();

            int iDummy = 0;

            SectionNumberTextList colKeep = m_parserData.Provision.SectionNumbers;

            for (int iCount = 0; iCount <= openList.UpperBound; iCount++)
            {
                paragraphText = openList[iCount];
                // Searching starts from the word before the opener, and then moves from number to
                // number until one contains matching punctuation.
                aNumberText = (SectionNumberText)colKeep.FindNextElement(paragraphText.BeginSentence, paragraphText.BeginWord - 1, out iDummy);
                while (aNumberText != null)
                {
                    if (aNumberText.HasPartWithPunct(punctuation))
                    {
                        parserList.Push(paragraphText, aNumberText.Location.End.OffsetSentence, aNumberText.Location.End.OffsetWord);
                        rForRemoval.Add(paragraphText);
                        string sText = aNumberText.GetText(' ');
                        int iLen = sText.Length;
                        // This replaces the number's last character with a NUL and moves its end
                        // back one word, so the punctuation used to close the opener is not
                        // counted again.
                        SectionNumberText aNumberText2 = new SectionNumberText(sText.Substring(0, iLen - 1) + "\0");
                        aNumberText2.Location.CopyFrom(aNumberText.Location);
                        aNumberText2.Provision = m_parserData.Provision;

                        aNumberText.CopyFrom(aNumberText2);
                        aNumberText.Location.End.DecrementWord();
                        break;
                    }
                    else
                    {
                        aNumberText = (SectionNumberText)colKeep.FindNextElement(aNumberText.Location.End.OffsetSentence, aNumberText.Location.End.OffsetWord - 1, out iDummy);
                    }
                }
            }
            openList.Remove(rForRemoval);

            return openList.IsEmpty;
        }

        // add to list of open parents which is a child of parentList
        public void LoadParensList(ParagraphTextList ParaTextList, MainElementList MElementList)
        {
            MainElement ParenEl = null;
            Location parenLoc = new Location(LocationType.biud);

            foreach (ParagraphText aParaText in ParaTextList)
            {
                // The paren element starts one word before the opener, matching the other span
                // conventions.
                ParenEl = new MainElement(m_parserData.Provision, LocationType.paren, aParaText.BeginSentence, aParaText.BeginWord - 1,
                                            aParaText.EndSentence, aParaText.EndWord);
                MElementList.Add(ParenEl);
            }
        }
        #endregion

        #region CE-Variable
        //In this method we look for CE-Variable tags and select the lenght of the tag
        //and add them to the ce-variable Collection
        internal void IdentifyCEVariableElements(TagList aTagList, ref bool bInitialValue)
        {


            bool temp = bInitialValue;

            Location loc = new Location(LocationType.biud);

            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                // IndexOf is linear, so this loop is quadratic in the tag count. An open tag that
                // is last in the list is dropped instead of being run to the provision's end.
                int i = aTagList.IndexOf(tTag);
                // Because of this break, a trailing open tag leaves temp false, so no open state
                // is carried into the next provision.
                if (tTag.OpenTag == true && (i + 1) == aTagList.Count)
                {
                    break;
                }
                temp = tTag.OpenTag;

                if (temp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateCEVariableEl(ref loc);
                    }
                }
            }

            if (temp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateCEVariableEl(ref loc);

            }

            bInitialValue = temp;
        }
        #endregion

        #region CE-IncludeTemplate
        //In this method we look for CE_IncludeTemplate tags and select the lenght of the tag
        //and add them to the ce-include-template Collection
        internal void IdentifyCEIncludeTemplateElements(TagList aTagList, ref bool bInitialValue)
        {
            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool temp = bInitialValue;

            Location loc = new Location(LocationType.biud);

            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                temp = tTag.OpenTag;

                if (temp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateCEIncludeTemplateEl(ref loc);
                    }
                }
            }

            if (temp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateCEIncludeTemplateEl(ref loc);
            }

            bInitialValue = temp;
        }
        #endregion

        #region CE-AttachTemplate
        //In this method we look for CE_AttachTemplate tags and select the lenght of the tag
        //and add them to the ce-attach-template Collection
        internal void IdentifyCEAttachTemplateElements(TagList aTagList, ref bool bInitialValue)
        {
            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool temp = bInitialValue;

            Location loc = new Location(LocationType.biud);

            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                temp = tTag.OpenTag;

                if (temp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateCEAttachTemplateEl(ref loc);
                    }
                }
            }

            if (temp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateCEAttachTemplateEl(ref loc);
            }
            bInitialValue = temp;
        }
        /// <summary>
        /// This always creates an element; there is no lookup for an existing one.
        /// </summary>
        private MainElement CreateCEAttachTemplateEl(ref Location loc)
        {
            MainElement uke = null;

            bool bUkeRegionExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.ce_attach_template, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            if (!bUkeRegionExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.ceAttachTemplate.Add(provEl);
            }
            return uke;
        }
        #endregion

        #region CC
        //In this method we use a Tags list to create
        //Elements to represent content controls
        //and add them to the provision list (CCList)
        internal void IdentifyCCElements(TagList aTagList, ref bool bInitialValue)
        {
            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool bInitialValueTemp = bInitialValue;

            //Creating a location for use variable
            Location loc = new Location(LocationType.biud);

            //Temp variables to store Tags position
            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            //In case the provision has BIUD we use it position as the initial value
            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                bInitialValueTemp = tTag.OpenTag;

                if (bInitialValueTemp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateContentControlEl(ref loc);
                    }
                }
            }

            if (bInitialValueTemp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateContentControlEl(ref loc);
            }

            //This is the we usse to continue IdentifyBIUD in other provision in case this tagList do not cotain closed-
            //Tag due some problem in the provision
            bInitialValue = bInitialValueTemp;
        }

        //In this method we use a Tags list to create
        //Elements to represent superscripts
        //and add them to the provision list (SSList)
        internal void IdentifySuperScriptElements(TagList aTagList, ref bool bInitialValue)
        {
            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool bInitialValueTemp = bInitialValue;

            //Creating a location for use variable
            Location loc = new Location(LocationType.biud);

            //Temp variables to store Tags position
            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            //In case the provision has BIUD we use it position as the initial value
            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                bInitialValueTemp = tTag.OpenTag;

                if (bInitialValueTemp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateSuperScriptEl(ref loc);
                    }
                }
            }

            if (bInitialValueTemp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateSuperScriptEl(ref loc);
            }

            //This is the we usse to continue IdentifyBIUD in other provision in case this tagList do not cotain closed-
            //Tag due some problem in the provision
            bInitialValue = bInitialValueTemp;
        }
        #endregion

        #region CE-IncludeTemplate
        /// <summary>
        /// This always creates an element without checking for a duplicate at the same location.
        /// </summary>
        private MainElement CreateCEIncludeTemplateEl(ref Location loc)
        {
            MainElement uke = null;

            bool bUkeRegionExistInList = false;

            //dont chk for existing CEVariable at same location as this one  as
            //there'll never be one there, since there'll never be more than one CEIncludeTemplate at same location


            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.ce_include_template, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            if (!bUkeRegionExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.ceIncludeTemplate.Add(provEl);
            }
            return uke;
        }
        #endregion

        #region Bookmarked Section
        //In this method we look for BookmarkedSection tags and select the lenght of the tag
        //and add them to the bookmarkedSectionlist, as such this list relates to the Provision section list
        //identifying any section that serves as a bookmark.

        //These bookmarks are named using [InsertBookmark category=section role=target_for_ref subject=<bookmark-cnt> text=”<intended outline symbol, as appears in document>””]
        internal void IdentifyBookmarkedSecElements(TagList aTagList, ref bool bInitialValue)
        {
            string[] bkmarkRefIdList = null;

            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool bInitialValueTemp = bInitialValue;

            //Creating a location for use variable
            Location loc = new Location(LocationType.biud);

            //Temp variables to store Tags position
            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            //In case the provision has BIUD we use it position as the initial value
            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                bInitialValueTemp = tTag.OpenTag;

                if (bInitialValueTemp)
                {
                    if (tTag.bookmarkRefIds != null)
                    {
                        // Ref ids are separated by "/". The last open tag's list is reused for
                        // every later close in this call, including one whose open tag has no ids.
                        bkmarkRefIdList = tTag.bookmarkRefIds.Split('/');
                    }
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    if (tTag.CharacterPosition > 0)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateBookmarkedSecRefEl(ref loc, bkmarkRefIdList);
                    }
                }
            }

            if (bInitialValueTemp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateBookmarkedSecRefEl(ref loc, bkmarkRefIdList);
            }

            bInitialValue = bInitialValueTemp;
        }

        /// <summary>
        /// The element is stored only in the document-wide bookmark map, under each ref id. Nothing
        /// is added to the provision.
        /// </summary>
        internal MainElement CreateBookmarkedSecRefEl(ref Location loc, string[] secRefList)
        {
            MainElement uke = null;

            bool bUkeRegionExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.biud, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            if (!bUkeRegionExistInList)
            {
                var provEl = new MainElement(uke);
                if (secRefList != null)
                {
                    foreach (string secRef in secRefList)
                    {
                        // This uses Add, so a ref id already present in the map is not silently
                        // overwritten.
                        Document.Document.bookmarkedSecRefList.Add(secRef, provEl);
                    }
                }
            }
            return uke;
        }
        #endregion

        #region WordBookmarkedSections

        internal void IdentifyWordBookmarkElements(TagList aTagList, ref bool bInitialValue)
        {

            //As we are going to modify our initial value while the tag list process, we store
            //it into a temporary value
            bool bInitialValueTemp = bInitialValue;

            //Creating a location for use variable
            Location loc = new Location(LocationType.biud);

            //Temp variables to store Tags position
            int iBeginSentence = 0;

            int iEndSentence = 0;

            int iStartWordPosition = -1;
            int iEndWordPosition = -1;

            string bkmRefId = string.Empty;

            //In case the provision has BIUD we use it position as the initial value
            if (bInitialValue)
            {
                iBeginSentence = m_parserData.Provision.Location.Start.OffsetSentence;
                iStartWordPosition = m_parserData.Provision.Location.Start.OffsetWord;
            }

            //Process each one of start and end tag
            foreach (Tag tTag in aTagList)
            {
                bInitialValueTemp = tTag.OpenTag;

                if (bInitialValueTemp)
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iBeginSentence, out iStartWordPosition);
                    // The id from the latest open tag is used for every following close and for a
                    // trailing unclosed span.
                    bkmRefId = tTag.Parameter.ToString();
                }
                else
                {
                    m_paragraphHandler.GetSentenceAndWord(tTag, out iEndSentence, out iEndWordPosition);

                    if (iEndWordPosition == -1 && iEndSentence > 0)
                    {
                        iEndSentence--;
                        iEndWordPosition = m_paragraphHandler.LastWordInSentence(ref iEndSentence);
                    }

                    // An error close tag creates a bookmark-error element instead of a bookmark,
                    // even when its character position is 0.
                    if (tTag.CharacterPosition > 0 && tTag.Type != TagType.BOOKMARK_ERROR)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateWordBookmarkEl(ref loc, bkmRefId);
                    }

                    if (tTag.Type == TagType.BOOKMARK_ERROR)
                    {
                        m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                        CreateBookmarkErrorEl(ref loc);
                    }
                }
            }

            if (bInitialValueTemp)
            {
                iEndSentence = m_parserData.Provision.Location.End.OffsetSentence;
                iEndWordPosition = m_parserData.Provision.Location.End.OffsetWord;
                m_parserData.Provision.InitLocation(ref loc, iBeginSentence, iStartWordPosition, iEndSentence, iEndWordPosition);
                CreateWordBookmarkEl(ref loc, bkmRefId);
            }

            //This is the we usse to continue IdentifyBIUD in other provision in case this tagList do not cotain closed-
            //Tag due some problem in the provision
            bInitialValue = bInitialValueTemp;
        }

        #region BookmarkError
        private MainElement CreateBookmarkErrorEl(ref Location loc)
        {
            MainElement uke = null;

            bool bUkeRegionExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.bookmarkerror, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            if (!bUkeRegionExistInList)
            {
                var provEl = new MainElement(uke);
                m_parserData.Provision.bookmarkErrorList.Add(provEl);
            }
            return uke;
        }
        #endregion
        private MainElement CreateWordBookmarkEl(ref Location loc, string bkmRefId)
        {
            MainElement uke = null;

            bool bUkeRegionExistInList = false;

            if (uke == null)
            {
                uke = new MainElement(m_parserData.Provision, LocationType.word_bookmark, loc.Start.OffsetSentence, loc.Start.OffsetWord,
                                    loc.End.OffsetSentence, loc.End.OffsetWord);

                bUkeRegionExistInList = false;
            }
            else
            {
                bUkeRegionExistInList = true;
            }

            if (!bUkeRegionExistInList)
            {
                var provEl = new MainElement(uke);
                provEl.WordbookmarkRefId = bkmRefId;
                m_parserData.Provision.WordBookmarkList.Add(provEl);
            }
            return uke;
        }
        #endregion
    }
}
