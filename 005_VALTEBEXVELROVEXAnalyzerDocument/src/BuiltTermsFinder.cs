/*
 * Turns a provision's capitalized terms into built terms. Candidates are seeded from capitalized
 * terms that hold built jargon, then split at capitalization, BIUD, law-firm, human-name, jargon,
 * litigation and joint-conjunction boundaries, rejoined, filtered, and finally categorized into
 * the provision's BuiltTerms, reference lists and instrument attributes. FindBuiltTerms is the
 * entry point and fixes the order of these stages. Each stage reads and rewrites m_candidateList,
 * and several splitting stages also record new pieces in m_brokenTermsList, which MergeComponents
 * consumes. Every list property reads through the Provision, so stages edit its capitalized and
 * defined terms in place. Two static maps translate jargon types into built-term types, and
 * address, company-description and jurisdiction passes run last over the finished built terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Each instance serves one Provision: the constructor fixes the provision and creates empty
    /// working lists, and FindBuiltTerms then drives every stage against them, so the private
    /// methods assume both working lists already exist.
    /// </summary>
    public class BuiltTermsFinder
    {
        #region Properties

        /// <summary>
        /// Every list property below dereferences this field without a null check, so it must hold
        /// a provision before FindBuiltTerms or any property is used; the setter swaps the source
        /// of all lists at once.
        /// </summary>
        private Provision m_provision;

        public Provision Provision
        {
            get { return m_provision; }
            set { m_provision = value; }
        }

        /// <summary>
        /// No copy is made here; removals through this property go to whatever list the provision's
        /// CapitalizedTerms returns, so the splitting stages change the provision's own capitalized
        /// terms.
        /// </summary>
        public MainElementList CapitalizedTerms
        {
            get { return this.Provision.CapitalizedTerms; }
        }

        /// <summary>
        /// Splitting stages remove original candidate locations from this list alongside
        /// CapitalizedTerms, while CheckPrecedingJargon and ProcessNotBTCandidate add new
        /// DefinedTerm entries for rejected candidates.
        /// </summary>
        public DefinedTermList DefinedTerms
        {
            get { return this.Provision.DefinedTerms; }
        }

        /// <summary>
        /// Source of every jargon lookup; FindBuiltTerms returns at once when it is empty, because
        /// baseline candidates require built jargon inside them.
        /// </summary>
        public JargonList JargonList
        {
            get { return this.Provision.JargonList; }
        }

        /// <summary>
        /// Same list that BreakUpAtBIUDChanges also reaches through Provision.BiudList; it supplies
        /// both the BIUD terms inside a candidate and the per-word BIUD lookup.
        /// </summary>
        public ElementList BiudList
        {
            get { return this.Provision.BiudList; }
        }

        /// <summary>
        /// Destination for finalized built terms; the stand-alone, law-firm, company-description
        /// and jurisdiction passes also read it to avoid adding terms that are already present.
        /// </summary>
        public BuiltTermList BuiltTerms
        {
            get { return this.Provision.BuiltTerms; }
        }

        /// <summary>
        /// Receives authoring-lawyer, law-firm, party and address attributes; CreateNewAttribute
        /// checks it first, so an element gets at most one attribute through that method.
        /// </summary>
        public InstrumentAttributeList InstrumentAttributes
        {
            get { return this.Provision.InstrumentAttributes; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Lookup from the build jargon chosen for a candidate to its BuiltTermType, used by
        /// FinalizeBuiltTerm and, first, by FinalizeStandAloneBT; keys that map to Unknown still
        /// count as present for ContainsKey.
        /// </summary>
        public static readonly IAEReadOnlyDictionary<JargonTypes, BuiltTermType> JargonBuiltTermType;
        /// <summary>
        /// Second lookup, consulted by FinalizeStandAloneBT only when JargonBuiltTermType has no
        /// entry for the stand-alone jargon type; it covers day, month, city, country and
        /// document-kind jargon.
        /// </summary>
        public static readonly IAEReadOnlyDictionary<JargonTypes, BuiltTermType> StandAloneJargonBuiltTermType;

        /// <summary>
        /// Working set of candidate built terms that every stage reads and rewrites; stages place
        /// split pieces in it and remove originals afterwards, so its contents are only meaningful
        /// between stages.
        /// </summary>
        private BuiltTermList m_candidateList;
        /// <summary>
        /// Copies of pieces created by the splitting stages, kept so MergeComponents can try
        /// rejoining neighbours; a new piece replaces an entry that FindLocationWithin matches for
        /// its location, and the list is cleared at the end of FindBuiltTerms.
        /// </summary>
        private BuiltTermList m_brokenTermsList;
        /// <summary>
        /// Read once in Initialize, so changing the logger's stage settings during a run does not
        /// switch this instance's logging on or off.
        /// </summary>
        private bool m_isStageLogged;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once before the type is first used and fills both maps through the writable
        /// AEReadOnlyDictionary type before publishing them through the read-only interface, so
        /// callers cannot add keys later.
        /// </summary>
        static BuiltTermsFinder()
        {
            AEReadOnlyDictionary<JargonTypes, BuiltTermType> jargonBuiltTermType = new AEReadOnlyDictionary<JargonTypes, BuiltTermType>();
            jargonBuiltTermType.Add(JargonTypes.FacultyJargon, BuiltTermType.Faculty);
            jargonBuiltTermType.Add(JargonTypes.RegulationJargon, BuiltTermType.LawReference);
            // Several organization, place and event jargon types map to Unknown; FinalizeBuiltTerm
            // then sets Type to Unknown, and category assignment rather than type decides whether
            // such a candidate becomes a built term.
            jargonBuiltTermType.Add(JargonTypes.TreatyJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.ConventionJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.CorporationJargon, BuiltTermType.Company);
            jargonBuiltTermType.Add(JargonTypes.JurisdictionJargon, BuiltTermType.Jurisdiction);
            jargonBuiltTermType.Add(JargonTypes.AddressJargon, BuiltTermType.Address);
            jargonBuiltTermType.Add(JargonTypes.GovernmentalBodyJargon, BuiltTermType.GovernmentalBody);
            jargonBuiltTermType.Add(JargonTypes.CourtJargon, BuiltTermType.Court);
            jargonBuiltTermType.Add(JargonTypes.InstitutionJargon, BuiltTermType.Institution);
            jargonBuiltTermType.Add(JargonTypes.CurrencyJargon, BuiltTermType.Currency);
            jargonBuiltTermType.Add(JargonTypes.StateJargon, BuiltTermType.State);
            jargonBuiltTermType.Add(JargonTypes.ProvinceJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.XDocJargon, BuiltTermType.DocumentReference);
            jargonBuiltTermType.Add(JargonTypes.LawsJargon, BuiltTermType.LawReference);
            jargonBuiltTermType.Add(JargonTypes.GovernmentOfficialJargon, BuiltTermType.GovernmentOfficial);
            jargonBuiltTermType.Add(JargonTypes.MuseumJargon, BuiltTermType.Museum);
            jargonBuiltTermType.Add(JargonTypes.HospitalJargon, BuiltTermType.Hospital);
            jargonBuiltTermType.Add(JargonTypes.UniversityJargon, BuiltTermType.University);
            jargonBuiltTermType.Add(JargonTypes.JuniorCollegeJargon, BuiltTermType.JuniorCollege);
            jargonBuiltTermType.Add(JargonTypes.TechnicalCollegeJargon, BuiltTermType.TechnicalCollege);
            jargonBuiltTermType.Add(JargonTypes.SchoolJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.AccountingBodyJargon, BuiltTermType.AccountingBody);
            jargonBuiltTermType.Add(JargonTypes.LegalBodyJargon, BuiltTermType.LegalBody);
            jargonBuiltTermType.Add(JargonTypes.AgencyJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.AssociationJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.BoardJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.CommitteeJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.CommissionJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.CouncilJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.DepartmentJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.DivisionJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.FoundationJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.FundJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.ProgramJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.ProjectJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.ServiceJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.SocietyJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.TrustJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.UnionJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.EventJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.HolidayJargon, BuiltTermType.Holiday);
            // Corporation, company-name, company-only, company-build and company-suffix jargon all
            // map to Company, so a resulting term's type does not record which of them selected
            // it.
            jargonBuiltTermType.Add(JargonTypes.CompanyNameJargon, BuiltTermType.Company);
            jargonBuiltTermType.Add(JargonTypes.PartnershipJargon, BuiltTermType.Partnership);
            jargonBuiltTermType.Add(JargonTypes.ForeignCorporationJargon, BuiltTermType.ForeignCorporation);
            jargonBuiltTermType.Add(JargonTypes.AccountingFirmJargon, BuiltTermType.AccountingFirm);
            jargonBuiltTermType.Add(JargonTypes.InvestmentBankJargon, BuiltTermType.InvestmentBank);
            // Professional-partnership jargon maps to LawFirm, not Company;
            // DisambiguateBuildJargon can replace corporation or company-name jargon with it,
            // which turns a would-be Company term into a LawFirm.
            jargonBuiltTermType.Add(JargonTypes.ProfessionalPartnershipJargon, BuiltTermType.LawFirm);
            jargonBuiltTermType.Add(JargonTypes.CompanyOnlyJargon, BuiltTermType.Company);
            jargonBuiltTermType.Add(JargonTypes.CompanyBuildJargon, BuiltTermType.Company);
            jargonBuiltTermType.Add(JargonTypes.RegionJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.ContinentJargon, BuiltTermType.Continent);
            jargonBuiltTermType.Add(JargonTypes.SecondarySourceJargon, BuiltTermType.SecondarySource);
            jargonBuiltTermType.Add(JargonTypes.AttachmentJargon, BuiltTermType.Attachment);
            jargonBuiltTermType.Add(JargonTypes.AttachmentNumberJargon, BuiltTermType.Attachment);
            jargonBuiltTermType.Add(JargonTypes.RiverJargon, BuiltTermType.River);
            jargonBuiltTermType.Add(JargonTypes.TitleOfPersonJargon, BuiltTermType.TitleOfPerson);
            // First, last and middle name, prefix, esquire and suffix jargon all yield HumanName,
            // so any one name part is enough to type a term as a person.
            jargonBuiltTermType.Add(JargonTypes.FirstNameJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.LastNameJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.MiddleNameJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.HumanNamePrefixJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.LawFirmJargon, BuiltTermType.LawFirm);
            jargonBuiltTermType.Add(JargonTypes.SingleWordLawFirmJargon, BuiltTermType.LawFirm);
            jargonBuiltTermType.Add(JargonTypes.MilitaryPersonnelJargon, BuiltTermType.MilitaryPersonnel);
            jargonBuiltTermType.Add(JargonTypes.DiplomatJargon, BuiltTermType.Diplomat);
            jargonBuiltTermType.Add(JargonTypes.ProfessionTitleJargon, BuiltTermType.Profession);
            jargonBuiltTermType.Add(JargonTypes.EsquireJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.HumanNameSuffixJargon, BuiltTermType.HumanName);
            jargonBuiltTermType.Add(JargonTypes.OfficialJargon, BuiltTermType.Official);
            jargonBuiltTermType.Add(JargonTypes.ProfessionalPersonJargon, BuiltTermType.ProfessionalPerson);
            jargonBuiltTermType.Add(JargonTypes.CaseReferenceJargon, BuiltTermType.CaseReference);
            jargonBuiltTermType.Add(JargonTypes.VersusJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.VsJargon, BuiltTermType.Unknown);
            jargonBuiltTermType.Add(JargonTypes.CompanySuffixJargon, BuiltTermType.Company);
            // Published only after every entry is added, so the static field never exposes a
            // partly filled map.
            JargonBuiltTermType = jargonBuiltTermType;

            AEReadOnlyDictionary<JargonTypes, BuiltTermType> standAloneJargonBuiltTermType = new AEReadOnlyDictionary<JargonTypes, BuiltTermType>();
            standAloneJargonBuiltTermType.Add(JargonTypes.DayNameJargon, BuiltTermType.Day);
            standAloneJargonBuiltTermType.Add(JargonTypes.DayJargon, BuiltTermType.Day);
            standAloneJargonBuiltTermType.Add(JargonTypes.MonthNameJargon, BuiltTermType.Month);
            standAloneJargonBuiltTermType.Add(JargonTypes.MonthJargon, BuiltTermType.Month);
            standAloneJargonBuiltTermType.Add(JargonTypes.CityJargon, BuiltTermType.City);
            standAloneJargonBuiltTermType.Add(JargonTypes.CountryJargon, BuiltTermType.Country);
            standAloneJargonBuiltTermType.Add(JargonTypes.FinancialDocumentJargon, BuiltTermType.FinancialDocument);
            standAloneJargonBuiltTermType.Add(JargonTypes.LitigationDocumentJargon, BuiltTermType.LitigationDocument);
            standAloneJargonBuiltTermType.Add(JargonTypes.OfficeMemoJargon, BuiltTermType.OfficeMemo);
            standAloneJargonBuiltTermType.Add(JargonTypes.SecFilingJargon, BuiltTermType.SecFiling);
            standAloneJargonBuiltTermType.Add(JargonTypes.LegalFilingJargon, BuiltTermType.LegalFiling);
            standAloneJargonBuiltTermType.Add(JargonTypes.ProspectusJargon, BuiltTermType.Prospectus);
            StandAloneJargonBuiltTermType = standAloneJargonBuiltTermType;
        }

        /// <summary>
        /// Stores the provision and builds empty working lists; no analysis runs until
        /// FindBuiltTerms is called.
        /// </summary>
        public BuiltTermsFinder(Provision provision)
        {
            m_provision = provision;
            Initialize();
        }

        #endregion

        #region Methods

        public void FindBuiltTerms()
        {
            // This is the entry point for this class
            if( this.JargonList.IsEmpty || 
                this.CapitalizedTerms.IsEmpty )
            {
                // Leaves without creating candidates, and also skips the address,
                // company-description and law-firm attribute passes further down, whenever the
                // provision has no jargon or no capitalized terms.
                return;
            }
            
            // Logs a separator and the provision text once per call, so each stage's log lines can
            // be tied to the provision being analyzed.
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "**************");
                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "{0}", this.Provision.GetElementText());
            }

            // 1. Find all baseline BTs
            IdentifyBaseLineBuiltTerms();

            // 2. Break apart BTs lumped together at a capitalization change
            BreakUpAtCapitalizationChanges();

            // 3. Break apart BTs lumped together at a BIUD change
            BreakUpAtBIUDChanges();

            // 3a. Break apart BTs lumped together at law firm capitalization beginnings
            if (this.Provision.ProvisionType == ProvisionType.NOTICE)
            {
                // Law-firm breaking runs only for NOTICE provisions, before the human-name and
                // jargon splits, so those later stages see the pieces it produced.
                BreakUpAtLawFirm();
            }

            // 4. Try to break apart BTs lumped together at a human name capitalization change
            HumanNameBreakApart();

            // Broken-list dumps are written only when logging is on and at least one piece exists;
            // the numbered labels identify which stage's state is shown.
            if (m_isStageLogged && !m_brokenTermsList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "Start BROKEN LIST AFTER HUMAN NAME BREAK APART: ");
                foreach (BuiltTerm bt in this.m_brokenTermsList)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "broken 1: {0}", bt.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "End BROKEN LIST AFTER HUMAN NAME BREAK APART");
            }
            
            // 5. Try to break apart BTs lumped together via particular types of Jargon
            JargonBreakApart();

            if (m_isStageLogged && !m_brokenTermsList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "Start BROKEN LIST AFTER jargon BREAK APART: ");
                foreach (BuiltTerm bt in this.m_brokenTermsList)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "broken 2: {0}", bt.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "End BROKEN LIST AFTER jargon BREAK APART");
            }

            // 6. Try a more invasive attempt to break Litigation Strings
            InitialLitigationBreakApart();

            if (m_isStageLogged && !m_brokenTermsList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "Start BROKEN LIST AFTER initial lit BREAK APART: ");
                foreach (BuiltTerm bt in m_brokenTermsList)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "broken 3: {0}", bt.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "End BROKEN LIST AFTER initial lit BREAK APART");
            }

            // 8. Try to break apart human name candidates around the Joint Conjunction Jargon
            SplitHumanNameAtJCJ();

            if (m_isStageLogged && !m_brokenTermsList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "Start BROKEN LIST AFTER HUMAN NAME @JCJ BREAK APART: ");
                foreach (BuiltTerm bt in this.m_brokenTermsList)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "broken 4: {0}", bt.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "End BROKEN LIST AFTER HUMAN NAME BREAK APART");
            }

            // 9. Try to break apart A candidates and state candidates around the Joint Conjunction Jargon
            SplitStateAtJCJ();

            if (m_isStageLogged && !m_brokenTermsList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "Start BROKEN LIST AFTER split state @JCJ BREAK APART: ");
                foreach (BuiltTerm bt in this.m_brokenTermsList)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "broken 5: {0}", bt.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "End BROKEN LIST AFTER split state @JCJ BREAK APART");
            }
            
            // 10. Merge broken components
            MergeComponents();

            // 11. Look for litigation strings
            FurtherLitigationBreakApart();

            // 12. Find BT Cat D
            FurtherCheckForCategoryD();

            // 13. Check preceding jargon for A & B cats
            CheckPrecedingJargon();

            // 14. Create the BTs
            CreateBuiltTerms();

            // 15. Drop candidates that are neither capitalized terms nor broken terms
            BuiltTermList deleteList = new BuiltTermList();
            // Step 15 keeps a candidate only when CapitalizedTerms contains it or
            // m_brokenTermsList returns an index for it; deletions are gathered first and removed
            // after the loop, so the foreach never sees its list change.
            foreach (BuiltTerm candidate in this.m_candidateList)
            {
                if (!this.CapitalizedTerms.ContainsElement(candidate) && -1 == this.m_brokenTermsList.IndexOf(candidate))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "deleting potential BT, not in CapitalizedTerms or BrokenTermList: {0}", candidate.GetElementText());
                    }
                    deleteList.Add(candidate);
                }
            }
            this.m_candidateList.Remove(deleteList);
            // The broken list is emptied so its pieces cannot feed MergeComponents in a later
            // call; m_candidateList keeps the surviving candidates.
            this.m_brokenTermsList.Clear();

            // Address search is controlled by the Document Analysis setting and runs when the
            // setting is absent, since true is passed as the default.
            if (AnalyzerParameter.GetValue("Document Analysis:Find Addresses", true))
            {
                FindAddresses();
            }

            SubInstrumentType subInstrType = this.Provision.SubInstrumentType;
            // Company descriptions and jurisdictions are looked for only in introduction
            // provisions or those with no sub-instrument type, and only now, because both passes
            // search BuiltTerms.
            if (subInstrType == SubInstrumentType.INTRODUCTION
                || subInstrType == SubInstrumentType.NONE)
            {
                IdentifyBuiltTermsByCompanyDescription();
                IdentifyCompanyJurisdiction();
            }

            if (this.Provision.ProvisionType == ProvisionType.NOTICE)
            {
                // For NOTICE provisions the attribute finder runs last, after this pass has added
                // its own law-firm and lawyer attributes.
                AttributeFinder attributeFinder = new AttributeFinder(this.Provision);
                attributeFinder.FinalizeAuthoringLawFirms();
            }
        }

        /// <summary>
        /// Creates the two working lists and caches the logging flag; called only from the
        /// constructor.
        /// </summary>
        private void Initialize()
        {
            // Instantiate our private objects
            this.m_candidateList = new BuiltTermList();
            this.m_brokenTermsList = new BuiltTermList();

            this.m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.BUILT_TERM_FINDER);
        }

        private void InitConfigurableVars()
        {
        }

        /// <summary>
        /// Seeds m_candidateList from the capitalized terms in list order; a term becomes a
        /// candidate only when no legend lies within it, its shape passes the word-count test
        /// below, and some built jargon lies within its location.
        /// </summary>
        private void IdentifyBaseLineBuiltTerms()
        {
            MainElementList listToIterate = this.CapitalizedTerms;
            foreach (MainElement candidate in listToIterate)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Is '{0}' a Baseline BT?", candidate.GetElementText());
                }
                // A capitalized term containing a legend element is never seeded, so nothing
                // inside it can become a built term through this finder's splitting stages.
                if (this.Provision.Legends.ContainsElementWithin(candidate))
                {
                    // Do not make into a BT
                }
                else
                {
                    bool isBuiltJargonInLoc = false;
                    // Computed before the shape test but consulted only when the shape test
                    // passes.
                    isBuiltJargonInLoc = this.JargonList.ContainsAnyJargonWithinLocation(candidate.Location, JargonType.BuiltJargons);
                    // Accepts multi-word terms, single words holding single-word law-firm jargon,
                    // and, only in OfficialGovernmentDoc mode, a single word holding
                    // company-never-alone jargon right after the last accepted candidate: e.g.
                    // tail ending at word 7 and this term starting at word 8. The outer AND makes
                    // the whole third branch require OfficialGovernmentDoc.
                    if (candidate.GetWordCount() != 1 ||
                        this.JargonList.ContainsJargonTypeWithinLocation(candidate.Location, JargonTypes.SingleWordLawFirmJargon) ||
                        ((Configuration.Configuration.Instance.Mode != AnalyzerMode.OfficialGovernmentDoc
                            || (this.JargonList.ContainsJargonTypeWithinLocation(candidate.Location, JargonTypes.CompanyNeverAloneJargon)
                                && (m_candidateList != null) && (m_candidateList.Tail != null) && (m_candidateList.Tail.Location != null)
                                && (m_candidateList.Tail.Location.End.OffsetWord + 1 == candidate.Location.Start.OffsetWord)))
                        && Configuration.Configuration.Instance.Mode == AnalyzerMode.OfficialGovernmentDoc))
                    {
                        if (isBuiltJargonInLoc == true)
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "baseLineBT: {0}", candidate.GetElementText());
                            }
                            // The adjacency test above reads m_candidateList.Tail, so the order in
                            // which candidates are added here decides whether a later single word
                            // qualifies.
                            this.m_candidateList.Add(new BuiltTerm(candidate));
                        }
                        else
                        {
                            // Do not make into a BT
                        }
                    }
                    else
                    {
                        // Do not make into a BT
                    }
                }
            }
        }

        /// <summary>
        /// Splits each candidate that BuiltTerm reports as breakable at a capitalization change;
        /// the loop rereads Count on every pass, so pieces that SplitCodeArray places in
        /// m_candidateList are examined too and can be split again.
        /// </summary>
        private void BreakUpAtCapitalizationChanges()
        {
            BuiltTermList deleteList = new BuiltTermList();
            int i = 0;
            while (i >= 0 && i < this.m_candidateList.Count)
            {
                BuiltTerm candidate = m_candidateList[i];
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "{0}", candidate.GetElementText());
                }
                // Candidates flagged by DontBreakAtCapitalization are left whole and the index
                // moves on.
                if (candidate.DontBreakAtCapitalization())
                {
                    i++;
                    continue;
                }
                else
                {
                    int nBreakIndex = -1;
                    // GetBreakAtCapitalizationIndex gives a word index relative to the candidate's
                    // first word; a false return means no change was found and the candidate
                    // stays.
                    if (candidate.GetBreakAtCapitalizationIndex(out nBreakIndex))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "BREAK AT CAPITALIZATION: {0}", candidate.GetElementText());
                        }
                        // Passes zero as the second argument, whereas splits made at a jargon pass
                        // that jargon's word count.
                        candidate.SplitCodeArray(nBreakIndex, 0, this.m_candidateList);
                        // Originals are only collected here; removing them inside the loop would
                        // shift the index the while loop walks.
                        deleteList.Add(candidate);
                        i++;
                    }
                    else
                    {
                        i++;
                        continue;
                    }
                }
            }

            // After the scan, originals leave the candidate list and their locations leave
            // CapitalizedTerms and DefinedTerms, so the provision no longer carries the lumped
            // term.
            this.m_candidateList.Remove(deleteList);
            Location[] deleteLocs = deleteList.GetLocations();
            this.CapitalizedTerms.RemoveLocations(deleteLocs);
            this.DefinedTerms.RemoveLocations(deleteLocs);
        }

        /// <summary>
        /// Splits candidates where a BIUD run ends; categories E and F, candidates with no BIUD
        /// element inside or around them, and candidates exactly equal to a BIUD element are passed
        /// over.
        /// </summary>
        private void BreakUpAtBIUDChanges()
        {
            BuiltTermList deleteList = new BuiltTermList();
            int candidateIndex = 0;
            while (candidateIndex >= 0 && candidateIndex < this.m_candidateList.Count)
            {
                BuiltTerm candidate = m_candidateList[candidateIndex];
                // Litigation categories E and F are exempt; their strings are handled by the two
                // litigation stages.
                if ((candidate.IsBuiltTermCategoryE() || candidate.IsBuiltTermCategoryF()))
                {
                    candidateIndex++;
                }
                else if (!this.Provision.BiudList.ContainsElementWithin(candidate) && !this.Provision.BiudList.ContainsWithinElement(candidate))
                {
                    candidateIndex++;
                }
                else if (this.Provision.BiudList.ContainsElement(candidate))
                {
                    candidateIndex++;
                }
                else
                {
                    Point cStart = candidate.Location.Start;
                    Point cEnd = candidate.Location.End;
                    int biudIndex = -1;                    
                    // Returns a BIUD element lying within the candidate; it qualifies as a break
                    // point only if, wrapped as a BuiltTerm, it is category A, B, C or D.
                    MainElement biudTerm = (MainElement)this.BiudList.FindWithinLocation(candidate.Location, out biudIndex);
                    bool biudTermExists = false;
                    if (biudTerm != null)
                    {
                        BuiltTerm biudBuiltTerm = new BuiltTerm(biudTerm);
                        if (biudBuiltTerm.IsBuiltTermCategoryA() || biudBuiltTerm.IsBuiltTermCategoryB() || biudBuiltTerm.IsBuiltTermCategoryC() || biudBuiltTerm.IsBuiltTermCategoryD())
                        {
                            biudTermExists = true;
                        }
                    }
                    // Tail case: a qualifying BIUD term that starts after the candidate and ends
                    // where it ends. For a candidate at words 10 to 15 and a BIUD term at 13 to
                    // 15, breakIndex is 13 - 10 = 3.
                    if (biudTermExists && biudTerm != null && cStart < biudTerm.Location.Start
                        && cEnd == biudTerm.Location.End)
                    {
                        int breakIndex = biudTerm.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                        int biudTermWordCount = biudTerm.GetWordCount();
                        candidate.SplitCodeArray(breakIndex, 0, this.m_candidateList);
                        deleteList.Add(candidate);
                        candidateIndex++;
                    }
                    else
                    {
                        bool breakAtBIUD = false;
                        // Starts far above any word index, so wordIndex - lastBiudIndex cannot
                        // equal 1 until a BIUD word has been seen.
                        int lastBiudIndex = 1000;
                        WordEncoder wordEncoder = Jargons.Instance.WordEncoder;
                        Sentence sentence = this.Provision.Sentences[candidate.Location.Start.OffsetSentence];
                        UIntArray codeArray = new UIntArray();
                        // Loads the candidate's original word codes; only the first GetWordCount
                        // entries are read.
                        candidate.GetOriginalWordCodes(ref codeArray);
                        int candidateWordCount = candidate.GetWordCount();
                        for (int wordIndex = 0; wordIndex < candidateWordCount; wordIndex++)
                        {
                            uint wordCode = codeArray[wordIndex];
                            Location ls = new Location(LocationType.CAPS);
                            int offsetWord = candidate.Location.Start.OffsetWord + wordIndex;
                            int offsetSentence = candidate.Location.Start.OffsetSentence;
                            // Builds a one-word location from offsetWord to offsetWord + 1 in the
                            // candidate's sentence, to ask whether that single word is BIUD.
                            this.Provision.InitLocation(ref ls, offsetSentence, offsetWord, offsetSentence, offsetWord + 1);
                            MainElement tmpTerm = new MainElement();
                            tmpTerm.Location = ls;
                            tmpTerm.Provision = this.Provision;
                            int dummy;
                            MainElement biudWord = (MainElement)this.BiudList.FindLocationWithin(ls, out dummy);
                            // A word counts only if the BIUD element found for it is entirely
                            // BIUD; each such word moves lastBiudIndex forward.
                            if (biudWord != null && biudWord.IsAllBiud)
                            {
                                lastBiudIndex = wordIndex;
                            }
                            else if ((wordIndex - lastBiudIndex) == 1 && (wordCode != (uint)JargonConstants.CloseParenCode))
                            {
                                // The first plain word right after a BIUD word triggers the break
                                // unless it is a closing parenthesis; e.g. words 0 and 1 BIUD and
                                // word 2 plain give lastBiudIndex 1 and a break. After a skipped
                                // parenthesis the gap becomes 2, so that run gives no break.
                                breakAtBIUD = true;
                                break;
                            }
                        }
                        if (breakAtBIUD)
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "BREAK AT BIUD: {0}", candidate.GetElementText());
                            }
                            int breakWordCount = 0;
                            // Break index is the word after the last BIUD word, so in the example
                            // above the split comes at word 2 of the candidate with zero words
                            // dropped.
                            lastBiudIndex++;
                            candidate.SplitCodeArray(lastBiudIndex, breakWordCount, this.m_candidateList);
                            deleteList.Add(candidate);
                            candidateIndex++;
                        }
                        else
                        {
                            candidateIndex++;
                        }
                    }

                }
            }
            this.m_candidateList.Remove(deleteList);
            Location[] deleteLocs = deleteList.GetLocations();
            this.CapitalizedTerms.RemoveLocations(deleteLocs);
            this.DefinedTerms.RemoveLocations(deleteLocs);
        }

        /// <summary>
        /// For each candidate, walks HumanNameBreakJargon occurrences left to right and splits at
        /// the first one whose pieces include a human name; pieces go to m_candidateList through
        /// BreakHumanNameAtLtd and are then recorded in the broken list.
        /// </summary>
        private void HumanNameBreakApart()
        {
            BuiltTermList brokenBTs = new BuiltTermList();
            MainElementList candidateListCopy = new MainElementList();
            // Snapshot taken before any split; AddTermsToBrokenList compares against it to find
            // which candidates are new.
            candidateListCopy.CopyFrom(this.m_candidateList);
            int i = 0;
            while (i < this.m_candidateList.Count)
            {
                BuiltTerm candidate = m_candidateList[i];
                Location candidateLoc = candidate.Location;
                Point cStart = candidateLoc.Start;
                Point cEnd = candidateLoc.End;
                Location termLocation = new Location();
                int lastWordOffset = cStart.OffsetWord;
                int initWordOffset = cEnd.OffsetWord;
                int lastSentOffset = cStart.OffsetSentence;
                int initSentOffset = cEnd.OffsetSentence;
                Location nextJargonLocation = new Location(LocationType.CAPS);
                // The search window first spans the whole candidate; despite the variable names,
                // lastWordOffset holds the start and initWordOffset the end.
                this.Provision.InitLocation(ref nextJargonLocation, lastSentOffset, lastWordOffset, initSentOffset, initWordOffset);
                while (true)
                {
                    int dummy;
                    // Only the first HumanNameBreakJargon in the window is returned, so each loop
                    // turn examines one occurrence.
                    Jargon jargonBreakAt = this.JargonList.FindJargonTypeWithinLocation(nextJargonLocation, JargonTypes.HumanNameBreakJargon, out dummy);
                    if (jargonBreakAt == null)
                    {
                        // No further break jargon in the window: the candidate stays whole and the
                        // outer loop moves on.
                        i++;
                        break;
                    }
                    else if (BreakHumanNameAtLtd(candidate, jargonBreakAt) == true)
                    {
                        // The original is queued for removal; its pieces were already handed to
                        // m_candidateList, whose Count the outer loop rereads.
                        brokenBTs.Add(candidate);
                        i++;
                        break;
                    }
                    else
                    {
                        // No human name on either side of this occurrence, so the window restarts
                        // at the jargon's end point and runs to the candidate's end to look for
                        // the next one.
                        Point breakAt = jargonBreakAt.Location.End;
                        lastWordOffset = breakAt.OffsetWord;
                        initWordOffset = cEnd.OffsetWord;
                        lastSentOffset = breakAt.OffsetSentence;
                        initSentOffset = cEnd.OffsetSentence;
                        this.Provision.InitLocation(ref nextJargonLocation, lastSentOffset, lastWordOffset, initSentOffset, initWordOffset);
                    }
                }
            }
            // Passing true also removes the originals from DefinedTerms, not only from the
            // candidate and capitalized lists.
            this.RemoveFromLists(brokenBTs, true);
            // Passes false, so newness is judged with IndexOf against the snapshot rather than by
            // location.
            this.AddTermsToBrokenList(candidateListCopy, false);
        }

        /// <summary>
        /// Trial split on a copy, so the original is untouched when the split is rejected. For a
        /// candidate starting at word 4 and a one-word break jargon at word 7, breakWordCount is 3
        /// and the jargon's single word is passed as the count to drop.
        /// </summary>
        private bool BreakHumanNameAtLtd(BuiltTerm candidate, Jargon breakJargon)
        {
            BuiltTerm candidateCopy = new BuiltTerm(candidate);
            BuiltTermList brokenTermList = new BuiltTermList();
            int breakWordCount = breakJargon.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
            candidateCopy.SplitCodeArray(breakWordCount, breakJargon.GetWordCount(), brokenTermList);
            // The split is kept only when ContainsHumanName reports a human name among the pieces.
            bool result = brokenTermList.ContainsHumanName();
            if (result == true)
            {
                // Accepted pieces are passed to m_candidateList.CopyFrom, and true tells the
                // caller to retire the original.
                this.m_candidateList.CopyFrom(brokenTermList);
                return result;
            }
            else
            {
                // Rejected pieces have their locations removed from CapitalizedTerms and false is
                // returned, leaving the candidate in place for the next occurrence.
                Location[] locs = brokenTermList.GetLocations();
                this.CapitalizedTerms.RemoveLocations(locs);
                return result;
            }
        }

        /// <summary>
        /// Shared cleanup after a stage: drops the originals from m_candidateList and their
        /// locations from CapitalizedTerms, and from DefinedTerms only when bRemoveDT is true, for
        /// stages that did not already remove them.
        /// </summary>
        private void RemoveFromLists(BuiltTermList termsToDelete, bool bRemoveDT)
        {
            this.m_candidateList.Remove(termsToDelete);
            Location[] deleteLocs = termsToDelete.GetLocations();
            this.CapitalizedTerms.RemoveLocations(deleteLocs);
            if (bRemoveDT){this.DefinedTerms.RemoveLocations(deleteLocs);}
        }

        /// <summary>
        /// Records each candidate that was not in origCandidateList into the broken list;
        /// bCheckByLoc picks a location comparison (ContainsElement) for snapshots made of copies
        /// and an IndexOf comparison otherwise.
        /// </summary>
        private void AddTermsToBrokenList(MainElementList origCandidateList, bool bCheckByLoc)
        {
            foreach (MainElement candidate in this.m_candidateList)
            {
                bool bContinueCheck = false;
                if (bCheckByLoc)
                {
                    if (!origCandidateList.ContainsElement(candidate))
                    {
                        bContinueCheck = true;
                    }
                }
                else
                {
                    if(origCandidateList.IndexOf(candidate) == -1)
                    {
                        bContinueCheck = true;
                    }
                }

                // In OfficialGovernmentDoc mode a single-word candidate holding
                // company-never-alone jargon is always recorded, even when unchanged, so
                // MergeComponents can consider joining it to a neighbour.
                if (Configuration.Configuration.Instance.Mode == AnalyzerMode.OfficialGovernmentDoc && candidate.GetWordCount() == 1 && candidate.ContainsJargon(JargonTypes.CompanyNeverAloneJargon))
                {
                    bContinueCheck = true;
                }

                if (bContinueCheck)
                {
                    int loc;
                    // An entry that FindLocationWithin matches for this location is removed first,
                    // so the new copy takes its place instead of sitting beside it; only the first
                    // match is removed.
                    if (this.m_brokenTermsList.FindLocationWithin(candidate.Location, out loc) != null)
                    {
                        this.m_brokenTermsList.RemoveAt(loc);
                    }
                    // Stores a new BuiltTerm built from the candidate rather than the candidate
                    // object itself.
                    BuiltTerm brokenTerm = new BuiltTerm(candidate);
                    this.m_brokenTermsList.Add(brokenTerm);
                }
            }
        }

        /// <summary>
        /// Splits candidates at punctuation, break-BT jargon, company jargon, category C jargon, or
        /// doc-reference and separator jargon, trying these in that order and making at most one
        /// split per candidate visit; pieces placed in m_candidateList are visited later by the
        /// same loop because Count is reread.
        /// </summary>
        private void JargonBreakApart()
        {
            DefinitionList definitionList = new DefinitionList();
            // The cast requires the provision to have an Instrument ancestor; that instrument's
            // definitions in subprovisions are gathered once for the company-split test.
            Instrument parentInstrument = (Instrument)this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
            parentInstrument.AddToList(definitionList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

            BuiltTermList origCandidateList = new BuiltTermList();
            BuiltTermList brokenTerms = new BuiltTermList();
            foreach (BuiltTerm candidate in this.m_candidateList)
            {
                // The snapshot holds copies, so newness is later judged by location (true) instead
                // of by instance.
                BuiltTerm tmpCandidate = new BuiltTerm((BuiltTerm)candidate);
                origCandidateList.Add(tmpCandidate);
            }

            for (int i = 0; i < this.m_candidateList.Count; i++)
            {
                BuiltTerm candidate = this.m_candidateList[i];
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Looking to break term, candidate text: '{0}'", candidate.GetElementText());
                }
                // Litigation strings in categories E and F are never broken here.
                if (candidate.IsBuiltTermCategoryE() || candidate.IsBuiltTermCategoryF())
                {
                    // Do not break
                }
                else
                {
                    UIntArray ckOrigCodeArray = new UIntArray();
                    candidate.GetOriginalWordCodes(ref ckOrigCodeArray);
                    int ckOrigCodeArrayLength = candidate.GetWordCount();

                    int breakAt;
                    // The punctuation split comes first; when it applies, the candidate's
                    // defined-term location is removed at once and the remaining tests are skipped
                    // for this candidate.
                    if (this.GetBreakAtContinueDocBuildPunc(candidate, out breakAt))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Break up term at: '{0}'", candidate.GetElementText());
                        }
                        candidate.SplitCodeArray(breakAt, 0, this.m_candidateList);
                        this.DefinedTerms.RemoveLocation(candidate.Location);
                        brokenTerms.Add(candidate);
                        continue;
                    }

                    int breakBTJargonCountWord = -1;
                    // GetBreakBTJargon is tried before company jargon; only its word count is
                    // remembered, so splits at the company or category C fallbacks pass zero words
                    // to drop.
                    Element breakBTJargon = this.JargonList.GetBreakBTJargon(candidate, out breakBTJargonCountWord);
                    int breakBTJargonWordCount = 0;
                    if (breakBTJargon != null)
                    {
                        breakBTJargonWordCount = breakBTJargon.GetWordCount();
                    }
                    else
                    {
                        // break at company
                        breakBTJargon = candidate.FindCompanyJargonForSplitting(definitionList);
                    }

                    if (breakBTJargon == null)
                    {
                        // Category C jargon is the last jargon fallback, used only when neither
                        // break-BT nor company jargon was found.
                        breakBTJargon = candidate.FindCCatJargonForSplitting();
                    }

                    if (breakBTJargon != null)
                    {
                        this.BreakCandidateAtJargon(candidate, breakBTJargon, breakBTJargonWordCount);
                        brokenTerms.Add(candidate);
                        continue;
                    }

                    // Doc-reference and separator jargon are tried only when no jargon split
                    // applied; that helper removes the original locations itself.
                    if (this.BreakAtDocRefsBTSeparatorJargon (candidate))
                    {
                        brokenTerms.Add(candidate);
                        continue;
                    }
                }
            }

            // false skips DefinedTerms because every split path in this stage already removed the
            // original from it.
            this.RemoveFromLists(brokenTerms, false);
            this.AddTermsToBrokenList(origCandidateList, true);
            origCandidateList.Clear();
            
        }

        /// <summary>
        /// Returns the index of the first word the encoder classes as continue-doc-build
        /// punctuation, except commas that directly precede company-never-alone jargon; nBreakIndex
        /// stays -1 when false is returned.
        /// </summary>
        private bool GetBreakAtContinueDocBuildPunc(MainElement candidate, out int nBreakIndex)
        {
            nBreakIndex = -1;
            bool result = false;
            UIntArray ckOrigCodeArray = new UIntArray();
            candidate.GetOriginalWordCodes(ref ckOrigCodeArray);
            int ckOrigCodeArrayLength = candidate.GetWordCount();
            int jargonCountWord;
            int locOfBuiltParenJarg = -1;
            // Finds the first company-never-alone jargon inside the candidate; its position
            // relative to the candidate's first word drives the first comma exception.
            Element builtParenJarg = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.CompanyNeverAloneJargon, out jargonCountWord);
            if (builtParenJarg != null)
            {
                locOfBuiltParenJarg = builtParenJarg.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
            }
            for (int i = 0; i < ckOrigCodeArrayLength && result == false; i++)
            {
                uint wordCode = ckOrigCodeArray[i];
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "looking at word #{0}", i.ToString());
                }
                // Absolute offset of the word after word i; e.g. a candidate starting at word 20
                // gives 24 for a comma at i = 3.
                int currWordOffset = candidate.Location.Start.OffsetWord + 1 + i;
                if (this.Provision.Encoder.IsContinueDocBuildPunc((int)wordCode))
                {
                    if (locOfBuiltParenJarg != -1 && wordCode == (uint)JargonConstants.CommaCode)
                    {
                        // First exception: the comma sits right before the first
                        // company-never-alone jargon. With that jargon at relative word 4 and the
                        // comma at i = 3, the difference is 1 and the comma is passed over.
                        if (locOfBuiltParenJarg - i == 1)
                        {
                            continue;
                        }
                        Location tmpWordLocation = new Location(LocationType.NULL, true);
                        this.Provision.InitLocation(ref tmpWordLocation, candidate.Location.Start.OffsetSentence, currWordOffset - 1, candidate.Location.Start.OffsetSentence, currWordOffset);
                        // Second exception, for later such jargon: searches from just after this
                        // comma within the candidate and skips the comma when that jargon starts
                        // on the next word.
                        Jargon tmpParenJarg = this.JargonList.FindJargonTypeFromWithin(JargonTypes.CompanyNeverAloneJargon, tmpWordLocation.End, candidate.Location);
                        if (tmpParenJarg != null)
                        {
                            if (tmpParenJarg.Location.Start.OffsetWord == currWordOffset)
                            {
                                continue;
                            }
                        }
                    }

                    // Any other qualifying punctuation becomes the break; the loop's result test
                    // ends the scan at this first one.
                    nBreakIndex = i;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "breaking term on word #{0}", i.ToString());
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Splits at the start of breakJargon and drops nBreakJargonWordCount words there; e.g. a
        /// candidate at word 5 and jargon at word 9 give breakWordIndex 4.
        /// </summary>
        private void BreakCandidateAtJargon(BuiltTerm candidate, Element breakJargon, int nBreakJargonWordCount)
        {
            // breakJargon == this is where we break
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "breaking candidate: '{0}' at jargon: '{1}'", candidate.GetElementText(), breakJargon.GetElementText());
            }
            // Copy taken before SplitCodeArray runs, so the removals below use the location the
            // candidate had before splitting.
            BuiltTerm origCandidate = new BuiltTerm(candidate);
            int breakWordIndex = breakJargon.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
            candidate.SplitCodeArray(breakWordIndex, nBreakJargonWordCount, this.m_candidateList);
            CapitalizedTerms.RemoveLocation(origCandidate.Location);
            DefinedTerms.RemoveLocation(origCandidate.Location);
        }

        /// <summary>
        /// Finds a split point at doc-reference BOFS jargon, or failing that at built-term
        /// separator jargon, moving past break jargon for which built jargon is still reported, and
        /// returns true only when a split was made.
        /// </summary>
        private bool BreakAtDocRefsBTSeparatorJargon(BuiltTerm candidate)
        {
            int jargonCountWord;
            bool bResult = false;
            
            Point candidateStart = candidate.Location.Start;
            Point candidateEnd = candidate.Location.End;
            Location jargonSearchLoc = new Location(candidateStart, candidateEnd);
            Jargon jargonBreakAt;
            bool bContinue;
            do
            {
                // BOFS jargon has priority; separator jargon is looked for only when none is in
                // the current window.
                jargonBreakAt = this.JargonList.FindJargonTypeWithinLocation(jargonSearchLoc, JargonTypes.DocRefsBTBofsJargon, out jargonCountWord);
                if (jargonBreakAt == null)
                {
                    jargonBreakAt = this.JargonList.FindJargonTypeWithinLocation(jargonSearchLoc, JargonTypes.BuiltTermSeparatorJargon, out jargonCountWord);
                    if (jargonBreakAt != null)
                    {
                        // Exception: separator, then country jargon at its end, then laws jargon
                        // at the country's end leaves the candidate whole, because the method
                        // returns false before splitting.
                        if (this.JargonList.ContainsJargonTypeAt(JargonTypes.CountryJargon, jargonBreakAt.Location.End))
                        {
                            Jargon jargonAfter = this.JargonList.FindJargonTypeAt(JargonTypes.CountryJargon, jargonBreakAt.Location.End);
                            if (this.JargonList.ContainsJargonTypeAt(JargonTypes.LawsJargon, jargonAfter.Location.End))
                            {
                                // Special Case
                                return bResult;
                            }
                        }
                    }
                }
                // Stops without splitting when no jargon was found, when the jargon's text is
                // exactly A, or when it covers the whole candidate.
                if (!this.HasAppropriateDocRefsJarg ( candidate, jargonBreakAt ) )
                {
                    return bResult;
                }
                bContinue = false;
                foreach (JargonTypes builtJargType in JargonType.BuiltJargons)
                {
                    // If ContainsJargonTypeWithoutLocation reports any built jargon type for this
                    // jargon's location, the window moves to start at the jargon's end and the
                    // search repeats; otherwise this jargon is the break.
                    bContinue = this.JargonList.ContainsJargonTypeWithoutLocation(jargonBreakAt.Location, builtJargType);
                    if (bContinue)
                    {
                        jargonSearchLoc = new Location(jargonBreakAt.Location.End, candidateEnd);
                        break;
                    }
                }
            } while (bContinue);
            bResult = true;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "SPLIT AT break_doc_refs_jargon/built_term_separator_jargon: {0}", candidate.GetElementText());
            }
            BuiltTerm origCandidate = new BuiltTerm(candidate);
            // Relative break index, e.g. a candidate at word 12 and jargon at word 15 give 3; the
            // jargon's words are dropped at the split.
            int breakWordIndex = jargonBreakAt.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
            // In OfficialGovernmentDoc mode, a lowercase the found at the candidate's very start
            // causes no split and the method reports false.
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.OfficialGovernmentDoc && jargonBreakAt.GetElementText().ToLower() == "the" && jargonBreakAt.GetCaps() == ElementCapsType.LowerCaps && jargonBreakAt.Location.Start == candidate.Location.Start)
            {
                candidate = origCandidate;
                bResult = false;
            }
            else
            {
                candidate.SplitCodeArray(breakWordIndex, jargonBreakAt.GetWordCount(), this.m_candidateList);
                CapitalizedTerms.RemoveLocation(origCandidate.Location);
                DefinedTerms.RemoveLocation(origCandidate.Location);
            }
            return bResult;
        }

        /// <summary>
        /// Gate for BreakAtDocRefsBTSeparatorJargon: false for null jargon, for jargon whose text
        /// is exactly capital A (ordinal, case-sensitive), and for jargon spanning exactly the
        /// candidate's location.
        /// </summary>
        private bool HasAppropriateDocRefsJarg(MainElement candidate, Jargon jargon)
        {
            if ( jargon != null )
            {
                string jarText = jargon.GetElementText();
                if( string.CompareOrdinal(jarText, "A") == 0 )
                {
                    return false;
                }
            }

            if ( jargon == null || candidate.Location == jargon.Location )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// First attempt at splitting litigation candidates (categories E and F): at the first
        /// semicolon, or for category F at a vs jargon after the first word; pieces that were not
        /// in the snapshot are then copied into the broken list.
        /// </summary>
        private void InitialLitigationBreakApart()
        {
            BuiltTermList btsToBreak = new BuiltTermList();
            BuiltTermList tmpCandidates = new BuiltTermList();
            // Snapshot used with IndexOf at the end to recognise pieces created by this stage.
            tmpCandidates.CopyFrom(this.m_candidateList);
            
            for ( int i = 0; i >= 0 && i < this.m_candidateList.Count; i++ )
            {
                BuiltTerm candidate = m_candidateList[i];
                if ( candidate.IsBuiltTermCategoryE() || candidate.IsBuiltTermCategoryF() )
                {
                    bool bBreakLitigationAtSemicolon = false;

                    UIntArray wordCodes = new UIntArray();
                    candidate.GetOriginalWordCodes(ref wordCodes);
                    int wordCodesCount = candidate.GetWordCount();
                    int j;
                    // The loop increments j after setting the flag and before testing it, so j
                    // ends one past the semicolon; a semicolon at index 4 gives a split index of
                    // 5.
                    for ( j = 0; j < wordCodesCount && !bBreakLitigationAtSemicolon; j++ )
                    {
                        if (wordCodes[j] == (uint)JargonConstants.SemicolonCode)
                        {
                            bBreakLitigationAtSemicolon = true;
                        }
                    }

                    if ( bBreakLitigationAtSemicolon )
                    {
                        candidate.SplitCodeArray(j, 0, this.m_candidateList);
                        // This should be called only if we have not broken this term before,
                        // in order to avoid infinite loop.  Since after splitting, we will
                        // remove all references to this (Litigation) candidate in all lists.

                        foreach( MainElement paren in this.Provision.ParentheticalTerms)
                        {
                            Location parenLoc = paren.Location;
                            foreach( MainElement ckCandidate in this.m_candidateList)
                            {
                                int point;
                                // Each candidate whose location the parenthetical overlaps on the
                                // left, per OverlappedOnLeftSide, is expanded to cover the
                                // parenthetical, but only when the parenthetical contains no
                                // semicolon; this applies to every candidate in the list, not only
                                // the new pieces.
                                if (parenLoc.OverlappedOnLeftSide(ckCandidate.Location) == true &&
                                    paren.ContainsWordWithin(";", out point) == false)
                                {
                                    ckCandidate.Location.Expand(parenLoc);
                                }
                            }
                        }
                        // The original is queued and its location removed from the capitalized and
                        // defined lists immediately.
                        btsToBreak.Add(candidate);
                        this.CapitalizedTerms.RemoveLocation(candidate.Location);
                        this.DefinedTerms.RemoveLocation(candidate.Location);
                    }
                    else
                    {
                        // further check if Cat "F"
                        
                        if ( candidate.IsBuiltTermCategoryF() )
                        {
                            int loc = -1;
                            Point begin = new Point(candidate.Location.Start);
                            Point end = new Point(candidate.Location.End);
                            // The search begins one word after the candidate's start, so a vs at
                            // the very first word is not used; the Start comparison below excludes
                            // it as well.
                            begin.IncrementWord();
                            Location location = new Location( begin, end );
                            Jargon jargon = this.JargonList.FindJargonTypeWithinLocation(location, JargonTypes.VsJargon, out loc );
                            if (jargon != null && jargon.Location.Start != candidate.Location.Start)
                            {
                                // Relative break index with zero words dropped, e.g. a candidate
                                // at word 30 and vs at 34 give 4.
                                int breakAt = jargon.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                                candidate.SplitCodeArray( breakAt, 0, m_candidateList);
                                btsToBreak.Add(candidate);
                                this.CapitalizedTerms.RemoveLocation(candidate.Location);
                                this.DefinedTerms.RemoveLocation(candidate.Location);
                            }
                        }
                    }
                }
            }

            // Now add newly created BT to list (so that they will not have been lost in the line below)
            this.m_candidateList.Remove(btsToBreak);

            // Add the terms to broken list
            foreach (BuiltTerm candidate in m_candidateList)
            {
                // Candidates IndexOf cannot find in the snapshot are new pieces; each replaces a
                // broken entry matched by location, as in AddTermsToBrokenList.
                if (tmpCandidates.IndexOf(candidate) == -1)
                {
                    int loc;
                    if (this.m_brokenTermsList.FindLocationWithin(candidate.Location, out loc) != null)
                    {
                        this.m_brokenTermsList.RemoveAt(loc);
                    }
                    BuiltTerm brokenTerm = new BuiltTerm(candidate);
                    this.m_brokenTermsList.Add(brokenTerm);
                }
            }
        }

        /// <summary>
        /// Splits candidates at joint-conjunction jargon other than the exact word and, when the
        /// candidate's category jargon is human-name jargon or when it has none; other categorized
        /// candidates are left alone.
        /// </summary>
        private void SplitHumanNameAtJCJ()
        {
            BuiltTermList origCandidateList = new BuiltTermList();
            BuiltTermList brokenTerms = new BuiltTermList();
            foreach (BuiltTerm candidate in this.m_candidateList)
            {
                BuiltTerm tmpCandidate = new BuiltTerm((BuiltTerm)candidate);
                origCandidateList.Add(tmpCandidate);
            }
            for (int i = 0; i < this.m_candidateList.Count; i++)
            {
                BuiltTerm candidate = this.m_candidateList[i];
                //Only process element if it's not already a built term
                Jargon candidateBTCat = candidate.FindBTCategory();
                bool bDoJCJSplit = false;
                if (candidateBTCat != null)
                {
                    if (candidateBTCat.HasAnyOfTypes(JargonType.HumanNameJargon))
                    {
                        bDoJCJSplit = true;
                    }
                    if (!bDoJCJSplit)
                    {
                        continue;
                    }
                }
                int dummy;
                Jargon humanNameJCJ = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.JointConjunctionJargon, out dummy);
                if (humanNameJCJ != null)
                {
                    // Ordinal comparison, so only lowercase and is excluded; a capitalized And
                    // would still split.
                    if (string.CompareOrdinal(humanNameJCJ.GetElementText(), "and") == 0)
                    {
                        humanNameJCJ = null;

                    }
                }

                if (humanNameJCJ != null)
                {
                    int breakWordIndex = humanNameJCJ.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                    // Drops the conjunction's words at the split; e.g. a candidate at word 8 and a
                    // conjunction at 11 give index 3.
                    candidate.SplitCodeArray(breakWordIndex, humanNameJCJ.GetWordCount(), this.m_candidateList);
                    brokenTerms.Add(candidate);
                    this.CapitalizedTerms.RemoveLocation(candidate.Location);
                    this.DefinedTerms.RemoveLocation(candidate.Location);
                }
            }
            this.m_candidateList.Remove(brokenTerms);
            foreach (BuiltTerm candidate in this.m_candidateList)
            {
                // The snapshot holds copies, so newness is judged by location with
                // ContainsElement.
                if (!origCandidateList.ContainsElement(candidate))
                {
                    int loc;
                    if (this.m_brokenTermsList.FindLocationWithin(candidate.Location, out loc) != null)
                    {
                        this.m_brokenTermsList.RemoveAt(loc);
                    }
                    BuiltTerm brokenTerm = new BuiltTerm(candidate);
                    this.m_brokenTermsList.Add(brokenTerm);
                }
            }
            origCandidateList.Clear();
        }

        /// <summary>
        /// Counterpart of the human-name split for state or uncategorized candidates, but here the
        /// conjunction must be the single character &amp; or exactly and; any other joint
        /// conjunction leaves the candidate whole.
        /// </summary>
        private void SplitStateAtJCJ()
        {
            BuiltTermList origCandidateList = new BuiltTermList();
            BuiltTermList brokenTerms = new BuiltTermList();
            foreach (BuiltTerm candidate in this.m_candidateList)
            {
                BuiltTerm tmpCandidate = new BuiltTerm((BuiltTerm)candidate);
                origCandidateList.Add(tmpCandidate);
            }
            for (int i = 0; i < this.m_candidateList.Count; i++)
            {
                BuiltTerm candidate = this.m_candidateList[i];
                Jargon candidateBTCat = candidate.FindBTCategory();
                if (candidateBTCat == null || candidateBTCat.HasType(JargonTypes.StateJargon))
                {
                    int dummy;
                    Jargon stateJCJ = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.JointConjunctionJargon, out dummy);
                    if (stateJCJ != null)
                    {
                        string jcJargon = stateJCJ.GetElementText();
                        // StringUtil.IsNotCharacter tests against '&'; jargon that is neither &
                        // nor and is discarded.
                        if (StringUtil.IsNotCharacter(jcJargon, '&') && string.CompareOrdinal(jcJargon, "and") != 0)
                        {
                            stateJCJ = null;
                        }
                    }

                    if (stateJCJ != null)
                    {
                        int breakWordIndex = stateJCJ.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                        candidate.SplitCodeArray(breakWordIndex, stateJCJ.GetWordCount(), this.m_candidateList);
                        brokenTerms.Add(candidate);
                        this.CapitalizedTerms.RemoveLocation(candidate.Location);
                        this.DefinedTerms.RemoveLocation(candidate.Location);
                    }
                }

            }
            this.m_candidateList.Remove(brokenTerms);
            foreach (BuiltTerm candidate in m_candidateList)
            {
                if (!origCandidateList.ContainsElement(candidate))
                {
                    int loc;
                    if (this.m_brokenTermsList.FindLocationWithin(candidate.Location, out loc) != null)
                    {
                        this.m_brokenTermsList.RemoveAt(loc);
                    }
                    BuiltTerm brokenTerm = new BuiltTerm(candidate);
                    this.m_brokenTermsList.Add(brokenTerm);
                }
            }
            origCandidateList.Clear();
        }

        /// <summary>
        /// Rejoins adjacent broken pieces: after sorting it carries a running left term, merges it
        /// with each next piece when allowed, and adds finished left terms to m_candidateList. With
        /// pieces A, B, C where only A and B merge, AB replaces A and B in the candidate list and C
        /// is added if absent.
        /// </summary>
        private void MergeComponents()
        {
            // Nothing to merge when no stage produced pieces; the candidate list is left
            // unchanged.
            if( this.m_brokenTermsList.IsEmpty )
            {
                return;
            }

            if ( m_isStageLogged )
            {
                Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER, "MERGE COMPONENTS" );
            }

            // Sorting makes each pair considered neighbours in text order, which the word-distance
            // checks in CanBeMerged depend on.
            this.m_brokenTermsList.SortByLocation();
            BuiltTerm leftBuiltTerm = this.m_brokenTermsList.Head;
            // The index runs one past the last element so the final running term is handled by the
            // branch just below.
            for (int index = 1; index <= this.m_brokenTermsList.Count; index++)
            {
                string leftTermText, rightTermText, mergeTermText;
                leftTermText = mergeTermText = rightTermText = string.Empty;
                if (index == this.m_brokenTermsList.Count)
                {
                    // At the end the running term is added unless m_candidateList already contains
                    // it; either way the method ends.
                    if (this.m_candidateList.ContainsElement(leftBuiltTerm))
                    {
                        break;
                    }
                    else
                    {
                        this.m_candidateList.Add(leftBuiltTerm);
                        return;
                    }
                }
                BuiltTerm rightBuiltTerm = this.m_brokenTermsList[index];
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "LEFT ELEM BEFORE MERGE: {0}", leftBuiltTerm.GetElementText());
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "RIGHT ELEM BEFORE MERGE: {0}", rightBuiltTerm.GetElementText());
                }
                // A definition match for the combined span is tried first and bypasses the
                // rule-based checks of CanBeMerged.
                if (this.MatchCombinedDTtoDTL(leftBuiltTerm, rightBuiltTerm) || this.CanBeMerged(leftBuiltTerm, rightBuiltTerm))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "CAN BE MERGED");
                    }

                    // Form new terms
                    int lastWordOffset = leftBuiltTerm.Location.Start.OffsetWord;
                    int initWordOffset = rightBuiltTerm.Location.End.OffsetWord;
                    int lastSentOffset = leftBuiltTerm.Location.Start.OffsetSentence;
                    Location mergedTermLoc = new Location(LocationType.CAPS);
                    // Both ends use the left term's sentence, so the merged span runs from the
                    // left start word to the right end word in that sentence.
                    this.Provision.InitLocation(ref mergedTermLoc, lastSentOffset, lastWordOffset, lastSentOffset, initWordOffset);
                    BuiltTerm newBuiltTerm = new BuiltTerm();
                    newBuiltTerm.Location = mergedTermLoc;
                    newBuiltTerm.Provision = this.Provision;
                    
                    // The merged term is given the document root as its attribute before it is
                    // used as the running term.
                    newBuiltTerm.SetAttribute(DocumentRoot.Document);
                    
                    int dummy;
                    // Both component terms are taken out of m_candidateList by exact location; the
                    // merged term is not added yet, because it may merge again with the next
                    // piece.
                    if (this.m_candidateList.FindExactLocation(leftBuiltTerm.Location, out dummy) != null)
                    {
                        this.m_candidateList.RemoveAt(dummy);
                    }
                    if (this.m_candidateList.FindExactLocation(rightBuiltTerm.Location, out dummy) != null)
                    {
                        this.m_candidateList.RemoveAt(dummy);
                    }
                    leftBuiltTerm = newBuiltTerm;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "MERGED TERM: {0}", newBuiltTerm.GetElementText());
                    }
                }
                else
                {
                    // The running term cannot extend further, so it is added if missing and the
                    // right piece becomes the new running term.
                    if (!this.m_candidateList.ContainsElement(leftBuiltTerm))
                    {
                        this.m_candidateList.Add(leftBuiltTerm);
                    }
                    leftBuiltTerm = rightBuiltTerm;

                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "CAN'T BE MERGED");
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns true when the span from the left term's start to the right term's end has the
        /// same stemmed text as any definition in the instrument's subprovisions; in DocPlanning
        /// mode the test runs only when the two terms start in different sentences.
        /// </summary>
        private bool MatchCombinedDTtoDTL(MainElement leftTerm, MainElement rightTerm)
        {
            bool bResult = false;
            bool bIsDocPlanning = Configuration.Configuration.Instance.Mode == AnalyzerMode.DocPlanning;
            DefinitionList definitionList = new DefinitionList();
            
            UIntArray compareCodes;
            int lastWordOffset = leftTerm.Location.Start.OffsetWord;
            int initWordOffset = rightTerm.Location.End.OffsetWord;
            int lastSentOffset = leftTerm.Location.Start.OffsetSentence;
            int initSentOffset = rightTerm.Location.Start.OffsetSentence;
            
            if ((!bIsDocPlanning || (lastSentOffset != initSentOffset)))
            {
                Location compareLoc = new Location(LocationType.CAPS);
                this.Provision.InitLocation(ref compareLoc, lastSentOffset, lastWordOffset, initSentOffset, initWordOffset);
                MainElement tmpTerm = new MainElement();
                tmpTerm.Location = compareLoc;
                tmpTerm.Provision = this.Provision;
                tmpTerm.GetStemmedWordCodes(out compareCodes);
                Instrument parentInstrument = (Instrument)this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                // Definitions are gathered afresh for every pair, so merging N pieces walks the
                // definition list up to N - 1 times.
                parentInstrument.AddToList(definitionList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
                foreach (Definition listElem in definitionList)
                {
                    if (listElem.HasSameStemmedText(compareCodes))
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Decides whether two neighbouring broken pieces form one term. ContinueMergeCheck can
        /// veto first; the tests below then run in order, and the first that reaches a decision
        /// sets bContinueCheck to false so later tests are skipped.
        /// </summary>
        private bool CanBeMerged(BuiltTerm leftTerm, BuiltTerm rightTerm)
        {
            if( m_isStageLogged )
            {
                Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER,
                                           "canBeMerged? left term: '{0}', right term: '{1}'",
                                           leftTerm.GetElementText(),
                                           rightTerm.GetElementText() );
            }

            bool bResult = false;

            bool bContinueCheck = true;

            // Word codes come from the left term's sentence; ContinueMergeCheck refuses pairs in
            // different sentences, so offsets past the left term refer to words between the two
            // terms.
            UIntArray wordCodes = this.Provision.Sentences[leftTerm.Location.Start.OffsetSentence].OriginalWordCodes;

            int sentNum = leftTerm.Location.Start.OffsetWord;
            // Number of words between the terms; e.g. pieces separated by a single comma give i =
            // 1, by a comma and an ampersand i = 2.
            int i = leftTerm.GetWordDistance(rightTerm) - 1;

            // Offset of the first word after the left term in the sentence's code array; each test
            // inspects the word there.
            int nextWordOffset = leftTerm.Location.End.OffsetWord + 1;

            bool bCompanyNeverAlone = false;
            // True only when company-never-alone jargon covers exactly the right term's location.
            if (this.JargonList.ContainsJargonTypeWithExactLocation(rightTerm.Location, JargonTypes.CompanyNeverAloneJargon))
            {
                bCompanyNeverAlone = true;
            }

            bContinueCheck = this.ContinueMergeCheck(leftTerm, rightTerm, bCompanyNeverAlone, wordCodes);
            if (!bContinueCheck)
            {
                bResult = false;
            }

            // additional check just for professional spec, since we permit CCat +1 +CCat terms to form
            if (bContinueCheck && rightTerm.IsStrandedCT() && i == 2 && wordCodes[nextWordOffset] == (uint)JargonConstants.CommaCode && wordCodes[nextWordOffset + 1] == (uint)JargonConstants.AmpersandCode)
            {
                // A stranded right term after exactly a comma and an ampersand is merged without
                // further tests.
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? YES. Stranded right term seperated by ', &'");
                bResult = true;
                bContinueCheck = false;
            }

            // Exactly one word between and it is a comma: MergeCommaSeparatedTerms alone decides,
            // true or false, and no later test runs.
            if (bContinueCheck && (1 == i) && (wordCodes[nextWordOffset] == (uint)JargonConstants.CommaCode))
            {
                // Comma can be a token separator
                bResult = MergeCommaSeparatedTerms( leftTerm, rightTerm, wordCodes );
                bContinueCheck = false;
            }

            // Apostrophe right after the left term, with at most two words between: merged only
            // when the following word is a contraction ending.
            if( bContinueCheck && wordCodes[nextWordOffset] == (uint)JargonConstants.ApostropheCode && i <= 2 )
            {
                if( this.MergeApostropheSeparatedTerms( leftTerm, rightTerm, wordCodes, ref nextWordOffset ) )
                {
                    bResult = true;
                    bContinueCheck = false;
                }
            }

            // Comma then one more word: checked for the comma, a, professional-partnership
            // pattern; MergeProfessionalPartnership advances nextWordOffset, which no later test
            // reads.
            if( bContinueCheck && (wordCodes[nextWordOffset] == (uint) JargonConstants.CommaCode) && (i == 2) )
            {
                bool bMergeProfessionalPartnership = this.MergeProfessionalPartnership(leftTerm, rightTerm, wordCodes, ref nextWordOffset);
                if( bMergeProfessionalPartnership )
                {
                    bResult = true;
                    bContinueCheck = false;
                }
            }

            if (bContinueCheck)
            {
                bool bJargonContinueCheck = true;
                // Jargon in the gap can both approve and veto; a false bJargonContinueCheck coming
                // back stops the company-never-alone test.
                if (this.MergeJargonSeparatedTerms(leftTerm, rightTerm, ref bJargonContinueCheck))
                {
                    bResult = true;
                    bContinueCheck = false;
                }
                else if (!bJargonContinueCheck)
                {
                    bResult = false;
                    bContinueCheck = false;
                }
            }
            // Last chance: right term exactly company-never-alone jargon with at most two words
            // between.
            if (bContinueCheck && this.MergeCompanyNeverAlone(leftTerm, rightTerm, bCompanyNeverAlone, i))
            {
                bResult = true;
                bContinueCheck = false;
            }

            if( bResult == false )
            {
                if( m_isStageLogged )
                {
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Could not find any reason for merge" );
                    }
                }
            }
                
            return bResult;
        }

        /// <summary>
        /// Applies vetoes in order; each runs only while result is still true, and the first that
        /// fires fixes the answer to false for CanBeMerged.
        /// </summary>
        private bool ContinueMergeCheck(BuiltTerm leftTerm, BuiltTerm rightTerm, bool bIsCompanyNeverAlone, UIntArray wordCodes)
        {
            bool result = true;

            int leftTermWordCount = leftTerm.GetContentBearingWordCount();
            int rightTermWordCount = rightTerm.GetContentBearingWordCount();
            // Computed once because three of the vetoes below consult it.
            bool bIsOneLawFirmName = this.IsOneLawFirmName(leftTerm, rightTerm);

            // At least one term must be stranded (BT or CT), or the pair must look like one law
            // firm name; two ordinary terms are never merged here.
            if (!(leftTerm.IsStrandedBT()) && !(leftTerm.IsStrandedCT()) &&
                !(rightTerm.IsStrandedBT()) && !(rightTerm.IsStrandedCT()) && !bIsOneLawFirmName)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO. Terms can't be considered 1 law firm name");
                }
                result = false;
            }
            
            // Two stranded BTs of more than one content-bearing word each stay apart unless the
            // right one is company-never-alone jargon.
            if (result && (leftTerm.IsStrandedBT() && leftTermWordCount > 1 && rightTerm.IsStrandedBT() && rightTermWordCount > 1 && 
                !bIsCompanyNeverAlone))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO (both terms are stranded BTs)");
                }
                result = false;
            }
            
            // Litigation terms (E or F) never merge with anything in this stage.
            if (result && (leftTerm.IsBuiltTermCategoryE() || leftTerm.IsBuiltTermCategoryF() ||
                rightTerm.IsBuiltTermCategoryE() || rightTerm.IsBuiltTermCategoryF()))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  At least one of terms is cat E or F BT");
                }
                result = false;
            }
            
            // A category A left term merges only with a right term that is exactly jargon allowed
            // to follow category A.
            if (result && (leftTerm.IsBuiltTermCategoryA() && 
                !(this.JargonList.ContainsAnyTypeWithExactLocation(rightTerm.Location, JargonType.MergingLeftWithCatAJargon))))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Left term is cat A, right term does not contain JargonMergingLeftWithCatA");
                }
                result = false;
            }
            
            // A category B left term needs a right term that is exactly jargon allowed after
            // category B, unless the right term is company-never-alone jargon or the pair forms
            // one law firm name.
            if (result && (leftTerm.IsBuiltTermCategoryB() && 
                !(this.JargonList.ContainsAnyTypeWithExactLocation(rightTerm.Location, JargonType.MergingLeftWithCatBJargon)) 
                && (!bIsCompanyNeverAlone) && (!bIsOneLawFirmName)))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Left term is cat B, right term does not contain JargonMergingLeftWithCatB");
                }
                result = false;
            }
            
            // Reads as C or (D and not company preposition): a category C right term always
            // vetoes, a category D one only when it is not a company preposition.
            if (result && (rightTerm.IsBuiltTermCategoryC() || rightTerm.IsBuiltTermCategoryD() && !(rightTerm.IsCompanyPreposition())))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Right term is cat C or D");
                }
                result = false;
            }
            
            // Avoid crashes
            if (result && leftTerm.Location.Start.OffsetSentence != rightTerm.Location.Start.OffsetSentence)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Some comment about preventing crash");
                }
                result = false;
            }
            
            // Refuses a left address followed by a comma and a company name; see
            // CheckAddressAndCompany.
            if (result && this.CheckAddressAndCompany(leftTerm, rightTerm, wordCodes))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  Right term is Company name while left term is the previous Company's address");
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns true when the pieces look like one law firm name: the left term must contain
        /// law-firm jargon, and then either the right term is stranded or exactly law-firm jargon
        /// with only a comma between, or the right term alone ends with professional-partnership
        /// jargon and a comma is the only word between.
        /// </summary>
        private bool IsOneLawFirmName(BuiltTerm leftTerm, BuiltTerm rightTerm)
        {
            if( m_isStageLogged )
            {
                Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER,
                                           "isOneLawFirmName? left term: '{0}', right term: '{1}'",
                                           leftTerm.GetElementText(),
                                           rightTerm.GetElementText() );
            }

            int dummy;
            
            // Without law-firm jargon anywhere in the left term the answer is false at once.
            Jargon leftLawFirmJargon = this.JargonList.FindJargonTypeWithinLocation(leftTerm.Location, JargonTypes.LawFirmJargon, out dummy );
            if ( leftLawFirmJargon == null )
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "isOneLawFirmName? returns false.  Left term contains no law_firms_jargon" );
                }
                return false;
            }
            else
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "isOneLawFirmName?  Left term contains law_firms_jargon, continue check..." );
                }
            }
            
            // Words between the terms, with offsets into the left term's sentence as in
            // CanBeMerged.
            int distanceBetweenTerms = leftTerm.GetWordDistance( rightTerm ) - 1;
            UIntArray wordCodes = this.Provision.Sentences[leftTerm.Location.Start.OffsetSentence].OriginalWordCodes;
            int nextWordOffset = leftTerm.Location.End.OffsetWord + 1;
            Jargon rightCompanyOrLawFirmJargon = this.JargonList.FindJargonTypeWithExactLocation(rightTerm.Location, JargonTypes.LawFirmJargon, out dummy);
            // First route: a stranded or exact-law-firm right term counts when exactly one word, a
            // comma, separates the terms.
            if (rightTerm.IsStrandedCT() || (rightCompanyOrLawFirmJargon != null))
            {
                if (1 == distanceBetweenTerms && (wordCodes[nextWordOffset] == (uint)JargonConstants.CommaCode))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "isOneLawFirmName? returns true.  Right term is a stranded CT and left & right terms are seperated by only a comma");
                    }
                    return true;
                }
            }
            
            Jargon leftProfessionalPartnershipJargon = this.JargonList.FindJargonTypeWithinLocation(leftTerm.Location, JargonTypes.ProfessionalPartnershipJargon, out dummy );
            // The second route fails if the left term ends with professional-partnership jargon.
            if (leftProfessionalPartnershipJargon != null &&
                leftProfessionalPartnershipJargon.Location.End.OffsetWord == leftTerm.Location.End.OffsetWord)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "isOneLawFirmName? returns false.  Last word of left term is professional_partnership_jargon");
                }
                return false;
            }
            if (m_isStageLogged)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "isOneLawFirmName?  Last word of left term is NOT professional_partnership_jargin, continue check...");
            }
            
            Jargon rightProfessionalPartnershipJargon = this.JargonList.FindJargonTypeWithinLocation(rightTerm.Location, JargonTypes.ProfessionalPartnershipJargon, out dummy );
            // The right term must contain professional-partnership jargon, and that jargon must
            // end where the right term ends.
            if (rightProfessionalPartnershipJargon == null)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "isOneLawFirmName? returns false.  Right term DOES NOT contain professional_partnership_jargon");
                }
                return false;
            }
            else
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "isOneLawFirmName?  Right term contains professional_partnership_jargin, continue check...");
                }
            }
            
            if( rightProfessionalPartnershipJargon.Location.End.OffsetWord != rightTerm.Location.End.OffsetWord )
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "isOneLawFirmName? returns false.  Last word of right term is NOT professional_partnership_jargon" );
                }
                return false;
            }
            else
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "isOneLawFirmName?  Last word of right term is professional_partnership_jargin, continue check..." );
                }
            }
            
            // With those endings, a single comma between completes the law-firm pattern.
            if( 1 == distanceBetweenTerms && (wordCodes[nextWordOffset] == (uint) JargonConstants.CommaCode) )
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "isOneLawFirmName? returns true.  Only comma seperates left & right terms" );
                }
                return true;
            }

            if( m_isStageLogged )
            {
                Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                          "isOneLawFirmName? returns false.  All checks exhausted" );
            }
            return false;                            
        }

        /// <summary>
        /// Returns true, meaning do not merge, when the left term looks like the previous company's
        /// address and the right is the next company name: only in introduction or untyped
        /// provisions, with a LowerCaps company-name right term lacking exact company jargon, a
        /// left term of another caps type holding city and state jargon, and one comma between in
        /// the same sentence.
        /// </summary>
        private bool CheckAddressAndCompany(BuiltTerm leftTerm, BuiltTerm rightTerm, UIntArray wordCodes )
        {
            Location leftTermLocation = leftTerm.Location;
            SubInstrumentType provSubInstrType = this.Provision.SubInstrumentType;
            if ( provSubInstrType != SubInstrumentType.INTRODUCTION
                && provSubInstrType != SubInstrumentType.NONE )
            {
                return false;
            }

            bool rightContainsCompanyJarg = this.JargonList.ContainsAnyTypeWithExactLocation( rightTerm.Location, JargonType.CompanyJargon );
            
            // Right terms that are exact company jargon or not company names fall outside this
            // rule.
            if ( !rightTerm.IsCompanyName() || rightContainsCompanyJarg == true )
            {
                return false;
            }

            ElementCapsType leftCapsType = leftTerm.GetCaps();
            ElementCapsType rightCapsType = rightTerm.GetCaps();
            
            // Caps types must differ and the right one must be LowerCaps.
            if ( rightCapsType != ElementCapsType.LowerCaps || leftCapsType == rightCapsType )
            {
                return false;
            }

            if ( !(this.JargonList.ContainsJargonTypeWithinLocation(leftTermLocation, JargonTypes.CityJargon)) ||
                 !(this.JargonList.ContainsJargonTypeWithinLocation(leftTermLocation, JargonTypes.StateJargon)))
            {
                return false;
            }

            int leftTermWordDistance = leftTerm.GetWordDistance( rightTerm ) - 1;
            
            int offset = leftTerm.Location.End.OffsetWord + 1;

            // Exactly one word between and the same end sentence; with the left term ending at
            // word 9, the word checked for a comma is at offset 10.
            if ( 1 != leftTermWordDistance || (leftTerm.Location.End.OffsetSentence != rightTerm.Location.End.OffsetSentence) )
            {
                return false;
            }

            if ( (wordCodes[offset] != ( uint ) JargonConstants.CommaCode ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides a comma-only gap: refused when the right term contains XDoc jargon; otherwise
        /// refused when a joint conjunction reached from the left term lands on a comma and the
        /// right term is not exactly company-name, corporation or state jargon; merged in every
        /// other case.
        /// </summary>
        private bool MergeCommaSeparatedTerms(BuiltTerm leftTerm, BuiltTerm rightTerm, UIntArray wordCodes )
        {
            bool bResult = false;
            if( this.JargonList.ContainsJargonTypeWithinLocation(rightTerm.Location,  JargonTypes.XDocJargon ))
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "canBeMerged? NO.  Right term contains XDoc jargon" );
                }
                bResult = false;
            }
            else
            {
                //
                // Look for existence of Joint Conjunction Jargon (JCJ) near the Left term
                //
                
                int nJCJWordsBack = 0;
                bool bFoundJCJ = false;
    
                // Searches for joint-conjunction jargon at word distance -1 from the left term;
                // its word count is used below to step back from the left term's start.
                Jargon jargonAfter = this.JargonList.FindUpToWordDistance( leftTerm, -1, JargonTypes.JointConjunctionJargon );
                if( jargonAfter != null )
                {
                    bFoundJCJ = true;
                    nJCJWordsBack = jargonAfter.GetWordCount();
                }
    
                if( bFoundJCJ )
                {
                    // Offset stepped back by the conjunction's length; e.g. a left term at word 12
                    // and a one-word conjunction give 11. A left term at word 0 gives -1, which
                    // skips the comma test and merges.
                    int jcjPos = (leftTerm.Location.Start.OffsetWord) - nJCJWordsBack;
    
                    if( (-1 != jcjPos) && ((uint) JargonConstants.CommaCode == wordCodes[jcjPos]) &&
                        (this.JargonList.ContainsJargonTypeWithExactLocation(rightTerm.Location,  JargonTypes.CompanyNameJargon ) == false) &&
                        (this.JargonList.ContainsJargonTypeWithExactLocation(rightTerm.Location,  JargonTypes.CorporationJargon ) == false) &&
                        (this.JargonList.ContainsJargonTypeWithExactLocation(rightTerm.Location,  JargonTypes.StateJargon ) == false) )
                    {
                        if( m_isStageLogged )
                        {
                            Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                       "canBeMerged? NO.  JCJ jargon found, and right term is NOT company or corp or state jargon" );
                        }
                        bResult = false;
                    }
                    else
                    {
                        if( m_isStageLogged )
                        {
                            Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                       "canBeMerged? YES.  JCJ jargon found, and right term is company or corp or state jargon" );
                        }
                        bResult = true;
                    }
                }
                else
                {
                    // No JCJ found and the distance between terms is 1 (comma), so they ought to be merged
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                   "canBeMerged? YES.  Comma is only word between left & right terms, NO JCJ jargon found" );
                    }
                    bResult = true;
                } 
            }
            return bResult;
        }

        /// <summary>
        /// Peeks at the word after the apostrophe; nWordInBetween stays advanced only when it is a
        /// contraction ending, and is restored otherwise.
        /// </summary>
        private bool MergeApostropheSeparatedTerms(BuiltTerm leftTerm, BuiltTerm rightTerm, UIntArray wordCodes, ref int nWordInBetween )
        {
            bool bResult = false;

            WordEncoder encoder = this.Provision.Encoder;

            // Look at next word
            nWordInBetween++;
            string wordCheck = encoder.Decode((int)wordCodes[nWordInBetween]);
            // Ordinal comparisons, so only the lowercase s, t and ve endings count.
            if (string.CompareOrdinal(wordCheck, "s") == 0 ||
                string.CompareOrdinal(wordCheck, "t") == 0 ||
                string.CompareOrdinal(wordCheck, "ve") == 0)
            {
                // next word is "s" or "t" or "ve" (contraction)
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "canBeMerged? YES.  Apostrophe with contraction letter seperates the two terms" );
                }
                bResult = true;
            }
            else
            {
                nWordInBetween--;
            }

            return bResult;
        }

        /// <summary>
        /// A right term that is exactly professional-partnership jargon, with the word after the
        /// comma decoding to exactly a, gives true; the advanced offset is not restored.
        /// </summary>
        private bool MergeProfessionalPartnership(BuiltTerm leftTerm, BuiltTerm rightTerm, UIntArray wordCodes, ref int nWordInBetween )
        {
            bool bResult = false;

            // Look at next word...must be "a"
            nWordInBetween++;
            bool bProfessionalPartnership = this.JargonList.ContainsJargonTypeWithExactLocation(rightTerm.Location, JargonTypes.ProfessionalPartnershipJargon);
            WordEncoder encoder = this.Provision.Encoder;
            if ((bProfessionalPartnership == true) && encoder.Decode((int)wordCodes[nWordInBetween]) == "a")
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                               "canBeMerged? YES.  comma + a + professional_partnership_jargon" );
                }
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Looks only at jargon spanning exactly the gap from the left term's end to the right
        /// term's start. A joint conjunction merges unless it is not and while both terms are human
        /// names, which also sets bContinueCheck false; separator jargon in the gap sets the result
        /// true regardless.
        /// </summary>
        private bool MergeJargonSeparatedTerms(BuiltTerm leftTerm, BuiltTerm rightTerm, ref bool bContinueCheck)
        {
            Point leftTermEnd = leftTerm.Location.End;
            Point rightTermStart = rightTerm.Location.Start;
            Location jargonBetweenLoc = new Location(leftTermEnd, rightTermStart);
            bool result = false;
            int dummy;

            Jargon lwsJargon = this.JargonList.FindJargonTypeWithExactLocation(jargonBetweenLoc, JargonTypes.JointConjunctionJargon, out dummy);
            if (lwsJargon != null)
            {
                if (string.CompareOrdinal(lwsJargon.GetElementText(), "and") != 0 &&
                    leftTerm.IsHumanName() && rightTerm.IsHumanName())
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? NO.  JCJ jargon (other than 'and') between the 2 terms, and one of the terms is a human name ");
                    }
                    result = false;
                    bContinueCheck = false;
                }
                else
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? YES.  JCJ jargon between the 2 terms");
                    }
                    result = true;
                }
            }

            // Checked even after the conjunction veto, so separator jargon in the gap makes the
            // method return true and CanBeMerged merges.
            if (this.JargonList.ContainsJargonTypeWithExactLocation(jargonBetweenLoc, JargonTypes.BuiltTermSeparatorJargon))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? YES.  Built_term_seperator_jargon found between the 2 terms");
                }
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Merges when the right term is company-never-alone jargon and at most two words lie
        /// between; as a side effect, a bracketed term wrapping the left term by exactly one word
        /// on each side makes the provision extend the left term's location leftwards.
        /// </summary>
        private bool MergeCompanyNeverAlone(BuiltTerm leftTerm, BuiltTerm rightTerm, bool bIsCompanyNeverAlone, int nWordsInBetween)
        {
            bool result = false;
            
            if (bIsCompanyNeverAlone && (nWordsInBetween <= 2))
            {
                int dummy;
                MainElement bracketedTerm = this.Provision.BracketedTerms.FindLocationWithin(leftTerm.Location, out dummy);
                if (bracketedTerm != null)
                {
                    if (bracketedTerm.Location.Start.OffsetWord == (leftTerm.Location.Start.OffsetWord - 1)
                        && bracketedTerm.Location.End.OffsetWord == (leftTerm.Location.End.OffsetWord + 1))
                    {
                        this.Provision.ExtendWordsOfLocationLeft(leftTerm.Location);
                    }
                }

                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "canBeMerged? YES.  CompanyNeverAlone");
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Litigation candidates holding more than one versus jargon are broken around the first
        /// one, using broken pieces that straddle it; originals are then removed from the
        /// candidate, capitalized and defined lists.
        /// </summary>
        private void FurtherLitigationBreakApart()
        {
            BuiltTermList brokenTerms = new BuiltTermList();

            for ( int j = 0; j < this.m_candidateList.Count; j++ )
            {
                BuiltTerm candidate = m_candidateList[j];
                if ( candidate.IsBuiltTermCategoryE() || candidate.IsBuiltTermCategoryF() )
                {
                    int numVS = 0;

                    Point candidateStart = candidate.Location.Start;
                    Point candidateEnd = candidate.Location.End;
                    Location searchForVSLoc = new Location(candidateStart, candidateEnd);
                    Jargon vsJargon;
                    int jargonCountWord;
                    // Counts versus jargon by moving the window to each hit's end; e.g. hits at
                    // words 3 and 9 give a count of 2.
                    while (true)
                    {
                        vsJargon = this.JargonList.FindJargonTypeWithinLocation(searchForVSLoc, JargonTypes.VersusJargon, out jargonCountWord);
                        if (vsJargon == null)
                        {
                            break;
                        }
                        numVS++;
                        searchForVSLoc = new Location(vsJargon.Location.End, candidateEnd);
                    }
                    searchForVSLoc = new Location(candidateStart, candidateEnd);
                    if ( numVS > 1 )
                    {
                        vsJargon = this.JargonList.FindJargonTypeWithinLocation(searchForVSLoc, JargonTypes.VersusJargon, out jargonCountWord);
                        // Breaking needs broken pieces to align with, so an empty broken list
                        // leaves the candidate whole.
                        if (vsJargon != null && !this.m_brokenTermsList.IsEmpty)
                        {
                            this.BreakLitigationAroundVersusJargon(candidate, vsJargon, ref brokenTerms);
                        }
                    }
                }
            }

            this.m_candidateList.Remove( brokenTerms );
            Location[] deleteLocs = brokenTerms.GetLocations();
            this.CapitalizedTerms.RemoveLocations(deleteLocs);
            this.DefinedTerms.RemoveLocations(deleteLocs);
        }

        /// <summary>
        /// For each broken piece strictly straddling the versus jargon, cuts the candidate at the
        /// piece's start (discarding that cut's output) and then at the piece's length, and adds
        /// the first resulting piece to m_candidateList; the candidate is queued for deletion once
        /// per straddling piece.
        /// </summary>
        private void BreakLitigationAroundVersusJargon(BuiltTerm candidate, Jargon versusJargon, ref BuiltTermList btsToDelete)
        {
            foreach (BuiltTerm brokenTerm in this.m_brokenTermsList )
            {
                if (brokenTerm.Location.Start < versusJargon.Location.Start && brokenTerm.Location.End > versusJargon.Location.End)
                {
                    BuiltTermList brokenTermsList = new BuiltTermList();
                    if (brokenTerm.Location.Start != candidate.Location.Start)
                    {
                        // Since the candidate does not start at the BT start, break at the BT here
                        int breakAt = brokenTerm.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                        // Pieces from this first cut are cleared from the temporary list and not
                        // kept.
                        candidate.SplitCodeArray(breakAt, 0, brokenTermsList);
                        brokenTermsList.Clear();
                    }
                    int termWordCount = brokenTerm.GetWordCount();
                    // The second cut uses the broken piece's word count as the index.
                    candidate.SplitCodeArray(termWordCount, 0, brokenTermsList);
                    brokenTermsList.SortByLocation();
                    int termCount = 0;
                    BuiltTerm next = brokenTermsList.Head;
                    this.m_candidateList.Add(next);
                    // termCount is 0 here, so the piece tested for versus jargon is the first in
                    // sorted order.
                    if (termCount < brokenTermsList.Count)
                    {
                        BuiltTerm currBuiltTerm = brokenTermsList[termCount];
                        if (this.JargonList.ContainsJargonTypeWithinLocation(currBuiltTerm.Location, JargonTypes.VersusJargon))
                        {
                            this.m_candidateList.Add(currBuiltTerm);
                        }
                    }
                    btsToDelete.Add(candidate);
                }
            }
        }

        /// <summary>
        /// Splits category D candidates at doc-reference BOFS jargon, or at separator jargon other
        /// than A, that comes before their company continuation or company-only jargon; the later
        /// of the two qualifying points wins.
        /// </summary>
        private void FurtherCheckForCategoryD()
        {
            BuiltTermList brokenTerms = new BuiltTermList();
            
            for ( int i = 0; i < this.m_candidateList.Count; i++ )
            {
                BuiltTerm candidate = m_candidateList[i];
                if ( candidate.IsBuiltTermCategoryD() )
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "FurtherCheckForCategoryD: '{0}'", candidate.GetElementText());
                    }

                    int dummy;
                    // Company continuation jargon is preferred; company-only jargon is the
                    // fallback anchor.
                    Jargon companyJargon = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.CompanyContinuationJargon, out dummy);
                    if (companyJargon == null)
                    {
                        companyJargon = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.CompanyOnlyJargon, out dummy);
                    }
                    Location breakLoc = new Location();
                    // breakLoc starts equal to the candidate location; a split happens only if one
                    // of the tests below replaces it.
                    breakLoc.CopyFrom(candidate.Location);
                    int breakAt = 0;
                    int breakWordCount = 0;

                    Jargon bofsJargon = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.DocRefsBTBofsJargon, out dummy);
                    // BOFS jargon before the company jargon: e.g. a candidate at word 30 and
                    // one-word BOFS at 31 give breakAt 1 with one word dropped.
                    if (bofsJargon != null && bofsJargon.Location.Start < companyJargon.Location.Start)
                    {
                        breakLoc.CopyFrom(bofsJargon.Location);
                        breakAt = bofsJargon.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                        breakWordCount = bofsJargon.GetWordCount();
                    }

                    Jargon docRefJargon = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.BuiltTermSeparatorJargon, out dummy);
                    string docRefJargonText = string.Empty;
                    if( docRefJargon != null )
                    {
                        docRefJargonText = docRefJargon.GetElementText();
                    }
                    // Separator jargon replaces the BOFS choice only when its text is not A, it
                    // precedes the company jargon, and it lies after the current breakLoc.
                    if( docRefJargon != null && string.CompareOrdinal(docRefJargonText, "A") != 0 &&
                        docRefJargon.Location.Start < companyJargon.Location.Start && breakLoc < docRefJargon.Location)
                    {
                        breakLoc.CopyFrom ( docRefJargon.Location ) ;
                        breakAt = docRefJargon.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                        breakWordCount = docRefJargon.GetWordCount();
                    }
                    
                    UIntArray termCodeArray;
                    candidate.GetStemmedWordCodes( out termCodeArray );
                    int lCodeArrayLength = termCodeArray.Count;
                    int provSentOffset = candidate.Location.Start.OffsetSentence;
                    // An unchanged breakLoc means no break point was found and the candidate
                    // stays.
                    if( breakLoc != candidate.Location )
                    {
                        candidate.SplitCodeArray ( breakAt, breakWordCount, this.m_candidateList );
                        brokenTerms.Add ( candidate );
                    }
                }
            }
            this.m_candidateList.Remove( brokenTerms );
            Location[] deleteLocs = brokenTerms.GetLocations();
            this.CapitalizedTerms.RemoveLocations(deleteLocs);
            this.DefinedTerms.RemoveLocations(deleteLocs);
        }

        /// <summary>
        /// Discards candidates that a category-specific preceding-jargon test rejects: the A/D and
        /// B/C tests run only outside NOTICE provisions, E and F always; each discarded candidate
        /// leaves m_candidateList and CapitalizedTerms and, unless a definition or defined term
        /// covers it, becomes a new DefinedTerm.
        /// </summary>
        private void CheckPrecedingJargon()
        {
            BuiltTermList descriptorFormatBTs = new BuiltTermList();
            
            for ( int i = 0; i < this.m_candidateList.Count; i++ )
            {
                BuiltTerm candidate = m_candidateList[i];
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Looking to discard potential BT? {0}", candidate.GetElementText());
                }

                bool bDiscardCandidate = false;
                if (candidate.IsBuiltTermCategoryA() || candidate.IsBuiltTermCategoryD())
                {
                    if (this.Provision.ProvisionType != ProvisionType.NOTICE)
                    {
                        bDiscardCandidate = candidate.CheckPrecedingJargonCatA();
                    }
                }
                
                // The B/C test runs only when the A/D test did not already discard the candidate.
                if ( !bDiscardCandidate )
                {
                    if ( candidate.IsBuiltTermCategoryB() || candidate.IsBuiltTermCategoryC() )
                    {
                        if (this.Provision.ProvisionType != ProvisionType.NOTICE)
                        {
                            bDiscardCandidate = candidate.CheckPrecedingJargonCatB();
                        }
                    }
                }
                
                if ( bDiscardCandidate == false && candidate.IsBuiltTermCategoryE() )
                {
                    bDiscardCandidate = candidate.CheckPrecedingJargonCatE();
                }
           
                if ( bDiscardCandidate == false && candidate.IsBuiltTermCategoryF() )
                {
                    bDiscardCandidate = candidate.CheckPrecedingJargonCatF();
                }
                
                if ( bDiscardCandidate )
                {
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Potential BT discarded: {0}", candidate.GetElementText());
                    }
                    descriptorFormatBTs.Add( candidate );
                }
            }

            this.m_candidateList.Remove( descriptorFormatBTs );

            foreach ( BuiltTerm candidate in descriptorFormatBTs )
            {
                this.CapitalizedTerms.RemoveLocation ( candidate.Location );

                // Four coverage tests; any definition or defined term found overlapping or equal
                // to the candidate keeps a duplicate defined term from being created.
                if ( false == this.Provision.Definitions.ContainsElementWithin ( candidate ) && 
                    false == this.Provision.Definitions.ContainsWithinElement ( candidate ) && 
                    false == this.DefinedTerms.ContainsElementWithin ( candidate ) && 
                    false == this.DefinedTerms.ContainsElement ( candidate ) )
                {
                    if (m_isStageLogged)
                    {
                        string candidateText = candidate.GetElementText();
                        Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "This term was not made into a built term, adding to DT list to be flagged: {0}", candidateText);
                    }
                    DefinedTerm newDT = new DefinedTerm(this.Provision, candidate);
                    this.Provision.DefinedTerms.Add(newDT);
                }
            }
        }

        /// <summary>
        /// Sorts candidates and finalizes each one, then runs the passes that depend on finished
        /// built terms: authoring law firms from nearby elements, law references from regulation
        /// jargon, stand-alone terms and attachment references, in that order.
        /// </summary>
        private void CreateBuiltTerms()
        {
            if (m_isStageLogged && !this.m_candidateList.IsEmpty)
            {
                Logger.Logger.LogStage(LogStage.BUILT_TERM_FINDER, "CREATE BT");
            }

            BuiltTermList btsToRemove = new BuiltTermList();

            SubInstrumentType subInstrType = this.Provision.SubInstrumentType;
            this.m_candidateList.SortByLocation();
            for (int itr = 0; itr < this.m_candidateList.Count; itr++)
            {
                BuiltTerm candidateBuiltTerm = this.m_candidateList[itr];
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Considering '{0}' for built term creation.", candidateBuiltTerm.GetElementText());
                }
                // Leading extras are shaved from the candidate itself, before the copy passed to
                // FinalizeBuiltTerm is made.
                candidateBuiltTerm.ShaveExtrasAtBeginning();

                if (subInstrType == SubInstrumentType.INTRODUCTION
                    || subInstrType == SubInstrumentType.NONE)
                {
                    candidateBuiltTerm.ProcessCompanyBTInIntro();
                }

                bool wasBroken = false;
                // FinalizeBuiltTerm works on a copy; when it splits that copy, the pieces go to
                // m_candidateList and, because the loop rereads Count, are finalized later in this
                // same loop.
                this.FinalizeBuiltTerm(new BuiltTerm(candidateBuiltTerm), ref wasBroken);
                if (wasBroken)
                {
                    btsToRemove.Add(candidateBuiltTerm);
                }
            }
            // Originals whose copies were split are removed only after the loop, so the index
            // stays valid.
            this.m_candidateList.Remove(btsToRemove);
            this.IdentifyLawFirmsByNearbyElements();
            this.CreateLawRefFromRegulation();
            // Stand-alone terms must follow the loop because they skip jargon already inside
            // BuiltTerms.
            this.CreateStandAloneBTs();
            this.FinalizeAttachmentRefs();
        }

        /// <summary>
        /// Turns one candidate into a built term or routes it elsewhere. Returns false when it was
        /// rejected (sometimes recording it as a defined term), true when it was split, added,
        /// already present or filtered out at the last step; wasBroken is set only for the split
        /// case.
        /// </summary>
        private bool FinalizeBuiltTerm(BuiltTerm candidateBT, ref bool wasBroken)
        {
            string builtTermText = string.Empty;
            bool bEsqEndingBT = false;
            JargonTypes buildJargon = JargonTypes.AllUnknownJargon;
            // Also sets the candidate's location type to BUILT_TERM and may trim its end; see
            // GetFinalBTJargon.
            Jargon builtTermJargon = this.GetFinalBTJargon(candidateBT, ref buildJargon, ref bEsqEndingBT);
            // No categorizing jargon, or caps type NoCaps, StopCaps or UnknownCaps: the candidate
            // becomes a defined-term entry instead.
            if (builtTermJargon == null ||
                candidateBT.GetCaps() == ElementCapsType.NoCaps ||
                candidateBT.GetCaps() == ElementCapsType.StopCaps ||
                candidateBT.GetCaps() == ElementCapsType.UnknownCaps)
            {
                if (m_isStageLogged)
                {
                    candidateBT.WriteToLog("Term not made into BT, adding to DT list so it will get flagged: ");
                }
                this.ProcessNotBTCandidate(candidateBT);
                return false;
            }

            // Type comes from the map only when the key exists; otherwise the candidate keeps its
            // current type.
            if (JargonBuiltTermType.ContainsKey(buildJargon))
            {
                candidateBT.Type = JargonBuiltTermType[buildJargon];
            }
            this.SetJargonBasedBTCategory(candidateBT, buildJargon );
            // An Unknown category, or a single word that is not single-word law-firm jargon, is
            // demoted to a defined term.
            if (((candidateBT.Category == BuiltTermCategory.UNKNOWN) ||
                (candidateBT.GetWordCount() == 1 && !builtTermJargon.HasType(JargonTypes.SingleWordLawFirmJargon))))
            {
                if (m_isStageLogged)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append("Potential BT was not cat A, B, C, D, E, F.  ");
                    builder.Append("Therefore created new Defined Term: ");
                    candidateBT.WriteToLog(builder.ToString());
                }
                this.ProcessNotBTCandidate( candidateBT );
                return false;
            }

            candidateBT.WriteToLog( "new bt (not added to BT list yet): " );
            
            // A split ends processing of this copy; the pieces are finalized later by the loop in
            // CreateBuiltTerms.
            if (this.BuiltTermAndJargonBreakApart(candidateBT))
            {
                wasBroken = true;
                return true;
            }

            if ( candidateBT.Category == BuiltTermCategory.B || candidateBT.Category == BuiltTermCategory.C )
            {
                // A B or C candidate whose location is already in BuiltTerms but which IndexOf
                // does not locate is dropped without further work.
                if (this.BuiltTerms.ContainsElement ( candidateBT ) )
                {
                    if ( candidateBT.Category == BuiltTermCategory.B  ||  candidateBT.Category == BuiltTermCategory.C )
                    {
                        //if already exists, then this "btCandidate" is deleted
                        if( -1 == (this.BuiltTerms.IndexOf( candidateBT )) )
                        {
                            return false;
                        }
                    }
                }
            }

            // All remaining checks run only for candidates not already in BuiltTerms; present ones
            // fall through to return true.
            if( !this.BuiltTerms.ContainsElement( candidateBT ) )
            {
                // Category B law-firm candidates containing state-abbreviation jargon are dropped.
                if (candidateBT.Category == BuiltTermCategory.B &&
                    builtTermJargon.HasType(JargonTypes.LawFirmJargon) && candidateBT.ContainsJargon(JargonTypes.StateAbbreviationJargon))
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after law firm check: " );
                
                // Jump Right into CHECK HUMAN NAME
                if (candidateBT.Category == BuiltTermCategory.B || candidateBT.Category == BuiltTermCategory.C)
                {
                    // Not Law Firm (checked above)
                    if (!builtTermJargon.HasType(JargonTypes.LawFirmJargon))
                    {
                        // B and C candidates that are not law firms have matching capitalized
                        // terms across the document promoted through MatchHumanNames.
                        this.MatchHumanNames(candidateBT);
                    }
                }

                candidateBT.WriteToLog( "BT after human name matchup: " );
            
                // ADDITIONAL CHECK FOR REFERENCES
                this.CheckCaseReference ( candidateBT ) ;
                candidateBT.WriteToLog( "BT after case ref check: " );

                // The checks from here on return false to drop the candidate; each may also
                // rewrite the candidate or record it in another reference list first.
                if ( this.CheckDocLawReference(candidateBT, builtTermJargon) == false )
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after doc/law ref check: " );

                if ( this.CheckSecondarySource(candidateBT, builtTermJargon) == false )
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after sec source check: ");

                // Dropped when IsJargonAndNonCBWOnly holds for the categorizing jargon.
                if( candidateBT.IsJargonAndNonCBWOnly( builtTermJargon ) )
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after only jargon & stopword check: ");

                if (this.CheckCompany(candidateBT, builtTermJargon ) == false)
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after company check: ");

                if (this.CheckHumanName(candidateBT, builtTermJargon ) == false)
                {
                    return false;
                }
                candidateBT.WriteToLog( "BT after human name check: ");

                // State terms are split at a comma before being added.
                if( candidateBT.Type == BuiltTermType.State )
                {
                    candidateBT.SplitStateAtComma();
                }
                candidateBT.WriteToLog( "BT after state check: ");
                this.MakeAuthoringLawyersFirms ( candidateBT, bEsqEndingBT ) ;
                candidateBT.WriteToLog( "BT after authoring lawyers/firms check: ");
                // In OfficialGovernmentDoc mode, dates are removed from law-firm terms.
                if( Configuration.Configuration.Instance.Mode == AnalyzerMode.OfficialGovernmentDoc && candidateBT.Type == BuiltTermType.LawFirm )
                {
                    candidateBT.RemoveDateFromBT();
                }

                // this be the final touch
                if ( candidateBT.Type != BuiltTermType.DocumentReference &&
                     candidateBT.Type != BuiltTermType.LawReference &&
                     candidateBT.Category != BuiltTermCategory.E &&
                     candidateBT.Category != BuiltTermCategory.F &&
                     candidateBT.Location.Type == LocationType.BUILT_TERM )
                {
                    // Only terms that are neither document nor law references, not category E or
                    // F, and still typed BUILT_TERM are added; references were recorded in their
                    // own lists by the checks above.
                    candidateBT.WriteToLog("adding BT to BT list: ", true);
                    this.BuiltTerms.Add(candidateBT);
                    // Form 10K typed terms, except the text DOCUMENTS INCORPORATED compared
                    // without case, can become the instrument's reporting company.
                    if (candidateBT.HasAnyOfTypes(BuiltTerm.Form10KBTType)
                        && !StringUtil.IsSameIgnoreCase(candidateBT.GetElementText(), "DOCUMENTS INCORPORATED"))
                    {
                        // Write to the Instrument
                        SubInstrumentType subInstrumentType =this.Provision.SubInstrumentType;
                        if (subInstrumentType == SubInstrumentType.NONE || subInstrumentType == SubInstrumentType.INTRODUCTION)
                        {
                            if (this.Provision.IsInRegularReportInstrument)
                            {
                                Instrument parent = (Instrument) this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                                // The first qualifying term wins; later ones leave
                                // ReportingCompany unchanged. Its filing number is removed before
                                // it is stored.
                                if (parent.ReportingCompany == null)
                                {
                                    candidateBT.RemoveFilingNumberFromCompany();
                                    parent.ReportingCompany = candidateBT;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the candidate's categorizing jargon and picks the build jargon type: the first
        /// type in JargonType.BuiltJargons that the jargon has, then adjusted by
        /// DisambiguateBuildJargon; buildJargon stays AllUnknownJargon when no jargon is found.
        /// </summary>
        private Jargon GetFinalBTJargon(BuiltTerm candidateBT, ref JargonTypes buildJargon, ref bool bEsqEndingBT)
        {
            string builtTermText = string.Empty;
            // Set before any check, so every candidate reaching FinalizeBuiltTerm is retyped to
            // BUILT_TERM, including those later rejected.
            candidateBT.Location.Type = LocationType.BUILT_TERM;
            Jargon builtTermJargon = null;
            
            builtTermJargon = candidateBT.FindBTCategory();
            if( m_isStageLogged && builtTermJargon != null )
            {
                Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER, "BT is categorized by jargon: '{0}'", builtTermJargon.GetElementText());
            }
            
            if ( builtTermJargon != null )
            {
                // The order of BuiltJargons sets priority when the jargon has several built types.
                foreach (JargonTypes kindOfJargon in JargonType.BuiltJargons)
                {
                    if ( builtTermJargon.HasType(kindOfJargon) )
                    {
                        buildJargon = kindOfJargon;
                        break;
                    }
                }
                
                if (buildJargon != JargonTypes.AllUnknownJargon && 
                    builtTermJargon.HasType(JargonTypes.ProfessionalPartnershipJargon))
                {
                    Point jargonLocEnd = builtTermJargon.Location.End;
                    // Professional-partnership jargon ending before the candidate's end trims the
                    // candidate to end there; e.g. a candidate to word 46 and jargon ending at 44
                    // leave the end at 44.
                    if (jargonLocEnd < candidateBT.Location.End)
                    {
                        candidateBT.Location.End.CopyFrom(jargonLocEnd);
                    }
                }
                
                buildJargon = this.DisambiguateBuildJargon(candidateBT, builtTermJargon, buildJargon, ref bEsqEndingBT);
            }
            
            return builtTermJargon;
        }

        /// <summary>
        /// Applies four overrides in sequence, so a later one wins when several apply: professional
        /// partnership over corporation or company name, esquire for category C, first name over
        /// address for category B, and single-word law firm for one-word candidates.
        /// </summary>
        private JargonTypes DisambiguateBuildJargon(BuiltTerm candidateBT, Jargon builtTermJargon, JargonTypes buildJargon, ref bool bEsqEndingBT)
        {
            //determine which jargon is more important

            if ((buildJargon == JargonTypes.CorporationJargon) || (buildJargon == JargonTypes.CompanyNameJargon))
            {
                if( builtTermJargon.HasType(JargonTypes.ProfessionalPartnershipJargon) && candidateBT.IsProfessionalPartnership())
                {
                    buildJargon = JargonTypes.ProfessionalPartnershipJargon;
                }
            }

            if( builtTermJargon.HasType(JargonTypes.ProfessionalPartnershipJargon) && 
                builtTermJargon.HasType(JargonTypes.EsquireJargon) && candidateBT.IsBuiltTermCategoryC() )
            {
                buildJargon = JargonTypes.EsquireJargon;
                // Also flags the term as esquire-ending, which MakeAuthoringLawyersFirms uses.
                bEsqEndingBT = true;
            }
            
            if ( builtTermJargon.HasType(JargonTypes.AddressJargon ) && 
                builtTermJargon.HasType(JargonTypes.FirstNameJargon) && candidateBT.IsBuiltTermCategoryB() )
            {
                buildJargon = JargonTypes.FirstNameJargon;
            }
            
            if ( builtTermJargon.HasType(JargonTypes.LawFirmJargon) && 
                builtTermJargon.HasType(JargonTypes.SingleWordLawFirmJargon) && candidateBT.GetWordCount() == 1 )
            {
                buildJargon = JargonTypes.SingleWordLawFirmJargon;
            }
            return buildJargon;
        }

        /// <summary>
        /// Adds the candidate as a DefinedTerm unless the definition and defined-term checks find
        /// it covered; for embedded provisions the term goes to the first provision, from this one
        /// onward through Next, whose location contains or overlaps it, falling back to this
        /// provision. Always returns true.
        /// </summary>
        private bool ProcessNotBTCandidate( BuiltTerm candidate )
        {
            if ( false == this.Provision.Definitions.ContainsElementWithin ( candidate ) && 
                 false == this.Provision.Definitions.ContainsWithinElement ( candidate ) &&
                 false == this.DefinedTerms.ContainsElementWithin ( candidate ) )
            {
                Provision provToAddDT = this.Provision;
                if ( this.Provision.IsEmbedded )
                {
                    while (provToAddDT != null)
                    {
                        if (candidate.Location.ContainedIn(provToAddDT.Location) == true ||
                            candidate.Location.OverlappedOnLeftSide(provToAddDT.Location) == true ||
                            provToAddDT.Location.OverlappedOnLeftSide(candidate.Location) == true)
                        {
                            break;
                        }
                        provToAddDT = (Provision)provToAddDT.Next;
                    }
                    if (provToAddDT == null)
                    {
                        provToAddDT = this.Provision;
                    }
                }
                DefinedTerm DT = new DefinedTerm ( provToAddDT, candidate );
                provToAddDT.DefinedTerms.Add ( DT );
            }
            return true;
        }

        /// <summary>
        /// Maps the build jargon to a category through JargonTypes enum ranges, so reordering that
        /// enum changes categories. Tests run A, C, B, D, E, F and the first match wins; e.g. a
        /// type in the Faculty to River range that fails IsBuiltTermCategoryA(true) but passes
        /// IsBuiltTermCategoryD becomes D.
        /// </summary>
        private void SetJargonBasedBTCategory(BuiltTerm candidateBT, JargonTypes buildJargon)
        {
            BuiltTermCategory CATType = BuiltTermCategory.UNKNOWN;
            
            if(     buildJargon <= JargonTypes.RiverJargon && 
                    buildJargon >= JargonTypes.FacultyJargon && 
                    candidateBT.IsBuiltTermCategoryA(true)                  )
            {
                CATType = BuiltTermCategory.A;

            }
            else if ( buildJargon <= JargonTypes.ProfessionalPersonJargon && 
                      buildJargon >= JargonTypes.ProfessionTitleJargon && 
                      candidateBT.IsBuiltTermCategoryC()                      )
            {
                CATType = BuiltTermCategory.C;

            }
            else if (   
                        ((buildJargon <= JargonTypes.DiplomatJargon && buildJargon >= JargonTypes.TitleOfPersonJargon) && 
                        candidateBT.IsBuiltTermCategoryB() ) ||
                        (buildJargon == JargonTypes.SingleWordLawFirmJargon && candidateBT.GetWordCount() == 1) )
            {
                // Single-word law-firm jargon on a one-word term gives B without the range test.
                CATType = BuiltTermCategory.B;

            }
            else if ( buildJargon <= JargonTypes.RiverJargon && buildJargon >= JargonTypes.FacultyJargon && 
                candidateBT.IsBuiltTermCategoryD() )
            {
                CATType = BuiltTermCategory.D;

            } 
            else if ( buildJargon <= JargonTypes.VersusJargon && buildJargon >= JargonTypes.CaseReferenceJargon )
            {
                CATType = BuiltTermCategory.E;

            }
            else if ( buildJargon <= JargonTypes.VsJargon && buildJargon >= JargonTypes.VsJargon )
            {
                // The F range has the same low and high bound, so only VsJargon qualifies.
                CATType = BuiltTermCategory.F;
            }
            
            // Unmatched jargon leaves UNKNOWN, which FinalizeBuiltTerm turns into a defined term.
            candidateBT.Category = CATType;
        }

        /// <summary>
        /// Splits the candidate at built-term-and jargon when both sides would be valid built terms
        /// on their own; law firms and document references are never split here. Returns true when
        /// the split happened.
        /// </summary>
        private bool BuiltTermAndJargonBreakApart( BuiltTerm candidate )
        {
            bool result = false;
            if( m_isStageLogged )
            {
                Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER, "looking to break candidate by builtTermAndJargon : {0}", candidate.GetElementText() );
            }

            BuiltTermType candidateType = candidate.Type;
            if ((candidateType == BuiltTermType.LawFirm) || (candidateType == BuiltTermType.DocumentReference))
            {
                if( m_isStageLogged )
                {
                    Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER, "builtTermAndJargon (NOT splitting), it is law firm or xdoc ref" );
                }
            }
            else
            {
                int dummy;
                Jargon btAndJarg = this.JargonList.FindJargonTypeWithinLocation(candidate.Location, JargonTypes.BuiltTermAndJargon, out dummy );
                if( btAndJarg != null )
                {
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER, "builtTermAndJargon found, jargon= {0}", btAndJarg.GetElementText() );
                    }
                    // E.g. a candidate at words 10 to 16 with one-word jargon at 13: breakIndex 3,
                    // trial first term 10 to 13, trial second term 14 to 16.
                    int candidateBreakIndex = btAndJarg.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                    Location firstTermLoc = new Location(LocationType.CAPS);
                    this.Provision.InitLocation(ref firstTermLoc, candidate.Location.Start.OffsetSentence, candidate.Location.Start.OffsetWord, candidate.Location.Start.OffsetSentence, candidate.Location.Start.OffsetWord + candidateBreakIndex);
                    BuiltTerm firstTerm = new BuiltTerm();
                    firstTerm.Provision = this.Provision;
                    firstTerm.Location = firstTermLoc;
                    // Trial terms are trimmed at their inner edges before validity is tested, so
                    // leftover extras beside the jargon do not decide the outcome.
                    firstTerm.ShaveExtrasAtEnd();

                    Location secondTermLoc = new Location(LocationType.CAPS);
                    this.Provision.InitLocation(ref secondTermLoc, candidate.Location.Start.OffsetSentence, candidate.Location.Start.OffsetWord + candidateBreakIndex + btAndJarg.GetWordCount(),
                               candidate.Location.Start.OffsetSentence, candidate.Location.End.OffsetWord);
                    BuiltTerm secondTerm = new BuiltTerm();
                    secondTerm.Provision = this.Provision;
                    secondTerm.Location = secondTermLoc;
                    secondTerm.ShaveExtrasAtBeginning();
                    
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER,
                                                   "builtTermAndJargon (1st term): {0}",
                                                   firstTerm.GetElementText() );

                        Logger.Logger.LogStageFormat( LogStage.BUILT_TERM_FINDER,
                                                   "builtTermAndJargon (2nd term): {0}",
                                                   secondTerm.GetElementText() );
                    }
                    
                    // Both trial terms must pass IsValidBuiltTerm; otherwise the candidate is kept
                    // whole and FinalizeBuiltTerm goes on with it.
                    if(firstTerm.IsValidBuiltTerm() && secondTerm.IsValidBuiltTerm())
                    {
                        if( m_isStageLogged )
                        {
                            Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                       "builtTermAndJargon (we ARE breaking)" );
                        }
                        // The copy keeps the pre-split location for the removals from
                        // CapitalizedTerms and DefinedTerms.
                        BuiltTerm origCandidate = new BuiltTerm(candidate);
                        candidate.SplitCodeArray( candidateBreakIndex, btAndJarg.GetWordCount(), this.m_candidateList );
                        this.CapitalizedTerms.RemoveLocation(origCandidate.Location);
                        this.DefinedTerms.RemoveLocation(origCandidate.Location);
                        result = true;
                    }
                    else
                    {
                        if( m_isStageLogged )
                        {
                            Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                       "builtTermAndJargon (we are NOT breaking)" );
                        }
                    }
                    firstTerm = null;
                    secondTerm = null;
                }
                else
                {
                    if( m_isStageLogged )
                    {
                        Logger.Logger.LogStage( LogStage.BUILT_TERM_FINDER,
                                                   "no jargon found (NOT breaking)" );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a short key from the end of a B or C built term, normally its last word, and adds
        /// matching capitalized terms from every provision of the document as built terms of the
        /// same type. Each provision contributes at most its first exact text match; a capitalized
        /// term starting with human-name prefix jargon is also compared with the prefix removed.
        /// </summary>
        private void MatchHumanNames(BuiltTerm builtTerm)
        {
            int offsetSentence = builtTerm.Location.Start.OffsetSentence;
            MainElement charterTerm = new MainElement();
            Location charterLocation = new Location( LocationType.CAPS );
            int lastOffsetWord;
            int initOffsetWord;
            int dummy;
            Jargon charterJargon = this.JargonList.FindJargonTypeWithinLocation( builtTerm.Location, JargonTypes.ProfessionalPersonJargon, out dummy );
            Point candidateEnd = builtTerm.Location.End;
            // A term that begins with professional-person jargon is not used as a source.
            if (charterJargon != null && builtTerm.Location.Start == charterJargon.Location.Start)
            {
                return;
            }
            // When the term ends within professional-person jargon, the key is the word before
            // that jargon and any trailing punctuation.
            if ( charterJargon != null && candidateEnd >= charterJargon.Location.Start && candidateEnd <= charterJargon.Location.End )
            {
                // find number of puncs
                int wordsBackCount = 0;
                int puncsBack = -1;
                // Counts trailing punctuation words by stepping back from the end while each
                // word's first character is punctuation.
                while (true)
                {
                    string w = builtTerm.GetWordAt(puncsBack, LocPointType.locPointEnd);
                    if (String.IsNullOrEmpty(w) == false && Char.IsPunctuation(w[0]) == true)
                    {
                        wordsBackCount++;
                        puncsBack--;
                    }
                    else
                    {
                        break;
                    }
                }
                // E.g. end at word 20, one-word jargon and one punctuation word: the key spans 20
                // - 3 = 17 to 20 - 2 = 18.
                lastOffsetWord = builtTerm.Location.End.OffsetWord - (charterJargon.GetWordCount() + 1 + wordsBackCount);
                initOffsetWord = builtTerm.Location.End.OffsetWord - (charterJargon.GetWordCount() + (0 + wordsBackCount));
            }
            else
            {
                // Default key: the last word, from End - 1 to End.
                lastOffsetWord = builtTerm.Location.End.OffsetWord -1;
                initOffsetWord = builtTerm.Location.End.OffsetWord;
            }

            this.Provision.InitLocation(ref charterLocation, offsetSentence, lastOffsetWord, offsetSentence, initOffsetWord);

            charterTerm.Location = charterLocation;
            charterTerm.Provision = this.Provision;
            charterTerm.SetAttribute(DocumentRoot.Document);

            Instrument instrument;
            // Scans every instrument, sub-instrument and provision reachable from the document
            // root, not only the current provision.
            for (instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                for (SubInstrument subInstrument = (SubInstrument)instrument.GetChild(0); subInstrument != null; subInstrument = (SubInstrument)subInstrument.Next)
                {
                    foreach (Provision provision in subInstrument.ProvisionList)
                    {
                        foreach (MainElement capTerm in provision.CapitalizedTerms)
                        {

                            // A capitalized term whose text matches the key and is not yet a built
                            // term ends this provision's scan: it is added unless it is a
                            // definition, or a HumanName in a NOTICE provision.
                            if (capTerm.TextMatches(charterTerm) && !provision.BuiltTerms.ContainsElement(capTerm))
                            {
                                BuiltTerm charterCandidate = new BuiltTerm(capTerm);
                                charterCandidate.Location.Type = LocationType.BUILT_TERM;
                                charterCandidate.Type = builtTerm.Type;
                                // Category comes from the new term's own B test, defaulting to C.
                                if (charterCandidate.IsBuiltTermCategoryB())
                                {
                                    charterCandidate.Category = BuiltTermCategory.B;
                                }
                                else
                                {
                                    charterCandidate.Category = BuiltTermCategory.C;
                                }
                                if (provision.Definitions.ContainsElement(capTerm) ||
                                    (provision.ProvisionType == ProvisionType.NOTICE &&
                                    charterCandidate.Type == BuiltTermType.HumanName))
                                {
                                    charterCandidate = null;
                                    break;
                                }
                                provision.BuiltTerms.Add(charterCandidate);
                                break;
                            }

                            Jargon campaignJargon = provision.JargonList.FindJargonTypeWithinLocation(capTerm.Location, JargonTypes.HumanNamePrefixJargon, out dummy);
                            Point capTermStart = capTerm.Location.Start;

                            // When human-name prefix jargon covers the start of the capitalized
                            // term, the rest of the term after the prefix is compared with the
                            // key, and on a match the whole term is added.
                            if (campaignJargon != null && capTermStart >= campaignJargon.Location.Start && capTermStart <= campaignJargon.Location.End)
                            {
                                // Despite its name this holds the sentence offset, used for both
                                // ends of the location.
                                int capLastOffsetWord = capTerm.Location.Start.OffsetSentence;
                                MainElement campaignCharterTerm = new MainElement();
                                Location campaignLocation = new Location(LocationType.CAPS);
                                int campaignLowerOffsetWord = capTerm.Location.Start.OffsetWord + campaignJargon.GetWordCount();
                                int campaignUpperOffsetWord = capTerm.Location.End.OffsetWord;
                                provision.InitLocation(ref campaignLocation, capLastOffsetWord, campaignLowerOffsetWord, capLastOffsetWord, campaignUpperOffsetWord);

                                campaignCharterTerm.Location = campaignLocation;
                                campaignCharterTerm.Provision = provision;
                                if (campaignCharterTerm.TextMatches(charterTerm) && !provision.BuiltTerms.ContainsElement(campaignCharterTerm))
                                {
                                    BuiltTerm newCampaignCharterTerm = new BuiltTerm(capTerm);
                                    newCampaignCharterTerm.Location.Type = LocationType.BUILT_TERM;
                                    newCampaignCharterTerm.Type = builtTerm.Type;
                                    if (newCampaignCharterTerm.IsBuiltTermCategoryB())
                                    {
                                        newCampaignCharterTerm.Category = BuiltTermCategory.B;
                                    }
                                    else
                                    {
                                        newCampaignCharterTerm.Category = BuiltTermCategory.C;
                                    }
                                    provision.BuiltTerms.Add(newCampaignCharterTerm);
                                }
                            }

                        }
                    }
                }
            }
            charterTerm = null;

        }

        /// <summary>
        /// Routes law references and document references to their checks; a law reference inside a
        /// subtitle is refused. False tells FinalizeBuiltTerm to drop the candidate.
        /// </summary>
        private bool CheckDocLawReference(BuiltTerm builtTerm, Jargon builtTermJargon)
        {
            bool result = true;
            if (builtTerm.Type == BuiltTermType.LawReference)
            {
                if (builtTerm.IsPartOfSubTitle())
                {
                    result = false;
                }
                else
                {
                    // The law reference is first merged with law and case references to its right;
                    // the merged result is what CheckLawReference records.
                    builtTerm = builtTerm.MergeLawAndCaseRefsRight();
                    if (!this.CheckLawReference(builtTerm))
                    {
                        result = false;
                    }
                }
            }
            else if (builtTerm.Type == BuiltTermType.DocumentReference && !this.CheckDocumentReference(builtTerm, builtTermJargon))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Category E and F terms are merged rightwards, retyped CASE_REF, and a copy is inserted
        /// at the head of the provision's case references; always returns true, so it never drops
        /// the candidate.
        /// </summary>
        private bool CheckCaseReference(BuiltTerm builtTerm)
        {
            if (builtTerm.Category == BuiltTermCategory.E || builtTerm.Category == BuiltTermCategory.F)
            {
                builtTerm = builtTerm.MergeLawAndCaseRefsRight();
                builtTerm.Location.Type = LocationType.CASE_REF;
                BuiltTerm caseReference = new BuiltTerm(builtTerm);
                this.Provision.CaseReferences.Insert(0, caseReference);
                string caseRefText;
                builtTerm.GetCaseRefText(out caseRefText);
            }
            return true;
        }

        /// <summary>
        /// Records a law reference: refused when it lies within an existing new law reference; if a
        /// section reference is contained in it, that reference is retyped and a new law reference
        /// recorded, returning false; otherwise a new law reference goes to the head of both lists
        /// and true is returned.
        /// </summary>
        private bool CheckLawReference(BuiltTerm builtTerm)
        {
            bool bAddToSectionReferences = false;
            bool result = true;
            // Merged with laws to the left, then adjusted by the next call, which also reports
            // whether section references should receive the result.
            builtTerm = builtTerm.MergeLawsLeft();
            builtTerm = builtTerm.FixLawReferencess(ref bAddToSectionReferences);
            foreach (CrossReference lawReference in this.Provision.NewLawReferences)
            {
                if (builtTerm.Location.IsWithin(lawReference.Location))
                {
                    result = false;
                    break;
                }
            }

            if (result)
            {
                CrossReferenceList sectionReferences = this.Provision.SectionReferences;
                // UpperBound is inclusive, so the loop reaches the last section reference.
                for (int i = 0; i <= sectionReferences.UpperBound; i++)
                {
                    CrossReference sectionReference = sectionReferences[i];
                    if (sectionReference.Location.ContainedIn(builtTerm.Location))
                    {
                        sectionReference.Location.Type = LocationType.LAW_REF;
                        int withinIndex;
                        // A section reference within the built term's location is stretched to
                        // that location, so the reference list shows the full law reference.
                        CrossReference withinReference = sectionReferences.FindWithinLocation(builtTerm.Location, out withinIndex);
                        if (withinReference != null)
                        {
                            withinReference.Location.CopyFrom(builtTerm.Location);
                            withinReference.Location.Type = LocationType.LAW_REF;
                            withinReference.Location = builtTerm.Location;
                            CrossLawReference newLawReference = new CrossLawReference(builtTerm);
                            this.Provision.NewLawReferences.AddHead(newLawReference);
                            if (bAddToSectionReferences)
                            {
                                this.Provision.SectionReferences.AddHead(newLawReference);
                            }
                            if (newLawReference.Location == sectionReference.Location)
                            {
                                // When the new law reference covers exactly the contained section
                                // reference and that one is a document or absolute provision
                                // reference, it is replaced in place by a law reference at the
                                // same index.
                                if (sectionReference is CrossDocumentReference || sectionReference is AbsoluteProvisionReference)
                                {
                                    int referenceIndex = sectionReferences.IndexOf(sectionReference);
                                    if (-1 != referenceIndex)
                                    {
                                        sectionReferences.RemoveAt(referenceIndex);
                                        sectionReferences.Insert(referenceIndex, new CrossLawReference(newLawReference));
                                    }
                                }
                            }
                            // Handled through the existing section reference, so false stops
                            // FinalizeBuiltTerm from going on to add the term.
                            result = false;
                            break;
                        }
                    }
                }

                if (result)
                {
                    CrossLawReference lawReference = new CrossLawReference(builtTerm);
                    this.Provision.SectionReferences.AddHead(lawReference);
                    this.Provision.NewLawReferences.AddHead(lawReference);
                }
            }
            return result;
        }

        /// <summary>
        /// HumanName terms lose any date, are refused on an exact definition match or when judged
        /// wrong names, and are otherwise split at comma and stop word, with unrelated jargon
        /// removed only in NOTICE provisions; Official terms are only split at a comma.
        /// </summary>
        private bool CheckHumanName(BuiltTerm builtTerm, Jargon builtTermJargon)
        {
            bool result = true;
            if (builtTerm.Type == BuiltTermType.HumanName)
            {
                builtTerm.RemoveDateFromBT();
                if (this.Provision.Definitions.ContainsElement(builtTerm))
                {
                    result = false;
                }
                else if (builtTerm.IsWrongHumanName())
                {
                    result = false;
                }

                if (result)
                {
                    builtTerm.SplitHumanNameAtComma();
                    builtTerm.WriteToLog("BT after human name  check: ");
                    if (this.Provision.ProvisionType == ProvisionType.NOTICE)
                    {
                        builtTerm.RemoveUnrelevantJargonFromName(builtTermJargon);
                    }
                    builtTerm.WriteToLog("BT after removeUnreleventJargonFromName check: ");
                    builtTerm.SplitNameAtStopWord();
                    builtTerm.WriteToLog("BT after splitNameAtStopWord: ");
                }
            }
            else if (builtTerm.Type == BuiltTermType.Official)
            {
                builtTerm.SplitHumanNameAtComma();
            }
            return result;
        }

        /// <summary>
        /// Company and law-reference terms lose dates and are refused on an exact definition match.
        /// A surviving term is refused if it is exactly company jargon with no company descriptor
        /// jargon inside; a Company term whose category jargon is company-never-alone and lies
        /// strictly inside is trimmed to end with that jargon.
        /// </summary>
        private bool CheckCompany(BuiltTerm builtTerm, Jargon builtTermJargon)
        {
            bool result = true;
            if (builtTerm.Type == BuiltTermType.Company || builtTerm.Type == BuiltTermType.LawReference)
            {
                builtTerm.RemoveDateFromBT();
                if (this.Provision.Definitions.ContainsElement(builtTerm))
                {
                    result = false;
                }
            }

            if (result)
            {
                builtTerm.WriteToLog("BT after company or law firm check: ");
                if (builtTerm.Type == BuiltTermType.Company)
                {
                    // Only Company terms are split at stop words.
                    builtTerm.SplitCompanyAtStopWord();
                }
                builtTerm.WriteToLog("BT after splitCompanyAtStopWord check: ");
                bool bIsExactCompanyJargon = this.JargonList.ContainsAnyTypeWithExactLocation(builtTerm.Location, JargonType.CompanyJargon);
                int dummy;
                Jargon companyDescriptorJargon = this.JargonList.FindJargonTypeWithinLocation(builtTerm.Location, JargonTypes.CompanyDescriptorJargon, out dummy);
                if (bIsExactCompanyJargon && companyDescriptorJargon == null)
                {
                    builtTerm.WriteToLog("Dropping potential BT, it's exact company jargon ");
                    result = false;
                }
                else
                {
                    builtTerm.WriteToLog("BT after company_build, corporation, professional_partnership: ");
                    if (builtTerm.Type == BuiltTermType.Company &&
                        builtTermJargon.HasType(JargonTypes.CompanyNeverAloneJargon) &&
                        builtTermJargon.Location.Start > builtTerm.Location.Start &&
                        builtTermJargon.Location.End < builtTerm.Location.End)
                    {
                        builtTerm.Location.End.CopyFrom(builtTermJargon.Location.End);
                    }
                    builtTerm.WriteToLog("BT after company_never_alone_jargon check: ");
                }
            }
            return result;
        }

        /// <summary>
        /// Secondary-source terms are merged rightwards and recorded as citations unless a citation
        /// already lies within them, in which case the term is refused.
        /// </summary>
        private bool CheckSecondarySource(BuiltTerm builtTerm, Jargon builtTermJargon)
        {
            bool result = true;
            if (builtTermJargon.HasType(JargonTypes.SecondarySourceJargon))
            {
                builtTerm = builtTerm.MergeLawAndCaseRefsRight();
                if (!this.Provision.Citations.ContainsElementWithin(builtTerm))
                {
                    BuiltTerm citation = new BuiltTerm(builtTerm);
                    citation.Location.Type = LocationType.CITATION;
                    this.Provision.Citations.Add(citation);
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Refuses document references in a subtitle, in the instrument title, in a BIUD
        /// parenthetical section reference, or with non-doc-ref jargon within one word before;
        /// otherwise marks contained section references as cross-document and records a new
        /// CrossDocumentReference unless an equal one came earlier.
        /// </summary>
        private bool CheckDocumentReference(BuiltTerm builtTerm, Jargon builtTermJargon)
        {
            bool result = true;
            if (builtTerm.IsPartOfSubTitle())
            {
                result = false;
            }
            else if (builtTerm.IsPartOfInstrumentTitle())
            {
                result = false;
            }
            else if (this.Provision.IsBIUDParentheticalTextSectionReference(builtTermJargon))
            {
                result = false;
            }
            else if (this.JargonList.FindJargonTypeBefore(JargonTypes.NonDocRefPrecedingJargon, builtTermJargon.Location.Start, 1) != null)
            {
                result = false;
            }

            if (result)
            {
                foreach (CrossReference sectionReference in this.Provision.SectionReferences)
                {
                    if (sectionReference.Location.ContainedIn(builtTerm.Location))
                    {
                        sectionReference.Location.Type = LocationType.CROSSDOC_REF;
                    }
                }
                // When HasThisBefore reports an earlier equal reference, the method returns false
                // and the built term is dropped too.
                CrossDocumentReference docReference = new CrossDocumentReference(builtTerm);
                if (!docReference.HasThisBefore())
                {
                    // Section references get the new entry only when they do not already contain
                    // it; NewCrossDocReferences always does.
                    if (!this.Provision.SectionReferences.ContainsElement(docReference))
                    {
                        this.Provision.SectionReferences.AddHead(docReference);
                    }
                    this.Provision.NewCrossDocReferences.AddHead(docReference);
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns regulation and laws jargon that sits inside a capitalized term or candidate,
        /// outside the subtitle, and not already within a section reference, into law references of
        /// at least two words, inserted at the front of both reference lists; a matching defined
        /// term is removed.
        /// </summary>
        private void CreateLawRefFromRegulation()
        {
            // Header subtitle provisions are skipped entirely.
            if (this.Provision.IsHeaderSubTitle)
            {
                return;
            }

            MainElement subTitle = this.Provision.SubTitle;
            foreach (Jargon jargon in this.JargonList)
            {
                if (subTitle == null || !jargon.Location.ContainedIn(subTitle.Location))
                {
                    if (jargon.HasType(JargonTypes.RegulationJargon) || jargon.HasType(JargonTypes.LawsJargon))
                    {
                        if (!this.Provision.SectionReferences.ContainsElementWithin(jargon))
                        {
                            if (this.CapitalizedTerms.ContainsElementWithin(jargon) || this.m_candidateList.ContainsElementWithin(jargon))
                            {
                                int definedTermIndex;
                                BuiltTerm lawTerm = new BuiltTerm(jargon);
                                lawTerm.Type = BuiltTermType.LawReference;
                                lawTerm = lawTerm.MergeLawAndCaseRefsRight();
                                lawTerm = lawTerm.MergeLawsLeft();
                                bool bAddToSectionReferences = false;
                                lawTerm = lawTerm.FixLawReferencess(ref bAddToSectionReferences);
                                // Single-word results are discarded, so a bare law jargon word
                                // never becomes a reference here.
                                if (lawTerm.GetWordCount() < 2)
                                {
                                    lawTerm = null;
                                }
                                else
                                {
                                    CrossLawReference lawReference = new CrossLawReference(lawTerm);
                                    this.Provision.SectionReferences.Insert(0, lawReference);
                                    this.Provision.NewLawReferences.Insert(0, lawReference);
                                    if (this.DefinedTerms.FindLocationWithin(lawReference.Location, out definedTermIndex) != null)
                                    {
                                        this.DefinedTerms.RemoveAt(definedTermIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks at each jargon starting with an uppercase letter that is inside a capitalized term
        /// or candidate and not inside an existing built term; stand-alone types become built terms
        /// directly, and other single-word XDoc jargon can become a cross-document reference.
        /// </summary>
        private void CreateStandAloneBTs()
        {
            foreach (Jargon jargon in this.JargonList)
            {
                string jargonText = jargon.GetElementText();
                if (!string.IsNullOrEmpty(jargonText) && Char.IsUpper(jargonText[0]) && !this.BuiltTerms.ContainsElementWithin(jargon))
                {
                    if (this.CapitalizedTerms.ContainsElementWithin(jargon) || this.m_candidateList.ContainsElementWithin(jargon))
                    {
                        BuiltTerm standAloneTerm = new BuiltTerm(jargon);
                        standAloneTerm.Location.Type = LocationType.BUILT_TERM;
                        // The XDoc path is taken only when CheckStandAloneJargon found no
                        // stand-alone type, so a jargon is never turned into both.
                        if (!this.CheckStandAloneJargon(standAloneTerm, jargon) &&
                            jargon.HasType(JargonTypes.XDocSingleWordJargon) &&
                            this.CheckXDocSingleWordJargon(standAloneTerm, jargon))
                        {
                            foreach (CrossReference sectionReference in this.Provision.SectionReferences)
                            {
                                if (sectionReference.Location.ContainedIn(standAloneTerm.Location))
                                {
                                    sectionReference.Location.Type = LocationType.CROSSDOC_REF;
                                }
                            }
                            CrossDocumentReference docReference = new CrossDocumentReference(standAloneTerm);
                            if (!docReference.HasThisBefore())
                            {
                                this.Provision.SectionReferences.AddHead(docReference);
                                this.Provision.NewCrossDocReferences.AddHead(docReference);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refuses a single-word XDoc reference that duplicates a new or old cross-document
        /// reference, sits in a header subtitle, subtitle or instrument title, is a BIUD
        /// parenthetical section reference, directly follows non-doc-ref jargon, or lies inside a
        /// capitalized term that reaches past it.
        /// </summary>
        private bool CheckXDocSingleWordJargon(BuiltTerm builtTerm, Jargon jargon)
        {
            MainElement subTitle = this.Provision.SubTitle;
            bool result = true;
            if (this.Provision.NewCrossDocReferences.ContainsElementWithin(builtTerm))
            {
                result = false;
            }
            else if (this.Provision.OldCrossDocReferences.ContainsElementWithin(builtTerm))
            {
                result = false;
            }
            else if (builtTerm.Provision.IsHeaderSubTitle)
            {
                result = false;
            }
            else if (subTitle != null && builtTerm.Location.ContainedIn(subTitle.Location))
            {
                result = false;
            }

            if (result)
            {
                StorageSourceElement instrument = builtTerm.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                if (instrument != null)
                {
                    MainElement title = instrument.Title;
                    if (title != null && builtTerm.Location.ContainedIn(title.Location))
                    {
                        result = false;
                    }
                }
            }

            if (result && this.Provision.IsBIUDParentheticalTextSectionReference(jargon))
            {
                result = false;
            }

            if (result)
            {
                Jargon precedingJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.NonDocRefPrecedingJargon, jargon.Location.Start);
                // A content-bearing distance below 1 in either direction means no content word
                // separates the two.
                if (precedingJargon != null && Math.Abs(precedingJargon.ContentBearingWordDistanceBetween(jargon)) < 1)
                {
                    result = false;
                }
            }

            if (result)
            {
                int capTermIndex;
                MainElement capTerm = jargon.Provision.CapitalizedTerms.FindLocationWithin(jargon.Location, out capTermIndex);
                if (capTerm != null)
                {
                    // The jargon is only part of a longer capitalized term, so it is refused.
                    if (capTerm.Location.Start < jargon.Location.Start || capTerm.Location.End > jargon.Location.End)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates authoring attributes. A human name that is an authoring lawyer becomes a lawyer,
        /// otherwise a law firm only for esquire-ending terms. A law firm becomes a lawyer only
        /// with esquire jargon found within two words after its end, otherwise it may become a law
        /// firm. Always returns true.
        /// </summary>
        private bool MakeAuthoringLawyersFirms(BuiltTerm builtTerm, bool bEsqEndingBT)
        {
            if (builtTerm.Type == BuiltTermType.HumanName)
            {
                if (builtTerm.IsAuthoringLawyer())
                {
                    this.CreateNewAttribute(builtTerm, AttributeType.AuthoringLawyer, null, bEsqEndingBT);
                }
                else if (builtTerm.IsAuthoringLawFirm() & bEsqEndingBT)
                {
                    // The non-short-circuit & above evaluates IsAuthoringLawFirm even when
                    // bEsqEndingBT is false.
                    this.CreateNewAttribute(builtTerm, AttributeType.AuthoringLawFirm);
                }
                builtTerm.WriteToLog("BT after human name (lawyer, authoring law) checks: ");
            }
            else if (builtTerm.Type == BuiltTermType.LawFirm)
            {
                if (builtTerm.IsAuthoringLawyer() && this.JargonList.FindJargonTypeFrom(JargonTypes.EsquireJargon, builtTerm.Location.End, 2) != null)
                {
                    this.CreateNewAttribute(builtTerm, AttributeType.AuthoringLawyer, null, bEsqEndingBT);
                }
                else if (builtTerm.IsAuthoringLawFirm())
                {
                    this.CreateNewAttribute(builtTerm, AttributeType.AuthoringLawFirm);
                }
                builtTerm.WriteToLog("BT after law firm check: ");
            }
            return true;
        }

        /// <summary>
        /// Finds the first type in standAloneTypes that the jargon has and finalizes it as a
        /// stand-alone built term, setting category A for the subset in catATypes; returns false
        /// when no listed type matches.
        /// </summary>
        private bool CheckStandAloneJargon(BuiltTerm builtTerm, Jargon jargon)
        {
            bool result = false;
            JargonTypes[] standAloneTypes = new JargonTypes[]
            {
                JargonTypes.CountryJargon,
                JargonTypes.MonthJargon,
                JargonTypes.DayJargon,
                JargonTypes.CityJargon,
                JargonTypes.DayNameJargon,
                JargonTypes.MonthNameJargon,
                JargonTypes.LegalFilingJargon,
                JargonTypes.LitigationDocumentJargon,
                JargonTypes.ProspectusJargon,
                JargonTypes.FinancialDocumentJargon,
                JargonTypes.OfficeMemoJargon,
                JargonTypes.CurrencyJargon,
                JargonTypes.StateJargon,
                JargonTypes.AccountingBodyJargon,
                JargonTypes.LegalBodyJargon,
                JargonTypes.HolidayJargon,
                JargonTypes.ContinentJargon,
                JargonTypes.SecFilingJargon
            };
            JargonTypes[] catATypes = new JargonTypes[]
            {
                JargonTypes.CurrencyJargon,
                JargonTypes.StateJargon,
                JargonTypes.AccountingBodyJargon,
                JargonTypes.LegalBodyJargon,
                JargonTypes.HolidayJargon,
                JargonTypes.ContinentJargon
            };

            // List order decides which type is used for jargon that has several.
            foreach (JargonTypes standAloneType in standAloneTypes)
            {
                if (jargon.HasType(standAloneType))
                {
                    this.FinalizeStandAloneBT(builtTerm, jargon, standAloneType, Array.IndexOf(catATypes, standAloneType) != -1);
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the type: city jargon that is also city-state becomes State; otherwise the main
        /// map, then the stand-alone map. Adds the term to BuiltTerms without the checks
        /// FinalizeBuiltTerm applies.
        /// </summary>
        private void FinalizeStandAloneBT(BuiltTerm builtTerm, Jargon jargon, JargonTypes jargonType, bool bSetCatA)
        {
            if (jargonType == JargonTypes.CityJargon && jargon.HasType(JargonTypes.CityStateJargon))
            {
                jargonType = JargonTypes.CityStateJargon;
                builtTerm.Type = BuiltTermType.State;
            }
            else if (JargonBuiltTermType.ContainsKey(jargonType))
            {
                builtTerm.Type = JargonBuiltTermType[jargonType];
            }
            else if (StandAloneJargonBuiltTermType.ContainsKey(jargonType))
            {
                builtTerm.Type = StandAloneJargonBuiltTermType[jargonType];
            }

            if (bSetCatA)
            {
                builtTerm.Category = BuiltTermCategory.A;
            }
            builtTerm.WriteToLog("adding standalone BT to BT list: ", true);
            this.BuiltTerms.Add(builtTerm);
        }

        /// <summary>
        /// Last pass of CreateBuiltTerms: makes cross-document references for remaining candidates
        /// with attachment jargon followed by a lower or initial caps identifier, then classifies
        /// defined terms' pending section references as law or cross-document references, and
        /// re-sorts the reference lists.
        /// </summary>
        private void FinalizeAttachmentRefs()
        {
            foreach (MainElement candidate in this.m_candidateList)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "Considering '{0}' for built term creation.", candidate.GetElementText());
                }
                int dummy;
                Location candidateLoc = candidate.Location;
                // Candidates already used as a cross-doc reference, built term, case reference or
                // citation are skipped.
                if (!this.Provision.NewCrossDocReferences.ContainsElementWithin(candidate) &&
                    !this.BuiltTerms.ContainsElementWithin(candidate) &&
                    !this.Provision.CaseReferences.ContainsElementWithin(candidate) &&
                    !this.Provision.Citations.ContainsElementWithin(candidate))
                {
                    Jargon attachmentJargon = this.JargonList.FindJargonTypeWithinLocation(candidateLoc, JargonTypes.AttachmentJargon, out dummy);
                    if (attachmentJargon != null)
                    {
                        Jargon identifierJargon = this.JargonList.FindJargonTypeWithinLocation(candidateLoc, JargonTypes.AttachmentIdentifierJargon, out dummy);
                        if (identifierJargon != null)
                        {
                            if (identifierJargon.GetCaps() == ElementCapsType.LowerCaps || identifierJargon.GetCaps() == ElementCapsType.InitialCaps)
                            {
                                // Attachment jargon must end at or before the identifier's start,
                                // so the identifier follows the attachment word.
                                if (attachmentJargon.Location.End <= identifierJargon.Location.Start)
                                {
                                    CrossDocumentReference docReference = new CrossDocumentReference(candidate);
                                    if (!docReference.HasThisBefore())
                                    {
                                        this.Provision.SectionReferences.AddHead(docReference);
                                        this.Provision.NewCrossDocReferences.AddHead(docReference);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (DefinedTerm definedTerm in this.DefinedTerms)
            {
                SectionReference sectionReference = definedTerm.SectionReference;
                if (sectionReference != null)
                {
                    if (definedTerm.IsExternalReference || definedTerm.IsLawReference)
                    {
                        // Only references still typed UNKNOWN_ELEMENT are classified, so ones
                        // settled earlier keep their type.
                        if (sectionReference.Location.Type == LocationType.UNKNOWN_ELEMENT)
                        {
                            if (sectionReference.IsLawReference)
                            {
                                sectionReference.Location.Type = LocationType.LAW_REF;
                                if (!this.Provision.NewLawReferences.ContainsElement(sectionReference))
                                {
                                    this.Provision.NewLawReferences.AddHead(sectionReference);
                                }
                            }
                            else
                            {
                                sectionReference.Location.Type = LocationType.CROSSDOC_REF;
                                if (!this.Provision.NewCrossDocReferences.ContainsElement(sectionReference))
                                {
                                    this.Provision.NewCrossDocReferences.AddHead(sectionReference);
                                }
                            }
                        }
                    }
                }
            }
            // Entries were added at the head, so both lists are sorted by location before leaving.
            this.Provision.SectionReferences.SortByLocation();
            this.Provision.NewCrossDocReferences.SortByLocation();
        }

        /// <summary>
        /// Splits at most one candidate per call: walks sorted candidates, stops at the first that
        /// neither starts the provision nor follows profession jargon that starts it, and splits
        /// after professional-partnership jargon, at a law-firm line break, or before the first
        /// cardinal number after law-firm jargon.
        /// </summary>
        public void BreakUpAtLawFirm()
        {
            Point documentStart = this.Provision.Location.Start;
            // Sorting makes the first-candidate rule below apply in text order.
            this.m_candidateList.SortByLocation();
            for (int listIterator = 0; listIterator < this.m_candidateList.Count; listIterator++)
            {
                BuiltTerm candidateBuiltTerm = this.m_candidateList[listIterator];
                // only break if starts off doc
                if (candidateBuiltTerm.Location.Start != documentStart)
                {
                    // A candidate not at the provision start is still accepted when profession
                    // jargon starting the provision comes immediately before it, with no content
                    // word between.
                    Jargon funcJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.ProfessionJargon, candidateBuiltTerm.Location.Start);
                    if (funcJargon == null)
                    {
                        // Any failure ends the whole scan, not just this candidate.
                        break;
                    }
                    if ((funcJargon.Location.Start != documentStart) ||
                        (funcJargon.ContentBearingWordDistanceBetween(candidateBuiltTerm) != 0))
                    {
                        break;
                    }
                }

                int dummy;
                Jargon lawFirmJargon = this.JargonList.FindJargonTypeWithinLocation ( candidateBuiltTerm.Location, JargonTypes.ProfessionalPartnershipJargon, out dummy );
                // Professional-partnership jargon that ends before the candidate does, and is not
                // also esquire jargon, splits right after it; e.g. a candidate at word 2 and
                // jargon ending at word 6 give index 4.
                if (lawFirmJargon != null && lawFirmJargon.Location.End < candidateBuiltTerm.Location.End && lawFirmJargon.HasType(JargonTypes.EsquireJargon) == false)
                {
                    int breakIndex = lawFirmJargon.Location.End.OffsetWord - candidateBuiltTerm.Location.Start.OffsetWord;
                    candidateBuiltTerm.SplitCodeArray ( breakIndex, 0, this.m_candidateList );
                    this.m_candidateList.RemoveAt ( listIterator );
                    this.CapitalizedTerms.RemoveLocation ( candidateBuiltTerm.Location );
                    this.DefinedTerms.RemoveLocation ( candidateBuiltTerm.Location );
                    // Capitalized terms are re-sorted after the removal so later location searches
                    // see them in order.
                    this.CapitalizedTerms.SortByLocation ();
                    return;
                }

                Jargon entityNameJargon = this.JargonList.FindJargonTypeWithinLocation(candidateBuiltTerm.Location, JargonTypes.LawFirmJargon, out dummy);
                // Without law-firm jargon ending inside the candidate, the method returns without
                // any split.
                if (entityNameJargon == null || entityNameJargon.Location.End >= candidateBuiltTerm.Location.End)
                {
                    return;
                }

                // GetLawFirmLineBreak returns an absolute word offset or -1; the offset is made
                // relative before splitting.
                int extra = candidateBuiltTerm.GetLawFirmLineBreak();
                if (extra > -1)
                {
                    int oldBTStrtOffsetWorld = extra - candidateBuiltTerm.Location.Start.OffsetWord;
                    candidateBuiltTerm.SplitCodeArray(oldBTStrtOffsetWorld, 0, this.m_candidateList);
                    this.m_candidateList.RemoveAt(listIterator);
                    this.CapitalizedTerms.RemoveLocation(candidateBuiltTerm.Location);
                    this.DefinedTerms.RemoveLocation(candidateBuiltTerm.Location);
                    return;
                }

                // Otherwise the search ends at the earliest city, country or state jargon after
                // the law firm, or at the candidate's end when none exists.
                Point lawFirmEnd = entityNameJargon.Location.End;
                Point candidateEnd = candidateBuiltTerm.Location.End;
                int startSearch = lawFirmEnd.OffsetWord + 1;
                Location searchLocation = new Location(lawFirmEnd, candidateEnd);
                int earliestStopWordPos = -1;
                Jargon suppressJargon = this.JargonList.FindJargonTypeWithinLocation ( searchLocation, JargonTypes.CityJargon, out dummy);
                if (suppressJargon != null)
                {
                    earliestStopWordPos = suppressJargon.Location.Start.OffsetWord;
                }
                Jargon getsIntroduction = this.JargonList.FindJargonTypeWithinLocation(searchLocation, JargonTypes.CountryJargon, out dummy);
                if (getsIntroduction != null)
                {
                    if (-1 == earliestStopWordPos || getsIntroduction.Location.Start.OffsetWord < earliestStopWordPos)
                    {
                        earliestStopWordPos = getsIntroduction.Location.Start.OffsetWord;
                    }
                }
                Jargon comparisonJargon = this.JargonList.FindJargonTypeWithinLocation ( searchLocation, JargonTypes.StateJargon, out dummy);
                if (comparisonJargon != null)
                {
                    if (-1 == earliestStopWordPos || comparisonJargon.Location.Start.OffsetWord < earliestStopWordPos)
                    {
                        earliestStopWordPos = comparisonJargon.Location.Start.OffsetWord;
                    }
                }
                searchLocation = null;

                int breakAt;
                if (earliestStopWordPos == -1)
                {
                    breakAt = candidateBuiltTerm.Location.End.OffsetWord;
                }
                else
                {
                    breakAt = earliestStopWordPos;
                }

                Sentence snt = this.Provision.Sentences[candidateBuiltTerm.Location.Start.OffsetSentence];
                UIntArray wordCodes = snt.OriginalWordCodes;

                // Nothing to search when the law firm already ends at the stop point, or the stop
                // point falls beyond the sentence's last word.
                if (startSearch > breakAt || 
                    breakAt > snt.GetWordCount() - 1)
                {
                    return;
                }

                int cardinalIndex = 0;
                cardinalIndex = startSearch;
                // Stops on the first cardinal and steps back one word; e.g. law firm ending at 8,
                // stop point 14 and a cardinal at 11 give cardinalIndex 10. Without a cardinal the
                // loop leaves cardinalIndex at breakAt + 1.
                for (; cardinalIndex <= breakAt; cardinalIndex++)
                {
                    uint wordCode = wordCodes[cardinalIndex];
                    bool cardinal = StringUtil.IsCardinal(this.Provision.Encoder.Decode((int)wordCode));

                    if (cardinal)
                    {
                        cardinalIndex--;
                        break;
                    }
                }
                // The split is made only when that index lies strictly inside the candidate; e.g.
                // a candidate from 3 to 16 splits at 10 - 3 = 7. If not, the loop goes on to the
                // next candidate.
                if (cardinalIndex > candidateBuiltTerm.Location.Start.OffsetWord && 
                    cardinalIndex < candidateBuiltTerm.Location.End.OffsetWord)
                {
                    int newBreakAt = cardinalIndex - candidateBuiltTerm.Location.Start.OffsetWord;
                    candidateBuiltTerm.SplitCodeArray(newBreakAt, 0, this.m_candidateList);
                    this.m_candidateList.RemoveAt(listIterator);
                    this.CapitalizedTerms.RemoveLocation(candidateBuiltTerm.Location);
                    this.DefinedTerms.RemoveLocation(candidateBuiltTerm.Location);
                    this.CapitalizedTerms.SortByLocation();
                    return;
                }
            }
        }

        /// <summary>
        /// Convenience overloads pass no optional element and no esquire flag.
        /// </summary>
        private void CreateNewAttribute(BuiltTerm element, AttributeType type)
        {
            CreateNewAttribute(element, type, null, false);
        }

        private void CreateNewAttribute(BuiltTerm element, AttributeType type, MainElement optionalEl)
        {
            CreateNewAttribute(element, type, optionalEl, false);
        }
        
        /// <summary>
        /// Skips elements already in InstrumentAttributes; builds a LawFirm, a Lawyer with the
        /// esquire flag, or a Party with optionalEl, marks it INSTR_ATTRIBUTE and adds it.
        /// </summary>
        private void CreateNewAttribute(BuiltTerm element, AttributeType type, MainElement optionalEl, bool isEndingEsq)
        {
            if (this.InstrumentAttributes.ContainsElement(element) )
            {
                return;
            }
            InstrumentAttribute newAttribute = null;
            switch( type )
            {
                case AttributeType.AuthoringLawFirm:
                    newAttribute = new LawFirm(element);
                    break;
                case AttributeType.AuthoringLawyer:
                    newAttribute = new Lawyer(element, isEndingEsq);
                    break;
                case AttributeType.Party:
                    newAttribute = new Party(element, optionalEl);
                    break;
            }
            newAttribute.Location.Type = LocationType.INSTR_ATTRIBUTE;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BUILT_TERM_FINDER, "New Attribute: '{0}', type: '{1}'", newAttribute.GetElementText(), newAttribute.Type.ToString());
            }
            this.InstrumentAttributes.Add(newAttribute);
        }

        /// <summary>
        /// Second attribute pass over every built term of the provision using IsAuthoringLawyer2
        /// and IsAuthoringLawFirm2; CreateNewAttribute ignores terms that already have an
        /// attribute.
        /// </summary>
        private void IdentifyLawFirmsByNearbyElements()
        {
            foreach (BuiltTerm candidate in this.BuiltTerms)
            {
                if (candidate.Type == BuiltTermType.HumanName)
                {
                    if (candidate.IsAuthoringLawyer2())
                    {
                        this.CreateNewAttribute(candidate, AttributeType.AuthoringLawyer);
                    }
                }
                else if (candidate.Type == BuiltTermType.LawFirm)
                {
                    if (candidate.IsAuthoringLawFirm2())
                    {
                        this.CreateNewAttribute(candidate, AttributeType.AuthoringLawFirm);
                    }
                }
            }
        }

        /// <summary>
        /// Links companies to jurisdictions. First loop: for country jargon, the nearest built term
        /// before it in the sentence; if a Company with company jargon within a word after, the
        /// country-plus-company span is removed and, in Legislation mode in a parties instrument, a
        /// Party made. Second loop: state, jurisdiction or country terms with laws and company
        /// jargon just before give a Party for that company.
        /// </summary>
        private void IdentifyCompanyJurisdiction()
        {
            MainElementList parentheticalTerms = this.Provision.ParentheticalTerms;
            MainElementList defnList = this.Provision.Definitions;
            bool bIsInPartiesInstr = this.Provision.IsInInstrumentOfAnyType(Instrument.PartiesInstrumentType);
            // Built terms are sorted before the searches below look them up by position.
            this.BuiltTerms.SortByLocation();
            for (int i = 0; i < this.JargonList.UpperBound; )
            {
                // MoveToNext advances i, so afterwards JargonList[i] is read as the jargon
                // following jarg.
                Jargon jarg = this.JargonList.MoveToNext(ref i);
                if (jarg.HasAnyOfTypes(JargonType.CountryJargon))
                {
                    //Now try to find company
                    Point jargonStart = jarg.Location.Start;
                    BuiltTerm companyBt = (BuiltTerm)this.BuiltTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM, jargonStart);
                    if (companyBt != null)
                    {
                        Jargon jargonAfterLoc;
                        BuiltTerm termToDelete;
                        MainElement tmpElement;
                        // A gap is allowed only when a parenthetical containing a definition sits
                        // directly between the company and the country jargon.
                        if (companyBt.ContentBearingWordDistanceBetween(jarg) != 0)
                        {
                            //Additional check
                            Element parenElem = parentheticalTerms.FindElementOfTypeFromInSameSent(LocationType.PARENTHESIS, companyBt.Location.End);
                            if (parenElem != null && companyBt.ContentBearingWordDistanceBetween(parenElem) == 0 && 
                                parenElem.ContentBearingWordDistanceBetween(jarg) == 0 && defnList.ContainsWithinElement(parenElem))
                            {
                                //ok
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (companyBt.Type == BuiltTermType.Company)
                        {
                            Point jargonEnd = jarg.Location.End;
                            jargonAfterLoc = this.JargonList[i];
                            if (jargonAfterLoc != null)
                            {
                                if (jargonAfterLoc.HasAnyOfTypes(JargonType.CompanyJargon)
                                    || jargonAfterLoc.HasType(JargonTypes.CompanyJargon))
                                {
                                    // Word distance of at most one to the following company
                                    // jargon.
                                    if (jarg.GetWordDistance(jargonAfterLoc.Location.Start) <= 1)
                                    {
                                        // Span from the country jargon's start to the company
                                        // jargon's end.
                                        Location countryCompBtLoc = new Location(jargonStart, jargonAfterLoc.Location.End);
                                        int dummy;
                                        termToDelete = this.BuiltTerms.FindExactLocation(countryCompBtLoc, out dummy);
                                        if (termToDelete != null)
                                        {
                                            // An existing built term with exactly this span is
                                            // removed and passed to the Party attribute as its
                                            // optional element.
                                            this.BuiltTerms.RemoveAt(dummy);
                                            if (bIsInPartiesInstr && Configuration.Configuration.Instance.Mode == AnalyzerMode.Legislation)
                                            {
                                                this.CreateNewAttribute(companyBt, AttributeType.Party, termToDelete);
                                            }
                                        }
                                        else
                                        {
                                            tmpElement = new MainElement();
                                            tmpElement.Location = countryCompBtLoc;
                                            tmpElement.Provision = this.Provision;
                                            if (bIsInPartiesInstr && Configuration.Configuration.Instance.Mode == AnalyzerMode.Legislation)
                                            {
                                                this.CreateNewAttribute(companyBt, AttributeType.Party, tmpElement);
                                            }
                                            int dummyLoc;
                                            // Otherwise a capitalized term within the span is
                                            // removed, and a temporary element carries the span
                                            // into the attribute.
                                            if (this.CapitalizedTerms.FindWithinLocation(tmpElement.Location, out dummyLoc) != null)
                                            {
                                                this.CapitalizedTerms.RemoveAt(dummyLoc);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            foreach (BuiltTerm candidate in this.BuiltTerms)
            {
                if (candidate.Type == BuiltTermType.State ||
                    candidate.Type == BuiltTermType.Jurisdiction ||
                    candidate.Type == BuiltTermType.Country)
                {
                    // Skips terms already part of an attribute, so a Party made in the first loop
                    // is not replaced.
                    if (this.InstrumentAttributes.ContainsElementWithin(candidate) || this.InstrumentAttributes.ContainsWithinElement(candidate))
                    {
                        //This check is in case we've already created the attribute, of type Party, and we want to make sure
                        //it doesn't get overwritten by company jurisdiction attribute
                        continue;
                    }
                    Jargon corporationJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.LawsJargon, candidate.Location.End);
                    if (corporationJargon != null)
                    {
                        //Make sure the jargon is in same sentence
                        if (corporationJargon.Location.Start.OffsetSentence == candidate.Location.Start.OffsetSentence)
                        {

                            // Laws jargon within two content words of the term, or overlapping it
                            // from the left.
                            if (corporationJargon.ContentBearingWordDistanceBetween(candidate) <= 2
                                || candidate.Location.OverlappedOnLeftSide(corporationJargon.Location))
                            {
                                //Check if it's a company jargon
                                Jargon companyJargonBefore = this.JargonList.FindJargonTypeBefore(JargonTypes.CompanyJargon, corporationJargon.Location.Start);
                                if (companyJargonBefore != null && companyJargonBefore.Location.Start.OffsetSentence == corporationJargon.Location.Start.OffsetSentence)
                                {
                                    //Look for company
                                    BuiltTerm companyBt = (BuiltTerm)this.BuiltTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM, companyJargonBefore.Location.Start);
                                    if (companyBt != null && companyBt.Type == BuiltTermType.Company)
                                    {
                                        if (bIsInPartiesInstr && Configuration.Configuration.Instance.Mode == AnalyzerMode.Legislation)
                                        {
                                            this.CreateNewAttribute(companyBt, AttributeType.Party, candidate);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates Company built terms from a capitalized term directly followed by company jargon
        /// that is neither all nor initial caps, when both lie in the same innermost parenthetical
        /// and no built term overlaps the capitalized term.
        /// </summary>
        private void IdentifyBuiltTermsByCompanyDescription()
        {
            MainElementList parentheticalTerms = this.Provision.ParentheticalTerms;
            this.BuiltTerms.SortByLocation();
            foreach (Jargon companyJargon in this.JargonList)
            {
                if (!companyJargon.HasType(JargonTypes.CompanyJargon))
                {
                    continue;
                }
                // All-caps and initial-caps company jargon is skipped; only other caps types
                // continue.
                switch (companyJargon.GetCaps())
                {
                    case ElementCapsType.AllCaps:
                    case ElementCapsType.InitialCaps:
                        continue;
                }
                Point companyJargStart = companyJargon.Location.Start;
                MainElement ce = this.CapitalizedTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, companyJargStart);
                if (ce != null && ce.ContentBearingWordDistanceBetween(companyJargon) == 0)
                {
                    ElementCapsType ceCaps = ce.GetCaps();
                    if (ceCaps == ElementCapsType.LowerCaps || ceCaps == ElementCapsType.InitialCaps)
                    {
                        int dummyLoc = -1;
                        //Make sure candidateBT and jargon are part of the same Co. description (parentheticals with defn. in between will break
                        //up the Co. description
                        MainElement companyJarParen = parentheticalTerms.FindLastLocationWithin(companyJargon.Location, ref dummyLoc);
                        MainElement companyTextParen = parentheticalTerms.FindLastLocationWithin(ce.Location, ref dummyLoc);
                        // Both outside any parenthetical (null and null) also compare equal.
                        if (companyJarParen == companyTextParen)
                        {
                            if (this.BuiltTerms.ContainsElementWithin(ce) == false && this.BuiltTerms.ContainsWithinElement(ce) == false)
                            {
                                BuiltTerm companyCandidate = new BuiltTerm(ce);
                                companyCandidate.ShaveExtrasAtBeginning();
                                companyCandidate.Location.Type = LocationType.BUILT_TERM;
                                // Typed Company directly, with leading extras shaved and dates
                                // removed; none of FinalizeBuiltTerm's checks apply.
                                companyCandidate.Type = BuiltTermType.Company;
                                companyCandidate.RemoveDateFromBT();
                                this.BuiltTerms.Add(companyCandidate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds Address attributes around country-type jargon or the listed tokens. The end is
        /// the jargon or a following zip code; the start is pushed back through nearby address
        /// jargon, a subject-property chain or the previous provision, then to an entity name and
        /// section numbers. Addresses without any digit are not stored.
        /// </summary>
        private void FindAddresses()
        {
            //Now find all addresses
            this.CapitalizedTerms.SortByLocation();
            string addressText = string.Empty;
            MainElement addressTerm = new MainElement();
            List<string> addressStates = new List<string>();
            // Lowercased jargon text is compared to these tokens, each ending with a period, as an
            // alternative to country-type jargon.
            addressStates.Add("ab.");
            addressStates.Add("ar.");
            addressStates.Add("ca.");
            addressStates.Add("co.");
            addressStates.Add("ct.");
            addressStates.Add("fl.");
            addressStates.Add("ga.");
            addressStates.Add("ia.");
            addressStates.Add("id.");
            addressStates.Add("ks.");
            addressStates.Add("ky.");
            addressStates.Add("la.");
            addressStates.Add("md.");
            addressStates.Add("mi.");
            addressStates.Add("mn.");
            addressStates.Add("mo.");
            addressStates.Add("ms.");
            addressStates.Add("mt.");
            addressStates.Add("nb.");
            addressStates.Add("nd.");
            addressStates.Add("ne.");
            addressStates.Add("nv.");
            addressStates.Add("pa.");
            addressStates.Add("pq.");
            addressStates.Add("sc.");
            addressStates.Add("tn.");
            addressStates.Add("va.");
            addressStates.Add("vt.");
            foreach (Jargon providenceJargon in this.JargonList)
            {
                if (providenceJargon.HasAnyOfTypes(JargonType.CountryJargon) ||
                    addressStates.Contains(providenceJargon.GetElementText().ToLower()))
                {
                    string jargText = providenceJargon.GetElementText();
                    // Exact text on is excluded, compared case-sensitively.
                    if (jargText != "on")
                    {
                        Point addressEnd = providenceJargon.Location.End;
                        bool hasSubjectPropertyKeyWords = false;
                        //Model the zip code right after country jargon
                        SectionNumberText zipCode = (SectionNumberText)this.Provision.SectionNumbers.FindElementOfTypeAfterInSameSentence(LocationType.NUMBER,
                            providenceJargon.Location.End);
                        // A zip code counts directly when it is the next number in the sentence,
                        // IsZipCode accepts it, and no content word lies between.
                        if (zipCode != null && zipCode.IsZipCode() && Math.Abs(providenceJargon.ContentBearingWordDistanceBetween(zipCode)) <= 0)
                        {
                            //Ok
                        }
                        else
                        {
                            // Adjacent following state jargon other than on means this jargon is
                            // not the end of the address; it is skipped so the later jargon can be
                            // used.
                            Jargon semiColonCandidate = this.JargonList.FindJargonTypeFrom(JargonTypes.StateJargon, providenceJargon.Location.End);
                            if (semiColonCandidate != null && Math.Abs(providenceJargon.ContentBearingWordDistanceBetween(semiColonCandidate)) == 0 && semiColonCandidate.GetElementText() != "on")
                            {
                                continue;
                            }

                            //Check to see if this is a UK zip code
                            if (!this.IsUKZipCode(providenceJargon, zipCode))
                            {
                                // Without the UK pattern the number is not treated as a zip code.
                                zipCode = null;
                            }
                        }
                        if (zipCode != null)
                        {
                            // With two or three words between and a semicolon right after the
                            // jargon, the address ends at the jargon rather than at the number.
                            long wordsBetween = Math.Abs(providenceJargon.GetWordDistance(zipCode));
                            bool bTwoWords = false;
                            if (wordsBetween >= 2 && wordsBetween <= 3)
                            {
                                //Need to find semi-colon in this case.
                                int nSentNum = zipCode.Location.Start.OffsetSentence;
                                if ((long)this.Provision.Sentences[nSentNum].OriginalWordCodes[providenceJargon.Location.End.OffsetWord + 1] ==
                                    JargonConstants.SemicolonCode)
                                {
                                    bTwoWords = true;
                                }
                            }
                            if (bTwoWords)
                            {
                                addressEnd = providenceJargon.Location.End;
                            }
                            else
                            {
                                addressEnd = zipCode.Location.End;
                            }
                        }
                        Location addressLoc = new Location(providenceJargon.Location.Start, addressEnd);
                        addressTerm.Location = addressLoc;
                        addressTerm.Provision = this.Provision;
                        addressTerm.Location.Type = LocationType.UNKNOWN_ELEMENT;
                        addressText = addressTerm.GetElementText();

                        //Look for address jargon before this jargon as possibly beginning of address text
                        Jargon jargonCandidate = this.JargonList.FindJargonTypeBefore(JargonTypes.AddressJargon, providenceJargon.Location.Start, 11);
                        Jargon prevJargon = null;
                        Jargon prevPrevJargon = null;
                        if (jargonCandidate != null)
                        {
                            // Up to three address jargon hops back: 11 words from the country
                            // jargon, then 5 words from each earlier hit; the furthest distinct
                            // hit becomes the start candidate.
                            prevJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.AddressJargon, jargonCandidate.Location.Start, 5);
                        }
                        if (prevJargon != null && prevJargon != jargonCandidate)
                        {
                            prevPrevJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.AddressJargon, prevJargon.Location.Start, 5);
                            if (prevPrevJargon != null && prevPrevJargon != prevJargon)
                            {
                                jargonCandidate = prevPrevJargon;
                            }
                            else
                            {
                                jargonCandidate = prevJargon;
                            }
                        }
                        if (jargonCandidate != null)
                        {
                            addressTerm.Location.Start.CopyFrom(jargonCandidate.Location.Start);
                            addressText = addressTerm.GetElementText();
                        }
                        else
                        {
                            // Without address jargon, a county and city jurisdiction chain may
                            // form a subject property address; when it does, this jargon is done.
                            if (FindSubjectPropertyAddress(new MainElement(addressTerm)))
                            {
                                continue;
                            }
                            // Only in a provision's first sentence: a short capitalized term
                            // directly before the jargon, starting at word -1, lets the address
                            // continue into the previous provision.
                            if (providenceJargon.Location.Start.OffsetSentence == 0)
                            {
                                MainElement prevCap = this.CapitalizedTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, providenceJargon.Location.Start);
                                // Refused when no such term exists, it is separated by content
                                // words, has more than seven content-bearing words, or does not
                                // start at word offset -1.
                                if (prevCap == null || Math.Abs(prevCap.ContentBearingWordDistanceBetween(providenceJargon)) > 0 ||
                                    prevCap.GetContentBearingWordCount() > 7 || prevCap.Location.Start.OffsetWord != -1)
                                {
                                    continue;
                                }
                                else
                                {
                                    addressTerm.Location.Start.CopyFrom(prevCap.Location.Start);
                                    addressText = addressTerm.GetElementText();
                                    if (this.Provision.CurrentProvisionList != null)
                                    {
                                        int myIndex = this.Provision.CurrentProvisionList.IndexOf(this.Provision);
                                        if (myIndex > 0)
                                        {
                                            Provision prevProv = this.Provision.CurrentProvisionList[myIndex - 1];
                                            // The previous provision's last jargon must be address
                                            // jargon ending in its last sentence within one word
                                            // of its end.
                                            if (!prevProv.JargonList.IsEmpty && prevProv.JargonList.Tail.HasType(JargonTypes.AddressJargon)
                                                && prevProv.JargonList.Tail.Location.End.OffsetSentence == prevProv.Location.End.OffsetSentence
                                                && prevProv.Location.End.OffsetWord - prevProv.JargonList.Tail.Location.End.OffsetWord <= 1)
                                            {
                                                jargonCandidate = prevProv.JargonList.Tail;
                                                addressTerm = new MainElement(jargonCandidate);
                                            }
                                            else if (!prevProv.BuiltTerms.IsEmpty && prevProv.BuiltTerms.Tail.Type == BuiltTermType.Address
                                                && prevProv.BuiltTerms.Tail.Location.End.OffsetSentence == prevProv.Location.End.OffsetSentence
                                                && prevProv.Location.End.OffsetWord - prevProv.BuiltTerms.Tail.Location.End.OffsetWord <= 1)
                                            {
                                                // Alternatively its last built term is an Address
                                                // ending at the provision's end; a jargon copy is
                                                // given that term's location to serve as the start
                                                // candidate.
                                                addressTerm = new MainElement(prevProv.BuiltTerms.Tail);
                                                jargonCandidate = new Jargon(providenceJargon);
                                                jargonCandidate.Location.CopyFrom(addressTerm.Location);
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                            // Marks a cross-provision address: its text is later
                                            // put before this one's, and it is stored in the other
                                            // provision's attributes.
                                            hasSubjectPropertyKeyWords = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (jargonCandidate != null)
                        {
                            // Entity name: the capitalized term directly before the start
                            // candidate, else one matched within it, searched in the start
                            // candidate's own provision.
                            MainElement entityNameCandidate = jargonCandidate.Provision.CapitalizedTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, jargonCandidate.Location.Start);
                            if (entityNameCandidate == null || Math.Abs(entityNameCandidate.ContentBearingWordDistanceBetween(jargonCandidate)) > 0)
                            {
                                int dummy;
                                entityNameCandidate = jargonCandidate.Provision.CapitalizedTerms.FindLocationWithin(jargonCandidate.Location, out dummy);
                            }
                            if (entityNameCandidate != null)
                            {
                                // Beginning-function jargon up to 20 words earlier extends the
                                // entity name back.
                                Jargon beginFuncJargon = this.Provision.JargonList.FindJargonTypeBefore(
                                    JargonTypes.BeginningFunctionJargon, entityNameCandidate.Location.Start, 20);
                                if (beginFuncJargon != null)
                                {
                                    entityNameCandidate.Location.Start.CopyFrom(beginFuncJargon.Location.Start);
                                }

                                //Need to make sure there's no sec number inbetween
                                bool bSecNumSpecialCases = false;
                                int dummy;
                                //Check to see if there's footNote indicator
                                SectionNumberText secNumSpecialCase3 = entityNameCandidate.Provision.SectionNumbers.FindWithinLocation(entityNameCandidate.Location, out dummy);
                                // A section number or footnote indicator at the entity's start
                                // ends the attempt when month jargon lies within three words
                                // before; otherwise the previous-section-number test is skipped.
                                if ((secNumSpecialCase3 != null && (entityNameCandidate.Location.Start == secNumSpecialCase3.Location.Start))
                                    || this.JargonList.ContainsJargonTypeAt(JargonTypes.FootNoteIndicatorJargon, entityNameCandidate.Location.Start))
                                {
                                    Jargon suppressedSuppAddrJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.MonthJargon, entityNameCandidate.Location.Start, 3);
                                    if (suppressedSuppAddrJargon != null)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        //Don't do prev. sec num check
                                        bSecNumSpecialCases = true;
                                    }
                                }
                                else
                                {
                                    //Special cases for missing sec num and for missing punc. between sec pieces
                                    foreach (SectionNumberText secNum in entityNameCandidate.Provision.SectionNumbers)
                                    {
                                        // Four number shapes just before or overlapping the entity
                                        // name's start are taken as part of the address, moving
                                        // its start to the number.
                                        if (secNum.Location.End.OffsetSentence == entityNameCandidate.Location.Start.OffsetSentence
                                            && secNum.Location.End.OffsetWord - 1 == entityNameCandidate.Location.Start.OffsetWord
                                            && secNum.Location.Start.OffsetWord == entityNameCandidate.Location.Start.OffsetWord - 1
                                            && secNum.PartCount == 2
                                            && secNum.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                                            && secNum.FirstPart.Punctuation == SectionNumberPunctuation.None
                                            && secNum.LastPart.Style == SectionNumberStyle.TextOrdinal
                                            && secNum.LastPart.Punctuation == SectionNumberPunctuation.None)
                                        {
                                            bSecNumSpecialCases = true;
                                            entityNameCandidate.Location.Start.CopyFrom(secNum.Location.Start);
                                        }
                                        else if (secNum.GetWordDistance(entityNameCandidate) == 1 && secNum.Location.End.OffsetSentence == entityNameCandidate.Location.Start.OffsetSentence
                                            && secNum.Location.End.OffsetWord == entityNameCandidate.Location.Start.OffsetWord
                                            && secNum.PartCount == 3
                                            && secNum.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                                            && secNum.FirstPart.Punctuation == SectionNumberPunctuation.None
                                            && secNum.LastPart.Style == SectionNumberStyle.ArabicOrdinal
                                            && secNum.LastPart.Punctuation == SectionNumberPunctuation.None
                                            && secNum.FirstPart.Next.Style == SectionNumberStyle.Alpha)
                                        {
                                            bSecNumSpecialCases = true;
                                            entityNameCandidate.Location.Start.CopyFrom(secNum.Location.Start);
                                        }
                                        else if (entityNameCandidate.Location.OverlappedOnLeftSide(secNum.Location) && secNum.PartCount == 2
                                            && secNum.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                                            && secNum.FirstPart.Punctuation == SectionNumberPunctuation.None
                                            && secNum.LastPart.Style == SectionNumberStyle.Alpha)
                                        {
                                            bSecNumSpecialCases = true;
                                            entityNameCandidate.Location.Start.CopyFrom(secNum.Location.Start);
                                        }
                                        else if (secNum.GetWordDistance(entityNameCandidate) == 1 && secNum.Location.End.OffsetSentence == entityNameCandidate.Location.Start.OffsetSentence
                                            && secNum.Location.End.OffsetWord == entityNameCandidate.Location.Start.OffsetWord
                                            && secNum.PartCount == 1
                                            && secNum.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                                            && secNum.FirstPart.Punctuation == SectionNumberPunctuation.None
                                            && secNum.LastPart.Style == SectionNumberStyle.ArabicCardinal
                                            && secNum.LastPart.Punctuation == SectionNumberPunctuation.None)
                                        {
                                            bSecNumSpecialCases = true;
                                            entityNameCandidate.Location.Start.CopyFrom(secNum.Location.Start);
                                        }
                                    }
                                }
                                if (!bSecNumSpecialCases)
                                {
                                    // Without special cases, the nearest preceding number in the
                                    // sentence sets the start: none means the entity start; an
                                    // adjacent single arabic ordinal moves the entity name to the
                                    // capitalized term before that number.
                                    SectionNumberText previousSecNum = (SectionNumberText)jargonCandidate.Provision.SectionNumbers.
                                        FindElementOfTypeBeforeInSameSentence(LocationType.NUMBER, entityNameCandidate.Location.Start);
                                    if (previousSecNum == null)
                                    {
                                        addressTerm.Location.Start.CopyFrom(entityNameCandidate.Location.Start);
                                    }
                                    else if (previousSecNum.PartCount == 1
                                        && previousSecNum.FirstPart.Style == SectionNumberStyle.ArabicOrdinal
                                        && previousSecNum.FirstPart.Punctuation == SectionNumberPunctuation.None
                                        && Math.Abs(previousSecNum.ContentBearingWordDistanceBetween(entityNameCandidate)) == 0)
                                    {
                                        entityNameCandidate = previousSecNum.Provision.CapitalizedTerms.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, previousSecNum.Location.Start);
                                    }
                                    bool bPreviousSecNumIsCardinal = false;
                                    if (previousSecNum != null && entityNameCandidate != null)
                                    {
                                        if (previousSecNum.FirstPart.Style != SectionNumberStyle.ArabicCardinal
                                            || Math.Abs(previousSecNum.ContentBearingWordDistanceBetween(entityNameCandidate)) > 0)
                                        {
                                            // A number six or more content words away ends this
                                            // jargon's attempt; subject-property jargon before the
                                            // entity name instead starts the address at the
                                            // entity.
                                            if (Math.Abs(previousSecNum.ContentBearingWordDistanceBetween(entityNameCandidate)) >= 6)
                                            {
                                                continue;
                                            }
                                            else if (previousSecNum.Provision.JargonList.FindJargonTypeBefore(JargonTypes.SubjectPropertyJargon, entityNameCandidate.Location.Start) != null)
                                            {
                                                addressTerm.Location.Start.CopyFrom(entityNameCandidate.Location.Start);
                                                bPreviousSecNumIsCardinal = true;
                                            }
                                        }
                                    }
                                    if (previousSecNum != null && !bPreviousSecNumIsCardinal)
                                    {
                                        // Otherwise the address starts at the preceding number.
                                        addressTerm.Location.Start.CopyFrom(previousSecNum.Location.Start);
                                    }
                                }
                                else
                                {
                                    addressTerm.Location.Start.CopyFrom(entityNameCandidate.Location.Start);
                                }

                                if (!hasSubjectPropertyKeyWords)
                                {
                                    addressText = addressTerm.GetElementText();
                                }
                                else
                                {
                                    // Cross-provision addresses put the previous provision's text,
                                    // then a space, before the text computed earlier.
                                    addressText = addressTerm.GetElementText() + " " + addressText;
                                }

                                // The related company is a party-type built term; the branches
                                // below keep or replace it depending on adjacency and on whether
                                // the address begins at word -1 of the first sentence.
                                BuiltTerm nextBuiltTerm = (BuiltTerm)addressTerm.Provision.BuiltTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM, addressTerm.Location.Start);
                                if (nextBuiltTerm != null &&
                                    (!nextBuiltTerm.HasAnyOfTypes(BuiltTerm.PartyBTType) || Math.Abs(nextBuiltTerm.ContentBearingWordDistanceBetween(addressTerm)) > 0))
                                {
                                    nextBuiltTerm = null;
                                }
                                else if ( addressTerm.Location.Start.OffsetSentence == 0 && addressTerm.Location.Start.OffsetWord == -1
                                    && addressTerm.Provision.CurrentProvisionList != null )
                                {
                                    //Potential company at prev. provision
                                    int myIndex = addressTerm.Provision.CurrentProvisionList.IndexOf( addressTerm.Provision );
                                    if( myIndex > 0 )
                                    {
                                        Provision prevProv = addressTerm.Provision.CurrentProvisionList[myIndex - 1];
                                        if( !prevProv.BuiltTerms.IsEmpty && prevProv.BuiltTerms.Tail.HasAnyOfTypes( BuiltTerm.PartyBTType )
                                            && prevProv.BuiltTerms.Tail.Location.End.OffsetSentence == prevProv.Location.End.OffsetSentence
                                            && prevProv.Location.End.OffsetWord - prevProv.BuiltTerms.Tail.Location.End.OffsetWord <= 1 )
                                        {
                                            nextBuiltTerm = new BuiltTerm( prevProv.BuiltTerms.Tail );
                                        }
                                    }
                                }
                                else
                                {
                                    nextBuiltTerm = null;
                                }

                                Address newAddress = new Address(addressTerm, nextBuiltTerm, addressText);
                                Jargon keyWordJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.SubjectPropertyJargon, newAddress.Location.Start);
                                // Without a company, alias and country text are filled: the alias
                                // from the next definition after the address or the capitalized
                                // term before it; CountryText is state, comma, country, with a
                                // missing part left empty, so a country alone gives text starting
                                // with a comma.
                                if (nextBuiltTerm == null)
                                {
                                    newAddress = new Address(addressTerm, nextBuiltTerm, addressText);
                                    //Place name and country
                                    Jargon placeNameJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.StateJargon, addressTerm.Location.Start);
                                    Jargon countryNameJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.CountryJargon, addressTerm.Location.Start);
                                    newAddress.CompanyAliasName = (MainElement)addressTerm.Provision.Definitions.FindElementFrom(addressTerm.Location.End);
                                    if (newAddress.CompanyAliasName == null)
                                    {
                                        newAddress.CompanyAliasName = (MainElement)addressTerm.Provision.CapitalizedTerms.FindElementOfTypeBeforeInSameSentence(LocationType.CAPS,
                                            addressTerm.Location.Start);
                                    }
                                    newAddress.CountryText = (placeNameJargon != null ? placeNameJargon.GetElementText() : string.Empty) +
                                        (countryNameJargon != null ? ", " + countryNameJargon.GetElementText() : string.Empty);
                                }
                                // Adjacent subject-property jargon before the address marks it as
                                // a subject property address.
                                if (keyWordJargon != null && Math.Abs(keyWordJargon.ContentBearingWordDistanceBetween(newAddress)) == 0)
                                {
                                    newAddress.AssociatedKeyWords = new MainElement(keyWordJargon);
                                    newAddress.IsSubjectPropertyAddress = true;
                                }
                                //Check to see if any number is there
                                bool isValidAddress = newAddress.ToString().Any(c => Char.IsDigit(c));
                                if (!hasSubjectPropertyKeyWords)
                                {
                                    int dummyLoc = -1;
                                    // In the same-provision case, a previous Address attribute
                                    // within this location is removed, even when the new one has
                                    // no digit and is not added.
                                    MainElement prevAddress = this.Provision.InstrumentAttributes.FindWithinLocation(newAddress.Location, out dummyLoc);
                                    if (prevAddress != null && prevAddress is Address)
                                    {
                                        this.Provision.InstrumentAttributes.Remove(prevAddress);
                                    }
                                    if (isValidAddress)
                                    {
                                        this.Provision.InstrumentAttributes.Add(newAddress);
                                    }
                                }
                                else
                                {
                                    if (isValidAddress)
                                    {
                                        addressTerm.Provision.InstrumentAttributes.Add(newAddress);
                                    }
                                }
                                newAddress.FinalizeAddress();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a UK-style postcode when the following number is three characters in one
        /// General-style part with no punctuation or a right dot, lies one to three words after the
        /// jargon, and the word right after the jargon is alphanumeric.
        /// </summary>
        private bool IsUKZipCode(Jargon jargon, SectionNumberText nextSectionNumberText)
        {
            bool bUKCounldBeZipCode = false;
            bool bNextIsThreeNumericDigits = false;
            if (nextSectionNumberText != null)
            {
                if (nextSectionNumberText.GetText().Length == 3 &&
                    nextSectionNumberText.PartCount == 1 &&
                    nextSectionNumberText.FirstPart.Style == SectionNumberStyle.General)
                {
                    if (nextSectionNumberText.FirstPart.Punctuation == SectionNumberPunctuation.None ||
                        nextSectionNumberText.FirstPart.Punctuation == SectionNumberPunctuation.RightDot)
                    {
                        bNextIsThreeNumericDigits = true;
                    }
                }
                long distanceBetweenJargonAndZip = Math.Abs(jargon.GetWordDistance(nextSectionNumberText));
                if (bNextIsThreeNumericDigits && distanceBetweenJargonAndZip >= 1 && distanceBetweenJargonAndZip <= 3)
                {
                    //Need to look at next character
                    int nSentNum = nextSectionNumberText.Location.Start.OffsetSentence;
                    uint nextChar = this.Provision.Sentences[nSentNum].OriginalWordCodes[jargon.Location.End.OffsetWord + 1];
                    string nextCharText = this.Provision.Encoder.Decode((int)nextChar);
                    if (StringUtil.IsAlphaNum(nextCharText))
                    {
                        bUKCounldBeZipCode = true;
                    }
                }
            }
            return bUKCounldBeZipCode;
        }

        private bool FindSubjectPropertyAddress(MainElement addressElem)
        {
            int dummy;
            // Requires three adjacent Jurisdiction built terms: one within the address, one before
            // it containing county, and one before that containing city, both texts tested without
            // case; any gap returns false.
            BuiltTerm firstBuiltTerm = this.BuiltTerms.FindLocationWithin(addressElem.Location, out dummy);
            if (firstBuiltTerm == null || firstBuiltTerm.Type != BuiltTermType.Jurisdiction || Math.Abs(firstBuiltTerm.ContentBearingWordDistanceBetween(addressElem)) > 0)
            {
                return false;
            }

            // Reassigning the parameter leaves the caller's element unchanged.
            addressElem = new MainElement(firstBuiltTerm);
            addressElem.Location.Type = LocationType.UNKNOWN_ELEMENT;
            firstBuiltTerm = (BuiltTerm)this.BuiltTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM, addressElem.Location.Start);
            if (firstBuiltTerm == null || firstBuiltTerm.Type != BuiltTermType.Jurisdiction ||
                Math.Abs(firstBuiltTerm.ContentBearingWordDistanceBetween(addressElem)) > 0 ||
                firstBuiltTerm.GetElementText().IndexOf("county", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return false;
            }
            addressElem.Location.Start = firstBuiltTerm.Location.Start;
            firstBuiltTerm = (BuiltTerm)this.BuiltTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM, addressElem.Location.Start);
            if ( firstBuiltTerm == null || firstBuiltTerm.Type != BuiltTermType.Jurisdiction ||
                Math.Abs(firstBuiltTerm.ContentBearingWordDistanceBetween(addressElem)) > 0 ||
                firstBuiltTerm.GetElementText().IndexOf("city", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return false;
            }
            addressElem.Location.Start = firstBuiltTerm.Location.Start;
            Address newAddress = new Address(addressElem, null, addressElem.GetElementText());
            // Subject-property jargon directly before makes this a subject property; a second such
            // jargon right after, followed by an adjacent Address built term, supplies the street
            // address.
            Jargon prevJargon = this.JargonList.FindJargonTypeBefore(JargonTypes.SubjectPropertyJargon, newAddress.Location.Start);
            if (prevJargon != null && Math.Abs(prevJargon.ContentBearingWordDistanceBetween(newAddress)) == 0)
            {
                newAddress.AssociatedKeyWords = new MainElement(prevJargon);
                newAddress.IsSubjectPropertyAddress = true;

                //Look for more jargons and built terms after
                prevJargon = this.JargonList.FindJargonTypeFrom(JargonTypes.SubjectPropertyJargon, newAddress.Location.End);
                if (prevJargon != null && Math.Abs(prevJargon.ContentBearingWordDistanceBetween(newAddress)) == 0)
                {
                    BuiltTerm streetBuiltTerm = (BuiltTerm)this.BuiltTerms.FindElementOfTypeFromInSameSent(LocationType.BUILT_TERM, prevJargon.Location.End);
                    if (streetBuiltTerm != null && streetBuiltTerm.Type == BuiltTermType.Address && Math.Abs(prevJargon.ContentBearingWordDistanceBetween(streetBuiltTerm)) == 0)
                    {
                        //Set street address
                        SectionNumberText sn = (SectionNumberText)streetBuiltTerm.Provision.SectionNumbers.FindElementOfTypeBeforeInSameSentence(LocationType.NUMBER, streetBuiltTerm.Location.Start);
                        // A single arabic cardinal number directly before the street term is
                        // folded into it by moving its start.
                        if (sn != null && sn.PartCount == 1 && sn.FirstPart.Style == SectionNumberStyle.ArabicCardinal
                            && sn.FirstPart.Punctuation == SectionNumberPunctuation.None
                            && Math.Abs(sn.ContentBearingWordDistanceBetween(streetBuiltTerm)) == 0)
                        {
                            streetBuiltTerm.Location.Start.CopyFrom(sn.Location.Start);
                        }
                        newAddress.StreetAddress = new MainElement(streetBuiltTerm);
                    }
                }
            }
            int attrIndex;
            // Any Address attribute within this location is replaced, and true tells FindAddresses
            // to move on to the next jargon.
            MainElement prevAddress = this.Provision.InstrumentAttributes.FindWithinLocation(newAddress.Location, out attrIndex);
            if (prevAddress != null && prevAddress is Address)
            {
                this.Provision.InstrumentAttributes.Remove(prevAddress);
            }
            this.Provision.InstrumentAttributes.Add(newAddress);
            return true;
        }
        #endregion
    }
}
