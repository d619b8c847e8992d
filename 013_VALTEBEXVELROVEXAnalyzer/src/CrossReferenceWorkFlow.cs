/*
 * Cross-reference output: SGMParser input and CrossReferenceWriter output. It keeps all base
 * stages, including structure building and proofing, and passes the original document file name to
 * the base.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class CrossReferenceWorkFlow : DocumentWorkFlow
    {
        public CrossReferenceWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile, string bookmarkfile, string originalDocumentFilename)
            : base(inputFile, outputFile, bookmarkfile, originalDocumentFilename)
        {
            this.Analyzer = analyzer;

            m_parser = new SGMParser(this);
            m_writer = new CrossReferenceWriter(this);
        }
    }
}
