/*
 * Parses with SGMParser, writes with GSIWriter and keeps all base stages.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class GSIWorkFlow : DocumentWorkFlow
    {
        public GSIWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile, string bookmarkFile)
            : base(inputFile, outputFile, bookmarkFile)
        {
            this.Analyzer = analyzer;

            m_parser = new SGMParser(this);
            // The writer reads AnalyzerDocumentType through Analyzer, so the assignment above must
            // come first.
            m_writer = new GSIWriter(this, this.Analyzer.AnalyzerDocumentType);
        }
    }
}
