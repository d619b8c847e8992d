using System.IO;
using Minerex.West.FileConverter.WordPerfectConverter;
using Xunit;

namespace FileConverter.Tests
{
    public class ConvertTests
    {
        internal static string Dir(string name)
        {
            string d = Path.Combine(Path.GetTempPath(), "ffc-tests", name);
            if (Directory.Exists(d)) Directory.Delete(d, true);
            Directory.CreateDirectory(d);
            return d;
        }

        [Fact]
        public void ConvertsToSgmAndMap()
        {
            string dir = Dir("convert");
            string wpd = WpSample.Write(Path.Combine(dir, "sample.wpd"),
                WpSample.Text("Hello "), WpSample.Bold("world"), WpSample.Text("."), WpSample.HardReturn, WpSample.Text("Bye."));
            var h = new WordPerfectHandle(wpd, dir);
            h.ConvertToSgm(Path.Combine(dir, "sample.sgm"));
            string sgm = File.ReadAllText(Path.Combine(dir, "sample.sgm"));
            string map = new StreamReader(h.MapData).ReadToEnd();
            System.Console.WriteLine(sgm);
            System.Console.WriteLine(map);
            Assert.Contains("Hello <b>world</b>.", sgm);
        }
    }
}
