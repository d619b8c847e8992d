using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    /// <summary>
    /// Reads the text of a document to index: Word 2007 documents (.docx) paragraph by paragraph, HTML without its
    /// tags, everything else as plain text. Binary formats that need the word processor (.doc, .wpd) are refused.
    /// </summary>
    public static class DocumentTransform
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public static string Transform(string filename)
        {
            switch (Path.GetExtension(filename).ToLowerInvariant())
            {
                case ".docx":
                    using (ZipArchive zip = ZipFile.OpenRead(filename))
                    using (Stream body = zip.GetEntry("word/document.xml").Open())
                    {
                        var text = new StringBuilder();
                        foreach (XElement p in XDocument.Load(body).Descendants(W + "p"))
                        {
                            foreach (XElement t in p.Descendants(W + "t"))
                                text.Append(t.Value);
                            text.Append('\r');
                        }
                        return text.ToString();
                    }
                case ".htm":
                case ".html":
                    return System.Net.WebUtility.HtmlDecode(Regex.Replace(File.ReadAllText(filename), "<[^>]*>", " "));
                case ".doc":
                case ".wpd":
                    throw new NotSupportedException("No converter for " + filename);
                default:
                    return File.ReadAllText(filename);
            }
        }
    }
}
