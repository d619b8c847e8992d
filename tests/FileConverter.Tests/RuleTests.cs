using System;
using System.IO;
using Minerex.West.FileConverter.WordPerfectConverter;
using Xunit;

namespace FileConverter.Tests
{
    /// <summary>The rules under the conversion: character sets, attribute pairs, the map.</summary>
    public class RuleTests
    {
        const string Head = "<p><page></page><j attr=\"l\"></j><lm attr=\"1440\"></lm><rm attr=\"10800\"></rm><dlm attr=\"1440\"></dlm>";
        const string Tail = "<pg_num attr=\"1\"></pg_num><pg attr=\"1\"></pg><endpage></endpage></p>";

        static byte[] B(params int[] b) { return Array.ConvertAll(b, x => (byte)x); }

        static string Text(params int[] wp)
        {
            string map;
            string sgm = ConvertTests.Convert("rules", out map, B(wp)).TrimEnd();
            Assert.StartsWith(Head, sgm);
            Assert.EndsWith(Tail, sgm);
            return sgm.Substring(Head.Length, sgm.Length - Head.Length - Tail.Length);
        }

        [Fact]
        public void DecodesCharacterSets()
        {
            // 0x80 space, 0x81 hard space; bytes 1..32 are WP multinational letters (0x0F é, 0x20 ß)
            Assert.Equal("a b<hrdspace></hrdspace>c<chr attr=\"233\"></chr><chr attr=\"223\"></chr>", Text('a', 0x80, 'b', 0x81, 'c', 0x0F, 0x20));
            // 0xF0 char/set/0xF0: set 1 (Multinational, from the DpChar tables) 41 é, 26 Á;
            // a set without a table gives the special char 0; '<' is escaped
            Assert.Equal("<chr attr=\"233\"></chr><chr attr=\"193\"></chr><chr attr=\"0\"></chr><chr attr=\"60\"></chr>",
                Text(0xF0, 41, 1, 0xF0, 0xF0, 26, 1, 0xF0, 0xF0, 0x7F, 4, 0xF0, '<'));
        }

        [Fact]
        public void PairsAttributeOnAndOff()
        {
            // on/off codes 0xF2/0xF3 around an attribute number: 8 italic, 14 underline, 11 double underline, 5 superscript;
            // an "off" with no "on" (12 bold) writes nothing
            Assert.Equal("<i>i<u>u</u></i><d>d</d><sup>s</sup>x", Text(0xF2, 8, 0xF2, 'i', 0xF2, 14, 0xF2, 'u', 0xF3, 14, 0xF3, 0xF3, 8, 0xF3,
                0xF2, 11, 0xF2, 'd', 0xF3, 11, 0xF3, 0xF2, 5, 0xF2, 's', 0xF3, 5, 0xF3, 0xF3, 12, 0xF3, 'x'));
        }

        [Fact]
        public void ACopiedFunctionHasFlagsOfItsOwn()
        {
            var fnc = new DocFunction(0xD4);
            DocFunction copy = fnc.MakeCopy();
            copy.IsActive = false;
            Assert.True(fnc.IsActive);
            fnc.IsActive = false;
            copy.Init();   // reinitialising the copy resets its flags only
            Assert.False(fnc.IsActive);
        }

        [Fact]
        public void KeepsATabInALeftAlignedParagraph()
        {
            // 0xE0 left tab (sub-code 0x11, 12 bytes: length, flags, non-deleted length, position 1440 twips)
            Assert.Equal("1.<tab attr=\"0\"></tab>Term", Text('1', '.', 0xE0, 0x11, 12, 0, 0, 2, 0, 0xA0, 0x05, 12, 0, 0xE0, 'T', 'e', 'r', 'm'));
        }

        [Fact]
        public void MapGivesSourceOffsets()
        {
            string dir = ConvertTests.Dir("map");
            var h = new WordPerfectHandle(WpSample.Write(Path.Combine(dir, "sample.wpd"), WpSample.Text("Hello "), WpSample.Bold("world"),
                WpSample.HardReturn, WpSample.Text("Bye.")), dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            var map = new MapFile(h.MapData, false);
            // paragraph 0 starts at the text (38); char 6 'w' follows the 3-byte bold code; paragraph 1 at 56
            Assert.Equal(new[] { 38, 41, 47, 48, 58 }, new[] { map.GetPos(0, 0), map.GetPos(0, 3), map.GetPos(0, 6), map.GetPos(0, 7), map.GetPos(1, 2) });
            Assert.Equal(0, map.GetPos(0, 1));   // the map reads forward only
        }

        [Fact]
        public void EscapesToACString()
        {
            // a backslash is doubled whether or not the text holds a quote
            Assert.Equal("\"say \\\"hi\\\"\"", Minerex.West.Ffc.FfcUtilities.Str.Escape("say \"hi\""));
            Assert.Equal("\"C:\\\\tmp\"", Minerex.West.Ffc.FfcUtilities.Str.Escape("C:\\tmp"));
        }
    }
}
