using System.Diagnostics;
using System.IO;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
    /// <summary>Opens the BriefTools help (the HelpURL setting) at a topic such as "admin" or "options".</summary>
    public class CitationRecognitionHelper
    {
        public static CitationRecognitionHelper Create()
        {
            return new CitationRecognitionHelper();
        }

        public void ShowHelp(string topic)
        {
            string help = new Config().HelpURL;
            if (string.IsNullOrEmpty(help))
                throw new FileNotFoundException("No help location (HelpURL) is set.");
            Process.Start(help + "#" + topic);
        }
    }
}
