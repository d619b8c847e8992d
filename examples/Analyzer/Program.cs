// The caller's part of the analyzer (IAnalyzer is a library; its host is not in this project).
// Usage (in the output folder): mono AnalyzerExample.exe <mode> <input.sgm> <output.xml> [bookmark file] [json]
//   mode: KMT, DealProof, GSI, CrossReference, CriticalItems, ParserDiagnostics
using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace AnalyzerExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            var analyzer = new VALTEBEX.VELROVEX.Analyzer.Analyzer
            {
                JargonDirectory = Path.Combine(home, "data", "jargon"),
                ParametersFile = Path.Combine(home, "data", "parameters.ini"),
                TemporaryFileDirectory = Path.GetTempPath(),
                Mode = (AnalyzerMode)Enum.Parse(typeof(AnalyzerMode), args[0], true),
                OutputFormat = args.Length > 4 && args[4] == "json" ? AnalysisDataFormat.Json : AnalysisDataFormat.Xml
            };
            bool done = analyzer.Analyze(Path.GetFullPath(args[1]), Path.GetFullPath(args[2]), args.Length > 3 ? Path.GetFullPath(args[3]) : string.Empty);
            Console.WriteLine("Status: " + analyzer.Status + ", time: " + analyzer.AnalysisTime);
            return done ? 0 : 1;
        }
    }
}
