/*
 * Runs one document through the workflow that DocumentWorkFlowFactory picks for the analyzer's
 * mode. Analyze drives the stages in a fixed order: Initialize, Parse, Analyze, Proof,
 * WriteResults, then Terminate. It times each stage and brackets the run with Start and End stage
 * events. A failure skips the remaining stages, is mapped to an AnalyzerStatus and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Threading;

using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Diagnostics;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

using VALTEBEX.VELROVEX.Analyzer.Parser;

namespace VALTEBEX.VELROVEX.Analyzer {
	public class AnalyzerWorker {
		private Analyzer m_analyzer = null;
		private IDocumentWorkflow m_documentWorkFlow = null;
		/// <summary>
		/// Only the catch blocks in Analyze change this, so a run that completes leaves it at None.
		/// </summary>
		private AnalyzerStatus m_status = AnalyzerStatus.None;
		
		private string m_inputFile = string.Empty;
		private string m_outputFile = string.Empty;
		private string m_bookmarkFile = string.Empty;

		public AnalyzerStatus Status {
			get {
				return m_status;
			}
		}

		public string InputFile {
			get {
				return m_inputFile;
			}
		}

		public IDocumentWorkflow WorkFlow {
			get {
				return m_documentWorkFlow;
			}
		}

		/// <summary>
		/// The factory throws InvalidOperationException for an unsupported mode, so construction
		/// fails before any stage can run.
		/// </summary>
		public AnalyzerWorker( Analyzer analyzer, string inputFile, string outputFile, string bookmarkFile ) {
			m_analyzer = analyzer;
			m_inputFile = inputFile;
			m_outputFile = outputFile;
			m_bookmarkFile = bookmarkFile;

			m_documentWorkFlow = DocumentWorkFlowFactory.Create( analyzer, inputFile, outputFile, bookmarkFile );
		}

		public void Analyze() {
			try {
				WorkFlow.SendEvent( new ProcessStageEventArgs( ProcessingStage.Start, 0 ) );
				// Each stage restarts the clock. The metric gets seconds as a double and the
				// console gets the TimeSpan, so a 1.5 second parse logs 1.5 and prints
				// 00:00:01.5000000.
				DateTime startTime = DateTime.Now;
				WorkFlow.Initialize();
				Logger.Logger.PerformanceMetric( "Initialize", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "Initialize   - Total Time taken:{0}", ( DateTime.Now - startTime ) );

				startTime = DateTime.Now;
				WorkFlow.Parse();
				Logger.Logger.PerformanceMetric( "Parse", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "Parse        - Total Time taken:{0}", ( DateTime.Now - startTime ) );

				startTime = DateTime.Now;
				WorkFlow.Analyze();
				Logger.Logger.PerformanceMetric( "Analyze", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "Analyze      - Total Time taken:{0}", ( DateTime.Now - startTime ) );

				startTime = DateTime.Now;
				WorkFlow.Proof();
				Logger.Logger.PerformanceMetric( "Proof", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "Proof        - Total Time taken:{0}", ( DateTime.Now - startTime ) );

				startTime = DateTime.Now;
				WorkFlow.WriteResults();
				Logger.Logger.PerformanceMetric( "WriteResults", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "WriteResults - Total Time taken:{0}", ( DateTime.Now - startTime ) );

				startTime = DateTime.Now;
				WorkFlow.Terminate();
				Logger.Logger.PerformanceMetric( "Terminate", ( DateTime.Now - startTime ).TotalSeconds );
				Console.WriteLine( "Terminate    - Total Time taken:{0}", ( DateTime.Now - startTime ) );
			} catch ( ThreadAbortException ) {
				// A thread abort is treated as a timeout: Status becomes Timeout and the caller
				// receives a new TimeoutException instead of the abort.
				m_status = AnalyzerStatus.Timeout;
				throw new TimeoutException();
			} catch ( InvalidDocumentException ) {
				m_status = AnalyzerStatus.InvalidDocument;
				throw;
			} catch ( TimeoutException ) {
				m_status = AnalyzerStatus.Timeout;
				throw;
			} catch ( UnauthorizedAccessException ) {
				m_status = AnalyzerStatus.NoAccess;
				throw;
			} catch ( FileNotFound ) {
				m_status = AnalyzerStatus.FileNotFound;
				throw;
			} catch ( AnalyzerException ) {
				// Other AnalyzerException types pass through with Status unchanged; the catches
				// ahead of this one have already set a status for their own types.
				throw;
			} catch ( Exception ex ) {
				// Unexpected exceptions reach the event log only when the analyzer enables it;
				// they set Exception status and are logged before the rethrow.
				if ( m_analyzer.IsEventLogWritingEnabled ) {
					VALTEBEX.VELROVEX.Analyzer.EventViewer.writeLogEntry( EventLogEntryType.Information, ex.Message + "\n" + ex.StackTrace );
				}

				m_status = AnalyzerStatus.Exception;
				Logger.Logger.Error( "Analyzer exception. Status: " + ex.Message );
				Logger.Logger.ErrorFormat( "Stack Trace \r\n {0}", ex.StackTrace );
				throw;

			} finally {
				// Runs on success or failure: it resets the shared Jargons encoder and then sends
				// the End event.
				Jargons.Instance.ResetEncoder();
				// Remove zombie process - so, we make sure we clear the resources now.
				if ( m_analyzer.Mode == AnalyzerMode.Dealproof || m_analyzer.Mode == AnalyzerMode.CrossReferenceOutput ) {
					// A full collection with pending finalizers is forced only in the two modes
					// whose Terminate releases the document.
					GC.Collect();
					GC.WaitForPendingFinalizers();
				}
				WorkFlow.SendEvent( new ProcessStageEventArgs( ProcessingStage.End, 0 ) );
			}
		}	

		/// <summary>
		/// Runs only the workflow's Terminate and the End event, with no other stage and no status
		/// change.
		/// </summary>
		public void Terminate() {
			WorkFlow.Terminate();
			WorkFlow.SendEvent( new ProcessStageEventArgs( ProcessingStage.End , 0 ) );
		}
	}
}
