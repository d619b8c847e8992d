using System;
using System.Text;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// To find provision clauses
    /// </summary>
    public class ClauseFinder
    {
        private Provision m_provision;

        /// <summary>
        /// The provision to find the clause for
        /// </summary>
        public Provision Provision
        {
            get { return m_provision; }
            set { m_provision = value; }
        }

        /// <summary>
        /// Whether the clause body has to be formatted
        /// </summary>
        public bool FormatBody
        {
            get
            {
                return Configuration.Configuration.Instance.Mode == AnalyzerMode.Diff;
            }
        }

        private int m_lineWidth = 80;

        /// <summary>
        /// This holds the maximum word count for a short stacked heading; the 7 is used until
        /// InitializeConfigurableVariables replaces it, and that call's default is 8.
        /// </summary>
        private int m_britishStyleTitle = 7;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="provision">Initialize to build from</param>
        public ClauseFinder(Provision provision)
        {

            m_provision = provision;
        }

        /// <summary>
        /// Initializes the start point to search
        /// </summary>
        public bool MatchClauseBodyStart()
        {
            // ConcatToPrev is evaluated only for unnumbered, non-embedded, non-subdocument
            // provisions that have a subtitle. In every other case it stays false.
            bool concatToPrev = false;
            // set the start of the clause body as that of the provision for non-HTML documents
            if (!Provision.IsEmbedded && Provision.ProvisionType != ProvisionType.SUB_DOCUMENT &&
                !Provision.IsNumbered && Provision.SubTitle != null)
            {
                concatToPrev = ConcatToPrev(Provision);
            }


            // For an embedded provision with a pseudo title, the body starts at the end of that
            // title, and the location is zero-width because its start and end words are the same.
            if (Provision.ClauseBodyStart == null && Provision.IsEmbedded &&
                Provision.PseudoEmbeddedTitle != null)
            {
                Element elem = new Element();
                Point nextLocStart = Provision.PseudoEmbeddedTitle.Location.End;
                Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                Provision.InitLocation(ref loc, nextLocStart.OffsetSentence, nextLocStart.OffsetWord, nextLocStart.OffsetSentence,
                    nextLocStart.OffsetWord, nextLocStart.OffsetPage, nextLocStart.OffsetParagraph);
                elem.Provision = Provision;
                elem.Location = loc;
                Provision.ClauseBodyStart = elem;

            }

            // Embedded and subdocument provisions return false here, even when the block above has
            // just set their body start.
            if (Provision.IsEmbedded || Provision.ProvisionType == ProvisionType.SUB_DOCUMENT ||
                (!Provision.IsNumbered && !concatToPrev) || Provision.SubTitle == null)
                return false;

            if (!Provision.IsHeaderSubTitle)
            {
                Element elem = new Element();
                Point nextLocStart = Provision.SubTitle.Location.End;
                Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                // The start word is set one before the subtitle end, so that the body start
                // overlaps the title boundary. The check below moves it forward again if that
                // lands inside the title.
                Provision.InitLocation(ref loc, nextLocStart.OffsetSentence, nextLocStart.OffsetWord - 1, nextLocStart.OffsetSentence,
                    nextLocStart.OffsetWord, nextLocStart.OffsetPage, nextLocStart.OffsetParagraph);
                elem.Provision = Provision;
                elem.Location = loc;
                Provision.ClauseBodyStart = elem;

                // This does not apply to HTML input, where the start stays one word back.
                if (elem.Location.Start.OffsetCharacter < Provision.SubTitle.Location.End.OffsetCharacter &&
                    Configuration.Configuration.Instance.AnalyzerDocumentType != EWordProcessor.HTML)
                {
                    Provision.InitLocation(ref loc, nextLocStart.OffsetSentence, nextLocStart.OffsetWord, nextLocStart.OffsetSentence,
                                           nextLocStart.OffsetWord, nextLocStart.OffsetPage, nextLocStart.OffsetParagraph);
                    elem.Provision = Provision;
                    elem.Location = loc;
                    Provision.ClauseBodyStart = elem;
                }
                return true;
            }

            ProvisionList provList;
            SubInstrument subInst;
            // get the subinstrument
            subInst = (SubInstrument)Provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst == null)
                return false;
            // get the provision list of the subinstrument
            provList = subInst.ProvisionList;
            // go thru the provision list one by one until the current provision
            int provPos = provList.IndexOf(Provision);
            // find the start of the logical the "next" provision
            Provision prevClause = Provision;
            Provision pivoteProv = null;
            // The pivot is the next numbered provision, or the first signature that follows a
            // non-signature. The clause ends there.
            for (pivoteProv = (Provision)Provision.Next;
                pivoteProv != null;
                pivoteProv = (Provision)pivoteProv.Next)
            {
                //if this is an signature block, logical next provision is the next provision in the list
                if (prevClause.ProvisionType != ProvisionType.SIGNATURE &&
                    pivoteProv.ProvisionType == ProvisionType.SIGNATURE)
                    break;
                // if pivot is a numeration
                if (pivoteProv.IsNumbered)
                    break;
                else
                    prevClause = pivoteProv;
            }
            // When there are no more siblings, the code climbs through provision-level ancestors
            // and takes the first one that has a following sibling as the pivot.
            if (pivoteProv == null)
            {
                StorageSourceElement parent = (StorageSourceElement)Provision.Parent;
                while (parent != null && (int)(parent.SourceElementType) >= (int)SourceElementType.PROVISION)
                {
                    if (parent.Next != null)
                    {
                        pivoteProv = (Provision)(parent.Next);
                        break;
                    }
                    else
                    {
                        parent = (StorageSourceElement)(parent.Parent);
                    }
                }

            }

            // loop through the remaining provisions to find the next provision
            for (int p = provPos; p < provList.Count; p++)
            {
                Provision nextProv = provList[p];
                // to stop at the next logical provision
                if (pivoteProv == nextProv)
                    break;

                //change the basement for a clause body
                if (nextProv != Provision || (nextProv == Provision && nextProv.IsHeaderSubTitle == false))
                {
                    if (nextProv.IsEmbedded == false)
                    {
                        // set the start of the clause body as that of the provision for non-HTML documents
                        Element elem = new Element();
                        Point startPoint = nextProv.Location.Start;
                        Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                        nextProv.InitLocation(ref loc, startPoint.OffsetSentence, startPoint.OffsetWord,
                                                startPoint.OffsetSentence, startPoint.OffsetWord + 1,
                                                startPoint.OffsetPage, startPoint.OffsetParagraph);
                        elem.Provision = nextProv;
                        elem.Location = loc;
                        nextProv.ClauseBodyStart = elem;

                        // Only the first non-embedded provision before the pivot gets a body
                        // start, and the method returns as soon as it is set.
                        return true;
                    }
                }

            }

            return false;
        }


        /// <summary>
        /// Matches the provision and its subclauses as a clause
        /// </summary>
        /// <param name="dtList">definition list to add to</param>
        /// <param name="dtInstList">defined term list to add to</param>
        /// <param name="clauseText">text of the clause</param>
        /// <param name="bodyStartBookmark">bookmark of the start of the clause body</param>
        /// <param name="endBookmark">bookmark of the end of the clause</param>
        public bool MatchClause(DefinitionList dtList, DefinedTermList dtInstList,
            ref string clauseText, ref string bodyStartBookmark, ref string endBookmark)
        {
            UIntArray newLines = new UIntArray();
            // ConcatToPrev is computed before the subclause checks because its result decides both
            // the early exit below and the skipped first paragraph later on.
            bool concatToPrev = ConcatToPrev(Provision);
            bool isPseudoEmbedded = (Provision.PseudoEmbeddedTitle != null);

            #region concatenating subclauses with the definition path of a clause
            // attach a consecutive other provision(s)
            if (Provision.IsNumbered == false || Provision.SubTitle == null)
            {
                // concatenate the previous others if prev provi is another one
                if (concatToPrev == false)
                    if (AddSubClausesToPrev(Provision) == false)
                        if (isPseudoEmbedded == false)
                            return false;
            }

            // Not check ConcatToNext because of the existing desings ---> if concatToPrev was executed, it return false
            if (ConcatToNext(Provision))
                return false;
            #endregion

            #region invalid clauses, so return false
            if (Provision.ProvisionType == ProvisionType.NOTICE && Provision.IsValidNoticesSubClause() == false)
                return false;

            if (Provision.IsInDefinitionSection)
            {
                if (Provision.IsSectionJargonTitle(JargonTypes.DEFINITION_RENAMING_CLAUSE, false) == false)
                    return false;
            }

            #endregion

            #region initialize parameters
            // the prefix of the beginning word, if exists at the beginning of a paragraph, it should exclude from
            // paragraph for paralel formatting
            string prefixToExclude = string.Empty;
            // the last paragraph end
            int lastParaEnd = -1;
            // get the subinstrument
            ProvisionList provisionList = ((SubInstrument)Provision.GetAncestor(SourceElementType.SUBINSTRUMENT)).ProvisionList;
            // add to define list and defintion term list
            StringBuilder sbClause = new StringBuilder();
            string str1, str2;
            // go thru the provision list one by one until the current provision
            int provPos = provisionList.IndexOf(Provision);
            // add the provision to the candidate definition list
            Element elemCurProv = new Element();
            // build the corresponding Element
            elemCurProv.Provision = Provision;
            // This shares the provision's Location object, so the Type and Start assignments below
            // change the provision's own location as well.
            elemCurProv.Location = Provision.Location;
            // initialize the type of the location
            elemCurProv.Location.Type = LocationType.UNKNOWN_ELEMENT;

            // a pseudo embedded provision without title ends with its parent provision
            if (Provision.IsEmbedded && Provision.SubTitle == null && isPseudoEmbedded)
            {
                Provision parentProv = Provision.GetParentProvision(true);
                if (!Provision.IsHeaderSubTitle)
                {
                    Element lastParentWord = parentProv.LastProvisionWord;
                    if (lastParentWord != null)
                        endBookmark = lastParentWord.Bookmark;
                }
            }

            // for the first clause, exclude the clause number
            if (!Provision.IsHeaderSubTitle)
            {
                if (Provision.SubTitle != null)
                {
                    // The body text begins after the subtitle, so the clause number and title are
                    // left out of the clause text.
                    elemCurProv.Location.Start = Provision.SubTitle.Location.End;
                    if (string.IsNullOrEmpty(prefixToExclude))
                        Provision.GetElementText(out prefixToExclude);
                }
                // set the bookmark of start body of the current provision
                if (Provision.ClauseBodyStart != null)
                    bodyStartBookmark = Provision.ClauseBodyStart.Bookmark;
                lastParaEnd = elemCurProv.Location.End.OffsetParagraph;
                // newLines holds one-based paragraph numbers, which is the zero-based offset plus
                // 1. The repackaging loop emits only those paragraphs and the first one.
                newLines.Add((uint)(lastParaEnd + 1));
                elemCurProv.GetElementText(out str1);
            }

            // the prefix of a pseudo embedded provision is the text of its parent up to the pseudo title
            if (isPseudoEmbedded && string.IsNullOrEmpty(prefixToExclude))
            {
                Provision parentProv = Provision.GetParentProvision(true);
                Location prefixLoc = new Location(LocationType.UNKNOWN_ELEMENT, true);
                // The prefix runs from the parent's start up to the end of the pseudo title, and
                // it is stripped from the first paragraph when repackaging.
                parentProv.InitLocation(ref prefixLoc, parentProv.Location.Start.OffsetSentence, parentProv.Location.Start.OffsetWord,
                    Provision.PseudoEmbeddedTitle.Location.End.OffsetSentence, Provision.PseudoEmbeddedTitle.Location.End.OffsetWord);
                Element prefixElem = new Element();
                prefixElem.Provision = parentProv;
                prefixElem.Location = prefixLoc;
                prefixElem.GetElementText(out prefixToExclude);
            }

            // we can add prov and termInstance right away here
            // no need to call AddSubClausesToCandidates
            Provision.AddToList(dtList, SourceElementType.PROVISION, LocationType.DEFINITION);
            Provision.AddToList(dtInstList, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM);

            // find the start of the logical the "next" provision
            Provision prevClause = Provision;
            Provision pivoteProv = null;
            // This loop also stops at a subdocument or header after an UNKNOWN provision, in
            // addition to the two rules used in MatchClauseBodyStart.
            for (pivoteProv = (Provision)Provision.Next;
                pivoteProv != null;
                pivoteProv = (Provision)pivoteProv.Next)
            {
                //if this is an signature block, logical next provision is the next provision in the list
                if (prevClause.ProvisionType != ProvisionType.SIGNATURE &&
                    pivoteProv.ProvisionType == ProvisionType.SIGNATURE)
                    break;
                // sub document
                if (prevClause.ProvisionType == ProvisionType.UNKNOWN)
                    if (pivoteProv.ProvisionType == ProvisionType.SUB_DOCUMENT ||
                        pivoteProv.ProvisionType == ProvisionType.HEADER)
                        break;
                // if pivot is a numeration
                if (pivoteProv.IsNumbered)
                    break;
                else
                    prevClause = pivoteProv;
            }
            if (pivoteProv == null)
            {
                // If this is the last subclause of a matched clause, pivoteProv
                // should point to the first numeration of the next higher-level element
                // (i.e. at the "Chapter" or "Part" level)
                StorageSourceElement parent = (StorageSourceElement)Provision.Parent;
                LazyLoadList<TreeNode> siblings = parent.Children;
                int index = siblings.IndexOf(Provision.GetFirstSibling());
                // The first MoveToNext steps past the first sibling and the second one takes the
                // sibling after that as the candidate pivot. It is dropped if it is not numbered.
                siblings.MoveToNext(ref index);
                if (index >= 0)
                {
                    pivoteProv = (Provision)(siblings.MoveToNext(ref index));
                    string text;
                    pivoteProv.GetElementText(out text);
                    if (!pivoteProv.IsNumbered)
                        pivoteProv = null;
                }
                if (pivoteProv == null)
                {
                    while (parent != null && (int)(parent.SourceElementType) >= (int)SourceElementType.PROVISION)
                    {
                        if (parent.Next != null)
                        {
                            pivoteProv = (Provision)(parent.Next);
                            break;
                        }
                        else
                        {
                            parent = (StorageSourceElement)(parent.Parent);
                        }
                    }
                    // If the ancestor's next sibling is not numbered, the parent's next numeration
                    // is used instead, so the clause still ends at a numbered boundary.
                    if (parent != null && pivoteProv != null && !pivoteProv.IsNumbered)
                    {
                        Provision nextNumeration = ((Provision)parent).FindNextNumeration();
                        if (nextNumeration != null)
                            pivoteProv = nextNumeration;
                    }
                }
            }

            //Signature Blocks are part of the definitino -  All candidate definitions are inside the signature block. Need to separate the singature block
            bool inSignBlock = (Provision.ProvisionType == ProvisionType.SIGNATURE);
            // loop through the remaining provisions to find the next provision
            for (int p = provPos; -1 != p; )
            {
                Provision nextProv = provisionList.MoveToNext(ref p);

                // to stop at the next logical provision
                if (pivoteProv == nextProv)
                    break;
               

                //change the basement for a clause body
                if (nextProv != Provision || (nextProv == Provision && nextProv.IsHeaderSubTitle == false))
                {
                    //Signature Blocks are part of the definitino -  All candidate definitions are inside the signature block. Need to separate the singature block
                    if (inSignBlock == false)
                    {
                        // A signature block ends a clause that did not start inside one, so
                        // signature definitions are kept separate from the clause.
                        if (nextProv.ProvisionType == ProvisionType.SIGNATURE)
                            break;
                    }
                    inSignBlock = (nextProv.ProvisionType == ProvisionType.SIGNATURE);

                    // add the provision to the candidate definition list
                    if (nextProv.IsEmbedded == false)
                    {
                        elemCurProv = new Element();
                        // build the corresponding Element
                        elemCurProv.Provision = nextProv;
                        elemCurProv.Location = nextProv.Location;
                        // initialize the type of the location
                        elemCurProv.Location.Type = LocationType.UNKNOWN_ELEMENT;
                        // for the first clause, exclude the clause number
                        if (nextProv == Provision && nextProv.SubTitle != null)
                            elemCurProv.Location.Start = nextProv.SubTitle.Location.End;

                        // For a clause that starts with a header subtitle, the body bookmark is
                        // taken from the first titled subclause that has a bookmark.
                        if (bodyStartBookmark.Length == 0 &&Provision.IsHeaderSubTitle &&
                            nextProv.IsHeaderSubTitle == false && nextProv.SubTitle != null && 
                                                                    nextProv.Bookmark.Length != 0)
                        {
                            bodyStartBookmark = nextProv.Bookmark;
                            
                            lastParaEnd = nextProv.Location.End.OffsetParagraph;
                            newLines.Add((uint)(lastParaEnd + 1));
                        }

                        // set the bookmark of start body of the current provision
                        if (bodyStartBookmark.Length == 0)
                        {
                            Element elem = nextProv.ClauseBodyStart;
                            if (elem != null)
                            {
                                bodyStartBookmark = elem.Bookmark;

                                lastParaEnd = nextProv.Location.End.OffsetParagraph;
                                newLines.Add((uint)(lastParaEnd + 1));
                            }
                        }

                        // get the text of the provision
                        elemCurProv.GetElementText(out str2);
                        sbClause.Append(str2);
                        // Subclause texts are joined with tab characters, so an empty result means
                        // that no non-embedded provision was reached before the pivot.
                        sbClause.Append('\t');

                        int nextLocStart;
                        lastParaEnd = nextProv.Location.End.OffsetParagraph;
                        nextLocStart = nextProv.Location.End.OffsetParagraph;
                        newLines.Add((uint)(nextLocStart + 1));
                        Element lastProvWord = nextProv.LastProvisionWord;
                        if (lastProvWord != null)
                            endBookmark = lastProvWord.Bookmark;
                    }
                    // add the prov to the definition list if it is not only key provision
                    nextProv.AddToList(dtList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
                    nextProv.AddToList(dtInstList, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM);
                }

            }
            // sbClause = Provision's text and its child clause's text of the complete defintion
            clauseText = sbClause.ToString();
            if (string.IsNullOrEmpty(clauseText))
            {
                Element lastProvWord = Provision.LastProvisionWord;
                if (lastProvWord != null)
                    endBookmark = lastProvWord.Bookmark;
                lastParaEnd = Provision.Location.End.OffsetParagraph;
                // A header-subtitle clause that has no body text returns here, before the
                // Diff-mode repackaging.
                if (Provision.IsHeaderSubTitle)
                    return true;
                newLines.Add((uint)(lastParaEnd + 1));
            }

            // We need original clause text to be used in bookmarks
            #endregion

            #region Format Clause for HTML
            if (Configuration.Configuration.Instance.Mode != AnalyzerMode.Diff)
                return true;

            clauseText = string.Empty;
            #region repackage sgml file
            sbClause = new StringBuilder();
            try
            {
                bool canWeStart = false;

                // This is the uppercased page tag followed by CRLF. A paragraph's first occurrence
                // of it is stripped once.
                string paragraphEnd = "<page/>".ToUpper() + "\r\n";

                using (DpSgmWrapper localSgmDoc = new DpSgmWrapper(DocumentRoot.Document.DocumentWorkflow.InputFile))
                {
                    int paraStart = (int)(Provision.Location.Start.OffsetParagraph + 1);
                    // skip processing the first paragraph of this provision if it is already done in its parent and
                    // if it is the second line of the title if it is part of the definition
                    if ((concatToPrev == true && paraStart < lastParaEnd + 1) ||
                        (Provision.IsMainNumeration && Provision.IsHeaderSubTitle &&
                         paraStart < lastParaEnd + 1))
                    {
                        paraStart++;
                    }

                    // The loop is inclusive up to lastParaEnd + 1 because paragraph numbers here
                    // are one-based.
                    for (; paraStart <= lastParaEnd + 1; paraStart++)
                    {
                        // for non-HTML documents, format the line using the formatter
                        if (canWeStart == false)
                        {
                            localSgmDoc.OpenParagraph(paraStart);
                            if (prefixToExclude.Length != 0)
                                localSgmDoc.SetPrefixToExclude(prefixToExclude);
                        }
                        else
                            localSgmDoc.OpenParagraph(1);
                        localSgmDoc.SetTextWidth((short)m_lineWidth);

                        // if the paragraph is in the provision
                        if (newLines.Contains((uint)paraStart) ||
                                    paraStart == (int)(Provision.Location.Start.OffsetParagraph + 1))
                        {
                            clauseText = localSgmDoc.GetParagraphText();
                            clauseText = clauseText.Replace("\f", "<page/>");
                            // Form feeds and uppercase tags are both normalised to the lowercase
                            // page tag before the trailing dashes and spaces are counted.
                            clauseText = clauseText.Replace("<page/>".ToUpper(), "<page/>");
                            int page = 0;
                            for (int i = clauseText.Length - 1; i > 0 && 
                                (clauseText[i] == '-' || clauseText[i] == ' '); i--)
                            {
                                page++;
                            }

                            if (page > 5)
                            {
                                clauseText = clauseText.Remove(clauseText.Length - page);
                            }
                            // kill first page tag
                            if (canWeStart == false)
                            {
                                canWeStart = true;
                                // This check ignores case, so it matches the tag lowercased by the
                                // Replace above.
                                if (clauseText.StartsWith(paragraphEnd, StringComparison.OrdinalIgnoreCase))
                                    clauseText = clauseText.Remove(0, paragraphEnd.Length);
                            }
                            sbClause.AppendLine(clauseText);
                            sbClause.AppendLine();

                        }
                        else
                            canWeStart = true;
                    }
                    clauseText = sbClause.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any failure while repackaging is logged and the method still returns true, with
                // clauseText holding whatever text was built before the error.
                Logger.Logger.Error("Error at MatchClause" + ex.Message);
            }
            #endregion repackage sgml file
            #endregion
            return true;
        }

        // add subclauses to the given provision which is not numbered
        /// <summary>
        /// Adds the subclauses of the given provision to its previous provision
        /// </summary>
        /// <param name="provision">provision to check</param>
        public bool AddSubClausesToPrev(Provision provision)
        {
            // if provision is numbered, no need to do anything for the provision
            if (provision.IsMainNumeration)
                return false;
            // If this was already concatenated to its prev, don't do anything
            if (ConcatToPrev(provision))
                return false;

            // if there is no children, return nothing
            LazyLoadList<TreeNode> children = provision.Children;
            if (children == null)
                return false;
            // Risk documents first try the pseudo-hierarchy rule, and only if that fails do they
            // fall through to the outline checks.
            if (Configuration.Configuration.Instance.DocumentType == DocumentType.Risk &&
                AddRiskSubClausesToPrev(provision))
                return true;
            // find the first clause containing "Item" in an outline, it has
            // to have a formatted title (without the sub title, it is not important)
            // Verify if we have an "Item" at the top of the hierarchy
            bool validOutline = false;
            bool baseItemOutline = false;
            // The outline is valid if the first numbered child has a title, or has its title in
            // the next provision. The Item check looks at that child only.
            foreach (Provision child in children)
            {
                if (child.IsMainNumeration)
                {
                    if (child.SubTitle != null || ConcatToNext(child) == true)
                    {
                        // continue if the prov has the title, otherwise
                        // go for its item and if not return false
                        validOutline = true;
                        baseItemOutline = ((string.IsNullOrEmpty(child.SectionJargonText) == false) && (
                            child.SectionJargonText.StartsWith("Item", StringComparison.Ordinal) ||
                            child.SectionJargonText.StartsWith("Item".ToUpper(), StringComparison.Ordinal)));
                        break;
                    }
                }
            }
            if (validOutline == false)
                return false;

            // find the sub-instrument to which the provision belongs
            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst == null)
                return false;
            ProvisionList provList = subInst.ProvisionList;
            if (provList == null)
                return false;
            // find the provision
            int provPos = provList.IndexOf(provision);
            // move to the previous element
            int prevPos = provPos;
            provList.MoveToPrev(ref prevPos);
            if (-1 == prevPos)
                return false;
            Provision prevProv = provList[prevPos];
            // If it has already been processed above as a concatenation to the previous provision
            if (prevProv == Provision.Prev)
            {
                // and if so, it is numbered, don't do the rest of the method
                if (prevProv.IsMainNumeration || ConcatToPrev(prevProv))
                {
                    // if so, and clause is numbered, it was already
                    // process, so skip all the following rules and return false
                    if (prevProv.SubTitle != null && prevProv.Children == null)
                        return true;
                    else
                        return false;
                }
            }
            // if the given provision is at top of the page, the previous provision probably has to go up one
            // level may not imply to HTML
            if (((StorageSourceElement)Provision.Parent).SourceElementType == SourceElementType.SUBINSTRUMENT &&
                provList.IsAtTopOfPageShort(provPos))
            {
                provList.MoveToPrev(ref prevPos);
                // Position 0 is treated like "none" here, so a first-in-list provision is never
                // tested.
                if (prevPos > 0)
                {
                    Provision nextProv = provList[prevPos];
                    if (nextProv == prevProv.Prev)
                    {
                        // if numbered, move up once more
                        if (nextProv.IsMainNumeration || ConcatToPrev(nextProv))
                        {
                            // if the prev of the next clause is the prev clause, then
                            // we must have either a Part or Chapter to go down to the subclauses
                            if (nextProv.SubTitle != null && nextProv.Children == null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (baseItemOutline && Configuration.Configuration.Instance.DocumentType == DocumentType.Risk
                && AddItemsToPart(provision, provList, provPos))
                return true;


            return false;
        }

        /// <summary>
        /// Checks whether the children of the given provision start a pseudo hierarchy
        /// </summary>
        /// <param name="provision">provision to check</param>
        public bool AddRiskSubClausesToPrev(Provision provision)
        {
            LazyLoadList<TreeNode> children = provision.Children;
            // This reads Head without a null check, so the caller must pass a provision whose
            // children list is non-empty, as AddSubClausesToPrev does.
            if (((Provision)(children.Head)).StartsPseudoHierarchy)
                return true;
            else
            {
                // Only the first non-embedded child is tested, and the loop breaks after it.
                foreach (Provision child in children)
                {
                    if (child.IsEmbedded)
                        continue;
                    if (child.StartsPseudoHierarchy)
                        return true;
                    else
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the given "Item" provision goes directly after a "Part" with no children
        /// </summary>
        /// <param name="provision">provision to check</param>
        /// <param name="provisionList">list of provisions</param>
        /// <param name="provPos">position of the provision in the list</param>
        public bool AddItemsToPart(Provision provision, ProvisionList provisionList, int provPos)
        {
            int count = 0;
            int provPosUp = -1;
            StorageSourceElement parent = (StorageSourceElement)provision.Parent;
            // we may have to go up more than one level, so this will be the number of levels we try
            provPosUp = provPos;
            while (provPosUp >= 0)
            {
                // Choose to give up after 5 levels of trying, this is an arbitraty number
                if (count >= 5)
                    return false;

                // Start at the first clause above this one and keep moving up the tree
                // until we find a provision with a label ending with "Part"                    
                Provision provisionUp = provisionList.MoveToPrev(ref provPosUp);
                if (provPosUp == -1)
                    return false;
                // MoveToPrev has already moved provPosUp back, so prevProv is the provision at
                // that position, which is the same one that was returned.
                Provision prevProv = provisionList[provPosUp];
                provisionUp.GetElementText();
                StorageSourceElement parentUp = (StorageSourceElement)provisionUp.Parent;
                // Verify that the "Part" we found on top of the provision is at the same level as the "Item"
                // so we don't start messing around with multiple Parts
                if (parent == parentUp)
                {
                    if (prevProv.IsMainNumeration || ConcatToPrev(prevProv))
                    {
                        // if we found a "Part", this means that this "Item" goes directly after the "Part" with no children
                        if (string.IsNullOrEmpty(prevProv.SectionJargonText) == false && (prevProv.SectionJargonText.StartsWith("Part", StringComparison.Ordinal) ||
                            prevProv.SectionJargonText.StartsWith("Part".ToUpper(), StringComparison.Ordinal)) &&
                            prevProv.SubTitle != null && prevProv.Children == null)
                        {
                            return true;
                        }
                    }
                }
                count++;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the title of the given provision is concatenated to the previous provision
        /// </summary>
        /// <param name="provision">provision to check</param>
        public bool ConcatToPrev(Provision provision)
        {
            AnalyzerMode mode = Configuration.Configuration.Instance.Mode;
            // The HTML-style join takes precedence; only a header subtitle that has no numbering
            // can join through the non-HTML path.
            if (ConcatToPrevHTML(provision))
                return true;
            // non-HTML more
            if (provision.IsMainNumeration || provision.IsHeaderSubTitle == false)
                return false;
            // Example: a heading with 8 content words is too long when the limit is 7.
            if (provision.GetContentBearingWordCount() > this.m_britishStyleTitle)
                return false;

            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst != null)
            {
                ProvisionList provList = subInst.ProvisionList;
                if (provList != null)
                {
                    int provPos = provList.IndexOf(provision);
                    // go the next one
                    int nextPos = provPos;
                    // If the next provision is another short header, this one is not the last
                    // stacked line, so it does not take the numbered label.
                    provList.MoveToNext(ref nextPos);
                    if (nextPos >= 0)
                    {
                        Provision nextProv = provList[nextPos];
                        int wordCount = nextProv.GetContentBearingWordCount();
                        // Risk mode also counts underscore words toward the length limit.
                        if (mode == AnalyzerMode.Risk)
                        {
                            wordCount += nextProv.GetUnderscoreWordsCount();
                        }
                        if (nextProv.IsHeaderSubTitle && wordCount <= m_britishStyleTitle && nextProv.IsMainNumeration == false)
                            return false;
                    }
                    int subGroupCount = 0;
                    // move to the previous provision if embedded
                    int prevPos = provPos;
                    // Going backwards, up to 3 short header lines may stack before a numbered
                    // label that stands alone on its line is reached. That label makes the result
                    // true.
                    while (prevPos >= 0)
                    {
                        // if there are more than 3 continuous prev provs, no title combination
                        // an arbitrary number
                        if (subGroupCount >= 3)
                            return false;
                        Provision prevProv = provList.MoveToPrev(ref prevPos);
                        if (prevProv == null)
                            return false;
                        int wordCount = prevProv.GetContentBearingWordCount();
                        if (mode == AnalyzerMode.Risk)
                        {
                            wordCount += prevProv.GetUnderscoreWordsCount();
                        }
                        // RULE 1: Continue only if its title is under 8 words
                        // RULE 2: Section mustn't be numbered
                        // RULE 3: Must be a header subprovision
                        if (prevProv.IsHeaderSubTitle && wordCount <= m_britishStyleTitle &&
                            prevProv.IsMainNumeration == false)
                        {
                            // increment the counter
                            subGroupCount++;
                        }
                        // RULE 2-2 stop if the provision is numbered and
                        // doesn't have its title on the same line or in the same location
                        else if (prevProv.IsHeaderSubTitle && prevProv.IsMainNumeration &&
                            prevProv.Label != null && prevProv.Location == prevProv.Label.Location)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the next provision's title is concatenated to the given provision
        /// </summary>
        /// <param name="provision">provision to check</param>
        public bool ConcatToNext(Provision provision)
        {
            // Rule: a numbered label whose location equals its label's location joins the next
            // provision when that one is a short, unnumbered header.
            if (ConcatToNextHTML(provision))
                return true;
            if (provision.IsHeaderSubTitle == false ||
                provision.IsMainNumeration == false ||
                provision.Label == null ||
                provision.Location != provision.Label.Location)
            {
                return false;
            }

            // This looks up the provision after the argument.
            Provision nextProvisionInList = GetConcatProvisionList(provision);

            if (nextProvisionInList != null &&
                nextProvisionInList.IsHeaderSubTitle == true &&
                (nextProvisionInList.GetUnderscoreWordsCount() + nextProvisionInList.GetContentBearingWordCount()) <= m_britishStyleTitle &&
                nextProvisionInList.IsMainNumeration == false)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the title combined from the numbered label and the following header titles
        /// </summary>
        /// <param name="provision">provision to get the title for</param>
        /// <param name="title">the combined title</param>
        /// <param name="labelBookmark">bookmark of the label</param>
        /// <param name="titleBookmark">bookmark of the title</param>
        public bool GetBritishStyleTitle(Provision provision, out string title, out string labelBookmark,
                                                            out string titleBookmark)
        {
            title = string.Empty;
            labelBookmark = string.Empty;
            titleBookmark = string.Empty;

            // The HTML form gives the label text plus the subtitle, and the fallback walks back
            // through up to 3 stacked header lines.
            if (ConcatToPrev(provision))
            {
                if (GetBritishStyleTitleHTML(provision, out title, out labelBookmark, out titleBookmark) == true)
                    return true;
            }

            // get the previous adjacent provision within a subinstrument which has other title
            if (provision == null || provision.IsMainNumeration || provision.IsHeaderSubTitle == false)
                return false;
            Provision prevProv = null;
            string otherTitle = string.Empty;

            // find the sub-instrument to which the provision belongs
            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst != null)
            {
                ProvisionList provList = subInst.ProvisionList;
                if (provList != null)
                {
                    // find the provision
                    int provPos = provList.IndexOf(provision);
                    // move to the next element
                    int seqPos = provPos;
                    provList.MoveToNext(ref seqPos);
                    // Position 0 is treated like "none" here, so the check for a following header
                    // is skipped in that case.
                    if (seqPos > 0)
                    {
                        Provision seqProv = provList[seqPos];
                        if(seqProv != null && seqProv.IsHeaderSubTitle && seqProv.IsMainNumeration == false)
                        {
                            //system is going out of the HTML definition
                            return false;
                        }
                    }
                    // move to the previous related provisiion
                    int prevPos = provPos;
                    int subGroupCount = 0;
                    MainElement sTitle;
                    while (-1 != prevPos)
                    {
                        // if there are more than 3 continuous prev provs, no title combination
                        // an arbitrary number
                        if (subGroupCount >= 3)
                            return false;
                        prevProv = provList.MoveToPrev(ref prevPos);
                        if (prevProv == null)
                            return false;
                        if (prevProv.IsMainNumeration && prevProv.Label != null && prevProv.Location == prevProv.Label.Location)
                        {
                            break;
                        }
                        // RULE 1: Continue only if its title is under 8 words
                        // RULE 2: Section mustn't be numbered
                        // RULE 3: Must be a header subprovision
                        if (prevProv.IsHeaderSubTitle && prevProv.IsMainNumeration == false)
                        {
                            // increment the counter
                            subGroupCount++;
                            string str;
                            str = string.Empty;
                            // Earlier stacked headers are prepended, so the combined text keeps
                            // document order.
                            sTitle = prevProv.SubTitle;
                            if (sTitle != null)
                                sTitle.GetElementText(out str);

                            StringBuilder sb = new StringBuilder();
                            sb.Append(str);
                            if (otherTitle.Length > 0)
                            {
                                sb.Append(' ');
                                sb.Append(otherTitle);
                            }
                            otherTitle = sb.ToString();
                        }
                        // RULE 2-2 stop if the provision is numbered and
                        // doesn't have its title on the same line or in the same location
                        else
                        {
                            return false;
                        }
                    }
                }
            }
        
            // if there is a previous adjacent one and has some title, return the property,
            // b/c it's the current provision's title
            // if there is a previous adjacent one, give its prperty of DefinedTermIntroLocation
            // which we  defined it when validating
            // even the prev is embedded, ignore it
            if (prevProv != null && prevProv.IsMainNumeration &&
                prevProv.Label != null && prevProv.Location == prevProv.Label.Location)
            {
                // return the previous one
                prevProv.GetElementText(out title);
                labelBookmark = prevProv.Bookmark;
                // title is from the current one
                MainElement currentTitle = provision.SubTitle;
                if (currentTitle != null)
                {
                    titleBookmark = currentTitle.Bookmark;
                }
                // combine the other
                StringBuilder sbTitle = new StringBuilder();
                sbTitle.Append(title);
                sbTitle.Append(' ');
                sbTitle.Append(otherTitle);
                title = sbTitle.ToString();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get width of the Line and Minimum no Of words to Combine 
        /// </summary>
        private void InitializeConfigurableVariables()
        {
            //Minimum number of words for a two word title in BritishStyle
            m_britishStyleTitle = AnalyzerParameter.GetValue("Data Access:BritishStyleTitle", 8);
            // The line width to use in parallel formatting of an html clause text
            m_lineWidth = AnalyzerParameter.GetValue(@"Body Formatting:LineWidth", 80);

        }
        //html methods
        private bool ConcatToPrevHTML(Provision provision)
        {
            // HTML rule: a short, titled, unnumbered provision joins a numbered label that has no
            // title and stands alone.
            if (provision.IsMainNumeration || provision.SubTitle == null)
                return false;
            if (provision.SubTitle.GetContentBearingWordCount() > m_britishStyleTitle)
                return false;

            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst != null)
            {
                ProvisionList provList = subInst.ProvisionList;
                if (provList != null)
                {
                    int provPos = provList.IndexOf(provision);
                    // go to the prev element to see if its title should be cconcatenated
                    provList.MoveToPrev(ref provPos);
                    if (-1 == provPos)
                        return false;
                    Provision prevProv = provList[provPos];
                    // it's html
                    if (prevProv.IsMainNumeration &&
                        prevProv.SubTitle == null &&
                        prevProv.Label != null &&
                        prevProv.Location == prevProv.Label.Location)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
        private bool ConcatToNextHTML(Provision provision)
        {
            if ((provision.SubTitle != null) ||
                provision.IsMainNumeration == false ||
                provision.Label == null ||
                provision.Location != provision.Label.Location)
            {
                return false;
            }
            Provision concatProvision = null;

            concatProvision = GetConcatProvisionList(provision);

            if (concatProvision != null && concatProvision.SubTitle != null &&
                concatProvision.SubTitle.GetContentBearingWordCount() <= m_britishStyleTitle &&
                concatProvision.IsMainNumeration == false)
                return true;

            return false;
        }
        /// <summary>
        /// Gets The Concatenated provision list
        /// </summary>
        private Provision GetConcatProvisionList(Provision provision)
        {
            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            ProvisionList provList = null;
            if (subInst != null)
            {
                provList = subInst.ProvisionList;
                if (provList != null)
                {
                    // This uses the given provision, and a position of 0 or less after the
                    // move is treated as no next provision.
                    int provPos = provList.IndexOf(provision);
                    // move to the next element
                    provList.MoveToNext(ref provPos);
                    if (provPos > 0)
                        return provList[provPos];
                }
            }
            return null;
        }

        private bool GetBritishStyleTitleHTML(Provision provision, out string title, out string labelBookmark, out string titleBookmark)
        {
            title = string.Empty;
            labelBookmark = string.Empty;
            titleBookmark = string.Empty;
            if (provision.IsMainNumeration || provision.SubTitle == null)
            {
                return false;
            }

            Provision prevProv = null;
            string otherTitle = string.Empty;

            SubInstrument subInst = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (subInst != null)
            {
                ProvisionList provList = subInst.ProvisionList;
                if (provList != null)
                {
                    int provPos = provList.IndexOf(provision);
                    // move to the prev element to see if its title should be cconcatenated
                    provList.MoveToPrev(ref provPos);
                    // If the provision is first in the list, provPos becomes -1, and this indexer
                    // is reached with -1.
                    prevProv = provList[provPos];
                }
            }

            if (prevProv != null && prevProv.IsMainNumeration && prevProv.Label != null && prevProv.Location == prevProv.Label.Location)
            {
                // return the previous one
                prevProv.GetElementText(out title);
                labelBookmark = prevProv.Bookmark;
                // title is from the current one
                MainElement st = provision.SubTitle;
                if (st != null)
                {
                    titleBookmark = st.Bookmark;
                    st.GetElementText(out otherTitle);
                }
                // combine the other
                StringBuilder sbTitle = new StringBuilder();
                sbTitle.Append(title);
                sbTitle.Append(' ');
                sbTitle.Append(otherTitle);
                title = sbTitle.ToString();
                return true;
            }
            return false;
        }
    }
}
