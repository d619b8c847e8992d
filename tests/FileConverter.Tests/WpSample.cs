using System;
using System.IO;
using System.Linq;

// The converters keep static state (tag settings, log, preference folder): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FileConverter.Tests
{
    /// <summary>Writes the smallest flat WordPerfect 6 file the reader takes: header, empty index, text.</summary>
    static class WpSample
    {
        public const int TextStart = 38;

        /// <summary>WP text bytes for plain words: a space is 0x80 in WordPerfect.</summary>
        public static byte[] Text(string s)
        {
            return s.Select(c => c == ' ' ? (byte)0x80 : (byte)c).ToArray();
        }

        public static byte[] Bold(string s)
        {
            return new byte[] { 0xF2, 12, 0xF2 }.Concat(Text(s)).Concat(new byte[] { 0xF3, 12, 0xF3 }).ToArray();
        }

        public static readonly byte[] HardReturn = { 0xCC };

        public static string Write(string path, params byte[][] text)
        {
            byte[] body = text.SelectMany(b => b).ToArray();
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(new byte[] { 0xFF, 0x57, 0x50, 0x43 });
            w.Write(TextStart);                       // text starts here
            w.Write(new byte[] { 0x01, 0x0A, 0x02, 0x00, 0x00, 0x00 }); // product, file type, version 2.0, not encrypted
            w.Write((ushort)24);                      // index header
            w.Write(0);
            w.Write(TextStart + body.Length);         // file size
            w.Write((ushort)2);                       // index header: one entry, no packets
            w.Write((ushort)1);
            w.Write(new byte[10]);
            w.Write(body);
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        /// <summary>
        /// WordPerfect inside an OLE compound file: the document is the stream "PerfectOffice_MAIN"; each other stream
        /// holds its name.
        /// </summary>
        public static string Compound(string path, params string[] others)
        {
            byte[] flat = File.ReadAllBytes(path);
            File.Delete(path);
            using (var root = OpenMcdf.RootStorage.Create(path))
            {
                using (var main = root.CreateStream("PerfectOffice_MAIN"))
                    main.Write(flat, 0, flat.Length);
                foreach (string name in others)
                    using (var s = root.CreateStream(name))
                        s.Write(Text(name), 0, name.Length);
            }
            return path;
        }
    }
}
