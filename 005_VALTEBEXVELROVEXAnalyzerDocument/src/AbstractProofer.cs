using System;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Abstract Class which implements the methods associated with the proofing
    /// functionality.
    /// </summary>
    public abstract class AbstractProofer : IProofSequence
    {
        private Document m_document;

        /// <summary>
        /// The Document object which is the focus of the IProofSequence object.
        /// </summary>
        public Document Document { get { return m_document; } }

        private CrossReferenceList m_crossReferences;

        /// <summary>
        /// CrossReferenceList containing the Cross References associated with Document.  May be
        /// Empty.
        /// </summary>
        public CrossReferenceList CrossReferences
        {
            get { return m_crossReferences; }
        }

        private CrossReferenceList m_provisionReferences;

        /// <summary>
        /// CrossReferenceList containing the Provision, CrossDoc and Law References associated
        /// with Document.  May be Empty.
        /// </summary>
        public CrossReferenceList ProvisionReferences
        {
            get { return m_provisionReferences; }
        }

        private CrossReferenceList m_attachReferences;

        /// <summary>
        /// CrossReferenceList containing the Attachment References associated with Document.
        /// May be Empty.
        /// </summary>
        public CrossReferenceList AttachReferences
        {
            get { return m_attachReferences; }
        }

        private CrossReferenceList m_attachTemplateReferences;

        /// <summary>
        /// CrossReferenceList containing the Contract Express Document Template Attachment
        /// References associated with Document.  May be Empty.
        /// </summary>
        public CrossReferenceList AttachTemplateReferences
        {
            get { return m_attachTemplateReferences; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document"></param>
        protected AbstractProofer(Document document)
        {
            // A null document is rejected here, so every proofing stage can use Document and the
            // four reference lists without null checks.
            if (document != null)
            {
                m_document = document;
                m_provisionReferences = new CrossReferenceList();
                m_attachReferences = new CrossReferenceList();
                m_crossReferences = new CrossReferenceList();
                m_attachTemplateReferences = new CrossReferenceList();
            }
            else throw new ArgumentException(@"Proof Error: Document object is null");
        }

        /// <summary>
        /// Locate the 'xxx shall be defined'
        /// </summary>
        /// <remarks>
        /// This is intended for USC corrections and is not a complete feature.
        /// </remarks>
        public virtual void FindGeneralDefinitionReferences()
        {
            Logger.Logger.Debug(@"Start: Find General Definition references");

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_10, System.Threading.Thread.CurrentThread.ManagedThreadId));

            // Walks sibling instruments from the first child; every child of Document must be an
            // Instrument or the cast throws.
            for (Instrument inst = (Instrument)Document.GetChild(0);
                inst != null; inst = (Instrument)inst.Next)
                inst.DoOnChildren(SourceElementFunction.FIND_GDR, new object[]{inst});

            Logger.Logger.Debug(@"Finish: Find General Definition references");
        }

        public virtual void FlagIncompletions()
        {
            Logger.Logger.Debug(@"Start: Find Incompletions");

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_11, System.Threading.Thread.CurrentThread.ManagedThreadId));

            //Capture any provisions with terms that we may need to check
            if (Document.FlagIncompletions)
            {
                // Cover page, skipped and titled instrument provisions are handled separately
                // below, and each is also recorded in ExtraOpenissuesProvs.
                Document.DoOnChildren(SourceElementFunction.FLAG_INCOMPLETIONS, Document);

                foreach (Provision prov in Document.CoverPageProvisions)
                {
                    Document.ExtraOpenissuesProvs.Add(prov);
                    prov.FlagIncompletions();
                }

                //Skipped provision may contain terms we may need to check...
                foreach (Provision prov in Document.SkippedProvisions)
                {
                    Document.ExtraOpenissuesProvs.Add(prov);
                    prov.FlagIncompletions();
                }

                ElementList instList = new ElementList();

                Document.AddToList(instList, SourceElementType.INSTRUMENT, LocationType.NULL);

                foreach (Element el in instList)
                {
                    if (el is Instrument && ((Instrument)el).Title != null && el.Provision != null)
                    {
                        Document.ExtraOpenissuesProvs.Add(el.Provision);
                        el.Provision.FlagIncompletions();

                        // Follows the title provision through its continuation provisions and
                        // stops at the first node that is not a continuation.
                        for (TreeNode node = el.Provision.Next;
                            node != null && node.Provision != null && node.Provision.IsContinuation;
                            node = node.Next)
                        {
                            Document.ExtraOpenissuesProvs.Add(node.Provision);
                            node.Provision.FlagIncompletions();
                        }
                    }
                }
            }

            Logger.Logger.Debug(@"Finish: Find Incompletions");
        }

        /// <summary>
        /// Create User-specified Labels
        /// </summary>
        /// <remarks>
        /// This function not used at present
        /// </remarks>
        public virtual void CreateLabels()
        {
            Logger.Logger.Debug(@"Start: Create labels");

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_12, System.Threading.Thread.CurrentThread.ManagedThreadId));

            Document.DoOnChildren(SourceElementFunction.MAKE_LABEL);
            
            Logger.Logger.Debug(@"Finish: Create labels");
        }

        /// <summary>
        /// Move the ProvReference, CrossDoc and LawReference information from Document to
        /// the ProofSequence
        /// </summary>
        public virtual void AddProvisionCrossDocLawReferences()
        {
            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_13, System.Threading.Thread.CurrentThread.ManagedThreadId));

            Document.AddToList(ProvisionReferences, SourceElementType.SUBPROVISION, LocationType.PROVISION_REF);
            Document.AddToList(ProvisionReferences, SourceElementType.SUBPROVISION, LocationType.CROSSDOC_REF);
            Document.AddToList(ProvisionReferences, SourceElementType.SUBPROVISION, LocationType.LAW_REF);

            // Three reference kinds are gathered into one list, so it is re-sorted by location to
            // restore document order.
            ProvisionReferences.SortByLocation();
        }

        /// <summary>
        /// Move the Attachment Reference information from Document to the IProofSequence
        /// </summary>
        public virtual void AddAttachmentReferences()
        {
            Document.AddToList(AttachReferences, SourceElementType.SUBPROVISION, LocationType.ATTACHMENT_REF);

            AttachReferences.SortByLocation();
        }

        /// <summary>
        /// Move the Contract Express Template Attachment Reference information from Document
        /// to the IProofSequence
        /// </summary>
        public virtual void AddAttachTemplateReferences()
        {
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                // Unlike the other Add methods, this fills the Document's own list, not this
                // proofer's AttachTemplateReferences, which stays empty.
                Document.AddToList(Document.AttachTemplateReferences, SourceElementType.SUBPROVISION, LocationType.CE_ATTACH_TEMPLATE);

                Document.AttachTemplateReferences.SortByLocation();
            }
        }

        /// <summary>
        /// Move the cross references from both the ProvisionReferences and AttachReferences
        /// list to the CrossReferences list
        /// </summary>
        public virtual void UpdateCrossReferences()
        {
            // Must run after AddProvisionCrossDocLawReferences and AddAttachmentReferences, since
            // it copies whatever those lists hold at this point.
            CrossReferences.CopyFrom((LazyLoadList<Element>)ProvisionReferences);

            CrossReferences.CopyFrom((LazyLoadList<Element>)AttachReferences);

            /*Alien Sec Refs are always collected. Hence, they are updated here 
            unlike remaining foreign elements*/

            CrossReferences.CopyFrom((LazyLoadList<Element>)Document.AlienSecReferences);

            // Merging three separately sorted lists breaks overall order, so the combined list is
            // sorted again.
            CrossReferences.SortByLocation();
        }

        /// <summary>
        /// Associate Instruments, SubInstruments and Sections with their references
        /// </summary>
        public virtual void LinkSectionReferencesToSections()
        {
            Logger.Logger.Debug(@"Start: Link secrefs to sections");

            // Relies on CrossReferences having been filled by UpdateCrossReferences; in proofers
            // that skip that stage the list may be empty and nothing is linked.
            CrossReferences.FixupReferences();

            Logger.Logger.Debug(@"Finish: Link secrefs to sections");
        }

        /// <summary>
        /// Associate defined terms with their definitions
        /// </summary>
        public virtual void LinkDefinedTermsToDefinitions()
        {
            if (Document.NoDtlFixup)
            {
                Logger.Logger.Debug(@"warning: ignoring defined term label fixup"); 
                return;
            }

            Logger.Logger.Debug(@"Start: Link Defined terms to defined term labels"); 

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_15, System.Threading.Thread.CurrentThread.ManagedThreadId));

            // Definitions are collected for every instrument before any matching, so every
            // instrument's definition list is filled before the matching loop runs.
            for (Instrument inst = (Instrument)Document.GetChild(0);
                inst != null; inst = (Instrument)inst.Next)
                inst.AddToList(inst.InstrumentDefinitions, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

            for (Instrument inst = (Instrument)Document.GetChild(0);
                inst != null; inst = (Instrument)inst.Next)
            {
                //Create a masterlist of all the Defined terms in the document
                inst.BuildCompleteListOfDifinitions();

                //Create the instrument's Definition section, which in turn creates Provisions,
                //Subprovisions and adds them to the parent document
                //If we are not determine defined terms outside the definition section, 
                //then we do not need to create the Definition section again
                if (!Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                {
                    inst.BuildADefinitionSection();
                }

                /*Collect the defined terms from ALL sections of the instrument.
                 * This is to determine what are defined together new section so as 
                 * to make sure that the defined terms will be used to build userMasterphrases.
                 * required for AS/NZ, but ignored for other jurisdictions
                 */
                if (!Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                {
                    for (SubInstrument subInst = (SubInstrument)inst.GetChild(0);
                        subInst != null; subInst = (SubInstrument)subInst.Next)
                    {
                        foreach (Provision prov in subInst.ProvisionList)
                        {
                            foreach (string DefinedTermTemp in prov.DefinedTermsText)
                            {
                                inst.tempDefinedTerms.Add(DefinedTermTemp);
                            }
                        }
                    }
                }
            }

            // Only the first instrument is matched against the Document's alien defined terms;
            // later instruments match against their own definitions only.
            for (Instrument inst = (Instrument)Document.GetChild(0);
                inst != null; inst = (Instrument)inst.Next)
                if (inst == (Instrument)Document.GetChild(0))
                    inst.MatchDefinedTermsToDefinitions(Document.AlienDefinedTerms);
                else
                    inst.MatchDefinedTermsToDefinitions();

            // InstrumentDefinitions is only needed for matching and is cleared afterwards, so
            // running this stage again rebuilds it from scratch.
            for (Instrument inst = (Instrument)Document.GetChild(0);
                inst != null; inst = (Instrument)inst.Next)
                inst.InstrumentDefinitions.Clear();

            Logger.Logger.Debug(@"Finish: Link Defined terms to defined term labels");
        }

        /// <summary>
        /// Eliminate ORPHANED_ memory instances
        /// </summary>
        public virtual void RemoveExcusedOrphans()
        {
            // Passed by ref so the call can replace the proofer's own provision and attachment
            // lists.
            CrossReferences.RemoveExcusedOrphans(ref m_provisionReferences, ref m_attachReferences);
        }

        /// <summary>
        /// Eliminate the source of duplicate orphaned targets
        /// </summary>
        public virtual void FlagDuplicateOrphans()
        {
            CrossReferences.FlagOrphans(ErrorType.NO_SOURCE, Document);
        }

        /// <summary>
        /// Update the ErrorFlags for Orphans and Duplicates
        /// </summary>
        public virtual void MakeErrorFlags()
        {
            Logger.Logger.Debug(@"Start: Make Error flags");
            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_16, System.Threading.Thread.CurrentThread.ManagedThreadId));
            ProvisionReferences.FlagNotThisError(Document);
            AttachReferences.FlagNotThisError(Document);
            ProvisionReferences.SetAttributes(Document);
            AttachReferences.SetAttributes(Document);
            // Runs after flags and attributes are set on the attachment references, so those steps
            // still see the non-absolute entries.
            AttachReferences.LeaveOnlyAbsolute();

            SourceElementList allSources = new SourceElementList();
            MainElementList allAttachments = new MainElementList();

            // allAttachments is filled here, but the duplicate and orphan checks below run on
            // allSources only.
            allSources.FillAttachmentList(Document, ref allAttachments);

            allSources.FlagDuplicates(Document, true);
            allSources.FlagOrphans(Document);

            // Runs after the source orphan flags are set, so those flags still see the attachment
            // references that are about to be removed.
            AttachReferences.EliminateOrphans();

            Logger.Logger.Debug(@"Finish: Make Error Flags");
        }

        /// <summary>
        /// Match the clause limits of the Document's children
        /// </summary>
        public virtual void MatchClauses()
        {
            Logger.Logger.Debug(@"Start: Match clauses");

            Document.DoOnChildren(SourceElementFunction.MATCH_CLAUSE_LIMITS);

            Logger.Logger.Debug(@"Finish: Match clauses");
        }

        /// <summary>
        /// Clear lists that are no longer needed
        /// </summary>
        /// <remarks>
        /// These lists have colelcted items as we have parsed the document.  Once we perform the
        /// item-level proofing, we do not need the lists any more.
        /// </remarks>
        public virtual void ClearLists()
        {
            Document.DoOnChildren(SourceElementFunction.CLEAR_INTERMEDIATE_LISTS);
        }

        /// <summary>
        /// Phrase analysis
        /// </summary>
        /// <remarks>Performs CMP (Conforming and Master Phrasing) </remarks>
        public virtual void AnalyzePhrases()
        {
            Logger.Logger.Debug(@"Start: Find Phrases");

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_17, System.Threading.Thread.CurrentThread.ManagedThreadId));

            // Master phrases are built first, then user master phrases, then conforming phrases;
            // this order is kept here.
            new MasterPhraseBuilder(Document).CreateMasterPhrases();
            new UserMasterPhraseBuilder(Document).CreateUserMasterPhrases();
            new ConformingPhraseBuilder(Document).CreateConformPhrases();

            Logger.Logger.Debug(@"Finish: Find Phrases");
        }

        /// <summary>
        /// Sort the ErrorFlags of the Document
        /// </summary>
        public virtual void SortErrorFlags()
        {
            Document.ErrorFlags.SortInstances();
        }

        /// <summary>
        /// Insert bookmarks in the input LEGALDOCML document
        /// </summary>
        /// <remarks>
        /// If the bookmark file is provided in the input
        /// </remarks>
        public virtual void InsertBookmarks()
        {
            // The stage event is sent only when a bookmark file is given, so no STAGE_18 event is
            // raised without one.
            if (!string.IsNullOrEmpty(Document.BookmarkFile))
            {
                Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_18, System.Threading.Thread.CurrentThread.ManagedThreadId));

                Logger.Logger.Debug(@"Start: Insert Document.bookmarks");

                Document.InsertDocumentBookmarks();

                Logger.Logger.Debug(@"Finish: Insert document bookmarks");
            }
        }

        /// <summary>
        /// Find terms external to the Document JD
        /// </summary>
        public virtual void CollectExternalReferences()
        {
            Logger.Logger.Debug(@"Start: Collect external references");

            Document.DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STAGE_21, System.Threading.Thread.CurrentThread.ManagedThreadId));

            Document.BuildExternalList();
            Document.BuildLawReferencesList();
            Document.PrepareLinkScreen();

            Logger.Logger.Debug(@"Finish: Collect external references");
        }
    }
}
