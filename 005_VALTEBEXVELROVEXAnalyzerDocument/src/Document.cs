/*
 * Builds and holds the analyzed form of one input document: its provision lists, the instruments
 * split out of them, and the flags, references and bookmarks that later stages add. MakeStructure
 * cleans each list of notice, financial, contents and schedule material and splits it into
 * instruments through the inherited MakeNewChild. It then runs the processing stages, folds away
 * cover pages and handles cover-page parties, dates, amounts and signatures. Later calls collect
 * references, write bookmarks, build the referenced-file list, and ClearDocument releases it all.
 * Many shared lists are thread-static, and each new Document on that thread replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    using System.Threading;

    public class Document : StorageSourceElement, IDocument
    {
        //----------------------------------------------------------
        // members
        private string m_bookmarkFile = string.Empty;

        /// <summary>
        /// Master provision list. Within this class only ToString reads it and only ClearDocument
        /// empties it.
        /// </summary>
        private ProvisionList m_provisions;
        /// <summary>
        /// Lists that MakeStructure processes in turn. Whatever each list still holds after that
        /// loop is moved into SkippedProvisions, and the collection is then cleared, so it is empty
        /// once structure creation returns.
        /// </summary>
        private ProvisionLists m_provisionLists;
        private CriticalItemsList m_criticalItems;
        /// <summary>
        /// Provisions taken out of the hierarchy, such as the provisions of orphaned cover-page
        /// instruments and short first-page contents runs. GetFirstPageTableTitleProvision searches
        /// it from the front, and CheckFirstPageTableInstrumentStart can move one entry back into a
        /// provision list.
        /// </summary>
        private ProvisionList m_deletedProvisions;
        private ProvisionList m_recitalProvisions;
        /// <summary>
        /// Exposed as AlienDefinedTerms. This class only allocates it and clears it.
        /// </summary>
        private DefinedTermList m_tempAlienDtList;
        private CrossReferenceList m_tempAlienSecRefList;
        /// <summary>
        /// Filled by the COLLECT_EXTERN stage in BuildExternalList, then read by
        /// SortExternalReferences when the referenced-file list is built.
        /// </summary>
        private ElementList m_externalReferences;
        private ElementList m_lawRefs;
        /// <summary>
        /// Rebuilt by each PrepareLinkScreen call so that it holds only the files the current
        /// external references point to.
        /// </summary>
        private ElementList m_referencedFileList;
        private ElementList m_tables;
        /// <summary>
        /// Provision treated as the first-page header. The normal, dear-line, embedded, special and
        /// table-title start checks refuse to start an instrument on it, and its text decides
        /// CheckFirstPageHeaderInstrumentStart.
        /// </summary>
        private Provision m_FirstPageHeaderProv;
        /// <summary>
        /// CheckEdgarInstrumentStart reads only the first two headers, while
        /// FollowsValidEdgarDescription scans all of them by paragraph number.
        /// </summary>
        private EdgarDocumentHeaderList m_edgarDocHeaderList;
        /// <summary>
        /// Indexed by paragraph offset in InsertBookmarks. InsertBookmarksFromList gathers the
        /// bookmarked locations from every entry.
        /// </summary>
        private BookmarkParagraphList m_bookmarkParagraphs;
        /// <summary>
        /// Flags collected by MakeError; each new flag is added together with m_oldErrorFlagList.
        /// InsertDocumentBookmarks bookmarks the whole list.
        /// </summary>
        private FlagList m_errorFlagList;
        private FlagList m_oldErrorFlagList;
        private FlagList m_phraseFlagList;
        private StringList m_suppressDTFlag;
        private StringList m_userMasterPhrases;
        private NoCountList m_nocounts;
        /// <summary>
        /// One slot per included template id plus one, so an IncludedTemplateId indexes it directly
        /// when InsertBookmarksFromList writes a bookmark file per template.
        /// </summary>
        private NoCountList[] m_IncludeTemplateNocounts;
        private MasterPhraseList m_masterPhrases;
        private int m_headerParam;
        /// <summary>
        /// Document page of the last contents block that CleanTOC removed. IsSpecialInstrumentStart
        /// accepts short titles lying within m_firstPageParameter pages after it.
        /// </summary>
        private int m_tocStartPage;
        /// <summary>
        /// Every contents page CleanTOC removes. In Document and Debug modes, a non-empty list
        /// makes CleanTOC pass over later contents titles.
        /// </summary>
        private List<int> m_pagenumsoftocindocument;
        private int m_pageCount;
        private int m_wordsCount;
        /// <summary>
        /// Set once a normal instrument title carrying numeration jargon is accepted. While it is
        /// false, CheckEdgarInstrumentStart may mark provisions as lying within the first
        /// document's tags.
        /// </summary>
        private bool m_firstDocAewFound;
        private bool m_hasHeaderTitle;
        private bool m_hasTableTitle;
        private bool m_recitalSet;
        private bool m_finalRecitalSet;
        private bool m_refHyperlinksInfo;
        /// <summary>
        /// Each initializer below is passed as the fallback to AnalyzerParameter.GetValue in
        /// InitConfigurableVars. This field is the content-bearing word limit for special titles in
        /// IsSpecialInstrumentStart: with 5, a four-word title qualifies, and a five-word one
        /// qualifies only if it is multi-line or a dear line.
        /// </summary>
        private int m_specialInstrmTitleLength = 5;
        /// <summary>
        /// Page window for IsSpecialInstrumentStart. A short special title counts when it lies
        /// within this many pages of the current instrument's start, of a signature start, of the
        /// document start or of the recorded contents page.
        /// </summary>
        private int m_firstPageParameter = 3;
        /// <summary>
        /// CheckForEdgarPseudoInstrs needs m_edgarMatchesNumShort matching titles when the document
        /// has at most m_edgarDocLenShort pages, and m_edgarMatchesNumLong otherwise. With the
        /// defaults, a 2-page document needs 2 matches and a 3-page one needs 3.
        /// </summary>
        private int m_edgarDocLenShort = 2;
        private int m_edgarDocLenLong = 3;
        private int m_edgarMatchesNumShort = 2;
        private int m_edgarMatchesNumLong = 3;
        private int m_edgarMatchesPageLimit = 25;
        /// <summary>
        /// When true, SortExternalReferences orders the cross-document references by how often each
        /// one is referred to.
        /// </summary>
        private bool m_sortCrossDocRefs = true;
        /// <summary>
        /// Number of page changes IsPseudoTitle walks forward before it stops looking for a sibling
        /// numbered section. Regular-report mode reads a separate key instead, with 50 as its
        /// fallback.
        /// </summary>
        private int m_distanceFromPseudoInstrument = 25;
        /// <summary>
        /// Paragraph gap under which a heading counts as a table caption. With 5, a heading at
        /// paragraph 20 and a table at paragraph 24 (gap 4) qualify; a table at paragraph 25 does
        /// not.
        /// </summary>
        private int m_distanceFromTableCaption = 5;
        /// <summary>
        /// When true, provisions on document page 1 use the four-argument top-of-page test in
        /// FindNextChildStart.
        /// </summary>
        private bool m_checkIncompletionsAtFirstPage = true;
        /// <summary>
        /// Minimum run of titles that IsTitlePartOfListOfTitles treats as a list. This value
        /// applies when the numbered and unnumbered title counts differ; the next one applies when
        /// they are equal.
        /// </summary>
        private int m_maxInstmtTitlesInRow = 2;
        private int m_maxAEWInstmtTitles = 2;
        /// <summary>
        /// Word count above which IsLongDocument is true.
        /// </summary>
        private int m_minLongDocWords = 7500;
        /// <summary>
        /// When false, NoDtlFixup reports true.
        /// </summary>
        private bool m_defTerms = true;
        /// <summary>
        /// When on, InitConfigurableVars forces m_flagIncompletions on, whatever its own configured
        /// value.
        /// </summary>
        private bool m_phrases = true;
        private bool m_flagIncompletions = true;
        /// <summary>
        /// Location lists for bold, italic, underline and double-underline text. They are only
        /// allocated here and exposed through properties.
        /// </summary>
        private PointList m_boldList;
        private PointList m_italicList;
        private PointList m_underlineList;
        private PointList m_dUnderlineList;

        //
        // pars shared between every instrument
        //
        public int m_provPageFromStart;
        /// <summary>
        /// Scratch values for the instrument-start search. FindNextChildStart resets them for each
        /// provision and fills them before calling the Check helpers, which read these fields
        /// instead of taking parameters. m_provPageFromStart is the page counted from the document
        /// start, and m_provPage is the local page.
        /// </summary>
        public int m_provPage;
        public bool m_top;
        public bool m_bottom;
        public bool m_haveDef;
        public bool m_isWithinTheFirstDocTags;
        /// <summary>
        /// Keeps the configured "Make Flags:oiss" value, because m_flagIncompletions may be forced
        /// on when phrases are enabled.
        /// </summary>
        public bool m_flagIncompletionsCopy = true;

        //It's a flag which decides whether any table paragraphs are empty or not.
        bool isTableEmpty = false;
        /// <summary>
        /// Overwritten from the ProvisionRemover for each provision list, so the failure message
        /// chosen at the end of MakeStructure reflects only the last list processed.
        /// </summary>
        bool isScheduleEmpty = false;
        bool isHyperLinkEmpty = false;

        //
        // there are currently Document-specific linked list of
        // linked list - here we get the associated flattened
        // list for random access
        //
        private TreeNodeList m_flattenList;
        /// <summary>
        /// Flattened view of the document's tree for random access. It is only stored here through
        /// the properties.
        /// </summary>
        private TreeNode m_flattenRoot;
        private uint m_flattenDepth;
        /// <summary>
        /// Per-thread counter shared by every Document on that thread. Each constructor resets it
        /// to 1.
        /// </summary>
        [ThreadStatic]
        private static uint m_nextBookmarkInstance;

        /// <summary>
        /// These two flags are plain statics, so unlike the thread-static fields they are shared
        /// across threads.
        /// </summary>
        private static bool m_suppressDateFlags;
        private static bool m_suppressCrossRefFlags;

        //
        // these elements prevent alias error generation when found outside
        // a defined term scoping context. They are Masters of allowable
        // use (but are not necessarily resolvable IDs)
        //
        [ThreadStatic]
        public static MainElementList datesReferencesList;
        /// <summary>
        /// The thread-static lists here and below are replaced with new empty ones by every
        /// Document constructor and emptied in place by ClearDocument. Code that kept an earlier
        /// list object keeps seeing that object, not the new one.
        /// </summary>
        [ThreadStatic]
        public static MainElementList SignatureReferenceDocList;
        [ThreadStatic]
        public static CrossReferenceList orphanedCrossReferences;
        /// <summary>
        /// Keyed by a string. Only ClearDocument empties it here.
        /// </summary>
        [ThreadStatic]
        public static Dictionary<string, MainElement> bookmarkedSecRefList;
        [ThreadStatic]
        public static Dictionary<string, Element> crossRefsWithSecTitles;
        [ThreadStatic]
        public static List<Element> nonBookmarkedCrossRefsWithSecTitles;

        //
        // cover page provisions - protect from distrubances to
        // the primary instrument
        //
        [ThreadStatic]
        public static ProvisionList CoverPageProvisions;
        /// <summary>
        /// Set by CleanCoverPageInstruments, in Document mode, to the orphaned cover-page
        /// instrument. MakeStructure then finds its parties, dates and amounts, and bookmarking and
        /// provision lookup include its title provision.
        /// </summary>
        [ThreadStatic]
        public static Instrument CoverPageInstr;

        //
        // governing law provision
        //
        [ThreadStatic]
        private static Provision m_governingLawProvision;

        /// <summary>
        /// The constructor sets both governing-law provisions to null, so each document starts
        /// without one.
        /// </summary>
        [ThreadStatic]
        private static Provision m_ancillaryGoverningLawProvision;

        /// <summary>
        /// Allocated by the constructor; not read within this class.
        /// </summary>
        [ThreadStatic]
        public static MainElementList MonetaryValues;

        //
        // ===============================
        // = list of ignored provisions  =
        // ===============================
        //
        [ThreadStatic]
        public static ProvisionList AnalysisIgnoredProvs;

        //
        // ===========================================================
        // = list of document provisions that are skipped - for      =
        // = one reason or another - these provisions are not        =
        // = included in any hierarchy or part of any analysis       =
		// = but are still bookmarked and referenced by number when  =
		// = generating totalPages                                   =
        // ===========================================================
        //
        [ThreadStatic]
        public static ProvisionList SkippedProvisions;

        /// <summary>
        /// Allocated by the constructor and emptied by ClearDocument.
        /// </summary>
        [ThreadStatic]
        public static ProvisionList ExtraOpenissuesProvs;

        /// <summary>
        /// Backing field for AnalyzerMode. Most of this class reads Configuration.Instance.Mode
        /// instead, but CleanCoverPageInstruments tests this value.
        /// </summary>
        [ThreadStatic]
        private static AnalyzerMode analyzermode;

        /// <summary>
        /// Contains the docname that appears in pseudoinstrument
        /// </summary>
        private static StringBuilder _docName;


        #region ..Properties.....................................................

        public static AnalyzerMode AnalyzerMode
        {
            get { return analyzermode; }
            set { analyzermode = value; }
        }

        public ProvisionList Provisions { get => m_provisions; set => m_provisions = value; }
        public string BookmarkFile { get => m_bookmarkFile; set => m_bookmarkFile = value; }
        public ProvisionList DeletedProvisions => m_deletedProvisions;
        public ProvisionList RecitalProvisions => m_recitalProvisions;
        public DefinedTermList AlienDefinedTerms => m_tempAlienDtList;
        /// <summary>
        /// True when defined-term processing is off or the enhanced outline option is set.
        /// </summary>
        public bool NoDtlFixup => !m_defTerms || Configuration.Configuration.Instance.EnhancedOutline;
        public bool PhrasesOn => m_phrases;
        public bool FlagIncompletions => m_flagIncompletions;
        public CrossReferenceList AlienSecReferences => m_tempAlienSecRefList;
        public ElementList Tables => m_tables;
        public IDocumentWorkflow DocumentWorkflow => m_documentWorkflow;
        public CrossReferenceList AttachTemplateReferences => m_attachTemplateReferences;
        public ElementList ExternalReferences { get => m_externalReferences; set => m_externalReferences = value; }
        public ElementList LawReferences => m_lawRefs;
        public ElementList ReferencedFiles => m_referencedFileList;
        public ProvisionLists ProvisionLists => m_provisionLists;
        public CriticalItemsList CriticalItems => m_criticalItems;
        public Provision FirstPageHeaderProvision { get => m_FirstPageHeaderProv; set => m_FirstPageHeaderProv = value; }
        public EdgarDocumentHeaderList EdgarDocHeaderList { get => m_edgarDocHeaderList; set => m_edgarDocHeaderList = value; }
        public BookmarkParagraphList BookmarkParagraphs { get => m_bookmarkParagraphs; set => m_bookmarkParagraphs = value; }
        public NoCountList Nocounts { get => m_nocounts; set => m_nocounts = value; }
        public NoCountList[] IncludeTemplateNocounts { get => m_IncludeTemplateNocounts; set => m_IncludeTemplateNocounts = value; }
        public MasterPhraseList MasterPhrases { get => m_masterPhrases; set => m_masterPhrases = value; }
        public FlagList ErrorFlags { get => m_errorFlagList; set => m_errorFlagList = value; }
        public FlagList OldErrorFlagList { get => m_oldErrorFlagList; set => m_oldErrorFlagList = value; }
        public FlagList PhraseFlagList { get => m_phraseFlagList; set => m_phraseFlagList = value; }
        public StringList SuppressDTFlag => m_suppressDTFlag;
        public StringList UserMasterPhrases => m_userMasterPhrases;
        public int HeaderParam { get => m_headerParam; set => m_headerParam = value; }
        public int NumberOfPagesInDoc { get => m_pageCount; set => m_pageCount = value; }
        public int DocumentWordCount { get => m_wordsCount; set => m_wordsCount = value; }

        public bool IsLongDocument
        {
            // Example: with the default limit of 7500, 7501 words give true and exactly 7500 give
            // false.
            get { return m_wordsCount > m_minLongDocWords; }
        }

        public bool IsFirstDocAewFound { get => m_firstDocAewFound; set => m_firstDocAewFound = value; }
        public bool HasFirstPageHeaderTitle { get => m_hasHeaderTitle; set => m_hasHeaderTitle = value; }
        public bool HasFirstPageTableTitle { get => m_hasTableTitle; set => m_hasTableTitle = value; }
        public bool RecitalSet { get => m_recitalSet; set => m_recitalSet = value; }
        public bool FinalRecitalSet { get => m_finalRecitalSet; set => m_finalRecitalSet = value; }

        public int TOCStartPage { get => m_tocStartPage; set => m_tocStartPage = value; }
        public List<int> PageNumsofTOCsinDocument { get => m_pagenumsoftocindocument; set => m_pagenumsoftocindocument = value; }


        public PointList BoldList { get => m_boldList; set => m_boldList = value; }

        public PointList ItalicList { get => m_italicList; set => m_italicList = value; }

        public PointList UnderlineList { get => m_underlineList; set => m_underlineList = value; }

        public PointList DoubleUnderlineList { get => m_dUnderlineList; set => m_dUnderlineList = value; }

        public TreeNodeList FlattenList { get => m_flattenList; set => m_flattenList = value; }


        public TreeNode FlattenRoot { get => m_flattenRoot; set => m_flattenRoot = value; }


        public uint FlattenDepth { get => m_flattenDepth; set => m_flattenDepth = value; }


        /// <summary>
        /// The getter turns a zero counter into 1 before returning it, so callers never receive 0.
        /// The backing field is thread-static and shared by all documents on the thread.
        /// </summary>
        public uint NextBookmarkInstance
        {
            get
            {
                // first time through
                if (m_nextBookmarkInstance == 0)
                {
                    m_nextBookmarkInstance = 1;
                }
                return m_nextBookmarkInstance;
            }
            set
            {
                m_nextBookmarkInstance = value;
            }
        }

        /// <summary>
        /// Gets the type of location.
        /// </summary>
        /// <value>The type of location.</value>
        public override LocationType LocationType
        {
            get
            {
                return LocationType.DOCUMENT;
            }
        }
        /// <summary>
        /// Copied from the main bookmark writer at the end of InsertBookmarksFromList.
        /// </summary>
        public bool MaxBMNumberExceeded { get; set; }

        private IDocumentWorkflow m_documentWorkflow;
        public string UniqueFileId { get => m_uniqueFileId; set => m_uniqueFileId = value; }
        // Note that it must not contain any spaces
        private string m_uniqueFileId = string.Empty;

        /// <summary>
        /// Gets the docname.
        /// Contains the docname that appears in pseudoinstrument
        /// </summary>
        /// <value>The docname.</value>
        public static StringBuilder DocName
        {
            get { return _docName; }
            set { _docName = value; }
        }
        private CrossReferenceList m_attachTemplateReferences;
        public List<IncludedTemplateDetails> includedTemplateList => Configuration.Configuration.Instance.IncludedTemplateDetailsList;
        /// <summary>
        /// True only when the IsAEContractExpressDocument option is set and at least one entry of
        /// the included-template list is marked Analyzed. InsertBookmarksFromList then splits
        /// locations by template and writes one bookmark file per analyzed template.
        /// </summary>
        public bool IsProcessingContractExpressWithIncludedTemplate
        {
            get
            {
                if (Configuration.Configuration.Instance.IsAEContractExpressDocument && Configuration.Configuration.Instance.IncludedTemplateDetailsList.Count > 0)
                {
                    return Configuration.Configuration.Instance.IncludedTemplateDetailsList.Any(a => a.Analyzed == true);
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the governing law provision.
        /// </summary>
        /// <value>The governing law provision.</value>
        public static Provision GoverningLawProvision { get => m_governingLawProvision; set => m_governingLawProvision = value; }

        /// <summary>
        /// Gets or sets the ancillary governing law provision.
        /// </summary>
        /// <value>The ancillary governing law provision.</value>
        public static Provision AncillaryGoverningLawProvision { get => m_ancillaryGoverningLawProvision; set => m_ancillaryGoverningLawProvision = value; }

        public static bool SuppressDateFlags { get => m_suppressDateFlags; set => m_suppressDateFlags = value; }

        public static bool SuppressCrossRefFlags { get => m_suppressCrossRefFlags; set => m_suppressCrossRefFlags = value; }

        #endregion

        #region ..Methods.........................................................

        //--------------------------------------------------------------------------------
        // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Document"/> class.
        /// </summary>
        /// <param name="workflow">The workflow.</param>
        public Document(IDocumentWorkflow workflow)
        {
            // Every instance list is allocated here. The thread-static lists further down are
            // replaced rather than cleared, so the new document starts with empty shared state on
            // its thread. InitConfigurableVars runs last and only overwrites the tuning fields.
            m_provisions = new ProvisionList();
            m_provisionLists = new ProvisionLists();
            m_deletedProvisions = new ProvisionList();
            m_recitalProvisions = new ProvisionList();
            m_criticalItems = new CriticalItemsList();
            m_tables = new ElementList();
            m_edgarDocHeaderList = new EdgarDocumentHeaderList();
            m_bookmarkParagraphs = new BookmarkParagraphList();
            m_errorFlagList = new FlagList();
            m_oldErrorFlagList = new FlagList();
            m_phraseFlagList = new FlagList();
            m_suppressDTFlag = new StringList();
            m_userMasterPhrases = new StringList();
            m_nocounts = new NoCountList();
            // Length is the included-template count plus one, read from the configuration at
            // construction time.
            m_IncludeTemplateNocounts = new NoCountList[includedTemplateList.Count + 1];
            m_boldList = new PointList();
            m_italicList = new PointList();
            m_underlineList = new PointList();
            m_dUnderlineList = new PointList();
            m_tempAlienDtList = new DefinedTermList();
            m_tempAlienSecRefList = new CrossReferenceList();
            m_externalReferences = new ElementList();
            m_attachTemplateReferences = new CrossReferenceList();
            m_lawRefs = new ElementList();
            m_referencedFileList = new ElementList();
            m_masterPhrases = new MasterPhraseList();
            m_headerParam = 0;
            m_tocStartPage = 0;
            m_pageCount = 0;
            m_wordsCount = 0;
            m_sourceElementType = SourceElementType.DOCUMENT;
            m_firstDocAewFound = false;
            m_hasHeaderTitle = false;
            m_hasTableTitle = false;
            m_recitalSet = false;
            m_documentWorkflow = workflow;
            // The workflow must not be null: its BookmarkFile is read here, and it later receives
            // every stage event and the agreement status.
            m_bookmarkFile = workflow.BookmarkFile;
            // Resets the thread's bookmark counter, so each document's bookmark instances begin at
            // 1.
            m_nextBookmarkInstance = 1;
            m_pagenumsoftocindocument = new List<int>();
            datesReferencesList = new MainElementList();
            CoverPageProvisions = new ProvisionList();
            SignatureReferenceDocList = new MainElementList();
            orphanedCrossReferences = new CrossReferenceList();
            bookmarkedSecRefList = new Dictionary<string, MainElement>();
            crossRefsWithSecTitles = new Dictionary<string, Element>();
            nonBookmarkedCrossRefsWithSecTitles = new List<Element>();
            MonetaryValues = new MainElementList();
            // Only the DealProof writer cleared these; another mode's run left its provision to the next document.
            GoverningLawProvision = AncillaryGoverningLawProvision = null;
            AnalysisIgnoredProvs = new ProvisionList();
            SkippedProvisions = new ProvisionList();
            ExtraOpenissuesProvs = new ProvisionList();
            InitConfigurableVars();
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Make hierarchy structure 
        /// </summary>
        public void MakeStructure()
        {
            // Each provision list is cleaned, split into instruments and taken through the
            // processing stages in a fixed order, because every stage works on what the one before
            // it built. After all lists are done, cover pages are folded away and cover-page
            // parties, dates, amounts and signatures are found. Outside Document mode, an empty
            // result raises InvalidDocumentException.
            Logger.Logger.Debug("start doc structure creation");

            // Sum of the provision counts of lists that passed both structure repairs. Zero
            // selects one of the "no agreements" messages below.
            int nStartProvsCount = 0;

            // The cleaning calls run in this order because each one changes provision types or
            // flags that later steps test. Notice and financial tables are turned back into normal
            // provisions before contents and schedule runs are removed, and table captions are
            // marked before instrument titles are looked for.
            foreach (ProvisionList provList in m_provisionLists)
            {
                // remove notice sections
                MatchTableNoticeProvisions(provList);

                // Financial tables are handled only in regular-report mode.
                if (IsRegularReportMode)
                {
                    // remove financial sections
                    MatchTableFinancialsProvisions(provList);
                }

                // remove drafts, seals, dates
                provList.CleanDraftsAndDates();

                // remove table of contents
                CleanTOC(provList);

                // remove schedules and exhibits
                CleanSchedulesAndExhibits(provList);

                // match table caption provisions
                MatchTableCaptionProv(provList);

                // Its results report whether table, schedule and hyperlink provisions were found
                // empty. Only the failure message further down uses them.
                ProvisionRemover provisionRemover = new ProvisionRemover(this, provList);
                provisionRemover.Remove();

                isTableEmpty = provisionRemover.TableProvisionEmpty;
                isScheduleEmpty = provisionRemover.ScheduleProvisionEmpty;
                isHyperLinkEmpty = provisionRemover.HyperLinkProvisionEmpty;

                // A list emptied by the cleaning steps is not split into instruments and adds
                // nothing to nStartProvsCount.
                if (!provList.IsEmpty)
                {
                    // 'Item' clauses must be resolved first
                    // and section definitions created for subsequent references
                    if (IsRegularReportMode)
                    {
                        FindLastItemClause(provList);
                    }

                    MakeNewChild(provList, true);

                    // make external hierarchy

                    Logger.Logger.Debug("Creating External Hierarchy...");
                    DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STRUCT_EXTRN_HIER, Thread.CurrentThread.ManagedThreadId));
                    // A one-element array, so the stage can report a failure back by setting
                    // element 0 to false. A false result skips every remaining stage for this
                    // list.
                    bool[] bRepair = { true };
                    DoOnChildren(SourceElementFunction.BREAK_OFF_CHILDREN, bRepair);
                    Logger.Logger.Debug("EH created successfully.");

                    if (bRepair[0])
                    {
                        // mark all signature sections in the document as of type Q and A sections
                        Instrument bt = (Instrument)LastStartSSE;
                        // The last started instrument can be null, in which case marking is
                        // skipped.
                        if (bt != null)
                        {
                            bt.MarkSignatureSection();
                            bt.MarkQuestionsAnswersSection();
                        }

                        // The repair stage reuses the same flag, so either stage can stop further
                        // processing of this list.
                        DoOnChildren(SourceElementFunction.REPAIR_STRUCTURE, bRepair);
                        if (bRepair[0])
                        {
                            // now we have hierarchy of instruments and subinstruments
                            nStartProvsCount += provList.Count;
                            // No instrument was created. The remaining lists are dropped and the
                            // loop ends, so the validity checks below still run.
                            if (GetChild(0) == null)
                            {
                                // The lists are cleared before the loop is left, so provisions of
                                // lists not yet processed never reach SkippedProvisions.
                                ProvisionLists.Clear();
                                break;
                            }
                            // Only in Document mode with the ignore option set. The removed
                            // instruments are orphaned before the internal hierarchy is made, so
                            // none of the stages below touch them.
                            if (Configuration.Configuration.Instance.IgnoreSchedulesExhibitsAppendicesAttachmentsandAnnexes && (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document))
                            {
                                RemoveSchedulesAndExhibitInstruments();
                            }

                            // next, make internal hierarchies
                            Logger.Logger.Debug("Creating Internal Hierarchy...");
                            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.STRUCT_INTRNL_HIER, Thread.CurrentThread.ManagedThreadId));

                            DoOnChildren(SourceElementFunction.PRE_PROCESS);

                            Logger.Logger.Debug("IH created successfully.");

                            Logger.Logger.Debug("PROCESS: start Main Elements creation");
                            //*******************************
                            // this function is where main elements are created
                            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.PROCESS_MAIN_ELS, Thread.CurrentThread.ManagedThreadId));
                            DoOnChildren(SourceElementFunction.PROCESS);
                            //***********************************
                            Logger.Logger.Debug("PROCESS: Main Elements created successfully");

                            Logger.Logger.Debug("FURTHER_PROCESS: find BT's and Instrument Attributes");
                            //***********************************
                            // each instrument finds BT's
                            // and flags incompletions with the director
                            // each instrument finds its own attributes
                            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.FIND_BTS, Thread.CurrentThread.ManagedThreadId));
                            DoOnChildren(SourceElementFunction.FURTHER_PROCESS);
                            //*************************************
                            Logger.Logger.Debug("FURTHER_PROCESS: done");

                            Logger.Logger.Debug("POST_PROCESS");
                            //*************************************
                            // each instrument does things that require the prior creation
                            // of main elements: resolve I, discern titles, link defterms
                            // find undefinedCaps, define titles for BT's
                            // make addresses, etc
                            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.DISCERN_II_CAPS, Thread.CurrentThread.ManagedThreadId));
                            DoOnChildren(SourceElementFunction.POST_PROCESS);
                            //**************************************
                            Logger.Logger.Debug(" POST_PROCESS: done");
                            //**************************************

                        }
                    }
                }
            }
            // Whatever each list still holds is kept as skipped provisions. They are still
            // bookmarked and can still be found by FindProvisionAtSentenceAndParagraph.
            foreach (ProvisionList provList in m_provisionLists)
            {
                SkippedProvisions.AddRange(provList);
            }
            // Clearing here leaves ProvisionLists empty for any later caller.
            ProvisionLists.Clear();

            // if sse is null
            // document to be flagged if we have not crossed the provision limit.
            if (GetChild(0) == null && (Configuration.Configuration.Instance.Mode != AnalyzerMode.Document))
            {
                // Reached only outside Document mode when no instrument exists; Document mode
                // accepts an empty hierarchy. The three empty flags describe the last list only.
                StringBuilder sb = new StringBuilder();
                // if table, schedule or exhibit provisions found.
                if (!isTableEmpty && !isScheduleEmpty && !isHyperLinkEmpty && nStartProvsCount == 0)
                {
                    // Example: no instrument, nStartProvsCount of 0 and all three empty flags
                    // false pick this message. isTableEmpty true with a zero count picks the next
                    // one.
                    sb.Append("Document does not contains Table\\Schedules\\HyperLinks\\Agreements ");
                    sb.Append("it cannot be analyzed. This document needs some more data to process.");
                }
                // if only table provisions found.
                else if (isTableEmpty && nStartProvsCount == 0)
                {
                    sb.Append("Document does not contains Agreements but have only Table ");
                    sb.Append("it cannot be analyzed. This document needs some more data to process.");
                }
                // If there is no table provision found.
                else if (!isTableEmpty && nStartProvsCount == 0)
                {
                    sb.Append("Document does not contains Agreements as well as Tables ");
                    sb.Append("it cannot be analyzed. This document needs some more data to process.");
                }
                else if ((isTableEmpty || isScheduleEmpty || isHyperLinkEmpty) && (nStartProvsCount == 0))
                {
                    sb.Append("Document contains only Table\\Schedules\\HyperLinks but no Agreements ");
                    sb.Append("it cannot be analyzed. This document needs some more data to process.");
                }
                // Independent failure messages.
                else if (nStartProvsCount == 0)
                {
                    sb.Append("One reason for this failure is the input file might not have Agreements.");
                }
                else
                {
                    // When some list did reach the hierarchy but no instrument remains, this
                    // branch throws at once, without the log line or LPAgreementStatusDetails that
                    // the other branches set.
                    sb.Append("Due to certain characteristics inherent in the structure of your document, ");
                    sb.Append("it cannot be analyzed. One reason for this failure is the input file may be empty");
                    sb.Append(" or No Agreements or No Tables.");
                    throw new InvalidDocumentException(DocumentWorkflow.InputFile, sb.ToString());
                }

                Logger.Logger.ErrorFormat("File: {0} has invalid format. It cannot be analyzed.", DocumentWorkflow.InputFile);

                // The status is recorded on the workflow before the throw, so a caller that
                // catches the exception can still read the message.
                DocumentWorkflow.LPAgreementStatusDetails = new LPAgreementStatusDetails(sb.ToString(), LPAgreementStatus.ERROR);
                throw new InvalidDocumentException(DocumentWorkflow.InputFile, sb.ToString());
            }
            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.ANALYSIS_BUILD_REF_LIST, Thread.CurrentThread.ManagedThreadId));

            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document)
            {
                // Drops a first instrument that holds two or fewer provisions when any of them has
                // no content-bearing words.
                RecheckDocumentInstruments();
            }
            //if configured aggreement as a cover page then the cover page instrument is differnt one
            // In other cases,removes the cover page instruments
            // and places their provision lists at the top of the first instrument
            CleanCoverPageInstruments();



            //Cover Page - Done in CleanCoverPageInstruments
            try
            {
                // The whole cover-page pass sits in a try with an empty catch, so any exception
                // abandons the rest of it silently and structure creation carries on. It runs only
                // in Document mode, and only when CleanCoverPageInstruments kept a cover-page
                // instrument.
                if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document && CoverPageInstr != null)
                {
                    AttributeFinder attributeFinder = new AttributeFinder(CoverPageInstr);
                    attributeFinder.FindCoverPageParties(CoverPageProvisions, CoverPageInstr);

                    // Set by LinkCoverPageParties. When it comes back true, the cover-page parties
                    // just found are discarded.
                    bool isCoverPageExcludedinCVEOutput = false;
                    if (CoverPageInstr.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                    {
                        attributeFinder.LinkCoverPageParties(CoverPageInstr.PartyInstrumentAttributesInCurrentInstr, out isCoverPageExcludedinCVEOutput);
                    }

                    if (isCoverPageExcludedinCVEOutput)
                    {
                        CoverPageInstr.PartyInstrumentAttributesInCurrentInstr.Clear();
                    }

                    // find the MonetaryValues
                    try
                    {
                        // Walks forward from the cover-page title provision along Next links until
                        // it reaches the first cover-page provision, searching each provision for
                        // monetary values. A failure here is swallowed by its own catch, so the
                        // per-provision loop below still runs.
                        if (CoverPageInstr.Title != null)
                        {
                            for (Provision provTemp = CoverPageInstr.Title.Provision;
                                 provTemp != null && provTemp != CoverPageProvisions[0];
                                 provTemp = provTemp.Next != null ? provTemp.Next.Provision : null)
                            {
                                MonetaryValueFinder monetaryValueFinder = new MonetaryValueFinder(provTemp);
                                monetaryValueFinder.IdentifyMonetaryValues();
                            }
                        }
                    }
                    catch { }

                    // Each cover-page entry is resolved to its provision before dates and amounts
                    // are searched.
                    foreach (Provision cvProv in CoverPageProvisions)
                    {
                        Provision cvPrv = cvProv.Provision;

                        //To find the dates
                        DateReferencesAndFlagsFinder dateReferencesAndFlagsFinder = new DateReferencesAndFlagsFinder(cvPrv);
                        dateReferencesAndFlagsFinder.FindDates();
                        // find the MonetaryValues
                        MonetaryValueFinder monetaryValueFinder = new MonetaryValueFinder(cvPrv);
                        monetaryValueFinder.IdentifyMonetaryValues();
                    }
                }
            }
            catch { }
            // Signature handling runs only when the signature flag option is set and, inside, only
            // in Document mode. Any exception is swallowed.
            if (Configuration.Configuration.Instance.MakeFlags_sign)
            {
                //Signature for cover Page
                try
                {
                    Instrument agreementBT = (Instrument)LastStartSSE;
                    if (agreementBT != null && Configuration.Configuration.Instance.Mode == AnalyzerMode.Document)
                    {
                        bool isSigSectMarked = false;
                        Instrument signatureSecBaseInstr = null;
                        Instrument firstInstr = agreementBT;
                        Instrument coverPageBT = CoverPageInstr;

                        // Marks signature blocks and may return, through the ref argument, an
                        // instrument whose signature section is processed when no instrument has
                        // parties.
                        agreementBT.MarkSignatureBlocksForDocument(ref signatureSecBaseInstr);

                        // Starting from the last started instrument and following Next, the first
                        // instrument holding party attributes processes its signature and ends the
                        // search.
                        while (agreementBT != null)
                        {
                            if ((agreementBT.PartyInstrumentAttributesInCurrentInstr != null) &&
                                agreementBT.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                            {
                                isSigSectMarked = true;
                                agreementBT.ProcessSignature(false);
                                break;
                            }
                            agreementBT = (Instrument)agreementBT.Next;
                        }
                        // Fallback order when no instrument had parties: the signature-section
                        // instrument, then the starting instrument if it has parties, then the
                        // cover-page instrument, which is processed with true.
                        if (isSigSectMarked == false)
                        {
                            // If no parties are added then Colon style should be used.
                            if (signatureSecBaseInstr != null)
                            {
                                signatureSecBaseInstr.ProcessSignature(false);
                            }
                            else if ((firstInstr != null) && (firstInstr.PartyInstrumentAttributesInCurrentInstr != null) &&
                                (firstInstr.PartyInstrumentAttributesInCurrentInstr.Count > 0))
                            {
                                firstInstr.ProcessSignature(false);
                            }
                            else if ((coverPageBT != null) && (coverPageBT.PartyInstrumentAttributesInCurrentInstr != null) &&
                                (coverPageBT.PartyInstrumentAttributesInCurrentInstr.Count > 0))
                            {
                                coverPageBT.ProcessSignature(true);
                            }
                        }
                    }
                }
                catch { }
            }
            // define the instrument numbers
            ResetFirstChild();
            // Checked again because CleanCoverPageInstruments may have orphaned the only
            // instrument. Outside Document mode, that leaves nothing to analyze.
            if (GetChild(0) == null && (Configuration.Configuration.Instance.Mode != AnalyzerMode.Document))
            {
                Logger.Logger.ErrorFormat("File: {0} has no provisions to analyze.", DocumentWorkflow.InputFile);
                DocumentWorkflow.LPAgreementStatusDetails = new LPAgreementStatusDetails("File: " + DocumentWorkflow.InputFile + " has no provisions to analyze.".ToString(), LPAgreementStatus.ERROR);
                throw new InvalidDocumentException(DocumentWorkflow.InputFile, "No provisions to analyze");
            }

            Logger.Logger.Debug("End document structure creation");
        }

        //------------------------------------------------------------------
        // document-specific clean methods
        /// <summary>
        /// Removes the Schedules and Exhibits provisions from provision list.
        /// </summary>
        private void CleanSchedulesAndExhibits(ProvisionList provList)
        {
            // Finds schedule or exhibit lists and removes them page by page. A candidate is a
            // provision titled as schedules/exhibits for which IsAtTopOfPage returns true while
            // leaving its ref flag false. The candidate is confirmed by two list-of-exhibits
            // jargons at most two words apart, or by at least two numbered provisions among the
            // next four.
            int pos = 0;
            Provision prov = null;
            bool bAtTopOfPage = false;
            bool bIsTitle = false;
            int nIndex = -1;
            int nIndex2 = -1;
            Jargon providerTitle;
            Jargon recipientTitle;
            // offset and numberedCount are declared outside the loop and reset for each candidate
            // title.
            int numberedCount = 0;
            // offset starts at 1, so the follower check begins with the provision right after the
            // candidate.
            int offset = 1;
            while (pos < provList.Count)
            {
                bAtTopOfPage = false;
                bIsTitle = false;
                prov = provList[pos];
                if (prov.IsTitle(JargonTypes.SchedulesExhibits) &&
                        provList.IsAtTopOfPage(pos, true, ref bAtTopOfPage) && !bAtTopOfPage)
                {
                    JargonList jlist = prov.JargonList;
                    numberedCount = 0;
                    offset = 1;

                    providerTitle = jlist.FindJargonType(JargonTypes.ListOfExhibits, ref nIndex);


                    if (providerTitle != null)
                    {
                        recipientTitle = jlist.FindJargonType(JargonTypes.ListOfExhibits, ref nIndex);
                        if (recipientTitle != null)
                        {
                            Location lProvider = providerTitle.Location;
                            Location lRecipient = recipientTitle.Location;

                            int nWordDist = lProvider.GetWordDistance(lRecipient);
                            if (((nWordDist - 1) <= 1))
                            {
                                bIsTitle = true;
                            }
                        }
                    }
                    // Counts the candidate and the provisions after it that share both its local
                    // page and its document page. Example: a candidate followed by six provisions
                    // on the same page gives nSubPragEnd 7.
                    int nSubPragStart = pos;
                    int nSubPragEnd = 0;
                    int startPage = prov.StartPage;
                    int pageFromDocStart = prov.PageFromDocStart;

                    while (nSubPragStart < provList.Count)
                    {
                        if (provList[nSubPragStart].StartPage != startPage || provList[nSubPragStart].PageFromDocStart != pageFromDocStart)
                        {
                            break;
                        }
                        nSubPragStart++;
                        nSubPragEnd++;
                    }
                    // Limits for a short numbered line and for how crowded the page may be. Pages
                    // numbered in roman numerals take their own limits.
                    int tOCProvisionslg = Configuration.Configuration.Instance.TOCIdentification_TOCLongProv;
                    int tOCProvisionsSuplg = Configuration.Configuration.Instance.TOCIdentification_TOCLongProvSuppl;
                    int maxProvsInPage = Configuration.Configuration.Instance.SchedulesIdentification_SchedulesMaxProvsInPage;
                    if (provList.m_romanPageNum.Contains(prov.TextPage))
                    {
                        tOCProvisionslg = Configuration.Configuration.Instance.SchedulesIdentification_SchedulesRomanPageLongProv;
                        tOCProvisionsSuplg = Configuration.Configuration.Instance.SchedulesIdentification_SchedulesRomanPageLongProvSuppl;
                        maxProvsInPage = Configuration.Configuration.Instance.SchedulesIdentification_SchedulesRomanPageMaxProvsInPage;
                    }
                    while (true)
                    {
                        // Looks at up to four followers, but only while the page holds fewer
                        // provisions than the limit. On a crowded page no follower is checked and
                        // the numbered count stays 0.
                        if (offset <= 4 && nSubPragEnd < maxProvsInPage)
                        {
                            if (provList[pos + offset] != null)
                            {
                                // A follower counts when it has section numbers and is within
                                // either length limit, or has section numbers and either starts
                                // with a number or carries numeration jargon.
                                if ((provList[pos + offset].SectionNumbers.Count > 0 && (provList[pos + offset].Location.CharsCount <= tOCProvisionslg || provList[pos + offset].Location.CharsCount <= tOCProvisionsSuplg)))
                                {
                                    numberedCount++;

                                }
                                else if (provList[pos + offset].SectionNumbers.Count > 0
                                              && (provList[pos + offset].HasNumberAtStart() || provList[pos + offset].JargonList.FindJargonType(JargonTypes.Numeration) != null))
                                {
                                    numberedCount++;
                                }
                            }
                            offset++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Example: if followers two and three count and followers one and four do not,
                    // the count is 2 and the title is confirmed.
                    if (numberedCount >= 2)
                    {
                        bIsTitle = true;
                    }
                }
                if (bIsTitle)
                {
                    // BreakOffTableOfContents sets the end index through its ref argument. The
                    // start is then pulled back to the first provision of its page, and that whole
                    // span is removed.
                    int nSubPragStart1 = pos;
                    int nSubPragEnd1 = pos;

                    nIndex2 = nSubPragStart1;
                    BreakOffTableOfContents(provList, ref nSubPragEnd1, JargonTypes.SchedulesExhibits);
                    provList.GotoStartOfPage(ref nIndex2);
                    // Scanning resumes at the page start, which after removal holds the first
                    // provision following the removed span.
                    pos = nIndex2;
                    // When the span is empty, the whole scan ends and any later lists stay in
                    // place.
                    if (nIndex2 == nSubPragEnd1)
                    {
                        break;
                    }
                    provList.RemoveProvisions(nIndex2, nSubPragEnd1);
                }
                else
                {
                    pos++;
                }
            }
        }

        /// <summary>
        /// Validates agreement document.
        /// </summary>
        public bool Proof()
        {
            // Runs the proofer for the configured mode over this document. The method returns true
            // in every case, so problems surface only as exceptions or flags.
            IProof proof = new Proofer(this, Configuration.Configuration.Instance.Mode);
            proof.Proof();
            return (true);
        }

        /// <summary>
        /// Removes the TOC from provlist
        /// </summary>
        /// <param name="provList">Provision List</param>
        public void CleanTOC(ProvisionList provList)
        {
            // Removes contents blocks from one provision list. A block starts at a contents title,
            // a contents line-break start, a provision marked as lying on a header contents page,
            // or, in Document mode, a boxed run of numbered lines. The end is set by
            // BreakOffTableOfContents, and the block is removed from the start of its page.
            int pos = 0;
            Provision prov = null;
            bool bAtTopOfPage = false;
            bool bIsTOC = false;
            bool bIsPageHeaderTOC = false;
            bool bDoTitles = false;
            int nIndex = -1;
            int nSubPragStart = -1;
            int nSubPragEnd = -1;
            int tocLineCount = 0;
            Provision Prevprov = null;
            int nIndex2 = 0;
            // Any exception ends cleaning for this list silently, keeping whatever removals
            // already happened.
            try
            {
                int currentPage = provList[0].PageFromDocStart;
                // The per-page centered-lines check below runs only if some header provision
                // carries contents-title jargon, and then once each time the page changes.
                bool hasTocHeader = provList.FindAll((Provision x) => x.ProvisionType == ProvisionType.HEADER)
                    .Any((Provision provision) => provision.JargonList.ContainsJargonType(JargonTypes.TocTitle));
                while (pos < provList.Count)
                {
                    bAtTopOfPage = false;
                    bIsTOC = false;
                    bIsPageHeaderTOC = false;
                    bDoTitles = false;
                    prov = provList[pos];
                    if (hasTocHeader && currentPage != prov.PageFromDocStart)
                    {
                        currentPage = prov.PageFromDocStart;
                        provList.IsCenteredLinesCoverPage(pos, out bIsPageHeaderTOC);
                    }
                    // A contents title counts only when IsAtTopOfPage returns true while leaving
                    // its ref flag false, the same test used for schedule lists.
                    if (prov.IsTitle(JargonTypes.TocTitle) &&
                        provList.IsAtTopOfPage(pos, true, ref bAtTopOfPage) && !bAtTopOfPage)
                    {
                        bIsTOC = true;
                    }
                    else
                    {
                        if (!prov.IsInHeaderTOCPage)
                        {
                            if (prov.IsTableOfContentsLineBreakStart() &&
                                provList.IsAtTopOfPage(pos, true, ref bAtTopOfPage) && !bAtTopOfPage)
                            {
                                bIsTOC = true;
                            }
                        }
                        else
                        {
                            // A provision on a header contents page moves pos back to its page
                            // start, so the whole page is taken as the block.
                            bIsPageHeaderTOC = true;
                            provList.GotoStartOfPage(ref pos);
                        }
                    }
                    if (bIsTOC)
                    {
                        // If doc already contains TOCs then do not remove wrong Agreements.
                        if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document || Configuration.Configuration.Instance.Mode == AnalyzerMode.Debug)
                        {
                            // Once any contents page has been recorded, later contents titles are
                            // passed over in these modes, so only the first block is removed.
                            if (PageNumsofTOCsinDocument.Count > 0)
                            {
                                pos = pos + 1;
                                continue;
                            }
                            // if TOC not defined and provision is having TOC page number
                            else if (PageNumsofTOCsinDocument.Count == 0)
                            {
                                // With no contents recorded yet, a contents title that shares its
                                // page with the previous provision and carries list-of-exhibits
                                // jargon is also passed over.
                                Provision prev = provList[(pos) - 1];
                                if (prev != null && prov.PageFromDocStart == prev.PageFromDocStart && prov.JargonList.ContainsJargonType(JargonTypes.ListOfExhibits))
                                {
                                    pos = pos + 1;
                                    continue;
                                }
                            }
                        }
                    }
                    if (bIsTOC)
                    {
                        // A date in the candidate, or in the provision just before it, cancels the
                        // contents match.
                        nIndex2 = pos;
                        nIndex2 -= 1;

                        if ((object)provList != null && nIndex2 >= 0)
                        {
                            Prevprov = provList[nIndex2];
                        }
                        if (Prevprov != null && prov != null)
                        {
                            if (Prevprov.JargonList.ContainsJargonType(JargonTypes.Date) || prov.JargonList.ContainsJargonType(JargonTypes.Date))
                            {
                                bIsTOC = false;
                            }
                        }
                    }
                    // A list-of-exhibits title is confirmed by two such jargons at most two words
                    // apart, as in CleanSchedulesAndExhibits.
                    if (prov.IsTitle(JargonTypes.ListOfExhibits) &&
                        provList.IsAtTopOfPage(pos, true, ref bAtTopOfPage) && !bAtTopOfPage)
                    {
                        JargonList jlist = prov.JargonList;

                        Jargon agr = jlist.FindJargonType(JargonTypes.ListOfExhibits, ref nIndex);
                        if (agr != null)
                        {
                            Jargon tocProvider = jlist.FindJargonType(JargonTypes.ListOfExhibits, ref nIndex);
                            if (tocProvider != null)
                            {
                                Location la = agr.Location;
                                Location lb = tocProvider.Location;

                                int wordDist = la.GetWordDistance(lb);
                                if (((wordDist - 1) <= 1))
                                {
                                    bDoTitles = true;
                                }
                            }
                        }
                    }
                    // In Document mode only, a page-paragraph line with numbers at both ends, on
                    // one of the first three pages, can start a boxed contents page.
                    if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document && !bIsTOC && !bIsPageHeaderTOC && !bDoTitles)
                    {
                        //To remove box TOC with no numbers
                        if ((prov.ContainsJargon(JargonTypes.PagePara) && prov.HasNumberAtStart() &&
                               prov.HasNumberAtEnd()) && prov.Page < 4 && provList.IsAtTopOfPage(pos, true, ref bAtTopOfPage) && bAtTopOfPage)
                        {
                            // Counts contents-style lines among this provision and the nine after
                            // it. More than five, for example seven of ten, makes the page a
                            // header contents page.
                            int nLast = pos;

                            for (; nLast < pos + 10; nLast++)
                            {
                                prov = provList[nLast];
                                if (IsProvTOCFormat(prov))
                                {
                                    tocLineCount++;
                                }
                            }

                            if (tocLineCount > 5)
                            {
                                bIsPageHeaderTOC = true;
                                provList.GotoStartOfPage(ref pos);
                            }
                        }
                    }

                    if (bIsTOC || bIsPageHeaderTOC || bDoTitles)
                    {
                        // Start and end begin at the candidate. The end is then moved past the
                        // block and the start pulled back to the page start before removal.
                        nSubPragStart = pos;
                        nSubPragEnd = pos;
                        if (!bDoTitles)
                        {
                            BreakOffTableOfContents(provList, ref nSubPragEnd, JargonTypes.TocTitle);
                        }
                        else
                        {
                            BreakOffTableOfContents(provList, ref nSubPragEnd, JargonTypes.ListOfExhibits);
                        }
                        // Records the page, so later contents titles in Document and Debug modes
                        // are passed over and IsSpecialInstrumentStart can measure from it.
                        TOCStartPage = prov.PageFromDocStart;
                        PageNumsofTOCsinDocument.Add(prov.PageFromDocStart);

                        provList.GotoStartOfPage(ref nSubPragStart);
                        pos = nSubPragStart;
                        // When the span is empty, nothing is removed.
                        if (nSubPragStart != nSubPragEnd)
                        {
                            provList.RemoveProvisions(nSubPragStart, nSubPragEnd);
                        }
                    }

                    else if (!bIsTOC && prov.IsTitle(JargonTypes.TocTitle) &&
                         prov.GetContentBearingWordCount() < 3 && (prov.PageFromDocStart == 1))
                    {
                        // Otherwise, a page-1 contents title with fewer than three content-bearing
                        // words is handled without pulling back to the page start.
                        nSubPragStart = pos;
                        nSubPragEnd = pos;

                        BreakOffTableOfContents(provList, ref nSubPragEnd, JargonTypes.TocTitle);
                        if (nSubPragStart != nSubPragEnd)
                        {
                            Provision reqProv = provList[nSubPragStart];
                            ProvisionList deletedProvisions = DocumentRoot.Document.DeletedProvisions;
                            ProvisionList provisionLists = new ProvisionList();
                            bool done = false;
                            // Collects every provision from start to end inclusive. Example: start
                            // 3 and end 5 collect provisions 3, 4 and 5.
                            while (nSubPragStart <= nSubPragEnd && !done)
                            {
                                nSubPragStart++;

                                if (nSubPragStart > nSubPragEnd)
                                {
                                    done = true;
                                }
                                provisionLists.Add(reqProv);
                                // The provisions are also recorded in the document's
                                // DeletedProvisions, and that list is what is passed to Remove
                                // below.
                                deletedProvisions.Add(reqProv);

                                if (nSubPragStart <= nSubPragEnd)
                                {
                                    reqProv = provList[nSubPragStart];
                                }
                            }
                            provList.Remove(deletedProvisions);
                        }
                    }

                    else
                    {
                        // Only this branch advances by one. The other branches set pos themselves
                        // or leave it, so the provision now at that index is examined next.
                        pos = pos + 1;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decides whether a run of numbered title-like lines at startPos is a list of schedules.
        /// The first loop counts consecutive content-bearing, title-like provisions on the start
        /// page that begin with numeration jargon. The second scans the rest of that page for an
        /// instrument title and for a long provision ending in reference text with a colon stop
        /// word. The run is marked only when it has at least three lines and both are found.
        /// </summary>
        public bool StopTOCContinuation(ProvisionList provList, int startPos)
        {
            int nStopWordColon = 0;
            int nFileEnd;
            int nPage;
            int nSubPragEnd = -1;
            bool bIsTitle = false;
            bool bIsNC = false;
            bool bIsPart = false;
            Provision prov;
            // Minimum run length; two numbered lines are not enough.
            int nDefMaxProvInRow = 3;
            // Content-bearing word count a provision needs before it counts as body text.
            int numBalanceSize = 25;
            int nSubPragStart = startPos;

            prov = provList[nSubPragStart];
            nFileEnd = prov.PageFromDocStart;
            nPage = prov.StartPage;
            while (nSubPragStart < provList.Count)
            {
                prov = provList[nSubPragStart];
                if (prov.StartPage != nPage || prov.PageFromDocStart != nFileEnd)
                {
                    break;
                }
                // Blank provisions are stepped over without ending or lengthening the run.
                if (!prov.IsContentBearing())
                {
                    nSubPragStart++;
                    if (nSubPragStart < provList.Count)
                    {
                        prov = provList[nSubPragStart];
                    }
                    continue;
                }
                if (!IsNewChild(prov, ref bIsTitle) && !IsSpecialInstrumentTitle(prov, ref bIsTitle) && !prov.IsLikeTitle())
                {
                    break;
                }
                JargonList jargonList = prov.JargonList;
                Point start = prov.Location.Start;
                // The numeration jargon must sit exactly at the provision's start point.
                Jargon typeAt = jargonList.FindJargonTypeAt(JargonTypes.Numeration, start);
                if (typeAt == null)
                {
                    break;
                }

                nStopWordColon++;
                nSubPragStart++;
                if (nSubPragStart < provList.Count)
                {
                    prov = provList[nSubPragStart];
                }
            }
            // Example: three numbered title lines pass this test; with two the method returns
            // false without marking anything.
            if (nStopWordColon < nDefMaxProvInRow)
            {
                return false;
            }
            // End of the run, used as the exclusive bound of the marking loop.
            nSubPragEnd = nSubPragStart;
            while (nSubPragStart < provList.Count)
            {
                prov = provList[nSubPragStart];
                if (prov.StartPage != nPage || prov.PageFromDocStart != nFileEnd)
                {
                    break;
                }
                if (IsNewChild(prov, ref bIsTitle) || IsSpecialInstrumentTitle(prov, ref bIsTitle))
                {
                    bIsNC = true;
                }
                else if (prov.ContainsJargon(JargonTypes.EndOfRefText) && prov.ContainsJargon(JargonTypes.EofWordColon)
                    && prov.GetContentBearingWordCount() >= numBalanceSize)
                {
                    bIsPart = true;
                }
                nSubPragStart++;

                if (nSubPragStart < provList.Count)
                {
                    prov = provList[nSubPragStart];
                    continue;
                }
            }
            if (bIsNC && bIsPart)
            {
                // Marks the provisions from startPos up to, but not including, the first one after
                // the run.
                int nSubPragStart1 = startPos;
                while (nSubPragStart1 != nSubPragEnd)
                {
                    prov = provList[nSubPragStart1];
                    nSubPragStart1++;
                    prov.IsInListOfSchedules = true;
                }
            }
            // Both flags are already computed, so the non-short-circuit & gives the same result as
            // &&.
            return bIsNC & bIsPart;
        }

        /// <summary>
        /// Marks headings that caption a table. A candidate is a non-table header subtitle that is
        /// not main-numbered, not a contents title, not an attachment label, and has no numeration
        /// jargon at its start. It is a caption when the next provision is a table within
        /// m_distanceFromTableCaption paragraphs, or when the next is another non-table header
        /// subtitle followed by such a table.
        /// </summary>
        public void MatchTableCaptionProv(ProvisionList provList)
        {
            // something is wrong
            if (provList.IsEmpty)
            {
                return;
            }
            int pos = 0;
            while (pos < provList.Count)
            {
                Provision prov = provList[pos];
                // pos is advanced first, so provList[pos] below is the provision after the
                // candidate.
                pos++;
                if (!prov.IsTableProvision && prov.IsHeaderSubTitle &&
                    !prov.IsMainNumeration && !prov.IsTitle(JargonTypes.TocTitle) && !prov.IsAttachmentLabel)
                {
                    JargonList jargonlist = prov.JargonList;
                    Point start = prov.Location.Start;
                    Jargon numJarg = jargonlist.FindJargonTypeAt(JargonTypes.Numeration, start);

                    if (numJarg == null && pos < provList.Count)
                    {
                        Provision nextProv = provList[pos];
                        if (nextProv.IsTableProvision &&
                            nextProv.ParagraphNumber - prov.ParagraphNumber < m_distanceFromTableCaption)
                        {
                            prov.IsTableCaption = true;

                            continue;
                        }
                        if (nextProv.IsHeaderSubTitle && !nextProv.IsTableProvision)
                        {
                            // Example: heading at paragraph 30, subtitle at 31 and table at 33.
                            // The gap is measured from the subtitle, giving 2, which is under the
                            // default of 5.
                            int nextPos = pos;
                            nextPos++;
                            if (nextPos < provList.Count)
                            {
                                Provision nextNextProv = provList[nextPos];
                                if (nextNextProv.IsTableProvision &&
                                    nextNextProv.ParagraphNumber - nextProv.ParagraphNumber < m_distanceFromTableCaption)
                                {
                                    prov.IsTableCaption = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Marks only the last main-numbered provision whose section text starts with "Item" or
        /// "ITEM", whose node text has a single part, and whose part order is at most 15.
        /// Lower-case "item" does not match, because the comparison is ordinal.
        /// </summary>
        public void FindLastItemClause(ProvisionList provList)
        {
            // something is wrong
            if (provList.IsEmpty)
            {
                return;
            }
            Provision lastItemProv = null;
            int pos = 0;
            while (pos < provList.Count)
            {
                Provision prov = provList[pos];
                pos++;

                if (prov.IsMainNumeration && prov.HasSectionJargon &&
                    !string.IsNullOrEmpty(prov.SectionJargonText))
                {
                    string jargText = prov.SectionJargonText;
                    if ((jargText.StartsWith("Item", StringComparison.Ordinal) ||
                        jargText.StartsWith("Item".ToUpper(), StringComparison.Ordinal)
                        ) &&
                        prov.NodeText.PartCount == 1 &&
                        prov.NodeText.GetPart(0).Order <= 15)
                    {
                        lastItemProv = prov;
                    }
                }
            }
            if (lastItemProv != null)
            {
                lastItemProv.IsLastItemClause = true;
            }
        }

        // removes the document level agreement if the agreement has no content
        public void RecheckDocumentInstruments()
        {
            // Remove the document level agreement if the agreement has no provision list
            Instrument instr = (Instrument)GetChild(0);
            // Example: a first instrument of two provisions, one of them blank, is orphaned. A
            // first instrument of three provisions is kept whatever their content.
            if (instr != null && instr.ProvisionList != null && instr.ProvisionList.Count <= 2)
            {
                if (instr.ProvisionList.Any(x => x.GetContentBearingWordCount() == 0))
                {
                    instr.Orphanize();
                }
            }
        }

        //------------------------------------------------------------------
        //  Source-specific clean methods
        /// <summary>
        /// Removes the cover page instruments.
        /// </summary>
        public void CleanCoverPageInstruments()
        {
            // Walks the instruments from the first, orphaning each cover page and moving its
            // provisions into DeletedProvisions. In Document mode, the last such instrument
            // becomes CoverPageInstr for MakeStructure's cover-page pass.
            Instrument instr = (Instrument)GetChild(0);
            ProvisionList deleteProvisions = DeletedProvisions;
            bool bIsPageHeaderCoverPage = false;
            while (instr != null)
            {
                Instrument nextInstr = (Instrument)instr.Next;
                // The walk stops before touching a last instrument that spans a single page. It
                // also stops, when the AnalyzerMode property is Document, at a first instrument
                // that shares its start page with a following letter when neither begins with
                // centered cover-page lines.
                if (nextInstr == null && GetChild(0) == instr && instr.GetTotalPageCount() == 1
                    || nextInstr == null && instr.GetTotalPageCount() == 1
                    || nextInstr != null && (GetChild(0) == instr && instr.Provision.PageFromDocStart == nextInstr.Provision.PageFromDocStart && instr.ProvisionList != null && nextInstr.ProvisionList != null && !instr.ProvisionList.IsCenteredLinesCoverPage(0, out bIsPageHeaderCoverPage) && !nextInstr.ProvisionList.IsCenteredLinesCoverPage(0, out bIsPageHeaderCoverPage) && nextInstr.InstrumentType == InstrumentType.LETTER && AnalyzerMode == AnalyzerMode.Document))
                {
                    break;
                }
                if (instr.IsCoverPage())
                {
                    if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document)
                    {
                        CoverPageInstr = instr;
                    }
                    // If the removed instrument is the current child, the cursor moves on to the
                    // next instrument so it does not point at the orphan.
                    if (m_currentChild == instr)
                    {
                        m_currentChild = nextInstr;
                    }
                    // The cover page's title text is handed to the next instrument before the
                    // cover page is detached.
                    instr.SetCoverPageTitleText(nextInstr);
                    instr.Orphanize();
                    // The cover-page title goes to DeletedProvisions only outside Document mode,
                    // where no cover-page instrument is kept.
                    if (Configuration.Configuration.Instance.Mode != AnalyzerMode.Document)
                    {
                        instr.AddTitleToDeletedProvisions(ref deleteProvisions);
                    }
                    instr.AddProvisionsToDeletedProvisions(ref deleteProvisions);
                    instr = null;
                }
                else if (nextInstr != null && nextInstr.Title != null && nextInstr.Title.SelfReferenceTitle &&
                 instr.IsCoverPageRemnant())
                {
                    // A cover-page remnant passes on its title text only when the next
                    // instrument's title refers to itself, and it stays in the hierarchy.
                    instr.SetCoverPageTitleText(nextInstr);
                }
                instr = nextInstr;
            }
        }

        /// <summary>
        /// Removes the Schedules and Exhibit instruments.
        /// </summary>
        public void RemoveSchedulesAndExhibitInstruments()
        {
            // Same walk as CleanCoverPageInstruments. A lone single-page first instrument is left
            // alone, and every schedule or exhibit instrument is orphaned and its provisions moved
            // to AnalysisIgnoredProvs.
            Instrument instr = (Instrument)GetChild(0);
            while (instr != null)
            {
                Instrument nextInstr = (Instrument)instr.Next;
                if (nextInstr == null && GetChild(0) == instr && instr.GetTotalPageCount() == 1)
                {
                    break;
                }
                if (instr.IsScheduleExhibit())
                {
                    if (m_currentChild == instr)
                    {
                        m_currentChild = nextInstr;
                    }
                    instr.Orphanize();
                    AddProvsToAnalysisIgnoredProvs(instr);
                }
                instr = nextInstr;
            }
        }

        /// <summary>
        /// Copies each sub-instrument's title and provisions into AnalysisIgnoredProvs. The
        /// provision list is fetched before DestroyHierarchy and emptied afterwards, so the
        /// sub-instrument no longer holds them. IndexOf keeps the shared list free of duplicates.
        /// Every child of the instrument must be a SubInstrument for the casts to succeed.
        /// </summary>
        private void AddProvsToAnalysisIgnoredProvs(Instrument currentInstr)
        {

            SubInstrument subInstr = (SubInstrument)currentInstr.GetChild(0);
            while (subInstr != null)
            {
                subInstr.AddTitleToAnalysisIgnoredProv();
                ProvisionList prov = subInstr.ProvisionList;
                subInstr.DestroyHierarchy();
                foreach (Provision item in prov)
                {
                    if (AnalysisIgnoredProvs.IndexOf(item) == -1)
                    {
                        AnalysisIgnoredProvs.Add(item);
                    }
                }
                prov.Clear();
                subInstr = (SubInstrument)subInstr.Next;
            }
        }

        //-------------------------------------------------------------
        //  Instrument Start finding
        /// <summary>
        /// This function finds instrument title
        /// </summary>
        /// <param name="prov">Provision</param>
        /// <param name="bIsTitle">Is provision is Instrument title</param>
        /// <returns>true if provision is instrument title otherwise false</returns>
        public bool IsSpecialInstrumentTitle(Provision prov, ref bool bIsTitle)
        {
            // Always overwrites bIsTitle. A provision with special-case instrument jargon counts
            // unless it is a table caption or carries the no-definitions instrument line jargon.
            bIsTitle = false;

            if (prov.IsInstrumentTitle(JargonType.SpecialCaseInstrumentJargon))
            {
                bIsTitle = true;
            }


            if (bIsTitle)
            {
                if (prov.IsTableCaption || prov.IsInstrumentTitle(JargonTypes.Instmt2NoDefsLine))
                {
                    bIsTitle = false;
                }
            }

            return bIsTitle;
        }

        //--------------------------------------------------------------------------------
        public bool IsSpecialInstrumentStart(ProvisionList provList, Provision prov, ref bool bIsTitle, ref int nPage)
        {
            // normal title
            if (IsSpecialInstrumentTitle(prov, ref bIsTitle))
            {
                // A special title needs fewer than m_specialInstrmTitleLength content-bearing
                // words, a multi-line special title, or a dear line before any page test is
                // applied.
                if (prov.GetContentBearingWordCount() < m_specialInstrmTitleLength ||
                    prov.IsMultiLineSpecialInstrumentTitle(m_specialInstrmTitleLength) ||
                    prov.IsDearLine()
                )
                {
                    // Example with the default window of 3: nPage 6 and a current instrument
                    // starting on page 4 give 2, which accepts. m_currentChild must be set when
                    // this runs.
                    int nOffsetPage = m_currentChild.Location.Start.OffsetPage;
                    if (nPage - nOffsetPage <= m_firstPageParameter)
                    {
                        bIsTitle = true;
                        return true;
                    }
                    // search for signature lines
                    // Do not use instrument title provision, because in analyze this provision
                    // exists in two instances: now and after instrument create (but without signature attributes)
                    foreach (Provision provTmp in provList)
                    {
                        // Only the first signature start found matters. If it lies more than
                        // m_firstPageParameter pages before nPage, the search stops without trying
                        // later ones.
                        if (provTmp.IsSignatureStart(provList))
                        {
                            int nPageTmp = provTmp.Location.Page;
                            if (nPage - nPageTmp > m_firstPageParameter)
                            {
                                break;
                            }
                            bIsTitle = true;
                            return true;
                        }
                    }
                    // first instrument on first page
                    if (nPage <= m_firstPageParameter)
                    {
                        bIsTitle = true;
                        return true;
                    }
                    // first instrument on TOC page
                    if (nPage - TOCStartPage <= m_firstPageParameter)
                    {
                        bIsTitle = true;
                        return true;
                    }
                }
            }

            // Reached when the title is not short enough or no page test accepts it; bIsTitle then
            // keeps the value IsSpecialInstrumentTitle set.
            return false;
        }

        /// <summary>
        /// This function construct new instrument
        /// </summary>
        /// <param name="provList">Provision List</param>
        /// <returns>new instrument</returns>
        public override StorageSourceElement ConstructNewChild(ProvisionList provList)
        {
            // Builds the instrument from the list and settles its type. For a prospectus,
            // RemoveProspectusHeaders then clears the header-subtitle mark on date-like or
            // bracketed header lines.
            Instrument instrument = new Instrument(provList);
            instrument.UpdateInstrumentType(provList);
            if (instrument.InstrumentType == InstrumentType.PROSPECTUS)
            {
                RemoveProspectusHeaders(provList);
            }
            return instrument;
        }

        /// <summary>
        /// This function finds begin of next instrument 
        /// </summary>
        /// <param name="provList">Provision List</param>
        /// <param name="pos">Postion</param>
        /// <param name="bIsTitle">Is provision instrument title</param>
        /// <param name="elementTitle"> Element title</param>
        /// <param name="nPage">Page</param>
        /// <returns>true if next instrument found otherwise false</returns>
        public override bool FindNextChildStart(ProvisionList provList, ref int pos, ref bool bIsTitle, out MainElement elementTitle, ref int nPage)
        {
            // Scans from pos for the next instrument start, trying the checks in a fixed order so
            // earlier kinds win: Edgar description, normal title, dear line, embedded title,
            // first-page header, special title, and, only at position 0, a first-page table title.
            // On success pos is the start provision, and elementTitle is set when the title is an
            // element inside it. When nothing is found, pos ends at the list count.
            elementTitle = null;

            bool bSuccess = false;

            Provision prov = null;

            while (pos < provList.Count)
            {
                prov = provList[pos];

                //Exclude the provisions inside 
                //a table cell
                //
                if (prov.IsTableProvision)
                {
                    // Table provisions are passed over before any search state is reset.
                    pos++;
                    continue;
                }

                // Resets and refills the shared search fields that the Check helpers read.
                ResetChildSearchVars();
                m_provPageFromStart = prov.PageFromDocStart;
                m_provPage = prov.Location.Page;
                // Pseudo instruments, provisions starting with a number, provisions on page nPage,
                // sub-documents and headers never start an instrument.
                if (IsNotNewInstrumentStart(provList, prov, ref nPage))
                {
                    pos++;
                    continue;
                }
                // On document page 1 with the option on, the four-argument form of IsAtTopOfPage
                // is used.
                if (m_provPageFromStart == 1 && m_checkIncompletionsAtFirstPage)
                {
                    bool t_Pagefeed = false;
                    m_top = provList.IsAtTopOfPage(pos, false, ref t_Pagefeed, true);
                }
                else
                {
                    m_top = provList.IsAtTopOfPage(pos);
                }
                // With multi-line headers enabled, a justified header subtitle not ending in a
                // stop-word colon counts as top of page when the provision before it is at the top
                // and is not main-numbered.
                if (!m_top && pos > 0 && Configuration.Configuration.Instance.MultiLineInstrumentHeaders && prov.IsJustified)
                {
                    if (!prov.EndsWithStopWordColon())
                    {
                        int prevPos = pos - 1;
                        if (provList.IsAtTopOfPageShort(prevPos) && prov.IsHeaderSubTitle)
                        {
                            //check primary paragraph of previous provision is not a main section
                            if (!provList[prevPos].IsMainNumeration)
                            {
                                m_top = true;
                            }
                        }
                    }
                }

                // EDGAR pseudo instrument start here
                if (CheckEdgarInstrumentStart(prov, out elementTitle, ref nPage))
                {
                    bSuccess = true;
                    break;
                }
                // Bottom-of-page and definition state are worked out only after the Edgar check,
                // which reads m_top alone.
                m_bottom = provList.IsAtBottomOfPageShort(pos);
                m_haveDef = prov.CanHaveDefinitions();
                // check normal instrument start
                if (CheckNormalInstrumentStart(provList, prov, ref pos, ref bIsTitle, ref nPage))
                {
                    // CheckNormalInstrumentStart may have moved pos back one to take in a
                    // preceding heading, so the checks below work from that position. A start that
                    // fails the signature-page test, lies in a table, or comes from an included
                    // template is skipped, and the scan continues.
                    if (!CheckIfItsValidInstrumentStart(provList, prov, ref pos))
                    {
                        pos++;
                        continue;
                    }
                    // Make sure the instrment title is not part of table. 
                    // if all conditions are passed, before entering the new instr,
                    // this prvision has to be checked,
                    // if its part of the table, it should not be consider as the new 
                    // instrument title.
                    if (prov.IsTableProvision)
                    {
                        pos++;
                        continue;
                    }

                    if (prov.isIncludeTemplateProvision)
                    {
                        pos++;
                        continue;
                    }
                    bSuccess = true;
                    break;
                }
                // check formal instrument start
                else if (CheckDearLineInstrumentStart(prov, ref bIsTitle, ref nPage))
                {
                    bSuccess = true;
                    break;
                }
                // check embedded instrument title start
                else if (CheckEmbeddedInstrumentStart(prov, ref elementTitle, ref nPage))
                {
                    // An embedded title carrying supplemented-prospectus jargon counts only when
                    // its provision is a header subtitle. On success, CheckEmbeddedInstrumentStart
                    // always sets a non-null title.
                    if (elementTitle.Provision.JargonList.ContainsJargonType(JargonTypes.SupplementedProspectusInstrumentJargon) &&
                        !elementTitle.Provision.IsHeaderSubTitle)
                    {
                        pos++;
                        continue;
                    }
                    // When the embedded title covers the whole provision, the provision itself is
                    // the title and no separate element is returned.
                    if (elementTitle != null && elementTitle.Location == prov.Location)
                    {
                        bIsTitle = true;
                        elementTitle = null;
                    }
                    bSuccess = true;
                    break;
                }
                // check first page header instrument start
                else if (CheckFirstPageHeaderInstrumentStart(prov, ref elementTitle, ref bIsTitle, ref nPage))
                {
                    bSuccess = true;
                    break;
                }
                // check special instruments start
                else if (CheckSpecialInstrumentStart(provList, prov, ref bIsTitle, ref nPage))
                {
                    bSuccess = true;
                    break;
                }

                // check first page table instrument start
                else if (pos == 0 && CheckFirstPageTableInstrumentStart(provList, prov, ref pos, ref bIsTitle, ref nPage))
                {
                    bSuccess = true;
                    break;
                }
                else
                {
                    pos++;
                }
            }
            return bSuccess;
        }

        private bool CheckIfItsValidInstrumentStart(ProvisionList provList, Provision prov, ref int pos)
        {
            // Rejects a start whose previous provision is on another page, not at a page top, and
            // is a header subtitle, when the signature section begins exactly one page after the
            // start and both provisions carry section-subsection jargon. Example: start on page 7
            // and signature on page 8 give 1, the only difference inside the accepted range.
            Provision signatureStartProv = provList.FindSignatureSectionStart();
            Provision prevProv = provList[pos - 1];
            if (signatureStartProv != null && prevProv != null)
            {
                bool bAtTopOfPage = provList.IsAtTopOfPage((pos - 1));
                if (prevProv.StartPage != prov.StartPage || prevProv.PageFromDocStart != prov.PageFromDocStart)
                {
                    if (!bAtTopOfPage)
                    {
                        if (prevProv.IsHeaderSubTitle)
                        {
                            if ((((signatureStartProv.PageFromDocStart - prov.PageFromDocStart) > 0 && (signatureStartProv.PageFromDocStart - prov.PageFromDocStart) < 2) ||
                                ((signatureStartProv.StartPage - prov.StartPage) > 0 && (signatureStartProv.StartPage - prov.StartPage) < 2)))
                            {
                                if (prevProv.JargonList.ContainsJargonType(JargonTypes.SectionSubsection) && prov.JargonList.ContainsJargonType(JargonTypes.SectionSubsection))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This function finds is provision new instrument title
        /// </summary>
        /// <param name="prov">Provision</param>
        /// <param name="bIsTitle">Is provision is instrument title</param>
        /// <returns>true if is provision is instrument title otherwise false </returns>
        public override bool IsNewChild(Provision prov, ref bool bIsTitle)
        {
            // A provision ending the recitals is never an instrument title, and bIsTitle is then
            // left unchanged.
            if (prov.IsEndOfRecitals())
            {
                return (false);
            }

            // Starts from normal-case instrument jargon. The match is then dropped for table
            // captions other than stock-conditions or exhibit titles, for the no-definitions line,
            // and for titles ending in a stop-word colon.
            if (prov.IsInstrumentTitle(JargonType.NormalCaseInstrumentJargon))
            {
                bIsTitle = true;
            }
            else
            {
                bIsTitle = false;
            }

            if ((bIsTitle && prov.IsTableCaption && !prov.IsInstrumentTitle(JargonTypes.OriStockAdditionalConditions) &&
                !prov.IsInstrumentTitle(JargonTypes.ExhibitJargon))
                || prov.IsInstrumentTitle(JargonTypes.Instmt2NoDefsLine))
            {
                bIsTitle = false;
            }

            if (bIsTitle && prov.EndsWithStopWordColon())
            {
                bIsTitle = false;
            }

            // When the IsAEContractExpressDocument option is set, instrument jargon found within
            // the location of the provision's first include-template element cancels the title.
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                if (prov.ceIncludeTemplate != null && prov.ceIncludeTemplate.Count > 0)
                {
                    JargonList jList = prov.JargonList;
                    int nPos = 0;
                    if (jList != null && jList.Count > 0)
                    {
                        Jargon jar = jList.FindAnyJargonWithinLocation(prov.ceIncludeTemplate.Head.Location, JargonType.NormalCaseInstrumentJargon, out nPos);

                        if (jar != null)
                        {
                            bIsTitle = false;
                        }
                    }
                }
            }
            return (bIsTitle);
        }
        #endregion
        /// <summary>
        /// This function finds pseudo instrument title
        /// </summary>
        /// <param name="provList">Provision List</param>
        /// <param name="pos">Position</param>
        /// <param name="nPage">Page</param>
        /// <returns>true if found pseudo instrument title otherwise false</returns>
        public override bool IsPseudoTitle(ProvisionList provList, ref int pos, ref int nPage)
        {
            // Decides whether the title at pos sits inside a numbered sequence. Walking forward,
            // each nearby non-embedded main-numbered provision is paired with main-numbered
            // provisions found walking back from pos. If the later one can follow the earlier as a
            // sibling with the same punctuation, and no nearer sibling lies between them, the
            // title is treated as embedded and true is returned.
            int nSubPragStart = 0;
            bool bIsStageLogged = Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE);
            // check argument
            if (pos == 0)
            {
                // A title at position 0 has nothing before it to pair with.
                return (false);
            }
            Provision prov = provList[pos];
            string strTitleText = string.Empty;
            if (bIsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE, "\n is  pseudoInstrTitle?:");
                strTitleText = prov.GetElementText();
                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "\n {0}", strTitleText);
                Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE, "\n --- end instr title text ---");
            }

            // check next provisions
            nSubPragStart = pos;
            int nPrevPage = nPage;
            int nPageCount = 0;
            // The forward and backward walks end when the position becomes -1. nPageCount counts
            // page changes among non-embedded provisions only.
            while (nSubPragStart != -1)
            {
                int nProvPos = nSubPragStart;
                Provision provNext = provList.MoveToNext(ref nSubPragStart);
                if (!provNext.IsEmbedded)
                {
                    int nProvPage = provNext.PageFromDocStart;
                    if (nProvPage != nPrevPage)
                    {
                        nPageCount++;
                    }

                    if (provNext.IsMainNumeration)
                    {
                        string strProvSectNumber = provNext.SectionJargonText;
                        // A forward candidate must be on page nPage, or within the page distance
                        // and at a page top, or carry section number text.
                        if (nProvPage == nPage ||
                            (
                              (nPageCount <= m_distanceFromPseudoInstrument && provList.IsAtTopOfPageShort(nProvPos))
                              || !string.IsNullOrEmpty(strProvSectNumber)
                            )
                           )
                        {
                            int nFirstPos = pos;
                            while (nFirstPos != -1)
                            {
                                int nProvPosFirst = nFirstPos;
                                Provision provPrevious = provList.MoveToPrev(ref nFirstPos);
                                if (!provPrevious.IsEmbedded && provPrevious.IsMainNumeration)
                                {
                                    // When the forward provision has section text, only a backward
                                    // one with identical text, compared ordinally, can pair with
                                    // it.
                                    if (!string.IsNullOrEmpty(strProvSectNumber))
                                    {
                                        string strsection = provPrevious.SectionJargonText;
                                        if (string.IsNullOrEmpty(strsection) ||
                                            0 != string.CompareOrdinal(strProvSectNumber, strsection))
                                        {
                                            continue;
                                        }
                                    }

                                    // HasPreSiblingAtDistance and HasPostSiblingAtDistance make
                                    // sure the pair is the closest one around the title.
                                    if ((provNext.CanBePostSiblingOf(provPrevious, false) &&
                                        provNext.NodeText.Punctuation == provPrevious.NodeText.Punctuation) &&
                                        !HasPreSiblingAtDistance(provList, pos, nSubPragStart, provNext) &&
                                        !HasPostSiblingAtDistance(provList, nProvPosFirst, pos, provPrevious))
                                    {
                                        if (bIsStageLogged)
                                        {
                                            Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                                        "{0} \n", strTitleText);
                                            Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                                        "{0} \n", provNext.GetElementText());
                                            Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                                                        "can Be Post Sibling Of \n");
                                            Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                                        "{0} \n", provPrevious.GetElementText());
                                            Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE, "--------------------");
                                        }
                                        // Provisions walked past between the title and the forward
                                        // sibling are marked as inside an embedded instrument.
                                        int nTmpPos = pos;
                                        while (nTmpPos != nSubPragStart)
                                        {
                                            if (nTmpPos == -1)
                                            {
                                                return (true);
                                            }
                                            Provision provTmp = provList.MoveToNext(ref nTmpPos);
                                            if (nTmpPos != nSubPragStart)
                                            {
                                                provTmp.IsInEmbeddedInstrument = true;
                                            }
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    // Gives up once the page changes exceed m_distanceFromPseudoInstrument, for
                    // example at the 26th change with the default of 25.
                    if (nPageCount > m_distanceFromPseudoInstrument)
                    {
                        return (false);
                    }
                    nPrevPage = nProvPage;
                }
            }
            return (false);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function checks nearest main numeration
        /// </summary>
        /// <param name="provList">provision list</param>
        /// <param name="StartPos">Start position</param>
        /// <param name="EndPos">End position</param>
        /// <param name="prov">provision</param>
        /// <returns>true if found otherwise false</returns>
        public bool HasPreSiblingAtDistance(ProvisionList provList, int startPos, int endPos, Provision prov)
        {
            // The endPos argument is ignored and recomputed from prov's index. The method walks
            // back from prov toward startPos looking for a main-numbered provision that prov could
            // follow as a sibling, requiring matching section text when prov has some.
            string provSectNumber = prov.SectionJargonText;
            endPos = provList.IndexOf(prov);
            int nFirstPos = endPos;
            while (nFirstPos != startPos)
            {
                Provision primary = provList.MoveToPrev(ref nFirstPos);
                if (!(primary.IsEmbedded) && (primary.IsMainNumeration))
                {
                    if (!string.IsNullOrEmpty(provSectNumber))
                    {
                        string sec1 = primary.SectionJargonText;
                        if (string.IsNullOrEmpty(sec1) || 0 != string.CompareOrdinal(provSectNumber, sec1))
                        {
                            continue;
                        }
                    }

                    if (prov.CanBePostSiblingOf(primary, false) && prov.NodeText.Punctuation == primary.NodeText.Punctuation)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This function checks post main numeration
        /// </summary>
        /// <param name="provList">provision list</param>
        /// <param name="StartPos">Start position</param>
        /// <param name="EndPos">End position</param>
        /// <param name="prov">provision</param>
        /// <returns>true if found otherwise false</returns>
        public bool HasPostSiblingAtDistance(ProvisionList provList, int startPos, int endPos, Provision prov)
        {
            // Walks forward from startPos to endPos looking for a main-numbered provision that
            // could follow prov as a sibling with the same punctuation, with the same section-text
            // rule as the backward search.
            string provSectNumber = prov.SectionJargonText;
            int nFirstPos = startPos;
            while (nFirstPos != endPos)
            {
                Provision primary = provList.MoveToNext(ref nFirstPos);
                if (!(primary.IsEmbedded) && (primary.IsMainNumeration))
                {
                    if (!string.IsNullOrEmpty(provSectNumber))
                    {
                        string sec1 = primary.SectionJargonText;
                        if (string.IsNullOrEmpty(sec1) || 0 != string.CompareOrdinal(provSectNumber, sec1))
                        {
                            continue;
                        }
                    }

                    if (primary.CanBePostSiblingOf(prov, false) && prov.NodeText.Punctuation == primary.NodeText.Punctuation)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function finds pseudoinstrument title
        /// </summary>
        public override void CheckForPseudoInstrumentTitle()
        {
            // Marks instrument titles that are pseudo instruments, which FindNextChildStart then
            // skips. With fewer than two titles nothing changes. If the first title carries
            // pseudo-instrument jargon, every later title is marked. Otherwise titles from the
            // third on are tested against CheckMinimalNumeration, and the Edgar check runs last.
            Provision prov = null;
            Provision nextProv = null;
            ProvisionList provList = ProvisionList;
            int nIndex = -1;
            int nPage = -1;
            int nNextPage = -1;
            int provIndex = -1;
            int nextProvIndex = -1;
            string provText;
            string nextProvText;
            ProvisionList instrTitles = GetInstrumentTitles();
            bool bIsStageLogged = Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE);
            if (instrTitles.IsEmpty)
            {
                return;
            }

            if (1 == instrTitles.Count)
            {
                instrTitles.Clear();
                return;
            }
            nIndex = 0;
            prov = instrTitles[nIndex];
            nIndex++;
            provIndex = provList.IndexOf(prov);
            int nOffset = -1;
            Jargon jargon;
            // a pseudo-instrument phrase at the start of the first title
            // marks all the following titles as pseudo instruments
            jargon = prov.JargonList.FindJargonTypeWithinLocation(prov.Location, JargonTypes.PseudoInstrument, out nOffset);

            // Requires the pseudo-instrument jargon's start word offset to be below 0 and the
            // title's location to be of provision type.
            if (jargon != null && jargon.Location.Start.OffsetWord < 0 && prov != null
                && LocationType.PROVISION == prov.Location.Type &&
                prov.Provision.JargonList.ContainsJargonTypeWithinLocation(prov.Location, JargonTypes.PseudoInstrument))
            {
                while (nIndex < instrTitles.Count)
                {
                    prov = instrTitles[nIndex];
                    nIndex++;
                    provIndex = provList.IndexOf(prov);
                    if (prov != null)
                    {
                        prov.IsPseudoInstrument = true;
                    }
                }
                return;
            }
            // This increment makes the loop below begin at the third title.
            nIndex++;
            while (nIndex < instrTitles.Count)
            {
                prov = instrTitles[nIndex];
                nIndex++;
                provIndex = provList.IndexOf(prov);
                if (nIndex < instrTitles.Count)
                {
                    nextProv = instrTitles[nIndex];
                    nPage = prov.PageFromDocStart;
                    nNextPage = nextProv.PageFromDocStart;
                    if (bIsStageLogged)
                    {
                        provText = prov.GetElementText();
                        nextProvText = nextProv.GetElementText();
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "current prov: {0}", provText);
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "next prov: {0}", nextProvText);
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "provPage: {0}", nPage);
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "nextProvPage: {0}", nNextPage);
                    }
                    // Example: titles on pages 10 and 12 differ by 2 and are tested further.
                    // Titles on pages 10 and 13 are tested only when the title has
                    // pseudo-instrument jargon.
                    if ((Math.Abs((nNextPage - nPage)) <= 2 ||
                        prov.IsInstrumentTitle(JargonType.PseudoInstrumentJargon)) &&
                        !prov.IsInstrumentTitle(JargonTypes.Numeration))
                    {
                        nextProvIndex = provList.IndexOf(nextProv);
                        if (CheckMinimalNumeration(provIndex, nextProvIndex))
                        {
                            // log
                            if (bIsStageLogged)
                            {
                                provText = prov.GetElementText();
                                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "pseudo title: {0}",
                                                             provText);
                            }

                            prov.IsPseudoInstrument = true;
                        }
                    }
                }
                else if (!prov.IsInstrumentTitle(JargonTypes.Numeration) &&
                    CheckMinimalNumeration(provIndex, -1))
                {
                    // log
                    if (bIsStageLogged)
                    {
                        provText = prov.GetElementText();
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "pseudo title: {0}",
                                                     provText);
                    }

                    // The last title is checked from its own index to the end of the list with
                    // endPos -1, which adds the two-page span test.
                    prov.IsPseudoInstrument = true;
                }
            }

            // identify filing-style titles as pseudo titles
            CheckForEdgarPseudoInstrs(provList);

            instrTitles.Clear();

        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function checks maximal number of numeration between instruments
        /// and checks for minimal numeration
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <returns></returns>
        public bool CheckMinimalNumeration(int startPos, int endPos)
        {
            // Tests the provisions from startPos up to endPos, or to the list end when endPos is
            // -1. Any of the following returns false at once: a dear line, a contents title,
            // section number text, a start quote at the provision start, a short provision whose
            // department-sign jargon is a capitalized term, or more than five numbered provisions.
            ProvisionList provList = ProvisionList;
            int countofprov = 0;
            // page number for MakrProvPage=0
            int nPage = -1;
            Provision prov = null;
            bool hasMainNumeration = false;
            int pos = startPos;
            while (pos != endPos && pos < provList.Count)
            {
                prov = provList[pos];
                pos++;
                // mark provPage
                if (-1 == endPos && nPage == -1)
                {
                    // The first page is recorded only when endPos is -1, which turns on the
                    // page-span test at the end.
                    nPage = prov.Location.Page;
                }
                // check dear line
                string strSecNumber = prov.SectionJargonText;
                if (prov.IsDearLine())
                {
                    return false;
                }
                if (prov.IsTitle(JargonTypes.TableOfContents, false))
                {
                    return false;
                }
                if (prov.IsNumbered)
                {
                    countofprov++;
                }
                // Example: the sixth numbered provision returns false immediately.
                if (countofprov > 5)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(strSecNumber))
                {
                    return false;
                }

                // check quotes
                JargonList jlist = prov.JargonList;
                MainElementList capsList = prov.CapitalizedTerms;
                Jargon quotes = jlist.FindJargonType(JargonTypes.StartQuote);
                Point startPoint = prov.Location.Start;
                if (quotes != null)
                {
                    if (quotes.Location.Start == startPoint)
                    {
                        return false;
                    }
                }
                // check department signs
                if (prov.GetWordCount() <= 2)
                {
                    Jargon pSign = jlist.FindJargonType(JargonTypes.CoverPageDepartmentSign);
                    if (pSign != null)
                    {
                        Location pLoc = pSign.Location;
                        if (capsList.ContainsLocation(pLoc))
                        {
                            return (false);
                        }
                    }
                }
                if (!hasMainNumeration)
                {
                    if (prov.IsMainNumeration)
                    {
                        hasMainNumeration = true;
                    }
                }
                if (pos == provList.Count)
                {
                    break;
                }
            }
            // With endPos -1, the first and last scanned provisions must also lie within two pages
            // of each other; for example, first on page 12 and last on page 15 gives false.
            if ((nPage != -1) && (prov != null))
            {
                int page = prov.Location.Page;
                return ((Math.Abs(page - nPage) <= 2) && (countofprov <= 5 || !hasMainNumeration));
            }
            return (countofprov <= 5 || !hasMainNumeration);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function is used to build the external list
        /// </summary>
        /// <returns>true if cross references found else false</returns>
        public bool BuildExternalList()
        {
            //make empty xrefs list 
            //collect the xrefs
            //now sort them.
            m_externalReferences.Clear();
            // The list is cleared first, so each call rebuilds it from the hierarchy before
            // sorting with CompareSecRefParts.
            DoOnChildren(SourceElementFunction.COLLECT_EXTERN, ExternalReferences);
            if (!ExternalReferences.IsEmpty)
            {
                SortExternalList();
                return true;
            }
            return false;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function is used to build the law reference list
        /// </summary>
        /// <returns>true if law refrences found else false</returns>
        public bool BuildLawReferencesList()
        {
            // Clear the law references list
            m_lawRefs.Clear();
            // Rebuilt from scratch on each call; returns true when any law reference was
            // collected.
            DoOnChildren(SourceElementFunction.BUILD_LAW_ARRAY, m_lawRefs);
            return (!(m_lawRefs.IsEmpty));
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// here mark all the important elements with unique bookmark
        /// </summary>
        /// <returns>true if bookmarks are inserted otherwise false</returns>
        public bool InsertDocumentBookmarks()
        {
            // Bookmarks hierarchy elements, error and phrase flags, skipped provisions, the first
            // child's provision, cover-page provisions and instrument-start provisions, in that
            // order, then writes the collected locations. Returns false only when the bookmark
            // file could not be written.
            Logger.Logger.Debug("Create bookmarks.");
            // bookmarking all elements in hierarchy
            DoOnChildren(SourceElementFunction.BOOKMARK);
            // insert DocumentWidePhrases & MasterTermPhrasesErrors
            m_errorFlagList.InsertBookmarks();
            //inserting MasterTermPhrases bookmarks
            m_phraseFlagList.InsertBookmarks();
            // insert skipped provisions
            SkippedProvisions.ForEach((provision) =>
            {
                provision.InsertProvisionBookmarks();
            });

            // bookmark starting document provision
            Document document = (Document)GetAncestor(SourceElementType.DOCUMENT);
            // The first child's own provision is bookmarked separately.
            if (document.Children != null && document.Children.Head != null && document.Children.Head.Provision != null)
            {
                document.Children.Head.Provision.InsertProvisionBookmarks();
            }
            // bookmark cover page
            if (CoverPageProvisions.Count > 0)
            {
                foreach (Provision prov in CoverPageProvisions)
                {
                    prov.InsertProvisionBookmarks();
                }
            }
            // Instrument start provisions are bookmarked here, along with the provisions linked
            // after each one up to the first already bookmarked node, such as footnotes just
            // inserted.
            ElementList elements = new ElementList();
            document.AddToList(elements, SourceElementType.INSTRUMENT, LocationType.NULL);
            foreach (Element element in elements)
            {
                if (element.Provision != null)
                {
                    element.Provision.InsertProvisionBookmarks();
                    // bookmark just inserted provision footnotes/endnotes
                    for (TreeNode node = element.Provision.Next; node != null && string.IsNullOrEmpty(node.Bookmark) && node.Provision != null; node = node.Next)
                    {
                        node.Provision.InsertProvisionBookmarks();
                    }
                }
            }

            Logger.Logger.Debug("DONE: Create bookmarks for els locations");
            // The stage event is sent only after a successful write.
            if (!InsertBookmarksFromList())
            {
                return (false);
            }
            DocumentWorkflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.BOOKMARK_DOC_RELATED, 0));
            Logger.Logger.Debug("Write bookmarks into bm file");
            return (true);
        }

        // 
        /// <summary>
        /// This function inserts the bookmarks of an element
        /// </summary>
        /// <param name="element">element</param>
        public void InsertBookmarks(Element element)
        {
            // Places an element's bookmark in the paragraph where it sits. Footnote provisions are
            // bookmarked through an end-of-page element and get no bookmark when none can be made;
            // sub-document provisions get none.
            Location l = element.Location;
            Provision prov = element.Provision;
            if (prov != null)
            {
                if (prov.IsFootNote)
                {
                    // create end-of-page element
                    element.CreateLastProvisionPageElement();
                    if (element.EndOfPageElement == null)
                    {
                        // this may happen, if we have, for example,
                        // a short provision with a short provision after footnote
                        return;
                    }
                }
                else
                {
                    if (prov.IsSubDocumentProvision)
                    {
                        // no bookmarks for this provision
                        return;
                    }
                }
            }
            int nPara;
            // With an end-of-page element, that element is bookmarked and its bookmark is copied
            // onto the original, so both share one.
            Element pageEl = element.EndOfPageElement;
            if (pageEl == null)
            {
                nPara = l.Start.OffsetParagraph;
            }
            else
            {
                nPara = pageEl.Location.Start.OffsetParagraph;
            }

            BookmarkParagraph bookmarkPara = BookmarkParagraphs.GetAt(nPara);
            if (pageEl == null)
            {
                bookmarkPara.InsertBookmarks(element);
            }
            else
            {
                bookmarkPara.InsertBookmarks(pageEl);
                element.Location.Bookmark = pageEl.Location.Bookmark;
            }
            // Insert Bookmarks in defined terms
            if (element.Location.Type == LocationType.DEFINITION)
            {
                // For definitions, the definition text is bookmarked in the same paragraph.
                // Outside Document mode, the end word of the last provision is set as well.
                Definition defEl = (Definition)element;
                MainElement defTextEl = defEl.DefinitionText;
                if (defTextEl != null)
                {
                    bookmarkPara.InsertBookmarks(defTextEl);
                }
                if (Configuration.Configuration.Instance.Mode != AnalyzerMode.Document)
                {
                    defEl.SetDTLLastProvEndWordBM();
                }

            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function finds the flag by error type
        /// </summary>
        /// <param name="flagList">Flag List</param>
        /// <param name="type">Error Type</param>
        /// <returns>number of flags in the flag list</returns>

        public int GetFlagListbyErrorType(ref FlagList flagList, FlagOptionType type)
        {
            // Appends to flagList without clearing it and returns its total count. Example: 2
            // entries already present plus 3 matches return 5. ALL_OTHERS takes every flag.
            foreach (Flag flag in m_errorFlagList)
            {
                if (null != flag)
                {
                    if (type == FlagOptionType.ALL_OTHERS || flag.GetFlagOptionType() == type)
                    {
                        flagList.Add(flag);
                    }
                }
            }
            return flagList.Count;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Serach for given sentence and paragraph in the provision list and if found returns it
        /// </summary>
        /// <param name="sentence"></param>
        /// <param name="paragraph"></param>
        /// <returns></returns>
        public Provision FindProvisionAtSentenceAndParagraph(int sentence, int paragraph)
        {
            // Builds a location at the given sentence and paragraph, then searches the candidates
            // in this order: sub-provisions, each instrument's start provision and the ones linked
            // after it, cover-page provisions, the cover-page title, the first child's provision,
            // and skipped provisions. The first non-embedded candidate containing the location
            // wins; the result is null when none does.
            Point tmpSp = new Point(true, paragraph, sentence, -1);
            Point tmpEp = new Point(false, paragraph, sentence, 0);
            Location tmpLoc = new Location(tmpSp, tmpEp);
            ElementList subProvs = new ElementList();
            AddToList(subProvs, SourceElementType.SUBPROVISION, LocationType.NULL);
            ElementList instruments = new ElementList();
            Provision curProv;
            AddToList(instruments, SourceElementType.INSTRUMENT, LocationType.NULL);
            try
            {
                // Entries whose type is DOCUMENT are dropped, leaving only instruments.
                instruments.RemoveAll((prov) => ((StorageSourceElement)prov).SourceElementType == SourceElementType.DOCUMENT);
                // An exception during this walk stops it but keeps the candidates already added.
                foreach (Element instr in instruments)
                {
                    if (instr.Provision != null && !subProvs.Contains(instr.Provision))
                    {
                        subProvs.Add(instr.Provision);
                        // Follows Next links until a node without a provision, or one whose
                        // provision is already listed.
                        for (TreeNode p = instr.Provision.Next;
                             p != null && p.Provision != null && !subProvs.Contains(p.Provision); p = p.Next)
                        {
                            subProvs.Add(p.Provision);
                        }
                    }
                }
            }
            catch
            { }
            curProv = null;
            subProvs.AddRange(CoverPageProvisions);
            if (CoverPageInstr != null && CoverPageInstr.Provision != null)
            {
                subProvs.Add(CoverPageInstr.Provision);
            }
            if (Children != null && Children.Head != null && Children.Head.Provision != null)
            {
                subProvs.Add(Children.Head.Provision);
            }
            subProvs.AddRange(SkippedProvisions);
            foreach (Provision prov in subProvs)
            {
                if (tmpLoc.ContainedIn(prov.Location))
                {
                    if (!(prov.IsEmbedded))
                    {
                        curProv = prov;
                        break;
                    }
                }
            }
            return (curProv);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This function converts the document to string
        /// </summary>
        /// <returns>document as a string</returns>
        public override string ToString()
        {
            // Lists only m_provisions, not the instrument tree.
            StringBuilder sb = new StringBuilder();
            sb.Append("DOCUMENT:\n\n");
            foreach (Provision prov in m_provisions)
            {
                sb.Append(prov.ToString());
            }
            return (sb.ToString());
        }


        /// <summary>
        /// MAKE_ERROR function runs with two parameters: error type (integer)
        /// and an element (String if Null, Main Element if Not)
        /// If the third paramater is included, then a cross reference is
        /// assumed. Element 3 will represent the destination.
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="errorList"></param>
        public void MakeError(ErrorType errorType, ElementList errorList)
        {
            // The flag is added through AddFlag together with m_oldErrorFlagList.
            Flag flag = new Flag(errorType, errorList);
            m_errorFlagList.AddFlag(m_oldErrorFlagList, flag);
        }

        public void MakeError(ErrorType errorType, Element elem)
        {
            // A single-element error passes null as the second element.
            MakeError(errorType, elem, null);
        }

        public void MakeError(ErrorType errorType, Element elem1, Element elem2)
        {
            Flag flag = new Flag(errorType, elem1, elem2);
            m_errorFlagList.AddFlag(m_oldErrorFlagList, flag);
        }

        /// <summary>
        /// This documents reference as array list
        /// </summary>
        /// <returns> true if all cross refernces are available in list otherwise false</returns>
        public bool PrepareLinkScreen()
        {
            // Rebuilds m_referencedFileList from the sorted external references. Each reference
            // text becomes a file entry, matched by text against the earlier entries so that a
            // file keeps its object across calls, and each reference is linked to its file.
            // Returns false when there are no external references.
            ElementList sortedExternalReferences = new ElementList();
            if (!SortExternalReferences(ref sortedExternalReferences))
            {
                return false;
            }
            ElementList existingFileList = new ElementList();
            // The earlier files are kept in existingFileList for matching, while the document list
            // is cleared and refilled with only the files referenced this time.
            existingFileList.CopyFrom(m_referencedFileList);
            m_referencedFileList.Clear();

            foreach (SectionReference externalElement in sortedExternalReferences)
            {
                string findbyText = externalElement.GetFullText();

                if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
                {
                    if (externalElement.Provision != null)
                    {
                        if (externalElement.Provision.ceVariableList.Count > 0)
                        {
                            // When a template variable starts in the same sentence at the word
                            // where the reference ends, and the reference text contains the
                            // variable text, that many characters are cut from the end. Example: a
                            // 20-character text with a 6-character variable keeps its first 14
                            // characters.
                            int externalElementEndPoint = externalElement.Location.End.OffsetWord;
                            int externalElementSentence = externalElement.StartPoint.OffsetSentence;
                            ElementList variableSentenceList = externalElement.Provision.ceVariableList;

                            if (variableSentenceList.Any(x => externalElementSentence == x.Location.Start.OffsetSentence
                                        && externalElementEndPoint == x.Location.Start.OffsetWord))
                            {
                                int indx = variableSentenceList.FindIndex(x => externalElementSentence == x.Location.Start.OffsetSentence
                                             && externalElementEndPoint == x.Location.Start.OffsetWord);
                                string variableText = variableSentenceList[indx].ToString();

                                if (findbyText.Length > variableText.Length && findbyText.Contains(variableText))
                                {
                                    findbyText = findbyText.Substring(0, (findbyText.Length - variableText.Length));
                                }
                            }
                        }
                    }
                }

                CrossReferencedFile element = new CrossReferencedFile(findbyText);

                if (externalElement.IsAttachmentReference)
                {
                    element.SetAttachmentFile();
                }

                int index = existingFileList.FindByText(element);

                // The attach-template mark goes on the existing file when there is one, otherwise
                // on the new entry.
                if (index != -1 && externalElement.IsAttachTemplate)
                {
                    existingFileList[index].IsAttachTemplate = true;
                }
                else if (index == -1 && externalElement.IsAttachTemplate)
                {
                    element.IsAttachTemplate = true;
                }

                if (index == -1)
                {
                    existingFileList.Add(element);
                    m_referencedFileList.Add(element);
                    externalElement.ReferencedFile = element;
                }
                else
                {
                    // A known file takes the new DocumentName and is added to the document list
                    // only once; later references reuse that entry.
                    CrossReferencedFile existingFile = (CrossReferencedFile)existingFileList[index];
                    existingFile.DocumentName = element.DocumentName;
                    element = null;
                    index = m_referencedFileList.FindByText(existingFile);
                    if (index == -1)
                    {
                        m_referencedFileList.Add(existingFile);
                        externalElement.ReferencedFile = existingFile;
                    }
                    else
                    {
                        CrossReferencedFile docElement = (CrossReferencedFile)m_referencedFileList[index];
                        externalElement.ReferencedFile = docElement;
                    }
                }
            }

            m_referencedFileList.RemovePluralsFromDocRefList();
            return true;
        }

        /// <summary>
        /// This function clears the document
        /// clears the anitcipated links
        /// </summary>
        public void ClearDocument()
        {
            // Empties every instance list and detaches instruments and sub-instruments. It clears
            // the provisions they hold, along with the deleted and recital provisions, and empties
            // the thread-static lists in place rather than replacing them.
            m_criticalItems.Clear();
            m_tempAlienDtList.Clear();
            m_tempAlienSecRefList.Clear();
            m_externalReferences.Clear();
            m_lawRefs.Clear();
            m_referencedFileList.Clear();
            m_tables.Clear();
            m_FirstPageHeaderProv = null;
            m_edgarDocHeaderList.Clear();
            m_bookmarkParagraphs.Clear();
            m_errorFlagList.Clear();
            m_oldErrorFlagList.Clear();
            m_phraseFlagList.Clear();
            m_suppressDTFlag.Clear();
            m_userMasterPhrases.Clear();
            m_nocounts.Clear();
            m_masterPhrases.Clear();
            // iterate through instruments
            // instr delete links to all sources
            for (Instrument instr = (Instrument)GetChild(0); instr != null; instr = (Instrument)instr.Next)
            {
                // Each instrument clears its own links before its sub-instrument hierarchies are
                // destroyed. Every child must be an Instrument, and every grandchild a
                // SubInstrument, for the casts to succeed.
                instr.ClearInstrument();
                // iterate through sub instruments
                // clear provisions
                // delete marked provisions
                for (SubInstrument subInstr = (SubInstrument)instr.GetChild(0); subInstr != null;
                     subInstr = (SubInstrument)subInstr.Next)
                {
                    // NOTE: we destroy subinstrument hierarchy to delete all links connected with this objects
                    subInstr.DestroyHierarchy();
                    ProvisionList provList = subInstr.ProvisionList;
                    if (provList != null)
                    {
                        foreach (Provision prov in provList)
                        {
                            prov.ClearProvision();
                        }
                        provList.Clear();
                    }
                }
            }
            // clearn cover page provisions
            foreach (Provision prov in m_deletedProvisions)
            {
                prov.ClearProvision();
            }
            m_deletedProvisions.Clear();
            // clean recitals
            foreach (Provision t_Pro in m_recitalProvisions)
            {
                t_Pro.ClearProvision();
            }
            m_recitalProvisions.Clear();
            // clear master provision lists
            m_provisions.Clear();
            m_provisionLists.Clear();
            // clear date references
            datesReferencesList.Clear();
            //clear signature reference lists
            SignatureReferenceDocList.Clear();
            // clear bookmark flag
            bookmarkedSecRefList.Clear();
            // clear cross reference map
            crossRefsWithSecTitles.Clear();
            // clear cross references
            nonBookmarkedCrossRefsWithSecTitles.Clear();
            // clear orphaned links
            orphanedCrossReferences.Clear();
            // clear cover page
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Document && CoverPageInstr != null)
            {
                // Cover-page state is cleared only in Document mode, the only mode in which
                // CleanCoverPageInstruments sets CoverPageInstr.
                CoverPageInstr.PartyInstrumentAttributesInCurrentInstr.Clear();
                CoverPageProvisions.Clear();
                CoverPageInstr.ClearInstrument();
            }
            //clear ignored provision list
            AnalysisIgnoredProvs.Clear();
            SkippedProvisions.Clear();
            ExtraOpenissuesProvs.Clear();
        }

        /// <summary>
        /// This function checks whether the instrument title is part of a list of titles
        /// </summary>
        /// <param name="provList">Prov List</param>
        /// <param name="pos">position</param>
        /// <param name="nPage">page</param>
        /// <returns>true if is instrument title</returns>
        protected override bool IsTitlePartOfListOfTitles(ProvisionList provList, ref int pos, ref int nPage)
        {
            // Decides whether the title at pos opens a list of titles rather than an instrument.
            // It walks the following title-like provisions, skipping blank ones, and counts those
            // with numeration jargon and those without. The walk stops at a non-title, or at an
            // exhibit caption whose successor starts more than 100 paragraphs later. Returning
            // false restores pos and nPage.
            bool bIsTitle = false;
            int nFileEnd = pos;
            int nFileStart = pos;
            int nStartPage = nPage;
            int instrTitles = 0;
            int nPrimaryProain = 0;
            ProvisionList capTitleProv = new ProvisionList();

            pos += 1;
            nFileStart = pos;
            Provision nextProv = provList.ElementAt(pos);
            int nInstrTitlesCount = 0;
            while (pos < provList.Count)
            {
                if (!nextProv.IsContentBearing())
                {
                    nFileStart = pos;
                    pos += 1;
                    nextProv = provList.ElementAt(pos);
                    continue;
                }
                if (!IsNewChild(nextProv, ref bIsTitle) &&
                    !IsSpecialInstrumentTitle(nextProv, ref bIsTitle) &&
                    !nextProv.IsLikeTitle())
                {
                    break;
                }
                Jargon delimiter = nextProv.JargonList.FindJargonType(JargonTypes.Numeration);
                if (delimiter != null)
                {
                    capTitleProv.Add(nextProv);
                    instrTitles++;
                }
                else
                {
                    nPrimaryProain++;
                }

                nInstrTitlesCount++;



                nPage = nextProv.Location.Page;
                int firstCount = nextProv.Location.Start.OffsetParagraph;
                bool IsExhibit = nextProv.IsTableCaption && nextProv.IsInstrumentTitle((JargonTypes.ExhibitJargon));
                nFileStart = pos;
                pos += 1;
                nextProv = provList.ElementAt(pos);

                if (nextProv != null && IsExhibit && (nextProv.Location.Start.OffsetParagraph - firstCount) > 100)
                {
                    break;
                }
            }
            int maxInsTitlesInRow = 0;
            // The threshold is m_maxInstmtTitlesInRow when the numbered and unnumbered counts
            // differ, and m_maxAEWInstmtTitles when they are equal. The expected page span follows
            // the same split.
            if (instrTitles != nPrimaryProain)
            {
                maxInsTitlesInRow = m_maxInstmtTitlesInRow;
            }
            else
            {
                maxInsTitlesInRow = m_maxAEWInstmtTitles;
            }
            int pages = 0;
            if (instrTitles == nPrimaryProain)
            {
                pages = instrTitles;
            }
            else
            {
                pages = nInstrTitlesCount;
            }



            // A list needs enough titles, more than two numbered ones, and a page span other than
            // one title per page. Example: five numbered titles starting and ending on page 2 give
            // a span of 0 against an expected 4, so they form a list.
            if (nInstrTitlesCount >= maxInsTitlesInRow && (nPage - nStartPage != pages - 1) && instrTitles > 2)
            {
                // When unnumbered titles outnumber numbered ones by exactly one, and the provision
                // after the run is an unnumbered new title at a page top, pos moves to it and
                // nPage drops by one.
                if (nFileStart < provList.Count && nFileStart != nFileEnd && instrTitles + 1 == nPrimaryProain && provList.IsAtTopOfPage(nFileStart))
                {
                    Provision nextTab = provList[nFileStart];
                    JargonList jargon = nextTab.JargonList;
                    if (IsNewChild(nextTab, ref bIsTitle) && !jargon.ContainsJargonType(JargonTypes.Numeration))
                    {
                        pos = nFileStart;
                        nPage -= 1;
                    }
                }
                try
                {
                    // If every numbered title is justified and no two in a row share a page, the
                    // run is taken as one title per page and false is returned.
                    if (capTitleProv.All(x => x.Provision.IsJustified))
                    {
                        int lastPage = 0;
                        bool samePageFound = false;

                        foreach (Provision prov in capTitleProv)
                        {
                            if (lastPage > 0 && lastPage == prov.Location.Page)
                            {
                                samePageFound = true;
                                if (samePageFound)
                                {
                                    break;
                                }
                            }
                            lastPage = prov.Location.Page;
                        }
                        if (!samePageFound)
                        {
                            pos = nFileEnd;

                            nPage = nStartPage;

                            return false;

                        }
                    }
                    else
                    {
                        // Otherwise, when the unjustified numbered titles all share one page and
                        // every numbered title on the first title's page has numeration jargon,
                        // pos and nPage move to a title on that page, picked by the count of
                        // unjustified titles.
                        int lastPage = 0;
                        bool allOnSamePage = true;

                        List<Provision> justifiedProvList = capTitleProv.FindAll(x => { return !x.Provision.IsJustified; });
                        int firstPage = capTitleProv[0].Location.Page;
                        List<Provision> samePageProvsList = capTitleProv.FindAll(x => { return x.Provision.Location.Page == firstPage; });


                        foreach (Provision prov in justifiedProvList)
                        {
                            if (lastPage > 0 && lastPage != prov.Location.Page)
                            {
                                allOnSamePage = false;
                                break;
                            }
                            lastPage = prov.Location.Page;
                        }
                        if (allOnSamePage)
                        {
                            if (samePageProvsList.All(y => y.Provision.JargonList.Any(z => ((Jargon)z).HasType(JargonTypes.Numeration))))
                            {
                                pos = provList.FindIndex(x => x.Provision == samePageProvsList[justifiedProvList.Count - 1]);
                                nPage = provList.Find(x => x.Provision == samePageProvsList[justifiedProvList.Count - 1]).Location.Page;
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }
                // An exception in the checks above falls through to true.
                return true;
            }
            else
            {
                // Not a list: pos and nPage are restored, so the caller sees them unchanged.
                pos = nFileEnd;
                nPage = nStartPage;
                return false;
            }
        }

        /// <summary>
        /// Does nothing at the document level.
        /// </summary>
        protected override void ClearIntermediateLists()
        { }


        #region .. Private Methods ...............................................
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Initializes the configurable vars.
        /// </summary>
        private void InitConfigurableVars()
        {
            // Reads each tuning value with the current field as the fallback, so the field
            // initializers act as defaults.
            m_specialInstrmTitleLength = Configuration.AnalyzerParameter.GetValue("Instrument Identification:MaxSpecialInstmtTitleLength", m_specialInstrmTitleLength);
            m_firstPageParameter = Configuration.AnalyzerParameter.GetValue("Instrument Identification:FindFirstPageParameter", m_firstPageParameter);
            m_edgarDocLenShort = Configuration.AnalyzerParameter.GetValue("Document Analysis:EdgarDocLenShort", m_edgarDocLenShort);
            m_edgarDocLenLong = Configuration.AnalyzerParameter.GetValue("Document Analysis:EdgarDocLenLong", m_edgarDocLenLong);
            m_edgarMatchesNumShort = Configuration.AnalyzerParameter.GetValue("Document Analysis:EdgarMatchesNumShort", m_edgarMatchesNumShort);
            m_edgarMatchesNumLong = Configuration.AnalyzerParameter.GetValue("Document Analysis:EdgarMatchesNumLong", m_edgarMatchesNumLong);
            m_edgarMatchesPageLimit = Configuration.AnalyzerParameter.GetValue("Document Analysis:EdgarMatchesPageLimit", m_edgarMatchesPageLimit);

            if (!IsRegularReportMode)
            {
                m_distanceFromPseudoInstrument = Configuration.AnalyzerParameter.GetValue("Instrument Identification:DistanceFromPseudoInstrument", m_distanceFromPseudoInstrument);
            }
            else
            {
                // Regular-report mode reads a separate key whose fallback is 50 rather than the
                // field's value.
                m_distanceFromPseudoInstrument = Configuration.AnalyzerParameter.GetValue("Instrument Identification:10KDistanceFromPseudoInstrument", 50);
            }
            m_checkIncompletionsAtFirstPage = Configuration.AnalyzerParameter.GetValue("Instrument Identification:CheckIncompletionsAtFirstPage", m_checkIncompletionsAtFirstPage);
            m_maxInstmtTitlesInRow = Configuration.AnalyzerParameter.GetValue("Instrument Identification:MaxInstmtTitlesInRow", m_maxInstmtTitlesInRow);
            m_maxAEWInstmtTitles = Configuration.AnalyzerParameter.GetValue("Instrument Identification:MaxAEWInstmtTitles in Row", m_maxAEWInstmtTitles);
            m_defTerms = Configuration.AnalyzerParameter.GetValue("Processes:Defined Terms", m_defTerms);
            m_phrases = Configuration.AnalyzerParameter.GetValue("Document Analysis:Phrases On", m_phrases);
            m_flagIncompletions = Configuration.AnalyzerParameter.GetValue("Make Flags:oiss", m_flagIncompletions);
            // The copy keeps the configured value before phrases force flagging on. Example:
            // phrases on and oiss off leave m_flagIncompletions true and the copy false.
            m_flagIncompletionsCopy = m_flagIncompletions;
            if (m_phrases && !m_flagIncompletions)
            {
                m_flagIncompletions = true;
            }
            // Read into m_refHyperlinksInfo with false as the fallback.
            m_refHyperlinksInfo = Configuration.AnalyzerParameter.GetValue("License:refHyperlinks", false);
            m_sortCrossDocRefs = Configuration.AnalyzerParameter.GetValue("Document Analysis:Sort Cross Docs", m_sortCrossDocRefs);
            m_minLongDocWords = Configuration.AnalyzerParameter.GetValue("Document Analysis:Minimal Long Document Words", m_minLongDocWords);
            m_distanceFromTableCaption = Configuration.AnalyzerParameter.GetValue("Document Analysis:Distance From Caption To Table", m_distanceFromTableCaption);
        }

        /// <summary>
        /// Resets the child search vars.
        /// </summary>
        private void ResetChildSearchVars()
        {
            // Clears the shared search fields, so nothing from the previous provision reaches the
            // Check helpers.
            m_provPageFromStart = m_provPage = 0;
            m_top = m_bottom = m_haveDef = m_isWithinTheFirstDocTags = false;
        }

        /// <summary>
        /// DOCUMENT-matching route
        /// </summary>
        /// <param name="provList">Provision List </param>
        private void MatchTableNoticeProvisions(ProvisionList provList)
        {
            // something is wrong
            if (provList.IsEmpty)
            {
                // Finds the first notice-section title that starts a notice section itself,
                // through the next provision, or through a following run of embedded provisions.
                // The table provisions after it are turned back into normal provisions when
                // CheckForNotices accepts them.
                return;
            }
            int pos = 0;

            Provision prov;
            Provision nextProv;

            for (; pos < provList.Count; pos++)
            {
                prov = provList[pos];
                nextProv = null;
                if (prov.CanBeNoticeSectionTitle())
                {
                    // UpperBound is the last valid index, so a next provision exists only before
                    // it.
                    if (pos < provList.UpperBound)
                    {
                        nextProv = provList[pos + 1];
                    }
                    if (prov.CanBeNoticeSectionStart() || (nextProv != null && nextProv.CanBeNoticeSectionStart()))
                    {
                        break;
                    }
                    if (nextProv != null && nextProv.IsEmbedded)
                    {
                        bool bNotice = false;
                        //Once we receive prov with first signature line. 
                        //May be the prov is like "-----" or "By___"
                        //If its not notice Title and 
                        //First signature line has jargon 52 then its a notice provision.
                        for (int i = pos + 1; i < provList.Count; i++)
                        {
                            nextProv = provList[i];
                            if (!nextProv.IsEmbedded)
                            {
                                break;
                            }
                            if (nextProv.CanBeNoticeSectionStart())
                            {
                                bNotice = true;
                                break;
                            }
                        }
                        if (bNotice)
                        {
                            break;
                        }
                    }
                }
            }

            // A title at index 0, or no title found, leaves the list unchanged.
            if (pos <= 0 || pos >= provList.Count)
            {
                return;
            }
            Provision noticeProv = provList[pos];
            ProvisionList noticeProvsList = new ProvisionList();
            // The title itself is collected only when it is also a notice start and a table
            // provision; otherwise collecting begins after it.
            if (!(noticeProv.CanBeNoticeSectionTitle() && noticeProv.CanBeNoticeSectionStart() && noticeProv.IsTableProvision))
            {
                pos++;
            }
            for (; pos < provList.Count; pos++)
            {
                noticeProv = provList[pos];
                bool bJarg67 = false;
                // A contents-title provision whose hyperlinks cover it does not end the run,
                // though it is not collected.
                if (noticeProv.JargonList.ContainsJargonType(JargonTypes.TocTitle))
                {
                    if (noticeProv.HyperLinks.ContainsElementWithin(noticeProv) || noticeProv.HyperLinks.ContainsElement(noticeProv))
                    {
                        bJarg67 = true;
                    }
                }
                if (noticeProv.IsTableProvision)
                {
                    noticeProvsList.Add(noticeProv);
                }
                else if (!bJarg67)
                {
                    break;
                }
            }
            if (noticeProvsList.IsEmpty)
            {
                return;
            }
            // Only TABLE provisions change type; the local list is then cleared.
            if (noticeProvsList.Count > 0 && noticeProvsList.CheckForNotices())
            {
                foreach (Provision nProv in noticeProvsList)
                {
                    if (nProv.ProvisionType == ProvisionType.TABLE)
                        nProv.ProvisionType = ProvisionType.NORMAL;
                }
                noticeProvsList.Clear();
            }
            return;
        }

        /// <summary>
        /// Removes the Financial Interpretive etc sections from the provision lists.
        /// </summary>
        /// <param name="provList">Provision List </param>
        private void MatchTableFinancialsProvisions(ProvisionList provList)
        {
            // something is wrong
            if (provList.IsEmpty)
            {
                return;
            }

            // Top-of-page table provisions titled as interpretive responses are turned into normal
            // provisions. Nothing is removed from the list.
            for (int pos = 0; pos < provList.Count; pos++)
            {
                Provision prov = provList[pos];
                if (provList.IsAtTopOfPage(pos))
                {
                    if (prov.IsInstrumentTitle(JargonTypes.InterpretiveResponse))
                    {
                        if (prov.ProvisionType == ProvisionType.TABLE)
                        {
                            prov.ProvisionType = ProvisionType.NORMAL;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears the header-subtitle mark on lines that match one of three patterns: a prospectus
        /// header phrase followed by a date in the same sentence, a provision that is exactly its
        /// first date, or text starting with '(' and ending with ']'. Dates are found for every
        /// provision along the way.
        /// </summary>
        private void RemoveProspectusHeaders(ProvisionList provList)
        {
            string t_MixedErrorTxt = string.Empty;
            Jargon JargDate = null;
            int nSubPragLeftOver = -1;
            Element elDate = null;
            foreach (Provision prov in provList)
            {
                prov.GetElementText(out t_MixedErrorTxt);
                DatesFinder t_DatesFinder = new DatesFinder(prov);
                t_DatesFinder.FindDates();
                JargDate = prov.JargonList.FindJargonTypeWithinLocation(prov.Location, JargonTypes.ProspectusHeader, out nSubPragLeftOver);
                if (JargDate != null)
                {
                    elDate = prov.Dates.FindElementOfTypeFromInSameSent(LocationType.DATE, JargDate.Location.End);
                }
                if (JargDate != null && elDate != null)
                {
                    prov.IsHeaderSubTitle = false;
                }

                DateList Dates = prov.Dates;
                if (!Dates.IsEmpty)
                {
                    prov.IsDate();
                    Date D = Dates.Head;
                    Point PointProvStart = prov.Location.Start;
                    Point PointProvEnd = prov.Location.End;
                    Point PrStart = D.Location.Start;
                    Point PrEnd = D.Location.End;
                    if ((PointProvStart == PrStart) && (PointProvEnd == PrEnd))
                    {
                        prov.IsHeaderSubTitle = false;
                    }
                }
                if (StringUtil.StartsWith(t_MixedErrorTxt, '(') && StringUtil.EndsWith(t_MixedErrorTxt, ']'))
                {
                    prov.IsHeaderSubTitle = false;
                }
            }
        }


        /// <summary>
        /// Marks instrument starts inside an Edgar-style filing as pseudo instruments. For each
        /// Edgar title, it scans from the next instrument start over at most 25 document pages,
        /// recording instrument starts and counting unnumbered header subtitles of the same title
        /// type. Once the count reaches requiredMatches, every recorded start is marked.
        /// </summary>
        private void CheckForEdgarPseudoInstrs(ProvisionList provList)
        {
            int pos = -1;
            int edgarPos = -1;
            Provision edgarProv = null;
            Provision prov = null;
            Provision firstProv = null;
            JargonTypes titleType = JargonTypes.None;
            int matchCount = 0;
            int nProvPage;
            int startPage;
            int startCount = 0;
            int requiredMatches;
            List<Provision> instrStarts = new List<Provision>();
            bool logStage = Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE);
            prov = GetNextInstrument(provList, ref pos);
            if (prov == null)
            {
                return;
            }

            // Example with the defaults: a 2-page document needs 2 matching titles, and a 3-page
            // one needs 3.
            if (NumberOfPagesInDoc <= m_edgarDocLenShort)
            {
                requiredMatches = m_edgarMatchesNumShort;
            }
            else
            {
                requiredMatches = m_edgarMatchesNumLong;
            }

            if (logStage)
            {
                Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                        "CheckForEdgarPseudoInstrs: getting next Edgar instr");
            }

            edgarProv = GetNextEdgarInstrument(provList, prov, ref pos);

            while (edgarProv != null)
            {
                if (logStage)
                {
                    string str = edgarProv.GetElementText();
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                  "  CheckForEdgarPseudoInstrs: working on Edgar instr:  {0}",
                                                  str);
                }
                // Maps the Edgar title's jargon to the title type looked for below. A title
                // matching none of the four throws and aborts the analysis.
                if (edgarProv.IsInstrumentTitle(JargonTypes.ProspectusInstrumentJargon))
                {
                    titleType = JargonTypes.ProspectusTitle;
                }
                else if (edgarProv.IsInstrumentTitle(JargonTypes.SupplementToProspectusInstrumentJargon))
                {
                    titleType = JargonTypes.SupplementToProspectusTitle;
                }
                else if (edgarProv.IsInstrumentTitle(JargonTypes.SupplementedProspectusInstrumentJargon))
                {
                    titleType = JargonTypes.SupplementedProspectusTitle;
                }
                else if (edgarProv.IsInstrumentTitle(JargonTypes.Prospectus424InstrumentJargon))
                {
                    titleType = JargonTypes.Prospectus424Title;
                }
                else
                {
                    string errorMsg =
                        "Error: Non Edgar instrument type, should not be here:  " + edgarProv.ToString();
                    Logger.Logger.Error(errorMsg);
                    throw new GeneralAnalyzerException(errorMsg);
                }

                matchCount = 0;
                if (logStage)
                {
                    Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                            "  CheckForEdgarPseudoInstrs: getting next instr");
                }
                prov = GetNextInstrument(provList, ref pos);
                if (prov == null)
                {
                    break;
                }

                firstProv = prov;
                edgarPos = pos;

                nProvPage = prov.PageFromDocStart;
                startPage = nProvPage;

                // The window is measured in document pages from the first scanned provision;
                // starting on page 10, provisions up to page 35 are scanned.
                while (nProvPage - startPage <= 25)
                {
                    if (logStage)
                    {
                        string str = prov.GetElementText();
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                      "considering prov: {0}", str);
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                      "prov page: {0}", nProvPage);
                    }

                    if (IsInstrumentStart(prov, pos))
                    {
                        if (logStage)
                        {
                            Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                                    "  CheckForEdgarPseudoInstrs: prov is start of instr: ");
                        }
                        // Inserting at startCount appends, keeping the starts in scan order.
                        instrStarts.Insert(startCount, prov);
                        startCount++;
                    }
                    if (prov.IsHeaderSubTitle && !prov.IsNumbered && !prov.HasNumberAtStart() &&
                        prov.IsInstrumentTitle(titleType))
                    {
                        if (logStage)
                        {
                            Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                                    "  CheckForEdgarPseudoInstrs: Prov type matches Edgar instr type");


                        }
                        matchCount++;
                    }

                    if (matchCount >= requiredMatches)
                    {
                        for (int i = 0; i < startCount; i++)
                        {
                            if (logStage)
                            {
                                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                              "CheckForEdgarPseudoInstrs: flagging pseudo instr: {0}",
                                                              instrStarts[i].GetElementText());
                            }
                            instrStarts[i].IsPseudoInstrument = true;
                        }
                        break;
                    }
                    pos++;
                    if (pos == provList.Count)
                    {
                        if (logStage)
                        {
                            Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                                    "  CheckForEdgarPseudoInstrs: break prov loop, no more provs");
                        }
                        break;
                    }

                    prov = provList[pos];
                    nProvPage = prov.PageFromDocStart;
                }
                // Reaching the list end ends the whole search.
                if (pos == provList.Count)
                {
                    break;
                }
                startCount = 0;
                // After a match, the same Edgar title is kept and the search continues from the
                // current position. Otherwise the next Edgar title is looked for from the first
                // provision scanned.
                if (matchCount < requiredMatches)
                {
                    edgarProv = GetNextEdgarInstrument(provList, firstProv, ref edgarPos);
                }
            } //while(edgarProv != null)
            if (logStage)
            {
                Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                        "  CheckForEdgarPseudoInstrs: break Edgar instr loop");
            }
        }

        /// <summary>
        /// Starts at prov, or at the next instrument start when prov is null, and walks instrument
        /// starts until one has a prospectus instrument title. Returns null when the starts run
        /// out.
        /// </summary>
        private Provision GetNextEdgarInstrument(ProvisionList provList, Provision prov, ref int pos)
        {
            Provision prov1 = prov;
            bool found = false;

            if (prov1 == null)
            {
                prov1 = GetNextInstrument(provList, ref pos);
            }

            while (!found && prov1 != null)
            {
                if (prov1.IsInstrumentTitle(JargonType.ProspectusInstrumentJargon))
                {
                    found = true;
                    break;
                }
                if (pos == -1)
                {
                    prov1 = null;
                    break;
                }
                prov1 = GetNextInstrument(provList, ref pos);
            } //while (!found && prov1 != null)

            if (Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE))
            {
                if (prov1 != null)
                {
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                 "GetNextEdgarInstr: returns: : {0}",
                                                 prov1.GetElementText());
                }
                else
                {
                    Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                           "GetNextEdgarInstr: returns NULL");
                }
            }
            return (prov1);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This functions returns the list of instrument titles in the document
        /// </summary>
        /// <returns>list of instrument title provisions</returns>
        private ProvisionList GetInstrumentTitles()
        {
            // Collects every instrument start of the document's own list in order, calling
            // GetNextInstrument from position -1.
            ProvisionList retVals = new ProvisionList();
            ProvisionList provList = ProvisionList;
            Provision prov = null;
            int pos = -1;
            prov = GetNextInstrument(provList, ref pos);
            while (prov != null)
            {
                retVals.Add(prov);
                prov = GetNextInstrument(provList, ref pos);
            }
            return retVals;
        }

        /// <summary>
        /// pos -1 means begin at index 0; otherwise the search starts after pos. Returns the first
        /// instrument start found, or null with pos equal to the count.
        /// </summary>
        private Provision GetNextInstrument(ProvisionList provList, ref int pos)
        {
            Provision prov = null;
            bool logStage = Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE);
            if (logStage)
            {
                Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE, "GetNextInstr: looking for next instr");
            }
            if (pos == -1)
            {
                pos = 0;
            }
            else
            {
                pos++;
            }
            while (pos < provList.Count)
            {
                prov = provList[pos];
                if (IsInstrumentStart(prov, pos))
                {
                    break;
                }
                pos++;
            }
            if (pos == provList.Count)
            {
                prov = null;
            }
            if (logStage)
            {
                if (prov != null)
                {
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "  GetNextInstrument returns: {0}",
                        prov.GetElementText());
                }
                else
                {
                    Logger.Logger.LogStage(LogStage.INSTR_FINDER_VERBOSE,
                                           "GetNextInstrument returns NULL");
                }
            }
            return prov;
        }

        /// <summary>
        /// Stand-alone form of the start checks, used for title collection. Numbered provisions,
        /// provisions on document page 0 and sub-documents are rejected. Normal titles, dear lines,
        /// embedded titles at a page top, and special titles not at a page bottom are accepted
        /// unless IsTitlePartOfListOfTitles finds a list. pos is a copy, so moves made by that call
        /// do not reach the caller.
        /// </summary>
        private bool IsInstrumentStart(Provision prov, int pos)
        {
            bool logStage = Logger.Logger.IsStageLogged(LogStage.INSTR_FINDER_VERBOSE);
            ProvisionList ProvList1 = ProvisionList;
            MainElement elTitle = null;
            // Starts at 0 and may be changed through ref by IsTitlePartOfListOfTitles or
            // IsSpecialInstrumentStart, so later checks in this call see the changed page.
            int nPageDef = 0;
            bool bAtTopOfPage = false;
            bool bDefn = false;
            bool bIsTitle = false;
            bool bAtBottomOfPage = false;

            if (logStage)
            {
                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "IsInstrumStart: prov is:  {0}",
                                             prov.GetElementText());
                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "IsInstrumStart: title:  {0}",
                                             prov.IsTitle(JargonType.InstrumentTitleJargon));
                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE, "IsInstrumStart: hdr:  {0}",
                                             prov.IsHeaderSubTitle);
            }

            // don't look at numbered provisions
            if (prov.IsNumbered && prov.HasNumberAtStart())
            {
                if (logStage)
                {
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                 "IsInstrumStart: NO - prov is numbered");
                }
                return false;
            }

            // don't look on first page
            if (prov.PageFromDocStart == nPageDef)
            {
                if (logStage)
                {
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                "IsInstrumStart: NO - prov is on same page as doc start");
                }
                return false;
            }

            // don't look at sub-documents
            if (prov.ProvisionType == ProvisionType.SUB_DOCUMENT)
            {
                if (logStage)
                {
                    Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                 "IsInstrumStart: NO - prov is SUB_DOCUMENT_PROVISION");
                }
                return false;
            }

            // Uses the document's own ProvisionList, which is the list GetInstrumentTitles walks.
            bAtTopOfPage = ProvList1.IsAtTopOfPage(pos);
            bAtBottomOfPage = ProvList1.IsAtBottomOfPageShort(pos);
            bDefn = prov.CanHaveDefinitions();
            if (bAtTopOfPage && !bDefn && !prov.Equals(FirstPageHeaderProvision) && IsNewChild(prov, ref bIsTitle))
            {
                if (IsTitlePartOfListOfTitles(ProvList1, ref pos, ref nPageDef))
                {
                    if (logStage)
                    {
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                     "IsInstrumStart: NO - prov is normal case instr title, part of list of titles, skip it");
                    }
                    return false;
                }
                else
                {
                    if (logStage)
                    {
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                     "IsInstrumStart: YES - prov is normal case instr title");
                    }
                    return true;
                }
            }

            // dear line instrument start

            if (prov.IsDearLine() && !prov.Equals(FirstPageHeaderProvision) && !prov.CanHaveDefinitions())
            {
                if (IsTitlePartOfListOfTitles(ProvList1, ref pos, ref nPageDef))
                {
                    if (logStage)
                    {
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                     "IsInstrumStart: NO - prov is dearLine instr title, part of list of titles, skip it");
                    }
                    return false;
                }
                else
                {
                    if (logStage)
                    {
                        Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                     "IsInstrumStart: YES - prov is dear line ");
                    }
                    return true;
                }
            }
            // embedded instr title
            elTitle = null;
            if (bAtTopOfPage)
            {
                elTitle = prov.FindInstrumentTitleWithinProvision();
                if (elTitle != null && !prov.Equals(FirstPageHeaderProvision))
                {
                    if (!elTitle.CanBeDefinition())
                    {
                        if (IsTitlePartOfListOfTitles(ProvList1, ref pos, ref nPageDef))
                        {
                            if (logStage)
                            {
                                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                             "IsInstrumStart: NO - prov is embedded instr title, part of list of titles, skip it");
                            }
                            return false;
                        }
                        else
                        {
                            if (logStage)
                            {
                                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                             "IsInstrumStart: YES - prov is embedded instr title");
                            }
                            return true;
                        }
                    }
                    else
                        elTitle = null;
                }
            }
            if (!prov.Equals(FirstPageHeaderProvision))
            {
                if (!bAtBottomOfPage && IsSpecialInstrumentStart(ProvList1, prov, ref bIsTitle, ref nPageDef))
                {
                    if (IsTitlePartOfListOfTitles(ProvList1, ref pos, ref nPageDef))
                    {
                        if (logStage)
                        {
                            Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                         "IsInstrumStart: NO - prov is special case instr title, part of list of titles, skip it");
                        }
                        return false;
                    }
                    else
                    {
                        if (logStage)
                        {
                            Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                                         "IsInstrumStart: YES - prov is special case instr title");
                        }
                        return true;
                    }
                }
            }
            if (logStage)
            {
                Logger.Logger.LogStageFormat(LogStage.INSTR_FINDER_VERBOSE,
                                             "IsInstrumStart: NO - condiditions not satisfied");
            }

            return false;
        }

        /// <summary>
        /// Example: with nPage 4, any provision on document page 4 is rejected, as are pseudo
        /// instruments, number-led provisions, sub-documents and headers.
        /// </summary>
        private bool IsNotNewInstrumentStart(ProvisionList provList, Provision prov, ref int nPage)
        {
            bool r = false;
            if (prov.IsPseudoInstrument)
            {
                r = true;
            }
            else if (prov.IsNumbered && prov.HasNumberAtStart())
            {
                r = true;
            }
            else if (m_provPageFromStart == nPage)
            {
                r = true;
            }
            else if ((prov.ProvisionType == ProvisionType.SUB_DOCUMENT) ||
                (prov.ProvisionType == ProvisionType.HEADER))
            {
                r = true;
            }
            return r;
        }

        /// <summary>
        /// True when a header with a description type ends exactly one paragraph before the
        /// provision; for example, a header at paragraph 40 and a provision at paragraph 41.
        /// </summary>
        private bool FollowsValidEdgarDescription(int nProvPara)
        {
            foreach (EdgarDocumentHeader edgarHeader in m_edgarDocHeaderList)
            {
                int nEndOfDescr = edgarHeader.Paragraph;
                int nJarg = edgarHeader.DescrJargonType;
                if (-1 != nJarg && 1 == (nProvPara - nEndOfDescr))
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Also decides m_isWithinTheFirstDocTags, which blocks dear-line and special starts. The
        /// description type comes only from the first header, and only on document page 1.
        /// </summary>
        private bool CheckEdgarInstrumentStart(Provision prov, out MainElement elementTitle, ref int nPage)
        {
            elementTitle = null;
            bool bSuccess = false;
            int nLastEdgarHeaderPara;
            JargonTypes nEdgarDescrJargonType = JargonTypes.None;
            m_isWithinTheFirstDocTags = false;
            if (1 == m_provPageFromStart && m_edgarDocHeaderList.Count > 0)
            {
                EdgarDocumentHeader edgarHeader = m_edgarDocHeaderList.Head;
                if (-1 != edgarHeader.DescrJargonType)
                {
                    nEdgarDescrJargonType = (JargonTypes)edgarHeader.DescrJargonType;
                }
            }

            int nEdgarHeaderCount = m_edgarDocHeaderList.Count;
            // With one header that has a description type, every provision past local page 1
            // counts as inside until a numbered first title is found.
            if (1 == nEdgarHeaderCount && !IsFirstDocAewFound &&
                nEdgarDescrJargonType != JargonTypes.None)
            {
                if (m_provPage > 1)
                {
                    m_isWithinTheFirstDocTags = true;
                }
            }
            else if (nEdgarHeaderCount > 1 && !IsFirstDocAewFound)
            {
                // With two or more headers, inside means strictly between the first two headers'
                // paragraphs and past local page 1; for example, headers at 10 and 50 and a
                // provision at 30 on page 2.
                EdgarDocumentHeader edgarHeaderStart = m_edgarDocHeaderList.Head;
                EdgarDocumentHeader edgarHeaderEnd = m_edgarDocHeaderList[1];
                int nStartOfDescr = edgarHeaderStart.Paragraph;
                nLastEdgarHeaderPara = edgarHeaderEnd.Paragraph;
                int nProvStartPara = prov.Location.Start.OffsetParagraph;
                if (nProvStartPara > nStartOfDescr && nProvStartPara < nLastEdgarHeaderPara && m_provPage > 1)
                {
                    m_isWithinTheFirstDocTags = true;
                }
            }
            if (m_top)
            {
                // a provision at the top of a page starts an instrument
                // when the first header gives a description type
                // or the provision follows a valid description
                if ((nEdgarDescrJargonType == JargonTypes.None) &&
                        !FollowsValidEdgarDescription(prov.Location.Start.OffsetParagraph))
                {
                    elementTitle = null;
                }
                else
                {
                    // The title element spans from the provision's first word to the next word in
                    // its start sentence.
                    Point startPoint = prov.Location.Start;
                    Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                    prov.InitLocation(ref loc, startPoint.OffsetSentence, startPoint.OffsetWord, startPoint.OffsetSentence, startPoint.OffsetWord + 1, startPoint.OffsetPage, startPoint.OffsetParagraph);
                    elementTitle = new MainElement();
                    elementTitle.Provision = prov;
                    elementTitle.Location = loc;
                    elementTitle.IsEdgarDescrTitle = true;
                    // doc-set start page, not a local one
                    nPage = m_provPageFromStart;
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// A normal start needs the top of a page, no definitions, a provision other than the
        /// first-page header, and IsNewChild. A numbered title sets IsFirstDocAewFound, and a
        /// heading just before the title may be taken in by moving pos back.
        /// </summary>
        private bool CheckNormalInstrumentStart(ProvisionList provList, Provision prov, ref int pos, ref bool bIsTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (m_top && !m_haveDef && !prov.Equals(FirstPageHeaderProvision) && IsNewChild(prov, ref bIsTitle))
            {
                nPage = m_provPageFromStart;
                if (prov.ContainsJargon(JargonTypes.Numeration))
                {
                    IsFirstDocAewFound = true;
                }
                ConcatenateToPrev(provList, ref pos, nPage);
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Dear-line starts are blocked inside the first document's tags and on provisions that can
        /// hold definitions.
        /// </summary>
        private bool CheckDearLineInstrumentStart(Provision prov, ref bool bIsTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (prov.IsDearLine() && !prov.Equals(FirstPageHeaderProvision) && !prov.CanHaveDefinitions() && !m_isWithinTheFirstDocTags)
            {
                nPage = m_provPageFromStart;
                bIsTitle = true;
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// In regular-report mode, a report line inside the provision can stand in for an
        /// instrument title. Titles that could be definitions are not used.
        /// </summary>
        private bool CheckEmbeddedInstrumentStart(Provision prov, ref MainElement elTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (m_top)
            {
                MainElement instrTitleEl = prov.FindInstrumentTitleWithinProvision();
                if (instrTitleEl == null && IsRegularReportMode)
                {
                    instrTitleEl = prov.FindRegularReportLineWithinProvision();
                }
                if (instrTitleEl != null && !prov.Equals(FirstPageHeaderProvision) &&
                    !instrTitleEl.CanBeDefinition())
                {
                    elTitle = instrTitleEl;
                    nPage = m_provPageFromStart;
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Used at most once per document. The header's text decides, but the title element is
        /// placed on the first word of the current provision and nPage is forced to 1. bIsTitle
        /// ends false, so the caller gets an element title rather than a whole-provision title.
        /// </summary>
        private bool CheckFirstPageHeaderInstrumentStart(Provision prov, ref MainElement elTitle, ref bool bIsTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (FirstPageHeaderProvision != null && !HasFirstPageHeaderTitle)
            {
                if (FirstPageHeaderProvision.IsInstrumentTitleText(JargonType.PageHeaderJargon))
                {
                    bIsTitle = true;
                    HasFirstPageHeaderTitle = true;
                    MainElement elTmp = new MainElement();
                    elTmp.Provision = prov;
                    Location loc = new Location(LocationType.UNKNOWN_ELEMENT);
                    int nStartOfProvisionSentence = prov.Location.Start.OffsetSentence;
                    int nEndOfProvisionSentence = nStartOfProvisionSentence;
                    int nTmpProvStartWord = prov.Location.Start.OffsetWord;
                    int nTmpProvEndWord = nTmpProvStartWord + 1;
                    prov.InitLocation(ref loc, nStartOfProvisionSentence, nTmpProvStartWord, nEndOfProvisionSentence, nTmpProvEndWord);
                    elTmp.Location = loc;
                    elTitle = elTmp;
                    bIsTitle = false;
                    nPage = 1;
                    bSuccess = true;
                }
                else
                {
                    bIsTitle = false;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Used at most once, and only past document page 1. A first-page table title found among
        /// the deleted provisions is inserted back at pos and removed from DeletedProvisions.
        /// </summary>
        private bool CheckFirstPageTableInstrumentStart(ProvisionList provList, Provision prov, ref int pos, ref bool bIsTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (!HasFirstPageTableTitle && m_provPageFromStart > 1 && !prov.Equals(FirstPageHeaderProvision))
            {
                Provision tableTitleProvision = GetFirstPageTableTitleProvision(ref bIsTitle);
                if (tableTitleProvision != null)
                {
                    bIsTitle = true;
                    nPage = 1;
                    bSuccess = true;
                    provList.Insert(pos, tableTitleProvision);
                    DeletedProvisions.Remove(tableTitleProvision);
                    HasFirstPageTableTitle = true;
                }
                else
                {
                    bIsTitle = false;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Special starts are blocked at a page bottom and inside the first document's tags. nPage
        /// becomes the document page.
        /// </summary>
        private bool CheckSpecialInstrumentStart(ProvisionList provList, Provision prov, ref bool bIsTitle, ref int nPage)
        {
            bool bSuccess = false;
            if (!prov.Equals(FirstPageHeaderProvision) && !m_bottom && IsSpecialInstrumentStart(provList, prov, ref bIsTitle, ref nPage) && !m_isWithinTheFirstDocTags)
            {
                nPage = m_provPageFromStart;
                bIsTitle = true;
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Scans the deleted provisions from the front and stops at the first one past page 1 or
        /// not a table, so only a leading run of first-page tables is considered.
        /// </summary>
        private Provision GetFirstPageTableTitleProvision(ref bool isTitle)
        {
            Provision r = null;
            ProvisionList delProv = DeletedProvisions;
            if (delProv.IsEmpty)
            {
                return (null);
            }
            for (int i = 0; i <= delProv.UpperBound; i++)
            {
                Provision prov = delProv[i];
                prov.GetElementText();
                if (prov.PageFromDocStart > 1 || !prov.IsTableProvision)
                {
                    break;
                }
                if (IsNewChild(prov, ref isTitle))
                {
                    r = prov;
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// Moves pos back one, so the instrument starts at a heading line just before the title,
        /// and marks that line PrecedInstrumentTitle. The heading must be on page nPage; be a
        /// content-bearing, unnumbered header subtitle that is not itself a title; lie at most two
        /// paragraphs before; have the same caps and an empty GetText; and not open with
        /// embedded-reference or page-paragraph jargon at sentence 0, word -1.
        /// </summary>
        private bool ConcatenateToPrev(ProvisionList provList, ref int pos, int nPage)
        {
            int nTmpPos = pos;
            nTmpPos -= 1;
            if (-1 == nTmpPos)
            {
                return (false);
            }
            Provision prov = provList[pos];
            Provision prevProv = provList[nTmpPos];
            bool bIsTitle = false;

            if (prevProv.PageFromDocStart != nPage)
            {
                return (false);
            }
            if (!(prevProv.IsHeaderSubTitle))
            {
                return (false);
            }
            if (IsNewChild(prevProv, ref bIsTitle))
            {
                return (false);
            }
            // Example: a title at paragraph 12 and a heading at 10 give 2 and pass; a heading at 9
            // gives 3 and fails.
            if ((prov.ParagraphNumber - prevProv.ParagraphNumber) > 2)
            {
                return (false);
            }
            if (prevProv.IsNumbered)
            {
                return (false);
            }
            if (!prevProv.IsContentBearing())
            {
                return (false);
            }
            if (prevProv.GetCaps() != prov.GetCaps())
            {
                return (false);
            }
            if (!string.IsNullOrEmpty(prevProv.GetText()))
            {
                return (false);
            }
            JargonList jarList = prevProv.JargonList;
            if (!jarList.IsEmpty)
            {
                Jargon jarg = jarList.Head;
                if (jarg.HasType(JargonTypes.EmbeddedRefText) || jarg.HasType(JargonTypes.PagePara))
                {
                    if (jarg.Location.Start.OffsetSentence == 0 &&
                        jarg.Location.Start.OffsetWord == -1)
                    {
                        return (false);
                    }
                }
            }
            pos = nTmpPos;
            prevProv.PrecedInstrumentTitle = true;
            return (true);
        }
        #endregion

        #region .. External Sub Functions ........................................
        /// <summary>
        /// Sorts only when there is something to sort, using CompareSecRefParts.
        /// </summary>
        private void SortExternalList()
        {
            if (m_externalReferences.Count > 0)
            {
                IComparer<Element> comparer = new CompareSecRefParts();
                m_externalReferences.Qsort(comparer);
            }
        }

        /// <summary>
        /// Orders external references for the link list. Attachment references without a document
        /// reference come first, sorted by text. Next come non-attachment cross-document
        /// references, optionally ordered by how often each is referred to. Attachment references
        /// with a document reference are placed after their document. Returns false when there are
        /// none.
        /// </summary>
        private bool SortExternalReferences(ref ElementList sortedArray)
        {
            if (ExternalReferences.IsEmpty)
            {
                return (false);
            }
            ElementList attachmentList = new ElementList();
            // Only the leading run of cross-document references is scanned; the loop stops at the
            // first reference that is not one.
            foreach (CrossReference secRef in m_externalReferences)
            {
                //isCrossDocument
                if (!secRef.IsCrossDocument)
                {
                    break;
                }
                if (secRef.IsAttachmentReference && secRef.DocumentReference == null)
                {
                    attachmentList.Add(secRef);
                }
            }
            if (attachmentList.Count > 0)
                {
                IComparer<Element> comparer = new CompareSecRefsByText();
                attachmentList.Sort(comparer);
            }
            foreach (CrossReference secRef in m_externalReferences)
            {
                if (secRef.IsCrossDocument && !secRef.IsAttachmentReference)
                {
                    // Repeated texts are all added, and each repeat raises the count of the first
                    // entry with that text. Three same-text references add three entries and raise
                    // the first one's count twice.
                    int nIndex = sortedArray.FindByText(secRef);
                    sortedArray.Add(secRef);
                    if (nIndex != -1)
                    {
                        CrossDocumentReference docRef = (CrossDocumentReference)sortedArray[nIndex];
                        if (docRef != null)
                        {
                            docRef.IncrementNumberReferred();
                        }
                    }
                }
                else
                {
                    // References that are not plain cross-document ones count toward their
                    // document reference's entry when it is in the list.
                    CrossDocumentReference docRef = secRef.DocumentReference;
                    if (docRef != null)
                    {
                        int nIndex = sortedArray.FindByText(docRef);
                        if (nIndex != -1)
                        {
                            ((CrossDocumentReference)sortedArray[nIndex]).IncrementNumberReferred();
                        }
                    }
                }
            }
            if (m_sortCrossDocRefs && sortedArray.Count > 0)
            {
                IComparer<Element> comparer = new CompareCountedCrossDocRefs();
                sortedArray.sPlaySort(comparer);
            }

            foreach (CrossReference secRef in m_externalReferences)
            {
                if (secRef.IsCrossDocument && secRef.IsAttachmentReference && secRef.DocumentReference != null)
                {
                    CrossDocumentReference docRef = secRef.DocumentReference;
                    int index = sortedArray.FindByText(docRef);
                    if (index != -1)
                    {
                        // i runs up to the count, so a reference can be appended when no later
                        // slot fits.
                        for (int i = index + 1; i <= sortedArray.Count; i++)
                        {
                            if (i == sortedArray.Count)
                            {
                                sortedArray.Add(secRef);
                                break;
                            }
                            CrossReference sec2 = (CrossReference)sortedArray[i];
                            if (!sec2.IsAttachmentReference)
                            {
                                sortedArray.Insert(i, secRef);
                                break;
                            }
                            IComparer<Element> comparer = new CompareSecRefsByText();
                            int cmp = comparer.Compare(secRef, sec2);
                            // A reference goes before the first attachment entry it does not sort
                            // after. The comparer result is tested against 0 and -1 only.
                            if (cmp == 0 || cmp == -1)
                            {
                                sortedArray.Insert(i, secRef);
                                break;
                            }
                        }
                    }
                }
            }
            // Prepending puts the attachment references without a document reference ahead of
            // everything else.
            sortedArray.InsertRange(0, attachmentList);
            return true;
        }

        /// <summary>
        /// Gathers the bookmarked locations of every paragraph and writes them, with Nocounts, to
        /// BookmarkFile. With included templates, each element's location goes to its template's
        /// list or to the main list, and every analyzed template gets its own file. Only the main
        /// writer's result is returned and copied into MaxBMNumberExceeded.
        /// </summary>
        private bool InsertBookmarksFromList()
        {
            LocationList locations = new LocationList();
            // added for contract express with include template
            LocationList[] locationList = new LocationList[includedTemplateList.Count + 1];
            foreach (BookmarkParagraph bmPara in m_bookmarkParagraphs)
            {
                if (bmPara != null && bmPara.BookmarkedLocations.Count != 0)
                {
                    if (IsProcessingContractExpressWithIncludedTemplate)
                    {
                        foreach (Element el in bmPara.BookmarkedElements)
                        {
                            if (el.Provision != null)
                            {
                                if (el.Provision != null && el.Provision.isIncludeTemplateProvision)
                                {
                                    // In this mode, elements without a provision are dropped, and
                                    // each location takes the provision's non-continuous paragraph
                                    // number.
                                    el.Location.ContractExpressNonContinousParaNum = el.Provision.ContractExpressNonContinousParaNum;
                                    if (locationList[el.Provision.IncludedTemplateId] == null)
                                    { locationList[el.Provision.IncludedTemplateId] = new LocationList(); }
                                    locationList[el.Provision.IncludedTemplateId].Add(el.Location);
                                }
                                else
                                {
                                    el.Location.ContractExpressNonContinousParaNum = el.Provision.ContractExpressNonContinousParaNum;
                                    locations.Add(el.Location);
                                }
                            }
                        }
                        // Template mode skips the plain copy below, because the elements were
                        // already sorted into the lists above.
                        continue;
                    }
                    locations.CopyFrom(bmPara.BookmarkedLocations);
                }
            }
            Logger.Logger.DebugFormat("bookmark spec file: {0}", BookmarkFile);
            BookmarkWriter writer = new BookmarkWriter(BookmarkFile, locations, Nocounts);
            bool retVal = writer.WriteListToFile();
            locations.Clear();

            // for contract express with add bookmark with include template
            if (IsProcessingContractExpressWithIncludedTemplate)
            {
                foreach (VALTEBEX.VELROVEX.Analyzer.Shared.IncludedTemplateDetails includedTemplate in includedTemplateList.Where(a => a.Analyzed == true).ToList())
                {
                    BookmarkWriter writerNew = new BookmarkWriter(includedTemplate.BmfilePath, locationList[includedTemplate.IncludedTemplateId], IncludeTemplateNocounts[includedTemplate.IncludedTemplateId]);
                    writerNew.WriteListToFile();
                }
                System.Array.Clear(locationList, 0, locationList.Length);
            }


            // A failed write is only logged; the caller learns of it through the return value.
            if (!retVal)
            {
                string error = "can't create bookmark file at " + BookmarkFile;
                Logger.Logger.Error("Analyzer exception. Status: " + error);
            }

            MaxBMNumberExceeded = writer.MaxBMNumberExceeded;
            return retVal;

        }

        /// <summary>
        /// This function identifies and flags provisions having same format as Table of contents 
        /// </summary>
        /// <param name="prov"></param>
        /// <returns>boolean value to identify TOC format</returns>
        private bool IsProvTOCFormat(Provision prov)
        {
            // A contents-style line starts and ends with a number, is a normal provision on a page
            // below 4, has fewer than ten words, and carries list-of-documents or page-paragraph
            // jargon.
            if (prov.HasNumberAtStart() && prov.HasNumberAtEnd() &&
                prov.ProvisionType == ProvisionType.NORMAL && prov.Page < 4 && prov.GetWordCount() < 10)
            {
                if (prov.ContainsJargon(JargonTypes.ShareListOfDocuments) ||
                    prov.ContainsJargon(JargonTypes.PagePara))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion // End of External Sub Functions
    }
}
