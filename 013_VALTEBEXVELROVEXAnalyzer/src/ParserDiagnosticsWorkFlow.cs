/*
 * Only parses and writes the parse result with ParserXmlWriter, with no bookmark file. Analyze and
 * Proof are emptied, so no structure is built and MaxBMNumberExceeded is not updated.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class ParserDiagnosticsWorkFlow : DocumentWorkFlow
    {
        public ParserDiagnosticsWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile)
            : base(inputFile, outputFile, string.Empty)
        {
            Analyzer = analyzer;

            m_parser = new SGMParser(this);
            m_writer = new ParserXmlWriter(this);
        }

        public override void Analyze()
        {
        }

        public override void Proof()
        {
        }
    }
}
