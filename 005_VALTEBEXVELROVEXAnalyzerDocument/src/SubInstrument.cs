/*
 * Turns one zone of a parsed document (introduction, recitals, main articles or financial
 * statements) from a flat ProvisionList into a numeration hierarchy, and produces that zone's
 * labels, text and bookmarks. PreProcess splits child provisions, marks recitals and sets Form
 * 10-K/10-Q item flags, then runs BuildHierarchy. BuildHierarchy repeatedly destroys and rebuilds
 * the provision tree while marking steps (notices, 10-K items, restored definition-table
 * provisions, financial titles) and numeration fixups keep changing it, up to MAX_PASSES passes.
 * The fixups strip numeration from address provisions, lone symbol-like numbers and excused
 * errors, and each change forces another pass. Traversal callbacks report back through the shared
 * fields m_addressProv and m_foundNotNumeration, which FixupNumerationHierarchy resets before each
 * traversal and reads afterwards.
 */
using System;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// SubInstrument : StorageSourceElement
    /// </summary>
    public class SubInstrument : StorageSourceElement
    {
        /// <summary>
        /// Caps the rebuild passes in BuildHierarchy at 100. ProcessForm10QItems also divides by
        /// it, using the 100 to reduce three-digit item orders to their hundreds digit.
        /// </summary>
        public const int MAX_PASSES = 100;

        /// <summary>
        /// Loaded from the "notNumerIfLoneInSeq:" parameter values at the start of every
        /// BuildHierarchy call. CheckIsNotNumeration strips numeration from a provision whose
        /// number text is in this list, but only when no sibling before or after it carries node
        /// text.
        /// </summary>
        private StringList m_numerIgnoreNumbers;
        /// <summary>
        /// Written by the CheckIsAddress traversal callback and reset to null at the top of
        /// FixupNumerationHierarchy before each traversal, so a stale hit from an earlier pass is
        /// never reused.
        /// </summary>
        private Provision m_addressProv;
        /// <summary>
        /// Set by CheckIsNotNumeration whenever it strips a provision's numeration. It is reset to
        /// false before each traversal and read right after it.
        /// </summary>
        private bool m_foundNotNumeration;
        /// <summary>
        /// Flat list of this zone's provisions. The constructors always assign a list, so it is
        /// never null once the object exists.
        /// </summary>
        private ProvisionList m_provList;
        private SubInstrumentType m_SIType;
        /// <summary>
        /// Provisions flagged with numeration errors. BuildHierarchy clears it before each flagging
        /// step, so it holds only the current pass's errors, and clears it again after reporting
        /// them.
        /// </summary>
        private ElementList m_errNumList;
        /// <summary>
        /// Position of this zone among recital zones. It is only consulted when the instrument
        /// reports exactly two recitals, and there 1 means the first zone; any other value is
        /// treated as the second.
        /// </summary>
        private int m_recitalNumber;
        private RecitalType m_recitalType;

        #region Properties

        public SubInstrumentType SubInstrumentType
        {
            get { return m_SIType; }
            set { m_SIType = value; }
        }
        public ElementList ErrorNumerationList
        {
            get { return m_errNumList; }
            set { m_errNumList = value; }
        }
        public int RecitalNumber
        {
            get { return m_recitalNumber; }
            set { m_recitalNumber = value; }
        }
        public RecitalType RecitalType
        {
            get { return m_recitalType; }
            set { m_recitalType = value; }
        }
        public bool IsRegularReport
        {
            get
            {
                // The cast assumes the nearest INSTRUMENT ancestor exists and is an Instrument.
                // IsForm10K and IsForm10Q below make the same assumption.
                Instrument mainInstr = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                return mainInstr.IsRegularReport;
            }
        }
        public bool IsForm10K
        {
            get
            {
                Instrument mainInstr = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                return mainInstr.IsForm10K;
            }
        }
        public bool IsForm10Q
        {
            get
            {
                Instrument mainInstr = (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                return mainInstr.IsForm10Q;
            }
        }
        public bool IsArticles => SubInstrumentType == SubInstrumentType.ARTICLES;
        public bool IsFinancials => SubInstrumentType == SubInstrumentType.FINANCIAL_STATEMENTS;
        public Provision FirstProvision => (m_provList == null) ? null : m_provList.Head;

        public override LocationType LocationType { get { return LocationType.SUBINSTRUMENT; } }

        public override ProvisionList ProvisionList { get { return m_provList; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the list constructor with null, which logs a warning, creates an empty list
        /// and runs Initialize. The body then assigns fresh empty provision and error lists.
        /// </summary>
        public SubInstrument() : this(null)
        {
            m_provList = new ProvisionList();
            m_errNumList = new ElementList();
        }
        public SubInstrument(ProvisionList provList)
        {
            if (provList == null)
            {
                Logger.Logger.Debug("Warning - SubInstrument constructor called with null provision list parameter");
                m_provList = new ProvisionList();
            }
            else
            {
                m_provList = provList;
            }
            // Initialize defaults the zone to ARTICLES with no recital type and recital number 0.
            // Callers building other zone kinds must set SubInstrumentType afterwards.
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks title jargon in the fixed order recitals, resolutions, orders, and takes the
        /// first match. When no title matches, RecitalType keeps its previous value, which is NONE
        /// after construction.
        /// </summary>
        public void MarkRecitalType(Provision prov)
        {
            if (prov.IsTitle(JargonTypes.RECITALS_TITLE))
            {
                RecitalType = RecitalType.RECITALS;
            }
            else if (prov.IsTitle(JargonTypes.RESOLUTIONS_TITLE))
            {
                RecitalType = RecitalType.RESOLUTIONS;
            }
            else if (prov.IsTitle(JargonTypes.ORDERS_TITLE))
            {
                RecitalType = RecitalType.ORDERS;
            }
        }
        
        /// <summary>
        /// Removes the tree built on top of the flat provision list so it can be rebuilt, while
        /// keeping the list itself. This element's children are cleared and the child list is
        /// recreated. Every provision has its children cleared and its InitForce called.
        /// BuildHierarchy calls this before every m_provList.BuildHierarchy, so no parent links
        /// from a previous attempt survive into the new tree.
        /// </summary>
        public void DestroyHierarchy()
        {
            if (Children != null)
            {
                Children.Clear();
                Children = null;
                InitChildListForce();
            }

            foreach (Provision prov in ProvisionList)
            {
                if (prov.Children != null)
                {
                    prov.Children.Clear();
                    prov.InitChildListForce();
                }
                prov.InitForce();
            }
        }

        public override void PreProcess()
        {
            // Splitting runs first so the emptiness check and the first-provision type below see
            // the final list.
            m_provList.SplitChildProvisions();

            if (m_provList.IsEmpty)
            {
                // An empty zone returns before m_provList[0] is read, and it gets no hierarchy at
                // all.
                return;
            }

            ProvisionType provType = m_provList[0].ProvisionType;

            // Recitals are marked using the type of the first provision, so a zone that starts
            // with a RESOLUTION marks its provisions with that type.
            if (SubInstrumentType.RECITALS == m_SIType)
            {
                m_provList.MarkRecitals(provType);
            }

            // The Item 5/6 and 10-Q order-gap flags are set before BuildHierarchy so that the
            // hierarchy build can already use them.
            if (IsRegularReportMode && SubInstrumentType.ARTICLES == m_SIType)
            {
                if (IsForm10K)
                {
                    ProcessForm10KItemSix();
                }
                else if (IsForm10Q)
                {
                    ProcessForm10QItems();
                }
            }

            // Null means no known section numbers are supplied to the numeration build.
            BuildHierarchy(null);
        }

        // Second pre-processing
        public override void SecondPreProcess(SectionNumberTextList knownSecNums)
        {
            // nothing to do
        }

        public override void PostProcessing()
        {
            // Only articles zones search for authoring law firms. Firms are found before lawyers
            // are assigned because the assignment needs them.
            if (IsArticles)
            {
                AttributeFinder attribFinder = new AttributeFinder(this);
                attribFinder.FindAuthoringLawFirmsLastResort();
                attribFinder.AssignLawyersToLawFirms();
            }
        }

        public override bool FindNextChildStart(
            ProvisionList provList,
            ref int pos,
            ref bool bIsTitle,
            out MainElement aElTitle,
            ref int nPage)
        {
            // Always reports that no child start was found and gives a null title. Children of
            // this element come from the provision hierarchy, not from this search.
            aElTitle = null;
            return false;
        }

        public override StorageSourceElement FindDefinitionSection(bool bCheckPostSiblings)
        {
            // The base search runs first. The loop below is a fallback that walks forward from the
            // title through the Next chain and returns this zone if any provision carries
            // ACRONYM_DEF_SECT jargon. The cast assumes Title is a Provision.
            StorageSourceElement defSec = base.FindDefinitionSection(bCheckPostSiblings);
            if (defSec != null)
            {
                return defSec;
            }

            // check from base class misses these cases where first provision is title

            Provision prov = (Provision)Title;
            while (prov != null)
            {
                Jargon jarg = prov.JargonList.FindJargonType(JargonTypes.ACRONYM_DEF_SECT);
                if (jarg != null)
                {
                    return this;
                }
                prov = (Provision)prov.Next;
            }

            return null;
        }

        public bool IsHeaderorSubDocument()
        {
            // A header govsub subinstrument always has all header or subdoc provs
            foreach (Provision prov in m_provList)
            {
                if (!prov.IsSubDocumentProvision)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds tab-separated text from the zone's provisions, skipping embedded, header and
        /// sub-document provisions, and the bookmark of the last included provision's last word. In
        /// DOC_VIEW mode it also records the paragraph span and replaces the text with formatted
        /// SGM paragraph text. Formatting errors are logged, not thrown.
        /// </summary>
        public void GetSubInstrumentText(out string subInstrText, out string endBookmark)
        {
            endBookmark = string.Empty;
            StringBuilder sb = new StringBuilder();

            bool bCreateFormattedText = (Configuration.Configuration.Instance.Mode == AnalyzerMode.DOC_VIEW);

            // -1 marks that no included provision has been seen yet, so the first included
            // provision fixes startParagraph.
            int startParagraph = -1;
            int endParagraph = -1;
            UIntArray modifiedParagraphsIndexes = new UIntArray();

            foreach (Provision prov in m_provList)
            {
                if (prov.IsEmbedded || prov.ProvisionType == ProvisionType.HEADER || prov.ProvisionType == ProvisionType.SUB_DOCUMENT)
                {
                    continue;
                }

                if (bCreateFormattedText)
                {
                    if (startParagraph == -1)
                    {
                        startParagraph = prov.Location.Start.OffsetParagraph;
                    }
                    endParagraph = prov.Location.End.OffsetParagraph;
                    // Indexes are stored one higher because GetFormattedParagraphText loops from
                    // startParagraph+1 to endParagraph+1. A provision ending in paragraph 4 adds
                    // index 5.
                    modifiedParagraphsIndexes.Add((uint)(endParagraph + 1));
                }

                if (prov.LastProvisionWord != null)
                {
                    // Overwritten on every included provision that has a last word, so the last
                    // such provision in list order supplies the bookmark.
                    endBookmark = prov.LastProvisionWord.Bookmark;
                }

                // append all of the provisions' text to subInstrText
                Element element = new Element();
                // A temporary Element over the provision's location, with its type set to
                // UNKNOWN_ELEMENT, supplies the text that is appended.
                element.Provision = prov;
                element.SetLocation(prov.Location);
                element.Location.Type = LocationType.UNKNOWN_ELEMENT;
                sb.Append(element.GetElementText());

                // separate the provs' text by a tab for later use and display
                sb.Append('\t');
            }

            // A tab also follows the last provision: provisions with texts "A" and "B" produce
            // "A\tB\t".
            subInstrText = sb.ToString();

            // get the bookmark of the title
            if (endBookmark == string.Empty)
            {
                // Fallback when no included provision had a last word. The title's bookmark is
                // used, preferring the last word of a provision title. With no title, endBookmark
                // stays empty.
                Element title = Title;
                if (title != null)
                {
                    if (title.Location.Type == LocationType.PROVISION)
                    {
                        if (((Provision)title).LastProvisionWord != null)
                        {
                            title = ((Provision)title).LastProvisionWord;
                        }
                    }
                    endBookmark = title.Bookmark;
                }
            }

            if (bCreateFormattedText)
            {
                // GetFormattedParagraphText overwrites subInstrText with the formatted paragraphs.
                // This outer catch only logs.
                try
                {
                    GetFormattedParagraphText(
                        startParagraph,
                        endParagraph,
                        modifiedParagraphsIndexes,
                        ref subInstrText);
                }
                catch (Exception e)
                {
                    Logger.Logger.Error("Error during SGM paragraph formatting. Status: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Returns false for any zone that is not ARTICLES. For articles it returns false as soon
        /// as a provision looks like its own clause. That is either a provision directly under this
        /// zone, outside a definition section, numbered, with a subtitle and not joined to the next
        /// one, or any provision that joins to the previous one. An empty articles zone returns
        /// true.
        /// </summary>
        public bool IsOneClause()
        {
            if (m_SIType != SubInstrumentType.ARTICLES)
            {
                return false;
            }

            foreach (Provision prov in m_provList)
            {
                // The cast assumes the hierarchy is built, so every provision has a
                // StorageSourceElement parent.
                StorageSourceElement parentElement = (StorageSourceElement) prov.Parent;
                ClauseFinder clauseFinder = new ClauseFinder(prov);

                // One clause?
                if (    (parentElement.SourceElementType == SourceElementType.SUBINSTRUMENT &&
                         !prov.IsInDefinitionSection &&
                         prov.IsNumbered &&
                         prov.SubTitle != null &&
                         !clauseFinder.ConcatToNext(prov))
                        ||
                        clauseFinder.ConcatToPrev(prov)
                    )
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Trim Last Paragraph Mark On Match.
        /// </summary>
        public void MatchClauseSubInstrumentEnd()
        {
            // Not for last SI
            if (Next != null)
            {
                // Only the last zone in the sibling chain gets its end word created.
                return;
            }

            // last provision
            for (int j = ProvisionList.UpperBound; j >= 0; j--)
            {
                Provision lastProvision = ProvisionList[j];
                // Walks backward to the last provision that is not embedded, a sub-document or a
                // header, creates its last-word element and stops there.
                if (lastProvision.IsEmbedded ||
                    lastProvision.ProvisionType == ProvisionType.SUB_DOCUMENT ||
                    lastProvision.ProvisionType == ProvisionType.HEADER)
                {
                    continue;
                }

                lastProvision.CreateLastProvisionWordElement();
                break;
            }
        }

        public string GetSubInstrumentEndBookmark()
        {
            // Walks backward, skipping embedded and sub-document provisions. Unlike
            // MatchClauseSubInstrumentEnd, it keeps going past provisions that have no last word,
            // and it returns an empty string if none has one.
            for (int j = ProvisionList.UpperBound; j >= 0; j--)
            {
                Provision uprev = ProvisionList[j];
                if (uprev.IsEmbedded || uprev.IsSubDocumentProvision)
                {
                    continue;
                }

                Element lastProvisionWord = uprev.LastProvisionWord;
                if(lastProvisionWord != null)
                {
                    return lastProvisionWord.Bookmark;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Assigns Edgar levels to main-numbered provisions whose section jargon starts with "Part"
        /// or "Item". Matching is ordinal and only checks the exact forms "Part"/"PART" and
        /// "Item"/"ITEM". Item provisions then push an indentation style onto their children,
        /// chosen by item kind: risk factors, financial data, or a generic unnumbered-title indent.
        /// Financial and exhibit items get no indent here.
        /// </summary>
        public void Build10KArticlesPseudoHierarchy()
        {
            int pos = 0;

            while (pos >= 0 && pos <= ProvisionList.UpperBound)
            {
                Provision prov = ProvisionList[pos];
                // Provisions excluded from the Edgar-style hierarchy get neither a level nor child
                // indents.
                if( prov.ExcludeFromEdgarStyleHierarchy() )
                {
                    ++pos;
                    continue;
                }

                if (prov.IsMainNumeration && prov.HasSectionJargon)
                {
                    string sectionJargon = prov.SectionJargonText;
                    bool bIsPartBreak = 
                        !string.IsNullOrEmpty(sectionJargon) && 
                        (    sectionJargon.StartsWith("Part", StringComparison.Ordinal) || 
                             sectionJargon.StartsWith("Part".ToUpper(), StringComparison.Ordinal)
                        );
                    bool bIsItemBreak =
                        !string.IsNullOrEmpty(sectionJargon) &&
                        (    sectionJargon.StartsWith("Item", StringComparison.Ordinal) ||
                             sectionJargon.StartsWith("Item".ToUpper(), StringComparison.Ordinal)
                        );

                    if (bIsPartBreak || bIsItemBreak)
                    {
                        // The Edgar level is the provision's depth as reported by GetLevelsDown.
                        prov.EdgarLevel = prov.GetLevelsDown();
                    }
                    if (bIsItemBreak)
                    {
                        // The checks run in order: the risk factor flag first, then the financial
                        // data flag (both are set in Build10KItemsPseudoHierarchy), and only then
                        // the generic indent.
                        if (prov.IsRiskFactorsItem)
                        {
                            prov.DoOnChildren(SourceElementFunction.SET_RISK_INDENT);
                        }
                        else if (prov.IsFinancialDataItem)
                        {
                            prov.DoOnChildren(SourceElementFunction.SET_FINANCIAL_INDENT);
                        }
                        else if (    !prov.IsRegularReportItem(RegularReportItem.FINANCIAL) &&
                                     !prov.IsRegularReportItem(RegularReportItem.EXHIBIT)
                                )
                        {
                            // for item breaks without any specific design
                            prov.DoOnChildren(SourceElementFunction.SET_UNNUMBERED_TITLE_INDENT, prov, prov.GetLevelsDown());
                        }
                    }
                }
                ++pos;
            }
        }

        /// <summary>
        /// Gives every financial clause an Edgar level from its depth. A clause that starts the
        /// notes also sets a notes indent on its children, with that depth and the clause passed
        /// along.
        /// </summary>
        public void Build10KFinancialPseudoHierarchy()
        {
            foreach (Provision prov in ProvisionList)
            {
                if (prov.IsFinancialClause)
                {
                    prov.EdgarLevel = prov.GetLevelsDown();
                    if (prov.IsNotesClauseStart)
                    {
                        prov.DoOnChildren(SourceElementFunction.SET_NOTES_INDENT, prov.GetLevelsDown(), prov);
                    }
                }
            }
        }

        /// <summary>
        /// Label for the final recital provision. With exactly two recital zones, "First" or
        /// "Second" is inserted when the partner zone (Next for zone 1, Prev otherwise) starts with
        /// the same provision type or has the matching RecitalType. Example: this zone starts with
        /// RESOLUTION and the next zone is typed RESOLUTIONS, which gives "Final First Resolution".
        /// Any other recital count uses plain labels.
        /// </summary>
        public string GetFinalRecitalText()
        {
            Provision firstProvision = m_provList.Head;
            if (firstProvision == null)
            {
                // An empty zone falls back to the recital label without reading the ancestor
                // instrument.
                return "Final Recital";
            }
            ProvisionType tentativeFinalRecitalProvisionType = firstProvision.ProvisionType;

            int recitalsCount = ((Instrument)GetAncestor(SourceElementType.INSTRUMENT)).NumberOfRecitals;
            if (recitalsCount == 2)
            {
                if (RecitalNumber == 1)
                {
                    // For zone 1 of two, Next is assumed to be the second recital zone and a
                    // SubInstrument.
                    SubInstrument secondRecitalSI = (SubInstrument)Next;
                    var recitalType = secondRecitalSI.RecitalType;
                    Provision provFirstSubInstr = secondRecitalSI.ProvisionList.Head;
                    if (provFirstSubInstr == null)
                    {
                        return "Final Recital";
                    }
                    ProvisionType provTypeFirstSubInstr = provFirstSubInstr.ProvisionType;
                    switch (tentativeFinalRecitalProvisionType)
                    {
                        case ProvisionType.RECITAL:
                            return (
                                (ProvisionType.RECITAL == provTypeFirstSubInstr) || 
                                (recitalType == RecitalType.RECITALS)) 
                                ? "Final First Recital" : "Final Recital";

                        case ProvisionType.RESOLUTION:
                            return (
                                (ProvisionType.RESOLUTION == provTypeFirstSubInstr) || 
                                (recitalType == RecitalType.RESOLUTIONS)) 
                                ? "Final First Resolution" : "Final Resolution";

                        case ProvisionType.ORDER:
                            return (
                                (ProvisionType.ORDER == provTypeFirstSubInstr) || 
                                (recitalType == RecitalType.ORDERS)) 
                                ? "Final First Order" : "Final Order";

                        default:
                            return "Final Recital";
                    }
                }

                // Any RecitalNumber other than 1 is treated as the second zone, and Prev is
                // assumed to be the first recital zone.
                SubInstrument firstRecitalSI = (SubInstrument) Prev;
                var recitalTypeFirstSI = firstRecitalSI.RecitalType;
                Provision firstProvFirstSI = firstRecitalSI.ProvisionList.Head;
                if (firstProvFirstSI == null)
                {
                    return "Final Recital";
                }
                ProvisionType firstProvTypeFirstSI = firstProvFirstSI.ProvisionType;
                switch (tentativeFinalRecitalProvisionType)
                {
                    case ProvisionType.RECITAL:
                        return (
                            (ProvisionType.RECITAL == firstProvTypeFirstSI) ||
                            (recitalTypeFirstSI == RecitalType.RECITALS)
                        ) ? "Final Second Recital" : "Final Recital";

                    case ProvisionType.RESOLUTION:
                        return (
                            (ProvisionType.RESOLUTION == firstProvTypeFirstSI) ||
                            (recitalTypeFirstSI == RecitalType.RESOLUTIONS)
                        ) ? "Final Second Resolution" : "Final Resolution";

                    case ProvisionType.ORDER:
                        return (
                            (ProvisionType.ORDER == firstProvTypeFirstSI) ||
                            (recitalTypeFirstSI == RecitalType.ORDERS)
                        ) ? "Final Second Order" : "Final Order";

                    default:
                        return "Final Recital";
                }
            }
            // Reached when the instrument's recital count is not 2. An ORDER-led zone yields
            // "First Orders" here.
            switch (tentativeFinalRecitalProvisionType)
            {
                case ProvisionType.RECITAL:
                    return "Final Recital";

                case ProvisionType.RESOLUTION:
                    return "Final Resolution";

                case ProvisionType.ORDER:
                    return "First Orders";

                default:
                    return "Final Recital";
            }
        }

        public override string ToString()
        {
            // Display name by zone type. TITLE_ZONE and INTRODUCTION share one name, the articles
            // name comes from a GUI parameter with "Main Text" as default, and unknown types give
            // "???".
            switch (SubInstrumentType)
            {
                case SubInstrumentType.TITLE_ZONE:
                case SubInstrumentType.INTRODUCTION:
                    return "Introduction";
                case SubInstrumentType.RECITALS:
                    return GetRecitalsText();
                case SubInstrumentType.ARTICLES:
                    return AnalyzerParameter.GetValue("GUI Settings:ArticlesName", "Main Text");
                case SubInstrumentType.FINANCIAL_STATEMENTS:
                    return "Financial Statements";
            }

            return "???";
        }

        #endregion

        #region Private Methods
        
        private void Initialize()
        {
            // Sets defaults for a new zone; m_sourceElementType makes the base class treat it as a
            // SUBINSTRUMENT node.
            SubInstrumentType = SubInstrumentType.ARTICLES;
            m_sourceElementType = SourceElementType.SUBINSTRUMENT;
            RecitalType = RecitalType.NONE;
            m_errNumList = new ElementList();
            RecitalNumber = 0;
        }

        /// <summary>
        /// Reopens the input file through DpSgmWrapper and walks paragraph indexes startParagraph+1
        /// through endParagraph+1. It keeps only the indexes listed in paragraphIndexes, each
        /// followed by a blank line, and replaces paragraphText with the result. Example: start 3,
        /// end 7 and indexes {5, 8} loop over 4..8 and collect paragraphs 5 and 8.
        /// </summary>
        private void GetFormattedParagraphText(
            int startParagraph, 
            int endParagraph, 
            UIntArray paragraphIndexes, 
            ref string paragraphText)
        {
            const int DefaultLineWidth = 80;
            // Line width comes from "Body Formatting:LineWidth" and defaults to 80 columns. It is
            // narrowed to short for SetTextWidth.
            int lineWidth = AnalyzerParameter.GetValue("Body Formatting:LineWidth", DefaultLineWidth);

            string fileName = DocumentRoot.Document.DocumentWorkflow.InputFile;
            // Cleared before the SGM work, so on an exception the caller gets whatever value it
            // held when the failure occurred.
            paragraphText = string.Empty;

            StringBuilder sb = new StringBuilder();

            try
            {
                using (DpSgmWrapper sgmWrapper = new DpSgmWrapper(fileName))
                {
                    for (int i=startParagraph+1; i<=endParagraph+1; ++i)
                    {
                        // Only the first OpenParagraph call gets the loop index; every later call
                        // passes 1.
                        sgmWrapper.OpenParagraph(i == (startParagraph+1) ? i : 1);
                        sgmWrapper.SetTextWidth((short)lineWidth);

                        if (paragraphIndexes.Contains((uint)i))
                        {
                            paragraphText = sgmWrapper.GetParagraphText();
                            // Form feed characters become "<page/>" markers, then any uppercase
                            // "<PAGE/>" in the SGM text is normalized to the lowercase form.
                            paragraphText = paragraphText.Replace("\x000c", "<page/>");
                            paragraphText = paragraphText.Replace("<page/>".ToUpper(),"<page/>");
                            sb.AppendLine(paragraphText);
                            sb.AppendLine();
                        }
                    }
                    // The accumulated paragraphs replace the last single paragraph left in
                    // paragraphText by the loop.
                    paragraphText = sb.ToString();
                }
            }
            catch (Exception e)
            {
                Logger.Logger.Error("Error during SGM paragraph formatting. Status: " + e.Message);
            }
        }

        /// <summary>
        /// Rebuild loop. Each pass destroys the tree and builds it again from the flat list. Then
        /// each marking step that changes anything (notices, 10-K items, restored definition-table
        /// provisions, financial titles) triggers an immediate rebuild. Verification follows: a
        /// numeration fixup, or else error flagging with possible excuses, decides whether another
        /// pass is needed. Remaining errors are reported afterwards, and notices are unchecked and
        /// expanded.
        /// </summary>
        private void BuildHierarchy(SectionNumberTextList knownSecRefNums)
        {
            LoadIgnoreNumbers();

            bool bRebuild = true;
            // The regular-report checks are computed once. The articles and financials steps
            // depend on both the mode and the instrument being a regular report.
            bool bIsRegularReport = IsRegularReportMode && IsRegularReport;
            bool bIsArticles = bIsRegularReport && IsArticles;
            bool bIsFinancials = bIsRegularReport && IsFinancials;
            bool bItemsFound = false;
            bool bFinTitlesFound = false;
            int passNo = 0;

            while (bRebuild)
            {
                ++passNo;

                // Stops after 100 passes, logging an error, so fixups that keep reporting changes
                // cannot loop forever. The errors of that final pass are still reported.
                if (passNo > MAX_PASSES)
                {
                    Logger.Logger.Error("Internal error: numeration build pass-limit (" + MAX_PASSES + ") reached");
                    break;
                }

                // reset any hierarchy left over from a previous attempt
                DestroyHierarchy();

                // create initial numeration hierarchy
                m_provList.BuildHierarchy(this, knownSecRefNums);

                int pos = 0;
                // Each pass scans for notices from the start of the list.
                if (MarkNotices(ref pos))
                {
                    DestroyHierarchy();
                    m_provList.BuildHierarchy(this, knownSecRefNums);
                }
                
                // bItemsFound latches once items are found, so the 10-K item pseudo-hierarchy is
                // built at most once but retried on later passes until it succeeds.
                if (bIsArticles && !bItemsFound)
                {
                    bItemsFound = Build10KItemsPseudoHierarchy();
                    if (bItemsFound)
                    {
                        DestroyHierarchy();
                        m_provList.BuildHierarchy(this, knownSecRefNums);
                    }
                }

                // Restoration is tried on every pass when enabled for articles. Each successful
                // insertion adds provisions and forces a rebuild, and later passes may insert
                // more.
                if (Configuration.Configuration.Instance.RestoreDefSecTableProvisions && 
                    IsArticles && 
                    RestoreDefSecTableProvisions())
                {
                    DestroyHierarchy();
                    m_provList.BuildHierarchy(this, knownSecRefNums);
                }

                if (bIsFinancials && !bFinTitlesFound)
                {
                    // Like bItemsFound, this latches so financial titles are built at most once
                    // successfully.
                    bFinTitlesFound = m_provList.BuildFinancialTitlesHierarchy(true, false);

                    if (bFinTitlesFound)
                    {
                        DestroyHierarchy();
                        m_provList.BuildHierarchy(this, knownSecRefNums);
                    }
                }

                // verify hierarchy
                bRebuild = FixupNumerationHierarchy();
                // Error flagging only happens on a pass where the hierarchy fixups changed
                // nothing. If excusing an error strips numeration, the loop runs again.
                if (!bRebuild)
                {
                    ErrorNumerationList.Clear();
                    FlagNumerationErrors();
                    bRebuild = FixupNumerationErrors();
                }
            }

            // Errors become NUMERATION errors on the document unless the mode is DOC_VIEW or the
            // "Make Flags:secn" parameter is false.
            if (Configuration.Configuration.Instance.Mode != AnalyzerMode.DOC_VIEW &&
                AnalyzerParameter.GetValue("Make Flags:secn", true))
            {
                foreach (Element errElement in ErrorNumerationList)
                {
                    DocumentRoot.Document.MakeError(ErrorType.NUMERATION, errElement);
                }
            }

            // clear out error list
            ErrorNumerationList.Clear();

            // clean up
            m_provList.UncheckNotices();
            // Notices are unchecked and then expanded only after the final pass, so the marks set
            // by MarkNotices survive every rebuild.
            m_provList.ExpandNotices();
        }

        private void LoadIgnoreNumbers()
        {
            // Re-read on every BuildHierarchy call, so parameter changes apply on the next build.
            m_numerIgnoreNumbers = new StringList(
                    AnalyzerParameters.Instance.GetValues("notNumerIfLoneInSeq:"));
        }

        /// <summary>
        /// Scans the whole list for a notices section. A candidate is a possible notice title with
        /// a subtitle level deeper than any accepted so far, whose next numeration is not the
        /// immediately following provision. The candidate, the next provision, a run of embedded
        /// followers or a composite pair must also be able to start notices. Its provisions up to
        /// the next numeration go to CheckForNotices. Because each acceptance raises the bar, the
        /// last one accepted is the deepest. Without any, the first header-only start is tried.
        /// aPos is only read.
        /// </summary>
        private bool MarkNotices(ref int aPos)
        {
            int subTitleLevel;

            ProvisionList noticeProvList = null;
            int noticeStartPos = -1;
            int markedLevel = subTitleLevel = 0;

            int TENTATIVE_NO_TITTLE_START = (-1);
            int tentPosNoTitleStart = TENTATIVE_NO_TITTLE_START;

            // we don't need the current location,
            // but we need to move past the beginning of the list
            // so that MoveToNext() makes the right causes to occur
            int pos = aPos;
            while ((pos >= 0) && (pos <= m_provList.UpperBound))
            {
                int posCur = pos;
                // posCur keeps the index of prov before MoveToNext advances pos; it becomes the
                // start of the temporary notice list.
                Provision prov = m_provList.MoveToNext(ref pos);

                bool bCheckNoticesStart = false;

                // check for notices with a real provision that has subtitle (header) and
                // a subsequent notice sub-title (has sub-title and numeration)
                if (prov.CanBeNoticeSectionTitle(ref subTitleLevel))
                {
                    if (subTitleLevel > markedLevel)
                    {
                        // nextProv is null past the end of the list, which counts as having no
                        // immediate numbered successor.
                        Provision nextProv = m_provList.ElementAt(pos);
                        if ((nextProv == null) || (prov.FindNextNumeration() != nextProv))
                        {
                            if (prov.CanBeNoticeSectionStart())
                            {
                                bCheckNoticesStart = true;
                            }
                            else if (nextProv != null)
                            {
                                if (nextProv.CanBeNoticeSectionStart())
                                {
                                    bCheckNoticesStart = true;
                                }
                                else if (nextProv.IsEmbedded)
                                {
                                    // look for real provision thru next siblings
                                    int embeddedPos = pos;
                                    while ((embeddedPos >= 0) && (embeddedPos <= m_provList.UpperBound))
                                    {
                                        nextProv = m_provList.MoveToNext(ref embeddedPos);
                                        if (!nextProv.IsEmbedded)
                                        {
                                            break;
                                        }
                                        if (nextProv.CanBeNoticeSectionStart())
                                        {
                                            bCheckNoticesStart = true;
                                            break;
                                        }
                                    }
                                }
                                else if (IsCompositeNoticesStart(prov,nextProv,ref pos))
                                {
                                    bCheckNoticesStart = true;
                                }
                            }

                            if (bCheckNoticesStart)
                            {
                                // create a temp ProvisionList for examination
                                ProvisionList tmpProvList = GetTempNoticeProvisionList(ref posCur);
                                if (tmpProvList.IsEmpty)
                                {
                                    // only notices section titles in the area
                                    tmpProvList.Clear();
                                }
                                else if (tmpProvList.CheckForNotices())
                                {
                                    // found one
                                    noticeStartPos = posCur;
                                    noticeProvList = tmpProvList;
                                    // Raising markedLevel means only a deeper title later in the
                                    // list can replace this candidate.
                                    markedLevel = subTitleLevel;
                                }
                            }
                        }
                    } // if ( subTitleLevel > markedLevel ) 
                }
                // check for notices starting at header only provision (no subtitle or numeration)
                else if (TENTATIVE_NO_TITTLE_START == tentPosNoTitleStart &&
                         prov.CanBeNoticeSectionNoTitleStart(m_provList))
                {
                    tentPosNoTitleStart = posCur;
                }
            }


            if (noticeStartPos == -1)
            {
                if (tentPosNoTitleStart == TENTATIVE_NO_TITTLE_START)
                {
                    return false;
                }
                noticeProvList = GetTempNoticeProvisionList(ref tentPosNoTitleStart);
                // The fallback list needs the same non-empty CheckForNotices acceptance as titled
                // candidates.
                if (noticeProvList.IsEmpty || !noticeProvList.CheckForNotices())
                {
                    noticeProvList.Clear();
                    return false;
                }
            }

            // set flags
            noticeProvList.MarkNotices();
            // Only the temporary list is cleared; the provisions keep the notice flags that
            // MarkNotices set on them.
            noticeProvList.Clear();

            return true;
        }

        /// <summary>
        /// For every item-start provision except exhibits, it collects the provisions up to the
        /// next item and builds a sub-hierarchy by item kind. Financial items need more than two
        /// pages and found financial titles, and on success the scan skips past their provisions.
        /// Risk-factor items build a risk hierarchy. Other items build an item hierarchy outside
        /// FULLTEXT mode when unnumbered sub-clause matching is on, or are excluded in FULLTEXT
        /// mode. Returns whether any sub-hierarchy was built.
        /// </summary>
        private bool Build10KItemsPseudoHierarchy()
        {
            if (Logger.Logger.IsStageLogged(LogStage.FORM_10_K_ITEMS_PSEUDO_HIERARCHY))
            {
                string filename = DocumentRoot.Document.DocumentWorkflow.InputFile;
                Logger.Logger.LogStage(LogStage.FORM_10_K_ITEMS_PSEUDO_HIERARCHY, "***********************");
                Logger.Logger.LogStage(LogStage.FORM_10_K_ITEMS_PSEUDO_HIERARCHY, filename);
            }

            bool firstItemFound = false;

            for (int itemMarkPos = 0; itemMarkPos <= m_provList.UpperBound; ++itemMarkPos)
            {
                Provision itemMark = m_provList[itemMarkPos];

                if (!itemMark.IsItemClauseStart() ||
                    itemMark.IsRegularReportItem(RegularReportItem.EXHIBIT))
                {
                    continue;
                }

                if( Logger.Logger.IsStageLogged(LogStage.FORM_10_K_ITEMS_PSEUDO_HIERARCHY) )
                {
                    Logger.Logger.LogStage(LogStage.FORM_10_K_ITEMS_PSEUDO_HIERARCHY, itemMark.GetElementText());
                }

                ProvisionList itemProvisions;
                // Items with no following item numeration, or with nothing between, are skipped
                // entirely.
                if (!Get10KItemProvisions(itemMarkPos, out itemProvisions))
                {
                    continue;
                }

                if (itemMark.IsRegularReportItem(RegularReportItem.FINANCIAL))
                {
                    // a section of two pages or less is too short for financial statements
                    if (itemProvisions.Tail.PageFromDocStart - itemProvisions.Head.PageFromDocStart > 2 &&
                        itemProvisions.BuildFinancialTitlesHierarchy(IsForm10K))
                    {
                        itemMark.IsFinancialDataItem = true;

                        if (!firstItemFound)
                        {
                            firstItemFound = true;
                        }

                        int itemProvsEndIndex = m_provList.IndexOf(itemProvisions.Tail);
                        if (itemProvsEndIndex != -1)
                        {
                            // Jumps to the item's last provision; the loop increment then resumes
                            // at the provision after it.
                            itemMarkPos = itemProvsEndIndex;
                            continue;
                        }
                    }
                }
                else if (itemMark.IsRegularReportItem(RegularReportItem.RISK_FACTOR))
                {
                    // Risk-factor items are flagged even when BuildRiskHierarchy fails, and they
                    // never reach the generic handling.
                    itemMark.IsRiskFactorsItem = true;
                    if(itemProvisions.BuildRiskHierarchy() && !firstItemFound)
                    {
                        firstItemFound = true;
                    }
                    continue;
                }

                if (Configuration.Configuration.Instance.Mode != AnalyzerMode.FULLTEXT &&
                    Configuration.Configuration.Instance.MatchUnnumberedSubClauses &&
                    itemProvisions.Build10KItemHierarchy(itemMark.NodeText.GetPart(0).Order))
                {
                    if (!firstItemFound)
                    {
                        firstItemFound = true;
                    }
                }
                else if (Configuration.Configuration.Instance.Mode == AnalyzerMode.FULLTEXT)
                {
                    // fulltext for all plain text except in known designs
                    itemProvisions.MatchExcludeFromPseudoHierarchy();
                }
            }
            return firstItemFound;
        }

        /// <summary>
        /// Collects the provisions strictly between pos and the next item. The next item is the
        /// provision's next numeration when that is main-numbered with non-empty section jargon,
        /// otherwise the next Part/Item numeration searched from pos+1. Returns false when there is
        /// no next item or nothing lies between, so the last item in the list is never collected.
        /// </summary>
        private bool Get10KItemProvisions(int pos, out ProvisionList itemProvisionsList)
        {
            itemProvisionsList = new ProvisionList();
            int itemMarkPos = pos;
            Provision itemMark = m_provList[itemMarkPos];
            // get the next generating provision
            Provision itemNext = itemMark.FindNextNumeration();
            if( itemNext == null || !itemNext.IsMainNumeration || !itemNext.HasSectionJargon || string.IsNullOrEmpty(itemNext.SectionJargonText))
            {
                itemNext = m_provList.FindNextPartItemNumeration(pos + 1);
            }
            if (itemNext == null)
            {
                return false;
            }
            // If the next item is not found in this list, IndexOf gives -1, the loop never runs
            // and the result is false.
            int iNextNumByIndex = m_provList.IndexOf(itemNext);
            
            // get the provisions for this item
            ++pos;
            while (pos < iNextNumByIndex)
            {
                // MoveToNext advances pos, which ends the loop at the next item's index.
                Provision rprov = m_provList.MoveToNext(ref pos);
                itemProvisionsList.Add(rprov);
            }

            return !itemProvisionsList.IsEmpty;
        }

        /// <summary>
        /// Reinserts provisions from the document's deleted list into definition sections. It stops
        /// at the first insertion and returns true so BuildHierarchy rebuilds.
        /// </summary>
        private bool RestoreDefSecTableProvisions()
        {
            ProvisionList deletedProvs = DocumentRoot.Document.DeletedProvisions;
            if (deletedProvs.IsEmpty)
            {
                return false;
            }

            for (int i = 0; i <= m_provList.UpperBound; i++)
            {
                Provision prov = m_provList[i];
                if (!prov.IsDefinitionSectionStart())
                {
                    continue;
                }

                Provision provNumeration = prov.FindNextNumeration();
                // A definition section with no following numeration runs to the end of the zone:
                // trailing table provisions are tried there and the scan stops either way.
                if (provNumeration == null)
                {
                    if (m_provList.InsertLastTableDefSecProvisions(i, deletedProvs))
                    {
                        return true; // named definition in provision text at the end were just inserted
                    }
                    return false; // no need of looking at definitions after definition section start
                }
                int iNextPos = m_provList.IndexOf(provNumeration);

                // Otherwise insertion is tried between the definition start and the index of its
                // next numeration.
                if (m_provList.InsertTableDefSecProvisions(i, iNextPos, deletedProvs))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// At most one kind of fix per call. If an address provision is found, only that one is
        /// made unnumbered and true is returned at once. Otherwise every lone bogus number is
        /// stripped in a single traversal. True asks BuildHierarchy for another pass.
        /// </summary>
        private bool FixupNumerationHierarchy()
        {
            #region Move address to bottom

            // the close/sys/add is almost always at the end; in rare situations where
            // it precedes the sig, it is reordered manually
            m_addressProv = null;
            // CheckIsAddress returns false on its first hit, and m_addressProv then holds that
            // provision.
            Traverse(CheckIsAddress, true);
            if (m_addressProv != null)
            {
                if (Logger.Logger.IsStageLogged(LogStage.LIST_NUMERATION))
                {
                    Logger.Logger.LogStageFormat(LogStage.LIST_NUMERATION, "dentify address provision (make unnumbered): {0}", m_addressProv.GetElementText());
                }

                Provision prov = m_addressProv;
                // Clearing both the numeration type and the node text makes the provision
                // unnumbered in the next hierarchy build.
                prov.HasNumeration = NumerationType.None;

                prov.NodeText = null;

                return true;
            }

            #endregion

            #region Check for bogus numeration

            m_foundNotNumeration = false;
            Traverse(CheckIsNotNumeration, true);
            if (m_foundNotNumeration)
            {
                return true;
            }

            #endregion

            return false;
        }

        private bool CheckIsAddress(TreeNode aNode)
        {
            // only interested in provisions
            if ((int)aNode.SourceElementType <= (int)SourceElementType.PROVISION)
            {
                return true;
            }

            Provision prov = (Provision)aNode;

            if (prov.IsAddress())
            {
                m_addressProv = prov;
                // False is returned on a match so the traversal can stop; m_addressProv is set
                // just before.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds number texts that are really symbols. Every provision is checked against the
        /// ignore list. Embedded provisions (level 1 or more) are also checked against "(c)",
        /// "(C)", "R", "cc:", "Q:" and "A:", main provisions against "cc:", "Q:" and "A:". A match
        /// is stripped only if no sibling before or after has node text. Example: a lone "cc:"
        /// among unnumbered siblings is stripped, while "Q:" followed by a numbered "A:" keeps
        /// both.
        /// </summary>
        private bool CheckIsNotNumeration(TreeNode aNode)
        {
            // only interested in provisions
            if ((int)aNode.SourceElementType <= (int)SourceElementType.PROVISION)
            {
                return true;
            }

            Provision prov = (Provision)aNode;

            SectionNumberText numText = prov.NodeText;
            if (numText == null)
            {
                return true;
            }

            bool bFoundBogus = false;
            string numString = numText.GetText();

            bool bIgnore = false;
            string reason = string.Empty;

            // The ignore list is checked first, so it applies at any embedding level.
            if (m_numerIgnoreNumbers.Contains(numString))
            {
                bIgnore = true;
                reason = "notNumerIfLoneInSeq";
            }
            // embedded provision tests
            else if (prov.EmbeddedLevel >= 1)
            {
                if (string.CompareOrdinal(numString, "(c)") == 0 ||
                    string.CompareOrdinal(numString, "(C)") == 0)
                {
                    bIgnore = true;
                    reason = "embedded copyright";
                }
                else if (string.CompareOrdinal(numString, "R") == 0)
                {
                    bIgnore = true;
                    reason = "embedded registered";
                }
                else if (string.CompareOrdinal(numString, "cc:") == 0)
                {
                    bIgnore = true;
                    reason = "embedded carbon copy";
                }
                else if (string.CompareOrdinal(numString, "Q:") == 0)
                {
                    bIgnore = true;
                    reason = "embedded question";
                }
                else if (string.CompareOrdinal(numString, "A:") == 0)
                {
                    bIgnore = true;
                    reason = "embedded answer";
                }
            }
            // main provision tests
            else if (string.CompareOrdinal(numString, "cc:") == 0)
            {
                bIgnore = true;
                reason = "main carbon copy";
            }
            else if (string.CompareOrdinal(numString, "Q:") == 0)
            {
                bIgnore = true;
                reason = "main question";
            }
            else if (string.CompareOrdinal(numString, "A:") == 0)
            {
                bIgnore = true;
                reason = "main answer";
            }


            if (bIgnore)
            {
                // there are other conditions that we can check here - e.g.:
                //   prov num = ( 3)
                //   prev prov num = ( 1)
                bool bIsAlone = true;
                // The walk checks all previous siblings and then all following ones; one sibling
                // with node text anywhere keeps this provision's number.
                Provision exProv = (Provision)prov.Prev; ;
                while (exProv != null)
                {
                    if (exProv.NodeText != null)
                    {
                        bIsAlone = false;
                        break;
                    }
                    exProv = (Provision)exProv.Prev;
                }
                if (bIsAlone)
                {
                    // check following provs also
                    exProv = (Provision)prov.Next;
                    while (exProv != null)
                    {
                        if (exProv.NodeText != null)
                        {
                            bIsAlone = false;
                            break;
                        }
                        exProv = (Provision)exProv.Next;
                    }
                }

                bFoundBogus = bIsAlone;
            }

            if (bFoundBogus)
            {
                if (Logger.Logger.IsStageLogged(LogStage.LIST_NUMERATION))
                {
                    Logger.Logger.LogStageFormat(LogStage.LIST_NUMERATION, "identify {0} provision (make unnumbered): {1}", reason, prov.GetElementText());
                }

                prov.HasNumeration = NumerationType.None;

                prov.NodeText = null;

                m_foundNotNumeration = true;
            }

            // Always returns true so the traversal visits every provision and all bogus numbers
            // are stripped in one pass.
            return true;
        }
        
        /// <summary>
        /// For each flagged provision, it is excused if IsExcusedFromNumErr says so. It is also
        /// excused if its numeration is preceded by WS1ON or WS1OFF jargon whose text is title
        /// case. Excused provisions become unnumbered and the result is true, which makes
        /// BuildHierarchy run another pass.
        /// </summary>
        private bool FixupNumerationErrors()
        {
            bool bFixed = false;

            // handle provs in the error list
            foreach (Element errElem in ErrorNumerationList)
            {
                Provision prov = errElem.Provision;

                bool bExcuseProv = prov.IsExcusedFromNumErr(m_provList);
                if (!bExcuseProv)
                {
                    SectionNumberText numText = prov.NodeText;
                    // Provisions without node text can only be excused by IsExcusedFromNumErr.
                    if (numText != null)
                    {
                        Jargon precedingJargon = numText.PrecedingJargon;
                        if (precedingJargon != null)
                        {
                            if (precedingJargon.HasType(JargonTypes.WS1ON) ||
                                precedingJargon.HasType(JargonTypes.WS1OFF))
                            {
                                string precedingText = precedingJargon.GetElementText();
                                bExcuseProv = IsTitleCase(precedingText);
                            }
                        }
                    }
                }

                if (bExcuseProv)
                {
                    if (Logger.Logger.IsStageLogged(LogStage.LIST_NUMERATION))
                    {
                        Logger.Logger.LogStageFormat(LogStage.LIST_NUMERATION, "excuse numeration error (make unnumbered): {0}", prov.GetElementText());
                    }

                    // remove num node
                    prov.HasNumeration = NumerationType.None;
                    prov.NodeText = null;

                    bFixed = true;
                }
            }

            return bFixed;
        }

        /// <summary>
        /// True when every non-empty entry of the StringList built from the string starts with an
        /// uppercase character. Empty entries are skipped, and a list with no entries gives true.
        /// </summary>
        private bool IsTitleCase(string aString)
        {
            StringList words = new StringList(aString);
            foreach (string word in words)
            {
                if (!string.IsNullOrEmpty(word) && (!Char.IsUpper(word[0])))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Detects a two-provision notice title. prov must be a notice title at a level above 0 and
        /// a header subtitle. nextProv must be a main-numbered header subtitle whose number can
        /// start a list and which can be prov's child. The provision after nextProv, at aPos+1,
        /// must have no subtitle, no main numeration, and either be able to start notices or begin
        /// with TITTLE_STARTER jargon. On success both are flagged; aPos is not changed.
        /// </summary>
        private bool IsCompositeNoticesStart(Provision prov, Provision nextProv, ref int aPos)
        {
            bool bRet = false;

            int subTitleLevel = 0;
            int minSubTitleLevel = 0;

            bool headerSubTitle = prov.CanBeNoticeSectionTitle(ref subTitleLevel);
            bool nextHeaderSubTitle = nextProv.IsHeaderSubTitle && nextProv.IsMainNumeration;

            if (headerSubTitle && nextHeaderSubTitle &&
                (subTitleLevel > minSubTitleLevel) &&
                prov.IsHeaderSubTitle &&
                nextProv.NodeText.CanStartList() &&
                nextProv.CanBeChildOf(prov))
            {
                // must check provision after next one
                int pos = aPos;
                ++pos;
                if (pos <= m_provList.UpperBound)
                {
                    Provision nnext = m_provList[pos];

                    // The jargon must sit exactly at the provision's start location.
                    bool bHasTitleStarter = nnext.JargonList.FindJargonTypeAt(JargonTypes.TITTLE_STARTER, nnext.Location.Start) != null;
                    if (!nnext.HasSubTitle &&
                        !nnext.IsMainNumeration &&
                        (nnext.CanBeNoticeSectionStart() || bHasTitleStarter))
                    {
                        prov.IsCompositeNoticesStart = true;
                        nextProv.IsCompositeNoticesStart = true;
                        bRet = true; // found compo
                    }
                }
            }

            return bRet;
        }

        private ProvisionList GetTempNoticeProvisionList(ref int aPos)
        {
            int pos = aPos;
            Provision prov = m_provList[pos];
            Provision nextProv = prov.FindNextNumeration();

            ProvisionList provList = new ProvisionList();

            // Because && binds tighter than ||, the first provision is skipped when it is neither
            // a notice title nor a no-title start, or when it cannot be a notice section start.
            // Only a provision that is a title or no-title start and can also start notices is
            // included itself.
            if (!prov.CanBeNoticeSectionTitle() && !prov.CanBeNoticeSectionNoTitleStart() || !prov.CanBeNoticeSectionStart())
            {
                ++pos;
            }

            // Collects up to, but not including, the title's next numeration, or to the end of the
            // list when there is none.
            while ((pos >= 0) && (pos <= m_provList.UpperBound) && !prov.Equals(nextProv))
            {
                prov = m_provList.MoveToNext(ref pos);

                if (!prov.Equals(nextProv))
                {
                    provList.Add(prov);
                }
            }
            return provList;
        }

        /// <summary>
        /// Label for a recitals zone. An empty zone gives "Recitals". With exactly two recital
        /// zones it delegates to the first or second helper, and otherwise the label follows the
        /// first provision's type. The final-recital flag is set only when the first provision's
        /// text is exactly "Final Recital".
        /// </summary>
        private string GetRecitalsText()
        {
            var bIsFinalRecital = false;
            Provision firstProvision = m_provList.Head;
            string text = string.Empty;
            // The null-conditional call leaves text empty for an empty zone, which then returns on
            // the next line.
            firstProvision?.GetElementText(out text);
            if (firstProvision == null) return "Recitals";

            if (string.CompareOrdinal(text, "Final Recital") == 0) bIsFinalRecital = true;
            ProvisionType firstProvisionType = firstProvision.ProvisionType;
            int recitalsCount = ((Instrument)GetAncestor(SourceElementType.INSTRUMENT)).NumberOfRecitals;
            if (recitalsCount == 2)
            {
                if (RecitalNumber == 1) return GetFirstRecitalsSIText(firstProvisionType);
                return GetSecondRecitalsSIText(firstProvisionType, bIsFinalRecital);
            }
            switch (firstProvisionType)
            {
                case ProvisionType.RECITAL:
                    return "Recitals";
                case ProvisionType.RESOLUTION:
                    return "Resolutions";
                case ProvisionType.ORDER:
                    return "Orders";
            }
            return "Recitals";
        }

        /// <summary>
        /// Gives "First …" when the next zone starts with the same provision type or has the
        /// matching RecitalType, else the plain label. Example: RECITAL here with a next zone typed
        /// RECITALS gives "First Recitals". Other provision types give "First Recitals". Next is
        /// assumed to be a SubInstrument.
        /// </summary>
        private string GetFirstRecitalsSIText(ProvisionType recitalType)
        {
            SubInstrument secondSI = (SubInstrument)Next;
            var secondSIType = secondSI.RecitalType;
            Provision provSecondSI = secondSI.ProvisionList.Head;
            if (provSecondSI == null) return "Recitals";
            ProvisionType provSecondSIType = provSecondSI.ProvisionType;
            switch (recitalType)
            {
                case ProvisionType.RECITAL:
                    if (ProvisionType.RECITAL == provSecondSIType || secondSIType == RecitalType.RECITALS)
                        return "First Recitals";
                    return "Recitals";
                case ProvisionType.RESOLUTION:
                    if (ProvisionType.RESOLUTION == provSecondSIType || secondSIType == RecitalType.RESOLUTIONS)
                        return "First Resolutions";
                    return "Resolutions";
                case ProvisionType.ORDER:
                    if (ProvisionType.ORDER == provSecondSIType || secondSIType == RecitalType.ORDERS)
                        return "First Orders";
                    return "Orders";
            }
            return "First Recitals";
        }

        /// <summary>
        /// With no previous zone it gives "Recitals". Otherwise it mirrors GetFirstRecitalsSIText
        /// with "Second …" labels. A FINAL_RECITAL-led zone gives "Final Recital" only when its
        /// first provision's text matched exactly.
        /// </summary>
        private string GetSecondRecitalsSIText(ProvisionType recitalType, Boolean finalRecital)
        {
            var isOneRecital = Prev == null;
            if (isOneRecital) return "Recitals";
            SubInstrument firstSI = (SubInstrument)Prev;
            RecitalType firstSIType = firstSI.RecitalType;
            Provision provFirstSI = firstSI.ProvisionList.Head;
            if (provFirstSI == null) return "Recitals";
            ProvisionType provFirstSIType = provFirstSI.ProvisionType;
            switch (recitalType)
            {
                case ProvisionType.RECITAL:
                    if (ProvisionType.RECITAL == provFirstSIType || firstSIType == RecitalType.RECITALS)
                        return "Second Recitals";
                    return "Recitals";
                case ProvisionType.RESOLUTION:
                    if (ProvisionType.RESOLUTION == provFirstSIType || firstSIType == RecitalType.RESOLUTIONS) 
                        return "Second Resolutions";
                    return "Resolutions";
                case ProvisionType.ORDER:
                    if (ProvisionType.ORDER == provFirstSIType || firstSIType == RecitalType.ORDERS)
                        return "Second Orders";
                    return "Orders";
                case ProvisionType.FINAL_RECITAL:
                    if (finalRecital)
                        return "Final Recital";
                    return "Second Recitals";
            }
            return "Second Recitals";
        }
        
        /// <summary>
        /// Scans main-numbered, single-part provisions whose jargon starts with "Item"/"ITEM" and
        /// remembers the last one with order 5. Any order-6 item stops the scan and cancels the
        /// marking. Example: items 1, 2, 5, 7 flag the item 5; items 1, 5, 6 flag nothing.
        /// </summary>
        private void ProcessForm10KItemSix()
        {
            bool bItemSixFound = true;
            Provision nextPartItemSix = null;

            foreach (Provision prov in ProvisionList)
            {
                if (prov.IsMainNumeration && prov.HasSectionJargon)
                {
                    string sectionJargon = prov.SectionJargonText;
                    
                    if (!string.IsNullOrEmpty(sectionJargon) &&
                        (sectionJargon.StartsWith("Item", StringComparison.Ordinal) ||
                         sectionJargon.StartsWith("Item".ToUpper(), StringComparison.Ordinal)) &&
                        (prov.NodeText.PartCount == 1))
                    {
                        int order = prov.NodeText.GetPart(0).Order;
                        if (order == 5)
                        {
                            nextPartItemSix = prov;
                        }
                        else if (order == 6)
                        {
                            bItemSixFound = false;
                            break;
                        }
                    }
                }
            }

            if (bItemSixFound && nextPartItemSix != null)
            {
                nextPartItemSix.IsItemFive = true;
            }
        }

        /// <summary>
        /// Walks single-part Item provisions in order and compares each one's order with the
        /// previous item's. When the gap exceeds 1, it stores the difference on both parts.
        /// Example: Item 2 then Item 5 stores 3 on both. A single-part Part heading resets the
        /// chain, so items are only compared within one Part.
        /// </summary>
        private void ProcessForm10QItems()
        {
            Provision prevItemProvision = null;

            foreach (Provision prov in ProvisionList)
            {
                if (!prov.IsMainNumeration || !prov.HasSectionJargon)
                {
                    continue;
                }
                string sectionJargon = prov.SectionJargonText;
                if (string.IsNullOrEmpty(sectionJargon))
                {
                    continue;
                }
                bool bIsItemBreak =
                    sectionJargon.StartsWith("Item", StringComparison.Ordinal) ||
                    sectionJargon.StartsWith("Item".ToUpper(), StringComparison.Ordinal);

                bool bIsPartBreak = 
                    sectionJargon.StartsWith("Part", StringComparison.Ordinal) ||
                    sectionJargon.StartsWith("Part".ToUpper(), StringComparison.Ordinal);
                if (bIsItemBreak && (prov.NodeText.PartCount == 1))
                {
                    // The first item after a start or a Part break only seeds the comparison.
                    if (prevItemProvision == null)
                    {
                        prevItemProvision = prov;
                    }
                    else
                    {
                        int order = prov.NodeText.GetPart(0).Order;
                        // Three-digit orders are reduced to their hundreds digit: 201 becomes (201
                        // - 1) / 100 = 2. The current order is reduced for 101 to 999, the
                        // previous order for 100 to 900 inclusive.
                        if (order > 100 && order < 1000){
                           order =  (order - order % MAX_PASSES)/MAX_PASSES;
                        }
                        int prevOrder = prevItemProvision.NodeText.GetPart(0).Order;
                        if (prevOrder >= 100 && prevOrder <= 900)
                        {
                            prevOrder = (prevOrder - prevOrder % MAX_PASSES) / MAX_PASSES;
                        }
                        int orderDiff = (order - prevOrder);
                        if (orderDiff > 1)
                        {
                            prevItemProvision.NodeText.GetPart(0).NextItemOrderDifference = orderDiff;
                            prov.NodeText.GetPart(0).PrevItemOrderDifference = orderDiff;
                        }
                        // The previous item advances whether or not a gap was recorded.
                        prevItemProvision = prov;
                    }
                }
                else if (bIsPartBreak && (prov.NodeText.PartCount == 1))
                {
                    prevItemProvision = null;
                }
            }
        }
        #endregion
    }
}
