// The host's part (the framework and the Word add-in are not in this project): locates the "Dealproof" service, hands
// it the editor's open document, and marks the suppressed flags in the document's results XML when there is one.
// Usage (in the output folder, MONO_IOMAP=all): mono DealproofHost.exe <document path>
using System;
using System.IO;
using Minerex.West.Dealproof.DealproofBackend;
using Minerex.West.Dealproof.Utilities;
using Minerex.West.Welvolia.Configuration;
using Host = Minerex.West.Welvolia.Integration.Host;

namespace DealproofHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string path = Path.GetFullPath(args[0]), name = Path.GetFileName(path);
            var dealproof = (Dealproof)ServiceLocator.Create().LocateService("Dealproof", null);
            var host = new Host();
            host.Documents.Add(new Minerex.West.Welvolia.Integration.Document { FullName = path });

            var documents = new Documents(dealproof, host);
            IWordDocument doc = documents.Add(path, path, true, 0, name, name);
            Console.WriteLine("open in the editor: " + documents.IsDocOpen(path) + ", results: " + doc.FullPathResultsXml);
            var suppress = new SuppressFlagsDoc(doc);
            suppress.AddSuppressFlagsToResultsXml();
            Console.WriteLine("results marked: " + doc.ResultsExist() + ", flags suppressed: " + suppress.AreAnyFlagBeingSuppressed());
        }
    }
}
