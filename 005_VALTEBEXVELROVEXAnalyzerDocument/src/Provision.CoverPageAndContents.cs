using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    //========================================================
    // This class implements the functionality for the
    // Document "Provision element" which represents a structure
    // in a Corporate Instrument
    //----------------------------
    // Example:
    //           1.1 The Board shall hold three meetings, and
    //           further provided that any time ...
    //----------------------------
    //========================================================
    public partial class Provision : StorageSourceElement
    {
        /// <summary>
        /// In jargon mode the provision must carry end-of-recitals jargon; otherwise it must pass
        /// the final-recital test. Either way it must be followed by a main numbered provision with
        /// a sub-title.
        /// </summary>
        public bool IsFinalRecitalBeforeArticle(ProvisionList provList, bool bCheckJargonOnly)
        {
            //in jargon mode check for "end of recitals jargon"
            if (!bCheckJargonOnly)
            {
                if (!IsFinalRecital())
                    return false;
            }
            if (bCheckJargonOnly)
            {
                if (!this.IsEndOfRecitals(true))
                    return false;
            }

            //make sure this guy is not the last provision
            int cur_idx = provList.IndexOf(this);
            if (-1 == cur_idx)
                return false; //should not happen
            // The index is advanced to the next provision; when this is the last one there is
            // nothing to confirm that articles follow, so the answer is false.
            cur_idx++;
            if (cur_idx == provList.Count)
                return false; //do not assume this provision to be followed by anything

            //aha, so who comes next?
            Provision nextProv = provList[cur_idx];

            if (nextProv.IsMainNumeration && nextProv.HasSubTitle)
                return true;

            //default answer
            return false;
        }

        public void MarkIfRecital()
        {
            if (IsRecital())
            {
                // Recitals are marked as numbered so later numbering checks treat them as part of
                // the sequence.
                HasNumeration = NumerationType.Yes;
            }
        }

        /// <summary>
        /// Only from the second recital on: a main numbered header sub-title whose sub-title lies
        /// inside brackets is taken as a false start.
        /// </summary>
        public bool IsFalseSecondRecitalStart(int nRecitalNum)
        {
            if (nRecitalNum < 1)
                return false;

            if (!IsMainNumeration || !IsHeaderSubTitle)
                return false;

            if (BracketedTerms.ContainsElement(SubTitle))
                return true; //that's a false start for the second recital

            return false; //default
        }

        /// <summary>
        /// The flag is set when any recitals jargon type is present, so the method returns true
        /// only when none of them is found.
        /// </summary>
        public bool DoesNotContainRecitalJargons()
        {
            bool bNoJargon = false;
            foreach (JargonTypes jtype in JargonType.RecitalsJargon)
			{
                //determine if we have a RECITALS jargon
                if (JargonList.ContainsJargonType(jtype))
                {
                    bNoJargon = true;
                    break;
                }
			}
            return (!bNoJargon);
        }

        #region Cover page methods

        //========================================================
        // Method "BeginsArticles"
        //--------------------------------------------------------
        // Description:
        //   Indicates whether the provision begins the next Articles section. 
        //   
        //   Notes:
        //   
        //				NOTE -> NOT recitals and more than PROVISION_STATISTIC_LENGTH
        //				content-bearing words
        //--------------------------------------------------------
        // Return code:
        //   true - if it's the next Articles section.
        //   false - otherwise
        //========================================================
        public bool BeginsArticles()
        {
            //NOTE -> NOT recitals
            if (!IsStartOfRecitals() &&
                GetContentBearingWordCount() >= m_provisionLength)
            {
                return true;
            }
            return false;
        }       

        //========================================================
        // Method "IsEdgarHeader"
        //--------------------------------------------------------
        // Description:
        //	Determines if this Provision is an Edgar Header sub title.
        //
        // Input:
        //  None
        //--------------------------------------------------------
        // Return code:
        //  true 	- Provision is an Edgar Header
        //  false	- Provision is not an Edgar Header
        //========================================================
        public bool IsEdgarHeader()
        {
            bool bEdgarFound = false; 

            // True when any Edgar header jargon type passes the full test in the overload below.
            foreach ( JargonTypes jarg_type in JargonType.EdgarHeaderJargon)
            {
                if (IsEdgarHeader(jarg_type))
                {
                    bEdgarFound = true;
                    break;
                }
            }
            return bEdgarFound;
        }

        //========================================================
        // Method "DefinedTermSplitInATableForContractExpress"
        //--------------------------------------------------------
        // Description:
        //	Determines if this provision in a table and defined term is splitted in the 
        // table for conract express
        //
        // Input:
        //	location - location of the defined term
        //	senWordCount - defined term's word count
        //--------------------------------------------------------
        // Return code:
        //  true - if definedterm split is in the table
        //  false - otherwise
        //========================================================
        public bool DefinedTermSplitInATableForContractExpress(Location location, int senWordCount)
        {
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument && CellNumber == 1)
            {
                List<Sentence> breakSentences = Sentences.FindAll(bSen => bSen.BreakSentenceForCE);
                // Only a first table cell with a single BIUD entry, no main numbering, a one-word
                // term, and every sentence but one marked as a break sentence can qualify; the
                // term must then lie within this provision.
                if (breakSentences.Count != Sentences.Count - 1 || breakSentences.Count < 1 || BiudList.Count != 1
                    || IsMainNumeration || senWordCount != 1)
                    return false;
                else if (location.Start >= this.Location.Start && location.End <= this.Location.End)
                    return true;
            }
            return false;
        }
        
        //========================================================
        // Method "IsEdgarHeader"
        //--------------------------------------------------------
        // Description:
        //	Determines if this Provision is an Edgar Header sub title.
        //
        // Input:
        //	edgarTypeJargon - Edgar jargon
        //--------------------------------------------------------
        // Return code:
        //  true 	- Provision is an Edgar Header
        //  false	- Provision is not an Edgar Header
        //========================================================
        public bool IsEdgarHeader(JargonTypes edgarTypeJargon)
        {
            bool bEdgarFound = false;
            // Only jargon types from the Edgar header set are accepted; any other type is rejected
            // before the provision itself is examined.
            foreach (JargonTypes jarg_type in JargonType.EdgarHeaderJargon)
            {
                if (edgarTypeJargon == jarg_type)
                {
                    bEdgarFound = true;
                    break;
                }
            }

            if (!bEdgarFound)
                return false;

            if (IsNumbered)
                return false;

            //if this is a signature - no
            if (ProvisionType == ProvisionType.SIGNATURE)
                return false;

            //has to be header sub-title
            if (!IsHeaderSubTitle)
            {
                return false;
            }
            
            //determine if it starts with some Edgar jargon
            int nIndex;
            Jargon edgarJargon = JargonList.FindJargonTypeWithinLocation(Location, edgarTypeJargon, out nIndex);
            
            //no Edgar jargon - no cry!
            if (null == edgarJargon)
                return false;

            //OK, let's make sure we do not have here a parenthetical or 
            //bracketed block that can hold Exchange jargon inside it
            if (ParentheticalTerms.ContainsLocationWithin(edgarJargon.Location)|| 
                BracketedTerms.ContainsLocationWithin(edgarJargon.Location))
            {
                return false;
            }          

            return true;
        }

        //========================================================
        // Method "IsSectionJargonTitle"
        //--------------------------------------------------------
        // Description:
        //	Determines if this Provision is a section title that
        //  contains jargon at its start. Default - must be header sub title
        //
        // Input:
        //	jargon_type - jargon type to look for
        //--------------------------------------------------------
        // Return code:
        //  true 	- Provision has jargon
        //  false	- Provision does not have these jargon types
        //========================================================
        public bool IsSectionJargonTitle(JargonTypes jargon_type)
        {
            return IsSectionJargonTitle(jargon_type, true);
        }

        //========================================================
        // Method "IsSectionJargonTitle"
        //--------------------------------------------------------
        // Description:
        //	Determines if this Provision is a section title that
        //  contains jargon at its start
        //
        // Input:
        //	jargon_type - jargon type to look for
        //  bMustBeHeaderSubTitle - if the title must be a header sub title
        //--------------------------------------------------------
        // Return code:
        //  true 	- Provision has jargon
        //  false	- Provision does not have these jargon types
        //========================================================
        public bool IsSectionJargonTitle( JargonTypes jargon_type, bool bMustBeHeaderSubTitle )
        {
            bool bIsSectionJargon = false;
            // Dropping the header sub-title requirement is treated as the stub case, which widens
            // the caps test below.
            bool bIsForStub = !bMustBeHeaderSubTitle;

            Point startLocation = Location.Start;

            if (!bMustBeHeaderSubTitle || IsHeaderSubTitle || IsSectionLabelHeaderTitle())
            {
                // The SECTION jargon may open the provision or, when the provision starts with an
                // open bracket, sit one word after it, as in a bracketed "[Section ...".
                if (null != JargonList.FindJargonTypeAt(JargonTypes.SECTION, startLocation) 
                    || (StartsWithOpenBracket() && null != JargonList.FindJargonTypeFrom(JargonTypes.SECTION, startLocation, 1)))
                {
                    switch (GetCaps())
                    {
                        case ElementCapsType.AllCaps:
                        case ElementCapsType.InitialCaps:
                        case ElementCapsType.StopCaps:
                            bIsSectionJargon = true;
                            break;
                        default:
                            // Text that is neither all, initial nor stop caps is still accepted
                            // only when the caller does not require a header sub-title and the
                            // provision is a numbered main provision with a sub-title.
                            if (bIsForStub && HasSubTitle && IsMainNumeration)
                                 bIsSectionJargon = true;
                            break;
                    }
                    // A side effect: a provision that starts with section jargon but fails the
                    // caps test loses its header sub-title flag, unless it is a capitalised
                    // parenthetical header.
                    if (!bIsSectionJargon && !IsCapParenHeader)
                        IsHeaderSubTitle = false;
                }
            }

            return bIsSectionJargon;
        }

        //========================================================
        // Method "IsIncompletion"
        //--------------------------------------------------------
        // Description:
        //  Determines whether provision continues on next page
        //========================================================
        public bool IsIncompletion()
        {
         	//the whole provision must be bracketed
            return BracketedTerms.ContainsElement(this);
        }

        #endregion

        //========================================================
        // Method "IsTableOfContentsLineBreakStart"
        //--------------------------------------------------------
        // Description:
        //	Test for provision break starts with TOC line breaks in middle of provision.
        //
        //--------------------------------------------------------
        // Return code:
        //  true if provision have one or more line break starts with TOC line breaks in middle of provision; 
        //  false - otherwise
        //========================================================
        public bool IsTableOfContentsLineBreakStart()
        {
            bool bTableOfContentStart = false;
            Point provisionStart = Location.Start;
            if (this.ProvisionType != ProvisionType.HEADER && this.ProvisionType != ProvisionType.SUB_DOCUMENT)
            {
                Jargon tableOfContentJargon = JargonList.FindJargonTypeAt(JargonTypes.TABLE_OF_CONTENTS, provisionStart);
                if (tableOfContentJargon != null)
                {
                    MainElement lastTOCJargon = new MainElement((MainElement)tableOfContentJargon);
                    UIntArray lineBreaks = Sentences[tableOfContentJargon.Location.End.OffsetSentence].LineBreaks;
                    int nStartOffset = tableOfContentJargon.Location.End.OffsetWord;
                    foreach (uint nLineBreak in lineBreaks)
                    {
                        if ((int)nLineBreak >= nStartOffset)
                        {
                            lastTOCJargon.Location.End.OffsetWord = (int)nLineBreak;
                            ElementCapsType capsType = lastTOCJargon.GetCaps();
                            if (capsType == ElementCapsType.AllCaps || capsType == ElementCapsType.InitialCaps)
                            {
                                bTableOfContentStart = true;
                                break;
                            }
                        }
                    }
                }
            }
            return bTableOfContentStart;
        }

        //========================================================
        // Method "IsAddress"
        //--------------------------------------------------------
        // Description:
        //	Determines whether this provision is an address.
        //
        //	Notes:
        //
        //		-> A provision is defined to be an address if all the following
        //			test succeed:
        //
        //			1) the provision has to be numbered
        //		   2) if a numbered element precedes it, no numbered
        //		      element may follow it
        //		   3) an upper case address or city jargon has to be found
        //		      near its numbering
        //
        //--------------------------------------------------------
        // Return code:
        //  true if it is an address; false - otherwise
        //========================================================
        public bool IsAddress()
        {
            //first, an element must have numbering
            if(!this.IsNumbered)
                return false;
            
            //is it the first one in the sequence, or there was a numbered
            //element preceeding this one
            for(Provision prev = (Provision)this.Prev; prev != null; prev = (Provision)prev.Prev)
            {
                if (prev.IsNumbered)
                {
                    //make sure the numbered element is the first one in the series
                    for(Provision next = (Provision)this.Next; next != null; next = (Provision)next.Next)
                    {
                        if(next.IsNumbered)
                            return false;
                    }
                    break;
                }
            }

            //the numbering has to be at the start of a paragraph
            SectionNumberText addrNumberNode = this.NodeText;
            if(false == addrNumberNode.Location.IsAtStartOfParagraph)
                return false;

            //should not have punctuation
            if (addrNumberNode.Punctuation != SectionNumberPunctuation.None)
                return false;

            if (addrNumberNode.FirstPart.Punctuation != SectionNumberPunctuation.None)
                return false;
            
            //should not have page/par/pra as paragraph numbering
            SectionNumberStyle nntype = addrNumberNode.FirstPart.Style;
            // Page and paragraph style numbering marks document structure, not a street number.
            if(nntype == SectionNumberStyle.Page      ||
               nntype == SectionNumberStyle.Paragraph ||
               nntype == SectionNumberStyle.Pra       ||
               nntype == SectionNumberStyle.Para      ||
               nntype == SectionNumberStyle.Subpara )
            {
                return false;
            }

            //startring from the first jargon up until the Address Word Distance within the provision,
            //look for an UPPER CASE jargon of ADDRESS
            bool bAddressJargon = false;
            // Distances start at 1 and stop before m_addressJargonWordDistance, so the limit
            // itself is excluded.
            for(int iWordDist=1; iWordDist < m_addressJargonWordDistance; iWordDist++)
            {
                Jargon addrJargon = this.JargonList.FindAtWordDistance(addrNumberNode, iWordDist, JargonTypes.ADDRESS);
                // Only address jargon with an upper case first letter counts, since lower case
                // matches are more likely plain prose.
                if(null != addrJargon && Char.IsUpper(addrJargon.GetElementText()[0]))
                {
                    bAddressJargon = true;
                    break;
                }
            }

            if(false == bAddressJargon)
            {
                //try for a city jargon within a distance of m_cityJargonWordDistance
                for(int iWordDist=1; iWordDist < m_cityJargonWordDistance; iWordDist++)
                {
                    Jargon cityJargon = this.JargonList.FindAtWordDistance(addrNumberNode, iWordDist, JargonTypes.CITY);
                    //we only want to test upper cased text as more likely to be an address
                    if(null != cityJargon && Char.IsUpper(cityJargon.GetElementText()[0]))
                    {
                        bAddressJargon = true;
                        break;
                    }
                }
            }

            Provision nextProvision = (Provision)this.Next;
            // Even without address or city jargon here, an upper case city jargon heading the next
            // provision at word offset -1 marks this one as an address.
            if(null != nextProvision && 0 != nextProvision.JargonList.Count)
            {
                //a series of uppercase letters for a CITE - no content-bearing
                //words in between -> and no other jargon after
                if(nextProvision.JargonList.Head.ContainsJargon(JargonTypes.CITY) &&
                   -1 == nextProvision.JargonList.Head.Location.Start.OffsetWord && //".C." sequence
                   Char.IsUpper(nextProvision.JargonList.Head.GetElementText()[0]))
                {
                    bAddressJargon = true;
                }
            }

            return bAddressJargon;
        }

        //========================================================
        // Method "IsInInstrumentOfType"
        //  
        // Description:
        //		Determines if a InstrumentType is an
        //      Instrument that is type instrumentType
        //========================================================
        public bool IsInInstrumentOfType(InstrumentType instrumentType)
        {
            if (instrumentType == this.InstrumentType)
                return true;
            return false;
        }

        //========================================================
        // Method "IsInInstrumentOfAnyType"
        //  
        // Description:
        //		Determines if a InstrumentType is in a
        //      Instrument of any type that is in instrumentTypes
        //========================================================
        public bool IsInInstrumentOfAnyType(InstrumentType[] types)
        {
            bool bTypeFound = false;
            foreach (InstrumentType instrType in types)
            {
                if (IsInInstrumentOfType(instrType))
                {
                    bTypeFound = true;
                    break;
                }
            }
            return bTypeFound;
        }

        //========================================================
        // Method "IsInSubInstrumentOfType"
        //  
        // Description:
        //		Determines if this provision is in a
        //      SubInstrument of the given type
        //========================================================
        public bool IsInSubInstrumentOfType(SubInstrumentType type)
        {
            SubInstrument subInstrument = (SubInstrument)(GetAncestor(SourceElementType.SUBINSTRUMENT));
            if (subInstrument != null && type == subInstrument.SubInstrumentType)
                return true;

            return false;
        }

        //========================================================
        // Method "IsWithinCopyToBlock"
        //  
        // Description:
        //		Determines if InstrumentType is part of a Copy To block
        //      We are checking no more than m_maxDistanceToWithCopyJargon elements up
        //========================================================
        public bool IsWithinCopyToBlock()
        {
            bool bIsInCopyToBlock = false;

            int nDistance = 0;
            // The walk starts at this provision and moves back only through NOTICE provisions,
            // stopping after m_maxDistanceToWithCopyJargon steps.
            for (Provision prevProv = this; prevProv.Prev != null; prevProv = (Provision)prevProv.Prev)
            {
                nDistance++;
                if (nDistance > m_maxDistanceToWithCopyJargon || prevProv.ProvisionType != ProvisionType.NOTICE)
                    break;
                
                if (prevProv.JargonList.ContainsJargonTypeWithinLocation(prevProv.Location, JargonTypes.WITH_COPY))
                {
                    bIsInCopyToBlock = true;
                    break;
                }
                //no reason to go past when found another copy jargon
                if (prevProv.JargonList.ContainsJargonTypeWithinLocation(prevProv.Location, JargonTypes.TO_PHRASE)
                    || prevProv.IsMainNumeration)
                    break;
            }           

            return bIsInCopyToBlock;
        }

        //========================================================
        // Method "IsTitleInstance"
        //  
        // Description:
        //		Determines if the "Source" text is a title in an instance.
        //========================================================
        public bool IsTitleInstance( Element Source )
        {
            // Every sub-instrument of the enclosing instrument is searched, including the one
            // holding this provision.
            SubInstrument subInstr = (SubInstrument)((Instrument)GetAncestor(SourceElementType.INSTRUMENT)).GetChild(0);
            for(; null != subInstr; subInstr = (SubInstrument)subInstr.Next)
            {
                foreach ( Provision prov in subInstr.ProvisionList )
                {
                    //Note that the content controls are included in this test
                    MainElement sProvTitle = prov.SubTitle;
					if (null != sProvTitle && Source.AlmostMatchesElement(sProvTitle))
                    {
                        //ignore if the title exists in the body of the other instruments for content controls
                        if (prov.CCList.Count > 0 && prov.CCList.Any(contentControl => contentControl.Location.Equals(sProvTitle.Location)))
                            continue;
                        else
                            return true;
                    }
                }
            }

            return false;
        }

        public void CreateLastProvisionWordElement()
        {
            //manufacture the element
            if (LastProvisionWord != null)
                return;

            Element elem = new Element();
            Point provEnd = this.Location.End;
            int nSenWordCount = Sentences[provEnd.OffsetSentence].GetWordCount();

            //set element location
            Location elemLocation = new Location(LocationType.UNKNOWN_ELEMENT);
            // The element covers the single word just before the provision end offset, within the
            // end sentence.
            InitLocation(ref elemLocation, provEnd.OffsetSentence, provEnd.OffsetWord-1, 
                provEnd.OffsetSentence, provEnd.OffsetWord, provEnd.OffsetPage,
                provEnd.OffsetParagraph);

            //set provision
            elem.Provision = this;

            //set element details
            elem.Location = elemLocation;

            this.LastProvisionWord = elem;
        }

        public bool IsEndOfClause()
        {
            // Embedded provisions and sub-documents never end a clause here.
            if (!IsEmbedded && this.ProvisionType != ProvisionType.SUB_DOCUMENT )
            {
                Provision next = (Provision)Next;
                if (null == next)
                    return true;

                if (next.IsNumbered)
                    return true;

                if (ProvisionType != ProvisionType.SIGNATURE && next.ProvisionType == ProvisionType.SIGNATURE)
                    return true;
                
                if (ProvisionType != ProvisionType.SUB_DOCUMENT && next.ProvisionType == ProvisionType.SUB_DOCUMENT)
                    return true;

                // An embedded child of this provision is skipped over, and the clause ends when
                // the provision after it is missing or numbered.
                if (next.IsEmbedded && next.ParentProvision == this)
                {
                    next = (Provision)next.Next;
                    if (null == next || next.IsNumbered)
                        return true;
                }
            }
            return false;
        }

        public Provision GetLastPageFootNoteProvision(int footnoteNum)
        {
            for(Instrument instr = (Instrument)DocumentRoot.Document.GetChild(0); null != instr; instr = (Instrument)instr.Next)
                for(SubInstrument subInstr = (SubInstrument)instr.GetChild(0); null != subInstr; subInstr = (SubInstrument)subInstr.Next)
                {
                    foreach(Provision prov in subInstr.ProvisionList)
                    {
                        bool bIsAfterPageBreak;
                        // A reference after a page break means the footnote text belongs to a
                        // later page, so the next provision with a known last-word page location
                        // is returned instead.
                        if (prov.ContainsFootnoteReference(footnoteNum, out bIsAfterPageBreak))
                        {
                            if (prov.LastWordAtPageLocation.Type != LocationType.UNKNOWN && !bIsAfterPageBreak)
                            {
                                // The returned provision's location type is changed as a side
                                // effect.
                                Element curElem = new Element();
                                curElem.Location = prov.Location;
                                curElem.Location.Type = LocationType.UNKNOWN_ELEMENT;
                                prov.Location.Type = LocationType.PROVISION;
                                curElem.Provision = prov;
                                return prov;
                            }
                            else
                            {
                                for (Provision nxt = (Provision)prov.Next; null != nxt; nxt = (Provision)nxt.Next)
                                    if (nxt.LastWordAtPageLocation.Type != LocationType.UNKNOWN)
                                    {
                                        nxt.Location.Type = LocationType.PROVISION;
                                        return nxt;
                                    }
                            }
                        }
                    }
                }

            return null;
        }

        //========================================================
        // Method "ContainsFootnoteReference"
        //--------------------------------------------------------
        // Description:
        //	The method returns true, if the footnote reference is 
        // in the Footnotes list or in the EndPageFootnotes list
        // which are relative to the page
        //========================================================
        public bool ContainsFootnoteReference(int footnoteNum, out bool isAfterPageBreak)
        {
            isAfterPageBreak = false;
            if (Footnotes.Contains((uint)footnoteNum))
                return true;
            if (EndPageFootnotes.Contains((uint)footnoteNum))
            {
                isAfterPageBreak = true;
                return true;
            }
            return false;
        }

        public void InsertProvisionBookmarks()
        {
            //first insert the bookmarks for the elements in this provison
            Definitions.InsertBookmarks();
            DefinedTerms.InsertBookmarks();
            LonelyElements.InsertBookmarks();
            ConformingPhrases.InsertBookmarks();
            SectionReferences.InsertBookmarks();
            Citations.InsertBookmarks();
            BuiltTerms.InsertBookmarks();
            CaseReferences.InsertBookmarks();
            Dates.InsertBookmarks();
            InstrumentAttributes.InsertBookmarks();
            if (ClauseBodyStart != null)
                ClauseBodyStart.InsertBookmarks();
            if (LastProvisionWord != null)
                LastProvisionWord.InsertBookmarks();
            if (PseudoEmbeddedTitle != null)
            PseudoEmbeddedTitle.InsertBookmarks();
            ceIncludeTemplate.InsertBookmarks();
            ceAttachTemplate.InsertBookmarks();
            bookmarkErrorList.InsertBookmarks();

            //document wide bookmarks are inserted only once
            if (!insertBkmsForDates)
            {
                insertBkmsForDates = true;
                Document.datesReferencesList.InsertBookmarks();
            }
            if (!insertBkmsForCurrency)
            {
                insertBkmsForCurrency = true;
                Document.MonetaryValues.InsertBookmarks();
            }
            // Cover-page party bookmarks are added only in cover-page mode and only once.
            if (!insertBkmsForCoverPage && Configuration.Configuration.Instance.Mode == AnalyzerMode.CoverPage)
            {
                insertBkmsForCoverPage = true;
                if (Document.CoverPageInstr != null && Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                {
                    foreach (MainElement partyAttribute in Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr)
                    {
                        partyAttribute.InsertBookmarks();
                        partyAttribute.AliasedNames.InsertBookmarks();
                    }
                }
            }
        }


        //========================================================
        // Method "IsExcusedFromNumErr"
        //--------------------------------------------------------
        // Description:
        //	Determines whether an error for a lost section numbering
        //  should be issued to this provision.
        //
        //  Example: The following offending text (and it is
        //  printed on a seperate line) starts a provision
        //  without getting marked with a Warning Error.
        //
        //                (0)  
        //
        //--------------------------------------------------------
        // Return code:
        //  true if it is excused; false if it should generate one
        //========================================================
        public bool IsExcusedFromNumErr(ProvisionList provList)
        {
            //default values
            bool bIsExcused = false;

            //is this a signature block or in a signature block
            if (ProvisionType.SIGNATURE == m_provisionType ||
                ProvisionType.NOTICE    == m_provisionType)
            {
                bIsExcused = true;
                return bIsExcused;
            }
            
            //excused when the previous provision is a notice
            int cur_indx = provList.IndexOf(this);
            // After the decrement, -1 means this is the first provision, so no previous one is
            // inspected.
            cur_indx--;
            if(-1 != cur_indx)
            {
                Provision prevProv = provList[cur_indx];
                if (ProvisionType.NOTICE == prevProv.ProvisionType)
                {
                    bIsExcused = true;
                    return bIsExcused;
                }
            }

            //if the "numbering" is (0.) or (00.)
            if (this.NodeText != null)
            {
                if (NodeText.FirstPart.Punctuation == SectionNumberPunctuation.RightDot &&
                    NodeText.LastPart != null)
                {
                    // Section numbers such as "0." or "00." are placeholders, not a skipped
                    // number.
                    if (NodeText.LastPart.Text == "0" || NodeText.LastPart.Text == "00")
                    {
                        bIsExcused = true;
                        return bIsExcused;
                    }
                }
            }

            //if this provision starts with a "Dear". We have a hole in 
            //numbering because we have a section number then on the next
            //line we have the "Dear" salutation
            if (this.NodeText != null)
            {
                Jargon dearJargon = JargonList.FindJargonTypeBefore(JargonTypes.GREETING,NodeText.Location.Start);
                
                //Use the previous element
                if (null == dearJargon && cur_indx != -1)
                {
                    Provision prevProv = provList[cur_indx];
                    dearJargon = prevProv != null ? 
                        prevProv.JargonList.FindJargonTypeBefore(JargonTypes.GREETING, NodeText.Location.Start):null;
                    // The greeting must sit between a section number that ends the previous
                    // provision and this provision's number.
                    if (null != dearJargon && prevProv.SectionNumbers.Any(x => x.Location.End.OffsetWord == dearJargon.Location.Start.OffsetWord)
                        && dearJargon.Location.End.OffsetWord == NodeText.Location.Start.OffsetWord)
                    {
                        var secLoc = prevProv.SectionNumbers.Find(x => x.Location.End.OffsetWord == dearJargon.Location.Start.OffsetWord);
                        dearJargon = prevProv.JargonList.FindJargonTypeBefore(JargonTypes.SECTION, secLoc.Location.Start);
                        if (null != dearJargon)
                        {
                            bIsExcused = true;
                            return bIsExcused;
                        }
                    }
                }
            }

            //a single sentence table provision that is wholly bracketed or numbered
            if (NodeText != null && NodeText.Provision.IsTableProvision &&
                NodeText.Provision.Sentences.Count == 1)
            {
                if (NodeText.Provision.BracketedTerms.Any(x =>
                    NodeText.Location.ContainedIn(x.Location) && x.Location == NodeText.Provision.Location))
                {
                    bIsExcused = true;
                    return bIsExcused;
                }
                
                if (NodeText.Provision.SectionNumbers.Any(x =>
                    NodeText.Location.ContainedIn(x.Location) && x.Location == NodeText.Provision.Location))
                {
                    bIsExcused = true;
                    return bIsExcused;
                }
            }
            
            // A non-table provision with no content-bearing words whose number sentence holds
            // punctuation is excused, like the "(0)" line above.
            if (false == IsTableProvision && this.GetContentBearingWordCount() == 0 && NodeText != null
                && Provision.Sentences[NodeText.Location.Start.OffsetSentence].OriginalWordCodes.Any(x => Encoder.IsPunctuation((int)x)))
            {
                return true;
            }

            return bIsExcused;
        }

        //========================================================
        // Method "IsContentBearing"
        //--------------------------------------------------------
        // Description:
        // Returns true if provision has any of the content bearing words.
        //--------------------------------------------------------
        // Return code:
        //   true - if it has content bearing words
        //   false - otherwise
        //========================================================
        public bool IsContentBearing()
        {
            VALTEBEX.VELROVEX.Analyzer.Jargon.UIntArray stemmedWordCodes;
            this.GetStemmedWordCodes(out stemmedWordCodes);

            VALTEBEX.VELROVEX.Analyzer.Jargon.WordEncoder wordEncoder =
                VALTEBEX.VELROVEX.Analyzer.Jargon.Jargons.Instance.WordEncoder;

            foreach (uint stemmedWordCode in stemmedWordCodes)
            {
                if (wordEncoder.IsContentBearingWord((int)stemmedWordCode))
                    return true;
            }
            return false;
        }       

        public bool CanBeInTableOfContents(int nMinPeriods)
        {
            foreach (Sentence sentence in Sentences)
            {
                if (sentence.IsInTableOfContents((uint)JargonConstants.PeriodCode, nMinPeriods))
                    return true;
            }
            return false;
        }       

        //========================================================
        // Method "HasNumberAtStart()"
        //--------------------------------------------------------
        // Description:
        //	Returns if section number is at start of a provision.
        //
        //--------------------------------------------------------
        // Return code:
        //   true is number is at start, false - otherwise
        //  
        //========================================================
        public bool HasNumberAtStart()
        {
            //double-check
            if (SectionNumbers.IsEmpty)
                return false;

            SectionNumberText nodeText = SectionNumbers.Head;

            Jargon jarg = JargonList.FindJargonType(JargonTypes.OPENED_BRACKET);
            Point provStart = this.Location.Start;
            Point nnStart = nodeText.Location.Start;

            Jargon parenJargon = JargonList.FindJargonType(JargonTypes.OPENING_PARENTHESES);
            if (null != parenJargon)
            {
                // A parenthesis at the very first word may open a child number like "(a.1)"; the
                // word after it must start with punctuation to count.
                if (parenJargon.Location.Start.OffsetWord < 1)
                {
                    //we have a Child section having numbering like ...(a.1)...
                    string wordAtOne = parenJargon.GetWordAt(1,LocPointType.locPointEnd);
                    //if the nn is kicked to the next line, we may also have a PageStart
                    if (wordAtOne.Length == 0)
                        return false;
                    if (char.IsPunctuation(wordAtOne[0]))
                        return true;
                    return false;
                }
                else
                {
                    if (provStart == nnStart)
                        return true;
                }
            }
            else
            {
                if (provStart == nnStart)
                    return true;
            }

            // With no number at the start, a SECTION jargon starting exactly at the provision
            // start still counts.
            jarg = JargonList.FindJargonType(JargonTypes.SECTION);
            if (null == jarg)
                return false;

            Point sectStart = jarg.Location.Start;
            if (provStart == sectStart)
                return true;

            //default
            return false;
        }
        //========================================================
        // Method "HasNumberAtEnd()"
        //--------------------------------------------------------
        // Description:
        //	Returns if section number is at end of a provision.
        //
        //--------------------------------------------------------
        // Return code:
        //   true is number is at end, false - otherwise
        //  
        //========================================================
        public bool HasNumberAtEnd()
        {
            //double-check
            if (SectionNumbers.IsEmpty)
                return false;

            SectionNumberText nodeText = SectionNumbers.Tail;

            Point provEnd = Location.End;
            Point nnEnd = nodeText.Location.End;

            if (provEnd == nnEnd )
                return true;

            //default
            return false;
        }

        public bool HasJargonAtEnd(JargonTypes JType)
        {
            if (JargonList.IsEmpty)
                return false;
            // Only the last jargon is tested; an earlier matching jargon ending the provision is
            // not seen.
            if (false == JargonList.Tail.HasType(JType))
                return false;

            Jargon jarg = JargonList.Tail;

            Point provEnd = Location.End;
            Point nnEnd = jarg.Location.End;

            if (provEnd == nnEnd)
                return true;

            //default
            return false;
        }

        //========================================================
        // Method "IsTableOfContentsLineBreakProv"
        //--------------------------------------------------------
        // Description:
        //	Test for line break provision.
        //
        //--------------------------------------------------------
        // Return code:
        //  true if provision is line break styled provision; 
        //  false - otherwise
        //========================================================
        public bool IsTableOfContentsLineBreakProv(out int nLinesInProv, out 
            int nLinesWithStartNumber, out int nLinesWithEndNumber, out int
            nLinesWithFewChars, out int nLinesWithAewJargon)
        {
            nLinesInProv = 0;
            nLinesWithStartNumber = 0;
            nLinesWithEndNumber = 0;
            nLinesWithFewChars = 0;
            nLinesWithAewJargon = 0;

            int nStartLineBreakWordOffset = -1;
            int nStartLineBreakSentenceOffset = 0;
            int nMaxCharsInShortLine = Configuration.Configuration.Instance.TOCIdentification_TOCLongProv;
            
            bool bLineStartWithNumber = false;
            bool bLineEndWithNumber = false;
            
            Jargon numberPrec;

            for (int iSentence = 0; iSentence < Sentences.Count; iSentence++)
            {
                Sentence lineSentence = Sentences[iSentence];
                UIntArray lineBreaks = lineSentence.LineBreaks;
                if (lineBreaks.Count == 0)
                {
                    // A sentence without line breaks resets the start marker to that sentence's
                    // start, so a line is never measured across the earlier sentences.
                    nStartLineBreakWordOffset = -1;
                    nStartLineBreakSentenceOffset = iSentence;
                }
                else
                {
                    foreach (uint endLineBreak in lineBreaks)
                    {
                        bLineStartWithNumber = false;
                        bLineEndWithNumber = false;
                        Location currLineLocation = new Location(LocationType.UNKNOWN_ELEMENT);
                        InitLocation(ref currLineLocation, nStartLineBreakSentenceOffset, 
                            nStartLineBreakWordOffset, iSentence, (int)endLineBreak);
                        
                        // Any one line longer than the configured short-line limit rejects the
                        // whole provision at once; the counters returned through the out
                        // parameters are then partial.
                        if (currLineLocation.CharsCount > nMaxCharsInShortLine)
                            return false;
                        else
                            nLinesWithFewChars++;

                        if (JargonList.ContainsAnyJargonWithinLocation(currLineLocation, JargonType.ExhibitJargon) && 
                            false == JargonList.ContainsJargonTypeWithinLocation(currLineLocation, JargonTypes.SIGNATURE))
                        {
                            nLinesWithAewJargon++;
                        }
                        else
                        {
                            if (JargonList.ContainsJargonTypeWithinLocation(currLineLocation, JargonTypes.AEW_FILLER))
                            {
                                if (false == JargonList.ContainsJargonTypeWithinLocation(currLineLocation, JargonTypes.SIGNATURE))
                                {
                                    uint wordCode;
                                    WordEncoder entityWordEncoder = Jargons.Instance.WordEncoder;
                                    int nCBWords = 0;
                                    // Words are counted from just after the previous break up to
                                    // and including the break offset, which assumes the line lies
                                    // within one sentence; the WordCodes index uses lineSentence
                                    // only.
                                    for (int iStart = nStartLineBreakWordOffset + 1; iStart <= endLineBreak; iStart++)
                                    {
                                        wordCode = lineSentence.WordCodes[iStart];
                                        if (entityWordEncoder.IsContentBearingWord((int)wordCode))
                                        {
                                            nCBWords++;
                                        }
                                    }
                                    if (nCBWords > 0)
                                        nLinesWithAewJargon++;
                                }
                            }
                        }

                        // The next line begins right after this break, so the current break offset
                        // becomes the start marker; -1 in the initial value means the line begins
                        // at word 0 of the sentence.
                        nStartLineBreakWordOffset = (int)endLineBreak;
                        nStartLineBreakSentenceOffset = iSentence;

                        numberPrec = JargonList.FindJargonTypeAt(JargonTypes.SECTION, currLineLocation.Start);
                        if (null != numberPrec)
                        {
                            bLineStartWithNumber = true;
                            nLinesWithStartNumber++;
                        }

                        Jargon numberAfter = JargonList.FindJargonTypeBefore(JargonTypes.PAGE,currLineLocation.End);
                        if (null != numberAfter && numberAfter.Location.End == currLineLocation.End)
                        {
                            bLineEndWithNumber = true;
                            nLinesWithEndNumber++;
                        }
                        SectionNumberTextList SAList = new SectionNumberTextList();
                        this.SectionNumbers.FindAllWithinLocation(currLineLocation, ref SAList);
                        foreach (SectionNumberText sa in SAList)
                        {
                            // A section number counts toward a line start only once per line, and
                            // only when it begins exactly at the line start, so a line with two
                            // numbers adds one.
                            if (false == bLineStartWithNumber && sa.Location.Start == currLineLocation.Start
                                && sa.Location.Start < currLineLocation.End)
                            {
                                nLinesWithStartNumber++;
                                bLineStartWithNumber = true;
                            }
                            else
                            {
                                if (false == bLineEndWithNumber && sa.Location.End == currLineLocation.End
                                    && currLineLocation.Start < sa.Location.Start)
                                {
                                    bLineEndWithNumber = true;
                                    nLinesWithEndNumber++;
                                }
                            }
                        }

                        nLinesInProv++;
                    }
                }
            }
            if (nLinesInProv == 0) //should not to happen
                return false;

            // The text after the last line break is never closed by a break of its own, so it is
            // measured here as one more line, ending at the provision end rather than at a break
            // offset.
            Location lastLineLocation = new Location(LocationType.UNKNOWN_ELEMENT);
            //for "go to next page" element numbers
            InitLocation(ref lastLineLocation, nStartLineBreakSentenceOffset, 
                nStartLineBreakWordOffset, this.Location.End.OffsetSentence, this.Location.End.OffsetWord);
            if (lastLineLocation.CharsCount > nMaxCharsInShortLine)
                return false;
            else
                nLinesWithFewChars++;
            if (JargonList.ContainsAnyJargonWithinLocation(lastLineLocation, JargonType.ExhibitJargon) &&
                false == JargonList.ContainsJargonTypeWithinLocation(lastLineLocation, JargonTypes.SIGNATURE))
            {
                nLinesWithAewJargon++;
            }
            else
            {
                if (JargonList.ContainsJargonTypeWithinLocation(lastLineLocation, JargonTypes.AEW_FILLER))
                {
                    if (false == JargonList.ContainsJargonTypeWithinLocation(lastLineLocation, JargonTypes.SIGNATURE))
                        {
                        uint wordCode;
                        WordEncoder entityWordEncoder = Jargons.Instance.WordEncoder;
                        int nCBWords = 0;
                        for (int iStart = nStartLineBreakWordOffset + 1; iStart <= this.Location.End.OffsetWord; iStart++)
                        {
                            wordCode = Sentences[nStartLineBreakSentenceOffset].WordCodes[iStart];
                            if (entityWordEncoder.IsContentBearingWord((int)wordCode))
                            {
                                nCBWords++;
                            }
                        }
                        if (nCBWords > 0)
                            nLinesWithAewJargon++;
                    }
                }
            }

            bLineStartWithNumber = false;
            bLineEndWithNumber = false;
            numberPrec = JargonList.FindJargonTypeAt(JargonTypes.SECTION, lastLineLocation.Start);
            if (null != numberPrec)
            {
                bLineStartWithNumber = true;
                nLinesWithStartNumber++;
            }

            SectionNumberTextList numbersAtEnd = new SectionNumberTextList();
            this.SectionNumbers.FindAllWithinLocation(lastLineLocation, ref numbersAtEnd);
            foreach (SectionNumberText sa in numbersAtEnd)
            {
                if (false == bLineStartWithNumber && sa.Location.Start == lastLineLocation.Start 
                    && sa.Location.Start < lastLineLocation.End)
                {
                    nLinesWithStartNumber++;
                    bLineStartWithNumber = true;
                }
                else
                {
                    if (sa.Location.End == lastLineLocation.End &&
                        lastLineLocation.Start < sa.Location.Start)
                    {
                        bLineEndWithNumber = true;
                        nLinesWithEndNumber++;
                    }
                }
            }
            nLinesInProv++;

            // A single line cannot show a repeated pattern, so at least two lines (at least one
            // break plus the trailing line) are needed before the ratios are tested.
            if (nLinesInProv <= 1)
                return false;

            // The provision counts as a line-break list when at least 90% of its lines share one
            // trait: e.g. 9 of 10 lines starting with a section number gives 0.9 and passes, 8 of
            // 10 does not. The trait counts are independent, so a line may add to several of them.
            if (nLinesWithStartNumber / (double)nLinesInProv >= .90 ||
                nLinesWithEndNumber / (double)nLinesInProv >= .90 ||
                nLinesWithFewChars / (double)nLinesInProv >= .90 ||
                nLinesWithAewJargon / (double)nLinesInProv >= .90)
                return true;
            else
                return false;
        }
        public bool IsCoverPageLineBreakProv(int coverCharsInShortProv, ref int linesInProv)
        {
            linesInProv = 0;
            int start_word_offset = -1;
            int start_sentence_offset = 0;

            for (int iSentence = 0; iSentence < this.Sentences.Count; iSentence++)
            {
                UIntArray array = this.Sentences[iSentence].LineBreaks;
                if (!array.IsEmpty())
                {
                    // GetUpperBound yields the last valid index, so the loop runs to count
                    // inclusively.
                    int count = array.GetUpperBound();
                    for (int iEndLoop = 0; iEndLoop <= count; iEndLoop++)
                    {
                        int end_word_offset = (int)(array)[iEndLoop];
                        Location location = new Location(LocationType.UNKNOWN_ELEMENT);
                        InitLocation(ref location, start_sentence_offset, start_word_offset, 
                            iSentence, end_word_offset);
                        // One over-long line resets the line count to zero and stops the scan of
                        // this sentence only; later sentences can still add lines, so the trailing
                        // check below can still succeed.
                        if (location.CharsCount > coverCharsInShortProv)
                        {
                            linesInProv = 0;
                            break;
                        }

                        start_word_offset = end_word_offset;
                        start_sentence_offset = iSentence;
                        linesInProv++;
                    }
                }
            }

            // The trailing text after the last break is tested only when at least one short line
            // was already found; a provision with no short line is never accepted.
            if (linesInProv > 0)
            {
                Location location = new Location(LocationType.UNKNOWN_ELEMENT);
                InitLocation(ref location, start_sentence_offset, start_word_offset, 
                    Location.End.OffsetSentence, Location.End.OffsetWord);
                if (location.CharsCount > coverCharsInShortProv)
                {
                    linesInProv = 0;
                }
                else
                {
                    linesInProv++;
                }
            }

            // True means every counted line, including the trailing one, fits within
            // coverCharsInShortProv characters.
            return linesInProv > 0;

        }

        //========================================================
        // Method "BeginsOfficeMemo"
        //--------------------------------------------------------
        // Description:
        //	Determines whether this provision is begins an 
        //  Office Memo.
        //
        //		-> A provision is defined to be an office memo if 
        //		   the following test succeeds:
        //
        //		1) the provision line caps type is one of:
        //		   - ALL-CAP
        //		   - INITIAL-CAP
        //		   - STOP-CAP
        //		2) the provision begins a paragraph with a MEMORANDUM
        //		     jargon
        //		   3) the provision is not numbered, is within the word bound
        //		   and has no memo from/to/subject filler jargons
        //		   if any of the test above fails, the provision is not
        //		   a memo!
        //--------------------------------------------------------
        // Return code:
        //  true if it starts an office memo; false - otherwise
        //========================================================
        public bool BeginsOfficeMemo()
        {
            //test 1)
            
            switch (this.Attributes.Caps)
            {
                case ElementCapsType.AllCaps:
                case ElementCapsType.InitialCaps:
                case ElementCapsType.StopCaps:
                    break;
                default:
                    return false;
            }

            // The first jargon must be MEMORANDUM and must begin a paragraph.
            if (this.JargonList.IsEmpty)
                return false;
            Jargon memoStart = this.JargonList.Head;
            if (false == memoStart.Location.IsAtStartOfParagraph)
                return false;

            //test 2
            if (false == memoStart.HasType(JargonTypes.MEMORANDUM))
                return false;

            //test 3
            if (IsNumbered)
                return false;
            // Memos over m_dearMemoLineLength content-bearing words are treated as prose.
            if (GetContentBearingWordCount() > m_dearMemoLineLength)
                return false;
            // From, to or subject filler jargon rules out a memo start.
            foreach (Jargon jarg in this.JargonList)
            {
                if (jarg.HasType(JargonTypes.MEMO_FROM_FILLER) ||
                    jarg.HasType(JargonTypes.MEMO_TO_FILLER) ||
                    jarg.HasType(JargonTypes.MEMO_SUBJECT_FILLER))
                {
                    //do not pass
                    return false;
                }
            }

            //all tests passed
            return true;
        }
    }
}
