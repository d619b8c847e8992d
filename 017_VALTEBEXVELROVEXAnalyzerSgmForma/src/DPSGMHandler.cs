namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    /// <summary>
    /// State shared by the paragraph formatter and the helper: the parser, the current paragraph
    /// properties and the two progress flags.
    /// </summary>
    internal sealed class DPSGMHandler
    {
        public DPSGMParser SgmParserHelper { get; set; }
        public bool IsParagInProgress { get; set; }
        public DPSGMParagraphProperties ParagraphProperty { get; set; }
        public bool IsTextPrefixIsInProgress { get; set; }
        //constructor
        public DPSGMHandler()
        {
            IsParagInProgress = false;
            IsTextPrefixIsInProgress = false;

        }
        //opens the sgm file
        public void Open(string filename)
        {
            SgmParserHelper = new DPSGMParser(filename);
            // Properties start at their defaults for each file opened.
            ParagraphProperty = new DPSGMParagraphProperties();
        }
    }
}
