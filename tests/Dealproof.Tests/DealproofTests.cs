using System;
using System.IO;
using System.Xml;
using Minerex.West.Common.Utilities;
using Minerex.West.Dealproof.Config;
using Minerex.West.Dealproof.DealproofBackend;
using Minerex.West.Dealproof.Utilities;
using Host = Minerex.West.Welvolia.Integration.Host;
using Xunit;

namespace Dealproof.Tests
{
    // One class: the jobs share the shipped data folder (.\data beside the tests, as dealproof.config says).
    public class DealproofTests
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string FlagsFile = Path.Combine(Bin, "data", "SuppressFlagsGlobal.xml");

        public DealproofTests()
        {
            Directory.SetCurrentDirectory(Bin);
            Directory.CreateDirectory(Path.Combine(Bin, "tmp"));
        }

        static Document MainDoc(string name) =>
            (Document)new Documents(DealproofFactory.Create(), new Host()).Add("/docs/" + name, "/docs/" + name, true, 0, name, name);

        [Fact]
        public void ConfigParams_ReadsTheShippedConfig()
        {
            var config = new ConfigParams();
            Assert.Equal(@".\data", config.FolderPathData);
            Assert.Equal(@".\tmp", config.FolderPathTmp);
            Assert.False(config.HyperlinkFlagPunctuation);
            Assert.True(config.HyperlinkRefDoc);
            Assert.Equal("blue", config.ColorDefinedTerm);
            Assert.Equal(20, config.AvailableColors.Count);
            Assert.Contains("sky blue", config.AvailableColors.ToArray());
            Assert.Equal("annot", config.SuppressedFfcTags[0].Name);
            Assert.Equal("y", config.EnforceDoNotFlagListOnReports); // absent key: the code's default
        }

        [Fact]
        public void DealproofIni_SetsASwitchAndReadsItBack()
        {
            var ini = new DealproofIni();
            Assert.Equal("yes", ini.GetValue("insert bookmarks", "2"));
            ini.HyperlinkDefinedTerm = false;
            Assert.Equal("no", new DealproofIni().GetValue("insert bookmarks", ((int)EnumLocationType.DefinedTerm).ToString()));
            ini.HyperlinkFlagNumeration = false; // both sections
            Assert.Equal("no", ini.GetValue("insert flags", "2"));
            Assert.Equal("no", ini.GetValue("insert bookmarks", "30"));
            ini.HyperlinkDefinedTerm = ini.HyperlinkFlagNumeration = true;
        }

        [Fact]
        public void DealproofIni_WritesAsTheProfileFunctionDoes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dealproof-ini-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            new DealproofIni().HyperlinkDefinedTerm = false; // no data folder: nothing written, no exception
            Assert.False(Directory.Exists(Path.Combine(dir, "data")));

            Directory.CreateDirectory(Path.Combine(dir, "data"));
            string ini = Path.Combine(dir, "data", "dealprf.ini");
            File.WriteAllText(ini, "[insert bookmarks]\r\n2=yes\r\n");
            new DealproofIni().HyperlinkDefinedTerm = false;
            Assert.Equal("[insert bookmarks]\r\n2=no\r\n", File.ReadAllText(ini));
        }

        [Fact]
        public void SuppressFlags_ReplaceSaveAndMarkTheResultsXml()
        {
            string shipped = File.ReadAllText(FlagsFile);
            try
            {
                var flags = new SuppressFlagsGlobal();
                Assert.Equal(5, flags.Count());
                Assert.Equal("definedTerm", flags.Item(0));
                Assert.False(new SuppressFlagsDoc(MainDoc("a.doc")).AreAnyFlagBeingSuppressed());

                // A list without "ver" is an old one: it is inverted once and saved as version 2.
                flags.ReplaceList("<suppressFlagsListGlobal><definedTerm>checked</definedTerm><numeration>unchecked</numeration></suppressFlagsListGlobal>");
                flags = new SuppressFlagsGlobal();
                Assert.Equal("unchecked", flags.State(0));
                Assert.Equal("checked", flags.State(1));
                Assert.Contains("ver=\"2\"", File.ReadAllText(FlagsFile));

                Document doc = MainDoc("contract.doc");
                File.WriteAllText(doc.FullPathResultsXml, "<file><document type=\"main\"><title>Lease</title></document></file>");
                var suppress = new SuppressFlagsDoc(doc);
                suppress.AddSuppressFlagsToResultsXml();
                suppress.AddSuppressFlagsToResultsXml(); // replaces its earlier list
                var results = new XmlDocument();
                results.Load(doc.FullPathResultsXml);
                Assert.Equal(1, results.SelectNodes("/file/document/suppressFlagsListGlobal").Count);
                Assert.Equal("unchecked", results.SelectSingleNode("/file/document/suppressFlagsListGlobal/definedTerm").InnerText);
                Assert.True(suppress.AreAnyFlagBeingSuppressed());
            }
            finally { File.WriteAllText(FlagsFile, shipped); }
        }

        [Fact]
        public void Documents_KeepTheMainDocumentInSlotZero()
        {
            var host = new Host();
            host.Documents.Add(new Minerex.West.Welvolia.Integration.Document { FullName = "/docs/main.doc" });
            var documents = new Documents(DealproofFactory.Create(), host);
            documents.Add("/docs/main.doc", "/docs/main.doc", true, 1, "main.doc", "main.doc");
            IWordDocument reference = documents.Add("/docs/ref.doc", "/docs/main.doc", false, 2, "ref.doc", "main.doc");
            documents.Add("/docs/new.doc", "/docs/new.doc", true, 1, "new.doc", "new.doc");

            Assert.Equal(2, documents.Count);
            Assert.Equal("/docs/new.doc", documents[0].FullPathDoc);
            Assert.Same(reference, documents.Add("/docs/ref.doc", "/docs/main.doc", false, 2, "ref.doc", "main.doc"));
            Assert.Equal(1, documents.GetIndex(reference));
            Assert.True(documents.IsDocOpen("/docs/main.doc"));
            documents.Remove("/docs/ref.doc");
            Assert.Null(documents.Find("/docs/ref.doc"));
            Assert.Equal(1, documents.Count);
        }

        [Fact]
        public void Colors_GiveTheBookmarkColourFromThePreferences()
        {
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Path.Combine(Path.GetTempPath(), "Dealproof.Tests", Guid.NewGuid().ToString("N")));
            var prefs = UserPrefsConfig.CreateDefaultUserPrefs();
            EnumLocationType type = Colors.GetBmLocationType('2');
            Assert.Equal(EnumLocationType.DefinedTerm, type);
            Assert.Equal("blue", Colors.GetBmColorAsString(type, prefs));
            Assert.Equal(0xFF0000, (int)Colors.GetBmColor(Colors.GetBmColorAsString(type, prefs)));
            Assert.Equal("black", Colors.GetBmColorAsString(EnumLocationType.Date, prefs));

            // An existing key keeps its colours, but one that is no longer offered falls back to "none".
            prefs.SetValue("colorDefinition", "mauve");
            prefs = UserPrefsConfig.CreateDefaultUserPrefs();
            Assert.Equal("none", Colors.GetBmColorAsString(EnumLocationType.Definition, prefs));
            Assert.Equal("blue", prefs.GetValue("colorDefinedTerm"));
        }

        [Fact]
        public void HarmlessMistakes_AreHandledAsTheCodeSays()
        {
            Assert.Equal("", new DealproofIni().GetValue("insert bookmarks", "no such key"));

            Document doc = MainDoc("never-analysed.doc");
            Assert.False(doc.ResultsExist());
            new SuppressFlagsDoc(doc).AddSuppressFlagsToResultsXml(); // no results yet: nothing to do
            Assert.False(File.Exists(doc.FullPathResultsXml));

            string moved = FlagsFile + ".away";
            File.Move(FlagsFile, moved);
            try
            {
                Assert.ThrowsAny<FileNotFoundException>(() => new SuppressFlagsGlobal());
                Assert.ThrowsAny<FileNotFoundException>(() => new SuppressFlagsDoc(doc).AreAnyFlagBeingSuppressed());
            }
            finally { File.Move(moved, FlagsFile); }
        }
    }
}
