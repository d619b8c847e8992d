using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// An instrument (a single legal document) within a document.
    /// </summary>
    public class Instrument : StorageSourceElement
    {
        /// <summary>
        /// Maximum number of beginning-of-paragraph words a term may be from its definition
        /// </summary>
        protected int m_maxCappedTermDistanceFromParaStart  = 4;

        /// <summary>
        /// Maximum number of beginning-of-paragraph words a new jargon can be from its definition
        /// </summary>
        protected int m_maxJargonDistanceFromParaStart = 10; 

        /// <summary>
        /// The recitals section status.
        /// </summary>
        protected RecitalsSectionStatus m_recitalsSectionStatus;
        
        /// <summary>
        /// The whether the instrument has a recitals section.
        /// </summary>
        protected bool m_foundRecitalsSection;

        /// <summary>
        /// would the errors at the first page of the instrument be considered.
        /// </summary>
        protected bool m_bCheckIncompletionsAtFirstPage = true;

        /// <summary>
        /// The reference to the attachment label, where general
        /// definitions are defined.
        /// </summary>
        protected SectionReference                  m_generalDefRef;

        /// <summary>
        /// The general def element.
        /// </summary>
        protected Element                           m_GDRElement;

        /// <summary>
        /// The number of title zone numbers in the instrument
        /// </summary>
        protected int m_maxTitleZoneNumbers = 8;

        /// <summary>
        /// The maximum words to be in the title zone
        /// </summary>
        protected int m_maxTitleZoneWords = 35;

        /// <summary>
        /// The maximum scope for searching title zone sections
        /// </summary>
        protected int m_titleZoneScopeParagraphs = 10;

        /// <summary>
        /// The maximum number of column in a table attachment exhibit
        /// </summary>
        protected int m_maximumExhibitSize = 5;

        /// <summary>
        /// The minimum distance from doc start for cover page instrument
        /// </summary>
        protected int m_distanceFromDocStart = 3;

        /// <summary>
        /// The num of max allowed provisions to spin extra cover page information out of it's sub-instrument 
        /// </summary>
        private int maxAllowedProvForExtraCoverpage = 5;

        /// <summary>
        /// The introduction.
        /// </summary>
        protected SubInstrument                     m_introduction;
        
        /// <summary>
        /// represents the last table provision in the instrument
        /// if there doesn't exist one this will be null
        /// </summary>
        protected Provision m_lastTableProvision = null;
        
        /// <summary>
        /// The element list of parties.
        /// </summary>
        public System.Collections.Generic.List<ElementList> m_signatureBlockList = new System.Collections.Generic.List<ElementList>();
        private System.Collections.Generic.List<ElementList> m_tempInitialSignatureBlockList = new List<ElementList>();
        public System.Collections.Generic.List<ElementList> TempSignatureBlockList = new System.Collections.Generic.List<ElementList>();

		/// <summary>
		/// The instrument date.
        /// There can only be one per doc in theory.
		/// </summary>
		protected Date                              m_titleDate;

		/// <summary>
		/// The reporting company.
        /// There can only be one per doc in theory.
		/// </summary>
		protected BuiltTerm                         m_reportingCompany;

        /// <summary>
        /// The separate dates used by an instrument
        /// </summary>
        protected DateList                          m_instrumentDates;

        /// <summary>
        /// The list of definitions in an instrument
        /// </summary>
        protected DefinitionList m_InstrumentDefinitions;

		/// <summary>
		/// The n instances.
		/// </summary>
		protected int                               n_Instances;

		/// <summary>
		/// The found introduction.
		/// </summary>
		protected bool                              m_foundIntroduction;

        /// <summary>
        /// The whether the preferred governing law was found.
        /// </summary>
        protected bool                              m_foundPreferredGovLawSection;

        /// <summary>
        /// The definitions from the definition section.
        /// </summary>
        public MainElementList DefinitionSectionList = new MainElementList();

        /// <summary>
        /// The list of all definitions for a given instrument 
        /// </summary>
        [ThreadStatic]
        public static DefinitionList m_completeSourceList = null;

        /// <summary>
        /// [ThreadStatic] has no effect on an instance field; each instrument keeps its own list.
        /// </summary>
        [ThreadStatic]
        public System.Collections.Generic.List<string> tempDefinedTerms = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The list of definitions from definition section for a given instrument 
        /// </summary>
        [ThreadStatic]
        public static MainElementList m_definitionListFromDefinitionSection = null;

        /// <summary>
        /// The additional defined term sources for non-capitalized terms
        /// </summary>
        [ThreadStatic]
        public static DefinedTermList m_additionalDTSourcesForNonCapTerms = null;

		/// <summary>
		/// The type of instrument being parsed
		/// </summary>
        protected InstrumentType m_instrumentType;

		/// <summary>
		/// The document title jargon
		/// </summary>
		protected Jargon m_instrumentTitleJargon;

        /// <summary>
        /// The cover page title text.
        /// </summary>
        protected string m_coverPageTitleText;

        /// <summary>
        /// The EDGAR heading type
        /// </summary>
        protected JargonTypes m_edgarHeaderJargonType;

        /// <summary>
        /// A flag to declare this instrument to be an all-definition instrument
        /// </summary>
        protected bool m_isAllDefSec;

        /// <summary>
        /// A flag for has title field.
        /// </summary>
        protected bool m_bTitleContainsAewJargon;

        /// <summary>
        /// A flag to remember preferred governing law provision
        /// </summary>
        protected bool m_bHasPreferredGovLawProvision;
        
        /// <summary>
        /// The jurisdiction used for the instrument.
        /// </summary>
        protected String m_jurisdiction;

        /// <summary>
        /// Used for Use header description
        /// </summary>
        protected bool m_useHeaderDescription;

        /// <summary>
        /// Used for First Page Header Title
        /// </summary>
        protected bool m_useFirstPageHeaderTitle;

        /// <summary>
        /// The Contract is from 10K or not.
        /// </summary>
        protected bool m_isForm10K;

        /// <summary>
        /// The Contract is from 10Q or not.
        /// </summary>
        protected bool m_isForm10Q;

        /// <summary>
        /// Flag Lexis doc
        /// </summary>
        protected bool m_bLexisDoc;

        /// <summary>
        /// number of recitals currently found
        /// </summary>
        protected int                               m_nRecitals;

        /// <summary>
        /// The instrument types identified as normal instruments.
        /// </summary>
        private readonly InstrumentType[] NormalInstrumentType = new[]
            {
                InstrumentType.NORMAL,
                InstrumentType.ATTACHMENT,
                InstrumentType.RESOLUTIONS,
                InstrumentType.TERM_SHEET,
                InstrumentType.CONTRACT,
                InstrumentType.DEED,
                InstrumentType.ACCOUNTING_NOTES,
                InstrumentType.AUDITORS_REPORT,
                InstrumentType.LIST_OF_SUBSIDIARIES,
                InstrumentType.SUMMARIES,
                InstrumentType.ORDINANCE
            };
        
        /// <summary>
        /// The Table of Jargon types for instruments
        /// </summary>
        private readonly Dictionary<JargonTypes, InstrumentType>    JargonInstrumentType = new Dictionary<JargonTypes, InstrumentType>()
            {
                { JargonTypes.ATTACHMENT,                       InstrumentType.ATTACHMENT           },
                { JargonTypes.TERM_SHEET,                       InstrumentType.TERM_SHEET           },
                { JargonTypes.CERTIFICATE,                      InstrumentType.CERTIFICATE          },
                { JargonTypes.CONTRACT,                         InstrumentType.CONTRACT             },
                { JargonTypes.DEED,                             InstrumentType.DEED                 },
                { JargonTypes.RESOLUTION,                       InstrumentType.RESOLUTIONS          },
                { JargonTypes.LIST_OF_SUBSIDIARIES,             InstrumentType.LIST_OF_SUBSIDIARIES },
                { JargonTypes.ACCOUNTING_NOTES,                 InstrumentType.ACCOUNTING_NOTES     },
                { JargonTypes.PLAN,                             InstrumentType.PLAN                 },
                { JargonTypes.AUDITORS_REPORT,                  InstrumentType.AUDITORS_REPORT      },
                { JargonTypes.LITIGATION,                       InstrumentType.LITIGATION           }, 

                { JargonTypes.PROSPECTUS,                       InstrumentType.PROSPECTUS           },
                { JargonTypes.FAMILY_LAW,                       InstrumentType.FAMILY_LAW           }, 
                { JargonTypes.FINANCIAL,                        InstrumentType.FINANCIAL            }, 
                { JargonTypes.TRUST,                            InstrumentType.TRUST                }, 
                { JargonTypes.TAX,                              InstrumentType.TAX                  }, 
                { JargonTypes.PROXY_STATEMENT,                  InstrumentType.PROXY_STATEMENT      },
                { JargonTypes.REG_REPORT,                       InstrumentType.REGULAR_REPORT       }, 
                { JargonTypes.PRESS_RELEASE,                    InstrumentType.PRESS_RELEASE        }, 
                { JargonTypes.OTHER_SECURITIES_FILING,          InstrumentType.OTHER_SECURITIES_FILING  },
                { JargonTypes.SUMMARY,                          InstrumentType.SUMMARIES            },
                { JargonTypes.ORDINANCE,                        InstrumentType.ORDINANCE            }
               
            };

        /// <summary>
        /// The Table of Edgar document description Jargon types for instruments
        /// </summary>
        private Dictionary<JargonTypes, InstrumentType> EdgarJargonInstrumentType = new Dictionary<JargonTypes, InstrumentType>()
            {
                { JargonTypes.PROSPECTUS,               InstrumentType.PROSPECTUS           },
                { JargonTypes.PROXY_STATEMENT,          InstrumentType.PROXY_STATEMENT      },
                { JargonTypes.REG_REPORT,               InstrumentType.REGULAR_REPORT       }, 
                { JargonTypes.OTHER_SECURITIES_FILING,  InstrumentType.OTHER_SECURITIES_FILING  }
            };

        /// <summary>
        /// The Table of Jargon types for Edgar Headers used for instruments
        /// </summary>
        private readonly Dictionary<InstrumentType, JargonTypes> InstrumentTypeEdgarHeaderJargon = new Dictionary<InstrumentType, JargonTypes>()
            {
                { InstrumentType.PROSPECTUS,                JargonTypes.PROSPECTUS_EDGAR_LABELLED_HEADER               },
                { InstrumentType.PROXY_STATEMENT,           JargonTypes.PROXY_STATEMENT_EDGAR_LABELLED_HEADER          },
                { InstrumentType.REGULAR_REPORT,            JargonTypes.REG_REPORT_EDGAR_LABELLED_HEADER               },
                { InstrumentType.OTHER_SECURITIES_FILING,   JargonTypes.OTHER_SECURITIES_FILING_EDGAR_LABELLED_HEADER  }
            };

        /// <summary>
        /// The instrument types for which the Governing law can be extracted.
        /// </summary>
        public static readonly InstrumentType[] GoverningLawInstrumentType = new[]
            {
                InstrumentType.CONTRACT,
                InstrumentType.DEED,
                InstrumentType.TERM_SHEET,
                InstrumentType.OTHER_SECURITIES_FILING,
                InstrumentType.LITIGATION,
                InstrumentType.AUDITORS_REPORT,
                InstrumentType.TRUST,
                InstrumentType.CERTIFICATE,
                InstrumentType.FORM_TEMPLATE,
                InstrumentType.PLAN
            };

        /// <summary>
        /// The instrument types for which the Sentence Governing law can be extracted.
        /// </summary>
        public static readonly InstrumentType[] SentenceGoverningLawType = new[]
            {
                InstrumentType.CONTRACT,
                InstrumentType.DEED,
                InstrumentType.TERM_SHEET,
                InstrumentType.OTHER_SECURITIES_FILING,
                InstrumentType.LITIGATION,
                InstrumentType.AUDITORS_REPORT,
                InstrumentType.TRUST,
                InstrumentType.CERTIFICATE,
                InstrumentType.FORM_TEMPLATE,
                InstrumentType.PLAN
            };

        /// <summary>
        /// The instrument types for which the Parties can be extracted.
        /// </summary>
        public static readonly InstrumentType[] PartiesInstrumentType = new[]
            {
                InstrumentType.CONTRACT,
                InstrumentType.DEED,
                InstrumentType.TERM_SHEET,
                InstrumentType.OTHER_SECURITIES_FILING,
                InstrumentType.LITIGATION,
                InstrumentType.AUDITORS_REPORT,
                InstrumentType.TRUST,
                InstrumentType.FORM_TEMPLATE
            };

        /// <summary>
        /// The instrument types for which the contract date can be extracted.
        /// </summary>
        public static readonly InstrumentType[] ContractDateInstrumentType = new[]
            {
                InstrumentType.CONTRACT,
                InstrumentType.DEED,
                InstrumentType.TERM_SHEET,
                InstrumentType.OTHER_SECURITIES_FILING,
                InstrumentType.LITIGATION,
                InstrumentType.AUDITORS_REPORT,
                InstrumentType.TRUST,
                InstrumentType.FORM_TEMPLATE
            };

		/// <summary>
		/// Gets or sets the type of the instrument.
		/// </summary>
		/// <value>The type of the instrument.</value>
		public InstrumentType InstrumentType 
        { 
            get { return m_instrumentType; }
            set
            {
                m_instrumentType = value;
                // Keeps the EDGAR header jargon type in step with the type.
                UpdateEdgarHeaderJargonType();
            }
        }

		/// <summary>
		/// Gets or sets the instrument title jargon.
		/// </summary>
		/// <value>The instrument title jargon.</value>
		public Jargon InstrumentTitleJargon { get { return m_instrumentTitleJargon; } set { m_instrumentTitleJargon = value; } }

        /// <summary>
        /// Gets or sets the cover page title text.
        /// </summary>
        /// <value>The cover page title text.</value>
        public string CoverPageTitleText { get { return m_coverPageTitleText; } set { m_coverPageTitleText = value; } }

        /// <summary>
        /// Gets or sets the Flag whether Signature Section is present in instrument or not
        /// </summary>
        private bool m_isSignatureExists = false;
        public bool IsSignatureExists
        {
            get { return m_isSignatureExists; }
            set { m_isSignatureExists = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is regular report.
        /// </summary>
        /// <value><c>true</c> if this instance is regular report; otherwise, <c>false</c>.</value>
        public bool IsRegularReport 
        { 
            get { return IsForm10K || IsForm10Q; } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is form10 k.
        /// </summary>
        /// <value><c>true</c> if this instance is form10 k; otherwise, <c>false</c>.</value>
        public bool IsForm10K
        {
            get { return m_isForm10K; }
            set { m_isForm10K = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is form10 q.
        /// </summary>
        /// <value><c>true</c> if this instance is form10 q; otherwise, <c>false</c>.</value>
        public bool IsForm10Q
        {
            get { return m_isForm10Q; }
            set { m_isForm10Q = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is regular report instrument.
        /// </summary>
        /// <value><c>true</c> if this instance is regular report instrument; otherwise, <c>false</c>.</value>
        public bool IsRegularReportInstrument
        {
            get { return IsRegularReportMode && IsRegularReport; }
        }

        /// <summary>
        /// Determine if the instrument is an empty attachment label instrument (document).
        /// It will be used when we decide if instrument is continued from previous coverpage instrument or not.
        /// Such coverpage instruments should not be continued if the next instrument is empty attachment label
        /// instrument.
        /// If the attachment label is followed with a title provision and the rest of the document is empty,
        /// we should treat this instrument as empty attachment label instrument.
        /// </summary>
        /// <returns>true if it's empty attachment label instrument; false otherwise.</returns>
        public bool IsAttachmentLabelEmptyInstrument()
        {
            // Only the first instrument of the document can be an empty attachment label
            // instrument, and only when it has a title.
            if (!(DocumentRoot.Document.GetChild(0) == this &&
                Title != null))
            {
                return false;
            }

            if (Title.Location.Type != LocationType.PROVISION)
            {
                return false;
            }

            Provision attachmentLblProv = (Provision)Title;
            // The title must be a lone attachment label on page 1, with no following title
            // provision, no continuation, and an instrument one page long.
            if (!(attachmentLblProv.IsAttachmentLabel &&
                1 == attachmentLblProv.PageFromDocStart &&
                attachmentLblProv.Next == null &&
                attachmentLblProv.GetNextContinuation() == null &&
                GetTotalPageCount() == 1))
            {
                return false;
            }

            ProvisionList provs = new ProvisionList();
            AddProvisionListsToList(ref provs);

            // More than one body provision means there is content after the label; exactly one
            // also returns false at the end.
            if (provs.Count > 1)
            {
                provs.Clear();
                return false;
            }

            if (provs.IsEmpty)
            {
                provs.Clear();
                return true;
            }

            return false;
        }

		/// <summary>
		/// Gets or sets the recitals section status.
		/// </summary>
		/// <value>The recitals section status.</value>
		public RecitalsSectionStatus RecitalsSectionStatus 
        { 
            get { return m_recitalsSectionStatus; } 
            set { m_recitalsSectionStatus = value; }
        }

        /// <summary>
        /// Gets or sets the introduction.
        /// </summary>
        /// <value>The introduction.</value>
        public SubInstrument Introduction { get { return m_introduction; } set { m_introduction = value; } }

        /// <summary>
        /// Gets or sets the last table provision of instrument
        /// </summary>
        public Provision LastTableProvision { get { return m_lastTableProvision; } set { m_lastTableProvision = value; } }
      
        /// <summary>
        /// Gets the last table provision bookmark.
        /// </summary>
        /// <value>The last table provision bookmark or null if none exists.</value>
        public string LastTableProvisionBookmark
        {
            get 
            {
                if (LastTableProvision != null && LastTableProvision.LastProvisionWord != null)
                {
                    return LastTableProvision.LastProvisionWord.Bookmark;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Gets the title end bookmark.
        /// </summary>
        /// <value>The title end bookmark.</value>
        public string TitleEndBookmark
        {
            get
            {
                string bkmrk = string.Empty;
                Element lstEle = Title;

                if (lstEle != null)
                {
                    if (lstEle.Location.Type == LocationType.PROVISION)
                    {
                        Element lstProvEle = ((Provision)((Provision)lstEle).GetLastSibling()).LastProvisionWord;

                        if (lstProvEle != null)
                        {
                            lstEle = lstProvEle;
                        }
                    }

                    bkmrk = lstEle.Bookmark;
                }
                
                return bkmrk;
            }
        }
        
        /// <summary>
        /// Gets the number sub instruments.
        /// </summary>
        /// <value>The number sub instruments.</value>
        public int CountSubInstruments 
        { 
            get 
            {
                SubInstrument child = (SubInstrument)GetChild(0);

                int totalSubInstr = 0; 
                    
                while (child != null)
                {
                    totalSubInstr++;
                    child = (SubInstrument)child.Next;
                }

                return totalSubInstr;
            } 
        }

 		/// <summary>
		/// Gets or sets a value indicating whether [use header description].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [use header description]; otherwise, <c>false</c>.
		/// </value>
		public bool UseHeaderDescription { get { return m_useHeaderDescription; } set { m_useHeaderDescription = value; } }

        /// <summary>
		/// Gets or sets a value indicating whether [use first page header Title].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [use first page header Title]; otherwise, <c>false</c>.
		/// </value>
		public bool UseFirstPageHeaderTitle { get { return m_useFirstPageHeaderTitle; } set { m_useFirstPageHeaderTitle = value; } }

        /// <summary>
        /// Gets or sets title contains jargon, this is used for Edgar documents.
        /// </summary>
        /// <value>if title contains aew jargon 'true', otherwise 'false'</value>
        public bool TitleContainsAewJargon { get { return m_bTitleContainsAewJargon; } set { m_bTitleContainsAewJargon = value; } }

        /// <summary>
        /// Gets or sets whether document has preferred governing law provision
        /// </summary>
        /// <value>if doc has preferred governing law, 'true', otherwise 'false'</value>
        public bool HasPreferredGovLawProvision { get { return m_bHasPreferredGovLawProvision; } set { m_bHasPreferredGovLawProvision = value; } }

        /// <summary>
        /// Gets or sets whether this is an instrument that only contains a definition section
        /// </summary>
        /// <value>A flag indicating whether the instrument contains only the definition section</value>
        public bool IsAllDefinitionInstrument { get { return m_isAllDefSec; } set { m_isAllDefSec = value; } }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date of contract.</value>
        public Date TitleDate { get { return m_titleDate; } set { m_titleDate = value; } }

        /// <summary>
        /// Gets or sets the reporting company.
        /// </summary>
        /// <value>The reporting company.</value>
        public BuiltTerm ReportingCompany { get { return m_reportingCompany; } set { m_reportingCompany = value; } }

		/// <summary>
		/// Gets or sets the general definition reference.
		/// </summary>
		/// <value>The general definition reference.</value>
        public SectionReference GeneralDefinitionReference 
        { 
            get { return m_generalDefRef; } 
            set 
            { 
                m_generalDefRef = value; 
                SetGDRElement();
            } 
        }

		/// <summary>
		/// Gets or sets the instrument dates.
		/// </summary>
		/// <value>The instrument dates.</value>
		public DateList InstrumentDates { get { return m_instrumentDates; } }

        /// <summary>
        /// Gets the instrument definitions.
        /// </summary>
        /// <value>The instrument definitions.</value>
        public DefinitionList InstrumentDefinitions { get { return m_InstrumentDefinitions; } }

        /// <summary>
        /// Gets the number of recitals.
        /// </summary>
        /// <value>The number of recitals.</value>
        public int NumberOfRecitals { get { return m_nRecitals; } }

        #region Configurable Variables

        /// <summary>
        /// The Analyzer mode.
        /// </summary>
        private AnalyzerMode m_analyzerMode = AnalyzerMode.CALS;

        /// <summary>
        /// If the caps terms should be identified when outside a definition section or recital.
        /// </summary>
        protected bool m_bFlagNonCapitalizedDt = true;

        /// <summary>
        /// If we should put a warning when definitions are out of order.
        /// </summary>
        protected bool m_bFlagOutOfOrder = true;

        /// <summary>
        /// If we should put a warning when a term is undefined.
        /// </summary>
        protected bool m_bFlagUndefined = true;

        /// <summary>
        /// If we should put a warning when a definition is unused 
        /// </summary>
        protected bool m_bFlagDefinedButNotUsed = true;

        /// <summary>
        /// If we should put a warning when a definition is defined multiple times
        /// </summary>
        protected bool m_bFlagDefinedMoreThanOnce = true;

        #endregion

        #region Property methods

		/// <summary>
		/// Gets the location type.
		/// </summary>
		/// <value>The location type.</value>
		public override LocationType LocationType
		{
			get
			{
				return LocationType.INSTRUMENT;
			}
		}

        /// <summary>
        /// @return If we want to ignore attachment labels when we should.
        /// </summary>
        public bool IgnoreAttachmentLabel { get { return m_analyzerMode == AnalyzerMode.ISS_REVIEW; } }

        /// <summary>
        /// It is likely we want to flag caps in the beginning of a doc
        /// that we wouldn't normally, because edgar replaces short terms
        /// with all caps.
        /// </summary>
        /// <returns>If we should allow short dtdtlmatches.</returns>
        public bool ShortDTDTLMatch { get { return m_analyzerMode == AnalyzerMode.ISS_REVIEW; } }

        /// <summary>
        /// Gets a value indicating whether we should be looking for non capitalized defined terms.  This can
        /// be affected by user configuration or analyzer mode.
        /// </summary>
        /// <value><c>true</c> if [flag non capitalized defined terms]; otherwise, <c>false</c>.</value>
        public bool IncludeNonCapitalizedDT 
        { 
            get 
            {
                return (m_analyzerMode == AnalyzerMode.CALS && m_bFlagNonCapitalizedDt); 
            } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether [found preffered gov law section].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [found preferred gov law section]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPreferredGovLawSection
        {
            get { return m_foundPreferredGovLawSection; }
            set { m_foundPreferredGovLawSection = value; }
        }

        private ElementList m_partyListInCurrentInstr = new ElementList();
        public ElementList PartyInstrumentAttributesInCurrentInstr
        {
            get
            {
                // Clearing an empty list changes nothing; either way the same list instance is
                // returned, never null.
                if (m_partyListInCurrentInstr.Count == 0)
                {
                    m_partyListInCurrentInstr.Clear();
                    return m_partyListInCurrentInstr;
                }
                return m_partyListInCurrentInstr;
            }
        }

        /// <summary>
        /// Gets or sets the list to identify the signature parties.
        /// </summary>
        /// <value>The list of parties whose definitions has been identified.</value>
        public System.Collections.Generic.List<ElementList> SignatureBlockList
        {
            get { return m_signatureBlockList; }
            set { m_signatureBlockList = value; }
        }

        /// <summary>
        /// Gets or sets the list to identify the signature parties.
        /// </summary>
        /// <value>The list of parties whose definitions has been identified.</value>
        public System.Collections.Generic.List<ElementList> TempInitialSignatureBlockList
        {
            get { return m_tempInitialSignatureBlockList; }
            set { m_tempInitialSignatureBlockList = value; }
        }

        #endregion
        #region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Instrument"/> class.
		/// </summary>
        public Instrument()
		{
           
			n_Instances++;

            Initialize();
            m_nRecitals = 0;
            m_lastTableProvision = null;
            m_titleDate = null;
            m_reportingCompany = null;
            m_partyListInCurrentInstr = new ElementList();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Instrument"/> class.
		/// </summary>
		/// <param name="provList">The prov list.</param>
		public Instrument(ProvisionList provList)
		{
		    // The first child is built from the list and typed as the title zone before the
		    // instrument takes its location.
		    SubInstrument s = (SubInstrument) MakeNewChild(provList, false);
            s.SubInstrumentType = SubInstrumentType.TITLE_ZONE;
            
			n_Instances++;

            Initialize();
			Provision firstProvision = provList.Head;
            Location.CopyFrom(firstProvision.Location);
            Provision = firstProvision;
            Location.Type = LocationType.INSTRUMENT;
            m_nRecitals = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Instrument" /> class.
        /// Overload for instrument tokens from FILTER XML.
        /// </summary>
        /// <param name="sText">The s text.</param>
        /// <param name="sInsTitle">The s instr title.</param>
        /// <param name="sSecTitle">The s section title.</param>
        /// <param name="iPage">The page.</param>
        /// <param name="sBMString">The s book mark string.</param>
        /// <param name="fileName">Name of the file.</param>
        public Instrument(string sText,
            string sInsTitle,
            string sSecTitle,
            int iPage,
            string sBMString,
            string fileName)
        {
            
            Initialize();
            Location.Type = LocationType.INSTRUMENT;
            Location.Bookmark = sBMString;
            m_nRecitals = 0;
        }

        #endregion

        public void CopyFrom(Instrument source)
        { }

        /// <summary>
        /// Marks the signature provisions for individual instruments
        /// </summary>
        public void MarkSignatureBlocksForDocument(ref Instrument signatureInstrument)
        {
            int instrCount = 0;
            bool isCounterInstanceFound = false;
            Instrument currInstr = (Instrument)DocumentRoot.Document.GetChild(0);
            signatureInstrument = currInstr;

            while (currInstr != null)
            {
                #region Mark signature
                // Cover pages and letters are not counted as instruments, so instrCount only
                // reaches the fallback below once two or more other instruments are seen.
                if (!(currInstr.IsCoverPage() || currInstr.InstrumentType == InstrumentType.LETTER))
                {
                    instrCount++;
                }

                MainElement signatureInstr = new MainElement();


                SubInstrument currSubInstr = (SubInstrument)currInstr.Children[0];

                // A financial statements sub-instrument at the head is stepped back over so the
                // search starts at the previous one, when there is one.
                if (currSubInstr.IsFinancials && currSubInstr.Prev != null)
                {
                    currSubInstr = (SubInstrument)currSubInstr.Prev;
                }

                ProvisionList consolidatedInstrList = currSubInstr.ProvisionList;
                do
                {
                   

                    System.Collections.Generic.List<ElementList> signatureBlocksWithinInstr = currSubInstr.ProvisionList.MarkSignatureProvisionsForInstrumentLevel(currInstr);

                    Provision signatureHeader = null;

                    if (signatureBlocksWithinInstr != null)
                    {
                        foreach (ElementList signatureInstrSection in signatureBlocksWithinInstr)
                        {
                            signatureHeader = signatureInstrSection.HeadSignatureBlock;

                            if (signatureInstrSection.Count > 0)
                            {
                                currInstr.IsSignatureExists = true;

                                if (signatureInstrSection != null)
                                {
                                    // Splitting by column applies only when the first two entries
                                    // are table provisions in different cells, meaning the
                                    // signatures sit side by side.
                                    if (signatureInstrSection.Count > 1 &&
                                        signatureInstrSection[0].Provision != null &&
                                        signatureInstrSection[0].Provision.ProvisionType == ProvisionType.TABLE &&
                                        signatureInstrSection[1].Provision != null &&
                                        signatureInstrSection[1].Provision.ProvisionType == ProvisionType.TABLE
                                        && signatureInstrSection[0].Provision.CellNumber != signatureInstrSection[1].Provision.CellNumber)
                                    {
                                        System.Collections.Generic.List<ElementList> SignatureBlockInfor = SignaturesBlocksByColumns(signatureInstrSection);

                                        if (SignatureBlockInfor.Count > 1)
                                        {
                                            System.Collections.Generic.List<ElementList> reOrderBlocks = ReorderSignatureBlocksByAliases(SignatureBlockInfor);
                                            // An empty reorder result means no alias pattern
                                            // matched; the column grouping is kept as it is.
                                            if (reOrderBlocks.Count > 0)
                                            {
                                                SignatureBlockInfor.Clear();
                                                SignatureBlockInfor = reOrderBlocks;
                                            }
                                        }

                                        foreach (ElementList lstSignBlockInfor in SignatureBlockInfor)
                                        {
                                            AddSignatureBlockElements(currInstr, lstSignBlockInfor, signatureHeader);
                                        }
                                    }
                                    else
                                    {
                                        AddSignatureBlockElements(currInstr, signatureInstrSection, signatureHeader);
                                    }
                                }
                            }
                        }
                    }

                    // The search stops at the first instrument that yields a signature block;
                    // later instruments are never scanned here.
                    if (isCounterInstanceFound || currInstr.IsSignatureExists)
                    {
                        //we are breaking since we found one of the cases in the code
                        break;
                    }

                    currSubInstr = (SubInstrument)currSubInstr.Next;

                    #region Unusual case (End of the Sub Instrument)

                    // With no signature in the whole instrument and more than one counted
                    // instrument, the search jumps to the deepest rightmost sub-instrument of the
                    // document and sets a flag that ends both loops.
                    if (currSubInstr == null && !currInstr.IsSignatureExists)
                    {
                        if (instrCount > 1)
                        {
                            instrCount++;
                            TreeNode deepRightMostNode = DocumentRoot.Document.GetRightmostDeepestUntilSubInstrument();
                            if (deepRightMostNode != null)
                            {
                                try
                                {
                                    // A failed cast falls back to the last sibling of the document
                                    // node; if that cast also fails, the exception leaves this
                                    // method.
                                    currSubInstr = (SubInstrument)deepRightMostNode;
                                }
                                catch 
                                {
                                    if (currInstr.Children[0] != null)
                                    {
                                        currSubInstr = (SubInstrument)DocumentRoot.Document.GetLastSibling();
                                    }

                                }

                                currInstr = (Instrument)currSubInstr.Parent;
                                isCounterInstanceFound = true;
                            }
                        }
                    }

                    #endregion
                }
                while (currSubInstr != null);

                if (isCounterInstanceFound || currInstr.IsSignatureExists)
                {
                    //we are breaking since we found one of the cases in the code
                    break;
                }

                #endregion

                //go to next instrument
                currInstr = (Instrument)currInstr.Next;
            }

            //return the instrument which has signature block
            signatureInstrument = currInstr;
        }

        private System.Collections.Generic.List<ElementList> ReorderSignatureBlocksByAliases(System.Collections.Generic.List<ElementList> SignatureBlockElemList)
        {
            System.Collections.Generic.List<ElementList> lstSignBlock = new System.Collections.Generic.List<ElementList>();

            try
            {
                bool bIsAliasFound = false;

                // Only the first two column blocks are compared; any further columns are ignored
                // here. Fewer than two blocks throws, which the catch turns into an empty result.
                ElementList signatureblock1 = SignatureBlockElemList[0];
                ElementList signatureblock2 = SignatureBlockElemList[1];

                if (signatureblock1.Count > 1 && signatureblock2.Count > 1)
                {
                    Provision prov1 = (Provision)(object)signatureblock1.FirstOrDefault();
                    Provision prov2 = (Provision)(object)signatureblock2.FirstOrDefault();

                    JargonList jargonlist1 = prov1.JargonList;
                    JargonList jargonlist2 = prov2.JargonList;


                    Jargon notAliasAJargon1 = jargonlist1.FindJargonType(JargonTypes.PARTY_JURISDICTION_NOTATION);
                    Jargon notAliasAJargon2 = jargonlist2.FindJargonType(JargonTypes.PARTY_JURISDICTION_NOTATION);

                    // Reordering happens only when exactly one of the two first provisions carries
                    // a jurisdiction notation; if both or neither do, nothing is built and an
                    // empty list comes back.
                    if (notAliasAJargon1 == null || notAliasAJargon2 == null)
                    {
                        if (notAliasAJargon1 != null)
                        {
                            bIsAliasFound = true;
                        }
                        else if(notAliasAJargon2 != null)
                        {
                            bIsAliasFound = false;
                        }

                        // When the first column carries the notation, each of its provisions
                        // starts a new block and collects the second-column provisions that lie
                        // between it and the next first-column provision by paragraph number.
                        if(bIsAliasFound)
                        {
                            if(signatureblock1.Count < signatureblock2.Count)
                            {
                                Provision nextSigProv = null;
                                int j = 0;
                                foreach (Provision prov3 in signatureblock1)
                                {
                                    j++;
                                    ElementList newSignatureBlock = new ElementList();
                                    newSignatureBlock.Add(prov3);

                                    if (j < signatureblock1.Count)
                                    {
                                        nextSigProv = (Provision)signatureblock1[j];
                                    }
                                    else
                                    {
                                         // The last first-column provision is bounded by the last
                                         // provision of the second column, so that provision
                                         // itself falls outside the range.
                                         nextSigProv = (Provision)signatureblock2.LastOrDefault();
                                    }
                                    foreach (Provision prov4 in signatureblock2)
                                    {
                                        if (prov3.ParagraphNumber < prov4.ParagraphNumber &&
                                            nextSigProv.ParagraphNumber > prov4.ParagraphNumber - 1)
                                        {
                                            newSignatureBlock.Add(prov4);
                                        }
                                    }

                                    lstSignBlock.Add(newSignatureBlock);
                                }

                            }
                        }
                        // When only the second column carries the notation, each second-column
                        // provision starts a block and gathers first-column provisions with lower
                        // paragraph numbers.
                        if(!bIsAliasFound)
                        {
                            if (signatureblock1.Count > signatureblock2.Count)
                            {
                                Provision nextSigProv = null;
                                int j = -1;
                                foreach (Provision prov3 in signatureblock2)
                                {

                                    ElementList newSignatureBlock = new ElementList();
                                    newSignatureBlock.Add(prov3);

                                    // j trails the loop by one, so the first pass uses the head of
                                    // the first column as its lower bound and later passes use the
                                    // previous second-column provision.
                                    if (j > -1 && j < signatureblock2.Count)
                                    {
                                        nextSigProv = (Provision)signatureblock2[j];
                                    }
                                    else
                                    {
                                        nextSigProv = (Provision)signatureblock1.FirstOrDefault();
                                    }
                                    foreach (Provision prov4 in signatureblock1)
                                    {
                                        if (prov3.ParagraphNumber > prov4.ParagraphNumber &&
                                            nextSigProv.ParagraphNumber < prov4.ParagraphNumber)
                                        {
                                            newSignatureBlock.Add(prov4);
                                        }
                                    }
                                    j++;

                                    lstSignBlock.Add(newSignatureBlock);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any cast or index failure discards a partial reorder; the caller keeps the
                // column grouping when the result is empty.
                lstSignBlock.Clear();
            }

            return lstSignBlock;

        }

        private void AddSignatureBlockElements(Instrument curInstr, ElementList signatureBlockProvisions,Provision signatureStartProv)
        {
            signatureBlockProvisions.HeadSignatureBlock = signatureStartProv;
            curInstr.m_signatureBlockList.Add( signatureBlockProvisions);
        }

        /// <summary>
        /// If multiple signature blocks are there, this function divides it and add it to Signatureblock list.
        /// logic:1) If by using addition jargon(At the beginning of the signature block)
        ///         2) If by using "By:"
        /// </summary>
        /// <param name="signatureElements"></param>
        /// <returns></returns>
        private System.Collections.Generic.List<ElementList> BreakPossibleSignatureBlock(ElementList signatureElements)
        {
            int addBlockIdx = 0;
            System.Collections.Generic.List<ElementList> newSignBlocks = new System.Collections.Generic.List<ElementList>();
            ElementList provList = new ElementList();

            Provision firstSignElement = (Provision)signatureElements.ElementAt(0);

            //Additional block after title
            if (firstSignElement.JargonList.FindJargonType(JargonTypes.POSTTITLE_ADDITIONALBLOCK) != null)
            {
                addBlockIdx = 1;            //If addition jargons are present
            }
            //Additional block after title without addition jargon but party info
            else if (firstSignElement.TextMatchesInElementList(PartyInstrumentAttributesInCurrentInstr) || firstSignElement.JargonList.FindJargonType(JargonTypes.PARTY_JURISDICTION_NOTATION) != null)
            {
                addBlockIdx = 2;            //If party info is present
            }

            foreach (Provision prov in signatureElements)
            {
                // When the first provision opened the block by jargon or party match, it must not
                // start a new block itself, or an empty block would come first.
                if (addBlockIdx != 0 && signatureElements.IndexOf(prov) == 0)
                {
                    provList.Add(prov);
                    continue;
                }
                JargonList jargList = prov.JargonList;
                if (addBlockIdx == 1 && jargList.FindJargonType(JargonTypes.POSTTITLE_ADDITIONALBLOCK) != null)
                {
                    // A block boundary adds the block collected so far, which can be empty if two
                    // boundaries sit next to each other.
                    newSignBlocks.Add(provList);                //Add the existing signature block before getting the new one.
                    provList = new ElementList();
                }
                else if (addBlockIdx == 2 &&
                            ((prov.JargonList.FindJargonType(JargonTypes.PARTY_JURISDICTION_NOTATION) != null && prov.JargonList.FindJargonType(JargonTypes.NOTATION) != null) ||
                            prov.TextMatchesInElementList(PartyInstrumentAttributesInCurrentInstr)))
                {
                    newSignBlocks.Add(provList);                //Add the existing signature block before getting the new one.
                    provList = new ElementList();
                }
                provList.Add(prov);
                
            }

            // The last open block is added only when it holds something, so an input with one
            // provision gives exactly one block.
            if (provList.Count > 0)
            {
                newSignBlocks.Add(provList);
            }

            return newSignBlocks;
        }

        /// <summary>
        /// Splits the signature elements into signature blocks, one per table column.
        /// </summary>
        /// <param name="signatureElements"></param>
        /// <returns></returns>
        private System.Collections.Generic.List<ElementList> SignaturesBlocksByColumns(ElementList signatureElements)
        {
            // Groups by table cell number, so each column of a signature table becomes one block;
            // groups keep the order in which a cell number is first met.
            System.Collections.Generic.IEnumerable<IGrouping<int, Element>> signblockelems = from sigEle in signatureElements
                                      group sigEle by sigEle.Provision.CellNumber;
            System.Collections.Generic.List<ElementList> newSignBlocks = new System.Collections.Generic.List<ElementList>();

            foreach (IGrouping<int, Element> grp in signblockelems)
            {
                ElementList provList = new ElementList();
                foreach (Element grpele in grp)
                {
                    provList.Add(grpele);
                }
                newSignBlocks.Add(provList);
            }
            return newSignBlocks;
        }

        /// <summary>
        /// Marks the signature provisions for all of the instruments
        /// </summary>
        public void MarkSignatureSection()
        {
            Instrument curInstr = this;
            while (curInstr != null)
            {
                SubInstrument currSubInstr = (SubInstrument)curInstr.Children[0].GetLastSibling();
                if (currSubInstr.IsFinancials && currSubInstr.Prev != null)
                {
                    currSubInstr = (SubInstrument)currSubInstr.Prev;
                }

                currSubInstr.ProvisionList.MarkSignatureProvisions();
                curInstr = (Instrument)curInstr.Next;
            }
        }


        /// <summary>
        /// Populate information from Signature block and add populated SignatureBlockInformation object to collection
        /// If "By" jargon is not present (usually in merger agreement), 
        /// we use entire signature block as a signature party
        /// </summary>
        /// <param name="currInstr">Current Instrument</param>
        /// <param name="signatureProvList">Signature block provisions(Element List)</param>
        private void FindPartiesWithinSignature(Instrument currInstr, ElementList signatureProvList)
        {
            BuiltTerm builtTermInSigBlock;
            Jargon undrSgnrJurisdiction;
            // The index is found by reference; if the list is not in SignatureBlockList, the index
            // is -1 and the notation branch below throws.
            int sigBlockIndex = currInstr.SignatureBlockList.IndexOf(signatureProvList);

            foreach (Provision currProv in signatureProvList)
            {
                builtTermInSigBlock = null;

                if (currProv.BuiltTerms.Count > 0)
                {
                    foreach (BuiltTerm currBuiltTerm in currProv.BuiltTerms)
                    {
                        currBuiltTerm.Location.Type = LocationType.SIGNATURE;
                        builtTermInSigBlock = currBuiltTerm;

                        if (builtTermInSigBlock.HasAnyOfTypes(BuiltTerm.PartyBTType))
                        {
                            signatureProvList.AddPartyElementsOfSignature(builtTermInSigBlock);                            
                        }
                    }
                }

                JargonList jargonList = currProv.JargonList;
                undrSgnrJurisdiction = currProv.JargonList.FindJargonType(JargonTypes.PARTY_JURISDICTION_NOTATION);
                // The jurisdiction notation is used as the party only when the provision has no
                // bracketed terms.
                if (undrSgnrJurisdiction != null && !currProv.BracketedTerms.Any())
                {
                    //if party is not found based on "By" Jargon, use undersigner text as default signature party name
                    currInstr.m_signatureBlockList[sigBlockIndex].AddPartyElementsOfSignature(undrSgnrJurisdiction);
                }
            }
        }

       
        /// <summary>
        /// Marks the question answer provisions.
        /// </summary>
        public void MarkQuestionsAnswersSection()
        {
            Instrument curInstr = this;
            while (curInstr != null)
            {
                SubInstrument currSubInstr = (SubInstrument)curInstr.Children[0].GetLastSibling();
                currSubInstr.ProvisionList.MarkQuestionsAnswersProvisions();
                curInstr = (Instrument)curInstr.Next;
            }
        }

        #region Parse

        /// <summary>
        /// Makes the new child.
        /// </summary>
        /// <param name="provList">The prov list.</param>
        /// <returns>StorageSourceElemetn.</returns>
        public override StorageSourceElement ConstructNewChild(ProvisionList provList)
        {
            SubInstrument newSubInstrument = new SubInstrument(provList);
            if (m_recitalsSectionStatus == RecitalsSectionStatus.INSIDE_FINANCIALS)
            {
                newSubInstrument.SubInstrumentType = SubInstrumentType.FINANCIAL_STATEMENTS;
            }
            
            return newSubInstrument;
        }

        /// <summary>
        /// Executed before the hierarchy parsing
        /// </summary>
        public override void PreProcess()
        {
            if (Configuration.Configuration.Instance.RestoreDefSecTableProvisions)
            {
                RestoreDefSecTableProvisions();
            }
        }

        /// <summary>
        /// Executed after the hierarchy parsing
        /// </summary>
        public override void PostProcessing()
        {
            CrossDocBreakApart();
            ProcessEdgarInstrument();
            SetLastTableProvision();
            AttributeFinder aFinder = new AttributeFinder(this);
            aFinder.FindDocumentDateInTitle();
            aFinder.FindPartyList();
            FindFirstPageTitleText();
        }

        /// <summary>
        /// Processes only signature section
        /// </summary>
        public void ProcessSignature(bool isCoverpage)
        {
            SignatureFinder signatureFinder = new SignatureFinder(this, isCoverpage);
            signatureFinder.FindSignatureParties();
            signatureFinder.FindSignatureErrors();
        }
        
        /// <summary>
        /// Processes instrument
        /// </summary>
        public override void Process()
        {
            SetDefinitionSection();
        }

        /// <summary>
        /// Finds the definition section. If none is found and the title contains
        /// a definitions jargon, the whole instrument is the definition section.
        /// </summary>
        /// <param name="bCheckPostSiblings">Whether to check the following siblings.</param>
        /// <returns>The definition section element, or null if none.</returns>
        public override StorageSourceElement FindDefinitionSection(bool bCheckPostSiblings)
        {
            StorageSourceElement defSection = base.FindDefinitionSection(bCheckPostSiblings);
            if (defSection != null)
            {
                return defSection;
            }

            if (Title != null && Title.Location.Type == LocationType.PROVISION)
            {
                for (Provision titleProv = Title.Provision; titleProv != null; titleProv = (Provision)titleProv.Next)
                {
                    if (titleProv.JargonList.FindJargonType(JargonTypes.DEF_INSTRUMENT_TITLE) != null)
                    {
                        IsAllDefinitionInstrument = true;
                        return this;
                    }
                }
            }

            return defSection;
        }

        /// <summary>
        /// Updates the instrument type from the first provision of the list.
        /// </summary>
        /// <param name="provList">The prov list.</param>
        public void UpdateInstrumentType(ProvisionList provList)
        {
            int jargonIndex;
            int pos = 0;
            Provision firstProv = provList[pos];

            Jargon formJargon = firstProv.JargonList.FindJargonTypeWithinLocation(firstProv.Location, JargonTypes.FORM_TEMPLATE, out jargonIndex);
            if (formJargon != null &&
                formJargon.Location.Start.OffsetWord < 0 &&
                LocationType.PROVISION == firstProv.Location.Type)
            {
                InstrumentType = InstrumentType.FORM_TEMPLATE;
                return;
            }

            if (provList.IsAtTopOfPage(pos) && firstProv.IsInstrumentTitle(JargonTypes.MEMO))
            {
                int nextPos = pos;
                nextPos++;
                Provision nextProv = provList[nextPos];
                if (nextProv != null && nextProv.BeginsOfficeMemo())
                {
                    InstrumentType = InstrumentType.MEMO;
                    return;
                }
            }

            if (provList.IsAtTopOfPage(pos) && firstProv.IsInstrumentTitle(JargonType.NormalCaseInstrumentJargon))
            {
                InstrumentType = InstrumentType.NORMAL;
                return;
            }

            if (firstProv.IsInstrumentTitle(JargonType.ProspectusInstrumentJargon))
            {
                InstrumentType = InstrumentType.PROSPECTUS;
            }

            if (firstProv.IsInstrumentTitle(JargonType.SpecialCaseInstrumentJargonShort))
            {
                InstrumentType = InstrumentType.SPECIAL;
                return;
            }

            if (firstProv.IsDearLine())
            {
                InstrumentType = InstrumentType.LETTER;
                return;
            }
        }

        /// <summary>
        /// Updates the instrument type from the title.
        /// </summary>
        public void UpdateInstrumentType()
        {
            bool bCategorized = false;
            MainElement titleElement = Title;

            if (titleElement != null && InstrumentType != InstrumentType.FORM_TEMPLATE)
            {
                if (UseHeaderDescription)
                {
                    InstrumentType = ConvertJargCategoryFromEdgarDescription();
                    bCategorized = true;
                }

                if (!bCategorized)
                {
                    bCategorized = CategorizeInstrumentByHeader(titleElement);
                }

                if (!bCategorized)
                {
                    bCategorized = CategorizeOneLineInstrumentTitle();
                }

                if (!bCategorized)
                {
                    bCategorized = CategorizeMultiLineInstrumentTitle();
                }
            }
        }

        /// <summary>
        /// Gets the total page count of the instrument.
        /// </summary>
        /// <returns>The number of pages.</returns>
        public int GetTotalPageCount()
        {
            // Counts page changes between body provisions that are neither embedded nor delimiter
            // sequences. Example: provisions on pages 1, 1, 2, 4 give 3.
            SubInstrument sub = (SubInstrument)GetChild(0);
            int pageCount = 1;
            int prevPage = -1;

            while (sub != null)
            {
                foreach (Provision prov in sub.ProvisionList)
                {
                    // The first provision seeds the previous page even if it is embedded, so it
                    // never adds a page by itself.
                    if (prevPage == -1)
                    {
                        prevPage = prov.Location.Start.OffsetPage;
                    }

                    if (!prov.IsEmbedded && !prov.IsDelimiterSequence())
                    {
                        int page = prov.Location.Start.OffsetPage;
                        if (page != prevPage)
                        {
                            pageCount++;
                        }
                        prevPage = page;
                    }
                }
                sub = (SubInstrument)sub.Next;
            }

            return pageCount;
        }

        /// <summary>
        /// Determines whether this instrument is the remnant of a cover page.
        /// </summary>
        /// <returns><c>true</c> if it is a cover page remnant; otherwise, <c>false</c>.</returns>
        public bool IsCoverPageRemnant()
        {
            if (DocumentRoot.Document.GetChild(0) != this)
            {
                return false;
            }

            if (Title != null)
            {
                return false;
            }

            if (GetTotalPageCount() != 1)
            {
                return false;
            }

            // In regular report mode a remnant may start as late as page 3; otherwise it must
            // start on page 1.
            return 1 == Location.Start.OffsetPage ||
                   (IsRegularReportMode && !(Location.Start.OffsetPage > 3));
        }

        /// <summary>
        /// Gets the number of pages of the instrument.
        /// </summary>
        /// <returns>The number of pages.</returns>
        public int GetInstrumentPageNum()
        {
            SubInstrument sub = (SubInstrument)GetChild(0);
            int pageCount = 1;
            int prevPage = -1;

            while (sub != null)
            {
                foreach (Provision prov in sub.ProvisionList)
                {
                    if (prevPage == -1)
                    {
                        prevPage = prov.Location.Start.OffsetPage;
                    }

                    // Unlike GetTotalPageCount, this skips character sequences rather than
                    // delimiter sequences, so the two counts can differ on the same instrument.
                    if (!prov.IsEmbedded && !prov.IsCharSequence())
                    {
                        int page = prov.Location.Start.OffsetPage;
                        if (page != prevPage)
                        {
                            pageCount++;
                        }
                        prevPage = page;
                    }
                }
                sub = (SubInstrument)sub.Next;
            }

            return pageCount;
        }

        /// <summary>
        /// Determines whether this instrument is a cover page.
        /// </summary>
        /// <returns><c>true</c> if it is a cover page; otherwise, <c>false</c>.</returns>
        public bool IsCoverPage()
        {
            SubInstrument headSubInstr = (SubInstrument)GetChild(0);
            // An instrument with no sub-instruments counts as a cover page.
            if (headSubInstr == null)
            {
                return true;
            }

            bool isContinuedWithTOC = IsContinuedWithTOC();

            if (Logger.Logger.IsStageLogged(LogStage.COVER_PAGE))
            {
                Logger.Logger.LogStage(LogStage.COVER_PAGE, "***********************");
                Logger.Logger.LogStage(LogStage.COVER_PAGE, "IS COVER PAGE?");
            }

            ProvisionList coverProvs = new ProvisionList();
            ProvisionList instrProvs = new ProvisionList();
            AddProvisionListsToList(ref instrProvs);

            if (Title != null && LocationType.PROVISION == Title.Location.Type)
            {
                // An attachment label title past page 1 marks an attachment, not a cover page,
                // unless attachment labels are ignored or a table of contents follows.
                if (Title.Page != 1 &&
                    Title.Provision.JargonList.ContainsJargonTypeWithinLocation(Title.Location, JargonTypes.ATTACHMENT) &&
                    !IgnoreAttachmentLabel &&
                    !isContinuedWithTOC)
                {
                    instrProvs.Clear();
                    return false;
                }

                for (Provision titleProv = (Provision)((Provision)Title).GetFirstSibling(); titleProv != null; titleProv = (Provision)titleProv.Next)
                {
                    coverProvs.Add(titleProv);
                }
            }

            // Title provisions come first and the body provisions are appended after them, so Head
            // and Tail span the title through the last body line.
            coverProvs.CopyFrom(instrProvs);

            if (coverProvs.IsEmpty)
            {
                return false;
            }

            Provision firstProv = coverProvs.Head;
            Provision lastProv = coverProvs.Tail;
            Document document = DocumentRoot.Document;

            if (IsPartOfCoverpageInstrument(headSubInstr, document))
            {
                return true;
            }

            if (!isContinuedWithTOC)
            {
                // Unless a table of contents follows, a cover page must start and end on the same
                // page.
                if (firstProv.StartPage != lastProv.StartPage ||
                    firstProv.PageFromDocStart != lastProv.PageFromDocStart)
                {
                    return false;
                }
            }

            int totalPages = GetTotalPageCount();
            // An instrument of one or two pages that ends where a table of contents starts is
            // taken as a cover page when it spans pages.
            if (totalPages <= 2)
            {
                if ((isContinuedWithTOC && totalPages == document.TOCStartPage) ||
                    document.PageNumsofTOCsinDocument.Contains(totalPages))
                {
                    if (firstProv.StartPage != lastProv.StartPage ||
                        firstProv.PageFromDocStart != lastProv.PageFromDocStart)
                    {
                        return true;
                    }
                }
            }

            int startPos = 0;
            if (coverProvs.IsPageTitlePage(startPos, isContinuedWithTOC))
            {
                return true;
            }

            // The lists are cleared only on this path; the earlier return paths leave them filled.
            coverProvs.Clear();
            instrProvs.Clear();
            return false;
        }

        /// <summary>
        /// Determines whether the instrument is a schedule exhibit.
        /// </summary>
        /// <returns><c>true</c> if it is a schedule exhibit; otherwise, <c>false</c>.</returns>
        public bool IsScheduleExhibit()
        {
            if (Title != null &&
                Title.Provision.IsInstrumentTitle(JargonTypes.SCHEDULE) &&
                Title.Provision.IsTitle(JargonTypes.SCHEDULE))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the head sub-instrument is part of a cover page instrument.
        /// </summary>
        /// <param name="headSubInstr">The head sub instrument.</param>
        /// <param name="document">The document.</param>
        /// <returns><c>true</c> if it is part of a cover page; otherwise, <c>false</c>.</returns>
        private bool IsPartOfCoverpageInstrument(SubInstrument headSubInstr, Document document)
        {
            bool isCentered = false;
            Instrument nextInstr = (Instrument)Next;

            // First case: this instrument has a single sub-instrument, and the next instrument's
            // title sits before the table of contents in centered lines, starting on the second
            // top paragraph. Example: with the default limit of 5, a head list of up to 4
            // provisions qualifies.
            if (nextInstr != null && headSubInstr.Next == null)
            {
                int nextTitlePage = -1;
                SubInstrument nextHeadSubInstr = (SubInstrument)nextInstr.GetChild(0);
                MainElement nextTitle = nextInstr.Title;

                if (nextTitle != null && LocationType.PROVISION == nextTitle.Location.Type)
                {
                    nextTitlePage = ((Provision)nextTitle).PageFromDocStart;
                }

                // A TOCStartPage of 0 makes this false for any title page, since page numbers here
                // are never negative.
                if (nextHeadSubInstr != null && nextTitlePage > -1 && nextTitlePage < document.TOCStartPage)
                {
                    ProvisionList nextProvs = nextHeadSubInstr.ProvisionList;
                    Provision nextTitleProv = (Provision)nextTitle;
                    if (nextTitleProv != null &&
                        nextProvs.IsCenteredLinesCoverPage(0, out isCentered) &&
                        nextTitleProv.IsInstrumentTitle2NdTopParagraph &&
                        headSubInstr.ProvisionList.Count < maxAllowedProvForExtraCoverpage)
                    {
                        return true;
                    }
                }
            }

            // Second case, CALS mode only: a two-part cover on page 1 followed by an instrument
            // titled past page 1.
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.CALS)
            {
                try
                {
                    if (nextInstr != null && headSubInstr.Next != null && headSubInstr.ProvisionList[0].StartPage == 1)
                    {
                        int nextTitlePage = -1;
                        SubInstrument nextHeadSubInstr = (SubInstrument)nextInstr.GetChild(0);
                        MainElement nextTitle = nextInstr.Title;

                        if (nextTitle != null)
                        {
                            nextTitlePage = nextTitle.Provision.PageFromDocStart;
                        }

                        if (nextHeadSubInstr != null && nextTitlePage > 1)
                        {
                            ProvisionList coverProvs = new ProvisionList();
                            if (Title != null)
                            {
                                coverProvs.Add(Title.Provision);
                            }
                            coverProvs.AddRange(headSubInstr.ProvisionList);
                            coverProvs.AddRange(((SubInstrument)headSubInstr.Next).ProvisionList);

                            if (coverProvs.IsCoverPagewithLessCenteredLines(0))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the instrument is at the document start and is continued with a table of contents.
        /// </summary>
        /// <returns><c>true</c> if it is continued with a table of contents; otherwise, <c>false</c>.</returns>
        public bool IsContinuedWithTOC()
        {
            int thisParagraph = Location.Start.OffsetParagraph;
            bool isAtDocStart = false;

            if (Title != null && LocationType.PROVISION == Title.Location.Type)
            {
                if (((Provision)Title).PageFromDocStart == 1)
                {
                    isAtDocStart = true;
                }
            }
            else if (this.Provision != null && this.Provision.PageFromDocStart == 1)
            {
                isAtDocStart = true;
            }

            // An instrument counts as at the document start when its title or first provision is
            // on page 1, or it begins within m_distanceFromDocStart paragraphs (3 by default).
            if (!isAtDocStart)
            {
                isAtDocStart = thisParagraph <= m_distanceFromDocStart;
            }

            if (!isAtDocStart)
            {
                return false;
            }

            Document document = DocumentRoot.Document;
            if (document.TOCStartPage == 0)
            {
                return false;
            }

            bool bTocFollows = true;
            Instrument nextInstr = (Instrument)Next;

            if (nextInstr != null)
            {
                int nextTitlePage = -1;
                MainElement nextTitle = nextInstr.Title;

                if (nextTitle != null && LocationType.PROVISION == nextTitle.Location.Type)
                {
                    nextTitlePage = ((Provision)nextTitle).PageFromDocStart;
                }
                else if (nextTitle != null && nextTitle.Provision != null)
                {
                    nextTitlePage = nextTitle.Provision.PageFromDocStart;
                }

                // A next instrument titled before the table of contents means the contents do not
                // follow this instrument.
                if (nextTitlePage > -1 && nextTitlePage < document.TOCStartPage)
                {
                    bTocFollows = false;
                }

                // With several tables of contents, any one before the next title restores the
                // "follows" result.
                if (document.PageNumsofTOCsinDocument.Count > 1 && isAtDocStart && nextTitlePage > -1)
                {
                    foreach (int tocPage in document.PageNumsofTOCsinDocument)
                    {
                        if (tocPage < nextTitlePage)
                        {
                            bTocFollows = true;
                            break;
                        }
                    }
                }
            }

            int totalPages = GetTotalPageCount();
            // Example: contents starting on page 5 and an instrument 3 pages long give 2 pages
            // before the contents, which is within the limit of 3.
            int pagesBeforeTOC = document.TOCStartPage - totalPages;

            if ((document.TOCStartPage == totalPages || document.PageNumsofTOCsinDocument.Contains(totalPages)) &&
                bTocFollows && isAtDocStart && nextInstr != null)
            {
                Provision firstProv = this.Provision;
                // Returns true as soon as any provision that is not a header subtitle starts on a
                // different page from the first one.
                foreach (Provision prov in this.ProvisionList)
                {
                    if (firstProv.StartPage != prov.StartPage && !prov.IsHeaderSubTitle)
                    {
                        return true;
                    }
                }
            }

            if (bTocFollows && pagesBeforeTOC >= 1)
            {
                return pagesBeforeTOC <= 3;
            }

            return false;
        }

        /// <summary>
        /// Sets the cover page title text of a self referencing instrument.
        /// </summary>
        /// <param name="selfReferenceInstrument">The self reference instrument.</param>
        public void SetCoverPageTitleText(Instrument selfReferenceInstrument)
        {
            if (selfReferenceInstrument == null ||
                selfReferenceInstrument.Title == null ||
                (!selfReferenceInstrument.Title.SelfReferenceTitle && !selfReferenceInstrument.Title.ContainsJargon(JargonTypes.SELF_REFERENCE)))
            {
                return;
            }

            // When the title jargons differ or either is missing, the longer title text is taken
            // from this instrument's body or from deleted provisions instead.
            if (InstrumentTitleJargon == null ||
                selfReferenceInstrument.InstrumentTitleJargon == null ||
                !InstrumentTitleJargon.CompareText(selfReferenceInstrument.InstrumentTitleJargon))
            {
                ReplaceSelfRefInstrumentTitleWithActualAgreementTitle(selfReferenceInstrument);
                return;
            }

            string titleText;
            Format(out titleText);
            selfReferenceInstrument.CoverPageTitleText = titleText;
        }

        /// <summary>
        /// Replaces the self referencing instrument title with the actual agreement title.
        /// </summary>
        /// <param name="selfReferenceInstrument">The self reference instrument.</param>
        private void ReplaceSelfRefInstrumentTitleWithActualAgreementTitle(Instrument selfReferenceInstrument)
        {
            int firstParagraph = -1;

            if (selfReferenceInstrument.InstrumentTitleJargon == null)
            {
                return;
            }

            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                foreach (Provision prov in sub.ProvisionList)
                {
                    if (firstParagraph == -1)
                    {
                        firstParagraph = prov.ParagraphNumber;
                    }

                    // A body line is used only when it has more words than the self-reference
                    // title jargon and contains that jargon's text, case-insensitive.
                    if (prov.IsInstrumentTitle(JargonType.NormalCaseInstrumentJargon) &&
                        prov.GetWordCount() > selfReferenceInstrument.InstrumentTitleJargon.GetWordCount())
                    {
                        string provText;
                        prov.GetElementText(out provText);
                        if (provText.IndexOf(selfReferenceInstrument.InstrumentTitleJargon.GetElementText(), StringComparison.InvariantCultureIgnoreCase) != -1)
                        {
                            selfReferenceInstrument.CoverPageTitleText = provText;
                            return;
                        }
                    }
                }
            }

            int selfRefParagraph = selfReferenceInstrument.Location.Start.OffsetParagraph;
            ProvisionList deletedProvisions = DocumentRoot.Document.DeletedProvisions;

            if (deletedProvisions.IsEmpty)
            {
                return;
            }

            // Sorting lets the scan stop at the first table provision past the self-referencing
            // instrument.
            deletedProvisions.SortByLocation();

            foreach (Provision prov in deletedProvisions)
            {
                if (prov.IsTableProvision && !prov.IsEmbedded && !prov.IsSubDocumentProvision)
                {
                    int paragraph = prov.ParagraphNumber;
                    if (paragraph > selfRefParagraph)
                    {
                        return;
                    }

                    // Only table provisions between this instrument's first paragraph and the
                    // self-reference paragraph are taken.
                    if (paragraph > firstParagraph &&
                        paragraph < selfRefParagraph &&
                        prov.IsInstrumentTitle(JargonType.NormalCaseInstrumentJargon) &&
                        prov.GetWordCount() > selfReferenceInstrument.InstrumentTitleJargon.GetWordCount())
                    {
                        string provText;
                        prov.GetElementText(out provText);
                        if (provText.IndexOf(selfReferenceInstrument.InstrumentTitleJargon.GetElementText(), StringComparison.InvariantCultureIgnoreCase) != -1)
                        {
                            selfReferenceInstrument.CoverPageTitleText = provText;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the title text on the first page for a self referencing title.
        /// </summary>
        public void FindFirstPageTitleText()
        {
            if (Title == null ||
                !Title.SelfReferenceTitle ||
                !string.IsNullOrEmpty(CoverPageTitleText) ||
                this != DocumentRoot.Document.GetChild(0))
            {
                return;
            }

            ProvisionList deletedProvisions = DocumentRoot.Document.DeletedProvisions;
            // Only first-page table provisions are searched; sorted order lets the loop stop at
            // the first one past page 1.
            deletedProvisions.SortByLocation();

            foreach (Provision prov in deletedProvisions)
            {
                if (prov.PageFromDocStart > 1)
                {
                    return;
                }

                if (prov.IsTableProvision &&
                    !prov.IsEmbedded &&
                    !prov.IsSubDocumentProvision &&
                    prov.IsInstrumentTitle(JargonType.NormalCaseInstrumentJargon))
                {
                    Jargon provTitleJargon = prov.GetInstrumentTypeJargon();
                    if (provTitleJargon != null &&
                        InstrumentTitleJargon != null &&
                        InstrumentTitleJargon.CompareText(provTitleJargon))
                    {
                        CoverPageTitleText = prov.GetElementText();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the provisions of all sub instruments to the list.
        /// </summary>
        /// <param name="provList">The prov list.</param>
        public void AddProvisionListsToList(ref ProvisionList provList)
        {
            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                provList.CopyFrom(sub.ProvisionList);
            }
        }

        /// <summary>
        /// Moves the provisions of all sub instruments to the deleted provisions.
        /// </summary>
        /// <param name="deletedProvs">The deleted provisions.</param>
        public void AddProvisionsToDeletedProvisions(ref ProvisionList deletedProvs)
        {
            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                // Outside CALS mode the title goes to deleted provisions as well; in CALS mode
                // only centered body provisions move, and the rest are dropped with the hierarchy.
                if (Configuration.Configuration.Instance.Mode != AnalyzerMode.CALS)
                {
                    sub.AddTitleToDeletedProvisions(ref deletedProvs);
                }

                ProvisionList subProvs = sub.ProvisionList;
                sub.DestroyHierarchy();

                foreach (Provision prov in subProvs)
                {
                    if (Configuration.Configuration.Instance.Mode == AnalyzerMode.CALS)
                    {
                        // Deleted provisions are checked by index first so that a provision is
                        // never added twice.
                        if (-1 == deletedProvs.IndexOf(prov) &&
                            prov.Attributes.Justification == ElementJustification.Center)
                        {
                            deletedProvs.Add(prov);
                            AddCoverPageProvision(prov);
                        }
                    }
                    else if (-1 == deletedProvs.IndexOf(prov))
                    {
                        deletedProvs.Add(prov);
                        AddCoverPageProvision(prov);
                    }
                }

                // The sub-instrument's list is emptied, so this instrument has no provisions left
                // after the move.
                subProvs.Clear();
            }
        }

        /// <summary>
        /// Determines whether the provision starts a new sub instrument, depending on the recitals section status.
        /// </summary>
        /// <param name="prov">The prov.</param>
        /// <param name="bIsTitle">whether the new child begins with a title</param>
        /// <returns><c>true</c> if a new child begins with the provision; otherwise, <c>false</c>.</returns>
        public override bool IsNewChild(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;
            bIsTitle = false;

            if (!prov.IsEmbedded)
            {
                switch (m_recitalsSectionStatus)
                {
                    case RecitalsSectionStatus.INSIDE_FINANCIALS:
                        break;

                    // INTRO_FOUND marks the child built so far as the introduction and then
                    // re-checks the same provision under the BEFORE rules.
                    case RecitalsSectionStatus.INTRO_FOUND:
                        m_foundIntroduction = true;
                        ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.INTRODUCTION;
                        Introduction = (SubInstrument)m_currentChild;
                        m_recitalsSectionStatus = RecitalsSectionStatus.BEFORE;
                        bRv = CheckRSSBefore(prov, ref bIsTitle);
                        break;

                    case RecitalsSectionStatus.BEFORE:
                        bRv = CheckRSSBefore(prov, ref bIsTitle);
                        break;

                    // The child built so far becomes the recital sub-instrument, numbered by the
                    // current recital count, before this provision is judged inside the recitals.
                    case RecitalsSectionStatus.AT_START_OF:
                        ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                        ((SubInstrument)m_currentChild).RecitalNumber = m_nRecitals;
                        m_recitalsSectionStatus = RecitalsSectionStatus.INSIDE;
                        bRv = CheckRSSInside(prov, ref bIsTitle);
                        break;

                    case RecitalsSectionStatus.INSIDE:
                        bRv = CheckRSSInside(prov, ref bIsTitle);
                        break;

                    case RecitalsSectionStatus.IN_MIDDLE_OF:
                        bRv = CheckRSSInMiddle(prov, ref bIsTitle);
                        break;

                    // The provision after an end of recitals always opens a new child, which is
                    // where the articles start.
                    case RecitalsSectionStatus.AT_END_OF:
                        m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                        bRv = true;
                        break;

                    case RecitalsSectionStatus.AFTER:
                        if (prov.IsLastItemClause)
                        {
                            m_recitalsSectionStatus = RecitalsSectionStatus.AFTER_LAST_ITEM;
                        }
                        break;

                    case RecitalsSectionStatus.AFTER_LAST_ITEM:
                        // Once the last item clause has passed, only unnumbered provisions may
                        // open a new child.
                        if (!prov.IsMainNumeration)
                        {
                            bRv = CheckRSSAfterLastItem(prov, ref bIsTitle);
                        }
                        break;

                    case RecitalsSectionStatus.AFTER_INTRO:
                        bRv = CheckRSSAfterIntro(prov, ref bIsTitle);
                        break;
                }
            }

            return bRv;
        }

        /// <summary>
        /// Analysis the whole document's definition modules and build a complete definition List. If we need to do a non-capitalized Defined Term 
        /// analysis, we must use the complete definition section list.
        /// A trade-off is between a definition section terms, an element (which are separated by semi colan) within the Full Def Sec list, 
        /// and the other span of terms within the definition sections.
        /// </summary>
        public void BuildCompleteListOfDifinitions()
        {
            if (IncludeNonCapitalizedDT)
            {
                DefinitionList completeDefList = new DefinitionList();

                AddToList(completeDefList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

                // m_completeSourceList is a thread-static shared by every instrument on the
                // thread; Initialize replaces it each time an instrument is built.
                m_completeSourceList.CopyFrom(completeDefList);
            }
        }

        public void BuildADefinitionSection()
        {
            StorageSourceElement defSecInstrument = null;

            System.Collections.Generic.List<StorageSourceElement> defSecInstrOutList = new System.Collections.Generic.List<StorageSourceElement>();
            DoOnChildren(SourceElementFunction.GET_DEF_SEC, defSecInstrOutList);
            if (defSecInstrOutList.Count > 0)
            {
                defSecInstrument = defSecInstrOutList[0];
            }

            if (defSecInstrument != null)
            {
                DoOnChildren(SourceElementFunction.GET_DEF_SEC_DEFS, m_definitionListFromDefinitionSection);
                DefinitionSectionList.CopyFrom(m_definitionListFromDefinitionSection);
            }
        }
        #endregion

        private static Element ElementDefinedinDefinitions(Element elementtoDelete)
        {
            return elementtoDelete.Provision.Definitions.Find(x => x.GetElementText().ToLower() == elementtoDelete.GetElementText().ToLower());
        }

        private static int FindElementIndexinDefintionSection(Element elementtoDelete)
        {
            return m_definitionListFromDefinitionSection.FindIndex(x => x.GetElementText().ToLower() == elementtoDelete.GetElementText().ToLower());
        }

        private static List<string> ListOfCommonElementinElementsList(DefinitionList listOfElemnts)
        {
            // Despite its name, this returns the texts that are not in the definition section list
            // (a set difference, lower-cased).
            return listOfElemnts.Select(a => a.GetElementText().ToLower()).Except(m_definitionListFromDefinitionSection.Select(b => b.GetElementText().ToLower())).ToList();
        }

        List<string> elementsinDefSection = null;
        public bool CheckforElementsinDefintion(Element elem)
        {
            return (elementsinDefSection != null) && elementsinDefSection.Contains(elem.GetElementText().ToLower());
        }


        /// <summary>
        /// Match and connect all the DefinedTerms to their appropriate Definitions
        /// </summary>
        public void MatchDefinedTermsToDefinitions()
        {
            MatchDefinedTermsToDefinitions(null);
        }

        /// <summary>
        /// Match and connect all the DefinedTerms to their appropriate Definitions
        /// </summary>
        public void MatchDefinedTermsToDefinitions(DefinedTermList alienList)
        {
            DefinedTermList definedTermList = new DefinedTermList();
            DefinitionList definitionList = new DefinitionList();
            Document document = DocumentRoot.Document;
            
            AddToList(definedTermList, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM);
            AddToList(definitionList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

            if (definedTermList.Count > 0)
            {
                // Terms used inside the definition section are recorded so that definitions with
                // matching text are never removed below.
                elementsinDefSection = definedTermList.Where(x => x.Provision.IsInDefinitionSection).Select(y => y.GetElementText().ToLower()).ToList();
            }
            //1. Delete user defined Terms which are not a part of Definition Section
            if (!(Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection) && definitionList.Count > 0)
            {
                if (m_definitionListFromDefinitionSection.Count > 0)
                {
                    List<string> commonElementsbetweenLists = ListOfCommonElementinElementsList(definitionList);
                    foreach (Element elementItemtoDelete in definitionList.ToList())
                    {
                        for (int counter = 0; counter < commonElementsbetweenLists.Count(); counter++)
                        {
                            bool toDelete = elementItemtoDelete.GetElementText().ToLower() == commonElementsbetweenLists[counter].ToString().ToLower();

                            if (CheckforElementsinDefintion(elementItemtoDelete))
                            {
                                toDelete = false;
                            }

                            if (toDelete && elementItemtoDelete.Provision.Definitions.Count > 0)
                            {
                                Element elementinDefinitions = ElementDefinedinDefinitions(elementItemtoDelete);

                                // Removal also needs the matching definition of the same provision
                                // to lie outside the section and be absent from the section list;
                                // a null match throws here.
                                if (!elementinDefinitions.Provision.IsInDefinitionSection && FindElementIndexinDefintionSection(elementinDefinitions) == -1)
                                {
                                    definitionList.Remove(elementItemtoDelete);
                                    break;
                                }  
                            }
                        }
                    }

                    //2. Delete user defined Terms which are not a part of Definition Section from complete definition List
                    List<string> commonElementsinOriginalList = ListOfCommonElementinElementsList(m_completeSourceList);

                    foreach (Element elementItemtoDelete in m_completeSourceList.ToList())
                    {
                        for (int counter = 0; counter < commonElementsinOriginalList.Count(); counter++)
                        {
                            bool toDelete = elementItemtoDelete.GetElementText().ToLower() == commonElementsinOriginalList[counter].ToString().ToLower();

                            if (CheckforElementsinDefintion(elementItemtoDelete))
                            {
                                toDelete = false;
                            }

                            if (toDelete && elementItemtoDelete.Provision.Definitions.Count > 0)
                            {
                                Element elementinDefinitions = ElementDefinedinDefinitions(elementItemtoDelete);

                                if (!elementinDefinitions.Provision.IsInDefinitionSection && FindElementIndexinDefintionSection(elementinDefinitions) == -1)
                                {
                                    m_completeSourceList.Remove(elementItemtoDelete);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no definition section, every definition is dropped, so no term can
                    // match a definition later.
                    foreach (Element elementItemtoDelete in definitionList.ToList())
                    {
                        definitionList.Remove(elementItemtoDelete);
                    }
                    //2. if there's not definition section, remove the definition list from complete list
                    foreach (Element elementItemtoDelete in m_completeSourceList.ToList())
                    {
                        m_completeSourceList.Remove(elementItemtoDelete);
                    }
                }
            }

            if (Logger.Logger.IsStageLogged(LogStage.MATCH_DEF))
            {
                Logger.Logger.LogStage(LogStage.MATCH_DEF, "Here are our defined terms: ");
                foreach (DefinedTerm definedTerm in definedTermList)
                {
                    Logger.Logger.LogStageFormat(LogStage.MATCH_DEF, "Defined Term: {0}", definedTerm.GetElementText());
                }
                Logger.Logger.LogStage(LogStage.MATCH_DEF, "Here are our definitions: ");
                foreach (Definition definition in definitionList)
                {
                    Logger.Logger.LogStageFormat(LogStage.MATCH_DEF, "Definition: {0}", definition.GetElementText());
                }
            }

            if (alienList != null)
            {
                // Foreign terms are added after the pruning and logging, so they match against the
                // pruned definitions only.
                definedTermList.CopyFrom(alienList);
            }

            if (!ShortDTDTLMatch && this.m_bFlagDefinedMoreThanOnce)
            {
                definitionList.FlagDuplicates((Document)GetAncestor(SourceElementType.DOCUMENT));
            }

            // Definitions are sorted by word count before matching, which puts the order in which
            // candidates are offered under SortByWordCount's rule.
            definitionList.SortByWordCount();

            definedTermList.TraceDefinedTerms("==> DT1");

            definedTermList.ConnectReferencesToSources(definitionList);

            definedTermList.TraceDefinedTerms("==> DT2");

            if (IncludeNonCapitalizedDT)
            {
                // Non-capitalized matching runs when terms may be found outside the section, or
                // when the complete list kept at least one definition.
                bool bInstrDefMatching = !(Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection) && m_completeSourceList.Count > 0; 
                if(Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                {
                    bInstrDefMatching = true;
                }

                if (bInstrDefMatching)
                {
                    DefinedTermList recitalDefinedTermExtarctionList = new DefinedTermList();
                    DoOnChildren(SourceElementFunction.NONCAP_DT, recitalDefinedTermExtarctionList, m_completeSourceList);

                    recitalDefinedTermExtarctionList.FlagWrongCaps(document);
                }
            }

            if (GeneralDefinitionReference != null &&
                GeneralDefinitionReference.Location.Type == LocationType.ATTACHMENT_REF)
            {
                Instrument attInstrument = (Instrument)GeneralDefinitionReference.Source;
                if (attInstrument != null)
                {
                    // Terms still without a source are pointed to the general definitions
                    // attachment before being matched against its definitions.
                    for (int i = 0; i < definedTermList.Count; i++)
                    {
                        DefinedTerm definedTerm = definedTermList[i];
                        if (!definedTerm.HasSource &&
                            !definedTerm.IsDTLReference)
                        {
                            definedTerm.SectionReference = GeneralDefinitionReference;
                        }
                    }

                    DefinitionList gdrDefinitionList = new DefinitionList();
                    attInstrument.AddToList(gdrDefinitionList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
                    definedTermList.ConnectReferencesToSources(gdrDefinitionList);
                }
            }

            definedTermList.TraceDefinedTerms("==> DT3");

            definedTermList.EliminateOrphans(definitionList, ShortDTDTLMatch);

            definedTermList.TraceDefinedTerms("==> DT4");

            if (this.m_bFlagDefinedButNotUsed)
            {
                definitionList.FlagOrphans((Document)GetAncestor(SourceElementType.DOCUMENT));
            }

            // In review mode, undefined and out-of-order terms are not flagged.
            if (ShortDTDTLMatch)
            {
                return;
            }


            DefinedTermList unknownBIUDs = new DefinedTermList();
            unknownBIUDs.FillUnknownBiudList(definedTermList);
            unknownBIUDs.SetAttributes((Document)GetAncestor(SourceElementType.DOCUMENT));

            //5. Add to error XML, if it's defined in mod but not defined in main file.
            if (this.m_bFlagUndefined)
            {
                definedTermList.FlagOrphans(ErrorType.NO_SOURCE, this);
            }

            if (this.m_bFlagOutOfOrder)
            {
                StorageSourceElement defSecInstrument = null;

                System.Collections.Generic.List<StorageSourceElement> defSecInstrOutList = new System.Collections.Generic.List<StorageSourceElement>();
                DoOnChildren(SourceElementFunction.GET_DEF_SEC, defSecInstrOutList);
                if (defSecInstrOutList.Count > 0)
                {
                    defSecInstrument = defSecInstrOutList[0];
                }

                if (defSecInstrument != null)
                {
                    MainElementList definedTermsFromDefinitionSection = new MainElementList();
                    DoOnChildren(SourceElementFunction.GET_DEF_SEC_DEFS, definedTermsFromDefinitionSection);
                    definedTermsFromDefinitionSection.FlagOutOfOrder((Document)GetAncestor(SourceElementType.DOCUMENT));
                }
            }
        }

        public void InsertTableProvisionBookMark()
        {
            if (LastTableProvision == null)
                return;

            if (LastTableProvision.LastProvisionWord != null)
            {
                LastTableProvision.LastProvisionWord.InsertBookmarks();
            }
        }

        /// <summary>
        /// Gets the rightmost subinstr end bookmark.
        /// </summary>
        /// <returns></returns>
        public string GetInstrumentEndBookmark()
        {
            SubInstrument lastSubInstr = (SubInstrument)GetChild(0);
            while (lastSubInstr.Next != null)
            {
                lastSubInstr = (SubInstrument)lastSubInstr.Next;
            }

            string instrEndBookmark = lastSubInstr.GetSubInstrumentEndBookmark();

            // The end bookmark falls back from the last sub-instrument to the last table
            // provision, then to the title end; it is empty when none of these exists.
            if (string.IsNullOrEmpty(instrEndBookmark))
            {
                instrEndBookmark = LastTableProvisionBookmark;
            }

            if (string.IsNullOrEmpty(instrEndBookmark))
            {
                instrEndBookmark = TitleEndBookmark;
            }

            return instrEndBookmark;
        }

        /// <summary>
        /// Adds the title provision to text.
        /// </summary>
        /// <param name="text">The text.</param>
        public void AddTextToAttachmentLabel(ref string text)
        {
            StringBuilder sb = new StringBuilder(text);

            // Only the first instrument of the document gets its label extended.
            if (DocumentRoot.Document.GetChild(0) != this)
            {
                //only do attachment labels for the first instrument in the doc
                return;
            }

            SubInstrument sub = (SubInstrument)GetChild(0);
            if (sub == null)
            {
                return;
            }

            ProvisionList provs = sub.ProvisionList;
            if (provs == null)
            {
                return;
            }

            if (provs.Head == null)
            {
                //this is an empty attachment label document!
                return;
            }

            Provision prov = provs.Head;
            // A first provision of more than 40 content-bearing words is not taken as the label's
            // title line.
            if(prov.GetContentBearingWordCount()>40)
            {
                //too long!
                return;
            }

            if (prov.IsNumbered)
            {
                return;
            }

            //go to this provisions first non-right justified provision
            while (prov.Attributes.Justification == ElementJustification.Right)
            {
                // Right-justified lines are skipped; the search also stops when the line found is
                // the last one of the list.
                prov = (Provision)prov.Next;
                // if the next one is empty, well it's not included
                if (prov == null || prov.Next == null)
                {
                    return;
                }
            }

            ElementCapsType caps = prov.Attributes.Caps;

            ElementList biudList = prov.BiudList;

            switch (caps)
            {
                case ElementCapsType.AllCaps:
                case ElementCapsType.InitialCaps:
                    break;

                default:
                    // Mixed-case text counts only if bold, italic or underlined text lies within
                    // the provision.
                    if (!biudList.ContainsLocationWithin(prov.Location))
                    {
                        return;
                    }

                    break;

            }

            //add it
            sb.Append(" ");
            sb.Append(prov.GetElementText());

            text = sb.ToString();

            //save last prov word found (when the title is added... make
            //a CE out of this)
            if (prov.LastProvisionWord != null)
            {
                ((Provision)Title).LastProvWordWhenAttachedTitle = prov.LastProvisionWord;
            }
        }

		/// <summary>
		/// Clears the instrument.
		/// </summary>
		public void ClearInstrument()
		{
			m_reportingCompany = null;
            m_instrumentDates.Clear();
            m_InstrumentDefinitions.Clear();
            // The thread-static lists are shared, so clearing them here affects every instrument
            // on this thread.
            m_completeSourceList.Clear();
            m_additionalDTSourcesForNonCapTerms.Clear();
            m_definitionListFromDefinitionSection.Clear();
		}

		#region Overrides of Element

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>A String that represents the current Object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            string title = "None";
            if (Title != null)
            {
                title = Title.Provision.GetElementText();
            }

            sb.Append("Title: ");
            sb.Append(title);
            sb.Append(" Type: ");
            sb.Append(this.InstrumentType.ToString());

            return sb.ToString();

        }

		#endregion

        #region Utility line3

        /// <summary>
        /// this finds when the next instrument starts articles inside an instrument, and sets the instrument flags
        /// correctly.  This version is to be used after sensible provs are marked
        /// </summary>
        /// <param name="provList"></param>
        /// <param name="tempPos">the position returned by FindIndex</param>
        /// <returns>true if this instrument starts articles, false if not</returns>
        protected override bool StartsArticlesAfterLastRecital(ProvisionList provList, ref Int32 tempPos)
        {
            SubInstrument curSubHead = (SubInstrument)m_currentChild;
            if (curSubHead.IsArticles ||
                curSubHead.IsFinancials)
            {
                return false;
            }

            ProvisionList curProvList = m_currentChild.ProvisionList;
            Int32 tempHelp = 0;
            while (tempHelp >= 0 && tempHelp <= curProvList.UpperBound)
            {
                Provision nextProv = curProvList.MoveToNext(ref tempHelp);
                // The first end of recitals without recital jargon starts the articles at the next
                // non-embedded provision; with nothing after it, it counts as not found.
                if (nextProv.IsEndOfRecitals() && nextProv.DoesNotContainRecitalJargons())
                {
                    //as long as there's a next prov
                    if (-1 == tempHelp)
                    {
                        return false;
                    }

                    nextProv = curProvList.MoveToNext(ref tempHelp);
                    while (nextProv != null)
                    {
                        if (!nextProv.IsEmbedded)
                        {
                            m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                            tempPos = provList.IndexOf(nextProv);
                            return true;
                        }
                        if (-1 == tempHelp)
                        {
                            return false;
                        }
                        nextProv = curProvList.MoveToNext(ref tempHelp);
                    }

                    //if we found an end of recitals, but there's no text
                    //after it, it's as if it doesn't exist
                    if (nextProv == null)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// this finds when the next instrument starts articles inside an instrument, and sets the instrument flags
        /// correctly.  This version is to be used after sensible provs are marked
        /// </summary>
        /// <param name="provList"></param>
        /// <param name="tempPos">the position returned by FindIndex</param>
        /// <returns>true if this instrument starts articles, false if not</returns>
        protected override bool StartsArticlesLastResort(ProvisionList provList, ref Int32 tempPos)
        {
            Int32 tempHelp = 0;
            Instrument nextInstr = (Instrument)Next;
            // Falls back only when the next instrument is missing or not of a normal type.
            if (nextInstr != null &&
                nextInstr.IsNormalInstrument())
            {
                return false;
            }

            SubInstrument curSubHead = (SubInstrument)m_currentChild;
            if (curSubHead.IsArticles ||
                curSubHead.IsFinancials)
            {
                return false;
            }

            ProvisionList curProvList = m_currentChild.ProvisionList;

            if(curProvList.IsEmpty)
            {
                return false;
            }

            Provision firstProv = curProvList[tempHelp];
            Provision nextProvFound = curProvList[tempHelp];
            while (tempHelp != -1)
            {
                nextProvFound = curProvList.MoveToNext(ref tempHelp);
                if (nextProvFound.BeginsArticles() || nextProvFound.IsMainNumeration)
                {
                   
                        if (!nextProvFound.IsEmbedded )
                        {
                            // An article start right after the first provision marks the whole
                            // child as articles rather than splitting it.
                            if(nextProvFound.ParagraphNumber - firstProv.ParagraphNumber == 1)
                            {
                                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.ARTICLES;
                                return false;
                            }
                            
                            m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                            tempPos = provList.IndexOf(nextProvFound);
                            return true;
                        }
                }
            }
            return false;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the state of the class to its default value
        /// </summary>
        private void Initialize()
        {
            m_recitalsSectionStatus = RecitalsSectionStatus.BEFORE;
            m_foundRecitalsSection = false;
            m_generalDefRef = null;
            m_GDRElement = null;
            m_sourceElementType = SourceElementType.INSTRUMENT;
            m_introduction = null;
            m_lastTableProvision = null;
            m_titleDate = null;
            m_reportingCompany = null;
            IncludeInSecNumText = false;
            m_foundIntroduction = false;
            m_foundPreferredGovLawSection = false;
            m_instrumentType = InstrumentType.NORMAL;
            m_instrumentTitleJargon = null;
            m_coverPageTitleText = string.Empty;
            m_edgarHeaderJargonType = JargonTypes.UNKNOWN_ELEMENT;
            m_isAllDefSec = false;
            m_jurisdiction = string.Empty;
            m_useHeaderDescription = false;
            m_useFirstPageHeaderTitle = false;
            m_isForm10K = false;
            m_instrumentDates = new DateList();
            m_InstrumentDefinitions = new DefinitionList();
            // Every constructor call replaces the thread-static lists, so any instrument built on
            // the same thread drops the lists of those built earlier.
            m_completeSourceList = new DefinitionList();
            m_additionalDTSourcesForNonCapTerms = new DefinedTermList();
            m_partyListInCurrentInstr = new ElementList();
            m_definitionListFromDefinitionSection = new MainElementList();
            InitConfigurableVars();
        }

        /// <summary>
        /// Does some set-up for the configurable variables stored in this object.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_analyzerMode = Configuration.Configuration.Instance.Mode;


            AnalyzerParameters param = AnalyzerParameter.ThreadInstance;

            // key off the mode to set parameters not already set by the static config file(s)

            m_maxCappedTermDistanceFromParaStart         = AnalyzerParameter.GetValue(param, "Instrument Identification:MaxCappedTermDistanceFromParaStart", 4);  
            m_maxJargonDistanceFromParaStart = AnalyzerParameter.GetValue(param, "Instrument Identification:EmbeddedTitleDist", 10);

            m_bCheckIncompletionsAtFirstPage = AnalyzerParameter.GetValue(param, "Instrument Identification:CheckIncompletionsAtFirstPage", true);

            m_bLexisDoc = AnalyzerParameter.GetValue(param, "Instrument Identification:LexisDoc", false);

            m_maxTitleZoneNumbers = AnalyzerParameter.GetValue(param, "Instrument Identification:MaxTitleZoneNumbers", m_maxTitleZoneNumbers);

            m_maxTitleZoneWords = AnalyzerParameter.GetValue(param, "Sub-Instrument Identification:MaxTitleZone", m_maxTitleZoneWords);

            m_titleZoneScopeParagraphs = AnalyzerParameter.GetValue(param, "Sub-Instrument Identification:TitleZoneScope", m_titleZoneScopeParagraphs);

            m_maximumExhibitSize = AnalyzerParameter.GetValue(param, "Cover Page Identification:MaximumExhibitSize", m_maximumExhibitSize);

            m_distanceFromDocStart = AnalyzerParameter.GetValue(param, "Cover Page Identification:DistanceFromDocStart", m_distanceFromDocStart);
            maxAllowedProvForExtraCoverpage = AnalyzerParameter.GetValue(param, "Cover Page Identification:MaxAllowedProvForExtraCoverpage", maxAllowedProvForExtraCoverpage);

        }

        #endregion


        #region Utility
        /// <summary>
        /// Converts the jarg cat from edgar description.
        /// </summary>
        /// <returns>InstrumentType.</returns>
        private InstrumentType ConvertJargCategoryFromEdgarDescription()
        {
            JargonTypes edgarJargonType = JargonTypes.UNKNOWN_ELEMENT;
            InstrumentType instrType = InstrumentType.NORMAL;
            EdgarDocumentHeaderList edhList = DocumentRoot.Document.EdgarDocHeaderList;
            // The EDGAR header must sit one or two paragraphs before this instrument's start.
            int thisParagraph = Location.Start.OffsetParagraph - 1;

            foreach (EdgarDocumentHeader edgarDocHeader in edhList)
            {
                int paragraph = edgarDocHeader.Paragraph;

                if (paragraph == thisParagraph || paragraph == (thisParagraph - 1))
                {
                    // A description jargon of -1 means none; the first header with a real one
                    // wins.
                    if (-1 != edgarDocHeader.DescrJargonType)
                    {
                        edgarJargonType = (JargonTypes)edgarDocHeader.DescrJargonType;
                        break;
                    }
                }
            }

            if (JargonInstrumentType.ContainsKey(edgarJargonType))
            {
                instrType = JargonInstrumentType[edgarJargonType];
            }

            return instrType;
        }

        /// <summary>
        /// Updates the EDGAR header jargon.
        /// </summary>
        private void UpdateEdgarHeaderJargonType()
        {
            foreach (InstrumentType instrType in InstrumentTypeEdgarHeaderJargon.Keys)
            {
                if(instrType == m_instrumentType)
                {
                    // Types with no EDGAR header keep the previous header jargon type, because
                    // nothing resets it here.
                    m_edgarHeaderJargonType = InstrumentTypeEdgarHeaderJargon[instrType];
                    return;
                }
            }
        }

        /// <summary>
        /// Categorizes the instrument by header.
        /// </summary>
        /// <param name="titleElement">The title element that contains the first provision.</param>
        /// <returns><b>true</b> if it's succeeded to categorize the instrument; otherwise, <b>false</b></returns>
        private bool CategorizeInstrumentByHeader(MainElement titleElement)
        {
            bool bCategorized = false;     
            Document document = DocumentRoot.Document;
            int thisParagraph = Location.Start.OffsetParagraph;
            int titleParagraph = titleElement.Location.Start.OffsetParagraph;

            // A header title is used only when the title element is not a located provision and
            // starts where the instrument starts.
            if (document.HasFirstPageHeaderTitle && 
                LocationType.UNKNOWN_ELEMENT == titleElement.Location.Type && 
                thisParagraph == titleParagraph)
            {
                Provision firstPageHeaderProvision = document.FirstPageHeaderProvision;

                if (firstPageHeaderProvision != null)
                {
                    UseFirstPageHeaderTitle = true;
                    titleElement = firstPageHeaderProvision.GetInstrumentTypeElement();
                    if (titleElement != null)
                    {
                        Jargon instrTitleJargon = titleElement.GetInstrumentTypeJargon();
                        SetInstrumentType(instrTitleJargon);
                    }
                    bCategorized = true;
                }
            }

            return bCategorized;
        }

        /// <summary>
        /// Categorizes the instrument title which consists of one line.
        /// </summary>
        /// <returns><b>true</b> if it's succeeded to categorize the instrument; otherwise, <b>false</b></returns>
        private bool CategorizeOneLineInstrumentTitle()
        {
            bool bCategorized = false;
            bool bIsMultipleTitle = false;        
            bool bCollectJargons = false;          
            Jargon titleJargon = null;
            Provision titleProvision = null;
            MainElement titleElement = Title;

            if (titleElement != null)
            {
                if (LocationType.PROVISION == titleElement.Location.Type)
                {
                    titleProvision = (Provision)Title;
                    // A title spread over several provisions is left to the multi-line
                    // categorizer.
                    if (((Provision)titleProvision.Next) != null)
                    {
                        bIsMultipleTitle = true;
                    }
                }
                else
                {
                    titleProvision = Title.Provision;
                    bCollectJargons = true;
                }
            }

            if (!bIsMultipleTitle)
            {
                if (!bCollectJargons)
                {
                    titleElement = titleProvision.GetInstrumentTypeElement();
                }

                if (titleElement != null)
                {
                    titleJargon = titleElement.GetInstrumentTypeJargon();
                    SetInstrumentType(titleJargon);
                    bCategorized = true;
                }
            }

            return bCategorized;
        }

        /// <summary>
        /// Categorizes the instrument title which consists of two or more lines.
        /// </summary>
        /// <returns><b>true</b> if it's succeeded to categorize the instrument; otherwise, <b>false</b></returns>
        private bool CategorizeMultiLineInstrumentTitle()
        {
            bool bCategorized = false;
            bool bIsMultipleTitle = false;
            Provision titleProvision = null;
            Provision provision = null;
            JargonList instrumTitleJargonList = new JargonList();
            JargonList preposJargonList = new JargonList();
            Jargon titleJargon;
            MainElement titleElement = Title;

            if (titleElement != null && LocationType.PROVISION == titleElement.Location.Type)
            {
                titleProvision = (Provision)Title;
                if (((Provision)titleProvision.Next) != null)
                {
                    bIsMultipleTitle = true;
                }
            }

            if (bIsMultipleTitle)
            {
                provision = titleProvision;

                while (provision != null)
                {
                    provision.ExtractTitleJargons(ref instrumTitleJargonList, ref preposJargonList);
                    provision = (Provision)provision.Next;
                }

                if (!instrumTitleJargonList.IsEmpty)
                {
                    if (1 == instrumTitleJargonList.Count)
                    {
                        titleJargon = instrumTitleJargonList.Head;
                        SetInstrumentType(titleJargon);
                        bCategorized = true;
                    }
                    else
                    {
                        bCategorized = CategorizeMultiJargonInstrument(instrumTitleJargonList, preposJargonList);
                    }
                }
            }

            return bCategorized;
        }
        
        /// <summary>
        /// categorize the instrument title which consists of at least two or more jargons.
        /// </summary>
        /// <param name="instrumTitleJargonList">The jargon list which gets more than one instrument type jargon.</param>
        /// <param name="preposJargonList">The jargon list which remains after removing physical type jargons such as 'second', 'third'.</param>
        /// <returns><b>true</b> if it's succeeded to categorize the instrument; otherwise, <b>false</b></returns>
        private bool CategorizeMultiJargonInstrument(JargonList instrumTitleJargonList, JargonList preposJargonList)
        {
            bool bCategorized = false;
            int i;
            Jargon titleJargon = Title.GetAEWInstrumTypeJargon(ref instrumTitleJargonList, ref preposJargonList);

            if (titleJargon != null)
            {
                SetInstrumentType(titleJargon);
                bCategorized = true;
            }
            else
            {
                instrumTitleJargonList.SortByLocation();

                // With no prepositions, the last title jargon in text order decides the type.
                if (preposJargonList.IsEmpty)
                {
                    titleJargon = instrumTitleJargonList.Tail;
                    SetInstrumentType(titleJargon);
                    bCategorized = true; 
                }
                else
                {
                    i = 0;

                    while (i != -1)
                    {
                        Jargon prepos = preposJargonList.MoveToNext(ref i);
                        Element elementAfterPrepos = instrumTitleJargonList.FindElementFrom(prepos.Location.End);
                        Element elementBeforePrepos = instrumTitleJargonList.FindElementBefore(prepos.Location.Start);


                        // The first title jargon wins when a preposition has title jargons on both
                        // sides, lies outside them, and that first jargon is not a city.
                        if (!instrumTitleJargonList.ContainsJargonWithin(prepos) && 
                            elementAfterPrepos != null && 
                            elementBeforePrepos != null &&
                            !instrumTitleJargonList.IsEmpty &&
                            !instrumTitleJargonList.Head.HasType(JargonTypes.ANY_CITY))
                        {
                            titleJargon = instrumTitleJargonList.Head;
                            SetInstrumentType(titleJargon);
                            bCategorized = true;
                            break;
                        }
                    }

                    if (!bCategorized)
                    {
                        titleJargon = instrumTitleJargonList.Tail;
                        SetInstrumentType(titleJargon);
                        bCategorized = true;
                    }
                }
            }

            return bCategorized;
        }

        /// <summary>
        /// Sets the instrument type depending on the titleJargon.
        /// </summary>
        /// <param name="titleJargon">The title jargon</param>
        private void SetInstrumentType(Jargon titleJargon)
        {
            if (titleJargon == null)
            {
                return;
            }

            InstrumentType instrumType = InstrumentType.NORMAL;

            // The first jargon type in the table's order that the jargon carries decides; no match
            // leaves NORMAL.
            foreach (JargonTypes type in JargonInstrumentType.Keys)
            {
                if (titleJargon.HasType(type))
                {
                    instrumType = JargonInstrumentType[type];
                    break;
                }
            }

            InstrumentType = instrumType;
            InstrumentTitleJargon = titleJargon;

            // Only a regular report sets the 10-K or 10-Q flags, and neither flag is ever cleared
            // here.
            if (instrumType == InstrumentType.REGULAR_REPORT)
            {
                if(titleJargon.HasType(JargonTypes.ANNUAL_REPORT_TYPE))
                {
                    IsForm10K = true;
                }
                else if(titleJargon.HasType(JargonTypes.QUATERLY_REPORT_TYPE))
                {
                    IsForm10Q = true;
                }
            }
        }

        /// <summary>
        /// this finds the recitals section inside of an instrument,
        /// and sets the instrument flags correctly.  This call assumes
        /// that we're BEFORE THE RECITALS, that is, we haven't found the
        /// start of the recitals section yet, but we did make it past the
        /// intro, if there is one.
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <param name="bIsTitle">whether the next instrument begins with a title</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool CheckRSSBefore(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;
            bool containsJargonTitle = false;
            bool bHandled = false;
            Provision prevProv = null;

            //title will equal null if these rules are called before title zone creation
            if (Title != null)
            {
                prevProv = Title.Provision;
            }

            // In a filing that is not a regular report, a matching EDGAR header ends the search
            // for recitals.
            if (m_edgarHeaderJargonType != JargonTypes.UNKNOWN_ELEMENT && prov.IsEdgarHeader(m_edgarHeaderJargonType) && !IsRegularReportInstrument)
            {
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bRv = true;
                bHandled = true;
            }

            if (!bHandled && prov.IsEndOfRecitals())
            {
                //while recitals can be embedded into previous 
                //Provisions, an end of recitals can't
                DocumentRoot.Document.RecitalProvisions.Add(prov);
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                m_foundRecitalsSection = true;
                m_recitalsSectionStatus = RecitalsSectionStatus.AT_END_OF;
                // The end of recitals is not added to the current child; the next provision starts
                // the articles.
                bRv = false; //don't add this one, since we're now AFTER the recitals
                bHandled = true;
            }

            if (!bHandled && prov.IsStartOfRecitals() && !IsIntroductionTitleProvision(prov) && !isIntroductionZone(prov))
            {
                m_recitalsSectionStatus = RecitalsSectionStatus.AT_START_OF;
                m_nRecitals++;
                m_foundRecitalsSection = true;
                if (prov.IsTitle(JargonTypes.TITLE, false))
                {
                    bIsTitle = true;
                }

                ((SubInstrument)m_currentChild).MarkRecitalType(prov);

                bRv = true;
                bHandled = true;
            }

            if (!bHandled)
            {
                //front matter may be true here
                while (prevProv != null)
                {
                    if (prevProv.JargonList.ContainsAnyJargonType(JargonType.DefinitionSectionJargon))
                    {
                        containsJargonTitle = true;
                        break;
                    }
                    prevProv = (Provision)prevProv.Next;
                }
                if (prov.IsSectionJargonTitle(JargonTypes.DEF_SEC_TITLE) || 
                    containsJargonTitle)
                {
                    bIsTitle = false;
                    m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                    bRv = true;
                    bHandled = true;
                }
            }

            // we have to postpone recognition of a numbered line until earlier stages
            if (!bHandled && prov.IsNumbered && !prov.IsEmbedded && !IsTitleZoneNumeration(prov) &&
                (!IsRegularReport || 
                    (!String.IsNullOrEmpty(prov.SectionJargonText) && 
                       StringUtil.IsSameIgnoreCase(prov.SectionJargonText, "Part"))))
            {
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER_INTRO;
                bRv = true;
                bHandled = true;
            }

            //sometimes the intro is embedded into previous,
            //which screws up my logic below
            if (!bHandled && !m_foundIntroduction)
            {
                if (StartsIntroduction(prov) || IsIntroductionTitleProvision(prov))
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.INTRO_FOUND;
                    bRv = true;
                }
            }

            return bRv;
        }

        /// <summary>
        /// this finds the recitals section inside of an instrument,
        /// and sets the instrument flags correctly.  This call assumes
        /// that we're In the beginning OF THE RECITALS, that is, we haven't
        /// found the end of the recitals section yet, but we did makle it past the
        /// intro, if there is one, but we have found a start of recitals
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <param name="bIsTitle">whether the next instrument begins with a title</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool CheckRSSInside(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;
            bool bHandled = false;
            //someone has a provison WITH BOTH "recitals" and "whereas" which
            //screws me up!  I gotta handle it without krashing
            //title recitals
            if (m_nRecitals < 2)
            {
                //only do this, if there aren't enough other recitals yet...
                if (prov.IsTitle(JargonTypes.TITLE, false) ||
                    prov.IsTitle(JargonTypes.SUB_TITLE1, false) || 
                    prov.IsTitle(JargonTypes.SUB_TITLE2, false) )
                {
                    if (!prov.IsFalseSecondRecitalStart(m_nRecitals))
                    {
                        m_recitalsSectionStatus = RecitalsSectionStatus.AT_START_OF;
                        m_nRecitals++;
                        m_foundRecitalsSection = true;
                        if (prov.IsTitle(JargonTypes.TITLE, false))
                        {
                            bIsTitle = true;
                        }
                        ((SubInstrument)m_currentChild).MarkRecitalType(prov);
                        DocumentRoot.Document.RecitalProvisions.Add(prov);
                        bRv = true;
                        bHandled = true;
                    }
                }
            }

            //intro recitals
            if (!bHandled && prov.IsEndOfRecitals())
            {
                DocumentRoot.Document.RecitalProvisions.Add(prov);
                // Three or more recitals end the section; fewer leave it in the middle, where more
                // may follow.
                if (m_nRecitals >= 3)
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.AT_END_OF;
                    bRv = false;
                    bHandled = true;
                }
                else
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.IN_MIDDLE_OF;
                    bRv = false;
                    bHandled = true;
                }
            }

            //THE RECITALS
            //if the current prov is the last recital before an article,
            //like:: 
            // NOW, THEREFORE, in consideration of the premises, and the
            //covenants herein contained..., then get out of the recitals section
            //THE RECITALS"
            if (!bHandled && prov.IsFinalRecitalBeforeArticle(this.ProvisionList, true))
            {
                //--if we haven't added the articles section...
                if (m_nRecitals >= 3)
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.AT_END_OF;
                    prov.ProvisionType = ProvisionType.FINAL_RECITAL;
                    bRv = false;
                    bHandled = true;
                }
                else
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.IN_MIDDLE_OF;
                    prov.ProvisionType = ProvisionType.FINAL_RECITAL;
                    bRv = false;
                    bHandled = true;
                }
            }

            //edgar version
            if (!bHandled && m_edgarHeaderJargonType != JargonTypes.UNKNOWN_ELEMENT && prov.IsEdgarHeader(m_edgarHeaderJargonType))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bRv = true;
                bHandled = true;
            }

            // don't add (recitals) subhead'd rules which don't contain recitals but contain DD jargons, they're probably def section titles
            bool conditionElementCanStartList = (prov.IsHeaderSubTitle || prov.SubTitle != null) && (prov.IsMainNumeration && prov.NodeText.CanStartList()) && prov.SubTitle != null && prov.JargonList.ContainsAnyJargonWithinLocation(prov.SubTitle.Location, JargonType.DefinitionSectionJargon);
            // The single | makes this parse as (definition section title) OR (list-start condition
            // and no TITLE jargon); the TITLE check does not apply to the first part.
            if (!bHandled && prov.IsSectionJargonTitle(JargonTypes.DEF_SEC_TITLE, false) | conditionElementCanStartList && !prov.JargonList.ContainsJargonType(JargonTypes.TITLE))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bRv = true;
            }

            //articles section 1
            // if the next instrument begins with a title, there's an extra check 
            // to see if we're at the end of the instrumentFlagIfCurInstrBeginsTitleAndRecitalsEndWithAgreements
            // if the last sub instrument of the recitals section ends w/ an When Agreement..
            // and this provision is "NOW, THEREFORE"
            if (!bHandled)
            {
                Provision prevProv = null;
                int index = (this.ProvisionList).IndexOf(prov);
                if (index > 0)
                {
                    prevProv = (this.ProvisionList)[index - 1];
                }
                if (prevProv != null && prevProv.IsStartOfRecitals() && prevProv.IsEndOfRecitals())
                {
                    //this is the same provision contained in the previous instrument.Title. get the 
                    //provision number from the Title text. check for "Header" type and "Jargon-Titles". 
                    //if there are any of those two, mark it as starting recitals

                    //find whether parent has "Title" or "Subtitle1"
                    if (prov.IsHeaderSubTitle || prov.SubTitle != null)
                    {
                        //Numeration Parent Entity will have the "Title" or "Subtitle1"
                        if ((prov.IsMainNumeration && prov.HasSubTitle && m_recitalsSectionStatus == RecitalsSectionStatus.INSIDE && ((SubInstrument)m_currentChild).SubInstrumentType == SubInstrumentType.RECITALS))
                        {
                            bRv = true;
                            m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                        }
                    }
                }
            }
            return bRv;
        }

        /// <summary>
        /// this finds the recitals section inside of an instrument,
        /// and sets the instrument flags correctly.  This call assumes
        /// that we're In the beginning OF THE RECITALS, that is, we
        /// have found a start of recitals, but not an end, and we
        /// already have at least one more recital section, so we may
        /// be already in the articles
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <param name="bIsTitle">whether the next instrument begins with a title</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool CheckRSSInMiddle(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;
            bool bHandled = false;
            if (m_nRecitals < 3 &&
                prov.IsStartOfRecitals() &&
                !prov.IsFinalRecitalBeforeArticle(this.ProvisionList))
            {
                m_recitalsSectionStatus = RecitalsSectionStatus.AT_START_OF;
                m_nRecitals++;
                m_foundRecitalsSection = true;
                DocumentRoot.Document.RecitalSet=true;
                if (prov.IsTitle(JargonTypes.TITLE, false))
                    bIsTitle = true;
                ((SubInstrument)m_currentChild).MarkRecitalType(prov);
                DocumentRoot.Document.RecitalProvisions.Add(prov);
                bRv = true;
                bHandled = true;
            }

            //edgar version
            if (!bHandled && m_edgarHeaderJargonType != JargonTypes.UNKNOWN_ELEMENT && prov.IsEdgarHeader(m_edgarHeaderJargonType))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bRv = true;
                bHandled = true;
            }

            // A provision already handled above is not checked here for a definition section title
            // or a numbered line outside the title zone.
            if (!bHandled && ((prov.IsTitle(JargonTypes.DEF_SEC_TITLE) &&
                !prov.JargonList.ContainsJargonType(JargonTypes.TITLE)) ||
                (prov.IsNumbered && !IsTitleZoneNumeration(prov))))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bRv = true;
            }
            return bRv;
        }

        /// <summary>
        /// this finds the recitals section inside of an instrument,
        /// and sets the instrument flags correctly.  This call assumes
        /// that we're after the end of the intro, but before 
        /// next recitals section or an end-of-recitals
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <param name="bIsTitle">whether the next instrument begins with a title</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool CheckRSSAfterIntro(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;
            bool bHandled = false;
            // some end of recitals are like
            if (prov.IsEndOfRecitals() && !prov.IsTableProvision)
            {
                // witnesseth
                // whereas, the owner has requested city to construct...
                // city
                // city

                if (m_recitalsSectionStatus != RecitalsSectionStatus.AFTER_INTRO ||
                    !prov.IsNumbered)
                {
                    if (prov.DoesNotContainRecitalJargons())
                    {
                        bool previousLinesContainRecitalJargons = false;

                        int indexOfEndOfrecitals = m_currentChild.ProvisionList.FindIndex(x => x == prov);

                        // check if the previous part contains recital jargons
                        List<Provision> lstProv = m_currentChild.ProvisionList.GetRange(0, indexOfEndOfrecitals + 1);
                        foreach (var lProv in lstProv)
                        {
                            //isEndOfRecitals is encapuslated in ProvisionType, so once we've set it before, we get a neg hit here
                            if (!lProv.Provision.DoesNotContainRecitalJargons())
                            {
                                previousLinesContainRecitalJargons = true;
                            }
                        }

                        if (previousLinesContainRecitalJargons)
                        {
                            DocumentRoot.Document.RecitalProvisions.Add(prov);
                            ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.RECITALS;
                            m_recitalsSectionStatus = RecitalsSectionStatus.AT_END_OF;
                            bHandled = true;
                        }
                    }
                }
            }

            //edgar version
            if (!bHandled && m_edgarHeaderJargonType != JargonTypes.UNKNOWN_ELEMENT && prov.IsEdgarHeader(m_edgarHeaderJargonType))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.ARTICLES;
                m_recitalsSectionStatus = RecitalsSectionStatus.AFTER;
                bHandled = true;
            }

            if (!bHandled && prov.IsTitle(JargonTypes.DEF_SEC_TITLE))
            {
                ((SubInstrument)m_currentChild).SubInstrumentType = SubInstrumentType.ARTICLES;
            }
            return bRv;
        }

        /// <summary>
        /// Determines whether [is title zone numeration] [the specified prov].
        /// Implementing three jargons for title zone numerations.  A set of 
        /// statements must analyzed in its context, which is why this modular
        /// method is required.  At the beginning of an instrument, following
        /// statements are generally numerated, and are the first several
        /// numerations of an instrument.  The approach is that a sweep must take
        /// place to end the title zone parsing approach by notifying the approach
        /// to stop incorrect hierarchy creation.
        /// </summary>
        /// <param name="prov">The prov.</param>
        /// <returns><c>true</c> if [is title zone numeration] [the specified prov]; otherwise, <c>false</c>.</returns>
        private bool IsTitleZoneNumeration(Provision prov)
        {
            if (prov.HasSectionJargonText)
            {
                return false;
            }

            ProvisionList provList = this.ProvisionList;
            int pos = 0;
            
            pos = provList.IndexOf(prov);

            if (-1 == pos)
            {
                return false;
            }

            ++pos;

            int possibleTitlesInZone = 0;
            int iTemp = pos;

            while (iTemp >= 0 && iTemp < provList.Count)
            {
                Provision currProv = provList.MoveToNext(ref iTemp);
                if (!currProv.IsEmbedded)
                {
                    if (currProv.HasSectionJargonText || 
                        currProv.SubTitle is NumerationNode subTitleNode && subTitleNode.HasSectionJargonText)
                    {
                        return true;
                    }
                    else if (currProv.IsMainNumeration)
                    {
                        ++possibleTitlesInZone;
                        // Example: with the default of 8, the eighth numbered line in a row ends
                        // the zone as not a title zone.
                        if (possibleTitlesInZone >= m_maxTitleZoneNumbers)
                        {
                            return false;
                        }
                    }

                    if (currProv.IsStartOfRecitals())
                    {
                        // In ISS mode, a later start of recitals counts only when the starting
                        // provision is neither main-numbered nor subtitled.
                        if (m_analyzerMode == AnalyzerMode.ISS)
                        {
                            // without this check IFDs like ADFGL0, ADFGL1, ADFGL2 go wrong because it treats
                            // Exhibit B provisions (Exhibit B \n 2\t Witnesseth: which is a start of recitals)
                            if (!prov.IsMainNumeration && !prov.HasSubTitle)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }

                    if (currProv.IsSectionJargonTitle(JargonTypes.DEF_SEC_TITLE))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the instrument's zone is numerated general header, else an intorduction header.
        /// </summary>
        /// <param name="prov"></param>
        /// <returns></returns>
        private bool IsIntroductionTitleProvision(Provision prov)
        {
            if(!(prov.JargonList.ContainsJargonTypeWithExactLocation(prov.Location, JargonTypes.INTRODUCTION) &&
                 prov.IsTitle(JargonTypes.INTRODUCTION)))
            {
                return false;
            }

            ProvisionList provList = this.ProvisionList;
            int pos = 0;
            int possibleTitlesInZone = 0;
            pos = provList.IndexOf(prov);

            if (-1 == pos)
            {
                return false;
            }

            ++pos; 
            int iTemp = pos;

            while (iTemp >= 0 && iTemp < provList.Count)
            {
                Provision currProv = provList.MoveToNext(ref iTemp);
                possibleTitlesInZone++;
                if (!currProv.IsEmbedded)
                {
                    if (currProv.HasSectionJargonText)
                    {
                        return false;
                    }
                    else if(currProv.JargonList.ContainsJargonTypeWithExactLocation(currProv.Location, JargonTypes.TITLE) &&
                            currProv.IsTitle(JargonTypes.TITLE) &&
                            currProv.IsStartOfRecitals())
                    {
                        return true;
                    }
                    else if(possibleTitlesInZone > 2)
                    {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Cross referencing for this heading getting detected as introduction.This method determines some special cases.
        /// Checks whether contract starts directly starts [START OF RECITALS]. If it starts directly with start of recitals and the docunment 
        /// must end at the [END OF RECITALS] in previous instrument or continuation.
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool isIntroductionZone(Provision prov)
        {
            if (!(prov.JargonList.ContainsJargonTypeWithExactLocation(prov.Location, JargonTypes.INTRODUCTION) && prov.IsTitle(JargonTypes.INTRODUCTION)))
            {
                return false;
            }

            ProvisionList provList = this.ProvisionList;
            int pos = 0;
            int possibleTitlesInZone = 0;
            pos = provList.IndexOf(prov);

            if (-1 == pos)
            {
                return false;
            }

            ++pos;
            int iTemp = pos;

            while (iTemp >= 0 && iTemp < provList.Count)
            {
                Provision currProv = provList.MoveToNext(ref iTemp);
                possibleTitlesInZone++;
                if (!currProv.IsEmbedded)
                {
                    if (currProv.HasSectionJargonText)
                    {
                        return false;
                    }
                    else if (possibleTitlesInZone < 2 && 
                            currProv.JargonList.ContainsJargonTypeWithExactLocation(currProv.Location, JargonTypes.TITLE) &&
                            currProv.IsTitle(JargonTypes.TITLE) &&
                            currProv.IsStartOfRecitals())
                    {
                        return true;
                    }
                    else if (currProv.IsNumbered && currProv.HasSubTitle)
                    {
                        return true;
                    }
                    else if (possibleTitlesInZone > m_maxTitleZoneNumbers)
                    {
                        break;
                    }
                }
            }
            return false;
        }
     
        /// <summary>
        /// Determines whether the specified provision starts the introduction,
        /// either as a long first numbered provision or by being far from the title.
        /// </summary>
        /// <param name="prov">The prov.</param>
        /// <returns><c>true</c> if the provision starts the introduction; otherwise, <c>false</c>.</returns>
        private bool StartsIntroduction(Provision prov)
        {
            if(prov.GetContentBearingWordCount() >=m_maxTitleZoneWords &&
                prov.IsMainNumeration &&
                prov.NodeText.RationalValue <= 1)
            {
                return true;
            }

            if (Title == null)
            {
                return false;
            }

            Provision iter = Title.Provision;

            Provision possiblePrevTitleProvision = null;

            while (iter != null)
            {
                possiblePrevTitleProvision = iter;
                iter = (Provision)iter.Next;
            }

            // Example: with a scope of 10, a provision 11 paragraphs after the last title line
            // starts the introduction.
            if ((prov.ParagraphNumber - possiblePrevTitleProvision.ParagraphNumber) > m_titleZoneScopeParagraphs)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// this finds the beginning of the agreements section inside
        /// of an instrument, right after the end of the recitals
        /// and sets the instrument flags correctly.  This call assumes
        /// we're right after the end of the recitals
        /// return value is not used.
        /// </summary>
        /// <param name="prov">the provision we're considering</param>
        /// <param name="bIsTitle">whether the next instrument begins with a title</param>
        /// <returns>true if this provision should be added to our cur child</returns>
        private bool CheckRSSAfterLastItem(Provision prov, ref bool bIsTitle)
        {
            bool bRv = false;

            ProvisionList provList = ((SubInstrument)m_currentChild).ProvisionList;
            int pos = -1;
            if (provList != null)
            {
                pos = provList.IndexOf(prov);
            }
            // At the top of a page after the last item, an exhibit or annex title moves the parse
            // into the financials state.
            if (-1 != pos && provList.IsAtTopOfPage(pos))
            {
                if (prov.IsInstrumentTitle(JargonTypes.EXHIBIT) ||
                    prov.IsInstrumentTitle(JargonTypes.ANNEX))
                {
                    m_recitalsSectionStatus = RecitalsSectionStatus.INSIDE_FINANCIALS;
                    bRv = true;
                }
            }

            return bRv;
        }

        /// <summary>
        /// Determines whether [is not normal instr] [the specified n].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is normal instr] [the specified n]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNormalInstrument()
        {
            bool bIsNormal = false;

            foreach (InstrumentType iType in NormalInstrumentType)
            {
                if (iType == this.InstrumentType)
                {
                    bIsNormal = true;
                    break;
                }
            }

            return bIsNormal;
        }
                
        /// <summary>
        /// Executed after the hierarchy parsing
        /// </summary>
        private void CrossDocBreakApart()
        {
            Document m_currentDocument = (Document)GetAncestor(SourceElementType.DOCUMENT);
            CrossReferenceList crossRefList = new CrossReferenceList();
            m_currentDocument.AddToList(crossRefList, SourceElementType.SUBPROVISION, LocationType.CROSSDOC_REF);

            Int32 pos = 0;
            CrossReference crossRef;
            while (pos >= 0 && pos < crossRefList.Count)
            {
                crossRef = (CrossReference)crossRefList.MoveToNext(ref pos);
                Provision parentProv = crossRef.Provision;
                int caps = 0;
                Jargon capsWordsJargon = parentProv.JargonList.FindJargonTypeWithinLocation(crossRef.Location, JargonTypes.INTERNAL_CAPS, out caps);    
                if (capsWordsJargon != null)
                {
                    Int32 capsWordCount = capsWordsJargon.Location.Start.OffsetWord;
                    Int32 crossRefStart = crossRef.Location.Start.OffsetWord;
                    Location prevCrossRefLocation = new Location();
                    parentProv.InitLocation(
                        ref prevCrossRefLocation,
                        crossRef.Location.Start.OffsetSentence,
                        crossRef.Location.Start.OffsetWord,
                        capsWordsJargon.Location.Start.OffsetSentence,
                        capsWordsJargon.Location.Start.OffsetWord);
                    prevCrossRefLocation.Type = LocationType.CAPS;

                    MainElement prevCrossRef = new MainElement();
                    prevCrossRef.Provision = parentProv;
                    prevCrossRef.Location = prevCrossRefLocation;
                    prevCrossRef.ShaveExtrasAtEnd();
                    Location remainderCrossRefLocation = new Location();
                    parentProv.InitLocation(
                        ref remainderCrossRefLocation,
                        capsWordsJargon.Location.End.OffsetSentence,
                        capsWordsJargon.Location.End.OffsetWord,
                        crossRef.Location.End.OffsetSentence,
                        crossRef.Location.End.OffsetWord);
                    
                    remainderCrossRefLocation.Type = LocationType.CAPS;

                    MainElement remainderCrossRef = new MainElement();
                    remainderCrossRef.Provision = parentProv;
                    remainderCrossRef.Location = remainderCrossRefLocation;
                    remainderCrossRef.ShaveExtrasAtBeginning();

                    bool prevExists = crossRefList.ContainsText(prevCrossRef);
                    bool remainderExists = crossRefList.ContainsText(remainderCrossRef);

                    // The split applies only when both the part before the caps and the remainder
                    // already exist as cross-references.
                    if (!(prevExists && remainderExists))
                    {
                        continue;
                    }

                    CrossReferenceList provXrefList = parentProv.SectionReferences;

                    int posHelper;
                    if (!provXrefList.ContainsElement(prevCrossRef))
                    {
                        // The new cross-reference is built but is not added to any list in this
                        // method.
                        CrossDocumentReference newCrossRef = new CrossDocumentReference(prevCrossRef);
                        newCrossRef.Location.Type = LocationType.CROSSDOC_REF;
                    }

                    if (!provXrefList.ContainsElement(remainderCrossRef))
                    {
                        // When the remainder is not yet a section reference, the original is
                        // narrowed to start at the remainder.
                        crossRef.Location.Start.CopyFrom(remainderCrossRef.Location.Start);
                    }
                    else
                    {
                        posHelper = provXrefList.IndexOf(crossRef);
                        provXrefList.RemoveAt(posHelper);
                    }
                }
            }
        }

        private void RestoreDefSecTableProvisions()
        {            
            // Table provisions are restored only for a definitions-titled instrument with exactly
            // one child.
            if (Title == null || 
                !(Title is Provision) ||
                !((Provision)Title).IsInstrumentTitle(JargonTypes.DEF_INSTRUMENT_TITLE) ||
                ChildCount != 1) 
            {
                return;
            }

            ProvisionList provList = DocumentRoot.Document.DeletedProvisions;

            if (provList.IsEmpty)
            {
                return;
            }

            if (CountSubInstruments != 1)
            {
                return;
            }

            SubInstrument child = (SubInstrument)GetChild(0);

            if (child == null || child.ProvisionList == null)
            {
                return;
            }

            int thisParagraph = this.Location.Start.OffsetParagraph;
            int nextParagraph;
            if (Next != null)
            {
                nextParagraph = Next.Location.Start.OffsetParagraph;
            }
            else
            {
                // The last instrument is bounded by the last deleted provision, which is excluded
                // by the strict less-than below.
                nextParagraph = provList.Tail.Location.Start.OffsetParagraph;
            }

            //invalid, maybe due to xml share analysis
            if (nextParagraph <= thisParagraph)
            {
                return;
            }

            provList.SortByLocation();

            foreach (Provision prov in provList)
            {
                if (prov.IsTableProvision && !prov.IsEmbedded && !prov.IsSubDocumentProvision)
                {
                    if (provList.IsInOneColumnTable(prov) ||
                        provList.IsInTwoColumnTable(prov))
                    {
                        int paragraph = prov.ParagraphNumber;
                        if (paragraph > thisParagraph && paragraph < nextParagraph)
                        {
                            prov.ProvisionType = ProvisionType.NORMAL;
                            child.ProvisionList.Add(prov);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Executed after the hierarchy parsing
        /// </summary>
        private void ProcessEdgarInstrument()
        {
            //get edgar headers
            JargonTypes edgarTypeJargon = JargonTypes.UNKNOWN_ELEMENT;
            if (InstrumentTypeEdgarHeaderJargon.ContainsKey(this.InstrumentType))
            {
                edgarTypeJargon = InstrumentTypeEdgarHeaderJargon[this.InstrumentType];
            }

            // match
            if (edgarTypeJargon != JargonTypes.UNKNOWN_ELEMENT)
            {
                // Regular reports skip header matching; other filings fall back to NORMAL when no
                // EDGAR header is found.
                if (this.InstrumentType == InstrumentType.REGULAR_REPORT || MatchEdgarHeaders(edgarTypeJargon))
                {
                    if (IsRegularReport)
                    {
                        Make10KStyleHierarchy();
                    }
                    else
                    {
                        MakeEdgarStyleHierarchy();
                    }
                }
            }
        }
        public bool MatchEdgarHeaders(JargonTypes edgarTypeJargon)
        {
            bool bMatch = false;

            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                foreach (Provision prov in sub.ProvisionList)
                {
                    if (prov.IsEdgarHeader(edgarTypeJargon))
                    {
                        prov.IsUnnumberedEdgarHeader = true;
                        if (!bMatch)
                        {
                            bMatch = true;
                        }
                    }
                }
            }

            // No header match resets the type, which also leaves the EDGAR header jargon type
            // unchanged.
            if (!bMatch)//no matches
            {
                this.InstrumentType = InstrumentType.NORMAL;
                return false;
            }

            return true;
        }       

        // only applies to instruments of same type as sensibles analyzer
        private void MakeEdgarStyleHierarchy()
        {
            int edgarTitleIndentaion = -1;

            //get edgar header list in each sub instrument
            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                //loop each provision, find Section label and jargon label sections in specific subinstrument
                //if we find a section label, a section with a jargon label references prov, else set to null
                Provision sectionLabelledSection = null;
                Provision jargonLabelledSection = null;
                Provision numSectWithoutLabel = null;

                foreach (Provision prov in sub.ProvisionList)
                {
                    //skip these provision types
                    if (prov.ExcludeFromEdgarStyleHierarchy())
                    {
                        continue;
                    }

                    EdgarHeader EH = EdgarHeader.UNKNOWN;

                    if (prov.IsMainNumeration)
                    {
                        if (prov.HasSectionJargon)
                        {
                            EH = EdgarHeader.SECTION_LABELLED;
                            sectionLabelledSection = prov;
                            // A new section-labelled header resets the lower levels so that they
                            // hang under it.
                            jargonLabelledSection = null;
                            numSectWithoutLabel = null;
                        }
                        else if (prov.IsHeaderSubTitle)
                        {
                            EH = EdgarHeader.NUM_SEC;
                            numSectWithoutLabel = prov;
                        }
                    }
                    else if (prov.IsHeaderSubTitle)
                    {
                        if (prov.IsUnnumberedEdgarHeader)
                        {
                            EH = EdgarHeader.JARGON_LABELLED;
                            jargonLabelledSection = prov;
                            numSectWithoutLabel = null;
                        }
                        else
                        {
                            EH = EdgarHeader.UNNUM_SEC;
                        }
                    }

                    if (EH != EdgarHeader.UNKNOWN)
                    {
                        //found something, now fix it, this check is due to nsacct0 issue, 
                        //section is at the beginning or sometimes after ToC
                        FixEdgarSectionIndentation(prov, sectionLabelledSection, jargonLabelledSection, numSectWithoutLabel, EH, 4, ref edgarTitleIndentaion);
                    }
                }
            }
        }

        /// <summary>
        /// Implementing 10k Regular Report.
        /// Creating Artificial heirachy, to the document where there are no 'sections'detected.
        /// The heirachy tree shall be constructed on the basis of tab/space and numbering, else use the hard-coded scheme.
        /// </summary>
        private void Make10KStyleHierarchy()
        {
            //get edgar header list in each sub instrument
            for (SubInstrument sub = (SubInstrument)GetChild(0); sub != null; sub = (SubInstrument)sub.Next)
            {
                switch (sub.SubInstrumentType)
                {
                    case SubInstrumentType.ARTICLES:
                        {
                            sub.Build10KArticlesPseudoHierarchy();
                            break;
                        }
                    case SubInstrumentType.FINANCIAL_STATEMENTS:
                        {
                            sub.Build10KFinancialPseudoHierarchy();
                            break;
                        }
                }
            }
        }

        public void FixEdgarSectionIndentation(Provision currentProv, Provision sectionLabelledSection, Provision jargonLabelledSection, Provision numSectWithoutLabel, EdgarHeader EH, Int32 indentSpaces, ref Int32 edgarTitleIndentation)
        {

            Boolean isRegReport = (this.InstrumentType == InstrumentType.REGULAR_REPORT);

            if (EH == EdgarHeader.UNKNOWN)
            {
                return;
            }

            Int32 count = 0;
            if (sectionLabelledSection != null && EH != EdgarHeader.SECTION_LABELLED)
            {
                count = count + 1;
                string exceptionStr = sectionLabelledSection.SectionJargonText;
                if(!string.IsNullOrEmpty(exceptionStr)&&
                    (exceptionStr.StartsWith("Item", StringComparison.Ordinal)||exceptionStr.StartsWith("Item".ToUpper(), StringComparison.Ordinal)))
                {
                    SectionNumberText sNum=sectionLabelledSection.NodeText;
                    // Sections labelled "Item" whose number has a single part with order 4 leave
                    // their children's levels unchanged.
                    if (sNum.PartCount == 1 && sNum.GetPart(0).Order == 4)
                        return;
                }
            }
            if (jargonLabelledSection != null && EH != EdgarHeader.JARGON_LABELLED)
            {
                count = count + 1;
            }
            if (numSectWithoutLabel != null && EH != EdgarHeader.NUM_SEC)
            {
                count = count + 1;
            }


            //edgar Level == section start
            Int32 edgarLevel = 0;
            if (EH == EdgarHeader.SECTION_LABELLED)
            {
                if (isRegReport)
                {
                    // In a regular report, the first section-labelled header fixes the level for
                    // all later ones.
                    if (edgarTitleIndentation == -1)
                    {
                        edgarTitleIndentation = currentProv.GetLevelsDown();
                        currentProv.EdgarLevel = edgarTitleIndentation;
                    }
                    else
                    {
                        currentProv.EdgarLevel = edgarTitleIndentation;
                    }
                }
                else
                {
                    currentProv.EdgarLevel = currentProv.GetLevelsDown();
                }
            }
            //edgarlevel == two space indent against section start
            else if (EH == EdgarHeader.JARGON_LABELLED)
            {
                if (isRegReport && edgarTitleIndentation != -1)
                {
                    // Example: a title level of 2 with section and jargon headers open gives a
                    // numbered section level 4.
                    edgarLevel = edgarTitleIndentation + count;
                }
                else
                {
                    if (sectionLabelledSection != null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel++;
                    }
                    else
                    {
                        edgarLevel = jargonLabelledSection.GetLevelsDown();
                    }
                }
                currentProv.EdgarLevel = edgarLevel;
            }
            //edgar level == 4 space indent against section start
            else if (EH == EdgarHeader.NUM_SEC)
            {
                if (isRegReport && edgarTitleIndentation != -1)
                {
                    edgarLevel = edgarTitleIndentation + count;
                }
                else
                {

                    if (sectionLabelledSection != null && jargonLabelledSection != null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel = edgarLevel + 2;
                    }
                    else if (sectionLabelledSection != null && jargonLabelledSection == null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel++;
                    }
                    else if (sectionLabelledSection == null && jargonLabelledSection != null)
                    {
                        edgarLevel = jargonLabelledSection.GetLevelsDown();
                        edgarLevel++;
                    }
                }
                currentProv.EdgarLevel = edgarLevel;
            }
            else if (EH == EdgarHeader.UNNUM_SEC)
            {
                if (isRegReport && edgarTitleIndentation != -1)
                {
                    edgarLevel = edgarTitleIndentation + count;
                }
                else
                {
                    if (sectionLabelledSection != null && jargonLabelledSection != null && numSectWithoutLabel != null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel = edgarLevel + 3;
                    }
                    else if (sectionLabelledSection == null && jargonLabelledSection != null && numSectWithoutLabel != null)
                    {
                        edgarLevel = jargonLabelledSection.GetLevelsDown();
                        edgarLevel = edgarLevel + 2;
                    }
                    else if (sectionLabelledSection != null && jargonLabelledSection == null && numSectWithoutLabel != null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel = edgarLevel + 2;
                    }
                    else if (sectionLabelledSection != null && jargonLabelledSection == null && numSectWithoutLabel == null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel++;
                    }
                    else if (sectionLabelledSection != null && jargonLabelledSection != null && numSectWithoutLabel == null)
                    {
                        edgarLevel = sectionLabelledSection.GetLevelsDown();
                        edgarLevel = edgarLevel + 2;
                    }
                    else if (sectionLabelledSection == null && jargonLabelledSection != null && numSectWithoutLabel == null)
                    {
                        edgarLevel = jargonLabelledSection.GetLevelsDown();
                        edgarLevel++;
                    }
                }

                // When no combination applies, the provision keeps the level it had.
                if (edgarLevel == 0)
                {
                    return;
                }
                currentProv.EdgarLevel = edgarLevel;
            }
        }

        private void SetLastTableProvision()
        {
            int thisParagraph = this.Location.Start.OffsetParagraph;
            Instrument nextInstrument = (Instrument)Next;
            bool hasNext = false;
            int nextParagraph = -1;

            if (nextInstrument != null)
            {
                hasNext = true;
                nextParagraph = nextInstrument.Location.Start.OffsetParagraph;
            }

            ProvisionList deletedProvisions = DocumentRoot.Document.DeletedProvisions;
            ProvisionList tableProvisions = new ProvisionList();

            foreach (Provision provision in deletedProvisions)
            {
                if (provision.IsTableProvision && !provision.IsEmbedded)
                {
                    int pos = provision.ParagraphNumber;
                    // Only table provisions after this instrument's start and before the next
                    // instrument are candidates.
                    if (pos > thisParagraph)
                    {
                        if (!hasNext || pos < nextParagraph)
                        {
                            tableProvisions.Add(provision);
                        }
                    }
                }
            }

            if (tableProvisions.IsEmpty)
            {
                return;
            }

            tableProvisions.SortByLocation();

            Provision lastProvision = tableProvisions.Tail;

            //depending on the doc, we may need to create an artificial endpoint
            lastProvision.CreateLastProvisionWordElement();

            this.LastTableProvision = lastProvision;

            tableProvisions.Clear();
        }

        #region  GDR

        /// <summary>
        /// Sets the GDR element using the location and provision of the general definition reference
        /// </summary>
        private bool SetGDRElement()
        {
            if (m_generalDefRef == null)
            {
                return false;
            }

            int sentenceNum = m_generalDefRef.Location.Start.OffsetSentence;

            // Assumes the reference's sentence index is within the provision's sentences.
            Sentence s = m_generalDefRef.Provision.Sentences[sentenceNum];

            Location loc = new Location(LocationType.UNKNOWN_ELEMENT);

            // A start word of -1 with the upper bound as the end covers the whole sentence of the
            // reference.
            int start = -1;

            int end = s.OriginalWordCodes.GetUpperBound();

            m_generalDefRef.Provision.InitLocation(ref loc, sentenceNum, start, sentenceNum, end);

            if (m_GDRElement == null)
            {
                m_GDRElement = new Element();
            }

            m_GDRElement.Location = loc;
            m_GDRElement.Provision = m_generalDefRef.Provision;

            return true;
        }

        #endregion

        #endregion
    }
}
