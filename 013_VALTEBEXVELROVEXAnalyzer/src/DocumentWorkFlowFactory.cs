/*
 * Maps the analyzer's Mode to the matching workflow and records the mode in the static
 * Document.AnalyzerMode, which all Document instances share. Each successful call overwrites that
 * value.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer {
	public class DocumentWorkFlowFactory {
		public static IDocumentWorkflow Create( Analyzer analyzer, string inputFile, string outputFile, string bookmarkFile ) {
			IDocumentWorkflow workflow = null;

			// Modes are tested in order. The static mode is set after the workflow's constructor,
			// so the constructor runs while it still holds the previous value.
			if ( analyzer.Mode == AnalyzerMode.KMTOutput ) {
				workflow = new KmtWorkFlow( analyzer, inputFile, outputFile, bookmarkFile );
				Document.Document.AnalyzerMode = AnalyzerMode.KMTOutput;
			} else if ( analyzer.Mode == AnalyzerMode.Dealproof ) {
				workflow = new DealProofWorkFlow( analyzer, inputFile, outputFile, bookmarkFile, analyzer.OriginalDocumentFile );
				Document.Document.AnalyzerMode = AnalyzerMode.Dealproof;
			} else if ( analyzer.Mode == AnalyzerMode.GSIOutput ) {
				workflow = new GSIWorkFlow( analyzer, inputFile, outputFile, bookmarkFile );
				Document.Document.AnalyzerMode = AnalyzerMode.GSIOutput;
			} else if ( analyzer.Mode == AnalyzerMode.Criticalitems) {
				// CriticalItems and ParserDiagnostics get no bookmark file; DealProof and
				// CrossReference also receive analyzer.OriginalDocumentFile.
				workflow = new CriticalItemsWorkFlow( analyzer, inputFile, outputFile );
				Document.Document.AnalyzerMode = AnalyzerMode.Criticalitems;
			} else if ( analyzer.Mode == AnalyzerMode.CrossReferenceOutput ) {
				workflow = new CrossReferenceWorkFlow( analyzer, inputFile, outputFile, bookmarkFile, analyzer.OriginalDocumentFile );
				Document.Document.AnalyzerMode = AnalyzerMode.CrossReferenceOutput;
			} else if ( analyzer.Mode == AnalyzerMode.Parserdiagnostics ) {
				workflow = new ParserDiagnosticsWorkFlow( analyzer, inputFile, outputFile );
				Document.Document.AnalyzerMode = AnalyzerMode.Parserdiagnostics;
			} else {
				// Any other mode throws here, leaving the static mode unchanged.
				throw new InvalidOperationException( "Unsupported analyzer mode specified" );
			}

			return workflow;
		}
	}
}
