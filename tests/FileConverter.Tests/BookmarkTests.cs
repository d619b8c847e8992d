using System;
using System.IO;
using Minerex.West.FileConverter.WordPerfectConverter;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace FileConverter.Tests
{
    /// <summary>Bookmarks from a .bkm file and a results XML written into the WordPerfect copy, and removed.</summary>
    public class BookmarkTests
    {
        static DocBookmark Read(string wpd, string name)
        {
            var stream = new WPFileStream(wpd, 1);
            try
            {
                var edt = new DocDpEdt(new DocEdit(stream));
                edt.ReadBookmarks();
                return edt.FetchBkm(name);
            }
            finally { stream.Dispose(); }
        }

        // "world": 6 characters into paragraph 0, 5 long; the flag name 0 means no flag character
        static readonly string[] World = { "El2a1O 0 6 0 0 0 0", "El2a1C 0 5 0 0 0 0" };

        // streams: null for a flat file, else the compound file's other streams
        static WordPerfectHandle Insert(string dir, string[] streams, out int n, params string[] bkm)
        {
            string wpd = WpSample.Write(Path.Combine(dir, "sample.wpd"), WpSample.Text("Hello world."));
            if (streams != null) WpSample.Compound(wpd, streams);
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Path.Combine(dir, "prefs"));
            var prefs = new OldPreferencesXmlStore();
            prefs.CreateKey(prefs.OpenProductKey(PreferenceCategory.User, "dealproof"), "userPrefs").SetValue("colorDefinedTerm", "blue");
            File.WriteAllLines(Path.Combine(dir, "sample.bkm"), bkm);
            File.WriteAllText(Path.Combine(dir, "results.xml"), "<results><term bm1=\"El2a1\"/><term bm1=\"El2a2\"/></results>");
            var h = new WordPerfectHandle(wpd, dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            n = 0;
            h.InsertBookmarks(Path.Combine(dir, "sample.sgm"), Path.Combine(dir, "sample.bkm"), Path.Combine(dir, "results.xml"), ref n);
            return h;
        }

        [Fact]
        public void InsertsBookmarks()
        {
            string dir = ConvertTests.Dir("insert");
            int n;
            Insert(dir, null, out n, World);
            Assert.Equal(1, n);
            // the copy now holds one packet (14-byte index entry, 18-byte name packet) before the text
            DocBookmark bkm = Read(Path.Combine(dir, "sample.$~_"), "El2a1O");
            Assert.NotNull((object)bkm);
            Assert.Equal(38 + 14 + 18 + 6, bkm.FcBegin);
        }

        [Fact]
        public void RemovesBookmarks()
        {
            string dir = ConvertTests.Dir("remove");
            int n;
            Insert(dir, null, out n, World).RemoveBookmarks(dir);
            Assert.Null((object)Read(Path.Combine(dir, "sample.$~_"), "El2a1O"));
            Assert.True(Util.IsWordPerfectDocument(Path.Combine(dir, "sample.$~_")));
        }

        [Fact]
        public void InsertsAndRemovesTwoBookmarks()
        {
            // "Hello" and "world": the second bookmark's index entry and packet follow the first's
            string dir = ConvertTests.Dir("two");
            int n;
            WordPerfectHandle h = Insert(dir, null, out n, "El2a1O 0 0 0 0 0 0", "El2a1C 0 5 0 0 0 0", "El2a2O 0 1 0 0 0 0", "El2a2C 0 5 0 0 0 0");
            string copy = Path.Combine(dir, "sample.$~_");
            Assert.Equal(38 + 2 * (14 + 18), Read(copy, "El2a1O").FcBegin);
            // "world" follows "Hello" with 26 bytes of codes at each of its ends, and the space
            Assert.Equal(38 + 2 * (14 + 18) + 26 + 5 + 26 + 1, Read(copy, "El2a2O").FcBegin);
            h.RemoveBookmarks(dir);
            Assert.Null((object)Read(copy, "El2a1O"));
            Assert.Null((object)Read(copy, "El2a2O"));
        }

        [Fact]
        public void InsertsBookmarksIntoADocumentBookmarkedBefore()
        {
            string dir = ConvertTests.Dir("bookmarked");
            int n;
            Insert(dir, null, out n, World);
            // the bookmarked copy is the document of a second run, which strips its bookmarks and inserts them anew
            string wpd = Path.Combine(dir, "marked.wpd");
            File.Copy(Path.Combine(dir, "sample.$~_"), wpd);
            var h = new WordPerfectHandle(wpd, dir);
            h.ConvertToSgm(Path.Combine(dir, "marked.sgm"));
            h.InsertBookmarks(Path.Combine(dir, "marked.sgm"), Path.Combine(dir, "sample.bkm"), Path.Combine(dir, "results.xml"), ref n);
            Assert.Equal(38 + 14 + 18 + 6, Read(Path.Combine(dir, "marked.$~_"), "El2a1O").FcBegin);
        }

        [Fact]
        public void InsertsAndRemovesABookmarkInACompoundDocument()
        {
            // besides the document stream, three more streams: five directory entries with the root
            string dir = ConvertTests.Dir("compound-insert");
            int n;
            WordPerfectHandle h = Insert(dir, new[] { "Stream1", "Stream2", "Stream3" }, out n, World);
            // the copy stays a compound file, with the bookmark in its main stream and the other streams kept
            string copy = Path.Combine(dir, "sample.$~_");
            Assert.Equal(38 + 14 + 18 + 6, Read(copy, "El2a1O").FcBegin);
            h.RemoveBookmarks(dir);
            Assert.Null((object)Read(copy, "El2a1O"));
            using (var root = OpenMcdf.RootStorage.OpenRead(copy))
            using (var s = root.OpenStream("Stream3"))
                Assert.Equal("Stream3", new StreamReader(s).ReadToEnd());
        }
    }
}
