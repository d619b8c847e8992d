using System.IO;
using System;
using Minerex.West.FileConverter.WordPerfectConverter;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace FileConverter.Tests
{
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

        [Fact]
        public void InsertsBookmarks()
        {
            string dir = ConvertTests.Dir("insert");
            string wpd = WpSample.Write(Path.Combine(dir, "sample.wpd"), WpSample.Text("Hello world."));
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", dir);
            var prefs = new OldPreferencesXmlStore();
            prefs.CreateKey(prefs.OpenProductKey(PreferenceCategory.User, "dealproof"), "userPrefs").SetValue("colorDefinedTerm", "blue");
            File.WriteAllLines(Path.Combine(dir, "sample.bkm"), new[] { "bm2O 0 6 0 0 0 0", "bm2C 0 5 0 0 0 0" });
            File.WriteAllText(Path.Combine(dir, "results.xml"), "<results><r bm1=\"bm2\"/></results>");
            var h = new WordPerfectHandle(wpd, dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            int n = 0;
            h.InsertBookmarks(Path.Combine(dir, "sample.sgm"), Path.Combine(dir, "sample.bkm"), Path.Combine(dir, "results.xml"), ref n);
            System.Console.WriteLine(string.Join(",", Directory.GetFiles(dir)));
            Assert.Equal(1, n);
            DocBookmark bkm = Read(Path.Combine(dir, "sample.$~_"), "bm2O");
            System.Console.WriteLine((object)bkm == null ? "null" : bkm.BookmarkName + " " + bkm.FcBegin + " " + bkm.FcEnd);
        }
    }
}
