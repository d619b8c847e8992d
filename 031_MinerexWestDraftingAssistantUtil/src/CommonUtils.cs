using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Minerex.West.DraftingAssistant.Utilities
{
    public static class CommonUtils
    {
        public static string SaveBase64DecodedToFile(string base64, string folder, string fileName, string extension)
        {
            return SaveByteArrayToFile(Convert.FromBase64String(base64), folder, fileName, extension);
        }

        public static string SaveByteArrayToFile(byte[] data, string folder, string fileName, string extension)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName + (extension.StartsWith(".") ? extension : "." + extension));
            File.WriteAllBytes(path, data);
            return path;
        }

        // Copies the whole stream to the file and leaves the stream where it was, for its next reader.
        public static void SaveStreamToFile(string filePath, Stream stream)
        {
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            long pos = stream.Position;
            stream.Position = 0;
            using (FileStream fs = File.Create(filePath)) stream.CopyTo(fs);
            stream.Position = pos;
        }

        // Strips what WordPerfect's HTML export adds around the text: its comments, XML islands and
        // mso/WordPerfect style attributes.
        public static void CleanWPHTML(string filePath)
        {
            string html = File.ReadAllText(filePath);
            html = Regex.Replace(html, @"<!--.*?-->|<xml>.*?</xml>|<\?xml[^>]*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"\s(class|lang)=(""[^""]*""|\S+)(?=[^<]*>)", "", RegexOptions.IgnoreCase);
            File.WriteAllText(filePath, html);
        }
    }
}
