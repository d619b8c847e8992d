/*
 * Tests the Word conversion path on a Word document opened from a tagged text file: conversion to
 * SGML, insertion of bookmarks from a .bkm file filtered by a results XML, and their removal. Each
 * test writes its files into its own folder from ConvertTests.Dir and opens the document from
 * there. Insertion needs ConvertToSgm to run first, because InsertBookmarks is given the SGML file
 * it wrote.
 */
using System;
using System.IO;
using System.Linq;
using Minerex.West.FileConverter.FfcWom2003;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace FileConverter.Tests
{
    /// <summary>The Word path (036) on a document open in the Word stand-in (stubs/Word).</summary>
    public class WordPathTests
    {
        /// <summary>
        /// The tags mark a header, a heading, bold text, a footnote and an endnote, each of which
        /// ConvertsToSgm looks for in the output.
        /// </summary>
        const string Doc = "<header>Share Purchase Agreement - draft\n<h1>Share Purchase Agreement\n"
            + "<n>The <b>Seller</b> sells the Shares to the Buyer.<fn>Shares as listed in Schedule 1.</fn>\n"
            + "<n>The Buyer pays the Price to the Seller on Completion.<en>Completion as defined in clause 5.</en>\n";

        /// <summary>
        /// Any extra text in more is appended after Doc, so a test can add a paragraph of its own;
        /// the file is rewritten on each call.
        /// </summary>
        static Word.Document Open(string dir, string more = "")
        {
            File.WriteAllText(Path.Combine(dir, "spa.txt"), Doc + more);
            return new Word.Application().Documents.Open(Path.Combine(dir, "spa.txt"));
        }

        /// <summary>Converts, then inserts the bookmarks of "Seller" (named in the results) and "Buyer" (not named).</summary>
        static WordHandle Insert(string dir, Word.Document doc, out int n)
        {
            // Unlike the per-test folder, the preferences folder is shared under the temp path,
            // and the colour preference has to be set before insertion.
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Path.Combine(Path.GetTempPath(), "ffc-tests", "prefs"));
            var store = (OldPreferencesXmlStore)ServiceLocator.Create().LocateService("OldXmlPreferences", null);
            store.CreateKey(store.OpenProductKey(PreferenceCategory.CurrentUser, "dealproof"), "userPrefs").SetValue("colorDefinedTerm", "blue");
            // Following the format in BookmarkTests, the O line gives where a bookmark starts and
            // the C line its length, so El2a1 covers the six characters of "Seller" and El2a2 the
            // five of "Buyer".
            File.WriteAllLines(Path.Combine(dir, "spa.bkm"), new[] { "El2a1O 1 4", "El2a1C 0 6", "El2a2O 1 4", "El2a2C 0 5" });
            // Only El2a1 is named here, which is why El2a2 is left out of the document.
            File.WriteAllText(Path.Combine(dir, "results.xml"), "<results><term bm1=\"El2a1\"/></results>");
            var h = new WordHandle(doc);
            h.ConvertToSgm(Path.Combine(dir, "spa.sgm"));
            // n is passed by ref, so it is set to zero first.
            n = 0;
            h.InsertBookmarks(Path.Combine(dir, "spa.sgm"), Path.Combine(dir, "spa.bkm"), Path.Combine(dir, "results.xml"), ref n);
            return h;
        }

        [Fact]
        public void ConvertsToSgm()
        {
            string dir = ConvertTests.Dir("word-convert");
            // a SYMBOL field may give its character code in hexadecimal
            new WordHandle(Open(dir, "Signed under <field SYMBOL 0xA7></field> 9.\n")).ConvertToSgm(Path.Combine(dir, "spa.sgm"));
            string sgm = File.ReadAllText(Path.Combine(dir, "spa.sgm"));
            Assert.Contains("Share Purchase Agreement<nocount></nocount=-1></p>", sgm);
            // The space after "Seller" is expected inside the bold close tag.
            Assert.Contains("1.<tab attr=\"0\"></tab></a></nocount=3>The <b>Seller </b>sells", sgm);
            Assert.Contains("2.<tab attr=\"0\"></tab></a></nocount=3>The Buyer", sgm);
            Assert.Contains("<fnref attr=", sgm);
            Assert.Contains("Shares as listed in Schedule 1.", sgm.Substring(sgm.IndexOf("<fntext attr=")));
            Assert.Contains("<entext attr=\"2\">\n<p><page></page>", sgm.Replace("\r", ""));
            Assert.Contains("Completion as defined in clause 5.<nocount></nocount=-1></p>\n<p><endpage></endpage></p>\n</entext>", sgm.Replace("\r", ""));
            Assert.Contains("Share Purchase Agreement - draft", sgm.Substring(sgm.IndexOf("<header attr=")));
            // The hexadecimal 0xA7 comes out as the decimal character code 167.
            Assert.Contains("Signed under <nocount><chr attr=\"167\"></chr></nocount=-12>", sgm);
        }

        [Fact]
        public void InsertsColouredBookmarksAtTheMappedRange()
        {
            string dir = ConvertTests.Dir("word-insert");
            Word.Document doc = Open(dir);
            int n;
            Insert(dir, doc, out n);
            // Single fails unless exactly one bookmark has this name.
            Word.Bookmark b = doc.Bookmarks.Cast<Word.Bookmark>().Single(x => x.Name == "El2a1O");
            Assert.Equal(2, n);
            Assert.Equal("Seller", b.Range.Text);
            // The preference "blue" comes back as 0xFF0000, since WdColor stores blue in its high
            // byte.
            Assert.Equal((Word.WdColor)0xFF0000, b.Range.Font.Color);
            Assert.True(doc.Saved);
        }

        [Fact]
        public void LeavesOutBookmarksTheResultsDoNotName()
        {
            string dir = ConvertTests.Dir("word-allowed");
            Word.Document doc = Open(dir);
            int n;
            Insert(dir, doc, out n);
            Assert.Equal(new[] { "El2a1O" }, doc.Bookmarks.Cast<Word.Bookmark>().Select(x => x.Name));
        }

        [Fact]
        public void RejectsABookmarkNameWithoutOpenOrCloseMark()
        {
            string dir = ConvertTests.Dir("word-badname");
            Word.Document doc = Open(dir);
            int n;
            WordHandle h = Insert(dir, doc, out n);
            // After a valid run, the .bkm file is rewritten with a name ending in X, which is
            // neither O nor C, while the same SGML is reused.
            File.WriteAllLines(Path.Combine(dir, "spa.bkm"), new[] { "El2a1X 1 4" });
            var e = Assert.Throws<Exception>(() => h.InsertBookmarks(Path.Combine(dir, "spa.sgm"), Path.Combine(dir, "spa.bkm"), Path.Combine(dir, "results.xml"), ref n));
            Assert.Equal("Invalid bookmark name El2a1X in bookmark file", e.Message);
        }

        [Fact]
        public void RemovesBookmarksWithAndWithoutColours()
        {
            foreach (bool colours in new[] { true, false })
            {
                string dir = ConvertTests.Dir("word-remove");
                Word.Document doc = Open(dir);
                int n;
                WordHandle h = Insert(dir, doc, out n);
                // The range is taken before removal, because the bookmark no longer exists
                // afterwards.
                Word.Range seller = doc.Bookmarks.Cast<Word.Bookmark>().Single().Range;
                h.RemoveBookmarks(colours);
                Assert.Equal(0, doc.Bookmarks.Count);
                // With colours true the text returns to automatic colour; with false it keeps the
                // blue set at insertion.
                Assert.Equal(colours ? Word.WdColor.wdColorAutomatic : (Word.WdColor)0xFF0000, seller.Font.Color);
            }
        }
    }
}
