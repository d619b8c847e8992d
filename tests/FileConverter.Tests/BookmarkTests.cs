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

        static WordPerfectHandle Insert(string dir, out int n)
        {
            string wpd = WpSample.Write(Path.Combine(dir, "sample.wpd"), WpSample.Text("Hello world."));
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Path.Combine(dir, "prefs"));
            var prefs = new OldPreferencesXmlStore();
            prefs.CreateKey(prefs.OpenProductKey(PreferenceCategory.User, "dealproof"), "userPrefs").SetValue("colorDefinedTerm", "blue");
            // "world": 6 characters into paragraph 0, 5 long; the flag name 0 means no flag character
            File.WriteAllLines(Path.Combine(dir, "sample.bkm"), new[] { "El2a1O 0 6 0 0 0 0", "El2a1C 0 5 0 0 0 0" });
            File.WriteAllText(Path.Combine(dir, "results.xml"), "<results><term bm1=\"El2a1\"/></results>");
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
            Insert(dir, out n);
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
            Insert(dir, out n).RemoveBookmarks(dir);
            Assert.Null((object)Read(Path.Combine(dir, "sample.$~_"), "El2a1O"));
            Assert.True(Util.IsWordPerfectDocument(Path.Combine(dir, "sample.$~_")));
        }
    }
}
