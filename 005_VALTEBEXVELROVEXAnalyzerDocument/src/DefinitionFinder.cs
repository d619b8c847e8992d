using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// This class is used to find all possible DTLs, after validating the Parentheticals, Quotes, Caps
    /// and Inline definitions.
    /// </summary>
    public class DefinitionFinder
    {
        /// <summary>Distance between the preceding definition jargon and the DTL.
        ///          </summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        ///
        /// </remarks>
        private int m_distanceToJargon = 17;

        /// <summary>Maximum Distance between the chained quoted or capped DTLs</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        ///
        /// </remarks>
        private int m_distanceToNextDTL = 4;

        /// <summary>Distance value used to verify if the Quoted or Capped DTL are separated from the
        /// individually/collectively Jargon words.</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        ///
        /// </remarks>
        private int m_distanceToIndCollJargon = 10;

        /// <summary>Maximum of words that can make Quoted or Capped DTLs.</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_maximumDTLWords = 8;

        /// <summary>Quantity of white spaces representing a tab.</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_tabSpaces = 3;

        /// <summary>Distance value used to determine formula jargon</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_distanceToCopulaFormula = 1;

        /// <summary>Distance value used to determine start referential clause</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_startRefClauseDist = 1;

        /// <summary>Distance value used to determine referential clause</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_referentialClauseDist = 8;

        /// <summary>Max length of words used to determine a parenthetical dtl based on a
        /// collectively or individually jargon</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_maxLengthCollIndParenDTL = 8;

        /// <summary>Max length of words used to determine a parenthetical dtl</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_maxLengthParenDTL = 3;

        /// <summary>Distance value used to determine wheter an auxiliary Verb Jargon is separated
        /// by another jargon</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_auxiliaryVerbDist = 1;

        /// <summary>Distance value used to determine wheter an auxiliary Verb Jargon is separated
        /// by another jargon</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_splitAuxVerbDist = 10;

        /// <summary>Distance value used to look for the JargonThereOf from the dtl</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_distanceToThereof = 1;

        /// <summary>Used to determine whether the quoted elements are processed as double quotes DTLs</summary>
        private bool m_inDoubleQuotes;

        /// <summary>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </summary>
        private int m_qTDist = 10;

        /// <summary>Value percent used to determine wheter the quoted elements are separated with
        /// a huge distance</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_qTPercentDistance = 250;

        /// <summary>Distance value of words used to determine an internal Textual Reference</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_textualReferenceDistance = 1;

        /// <summary>Length of word used to determine a Cap or Quoted based parenthetical DTL</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private int m_DTLParenLength = 5;

        /// <summary>Used to determine the substitute reference chain based on an internal textual reference</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private bool m_substRefChain = true;

        /// <summary>
        /// Used to determine if the logging is enabled or not for this stage.
        /// </summary>
        private bool m_isStageLogged;

        /// <summary>Used to determine if the logging for BIUD is enabled</summary>
        /// <remarks>
        ///     The change is made to make this value configurable, so that we can change
        ///     this value from a config XML file, without recompiling the solution.
        /// </remarks>
        private bool m_parenBIUD;

        public DefinitionFinder()
        {
            // The logging flag and the configuration are read once per instance, so config changes
            // apply only to new finders.
            m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.Definitions);
            InitConfigurableVars();
        }

        /// <summary>Main method</summary>
        /// <remarks>
        ///     MainArrayElement method that coordinates the creation of all possible DTLs in the text, after
        ///     validating the Parentheticals, Quotes, Caps and Inline definitions.
        /// </remarks>
        public void MakeDefinitions(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "");
                Logger.Logger.LogStage(LogStage.Definitions, "makeDefinitions");
                Logger.Logger.LogStage(LogStage.Definitions, "");
                Logger.Logger.LogStage(LogStage.Definitions, provision.GetElementText());
            }

            JargonList originalJargonList = provision.JargonList;

            // Parenthetical DTL's
            MakeParentheticalDefinitions(provision);

            JargonList tempJargonList = new JargonList();
            // The handlers below remove each jargon they consume from this copy only. The capped
            // pass and the self-reference pass therefore never reuse a jargon that already
            // produced a quoted DTL, while provision.JargonList stays intact for lookups.
            tempJargonList.CopyFrom(originalJargonList);

            // Quoted DTL's based on jargon
            MakeJargonBasedQuotedDefinitions(provision, tempJargonList);

            MainElementList tempSelfRefList = new MainElementList();
            // The self-reference list is built after the quoted pass, so it is built only from
            // jargon that the quoted pass left unconsumed.
            BuildSelfRefList(provision, tempJargonList, tempSelfRefList);

            // Capped DTL's based on jargon
            MakeJargonBasedCappedDefinitions(provision, tempJargonList, tempSelfRefList);

            MakeDTLsFromSelfSubstRefs(provision, tempSelfRefList, tempJargonList);

            // DTL's from the Defined Term Section.
            if (provision.IsInDefinitionSection
                && provision.GetParentProvision() == null)
            {
                MakeDefSecDefs(provision);
            }

            // DTL's from the Abbreviations
            MakeDtlFromAbbreviation(provision);

            // Double-quote DTLs run last, after all other sources have added their terms.
            if (m_inDoubleQuotes)
            {
                // Create DTL's for multiple Quotes
                MakeDoubleQuotesDTLs(provision);
            }
        }

        /// <summary>Create a definition element</summary>
        /// <remarks>
        ///     Checks the action that should be taken in order to create a dtl, the action can
        ///     split the element or just create a dtl and add it to the DTL's list of the provision.
        /// </remarks>
        public void CreateDefinition(Provision provision, SourceElementList list, MainElement mainElement,
                                      Jargon jargon)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "CreateDefinition");
            }

            // All-punctuation elements, and elements whose start and end word offsets coincide,
            // never become DTLs.
            if (mainElement.IsAllPunctuation() || mainElement.Location.Start.OffsetWord ==
                mainElement.Location.End.OffsetWord)
            {
                return;
            }

            DefinedTermList definedTermsList = provision.DefinedTerms;

            // create the new definition
            Definition definition = new Definition(provision, mainElement);
            definition.DTLJargon = jargon;

            // remove double quotes
            if (mainElement.Location.Type == LocationType.QUOTES && !m_inDoubleQuotes)
            {
                provision.ReduceWordsOfLocationRight(definition.Location);
                provision.ReduceWordsOfLocationLeft(definition.Location);
            }

            // check if the last character is a punctuation mark
            UIntArray uint32Array;
            definition.GetStemmedWordCodes(out uint32Array);
            uint lastCode = uint32Array.ElementAt(uint32Array.GetUpperBound());
            // A trailing stemmable punctuation mark is trimmed off.
            if (provision.Encoder.IsStemmablePunctuation((int)lastCode))
            {
                provision.ReduceWordsOfLocationRight(definition.Location);
            }

            // check if the last characters are (s) or (es)
            string text = definition.GetElementText();
            if (text.EndsWith("(s)", StringComparison.Ordinal) || text.EndsWith("(es)", StringComparison.Ordinal))
            {
                // "(s)" and "(es)" are both trimmed by 3 words, the parenthesis tokens around the
                // suffix.
                provision.ReduceWordsOfLocationRight(definition.Location, 3);
            }

            // A caps term taken from following-definition jargon is flagged so later stages can
            // tell it was capped.
            if ((jargon != null) && (mainElement.Location.Type == LocationType.CAPS) &&
                jargon.HasAnyOfTypes(JargonType.FollowingDefinitionJargon))
            {
                definition.BasedOnCappedTerm = true;
            }

            // check if the definition is in the DTLs list of the provision, or is part of the
            // SourceElementList
            Location loc = definition.Location;

            // Duplicates are skipped when the location is already a defined term or already in the
            // target list.
            if (!definedTermsList.ContainsLocation(loc) && !list.ContainsLocation(loc))
            {
                bool inCollectiveClause = false;

                // check the DTL is in the definition section
                if (provision.IsInDefinitionSection && provision.ParentProvision == null &&
                    jargon != null)
                {
                    inCollectiveClause = true;
                }

                // create the text for the dtl, and cut extra characters if necessary
                definition.CreateDefinitionText(provision, mainElement.Location, inCollectiveClause);
                if (mainElement.Location.Type == LocationType.CAPS)
                {
                    // split definition at combined jargon
                    if (!SplitDtlAtCombinedJargon(provision, list, definition))
                    {
                        list.Add(definition);
                    }
                }
                else
                {
                    string defText = definition.GetElementText();
                    if (!defText.StartsWith(".") || !defText.StartsWith("..") || !defText.StartsWith("..."))
                    {
                        list.Add(definition);
                    }
                }
            }

            return;
        }

        /// <summary>Creates a DTL from an abbreviation</summary>
        /// <remarks>
        ///     Creates a DTL from an abbreviation, then checks if the definition already exists or
        ///     is part of the SourceElementList, and builds the definition text. If the abbreviation
        ///     cleared all the validations, the DTL will be added.
        /// </remarks>
        public void CreateDefinitionFromAbbreviation(Provision provision, SourceElementList list,
                                                      MainElement element)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Create Definition From Abbreviation");
            }

            // variable to store tmpDefinedTerms
            DefinedTermList tempDefinedTerms = provision.DefinedTerms;

            // var to store the definition element
            Definition definition = new Definition(provision, element);

            // define location
            Location loc = definition.Location;

            // check if the definition is in the DefinedTerms list of the provision, or is part of
            // the SourceElementList
            if (!tempDefinedTerms.ContainsLocation(loc) && !list.ContainsLocation(loc))
            {
                // create the internal definition text
                definition.CreateDefinitionText(provision, element.Location, false);

                // add the new definition to the list
                list.Add(definition);
            }

            return;
        }

        /// <summary>Makes DTLs from abbreviations</summary>
        /// <remarks>If abbreviations (what is enclosed in a parenthesis) exists in any of the jargons in the Jargon list
        ///          then a DTL is made from the abbreviation.
        /// </remarks>
        public void MakeDtlFromAbbreviation(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make DTL From Abbreviation");
            }

            MainElementList tmpParentheticalTerms = provision.ParentheticalTerms;
            MainElementList tmpCapitalizedTerms = provision.CapitalizedTerms;

            WordEncoder dictionary = provision.Encoder;

            foreach (MainElement element in tmpParentheticalTerms)
            {
                Location parenLoc = element.Location;

                // process just the parentheticals in the located in the same sentence
                if (parenLoc.Start.OffsetSentence == parenLoc.End.OffsetSentence)
                {
                    // List to store all of the CapTerms within a parenthetical.
                    MainElementList parentheticalCapsList = new MainElementList();

                    // Store all of the Capitalized Terms within a parenthetical.
                    if (tmpCapitalizedTerms.FindAllWithinLocation(parenLoc, parentheticalCapsList))
                    {
                        // find DTL's based on Abbreviations
                        FindParentheticalBasedAbbreviation(provision, element, parentheticalCapsList);
                    }
                }
            }

            // find Abbreviations based on Capitalized terms (enclosing parentheticals)
            FindCTBasedAbbreviation(provision);

            return;
        }

        /// <summary>Makes DTLs in parentheticals based on an abbreviation</summary>
        /// <remarks>
        /// Checks if the parenthetical cap errors, to find if any parenthetical errors
        /// exists for using an abbreviation. Or if all caps parentheticals.
        ///
        /// Then the find match of abbreviations is called, to know if it can create a
        /// definition.
        /// </remarks>
        public void FindParentheticalBasedAbbreviation(Provision provision, MainElement parentheticalElement,
                                                        MainElementList parentheticalCapsList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Parenthetical Based Abbreviation");
            }

            bool flagFound = false;

            Location locParenElem = parentheticalElement.Location;

            // list to store DTLs
            SourceElementList tmpDefinitions = provision.Definitions;

            // process all the contained abbreviations
            foreach (MainElement abbreviation in parentheticalCapsList)
            {
                // break the loop if a DTL was created
                if (flagFound)
                {
                    return;
                }

                // Test for parenthetical cap errors.
                ElementCapsType type = abbreviation.GetCaps();

                // Check if the caps element is all caps or initial caps.
                if (type == ElementCapsType.AllCaps || type == ElementCapsType.InitialCaps)
                {
                    //Check that abbreviation count of words is less than the upper bound.
                    int abbreviationElementWordCount = abbreviation.GetContentBearingWordCount();
                    // With the default of 5, the parenthetical may hold at most 5 content words
                    // beyond the abbreviation.
                    if ((parentheticalElement.GetContentBearingWordCount() - abbreviationElementWordCount) <=
                        m_DTLParenLength)
                    {
                        string abbreviationResult = abbreviation.GetElementText();
                        {
                            // Check for abbreviations that are all caps.
                            if (abbreviation.IsValidAbbreviation(ref abbreviationResult))
                            {
                                // An all-caps abbreviation is matched against caps terms in the
                                // sentence. Other candidates are matched by stemmed word codes in
                                // the sentence.
                                if (type == ElementCapsType.AllCaps &&
                                    FindMatchOfAbbreviationInSentence(provision, locParenElem,
                                                                       abbreviationResult))
                                {
                                    CreateDefinitionFromAbbreviation(provision, tmpDefinitions,
                                                                      abbreviation);
                                    flagFound = true;
                                }
                                    // Check an initial caps element
                                else if (FindMatchOfAbbreviationInSentence(abbreviation,
                                                                            locParenElem, provision))
                                {
                                    CreateDefinition(provision, tmpDefinitions, abbreviation, null);
                                    flagFound = true;
                                }
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>Makes DTLs based on Abbreviations enclosed by parentheticals
        /// </summary>
        public void FindCTBasedAbbreviation(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find CT Based Abbreviation");
            }

            // continue to find definitions based on the capitalized terms
            MainElementList tmpParentheticalTerms = provision.ParentheticalTerms;
            MainElementList tmpCapitalizedTerms = provision.CapitalizedTerms;
            SourceElementList tmpDefinitions = provision.Definitions;

            // process all the capitalized terms in the provision, to find if a DTL based on an 
            // abbreviation exists inside the respective parentheticals.
            foreach (MainElement elementCap in tmpCapitalizedTerms)
            {
                // Store all of the abbreviations within the cap terms
                MainElementList tmpAbbreviations = new MainElementList();

                // This collects the parentheticals that lie inside each caps term, such as a term
                // ending in "(ABC)".
                if (tmpParentheticalTerms.FindAllWithinLocation(elementCap.Location, tmpAbbreviations))
                {
                    // Try to find matches of dtl's in abbreviations
                    foreach (MainElement elementAbbr in tmpAbbreviations)
                    {
                        FindMatchOfAbbreviationInCT(provision, elementCap, elementAbbr,
                                                     tmpDefinitions);
                    }
                }
            }

            return;
        }

        /// <summary>Find the match of an abbreviation in a sentence</summary>
        /// <remarks>Find the match of an abbreviation in a sentence</remarks>
        public bool FindMatchOfAbbreviationInSentence(Provision provision, Location parenTermLocation, string abbreviation)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Match of Abbreviation in Sentence");
            }

            // get the caps terms found
            MainElementList elementsOfProvision = provision.CapitalizedTerms;

            // search backwards
            Point sentSearchPoint = parenTermLocation.Start;
            MainElement mainElementfoundElement = elementsOfProvision.FindElementOfTypeBeforeInSameSent(
                LocationType.CAPS, sentSearchPoint);

            // validate that there is an element to check
            while (mainElementfoundElement != null)
            {
                if (mainElementfoundElement.MatchesAbbreviation(abbreviation))
                {
                    return true;
                }

                // move to next element
                sentSearchPoint = mainElementfoundElement.Location.Start;
                mainElementfoundElement = elementsOfProvision.FindElementOfTypeBeforeInSameSent(
                    LocationType.CAPS, sentSearchPoint);
            }

            // search forward
            sentSearchPoint = parenTermLocation.End;
            mainElementfoundElement = elementsOfProvision.FindElementOfTypeFromInSameSent(
                LocationType.CAPS, sentSearchPoint);

            // validate that there is an element to check
            while (mainElementfoundElement != null)
            {
                if (mainElementfoundElement.MatchesAbbreviation(abbreviation))
                {
                    return true;
                }

                sentSearchPoint = mainElementfoundElement.Location.End;
                mainElementfoundElement = elementsOfProvision.FindElementOfTypeFromInSameSent(
                    LocationType.CAPS, sentSearchPoint);
            }

            return false;
        }

        /// <summary>Find the match of an abbreviation in a sentence</summary>
        /// <remarks>Find the match of an abbreviation in a sentence</remarks>
        public bool FindMatchOfAbbreviationInSentence(Element abbreviation, Location locParenElem,
                                                       Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Match of Abbreviation in Sentence");
            }

            // get the content bearing words count
            int startWord = locParenElem.Start.OffsetWord;
            int endWord = locParenElem.End.OffsetWord;
            int sentenceOffset = locParenElem.Start.OffsetSentence;

            // get the word count
            Sentence sentence = provision.Sentences[sentenceOffset];
            int wordCount = sentence.GetWordCount();

            int breakSentenceStarts = sentenceOffset;
            int breakSentenceEnds = sentenceOffset;

            // get the stemmed codes of the abreviation
            UIntArray tmpStabbbrev;
            abbreviation.GetStemmedWordCodes(out tmpStabbbrev);
            UIntArray uintArraySent = sentence.WordCodes;
            int index = 0;

            // For a multi-word abbreviation, the first word must be Manual jargon. The backward
            // search then compares the second word, index 1.
            if (abbreviation.GetWordCount() > 1)
            {
                string[] strWords = abbreviation.ToString().Split(' ');
                var numberJargon = Jargons.Instance.FindJargon(JargonTypes.Manual, strWords[0]);
                if (numberJargon)
                    index = 1;
                else //we support only one word before way.
                    return false;
            }

            // ContractExpress documents may search across adjacent sentences flagged
            // BreakSentenceForCE.
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                if (FindMatchOfAbbreviationInMultipleSentencesForCE(provision, startWord, endWord,
                                                                     sentenceOffset,
                                                                     ref breakSentenceStarts,
                                                                     ref breakSentenceEnds, tmpStabbbrev,
                                                                     index))
                    return true;
            }
            else
            {
                // search from 0 to startWord
                for (int i = 0; i < startWord; ++i)
                {
                    // This compares stemmed codes against the sentence's words before the
                    // parenthetical.
                    if (tmpStabbbrev[index] == uintArraySent[i])
                    {
                        return true;
                    }
                }

                // search from endWord to word countvar
                for (int i = endWord + 1; i < wordCount; ++i)
                {
                    if (tmpStabbbrev[0] == uintArraySent[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool FindMatchOfAbbreviationInMultipleSentencesForCE(Provision provision, int startWord,
                                                                             int endWord, int sentenceOffset,
                                                                             ref int breakSentenceStarts,
                                                                             ref int breakSentenceEnds,
                                                                             UIntArray stemmedCodeArray,
                                                                             int index)
        {
            List<Sentence> sentences = GetContiniousSentenceInProvisionsSentence(provision,
                                                                                  sentenceOffset,
                                                                                  ref breakSentenceStarts,
                                                                                  ref breakSentenceEnds);

            //search from 0 to startWord
            foreach (Sentence tempSentence in sentences)
            {
                int wordCount = tempSentence.WordCount;
                // The sentence's position in the provision decides the range: the parenthetical's
                // own sentence is scanned only up to startWord, and later sentences end the
                // backward pass.
                if (sentenceOffset == provision.Sentences.FindIndex((Sentence sen) => sen.Equals(tempSentence)))
                {
                    wordCount = startWord;
                }
                else if (sentenceOffset < provision.Sentences.FindIndex((Sentence sen) => sen.Equals(tempSentence)))
                {
                    break;
                }

                UIntArray uintArraySent = tempSentence.WordCodes;
                for (int i = 0; i < wordCount; ++i)
                {
                    if (stemmedCodeArray[index] == uintArraySent[i])
                    {
                        return true;
                    }
                }
            }

            //search from endWord to word countvar
            foreach (Sentence tempSentence in sentences)
            {
                int wordCount = tempSentence.WordCount;
                int i1 = -1;
                if (sentenceOffset == provision.Sentences.FindIndex((Sentence sen) => sen.Equals(tempSentence)))
                {
                    // In the parenthetical's own sentence, the forward pass starts after endWord,
                    // and earlier sentences are skipped. Other sentences start at 0 because i1 is
                    // -1.
                    i1 = endWord;
                }
                else if (sentenceOffset > provision.Sentences.FindIndex((Sentence sen) => sen.Equals(tempSentence)))
                {
                    continue;
                }

                UIntArray uintArraySent = tempSentence.WordCodes;
                for (int i = i1 + 1; i < wordCount; ++i)
                {
                    if (stemmedCodeArray[0] == uintArraySent[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static List<Sentence> GetContiniousSentenceInProvisionsSentence(Provision provision,
                                                                                 int sentenceOffset,
                                                                                 ref int breakSentenceStarts,
                                                                                 ref int breakSentenceEnds)
        {
            List<Sentence> sentences = new List<Sentence>();

            // A provision with no sentences yields an empty list.
            if (provision.Sentences.Count == 0)
                return sentences;

            // This walks back while sentences carry BreakSentenceForCE. The first sentence without
            // the flag is kept as the start and ends the walk.
            for (int i = sentenceOffset; i >= 0; i--)
            {
                breakSentenceStarts = i;
                if (!provision.Sentences[i].BreakSentenceForCE)
                    break;
            }

            breakSentenceEnds = sentenceOffset;
            // This walks forward over flagged sentences only. The first unflagged one is excluded.
            for (int i = sentenceOffset + 1; i < provision.Sentences.Count; i++)
            {
                if (!provision.Sentences[i].BreakSentenceForCE)
                    break;

                breakSentenceEnds = i;
            }

            // The range is inclusive of both ends. For example, start 3 and end 5 take 3
            // sentences.
            sentences = provision.Sentences.GetRange(breakSentenceStarts, breakSentenceEnds - breakSentenceStarts + 1);

            return sentences;
        }

        /// <summary>Find the match of an abbreviation in another cap element.</summary>
        /// <remarks>This is used to find DTL's based on abbreviations enclosed by parentheticals.</remarks>
        public bool FindMatchOfAbbreviationInCT(Provision provision, MainElement capElement,
                                                 MainElement parentheticalElement, SourceElementList sourceElements)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Match of Abbreviation in CT");
            }

            // Get the values needed.
            int sent_i = capElement.Location.Start.OffsetSentence;
            int word_i = capElement.Location.Start.OffsetWord;
            int word_f = capElement.Location.End.OffsetWord;
            int paren_i = parentheticalElement.Location.Start.OffsetWord;
            int paren_f = parentheticalElement.Location.End.OffsetWord;

            // Get the content bearing words count
            int pos = paren_i + 1;
            bool direction = true;

            // Check if the beginining of the capElement is same as the parenthetical's begining.
            if (word_i != paren_i)
            {
                // Check if the words are located on the opposite corners
                if (word_f != paren_f)
                {
                    return false;
                }

                direction = !direction;
            }

            // Verify the location is not empty
            int numWords = parentheticalElement.GetContentBearingWordCount();
            if (numWords == 0)
            {
                return false;
            }

            // get the sentence
            Sentence sent = provision.Sentences[sent_i];

            // get the next element
            WordEncoder dictionary = provision.Encoder;
            // If the word at pos + 1 is a stop word, pos advances and one more leading word is
            // trimmed from the abbreviation.
            uint code = sent.OriginalWordCodes[pos + 1];
            if (dictionary.IsStopWord((int)code))
            {
                pos++;
            }

            // prepare the elements
            MainElement abbrev = new MainElement(parentheticalElement);
            // The closing mark is trimmed on the right, and pos - paren_i words on the left,
            // leaving the abbreviation text.
            provision.ReduceWordsOfLocationRight(abbrev.Location);
            provision.ReduceWordsOfLocationLeft(abbrev.Location, pos - paren_i);

            MainElement element_cap = new MainElement(capElement);
            // The caps copy loses the parenthetical's span so that only the expanded words remain
            // to match.
            if (direction)
            {
                provision.ReduceWordsOfLocationLeft(element_cap.Location, paren_f - paren_i);
            }
            else
            {
                provision.ReduceWordsOfLocationRight(element_cap.Location, paren_f - paren_i);
            }

            // verify that it's a valid abbreviation
            string strAbbrev = abbrev.GetElementText();
            if (!abbrev.IsValidAbbreviation(ref strAbbrev))
            {
                return false;
            }

            // if all caps, check if the match exists in the parenthetical
            if (abbrev.GetCaps() == ElementCapsType.AllCaps && element_cap.MatchesAbbreviation(strAbbrev))
            {
                // Create a definition and check if it's accepted
                CreateDefinitionFromAbbreviation(provision, sourceElements, abbrev);
                return true;
            }

            // verify the abbreviation contains one word
            if (abbrev.GetWordCount() != 1)
            {
                return false;
            }

            // get the encoded abbreviations
            UIntArray tmpCodesAbbrev;
            abbrev.GetStemmedWordCodes(out tmpCodesAbbrev);

            // get the encoded words of the abbreviation to match
            UIntArray tmpCodesSentence;
            element_cap.GetStemmedWordCodes(out tmpCodesSentence);

            // Compares the codes of the Codes of the abbreviation with the rest of the elements of
            // the cap element.
            for (int i = 0; i < tmpCodesSentence.GetSize(); ++i)
            {
                if (tmpCodesSentence[i] == tmpCodesAbbrev[0])
                {
                    // Create a definition and check if it's accepted
                    CreateDefinition(provision, sourceElements, abbrev, null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>Makes DTL's based on parentheticals
        /// </summary>
        public void MakeParentheticalDefinitions(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "make parenthetical DTL's");
            }

            // The two parenthesis tokens count as words, so the default limit is 8 + 2 = 10.
            int wordsInParenthetical = 2; // containes two parenthesis inside.

            // get tmp parentheticals, quotes and harvard elements
            MainElementList tmp_Parens = provision.ParentheticalTerms;
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;

            // iterate through every parenthetical
            foreach (MainElement el in tmp_Parens)
            {
                Location loc = el.Location;

                // cover the case when a parenthetical ends in the next sentence
                if (loc.Start.OffsetSentence != loc.End.OffsetSentence)
                {
                    el.SentencesBrokenForCE = false;
                    bool processParen = false;
                    int count = 0;
                    if (Configuration.Configuration.Instance.IsAEContractExpressDocument && loc.Start.OffsetSentence < loc.End.OffsetSentence)
                    {
                        for (int i = loc.Start.OffsetSentence; i <= loc.End.OffsetSentence; i++)
                        {
                            if (provision.Sentences[i].BreakSentenceForCE)
                                count++;
                        }

                        if (count <= loc.End.OffsetSentence - loc.Start.OffsetSentence + 1)
                        {
                            processParen = true;
                            el.SentencesBrokenForCE = true;
                        }
                    }

                    if (!processParen)
                        continue;
                }

                // search for quoted terms within that parenthetical
                MainElementList matchedQuotes = new MainElementList();
                if (tmp_QuotedTerms.FindAllWithinLocation(loc, matchedQuotes))
                {
                    // The quotes are sorted so that Head is the first quote in reading order.
                    matchedQuotes.SortByLocation();
                    MainElement firstQuotedElem = matchedQuotes.Head;

                    // if the words are grater than the maximun allowed don't process
                    if (firstQuotedElem.GetWordCount() > m_maximumDTLWords + wordsInParenthetical ||
                        provision.IsQuotationCitationOrSectionRef(firstQuotedElem) ||
                        provision.IsBIUDParentheticalTextSectionReference(firstQuotedElem))
                        continue;

                    // if there is more than one element process chained dtl's
                    if (1 == matchedQuotes.Count)
                    {
                        ProcessSingleQuotedParenDTL(provision, el, firstQuotedElem);
                    }
                    else
                    {
                        ProcessChainedQuotedParenDTLs(provision, el, matchedQuotes);
                    }
                }
                else
                {
                    MakeNonQuotedParenDefinitions(provision, el);
                }
            }

            return;
        }

        /// <summary>Evaluates DTL's from paranetheticals that contains neither Quoted or Capitalized terms.
        /// </summary>
        public void MakeNonQuotedParenDefinitions(Provision provision, MainElement parentheticalElement)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "make Non Quoted parenthetical DTL's");
            }

            // make local list search for quoted elements in the parenthetical term location
            SourceElementList tmp_Definitions = provision.Definitions;
            ElementList tmp_BiudList = provision.BiudList;
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;

            // made local list to store the BIUD in the current location.
            MainElementList tmp_BiudListInLoc = new MainElementList();

            // var to know if there is a DTL in the parenthetical
            Location loc = parentheticalElement.Location;

            MainElementList tmpDtlList = new MainElementList();

            // Where are some special cases of quoted parenthetical definitions
            if (parentheticalElement.IsCappedParentheticalDTL(out var temp))
            {
                CreateDefinition(provision, tmp_Definitions, temp, null);
            }

            if (Configuration.Configuration.Instance.BIUDParentheticalDTLs &&
                tmp_BiudList.FindAllWithinLocation(loc, tmp_BiudListInLoc))
            {
                MainElementList toBeRemoved = new MainElementList();
                foreach (MainElement element in tmp_BiudListInLoc)
                {
                    // BIUD elements not inside a caps term, textual section references, and
                    // Also/Subsection jargon outside any section number are excluded.
                    if (!tmp_HarvardTerms.ContainsLocationWithin(element.Location))
                    {
                        toBeRemoved.Add(element);
                    }

                    if (provision.IsBIUDParentheticalTextSectionReference(element))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.Definitions, "Skip Textual SecRef: {0} ", element.GetElementText());
                        }

                        toBeRemoved.Add(element);
                    }

                    bool bindLawElement = provision.JargonList.ContainsJargonTypeWithinLocation(element.Location, JargonTypes.Subsection);
                    if ((provision.JargonList.ContainsJargonTypeWithinLocation(element.Location, JargonTypes.Also) ||
                        bindLawElement))
                    {
                        SectionNumberTextList secNumberTextList = provision.SectionNumbers;
                        bool otherSecNumberFound = true;
                        for (int k = 0; k < secNumberTextList.Count && otherSecNumberFound; k++)
                        {
                            Location locSecNum = secNumberTextList[k].Location;
                            if (element.Location.ContainedIn(locSecNum))
                            {
                                otherSecNumberFound = false;
                            }
                        }

                        if (otherSecNumberFound)
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.Definitions, "Skip Textual SecRef: {0} ", element.GetElementText());
                            }

                            toBeRemoved.Add(element);
                        }
                    }
                }

                // Removal happens after the loop so the list being enumerated is not modified
                // during iteration.
                tmp_BiudListInLoc.Remove(toBeRemoved);

                if (!tmp_BiudListInLoc.IsEmpty)
                {
                    foreach (MainElement element in tmp_BiudListInLoc)
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.Definitions, "Create BIUD Parenthetical DTL: {0} ", element.GetElementText());
                        }

                        CreateDefinition(provision, tmp_Definitions, element, null);
                    }
                }
            }

            return;
        }

        /// <summary>Process Single Quoted DTL's within parentheticals.
        /// </summary>
        public void ProcessSingleQuotedParenDTL(Provision provision, MainElement parentheticalElement,
                                                 MainElement quotedElement)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Single Quoted Paren DTL");
            }

            // list to store the DTLs
            SourceElementList tmp_Definitions = provision.Definitions;

            // local holder for the parenthetical location
            Location loc = parentheticalElement.Location;

            // handle the capital jargon validations.
            JargonList tmp_jargonList = provision.JargonList;

            // var to determine if errorTest is perform.
            bool isQuotedAlsoCappedTerm = quotedElement.IsQuotedAlsoCappedTerm();

            // local variable to store a different distance for the dtl validations.
            int distance = m_qTDist;

            // local definition to determine type of distance
            bool isDistanceValid = true;

            // definition distance based on if quoted element is also capped term
            // this is skipped if the element is also capped.
            if (!isQuotedAlsoCappedTerm)
            {
                int jargonLocationOffset;
                // Collectively/individually wording allows a longer parenthetical:
                // m_maxLengthCollIndParenDTL (8 by default) instead of m_maxLengthParenDTL (3).
                if (tmp_jargonList.FindJargonTypeWithinLocation(loc, JargonTypes.Collective,
                                                                 out jargonLocationOffset) != null ||
                    tmp_jargonList.FindJargonTypeWithinLocation(loc, JargonTypes.Individually,
                                                                 out jargonLocationOffset) !=
                    null)
                {
                    distance = m_maxLengthCollIndParenDTL;
                }
                else
                {
                    distance = m_maxLengthParenDTL;
                }
            }

            // test the parenthetical element eith the defined distance.
            if (parentheticalElement.GetContentBearingWordCount() -
                quotedElement.GetContentBearingWordCount() >= distance)
            {
                isDistanceValid = false;
            }

            // if distance is valid, create definition.
            if (isDistanceValid)
            {
                CreateDefinition(provision, tmp_Definitions, quotedElement, null);
            }

            return;
        }

        /// <summary>Process chained Quoted DTL's within parentheticals.
        /// </summary>
        public void ProcessChainedQuotedParenDTLs(Provision provision, MainElement parentheticalElement,
                                                   MainElementList tmpQuotes)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Chained Quoted Paren DTL");
            }

            int i = 0;
            MainElement firstQuotedElem = tmpQuotes.MoveToNext(ref i);
            int wordsInParenthetical = 2;
            SourceElementList tmp_Definitions = provision.Definitions;
            bool matchesCriteria = false;
            bool isQuotedAlsoCappedTerm = firstQuotedElem.IsQuotedAlsoCappedTerm();
            int totalContentWords = firstQuotedElem.GetContentBearingWordCount();
            int parentheticalWordCount = parentheticalElement.GetContentBearingWordCount();

            // process all the elements and make descision to create DTL's
            while (i >= 0 && i < tmpQuotes.Count && !matchesCriteria)
            {
                MainElement ele = tmpQuotes.MoveToNext(ref i);

                // if one element is different from the original, then don't create definitions
                if (ele.IsQuotedAlsoCappedTerm() != isQuotedAlsoCappedTerm)
                {
                    matchesCriteria = true;
                    break;
                }

                // if the element is greater than max, then don't create definitions
                if (ele.GetWordCount() > m_maximumDTLWords + wordsInParenthetical)
                {
                    matchesCriteria = true;
                    break;
                }

                if (provision.IsQuotationCitationOrSectionRef(ele))
                {
                    matchesCriteria = true;
                    break;
                }

                totalContentWords += ele.GetContentBearingWordCount();
            }

            // validate the difference between the element in quotes and parenthetical, if the difference is
            // greater than max, then don't create definitions
            if (!matchesCriteria &&
                (parentheticalWordCount - totalContentWords) * 100 > totalContentWords * (100 + m_qTPercentDistance))
            {
                matchesCriteria = true;
            }

            // create DTL's if no blocker was risen above
            if (!matchesCriteria)
            {
                // The chain is all or nothing: every quote is defined, or none.
                foreach (MainElement element in tmpQuotes)
                {
                    CreateDefinition(provision, tmp_Definitions, element, null);
                }
            }

            return;
        }

        /// <summary>Make DTLs based on Jargon defined in the jargon cfg file.
        /// </summary>
        public void MakeJargonBasedQuotedDefinitions(Provision provision, JargonList tmpJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Jagon Based Quoted  DTLs");
            }

            // validate jargons of type Before
            foreach (Jargon element in provision.JargonList)
            {
                if (element.HasAnyOfTypes(JargonType.PrecedingDefinitionJargon))
                {
                    ProcessPrecedingDefinitionJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.Greaterthan) || element.HasType(JargonTypes.Greaterthan2))
                {
                    ProcessFollowingDefinitionJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.AuxiliaryVerb))
                {
                    ProcessAuxVerbJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.ReferentialClauseStart) || element.HasType(JargonTypes.WhatReferentialClauseStart))
                {
                    ProcessWrtJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.IndRefThereof))
                {
                    ProcessThereofJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.Copula))
                {
                    ProcessCopulaJargon(provision, element, tmpJargonList);
                    continue;
                }

                if (element.HasType(JargonTypes.DefiningFormula))
                {
                    ProcessFormulaJargon(provision, element, tmpJargonList);
                    continue;
                }
            } /*foreach*/

            return;
        }

        /// <summary>Process all the 'Before' jargon values
        /// </summary>
        public void ProcessPrecedingDefinitionJargon(Provision provision, Jargon currentJargon, JargonList tmpJargons)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Preceding Def Jargon");
            }

            // get the locally stored global lists of quotes and parentheticals
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Beginning of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // search for an element in the lists
            MainElement tmp_Element = tmp_QuotedTerms.FindElementOfTypeFromInSameSent(
                LocationType.QUOTES, sentSearchPoint);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // With the default of 17, quotes up to 17 words after the jargon are considered.
            while (tmp_Element != null && (currentJargon.GetWordDistance(tmp_Element) <= m_distanceToJargon))
            {
                if (tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                    currentJargon.HasType(JargonTypes.BeforeDefinedTerm))
                {
                    break;
                }

                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update sentSearch point
                    sentSearchPoint = tmp_Element.Location.End;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeFromInSameSent(
                        LocationType.QUOTES, sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsForward(provision, tmp_Element, currentJargon, firstParenthElem);

                // remove jargon from list
                if (!tmpJargons.Contains(currentJargon))
                {
                    break;
                }

                // The jargon is consumed so that the capped pass will not use it again.
                int jargonsIdx = tmpJargons.IndexOf(currentJargon);
                tmpJargons.RemoveAt(jargonsIdx);
                return;
            } /*while*/

            return;
        }

        /// <summary>Process all the 'Follow' jargon values
        /// </summary>
        public void ProcessFollowingDefinitionJargon(Provision provision, Jargon currentJargon, JargonList tmpJargons)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Following Def Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Beginning of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            // search for an element in the lists
            MainElement tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                         sentSearchPoint);

            // Parenthetical holders
            int firstParenthDistance = 0;
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            bool flagCreateSpecialDTLRetainage = false;
            Jargon jargMenos = provision.JargonList.FindJargonTypeBefore(JargonTypes.Minus, currentJargon.Location.Start);
            if (tmp_Element != null)
            {
                string tmpText = tmp_Element.GetElementText().ToLower();
                bool tmpTest = tmpText == "retainage";
            }
            Jargon jargRetainage = null;
            if (jargMenos != null)
            {
                jargRetainage =
                    provision.JargonList.FindJargonTypeFrom(JargonTypes.ListOfDefinedTerms
                                                             , jargMenos.Location.End, 5);
            }

            if (jargMenos != null && jargRetainage != null &&
                currentJargon.ContainsJargon(JargonTypes.Greaterthan) &&
                tmp_Element != null && tmp_Element.GetWordDistance(currentJargon) > m_distanceToJargon &&
                jargMenos.Location > tmp_Element.Location && jargRetainage.Location > tmp_Element.Location &&
                (tmp_Element.Location.Start.OffsetSentence == currentJargon.Location.Start.OffsetSentence &&
                 tmp_Element.Location.Start.OffsetSentence == jargRetainage.Location.Start.OffsetSentence))
            {
                //just as a handle for this element.
                flagCreateSpecialDTLRetainage = true;
            }

            while (tmp_Element != null &&
                   (tmp_Element.GetWordDistance(currentJargon) <= m_distanceToJargon ||
                   flagCreateSpecialDTLRetainage))
            {
                if (tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                    currentJargon.HasType(JargonTypes.Greaterthan))
                {
                    break;
                }

                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                     sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsBackward(provision, tmp_Element, currentJargon, firstParenthElem);

                // remove jargon from list
                if (!tmpJargons.Contains(currentJargon))
                {
                    break;
                }

                int iIndex = tmpJargons.IndexOf(currentJargon);
                tmpJargons.RemoveAt(iIndex);
                return;
            } /*while*/

            return;
        }

        /// <summary>Process all the 'AuxiliaryVerb' jargon values
        /// </summary>
        public void ProcessAuxVerbJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process Aux Verb Jargon");
            }

            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // find the closest after jargon
            Jargon afterJargon = tmp_JargonList.FindJargonTypeFrom(JargonTypes.Greaterthan, sentSearchPoint);
            // A Greaterthan jargon within m_splitAuxVerbDist content words is preferred; otherwise
            // a Greaterthan2 jargon is used, and if neither is found there is no DTL.
            if ((afterJargon == null) ||
                (currentJargon.GetContentBearingWordDistance(afterJargon) > m_splitAuxVerbDist))
            {
                // try to find an after jargon
                afterJargon = tmp_JargonList.FindJargonTypeFrom(JargonTypes.Greaterthan2, sentSearchPoint);
                if ((afterJargon == null) ||
                    (currentJargon.GetContentBearingWordDistance(afterJargon) > m_splitAuxVerbDist))
                {
                    return;
                }
            }

            // search for an element in the lists
            MainElement tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.QUOTES, currentJargon.Location.Start);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // With the default of 1, the quote must sit right before the auxiliary verb, at most 1
            // content word away.
            while (tmp_Element != null &&
                   tmp_Element.GetContentBearingWordDistance(currentJargon) <= m_auxiliaryVerbDist)
            {
                if (tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                    currentJargon.HasType(JargonTypes.Greaterthan))
                {
                    break;
                }

                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                     sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsBackward(provision, tmp_Element, currentJargon, firstParenthElem);

                // remove jargon from list
                if (!tempJargonList.Contains(currentJargon))
                {
                    break;
                }

                int iIndex = tempJargonList.IndexOf(currentJargon);
                tempJargonList.RemoveAt(iIndex);
                return;
            } /*while*/

            return;
        }

        /// <summary>Process all the 'WhatRefenrentialClauseStart' jargon values
        /// </summary>
        public void ProcessWrtJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process WRT Jargon");
            }

            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // find the closest after jargon
            Jargon afterJargon = tmp_JargonList.FindJargonTypeFrom(JargonTypes.Greaterthan, sentSearchPoint);

            // The referential clause must reach a Greaterthan or Greaterthan2 jargon within
            // m_referentialClauseDist content words.
            if ((afterJargon == null) ||
                (currentJargon.GetContentBearingWordDistance(afterJargon) > m_referentialClauseDist))
            {
                // try to find an after jargon
                afterJargon = tmp_JargonList.FindJargonTypeFrom(JargonTypes.Greaterthan2, sentSearchPoint);
                if ((afterJargon == null) ||
                    (currentJargon.GetContentBearingWordDistance(afterJargon) > m_referentialClauseDist))
                {
                    return;
                }
            }

            // search for an element in the lists
            MainElement tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.QUOTES, currentJargon.Location.Start);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            while (tmp_Element != null &&
                   tmp_Element.GetContentBearingWordDistance(currentJargon) <= m_startRefClauseDist)
            {
                if (tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                    currentJargon.HasType(JargonTypes.Greaterthan))
                {
                    break;
                }

                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                     sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, afterJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsBackward(provision, tmp_Element, afterJargon, firstParenthElem);

                // remove jargon from list
                if (!tempJargonList.Contains(currentJargon))
                {
                    break;
                }

                tempJargonList.RemoveAt(tempJargonList.IndexOf(currentJargon));
                return;
            } /*while*/

            return;
        }

        /// <summary>Process jargons within text such that 'Thereof'.
        /// </summary>
        public void ProcessThereofJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process Thereof Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            bool processThereof = true;

            // Start of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // search for a quote element in the lists
            MainElement fisrtQuoteElem =
                tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, sentSearchPoint);

            // validate the quoted element
            if (fisrtQuoteElem == null ||
                fisrtQuoteElem.GetWordCount() > m_maximumDTLWords + 2 ||
                fisrtQuoteElem.GetWordDistance(currentJargon) > m_distanceToThereof ||
                provision.IsQuotationCitationOrSectionRef(fisrtQuoteElem))
            {
                processThereof = false;
            }
            else
            {
                // find if a copula formula is before the thereof jargon
                sentSearchPoint = fisrtQuoteElem.Location.Start;
                // A negative distance searches backwards: -1 - 1 = -2 words before the quote with
                // the default of 1.
                Jargon beforeCopula = tmp_JargonList.FindUpToWordDistance(
                    fisrtQuoteElem, -m_distanceToCopulaFormula - 1, JargonTypes.Copula);

                if (beforeCopula == null)
                {
                    processThereof = false;
                }
            }

            if (processThereof)
            {
                // create the definition
                CreateDefinition(provision, tmp_Definitions, fisrtQuoteElem, currentJargon);

                // remove jargon from list
                if (tempJargonList.Contains(currentJargon))
                {
                    tempJargonList.RemoveAt(tempJargonList.IndexOf(currentJargon));
                }
            }

            return;
        }

        /// <summary>Process jargons within text such that 'Copula'.
        /// </summary>
        public void ProcessCopulaJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process Copula Jargon");
            }

            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            // search for an element in the lists
            MainElement tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.QUOTES, sentSearchPoint);

            bool flagSkipTest = false;

            if (tmp_Element != null &&
                tmp_Element.Location.End.OffsetSentence == tmp_Element.Location.Start.OffsetSentence)
            {
                // The span between the quote and the copula is searched for a clause start such as
                // "which", "who" or "what".
                Location temp = new Location(tmp_Element.Location.End, sentSearchPoint);
                int tempInt;
                Jargon jarg = tmp_JargonList.FindJargonTypeWithinLocation(temp, JargonTypes.ReferentialClauseStart, out tempInt);
                if (jarg == null)
                {
                    jarg = tmp_JargonList.FindJargonTypeWithinLocation(temp, JargonTypes.WhatReferentialClauseStart, out tempInt);
                }

                // If a clause start follows the quote closely and reaches the copula within range,
                // the copula distance test is bypassed.
                if (jarg != null && tmp_Element.GetContentBearingWordDistance(jarg) <= m_startRefClauseDist &&
                    jarg.GetContentBearingWordDistance(currentJargon) <= m_referentialClauseDist)
                {
                    //just as a handle for this element.
                    flagSkipTest = true;
                }
            }

            // ParentheticArrayElementholders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // validate that there is an element to check
            while (tmp_Element != null &&
                   ((!tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                     tmp_Element.GetWordDistance(currentJargon) <= m_distanceToCopulaFormula)
                    || flagSkipTest))
            {
                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                     sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsBackward(provision, tmp_Element, currentJargon, firstParenthElem);

                // remove jargon from list
                if (!tempJargonList.Contains(currentJargon))
                {
                    break;
                }

                tempJargonList.RemoveAt(tempJargonList.IndexOf(currentJargon));
                return;
            } /*while*/

            return;
        }

        /// <summary>Process jargons within text such that 'Formula'.
        /// </summary>
        public void ProcessFormulaJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process Formula Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            MainElement tmp_Element;

            // search for an element in the lists
            tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, sentSearchPoint);

            // ParentheticArrayElementholders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // validate that there is an element to check
            while (tmp_Element != null &&
                   (!tmp_Element.IsQuotedWithinCappedTerm(m_maximumDTLWords) &&
                    tmp_Element.GetWordDistance(currentJargon) <= m_distanceToCopulaFormula))
            {
                // get the parenthetical of the quoted element.
                MainElement tmp_QuotedParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_QuotedParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES,
                                                                                     sentSearchPoint);
                    continue;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);

                // handle chained quoted DTL's
                FindChainedQuotedDTLsBackward(provision, tmp_Element, currentJargon, firstParenthElem);

                // remove jargon from list
                if (!tempJargonList.Contains(currentJargon))
                {
                    break;
                }

                tempJargonList.RemoveAt(tempJargonList.IndexOf(currentJargon));
                return;
            } /*while*/

            return;
        }

        /// <summary>validate for chained dtl's in the next sentence and make dtl's.
        /// </summary>
        public void FindChainedQuotedDTLsForward(Provision provision, MainElement firstQuoteElem,
                                                  Jargon currentJargon, MainElement jargParen)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Chained Quoted DTLs Forward");
            }

            // get the variables to be searched
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            MainElement nextDTLElem = new MainElement(firstQuoteElem);

            // Begining of the sentence point
            Point sentSearchPoint = firstQuoteElem.Location.End;

            // search for a quote element in the lists
            MainElement quoteElem =
                tmp_QuotedTerms.FindElementOfTypeFromInSameSent(LocationType.QUOTES, sentSearchPoint);

            while (quoteElem != null)
            {
                // look for individually or collectively jargon between elements
                if (nextDTLElem.GetWordDistance(quoteElem) > m_distanceToNextDTL + 2)
                {
                    int tempInt;
                    Location temp = new Location(nextDTLElem.Location.End, quoteElem.Location.Start);
                    Jargon indColJargon = tmp_JargonList.FindJargonTypeWithinLocation(
                        temp, JargonTypes.Collective, out tempInt) ??
                                          tmp_JargonList.FindJargonTypeWithinLocation(
                                              temp, JargonTypes.Individually, out tempInt);

                    if (indColJargon == null || indColJargon.GetWordDistance(quoteElem) >
                        m_distanceToIndCollJargon + 2 ||
                        nextDTLElem.GetWordDistance(indColJargon) > m_distanceToNextDTL + 2)
                    {
                        break;
                    }
                }

                if (quoteElem.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(quoteElem))
                {
                    break;
                }

                // Cancel if elements are not contained in the same parentetical.
                int tmp_QuotedParDistance = 0;
                MainElement nextQuotedPar = tmp_ParentheticalTerms.FindLastLocationWithin(
                    quoteElem.Location, ref tmp_QuotedParDistance);
                // Chaining stops at a quote in a different parenthetical from the jargon.
                if (jargParen != nextQuotedPar)
                {
                    break;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, quoteElem, currentJargon);

                nextDTLElem = quoteElem;

                // update the search point
                sentSearchPoint = nextDTLElem.Location.End;

                // search for a quote element in the lists
                quoteElem =
                    tmp_QuotedTerms.FindElementOfTypeFromInSameSent(LocationType.QUOTES, sentSearchPoint);
            } /*while*/

            return;
        }

        /// <summary>validate for chained dtl's in the next sentence and make dtl's.
        /// </summary>
        public void FindChainedQuotedDTLsBackward(Provision provision, MainElement firstQuoteElem,
                                                   Jargon currentJargon, MainElement jargParen)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Chained Quoted DTLs Backward");
            }

            // get the variables to be searched
            MainElementList tmp_QuotedTerms = provision.QuotedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            MainElement nextDTLElem = firstQuoteElem;

            // Begining of the sentence point
            Point sentSearchPoint = firstQuoteElem.Location.Start;

            // search for a quote element in the lists
            MainElement quoteElem =
                tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, sentSearchPoint);

            while (quoteElem != null)
            {
                // look for individually or collectively jargon between elements
                if (quoteElem.GetWordDistance(nextDTLElem) > m_distanceToNextDTL + 2)
                {
                    int tempInt;
                    Location temp = new Location(quoteElem.Location.End, nextDTLElem.Location.Start);
                    Jargon indColJargon = tmp_JargonList.FindJargonTypeWithinLocation(
                        temp, JargonTypes.Collective, out tempInt) ??
                                          tmp_JargonList.FindJargonTypeWithinLocation(
                                              temp, JargonTypes.Individually, out tempInt);

                    if (indColJargon == null || quoteElem.GetWordDistance(indColJargon) >
                        m_distanceToIndCollJargon + 2 ||
                        indColJargon.GetWordDistance(nextDTLElem) > m_distanceToNextDTL + 2)
                    {
                        break;
                    }
                }

                if (quoteElem.GetWordCount() > m_maximumDTLWords + 2 ||
                    provision.IsQuotationCitationOrSectionRef(quoteElem))
                {
                    break;
                }

                // Cancel if elements are not contained in the same parentetical.
                int tmp_QuotedParDistance = 0;
                MainElement nextQuotedPar = tmp_ParentheticalTerms.FindLastLocationWithin(
                    quoteElem.Location, ref tmp_QuotedParDistance);
                if (jargParen != nextQuotedPar)
                {
                    break;
                }

                // create the definition
                CreateDefinition(provision, tmp_Definitions, quoteElem, currentJargon);

                nextDTLElem = quoteElem;

                // update the search point
                sentSearchPoint = nextDTLElem.Location.Start;

                // search for a quote element in the lists
                quoteElem =
                    tmp_QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, sentSearchPoint);
            } /*while*/

            return;
        }

        /// <summary>Build a list of internal textual references.
        /// </summary>
        /// <remarks>
        /// This method is going to build a list of all the internal textual references, that
        /// can be further processed to create DTL's.
        /// </remarks>
        public void BuildSelfRefList(Provision provision, JargonList tempJargonList, MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Build Self Ref List");
            }

            // get the global list harvard terms
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;

            // process all the jargon terms that have an internal textual reference
            foreach (Jargon element in tempJargonList)
            {
                MainElement tempElement;

                // internal textual reference jargon
                if (element.HasType(JargonTypes.TextReferenceFollowing))
                {
                    // Beginning of the sentence point
                    Point sentSearchPoint = element.Location.End;

                    // search for an element in the lists
                    tempElement = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(
                        LocationType.CAPS, sentSearchPoint);

                    // check for a defined term
                    int jargLocOffset;
                    // A following textual reference counts only when its caps term holds a
                    // list-of-defined-terms jargon within m_textualReferenceDistance + 1 words.
                    if ((tempElement != null) &&
                        tempJargonList.FindJargonTypeWithinLocation(
                            tempElement.Location, JargonTypes.ListOfDefinedTerms, out jargLocOffset) != null &&
                        (element.GetWordDistance(tempElement) <= (m_textualReferenceDistance + 1)))
                    {
                        aTempSelfRefList.Add(tempElement);
                    }
                }
                else if (element.HasType(JargonTypes.ReferentialClauseStart))
                {
                    // Beginning of the sentence point
                    Point sentSearchPoint = element.Location.End;

                    // search for an element in the lists
                    tempElement = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(
                        LocationType.CAPS, sentSearchPoint);

                    if ((tempElement != null) && (element.GetWordDistance(tempElement) <= (m_textualReferenceDistance + 1)))
                    {
                        aTempSelfRefList.Add(tempElement);

                        // When chaining is on, caps terms that follow each other within 3 words
                        // are added too.
                        if (m_substRefChain)
                        {
                            MainElement tmpElement2 = tempElement;

                            // Beginning of the sentence point
                            sentSearchPoint = tempElement.Location.End;
                            MainElement tempElement3 = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(LocationType.CAPS,
                                                                                                   sentSearchPoint);
                            while (tempElement3 != null)
                            {
                                if (tmpElement2.GetWordDistance(tempElement3) > 3)
                                {
                                    break;
                                }

                                aTempSelfRefList.Add(tempElement3);

                                tmpElement2 = tempElement3;

                                // Beginning of the sentence point
                                sentSearchPoint = tmpElement2.Location.End;
                                tempElement3 = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(LocationType.CAPS,
                                                                                                 sentSearchPoint);
                            }
                        }
                    }
                }
            }

            // The later lookups assume location order.
            if (aTempSelfRefList.Count >= 2)
            {
                aTempSelfRefList.SortByLocation();
            }

            return;
        }

        /// <summary>Make Capped DTL's based on Jargon defined in the jargon cfg file.
        /// </summary>
        public void MakeJargonBasedCappedDefinitions(Provision provision, JargonList tempJargonList,
                                                      MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make Jargon Based Capped Definitions");
            }

            foreach (Jargon element in tempJargonList)
            {
                // caps preceding def jargon
                if (element.HasType(JargonTypes.BeforeDefinedTerm))
                {
                    ProcessCT_PrecedingDefJargon(provision, element, tempJargonList);
                    continue;
                }

                // caps following def jargon
                if (element.HasType(JargonTypes.Greaterthan))
                {
                    ProcessCT_FollowingDefJargon(provision, element, tempJargonList, aTempSelfRefList);
                    continue;
                }

                // caps aux verb following def jargon
                if (element.HasType(JargonTypes.AuxiliaryVerb))
                {
                    ProcessCT_AuxVerbJargon(provision, element, tempJargonList, aTempSelfRefList);
                    continue;
                }

                // caps wrt def jargon
                if (element.HasType(JargonTypes.ReferentialClauseStart) ||//"which" "who"
                    element.HasType(JargonTypes.WhatReferentialClauseStart))//"what"
                {
                    ProcessCT_WrtJargon(provision, element, tempJargonList, aTempSelfRefList);
                    continue;
                }

                // caps individual ref thereof
                if (element.HasType(JargonTypes.IndRefThereof))
                {
                    ProcessCT_ThereofJargon(provision, element, tempJargonList);
                    continue;
                }

                // process any defining formula jargon
                if (element.HasType(JargonTypes.DefiningFormula))
                {
                    ProcessCT_FormulaJargon(provision, element, tempJargonList, aTempSelfRefList);
                    continue;
                }
            } /*foreach*/

            return;
        }

        /// <summary>Process all the 'Before' jargon values
        /// </summary>
        public void ProcessCT_PrecedingDefJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_Preceding Def Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;

            // Beginning of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // search for an element in the lists
            MainElement tmp_Element = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(
                LocationType.CAPS, sentSearchPoint);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // validate that there is an element to check
            while ((tmp_Element != null) && (currentJargon.GetWordDistance(tmp_Element) <= m_distanceToJargon))
            {
                // get the parenthetical of the capped element
                MainElement tmp_CapsParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_CapsParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.End;

                    // search for an element in the lists
                    tmp_Element = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(LocationType.CAPS,
                                                                                    sentSearchPoint);
                    continue;
                }

                // create the definition
                if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) || 
                    !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                {
                    CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);
                }

                FindChainedCappedDTLsForward(provision, tmp_Element, currentJargon, firstParenthElem);

                // Only the first qualifying capped term after preceding jargon is used, plus its
                // forward chain.
                break;
            } /*while*/

            return;
        }

        /// <summary>Process all the 'CT_Following' jargon values
        /// </summary>
        public void ProcessCT_FollowingDefJargon(Provision provision, Jargon currentJargon,
                                                  JargonList tempJargonList, MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_Following Def Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            // search for an element in the lists
            MainElement tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.CAPS, sentSearchPoint);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            bool cancelTest = false;
            // cancelTest ends the loop without creating a DTL.
            while ((tmp_Element != null) && ((tmp_Element.GetWordDistance(currentJargon) <= m_distanceToJargon) && !cancelTest))
            {
                string tmpString;
                tmp_Element.GetElementText(out tmpString);

                // get the parenthetical of the quoted element.
                MainElement tmp_CapsParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_CapsParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS,
                                                                                      sentSearchPoint);
                    continue;
                }

                // Checks that if the capped text is a self referencing text.
                bool isInTempSelfRefList = false;
                MainElement tempElem = CheckSelfSubstRef(tmp_Element, aTempSelfRefList, tmp_HarvardTerms,
                                                          ref isInTempSelfRefList);
                // For a self-reference, the nearest earlier caps term that is not a self-reference
                // is used instead; if there is none, the search is cancelled.
                if (isInTempSelfRefList)
                {
                    // The element was not self-substituted
                    if (tempElem == null)
                    {
                        cancelTest = true;
                        continue;
                    }
                    // The element was self-substituted, so the new element to process is the tempElement.
                    tmp_Element = tempElem;
                }

                // further validation to find a match
                if ((tmp_Element.GetWordCount() <= m_maximumDTLWords) &&
                    (tmp_Element.GetWordDistance(currentJargon) <= m_distanceToJargon) &&
                    !provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    if ((tmp_Element.GetWordCount() == 1))
                    {
                        // a single stop word followed by a referential clause jargon is not a DTL
                        string tmpStemmed;
                        tmp_Element.GetStemmedElementText(out tmpStemmed);
                        // A single stop word before a referential clause start is not a term.
                        if (Jargons.Instance.WordEncoder.IsStopWord(tmpStemmed) &&
                                provision.JargonList.FindJargonTypeFrom(JargonTypes.ReferentialClauseStart, tmp_Element.Location.Start) != null)
                        {
                            cancelTest = true;
                            continue;
                        }
                    }

                    // create the definition
                    if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) || 
                        !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                    {
                        CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);
                    }

                    // find all the chained DTL's
                    FindChainedCappedDTLsBackward(
                        provision, tmp_Element, currentJargon, firstParenthElem, aTempSelfRefList);

                    break;
                }
            } /*while*/

            return;
        }

        /// <summary>Process all the 'CT_Aux' jargon values
        /// </summary>
        public void ProcessCT_AuxVerbJargon(Provision provision, Jargon currentJargon,
                                             JargonList tempJargonList, MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_Aux Verb Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // find the closest "After" jargon
            Jargon afterJargon = tmp_JargonList.FindJargonTypeFrom(JargonTypes.Greaterthan, sentSearchPoint);
            if (afterJargon == null ||
                currentJargon.GetContentBearingWordDistance(afterJargon) > m_splitAuxVerbDist)
            {
                // Capped aux-verb DTLs need Greaterthan jargon only; Greaterthan2 is not tried
                // here.
                return;
            }

            // search for an element in the lists
            MainElement tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.CAPS, currentJargon.Location.Start);

            // Parenthetical holders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            bool cancelTest = false;
            while ((tmp_Element != null) &&
                   tmp_Element.GetContentBearingWordDistance(currentJargon) <= m_auxiliaryVerbDist &&
                   !cancelTest)
            {
                // get the parenthetical of the quoted element.
                MainElement tmp_CapsParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);

                // Test that it is in the same parenthetical and not contained.
                if (firstParenthElem != tmp_CapsParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS,
                                                                                      sentSearchPoint);
                    continue;
                }

                // Checks that if the capped text is a self referencing text.
                bool isInTempSelfRefList = false;
                MainElement tempElem = CheckSelfSubstRef(
                    tmp_Element, aTempSelfRefList, tmp_HarvardTerms, ref isInTempSelfRefList);
                if (isInTempSelfRefList)
                {
                    // The element was not self-substituted
                    if (tempElem == null)
                    {
                        cancelTest = true;
                        continue;
                    }
                    // The element was self-substituted, so the new element to process is the tempElement.
                    tmp_Element = tempElem;
                }

                // further validation to find a match
                if ((tmp_Element.GetWordCount() <= m_maximumDTLWords) &&
                    (tmp_Element.GetContentBearingWordDistance(currentJargon) <= m_auxiliaryVerbDist) &&
                    !provision.IsQuotationCitationOrSectionRef(tmp_Element))
                {
                    // create the definition
                    if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) ||
                        !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                    {
                        CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);
                    }

                    // find all the chained DTL's
                    FindChainedCappedDTLsBackward(provision, tmp_Element, currentJargon,
                                                   firstParenthElem, aTempSelfRefList);

                    break;
                }
            } /*while*/

            return;
        }

        /// <summary>Process all the 'CT_WhatReferentialClauseStart' jargon values
        /// </summary>
        public void ProcessCT_WrtJargon(Provision provision, Jargon currentJargon,
                                         JargonList tempJargonList, MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_WRT Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.End;

            // find the closest after jargon
            Jargon afterJargon = tempJargonList.FindJargonTypeFrom(JargonTypes.Greaterthan, sentSearchPoint);
            // This searches tempJargonList, so a Greaterthan already consumed by the quoted pass
            // is not used.
            if ((afterJargon != null) &&
                (currentJargon.GetContentBearingWordDistance(afterJargon) <= m_referentialClauseDist))
            {
                // search for an element in the lists
                MainElement tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                    LocationType.CAPS, currentJargon.Location.Start);

                // Parenthetical holders
                int firstParenthDistance = 0;

                // get the first parenthetical element within the same locationvar
                MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                    currentJargon.Location, ref firstParenthDistance);

                // validate that there is an element to check
                bool cancelTest = false;
                while ((tmp_Element != null) &&
                       (tmp_Element.GetContentBearingWordDistance(currentJargon) <= m_startRefClauseDist) &&
                       !cancelTest)
                {
                    // get the parenthetical of the capped element
                    MainElement tmp_CapsParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                        tmp_Element.Location, ref firstParenthDistance);

                    // Test that it is in the same parenthetical and not contained.
                    if (firstParenthElem != tmp_CapsParenth ||
                        tmp_Element.GetWordCount() > m_maximumDTLWords ||
                        provision.IsQuotationCitationOrSectionRef(tmp_Element))
                    {
                        // update the search point
                        sentSearchPoint = tmp_Element.Location.Start;

                        // search for an element in the lists
                        tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS,
                                                                                          sentSearchPoint);
                        continue;
                    }

                    // Checks that if the capped text is a self referencing text.
                    bool isInTempSelfRefList = false;
                    MainElement tempElem = CheckSelfSubstRef(
                        tmp_Element, aTempSelfRefList, tmp_HarvardTerms, ref isInTempSelfRefList);
                    if (isInTempSelfRefList)
                    {
                        // The element was not self-substituted
                        if (tempElem == null)
                        {
                            cancelTest = true;
                            continue;
                        }
                        // The element was self-substituted, so the new element to process is the tempElement.
                        tmp_Element = tempElem;
                    }

                    // further validation to find a match
                    if ((tmp_Element.GetWordCount() <= m_maximumDTLWords) &&
                        (tmp_Element.GetWordDistance(currentJargon) <= m_distanceToJargon) &&
                        !provision.IsQuotationCitationOrSectionRef(tmp_Element))
                    {
                        // create the definition
                        if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) ||
                            !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                        {
                            CreateDefinition(provision, tmp_Definitions, tmp_Element, afterJargon);
                        }

                        // find all the chained DTL's
                        FindChainedCappedDTLsBackward(provision, tmp_Element, afterJargon,
                                                       firstParenthElem, aTempSelfRefList);

                        break;
                    }
                } /*while*/
            }

            return;
        }

        /// <summary>Process jargons within text such that 'Thereof'.
        /// </summary>
        public void ProcessCT_ThereofJargon(Provision provision, Jargon currentJargon,
                                             JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_Thereof Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            bool processThereof = true;
            Jargon copulaJargon = null;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            // search for a capped element in the lists
            MainElement tmp_Element =
                tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, sentSearchPoint);

            // validate the capped element
            if (tmp_Element == null ||
                tmp_Element.GetWordCount() > m_maximumDTLWords ||
                tmp_Element.GetWordDistance(currentJargon) > m_distanceToThereof ||
                provision.IsQuotationCitationOrSectionRef(tmp_Element))
            {
                processThereof = false;
            }
            else
            {
                // find if a copula formula is before the element
                sentSearchPoint = tmp_Element.Location.Start;
                copulaJargon = tempJargonList.FindUpToWordDistance(
                    tmp_Element, (-m_distanceToCopulaFormula - 1), JargonTypes.Copula);
            }

            // a comment jargon must lie exactly between the copula and the element
            if (processThereof && copulaJargon != null &&
                copulaJargon.Location.End.OffsetWord < sentSearchPoint.OffsetWord)
            {
                Location locationToSearchBetween = new Location();
                int sentenceOffset = copulaJargon.Location.End.OffsetSentence;
                provision.InitLocation(ref locationToSearchBetween, sentenceOffset,
                                        copulaJargon.Location.End.OffsetWord, sentenceOffset,
                                        sentSearchPoint.OffsetWord);
                int locationOffset;
                if (tempJargonList.FindJargonTypeWithExactLocation(
                    locationToSearchBetween, JargonTypes.Comment, out locationOffset) == null)
                {
                    processThereof = false;
                }
            }
            else
            {
                processThereof = false;
            }

            if (processThereof)
            {
                // create the definition
                if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) ||
                    !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                {
                    CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);
                }
            }

            return;
        }

        /// <summary>Process jargons within text such that 'Copula ARC'.
        /// </summary>
        public void ProcessCT_FormulaJargon(Provision provision, Jargon currentJargon, JargonList tempJargonList, MainElementList tempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Process CT_Formula Jargon");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            // Begining of the sentence point
            Point sentSearchPoint = currentJargon.Location.Start;

            // search for an element in the lists
            MainElement tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.CAPS, sentSearchPoint);

            // ParentheticArrayElementholders
            int firstParenthDistance = 0;

            // get the first parenthetical element within the same locationvar
            MainElement firstParenthElem = tmp_ParentheticalTerms.FindLastLocationWithin(
                currentJargon.Location, ref firstParenthDistance);

            // validate that there is an element to check
            while (tmp_Element != null && tmp_Element.GetWordDistance(currentJargon) <= m_distanceToCopulaFormula)
            {
                // get the parenthetical of the quoted element.
                MainElement tmp_CapsParenth = tmp_ParentheticalTerms.FindLastLocationWithin(
                    tmp_Element.Location, ref firstParenthDistance);
                int tempDistance;

                // Test that it is in the same parenthetical and not contained.
                // Check that it is a self referenced csaps.
                if (firstParenthElem != tmp_CapsParenth ||
                    tmp_Element.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(tmp_Element) ||
                    tempSelfRefList.FindExactLocation(tmp_Element.Location, out tempDistance) != null)
                {
                    // update the search point
                    sentSearchPoint = tmp_Element.Location.Start;

                    // search for an element in the lists
                    tmp_Element = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS,
                                                                                      sentSearchPoint);
                    continue;
                }

                // create the definition
                if (!tmp_Element.ContainsJargon(JargonTypes.Constitution) ||
                    !tmp_Element.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                {
                    CreateDefinition(provision, tmp_Definitions, tmp_Element, currentJargon);
                }

                break;
            } /*while*/

            return;
        }

        /// <summary>validate for chained dtl's in the next sentence and make dtl's.
        /// </summary>
        public void FindChainedCappedDTLsForward(Provision provision, MainElement firstCapsElem,
                                                  Jargon currentJargon, MainElement jargParen)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Chained Capped DTLs Forward");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            MainElement lastCapsElem = firstCapsElem;

            // Begining of the sentence point
            Point sentSearchPoint = firstCapsElem.Location.End;

            // search for a quote element in the lists
            MainElement nextCapsElem = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(
                LocationType.CAPS, sentSearchPoint);

            while (nextCapsElem != null)
            {
                // Chaining stops at a gap larger than m_distanceToNextDTL, with no +2 here, or at
                // an over-long term.
                if ((lastCapsElem.GetWordDistance(nextCapsElem) > m_distanceToNextDTL) ||
                    nextCapsElem.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(nextCapsElem))
                {
                    break;
                }

                // Break if elements are not contained in the same parentetical.
                int tmp_CapsParDistance = 0;
                MainElement nextCapsPar = tmp_ParentheticalTerms.FindLastLocationWithin(
                    nextCapsElem.Location, ref tmp_CapsParDistance);
                if (jargParen != nextCapsPar)
                {
                    break;
                }
                // validate that there is a collective or individual jargon between the cap terms found.
                int tempInt;
                Location temp = new Location(lastCapsElem.Location.End, nextCapsElem.Location.Start);
                // A DefinitionsDelimiter jargon must sit between chained caps terms.
                if (tmp_JargonList.FindJargonTypeWithinLocation(
                    temp, JargonTypes.DefinitionsDelimiter, out tempInt) == null)
                {
                    break;
                }

                // create the definition
                if (!nextCapsElem.ContainsJargon(JargonTypes.Constitution) ||
                    !nextCapsElem.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                {
                    CreateDefinition(provision, tmp_Definitions, nextCapsElem, currentJargon);
                }

                lastCapsElem = nextCapsElem;

                // update the search point
                sentSearchPoint = lastCapsElem.Location.End;

                // search for a quote element in the lists
                nextCapsElem = tmp_HarvardTerms.FindElementOfTypeFromInSameSent(
                    LocationType.CAPS, sentSearchPoint);
            } /*while*/

            return;
        }

        /// <summary>validate for chained dtl's in the next sentence and make dtl's.
        /// </summary>
        public void FindChainedCappedDTLsBackward(Provision provision, MainElement firstCapsElem,
                                                   Jargon currentJargon, MainElement jargParen, MainElementList aTempSelfRefList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Find Chained Capped DTLs Backward");
            }

            // get the variables to be searched
            MainElementList tmp_HarvardTerms = provision.CapitalizedTerms;
            MainElementList tmp_ParentheticalTerms = provision.ParentheticalTerms;
            SourceElementList tmp_Definitions = provision.Definitions;
            JargonList tmp_JargonList = provision.JargonList;

            MainElement lastCapsElem = firstCapsElem;

            // Begining of the sentence point
            Point sentSearchPoint = firstCapsElem.Location.Start;

            // search for a quote element in the lists
            MainElement nextCapsElem = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                LocationType.CAPS, sentSearchPoint);

            while (nextCapsElem != null)
            {
                if ((nextCapsElem.GetWordDistance(lastCapsElem) > m_distanceToNextDTL) ||
                    nextCapsElem.GetWordCount() > m_maximumDTLWords ||
                    provision.IsQuotationCitationOrSectionRef(nextCapsElem))
                {
                    break;
                }

                // Break if elements are not contained in the same parentetical.
                int tmp_CapsParDistance = 0;
                MainElement nextCapsPar = tmp_ParentheticalTerms.FindLastLocationWithin(
                    nextCapsElem.Location, ref tmp_CapsParDistance);
                if (jargParen != nextCapsPar)
                {
                    break;
                }

                // validate that there is a collective or individual jargon between the cap terms found.
                int tempInt;
                Location temp = new Location(nextCapsElem.Location.End, lastCapsElem.Location.Start);
                // The backward chain also stops at a self-reference term.
                if (!tmp_JargonList.ContainsJargonTypeWithinLocation(temp, JargonTypes.DefinitionsDelimiter) ||
                    aTempSelfRefList.FindExactLocation(nextCapsElem.Location, out tempInt) != null)
                {
                    break;
                }

                // create the definition
                if (!nextCapsElem.ContainsJargon(JargonTypes.Constitution) ||
                    !nextCapsElem.ContainsJargon(JargonTypes.ManualChangeMarkTypes))
                {
                    CreateDefinition(provision, tmp_Definitions, nextCapsElem, currentJargon);
                }

                lastCapsElem = nextCapsElem;

                // update the search point
                sentSearchPoint = lastCapsElem.Location.Start;

                // search for a quote element in the lists
                nextCapsElem = tmp_HarvardTerms.FindElementOfTypeBeforeInSameSent(
                    LocationType.CAPS, sentSearchPoint);
            } /*while*/

            return;
        }

        /// <summary>Used to check for a self substitute reference of a element.
        /// </summary>
        /// <remarks>
        /// This method checks if the element, has a self ref element before, and if this is not
        /// the case, then it's returned for further processing. If the element is a self ref, then 
        /// the method call and check the list again, until it finds an appropiate element to process.
        /// </remarks>
        public MainElement CheckSelfSubstRef(MainElement firstCapsElem, MainElementList tempSelfRefList,
                                              MainElementList CAPsList, ref bool isSelfSubstRef)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Check Self Subst Ref");
            }

            int tempInt;
            MainElement tmpElement2 = null;
            // The method returns null with the flag unchanged when the term is not a
            // self-reference. Otherwise it sets the flag and returns the nearest earlier caps term
            // in the sentence that is not a self-reference, or null.
            if (tempSelfRefList.FindExactLocation(firstCapsElem.Location, out tempInt) != null)
            {
                isSelfSubstRef = true;
                Point tmpPoint2 = firstCapsElem.Location.Start;
                Point tmpPoint = firstCapsElem.Location.Start;
                tmpElement2 = CAPsList.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, tmpPoint);
                while ((tmpElement2 != null) &&
                       (tempSelfRefList.FindExactLocation(tmpElement2.Location, out tempInt) != null))
                {
                    tmpPoint2 = tmpElement2.Location.Start;
                    tmpElement2 = CAPsList.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, tmpPoint2);
                }
            }

            return tmpElement2;
        }

        /// <summary>Makes DTL's from Capped terms in the SelfSubstRef list.
        /// </summary>
        public void MakeDTLsFromSelfSubstRefs(Provision provision,
                                               MainElementList tempSelfRefList,
                                               JargonList tempJargonList)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make DTLs From Self Subst Refs");
            }

            SourceElementList tmp_Definitions = provision.Definitions;
            foreach (MainElement element in tempSelfRefList)
            {
                // Search Dtl list for the follwing Definition.
                bool flagFoundElem = false;
                // A self-reference becomes a DTL only if its sentence has no definition yet and it
                // is the only self-reference in that sentence.
                foreach (Definition definition in tmp_Definitions)
                {
                    // break the loop if something was found
                    if (flagFoundElem)
                    {
                        break;
                    }

                    if (definition.Location.Start.OffsetSentence ==
                        element.Location.Start.OffsetSentence)
                    {
                        flagFoundElem = true;
                    }
                }

                // Search for another list elements in a new variable and validate that no
                // more caps elem are in the same sentence.
                if (flagFoundElem == false &&
                    tempSelfRefList.FindElementOfTypeFromInSameSent(LocationType.CAPS, element.Location.End) ==
                    null &&
                    tempSelfRefList.FindElementOfTypeBeforeInSameSent(
                        LocationType.CAPS, element.Location.Start) == null)
                {
                    // A Greaterthan jargon within m_distanceToJargon words is still required.
                    Jargon jargonFound = tempJargonList.FindUpToWordDistance(element,
                                                                              m_distanceToJargon, JargonTypes.Greaterthan);

                    // create the definition if an error-test is validated
                    if (jargonFound != null)
                    {
                        CreateDefinition(provision, tmp_Definitions, element, jargonFound);
                    }
                }
            }

            return;
        }

        /// <summary>Makes DTLs from double quotes. 
        /// </summary>
        public void MakeDoubleQuotesDTLs(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make Double Quotes DTLs");
            }

            // store the variable
            SourceElementList definitions = provision.Definitions;
            MainElementList quotes = provision.QuotedTerms;

            int pos = 0;
            for (pos = 0; pos < quotes.Count;)
            {
                // split quotes in a differnt list one by one, and is passed to the create
                // definition function.
                MainElement quote = quotes.MoveToNext(ref pos);

                // check the double quotes positions, to to adjust the number of characters 
                // to be deleted.
                int sentenceOffset = quote.Location.End.OffsetSentence;
                int wordOffset = quote.Location.End.OffsetWord;

                // look for the point position
                UIntArray tempWords = new UIntArray();
                quote.GetOriginalWordCodes(ref tempWords);
                uint lastCode = tempWords[tempWords.GetSize() - 1];
                string lastWord = provision.Encoder.Decode((int)lastCode);
                int dotLength = lastWord.Length;

                // preparing variables
                Location locQuote = quote.Location;
                int endPos = locQuote.End.OffsetCharacter;
                Location locTemp = new Location(LocationType.UNKNOWN_ELEMENT);
                provision.InitLocation(ref locTemp, sentenceOffset, wordOffset - 1, sentenceOffset,
                                        wordOffset);
                int startPos = locTemp.Start.OffsetCharacter;

                // The quote's end is pulled back to just after the last word, keeping only that
                // word's decoded length. For example, with startPos 40, endPos 52 and a
                // one-character last word, 11 characters are erased and the end becomes 41.
                int lettersToErase = endPos - startPos - dotLength;
                locQuote.End.OffsetCharacter = endPos - lettersToErase;

                // create the definition
                CreateDefinition(provision, definitions, quote, null);
            }

            return;
        }

        /// <summary>Makes DTLs from the defined term section
        /// </summary>
        public void MakeDefSecDefs(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make Def Sec Defs");
            }

            // test to know if to continue.
            bool testStatus = true;
            SourceElementList definitions = provision.Definitions;
            // If the first definition already starts the definition section, this provision was
            // handled, and running again would add a duplicate.
            if (!definitions.IsEmpty)
            {
                Definition def = (Definition)definitions.Head;
                if (provision.IsStartDefinitionSectionWord(def))
                {
                    return;
                }
            }

            // make DTLs from Quotes list
            testStatus = MakeDtlsFromQuotesList(provision);

            // only process list of capitalized terms if nothing was found in quoted term.
            if (testStatus)
            {
                testStatus = MakeDtlsFromCapsList(provision);
            }

            // only process the BIUD list if nothing was found before
            if (testStatus)
            {
                testStatus = MakeDtlsFromBiudList(provision);
            }

            return;
        }

        /// <summary>Makes DTL based on quoted terms within the defined section. 
        /// </summary>
        public bool MakeDtlsFromQuotesList(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make DTLs From Quotes List");
            }

            // test to break the loop.
            bool testStatus = true;

            // store the variable
            MainElementList tmpQuotes = provision.QuotedTerms;
            // traverse the compete list evaluate the first DTL
            foreach (MainElement el in tmpQuotes)
            {
                // test that the candidate is at the beginning of the Def Section.
                if (provision.IsStartDefinitionSectionWord(el) == false)
                {
                    continue;
                }

                // found the first element
                testStatus = false;

                if (provision.CellNumber == 1)
                {
                    if (el.Location == provision.Location)
                    {
                        // In a first table cell, a quote that spans the whole provision is taken
                        // as the complete defined term.
                        MakeDefinition(provision, el, null, true, true, true);
                        break;
                    }

                    int i;
                    MainElement tempEl;
                    // This handles a single-sentence first cell that is made only of quotes from
                    // start to end. Every quote in it becomes a DTL. The loop bound is inclusive
                    // because UpperBound is the last valid index.
                    if (tmpQuotes.Count > 1 &&
                        el.Location.Start == provision.Location.Start &&
                        tmpQuotes.Tail.Location.End == provision.Location.End &&
                        provision.Sentences.Count == 1)
                    {
                        for (i = 0; i <= tmpQuotes.UpperBound; ++i)
                        {
                            tempEl = tmpQuotes[i];
                            MakeDefinition(provision, tempEl, null, true, true, true);
                        }
                        break;
                    }
                }//if(provision.CellNumber == 1)

                // if the next two elements found before punctuation then
                // we ignore this beginning chap set of quote marks (deflist DEF_SECTION_REGULAR).
                string tmpStr = el.GetWordAt(1, LocPointType.locPointEnd);
                string tmpStr2 = el.GetWordAt(2, LocPointType.locPointEnd);
                // When either of the next two words is punctuation, the quote is taken as a
                // complete term by itself.
                if (tmpStr.Length > 0)
                {
                    if (Char.IsPunctuation(tmpStr[0]) || ((tmpStr2.Length > 0 && Char.IsPunctuation(tmpStr2[0]))))
                    {
                        MakeDefinition(provision, el, null, true, true, true);
                        break;
                    }
                }

                // try to make a DTL from a quoted element.
                Point sentSearchPoint = el.Location.End;
                MainElement tempElement =
                    tmpQuotes.FindElementOfTypeFromInSameSent(LocationType.QUOTES, sentSearchPoint);
                if (tempElement == null)
                {
                    break;
                }

                // test if the next element after the is a dot then ignore
                // the current question mark
                string tempStr = tempElement.GetWordAt(1, LocPointType.locPointEnd);
                // A second quote only chains when it is itself followed by punctuation.
                if (!((tempStr.Length > 0 && Char.IsPunctuation(tempStr[0]))))
                {
                    break;
                }

                // Check the distance between the two elements
                if (el.GetWordDistance(tempElement) > m_distanceToNextDTL + 2)
                {
                    break;
                }

                //check the word counts
                if (el.GetWordCount() > m_maximumDTLWords + 2)
                {
                    break;
                }

                if (tempElement.GetWordCount() > m_maximumDTLWords + 2)
                {
                    break;
                }

                // The second quoted term is defined first so that its definition text can be
                // copied onto the first term in the next call. Two back-to-back quoted terms thus
                // share one definition.
                Definition tempDefinition = MakeDefinition(provision, tempElement, null, true, true, true);
                if (tempDefinition == null)
                {
                    break;
                }

                MakeDefinition(provision, el, tempDefinition, true, true, true);
                break;
            } /*foreach*/

            return testStatus;
        }

        /// <summary>Makes DTLs from Capped terms in the defined section.</summary>
        public bool MakeDtlsFromCapsList(Provision provision)
        {
            int charactersDistance = 0;
            int wordMaxIndex, sentenceWordCount, codeInWordLength, previousWordEnd, currentWordBeginning;
            WordEncoder encoder = provision.Encoder;
            Sentence sentence;

            // test to break the loop.
            bool testStatus = true;

            int termCount = 0;
            bool firstDtlWasAChangeMark = false;

            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make DTLs From Caps List");
            }

            // traverse the list and evaluate the possibility of a DTL
            MainElementList harvardTerms = provision.CapitalizedTerms;
            foreach (MainElement el in harvardTerms)
            {
                // assert the element is at the start of the def section
                if ((provision.IsStartDefinitionSectionWord(el) == false) && (firstDtlWasAChangeMark == false))
                {
                    continue;
                }

                if (provision.CellNumber == 1  && el.Location == provision.Location)
                {
                    MakeDefinition(provision, el, null, false, false, false, true);
                    testStatus = false;

                    break;
                }

                //check word count
                int sentenceOffset = el.Location.End.OffsetSentence;
                sentence = provision.Sentences.ToArray()[sentenceOffset];
                wordMaxIndex = el.Location.End.OffsetWord;
                sentenceWordCount = sentence.GetWordCount();
                termCount++;
                
                // In a first table cell of a ContractExpress document, each piece of a term split
                // across the table is defined. The loop continues until the last caps term is
                // reached.
                if (provision.DefinedTermSplitInATableForContractExpress(el.Location, sentenceWordCount) && Configuration.Configuration.Instance.IsAEContractExpressDocument &&
                    provision.CellNumber == 1 && harvardTerms.Count >= termCount)
                {
                        MakeDefinition(provision, el, null, false, false, false, true);
                        testStatus = false;
                        firstDtlWasAChangeMark = true;
                        if (harvardTerms.Count == termCount) break;

                        continue;
                }

                // if the next two elements found before punctuation then
                // we ignore this beginning chap set of quote marks (deflist DEF_SECTION_REGULAR).
                string tmpStr = el.GetWordAt(1, LocPointType.locPointEnd);

                // A bracketed, all-caps term followed by ':' or ']' ends the search as found,
                // without creating a DTL here.
                if (provision.StartsWithOpenBracket(true))
                {
                    if (el.GetCaps() == ElementCapsType.AllCaps && (StringUtil.IsCharacter(tmpStr, ':') ||
                                                                                    StringUtil.IsCharacter(tmpStr, ']') && el.IsElementCompleteProvision()))
                    {
                        testStatus = false;
                        break;
                    }
                }

                //check spaces
                if (wordMaxIndex + 1 != sentenceWordCount)
                {
                    UIntArray charPos = sentence.CharPositions;
                    UIntArray originalCodes = sentence.OriginalWordCodes;

                    // check how many white spaces were there
                    codeInWordLength = encoder.Decode((int)originalCodes[wordMaxIndex]).Length;
                    currentWordBeginning = (int)charPos[wordMaxIndex + 1];
                    previousWordEnd = (int)charPos[wordMaxIndex] + codeInWordLength - 1;
                    // This counts the blank characters between the element's last word and the
                    // next word. For example, a previous word at 10 with length 4 ends at 13; a
                    // next word at 18 gives 18-13-1 = 4 blanks, which is more than the default
                    // m_tabSpaces of 3.
                    charactersDistance = currentWordBeginning - (previousWordEnd) - 1;
                }

                // check if the first element is '.' (punctuartion), in that case the dtl is mark
                // as complete. or if the distance between the next word is grater than the configurable distance
                // not to accept four spaces or more afeter the Quoted word
                if ((tmpStr.Length <= 0 || !Char.IsPunctuation(tmpStr[0])) && 
                    (el.IsElementCompleteProvision() == false && charactersDistance <= m_tabSpaces))
                {
                    break;
                }
                // stop if the provision is complete and the next word is neither '.' nor ':'
                if (el.IsElementCompleteProvision() && StringUtil.IsNotCharacter(tmpStr, '.') && StringUtil.IsNotCharacter(tmpStr, ':'))
                {
                    break;
                }

                // A first word that is a subsection jargon containing a section number is a
                // heading, not a term.
                if (el.IsFirstProvisionWord() && el.Provision.JargonList.FindJargonTypeAt(JargonTypes.Subsection, el.Location.Start) != null &&
                    el.Provision.SectionNumbers.Count > 0 &&
                    el.Provision.SectionNumbers.Any(secNum => secNum.Location.ContainedIn(el.Location))
                    )
                {
                    break;
                }

                // validate and create a mArrayElementl DTL
                Definition temp = MakeDefinition(provision, el, null, false, false, false);
                if (temp == null)
                {
                    break;
                }

                testStatus = false;
                break;
            } /*foreach*/

            return testStatus;
        }

        /// <summary>Makes DTL on BIUD terms in the defined section.</summary>
        public bool MakeDtlsFromBiudList(Provision provision)
        {
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make Dtls from biud list");
            }

            string tmpStr;
            bool tmpTest2, flagPunct;

            // test to break the loop.
            bool testStatus = true;

            foreach (MainElement el in provision.BiudList)
            {
                int tmpAllWords = el.GetContentBearingWordCount();
                // Only BIUD elements at the start of the definition section with 1 to
                // m_maximumDTLWords content words qualify.
                if (provision.IsStartDefinitionSectionWord(el) &&
                    (1 <= tmpAllWords && tmpAllWords <= m_maximumDTLWords))
                {
                    if (provision.CellNumber == 1)
                    {
                        if (el.Location == provision.Location)
                        {
                            // This uses the element's last word at offset 0: a ';' there means the
                            // right side is trimmed.
                            tmpStr = el.GetWordAt(0, LocPointType.locPointEnd);
                            if (Char.IsPunctuation(tmpStr[0]) && StringUtil.IsCharacter(tmpStr, ';'))
                            {
                                MakeDefinition(provision, el, null, false, true, false, true);
                            }
                            else
                            {
                                MakeDefinition(provision, el, null, false, false, false, true);
                            }
                            break;
                        }
                    }

                    // found the first element
                    testStatus = false;

                    // if the next elements is a punctuation then the DTL is complete
                    tmpStr = el.GetWordAt(0, LocPointType.locPointEnd);
                    tmpTest2 = tmpStr.Length <= 0;
                    flagPunct = false;
                    // If the last word is not punctuation, the word after the element is checked
                    // instead, and flagPunct records that the element itself needs no right trim.
                    if (!tmpTest2 && (!Char.IsPunctuation(tmpStr[0])))
                    {
                        tmpStr = el.GetWordAt(1, LocPointType.locPointEnd);
                        tmpTest2 = tmpStr.Length <= 0;
                        flagPunct = true;
                    }

                    // This stops unless the deciding word is punctuation other than ']'.
                    if (tmpTest2 || (!Char.IsPunctuation(tmpStr[0])) ||
                        (!StringUtil.IsNotCharacter(tmpStr, ']')))
                    {
                        break;
                    }

                    // The right side is trimmed only when the punctuation was the element's own
                    // last word.
                    MakeDefinition(provision, el, null, false, !flagPunct, false);
                    break;
                }
            } /*foreach*/

            return testStatus;
        }

        /// <summary>Create the DTL's from the capitalized terms in the defined section.
        /// </summary>
        public Definition MakeDefinition(Provision provision, MainElement el, Definition def2, bool shouldReduceLeft, bool shouldReduceRight, bool quotesList)
        {
            return MakeDefinition(provision, el, def2, shouldReduceLeft, shouldReduceRight, quotesList, false);
        }

        /// <summary>Create the DTL's from the capitalized terms in the defined section.
        /// </summary>
        public Definition MakeDefinition(Provision provision, MainElement el, Definition def2, bool shouldReduceLeft, bool shouldReduceRight, bool quotesList, bool isTableCapped)
        {
            // Create the new definition
            Definition newDtl = null;

            SourceElementList tmp_DTLs = provision.Definitions;
            DefinedTermList tmp_listDtls = provision.DefinedTerms;
            JargonList tmpList = provision.JargonList;
            
            newDtl = new Definition(provision, el);

            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Make Definition");
            }

            // Trim flags strip one word, such as a quote mark, from each requested side.
            if (shouldReduceLeft)
            {
                provision.ReduceWordsOfLocationLeft(newDtl.Location);
            }
            if (shouldReduceRight)
            {
                provision.ReduceWordsOfLocationRight(newDtl.Location);
            }

            // Table-capped terms are flagged on their location for later stages.
            newDtl.Location.IsTableCapped = isTableCapped;

            // The punctuation and suffix trims apply only to terms from the quotes list.
            if (quotesList) {
                // check if the last character is a punctuation mark
                UIntArray uint32Array;
                newDtl.GetStemmedWordCodes(out uint32Array);
                uint lastCode = uint32Array[uint32Array.GetUpperBound()];
                if (provision.Encoder.IsStemmablePunctuation((int)lastCode))
                {
                    provision.ReduceWordsOfLocationRight(newDtl.Location);
                }

                // check if the last characters are (s) or (es)
                string text = newDtl.GetElementText();
                if (text.EndsWith("(es)", StringComparison.Ordinal) || text.EndsWith("(s)", StringComparison.Ordinal))
                {
                    provision.ReduceWordsOfLocationRight(newDtl.Location, 3);
                }
            }

            // A DTL is accepted only if its text and element are new, it does not sit exactly on a
            // ManualCap jargon, and it does not reference another DTL.
            bool containsDtlAlready = tmp_DTLs.ContainsText(newDtl);
            bool containsManualJarg = tmpList.ContainsJargonTypeWithExactLocation(
                newDtl.Location, JargonTypes.ManualCap);

            if (!tmp_listDtls.ContainsElement(newDtl) && !containsDtlAlready && !containsManualJarg &&
                !newDtl.HasDTLReference(provision))
            {
                // Create text for this element
                if (def2 == null)
                {
                    // Without a partner definition, the text is built as a collective clause; with
                    // one, the partner's text is shared.
                    newDtl.CreateDefinitionText(provision, el.Location, true);
                }
                else
                {
                    newDtl.DefinitionText = def2.DefinitionText;
                }
                // Add the new dtl
                tmp_DTLs.AddHead(newDtl);
            }
            else if (newDtl.Provision.IsInDefinitionSection && containsDtlAlready && !containsManualJarg)
            {
                try
                {
                    // Definitions found more than once (Definitions REX.Z.03)
                    int locTemp = tmp_DTLs.FindIndex(x => x.GetElementText().ToLower().CompareTo(
                            newDtl.GetElementText().ToLower()) == 0);
                    MainElement existingDtl = tmp_DTLs[locTemp];
                    if (newDtl.Location.Start.OffsetSentence != existingDtl.Location.Start.OffsetSentence)
                    {
                        // The old DTL is replaced only when it sits at the very start of the next
                        // sentence. The new one then takes over its definition text, and the old
                        // entry is removed.
                        if ((newDtl.Location.Start.OffsetSentence+1 == existingDtl.Location.Start.OffsetSentence) &&
                            (existingDtl.Location.Start.OffsetWord == 0))
                        {
                            // This only applies when there's a same definition in the sentence following the one where the originals ones were created.
                            // Copy the text of the "old" DTL to the "new" DTL.
                            newDtl.DefinitionText = ((Definition)existingDtl).DefinitionText;
                            tmp_DTLs.Remove(existingDtl);
                            tmp_DTLs.Add(newDtl);
                        }
                    }
                }
                catch
                {
                    //No match
                    newDtl = null;
                }
            }
            else
            {
                //dtl not created.
                newDtl = null;
            }

            return newDtl;
        }

        /// <summary>Splits the DTL based on combined jargon.
        /// </summary>
        /// <remarks>This function will split Formatted text
        /// between a DTL like "ABC Corporation Change of Control"
        /// will create "ABC Corporation" and "Change of Control" as two different DTL's
        /// </remarks>
        public bool SplitDtlAtCombinedJargon(Provision provision, SourceElementList dtlList, Definition dtl)
        {
            // return variable
            bool isProccesssed = false;

            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.Definitions, "Split Dtl At Combined Jargon");
            }

            // get element attribuites of the dtl
            dtl.SetAttribute(DocumentRoot.Document);

            // size of the DTL
            int length;

            int index;
            ElementAttributes dtlAttributes = dtl.Attributes;

            // Splitting only applies to terms with mixed formatting: some, but not all, of a BIUD
            // style.
            if (dtlAttributes.Italics != ElementBiudRange.BIUD_Some &&
                dtlAttributes.Bold != ElementBiudRange.BIUD_Some &&
                dtlAttributes.Underline != ElementBiudRange.BIUD_Some &&
                dtlAttributes.DoubleUnderline != ElementBiudRange.BIUD_Some)
            {
                return false;
            }

            // check if the element contains jargon of type informal/formal
            Jargon tmpJargon = provision.JargonList.FindJargonTypeWithinLocation(
                dtl.Location, JargonTypes.InformalDefinitionTerm, out index);

            // The term must contain an informal-definition jargon to split at.
            if (tmpJargon == null)
            {
                return false;
            }

            // get the text
            string tmpText;
            tmpJargon.GetElementText(out tmpText);

            // get the text's length
            length = tmpText.Length;

            // iterate for every letter, validate that's in low case
            for (int i = 0; i < length; ++i)
            {
                // Every character must be lowercase. Spaces, digits and punctuation also fail
                // Char.IsLower, so only single all-lowercase words pass.
                if (!Char.IsLower(tmpText[i]))
                {
                    return false;
                }
            }

            // validate that the jargon isn't completely BIUD, using formatting only

            tmpJargon.Attributes = provision.Attributes;

            // A jargon carrying every BIUD style is not a formatting break, so there is no split.
            if ((tmpJargon.Attributes.Italics != ElementBiudRange.BIUD_None &&
                 tmpJargon.Attributes.Bold != ElementBiudRange.BIUD_None &&
                 tmpJargon.Attributes.Underline != ElementBiudRange.BIUD_None &&
                 tmpJargon.Attributes.DoubleUnderline != ElementBiudRange.BIUD_None))
            {
                return false;
            }

            // A jargon at either edge would leave one empty half.
            if ((dtl.Location.Start == tmpJargon.Location.Start)
                || (dtl.Location.End == tmpJargon.Location.End))
            {
                // don't process the jargon if the dtl starts or ends with any of these jargons
                return false;
            }

            // variables to split the DTL into two different element using the formatting
            MainElement separatedDtlA = new MainElement(dtl);
            // The first half ends where the jargon starts, and the second starts where it ends, so
            // the jargon itself belongs to neither half.
            separatedDtlA.Location.End = tmpJargon.Location.Start;
            separatedDtlA.Attributes = provision.Attributes;
            separatedDtlA.Attributes.Caps = separatedDtlA.Attributes.Caps;

            MainElement separatedDtlB = new MainElement(dtl);
            separatedDtlB.Location.Start = tmpJargon.Location.End;
            separatedDtlB.Attributes = provision.Attributes;
            separatedDtlB.Attributes.Caps = separatedDtlB.Attributes.Caps;

            // check of both are different
            if (separatedDtlA.Attributes.CompareFormatting(separatedDtlB.Attributes, true) == 0)
            {
                // init defined terms list, and element DTLs.
                DefinedTermList definedTerms = provision.DefinedTerms;

                Definition newDefinitionA = new Definition(provision, separatedDtlA, dtl.DefinitionText);
                newDefinitionA.Jargon = dtl.Jargon;

                Definition newDefinitionB = new Definition(provision, separatedDtlB, dtl.DefinitionText);
                newDefinitionB.Jargon = dtl.Jargon;

                // include the new dtls in the dtl list
                if (definedTerms.FindExactLocation(newDefinitionA.Location, out index) == null &&
                    dtlList.FindExactLocation(newDefinitionA.Location, out index) == null)
                {
                    dtlList.Add(newDefinitionA);
                    isProccesssed = true;
                }

                if (definedTerms.FindExactLocation(newDefinitionB.Location, out index) == null &&
                    dtlList.FindExactLocation(newDefinitionB.Location, out index) == null)
                {
                    dtlList.Add(newDefinitionB);
                    isProccesssed = true;
                }
            }

            return isProccesssed;
        }


        #region " Configurable Variables "
        /// <summary>Init all the configurable variables</summary>
        /// <remarks>
        ///     This method is called from the constructor of the class. It reads the configurable
        ///     variables of the Definition Finder from the configuration.
        /// </remarks>
        private void InitConfigurableVars()
        {
            // Each setting overrides the field's default above.
            Configuration.Configuration config = Configuration.Configuration.Instance;
            // distance from the definition jargon (variable was named 'jargon')
            m_distanceToJargon = config.DefinitionIdentification_DistanceToJargon;

            // distance between the next DTLs ( where the configured variable was named 'next' )
            m_distanceToNextDTL = config.DefinitionIdentification_DistanceToNextDTL;

            // distance from the "Individually" or "Collectively" jargon (variable was named 'ind')
            m_distanceToIndCollJargon = config.DefinitionIdentification_DistanceToIndCollJargon;

            // maximum words of a DTL (variable was named 'max')
            m_maximumDTLWords = config.DefinitionIdentification_MaximumDTLWords;

            // white spaces representing a tab (variable was named 'tab')
            m_tabSpaces = config.DefinitionIdentification_TabSpaces;

            // distance from copula (and formula) jargon, it was a rule/method hard coded.
            m_distanceToCopulaFormula = config.DefinitionIdentification_DistanceToCopulaFormula;

            // distance from a jargon to a dtl, used in "Start Ref Clause"
            m_startRefClauseDist = config.DefinitionIdentification_StartRefClauseDist;

            // distance from a jargon to a dtl, used in "Referential Clause"
            m_referentialClauseDist = config.DefinitionIdentification_ReferentialClauseDist;

            // parenthetical length of DTL
            m_maxLengthCollIndParenDTL = config.DefinitionIdentification_MaxLengthCollIndParenDTL;

            // parenthetical length of DTL
            m_maxLengthParenDTL = config.DefinitionIdentification_MaxLengthParenDTL;

            // distance from the a DTl to an Auxiliary Verb.
            m_auxiliaryVerbDist = config.DefinitionIdentification_AuxiliaryVerbDist;

            // distance from an Auxiliary Verb to the following jargon.
            m_splitAuxVerbDist = config.DefinitionIdentification_SplitAuxVerbDist;

            // distance from a DTL to a thereof jargon.
            m_distanceToThereof = config.DefinitionIdentification_DistanceToThereof;

            // distance used for quoted parenthetical DTLs.
            m_qTDist = config.DefinitionIdentification_QTDist1;

            // percent distance used for chained quoted parenthetical DTLs.
            m_qTPercentDistance = config.DefinitionIdentification_QTDist2;

            // distance to an internal textual reference.
            m_textualReferenceDistance = config.DefinitionIdentification_TextualReferenceDistance;

            // length of a Cap or Quoted based parenthetical DTL.
            m_DTLParenLength = config.DefinitionIdentification_DTLParenLength;

            // determines if internal textual refs are substituted
            m_substRefChain = config.DefinitionIdentification_TextualReferenceChain;

            // determine the dtl double quotes
            m_inDoubleQuotes = config.DefinitionIdentification_InDoubleQuotes;

            // checks if the BIUD is processed
            m_parenBIUD = config.BIUDParentheticalDTLs;

            return;
        }
        #endregion
    }
}
