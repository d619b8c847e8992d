using System;
using Minerex.West.FileConverter.WordPerfectConverter;
using Xunit;
namespace FileConverter.Tests
{
    public class Dbg
    {
        [Fact]
        public void Dump()
        {
            var stream = new WPFileStream("/tmp/ffc-tests/insert/sample.$~_", 1);
            var p = new DocParser(stream);
            p.GoTextBegin();
            for (ParseCode c = ParseCode.BEGIN; c != ParseCode.END; c = p.ReadNext())
            {
                if (c == ParseCode.FNC)
                {
                    byte n = 0xFF;
                    var ids = p.Fnc.GetPrefIds(ref n);
                    Console.WriteLine("fnc {0:X} {1} active {2} bkm {3} ids {4} {5}", p.Fnc.FncCode, p.Fnc.SubFncCode, p.Fnc.IsActive, p.Fnc.IsBookmark(), n, ids == null ? "null" : string.Join(",", ids));
                }
                else Console.WriteLine("{0} {1}", c, (char)p.Char);
            }
            var edt = new DocDpEdt(new DocEdit(stream));
            Console.WriteLine("uc " + p.Header[0].UseCount);
            var pk = p.Header.MakePack(1);
            Console.WriteLine(pk == null ? "nopack" : edt.MakeBkmName(pk));
        }
    }
}
