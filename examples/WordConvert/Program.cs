// The host's part of the Word path (Word is a stand-in here, stubs/Word): opens a document in Word, hands it to the
// file converter, converts it to SGM, inserts the analyzer's bookmarks (coloured from the user's preferences) and
// removes them again. Usage (in the output folder): mono WordConvert.exe [document .bkm results.xml]
using System;
using System.IO;
using Minerex.West.FileConverter.FfcWom2003;
using Minerex.West.Welvolia.Configuration;

namespace WordConvert
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 3) args = new[] { "sample/agreement.txt", "sample/agreement.bkm", "sample/agreement.xml" };
            var prefs = (OldPreferencesXmlStore)ServiceLocator.Create().LocateService("OldXmlPreferences", null);
            IPreferenceKey user = prefs.CreateKey(prefs.OpenProductKey(PreferenceCategory.CurrentUser, "dealproof"), "userPrefs");
            if (user.GetValue("colorDefinedTerm") == null) user.SetValue("colorDefinedTerm", "blue");

            Word.Document doc = new Word.Application().Documents.Open(args[0]);
            string sgm = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(args[0]) + ".sgm");
            using (var handle = new WordHandle(doc))
            {
                handle.ConvertToSgm(sgm);
                Console.WriteLine(File.ReadAllText(sgm));
                int n = 0;
                handle.InsertBookmarks(sgm, args[1], args[2], ref n);
                foreach (Word.Bookmark b in doc.Bookmarks)
                    Console.WriteLine("bookmark {0}: \"{1}\" colour {2:X6}", b.Name, b.Range.Text, (int)b.Range.Font.Color);
                handle.RemoveBookmarks(true);
                Console.WriteLine("bookmarks left: {0}, text colour: {1}", doc.Bookmarks.Count, doc.Content.Font.Color);
            }
        }
    }
}
