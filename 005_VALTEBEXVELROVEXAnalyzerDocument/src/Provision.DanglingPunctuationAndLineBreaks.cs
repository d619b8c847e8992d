using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Shared;
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// SourceElement that offers additional methods and properties tailored specifically to provisions or paragraphs.
    /// </summary>
    public partial class Provision
        : StorageSourceElement
    {
        /// <summary>
        /// Characters that may not appear in a sequence.
        /// </summary>
        private static readonly char[] _seqInvalidChars = new char[] { '*', '=', '-' };

        /// <summary>
        /// ThreadStatic gives each thread its own value, and the initializer runs only on the first
        /// thread. Other threads start with the default null or false.
        /// </summary>
        [ThreadStatic]
        private static Element PrevSignatureStartProv = null;

        /// <summary>
        /// Unlike the fields around it, this one is not ThreadStatic, so all threads share it.
        /// </summary>
        private static int signaturePage = -1;

        [ThreadStatic]
        private static bool insertBkmsForDates = false;

        [ThreadStatic]
        private static bool insertBkmsForCurrency = false;

        [ThreadStatic]
        private static bool insertBkmsForCoverPage = false;

        #region Methods

        /// <summary>
        /// Return the provision which contains the number for this or ancestor provisions
        /// </summary>
        /// <param name="unnumberedAsEmpty">flag as to whether to strictly return the provision which contains the number for
        ///                                                  this or ancestor provisions, or return 'this' in case the number is not found</param>
        public Provision GetProvisionToFormat(bool unnumberedAsEmpty)
        {
            // A provision nested below provision level inside a definition section takes its
            // number from its parent, so it never formats itself.
            if (IsInDefinitionSection && GetLevelsDown() > GetLevel(SourceElementType.PROVISION)
                 && ((Provision)Parent).IsInDefinitionSection)
            {
                // With unnumberedAsEmpty the nested definition yields null rather than walking up,
                // because the parent's number is not this provision's own.
                return unnumberedAsEmpty ? null : ((Provision)Parent).GetProvisionToFormat(false);
            }
            if (unnumberedAsEmpty)
            {
                return HasNumeration == NumerationType.None ? null : this;
            }
            if (IsNumbered || (SubInstrumentType == SubInstrumentType.INTRODUCTION))
            {
                return this;
            }
            // A continuation paragraph has no number of its own and formats with the provision it
            // continues. The recursion keeps the caller's flag, which is always false at this
            // point.
            Provision derivativeRoot = (Provision)GetContinuationRoot();
            if (derivativeRoot != null && this != derivativeRoot)
            {
                return derivativeRoot.GetProvisionToFormat(unnumberedAsEmpty);
            }
            // At the top provision level there is no numbered ancestor to fall back to, so an
            // unnumbered provision formats itself.
            if (GetLevelsDown() == GetLevel(SourceElementType.PROVISION))
            {
                return this;
            }
            StorageSourceElement provision = (StorageSourceElement)Parent;
            // The walk stops with null at the first ancestor that is not a provision, such as a
            // sub-instrument.
            return (provision == null || provision.SourceElementType != SourceElementType.PROVISION) ? null : ((Provision)provision).GetProvisionToFormat(false);
        }

        /// <summary>
        /// check for dangling punctuations(), [], "" if not paired undo it from error flaglist
        /// </summary>
        private void UndoDanglingError()
        {
            SubInstrument subInstrument = (SubInstrument)GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInstrument != null && subInstrument.ProvisionList != null)
            {
                ProvisionList provisionList = subInstrument.ProvisionList;
                int allProvPos = provisionList.IndexOf(this);
                if (-1 == allProvPos)
                {
                    return;
                }
                CheckDanglingList(DanglingPunctuation.PAREN, provisionList, allProvPos);
                CheckDanglingList(DanglingPunctuation.BRACKET, provisionList, allProvPos);
                CheckDanglingList(DanglingPunctuation.QUOTES, provisionList, allProvPos);
            }
        }

        /// <summary>
        /// removes the dangling punctuation pairs from the error flaglist
        /// </summary>
        /// <param name="provisionList">TRF_provision list for this sub-instrument</param>
        /// <param name="allProvPos">this instance provision position in the whole sub-instrument 
        ///                                  which may include embedded provisions too</param>
        private void CheckDanglingList(DanglingPunctuation danglingPunctuation, ProvisionList provisionList, int allProvPos)
        {
            ElementList thisDangingList;
            string compare1;
            string compare2;
            ErrorType errorType1;
            ErrorType errorType2;
            bool found = false;
            Location dPLoc = new Location();
            string dPtext = string.Empty;
            Element dPunc = null;
            switch (danglingPunctuation)
            {
                case DanglingPunctuation.PAREN:
                    thisDangingList = m_danglingParens;
                    compare1 = "(";
                    compare2 = ")";
                    errorType1 = ErrorType.DANGLING_OPEN_PAREN;
                    errorType2 = ErrorType.DANGLING_CLOSE_PAREN;

                    break;
                case DanglingPunctuation.BRACKET:
                    thisDangingList = m_danglingBrackets;
                    compare1 = "[";
                    compare2 = "]";
                    errorType1 = ErrorType.DANGLING_OPEN_BRACKET;
                    errorType2 = ErrorType.DANGLING_CLOSE_BRACKET;
                    break;
                case DanglingPunctuation.QUOTES:
                    thisDangingList = m_danglingQuotes;
                    compare1 = compare2 = "\"";
                    errorType1 = ErrorType.DANGLING_QUOTES;
                    errorType2 = ErrorType.DANGLING_QUOTES;
                    break;
                default:
                    return;
            }
            // First, check whether the last dangling punctuation of this kind
            // in this provision opens a pair
            if (!thisDangingList.IsEmpty)
            {
                // Only the last dangling mark of this kind in this provision can open a pair that
                // closes in a later provision. Earlier marks would be closed inside this provision
                // first.
                dPunc = thisDangingList.Tail;  // Will return the last thisDangingList element
                dPtext = dPunc.GetElementText();
                // Parentheses are matched by location in RemoveFlags rather than by text, so any
                // trailing parenthesis starts a search.
                if (DanglingPunctuation.PAREN == danglingPunctuation)
                {// in the case of parenthesis we need to check each seperately
                    found = true;
                }
                else
                {
                    // For quotes both strings are the same, so any trailing quote counts as an
                    // opener.
                    found = (compare1 == dPtext);
                }
                dPLoc.CopyFrom(dPunc.Location);
            }
            // If found search the following siblings for the match
            if (!found)
            {
                return;
            }
            // count starts at 1 for this provision, so at most m_spanProvisions - 1 following
            // provisions are searched.
            int count = 1;
            int provPosition = 0;
            provPosition = allProvPos;
            while ((provPosition >= 0)
                && (provPosition < provisionList.Count)
                && (count < m_spanProvisions))
            {
                count++;
                // The index is advanced before it is read, so the first provision examined is the
                // one after this one.
                provisionList.MoveToNext(ref provPosition);
                Provision thisProvision = provisionList.ElementAt(provPosition);
                if (thisProvision != null)
                {
                    ElementList listDanglingCheck = new ElementList();
                    switch (danglingPunctuation)
                    {
                        case DanglingPunctuation.PAREN:
                            listDanglingCheck = thisProvision.DanglingParens;
                            break;
                        case DanglingPunctuation.BRACKET:
                            listDanglingCheck = thisProvision.DanglingBrackets;
                            break;
                        case DanglingPunctuation.QUOTES:
                            listDanglingCheck = thisProvision.DanglingQuotes;
                            break;
                    }
                    // Sorting puts the earliest mark in Head, which is the one that would close a
                    // pair opened in an earlier provision.
                    listDanglingCheck.SortByLocation();
                    if (!listDanglingCheck.IsEmpty)
                    {
                        //we want to remove the flag in this last provison and not the first one
                        dPunc = listDanglingCheck.Head;
                        if (DanglingPunctuation.PAREN == danglingPunctuation)
                        {
                            // for parentheses, we are doing a pairing and removal of flags together if found else leaving the flag as is.
                            if (thisProvision.RemoveFlags(dPLoc, dPunc.Location, errorType1, errorType2))
                            {
                                // The flags are removed only when both ends were found. Otherwise
                                // the search goes on into the next provision.
                                listDanglingCheck.Remove(dPunc);
                                break;
                            }
                        }
                        else
                        {// for brackets and quotes the condition is different as we need to check the first dPLoc against
                            // other provision's tail as well
                            dPtext = dPunc.GetElementText();
                            // A closing mark at the head ends the search whether or not
                            // RemoveFlags found both flags.
                            if (compare2 == dPtext)
                            {
                                // A matching end was found for the start of the pair,
                                // so the flags are removed either way
                                thisProvision.RemoveFlags(dPLoc, dPunc.Location, errorType1, errorType2);
                                break;
                            }
                            // Stop when this provision opens a new pair
                            dPunc = listDanglingCheck.Tail;  // Will return the last thisDangingList element
                            dPtext = dPunc.GetElementText();
                            // A later opener of the same kind starts its own pair, so the earlier
                            // opener is left flagged.
                            if (compare1 == dPtext)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function removes the flag of the first error type at the first location and the flag
        /// of the second error type at the second location, and returns whether both were found.
        /// </summary>
        private bool RemoveFlags(Location firstElementLocation, Location secondElementLocation, ErrorType firstType, ErrorType secondType)
        {
            // Each flag is claimed at most once. The search stops as soon as both ends are found.
            bool firstTypeFound = false;
            bool secondTypeFound = false;

            FlagList flagList = DocumentRoot.Document.ErrorFlags;
            FlagList flagsToRemove = new FlagList();
            foreach (Flag flag in flagList)
            {
                if (firstTypeFound == true && secondTypeFound == true)
                {
                    break;
                }
                ElementList flagElementList = flag.ErrorList;
                // When both types are the same, as for quotes, a flag of that type goes to this
                // branch until the first end is found. Only after that can one match the second
                // location.
                if (flag.ErrorType == firstType && !firstTypeFound)//first flag of the pair
                {
                    if (flagElementList != null
                        && flagElementList.ContainsLocationWithin(firstElementLocation))
                    {
                        flagsToRemove.Add(flag);
                        firstTypeFound = true;
                    }
                }
                else if (flag.ErrorType == secondType
                    && !secondTypeFound
                    && flagElementList.ContainsLocationWithin(secondElementLocation))
                {
                    flagsToRemove.Add(flag);
                    secondTypeFound = true;
                }
            }
            // Removal waits until after the loop because the list cannot be changed while it is
            // being enumerated. The flags are removed only when both ends were found.
            if (firstTypeFound && secondTypeFound)
            {
                flagList.Remove(flagsToRemove);
            }
            // True only when both ends of the pair were found.
            return (firstTypeFound && secondTypeFound);
        }

        /// <summary>
        /// Fixes Cases like NC Session law 2005-314 Page 211
        /// </summary>
        private void RemoveFlagOfType(ErrorType flagErrorType)
        {
            FlagList flagList = DocumentRoot.Document.ErrorFlags;
            FlagList flagsToRemove = new FlagList();
            ElementList danglingList;

            switch (flagErrorType)
            {
                case ErrorType.DANGLING_CLOSE_PAREN:
                    danglingList = DanglingParens;
                    break;
                case ErrorType.DANGLING_CLOSE_BRACKET:
                    danglingList = DanglingBrackets;
                    break;
                default:
                    return;
            }

            // Only close parentheses and brackets are handled here. Any other type returns without
            // a change.
            if (danglingList.IsEmpty)
            {
                return;
            }

            Element punctuation = danglingList.Tail;  // Will return the last thisDangingList element

            // The flag is cleared only when the last dangling mark ends exactly at the end of this
            // provision.
            if ((null == punctuation) || (punctuation.Location.End != Location.End))
            {
                return;
            }
            foreach (Flag flag in flagList)
            {
                if (flag.ErrorType == flagErrorType)
                {
                    ElementList flagElementList = flag.ErrorList;
                    if (flagElementList.ContainsLocationWithin(punctuation.Location))
                    {
                        flagsToRemove.Add(flag);
                        // Only the first flag that covers the mark is removed.
                        break;
                    }
                }
            }
            flagList.Remove(flagsToRemove);
        }

        /// <summary>
        /// Method to identify if a provision can be safely subbed forwards for the purpose
        /// of resolving dangling punctuation.  Derterminations are made by checking length
        /// and distance.
        /// </summary>
        /// <param name="thisProvList">ProvsionList</param>
        private bool IsAtDistanceFromBottom(ProvisionList thisProvList)
        {
            // The count starts at this provision and runs to the end of the list. Embedded and
            // empty provisions are skipped.
            int allProvPos = thisProvList.IndexOf(this);
            int distFromBottom = 0;
            for (int i = allProvPos; i < (int)thisProvList.Count; i++)
            {
                Provision prov = thisProvList[i];
                if (!prov.IsEmbedded && prov.GetWordCount() != 0)
                {
                    // One provision of more than 25 content-bearing words is enough to rule this
                    // provision out.
                    if (prov.GetContentBearingWordCount() > 25)
                    {
                        return false;
                    }
                    distFromBottom++;
                    // More than m_maxDistfromBottom countable provisions from here to the end of
                    // the list is too far from the bottom.
                    if (distFromBottom > m_maxDistfromBottom)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool IsInDefinitionsInstrument()
        {
            // A provision with the main numeration is never treated as part of a definitions
            // instrument.
            if (IsMainNumeration)
            {
                return false;
            }
            bool result = false;
            Instrument inst = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
            if (inst != null
                && inst.Title != null
                && inst.Title.Provision.JargonList.ContainsJargonTypeWithinLocation(inst.Title.Location, JargonTypes.DEF_INSTRM))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// This is not efficient but usually only called once per instance
        /// </summary>
        public string GetInstrumentTitle()
        {
            // Returns an empty string when there is no instrument ancestor or the instrument has
            // no title.
            string title = string.Empty;
            Instrument inst = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
            if (inst != null && inst.Title != null)
            {
                title = inst.Title.GetElementText();
            }
            return title;
        }

        /// <summary>
        /// Example for the first form: a cardinal 5, a cents expression, then "25/100" before the
        /// income tax. cardinalNum becomes 5 + 25/100 = 5.25. The second form, "no /100", returns
        /// true but leaves cardinalNum as it is.
        /// </summary>
        private bool HasCentsExpression(SectionNumberText sectionNumberText,
                                                        MainElement parenElement,
                                                        ref decimal cardinalNum)
        {
            // starts with a cardinal immediately followed
            // by a reference to '(nickle,dime,or quarter)'
            // and then a single slash, '/', followed by '(income) tax'
            Jargon centExpr = JargonList.FindJargonTypeFrom(JargonTypes.CENTS_EXPR,
                                                            sectionNumberText.Location.End,
                                                            1);
            if (centExpr == null)
            {
                return false;
            }
            Jargon incomeTax = JargonList.FindJargonTypeBefore(JargonTypes.INCOME_TAX,
                                                               parenElement.Location.Start,
                                                               1);
            if (incomeTax == null)
            {
                return false;
            }
            Location expressionLocation = new Location(centExpr.Location.End,
                                                       incomeTax.Location.Start);

            // First try to detect a fraction over a cardinal '100'
            SectionNumberText expression = (SectionNumberText)SectionNumbers.FindExactLocation(expressionLocation,
                                                                                               out int tempIndex);
            // Both parts must be Arabic cardinals, split by a right slash, with 100 as the
            // denominator.
            if (expression != null
                && expression.PartCount == 2
                && expression.FirstPart.Punctuation == SectionNumberPunctuation.RightSlash
                && expression.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                && expression.LastPart.Punctuation == SectionNumberPunctuation.NONE
                && expression.LastPart.Order == 100
                && expression.LastPart.Style == SectionNumberStyle.ArabicCardinal)
            {
                // The cast to decimal keeps the fraction. With int division, 25/100 would be 0.
                cardinalNum += ((decimal)expression.FirstPart.Order / expression.LastPart.Order);
                return true;
            }

            // Otherwise locate a bare 'no' followed by a slashed
            // cardinal '100' right before the income tax
            Jargon no = JargonList.FindJargonTypeFrom(JargonTypes.NO,
                                                      centExpr.Location.End,
                                                      1);
            // The jargon must be the word "no" itself, compared without regard to case.
            if (no == null || no.GetElementText().ToLower() != "no")
            {
                return false;
            }
            SectionNumberText cardinal = (SectionNumberText)SectionNumbers.FindElementOfTypeBeforeInSameSentence(LocationType.NUMBER,
                                                                                                                 incomeTax.Location.Start);
            // The "/100" must end right at the income tax, and "no" must end right where it
            // starts, so nothing can stand between them.
            if (null != cardinal
                && cardinal.PartCount <= 1
                && cardinal.FirstPart.Punctuation == SectionNumberPunctuation.LeftSlash
                && cardinal.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                && cardinal.FirstPart.Order == 100
                && cardinal.Location.End.OffsetWord == incomeTax.Location.Start.OffsetWord)
            {
                return (no.Location.End.OffsetWord == cardinal.Location.Start.OffsetWord);
            }
            return false;
        }

        private void MergeCardinalNumbers()
        {
            // With zero or one number there is nothing to merge.
            if (SectionNumbers.Count <= 1)
            {
                return;
            }
            SectionNumberTextList deletedCardinals = new SectionNumberTextList();
            SectionNumberText prevCardinal = SectionNumbers.Head;
            for (int i = 1; i <= SectionNumbers.UpperBound; i++)
            {
                SectionNumberText curCardinal = SectionNumbers[i];
                // The current location start must be immediately following the prevLocation end
                if (prevCardinal.IsUnpunctuatedCardinal()
                    && curCardinal.IsUnpunctuatedCardinal()
                    && curCardinal.Location.Start.OffsetSentence == prevCardinal.Location.End.OffsetSentence
                    && curCardinal.Location.Start.OffsetWord == (prevCardinal.Location.End.OffsetWord + 1))
                {
                    // Two adjacent plain cardinals merge when a cents expression follows the first
                    // one or a comma lies between them.
                    bool merge = JargonList.FindJargonTypeFrom(JargonTypes.CENTS_EXPR,
                                                              prevCardinal.Location.End,
                                                              1) != null;
                    if (!merge)
                    {
                        // Does a comma immediately separate the two
                        if (Sentences[prevCardinal.Location.Start.OffsetSentence].OriginalWordCodes[curCardinal.Location.Start.OffsetWord]
                            == JargonConstants.CommaCode)
                        {
                            merge = true;
                        }
                    }
                    if (merge)
                    {
                        // concatenate the number elements and throw away the embedded one
                        prevCardinal.Merge(curCardinal, 1);
                        prevCardinal.Location.End = curCardinal.Location.End;
                        deletedCardinals.Add(curCardinal);
                    }
                    else
                    {
                        prevCardinal = curCardinal;
                    }
                }
                else
                {
                    prevCardinal = curCardinal;
                }
            }
            // Merged elements are removed after the loop so the indexes stay valid while it runs.
            SectionNumbers.Remove(deletedCardinals);
        }

        /// <summary>
        /// Loops through Sentences and linebreaks to associate a line of text with the provision
        /// </summary>
        public void CheckforLineBreak()
        {
            bool foundLineBreaks = false;
            // -1 marks the start of the provision, so the first line begins before word 0.
            int wordOffset = -1;
            int sentenceOffset = 0;

            for (int currSentence = 0; currSentence < Sentences.Count; currSentence++)
            {
                // Don't make the array reference too long
                UIntArray lineBreaksInSentence = Sentences[currSentence].LineBreaks;
                if (lineBreaksInSentence.Count != 0)
                {
                    foreach (UInt32 lineBreakLocation in lineBreaksInSentence)
                    {
                        Location lineBreakLoc = new Location(LocationType.UNKNOWN_ELEMENT);
                        InitLocation(ref lineBreakLoc, sentenceOffset, wordOffset, currSentence, (int)lineBreakLocation);
                        MainElement ele = new MainElement();
                        ele.Location = lineBreakLoc;
                        ele.Provision = this;
                        ele.Attributes.Caps = ele.GetCaps(); // caps are computed by here in tokenizer for merging years etc.
                        // Advance the previous location in case this
                        // line continues into a word in the next sentence
                        wordOffset = (int)lineBreakLocation;
                        sentenceOffset = currSentence;
                        Lines.Add(ele);
                        if (!foundLineBreaks)
                        {
                            foundLineBreaks = true;
                        }
                    }
                }
            }
            // Text after the last break forms a final line only when it runs past that break
            // before the provision ends.
            if (foundLineBreaks)
            {
                if ((sentenceOffset < Location.End.OffsetSentence)
                    || (sentenceOffset == Location.End.OffsetSentence
                        && wordOffset < Location.End.OffsetWord))
                {
                    // Provide the final line
                    Location lineBreakLoc = new Location(LocationType.UNKNOWN_ELEMENT);
                    InitLocation(ref lineBreakLoc, sentenceOffset, wordOffset, Location.End.OffsetSentence, Location.End.OffsetWord);
                    MainElement ele = new MainElement();
                    ele.Location = lineBreakLoc;
                    ele.Provision = this;
                    ele.Attributes.Caps = ele.GetCaps(); // caps are computed by here in tokenizer for merging years etc.
                    Lines.Add(ele);
                }
            }
            // A single line that spans the whole provision adds nothing, so Lines is left empty
            // for an unbroken provision.
            if (Lines.Count == 1
                && Lines.Head.Location == Location)
            {
                Lines.Clear();
            }
        }

        /// <summary>
        /// Checks whether the lines hold a special instrument title: a line with special instrument jargon
        /// shorter than specialInstrmTitleLength, every other line in upper or initial caps and shorter
        /// than the maximum title length.
        /// </summary>
        public bool IsMultiLineSpecialInstrumentTitle(int specialInstrmTitleLength)
        {
            if (!IsContainingLineBreak)
            {
                return false;
            }
            // Find a special instrument line, then check all other lines
            // for upper or initial caps and the maximum title word count
            bool foundSpecial = false;
            // Lines other than the special one must each stay under this word limit and be in
            // upper or initial caps.
            int maxWordTitle = Configuration.Configuration.Instance.TitleIdentification_MaxTitleContentWords;
            foreach (MainElement thisLine in Lines)
            {
                int contentBearingWords = thisLine.GetContentBearingWordCount();
                ElementCapsType lineCaps = thisLine.Attributes.Caps;
                if (JargonList.ContainsAnyJargonWithinLocation(thisLine.Location, JargonType.SpecialCaseInstrumentJargon)
                    && contentBearingWords < specialInstrmTitleLength)
                {
                    foundSpecial = true;
                }
                else if (!(lineCaps == ElementCapsType.Upper || lineCaps == ElementCapsType.InitialCaps) || contentBearingWords >= maxWordTitle)
                {
                    return false;
                }
            }
            // False when no special line was found, even if every line looks like a title.
            return foundSpecial;
        }

        internal int LinesWithFewCharacters()
        {
            int wordOffset = -1;
            int sentenceOffset = 0;
            int countOfLinesWithLink = 0;
            var configInstance = Configuration.Configuration.Instance;
            int tocNumberOfCharacters = configInstance.TOCIdentification_TOCLongProv;

            for (int currSentence = 0; currSentence < Sentences.Count; currSentence++)
            {
                // Don't make the array reference too long
                if (Sentences[currSentence].LineBreaks.Count > 0)
                {
                    UIntArray lineBreaksInSentence = Sentences[currSentence].LineBreaks;
                    if (lineBreaksInSentence.Count != 0)
                    {
                        foreach (UInt32 lineBreakLocation in lineBreaksInSentence)
                        {
                            Location lineBreakLoc = new Location(LocationType.UNKNOWN_ELEMENT);
                            InitLocation(ref lineBreakLoc, sentenceOffset, wordOffset, currSentence, (int)lineBreakLocation);
                            // Advance the previous location in case this
                            // line continues into a word in the next sentence
                            wordOffset = (int)lineBreakLocation;
                            sentenceOffset = currSentence;
                            // Lines of at most TOCIdentification_TOCLongProv characters are
                            // counted.
                            if (lineBreakLoc.CharsCount <= tocNumberOfCharacters)
                            {
                                countOfLinesWithLink++;
                            }
                        }
                        // The stretch from the last break to the end of the provision is measured
                        // after each sentence that holds breaks.
                        Location lineBreakLoc1 = new Location(LocationType.UNKNOWN_ELEMENT);
                        InitLocation(ref lineBreakLoc1, sentenceOffset, wordOffset, Location.End.OffsetSentence, Location.End.OffsetWord);
                        if (lineBreakLoc1.CharsCount <= tocNumberOfCharacters)
                        {
                            countOfLinesWithLink++;
                        }
                    }
                }
            }
            return countOfLinesWithLink;
        }

        /// <summary>
        /// Checks whether any line holds drafting jargon with fewer content bearing words than draftWords.
        /// </summary>
        public bool IsMultiLineDraft(int draftWords)
        {
            // Without line breaks, Lines is empty and there is nothing to test.
            if (!IsContainingLineBreak)
            {
                return false;
            }

            foreach (MainElement thisLine in Lines)
            {
                int contentBearingWords = thisLine.GetContentBearingWordCount();
                // A single short line holding drafting jargon is enough.
                if (JargonList.ContainsJargonTypeWithinLocation(thisLine.Location, JargonTypes.DRAFT) && contentBearingWords < draftWords)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
