using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Utility.MergeXml;
using VALTEBEX.VELROVEX.EncryptDecrypt.Assembly;
using Xunit;
using Engine = VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using Doc = VALTEBEX.VELROVEX.Analyzer.Document;

namespace Analyzer.Tests
{
    public class AnalyzerSupportTests
    {
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "anatest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Write(string dir, string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EncryptedFileDecryptsToTheSameLines_MissingFileGivesNotFoundCode()
        {
            string dir = NewDir();
            string plain = Write(dir, "plain.txt", "first line\nsecond line\n");
            string enc = Path.Combine(dir, "plain.enc");
            ICryptoProcessor crypto = EncryptionFactory.getCryptoAlgorithmObj(ConstantsClass.RNDLALGO);

            Assert.Equal(ConstantsClass.STATUS_SUCCESS, crypto.Encrypt(plain, enc, "a key"));
            Assert.Equal(ConstantsClass.STATUS_SUCCESS, crypto.Decrypt(enc, out List<string> lines, "a key"));
            Assert.Equal(new[] { "first line", "second line" }, lines);
            // Encrypting over an older, longer file replaces it whole; a last line without a newline is read too.
            Assert.Equal(ConstantsClass.STATUS_SUCCESS, crypto.Encrypt(Write(dir, "short.txt", "x"), enc, "a key"));
            Assert.Equal(ConstantsClass.STATUS_SUCCESS, crypto.Decrypt(enc, out lines, "a key"));
            Assert.Equal(new[] { "x" }, lines);
            Assert.Equal(ConstantsClass.FILE_NOT_FOUND_ERROR, crypto.Decrypt(Path.Combine(dir, "none.enc"), out lines, "a key"));
            // A wrong key gives the decryption code and leaves the file free to be written again.
            Assert.Equal(ConstantsClass.DECRYPTION_FAIL, crypto.Decrypt(enc, out lines, "another key"));
            Assert.Equal(ConstantsClass.STATUS_SUCCESS, crypto.Encrypt(plain, enc, "a key"));
        }

        [Fact]
        public void MergerTakesDefinitionsFromTheReferenceAndFlagsUndefinedTerms()
        {
            string dir = NewDir();
            string main = Write(dir, "main.xml", "<file><document type='main'>" +
                "<docRefList><docRef refId='1'><title>Credit Agreement</title></docRef></docRefList>" +
                "<definedTermList>" +
                "<definedTerm refId='1'><title bm1='b1'>Borrower</title><page>2</page><section>1.1</section></definedTerm>" +
                "<definedTerm refId='1'><title bm1='b2'>Lender</title><page>3</page><section>2.1</section></definedTerm>" +
                "</definedTermList><flagList><definedTerm><item id='7'/></definedTerm></flagList></document></file>");
            string xref = Write(dir, "xref.xml", "<file><document type='ref'><definedTermList>" +
                "<definedTerm refId='1'><title>Borrower</title><definition>the company</definition></definedTerm>" +
                "</definedTermList></document></file>");

            Assert.True(new Merger().Merge(main, xref, "/docs/credit.sgm", 1));

            var doc = new XmlDocument();
            doc.Load(main);
            Assert.Equal("/docs/credit.sgm", doc.SelectSingleNode("/file/document/docRefList/docRef/@location").Value);
            XmlNode borrower = doc.SelectSingleNode("/file/document[@type='main']/definedTermList/definedTerm[title='Borrower']");
            Assert.Equal("the company", borrower.SelectSingleNode("definition").InnerText);
            Assert.Equal("b1", borrower.SelectSingleNode("dt_instanceList/dt_instance/@bm1").Value);
            Assert.Equal("Credit Agreement", borrower.SelectSingleNode("dt_instanceList/dt_instance/doc").InnerText);
            Assert.Null(doc.SelectSingleNode("/file/document[@type='main']/definedTermList/definedTerm[title='Lender']"));
            XmlNode flag = doc.SelectSingleNode("/file/document/flagList/definedTerm/item[@id='8']");
            Assert.Equal("UNDEFINED IN REFERENCED DOCUMENT: Lender", flag.SelectSingleNode("description").InnerText);

            Assert.Throws<FileNotFoundException>(() => new Merger().Merge(main, Path.Combine(dir, "none.xml"), "x", 1));
        }

        [Fact]
        public void SgmWrapperReadsTheTextOfTheNthParagraph()
        {
            string dir = NewDir();
            string sgm = Write(dir, "doc.sgm", "<p>First paragraph.</p>\n<p>Second <u>paragraph</u> text.</p>\n<p>Third one.</p>\n" +
                "<p>Signed:<eol></eol><u>      </u><eol></eol>Name</p>\n");
            using (var wrapper = new DpSgmWrapper(sgm))
            {
                wrapper.OpenParagraph(2);
                wrapper.SetTextWidth(80);
                Assert.Equal("Second paragraph text.", wrapper.GetParagraphText().Trim());
                // A line of underlined blanks only is read as an empty line.
                wrapper.OpenParagraph(2);
                Assert.EndsWith("Name", wrapper.GetParagraphText().Trim());
                // A paragraph past the end raises, and its message is there to read.
                wrapper.OpenParagraph(9);
                Exception ex = Assert.ThrowsAny<Exception>(() => wrapper.GetParagraphText());
                Assert.Equal(ex.Message, wrapper.LastErrorMessage);
                // A missing file is not opened.
                Assert.False(wrapper.Open(Path.Combine(dir, "missing.sgm")));
                Assert.True(wrapper.Open(sgm));
            }
        }

        /// <summary>An opener and its closer, as BookmarkWriter makes them from a location, added to the list.</summary>
        static Doc.Bookmark Span(Doc.BookmarkList list, int openPara, int openChar, int closePara, int closeChar)
        {
            var opener = new Doc.Bookmark { BookmarkLocation = new Doc.Location(), OffsetParagraph = openPara, OffsetCharacter = openChar };
            opener.Closer = new Doc.Bookmark { BookmarkLocation = opener.BookmarkLocation, Opener = opener, OffsetParagraph = closePara, OffsetCharacter = closeChar };
            list.Add(opener);
            list.Add(opener.Closer);
            return opener;
        }

        [Fact]
        public void BookmarksSharingASpotNestAcrossParagraphs()
        {
            var list = new Doc.BookmarkList();
            // Opened together: the span that closes in a later paragraph opens first, though its closer's character offset is smaller.
            Doc.Bookmark wide = Span(list, 1, 0, 3, 10), narrow = Span(list, 1, 0, 1, 50);
            // Closed together: the span opened in a later paragraph closes first, though its opener's character offset is smaller.
            Doc.Bookmark outer = Span(list, 4, 40, 6, 10), inner = Span(list, 5, 5, 6, 10);
            list.SortBookmarks();

            Assert.Equal(new[] { wide, narrow, narrow.Closer, wide.Closer, outer, inner, inner.Closer, outer.Closer }, list);
        }

        [Fact]
        public void MainElementCopyHasAttributesOfItsOwn()
        {
            // A copy narrowed during a check gets its own caps; the element it was made from keeps its caps.
            var element = new Doc.MainElement();
            element.Attributes.Caps = Doc.ElementCapsType.AllCaps;
            var copy = new Doc.MainElement(element);
            copy.Attributes.Caps = Doc.ElementCapsType.NoCaps;

            Assert.Equal(Doc.ElementCapsType.AllCaps, element.Attributes.Caps);
            Assert.Equal(Doc.ElementCapsType.AllCaps, new Doc.MainElement(element).Attributes.Caps);
        }

        [Fact]
        public void WholeSectionNumberOfANestedNodeLeavesTheParentsNumberAsItWas()
        {
            Configuration.CreateInstance();
            Jargons.Instance.JargonDirectory = Path.Combine(AnalyzerJobTests.Root, "019_VALTEBEXVELROVEXAnalyzerJargon", "data", "jargon");
            var parent = new Doc.NumerationNode(new Doc.SectionNumberText("1.\0"), 0, false);
            var child = new Doc.NumerationNode(new Doc.SectionNumberText("(a)\0"), 0, false) { Parent = parent };

            Assert.True(child.GetWholeSecNum(out Doc.SectionNumberText whole));
            Assert.Equal("1.(a)", whole.GetText());
            Assert.Equal("1.", parent.GetText());
            // Asked again, the number is the same.
            Assert.Equal("1.(a)", child.GetWholeSecNumText());
        }

        [Fact]
        public void ElementContainsTheElementsNestedInItOnly()
        {
            // Words of sentence 0 after the (exclusive) start word up to the end word.
            Func<int, int, Doc.Element> words = (start, end) => new Doc.Element { Location = new Doc.Location(new Doc.Point(true, 0, 0, start), new Doc.Point(false, 0, 0, end)) };
            Doc.Element outer = words(2, 10);

            Assert.True(outer.Contains(words(4, 6)));
            Assert.True(outer.Contains(words(2, 10)));
            Assert.False(outer.Contains(words(0, 6)));
            Assert.False(outer.Contains(words(4, 12)));
        }

        [Fact]
        public void WordDistanceIsTheGapBetweenTheElementsInEitherOrder_OverlappingSpansHaveNone()
        {
            Func<int, int, Doc.Element> words = (start, end) => new Doc.Element { Location = new Doc.Location(new Doc.Point(true, 0, 0, start), new Doc.Point(false, 0, 0, end)) };

            Assert.Equal(2, words(1, 4).WordDistanceBetween(words(6, 9)));
            Assert.Equal(2, words(6, 9).WordDistanceBetween(words(1, 4)));
            Assert.Equal(0, words(1, 6).WordDistanceBetween(words(4, 9)));
        }

        /// <summary>A provision of one sentence: the words as they stand in the text (codes of the shipped jargon's encoder).</summary>
        static Doc.Provision OneSentence(string text, params string[] words)
        {
            Configuration.CreateInstance();
            Jargons.Instance.JargonDirectory = Path.Combine(AnalyzerJobTests.Root, "019_VALTEBEXVELROVEXAnalyzerJargon", "data", "jargon");
            var sentence = new Doc.Sentence(Jargons.Instance.WordEncoder);
            int at = 0;
            foreach (string word in words)
            {
                at = text.IndexOf(word, at);
                uint code = (uint)Jargons.Instance.WordEncoder.Encode(word);
                sentence.OriginalWordCodes.Add(code);
                sentence.WordCodes.Add(code);
                sentence.CharPositions.Add((uint)at);
                at += word.Length;
            }
            return new Doc.Provision { Sentences = new List<Doc.Sentence> { sentence } };
        }

        /// <summary>Words first to last (0-based, inclusive) of the provision's sentence.</summary>
        static Doc.MainElement Words(Doc.Provision provision, int first, int last, Doc.LocationType type = Doc.LocationType.UNKNOWN_ELEMENT) =>
            new Doc.MainElement { Provision = provision, Location = new Doc.Location(new Doc.Point(true, 0, 0, first - 1), new Doc.Point(false, 0, 0, last)) { Type = type } };

        [Fact]
        public void TextMatchesInElementListFindsAMatchAfterTheFirstElement()
        {
            Doc.Provision provision = OneSentence("Acme Inc. and Beta LLC, Beta LLC", "Acme", "Inc.", "and", "Beta", "LLC", ",", "Beta", "LLC");
            var parties = new Doc.ElementList { Words(provision, 0, 1), Words(provision, 3, 4) };

            Assert.True(Words(provision, 6, 7).TextMatchesInElementList(parties));
            Assert.False(Words(provision, 2, 3).TextMatchesInElementList(parties));
        }

        [Fact]
        public void ContainsWordLooksBetweenTheTwoElements()
        {
            Doc.Provision provision = OneSentence("Acme Corp, and Beta", "Acme", "Corp", ",", "and", "Beta");
            Doc.MainElement acme = Words(provision, 0, 1), beta = Words(provision, 4, 4);

            Assert.True(acme.ContainsWord("and", beta));
            Assert.True(beta.ContainsWord(",", acme));
            Assert.False(acme.ContainsWord("Corp", beta));
        }

        [Fact]
        public void CoverPagePartyNamedTwiceIsListedOnce()
        {
            Doc.Provision provision = OneSentence("Acme Inc. and Beta LLC, Acme Inc.", "Acme", "Inc.", "and", "Beta", "LLC", ",", "Acme", "Inc.");
            provision.Provision = provision;
            foreach (Doc.MainElement company in new[] { Words(provision, 0, 1), Words(provision, 3, 4), Words(provision, 6, 7) })
                provision.BuiltTerms.Add(new Doc.BuiltTerm(company) { Type = Doc.BuiltTermType.Company });
            AnalyzerParameters.CreateInstance();
            var coverPage = new Doc.Instrument();

            new Doc.AttributeFinder(coverPage).FindCoverPageParties(new Doc.ProvisionList { provision }, coverPage);

            Assert.Equal(new[] { "Acme Inc.", "Beta LLC" }, coverPage.PartyInstrumentAttributesInCurrentInstr.Select(p => p.GetElementText()));
        }

        [Fact]
        public void CapsOfANumberTakeOnlyThePiecesThatTouchIt()
        {
            // "1," is one number; "lease", after a blank, is a lower-case word of its own.
            Doc.Provision provision = OneSentence("1, lease", "1", ",", "lease");

            Assert.Equal(Doc.ElementCapsType.NoCaps, Words(provision, 0, 2).GetCaps());
        }

        [Fact]
        public void ParenthesesWrappingAQuotedTermOfTwoWordsAreATextualReference()
        {
            Doc.Provision provision = OneSentence("(\"Payment Terms\")", "(", "\"", "Payment", "Terms", "\"", ")");
            Doc.MainElement parentheses = Words(provision, 0, 5, Doc.LocationType.PARENTHESIS);
            provision.ParentheticalTerms.Add(parentheses);
            provision.QuotedTerms.Add(Words(provision, 1, 4, Doc.LocationType.QUOTES));
            bool isQuotedTerm = false;

            Assert.True(parentheses.IsParentheticalTextSecReference(ref isQuotedTerm));
            Assert.True(isQuotedTerm);
        }

        [Fact]
        public void FlagsOfTheSameTypeOnTheSameErrorListAreEqual()
        {
            var first = new Doc.Flag();
            var second = new Doc.Flag { ErrorList = first.ErrorList };

            Assert.True(first == second);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            Assert.False(first == new Doc.Flag { ErrorList = first.ErrorList, ErrorType = Doc.ErrorType.DANGLING_QUOTES });
        }

        [Fact]
        public void SetChildrenMakesTheNodeTheParentOfItsNewChildren()
        {
            Doc.TreeNode root = new Doc.TreeNode(), old = new Doc.TreeNode(), first = new Doc.TreeNode(), second = new Doc.TreeNode();
            var oldList = new Doc.TreeNodeList();
            oldList.Add(old);
            root.SetChildren(oldList, root);
            first.Next = second;
            var list = new Doc.TreeNodeList();
            list.Add(first);

            root.SetChildren(list, root);

            Assert.Same(root, old.Parent);
            Assert.Same(root, first.Parent);
            Assert.Same(root, second.Parent);
            Assert.Same(list, root.Children);
        }

        [Fact]
        public void BookmarkParagraphKeepsItsNumberWhenALowerOneIsAddedLater()
        {
            var paragraphs = new Doc.BookmarkParagraphList();
            Doc.BookmarkParagraph third = paragraphs.GetAt(3);
            paragraphs.GetAt(1);

            Assert.Same(third, paragraphs.GetAt(3));
        }

        /// <summary>A jargon.enc with one "*" section per JargonTypes value, terms in the given sections.</summary>
        static string WriteJargonFile(string dir, Dictionary<JargonTypes, string[]> terms)
        {
            var lines = new List<string> { "! test jargon" };
            foreach (JargonTypes type in Enum.GetValues(typeof(JargonTypes)).Cast<JargonTypes>().Where(t => t >= 0).Distinct().OrderBy(t => t))
            {
                lines.Add("*");
                if (terms.TryGetValue(type, out string[] words)) lines.AddRange(words);
            }
            string plain = Write(dir, "jargon.txt", string.Join("\n", lines) + "\n");
            EncryptionFactory.getCryptoAlgorithmObj(ConstantsClass.RNDLALGO).Encrypt(plain, Path.Combine(dir, "jargon.enc"), null);
            return dir;
        }

        [Fact]
        public void JargonDirectoryLoadsJargonAndFindJargonFindsMultiWordTerm()
        {
            string dir = WriteJargonFile(NewDir(), new Dictionary<JargonTypes, string[]>
            {
                { JargonTypes.contract_jargon, new[] { "credit agreement", "lease", "credit agreement of the bank", "credit" } },
                { JargonTypes.MONTH_NAME, new[] { "january" } },
            });
            Jargons.Instance.JargonDirectory = dir;

            WordEncoder encoder = Jargons.Instance.WordEncoder;
            var codes = new UIntArray();
            foreach (string word in "the credit agreement of".Split(' '))
                codes.Add((uint)encoder.Encode(word));
            Assert.Equal(2, Jargons.Instance.FindJargonForward(JargonTypes.contract_jargon, codes, 1));
            Assert.Equal(0, Jargons.Instance.FindJargonForward(JargonTypes.MONTH_NAME, codes, 1));
            Assert.True(Jargons.Instance.FindJargonReverse(JargonTypes.contract_jargon, codes, 2));
            codes.Add((uint)encoder.Encode("lender"));
            Assert.Equal(2, Jargons.Instance.FindJargonForward(JargonTypes.contract_jargon, codes, 1));
            Assert.True(Jargons.Instance.FindJargon(JargonTypes.MONTH_NAME, "January"));
            Assert.False(Jargons.Instance.FindJargon(JargonTypes.contract_jargon, "January"));
        }

        [Fact]
        public void TrieSuffixesOfALaterSequenceAreFound()
        {
            var trie = new Trie();
            trie.PutSequence("xy");
            trie.PutSuffixes("abc");
            Assert.NotNull(trie.GetSequence("bc"));
            Assert.NotNull(trie.GetSequence("c"));

            var full = new Trie();
            full.PutSequence("x" + new string('c', 31999));
            Assert.Null(full.PutSuffixes("abc"));
            Assert.Null(full.GetSequence(new string('c', 31999)));
        }

        [Fact]
        public void JargonBeyondTheTrieCapLoadsTheTermsThatFit()
        {
            var months = new[] { "january" }.Concat(Enumerable.Range(0, 32).Select(k => "term" + k + string.Concat(Enumerable.Repeat(" of", 999))));
            Jargons.Instance.JargonDirectory = WriteJargonFile(NewDir(), new Dictionary<JargonTypes, string[]>
            {
                { JargonTypes.MONTH_NAME, months.ToArray() },
                { JargonTypes.contract_jargon, new[] { "lease" } },
            });
            Assert.True(Jargons.Instance.FindJargon(JargonTypes.MONTH_NAME, "January"));
            Assert.True(Jargons.Instance.FindJargon(JargonTypes.contract_jargon, "lease"));
        }

        [Fact]
        public void WordClassesComeFromTheWordListsOfTheJargonDirectory()
        {
            string dir = WriteJargonFile(NewDir(), new Dictionary<JargonTypes, string[]>());
            Write(dir, "punc.txt", ". SentEnd StemmablePunctuation\n,\n");
            Jargons.Instance.JargonDirectory = dir;

            WordEncoder encoder = Jargons.Instance.WordEncoder;
            int period = encoder.GetCode("."), comma = encoder.GetCode(",");
            Assert.True(encoder.IsPunctuation(period) && encoder.IsSentEnd(period));
            Assert.True(encoder.IsPunctuation(comma) && !encoder.IsSentEnd(comma));
            Assert.False(encoder.IsPunctuation(encoder.Encode("lease")));
            var codes = new WordUIntArray(new UIntArray { (uint)encoder.Encode("cities"), (uint)period }, encoder);
            Assert.Equal(1, codes.StemmedSize);
            var other = new WordUIntArray(new UIntArray { (uint)encoder.Encode("city") }, encoder);
            Assert.Equal(0, codes.ContainsStemmedTextOf(other, 1, 0));
        }

        [Fact]
        public void JargonDirectoryWithoutJargonFileFails()
        {
            var ex = Assert.Throws<AESystemFileNotFoundException>(() => Jargons.Instance.JargonDirectory = NewDir());
            Assert.Equal(AnalyzerStatus.ANALYZER_INIT_JARGON_ERROR, ex.StatusCode);
        }

        [Fact]
        public void AnalyzerParametersReadIniFileAndMergeUserFile()
        {
            string dir = NewDir();
            string main = Write(dir, "params.ini", "; analyzer parameters\n[SD]\nml=4\nmr=5\n[Document Analysis]\nDeal Proof Phrases=no\n");
            string user = Write(dir, "user.ini", "[SD]\nml=7\n");
            AnalyzerParameters.CreateInstance();

            AnalyzerParameters.Instance.ParametersFile = main;
            Assert.Equal(4, AnalyzerParameter.GetValue("SD:ml", 3));
            Assert.False(AnalyzerParameter.GetValue("Document Analysis:Deal Proof Phrases", true));
            Assert.Equal(9, AnalyzerParameter.GetValue("SD:mir", 9));

            AnalyzerParameters.Instance.DPUserParametersFile = user;
            Assert.Equal(7, AnalyzerParameter.GetValue("SD:ml", 3));
            Assert.Equal(5, AnalyzerParameter.GetValue("SD:mr", 3));

            AnalyzerParameters.Instance.ParametersFile = main;
            Assert.Equal(4, AnalyzerParameter.GetValue("SD:ml", 3));
        }

        static string Sentence(string tag, params uint[] codes)
        {
            return "# " + tag + "\n" + string.Concat(codes.Select(c => c + " 1\n"));
        }

        [Fact]
        public void PhraseEngineFindsTheRepeatedPhraseAndTheNearMatch()
        {
            string dir = NewDir();
            string input = Write(dir, "inphrtxt.txt",
                Sentence("s1", 1, 10, 11, 12, 13, 14, 2) + Sentence("s2", 3, 10, 11, 12, 13, 14, 4) +
                Sentence("s3", 5, 10, 11, 12, 13, 14) + Sentence("s4", 6, 7, 8));
            string empty = Write(dir, "empty.txt", "");
            string masters = Path.Combine(dir, "mphrase.txt");
            AnalyzerParameters.CreateInstance();
            var engine = new Engine.PhraseEngine();

            Assert.True(engine.CreateMasterPhrases(input, masters, empty, empty, empty, false));
            string[] master = File.ReadAllLines(masters);
            Assert.StartsWith("# ", master[0]);
            Assert.Equal(new[] { "10", "11", "12", "13", "14" }, master.Skip(1).TakeWhile(l => !l.StartsWith("#")).Select(l => l.Split(' ')[0]));

            string conform = Write(dir, "conform_in.txt", Sentence("c1", 20, 10, 11, 99, 13, 14, 21) + Sentence("c2", 6, 7, 8));
            string result = Path.Combine(dir, "conform.txt");
            Assert.True(engine.FindConformingPhrases(conform, masters, result, Path.Combine(dir, "editcost.txt")));
            string[] found = File.ReadAllLines(result);
            Assert.Single(found);
            Assert.StartsWith(master[0].Substring(2) + " ; c1 ; 1 ; 5 ;", found[0]);

            Assert.False(engine.CreateMasterPhrases(Path.Combine(dir, "none.txt"), masters, empty, empty, empty, false));
            Assert.Equal(Engine.PhraseEngineStatus.MissingFile, engine.Status);
        }
    }
}
