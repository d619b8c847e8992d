// Stand-in for Word's object model (host program, not in this project): a plain in-memory document store.
// Document file format of this stand-in: plain UTF-8 text, one paragraph per line (held as Word holds it,
// paragraphs ended by '\r').
using System.Collections.Generic;
using System.IO;
using IW = Minerex.West.Welvolia.Interop.Word;

namespace Word
{
    public class Application : IW.Application
    {
        public Documents Documents { get; } = new Documents();
        IW.Documents IW.Application.Documents => Documents;
    }

    public class Documents : IW.Documents
    {
        private readonly List<Document> _docs = new List<Document>();

        public int Count => _docs.Count;

        // 1-based, as in Word.
        public Document Item(ref object Index) => _docs[System.Convert.ToInt32(Index) - 1];
        IW.Document IW.Documents.Item(ref object Index) => Item(ref Index);

        public Document Open(string FileName)
        {
            var doc = new Document(Path.GetFullPath(FileName));
            _docs.Add(doc);
            return doc;
        }
    }

    public class Document : IW.Document
    {
        internal string Text;

        internal Document(string fullName)
        {
            FullName = fullName;
            Text = string.Join("\r", File.ReadAllLines(fullName)) + "\r";
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
    }
}
