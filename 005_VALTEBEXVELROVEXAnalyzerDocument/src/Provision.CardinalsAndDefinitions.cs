/*
 * Partial members of Provision that compare numbers written as cardinal text with the digits
 * beside them, split a provision's element collections when a child provision is carved out, judge
 * instrument titles and types, pick the definition section and link defined-term occurrences back
 * to their sources. CheckCompoundCardinalArabic is the entry point for a cardinal: it handles
 * digits placed before a parenthesis itself, hands other layouts to
 * CheckCompoundCardinalArabicCurrency, and uses GetNumberFromCardinalSequence to add up multi-part
 * cardinals. Both checks raise INCONSIS_NUM_STYLE through DocumentRoot.Document.MakeError and log
 * under COMPOUND_CARDINAL. All methods read and write this provision's element lists
 * (SectionNumbers, JargonList, ParentheticalTerms, DefinedTerms and others), and LookForDTInstance
 * relies on IsOnlyInThisProvision to keep each new defined term in the innermost provision that
 * holds it.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;

using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public partial class Provision : StorageSourceElement
    {
        /// <summary>
        /// Compares a cardinal that sits just inside a parenthesis with the number that ends where
        /// that parenthesis starts, as in "100 (one hundred)". If the cardinal is not placed that
        /// way, the currency variant is tried. If the text is not an unpunctuated cardinal, nothing
        /// happens.
        /// </summary>
        public void CheckCompoundCardinalArabic(SectionNumberText sectionNumberText)
        {
            int parenSentenceIndex;

            // int.MinValue marks "not found" for both values, and every later comparison checks
            // for it first.
            int cardinalNum = int.MinValue;
            int arabicNum = int.MinValue;
            MainElement parenthesis = null;
            bool isCardinal = sectionNumberText.IsUnpunctuatedCardinal(out cardinalNum);
            bool flag = false;
            bool logging = false;

            if (Logger.Logger.IsStageLogged(LogStage.COMPOUND_CARDINAL))
            {
                logging = true;
            }

            if (isCardinal)
            {
                // Check for parenthesized text directly after section number text
                parenthesis = ParentheticalTerms.FindLocationWithin(sectionNumberText.Location, out parenSentenceIndex);

                // The text must start one word after the parenthesis start in the same sentence,
                // i.e. right after the opening bracket, for the digits-then-parenthesis layout to
                // apply.
                if (parenthesis != null && sectionNumberText.Location.Start.OffsetSentence == parenthesis.Location.Start.OffsetSentence &&
                    sectionNumberText.Location.Start.OffsetWord == parenthesis.Location.Start.OffsetWord + 1)
                {
                    flag = true;
                }
                else
                {
                    if (parenthesis == null)
                    {
                        // When no parenthetical term holds the text but the text is itself
                        // parenthetical, a temporary MainElement spanning exactly the text stands
                        // in for the parenthesis. It is not added to any list; only its location
                        // is used below.
                        if (sectionNumberText.IsParenthetical())
                        {
                            Location parenLoc = new Location(sectionNumberText.Location.Start, sectionNumberText.Location.End);
                            parenthesis = new MainElement();
                            parenthesis.Location = parenLoc;
                            parenthesis.Provision = this;
                            parenthesis.Location.Type = LocationType.PARENTHESIS;
                            flag = true;
                        }
                    }
                }
            }

            if (flag)
            {
                // Look for '(...'.  
                // Check number just before parenthesized text, it should be arabic number.
                Element sectionNum = SectionNumbers.FindElementOfTypeBeforeInSameSentence(LocationType.NUMBER, parenthesis.Location.Start);

                // The digits must end exactly where the parenthesis starts; only a
                // SectionNumberText supplies a value, taken from its first part's order.
                if (sectionNum != null &&
                    sectionNum.Location.End == parenthesis.Location.Start &&
                    sectionNum is SectionNumberText)
                {
                    arabicNum = ((SectionNumberText)sectionNum).FirstPart.Order;
                }
                else
                {
                    // Fallback: a high-magnitude unit element that ends at the parenthesis start
                    // is parsed with only thousands separators allowed, so "2,500" gives 2500,
                    // while "2.5" or "-3" fail and leave arabicNum at int.MinValue.
                    sectionNum = HighMagnitudeUnits.FindElementOfTypeBeforeInSameSentence(LocationType.UNKNOWN_ELEMENT, parenthesis.Location.Start);

                    if (sectionNum != null &&
                        sectionNum.Location.End == parenthesis.Location.Start)
                    {
                        int parsedNumber;
                        if (int.TryParse(sectionNum.GetElementText(), NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedNumber))
                        {
                            arabicNum = parsedNumber;
                        }
                    }
                }

                // Only on a mismatch are the following cardinals added in, so that e.g. 20
                // followed by a cardinal 5 becomes 25 and can match 25; the boolean result is
                // ignored and cardinalNum may change even when it returns false.
                if (cardinalNum != int.MinValue && arabicNum != int.MinValue && cardinalNum != arabicNum)
                {
                    this.GetNumberFromCardinalSequence(sectionNumberText, ref cardinalNum);
                }

                // Make sure only whitespace is between cardinal and arabic text
                if (sectionNum != null && sectionNum.Location.End == parenthesis.Location.Start)
                {
                    // The span runs from the start of the digits to the closing bracket. The
                    // element is built even when the values agree, because its text is also used
                    // for logging.
                    Location combinedLoc = new Location(sectionNum.Location.Start, parenthesis.Location.End);

                    ExtendContentBearingWordsOfLocation(combinedLoc, -1);

                    Element structureError = new Element();
                    structureError.Location = combinedLoc;
                    structureError.Provision = this;
                    structureError.Location.Type = LocationType.NUM_TEXT_ERR;

                    if (logging)
                    {
                        string errTag = "..." + structureError.GetElementText() + "...";
                        Logger.Logger.LogStageFormat(
                            LogStage.COMPOUND_CARDINAL, "{0}", errTag);
                    }

                    // An error is raised only when both values are known and differ; if either is
                    // still int.MinValue, only "N/A" is logged.
                    if (cardinalNum != int.MinValue && arabicNum != int.MinValue)
                    {
                        if (cardinalNum != arabicNum)
                        {
                            DocumentRoot.Document.MakeError(ErrorType.INCONSIS_NUM_STYLE, structureError);

                            if (logging)
                            {
                                Logger.Logger.LogStageFormat(LogStage.COMPOUND_CARDINAL, "ERROR: {0}, {1}",
                                    cardinalNum.ToString(),
                                    arabicNum.ToString());
                            }
                        }
                        else
                        {
                            if (logging)
                            {
                                Logger.Logger.LogStageFormat(LogStage.COMPOUND_CARDINAL, "CORRECT: {0}, {1}",
                                    cardinalNum.ToString(),
                                    arabicNum.ToString());
                            }
                        }
                    }
                    else
                    {
                        if (logging)
                        {
                            Logger.Logger.LogStageFormat(LogStage.COMPOUND_CARDINAL, "{0}", "N/A");
                        }
                    }
                }
            }
            else if (isCardinal)
            {
                CheckCompoundCardinalArabicCurrency(sectionNumberText, cardinalNum);
            }
        }


        /// <summary>
        /// Handles a cardinal followed by a parenthesis that holds digits, with zero, one (a
        /// currency word) or five (a cents expression) words between them. It rebuilds the digit
        /// value from the number pieces inside the parenthesis and raises INCONSIS_NUM_STYLE when
        /// it differs from cardinalNum. Any layout not recognised returns without a report.
        /// </summary>
        public void CheckCompoundCardinalArabicCurrency(SectionNumberText sectionNumberText, decimal cardinalNum)
        {
            // The constructor with all 96 bits set, negative and scale 0 gives decimal.MinValue,
            // used as the "no value parsed" sentinel.
            decimal arabicNum = new decimal(-1, -1, -1, true, 0);
            string numberString = string.Empty;
            Jargon dollarJargon = null;

            // Check for parenthesized text directly after section number text
            MainElement parenthesis = this.ParentheticalTerms.FindElementOfTypeFromInSameSent(
                LocationType.PARENTHESIS, sectionNumberText.Location.End);
            // Only a parenthesis found from the end of the cardinal within the same sentence is
            // considered.
            if (parenthesis == null)
            {
                return;
            }

            // The word gap between cardinal and parenthesis chooses the layout; any gap other than
            // 0, 1 or 5 ends the check.
            int distance = (int)parenthesis.WordDistanceBetween(sectionNumberText);
            switch (distance)
            {
                // Checking currency
                case 1:
                    // With one word between them, that word must be currency-designator jargon
                    // found within one word of the cardinal's end and ending exactly at the
                    // parenthesis start.
                    dollarJargon = this.JargonList.FindJargonTypeFrom(JargonTypes.CURRENCY_DESIGNATOR,
                        sectionNumberText.Location.End, 1);

                    // Parenthesis start must be end of currency jargon
                    if (dollarJargon == null || dollarJargon.Location.End != parenthesis.Location.Start)
                    {
                        return;
                    }
                    break;
                case 5:
                    // HasCentsExpression both decides whether the five-word gap is acceptable and
                    // may update cardinalNum through ref before the comparison.
                    if (!this.HasCentsExpression(sectionNumberText, parenthesis, ref cardinalNum))
                    {
                        return;
                    }
                    break;
                // Zero means the parenthesis follows the cardinal directly.
                case 0:
                    break;
                default:
                    return;
            }

            SectionNumberTextList parenthesisSectionNumbers = new SectionNumberTextList();
            // Collects every section number inside the parenthesis; with none there is no digit
            // value to compare.
            this.SectionNumbers.FindAllWithinLocation(parenthesis.Location, ref parenthesisSectionNumbers);
            if (parenthesisSectionNumbers.IsEmpty)
            {
                return;
            }

            // The word offset of the first number from the opening bracket: 1 means the number
            // comes first, and 2 leaves room for one word such as a currency sign.
            int distanceIfFewerThree = parenthesisSectionNumbers.Head.Location.Start.OffsetWord
                                - parenthesis.Location.Start.OffsetWord;

            if (distanceIfFewerThree > 2) // Clearly, the arabic won't be inside parenth in this case, i.e a potential compound
            {
                return;
            }

            // A number in parenthesis can have at the most 2 words. Another case: the index might be off by two, i.e 1:1 1:1
            else if (distanceIfFewerThree == 2)
            {
                // Gap of two: a currency designator found within three words before the first
                // number is accepted unless it starts right after the bracket. In that case, or if
                // none is found, a designator within one word must start exactly one word after
                // the bracket, or the check ends.
                try
                {
                    dollarJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.CURRENCY_DESIGNATOR,
                        parenthesisSectionNumbers.Head.Location.Start, 3);

                    if (dollarJargon == null ||
                        dollarJargon.Location.Start.OffsetWord == parenthesis.Location.Start.OffsetWord + 1)
                    {
                        dollarJargon = this.JargonList.FindJargonTypeBefore(
                            JargonTypes.CURRENCY_DESIGNATOR,
                            parenthesisSectionNumbers.Head.Location.Start, 1);

                        if (dollarJargon == null ||
                            dollarJargon.Location.Start.OffsetWord !=
                            parenthesis.Location.Start.OffsetWord + 1)
                        {
                            return;
                        }
                    }
                }
                catch
                {
                    // Any exception from the jargon lookups ends the check silently, with no
                    // report.
                    return;
                }
            }


            // Digit pieces are concatenated starting from the first number inside the parenthesis.
            SectionNumberText currentSectionNumberText = parenthesisSectionNumbers.Head;

            // The sentence's original word codes are used to test for the comma code and to decode
            // a trailing word below.
            var originalSentenceWordCodes = this.Sentences[currentSectionNumberText.Location.Start.OffsetSentence].OriginalWordCodes;
            int commaCode = JargonConstants.CommaCode;

            StringBuilder sb = new StringBuilder();
            sb.Append(currentSectionNumberText.GetElementText());

            //loop through the rest of the numbers inside parentheses
            for (int i = 1; i <= parenthesisSectionNumbers.UpperBound; i++)
            {
                // Each further number must be within one word of the previous one, and the
                // original word code at its start offset must equal the comma code; the first
                // piece that fails ends the loop.
                SectionNumberText nextSectionNumberText = parenthesisSectionNumbers[i];

                long nTokensDistance = nextSectionNumberText.WordDistanceBetween(currentSectionNumberText);
                if (nTokensDistance > 1 || originalSentenceWordCodes[nextSectionNumberText.Location.Start.OffsetWord] != commaCode)
                {
                    break;
                }

                numberString = nextSectionNumberText.GetElementText();
                // Only numeric pieces are appended, without the comma, so pieces "1" and "000"
                // build "1000".
                if (!decimal.TryParse(numberString, out decimal resNum))
                {
                    break;
                }
                sb.Append(numberString);
                currentSectionNumberText = nextSectionNumberText;
            }

            //// #Note: accounts for $2,000.00
            if (parenthesis.Location.End.OffsetWord - parenthesisSectionNumbers.Tail.Location.End.OffsetWord == 3 &&
            originalSentenceWordCodes[parenthesisSectionNumbers.Tail.Location.End.OffsetWord + 1] == commaCode)
            {
                // When the parenthesis ends three words after the last number and the word after
                // that number is the comma code, the word just before the closing bracket is
                // decoded and appended if it parses as a decimal.
                string wordcode = this.Encoder.Decode((int)originalSentenceWordCodes[parenthesis.Location.End.OffsetWord - 1]);
                if (decimal.TryParse(wordcode, out decimal resNum))
                {
                    sb.Append(wordcode);
                }
            }

            // If the joined text does not parse, arabicNum keeps the sentinel and nothing is
            // reported.
            if (decimal.TryParse(sb.ToString(), out decimal resultNum))
            {
                arabicNum = resultNum;
            }

            if (arabicNum != new decimal(-1, -1, -1, true, 0))
            {
                // Unlike the first check, this span starts at the cardinal and ends at the closing
                // bracket.
                Location combinedLoc = new Location(sectionNumberText.Location.Start, parenthesis.Location.End);
                ExtendContentBearingWordsOfLocation(combinedLoc, -1);

                Element structureError = new Element();
                structureError.Location = combinedLoc;
                structureError.Provision = this;
                structureError.Location.Type = LocationType.NUM_TEXT_ERR;

                bool isLogging = Logger.Logger.IsStageLogged(LogStage.COMPOUND_CARDINAL);
                // The comparison uses cardinalNum as possibly changed by HasCentsExpression.
                if (cardinalNum != arabicNum)
                {
                    DocumentRoot.Document.MakeError(ErrorType.INCONSIS_NUM_STYLE, structureError);
                    if (isLogging)
                    {
                        Logger.Logger.LogStageFormat(LogStage.COMPOUND_CARDINAL, "ERROR: {0}, {1}",
                            cardinalNum.ToString(),
                            arabicNum.ToString());
                    }
                }
                else
                {
                    if (isLogging)
                    {
                        Logger.Logger.LogStageFormat(LogStage.COMPOUND_CARDINAL, "CORRECT: {0}, {1}",
                            cardinalNum.ToString(),
                            arabicNum.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Adds the values of the cardinals that follow cardinalNumber into cardinalNum, using
        /// SectionNumbers.GetNextCardinalNumber for each step. It returns false when a following
        /// cardinal does not fit the expected range; cardinalNum may already have been changed by
        /// then.
        /// </summary>
        private bool GetNumberFromCardinalSequence(Element cardinalNumber, ref int cardinalNum)
        {
            Element nextCardinalNumber = null;
            int cardinalNumVal = Int32.MinValue;

            // From one million up, the next cardinal is resolved recursively with its own
            // followers and then added, e.g. 2000000 plus a following 45000 gives 2045000. If no
            // next cardinal is found, control falls through to the general step.
            if (cardinalNum >= 1000000)
            {
                // next number is suppose to be less than 100,000
                nextCardinalNumber = this.SectionNumbers.GetNextCardinalNumber(
                    cardinalNumber.Location, this.JargonList, out cardinalNumVal);

                if (nextCardinalNumber != null)
                {
                    // recursive
                    this.GetNumberFromCardinalSequence(nextCardinalNumber, ref cardinalNumVal);

                    cardinalNum += cardinalNumVal;
                    return true;
                }
            }
            else if (cardinalNum >= 100 && cardinalNum < 1000 && cardinalNum % 100 == 0)
            {
                // next number is suppose to be between 1,000 and less than 100,000
                nextCardinalNumber = this.SectionNumbers.GetNextCardinalNumber(
                    cardinalNumber.Location, this.JargonList, out cardinalNumVal);

                // A whole hundred (100, 200 … 900) must be followed by a value from 1001 to 99999,
                // which it multiplies: 200 then 5000 gives 200 × 1000 + 5000 = 205000.
                if (nextCardinalNumber == null || cardinalNumVal <= 1000 || cardinalNumVal >= 100000)
                {
                    return false; // intentionally just fail.
                }

                // n x 1000 + x
                cardinalNum = (cardinalNum * 1000) + cardinalNumVal;

                // let's look for third number and see if it is between 0 and 99.
                nextCardinalNumber = this.SectionNumbers.GetNextCardinalNumber(
                    nextCardinalNumber.Location, this.JargonList, out cardinalNumVal);

                // No third cardinal, or one with no value, still counts as success with the
                // two-part total.
                if (nextCardinalNumber == null || cardinalNumVal == Int32.MinValue)
                {
                    return true;
                }

                // A third value from 1 to 99 is added, e.g. 205000 + 7 = 205007. Any other value
                // falls through to the general step.
                if (cardinalNumVal > 0 && cardinalNumVal < 100)
                {
                    cardinalNum += cardinalNumVal;
                    return true;
                }
            }

            // General step: the search starts again from the original element's location, not from
            // any later cardinal already used.
            nextCardinalNumber = this.SectionNumbers.GetNextCardinalNumber(
                cardinalNumber.Location, this.JargonList, out cardinalNumVal);

            if (nextCardinalNumber == null)
            {
                return true;
            }

            // A following value from 1 to 99 is added, e.g. 40 then 2 gives 42. No following
            // cardinal counts as success; any other value returns false.
            if (cardinalNumVal > 0 && cardinalNumVal < 100)
            {
                cardinalNum += cardinalNumVal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits without adjusting end points against a following sibling.
        /// </summary>
        public void SplitChild(Provision prov)
        {
            SplitChild(prov, (Provision)null);
        }

        /// <summary>
        /// Hands elements of this provision's collections to the new child prov, starting at prov's
        /// start point. Each collection is split with the matching collection of prov, the same
        /// point, and whether prov sits at the top of its parent's subtitle.
        /// </summary>
        public void SplitChild(Provision prov, Provision nextChild)
        {
            Point provStart = prov.Location.Start;
            // IsTopEmbedded is evaluated once and passed to every split, so all collections use
            // the same decision.
            bool atTopNode = prov.IsTopEmbedded();

            Definitions.SplitAtLocationPoint(prov.Definitions, prov, provStart, atTopNode);
            DefinedTerms.SplitAtLocationPoint(prov.DefinedTerms, prov, provStart, atTopNode);
            SectionReferences.SplitAtLocationPoint(prov.SectionReferences, prov, provStart, atTopNode);
            CapitalizedTerms.SplitAtLocationPoint(prov.CapitalizedTerms, prov, provStart, atTopNode);
            Titles.SplitAtLocationPoint(prov.Titles, prov, provStart, atTopNode);
            Legends.SplitAtLocationPoint(prov.Legends, prov, provStart, atTopNode);
            JargonList.SplitAtLocationPoint(prov.JargonList, prov, provStart, atTopNode);
            SectionNumbers.SplitAtLocationPoint(prov.SectionNumbers, prov, provStart, atTopNode);
            LonelyElements.SplitAtLocationPoint(prov.LonelyElements, prov, provStart, atTopNode);
            ParentheticalTerms.SplitAtLocationPoint(prov.ParentheticalTerms, prov, provStart, atTopNode);
            BracketedTerms.SplitAtLocationPoint(prov.BracketedTerms, prov, provStart, atTopNode);
            AngleBracketedTerms.SplitAtLocationPoint(prov.AngleBracketedTerms, prov, provStart, atTopNode);
            QuotedTerms.SplitAtLocationPoint(prov.QuotedTerms, prov, provStart, atTopNode);
            HyperLinks.SplitAtLocationPoint(prov.HyperLinks, prov, provStart, atTopNode);
            BiudList.SplitAtLocationPoint(prov.BiudList, prov, provStart, atTopNode);
            Dates.SplitAtLocationPoint(prov.Dates, prov, provStart, atTopNode);
            ProductNames.SplitAtLocationPoint(prov.ProductNames, prov, provStart, atTopNode);
            Quotations.SplitAtLocationPoint(prov.Quotations, prov, provStart, atTopNode);
            Citations.SplitAtLocationPoint(prov.Citations, prov, provStart, atTopNode);
            TextualSectionReferences.SplitAtLocationPoint(prov.TextualSectionReferences, prov, provStart, atTopNode);
            BuiltTerms.SplitAtLocationPoint(prov.BuiltTerms, prov, provStart, atTopNode);
            CaseReferences.SplitAtLocationPoint(prov.CaseReferences, prov, provStart, atTopNode);
            InstrumentAttributes.SplitAtLocationPoint(prov.InstrumentAttributes, prov, provStart, atTopNode);

            // Give end points of first provision to make sure
            // correct link order when they are linked in end position
            if (nextChild != null)
            {
                // When the next child starts in the same sentence where prov ends, prov's end is
                // set one word and one character before that start. For example, a next child at
                // word 7, character 40 gives an end of word 6, character 39.
                Point firstProvEnd = prov.Location.End;
                Point sectProvStart = nextChild.Location.Start;

                if (sectProvStart.OffsetSentence == firstProvEnd.OffsetSentence)
                {
                    // Give end points of previous provision to make sure
                    // correct link order when they are linked in end position
                    firstProvEnd.OffsetWord = sectProvStart.OffsetWord - 1;
                    firstProvEnd.OffsetCharacter = sectProvStart.OffsetCharacter - 1;
                }
            }
        }

        /// <summary>
        /// Returns true when this provision starts no later than the parent's first subtitle word,
        /// as reported by GetFirstSubTitleWord.
        /// </summary>
        public bool IsTopEmbedded()
        {
            int subTitleWordCount = 0;
            int subTitleSentence = 0;

            ParentProvision.GetFirstSubTitleWord(out subTitleSentence, out subTitleWordCount);

            Point provStart = this.Location.Start;
            // The sentence and word tests are independent, so a start at sentence 0, word 5
            // against a subtitle at sentence 1, word 3 returns false even though it is in an
            // earlier sentence.
            if (provStart.OffsetSentence > subTitleSentence ||
                provStart.OffsetWord > subTitleWordCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True as soon as any listed jargon type qualifies; an empty array gives false.
        /// </summary>
        public bool IsInstrumentTitleText(JargonTypes[] jargons)
        {
            foreach (JargonTypes jargType in jargons)
            {
                if (IsInstrumentTitleText(jargType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Treats the provision as instrument title text when it contains the jargon type, is in
        /// all caps, initial caps or stop caps, and has no more than one extra word beyond the
        /// jargon or more content words than it.
        /// </summary>
        public bool IsInstrumentTitleText(JargonTypes jargType)
        {
            bool instrTitleText = false;
            ElementCapsType capsType = this.Attributes.Caps;
            // The jargon is fetched before the containment check; it is used only inside that
            // check, so a missing jargon is never dereferenced.
            Jargon jargon = this.JargonList.FindJargonType(jargType);

            if (JargonList.ContainsJargonType(jargType))
            {
                if (capsType == ElementCapsType.AllCaps ||
                    capsType == ElementCapsType.InitialCaps ||
                    capsType == ElementCapsType.StopCaps)
                {
                    int nProvWordCount = GetWordCount();
                    int nTitleWordCount = jargon.GetWordCount();

                    // For a main numeration, the numbering's own words are removed from the
                    // provision count so that "1. LOAN AGREEMENT" counts as two words.
                    if (this.IsMainNumeration)
                    {
                        nProvWordCount = nProvWordCount - NodeText.GetNumWordCount();
                    }

                    // An excess of zero or one word qualifies directly. A larger excess qualifies
                    // only if the provision has more content words, i.e. words that are neither
                    // stop words nor punctuation, than the jargon.
                    if (nProvWordCount - nTitleWordCount > 1)
                    {
                        UIntArray elementWordsList;
                        this.GetStemmedWordCodes(out elementWordsList);

                        int nContentWordCount = 0;
                        // Stemmed codes are counted so both sides are measured the same way.
                        foreach (uint wordCode in elementWordsList)
                        {
                            if (!Encoder.IsStopWord((int)wordCode) && !Encoder.IsPunctuation((int)wordCode))
                            {
                                ++nContentWordCount;
                            }
                        }

                        UIntArray jargList;
                        jargon.GetStemmedWordCodes(out jargList);
                        int nContentWordCountJarg = 0;
                        foreach (uint jargWordCode in jargList)
                        {
                            if (!Encoder.IsStopWord((int)jargWordCode) && !Encoder.IsPunctuation((int)jargWordCode))
                            {
                                ++nContentWordCountJarg;
                            }
                        }

                        if (nContentWordCount > nContentWordCountJarg)
                        {
                            instrTitleText = true;
                        }
                    }
                    else
                    {
                        instrTitleText = true;
                    }
                }
            }

            return instrTitleText;
        }

        /// <summary>
        /// Finds the element naming the instrument type, based only on the provision's first
        /// capitalized term. It returns that term, or for three types a jargon found elsewhere, or
        /// null if no listed jargon type matches.
        /// </summary>
        public MainElement GetInstrumentTypeElement()
        {
            int provSentIndex;
            MainElement instrumType = null;

            if (CapitalizedTerms.IsEmpty)
            {
                return null;
            }

            int firstIndex = 0;
            instrumType = CapitalizedTerms[firstIndex];

            Jargon foundJargon = null;
            bool instrumTypeFound = false;

            // Jargon type values 146 through 156 are tried in ascending order; the first found
            // inside the term returns the term.
            for (int jargonType = 146; jargonType <= 156; ++jargonType)
            {
                foundJargon = this.JargonList.FindJargonTypeWithinLocation(
                    instrumType.Location, (JargonTypes)jargonType, out provSentIndex);

                if (foundJargon != null)
                {
                    instrumTypeFound = true;
                    break;
                }

                // Only CONTRACT, CARRIERS_MARKETS and ARBITRATION go on to the wider searches
                // below.
                if ((jargonType != (int)JargonTypes.CONTRACT) &&
                    (jargonType != (int)JargonTypes.CARRIERS_MARKETS) &&
                    (jargonType != (int)JargonTypes.ARBITRATION))
                {
                    continue;
                }

                // there may be a better one following
                foundJargon = this.JargonList.FindJargonTypeWithoutLocation(
                    instrumType.Location, (JargonTypes)jargonType, out provSentIndex);

                // Here the jargon found outside the term's location is returned instead of the
                // term.
                if (foundJargon != null)
                {
                    instrumType = foundJargon;
                    instrumTypeFound = true;
                    break;
                }

                // Last try for those three types: anywhere in the whole provision, again returning
                // the jargon.
                foundJargon = this.JargonList.FindJargonTypeWithinLocation(
                    this.Location, (JargonTypes)jargonType, out provSentIndex);

                if (foundJargon != null)
                {
                    instrumType = foundJargon;
                    instrumTypeFound = true;
                    break;
                }
            }

            if (instrumTypeFound)
            {
                return instrumType;
            }

            // Second tier: jargon type values 44 through 51 inside the term; a hit returns the
            // term, not the jargon.
            for (int jargType = 44; jargType <= 51; ++jargType)
            {
                foundJargon = this.JargonList.FindJargonTypeWithinLocation(
                    instrumType.Location, (JargonTypes)jargType, out provSentIndex);

                if (foundJargon != null)
                {
                    instrumTypeFound = true;
                    break;
                }
            }

            if (instrumTypeFound)
            {
                return instrumType;
            }

            // Final tier: TEMPLATE jargon inside the term.
            foundJargon = this.JargonList.FindJargonTypeWithinLocation(
                instrumType.Location, JargonTypes.TEMPLATE, out provSentIndex);

            if (foundJargon != null)
            {
                instrumTypeFound = true;
            }

            if (instrumTypeFound)
            {
                return instrumType;
            }

            return null;
        }

        /// <summary>
        /// Increments the shared counter by one for this provision.
        /// </summary>
        public void CountProvisions(ref int nCounter)
        {
            ++nCounter;
        }

        /// <summary>
        /// Checks only this provision and its direct child chains, not every sub-provision below.
        /// </summary>
        public bool IsOnlyInThisProvision(Location location)
        {
            return this.IsOnlyInThisProvision(location, false);
        }

        /// <summary>
        /// True when the location lies inside this provision but not inside any child node reached
        /// by walking each child's Next chain, nor, if checkAllHierarchy is set, inside any other
        /// sub-provision collected from this provision.
        /// </summary>
        public bool IsOnlyInThisProvision(Location location, bool checkAllHierarchy)
        {
            // The location overlaps this provison, now check the element overlaps any of the children.
            if (!location.ContainedIn(this.Location))
            {
                return false;
            }

            if (checkAllHierarchy)
            {
                ElementList subProvList = new ElementList();
                // The collected list can include this provision itself, which is skipped so the
                // location is not rejected for lying in its own provision.
                this.AddToList(subProvList, SourceElementType.SUBPROVISION, LocationType.NULL);
                foreach (Element subProv in subProvList)
                {
                    if (subProv != this && location.ContainedIn(subProv.Location))
                    {
                        return false;
                    }
                }
            }

            if (this.Children != null)
            {
                NumerationNode child = null;
                for (int i = 0; i < this.ChildCount; ++i)
                {
                    // Each child index starts a chain that is followed through Next until null.
                    child = (NumerationNode)this.GetChild(i);
                    while (child != null)
                    {
                        if (location.ContainedIn(child.Location))
                        {
                            return false;
                        }

                        child = (NumerationNode)child.Next;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers every DEFINITION element under the nearest sub-instrument ancestor. The out list
        /// is always a new, non-null list, and the result tells whether it has any entries.
        /// </summary>
        public bool GetSubInstrumentDefinitions(out DefinitionList definitionList)
        {
            DefinitionList tmpDeflist = new DefinitionList();

            SubInstrument subInstrument = (SubInstrument)this.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInstrument != null)
            {
                subInstrument.AddToList(tmpDeflist, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
            }

            definitionList = tmpDeflist;
            return !tmpDeflist.IsEmpty;
        }

        /// <summary>
        /// Delegates the whole search to a GDRFinder built for this provision and the given
        /// instrument.
        /// </summary>
        public override bool FindGDR(Instrument aInstrum)
        {
            GDRFinder gdrFinder = new GDRFinder(this, aInstrum);
            return gdrFinder.FindGDR();
        }

        /// <summary>
        /// Chooses between the definition section found by the base class and this provision. This
        /// provision competes only if its header subtitle or subtitle contains a definition-start
        /// delimiter (or, under the interpretation setting, interpretation jargon) and it is not in
        /// a definitions instrument.
        /// </summary>
        public override StorageSourceElement FindDefinitionSection(bool checkPostSiblings)
        {
            StorageSourceElement definitionSection = base.FindDefinitionSection(checkPostSiblings);
            int nProvCounter = 0;
            int[] parameters = new int[1];
            // The default depth of 100 is never used in a comparison, because with no base section
            // this provision wins outright.
            uint nProvDepth = Convert.ToUInt32(100);

            if (definitionSection != null)
            {
                var provision = (Provision)definitionSection;
                // COUNT_PROVS runs over the candidate's children and leaves the count in
                // parameters[0].
                provision.DoOnChildren(SourceElementFunction.COUNT_PROVS, parameters);
                nProvCounter = parameters[0];
                nProvDepth = provision.GetDepth();
            }

            bool definitionCheck = false;
            // When defined terms are only looked for inside a definition section, a candidate must
            // also have at most five content-bearing words.
            if (!Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
            {
                // short-ish provision; DO NOT EXPAND
                definitionCheck = (this.IsHeaderSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                            this.Location, JargonTypes.DEFINITION_START_DELIMITER) ||
                            this.HasSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                            this.SubTitle.Location, JargonTypes.DEFINITION_START_DELIMITER))
                            && !this.IsInDefinitionsInstrument() && !(this.GetContentBearingWordCount() > 5);
            }
            else
            {
                definitionCheck = (this.IsHeaderSubTitle &&
                  this.JargonList.ContainsJargonTypeWithinLocation(
                      this.Location, JargonTypes.DEFINITION_START_DELIMITER) ||
                      this.HasSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                      this.SubTitle.Location, JargonTypes.DEFINITION_START_DELIMITER))
                    && !this.IsInDefinitionsInstrument();
            }

            // Interpretation jargon is a second chance, only for a main numeration whose number
            // can start a list and only when InterpretationDefinitionSection is enabled.
            if (!definitionCheck &&
                this.IsMainNumeration &&
                this.NodeText.CanStartList() &&
                Configuration.Configuration.Instance.InterpretationDefinitionSection)
            {
                if (!Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                {
                    //// short-ish provision; DO NOT EXPAND
                    definitionCheck = (this.IsHeaderSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                                this.Location, JargonTypes.INTERPRETATION) ||
                                this.HasSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                                this.SubTitle.Location, JargonTypes.INTERPRETATION))
                                 && !this.IsInDefinitionsInstrument() && !(this.GetContentBearingWordCount() > 5);
                }
                else
                {
                    definitionCheck = (this.IsHeaderSubTitle &&
                      this.JargonList.ContainsJargonTypeWithinLocation(
                          this.Location, JargonTypes.INTERPRETATION) ||
                          this.HasSubTitle && this.JargonList.ContainsJargonTypeWithinLocation(
                          this.SubTitle.Location, JargonTypes.INTERPRETATION))
                        && !this.IsInDefinitionsInstrument();
                }
            }

            if (definitionCheck)
            {
                int nProvCounter1 = 0;
                int[] nProvCounterParams = new int[1] { 0 };
                this.DoOnChildren(SourceElementFunction.COUNT_PROVS, nProvCounterParams);
                nProvCounter1 = nProvCounterParams[0];

                uint nProvDepth1 = this.GetDepth();

                // This provision wins if it is deeper, or at equal depth has more descendant
                // provisions. For example, depth 2 with 5 provisions beats depth 2 with 3.
                if (definitionSection == null ||
                    nProvDepth1 > nProvDepth ||
                    (nProvDepth1 == nProvDepth && (nProvCounter1 > nProvCounter)))
                {
                    return this;
                }
                return definitionSection;
            }
            else
            {
                return definitionSection;
            }
        }


        /// <summary>
        /// True only when the owning provision's first definition starts a definition section, that
        /// provision has defined terms, and there is a sub-instrument ancestor whose first
        /// provision's subtitle contains a definition-start delimiter.
        /// </summary>
        public  bool IsDefinitionInSubInstrument()
        {
            bool isDefinition = false;

            SourceElementList defListOfSubProv = this.Provision.Definitions;

            if (defListOfSubProv != null && defListOfSubProv.Count > 0)
            {
                Definition firstDef = (Definition)defListOfSubProv.Head;

                if (firstDef != null && IsStartDefinitionSectionWord(firstDef))
                {
                    isDefinition = true;
                }
            }

            if (!isDefinition)
            {
                return isDefinition;
            }

            SubInstrument subInstrument = (SubInstrument)this.GetAncestor(SourceElementType.SUBINSTRUMENT);

            return ((this.Provision.DefinedTerms.Count > 0) && isDefinition &&
                     subInstrument != null &&
                     subInstrument.FirstProvision.SubTitle != null && subInstrument.FirstProvision.SubTitle.ContainsJargon(JargonTypes.DEFINITION_START_DELIMITER));
        }

        /// <summary>
        /// Sub-document provisions are skipped; all others are scanned by an IncompletionsFinder.
        /// </summary>
        public override void FlagIncompletions()
        {
            if (!this.IsSubDocumentProvision)
            {
                IncompletionsFinder incompFinder = new IncompletionsFinder(this);
                incompFinder.FindIncompletions();
            }
        }

        /// <summary>
        /// Scans every sentence of this provision for the word codes of source and records each
        /// match as a defined term in both dtList and this provision's DefinedTerms. Matches
        /// already known as defined terms may instead get source attached.
        /// </summary>
        public override void LookForDTInstance(SourceElement source, DefinedTermList dtList, Instrument sourceInstr)
        {
            bool atStartOfSentence = false;

            // Only a definition at the start of a sentence after a quotation switches matching to
            // stemmed codes. Otherwise original codes are compared.
            if (source.Location.Type == LocationType.DEFINITION)
            {
                atStartOfSentence = ((Definition)source).IsAtSentStartAfterQuot();
            }

            UIntArray definedTermCodes;

            if (atStartOfSentence)
            {
                source.GetStemmedWordCodes(out definedTermCodes);
            }
            else
            {
                definedTermCodes = new UIntArray();
                source.GetOriginalWordCodes(ref definedTermCodes);
            }

            // The sentence codes must be of the same kind as the term codes, or no match can be
            // found.
            for (int i = 0; i < this.Sentences.Count; ++i)
            {
                UIntArray sentenceWordCodes;

                if (atStartOfSentence)
                {
                    sentenceWordCodes = this.Sentences[i].WordCodes;
                }
                else
                {
                    sentenceWordCodes = this.Sentences[i].OriginalWordCodes;
                }

                int tempStartWord = 0;
                int nextTempStartWord = 0;

                while (nextTempStartWord != -1)
                {
                    // ContainsText returns -1 when no further match exists at or after
                    // tempStartWord, which ends the scan of this sentence.
                    nextTempStartWord = sentenceWordCodes.ContainsText(definedTermCodes, tempStartWord);

                    if (nextTempStartWord != -1)
                    {
                        Instrument sourceInstrument = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);

                        bool inSameInstrument =
                            sourceInstr.Equals(sourceInstrument);
                        Definition sourceDefinition = null;

                        if (!inSameInstrument)
                        {
                            // When this provision's instrument differs from sourceInstr, a
                            // definition with the same text in this instrument stops new matches
                            // from being attached to source.
                            sourceDefinition = sourceInstrument.InstrumentDefinitions.FindByText(source);
                        }

                        Location loc = new Location(LocationType.DEFINED_TERM);
                        // The location starts one word before the returned position and spans as
                        // many words as the term has codes.
                        this.m_Provision.InitLocation(
                            ref loc,
                            i,
                            nextTempStartWord - 1,
                            i,
                            nextTempStartWord - 1 + (int)definedTermCodes.Count);

                        // Matches that also fall inside a child or sub-provision are skipped, so
                        // each occurrence is recorded only in its innermost provision.
                        if (IsOnlyInThisProvision(loc, true))
                        {
                            SourceElementList dupList = source.DuplicatesList;

                            // A new term is created only outside any definition, at a location not
                            // already held by a defined term, and where CanAddNewDefTerm allows
                            // it.
                            if (!Definitions.ContainsLocationWithin(loc) &&
                                !DefinedTerms.ContainsLocation(loc) && DefinedTerms.CanAddNewDefTerm(loc))
                            {
                                DefinedTerm dt = new DefinedTerm();
                                dt.Location = loc;
                                ElementAttributes attrib = new ElementAttributes();
                                dt.Attributes = attrib;
                                dt.Provision = m_Provision;
                                bool DefinedTermUsage = true;
                                // A match inside any element of ceVariableList is not treated as a
                                // use of the term.
                                if ((dt.Provision.ceVariableList.Count != 0))
                                {
                                    if (dt.Provision.ceVariableList.Any<Element>(CEVariable => dt.Location.ContainedIn(CEVariable.Location)))
                                    {
                                        DefinedTermUsage = false;
                                    }
                                }

                                JargonType dtJargonType = null;
                                // For terms whose text is REFS jargon, a match inside a content
                                // control element is also excluded.
                                if (Jargons.Instance.GetJargon(dt.ToString(), out dtJargonType) && dtJargonType.HasType(JargonTypes.REFS))
                                {
                                    if ((dt.Provision.CCList.Count != 0))
                                    {
                                        if (dt.Provision.CCList.Any<Element>(ContentControl => dt.Location.ContainedIn(ContentControl.Location)))
                                        {
                                            DefinedTermUsage = false;
                                        }
                                    }
                                }

                                if (dt.Provision != null)
                                {
                                    // A match inside any section number is excluded as well.
                                    if (dt.Provision.SectionNumbers.Count != 0)
                                    {
                                        SectionNumberTextList SectionNumber = dt.Provision.SectionNumbers;
                                        for (int SectionNumberIndex = 0; SectionNumberIndex < SectionNumber.Count; SectionNumberIndex++)
                                        {
                                            Location SectionNumberLocation = SectionNumber[SectionNumberIndex].Location;
                                            if (dt.Location.ContainedIn(SectionNumberLocation))
                                            {
                                                DefinedTermUsage = false;
                                            }
                                        }
                                    }
                                }

                                if (DefinedTermUsage)
                                {
                                    dtList.AddTail(dt);
                                    DefinedTerms.AddTail(dt);

                                    // Attaching to source happens only when no same-text
                                    // definition was found in a different instrument.
                                    if (sourceDefinition == null)
                                    {
                                        dt.AttachToSource(source);
                                    }

                                }
                            }
                            else if (!Definitions.ContainsLocationWithin(loc) &&
                                     DefinedTerms.ContainsLocation(loc))
                            {
                                // An existing term at exactly this location gets source attached
                                // if it has none yet and is neither alien nor a pivot.
                                int iDT;
                                DefinedTerm existingDT = (DefinedTerm)DefinedTerms.FindExactLocation(
                                    loc, out iDT);

                                if (existingDT.Source == null &&
                                    !existingDT.IsAlien &&
                                    !existingDT.IsPivot)
                                {
                                    if (sourceDefinition == null)
                                    {
                                        existingDT.AttachToSource(source);
                                    }
                                }
                            }
                        }
                    }

                    // The next search resumes just past the matched words, so overlapping matches
                    // are not found.
                    tempStartWord = nextTempStartWord + (int)definedTermCodes.Count;
                }
            }
        }

    }
}
