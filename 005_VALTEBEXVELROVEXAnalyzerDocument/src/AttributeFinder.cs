using System;
using System.Linq;
using System.Collections.Generic;

using TJ = VALTEBEX.VELROVEX.Analyzer.Jargon.Jargons;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using Document = VALTEBEX.VELROVEX.Analyzer.Document.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class AttributeFinder
    {
        /// <summary>
        /// Context for the Provision-based methods; only the Provision constructor or the Provision
        /// setter fills it, and the four list properties below dereference it.
        /// </summary>
        private Provision m_provision = null;
        
        /// <summary>
        /// Set by the SubInstrument constructor; FindAuthoringLawFirmsLastResort and
        /// AssignLawyersToLawFirms gather their attributes from it.
        /// </summary>
        private SubInstrument m_subInstrument = null;

        /// <summary>
        /// Set by the Instrument constructor; FindDocumentDateInTitle reads its title and dates.
        /// </summary>
        private Instrument m_instrument = null;

        /// <summary>
        /// Field initializers run at construction, so the party searches walk the document
        /// DocumentRoot held when this instance was created; a document assigned to DocumentRoot
        /// later is not seen here.
        /// </summary>
        private Document document = DocumentRoot.Document;

        /// <summary>
        /// Lower bound for IsPrecedingAliasPresentIfPartyAdded, which probes word distances 0, -1
        /// and so on down to -5, six positions in all.
        /// </summary>
        private int m_OrdinalDateJargonWordDistance = -5;
        /// <summary>
        /// Highest word distance FindAliasStringInProvision checks after an alias for a separator:
        /// distances 0 through 3.
        /// </summary>
        private int max_alias_string = 3;
        /// <summary>
        /// Exclusive bound of the inner search in FindAliasStringInProvision, so the next alias is
        /// looked for at distances 1 through 4 from the separator.
        /// </summary>
        private int max_alias_names_string = 5;
        /// <summary>
        /// Set by FindPartyList once its search has produced parties or handed provisions to the
        /// contract-express route; nothing in this class clears it, so later FindPartyList calls on
        /// the same instance return at once.
        /// </summary>
        private bool escape = false;
        #region Properties
        public Provision Provision
        {
            get { return m_provision; }
            set { m_provision = value; }
        }

        public SubInstrument CurrentSubInstrument
        {
            get { return m_subInstrument; }
            set { m_subInstrument = value; }
        }

        public Instrument  CurrentInstrument
        {
            get { return m_instrument; }
            set { m_instrument = value; }
        }

        /// <summary>
        /// These four properties read straight through Provision and throw NullReferenceException
        /// when the instance was built from a sub-instrument or instrument.
        /// </summary>
        public MainElementList CapitalizedTerms
        {
            get
            {
                return this.Provision.CapitalizedTerms;
            }
        }

        public JargonList JargonList
        {
            get
            {
                return this.Provision.JargonList;
            }
        }
        
        public BuiltTermList BuiltTerms 
        { 
            get { 
                return this.Provision.BuiltTerms; 
            } 
        } 
            
        public InstrumentAttributeList InstrumentAttributes 
        { 
            get { 
                return this.Provision.InstrumentAttributes; 
            } 
        } 
        #endregion
        /// <summary>
        /// Each constructor fills one context field and leaves the other two null; choose the one
        /// matching the methods that will be called.
        /// </summary>
        public AttributeFinder(Provision provision)
        {
            this.m_provision = provision;
        }

        public AttributeFinder(SubInstrument subInstrument)
        {
            this.m_subInstrument = subInstrument;
        }
        
        public AttributeFinder(Instrument instrument)
        {
            this.m_instrument = instrument;
        }

        /// <summary>
        /// Each step reads InstrumentAttributes as the steps before left it, so reordering changes
        /// results: names chained after a lawyer are added first, then name and firm pairs are
        /// fixed, then names filed as firms become lawyers, and splits at line breaks and
        /// prefix-based firms come last.
        /// </summary>
        public void FinalizeAuthoringLawFirms()
        {
            // Adds a second lawyer chained directly after the first one.
            this.FindChainedLawyerNames();
            this.ReplaceLawFirmAndLawyer();
            this.FindChainedLawFirmLawyer();
            this.MakeLawyerFromLawFirm();
            this.MakeLawyerFromLawFirmTwo();
            // Lawyer-then-firm pairs after law-firm jargon, or after a short law-firm notice just
            // before this provision.
            this.FindChainedLawyerLawFirm();
            
            // BreakLawFirmAtLineBreak needs exactly one attribute; a lawyer split is tried only
            // when no firm was split, so one call never splits both.
            if (!this.BreakLawFirmAtLineBreak())
            {
                this.BreakLawyerAtLineBreak();
            }

            // Trims a line-broken tail off multi-word law firms that are not category A.
            this.RemoveTailFromLawFirm();
            // Adds law firms found after an AddressFollows jargon, and only inside a copy-to
            // block.
            this.FindLawFirmsByPrefix();
        }

        /// <summary>
        /// Adds a law firm from notice provisions when the sub-instrument has none yet: a short
        /// standalone notice carrying an InstrumentLawFirmA jargon arms a flag, and a later notice
        /// provision that does not qualify as such a header is searched for law-firm built terms
        /// that also contain a NegotiatorB jargon.
        /// </summary>
        public void FindAuthoringLawFirmsLastResort()
        {
            InstrumentAttributeList instAtts = new InstrumentAttributeList();
            // Gathers instrument attributes from the sub-instrument's sub-provisions into a fresh
            // list, so the check below sees the whole sub-instrument rather than one provision.
            this.CurrentSubInstrument.AddToList(instAtts, SourceElementType.SUBPROVISION, LocationType.INSTR_ATTRIBUTE, true);

            foreach (InstrumentAttribute att in instAtts)
            {
                // An existing law firm anywhere in the sub-instrument ends the search; this method
                // only fills a gap.
                if (att.Type == AttributeType.AuthoringLawFirm)
                    return;
            }

            bool previousElementIsNotice = false;
            
            // Only NOTICE provisions are inspected; others are passed over without clearing the
            // flag, so a header notice can pair with a later notice even with other provisions
            // between them.
            foreach (Provision previousProvision in this.CurrentSubInstrument.ProvisionList)
            {
                if (previousProvision.ProvisionType == ProvisionType.NOTICE)
                {
                    JargonList jargonList = previousProvision.JargonList;
                    Jargon instrumentFirmJargonA = jargonList.FindJargonType(JargonTypes.InstrumentLawFirmA);
                    
                    // Header test: an InstrumentLawFirmA jargon in a non-embedded notice under 80
                    // characters. A 40-character notice with that jargon sets the flag, while a
                    // 120-character one falls through to the branch below.
                    if (instrumentFirmJargonA != null && !previousProvision.IsEmbedded && previousProvision.Location.CharsCount < 80)
                    {
                        previousElementIsNotice = true;
                    }
                    else if(previousElementIsNotice)
                    {
                        // Each law-firm built term holding a NegotiatorB jargon becomes a LawFirm
                        // attribute of the notice; the flag is cleared on the first match, but the
                        // loop still adds later matches in the same notice.
                        foreach (BuiltTerm candidateBuiltTerm in previousProvision.BuiltTerms)
                        {
                            if (candidateBuiltTerm.Type == BuiltTermType.LawFirm &&
                                jargonList.ContainsJargonTypeWithinLocation(candidateBuiltTerm.Location, JargonTypes.NegotiatorB))
                            {
                                // Once a match is made, a new header notice is needed before
                                // another notice is searched; a notice with no match leaves the
                                // flag armed for the next one.
                                previousElementIsNotice = false;

                                InstrumentAttributeList attributes = previousProvision.InstrumentAttributes;
                                LawFirm newAttribute = new LawFirm(candidateBuiltTerm);
                                
                                // ContainsElement keeps a repeated run from listing the same firm
                                // twice.
                                if (!attributes.ContainsElement(newAttribute))
                                    attributes.Add(newAttribute );
                            }
                        }//eof foreach
                    }//eof second if 
                }//eof first if
            }//eof foreach
        }
         
        /// <summary>
        /// Links lawyers to law firms across the whole sub-instrument: lawyer and firm attributes
        /// are collected, sorted by position and walked in order. A firm without a lawyer before it
        /// absorbs the run of unclaimed lawyers that follows it, and a firm marked HasLawyerBefore
        /// takes the entry just ahead of it. Esq-ending lawyers left unlinked are then turned into
        /// firms.
        /// </summary>
        public void AssignLawyersToLawFirms()
        {
            InstrumentAttributeList instAttList = new InstrumentAttributeList();
            // Same collection as in FindAuthoringLawFirmsLastResort, then filtered to lawyers and
            // firms.
            this.CurrentSubInstrument.AddToList(instAttList, SourceElementType.SUBPROVISION, LocationType.INSTR_ATTRIBUTE, true);
            InstrumentAttributeList lawAttList = new InstrumentAttributeList();

            foreach (InstrumentAttribute instAtt in instAttList)
            {
                if (instAtt.Type == AttributeType.AuthoringLawyer ||
                    instAtt.Type == AttributeType.AuthoringLawFirm)
                    lawAttList.Add(instAtt);
            }

            // An empty list skips both the linking and the conversion of unassigned lawyers.
            if (!lawAttList.IsEmpty)
            {
                // for safety
                lawAttList.SortByLocation();
                
                // absorb strays
                int offset = 0;
                // The walk depends on MoveToNext changing offset; offset is also jumped forward
                // below past the lawyers a firm absorbed.
                while (offset >= 0 && offset < lawAttList.Count)
                {
                    // A null from MoveToNext is skipped without ending the walk.
                    InstrumentAttribute instAtt = (InstrumentAttribute)lawAttList.MoveToNext(ref offset);
                    if (instAtt != null)
                    {
                        if (instAtt.Type == AttributeType.AuthoringLawFirm)
                        {
                            LawFirm lawFirm = (LawFirm)instAtt;

                            // Example: sorted list [firm A, lawyer X, lawyer Y, firm B], A lacking
                            // HasLawyerBefore, offset pointing just past A; the scan adds X and Y
                            // to A, breaks on firm B and leaves offset on B, so X and Y are not
                            // visited again.
                            if (!instAtt.HasLawyerBefore)
                            {
                                int saveOffset = offset; // don't update while peeking
                                
                                // The scan stops at the first entry that is not an unlinked
                                // lawyer, including a lawyer already flagged HasLawFirmAfter or
                                // already in this firm's list.
                                for (; saveOffset < lawAttList.Count; saveOffset++)
                                {
                                    InstrumentAttribute nextAtt = (InstrumentAttribute)lawAttList.ElementAt(saveOffset);
                                    if (nextAtt != null &&
                                        nextAtt.Type == AttributeType.AuthoringLawyer &&
                                        !nextAtt.HasLawFirmAfter &&
                                        !lawFirm.Lawyers.ContainsElement(nextAtt))
                                    {
                                        lawFirm.Lawyers.Add(nextAtt);
                                    }
                                    else 
                                    {
                                        break;
                                    }
                                }
                                // Moves the walk to the entry that stopped the scan, so it is
                                // handled next as an item of its own.
                                offset = saveOffset;
                            }
                            else 
                            {
                                // A firm with a lawyer before it takes only the single preceding
                                // entry, and only when that entry is a lawyer not yet in its list;
                                // for the first item the index becomes -1 and nothing is added.
                                int index = lawAttList.IndexOf(instAtt);
                                index--;
                                if (index >= 0)
                                {
                                    InstrumentAttribute prevAtt = lawAttList[index];
                                    if (prevAtt != null &&
                                        prevAtt.Type == AttributeType.AuthoringLawyer &&
                                        !lawFirm.Lawyers.ContainsElement(prevAtt))
                                    {
                                        lawFirm.Lawyers.Add(prevAtt);
                                    }
                                }
                            }
                        }
                    }
                }
                // handle unassigned lawyers at end
                MakeLawFirmFromUnassignedLawyer(lawAttList);
            }
        }

        /// <summary>
        /// Decides whether the current provision is a governing-law clause. Out-of-scope provisions
        /// return false; a subtitle with a GoverningLawHeader jargon returns true and flags a
        /// preferred clause; otherwise the provision just before it counts when it is a header
        /// subtitle carrying that jargon.
        /// </summary>
        public bool IsGoverningLawClause()
        {
            
            // ARTICLES sub-instruments pass even when embedded or outside the governing-law
            // instrument types; other provisions need to be non-embedded and in such an
            // instrument.
            if ((this.Provision.IsEmbedded || !this.Provision.IsInInstrumentOfAnyType(Instrument.GoverningLawInstrumentType))
                    && (this.Provision.SubInstrumentType != SubInstrumentType.ARTICLES))
                {
                return false;
                }
                
            // The subtitle is checked first; with no subtitle the method goes straight to the
            // previous-provision check.
            if (this.Provision.SubTitle != null)
            {
                // if its in a definition, we've got the wrong subtitle
                if (this.Provision.IsInDefinitionSection &&
                    (this.Provision.Definitions.ContainsWithinLocation(this.Provision.SubTitle.Location)))
                {
                    return false; //st is within definition;  
                }

                // Only this branch calls CheckForPreferredGoverningLaw; a match through the
                // previous header returns true without setting the preferred flags.
                if (this.JargonList.ContainsJargonTypeWithinLocation(this.Provision
                                                                         .SubTitle
                                                                         .Location, JargonTypes.GoverningLawHeader))
                {
                    // ST contains a gov law header
                    this.CheckForPreferredGoverningLaw();
                    
                    return true;
                }
            }
            
            // look to previous for a header (sometimes the jargon will be on its own page)
            if (this.Provision.CurrentProvisionList != null)
            {
                // IndexOf gives -1 when absent and 0 for the first provision; both skip the
                // look-back.
                int index = this.Provision.CurrentProvisionList.IndexOf(this.Provision);
                if (index > 0)
                {
                    // Only the immediately preceding provision is examined, not earlier ones.
                    Provision prov = this.Provision.CurrentProvisionList[(index - 1)];
                    if (prov.IsHeaderSubTitle &&
                        prov.JargonList.ContainsJargonTypeWithinLocation(prov.Location, JargonTypes.GoverningLawHeader))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Order matters: FindGoverningLawInSentence returns early once a GoverningLaw attribute
        /// exists (outside ARTICLES), so results from FindGoverningLaw take precedence over the
        /// sentence search.
        /// </summary>
        public void FindInstrumentAttributes()
        {
            this.FindContractDates();
            this.FindGoverningLaw();
            this.FindGoverningLawInSentence();
        }

        /// <summary>
        /// Fills the instrument's TitleDate from the first provision after the title that yields
        /// any date, unless dates were already found for the instrument.
        /// </summary>
        public void FindDocumentDateInTitle()
        {
            // A non-empty InstrumentDates, for example filled by FindContractDates, means no title
            // date is searched for.
            if (!this.CurrentInstrument.InstrumentDates.IsEmpty)
            {
                return;
            }

            MainElement instTitle = this.CurrentInstrument.Title;
            Provision titleProvision = null;
            
            if (instTitle != null)
            {
                titleProvision = instTitle.Provision;

                // The walk starts at the provision after the title, so the title provision's own
                // dates are not checked here, and it runs until a date is found or Next is null.
                while (titleProvision != null)
                {
                    titleProvision = (Provision) titleProvision.Next;

                    if (titleProvision == null)
                        break;

                    // Dates are found on demand for each visited provision, so the work grows with
                    // the distance between the title and the first dated provision.
                    DatesFinder datesFinder = new DatesFinder(titleProvision);

                    datesFinder.FindDates();

                    // Only the head of the date list is kept as TitleDate.
                    if (!titleProvision.Dates.IsEmpty)
                    {
                        this.CurrentInstrument.TitleDate = (VALTEBEX.VELROVEX.Analyzer.Document.Date) titleProvision.Dates.Head;
                        
                        // The provision's dates are then emptied, so they no longer count as that
                        // provision's dates.
                        titleProvision.Dates.Clear();
                        
                        return;
                    }
                }                
            }
        }

        /// <summary>
        /// Builds the party list for the first instrument that yields parties. Instruments are
        /// walked in order until one of a stopping type; in each sub-instrument a PartyCaption or
        /// PartyOf provision followed by a PartyInstruction provision fixes a start position, and
        /// provisions from there on are searched. Contract-express documents first try a dedicated
        /// route. Setting escape ends the walk and blocks later calls.
        /// </summary>
        public void FindPartyList()
        {
            // After a successful run escape stays true, so calling again does nothing.
            if (!escape)
            {
                bool isPartiesAdded = false;
                bool isCEProvisionFound = false;
                
                // Instruments are reached through the document's first child and the Next chain,
                // each cast to Instrument.
                for (Instrument instrument = (Instrument)document.GetChild(0); 
                     instrument != null; 
                     instrument = (Instrument)instrument.Next)
                {
                    // break, not continue: the first litigation, term-sheet, tax or prospectus
                    // instrument ends the search for that instrument and every later one.
                    if (instrument.InstrumentType == InstrumentType.LITIGATION ||
                        instrument.InstrumentType == InstrumentType.TERM_SHEET ||
                        instrument.InstrumentType == InstrumentType.TAX ||
                        instrument.InstrumentType == InstrumentType.PROSPECTUS)
                        break;

                    // If this is a cover page, dont add the whole list of PartyNames. The lone
                    // one-page instrument is never a cover page (as in CleanCoverPageInstruments).
                    bool isCoverPage = instrument.IsCoverPage() && !(instrument.Next == null && document.GetChild(0) == instrument && instrument.GetTotalPageCount() == 1);
                    // Set when either party-introducing provision is a table caption; it selects
                    // the consecutive table-row scan used for ARTICLES sub-instruments below.
                    bool isTableHasCaptions = false;
                    // Sequence position of the PartyInstruction provision; the searches below
                    // start from it, and it carries over between sub-instruments of one
                    // instrument.
                    int seq = 0;

                    for (SubInstrument subInst = (SubInstrument)instrument.GetChild(0); subInst != null; subInst = (SubInstrument)subInst.Next)
                    {
                        bool isPartyConditionPassed = false;
                        ProvisionList subInstProvisionList = subInst.ProvisionList;
                        
                        // Contract-express route: a short PartyInstruction provision (at most two
                        // words, one capitalized term, outside a CE PLC note) marks where the
                        // party provisions begin.
                        if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
                        {
                            // Every provision of the sub-instrument carrying a PartyInstruction
                            // jargon, in list order.
                            var partyProv = subInstProvisionList.Select(x => x)
                                                                .Where(x => x.JargonList.ContainsJargonType(JargonTypes.PartyInstruction));
                            
                            if (partyProv.Any() && partyProv.Count() > 0 && !isCEProvisionFound)
                            {
                                foreach (Provision provsion in partyProv)
                                {
                                    // Example: a two-word heading with a single capitalized term
                                    // qualifies; a three-word one, or one with two capitalized
                                    // terms, is passed over.
                                    if (provsion.GetWordCount() <= 2 &&
                                        provsion.CapitalizedTerms.Count == 1 &&
                                        !provsion.IsInCEPLCNote)
                                    {
                                        // Candidates are the numbered provisions at or after the
                                        // heading, plus every include-template provision anywhere
                                        // in the sub-instrument.
                                        var nextProvsions = subInstProvisionList.Select(x => x)
                                                                                .Where(x => x.IsNumbered && x.SequencePos >= provsion.SequencePos).ToList();
                                        
                                        nextProvsions.AddRange(subInstProvisionList.FindAll(x => x.isIncludeTemplateProvision));

                                        if (nextProvsions.Any() && nextProvsions.Count() > 0)
                                        {
                                            foreach (Provision provision in nextProvsions)
                                                FindAliasedTermForContractExpress(provision, instrument);
                                            
                                            // Provisions were handed to
                                            // FindAliasedTermForContractExpress, so escape is set
                                            // to end the instrument walk; the heading loop ends
                                            // here, but the checks below still run for this
                                            // sub-instrument.
                                            escape = true;
                                            break;
                                        }

                                        // Reached only when the heading had no numbered or
                                        // include-template provisions to take; the flag lets a
                                        // later sub-instrument supply them through the check
                                        // below, and since it is declared outside the instrument
                                        // loop it also carries into later instruments.
                                        isCEProvisionFound = true;
                                    }
                                }
                            }
                                    
                            // Include-template provisions get their BIUD elements added as parties
                            // whether or not a heading was found.
                            if (subInstProvisionList.Any(x => x.isIncludeTemplateProvision))
                            {
                                var includeTemplateProvisions = subInstProvisionList.FindAll(x => x.isIncludeTemplateProvision);
                                
                                foreach (Provision provision in includeTemplateProvisions)
                                    AdditionalChecksForIncludeTemplate(provision, instrument);
                            }
                            
                            // With a heading found earlier but nothing after it, a sub-instrument
                            // that starts with a numbered provision outside a CE PLC note, or with
                            // an include template, supplies its leading run of such provisions;
                            // indexing [0] needs a non-empty provision list.
                            if (isCEProvisionFound)
                            {
                                Provision firstProvision = subInstProvisionList[0];
                                if ((firstProvision.IsNumbered && !firstProvision.IsInCEPLCNote) || firstProvision.isIncludeTemplateProvision)
                                {
                                    foreach (Provision addProvision in subInstProvisionList)
                                    {
                                        // The run stops at the first provision that is neither
                                        // numbered nor an include template.
                                        if (!addProvision.IsNumbered && !addProvision.isIncludeTemplateProvision)
                                            break;
                                        
                                        FindAliasedTermForContractExpress(addProvision, instrument);
                                    }   
                                    escape = true;
                                    break;                                    
                                }
                                
                            }
                        }
                        
                        //subinstrument is articles or instrument is coverpage;
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count == 0 &&
                            !isPartyConditionPassed && !isCoverPage)
                        {
                            Provision firstProvision = null;
                            Provision sencondProvision = null;

                            // Generic route, reached while the instrument has no parties and is
                            // not a cover page: the first PartyCaption provision is preferred.
                            firstProvision = subInstProvisionList.Select(x => x)
                                                                 .Where(x => x.JargonList.ContainsJargonType(JargonTypes.PartyCaption))
                                                                 .FirstOrDefault();
                            
                            // Without a caption, the first PartyOf provision stands in.
                            if (firstProvision == null)
                            {
                                firstProvision = subInstProvisionList.Select(x => x)
                                                                     .Where(x => x.JargonList.ContainsJargonType(JargonTypes.PartyOf))
                                                                     .FirstOrDefault(); 
                            }
                            
                            if (firstProvision != null)
                            {
                                // The PartyInstruction provision must be at or after the first one
                                // and may be that same provision.
                                sencondProvision = subInstProvisionList.Select(x => x)
                                                                       .Where(x => x.JargonList.ContainsJargonType(JargonTypes.PartyInstruction) &&
                                                                              x.SequencePos >= firstProvision.SequencePos)
                                                                       .FirstOrDefault();
                            }
                            
                            // Both are needed; e.g. a PartyOf provision at position 4 and a
                            // PartyInstruction provision at 6 pass, with seq set to 6.
                            if (firstProvision != null && sencondProvision != null)
                            {
                                isPartyConditionPassed = true;
                                seq = sencondProvision.SequencePos;

                                // A caption on either one is enough to switch on the table-row
                                // scan.
                                if (firstProvision.IsTableCaption || sencondProvision.IsTableCaption)
                                    isTableHasCaptions = true;
                            }
                        }
                        
                        // Outside ARTICLES the provisions from seq onward, signature blocks
                        // excluded, are searched one by one.
                        if (subInst.SubInstrumentType != SubInstrumentType.ARTICLES && isPartyConditionPassed)
                        {

                            // Each provision at or after seq is handed on in turn, so the
                            // sub-instrument is searched to its end unless the stop below fires.
                            foreach (Provision provision in subInstProvisionList.Select(x => x)
                                                                                .Where(x => x.SequencePos >= seq &&
                                                                                       x.ProvisionType != ProvisionType.SIGNATURE))
                            {
                                FindKeyPartyInProvision(provision, instrument);
                                
                                // Stop rule: when the PartyInstruction provision itself is
                                // unnumbered and a party exists after searching it, later
                                // provisions are not searched; a numbered one lets the scan go on.
                                if (!provision.IsNumbered && seq == provision.SequencePos)
                                {
                                    if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0) 
                                        break;
                                }
                            }
                            
                            //If still KeyParty List is empty, Check in table rows and also cells. Only one Row will have party names. Remaining rows will be go terms and definition..
                            foreach (Provision provision in subInstProvisionList.FindAll(para => para.ProvisionType == ProvisionType.TABLE && 
                                                                                         para.BuiltTerms.Any(bt => ((BuiltTerm)bt).Type == BuiltTermType.Company)))
                            {
                                // Table provisions holding a Company built term are searched as
                                // well, including those before seq.
                                FindKeyPartyInProvision(provision, instrument);
                                
                                // When the newest party has no alias, the first cell of its table
                                // row is read for initial-caps DefinitionTerm jargon to use as
                                // aliases; the lookup expects that cell to exist.
                                if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0 &&
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Count == 0)
                                {
                                    int tableNo = provision.TableNumber;
                                    int rowNo = provision.RowNumber;
                                    // Table and row numbers come from the provision just searched;
                                    // cell 1 is the row's first column.
                                    Provision provsAlias = subInstProvisionList.Find(x => x.TableNumber == tableNo && x.RowNumber == rowNo && x.CellNumber == 1);
                                    
                                    if (provsAlias.JargonList.ContainsJargonType(JargonTypes.DefinitionTerm))
                                    {
                                        foreach (Jargon jargonDef in provsAlias.JargonList.Select(x => (Jargon)x).Where(x => x.HasType(JargonTypes.DefinitionTerm)))
                                        {
                                            // Definitions in other capitalization styles are not
                                            // taken as aliases.
                                            if (jargonDef.GetCaps() == ElementCapsType.InitialCaps)
                                            {
                                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargonDef);
                                                
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (isPartyConditionPassed && isTableHasCaptions)
                        {
                            // Only consecutive table provisions from seq are taken: with seq 10
                            // and table provisions at 11, 12 and 14, the ones at 11 and 12 are
                            // searched and the gap before 14 ends the loop.
                            foreach (Provision tableProvision in subInstProvisionList.Select(x => x)
                                                                                .Where(x => x.SequencePos >= seq &&
                                                                                       x.IsTableProvision &&
                                                                                       x.ProvisionType != ProvisionType.SIGNATURE))
                            {
                                if ((tableProvision.SequencePos - seq) != 1)
                                    break;
                                
                                FindKeyPartyInProvision(tableProvision, instrument);
                                seq = tableProvision.SequencePos;
                            }
                        }
                        
                        // The first sub-instrument that leaves any party listed ends both loops
                        // and blocks later calls.
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count >= 1)
                        {
                            escape = true; 
                            isPartiesAdded = true;
                            break;
                        }
                        
                    }
                    // Also reached when the contract-express route set escape with no party
                    // listed.
                    if (escape)
                        break;
                }   
                        
                //If still KeyParty List is empty, Crawl only Table provision list from 1st Page till 2nd Page. So party list might inlcude signature also.
                if (!isPartiesAdded && !Configuration.Configuration.Instance.IsAEContractExpressDocument)
                {
                    // Last resort for documents that are not contract-express: table provisions on
                    // the first two pages.
                    FindPartyListInTableProvisionIfNotFound();
                }
            }
        }

        /// <summary>
        /// Fallback party search over table provisions on pages 1 and 2 of each instrument, ending
        /// at the first instrument that ends with parties or at a stopping instrument type. A
        /// built-term party left without an alias gets a jargon-located entry produced by the next
        /// table provision folded in as its alias.
        /// </summary>
        private void FindPartyListInTableProvisionIfNotFound()
        {
            for (Instrument instrument = (Instrument)document.GetChild(0); 
                 instrument != null; 
                 instrument = (Instrument)instrument.Next)
            {
                // Same stopping types as FindPartyList; the first of them ends the fallback.
                if (instrument.InstrumentType == InstrumentType.LITIGATION ||
                    instrument.InstrumentType == InstrumentType.TERM_SHEET ||
                    instrument.InstrumentType == InstrumentType.TAX ||
                    instrument.InstrumentType == InstrumentType.PROSPECTUS)
                    break;                
                
                for (SubInstrument subInst = (SubInstrument)instrument.GetChild(0);
                     subInst != null;
                     subInst = (SubInstrument)subInst.Next)
                {   //Only search in 1st and 2nd page...
                    IEnumerable<Provision> provList = subInst.ProvisionList.Select(x => x)
                                                                           .Where(x => x.IsTableProvision && 
                                                                                  x.PageFromDocStart <= 2);
                    // Reset for each sub-instrument, so an alias pairing never crosses
                    // sub-instrument boundaries.
                    bool containsAlias = false;
                    
                    foreach (Provision provision in provList)
                    {
                        FindKeyPartyInProvision(provision, instrument);
                        
                        //to find alias beyond one table, containsAlias variable is declared.
                        if (containsAlias && instrument.PartyInstrumentAttributesInCurrentInstr.Last().Location.Type == LocationType.JARGON)
                        {
                            // Example: one row yields built-term party "Alpha Ltd" with no alias,
                            // arming containsAlias; the next row yields a jargon-located entry
                            // "Buyer", which is taken off the list and becomes Alpha Ltd's alias.
                            MainElement lastElement = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                            instrument.PartyInstrumentAttributesInCurrentInstr.RemoveLast();
                            ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(lastElement);
                            containsAlias = false;
                        }
                        
                        // Armed only when the newest entry is a built-term party without aliases.
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0 && instrument.PartyInstrumentAttributesInCurrentInstr.Last().Location.Type != LocationType.JARGON)
                        {
                            if (((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Count == 0 && 
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).Location.Type == LocationType.BUILT_TERM)
                            {
                                containsAlias = true;
                            }
                        }
                    }
                }
                // Instruments are searched one at a time; the first with any party ends the
                // fallback.
                if (instrument.PartyInstrumentAttributesInCurrentInstr.Count >= 1)
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Lists cover-page parties from provisions starting before page 5, beginning at the first
        /// one with a PartyInstruction jargon. A lone provision has its party built terms listed
        /// and initial-caps definitions after a party name attached as aliases. With several
        /// provisions each is tried as built terms, an anonymous name, a single capitalized term or
        /// a company, and its definition jargon then becomes aliases or alias-only parties. A
        /// provision that produced a party without an alias can have the next provision consumed as
        /// its alias source.
        /// </summary>
        public void FindCoverPageParties(ProvisionList provisions, Instrument instrument)
        {
            // x.Provision is the provision's own Provision property; provisions whose StartPage is
            // below 5 are kept.
            List<Provision> sortedProvisions = provisions.FindAll(x => x.Provision.StartPage < 5).ToList();
            int offset = 0;
            
            Provision firstProvision = sortedProvisions.Select(x => x)
                                                       .Where(x => x.JargonList.ContainsJargonType(JargonTypes.PartyInstruction))
                                                       .FirstOrDefault();
            // Without a PartyInstruction provision the search starts at index 0.
            if (firstProvision != null)
                offset = sortedProvisions.IndexOf(firstProvision);
            
            while (offset < sortedProvisions.Count)
            {
                // The local named document is a Provision; it hides the document field inside this
                // loop.
                Provision document = sortedProvisions[offset];

                // Single-provision case: everything comes from that one provision, in one pass.
                if (sortedProvisions.Count() == 1)
                {
                    // Lazy query over the provision's DefinitionTerm jargon, evaluated again for
                    // each party in the loop below.
                    IEnumerable<Jargon> provJargonCollection = document.Provision
                                                                        .JargonList
                                                                        .Select(x => (Jargon)x)
                                                                        .Where(x => x.HasType(JargonTypes.DefinitionTerm));
                    bool isAliasNameAdded = false;
                    this.FindCoverPagePartyList(document.Provision, instrument, out isAliasNameAdded);
                    // ToList takes a snapshot because the loop removes and re-adds parties in the
                    // live list.
                    foreach (MainElement keyParty in instrument.PartyInstrumentAttributesInCurrentInstr.ToList())
                    {
                        
                        foreach (Jargon jargon in provJargonCollection)
                        {
                            // Only initial-caps definitions with a PartyName jargon within five
                            // words before them take part.
                            if (jargon.GetCaps() == ElementCapsType.InitialCaps &&
                                this.IsPrecedingAliasPresentIfPartyAdded(document.Provision, instrument, jargon))
                            {
                                // Party before the definition: the definition becomes its alias,
                                // the party moves to the end of the list, chained aliases are
                                // searched, and the loop moves on to the next party.
                                if (keyParty.Location.Start < jargon.Location.Start)
                                {
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Remove(keyParty);
                                    MainElement partyElement = (MainElement)keyParty; 
                                    partyElement.AliasedNames.Add(jargon);
                                    jargon.IsAliased = true;
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(partyElement);
                                    
                                    FindAliasStringInProvision(document.Provision, instrument, jargon);
                                    break;
                                }
                                else if(!jargon.IsAliased)
                                {
                                    // A definition at or before this party's start and not yet
                                    // used becomes an alias-only party flagged IsPartyError,
                                    // listing itself as its alias.
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;                                    
                                    jargon.IsAliased = true;
                                }
                            }                        
                        }
                    }//eof foreach
                    // With one provision this ends the while loop.
                    offset++;
                }
                else
                {
                    // Multi-provision case: each provision is tried against a fixed order of
                    // sources until one adds a party.
                    bool isAdded = false;
                    bool isAliasNameAdded = false;
                    // isAdded is also set when a built term matches an already listed party, so
                    // the fallbacks below are skipped then too.
                    this.FindCoverPagePartyList(document.Provision, instrument, out isAdded);
                    
                    // Anonymous names are tried only when no built term applied.
                    if (!isAdded)
                        FindAnonymousName(document.Provision, instrument, out isAdded);
                    
                    if (!isAdded)
                    {
                        // Single-capitalized-term fallback, skipped when a SlashBUI jargon is
                        // present.
                        if (document.CapitalizedTerms.Count == 1 &&
                            !document.JargonList.ContainsJargonType(JargonTypes.SlashBUI))
                        {
                            // Terms of seven or more words are not taken.
                            if (document.CapitalizedTerms[0].GetWordCount() < 7)
                            {
                                JargonList wordCodeMatchedJargonList = new JargonList();
                                document.JargonList.FindAllJargonsWithinLocation(document.CapitalizedTerms[0].Location, JargonType.BuiltTermJargon, ref wordCodeMatchedJargonList);
                                // Only the first MixedCaps jargon in the provision is considered.
                                Jargon mixedCaseJargon = document.JargonList.FindJargonType(JargonTypes.MixedCaps);
                                MainElement capTerm = document.CapitalizedTerms[0];
                                // A term inside a parenthetical is refused only while the newest
                                // party is a special built-type party, the same rule
                                // FindCoverPagePartyList applies.
                                if (!document.ParentheticalTerms.Any(term => capTerm.Location.IsWithin(term.Location)) ||
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Count == 0 ||
                                    !((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsSpecialBuiltTypeParty)
                                {
                                    // A built-term jargon inside the term admits it directly;
                                    // isAdded stays false here, so the company check below may
                                    // still run on this provision.
                                    if (wordCodeMatchedJargonList.Count > 0)
                                    {
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                                        capTerm.IsSpecialBuiltTypeParty = true;
                                    }
                                    else if (mixedCaseJargon != null &&
                                             document.Location.Start.OffsetWord < mixedCaseJargon.Location.Start.OffsetWord &&
                                             mixedCaseJargon.Location.End.OffsetWord - capTerm.Location.End.OffsetWord <= 2)
                                    {
                                        // Example: a capitalized term ending at word 3 and a
                                        // MixedCaps jargon ending at word 5 (difference 2) that
                                        // starts after the provision's first word: the term is
                                        // widened to cover the jargon and listed.
                                        capTerm.Location.Expand(mixedCaseJargon.Location);
                                        capTerm.IsSpecialBuiltTypeParty = true;
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                                        isAdded = true;
                                    }
                                }
                            }
                        }
                        // Company fallback: with a PartyOf jargon the first capitalized term
                        // containing Company jargon is trimmed; without one, a lone capitalized
                        // term is taken whole.
                        if (document.JargonList.ContainsJargonType(JargonTypes.Company) && !isAdded)
                        {
                            Jargon otherTerm = document.JargonList.FindJargonType(JargonTypes.PartyOf);
                            if (otherTerm != null)
                            {
                                MainElement term = document.CapitalizedTerms.Select(x => (MainElement)x).FirstOrDefault(x => x.ContainsJargon(JargonTypes.Company));
                                if (term != null)
                                {
                                    // Example: term starting at word 2 and PartyOf ending at word
                                    // 5 give length 3, which is cut from the term's left through
                                    // ReduceWordsOfLocationLeft.
                                    int length = otherTerm.Location.End.OffsetWord - term.Location.Start.OffsetWord;
                                    document.ReduceWordsOfLocationLeft(term.Location, length);
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(term);
                                    term.IsSpecialBuiltTypeParty = true;
                                }
                            }
                            else if(document.CapitalizedTerms.Count == 1)
                            {
                                // The lone capitalized term is listed unchanged and marked special
                                // built type.
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(document.CapitalizedTerms[0]);
                                document.CapitalizedTerms[0].IsSpecialBuiltTypeParty = true;
                            }
                        }
                    }
                    // Alias pass over the provision's DefinitionTerm jargon, run whether or not a
                    // party was added.
                    IEnumerable<Jargon> provJargonCollection = document.Provision
                                                                       .JargonList
                                                                       .Select(x => (Jargon)x)
                                                                       .Where(x => x.HasType(JargonTypes.DefinitionTerm));
                    foreach (Jargon jargon in provJargonCollection)
                    {
                        // With a party name within five words before it and not yet used, a
                        // definition is matched against existing aliases by case-insensitive
                        // containment.
                        if (this.IsPrecedingAliasPresentIfPartyAdded(document.Provision, instrument, jargon)
                                && !jargon.IsAliased)
                        {
                            IEnumerable<MainElement> existingElementList = instrument.PartyInstrumentAttributesInCurrentInstr
                                                                                       .Select(x => (MainElement)x)
                                                                                       .Where(x => x.AliasedNames.Any(y => y.GetElementText().ToLower().Contains(jargon.GetElementText().ToLower())));
                            // No alias holds it yet: it either becomes an alias-only party or is
                            // spread over parties without aliases.
                            if (existingElementList == null || !existingElementList.Any())
                            {
                                IEnumerable<MainElement> unaliasedElementList = instrument.PartyInstrumentAttributesInCurrentInstr
                                                                                          .Select(x => (MainElement)x)
                                                                                          .Where(x => !x.AliasedNames.Any());
                                // If nothing was added from this provision and every party already
                                // has aliases, the definition becomes an alias-only party and
                                // chained aliases are searched from it.
                                if (!isAdded && unaliasedElementList.Count() == 0)
                                {
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                    jargon.IsAliased = true;
                                    isAliasNameAdded = true;
                                    FindAliasStringInProvision(document, instrument, jargon);   
                                }
                                else
                                {
                                    // All definitions of the provision are marked used here, not
                                    // only the current one, so later iterations pass them over,
                                    // and each goes to every party still lacking aliases.
                                    foreach (Jargon aliasJargon in provJargonCollection)
                                        aliasJargon.IsAliased = true;

                                    foreach (MainElement unaliasedElement in unaliasedElementList)
                                        unaliasedElement.AliasedNames.AddRange(provJargonCollection);

                                    isAliasNameAdded = true;
                                }
                            }
                        }
                        else if((jargon.GetCaps() == ElementCapsType.InitialCaps ||  jargon.GetCaps() == ElementCapsType.None))
                        {
                            // Definitions without a party name close before them qualify when
                            // unused, starting before word 3, and either the provision has a
                            // DefinitionAliasA jargon or the definition ends the provision.
                            if (!jargon.IsAliased && jargon.Location.Start.OffsetWord < 3)
                            {
                                if (document.Provision.JargonList.ContainsJargonType(JargonTypes.DefinitionAliasA) || jargon.Location.End.OffsetWord == document.Provision.Location.End.OffsetWord)
                                {
                                    if (jargon.IsPotentialPlural())
                                    {
                                        // Example: "Sellers" gives "seller" by lowercasing and
                                        // dropping the last character; any party alias whose
                                        // lowercased text equals "seller" is swapped for the
                                        // plural jargon.
                                        string singularTerm = jargon.GetElementText().ToLower().Remove(jargon.GetElementText().Length - 1);
                                        
                                        ElementList modifiedPartyNames = instrument.PartyInstrumentAttributesInCurrentInstr;
                                        bool isReplaced = false;
                                        
                                        foreach (MainElement partyElement in modifiedPartyNames)
                                        {
                                            Element aliasedElement = partyElement.AliasedNames.Select(x => x).Where(x => x.GetElementText().ToLower().Equals(singularTerm)).FirstOrDefault();
                                            
                                            if (aliasedElement != null)
                                            {
                                                isReplaced = true;
                                                partyElement.AliasedNames.Remove(aliasedElement);
                                                partyElement.AliasedNames.Add(jargon);
                                            }
                                        }
                                        
                                        // With no singular alias to replace, the plural becomes an
                                        // alias-only party.
                                        if (!isReplaced)
                                        {
                                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                            ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                            ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                            jargon.IsAliased = true;
                                        }
                                    }
                                    else
                                    {
                                        // Non-plural qualifying definitions become alias-only
                                        // parties flagged IsPartyError.
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                        jargon.IsAliased = true;
                                    }
                                }
                            }
                        }//eof if
                    }//eof foreach
                    
                    // Moves past the current provision before the optional look-ahead below.
                    offset++;
                    
                    if (isAdded)
                    {
                        MainElement addedTerm = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                        
                        // When the new party lies inside a capitalized term of the provision,
                        // FindPartyListFromCT may widen or replace it from that term.
                        if (document.CapitalizedTerms.Any(x => ((MainElement)x).Contains(addedTerm)))
                        {
                            FindPartyListFromCT(document, instrument);
                        }
                    }
                    
                    // A party added without any alias lets the next provision serve as its alias
                    // source or as a further party list; that provision is then skipped by the
                    // main loop.
                    if (!isAliasNameAdded && isAdded)
                    {
                        if (offset < sortedProvisions.Count())
                        {
                            document = sortedProvisions[offset];

                            if (document != null)
                            {
                                IEnumerable<Jargon> provJargonCollectionNext = document.Provision
                                                          .JargonList
                                                          .Select(x => (Jargon)x)
                                                          .Where(x => x.HasType(JargonTypes.DefinitionTerm));
                            
                                // First PartyName jargon in the next provision; whether it exists
                                // decides between reading the provision as aliases or as more
                                // parties.
                                Jargon jargonDef = document.Provision
                                                           .JargonList
                                                           .Select(x => (Jargon)x)
                                                           .Where(x => x.HasType(JargonTypes.PartyName))
                                                           .FirstOrDefault();

                                // Parties still without any alias; they receive the next
                                // provision's definitions below.
                                IEnumerable<MainElement> existingElementList = instrument.PartyInstrumentAttributesInCurrentInstr.Select(x => (MainElement)x)
                                                                                        .Where(x => x.AliasedNames.Count() == 0);
                                        
                                // No party name in the next provision: it is searched for
                                // built-term or anonymous parties instead.
                                if (jargonDef == null)
                                {
                                    this.FindCoverPagePartyList(document.Provision, instrument, out isAdded);
                                    
                                    if (!isAdded)
                                        FindAnonymousName(document.Provision, instrument, out isAdded);
                                }
                                else
                                {
                                    // All definitions there are marked used and appended to every
                                    // alias-less party.
                                    foreach (Jargon jargon in provJargonCollectionNext)
                                        jargon.IsAliased = true;
                                    
                                    foreach (MainElement existingElement in existingElementList)
                                        existingElement.AliasedNames.AddRange(provJargonCollectionNext);
                                }
                            }
                        }
                        // Second increment steps over the provision just used, whatever came of
                        // it.
                        offset++;
                    }
                }
            }
        }

        /// <summary>
        /// Merges cover-page parties into the party list of the first instrument that is not a
        /// cover-page remnant and has parties. Each listed party is matched to a cover-page entry
        /// by case-insensitive text, retrying with punctuation removed; a match replaces the listed
        /// party with the cover-page entry or moves aliases across, and matched entries leave
        /// coverPageParties. What is left in coverPageParties is appended at the end, and isAdded
        /// reports whether a match changed the list.
        /// </summary>
        public void LinkCoverPageParties(ElementList coverPageParties, out bool isAdded)
        {
            IList<Element> keyPartyList = new List<Element>();
            ElementList partyList = null;
            ElementList exclusivePartyList = new ElementList();
            
            isAdded = false;
            
            // Only the first instrument with parties is used.
            for (Instrument inst = (Instrument)document.GetChild(0); inst != null; inst = (Instrument)inst.Next)
            {
                if (!(inst != null && inst.IsCoverPageRemnant()))
                {
                    if (inst.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                    {
                        partyList = inst.PartyInstrumentAttributesInCurrentInstr;
                        // keyPartyList is a copy, so the live partyList can be edited while the
                        // key parties are iterated.
                        keyPartyList = partyList.ToList();
                        break;
                    }
                }
            }
            
            if (keyPartyList != null)
            {
                foreach (MainElement keyParty in keyPartyList)
                {
                    // The live entry with the same text, which receives alias swaps in the
                    // no-match branch.
                    MainElement modifiedKeyParty = (MainElement)partyList.Select(x => x).
                                                                          Where(x => x.GetElementText().ToLower().Equals(keyParty.GetElementText().ToLower())).
                                                                          FirstOrDefault();
                    string processedKPElement = keyParty.GetElementText();
                    
                    // Deferred query over coverPageParties; it is run again at each use, so it
                    // reflects removals made further down.
                    IEnumerable<Element> removedPuncCPEl = coverPageParties.Select(x => x).
                                                                            Where(x => x.GetElementText().ToLower().Equals(processedKPElement.ToLower()));
                
                    if (!removedPuncCPEl.Any())
                    {
                        // Example: "Alpha Ltd." becomes "Alpha Ltd" and then matches a cover-page
                        // entry reading "alpha ltd" case-insensitively.
                        processedKPElement = new string(processedKPElement.Where(c => !char.IsPunctuation(c)).ToArray());

                        removedPuncCPEl =  coverPageParties.Select(x => x).
                                                            Where(x => x.GetElementText().ToLower().Equals(processedKPElement.ToLower()));
                    }
                    
                    // Still unmatched: aliases equal to some cover-page entry's text are swapped
                    // for that entry inside the live party.
                    if (!removedPuncCPEl.Any())
                    {
                        foreach (MainElement alias in keyParty.AliasedNames.ToList())
                        {
                            Element matchingCPElement = coverPageParties.Select(x => x).
                                                                         Where(x => x.GetElementText().ToLower().Equals(alias.GetElementText().ToLower())).
                                                                         FirstOrDefault();
                            
                            if (matchingCPElement != null && modifiedKeyParty != null)
                            {
                                modifiedKeyParty.AliasedNames.Remove(alias);
                                modifiedKeyParty.AliasedNames.Add(matchingCPElement);
                            }
                        }
                    }
                    else
                    {
                        // First cover-page entry matching the possibly punctuation-stripped text;
                        // First finds one because the query was just seen non-empty.
                        MainElement partyToUpdate = (MainElement)coverPageParties.Select(x => x).
                                                                                  Where(x => x.GetElementText().ToLower().Equals(processedKPElement.ToLower())).
                                                                                  First();

                        // Per alias: an alias also held by a matched cover-page entry is copied to
                        // the entry; otherwise the cover-page entry is either dropped (same text
                        // as the listed party and no aliases of its own) or takes the listed
                        // party's place.
                        foreach (MainElement alias in keyParty.AliasedNames)
                        {
                            if (removedPuncCPEl.Select(x => (MainElement)x).Where(x => x.AliasedNames.Any(y => y.GetElementText().ToLower().Equals(alias.GetElementText().ToLower()))).Count() > 0)
                            {
                                partyToUpdate.AliasedNames.Add(alias);
                            }
                            else if (removedPuncCPEl.Any(x => x.GetElementText().ToLower().Equals(keyParty.GetElementText().ToLower()) && 
                                                          ( ((MainElement)x).AliasedNames.Count() == 0)))
                            {
                                isAdded = true;
                                coverPageParties.Remove(partyToUpdate);
                            }
                            else
                            {
                                isAdded = true;
                                // The swap in the live list happens once; later aliases of the
                                // same party find the entry already there.
                                if (!partyList.Contains(partyToUpdate))
                                {
                                    partyList.Remove(keyParty);
                                    partyList.Add(partyToUpdate);
                                }
                                coverPageParties.Remove(partyToUpdate);
                            }
                        }
                        
                        // Reached when no alias decision was made, e.g. the listed party has no
                        // aliases: short names are copied over and the cover-page entry replaces
                        // the listed party.
                        if (!isAdded)
                        {
                            isAdded = true;
                            foreach (MainElement aliasShortName in keyParty.AliasedShortNames)
                                partyToUpdate.AliasedShortNames.Add(aliasShortName);
                            
                            partyList.Remove(keyParty);
                            partyList.Add(partyToUpdate);
                            coverPageParties.Remove(partyToUpdate);
                        }
                    }
                
                    // Evaluated again after the removals above; when nothing matches now,
                    // cover-page entries whose punctuation-free text equals the processed key text
                    // are collected and removed.
                    if (!removedPuncCPEl.Any())
                    {
                        foreach (Element element in coverPageParties)
                        {
                            string neatDataElements = new string(element.GetElementText().Where(z => !char.IsPunctuation(z)).ToArray());
                            
                            // This comparison is case-sensitive, unlike the lowercased matches
                            // above.
                            if (neatDataElements.Equals(processedKPElement))
                            {
                                if (!exclusivePartyList.Contains(element))
                                    exclusivePartyList.Add(element);
                            }
                        }
                        // exclusivePartyList accumulates over all key parties, so each removal
                        // call also covers earlier entries.
                        coverPageParties.Remove(exclusivePartyList);
                    }
                }
                // Remaining cover-page entries are appended; partyList stays null when no
                // instrument had parties, and then nothing is added.
                if (coverPageParties != null && partyList != null)
                    partyList.AddRange(coverPageParties);
            }
        }

        # region PartyList
        #region FindInProvision
        /// <summary>
        /// Lists party built terms of one provision, then attaches aliases. Category-A and
        /// short-company terms are skipped, as are terms already covered by a party in this
        /// provision, far-off terms in numbered provisions, some human names, and terms holding two
        /// or more alias words. Each added term triggers an alias search; a final search runs when
        /// the last term was not added or found no alias, and FindPartyListFromCT then works on the
        /// provision's capitalized terms.
        /// </summary>
        private void FindKeyPartyInProvision(Provision provision, Instrument instrument)
        {
            bool isPartyNameAdded = false;
            bool isAliasNameFound = false;
            bool isAliasWordFound = false;

            // isPartyNameAdded is reset per built term, so after the loop it tells only whether
            // the last term was added.
            foreach (BuiltTerm buildTerm in provision.BuiltTerms)
            {
                isPartyNameAdded = false;
                if (buildTerm.HasAnyOfTypes(BuiltTerm.PartyBTType))
                {
                    // A Company term whose first word is a ShortCompany jargon is skipped; the
                    // text is split on single spaces.
                    if (buildTerm.Type == BuiltTermType.Company)
                    {
                        string[] parts = buildTerm.GetElementText().ToString().Split(' ');
                        if (TJ.Instance.FindJargon(JargonTypes.ShortCompany, parts[0]))
                            continue;
                    }

                    // Category-A terms are not added. Next, a term is skipped when a party from
                    // the same provision already contains its text, case-insensitively.
                    if (buildTerm.Category != BuiltTermCategory.CATEGORY_A)
                    {
                        //handling the bulittermType as HumanName for cases like
                        //with cooperation and support of ....=> 'cooperation' is a HumanName type Built Term.
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count >= 1 &&
                            instrument.PartyInstrumentAttributesInCurrentInstr.
                                                     Select(x => x).
                                                     Where(x => x.GetElementText().ToLower().
                                                     Contains(buildTerm.GetElementText().ToLower())).
                                                     Any(x => x.Provision.SequencePos == buildTerm.Provision.SequencePos))
                        continue; 
                        // Same provision as the newest party: in a numbered provision a term
                        // starting more than 5 words after that party's end is skipped; e.g. party
                        // ending at word 4 and term at word 10 gives 6.
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0 && buildTerm.Provision.SequencePos == instrument.PartyInstrumentAttributesInCurrentInstr.Last().Provision.SequencePos)
                        {
                            if ((buildTerm.Location.Start.OffsetWord - instrument.PartyInstrumentAttributesInCurrentInstr.Last().Location.End.OffsetWord) > 5 && provision.IsNumbered)
                            {
                                continue;
                            }
                        }

                        // Context for the human-name filter, found with FindJargonTypeBefore
                        // limits of 1 and 6.
                        Jargon numberBefore = provision.JargonList.FindJargonTypeBefore(JargonTypes.Number, buildTerm.Location.Start, 1);
                        Jargon stringNumBefore = provision.JargonList.FindJargonTypeBefore(JargonTypes.Proper, buildTerm.Location.Start, 6);
                        // True when an existing party lies inside the nearby Proper jargon.
                        bool flag = instrument.PartyInstrumentAttributesInCurrentInstr.Any(x => stringNumBefore != null && x.Location.ContainedIn(stringNumBefore.Location));
                        Jargon articleTerm = provision.JargonList.FindJargonTypeBefore(JargonTypes.Articles, buildTerm.Location.Start, 6);
                        Jargon amendBer = provision.JargonList.FindJargonTypeBefore(JargonTypes.PartyNameMarker, buildTerm.Location.Start, 1);
                        
                        // A HumanName term is dropped when a Number and a Proper jargon both
                        // precede it, it is not all caps or BIUD, no Articles jargon precedes it,
                        // and no party lies in that Proper jargon; other built-term types pass.
                        if (buildTerm.Type != BuiltTermType.HumanName || numberBefore == null || stringNumBefore == null || buildTerm.IsAllCapsOrBiud || articleTerm != null || flag)
                        {
                            // A PartyNameMarker just before the term extends its start back to the
                            // marker, unless the marker starts where the provision starts.
                            if (amendBer != null && amendBer.Location.Start != provision.Location.Start)
                            {
                                buildTerm.Location.Start = amendBer.Location.Start;
                            }

                            // Alias lists of all current parties, for the word-overlap test.
                            List<ElementList> existingElementList = instrument.PartyInstrumentAttributesInCurrentInstr.Select(x => (MainElement)x).
                                                                                    Select(x => x.AliasedNames).
                                                                                    ToList();

                            // Counts, over all parties, how many alias word codes occur in this
                            // term.
                            int aliasTermCount = 0;
                            foreach (ElementList ele in existingElementList)
                            {
                                UIntArray buildTermWordCodeArray = new UIntArray();
                                if (ele != null)
                                {
                                    foreach (Element element in ele)
                                    {
                                        element.GetOriginalWordCodes(ref buildTermWordCodeArray);
                                        foreach (uint wordCode in buildTermWordCodeArray)
                                        {
                                            // Each matching word code adds one; e.g. aliases
                                            // "Alpha" and "Holdings" against the term "Alpha
                                            // Holdings Ltd" give a count of 2.
                                            if (buildTerm.ContainsWordCode(wordCode))
                                            {
                                                aliasTermCount++;
                                                isAliasWordFound = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // A count above 1 implies a found word, so the term is added only when
                            // at most one alias word occurs in it; the count of 2 above keeps it
                            // off the list.
                            if (!isAliasWordFound || aliasTermCount <= 1)
                            {
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(buildTerm);
                                isPartyNameAdded = true;
                                // Alias search for the term just added; isAliasNameFound is
                                // overwritten per added term.
                                this.FindAliasedTerm(provision, instrument, true, out isAliasNameFound);
                            }
                        }
                    }
                }
            }
            // Covers provisions where no term was added (definitions may become parties
            // themselves) or the last added term found no alias.
            if (!isAliasNameFound || !isPartyNameAdded)
            {
                this.FindAliasedTerm(provision, instrument, isPartyNameAdded, out isAliasNameFound);
            }
            // Runs on every call, after the built-term pass.
            FindPartyListFromCT(provision, instrument);
        }

        /// <summary>
        /// With a party just added, the provision's definitions are tried first as its aliases; if
        /// none is taken, or no party was added, the jargon-and-definition search follows.
        /// </summary>
        private void FindAliasedTerm(Provision provision, Instrument instrument, bool isAdded, out bool isAliased)
        {
            isAliased = false;
            if (isAdded)
                this.FindAliasInProvisionDefinitionList(provision, instrument, out isAliased);
            
            if (!isAliased)
                this.FindAliasInJargonListOrInDefinitionList(provision, instrument, isAdded, out isAliased);
        }
        
        /// <summary>
        /// Finds aliases among definitions and then among DefinitionTerm jargon. With a party just
        /// added, a following initial-caps definition becomes its alias, a preceding one may when a
        /// party marker sits before the party, and otherwise a definition becomes an alias-only
        /// party flagged IsPartyError. Without a new party, plural and containment checks decide
        /// whether a definition becomes a new alias-only party. Several branches return at the
        /// first alias assigned.
        /// </summary>
        private void FindAliasInJargonListOrInDefinitionList(Provision provision, Instrument instrument, bool isAdded, out bool isAliased)
        {
            isAliased = false;
            // Definitions of the provision are tried before any jargon.
            FindAliasInDefinitionIfNotAlias(provision, instrument, isAdded, out isAliased);
                          
            if (!isAliased)
            {
                MainElement lastAddedElement = null;
                
                // Lazy query; narrowed below for unnumbered provisions.
                IEnumerable<Jargon> aliasedStringCollection = provision.JargonList.Select(x => (Jargon)x).Where(x => x.HasType(JargonTypes.DefinitionTerm));

                if (!provision.IsNumbered)
                {
                    Jargon startJargon = provision.JargonList.Select(x => (Jargon)x)
                                                             .Where(x => x.HasType(JargonTypes.PartyInstruction))
                                                             .FirstOrDefault();
                    if (startJargon != null)
                    {
                        // Only definitions after the first PartyInstruction jargon and outside
                        // every CE variable stay in play.
                        aliasedStringCollection = aliasedStringCollection.Select(x => x).
                                                                          Where(x => x.Location.Start > startJargon.Location.Start &&
                                                                                !provision.ceVariableList.Any(y => x.Location.IsWithin(y.Location)));
                    }
                }
                
                // The newest party, captured once; entries added in the loop below do not change
                // it.
                if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                {
                    lastAddedElement = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                }
                
                foreach (Jargon jargon in aliasedStringCollection)
                {
                    bool isAliasAdded = false; 

                    foreach (MainElement element in instrument.PartyInstrumentAttributesInCurrentInstr)
                    {
                        // Already represented when some party's text or one of its aliases
                        // contains the definition text, case-insensitively.
                        if (element.GetElementText().ToLower().Contains(jargon.GetElementText().ToLower()) || 
                            element.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(jargon.GetElementText().ToLower())))
                        {
                            // That skip applies only to initial-caps definitions in unnumbered,
                            // non-table provisions; in numbered or table provisions a represented
                            // definition is still processed.
                            if (jargon.GetCaps() == ElementCapsType.InitialCaps && !provision.IsTableProvision && !provision.IsNumbered)
                            {
                                isAliasAdded = true;
                                break;
                            }
                        }
                    }

                    // Definitions that are not initial caps are ignored in this search.
                    if (!isAliasAdded && jargon.GetCaps() == ElementCapsType.InitialCaps)
                    {
                        if (isAdded)
                        {
                            // Definition after the newest party: a party name within five words
                            // before it decides between linking through FindAliasStringInProvision
                            // and the handling below.
                            if (lastAddedElement != null && lastAddedElement.Location.Start < jargon.Location.Start)
                            {
                                if (!IsPrecedingAliasPresentIfPartyAdded(provision, instrument, jargon))
                                {
                                    // Numbered provision: the definition becomes the newest
                                    // party's alias and the search ends.
                                    if (provision.IsNumbered)
                                    {
                                        lastAddedElement.AliasedNames.Add(jargon);
                                        isAdded = true;
                                        isAliased = true;
                                        jargon.IsAliased = true;
                                        return;
                                    }
                                    else if (jargon.IsAliased)
                                    {
                                        // An already used definition ends the loop, leaving later
                                        // definitions unprocessed.
                                        break;
                                    }
                                    else
                                    {
                                        // An unused one becomes an alias-only party and the search
                                        // ends.
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                        jargon.IsAliased = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Remove then Add puts the party back at the end of the list,
                                    // where it already was as the newest entry, so Last() in
                                    // FindAliasStringInProvision still finds it.
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Remove(lastAddedElement);
                                    lastAddedElement.AliasedNames.Add(jargon);
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(lastAddedElement);
                                
                                    FindAliasStringInProvision(provision, instrument, jargon);                             
                                    isAdded = true;
                                    isAliased = true;
                                    jargon.IsAliased = true;
                                    return;
                                }
                            }
                            else
                            {
                                // Definition before the party: if the party has no aliases yet,
                                // each later definition of the provision with a party name close
                                // before it becomes an alias.
                                if (!isAliased && ((MainElement)lastAddedElement).AliasedNames.Count == 0 && lastAddedElement != null)
                                {
                                    foreach (Jargon jarg in provision.Provision
                                                                     .JargonList
                                                                     .Select(x => (Jargon)x)
                                                                     .Where(x => x.HasType(JargonTypes.DefinitionTerm)))
                                    {
                                        // Once isAliased is set, further definitions are not taken
                                        // through this first test.
                                        if (!isAliased && jarg.Location.Start > lastAddedElement.Location.Start && this.IsPrecedingAliasPresentIfPartyAdded(provision, instrument, jarg))
                                        {
                                            lastAddedElement.AliasedNames.Add(jarg);
                                            isAliased = true;
                                            jarg.IsAliased = true;
                                        }//eof if
                                        else if(((MainElement)lastAddedElement).AliasedNames.Count > 0 && 
                                                 jarg.Location.Start > ((MainElement)lastAddedElement).AliasedNames.Find(x => x.Location.Start < jarg.Location.Start).Location.Start)
                                        {
                                            // Chaining: a definition within 2 words of an alias
                                            // that starts before it is added too; e.g. an alias
                                            // ending at word 8 and a definition starting at word
                                            // 10 give 2.
                                            Element element = ((MainElement)lastAddedElement).AliasedNames.Find(x => x.Location.Start < jarg.Location.Start);
                                            
                                            if (((jarg.Location.Start.OffsetWord - element.Location.End.OffsetWord) <= 2))
                                            {
                                                lastAddedElement.AliasedNames.Add(jarg);
                                                isAliased = true;
                                                jarg.IsAliased = true;
                                            }
                                        }
                                    }//eof foreach
                                }//eof if
                                
                                // Still no alias and the definition lies before the party: it is
                                // linked only when a PartyMarker with a definition before it
                                // precedes the party; otherwise the next definition is tried.
                                if (!isAliased && lastAddedElement != null && ((MainElement)lastAddedElement).AliasedNames.Count == 0 && lastAddedElement.Location.Start > jargon.Location.Start)
                                {
                                    if (!this.IsAliasPrecedesBeforePartyName(provision, lastAddedElement, jargon))
                                        continue;

                                    lastAddedElement.AliasedNames.Add(jargon);
                                    isAdded = true;
                                    isAliased = true;
                                    jargon.IsAliased = true;
                                    return;
                                }
                                
                                // Otherwise the unused definition becomes an alias-only party.
                                if (!isAliased && !jargon.IsAliased)
                                {
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                    jargon.IsAliased = true;
                                }
                            }
                        }//eof if
                        else
                        {
                            // No new party: IsPotentialPluralAliasName decides whether the
                            // definition is already represented or replaces the newest party.
                            bool isAdded1;
                            this.IsPotentialPluralAliasName(instrument, jargon, isAdded, out isAdded1);
                            if (!isAdded1)
                            {
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                            }
                            // isAliased is set for every initial-caps definition reaching here,
                            // listed or not.
                            isAliased = true;
                        }
                    }
                }//eof
            }
        }
        
        /// <summary>
        /// True when a PartyMarker jargon precedes the party's start and a DefinitionTerm jargon
        /// precedes that marker, as in a definition, then a marker, then the party name.
        /// </summary>
        private bool IsAliasPrecedesBeforePartyName(Provision provision, MainElement term, Jargon j)
        {
            Jargon partyMarkerJargon = provision.JargonList.FindJargonTypeBefore(JargonTypes.PartyMarker, term.Location.Start);
            if (partyMarkerJargon != null)
            {
                if (provision.JargonList.FindJargonTypeBefore(JargonTypes.DefinitionTerm, partyMarkerJargon.Location.Start) != null)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// True when a PartyName jargon is found at word distance 0 through -5 from the given
        /// jargon, probed from nearest to farthest.
        /// </summary>
        private bool IsPrecedingAliasPresentIfPartyAdded(Provision provision, Instrument instrument, Jargon jargon)
        {
            // i stays at -5 while j counts down from 0, so the loop runs six times at most.
            for (int i = this.m_OrdinalDateJargonWordDistance, j = 0; j >= i; j--)
            {
                Jargon previousAliasJargon = provision.JargonList.FindAtWordDistance(jargon, j);
                if (previousAliasJargon != null && previousAliasJargon.HasType(JargonTypes.PartyName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes definitions of the provision as aliases or alias-only parties. Definitions whose
        /// lowercased text is a LowerCasePreposition jargon, or that precede the first
        /// PartyInstruction jargon outside tables, are skipped. With a party just added, a
        /// definition not yet in its aliases whose definition text lies at a non-negative word
        /// distance becomes its alias; without one, the plural check runs and numbered provisions
        /// list definitions not ending in a preposition as alias-only parties.
        /// </summary>
        private void FindAliasInDefinitionIfNotAlias(Provision provision, Instrument instrument, bool isAdded, out bool isAliased)
        {
            isAliased = false;

            foreach (Definition def in provision.Definitions)
            {
                if (!Jargons.Instance.HasJargonType(def.GetElementText().ToLower(), JargonTypes.LowerCasePreposition))
                {
                    Jargon aliasJargon = provision.JargonList.Select(x => (Jargon)x)
                                                             .Where(x => x.HasType(JargonTypes.PartyInstruction))
                                                             .FirstOrDefault();

                    // Table provisions keep definitions that come before the instruction jargon.
                    if ((aliasJargon != null && aliasJargon.Location.Start > def.Location.Start) && !provision.IsTableProvision)
                    {
                        continue;
                    }
                    
                    if (isAdded)
                    {
                        // Last() needs a non-empty list; isAdded true means a party was just
                        // added.
                        MainElement lastAddedAliasedElement = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                        
                        if (!lastAddedAliasedElement.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(def.GetElementText().ToLower())))
                        {
                            if (def.DefinitionText != null &&
                                lastAddedAliasedElement.Location.GetWordDistance(def.DefinitionText.Location) >= 0)
                            {
                                
                                // For a special built-type party, a party entry with the
                                // definition's exact text is dropped and the search ends after
                                // this alias.
                                if (lastAddedAliasedElement.IsSpecialBuiltTypeParty)
                                {
                                    MainElement partyToReplace = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.
                                                                                        Select(x => x).
                                                                                        Where(x => x.GetElementText().ToLower().Equals(def.GetElementText().ToLower())).
                                                                                        FirstOrDefault();
                                    
                                    if (partyToReplace != null)
                                    {
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Remove(partyToReplace);
                                    }
                                    
                                    lastAddedAliasedElement.AliasedNames.Add(def);
                                    def.Location.IsAliased = true;
                                    isAliased = true;
                                    return;
                                }
                                else
                                {
                                    // Otherwise the loop goes on, so one party can collect several
                                    // definitions.
                                    lastAddedAliasedElement.AliasedNames.Add(def);
                                    def.Location.IsAliased = true;
                                    isAliased = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Definitions already used as aliases are skipped in this branch only.
                        if (def.Location.IsAliased)
                            continue;
                        
                        bool isAdded1;
                        this.IsPotentialPluralAliasName(instrument, def, isAdded, out isAdded1);
                        
                        if (isAdded1)
                            isAliased = true;
                        
                        string defName = def.GetElementText().ToString();
                        string[] parts = defName.Split(' ');
                        
                        //if last term is not preposition.. add the string to party list and clear porevious details.
                        bool lowerCaseDef = Jargons.Instance.FindJargon(JargonTypes.DefinitionWithPreposition, parts[0]);
                        
                        // A definition whose last word is a LowerCasePreposition jargon is not
                        // listed here.
                        if (!Jargons.Instance.FindJargon(JargonTypes.LowerCasePreposition, parts[(parts.Length - 1)]))
                        {
                            if (lowerCaseDef)
                                defName = defName.Substring(parts[0].Length + 1);

                            // Only numbered provisions list it, and only when the plural check did
                            // not already account for it.
                            if (!isAdded1 && provision.IsNumbered)
                            {
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(def);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(def);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                
                                isAliased = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets isAdded when the element is already covered by a listed party, or when it is made
        /// into an alias-only party as a plural of, or an extension of, the newest party. The
        /// coverage check is skipped when isPartyAdded is true.
        /// </summary>
        private void IsPotentialPluralAliasName(Instrument instrument, Element element, bool isPartyAdded, out bool isAdded)
        {
            bool flag = false;
            isAdded = false;

            if (!isPartyAdded)
            {
                foreach (MainElement keyParty in instrument.PartyInstrumentAttributesInCurrentInstr)
                {
                    // Covered when a party's text or an alias contains the element text
                    // case-insensitively, or an alias starts where the element starts.
                    if (!(keyParty.GetElementText().ToLower().Contains(element.GetElementText().ToLower()) || 
                         keyParty.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(element.GetElementText().ToLower()))))
                    {
                        if (!keyParty.AliasedNames.Any(x => x.Location.Start.Equals(element.Location.Start)))
                            continue;
                    }
                        
                    flag = true;
                    isAdded = true;
                    break;
                }
            }

            // Not covered: a plural element may replace the newest party; otherwise it may be
            // added as a new party.
            if (!flag)
            {   
                if (element.IsPotentialPlural() && instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                {
                    Element lastAddedElement = instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                    
                    // Example: newest party "Lender" and element "Lenders": "lenders" contains
                    // "lender", so the party is removed and "Lenders" is listed as an alias-only
                    // party.
                    if (lastAddedElement != null && element.GetElementText().ToLower().Contains(lastAddedElement.GetElementText().ToLower()))
                    {
                        instrument.PartyInstrumentAttributesInCurrentInstr.RemoveLast();
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(element);
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(element);
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                        isAdded = true;
                        return;
                    }
                }
                else if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                {
                    MainElement lastAddedElement = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                    
                    // Example: newest party "Bank" and a DefinitionTerm element "Agent Bank": the
                    // element contains the party text but not the reverse, and no alias contains
                    // it, so it is added as a new alias-only party.
                    if (Jargons.Instance.FindJargon(JargonTypes.DefinitionTerm, element.GetElementText()) &&
                        lastAddedElement != null &&
                        !lastAddedElement.GetElementText().ToLower().Contains(element.GetElementText().ToLower()) &&
                        !lastAddedElement.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(element.GetElementText().ToLower())) &&
                        element.GetElementText().ToLower().Contains(lastAddedElement.GetElementText().ToLower()))
                    {
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(element);
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(element);
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                        isAdded = true;
                    }
                }   
            }
        }

        /// <summary>
        /// Gives the newest party an alias from the provision's definitions, then refines it
        /// through parenthetical terms and chained aliases; it stops at the first definition that
        /// passes the tests.
        /// </summary>
        private void FindAliasInProvisionDefinitionList(Provision provision, Instrument instrument, out bool isAliased)
        {
            isAliased = false;
            MainElement lastAddedElement = null;
            // Sorting is in place on the provision's lists, so later users of Definitions and
            // ParentheticalTerms also see them in position order.
            provision.Definitions.SortByLocation();
            provision.ParentheticalTerms.SortByLocation();

            if (provision.Definitions.Count > 0)
            {
                foreach (Definition def in provision.Definitions)
                {
                    if (!def.Location.IsAliased && 
                        !Jargons.Instance.HasJargonType(def.GetElementText().ToLower(), JargonTypes.LowerCasePreposition))
                    {
                        Jargon aliasJargon = provision.JargonList.Select(x => (Jargon)x)
                                                                 .Where(x => x.HasType(JargonTypes.PartyInstruction))
                                                                 .FirstOrDefault();
                    
                        // Definitions before the first PartyInstruction jargon are skipped, tables
                        // included.
                        if (aliasJargon != null && aliasJargon.Location.Start > def.Location.Start)
                        {
                            continue;
                        }

                        // A definition whose exact text is a party-type built term of this
                        // provision is a party name rather than an alias.
                        if (!provision.BuiltTerms.Any(x => ((BuiltTerm)x).HasAnyOfTypes(BuiltTerm.PartyBTType) &&
                                                           x.GetElementText().Equals(def.GetElementText())))
                        {
                            // Reached only through FindAliasedTerm with isAdded true, so a party
                            // was just added and Last() has an element.
                            lastAddedElement = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
                            
                            if (!lastAddedElement.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(def.GetElementText().ToLower())))
                            {
                                // The word distance from the party to the definition text must be
                                // non-negative.
                                if (def.DefinitionText != null && 
                                    lastAddedElement.Location.GetWordDistance(def.DefinitionText.Location) >= 0)
                                {
                                    
                                    // A definition whose text is a known DefinitionTerm word is
                                    // taken directly.
                                    if (Jargons.Instance.FindJargon(JargonTypes.DefinitionTerm, def.GetElementText()))
                                    {
                                        lastAddedElement.AliasedNames.Add(def);
                                        def.Location.IsAliased = true;
                                        isAliased = true;
                                    }
                                    
                                    bool isAdded = false;
                                    bool isParenthesisAlias = false;
                                    
                                    // The parenthetical check may replace or add aliases; a
                                    // parenthetical-based alias leaves the definition's IsAliased
                                    // unset.
                                    FindCollectiveAliasName(provision, instrument, def, out isAdded, out isParenthesisAlias);
                                    
                                    if (isAdded)
                                    {
                                        isAliased = true;
                                        if (!isParenthesisAlias)
                                        def.Location.IsAliased = true;    
                                    }
                                    
                                    // Either way the loop ends here; chained aliases are searched
                                    // from the definition only when the party still has none.
                                    if (lastAddedElement.AliasedNames.Count != 0)
                                        break;
                                    else
                                    {
                                        FindAliasStringInProvision(provision, instrument, def);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Follows alias chains: after an alias, a NegotiatorA jargon or a comma within 0 to 3
        /// words points to a next initial-caps DefinitionTerm within 1 to 4 words, which becomes
        /// another alias of the newest party, or another alias-only party when the newest party is
        /// alias-only. Each find moves the anchor forward and restarts the scan.
        /// </summary>
        private void FindAliasStringInProvision(Provision provision, Instrument instrument, Element lastAddedAlias)
        {
            // Captured once; new alias-only parties added below do not replace it.
            MainElement lastAddedElement = (MainElement) instrument.PartyInstrumentAttributesInCurrentInstr.Last();
            
            for (int wordDistance = 0; wordDistance <= max_alias_string; wordDistance++)
            {
                Jargon previousJargon = provision.JargonList.FindAtWordDistance(lastAddedAlias, wordDistance);
                
                // Whether a comma ends the word at this distance from the current alias.
                bool phrsCheck = lastAddedAlias.HasWordAtDistance(",", wordDistance, LocPointType.locPointEnd);
                
                if ((previousJargon != null && previousJargon.HasType(JargonTypes.NegotiatorA)) || phrsCheck)
                {
                    for (int i = 1; i < max_alias_names_string; i++)
                    {
                        Jargon nextJargon = null;
                        
                        // The search goes beyond the separator jargon when there is one, else
                        // beyond the alias itself.
                        if (previousJargon != null)
                            nextJargon = provision.JargonList.FindAtWordDistance(previousJargon, i);
                        else
                            nextJargon = provision.JargonList.FindAtWordDistance(lastAddedAlias, i);
                        
                        if (nextJargon != null &&
                            nextJargon.HasType(JargonTypes.DefinitionTerm) && 
                            nextJargon.GetCaps() == ElementCapsType.InitialCaps)
                        {
                            // An alias-only newest party means chained names are parties in their
                            // own right.
                            if (lastAddedElement.IsPartyError)
                            {
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(nextJargon);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(nextJargon);
                                ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                                lastAddedAlias = nextJargon;
                            }
                            else 
                            {
                                lastAddedAlias = nextJargon;
                                lastAddedElement.AliasedNames.Add(nextJargon);
                            }
                            // Resetting to 0 is followed by the for-increment, so the next scan
                            // from the new alias begins at distance 1.
                            wordDistance = 0;
                            break;
                        }
                        
                        // With no jargon at this distance, an aliased DEFINITION anchor not yet
                        // held by text is recorded as a short name; ContainsText keeps repeats
                        // out.
                        if (nextJargon == null && lastAddedAlias.Location.IsAliased && 
                            lastAddedAlias.Location.Type == LocationType.DEFINITION &&
                            !lastAddedElement.AliasedNames.ContainsText(lastAddedAlias) && 
                            !lastAddedElement.AliasedShortNames.ContainsText(lastAddedAlias))
                        {
                            lastAddedElement.AliasedShortNames.Add(lastAddedAlias);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Refines the newest party's aliases from parenthetical terms: a PartyNameB jargon inside
        /// a parenthesis that mentions the alias, a short parenthesis right after the party, or a
        /// PartyNameB that replaces a lone definition alias. isParanthesisAlias marks the last two
        /// kinds. If none applies, lastAddedAlias itself is added unless an alias already contains
        /// its text.
        /// </summary>
        private void FindCollectiveAliasName(
            Provision provision, 
            Instrument instrument, 
            Element lastAddedAlias, 
            out bool isAliased, 
            out bool isParanthesisAlias)
        {
            MainElement term = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last();
            isAliased = false;
            isParanthesisAlias = false;
            foreach (MainElement parenTerm in provision.ParentheticalTerms)
            {
                int idx;
                
                Jargon parenthesisOpen = provision.JargonList.FindJargonTypeWithinLocation(parenTerm.Location, JargonTypes.PartyInstructionB, out idx);
                
                // idx above -1 means a PartyInstructionB jargon lies in the parenthesis.
                if (idx > -1 && parenTerm.GetElementText().ToLower().Contains(lastAddedAlias.GetElementText().ToLower()))
                {
                    Jargon def = provision.JargonList.FindJargonTypeFromWithin(JargonTypes.PartyNameB, parenthesisOpen.Location.End, parenTerm.Location);
                    if (def != null)
                    {
                        term.AliasedNames.Add(def);
                        isAliased = true;
                        break;
                    }
                }
                
                // Example: a party ending where "(Seller)" starts, with no aliases: the brackets
                // are stripped and the one-word remainder becomes the alias; three or more words
                // are refused.
                if (term.AliasedNames.Count() == 0 && term.Location.End == parenTerm.Location.Start)
                {
                    // RemoveBracketsFromParenTerms shrinks the parenthetical term itself and
                    // returns it.
                    Element tempElement = RemoveBracketsFromParenTerms(parenTerm, provision);
                    
                    if (tempElement.GetWordCount() <= 2)
                    {
                        term.AliasedNames.Add(tempElement);
                        isAliased = true;
                        isParanthesisAlias = true;
                        break;
                    }
                }
                if (parenthesisOpen != null && term.AliasedNames.Count() == 1)
                {
                    // Replacement case: the lone alias is one of the provision's definitions and
                    // lies after both the parenthesis opening and the parenthesis end, which
                    // themselves follow the party.
                    if (provision.Definitions.Any(x => x.GetElementText().Equals(term.AliasedNames[0].GetElementText())) &&
                        term.Location.End < parenthesisOpen.Location.Start && parenthesisOpen.Location.Start < term.AliasedNames[0].Location.Start && 
                        parenTerm.Location.End < term.AliasedNames[0].Location.Start)
                    {
                        Jargon def = provision.JargonList.FindJargonTypeFromWithin(JargonTypes.PartyNameB, parenthesisOpen.Location.End, parenTerm.Location);
                        if (def != null)
                        {
                            // The replaced definition is marked unused again before the alias list
                            // is cleared.
                            term.AliasedNames[0].Location.IsAliased = false;
                            term.AliasedNames.Clear();
                            term.AliasedNames.Add(def);
                            isAliased = true;
                            isParanthesisAlias = true; 
                            break;
                        }
                    }
                }
            }

            // Fallback so the party ends up with the given alias when nothing better was found.
            if (!isAliased && !term.AliasedNames.Any(x => x.GetElementText().ToLower().Contains(lastAddedAlias.GetElementText().ToLower())))
            {
                term.AliasedNames.Add(lastAddedAlias);
                isAliased = true;
            }
        }

        /// <summary>
        /// Lists the party-type built terms of a provision not already in the list by text; isAdded
        /// reports any addition or text match.
        /// </summary>
        private void FindCoverPagePartyList(Provision provision, Instrument instrument, out bool isAdded)
        {
            
            isAdded = false;
            
            foreach (BuiltTerm buildTerm in provision.BuiltTerms)
            {
                // A built term whose text matches a party already listed is not added again, but
                // isAdded is set, so the callers' fallbacks do not list it once more.
                if (instrument.PartyInstrumentAttributesInCurrentInstr.ContainsText(buildTerm))
                {
                    isAdded = true;
                }
                
                if (buildTerm.HasAnyOfTypes(BuiltTerm.PartyBTType) && !instrument.PartyInstrumentAttributesInCurrentInstr.ContainsText(buildTerm))
                {
                    // Refused only for a term inside a parenthetical while the newest party is a
                    // special built-type party.
                    if (!provision.ParentheticalTerms.Any(term => buildTerm.Location.IsWithin(term.Location)) ||
                                instrument.PartyInstrumentAttributesInCurrentInstr.Count == 0 ||
                                !((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsSpecialBuiltTypeParty)
                    {
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(buildTerm);
                        isAdded = true;
                    }
                }
            }//eof foreach   
        }
        
        /// <summary>
        /// Lists a capitalized term as a party when the provision has an Anonym jargon. With a
        /// SingleCaps jargon, that jargon must share its first word with a
        /// DefinitionWithPreposition jargon at the provision start, and the provision must have one
        /// capitalized term and over two words; without one, any capitalized term list qualifies.
        /// The chosen term must be longer than one word.
        /// </summary>
        private void FindAnonymousName(Provision provision, Instrument instrument, out bool isAdded)
        {
            isAdded = false;
            
            if (provision.JargonList.FindJargonType(JargonTypes.Anonym) != null)
            {
                Jargon bigJargon = provision.JargonList.FindJargonType(JargonTypes.SingleCaps);
                Jargon typeStateJargon = provision.JargonList.FindJargonTypeAt(JargonTypes.DefinitionWithPreposition, provision.Location.Start);
                
                if (bigJargon != null)
                {
                    if (typeStateJargon != null && bigJargon.Location.Start.OffsetWord == typeStateJargon.Location.Start.OffsetWord
                        && provision.CapitalizedTerms.Count == 1 && provision.GetWordCount() > 2)
                    {
                        // The Select returns each term unchanged, so FirstOrDefault yields the
                        // provision's first capitalized term.
                        MainElement anonymousTerm = (MainElement)provision.CapitalizedTerms.Select(x => {((MainElement)x).ContainsJargon(JargonTypes.Anonym); return x;}).FirstOrDefault();
                        
                        if (anonymousTerm != null && anonymousTerm.GetWordCount() > 1)
                        {
                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(anonymousTerm);
                            anonymousTerm.IsSpecialBuiltTypeParty = true;
                            isAdded = true;
                        }
                    }   
                }   
                else if (provision.CapitalizedTerms.Count > 0)
                {
                    MainElement anonymousTerm = (MainElement)provision.CapitalizedTerms.Select(x => {((MainElement)x).ContainsJargon(JargonTypes.Anonym); return x;}).FirstOrDefault();
                    
                    if (anonymousTerm != null && anonymousTerm.GetWordCount() > 1)
                    {
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(anonymousTerm);
                        anonymousTerm.IsSpecialBuiltTypeParty = true;
                        isAdded = true;
                    }
                }
            }
        }
//        #############CONTRACTEXPRESS#####################################
        private void FindAliasedTermForContractExpress(Provision provision, Instrument instrument)
        {
            // Contract-express party search: a DefinitionTerm jargon that opens a parenthetical
            // term (one word after its start) becomes an alias-only party unless its location is
            // listed; failing that, a provision with exactly one BIUD element lists a JARGON-typed
            // copy of it.
            bool isAdded = false;
            foreach (MainElement parenTerm in provision.ParentheticalTerms)
            {
                int idx;

                provision.JargonList.FindJargonTypeWithinLocation(parenTerm.Location, JargonTypes.DefinitionTerm, out idx);
                Jargon jargon = idx > -1 ? provision.JargonList[idx] : null;
                
                if (idx > -1)
                {
                    // Example: a parenthetical starting at word 7 with a definition at word 8
                    // qualifies; one at word 9 does not.
                    if ((parenTerm.Location.Start.OffsetWord + 1) == jargon.Location.Start.OffsetWord && 
                        instrument.PartyInstrumentAttributesInCurrentInstr.All(x => x.Location != jargon.Location))
                    {
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(jargon);
                        
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(jargon);
                        ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                        isAdded = true;
                    }
                }
            }

            // Used only when no parenthetical definition was added.
            if (provision.BiudList.Count() == 1 && !isAdded)
            {
                MainElement modifiedData = (MainElement)provision.BiudList[0];
                MainElement tempElement = new MainElement(modifiedData);

                if (instrument.PartyInstrumentAttributesInCurrentInstr.All(x => x.Location != tempElement.Location))
                {
                    tempElement.Location.Type = LocationType.JARGON;
                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(tempElement);
                    
                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).AliasedNames.Add(tempElement);
                    ((MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.Last()).IsPartyError = true;
                }
            }
        }

        /// <summary>
        /// Uses capitalized terms to list or widen parties, with four independent checks per term:
        /// a multi-word term ending in SingleCaps jargon with built-term jargon, a no-caps term
        /// between PartyOf and a definition or after a definition and colon, a company term
        /// followed by a comma, and a short term with DefinitionSpecialTerm jargon. New parties are
        /// marked special built type and most get an alias search; locations of capitalized terms
        /// may be trimmed in place.
        /// </summary>
        private void FindPartyListFromCT(Provision provision, Instrument instrument)
        {
            foreach (MainElement capTerm in provision.CapitalizedTerms)
            {
                int index = 0;

                Jargon sinlgeBigJargon = provision.JargonList.FindJargonTypeAtLocationEnd(capTerm.Location, JargonTypes.SingleCaps, out index);
                
                if (sinlgeBigJargon != null && capTerm.GetWordCount() > 1)
                {
                    if (sinlgeBigJargon.GetCaps() == ElementCapsType.InitialCaps || 
                        sinlgeBigJargon.GetCaps() == ElementCapsType.None)
                    {
                        
                        JargonList jargonList = new JargonList();
                        provision.JargonList.FindAllJargonsWithinLocation(capTerm.Location, JargonType.BuiltTermJargon, ref jargonList);
                        // A See jargon inside the term rules it out.
                        if (jargonList.Count > 0 && !jargonList.ContainsJargonType(JargonTypes.See))
                        {
                            bool isInvalidText = false;  
                            // Leading lowercase words are cut off one by one; a lowercase word
                            // after a capitalized one makes the term invalid, as do more than 10
                            // words. Example: "the Alpha Holdings Ltd" loses "the", while "Alpha
                            // and Beta Ltd" is invalid.
                            String[] values = capTerm.GetElementText().Split(' ');
                            
                            bool flag = true;
                            int iCount = 0;
                            foreach (String strVlaue in values)
                            {
                                if (strVlaue.Trim().Length == 0)
                                    continue;
                                
                                iCount++;
                                
                                if (Char.IsLower(strVlaue[0]))
                                {
                                    if (flag)
                                    {
                                        provision.ReduceWordsOfLocationLeft(capTerm.Location, 1);
                                    }
                                    else
                                    {
                                        isInvalidText = true;
                                    }
                                }
                                else if (Char.IsUpper(strVlaue[0]) && !isInvalidText )
                                {
                                    flag = false;
                                }
                                
                                if (iCount > 10)
                                {
                                    isInvalidText = true;
                                    break;
                                }
                            }

                            // A "[" or "(" right before the term marks it as bracketed; bracketed
                            // terms are handled only when they carry Foreign jargon.
                            bool isCurlyBracketType = capTerm.HasWordAtDistance("[", -1, LocPointType.locPointStart);
                            
                            if (!isCurlyBracketType)
                                isCurlyBracketType = capTerm.HasWordAtDistance("(", -1, LocPointType.locPointStart);
                            
                            if (!isCurlyBracketType && !isInvalidText)
                            {
                                // A party from the same provision sharing the term's first or last
                                // word.
                                MainElement partyAttribute = (MainElement)instrument.PartyInstrumentAttributesInCurrentInstr.
                                                                                     Select(x => x).
                                                                                     Where(x => (x.Location.Start.OffsetWord == capTerm.Location.Start.OffsetWord ||
                                                                                     x.Location.End.OffsetWord == capTerm.Location.End.OffsetWord)
                                                                                     && x.Provision.SequencePos == provision.SequencePos).
                                                                                     FirstOrDefault();
                                
                                if (partyAttribute != null)
                                {
                                    // The term replaces that party only when it reaches at least
                                    // as far, taking over its aliases.
                                    if (capTerm.Location.End.OffsetWord >= partyAttribute.Location.End.OffsetWord)
                                    {
                                        ElementList alias = partyAttribute.AliasedNames;
                                        capTerm.AliasedNames.AddRange(alias);
                                        capTerm.IsSpecialBuiltTypeParty = true;
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Remove(partyAttribute);
                                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                                    }
                                                                        
                                }
                                else
                                {
                                    // New party from the term, followed by an alias search that
                                    // treats it as just added.
                                    bool isAdded = false;
                                    capTerm.IsSpecialBuiltTypeParty = true;
                                    instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                                    this.FindAliasInJargonListOrInDefinitionList(provision, instrument, true, out isAdded);
                                }
                            }//handling the foreign jargon
                            else if (isCurlyBracketType && jargonList.ContainsJargonType(JargonTypes.Foreign) && !instrument.PartyInstrumentAttributesInCurrentInstr.Contains(capTerm))
                            {
                                bool isAdded = false;
                                capTerm.IsSpecialBuiltTypeParty = true;
                                instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                                this.FindAliasInJargonListOrInDefinitionList(provision, instrument, true, out isAdded);
                            }
                        }
                    }
                }
                
                // No-caps terms without a SingleCaps jargon at the end.
                if (sinlgeBigJargon == null && capTerm.GetCaps() == ElementCapsType.None)
                {
                    // PartyOf is searched with limit 1 before the term and a definition with limit
                    // 3 after it.
                    Jargon partyJargon = provision.JargonList.FindJargonTypeBefore(JargonTypes.PartyOf, capTerm.Location.Start, 1);
                    Jargon defJargon = provision.JargonList.FindJargonTypeFrom(JargonTypes.DefinitionTerm, capTerm.Location.End, 3);

                    if (partyJargon != null && defJargon != null)
                    {
                        JargonList jargonList = new JargonList();
                        provision.JargonList.FindAllJargonsWithinLocation(capTerm.Location, JargonType.BuiltTermJargon, ref jargonList);
                        
                        // Not listed when an existing party has the same location or encloses it.
                        if (!instrument.PartyInstrumentAttributesInCurrentInstr.Any(p => capTerm.Location == p.Location || capTerm.Location.IsWithin(p.Location)))
                        {
                            bool isAdded;
                            capTerm.IsSpecialBuiltTypeParty = true;
                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                            this.FindAliasInJargonListOrInDefinitionList(provision, instrument, true, out isAdded);
                        }
                    }
                    
                    Jargon jar = provision.JargonList.FindJargonTypeBefore(JargonTypes.DefinitionTerm, capTerm.Location.Start, 2);
                    
                    // A definition close before the term that is followed by ":" becomes its
                    // alias, and an alias-only party for that definition is removed if listed.
                    if (jar != null && jar.HasWordAtDistance(":", 1, LocPointType.locPointEnd) && !instrument.PartyInstrumentAttributesInCurrentInstr.Any(p => capTerm.Location == p.Location || capTerm.Location.IsWithin(p.Location)))
                    {
                        capTerm.IsSpecialBuiltTypeParty = true;
                        instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                        instrument.PartyInstrumentAttributesInCurrentInstr.Remove(jar);
                        capTerm.AliasedNames.Add(jar);
                    }
                }
                
                if (provision.JargonList.ContainsJargonTypeWithinLocation(capTerm.Location, JargonTypes.Company))
                {
                    JargonList jargonList = new JargonList();
                    provision.JargonList.FindAllJargonsWithinLocation(capTerm.Location, JargonType.BuiltTermJargon, ref jargonList);
                    // Company term followed by a comma, without built-term jargon, in a provision
                    // with PartyOf, more than one word and no parentheses.
                    if (capTerm.HasWordAtDistance(",", 1, LocPointType.locPointEnd) && 
                        jargonList.Count == 0 && provision.JargonList.ContainsJargonType(JargonTypes.PartyOf) && 
                        capTerm.GetWordCount() > 1  && !capTerm.GetElementText().Contains(")") && !capTerm.GetElementText().Contains("("))
                    {
                        // Example: "Alpha and Beta Company": i reaches 2 at "and", so two words
                        // are cut from the left, i restarts, and the term becomes "Beta Company".
                        string[]  captermWords = capTerm.GetElementText().Split(' ');
                        int i = 0;
                        foreach (string value in captermWords)
                        {
                            i++;
                            if (Char.IsLower(value[0]))
                            {
                                provision.ReduceWordsOfLocationLeft(capTerm.Location, i);
                                i = 0;
                            }
                        }
                        
                        if (!instrument.PartyInstrumentAttributesInCurrentInstr.Any(p => capTerm.Location == p.Location || capTerm.Location.IsWithin(p.Location)))
                        {
                            bool isAdded = false;
                            capTerm.IsSpecialBuiltTypeParty = true;
                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                            this.FindAliasInJargonListOrInDefinitionList(provision, instrument, true, out isAdded);
                        }
                    }
                }
                
                // Terms of 2 to 7 words with DefinitionSpecialTerm and built-term jargon, in a
                // provision with PartyOf.
                if (provision.JargonList.ContainsJargonTypeWithinLocation(capTerm.Location, JargonTypes.DefinitionSpecialTerm))
                {
                    JargonList jargonList = new JargonList();
                    provision.JargonList.FindAllJargonsWithinLocation(capTerm.Location, JargonType.BuiltTermJargon, ref jargonList);
                    
                    if (jargonList.Count > 0 && provision.JargonList.ContainsJargonType(JargonTypes.PartyOf) && 
                        capTerm.GetWordCount() > 1 && capTerm.GetWordCount() < 8)
                    {
                        if (capTerm.GetElementText().Contains("(") && capTerm.GetElementText().Contains(")"))
                        {
                            char[] character = {'(', ')'};
                            // Example: "Alpha Beta (the Seller)" splits at the parentheses into
                            // "Alpha Beta", two words, so the new location ends at the start word
                            // offset plus 2.
                            int wordCount = capTerm.GetElementText().Split(character, StringSplitOptions.RemoveEmptyEntries)[0].Trim().Split(' ').Count();
                            Location location = new Location(LocationType.PARENTHESIS, true);
                            // The term gets a fresh PARENTHESIS location built from the same
                            // sentence offsets, replacing its old one.
                            provision.InitLocation(ref location, capTerm.Location.Start.OffsetSentence, capTerm.Location.Start.OffsetWord, capTerm.Location.End.OffsetSentence, (capTerm.Location.Start.OffsetWord + wordCount));
                            capTerm.Provision = provision;
                            capTerm.Location = location;
                        }
                        
                        if (!instrument.PartyInstrumentAttributesInCurrentInstr.Any(p => capTerm.Location == p.Location || capTerm.Location.IsWithin(p.Location)))
                        {
                            capTerm.IsSpecialBuiltTypeParty = true;
                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(capTerm);
                            foreach (MainElement parenTerm in provision.ParentheticalTerms)
                            {
                                // Parenthetical terms at word distance exactly 1 from the term
                                // become aliases with their brackets removed.
                                if (capTerm.GetWordDistance(parenTerm) > 0 && capTerm.GetWordDistance(parenTerm) < 2)
                                {
                                    Element tempElement = RemoveBracketsFromParenTerms(parenTerm, provision);
                                    capTerm.AliasedNames.Add(tempElement);
                                    capTerm.IsAliased = true;
                                }
                            }   
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Strips the enclosing brackets by giving the parenthetical term a new PARENTHESIS
        /// location one word in from each end, keeping the page; the same object is returned, now
        /// changed, and terms without a leading and trailing bracket code come back unchanged.
        /// </summary>
        private Element RemoveBracketsFromParenTerms(MainElement parentheticalTerm, Provision provision)
        {
            
            UIntArray jargonWordCodeArray = new UIntArray();
            parentheticalTerm.GetOriginalWordCodes(ref jargonWordCodeArray);
            
            Element addElement = new Element();
            
            // Word codes are compared with the parenthesis code constants, so only a term that
            // both starts and ends with a bracket is shrunk.
            if (jargonWordCodeArray != null && jargonWordCodeArray[0] == JargonConstants.OpenParenCode 
                && jargonWordCodeArray[(jargonWordCodeArray.Count - 1)] == JargonConstants.CloseParenCode)
            {
                Location addLocation = new Location(LocationType.PARENTHESIS, true);
                // Example: a term spanning words 4 to 6, bracket, name, bracket, gets a location
                // from word 5 to word 5.
                provision.InitLocation(ref addLocation, parentheticalTerm.Location.Start.OffsetSentence, (parentheticalTerm.Location.Start.OffsetWord + 1), parentheticalTerm.Location.End.OffsetSentence, (parentheticalTerm.Location.End.OffsetWord - 1), parentheticalTerm.Location.Page);
                addElement.Provision = provision;
                parentheticalTerm.Location = addLocation;
                
            }
            return parentheticalTerm;
        }
        #endregion
        
        /// <summary>
        /// For include-template provisions having both BIUD elements and CE variables, each BIUD
        /// element not at a variable's location and not already listed is added as a party and
        /// retyped BUILT_TERM.
        /// </summary>
        private void AdditionalChecksForIncludeTemplate(Provision provision, Instrument instrument)
        {
            if (provision.BiudList.Count() > 0)
            {
                MainElementList variableElementList = provision.ceVariableList;
                
                if (variableElementList.Count() > 0)
                {
                    foreach (MainElement biud in provision.BiudList)
                    {
                        if (!variableElementList.Any(x => x.Location == biud.Location) && !instrument.PartyInstrumentAttributesInCurrentInstr.Any(x => x.Location == biud.Location))
                        {
                            instrument.PartyInstrumentAttributesInCurrentInstr.Add(biud);
                            // The retyping happens after the add, on the same object the list
                            // holds.
                            biud.Location.Type = LocationType.BUILT_TERM;
                        }
                    }
                }
            }
        }
        #endregion
        #region AddLawFirms
        /// <summary>
        /// Adds the human name that follows the first authoring lawyer, within one content-bearing
        /// word in the same sentence, as a further lawyer; later lawyers are not examined.
        /// </summary>
        private void FindChainedLawyerNames()
        {
            InstrumentAttribute attribute = null;
            foreach (InstrumentAttribute att in this.InstrumentAttributes)
            {
                if (att.Type == AttributeType.AuthoringLawyer)
                {
                    attribute = att;
                    break;
                }
            }
            
            if (attribute == null)
                return;
            
            VALTEBEX.VELROVEX.Analyzer.Document.Point point = attribute.Location.End;
            
            // Next built term starting from the lawyer's end in the same sentence.
            BuiltTerm bt = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, point);
            if (bt == null)
                return;
            if (bt.Type != BuiltTermType.HumanName)
                return;
            if (attribute.ContentBearingWordDistanceBetween(bt) > 1)
                return;
            InstrumentAttribute ata = new Lawyer(bt);
            ata.Location.Type = LocationType.INSTR_ATTRIBUTE;
            if (!this.InstrumentAttributes.ContainsElement(ata))
            {
                this.InstrumentAttributes.Add(ata);
            }
        }

        /// <summary>
        /// Pairs a person with the law firm right after them. The first attribute that is a lawyer,
        /// or that sits exactly on a HumanName built term, is taken; if none does, the loop leaves
        /// the last attribute. It must sit on a HumanName built term followed within two
        /// content-bearing words by a LawFirm built term. A law-firm attribute on the name is
        /// rebuilt as a Lawyer, the firm attribute is found or created, and the two are linked with
        /// HasLawyerBefore and HasLawFirmAfter.
        /// </summary>
        private void ReplaceLawFirmAndLawyer()
        {
            int index;
            
            InstrumentAttribute attribute = null;
            for (int i = 0; i < this.InstrumentAttributes.Count; i++)
            {
                attribute = this.InstrumentAttributes[i];
                if (attribute.Type == AttributeType.AuthoringLawyer)
                {
                    break;
                }
                BuiltTerm nameTerm = this.BuiltTerms.FindExactLocation(attribute.Location, out index);
                if (nameTerm != null && nameTerm.Type == BuiltTermType.HumanName)
                {
                    break;
                }
            }

            if (attribute == null)
            {
                return;
            }
            
            BuiltTerm att = this.BuiltTerms.FindExactLocation(attribute.Location, out index);
            if (att == null)
            {
                return;
            }
            
            if (att.Type != BuiltTermType.HumanName)
            {
                return;
            }
            
            VALTEBEX.VELROVEX.Analyzer.Document.Point locPoint = attribute.Location.End;
            BuiltTerm term2 = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, locPoint);
            if (term2 == null)
            {
                return;
            }
            if (term2.Type != BuiltTermType.LawFirm)
            {
                return;
            }
            if (attribute.ContentBearingWordDistanceBetween(term2) > 2)
            {
                return;
            }
            
            // The person had been filed as a law firm; it is swapped for a Lawyer and the list
            // sorted again so position order holds.
            if (attribute.Type == AttributeType.AuthoringLawFirm)
            {
                this.InstrumentAttributes.Remove(attribute);
                attribute = new Lawyer((MainElement)attribute);
                attribute.Location.Type = LocationType.INSTR_ATTRIBUTE;
                this.InstrumentAttributes.Add(attribute);
                this.InstrumentAttributes.SortByLocation();
            }
                
            MainElement term = (MainElement)this.InstrumentAttributes.FindExactLocation(term2.Location, out index);
            InstrumentAttribute att2 = (InstrumentAttribute)term;
            // An attribute of another type already at the firm's location ends the method without
            // linking.
            if ((att2 != null) && (att2.Type != AttributeType.AuthoringLawFirm))
            {
                return;
            }
            
            // A null stays null through the cast, which leads to creating the firm attribute.
            LawFirm lawFirm = (LawFirm)term;
            if (lawFirm == null)
            {
                lawFirm = new LawFirm(term2);
                lawFirm.Location.Type = LocationType.INSTR_ATTRIBUTE;
                this.InstrumentAttributes.Add(lawFirm);
            }
            
            if (!lawFirm.Lawyers.ContainsElement(attribute))
            {
                lawFirm.Lawyers.Add(attribute);
            }
            
            lawFirm.HasLawyerBefore = true;
            attribute.HasLawFirmAfter = true;
        }

        /// <summary>
        /// When the first law firm starts the provision and a human name follows within one
        /// content-bearing word, that name is made a lawyer: an attribute there typed as law firm
        /// is rebuilt as a Lawyer, otherwise a new Lawyer is added. No link to the firm is made
        /// here.
        /// </summary>
        private void FindChainedLawFirmLawyer()
        {
            InstrumentAttribute attribute = null;
            foreach (InstrumentAttribute att in this.InstrumentAttributes)
            {
                if (att.Type == AttributeType.AuthoringLawFirm)
                {
                    attribute = att;
                    break;
                }
            }
            if (attribute == null || attribute.Location.Start.OffsetWord != this.Provision.Location.Start.OffsetWord)
            {
                return;
            }

            VALTEBEX.VELROVEX.Analyzer.Document.Point locPoint = attribute.Location.End;
            BuiltTerm term = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, locPoint);
            if (term == null || term.Type != BuiltTermType.HumanName)
            {
                return;
            }
            if (attribute.ContentBearingWordDistanceBetween(term) > 1)
            {
                return;
            }

            int idx;
            InstrumentAttribute existing = (InstrumentAttribute)this.InstrumentAttributes.FindExactLocation(term.Location, out idx);
            if ((existing != null) && (existing.Type == AttributeType.AuthoringLawFirm))
            {
                this.InstrumentAttributes.Remove(existing);
                existing = new Lawyer((MainElement)existing);
                existing.Location.Type = LocationType.INSTR_ATTRIBUTE;
                this.InstrumentAttributes.Add(existing);
                this.InstrumentAttributes.SortByLocation();
            }
            else
            {
                InstrumentAttribute newAtt = new Lawyer(term);
                newAtt.Location.Type = LocationType.INSTR_ATTRIBUTE;
                if (!this.InstrumentAttributes.ContainsElement(newAtt))
                {
                    this.InstrumentAttributes.Add(newAtt);
                }
            }
        }

        /// <summary>
        /// When the first attribute is a law firm at the provision start, every other law-firm
        /// attribute sitting exactly on a HumanName built term is turned into a Lawyer of that
        /// firm.
        /// </summary>
        private void MakeLawyerFromLawFirm()
        {
            if (this.InstrumentAttributes.Count < 2)
            {
                return;
            }
            InstrumentAttribute head = (InstrumentAttribute)this.InstrumentAttributes.Head;
            if ((this.InstrumentAttributes.Head.Location.Start.OffsetWord != this.Provision.Location.Start.OffsetWord) || 
                (head.Type != AttributeType.AuthoringLawFirm))
            {
                return;
            }
            
            InstrumentAttributeList grayAreaList = new InstrumentAttributeList();
            foreach (InstrumentAttribute existing in this.InstrumentAttributes)
            {
                if (!existing.Equals(head))
                {
                    int idx;
                    if (existing.Type == AttributeType.AuthoringLawFirm)
                    {
                        BuiltTerm term = this.BuiltTerms.FindExactLocation(existing.Location, out idx);
                        if (term != null && term.Type == BuiltTermType.HumanName)
                        {
                            grayAreaList.Add(existing);
                        }
                    }
                }
            }
            
            if (grayAreaList.Count <= 0)
                return;
            
            // Remove(grayAreaList) drops them all before the Lawyer replacements are appended; the
            // list is not sorted again here.
            this.InstrumentAttributes.Remove(grayAreaList);
            foreach (Element element in grayAreaList)
            {
                InstrumentAttribute newAtt = new Lawyer((InstrumentAttribute)element);
                newAtt.Location.Type = LocationType.INSTR_ATTRIBUTE;
                if (!((LawFirm)head).Lawyers.ContainsElement(newAtt))
                {
                    ((LawFirm)head).Lawyers.Add(newAtt);
                }
                this.InstrumentAttributes.Add(newAtt);
                newAtt.HasLawFirmAfter = true;
                head.HasLawyerBefore = true;
            }
        }

        /// <summary>
        /// Cross-provision variant: the provision starts with a law firm that is a LawFirm built
        /// term, and the preceding NOTICE provision's first attribute is a law firm ending on the
        /// notice's last word and sitting on a HumanName built term; that attribute is turned into
        /// a Lawyer in the notice and linked to this firm.
        /// </summary>
        private void MakeLawyerFromLawFirmTwo()
        {
            if (this.InstrumentAttributes.IsEmpty)
            {
                return;
            }
            InstrumentAttribute head = (InstrumentAttribute)this.InstrumentAttributes.Head;
            if ((this.InstrumentAttributes.Head.Location.Start.OffsetWord != this.Provision.Location.Start.OffsetWord) || 
                (head.Type != AttributeType.AuthoringLawFirm))
            {
                return;
            }
            
            int idx;
            BuiltTerm l1 = this.BuiltTerms.FindExactLocation(head.Location, out idx);
            if ((l1 == null) || (l1.Type != BuiltTermType.LawFirm))
            {
                return;
            }
            
            Provision prev = (Provision)this.Provision.Prev;
            if (prev == null || prev.ProvisionType != ProvisionType.NOTICE)
            {
                return;
            }
            if (prev.InstrumentAttributes.IsEmpty)
            {
                return;
            }
            if (!prev.InstrumentAttributes.ContainsAttributeOfType(AttributeType.AuthoringLawFirm))
            {
                return;
            }

            InstrumentAttributeList prevAtts = prev.InstrumentAttributes;
            BuiltTermList prevBT = prev.BuiltTerms;
            
            InstrumentAttribute prevAtt = (InstrumentAttribute)prevAtts.Head;
            if ((prevAtt.Location.End.OffsetWord != prev.Location.End.OffsetWord) || (prevAtt.Type != AttributeType.AuthoringLawFirm))
            {
                return;
            }
            l1 = prevBT.FindExactLocation(prevAtt.Location, out idx);
            if ((l1 == null) || (l1.Type != BuiltTermType.HumanName))
            {
                return;
            }
            // The replacement goes back into the notice's own attribute list.
            prevAtts.Remove(prevAtt);
            InstrumentAttribute innerLawyer = new Lawyer((MainElement)prevAtt);
            innerLawyer.Location.Type = LocationType.INSTR_ATTRIBUTE;
            if (!((LawFirm)head).Lawyers.ContainsElement(innerLawyer))
            {
                ((LawFirm)head).Lawyers.Add(innerLawyer);
            }
            
            prevAtts.Add(innerLawyer);
            innerLawyer.HasLawFirmAfter = true;
            head.HasLawyerBefore = true;
        }

        /// <summary>
        /// Handles a lawyer-then-firm pattern: after each InstrumentLawFirmA or SignatureLawFirm
        /// jargon, a human name directly following and a law firm directly after that are added as
        /// linked Lawyer and LawFirm attributes. With no such jargon, a short preceding notice
        /// carrying InstrumentLawFirmA lets the provision's first built term, when a human name
        /// right before a law-firm attribute, become that firm's lawyer.
        /// </summary>
        private void FindChainedLawyerLawFirm()
        {
            bool found = false;
            foreach (Jargon jgn in this.JargonList)
            {
                if (jgn.HasType(JargonTypes.InstrumentLawFirmA) || jgn.HasType(JargonTypes.SignatureLawFirm))
                {
                    found = true;
                    VALTEBEX.VELROVEX.Analyzer.Document.Point locPoint = jgn.Location.End;
                    BuiltTerm term = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, locPoint);
                    // Content-bearing word distance 0 means no content word lies between the
                    // jargon and the name.
                    if ((term != null) && (term.Type == BuiltTermType.HumanName) && !this.InstrumentAttributes.ContainsElement(term) && (jgn.ContentBearingWordDistanceBetween(term) == 0))
                    {
                        locPoint = term.Location.End;
                        BuiltTerm term2 = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, locPoint);
                        if (((term2 != null) && (term2.Type == BuiltTermType.LawFirm)) && (term.ContentBearingWordDistanceBetween(term2) == 0))
                        {
                            InstrumentAttribute att = new Lawyer((MainElement)term);
                            att.Location.Type = LocationType.INSTR_ATTRIBUTE;
                            if (!this.InstrumentAttributes.ContainsElement(att))
                            {
                                this.InstrumentAttributes.Add(att);
                            }
                            InstrumentAttribute att2 = new LawFirm((MainElement)term2);
                            att2.Location.Type = LocationType.INSTR_ATTRIBUTE;
                            if (!this.InstrumentAttributes.ContainsElement(att2))
                            {
                                this.InstrumentAttributes.Add(att2);
                            }
                            if (!((LawFirm)att2).Lawyers.ContainsElement(att))
                            {
                                ((LawFirm)att2).Lawyers.Add(att);
                            }
                            att2.HasLawyerBefore = true;
                        }
                    }
                }
            }
            if (!found)
            {
                Provision prev = (Provision)this.Provision.Prev;
                // The notice must contain InstrumentLawFirmA and have at most four content-bearing
                // words.
                if ((((prev != null) && (prev.ProvisionType == ProvisionType.NOTICE)) && prev.JargonList.ContainsJargonTypeWithinLocation(prev.Location, JargonTypes.InstrumentLawFirmA)) && (prev.GetContentBearingWordCount() <= 4))
                {
                    if (this.BuiltTerms.IsEmpty)
                    {
                        return;
                    }
                    BuiltTerm firstBt = this.BuiltTerms.Head;
                    if ((firstBt.Type != BuiltTermType.HumanName) || this.InstrumentAttributes.ContainsElement(firstBt))
                    {
                        return;
                    }
                    VALTEBEX.VELROVEX.Analyzer.Document.Point locPoint = firstBt.Location.End;
                    // The law-firm attribute must follow the name in the same sentence with no
                    // content word between them.
                    InstrumentAttribute lawFirmAtt = (InstrumentAttribute)this.InstrumentAttributes.FindElementOfTypeFromInSameSent(LocationType.INSTR_ATTRIBUTE, locPoint);
                    if (((lawFirmAtt == null) || (lawFirmAtt.Type != AttributeType.AuthoringLawFirm)) || (firstBt.ContentBearingWordDistanceBetween(lawFirmAtt) != 0))
                    {
                        return;
                    }
                    InstrumentAttribute att4 = new Lawyer(firstBt);
                    att4.Location.Type = LocationType.INSTR_ATTRIBUTE;
                    if (!this.InstrumentAttributes.ContainsElement(att4))
                    {
                        this.InstrumentAttributes.Add(att4);
                        if (!((LawFirm)lawFirmAtt).Lawyers.ContainsElement(att4))
                        {
                            ((LawFirm)lawFirmAtt).Lawyers.Add(att4);
                        }
                        att4.HasLawFirmAfter = true;
                        lawFirmAtt.HasLawyerBefore = true;
                    }
                }
            }
        }

        /// <summary>
        /// Splits a lone law-firm attribute at its first internal line break when the part before
        /// the break reads as a person: the head becomes a linked Lawyer and the firm starts at the
        /// break. Returns true when a split was made.
        /// </summary>
        private bool BreakLawFirmAtLineBreak()
        {
            if (this.InstrumentAttributes.Count != 1)
            {
                return false;
            }
            InstrumentAttribute att = (InstrumentAttribute)this.InstrumentAttributes.Head;
            // Single sentence, more than one word, typed law firm.
            if (((att.Location.Start.OffsetSentence != att.Location.End.OffsetSentence) || (att.Type != AttributeType.AuthoringLawFirm)) || (att.Location.Start.OffsetWord >= att.Location.End.OffsetWord))
            {
                return false;
            }
            int startWordOffset = att.Location.Start.OffsetWord;
            int endWordOffset = att.Location.End.OffsetWord;
            int sentOffset = att.Location.Start.OffsetSentence;
            Sentence sentence = this.Provision.Sentences[sentOffset];
            UIntArray lineBreaks = sentence.LineBreaks;
            if (lineBreaks.IsEmpty())
            {
                return false;
            }
            // Example: a firm spanning words 3 to 8 with a line break recorded at word 5: the
            // candidate lawyer spans words 3 to 5, and the firm's start is moved to that end
            // point.
            for (int i = startWordOffset + 1; i <= endWordOffset; i++)
            {
                if (!lineBreaks.Contains((uint)i))
                {
                    continue;
                }
                int newEnd = i;
                Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                this.Provision.InitLocation(ref loc, sentOffset, startWordOffset, sentOffset, newEnd);
                BuiltTerm newBT = new BuiltTerm {Location = loc, Provision = att.Provision};

                // Only the first line break inside the span is tried; a failing check returns
                // false without looking at later breaks.
                if (!newBT.IsHumanName() || !newBT.IsBuiltTermCategoryB())
                {
                    return false;
                }

                // The head must start with a Proper jargon and contain neither NegotiatorB nor
                // MarkWithPeriodBefore jargon.
                if (!this.JargonList.ContainsJargonTypeAt(JargonTypes.Proper, loc.Start) || 
                    this.JargonList.ContainsJargonTypeWithinLocation(loc, JargonTypes.NegotiatorB) || 
                    this.JargonList.ContainsJargonTypeWithinLocation(loc, JargonTypes.MarkWithPeriodBefore))
                {
                    return false;
                }
                
                UIntArray originalWordCodes = new UIntArray();
                newBT.GetOriginalWordCodes(ref originalWordCodes);
                
                InstrumentAttribute att2 = new Lawyer(newBT)
                {
                    Location = {Type = LocationType.INSTR_ATTRIBUTE}
                };
                // The firm's start is moved in place, so firm and new lawyer meet at the break.
                att.Location.Start.CopyFrom(loc.End);
                this.InstrumentAttributes.Add(att2);
                
                if (!((LawFirm)att).Lawyers.ContainsElement(att2))
                {
                    ((LawFirm)att).Lawyers.Add(att2);
                }
                // Sorting puts the new lawyer ahead of the shortened firm.
                this.InstrumentAttributes.SortByLocation();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the first single-sentence, multi-word lawyer attribute that has a line break
        /// inside: the head must be a human name starting with a Proper jargon, and the remainder
        /// becomes a second lawyer when it passes the same tests, else it is cut off. Returns true
        /// once a lawyer was cut.
        /// </summary>
        private bool BreakLawyerAtLineBreak()
        {
            foreach (InstrumentAttribute att in this.InstrumentAttributes)
            {
                if (((att.Location.Start.OffsetSentence == att.Location.End.OffsetSentence) && 
                     (att.Type == AttributeType.AuthoringLawyer)) && 
                    (att.Location.Start.OffsetWord < att.Location.End.OffsetWord))
                {
                    int startWordOffset = att.Location.Start.OffsetWord;
                    int endWordOffset = att.Location.End.OffsetWord;
                    int sentOffset = att.Location.Start.OffsetSentence;
                    Sentence sentence = this.Provision.Sentences[sentOffset];
                    UIntArray lineBreaks = sentence.LineBreaks;
                    if (!lineBreaks.IsEmpty())
                    {
                        for (int i = startWordOffset + 1; i <= endWordOffset; i++)
                        {
                            if (lineBreaks.Contains((uint)i))
                            {
                                int newEnd = i;
                                Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                                this.Provision.InitLocation(ref loc, sentOffset, startWordOffset, sentOffset, newEnd);
                                BuiltTerm newBT = new BuiltTerm {Location = loc, Provision = att.Provision};

                                if (!newBT.IsHumanName() || !newBT.IsBuiltTermCategoryB())
                                {
                                    return false;
                                }
                                
                                if (!this.JargonList.ContainsJargonTypeAt(JargonTypes.Proper, loc.Start))
                                {
                                    return false;
                                }
                                
                                // The tail is a copy of the lawyer whose start is moved to the
                                // break.
                                BuiltTerm term2 = new BuiltTerm((MainElement)att);
                                term2.Location.Start.CopyFrom(loc.End);
                                Location loc2 = term2.Location;
                                // A tail that does not read as a person is dropped by ending the
                                // lawyer at the break.
                                if (!this.JargonList.ContainsJargonTypeAt(JargonTypes.Proper, loc2.Start) || !term2.IsHumanName() || !term2.IsBuiltTermCategoryB())
                                {
                                    att.Location.End.CopyFrom(loc.End);
                                    
                                    return true;
                                }
                                InstrumentAttribute att2 = new Lawyer((MainElement)term2)
                                                               {
                                                                   Location = {Type = LocationType.INSTR_ATTRIBUTE}
                                                               };
                                                               
                                att.Location.End.CopyFrom(loc.End);
                                this.InstrumentAttributes.Add(att2);
                                this.InstrumentAttributes.SortByLocation();
                                
                                return true;
                            }
                        }//eof for
                    }//eof if
                }//eof if
            }//eof foreach
            return false;
        }

        /// <summary>
        /// Cuts a trailing part off law firms that are single-sentence, multi-word and not category
        /// A: scanning line breaks from the end backwards, the first one found is used when the
        /// head up to it contains a NegotiatorB jargon and is category B, and the firm then ends at
        /// that break. Every firm is checked, and true means at least one was cut.
        /// </summary>
        private bool RemoveTailFromLawFirm()
        {
            bool breakMade = false;
            foreach (InstrumentAttribute att in this.InstrumentAttributes)
            {
                if ((att.Location.Start.OffsetSentence == att.Location.End.OffsetSentence) && 
                    (att.Type == AttributeType.AuthoringLawFirm)  && 
                     !(new BuiltTerm((MainElement)att).IsBuiltTermCategoryA()) && 
                    (att.Location.Start.OffsetWord < att.Location.End.OffsetWord))
                {
                    int startWordOffset = att.Location.Start.OffsetWord;
                    int endWordOffset = att.Location.End.OffsetWord;
                    int sentOffset = att.Location.Start.OffsetSentence;
                    Sentence sentence = this.Provision.Sentences[sentOffset];
                    UIntArray lineBreaks = sentence.LineBreaks;
                    if (!lineBreaks.IsEmpty())
                    {
                        // The scan starts one word before the end and stops before the start word,
                        // so breaks at either edge are not used.
                        for (int i = endWordOffset - 1; i > startWordOffset; i--)
                        {
                            if (lineBreaks.Contains((uint)i))
                            {
                                int newEnd = i;
                                Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                                this.Provision.InitLocation(ref loc, sentOffset, startWordOffset, sentOffset, newEnd);
                                BuiltTerm newBT = new BuiltTerm {Location = loc, Provision = att.Provision};
                                if (!this.JargonList.ContainsJargonTypeWithinLocation(loc, JargonTypes.NegotiatorB) || !newBT.IsBuiltTermCategoryB())
                                {
                                    break;
                                }
                                att.Location.End.CopyFrom(loc.End);
                                breakMade = true;
                                break;
                            }
                        }//eof for
                    }//eof if
                }//eof if
            }
            return breakMade;
        }

        /// <summary>
        /// Inside a copy-to block, turns capitalized terms next to AddressFollows jargon into
        /// law-firm attributes: a term starting within one word after the jargon is widened back to
        /// the jargon's start; otherwise a term lying inside the jargon and starting with it is
        /// taken unchanged. Terms overlapping existing attributes either way are skipped.
        /// </summary>
        private void FindLawFirmsByPrefix()
        {
            if (this.Provision.IsWithinCopyToBlock())
            {
                MainElement be;
                foreach (Jargon jargon in this.JargonList)
                {
                    if (jargon.HasType(JargonTypes.AddressFollows))
                    {
                        VALTEBEX.VELROVEX.Analyzer.Document.Point point = jargon.Location.End;
                        be = this.CapitalizedTerms.FindElementOfTypeFromInSameSent(LocationType.CAPS, point);
                        if ((be != null) && (jargon.GetWordDistance(be) <= 1) && !this.InstrumentAttributes.ContainsWithinLocation(be.Location) && !this.InstrumentAttributes.ContainsLocationWithin(be.Location))
                        {
                            BuiltTerm newBldTerm = new BuiltTerm(be);
                            newBldTerm.Location.Start.CopyFrom(jargon.Location.Start);
                            this.CreateNewAttribute(newBldTerm, AttributeType.AuthoringLawFirm);
                        }
                        else
                        {
                            int idx;
                            // FindLocationWithin looks for a capitalized term lying within the
                            // jargon's location.
                            be = this.CapitalizedTerms.FindLocationWithin(jargon.Location, out idx);
                            if (((be != null) && (jargon.Location.Start == be.Location.Start)) && (!this.InstrumentAttributes.ContainsWithinLocation(be.Location) && !this.InstrumentAttributes.ContainsLocationWithin(be.Location)))
                            {
                                BuiltTerm newBldTerm = new BuiltTerm(be);
                                
                                CreateNewAttribute(newBldTerm, AttributeType.AuthoringLawFirm);
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region GoverningLaw
        /// <summary>
        /// Sets the instrument's HasPreferredGovLawProvision and the provision's
        /// IsPreferredGoverningLaw when the subtitle carries a Preferred jargon; it returns true
        /// then even if no instrument ancestor exists.
        /// </summary>
        private bool CheckForPreferredGoverningLaw()
        {
            bool found = false;
            if ((this.Provision.SubTitle != null) && this.JargonList.ContainsJargonTypeWithinLocation(this.Provision.SubTitle.Location, JargonTypes.Preferred))
            {
                found = true;
                StorageSourceElement ancestor = this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                if (ancestor != null)
                {
                    Instrument instr = (Instrument)ancestor;
                    instr.HasPreferredGovLawProvision = true;
                    this.Provision.IsPreferredGoverningLaw = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Adds a GoverningLaw attribute for each state, jurisdiction or country built term of a
        /// governing-law provision in a governing-law instrument type, or of any ARTICLES
        /// provision, and records the first such provision with GoverningLawA jargon on the
        /// document.
        /// </summary>
        private void FindGoverningLaw()
        {
            bool found = false;
            if (!(this.Provision.IsGoverningLawProvision && this.Provision.IsInInstrumentOfAnyType(Instrument.GoverningLawInstrumentType)))
            {
                if (this.Provision.SubInstrumentType != SubInstrumentType.ARTICLES)
                {
                    return;
                }
            }
            
            foreach (BuiltTerm bt in this.BuiltTerms)
            {
                if (((bt.Type == BuiltTermType.State) || (bt.Type == BuiltTermType.Jurisdiction)) || (bt.Type == BuiltTermType.Country))
                {
                    if (!this.InstrumentAttributes.ContainsElement(bt))
                    {
                        // FindGoverningLawInBuiltTerm may narrow the attribute to a jargon inside
                        // the term.
                        InstrumentAttribute att = this.FindGoverningLawInBuiltTerm(bt);
                        att.Location.Type = LocationType.INSTR_ATTRIBUTE;
                        this.InstrumentAttributes.Add(att);
                        found = true;
                    }
                }
            }
            // Document.GoverningLawProvision is set once; later provisions do not replace it.
            if ((found && this.Provision.IsGoverningLawProvision) && 
                ((Document.GoverningLawProvision == null) && this.Provision.ContainsJargon(JargonTypes.GoverningLawA)))
            {
                Document.GoverningLawProvision = this.Provision;
            }
        }

        /// <summary>
        /// Finds governing law phrased in a sentence when no GoverningLaw attribute exists yet and
        /// the instrument type allows it, or in ARTICLES. A place built term counts when a State
        /// jargon sits just before it in the same sentence and a self-reference appears before that
        /// jargon or after the term; failing that, a State jargon right after a StateOf jargon,
        /// itself after GoverningLawA in the same sentence, counts. Results set the document's main
        /// or ancillary governing-law provision.
        /// </summary>
        private void FindGoverningLawInSentence()
        {
            bool found = false;
            if (this.InstrumentAttributes.ContainsAttributeOfType(AttributeType.GoverningLaw) || 
                !this.Provision.IsInInstrumentOfAnyType(Instrument.SentenceGoverningLawType))
            {
                if (this.Provision.SubInstrumentType != SubInstrumentType.ARTICLES)
                {
                    return;
                }
            }
            
            foreach (BuiltTerm bt in this.BuiltTerms)
            {
                if (((bt.Type == BuiltTermType.State) || (bt.Type == BuiltTermType.Jurisdiction)) || 
                    (bt.Type == BuiltTermType.Country))
                {
                    Jargon Stateinc = this.JargonList.FindJargonTypeBefore(JargonTypes.State, bt.Location.End);
                    // Example: State jargon and built term in one sentence with two
                    // content-bearing words between them pass; three do not, unless the term
                    // overlaps the jargon on its left side.
                    if (((Stateinc != null) && 
                        (Stateinc.Location.Start.OffsetSentence == bt.Location.Start.OffsetSentence)) && 
                        ((Stateinc.ContentBearingWordDistanceBetween(bt) <= 2) || 
                        bt.Location.OverlappedOnLeftSide(Stateinc.Location)) && 
                        (this.SearchSelfReferenceBefore(Stateinc) || this.SearchSelfReferenceAfter(bt)))
                    {
                        InstrumentAttribute att = this.FindGoverningLawInBuiltTerm(bt);
                        att.Location.Type = LocationType.INSTR_ATTRIBUTE;
                        this.InstrumentAttributes.Add(att);
                        found = true;
                    }
                }
            }
            
            if (!found)
            {
                foreach (Jargon jargon in this.JargonList)
                {
                    if (jargon.HasType(JargonTypes.State))
                    {
                        Jargon law1 = this.JargonList.FindJargonTypeBefore(JargonTypes.StateOf, jargon.Location.Start, 1);
                        if ((law1 != null) && (law1.Location.Start.OffsetSentence == jargon.Location.Start.OffsetSentence))
                        {
                            Jargon law = this.JargonList.FindJargonTypeBefore(JargonTypes.GoverningLawA, law1.Location.Start);
                            if ((law != null) && (law.Location.Start.OffsetSentence == law1.Location.Start.OffsetSentence))
                            {
                                if (this.Provision.IsGoverningLawProvision || this.HasGoverningLawSelfReference(law.Location.Start))
                                {
                                    // The attribute spans from the StateOf jargon to the end of
                                    // the State jargon.
                                    InstrumentAttribute att2 = new GoverningLaw((MainElement)law1);
                                    att2.Location.End.CopyFrom(jargon.Location.End);
                                    att2.Location.Type = LocationType.INSTR_ATTRIBUTE;
                                    if (!this.InstrumentAttributes.ContainsElement(att2))
                                    {
                                        this.InstrumentAttributes.Add(att2);
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // A governing-law provision becomes the main one if none is set; any other qualifying
            // provision becomes the ancillary one while neither is set.
            if ((found && this.Provision.IsGoverningLawProvision) && 
                ((Document.GoverningLawProvision == null) && 
                this.Provision.ContainsJargon(JargonTypes.GoverningLawA)))
            {
                Document.GoverningLawProvision = this.Provision;
            }
            else if (found && !this.Provision.IsGoverningLawProvision && 
                ((Document.GoverningLawProvision == null) && 
                (Document.AncillaryGoverningLawProvision == null) && 
                this.Provision.ContainsJargon(JargonTypes.GoverningLawA)))
            {
                Document.AncillaryGoverningLawProvision = this.Provision;
            }
        }

        /// <summary>
        /// True when a GoverningLawA jargon before the given jargon, in the same sentence, has a
        /// self-reference in front of it per HasGoverningLawSelfReference.
        /// </summary>
        private bool SearchSelfReferenceBefore(Jargon lawJargon)
        {
            Jargon lawJgn = this.JargonList.FindJargonTypeBefore(JargonTypes.GoverningLawA, lawJargon.Location.Start);
            if (lawJgn == null)
            {
                return false;
            }
            if (lawJgn.Location.Start.OffsetSentence != lawJargon.Location.Start.OffsetSentence)
            {
                return false;
            }
            if (!this.HasGoverningLawSelfReference(lawJgn.Location.Start))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when a GoverningLawA jargon follows the term in the same sentence and a Venue
        /// jargon after it has an Of jargon somewhere before it, or a StateThe jargon at limit 1
        /// before it reading "the".
        /// </summary>
        private bool SearchSelfReferenceAfter(BuiltTerm stateBuiltTerm)
        {
            bool found = false;
            Jargon only = null;
            
            Jargon law = this.JargonList.FindJargonTypeFrom(JargonTypes.GoverningLawA, stateBuiltTerm.Location.End);
            if (law == null)
            {
                return false;
            }
            
            if (law.Location.Start.OffsetSentence != stateBuiltTerm.Location.Start.OffsetSentence)
            {
                return false;
            }
            
            Jargon of = this.JargonList.FindJargonTypeFrom(JargonTypes.Venue, law.Location.End);
            if (of != null)
            {
                only = this.JargonList.FindJargonTypeBefore(JargonTypes.Of, of.Location.Start);
                
                if (only == null)
                {
                    only = this.JargonList.FindJargonTypeBefore(JargonTypes.StateThe, of.Location.Start, 1);
                    // Case-insensitive ordinal comparison; StateThe jargon with any other text is
                    // discarded.
                    if ((only != null) && (string.Compare(only.GetElementText(), "the", StringComparison.OrdinalIgnoreCase) != 0))
                    {
                        only = null;
                    }
                }
                if (only != null)
                {
                    found = true;
                }
            }

            
            return found;
        }

        /// <summary>
        /// Looks for a Venue jargon before the point with an Of jargon, or a StateThe reading "the"
        /// at limit 1, in front of it; embedded provisions with no local venue look in their parent
        /// provision before their own start, where only an Of jargon counts.
        /// </summary>
        private bool HasGoverningLawSelfReference(Point locPoint)
        {
            bool found = false;
            Provision searchProvision = null;
            Jargon elementData1 = this.JargonList.FindJargonTypeBefore(JargonTypes.Venue, locPoint);
            Jargon elementData2 = null;

            if ((elementData1 == null) && this.Provision.IsEmbedded)
            {
                searchProvision = this.Provision.GetParentProvision(true);
                
                if (searchProvision != null)
                {
                   elementData2 = searchProvision.JargonList.FindJargonTypeBefore(JargonTypes.Venue, this.Provision.Location.Start);
                }
            }
            
            if (elementData1 != null)
            {
                Jargon of = this.JargonList.FindJargonTypeBefore(JargonTypes.Of, elementData1.Location.Start);
                if (of == null)
                {
                    of = this.JargonList.FindJargonTypeBefore(JargonTypes.StateThe, elementData1.Location.Start, 1);
                    if ((of != null) && (string.Compare(of.GetElementText(), "the", StringComparison.OrdinalIgnoreCase) != 0))
                    {
                        of = null;
                    }
                }
                if (of != null)
                {
                    found = true;
                }
            }
            else if (searchProvision != null && elementData2 != null)
            {
                Jargon prepositionOf = searchProvision.JargonList.FindJargonTypeBefore(JargonTypes.Of, elementData2.Location.Start);
                if (prepositionOf != null)
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Copies each date of an introductory or unknown-type provision in a contract-date
        /// instrument type into its instrument's InstrumentDates, in list order.
        /// </summary>
        private void FindContractDates()
        {

            if (!this.Provision.IsInInstrumentOfAnyType(Instrument.ContractDateInstrumentType) || 
                ((this.Provision.SubInstrumentType != VALTEBEX.VELROVEX.Analyzer.Document.SubInstrumentType.UNKNOWN) && 
                 (this.Provision.SubInstrumentType != VALTEBEX.VELROVEX.Analyzer.Document.SubInstrumentType.INTRODUCTION)) || 
                this.Provision.Dates.IsEmpty)
            {
                return;
            }
            
            // The GetAncestor result is cast and used directly, so the provision needs an
            // instrument ancestor.
            Instrument instrument = (Instrument)this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
            DateList localDates = this.Provision.Dates;
            
            foreach (Date date in localDates)
            {
                instrument.InstrumentDates.Add(date);
            }
        }


        #endregion
        #region Utilities
        /// <summary>
        /// Shorthand for law firms and lawyers, passing no optional element.
        /// </summary>
        private void CreateNewAttribute(BuiltTerm element, AttributeType type)
        {
            this.CreateNewAttribute(element, type, null);
        }

        /// <summary>
        /// Wraps a built term as a LawFirm, Lawyer or Party attribute typed INSTR_ATTRIBUTE, logs
        /// it and adds it, unless the element is already an attribute; type must be one of these
        /// three, as att is used right after the switch.
        /// </summary>
        private void CreateNewAttribute(BuiltTerm element, AttributeType type, MainElement optionalEl)
        {
            if (!this.InstrumentAttributes.ContainsElement(element))
            {
                InstrumentAttribute att = null;
                
                switch (type)
                {
                    case AttributeType.AuthoringLawFirm:
                        att = new LawFirm(element);
                        break;
                    
                    case AttributeType.AuthoringLawyer:
                        att = new Lawyer(element);
                        break;
                    
                    case AttributeType.Party:
                        att = new Party(element, optionalEl);
                        break;
                }
                att.Location.Type = LocationType.INSTR_ATTRIBUTE;
                
                Logger.Logger.LogStageFormat(LogStage.IDENTIFY_INSTRUMENT_ATTRIBUTES, "New Attribute: '{0}'", new object[] { 
                    att.GetElementText()
                });
                this.InstrumentAttributes.Add(att);
            }
        }

        /// <summary>
        /// Picks what a GoverningLaw attribute wraps: an InParen jargon inside the built term
        /// first, then a Company jargon, else the built term itself; callers set the location type.
        /// </summary>
        private InstrumentAttribute FindGoverningLawInBuiltTerm(BuiltTerm currentBuiltTerm)
        {
            int idx;
            Jargon firstJargon = this.Provision.JargonList.FindJargonTypeWithinLocation(currentBuiltTerm.Location, JargonTypes.InParen, out idx);
            if (firstJargon == null)
            {
                firstJargon = this.JargonList.FindJargonTypeWithinLocation(currentBuiltTerm.Location, JargonTypes.Company, out idx);
            }
            if (firstJargon != null)
            {
                return new GoverningLaw((MainElement)firstJargon);
            }
            return new GoverningLaw((MainElement)currentBuiltTerm);
        }
        
        /// <summary>
        /// Lawyers flagged IsEndingEsqLawyer that no law firm in attList lists are turned into law
        /// firms in their own provision's InstrumentAttributes, at the same index; attList itself
        /// is not changed.
        /// </summary>
        private void MakeLawFirmFromUnassignedLawyer(InstrumentAttributeList attList)
        {
            InstrumentAttributeList handledLFs = new InstrumentAttributeList();
            foreach (InstrumentAttribute att in attList)
            {
                if (att is LawFirm)
                    handledLFs.Add(att);
            }
            
            foreach (InstrumentAttribute att in attList)
            {
                if (att is Lawyer)
                {
                    if (((Lawyer)att).IsEndingEsqLawyer)
                    {
                        // check if its assigned to a firm
                        bool assigned = false;
                        foreach (InstrumentAttribute item in handledLFs)
                        {
                            if (((LawFirm)item).Lawyers.ContainsElement(att))
                            {
                                assigned = true;
                                break;
                            }
                        }
                        
                        if (!assigned)
                        {
                            Provision prov = att.Provision;
                            
                            // IndexOf is checked against -1, so an attribute no longer in its
                            // provision's list is left alone.
                            int idx = prov.InstrumentAttributes.IndexOf(att);
                            if (-1 != idx)
                            {
                                prov.InstrumentAttributes.RemoveAt(idx);
                                prov.InstrumentAttributes.Insert(idx, new LawFirm((MainElement)att));
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
