/*
 * Builds monetary-value spans for one provision. Each monetary-value jargon is widened left over
 * monetary-unit words and right over numbers, placeholders, date punctuation and bracketed parts,
 * and spans longer than one word are stored in the provision's MonetaryValues list. A second pass
 * then works that list down, merging touching pairs joined by a bracket or parenthesis, checking
 * the rest as orphans, and moving the kept values into Document.MonetaryValues. Each kept value
 * gets a currency label from a definition, from a noun near the amount, or from table headers.
 * IdentifyTextCurrencyMismatch raises INCORRECT_CURR_STYLE when a symbol and a currency word in
 * one value disagree and Configuration.Configuration.Instance.MakeFlags_incu is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Works on the single provision given to its constructor. Accepted values go to
    /// Document.MonetaryValues, which is reached statically and so is shared by every instance of
    /// this class.
    /// </summary>
    public class MonetaryValueFinder
    {
        /// <summary>
        /// The provision being processed
        /// </summary>
        private Provision provision;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prov">The provision being analyzed</param>
        public MonetaryValueFinder(Provision prov)
        {
            // Null is accepted here; IdentifyMonetaryValues then collects no jargons and returns
            // without doing anything.
            provision = prov;
        }

        /// <summary>
        /// Identifies Monetary values for current provision
        /// </summary>
        public void IdentifyMonetaryValues()
        {
            // Holds the span built for the current jargon until it is added to
            // provision.MonetaryValues; nothing reads it after that.
            MainElement currencyJargon = null;

            // Collects the MonetaryValues-type jargons found inside the location of each jargon of
            // the provision. A jargon that already lies inside a stored span is skipped by the
            // containment test in the loop below.
            JargonList currencyJargonsAll = new JargonList();
            if (provision != null && provision.JargonList.Count > 0)
            {
                foreach (var jargon in provision.JargonList)
                {
                    provision.JargonList.FindAllJargonsWithinLocation(jargon.Location, JargonType.MonetaryValues, ref currencyJargonsAll);
                }
            }

            // With no monetary-value jargons, neither the provision list nor the document list is
            // touched.
            if (currencyJargonsAll.Count > 0)
            {
                // The empty catch at the end absorbs any exception from here on. A failing lookup
                // therefore stops this provision part-way, while spans and document values added
                // before the failure stay in place.
                try
                {
                    WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
                    // True means keep scanning: each while loop below runs while it is true, and a
                    // step sets it false to stop.
                    bool isFinished = true;

                    //identify starting and end location
                    foreach (Element jarg in currencyJargonsAll)
                    {
                        // Jargons already covered by a stored span are skipped, so the same amount
                        // is not built twice.
                        if (!provision.MonetaryValues.Any(x => jarg.Location.ContainedIn(x.Location)))
                        {
                            // Reset for every jargon, so that its left walk, or for symbols its
                            // right walk, starts running.
                            isFinished = true;
                            // Word codes of the jargon's sentence. Every offset below indexes this
                            // array, so a span never leaves the sentence it starts in.
                            UIntArray codeArray = provision.Sentences[jarg.Location.Start.OffsetSentence].OriginalWordCodes;
                            int currencyStartOffsetWord = jarg.Location.Start.OffsetWord;
                            int currencyEndOffsetWord = jarg.Location.End.OffsetWord;

                            // The left walk runs only for word-form currencies; Symbol jargons and
                            // the word "cent" keep their own start. That walk can only end by
                            // setting isFinished false, so for word-form currencies the right-hand
                            // walk below is skipped and their span can grow only to the left.
                            if (!((Jargon)jarg).HasType(JargonTypes.Symbol) && jarg.GetElementText().ToLower() != "cent")
                            {
                                Location jargLocation = jarg.Location;
                                Location newJargonLocation = new Location();
                                //checking jargonUnitActivity left of the currency Symbol.
                                while (isFinished)
                                {
                                    // Looks up to two words before the current start for a
                                    // MonetaryUnits jargon. Each hit becomes the new search point
                                    // and the search repeats, so a run of unit words is taken in
                                    // one after another.
                                    Jargon jargonUnitActivity = provision.JargonList.FindJargonTypeBefore(JargonTypes.MonetaryUnits, jargLocation.Start, 2);
                                    if (jargonUnitActivity != null)
                                    {
                                        isFinished = true;
                                        jargLocation = jargonUnitActivity.Location;
                                        newJargonLocation = jargLocation;
                                    }
                                    else
                                    {
                                        // With no unit found, a start word made only of
                                        // underscores (a blank) moves the search point one word
                                        // left. This only changes where the next unit search
                                        // begins; currencyStartOffsetWord itself moves only to a
                                        // unit that was found.
                                        if (wordEncoder.Decode((int)codeArray[jargLocation.Start.OffsetWord])
                                            .ToCharArray()
                                            .All(x => x.Equals('_')))
                                        {
                                            isFinished = true;
                                            jargLocation.Start.OffsetWord = jargLocation.Start.OffsetWord - 1;

                                        }
                                        else
                                        {
                                            isFinished = false;
                                            // On stopping, the end is the jargon's own end and the
                                            // start becomes the leftmost unit found. Example: a
                                            // jargon at words 6 to 7 with a MonetaryUnits jargon
                                            // starting at word 4 gives start 4 and end 7.
                                            currencyEndOffsetWord = jarg.Location.End.OffsetWord;
                                            
                                            if (newJargonLocation.Start.OffsetWord != 0)
                                            {
                                                currencyStartOffsetWord = newJargonLocation.Start.OffsetWord;
                                            }
                                        }
                                    }
                                }
                            }

                            // True between a '[' and its ']', so that words inside the bracket,
                            // which would otherwise stop the scan, are taken into the span.
                            bool isOpenBracketNext = false;
                            // Each pass looks one word past the current end, and the scan stops at
                            // the last word of the sentence. The end offset always names the last
                            // word taken.
                            while (isFinished && (codeArray.Count() - 1 > currencyEndOffsetWord))
                            {
                                string _currentWord = wordEncoder.Decode((int)codeArray[currencyEndOffsetWord + 1]);
                                // Numbers, underscore blanks and the placeholder "xx" each extend
                                // the span by one word. Example: "$" at word 2, a number at 3 and
                                // "xx" at 4 give end 4.
                                if (wordEncoder.IsNumber((int)codeArray[currencyEndOffsetWord + 1]) || _currentWord
                                        .ToCharArray()
                                        .All(x => x.Equals('_')) || (_currentWord.Equals("xx")))
                                {
                                    isFinished = true;
                                    currencyEndOffsetWord += 1;
                                }
                                else if ((wordEncoder.IsDatePunc((int)codeArray[currencyEndOffsetWord + 1])))
                                {
                                    // Date punctuation directly after the jargon ends the span
                                    // unless the word after it contains "eur" and either holds a
                                    // digit or is followed by '['; in that case both words are
                                    // taken. Date punctuation met once the end has moved past the
                                    // jargon is taken as one more word.
                                    if (currencyEndOffsetWord == jarg.Location.End.OffsetWord)
                                    {
                                        // Reads two and three words ahead only when they exist in
                                        // the sentence.
                                        if (codeArray.Count() > currencyEndOffsetWord + 2 && wordEncoder.Decode((int)codeArray[currencyEndOffsetWord + 2]).ToLower().Contains("eur") && 
                                            (wordEncoder.Decode((int)codeArray[currencyEndOffsetWord + 2])
                                            .Any(c => char.IsDigit(c)) || (codeArray.Count() > currencyEndOffsetWord + 3 && StringUtil.IsCharacter(wordEncoder.Decode((int)codeArray[currencyEndOffsetWord + 3]), '['))))
                                        {
                                            currencyEndOffsetWord += 2;
                                            // Jumps over the punctuation and the "eur" word, then
                                            // re-tests the loop condition from there.
                                            continue;
                                        }
                                        else
                                        {
                                            //Symbol comes with Datepunc like $ 10000000 .the . is datepunc. So IsCurrency should return false at this point.
                                            isFinished = false;
                                        }
                                    }
                                    else
                                    {
                                        currencyEndOffsetWord += 1;
                                    }
                                }
                                else if (StringUtil.IsCharacter(_currentWord, '['))
                                {
                                    // An opening bracket is taken and switches the scan into
                                    // bracket mode.
                                    isFinished = true;
                                    isOpenBracketNext = true;
                                    currencyEndOffsetWord += 1;
                                }
                                else if (isOpenBracketNext && StringUtil.IsCharacter(_currentWord, ']'))
                                {
                                    // The matching closing bracket is taken and ends the scan, so
                                    // a "[ ... ]" after an amount lies wholly inside the span.
                                    isFinished = false;
                                    isOpenBracketNext = false;
                                    currencyEndOffsetWord += 1;
                                }
                                else
                                {
                                    //checking jargon units at after End offset word. like $ 7,500 s - over. 
                                    Jargon jargonUnitActivity = provision.JargonList.FindJargonTypeAt(JargonTypes.MonetaryUnits, jarg.Location.Start.OffsetSentence, currencyEndOffsetWord);
                                    // For any other word, a MonetaryUnits jargon at the current
                                    // end word adds one word, and a MonetaryUnitsInNoun jargon at
                                    // that unit's end adds another. Outside a bracket the scan
                                    // then stops; inside one, this word is taken too and the scan
                                    // goes on toward ']'.
                                    if (jargonUnitActivity != null)
                                    {
                                        if (provision.JargonList.FindJargonTypeAt(JargonTypes.MonetaryUnitsInNoun, jargonUnitActivity.Location.End) != null)
                                        {
                                            currencyEndOffsetWord++;
                                        }
                                        currencyEndOffsetWord++;
                                    }

                                    if (!isOpenBracketNext)
                                    {
                                        isFinished = false;
                                    }
                                    else
                                    {
                                        currencyEndOffsetWord += 1;
                                    }
                                }
                            }

                            // Only spans longer than one word are stored. A lone symbol, or a
                            // currency word with no unit before it, gives equal start and end and
                            // is dropped, while "$" at word 2 and a number at word 3 give a span
                            // from 2 to 3.
                            if (currencyStartOffsetWord < currencyEndOffsetWord)
                            {
                                isFinished = false;
                                // The flag was just set false, so this body runs whenever the
                                // length test passes.
                                if (!isFinished)
                                {
                                    currencyJargon = new MainElement(provision, LocationType.MONETARY_VALUE, jarg.Location.Start.OffsetSentence, currencyStartOffsetWord, jarg.Location.Start.OffsetSentence, currencyEndOffsetWord);
                                    Location currloc = new Location(LocationType.MONETARY_VALUE);
                                    provision.InitLocation(ref currloc, jarg.Location.Start.OffsetSentence, currencyStartOffsetWord, jarg.Location.Start.OffsetSentence, currencyEndOffsetWord - 1);
                                    // Stored on the provision only; a value reaches
                                    // Document.MonetaryValues only through the merge or orphan
                                    // pass below.
                                    provision.MonetaryValues.Add(currencyJargon);
                                }
                            }
                        }
                    }
                    // Second pass: each step removes one or two entries from
                    // provision.MonetaryValues, either by merging a pair or by an orphan check,
                    // and then restarts from the front.
                    if (provision.MonetaryValues.Count > 0)
                    {
                        // Merge the monetary values present in separate sentences. Ex $1,000 [ min text min text][ max text max text] $3,000
                        int currencyEndOffsetWord = 0;
                        // Both offsets are set by CaclculateStartandEndLocation and carried
                        // between merges. The start keeps its previous value whenever that helper
                        // leaves it unassigned.
                        int currencyStartOffsetWord = 0;

                        // sentenceIndex indexes provision.MonetaryValues, not sentences. It is set
                        // to -1 after each removal, so the loop's increment restarts the scan at 0
                        // over the shortened list.
                        for (int sentenceIndex = 0; sentenceIndex <= provision.MonetaryValues.Count - 1; sentenceIndex++)
                        {
                            UIntArray codeArray = provision.Sentences[provision.MonetaryValues[sentenceIndex].Location.Start.OffsetSentence].OriginalWordCodes;
                            // When sentenceIndex is the last index there is no next value, so the
                            // value goes straight to the orphan check below.
                            if (sentenceIndex + 1 < provision.MonetaryValues.Count && provision.MonetaryValues[sentenceIndex + 1] != null)
                            {
                                // Two values touch when the next one starts on the current end
                                // word or on the word after it; only word offsets are compared. A
                                // value that does not touch its successor is passed over for now
                                // and handled once it becomes the last entry.
                                if ((provision.MonetaryValues[sentenceIndex].Location.End.OffsetWord + 1 == provision.MonetaryValues[sentenceIndex + 1].Location.Start.OffsetWord) ||
                                    (provision.MonetaryValues[sentenceIndex].Location.End.OffsetWord == provision.MonetaryValues[sentenceIndex + 1].Location.Start.OffsetWord))
                                {
                                    // The word one past the current value's end decides how the
                                    // pair is handled: a '[', '(' or ')' there means the two are
                                    // merged.
                                    string nextword = provision.MonetaryValues[sentenceIndex].GetWordAt(1, LocPointType.locPointEnd);
                                    // A touching pair joined by anything else is not merged, and
                                    // the current value goes to the orphan check instead. A
                                    // bracketed pair with neither a Symbol nor a
                                    // MonetaryUnitsInNoun jargon is left in place for a later
                                    // pass.
                                    if (StringUtil.IsCharacter(nextword, '[') || StringUtil.IsCharacter(nextword, '(') || StringUtil.IsCharacter(nextword, ')'))
                                    {
                                        // Symbol branch: the merged span runs from the start found
                                        // by CaclculateStartandEndLocation's left walk to the
                                        // second value's end. It is labelled, added to the
                                        // document list unconditionally and checked for a
                                        // symbol/word mismatch.
                                        if (provision.MonetaryValues[sentenceIndex].ContainsJargon(JargonTypes.Symbol))
                                        {
                                            Location startLocation = provision.MonetaryValues[sentenceIndex].Location;
                                            Location endLocation = provision.MonetaryValues[sentenceIndex + 1].Location;

                                            CaclculateStartandEndLocation(ref startLocation, ref endLocation, ref currencyEndOffsetWord, ref currencyStartOffsetWord,
                                                codeArray, wordEncoder);
                                            MainElement currency = new MainElement(provision, LocationType.MONETARY_VALUE, startLocation.Start.OffsetSentence, currencyStartOffsetWord, startLocation.Start.OffsetSentence, currencyEndOffsetWord);
                                            Location ccurrloc = new Location(LocationType.MONETARY_VALUE);
                                            provision.InitLocation(ref ccurrloc, startLocation.Start.OffsetSentence, currencyStartOffsetWord, startLocation.Start.OffsetSentence, currencyEndOffsetWord - 1);
                                            currency.CurrencyLabel = IdentifyCurrencyLabel(currency, provision);
                                            Document.MonetaryValues.Add(currency);
                                            if (IdentifyTextCurrencyMismatch(provision, currency))
                                            {
                                                if (Configuration.Configuration.Instance.MakeFlags_incu)
                                                {
                                                    DocumentRoot.Document.MakeError(ErrorType.INCORRECT_CURR_STYLE, currency);
                                                }
                                            }
                                            // The later index is removed first, so that
                                            // sentenceIndex still names the first value of the
                                            // pair.
                                            provision.MonetaryValues.RemoveAt(sentenceIndex + 1);
                                            provision.MonetaryValues.RemoveAt(sentenceIndex);
                                            sentenceIndex = -1;
                                        }
                                        else if (provision.MonetaryValues[sentenceIndex].ContainsJargon(JargonTypes.MonetaryUnitsInNoun))
                                        {
                                            // Noun-unit branch: built like the Symbol branch, but
                                            // the element ends one word past the second value's
                                            // end. Its label is dropped when it contains the text
                                            // of any value still in provision.MonetaryValues,
                                            // including the two being merged, so an amount is
                                            // never kept as its own label.
                                            Location startLocation = provision.MonetaryValues[sentenceIndex].Location;
                                            Location endLocation = provision.MonetaryValues[sentenceIndex + 1].Location;

                                            CaclculateStartandEndLocation(ref startLocation, ref endLocation, ref currencyEndOffsetWord, ref currencyStartOffsetWord,
                                                codeArray, wordEncoder);
                                            MainElement MonetaryText = new MainElement(provision, LocationType.MONETARY_VALUE, provision.MonetaryValues[sentenceIndex].Location.Start.OffsetSentence, currencyStartOffsetWord, provision.MonetaryValues[sentenceIndex].Location.Start.OffsetSentence, provision.MonetaryValues[sentenceIndex + 1].Location.End.OffsetWord + 1);
                                            Location cloc = new Location(LocationType.MONETARY_VALUE);
                                            provision.InitLocation(ref cloc, provision.MonetaryValues[sentenceIndex].Location.Start.OffsetSentence, currencyStartOffsetWord, provision.MonetaryValues[sentenceIndex].Location.Start.OffsetSentence, currencyEndOffsetWord - 1);
                                            MonetaryText.CurrencyLabel = IdentifyCurrencyLabel(MonetaryText, provision);
                                            

                                            if (provision.MonetaryValues.Any(x => MonetaryText.CurrencyLabel != null && MonetaryText.CurrencyLabel.Contains(x.GetElementText())))
                                            {
                                                MonetaryText.CurrencyLabel = null;
                                            }

                                            Document.MonetaryValues.Add(MonetaryText);

                                            if (IdentifyTextCurrencyMismatch(provision, MonetaryText))
                                            {
                                                if (Configuration.Configuration.Instance.MakeFlags_incu)
                                                {
                                                    DocumentRoot.Document.MakeError(ErrorType.INCORRECT_CURR_STYLE, MonetaryText);
                                                }
                                            }

                                            provision.MonetaryValues.RemoveAt(sentenceIndex + 1);
                                            provision.MonetaryValues.RemoveAt(sentenceIndex);
                                            sentenceIndex = -1;
                                        }
                                    }
                                    else
                                    {
                                        // CheckOrphanValue removes the value from the provision
                                        // list whatever it decides, so the restart always faces a
                                        // shorter list.
                                        CheckOrphanValue(provision.MonetaryValues[sentenceIndex], provision.MonetaryValues[sentenceIndex].Location.Start.OffsetWord, provision.MonetaryValues[sentenceIndex].Location.End.OffsetWord, currencyJargonsAll);
                                        sentenceIndex = -1;
                                    }
                                }
                            }
                            else
                            {
                                // The last entry, or one with a null successor, has nothing to
                                // merge with, so it is orphan-checked and removed.
                                CheckOrphanValue(provision.MonetaryValues[sentenceIndex], provision.MonetaryValues[sentenceIndex].Location.Start.OffsetWord, provision.MonetaryValues[sentenceIndex].Location.End.OffsetWord, currencyJargonsAll);
                                sentenceIndex = -1;
                            }

                        }
                    }



                }
                catch { }

            }

        }

        /// <summary>
        /// Checks the monetary values are orphans.
        /// </summary>
        /// <param name="MonetoryValue">The monetory value held.</param>
        /// <param name="StartOffsetWord">The start offset word.</param>
        /// <param name="EndOffsetWord">The end offset word.</param>
        /// <param name="JargList">All identified jargons.</param>
        private void CheckOrphanValue(MainElement MonetoryValue, int StartOffsetWord, int EndOffsetWord, JargonList JargList)
        {
            // Gathers the currency context around the value: a MonetaryUnitsInNoun jargon up to
            // two words before it, a Symbol up to three words before, a MonetaryUnits jargon up to
            // two words after and a Symbol up to two words after.
            Jargon previousCurrencyJargonValue = provision.JargonList.FindJargonTypeBefore(JargonTypes.MonetaryUnitsInNoun, MonetoryValue.Location.Start, 2);
            Jargon previousSymbolJargonValue = provision.JargonList.FindJargonTypeBefore(JargonTypes.Symbol, MonetoryValue.Location.Start, 3);
            Jargon nextJargonUnit = provision.JargonList.FindJargonTypeFrom(JargonTypes.MonetaryUnits, MonetoryValue.Location.End, 2);
            Jargon nextSymbolJargonValue = provision.JargonList.FindJargonTypeFrom(JargonTypes.Symbol, MonetoryValue.Location.End, 2);

            //if the monetary vale have element before it with jargontype "Symbol" in it then consider none of that as a monetaryValue.
            if ((previousCurrencyJargonValue == null && previousSymbolJargonValue == null && nextJargonUnit == null && nextSymbolJargonValue == null) ||

                ((nextSymbolJargonValue != null && provision.MonetaryValues.Any(x => x.Location.Start.OffsetWord == MonetoryValue.Location.End.OffsetWord || x.Location.Start.OffsetWord == MonetoryValue.Location.End.OffsetWord + 1)) ||
                
                (previousSymbolJargonValue != null && (Document.MonetaryValues.Any(x => (x.Location.End.OffsetWord == MonetoryValue.Location.Start.OffsetWord || x.Location.End.OffsetWord + 1 == MonetoryValue.Location.Start.OffsetWord))
                    || (!Document.MonetaryValues.Any(x => previousSymbolJargonValue.Location.ContainedIn(x.Location))))) ||

                (previousCurrencyJargonValue != null && !Document.MonetaryValues.Any(x => previousCurrencyJargonValue.Location.ContainedIn(x.Location)))
                ) 

                && MonetoryValue.ContainsJargon(JargonTypes.Symbol))
            {
                // Reached only for values holding a Symbol jargon, and only when one of these
                // holds: no currency jargon surrounds the value; a following symbol sits next to
                // another provision value; a preceding symbol touches a document value or lies
                // outside every document value; or a preceding noun unit lies outside every
                // document value. Any other value is only removed from the provision list.
                MainElement MonetaryText = new MainElement(provision, LocationType.MONETARY_VALUE, MonetoryValue.Location.Start.OffsetSentence, MonetoryValue.Location.Start.OffsetWord, MonetoryValue.Location.Start.OffsetSentence, MonetoryValue.Location.End.OffsetWord);
                Location cloc = new Location(LocationType.MONETARY_VALUE);
                provision.InitLocation(ref cloc, MonetoryValue.Location.Start.OffsetSentence, StartOffsetWord, MonetoryValue.Location.Start.OffsetSentence, EndOffsetWord - 1);
                // A span whose text matches one of the collected currency jargons is a bare
                // currency mark and is not added here. Only a longer amount gets a label and a
                // place in the document list.
                if (!JargList.Any(z => z.CompareText(MonetaryText)))
                {
                    MonetaryText.CurrencyLabel = IdentifyCurrencyLabel(MonetaryText, provision);
                    // In a table cell where the text gave no label, the label is taken from the
                    // table headers instead.
                    if (provision.IsTableProvision && MonetaryText.CurrencyLabel == null)
                    {
                        MonetaryText.CurrencyLabel = FindLabelForTableCurrencyValues(MonetaryText, provision);
                    }
                    // Skips the add when an equal element is already in the document list.
                    if(!Document.MonetaryValues.ContainsElement(MonetaryText))
                    {
                        Document.MonetaryValues.Add(MonetaryText);
                    }
                    
                    if (IdentifyTextCurrencyMismatch(provision, MonetaryText))
                    {
                        if (Configuration.Configuration.Instance.MakeFlags_incu)
                        {
                            DocumentRoot.Document.MakeError(ErrorType.INCORRECT_CURR_STYLE, MonetaryText);
                        }
                    }
                }
                else
                {
                    // A bare currency mark alone in a one- or two-word table cell is joined with
                    // the next cell when that cell holds figures. The value's location is expanded
                    // over the next provision, flagged PrevParaHaveCurrSymbol, labelled from that
                    // cell's table headers and added to the document list.
                    if (provision.IsTableProvision)
                    {
                        if (provision.GetWordCount() == 1 || provision.GetWordCount() == 2)
                        {
                            //checking Next curr
                            if ((provision.Next != null) && (provision.Next.Provision != null))
                            {
                                if (provision.Next.Provision.GetWordCount() > 0)
                                {
                                    bool isCurrency = false;
                                    Provision currencyProvision = provision.Next.Provision;

                                    UIntArray codeArray = new UIntArray();
                                    currencyProvision.GetOriginalWordCodes(ref codeArray);
                                    foreach (uint code in codeArray)
                                    {
                                        if (currencyProvision.Encoder.IsNumber((int)code) || currencyProvision.Encoder.IsDatePunc((int)code))
                                        {
                                            isCurrency = true;
                                        }
                                        else
                                        {
                                            isCurrency = false;
                                        }
                                    }
                                    if (isCurrency == true)
                                    {

                                        // Rebuilt on the next cell so the label is looked up
                                        // there. FindLabelForTableCurrencyValues then sees a
                                        // provision other than this one and takes its first-row
                                        // path.
                                        MonetaryText = new MainElement(currencyProvision, LocationType.MONETARY_VALUE, currencyProvision.Location.Start.OffsetSentence,
                                            currencyProvision.Location.Start.OffsetWord, currencyProvision.Location.Start.OffsetSentence, currencyProvision.Location.End.OffsetWord);

                                        cloc = new Location(LocationType.MONETARY_VALUE);
                                        currencyProvision.InitLocation(ref cloc, currencyProvision.Location.Start.OffsetSentence, currencyProvision.Location.Start.OffsetWord,
                                            currencyProvision.Location.Start.OffsetSentence, currencyProvision.Location.End.OffsetWord - 1);

                                        MonetoryValue.Location.Expand(cloc);
                                        MonetoryValue.PrevParaHaveCurrSymbol = true;
                                        MonetoryValue.CurrencyLabel = FindLabelForTableCurrencyValues(MonetaryText, currencyProvision);
                                        Document.MonetaryValues.Add(MonetoryValue);
                                    }
                                }
                            }
                        }


                    }
                }
            }
            // Runs whatever was decided above, so every call shrinks provision.MonetaryValues by
            // this value.
            provision.MonetaryValues.Remove(MonetoryValue);
        }

        /// <summary>
        /// Identifies the text currency mismatch.
        /// </summary>
        /// <param name="prov">The prov.</param>
        /// <param name="currency">The currency.</param>
        /// <returns></returns>
        public bool IdentifyTextCurrencyMismatch(Provision prov, MainElement currency)
        {
            // Returns true for a mismatch. The table maps each symbol spelling to the names and
            // codes it may appear with. Keys are matched exactly, so only these lower-case symbol
            // spellings are recognised.
            bool returnResult = false;
            List<string> currencyList = new List<string>();
            Dictionary<string, List<string>> currencyValidation = new Dictionary<string, List<string> >
            {
                {"$", new List<string>()},
                {"$ .", new List<string>()},
                {"€", new List<string>()},
                {"£", new List<string>()},
                {"c$", new List<string>()},
                {"can$", new List<string>()},
                {"a$", new List<string>()},
                {"au$", new List<string>()},
                 {"nz$",new List<string> ()}
            };
            currencyValidation["$"].Add("Dollars");
            currencyValidation["$"].Add("USD");
            currencyValidation["$ ."].Add("Dollars");
            currencyValidation["$ ."].Add("USD");
            currencyValidation["€"].Add("Euros");
            currencyValidation["€"].Add("EUR");
            currencyValidation["£"].Add("Pounds");
            currencyValidation["£"].Add("GBP");
            currencyValidation["c$"].Add("CAD");
            currencyValidation["can$"].Add("CAD");
            currencyValidation["a$"].Add("AUD");
            currencyValidation["au$"].Add("AUD");
            currencyValidation["nz$"].Add("NZD");
            // Find all currency jargon types in the current currency location
            JargonList elements = new JargonList();            
            prov.JargonList.FindAllJargonsWithinLocation(currency.Location, JargonType.MonetaryValues, ref elements);
            // Needs at least two monetary-value jargons inside the value; with zero or one there
            // is nothing to compare and the result is false.
            if (elements.Count > 1)
            {
                string firstEle = elements.First().GetElementText();
                // The same single-character symbol repeated, such as "$" twice, is not a mismatch.
                if (elements.All(element => element.GetElementText().Length == 1 && element.GetElementText() == firstEle))
                {
                    return false;
                }
                // Only the first two jargons are compared. When the first is a known symbol, the
                // second must appear, ignoring case, inside one of its allowed names: "€" with
                // "eur" passes because "euros" contains it, while "$" with "EUR" fails against
                // "dollars" and "usd" and returns true.
                if (currencyValidation.TryGetValue(elements[0].GetElementText(), out currencyList))
                {
                    if (!currencyList.Any(x => x.ToLower().Contains(elements[1].GetElementText().ToLower())))
                    {
                        returnResult = true;
                    }
                }
                else if (currencyValidation.TryGetValue(elements[1].GetElementText(), out currencyList))
                {
                    // Otherwise the second jargon may be the symbol and the first the word. If
                    // neither is a known symbol, the result stays false.
                    if (!currencyList.Any(x => x.ToLower().Contains(elements[0].GetElementText().ToLower())))
                    {
                        returnResult = true;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Caclculates the start and end location.
        /// </summary>
        /// <param name="startLocation">The start location.</param>
        /// <param name="endLocation">The end location.</param>
        /// <param name="currencyEndOffsetWord">The currency end offset word.</param>
        /// <param name="currencyStartOffsetWord">The currency start offset word.</param>
        /// <param name="codeArray">The code array.</param>
        /// <param name="encoder"></param>
        private void CaclculateStartandEndLocation(ref Location startLocation, ref Location endLocation, ref int currencyEndOffsetWord, ref int currencyStartOffsetWord, UIntArray codeArray, WordEncoder encoder)
        {
            // Walks left from the first value's start like the left walk in
            // IdentifyMonetaryValues, but also steps over numbers, "/", punctuation, "no" and
            // "xx". The start lands on the word that stops the walk.
            bool isFinished;
            isFinished = true;
            while (isFinished)
            {
                // Each MonetaryUnits jargon within two words before the start becomes the new
                // start location, and the search repeats from there.
                Jargon jargonUnitActivity = provision.JargonList.FindJargonTypeBefore(JargonTypes.MonetaryUnits, startLocation.Start, 2);
                if (jargonUnitActivity != null)
                {
                    isFinished = true;
                    startLocation = jargonUnitActivity.Location;
                }
                else
                {
                    // The word examined is the one at the current start itself, so the first
                    // value's own leading number or punctuation is stepped over. Example: word 5 a
                    // number, word 4 "xx" and word 3 an ordinary word move the start 5 to 4 to 3,
                    // where it stops.
                    string sourceWord = encoder.Decode((int)codeArray[startLocation.Start.OffsetWord]);
                    if (encoder.IsNumber((int)codeArray[startLocation.Start.OffsetWord]) || (sourceWord.Equals("/") || encoder.IsPunctuation((int)codeArray[startLocation.Start.OffsetWord])) || sourceWord.ToLower() == "no"
                        || sourceWord.ToLower() == "xx")
                    {
                        isFinished = true;

                        startLocation.Start.OffsetWord = startLocation.Start.OffsetWord - 1;

                    }
                    else
                    {
                        isFinished = false;
                        // The end comes from the second value's end. The start is written only
                        // when the second value's start word is non-zero; otherwise the caller's
                        // previous start stays.
                        currencyEndOffsetWord = endLocation.End.OffsetWord;

                        if (endLocation.Start.OffsetWord != 0)
                        {
                            currencyStartOffsetWord = startLocation.Start.OffsetWord;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the monetary value having the correct currency label .
        /// </summary>
        /// <param name="currency">The currency.</param>
        /// <param name="provision">The provision.</param>
        public string IdentifyCurrencyLabel(MainElement currency, Provision provision)
        {
            // Definitions take precedence; failing those, a label is built around a Noun jargon
            // before the amount, then around one after it. The amount is first trimmed of a
            // leading bracket, parenthesis or comma and of a trailing comma or full stop.
            Element definedPhrase = null;
            string currencyLabel = null;
            currency = (MainElement)RemovePunctuationFromStartAndEnd(currency);
            // The first definition holding a Noun jargon is used, unless it sits in another
            // sentence and some definition shares the currency's sentence; in that case the
            // definition in the currency's sentence is returned.
            if (provision.Definitions.Count > 0)
            {
                MainElementList Definitions = provision.Definitions;
                foreach (MainElement defCurr in Definitions)
                {
                    if (definedPhrase == null && defCurr.ContainsJargon(JargonTypes.Noun))
                    {
                        definedPhrase = RemovePunctuationFromStartAndEnd(defCurr);
                    }
                        
                    
                }
                if (definedPhrase != null && currency.Location.Start.OffsetSentence != definedPhrase.Location.Start.OffsetSentence && Definitions.Any(x => x.Location.Start.OffsetSentence == currency.Location.Start.OffsetSentence)) 
                {
                    definedPhrase = Definitions.Find(x => x.Location.Start.OffsetSentence == currency.Location.Start.OffsetSentence);
                }
                if (definedPhrase != null)
                {
                    return definedPhrase.GetElementText();
                }
            }

            // parentPos marks the last word the label may reach, and offset collects the count
            // from NextWordofCurrencyLabel.
            Jargon ActivityJargon = null;
            int offset = 0;
            JargonList jargonList = provision.JargonList;
            int parentPos = 0;
        
           UIntArray codeArray = provision.Sentences[currency.Location.Start.OffsetSentence].OriginalWordCodes;
           ActivityJargon = jargonList.FindJargonTypeBefore(JargonTypes.Noun, currency.Location.Start);
            if (ActivityJargon != null)
            {
                parentPos = ActivityJargon.Location.End.OffsetWord;
                Jargon Preparationjargon = jargonList.FindJargonTypeFrom(JargonTypes.Preposition, ActivityJargon.Location.End);

                // When a preposition starts where the noun ends, the label may run past the
                // preposition, or past an Anotations jargon right after it, and over the
                // capitalised words NextWordofCurrencyLabel counts; if none are counted it ends at
                // the noun. Example: noun end 3, preposition at 3, parentPos 4, capitalised words
                // at 5 and 6: offset 2, parentPos 6.
                if ((Preparationjargon != null) && (ActivityJargon.Location.End.OffsetWord == Preparationjargon.Location.Start.OffsetWord))
                {
                   parentPos = parentPos + 1;
                    Jargon AND = jargonList.FindJargonTypeFrom(JargonTypes.Anotations, Preparationjargon.Location.End, 1);
                     if (AND != null)
                        parentPos = Preparationjargon.Location.End.OffsetWord + 1; // Because preparation jargon only has one word
                    // Counting runs from the current parentPos when an annotation follows with no
                    // And jargon after it, or when no And jargon follows the preposition. When And
                    // follows the preposition and no annotation does, one more word is skipped
                    // before counting.
                    if ((AND != null) && (jargonList.FindJargonTypeFrom(JargonTypes.And, AND.Location.End, 1) == null) ||
                        (jargonList.FindJargonTypeFrom(JargonTypes.And, Preparationjargon.Location.End, 1) == null))
                    {
                        NextWordofCurrencyLabel(currency, parentPos, ref offset);
                    }
                    if ((AND == null) && (jargonList.FindJargonTypeFrom(JargonTypes.And, Preparationjargon.Location.End, 1) != null))
                    {
                        parentPos = parentPos + 1;
                        NextWordofCurrencyLabel(currency, parentPos, ref offset);
                    }
                    if (offset > 0)
                    {
                        parentPos =  parentPos + offset;
                    }
                    else
                    {
                        parentPos = ActivityJargon.Location.End.OffsetWord;
                    }
                    // offset is a running count passed by reference, so it is cleared before its
                    // next use.
                    offset = 0;
                }

                // FindWordAtLeft builds the text from around the noun up to parentPos and may also
                // set definedPhrase.
                currencyLabel = FindWordAtLeft(ActivityJargon, parentPos, currency, ref definedPhrase);
            }
            // With no noun before the amount, a noun after it is tried, and a label is built only
            // when a preposition is found from that noun's start.
            if (ActivityJargon == null)
            {
                ActivityJargon = jargonList.FindJargonTypeFrom(JargonTypes.Noun, currency.Location.End);
                if (ActivityJargon != null)
                {
                    Jargon Preparationjargon = jargonList.FindJargonTypeFrom(JargonTypes.Preposition, ActivityJargon.Location.Start);
                    if (Preparationjargon != null)
                    {
                        parentPos = (Preparationjargon != null) ? Preparationjargon.Location.End.OffsetWord : ActivityJargon.Location.End.OffsetWord;

                        Jargon AND = (Preparationjargon != null) ? jargonList.FindJargonTypeFrom(JargonTypes.Anotations, Preparationjargon.Location.End, 1) : null;
                        if (Preparationjargon != null)
                        {
                            if (AND != null)
                                parentPos = Preparationjargon.Location.End.OffsetWord + 1;
                            parentPos = (Preparationjargon.Location.End.OffsetWord != parentPos) ? parentPos : Preparationjargon.Location.End.OffsetWord;
                             NextWordofCurrencyLabel(currency, parentPos, ref offset);
                            // As before, counted capitalised words extend the end past the
                            // preposition; with none counted, the label ends at the noun.
                            parentPos = (offset > 0) ? parentPos + offset : ActivityJargon.Location.End.OffsetWord;
                            offset = 0;
                        }
                        currencyLabel = FindWordAtLeft(ActivityJargon, parentPos, currency, ref definedPhrase);
                    }
                }
            }
            return currencyLabel;
        }

        /// <summary>
        /// Nexts the word of currency label.
        /// </summary>
        /// <param name="currency">The currency.</param>
        /// <param name="endOffsetWord">The end offset word.</param>
        /// <param name="offset">The offset.</param>
        private void NextWordofCurrencyLabel(MainElement currency, int endOffsetWord, ref int offset)
        {
            // Adds to offset the length of a run of date punctuation or initial-capital words
            // after endOffsetWord; offset is added to, never reset. A plain word right after
            // endOffsetWord is passed over; from the second word on, a plain word stops the count,
            // and a number stops it at any position. Example: endOffsetWord 4, words 5 and 6
            // capitalised, word 7 plain: offset grows by 2.
            UIntArray codeArray = provision.Sentences[currency.Location.Start.OffsetSentence].OriginalWordCodes;
            int offSet = 0;
            bool isFinished = true;
            while (isFinished)
            {

                offSet += 1;
                uint codeGuess = codeArray[endOffsetWord + offSet];
                ElementCapsType wordCaps = ElementAttributes.GetWordWithYearCaps(Jargons.Instance.WordEncoder.Decode((int)codeGuess));
                if (provision.Encoder.IsDatePunc((int)codeGuess) ||
                    wordCaps == ElementCapsType.InitialCaps)
                {
                    offset += 1;
                }
                else if (provision.Encoder.IsNumber((int)codeGuess))
                {
                    isFinished = false;
                }
                else if (offSet >= 2 && offset == 0)
                {
                    offset = 0;
                    isFinished = false;
                }
                else if (offSet >= 2)
                {
                    isFinished = false;
                }
            }
        }
        /// <summary>
        /// The label category should be with in the same sentence where currency exists
        /// </summary>
        /// <param name="LabelStartJargon">The label start jargon.</param>
        /// <param name="endOffsetWord">The end offset word.</param>
        /// <param name="currency">The currency.</param>
        /// <param name="Label">The label.</param>
        /// <returns></returns>
        private string FindWordAtLeft(Jargon LabelStartJargon, int endOffsetWord, MainElement currency, ref Element Label)
        {
            JargonList jargList = provision.JargonList;
            bool isFinished = true;
            // The label start is looked up again in this provision's jargon list by its start
            // point, and that entry is what isProperLabel compares against.
            Jargon LabelStartJargonValue = (Jargon)jargList.Find(y => y.Location.Start == LabelStartJargon.Location.Start);
            Jargon jargActivity = null;
            int childSearchLimit = 3;

            Point childEndPos = LabelStartJargonValue.Location.Start;
            // An And jargon right before the noun marks it as one of a pair, and no label is
            // given.
            if (jargList.FindJargonTypeBefore(JargonTypes.And, childEndPos, 1) != null)
            {
                return null;
            }
            // An Anotations jargon and a singular proper noun are each looked for up to three
            // words before the noun; which of them exist selects the branch below.
            jargActivity = jargList.FindJargonTypeBefore(JargonTypes.Anotations, childEndPos, childSearchLimit);
            
            //The proposition with out parenthesis
            Jargon Pps = jargList.FindJargonTypeBefore(JargonTypes.ProperNounSingular, childEndPos, childSearchLimit);
            string activityText = null;
            // Every branch sets isFinished false, so the loop body runs once.
            while (isFinished)
            {
                // When the annotation is in the noun's sentence, the search point moves back to
                // it.
                childEndPos = ((jargActivity != null) && (childEndPos.OffsetSentence == jargActivity.Location.Start.OffsetSentence)) ?
                               jargActivity.Location.Start : LabelStartJargon.Location.Start;
                //checking for annotated label before the currency. Ex: [
                if ((jargActivity != null) && (jargActivity.HasType(JargonTypes.Anotations) && Pps == null))
                {
                    Label = new Element(provision, LocationType.UNKNOWN_ELEMENT, jargActivity.Location.Start.OffsetSentence,
                    jargActivity.Location.Start.OffsetWord + 1,
                    jargActivity.Location.Start.OffsetSentence,
                    endOffsetWord);
                    isFinished = false;
                    if (Label.GetWordCount() == 1 && jargList.FindJargonTypeBefore(JargonTypes.Noun, childEndPos, childSearchLimit) != null)
                    {
                        jargActivity = jargList.FindJargonTypeBefore(JargonTypes.Noun, childEndPos, childSearchLimit);
                        activityText = jargActivity.GetWordAt(-1, LocPointType.locPointStart) + " " + jargActivity.GetElementText() + " " + Label.GetElementText();
                    }
                    else
                    {
                        Label = isProperLabel(RemovePunctuationFromStartAndEnd(Label), LabelStartJargonValue, currency);
                        activityText = (Label != null) ? Label.GetElementText() : null;
                    }

                }
                    //Proper noun Singular
                else if (Pps != null)
                {
                    // Proper noun present: the label runs from after the annotation, or from the
                    // noun when there is no annotation, to endOffsetWord, and later lookups reach
                    // back only one word.
                    isFinished = false;
                    childSearchLimit = 1;
                   Jargon jargref = ((jargActivity != null) ? jargActivity : LabelStartJargonValue);
                    int startoffSetWord = (jargActivity != null) ? jargActivity.Location.Start.OffsetWord  + 1 : LabelStartJargonValue.Location.Start.OffsetWord;
                    Label = new Element(provision, LocationType.UNKNOWN_ELEMENT, jargref.Location.Start.OffsetSentence,
                    startoffSetWord,
                    jargref.Location.Start.OffsetSentence,
                    endOffsetWord);

                    Label = isProperLabel(RemovePunctuationFromStartAndEnd(Label), LabelStartJargonValue, currency);
                    if (Label != null)
                    {
                        childEndPos = Label.Location.Start;
                        activityText = Label.GetElementText();
                        jargActivity = jargList.FindJargonTypeBefore(JargonTypes.Anotations, childEndPos, childSearchLimit);
                        // Unless a comparative preposition directly precedes it, the label may be
                        // widened on the left. With no annotation there, a multi-word label that
                        // does not already contain the proper noun gets the proper noun as a
                        // prefix.
                        if ((jargActivity == null || (jargActivity != null && (!jargActivity.HasType(JargonTypes.ComparativePreposition)))))
                        {
                            if ((jargActivity == null && Label.GetWordCount() > 1) && (Pps != null) && (!Pps.Location.ContainedIn(Label.Location)))
                            {
                                activityText = Pps.GetElementText() + " " + activityText;
                            }
                            else if (jargActivity != null)
                            {
                                bool isListFinished = true;
                                while (isListFinished)
                                {
                                    // Looks one word back for a further annotation or conjunction.
                                    // When none is found and the current one is not an Anotations
                                    // jargon, the word before it is taken as a prefix.
                                    Jargon jargannotations = (jargActivity != null) ? jargActivity : null;
                                    childEndPos = (jargActivity != null) ? jargActivity.Location.Start : LabelStartJargon.Location.Start;
                                    jargActivity = jargList.FindJargonTypeBefore(JargonTypes.Anotations, childEndPos, childSearchLimit);
                                    jargActivity = (jargActivity == null) ? jargList.FindJargonTypeBefore(JargonTypes.Conjunction, childEndPos, childSearchLimit) : jargActivity;
                                    if ((jargActivity == null) && (!jargannotations.HasType(JargonTypes.Anotations)))
                                    {
                                        isListFinished = false;
                                        //Checking text with comma as start. like. If the current pull-out is left unchanged , 
                                        string childText = jargannotations.GetWordAt(-1, LocPointType.locPointStart);
                                        if ((childText.Length == 1) && (StringUtil.IsCharacter(childText, ',')))
                                        {
                                            if (jargList.FindJargonTypeBefore(JargonTypes.Units, childEndPos, 2) == null)
                                            {
                                                childText = jargannotations.GetWordAt(-2, LocPointType.locPointStart);
                                            }
                                        }
                                        if (childText.Length != 1 || (!(StringUtil.IsCharacter(childText, '.') ||
                                            StringUtil.IsCharacter(childText, '(') ||
                                            StringUtil.IsCharacter(childText, ')') || StringUtil.IsCharacter(childText, ','))))
                                        {
                                            int x = 0;
                                            activityText = (!int.TryParse(childText, out x)) ? (childText + " " + activityText) : activityText;
                                        }
                                    }
                                    else
                                    {
                                        isListFinished = false;
                                    }
                                }
                            }
                        }
                    }
                }
                else if ((jargActivity == null) && (Pps == null))
                {
                    // Neither an annotation nor a proper noun: the label runs from the noun's
                    // start to endOffsetWord and is vetted by isProperLabel.
                    isFinished = false;
                    jargActivity = LabelStartJargon;
                    Label = new Element(provision, LocationType.UNKNOWN_ELEMENT, jargActivity.Location.Start.OffsetSentence,
                        jargActivity.Location.Start.OffsetWord,
                        jargActivity.Location.Start.OffsetSentence, endOffsetWord);
                   
                        Label = isProperLabel(RemovePunctuationFromStartAndEnd(Label), LabelStartJargonValue, currency);

                    activityText = (Label != null) ? Label.GetElementText() : null;
                }


                else
                {
                    isFinished = false;
                }
            }
            // Null when the candidate was rejected or an And jargon came first.
            return activityText;
        }

        /// <summary>
        /// This method is for removing Brackets and commas from Start and End of an Element text 
        /// </summary>
        /// <param name="label">Elment where the punctuations to be removed</param>
        private Element RemovePunctuationFromStartAndEnd(Element label)
        {
            // Cuts at most one word from each end, through the provision's
            // ReduceWordsOfLocationLeft and ReduceWordsOfLocationRight on the element's location:
            // the first word when the text starts with '[', ')' or ',', and the last word when it
            // ends with ',' or '.'. The element passed in is returned.
            string elementText = label.GetElementText();
            if (StringUtil.StartsWith(elementText, '[') || StringUtil.StartsWith(elementText, ')') || StringUtil.StartsWith(elementText, ','))
            {
                provision.ReduceWordsOfLocationLeft(label.Location, 1);
            }
            if (StringUtil.EndsWith(elementText, ',') || StringUtil.EndsWith(elementText, '.'))
            {
                 provision.ReduceWordsOfLocationRight(label.Location, 1);
            }
            return label;
        }
        /// <summary>
        /// Check the given label is proper label for the currency
        /// </summary>
        /// <param name="Label">Label text</param>
        /// <param name="labelStartJargon">Starting jargon of the label</param>
        /// <param name="currency">Identified currency</param>
        /// <returns></returns>
        private Element isProperLabel(Element Label, Jargon labelStartJargon, MainElement currency)
        {
            // A one-word label for a one-word start jargon is dropped.
            if (Label != null)
            {
                Label = ((labelStartJargon.GetWordCount() == 1 && Label.GetWordCount() == 1)) ? null : Label;
            }
            // A label is also dropped when the amount ends strictly inside the first document
            // value found in the same paragraph and sentence.
            if (Document.MonetaryValues.Any(z => z.Location.Start.OffsetParagraph == currency.Location.Start.OffsetParagraph && z.Location.Start.OffsetSentence == currency.Location.Start.OffsetSentence))
            {
               Element currMonetoryVal = Document.MonetaryValues.Find(z => z.Location.Start.OffsetParagraph == currency.Location.Start.OffsetParagraph && z.Location.Start.OffsetSentence == currency.Location.Start.OffsetSentence);
               if(currency.Location.End.OffsetWord > currMonetoryVal.Location.Start.OffsetWord && currency.Location.End.OffsetWord < currMonetoryVal.Location.End.OffsetWord)
               {
                   Label = null;
               }
            }
            // A dropped label falls back to the start jargon itself when that jargon spans more
            // than one word; otherwise null is returned.
            if (Label == null)
            {
                Label = ((labelStartJargon.GetWordCount() > 1)) ? labelStartJargon : null;
            }
            // When the start jargon is a comparative preposition, one word is cut from the left of
            // the result.
            if (labelStartJargon.HasType(JargonTypes.ComparativePreposition))
            {
                provision.ReduceWordsOfLocationLeft(Label.Location, 1);
            }
            return Label;
        }

        /// <summary>
        /// Finds the label for table currency values.
        /// </summary>
        /// <param name="currency">The currency.</param>
        /// <param name="prov">The prov.</param>
        /// <returns></returns>
        private string FindLabelForTableCurrencyValues(MainElement currency, Provision prov)
        {
            // Returns a header cell's text when that cell holds a Noun or plural proper-noun
            // jargon, otherwise null. A first-column cell of the same row can override the result.
            string returnStr = string.Empty;
            int cellNo = prov.CellNumber;
            int tableNo = prov.TableNumber;
            int rowNo = prov.RowNumber;
            Jargon ActivityJargon = null;
            ElementList tableCollection = DocumentRoot.Document.Tables;
            Provision labelColumnProvision = new Provision();
            // Holds every table element with this table number. Below, the row of the first
            // element is treated as the header row.
            List<Element> currentTableValues = tableCollection.FindAll(x => x.Provision.TableNumber == tableNo).ToList();

            // A different provision means the amount cell joined to a currency mark in
            // CheckOrphanValue. If the first row reaches this column, its header is the first-row
            // cell one column to the left, or two when that cell is missing; otherwise it is the
            // last first-row column whose cell holds a noun jargon.
            if (!ReferenceEquals(prov, provision))
            {
                int firstRowOfTHisTable = currentTableValues[0].Provision.RowNumber;
                List<Element> firstRowElments = currentTableValues.FindAll(y => y.Provision.RowNumber == firstRowOfTHisTable).ToList();
                if (firstRowElments[firstRowElments.Count - 1].Provision.CellNumber >= cellNo)
                {
                    Element labelCell = firstRowElments.Find(z => z.Provision.CellNumber == cellNo - 1);
                    // If column cellNo-1 is missing, the cellNo-2 column is tried instead.
                    labelCell = labelCell == null ? firstRowElments.Find(z => z.Provision.CellNumber == cellNo - 2) : labelCell;
                    labelColumnProvision = labelCell != null ? labelCell.Provision : null;
                }
                else
                {
                    int lastColumnNo = firstRowElments[firstRowElments.Count - 1].Provision.CellNumber;
                    Element LabelCol = firstRowElments.FindAll(x => x.Provision.CellNumber == lastColumnNo).Find(x => x.Provision.JargonList.Count > 0 && x.Provision.JargonList.Any(y => ((Jargon)y).HasType(JargonTypes.Noun) || ((Jargon)y).HasType(JargonTypes.ProperNounPlural)));
                    labelColumnProvision = (LabelCol != null) ? LabelCol.Provision : null;
                }
            }
            else if (tableCollection.Find(x => x.Provision.IsTableProvision && x.Provision.TableNumber == tableNo &&
                 x.Provision.RowNumber == 1 && x.Provision.CellNumber == cellNo) != null)
            {
                // For this provision's own cell, the header is row 1 of the same column. Example:
                // an amount in table 2, row 3, cell 4 reads its label from table 2, row 1, cell 4.
                labelColumnProvision = tableCollection.Find(x => x.Provision.IsTableProvision && x.Provision.TableNumber == tableNo &&
                 x.Provision.RowNumber == 1 && x.Provision.CellNumber == cellNo).Provision;
            }
            // Header text is used only when the header cell holds a noun or plural proper noun;
            // otherwise the result so far is null.
            if (labelColumnProvision != null)
            {
                ActivityJargon = (Jargon)labelColumnProvision.JargonList.Find(x => ((Jargon)x).HasType(JargonTypes.Noun) || ((Jargon)x).HasType(JargonTypes.ProperNounPlural));
            }
            if (ActivityJargon != null)
            {
                returnStr = labelColumnProvision.GetElementText();

            }
            else
            {
                returnStr = null;
            }

            // The first cell of the amount's row replaces the header text when it holds such a
            // noun and either IsAllCapsOrBiud is set or its whole text equals an element of
            // BiudList.
            Element firstColumnProv = currentTableValues.Find(x => x.Provision.RowNumber == rowNo && x.Provision.CellNumber == 1);
            if (firstColumnProv != null)
            {
                if (firstColumnProv.Provision.JargonList.Any(x => ((Jargon)x).HasType(JargonTypes.Noun) || ((Jargon)x).HasType(JargonTypes.ProperNounPlural)))
                {
                    if (firstColumnProv.Provision.IsAllCapsOrBiud || firstColumnProv.Provision.BiudList.Any(x => x.GetElementText() == firstColumnProv.Provision.GetElementText()))
                        returnStr = firstColumnProv.GetElementText();
                }
            }


            return returnStr;
        }
    }
}
