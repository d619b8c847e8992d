/*
 * Runs the analyzer's modes on Msa, a two-page master services agreement, and on variants made by
 * replacing one passage of it with string.Replace. Each test checks defined terms, parties,
 * cross-references, clauses or merging in the result. Run here writes the SGM text to msa.sgm in a
 * new folder and always passes a bookmark file beside it. The job tests' NewDir, NewAnalyzer and
 * Texts come in through the static using. Replace returns the text unchanged when its target is
 * missing, so each target must match Msa character for character.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using Xunit;
using AnalyzerClass = VALTEBEX.VELROVEX.Analyzer.Analyzer;
using static Analyzer.Tests.AnalyzerJobTests;

namespace Analyzer.Tests
{
    /// <summary>The analyzer's jobs on a two-page services agreement written in the README's SGM format.</summary>
    public class AnalyzerRuleTests
    {
        /// <summary>
        /// Page 1 holds the title, an introduction naming the Provider and Client, and definitions
        /// (a) to (g) under 1.1. Page 2 holds sections 2 to 4. Section 2.1 exists and Section 7.4
        /// does not, and the 4.1 heading "Non-Disclosure." reads like part of a defined term.
        /// </summary>
        const string Msa = "<sgm>\n<p><page></page><j attr=\"c\"><b>MASTER SERVICES AGREEMENT</b></p>\n" +
            "<p><j attr=\"l\">This MASTER SERVICES AGREEMENT (the \"Agreement\") is dated as of March 3, 2021, by and between Acme Software Inc., a Delaware corporation (the \"Provider\"), and Beta Retail LLC (the \"Client\").</p>\n" +
            "<p>1.<tab attr=\"5\"></tab>DEFINITIONS</p>\n<p>1.1<tab attr=\"5\"></tab>Defined Terms. As used in this Agreement, the following terms have the meanings set forth below:</p>\n" +
            "<p>(a)<tab attr=\"5\"></tab>\"Acceptance\" means written approval by the Client under Section 2.1.</p>\n" +
            "<p>(b)<tab attr=\"5\"></tab>\"Deliverables\" means the items delivered under a Statement of Work.</p>\n" +
            "<p>(c)<tab attr=\"5\"></tab>\"Fees\" means the amounts payable for the Services.</p>\n" +
            "<p>(d)<tab attr=\"5\"></tab>\"Non-Disclosure Agreement\" means the agreement between the parties dated January 5, 2021.</p>\n" +
            "<p>(e)<tab attr=\"5\"></tab>\"Services\" means the services described in a Statement of Work.</p>\n" +
            "<p>(f)<tab attr=\"5\"></tab>\"Statement of Work\" means a document signed by both parties describing Services.</p>\n" +
            "<p>(g)<tab attr=\"5\"></tab>\"Third-Party Claim\" means any claim brought by a person other than a party.<endpage></endpage></p>\n" +
            "<p><page></page>2.<tab attr=\"5\"></tab>SERVICES</p>\n<p>2.1<tab attr=\"5\"></tab>Performance. The Provider shall deliver the Deliverables for Acceptance by the Client.</p>\n" +
            "<p>2.2<tab attr=\"5\"></tab>Confidentiality. Each party shall comply with the Non-Disclosure Agreement.</p>\n" +
            "<p>3.<tab attr=\"5\"></tab>FEES</p>\n<p>3.1<tab attr=\"5\"></tab>Payment. The Client shall pay the Fees for Services within thirty days, subject to Section 7.4.</p>\n" +
            "<p>4.<tab attr=\"5\"></tab>INDEMNITY</p>\n<p>4.1<tab attr=\"5\"></tab>Non-Disclosure. The Provider shall defend the Client against any Third-Party Claim.<endpage></endpage></p>\n</sgm>\n";

        /// <summary>Runs a mode on an SGM text as a caller does and returns the XML result (the JSON file, if any, beside it).</summary>
        static XmlDocument Run(AnalyzerMode mode, string sgm, out string output, AnalysisDataFormat format = AnalysisDataFormat.Xml)
        {
            string dir = NewDir();
            AnalyzerClass analyzer = NewAnalyzer(mode);
            analyzer.OutputFormat = format;
            string input = Path.Combine(dir, "msa.sgm");
            output = Path.Combine(dir, mode + ".xml");
            File.WriteAllText(input, sgm);
            // The bookmark file always goes beside the input as msa.bm; its contents are not
            // checked.
            Assert.True(analyzer.Analyze(input, output, Path.Combine(dir, "msa.bm")));
            Assert.Equal(AnalyzerStatus.Success, analyzer.Status);
            var xml = new XmlDocument();
            xml.Load(output);
            return xml;
        }

        [Fact]
        public void ParagraphOfTwoNumbersWithBrackets_IsParsedWithoutCrash()
        {
            // The inserted "(a) (b)" line and the number-only "1.1 (a)" line sit just before 2.2.
            XmlDocument xml = Run(AnalyzerMode.ParserDiagnostics, Msa.Replace("<p>2.2<tab attr=\"5\"></tab>", "<p>(a) (b) The Client shall pay.</p>\n<p>1.1 (a)</p>\n<p>2.2<tab attr=\"5\"></tab>"), out _);

            // normalize-space lets the test match the provision by its leading words even when its
            // text starts with white space.
            Assert.Equal(new[] { "(a)", "(b)" }, Texts(xml, "//provision[starts-with(normalize-space(text()), '(a) (b) The Client')]/numList/element/text()"));
        }

        [Fact]
        public void DealProof_SplitAndHyphenatedTermsFindTheirDefinitions_PartiesFromTheIntroduction()
        {
            XmlDocument xml = Run(AnalyzerMode.DealProof, Msa, out _);

            // "Deliverables for Acceptance" and "Fees for Services" are split; each piece is matched.
            Assert.Contains("2.1 Performance.", Texts(xml, "//definedTermList/definedTerm[title='Deliverables']/dt_instanceList/dt_instance/section"));
            Assert.Contains("2.1 Performance.", Texts(xml, "//definedTermList/definedTerm[title='Acceptance']/dt_instanceList/dt_instance/section"));
            Assert.Contains("3.1 Payment.", Texts(xml, "//definedTermList/definedTerm[title='Services']/dt_instanceList/dt_instance/section"));
            // A hyphen joins capitalized words: the terms and the heading are whole.
            Assert.Contains("2.2 Confidentiality.", Texts(xml, "//definedTermList/definedTerm[title='Non-Disclosure Agreement']/dt_instanceList/dt_instance/section"));
            Assert.Contains("4.1 Non-Disclosure.", Texts(xml, "//definedTermList/definedTerm[title='Third-Party Claim']/dt_instanceList/dt_instance/section"));
            Assert.Contains("4.1 Non-Disclosure.", Texts(xml, "/file/document/outline/item/title"));
            // Neither the whole terms nor the halves a hyphen would leave, such as "Non" or "Party
            // Claim", may be flagged as undefined.
            Assert.Empty(Texts(xml, "//flagList/definedTerm/item[@flagType='undf']/flagInstanceList/flagInstance/title")
                .Intersect(new[] { "Acceptance", "Deliverables", "Fees", "Services", "Non", "Disclosure Agreement", "Third", "Party Claim" }));
            // The companies named with "Inc." and "LLC" are parties (category A built terms are found through their capitalized run).
            Assert.Contains("Provider", Texts(xml, "/file/document/documentProfile/partyList/party/partyName"));
            Assert.Contains("Client", Texts(xml, "/file/document/documentProfile/partyList/party/partyName"));
        }

        [Fact]
        public void DealProof_SpacedDashDoesNotJoinCapitalizedWords()
        {
            // The added sentence puts a spaced dash between Deliverables and Client in 4.1.
            XmlDocument xml = Run(AnalyzerMode.DealProof, Msa.Replace("any Third-Party Claim.", "any Third-Party Claim. The Provider shall log the Deliverables - Client may audit the log."), out _);

            Assert.Empty(Texts(xml, "//flagList/definedTerm/item[@flagType='undf']/flagInstanceList/flagInstance/title[starts-with(., 'Deliverables')]"));
            // Deliverables is matched on its own in 4.1, so the dash did not join it to Client.
            Assert.Contains("4.1 Non-Disclosure.", Texts(xml, "//definedTermList/definedTerm[title='Deliverables']/dt_instanceList/dt_instance/section"));
        }

        [Fact]
        public void DealProof_CompaniesOfEachSuffixAreParties_WithOrWithoutTheirState_ATermHoldingCompanyIsNoParty()
        {
            XmlDocument xml = Run(AnalyzerMode.DealProof, Msa.Replace("Acme Software Inc., a Delaware corporation (the \"Provider\"), and Beta Retail LLC (the \"Client\")",
                "Orion Consulting LLC (\"Provider\"), Pelican Foods Corp. (\"Client\"), its subsidiaries (together with the Client, the \"Company Group\"), Acme Widgets Corp., a Washington corporation (the \"Customer\"), Delta Labs Inc., a Delaware corporation (\"Licensor\"), " +
                "Kappa Mills Ltd. (\"Supplier\"), Sigma Bank Corporation, a Washington corporation (\"Lender\"), Tau Foods plc (\"Buyer\"), and Gamma Trading Company (the \"Company\")"), out _);

            // The check is order-sensitive and expects the parties sorted by name. Each entry is
            // the party name, "=", then its aliased names joined by "|". Tau Foods plc is expected
            // without plc while the other suffixes stay. "Company Group" names the Client with its
            // subsidiaries, and the expectation leaves it out.
            Assert.Equal(new[] { "Buyer=Tau Foods", "Client=Pelican Foods Corp", "Company=Gamma Trading Company", "Customer=Acme Widgets Corp", "Lender=Sigma Bank Corporation",
                "Licensor=Delta Labs Inc", "Provider=Orion Consulting LLC", "Supplier=Kappa Mills Ltd" },
                xml.SelectNodes("//partyList/party").Cast<XmlNode>().Select(p => p["partyName"]?.InnerText + "=" + string.Join("|", p.SelectNodes("partyAliasedList/@AliasedName").Cast<XmlNode>().Select(a => a.Value))));
        }

        [Fact]
        public void DealProof_OnePageContractWithSignatureBlocks_HasItsParties()
        {
            // The signature blocks after 1.2 repeat the company names in capitals with signer
            // lines. The expected party names are still only the two aliases from the
            // introduction.
            XmlDocument xml = Run(AnalyzerMode.DealProof, "<sgm>\n<p><page></page><j attr=\"c\"><b>SUPPLY AGREEMENT</b></p>\n" +
                "<p><j attr=\"l\">This SUPPLY AGREEMENT (the \"Agreement\") is made as of May 2, 2022, by and between Pelican Foods Inc. (the \"Company\"), and Orion Consulting LLC (the \"Supplier\").</p>\n" +
                "<p>1.<tab attr=\"5\"></tab>SUPPLY</p>\n<p>1.1<tab attr=\"5\"></tab>Delivery. The Supplier shall deliver the Products to the Company.</p>\n" +
                "<p>1.2<tab attr=\"5\"></tab>Payment. The Company shall pay the Price within thirty days.</p>\n" +
                "<p>PELICAN FOODS INC.</p>\n<p>By: ______________________</p>\n<p>Name: Ann Lee</p>\n<p>Title: President</p>\n" +
                "<p>ORION CONSULTING LLC</p>\n<p>By: ______________________</p>\n<p>Name: Bob Ray</p>\n<p>Title: President<endpage></endpage></p>\n</sgm>\n", out _);

            Assert.Equal(new[] { "Company", "Supplier" }, Texts(xml, "/file/document/documentProfile/partyList/party/partyName"));
        }

        [Fact]
        public void DealProof_MissingSectionHasNoSourceSection_JsonListsPlainTextReferences()
        {
            XmlDocument xml = Run(AnalyzerMode.DealProof, Msa, out string output, AnalysisDataFormat.Json);

            Assert.Equal("2.1 Performance.", xml.SelectSingleNode("//crossSecFlag[title='Section 2.1.']/srcSection").InnerText);
            Assert.Equal("icr", xml.SelectSingleNode("//crossSecFlag[title='Section 7.4.']/@refType").Value);
            // A reference to a missing section gets an empty srcSection element rather than none.
            Assert.Equal("", xml.SelectSingleNode("//crossSecFlag[title='Section 7.4.']/srcSection").InnerText);
            Assert.Equal("y", xml.SelectSingleNode("//crossSecFlag[title='Section 2.1.']/link/@isPlainText").Value);

            // JavaScriptSerializer refuses JSON longer than its MaxJsonLength, which defaults to
            // 2,097,152 characters, so the limit is raised.
            object json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(File.ReadAllText(Path.ChangeExtension(output, ".json")));
            // Nodes yields each object before its descendants, so First takes the earliest object
            // named Plain Text Cross-References in that walk.
            Dictionary<string, object> plainText = Nodes(json).First(n => Equals(n["name"], "Plain Text Cross-References"));
            // Only Section 2.1. is listed; the invalid reference to 7.4 is not a plain-text item.
            Assert.Equal(new object[] { "Section 2.1." }, ((object[])plainText["items"]).Cast<Dictionary<string, object>>().Select(n => n["name"]).ToArray());
        }

        /// <summary>Every named object of a deserialized JSON value.</summary>
        static IEnumerable<Dictionary<string, object>> Nodes(object value) =>
            value is Dictionary<string, object> node ? new[] { node }.Where(n => n.ContainsKey("name")).Concat(node.Values.SelectMany(Nodes))
            : value is object[] array ? array.SelectMany(Nodes) : Enumerable.Empty<Dictionary<string, object>>();

        [Fact]
        public void Kmt_IntroductionClauseListsItsDefinitions()
        {
            XmlDocument xml = Run(AnalyzerMode.KMT, Msa, out _);

            // The introduction's definitions are expected in the order they appear in its
            // sentence.
            Assert.Equal(new[] { "Agreement", "Provider", "Client" },
                Texts(xml, "//subDocument[title='Introduction']//definedTerm/title"));
        }

        [Fact]
        public void DealProof_TermDefinedInAnotherDocumentIsCreditedToIt_ItsUseAndPluralAreNotUndefined_MergerTakesItsDefinition()
        {
            // In the escrow variant, "Release Date" is defined in (a) where Acceptance was.
            string escrow = Msa.Replace("MASTER SERVICES AGREEMENT", "ESCROW AGREEMENT").Replace("\"Acceptance\" means", "\"Release Date\" means");
            // The main text says Release Date is defined in the Escrow Agreement, in a new (b)
            // paragraph. It then uses the term once singular and once plural in 2.2.
            XmlDocument main = Run(AnalyzerMode.DealProof, Msa.Replace("<p>(b)<tab attr=\"5\"></tab>", "<p>(b)<tab attr=\"5\"></tab>\"Release Date\" as such term is defined in the Escrow Agreement.</p>\n<p>(c)<tab attr=\"5\"></tab>")
                .Replace("comply with the Non-Disclosure Agreement.", "comply with the Non-Disclosure Agreement until the Release Date and all later Release Dates."), out string mainOutput);
            string refId = main.SelectSingleNode("//docRefList/docRef[title='Escrow Agreement']/@refId").Value;
            // The term carries the refId of the Escrow Agreement's docRef, which credits its
            // definition to that document.
            Assert.Equal(refId, main.SelectSingleNode("//definedTermList/definedTerm[title='Release Date']/@refId").Value);
            const string undefined = "//flagList/definedTerm/item[@flagType='undf']/flagInstanceList/flagInstance[starts-with(title, 'Release Date')]";
            Assert.Empty(Texts(main, undefined));

            Run(AnalyzerMode.CrossReference, escrow, out string refOutput);
            // Merge uses the refId read from the main result, so the escrow result fills in that
            // docRef.
            Assert.True(new VALTEBEX.VELROVEX.Analyzer.Utility.MergeXml.Merger().Merge(mainOutput, refOutput, "escrow.sgm", int.Parse(refId)));
            main.Load(mainOutput);
            // After merging, the term's section is taken from the escrow document, where it was
            // defined in (a). Only the first three characters are compared.
            Assert.Equal("(a)", main.SelectSingleNode("/file/document[@type='main']/definedTermList/definedTerm[title='Release Date']/section").InnerText.Trim().Substring(0, 3));
            Assert.Empty(Texts(main, undefined));
        }
    }
}
