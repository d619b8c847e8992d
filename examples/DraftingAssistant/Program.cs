// The host's part (the Office/script host is not in this project): gets the façade through Create(), as the host does,
// which checks the licence first (License dialog; the licence server's stand-in refuses every key, so Create() gives
// null). With a façade it files a document into a new folder of the user's store, lists and opens it, then removes both.
// Usage (working folder = output folder, local store set up as in the README): mono DraftingAssistantHost.exe <document>
using System;
using System.IO;
using System.Text.RegularExpressions;
using Minerex.West.DraftingAssistant.DataAccess;

namespace DraftingAssistantHost
{
    public static class Program
    {
        private static string Id(string json) { return Regex.Match(json, "\"ID\":\"([^\"]+)\"").Groups[1].Value; }

        public static void Main(string[] args)
        {
            string source = Path.GetFullPath(args[0]);
            DraftingDataFactory factory = DraftingDataFactory.Create();
            Console.WriteLine("Create(): " + (factory == null ? "null, the licence was not validated" : "licensed"));
            if (factory == null) return;
            Console.WriteLine("database ready: " + factory.CreateDatabase());
            factory.InitializeUser();
            string root = Id(factory.GetFolder(factory.GetUserFolderRoot() + Path.DirectorySeparatorChar, 1));
            string folder = factory.CreateFolder("Example", root, 1, true, true);
            string doc = factory.ImportDocument(Path.GetFileName(source), Path.GetDirectoryName(source), folder, 2, true);
            Console.WriteLine("folder: " + factory.GetNextTreeLevel(folder, 2));
            string path = factory.GetDocumentPath(doc, 2);
            Console.WriteLine("opened " + path + ": " + File.ReadAllText(path).Length + " characters");
            factory.DeleteDocument(doc, 2);
            factory.DeleteFolder(folder, 2);
            Console.WriteLine("removed: " + !File.Exists(path));
        }
    }
}
