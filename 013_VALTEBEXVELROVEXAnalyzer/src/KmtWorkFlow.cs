/*
 * Parses with SGMParser, writes with KmtWriter and runs the base stages unchanged; with no
 * original file passed, OriginalDocumentFile stays empty.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class KmtWorkFlow : DocumentWorkFlow
    {
        public KmtWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile, string bookmarkFile)
            : base(inputFile, outputFile, bookmarkFile)
        {
            this.Analyzer = analyzer;

            m_parser = new SGMParser(this);
            m_writer = new KmtWriter(this);
        }
    }
}
