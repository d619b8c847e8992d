/*
 * Finds candidate section numbers in the current provision's text and decides which one begins the
 * provision itself and which ones begin embedded provisions. IdentifyNumeration drives the work.
 * It walks each sentence, pulls candidates from the plain text through GetNextNumber, drops the
 * ones that jargon checks mark as currency, names, times, abbreviations and the like, and appends
 * the rest to the provision's SectionNumbers. It then flags avoided numbers, collects section
 * references and splits multi-part numbers. Next it tests the first number with IsMainNumeration
 * and hands the remaining ones to InitEmbeddedProv, which creates child provisions. All state
 * lives in the shared IParserDataProvider, and ParagraphHandler must be assigned before embedded
 * provisions are created because InitEmbeddedProv calls into it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Rules;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Every method reads m_parserData.Provision as it stands at the time of the call, so the
    /// provider must already point at the paragraph being analysed.
    /// </summary>
    public class NumerationFinder
    {
        /// <summary>
        /// Four distinct sentinel values at the top of the int range. CanStartEmbeddedProv compares
        /// the result of Location.GetWordDistance against LOC_IN_SENTENCE_AFTER and then narrows
        /// that case to a number at the very start of the next sentence.
        /// </summary>
        public const int LOC_IN_SENTENCE_AFTER  = Int32.MaxValue - 0;
        public const int LOC_IN_PARA_AFTER      = Int32.MaxValue - 1;
        public const int LOC_IN_SENTENCE_BEFORE = Int32.MaxValue - 2;
        public const int LOC_IN_PARA_BEFORE     = Int32.MaxValue - 3;

        /// <summary>
        /// The shared parser state: the current provision, its plain text, the jargon, parens and
        /// bracket lists, mode flags and thresholds, and the output lists for provisions and
        /// critical items.
        /// </summary>
        private IParserDataProvider m_parserData = null;
        /// <summary>
        /// Stays null until the caller assigns it through the property; InitEmbeddedProv depends on
        /// it.
        /// </summary>
        private ParagraphHandler m_paragraphHandler = null;

        /// <summary>
        /// Read once in the constructor, so a change to stage logging made later is not seen by
        /// this instance. The log blocks below test it so that formatting is skipped when the stage
        /// is off.
        /// </summary>
        private bool m_isStageLogged;

        public NumerationFinder(IParserDataProvider parser)
        {
            m_parserData = parser;
            m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.identifyNumeration);
        }

        /// <summary>
        /// Must be set before IdentifyNumeration reaches an embedded number that does not open the
        /// paragraph. InitEmbeddedProv calls LastWordInSentence on it every time, and calls
        /// GetConjunPunctuation whenever the number has a word before it.
        /// </summary>
        public ParagraphHandler ParagraphHandler
        {
            get { return m_paragraphHandler; }
            set { m_paragraphHandler = value; }
        }

        /// <summary>
        /// Works in phases over m_parserData.Provision: collect candidates sentence by sentence,
        /// stop for header and sub-document provisions, mark avoided numbers and section
        /// references, split multi-part numbers, then choose the main numeration and the embedded
        /// ones. Results go into the provision (SectionNumbers, NodeText, HasNumeration,
        /// EmbeddedLevel) and into m_parserData (LastMainProvNumber, ProvisionList, CriticalItems).
        /// </summary>
        public void IdentifyNumeration()
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, ">>> identifyNumeration, para text:");
                Logger.Logger.LogStage(LogStage.identifyNumeration, m_parserData.Provision.GetElementText());
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "--- end para text ---");
            }

            // A centered paragraph with neither centered-heading nor start-sentence jargon is
            // treated as having no numeration and the method returns at once. The cast to
            // Document.Jargon can throw; any exception here only skips this early exit, and
            // scanning goes on.
            try
            {
                if (!m_parserData.Provision.JargonList.Any(x => ((Document.Jargon)x).HasType(JargonTypes.centeredHeading) || ((Document.Jargon)x).HasType(JargonTypes.startSentence)) && m_parserData.Justification == ElementJustification.CENTER)
                    return;
            }catch(Exception)
            { }
            // lSecNum is the provision's own SectionNumbers list, so every Add, Insert and
            // RemoveAt below changes the provision directly.
            SectionNumberTextList lSecNum = m_parserData.Provision.SectionNumbers;
            JargonList lJargon = m_parserData.Provision.JargonList;
            // In a table, a cell after the first that has no content-bearing words yields no
            // candidates, because the sentence loop breaks on its first pass. The later phases
            // still run over whatever the list already holds.
            bool identifyNumer = true;
            if(m_parserData.Provision.IsTableProvision && m_parserData.Provision.CellNumber > 1 && m_parserData.Provision.GetContentBearingWordCount() == 0)
                identifyNumer = false;
            // Here nWord indexes sentences and nSentence holds their count. iWord, used below, is
            // the word index inside the current sentence.
            for (int nSentence = m_parserData.Provision.Sentences.Count, nWord = 0; nWord < nSentence; nWord++)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "start sentence {0}", nWord);
                }

                Sentence iSentence = m_parserData.Provision.Sentences.ElementAt(nWord);
                int nCount = iSentence.WordCount;

                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  word count: {0}", nCount);
                }

                // if its the case, then exit
                if (!identifyNumer)
                    break;

                // sWholeText is the sentence text with one NUL character appended. This gives the
                // character scans in GetNextNumber a final character that is neither a digit, a
                // letter nor whitespace.
                GetSentenceText(nWord, out string text);
                string sWholeText = text + (char)0;

                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  text: \"{0}\"", text);
                }

                // The loop header has no increment. iWord moves only through GetNextNumber's ref
                // parameter, the jargon skips and IsNumberTime, so a plain continue relies on
                // GetNextNumber having left iWord on the first word after the number.
                for (int iWord = 0; iWord < nCount; )
                {
                    char prevChar = '\0';

                    // getting the preceding char so that in the case of something like (i) then one can detect
                    // where the number begins. Since this when a sentence starts the method would not know where
                    int totalTextCount = GetCharCount(nWord, 0, iWord);
                    // For iWord 0 the span is empty, because GetCharCount(n, 0, 0) is 0, and
                    // prevChar stays NUL. Otherwise prevChar is the last character before the text
                    // handed to GetNextNumber, which needs it to judge a leading closing-paren
                    // form.
                    if (totalTextCount > 0)
                    {
                        prevChar = sWholeText[totalTextCount - 1];
                    }
                    NumberType numberType = NumberType.not_number;
                    // Only the text from the current word onward is passed. GetNextNumber returns
                    // null once the sentence holds no further candidate, which ends the word loop
                    // and moves on to the next sentence.
                    SectionNumberText iNumber = GetNextNumber(nWord, ref iWord, iSentence, sWholeText.Substring(totalTextCount), prevChar, ref numberType);
                    if (iNumber == null)
                        break;

                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  potential number: {0} type: {1}", iNumber.GetText(), numberType.ToString());
                    }

                    // Each of the following jargon checks looks at the number's start offset. On a
                    // match it skips the jargon's words as well, so a number inside a wide word,
                    // an excusal phrase, a currency, or a singular or plural plan word never
                    // reaches the section list.
                    Document.Jargon pJargon = lJargon.FindJargonTypeAt(JargonTypes.wideWordWithNoDot, nWord, iNumber.Location.Start.OffsetWord);
                    if (pJargon != null)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore wide word");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.numerExcusalJargon, nWord, iNumber.Location.Start.OffsetWord);
                    if (pJargon != null)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore numer_excusal_jargon");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.currencyWord, nWord, iNumber.Location.Start.OffsetWord);
                    if (pJargon != null)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore currency word");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.planWord, nWord, iNumber.Location.Start.OffsetWord);
                    if (pJargon != null)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore plan word");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.planWordPlural, nWord, iNumber.Location.Start.OffsetWord);
                    if (pJargon != null)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore plan word");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    // Attachment jargon is looked up one word further back and only suppresses a
                    // single uppercase letter. Numerals or lowercase letters after that jargon go
                    // on to the other checks.
                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.attachmentJargon, nWord, iNumber.Location.Start.OffsetWord - 1);
                    if (pJargon != null && iNumber != null && iNumber.FirstPart != null && iNumber.FirstPart.Style == SectionNumberStyle.SingleAlpha && iNumber.FirstPart.Case == StrCase.Upper)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore plan word");
                        }

                        iWord += pJargon.GetWordCount();
                        continue;
                    }

                    // Start-sentence jargon just before the number causes a skip only when a
                    // numbersAfterCenterJargon precedes it. iWord then jumps by the word counts of
                    // both jargons.
                    pJargon = lJargon.FindJargonTypeAt(JargonTypes.startSentence, nWord, iNumber.Location.Start.OffsetWord - 1);
                    if (pJargon != null)
                    {
                        Document.Jargon topCenterHelper = lJargon.FindJargonTypeBefore(JargonTypes.numbersAfterCenterJargon, pJargon.Location.Start);
                        if (topCenterHelper != null)
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore plan word");
                            }

                            iWord += pJargon.GetWordCount() + topCenterHelper.GetWordCount();
                            continue;
                        }
                    }

                    // shouldSkipJargon is set when the end-sentence jargon right before the number
                    // opens the paragraph and the number ends it. It then keeps an unpunctuated
                    // letter that would otherwise be dropped and marks it as an attachment label,
                    // which also exempts it from splitting later.
                    bool shouldSkipJargon = false;
                    var scheduleLineLegend = lJargon.FindJargonTypeBefore(JargonTypes.endSentence, iNumber.Location.Start, 1);
                    if (scheduleLineLegend != null)
                    {
                        if (scheduleLineLegend.Location.IsAtStartOfParagraph && iNumber.IsAtEndOfParagraph)
                        {
                            shouldSkipJargon = true;
                        }
                    }
                    //ignoring numbers with single number part and has alphanumeric style and without pun
                    if (1 == iNumber.PartCount)
                    {
                        // Single-part filter. An unpunctuated letter or double letter is dropped
                        // unless shouldSkipJargon holds or IsNoteAlpha accepts it. An unpunctuated
                        // Roman numeral that opens a paragraph outside a table is dropped as well.
                        SectionNumberStyle theStyle = iNumber.FirstPart.Style;
                        switch (theStyle)
                        {
                            case SectionNumberStyle.SingleAlpha:
                            case SectionNumberStyle.DoubleAlpha:
                                if(iNumber.FirstPart.Punctuation == SectionNumberPunctuation.Nonpunctuated && iNumber.Punctuation == SectionNumberPunctuation.Nonpunctuated)
                                {
                                    if (!shouldSkipJargon && !IsNoteAlpha(iNumber))
                                    {
                                        if (m_isStageLogged)
                                        {
                                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore single-part unpunctuated alpha/double-alpha ");
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // Reached only when shouldSkipJargon or IsNoteAlpha held,
                                        // so a letter accepted as a Note label keeps
                                        // IsAttachmentLabel false.
                                        iNumber.IsAttachmentLabel = shouldSkipJargon;
                                    }
                                }
                                break;
                            case SectionNumberStyle.RomanNumerals:
                                if (!m_parserData.Provision.IsTableProvision && iNumber.FirstPart.Punctuation == SectionNumberPunctuation.Nonpunctuated && iNumber.Punctuation == SectionNumberPunctuation.Nonpunctuated && iNumber.Location.IsAtStartOfParagraph)
                                {
                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore single-part unpunctuated roman ");
                                    }
                                    continue;
                                }
                                break;

                        }
                    }

                    // The next three tests only drop the number: a numeral restating a spelled-out
                    // count, the same with one word between them, or a number belonging to a
                    // company name. Only the final else branch can accept a number.
                    if (IsNumberDefinition(iNumber))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore spelled out number like: two (2)");
                        }
                    }
                    else if (IsNumberDefinitionAtOneWordDist(iNumber))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore spelled out number like: two Business (2) days ");
                        }
                    }
                    else if (IsNumberedCompany(iNumber))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore company number");
                        }
                    }
                    else
                    {
                        // IsNumberTime may move iWord back to the end of a time jargon, so the
                        // words after it are scanned again.
                        if (IsNumberTime(iNumber, ref iWord))
                        {
                            continue;
                        }

                        // A number whose location exactly matches a table-of-contents jargon with
                        // white spaces is dropped.
                        if (m_parserData.Provision.JargonList.ContainsJargonTypeWithExactLocation(iNumber.Location, JargonTypes.tocJargonWithWhiteSpaces))
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore toc jargon with white spaces");
                            }
                            continue;
                        }

                        //ignored alpha.alpha. s. l. L.L. etc.
                        if (iNumber.PartCount >= 2)
                        {
                            // allPartsDotted holds only when every part is a single-letter style
                            // ending in a dot. Two dotted letters are dropped, while 'A.1'
                            // survives because its second part is numeric.
                            bool allPartsDotted = true;
                            for(int index = 0; index < iNumber.PartCount; index++)
                            {
                                SectionNumberTextPart numberPart = iNumber.GetPart(index);
                                if(!IsSingleAlphaStyle(numberPart.Style) || SectionNumberPunctuation.Dotted!= numberPart.Punctuation)
                                {
                                    allPartsDotted = false;
                                    break;
                                }
                            }

                            if(allPartsDotted)
                            {
                                if (m_isStageLogged)
                                {
                                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore alpha.alpha. like: P.O.");
                                }
                                continue;
                            }
                        }

                        // A three-part number that starts with a single letter, ends in the same
                        // style and has a lone lowercase 'x' in the middle is read as a dimension
                        // and dropped.
                        if (iNumber.PartCount == 3 && iNumber.FirstPart.Style == SectionNumberStyle.SingleAlpha)
                        {
                            bool allPartsRoman = false;
                            SectionNumberTextPart firstPart = iNumber.FirstPart;
                            SectionNumberTextPart secondPart = firstPart.Next;
                            SectionNumberTextPart lastPart = iNumber.LastPart;
                            if (firstPart.Style == lastPart.Style && secondPart.Text.Length == 1 && secondPart.Text.First() == 'x')
                            {
                                allPartsRoman = true;
                            }

                            if (allPartsRoman)
                            {
                                if (m_isStageLogged)
                                {
                                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore Alpha alpha Alpha. like: (L x B)");
                                }
                                continue;
                            }
                        }

                        // Ignore alpha-alpha like P-NCS
                        if (2 == iNumber.PartCount)
                        {
                            // Two alpha-style parts (letters or Roman numerals) joined by a
                            // hyphen, slash, backslash or quote are dropped. The joiner may be
                            // recorded as the first part's trailing punctuation or as the second
                            // part's prefix, and the other part must then be unpunctuated.
                            bool allPartsAlpha = false;
                            SectionNumberTextPart firstPart = iNumber.GetPart(0);
                            SectionNumberTextPart secondPart = iNumber.GetPart(1);

                            if(IsAlphaStyle(firstPart.Style) && IsAlphaStyle(secondPart.Style))
                            {
                                if (secondPart.Punctuation == SectionNumberPunctuation.Nonpunctuated)
                                {
                                    switch (firstPart.Punctuation)
                                    {
                                        case SectionNumberPunctuation.HyphenPunctuated:
                                        case SectionNumberPunctuation.SlashPunctuated:
                                        case SectionNumberPunctuation.BackslashPunctuated:
                                        case SectionNumberPunctuation.DoubleQuotePunctuated:
                                        case SectionNumberPunctuation.SingleQuotePunctuated:
                                            allPartsAlpha = true;
                                            break;
                                    }
                                }

                                if (firstPart.Punctuation == SectionNumberPunctuation.Nonpunctuated)
                                {
                                    switch (secondPart.Punctuation)
                                    {
                                        case SectionNumberPunctuation.HyphenPrefixed:
                                        case SectionNumberPunctuation.SlashPrefixed:
                                        case SectionNumberPunctuation.BackslashPrefixed:
                                        case SectionNumberPunctuation.DoubleQuotePrefixed:
                                        case SectionNumberPunctuation.SingleQuotePrefixed:
                                            allPartsAlpha = true;
                                            break;
                                    }

                                }
                            }

                            if (allPartsAlpha)
                            {
                                if (m_isStageLogged)
                                {
                                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore alpha[-/\\'\"]alpha. like: P-NCS");
                                }
                                iNumber = null;
                                continue;
                            }
                        }

                        // ignore alpha that is followed by first_name_jargon or last_name_jargon
                        if (1 == iNumber.PartCount)
                        {
                            SectionNumberStyle theStyle = iNumber.FirstPart.Style;
                            if (SectionNumberStyle.SingleAlpha == theStyle ||
                                SectionNumberStyle.DoubleAlpha == theStyle ||
                                SectionNumberStyle.RomanNumerals == theStyle ||
                                SectionNumberStyle.AlphaNoComparator == theStyle ||
                                SectionNumberStyle.AlphaUpperCase == theStyle ||
                                SectionNumberStyle.AlphaLowerCase == theStyle)
                            {
                                bool isFollowedByFirstOrLastName = false;
                                for (int nDist = 1; nDist <= m_parserData.EntityExcusalJargonWords && !isFollowedByFirstOrLastName; ++nDist)
                                {
                                    Document.Jargon dist = lJargon.FindAtWordDistance(iNumber, nDist);
                                    if (dist != null)
                                    {
                                        isFollowedByFirstOrLastName |= dist.HasType(JargonTypes.firstNameJargon);
                                        isFollowedByFirstOrLastName |= dist.HasType(JargonTypes.lastNameJargon);
                                    }
                                }

                                if (isFollowedByFirstOrLastName)
                                {

                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore alpha followed by first_name_jargon/last_name_jargon: ");
                                    }
                                    iNumber = null;
                                    continue;
                                }

                            }
                        }
                        
                        // A three-part all-numeric number of the form N.N:N right after
                        // start-sentence jargon loses its last part, and iWord is then set from
                        // the number's start offset. Exceptions in this block are swallowed and
                        // the number goes on to acceptance.
                        if (3 == iNumber.PartCount)
                        {
                            try
                            {
                                if (m_parserData.Provision.JargonList.FindJargonTypeBefore(JargonTypes.startSentence, iNumber.Location.Start, 1) != null)
                                {
                                    SectionNumberTextPart firstPart = iNumber.GetPart(0);
                                    SectionNumberTextPart secondPart = iNumber.GetPart(1);
                                    SectionNumberTextPart thirdpart = iNumber.GetPart(2);
                                    if (firstPart.Style == SectionNumberStyle.OnlyValue &&
                                        secondPart.Style == SectionNumberStyle.OnlyValue &&
                                        thirdpart.Style == SectionNumberStyle.OnlyValue &&
                                        firstPart.Punctuation == SectionNumberPunctuation.Dotted &&
                                        secondPart.Punctuation == SectionNumberPunctuation.ColonPunctuated)
                                    {
                                        iNumber.RemoveSuffix(1);
                                        //Need to skip the above numbers as separate section text
                                        iWord = iNumber.Location.Start.OffsetWord + 4;
                                    }
                                }
                            }
                            catch { }
                        }

                        // for Section 11522. a. b. c...
                        if (2 == iNumber.PartCount)
                        {
                            // Drops a two-part number that opens the paragraph, has 'a' or 'A' as
                            // its first part, ends unpunctuated and has plural entity jargon at
                            // its end. Exceptions simply let the number through.
                            try
                            {
                                if (iNumber.IsAtStartOfParagraph() && StringUtil.IsCharacterIgnoreCase(iNumber.FirstPart.Text, 'a') && iNumber.LastPart.Punctuation == SectionNumberPunctuation.Nonpunctuated)
                                {
                                    if (m_parserData.Provision.JargonList.ContainsJargonTypeAt(JargonTypes.entityPlural, iNumber.Location.End))
                                    {
                                        continue;
                                    }
                                }
                            }
                            catch { }
                        }

                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    number accepted");
                        }
                        // Accepted. The number is bound to the current provision, which the
                        // embedded phase later reads through iNumber.Provision, and is appended,
                        // so lSecNum keeps scan order.
                        iNumber.Provision = m_parserData.Provision;
                        lSecNum.Add(iNumber);
                    }
                }
            }
            // Header and sub-document provisions keep their collected numbers but get no main or
            // embedded numeration.
            ProvisionType pType = m_parserData.Provision.ProvisionType;
            switch(pType)
            {
                case ProvisionType.HeaderProvision:
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore header provision");
                    }
                    return;
                case ProvisionType.SubDocumentProvision:
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore sub-document provision");
                    }
                    return;
            }

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "find embedded provisions ...");
            }

            // nEmbeddedLevel hands out levels 1, 2, 3 and so on in the order numbers are accepted
            // in the embedded loop.
            int nEmbeddedLevel = 1;
            // avoidNumbers starts with one zero per collected number and goes to AvoidNumeration
            // only after lSecNum is complete. A positive entry later disallows a number, and
            // IsMainNumeration removes entries from lSecNum and avoidNumbers at the same index.
            UIntArray avoidNumbers = new UIntArray();
            for (int i = 0; i < lSecNum.Count; ++i)
            {
                avoidNumbers.Add(0);
            } // for

            // Do not that next statement before the SectionNumbers has been entirely set.
            if(avoidNumbers.Count > 0)
                m_parserData.AvoidNumeration(ref avoidNumbers);

            SectionNumberTextList refSectionNumbers = new SectionNumberTextList();
            // refSectionNumbers receives the numbers that the reference finder classes as
            // references. Such numbers are not split and cannot become main or embedded
            // numeration. The returned count only bounds the logging loop.
            SectionReferenceFinder refFinder = new SectionReferenceFinder(m_parserData.Provision);

            int nRefNumCount = refFinder.FindRefNumbers(ref refSectionNumbers);

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  section ref numbers: ");

                for (int k = 0; k < nRefNumCount; k++)
                {
                    SectionNumberText sec_text = refSectionNumbers[k];
                    if (k == 0)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "{0}", sec_text.GetText());
                    }
                    else
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, ", {0}", sec_text.GetText());
                    }
                }
            }

            bool split;
            int i_split, avoid_skip;
            // Repeats whole passes until one makes no split. A splittable number stays in place
            // cut down to its first part, and a copy without that first part is inserted right
            // after it. The while loop reaches that copy next, so a three-part number that keeps
            // qualifying ends up as three single-part numbers.
            do
            {
                i_split = 0;
                avoid_skip = 0;
                split = false;
                while (i_split < lSecNum.Count)
                {
                    int n_i_split = i_split;
                    SectionNumberText iNumber = lSecNum[i_split];
                    // The below condition checks for the number not a member of reference number & 
                    //               number is not attached label text
                    if (-1 == refSectionNumbers.IndexOf(iNumber) && false == iNumber.IsAttachmentLabel && iNumber.PartCount > 1)
                    {
                        //Here the .3(i) will be splitted and remove the prefix from new split text
                        //(i)
                        // .3 
                        if (SectionNumberPunctuation.ParensPunctuated == iNumber.GetPart(0).Punctuation ||
                            SectionNumberPunctuation.Hyphen == iNumber.GetPart(0).Punctuation ||
                            iNumber.CanBeSplitted())
                        {
                            split = true;
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "split {0} into two separate numbers", iNumber.GetText());
                            }

                            SectionNumberText newNumber = new SectionNumberText(iNumber);
                            newNumber.RemovePrefix(1);
                            // Removing the prefix can leave the copy with an empty span, or with
                            // fewer words than parts. In that case its start moves back one word.
                            if (newNumber.Location.Start >= newNumber.Location.End ||
                                newNumber.GetWordCount() < newNumber.PartCount)
                            {
                                newNumber.Location.Start.OffsetWord -= 1;
                            }
                            iNumber.RemoveSuffix(iNumber.PartCount - 1);
                            // If cutting the number down to its first part left an empty span, its
                            // end moves forward one word so that it still covers a word.
                            if (iNumber.Location.Start >= iNumber.Location.End)
                            {
                                iNumber.Location.End.OffsetWord += 1;
                            }
                            lSecNum.Insert(n_i_split + 1, newNumber);
                            // A zero avoid entry is inserted for the new number, so avoidNumbers
                            // grows along with lSecNum.
                            avoidNumbers.InsertAt(avoid_skip + 1, 0);
                            ++avoid_skip;
                        }
                    }
                    ++i_split;
                    ++avoid_skip;
                }
            } while (split);

            // search for main numeration
            int nSentence_mn = 0, nWord_mn = 0;
            // nWord_mn becomes the word offset at which a main number may start. It is the end of
            // an opening start- or end-sentence jargon, -1 for the paragraph start, or 0 when the
            // first word is a bracket. Location starts store the word before a span (InitLocation
            // gets iWord - 1), so a number directly after that point has Start.OffsetWord equal to
            // nWord_mn.
            Document.Jargon jargonItem = GetFirstPossibleMainNumerationWord(m_parserData.Provision, ref nSentence_mn, ref nWord_mn);
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "check for main numeration");
            }

            if (!lSecNum.IsEmpty)
            {
                SectionNumberText lastNumber = lSecNum[0];
                int nSentence = lastNumber.Location.Start.OffsetSentence;
                int nWord = lastNumber.Location.Start.OffsetWord;

                // Only the first collected number is tried, and only if it begins in sentence 0 at
                // exactly that offset. For example, with no leading jargon nWord_mn is -1, and a
                // number opening the paragraph qualifies.
                if (nSentence == 0 && nWord == nWord_mn)
                {
                    bool isSecRef = false;
                    // bRemoveIfFake is true here. A fake number is removed from lSecNum and
                    // avoidNumbers, and lastNumber comes back null together with false.
                    bool isMainNum = IsMainNumeration(ref lastNumber, true, ref lSecNum, refSectionNumbers, lJargon, ref avoidNumbers, 0, ref isSecRef, m_parserData.NumIter);
                    if (isMainNum)
                    {
                        // Start-sentence jargon at distance zero overlaps the number. If another
                        // number follows one word later, that number is tested; if it qualifies,
                        // it replaces lastNumber and the jargon becomes the section jargon.
                        Document.Jargon iJar = lJargon.FindAtWordDistance(lastNumber, 0);
                        if (iJar != null && iJar.HasType(JargonTypes.startSentence))
                        {
                            SectionNumberText nextNumber = (SectionNumberText)(lSecNum).FindAtWordDistance(lastNumber, 1);
                            if (nextNumber != null)
                            {
                                //Check pior to zero word starts sentence and next word is section number....then give higher priority to section number
                                if (m_isStageLogged)
                                {
                                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    number is section_jargon, see if following number is main numeration");
                                }
                                bool IsNextNumberIsMainNumeration = IsMainNumeration(ref nextNumber, true, ref lSecNum, refSectionNumbers, lJargon, ref avoidNumbers, 1, ref isSecRef, m_parserData.NumIter);
                                if (IsNextNumberIsMainNumeration)
                                {
                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    following number is main numeration");
                                    }
                                    jargonItem = iJar;
                                    lastNumber = nextNumber;
                                }
                                else
                                {
                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    following number is not main numeration");
                                    }
                                    // When the following number is a section reference, neither
                                    // number becomes the main numeration.
                                    if (isSecRef)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    but following number is a section ref, so number is not main numeration");
                                        isMainNum = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no following number, a jargon that starts together with the
                                // number and lies inside it is cut off. The number's location is
                                // trimmed past the jargon, its text is reset from that location,
                                // and the rest is tested again without removal.
                                Location nFalseLocation = iJar.Location;
                                Location iNumeral = lastNumber.Location;


                                if (nFalseLocation.ContainedIn(iNumeral) && nFalseLocation.Start == iNumeral.Start && nFalseLocation != iNumeral)
                                {

                                    //Check prior to zero word starts sentence and next word is not a section number....then split sectionnumber with startsentence as prefix only

                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    prefix is section_jargon, see if suffix is main numeration");
                                    }

                                    // savedText keeps the untrimmed text, so it can be put back if
                                    // the trimmed number fails the test and is not a reference.
                                    string savedText = lastNumber.GetElementText();
                                    iNumeral.TrimOverlap(nFalseLocation);
                                    
                                    string falseLiteralElementText = lastNumber.GetElementText();
                                    lastNumber.SetText(falseLiteralElementText);

                                    bool IsMainNumCheckForPriorSentenceJargon = IsMainNumeration(ref lastNumber, false, ref lSecNum, refSectionNumbers, lJargon, ref avoidNumbers, 1, ref isSecRef, m_parserData.NumIter);
                                    if (IsMainNumCheckForPriorSentenceJargon)
                                    {
                                        if (m_isStageLogged)
                                        {
                                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    suffix is main numeration");
                                        }
                                    }
                                    else
                                    {
                                        if (m_isStageLogged)
                                        {
                                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    suffix is not main numeration");
                                        }
                                        if (isSecRef)
                                        {
                                            if (m_isStageLogged)
                                            {
                                                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    but suffix is a section ref, so number is not main numeration");
                                            }
                                            isMainNum = false;
                                        }
                                        else
                                        {
                                            // The trimmed number failed but is not a reference, so
                                            // the saved text is restored. isMainNum is still true
                                            // from the first test, so the number becomes the main
                                            // numeration without section jargon.
                                            lastNumber.SetText(savedText);
                                            jargonItem = null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (isMainNum)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    new main provision: {0}",
                                        lastNumber.GetText());
                            if (jargonItem != null)
                            {
                                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    with section jargon: {0}",
                                            jargonItem.GetElementText());
                            }
                        }

                        // Makes the current provision statutory-numbered, with lastNumber as its
                        // node text. StartsProv keeps the embedded loop from reusing this number,
                        // and LastMainProvNumber is later read by CanStartEmbeddedProv.
                        m_parserData.Provision.NodeText = lastNumber;
                        m_parserData.Provision.HasNumeration = NumerationType.STATUTORY;
                        m_parserData.Provision.HasLeadingJargon = m_parserData.HasLeadingJargon;
                        if (jargonItem != null)
                        {
                            string sectionJargonText = jargonItem.GetElementText();
                            m_parserData.Provision.SectionJargonText = sectionJargonText;
                            m_parserData.Provision.HasSectionJargon = true;
                        }
                        lastNumber.StartsProv = true;
                        m_parserData.LastMainProvNumber = lastNumber;


                        // Critical run numbers are recorded only in
                        // ExtractProvisionsFromDranExportToXmlFileMode.
                        if (m_parserData.Mode == AnalyzerMode.ExtractProvisionsFromDranExportToXmlFileMode)
                        {
                            WriteCriticalItem(lastNumber);
                        }
                    }
                }
            }

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "check for embedded numeration");
            }

            // Each number runs through a chain of rejections in a fixed order, and the first
            // failing test skips it. A survivor that opens the paragraph becomes the provision's
            // own node text, the others start child provisions, and each survivor gets the next
            // EmbeddedLevel.
            for (int n = 0, allNums = 0; n < lSecNum.Count; n++, allNums++)
            {
                SectionNumberText iNumber = lSecNum[n];

                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  considerig {0}",
                                                    iNumber.GetText());
                }

                // Numbers flagged in avoidNumbers are rejected before any other test.
                if (DisallowNumberAsNumeration(ref iNumber, m_parserData.NumIter, ref avoidNumbers))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    number disallowed as numeration (2)");
                    }
                    continue;
                }

                if (iNumber.StartsProv)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore main numeration");
                    }
                    continue;
                }

                // Uses the two-argument CanStartEmbeddedProv below, which also accepts some
                // punctuated single-part numbers by their position relative to LastMainProvNumber.
                if (!CanStartEmbeddedProv(iNumber, m_parserData.LastMainProvNumber))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    cannot start an embedded prov");
                    }
                    continue;
                }

                if (-1 != (refSectionNumbers).IndexOf(iNumber))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore section reference");
                    }
                    continue;
                }

                if (IsParenPlural(iNumber))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore plural");
                    }
                    continue;
                }

                // With true, a number whose span is exactly one parenthesised or bracketed
                // expression passes. A number lying inside a wider expression is rejected.
                if (IsContainedInParenExpr(iNumber.Location, true))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore, inside parenthetical expression");
                    }
                    continue;
                }

                if (ContainsMeasuringUnitInParens(iNumber))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore,  numbers with measuring units in parenthesis");
                    }
                    continue;
                }

                if (ContainsFractionInParens(iNumber))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore, fraction inside parenthesis");
                    }
                    continue;
                }

                // Compares the number with the one collected before it. If the previous number
                // cannot start an embedded provision, ends where this one starts and precedes a
                // line break, the pair is treated as a table-of-contents line.
                if(n > 0 && IsPreviousSectionNumNotEmbeddedandHasLineBreak(iNumber, lSecNum[n - 1]))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore, is a Table of Content item");
                    }
                    continue;
                }

                // Embedded provision start
                {
                    // A number that opens the paragraph renumbers the current provision instead of
                    // creating a child. iNumber.Provision is still the current provision here, so
                    // the EmbeddedLevel assignment below applies to it.
                    if (iNumber.Location.IsAtStartOfParagraph)
                    {
                        m_parserData.Provision.NodeText = iNumber;
                        m_parserData.Provision.HasNumeration = NumerationType.STATUTORY;
                        m_parserData.Provision.HasLeadingJargon = m_parserData.HasLeadingJargon;
                        iNumber.StartsProv = true;
                    }
                    else
                    {
                        // The jargon directly before the number is stored on the number as
                        // PrecedingJargon.
                        Document.Jargon prevJargon = m_parserData.Provision.JargonList.FindAtWordDistance(iNumber, -1);
                        if (prevJargon != null)
                        {
                            iNumber.PrecedingJargon = prevJargon;
                        }

                        try
                        {
                            // When that jargon is section jargon and some collected number ends
                            // where it starts, start-rem-sentences jargon within two words before
                            // that number means the current number gets no provision and no level.
                            // Exceptions fall through to InitEmbeddedProv.
                            if (null != prevJargon && prevJargon.HasType(JargonTypes.sectionJargon))
                            {
                                int myIndex = lSecNum.FindIndex(s => s.Location.End.OffsetWord == prevJargon.Location.Start.OffsetWord);
                                if (myIndex >= 0)
                                {
                                    SectionNumberText matchingSecNumText = lSecNum[myIndex];
                                    Document.Jargon prevJargonStartRemSentences = m_parserData.Provision.JargonList.FindJargonTypeBefore(JargonTypes.startRemSentences, matchingSecNumText.Location.Start, 2);
                                    if (prevJargonStartRemSentences != null)
                                        continue;
                                }
                            }
                        }
                        catch { }
                        // Creates the child provision and points iNumber.Provision at it, so the
                        // level set below is stored on the child.
                        InitEmbeddedProv(ref iNumber);
                    }

                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    new embedded provision, level {0}", nEmbeddedLevel);

                        if (iNumber.PrecedingJargon != null)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "      preceded by jargon \"{0}\"", iNumber.PrecedingJargon.GetElementText());
                        }
                    }

                    // Levels count up from 1 across all survivors of this call, whether a survivor
                    // renumbers the current provision or creates a child.
                    iNumber.Provision.EmbeddedLevel = nEmbeddedLevel;
                    nEmbeddedLevel++;

                }
            }

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "<<< identifyNumeration");
            }
        }

        /// <summary>
        /// Recognises a numeral that restates a spelled-out count with one word between them.
        /// Singlecap and then doubleCap jargon are searched over the span InitLocation builds from
        /// nWord - 2 to nWord - 1, which is one word further back than in IsNumberDefinition. Only
        /// the presence of the jargon counts, not its value.
        /// </summary>
        private bool IsNumberDefinitionAtOneWordDist(SectionNumberText aNumber)
        {
            // check for Number definition with one word distance, eg. two Business(2) days

            Document.Jargon aJargon = null;
            try
            {
                // Only numbers for which CanStartEmbeddedProv holds (the same test that gives
                // GetNextNumber's paren_number) and whose first part is numeric are considered.
                if (!aNumber.CanStartEmbeddedProv())
                {
                    return false;
                }

                if (aNumber.FirstPart.Style != SectionNumberStyle.OnlyValue &&
                    aNumber.FirstPart.Style != SectionNumberStyle.Number)
                {
                    return false;
                }

                int nSentence = aNumber.Location.Start.OffsetSentence;
                int nWord = aNumber.Location.Start.OffsetWord;

                // Offset -1 means the number starts its sentence, so there are no earlier words to
                // search.
                if (nWord == -1)
                {
                    return false;
                }

                Location jargonLoc = new Location(LocationType.noLocation);
                m_parserData.Provision.InitLocation(ref jargonLoc, nSentence, nWord - 2, nSentence, nWord - 1);
                int wordOccurance = 0;
                // The below code will return the Single Cap object
                JargonTypes jargonTypes = JargonTypes.singleCap;
                aJargon = m_parserData.Provision.JargonList.FindJargonTypeWithoutLocation(jargonLoc, jargonTypes, out wordOccurance);
                if (aJargon == null)
                {
                    // "Business" is a doubleCap so search for singleCap & doubleCap at 1 word distance
                    jargonTypes = JargonTypes.doubleCap;
                    aJargon = m_parserData.Provision.JargonList.FindJargonTypeWithoutLocation(jargonLoc, jargonTypes, out wordOccurance);
                }
            }
            catch
            {
            }
            // Any exception is swallowed, and the result is then whatever jargon had been found so
            // far.
            return aJargon != null;
        }

        private bool ContainsMeasuringUnitInParens(SectionNumberText aNum)
        {
            // True only for a one-part, parenthesised measuring-unit number whose text contains
            // "bps". Other units in parentheses stay eligible for embedded numeration.
            if (aNum.Punctuation == SectionNumberPunctuation.ParensPunctuated && aNum.TextPart.Style == SectionNumberStyle.MeasuringUnit && aNum.PartCount == 1 &&
                    aNum.TextPart.Text.Contains("bps"))
                return true;
            return false;
        }

        private bool ContainsFractionInParens(SectionNumberText aNum)
        {
            // True for a parenthesised number of more than one part whose TextPart is
            // slash-punctuated, such as '(1/2)'.
            if (aNum.Punctuation == SectionNumberPunctuation.ParensPunctuated && aNum.PartCount > 1 && aNum.TextPart.Punctuation == SectionNumberPunctuation.SlashPunctuated)
                return true;
            return false;
        }

        private bool IsPreviousSectionNumNotEmbeddedandHasLineBreak(SectionNumberText secNum, SectionNumberText prevSecNum)
        {
            // Both numbers must be in the same sentence and touch: the current number's start
            // offset equals the previous number's end offset, and the previous one is followed by
            // a line break.
            if (!CanStartEmbeddedProv(prevSecNum, m_parserData.LastMainProvNumber) && secNum.Location.Start.OffsetWord == prevSecNum.Location.End.OffsetWord &&
                secNum.Location.Start.OffsetSentence == prevSecNum.Location.End.OffsetSentence && prevSecNum.BeforeLineBreak)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the sentence's text from PlainText. GetCharacterPosition gives the positions
        /// before the first word (index -1) and at the last word. Each is shifted by the skipped
        /// characters counted up to that word before the substring is taken.
        /// </summary>
        public void GetSentenceText(int nSentence, out string sText)
        {
            Sentence iSentence = m_parserData.Provision.Sentences.ElementAt(nSentence);
            int nLastWord = iSentence.WordCount - 1;
            int nStartPos = m_parserData.Provision.GetCharacterPosition(iSentence, -1);
            int nEndPos = m_parserData.Provision.GetCharacterPosition(iSentence, nLastWord);

            nStartPos += m_parserData.SkippedPos.SkippedCharacterCount(nSentence, -1);
            nEndPos += m_parserData.SkippedPos.SkippedCharacterCount(nSentence, nLastWord);

            sText = m_parserData.PlainText.ToString(nStartPos, (nEndPos - nStartPos));
        }

        /// <summary>
        /// Takes GetCharacterPosition at nFirstWord - 1 and at nLastWord - 1, corrects each by
        /// SkippedCharacterCount and returns the difference. With nFirstWord 0 the first position
        /// is the one GetSentenceText starts from, so the result is an index into that text, and
        /// equal word arguments give 0.
        /// </summary>
        public int GetCharCount(int nSentence, int nFirstWord, int nLastWord)
        {
            // keep in mind, last word is the last word to include, 
            // not the next word to exclude

            Sentence iSentence = m_parserData.Provision.Sentences.ElementAt(nSentence);
            int nFirst = m_parserData.Provision.GetCharacterPosition(iSentence, nFirstWord - 1);
            int nLast = m_parserData.Provision.GetCharacterPosition(iSentence, nLastWord - 1);

            nFirst += m_parserData.SkippedPos.SkippedCharacterCount(nSentence, nFirstWord - 1);
            return nLast
                        + m_parserData.SkippedPos.SkippedCharacterCount(nSentence, nLastWord - 1)
                        - nFirst;
        }

        /// <summary>
        /// Scans forward from iWord for the first word at which the rest of the text parses as a
        /// SectionNumberText, skipping multi-word high-magnitude numbers and malformed digit groups
        /// on the way. On success it fills the number's location, trailing-character, paragraph-end
        /// and line-break flags, sets eNumber and leaves iWord on the first word after the number.
        /// Otherwise it returns null with eNumber set to not_number.
        /// </summary>
        public SectionNumberText GetNextNumber(int iSentence, ref int iWord, Sentence sentence, string sWholeText, char iPrevChar, ref NumberType eNumber)
        {
            string sNum = sWholeText;
            int nLiteralText = -1;
            int nWordCount = 0;
            SectionNumberText newNum = null;
            int nLastWord = sentence.WordCount - 1;

            eNumber = NumberType.not_number;

            // Handle embedded line break
            UIntArray rUInts;
            // WORD_LIMIT caps both the words ParseNumber may join and the run of whitespace
            // tolerated between two digit groups.
            const int WORD_LIMIT = 2;
            int iStart = iWord;
            for (; iWord <= nLastWord && null == newNum; iWord++)
            {
                // sWholeText starts at word iStart, so the offset of word iWord inside it is the
                // character count from iStart to iWord.
                sNum = sWholeText.Substring(GetCharCount(iSentence, iStart, iWord));

                // takes care of high magnitude potential numbers
                uint result = 0;
                int wordCt = 0;
                string tempStr = sNum;
                // A parse that spans more than one word marks a high-magnitude number covering
                // words iWord to iWord + wordCt - 1. It is stored once in HighMagnitudeUnits when
                // its text is an integer with optional invariant thousands separators: '12,500'
                // parses, '12 500' does not. It is skipped in either case.
                if (SectionNumber.ParseNumber(ref tempStr, out wordCt, WORD_LIMIT, out result) && wordCt > 1)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "ignore high magnitude number: {0}", sNum);
                    }
                   
                    Document.MainElement highMagNum = new Document.MainElement(m_parserData.Provision, LocationType.highMagnitudeNumber, iSentence, iWord - 1, iSentence, iWord + wordCt - 1);
                    if(int.TryParse(highMagNum.GetElementText(), NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out int number))
                    {
                        if (!m_parserData.Provision.HighMagnitudeUnits.ContainsElement(highMagNum))
                            m_parserData.Provision.HighMagnitudeUnits.Add(highMagNum);
                    }
                    // Together with the loop's own increment, the next try starts wordCt words
                    // later.
                    iWord += wordCt - 1;
                    continue;
                }
                else
                {
                    // checks for malformed numbers
                    string tmpStr = sNum;
                    // For text made of optional digits and then whitespace, the whitespace is
                    // counted (stopping once it exceeds WORD_LIMIT). If a second digit group
                    // follows and the character after it is not a letter, WORD_LIMIT words plus
                    // the loop increment are skipped. For example '12 34.' is skipped and '12 34a'
                    // is not.
                    int starting = 0;
                    for (; starting < tmpStr.Length; starting++)
                    {
                        if (!char.IsDigit(tmpStr[starting]))
                            break;
                    }

                    if (starting < tmpStr.Length && char.IsWhiteSpace(tmpStr[starting]))
                    {
                        int whitespaceCt = 0;
                        bool split_by_2_spaces = false;
                        while (char.IsWhiteSpace(tmpStr[starting]))
                        {
                            whitespaceCt++;
                            if (whitespaceCt > WORD_LIMIT)
                                break;
                            starting++;
                        }

                        // show the main numeration
                        if (m_parserData.Mode == AnalyzerMode.TrimNH && sentence.LineBreaks.Contains((uint)iWord))
                        {
                            // In TrimNH mode, when this word index is among the sentence's line
                            // breaks, two spaces are inserted into sNum after its leading digits,
                            // so '12 34' becomes '12   34'. split_by_2_spaces then exempts the
                            // text from the malformed-number skip.
                            int digit_index = 0;
                            for (; digit_index < sNum.Length; digit_index++)
                            {
                                if (!char.IsDigit(sNum[digit_index]))
                                    break;
                            }

                            // split the numeration by two spaces which will allow us to capture the main numeration
                            if (digit_index >= 1 && digit_index < sNum.Length)
                            {
                                sNum = sNum.Insert(digit_index, "  ");
                                split_by_2_spaces = true;
                            }
                        }

                        if (whitespaceCt <= WORD_LIMIT && char.IsDigit(tmpStr[starting]))
                        {
                            for (; char.IsDigit(tmpStr[starting]); starting++) ;
                            if (!split_by_2_spaces)
                            {
                                // takes care of crappy XML from Law Insider
                                if (!char.IsLetter(tmpStr[starting]))
                                {
                                    if (m_isStageLogged)
                                    {
                                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "ignore malformed high magnitude number: {0}", sNum);
                                    }
                                    iWord += WORD_LIMIT;
                                    continue;
                                }
                            }
                        }
                    }
                }

                // The constructor parses from the start of sNum and returns nLiteralText, which is
                // used below as the index in sNum where the characters after the number are
                // inspected.
                SectionNumberText newNumber = new SectionNumberText(ref sNum, ref nLiteralText);
                // An invalid parse is still kept when it is a hyphen-punctuated Roman numeral in a
                // centered paragraph.
                if (newNumber.Valid || excuseIfNumIsCenteredRoman(newNumber))
                {
                    bool show_on_start_error = false;

                    // When the first part's punctuation is ClosingParenPunctuated or
                    // ClosingBracketPunctuated, the character before the candidate must be
                    // whitespace. Otherwise the candidate is rejected and the next word is tried.
                    SectionNumberPunctuation iPunct = newNumber.FirstPart.Punctuation;
                    if (iPunct == SectionNumberPunctuation.ClosingParenPunctuated || iPunct == SectionNumberPunctuation.ClosingBracketPunctuated)
                    {
                        show_on_start_error = true;
                    }

                    int indexOf = sWholeText.IndexOf(sNum, StringComparison.Ordinal);
                    if (show_on_start_error)
                    {
                        if ((indexOf > 0 || iWord > 0)) // if there is not prchar, then consider this a case where a sentence is split at (
                        {
                            // The previous character comes from sWholeText when the candidate is
                            // not at its start, or from iPrevChar, the caller's character before
                            // sWholeText, when it is. A candidate at index 0 with iWord 0 skips
                            // the test.
                            char iPrev = '\0';

                            if (indexOf > 0)
                            {
                                iPrev = sWholeText[indexOf - 1];
                            }

                            // To determine the prior char even it is on onside or another sentence.
                            else if (indexOf == 0)
                            {
                                iPrev = iPrevChar;
                            }

                            // false alarm, because the letter joins on the left with letters or digits
                            if (!char.IsWhiteSpace(iPrev))
                                continue;
                        }
                    }

                    // GetNumWordCount(' ') gives the number's word span. The location is rebuilt
                    // with the boundary convention, from word iWord - 1 to iWord + nWordCount - 1,
                    // and typed PotentialProvisionNumeration.
                    nWordCount = newNumber.GetNumWordCount(' ');
                    Location numberLoc = newNumber.Location;
                    numberLoc.Type = LocationType.PotentialProvisionNumeration;
                    m_parserData.Provision.InitLocation(ref numberLoc, iSentence, iWord - 1, iSentence, iWord + nWordCount - 1);
                    newNumber.Location = numberLoc;

                    // Storing a copy in newNum also ends the for loop, whose condition needs
                    // newNum to be null.
                    newNum = new SectionNumberText(newNumber);
                }
            } // while exist next number

            if (null == newNum)
                return null;

            // Adjust word count where necessary

            while (nLiteralText < sNum.Length)
            {
                // Skips whitespace and underscores after the number, then records whether the next
                // character is uppercase or a hyphen. When nothing follows, IsFollowedByCap is
                // false and IsFollowedByHyphen is not set here.
                char iChar = sNum[nLiteralText];
                if (char.IsWhiteSpace(iChar) || '_' == iChar)
                {
                    nLiteralText++;
                }
                else
                    break;
            }

            if (nLiteralText < sNum.Length)
            {
                newNum.IsFollowedByCap = char.IsUpper(sNum[nLiteralText]);
            }

            else
                newNum.IsFollowedByCap = false;

            if (nLiteralText < sNum.Length)
            {
                if (sNum[nLiteralText].ToString() == "-")
                {
                    newNum.IsFollowedByHyphen = true;
                }
                else
                {
                    newNum.IsFollowedByHyphen = false;
                }
            }

            // IdentifyNumeration reads this flag when it decides whether a lone letter is an
            // attachment label.
            newNum.IsAtEndOfParagraph = (newNum.Location.End == m_parserData.Provision.Location.End);

            // The for loop incremented once more after the number was found. Example: a two-word
            // number found at word 3 leaves iWord at 4, --iWord restores 3, and adding nWordCount
            // gives 5, the first word after the number.
            --iWord;
            // Classification order: paren_number when the number can start an embedded provision;
            // then more than two words as implicit_connected, or its parens variant; then a
            // one-word letter not followed by a letter or digit, such as 'b' or 'b.', as
            // single_alpha; anything else, such as '12' or 'ab', as single_number.
            if (newNum.CanStartEmbeddedProv())
            {
                eNumber = NumberType.paren_number;
            }
            else if (nWordCount > 2)
            {
                if (newNum.HasPartWithParenOrBracket())
                {
                    eNumber = NumberType.implicit_connected_with_parens;
                }
                else
                {
                    eNumber = NumberType.implicit_connected;
                }
            }
            else if ((nWordCount == 1) &&
                     (sNum.Length == 1 || !char.IsLetterOrDigit(sNum[1])) &&
                     (char.IsLetter(sNum[0])))
            {
                eNumber = NumberType.single_alpha;
            }
            else
            {
                eNumber = NumberType.single_number;
            }

            // calculate line break
            iWord += nWordCount;
            // BeforeLineBreak is set when the number's end offset is listed among its sentence's
            // line breaks. IsLoneArticleHeading and the table-of-contents test read it.
            rUInts = m_parserData.Provision.Sentences[newNum.Location.End.OffsetSentence].LineBreaks;
            int misalignment_check = newNum.Location.End.OffsetWord;
            for (int i = 0; i <= rUInts.GetUpperBound(); ++i)
            {
                int nBreak = (int)(rUInts)[i];
                if (misalignment_check == nBreak)
                {
                    newNum.BeforeLineBreak = true;
                    break;
                }
            }



            return newNum;
        }

        private bool excuseIfNumIsCenteredRoman(SectionNumberText num)
        {
            // Lets GetNextNumber keep a parse that is not Valid, and only when all three
            // conditions hold.
            return num.FirstPart.Punctuation == SectionNumberPunctuation.HyphenPunctuated && m_parserData.Justification == ElementJustification.CENTER && num.FirstPart.Style == SectionNumberStyle.RomanNumerals;
        }

        /// <summary>
        /// A jargon can come before the main numeration only if it is start- or end-sentence jargon
        /// in the first sentence that begins at the paragraph start (offset -1), or at offset 0
        /// when the paragraph's first word is a lone '[' or ']'.
        /// </summary>
        public static bool CanStartMainNumeration(Document.Jargon aJargon)
        {
            if (!aJargon.HasType(JargonTypes.startSentence) && !aJargon.HasType(JargonTypes.endSentence))
            {
                return false;
            }

            if (aJargon.Location.Start.OffsetSentence != 0)
            {
                return false;
            }

            int nWord = aJargon.Location.Start.OffsetWord;

            if (-1 == nWord)
            {
                return true;
            }

            if (nWord == 0)
            {
                // found that pattern [12345. 6789] used for blocking text...
                string sWord = aJargon.Provision.GetWordAt(0, LocPointType.StartPoint);

                if (StringUtil.IsCharacter(sWord, '[') || StringUtil.IsCharacter(sWord, ']'))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a child provision for a number inside the paragraph. The number becomes its node
        /// text, its location runs from the number to the last word of the sentence, its parent is
        /// the current provision, and it is appended to ProvisionList with the parent's
        /// ProvisionType. HasLeadingJargon comes from a reverse search for prevent jargon from the
        /// number's position.
        /// </summary>
        public void InitEmbeddedProv(ref SectionNumberText aNumber)
        {
            string sConjPunct = string.Empty;
            char conjChar = (char)'\0';
            int nSentence = aNumber.Location.Start.OffsetSentence;
            int nWord = aNumber.Location.Start.OffsetWord;

            Provision prov = new Provision();
            aNumber.Provision = prov;

            // Init section number
            prov.NodeText = aNumber;
            prov.HasNumeration = NumerationType.STATUTORY;

            // Gets conjunction punctuation before the embedded provison
            if (nWord != -1)
            {
                // Only asked when the number has a word before it. The results fill the two
                // locals.
                this.ParagraphHandler.GetConjunPunctuation(nSentence, nWord, ref sConjPunct, ref conjChar);
            }
            else
            {
                sConjPunct = string.Empty;
                conjChar = '\0';
            }
            
            // Next for embedded provison...
            bool result = m_parserData.FindJargonReverse(JargonTypes.prevent, nSentence, nWord);
            prov.HasLeadingJargon = result;
            // The child's left-margin distance comes from the parser's current DistanceLeftCount,
            // not from the number.
            prov.DistanceLeftMargin = m_parserData.DistanceLeftCount;

            // Init paragraph location
            Location loc = new Location(LocationType.EmbeddedParagraph);
            m_parserData.Provision.InitLocation(ref loc, nSentence, nWord, nSentence, this.ParagraphHandler.LastWordInSentence(ref nSentence));
            prov.SetLocation(loc);

            // Init parent
            prov.ParentProvision = m_parserData.Provision;
            // The child's Provision property refers to the child itself, and its page comes from
            // the parser's current page count.
            prov.Provision = prov;
            prov.PageFromDocStart = m_parserData.PageCount;

            // add to list
            m_parserData.ProvisionList.Add(prov);

            // next, copy prov type from parent provision
            prov.ProvisionType = m_parserData.Provision.ProvisionType;

            // Marks the number as a provision start, as the main-numeration path does.
            aNumber.StartsProv = true;

            // With Configuration.IsAEContractExpressDocument set and included templates listed,
            // the child inherits the parent's non-continuous paragraph number. When template
            // inclusion is on, it is also tagged with the template id being processed.
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument  && Configuration.Configuration.Instance.IncludedTemplateDetailsList.Count > 0)
            {
                prov.ContractExpressNonContinousParaNum = m_parserData.Provision.ContractExpressNonContinousParaNum;
                if (Configuration.Configuration.Instance.IsInlcudeTemplate)
                {
                    prov.isIncludeTemplateProvision = true;
                    prov.IncludedTemplateId = Configuration.Configuration.Instance.IncludedTemplateProcessingId;
                }
            }
        }
        /// <summary>
        /// True for a cardinal or ordinal number whose first part is neither dotted nor
        /// colon-punctuated and whose next word is not ':'. IsMainNumeration refuses such numbers
        /// unless they pass one of the article-heading tests.
        /// </summary>
        private bool CardinalOrOrdinalWithoutPunct(SectionNumberText aNumber)
        {
            if (aNumber.FirstPart.Style == SectionNumberStyle.CardinalNumber ||
                aNumber.FirstPart.Style == SectionNumberStyle.OrdinalNumber)
            {

                if (aNumber.FirstPart.Punctuation != SectionNumberPunctuation.Dotted &&
                    aNumber.FirstPart.Punctuation != SectionNumberPunctuation.ColonPunctuated &&
                    StringUtil.IsNotCharacter(aNumber.GetWordAt(1, LocPointType.EndPoint), ':'))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Accepts a number whose own CanStartEmbeddedProv holds. Otherwise only a punctuated
        /// single-part number that can start a list qualifies, and only relative to a known main
        /// number. It must sit one word after that number, or, at distance LOC_IN_SENTENCE_AFTER,
        /// be first in the sentence right after a dot-ended main number. With no main number the
        /// answer is false.
        /// </summary>
        private bool CanStartEmbeddedProv(SectionNumberText aNum, SectionNumberText aLastMainProvNum)
        {
            // doc: 
            // 1) all starts before main provision rejected by  extractor
            // 2) a provision starts a new embedded provision, if:
            //    a) it is non-punctuated numeral, alphanumeral, alpha, parted, but not dotted
            //    b) it starts a paragraph
            if (aNum.CanStartEmbeddedProv())
            {
                return true;
            }

            // ok, now try other styles with paren on the left...
            if (1 != aNum.PartCount)
            {
                return false;
            }

            // must be punctuated
            if (!aNum.IsPunctuated())
            {
                return false;
            }

            // must be able to start a list
            if (!aNum.CanStartList())
                return false;

            if (aLastMainProvNum == null)
            {
                return false;
            }

            Location aLastMainLoc = aLastMainProvNum.Location;
            Location aNumLoc = aNum.Location;
            int distance = aLastMainLoc.GetWordDistance(aNumLoc);

            // A distance of 1 means the number follows the main number directly.
            if (distance == 1)
            {
                return true;
            }

            if (distance == LOC_IN_SENTENCE_AFTER)
            {
                if (SectionNumberPunctuation.Dotted != aLastMainProvNum.LastPart.Punctuation)
                {
                    return false;
                }

                // The number must be in the very next sentence and, by offset -1, open it.
                if ((aLastMainLoc.End.OffsetSentence + 1) != aNumLoc.Start.OffsetSentence)
                {
                    return false;
                }

                if (-1 != aNumLoc.Start.OffsetWord)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Recognises an article heading on its own line. It must be a single-part number at
        /// paragraph end or before a line break, not first in its sentence, whose preceding word
        /// equals "article" ignoring case.
        /// </summary>
        private bool IsLoneArticleHeading(SectionNumberText aNumber)
        {
            if (!aNumber.IsAtEndOfParagraph && !aNumber.BeforeLineBreak)
            {
                return false;
            }

            if (1 != aNumber.PartCount)
            {
                return false;
            }

            if (aNumber.Location.Start.OffsetWord <= -1)
            {
                return false;
            }

            string sWord = aNumber.GetWordAt(-1, LocPointType.StartPoint);

            if (string.Compare(sWord, "article", true) != 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks the span against every parenthesised and bracketed span, comparing sentence and
        /// word bounds one by one. With bNotExactlySameAsParenExpr true, a span identical to an
        /// expression does not count, so only a number lying strictly inside a wider expression is
        /// reported.
        /// </summary>
        private bool IsContainedInParenExpr(Location aLoc, bool bNotExactlySameAsParenExpr)
        {
            int nLocBeginSentence = aLoc.Start.OffsetSentence;
            int nLocBeginWord = aLoc.Start.OffsetWord;
            int nLocEndSentence = aLoc.Start.OffsetSentence;
            int nLocEndWord = aLoc.End.OffsetWord;

            ParagraphTextList[] rLists = new ParagraphTextList[] { m_parserData.ParensList, m_parserData.BracketsList };

            foreach (ParagraphTextList lList in rLists)
            {
                foreach (ParagraphText aParen in lList)
                {
                    if (aParen != null)
                    {
                        if (nLocBeginSentence >= aParen.BeginSentence && nLocBeginWord >= aParen.BeginWord &&
                            nLocEndSentence <= aParen.EndSentence && nLocEndWord <= aParen.EndWord)
                        {
                            if (!bNotExactlySameAsParenExpr || nLocBeginSentence != aParen.BeginSentence || nLocBeginWord != aParen.BeginWord ||
                                    nLocEndSentence != aParen.EndSentence || nLocEndWord != aParen.EndWord)
                                return true;

                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the provision's first jargon when CanStartMainNumeration accepts it and it is
        /// not itself a section number, with nSentence and nWord set to its end. Otherwise it
        /// returns null with nSentence 0 and nWord -1, or 0 when the first word is a bracket, which
        /// moves the main-numeration slot past it.
        /// </summary>
        private Document.Jargon GetFirstPossibleMainNumerationWord(Document.Provision aProv, ref int nSentence, ref int nWord)
        {
            // calculate first possible main numeration word...
            nSentence = 0;
            nWord = -1;

            Document.Jargon aJargon = null;

            if (!aProv.JargonList.IsEmpty)
            {
                aJargon = aProv.JargonList[0];

                if (CanStartMainNumeration(aJargon))
                {
                    if (!(aProv.SectionNumbers).ContainsElement(aJargon))
                    {
                        nSentence = (aJargon.Location.End).OffsetSentence;
                        nWord = (aJargon.Location.End).OffsetWord;
                        return aJargon;
                    }
                }
            }

            // special checking for [text blocking], which are not parsed currently
            string sWord = aProv.GetWordAt(0, LocPointType.StartPoint);

            if (StringUtil.IsCharacter(sWord, '[') || StringUtil.IsCharacter(sWord, ']'))
            {
                ++nWord;
            }

            return null;
        }

        private bool DisallowNumberAsNumeration(ref SectionNumberText aNumber, NumbersIterator numIter, ref UIntArray aAvoidNumbers)
        {
            // Looks the number's element text up in the iterator's avoid list. The index found
            // addresses aAvoidNumbers, and a positive entry disallows the number. Text not in the
            // list gives index -1 and is allowed.
            int index = numIter.FindAvoidNumberIndex(aNumber.GetElementText());

            bool isDiscard = false;
            if (index >= 0 && aAvoidNumbers[index] > 0)
            {
                isDiscard = true;
            }

            return isDiscard;
        }

        /// <summary>
        /// Runs the main-numeration tests in order and returns at the first failure: section
        /// reference (which also sets bIsSecRef), embedded-style number not at paragraph start,
        /// avoided number, bare cardinal or ordinal that is no heading, percentage, too many parts
        /// with a paren, fake number, schedule line. It may shorten aNumber, and with bRemoveIfFake
        /// it may remove it and set the caller's reference to null.
        /// </summary>
        private bool IsMainNumeration(ref SectionNumberText aNumber, bool bRemoveIfFake, ref SectionNumberTextList aSecNumList, SectionNumberTextList aRefNumArray, JargonList aJargonList, ref UIntArray aAvoidNumbers, int aLevel, ref bool bIsSecRef, NumbersIterator numIter)
        {
            bIsSecRef = false;

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "  consider for main numeration: {0}", aNumber.GetText());
            }

            if (-1 != aRefNumArray.IndexOf(aNumber))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore section reference");
                }
                bIsSecRef = true;
                return false;
            }

            // embedded start before main: (a). Full Act...
            if (aNumber.CanStartEmbeddedProv() & !aNumber.IsAtStartOfParagraph())
            {
                // A number that can start an embedded provision but does not open the paragraph is
                // an embedded start, not the main numeration.
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    starts an embedded prov");
                }
                return false;
            }

            // check avoid numbers list
            if (DisallowNumberAsNumeration(ref aNumber, numIter, ref aAvoidNumbers))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    Number disallowed as numeration (1)");
                }
                return false;
            }

            // ignore cardinal or ordinals (not lone article headings) which is not followed by . or :
            // e.g. 2001.fourth
            if (CardinalOrOrdinalWithoutPunct(aNumber) && (!IsLoneArticleHeading(aNumber) && !IsSingleLineArticleHeading(aNumber)))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    cardinal or ordinal, not followed by . or : and not a lone article heading");
                }
                return false;
            }

            // Hack to eliminate XX% sections
            if (aNumber.IsPercentage)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    is percentage");
                }
                return false;
            }

            if (aNumber.PartCount > 2 && aNumber.HasPartWithParenOrBracket())
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    more than 2 parts and one part has paren or bracket punctuation");
                }

                // When RemoveParenNumberSuffix is on and the last part may go, the number drops
                // that part but keeps its old end point, so it still spans the same words.
                // Otherwise a number of more than two parts with a paren part is refused.
                if (m_parserData.RemoveParenNumberSuffix && aNumber.LastPartMayBeRemoved())
                {
                    Point lastEnd = aNumber.Location.End;
                    aNumber.RemoveSuffix(1);
                    aNumber.Location.End = lastEnd;
                }
                else
                {
                    return false;
                }
            }

            //Remove the ordinals & cardinals if it is last part of the section text
            if (3 == aNumber.PartCount)
            {
                // A three-part number also sheds a trailing ordinal or cardinal part when the
                // number reports that part as removable.
                if (aNumber.LastOrdinalPartMayBeRemoved() || aNumber.LastCardinalPartMayBeRemoved())

                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    remove the last ordinal/cardinal part");
                    }
                    aNumber.RemoveSuffix(1);
                }
            }

            // ignore unpunctuated a. x. b. y over...
            // However, make sure the section number will be discarded from section text list
            bool isFake = false;
            // Only a single-part number whose overall and first-part punctuation values are both
            // zero is tested. Securities, currency or plural entity jargon within
            // EntityExcusalJargonWords words after it makes it fake.
            if (0 == (int)aNumber.Punctuation && 0 == (int)aNumber.FirstPart.Punctuation && 1 >= aNumber.PartCount)
            {
                for (int j = 1; j <= m_parserData.EntityExcusalJargonWords; ++j)
                {
                    Document.Jargon iDist = aJargonList.FindAtWordDistance(aNumber, j);

                    if (iDist != null && (iDist.HasType(JargonTypes.securitiesJargon) ||
                                iDist.HasType(JargonTypes.currencyWord) ||
                                iDist.HasType(JargonTypes.entityPlural)))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    unpunctuated and followed by securities_jargon/currency_build_jargon/entity_jargon");
                        }
                        isFake = true;
                        break;
                    } // if
                } // for
            } // if

            if (isFake)
            {
                // ... and remove it from the list
                if (bRemoveIfFake)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    remove fake section number: {0}", aNumber.GetText());
                    }

                    // Removes the matching entry from the section list, from the avoid flags at
                    // the same index and from the iterator's avoid list, then sets aNumber to null
                    // for the caller.
                    int nSecNum2 = 0;
                    while (nSecNum2 < aSecNumList.Count)
                    {
                        SectionNumberText aNum = aSecNumList[nSecNum2];
                        if (aNum != aNumber)
                        {
                            ++nSecNum2;
                        } // if
                        else
                        {
                            aSecNumList.RemoveAt(nSecNum2);
                            aAvoidNumbers.RemoveAt(nSecNum2);
                            numIter.AvoidNumList.Remove(aNum);
                            aNumber = null;
                            break;
                        }
                    }
                } // if

                return false;
            } // if

            // don't handle section numeraion for schedule line items...
            // ensure we filter out numbers at the start of collapsible list entries
            if (aNumber != null && aNumber.Provision != null)
            {
                // If the number's provision starts with end-sentence jargon and has no more than
                // MinContBearingWords content-bearing words, it is a schedule line item, not main
                // numeration.
                int nSentence = 0;
                int nWord = 0;
                Document.Jargon prvItem = this.GetFirstPossibleMainNumerationWord(aNumber.Provision, ref nSentence, ref nWord);
                if (prvItem != null && prvItem.HasType(JargonTypes.endSentence) && aNumber.Provision.GetContentBearingWordCount() <= m_parserData.MinContBearingWords)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.identifyNumeration, "    ignore schedule line: {0}", aNumber.GetText());
                    }
                    return false;
                }
            } //if

            return true;
        }

        private bool IsSingleLineArticleHeading(SectionNumberText aNumber)
        {
            // True when the number is hyphen-punctuated or followed by a hyphen and its provision
            // contains both singleCap and right jargon anywhere. This lets a cardinal or ordinal
            // heading pass IsMainNumeration.
            if (aNumber.FirstPart.Punctuation == SectionNumberPunctuation.HyphenPunctuated || aNumber.IsFollowedByHyphen)
            {
                if (aNumber.Provision.JargonList.ContainsJargonType(JargonTypes.singleCap) && aNumber.Provision.JargonList.ContainsJargonType(JargonTypes.right))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsSingleAlphaStyle(SectionNumberStyle theStyle)
        {
            // SingleAlpha plus the three letter-case variants. DoubleAlpha and RomanNumerals are
            // left out here; IsAlphaStyle adds them.
            if (SectionNumberStyle.SingleAlpha == theStyle || SectionNumberStyle.AlphaNoComparator == theStyle ||
                SectionNumberStyle.AlphaUpperCase == theStyle || SectionNumberStyle.AlphaLowerCase == theStyle)
            {
                return true;
            }
            return false;
        }
        private bool IsAlphaStyle(SectionNumberStyle theStyle)
        {
            if (SectionNumberStyle.DoubleAlpha == theStyle || SectionNumberStyle.RomanNumerals == theStyle)
            {
                return true;
            }
            return IsSingleAlphaStyle(theStyle);
        }
        /// <summary>
        /// Recognises a numeral that restates the spelled-out count just before it, as in "two
        /// (2)". The span from nWord - 1 to nWord is the single word before the number. It is
        /// searched for singleCap and then doubleCap jargon, and that jargon's info string must
        /// equal the first part's text exactly. Missing or empty info gives false.
        /// </summary>
        private bool IsNumberDefinition(SectionNumberText aNumber)
        {
            if (!aNumber.CanStartEmbeddedProv())
            {
                return false;
            }

            SectionNumberTextPart fPart = aNumber.FirstPart;
            SectionNumberStyle fStyle = fPart.Style;

            if (fStyle != SectionNumberStyle.OnlyValue &&
                fStyle != SectionNumberStyle.Number)
            {
                return false;
            }

            int nSentence = aNumber.Location.Start.OffsetSentence;
            int nWord = aNumber.Location.Start.OffsetWord;

            if (nWord == -1)
            {
                return false;
            }

            Location jargonLoc = new Location(LocationType.noLocation);
            m_parserData.Provision.InitLocation(ref jargonLoc, nSentence, nWord - 1, nSentence, nWord);
            int nOccurrence = 0;

            JargonTypes eSearch = JargonTypes.singleCap;
            Document.Jargon aJargon = m_parserData.Provision.JargonList.FindJargonTypeWithoutLocation(jargonLoc, eSearch, out nOccurrence);

            if (aJargon == null)
            {
                eSearch = JargonTypes.doubleCap;
                aJargon = m_parserData.Provision.JargonList.FindJargonTypeWithoutLocation(jargonLoc, eSearch, out nOccurrence);
            }

            if (aJargon != null)
            {
                string sText = fPart.Text;
                string sInfo = aJargon.GetInfo(eSearch);

                if (!string.IsNullOrEmpty(sInfo))
                {
                    return (string.CompareOrdinal(sInfo, sText) == 0);
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a single-part number belongs to a company name. Company jargon right
        /// after the number settles it. Otherwise the number must be unpunctuated, not first in its
        /// sentence and not next to plural entity jargon, and a company entity must follow within
        /// DistanceToCompanyJargon content-bearing words.
        /// </summary>
        private bool IsNumberedCompany(SectionNumberText aNumber)
        {
            WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
            if (aNumber.PartCount > 1)
            {
                return false;
            }

            // Hack to eliminate XX% sections
            if (aNumber.IsPercentage)
            {
                return false;
            }

            // check for company jargon after number
            Document.Jargon iAfter = m_parserData.Provision.JargonList.FindAtWordDistance(aNumber, +1);
            // Company jargon at distance +1 makes the number a company number before any
            // punctuation test, so even a punctuated number is caught.
            if (iAfter != null && iAfter.HasType(JargonTypes.typeCompanyJargon))
            {
                return true;
            }

            if (aNumber.Punctuation != SectionNumberPunctuation.Nonpunctuated)
            {
                return false;
            }

            SectionNumberPunctuation eNumPunct = aNumber.FirstPart.Punctuation;
            if (eNumPunct == SectionNumberPunctuation.ClosingParenPunctuated || eNumPunct == SectionNumberPunctuation.Dotted)
            {
                return false;
            }

            // don't check numbers like 1 Business Companyat the beginning of a paragraph!
            Document.Jargon iBefore = m_parserData.Provision.JargonList.FindAtWordDistance(aNumber, -1);

            // A number that directly follows start-sentence jargon is kept as numeration.
            if (iBefore != null && iBefore.HasType(JargonTypes.startSentence))
            {
                return false;
            }

            // do not search for company number right next to plural entity jargon
            Document.Jargon pClosingParen = m_parserData.Provision.JargonList.FindJargonTypeFrom(JargonTypes.entityPlural, aNumber.Location.End);
            // Plural entity jargon at a word distance of at most 1 from the number also keeps it
            // as numeration.
            if (pClosingParen != null && (Math.Abs(pClosingParen.GetWordDistance(aNumber)) <= 1))
            {
                return false;
            }

            // search for next company entity also on next line
            JargonTypes iTypes = JargonTypes.companyEntity;
            // companyEntity is tried first, then companyEntityCorp, both searched forward from the
            // number's end.
            Document.Jargon pCompany = m_parserData.Provision.JargonList.FindJargonTypeFrom(iTypes, aNumber.Location.End);

            if (pCompany == null)
            {
                iTypes = JargonTypes.companyEntityCorp;
                pCompany = m_parserData.Provision.JargonList.FindJargonTypeFrom(iTypes, aNumber.Location.End);
            }

            if (pCompany != null)
            {
                // If companyEntityCorp jargon is found within the search limit of 2 from the
                // number's end, the number is not treated as a company number.
                Document.Jargon pCloseOrOpenParan = pCompany.Provision.JargonList.FindJargonTypeFrom(JargonTypes.companyEntityCorp, aNumber.Location.End, 2);
                if(pCloseOrOpenParan != null)
                {
                    return false;
                }
            }

            if (pCompany != null && Math.Abs(pCompany.ContentBearingWordDistanceBetween(aNumber)) <= m_parserData.DistanceToCompanyJargon)
            {
                Point endNumText = aNumber.Location.End;
                Point beginlEFjargonText = pCompany.Location.Start;

                int nWordBegin = endNumText.OffsetWord;
                int nWordEnd = beginlEFjargonText.OffsetWord;

                int nSentenceIndex = endNumText.OffsetSentence;
                Sentence pSentence = m_parserData.Provision.Sentences[nSentenceIndex];

                for (int nWord = nWordBegin + 1; nWord <= nWordEnd; ++nWord)
                {
                    // not ok, if another punctuation comes in between
                    uint nCode = (uint)pSentence.WordCodes[nWord];
                    wordEncoder.Decode((int)nCode);
                    // Any punctuation word between the number and the company jargon, other than
                    // the open- or close-paren codes, breaks the link.
                    if (wordEncoder.IsPunctuation((int)nCode) && nCode != JargonConstants.OpenParenCode && nCode != JargonConstants.CloseParenCode)
                    {
                        return false;
                    }
                }
                // Measures the character span of the word at the number's end offset against that
                // word's decoded length. An excess of 4 or more characters rejects the company
                // reading.
                UInt32 nCode1 = (uint)pSentence.WordCodes[nWordBegin];
                int wordLen = wordEncoder.Decode((int)nCode1).Length;
                Location wordLoc = new Location(LocationType.highMagnitudeNumber);
                m_parserData.Provision.InitLocation(ref wordLoc, nSentenceIndex, nWordBegin - 1, nSentenceIndex, nWordBegin);
                if ((wordLoc.End.OffsetCharacter - wordLoc.Start.OffsetCharacter - wordLen) >= 4)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds typeTimesAMPMJargon ending before the number's end and inside its location. If the
        /// number ends more than one word after that jargon, iWord is reset to the jargon's end and
        /// the number is skipped. For example, jargon ending at word 4 and a number ending at word
        /// 7 set iWord to 4.
        /// </summary>
        private bool IsNumberTime(SectionNumberText aNumber, ref int word)
        {
            Document.Jargon pTimeFinderJargon = m_parserData.Provision.JargonList.FindJargonTypeBeforeWithin(JargonTypes.typeTimesAMPMJargon, aNumber.Location.End, aNumber.Location);

            if (pTimeFinderJargon == null)
            {
                return false;
            }

            if (aNumber.Location.End.OffsetWord > pTimeFinderJargon.Location.End.OffsetWord)
            {
                if (aNumber.Location.End.OffsetWord - pTimeFinderJargon.Location.End.OffsetWord > 1)
                {
                    word = pTimeFinderJargon.Location.End.OffsetWord;
                    return true;
                }
            }
            return false;
        }
        private bool IsNoteAlpha(SectionNumberText number)
        {
            // Keeps an unpunctuated single letter such as the one in "Note A - ...".
            // Start-sentence jargon within one word before it must open the paragraph and begin
            // with "Note" or "NOTE", the letter must be single-cap, and the next word code must be
            // the dash code.
            if (!(number.PartCount == 1 && number.FirstPart.Style == SectionNumberStyle.SingleAlpha && number.Punctuation == SectionNumberPunctuation.Nonpunctuated))
                return false;

            //read start of sentence jargon before SectionText...at one word distance
            Document.Jargon aJargon = m_parserData.Provision.JargonList.FindJargonTypeBefore(JargonTypes.startSentence, number.Location.Start, 1);

            if (aJargon == null || !aJargon.Location.IsAtStartOfParagraph)
                return false;
            //get starts of sentence jargon string, check if its value is "Note" and check if sectionText has hypen...
            string strBeforeText = aJargon.GetElementText();
            if (string.IsNullOrEmpty(strBeforeText) ? false : strBeforeText.StartsWith("Note", StringComparison.Ordinal) || strBeforeText.StartsWith("Note".ToUpper(), StringComparison.Ordinal))
            {
                //SectionText should be at case upper other wise SectionText appears premature..
                if (Document.ElementAttributes.GetWordCaps(number.GetText()) != ElementCapsType.SINGLE_CAP)
                    return false;

                Point endOfJargon = number.Location.End;
                int wi = endOfJargon.OffsetWord;
                int si = (endOfJargon).OffsetSentence;
                Sentence aSen = m_parserData.Provision.Sentences[si];

                // A letter at or beyond the last word code has no following word to check, so it
                // is not a Note label.
                if ((wi >= (aSen.WordCodes.GetUpperBound() - 0)))
                    return false;
                if ((uint)aSen.WordCodes[wi + 1] != JargonConstants.DashCode)
                {
                    return false;
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes the critical item as follows:- If the section number overlaps the single text run then added as new line in list
        /// else add as current text run with zero suffix
        /// </summary>
        /// <param name="aNumber"></param>
        private void WriteCriticalItem(SectionNumberText aNumber)
        {
            //Using the text run and literals
            LocationList runLocations = m_parserData.Provision.RunLocations;
            UIntArray textRunNumbers = m_parserData.Provision.TextRunNumbers;
            bool isFound = false;
            // Run locations and run numbers are parallel lists read at the same index. For
            // example, a number inside run 7 but shorter than that run records "7:0", and one
            // equal to the run records "7".
            for (int iruns = 0; iruns <= runLocations.UpperBound; ++iruns)
            {
                Location loc = runLocations[iruns];
                if (aNumber.Location.ContainedIn(loc))
                {
                    string danText = aNumber.GetText();
                    uint textRunNum = textRunNumbers[iruns];
                    string dranTextToCompare = textRunNum.ToString();
                    if (aNumber.Location != loc)
                    {
                        dranTextToCompare = dranTextToCompare + ":0";
                    }
                    m_parserData.CriticalItems.Add(dranTextToCompare);
                    isFound = true;
                    break;
                }
            }

            //If the start section number doesnot overlap the text run then added as separate text run
            //CAN ADD MORE RESTRICTIONS LIKE INDENT AS 0 ETC..BUT CURRENTLY NO NEED because only running in debug mode
            if (!isFound)
			{
				// With no containing run, run numbers are written only when the provision has
				// several runs and the number spans it exactly from the first run's start to the
				// last run's end. The first sentence must also have at least one line break. Every
				// run number is then added.
				if (runLocations.Count > 1)
				{
					if ((m_parserData.Provision.Location.Start == aNumber.Location.Start))
					{
						if ((m_parserData.Provision.Location.End == aNumber.Location.End))
						{
							Location firstLoc = runLocations[0];
							Location lastLoc = runLocations[runLocations.UpperBound];
							Point firstLocStart = firstLoc.Start;
							if (aNumber.Location.Start != firstLocStart)
							{
								return;
							}
							Point lastLocEnd = lastLoc.End;
							if (aNumber.Location.End != lastLocEnd)
							{
								return;
							}
							int sent = m_parserData.Provision.Location.Start.OffsetSentence;
							UIntArray lineBreaks = m_parserData.Provision.Sentences[sent].LineBreaks;
                            if (lineBreaks.Count < 1)
                            {
                                return;
                            }
                            for (int runsCnt = 0; runsCnt <= textRunNumbers.GetUpperBound(); ++runsCnt)
							{
								uint gRunNumber = textRunNumbers[runsCnt];
								string dranText = gRunNumber.ToString();
								m_parserData.CriticalItems.Add(dranText);
							}
						}
					}

				}
			}
		}
        /// <summary>
        /// Refuses the "(s)" plural marker as numeration. The text must equal "(s)" ignoring case,
        /// not open the paragraph, and be attached to the character before it, as in "party(s)". An
        /// "(s)" that follows a space stays eligible.
        /// </summary>
        private bool IsParenPlural(SectionNumberText aNumber)
        {
            if (!StringUtil.IsSameIgnoreCase("(s)", aNumber.GetText()))
            {
                return false;
            }

            if (aNumber.Location.IsAtStartOfParagraph)
            {
                return false;
            }

            if (IsWhiteSpace(aNumber.Location.Start.OffsetSentence, aNumber.Location.Start.OffsetWord))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks the character just before the word's character offset in PlainText. Outside
        /// positions 1 to Length - 1 the placeholder 'x' is tested, so offset 0 counts as not
        /// whitespace.
        /// </summary>
        private bool IsWhiteSpace(int nBeginSentence, int nBeginWord)
        {
            Point loc = new Point();
            m_parserData.Provision.SetLocationPoint(loc, nBeginSentence, nBeginWord);

            int textpos = loc.OffsetCharacter;

            char aChar = 'x';

            if (textpos > 0 && textpos < m_parserData.PlainText.Length)
            {
                aChar = m_parserData.PlainText[textpos - 1];
            }

            if (char.IsWhiteSpace(aChar))
            {
                return true;
            }

            return false;
        }
    }
}
