using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Security;
using System.Text;

using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// An T:VALTEBEX.VELROVEX.Analyzer.Document.Provision contains various elements of the document
    /// along with their indices for use by various document analysis processes. 
    /// This is the largest of the T:VALTEBEX.VELROVEX.Analyzer.Document namespace classes.
    /// </summary>
    public partial class Provision : StorageSourceElement
    {
        /// <summary>
        /// adds wordDistance (number of non-stopwords) words to the locations
        /// returned in followDefTextLoc, returns true if character location found
        /// </summary>
        /// <param name="currentLocation"></param>
        /// <param name="followingDefinitionTextLocation"></param>
        /// <param name="wordDistance"></param>
        /// <returns></returns>
        public bool GetFollowingDefinitionTextLocation(Location currentLocation, ref
                Location followingDefinitionTextLocation, Int32 wordDistance)
        {
            // The returned location starts at the end of the current location and ends either at
            // the word reached after counting wordDistance content words or, in statute mode, at
            // the last counted word of the sentence; it never crosses into the next sentence.
            Point defineEnd = currentLocation.End;
            Point followLocStart = new Point(defineEnd);
            Point followLocEnd = new Point(defineEnd);
            int currentSentence = defineEnd.OffsetSentence;
            VALTEBEX.VELROVEX.Analyzer.Document.Sentence s = this.Sentences.ToArray()[currentSentence];
            int lastWordCode;
            int currentWord = (int)defineEnd.OffsetWord;
            // The last counted word excludes trailing punctuation: in a 10-word sentence ending in
            // a period, lastWord becomes 8, otherwise 9.
            int lastWord = s.GetWordCount();
            lastWordCode = (int)s.WordCodes[lastWord - 1];
            if (Encoder.IsPunctuation(lastWordCode))
            {
                lastWord = lastWord - 2;
            }
            else
            {
                lastWord--;
            }
            // When the current location already ends at or past the last counted word there is
            // nothing after it to collect.
            if (currentWord >= lastWord)
            {
                /* last word of current sentence containing definition text location */
                return false;
            }
            int wordDis = wordDistance;
            int wordCode;
            int i;
            // The scan runs up to but not including lastWord, so if wordDistance is not used up
            // the loop leaves i equal to lastWord.
            for (i = currentWord + 1; i < lastWord; i++)
            {
                wordCode = (int)s.WordCodes[i];
                // An opening parenthesis stops the scan just before it, so parenthetical text is
                // never pulled into the following text; i is stepped back so the location ends on
                // the word before the parenthesis.
                if (wordCode == VELROVEX.Analyzer.Jargon.JargonConstants.OpenParenCode)
                {
                    i--;
                    // If the parenthesis comes right after the current location, stepping back
                    // lands on currentWord and the following text would be empty, so the method
                    // fails instead.
                    if (currentWord != i)
                    {
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
                // Only words that are not stop words, special characters, numbers or punctuation
                // use up the distance; with wordDistance 3, "of the said Lessee and Lessor" stops
                // on "Lessor" after counting "said", "Lessee" and "Lessor".
                if (!Encoder.IsStopWord(wordCode) && !Encoder.IsSpecialChar(wordCode) &&
                    !Encoder.IsNumber(wordCode) && !Encoder.IsPunctuation(wordCode))
                {
                    wordDis--;
                }
                // A wordDistance of zero or less is decremented past zero and never matches, so
                // the scan then runs to lastWord.
                if (wordDis == 0)
                {
                    break;
                }
            }
            // In statute mode the following text always reaches the last counted word, whatever
            // the distance scan found.
            if (VELROVEX.Analyzer.Configuration.Configuration.Instance.Mode == AnalyzerMode.StatuteAnalyzer)
            {
                followLocEnd.OffsetWord = lastWord;
            }
            else
            {
                followLocEnd.OffsetWord = i;
            }
            // The start stays at the end of the current location, so the range overlaps it by that
            // one word.
            InitLocation(ref followingDefinitionTextLocation, followLocStart.OffsetSentence,
                followLocStart.OffsetWord, followLocEnd.OffsetSentence, followLocEnd.OffsetWord);
            return true;
        }

        /// <summary>
        /// Indicates whether this numerated provision precedes an embedded provision.
        /// If so, the location of the text after the numeration is returned.
        /// </summary>
        /// <param name="currentLocation"></param>
        /// <param name="followDefTextLoc"></param>
        /// <returns></returns>
        public bool PrecedesEmbeddedProvision(Location currentLocation, ref Location followDefTextLoc)
        {
            // Embedded.
            if (this.IsEmbedded)
            {
                // Embedded provisions are not checked for an embedded provision following them.
                return false;
            }
            //no children
            if (Children == null)
            {
                return false;
            }
            // The current location extends to the end of the sentence.
            Point defineEnd = currentLocation.End;
            int currentSentence = defineEnd.OffsetSentence;
            int wordIdx = defineEnd.OffsetWord;
            // Here lastWord counts any trailing punctuation, unlike in the following-text search
            // above.
            int lastWord = this.Sentences.ToArray()[currentSentence].GetWordCount() - 1;
            // A location ending on the last word leaves no room for an embedded child after it.
            if (wordIdx == lastWord)
            {
                return false;
            }
            // Create a location for the space.
            Location space = new Location(LocationType.NULL, true);
            // The one-word gap after the current location is where a child numeration has to start
            // to count as embedded.
            InitLocation(ref space, currentSentence, wordIdx,
                        currentSentence, wordIdx + 1);
            // Scan the child provisions to look for one that starts at the space.
            foreach ( TreeNode tn in this.Children)
            {
                // Every child is assumed to be a NumerationNode; another kind of node would make
                // this cast throw.
                if (((NumerationNode)tn).Location.Start == space.Start)
                {
                    // The returned text runs from the end of the current location to the last word
                    // of the sentence, punctuation included.
                    InitLocation(ref followDefTextLoc, currentSentence, wordIdx,
                                 currentSentence, lastWord);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// adds wordDistance (number of non-stopwords) words to the locations
        /// returned in precedDefTextLoc, returns true if character location found
        /// </summary>
        /// <param name="currentLocation"></param>
        /// <param name="precedDefTextLoc"></param>
        /// <param name="wordDistance"></param>
        /// <returns></returns>
        public bool GetPrecedDefTextLoc(Location currentLocation, ref
                Location precedDefTextLoc, Int32 wordDistance)
        {
            // Mirrors the following-text search going backwards: the end stays at the start of the
            // current location and the start moves left within the same sentence.
            Point defineBegin = currentLocation.Start;
            Point precedLocStart = new Point(defineBegin);
            Point precedLocEnd = new Point(defineBegin);
            int currentSentence = defineBegin.OffsetSentence;
            int wordCode = 0;
            Sentence s = (Sentence)this.Sentences.ToArray()[currentSentence];
            int currentWord = (int)defineBegin.OffsetWord;
            int wordDis = wordDistance;

            // An OffsetWord of -1 marks a location before the first word, so there is nothing
            // before it to collect.
            if (currentWord < 0)
            {
                /* first word of current sentence containing definition text location */
                return false;
            }
            int i;
            // The scan includes the start word itself, so the first word of the current location
            // counts toward the distance.
            for (i = currentWord; i >= 0; i--)
            {
                wordCode = (int)s.WordCodes[i];
                // A closing parenthesis stops the scan on that parenthesis, leaving it as the
                // first word of the preceding text; if the current location itself starts on one,
                // the method fails.
                if (wordCode == VELROVEX.Analyzer.Jargon.JargonConstants.CloseParenCode)
                {
                    if (i != currentWord)
                    {
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
                // With wordDistance 2, scanning back from "Agreement" in "this Lease Agreement"
                // counts "Agreement" and "Lease" and stops on "Lease".
                if (Encoder.IsContentBearingWord(wordCode))
                {
                    wordDis--;
                }
                if (wordDis == 0)
                {
                    break;
                }
            }
            // If the distance is never used up the loop ends with i equal to -1, so the start
            // becomes the position before the first word.
            precedLocStart.OffsetWord = i;
            InitLocation(ref precedDefTextLoc, precedLocStart.OffsetSentence,
               precedLocStart.OffsetWord, precedLocEnd.OffsetSentence, precedLocEnd.OffsetWord);
            return true;
        }


        /// <summary>
        /// CE Case handler - Added to perform the word count specified in variable VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration_CE_WordCount
        /// counts the number of words before Embedded Attachments and Reports Attachments
        /// we check VALTEBEX.VELROVEX.Analyzer.Configuration configuration flag in StorageSourceElement at method MakeDefinedTerms to see whether
        /// we need to break the sentences or not and then count the preceding words
        /// </summary>
        public bool GetPrecedDefTextLocForCE(Location currentLocation, ref Location precedDefTextLoc, Int32 wordDistance, MainElement paramElement)
        {
            // Works like GetPrecedDefTextLoc but may cross back over sentences flagged
            // BreakSentenceForCE, counting words across the broken pieces until the count is
            // reached.
            Point defineBegin = currentLocation.Start;
            Point precedLocStart = new Point(defineBegin);
            Point precedLocEnd = new Point(defineBegin);
            int wordCode = 0;
            int counter = 0;
            int currentSentence = defineBegin.OffsetSentence;
            Sentence s = this.Sentences[currentSentence];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Sentence> SentenceList = new List<VALTEBEX.VELROVEX.Analyzer.Document.Sentence>();

            // The list is only filled for a flagged sentence; for a sentence that is not flagged
            // it stays empty, the scan below is skipped and the result starts at word 0 of the
            // current sentence.
            if (s.BreakSentenceForCE == true)
            {
                //if sentence has Break Sentence True, we need to go above the sentences recursively till we reach sentence with Break Sentence as false
                for (int i1 = currentSentence; i1 >= 0; i1--)
                {
                    SentenceList.Add(Sentences[i1]);

                    if (Sentences[i1].BreakSentenceForCE == false)
                    {
                        break;
                    }
                }
            }

            int currentWord = (int)defineBegin.OffsetWord;
            int wordDis = wordDistance;

            // A start before the first word fails only when there are no broken sentences to look
            // back into.
            if (currentWord < 0)
            {
                if (s.BreakSentenceForCE == false || SentenceList.Count == 0)
                {
                    return false;
                }
            }

            for (int i2 = 0; i2 <= SentenceList.Count - 1; i2++)
            {
                VALTEBEX.VELROVEX.Analyzer.Document.Sentence s1 = SentenceList[i2];

                // The current sentence is scanned from the start of the current location and
                // earlier sentences from their last word; wordDis carries over between sentences.
                counter = (i2 == 0) ? currentWord : s1.WordCodes.Count - 1;
                for (; counter >= 0; counter--)
                {
                    wordCode = (int)s1.WordCodes[counter];
                    if (wordCode == VELROVEX.Analyzer.Jargon.JargonConstants.CloseParenCode)
                    {
                        // The parenthesis test compares against currentWord, which belongs to the
                        // current sentence, even while earlier sentences are scanned.
                        if (counter != currentWord)
                        {
                            break;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (Encoder.IsContentBearingWord(wordCode))
                    {
                        wordDis--;
                    }
                    if (wordDis == 0)
                    {
                        // This break ends the scan of the current sentence; the outer loop then
                        // stops as well.
                        break;
                    }
                }
                // The start sentence is set to the one being scanned, counting back from the
                // current sentence by the list position.
                precedLocStart.OffsetSentence = defineBegin.OffsetSentence - i2;
                if (wordDis == 0)
                {
                    break;
                }
            }
            // counter holds where the scan of the last processed sentence stopped, or -1 if that
            // sentence was scanned to its start.
            precedLocStart.OffsetWord = counter;
            InitLocation(ref precedDefTextLoc, precedLocStart.OffsetSentence,
               precedLocStart.OffsetWord, precedLocEnd.OffsetSentence, precedLocEnd.OffsetWord);
            return true;
        }

        /// <summary>
        /// Gathers the definition text sections from each definition and adds them to a section
        /// for computing statistics.
        /// </summary>
        /// <param name="elementList"></param>
        public void GiveDefinitionTextList(ref MainElementList elementList)
        {
            // Both the main and the secondary definition text of each definition are added when
            // present, main first; definitions with neither add nothing.
            foreach (Definition d in m_definitionList)
            {
                MainElement defText = d.DefinitionText;
                if (defText != null)
                    elementList.Add(defText);

                MainElement secondaryDefText = d.SecondaryDefinitionText;
                if (secondaryDefText != null)
                    elementList.Add(secondaryDefText);
            }
        }

        /// <summary>
        /// Determines whether or not this T:VALTEBEX.VELROVEX.Analyzer.Document.Provision should be excluded
        /// when building section structure hierarchies.
        /// </summary>
        /// <returns>true to exclude; false to include </returns>
        public bool ExcludeFromEdgarStyleHierarchy()
        {
            // Signature blocks, provisions starting at non-tabular jargon, provisions touching
            // hyperlinks, Q&A sections, table captions and sub-document provisions are all left
            // out of the hierarchy.
            if (this.ProvisionType == ProvisionType.SIGNATURE || JargonList.ContainsJargonTypeAt(JargonTypes.NONTABULAR, this.Location.Start) ||
                HyperLinks.ContainsLocationWithin(this.Location) || HyperLinks.ContainsLocation(this.Location)||
                this.IsInQuestionsAnswersSection || this.IsTableCaption || this.IsSubDocumentProvision)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to amend indentation of accounting notes to adapt hierarchies to
        /// XBRL-out formatting rules.
        /// </summary>
        public void SetAccountingNotesIndentation()
        {
            // Nothing is changed when the provision has no sub-instrument ancestor or that
            // ancestor has no provision list.
            SubInstrument subInst = (SubInstrument)this.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst == null || subInst.ProvisionList == null)
            {
                return;
            }

            // Starts the recursive notes-indentation pass with this provision's depth, itself and
            // the sub-instrument's provision list.
            this.DoOnChildren(SourceElementFunction.SET_NOTES_INDENT, new object[] { this.GetLevelsDown(), this, subInst.ProvisionList });
        }

        /// <summary>
        /// Determines whether this provision should be excluded when building 10-K
        /// section structure hierarchies: a provision at the top of a page that is
        /// prefixed by the notes clause start or by the reporting company, or a
        /// provision containing a parenthetical term.
        /// </summary>
        /// <param name="notesClauseStart">The provision starting the notes clause.</param>
        /// <returns><c>true</c> to exclude; <c>false</c> to include.</returns>
        public bool ExcludeFrom10KEdgarStyleHierarchy(Provision notesClauseStart)
        {
            // The prefix checks apply only to a provision at the top of a page; a parenthetical
            // term excludes a provision wherever it is.
            if (this.IsAtTopOfPage())
            {
                if (this.HasPrefix(notesClauseStart))
                {
                    return true;
                }

                // The instrument ancestor is assumed to exist here; the cast result is used
                // without a null check.
                Instrument inst = (Instrument)this.GetAncestor(SourceElementType.INSTRUMENT);
                if (inst.ReportingCompany != null && this.HasPrefix(inst.ReportingCompany))
                {
                    return true;
                }
            }

            if (this.ParentheticalTerms.ContainsElementWithin(this))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Checks the validity of this provision being classified as a 
        /// subclause of a <c>Notices</c> provision. As the first condition, 
        /// this provision must have a type of <see cref="F:VALTEBEX.VELROVEX.Analyzer.Document.ProvisionType.NOTICE"/>. 
        /// However, certain documents are classified with their opening 
        /// paragraphs as 'notice' provisions, as in the case of 'Delivery and 
        /// Risk of Loss' for instance. So additional conditions are checked to 
        /// determine whether this provision is truly short in size, has a title,
        /// or most importantly, is in the actual middle of the T:VALTEBEX.VELROVEX.Analyzer.Document.SubInstrument.
        /// </summary>
        /// <returns><c>true</c> if this is a 'valid' subclause of a 'Notice' provision.</returns>
        public bool IsValidNoticesSubClause()
        {
            bool result = false;

            if (this.ProvisionType == VALTEBEX.VELROVEX.Analyzer.Document.ProvisionType.NOTICE)
            {
                // Besides the NOTICE type, at least one of a notice-like title, a Notices section
                // jargon title or a numeration with more than one part is needed.
                if (CanBeNoticeSectionTitle() || IsSectionJargonTitle(JargonTypes.NOTICES, false) || (NodeText != null && NodeText.PartCount > 1))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a count of the underscore words in this provision which have an underscore word code. This is used 
        /// to prevent the release of analytical output for documents containing a large number of underscore words,
        /// but whose underscore words are not those surrounding the elements which were created as a result of the 
        /// underscores.
        /// </summary>
        /// <returns>The number of underscore words in this provision.</returns>
        public int GetUnderscoreWordsCount()
        {
            int result = 0;

            foreach (VALTEBEX.VELROVEX.Analyzer.Document.Sentence sentence in this.Sentences)
            {
                // Original word codes are counted, so underscores are found even where later
                // passes changed the word codes.
                for (int i = 0; i < sentence.OriginalWordCodes.Count; i++)
                {
                    if ((int)sentence.OriginalWordCodes[i] == VELROVEX.Analyzer.Jargon.JargonConstants.UnderscoreCode)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets a pseudo numeration on this provision, built from the given text and
        /// starting at the first word of the provision. If the provision has no subtitle,
        /// one is taken from its leading BIUD term, its leading capitalized term or,
        /// for legends and short provisions starting with a bracketed term, the provision itself.
        /// </summary>
        /// <param name="pseudoNumberText">Text to set as the pseudo number.</param>
        public void SetPseudoNumeration(string pseudoNumberText)
        {
            int ref1 = 0;
            // The pseudo number's location covers one word from the provision's start, on the same
            // page and paragraph.
            SectionNumberText secNumTxt = new SectionNumberText(ref pseudoNumberText, ref ref1);
            Point currLocStart = this.Location.Start;
            Location numLoc = new Location(LocationType.NUMBER);
            InitLocation(ref numLoc, currLocStart.OffsetSentence, currLocStart.OffsetWord,
                currLocStart.OffsetSentence, currLocStart.OffsetWord + 1,
                currLocStart.OffsetPage, currLocStart.OffsetParagraph);

            secNumTxt.Provision = this;
            secNumTxt.Location = numLoc;
            this.NodeText = secNumTxt;
            // Marks the provision as numbered, so it is formatted and labelled like a numbered
            // one.
            this.HasNumeration = NumerationType.Yes;
            secNumTxt.StartsProv = true;
            secNumTxt.IsPseudoNumber = true;

            // A subtitle already present is kept; only a missing one is filled in.
            if (this.SubTitle == null)
            {
                // Look for a BiudTerm immediately preceding/starting the title.
                if (!this.BiudList.IsEmpty && this.BiudList.Head.GetContentBearingWordCount() >= 1 &&
                    this.BiudList.Head.GetContentBearingWordCount() < 50)
                {
                    MainElement subTitle = new MainElement();
                    subTitle.CopyFrom(this.BiudList.Head);
                    subTitle.Location.Type = LocationType.CAPS;
                    this.SubTitle = subTitle;
                    // A subtitle spanning the whole provision is a header subtitle rather than one
                    // inline with body text.
                    if (this.SubTitle.Location == this.Location)
                    {
                        this.IsHeaderSubTitle = true;
                    }
                }
                // Look for A CappedTerm immediately preceding/starting the title.
                else if (this.CapitalizedTerms.Count == 1 &&
                    this.CapitalizedTerms.Head.Location.Start == this.Location.Start &&
                    this.CapitalizedTerms.Head.Location.End < this.Location.End &&
                    (int)this.Attributes.Caps == 0 && this.CapitalizedTerms.Head.GetContentBearingWordCount() >= 1 &&
                    this.CapitalizedTerms.Head.GetContentBearingWordCount() < 50)
                {
                    MainElement subtitle = new MainElement();
                    subtitle.CopyFrom(this.CapitalizedTerms.Head);
                    this.SubTitle = subtitle;
                    if (this.SubTitle.Location == this.Location)
                    {
                        this.IsHeaderSubTitle = true;
                    }
                }
                // Look for a Bracketed Term if this provision is a legend or 
                // extremely short inline inhereted title.
                else if ((this.IsLegend || (this.GetContentBearingWordCount() < 50 && !this.BracketedTerms.IsEmpty && this.BracketedTerms.Head.StartsBulletProvision(11))))
                {
                    MainElement subtitle = new MainElement();
                    subtitle.CopyFrom(this as MainElement);
                    subtitle.Location.Type = LocationType.CAPS;
                    this.SubTitle = subtitle;
                    this.IsHeaderSubTitle = true;
                }
            }
        }

        /// <summary>
        /// Tells if a given Provision is a sequence of HyperLinks, meaning that:
        ///     i) it contains two or more T:VALTEBEX.VELROVEX.Analyzer.Document.HyperLink objects and
        ///     ii) the T:VALTEBEX.VELROVEX.Analyzer.Document.HyperLink objects form a contiguous sequence spanning the entire Provision.
        /// </summary>
        /// <returns> true if the Provision is a sequence of HyperLinks, false, otherwise.</returns>
        public bool IsHyperLinksSequence()
        {
            // If the provision contains one or less hyper-links, return false one way or another.
            if (this.HyperLinks.Count < 2)
            {
                return false;
            }

            // The provision should start and end with the first/last hyperlink, respectively.
            if (this.HyperLinks.Head.Location.Start != this.Location.Start ||
                this.HyperLinks.Tail.Location.End != this.Location.End)
            {
                return false;
            }

            // Check whether each trailing hyper-link is preceded by the other.
            for (int i = 1; i < this.HyperLinks.Count; i++)
            {
                // Each hyperlink has to start exactly where the previous one ends, with no gap or
                // overlap between them.
                if (this.HyperLinks[i].Location.Start != this.HyperLinks[i-1].Location.End)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Formats the numeration of this provision using full numeration.
        /// </summary>
        /// <returns></returns>
        public string Format(bool unnumberedAsEmpty)
        {
            return Format(unnumberedAsEmpty, true);
        }

        /// <summary>
        /// Defaults to unnumbered-as-empty and full numeration.
        /// </summary>
        public string Format()
        {
            return Format(unnumberedAsEmpty:true, fullNumeration:true);
        }

        /// <summary>
        /// Builds: 
        /// [grandparent numbering][partial parent numbering][current numbering]
        /// </summary>
        /// <returns></returns>
        public string Format(bool unnumberedAsEmpty, bool fullNumeration)
        {
            Provision prov = GetProvisionToFormat(unnumberedAsEmpty);
            if (prov == null)
            {
                return "[Not numbered]";
            }

            StringBuilder sb = new StringBuilder(prov.FormatProvision(fullNumeration));
            // The formatted numeration uses '|' for the section sign, which is turned into '§'
            // only here for display.
            sb.Replace('|', '\u00A7');
            return sb.ToString();
        }

        public string FormatForSignatureBlockErrors(bool unnumberedAsEmpty, bool fullNumeration, bool isElementText)
        {
            Provision prov = GetProvisionToFormat(unnumberedAsEmpty);

            // Describe the signature block/table as its element text, if we are asked to.
            if (isElementText)
            {
                string elementText = GetElementText();
                if ((this.ProvisionType == ProvisionType.SIGNATURE || this.ProvisionType == ProvisionType.TABLE) &&
                    !String.IsNullOrEmpty(elementText))
                {
                    return elementText;
                }
            }
            else
            {
                // Describe the signature block/table as its instrument title
                string instrumentTitle = GetInstrumentTitle();
                // Signatures and tables prefer the instrument title; other provisions, or ones
                // without a title, use the numeration.
                if (this.ProvisionType == ProvisionType.SIGNATURE || this.ProvisionType == ProvisionType.TABLE)
                {
                    if (!String.IsNullOrEmpty(instrumentTitle))
                    {
                        return instrumentTitle;
                    }
                }

                if (prov != null)
                {
                    StringBuilder sb = new StringBuilder(prov.FormatProvision(fullNumeration));
                    sb.Replace('|', '\u00A7');
                    return sb.ToString();
                }
            }

            return "[Not numbered]";
        }

        /// <summary>
        /// Delimits the given string with &lt;provision&gt;&lt;/provision&gt;.
        /// 
        /// &lt;!ELEMENT provision (sentenceList, capsList?, 
        ///    numList?, biudList?, jargonList?)&gt;  
        ///     &lt;!ATTLIST provision uri? --&gt;
        /// </summary>
        /// <returns></returns>
        public override string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            // Flags are written as "1" or "0".
            String isMainFlag = IsMainNumeration ? "1" : "0";
            String isEmbeddedFlag = IsEmbedded ? "1" : "0";
            String isHeaderSubTitle = IsHeaderSubTitle ? "1" : "0";

            sb.Append("<provision ");
            sb.Append(" isMainNum=\"" + isMainFlag + "\"");
            sb.Append(" isEmbedded=\"" + isEmbeddedFlag + "\"");
            sb.Append(" pageNum=\"" + Location.Start.OffsetPage + "\"");
            sb.Append(" startPara=\"" + Location.Start.OffsetParagraph + "\"");
            sb.Append(" endPara=\"" + Location.End.OffsetParagraph + "\"");
            sb.Append(" startSent=\"" + Location.Start.OffsetSentence + "\"");
            sb.Append(" endSent=\"" + Location.End.OffsetSentence + "\"");
            sb.Append(" startWord=\"" + Location.Start.OffsetWord + "\"");
            sb.Append(" endWord=\"" + Location.End.OffsetWord + "\"");
            sb.Append(" justification=\"" + (int)Attributes.Justification + "\"");
            sb.Append(">");

            // Element and title text are escaped so reserved XML characters stay text.
            sb.Append(SecurityElement.Escape(GetElementText()));
            // Embedded provisions write only their attributes and text, without title, sentences
            // or lists.
            if (!IsEmbedded)
            {
                if (HasSubTitle)
                {
                    sb.Append("<title ");
                    sb.Append(" isHeaderTitle=\"" + isHeaderSubTitle + "\"");
                    sb.Append(">");
                    sb.Append(SecurityElement.Escape(SubTitle.GetElementText()));
                    sb.Append("</title>");
                }

                sb.Append("<sentenceList>");
                // m_sentenceList is assumed set here; Initialize leaves it null and ClearProvision
                // checks it before use.
                foreach (VALTEBEX.VELROVEX.Analyzer.Document.Sentence sentence in this.m_sentenceList)
                    sb.Append(sentence.ToXml());
                sb.Append("</sentenceList>");

                sb.Append("<capsList>");
                    if (this.m_capsList != null)
                        foreach (Element term in this.m_capsList)
                            sb.Append(term.ToXml());
                sb.Append("</capsList>");

                sb.Append("<numList>");
                    if (this.m_sectionNumbers != null)
                        foreach (VALTEBEX.VELROVEX.Analyzer.Document.SectionNumberText secNumTxt in this.m_sectionNumbers)
                            sb.Append(secNumTxt.ToXml());
                sb.Append("</numList>");

                sb.Append("<biudList>");
                    if (this.m_biudList != null)
                        foreach (VALTEBEX.VELROVEX.Analyzer.Document.MainElement term in this.m_biudList)
                            sb.Append(term.ToXml());
                sb.Append("</biudList>");

                if (this.m_jargonList != null)
                    sb.Append(this.m_jargonList.ToXml());
            }
            sb.Append("</provision>");

            return sb.ToString();
        }

        /// <summary>
        /// Removes all objects in lists and sets variables back to default values.
        /// This is used for SubDocuments in cases such as calls to T:VALTEBEX.VELROVEX.Analyzer.Engine.Docx.DefinitionRepair and
        /// T:VALTEBEX.VELROVEX.Analyzer.Engine.Docx.ReferenceRepair.
        /// </summary>
        public void ClearProvision()
        {
            // Every list except the sentence list is cleared without a null check, so they must
            // all still exist, as Initialize creates them.
            m_pageBreakList.Clear();
            m_capsList.Clear();
            m_biudList.Clear();
            m_jargonList.Clear();
            m_titles.Clear();
            m_legends.Clear();
            m_parens.Clear();
            m_bracketedWords.Clear();
            m_angleBracketedWords.Clear();

            m_quotedWords.Clear();
            m_hyperlinks.Clear();
            m_lonelyElements.Clear();
            m_lines.Clear();
            m_quotations.Clear();
            m_citations.Clear();
            m_textualSectionReferences.Clear();
            m_productNames.Clear();
            m_caseReferences.Clear();
            m_highMagnitudeUnits.Clear();
            m_danglingParens.Clear();
            m_danglingBrackets.Clear();
            m_danglingQuotes.Clear();
            m_dates.Clear();
            m_definitionList.Clear();
            m_definedTermList.Clear();
            m_sectionRefList.Clear();
            m_xDocRefList.Clear();
            m_ceVariableList.Clear();
            m_ceIncludeTemplate.Clear();
            m_WordBookmarkList.Clear();
            m_bookmarkErrorList.Clear();
            m_bookmarkedSecRefList.Clear();
            m_ceAttachTemplate.Clear();
            m_CCList.Clear();
            m_oldXdocRefList.Clear();
            m_oldLawRefList.Clear();
            m_newXdocRefList.Clear();
            m_newLawRefList.Clear();
            m_conformingPhraseList.Clear();
            m_builtTermsList.Clear();
            m_instrumentAttributes.Clear();
            m_endPageFootnotes.Clear();
            m_footnotes.Clear();
            m_sectionNumbers.Clear();

            if(m_sentenceList!=null)
                m_sentenceList.Clear();

            m_lastProvWord = null;
            m_clauseBodyStart = null;
            m_lastWordAtPageLocation = null;
            m_subTitle = null;

            // The provision is disposed last, after its lists are emptied, so it should not be
            // used afterwards.
            this.Dispose();
        }

        /// <summary>
        /// Provisions have complex lists and this method clears them all
        /// free up space
        /// </summary>
        protected override void ClearIntermediateLists()
        {
            // Only the intermediate lists built during element identification are cleared; the
            // final lists such as definitions and references are kept.
            m_capsList.Clear();
            m_titles.Clear();
            m_legends.Clear();
            m_bracketedWords.Clear();
            m_angleBracketedWords.Clear();
            m_quotedWords.Clear();
            m_hyperlinks.Clear();
            m_danglingBrackets.Clear();
            m_danglingParens.Clear();
        }

        /// <summary>
        /// Do nothing in the base class. This method must be implemented in subtype 
        /// classes where necessary.
        /// </summary>
        /// <param name="sText">text to search for</param>
        /// <param name="aElement">found element, if search for text was successful</param>
        /// <returns>true, if text was found; false, otherwise</returns>
        protected override bool FindDTWithTextRecurs(String sText, ref Element aElement)
        {
            return false;
        }

        #region Private Methods
        /// <summary>
        /// Initializes the variables for all of the main element lists and the intermediate
        /// element lists that get passed between ElementIdentifier methods as the elements are 
        /// formed.
        /// </summary>
        private void Initialize()
        {
            m_sourceElementType = SourceElementType.PROVISION;

            m_endPageFootnotes   = new UIntArray();
            m_footnotes          = new UIntArray();
            m_runNumbers         = new UIntArray();
            m_pageBreakList      = new List<Point>();

            m_capsList           = new MainElementList();
            m_biudList           = new ElementList();
            m_jargonList         = new JargonList();

            m_angleBracketedWords = new MainElementList();
            m_bracketedWords     = new MainElementList();
            m_danglingBrackets   = new ElementList();
            m_danglingParens     = new ElementList();
            m_danglingQuotes     = new ElementList();
            m_hyperlinks         = new MainElementList();
            m_lonelyElements     = new MainElementList();
            m_lines              = new MainElementList();
            m_quotations         = new MainElementList();
            m_citations          = new MainElementList();
            m_textualSectionReferences = new MainElementList();
            m_productNames       = new MainElementList();
            m_caseReferences     = new MainElementList();

            m_dates              = new DateList();
            m_definitionList     = new DefinitionList();
            m_definedTermList    = new DefinedTermList();
            m_sectionRefList     = new CrossReferenceList();
            m_xDocRefList        = new CrossReferenceList();
            m_ceVariableList      = new MainElementList();
            m_ceIncludeTemplate   = new MainElementList();
            m_WordBookmarkList   = new MainElementList();
            m_bookmarkErrorList  = new MainElementList();
            m_bookmarkedSecRefList = new MainElementList();
            m_ceAttachTemplate   = new MainElementList();
            m_CCList             = new MainElementList();
            m_oldXdocRefList     = new CrossReferenceList();
            m_oldLawRefList      = new CrossReferenceList();
            m_newXdocRefList     = new CrossReferenceList();
            m_newLawRefList      = new CrossReferenceList();
            m_conformingPhraseList = new CrossReferenceList();

            m_builtTermsList     = new BuiltTermList();
            m_instrumentAttributes = new InstrumentAttributeList();
            m_legends            = new MainElementList();
            m_parens             = new MainElementList();
            m_quotedWords        = new MainElementList();

            m_highMagnitudeUnits = new MainElementList();
            m_titles        = new ElementList();

            m_RunLocations = new LocationList();
            m_pageFromDocStart = 0;

            m_edgarLevel = 0;

            m_headerNumber = 0;
            m_cellNumber = 0;

            // Sentences are attached later; until then the sentence list stays null.
            m_sentenceList = null;

            m_ParentProv = null;
            m_clauseBodyStart = null;
            m_lastWordAtPageLocation = new Location(LocationType.NULL);

            m_SSList = new MainElementList();

            PrevSignatureStartProv = new Element();

            // Configured distances are read after the lists exist, from the configuration
            // currently loaded.
            InitConfigurableVars();

            insertBkmsForCoverPage = false;
            insertBkmsForDates = false;
            MonetaryValues = new MainElementList();
        }

        /// <summary>
        /// T:VALTEBEX.VELROVEX.Analyzer.Document.MainElement{T:VALTEBEX.VELROVEX.Analyzer.Document.DefinedTerm}s 
        /// use the values of several
        /// private variables to determine what elements are formed in their
        /// identification methods.  These variables are all configurable, so they are
        /// initialized after loading the currently set configuration.
        /// <p>
        /// They determine the number of words to look for a given
        /// T:VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType element from the 
        /// beginning or end of a provision.
        /// </p>
        /// </summary>
        private void InitConfigurableVars()
        {
            VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration config = VELROVEX.Analyzer.Configuration.Configuration.Instance;
            m_wordsInSmallProv						= config.InstrumentIdentification_WordsInSmallProv;
            m_dearMemoLineLength                    = config.InstrumentLetterandMemoSettings_DearMemoLineLength;
            m_maxCappedTermDistanceFromParaStart    = config.InstrumentIdentification_MaxCappedTermDistanceFromParaStart;
            m_maxJargonDistanceFromParaStart        = config.InstrumentIdentification_EmbeddedTitleDist;
            m_wordsInSignProv						= config.SignatureIdentification_MaxSignOffLength;
            m_maxDistfromBottom						= config.SignatureIdentification_MaxDistfromBottom;

            m_provisionLength						= config.SubInstrumentIdentification_ArticleProv;
            m_addressJargonWordDistance				= config.DocumentAnalysis_AddressJargonWords;
            m_cityJargonWordDistance                = config.DocumentAnalysis_CityJargonWords;

            //Maximum number of words between a T:VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType.TEXTUAL_SECTION_JARGON and a 
            //section reference.	     
            m_distanceToSecRefJargon				= config.TextualSecRefIdentification_SecRefSpacing;

            //Maximum number of words allowed in a parenthetical section reference term.
            m_maxSecRefWords						= config.TextualSecRefIdentification_MaxParenSecRefWords;

            //Max. distance between a QUOTE_LEADIN and a QUOTE.
            m_distanceToQuote						= config.QuotationIdentification_DistToQuote;
            m_minLengthQuote						= config.QuotationIdentification_MinLengthQuote; //minimum length for quoted text

            //Determines whether or not to use words inbetween quotes as definitions.
            m_inDoubleQuotes = config.DefinitionIdentification_InDoubleQuotes;

            // flagNumberTextDifferences
            m_flagNumberTextDifferences = config.MakeFlags_txtn;

            m_maxDistanceToWithCopyJargon           = config.DocumentAnalysis_MaxDistanceToWithCopyJargon;

            m_maxOpenIssueLength = config.IncompletionIdentification_MaxOpenIssueLength;
            m_minWhiteSpaces = config.IncompletionIdentification_MinWhiteSpaces;

            m_multiLineSeparator                    = config.GUI_MultiLineSeparator;
            m_spanProvisions                        = config.UnpairedPunctuation_PunctProvision;

        }

        /// <summary>
        /// Determines if a pseudo embedded provision exists.
        /// </summary>
        /// <returns></returns>
        private Boolean FixPseudoEmbedded()
        {
            // NOT embedded.
            if (!this.IsEmbedded)
            {
                // Only an embedded numeration that can start a list can be a pseudo embedded
                // provision.
                return false;
            }

            // Embedded number is not list type
            if (this.NodeText == null || !this.NodeText.CanStartList())
            {
                return false;
            }

            MainElement subTitle;
            Point titleEnd;
            Int32 sentenceIdx;
            Int32 wordEnd;
            Int32 parentProvPar;
            Int32 spaceSentStart;
            Int32 spaceSentEnd;
            Int32 spaceWordStart;
            Int32 spaceWordEnd;
            UInt32 lastWordCode;
            MainElement mainElement;

            // No next numeration
            Provision nextProv = FindNextNumeration();
            // A following numeration is needed and it must not be embedded.
            if (nextProv == null || nextProv.IsEmbedded)
            {
                return false;
            }

            Provision prov = this.GetParentProvision(true);
            if (prov == null)
            {
                return false;
            }

            // Parent provision does not have an embedded title.
            subTitle = prov.SubTitle;
            // The parent has to be a main, non-embedded numeration with an inline subtitle.
            if (!prov.IsMainNumeration || prov.IsEmbedded || prov.IsHeaderSubTitle || subTitle == null)
            {
                return false;
            }

            titleEnd = subTitle.Location.End;
            sentenceIdx = titleEnd.OffsetSentence;
            wordEnd = titleEnd.OffsetWord;
            parentProvPar = prov.Location.Start.OffsetParagraph;

            /* The expected location of the sub title are immediately before the
             * embedded numeration and must be in the same paragraph */
            if (prov.Sentences[sentenceIdx].GetWordCount() != wordEnd + 1)
            {
                return false;
            }
            if (null == this.Location)
            {
                return false;
            }

            // Space immediately after the parent's title.
            spaceSentStart = this.Location.Start.OffsetSentence;
            spaceSentEnd = this.Location.End.OffsetSentence;
            spaceWordStart = this.Location.Start.OffsetWord;
            spaceWordEnd = this.Location.End.OffsetWord;
            // Is the target the element right after the subtitle on the parent provision? 
            if (spaceSentStart != spaceSentEnd ||
                spaceWordStart != -1 || spaceSentStart != sentenceIdx + 1 ||
                    parentProvPar != this.Location.Start.OffsetParagraph)
            {
                return false;
            }

            // Are there caps after this space? Pseudo embedded title
            if (this.CapitalizedTerms.Count != 1)
            {
                return false;
            }
            mainElement = this.CapitalizedTerms[0];

            if (null == mainElement)
            {
                return false;
            }

            // Ensure that the caps element starts after the space and ends before the sub title end punctuation code.
            {
                Location capsLoc = mainElement.Location;
                // The caps term must start at word 2 and end one word before the candidate's last
                // word, which has to be subtitle punctuation.
                if (capsLoc.End.OffsetSentence != spaceSentEnd || capsLoc.Start.OffsetWord != 2 || capsLoc.End.OffsetWord != spaceWordEnd - 1)
                {
                    return false;
                }

                lastWordCode = prov.Sentences[spaceSentEnd].OriginalWordCodes[spaceWordEnd];
                if (!Encoder.IsSubTitlePunc((int)lastWordCode))
                {
                    return false;
                }

                // Replace caps with a copied sub title.
                {
                    MainElement pseudoTitle = new MainElement(mainElement);
                    // The copied title is widened to the right inside the parent provision before
                    // being stored.
                    prov.ExtendWordsOfLocationRight(pseudoTitle.Location);
                    this.PseudoEmbeddedTitle = pseudoTitle;
                }
            }
            return true;
        }

        /// <summary> return elementText excluding numeration </summary>
        /// <returns></returns>
        public String FormatProvisionsElement(bool fullNumeration)
        {
            return this.FormatProvision(fullNumeration);
        }

        /// <summary> Rebuild numeration </summary>
        /// <returns></returns>
        private String FormatProvision(bool fullNumeration)
        {

        	String res = String.Empty;
            String numtxt = String.Empty;

        	// Sub documents are always labelled "Introduction", with no recital handling;
        	// introductions get the same text but still pass through the recital step.
        	if (this.SubInstrumentType == SubInstrumentType.SUB_DOCUMENT)
        	{
        		return "Introduction";
        	}
        	else if (this.SubInstrumentType == SubInstrumentType.INTRODUCTION)
        	{
        		res = "Introduction";
        	}
        	else
        	{
        		if (m_label != null)
                    m_label.GetElementText(out numtxt);

        		if (fullNumeration)
        		{
                    res = this.GetWholeSecNumText(false, true);
        		}
        		else
        		{
                    SectionNumberText sectionNumber = m_label != null ? m_label.SectionNumber : null;
                    if (sectionNumber != null)
                    {
                        res = numtxt;
                        // A hyphen is added when the number is followed by one and its provision
                        // spans others, as in "1 -".
                        if (sectionNumber.IsFollowedByHyphen && sectionNumber.Provision.JargonList.ContainsJargonType(JargonTypes.PROVISION_SPAN))
                            res += " -";
                    }
        		}

        		if (IsNumbered && m_subTitle != null)
        		{
        			String subTitle = String.Empty;
        			m_subTitle.GetElementText(out subTitle);

        			if (!String.IsNullOrEmpty(subTitle))
        			{
        				// gets rid of the subtitle with numbering zero
                        if (this.Location == m_subTitle.Location)
                        {
                            subTitle = subTitle.Substring(numtxt.Length);
                            subTitle = subTitle.Trim();
                        }

        				// If the number is set to 'Yes' on a subTitle provision, check whether
        				// the number and the subTitle overlap, and if so, we only want to display the 
        				// number.
        				if (subTitle.IndexOf(res, StringComparison.Ordinal) != -1 && m_label != null && m_subTitle != null && m_label.Location.ContainedIn(m_subTitle.Location))
        				{
        					res = subTitle;
        				}
        				else
        				{
        					// We don't want to destroy the Sgml.
        					if (res.IndexOf(subTitle, StringComparison.Ordinal) == -1)
        					{
        						res += " ";
        						res += subTitle;
        					}
        				}
        			}
        		}
				else if(IsNumbered && m_pseudoEmbedTitle != null)
				{
					String pseudoTitle = this.m_pseudoEmbedTitle.GetElementText();

                    if (!String.IsNullOrEmpty(pseudoTitle) && res.IndexOf(pseudoTitle, StringComparison.Ordinal) == -1)
                    {
                        res += " ";
                        res += pseudoTitle;
                    }
				}
                else if (IsInDefinitionSection && m_label != null)
                {
                    res = numtxt;
                }
        	}

        	// Recital types get a type prefix; an unnumbered one becomes e.g. "Recital" and its
        	// position padded to four characters, so the third recital gives "Recital    3".
        	if (this.SubInstrumentType == SubInstrumentType.RECITALS)
        	{
        		// format recitals here
        		if (this.ProvisionType == ProvisionType.RECITAL || this.ProvisionType == ProvisionType.RESOLUTION ||
                    this.ProvisionType == ProvisionType.ORDER || (this.ProvisionType == ProvisionType.NORMAL && fullNumeration))
        		{
        			// add type prefix
        			String type = String.Empty;
        			switch (this.ProvisionType)
        			{
        				case ProvisionType.RECITAL:
        					type = "Recital ";
        					break;
        				case ProvisionType.RESOLUTION:
        					type = "Resolution ";
        					break;
        				case ProvisionType.ORDER:
        					type = "Order ";
        					break;
        			}
        			res = type + res;

        			if (String.CompareOrdinal(res, "Recital ") == 0 || String.CompareOrdinal(res, "Resolution ") == 0 || String.CompareOrdinal(res, "Order ") == 0)
        			{
        				int number = this.GetRecitalNumber();
                        res += number.ToString().PadLeft(4);
        			}
        		}
        		else if (this.ProvisionType == ProvisionType.FINAL_RECITAL)
        		{
                    // The previous node is cast to Provision; without one, a final recital is
                    // labelled "Final Recital".
                    Provision recital = (Provision)this.Prev;
        			if (recital == null)
        			{
        				return "Final Recital";
        			}

                    // The sub-instrument ancestor is assumed to exist here.
                    SubInstrument subInst = (SubInstrument)this.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    res = subInst.GetFinalRecitalText();
        		}
        	}

        	return res;
        }

        /// <summary>
        /// Gets the 1-based position of this recital, resolution or order among the
        /// children of its parent, counting spanning provisions.
        /// </summary>
        /// <returns>The position; 0 for a final recital; -1 if not found.</returns>
        private int GetRecitalNumber()
        {
            if (this.ProvisionType == ProvisionType.FINAL_RECITAL)
            {
                return 0;
            }

            if (this.ProvisionType == ProvisionType.RECITAL || this.ProvisionType == ProvisionType.RESOLUTION || this.ProvisionType == ProvisionType.ORDER)
            {
                StorageSourceElement parent = (StorageSourceElement)this.Parent;
                int numChildren = parent.ChildCount;
                int indexIncludingSpans = 0;

                for (int i = 0; i < numChildren; i++)
                {
                	// Positions count each child and every node chained after it through Next, so
                	// a child followed by two spans takes three positions.
                	indexIncludingSpans++;
                    TreeNode child = parent.GetChild(i);
                    if ((object)child == this)
                    {
                        return indexIncludingSpans;
                    }

                    // look for spans
                    TreeNode rightSpan = child.Next;
                    while (rightSpan != null)
                    {
                    	indexIncludingSpans++;
                    	if ((object)rightSpan == this)
                    	{
                    		return indexIncludingSpans;
                    	}
						rightSpan = rightSpan.Next;
                    }
                }
            }

            return -1;
        }
        #endregion // Private Methods
    }
}
