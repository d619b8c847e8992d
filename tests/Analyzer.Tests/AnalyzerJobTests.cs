/*
 * Runs the analyzer end to end, the way a caller sets it up, and checks the XML it writes by
 * XPath. NewAnalyzer sets the jargon directory and parameters file, gives the analyzer a fresh
 * temporary folder seeded with the files from data/temp, and sets the mode. Run then analyzes a
 * shipped sample or a path to SGM text written by the test, asserts success and loads the result.
 * Provisions wraps bare paragraphs in an sgm element and runs ParserDiagnostics on them. NewDir,
 * NewAnalyzer and Texts are internal so that AnalyzerRuleTests can reuse them through a static
 * using.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Utility.MergeXml;
using Xunit;
using AnalyzerClass = VALTEBEX.VELROVEX.Analyzer.Analyzer;

// The analyzer keeps its jargon, configuration and document in process-wide singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Analyzer.Tests
{
    /// <summary>The analyzer's jobs through Analyzer.Analyze, on the data and samples that ship with 013 and 019.</summary>
    public class AnalyzerJobTests
    {
        /// <summary>
        /// Computed once, when the class is first used. If no ancestor folder holds
        /// 013_VALTEBEXVELROVEXAnalyzer, FindRoot climbs to the drive root, where
        /// Path.GetDirectoryName gives null and Path.Combine throws. Every test in the class then
        /// fails with a TypeInitializationException.
        /// </summary>
        internal static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Walks upward one parent at a time from the test binaries' folder, for example from
        /// bin\Debug up to the checkout folder, and stops at the first folder holding
        /// 013_VALTEBEXVELROVEXAnalyzer.
        /// </summary>
        static string FindRoot(string dir) =>
            Directory.Exists(Path.Combine(dir, "013_VALTEBEXVELROVEXAnalyzer")) ? dir : FindRoot(Path.GetDirectoryName(dir));

        /// <summary>
        /// Data("sample") is the folder of sample contracts and Data("temp") holds the files copied
        /// into each analyzer's temporary folder.
        /// </summary>
        static string Data(string name) => Path.Combine(Root, "013_VALTEBEXVELROVEXAnalyzer", "data", name);

        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) makes each folder unique, so no two
        /// runs share inputs or outputs. The folders are not deleted afterwards.
        /// </summary>
        internal static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "anajob_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>An analyzer set up as a caller does: jargon, parameters, a temporary folder with the phrase files, mode.</summary>
        internal static AnalyzerClass NewAnalyzer(AnalyzerMode mode, string jargon = null)
        {
            // Each analyzer gets its own copy of every file in data/temp, so nothing a run writes
            // to its temporary folder reaches another test.
            string temp = NewDir();
            foreach (string file in Directory.GetFiles(Data("temp")))
                File.Copy(file, Path.Combine(temp, Path.GetFileName(file)));
            // Properties are set in the order written. HarmlessMistakes expects
            // AESystemFileNotFoundException from this construction when the jargon folder has no
            // jargon.enc, so setting these properties can throw.
            return new AnalyzerClass
            {
                JargonDirectory = jargon ?? Path.Combine(Root, "019_VALTEBEXVELROVEXAnalyzerJargon", "data", "jargon"),
                ParametersFile = Data("parameters.ini"),
                TemporaryFileDirectory = temp,
                Mode = mode
            };
        }

        /// <summary>
        /// The output is named after the mode, e.g. DealProof.xml, in its own new folder. Even with
        /// Json format the XML file at output is loaded; the JSON is read beside it through
        /// Path.ChangeExtension. An empty bookmarkFile is passed as it stands.
        /// </summary>
        static XmlDocument Run(AnalyzerMode mode, string sample, out string output, string bookmarkFile = "", AnalysisDataFormat format = AnalysisDataFormat.Xml)
        {
            AnalyzerClass analyzer = NewAnalyzer(mode);
            analyzer.OutputFormat = format;
            // Path.Combine returns its second argument unchanged when that argument is already
            // rooted. A test may therefore pass a full path to SGM it wrote itself instead of a
            // sample name.
            output = Path.Combine(NewDir(), mode + ".xml");
            Assert.True(analyzer.Analyze(Path.Combine(Data("sample"), sample), output, bookmarkFile));
            Assert.Equal(AnalyzerStatus.Success, analyzer.Status);
            var xml = new XmlDocument();
            xml.Load(output);
            return xml;
        }

        /// <summary>The parser's provisions (ParserDiagnostics) of SGM paragraphs (pages marked in them as 037 writes them), in a &lt;provisionList&gt;.</summary>
        static XmlDocument Provisions(string sgm)
        {
            // The paragraphs go between an <sgm> line and a </sgm> line. The two-argument Analyze
            // passes no bookmark file. Unlike Run, the Status is not checked here.
            string dir = NewDir(), input = Path.Combine(dir, "doc.sgm"), output = Path.Combine(dir, "doc.xml");
            File.WriteAllText(input, "<sgm>\n" + sgm + "\n</sgm>\n");
            Assert.True(NewAnalyzer(AnalyzerMode.ParserDiagnostics).Analyze(input, output));
            var xml = new XmlDocument();
            xml.Load(output);
            return xml;
        }

        /// <summary>
        /// The xpath is evaluated against the node given, so a clause node can serve as context for
        /// a relative path. Results come in document order, trimmed, and an empty array means
        /// nothing matched.
        /// </summary>
        internal static string[] Texts(XmlNode xml, string xpath) =>
            xml.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText.Trim()).ToArray();

        [Fact]
        public void DealProofJob_WritesProfileOutlineTermsAndFlags_BookmarksAndJson()
        {
            string bookmarks = Path.Combine(NewDir(), "loan.bm");
            // Json output plus a bookmark path exercise the options that the other jobs leave at
            // their defaults.
            XmlDocument xml = Run(AnalyzerMode.DealProof, "loan.sgm", out string output, bookmarks, AnalysisDataFormat.Json);

            Assert.Equal("LOAN AGREEMENT", xml.SelectSingleNode("/file/document[@type='main']/title").InnerText);
            Assert.Contains("State of New York", Texts(xml, "/file/document/documentProfile/governingLawList/party/partyName"));
            // Numbering hierarchy: "1.1" sits one level below "1.".
            Assert.Equal("2", xml.SelectSingleNode("/file/document/outline/item[title='1. DEFINITIONS']/@level").Value);
            Assert.Equal("3", xml.SelectSingleNode("/file/document/outline/item[title='1.1 Defined Terms.']/@level").Value);
            string[] terms = Texts(xml, "/file/document/definedTermList/definedTerm/title");
            // Both definition forms: "Loan" means ..., and ... (the "Borrower").
            Assert.Subset(terms.ToHashSet(), new[] { "Loan", "Business Day", "Maturity Date", "Borrower", "Lender" }.ToHashSet());
            Assert.Contains("Loan", Texts(xml, "/file/document/definedTermList/definedTerm[title='Loan']/dt_instanceList/dt_instance/title"));
            Assert.Equal("January 15, 2020", xml.SelectSingleNode("/file/document/documentProfile/docDate").InnerText);
            // The expected description has two spaces after the colon and must match the text
            // exactly.
            Assert.Contains("UNDEFINED:  Prepayment Fee", Texts(xml, "/file/document/flagList/definedTerm/item[@flagType='undf']/description"));
            // The reference to the missing section 4.5 is an invalid cross-reference; the one to 2.1 finds its section.
            Assert.Equal("icr", xml.SelectSingleNode("/file/document/crossSecFlagList/crossSecFlag[title='Section 4.5.']/@refType").Value);
            // A cross-reference that finds its section carries no refType attribute at all, so the
            // attribute node is null rather than empty.
            Assert.Null(xml.SelectSingleNode("/file/document/crossSecFlagList/crossSecFlag[title='Section 2.1']/@refType"));
            Assert.True(File.Exists(bookmarks));
            // The JSON result is written beside the XML with the same name and a .json extension.
            string json = File.ReadAllText(Path.ChangeExtension(output, ".json"));
            Assert.Contains("\"results\":{", json);
            Assert.Contains("\"name\":\"Defined Term Discrepancies\"", json);
        }

        [Fact]
        public void KmtJob_WritesClausesWithTheirDefinitions()
        {
            // The bookmark file goes in a separate new folder; its contents are not checked.
            XmlDocument xml = Run(AnalyzerMode.KMT, "loan.sgm", out _, Path.Combine(NewDir(), "loan.bm"));

            Assert.Equal("LOAN AGREEMENT", xml.SelectSingleNode("/file/document/title").InnerText);
            // Clauses are grouped under the subDocument titled Main Text, and the clause node then
            // becomes the context for the relative path in Texts.
            XmlNode definitions = xml.SelectSingleNode("/file/document/subDocumentList/subDocument[title='Main Text']/clauseList/clause[title='1. DEFINITIONS']");
            Assert.Contains("Loan", Texts(definitions, "definedTermList/definedTerm/title"));
        }

        [Fact]
        public void GsiJob_WritesDateGoverningLawAndNestedClauses()
        {
            XmlDocument xml = Run(AnalyzerMode.GSI, "loan.sgm", out _, Path.Combine(NewDir(), "loan.bm"));

            Assert.Equal("LOAN AGREEMENT", xml.SelectSingleNode("/file/document/title").InnerText);
            Assert.Equal("January 15, 2020", xml.SelectSingleNode("/file/document/docDate").InnerText);
            Assert.Equal("State of New York", xml.SelectSingleNode("/file/document/governingLaw").InnerText);
            // Nesting is checked structurally: clause 1.1 must sit inside the clauseList of clause
            // 1.
            Assert.NotNull(xml.SelectSingleNode("//clause[title='1. DEFINITIONS']/clauseList/clause[title='1.1 Defined Terms.']"));
        }

        [Fact]
        public void CrossReferenceJob_WritesAReferenceDocumentThatMergerFoldsIntoTheMainResult()
        {
            // The main DealProof run lists the referenced Security Agreement as docRef 1, without
            // analyzing it.
            XmlDocument main = Run(AnalyzerMode.DealProof, "loan.sgm", out string mainOutput, Path.Combine(NewDir(), "loan.bm"));
            Assert.Equal("Security Agreement", main.SelectSingleNode("/file/document/docRefList/docRef[@refId='1']/title").InnerText);

            // In CrossReference mode the result document has type 'ref'; no bookmark file is
            // given.
            XmlDocument reference = Run(AnalyzerMode.CrossReference, "security.sgm", out string refOutput);
            Assert.Equal("SECURITY AGREEMENT", reference.SelectSingleNode("/file/document[@type='ref']/title").InnerText);

            // Merge rewrites the main output file in place, folding in the reference result for
            // refId 1. main is reloaded from disk before the merged result is checked.
            Assert.True(new Merger().Merge(mainOutput, refOutput, Data("sample/security.sgm"), 1));
            main.Load(mainOutput);
            // After merging, the docRef is marked analyzed and the reference document sits in the
            // main file beside the main document.
            Assert.Equal("y", main.SelectSingleNode("/file/document/docRefList/docRef/@analyzed").Value);
            Assert.Equal("SECURITY AGREEMENT", main.SelectSingleNode("/file/document[@type='ref']/title").InnerText);
        }

        [Fact]
        public void DefinitionsSection_NumberedQuotedTermIsDefined_PartiesDefinedOnlyOutsideItAreNot_PageBreakInsideParagraphs()
        {
            string input = Path.Combine(NewDir(), "supply.sgm");
            // Each <page> starts a page and each <endpage> closes one inside the last paragraph of
            // the page. This text therefore has two pages, with "2. PRICE" opening the second.
            File.WriteAllText(input, "<sgm>\n<p><page></page><j attr=\"c\"><b>SUPPLY AGREEMENT</b></p>\n" +
                "<p><j attr=\"l\">This SUPPLY AGREEMENT is dated March 3, 2021, between Acme Supplies Ltd. (the \"Supplier\") and Beta Stores Inc. (the \"Customer\").</p>\n" +
                "<p>1.<tab attr=\"5\"></tab>DEFINITIONS</p>\n<p>1.1<tab attr=\"5\"></tab>\"Goods\" means the products listed in the order filed with the Internal Revenue Service (IRS).<endpage></endpage></p>\n" +
                "<p><page></page>2.<tab attr=\"5\"></tab>PRICE</p>\n<p>2.1<tab attr=\"5\"></tab>The Customer shall pay the Supplier $250,000 for the Goods and the Freight, as shown to the IRS.<endpage></endpage></p>\n</sgm>\n");
            XmlDocument xml = Run(AnalyzerMode.DealProof, input, out _);

            // "1.1 "Goods" means": the opening quote after the number is skipped (punc.txt PostNumerationPunct).
            Assert.Equal(new[] { "Goods" }, Texts(xml, "/file/document/definedTermList/definedTerm/title"));
            // Only the first three characters of the section text, the number 2.1, are compared,
            // so the heading after it does not matter.
            Assert.Equal("2.1", xml.SelectSingleNode("//definedTerm[title='Goods']/dt_instanceList/dt_instance/section").InnerText.Substring(0, 3));
            // Terms defined outside the definitions section count only when that section uses them. An all-caps
            // abbreviation in parentheses after the words it abbreviates is defined, not undefined.
            Assert.Equal(new[] { "Customer", "Freight", "Supplier" },
                Texts(xml, "/file/document/flagList/definedTerm/item[@flagType='undf']/flagInstanceList/flagInstance/title").OrderBy(t => t).ToArray());
            // The <page> at the start of the "2. PRICE" paragraph puts it on page 2.
            Assert.Equal("2", xml.SelectSingleNode("/file/document/outline/item[title='2. PRICE']/page").InnerText);
        }

        [Fact]
        public void OrdinaryJargon_AnAddendumIsAReferencedDocument_WeekdaysAndExhibitsAreNoUndefinedTerms()
        {
            string input = Path.Combine(NewDir(), "services.sgm");
            File.WriteAllText(input, "<sgm>\n<p><page></page><j attr=\"c\"><b>SERVICES AGREEMENT</b></p>\n" +
                "<p><j attr=\"l\">This SERVICES AGREEMENT is dated March 1, 2021, between Northwind Systems LLC (the \"Provider\") and Contoso Retail Corp. (the \"Customer\").</p>\n" +
                "<p>1.<tab attr=\"5\"></tab>The Provider shall process the data under the Data Processing Addendum and Exhibit A and report to the Customer each Monday.<endpage></endpage></p>\n</sgm>\n");
            XmlDocument xml = Run(AnalyzerMode.DealProof, input, out _, Path.Combine(NewDir(), "services.bm"));

            // "Data Processing Addendum" becomes a referenced document through the jargon alone;
            // no definition is given for it.
            Assert.Contains("Data Processing Addendum", Texts(xml, "/file/document/docRefList/docRef/title"));
            string[] undefined = Texts(xml, "/file/document/flagList/definedTerm/item[@flagType='undf']/flagInstanceList/flagInstance/title");
            Assert.DoesNotContain("Monday", undefined);
            Assert.DoesNotContain("Exhibit A", undefined);
        }

        [Fact]
        public void DealProofJob_ListsEveryPartyThatHasNoAlias()
        {
            string input = Path.Combine(NewDir(), "supply.sgm");
            File.WriteAllText(input, "<sgm>\n<p><page></page><j attr=\"c\"><b>SUPPLY AGREEMENT</b></p>\n" +
                "<p><j attr=\"l\">This SUPPLY AGREEMENT is dated March 3, 2021, between Acme Supplies Ltd. and Beta Stores Inc.</p>\n" +
                "<p>1.<tab attr=\"5\"></tab>PRICE</p>\n<p>1.1<tab attr=\"5\"></tab>Beta Stores Inc. shall pay Acme Supplies Ltd. for the goods.<endpage></endpage></p>\n</sgm>\n");
            XmlDocument xml = Run(AnalyzerMode.DealProof, input, out _);

            // Both companies are named without aliases. They are expected in the order they are
            // written, with the trailing period of Ltd. and Inc. dropped.
            Assert.Equal(new[] { "Acme Supplies Ltd", "Beta Stores Inc" },
                xml.SelectNodes("/file/document/documentProfile/partyList/party/unrepresentedPartyAliasedList/@partyName").Cast<XmlNode>().Select(n => n.Value).ToArray());
        }

        [Fact]
        public void CriticalItemsJob_WritesOnePageElementPerPage()
        {
            // The sample has two pages, and every page gets a page element even when it holds no
            // runs.
            XmlDocument xml = Run(AnalyzerMode.CriticalItems, "critical.sgm", out _);

            // Page 1: the runs of the provisions made of numbering only ("1." and "(a)"); page 2: none.
            Assert.Equal(new[] { "2 3", "" }, Texts(xml, "/criticalRuns/page"));
            // The page with no runs has cit 0.
            Assert.Equal("0", xml.SelectSingleNode("/criticalRuns/page[2]/@cit").Value);
        }

        [Fact]
        public void ParserDiagnosticsJob_WritesTheProvisionsWithTheirNumbers()
        {
            // The sample's own sgm tags are stripped because Provisions adds its own wrapper.
            XmlDocument xml = Provisions(File.ReadAllText(Path.Combine(Data("sample"), "loan.sgm")).Replace("<sgm>", "").Replace("</sgm>", ""));

            // The expected text has five spaces where the tab with attr 5 stood between the number
            // and the heading.
            Assert.Contains("1.1     Defined Terms. As used in this Agreement, the following terms have the meanings set forth below:", Texts(xml, "//provision/text()"));
            Assert.Equal("DEFINITIONS", xml.SelectSingleNode("//provision[@startPara='2']/title").InnerText);
            string[] numbers = Texts(xml, "//provision/numList/element/text()");
            Assert.Subset(numbers.ToHashSet(), new[] { "1.", "1.1", "(a)", "2.1" }.ToHashSet());

            // An old-style <nocount> tag without its closing tag on the line is left as it is.
            xml = Provisions("<p><page></page><j attr=\"l\">1.<tab attr=\"5\"></tab>General. The <nocount>terms apply.<endpage></endpage></p>");
            Assert.Equal(new[] { "1.     General. The terms apply." }, Texts(xml, "//provision/text()"));
        }

        [Fact]
        public void AnalyzeWithStatusDetails_ReportsThePassingAgreement()
        {
            AnalyzerClass analyzer = NewAnalyzer(AnalyzerMode.DealProof);
            bool result = false;
            string output = Path.Combine(NewDir(), "loan.xml");

            // This overload reports success through the ref argument and returns the agreement's
            // status details; an empty bookmark path is passed.
            ILPAgreementStatusDetails details = analyzer.Analyze(Path.Combine(Data("sample"), "loan.sgm"), output, string.Empty, ref result);

            Assert.True(result);
            Assert.Equal(LPAgreementStatus.Pass, details.AgreementStatus);
        }

        [Fact]
        public void HarmlessMistakes_MissingInputWrongExtensionAndJargonWithoutJargonEnc()
        {
            string dir = NewDir();
            AnalyzerClass analyzer = NewAnalyzer(AnalyzerMode.DealProof);
            // The same analyzer is reused for both calls, so Status always reflects the latest
            // failed call.
            Assert.Throws<FileNotFound>(() => analyzer.Analyze(Path.Combine(dir, "none.sgm"), Path.Combine(dir, "out.xml")));
            Assert.Equal(AnalyzerStatus.AnalysisFailureMissingInputs, analyzer.Status);

            string text = Path.Combine(dir, "loan.txt");
            File.Copy(Path.Combine(Data("sample"), "loan.sgm"), text);
            // The file content is a valid sample; only the .txt extension is rejected, and this
            // leaves Status as Exception.
            Assert.Throws<ArgumentException>(() => analyzer.Analyze(text, Path.Combine(dir, "out.xml")));
            Assert.Equal(AnalyzerStatus.Exception, analyzer.Status);

            // dir now holds only loan.txt and no jargon.enc, so building an analyzer with it as
            // the jargon directory throws.
            Assert.Throws<AESystemFileNotFoundException>(() => NewAnalyzer(AnalyzerMode.DealProof, dir));
        }

        [Fact]
        public void Numbering_EachLevelStartsItsProvisionAndTheHeadingBecomesItsTitle_OnTwoPages()
        {
            // Five paragraphs: "1." and "1.1" on page 1, then "(a)", "(i)" and an unnumbered
            // paragraph on page 2.
            XmlDocument xml = Provisions("<p><page></page><j attr=\"l\">1.<tab attr=\"5\"></tab>DEFINITIONS</p>\n<p>1.1<tab attr=\"5\"></tab>General. The terms apply.<endpage></endpage></p>\n" +
                "<p><page></page>(a)<tab attr=\"5\"></tab>the first rule; and</p>\n<p>(i)<tab attr=\"5\"></tab>the first sub-rule.</p>\n<p>No number here.<endpage></endpage></p>");

            // Each numbered paragraph starts a main-numbered provision; the unnumbered last
            // paragraph gives 0.
            Assert.Equal(new[] { "1", "1", "1", "1", "0" }, Texts(xml, "//provision/@isMainNum"));
            Assert.Equal(new[] { "1.", "1.1", "(a)", "(i)" }, Texts(xml, "//provision/numList/element[1]/text()"));
            // Only two titles exist: the heading that fills the "1." paragraph and the first
            // sentence "General." of 1.1. The lowercase "(a)" and "(i)" texts give none.
            Assert.Equal(new[] { "DEFINITIONS", "General." }, Texts(xml, "//provision/title"));
            Assert.Equal(new[] { "1", "1", "2", "2", "2" }, Texts(xml, "//provision/@pageNum"));
        }

        [Fact]
        public void CapitalizedTerms_JoinedByOfButNotByTheAndNotStartedByAStopWord()
        {
            XmlDocument xml = Provisions("<p><page></page><j attr=\"l\">This Agreement (the \"Agreement\") is between Bank of America and the Borrower.<endpage></endpage></p>");

            // Worked through the sentence: "This" is not taken, "Agreement" appears bare and again
            // in quotes, "of" joins Bank and America, and "the" does not join anything to
            // Borrower.
            Assert.Equal(new[] { "Agreement", "Agreement", "Bank of America", "Borrower" }, Texts(xml, "//provision/capsList/element/text()"));
        }
    }
}
