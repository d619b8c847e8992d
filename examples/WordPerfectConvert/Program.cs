using System;
using System.IO;
using Minerex.West.FileConverter.WordPerfectConverter;

namespace WordPerfectConvert
{
    /// <summary>
    /// Converts a WordPerfect document to SGM and prints the SGM and its map.
    /// Usage: WordPerfectConvert [document.wpd] [temp folder]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string wpd = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.wpd");
            string tmp = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "WordPerfectConvert");
            if (!Util.IsWordPerfectDocument(wpd))
            {
                Console.Error.WriteLine("{0} is not a WordPerfect document.", wpd);
                return 1;
            }
            Directory.CreateDirectory(tmp);
            string sgm = Path.Combine(tmp, Path.GetFileNameWithoutExtension(wpd) + ".sgm");
            using (var handle = new WordPerfectHandle(wpd, tmp))
            {
                handle.ConvertToSgm(sgm);
                Console.WriteLine(File.ReadAllText(sgm));
                handle.MapData.Position = 0;
                Console.WriteLine("map (SGM characters, source offset):");
                Console.WriteLine(new StreamReader(handle.MapData).ReadToEnd());
            }
            return 0;
        }
    }
}
