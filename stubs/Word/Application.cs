// Stand-in for Word's object model (host program, not in this project): a plain in-memory document store.
// Document file format of this stand-in: UTF-8 text, one paragraph per line (held as Word holds it, paragraphs
// ended by '\r'), with a few marks for formatting, notes, fields, headers: see Document.cs.
using System.Collections.Generic;
using System.IO;
using IW = Minerex.West.Welvolia.Interop.Word;

namespace Word
{
    public partial class Application : IW.Application
    {
        public Documents Documents { get; } = new Documents();
        IW.Documents IW.Application.Documents => Documents;
    }

    public partial class Documents : IW.Documents
    {
        private readonly List<Document> _docs = new List<Document>();

        public int Count => _docs.Count;

        // 1-based, as in Word.
        public Document Item(ref object Index) => _docs[System.Convert.ToInt32(Index) - 1];
        IW.Document IW.Documents.Item(ref object Index) => Item(ref Index);

        public Document Open(string FileName)
        {
            var doc = new Document(App, Path.GetFullPath(FileName));
            _docs.Add(doc);
            return doc;
        }
    }

    public partial class Document : IW.Document
    {
        internal Document(Application app, string fullName)
        {
            FullName = fullName;
            Load(app, File.ReadAllLines(fullName));
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
    }
}
