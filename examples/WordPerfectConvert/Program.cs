using System;
using System.IO;
using System.Linq;
using Minerex.West.FileConverter.WordPerfectConverter;
using Minerex.West.Welvolia.Configuration;

namespace WordPerfectConvert
{
    /// <summary>
    /// The host's part of the WordPerfect path: converts a WordPerfect document to SGM and prints the SGM and its map,
    /// then inserts the analyzer's bookmarks into the private copy and removes them again, printing where each landed.
    /// Usage: WordPerfectConvert [document.wpd [temp folder [document.bkm results.xml]]]
    /// (without arguments: the shipped sample.wpd with sample.bkm and sample.xml)
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string wpd = args.Length > 0 ? args[0] : Path.Combine(dir, "sample.wpd");
            string tmp = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "WordPerfectConvert");
            string bkm = args.Length > 3 ? args[2] : args.Length == 0 ? Path.Combine(dir, "sample.bkm") : null;
            string xml = args.Length > 3 ? args[3] : args.Length == 0 ? Path.Combine(dir, "sample.xml") : null;
            foreach (string file in new[] { wpd, bkm, xml }.Where(f => f != null && !File.Exists(f)))
            {
                Console.Error.WriteLine("{0} does not exist.", file);
                return 1;
            }
            if (!Util.IsWordPerfectDocument(wpd))
            {
                Console.Error.WriteLine("{0} is not a WordPerfect document.", wpd);
                return 1;
            }
            Directory.CreateDirectory(tmp);
            string sgm = Path.Combine(tmp, Path.GetFileNameWithoutExtension(wpd) + ".sgm");
            string copy = Path.Combine(tmp, Path.GetFileNameWithoutExtension(wpd) + ".$~_");
            using (var handle = new WordPerfectHandle(wpd, tmp))
            {
                handle.ConvertToSgm(sgm);
                Console.WriteLine(File.ReadAllText(sgm));
                handle.MapData.Position = 0;
                Console.WriteLine("map (SGM characters, source offset):");
                Console.WriteLine(new StreamReader(handle.MapData).ReadToEnd());
                if (bkm == null)
                    return 0;

                // the bookmark colours come from the user's preferences
                var prefs = (OldPreferencesXmlStore)ServiceLocator.Create().LocateService("OldXmlPreferences", null);
                IPreferenceKey user = prefs.CreateKey(prefs.OpenProductKey(PreferenceCategory.User, "dealproof"), "userPrefs");
                if (user.GetValue("colorDefinedTerm") == null) user.SetValue("colorDefinedTerm", "blue");
                // a bookmark is found in the copy under its opening name (…O); its end is the closing code
                string[] names = File.ReadAllLines(bkm).Select(l => l.Split(' ', '\t')[0]).Where(b => b.EndsWith("O")).ToArray();
                int n = 0;
                handle.InsertBookmarks(sgm, bkm, xml, ref n);
                Console.WriteLine("bookmarks inserted (the .bkm holds {0}); the copy has {1} bytes:", n, new FileInfo(copy).Length);
                Print(copy, names);
                handle.RemoveBookmarks(tmp);
                Console.WriteLine("bookmarks removed; the copy has {0} bytes:", new FileInfo(copy).Length);
                Print(copy, names);
            }
            return 0;
        }

        /// <summary>Prints where each bookmark of the .bkm lies in the private copy.</summary>
        static void Print(string copy, string[] names)
        {
            var stream = new WPFileStream(copy, 1);
            try
            {
                var edit = new DocDpEdt(new DocEdit(stream));
                edit.ReadBookmarks();
                foreach (string name in names)
                {
                    // a bookmark that holds another is written as separate opening and closing (…C) bookmarks
                    DocBookmark b = edit.FetchBkm(name), c = edit.FetchBkm(name.Substring(0, name.Length - 1) + "C");
                    if ((object)b == null)
                        Console.WriteLine("  {0}: none", name);
                    else
                        Console.WriteLine("  {0}: offsets {1} to {2}", name, b.FcBegin, (object)c == null ? b.FcEnd : c.FcBegin);
                }
            }
            finally { stream.Dispose(); }
        }
    }
}
