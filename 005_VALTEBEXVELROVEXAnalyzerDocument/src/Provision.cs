using System;
using System.Collections.Generic;
using System.Text;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public partial class Provision : StorageSourceElement
    {
        #region Private Constants

        /// <summary>
        /// Used as the "not set" marker for page, paragraph and sentence offsets, and returned by
        /// ParagraphNumber when there is no location.
        /// </summary>
        private const int NotInitialized = -1;

        #endregion

        #region Private Fields

        private ProvisionType m_provisionType;

        /// <summary>
        /// subtitle of an instruement. For example, the defition section header "SECTION 1.01"
        /// </summary>
        private MainElement m_subTitle;
        private MainElement m_pseudoEmbedTitle;

        private int m_pageNumber;  // this is the page number of a provision. For example
                                     // if a legend, then the page will be its head
                                     // if an instrument, then the page will be the start page of the instrument
                                     // the location record of a provision is different from page number 
                                     // page number of a provision may be smaller than
                                     // the the page number of its location since instrument may start from 
                                     // the second half of the page 
        private int m_footnoteNumber;
        private int m_headerNumber;

        private int m_pageFromDocStart;

        private int m_edgarLevel;

        private int m_tableNumber;
        private int m_rowNumber;
        private int m_cellNumber;

        private bool m_isFootnote;
        private bool m_bHasSectionJargon;

        private MainElementList m_ceVariableList;
        private MainElementList m_ceIncludeTemplate;
        private MainElementList m_WordBookmarkList;
        private MainElementList m_ceAttachTemplate;
        private MainElementList m_CCList;
        private MainElementList m_SSList;

        private bool m_containsLineBreak;
        private bool m_bIsCapParenHeader;
        private bool m_bIsInHeaderTOCPage;
        private bool m_bIsLegend;
        private bool m_bIsAttachmentLabel;
        private bool m_bIsReLine;
        private bool m_bFollowsNumerationOnlyProv;
        private bool m_bIsInEmbeddedInstrument;
        private bool m_bIsInDefSec;
        private bool m_bIsTableCaption;
        private bool m_bIsProvStartsWithBullet;
        private bool m_bIsInListOfSchedules;
        private bool m_bIsPseudoInstrument;
        private bool m_bPrecedInstrTitle;
        private bool m_isInQASection;
        private bool m_startsPseudoHierarchy;
        private bool m_isLastItemClause;
        private bool m_bCompositeNoticesStart;
        private bool m_bIsGoverningLawProvision;
        private bool m_bIsPreferredGoverningLaw;
        private bool m_bIsUnnumberedEdgarHeader;
        public bool m_isStartOfSignatureSection;
        private bool m_isOrphanSignatureSection;
        private bool m_inDoubleQuotes;
        private bool m_flagNumberTextDifferences;

        private string m_fullProvBookmark;
        private string m_multiLineSeparator;

        private List<Point> m_pageBreakList;

        private List<Sentence> m_sentenceList;
        //List of sentences.
        //By definition. there is one and only one parent having not-null (or empty) m_sentenceList
        //by checking how SentenceList property is made, above statement is true.
        //to prove, use induction on structure: the smallest structural unit of instrument hierarchy is
        //provision (not a list). for an instrument , the top provision (node) has non-null(not empty) m_sentenceList,
        //when a provision is not the top provision, there are two cases:
        //1. not-embedded provision: this provision is within an instrument title; in this case, this provision
        //   is not initialized at all (empty)
        //2. embedded provision, the top of an embedded provision: this is the same as non-embedded provision
        //   of isntrument title.
        //3. others embedded sentences: it's ParentProvision refferences top of embedded provision. and its
        //  SenteceList property delegates it role to its parent.

        #endregion

        #region Private Members

        private MainElementList m_capsList;
        private ElementList m_biudList;
        private JargonList m_jargonList;
        private ElementList m_titles;
        private MainElementList m_legends;
        private MainElementList m_parens;
        private MainElementList m_bracketedWords;
        private MainElementList m_angleBracketedWords;
        private MainElementList m_quotedWords;
        private MainElementList m_hyperlinks;
        private MainElementList m_lonelyElements;
        private MainElementList m_lines;
        private MainElementList m_quotations;
        private MainElementList m_citations;
        private MainElementList m_textualSectionReferences;
        private MainElementList m_productNames;
        private MainElementList m_caseReferences;
        private MainElementList m_highMagnitudeUnits;

        private ElementList m_danglingParens;
        private ElementList m_danglingBrackets;
        private ElementList m_danglingQuotes;

        private DateList m_dates;
        private DefinitionList m_definitionList;
        private DefinedTermList m_definedTermList;

        private CrossReferenceList m_sectionRefList;
        private CrossReferenceList m_xDocRefList;
        private CrossReferenceList m_oldXdocRefList;
        private CrossReferenceList m_oldLawRefList;
        private CrossReferenceList m_newXdocRefList;
        private CrossReferenceList m_newLawRefList;
        private CrossReferenceList m_conformingPhraseList;

        private BuiltTermList m_builtTermsList;
        private InstrumentAttributeList m_instrumentAttributes;

        private UIntArray m_endPageFootnotes;
        private UIntArray m_footnotes;
        private UIntArray m_runNumbers;

        private LocationList m_RunLocations;
        private string m_textPage;

        private Location m_lastWordAtPageLocation;

        private Element m_lastProvWord;
        private Element m_clauseBodyStart;
        private Provision m_ParentProv;
        private bool _isParentDefSection;

        private int m_bContractExpressNonContinousParaNum;
        private SectionNumberTextList m_sectionNumbers = new SectionNumberTextList();
        private Element m_signatureHead; //this is location for whereQA section header let first character to appear

        private MainElementList m_bookmarkErrorList;

        private MainElementList m_bookmarkedSecRefList;

        private bool m_isWithinCopyToZone;

        private bool m_isInCEPLCNote;

        #endregion

        public Provision()
        {
            Initialize();
        }

        public bool IsParentDefSection
        {
            get
            {
                return _isParentDefSection;
            }
            set
            {
                _isParentDefSection = value;
            }
        }

        public Element LastProvisionWord
        {
            get
            {

                return m_lastProvWord;

            }
            set
            {
                m_lastProvWord = value;
            }
        }
        #region Properties

        /// <summary>
        /// Gets or sets provision type
        /// CATEGORY : data access
        /// </summary>
        public ProvisionType ProvisionType
        {
            get { return m_provisionType; }
            set
            {
                // The type can be set only once while it is still INVALID. After that, the only
                // change allowed is a reset back to INVALID, and that reset is refused for
                // SUB_DOCUMENT and HEADER provisions. SetProvisionType bypasses both rules.
                if (m_provisionType == ProvisionType.INVALID ||
                    (value == ProvisionType.INVALID && !IsSubDocumentProvision))
                {
                    m_provisionType = value;
                }
            }
        }
        /// <summary>
        /// subtitle of an instruement. For example, the defition section header "SECTION 1.01"
        /// CATEGORY : data access
        /// </summary>
        public MainElement SubTitle
        {
            get { return m_subTitle; }
            set { m_subTitle = value; }
        }

        public bool IsStartOfSignatureSection
        {
            get { return m_isStartOfSignatureSection; }
            set { m_isStartOfSignatureSection = value; }
        }

        public bool IsOrphanSignatureSection
        {
            get { return m_isOrphanSignatureSection; }
            set { m_isOrphanSignatureSection = value; }
        }

        public MainElement PseudoEmbeddedTitle
        {
            get { return m_pseudoEmbedTitle; }
            set { m_pseudoEmbedTitle = value; }
        }

        public bool HasSubTitle { get { return SubTitle != null; } }

        public Element LastProvWordWhenAttachedTitle { get; set; }

        public bool IsSubDocumentProvision
        {
            get
            {
                return ((ProvisionType == ProvisionType.SUB_DOCUMENT) ||
                        (ProvisionType == ProvisionType.HEADER));
            }
        }


        /// <summary>
        /// Gets or sets page number of this provision.
        /// CATEGORY : data access
        /// </summary>
        public int PageNumber
        {
            get { return m_pageNumber; }
            set { m_pageNumber = value; }
        }
        public int PageFromDocStart
        {
            get { return m_pageFromDocStart; }
            set { m_pageFromDocStart = value; }
        }
        public int EdgarLevel
        {
            get { return m_edgarLevel; }
            set { m_edgarLevel = value; }
        }

        public int StartPage
        {
            get { return Location.Page; }
        }

        /// <summary>
        /// Gets or sets footnote number
        /// CATEGORY : data access
        /// </summary>
        public int FootnoteNumber
        {
            get { return m_footnoteNumber; }
            set { m_footnoteNumber = value; }
        }

        /// <summary>
        /// Gets or sets table number
        /// CATEGORY : data access
        /// </summary>
        public int TableNumber
        {
            get { return m_tableNumber; }
            set { m_tableNumber = value; }
        }

        /// <summary>
        /// Gets or sets row number
        /// CATEGORY : data access
        /// </summary>
        public int RowNumber
        {
            get { return m_rowNumber; }
            set { m_rowNumber = value; }
        }

        /// <summary>
        /// Gets or sets cell number
        /// CATEGORY : data access
        /// </summary>
        public int CellNumber
        {
            get { return m_cellNumber; }
            set { m_cellNumber = value; }
        }

        public MainElementList ceVariableList
        {
            get { return m_ceVariableList; }
            set { m_ceVariableList = value; }
        }

        public MainElementList ceIncludeTemplate
        {
            get { return m_ceIncludeTemplate; }
            set { m_ceIncludeTemplate = value; }
        }

        public MainElementList ceAttachTemplate
        {
            get { return m_ceAttachTemplate; }
            set { m_ceAttachTemplate = value; }
        }
        public MainElementList CCList
        {
            get { return m_CCList; }
            set { m_CCList = value; }
        }
        public MainElementList WordBookmarkList
        {
            get { return m_WordBookmarkList; }
            set { m_WordBookmarkList = value; }
        }

        /// <summary>
        /// A store for the invalid bookmark errors, not yet reported
        /// </summary>
        public MainElementList bookmarkErrorList
        {
            get { return m_bookmarkErrorList; }
            set { m_bookmarkErrorList = value; }
        }

        /// <summary>
        /// A store for the bookmarked sec refs, which need translation
        /// </summary>
        public MainElementList bookmarkedSecRefList
        {
            get { return m_bookmarkedSecRefList; }
            set { m_bookmarkedSecRefList = value; }
        }

        /// <summary>
        /// Gets or sets paragraph number
        /// CATEGORY : data access
        /// </summary>
        public int ParagraphNumber
        {
            // Returns -1 when the provision has no location yet.
            get
            {
                if (null == Location)
                {
                    return NotInitialized;
                }
                return Location.Start.OffsetParagraph;
            }
        }

        public int ContractExpressNonContinousParaNum
        {
            get { return m_bContractExpressNonContinousParaNum; }
            set { m_bContractExpressNonContinousParaNum = value; }
        }

        public bool HasSectionJargon
        {
            get { return m_bHasSectionJargon; }
            set { m_bHasSectionJargon = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the provision contains a line break element.
        /// CATEGORY : data access
        /// </summary>
        public bool IsContainingLineBreak
        {
            // A provision counts as containing a line break when it has more than one line
            // element.
            get { return Lines.Count > 1; }
        }

        public bool IsCapParenHeader
        {
            get { return m_bIsCapParenHeader; }
            set { m_bIsCapParenHeader = value; }
        }

        public bool IsInHeaderTOCPage
        {
            get { return m_bIsInHeaderTOCPage; }
            set { m_bIsInHeaderTOCPage = value; }
        }

        public bool IsLegend
        {
            get { return m_bIsLegend; }
            set { m_bIsLegend = value; }
        }

        public bool IsAttachmentLabel
        {
            get { return m_bIsAttachmentLabel; }
            set { m_bIsAttachmentLabel = value; }
        }

        public bool IsReLine
        {
            get { return m_bIsReLine; }
            set { m_bIsReLine = value; }
        }

        public bool FollowsNumerationOnlyProv
        {
            get { return m_bFollowsNumerationOnlyProv; }
            set { m_bFollowsNumerationOnlyProv = value; }
        }

        public bool IsInEmbeddedInstrument
        {
            get { return m_bIsInEmbeddedInstrument; }
            set { m_bIsInEmbeddedInstrument = value; }
        }
        public bool IsInDefinitionSection
        {
            get { return m_bIsInDefSec; }
            set { m_bIsInDefSec = value; }
        }
        public bool IsTableCaption
        {
            get { return m_bIsTableCaption; }
            set { m_bIsTableCaption = value; }
        }
        public bool IsTableProvision
        {
            get { return (ProvisionType == ProvisionType.TABLE); }
        }

        public bool IsProvStartsWithBullet
        {
            get { return m_bIsProvStartsWithBullet; }
            set { m_bIsProvStartsWithBullet = value; }
        }
        public bool IsInListOfSchedules
        {
            get { return m_bIsInListOfSchedules; }
            set { m_bIsInListOfSchedules = value; }
        }
        public bool IsPseudoInstrument
        {
            get { return m_bIsPseudoInstrument; }
            set { m_bIsPseudoInstrument = value; }
        }

        public bool PrecedInstrumentTitle
        {
            get { return m_bPrecedInstrTitle; }
            set { m_bPrecedInstrTitle = value; }
        }

        public bool IsInQuestionsAnswersSection
        {
            get { return m_isInQASection; }
            set { m_isInQASection = value; }
        }

        public bool IsPseudoNumeration
        {
            get
            {
                return NodeText != null && NodeText.IsPseudoNumber;
            }
        }

        public bool IsLastItemClause
        {
            get { return m_isLastItemClause; }
            set { m_isLastItemClause = value; }
        }

        public bool StartsPseudoHierarchy
        {
            get { return m_startsPseudoHierarchy; }
            set { m_startsPseudoHierarchy = value; }
        }

        public bool IsRiskFactorsItem
        {
            get;
            set;
        }

        public bool IsFinancialDataItem
        {
            get;
            set;
        }

        public Boolean IsRiskCategory
        {
            get;
            set;
        }

        public Boolean IsRiskFactor
        {
            get;
            set;
        }

        public Boolean IsFinancialClause
        {
            get;
            set;
        }

        public Boolean IsNotesClauseStart
        {
            get;
            set;
        }

        public Boolean ExcludeFromPseudoHierarchy
        {
            get;
            set;
        }

        public Boolean IsInstrumentTitle2NdTopParagraph
        {
            get;
            set;
        }

        public Boolean IsSignatureSectionInDocStartPage
        {
            get;
            set;
        }

        public bool IsCompositeNoticesStart
        {
            get { return m_bCompositeNoticesStart; }
            set { m_bCompositeNoticesStart = value; }
        }


        public bool IsGoverningLawProvision
        {
            get { return m_bIsGoverningLawProvision; }
            set { m_bIsGoverningLawProvision = value; }
        }

        public bool IsPreferredGoverningLaw
        {
            get { return m_bIsPreferredGoverningLaw; }
            set { m_bIsPreferredGoverningLaw = value; }
        }

        public bool IsUnnumberedEdgarHeader
        {
            get { return m_bIsUnnumberedEdgarHeader; }
            set { m_bIsUnnumberedEdgarHeader = value; }
        }

        public int HeaderNumber
        {
            get { return m_headerNumber; }
            set { m_headerNumber = value; }
        }

        /// <summary>
        /// Checks if this is footnote
        /// </summary>
        public bool IsFootNote
        {
            get { return m_isFootnote; }
            set { m_isFootnote = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating if this is embedded.
        /// CATEGORY : data access
        /// </summary>
        public bool IsEmbedded
        {
            // A provision counts as embedded exactly when it has no sentence list of its own. In
            // that case Sentences reads through the parent provision.
            get { return (null == m_sentenceList); }
        }

        /// <summary>
        /// Gets or sets the page break list
        /// CATEGORY : data access
        /// </summary>

        public List<Point> PageBreakList
        {
            // An empty list here means this provision has no page breaks of its own, and the
            // parent's list is used instead. The parent's list is returned as is, so changes made
            // through this getter affect the parent.
            get
            {
                if (m_pageBreakList.Count == 0)
                {
                    Provision parentProvision = GetParentProvision(true);
                    if (parentProvision != null)
                    {
                        return parentProvision.m_pageBreakList;
                    }
                }
                return m_pageBreakList;
            }
            set { m_pageBreakList = value; }
        }

        /// <summary>
        /// Gets or sets the parent provision
        /// CATEGORY : data access
        /// </summary>
        public Provision ParentProvision
        {
            get { return m_ParentProv; }
            set { m_ParentProv = value; }
        }

        /// <summary>
        /// Gets or sets the sentence list
        /// CATEGORY : data access
        /// </summary>
        public List<Sentence> Sentences
        {
            // An embedded provision delegates to its parent, recursively. If the list is null and
            // ParentProvision is also null, this throws a NullReferenceException, so every
            // embedded provision must have its parent set before Sentences is read.
            get
            {
                if (m_sentenceList != null)
                {
                    return m_sentenceList;
                }
                return m_ParentProv.Sentences;
            }
            set { m_sentenceList = value; }
        }

        /// <summary>
        /// Gets a list of capitalized terms
        /// CATEGORY : data access
        /// </summary>
        public MainElementList CapitalizedTerms
        {
            get { return m_capsList; }
        }

        /// <summary>
        /// Gets a list of b,i,u or d sequences
        /// CATEGORY : data access
        /// </summary>
        public ElementList BiudList
        {
            get { return m_biudList; }
        }

        /// <summary>
        /// Gets a jargon list
        /// CATEGORY : data access
        /// </summary>
        public JargonList JargonList
        {
            get { return m_jargonList; }
        }

        /// <summary>
        /// Gets a title list
        /// CATEGORY : data access
        /// </summary>
        public ElementList Titles
        {
            get { return m_titles; }
        }

        /// <summary>
        /// Gets a legend list
        /// CATEGORY : data access
        /// </summary>
        public MainElementList Legends
        {
            get { return m_legends; }
        }

        /// <summary>
        /// Gets a list of parenthetical terms
        /// CATEGORY : data access
        /// </summary>
        public MainElementList ParentheticalTerms
        {
            get { return m_parens; }
        }

        /// <summary>
        /// Gets a list of bracketed terms
        /// CATEGORY : data access
        /// </summary>
        public MainElementList BracketedTerms
        {
            get { return m_bracketedWords; }
        }

        /// <summary>
        /// Gets a list of angle bracketed terms
        /// CATEGORY : data access
        /// </summary>
        public MainElementList AngleBracketedTerms
        {
            get { return m_angleBracketedWords; }
        }

        /// <summary>
        /// Gets a list of quoted terms
        /// CATEGORY : data access
        /// </summary>
        public MainElementList QuotedTerms
        {
            get { return m_quotedWords; }
        }

        /// <summary>
        /// Gets a list of hyperlinks
        /// CATEGORY : data access
        /// </summary>
        public MainElementList HyperLinks
        {
            get { return m_hyperlinks; }
        }

        /// <summary>
        /// Gets a list of lonely elements
        /// CATEGORY : data access
        /// </summary>
        public MainElementList LonelyElements
        {
            get { return m_lonelyElements; }
        }

        /// <summary>
        /// Gets a list of lines
        /// CATEGORY : data access
        /// </summary>
        public MainElementList Lines
        {
            get { return m_lines; }
        }

        public MainElementList Quotations
        {
            get { return m_quotations; }
        }

        public MainElementList Citations
        {
            get { return m_citations; }
        }

        public MainElementList TextualSectionReferences
        {
            get { return m_textualSectionReferences; }
        }

        public MainElementList ProductNames
        {
            get { return m_productNames; }
        }

        public MainElementList HighMagnitudeUnits
        {
            get { return m_highMagnitudeUnits; }
        }

        /// <summary>
        /// Gets a list of dangling parens
        /// CATEGORY : data access
        /// </summary>
        public ElementList DanglingParens
        {
            get { return m_danglingParens; }
        }

        /// <summary>
        /// Gets a list of dangling brackets
        /// CATEGORY : data access
        /// </summary>
        public ElementList DanglingBrackets
        {
            get { return m_danglingBrackets; }
        }

        /// <summary>
        /// Gets a list of dangling quotes
        /// CATEGORY : data access
        /// </summary>
        public ElementList DanglingQuotes
        {
            get { return m_danglingQuotes; }
        }

        /// <summary>
        /// Gets a list of dates
        /// CATEGORY : data access
        /// </summary>
        public DateList Dates
        {
            get { return m_dates; }
        }

        /// <summary>
        /// Gets a list of definitions
        /// CATEGORY : data access
        /// </summary>
        public DefinitionList Definitions
        {
            get { return m_definitionList; }
        }

        public DefinedTermList DefinedTerms
        {
            get { return m_definedTermList; }
        }

        /// <summary>
        /// Gets the list of section references
        /// CATEGORY : data access
        /// </summary>
        public CrossReferenceList SectionReferences
        {
            get { return m_sectionRefList; }
        }

        /// <summary>
        /// Gets the list of cross references to other documents
        /// CATEGORY : data access
        /// </summary>
        public CrossReferenceList CrossDocReferences
        {
            get { return m_xDocRefList; }
        }

        public CrossReferenceList OldCrossDocReferences
        {
            get { return m_oldXdocRefList; }
        }

        public CrossReferenceList OldLawReferences
        {
            get { return m_oldLawRefList; }
        }

        public CrossReferenceList NewCrossDocReferences
        {
            get { return m_newXdocRefList; }
        }

        public CrossReferenceList NewLawReferences
        {
            get { return m_newLawRefList; }
        }

        public CrossReferenceList ConformingPhrases
        {
            get { return m_conformingPhraseList; }
        }

        /// <summary>
        /// Gets the list of built terms
        /// CATEGORY : data access
        /// </summary>
        public BuiltTermList BuiltTerms
        {
            get { return m_builtTermsList; }
        }

        /// <summary>
        /// Gets the list of instrument attributes
        /// CATEGORY : data access
        /// </summary>
        public InstrumentAttributeList InstrumentAttributes
        {
            get { return m_instrumentAttributes; }
        }
        /// <summary>
        /// Gets or sets the end-page footnote list.
        /// CATEGORY : data access
        /// </summary>
        public UIntArray EndPageFootnotes
        {
            get { return m_endPageFootnotes; }
            set { m_endPageFootnotes = value; }
        }

        /// <summary>
        /// Gets or sets the in-page footnote list.
        /// CATEGORY : data access
        /// </summary>
        public UIntArray Footnotes
        {
            get { return m_footnotes; }
            set { m_footnotes = value; }
        }

        /// <summary>
        /// Gets or sets the list of text run numbers.
        /// CATEGORY : data access
        /// </summary>
        public UIntArray TextRunNumbers
        {
            get { return m_runNumbers; }
            set { m_runNumbers = value; }
        }

        /// <summary>
        /// Gets or sets a text page (without side-bars.)
        /// </summary>
        public String TextPage
        {
            get { return m_textPage; }
            set { m_textPage = value; }
        }

        /// <summary>
        /// Gets or sets the run text locations.
        /// CATEGORY : data access
        /// </summary>
        public LocationList RunLocations
        {
            get { return m_RunLocations; }
            set { m_RunLocations = value; }
        }

        /// <summary>
        /// Gets or sets the list of section numbers.
        /// CATEGORY : data access
        /// </summary>
        public SectionNumberTextList SectionNumbers
        {
            get { return m_sectionNumbers; }
            set { m_sectionNumbers = value; }
        }

        /// <summary>
        /// Gets or sets location of the last word at this page.
        /// CATEGORY : data access
        /// </summary>
        public Location LastWordAtPageLocation
        {
            get { return m_lastWordAtPageLocation; }
            set { m_lastWordAtPageLocation = value; }
        }

        /// <summary>
        /// Gets a flag indicating whether this provision is centered.
        /// CATEGORY : data access
        /// </summary>
        public bool IsJustified
        {
            // True only when the justification is Center.
            get { return ElementJustification.Center == Attributes.Justification; }
        }

        /// <summary>
        /// Gets WordEncoder object
        /// CATEGORY : misc
        /// </summary>
        public WordEncoder Encoder
        {
            get { return Jargons.Instance.WordEncoder; }
        }

        public MainElementList CaseReferences
        {
            get { return m_caseReferences; }
        }

        public SubInstrumentType SubInstrumentType
        {
            // Defaults to ARTICLES when the provision has no subinstrument ancestor.
            get
            {
                SubInstrumentType subInstrType = SubInstrumentType.ARTICLES;
                SubInstrument subInstr =
                    (SubInstrument)GetAncestor(SourceElementType.SUBINSTRUMENT);
                if (subInstr != null)
                {
                    subInstrType = subInstr.SubInstrumentType;
                }
                return subInstrType;
            }
        }

        public InstrumentType InstrumentType
        {
            get
            {
                // Defaults to NORMAL when the provision has no instrument ancestor.
                InstrumentType instrType = InstrumentType.NORMAL;
                Instrument instr =
                    (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                if (instr != null)
                {
                    instrType = instr.InstrumentType;
                }
                return instrType;
            }
        }

        public bool IsInRegularReportInstrument
        {
            get
            {
                bool IsRegularReportInstrument = false;
                Instrument instr =
                    (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                if (instr != null)
                {
                    IsRegularReportInstrument = instr.IsRegularReportInstrument;
                }
                return IsRegularReportInstrument;
            }

        }


        public bool IsInForm10QInstrument
        {
            get
            {
                bool IsForm10Q = false;
                Instrument instr =
                    (Instrument)GetAncestor(SourceElementType.INSTRUMENT);
                if (instr != null)
                {
                    IsForm10Q = instr.IsForm10Q;
                }
                return IsForm10Q;
            }

        }


        public ProvisionList CurrentProvisionList
        {
            get
            {
                // Returns null when the provision has no subinstrument ancestor.
                SubInstrument subInstr = (SubInstrument)GetAncestor(SourceElementType.SUBINSTRUMENT);
                if (subInstr == null)
                {
                    return null;
                }

                return subInstr.ProvisionList;
            }
        }
        #region Clause Body Related
        /// <summary>
        /// Gets or sets the first element after the end of provision clause header.
        /// CATEGORY : data access
        /// </summary>
        public Element ClauseBodyStart
        {
            get
            {
                return m_clauseBodyStart;
            }
            set
            {
                m_clauseBodyStart = value;
            }
        }
        #endregion

        public bool FlagNumberTextDifferences
        {
            get
            {
                // Reports true only in comparison mode, whatever the stored flag holds.
                return (Configuration.Configuration.Instance.Mode == AnalyzerMode.COMPARISON &&
                         m_flagNumberTextDifferences);
            }
        }

        public bool isIncludeTemplateProvision { get; set; }

        public Int32 IncludedTemplateId { get; set; }

        public string FullProvBookmark
        {
            get { return m_fullProvBookmark; }
            set { m_fullProvBookmark = value; }
        }
        #endregion

        /// <summary>
        /// Looks at the last word of the provision. When it is a closing parenthesis or bracket,
        /// the matching dangling-close flag is cleared.
        /// </summary>
        public void RemoveFlagFromTheEnd()
        {
            string strWord = GetWordAt(0, LocPointType.locPointEnd);
            if (StringUtil.IsCharacter(strWord, ')'))
            {
                RemoveFlagOfType(ErrorType.DANGLING_CLOSE_PAREN);
            }
            else if (StringUtil.IsCharacter(strWord, ']'))
            {
                RemoveFlagOfType(ErrorType.DANGLING_CLOSE_BRACKET);
            }
        }

        public MainElementList SSList
        {
            get { return m_SSList; }
            set { m_SSList = value; }
        }

        public bool IsProvHasAnchorTag { get; set; }

        public bool IsWithinCopyToZone
        {
            get { return m_isWithinCopyToZone; }
            set { m_isWithinCopyToZone = value; }
        }

        public bool IsInCEPLCNote
        {
            get { return m_isInCEPLCNote; }
            set { m_isInCEPLCNote = value; }
        }

        public MainElementList MonetaryValues { get; set; }

        private int m_wordsInSmallProv = 10;
        private int m_dearMemoLineLength = 6;
        private int m_maxCappedTermDistanceFromParaStart = 4;
        private int m_maxJargonDistanceFromParaStart = 10;
        private int m_wordsInSignProv = 5;
        private int m_maxDistfromBottom = 15;
        private int m_provisionLength = 75;
        private int m_addressJargonWordDistance = 5;
        private int m_cityJargonWordDistance = 7;
        private int m_distanceToSecRefJargon = 1;
        private int m_maxSecRefWords = 10;
        private int m_distanceToQuote = 3;
        private int m_minLengthQuote = 2;
        private int m_maxDistanceToWithCopyJargon = 8;
        private int m_maxOpenIssueLength = 5;
        private int m_minWhiteSpaces = 5;
        private int m_spanProvisions = 2;
        public List<String> DefinedTermsText = new List<string>();


        /// <summary>
        /// Returns true only for a provision that is neither numbered nor embedded, whose stemmed
        /// words number at least two, and which contains none of the characters of one of the
        /// _seqInvalidChars entries.
        /// </summary>
        public bool IsCharSequence()
        {
            if (IsNumbered)
            {
                return false;
            }
            if (IsEmbedded)
            {
                return false;
            }

            UIntArray rgWS;
            GetStemmedWordCodes(out rgWS, false);
            WordEncoder encoder = Encoder;

            // The counter is reset for each candidate character. It becomes -1 as soon as that
            // character appears among the words. It reaches the full word count only when every
            // word was checked without a match.
            foreach (char c in _seqInvalidChars)
            {
                int nCounter = 0;
                foreach (uint nWordCode in rgWS)
                {
                    if (StringUtil.IsCharacter(encoder.Decode((int)nWordCode), c))
                    {
                        nCounter = -1;
                        break;
                    }
                    nCounter++;
                }
                // The count must exceed 1, so a single-word provision never qualifies as a
                // sequence.
                if (nCounter > 1 && nCounter == rgWS.GetSize())
                {
                    return true;
                }
            }
            return false;
        }//IsCharSequence

        public void InitLocation(ref Location loc, int nSentenceBegin, int nWordBegin, int nSentenceEnd, int nWordEnd, int nPage)
        {
            InitLocation(ref loc, nSentenceBegin, nWordBegin, nSentenceEnd, nWordEnd, nPage, NotInitialized);
        }

        public void InitLocation(ref Location loc, int nSentenceBegin, int nWordBegin, int nSentenceEnd, int nWordEnd)
        {
            InitLocation(ref loc, nSentenceBegin, nWordBegin, nSentenceEnd, nWordEnd, NotInitialized, NotInitialized);
        }

        /// <summary>
        /// The page is written to the location only when nPage is 0 or more. When it is -1, each
        /// point works out its own page from the page break list instead, so the two cases are
        /// mutually exclusive.
        /// </summary>
        public void InitLocation(ref Location loc, int nSentenceBegin, int nWordBegin, int nSentenceEnd, int nWordEnd, int nPage, int nParagraphNumber)
        {
            bool bSetPage = false;
            if (nPage > NotInitialized)
            {
                loc.Page = nPage;
                bSetPage = true;
            }
            // The page is recomputed on the points only when no page was supplied.
            SetLocationPoint(loc.Start, nSentenceBegin, nWordBegin, nParagraphNumber, !bSetPage);
            SetLocationPoint(loc.End, nSentenceEnd, nWordEnd, nParagraphNumber, !bSetPage);
        }


        public void SetLocationPoint(Point locationPoint, int nLPSentence, int nLPWord,
                int nParagraphNumber)
        {
            SetLocationPoint(locationPoint, nLPSentence, nLPWord, nParagraphNumber, false);
        }

        public void SetLocationPoint(Point locationPoint, int nLPSentence, int nLPWord)
        {
            SetLocationPoint(locationPoint, nLPSentence, nLPWord, NotInitialized, false);
        }

        /// <summary>
        /// Fills one point of a location: paragraph, sentence and word offsets, then the character
        /// offset of that word, and optionally the page. A paragraph number of -1 means "use this
        /// provision's own start paragraph". A sentence offset of -1 skips the sentence lookup and
        /// leaves the character offset at 0.
        /// </summary>
        public void SetLocationPoint(Point locationPoint, int nLPSentence, int nLPWord, int nParagraphNumber, bool bSetPage)
        {
            if (NotInitialized == nParagraphNumber)
            {
                locationPoint.OffsetParagraph = Location.Start.OffsetParagraph;
            }
            else
            {
                locationPoint.OffsetParagraph = nParagraphNumber;
            }
            locationPoint.OffsetSentence = nLPSentence;
            locationPoint.OffsetWord = nLPWord;

            int nCharOffset=0;
            if (NotInitialized != nLPSentence)
            {
                Sentence sentence = Sentences[nLPSentence];
                nCharOffset = GetCharacterPosition(sentence, nLPWord);
            }
            locationPoint.OffsetCharacter = nCharOffset;
            // The page is found by starting at the provision's start page and adding one for every
            // page break the point lies after. The loop stops at the first break that is not
            // before the point, so PageBreakList must be sorted in document order. For example,
            // with start page 4 and a point past two of three breaks, the page becomes 6.
            if (bSetPage)
            {
                int nPage = StartPage;
                foreach (Point pagePoint in PageBreakList)
                {
                    if (locationPoint > pagePoint)
                    {
                        nPage++;
                    }
                    else
                    {
                        break;
                    }
                }

                locationPoint.OffsetPage = nPage;
            }
        }


        /// <summary>
        /// Treats the subtitle as the start of a definition section in two cases. The first is a
        /// main numeration that can start a list and has definition-section jargon within the
        /// subtitle. The second is definition-start jargon located exactly at the subtitle.
        /// </summary>
        public bool IsDefinitionSectionStart()
        {
            bool fStart = false;
            // A true IsHeaderSubTitle with a null SubTitle would dereference SubTitle.Location
            // below.
            if (IsHeaderSubTitle || (null != SubTitle))
            {
                if ((IsMainNumeration && NodeText.CanStartList() &&
                     this.JargonList.ContainsAnyJargonWithinLocation(SubTitle.Location, JargonType.DefinitionSectionJargon))
                    || (this.JargonList.ContainsJargonTypeWithExactLocation(SubTitle.Location,
                        JargonTypes.DefinitionSectionsStart | JargonTypes.DefinitionSectionsStartWithStandAloneDash | JargonTypes.StartOfDefinitionSection)))
                {
                    fStart = true;
                }
            }
            return fStart;
        }

        /// <summary>
        /// Tells whether the element begins the first word of the subtitle. The +1 shifts the
        /// element's word offset onto the same base as the offset returned by GetFirstSubTitleWord.
        /// </summary>
        public bool IsStartDefinitionSectionWord(Element element)
        {
            int nOffsetSentence;
            int nOffsetWord;

            GetFirstSubTitleWord(out nOffsetSentence, out nOffsetWord);
            int nSent = element.Location.Start.OffsetSentence;
            int nWord = element.Location.Start.OffsetWord + 1;

            if (nSent != nOffsetSentence)
            {
                return false;
            }
            else if (nWord != nOffsetWord)
            {
                int word = (int)Sentences.ToArray()[nOffsetSentence].OriginalWordCodes.GetAt(nOffsetWord);
                if (Encoder.IsPostNumerationPunct(word))
                {
                    GetNextWord(ref nOffsetSentence, ref nOffsetWord);
                    return (nWord == nOffsetWord);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Widens the location by wordDistance content-bearing words on each side. Only the word
        /// offsets change; the start and end sentences stay as they are.
        /// </summary>
        public void CreateLocPointsAtTheDistance(Location currentLocation,
                      out Point leftLocPoint, out Point rightLocPoint, int wordDistance)
        {
            Point leftPoint = currentLocation.Start;
            Point rightPoint = currentLocation.End;

            int OffsetSentBegin = leftPoint.OffsetSentence;
            int OffsetSentEnd = rightPoint.OffsetSentence;

            Sentence sSentenceBegin = Sentences[OffsetSentBegin];
            Sentence sSentenceEnd = Sentences[OffsetSentEnd];

            int OffsetWordBegin = leftPoint.OffsetWord;
            int OffsetWordEnd = rightPoint.OffsetWord;

            int OffsetLastDocWord = sSentenceEnd.GetWordCount() - 1;

            int iterDistance = wordDistance;
            int OffsetWord = OffsetWordBegin;
            // Walks left from the start word, inclusive, counting content-bearing words. If the
            // count never reaches zero, the loop ends with the offset at -1.
            for (; OffsetWord >= 0;OffsetWord--)
            {
                uint nWord = sSentenceBegin.OriginalWordCodes[OffsetWord];
                if (Encoder.IsContentBearingWord((int)nWord))
                {
                    iterDistance--;
                }

                if (0 == iterDistance)
                {
                    break;
                }
            }

            leftLocPoint = new Point(leftPoint);
            leftLocPoint.OffsetWord = OffsetWord;

            iterDistance = wordDistance;
            OffsetWord = OffsetWordEnd;
            // Walks right from the end word, inclusive. The loop stops before the last word of the
            // sentence, so that word is never reached. For example, with 10 words the right point
            // is at most offset 9.
            for (; OffsetWord < OffsetLastDocWord; OffsetWord++)
            {
                uint nWord = sSentenceEnd.OriginalWordCodes[OffsetWord];
                if (Encoder.IsContentBearingWord((int)nWord))
                {
                    iterDistance--;
                }

                if (0 == iterDistance)
                {
                    break;
                }
            }

            rightLocPoint = new Point(rightPoint);
            rightLocPoint.OffsetWord = OffsetWord;

        }//CreateLocPointsAtTheDistance

        /// <summary>
        /// Writes the type directly, without the set-once and reset rules that the ProvisionType
        /// setter enforces.
        /// </summary>
        public void SetProvisionType(ProvisionType provType)
        {
            m_provisionType = provType;
        }


        /// <summary>
        /// Extends a location by a number of content-bearing words
        /// CATEGORY : data structure
        /// 
        /// Algorithm:
        /// <list type="bullet">
        /// <item><description>If nCount==0, exit</description></item>
        /// <item><description>If nCount is negative, then
        /// <list type="bullet">
        /// <item><description>create a Point with offset word at start of location</description></item>
        /// <item><description>if offset word is -1, return</description></item>
        /// <item><description>get the nCount of words to the left of the point.</description></item>
        /// <item><description>create location by end point and Point</description></item></list></description></item>
        /// <item><description>if nCount greater than 0 then
        /// <list type="bullet">
        /// <item><description>create a Point with offset word at end of location</description></item>
        /// <item><description>if this point is last word of Sentence exit</description></item>
        /// <item><description>get the nCount of words to the right of the point.</description></item>
        /// <item><description>create location from end of location to Point</description></item></list></description></item>
        /// </list>
        /// </summary>
        /// <param name="location">The Location to extend</param>
        /// <param name="nCount">The number of content-bearing words to extend</param>
        public void ExtendContentBearingWordsOfLocation(Location location, int nCount)
        {
            // A count of zero leaves the location unchanged.
            if (nCount == 0)
                return;

            int nOffsetWordBegin = location.Start.OffsetWord,
                nOffsetWordEnd = location.End.OffsetWord;
            int nOffsetSentenceBegin = location.Start.OffsetSentence,
                nOffsetSentenceEnd = location.End.OffsetSentence;
            int nOffsetPage = -1;
            // When the provision is embedded after a page break, the original start page is kept
            // for a rightward extension. Otherwise each point would recompute its page from this
            // provision's breaks.
            if (IsEmbeddedAfterPageBreak())
            {
                nOffsetPage = location.Start.OffsetPage;
            }
            int word;

            WordEncoder encoder = Jargons.Instance.WordEncoder;
            int count;
            if (nCount < 0)
            {
                // A start word of -1 has nothing to its left.
                if (nOffsetWordBegin == NotInitialized)
                {
                    return;
                }

                nCount = Math.Abs(nCount);
                count = 0;

                Sentence sentenceBegin = Sentences[nOffsetSentenceBegin];

                int nOffsetWord;
                // Counts content-bearing words leftward, starting with the start word itself. The
                // loop exits with the offset one past the last word checked, or at -1 if the start
                // of the sentence is reached first. For example, starting at offset 5 with nCount
                // 1 and word 5 content-bearing, it ends at 4.
                for (nOffsetWord = nOffsetWordBegin; nOffsetWord >= -1; nOffsetWord--)
                {
                    if (count == nCount || nOffsetWord < 0)
                    {
                        break;
                    }

                    word = (int)(sentenceBegin.WordCodes[nOffsetWord]);
                    if (encoder.IsContentBearingWord(word))
                    {
                        count++;
                    }
                }
                // A leftward extension passes no page, so the points compute their pages from the
                // page break list.
                InitLocation(ref location, nOffsetSentenceBegin, nOffsetWord,
                    nOffsetSentenceEnd, nOffsetWordEnd);
            }
            else if (nCount > 0)
            {
                Sentence sentenceEnd = Sentences[nOffsetSentenceEnd];
                int nCntWordsMinusOne = sentenceEnd.GetWordCount() - 1;
                // Already at the last word of the sentence, so there is nothing to extend.
                if (nOffsetWordEnd == nCntWordsMinusOne)
                {
                    return;
                }

                count = 0;
                int nOffsetWord;
                // The scan stops before the last word. If not enough content-bearing words are
                // found, the new end lands on offset count-1.
                for (nOffsetWord = nOffsetWordEnd + 1; nOffsetWord < nCntWordsMinusOne; nOffsetWord++)
                {
                    word = (int)(sentenceEnd.WordCodes[nOffsetWord]);
                    string sWord = encoder.Decode(word);
                    if (encoder.IsContentBearingWord(word))
                    {
                        count++;
                    }
                    if (count == nCount)
                    {
                        break;
                    }
                }

                // embedded after page break
                // need to store offset page in the begin location point.
                // Otherwise, we will get the wrong page info.

                InitLocation(ref location, nOffsetSentenceBegin, nOffsetWordBegin,
                    nOffsetSentenceEnd, nOffsetWord, nOffsetPage);
            }
        }


        /// <summary>
        /// Extends a location by a number of words
        /// CATEGORY : data structure
        /// Algorithm:
        /// <list type="bullet">
        /// <item><description>If aCount is negative, then
        /// <list type="bullet">
        /// <item><description>•end points to
        /// eEnd word being processed before this function is called</description></item>
        /// <item><description>when the offset word for end point is -1, return</description></item>
        /// <item><description>extend end point to the left by count</description></item>
        /// <item><description>re-initialize location using begin point and modified end points</description></item></list></description></item>
        /// <item><description>if aCount is positive then
        /// <list type="bullet">
        /// <item><description>extend the end point of the location to the right by count words</description></item>
        /// <item><description>reinitialize the location using the begin point and modified end point</description></item></list></description></item>
        /// </list>
        /// 
        /// </summary>
        /// <param name="location">The location whose word extents to expand</param>
        /// <param name="aCount">The number of words to expand.  Negatuve value indicates leftward extension,
        /// positive value indicates rightward extension</param>

        public void ExtendWordsOfLocation(Location location, int aCount)
        {
            // Shifts a raw word offset by aCount and keeps everything inside the start sentence.
            // The end is rebuilt using the start's sentence offset as well, and no bounds are
            // checked, so callers must keep offsets inside that sentence.
            int nOffsetWordBegin = location.Start.OffsetWord,
                nOffsetWordEnd = location.End.OffsetWord;
            int nOffsetPage = NotInitialized;
            if (IsEmbeddedAfterPageBreak())
            {
                nOffsetPage = location.Start.OffsetPage;
            }
            // A negative count moves the start to the left, and zero or a positive count moves the
            // end to the right.
            if (aCount < 0)
            {
                nOffsetWordBegin += aCount;
            }
            else
            {
                nOffsetWordEnd += aCount;
            }
            InitLocation(ref location, location.Start.OffsetSentence,
                nOffsetWordBegin, location.Start.OffsetSentence, nOffsetWordEnd, nOffsetPage);
        }

        /// <summary>
        ///  Extend the location to the Left by one word
        /// </summary>
        /// <param name="location"></param>
        public void ExtendWordsOfLocationLeft(Location location)
        {
            ExtendWordsOfLocationLeft(location, 1);
        }

        /// <summary>
        ///  Extend the location to the Left by # words
        /// </summary>
        /// <param name="location"></param>
        public void ExtendWordsOfLocationLeft(Location location, int aCount)
        {
            ExtendWordsOfLocation(location, -aCount);
        }

        /// <summary>
        ///  Extend the location to the Right by one word
        /// </summary>
        /// <param name="location"></param>
        public void ExtendWordsOfLocationRight(Location location)
        {
            ExtendWordsOfLocationRight(location, 1);
        }

        /// <summary>
        ///  Extend the location to the Right by # words
        /// </summary>
        /// <param name="location"></param>
        public void ExtendWordsOfLocationRight(Location location, int aCount)
        {
            ExtendWordsOfLocation(location, aCount);
        }
        public void ExtendWordsOfLocationRightTillEndOfSentence(Location location)
        {
            Element lastElement = new Element();
            Point endPoint = Location.End;
            Sentence sentenceEnd = Sentences[endPoint.OffsetSentence];
            int nCntWordsMinusOne = sentenceEnd.GetWordCount();
        }
    }//class Provision
}
