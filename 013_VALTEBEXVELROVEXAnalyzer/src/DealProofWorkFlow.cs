/*
 * Deal proof output, built like the cross-reference workflow but also passing the analyzer's
 * OutputFormat to the base as DataFormat, replacing the Xml default.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class DealProofWorkFlow : DocumentWorkFlow
    {
        public DealProofWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile, string bookmarkFile, string originalDocumentFilename)
            : base(inputFile, outputFile, bookmarkFile, originalDocumentFilename, analyzer.OutputFormat)
        {
            // The base call reads analyzer.OutputFormat directly, so a null analyzer fails before
            // this assignment is reached.
            Analyzer = analyzer;

            m_parser = new SGMParser(this);

            m_writer = new DealProofWriter(this);
        }
    }
}
