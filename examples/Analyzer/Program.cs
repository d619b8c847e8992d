// The caller's part of the analyzer (IAnalyzer is a library; its host is not in this project).
// Usage (in the output folder): mono AnalyzerExample.exe <mode> <input.sgm> <output.xml> [bookmark file] [name=value ...]
//   mode: KMT, DealProof, GSI, CrossReference, CriticalItems, ParserDiagnostics
//   names: format=Xml|Json, jargon=<dir>, parameters=<ini>, user=<ini>, temp=<dir>
//   (defaults: data/jargon, data/parameters.ini and data/temp with the phrase files, beside the program)
using System;
using System.IO;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace AnalyzerExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var named = args.Skip(3).Where(a => a.Contains("=")).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
            Func<string, string, string> arg = (name, otherwise) => named.TryGetValue(name, out string value) ? Path.GetFullPath(value) : otherwise;
            string bookmarkFile = args.Skip(3).FirstOrDefault(a => !a.Contains("="));
            var analyzer = new VALTEBEX.VELROVEX.Analyzer.Analyzer
            {
                JargonDirectory = arg("jargon", Path.Combine(home, "jargon")),
                ParametersFile = arg("parameters", Path.Combine(home, "parameters.ini")),
                TemporaryFileDirectory = arg("temp", Path.Combine(home, "temp")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, // names are appended to it
                Mode = (AnalyzerMode)Enum.Parse(typeof(AnalyzerMode), args[0], true),
                OutputFormat = named.ContainsKey("format") ? (AnalysisDataFormat)Enum.Parse(typeof(AnalysisDataFormat), named["format"], true) : AnalysisDataFormat.Xml
            };
            if (named.ContainsKey("user"))
                analyzer.DPUserParametersFile = arg("user", null);
            bool done = analyzer.Analyze(Path.GetFullPath(args[1]), Path.GetFullPath(args[2]), bookmarkFile == null ? string.Empty : Path.GetFullPath(bookmarkFile));
            Console.WriteLine("Status: " + analyzer.Status + ", time: " + analyzer.AnalysisTime);
            return done ? 0 : 1;
        }
    }
}
