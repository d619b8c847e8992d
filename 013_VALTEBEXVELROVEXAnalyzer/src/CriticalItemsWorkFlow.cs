/*
 * Parses the input with SGMParser and writes it with CriticalItemsWriter, skipping structure
 * building and proofing; the base receives an empty bookmark file.
 */
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Parser;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers;

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class CriticalItemsWorkFlow : DocumentWorkFlow
    {
        public CriticalItemsWorkFlow(IAnalyzer analyzer, string inputFile, string outputFile)
            : base(inputFile, outputFile, string.Empty)
        {
            Analyzer = analyzer;

            m_parser = new SGMParser(this);
            m_writer = new CriticalItemsWriter(this);
        }

        /// <summary>
        /// Left empty, so MakeStructure is never called and the writer gets the document as parsed.
        /// </summary>
        public override void Analyze()
        {
        }

        public override void Proof()
        {
            // We dont need propagated titles for CriticalItems Extraction
        }
    }
}
