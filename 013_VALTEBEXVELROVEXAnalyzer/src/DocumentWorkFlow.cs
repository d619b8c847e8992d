/*
 * Base for the mode-specific workflows. It holds the file names, a Document created in the
 * constructor, and the parser and writer that subclasses assign. Its stages delegate: Parse to the
 * parser, Analyze to the document's MakeStructure, Proof to the document's Proof, and WriteResults
 * to the writer. Parse must therefore fill the document before the later stages read it.
 * Subclasses set the protected Analyzer, which Proof, SendEvent and Terminate use.
 */
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using System.Threading;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public abstract class DocumentWorkFlow : IDocumentWorkflow
    {
        /// <summary>
        /// Terminate sets this to null in Dealproof and CrossReferenceOutput modes, so no stage
        /// that reads it may run after that.
        /// </summary>
        protected Document.Document m_document = null;
        /// <summary>
        /// The base never creates a parser or writer, so Parse and WriteResults depend on the
        /// subclass constructor having assigned them.
        /// </summary>
        protected IParser m_parser = null;
        protected IAnalysisFileWriter m_writer = null;

        private readonly string m_bookmarkFile = string.Empty;
        private readonly string m_inputFile = string.Empty;
        private readonly string m_originalDocumentFile = string.Empty;
        private readonly string m_outputFile = string.Empty;

        private IAnalyzer m_analyzer = null;
        /// <summary>
        /// Starts at -1 and changes only through the CrossDocumentIndex setter.
        /// </summary>
        private int m_crossDocumentIndex = -1;
        /// <summary>
        /// Stays Xml unless the five-argument constructor supplies a format or the setter changes
        /// it.
        /// </summary>
        private AnalysisDataFormat m_dataFormat = AnalysisDataFormat.Xml;
        private ILPAgreementStatusDetails m_AgreementStatus;

        /// <summary>
        /// Both longer constructors chain down to this one, so the document and a fresh
        /// LPAgreementStatusDetails exist before any subclass body runs.
        /// </summary>
        protected DocumentWorkFlow(string inputFile, string outputFile, string bookmarkFile)
        {
            m_inputFile = inputFile;
            m_outputFile = outputFile;
            m_bookmarkFile = bookmarkFile;
            m_document = new Document.Document(this);
            m_AgreementStatus = new LPAgreementStatusDetails();
        }

        protected DocumentWorkFlow(string inputFile, string outputFile, string bookmarkFile, string originalFile)
            : this(inputFile, outputFile, bookmarkFile)
        {
            m_originalDocumentFile = originalFile;
        }

        protected DocumentWorkFlow(string inputFile, string outputFile, string bookmarkFile,
                                string originalFile, AnalysisDataFormat dataFormat)
            : this(inputFile, outputFile, bookmarkFile, originalFile)
        {
            m_dataFormat = dataFormat;
        }

        public string BookmarkFile
        {
            get
            {
                return m_bookmarkFile;
            }
        }

        public int CrossDocumentIndex
        {
            get
            {
                return m_crossDocumentIndex;
            }

            set
            {
                m_crossDocumentIndex = value;
            }
        }

        public AnalysisDataFormat DataFormat
        {
            get
            {
                return m_dataFormat;
            }

            set
            {
                m_dataFormat = value;
            }
        }

        public IDocument Document
        {
            get
            {
                return m_document;
            }
        }

        public string InputFile
        {
            get
            {
                return m_inputFile;
            }
        }

        public string OriginalDocumentFile
        {
            get
            {
                return m_originalDocumentFile;
            }
        }

        public string OutputFile
        {
            get
            {
                return m_outputFile;
            }
        }

        public IParser Parser
        {
            get
            {
                return m_parser;
            }
        }

        public IAnalysisFileWriter Writer
        {
            get
            {
                return m_writer;
            }
        }

        public ILPAgreementStatusDetails LPAgreementStatusDetails
        {
            get
            {
                return this.m_AgreementStatus;
            }
            set
            {
                this.m_AgreementStatus = value;
            }
        }

        /// <summary>
        /// Analyzer class
        /// </summary>
        protected IAnalyzer Analyzer
        {
            get
            {
                return m_analyzer;
            }

            set
            {
                m_analyzer = value;
            }
        }

        /// <summary>
        /// Main analysis function
        /// </summary>
        public virtual void Analyze()
        {
            m_document.MakeStructure();
        }

        public virtual void Initialize()
        {
        }

        public virtual void Parse()
        {
            m_parser.Parse();
        }

        /// <summary>
        /// Proofs the document.
        /// </summary>
        public virtual void Proof()
        {
            m_document.Proof();
            // Copies the document's flag to the analyzer only when this Proof runs; CriticalItems
            // and ParserDiagnostics override Proof and skip the copy.
            m_analyzer.MaxBMNumberExceeded = m_document.MaxBMNumberExceeded;
        }

        public virtual void SendEvent(ProcessStageEventArgs args)
        {
            // Stamps the managed id of the calling thread, then hands the event to the concrete
            // Analyzer. The cast throws InvalidCastException for any other IAnalyzer.
            args.CallingThread = Thread.CurrentThread.ManagedThreadId;
            ((Analyzer)Analyzer).OnProgressStageEventRaised(args);
        }

        /// <summary>
        /// Removed  documet from memory
        /// </summary>
        public virtual void Terminate()
        {
            // Only these two modes release the document; in other modes it stays reachable through
            // the Document property after Terminate.
            if ( ( Analyzer.Mode == AnalyzerMode.Dealproof ) || ( Analyzer.Mode == AnalyzerMode.CrossReferenceOutput ) ) {
                m_document.ClearDocument();
                m_document = null;
            }
            
        }

        /// <summary>
        /// Writes the results.
        /// </summary>
        public virtual void WriteResults()
        {
            // Writes whatever document is held now, so in the two releasing modes this must run
            // before Terminate, as AnalyzerWorker's stage order does.
            m_writer.WriteResults(m_document, OutputFile);
        }
    }
}
