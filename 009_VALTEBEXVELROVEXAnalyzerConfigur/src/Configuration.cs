using System;
using System.Collections.Generic;
using System.Linq;

namespace VALTEBEX.VELROVEX.Analyzer.Configuration
{
    using System.IO;
    using System.Reflection;
    using Shared;

    /// <summary>
    /// Configuration class for Analyser.
    /// </summary>
    public class Configuration
    {
        #region Private Fields
        /// <summary>
        /// Each thread holds its own instance, so Instance is null on any thread that has not
        /// called CreateInstance, and values set on one thread are never seen by another.
        /// </summary>
        [ThreadStatic]
        private static Configuration m_instance;

        /// <summary>
        /// File mode is the default until a caller sets Mode.
        /// </summary>
        private AnalyzerMode m_mode = AnalyzerMode.File;

        /// <summary>
        /// Clause depth is the default analysis depth until a caller sets Depth.
        /// </summary>
        private AnalysisDepth m_analysisDepth = AnalysisDepth.Clause;

        /// <summary>
        /// Auto is the default word processor type until a caller sets AnalyzerDocumentType.
        /// </summary>
        private EWordProcessor m_analyserDocumentType = EWordProcessor.Auto;

        /// <summary>
        /// Set only by GetConfiguration at construction; nothing in this class changes it
        /// afterwards.
        /// </summary>
        private string m_executionDirectory;

        /// <summary>
        /// Holds the enum's default value until a caller assigns DocumentType.
        /// </summary>
        private DocumentType m_docType;

        private bool m_tracingEnabled;

        private bool m_secondRun;

        /// <summary>
        /// Agreement ranking stays off unless a caller turns it on.
        /// </summary>
        private bool m_AgreementRankingEnabled = false;

        /// <summary>
        /// The document title carries the heaviest default weight: 80, against 25 for the date, 20
        /// for governing law and 15 each for the party list and law firm list.
        /// </summary>
        private int m_DocumentTitleScore = 80;

        /// <summary>
        /// Default weight for the document date: 25.
        /// </summary>
        private int m_docDateScore = 25;

        /// <summary>
        /// Default weight for governing law: 20.
        /// </summary>
        private int m_governingLawScore = 20;

        /// <summary>
        /// Default weight for the party list: 15, the same as the law firm list.
        /// </summary>
        private int m_partyListScore = 15;

        /// <summary>
        /// Default weight for the law firm list: 15, the same as the party list.
        /// </summary>
        private int m_lawFirmListScore = 15;

        /// <summary>
        /// True by default, unlike the other flags here, which start false.
        /// </summary>
        private bool m_ExcludeAgreementbyDocumentTitle = true;

        /// <summary>
        /// Never left unset after construction: GetConfiguration fills it, and any later assignment
        /// goes through SetTempFilePath.
        /// </summary>
        private string m_tempFilesDirectory;

		/// <summary>
		/// No default is given here; the value has to come from whoever sets
		/// AnalyzeTableProvisions.
		/// </summary>
		private bool m_AnalyzeTableProvisions;

		private bool m_IsAEContractExpressDocument;

        private bool m_IdentifyPrepositionDTs;

        private bool m_ignoreSchedulesExhibitsAppendicesAttachmentsandAnnexes;

        private bool m_identifydefinedtermsoutsidedefintionsection;

        /// <summary>
        /// True by default, so event log writing is on unless a caller turns it off.
        /// </summary>
        private bool m_eventLogWritingEnabled = true;

        // Keep track of each template (in descending order of depth) included in the document
        private bool m_IsInlcudeTemplate;

        /// <summary>
        /// Starts empty rather than null, but the setter accepts null, so readers of the property
        /// may still get null.
        /// </summary>
        private List<IncludedTemplateDetails> m_IncludedTemplateDetailsList = new List<IncludedTemplateDetails>();

        private string m_Region;

        /// <summary>
        /// EU is the default region until a caller sets AERegion.
        /// </summary>
        private AnalyzerRegion m_AERegion = AnalyzerRegion.EU;

        /// <summary>
        /// Starts empty rather than null, but the setter accepts null.
        /// </summary>
        private List<string> m_CustomFlags = new List<string>();
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the execution directory.
        /// </summary>
        public string ExecutionDirectory
        {
            get
            {
                return m_executionDirectory;
            }
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        public AnalyzerMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [tracing enabled].
        /// </summary>
        /// <value><c>true</c> if [tracing enabled]; otherwise, <c>false</c>.</value>
        public bool TracingEnabled
        {
            get { return m_tracingEnabled; }
            set { m_tracingEnabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether executing as second
        /// stage in a dual execution scenario.
        /// </summary>
        /// <value><c>true</c> if [second run]; otherwise, <c>false</c>.</value>
        public bool SecondRun
        {
            get { return m_secondRun; }
            set { m_secondRun = value; }
        }

        /// <summary>
        /// Gets or sets the temporary file path.
        /// </summary>
        /// <value>The temporary file path.</value>
        public string TemporaryFilePath
        {
            get { return m_tempFilesDirectory; }
            // The assigned path is not stored as given: SetTempFilePath may create the folder or
            // fall back to the system temp path, so reading the property back can return a
            // different path.
            set { m_tempFilesDirectory = SetTempFilePath(value); }
        }

         /// <summary>
        /// Gets or sets the depth.
        /// </summary>
        /// <value>The depth.</value>
        public AnalysisDepth Depth
        {
            get { return m_analysisDepth; }
            set { m_analysisDepth = value; }
        }

        /// <summary>
        /// Gets or sets the type of the document.
        /// </summary>
        /// <value>The type of the document.</value>
        public DocumentType DocumentType
        {
            get { return m_docType; }
            set { m_docType = value; }
        }

        /// <summary>
        /// Gets or sets the type of the analyzer document.
        /// </summary>
        /// <value>The type of the analyzer document.</value>
        public EWordProcessor AnalyzerDocumentType
        {
            get { return m_analyserDocumentType; }
            set { m_analyserDocumentType = value; }
        }

        public bool AgreementRankingEnabled
        {
            get { return m_AgreementRankingEnabled; }
            set { m_AgreementRankingEnabled = value; }
        }

        public int DocumentTitleScore
        {
            get { return m_DocumentTitleScore; }
            set { m_DocumentTitleScore = value; }
        }

        /// <summary>
        /// The lower-case property names here and below are used as they stand; renaming them
        /// changes the public API.
        /// </summary>
        public int docDateScore
        {
            get { return m_docDateScore; }
            set { m_docDateScore = value; }
        }

        public int governingLawScore
        {
            get { return m_governingLawScore; }
            set { m_governingLawScore = value; }
        }

        public int partyListScore
        {
            get { return m_partyListScore; }
            set { m_partyListScore = value; }
        }

        public int lawFirmListScore
        {
            get { return m_lawFirmListScore; }
            set { m_lawFirmListScore = value; }
        }

        public bool ExcludeAgreementbyDocumentTitle
        {
            get { return m_ExcludeAgreementbyDocumentTitle; }
            set { m_ExcludeAgreementbyDocumentTitle = value; }
        }
        #endregion

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static Configuration Instance
        {
            // Returns null on a thread that has not called CreateInstance.
            get { return m_instance; }
        }

        public string Region
        {
            get { return m_Region; }
            set { m_Region = value; }
        }

        public AnalyzerRegion AERegion
        {
            get { return m_AERegion; }
            set { m_AERegion = value; }
        }

        /// <summary>
        /// Auto-property with no backing field, so it starts false.
        /// </summary>
        public bool CanTruncateClauses
        {
            get;
            set;
        }

        public bool UKMultyPartScheduleStyle
        {
            get;
            set;
        }

        public bool BIUDParentheticalDTLs
        {
            get;
            set;
        }

        /// <summary>
        /// Flag to indicate Interpretation section is present or not.
        /// </summary>
        public bool InterpretationDefinitionSection
        {
            get;
            set;
        }

        /// <summary>
        /// Flag to indicate if Defined term section tables provisions should be restored.
        /// </summary>
        public bool RestoreDefSecTableProvisions
        {
            get;
            set;
        }

		 /// <summary>
        /// Analyze Table provisions.
        /// This c# option does not exist in ADLs so not setting a default value here. The default
        /// value will be set based on ADL options.
        /// </summary>
        public bool AnalyzeTableProvisions
        {
            get { return m_AnalyzeTableProvisions; }
            set { m_AnalyzeTableProvisions = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this document is from Acts/Contract Express
        /// </summary>
        /// <value>
        /// <c>true</c> if this document is from Acts/Contract Express; otherwise, <c>false</c>.
        /// </value>
        public bool IsAEContractExpressDocument
        {
            get { return m_IsAEContractExpressDocument; }
            set { m_IsAEContractExpressDocument = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether includes template.
        /// </summary>
        /// <value><c>true</c> if includes template; otherwise, <c>false</c>.</value>
        public bool IsInlcudeTemplate
        {
            get { return m_IsInlcudeTemplate; }
            set { m_IsInlcudeTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the included template details list.
        /// </summary>
        /// <value>The included template details list.</value>
        public List<IncludedTemplateDetails> IncludedTemplateDetailsList
        {
            get { return m_IncludedTemplateDetailsList; }
            set { m_IncludedTemplateDetailsList = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [identify preposition DTs].
        /// </summary>
        /// <value><c>true</c> if [identify preposition DTs]; otherwise, <c>false</c>.</value>
        public bool IdentifyPrepositionDTs
        {
            get { return m_IdentifyPrepositionDTs; }
            set { m_IdentifyPrepositionDTs = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore schedules exhibits appendices attachmentsand annexes].
        /// </summary>
        /// <value>
        /// <c>true</c> if [ignore schedules exhibits appendices attachmentsand annexes]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreSchedulesExhibitsAppendicesAttachmentsandAnnexes
        {
            get { return m_ignoreSchedulesExhibitsAppendicesAttachmentsandAnnexes; }
            set { m_ignoreSchedulesExhibitsAppendicesAttachmentsandAnnexes = value; }
        }

        public bool IdentifyDefinedTermsOutsideOfDefinitionSection
        {
            get { return m_identifydefinedtermsoutsidedefintionsection; }
            set { m_identifydefinedtermsoutsidedefintionsection = value; }
        }

        /// <summary>
        /// Allow heading to run on multiple lines. Note: Multi-line tokenization
        /// must be turned ON for this option to do something.
        /// </summary>
        public bool MultiLineInstrumentHeaders { get; set; }

        /// <summary>
        /// Match sub-clauses without list numbering.
        /// </summary>
        public bool MatchUnnumberedSubClauses { get; set; }

        #region Fields from dadlformating.cpp

        /// <summary>
        /// The section number punct bracket
        /// </summary>
        public bool DocumentAnalysis_secNumPunctBracket
        { get; set; }

        /// <summary>
        /// The section number punct colon
        /// </summary>
        public bool DocumentAnalysis_secNumPunctColon
        { get; set; }

        /// <summary>
        /// The section number punct dash
        /// </summary>
        public bool DocumentAnalysis_secNumPunctDash
        { get; set; }

        /// <summary>
        /// The section number punct slash
        /// </summary>
        public bool DocumentAnalysis_secNumPunctSlash
        { get; set; }

        /// <summary>
        /// The section number punct backslash
        /// </summary>
        public bool DocumentAnalysis_secNumPunctBackslash
        { get; set; }

        /// <summary>
        /// The section number punct quote
        /// </summary>
        public bool DocumentAnalysis_secNumPunctQuote
        { get; set; }

        /// <summary>
        /// The section number punct double quote
        /// </summary>
        public bool DocumentAnalysis_secNumPunctDblQuote
        { get; set; }

        /// <summary>
        /// The section number punct comma
        /// </summary>
        public bool DocumentAnalysis_secNumPunctComma
        { get; set; }

        /// <summary>
        /// The section reference spacing
        /// </summary>
        public int DocumentAnalysis_SectionReferenceSpacing
        { get; set; }

        /// <summary>
        /// The section number punct spacing
        /// </summary>
        public int DocumentAnalysis_SectionNumberPunctSpacing
        { get; set; }

        /// <summary>
        /// The disambiguation range
        /// </summary>
        public int DocumentAnalysis_DisambigRange
        { get; set; }

        /// <summary>
        /// Gets or sets the DLM consecutiveParaVariance.
        /// </summary>
        /// <value>The consecutive para variance.</value>
        public int DocumentAnalysis_DlmConsecutiveParaVariance
        { get; set; }

        /// <summary>
        /// The close paren starts embedded prov
        /// </summary>
        public bool DocumentAnalysis_closeParenStartsEmbeddedProv
        { get; set; }

        /// <summary>
        /// Flag to indicate numbering sequences should be evaluated.
        /// </summary>
        public bool DocumentAnalysis_checkNumerSequence
        { get; set; }

        /// <summary>
        /// Flag to indicate if first sentence of paragraph without numbering should be flagged.
        /// </summary>
        public bool DocumentAnalysis_FlagStrandedFirst
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [document analysis must capitalize].
        /// </summary>
        /// <value><c>true</c> if [document analysis must capitalize]; otherwise, <c>false</c>.</value>
        public bool DocumentAnalysis_MustCapitalize
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [document analysis equate singular plural].
        /// </summary>
        /// <value><c>true</c> if [document analysis equate singular plural]; otherwise, <c>false</c>.</value>
        public bool DocumentAnalysis_EquateSingularPlural
        { get; set; }

        /// <summary>
        /// Flag to make DTLM latex files.
        /// </summary>
        public bool MakeFlags_dtlm
        { get; set; }

        #endregion

        #region Fields from dadldtl.cpp

        /// <summary>
        /// The distance to next define term
        /// </summary>
        public int DefinitionIdentification_DistanceToNextDTL
        { get; set; }

        /// <summary>
        /// The distance to individual collective jargon
        /// </summary>
        public int DefinitionIdentification_DistanceToIndCollJargon
        { get; set; }

        /// <summary>
        /// The maximum defined term words
        /// </summary>
        public int DefinitionIdentification_MaximumDTLWords
        { get; set; }

        /// <summary>
        /// The distance jargon to section reference
        /// </summary>
        public int DefinitionIdentification_DistanceJargonToSecRef
        { get; set; }

        /// <summary>
        /// The distance DTL reference to jargon
        /// </summary>
        public int DefinitionIdentification_DistanceDTLRefToJargon
        { get; set; }

        /// <summary>
        /// The distance jargon to start of sentence
        /// </summary>
        public int DefinitionIdentification_DistanceJargonToStartOfSentence
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [CT identification_ sec number at CT end].
        /// </summary>
        /// <value><c>true</c> if [CT identification_ sec number at CT end]; otherwise, <c>false</c>.</value>
        public bool CTIdentification_SecNumAtCTEnd
        { get; set; }

        /// <summary>
        /// Gets or sets the split at qt within n words.
        /// </summary>
        /// <value>The split at qt within n words.</value>
        public uint CTIdentification_SplitAtQtWithinNWords
        { get; set; }

        /// <summary>
        /// The DASH ct spacing
        /// </summary>
        public int CTIdentification_DashCTSpacing
        { get; set; }

        /// <summary>
        /// The Text Reference Chain
        /// </summary>
        public bool CTIdentification_TextualReferenceChain
        { get; set; }

        /// <summary>
        /// The Text Reference Distance
        /// </summary>
        public int CTIdentification_TextualReferenceDistance
        { get; set; }

        #endregion

        #region Fields from dadlhdgs.cpp

        /// <summary>
        /// Flag to make dates latex files.
        /// </summary>
        public bool MakeFlags_date;

        /// <summary>
        /// Flag to make signatures latex files.
        /// </summary>
        public bool MakeFlags_sign;

        /// <summary>
        /// Flag to make crossreferences latex files.
        /// </summary>
        public bool MakeFlags_crse;

        /// <summary>
        /// Flag to make punctuation latex files.
        /// </summary>
        public bool MakeFlags_punc
        { get; set; }

        /// <summary>
        /// Gets or sets the title identification_ max title content words.
        /// </summary>
        /// <value>The title identification_ max title content words.</value>
        public int TitleIdentification_MaxTitleContentWords
        { get; set; }

        /// <summary>
        /// Gets or sets the document analysis_ max words to authoring law firm identifying jargon.
        /// </summary>
        /// <value>The document analysis_ max words to authoring law firm identifying jargon.</value>
        public int DocumentAnalysis_MaxWordsToAuthoringLawFirmIdentifyingJargon
        { get; set; }

        /// <summary>
        /// Gets or sets the document analysis_ max words to authoring lawyer identifying flex el.
        /// </summary>
        /// <value>The document analysis_ max words to authoring lawyer identifying flex el.</value>
        public int DocumentAnalysis_MaxWordsToAuthoringLawyerIdentifyingFlexEl
        { get; set; }

        /// <summary>
        /// Gets or sets the document analysis_ max provisions backward.
        /// </summary>
        /// <value>The document analysis_ max provisions backward.</value>
        public int DocumentAnalysis_MaxProvisionsBackward
        { get; set; }

        /// <summary>
        /// Gets or sets the document analysis_ max notice provision length.
        /// </summary>
        /// <value>The document analysis_ max notice provision length.</value>
        public int DocumentAnalysis_MaxNoticeProvisionLength
        { get; set; }

        /// <summary>
        /// Gets or sets the document analysis_ minimum if to provision length.
        /// </summary>
        /// <value>The document analysis_ minimum if to provision length.</value>
        public int DocumentAnalysis_MinIfToProvisionLength
        { get; set; }

        /// <summary>
        /// Gets or sets the instrument identification_ words in small prov.
        /// </summary>
        /// <value>The instrument identification_ words in small prov.</value>
        public int InstrumentIdentification_WordsInSmallProv
        { get; set; }

        /// <summary>
        /// Gets or sets the dear memo line length.
        /// </summary>
        /// <value>The dear memo line length.</value>
        public int InstrumentLetterandMemoSettings_DearMemoLineLength
        { get; set; }

        /// <summary>
        /// Gets or sets the instrument identification_ maximum capped term distance from para start.
        /// </summary>
        /// <value>The instrument identification_ maximum capped term distance from para start.</value>
        public int InstrumentIdentification_MaxCappedTermDistanceFromParaStart
        { get; set; }

        /// <summary>
        /// The embedded title dist
        /// </summary>
        public int InstrumentIdentification_EmbeddedTitleDist
        { get; set; }

        /// <summary>
        /// The maximum signoff length
        /// </summary>
        public int SignatureIdentification_MaxSignOffLength
        { get; set; }

        /// <summary>
        /// The maximum distance from bottom
        /// </summary>
        public int SignatureIdentification_MaxDistfromBottom
        { get; set; }

        /// <summary>
        /// Gets or sets the sub instrument article prov.
        /// </summary>
        /// <value>The sub instrument article prov.</value>
        public int SubInstrumentIdentification_ArticleProv
        { get; set; }


        /// <summary>
        /// Gets or sets the document analysis_ address jargon words.
        /// </summary>
        /// <value>The document analysis_ address jargon words.</value>
        public int DocumentAnalysis_AddressJargonWords
        { get; set; }

        /// <summary>
        /// Gets or sets the textual sec reference spacing.
        /// </summary>
        /// <value>The textual sec reference spacing.</value>
        public int TextualSecRefIdentification_SecRefSpacing
        { get; set; }

        /// <summary>
        /// Gets or sets the textual sec reference maximum paren words.
        /// </summary>
        /// <value>The textual sec reference maximum paren words.</value>
        public int TextualSecRefIdentification_MaxParenSecRefWords
        { get; set; }

        /// <summary>
        /// Gets or sets the quotation identification_ distance to quote.
        /// </summary>
        /// <value>The quotation identification_ distance to quote.</value>
        public int QuotationIdentification_DistToQuote
        { get; set; }

        /// <summary>
        /// The minimum length quote
        /// </summary>
        public int QuotationIdentification_MinLengthQuote
        { get; set; }

        #endregion

        /// <summary>
        /// INDEF
        /// </summary>
        /// <value><c>true</c> if [definition identification_ in double quotes]; otherwise, <c>false</c>.</value>
        public bool DefinitionIdentification_InDoubleQuotes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [make flags_txtn].
        /// </summary>
        /// <value><c>true</c> if [make flags_txtn]; otherwise, <c>false</c>.</value>
        public bool MakeFlags_txtn
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [make flags_incu].
        /// </summary>
        /// <value><c>true</c> if [make flags_incu]; otherwise, <c>false</c>.</value>
        public bool MakeFlags_incu
        { get; set; }

        /// <summary>
        /// The maximum distance to with copy jargon
        /// </summary>
        public int DocumentAnalysis_MaxDistanceToWithCopyJargon
        { get; set; }

        /// <summary>
        /// The maximum openissue length
        /// </summary>
        public int IncompletionIdentification_MaxOpenIssueLength
        { get; set; }

        /// <summary>
        /// The minwhitespaces length
        /// </summary>
        public int IncompletionIdentification_MinWhiteSpaces
        { get; set; }

        /// <summary>
        /// Set this Regular expression to represent the Multi-Line token separator.
        /// </summary>
        /// <value> Set this Regular expression to represent the Multi-Line token separator.
        /// value.</value>
        public string GUI_MultiLineSeparator
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the unpaired punctuation_ punct provision.
        /// </summary>
        /// <value>The unpaired punctuation_ punct provision.</value>
        public int UnpairedPunctuation_PunctProvision
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ long provision.
        /// </summary>
        /// <value>The TOC identification_ long provision.</value>
        
        public int TOCIdentification_TOCLongProv
        { get; set; }
        /// <summary>
        /// Gets or sets the document analysis_ city jargon words.
        /// </summary>
        /// <value>The document analysis_ city jargon words.</value>
        public int DocumentAnalysis_CityJargonWords
        { get; set; }

        /// <summary>
        /// Gets or sets the title concatenation_ maximum concat prov titles.
        /// </summary>
        /// <value>The title concatenation_ maximum concat prov titles.</value>
        public int TitleConcatenation_MaxConcatProvTitles
        { get; set; }

        /// <summary>
        /// Gets or sets the title concatenation_ maximum concat prov ae w titles.
        /// </summary>
        /// <value>The title concatenation_ maximum concat prov ae w titles.</value>
        public int TitleConcatenation_MaxConcatProvAEWTitles
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [title concatenation_ UK multy part schedule style].
        /// </summary>
        /// <value><c>true</c> if [title concatenation_ UK multy part schedule style]; otherwise, <c>false</c>.</value>
        public bool TitleConcatenation_UKMultyPartScheduleStyle
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [definition identification_ definition section].
        /// </summary>
        /// <value><c>true</c> if [definition identification_ definition section]; otherwise, <c>false</c>.</value>
        public bool DefinitionIdentification_DefinitionSection
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [data access_ TOC show all levels].
        /// </summary>
        /// <value><c>true</c> if [data access_ TOC show all levels]; otherwise, <c>false</c>.</value>
        public bool DataAccess_TOCShowAllLevels
        { get; set; }

        /// <summary>
        /// Gets or sets the unpaired punctuation_ lit headers.
        /// </summary>
        /// <value>The unpaired punctuation_ lit headers.</value>
        public int UnpairedPunctuation_LitHeaders
        { get; set; }

        /// <summary>
        /// Gets or sets the NQDTL support text paren length.
        /// </summary>
        /// <value>The NQDTL support text paren length.</value>
        public int DefinitionIdentification_NQDTLSupportTextParenLength
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ distance to jargon.
        /// </summary>
        /// <value>The definition identification_ distance to jargon.</value>
        public int DefinitionIdentification_DistanceToJargon
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ tab spaces.
        /// </summary>
        /// <value>The definition identification_ tab spaces.</value>
        public int DefinitionIdentification_TabSpaces
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ distance to copula formula.
        /// </summary>
        /// <value>The definition identification_ distance to copula formula.</value>
        public int DefinitionIdentification_DistanceToCopulaFormula
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ start ref clause dist.
        /// </summary>
        /// <value>The definition identification_ start ref clause dist.</value>
        public int DefinitionIdentification_StartRefClauseDist
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ referential clause dist.
        /// </summary>
        /// <value>The definition identification_ referential clause dist.</value>
        public int DefinitionIdentification_ReferentialClauseDist
        { get; set; }

        /// <summary>
        /// Gets or sets the maximum length collection indicator paren DTL.
        /// </summary>
        /// <value>The maximum length collection indicator paren DTL.</value>
        public int DefinitionIdentification_MaxLengthCollIndParenDTL
        { get; set; }

        /// <summary>
        /// Gets or sets the maximum length paren DTL.
        /// </summary>
        /// <value>The maximum length paren DTL.</value>
        public int DefinitionIdentification_MaxLengthParenDTL
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ auxiliary verb dist.
        /// </summary>
        /// <value>The definition identification_ auxiliary verb dist.</value>
        public int DefinitionIdentification_AuxiliaryVerbDist
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ split aux verb dist.
        /// </summary>
        /// <value>The definition identification_ split aux verb dist.</value>
        public int DefinitionIdentification_SplitAuxVerbDist
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ distance to thereof.
        /// </summary>
        /// <value>The definition identification_ distance to thereof.</value>
        public int DefinitionIdentification_DistanceToThereof
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ qt dist1.
        /// </summary>
        /// <value>The definition identification_ qt dist1.</value>
        public int DefinitionIdentification_QTDist1
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ qt dist2.
        /// </summary>
        /// <value>The definition identification_ qt dist2.</value>
        public int DefinitionIdentification_QTDist2
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ textual reference distance.
        /// </summary>
        /// <value>The definition identification_ textual reference distance.</value>
        public int DefinitionIdentification_TextualReferenceDistance
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ DTL paren length.
        /// </summary>
        /// <value>The definition identification_ DTL paren length.</value>
        public int DefinitionIdentification_DTLParenLength
        { get; set; }

        /// <summary>
        /// Gets or sets the definition identification_ textual reference chain follow.
        /// </summary>
        /// <value>The definition identification_ textual reference chain follow.</value>
        public bool DefinitionIdentification_TextualReferenceChain
        { get; set; }

        /// <summary>
        /// Gets or sets the length of the definition text_ maximum of definition text.
        /// </summary>
        /// <value>The length of the definition text_ maximum of definition text.</value>
        public int DefinitionText_MaxLengthofDefText
        { get; set; }

        /// <summary>
        /// Gets or sets the length of the definition text_ maximum secondary definition text.
        /// </summary>
        /// <value>The length of the definition text_ maximum secondary definition text.</value>
        public int DefinitionText_MaxLengthSecondaryDefText
        { get; set; }

        /// <summary>
        /// Gets or sets the definition text_ secondary definition text following paren.
        /// </summary>
        /// <value>The definition text_ secondary definition text following paren.</value>
        public bool DefinitionText_SecondaryDefTextFollowingParen
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page minimum provisions in page.
        /// </summary>
        /// <value>The cover page identification_ cover page minimum provisions in page.</value>
        public int CoverPageIdentification_CoverPageMinProvsInPage
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page maximum provisions in page.
        /// </summary>
        /// <value>The cover page identification_ cover page maximum provisions in page.</value>
        public int CoverPageIdentification_CoverPageMaxProvsInPage
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page characters in short provision.
        /// </summary>
        /// <value>The cover page identification_ cover page characters in short provision.</value>
        public int CoverPageIdentification_CoverPageCharsInShortProv
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page minimum percent short provisions.
        /// </summary>
        /// <value>The cover page identification_ cover page minimum percent short provisions.</value>
        public double CoverPageIdentification_CoverPageMinPercentShortProvs
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page maximum percent numbered provisions.
        /// </summary>
        /// <value>The cover page identification_ cover page maximum percent numbered provisions.</value>
        public double CoverPageIdentification_CoverPageMaxPercentNumberedProvs
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page maximum percent number ending provisions.
        /// </summary>
        /// <value>The cover page identification_ cover page maximum percent number ending provisions.</value>
        public double CoverPageIdentification_CoverPageMaxPercentNumberEndingProvs
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page maximum allowed centered lines.
        /// </summary>
        /// <value>The cover page identification_ cover page maximum allowed centered lines.</value>
        public int CoverPageIdentification_CoverPageMaxAllowedCenteredLines
        { get; set; }

        /// <summary>
        /// Gets or sets the cover page identification_ cover page maximum allowed percentage centered lines.
        /// </summary>
        /// <value>The cover page identification_ cover page maximum allowed percentage centered lines.</value>
        public double CoverPageIdentification_CoverPageMaxAllowedPercentageCenteredLines
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC consecutive pds.
        /// </summary>
        /// <value>The TOC identification_ TOC consecutive pds.</value>
        public int TOCIdentification_TOCConsecutivePds
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC long provision suppl.
        /// </summary>
        /// <value>The TOC identification_ TOC long provision suppl.</value>
        public int TOCIdentification_TOCLongProvSuppl
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC percent short.
        /// </summary>
        /// <value>The TOC identification_ TOC percent short.</value>
        public double TOCIdentification_TOCPercentShort
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC percent short suppl.
        /// </summary>
        /// <value>The TOC identification_ TOC percent short suppl.</value>
        public double TOCIdentification_TOCPercentShortSuppl
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC percent sec jarg.
        /// </summary>
        /// <value>The TOC identification_ TOC percent sec jarg.</value>
        public double TOCIdentification_TOCPercentSecJarg
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC percent numbered.
        /// </summary>
        /// <value>The TOC identification_ TOC percent numbered.</value>
        public double TOCIdentification_TOCPercentNumbered
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC percent pg numbered.
        /// </summary>
        /// <value>The TOC identification_ TOC percent pg numbered.</value>
        public double TOCIdentification_TOCPercentPgNumbered
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC maximum percent numbered provisions when roman page.
        /// </summary>
        /// <value>The TOC identification_ TOC maximum percent numbered provisions when roman page.</value>
        public double TOCIdentification_TOCMaxPercentNumberedProvsWhenRomanPage
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC maximum percent number ending provisions when roman page.
        /// </summary>
        /// <value>The TOC identification_ TOC maximum percent number ending provisions when roman page.</value>
        public double TOCIdentification_TOCMaxPercentNumberEndingProvsWhenRomanPage
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC minimum percent short provisions when roman page.
        /// </summary>
        /// <value>The TOC identification_ TOC minimum percent short provisions when roman page.</value>
        public double TOCIdentification_TOCMinPercentShortProvsWhenRomanpage
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC minimum percent short provisions suppl roman page.
        /// </summary>
        /// <value>The TOC identification_ TOC minimum percent short provisions suppl roman page.</value>
        public double TOCIdentification_TOCMinPercentShortProvsSupplRomanPage
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC minimum section word provisions when roman page.
        /// </summary>
        /// <value>The TOC identification_ TOC minimum section word provisions when roman page.</value>
        public double TOCIdentification_TOCMinSectionWordProvsWhenRomanPage
        { get; set; }

        /// <summary>
        /// Gets or sets the TOC identification_ TOC minimum percent provisions with section numbers.
        /// </summary>
        /// <value>The TOC identification_ TOC minimum percent provisions with section numbers.</value>
        public double TOCIdentification_TOCMinPercentProvsWithSectionNumbers
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules minimum percent provisions with section numbers.
        /// </summary>
        /// <value>The schedules identification_ schedules minimum percent provisions with section numbers.</value>
        public double SchedulesIdentification_SchedulesMinPercentProvsWithSectionNumbers
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page long provision suppl.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page long provision suppl.</value>
        public int SchedulesIdentification_SchedulesRomanPageLongProvSuppl
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page percent short.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page percent short.</value>
        public double SchedulesIdentification_SchedulesRomanPagePercentShort
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page percent short suppl.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page percent short suppl.</value>
        public double SchedulesIdentification_SchedulesRomanPagePercentShortSuppl
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page percent sec jargon.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page percent sec jargon.</value>
        public double SchedulesIdentification_SchedulesRomanPagePercentSecJarg
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page percent numbered.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page percent numbered.</value>
        public double SchedulesIdentification_SchedulesRomanPagePercentNumbered
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page percent page numbered.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page percent page numbered.</value>
        public double SchedulesIdentification_SchedulesRomanPagePercentPgNumbered
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page long provision.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page long provision.</value>
        public int SchedulesIdentification_SchedulesRomanPageLongProv
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page minimum percent provisions with section numbers.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page minimum percent provisions with section numbers.</value>
        public double SchedulesIdentification_SchedulesRomanPageMinPercentProvsWithSectionNumbers
        { get; set; }

        /// <summary>
        /// Gets or sets the schedules identification_ schedules maximum provisions in page.
        /// </summary>
        /// <value>The schedules identification_ schedules maximum provisions in page.</value>
        public int SchedulesIdentification_SchedulesMaxProvsInPage
        { get; set; }
        /// <summary>
        /// Gets or sets the schedules identification_ schedules roman page maximum provisions in page.
        /// </summary>
        /// <value>The schedules identification_ schedules roman page maximum provisions in page.</value>
        public int SchedulesIdentification_SchedulesRomanPageMaxProvsInPage
        { get; set; }

        /// <summary>
        /// Gets or sets the notice section identification_ notice minimum percent short provisions.
        /// </summary>
        /// <value>The notice section identification_ notice minimum percent short provisions.</value>
        public double NoticeSectionIdentification_NoticeMinPercentShortProvs
        { get; set; }

        /// <summary>
        /// Gets or sets the draftlines identification_ draft legth.
        /// </summary>
        /// <value>The draftlines identification_ draft legth.</value>
        public int DraftLines_DraftLength
        { get; set; }

        /// <summary>
        /// Gets or sets the signature identification_ too long signature section.
        /// </summary>
        /// <value>The signature identification_ too long signature section.</value>
        public int SignatureIdentification_TooLongSigSec
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enhanced outline].
        /// </summary>
        /// <value><c>true</c> if [enhanced outline]; otherwise, <c>false</c>.</value>
        public bool EnhancedOutline
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [event log writing enabled].
        /// </summary>
        /// <value><c>true</c> if [event log writing enabled]; otherwise, <c>false</c>.</value>
        public bool IsEventLogWritingEnabled
        {   
            get {
                return m_eventLogWritingEnabled; 
            }
            set {
                m_eventLogWritingEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the included template processing id.
        /// </summary>
        /// <value>The included template processing id.</value>
        public int IncludedTemplateProcessingId
        { get; set; }

        /// <summary>
        /// The property returns the live list, not a copy, so callers' edits change the
        /// configuration directly.
        /// </summary>
        public List<String> CustomFlags
        {
            get { return m_CustomFlags; }
            set { m_CustomFlags = value; }
        }
        #region Static Methods

        /// <summary>
        /// Creates the instance.
        /// </summary>
        public static void CreateInstance()
        {
            // Replaces only this thread's instance, re-reading the execution folder and resetting
            // every setting to its default.
            m_instance = new Configuration();
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="Configuration"/> class from being created.
        /// </summary>
        private Configuration()
        {
            // initialize
            GetConfiguration();
        }
        #endregion

        /// <summary>
        /// Sets the local config struture variables of this class using the config file
        /// </summary>
        private void GetConfiguration()
        {
            // Get the current execution directory
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (path.StartsWith(@"file:\"))
            {
                // A path without that prefix is kept unchanged.
                path = path.Substring(6);
            }

            m_executionDirectory = path;
            
            // Passes the temp path through SetTempFilePath so the folder is created if it is
            // missing.
            m_tempFilesDirectory = SetTempFilePath(Path.GetTempPath());
        }

        /// <summary>
        /// Sets the temporary file path.
        /// Depending on mode of operation, in Federated mode
        /// this value needs to be set to AppData\Local\ a uniquely named directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private string SetTempFilePath(string path)
        {
            // The empty value marks failure; the check below depends on it.
            string tempDirectory = String.Empty;

            // Null or empty input goes straight to the system temp path.
            if ((path != null) && (path != string.Empty))
            {
                if (!Directory.Exists(path))
                {
                    try
                    {
                        // If creation throws, tempDirectory stays empty and the method falls back
                        // to the system temp path below; the error is logged and not rethrown.
                        Directory.CreateDirectory(path);
                        tempDirectory = path;
                    }
                    catch (System.Exception e)
                    {
                        Logger.Logger.ErrorFormat("Error setting temporary file location to {0}. Status: {1}", path, e.Message);
                        Logger.Logger.ErrorFormat("Resetting temporary file location to {0}", System.IO.Path.GetTempPath());
                    }
                }
                else
                {
                    tempDirectory = path;
                }
            }

            // should the path not exist, get from the system.
            if (tempDirectory == String.Empty)
            {
                // Reached for null or empty input or a failed creation, so the result is never
                // empty.
                tempDirectory = System.IO.Path.GetTempPath();
            }

            return tempDirectory;
        }
    }
}
