/*
 * Converts generated WordPerfect files with WordPerfectHandle and checks the SGM text, the offset
 * map, and the errors for input that is not WordPerfect or is cut short. Dir gives each test a
 * fresh folder; Convert writes a sample file, converts it and returns the SGM together with the
 * map. The last test reads a two-byte record straight from a file's start.
 */
using System;
using System.IO;
using System.Linq;
using Minerex.West.FileConverter.WordPerfectConverter;
using Xunit;

namespace FileConverter.Tests
{
    /// <summary>The WordPerfect path (038): conversion to SGM + map, and a file that is not WordPerfect.</summary>
    public class ConvertTests
    {
        internal static string Dir(string name)
        {
            // Folders sit under the system temp path; an existing one is deleted with its contents
            // so no output from an earlier run remains.
            string d = Path.Combine(Path.GetTempPath(), "ffc-tests", name);
            if (Directory.Exists(d)) Directory.Delete(d, true);
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>Converts the WP text bytes and returns the SGM; the map is handed back too.</summary>
        internal static string Convert(string name, out string map, params byte[][] text)
        {
            string dir = Dir(name);
            var h = new WordPerfectHandle(WpSample.Write(Path.Combine(dir, "sample.wpd"), text), dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            // The map is read from its start, wherever conversion left the stream position.
            h.MapData.Position = 0;
            // Carriage returns are removed so expected maps can use \n whatever line ending was
            // written.
            map = new StreamReader(h.MapData).ReadToEnd().Replace("\r", "");
            return File.ReadAllText(Path.Combine(dir, "sample.sgm"));
        }

        [Fact]
        public void ConvertsToSgmAndMap()
        {
            string map;
            // After "world" (47 to 51) the 3-byte bold-off code puts '.' (char 11) at 55 and the
            // hard return (char 12) at 56; the second paragraph starts at 57, and its char 4 is at
            // 61, just past "Bye.".
            string sgm = Convert("convert", out map, WpSample.Text("Hello "), WpSample.Bold("world"), WpSample.Text("."),
                WpSample.HardReturn, WpSample.Text("Bye."));
            Assert.StartsWith("<p><page></page><j attr=\"l\"></j>", sgm);
            Assert.Contains("Hello <b>world</b>.</p>", sgm);
            Assert.Contains("Bye.<pg_num attr=\"1\"></pg_num><pg attr=\"1\"></pg><endpage></endpage></p>", sgm);
            // paragraph at the text start (38); 'w' (6th char) sits after the 3-byte bold-on code
            Assert.Equal("p,38\n6,47\n11,55\n12,56\np,57\n4,61\n", map);
        }

        [Fact]
        public void ReadsACompoundDocument()
        {
            string dir = Dir("compound");
            // No other streams are given, so the compound file holds only the main stream.
            var h = new WordPerfectHandle(WpSample.Compound(WpSample.Write(Path.Combine(dir, "sample.wpd"), WpSample.Text("Hello world."))), dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            Assert.Contains(">Hello world.<pg_num", File.ReadAllText(Path.Combine(dir, "sample.sgm")));
        }

        [Fact]
        public void RefusesAFileThatIsNotWordPerfect()
        {
            string dir = Dir("notwp");
            string txt = Path.Combine(dir, "letter.wpd");
            File.WriteAllText(txt, "Dear Sir, this is plain text.");
            // The header check already rejects plain text; conversion is tried anyway to check the
            // error it raises.
            Assert.False(Util.IsWordPerfectDocument(txt));
            var h = new WordPerfectHandle(txt, dir);
            var e = Assert.Throws<Exception>(() => h.ConvertToSgm(Path.Combine(dir, "letter.sgm")));
            Assert.Equal(" (compound format error).", e.Message);
            Assert.True(Util.IsWordPerfectDocument(WpSample.Write(Path.Combine(dir, "ok.wpd"), WpSample.Text("x"))));
            // cut off inside its index (which runs from 24 to 38): reading the index fails instead of reading zeros
            string cut = WpSample.Write(Path.Combine(dir, "cut.wpd"), WpSample.Text("x"));
            // Keeping 30 bytes leaves 6 of the 14 index bytes that start at 24.
            File.WriteAllBytes(cut, File.ReadAllBytes(cut).Take(30).ToArray());
            e = Assert.Throws<Exception>(() => new WordPerfectHandle(cut, dir).ConvertToSgm(Path.Combine(dir, "cut.sgm")));
            Assert.Contains("Can't read 14 bytes", e.Message);
        }

        class TwoByteRecord : DocObject
        {
            /// <summary>
            /// The only field: read first, 2 bytes long.
            /// </summary>
            [Read(FieldOrder = 1, FieldLength = 2)]
            public ushort Value { get; set; }
            /// <summary>
            /// SetObjLen(2) sizes the record to its single field, under four bytes.
            /// </summary>
            public TwoByteRecord() { SetObjLen(2); }
        }

        [Fact]
        public void ReadsARecordShorterThanFourBytes()
        {
            string file = WpSample.Write(Path.Combine(Dir("shortrec"), "sample.wpd"), WpSample.Text("x"));
            var stream = new WPFileStream(file);
            var record = new TwoByteRecord();
            // The stream is new, so the record takes bytes 0 and 1, 0xFF and 0x57, which read
            // little-endian give 0x57FF.
            record.FillUp(stream);
            Assert.Equal(0x57FF, record.Value);   // the file's first two bytes
            stream.Close();
        }
    }
}
