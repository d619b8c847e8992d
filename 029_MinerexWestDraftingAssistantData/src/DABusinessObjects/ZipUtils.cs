using System.IO;
using Ionic.Zip;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// Reads single entries out of a zip the drafting service sent (DotNetZip).
    /// </summary>
    internal class ZipUtils
    {
        private readonly Stream _zip;

        internal ZipUtils(Stream zip) { _zip = zip; }

        internal Stream ExtractFileToStream(string entryName)
        {
            _zip.Position = 0;
            using (ZipFile zip = ZipFile.Read(_zip))
            {
                if (!zip.ContainsEntry(entryName)) return null;
                var ms = new MemoryStream();
                zip[entryName].Extract(ms);
                ms.Position = 0;
                return ms;
            }
        }

        // Writes the entry as fileName into folder; false when the zip has no such entry.
        internal bool ExtractFileToFileSystem(string entryName, string fileName, string folder)
        {
            using (Stream s = ExtractFileToStream(entryName))
            {
                if (s == null) return false;
                Directory.CreateDirectory(folder);
                using (FileStream fs = File.Create(Path.Combine(folder, fileName))) s.CopyTo(fs);
                return true;
            }
        }
    }
}
