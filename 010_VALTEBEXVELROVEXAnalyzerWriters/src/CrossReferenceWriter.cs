/*
 * Produces cross-reference results by sending the CreatingCriticalItems stage event and then
 * passing the work to a DealProofWriter built from the same workflow. A null document writes
 * nothing and sends no event.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    public class CrossReferenceWriter : IAnalysisFileWriter
    {
        private IDocumentWorkflow m_workflow;
        private DealProofWriter m_baseWriter;

        private string m_originalDocName = String.Empty;

        public CrossReferenceWriter(IDocumentWorkflow workFlow)
        {
            m_workflow = workFlow;
            m_baseWriter = new DealProofWriter(workFlow);

            m_originalDocName = workFlow.OriginalDocumentFile;
        }

        public void WriteResults(IDocument document, string resultsFile)
        {
            if (document != null)
            {
                m_workflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.CreatingCriticalItems));
                // The cast throws for any IDocument that is not Document.Document, and it does so
                // before anything is written.
                Document.Document workingDoc = (Document.Document)document;

                // The document is passed on uncast, and the output format is whatever
                // DealProofWriter produces.
                m_baseWriter.WriteResults(document, resultsFile);
            }
        }
    }
}
