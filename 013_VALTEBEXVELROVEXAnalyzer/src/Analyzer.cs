/*
 * Runs one document analysis and reports its outcome. Most settings exposed here have no storage
 * in this class: they read and write the Configuration and AnalyzerParameters singletons, and the
 * jargon directory lives on the Jargons singleton. A call goes from the ref overload of Analyze,
 * which maps exception types to Status values, into the three-argument Analyze. That method checks
 * the input file, starts the timer and reloads dozens of thresholds and flags from the parameter
 * source. It then hands the paths to a new AnalyzerWorker and, in a finally block, turns the
 * worker's status into Status, AnalysisTime and statusDetails. Because parameters are reloaded on
 * every call, properties set before Analyze can be replaced by the parameter source for the keys
 * it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;


namespace VALTEBEX.VELROVEX.Analyzer
{
	/// <summary>
	/// Implements IAnalyzer by handing the real work to an AnalyzerWorker built per call. Most
	/// properties forward to whatever Configuration.Instance and AnalyzerParameters.Instance
	/// return, so their values are shared with any other code that uses the same instances,
	/// including other Analyzer objects.
	/// </summary>
	public class Analyzer : IAnalyzer
	{
		/// <summary>
		/// Starts as Success in the constructor. Each Analyze call overwrites it: it is copied from
		/// the worker after a run, set to AnalysisFailureMissingInputs for a bad input path, or set
		/// by the exception handlers of the ref overload. The JargonDirectory setter also writes it
		/// when the jargon path cannot be set.
		/// </summary>
		public AnalyzerStatus Status { get; set; }
        public uint TimeoutInMinutes { get; set; }
        /// <summary>
        /// Zeroed at the start of every three-argument Analyze call and filled from the stopwatch
        /// in its finally block. It therefore stays zero when the input file fails validation and
        /// no worker runs.
        /// </summary>
        public TimeSpan AnalysisTime { get; private set; }

		/// <summary>
		/// Result object returned by the ref overload. It starts as Pass with an empty message and
		/// is the same object for the life of this Analyzer, so its fields keep the previous run's
		/// values until a later path overwrites them.
		/// </summary>
		public ILPAgreementStatusDetails statusDetails = new LPAgreementStatusDetails("", LPAgreementStatus.Pass);
		#region Events

		/// <summary>
		/// Raised only through OnProgressStageEventRaised; with no subscribers, raising it does
		/// nothing.
		/// </summary>
		public event EventHandler<ProcessStageEventArgs> ProcessStageEventRaised;

		#endregion

		#region Data Members

		/// <summary>
		/// One Stopwatch is reused for every run. Analyze calls Reset before Start, so each
		/// measurement covers only the current call and does not accumulate across runs.
		/// </summary>
		private readonly Stopwatch m_analysisTimeWatch;
		private EWordProcessor m_analyserDocumentType;

		#endregion

        /// <summary>
        /// Replaced by a new AnalyzerWorker on each Analyze call with a valid input.
        /// SetLPAgreementStatus reads its WorkFlow after the run, so it must be assigned before the
        /// try block whose finally makes that call.
        /// </summary>
        protected AnalyzerWorker worker;

		#region Properties

		/// <summary>
		/// Gets/Sets Document Parameters Path
		/// </summary>
		public string ParametersFile { get { return GetAnalzyerParametersInstance().ParametersFile; } set { GetAnalzyerParametersInstance().ParametersFile = value; } }

		/// <summary>
		/// Gets/Sets Dealproof user parameters path
		/// </summary>
		public string DPUserParametersFile { get { return GetAnalzyerParametersInstance().DPUserParametersFile; } set { GetAnalzyerParametersInstance().DPUserParametersFile = value; } }

		/// <summary>
		/// Gets/Sets Jargon Dictionary Directory
		/// </summary>
		public string JargonDirectory
		{
			// Unlike the other settings, the jargon directory is stored on the Jargons singleton
			// rather than on Configuration or AnalyzerParameters.
			get { return Jargons.Instance.JargonDirectory; }
			set
			{
				// Any exception from the Jargons setter is replaced by
				// AESystemFileNotFoundException. The original exception is not attached as an
				// inner exception, so its own message does not reach the caller.
				try
				{
					Jargons.Instance.JargonDirectory = value;
					
				}
				catch (Exception)
				{
					// Status is set before the throw so a caller that catches the exception can
					// still read why the analyzer failed.
					Status = AnalyzerStatus.AnalysisFailureModuleNotFound;
					throw new AESystemFileNotFoundException("AE System File Not Found: " + JargonDirectory, AnalyzerStatus.AnalysisFailureModuleNotFound);
				}
			}
		}

		/// <summary>
		/// Gets/Sets Working Directory
		/// </summary>
		public string TemporaryFileDirectory { get { return GetConfigurationInstance().TemporaryFilePath; } set { GetConfigurationInstance().TemporaryFilePath = value; } }

		/// <summary>
		/// Gets Parameters as a key value collection
		/// </summary>
		public IAEReadOnlyDictionary<string, string> Parameters { get { return GetAnalzyerParametersInstance().Parameters; } }

		/// <summary>
		/// Gets/Sets Analysis Mode
		/// </summary>
		public AnalyzerMode Mode { get { return GetConfigurationInstance().Mode; } set { GetConfigurationInstance().Mode = value; } }

        /// <summary>
        /// Gets/Sets Document Type
        /// </summary>
        public DocumentType DocumentType { get { return GetConfigurationInstance().DocumentType; } set { GetConfigurationInstance().DocumentType = value; } }

        /// <summary>
        /// Gets/Sets Analysis Data Format
        /// </summary>
        public AnalysisDataFormat OutputFormat { get; set; }

        /// <summary>
        /// Gets/Sets Analysis Depth
        /// </summary>
        public AnalysisDepth AnalysisDepth { get { return GetConfigurationInstance().Depth; } set { GetConfigurationInstance().Depth = value; } }

		/// <summary>
		/// The state behind this property and most of the ones below is held by the Configuration
		/// instance, not by this object. GetConfigurationInstance calls CreateInstance first
		/// whenever Instance is null.
		/// </summary>
		public bool TracingEnabled { get { return GetConfigurationInstance().TracingEnabled; } set { GetConfigurationInstance().TracingEnabled = value; } }

		/// <summary>
		/// Stored in Configuration like the properties around it; nothing in this class reads it
		/// back.
		/// </summary>
		public bool SecondRun { get { return GetConfigurationInstance().SecondRun; } set { GetConfigurationInstance().SecondRun = value; } }

		public bool IsIncludeTemplate { get { return GetConfigurationInstance().IsInlcudeTemplate; } set { GetConfigurationInstance().IsInlcudeTemplate = value; } }

		/// <summary>
		/// The getter hands back the list object held by Configuration, so adding to it changes the
		/// shared configuration directly. The setter stores the caller's list reference as given.
		/// </summary>
		public List<IncludedTemplateDetails> IncludedTemplateDetailsList { get { return GetConfigurationInstance().IncludedTemplateDetailsList; } set { GetConfigurationInstance().IncludedTemplateDetailsList = value; } }

		/// <summary>
		/// Returns the LoggerConfiguration singleton. There is no setter, so callers change logging
		/// by modifying the returned object.
		/// </summary>
		public ILoggerConfiguration LoggingConfiguration
		{
			get { return LoggerConfiguration.Instance; }
		}

		/// <summary>
		/// Gets/Sets Path to Original (i.e., pre-AE-processing) .doc document
		/// </summary>
		public string OriginalDocumentFile { get; set; }
                             
        /// <summary>
        /// Gets/Sets Cross Reference Index
        /// </summary>
        public int CrossReferenceIndex { get; set; }

        /// <summary>
        /// Gets/Sets whether AE Contract Express Document Mode is on or off
        /// </summary>
        public bool IsAEContractExpressDocument { get { return GetConfigurationInstance().IsAEContractExpressDocument; } set { GetConfigurationInstance().IsAEContractExpressDocument = value; } }

        /// <summary>
        /// This is for preposition DTL's. Eg: In this Agreement: ...<end of paragraph>
        /// </summary>
        public bool IdentifyPrepositionDTs { get { return GetConfigurationInstance().IdentifyPrepositionDTs; } set { GetConfigurationInstance().IdentifyPrepositionDTs = value; } }

        /// <summary>
        /// This is to ignore identifying defined terms in sections like Schedules, annexies, exhibtis, appendices and Attachments
        /// </summary>
        public bool IgnoreSchedulesExhibitsAppendicesAttachmentsandAnnexes { get { return GetConfigurationInstance().IgnoreSchedulesExhibitsAppendicesAttachmentsandAnnexes; } set { GetConfigurationInstance().IgnoreSchedulesExhibitsAppendicesAttachmentsandAnnexes = value; } }
        /// <summary>
        /// ReadDealProofConfigParameters does not read a key for this flag, so the value a caller
        /// sets here is still in place when the worker runs.
        /// </summary>
        public bool IdentifyDefinedTermsOutsideOfDefinitionSection { get { return GetConfigurationInstance().IdentifyDefinedTermsOutsideOfDefinitionSection; } set { GetConfigurationInstance().IdentifyDefinedTermsOutsideOfDefinitionSection = value; } }

        /// <summary>
        /// This is the IDF document type.
        /// </summary>
        /// <value>
        /// The analyzer document type.
        /// </value>
        public EWordProcessor AnalyzerDocumentType { get { return GetConfigurationInstance().AnalyzerDocumentType; } set { GetConfigurationInstance().AnalyzerDocumentType = value; } }

        /// <summary>
        /// This is to identify the title until the first period.
        /// </summary>
        /// <value>
        ///   <c>true</c> if can truncate clauses; otherwise, <c>false</c>.
        /// </value>
        public bool CanTruncateClauses { get { return GetConfigurationInstance().CanTruncateClauses; } set { GetConfigurationInstance().CanTruncateClauses = value; } }

        /// <summary>
        /// This is to concatenate the titles for schedules and his sections
        /// </summary>
        public bool UKMultyPartScheduleStyle { get { return GetConfigurationInstance().UKMultyPartScheduleStyle; } set { GetConfigurationInstance().UKMultyPartScheduleStyle = value; } }

        /// <summary>
        /// includes parantheticals after capitilized word with flagging
        /// </summary>
        public bool BIUDParentheticalDTLs { get { return GetConfigurationInstance().BIUDParentheticalDTLs; } set { GetConfigurationInstance().BIUDParentheticalDTLs = value; } }

        /// <summary>
        /// Enable/Disable the interpreation of Definition in Definition section creation
        /// </summary>
        public bool InterpretationDefinitionSection { get { return GetConfigurationInstance().InterpretationDefinitionSection; } set { GetConfigurationInstance().InterpretationDefinitionSection = value; } }

        /// <summary>
        /// Enable/Disable the feature to identify the Table Provision Even if there is an Defintion in the 'Definition' Section
        /// </summary>
        public bool RestoreDefSecTableProvisions { get { return GetConfigurationInstance().RestoreDefSecTableProvisions; } set { GetConfigurationInstance().RestoreDefSecTableProvisions = value; } }

        /// <summary>
        /// Gets/Sets the CustomFlags
        /// </summary>
        public List<string> CustomFlags { get { return GetConfigurationInstance().CustomFlags; } set { GetConfigurationInstance().CustomFlags = value.Distinct().ToList(); } }

        /// <summary>
        /// Governs whether table provisions are identified with a tabular structure or identified as a single block paragraph
        /// </summary>
        public bool AnalyzeTableProvisions { get { return GetConfigurationInstance().AnalyzeTableProvisions; } set { GetConfigurationInstance().AnalyzeTableProvisions = value; } }

        /// <summary>
        /// Governs whether instrument header show-ups should be concatenated as multiple title tuples or a single 
        /// title tuple (where each line-break in the instrument header occurs within a single title). This is turned
        /// off by default (false)
        /// </summary>
        public bool MultiLineInstrumentHeaders { get { return GetConfigurationInstance().MultiLineInstrumentHeaders; } set { GetConfigurationInstance().MultiLineInstrumentHeaders = value; } }

        /// <summary>
        /// Governs whether unnumbered sub-clauses are matched
        /// </summary>
        public bool MatchUnnumberedSubClauses { get { return GetConfigurationInstance().MatchUnnumberedSubClauses; } set { GetConfigurationInstance().MatchUnnumberedSubClauses = value; } }

        /// <summary>
        /// Gets/Sets whether error information should be written to the Windows Event Log in cases where analysis 
        /// errors occur
        /// </summary>
        public bool IsEventLogWritingEnabled { get { return GetConfigurationInstance().IsEventLogWritingEnabled; } set { GetConfigurationInstance().IsEventLogWritingEnabled = value; } }

        /// <summary>
        /// Sets the analyzer's agreement ranking rule set to enabled or disabled
        /// </summary>
        /*Agreement Ranking Setting*/
        public bool AgreementRankingEnabled { get { return GetConfigurationInstance().AgreementRankingEnabled; } set { GetConfigurationInstance().AgreementRankingEnabled = value; } }
        
        /// <summary>
        /// Sets score for splitting document title
        /// </summary>
        public int DocumentTitleScore { get { return GetConfigurationInstance().DocumentTitleScore; } set { GetConfigurationInstance().DocumentTitleScore = value; } }

        /// <summary>
        /// Gets/Sets the document date score.
        /// </summary>
        public int docDateScore { get { return GetConfigurationInstance().docDateScore; } set { GetConfigurationInstance().docDateScore = value; } }

        /// <summary>
        /// Gets/Sets the governing law score.
        /// </summary>
        public int governingLawScore { get { return GetConfigurationInstance().governingLawScore; } set { GetConfigurationInstance().governingLawScore = value; } }

        /// <summary>
        /// The first party list score.
        /// </summary>
        public int partyListScore { get { return GetConfigurationInstance().partyListScore; } set { GetConfigurationInstance().partyListScore = value; } }

        /// <summary>
        /// gets/sets the law firm list score.
        /// </summary>
        public int lawFirmListScore { get { return GetConfigurationInstance().lawFirmListScore; } set { GetConfigurationInstance().lawFirmListScore = value; } }

        /// <summary>
        /// Gets/Sets the Exclude Agreement Parameter
        /// </summary>
        /*Exclude Agreement Parameter*/
        public bool ExcludeAgreementbyDocumentTitle { get { return GetConfigurationInstance().ExcludeAgreementbyDocumentTitle; } set { GetConfigurationInstance().ExcludeAgreementbyDocumentTitle = value; } }

        /// <summary>
        /// add the locale Property
        /// </summary>
        public string Region { get { return GetConfigurationInstance().Region; } set { GetConfigurationInstance().Region = value; } }

        /// <summary>
        /// This is to find the Maximum CM Number was exceeded and not producing BKNs for the cross references which was beyond the total BKN's in the document (Each message will have a fixed length. If surpasses the length then this variable pumps in)
        /// </summary>
		public bool MaxBMNumberExceeded { get; set; }

		#endregion Properties

		#region Public Methods

		///<summary>
		///Constructor
		///</summary>
		public Analyzer()
		{
			// Defaults are a 10-minute timeout, Xml output, no original document path and a
			// cross-reference index of -1. The index reaches the worker only in
			// MultipleDocumentAnalysis mode.
			TimeoutInMinutes = 10;
			m_analysisTimeWatch = new Stopwatch();
			AnalysisTime = TimeSpan.Zero;
			Status = AnalyzerStatus.Success;
			OutputFormat = AnalysisDataFormat.Xml;
			OriginalDocumentFile = string.Empty;
			CrossReferenceIndex = -1;
			// Called last so both singletons exist before any property accessor runs. Unlike the
			// lazy getters below, this calls CreateInstance on both even when an instance already
			// exists.
			InitializeConfigParameters();
		}

		/// <summary>
		/// Analyzes the input file and writes the analysis output file.
		/// </summary>
		/// <param name="inputSgmFile"></param>
		/// <param name="outputXmlFile"></param>
		/// <returns>Indicates whether all work completed successfully</returns>
		public bool Analyze(string inputSgmFile, string outputXmlFile)
		{
            // Passes an empty bookmark path on; the result, and any exception, come straight from
            // the three-argument overload.
            return Analyze(inputSgmFile, outputXmlFile, string.Empty);
		}

        /// <summary>
        /// Wraps the three-argument Analyze, records a Status for each known exception type and
        /// returns statusDetails. Success is reported separately through the ref parameter, so
        /// callers need both values.
        /// </summary>
        public ILPAgreementStatusDetails Analyze(string inputFile, string outputFile, string bookmarkFile, ref bool result)
        {
            // Cleared first so result reads false whenever Analyze throws, because the assignment
            // below is skipped in that case.
            result = false;
            try
            {
                result = Analyze(inputFile, outputFile, bookmarkFile);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Each handler records a Status for its exception type and then rethrows. For
                // example, a missing input file arrives as FileNotFound from the inner Analyze and
                // leaves Status as AnalysisFailureMissingInputs.
                Status = AnalyzerStatus.AnalysisFailureOutputAccess;
                throw ex;
            }
            catch (FileNotFound ex)
            {
                Status = AnalyzerStatus.AnalysisFailureMissingInputs;
                throw ex;
            }
            catch (AESystemFileNotFoundException ex)
            {
                Status = AnalyzerStatus.AnalysisFailureModuleNotFound;
                throw ex;
            }
            catch (InvalidDocumentException)
            {
                // This is the one handled case that does not rethrow: execution falls through to
                // return statusDetails with result still false. If the exception came out of
                // worker.Analyze, the inner finally has already run SetLPAgreementStatus; Status
                // is then overwritten here afterwards.
                Status = AnalyzerStatus.ConversionFailureInvalidDocument;
            }
            catch (AnalyzerException ex)
            {
                // AnalyzerException types not matched by an earlier catch pass through unchanged
                // and leave Status as the inner Analyze last set it.
                throw ex;
            }
            catch (Exception)
            {
                // Any other exception marks Status as AnalysisFailure and the agreement as Fail.
                // The message field keeps whatever it held, and throw; rethrows with the original
                // stack trace.
                Status = AnalyzerStatus.AnalysisFailure;
				this.statusDetails.AgreementStatus = LPAgreementStatus.Fail;
                throw;
            }
            // Reached after a normal return, whether result is true or false, or after an
            // InvalidDocumentException.
            return statusDetails;
        }

        /// <summary>
        /// Method: Analyze
        /// </summary>
        /// <param name="inputFile"></param>
				/// <param name="outputFile"></param>
				/// <param name="bookmarkFile"></param>
        /// <returns></returns>
        public bool Analyze(string inputFile, string outputFile, string bookmarkFile)
        {
            // Reset before validation so a rejected input never reports the previous run's time.
            AnalysisTime = TimeSpan.Zero;
            bool isSuccess;
            // IsValidFile accepts only a non-empty path that File.Exists confirms; anything else
            // takes the else branch and ends in FileNotFound.
            if (IsValidFile(inputFile))
            {
                m_analysisTimeWatch.Reset();
                m_analysisTimeWatch.Start();
                Logger.Logger.Debug("Analyzer processing file: " + inputFile);
                Logger.Logger.Debug("Mode: " + Mode);
                Logger.Logger.Debug("Document Type: " + DocumentType);
                // Parameters are reloaded on every call, after logging and before the worker is
                // built. Values from the parameter source therefore replace matching properties a
                // caller set earlier, such as MultiLineInstrumentHeaders.
                ReadDealProofConfigParameters();
                // A caller-supplied original document path is kept. Otherwise, in comparison and
                // multiple-document modes, it is built from the input path with a .doc extension,
                // e.g. work\deal.sgm gives work\deal.doc. In other modes it stays empty.
                if (string.IsNullOrEmpty(OriginalDocumentFile))
                {
                    if (Mode == AnalyzerMode.ComparisonAnalysis || Mode == AnalyzerMode.MultipleDocumentAnalysis)
                    {
                        // The directory and file name are joined with a literal backslash
                        // separator.
                        OriginalDocumentFile = Path.GetDirectoryName(inputFile) + "\\" + Path.GetFileNameWithoutExtension(inputFile) + ".doc";
                    }
                }
                // The worker receives this Analyzer along with the three paths; a new one is built
                // for each call, so no worker state carries over between runs.
                worker = new AnalyzerWorker(this, inputFile, outputFile, bookmarkFile);

				//Run time pass down the Cross-reference Index
                if (Mode == AnalyzerMode.MultipleDocumentAnalysis)
                {
                    // The cross-reference index is pushed into the worker's workflow only in
                    // multiple-document analysis; in other modes this method does not set it.
                    worker.WorkFlow.CrossDocumentIndex = CrossReferenceIndex;
					  
                }
                // The try has no catch, so worker exceptions propagate to the caller, but the
                // finally block still records the outcome first.
                try
                {
                    worker.Analyze();
                    // A worker that returns normally with any status other than Success makes this
                    // call return false without an exception.
                    Status = worker.Status;
                    isSuccess = Status == AnalyzerStatus.Success;
					
                }
                finally
                {
                    // Runs even when worker.Analyze throws. Status is re-read from the worker, the
                    // timer is stopped and recorded, and OriginalDocumentFile is cleared so the
                    // next call derives its own .doc path instead of reusing this one.
                    Status = worker.Status;
                    m_analysisTimeWatch.Stop();
                    AnalysisTime = m_analysisTimeWatch.Elapsed;
                    OriginalDocumentFile = string.Empty;
				// Must follow the Status update above, because SetLPAgreementStatus chooses
				// between copying the worker's details and writing a generic failure based on
				// Status.
				SetLPAgreementStatus();
                }
            }
            else
            {
                // For an invalid input, Status and both statusDetails fields are filled before
                // throwing, so callers can read the reason. The message separates a null or empty
                // name from a path that does not exist.
                Status = AnalyzerStatus.AnalysisFailureMissingInputs;
				string statusMessage;
				if (string.IsNullOrEmpty(inputFile))
				{
					statusMessage = "File Name empty or null";
				}	
				else
				{
					statusMessage = "File: " + inputFile + " doesn't exist";
				}	
				statusDetails.AgreementStatusMessage = statusMessage;
				statusDetails.AgreementStatus = LPAgreementStatus.Fail;
				throw new FileNotFound(inputFile, statusMessage);
            }
            // Reached only when the worker ran without throwing; isSuccess was assigned inside the
            // try.
            Logger.Logger.DebugFormat("Complete: Status: {0} File: {1}", Status, inputFile);
            return isSuccess;
        }

		/// <summary>
		/// Copies the run's outcome into statusDetails. For Success or
		/// ConversionFailureInvalidDocument with a worker present, the workflow's own agreement
		/// status and message are copied, so a Success run can still report Fail if the workflow
		/// did. Any other status gives Fail with a message such as Analyzer status:
		/// AnalysisFailure.
		/// </summary>
		private void SetLPAgreementStatus()
		{
			if (Status == AnalyzerStatus.ConversionFailureInvalidDocument || Status == AnalyzerStatus.Success)
			{
				if (worker != null)
				{
					statusDetails.AgreementStatus = worker.WorkFlow.LPAgreementStatusDetails.AgreementStatus;
					statusDetails.AgreementStatusMessage = worker.WorkFlow.LPAgreementStatusDetails.AgreementStatusMessage;
					return;
				}
			}
			// Success with no worker falls past the first block and matches nothing here, leaving
			// the previous details untouched.
			if (Status != AnalyzerStatus.Success)
			{
				statusDetails.AgreementStatus = LPAgreementStatus.Fail;
				statusDetails.AgreementStatusMessage = "Analyzer status: " + Status.ToString();
			}
		}



		/// <summary>
		/// Method: Terminate
		/// </summary>
		/// <returns></returns>
		public bool Terminate()
		{
			// Performs no work and always reports true; it does not touch the worker or the timer.
			return true;
		}

		///<summary>
		/// Raises the process stage event
		///</summary>
		///<param name="args"></param>
		public virtual void OnProgressStageEventRaised(ProcessStageEventArgs args)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot cause a NullReferenceException.
			EventHandler<ProcessStageEventArgs> ev = ProcessStageEventRaised;
			if (ev != null)
			{
				// Handlers receive this Analyzer as the sender.
				ev(this, args);
			}
		}

		#endregion

		/// <summary>
		/// Gets the analyzer parameters instance, creating it if needed
		/// </summary>
		/// <returns>the instance</returns>
		private AnalyzerParameters GetAnalzyerParametersInstance()
		{
			// Creates the parameters singleton only when it is missing, so property accessors work
			// even when nothing created it earlier.
			if (AnalyzerParameters.Instance == null)
			{
				AnalyzerParameters.CreateInstance();
			}
			return AnalyzerParameters.Instance;
		}

		/// <summary>
		/// Gets the configuration instance, creating it if needed
		/// </summary>
		/// <returns>the instance</returns>
		private Configuration.Configuration GetConfigurationInstance()
		{
			// Same lazy pattern as the parameters getter, for the Configuration singleton.
			if (Configuration.Configuration.Instance == null)
			{
				Configuration.Configuration.CreateInstance();
			}
			return Configuration.Configuration.Instance;
		}

		/// <summary>
		/// Ccheck the file is valid or not.
		/// </summary>
		/// <param name="filePath">
		/// DOCX file Path
		/// </param>
		/// <returns>
		/// return whether the given file Path is valid or not.
		/// </returns>
		private bool IsValidFile(string filePath)
		{
			// A path that names a directory also fails, since File.Exists returns false for
			// directories.
			return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
		}

		/// <summary>
		/// To initialize the latest config parameter.
		/// </summary>
		private void InitializeConfigParameters()
		{
			// Both calls run on every construction, regardless of whether the instances already
			// exist.
			Configuration.Configuration.CreateInstance();
			AnalyzerParameters.CreateInstance();
		}

		/// <summary>
		/// Read Deal Proof and its User parameter and assign it to Analyzer properties.
		/// </summary>
		private void ReadDealProofConfigParameters()
		{
			// Values come from the source returned by AnalyzerParameter.ThreadInstance. Each
			// GetValue call takes a Section:Key name and a third argument written in the type the
			// setting uses: bool, int, the uint 1u, double or string.
			var configINI = AnalyzerParameter.ThreadInstance;
		    // These first four settings go through Analyzer's own properties, which write into
		    // Configuration, so they replace whatever a caller set on those properties before
		    // Analyze.
		    UKMultyPartScheduleStyle = AnalyzerParameter.GetValue(configINI, "Title Concatenation:UKMultyPartScheduleStyle", false);
            InterpretationDefinitionSection = AnalyzerParameter.GetValue(configINI, "Definition Identification:InterpretationDefinitionSection", false);
			RestoreDefSecTableProvisions = AnalyzerParameter.GetValue(configINI, "Definition Identification:RestoreDefSecTableProvisions", false);
			MultiLineInstrumentHeaders = AnalyzerParameter.GetValue(configINI, "Title Concatenation:MultiLineInstrumentHeaders", false);
			// Region must already be set on Configuration at this point; SetAERegion only maps it
			// to AERegion and reads no parameter.
			SetAERegion();
			var config = GetConfigurationInstance();
			// The remaining settings are written straight to Configuration, grouped by the Section
			// part of each key.
			config.DocumentAnalysis_SectionReferenceSpacing = AnalyzerParameter.GetValue(configINI, "Document Analysis:Section Reference Spacing", 1);
			config.DocumentAnalysis_SectionNumberPunctSpacing = AnalyzerParameter.GetValue(configINI, "Document Analysis:Section Number Punct Spacing", 2);
			config.DocumentAnalysis_DisambigRange = AnalyzerParameter.GetValue(configINI, "Document Analysis:Disambig Range", 21);
			config.DocumentAnalysis_DlmConsecutiveParaVariance = AnalyzerParameter.GetValue(configINI, "Document Analysis:Dlm Consecutive Para Variance", 600);

			config.DocumentAnalysis_closeParenStartsEmbeddedProv = AnalyzerParameter.GetValue(configINI, "Document Analysis:closeParenStartsEmbeddedProv", false);
			config.DocumentAnalysis_secNumPunctBracket = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctBracket", false);
			config.DocumentAnalysis_secNumPunctColon = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctColon", true);
			config.DocumentAnalysis_secNumPunctDash = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctDash", true);
			config.DocumentAnalysis_secNumPunctSlash = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctSlash", true);
			config.DocumentAnalysis_secNumPunctBackslash = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctBackslash", true);
			config.DocumentAnalysis_secNumPunctQuote = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctQuote", true);
			config.DocumentAnalysis_secNumPunctDblQuote = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctDblQuote", false);
			config.DocumentAnalysis_secNumPunctComma = AnalyzerParameter.GetValue(configINI, "Document Analysis:secNumPunctComma", false);
			config.DocumentAnalysis_checkNumerSequence = AnalyzerParameter.GetValue(configINI, "Document Analysis:checkNumerSequence", false);

			config.DocumentAnalysis_FlagStrandedFirst = AnalyzerParameter.GetValue(configINI, "Document Analysis:Flag Stranded First", false);
			config.DocumentAnalysis_MustCapitalize = AnalyzerParameter.GetValue(configINI, "Document Analysis:Must Capitalize", true);
			config.DocumentAnalysis_EquateSingularPlural = AnalyzerParameter.GetValue(configINI, "Document Analysis:Equate Singular-Plural", false);

			config.MakeFlags_dtlm = AnalyzerParameter.GetValue(configINI, "Make Flags:dtlm", true);

			config.DefinitionIdentification_DistanceToNextDTL = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceToNextDTL", 4);
			config.DefinitionIdentification_DistanceToIndCollJargon = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceToIndCollJargon", 10);
			config.DefinitionIdentification_MaximumDTLWords = AnalyzerParameter.GetValue(configINI, "Definition Identification:MaximumDTLWords", 8);
			config.DefinitionIdentification_DistanceJargonToSecRef = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceJargonToSecRef", 6);
			config.DefinitionIdentification_DistanceDTLRefToJargon = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceDTLRefToJargon", 5);
			config.DefinitionIdentification_DistanceJargonToStartOfSentence = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceJargonToStartOfSentence", 3);

			// In comparison and multiple-document modes both branches of the conditional yield
			// true, so InterpretationDefinitionSection ends true whatever value was read from the
			// parameters above.
			if (config.Mode == AnalyzerMode.ComparisonAnalysis || config.Mode == AnalyzerMode.MultipleDocumentAnalysis) {
				config.InterpretationDefinitionSection = InterpretationDefinitionSection ? InterpretationDefinitionSection : true;
			}

			config.CTIdentification_SecNumAtCTEnd = AnalyzerParameter.GetValue(configINI, "CT Identification:SecNumAtCTEnd", true);
			config.CTIdentification_SplitAtQtWithinNWords = AnalyzerParameter.GetValue(configINI, "CT Identification:SplitAtQtWithinNWords", 1u);
			config.CTIdentification_DashCTSpacing = AnalyzerParameter.GetValue(configINI, "CT Identification:DashCTSpacing", 1);
			config.CTIdentification_TextualReferenceDistance = AnalyzerParameter.GetValue(configINI, "CT Identification:TextualReferenceDistance", 1);
			config.CTIdentification_TextualReferenceChain = AnalyzerParameter.GetValue(configINI, "CT Identification:TextualReferenceChain", true);

			config.MakeFlags_punc = AnalyzerParameter.GetValue(configINI, "Make Flags:punc", true);

			config.TitleIdentification_MaxTitleContentWords = AnalyzerParameter.GetValue(configINI, "Title Identification:MaxTitleContentWords", 12);

			config.DocumentAnalysis_MaxWordsToAuthoringLawFirmIdentifyingJargon = AnalyzerParameter.GetValue(configINI, "Document Analysis:MaxWordsToAuthoringLawFirmIdentifyingJargon", 3);
			config.DocumentAnalysis_MaxWordsToAuthoringLawyerIdentifyingFlexEl = AnalyzerParameter.GetValue(configINI, "Document Analysis:MaxWordsToAuthoringLawyerIdentifyingFlexEl", 3);
			config.DocumentAnalysis_MaxProvisionsBackward = AnalyzerParameter.GetValue(configINI, "Document Analysis:MaxProvisionsBackward", 5);
			config.DocumentAnalysis_MaxNoticeProvisionLength = AnalyzerParameter.GetValue(configINI, "Document Analysis:MaxNoticeProvisionLength", 30);
			config.DocumentAnalysis_MinIfToProvisionLength = AnalyzerParameter.GetValue(configINI, "Document Analysis:MinIfToProvisionLength", 10);

			config.InstrumentIdentification_WordsInSmallProv = AnalyzerParameter.GetValue(configINI, "Instrument Identification:WordsInSmallProv", 10);

			config.InstrumentLetterandMemoSettings_DearMemoLineLength = AnalyzerParameter.GetValue(configINI, "Instrument Letter and Memo Settings:DearMemoLineLength", 6);

			config.InstrumentIdentification_MaxCappedTermDistanceFromParaStart = AnalyzerParameter.GetValue(configINI, "Instrument Identification:MaxCappedTermDistanceFromParaStart", 4);

			config.InstrumentIdentification_EmbeddedTitleDist = AnalyzerParameter.GetValue(configINI, "Instrument Identification:EmbeddedTitleDist", 10);

			config.SignatureIdentification_MaxSignOffLength = AnalyzerParameter.GetValue(configINI, "Signature Identification:MaxSignOffLength", 5);
			config.SignatureIdentification_MaxDistfromBottom = AnalyzerParameter.GetValue(configINI, "Signature Identification:MaxDistfromBottom", 15);

			config.SubInstrumentIdentification_ArticleProv = AnalyzerParameter.GetValue(configINI, "Sub-Instrument Identification:ArticleProv", 75);

			config.DocumentAnalysis_AddressJargonWords = AnalyzerParameter.GetValue(configINI, "Document Analysis:Address Jargon Words", 5);
			config.DocumentAnalysis_CityJargonWords = AnalyzerParameter.GetValue(configINI, "Document Analysis:City Jargon Words", 7);

			config.TextualSecRefIdentification_SecRefSpacing = AnalyzerParameter.GetValue(configINI, "Textual SecRef Identification:SecRefSpacing", 1);
			config.TextualSecRefIdentification_MaxParenSecRefWords = AnalyzerParameter.GetValue(configINI, "Textual SecRef Identification:MaxParenSecRefWords", 10);

			config.QuotationIdentification_DistToQuote = AnalyzerParameter.GetValue(configINI, "Quotation Identification:DistToQuote", 3);
			config.QuotationIdentification_MinLengthQuote = AnalyzerParameter.GetValue(configINI, "Quotation Identification:MinLengthQuote", 2);

			config.DefinitionIdentification_InDoubleQuotes = AnalyzerParameter.GetValue(configINI, "Definition Identification:InDoubleQuotes", false);

			config.MakeFlags_txtn = AnalyzerParameter.GetValue(configINI, "Make Flags:txtn", true);

			config.MakeFlags_incu = AnalyzerParameter.GetValue(configINI, "Make Flags:incu", true);

			config.DocumentAnalysis_MaxDistanceToWithCopyJargon = AnalyzerParameter.GetValue(configINI, "Document Analysis:MaxDistanceToWithCopyJargon", 8);

			config.IncompletionIdentification_MaxOpenIssueLength = AnalyzerParameter.GetValue(configINI, "Incompletion Identification:MaxOpenIssueLength", 5);
			config.IncompletionIdentification_MinWhiteSpaces = AnalyzerParameter.GetValue(configINI, "Incompletion Identification:MinWhiteSpaces", 5);

			config.GUI_MultiLineSeparator = AnalyzerParameter.GetValue(configINI, "GUI:Multi-Line Separator", string.Empty);
			config.UnpairedPunctuation_PunctProvision = AnalyzerParameter.GetValue(configINI, "Unpaired Punctuation:PunctProvisions", 2);
			config.TOCIdentification_TOCLongProv = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOCLongProv", 110);

			config.TitleConcatenation_MaxConcatProvTitles = AnalyzerParameter.GetValue(configINI, "Title Concatenation:MaxConcatProvTitles", 3);
			config.TitleConcatenation_MaxConcatProvAEWTitles = AnalyzerParameter.GetValue(configINI, "Title Concatenation:MaxConcatProvAEWTitles", 5);
		    // The same UKMultyPartScheduleStyle key read at the top is read again into a separate
		    // TitleConcatenation setting, so both settings receive the value of one key.
		    config.TitleConcatenation_UKMultyPartScheduleStyle = AnalyzerParameter.GetValue(configINI, "Title Concatenation:UKMultyPartScheduleStyle", false);

			config.DefinitionIdentification_DefinitionSection = AnalyzerParameter.GetValue(configINI, "Definition Identification:DefinitionSection", true);

			config.DataAccess_TOCShowAllLevels = AnalyzerParameter.GetValue(configINI, "Data Access:TOC Show All Levels", false);

			config.UnpairedPunctuation_LitHeaders = AnalyzerParameter.GetValue(configINI, "Unpaired Punctuation:LitHeaders", 10);

			config.DefinitionIdentification_NQDTLSupportTextParenLength = AnalyzerParameter.GetValue(configINI, "Definition Identification:NQDTLSupportTextParenLength", 5);
			config.DefinitionIdentification_DistanceToJargon = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceToJargon", 17);
			config.DefinitionIdentification_TabSpaces = AnalyzerParameter.GetValue(configINI, "Definition Identification:TabSpaces", 3);
			config.DefinitionIdentification_DistanceToCopulaFormula = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceToCopulaFormula", 1);
			config.DefinitionIdentification_StartRefClauseDist = AnalyzerParameter.GetValue(configINI, "Definition Identification:StartRefClauseDist", 1);
			config.DefinitionIdentification_ReferentialClauseDist = AnalyzerParameter.GetValue(configINI, "Definition Identification:ReferentialClauseDist", 8);
			config.DefinitionIdentification_MaxLengthCollIndParenDTL = AnalyzerParameter.GetValue(configINI, "Definition Identification:MaxLengthCollIndParenDTL", 8);
			config.DefinitionIdentification_MaxLengthParenDTL = AnalyzerParameter.GetValue(configINI, "Definition Identification:MaxLengthParenDTL", 3);
			config.DefinitionIdentification_AuxiliaryVerbDist = AnalyzerParameter.GetValue(configINI, "Definition Identification:AuxiliaryVerbDist", 1);
			config.DefinitionIdentification_SplitAuxVerbDist = AnalyzerParameter.GetValue(configINI, "Definition Identification:SplitAuxVerbDist", 10);
			config.DefinitionIdentification_DistanceToThereof = AnalyzerParameter.GetValue(configINI, "Definition Identification:DistanceToThereof", 1);
			config.DefinitionIdentification_QTDist1 = AnalyzerParameter.GetValue(configINI, "Definition Identification:QTDist1", 10);
			config.DefinitionIdentification_QTDist2 = AnalyzerParameter.GetValue(configINI, "Definition Identification:QTDist2", 250);
			config.DefinitionIdentification_TextualReferenceDistance = AnalyzerParameter.GetValue(configINI, "Definition Identification:TextualReferenceDistance", 1);
			config.DefinitionIdentification_DTLParenLength = AnalyzerParameter.GetValue(configINI, "Definition Identification:DTLParenLength", 5);
			config.DefinitionIdentification_TextualReferenceChain = AnalyzerParameter.GetValue(configINI, "Definition Identification:TextualReferenceChain", true);

			config.DefinitionText_MaxLengthofDefText = AnalyzerParameter.GetValue(configINI, "Definition Text:MaxLength of DefText", 8);
			config.DefinitionText_MaxLengthSecondaryDefText = AnalyzerParameter.GetValue(configINI, "Definition Text:MaxLengthSecondaryDefText", 4);
			config.DefinitionText_SecondaryDefTextFollowingParen = AnalyzerParameter.GetValue(configINI, "Definition Text:SecondaryDefTextFollowingParen", true);

			config.CoverPageIdentification_CoverPageMinProvsInPage = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMinProvsInPage", 3);
			config.CoverPageIdentification_CoverPageMaxProvsInPage = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMaxProvsInPage", 20);
			config.CoverPageIdentification_CoverPageMaxAllowedCenteredLines = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMaxAllowedCenteredLines", 38);
			// The percentage defaults in this block are written as fractions, such as 0.8, not as
			// whole numbers like 80.
			config.CoverPageIdentification_CoverPageMaxAllowedPercentageCenteredLines = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMaxAllowedPercentageCenteredLines", 0.8);
			config.CoverPageIdentification_CoverPageCharsInShortProv = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageCharsInShortProv", 110);
			config.CoverPageIdentification_CoverPageMinPercentShortProvs = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMinPercentShortProvs", 0.85);
			config.CoverPageIdentification_CoverPageMaxPercentNumberedProvs = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMaxPercentNumberedProvs", 0.4);
			config.CoverPageIdentification_CoverPageMaxPercentNumberEndingProvs = AnalyzerParameter.GetValue(configINI, "Cover Page Identification:CoverPageMaxPercentNumberEndingProvs", 0.4);

			config.TOCIdentification_TOCConsecutivePds = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOCConsecutivePds", 21);
			config.TOCIdentification_TOCLongProvSuppl = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOCLongProvSuppl", 120);
			config.TOCIdentification_TOCPercentShort = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOC%Short", 0.8);
			config.TOCIdentification_TOCPercentShortSuppl = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOC%ShortSuppl", 0.66);
			config.TOCIdentification_TOCPercentSecJarg = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOC%SecJarg", 0.5);
			config.TOCIdentification_TOCPercentNumbered = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOC%Numbered", 0.6);
			config.TOCIdentification_TOCPercentPgNumbered = AnalyzerParameter.GetValue(configINI, "TOC Identification:TOC%PgNumbered", 0.6);

			config.NoticeSectionIdentification_NoticeMinPercentShortProvs = AnalyzerParameter.GetValue(configINI, "Notice Section Identification:NoticeMinPercentShortProvs", 0.1);

			config.DraftLines_DraftLength = AnalyzerParameter.GetValue(configINI, "Draft Lines:DraftLength", 2);

			config.SignatureIdentification_TooLongSigSec = AnalyzerParameter.GetValue(configINI, "Signature Identification:TooLongSigSec", 1);

			//The below code will create/initilize the TOC Identification Configuration Settings based on RomanPageNumber
			config.TOCIdentification_TOCMaxPercentNumberedProvsWhenRomanPage = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMax%NumberedProvWhenRomanPg", 0.6);
			config.TOCIdentification_TOCMaxPercentNumberEndingProvsWhenRomanPage = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMax%NumberedEndingProvsWhenRomanPg", 0.6);
			config.TOCIdentification_TOCMinPercentShortProvsWhenRomanpage = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMin%ShortProvsWhenRomanpage", 0.8);
			config.TOCIdentification_TOCMinPercentShortProvsSupplRomanPage = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMin%ShortProvsSupplRomanPage", 0.66);
			config.TOCIdentification_TOCMinSectionWordProvsWhenRomanPage = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMinSectionWordProvsWhenRomanPage", 0.5);
			config.TOCIdentification_TOCMinPercentProvsWithSectionNumbers = AnalyzerParameter.GetValue(configINI, "TOC Identification With RomanPageNumber:TOCMin%ProvsWithSectionNumbers", 0.5);

			//The below code will create/initilize the Schedules Identification Configuration Settings based on RomanPageNumber.
			config.SchedulesIdentification_SchedulesMinPercentProvsWithSectionNumbers = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%ProvsWithSectionNumbers", 0.5);
			// The Schedules settings likewise keep separate limits for pages with and without
			// Roman numbering, e.g. 20 versus 15 provisions per page.
			config.SchedulesIdentification_SchedulesRomanPageLongProvSuppl = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:SchedulesLongProvSuppl", 130);
			config.SchedulesIdentification_SchedulesRomanPagePercentShort = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%Short", 0.9);
			config.SchedulesIdentification_SchedulesRomanPagePercentShortSuppl = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%ShortSuppl", 0.77);
			config.SchedulesIdentification_SchedulesRomanPagePercentSecJarg = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%SecJarg", 0.6);
			config.SchedulesIdentification_SchedulesRomanPagePercentNumbered = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%Numbered", 0.7);
			config.SchedulesIdentification_SchedulesRomanPagePercentPgNumbered = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%PgNumbered", 0.7);
			config.SchedulesIdentification_SchedulesRomanPageLongProv = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:SchedulesLongProv", 120);
			config.SchedulesIdentification_SchedulesRomanPageMinPercentProvsWithSectionNumbers = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:Schedules%ProvsWithSectionNumberswithRoman", 0.6);
			config.SchedulesIdentification_SchedulesMaxProvsInPage = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:SchedulesMaxProvsInPagewithoutRoman", 15);
			config.SchedulesIdentification_SchedulesRomanPageMaxProvsInPage = AnalyzerParameter.GetValue(configINI, "Schedules Identification with RomanPageNumber:SchedulesMaxProvsInPagewithRoman", 20);

			//If mode is Ae then override the config parameters
			if (config.Mode == AnalyzerMode.ComparisonAnalysis || config.Mode == AnalyzerMode.MultipleDocumentAnalysis)
			{
				// Only comparison and multiple-document modes read these three flags and update
				// the static Document flags. In other modes, Document.SuppressDateFlags and
				// SuppressCrossRefFlags keep whatever value they last held, possibly from an
				// earlier run.
				config.MakeFlags_date = AnalyzerParameter.GetValue(configINI, "Make Flags:date", true);
				config.MakeFlags_sign = AnalyzerParameter.GetValue(configINI, "Make Flags:sign", true);
				config.MakeFlags_crse = AnalyzerParameter.GetValue(configINI, "Make Flags:crse", true);
				// Each suppression flag is reset to false before its check, so a run with the flag
				// enabled clears a suppression left by an earlier run. MakeFlags_sign is read
				// above but has no matching Document flag here.
				Document.Document.SuppressDateFlags = false;
				if (!config.MakeFlags_date)
				{
					Document.Document.SuppressDateFlags = true;
				}
				Document.Document.SuppressCrossRefFlags = false;
				if (!config.MakeFlags_crse)
				{
					Document.Document.SuppressCrossRefFlags = true;
				}
			}
		}

		/// <summary>
		/// To set the AEregion based on the locale.
		/// the default region is "US" or "English-US"
		/// </summary>
		private void SetAERegion()
		{
			// Matching is exact and case-sensitive: US and UK are bare codes while the others need
			// the en- prefix. So en-US, en-GB, any other value or a null Region reach the default
			// and map to US.
			switch (Configuration.Configuration.Instance.Region)
			{
				case "US":
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.US;
					break;
				case "en-AU":
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.AU;
					break;
				case "en-CA":
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.CA;
					break;
				case "en-NZ":
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.NZ;
					break;
				case "UK":
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.UK;
					break;
				default:
					Configuration.Configuration.Instance.AERegion = AnalyzerRegion.US;
					break;
			}
		}
	}
}
